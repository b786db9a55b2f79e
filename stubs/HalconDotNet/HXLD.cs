// Replacement of HALCON's HXLD (namespace HalconDotNet), written for this project: XLD objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    /// <summary>An XLD object tuple (contours).</summary>
    public partial class HXLD : HObject
    {
        public HXLD() { }
        internal HXLD(IEnumerable<ContourData> l) : base(l.Cast<object>()) { }

        internal List<ContourData> Conts { get { return All<ContourData>("contour"); } }

        public void SmallestRectangle2Xld(out HTuple row, out HTuple column, out HTuple phi, out HTuple length1, out HTuple length2)
        {
            List<double[]> v = Conts.Select(c => { double a, b, p, d, e; Geometry.MinAreaRect(Geometry.ConvexHull(c.Points), out a, out b, out p, out d, out e); return new[] { a, b, p, d, e }; }).ToList();
            row = v.Select(x => x[0]).ToArray(); column = v.Select(x => x[1]).ToArray(); phi = v.Select(x => x[2]).ToArray();
            length1 = v.Select(x => x[3]).ToArray(); length2 = v.Select(x => x[4]).ToArray();
        }
    }
}
