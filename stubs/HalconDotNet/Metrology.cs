// Part of the replacement of the HALCON .NET library (namespace HalconDotNet), written for this project: 1-D edge profiles and 2-D metrology (circles, lines).
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    /// <summary>1-D measuring in a rectangle as measure_pos does it: grey profile along phi, averaged across the width, Gaussian derivative, edges.</summary>
    internal static class Measure1D
    {
        internal static readonly string[] Transitions = { "all", "positive", "negative" }, Selects = { "all", "first", "last" };

        /// <summary>Edges of the first channel in the rectangle (centre row/col, phi, half lengths len1 along phi and len2 across), in profile order:
        /// each {row, col, amplitude, position along the profile from the centre}. Amplitude &gt; 0 is dark to light in the direction phi,
        /// scaled so a step of height h gives h. transition "all"/"positive"/"negative"; select "all"/"first"/"last".</summary>
        internal static List<double[]> Edges(ImageData img, double row, double col, double phi, double len1, double len2,
            double sigma, double threshold, string transition, string select)
        {
            int n = (int)Math.Round(len1), m = (int)Math.Round(len2), len = 2 * n + 1, k = Math.Max(1, (int)Math.Ceiling(3 * sigma));
            double dr = -Math.Sin(phi), dc = Math.Cos(phi), norm = 0;
            double[] p = new double[len], d = new double[len], ker = new double[2 * k + 1];
            for (int i = 0; i < len; i++)
            {
                for (int j = -m; j <= m; j++) { p[i] += HImage.Bilinear(img.Ch[0], img.Width, img.Height, row + (i - n) * dr + j * dc, col + (i - n) * dc - j * dr); }
                p[i] /= 2 * m + 1;
            }
            for (int x = -k; x <= k; x++) { ker[x + k] = x * Math.Exp(-x * x / (2 * sigma * sigma)); norm += x * ker[x + k]; }
            double scale = Math.Sqrt(2 * Math.PI) * sigma / norm;
            for (int i = 0; i < len; i++)
            {
                for (int x = -k; x <= k; x++) { d[i] += ker[x + k] * p[HImage.Mirror(i + x, len)]; }
                d[i] *= scale;
            }
            List<double[]> edges = new List<double[]>();
            for (int i = 1; i < len - 1; i++)
            {
                double a = Math.Abs(d[i]);
                if (a < threshold || a <= Math.Abs(d[i - 1]) || a < Math.Abs(d[i + 1]) || (transition == "positive" && d[i] < 0) || (transition == "negative" && d[i] > 0)) { continue; }
                double den = d[i - 1] - 2 * d[i] + d[i + 1], t = i - n + (den == 0 ? 0 : 0.5 * (d[i - 1] - d[i + 1]) / den);
                edges.Add(new[] { row + t * dr, col + t * dc, d[i], t });
            }
            if (select == "first") { return edges.Take(1).ToList(); }
            return select == "last" ? edges.Skip(Math.Max(0, edges.Count - 1)).ToList() : edges;
        }
    }

    /// <summary>A metrology model: circles and lines measured by calipers perpendicular to them and fitted to the edges found.</summary>
    public partial class HMetrologyModel
    {
        /// <summary>One object: its shape (circle row, col, radius; line row1, col1, row2, col2), parameters and last results.</summary>
        private sealed class MetObj
        {
            internal bool Circle;
            internal double[] Shape;
            internal Dictionary<string, HTuple> P = new Dictionary<string, HTuple>
            {
                { "num_instances", 1 }, { "measure_distance", 10.0 }, { "distance_threshold", 3.5 }, { "min_score", 0.7 },
                { "measure_transition", "all" }, { "measure_select", "all" }, { "start_phi", 0.0 }, { "end_phi", 2 * Math.PI },
            };
            /// <summary>Edges found: row, col, caliper index, amplitude.</summary>
            internal List<double[]> Edges = new List<double[]>();
            /// <summary>Instances: fitted shape (as Shape), score, used edges.</summary>
            internal List<Tuple<double[], double, List<double[]>>> Inst = new List<Tuple<double[], double, List<double[]>>>();

            internal double D(string k) { return P[k].D; }

            /// <summary>The arc from start_phi to end_phi, counter-clockwise, in (0, 2 pi].</summary>
            internal double Span { get { double s = D("end_phi") - D("start_phi"); while (s <= 1e-9) { s += 2 * Math.PI; } return s; } }

            /// <summary>Calipers: row, col, phi (pointing outwards for circles, to the right of the line's direction), len1, len2.</summary>
            internal List<double[]> Rects()
            {
                HTuple num;
                double l1 = D("measure_length1"), l2 = D("measure_length2"), span = Span, r1 = Shape[0], c1 = Shape[1];
                bool closed = Circle && span >= 2 * Math.PI - 1e-9;
                double length = Circle ? Shape[2] * span : HMisc.DistancePp(r1, c1, Shape[2], Shape[3]);
                int n = P.TryGetValue("num_measures", out num) ? num.I : Math.Max(1, (int)(length / D("measure_distance")) + (closed ? 0 : 1));
                List<double[]> l = new List<double[]>();
                for (int i = 0; i < n; i++)
                {
                    double f = closed ? (double)i / n : n == 1 ? 0.5 : (double)i / (n - 1);
                    if (Circle)
                    {
                        double a = D("start_phi") + f * span;
                        l.Add(new[] { r1 - Shape[2] * Math.Sin(a), c1 + Shape[2] * Math.Cos(a), a, l1, l2 });
                    }
                    else { l.Add(new[] { r1 + f * (Shape[2] - r1), c1 + f * (Shape[3] - c1), HMisc.AngleLx(r1, c1, Shape[2], Shape[3]) - Math.PI / 2, l1, l2 }); }
                }
                return l;
            }

            /// <summary>Distance of an edge from a fitted shape.</summary>
            internal double Dist(double[] s, double[] e)
            {
                if (Circle) { return Math.Abs(HMisc.DistancePp(e[0], e[1], s[0], s[1]) - s[2]); }
                double dr = s[2] - s[0], dc = s[3] - s[1];
                return Math.Abs((e[0] - s[0]) * dc - (e[1] - s[1]) * dr) / Math.Sqrt(dr * dr + dc * dc);
            }

            /// <summary>Least-squares circle (algebraic fit refined geometrically) or line (principal axis, ends projected from the object's ends); null if degenerate.</summary>
            internal double[] Fit(List<double[]> pts)
            {
                int n = pts.Count;
                double mr = pts.Average(e => e[0]), mc = pts.Average(e => e[1]), srr = 0, scc = 0, src = 0;
                foreach (double[] e in pts) { srr += (e[0] - mr) * (e[0] - mr); scc += (e[1] - mc) * (e[1] - mc); src += (e[0] - mr) * (e[1] - mc); }
                if (!Circle)
                {
                    double a = 0.5 * Math.Atan2(2 * src, srr - scc), ur = Math.Cos(a), uc = Math.Sin(a);
                    if (srr + scc < 1e-12) { return null; }
                    Func<double, double, double> t = (r, c) => (r - mr) * ur + (c - mc) * uc;
                    double t1 = t(Shape[0], Shape[1]), t2 = t(Shape[2], Shape[3]);
                    return new[] { mr + t1 * ur, mc + t1 * uc, mr + t2 * ur, mc + t2 * uc };
                }
                // Algebraic fit in centred coordinates: (u - a)^2 + (v - b)^2 = r^2 solved as u a + v b + c = (u^2 + v^2) / 2.
                double suuu = 0, svvv = 0, suvv = 0, svuu = 0;
                foreach (double[] e in pts)
                {
                    double u = e[0] - mr, v = e[1] - mc;
                    suuu += u * u * u; svvv += v * v * v; suvv += u * v * v; svuu += v * u * u;
                }
                double det = srr * scc - src * src;
                if (Math.Abs(det) < 1e-12) { return null; }
                double bu = 0.5 * (suuu + suvv), bv = 0.5 * (svvv + svuu);
                double cr = mr + (bu * scc - bv * src) / det, cc = mc + (bv * srr - bu * src) / det;
                for (int it = 0; n > 3 && it < 20; it++)
                {
                    double ar = 0, ac = 0, rad = pts.Average(e => HMisc.DistancePp(e[0], e[1], cr, cc));
                    foreach (double[] e in pts) { double l = Math.Max(1e-12, HMisc.DistancePp(e[0], e[1], cr, cc)); ar += (e[0] - cr) / l; ac += (e[1] - cc) / l; }
                    cr = mr - rad * ar / n; cc = mc - rad * ac / n;
                }
                return new[] { cr, cc, pts.Average(e => HMisc.DistancePp(e[0], e[1], cr, cc)) };
            }

            /// <summary>Edges in every caliper, then instances found one after the other by RANSAC with the distance threshold and a
            /// least-squares fit of their inliers; an instance whose share of calipers with used edges is below min_score ends the search.</summary>
            internal void Apply(ImageData img)
            {
                List<double[]> rects = Rects();
                Edges = new List<double[]>();
                Inst.Clear();
                for (int k = 0; k < rects.Count; k++)
                {
                    double[] q = rects[k];
                    foreach (double[] e in Measure1D.Edges(img, q[0], q[1], q[2], q[3], q[4], D("measure_sigma"), D("measure_threshold"), P["measure_transition"].S, P["measure_select"].S))
                    {
                        Edges.Add(new[] { e[0], e[1], k, e[2] });
                    }
                }
                List<double[]> pool = new List<double[]>(Edges);
                Random rnd = new Random(42);
                int need = Circle ? 3 : 2;
                for (int i = 0; i < P["num_instances"].I && pool.Count >= need; i++)
                {
                    List<double[]> best = null;
                    for (int it = 0; it < 200; it++)
                    {
                        double[] s = Fit(pool.OrderBy(x => rnd.Next()).Take(need).ToList());
                        List<double[]> inl = s == null ? null : pool.Where(e => Dist(s, e) <= D("distance_threshold")).ToList();
                        if (inl != null && (best == null || inl.Count > best.Count)) { best = inl; }
                    }
                    for (int it = 0; it < 3 && best != null && best.Count >= need; it++)
                    {
                        double[] s = Fit(best);
                        best = s == null ? null : pool.Where(e => Dist(s, e) <= D("distance_threshold")).ToList();
                    }
                    double[] shape = best != null && best.Count >= need ? Fit(best) : null;
                    double score = shape == null ? 0 : best.Select(e => e[2]).Distinct().Count() / (double)rects.Count;
                    if (score < D("min_score")) { break; }
                    Inst.Add(Tuple.Create(shape, score, best));
                    pool = pool.Except(best).ToList();
                }
            }
        }

        private readonly List<MetObj> objs = new List<MetObj>();

        /// <summary>The items of the index ("all": every one); indices out of range and removed objects are left out.</summary>
        private static IEnumerable<T> Sel<T>(List<T> l, HTuple index) where T : class
        {
            if (index.Length > 0 && index[0].O is string) { return l.Where(o => o != null); }
            return index.ToIArr().Where(i => i >= 0 && i < l.Count && l[i] != null).Select(i => l[i]);
        }

        private int Add(bool circle, double[] shape, HTuple l1, HTuple l2, HTuple sigma, HTuple threshold, HTuple names, HTuple values)
        {
            MetObj o = new MetObj { Circle = circle, Shape = shape };
            o.P["measure_length1"] = l1; o.P["measure_length2"] = l2; o.P["measure_sigma"] = sigma; o.P["measure_threshold"] = threshold;
            objs.Add(o);
            SetMetrologyObjectParam(objs.Count - 1, names, values);
            return objs.Count - 1;
        }

        /// <summary>Removes the objects of the index ("all": every one).</summary>
        public void ClearMetrologyObject(HTuple index)
        {
            foreach (MetObj o in Sel(objs, index).ToList()) { objs[objs.IndexOf(o)] = null; }
            while (objs.Count > 0 && objs[objs.Count - 1] == null) { objs.RemoveAt(objs.Count - 1); }
        }

        /// <summary>Frees the model: every object goes.</summary>
        public void Dispose() { objs.Clear(); }

        /// <summary>A circle, or the arc from start_phi to end_phi (counter-clockwise, radians); returns its index.</summary>
        public int AddMetrologyObjectCircleMeasure(HTuple row, HTuple column, HTuple radius, HTuple measureLength1, HTuple measureLength2,
            HTuple measureSigma, HTuple measureThreshold, HTuple genParamName, HTuple genParamValue)
        {
            return Add(true, new[] { row.D, column.D, radius.D }, measureLength1, measureLength2, measureSigma, measureThreshold, genParamName, genParamValue);
        }

        /// <summary>A line from (rowBegin, columnBegin) to (rowEnd, columnEnd); returns its index.</summary>
        public int AddMetrologyObjectLineMeasure(HTuple rowBegin, HTuple columnBegin, HTuple rowEnd, HTuple columnEnd, HTuple measureLength1,
            HTuple measureLength2, HTuple measureSigma, HTuple measureThreshold, HTuple genParamName, HTuple genParamValue)
        {
            return Add(false, new[] { rowBegin.D, columnBegin.D, rowEnd.D, columnEnd.D }, measureLength1, measureLength2, measureSigma, measureThreshold, genParamName, genParamValue);
        }

        /// <summary>Sets parameters by name (num_instances, num_measures, measure_distance, distance_threshold, min_score, measure_transition,
        /// measure_select, start_phi, end_phi, measure_length1/2, measure_sigma, measure_threshold, ...).</summary>
        public void SetMetrologyObjectParam(HTuple index, HTuple genParamName, HTuple genParamValue)
        {
            if (genParamName.Length != genParamValue.Length) { throw new HalconException("SetMetrologyObjectParam: names and values differ in number"); }
            foreach (MetObj o in Sel(objs, index))
            {
                for (int i = 0; i < genParamName.Length; i++)
                {
                    string name = genParamName[i].S, v = genParamValue[i].O as string;
                    if ((name == "measure_transition" && !Measure1D.Transitions.Contains(v)) || (name == "measure_select" && !Measure1D.Selects.Contains(v)))
                    {
                        throw new HalconException("SetMetrologyObjectParam: wrong value " + genParamValue[i] + " of " + name);
                    }
                    o.P[name] = HTuple.Wrap(new[] { genParamValue[i].O });
                    if (name == "num_measures") { o.P.Remove("measure_distance"); }
                    if (name == "measure_distance") { o.P.Remove("num_measures"); }
                }
            }
        }

        /// <summary>The calipers as rectangle contours, and the edges found in them by the last ApplyMetrologyModel (transition "all", "positive", "negative").</summary>
        public HXLDCont GetMetrologyObjectMeasures(HTuple index, HTuple transition, out HTuple row, out HTuple column)
        {
            List<ContourData> l = new List<ContourData>();
            List<double[]> edges = new List<double[]>();
            foreach (MetObj o in Sel(objs, index))
            {
                foreach (double[] q in o.Rects())
                {
                    double ur = -Math.Sin(q[2]), uc = Math.Cos(q[2]);
                    int[] s1 = { -1, 1, 1, -1, -1 }, s2 = { -1, -1, 1, 1, -1 };
                    l.Add(new ContourData(s1.Select((a, i) => q[0] + a * q[3] * ur + s2[i] * q[4] * uc), s1.Select((a, i) => q[1] + a * q[3] * uc - s2[i] * q[4] * ur)));
                }
                edges.AddRange(o.Edges.Where(e => transition.S == "all" || (transition.S == "positive") == (e[3] > 0)));
            }
            row = edges.Select(e => e[0]).ToArray();
            column = edges.Select(e => e[1]).ToArray();
            return new HXLDCont(l);
        }

        /// <summary>Measures and fits every object in the image (its first channel).</summary>
        public void ApplyMetrologyModel(HImage image)
        {
            ImageData img = image.Img;
            foreach (MetObj o in objs.Where(o => o != null)) { o.Apply(img); }
        }

        /// <summary>Results of the instances: "result_type" with "row", "column", "radius" (circles), "row_begin", "column_begin",
        /// "row_end", "column_end" (lines), "all_param", "score"; or "used_edges" with "row", "column", "amplitude".</summary>
        public HTuple GetMetrologyObjectResult(HTuple index, HTuple instance, HTuple genParamName, HTuple genParamValue)
        {
            List<double> v = new List<double>();
            string key = genParamValue.S;
            string[] names = { "row", "column", "radius", "row_begin", "column_begin", "row_end", "column_end" };
            foreach (MetObj o in Sel(objs, index))
            {
                foreach (Tuple<double[], double, List<double[]>> t in Sel(o.Inst, instance))
                {
                    if (genParamName.S == "used_edges") { v.AddRange(t.Item3.Select(e => key == "row" ? e[0] : key == "column" ? e[1] : e[3])); }
                    else if (key == "score") { v.Add(t.Item2); }
                    else if (key == "all_param") { v.AddRange(t.Item1); }
                    else
                    {
                        int i = Array.IndexOf(names, key) - (o.Circle ? 0 : 3);
                        if (i < 0 || i >= t.Item1.Length || (o.Circle && i > 2)) { throw new HalconException("GetMetrologyObjectResult: unknown result " + key); }
                        v.Add(t.Item1[i]);
                    }
                }
            }
            return v.ToArray();
        }

        /// <summary>Contours of the fitted instances: the circle or arc sampled every resolution pixels, or the line segment.</summary>
        public HXLDCont GetMetrologyObjectResultContour(HTuple index, HTuple instance, double resolution)
        {
            List<ContourData> l = new List<ContourData>();
            foreach (MetObj o in Sel(objs, index))
            {
                foreach (Tuple<double[], double, List<double[]>> t in Sel(o.Inst, instance))
                {
                    double[] s = t.Item1;
                    if (!o.Circle) { l.Add(new ContourData(new[] { s[0], s[2] }, new[] { s[1], s[3] })); continue; }
                    double a0 = o.D("start_phi"), span = o.Span;
                    int n = Math.Max(2, (int)Math.Ceiling(span * s[2] / Math.Max(resolution, 0.1)) + 1);
                    IEnumerable<double> a = Enumerable.Range(0, n).Select(i => a0 + span * i / (n - 1));
                    l.Add(new ContourData(a.Select(x => s[0] - s[2] * Math.Sin(x)), a.Select(x => s[1] + s[2] * Math.Cos(x))));
                }
            }
            return new HXLDCont(l);
        }
    }
}
