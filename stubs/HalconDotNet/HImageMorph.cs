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
            return rect.Where((r, c) => Math.Abs(c) / rx + Math.Abs(r) / ry <= lim + 1e-9);
        }

        /// <summary>Minimum (or maximum) of the pixels at p + b over the mask b; mask parts outside the image are left out.</summary>
        private HImage Morph(RegionData se, bool max)
        {
            return Each(s => Apply(s, (k, src, dst, r1, r2, c1, c2) =>
            {
                int w = s.Width, h = s.Height;
                float[] res = new float[src.Length];
                for (int i = 0; i < res.Length; i++) { res[i] = float.NaN; }
                foreach (IGrouping<long, Run> g in se.Runs.GroupBy(q => ((long)q.C1 << 32) ^ (uint)q.C2))
                {
                    int[] dys = g.Select(q => q.R).ToArray();
                    float[] hz = Slide(src, w, h, g.First().C1, g.First().C2, max, false);
                    int d1 = dys[0], d2 = dys[dys.Length - 1];
                    if (d2 - d1 == dys.Length - 1 && d1 <= 0 && d2 >= 0) { hz = Slide(hz, w, h, d1, d2, max, true); dys = new[] { 0 }; }
                    foreach (int dy in dys)
                    {
                        for (int r = Math.Max(r1, -dy); r <= Math.Min(r2, h - 1 - dy); r++)
                        {
                            for (int c = c1, o = r * w, os = (r + dy) * w; c <= c2; c++)
                            {
                                float t = hz[os + c], v = res[o + c];
                                if (float.IsNaN(v) || (max ? t > v : t < v)) { res[o + c] = t; }
                            }
                        }
                    }
                }
                Rows(s, r1, r2, c1, c2, i => dst[i] = float.IsNaN(res[i]) ? src[i] : res[i]);
            }));
        }

        /// <summary>Running minimum/maximum over the window pos+e1..pos+e2 (clipped to the image) along rows or columns,
        /// with a monotonic queue; the window must contain pos.</summary>
        private static float[] Slide(float[] src, int w, int h, int e1, int e2, bool max, bool vertical)
        {
            float[] o = new float[w * h];
            int n = vertical ? h : w, lines = vertical ? w : h, step = vertical ? w : 1;
            int[] dq = new int[n];
            for (int l = 0; l < lines; l++)
            {
                int head = 0, tail = 0, next = 0, b = vertical ? l : l * w;
                for (int c = 0; c < n; c++)
                {
                    int hi = Math.Min(n - 1, c + e2), lo = Math.Max(0, c + e1);
                    for (; next <= hi; next++)
                    {
                        float v = src[b + next * step];
                        while (tail > head && (max ? src[b + dq[tail - 1] * step] <= v : src[b + dq[tail - 1] * step] >= v)) { tail--; }
                        dq[tail++] = next;
                    }
                    while (dq[head] < lo) { head++; }
                    o[b + c * step] = src[b + dq[head] * step];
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
            // Every margin other than "mirrored" repeats the border pixel here, while HALCON's
            // median_image also accepts "cyclic" and a constant grey value as margins.
            return Median(se, margin == "mirrored");
        }

        public HImage MedianRect(int maskWidth, int maskHeight) { return Median(HRegion.Rect(maskWidth, maskHeight), true); }

        private HImage Median(RegionData se, bool mirror)
        {
            int n = (int)se.Area, rank = n / 2, m = se.Runs.Max(q => Math.Max(Math.Abs(q.R), Math.Max(Math.Abs(q.C1), Math.Abs(q.C2))));
            Run[] runs = se.Runs.ToArray();
            return Each(s => Apply(s, (k, src, dst, r1, r2, c1, c2) =>
            {
                int w = s.Width, pw = w + 2 * m;
                float[] p = Pad(src, w, s.Height, m, mirror);
                int[] off = runs.Select(q => (q.R + m) * pw + m).ToArray();
                if (s.Type != "byte")
                {
                    float[] buf = new float[n];
                    Rows(s, r1, r2, c1, c2, i =>
                    {
                        int j = 0, b = (i / w) * pw + i % w;
                        for (int q = 0; q < runs.Length; q++) { for (int x = runs[q].C1; x <= runs[q].C2; x++) { buf[j++] = p[b + off[q] + x]; } }
                        Array.Sort(buf);
                        dst[i] = buf[rank];
                    });
                    return;
                }
                int[] hist = new int[256];
                for (int r = r1; r <= r2; r++)
                {
                    Array.Clear(hist, 0, 256);
                    int b = r * pw + c1;
                    for (int q = 0; q < runs.Length; q++) { for (int x = runs[q].C1; x <= runs[q].C2; x++) { hist[(int)p[b + off[q] + x]]++; } }
                    int med = 0, lt = 0;
                    while (lt + hist[med] <= rank) { lt += hist[med]; med++; }
                    for (int c = c1; c <= c2; c++, b++)
                    {
                        if (c > c1)
                        {
                            for (int q = 0; q < runs.Length; q++)
                            {
                                int ov = (int)p[b + off[q] + runs[q].C1 - 1], nv = (int)p[b + off[q] + runs[q].C2];
                                hist[ov]--; if (ov < med) { lt--; }
                                hist[nv]++; if (nv < med) { lt++; }
                            }
                            while (lt > rank) { med--; lt -= hist[med]; }
                            while (lt + hist[med] <= rank) { lt += hist[med]; med++; }
                        }
                        dst[r * w + c] = med;
                    }
                }
            }));
        }

        /// <summary>Affine transform into an image of the given size (matrix as in AffineTransPixel); "nearest_neighbor"
        /// or bilinear otherwise. The domain is the transformed domain; pixels mapped from outside are 0.</summary>
        public HImage AffineTransImageSize(HHomMat2D homMat2D, string interpolation, int width, int height)
        {
            HHomMat2D inv = homMat2D.HomMat2dInvert();
            // Every interpolation other than "nearest_neighbor" becomes bilinear in this stub,
            // while HALCON handles "bicubic", "constant" and "weighted" each in its own way.
            bool nearest = interpolation == "nearest_neighbor";
            return Each(s =>
            {
                ImageData d = new ImageData(width, height, s.Type, s.Ch.Length);
                d.Domain = new HRegion(s.FullDomain).AffineTransRegion(homMat2D, "false").Reg.Clip(height, width);
                int w = s.Width, h = s.Height;
                foreach (Run x in d.Domain.Runs)
                {
                    double y, xx;
                    inv.AffineTransPixel(x.R, x.C1, out y, out xx);
                    for (int c = x.C1; c <= x.C2; c++, y += inv.M[1], xx += inv.M[4])
                    {
                        if (y < -0.5 || y > h - 0.5 || xx < -0.5 || xx > w - 0.5) { continue; }
                        for (int k = 0; k < s.Ch.Length; k++)
                        {
                            float[] g = s.Ch[k];
                            double v = nearest ? g[Clamp((int)Math.Round(y), h) * w + Clamp((int)Math.Round(xx), w)] : Bilinear(g, w, h, y, xx);
                            d.Ch[k][x.R * width + c] = d.Fit(v);
                        }
                    }
                }
                return d;
            });
        }
    }
}
