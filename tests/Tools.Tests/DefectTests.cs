using System;
using System.IO;
using BelnoTor.ParticularTool;
using BelnoTor.ToolHost;
using Xunit;

namespace BelnoTor.Tests
{
    public class DefectTests
    {
        private const string Tool = "<dvDefect Name=\"Def\" TlName=\"Acq\" RstName=\"采集图像II\" SigmaH=\"8\" SigmaL=\"1\" ThresholdValue=\"6\" iMdnRect=\"7\" DetectionNumber=\"3\">"
            + "<RoiPty><Roi0 Offset=\"80\" /><Roi1 Offset=\"60\" /><Roi2 Offset=\"0\" /><Roi3 Offset=\"140\" /><Roi4 Offset=\"100\" /></RoiPty></dvDefect>";

        /// <summary>A dome-shaded 160 x 120 image; with a scratch 60 darker from (60, 50) to (90, 60).</summary>
        private static void Save(string file, bool scratch)
        {
            JobFixture.SaveGrey(file, 160, 120, (x, y) => (int)Math.Round(110 + 40 * Math.Sin(Math.PI * x / 159) * Math.Sin(Math.PI * y / 119))
                - (scratch && x >= 60 && x <= 90 && Math.Abs(y - 50 - (x - 60) / 3.0) <= 1 ? 60 : 0));
        }

        [Fact]
        public void FindsTheScratchAndNothingWithoutIt()
        {
            string dir = JobFixture.NewFolder();
            Save(Path.Combine(dir, "a.png"), false);
            Save(Path.Combine(dir, "b.png"), true);
            // The acquisition shows the next image of the folder on each run: b.png, then a.png.
            Job job = JobFixture.Load(dir, Path.Combine(dir, "a.png"), Tool);
            dvDefect def = (dvDefect)job["Def"];
            // Without and with the outer edge filtered: the scratch lies away from the ROI's border.
            foreach (bool edge in new[] { false, true })
            {
                def.IsFilterEdge = edge;
                job.Run();
                Assert.False(def.ToolPty.ToolState);
                Assert.Equal(1, def.ResultDataDict["缺陷个数"]);
                Assert.InRange((float)JobFixture.Slot(def, "中心X", 0), 74.5f, 75.5f);
                Assert.InRange((float)JobFixture.Slot(def, "中心Y", 0), 54.5f, 55.5f);
                job.Run();
                Assert.True(def.ToolPty.ToolState);
                Assert.Equal(0, def.ResultDataDict["缺陷个数"]);
                Assert.Equal(0f, JobFixture.Slot(def, "中心X", 0));
            }
            // Releasing the tool leaves the acquisition's image, which it only borrowed.
            def.Release();
            Assert.True(((dvAcqHImage)job["Acq"]).hcImage.IsInitialized());
        }

        [Fact]
        public void AFailedDetectionFails()
        {
            string dir = JobFixture.NewFolder(), img = Path.Combine(dir, "a.png");
            Save(img, false);
            // A median mask of 0 makes the filtering fail.
            Job job = JobFixture.Load(dir, img, Tool.Replace("iMdnRect=\"7\"", "IsMdnRect=\"True\" iMdnRect=\"0\""));
            job.Run();
            Assert.False(job["Def"].ToolPty.ToolState);
        }

        [Fact]
        public void SettingsRoundTripThroughSave()
        {
            string dir = JobFixture.NewFolder(), img = Path.Combine(dir, "a.png");
            Save(img, false);
            Job job = JobFixture.Load(dir, img, Tool);
            Assert.Equal(7, ((dvDefect)job["Def"]).iMdnRect);
            Assert.Contains("iMdnRect=\"7\"", JobFixture.SaveLoadSave(job).SelectSingleNode("//dvDefect").OuterXml);
        }
    }
}
