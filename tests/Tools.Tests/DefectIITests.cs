/*
 * Checks dvDefectII on a grey 200 image with up to two dark discs, using shared Settings that
 * search the whole image with area limits 5 to 1000 and up to three results. Run builds and runs
 * the job with or without the discs. The tests cover the reported spots, a rerun with a stricter
 * area limit, releasing the tool, a clean image, and keeping every setting through copy, save and
 * load.
 */
using System.IO;
using BelnoTor.ParticularTool;
using BelnoTor.ToolBase;
using BelnoTor.ToolHost;
using Xunit;

namespace BelnoTor.Tests
{
    public class DefectIITests
    {
        /// <summary>
        /// Both tests start from these attributes, and the second appends more, so the saved XML is
        /// checked against the shared ones too.
        /// </summary>
        private const string Settings = "TlName=\"Acq\" RstName=\"采集图像II\" IsUseEntireImage=\"True\" IsLightRgn=\"True\" ThresholdRgn=\"100\" "
            + "IsLightRst=\"False\" ThresholdRst=\"90\" AreaLmtDn=\"5\" AreaLmtUp=\"1000\" DetectionNumber=\"3\"";

        private static DvTsBase Run(bool spots)
        {
            string dir = JobFixture.NewFolder(), img = Path.Combine(dir, "a.png");
            // Grey 200 with dark discs: radius 5 at (55, 40), radius 3 at (20, 15).
            JobFixture.SaveGrey(img, 80, 60, (x, y) => spots && ((x - 55) * (x - 55) + (y - 40) * (y - 40) <= 25
                || (x - 20) * (x - 20) + (y - 15) * (y - 15) <= 9) ? 30 : 200);
            Job job = JobFixture.Load(dir, img, "<dvDefectII Name=\"Defect\" " + Settings + " />");
            job.Run();
            return job["Defect"];
        }

        [Fact]
        public void ReportsTheDarkSpotsLargestFirstAndFailsOnThem()
        {
            DvTsBase t = Run(true);
            Assert.False(t.ToolPty.ToolState);
            Assert.Equal(2, t.ResultDataDict["缺陷个数"]);
            // Expected centres and exact pixel areas: integer points with dx² + dy² <= 25 number
            // 81 for the radius 5 disc, and those <= 9 number 29 for radius 3.
            float[] want = { 55, 40, 81, 20, 15, 29 };
            for (int i = 0; i < 2; i++)
            {
                Assert.InRange((float)JobFixture.Slot(t, "中心X", i), want[3 * i] - 1, want[3 * i] + 1);
                Assert.InRange((float)JobFixture.Slot(t, "中心Y", i), want[3 * i + 1] - 0.5f, want[3 * i + 1] + 0.5f);
                Assert.Equal(want[3 * i + 2], (float)JobFixture.Slot(t, "缺陷面积", i));
            }
            // Again on the same frame with the small spot below the area limit: its slot is emptied.
            ((dvDefectII)t).AreaLmtDn = 50;
            t.Execute();
            Assert.Equal(1, t.ResultDataDict["缺陷个数"]);
            Assert.Equal(0f, JobFixture.Slot(t, "缺陷面积", 1));
            // Releasing the tool leaves the acquisition's image, which it only borrowed.
            t.Release();
            Assert.True(((dvAcqHImage)t.toolInst["Acq"]).hcImage.IsInitialized());

            t = Run(false);
            // Without spots nothing is found and the tool passes.
            Assert.True(t.ToolPty.ToolState);
            Assert.Equal(0, t.ResultDataDict["缺陷个数"]);
        }

        [Fact]
        public void SaveLoadAndCopyKeepEverySetting()
        {
            string dir = JobFixture.NewFolder(), img = Path.Combine(dir, "a.png");
            JobFixture.SaveGrey(img, 40, 30, (x, y) => 200);
            // The extra attributes take values other than their defaults, so a setting lost in the
            // copy or the save would show up in the saved XML.
            Job job = JobFixture.Load(dir, img, "<dvDefectII Name=\"Defect\" " + Settings + " IsInvert=\"True\" IsStateInverse=\"True\" TolerCount=\"2\" "
                + "MarkSize=\"7\" MinRgn=\"20\" MaxRgn=\"900\" MinCircul=\"0.25\" MinRound=\"0.5\" OpenningCircle=\"1.5\" DilationSize=\"9\" eColor=\"-16776961\">"
                + "<RoiPty><Roi0 Offset=\"20\" /><Roi1 Offset=\"15\" /><Roi2 Offset=\"0\" /><Roi3 Offset=\"30\" /><Roi4 Offset=\"20\" /></RoiPty></dvDefectII>"
                + "<dvDefectII Name=\"Copy\" />");
            job["Copy"].DuplicateTool("Defect");
            var doc = JobFixture.SaveLoadSave(job);
            // AssertCopySaved is given the positions of the tool and its copy in the saved
            // document.
            JobFixture.AssertCopySaved(doc, 1, 2);
            Assert.Contains("DetectionNumber=\"3\"", doc.DocumentElement.ChildNodes[1].OuterXml);
        }
    }
}
