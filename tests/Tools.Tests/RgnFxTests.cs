/*
 * Tests the dvRgnFx tool on a synthetic image of dark dots. The tests check how the dots merge
 * into regions, the order of those regions, their areas and centres in pixel and calibrated units,
 * and whether settings survive saving and loading. Dots builds the image and loads a job with the
 * tool, and each test can change tool properties before it runs the job.
 */
using System.IO;
using BelnoTor.ParticularTool;
using BelnoTor.ToolHost;
using HSCLASSLIBRARYLib;
using Xunit;

namespace BelnoTor.Tests
{
    public class RgnFxTests
    {
        /// <summary>
        /// The tool searches the entire image and expects two regions. The area and opening values
        /// here are the base settings that every test shares.
        /// </summary>
        private const string Tool = "<dvRgnFx Name=\"R\" TlName=\"Acq\" RstName=\"采集图像II\" IsUseEntireImage=\"True\" AreaLmtDn1=\"5\" AreaLmtUp1=\"20\" "
            + "OpenningCircle=\"5\" AreaLmtDn2=\"50\" AreaLmtUp2=\"200\" DetectionNumber=\"2\" />";

        /// <summary>3x3 dark dots every step rows: five in a left column, four lower down in a right column.</summary>
        private static Job Dots(int step, string more = "")
        {
            string dir = JobFixture.NewFolder(), img = Path.Combine(dir, "dots.png");
            JobFixture.SaveGrey(img, 200, 200, (x, y) =>
            {
                // The left dots sit in columns 49 to 51 and start at row 20, five of them. The
                // right dots sit in columns 149 to 151 and start at row 100, four of them. A dot
                // covers the first 3 rows of each step, so with step 6 the left dots fill rows 20
                // to 22, 26 to 28 and so on up to 44 to 46.
                int y0 = x < 100 ? 20 : 100, n = x < 100 ? 5 : 4;
                return x % 100 >= 49 && x % 100 <= 51 && y >= y0 && y < y0 + n * step && (y - y0) % step < 3 ? 40 : 200;
            });
            return JobFixture.Load(dir, img, Tool + more);
        }

        [Fact]
        public void CloseDotsMergeIntoTwoRegionsLeftFirst()
        {
            Job job = Dots(6);
            dvRgnFx t = (dvRgnFx)job["R"];
            job.Run();
            Assert.True(t.ToolPty.ToolState);
            Assert.Equal(2, t.FoundNumber);
            // Column of n dots dilated by 2 rows above and below: (6n + 1) rows of 3 pixels.
            Assert.Equal(new object[] { 93f, 75f }, new[] { JobFixture.Slot(t, "区域面积", 0), JobFixture.Slot(t, "区域面积", 1) });
            Assert.Equal(new object[] { 50f, 150f }, new[] { JobFixture.Slot(t, "中心X", 0), JobFixture.Slot(t, "中心X", 1) });
            // The left region spans rows 18 to 48 after dilation, so its centre is row 33. The
            // right region spans rows 98 to 122, so its centre is row 110.
            Assert.Equal(new object[] { 33f, 110f }, new[] { JobFixture.Slot(t, "中心Y", 0), JobFixture.Slot(t, "中心Y", 1) });
            // Pixels of 0.5 x 0.2 have an area of 0.1.
            t.hsImage.Calibration = new HSCalibration { AveragePixelWidth = 0.5, AveragePixelHeight = 0.2 };
            t.Execute();
            Assert.Equal(9.3, (float)JobFixture.Slot(t, "区域面积", 0), 3);

            // With step 9 the gaps are 6 rows. Growing each dot by 2 rows above and below cannot
            // close them, so no two regions form and the first area slot stays 0.
            job = Dots(9);
            t = (dvRgnFx)job["R"];
            job.Run();
            Assert.False(t.ToolPty.ToolState);
            Assert.Equal(0f, JobFixture.Slot(t, "区域面积", 0));
        }

        [Fact]
        public void ErosionSizeWidensTheDotsSideways()
        {
            Job job = Dots(6);
            dvRgnFx t = (dvRgnFx)job["R"];
            t.IsProcessEnable = t.IsErosionRect = true;
            t.ErosionSize = 3;
            t.ErosionSizeY = 1;
            job.Run();
            // Dots 5 wide and 3 high: (6n + 1) rows of 5 pixels.
            Assert.Equal(new object[] { 155f, 125f }, new[] { JobFixture.Slot(t, "区域面积", 0), JobFixture.Slot(t, "区域面积", 1) });
        }

        [Fact]
        public void SaveThenLoadKeepsTheSettings()
        {
            Job job = Dots(6, "<dvRgnFx Name=\"Copy\" />");
            dvRgnFx t = (dvRgnFx)job["R"];
            // Every setting here is changed from its default, so the round trip through saving and
            // loading must carry each one into Copy.
            t.IsProcessEnable = t.IsLight = true;
            t.OpeningSizeY = 4;
            t.ClosingSizeY = 5;
            t.MedianSizeY = 7;
            t.ErosionSizeY = 8;
            t.DilationSizeY = 9;
            t.ThresholdValue = 90;
            job["Copy"].DuplicateTool("R");
            JobFixture.AssertCopySaved(JobFixture.SaveLoadSave(job), 1, 2);
        }
    }
}
