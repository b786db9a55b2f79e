/*
 * Finds blobs of bright or dark pixels in an image and reports each blob's area and centre.
 * Execute takes the current display image and turns it into a HALCON image. It cuts the image to
 * the rectangle ROI unless the whole image is used, then optionally inverts and filters it. It
 * thresholds the result and keeps regions that pass two area filters, with a small vertical growth
 * between them. The surviving regions are sorted by X, converted to world units when a display
 * image exists, and written into indexed result slots up to DetectionNumber, with zeros in unused
 * slots. Settings are stored as XML attributes plus an ROI child element, and can be copied from
 * another instance of the same tool.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using BelnoTor.ToolBase;
using HalconDotNet;
using HSDISPLAYLib;
using HSCLASSLIBRARYLib;

namespace BelnoTor.ParticularTool
{
    /// <summary>
    /// 区域检测
    /// </summary>
    public class dvRgnFx : DvHsBase
    {
        #region 检测返回值
        /// <summary>
        /// 返回值
        /// </summary>
        public enum PropertyRst : int
        {
            /// <summary>
            /// 判定值
            /// </summary>
            判定值 = 0
            /// <summary>
            /// 检测个数
            /// </summary>
            , 检测个数
            /// <summary>
            /// 区域面积
            /// </summary>
            , 区域面积
            /// <summary>
            /// 中心X
            /// </summary>
            , 中心X
            /// <summary>
            /// 中心Y
            /// </summary>
            , 中心Y
            /// <summary>
            /// 中心XY
            /// </summary>
            , 中心XY
        }
        #endregion

        #region Variable Declare
        /// <summary>
        /// Source image for a run. It may be the very object held by InImageKey.hImage, which is
        /// why Release checks before disposing it.
        /// </summary>
        public HImage hoInImg;    //保存原始输入图像
        /// <summary>
        /// Output of ProcessImage, replaced by each preprocessing step. CacualInnerCircle
        /// thresholds this image, so ProcessImage must run before it.
        /// </summary>
        public HImage hoRstImg;    //处理后图像
        /// <summary>
        /// Regions left after the second area filter. ShowCircleInHc merges them for display.
        /// </summary>
        public HRegion OutRoi;         //轮廓区域
        /// <summary>
        /// Raw threshold output, before it is split into separate blobs.
        /// </summary>
        public HRegion InRoi;
        public HXLD OutXld;
        /// <summary>
        /// Pixel type passed to both image-building calls, so pointer data is read as one byte per
        /// channel.
        /// </summary>
        private const string dataType = "byte";
        /// <summary>
        /// Column centres from AreaCenter. They stay index-aligned with Yc and Areas, which
        /// SelectResult relies on when it pairs them.
        /// </summary>
        private HTuple Xc;
        private HTuple Yc;
        private HTuple Areas;
        /// <summary>
        /// Rebuilt on every run in SelectResult. It holds every surviving region, not only the ones
        /// reported in result slots.
        /// </summary>
        public List<CircleBase> InCircle;
        /// <summary>
        /// Comma-separated text, one entry per result slot, returned by ShowText. It is cleared at
        /// the start of each SelectResult.
        /// </summary>
        private string GenText = string.Empty;
        #endregion
        #region Property
        /// <summary>
        /// 显示图像
        /// </summary>
        public HSDisplay hsDisplay { get; set; }

        /// <summary>
        /// 图像名称
        /// </summary>
        public string InputView { get; set; }
        /// <summary>
        /// 输入的图像变量名
        /// </summary>
        public string InputImage { get; set; }

        #region 前处理参数
        /// <summary>
        /// 是否使用整幅图像
        /// </summary>
        public bool IsUseEntireImage { get; set; }
        /// <summary>
        /// 图像是否取反,无论是取反还是阈值都是为了获取亮暗区域
        /// </summary>
        public bool IsInvert { get; set; }
        /// <summary>
        /// 使能处理
        /// </summary>
        public bool IsProcessEnable { get; set; }
        /// <summary>
        /// 是否缩放
        /// </summary>
        public bool IsScaleImage { get; set; }
        /// <summary>
        /// 缩放参数1
        /// </summary>
        public double fMult2D { get; set; }
        /// <summary>
        /// 缩放参数2
        /// </summary>
        public int iAdd2D { get; set; }
        /// <summary>
        /// 开运算
        /// </summary>
        public bool IsGrayOpening { get; set; }
        /// <summary>
        /// 闭运算
        /// </summary>
        public bool IsGrayClosing { get; set; }
        /// <summary>
        /// 是否使用中值滤波
        /// </summary>
        public bool IsUseMedian { get; set; }
        /// <summary>
        /// 是否使用系统缩小
        /// </summary>
        public bool IsErosionRect { get; set; }
        /// <summary>
        /// 是否使用系统扩大
        /// </summary>
        public bool IsDilationRect { get; set; }
        /// <summary>
        /// 开运算窗口宽度
        /// </summary>
        public int OpeningSize { get; set; }
        /// <summary>
        /// 闭运算窗口宽度
        /// </summary>
        public int ClosingSize { get; set; }
        /// <summary>
        /// 滤波窗口宽度
        /// </summary>
        public int MedianSize { get; set; }
        /// <summary>
        /// 缩小窗口宽度
        /// </summary>
        public int ErosionSize { get; set; }
        /// <summary>
        /// 扩大窗口宽度
        /// </summary>
        public int DilationSize { get; set; }
        /// <summary>
        /// 开运算窗口高度
        /// </summary>
        public int OpeningSizeY { get; set; }
        /// <summary>
        /// 闭运算窗口高度
        /// </summary>
        public int ClosingSizeY { get; set; }
        /// <summary>
        /// 滤波窗口高度
        /// </summary>
        public int MedianSizeY { get; set; }
        /// <summary>
        /// 缩小窗口高度
        /// </summary>
        public int ErosionSizeY { get; set; }
        /// <summary>
        /// 扩大窗口高度
        /// </summary>
        public int DilationSizeY { get; set; }
        #endregion

        #region 工具
        /// <summary>
        /// 亮暗区域
        /// </summary>
        public bool IsLight { get; set; }
        /// <summary>
        /// 阈值
        /// </summary>
        public int ThresholdValue { get; set; }

        /// <summary>
        /// 面积上限
        /// </summary>
        public float AreaLmtUp1 { get; set; }
        /// <summary>
        /// 面积下限
        /// </summary>
        public float AreaLmtDn1 { get; set; }
        /// <summary>
        /// 面积上限
        /// </summary>
        public float AreaLmtUp2 { get; set; }
        /// <summary>
        /// 面积下限
        /// </summary>
        public float AreaLmtDn2 { get; set; }

        /// <summary>
        /// 半径
        /// </summary>
        public double OpenningCircle { get; set; }
        #endregion

        /// <summary>
        /// 获取工具的有效性，以检测图像为有效，否则为无效
        /// </summary>
        public bool IsValid { get { return hsImage != null && hsImage.RawImagePointer != 0; } }
        #endregion
        /// <summary>
        /// 区域检测
        /// </summary>
        /// <param name="tPy"></param>
        public dvRgnFx(ToolProperty tPy)
        {
            Name = tPy.ToolName;
            ToolPty = tPy;
            hoInImg = new HImage();
            OutRoi = new HRegion();
            InRoi = new HRegion();
            InCircle = new List<CircleBase>();
            OutXld = new HXLD();
            RoiEY = RoiType.Rectangle;
            IniToolRoiData();

            // With these defaults the morphology masks are 3 by 3 and scaling is the identity (g
            // times 1 plus 0). The threshold is 120, the first area filter keeps 10 to 100 pixel
            // pieces and the second keeps 500 to 1000 pixel groups. Preprocessing stays off until
            // IsProcessEnable is set.
            iAdd2D = 0;
            fMult2D = 1;
            MedianSizeY = MedianSize = 3;
            ErosionSizeY = ErosionSize = 3;
            DilationSizeY = DilationSize = 3;
            OpeningSizeY = OpeningSize = 3;
            ClosingSizeY = ClosingSize = 3;
            OpenningCircle = 3.5;
            ThresholdValue = 120;
           
            AreaLmtUp1 = 100;
            AreaLmtDn1 = 10;
            AreaLmtUp2 = 1000;
            AreaLmtDn2 = 500;
            IsLight = false;
            IsProcessEnable = false;

        }
        #region 基本函数
        /// <summary>
        /// Rebuilds the whole result dictionary: verdict false, count equal to DetectionNumber, and
        /// per-slot dictionaries for area, X, Y and the centre point. Keys are enum names, so
        /// PropertyNames[index] and PropertyRst.Name.ToString() give the same key.
        /// </summary>
        public override void InitializeResultData()
        {
            ResultDataDictIni();
            SetResultData(PropertyNames[(int)PropertyRst.判定值], false);
            SetResultData(PropertyNames[(int)PropertyRst.检测个数], DetectionNumber);
            // InitialValue is assigned before the four GenInstanceDict calls below, so they all
            // run after it holds 2.
            InitialValue = 2;
            SetResultData(PropertyRst.区域面积.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心X.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心Y.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心XY.ToString(), GenInstanceDict(QuoteType.Point));
        }
        /// <summary>
        /// 检测数量改变时，重新划分结果的大小
        /// </summary>
        public void SetResultDataIni()
        {
            // With no dictionary yet, a full initialise is needed. Otherwise only the count and
            // the per-slot entries are regenerated, and the verdict keeps its current value.
            if (ResultDataDict == null)
            {
                InitializeResultData();
                return;
            }
            SetResultData(PropertyRst.检测个数.ToString(), DetectionNumber);
            SetResultData(PropertyRst.区域面积.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心X.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心Y.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心XY.ToString(), GenInstanceDict(QuoteType.Point));
        }
        /// <summary>
        /// 刷新工具的输入图像
        /// </summary>
        public void RefreshToolInImage()
        {
            // The names are copied only when RefreshInImage reports success; otherwise InputImage
            // and InputView keep their previous values.
            if (RefreshInImage())
            {
                InputImage = InImageKey.ImageName;
                InputView = InImageKey.ViewName;
            }
        }
        /// <summary>
        /// Preview path: it fetches and converts the image and runs only the preprocessing.
        /// hoRstImg then shows the filter effect without thresholding or writing results.
        /// </summary>
        public void ShowProcessImage()
        {
            RefreshInImage();
            if (hsImage != null)
            {
                GenImageFromHs();
                ProcessImage();
            }
        }
        /// <summary>
        /// 读取图像文件
        /// </summary>
        /// <param name="sFileName">图像文件路径</param>
        private void ReadImage(string sFileName)
        {
            // Replaces hoInImg with the file's contents without touching InImageKey.
            hoInImg.ReadImage(sFileName);
        }
        /// <summary>
        /// 从指定的图像数据地址转换成Halcon图像(Image8)
        /// </summary>
        private void GenImageFromHs()
        {
            // Acts only when the input key check passes; otherwise hoInImg keeps the image from
            // before.
            if (CheckInImageKey)
            {
                if (InImageKey.hImage != null)
                {
                    // An image already held by the key is used directly and the pointer path is
                    // skipped. This shared reference is what Release avoids disposing.
                    hoInImg = InImageKey.hImage as HImage;
                    return;
                }
                // The image is treated as colour only when the display image is 32bpp RGB; any
                // other type is read as one channel.
                GenImageFromPointer((int)hsImage.Width, (int)hsImage.Height, new IntPtr(hsImage.RawImagePointer), hsImage.Type == hsImageType.hsImage32bppRgb);
            }
        }
        /// <summary>
        /// 从指定的图像数据地址转换成Halcon图像(Image8)
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="pixPointer"></param>
        /// <param name="IsColor"></param>
        private void GenImageFromPointer(int width, int height, IntPtr pixPointer, bool IsColor)
        {
            // A null pointer leaves hoInImg unchanged, so a following ProcessImage works on the
            // previous image.
            if (pixPointer == IntPtr.Zero) return;
            // The "rgbx" format means four bytes per pixel with the fourth ignored. The full width
            // by height area is taken, starting at row 0 and column 0.
            if (IsColor) hoInImg.GenImageInterleaved(pixPointer, "rgbx", width, height, -1, dataType, width, height, 0, 0, -1, 0);
            else hoInImg.GenImage1(dataType, width, height, pixPointer);
        }
        /// <summary>
        /// 图像预处理
        /// </summary>
        private void ProcessImage()
        {
            // RoiTool[0] and [1] are read as centre column and row, and [3] and [4] as width and
            // height. Example: centre (200, 150), width 100 and height 60 give rows 120 to 180 and
            // columns 150 to 250. ReduceDomain keeps the image size and only limits the domain.
            if (IsUseEntireImage == false)
            {
                GetToolRoiBase();
                double up = RoiTool[1] - RoiTool[4] / 2;
                double dn = RoiTool[1] + RoiTool[4] / 2;
                double lf = RoiTool[0] - RoiTool[3] / 2;
                double rt = RoiTool[0] + RoiTool[3] / 2;
                hoRstImg = hoInImg.ReduceDomain(new HRegion(up, lf, dn, rt));
            }
            else
            {
                // CopyImage gives a separate image, so later steps never alter hoInImg.
                hoRstImg = hoInImg.CopyImage();
            }
            // Inversion swaps bright and dark before thresholding. With IsLight false, an inverted
            // image therefore selects pixels that were bright in the original.
            if (IsInvert)
                hoRstImg = hoRstImg.InvertImage();
            // The image is always flipped top to bottom here, whatever the other flags say.
            // CacualInnerCircle undoes this for row centres by taking height - 1 - Yc, so the two
            // steps must change together.
            hoRstImg = hoRstImg.MirrorImage("row");
            // Filters run only when IsProcessEnable is set, in the fixed order scale, opening,
            // closing, median, erosion, dilation, each under its own flag. Reordering changes the
            // result because these operations do not commute.
            if (IsProcessEnable)
            {
                if (IsScaleImage)
                {
                    // Each gray value g becomes g times fMult2D plus iAdd2D. With 2 and -50, a
                    // value of 100 becomes 150, while 200 gives 350, which a byte image clips to
                    // 255.
                    hoRstImg = hoRstImg.ScaleImage(fMult2D, iAdd2D); ;
                }
                if (IsGrayOpening)
                {
                    // The mask arguments are height first, then width, so the Y settings set the
                    // mask height here and in the erosion and dilation calls.
                    hoRstImg = hoRstImg.GrayOpeningShape(OpeningSizeY, OpeningSize, "rectangle");
                }
                if (IsGrayClosing)
                {
                    hoRstImg = hoRstImg.GrayClosingShape(ClosingSizeY, ClosingSize, "rectangle");
                }
                if (IsUseMedian)
                {
                    // The median uses a circular mask whose radius is MedianSize. The "continued"
                    // margin extends border pixels outward so edges are filtered too.
                    hoRstImg = hoRstImg.MedianImage("circle", MedianSize, "continued");
                }
                if (IsErosionRect)
                {
                    hoRstImg = hoRstImg.GrayErosionShape(ErosionSizeY, ErosionSize, "rectangle");
                }
                if (IsDilationRect)
                {
                    hoRstImg = hoRstImg.GrayDilationShape(DilationSizeY, DilationSize, "rectangle");
                }
            }
        }
        /// <summary>
        /// 阈值分割并计算区域面积和中心
        /// </summary>
        private void CacualInnerCircle()
        {
            Yc = new HTuple();
            Xc = new HTuple();
            Areas = new HTuple();
            // Both ends of the threshold range are inclusive. With a threshold of 120, light mode
            // takes 120 to 255 and dark mode takes 0 to 120, so value 120 is selected either way.
            if (IsLight) InRoi = hoRstImg.FastThreshold(ThresholdValue, 255, 9);
            else InRoi = hoRstImg.FastThreshold(0, ThresholdValue, 9);
            // Splits the threshold result into separate blobs so that each one is tested against
            // the area limits on its own.
            OutRoi = InRoi.Connection();
            // Keeps blobs whose area lies between AreaLmtDn1 and AreaLmtUp1, for example 10 to 100
            // pixels with the defaults.
            OutRoi = OutRoi.SelectShape("area", "and", AreaLmtDn1, AreaLmtUp1);
            // Each kept blob grows by a rectangle 1 wide and OpenningCircle high. The int cast
            // truncates, so 3.5 gives 3. Blobs that are close vertically may touch after this.
            OutRoi = OutRoi.DilationRectangle1(1, (int)OpenningCircle);
            // Union followed by Connection merges blobs that now touch into single regions before
            // the second filter.
            OutRoi = OutRoi.Union1();
            OutRoi = OutRoi.Connection();
            // The second filter sees merged, grown regions, so their areas include the dilation.
            // The defaults are 500 to 1000 pixels.
            OutRoi = OutRoi.SelectShape("area", "and", AreaLmtDn2, AreaLmtUp2);
            // AreaCenter returns one area, row and column per region, all in the same order. With
            // no regions the tuples are empty and the loops that follow do nothing.
            Areas = OutRoi.AreaCenter(out Yc, out Xc);
            HTuple width, height;
            hoInImg.GetImageSize(out width, out height);
            for (int i = 0; i < Yc.Length; i++)
            {
                // This converts the row back to the unflipped image. With height 480, a row of 100
                // becomes 379. It uses the input image height, which matches the mirrored image
                // because ReduceDomain and MirrorImage keep the size.
                Yc[i] = height - 1 - Yc[i];
            }
        }
        private void SelectResult()
        {
            // Both are reset on each run so that nothing from the previous image remains.
            InCircle.Clear();
            GenText = string.Empty;

            for (int i = 0; i < Areas.Length;i++)
            {
                InCircle.Add(new CircleBase(Xc[i].F, Yc[i].F, Areas[i].F));
            }
            //按照X排序
            InCircle.Sort((CircleBase A, CircleBase B) =>
            {
                return A.X.CompareTo(B.X);
            });
            //根据结果重新分配结果     

            FoundNumber = Math.Min(DetectionNumber, InCircle.Count);
            // Conversion to world units happens only when a display image exists; otherwise
            // centres and areas stay in pixels.
            if (hsImage != null)
            {
                // The area is scaled by a pixel's area, its height times its width.
                float point = AveragePixelH * AveragePixelW;
                for (int i = 0; i < InCircle.Count; i++)
                {
                    // ImageToWorld updates CX and CY in place through ref. It is applied to every
                    // region, not only the reported ones.
                    ImageToWorld(ref InCircle[i].CX, ref InCircle[i].CY);
                    // Example: pixels 0.02 by 0.02 give a factor of 0.0004, so an area of 600
                    // pixels becomes 0.24.
                    InCircle[i].CR *= point;
                }
            }
            // FoundNumber is the smaller of DetectionNumber and the region count. With
            // DetectionNumber 3 and five regions, slots 0 to 2 get the first three after sorting.
            // With one region, slot 0 is filled and slots 1 and 2 are zeroed by the next loop.
            for (int i = 0; i < FoundNumber; i++)
            {
                GenText += InCircle[i].ToString() + ",";
                SetResultData(PropertyRst.中心X.ToString(), i, InCircle[i].CX);
                SetResultData(PropertyRst.中心Y.ToString(), i, InCircle[i].CY);
                SetResultData(PropertyRst.区域面积.ToString(), i, InCircle[i].CR);
                SetResultData(PropertyRst.中心XY.ToString(), i, new PointF2(InCircle[i].CX, InCircle[i].CY));
            }
            // The remaining slots are zeroed so that values from an earlier run cannot be read as
            // current results.
            for (int i = FoundNumber; i < DetectionNumber; i++)
            {
                GenText += " X = 0 Y = 0 R = 0,";
                SetResultData(PropertyRst.中心X.ToString(), i, 0.0f);
                SetResultData(PropertyRst.中心Y.ToString(), i, 0.0f);
                SetResultData(PropertyRst.区域面积.ToString(), i, 0.0f);
                SetResultData(PropertyRst.中心XY.ToString(), i, new PointF2());
            }
        }

        /// <summary>
        /// Returns all kept regions merged into one region for display; OutRoi itself is left as it
        /// is.
        /// </summary>
        public HRegion ShowCircleInHc()
        {
            return OutRoi.Union1();
        }
        public void AddRstMarkers()
        {
            // Clears marker group 6 before drawing so that repeated calls do not stack rectangles.
            hsDisplay.RemoveMarkerGroup(6);
            AddRstMarkers(hsDisplay);
        }
        public override void AddRstMarkers(object oDisplay)
        {
            HSDisplay display = (HSDisplay)oDisplay;
            float RoiX, RoiY, Width, Height;
            if (display == null) return;
            if (hsImage == null) return;
            // The ROI rectangle is drawn in red only when the last run failed and an ROI is in
            // use. A passing run draws nothing here.
            if (ToolPty.ToolState == false && IsUseEntireImage == false)
            {
                RoiX = RoiTool[0];
                RoiY = RoiTool[1];
                Width = RoiTool[3];
                Height = RoiTool[4];
                // The marker name includes the tool name, so each tool instance owns its own
                // rectangle.
                display.AddRectangleMarker((Name + "Roi")
                , RoiX, RoiY, Width, Height, false);
                display.set_MarkerColor((Name + "Roi"), hsColor.hsRed);
                display.set_MarkerGroup((Name + "Roi"), 6);
            }
        }
        public override void Release()
        {
            hsImage = null;
            // hoInImg is disposed only when it is not the key's shared image, since that object
            // belongs to the key.
            if (hoInImg != null && (InImageKey == null || hoInImg != InImageKey.hImage)) hoInImg.Dispose();
            if (hoRstImg != null) hoRstImg.Dispose();
            if (OutRoi != null) OutRoi.Dispose();
        }
        #endregion

        #region 检测工具
        /// <summary>
        /// 返回值
        /// </summary>
        public static string[] PropertyNames
        {
            // Names come back in declaration order, so an index equals the enum value. These names
            // serve as result keys.
            get { return Enum.GetNames(typeof(PropertyRst)); }
        }
        /// <summary>
        /// 返回文本显示
        /// </summary>
        public override string ShowText
        {
            get
            {
                // Text from the last SelectResult; it is empty before the first run.
                return GenText;
            }
        }
        /// <summary>
        /// 执行区域检测
        /// </summary>
        public override void Execute()
        {
            // The stopwatch times everything from fetching the image to writing the results.
            EspTime = 0;
            swh.Reset();
            swh.Start();
            RefreshInImage();
            // Without an image or with a zero pointer, the tool fails at once. Only the verdict is
            // written, and the slot values from before stay.
            if (IsValid == false)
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
            // A pass needs only one region that survived both filters; it does not require
            // DetectionNumber regions.
            ToolPty.ToolState = FoundNumber > 0;
            SetResultData(PropertyRst.判定值.ToString(), ToolPty.ToolState);
            // Finalizers are allowed to run before the forced collection, so HALCON objects
            // dropped during this run can release their memory.
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
        /// <summary>
        /// 显示属性窗口
        /// </summary>
        /// <param name="frmText">窗口文本</param>
        /// <returns></returns>
        public override bool ShowPropertyDlg(string frmText)
        {
            // The form receives this instance and works on its settings directly.
            FrmRgnFx frm = new FrmRgnFx(this);
            FormText = frmText;
            RefreshInImage();
            // The image is loaded before the dialog opens, so the form starts with the current
            // input image.
            GenImageFromHs();
            bool bRet = frm.ShowDialog() == DialogResult.OK;
            frm.Dispose();
            return bRet;
        }
        /// <summary>
        /// 克隆指定工具对象
        /// </summary>
        /// <param name="sltName">工具名称</param>
        public override void DuplicateTool(string sltName)
        {
            // If no tool has this name, or it is not a dvRgnFx, no settings are copied, but the
            // input image and results are still rebuilt below.
            if (toolInst.ContainsKey(sltName))
            {
                dvRgnFx currentAlg = toolInst[sltName] as dvRgnFx;
                if (currentAlg != null)
                {
                    InImage = currentAlg.InImage.Clone();
                    IsUseEntireImage = currentAlg.IsUseEntireImage;
                    IsInvert = currentAlg.IsInvert;
                    IsProcessEnable = currentAlg.IsProcessEnable;
                    IsGrayOpening = currentAlg.IsGrayOpening;
                    IsGrayClosing = currentAlg.IsGrayClosing;
                    IsScaleImage = currentAlg.IsScaleImage;
                    IsUseMedian = currentAlg.IsUseMedian;
                    IsErosionRect = currentAlg.IsErosionRect;
                    IsDilationRect = currentAlg.IsDilationRect;
                    OpeningSize = currentAlg.OpeningSize;
                    ClosingSize = currentAlg.ClosingSize;
                    MedianSize = currentAlg.MedianSize;
                    ErosionSize = currentAlg.ErosionSize;
                    DilationSize = currentAlg.DilationSize;
                    OpeningSizeY = currentAlg.OpeningSizeY;
                    ClosingSizeY = currentAlg.ClosingSizeY;
                    MedianSizeY = currentAlg.MedianSizeY;
                    ErosionSizeY = currentAlg.ErosionSizeY;
                    DilationSizeY = currentAlg.DilationSizeY;
                    fMult2D = currentAlg.fMult2D;
                    iAdd2D = currentAlg.iAdd2D;
                    IsLight = currentAlg.IsLight;
                    DetectionNumber = currentAlg.DetectionNumber;
                    ThresholdValue = currentAlg.ThresholdValue;
                    OpenningCircle = currentAlg.OpenningCircle;
                    AreaLmtDn1 = currentAlg.AreaLmtDn1;
                    AreaLmtUp1 = currentAlg.AreaLmtUp1;
                    AreaLmtDn2 = currentAlg.AreaLmtDn2;
                    AreaLmtUp2 = currentAlg.AreaLmtUp2;
                    // The loop length comes from the source tool, so this tool's RoiPty and
                    // RoiOffset must be at least as long.
                    int length = currentAlg.RoiPty.Length;
                    for (int i = 0; i < length; i++)
                    {
                        RoiPty[i] = currentAlg.RoiPty[i].Clone();
                        RoiOffset[i] = currentAlg.RoiOffset[i];
                    }
                    currentAlg = null;
                }
            }
            // The input binding and result dictionary are rebuilt from the copied settings, so the
            // slot count matches the copied DetectionNumber.
            GenToolInImage();
            InitializeResultData();
        }
        /// <summary>
        /// 保存指定工具的参数
        /// </summary>
        /// <param name="xEl"></param>
        public override void SaveParameters(XmlElement xEl)
        {
            // Attribute names here must match the case labels in LoadParameters exactly, or the
            // values are not read back.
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
            xEl.SetAttribute("OpeningSizeY", Convert.ToString(OpeningSizeY));
            xEl.SetAttribute("ClosingSizeY", Convert.ToString(ClosingSizeY));
            xEl.SetAttribute("MedianSizeY", Convert.ToString(MedianSizeY));
            xEl.SetAttribute("ErosionSizeY", Convert.ToString(ErosionSizeY));
            xEl.SetAttribute("DilationSizeY", Convert.ToString(DilationSizeY));
            xEl.SetAttribute("fMult2D", Convert.ToString(fMult2D));
            xEl.SetAttribute("iAdd2D", Convert.ToString(iAdd2D));

            xEl.SetAttribute("IsLight", Convert.ToString(IsLight));
            xEl.SetAttribute("DetectionNumber", Convert.ToString(DetectionNumber));
            xEl.SetAttribute("ThresholdValue", Convert.ToString(ThresholdValue));

            xEl.SetAttribute("OpenningCircle", Convert.ToString(OpenningCircle));
            xEl.SetAttribute("AreaLmtDn1", Convert.ToString(AreaLmtDn1));
            xEl.SetAttribute("AreaLmtUp1", Convert.ToString(AreaLmtUp1));
            xEl.SetAttribute("AreaLmtDn2", Convert.ToString(AreaLmtDn2));
            xEl.SetAttribute("AreaLmtUp2", Convert.ToString(AreaLmtUp2));

            // ROI settings go into a child element named "RoiPty", which LoadParameters finds by
            // its name prefix.
            XmlElement RoiPtyEl = xEl.OwnerDocument.CreateElement("RoiPty");
            xEl.AppendChild(RoiPtyEl);
            ucRectRoi.SaveParameters(RoiPtyEl, RoiPty, RoiOffset);
        }
        /// <summary>
        /// 加载指定工具的参数
        /// </summary>
        /// <param name="xNode"></param>
        public override void LoadParameters(XmlNode xNode)
        {
            #region 读取参数
            // Attributes that are absent leave the current values in place, unknown names are
            // skipped, and a value Convert cannot parse throws.
            int attrCounter = xNode.Attributes.Count;
            for (int i = 0; i < attrCounter; i++)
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
                        // Read as a single-precision value and then widened to double, as is also
                        // done for OpenningCircle.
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
                    case "OpeningSizeY":
                        OpeningSizeY = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "ClosingSizeY":
                        ClosingSizeY = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "MedianSizeY":
                        MedianSizeY = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "ErosionSizeY":
                        ErosionSizeY = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "DilationSizeY":
                        DilationSizeY = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;

                    case "IsLight":
                        IsLight = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;
                    case "DetectionNumber":
                        DetectionNumber = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "ThresholdValue":
                        ThresholdValue = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;

                    case "OpenningCircle":
                        OpenningCircle = Convert.ToSingle(xNode.Attributes[i].Value);
                        break;
                    case "AreaLmtUp1":
                        AreaLmtUp1 = Convert.ToSingle(xNode.Attributes[i].Value);
                        break;
                    case "AreaLmtDn1":
                        AreaLmtDn1 = Convert.ToSingle(xNode.Attributes[i].Value);
                        break;
                    case "AreaLmtUp2":
                        AreaLmtUp2 = Convert.ToSingle(xNode.Attributes[i].Value);
                        break;
                    case "AreaLmtDn2":
                        AreaLmtDn2 = Convert.ToSingle(xNode.Attributes[i].Value);
                        break;
                }
            }
            foreach (XmlNode aNode in xNode.ChildNodes)
            {
                // Any child whose name starts with "RoiPty" is passed to the ROI loader.
                if (aNode.Name.StartsWith("RoiPty"))
                {
                    ucRectRoi.LoadParameters(aNode, RoiPty, RoiOffset);
                }
            }
            #endregion
            // The input binding and result slots are rebuilt after all values are read, so they
            // reflect the loaded DetectionNumber.
            GenToolInImage();
            InitializeResultData();
        }
        /// <summary>
        /// 初始化添加工具
        /// </summary>
        public override void InitializeAddTool()
        {
            // A newly added tool gets its result dictionary sized from the constructor defaults.
            InitializeResultData();
        }
        /// <summary>
        /// 更新输入变量名
        /// </summary>
        /// <param name="RmName">被删除的输入变量名</param>
        public override void UpdateInVarName(string RmName)
        {
            // When the removed tool was the image source, the binding is reset rather than left
            // pointing at a name that no longer exists.
            if (InImage.ToolName.Equals(RmName))
            {
                InImage.Initialize();
            }
            // Each ROI source bound to the removed tool is reset in the same way.
            for (int i = 0; i < RoiLength; i++)
            {
                if (RoiPty[i].ToolName.Equals(RmName))
                {
                    RoiPty[i].Initialize();
                }
            }
        }
        #endregion
    }
}
