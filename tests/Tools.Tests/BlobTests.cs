/*
 * Checks dvBlobII on a synthetic image of three bright discs of different sizes; Blobs builds the
 * job around a ROI passed in by the caller. The tests check count, centre and area per slot,
 * judging by TolerCount and IsStateInverse, calibration scaling, median preprocessing, and a
 * ring-sector ROI that survives save and load.
 */
using System;
using System.IO;
using BelnoTor.ParticularTool;
using BelnoTor.ToolBase;
using BelnoTor.ToolHost;
using HSCLASSLIBRARYLib;
using Xunit;

namespace BelnoTor.Tests
{
    public class BlobTests
    {
        /// <summary>Three bright discs on 30 at distance 50 from (100, 80): east r=12, south r=9, west r=6.</summary>
        private static Job Blobs(string roi)
        {
            string dir = JobFixture.NewFolder(), img = Path.Combine(dir, "discs.png");
            // disc is true when (x, y) lies within radius r of (cx, cy), edge included.
            Func<int, int, int, int, int, bool> disc = (x, y, cx, cy, r) => (x - cx) * (x - cx) + (y - cy) * (y - cy) <= r * r;
            JobFixture.SaveGrey(img, 200, 160, (x, y) => disc(x, y, 150, 80, 12) || disc(x, y, 100, 130, 9) || disc(x, y, 50, 80, 6) ? 220 : 30);
            return JobFixture.Load(dir, img, "<dvBlobII Name=\"Blob\" TlName=\"Acq\" RstName=\"采集图像II\" DetectionNumber=\"3\" TolerCount=\"2\" " + roi + "</dvBlobII>");
        }

        [Fact]
        public void ReportsThreeDiscsLargestFirstAndJudgesByTolerCount()
        {
            // Rectangle ROI with centre (100, 80), angle 0, 200 wide and 160 high: the whole
            // image.
            Job job = Blobs("RoiType=\"0\"><RoiPty><Roi0 Offset=\"100\" /><Roi1 Offset=\"80\" /><Roi2 Offset=\"0\" /><Roi3 Offset=\"200\" /><Roi4 Offset=\"160\" /></RoiPty>");
            dvBlobII blob = (dvBlobII)job["Blob"];
            job.Run();
            Assert.Equal(3, blob.ResultDataDict["缺陷个数"]);
            // The expected areas are pi r squared: 452, 254 and 113 for radii 12, 9 and 6. The 15%
            // band allows for the pixelated edge.
            float[][] expect = { new[] { 150f, 80f, 452f }, new[] { 100f, 130f, 254f }, new[] { 50f, 80f, 113f } };
            for (int i = 0; i < 3; i++)
            {
                Assert.InRange((float)JobFixture.Slot(blob, "中心X", i), expect[i][0] - 0.5f, expect[i][0] + 0.5f);
                Assert.InRange((float)JobFixture.Slot(blob, "中心Y", i), expect[i][1] - 0.5f, expect[i][1] + 0.5f);
                Assert.InRange((float)JobFixture.Slot(blob, "缺陷面积", i), expect[i][2] * 0.85f, expect[i][2] * 1.15f);
            }
            // Three blobs against TolerCount 2 fail; TolerCount 3 passes, and IsStateInverse then
            // flips that result.
            Assert.False(blob.ToolPty.ToolState);
            blob.TolerCount = 3;
            job.Run();
            Assert.True(blob.ToolPty.ToolState);
            blob.IsStateInverse = true;
            job.Run();
            Assert.False(blob.ToolPty.ToolState);

            // Pixels of 0.5 x 0.2 have an area of 0.1.
            float area = (float)JobFixture.Slot(blob, "缺陷面积", 0);
            // The calibration also scales coordinates: the east disc's centre x of 150 becomes 150
            // * 0.5 = 75.
            blob.hsImage.Calibration = new HSCalibration { AveragePixelWidth = 0.5, AveragePixelHeight = 0.2 };
            blob.Execute();
            Assert.Equal(area * 0.1, (float)JobFixture.Slot(blob, "缺陷面积", 0), 3);
            Assert.Equal(75f, (float)JobFixture.Slot(blob, "中心X", 0), 3);
        }

        [Fact]
        public void MedianOfAnySizeKeepsTheDiscs()
        {
            Job job = Blobs("RoiType=\"0\"><RoiPty><Roi0 Offset=\"100\" /><Roi1 Offset=\"80\" /><Roi2 Offset=\"0\" /><Roi3 Offset=\"200\" /><Roi4 Offset=\"160\" /></RoiPty>");
            dvBlobII blob = (dvBlobII)job["Blob"];
            blob.IsProcessEnable = blob.IsUseMedian = true;
            // MedianSize 12 is even; all three discs must still be found and the largest must keep
            // its centre row at 80.
            blob.MedianSize = 12;
            job.Run();
            Assert.Equal(3, blob.ResultDataDict["缺陷个数"]);
            Assert.InRange((float)JobFixture.Slot(blob, "中心Y", 0), 79.5f, 80.5f);
        }

        [Fact]
        public void RingSectorTurnsClockwiseAndRoundTripsThroughSave()
        {
            // Centre (100, 80), angle 90 (clockwise: downwards), radius 50, sweep 90, ring width 30: the south disc only.
            Job job = Blobs("RoiType=\"1\"><RoiPty><Roi0 Offset=\"100\" /><Roi1 Offset=\"80\" /><Roi2 Offset=\"90\" /><Roi3 Offset=\"50\" /><Roi4 Offset=\"90\" /><Roi5 Offset=\"30\" /></RoiPty>");
            // The job is saved and rebuilt from the XML, so the run below uses only what the file
            // kept, ring-sector ROI included.
            string saved = Path.Combine(DvTsBase.sFilePath, "saved.xml");
            job.Save(saved);
            job = new Job(saved);
            dvBlobII blob = (dvBlobII)job["Blob"];
            job.Run();
            Assert.Equal(1, blob.ResultDataDict["缺陷个数"]);
            Assert.InRange((float)JobFixture.Slot(blob, "中心Y", 0), 129.5f, 130.5f);
            Assert.True(blob.ToolPty.ToolState);
            // The fast threshold keeps to the ring too.
            blob.IsProcessEnable = blob.IsFastThre = true;
            // The upper area limit is raised so it cannot remove the south disc once fast
            // thresholding is on.
            blob.AreaLmtUp = 100000;
            job.Run();
            Assert.Equal(1, blob.ResultDataDict["缺陷个数"]);
        }
    }
}
