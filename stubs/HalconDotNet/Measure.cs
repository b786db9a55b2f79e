// Part of the replacement of the HALCON .NET library (namespace HalconDotNet), written for this project: 1-D measuring along a rectangle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    public static partial class HOperatorSet
    {
        private static readonly Dictionary<long, double[]> measures = new Dictionary<long, double[]>();
        private static long measureNext;

        /// <summary>A measure object (row, column, phi, length1, length2, bilinear) kept under the returned handle.</summary>
        public static void GenMeasureRectangle2(HTuple row, HTuple column, HTuple phi, HTuple length1, HTuple length2, HTuple width, HTuple height, HTuple interpolation, out HTuple measureHandle)
        {
            string ip = interpolation.S;
            if (ip != "nearest_neighbor" && ip != "bilinear" && ip != "bicubic") { throw new HalconException("GenMeasureRectangle2: interpolation " + ip + " not supported"); }
            lock (measures)
            {
                measures[++measureNext] = new[] { row.D, column.D, phi.D, length1.D, length2.D, ip == "nearest_neighbor" ? 0 : 1 };
                measureHandle = new HTuple(measureNext);
            }
        }

        public static void CloseMeasure(HTuple measureHandle)
        {
            lock (measures) { measures.Remove(measureHandle.L); }
        }

        /// <summary>
        /// Edges across the major axis: the profile along phi (each value the mean across the rectangle's width), its
        /// Gaussian derivative scaled by sigma*sqrt(2 pi), local extremes above threshold; the image domain is ignored.
        /// </summary>
        public static void MeasurePos(HObject image, HTuple measureHandle, HTuple sigma, HTuple threshold, HTuple transition, HTuple select,
            out HTuple rowEdge, out HTuple columnEdge, out HTuple amplitude, out HTuple distance)
        {
            double[] m;
            lock (measures)
            {
                if (!measures.TryGetValue(measureHandle.L, out m)) { throw new HalconException("MeasurePos: invalid measure handle"); }
            }
            string tr = transition.S, sel = select.S;
            if (tr != "all" && tr != "positive" && tr != "negative") { throw new HalconException("MeasurePos: transition " + tr + " not supported"); }
            if (sel != "all" && sel != "first" && sel != "last") { throw new HalconException("MeasurePos: select " + sel + " not supported"); }
            List<double[]> e = Edges(new HImage(image).Img, m, sigma.D, threshold.D, tr);
            if (sel != "all" && e.Count > 1) { e = new List<double[]> { sel == "first" ? e[0] : e[e.Count - 1] }; }
            rowEdge = e.Select(x => x[0]).ToArray();
            columnEdge = e.Select(x => x[1]).ToArray();
            amplitude = e.Select(x => x[2]).ToArray();
            distance = e.Skip(1).Select((x, i) => Math.Abs(x[3] - e[i][3])).ToArray();
        }

        /// <summary>Edges (row, column, amplitude, position on the axis) in the rectangle m of MeasurePos, in profile order.</summary>
        internal static List<double[]> Edges(ImageData img, double[] m, double sigma, double threshold, string transition)
        {
            int n1 = (int)m[3], n2 = (int)m[4], n = 2 * n1 + 1, w = img.Width, h = img.Height;
            double dr = -Math.Sin(m[2]), dc = Math.Cos(m[2]);
            float[] ch = img.Ch[0];
            Func<double, double, double> at = (r, c) =>
            {
                if (m[5] == 0) { return ch[HImage.Clamp((int)Math.Round(r), h) * w + HImage.Clamp((int)Math.Round(c), w)]; }
                r = Math.Max(0, Math.Min(h - 1, r)); c = Math.Max(0, Math.Min(w - 1, c));
                int r0 = (int)r, c0 = (int)c, r1 = Math.Min(r0 + 1, h - 1), c1 = Math.Min(c0 + 1, w - 1);
                double fr = r - r0, fc = c - c0;
                return (ch[r0 * w + c0] * (1 - fc) + ch[r0 * w + c1] * fc) * (1 - fr) + (ch[r1 * w + c0] * (1 - fc) + ch[r1 * w + c1] * fc) * fr;
            };
            double[] p = new double[n], d = new double[n];
            for (int i = 0; i < n; i++)
            {
                for (int s = -n2; s <= n2; s++) { p[i] += at(m[0] + (i - n1) * dr + s * dc, m[1] + (i - n1) * dc - s * dr); }
                p[i] /= 2 * n2 + 1;
            }
            // derivative of Gaussian, normalised to slope 1 on a ramp, then scaled as HALCON scales amplitudes
            double sg = Math.Max(sigma, 0.4), norm = 0;
            int kr = (int)Math.Ceiling(3 * sg);
            double[] k = Enumerable.Range(-kr, 2 * kr + 1).Select(x => x * Math.Exp(-x * x / (2 * sg * sg))).ToArray();
            for (int j = -kr; j <= kr; j++) { norm += j * k[j + kr]; }
            for (int i = 0; i < n; i++)
            {
                for (int j = -kr; j <= kr; j++) { d[i] += k[j + kr] * p[HImage.Mirror(i + j, n)]; }
                d[i] *= sg * Math.Sqrt(2 * Math.PI) / norm;
            }
            List<double[]> e = new List<double[]>();
            for (int i = 1; i < n - 1; i++)
            {
                double a = Math.Abs(d[i - 1]), b = Math.Abs(d[i]), c = Math.Abs(d[i + 1]);
                if (b < threshold || b < a || b <= c || (transition == "positive" && d[i] < 0) || (transition == "negative" && d[i] > 0)) { continue; }
                double t = i - n1 + (a - 2 * b + c == 0 ? 0 : 0.5 * (a - c) / (a - 2 * b + c));
                e.Add(new[] { m[0] + t * dr, m[1] + t * dc, d[i], t });
            }
            return e;
        }
    }
}
