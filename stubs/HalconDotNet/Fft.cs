// Part of the replacement of the HALCON .NET library (namespace HalconDotNet), written for this project: frequency-domain filtering with a managed FFT.
using System;
using System.Collections.Generic;

namespace HalconDotNet
{
    public partial class HImage
    {
        /// <summary>Gaussian in the frequency domain for images of width x height, "rft" layout (width/2+1 columns, zero
        /// frequency at (0, 0)); sigmas in the spatial domain, sigma1 along phi; "none" gives 1 at zero frequency.</summary>
        public void GenGaussFilter(double sigma1, double sigma2, double phi, string norm, string mode, int width, int height)
        {
            if (mode != "rft") { throw new HalconException("GenGaussFilter: mode " + mode + " not supported"); }
            ImageData d = new ImageData(width / 2 + 1, height, "real", 1);
            double f = Norm(norm, width * height), co = Math.Cos(phi), si = Math.Sin(phi);
            for (int r = 0; r < height; r++)
            {
                double v = (r <= height / 2 ? r : r - height) / (double)height;
                for (int c = 0; c < d.Width; c++)
                {
                    double u = c / (double)width, a = u * co - v * si, b = u * si + v * co;
                    d.Ch[0][r * d.Width + c] = (float)(f * Math.Exp(-2 * Math.PI * Math.PI * (sigma1 * sigma1 * a * a + sigma2 * sigma2 * b * b)));
                }
            }
            Items = new List<object> { d };
        }

        /// <summary>Real FFT of the whole image: "to_freq" gives a "complex" image of width/2+1 columns, "from_freq" turns one
        /// back into a width-wide image of resultType. Norm "none", "sqrt" or "n" scales by 1, 1/sqrt(N) or 1/N.</summary>
        public HImage RftGeneric(string direction, string norm, string resultType, int width)
        {
            bool to = direction == "to_freq";
            if (!to && direction != "from_freq") { throw new HalconException("RftGeneric: direction " + direction + " not supported"); }
            return Each(s =>
            {
                int w = to ? s.Width : width, h = s.Height, cw = w / 2 + 1;
                if (to ? resultType != "complex" : s.Type != "complex" || s.Width != cw) { throw new HalconException("RftGeneric: image or result type does not fit"); }
                double f = Norm(norm, w * h);
                ImageData d = new ImageData(to ? cw : w, h, to ? "complex" : resultType, s.Ch.Length);
                double[] re = new double[w], im = new double[w], cr = new double[h], ci = new double[h], sr = new double[cw * h], si = new double[cw * h];
                for (int k = 0; k < s.Ch.Length; k++)
                {
                    float[] src = s.Ch[k], dst = d.Ch[k];
                    for (int i = 0; i < sr.Length && !to; i++) { sr[i] = src[2 * i]; si[i] = src[2 * i + 1]; }
                    for (int r = 0; r < h && to; r++)
                    {
                        for (int c = 0; c < w; c++) { re[c] = src[r * w + c]; im[c] = 0; }
                        Fft(re, im, false);
                        Array.Copy(re, 0, sr, r * cw, cw); Array.Copy(im, 0, si, r * cw, cw);
                    }
                    for (int c = 0; c < cw; c++)
                    {
                        for (int r = 0; r < h; r++) { cr[r] = sr[r * cw + c]; ci[r] = si[r * cw + c]; }
                        Fft(cr, ci, !to);
                        for (int r = 0; r < h; r++) { sr[r * cw + c] = cr[r]; si[r * cw + c] = ci[r]; }
                    }
                    for (int i = 0; i < sr.Length && to; i++) { dst[2 * i] = (float)(f * sr[i]); dst[2 * i + 1] = (float)(f * si[i]); }
                    for (int r = 0; r < h && !to; r++)
                    {
                        // The upper half of each row is the conjugate mirror of the lower half (real input).
                        for (int c = 0; c < w; c++) { int m = c < cw ? c : w - c; re[c] = sr[r * cw + m]; im[c] = c < cw ? si[r * cw + m] : -si[r * cw + m]; }
                        Fft(re, im, true);
                        for (int c = 0; c < w; c++) { dst[r * w + c] = d.Fit(f * re[c]); }
                    }
                }
                return d;
            });
        }

        /// <summary>Multiplies a frequency-domain image by a real or complex filter of the same size.</summary>
        public HImage ConvolFft(HImage imageFilter)
        {
            ImageData g = imageFilter.Img;
            bool cg = g.Type == "complex";
            return Each(s =>
            {
                if (s.Type != "complex" || s.Width != g.Width || s.Height != g.Height) { throw new HalconException("ConvolFft: image and filter do not fit"); }
                ImageData d = s.Like();
                for (int k = 0; k < s.Ch.Length; k++)
                {
                    float[] a = s.Ch[k], b = g.Ch[0], o = d.Ch[k];
                    for (int i = 0; i < s.Width * s.Height; i++)
                    {
                        double br = cg ? b[2 * i] : b[i], bi = cg ? b[2 * i + 1] : 0;
                        o[2 * i] = (float)(a[2 * i] * br - a[2 * i + 1] * bi);
                        o[2 * i + 1] = (float)(a[2 * i] * bi + a[2 * i + 1] * br);
                    }
                }
                return d;
            });
        }

        private static double Norm(string norm, int n)
        {
            switch (norm)
            {
                case "none": return 1;
                case "sqrt": return 1 / Math.Sqrt(n);
                case "n": return 1.0 / n;
                default: throw new HalconException("FFT norm " + norm + " not supported");
            }
        }

        /// <summary>Per length and direction: the chirp (re, im) and the transform of its conjugate (re, im).</summary>
        private static readonly Dictionary<int, double[][]> Chirps = new Dictionary<int, double[][]>();

        /// <summary>Unscaled DFT in place (inverse: positive exponent) of any length: radix 2, else Bluestein's chirp convolution.</summary>
        private static void Fft(double[] re, double[] im, bool inverse)
        {
            int n = re.Length, m = 1;
            if ((n & (n - 1)) == 0) { Radix2(re, im, inverse); return; }
            while (m < 2 * n - 1) { m <<= 1; }
            double[][] w;
            lock (Chirps)
            {
                if (!Chirps.TryGetValue(inverse ? -n : n, out w))
                {
                    w = new[] { new double[n], new double[n], new double[m], new double[m] };
                    for (int k = 0; k < n; k++)
                    {
                        double a = (inverse ? Math.PI : -Math.PI) * ((long)k * k % (2 * n)) / n;
                        w[0][k] = Math.Cos(a); w[1][k] = Math.Sin(a);
                        w[2][k] = w[2][(m - k) % m] = w[0][k]; w[3][k] = w[3][(m - k) % m] = -w[1][k];
                    }
                    Radix2(w[2], w[3], false);
                    Chirps[inverse ? -n : n] = w;
                }
            }
            double[] wr = w[0], wi = w[1], br = w[2], bi = w[3], ar = new double[m], ai = new double[m];
            for (int k = 0; k < n; k++) { ar[k] = re[k] * wr[k] - im[k] * wi[k]; ai[k] = re[k] * wi[k] + im[k] * wr[k]; }
            Radix2(ar, ai, false);
            for (int k = 0; k < m; k++) { double t = ar[k] * br[k] - ai[k] * bi[k]; ai[k] = ar[k] * bi[k] + ai[k] * br[k]; ar[k] = t; }
            Radix2(ar, ai, true);
            for (int k = 0; k < n; k++) { re[k] = (ar[k] * wr[k] - ai[k] * wi[k]) / m; im[k] = (ar[k] * wi[k] + ai[k] * wr[k]) / m; }
        }

        private static void Radix2(double[] re, double[] im, bool inverse)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1) { j ^= bit; }
                j ^= bit;
                if (i < j) { double t = re[i]; re[i] = re[j]; re[j] = t; t = im[i]; im[i] = im[j]; im[j] = t; }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double a = (inverse ? 2 : -2) * Math.PI / len, wr = Math.Cos(a), wi = Math.Sin(a), cr = 1, ci = 0;
                for (int k = 0; k < len / 2; k++)
                {
                    for (int p = k, q = k + len / 2; p < n; p += len, q += len)
                    {
                        double tr = re[q] * cr - im[q] * ci, ti = re[q] * ci + im[q] * cr;
                        re[q] = re[p] - tr; im[q] = im[p] - ti; re[p] += tr; im[p] += ti;
                    }
                    double t = cr * wr - ci * wi; ci = cr * wi + ci * wr; cr = t;
                }
            }
        }
    }
}
