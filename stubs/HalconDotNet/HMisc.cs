// Replacement of HALCON's HMisc (namespace HalconDotNet), written for this project: point and line geometry.
using System;

namespace HalconDotNet
{
    /// <summary>Geometry operators on (row, column) coordinates.</summary>
    public static partial class HMisc
    {
        public static double DistancePp(double row1, double column1, double row2, double column2)
        {
            return Math.Sqrt((row2 - row1) * (row2 - row1) + (column2 - column1) * (column2 - column1));
        }

        /// <summary>Angle of the line from point 1 to point 2 against the column axis, counter-clockwise (rows down), -pi..pi.</summary>
        public static double AngleLx(double row1, double column1, double row2, double column2)
        {
            return Math.Atan2(row1 - row2, column2 - column1);
        }

        /// <summary>Foot of the perpendicular from the point onto the line through points 1 and 2.</summary>
        public static void ProjectionPl(double row, double column, double row1, double column1, double row2, double column2, out double rowProj, out double colProj)
        {
            double dr = row2 - row1, dc = column2 - column1, l = dr * dr + dc * dc;
            if (l == 0) { throw new HalconException("ProjectionPl: the line's points coincide"); }
            double t = ((row - row1) * dr + (column - column1) * dc) / l;
            rowProj = row1 + t * dr; colProj = column1 + t * dc;
        }

        /// <summary>Intersection of the infinite lines A and B, pairwise; parallel lines give 0, 0 and isParallel 1.</summary>
        public static void IntersectionLl(HTuple rowA1, HTuple columnA1, HTuple rowA2, HTuple columnA2, HTuple rowB1, HTuple columnB1,
            HTuple rowB2, HTuple columnB2, out HTuple row, out HTuple column, out HTuple isParallel)
        {
            int n = rowA1.Length;
            double[] r = new double[n], c = new double[n];
            int[] p = new int[n];
            for (int i = 0; i < n; i++)
            {
                double ar = rowA1[i].D, ac = columnA1[i].D, dr = rowA2[i].D - ar, dc = columnA2[i].D - ac;
                double br = rowB1[i].D, bc = columnB1[i].D, er = rowB2[i].D - br, ec = columnB2[i].D - bc;
                double den = dr * ec - dc * er;
                if (Math.Abs(den) < 1e-12) { p[i] = 1; continue; }
                double t = ((br - ar) * ec - (bc - ac) * er) / den;
                r[i] = ar + t * dr; c[i] = ac + t * dc;
            }
            row = r; column = c; isParallel = p;
        }
    }
}
