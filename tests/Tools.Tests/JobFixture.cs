using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using BelnoTor.ToolBase;
using BelnoTor.ToolHost;
using Xunit;

// Jobs share the static tool registry and the current folder: run the test classes one after another.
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

        /// <summary>Instance i's value of the tool's per-instance result key.</summary>
        public static object Slot(DvTsBase tool, string key, int i)
        {
            return ((Dictionary<string, object>)tool.ResultDataDict[key])[i.ToString()];
        }

        /// <summary>Saves the job beside its job file, loads that and saves it again: both files must be equal. Gives the saved document.</summary>
        public static XmlDocument SaveLoadSave(Job job)
        {
            string saved = Path.Combine(DvTsBase.sFilePath, "saved.xml"), again = Path.Combine(DvTsBase.sFilePath, "again.xml");
            job.Save(saved);
            new Job(saved).Save(again);
            Assert.Equal(File.ReadAllText(saved), File.ReadAllText(again));
            XmlDocument doc = new XmlDocument();
            doc.Load(saved);
            return doc;
        }

        /// <summary>The saved elements of the tool at index original and of its copy must be equal but for their names.</summary>
        public static void AssertCopySaved(XmlDocument doc, int original, int copy)
        {
            XmlNodeList tools = doc.DocumentElement.ChildNodes;
            ((XmlElement)tools[original]).RemoveAttribute("Name");
            ((XmlElement)tools[copy]).RemoveAttribute("Name");
            Assert.Equal(tools[original].OuterXml, tools[copy].OuterXml);
        }
    }
}
