/*
 * Checks the barcode tool against images drawn with ZXing.Net. SaveCodes renders symbols into a
 * grey PNG and returns their centres, Roi builds a ROI over the whole image, and BarJob loads a
 * job whose acquisition reads that PNG and passes it to a dvBarCode. Each test runs the job, then
 * reads ShowText, ToolState and the per-symbol result slots through JobFixture.Slot. Properties
 * are changed between runs to check judging, training and the retry path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelnoTor.ParticularTool;
using BelnoTor.ToolHost;
using Xunit;
using ZXing;

namespace BelnoTor.Tests
{
    public class BarCodeTests
    {
        /// <summary>Saves a white image with ZXing.Net symbols (text, left, top), s pixels a module; a 1-D symbol is 60 pixels high.
        /// Gives each symbol's centre.</summary>
        public static List<float[]> SaveCodes(string file, int w, int h, BarcodeFormat f, int s, params object[] textXY)
        {
            // Each triple in textXY is (text, left, top), and integer division drops a trailing
            // partial triple. With width and height 0 the writer returns its smallest matrix, so
            // each cell is treated as one module and scaled by s below.
            var codes = Enumerable.Range(0, textXY.Length / 3).Select(i => Tuple.Create(new MultiFormatWriter().encode((string)textXY[3 * i], f, 0, 0),
                (int)textXY[3 * i + 1], (int)textXY[3 * i + 2])).ToList();
            // A pixel is black (0) when any symbol has a set module under it, otherwise white
            // (255), so overlapping symbols merge.
            JobFixture.SaveGrey(file, w, h, (x, y) => codes.Any(c =>
            {
                // mx and my are the module indices under pixel (x, y); for example, s = 2 and left
                // 10 give mx = 2 at x = 15. A 1-D matrix has one row, so the first 60 pixels map
                // to row 0 and lower pixels to row 1, which then fails the Height check.
                int mx = (x - c.Item2) / s, my = c.Item1.Height == 1 ? (y - c.Item3 < 60 ? 0 : 1) : (y - c.Item3) / s;
                // The x >= left and y >= top tests are needed because C# division truncates
                // towards zero: one pixel left of the symbol also gives mx = 0 and would otherwise
                // be painted.
                return x >= c.Item2 && y >= c.Item3 && mx < c.Item1.Width && my < c.Item1.Height && c.Item1[mx, my];
            }) ? 0 : 255);
            // Each centre is the mid pixel of the symbol's box: left + (width * s - 1) / 2, and
            // for 1-D symbols top + 29.5, the middle of rows 0..59. For example, matrix width 100,
            // s = 2 and left 10 give x = 109.5.
            return codes.Select(c => new[] { c.Item2 + (c.Item1.Width * s - 1) / 2f, c.Item3 + (c.Item1.Height == 1 ? 29.5f : (c.Item1.Height * s - 1) / 2f) }).ToList();
        }

        /// <summary>A ROI covering the whole w x h image.</summary>
        public static string Roi(int w, int h)
        {
            // The offsets Roi0..Roi4 are centre x, centre y, angle 0, width and height; a 520 x
            // 200 image gives a centre of (259.5, 99.5).
            return "<RoiPty>" + string.Concat(new float[] { (w - 1) / 2f, (h - 1) / 2f, 0, w, h }.Select((v, i) => "<Roi" + i + " Offset=\"" + v + "\" />")) + "</RoiPty>";
        }

        private static Job BarJob(string dir, string attrs)
        {
            // Every barcode job reads codes.png from dir with a 520 x 200 ROI, so the saved images
            // must have that size.
            return JobFixture.Load(dir, Path.Combine(dir, "codes.png"), "<dvBarCode Name=\"Bar\" TlName=\"Acq\" RstName=\"采集图像II\" " + attrs + ">" + Roi(520, 200) + "</dvBarCode>");
        }

        [Fact]
        public void TwoCode128SymbolsAreReadInXOrderAndJudged()
        {
            string dir = JobFixture.NewFolder();
            // RIGHT-2 is saved first, so c[0] is the right symbol and c[1] the left. Sorting on
            // position 0 must reverse this, which is why slot i is compared with c[1 - i].
            List<float[]> c = SaveCodes(Path.Combine(dir, "codes.png"), 520, 200, BarcodeFormat.CODE_128, 2, "RIGHT-2", 250, 110, "LEFT-1", 10, 20);
            Job job = BarJob(dir, "CodeNumber=\"2\" IsSort=\"True\" ePosSort=\"0\"");
            job.Run();
            dvBarCode bar = (dvBarCode)job["Bar"];
            Assert.True(bar.ToolPty.ToolState);
            Assert.Equal("LEFT-1,RIGHT-2", bar.ShowText);
            Assert.Equal(new object[] { "LEFT-1", "RIGHT-2" }, new[] { JobFixture.Slot(bar, "内容", 0), JobFixture.Slot(bar, "内容", 1) });
            for (int i = 0; i < 2; i++)
            {
                Assert.InRange((float)JobFixture.Slot(bar, "X", i), c[1 - i][0] - 0.5f, c[1 - i][0] + 0.5f);
                Assert.InRange((float)JobFixture.Slot(bar, "Y", i), c[1 - i][1] - 0.5f, c[1 - i][1] + 0.5f);
            }

            // With text judging on, a context that matches neither symbol fails the tool; matching
            // LEFT-1 sets 用户判断 true only in slot 0.
            bar.IsJudgeTxt = true;
            bar.JudgeContext = "OTHER";
            job.Run();
            Assert.False(bar.ToolPty.ToolState);
            Assert.Equal(false, JobFixture.Slot(bar, "用户判断", 0));
            bar.JudgeContext = "LEFT-1";
            job.Run();
            Assert.Equal(new object[] { true, false }, new[] { JobFixture.Slot(bar, "用户判断", 0), JobFixture.Slot(bar, "用户判断", 1) });
            JobFixture.SaveLoadSave(job);
        }

        [Fact]
        public void TrainingWritesTheModelThatALaterReadLoads()
        {
            string dir = JobFixture.NewFolder();
            SaveCodes(Path.Combine(dir, "codes.png"), 520, 200, BarcodeFormat.CODE_128, 2, "TRAIN-7", 40, 60);
            Job job = BarJob(dir, "");
            dvBarCode bar = (dvBarCode)job["Bar"];
            List<string> msg = new List<string>();
            // Each notification adds its success flag and text, so the equality below also
            // requires exactly one notification from TrainBarcode.
            bar.TrainCodeChangedNotify += (s, e) => msg.Add(e.IsSuccess + " " + e.CodeString);
            job.Run();
            bar.TrainBarcode();
            Assert.Equal(new[] { "True TRAIN-7" }, msg);
            Assert.Equal("Code 128", bar.CodeType);
            // The model file holds tab-separated key and value lines; it must contain the trained
            // type and a minimum element size.
            Assert.Contains("trained_types\tsCode 128", File.ReadAllLines(bar.CodeModelName));
            Assert.Contains(File.ReadAllLines(bar.CodeModelName), l => l.StartsWith("element_size_min\t"));

            // A second job over the same folder with training enabled must load the model written
            // above and read the same symbol.
            Job trained = BarJob(dir, "IsTrainEnable=\"True\" CodeType=\"Code 128\"");
            trained.Run();
            Assert.True(trained["Bar"].ToolPty.ToolState);
            Assert.Equal("TRAIN-7", trained["Bar"].ShowText);
        }

        [Fact]
        public void ARetryInTrainingModeKeepsTheTrainedModelForLaterReads()
        {
            string dir = JobFixture.NewFolder();
            JobFixture.SaveGrey(Path.Combine(dir, "a.png"), 520, 200, (x, y) => 255);
            // Code 39 "AB12" with its check character O; the trained model reads with check_char present.
            SaveCodes(Path.Combine(dir, "codes.png"), 520, 200, BarcodeFormat.CODE_39, 2, "AB12O", 40, 60);
            // The model is trained while the acquisition serves the blank a.png, and the job below
            // then reads codes.png with that model.
            Job job = JobFixture.Load(dir, Path.Combine(dir, "a.png"), "<dvBarCode Name=\"Bar\" TlName=\"Acq\" RstName=\"采集图像II\">" + Roi(520, 200) + "</dvBarCode>");
            job.Run();
            ((dvBarCode)job["Bar"]).TrainBarcode();

            // The first run reads the blank image and retries, the second reads the code.
            job = JobFixture.Load(dir, Path.Combine(dir, "codes.png"), "<dvBarCode Name=\"Bar\" TlName=\"Acq\" RstName=\"采集图像II\" IsTrainEnable=\"True\""
                + " IsDefectAgain=\"True\" CodeType=\"Code 39\">" + Roi(520, 200) + "</dvBarCode>");
            job.Run();
            Assert.False(job["Bar"].ToolPty.ToolState);
            job.Run();
            Assert.Equal("AB12", job["Bar"].ShowText);
        }
    }
}
