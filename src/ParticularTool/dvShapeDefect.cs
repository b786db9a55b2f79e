/*
 * Finds the gaps and dents that a circular closing fills into the largest bright or dark blob of
 * an image, and reports up to DetectionNumber of them as defects. Execute gets the input image,
 * then CacualDefectRegion thresholds it, keeps the largest component, closes it with a circle and
 * takes what the closing added, then filters those pieces by a rectangular opening and by area.
 * SelectResult sorts the pieces by area, converts their centres to world coordinates and writes
 * the result entries. The tuples Xc, Yc, Phi, Len1, Len2 and areas are filled by
 * CacualDefectRegion and read afterwards by SelectResult, AddRstMarkers and Execute. Settings are
 * copied between instances and saved to or loaded from XML attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HalconDotNet;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    public class dvShapeDefect:DvHsBase
    {
        public HSDISPLAYLib.HSDisplay hsDisplay { get; set; }
        /// <summary>
        /// hoInImg is the raw input; hoRstImg is the mirrored, optionally inverted, scaled and
        /// smoothed copy that gets thresholded.
        /// </summary>
        public HImage hoInImg, hoRstImg;
        /// <summary>
        /// InRoi is the search area built from the tool ROI or the whole image; OutRoi ends up
        /// holding the defect pieces that pass the opening and area filters.
        /// </summary>
        public HRegion OutRoi, InRoi;
        public HXLD OutXld;
        /// <summary>
        /// Per-defect pixel results from the last CacualDefectRegion call, all indexed in the same
        /// region order; Yc is flipped back to unmirrored rows.
        /// </summary>
        private HTuple Xc, Yc, areas, Phi, Len1, Len2;
        private const string dataType = "byte";
        /// <summary>
        /// 输入图像
        /// </summary>
        public string InputView { get; set; }
        public string InputImage { get; set; }
        /// <summary>
        /// 是否采用全部图像
        /// </summary>
        public bool IsUseEntireImage { get; set; }
        /// <summary>
        /// 是否采用反向
        /// </summary>
        public bool IsInvert { get; set; }
        /// <summary>
        /// Gray values become g * fMult2D + iAdd2D when IsUseScale is set; the defaults 1 and 0
        /// leave the image unchanged.
        /// </summary>
        public double fMult2D { get; set; }
        public int iAdd2D { get; set; }

        public bool IsUseScale { get; set; }

        /// <summary>
        /// Radius of the circle used to close the largest blob; a larger radius fills wider gaps,
        /// and so reports larger dents.
        /// </summary>
        public double ClosingSize { get; set; }
        public int GaussSize { get; set; }

        public bool IsLight { get; set; }

        /// <summary>
        /// Upper or lower gray limit used only by the 快速 threshold mode.
        /// </summary>
        public int ThresholdIn{ get; set; }
        /// <summary>
        /// 面积大小上下限
        /// </summary>
        public float AreaLmtUp { get; set; }
        /// <summary>
        /// Only defect pieces whose pixel area lies between AreaLmtDn and AreaLmtUp are kept, 10 to
        /// 1000 by default.
        /// </summary>
        public float AreaLmtDn { get; set; }

        /// <summary>
        /// Width and height of the rectangle used to open the difference region, which removes
        /// slivers thinner than it.
        /// </summary>
        public int OpenningWidth { get; set; }

        public int OpenningHeight { get; set; }

        /// <summary>
        /// Defects from the last run as X, Y and area in R, sorted largest first; after
        /// SelectResult the first FoundNumber entries hold world coordinates.
        /// </summary>
        public List<CircleBase> SpDefect;
        /// <summary>
        /// The names of these members, in this order, are the result keys; PropertyNames[0] and [1]
        /// are used by index elsewhere.
        /// </summary>
        public enum PropertyRst
        {
            判定值,
            缺陷个数,
            缺陷面积,
            中心X,
            中心Y,
            中心XY
        }

        public enum ThresholdType
        {
            最大分割,
            平滑Histo,
            快速,
        }

        /// <summary>
        /// Stored in XML as its integer value; a value outside the enum falls to the default
        /// branch, which thresholds like 最大分割.
        /// </summary>
        public ThresholdType eThreshType;
        
        public dvShapeDefect(ToolProperty tPy)
        {
            Name = tPy.ToolName;
            ToolPty = tPy;
            hoInImg = new HImage();
            OutRoi = new HRegion();
            InRoi = new HRegion();
            SpDefect = new List<CircleBase>();
            OutXld = new HXLD();
            RoiEY = RoiType.Rectangle;
            IniToolRoiData();
            iAdd2D = 0;
            fMult2D = 1;
            GaussSize = 2;
            ClosingSize = 100;
            OpenningWidth = 5;
            OpenningHeight = 5;
            ThresholdIn = 100;
            AreaLmtDn = 10;
            AreaLmtUp = 1000;
            IsLight = false;
            IsUseScale = true;
            eThreshType = ThresholdType.最大分割;
        }

        /// <summary>
        /// Builds the result dictionary from scratch: 判定值 starts false, 缺陷个数 starts at
        /// DetectionNumber, and each per-defect entry gets its own instance dictionary.
        /// </summary>
        public override void InitializeResultData()
        {
            ResultDataDictIni();
            SetResultData(PropertyNames[0], false);
            SetResultData(PropertyNames[1], DetectionNumber);
            InitialValue = 2;
            SetResultData(PropertyRst.缺陷面积.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心X.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心Y.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心XY.ToString(), GenInstanceDict(QuoteType.Point));
        }

        /// <summary>
        /// When the dictionary already exists, only the four per-defect entries are rebuilt,
        /// leaving 判定值 and 缺陷个数 as they were.
        /// </summary>
        public void SetResultDataIni()
        {
            if (ResultDataDict == null)
            {
                InitializeResultData();
                return;
            }
            SetResultData(PropertyRst.缺陷面积.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心X.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心Y.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心XY.ToString(), GenInstanceDict(QuoteType.Point));
        }

        public void RefreshToolInImage()
        {
            if (RefreshInImage())
            {
                InputImage = this.InImageKey.ImageName;
                InputView = this.InImageKey.ViewName;
            }
        }

        public void ReadImage(string sFileName)
        {
            hoInImg.ReadImage(sFileName);
        }

        /// <summary>
        /// An image already held by the input key is used by reference and not copied; otherwise
        /// hoInImg is built over the raw pixels of hsImage, treated as colour only for 32bpp RGB.
        /// </summary>
        private void GenImageFromHs()
        {
            if (CheckInImageKey)
            {
                if (InImageKey.hImage != null)
                {
                    hoInImg = InImageKey.hImage as HImage;
                    return;
                }    
                GenImageFromPointer(hsImage.Width, hsImage.Height, new IntPtr(hsImage.RawImagePointer),
                    hsImage.Type == HSCLASSLIBRARYLib.hsImageType.hsImage32bppRgb);
            }
        }

        /// <summary>
        /// A zero pointer leaves hoInImg as it was; colour data is read as four bytes per pixel in
        /// rgbx order, gray data as one byte per pixel.
        /// </summary>
        private void GenImageFromPointer(int width, int height, IntPtr pixPointer, bool IsColor)
        {
            if (pixPointer == IntPtr.Zero)
                return;
            if (IsColor)
                hoInImg.GenImageInterleaved(pixPointer, "rgbx", width, height, -1, dataType, width, height, 0, 0, -1, 0);
            else
                hoInImg.GenImage1(dataType, width, height, pixPointer);
        }

        /// <summary>
        /// Every result tuple is reset first, so an early failure cannot leave the previous run's
        /// values behind.
        /// </summary>
        public void CacualDefectRegion()
        {
            Yc = new HTuple();
            Xc = new HTuple();
            Phi = new HTuple();
            Len1 = new HTuple();
            Len2 = new HTuple();
            areas = new HTuple();

            HTuple Width, Height;
            hoInImg.GetImageSize(out Width, out Height);

            // RoiTool holds column, row, angle in degrees and full side lengths; GenRectangle2
            // wants radians and half lengths, so an angle of 30 becomes about -0.524 and a
            // 200-wide side becomes 100.
            if (!IsUseEntireImage)
            {
                GetToolRoiBase();
                InRoi.GenRectangle2(RoiTool[1], RoiTool[0], -Math.PI * RoiTool[2] / 180.0, RoiTool[3] / 2,
                    RoiTool[4] / 2);
                hoRstImg = hoInImg.ReduceDomain(InRoi);
            }
            else
            {
                // Whole-image mode covers rows 0 to Height and columns 0 to Width as one
                // rectangle.
                InRoi = new HRegion(new HTuple(0), new HTuple(0), Height, Width);
                hoRstImg = hoInImg.CopyImage();
            }

            if (IsInvert)
                hoRstImg = hoRstImg.InvertImage();
            hoRstImg = hoRstImg.MirrorImage("row"); //镜像处理
            // The region is mirrored about the same image height so that it still lines up with
            // the mirrored image.
            InRoi = InRoi.MirrorRegion("row", Height);
            if (IsUseScale)
                hoRstImg = hoRstImg.ScaleImage(fMult2D, iAdd2D);
            hoRstImg = hoRstImg.SmoothImage("gauss", 0.5);

            HRegion ho_OutRegion;
            int hv_UsedThreshold;

            string sLight = IsLight ? "light" : "dark";
            switch (eThreshType)
            {
                case ThresholdType.最大分割:
                ho_OutRegion = hoRstImg.BinaryThreshold("max_separability", sLight,
                    out hv_UsedThreshold);
                    break;
                case ThresholdType.快速:
                    // Fast mode keeps ThresholdIn..255 when IsLight and 0..ThresholdIn otherwise,
                    // the same light/dark choice as given to BinaryThreshold.
                    if (IsLight)
                        ho_OutRegion = hoRstImg.FastThreshold(ThresholdIn, 255, 0);
                    else
                        ho_OutRegion = hoRstImg.FastThreshold(0, ThresholdIn, 0);
                    break;
                case ThresholdType.平滑Histo:
                ho_OutRegion = hoRstImg.BinaryThreshold("smooth_histo", sLight,
                    out hv_UsedThreshold);
                    break;
                default:
                ho_OutRegion = hoRstImg.BinaryThreshold("max_separability", sLight,
                    out hv_UsedThreshold);
                    break;
            }
            // Splitting into components and keeping the largest leaves the one main blob whose
            // outline is inspected.
            ho_OutRegion = ho_OutRegion.Connection();
            ho_OutRegion = ho_OutRegion.SelectShapeStd("max_area", 70);
            // The closing fills notches narrower than the circle, so the difference holds exactly
            // the pixels added, which is the candidate defect set.
            HRegion regClosed = ho_OutRegion.ClosingCircle(ClosingSize);
            HRegion regDiff = regClosed.Difference(ho_OutRegion);
            OutRoi = regDiff.OpeningRectangle1(OpenningWidth, OpenningHeight);
            OutRoi = OutRoi.Connection();
            OutRoi = OutRoi.SelectShape("area", "and", AreaLmtDn, AreaLmtUp); //筛选出大于一定大小的区域
            // AreaCenter supplies the areas; its centres are replaced by the next call.
            areas = OutRoi.AreaCenter(out Yc, out Xc);
            OutRoi.SmallestRectangle2(out Yc, out Xc, out Phi, out Len1, out Len2);
            // SmallestRectangle2 overwrote the centres with rectangle centres; flip rows back by
            // Height so they match the unmirrored image, e.g. row 100 in a 480-high image becomes
            // 379.
            for (int i = 0; i < Yc.Length; i++)
                Yc[i] = Height - 1 - Yc[i];
        }
        string GenText = string.Empty;
        /// <summary>
        /// Copies the pixel results into SpDefect, keeps at most DetectionNumber of them and writes
        /// their values into the result entries.
        /// </summary>
        private void SelectResult()
        {
            SpDefect.Clear();
            GenText = string.Empty;
            // The result slots are reset, so slots past this run's defects hold no earlier values.
            SetResultDataIni();
            for (int i = 0; i < areas.Length; i++)
            {
                SpDefect.Add(new CircleBase(Xc[i].F, Yc[i].F, areas[i].F));
            }
            // Defects are ordered by the area stored in R, largest first, so the DetectionNumber
            // limit below keeps the largest ones.
            SpDefect.Sort(delegate(CircleBase A, CircleBase B)
            {
                return B.R.CompareTo(A.R);
            });

            // For example, DetectionNumber 5 with 8 pieces found gives FoundNumber 5; with 3
            // pieces found it gives 3.
            FoundNumber = Math.Min(DetectionNumber, SpDefect.Count);
            SetResultData(PropertyNames[1], FoundNumber);
            for (int i = 0; i < FoundNumber; i++)
            {
                // GenText is appended before ImageToWorld, so the shown text carries pixel
                // coordinates while the result entries carry world ones.
                GenText += SpDefect[i].ToString()+",";
                ImageToWorld(ref SpDefect[i].X, ref SpDefect[i].Y);
                SetResultData(PropertyRst.中心X.ToString(), i, SpDefect[i].X);
                SetResultData(PropertyRst.中心Y.ToString(), i, SpDefect[i].Y);
                SetResultData(PropertyRst.缺陷面积.ToString(), i, SpDefect[i].R);
                SetResultData(PropertyRst.中心XY.ToString(), i, new PointF2(SpDefect[i].X, SpDefect[i].Y));
            }
        }

        /// <summary>
        /// Draws one red rotated rectangle per reported defect from the pixel tuples; Phi is
        /// converted from radians to degrees and the half lengths Len1 and Len2 are doubled to full
        /// sides.
        /// </summary>
        public override void AddRstMarkers(object oDisplay)
        {
            var hsDsp = (HSDISPLAYLib.HSDisplay)oDisplay;
            if (hsDsp == null)
                return;
            if (hsImage == null)
                return;
            for (int i = 0; i < FoundNumber; i++)
            {
                float fphi = (float)(Phi[i].F * 180.0 / Math.PI);
                // Prefixing the index to the tool name keeps marker keys unique across tools
                // sharing one display.
                string Key = i + Name;
                hsDsp.AddRectangleMarker(Key, Xc[i].F, Yc[i].F, Len1[i].F * 2, Len2[i].F * 2, false);
                hsDsp.set_MarkerPenWidth(Key, HSDISPLAYLib.hsPenWidth.hsPenWidth2);
                hsDsp.set_RectangleMarkerRotation(Key, fphi);
                hsDsp.set_MarkerColor(Key, HSDISPLAYLib.hsColor.hsRed);
                hsDsp.set_MarkerGroup(Key, 6);
            }
        }

        /// <summary>
        /// Drops the display image reference and disposes the images and defect regions this tool
        /// holds.
        /// </summary>
        public override void Release()
        {
            hsImage = null;
            // An input image taken from the input key belongs to the tool that published it.
            if (hoInImg != null && (InImageKey == null || hoInImg != InImageKey.hImage))
                hoInImg.Dispose();
            if (hoRstImg != null)
                hoRstImg.Dispose();
            if (OutRoi != null)
                OutRoi.Dispose();
        }

        /// <summary>
        /// Built from the enum on each call, so the order always follows the declaration of
        /// PropertyRst.
        /// </summary>
        public static string[] PropertyNames
        {
            get
            {
                return Enum.GetNames(typeof(PropertyRst));
            }
        }

        public override string ShowText
        {
            get
            {
                return GenText;
            }
        }

        /// <summary>
        /// Times the whole run in EspTime; when no input image is available the tool fails at once
        /// and no detection runs.
        /// </summary>
        public override void Execute()
        {
            EspTime = 0;
            swh.Reset();
            swh.Start();
            RefreshInImage();
            if (hsImage == null)
            {
                ToolPty.ToolState = false;
                SetResultData(PropertyRst.判定值.ToString(), false);
                return;
            }
            GenImageFromHs();
            CacualDefectRegion();
            SelectResult();
            swh.Stop();
            EspTime = (float)swh.ElapsedMilliseconds;
            // The tool passes only when no defect piece survived the area filter; the
            // DetectionNumber cap does not affect this.
            ToolPty.ToolState = areas.Length == 0;
            SetResultData(PropertyRst.判定值.ToString(), ToolPty.ToolState);
        }

        /// <summary>
        /// The image is refreshed before the dialog opens so the form works on the current input;
        /// only an OK result returns true.
        /// </summary>
        public override bool ShowPropertyDlg(string frmText)
        {
            FrmShapeDefect frm = new FrmShapeDefect(this);
            this.FormText = frmText;
            RefreshInImage();
            GenImageFromHs();
            bool dlgRslt = frm.ShowDialog() == DialogResult.OK ? true : false;
            frm.Dispose();
            return dlgRslt;
        }

        /// <summary>
        /// Copies every setting and ROI entry from the named instance of the same type; if the name
        /// is missing or of another type, only the input image and results are reset.
        /// </summary>
        public override void DuplicateTool(string sltName)
        {
            if (toolInst.ContainsKey(sltName))
            {
                var TpSlt = toolInst[sltName] as dvShapeDefect;
                if (TpSlt != null)
                {
                    InImage = TpSlt.InImage.Clone();
                    IsUseEntireImage = TpSlt.IsUseEntireImage;
                    DetectionNumber = TpSlt.DetectionNumber;
                    IsInvert = TpSlt.IsInvert;
                    IsLight = TpSlt.IsLight;
                    IsUseScale = TpSlt.IsUseScale;
                    eThreshType = TpSlt.eThreshType;

                    ClosingSize = TpSlt.ClosingSize;
                    ThresholdIn = TpSlt.ThresholdIn;
                    fMult2D = TpSlt.fMult2D;
                    iAdd2D = TpSlt.iAdd2D;
                    GaussSize = TpSlt.GaussSize;

                    OpenningWidth = TpSlt.OpenningWidth;
                    OpenningHeight = TpSlt.OpenningHeight;

                    AreaLmtDn = TpSlt.AreaLmtDn;
                    AreaLmtUp = TpSlt.AreaLmtUp; //面积筛选变量
                    
                    // Runs over the source's ROI count, so this tool's RoiPty and RoiOffset must
                    // be at least that long.
                    for (int i = TpSlt.RoiPty.Length, j = 0; j < i; j++)
                    {
                        RoiPty[j] = TpSlt.RoiPty[j].Clone();
                        RoiOffset[j] = TpSlt.RoiOffset[j];
                    }
                    TpSlt = null;
                }
            }
            GenToolInImage();
            InitializeResultData();
        }

        /// <summary>
        /// Writes settings as attributes using Convert.ToString, and the ROI data into a child
        /// element named RoiPty.
        /// </summary>
        public override void SaveParameters(XmlElement xEl)
        {
            xEl.SetAttribute("TlName", InImage.ToolName);
            xEl.SetAttribute("RstName", InImage.ResultName);
            xEl.SetAttribute("InstTxt", InImage.InstanceTxt);

            xEl.SetAttribute("IsUseEntireImage", Convert.ToString(IsUseEntireImage));
            xEl.SetAttribute("IsInvert", Convert.ToString(IsInvert));
            xEl.SetAttribute("IsLight", Convert.ToString(IsLight));

            xEl.SetAttribute("IsUseScale", Convert.ToString(IsUseScale));
            xEl.SetAttribute("eThreshType", Convert.ToString((int)eThreshType));

            xEl.SetAttribute("ClosingSize", Convert.ToString(ClosingSize));
            xEl.SetAttribute("ThresholdIn", Convert.ToString(ThresholdIn));
            xEl.SetAttribute("fMult2D", Convert.ToString(fMult2D));
            xEl.SetAttribute("iAdd2D", Convert.ToString(iAdd2D));
            xEl.SetAttribute("GaussSize", Convert.ToString(GaussSize));
            xEl.SetAttribute("DetectionNumber", Convert.ToString(DetectionNumber));

            xEl.SetAttribute("OpenningWidth", Convert.ToString(OpenningWidth));
            xEl.SetAttribute("OpenningHeight", Convert.ToString(OpenningHeight));

            xEl.SetAttribute("AreaLmtDn", Convert.ToString(AreaLmtDn));
            xEl.SetAttribute("AreaLmtUp", Convert.ToString(AreaLmtUp));

            XmlElement xElRoiPty = xEl.OwnerDocument.CreateElement("RoiPty");
            xEl.AppendChild(xElRoiPty);
            ucRectRoi.SaveParameters(xElRoiPty, RoiPty, RoiOffset);
        }

        /// <summary>
        /// Attributes are matched by name in any order and unknown ones are ignored; a malformed
        /// value makes the Convert call throw and stops the load.
        /// </summary>
        public override void LoadParameters(XmlNode xNode)
        {
            var count = xNode.Attributes.Count;
            for (int i = 0; i < count; i++)
            {
                switch (xNode.Attributes[i].Name)
                {
                    case "TlName":
                        InImage.ToolName = xNode.Attributes[i].Value;
                        break;
                    case "RstName":
                        InImage.ResultName = xNode.Attributes[i].Value;
                        break;
                    case "InstTxt":
                        InImage.InstanceTxt = xNode.Attributes[i].Value;
                        break;
                    case "IsUseEntireImage":
                        IsUseEntireImage = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;
                    case "IsInvert":
                        IsInvert = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;
                    case "IsUseScale":
                        IsUseScale = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;
                    case "IsLight":
                        IsLight = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;
                    case "eThreshType":
                        eThreshType = (ThresholdType)Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "ThresholdIn":
                        ThresholdIn = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "fMult2D":
                        // Read as a single and widened to double, so the saved text must parse as
                        // a float.
                        fMult2D = Convert.ToSingle(xNode.Attributes[i].Value);
                        break;
                    case "iAdd2D":
                        iAdd2D = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "ClosingSize":
                        ClosingSize = Convert.ToDouble(xNode.Attributes[i].Value);
                        break;
                    case "GaussSize":
                        GaussSize = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "DetectionNumber":
                        DetectionNumber = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "OpenningWidth":
                        OpenningWidth = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "OpenningHeight":
                        OpenningHeight = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "AreaLmtUp":
                        AreaLmtUp = Convert.ToSingle(xNode.Attributes[i].Value);
                        break;
                    case "AreaLmtDn":
                        AreaLmtDn = Convert.ToSingle(xNode.Attributes[i].Value);
                        break;
                    default:
                        break;
                }
            }

            foreach (XmlNode xn in xNode.ChildNodes)
            {
                // Any child whose name starts with RoiPty is read into the ROI arrays.
                if (xn.Name.StartsWith("RoiPty"))
                {
                    ucRectRoi.LoadParameters(xn, RoiPty, RoiOffset);
                }
            }
            // The input image link and result entries are rebuilt after loading so they reflect
            // the loaded settings.
            GenToolInImage();
            InitializeResultData();
        }

        public override void InitializeAddTool()
        {
            InitializeResultData();
        }

        /// <summary>
        /// Resets the input image reference and every ROI reference that pointed to the tool named
        /// RmName.
        /// </summary>
        public override void UpdateInVarName(string RmName)
        {
            if (InImage.ToolName.Equals(RmName))
                InImage.Initialize();
            for (int i = 0; i < RoiLength; i++)
                if (RoiPty[i].ToolName.Equals(RmName))
                    RoiPty[i].Initialize();
        }
    }
}
