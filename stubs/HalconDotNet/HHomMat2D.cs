// Replacement of HALCON's HHomMat2D (namespace HalconDotNet), written for this project: 2-D affine matrices on (row, column).
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    /// <summary>Affine 2-D transform [a b c; d e f]: row' = a*row + b*col + c, col' = d*row + e*col + f.</summary>
    public partial class HHomMat2D
    {
        internal double[] M = { 1, 0, 0, 0, 1, 0 };

        public HHomMat2D() { }
        private HHomMat2D(double[] m) { M = m; }

        /// <summary>Rotation by angle2 - angle1 and translation that maps (row1, column1) onto (row2, column2).</summary>
        public void VectorAngleToRigid(double row1, double column1, double angle1, double row2, double column2, double angle2)
        {
            double a = angle2 - angle1, co = Math.Cos(a), si = Math.Sin(a);
            M = new[] { co, -si, row2 - (co * row1 - si * column1), si, co, column2 - (si * row1 + co * column1) };
        }

        public HHomMat2D HomMat2dInvert()
        {
            double det = M[0] * M[4] - M[1] * M[3];
            if (Math.Abs(det) < 1e-15) { throw new HalconException("HomMat2dInvert: matrix is singular"); }
            double a = M[4] / det, b = -M[1] / det, d = -M[3] / det, e = M[0] / det;
            return new HHomMat2D(new[] { a, b, -(a * M[2] + b * M[5]), d, e, -(d * M[2] + e * M[5]) });
        }

        public void AffineTransPoint2d(double px, double py, out double qx, out double qy)
        {
            qx = M[0] * px + M[1] * py + M[2];
            qy = M[3] * px + M[4] * py + M[5];
        }

        /// <summary>Transforms pixel coordinates as affine_trans_pixel does: the matrix acts on the pixel's corner-origin position.</summary>
        public void AffineTransPixel(double row, double col, out double rowTrans, out double colTrans)
        {
            AffineTransPoint2d(row + 0.5, col + 0.5, out rowTrans, out colTrans);
            rowTrans -= 0.5; colTrans -= 0.5;
        }

        /// <summary>Transforms every contour point with the matrix.</summary>
        public HXLDCont AffineTransContourXld(HXLD contours)
        {
            return new HXLDCont(contours.Conts.Select(c =>
            {
                ContourData d = new ContourData();
                for (int i = 0; i < c.Row.Count; i++) { double y, x; AffineTransPoint2d(c.Row[i], c.Col[i], out y, out x); d.Row.Add(y); d.Col.Add(x); }
                foreach (var kv in c.Attr) { d.Attr[kv.Key] = new List<double>(kv.Value); }
                return d;
            }));
        }
    }
}
