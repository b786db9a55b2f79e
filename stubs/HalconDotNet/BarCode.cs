// Part of the replacement of the HALCON .NET library (namespace HalconDotNet), written for this project: code model handles,
// 1-D bar code reading handed on to ZXing.Net, and mean curvature flow.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ZXing;
using ZXing.Common;

namespace HalconDotNet
{
    /// <summary>A symbol found: text, HALCON type name, outline corners (row, col) and, for bar codes, its scan lines.</summary>
    internal sealed class CodeSymbol
    {
        internal string Text, Type;
        internal List<double[]> Corners;
        internal double Module, Orientation;
        internal bool Inverted;
        internal List<double[]> Lines = new List<double[]>(), Tried = new List<double[]>();

        /// <summary>The smallest rectangle around the corners; grown: by 2 pixels and a tenth of its half length on each side.</summary>
        internal RegionData Region(bool grown = false)
        {
            double[] q = Geometry.MinAreaRect(Corners);
            double m = grown ? 2 + 0.1 * q[3] : 0;
            return RegionData.Rectangle2(q[0], q[1], q[2], q[3] + m, q[4] + m);
        }
    }

    /// <summary>A code model handle: -1 until the model is created or read; its parameters by name, written to and read from a text file.</summary>
    public partial class HHandle : IDisposable
    {
        private static long count;
        private IntPtr handle = new IntPtr(-1);
        internal readonly Dictionary<string, HTuple> Par = new Dictionary<string, HTuple>();
        internal List<CodeSymbol> Found = new List<CodeSymbol>();

        public IntPtr Handle { get { return handle; } }

        public static implicit operator IntPtr(HHandle h) { return h.handle; }

        internal void Create() { Dispose(); handle = new IntPtr(System.Threading.Interlocked.Increment(ref count)); }

        public virtual void Dispose() { handle = new IntPtr(-1); Par.Clear(); Found = new List<CodeSymbol>(); }

        internal void Check(string op) { if (handle == new IntPtr(-1)) { throw new HalconException(op + ": handle not initialized"); } }

        /// <summary>Sets each name to its value; a single name takes the whole value tuple.</summary>
        internal void SetPar(string op, HTuple names, HTuple values)
        {
            Check(op);
            if (names.Length != 1 && names.Length != values.Length) { throw new HalconException(op + ": numbers of names and values differ"); }
            for (int i = 0; i < names.Length; i++) { Par[names[i].S] = names.Length == 1 ? new HTuple(values) : HTuple.Wrap(new[] { values.V[i] }); }
        }

        /// <summary>The symbols of a candidate handle: "all" or an index.</summary>
        internal List<CodeSymbol> Pick(HTuple cand, string op)
        {
            if (cand.Length == 1 && cand.O is string) { return cand.S == "all" ? Found : new List<CodeSymbol>(); }
            return cand.ToIArr().Select(i =>
            {
                if (i < 0 || i >= Found.Count) { throw new HalconException(op + ": no result " + i); }
                return Found[i];
            }).ToList();
        }

        /// <summary>One line per parameter: its name, then each value tagged s (string), i (integer) or d (real), tab-separated.</summary>
        internal void WriteModel(string file)
        {
            Check("write model");
            try { File.WriteAllLines(file, Par.Select(kv => kv.Key + string.Concat(kv.Value.V.Select(o => "\t" + (o is string ? "s" : o is long ? "i" : "d") + HTuple.ToS(o))))); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { throw new HalconException("cannot write model " + file, e); }
        }

        internal void ReadModel(string file)
        {
            string[] lines;
            try { lines = File.ReadAllLines(file); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { throw new HalconException("cannot read model " + file, e); }
            Create();
            foreach (string[] p in lines.Select(l => l.Split('\t')))
            {
                Par[p[0]] = HTuple.Wrap(p.Skip(1).Select(v => v[0] == 's' ? v.Substring(1)
                    : v[0] == 'i' ? (object)long.Parse(v.Substring(1), CultureInfo.InvariantCulture) : double.Parse(v.Substring(1), CultureInfo.InvariantCulture)).ToArray());
            }
        }

        /// <summary>Reads symbols one after the other with ZXing.Net from grey bytes (w x h), blanking each one found, until none is
        /// left, max are found (0: all) or the deadline passes; the view read may have its columns mirrored or its grey values inverted.
        /// locate gives the symbol of a result in view coordinates, with Text null where it is to be left out.</summary>
        internal static void ReadAll(byte[] g, int w, int h, DecodingOptions opt, bool mirror, bool invert, int max, DateTime deadline,
            Func<Result, byte[], CodeSymbol> locate, List<CodeSymbol> found, bool windows = false)
        {
            BarcodeReaderGeneric rd = new BarcodeReaderGeneric { Options = opt };
            for (int n = 0; n < 64 && (max <= 0 || found.Count < max) && DateTime.Now < deadline; n++)
            {
                byte[] v = new byte[g.Length];
                for (int i = 0; i < g.Length; i++) { byte x = g[mirror ? i - i % w + w - 1 - i % w : i]; v[i] = invert ? (byte)(255 - x) : x; }
                Result r = Decode(rd, v, w, h, windows);
                if (r == null) { return; }
                CodeSymbol s = locate(r, v);
                if (mirror)
                {
                    foreach (double[] p in s.Corners) { p[1] = w - 1 - p[1]; }
                    foreach (double[] p in s.Lines.Concat(s.Tried)) { p[1] = w - 1 - p[1]; p[3] = w - 1 - p[3]; }
                }
                s.Inverted = invert;
                foreach (Run x in s.Region(true).Clip(h, w).Runs)
                {
                    for (int c = x.C1; c <= x.C2; c++) { g[x.R * w + c] = invert ? (byte)0 : (byte)255; }
                }
                if (s.Text != null) { found.Add(s); }
            }
        }

        /// <summary>Decodes the view; where that fails and windows is set, each of 3 x 3 overlapping half-size windows in turn (for
        /// readers that look for the symbol around the middle, as ZXing.Net's Data Matrix and Aztec readers do).</summary>
        private static Result Decode(BarcodeReaderGeneric rd, byte[] v, int w, int h, bool windows)
        {
            Result r = rd.Decode(new RGBLuminanceSource(v, w, h, RGBLuminanceSource.BitmapFormat.Gray8));
            for (int k = 0; r == null && windows && k < 9; k++)
            {
                int ww = w / 2, wh = h / 2, x0 = k % 3 * ww / 2, y0 = k / 3 * wh / 2;
                byte[] s = new byte[ww * wh];
                for (int y = 0; y < wh; y++) { Array.Copy(v, (y0 + y) * w + x0, s, y * ww, ww); }
                r = rd.Decode(new RGBLuminanceSource(s, ww, wh, RGBLuminanceSource.BitmapFormat.Gray8));
                if (r != null) { r = new Result(r.Text, r.RawBytes, r.ResultPoints.Select(p => p == null ? null : new ResultPoint(p.X + x0, p.Y + y0)).ToArray(), r.BarcodeFormat); }
            }
            return r;
        }

        internal static RegionData LineRegion(double[] l)
        {
            int n = (int)Math.Ceiling(Math.Max(Math.Abs(l[2] - l[0]), Math.Abs(l[3] - l[1]))) + 1;
            return RegionData.Of(Enumerable.Range(0, n).Select(t =>
            {
                double f = n == 1 ? 0 : t / (n - 1.0);
                int c = (int)Math.Round(l[1] + f * (l[3] - l[1]));
                return new Run((int)Math.Round(l[0] + f * (l[2] - l[0])), c, c);
            }));
        }
    }

    /// <summary>A 1-D bar code model; reading is done by ZXing.Net.</summary>
    public partial class HBarCode : HHandle
    {
        private static readonly Dictionary<string, BarcodeFormat> Types = new Dictionary<string, BarcodeFormat>
        {
            { "EAN-13", BarcodeFormat.EAN_13 }, { "EAN-8", BarcodeFormat.EAN_8 }, { "UPC-A", BarcodeFormat.UPC_A }, { "UPC-E", BarcodeFormat.UPC_E },
            { "Code 128", BarcodeFormat.CODE_128 }, { "Code 39", BarcodeFormat.CODE_39 }, { "Code 93", BarcodeFormat.CODE_93 },
            { "Codabar", BarcodeFormat.CODABAR }, { "2/5 Interleaved", BarcodeFormat.ITF }, { "MSI", BarcodeFormat.MSI },
            { "GS1 DataBar Omnidir", BarcodeFormat.RSS_14 }, { "GS1 DataBar Expanded", BarcodeFormat.RSS_EXPANDED },
        };
        /// <summary>Parameters training adjusts ('train' values: their names or 'all', '~name' leaves one out), with their defaults.</summary>
        private static readonly Dictionary<string, double> Trainable = new Dictionary<string, double> { { "element_size_min", 2.0 }, { "element_size_max", 8.0 }, { "orientation", 0.0 } };

        public void CreateBarCodeModel(HTuple genParamNames, HTuple genParamValues)
        {
            Create();
            if (genParamNames.Length > 0) { SetPar("CreateBarCodeModel", genParamNames, genParamValues); }
        }

        public void SetBarCodeParam(HTuple genParamNames, HTuple genParamValues) { SetPar("SetBarCodeParam", genParamNames, genParamValues); }

        public HTuple GetBarCodeParam(HTuple genParamNames)
        {
            Check("GetBarCodeParam");
            return HTuple.Wrap(genParamNames.ToSArr().SelectMany(n =>
            {
                HTuple v;
                if (Par.TryGetValue(n, out v)) { return v.V; }
                if (!Trainable.ContainsKey(n)) { throw new HalconException("GetBarCodeParam: parameter " + n + " not set"); }
                return new object[] { Trainable[n] };
            }).ToArray());
        }

        public HTuple GetBarCodeParamSpecific(HTuple codeTypes, HTuple genParamNames)
        {
            return HTuple.Wrap(codeTypes.ToSArr().SelectMany(t => { Format(t); return GetBarCodeParam(genParamNames).V; }).ToArray());
        }

        /// <summary>"trained_general": the parameters training has set; "trained_specific": none, training sets them for all types.</summary>
        public HTuple QueryBarCodeParams(string properties)
        {
            if (properties == "trained_specific") { return new HTuple(); }
            if (properties != "trained_general") { throw new HalconException("QueryBarCodeParams: property " + properties + " not supported"); }
            return new HTuple(Trained().Where(Par.ContainsKey).ToArray());
        }

        public void WriteBarCodeModel(string fileName) { WriteModel(fileName); }

        public void ReadBarCodeModel(string fileName) { ReadModel(fileName); }

        /// <summary>Results of the last search: "decoded_types", "decoded_strings", "orientation", "status"; ISO 15416 grading is a stand-in without grades.</summary>
        public HTuple GetBarCodeResult(HTuple candidateHandle, string resultName)
        {
            List<CodeSymbol> l = Pick(candidateHandle, "GetBarCodeResult");
            switch (resultName)
            {
                case "decoded_types": return new HTuple(l.Select(s => s.Type).ToArray());
                case "decoded_strings": return new HTuple(l.Select(s => s.Text).ToArray());
                case "orientation": return new HTuple(l.Select(s => s.Orientation).ToArray());
                case "status": return new HTuple(l.Select(s => "successful").ToArray());
                case "quality_isoiec15416": return new HTuple();
                default: throw new HalconException("GetBarCodeResult: result " + resultName + " not supported");
            }
        }

        /// <summary>"symbol_regions", "candidate_regions" (the same: ZXing.Net reports no others), "scanlines_valid" (lines that
        /// decoded), "scanlines_all" (those and the failing ones at either side; both need 'persistence').</summary>
        public HObject GetBarCodeObject(HTuple candidateHandle, string objectName)
        {
            List<CodeSymbol> l = Pick(candidateHandle, "GetBarCodeObject");
            if (objectName == "symbol_regions" || objectName == "candidate_regions") { return new HRegion(l.Select(s => s.Region())); }
            if (!objectName.StartsWith("scanlines_")) { throw new HalconException("GetBarCodeObject: object " + objectName + " not supported"); }
            if ((int)Num("persistence", 0) != 1) { throw new HalconException("GetBarCodeObject: 'persistence' is not set"); }
            return new HRegion(l.SelectMany(s => objectName == "scanlines_all" ? s.Lines.Concat(s.Tried) : s.Lines).Select(LineRegion));
        }

        private static BarcodeFormat Format(string type)
        {
            BarcodeFormat f;
            if (!Types.TryGetValue(type, out f)) { throw new HalconException("unknown bar code type " + type); }
            return f;
        }

        private double Num(string name, double dflt)
        {
            HTuple v;
            return Par.TryGetValue(name, out v) && v.Length > 0 && !(v.V[0] is string) ? v.D : dflt;
        }

        private IEnumerable<string> Trained()
        {
            HTuple t;
            if (!Par.TryGetValue("train", out t)) { return new string[0]; }
            string[] v = t.ToSArr();
            return Trainable.Keys.Where(n => (v.Contains("all") || v.Contains(n)) && !v.Contains("~all") && !v.Contains("~" + n));
        }

        /// <summary>Reads the symbols of the types (or "auto": all) in the image; in training mode records the types found and trains.</summary>
        internal List<CodeSymbol> Find(ImageData d, HTuple codeType)
        {
            Check("FindBarCode");
            BarcodeFormat[] f = codeType.ToSArr().SelectMany(t => t == "auto" ? Types.Values.ToArray() : new[] { Format(t) }).Distinct().ToArray();
            HTuple cc;
            bool check = Par.TryGetValue("check_char", out cc) && cc.Length > 0 && cc.V[0].Equals("present");
            Func<BarcodeFormat[], DecodingOptions> opt = fs => new DecodingOptions { TryHarder = true, PossibleFormats = fs, AssumeCode39CheckDigit = check, AssumeMSICheckDigit = check };
            Found = new List<CodeSymbol>();
            ReadAll(d.Bytes(), d.Width, d.Height, opt(f), false, false, (int)Num("stop_after_result_num", 0), DateTime.MaxValue,
                (r, v) => Locate(r, v, d.Width, d.Height, new BarcodeReaderGeneric { Options = opt(new[] { r.BarcodeFormat }) }), Found);
            if (Par.ContainsKey("train") && Found.Count > 0)
            {
                Par["trained_types"] = new HTuple(Found.Select(s => s.Type).Concat(Par.ContainsKey("trained_types") ? Par["trained_types"].ToSArr() : new string[0]).Distinct().ToArray());
                foreach (string n in Trained())
                {
                    Par[n] = n == "orientation" ? Found[0].Orientation : n == "element_size_min" ? Found.Min(s => s.Module) : Found.Max(s => s.Module);
                }
            }
            return Found;
        }

        /// <summary>The symbol around a result: ZXing.Net gives two points on the scan line that decoded; parallel lines are read
        /// on either side while they give the same text, which gives the bar height.</summary>
        private CodeSymbol Locate(Result r, byte[] v, int w, int h, BarcodeReaderGeneric one)
        {
            // ZXing.Net counts positions from a pixel's edge: take the pixels the two points fall in, so every step lands on a pixel centre
            Func<ResultPoint, ResultPoint> pixel = p => new ResultPoint((float)Math.Floor(p.X), (float)Math.Floor(p.Y));
            ResultPoint a = pixel(r.ResultPoints[0]), b = pixel(r.ResultPoints[r.ResultPoints.Length - 1]);
            double len = Math.Max(1, Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y))), ux = (b.X - a.X) / len, uy = (b.Y - a.Y) / len;
            Func<double, double, double[]> at = (t, k) => new[] { a.Y + t * uy + k * ux, a.X + t * ux - k * uy };
            Func<double[], bool> inside = p => p[0] >= 0 && p[0] <= h - 1 && p[1] >= 0 && p[1] <= w - 1;
            Func<double, double, byte> px = (t, k) => { double[] p = at(t, k); return v[HImage.Clamp((int)Math.Round(p[0]), h) * w + HImage.Clamp((int)Math.Round(p[1]), w)]; };
            byte[] mid = Enumerable.Range(0, (int)len + 1).Select(t => px(t, 0)).ToArray();
            int thr = (mid.Min() + mid.Max()) / 2, module = mid.Length, run = 1, edges = 0;
            for (int t = 1; t < mid.Length; t++)
            {
                if ((mid[t] > thr) == (mid[t - 1] > thr)) { run++; } else { if (edges++ > 0) { module = Math.Min(module, run); } run = 1; }
            }
            // the outermost bar before a quiet zone of 5 modules, beyond a (dir -1) or b (dir 1)
            Func<int, double> end = dir =>
            {
                double last = 0;
                for (int t = 1, light = 0; light < 5 * module && inside(at(dir < 0 ? -t : len + t, 0)); t++)
                {
                    if (px(dir < 0 ? -t : len + t, 0) <= thr) { last = t; light = 0; } else { light++; }
                }
                return last;
            };
            double e1 = end(-1), e2 = end(1), ext = Math.Max(e1, e2) + 6 * module + 2;
            Func<int, bool> ok = k =>
            {
                if (!inside(at(len / 2, k))) { return false; }
                byte[] l = Enumerable.Range(0, (int)(len + 2 * ext) + 1).Select(t => px(t - ext, k)).ToArray();
                Result q = one.Decode(new RGBLuminanceSource(l, l.Length, 1, RGBLuminanceSource.BitmapFormat.Gray8));
                return q != null && q.Text == r.Text;
            };
            int up = 0, dn = 0;
            while (ok(up + 1)) { up++; }
            while (ok(dn - 1)) { dn--; }
            double l1 = (len + e1 + e2) / 2 + 0.5, l2 = (up - dn) / 2.0 + 0.5, tc = (len + e2 - e1) / 2, kc = (up + dn) / 2.0;
            CodeSymbol s = new CodeSymbol
            {
                Text = r.Text, Type = Types.First(kv => kv.Value == r.BarcodeFormat).Key, Module = module,
                Orientation = Math.Atan2(-uy, ux) * 180 / Math.PI,
                Corners = new[] { -1, 1 }.SelectMany(i => new[] { -i, i }.Select(j => at(tc + i * l1, kc + j * l2))).ToList(),
            };
            Func<int, double[]> ends = k => at(-ext, k).Concat(at(len + ext, k)).ToArray();
            for (int k = dn; k <= up; k++) { s.Lines.Add(ends(k)); }
            s.Tried.Add(ends(dn - 1));
            s.Tried.Add(ends(up + 1));
            if (up - dn + 1 < Num("min_identical_scanlines", 1) || 2 * l2 < Num("barcode_height_min", -1) || 2 * l1 < Num("barcode_width_min", -1)) { s.Text = null; }
            return s;
        }
    }

    public partial class HImage
    {
        /// <summary>Finds and reads the bar codes of the type (or "auto") in the image; the symbol regions in image coordinates.</summary>
        public HRegion FindBarCode(HBarCode barCodeHandle, HTuple codeType, out HTuple decodedDataStrings)
        {
            List<CodeSymbol> l = barCodeHandle.Find(Img, codeType);
            decodedDataStrings = new HTuple(l.Select(s => s.Text).ToArray());
            return new HRegion(l.Select(s => s.Region()));
        }

        /// <summary>Mean curvature flow: each step adds theta times the curvature of the grey value lines times the gradient length,
        /// derivatives taken on the image smoothed with sigma (0: none).</summary>
        public HImage MeanCurvatureFlow(double sigma, double theta, int iterations)
        {
            return Each(s => Apply(s, (k, src, dst, r1, r2, c1, c2) =>
            {
                int w = s.Width, h = s.Height;
                ImageData u = new ImageData(w, h, "real", 1);
                Array.Copy(src, u.Ch[0], src.Length);
                for (int it = 0; it < iterations; it++)
                {
                    float[] p = u.Ch[0], q = sigma > 0 ? new HImage(u).SmoothImage("gauss", sigma).Img.Ch[0] : p, n = new float[p.Length];
                    Func<int, int, float> at = (r, c) => q[Clamp(r, h) * w + Clamp(c, w)];
                    for (int r = 0; r < h; r++)
                    {
                        for (int c = 0; c < w; c++)
                        {
                            double gx = (at(r, c + 1) - at(r, c - 1)) / 2, gy = (at(r + 1, c) - at(r - 1, c)) / 2, g2 = gx * gx + gy * gy;
                            double gxx = at(r, c + 1) - 2 * at(r, c) + at(r, c - 1), gyy = at(r + 1, c) - 2 * at(r, c) + at(r - 1, c);
                            double gxy = (at(r + 1, c + 1) - at(r + 1, c - 1) - at(r - 1, c + 1) + at(r - 1, c - 1)) / 4;
                            n[r * w + c] = (float)(p[r * w + c] + (g2 < 1e-12 ? 0 : theta * (gxx * gy * gy - 2 * gx * gy * gxy + gyy * gx * gx) / g2));
                        }
                    }
                    u.Ch[0] = n;
                }
                Rows(s, r1, r2, c1, c2, i => dst[i] = u.Ch[0][i]);
            }));
        }
    }
}
