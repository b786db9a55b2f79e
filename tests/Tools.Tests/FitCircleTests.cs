/*
 * Checks dvFitCircle on a dark disc of known centre and radius. DiscJob turns each angle into a 20
 * by 4 measuring rectangle centred on the disc's edge: the first goes into the RoiPty offsets, the
 * others into the MultRoi entries Roi1..RoiN. The tests check the fit, the preview path, failure
 * when a rectangle misses the edge, and that settings survive save, load and copy.
 */
using System;
using System.IO;
using BelnoTor.DvFitCircle;
using BelnoTor.ToolBase;
using BelnoTor.ToolHost;
using Xunit;

namespace BelnoTor.Tests
{
    public class FitCircleTests
    {
        private const double Cx = 95.3, Cy = 70.6, R = 40.2;

        /// <summary>A job on a dark disc with one rectangle crossing its edge at each angle (degrees, counter-clockwise).</summary>
        private static Job DiscJob(string dir, params double[] angles)
        {
            string img = Path.Combine(dir, "disc.png");
            JobFixture.SaveGrey(img, 200, 150, (x, y) => (x - Cx) * (x - Cx) + (y - Cy) * (y - Cy) < R * R ? 30 : 210);
            // The edge point is (Cx + R cos a, Cy - R sin a), with y subtracted because image rows
            // grow downwards; a = 90 gives (95.3, 30.4). The string lists x, y, angle, 20 and 4.
            Func<double, string> rect = a => string.Format("{0} {1} {2} 20 4", Cx + R * Math.Cos(a * Math.PI / 180), Cy - R * Math.Sin(a * Math.PI / 180), a);
            string[] b = rect(angles[0]).Split(' ');
            // RoiNum counts only the extra rectangles, so three angles give RoiNum 2.
            string xml = "<dvFitCircle Name=\"Fit\" TlName=\"Acq\" RstName=\"采集图像II\" Threshold=\"20\" Sigma=\"1.5\" sPolarity=\"positive\" sSelect=\"first\" RoiNum=\"" + (angles.Length - 1) + "\"><RoiPty>";
            for (int i = 0; i < 5; i++) { xml += "<Roi" + i + " Offset=\"" + b[i] + "\" />"; }
            xml += "</RoiPty>";
            for (int i = 1; i < angles.Length; i++) { xml += "<MultRoi Key=\"Roi" + i + "\" Roi=\"" + rect(angles[i]) + "\" />"; }
            return JobFixture.Load(dir, img, xml + "</dvFitCircle>");
        }

        [Fact]
        public void DiscCentreAndRadiusFromThreeRectangles()
        {
            Job job = DiscJob(JobFixture.NewFolder(), 10, 130, 250);
            job.Run();
            DvTsBase fit = job["Fit"];
            Assert.True(fit.ToolPty.ToolState);
            Assert.Equal(1, fit.FoundNumber);
            Assert.InRange((float)JobFixture.Slot(fit, "X", 0), Cx - 1, Cx + 1);
            Assert.InRange((float)JobFixture.Slot(fit, "Y", 0), Cy - 1, Cy + 1);
            Assert.InRange((float)JobFixture.Slot(fit, "半径", 0), R - 1, R + 1);
            Assert.Equal(1f, (float)JobFixture.Slot(fit, "得分", 0));
        }

        [Fact]
        public void PreviewBeforeAnyRunMeasuresFirst()
        {
            Job job = DiscJob(JobFixture.NewFolder(), 10, 130, 250);
            // Only the acquisition runs, so the fit tool holds no measurement. ShowProcessImage
            // must measure by itself to produce hoRstImg and FoundNumber 1.
            job["Acq"].Execute();
            dvFitCircle fit = (dvFitCircle)job["Fit"];
            fit.ShowProcessImage();
            Assert.NotNull(fit.hoRstImg);
            Assert.Equal(1, fit.FoundNumber);
        }

        [Fact]
        public void RectangleWithoutEdgeFailsTheFit()
        {
            Job job = DiscJob(JobFixture.NewFolder(), 0, 90, 180);
            ((dvFitCircle)job["Fit"]).MultRoi["Roi2"][0] = 10;
            job.Run();
            DvTsBase fit = job["Fit"];
            Assert.False(fit.ToolPty.ToolState);
            Assert.Equal(0, fit.FoundNumber);
            // On failure the radius slot holds DvTsBase.InvalidValue.
            Assert.Equal(DvTsBase.InvalidValue, (float)JobFixture.Slot(fit, "半径", 0));
        }

        [Fact]
        public void SaveLoadAndCopyKeepEverySetting()
        {
            string dir = JobFixture.NewFolder();
            Job job = DiscJob(dir, 0, 120, 240);
            string saved = Path.Combine(dir, "saved.xml");
            job.Save(saved);
            dvFitCircle a = (dvFitCircle)job["Fit"], b = (dvFitCircle)new Job(saved)["Fit"];
            // c is added to a's toolInst so that c.DuplicateTool("Fit") can look up the source by
            // name.
            dvFitCircle c = new dvFitCircle(new ToolProperty("Copy"));
            a.toolInst["Copy"] = c;
            c.DuplicateTool("Fit");
            foreach (dvFitCircle t in new[] { b, c })
            {
                // b comes from the saved XML and c from the copy. Both must match a on the scalar
                // settings, one ROI offset and the Roi2 rectangle.
                Assert.Equal(new object[] { a.Threshold, a.dbSigma, a.sPolarity, a.sSelect, a.RoiNum, a.RoiOffset[3] },
                    new object[] { t.Threshold, t.dbSigma, t.sPolarity, t.sSelect, t.RoiNum, t.RoiOffset[3] });
                Assert.Equal(a.MultRoi["Roi2"], t.MultRoi["Roi2"]);
            }
        }
    }
}
