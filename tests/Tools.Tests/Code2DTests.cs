/*
 * Checks dv2DCode on DataMatrix and QR symbols drawn by BarCodeTests.SaveCodes at 5 pixels a
 * module on a 240 x 200 image. CodeType is auto, so the tool must find the type itself. The tests
 * cover reading, centre position, length judging, sorting by position, text judging per symbol,
 * and a run without an input image.
 */
using System.IO;
using BelnoTor.ToolHost;
using Xunit;
using ZXing;

namespace BelnoTor.Tests
{
    public class Code2DTests
    {
        [Theory]
        [InlineData(BarcodeFormat.DATA_MATRIX, "DM-2024")]
        [InlineData(BarcodeFormat.QR_CODE, "QR 12345")]
        public void AutoFindsTheTypeReadsTheCodeAndJudgesItsLength(BarcodeFormat f, string text)
        {
            string dir = JobFixture.NewFolder(), image = Path.Combine(dir, "code.png");
            // Index 0 takes the centre of the only symbol drawn, against which the reported X and
            // Y are checked to within half a pixel.
            float[] c = BarCodeTests.SaveCodes(image, 240, 200, f, 5, text, 70, 30)[0];
            Job job = JobFixture.Load(dir, image, "<dv2DCode Name=\"Code\" TlName=\"Acq\" RstName=\"采集图像II\" CodeType=\"auto\">"
                + BarCodeTests.Roi(240, 200) + "</dv2DCode>");
            job.Run();
            var code = (BelnoTor.ParticularTool.dv2DCode)job["Code"];
            Assert.True(code.ToolPty.ToolState);
            Assert.Equal(text, JobFixture.Slot(code, "内容", 0));
            Assert.InRange((float)JobFixture.Slot(code, "X", 0), c[0] - 0.5f, c[0] + 0.5f);
            Assert.InRange((float)JobFixture.Slot(code, "Y", 0), c[1] - 0.5f, c[1] + 0.5f);

            code.IsJudgeLen = true;
            // A required length one longer than the text cannot match, so the run must fail.
            code.JudgeLen = text.Length + 1;
            job.Run();
            Assert.False(code.ToolPty.ToolState);

            JobFixture.SaveLoadSave(job);
        }

        [Fact]
        public void SortedCodesKeepTheirTextsAndJudgementsAndNoImageFails()
        {
            string dir = JobFixture.NewFolder(), image = Path.Combine(dir, "codes.png");
            // RIGHT-2 is drawn first but must come out second once the codes are sorted on
            // position 0.
            BarCodeTests.SaveCodes(image, 240, 200, BarcodeFormat.DATA_MATRIX, 5, "RIGHT-2", 150, 110, "LEFT-1", 10, 20);
            Job job = JobFixture.Load(dir, image, "<dv2DCode Name=\"Code\" TlName=\"Acq\" RstName=\"采集图像II\" CodeType=\"auto\" CodeNumber=\"2\""
                + " IsSort=\"True\" ePosSort=\"0\" IsJudgeTxt=\"True\" JudgeContext=\"LEFT-1\">" + BarCodeTests.Roi(240, 200) + "</dv2DCode>");
            job.Run();
            var code = (BelnoTor.ParticularTool.dv2DCode)job["Code"];
            Assert.Equal("LEFT-1,RIGHT-2", code.ShowText);
            Assert.Equal(new object[] { "LEFT-1", "RIGHT-2", true, false }, new[] { JobFixture.Slot(code, "内容", 0), JobFixture.Slot(code, "内容", 1),
                JobFixture.Slot(code, "用户判断", 0), JobFixture.Slot(code, "用户判断", 1) });

            // The input is pointed at a name that matches no tool loaded here, so the run has no
            // image and must set 判定值 false.
            code.InImage.ToolName = "None";
            job.Run();
            Assert.Equal(false, code.ResultDataDict["判定值"]);
        }
    }
}
