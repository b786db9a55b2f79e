using System.Drawing;
using System.IO;

namespace BelnoTor.ParticularTool.Properties
{
    /// <summary>The resources the forms read: vd, their window icon (a blank 16x16 icon embedded as vd.ico).</summary>
    internal static class Resources
    {
        internal static Icon vd
        {
            get
            {
                using (Stream s = typeof(Resources).Assembly.GetManifestResourceStream("vd.ico")) { return new Icon(s); }
            }
        }
    }
}
