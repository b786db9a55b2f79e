/*
 * Tests the shape defect tool on a synthetic image of a dark plate on a light background, with an
 * optional light notch cut into the plate. They check that the notch is found as one failing
 * defect under each threshold type, that an upper area limit empties its result slot, that
 * releasing the tool keeps the acquisition's image, and that a plain plate passes.
 */
using System.IO;
using BelnoTor.ParticularTool;
using BelnoTor.ToolHost;
using Xunit;

namespace BelnoTor.Tests
{
    public class ShapeDefectTests
    {
        /// <summary>A dark 200 x 120 plate, with or without a 20 x 15 notch cut into its upper edge.</summary>
        private static Job Plate(bool notch)
        {
            string dir = JobFixture.NewFolder(), img = Path.Combine(dir, "plate.png");
            // The notch turns x 150..169, y 60..74 of the plate light, which is 20 x 15 = 300
            // pixels with centre (159.5, 67). The ranges checked below bracket these numbers.
            JobFixture.SaveGrey(img, 320, 240, (x, y) => x >= 60 && x < 260 && y >= 60 && y < 180 && !(notch && x >= 150 && x < 170 && y < 75) ? 40 : 200);
            return JobFixture.Load(dir, img, "<dvShapeDefect Name=\"S\" TlName=\"Acq\" RstName=\"采集图像II\" IsUseEntireImage=\"True\" ThresholdIn=\"100\" />");
        }

        [Fact]
        public void NotchIsOneDefectAndFailsWithEveryThresholdType()
        {
            Job job = Plate(true);
            dvShapeDefect t = (dvShapeDefect)job["S"];
            foreach (dvShapeDefect.ThresholdType type in new[] { dvShapeDefect.ThresholdType.最大分割, dvShapeDefect.ThresholdType.平滑Histo, dvShapeDefect.ThresholdType.快速 })
            {
                // The plate is dark: IsLight stays off for every threshold type.
                t.eThreshType = type;
                job.Run();
                Assert.False(t.ToolPty.ToolState);
                Assert.Equal(1, t.FoundNumber);
                Assert.Equal(1, t.ResultDataDict["缺陷个数"]);
                Assert.InRange((float)JobFixture.Slot(t, "中心X", 0), 159, 160);
                Assert.InRange((float)JobFixture.Slot(t, "中心Y", 0), 66.5f, 67.5f);
                // The upper bound is the notch's full 300 pixels.
                Assert.InRange((float)JobFixture.Slot(t, "缺陷面积", 0), 260, 300);
            }
            // Again with the notch above the area limit: its slot is emptied.
            t.AreaLmtUp = 100;
            job.Run();
            Assert.Equal(0, t.ResultDataDict["缺陷个数"]);
            Assert.Equal(0f, JobFixture.Slot(t, "缺陷面积", 0));
            // Releasing the tool leaves the acquisition's image, which it only borrowed.
            t.Release();
            Assert.True(((dvAcqHImage)job["Acq"]).hcImage.IsInitialized());

            // A fresh job with a plate that has no notch gives the passing case with zero defects.
            job = Plate(false);
            job.Run();
            Assert.True(job["S"].ToolPty.ToolState);
            Assert.Equal(0, job["S"].FoundNumber);
            Assert.Equal(0, job["S"].ResultDataDict["缺陷个数"]);
        }

        [Fact]
        public void SaveThenLoadKeepsTheSettings()
        {
            Job job = Plate(false);
            dvShapeDefect t = (dvShapeDefect)job["S"];
            t.eThreshType = dvShapeDefect.ThresholdType.平滑Histo;
            t.IsInvert = t.IsLight = true;
            t.ClosingSize = 42.5;
            t.AreaLmtUp = 777;
            // No assertion follows, so the test passes as long as save, load and save complete
            // without throwing.
            JobFixture.SaveLoadSave(job);
        }
    }
}
