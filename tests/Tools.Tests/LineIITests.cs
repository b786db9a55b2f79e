/*
 * Tests that the dvLineII tool finds a straight grey edge in a synthetic image. EdgeImage draws
 * the edge and LineTool writes the tool's job XML. Each test passes both to JobFixture.Load, runs
 * the job and reads results from the tool's ResultDataDict. One test then changes calibration or
 * preprocessing on the loaded tool and calls Execute again, so the later results replace the
 * earlier ones.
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
    public class LineIITests
    {
        /// <summary>An image with a straight dark-to-light edge through (x0, y0) at angle a degrees (X right, Y down), 1 pixel wide ramp.</summary>
        public static string EdgeImage(string dir, double x0, double y0, double a)
        {
            string img = Path.Combine(dir, "edge.png");
            double s = Math.Sin(a * Math.PI / 180), c = Math.Cos(a * Math.PI / 180);
            // The inner expression is the signed distance from the line through (x0, y0) with
            // direction (cos a, sin a). Adding 0.5 and clamping to [0, 1] makes a one-pixel ramp
            // from 40 to 200. For example, the pixel at (x0, y0) gets 40 + 160 * 0.5 = 120.
            JobFixture.SaveGrey(img, 240, 180, (x, y) => (int)Math.Round(40 + 160 * Math.Max(0, Math.Min(1, -(x - x0) * s + (y - y0) * c + 0.5))));
            return img;
        }

        /// <summary>The dvLineII element of a job: ROI centre, angle, width 100, height 40.</summary>
        public static string LineTool(double x, double y, double a)
        {
            return "<dvLineII Name=\"L\" TlName=\"Acq\" RstName=\"采集图像II\"><RoiPty><Roi0 Offset=\"" + x + "\" /><Roi1 Offset=\"" + y + "\" /><Roi2 Offset=\""
                + a + "\" /><Roi3 Offset=\"100\" /><Roi4 Offset=\"40\" /></RoiPty></dvLineII>";
        }

        [Theory]
        [InlineData(20)]
        [InlineData(-35)]
        public void FindsTheEdgeAtItsAngleWithEndsOnIt(double a)
        {
            string dir = JobFixture.NewFolder();
            // The edge passes a few pixels off the ROI centre (117.3, 92.6 against 120, 90), so
            // the tool must search across the ROI rather than return its centre.
            Job job = JobFixture.Load(dir, EdgeImage(dir, 117.3, 92.6, a), LineTool(120, 90, a));
            job.Run();
            DvTsBase l = job["L"];
            Assert.True(l.ToolPty.ToolState);
            Assert.InRange((float)l.ResultDataDict["角度"], a - 0.5, a + 0.5);
            double s = Math.Sin(a * Math.PI / 180), c = Math.Cos(a * Math.PI / 180);
            foreach (string end in new[] { "起点XY", "末端XY" })
            {
                PointF2 p = (PointF2)l.ResultDataDict[end];
                // This is the same signed distance used to draw the edge, so each end point must
                // lie within one pixel of the edge.
                Assert.InRange(-(p.X - 117.3) * s + (p.Y - 92.6) * c, -1, 1);
            }
        }

        [Theory]
        [InlineData(85.3, 0)]
        [InlineData(20.3, 30)]
        public void FindsTheEdgeOnTheWholeImageFromALoadedJob(double y, double roiAngle)
        {
            string dir = JobFixture.NewFolder();
            // The ROI centre is set to (0, 0) and is sometimes rotated, so only IsUseEntireImage
            // can lead to the edge at row y.
            Job job = JobFixture.Load(dir, EdgeImage(dir, 120, y, 0), LineTool(0, 0, roiAngle).Replace("<dvLineII ", "<dvLineII IsUseEntireImage=\"True\" "));
            job.Run();
            DvTsBase l = job["L"];
            Assert.True(l.ToolPty.ToolState);
            Assert.InRange(((PointF2)l.ResultDataDict["中点XY"]).Y, y - 0.25, y + 0.25);
            Assert.InRange((float)l.ResultDataDict["角度"], -0.5, 0.5);
            // The measuring line spans the image's width, not the job's ROI.
            Assert.InRange((float)l.ResultDataDict["末端X"] - (float)l.ResultDataDict["起点X"], 230, 241);
        }

        [Fact]
        public void ExtendedEndsAndMedianOfAnySize()
        {
            string dir = JobFixture.NewFolder();
            Job job = JobFixture.Load(dir, EdgeImage(dir, 117.3, 92.6, 20), LineTool(120, 90, 20).Replace("<dvLineII ", "<dvLineII IsExtendLine=\"True\" "));
            job.Run();
            dvLineII l = (dvLineII)job["L"];
            // These ends are read before the calibration changes. They are the pixel-unit baseline
            // that the calibrated results are checked against.
            PointF2 s = (PointF2)l.ResultDataDict["起点XY"], e = (PointF2)l.ResultDataDict["末端XY"];
            // With pixels of 0.5 x 0.25 the ends meet the same ROI sides, in world units.
            l.hsImage.Calibration = new HSCalibration { AveragePixelWidth = 0.5, AveragePixelHeight = 0.25 };
            l.Execute();
            PointF2 sw = (PointF2)l.ResultDataDict["起点XY"], ew = (PointF2)l.ResultDataDict["末端XY"];
            // The tolerance is three decimal places. Each coordinate must scale by exactly its own
            // pixel size, X by 0.5 and Y by 0.25.
            Assert.Equal(s.X * 0.5, sw.X, 3);
            Assert.Equal(s.Y * 0.25, sw.Y, 3);
            Assert.Equal(e.X * 0.5, ew.X, 3);
            Assert.Equal(e.Y * 0.25, ew.Y, 3);

            // A default HSCalibration is set again so that the median check runs in pixel units.
            l.hsImage.Calibration = new HSCalibration();
            l.IsProcessEnable = l.IsUseMedian = true;
            // The median size of 12 is even, and the run must still succeed.
            l.MedianSize = 12;
            l.Execute();
            Assert.True(l.ToolPty.ToolState);
        }
    }
}
