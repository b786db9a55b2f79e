// Part of the replacement of the HALCON .NET library (namespace HalconDotNet), written for this project: subpixel contour points.
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    /// <summary>A subpixel contour: points (row, column) and optional per-point attributes.</summary>
    internal sealed class ContourData
    {
        internal readonly List<double> Row = new List<double>(), Col = new List<double>();
        internal readonly Dictionary<string, List<double>> Attr = new Dictionary<string, List<double>>();

        internal ContourData() { }
        internal ContourData(IEnumerable<double> rows, IEnumerable<double> cols) { Row.AddRange(rows); Col.AddRange(cols); }

        internal List<double[]> Points { get { return Row.Select((r, i) => new[] { r, Col[i] }).ToList(); } }
    }
}
