/*
 * Checks dvImgProcess, whose ProcData lists numbered steps pb0, pb1 and so on, each with an
 * Operate code and two values. Proc builds the tool XML, and AssertPublished compares the 预处理图像
 * result pixel by pixel in both its HALCON and HSImage forms. The tests cover binarising, a
 * failing step, parsing real values in any culture, the dialog's ROI markers, and cropping with
 * hole filling, including save, load and copy of the steps.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BelnoTor.ParticularTool;
using BelnoTor.ToolBase;
using BelnoTor.ToolHost;
using HalconDotNet;
using HSCLASSLIBRARYLib;
using Xunit;

namespace BelnoTor.Tests
{
    public class ImgProcessTests
    {
        /// <summary>
        /// entire is written through bool's ToString, giving True or False in the attribute.
        /// </summary>
        private static string Proc(string name, bool entire, string roi, string steps)
        {
            return "<dvImgProcess Name=\"" + name + "\" TlName=\"Acq\" RstName=\"采集图像II\" IsUseEntireImage=\"" + entire + "\"><RoiPty>" + roi
                + "</RoiPty><ProcData>" + steps + "</ProcData></dvImgProcess>";
        }

        /// <summary>The published image, HALCON and HexSight forms, must hold want(x, y) at every pixel.</summary>
        private static void AssertPublished(DvTsBase tool, int w, int h, Func<int, int, int> want)
        {
            ImageKey key = (ImageKey)tool.ResultDataDict["预处理图像"];
            HSImage hs = (HSImage)key.oImage;
            // Both image forms must have the expected size before any pixel is read.
            Assert.Equal(new[] { w, h, w, h }, new[] { key.Width, key.Height, hs.Width, hs.Height });
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    Assert.Equal(want(x, y), ((HImage)key.hImage).GetGrayval(y, x).I);
                    // The HSImage buffer is read as one byte per pixel with row stride w, so pixel
                    // (x, y) sits at y * w + x.
                    Assert.Equal(want(x, y), Marshal.ReadByte(new IntPtr(hs.RawImagePointer + y * w + x)));
                }
            }
        }

        [Fact]
        public void BinarisingPaintsThePixelsWithinTheLimitsInTheirMeanAndTheRestBlack()
        {
            string dir = JobFixture.NewFolder();
            // Rows 0..7 are 100; below them, columns 0..19 are 20, 20..39 are 100 and 40..59 are
            // 200, so only 100 lies within 50..150.
            Func<int, int, int> grey = (x, y) => y < 8 ? 100 : x < 20 ? 20 : x < 40 ? 100 : 200;
            JobFixture.SaveGrey(Path.Combine(dir, "a.png"), 60, 30, grey);
            Job job = JobFixture.Load(dir, Path.Combine(dir, "a.png"), Proc("Proc", true, "",
                "<pb0 IsEnable=\"True\" Operate=\"9\" Val1=\"50\" Val2=\"150\" Description=\"\" />")
                + Proc("Bad", true, "", "<pb0 IsEnable=\"True\" Operate=\"5\" Val1=\"13\" Val2=\"3\" Description=\"\" />"));
            job.Run();
            Assert.True(job["Proc"].ToolPty.ToolState);
            // Region within 50..150 in its mean grey (all 100 here), 0 elsewhere.
            AssertPublished(job["Proc"], 60, 30, (x, y) => grey(x, y) >= 50 && grey(x, y) <= 150 ? 100 : 0);
            // A Gauss filter of size 13 throws: the run fails.
            Assert.False(job["Bad"].ToolPty.ToolState);
            Assert.Equal(false, job["Bad"].ResultDataDict["判定值"]);
        }

        [Fact]
        public void RealValuesLoadWithADotInAnyCultureAndAStepWithoutDescriptionSaves()
        {
            // The culture is restored in finally so that a failing assertion cannot leave de-DE,
            // with its decimal comma, on the test thread.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                string dir = JobFixture.NewFolder();
                JobFixture.SaveGrey(Path.Combine(dir, "a.png"), 20, 10, (x, y) => 10 * x);
                // Gain 0.5, offset 0.5 * 20.
                Job job = JobFixture.Load(dir, Path.Combine(dir, "a.png"), Proc("Proc", true, "",
                    "<pb0 IsEnable=\"True\" Operate=\"4\" Val1=\"0.5\" Val2=\"20\" />"));
                job.Run();
                // Grey 10x times 0.5 plus 10 gives 5x + 10; x = 19 reads 105.
                AssertPublished(job["Proc"], 20, 10, (x, y) => 5 * x + 10);
                // After the round trip the attributes come out in the order IsEnable, Val1, Val2,
                // Operate, Description, with an empty Description added and 0.5 still written with
                // a dot.
                Assert.Contains("<pb0 IsEnable=\"True\" Val1=\"0.5\" Val2=\"20\" Operate=\"4\" Description=\"\" />",
                    JobFixture.SaveLoadSave(job).DocumentElement.ChildNodes[1].InnerXml);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DialogShowsTheRoiMarkersOnlyOutsideEntireImageMode()
        {
            string dir = JobFixture.NewFolder();
            JobFixture.SaveGrey(Path.Combine(dir, "a.png"), 60, 40, (x, y) => 100);
            string roi = "<Roi0 Offset=\"30\" /><Roi1 Offset=\"20\" /><Roi2 Offset=\"0\" /><Roi3 Offset=\"30\" /><Roi4 Offset=\"20\" />";
            Job job = JobFixture.Load(dir, Path.Combine(dir, "a.png"), Proc("Proc", true, roi, ""));
            // The form is shown modelessly, so the test can toggle the check box and read the
            // display while it is open; using disposes it afterwards.
            using (FrmImgProcess frm = new FrmImgProcess((dvImgProcess)job["Proc"]))
            {
                frm.Show();
                Func<string, Control> find = name => frm.Controls.Find(name, true)[0];
                AxHSDISPLAYLib.AxHSDisplay display = (AxHSDISPLAYLib.AxHSDisplay)find("axHSDisplay1");
                CheckBox entire = (CheckBox)find("chkUseEntireImage");
                // Opened in entire-image mode: the ROI group is locked and no marker shows.
                Assert.False(find("groupBox1").Enabled);
                Assert.False(display.get_IsMarkerDefined("Rect") || display.get_IsMarkerDefined("Axes"));
                // Unticking entire image must draw both the Rect and Axes markers, and ticking it
                // again must remove them.
                entire.Checked = false;
                Assert.True(display.get_IsMarkerDefined("Rect") && display.get_IsMarkerDefined("Axes"));
                entire.Checked = true;
                Assert.False(display.get_IsMarkerDefined("Rect") || display.get_IsMarkerDefined("Axes"));
                frm.Close();
            }
        }

        [Fact]
        public void CropsToTheRoiFillsHolesAndKeepsItsStepsThroughSaveLoadAndCopy()
        {
            string dir = JobFixture.NewFolder();
            // Dark ring round (30, 20), radius 4..8, on grey 200.
            JobFixture.SaveGrey(Path.Combine(dir, "a.png"), 60, 40, (x, y) =>
            {
                double d = Math.Sqrt((x - 30) * (x - 30) + (y - 20) * (y - 20));
                // d > 4 keeps the centre at 200, leaving a hole of radius 4 inside the dark ring.
                return d > 4 && d <= 8 ? 20 : 200;
            });
            // ROI with centre (30, 20), angle 0, 30 wide and 20 high.
            string roi = "<Roi0 Offset=\"30\" /><Roi1 Offset=\"20\" /><Roi2 Offset=\"0\" /><Roi3 Offset=\"30\" /><Roi4 Offset=\"20\" />";
            // pb0 is disabled and must have no effect. Only pb1, Operate 10 with values 0 and 100,
            // acts, and it must leave the ring filled as a solid 255 disc on 0.
            Job job = JobFixture.Load(dir, Path.Combine(dir, "a.png"), Proc("Proc", false, roi,
                "<pb0 IsEnable=\"False\" Operate=\"0\" Val1=\"5\" Val2=\"3\" Description=\"off\" />"
                + "<pb1 IsEnable=\"True\" Operate=\"10\" Val1=\"0\" Val2=\"100\" Description=\"fill\" />")
                + Proc("Copy", true, "", ""));
            job.Run();
            // Rows 10..30, columns 15..45 of the input; the filled disc (255) round the hole's centre (15, 10).
            AssertPublished(job["Proc"], 31, 21, (x, y) => Math.Sqrt((x - 15) * (x - 15) + (y - 10) * (y - 10)) <= 8 ? 255 : 0);

            // Copy is loaded with no steps and the whole image; after DuplicateTool its saved node
            // is checked against the original's.
            job["Copy"].DuplicateTool("Proc");
            var doc = JobFixture.SaveLoadSave(job);
            JobFixture.AssertCopySaved(doc, 1, 2);
            Assert.Contains("<pb1 IsEnable=\"True\" Val1=\"0\" Val2=\"100\" Operate=\"10\" Description=\"fill\" />", doc.DocumentElement.ChildNodes[1].InnerXml);
        }
    }
}
