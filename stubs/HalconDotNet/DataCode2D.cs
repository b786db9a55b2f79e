// Part of the replacement of the HALCON .NET library (namespace HalconDotNet), written for this project: 2-D code reading
// handed on to ZXing.Net; print-quality grading is a stand-in that gives no grades.
using System;
using System.Collections.Generic;
using System.Linq;
using ZXing;
using ZXing.Common;
using ZXing.QrCode.Internal;

namespace HalconDotNet
{
    /// <summary>A 2-D code model of one symbol type; reading is done by ZXing.Net, which reads no Micro QR Code.</summary>
    public partial class HDataCode2D : HHandle
    {
        private static readonly Dictionary<string, BarcodeFormat> Types = new Dictionary<string, BarcodeFormat>
        {
            { "Data Matrix ECC 200", BarcodeFormat.DATA_MATRIX }, { "QR Code", BarcodeFormat.QR_CODE }, { "Micro QR Code", 0 },
            { "PDF417", BarcodeFormat.PDF_417 }, { "Aztec Code", BarcodeFormat.AZTEC }, { "GS1 DataMatrix", BarcodeFormat.DATA_MATRIX },
            { "GS1 QR Code", BarcodeFormat.QR_CODE }, { "GS1 Aztec Code", BarcodeFormat.AZTEC },
        };

        /// <summary>A model of the symbol type; with "default_parameters" other than "standard_recognition" it reads either
        /// polarity, else dark symbols on light ground ("polarity"); mirrored symbols are always read.</summary>
        public void CreateDataCode2dModel(string symbolType, HTuple genParamName, HTuple genParamValue)
        {
            if (!Types.ContainsKey(symbolType)) { throw new HalconException("CreateDataCode2dModel: unknown symbol type " + symbolType); }
            int k = Array.IndexOf(genParamName.ToSArr(), "default_parameters");
            Create();
            Par["symbol_type"] = symbolType;
            Par["polarity"] = k >= 0 && genParamValue[k].S != "standard_recognition" ? "any" : "dark_on_light";
            if (genParamName.Length > 0) { SetPar("CreateDataCode2dModel", genParamName, genParamValue); }
        }

        public void SetDataCode2dParam(HTuple genParamName, HTuple genParamValue) { SetPar("SetDataCode2dParam", genParamName, genParamValue); }

        public void WriteDataCode2dModel(string fileName) { WriteModel(fileName); }

        public void ReadDataCode2dModel(string fileName)
        {
            ReadModel(fileName);
            if (!Par.ContainsKey("symbol_type")) { throw new HalconException("ReadDataCode2dModel: " + fileName + " holds no 2-D code model"); }
        }

        /// <summary>Print-quality grades ("quality_..."): a stand-in that gives none.</summary>
        public HTuple GetDataCode2dResults(HTuple candidateHandle, HTuple resultNames)
        {
            Pick(candidateHandle, "GetDataCode2dResults");
            if (resultNames.ToSArr().Any(n => !n.StartsWith("quality_"))) { throw new HalconException("GetDataCode2dResults: result " + resultNames + " not supported"); }
            return new HTuple();
        }

        /// <summary>"candidate_xld" of "all" or an index: the outlines of the symbols read; ZXing.Net reports no undecoded candidates.</summary>
        public HObject GetDataCode2dObjects(HTuple candidateHandle, string objectName)
        {
            if (objectName != "candidate_xld") { throw new HalconException("GetDataCode2dObjects: object " + objectName + " not supported"); }
            return new HXLDCont(Pick(candidateHandle, "GetDataCode2dObjects").Select(Contour));
        }

        internal static ContourData Contour(CodeSymbol s)
        {
            List<double[]> c = s.Corners.Concat(s.Corners.Take(1)).ToList();
            return new ContourData(c.Select(p => p[0]), c.Select(p => p[1]));
        }

        /// <summary>Reads the symbols (up to "stop_after_result_num"; "train" adopts the polarity of the first) until the "timeout" (ms).</summary>
        internal List<CodeSymbol> Find(ImageData d, HTuple names, HTuple values)
        {
            Check("FindDataCode2d");
            int max = 0;
            bool train = false;
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i].S == "stop_after_result_num") { max = values[i].I; }
                else if (names[i].S == "train") { train = true; }
                else { throw new HalconException("FindDataCode2d: parameter " + names[i].S + " not supported"); }
            }
            string type = Par["symbol_type"].S, pol = Par["polarity"].S;
            HTuple t;
            DateTime end = Par.TryGetValue("timeout", out t) && !(t.O is string) ? DateTime.Now.AddMilliseconds(t.D) : DateTime.MaxValue;
            Found = new List<CodeSymbol>();
            if (Types[type] == 0) { return Found; }
            DecodingOptions opt = new DecodingOptions { TryHarder = true, PossibleFormats = new[] { Types[type] }, AssumeGS1 = type.StartsWith("GS1") };
            byte[] g = d.Bytes();
            foreach (bool inv in new[] { false, true }.Where(x => pol == "any" || (pol == "light_on_dark") == x))
            {
                foreach (bool mir in new[] { false, true })
                {
                    ReadAll(g, d.Width, d.Height, opt, mir, inv, max, end, (r, v) => Locate(r, type), Found, Types[type] == BarcodeFormat.DATA_MATRIX || Types[type] == BarcodeFormat.AZTEC);
                }
            }
            if (train && Found.Count > 0) { Par["polarity"] = Found[0].Inverted ? "light_on_dark" : "dark_on_light"; }
            return Found;
        }

        /// <summary>The outline from ZXing.Net's points: the corners, or for QR Code the three finder pattern centres, which lie
        /// 3.5 modules inside the corners.</summary>
        private static CodeSymbol Locate(Result r, string type)
        {
            ResultPoint[] p = r.ResultPoints.Where(x => x != null).ToArray();
            List<double[]> c = p.Select(q => new double[] { q.Y, q.X }).ToList();
            FinderPattern tl = p.Length >= 3 ? p[1] as FinderPattern : null;
            if (tl != null)
            {
                double m = 3.5 * tl.EstimatedModuleSize, lu = ResultPoint.distance(p[1], p[2]), lv = ResultPoint.distance(p[1], p[0]);
                double ur = (c[2][0] - c[1][0]) / lu, uc = (c[2][1] - c[1][1]) / lu, vr = (c[0][0] - c[1][0]) / lv, vc = (c[0][1] - c[1][1]) / lv;
                Func<double[], double, double, double[]> at = (o, a, b) => new[] { o[0] + a * ur + b * vr, o[1] + a * uc + b * vc };
                c = new List<double[]> { at(c[1], -m, -m), at(c[2], m, -m), at(c[2], m, lv + m), at(c[0], -m, m) };
            }
            return new CodeSymbol { Text = r.Text, Type = type, Corners = Geometry.ConvexHull(c) };
        }
    }

    public partial class HImage
    {
        /// <summary>Finds and reads the 2-D codes of the model's type; their outlines in image coordinates.</summary>
        public HXLDCont FindDataCode2d(HDataCode2D dataCodeHandle, HTuple genParamName, HTuple genParamValue, out HTuple resultHandles, out HTuple decodedDataStrings)
        {
            List<CodeSymbol> l = dataCodeHandle.Find(Img, genParamName, genParamValue);
            resultHandles = new HTuple(Enumerable.Range(0, l.Count).ToArray());
            decodedDataStrings = new HTuple(l.Select(s => s.Text).ToArray());
            return new HXLDCont(l.Select(HDataCode2D.Contour));
        }
    }
}
