// Replacement of HALCON's HRegion (namespace HalconDotNet), written for this project: region creation, set operations, morphology, features.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    /// <summary>A region object tuple.</summary>
    public partial class HRegion : HObject
    {
        public HRegion() { }
        public HRegion(double row1, double column1, double row2, double column2) { GenRectangle1(row1, column1, row2, column2); }
        public HRegion(double row, double column, double radius) { GenCircle(row, column, radius); }
        internal HRegion(RegionData d) { Items.Add(d); }
        internal HRegion(IEnumerable<RegionData> l) : base(l.Cast<object>()) { }

        internal List<RegionData> Regs { get { return All<RegionData>("region"); } }
        internal RegionData Reg { get { return One<RegionData>("region"); } }

        private HRegion Each(Func<RegionData, RegionData> f) { return new HRegion(Regs.Select(f)); }
        private void Set(RegionData d) { Items = new List<object> { d }; }

        public void GenRectangle1(double row1, double column1, double row2, double column2)
        {
            int r1 = (int)Math.Round(row1), r2 = (int)Math.Round(row2), c1 = (int)Math.Round(column1), c2 = (int)Math.Round(column2);
            Set(RegionData.Of(Enumerable.Range(r1, Math.Max(0, r2 - r1 + 1)).Select(r => new Run(r, c1, c2))));
        }

        public void GenRectangle2(double row, double column, double phi, double length1, double length2)
        {
            Set(RegionData.Rectangle2(row, column, phi, length1, length2));
        }

        public void GenCircle(double row, double column, double radius) { Set(RegionData.Circle(row, column, radius)); }

        /// <summary>Circle pixels whose direction from the centre lies between the angles (counter-clockwise, radians).</summary>
        public void GenCircleSector(double row, double column, double radius, double startAngle, double endAngle)
        {
            double span = endAngle - startAngle, tp = 2 * Math.PI;
            span = span - Math.Floor(span / tp) * tp;
            if (span == 0 && endAngle != startAngle) { span = tp; }
            Set(RegionData.Circle(row, column, radius).Where((r, c) =>
            {
                if (r == Math.Round(row) && c == Math.Round(column)) { return true; }
                double a = Math.Atan2(row - r, c - column) - startAngle;
                return a - Math.Floor(a / tp) * tp <= span + 1e-9;
            }));
        }

        public HRegion Union1() { return new HRegion(Regs.Aggregate(new RegionData(), (a, b) => a.Union(b))); }
        public HRegion Union2(HRegion other) { RegionData o = other.Union1().Reg; return Each(r => r.Union(o)); }
        public HRegion Difference(HRegion sub) { RegionData o = sub.Union1().Reg; return Each(r => r.Minus(o)); }

        public HRegion Connection() { return new HRegion(Regs.SelectMany(r => r.Components())); }
        public HRegion FillUp() { return Each(r => r.FillUp()); }

        /// <summary>Mirrors at the middle row ("row") or column ("column") of an image of the given height or width.</summary>
        public HRegion MirrorRegion(string mode, int widthHeight)
        {
            if (mode == "row") { return Each(r => RegionData.Of(r.Runs.Select(x => new Run(widthHeight - 1 - x.R, x.C1, x.C2)))); }
            if (mode == "column") { return Each(r => RegionData.Of(r.Runs.Select(x => new Run(x.R, widthHeight - 1 - x.C2, widthHeight - 1 - x.C1)))); }
            throw new HalconException("MirrorRegion: mode " + mode + " not supported");
        }

        /// <summary>Structuring element of a w x h rectangle with its reference point in the middle.</summary>
        internal static RegionData Rect(int w, int h)
        {
            if (w < 1 || h < 1) { throw new HalconException("rectangle mask size " + w + " x " + h + " is invalid"); }
            return RegionData.Of(Enumerable.Range(-(h - 1) / 2, h).Select(r => new Run(r, -(w - 1) / 2, w / 2)));
        }

        internal static RegionData Circle(double radius)
        {
            if (radius < 0.5) { throw new HalconException("circle radius " + radius + " is invalid"); }
            return RegionData.Circle(0, 0, radius);
        }

        public HRegion DilationRectangle1(int width, int height) { RegionData s = Rect(width, height); return Each(r => r.Dilate(s)); }
        public HRegion ErosionRectangle1(int width, int height) { RegionData s = Rect(width, height); return Each(r => r.Erode(s)); }
        public HRegion OpeningRectangle1(int width, int height) { RegionData s = Rect(width, height); return Each(r => r.Erode(s).Dilate(s)); }
        public HRegion DilationCircle(double radius) { RegionData s = Circle(radius); return Each(r => r.Dilate(s)); }
        public HRegion ErosionCircle(double radius) { RegionData s = Circle(radius); return Each(r => r.Erode(s)); }
        public HRegion OpeningCircle(double radius) { RegionData s = Circle(radius); return Each(r => r.Erode(s).Dilate(s)); }
        public HRegion ClosingCircle(double radius) { RegionData s = Circle(radius); return Each(r => r.Dilate(s).Erode(s)); }

        /// <summary>Area of each region; row and column of its centre.</summary>
        public HTuple AreaCenter(out HTuple row, out HTuple column)
        {
            List<RegionData> l = Regs;
            double[] rs = new double[l.Count], cs = new double[l.Count];
            long[] a = new long[l.Count];
            for (int i = 0; i < l.Count; i++) { a[i] = l[i].Center(out rs[i], out cs[i]); }
            row = new HTuple(rs); column = new HTuple(cs);
            return new HTuple(a);
        }

        public int AreaCenter(out double row, out double column) { return (int)Reg.Center(out row, out column); }

        public void SmallestRectangle2(out HTuple row, out HTuple column, out HTuple phi, out HTuple length1, out HTuple length2)
        {
            Geometry.SmallestRectangle2(Regs.Select(r => r.EndPoints()), out row, out column, out phi, out length1, out length2);
        }

        /// <summary>Largest inscribed circle of each region, from the distance transform.</summary>
        public void InnerCircle(out HTuple row, out HTuple column, out HTuple radius)
        {
            List<double[]> v = Regs.Select(Inner).ToList();
            row = v.Select(x => x[0]).ToArray(); column = v.Select(x => x[1]).ToArray(); radius = v.Select(x => x[2]).ToArray();
        }

        /// <summary>The biggest discrete circle that fits: centre at the first (upper left) pixel farthest from the outside,
        /// radius just below the distance to the nearest outside pixel.</summary>
        private static double[] Inner(RegionData r)
        {
            if (r.IsEmpty) { return new double[3]; }
            int r0, c0, w, h;
            float[] d = r.Distance(out r0, out c0, out w, out h);
            int best = 0;
            for (int i = 1; i < d.Length; i++) { if (d[i] > d[best]) { best = i; } }
            double d2 = Math.Round((double)d[best] * d[best]);
            return new double[] { r0 + best / w, c0 + best % w, Math.Sqrt(Math.Max(0, d2 - 1)) };
        }

        public HTuple Circularity() { return Feature("circularity"); }

        /// <summary>Regions whose features lie within [min, max]; "and" needs all features, "or" one.</summary>
        public HRegion SelectShape(HTuple features, string operation, HTuple min, HTuple max)
        {
            List<RegionData> l = Regs;
            double[][] f = Enumerable.Range(0, features.Length).Select(i => l.Select(r => Feature(r, features[i].S)).ToArray()).ToArray();
            return new HRegion(l.Where((r, k) =>
            {
                IEnumerable<bool> ok = Enumerable.Range(0, features.Length).Select(i =>
                    f[i][k] >= min[min.Length == 1 ? 0 : i].D && f[i][k] <= max[max.Length == 1 ? 0 : i].D);
                return operation == "or" ? ok.Any(x => x) : ok.All(x => x);
            }));
        }

        public HRegion SelectShapeStd(string shape, double percent)
        {
            if (shape != "max_area") { throw new HalconException("SelectShapeStd: shape " + shape + " not supported"); }
            List<RegionData> l = Regs;
            return l.Count == 0 ? new HRegion() : new HRegion(l.OrderByDescending(r => r.Area).First());
        }

        internal HTuple Feature(string name) { return new HTuple(Regs.Select(r => Feature(r, name)).ToArray()); }

        internal static double Feature(RegionData r, string name)
        {
            double a, rc, cc, vrr, vcc, vrc;
            r.Moments(out a, out rc, out cc, out vrr, out vcc, out vrc);
            int r1, c1, r2, c2;
            r.BBox(out r1, out c1, out r2, out c2);
            double s = Math.Sqrt((vrr - vcc) * (vrr - vcc) + 4 * vrc * vrc), l1 = (vrr + vcc + s) / 2, l2 = Math.Max(0, (vrr + vcc - s) / 2);
            double phi = a == 0 ? 0 : 0.5 * Math.Atan2(-2 * vrc, vcc - vrr);
            switch (name)
            {
                case "area": return a;
                case "row": return rc;
                case "column": return cc;
                case "width": return a == 0 ? 0 : c2 - c1 + 1;
                case "height": return a == 0 ? 0 : r2 - r1 + 1;
                case "circularity":
                    {
                        if (a == 0) { return 0; }
                        double m = r.Runs.Max(x => (x.R - rc) * (x.R - rc) + Math.Max((x.C1 - cc) * (x.C1 - cc), (x.C2 - cc) * (x.C2 - cc)));
                        return m == 0 ? 1 : Math.Min(1, a / (m * Math.PI));
                    }
                case "roundness":
                    {
                        List<double> d = r.Border().Runs.SelectMany(x => Enumerable.Range(x.C1, x.C2 - x.C1 + 1)
                            .Select(c => Math.Sqrt((x.R - rc) * (x.R - rc) + (c - cc) * (c - cc)))).ToList();
                        double mean = d.Count == 0 ? 0 : d.Average();
                        return mean == 0 ? (a > 0 ? 1 : 0) : 1 - Math.Sqrt(d.Average(x => (x - mean) * (x - mean))) / mean;
                    }
                case "rectangularity":
                    {
                        if (a == 0) { return 0; }
                        RegionData q = RegionData.Rectangle2(rc, cc, phi, Math.Sqrt(3 * l1), Math.Sqrt(3 * l2));
                        return Math.Max(0, 1 - (r.Minus(q).Area + q.Minus(r).Area) / a);
                    }
                default: throw new HalconException("shape feature " + name + " not supported");
            }
        }

        /// <summary>A byte image of the given size: foreground grey value inside the region, background outside.</summary>
        public HImage RegionToBin(int foreground, int background, int width, int height)
        {
            ImageData d = new ImageData(width, height, "byte", 1);
            float fg = d.Fit(foreground), bg = d.Fit(background);
            for (int i = 0; i < d.Ch[0].Length; i++) { d.Ch[0][i] = bg; }
            foreach (Run x in Reg.Clip(height, width).Runs) { for (int c = x.C1; c <= x.C2; c++) { d.Ch[0][x.R * width + c] = fg; } }
            return new HImage(d);
        }

        /// <summary>Transforms each region with the matrix (pixel-centre convention of affine_trans_pixel), nearest neighbour.</summary>
        public HRegion AffineTransRegion(HHomMat2D homMat2D, string interpolate)
        {
            HHomMat2D inv = homMat2D.HomMat2dInvert();
            return Each(r =>
            {
                if (r.IsEmpty) { return r; }
                int r1, c1, r2, c2;
                r.BBox(out r1, out c1, out r2, out c2);
                int w = c2 - c1 + 1, h = r2 - r1 + 1;
                bool[] m = r.ToMask(r1, c1, w, h);
                double tr1 = double.MaxValue, tc1 = double.MaxValue, tr2 = double.MinValue, tc2 = double.MinValue;
                foreach (double[] p in new[] { new double[] { r1, c1 }, new double[] { r1, c2 }, new double[] { r2, c1 }, new double[] { r2, c2 } })
                {
                    double y, x;
                    homMat2D.AffineTransPixel(p[0], p[1], out y, out x);
                    tr1 = Math.Min(tr1, y); tr2 = Math.Max(tr2, y); tc1 = Math.Min(tc1, x); tc2 = Math.Max(tc2, x);
                }
                int x1 = (int)Math.Floor(tc1) - 1, y1 = (int)Math.Floor(tr1) - 1, ow = (int)Math.Ceiling(tc2) + 2 - x1, oh = (int)Math.Ceiling(tr2) + 2 - y1;
                bool[] o = new bool[ow * oh];
                for (int y = 0; y < oh; y++)
                {
                    double sy, sx;
                    inv.AffineTransPixel(y + y1, x1, out sy, out sx);
                    for (int x = 0; x < ow; x++, sy += inv.M[1], sx += inv.M[4])
                    {
                        int iy = (int)Math.Floor(sy + 0.5) - r1, ix = (int)Math.Floor(sx + 0.5) - c1;
                        o[y * ow + x] = iy >= 0 && iy < h && ix >= 0 && ix < w && m[iy * w + ix];
                    }
                }
                return RegionData.FromMask(o, ow, oh, y1, x1);
            });
        }
    }
}
