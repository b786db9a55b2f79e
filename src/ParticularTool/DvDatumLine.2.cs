using System.Drawing;
using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    public partial class DvDatumLine
    {
        /// <summary>Results: pass flag, the datum line, its ends and the foot of the perpendicular from the first point, with their X and Y.</summary>
        public enum PropertyRst
        {
            判定值 = 0,
            基准线,
            起点,
            末点,
            垂足,
            垂足X,
            垂足Y,
            起点X,
            起点Y,
            末点X,
            末点Y,
        }

        /// <summary>The point the line passes through (its start in two-point mode).</summary>
        public PropertyPath PtyPnt1;
        /// <summary>The end point in two-point mode.</summary>
        public PropertyPath PtyPnt2;
        /// <summary>The line (LineF2) whose angle is taken in line mode.</summary>
        public PropertyPath PtyLine;
        /// <summary>The shift of the line along its normal.</summary>
        public PropertyPath PtyDevia;
        /// <summary>The angle in degrees taken in angle mode.</summary>
        public PropertyPath PtyAngle;
        /// <summary>Two-point mode; otherwise a point and an angle.</summary>
        public bool IsByTwoPnt;
        /// <summary>The angle is that of PtyLine; otherwise PtyAngle.</summary>
        public bool IsByLine;
        /// <summary>The drawn line runs to the image edges; otherwise LenRate times the distance of its points.</summary>
        public bool IsToEdge;
        public float LenRate;
        /// <summary>Degrees added to the angle in the point-and-angle modes.</summary>
        public float Offset;
        public Color eColor;
        public string InputImage { get; set; }
        public string InputView { get; set; }
        /// <summary>The results of the last run are valid.</summary>
        public bool RstIsValid;
        /// <summary>The drawn line in image coordinates.</summary>
        private LineF2 _lineOut;
    }
}
