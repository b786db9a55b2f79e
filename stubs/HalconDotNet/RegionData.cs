// Part of the replacement of the HALCON .NET library (namespace HalconDotNet), written for this project: region pixels as runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    /// <summary>One horizontal run of a region: row R, columns C1..C2 inclusive.</summary>
    internal struct Run
    {
        public int R, C1, C2;
        public Run(int r, int c1, int c2) { R = r; C1 = c1; C2 = c2; }
    }

    /// <summary>A region as run-length encoding, sorted by row then column, runs neither overlapping nor touching.</summary>
    internal sealed class RegionData
    {
        internal readonly List<Run> Runs;

        internal RegionData() { Runs = new List<Run>(); }
        private RegionData(List<Run> sortedRuns) { Runs = sortedRuns; }

        /// <summary>Sorts and merges arbitrary runs.</summary>
        internal static RegionData Of(IEnumerable<Run> runs)
        {
            List<Run> l = runs.Where(x => x.C2 >= x.C1).ToList();
            l.Sort((a, b) => a.R != b.R ? a.R.CompareTo(b.R) : a.C1.CompareTo(b.C1));
            List<Run> o = new List<Run>(l.Count);
            foreach (Run x in l)
            {
                int n = o.Count - 1;
                if (n >= 0 && o[n].R == x.R && x.C1 <= o[n].C2 + 1) { o[n] = new Run(x.R, o[n].C1, Math.Max(o[n].C2, x.C2)); }
                else { o.Add(x); }
            }
            return new RegionData(o);
        }

        internal static RegionData FromMask(bool[] m, int w, int h, int r0, int c0)
        {
            List<Run> l = new List<Run>();
            for (int r = 0; r < h; r++)
            {
                for (int c = 0, o = r * w; c < w; c++)
                {
                    if (!m[o + c]) { continue; }
                    int s = c;
                    while (c + 1 < w && m[o + c + 1]) { c++; }
                    l.Add(new Run(r + r0, s + c0, c + c0));
                }
            }
            return new RegionData(l);
        }

        /// <summary>Mask of the window rows r0.., columns c0.. of size w x h (pixels outside are dropped).</summary>
        internal bool[] ToMask(int r0, int c0, int w, int h)
        {
            bool[] m = new bool[w * h];
            foreach (Run x in Runs)
            {
                int r = x.R - r0;
                if (r < 0 || r >= h) { continue; }
                for (int c = Math.Max(0, x.C1 - c0), e = Math.Min(w - 1, x.C2 - c0); c <= e; c++) { m[r * w + c] = true; }
            }
            return m;
        }

        /// <summary>The pixels (row, column) of the region that keep accepts.</summary>
        internal RegionData Where(Func<int, int, bool> keep)
        {
            return Of(Runs.SelectMany(x => Enumerable.Range(x.C1, x.C2 - x.C1 + 1).Where(c => keep(x.R, c)).Select(c => new Run(x.R, c, c))));
        }

        internal bool IsEmpty { get { return Runs.Count == 0; } }
        internal long Area { get { long a = 0; foreach (Run x in Runs) { a += x.C2 - x.C1 + 1; } return a; } }

        internal void BBox(out int r1, out int c1, out int r2, out int c2)
        {
            r1 = c1 = int.MaxValue; r2 = c2 = int.MinValue;
            foreach (Run x in Runs) { r1 = Math.Min(r1, x.R); r2 = Math.Max(r2, x.R); c1 = Math.Min(c1, x.C1); c2 = Math.Max(c2, x.C2); }
            if (Runs.Count == 0) { r1 = c1 = r2 = c2 = 0; }
        }

        /// <summary>Area, centre and second central moments (row-row, col-col, row-col, per pixel).</summary>
        internal void Moments(out double area, out double rc, out double cc, out double vrr, out double vcc, out double vrc)
        {
            double n = 0, sr = 0, sc = 0, srr = 0, scc = 0, src = 0;
            foreach (Run x in Runs)
            {
                double k = x.C2 - x.C1 + 1, a = x.C1 - 1, b = x.C2, s = k * (x.C1 + x.C2) / 2.0;
                n += k; sr += k * x.R; sc += s; srr += k * (double)x.R * x.R; src += s * x.R;
                scc += (b * (b + 1) * (2 * b + 1) - a * (a + 1) * (2 * a + 1)) / 6.0;
            }
            area = n;
            if (n == 0) { rc = cc = vrr = vcc = vrc = 0; return; }
            rc = sr / n; cc = sc / n;
            vrr = srr / n - rc * rc; vcc = scc / n - cc * cc; vrc = src / n - rc * cc;
        }

        /// <summary>Area; row and column of the centre.</summary>
        internal long Center(out double r, out double c)
        {
            double a, vrr, vcc, vrc;
            Moments(out a, out r, out c, out vrr, out vcc, out vrc);
            return (long)a;
        }

        internal RegionData Clip(int h, int w)
        {
            return new RegionData(Runs.Where(x => x.R >= 0 && x.R < h && x.C2 >= 0 && x.C1 < w)
                .Select(x => new Run(x.R, Math.Max(0, x.C1), Math.Min(w - 1, x.C2))).ToList());
        }

        internal RegionData Union(RegionData b) { return Of(Runs.Concat(b.Runs)); }
        internal RegionData Intersect(RegionData b) { return Combine(b, true); }
        internal RegionData Minus(RegionData b) { return Combine(b, false); }

        private RegionData Combine(RegionData other, bool intersect)
        {
            List<Run> A = Runs, B = other.Runs, o = new List<Run>();
            int j = 0;
            foreach (Run a in A)
            {
                while (j < B.Count && (B[j].R < a.R || (B[j].R == a.R && B[j].C2 < a.C1))) { j++; }
                int cur = a.C1;
                for (int k = j; k < B.Count && B[k].R == a.R && B[k].C1 <= a.C2; k++)
                {
                    Run b = B[k];
                    if (intersect) { o.Add(new Run(a.R, Math.Max(a.C1, b.C1), Math.Min(a.C2, b.C2))); continue; }
                    if (b.C1 > cur) { o.Add(new Run(a.R, cur, b.C1 - 1)); }
                    cur = Math.Max(cur, b.C2 + 1);
                }
                if (!intersect && cur <= a.C2) { o.Add(new Run(a.R, cur, a.C2)); }
            }
            return new RegionData(o);
        }

        /// <summary>Minkowski sum with a structuring element given as runs relative to its reference point.</summary>
        internal RegionData Dilate(RegionData se)
        {
            return Of(Runs.SelectMany(x => se.Runs.Select(s => new Run(x.R + s.R, x.C1 + s.C1, x.C2 + s.C2))));
        }

        /// <summary>Points p with p + se inside the region.</summary>
        internal RegionData Erode(RegionData se)
        {
            if (se.IsEmpty) { return new RegionData(); }
            RegionData res = null;
            foreach (Run s in se.Runs)
            {
                RegionData part = new RegionData(Runs.Where(x => x.C2 - s.C2 >= x.C1 - s.C1).Select(x => new Run(x.R - s.R, x.C1 - s.C1, x.C2 - s.C2)).ToList());
                res = res == null ? part : res.Intersect(part);
                if (res.IsEmpty) { break; }
            }
            return res;
        }

        internal RegionData Transpose() { return new RegionData(Runs.Select(x => new Run(-x.R, -x.C2, -x.C1)).Reverse().ToList()); }

        /// <summary>Pixels whose centre lies in the circle (subpixel centre allowed).</summary>
        internal static RegionData Circle(double row, double col, double rad)
        {
            List<Run> l = new List<Run>();
            for (int r = (int)Math.Ceiling(row - rad); r <= (int)Math.Floor(row + rad); r++)
            {
                double h = Math.Sqrt(Math.Max(0, rad * rad - (r - row) * (r - row)));
                l.Add(new Run(r, (int)Math.Ceiling(col - h - 1e-9), (int)Math.Floor(col + h + 1e-9)));
            }
            return Of(l);
        }

        /// <summary>Pixels whose centre lies in the rectangle rotated by phi (counter-clockwise, rows down).</summary>
        internal static RegionData Rectangle2(double row, double col, double phi, double len1, double len2)
        {
            double co = Math.Cos(phi), si = Math.Sin(phi), eps = 1e-7;
            double hr = Math.Abs(len1 * si) + Math.Abs(len2 * co), hc = Math.Abs(len1 * co) + Math.Abs(len2 * si);
            List<Run> l = new List<Run>();
            for (int r = (int)Math.Ceiling(row - hr - eps); r <= (int)Math.Floor(row + hr + eps); r++)
            {
                double dr = r - row, lo = double.MinValue, hi = double.MaxValue;
                // u = dc*cos - dr*sin within +-len1; v = -dc*sin - dr*cos within +-len2
                Limit(co, -dr * si, len1, ref lo, ref hi);
                Limit(-si, -dr * co, len2, ref lo, ref hi);
                if (lo > hi) { continue; }
                l.Add(new Run(r, (int)Math.Ceiling(col + lo - eps), (int)Math.Floor(col + hi + eps)));
            }
            return Of(l);
        }

        private static void Limit(double a, double b, double len, ref double lo, ref double hi)
        {
            // |a*x + b| <= len
            if (Math.Abs(a) < 1e-12) { if (Math.Abs(b) > len + 1e-7) { lo = 1; hi = 0; } return; }
            double x1 = (-len - b) / a, x2 = (len - b) / a;
            lo = Math.Max(lo, Math.Min(x1, x2)); hi = Math.Min(hi, Math.Max(x1, x2));
        }

        /// <summary>Connected components (8-neighbourhood), ordered by their first run.</summary>
        internal List<RegionData> Components()
        {
            int n = Runs.Count, pk = 0;
            int[] p = Enumerable.Range(0, n).ToArray();
            Func<int, int> find = null;
            find = i => { while (p[i] != i) { p[i] = p[p[i]]; i = p[i]; } return i; };
            int prevStart = 0, rowStart = 0;
            for (int i = 0; i < n; i++)
            {
                if (i == 0 || Runs[i].R != Runs[i - 1].R)
                {
                    prevStart = (i > 0 && Runs[i - 1].R == Runs[i].R - 1) ? rowStart : i;
                    rowStart = i; pk = prevStart;
                }
                while (pk < rowStart && Runs[pk].C2 < Runs[i].C1 - 1) { pk++; }
                for (int k = pk; k < rowStart && Runs[k].C1 <= Runs[i].C2 + 1; k++)
                {
                    int a = find(k), b = find(i);
                    if (a != b) { p[Math.Max(a, b)] = Math.Min(a, b); }
                }
            }
            Dictionary<int, List<Run>> groups = new Dictionary<int, List<Run>>();
            List<List<Run>> order = new List<List<Run>>();
            for (int i = 0; i < n; i++)
            {
                int root = find(i);
                List<Run> l;
                if (!groups.TryGetValue(root, out l)) { groups[root] = l = new List<Run>(); order.Add(l); }
                l.Add(Runs[i]);
            }
            return order.Select(l => new RegionData(l)).ToList();
        }

        /// <summary>The region with its holes filled.</summary>
        internal RegionData FillUp()
        {
            if (IsEmpty) { return this; }
            int r1, c1, r2, c2;
            BBox(out r1, out c1, out r2, out c2);
            int w = c2 - c1 + 3, h = r2 - r1 + 3;
            bool[] m = ToMask(r1 - 1, c1 - 1, w, h), outside = new bool[w * h];
            Stack<int> st = new Stack<int>();
            st.Push(0); outside[0] = true;
            while (st.Count > 0)
            {
                int i = st.Pop(), r = i / w, c = i % w;
                foreach (int j in new[] { r > 0 ? i - w : -1, r < h - 1 ? i + w : -1, c > 0 ? i - 1 : -1, c < w - 1 ? i + 1 : -1 })
                {
                    if (j >= 0 && !m[j] && !outside[j]) { outside[j] = true; st.Push(j); }
                }
            }
            for (int i = 0; i < m.Length; i++) { m[i] = !outside[i]; }
            return FromMask(m, w, h, r1 - 1, c1 - 1);
        }

        /// <summary>Pixels of the region with a 4-neighbour outside it.</summary>
        internal RegionData Border()
        {
            return Minus(Erode(Of(new[] { new Run(-1, 0, 0), new Run(0, -1, 1), new Run(1, 0, 0) })));
        }

        /// <summary>The pixel centres at the run ends (they span the convex hull).</summary>
        internal List<double[]> EndPoints()
        {
            List<double[]> pts = new List<double[]>();
            foreach (Run x in Runs) { pts.Add(new double[] { x.R, x.C1 }); if (x.C2 != x.C1) { pts.Add(new double[] { x.R, x.C2 }); } }
            return pts;
        }

        /// <summary>Euclidean distance of every pixel of the bounding window to the nearest pixel outside the region.</summary>
        internal float[] Distance(out int r0, out int c0, out int w, out int h)
        {
            int r1, c1, r2, c2;
            BBox(out r1, out c1, out r2, out c2);
            r0 = r1 - 1; c0 = c1 - 1; w = c2 - c1 + 3; h = r2 - r1 + 3;
            bool[] m = ToMask(r0, c0, w, h);
            double inf = 1e20;
            double[] f = new double[w * h];
            for (int i = 0; i < f.Length; i++) { f[i] = m[i] ? inf : 0; }
            double[] buf = new double[Math.Max(w, h)], outp = new double[Math.Max(w, h)];
            for (int c = 0; c < w; c++)
            {
                for (int r = 0; r < h; r++) { buf[r] = f[r * w + c]; }
                Geometry.Edt1(buf, h, outp);
                for (int r = 0; r < h; r++) { f[r * w + c] = outp[r]; }
            }
            float[] d = new float[w * h];
            for (int r = 0; r < h; r++)
            {
                Array.Copy(f, r * w, buf, 0, w);
                Geometry.Edt1(buf, w, outp);
                for (int c = 0; c < w; c++) { d[r * w + c] = (float)Math.Sqrt(outp[c]); }
            }
            return d;
        }
    }
}
