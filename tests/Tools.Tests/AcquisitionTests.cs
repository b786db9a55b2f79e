/*
 * Checks that the file-mode acquisition shows the next image of its folder on each run and wraps
 * back to the first, by reading the size of its image result.
 */
using System.IO;
using BelnoTor.ToolBase;
using BelnoTor.ToolHost;
using Xunit;

namespace BelnoTor.Tests
{
    public class AcquisitionTests
    {
        [Fact]
        public void FileModeShowsTheFolderImagesInTurn()
        {
            string dir = JobFixture.NewFolder();
            JobFixture.SaveGrey(Path.Combine(dir, "a.png"), 40, 30, (x, y) => 10);
            JobFixture.SaveGrey(Path.Combine(dir, "b.png"), 64, 48, (x, y) => 200);
            Job job = JobFixture.Load(dir, Path.Combine(dir, "a.png"));
            DvTsBase acq = job["Acq"];
            // The key is read once, and every later assertion reads this same object.
            ImageKey key = (ImageKey)acq.ResultDataDict["采集图像II"];
            Assert.Equal(new[] { 40, 30 }, new[] { key.Width, key.Height });

            job.Run();
            // The first run moves on to b.png, which is 64 x 48.
            Assert.Equal(new[] { 64, 48 }, new[] { key.Width, key.Height });
            Assert.True(acq.ToolPty.ToolState);

            job.Run();
            // The second run wraps back to a.png.
            Assert.Equal(new[] { 40, 30 }, new[] { key.Width, key.Height });
        }
    }
}
