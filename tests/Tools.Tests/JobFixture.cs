using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using BelnoTor.ToolHost;

// Jobs share the static tool registry and the current folder, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BelnoTor.Tests
{
    /// <summary>Writes generated images and a job file into a fresh folder and runs it through ToolHost's Job.</summary>
    public static class JobFixture
    {
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tooltests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Saves a grey image whose value at (x, y) is grey(x, y).</summary>
        public static void SaveGrey(string file, int width, int height, Func<int, int, int> grey)
        {
            using (Bitmap bmp = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        int g = grey(x, y);
                        bmp.SetPixel(x, y, Color.FromArgb(g, g, g));
                    }
                }
                bmp.Save(file, ImageFormat.Png);
            }
        }

        /// <summary>A job in dir: the acquisition tool on imageFile, then the tools' elements given.</summary>
        public static Job Load(string dir, string imageFile, string toolElements = "")
        {
            string job = Path.Combine(dir, "job.xml");
            File.WriteAllText(job, "<Job><dvAcqHImage Name=\"Acq\" IsCcdImage=\"False\" emuFilePath=\"" + imageFile + "\" />"
                + toolElements + "</Job>");
            return new Job(job);
        }
    }
}
