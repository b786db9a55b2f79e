/*
 * Finds blobs in a gray image by threshold and reports the largest inscribed circle of each blob
 * as tool results in world units. Execute drives a fixed pipeline. GenImageFromHs wraps the host
 * image into hoInImg. ProcessImage clips it to the rectangle ROI, flips it vertically and applies
 * the optional gray filters into hoRstImg. CacualInnerCircle thresholds and splits the image into
 * blobs and measures them into the Xc, Yc and rads tuples, and SelectResult filters, sorts and
 * converts those into InCircle and the result dictionary. Each step reads fields written by the
 * one before, so they must run in that order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using BelnoTor.ToolBase;
using HalconDotNet;

namespace BelnoTor.ParticularTool
{
    /// <summary>
    /// Holds one circle twice: X, Y and R stay in image pixels and drive sorting and
    /// ShowCircleInHc, while CX, CY and CR start as the same values and are converted in place by
    /// SelectResult into world units, which ToString prints.
    /// </summary>
    public class CircleBase
    {
        public float X, Y, R;
        public float CX, CY, CR;
        public CircleBase(float X, float Y, float R)
        {
            this.CX = this.X = X;
            this.CY = this.Y = Y;
            this.CR = this.R = R;
        }
        public override string ToString()
        {
            return string.Format("X = {0:F3} Y = {1:F3} R = {2:F3}", CX, CY, CR);
        }
    }

    public class dvInnerCircle : DvHsBase
    {
        /// <summary>
        /// Gray input image; it may be the very object carried by InImageKey rather than a separate
        /// image, which Release checks before disposing it.
        /// </summary>
        public HImage hoInImg;
        /// <summary>
        /// Output of ProcessImage and input to thresholding; null until ProcessImage first runs.
        /// </summary>
        public HImage hoRstImg;
        /// <summary>
        /// Connected blobs left after opening and area selection; one inscribed circle is measured
        /// per blob.
        /// </summary>
        public HRegion OutRoi;
        /// <summary>
        /// Reused for two things: the ROI rectangle built in ProcessImage, then the raw threshold
        /// region in CacualInnerCircle, which replaces it.
        /// </summary>
        public HRegion InRoi;
        public HXLD OutXld;

        private const string dataType = "byte";
        /// <summary>
        /// Xc, Yc and rads are parallel tuples with one entry per blob from InnerCircle; after
        /// CacualInnerCircle, Yc holds rows of the unflipped image.
        /// </summary>
        private HTuple Xc;
        private HTuple Yc;
        private HTuple rads;

        /// <summary>
        /// Circles that passed the radius limits, sorted by eSort; it can hold more than
        /// DetectionNumber entries, and only the first FoundNumber are published and drawn as
        /// markers.
        /// </summary>
        public List<CircleBase> InCircle;

        /// <summary>
        /// Sets the ROI type to rectangle before IniToolRoiData builds the ROI data, then loads
        /// defaults: filters start at size 3 and preprocessing is off, so a new tool keeps dark
        /// pixels at or below 120.
        /// </summary>
        public dvInnerCircle(ToolProperty tPy)
        {
            this.Name = tPy.ToolName;
            this.ToolPty = tPy;
            hoInImg = new HImage();
            OutRoi = new HRegion();
            InRoi = new HRegion();
            InCircle = new List<CircleBase>();
            OutXld = new HXLD();

            RoiEY = RoiType.Rectangle;
            IniToolRoiData();

            iAdd2D = 0;
            fMult2D = 1;
            MedianSize = 3;
            ErosionSize = 3;
            DilationSize = 3;
            OpeningSize = 3;
            ClosingSize = 3;
            OpenningCircle = 3.5;
            RadiusLmtUp = 100; ;
            ThresholdValue = 120;

            RadiusLmtDn = 10;
            AreaLmtDn = 10;
            AreaLmtUp = 9990000;

            IsLight = false;
            eColor = Color.LimeGreen;
            IsShowTxt = false;
            IsProcessEnable = false;
        }
        /// <summary>
        /// Rebuilds the result dictionary: PropertyRst.判定值 starts false, the count entry holds
        /// DetectionNumber, and the radius and center entries get fresh per-instance dictionaries
        /// of float or point values. PropertyNames[0] and [1] are the first two PropertyRst names,
        /// so reordering that enum changes which keys these lines write.
        /// </summary>
        public override void InitializeResultData()
        {
            base.ResultDataDictIni();
            base.SetResultData(PropertyNames[0], false);
            base.SetResultData(PropertyNames[1], DetectionNumber);
            InitialValue = 2;
            base.SetResultData(PropertyRst.内接圆半径.ToString(), (Dictionary<string, object>)GenInstanceDict(QuoteType.Float));
            base.SetResultData(PropertyRst.中心X.ToString(), (Dictionary<string, object>)GenInstanceDict(QuoteType.Float));
            base.SetResultData(PropertyRst.中心Y.ToString(), (Dictionary<string, object>)GenInstanceDict(QuoteType.Float));
            base.SetResultData(PropertyRst.中心XY.ToString(), (Dictionary<string, object>)GenInstanceDict(QuoteType.Point));
        }
        /// <summary>
        /// Resets the count and the per-instance entries without touching PropertyRst.判定值, falling
        /// back to a full InitializeResultData when no dictionary exists yet.
        /// </summary>
        public void SetResultDataIni()
        {
            if (ResultDataDict == null)
            {
                InitializeResultData();
                return;
            }
            base.SetResultData(PropertyRst.检测个数.ToString(), DetectionNumber);
            base.SetResultData(PropertyRst.内接圆半径.ToString(), (Dictionary<string, object>)base.GenInstanceDict(QuoteType.Float));
            base.SetResultData(PropertyRst.中心X.ToString(), (Dictionary<string, object>)base.GenInstanceDict(QuoteType.Float));
            base.SetResultData(PropertyRst.中心Y.ToString(), (Dictionary<string, object>)base.GenInstanceDict(QuoteType.Float));
            base.SetResultData(PropertyRst.中心XY.ToString(), (Dictionary<string, object>)base.GenInstanceDict(QuoteType.Point));
        }
        /// <summary>
        /// Copies the image and view names from InImageKey only when RefreshInImage reports
        /// success, so a failed refresh keeps the previous names.
        /// </summary>
        public void RefreshToolInImage()
        {
            if (RefreshInImage())
            {
                InputImage = InImageKey.ImageName;
                InputView = InImageKey.ViewName;
            }
        }
        /// <summary>
        /// Runs only the preprocessing part of the pipeline; no thresholding or results are
        /// computed, and hoRstImg holds the outcome.
        /// </summary>
        public void ShowProcessImage()
        {
            RefreshInImage();
            if (this.hsImage != null)
            {
                GenImageFromHs();
                ProcessImage();
            }
        }
        /// <summary>
        /// Display used by the parameterless AddRstMarkers; it must be assigned before that call.
        /// </summary>
        public HSDISPLAYLib.HSDisplay hsDisplay { get; set; }
        public string InputView { get; set; }
        public string InputImage { get; set; }
        public bool IsUseEntireImage { get; set; }
        public bool IsInvert { get; set; }
        public bool IsProcessEnable { get; set; }
        public bool IsScaleImage { get; set; }
        public double fMult2D { get; set; }
        public int iAdd2D { get; set; }
        public bool IsGrayOpening { get; set; }
        public bool IsGrayClosing { get; set; }
        public bool IsUseMedian { get; set; }
        public bool IsErosionRect { get; set; }
        public bool IsDilationRect { get; set; }
        public int OpeningSize { get; set; }
        public int ClosingSize { get; set; }
        public int MedianSize { get; set; }
        public int ErosionSize { get; set; }
        public int DilationSize { get; set; }
        public bool IsLight { get; set; }
        public int ThresholdValue { get; set; }
        public float RadiusLmtUp { get; set; }
        public float RadiusLmtDn { get; set; }
        public int AreaLmtUp { get; set; }
        public int AreaLmtDn { get; set; }
        public double OpenningCircle { get; set; }
        public Color eColor;
        public bool IsShowTxt;
        /// <summary>
        /// Left unset, it holds the first SortType value and sorts by center X.
        /// </summary>
        public SortType eSort;
        #region 判断结果的属性
        /// <summary>
        /// Result keys by name; their order matters because InitializeResultData indexes
        /// PropertyNames by position.
        /// </summary>
        public enum PropertyRst
        {
            判定值,
            检测个数,
            内接圆半径,
            中心X,
            中心Y,
            中心XY
        }
        public enum SortType
        {
            中心X,
            中心Y,
            半径,
        }
        public static string[] PropertyNames
        {
            get { return Enum.GetNames(typeof(PropertyRst)); }
        }
        #endregion
        #region 继承属性
        /// <summary>
        /// True only when a host image exists and its raw pixel pointer is nonzero; Execute stops
        /// early otherwise, and SelectResult scales its radius limits only in this case.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return (hsImage != null) && (hsImage.RawImagePointer != 0);
            }
        }
        private string GenText = string.Empty;
        /// <summary>
        /// Returns the comma-separated circle list from the last SelectResult, padded with zero
        /// entries up to DetectionNumber.
        /// </summary>
        public override string ShowText
        {
            get { return GenText; }
        }
        #endregion
        #region 继承方法
        /// <summary>
        /// On an invalid image it marks the tool failed and returns before timing, so EspTime stays
        /// 0 and the previous InCircle remains. The tool passes when at least one circle is
        /// published.
        /// </summary>
        public override void Execute()
        {
            EspTime = 0;
            swh.Reset();
            swh.Start();
            RefreshInImage();
            if (!IsValid)
            {
                ToolPty.ToolState = false;
                SetResultData(PropertyRst.判定值.ToString(), false);
                return;
            }
            GenImageFromHs();
            ProcessImage();
            CacualInnerCircle();
            SelectResult();
            swh.Stop();
            EspTime = swh.ElapsedMilliseconds;
            ToolPty.ToolState = FoundNumber > 0;
            SetResultData(PropertyRst.判定值.ToString(), ToolPty.ToolState);
            // Waits for pending finalizers and then forces a full collection after every run that
            // gets this far; this cost falls after EspTime is recorded and is not included in it.
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
        /// <summary>
        /// Loads the current input image before opening the dialog so the form starts with hoInImg
        /// filled; returns true only when the dialog closes with OK.
        /// </summary>
        public override bool ShowPropertyDlg(string frmText)
        {
            FrmInnerCircle fm = new FrmInnerCircle(this);
            FormText = frmText;
            RefreshInImage();
            GenImageFromHs();
            bool b = fm.ShowDialog() == System.Windows.Forms.DialogResult.OK;
            fm.Dispose();
            return b;
        }
        /// <summary>
        /// Copies every setting and the ROI data from the dvInnerCircle registered under sltName;
        /// when no such tool exists or it is another type, nothing is copied, but the input image
        /// and results are still regenerated.
        /// </summary>
        public override void DuplicateTool(string sltName)
        {
            if (toolInst.ContainsKey(sltName))
            {
                dvInnerCircle tlInstance = toolInst[sltName] as dvInnerCircle;
                if (tlInstance != null)
                {
                    InImage = tlInstance.InImage.Clone();
                    IsUseEntireImage = tlInstance.IsUseEntireImage;
                    IsInvert = tlInstance.IsInvert;

                    IsProcessEnable = tlInstance.IsProcessEnable;
                    IsGrayOpening = tlInstance.IsGrayOpening;
                    IsGrayClosing = tlInstance.IsGrayClosing;
                    IsScaleImage = tlInstance.IsScaleImage;
                    IsUseMedian = tlInstance.IsUseMedian;
                    IsErosionRect = tlInstance.IsErosionRect;
                    IsDilationRect = tlInstance.IsDilationRect;
                    OpeningSize = tlInstance.OpeningSize;
                    ClosingSize = tlInstance.ClosingSize;
                    MedianSize = tlInstance.MedianSize;
                    ErosionSize = tlInstance.ErosionSize;
                    DilationSize = tlInstance.DilationSize;
                    fMult2D = tlInstance.fMult2D;
                    iAdd2D = tlInstance.iAdd2D;

                    IsLight = tlInstance.IsLight;
                    DetectionNumber = tlInstance.DetectionNumber;
                    ThresholdValue = tlInstance.ThresholdValue;
                    OpenningCircle = tlInstance.OpenningCircle;
                    RadiusLmtDn = tlInstance.RadiusLmtDn;
                    RadiusLmtUp = tlInstance.RadiusLmtUp;
                    AreaLmtDn = tlInstance.AreaLmtDn;
                    AreaLmtUp = tlInstance.AreaLmtUp;
                    eColor = tlInstance.eColor;
                    eSort = tlInstance.eSort;
                    IsShowTxt = tlInstance.IsShowTxt;

                    // Iterates over the source tool's ROI count, so this tool's RoiPty and
                    // RoiOffset must be at least that long; each RoiPty is cloned while offsets
                    // are assigned directly.
                    for (int i = tlInstance.RoiPty.Length, j = 0; j < i; j++)
                    {
                        RoiPty[j] = tlInstance.RoiPty[j].Clone();
                        RoiOffset[j] = tlInstance.RoiOffset[j];
                    }
                    tlInstance = null;
                }
            }
            GenToolInImage();
            this.InitializeResultData();
        }

        /// <summary>
        /// Writes each setting as a string attribute whose name LoadParameters matches; the color
        /// goes out as an ARGB integer, eSort as its integer value, and the ROI data into a RoiPty
        /// child element.
        /// </summary>
        public override void SaveParameters(XmlElement xEl)
        {
            xEl.SetAttribute("TlName", InImage.ToolName);
            xEl.SetAttribute("RstName", InImage.ResultName);
            xEl.SetAttribute("InstTxt", InImage.InstanceTxt);
            xEl.SetAttribute("IsUseEntireImage", Convert.ToString(IsUseEntireImage));
            xEl.SetAttribute("IsInvert", Convert.ToString(IsInvert));
            xEl.SetAttribute("IsProcessEnable", Convert.ToString(IsProcessEnable));
            xEl.SetAttribute("IsGrayOpening", Convert.ToString(IsGrayOpening));
            xEl.SetAttribute("IsGrayClosing", Convert.ToString(IsGrayClosing));
            xEl.SetAttribute("IsScaleImage", Convert.ToString(IsScaleImage));
            xEl.SetAttribute("IsUseMedian", Convert.ToString(IsUseMedian));
            xEl.SetAttribute("IsErosionRect", Convert.ToString(IsErosionRect));
            xEl.SetAttribute("IsDilationRect", Convert.ToString(IsDilationRect));
            xEl.SetAttribute("OpeningSize", Convert.ToString(OpeningSize));
            xEl.SetAttribute("ClosingSize", Convert.ToString(ClosingSize));
            xEl.SetAttribute("MedianSize", Convert.ToString(MedianSize));
            xEl.SetAttribute("ErosionSize", Convert.ToString(ErosionSize));
            xEl.SetAttribute("DilationSize", Convert.ToString(DilationSize));
            xEl.SetAttribute("fMult2D", Convert.ToString(fMult2D));
            xEl.SetAttribute("iAdd2D", Convert.ToString(iAdd2D));

            //内接圆
            xEl.SetAttribute("IsLight", Convert.ToString(IsLight));
            xEl.SetAttribute("DetectionNumber", Convert.ToString(DetectionNumber));
            xEl.SetAttribute("ThresholdValue", Convert.ToString(ThresholdValue));
            xEl.SetAttribute("OpenningCircle", Convert.ToString(OpenningCircle));
            xEl.SetAttribute("RadiusLmtDn", Convert.ToString(RadiusLmtDn));
            xEl.SetAttribute("RadiusLmtUp", Convert.ToString(RadiusLmtUp));
            xEl.SetAttribute("AreaLmtDn", Convert.ToString(AreaLmtDn));
            xEl.SetAttribute("AreaLmtUp", Convert.ToString(AreaLmtUp));
            //ROI区域
            xEl.SetAttribute("eColor", eColor.ToArgb().ToString());
            xEl.SetAttribute("IsShowTxt", this.IsShowTxt.ToString());
            xEl.SetAttribute("eSort", ((int)this.eSort).ToString());
            XmlElement xRoi = xEl.OwnerDocument.CreateElement("RoiPty");
            xEl.AppendChild(xRoi);
            ucRectRoi.SaveParameters(xRoi, RoiPty, RoiOffset);
        }
        /// <summary>
        /// Reads attributes by name in any order; unknown names are skipped and missing ones leave
        /// the current value. Any child whose name starts with RoiPty supplies ROI data, and the
        /// input image and results are rebuilt afterwards from the loaded settings.
        /// </summary>
        public override void LoadParameters(XmlNode xNode)
        {
            for (int i = xNode.Attributes.Count, j = 0; j < i; j++)
            {
                switch (xNode.Attributes[j].Name)
                {
                    case "TlName": InImage.ToolName = xNode.Attributes[j].Value; break;
                    case "RstName": InImage.ResultName = xNode.Attributes[j].Value; break;
                    case "InstTxt": InImage.InstanceTxt = xNode.Attributes[j].Value; break;
                    case "IsUseEntireImage": IsUseEntireImage = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsProcessEnable": IsProcessEnable = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsInvert": IsInvert = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsScaleImage": IsScaleImage = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsUseMedian": IsUseMedian = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsErosionRect": IsErosionRect = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsDilationRect": IsDilationRect = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsGrayOpening": IsGrayOpening = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsGrayClosing": IsGrayClosing = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "fMult2D": fMult2D = Convert.ToSingle(xNode.Attributes[j].Value); break;
                    case "iAdd2D": iAdd2D = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "OpeningSize": OpeningSize = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "ClosingSize": ClosingSize = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "MedianSize": MedianSize = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "ErosionSize": ErosionSize = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "DilationSize": DilationSize = Convert.ToInt32(xNode.Attributes[j].Value); break;

                    case "IsLight": IsLight = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "DetectionNumber": DetectionNumber = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "ThresholdValue": ThresholdValue = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "OpenningCircle": OpenningCircle = Convert.ToSingle(xNode.Attributes[j].Value); break;
                    case "RadiusLmtUp": RadiusLmtUp = Convert.ToSingle(xNode.Attributes[j].Value); break;
                    case "RadiusLmtDn": RadiusLmtDn = Convert.ToSingle(xNode.Attributes[j].Value); break;
                    case "AreaLmtUp": AreaLmtUp = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "AreaLmtDn": AreaLmtDn = Convert.ToInt32(xNode.Attributes[j].Value); break;

                    case "eColor": eColor = Color.FromArgb(Convert.ToInt32(xNode.Attributes[j].Value)); break;
                    case "IsShowTxt": IsShowTxt = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "eSort":
                        this.eSort = (SortType)Convert.ToInt32(xNode.Attributes[j].Value);
                        break;
                }
            }
            foreach (XmlNode xNd in xNode.ChildNodes)
            {
                if (xNd.Name.StartsWith("RoiPty"))
                {
                    ucRectRoi.LoadParameters(xNd, RoiPty, RoiOffset);
                }
            }
            GenToolInImage();
            this.InitializeResultData();
        }

        /// <summary>
        /// Draws one circle marker, and optionally a label, for each published circle, keyed by
        /// index, the IC or IN prefix and the tool name, so markers of tools with different names
        /// do not collide. Returns without drawing when the argument is not an HSDisplay or there
        /// is no image.
        /// </summary>
        public override void AddRstMarkers(object oDisplay)
        {
            HSDISPLAYLib.HSDisplay hsDis = (oDisplay as HSDISPLAYLib.HSDisplay);
            if (hsDis == null) return;
            if (this.hsImage == null) return;

            string pox = "IC" + this.Name;
            string labPox = "IN" + this.Name;
            for (int counter = 0; counter < FoundNumber; counter++)
            {
                float CenterX = InCircle[counter].CX, CenterY = InCircle[counter].CY;
                // CX/CY hold world coordinates after SelectResult, so they are mapped back to
                // image pixels for the display, and the radius is divided by the mean pixel size
                // it was scaled by.
                this.WorldToImage(ref CenterX, ref CenterY);
                float Rad = InCircle[counter].CR / ((AveragePixelH + AveragePixelW) / 2);
                hsDis.AddCircularArcMarker(counter.ToString() + pox, CenterX, CenterY, Rad, 0.001f, 0, 360, true);
                hsDis.set_MarkerPenWidth(counter.ToString() + pox, HSDISPLAYLib.hsPenWidth.hsPenWidthMedium);
                hsDis.set_MarkerColor(counter.ToString() + pox, (HSDISPLAYLib.hsColor)ColorTranslator.ToOle(eColor));
                hsDis.set_MarkerGroup(counter.ToString() + pox, (short)cGroup.ROOT);

                if (IsShowTxt)
                {
                    hsDis.AddLabelMarker(counter.ToString() + labPox, CenterX, CenterY, InCircle[counter].ToString(), true);
                    hsDis.set_MarkerColor(counter.ToString() + labPox, (HSDISPLAYLib.hsColor)ColorTranslator.ToOle(Color.Blue));
                    hsDis.set_MarkerGroup(counter.ToString() + labPox, (short)cGroup.ROOT);
                }

            }
            // When the tool failed and a ROI was used, the ROI is outlined in red from RoiTool's
            // position, width and height; the angle in RoiTool[2] is not passed, so the outline is
            // unrotated.
            if ((!ToolPty.ToolState) && !IsUseEntireImage)
            {
                float rx = RoiTool[0], ry = RoiTool[1], rw = RoiTool[3], rh = RoiTool[4];
                hsDis.AddRectangleMarker(Name + "Roi", rx, ry, rw, rh, false);
                hsDis.set_MarkerColor(Name + "Roi", (HSDISPLAYLib.hsColor)ColorTranslator.ToOle(Color.Red));
                hsDis.set_MarkerGroup(Name + "Roi", (short)cGroup.ROOT);
            }
        }
        /// <summary>
        /// 不同与HSDisplay，该添加需要先移除已有的
        /// </summary>
        public void AddRstMarkers()
        {
            // Removes every marker in the ROOT group, not only this tool's, before redrawing.
            hsDisplay.RemoveMarkerGroup((short)cGroup.ROOT);
            AddRstMarkers(hsDisplay);
        }
        public override void InitializeAddTool()
        {
            InitializeResultData();
        }

        /// <summary>
        /// Returns the input image link and each ROI link that refers to the tool named RmName to
        /// their initialized state.
        /// </summary>
        public override void UpdateInVarName(string RmName)
        {
            if (InImage.ToolName.Equals(RmName)) InImage.Initialize();
            for (int i = 0; i < RoiLength; i++)
                if (RoiPty[i].ToolName.Equals(RmName)) RoiPty[i].Initialize();
        }

        /// <summary>
        /// Disposes hoInImg only when it is not the image object held by InImageKey, because
        /// GenImageFromHs may have pointed it there; hoRstImg and OutRoi are disposed when present.
        /// </summary>
        public override void Release()
        {
            this.hsImage = null;
            if (hoInImg != null && (InImageKey == null || hoInImg != InImageKey.hImage)) hoInImg.Dispose();
            if (hoRstImg != null)hoRstImg.Dispose();
            if (OutRoi != null)OutRoi.Dispose();
        }
        #endregion
        #region Private 方法
        private void ReadImage(string sFileName)
        {
            hoInImg.ReadImage(sFileName);
        }
        /// <summary>
        /// Does nothing unless CheckInImageKey holds. When the key already carries an HImage,
        /// hoInImg is pointed at that same object; otherwise an image is built from the host
        /// image's raw pixels, treating 32bpp RGB as color.
        /// </summary>
        private void GenImageFromHs()
        {
            if (CheckInImageKey)
            {
                if (this.InImageKey.hImage != null)
                {
                    hoInImg = this.InImageKey.hImage as HImage;
                    return;
                }
                GenImageFromPointer((int)this.hsImage.Width, (int)this.hsImage.Height, new IntPtr(this.hsImage.RawImagePointer), this.hsImage.Type == HSCLASSLIBRARYLib.hsImageType.hsImage32bppRgb);
            }
        }
        /// <summary>
        /// A null pointer returns early and leaves hoInImg unchanged. Color input is read as
        /// interleaved rgbx bytes and reduced to one gray channel, so later steps always work on a
        /// single-channel byte image.
        /// </summary>
        private void GenImageFromPointer(int width, int height, IntPtr pixPointer, bool IsColor)
        {
            if (pixPointer == IntPtr.Zero) return;
            if (IsColor)
            {
                hoInImg.GenImageInterleaved(pixPointer, "rgbx", width, height, -1, dataType, width, height, 0, 0, -1, 0);
                hoInImg = hoInImg.Rgb1ToGray();
                return;
            }
            hoInImg.GenImage1(dataType, width, height, pixPointer);
        }
        /// <summary>
        /// RoiTool is read as x, y, angle in degrees, width and height; HALCON takes row first, the
        /// angle negated in radians and half-lengths, so a 200 by 100 ROI at 30 degrees becomes
        /// half-lengths 100 and 50 at a phi of about -0.524.
        /// </summary>
        private void ProcessImage()
        {
            if (!IsUseEntireImage)
            {
                GetToolRoiBase();
                InRoi.GenRectangle2(RoiTool[1], RoiTool[0], -Math.PI * RoiTool[2] / 180, RoiTool[3] / 2, RoiTool[4] / 2);
                hoRstImg = hoInImg.ReduceDomain(InRoi);
            }
            else
            {
                hoRstImg = hoInImg.CopyImage();
            }
            if (IsInvert)
            {
                hoRstImg = hoRstImg.InvertImage();
            }
            // The flip changes row coordinates, which CacualInnerCircle reverses for the found
            // centers.
            hoRstImg = hoRstImg.MirrorImage("row"); //上下颠倒图像
            // When enabled, the filters run in this fixed order, each on the previous output:
            // scale, gray opening, gray closing, median, erosion, dilation. Turning off
            // IsProcessEnable skips all of them whatever their own flags say.
            if (IsProcessEnable)
            {
                if (IsScaleImage) hoRstImg = hoRstImg.ScaleImage(this.fMult2D, this.iAdd2D);
                if (IsGrayOpening) hoRstImg = hoRstImg.GrayOpeningShape(OpeningSize, OpeningSize, "rectangle");
                if (IsGrayClosing) hoRstImg = hoRstImg.GrayClosingShape(ClosingSize, ClosingSize, "rectangle");
                if (IsUseMedian) hoRstImg = hoRstImg.MedianImage("circle", MedianSize, "continued");
                if (IsErosionRect) hoRstImg = hoRstImg.GrayErosionShape(ErosionSize, ErosionSize, "rectangle");
                if (IsDilationRect) hoRstImg = hoRstImg.GrayDilationShape(DilationSize, DilationSize, "rectangle");
            }
        }
        /// <summary>
        /// Light mode keeps pixels from ThresholdValue to 255, dark mode from 0 to ThresholdValue.
        /// The region is split into blobs, opened with a circle of radius OpenningCircle so parts
        /// thinner than that circle drop away, and kept only when its area lies within the area
        /// limits. InnerCircle then gives one inscribed circle per remaining blob, in pixels.
        /// </summary>
        private void CacualInnerCircle()
        {
            Yc = new HTuple(); Xc = new HTuple(); rads = new HTuple();
            if (IsLight)
            {
                InRoi = hoRstImg.FastThreshold(ThresholdValue, 255, 0);
            }
            else InRoi = hoRstImg.FastThreshold(0, ThresholdValue, 0);

            OutRoi = InRoi.Connection();
            OutRoi = OutRoi.OpeningCircle(OpenningCircle);
            OutRoi = OutRoi.SelectShape("area", "and", AreaLmtDn, AreaLmtUp);
            OutRoi.InnerCircle(out Yc, out Xc, out rads);
            HTuple hei, wid;
            hoInImg.GetImageSize(out wid, out hei);
            // Undoes the vertical mirror: with height 480, a row of 100 in the flipped image
            // becomes 379.
            for (int i = 0; i < Yc.Length; i++)
            {
                Yc[i] = hei - 1 - Yc[i];
            }

        }
        /// <summary>
        /// Radius limits are in world units and are divided by the mean pixel size to compare them
        /// with pixel radii: with limits 10 and 100 and a unit of 0.5, only radii strictly between
        /// 20 and 200 pixels pass. Sorting uses pixel values. Every kept circle is then converted,
        /// but only the first DetectionNumber are published, and empty slots get zeros, so each
        /// index below DetectionNumber is always written.
        /// </summary>
        private void SelectResult()
        {
            InCircle.Clear(); GenText = string.Empty;
            float hmlt = RadiusLmtDn, hmut = RadiusLmtUp;
            float unit = (AveragePixelH + AveragePixelW) / 2;
            if (IsValid)
            {
                hmlt /= unit; hmut /= unit;
            }
            int i;
            for (i = 0; i < rads.Length; i++)
            {
                if (rads[i].F > hmlt && rads[i].F < hmut)
                    InCircle.Add(new CircleBase(Xc[i].F, Yc[i].F, rads[i].F));
            }
            switch (eSort)
            {
                case SortType.中心X:
                default:
                    // Sorts in ascending order; an eSort value outside the enum also lands here
                    // and sorts by X.
                    InCircle.Sort(delegate(CircleBase A, CircleBase B) { return A.X.CompareTo(B.X); });
                    break;
                case SortType.中心Y:
                    InCircle.Sort(delegate(CircleBase A, CircleBase B) { return A.Y.CompareTo(B.Y); });
                    break;
                case SortType.半径:
                    InCircle.Sort(delegate(CircleBase A, CircleBase B) { return A.R.CompareTo(B.R); });
                    break;
            }

            // With DetectionNumber 3 and five circles kept, FoundNumber is 3; with one kept, it is
            // 1 and two zero slots follow.
            FoundNumber = Math.Min(DetectionNumber, InCircle.Count);
            for (int j = 0; j < InCircle.Count; j++)
            {
                // Converted in place, so from here on CX, CY and CR are world values while X, Y
                // and R stay in pixels.
                ImageToWorld(ref InCircle[j].CX, ref InCircle[j].CY);
                InCircle[j].CR *= unit;
            }
            for (i = 0; i < FoundNumber; i++)
            {
                GenText += InCircle[i].ToString() + ",";
                SetResultData(PropertyRst.中心X.ToString(), i, InCircle[i].CX);
                SetResultData(PropertyRst.中心Y.ToString(), i, InCircle[i].CY);
                SetResultData(PropertyRst.内接圆半径.ToString(), i, InCircle[i].CR);
                SetResultData(PropertyRst.中心XY.ToString(), i, new PointF2(InCircle[i].CX, InCircle[i].CY));
            }
            for (i = FoundNumber; i < DetectionNumber; i++)
            {
                GenText += " X = 0 Y = 0 R = 0,";
                SetResultData(PropertyRst.中心X.ToString(), i, 0f);
                SetResultData(PropertyRst.中心Y.ToString(), i, 0f);
                SetResultData(PropertyRst.内接圆半径.ToString(), i, 0f);
                SetResultData(PropertyRst.中心XY.ToString(), i, new PointF2(0, 0));
            }
        }
        /// <summary>
        /// Builds one region from the stored pixel circles, taking the image height minus the
        /// stored Y as the row. The first circle is added unconditionally, and with no circles an
        /// empty region is returned.
        /// </summary>
        public HRegion ShowCircleInHc()
        {
            HRegion R;
            HTuple hei, wid;
            double cdy = 0;
            hoInImg.GetImageSize(out wid, out hei);
            if (InCircle.Count > 0)
            {
                cdy = hei - InCircle[0].Y;
                R = new HRegion(cdy, InCircle[0].X, InCircle[0].R);
                for (int i = 1; i < InCircle.Count; i++)
                {
                    // SelectResult kept only circles within the limits; the world-unit radius is
                    // checked against the same world-unit limits.
                    if (InCircle[i].CR > RadiusLmtDn && InCircle[i].CR < RadiusLmtUp)
                    {
                        cdy = hei - InCircle[i].Y;
                        R = R.Union2(new HRegion(cdy, InCircle[i].X, InCircle[i].R));
                    }
                }
            }
            else R = new HRegion();
            return R;
        }
        #endregion
    }
    
}
