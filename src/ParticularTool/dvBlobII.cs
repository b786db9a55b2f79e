/*
 * Finds bright or dark blobs in a grayscale image, inside a rectangle or ring ROI or the whole
 * image, and reports the largest ones with area, centre and circularity, plus a pass or fail
 * state. Execute drives a run: it gets the input image, CacualDefectRegion cuts the ROI, flips the
 * image top to bottom, runs the optional gray filters in ProcessImage, then thresholds, filters
 * and measures the blobs. SelectResult then sorts the blobs by area, converts them to world units
 * and publishes them. The per-run tuples and SpDefect are shared state, so AddRstMarkers shows
 * only what the last Execute left. Settings pass between instances through DuplicateTool and are
 * stored and restored through SaveParameters and LoadParameters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using HalconDotNet;
using HSCLASSLIBRARYLib;
using HSDISPLAYLib;
using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    public class dvBlobII : DvHsBase
    {
        /// <summary>
        /// Grayscale input of the current run. It may be the very image held by InImageKey, which
        /// is why Release does not dispose it in that case.
        /// </summary>
        public HImage hoInImg;
        /// <summary>
        /// Working image that gets thresholded: the ROI-reduced, row-mirrored and optionally
        /// filtered copy. Execute disposes it after each run unless the property dialog is open.
        /// </summary>
        public HImage hoRstImg;
        /// <summary>
        /// Connected blobs left after thresholding, selection and opening. They stay in the
        /// row-mirrored coordinates of hoRstImg.
        /// </summary>
        public HRegion OutRoi;
        public HRegion InRoi;
        public HXLD OutXld;

        /// <summary>
        /// Pixel type for images built from the raw pointer: one byte per channel.
        /// </summary>
        private const string dataType = "byte";
        /// <summary>
        /// Parallel per-blob tuples filled by CacualDefectRegion; one index means one blob in all
        /// four. areas.Length is the total blob count that Execute compares with TolerCount.
        /// </summary>
        private HTuple Xc, Yc, areas, rounds;
        private HTuple hx, hy;
        /// <summary>
        /// One entry per blob. After SelectResult the entries are sorted by R in descending order
        /// and hold world units; the first FoundNumber entries are the reported ones.
        /// </summary>
        public List<PointF4> SpDefect;
        public Color eColor;
        public bool IsShowTxt;
        public bool IsStateInverse;
        /// <summary>
        /// Size passed to the rectangle markers. The markers drawn without status colour use half
        /// of it, so 10 gives 5.
        /// </summary>
        public int MarkSize;
        /// <summary>
        /// Circularity bounds for SelectShape, both inclusive. The defaults 0 and 1 keep every
        /// blob.
        /// </summary>
        public double MinRound, MaxRound;
        /// <summary>
        /// Blob-count limit for the pass state. With IsStateInverse off, a run passes when at most
        /// TolerCount blobs are found, so 0 means any blob fails.
        /// </summary>
        public int TolerCount;
        /// <summary>
        /// True only while the modal dialog of ShowPropertyDlg is up. Execute then keeps hoRstImg
        /// alive.
        /// </summary>
        private bool IsOpenForm;
        public HSImage OutImage { get; set; }

        public HSDisplay hsDisplay { get; set; }

        public string InputView { get; set; }

        public string InputImage { get; set; }

        public bool IsUseEntireImage { get; set; }

        public bool IsInvert { get; set; }

        public bool IsProcessEnable { get; set; }

        public bool IsFillup { get; set; }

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

        public bool IsFastThre { get; set; }

        public int FastThresh { get; set; }

        /// <summary>
        /// True takes pixels from ThresholdRst to 255 as blobs, and false takes pixels from 0 to
        /// ThresholdRst. Both bounds are inclusive.
        /// </summary>
        public bool IsLightRst { get; set; }

        public int ThresholdRst { get; set; }

        /// <summary>
        /// Together with AreaLmtDn, the inclusive area range in pixels for SelectShape. It is
        /// tested before the opening; the defaults are 10 to 1000.
        /// </summary>
        public float AreaLmtUp { get; set; }

        public float AreaLmtDn { get; set; }

        /// <summary>
        /// Radius of the circular opening applied to each blob after selection.
        /// </summary>
        public double OpenningCircle { get; set; }

        public bool IsShowCircle { get; set; }        

        /// <summary>
        /// Comma-separated text of the reported blobs, each entry followed by a comma, so two blobs
        /// give "a,b,". ShowText returns it.
        /// </summary>
        private string GenText = string.Empty;
        
        /// <summary>
        /// RoiEY is set to Rectangle before IniToolRoiData, so the ROI data is built for a
        /// rectangle. LoadParameters relies on this and rebuilds the ROI data only for other types.
        /// </summary>
        public dvBlobII(ToolProperty tPy)
        {
            this.Name = tPy.ToolName;
            this.ToolPty = tPy;
            hoInImg = new HImage();
            OutRoi = new HRegion();
            InRoi = new HRegion();
            SpDefect = new List<PointF4>();
            OutXld = new HXLD();
            RoiEY = RoiType.Rectangle;
            base.IniToolRoiData();
            OpenningCircle = 2.5;
            AreaLmtUp = 1000;
            ThresholdRst = 120;
            AreaLmtDn = 10;
            IsLightRst = true;
            IsShowTxt = false;
            IsShowCircle = false;
            eColor = Color.OrangeRed;
            MarkSize = 10;
            OpeningSize = 1; ClosingSize = 1;
            MedianSize = 1; ErosionSize = 1; DilationSize = 1;
            FastThresh = 80;
            fMult2D = 1; MinRound = 0; MaxRound = 1;
            TolerCount = 0;
        }


        /// <summary>
        /// PropertyNames[0] and PropertyNames[1] are the first two enum members: the keys for the
        /// pass state and the found count. Reordering PropertyRst changes these keys. The count
        /// starts at DetectionNumber and the total area at 0 until SelectResult writes them.
        /// </summary>
        public override void InitializeResultData()
        {
            base.ResultDataDictIni();
            OutImageKey = new ImageKey(Name);
            OutImageKey.oImage = OutImage;
            
            SetResultData(PropertyNames[0], false);
            SetResultData(PropertyNames[1], DetectionNumber);

           
            InitialValue = 2;
            SetResultData(PropertyRst.缺陷面积.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心X.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心Y.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心XY.ToString(), GenInstanceDict(QuoteType.Point));
            SetResultData(PropertyRst.缺陷圆度.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.总面积.ToString(), 0.0f);
        }

        /// <summary>
        /// The input names are copied only when RefreshInImage reports success; otherwise they keep
        /// their old values.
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
        /// If CheckInImageKey is false, or the pixel pointer is zero, hoInImg keeps the image of
        /// the previous run.
        /// </summary>
        private void GenImageFromHs()
        {
            if (CheckInImageKey)
            {
                if (InImageKey.hImage != null)
                {
                    hoInImg = InImageKey.hImage as HImage;
                }
                else
                {
                    // Only 32-bit RGB counts as colour. Every other type is read as one byte per
                    // pixel.
                    GenImageFromPointer((int)hsImage.Width, (int)hsImage.Height, new IntPtr(hsImage.RawImagePointer), hsImage.Type == hsImageType.hsImage32bppRgb);
                }
            }
        }

        private void GenImageFromPointer(int width, int height, IntPtr pixPointer, bool IsColor)
        {
            if (pixPointer == IntPtr.Zero) return;
            if (IsColor)
            {
                // "rgbx" reads four bytes per pixel and ignores the fourth. The colour image is
                // then reduced to one gray channel, so later steps always see a single channel.
                hoInImg.GenImageInterleaved(pixPointer, "rgbx", width, height, -1, dataType, width, height, 0, 0, -1, 0);
                hoInImg = hoInImg.Rgb1ToGray();
            }
            else
            {
                hoInImg.GenImage1(dataType, width, height, pixPointer);
            }
        }

        /// <summary>
        /// Filters run in a fixed order, each on the result of the one before: opening, closing,
        /// median, erosion, dilation, scaling, then fast threshold. None runs unless
        /// IsProcessEnable is set, whatever the single flags say.
        /// </summary>
        private void ProcessImage()
        {
            if (IsProcessEnable)
            {
                if (IsGrayOpening)
                {
                    hoRstImg = hoRstImg.GrayOpeningShape(OpeningSize, OpeningSize, "rectangle");
                }
                if (IsGrayClosing)
                {
                    hoRstImg = hoRstImg.GrayClosingShape(ClosingSize, ClosingSize, "rectangle");
                }
                if (IsUseMedian)
                {
                    // The size is forced odd and at least 3: 1 gives 3, 4 gives 5, 6 gives 7; the
                    // median runs over a square of that side.
                    int sz = MedianSize + (MedianSize + 1) % 2;
                    if (sz < 3) sz = 3;
                    hoRstImg = hoRstImg.MedianRect(sz, sz);
                }
                if (IsErosionRect)
                {
                    hoRstImg = hoRstImg.GrayErosionShape(ErosionSize, ErosionSize, "rectangle");
                }
                if (IsDilationRect)
                {
                    hoRstImg = hoRstImg.GrayDilationShape(DilationSize, DilationSize, "rectangle");
                }
                if (IsScaleImage)
                {
                    // Each gray value becomes g * fMult2D + iAdd2D, clipped to 0..255 for byte
                    // images. With 2 and -50, a value of 100 becomes 150.
                    hoRstImg = hoRstImg.ScaleImage(fMult2D, iAdd2D);
                }
                if (IsFastThre)
                {
                    // Pixels from 0 to FastThresh become the region, with a minimum size of 2, and
                    // are drawn as 0 on a 255 background, inside the ROI the image had. The later
                    // threshold therefore sees a pure binary image, and ThresholdRst only chooses
                    // between the two levels.
                    HRegion hoOutRoi = hoRstImg.FastThreshold(0, FastThresh, 2);
                    HTuple iHeight, iWidth;
                    hoRstImg.GetImageSize(out iHeight, out iWidth);
                    hoRstImg = hoOutRoi.RegionToBin(0, 255, iHeight, iWidth).ReduceDomain(hoRstImg.GetDomain());
                }
            }
        }

        /// <summary>
        /// The tuples are reset first, so a run with no blobs leaves them empty rather than stale.
        /// Returns whether any blob was found; Execute does not use the value.
        /// </summary>
        public bool CacualDefectRegion()
        {
            Yc = new HTuple(); Xc = new HTuple();
            areas = new HTuple();
            rounds = new HTuple();
            InRoi = new HRegion(1.0, 1.0, 1.0);
            if (IsUseEntireImage)
            {
                // A separate copy, so the Dispose in Execute never frees hoInImg.
                hoRstImg = hoInImg.CopyImage();
            }
            else
            {
                GetToolRoiBase();
                if (RoiEY == RoiType.Ring)
                {
                    // RoiTool[2] is the centre angle and RoiTool[4] the sweep, both in degrees.
                    // The sign is flipped and the sector spans half the sweep on either side:
                    // centre 30 and sweep 90 give -75 and 15 degrees, about -1.309 and 0.262 rad.
                    double siang = (-RoiTool[2] - RoiTool[4] / 2) * Math.PI / 180.0;
                    double eend = (-RoiTool[2] + RoiTool[4] / 2) * Math.PI / 180.0;
                    if (RoiTool[4] == 360.0f)
                    {
                        // Centre is row RoiTool[1] and column RoiTool[0], and RoiTool[5] is the
                        // ring width. Radius 100 and width 20 give an outer radius of 110 and an
                        // inner radius of 90.
                        InRoi.GenCircle(RoiTool[1], RoiTool[0], RoiTool[3] + RoiTool[5] / 2);
                        // The inner part is cut out only when its radius is positive. A width of
                        // at least twice the radius leaves a full disc.
                        if (RoiTool[3] > RoiTool[5] / 2)
                        {
                            HRegion hoOutRoi = new HRegion();
                            hoOutRoi.GenCircle(RoiTool[1], RoiTool[0], RoiTool[3] - RoiTool[5] / 2);
                            InRoi = InRoi.Difference(hoOutRoi);
                        }
                    }
                    else
                    {
                        // With zero sweep both angles equal the negated centre angle in radians,
                        // and they are not wrapped into 0..2π.
                        if (RoiTool[4] == 0)
                        {
                            siang = eend;
                        }
                        else
                        {
                            // Negative angles are moved into 0..2π: -1.309 becomes 4.974 while
                            // 0.262 stays, so the start angle can be larger than the end angle.
                            if (siang < 0) siang += 2 * Math.PI;
                            if (eend < 0) eend += 2 * Math.PI;
                        }
                        InRoi.GenCircleSector(RoiTool[1], RoiTool[0], RoiTool[3] + RoiTool[5] / 2, siang, eend);
                        if (RoiTool[3] > RoiTool[5] / 2)
                        {
                            HRegion hoOutRoi = new HRegion();
                            hoOutRoi.GenCircleSector(RoiTool[1], RoiTool[0], RoiTool[3] - RoiTool[5] / 2, siang, eend);
                            InRoi = InRoi.Difference(hoOutRoi);
                        }
                    }
                    hoRstImg = hoInImg.ReduceDomain(InRoi);
                }
                else
                {
                    // Rotated rectangle centred at row RoiTool[1], column RoiTool[0]. RoiTool[3]
                    // and RoiTool[4] are full side lengths and are halved here, so 200 by 100
                    // gives half-lengths of 100 and 50.
                    InRoi.GenRectangle2(RoiTool[1], RoiTool[0], -Math.PI * RoiTool[2] / 180.0, RoiTool[3] / 2, RoiTool[4] / 2);
                    hoRstImg = hoInImg.ReduceDomain(InRoi);
                }
            }
            // Inversion comes before the mirror and the filters, so IsLightRst and ThresholdRst
            // act on the inverted gray values.
            if (IsInvert) hoRstImg = hoRstImg.InvertImage();
            // From here to the measurements, work is done on the image flipped top to bottom. Only
            // row values change, and they are mapped back further down.
            hoRstImg = hoRstImg.MirrorImage("row");
            ProcessImage();
            if (IsLightRst)
            {
                // Minimum size 0, so single pixels count before Connection.
                OutRoi = hoRstImg.FastThreshold(ThresholdRst, 255, 0);
            }
            else
            {
                OutRoi = hoRstImg.FastThreshold(0, ThresholdRst, 0);
            }
            // Splits the threshold result into one region per connected blob; every later step
            // then works blob by blob.
            OutRoi = OutRoi.Connection();
            if (IsFillup) OutRoi = OutRoi.FillUp();
            // Circularity and area are both tested before the opening, so the areas measured after
            // it can fall below AreaLmtDn.
            OutRoi = OutRoi.SelectShape("circularity", "and", MinRound, MaxRound);
            OutRoi = OutRoi.SelectShape("area", "and", AreaLmtDn, AreaLmtUp);            
            OutRoi = OutRoi.OpeningCircle(OpenningCircle);
            // Area, centre row and centre column are measured after the opening, with rows still
            // mirrored.
            areas = OutRoi.AreaCenter(out Yc, out Xc);
            rounds = OutRoi.Circularity();
            // hx/hy are a second copy of the centers, kept apart from Xc/Yc; SelectResult sorts
            // and converts SpDefect in place, and AddRstMarkers maps its centres back to image
            // coordinates.
            OutRoi.AreaCenter(out hy, out hx);
            HTuple iHeight, iWidth;
            hoInImg.GetImageSize(out iHeight, out iWidth);
            InRoi = InRoi.MirrorRegion("row", iWidth);
            for (int x = 0; x < Yc.Length; ++x)
            {
                // Yc holds row values from AreaCenter. GetImageSize gives the width first, so
                // iWidth holds the image height: with an 800 high image, a mirrored row of 100
                // becomes 699.
                Yc[x] = iWidth - 1 - Yc[x];
            }
            for (int x = 0; x < hy.Length; ++x)
            {
                hy[x] = iWidth - 1 - hy[x];
            }
            return hy.Length > 0;
        }

        /// <summary>
        /// Needs CacualDefectRegion to have run in the same pass, because it reads areas, Xc, Yc
        /// and rounds by one shared index.
        /// </summary>
        private void SelectResult()
        {
            //SpDefect中面积与圆度是图像坐标系中的值
            SpDefect.Clear();
            GenText = string.Empty;
            //排序
            for (int x = 0; x < areas.Length; ++x)
            {
                SpDefect.Add(new PointF4(Xc[x].F, Yc[x].F, areas[x].F, rounds[x].F));//中心x,yu，面积，圆度
            }
            // The largest R, the pixel area, comes first, so DetectionNumber keeps the biggest
            // blobs. With 5 blobs and DetectionNumber 3, FoundNumber is 3 and the two smallest
            // blobs are not reported.
            SpDefect.Sort((A, B) => B.R.CompareTo(A.R));
            FoundNumber = Math.Min(DetectionNumber, SpDefect.Count);
            SetResultData(PropertyNames[1], FoundNumber);
            // A pixel's area is its height times its width.
            float fRoundValue = AveragePixelH * AveragePixelW;
            for (int x = 0; x < SpDefect.Count; ++x)
            {
                PointF4 A = SpDefect[x];
                // This conversion runs on every blob, not just the reported ones, so every entry of
                // SpDefect holds world coordinates.
                ImageToWorld(ref A.X, ref A.Y);
                // Only R is scaled; Z, the circularity, has no unit. For example, 40 pixels at
                // 0.05 by 0.05 give 0.1.
                A.R *= fRoundValue;
                SpDefect[x] = A;
            }

            float fRst = 0f;

            // Per-index results and the total area cover only the first FoundNumber blobs. The
            // other blobs still count in areas.Length for the pass state.
            for (int x = 0; x < FoundNumber; ++x)
            {
                GenText = GenText + SpDefect[x].ToString() + ",";
                SetResultData(PropertyRst.中心X.ToString(), x, SpDefect[x].X);
                SetResultData(PropertyRst.中心Y.ToString(), x, SpDefect[x].Y);
                SetResultData(PropertyRst.缺陷面积.ToString(), x, SpDefect[x].R);
                SetResultData(PropertyRst.中心XY.ToString(), x, new PointF2(SpDefect[x].X, SpDefect[x].Y));
                SetResultData(PropertyRst.缺陷圆度.ToString(), x, SpDefect[x].Z);
                fRst += SpDefect[x].R;
            }
            SetResultData(PropertyRst.总面积.ToString(), fRst);
        }

        /// <summary>
        /// Reads SpDefect, FoundNumber and hy as the last Execute left them. With no display or no
        /// image it draws nothing.
        /// </summary>
        public override void AddRstMarkers(object oDisplay)
        {
            HSDisplay hsDisplay = (HSDisplay)oDisplay;
            if (hsDisplay == null) return;
            if (hsImage == null) return;
            if (IsShowTxt)
            {
                // Text mode clears IsShowCircle permanently, so a later SaveParameters stores it
                // as false.
                if (IsShowCircle) IsShowCircle = false;
            }
            string Mk = string.Empty;
            if (hy != null && hy.Length > 0)
            {
                if (IsShowTxt || IsShowCircle)
                {
                    // Marker colour follows the last pass state: lime green on pass, red on fail.
                    hsColor md = ToolPty.ToolState ? (hsColor)ColorTranslator.ToOle(Color.LimeGreen) : (hsColor)ColorTranslator.ToOle(Color.Red);
                    for (int x = 0; x < FoundNumber; ++x)
                    {
                        // The name is the tool name, "P", the instance index and the blob index,
                        // e.g. B1P03 for instance 0, blob 3.
                        Mk = Name + "P" + InstIdx.ToString() + x.ToString();
                        // SpDefect holds the reported blobs, largest first, in world coordinates.
                        float mx = SpDefect[x].X, my = SpDefect[x].Y;
                        WorldToImage(ref mx, ref my);
                        if (IsShowTxt)
                        {
                            hsDisplay.AddPointMarker(Mk, mx, my, false);
                        }
                        else
                        {
                            hsDisplay.AddRectangleMarker(Mk, mx, my, MarkSize, MarkSize, false);
                        }
                        hsDisplay.set_MarkerColor(Mk, md);
                        hsDisplay.set_MarkerGroup(Mk, 6);
                    }
                }
                else
                {
                    for (int x = 0; x < FoundNumber; ++x)
                    {
                        Mk = x.ToString() + "IR" + InstIdx.ToString();
                        // SpDefect is in world coordinates: the centre is mapped back to the image.
                        float mx = SpDefect[x].X, my = SpDefect[x].Y;
                        WorldToImage(ref mx, ref my);
                        hsDisplay.AddRectangleMarker(Mk, mx, my, MarkSize / 2, MarkSize / 2, false);
                        hsDisplay.set_MarkerPenWidth(Mk, hsPenWidth.hsPenWidthFour);
                        hsDisplay.set_MarkerColor(Mk, (hsColor)ColorTranslator.ToOle(eColor));
                        hsDisplay.set_MarkerGroup(Mk, 6);
                    }
                }
            }
            else
            {
                // With no blobs found, only the ROI is drawn, and only when IsShowRoi is set and
                // an ROI is in use.
                Mk = Name + "R" + InstIdx.ToString();
                if (IsShowRoi && !IsUseEntireImage)
                {
                    float row1 = RoiTool[0], col1 = RoiTool[1];
                    float row2 = RoiTool[3], col2 = RoiTool[4];
                    hsDisplay.AddRectangleMarker(Mk, row1, col1, row2, col2, false);
                    // 0xFF is red as an OLE colour, which keeps red in the low byte.
                    hsDisplay.set_MarkerColor(Mk, (hsColor)0xFF);
                    hsDisplay.set_MarkerGroup(Mk, 6);
                }
            }
        }

        /// <summary>
        /// hoInImg is disposed only when it is not the image owned by InImageKey, which
        /// GenImageFromHs may have taken over directly.
        /// </summary>
        public override void Release()
        {
            hsImage = null;
            if (hoInImg != null && (InImageKey == null || hoInImg != InImageKey.hImage)) hoInImg.Dispose();
            if (hoRstImg != null) hoRstImg.Dispose();
            if (InRoi != null) InRoi.Dispose();
            if (OutRoi != null) OutRoi.Dispose();
        }

        #region 属性
        /// <summary>
        /// Names of the PropertyRst members in declaration order, used as result keys; indices 0
        /// and 1 depend on that order.
        /// </summary>
        public static string[] PropertyNames
        {
            get { return Enum.GetNames(typeof(PropertyRst)); }
        }

        public enum PropertyRst
        {
            判定值,
            缺陷个数,
            缺陷面积,
            中心X,
            中心Y,
            中心XY,
            缺陷圆度,
            处理后图像,
            总面积,
        }

        public enum SortType
        {

            面积 = 0,
            圆度,
            X,
            Y,
        }

        /// <summary>
        /// Text of the reported blobs from the last SelectResult.
        /// </summary>
        public override string ShowText { get { return GenText; } }

        /// <summary>
        /// The run order matters: the input image, then the regions, then the results, then the
        /// pass state.
        /// </summary>
        public override void Execute()
        {
            EspTime = 0;
            swh.Reset(); swh.Start();
            // The return value is not used here; the hsImage check below decides whether the run
            // goes on.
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
            // While the dialog is open, hoRstImg is kept for it; otherwise it is freed at the end
            // of every run.
            if (!IsOpenForm)
            {
                if (hoRstImg != null) hoRstImg.Dispose();
            }
            swh.Stop();
            EspTime = swh.ElapsedMilliseconds;
            // Counts all blobs left after filtering, not FoundNumber. With TolerCount 2 and 3
            // blobs the run fails; with IsStateInverse set, the same run passes.
            ToolPty.ToolState = IsStateInverse ? areas.Length > TolerCount : areas.Length <= TolerCount;
            SetResultData(PropertyRst.判定值.ToString(), ToolPty.ToolState);
        }

        /// <summary>
        /// IsOpenForm is set only for the time the modal dialog is shown.
        /// </summary>
        public override bool ShowPropertyDlg(string frmText)
        {
            FrmBlobII frm = new FrmBlobII(this);
            FormText = frmText;
            RefreshInImage();

            IsOpenForm = true;
            bool sRst = frm.ShowDialog() == DialogResult.OK;
            IsOpenForm = false;
            frm.Dispose();
            return sRst;
        }

        /// <summary>
        /// Copies every setting from the named tool when it is a dvBlobII. Otherwise only the input
        /// image and the result slots are rebuilt.
        /// </summary>
        public override void DuplicateTool(string sltName)
        {
            if (toolInst.ContainsKey(sltName))
            {
                dvBlobII dvT = toolInst[sltName] as dvBlobII;
                if (dvT != null)
                {
                    InImage = dvT.InImage.Clone();
                    // IniToolRoiData runs after RoiEY is copied and before RoiPty is filled, so
                    // the ROI arrays match the copied type.
                    RoiEY = dvT.RoiEY; IniToolRoiData();
                    IsUseEntireImage = dvT.IsUseEntireImage;
                    DetectionNumber = dvT.DetectionNumber;
                    IsInvert = dvT.IsInvert;
                    IsProcessEnable = dvT.IsProcessEnable;
                    IsGrayOpening = dvT.IsGrayOpening;
                    IsGrayClosing = dvT.IsGrayClosing; IsFastThre = dvT.IsFastThre; FastThresh = dvT.FastThresh;
                    IsScaleImage = dvT.IsScaleImage;
                    IsUseMedian = dvT.IsUseMedian;
                    IsErosionRect = dvT.IsErosionRect;
                    IsDilationRect = dvT.IsDilationRect;
                    OpeningSize = dvT.OpeningSize;
                    ClosingSize = dvT.ClosingSize;
                    MedianSize = dvT.MedianSize;
                    ErosionSize = dvT.ErosionSize;
                    DilationSize = dvT.DilationSize;
                    fMult2D = dvT.fMult2D;
                    iAdd2D = dvT.iAdd2D;

                    eColor = dvT.eColor;
                    DetectionNumber = dvT.DetectionNumber;
                    ThresholdRst = dvT.ThresholdRst;
                    OpenningCircle = dvT.OpenningCircle;
                    AreaLmtDn = dvT.AreaLmtDn; AreaLmtUp = dvT.AreaLmtUp;
                    IsFillup = dvT.IsFillup;
                    IsShowTxt = dvT.IsShowTxt;
                    IsShowRoi = dvT.IsShowRoi;
                    IsLightRst = dvT.IsLightRst;
                    IsShowCircle = dvT.IsShowCircle;
                    IsStateInverse = dvT.IsStateInverse;
                    MarkSize = dvT.MarkSize;
                    TolerCount = dvT.TolerCount;
                    MaxRound = dvT.MaxRound;
                    MinRound = dvT.MinRound;
                    // Each ROI entry is cloned, so the two tools do not share entries. The loop
                    // runs over the length of the source tool's array.
                    for (int i = dvT.RoiPty.Length, j = 0; j < i; ++j)
                    {
                        RoiPty[j] = dvT.RoiPty[j].Clone();
                        RoiOffset[j] = dvT.RoiOffset[j];
                    }
                }
                dvT = null;
            }
            GenToolInImage();
            InitializeResultData();
        }

        /// <summary>
        /// Each setting becomes one attribute of xEl and the ROI data goes into a child RoiPty
        /// element. LoadParameters reads the same names back.
        /// </summary>
        public override void SaveParameters(XmlElement xEl)
        {
            xEl.SetAttribute("TlName", InImage.ToolName);
            xEl.SetAttribute("RstName", InImage.ResultName);
            xEl.SetAttribute("InstTxt", InImage.InstanceTxt);
            xEl.SetAttribute("RoiType", Convert.ToInt32(RoiEY).ToString());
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
            xEl.SetAttribute("IsFastThre", Convert.ToString(IsFastThre));
            xEl.SetAttribute("FastThresh", Convert.ToString(FastThresh));
            xEl.SetAttribute("fMult2D", Convert.ToString(fMult2D));
            xEl.SetAttribute("iAdd2D", Convert.ToString(iAdd2D));

            // Stored as an ARGB integer, which Color.FromArgb in LoadParameters turns back into
            // the same colour.
            xEl.SetAttribute("eColor", eColor.ToArgb().ToString());
            xEl.SetAttribute("DetectionNumber", Convert.ToString(DetectionNumber));
            xEl.SetAttribute("ThresholdRst", Convert.ToString(ThresholdRst));
            xEl.SetAttribute("OpenningCircle", Convert.ToString(OpenningCircle));

            xEl.SetAttribute("AreaLmtDn", Convert.ToString(AreaLmtDn));
            xEl.SetAttribute("AreaLmtUp", Convert.ToString(AreaLmtUp));
            xEl.SetAttribute("IsShowTxt", IsShowTxt.ToString());
            xEl.SetAttribute("IsShowRoi", IsShowRoi.ToString());
            xEl.SetAttribute("IsLightRst", IsLightRst.ToString());
            xEl.SetAttribute("IsShowCircle", IsShowCircle.ToString());
            xEl.SetAttribute("IsFillup", IsFillup.ToString());
            xEl.SetAttribute("IsStateInverse", IsStateInverse.ToString());
            xEl.SetAttribute("MarkSize", MarkSize.ToString());


            xEl.SetAttribute("TolerCount", TolerCount.ToString());
            xEl.SetAttribute("MaxRound", Convert.ToString(MaxRound));
            xEl.SetAttribute("MinRound", Convert.ToString(MinRound));
            XmlElement k = xEl.OwnerDocument.CreateElement("RoiPty");
            xEl.AppendChild(k);
            ucRectRoi.SaveParameters(k, RoiPty, RoiOffset);
        }

        /// <summary>
        /// RoiType is read before all other attributes because the ROI arrays must be rebuilt for
        /// that type before the RoiPty child is loaded into them. The constructor has already built
        /// them for Rectangle.
        /// </summary>
        public override void LoadParameters(XmlNode xNode)
        {
            if (xNode.Attributes["RoiType"] != null)
            {
                RoiEY = (RoiType)Convert.ToInt32(xNode.Attributes["RoiType"].Value);
            }
            if (RoiEY != RoiType.Rectangle)
            {
                IniToolRoiData();
            }
            // Attributes may come in any order. Unknown names are ignored, and a missing attribute
            // leaves the current value, such as a constructor default.
            for (int i = xNode.Attributes.Count, j = 0; j < i; ++j)
            {
                switch (xNode.Attributes[j].Name)
                {
                    case "TlName":
                        InImage.ToolName = xNode.Attributes[j].Value; break;
                    case "RstName":
                        InImage.ResultName = xNode.Attributes[j].Value; break;
                    case "InstTxt":
                        InImage.InstanceTxt = xNode.Attributes[j].Value; break;
                    case "IsUseEntireImage":
                        IsUseEntireImage = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsProcessEnable":
                        IsProcessEnable = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsInvert":
                        IsInvert = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsScaleImage":
                        IsScaleImage = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsUseMedian":
                        IsUseMedian = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsErosionRect":
                        IsErosionRect = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsDilationRect":
                        IsDilationRect = Convert.ToBoolean(xNode.Attributes[j].Value); break;                        
                    case "IsGrayOpening":
                        IsGrayOpening = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsGrayClosing":
                        IsGrayClosing = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsFillup":
                        IsFillup = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "fMult2D":
                        fMult2D = Convert.ToSingle(xNode.Attributes[j].Value); break;
                    case "iAdd2D":
                        iAdd2D = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "OpeningSize":
                        OpeningSize = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "ClosingSize":
                        ClosingSize = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "MedianSize":
                        MedianSize = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "ErosionSize":
                        ErosionSize = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "DilationSize":
                        DilationSize = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "IsFastThre":
                        IsFastThre = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "DetectionNumber":
                        DetectionNumber = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "FastThresh":
                        FastThresh = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "IsLightRst":
                        IsLightRst = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "ThresholdRst":
                        ThresholdRst = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "OpenningCircle":
                        OpenningCircle = Convert.ToSingle(xNode.Attributes[j].Value); break;
                    case "AreaLmtUp":
                        AreaLmtUp = Convert.ToSingle(xNode.Attributes[j].Value); break;
                    case "AreaLmtDn":
                        AreaLmtDn = Convert.ToSingle(xNode.Attributes[j].Value); break;
                    case "eColor":
                        eColor = Color.FromArgb(Convert.ToInt32(xNode.Attributes[j].Value)); break;
                    case "IsShowTxt":
                        IsShowTxt = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsShowCircle":
                        IsShowCircle = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsShowRoi":
                        IsShowRoi = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "IsStateInverse":
                        IsStateInverse = Convert.ToBoolean(xNode.Attributes[j].Value); break;
                    case "MarkSize":
                        MarkSize = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "TolerCount":
                        TolerCount = Convert.ToInt32(xNode.Attributes[j].Value); break;
                    case "MaxRound":
                        MaxRound = Convert.ToDouble(xNode.Attributes[j].Value); break;
                    case "MinRound":
                        MinRound = Convert.ToDouble(xNode.Attributes[j].Value); break;
                }
            }
            foreach (XmlNode j in xNode.ChildNodes)
            {
                if (j.Name.StartsWith("RoiPty"))
                {
                    ucRectRoi.LoadParameters(j, RoiPty, RoiOffset);
                }
            }
            // The input image and result slots are rebuilt only after all settings are in place,
            // since InitializeResultData uses DetectionNumber.
            GenToolInImage();
            InitializeResultData();
        }

        /// <summary>
        /// A newly added tool only needs its result slots; its settings are the constructor
        /// defaults.
        /// </summary>
        public override void InitializeAddTool()
        {
            InitializeResultData();
        }

        /// <summary>
        /// Any input whose ToolName equals RmName is reset through Initialize: the input image and
        /// every ROI entry up to RoiLength.
        /// </summary>
        public override void UpdateInVarName(string RmName)
        {
            if (InImage.ToolName.Equals(RmName)) InImage.Initialize();   
            for (int j = 0; j < RoiLength; ++j)
            {
                if (RoiPty[j].ToolName.Equals(RmName))
                {
                    RoiPty[j].Initialize();
                }
            }
        }

        #endregion


    }
}
