/*
 * Builds a form filled by the display control and shows the first image key found among the tools'
 * results. It refreshes the display, then lets each tool add its result markers. Last it runs the
 * form's message loop, which returns only when the window closes.
 */
using System.Linq;
using System.Windows.Forms;
using AxHSDISPLAYLib;
using BelnoTor.ToolBase;

namespace BelnoTor.ToolHost
{
    /// <summary>The window of --show: the display control with the first tool's image and every tool's markers.</summary>
    public static class ResultWindow
    {
        public static void Show(Job job)
        {
            Application.EnableVisualStyles();
            AxHSDisplay display = new AxHSDisplay { Dock = DockStyle.Fill };
            Form frm = new Form { Text = "ToolHost", Width = 900, Height = 700 };
            frm.Controls.Add(display);
            // Tools without a result dictionary are skipped. If no result holds an ImageKey, no
            // image name is set and only the markers are drawn.
            ImageKey key = job.Tools.Where(t => t.ResultDataDict != null)
                .SelectMany(t => t.ResultDataDict.Values).OfType<ImageKey>().FirstOrDefault();
            if (key != null)
            {
                display.set_ImageViewName(0, key.ViewName);
                display.set_ImageName(0, key.ImageName);
            }
            display.RefreshDisplay();
            foreach (DvTsBase tool in job.Tools) { tool.AddRstMarkers(display); }
            Application.Run(frm);
        }
    }
}
