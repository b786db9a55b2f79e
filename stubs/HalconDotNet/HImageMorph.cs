// Part of the replacement of HALCON's HImage (namespace HalconDotNet), written for this project: grey morphology, median, affine transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    public partial class HImage
    {
        /// <summary>Mask of the given shape ("rectangle", "rhombus", "octagon") and size, reference point in the middle.</summary>
        private static RegionData Shape(double maskHeight, double maskWidth, string shape)
        {
            int w = (int)Math.Round(maskWidth), h = (int)Math.Round(maskHeight);
            RegionData rect = HRegion.Rect(w, h);
            if (shape == "rectangle") { return rect; }
            double rx = Math.Max(0.5, (w - 1) / 2.0), ry = Math.Max(0.5, (h - 1) / 2.0), lim = shape == "rhombus" ? 1 : shape == "octagon" ? 1.5 : -1;
            if (lim < 0) { throw new HalconException("mask shape " + shape + " not supported"); }
            return RegionData.Of(rect.Runs.SelectMany(x => Enumerable.Range(x.C1, x.C2 - x.C1 + 1)
                .Where(c => Math.Abs(c) / rx + Math.Abs(x.R) / ry <= lim + 1e-9).Select(c => new Run(x.R, c, c))));
        }

        /// <summary>Minimum (or maximum) of the pixels at p + b over the mask b; mask parts outside the image are left out.</summary>
        private HImage Morph(RegionData se, bool max)
        {
            return Each(s => Apply(s, (k, src, dst, r1, r2, c1, c2) =>
            {
                int w = s.Width, h = s.Height;
                Dictionary<long, float[]> rows = new Dictionary<long, float[]>();
                foreach (Run q in se.Runs)
                {
                    long key = ((long)q.C1 << 32) ^ (uint)q.C2;
                    if (!rows.ContainsKey(key)) { rows[key] = Slide(src, w, h, q.C1, q.C2, max); }
                }
                for (int r = r1; r <= r2; r++)
                {
                    for (int c = c1; c <= c2; c++)
                    {
                        float v = float.NaN;
                        foreach (Run q in se.Runs)
                        {
                            int y = r + q.R;
                            if (y < 0 || y >= h) { continue; }
                            float t = rows[((long)q.C1 << 32) ^ (uint)q.C2][y * w + c];
                            if (float.IsNaN(v) || (max ? t > v : t < v)) { v = float.IsNaN(t) ? v : t; }
                        }
                        dst[r * w + c] = float.IsNaN(v) ? src[r * w + c] : v;
                    }
                }
            }));
        }

        /// <summary>Row-wise running minimum/maximum over columns c+e1..c+e2 (monotonic queue); NaN where the window is empty.</summary>
        private static float[] Slide(float[] src, int w, int h, int e1, int e2, bool max)
        {
            float[] o = new float[w * h];
            int[] dq = new int[w];
            for (int r = 0; r < h; r++)
            {
                int head = 0, tail = 0, next = 0, b = r * w;
                for (int c = 0; c < w; c++)
                {
                    int hi = Math.Min(w - 1, c + e2), lo = Math.Max(0, c + e1);
                    for (; next <= hi; next++)
                    {
                        float v = src[b + next];
                        while (tail > head && (max ? src[b + dq[tail - 1]] <= v : src[b + dq[tail - 1]] >= v)) { tail--; }
                        dq[tail++] = next;
                    }
                    while (head < tail && dq[head] < lo) { head++; }
                    o[b + c] = head < tail && lo <= hi ? src[b + dq[head]] : float.NaN;
                }
            }
            return o;
        }

        public HImage GrayErosionShape(double maskHeight, double maskWidth, string maskShape) { return Morph(Shape(maskHeight, maskWidth, maskShape), false); }
        public HImage GrayDilationShape(double maskHeight, double maskWidth, string maskShape) { return Morph(Shape(maskHeight, maskWidth, maskShape).Transpose(), true); }

        public HImage GrayOpeningShape(double maskHeight, double maskWidth, string maskShape)
        {
            RegionData se = Shape(maskHeight, maskWidth, maskShape);
            return Morph(se, false).Morph(se.Transpose(), true);
        }

        public HImage GrayClosingShape(double maskHeight, double maskWidth, string maskShape)
        {
            RegionData se = Shape(maskHeight, maskWidth, maskShape);
            return Morph(se.Transpose(), true).Morph(se, false);
        }

        public HImage GrayErosionRect(int maskHeight, int maskWidth) { return GrayErosionShape(maskHeight, maskWidth, "rectangle"); }
        public HImage GrayDilationRect(int maskHeight, int maskWidth) { return GrayDilationShape(maskHeight, maskWidth, "rectangle"); }
        public HImage GrayOpeningRect(int maskHeight, int maskWidth) { return GrayOpeningShape(maskHeight, maskWidth, "rectangle"); }
        public HImage GrayClosingRect(int maskHeight, int maskWidth) { return GrayClosingShape(maskHeight, maskWidth, "rectangle"); }

        /// <summary>Median over a "circle" or "square" mask of the given radius; "mirrored" reflects at the border, else the border pixel is repeated.</summary>
        public HImage MedianImage(string maskType, double radius, string margin)
        {
            int n = (int)Math.Round(radius);
            RegionData se = maskType == "circle" ? RegionData.Circle(0, 0, radius) : maskType == "square" ? HRegion.Rect(2 * n + 1, 2 * n + 1) : null;
            if (se == null) { throw new HalconException("MedianImage: mask type " + maskType + " not supported"); }
            return Median(se, margin == "mirrored");
        }

        public HImage MedianRect(int maskWidth, int maskHeight) { return Median(HRegion.Rect(maskWidth, maskHeight), true); }

        private HImage Median(RegionData se, bool mirror)
        {
            int n = (int)se.Area, rank = n / 2;
            List<Run> runs = se.Runs;
            return Each(s => Apply(s, (k, src, dst, r1, r2, c1, c2) =>
            {
                int w = s.Width, h = s.Height;
                Func<int, int, int> map = mirror ? (Func<int, int, int>)Mirror : Clamp;
                Func<int, int, float> at = (y, x) => src[map(y, h) * w + map(x, w)];
                if (s.Type != "byte")
                {
                    float[] buf = new float[n];
                    Rows(s, r1, r2, c1, c2, i =>
                    {
                        int j = 0, r = i / w, c = i % w;
                        foreach (Run q in runs) { for (int x = q.C1; x <= q.C2; x++) { buf[j++] = at(r + q.R, c + x); } }
                        Array.Sort(buf);
                        dst[i] = buf[rank];
                    });
                    return;
                }
                int[] hist = new int[256];
                for (int r = r1; r <= r2; r++)
                {
                    Array.Clear(hist, 0, 256);
                    foreach (Run q in runs) { for (int x = q.C1; x <= q.C2; x++) { hist[(int)at(r + q.R, c1 + x)]++; } }
                    int m = 0, lt = 0;
                    while (lt + hist[m] <= rank) { lt += hist[m]; m++; }
                    for (int c = c1; c <= c2; c++)
                    {
                        if (c > c1)
                        {
                            foreach (Run q in runs)
                            {
                                int ov = (int)at(r + q.R, c - 1 + q.C1), nv = (int)at(r + q.R, c + q.C2);
                                hist[ov]--; if (ov < m) { lt--; }
                                hist[nv]++; if (nv < m) { lt++; }
                            }
                            while (lt > rank) { m--; lt -= hist[m]; }
                            while (lt + hist[m] <= rank) { lt += hist[m]; m++; }
                        }
                        dst[r * w + c] = m;
                    }
                }
            }));
        }

        /// <summary>Affine transform into an image of the given size (matrix as in AffineTransPixel); "nearest_neighbor"
        /// or bilinear otherwise. The domain is the transformed domain; pixels mapped from outside are 0.</summary>
        public HImage AffineTransImageSize(HHomMat2D homMat2D, string interpolation, int width, int height)
        {
            HHomMat2D inv = homMat2D.HomMat2dInvert();
            bool nearest = interpolation == "nearest_neighbor";
            return Each(s =>
            {
                ImageData d = new ImageData(width, height, s.Type, s.Ch.Length);
                d.Domain = new HRegion(s.FullDomain).AffineTransRegion(homMat2D, "false").Reg.Clip(height, width);
                int w = s.Width, h = s.Height;
                foreach (Run x in d.Domain.Runs)
                {
                    for (int c = x.C1; c <= x.C2; c++)
                    {
                        double y, xx;
                        inv.AffineTransPixel(x.R, c, out y, out xx);
                        if (y < -0.5 || y > h - 0.5 || xx < -0.5 || xx > w - 0.5) { continue; }
                        for (int k = 0; k < s.Ch.Length; k++)
                        {
                            float[] g = s.Ch[k];
                            double v;
                            if (nearest) { v = g[Clamp((int)Math.Round(y), h) * w + Clamp((int)Math.Round(xx), w)]; }
                            else
                            {
                                int y0 = (int)Math.Floor(y), x0 = (int)Math.Floor(xx);
                                double fy = y - y0, fx = xx - x0;
                                int ya = Clamp(y0, h), yb = Clamp(y0 + 1, h), xa = Clamp(x0, w), xb = Clamp(x0 + 1, w);
                                v = (1 - fy) * ((1 - fx) * g[ya * w + xa] + fx * g[ya * w + xb]) + fy * ((1 - fx) * g[yb * w + xa] + fx * g[yb * w + xb]);
                            }
                            d.Ch[k][x.R * width + c] = d.Fit(v);
                        }
                    }
                }
                return d;
            });
        }
    }
}
