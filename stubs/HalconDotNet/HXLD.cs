// Replacement of HALCON's HXLD and HXLDCont (namespace HalconDotNet), written for this project: subpixel contours.
using System;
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

    /// <summary>An XLD object tuple (contours).</summary>
    public partial class HXLD : HObject
    {
        public HXLD() { }
        public HXLD(HObject obj) : base(obj) { }
        internal HXLD(IEnumerable<ContourData> l) : base(l.Cast<object>()) { }

        internal List<ContourData> Conts { get { return All<ContourData>("contour"); } }

        public void SmallestRectangle2Xld(out HTuple row, out HTuple column, out HTuple phi, out HTuple length1, out HTuple length2)
        {
            List<double[]> v = Conts.Select(c => { double a, b, p, d, e; Geometry.MinAreaRect(Geometry.ConvexHull(c.Points), out a, out b, out p, out d, out e); return new[] { a, b, p, d, e }; }).ToList();
            row = v.Select(x => x[0]).ToArray(); column = v.Select(x => x[1]).ToArray(); phi = v.Select(x => x[2]).ToArray();
            length1 = v.Select(x => x[3]).ToArray(); length2 = v.Select(x => x[4]).ToArray();
        }
    }

    /// <summary>A tuple of XLD contours.</summary>
    public partial class HXLDCont : HXLD
    {
        public HXLDCont() { }
        public HXLDCont(HObject obj) : base(obj) { }
        internal HXLDCont(IEnumerable<ContourData> l) : base(l) { }

        private void Set(IEnumerable<ContourData> l) { Items = l.Cast<object>().ToList(); }

        /// <summary>One cross per point: two arms of the given size, rotated by angle.</summary>
        public void GenCrossContourXld(HTuple row, HTuple col, HTuple size, HTuple angle)
        {
            double[] r = row.ToDArr(), c = col.ToDArr();
            Set(r.Select((y, i) =>
            {
                double h = size[size.Length == 1 ? 0 : i].D / 2, a = angle[angle.Length == 1 ? 0 : i].D, co = Math.Cos(a) * h, si = Math.Sin(a) * h, x = c[i];
                return new ContourData(new[] { y + si, y - si, y, y - co, y + co }, new[] { x - co, x + co, x, x - si, x + si });
            }).ToList());
        }

    }
}
