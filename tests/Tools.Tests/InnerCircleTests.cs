/*
 * Runs dvInnerCircle over the whole image of two dark squares and checks the inscribed radii,
 * their order under two eSort settings, the effect of RadiusLmtUp and a save-and-reload.
 */
using System.IO;
using BelnoTor.ParticularTool;
using BelnoTor.ToolHost;
using Xunit;

namespace BelnoTor.Tests
{
    public class InnerCircleTests
    {
        /// <summary>A dark square of side 80 on the left and one of side 40 on the right.</summary>
        private static Job Squares(string attrs)
        {
            string dir = JobFixture.NewFolder(), img = Path.Combine(dir, "sq.png");
            // The left square covers x 30–109 and y 80–159, giving centre (69.5, 119.5) and radius
            // 40. The right square covers x 200–239 and y 40–79, giving radius 20.
            JobFixture.SaveGrey(img, 320, 240, (x, y) => (x >= 30 && x < 110 && y >= 80 && y < 160) || (x >= 200 && x < 240 && y >= 40 && y < 80) ? 40 : 200);
            return JobFixture.Load(dir, img, "<dvInnerCircle Name=\"IC\" TlName=\"Acq\" RstName=\"采集图像II\" IsUseEntireImage=\"True\" DetectionNumber=\"2\" " + attrs + " />");
        }

        private static float[] Radii(dvInnerCircle ic)
        {
            return new[] { (float)JobFixture.Slot(ic, "内接圆半径", 0), (float)JobFixture.Slot(ic, "内接圆半径", 1) };
        }

        [Fact]
        public void RadiiAreHalfTheSidesSortedAsAskedAndLimited()
        {
            // With eSort 2, the smaller circle comes first: radii 20, then 40.
            Job job = Squares("eSort=\"2\"");
            dvInnerCircle ic = (dvInnerCircle)job["IC"];
            job.Run();
            Assert.True(ic.ToolPty.ToolState);
            Assert.InRange(Radii(ic)[0], 19, 21);
            Assert.InRange(Radii(ic)[1], 39, 41);

            // Sorting by 中心X puts the left square first: radius 40 at (69.5, 119.5).
            ic.eSort = dvInnerCircle.SortType.中心X;
            job.Run();
            Assert.InRange(Radii(ic)[0], 39, 41);
            Assert.InRange((float)JobFixture.Slot(ic, "中心X", 0), 69, 70);
            Assert.InRange((float)JobFixture.Slot(ic, "中心Y", 0), 119, 120);

            // RadiusLmtUp 30 leaves only the radius-20 circle, so the second slot reads 0.
            ic.RadiusLmtUp = 30;
            job.Run();
            Assert.Equal(1, ic.FoundNumber);
            Assert.InRange(Radii(ic)[0], 19, 21);
            Assert.Equal(0f, Radii(ic)[1]);

            // 15 is below both radii, so nothing is found and the tool fails.
            ic.RadiusLmtUp = 15;
            job.Run();
            Assert.False(ic.ToolPty.ToolState);
        }

        [Fact]
        public void SaveThenLoadKeepsTheSettings()
        {
            Job job = Squares("eSort=\"1\" IsLight=\"True\" ThresholdValue=\"90\" RadiusLmtUp=\"55.5\" OpenningCircle=\"2.5\" IsShowTxt=\"True\" eColor=\"-65536\"");
            // Only the file-equality check inside SaveLoadSave is asserted here.
            JobFixture.SaveLoadSave(job);
        }
    }
}
