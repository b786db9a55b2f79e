/*
 * Fits one straight edge line inside a rotated rectangular ROI with a HALCON metrology model and
 * publishes its end points, midpoint, angle, score, straightness and largest deviation. Execute
 * drives the path: RefreshInImage, a validity check, GenImageFromHs to build hoInImg, CacualLine
 * to mirror, crop, preprocess and measure, and SelectResult to convert to world units and write
 * result data. CacualLine and SelectResult share state through fields: LineParam, score, DistLine
 * and DistPnt are written by the first and read by the second, so SelectResult must run after
 * CacualLine. Tool ROI Y runs upward, so rows are mirrored on the way in and flipped back on the
 * way out. Settings persist through SaveParameters and LoadParameters, which must use matching
 * attribute names.
 */
using HSDISPLAYLib;
using HalconDotNet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BelnoTor.ToolBase;
namespace BelnoTor.ParticularTool
{
    public class dvLineII : DvHnBase
    {
        /// <summary>
        /// Each member name becomes a result key through ToString. PropertyNames lists the names in
        /// declaration order, so index 0 is 判定值. Moving or renaming a member changes the key that
        /// InitializeResultData sets through PropertyNames[0], and it also changes the keys under
        /// which results are stored.
        /// </summary>
        public enum PropertyRst
        {
            判定值,
            检测个数,
            起点X,
            起点Y,
            末端X,
            末端Y,
            中点X,
            中点Y,
            角度,
            起点XY,
            末端XY,
            中点XY,
            得分,
            直线度,
            最大偏离,
            偏离点XY,
            偏离点X,
            偏离点Y,
        }
        public static String[] PropertyNames
        {
            get
            {
                // Computed on every access, so each caller gets a new array.
                return Enum.GetNames(typeof(PropertyRst));
            }
        }
        public HSDisplay hsDisplay { get; set; }
        /// <summary>
        /// Source image for the fit. It is either the hImage shared from InImageKey or one built
        /// from the raw pointer, and Release disposes it only in the second case.
        /// </summary>
        public HImage hoInImg;
        /// <summary>
        /// Mirrored, cropped and preprocessed copy that the metrology model is applied to. Its
        /// coordinates are those of the crop, not of the full image.
        /// </summary>
        public HImage hoRstImg;
        /// <summary>
        /// Contours of the measure regions, read before the model is applied.
        /// </summary>
        public HXLDCont OutRoi;
        /// <summary>
        /// The rotated ROI rectangle. It starts in mirrored full-image coordinates and is then
        /// moved into crop coordinates.
        /// </summary>
        public HRegion InRoi;
        public HXLD OutXld;
        /// <summary>
        /// Contour of the fitted line in crop coordinates, at 1.5 pixel resolution.
        /// </summary>
        public HXLDCont OutRst;
        /// <summary>
        /// Cross markers at the edge points the fit used, in crop coordinates.
        /// </summary>
        public HXLDCont UsedEdges;
        /// <summary>
        /// These receive spare channels from the colour split, and Release disposes them.
        /// </summary>
        public HImage hoRed, hoGreen, hoBlue;
        /// <summary>
        /// Created once in the constructor and cleared of objects at the start of each CacualLine,
        /// so each run holds a single line object.
        /// </summary>
        private HMetrologyModel MgyLine;
        public String InputView { get; set; }

        public String InputImage { get; set; }

        public bool IsUseEntireImage { get; set; }

        public bool IsInvert { get; set; }

        public bool IsProcessEnable { get; set; }

        public bool IsScaleImage { get; set; }

        public Double fMult2D { get; set; }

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

        public int ThresholdValue { get; set; }

        public Single SampWidth { get; set; }

        public Single MgyScore { get; set; }

        public int SampleNum { get; set; }

        public int DistThreshold { get; set; }

        public bool IsByDistance { get; set; }

        public Single SampleDist { get; set; }

        public bool IsExtendLine;
        public MTransition eMTransition { get; set; }

        public MToGrayType eGrayType { get; set; }
        /// <summary>
        /// Signed distances, in crop pixels, from each used edge point to the fitted line. Each
        /// CacualLine rebuilds the list.
        /// </summary>
        private List<double> DistLine = new List<double>();
        /// <summary>
        /// Pixel type for images built from the raw pointer: 8 bits per channel.
        /// </summary>
        const string dataType = "byte";
        private String GenText = string.Empty;
        public Color eColor;
        /// <summary>
        /// Line ends as row1, column1, row2, column2. After CacualLine the rows hold Y in the
        /// tool's upward frame, not HALCON rows.
        /// </summary>
        private HTuple LineParam;
        /// <summary>
        /// Fit scores; SelectResult reads only the first.
        /// </summary>
        private HTuple score;
        /// <summary>
        /// Holds one line after SelectResult, which is a default line when the fit failed.
        /// </summary>
        public List<LineBase> InLine;
        /// <summary>
        /// Edge point with the largest signed distance. It is in tool pixels until SelectResult
        /// converts it to world units.
        /// </summary>
        private PointF2 DistPnt;
        /// <summary>
        /// True when the source is 32-bit RGB. It is set only when an image is refreshed or built
        /// from the pointer.
        /// </summary>
        internal Boolean HnIsColor { get; private set; }

        public bool IsValid
        {
            get
            {
                // Execute fails the tool unless a display image exists and its raw pointer is
                // non-zero.
                return hsImage != null && hsImage.RawImagePointer != (int)IntPtr.Zero;
            }
        }

        /// <summary>
        /// Sets defaults that LoadParameters or DuplicateTool may later overwrite: 3-pixel
        /// morphology masks, 30 measures, edge threshold 120, minimum score 0.3, fast threshold
        /// 150, and identity scaling (multiply 1, add 0).
        /// </summary>
        public dvLineII(ToolProperty tPy)
        {
            Name = tPy.ToolName;
            ToolPty = tPy;
            hoInImg = new HImage();
            OutRoi = new HXLDCont();
            InRoi = new HRegion();
            InLine = new List<LineBase>();
            OutXld = new HXLD();
            hoRed = new HImage();
            hoGreen = new HImage();
            hoBlue = new HImage();
            RoiEY = RoiType.Rectangle;
            IniToolRoiData();
            iAdd2D = 0;
            fMult2D = 1;
            MedianSize = 3;
            ErosionSize = 3;
            DilationSize = 3;
            OpeningSize = 3;
            ClosingSize = 3;
            SampleNum = 30;
            SampWidth = 3;
            ThresholdValue = 120;
            MgyScore = 0.3f;
            DistThreshold = 4;
            eMTransition = MTransition.all;
            eGrayType = MToGrayType.GrayScale;
            IsProcessEnable = false;
            eColor = Color.LimeGreen;
            MgyLine = new HMetrologyModel();
            FastThresh = 150;
            SampleDist = 10f;
        }

        /// <summary>
        /// Resets the result dictionary to: not passed, zero found, every coordinate invalid. It
        /// also forces DetectionNumber to 1. Because LoadParameters and DuplicateTool call it last,
        /// a loaded or copied DetectionNumber does not survive them.
        /// </summary>
        public override void InitializeResultData()
        {
            ResultDataDictIni();
            DetectionNumber = 1;
            SetResultData(PropertyNames[0], false);
            SetResultData(PropertyRst.检测个数.ToString(), 0);
            SetResultDataIni();
        }

        /// <summary>
        /// Puts every measurement key back to its invalid marker, with score and straightness at 0.
        /// SelectResult calls it when no line was fitted, so numbers from the previous run do not
        /// remain.
        /// </summary>
        public void SetResultDataIni()
        {
            SetResultData(PropertyRst.起点X.ToString(), InvalidValue);
            SetResultData(PropertyRst.起点Y.ToString(), InvalidValue);
            SetResultData(PropertyRst.末端X.ToString(), InvalidValue);
            SetResultData(PropertyRst.末端Y.ToString(), InvalidValue);
            SetResultData(PropertyRst.中点X.ToString(), InvalidValue);
            SetResultData(PropertyRst.中点Y.ToString(), InvalidValue);
            SetResultData(PropertyRst.角度.ToString(), InvalidValue);
            SetResultData(PropertyRst.得分.ToString(), 0f);
            SetResultData(PropertyRst.直线度.ToString(), 0f);
            SetResultData(PropertyRst.最大偏离.ToString(), InvalidValue);
            SetResultData(PropertyRst.偏离点X.ToString(), InvalidValue);
            SetResultData(PropertyRst.偏离点Y.ToString(), InvalidValue);
            SetResultData(PropertyRst.偏离点XY.ToString(), InvalidF2);
            SetResultData(PropertyRst.起点XY.ToString(), InvalidF2);
            SetResultData(PropertyRst.末端XY.ToString(), InvalidF2);
            SetResultData(PropertyRst.中点XY.ToString(), InvalidF2);
        }

        /// <summary>
        /// The names and the colour flag change only when RefreshInImage reports success; otherwise
        /// they keep their previous values.
        /// </summary>
        public void RefreshToolInImage()
        {
            if (RefreshInImage())
            {
                InputImage = InImageKey.ImageName;
                InputView = InImageKey.ViewName;
                // Only the 32-bit RGB display type counts as colour.
                HnIsColor = hsImage.Type == HSCLASSLIBRARYLib.hsImageType.hsImage32bppRgb;
            }
        }

        /// <summary>
        /// Rebuilds hoInImg and reruns the fit without SelectResult. hoRstImg, OutRoi, UsedEdges
        /// and OutRst change, but InLine and the result data keep the values of the last Execute.
        /// </summary>
        public void ShowProcessImage()
        {
            RefreshInImage();
            if (hsImage != null)
            {
                GenImageFromHs();
                CacualLine();
            }
        }
        /// <summary>
        /// Loads a file straight into hoInImg, bypassing the display image; the next GenImageFromHs
        /// may replace it.
        /// </summary>
        private void ReadImage(string sFileName)
        {
            hoInImg.ReadImage(sFileName);
        }

        /// <summary>
        /// When CheckInImageKey holds, an image already attached to InImageKey is used directly as
        /// the same object; otherwise one is built from the display image's raw pixels. When
        /// CheckInImageKey fails, hoInImg keeps whatever it held before.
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
                    HnIsColor = hsImage.Type == HSCLASSLIBRARYLib.hsImageType.hsImage32bppRgb;
                    GenImageFromPointer((int)hsImage.Width, (int)hsImage.Height, new IntPtr(hsImage.RawImagePointer), HnIsColor);
                }
            }
        }

        /// <summary>
        /// A null pointer leaves hoInImg unchanged. Colour data is read as 4 bytes per pixel in
        /// bgrx order, giving three channels, which are then reduced according to eGrayType; a
        /// value not listed keeps all three channels. Grey data is read as one byte per pixel.
        /// </summary>
        private void GenImageFromPointer(int width, int height, IntPtr pixPointer, bool IsColor)
        {
            if (pixPointer == IntPtr.Zero)
            {
                return;
            }
            if (IsColor)
            {
                hoInImg.GenImageInterleaved(pixPointer, "bgrx", width, height, -1,
                    dataType, width, height, 0, 0, -1, 0);
                switch (eGrayType)
                {
                    default:
                        break;

                    // GrayScale merges the three channels into one intensity image; the colour
                    // cases take channels out with Decompose calls.
                    case MToGrayType.GrayScale:
                        hoInImg = hoInImg.Rgb1ToGray();
                        break;

                    case MToGrayType.Red:
                        hoInImg = hoInImg.Decompose2(out hoGreen);
                        break;

                    case MToGrayType.Green:
                        hoInImg.Decompose3(out hoInImg, out hoBlue);
                        break;

                    case MToGrayType.Blue:
                        hoInImg.Decompose3(out hoGreen, out hoInImg);
                        break;
                }
            }
            else
            {
                hoInImg.GenImage1(dataType, width, height, pixPointer);
            }
        }

        /// <summary>
        /// Runs on hoRstImg after CacualLine has mirrored and cropped it, so every filter sees only
        /// the ROI. Inversion applies even when IsProcessEnable is false. The other steps need
        /// IsProcessEnable and run in this fixed order, each on the previous result; for example,
        /// an opening always comes before a median.
        /// </summary>
        private void ProcessImage()
        {
            if (IsInvert)
            {
                hoRstImg = hoRstImg.InvertImage();
            }
            if (IsProcessEnable)
            {
                if (IsGrayOpening)
                {
                    // Sizes are the mask's width and height in pixels, so the default 3 gives a 3
                    // by 3 rectangle.
                    hoRstImg = hoRstImg.GrayOpeningShape((double)OpeningSize, (double)OpeningSize, "rectangle");
                }
                if (IsGrayClosing)
                {
                    hoRstImg = hoRstImg.GrayClosingShape((double)ClosingSize, (double)ClosingSize, "rectangle");
                }
                if (IsUseMedian)
                {
                    // The mask is a square of odd side, so 3 stays 3 and 4 or 6 become 5 or 7.
                    hoRstImg = hoRstImg.MedianImage("square", MedianSize / 2, "continued");
                }
                if (IsErosionRect)
                {
                    hoRstImg = hoRstImg.GrayErosionShape((double)ErosionSize, (double)ErosionSize, "rectangle");
                }
                if (IsDilationRect)
                {
                    hoRstImg = hoRstImg.GrayDilationShape((double)DilationSize, (double)DilationSize, "rectangle");
                }
                if (IsScaleImage)
                {
                    // Each grey value g becomes g * fMult2D + iAdd2D. With 2 and -50, a value of
                    // 100 becomes 150; the defaults 1 and 0 leave the image unchanged.
                    hoRstImg = hoRstImg.ScaleImage(fMult2D, (double)iAdd2D);
                }
                if (IsFastThre)
                {
                    // Selects pixels with grey values from 0 to FastThresh, ignoring pieces
                    // smaller than 2 pixels.
                    HRegion TR = hoRstImg.FastThreshold(0.0, (double)FastThresh, 2);
                    HTuple width;
                    HTuple height;
                    hoRstImg.GetImageSize(out width, out height);
                    // Converts the region to a binary image of the same size: selected pixels
                    // become 255 and all others 0. With FastThresh 150, a pixel of 100 turns white
                    // and one of 200 turns black, so dark features become bright.
                    hoRstImg = TR.RegionToBin(0, 255, (int)width, (int)height);
                }

            }
        }

        /// <summary>
        /// Builds the ROI, crops and preprocesses the image, places a measure line along the ROI's
        /// width, applies the metrology model and converts the fit back to the tool frame. Results
        /// go to fields rather than a return value. LineParam, DistLine and UsedEdges are reset
        /// first, so a failure before the fit result is read leaves LineParam empty and
        /// SelectResult reports no line. Any exception is written to the console and swallowed.
        /// </summary>
        private void CacualLine()
        {
            LineParam = new HTuple();
            DistLine = new List<double>();
            UsedEdges = new HXLDCont();

            HTuple InstaceRow = null;
            HTuple msPattern = null;
            HTuple msMask = null;
            HTuple msRow1 = null;
            HTuple msCol1 = null;
            HTuple msRow2 = null;
            HTuple msCol2 = null;
            try
            {
                // Both matrices are later built with the same angle at each end, so they are pure
                // translations and inverses of each other. The first maps crop pixels to the full
                // mirrored image; the second maps the other way.
                HHomMat2D HomMat2DTranslate = new HHomMat2D();
                HHomMat2D HomMat2DTranslate2 = new HHomMat2D();
                double RoiY = 0;
                double RoiX = 0;
                double RoiA = 0;
                double RoiW;
                double RoiH;

                HTuple width, height;
                hoInImg.GetImageSize(out width, out height);
                // The ROI is taken for the whole image too, so RoiTool is never left unset.
                GetToolRoiBase();
                // RoiTool holds centre X, centre Y, angle in degrees, width and height. Width and
                // height are halved because the rectangle is built from half lengths.
                if (!IsUseEntireImage)
                {
                    // Tool ROI coordinates run Y upward from the image bottom, while HALCON rows
                    // run downward. The ROI centre row is therefore height - 1 - Y, which matches
                    // the image mirrored by rows below.
                    RoiY = height.D - 1 - RoiTool[1];
                    RoiX = RoiTool[0];
                    RoiA = Math.PI * RoiTool[2] / 180;
                    RoiW = RoiTool[3] * 0.5f;
                    RoiH = RoiTool[4] * 0.5f;
                }
                else
                {
                    // For the whole image the rectangle is centred and unrotated. For 640 by 480
                    // the centre is row 239.5, column 319.5, with half lengths 320 and 240.
                    RoiY = (height.D - 1) * 0.5f;
                    RoiX = (width.D - 1) * 0.5f;
                    RoiA = 0.0;
                    RoiW = width.D * 0.5f;
                    RoiH = height.D * 0.5f;
                }
                InRoi.GenRectangle2(RoiY, RoiX, RoiA, RoiW, RoiH);

                // The image is mirrored first so that InRoi, already in mirrored rows, lines up
                // with the pixels. ReduceDomain then limits the image to the rotated rectangle,
                // and CropDomain cuts it to that rectangle's bounding box.
                hoRstImg = hoInImg.MirrorImage("row");
                hoRstImg = hoRstImg.ReduceDomain(InRoi);
                hoRstImg = hoRstImg.CropDomain();

                HTuple width2, height2;
                HalconDotNet.HOperatorSet.GetImageSize(hoRstImg, out width2, out height2);
                // For example, a crop of 101 by 41 pixels has its centre at (20, 50). The first
                // matrix moves (20, 50) to (RoiY, RoiX), and the second moves it back.
                HomMat2DTranslate.VectorAngleToRigid((height2 - 1) * 0.5, (width2 - 1) * 0.5, RoiA, RoiY, RoiX, RoiA);
                HomMat2DTranslate2.VectorAngleToRigid(RoiY, RoiX, RoiA, (height2 - 1) * 0.5, (width2 - 1) * 0.5, RoiA);
                // From here on, InRoi describes the ROI in crop coordinates.
                InRoi = InRoi.AffineTransRegion(HomMat2DTranslate2, "false");

                ProcessImage();
                // Half length of each measure region across the line is one less than half the ROI
                // height, so a 100-pixel-high ROI gives 49.
                float msMuBefor = (float)(RoiH - 1);
                // These values are passed in order as the measure half width (SampWidth), the
                // smoothing sigma (3) and the edge amplitude threshold (ThresholdValue).
                msPattern = (HTuple)(float)SampWidth;
                msMask = (HTuple)3;
                msRow2 = (HTuple)ThresholdValue;
                double CX3, CY3;
                // ROI centre in crop coordinates.
                HomMat2DTranslate2.AffineTransPixel(RoiY, RoiX, out CY3, out CX3);
                // The nominal line runs through the centre along the ROI's width. It starts at
                // column CX3 - RoiW and ends at CX3 + RoiW, both at row CY3, and the two calls
                // below rotate both ends about the centre by -deg(RoiA). With RoiW 50 and CX3 50,
                // the unrotated ends lie at columns 0 and 100.
                float lR10 = (float)CY3;
                float lC1 = (float)CY3;
                float lR21 = (float)(CX3 - RoiW);
                float lC2 = (float)(CX3 + RoiW);
                DvTsBase.TransformRotated(lR21, lR10, CX3, CY3, -deg(RoiA), ref lR21, ref lR10);
                DvTsBase.TransformRotated(lC2, lC1, CX3, CY3, -deg(RoiA), ref lC2, ref lC1);
                MgyLine.ClearMetrologyObject("all");
                // The arguments are start row, start column, end row and end column. So lR10 and
                // lC1 are rows and lR21 and lC2 are columns, whatever their names suggest.
                InstaceRow = MgyLine.AddMetrologyObjectLineMeasure((HTuple)(double)lR10, (HTuple)(double)lR21, (HTuple)(double)lC1, (HTuple)(double)lC2,
                    msMuBefor, msPattern, msMask, msRow2, new HTuple(), new HTuple());
                MgyLine.SetMetrologyObjectParam(InstaceRow, "num_instances", DetectionNumber);
                // Samples are placed either every SampleDist pixels along the line or as a fixed
                // count of SampleNum; only one of the two is set. Edge points farther than
                // DistThreshold pixels from the fitted line are treated as outliers.
                if (IsByDistance)
                {
                    MgyLine.SetMetrologyObjectParam(InstaceRow, "measure_distance", (HTuple)(double)SampleDist);
                }
                else
                {
                    MgyLine.SetMetrologyObjectParam(InstaceRow, "num_measures", SampleNum);
                }
                MgyLine.SetMetrologyObjectParam(InstaceRow, "distance_threshold", DistThreshold);
                // The fitted line may extend beyond the measure regions. Each region keeps only
                // its first edge of the selected polarity.
                MgyLine.SetMetrologyObjectParam(InstaceRow, new HTuple("instances_outside_measure_regions"), new HTuple("true"));
                MgyLine.SetMetrologyObjectParam(InstaceRow, new HTuple("measure_transition"), new HTuple(eMTransition.ToString()));
                MgyLine.SetMetrologyObjectParam(InstaceRow, new HTuple("measure_select"), new HTuple("first"));
                // Read before min_score and ApplyMetrologyModel, since the regions depend only on
                // the placed object.
                OutRoi = MgyLine.GetMetrologyObjectMeasures("all", "all", out msRow1, out msCol1);
                // A fit scoring below MgyScore is rejected, which leaves LineParam empty.
                MgyLine.SetMetrologyObjectParam(InstaceRow, new HTuple("min_score"), (HTuple)(double)MgyScore);
                MgyLine.ApplyMetrologyModel(hoRstImg);

                // Rows and columns of the edge points the fit actually used, so outliers are not
                // part of DistLine.
                msRow2 = MgyLine.GetMetrologyObjectResult((HTuple)"all", (HTuple)"all", (HTuple)"used_edges", (HTuple)"row");
                msCol2 = MgyLine.GetMetrologyObjectResult((HTuple)"all", (HTuple)"all", (HTuple)"used_edges", (HTuple)"column");
                UsedEdges.GenCrossContourXld(msRow2, msCol2, (HTuple)10, (Double)new HTuple(45).TupleRad());
                OutRst = MgyLine.GetMetrologyObjectResultContour((HTuple)"all", (HTuple)"all", 1.5);
                // For a line, all_param gives row1, column1, row2, column2 per instance; only the
                // first four values are used below.
                LineParam = MgyLine.GetMetrologyObjectResult(InstaceRow, "all", "result_type", "all_param");
                score = MgyLine.GetMetrologyObjectResult(InstaceRow, "all", "result_type", "score");
                if (LineParam.Length > 0)
                {
                    // calc distant
                    for (int j = 0; j < msRow2.Length; j++)
                    {
                        // Distances are taken in crop pixels before LineParam is translated, which
                        // gives the same result because a translation keeps distances. Both the
                        // point and the line ends are passed with the column as x and the row as
                        // y.
                        DistLine.Add(Distance(msCol2[j].F, msRow2[j].F, LineParam[1].F, LineParam[0].F, LineParam[3].F, LineParam[2].F));
                    }
                    // This is the index of the largest signed distance, not of the largest
                    // magnitude. DistPnt is therefore the farthest point on the positive side of
                    // the line.
                    int idx = DistLine.IndexOf(DistLine.Max());

                    double TagR1 = (double)LineParam[(0)];
                    double TagR2 = (double)LineParam[(2)];
                    double TagC1, TagC2;
                    HomMat2DTranslate.AffineTransPixel((double)LineParam[(0)], (double)LineParam[(1)], out TagR1, out TagC1);
                    HomMat2DTranslate.AffineTransPixel((double)LineParam[(2)], (double)LineParam[(3)], out TagR2, out TagC2);
                    // Rows are mapped back to the full mirrored image and then flipped with height
                    // - 1 - row, which returns Y to the tool's upward frame. X is the column
                    // unchanged.
                    LineParam[(0)] = (HTupleElements)(height - 1 - TagR1);
                    LineParam[(1)] = (HTupleElements)TagC1;
                    LineParam[(2)] = (HTupleElements)(height - 1 - TagR2);
                    LineParam[(3)] = (HTupleElements)TagC2;
                    double TagX, TagY;
                    // The deviation point goes through the same translation and row flip as the
                    // line ends.
                    HomMat2DTranslate.AffineTransPixel((double)msRow2[idx].F, (double)msCol2[idx].F, out TagY, out TagX);
                    DistPnt = new PointF2((float)TagX, height[0].F - 1 - (float)TagY);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Returns the signed perpendicular distance from (fX1, fY1) to the infinite line through
        /// the two given points, writing the line y = m x + c as m x - y + c = 0. For example, ends
        /// (0,0) and (10,10) give m 1 and c 0, so point (2,0) gives 2 / sqrt(2) ≈ 1.414 and point
        /// (0,2) gives -1.414. The sign depends on the point's side, not on the order of the ends.
        /// A line with an x difference under 1e-7 returns the horizontal offset fX1 - fLX1.
        /// </summary>
        private Single Distance(Single fX1, Single fY1, Single fLX1, Single fLY1, Single fLX2, Single fLY2)
        {
            Double dSlope = (fLX2 - fLX1);
            if (Math.Abs(dSlope) < 0.0000001)
            {
                return ((Single)(fX1 - fLX1));
            }
            dSlope = (fLY2 - fLY1) / dSlope;
            Double b = -1;
            Double iConstant = fLY1 - dSlope * fLX1;
            return ((Single)((dSlope * (Double)fX1 + b * (Double)fY1 + iConstant) / Math.Sqrt(dSlope * dSlope + b * b)));
        }

        /// <summary>
        /// Turns the fields left by CacualLine into InLine, GenText and the result data, converting
        /// pixels to world units through ImageToWorld. It builds one InLine entry and sets
        /// FoundNumber to 1 or 0. On failure the conversions still run on the default line, but
        /// SetResultDataIni then replaces every published value.
        /// </summary>
        private void SelectResult()
        {
            InLine.Clear();
            GenText = string.Empty;
            int i = 0;
            bool hasLine = LineParam.Length > 0;
            // 9999 only marks the no-line case. These values are never published, because the else
            // branch below resets every key.
            float fmax = 9999;
            float fmin = 9999;
            if (hasLine)
            {
                // Passed as column, flipped row, column, flipped row, then the first score.
                InLine.Add(new LineBase(LineParam[1].F, LineParam[0].F, LineParam[3].F, LineParam[2].F, score[0].F));
                fmax = (float)DistLine.Max();
                fmin = (float)DistLine.Min();
            }
            else
            {
                InLine.Add(new LineBase());
                DistPnt = new PointF2();
            }
            FoundNumber = hasLine ? 1 : 0;
            SetResultData(PropertyRst.检测个数.ToString(), FoundNumber);

            {
                ImageToWorld(ref InLine[i].CX1, ref InLine[i].CY1);
                ImageToWorld(ref InLine[i].CX2, ref InLine[i].CY2);
                ImageToWorld(ref DistPnt.X, ref DistPnt.Y);
                // The largest and smallest signed distances are converted from pixels with the
                // mean pixel size, as the circle tools convert radii. For example, fmax 2 and fmin
                // -1.5 at 0.01 give straightness 0.02 - (-0.015) = 0.035, and the largest
                // deviation is max(|0.02|, |-0.015|) = 0.02.
                float unit = (AveragePixelH + AveragePixelW) / 2;
                fmax *= unit;
                fmin *= unit;
                float distance = (float)Math.Max(Math.Abs(fmax), Math.Abs(fmin));
                // Extends or trims the line so that its ends lie on the ROI's left and right
                // edges. The corners are built unrotated around the ROI centre and then rotated by
                // RoiTool[2]; R1 and B1 form the left edge, B2 and R2 the right edge. For example,
                // centre (100,50), width 80, height 40 and angle 0 give edges at x = 60 and x =
                // 140, so a line from (70,50) to (130,52) becomes one from about (60,49.7) to
                // (140,52.3).
                if (IsExtendLine)
                {
                    Single fRoiRx1 = RoiTool[0] - RoiTool[3] * 0.5f;
                    Single fRoiRy1 = RoiTool[1] + RoiTool[4] * 0.5f;
                    Single fRoiBx1 = RoiTool[0] - RoiTool[3] * 0.5f;
                    Single fRoiBy1 = RoiTool[1] - RoiTool[4] * 0.5f;
                    Single fRoiBx2 = RoiTool[0] + RoiTool[3] * 0.5f;
                    Single fRoiBy2 = RoiTool[1] + RoiTool[4] * 0.5f;
                    Single fRoiRx2 = RoiTool[0] + RoiTool[3] * 0.5f;
                    Single fRoiRy2 = RoiTool[1] - RoiTool[4] * 0.5f;
                    Single fLX1 = InLine[i].CX1;
                    Single fLY1 = InLine[i].CY1;
                    Single fLX2 = InLine[i].CX2;
                    Single fLY2 = InLine[i].CY2;
                    DvTsBase.TransformRotated(fRoiRx1, fRoiRy1, RoiTool[0], RoiTool[1], RoiTool[2], ref fRoiRx1, ref fRoiRy1);
                    DvTsBase.TransformRotated(fRoiBx1, fRoiBy1, RoiTool[0], RoiTool[1], RoiTool[2], ref fRoiBx1, ref fRoiBy1);
                    DvTsBase.TransformRotated(fRoiBx2, fRoiBy2, RoiTool[0], RoiTool[1], RoiTool[2], ref fRoiBx2, ref fRoiBy2);
                    DvTsBase.TransformRotated(fRoiRx2, fRoiRy2, RoiTool[0], RoiTool[1], RoiTool[2], ref fRoiRx2, ref fRoiRy2);
                    // The corners are in image pixels and the line ends in world units.
                    ImageToWorld(ref fRoiRx1, ref fRoiRy1);
                    ImageToWorld(ref fRoiBx1, ref fRoiBy1);
                    ImageToWorld(ref fRoiBx2, ref fRoiBy2);
                    ImageToWorld(ref fRoiRx2, ref fRoiRy2);
                    // The start comes from the left edge and the end from the right edge, so the
                    // start lies on the left edge whichever way the fit ran.
                    DvTsBase.TwoLineIntersecte(fRoiRx1, fRoiRy1, fRoiBx1, fRoiBy1, fLX1, fLY1, fLX2, fLY2,
                                                     ref InLine[i].CX1, ref InLine[i].CY1);
                    DvTsBase.TwoLineIntersecte(fRoiBx2, fRoiBy2, fRoiRx2, fRoiRy2, fLX1, fLY1, fLX2, fLY2,
                                                    ref InLine[i].CX2, ref InLine[i].CY2);
                }
                // GenText holds the line's text followed by a comma, or the failure message below;
                // ShowText returns it.
                GenText += InLine[i].ToString() + ",";
                // output 
                if (hasLine)
                {
                    SetResultData(PropertyRst.起点X.ToString(), InLine[i].CX1);
                    SetResultData(PropertyRst.起点Y.ToString(), InLine[i].CY1);
                    SetResultData(PropertyRst.末端X.ToString(), InLine[i].CX2);
                    SetResultData(PropertyRst.末端Y.ToString(), InLine[i].CY2);
                    // The midpoint is averaged in world units after any extension, so it is the
                    // centre of the reported ends.
                    var fx = (InLine[i].CX1 + InLine[i].CX2) / 2;
                    var fy = (InLine[i].CY1 + InLine[i].CY2) / 2;
                    SetResultData(PropertyRst.中点X.ToString(), fx);
                    SetResultData(PropertyRst.中点Y.ToString(), fy);
                    SetResultData(PropertyRst.角度.ToString(), InLine[i].A);
                    SetResultData(PropertyRst.起点XY.ToString(), new PointF2(InLine[i].CX1, InLine[i].CY1));
                    SetResultData(PropertyRst.末端XY.ToString(), new PointF2(InLine[i].CX2, InLine[i].CY2));
                    SetResultData(PropertyRst.中点XY.ToString(), new PointF2(fx, fy));
                    SetResultData(PropertyRst.得分.ToString(), InLine[i].score);
                    // Straightness is the spread between the largest and smallest signed
                    // deviations, in world units.
                    SetResultData(PropertyRst.直线度.ToString(), fmax - fmin);
                    SetResultData(PropertyRst.最大偏离.ToString(), distance);
                    SetResultData(PropertyRst.偏离点XY.ToString(), DistPnt);
                    SetResultData(PropertyRst.偏离点X.ToString(), DistPnt.X);
                    SetResultData(PropertyRst.偏离点Y.ToString(), DistPnt.Y);
                }
                else
                {
                    GenText = " 拟合线失败，结果无效";
                    SetResultDataIni();
                }
            }
        }

        public void AddRstMarkers()
        {
            // Clears the Fond marker group on hsDisplay before redrawing into it.
            hsDisplay.RemoveMarkerGroup((short)GroupType.Fond);
            AddRstMarkers(hsDisplay);
        }

        /// <summary>
        /// Draws nothing without a display or an image. Line ends are stored in world units and
        /// converted with WorldToImage before drawing. Marker names are the index followed by "IL"
        /// and the tool name. The red ROI rectangle appears only when the tool failed and a custom
        /// ROI is in use, and it is drawn straight from RoiTool.
        /// </summary>
        public override void AddRstMarkers(Object oDisplay)
        {
            HSDisplay hsd = (HSDisplay)oDisplay;
            if (hsd == null)
            {
                return;
            }
            if (hsImage == null)
            {
                return;
            }
            string strI = "IL" + Name;
            for (int i = 0; i < FoundNumber; i++)
            {
                float CX = InLine[i].CX1;
                float CY = InLine[i].CY1;
                float EX = InLine[i].CX2;
                float EY = InLine[i].CY2;
                WorldToImage(ref CX, ref CY);
                WorldToImage(ref EX, ref EY);
                hsd.AddLineMarker(i + strI, CX, CY, EX, EY, true);
                hsd.set_MarkerPenWidth(i + strI, hsPenWidth.hsPenWidthMedium);
                hsd.set_MarkerAnchorStyle(i + strI, hsMarkerAnchorStyle.hsMarkerAnchorStyleLine);
                hsd.set_MarkerColor(i + strI, (hsColor)ColorTranslator.ToOle(eColor));
                hsd.set_MarkerGroup(i + strI, (short)GroupType.Fond);
            }
            if (!ToolPty.ToolState && !IsUseEntireImage)
            {
                Single Rx = RoiTool[0];
                Single ry = RoiTool[1];
                Single width = RoiTool[3];
                Single height = RoiTool[4];
                hsd.AddRectangleMarker(Name + "Roi", Rx, ry, width, height, false);
                hsd.set_MarkerColor(Name + "Roi", (hsColor)ColorTranslator.ToOle(Color.Red));
                hsd.set_RectangleMarkerRotation(Name + "Roi", RoiTool[2]);
                hsd.set_MarkerGroup(Name + "Roi", (short)GroupType.Fond);
            }
        }

        /// <summary>
        /// Drops the display image reference and disposes the HALCON images this tool holds.
        /// hoInImg is skipped when it is the same object as InImageKey.hImage, because
        /// GenImageFromHs took that image rather than building it.
        /// </summary>
        public override void Release()
        {
            base.hsImage = null;
            if (hoInImg != null && (InImageKey == null || hoInImg != InImageKey.hImage))
            {
                hoInImg.Dispose();
            }
            if (hoRstImg != null)
            {
                hoRstImg.Dispose();
            }
            if (OutRoi != null)
            {
                OutRoi.Dispose();
            }
            if (hoGreen != null)
            {
                hoGreen.Dispose();
            }
            if (hoRed != null)
            {
                hoRed.Dispose();
            }
            if (hoBlue != null)
            {
                hoBlue.Dispose();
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
        /// Timing covers refresh, image build, fit and result selection. Without a valid image the
        /// tool fails at once: only 判定值 is set to false, the other results keep their previous
        /// values and EspTime stays 0. Otherwise the state is true exactly when a line was found.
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
            CacualLine();
            SelectResult();
            swh.Stop();
            EspTime = swh.ElapsedMilliseconds;
            ToolPty.ToolState = FoundNumber > 0;
            SetResultData(PropertyRst.判定值.ToString(), ToolPty.ToolState);
            // Pending finalizers and a full collection run after every execution. This happens
            // after EspTime is taken, so that time is not included.
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Loads the current image into hoInImg before the dialog opens. Returns true only when the
        /// dialog closes with OK, and disposes the dialog either way.
        /// </summary>
        public override bool ShowPropertyDlg(String frmText)
        {
            FrmLineII dlg = new FrmLineII(this);
            FormText = frmText;
            RefreshInImage();
            GenImageFromHs();
            bool isDlgOk = dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK;
            dlg.Dispose();
            return isDlgOk;
        }

        /// <summary>
        /// Copies settings and ROI data from another dvLineII found under sltName in toolInst; a
        /// missing name or a different tool type copies nothing. The ROI loop runs over the
        /// source's length, so the target's RoiPty and RoiOffset must be at least as long. The
        /// input image setup and the result data are rebuilt in every case.
        /// </summary>
        public override void DuplicateTool(String sltName)
        {
            if (toolInst.ContainsKey(sltName))
            {
                dvLineII dvll = toolInst[sltName] as dvLineII;
                if (dvll != null)
                {
                    InImage = dvll.InImage.Clone();
                    this.IsUseEntireImage = dvll.IsUseEntireImage;
                    this.IsInvert = dvll.IsInvert;
                    this.IsProcessEnable = dvll.IsProcessEnable;
                    this.IsGrayOpening = dvll.IsGrayOpening;
                    this.IsGrayClosing = dvll.IsGrayClosing;
                    this.IsScaleImage = dvll.IsScaleImage;
                    this.IsUseMedian = dvll.IsUseMedian;
                    this.IsErosionRect = dvll.IsErosionRect;
                    this.IsDilationRect = dvll.IsDilationRect;
                    this.OpeningSize = dvll.OpeningSize;
                    this.ClosingSize = dvll.ClosingSize;
                    this.MedianSize = dvll.MedianSize;
                    this.ErosionSize = dvll.ErosionSize;
                    this.DilationSize = dvll.DilationSize;
                    this.fMult2D = dvll.fMult2D;
                    this.iAdd2D = dvll.iAdd2D;
                    this.DistThreshold = dvll.DistThreshold;
                    this.DetectionNumber = dvll.DetectionNumber;
                    this.ThresholdValue = dvll.ThresholdValue;
                    this.DistThreshold = dvll.DistThreshold;
                    this.SampleNum = dvll.SampleNum;
                    this.MgyScore = dvll.MgyScore;
                    this.SampWidth = dvll.SampWidth;
                    this.eColor = dvll.eColor;
                    this.eMTransition = dvll.eMTransition;
                    this.eGrayType = dvll.eGrayType;
                    this.IsByDistance = dvll.IsByDistance;
                    this.IsFastThre = dvll.IsFastThre;
                    this.FastThresh = dvll.FastThresh;
                    this.SampleDist = dvll.SampleDist;
                    this.IsExtendLine = dvll.IsExtendLine;
                    int dLen = dvll.RoiPty.Length;
                    for (int Cnt = 0; Cnt < dLen; Cnt++)
                    {
                        RoiPty[Cnt] = dvll.RoiPty[Cnt].Clone();
                        RoiOffset[Cnt] = dvll.RoiOffset[Cnt];
                    }
                    dvll = null;
                }
            }
            GenToolInImage();
            InitializeResultData();
        }

        /// <summary>
        /// Writes each setting as an attribute, with enums as integers, the colour as an ARGB
        /// integer and the ROI in a RoiPty child element. SampleNum is stored under SampNum, which
        /// LoadParameters must keep matching. Numbers are written with the current culture, and
        /// LoadParameters reads them the same way.
        /// </summary>
        public override void SaveParameters(System.Xml.XmlElement xEl)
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

            xEl.SetAttribute("DetectionNumber", Convert.ToString(DetectionNumber));
            xEl.SetAttribute("ThresholdValue", Convert.ToString(ThresholdValue));
            xEl.SetAttribute("DistThreshold", Convert.ToString(DistThreshold));
            xEl.SetAttribute("SampNum", Convert.ToString(SampleNum));
            xEl.SetAttribute("MgyScore", Convert.ToString(MgyScore));
            xEl.SetAttribute("SampWidth", Convert.ToString(SampWidth));
            xEl.SetAttribute("eColor", eColor.ToArgb().ToString());
            xEl.SetAttribute("eMTransition", ((int)eMTransition).ToString());
            xEl.SetAttribute("eGrayType", ((int)eGrayType).ToString());
            xEl.SetAttribute("IsByDistance", Convert.ToString(IsByDistance));
            xEl.SetAttribute("IsFastThre", Convert.ToString(IsFastThre));
            xEl.SetAttribute("FastThresh", Convert.ToString(FastThresh));
            xEl.SetAttribute("SampleDist", Convert.ToString(SampleDist));
            xEl.SetAttribute("IsExtendLine", Convert.ToString(IsExtendLine));

            System.Xml.XmlElement xChild = xEl.OwnerDocument.CreateElement("RoiPty");
            xEl.AppendChild(xChild);
            ucRectRoi.SaveParameters(xChild, this.RoiPty, this.RoiOffset);
        }

        /// <summary>
        /// Reads attributes by name in any order; unknown names are ignored, and missing ones keep
        /// their present values. A malformed value makes Convert throw, leaving the settings read
        /// so far in place. Child nodes whose names start with RoiPty load the ROI. Afterwards the
        /// input image and result data are rebuilt, which also resets DetectionNumber to 1.
        /// </summary>
        public override void LoadParameters(System.Xml.XmlNode xNode)
        {
            for (int i = 0, j = xNode.Attributes.Count; i < j; i++)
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

                    case "IsProcessEnable":
                        IsProcessEnable = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;

                    case "IsInvert":
                        IsInvert = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;

                    case "IsScaleImage":
                        IsScaleImage = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;

                    case "IsUseMedian":
                        IsUseMedian = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;

                    case "IsErosionRect":
                        IsErosionRect = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;

                    case "IsDilationRect":
                        IsDilationRect = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;

                    case "IsGrayOpening":
                        IsGrayOpening = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;

                    case "IsGrayClosing":
                        IsGrayClosing = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;

                    case "fMult2D":
                        fMult2D = Convert.ToSingle(xNode.Attributes[i].Value);
                        break;

                    case "iAdd2D":
                        iAdd2D = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;

                    case "OpeningSize":
                        OpeningSize = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;

                    case "ClosingSize":
                        ClosingSize = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;

                    case "MedianSize":
                        MedianSize = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;

                    case "ErosionSize":
                        ErosionSize = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;

                    case "DilationSize":
                        DilationSize = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;

                    case "IsFastThre":
                        IsFastThre = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;

                    case "IsByDistance":
                        IsByDistance = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;

                    case "SampleDist":
                        SampleDist = Convert.ToSingle(xNode.Attributes[i].Value);
                        break;

                    case "FastThresh":
                        FastThresh = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;

                    case "DetectionNumber":
                        DetectionNumber = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;

                    case "ThresholdValue":
                        ThresholdValue = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;

                    case "DistThreshold":
                        DistThreshold = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;

                    case "SampNum":
                        SampleNum = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;

                    case "SampWidth":
                        SampWidth = Convert.ToSingle(xNode.Attributes[i].Value);
                        break;

                    case "MgyScore":
                        MgyScore = Convert.ToSingle(xNode.Attributes[i].Value);
                        break;

                    case "eColor":
                        eColor = Color.FromArgb(Convert.ToInt32(xNode.Attributes[i].Value));
                        break;

                    case "eMTransition":
                        // The integer is cast without a range check, so an unknown number gives an
                        // enum value with no name, and that number is then sent to HALCON as the
                        // transition text.
                        eMTransition = (MTransition)Convert.ToInt32(xNode.Attributes[i].Value);
                        break;

                    case "eGrayType":
                        eGrayType = (MToGrayType)Convert.ToInt32(xNode.Attributes[i].Value);
                        break;

                    case "IsExtendLine":
                        IsExtendLine = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;
                }
            }

            foreach (System.Xml.XmlNode node in xNode.ChildNodes)
            {
                if (node.Name.StartsWith("RoiPty"))
                {
                    ucRectRoi.LoadParameters(node, RoiPty, RoiOffset);
                }
            }
            GenToolInImage();
            InitializeResultData();
        }

        public override void InitializeAddTool()
        {
            // Only resets the results when the tool is first added.
            InitializeResultData();
        }

        /// <summary>
        /// Resets the image source and each ROI property whose ToolName equals RmName, so none of
        /// them keeps referring to that tool. Only the first RoiLength ROI entries are checked.
        /// </summary>
        public override void UpdateInVarName(string RmName)
        {
            if (InImage.ToolName.Equals(RmName))
            {
                InImage.Initialize();
            }
            for (int i = 0; i < RoiLength; i++)
            {
                if (RoiPty[i].ToolName.Equals(RmName))
                {
                    RoiPty[i].Initialize();
                }
            }
        }
    }
}
