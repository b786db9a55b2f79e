using System.Drawing;

namespace BelnoTor.ParticularTool.Properties
{
    /// <summary>Resources of the dialogs.</summary>
    internal static class Resources
    {
        /// <summary>The dialogs' window icon.</summary>
        internal static Icon vd { get { return SystemIcons.Application; } }
    }
}
