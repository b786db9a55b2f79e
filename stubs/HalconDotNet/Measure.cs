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

        /// <summary>A measure object (row, column, phi, length1, length2) kept under the returned handle; values are sampled bilinearly.</summary>
        public static void GenMeasureRectangle2(HTuple row, HTuple column, HTuple phi, HTuple length1, HTuple length2, HTuple width, HTuple height, HTuple interpolation, out HTuple measureHandle)
        {
            string ip = interpolation.S;
            if (ip != "nearest_neighbor" && ip != "bilinear" && ip != "bicubic") { throw new HalconException("GenMeasureRectangle2: interpolation " + ip + " not supported"); }
            lock (measures)
            {
                measures[++measureNext] = new[] { row.D, column.D, phi.D, length1.D, length2.D };
                measureHandle = new HTuple(measureNext);
            }
        }

        public static void CloseMeasure(HTuple measureHandle)
        {
            lock (measures) { measures.Remove(measureHandle.L); }
        }

        /// <summary>Edges across the major axis, as Measure1D.Edges finds them; the image domain is ignored.</summary>
        public static void MeasurePos(HObject image, HTuple measureHandle, HTuple sigma, HTuple threshold, HTuple transition, HTuple select,
            out HTuple rowEdge, out HTuple columnEdge, out HTuple amplitude, out HTuple distance)
        {
            double[] m;
            lock (measures)
            {
                if (!measures.TryGetValue(measureHandle.L, out m)) { throw new HalconException("MeasurePos: invalid measure handle"); }
            }
            string tr = transition.S, sel = select.S;
            if (!Measure1D.Transitions.Contains(tr)) { throw new HalconException("MeasurePos: transition " + tr + " not supported"); }
            if (!Measure1D.Selects.Contains(sel)) { throw new HalconException("MeasurePos: select " + sel + " not supported"); }
            List<double[]> e = Measure1D.Edges(new HImage(image).Img, m[0], m[1], m[2], m[3], m[4], sigma.D, threshold.D, tr, sel);
            rowEdge = e.Select(x => x[0]).ToArray();
            columnEdge = e.Select(x => x[1]).ToArray();
            amplitude = e.Select(x => x[2]).ToArray();
            distance = e.Skip(1).Select((x, i) => Math.Abs(x[3] - e[i][3])).ToArray();
        }
    }
}
