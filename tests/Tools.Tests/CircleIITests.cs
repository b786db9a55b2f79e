/*
 * Runs dvCircleII after the file acquisition on a generated disc image, then checks the circle it
 * finds, the case with nothing to find, the edge polarity and that saved settings reload
 * unchanged.
 */
using System.IO;
using BelnoTor.ToolBase;
using BelnoTor.ToolHost;
using Xunit;

namespace BelnoTor.Tests
{
    public class CircleIITests
    {
        /// <summary>A job acquisition → dvCircleII on a light image with a dark disc of radius 37.3 at (131.4, 88.7); ROI centre, radius, extra attributes.</summary>
        private static Job Run(float x, float y, float r, string attrs = "")
        {
            string dir = JobFixture.NewFolder(), img = Path.Combine(dir, "disc.png");
            // Disc pixels are 30 and all others 210, so going outwards from the centre the edge
            // turns from dark to light.
            JobFixture.SaveGrey(img, 240, 180, (px, py) => (px - 131.4) * (px - 131.4) + (py - 88.7) * (py - 88.7) <= 37.3 * 37.3 ? 30 : 210);
            // The ROI offsets are spliced in as text, and attrs is inserted into the tool element
            // as raw XML attributes.
            Job job = JobFixture.Load(dir, img, "<dvCircleII Name=\"C\" TlName=\"Acq\" RstName=\"采集图像II\" " + attrs + "><RoiPty><Roi0 Offset=\"" + x
                + "\" /><Roi1 Offset=\"" + y + "\" /><Roi2 Offset=\"0\" /><Roi3 Offset=\"" + r + "\" /><Roi4 Offset=\"360\" /></RoiPty></dvCircleII>");
            job.Run();
            return job;
        }

        [Fact]
        public void FindsTheDiscAroundTheRoiAndNothingOnEmptyBackground()
        {
            DvTsBase c = Run(125, 95, 30)["C"];
            Assert.True(c.ToolPty.ToolState);
            // Each range is the true value ± 0.5: centre (131.4, 88.7) and radius 37.3.
            Assert.InRange((float)JobFixture.Slot(c, "中心X", 0), 130.9f, 131.9f);
            Assert.InRange((float)JobFixture.Slot(c, "中心Y", 0), 88.2f, 89.2f);
            Assert.InRange((float)JobFixture.Slot(c, "半径", 0), 36.8f, 37.8f);

            // (200, 40) lies about 84 pixels from the disc centre. A ROI of radius 20 therefore
            // spans about 64 to 104 from that centre, well beyond the disc's 37.3, so it sees only
            // background.
            c = Run(200, 40, 20)["C"];
            Assert.False(c.ToolPty.ToolState);
            Assert.Equal(0, c.FoundNumber);
            // When nothing is found, the radius slot holds the invalid value rather than zero.
            Assert.Equal(DvTsBase.InvalidValue, (float)JobFixture.Slot(c, "半径", 0));
        }

        [Fact]
        public void TransitionSelectsTheEdgePolarity()
        {
            // Outwards the disc's edge goes dark to light: positive (1) finds it, negative (2) does not.
            Assert.True(Run(125, 95, 30, "eMTransition=\"1\"")["C"].ToolPty.ToolState);
            Assert.False(Run(125, 95, 30, "eMTransition=\"2\"")["C"].ToolPty.ToolState);
        }

        [Fact]
        public void SavedSettingsLoadBackUnchanged()
        {
            Job job = Run(125, 95, 30, "eMTransition=\"1\" NumMeasure=\"24\" IsInvert=\"True\" SampLen1=\"25\" MgyScore=\"0.5\" DetectionNumber=\"2\"");
            // SaveLoadSave already asserts that both saved files are equal; this also checks that
            // NumMeasure was written.
            Assert.Contains("NumMeasure=\"24\"", JobFixture.SaveLoadSave(job).OuterXml);
        }
    }
}
