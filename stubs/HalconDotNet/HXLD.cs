// Replacement of HALCON's HXLD (namespace HalconDotNet), written for this project: XLD objects.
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
            Geometry.SmallestRectangle2(Conts.Select(c => c.Points), out row, out column, out phi, out length1, out length2);
        }
    }
}
