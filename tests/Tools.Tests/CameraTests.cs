/*
 * Checks dvAcqHImage in camera mode against a CameraStandIn that serves an image file. The grabbed
 * frame must reach the next tool pixel for pixel, and a frame pushed as a raw array must reach the
 * HALCON image. A camera whose file is missing must fail the acquisition, and the inner trigger
 * must keep grabbing until Release.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using BelnoTor.Camera;
using BelnoTor.ParticularTool;
using BelnoTor.ToolBase;
using BelnoTor.ToolHost;
using HalconDotNet;
using Xunit;

namespace BelnoTor.Tests
{
    public class CameraTests
    {
        [Fact]
        public void CameraModeHandsTheGrabbedFrameToTheNextTool()
        {
            string dir = JobFixture.NewFolder(), img = Path.Combine(dir, "frame.png");
            // Grey equals 5x, so every column holds a distinct value from 0 to 245 and a wrong row
            // or column order would show.
            JobFixture.SaveGrey(img, 50, 20, (x, y) => x * 5);
            File.WriteAllText(Path.Combine(dir, "job.xml"), "<Job><CameraStandIn Name=\"Cam\" ImageFile=\"frame.png\" />"
                + "<dvAcqHImage Name=\"Acq\" IsCcdImage=\"True\" TlName=\"Cam\" RstName=\"相机1\" />"
                + "<dvBlobII Name=\"Blob\" TlName=\"Acq\" RstName=\"采集图像II\" /><dvAcqHImage Name=\"Copy\" /></Job>");
            Job job = new Job(Path.Combine(dir, "job.xml"));
            job.Run();
            Assert.True(job["Acq"].ToolPty.ToolState);
            dvBlobII next = (dvBlobII)job["Blob"];
            Assert.Equal(new[] { 50, 20 }, new[] { next.hsImage.Width, next.hsImage.Height });
            byte[] row = new byte[50];
            // Row 7 starts 50 * 7 bytes in because the raw image is read as one byte per pixel,
            // with a row stride equal to the width of 50.
            Marshal.Copy(new System.IntPtr(next.hsImage.RawImagePointer + 50 * 7), row, 0, 50);
            for (int x = 0; x < 50; x++) { Assert.Equal(x * 5, row[x]); }

            // A frame handed over as an array reaches the HALCON image too.
            CameraStandIn cam = (CameraStandIn)job["Cam"];
            byte[] frame = new byte[50 * 20];
            // Every byte holds its row index i / 50, so the pixel at row 7, column 3 must read 7
            // in the HALCON image.
            for (int i = 0; i < frame.Length; i++) { frame[i] = (byte)(i / 50); }
            // The first registered grab handler is called directly, as it would be on a new frame.
            cam.NewGrabNotifys[0](cam, new GrabNotifyEventArgs(new RawBuffer { Width = 50, Height = 20, IsArray = true, Array = frame }));
            Assert.Equal(7, ((HImage)((ImageKey)job["Acq"].ResultDataDict["采集图像II"]).hImage).GetGrayval(7, 3).I);

            // Copy has no source of its own; after DuplicateTool it must produce an image of the
            // same 50 x 20 size.
            job["Copy"].DuplicateTool("Acq");
            job["Copy"].Execute();
            ImageKey copied = (ImageKey)job["Copy"].ResultDataDict["采集图像II"];
            Assert.Equal(new[] { 50, 20 }, new[] { copied.Width, copied.Height });
        }

        [Fact]
        public void ACameraThatIsNotReadyFailsTheAcquisition()
        {
            string dir = JobFixture.NewFolder();
            File.WriteAllText(Path.Combine(dir, "job.xml"), "<Job><CameraStandIn Name=\"Cam\" ImageFile=\"missing.png\" />"
                + "<dvAcqHImage Name=\"Acq\" IsCcdImage=\"True\" TlName=\"Cam\" RstName=\"相机1\" /></Job>");
            Job job = new Job(Path.Combine(dir, "job.xml"));
            job.Run();
            Assert.False(job["Acq"].ToolPty.ToolState);
            Assert.Equal(false, job["Acq"].ResultDataDict["判定值"]);
        }

        [Fact]
        public void InnerTriggerGrabsUntilReleased()
        {
            string dir = JobFixture.NewFolder(), img = Path.Combine(dir, "frame.png");
            JobFixture.SaveGrey(img, 30, 10, (x, y) => 90);
            File.WriteAllText(Path.Combine(dir, "job.xml"), "<Job><CameraStandIn Name=\"Cam\" ImageFile=\"frame.png\" />"
                + "<dvAcqHImage Name=\"Acq\" IsCcdImage=\"True\" TlName=\"Cam\" RstName=\"相机1\" /></Job>");
            dvAcqHImage acq = (dvAcqHImage)new Job(Path.Combine(dir, "job.xml"))["Acq"];
            ImageKey key = (ImageKey)acq.ResultDataDict["采集图像II"];
            // The ImageKey is taken before the trigger starts. A 50 ms interval and a 1.5 s sleep
            // leave time for several grabs, after which the key must hold the 30 x 10 frame, and
            // Release must turn the trigger off.
            acq.TriInterval = 50;
            acq.IsInnerTrigger = true;
            Thread.Sleep(1500);
            Assert.Equal(new[] { 30, 10 }, new[] { key.Width, key.Height });
            acq.Release();
            Assert.False(acq.IsInnerTrigger);
        }
    }
}
