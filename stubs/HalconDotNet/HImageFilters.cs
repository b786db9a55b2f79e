// Part of the replacement of HALCON's HImage (namespace HalconDotNet), written for this project: domain, point operations, filters, thresholds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    public partial class HImage
    {
        /// <summary>Output image of the same size and domain; f fills channel k inside the domain's bounding box
        /// (rows r1..r2, columns c1..c2); the rest is copied. Values are fitted to the pixel type.</summary>
        internal static ImageData Apply(ImageData s, Action<int, float[], float[], int, int, int, int> f)
        {
            ImageData d = s.Like();
            int r1, c1, r2, c2;
            s.FullDomain.BBox(out r1, out c1, out r2, out c2);
            for (int k = 0; k < s.Ch.Length; k++)
            {
                float[] src = s.Ch[k], dst = d.Ch[k];
                Array.Copy(src, dst, src.Length);
                if (s.Domain != null && s.Domain.IsEmpty) { continue; }
                f(k, src, dst, r1, r2, c1, c2);
                if (d.Type == "real") { continue; }
                bool isByte = d.Type == "byte";
                for (int r = r1; r <= r2; r++)
                {
                    for (int c = c1, o = r * s.Width; c <= c2; c++)
                    {
                        float v = dst[o + c];
                        dst[o + c] = !isByte ? d.Fit(v) : v <= 0 ? 0 : v >= 255 ? 255 : (float)Math.Round(v);
                    }
                }
            }
            return d;
        }

        /// <summary>Pointwise operation on every channel of every image.</summary>
        private HImage Point(Func<ImageData, Func<float, double>> f)
        {
            return Each(s => { Func<float, double> g = f(s); return Apply(s, (k, src, dst, r1, r2, c1, c2) => Rows(s, r1, r2, c1, c2, i => dst[i] = (float)g(src[i]))); });
        }

        internal static void Rows(ImageData s, int r1, int r2, int c1, int c2, Action<int> a)
        {
            for (int r = r1; r <= r2; r++) { for (int c = c1, o = r * s.Width; c <= c2; c++) { a(o + c); } }
        }

        internal static int Clamp(int i, int n) { return i < 0 ? 0 : i >= n ? n - 1 : i; }
        internal static int Mirror(int i, int n) { if (n == 1) { return 0; } while (i < 0 || i >= n) { i = i < 0 ? -i : 2 * n - 2 - i; } return i; }

        /// <summary>Bilinear value of the channel g (w x h) at (r, c); positions outside take the nearest border pixel.</summary>
        internal static double Bilinear(float[] g, int w, int h, double r, double c)
        {
            int r0 = (int)Math.Floor(r), c0 = (int)Math.Floor(c), ra = Clamp(r0, h), rb = Clamp(r0 + 1, h), ca = Clamp(c0, w), cb = Clamp(c0 + 1, w);
            double fr = r - r0, fc = c - c0;
            return (1 - fr) * ((1 - fc) * g[ra * w + ca] + fc * g[ra * w + cb]) + fr * ((1 - fc) * g[rb * w + ca] + fc * g[rb * w + cb]);
        }

        public HImage CopyImage() { return Each(s => s.Copy()); }

        /// <summary>Same pixels, domain = region clipped to the image.</summary>
        public HImage ReduceDomain(HRegion region)
        {
            RegionData r = region.Union1().Reg;
            return Each(s => s.WithDomain(r.Clip(s.Height, s.Width)));
        }

        public HRegion GetDomain() { return new HRegion(All<ImageData>("GetDomain").Select(s => s.FullDomain)); }

        /// <summary>The bounding box of the domain as a new image with full domain.</summary>
        public HImage CropDomain()
        {
            return Each(s =>
            {
                int r1, c1, r2, c2;
                s.FullDomain.BBox(out r1, out c1, out r2, out c2);
                ImageData d = new ImageData(c2 - c1 + 1, r2 - r1 + 1, s.Type, s.Ch.Length);
                int per = s.Ch[0].Length / (s.Width * s.Height);
                for (int k = 0; k < s.Ch.Length; k++)
                {
                    for (int r = r1; r <= r2; r++) { Array.Copy(s.Ch[k], (r * s.Width + c1) * per, d.Ch[k], (r - r1) * d.Width * per, d.Width * per); }
                }
                return d;
            });
        }

        public HImage InvertImage() { return Point(s => s.Type == "byte" ? (Func<float, double>)(v => 255 - v) : v => -v); }
        public HImage ScaleImage(double mult, double add) { return Point(s => v => v * mult + add); }
        public HImage AbsImage() { return Point(s => v => Math.Abs(v)); }

        /// <summary>Mirrors pixels and domain: "row" swaps top and bottom, "column" left and right.</summary>
        public HImage MirrorImage(string mode)
        {
            // Only "row" and "column" are handled in this stub; HALCON's mirror_image also accepts
            // "diagonal" and "anti_diagonal", which throw here.
            if (mode != "row" && mode != "column") { throw new HalconException("MirrorImage: mode " + mode + " not supported"); }
            bool row = mode == "row";
            return Each(s =>
            {
                ImageData d = s.Like();
                int w = s.Width, h = s.Height;
                for (int k = 0; k < s.Ch.Length; k++)
                {
                    for (int r = 0; r < h; r++) { for (int c = 0; c < w; c++) { d.Ch[k][r * w + c] = s.Ch[k][row ? (h - 1 - r) * w + c : r * w + w - 1 - c]; } }
                }
                if (s.Domain != null) { d.Domain = new HRegion(s.Domain).MirrorRegion(mode, row ? h : w).Reg; }
                return d;
            });
        }

        public HImage Rgb1ToGray()
        {
            return Each(s =>
            {
                if (s.Ch.Length < 3) { return s.Copy(); }
                ImageData d = s.Like(1);
                for (int i = 0; i < d.Ch[0].Length; i++) { d.Ch[0][i] = d.Fit(0.299 * s.Ch[0][i] + 0.587 * s.Ch[1][i] + 0.114 * s.Ch[2][i]); }
                return d;
            });
        }

        private HImage Channel(int k)
        {
            return Each(s =>
            {
                if (k >= s.Ch.Length) { throw new HalconException("image has no channel " + (k + 1)); }
                ImageData d = s.Like(1);
                Array.Copy(s.Ch[k], d.Ch[0], d.Ch[0].Length);
                return d;
            });
        }

        public HImage Decompose2(out HImage image2) { image2 = Channel(1); return Channel(0); }
        public HImage Decompose3(out HImage image2, out HImage image3) { image2 = Channel(1); image3 = Channel(2); return Channel(0); }

        /// <summary>(this - sub) * mult + add, fitted to the pixel type.</summary>
        public HImage SubImage(HImage imageSubtrahend, double mult, double add)
        {
            ImageData b = imageSubtrahend.Img;
            return Each(s =>
            {
                if (b.Width != s.Width || b.Height != s.Height) { throw new HalconException("SubImage: image sizes differ"); }
                return Apply(s, (k, src, dst, r1, r2, c1, c2) =>
                {
                    float[] sb = b.Ch[Math.Min(k, b.Ch.Length - 1)];
                    Rows(s, r1, r2, c1, c2, i => dst[i] = (float)((src[i] - sb[i]) * mult + add));
                });
            });
        }

        public HTuple GetGrayval(HTuple row, HTuple column)
        {
            ImageData s = Img;
            List<object> v = new List<object>();
            for (int i = 0; i < row.Length; i++)
            {
                int r = (int)Math.Round(row[i].D), c = (int)Math.Round(column[column.Length == 1 ? 0 : i].D);
                if (r < 0 || r >= s.Height || c < 0 || c >= s.Width) { throw new HalconException("GetGrayval: point outside the image"); }
                foreach (float[] ch in s.Ch) { v.Add(s.Type == "real" ? (object)(double)ch[r * s.Width + c] : (long)ch[r * s.Width + c]); }
            }
            return HTuple.Wrap(v.ToArray());
        }

        /// <summary>Pixels of the region inside the image and domain, first channel.</summary>
        private static List<float> Values(ImageData s, RegionData region)
        {
            RegionData r = region.Clip(s.Height, s.Width);
            if (s.Domain != null) { r = r.Intersect(s.Domain); }
            List<float> v = new List<float>();
            foreach (Run x in r.Runs) { for (int c = x.C1; c <= x.C2; c++) { v.Add(s.Ch[0][x.R * s.Width + c]); } }
            return v;
        }

        /// <summary>Minimum and maximum grey value in each region after cutting percent % of the pixels at either end.</summary>
        public void MinMaxGray(HRegion regions, double percent, out HTuple min, out HTuple max, out HTuple range)
        {
            ImageData s = Img;
            List<double[]> res = regions.Regs.Select(r =>
            {
                List<float> v = Values(s, r);
                if (v.Count == 0) { return new double[3]; }
                v.Sort();
                int cut = (int)(v.Count * Math.Max(0, Math.Min(50, percent)) / 100.0);
                double lo = v[Math.Min(cut, v.Count - 1)], hi = v[Math.Max(0, v.Count - 1 - cut)];
                if (hi < lo) { hi = lo; }
                return new[] { lo, hi, hi - lo };
            }).ToList();
            min = res.Select(x => x[0]).ToArray(); max = res.Select(x => x[1]).ToArray(); range = res.Select(x => x[2]).ToArray();
        }

        public void MinMaxGray(HRegion regions, double percent, out double min, out double max, out double range)
        {
            HTuple a, b, c;
            MinMaxGray(regions, percent, out a, out b, out c);
            min = a.D; max = b.D; range = c.D;
        }

        /// <summary>An image of the same size with every region painted in its mean grey value, 0 elsewhere.</summary>
        public HImage RegionToMean(HRegion regions)
        {
            ImageData s = Img;
            ImageData d = s.Like();
            foreach (RegionData r in regions.Regs)
            {
                RegionData q = r.Clip(s.Height, s.Width);
                for (int k = 0; k < s.Ch.Length; k++)
                {
                    double sum = 0; long n = 0;
                    foreach (Run x in q.Runs) { for (int c = x.C1; c <= x.C2; c++) { sum += s.Ch[k][x.R * s.Width + c]; n++; } }
                    float m = d.Fit(n == 0 ? 0 : sum / n);
                    foreach (Run x in q.Runs) { for (int c = x.C1; c <= x.C2; c++) { d.Ch[k][x.R * s.Width + c] = m; } }
                }
            }
            return new HImage(d);
        }

        /// <summary>Pixels of the domain with min &lt;= grey &lt;= max (first channel).</summary>
        public HRegion Threshold(double minGray, double maxGray)
        {
            return new HRegion(All<ImageData>("Threshold").Select(s =>
            {
                float[] g = s.Ch[0];
                List<Run> o = new List<Run>();
                foreach (Run x in s.FullDomain.Runs)
                {
                    for (int c = x.C1, b = x.R * s.Width; c <= x.C2; c++)
                    {
                        if (g[b + c] < minGray || g[b + c] > maxGray) { continue; }
                        int st = c;
                        while (c + 1 <= x.C2 && g[b + c + 1] >= minGray && g[b + c + 1] <= maxGray) { c++; }
                        o.Add(new Run(x.R, st, c));
                    }
                }
                return RegionData.Of(o);
            }));
        }

        /// <summary>
        /// minSize is ignored, so this gives exactly what Threshold gives; in HALCON's
        /// fast_threshold it sets the minimum size of the objects to be extracted.
        /// </summary>
        public HRegion FastThreshold(double minGray, double maxGray, int minSize) { return Threshold(minGray, maxGray); }

        /// <summary>Automatic threshold ("max_separability": Otsu; "smooth_histo": minimum between the two peaks of the
        /// smoothed histogram); "light" keeps grey values above it, "dark" those at or below it.</summary>
        public HRegion BinaryThreshold(string method, string lightDark, out int usedThreshold)
        {
            ImageData s = Img;
            double[] hist = new double[256];
            // Grey values are clamped into 256 bins, so a "uint2" image, which HALCON's
            // binary_threshold thresholds over its full range, is squeezed into 0..255 here.
            foreach (float v in Values(s, s.FullDomain)) { hist[(int)Math.Max(0, Math.Min(255, v))]++; }
            int t = method == "max_separability" ? Otsu(hist) : method == "smooth_histo" ? SmoothHisto(hist) : -1;
            if (t < 0) { throw new HalconException("BinaryThreshold: method " + method + " not supported"); }
            usedThreshold = t;
            return lightDark == "light" ? Threshold(t + 1, double.MaxValue) : Threshold(double.MinValue, t);
        }

        private static int Otsu(double[] h)
        {
            double n = h.Sum(), sum = Enumerable.Range(0, 256).Sum(i => i * h[i]), w0 = 0, s0 = 0, best = -1;
            int t = 0;
            for (int i = 0; i < 255; i++)
            {
                w0 += h[i]; s0 += i * h[i];
                double w1 = n - w0;
                if (w0 == 0 || w1 == 0) { continue; }
                double d = s0 / w0 - (sum - s0) / w1, v = w0 * w1 * d * d;
                if (v > best) { best = v; t = i; }
            }
            return t;
        }

        private static int SmoothHisto(double[] h)
        {
            double[] a = (double[])h.Clone();
            for (int iter = 0; iter < 1000; iter++)
            {
                List<int> peaks = Enumerable.Range(0, 256).Where(i => a[i] > 0 && (i == 0 || a[i] > a[i - 1]) && (i == 255 || a[i] >= a[i + 1])).ToList();
                if (peaks.Count <= 2)
                {
                    if (peaks.Count < 2) { return Otsu(h); }
                    int m = peaks[0];
                    for (int i = peaks[0]; i <= peaks[1]; i++) { if (a[i] < a[m]) { m = i; } }
                    return m;
                }
                double[] b = new double[256];
                for (int i = 0; i < 256; i++) { b[i] = 0.25 * a[Math.Max(0, i - 1)] + 0.5 * a[i] + 0.25 * a[Math.Min(255, i + 1)]; }
                a = b;
            }
            return Otsu(h);
        }

        /// <summary>Copy of a channel with a border of m pixels, mirrored or repeating the edge pixel.</summary>
        internal static float[] Pad(float[] src, int w, int h, int m, bool mirror)
        {
            int pw = w + 2 * m;
            float[] p = new float[pw * (h + 2 * m)];
            for (int r = -m; r < h + m; r++)
            {
                int sr = (mirror ? Mirror(r, h) : Clamp(r, h)) * w, o = (r + m) * pw + m;
                Array.Copy(src, sr, p, o, w);
                for (int c = 1; c <= m; c++)
                {
                    p[o - c] = src[sr + (mirror ? Mirror(-c, w) : 0)];
                    p[o + w - 1 + c] = src[sr + (mirror ? Mirror(w - 1 + c, w) : w - 1)];
                }
            }
            return p;
        }

        /// <summary>Separable convolution with a symmetric kernel, mirrored at the image border.</summary>
        private HImage Convolve(double[] kr, double[] kc)
        {
            int hr = kr.Length / 2, hc = kc.Length / 2, m = Math.Max(hr, hc);
            return Each(s => Apply(s, (k, src, dst, r1, r2, c1, c2) =>
            {
                int w = s.Width, pw = w + 2 * m;
                float[] p = Pad(src, w, s.Height, m, true), tmp = new float[p.Length];
                for (int r = r1 - hr + m; r <= r2 + hr + m; r++)
                {
                    for (int c = c1 + m; c <= c2 + m; c++)
                    {
                        double v = 0;
                        for (int j = 0, o = r * pw + c - hc; j < kc.Length; j++) { v += kc[j] * p[o + j]; }
                        tmp[r * pw + c] = (float)v;
                    }
                }
                for (int r = r1; r <= r2; r++)
                {
                    for (int c = c1; c <= c2; c++)
                    {
                        double v = 0;
                        for (int j = 0, o = (r + m - hr) * pw + c + m; j < kr.Length; j++) { v += kr[j] * tmp[o + j * pw]; }
                        dst[r * w + c] = (float)v;
                    }
                }
            }));
        }

        private static double[] Gauss(double sigma, int half)
        {
            double[] k = Enumerable.Range(-half, 2 * half + 1).Select(x => Math.Exp(-x * x / (2 * sigma * sigma))).ToArray();
            double s = k.Sum();
            return k.Select(x => x / s).ToArray();
        }

        /// <summary>Gaussian of mask size 3..11 (sigma 0.6 for 3, growing by 0.475 per step).</summary>
        public HImage GaussFilter(int size)
        {
            if (size < 3 || size > 11 || size % 2 == 0) { throw new HalconException("GaussFilter: size " + size + " is invalid"); }
            double[] k = Gauss(0.6 + 0.475 * (size - 3) / 2, size / 2);
            return Convolve(k, k);
        }

        /// <summary>Gaussian smoothing with sigma alpha ("gauss" only).</summary>
        public HImage SmoothImage(string filter, double alpha)
        {
            // Only "gauss" is implemented in this stub; HALCON's smooth_image also offers
            // "deriche1", "deriche2" and "shen", which throw here.
            if (filter != "gauss") { throw new HalconException("SmoothImage: filter " + filter + " not supported"); }
            double[] k = Gauss(alpha, Math.Max(1, (int)Math.Ceiling(3 * alpha)));
            return Convolve(k, k);
        }

        public HImage MeanImage(int maskWidth, int maskHeight)
        {
            int w = maskWidth | 1, h = maskHeight | 1;
            return Convolve(Enumerable.Repeat(1.0 / h, h).ToArray(), Enumerable.Repeat(1.0 / w, w).ToArray());
        }
    }
}
