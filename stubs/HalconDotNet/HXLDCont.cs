// Replacement of HALCON's HXLDCont (namespace HalconDotNet), written for this project: XLD contours.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    /// <summary>A tuple of XLD contours.</summary>
    public partial class HXLDCont : HXLD
    {
        public HXLDCont() { }
        internal HXLDCont(IEnumerable<ContourData> l) : base(l) { }

        /// <summary>One cross per point: two arms of the given size, rotated by angle.</summary>
        public void GenCrossContourXld(HTuple row, HTuple col, HTuple size, HTuple angle)
        {
            double[] r = row.ToDArr(), c = col.ToDArr();
            Items = r.Select((y, i) =>
            {
                double h = size[size.Length == 1 ? 0 : i].D / 2, a = angle[angle.Length == 1 ? 0 : i].D, co = Math.Cos(a) * h, si = Math.Sin(a) * h, x = c[i];
                return new ContourData(new[] { y + si, y - si, y, y - co, y + co }, new[] { x - co, x + co, x, x - si, x + si });
            }).Cast<object>().ToList();
        }
    }
}
