/*
 * Finds circles or circular arcs in an image with a HALCON metrology model and publishes each
 * found centre, radius and score as workflow result data. Execute runs the steps in order:
 * RefreshInImage and IsValid check the source image, then GenImageFromHs builds a single-channel
 * hoInImg. ProcessImage then cuts it to the ROI, mirrors it and optionally filters it into
 * hoRstImg. CacualInnerCircle fits the model and flips the found rows back, and SelectResult
 * converts to world units and fills the result slots. AddRstMarkers draws from InCircle and
 * FoundNumber, so it shows the last Execute. SaveParameters and LoadParameters keep the settings
 * as XML attributes plus a RoiPty child, and DuplicateTool copies them from another instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BelnoTor.ToolBase;
using HalconDotNet;
using HSCLASSLIBRARYLib;
using System.Drawing;
using HSDISPLAYLib;
using System.Windows.Forms;

namespace BelnoTor.DvCircleII
{
    /// <summary>
    /// Circle-measuring tool on DvHnBase; the base supplies the ROI values (RoiTool, RoiPty), the
    /// image lookup (hsImage, InImageKey), pixel-to-world scaling and the result dictionary used
    /// below.
    /// </summary>
    public class dvCircleII : DvHnBase
    {
        //9个状态
        public enum PropertyRst
        {
            /// <summary>
            /// InitializeResultData reads PropertyNames[(int)member], which works because
            /// Enum.GetNames returns names in value order, so the values must stay consecutive from
            /// 0.
            /// </summary>
            判定值 = 0,
            检测个数, 半径, 中心X, 中心Y, 中心XY, 得分, 圆心度, 最大偏离
        }
        /// <summary>
        /// 返回状态
        /// </summary>
        public static string[] PropertyNames
        {
            // Builds a new array of the nine member names on every call.
            get { return Enum.GetNames(typeof(PropertyRst)); }
        }
        /// <summary>
        /// 显示文本
        /// </summary>
        public override string ShowText
        {
            // GenText is rebuilt by each SelectResult run and is empty until the first run.
            get { return GenText; }
        }
        /// <summary>
        /// 显示的 视图
        /// </summary>
        public HSDisplay hsDisplay { get; set; }

        /// <summary>
        /// 输入 视图名称，如果没有，则用 InputImage ，替代
        /// </summary>
        public string InputView { get; set; }
        /// <summary>
        /// 输入图像名称，如果有 输入视图名称，则忽略它
        /// </summary>
        public string InputImage { get; set; }
        /// <summary>
        /// 使用整个图像
        /// </summary>
        public bool IsUseEntireImage { get; set; }
        /// <summary>
        /// 图像需反相
        /// </summary>
        public bool IsInvert { get; set; }
        /// <summary>
        /// 如果图像上有运动，尤其是增强的对比度，则必须启用此过滤器。
        ///滤波器做颜色处理。 如果图像是颜色， 则必须选择颜色通道之一， 以便能够使用预处理。
        /// </summary>
        public bool IsProcessEnable { get; set; }
        /// <summary>
        /// 使 图像定标
        /// </summary>
        public bool IsScaleImage { get; set; }
        /// <summary>
        /// 使用灰度开操作
        /// </summary>
        public Boolean IsGrayOpening { get; set; }
        /// <summary>
        /// 使用灰度关操作
        /// </summary>
        public Boolean IsGrayClosing { get; set; }
        /// <summary>
        /// 使用均值操作
        /// </summary>
        public Boolean IsUseMedian { get; set; }
        /// <summary>
        /// 使用腐蚀操作
        /// </summary>
        public Boolean IsErosionRect { get; set; }
        /// <summary>
        /// 使用膨胀操作
        /// </summary>
        public Boolean IsDilationRect { get; set; }
        /// <summary>
        /// 灰色开运算蒙板大小
        /// </summary>
        public int OpeningSize { get; set; }
        /// <summary>
        /// 灰色闭运算蒙板大小
        /// </summary>
        public int ClosingSize { get; set; }
        /// <summary>
        /// 中值滤波器大小
        /// </summary>
        public int MedianSize { get; set; }
        /// <summary>
        /// 腐蚀矩形滤波器的尺寸
        /// </summary>
        public int ErosionSize { get; set; }
        /// <summary>
        /// 膨胀的矩形过滤器的大小
        /// </summary>
        public int DilationSize { get; set; }
        /// <summary>
        /// 定标图像系数
        /// </summary>
        public double fMult2D { get; set; }
        /// <summary>
        /// 添加的2D图像实数
        /// </summary>
        public int iAdd2D { get; set; }
        /// <summary>
        /// 使用颜色图像提取的方式
        /// </summary>
        public MToGrayType eGrayType { get; set; }
        /// <summary>
        /// 灰度阈值
        /// </summary>
        public int ThresholdValue { get; set; }
        /// <summary>
        /// 测量数量
        /// </summary>
        public int NumMeasure { get; set; }
        /// <summary>
        /// 限制检测的半径
        /// </summary>
        public float ExpectRadius { get; set; }
        /// <summary>
        /// 测量矩形的半宽
        /// </summary>
        public float SampWidth { get; set; }
        /// <summary>
        /// 测量矩形的半长, 小值可更快的检测速度 ,但不精确
        /// </summary>
        public float SampLen1 { get; set; }
        /// <summary>
        /// 测量边缘的 类型
        /// </summary>
        public MTransition eMTransition { get; set; }
        /// <summary>
        /// 最小得分
        /// </summary>
        public float MgyScore { get; set; }
        /// <summary>
        /// 显示颜色
        /// </summary>
        public Color eColor;
        /// <summary>
        /// 距离阈值
        /// </summary>
        public int DistThreshold { get; set; }
        /// <summary>
        /// 显示文本
        /// </summary>
        public bool IsShowTxt;

        #region 内部变量

        /// <summary>
        /// 测量到的  X Y 坐标
        /// </summary>
        private HTuple Xc, Yc, rads, score;

        /// <summary>
        /// 输入图像  1 通道
        /// </summary>
        public HImage hoInImg;

        /// <summary>
        /// 结果图像
        /// </summary>
        public HImage hoRstImg;
        //使用的 RGB 图
        public HImage hoRed, hoGreen, hoBlue;
        /// <summary>
        /// 测量 ROI
        /// </summary>
        public HXLDCont OutRoi;
        /// <summary>
        /// 测量的 ROI  区域
        /// </summary>
        public HRegion InRoi;
        /// <summary>
        /// 显示的数据
        /// </summary>
        public HXLD OutXld;
        /// <summary>
        /// 检测出来的轮廓
        /// </summary>
        public HXLDCont OutRst;
        /// <summary>
        /// 找到的边缘
        /// </summary>
        public HXLDCont UsedEdges;
        /// <summary>
        /// 待显示的文字 上次的实例名称
        /// </summary>
        private string GenText = string.Empty;

        /// <summary>
        /// Pixel type for both GenImageInterleaved and GenImage1, so input pixels are read as 8
        /// bits per channel.
        /// </summary>
        private const string dataType = "byte";

        /// <summary>
        /// 测量的圆
        /// </summary>
        private HMetrologyModel MgyCircle;
        /// <summary>
        /// 测量得到的圆数据
        /// </summary>
        public List<CircleBase> InCircle;

        /// <summary>
        /// False when no source image is attached or its raw pointer is zero; Execute stops early
        /// in that case and keeps the previous results.
        /// </summary>
        public Boolean IsValid
        {
            get { return hsImage != null && hsImage.RawImagePointer != 0; }
        }
        /// <summary>
        /// 真彩色文件
        /// </summary>
        internal bool HnIsColor { get; private set; }

        private List<double> DistLine = new List<double>();
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tPy"></param>
        public dvCircleII(ToolProperty tPy)
        {
            // Creates empty HALCON objects up front so later steps and Release never meet a null
            // image, region or contour, except hoRstImg, OutRst and UsedEdges, which are created
            // by the detection steps.
            this.Name = tPy.ToolName;
            this.ToolPty = tPy;
            hoInImg = new HImage();
            OutRoi = new HXLDCont();
            InRoi = new HRegion();
            InCircle = new List<CircleBase>();
            OutXld = new HXLD();
            hoRed = new HImage();
            hoGreen = new HImage();
            hoBlue = new HImage();

            RoiEY = RoiType.Rectangle;

            IniToolRoiData();
            //图像处理参数
            iAdd2D = 0;
            fMult2D = 1;
            MedianSize = 3;
            ErosionSize = 3;
            DilationSize = 3;
            OpeningSize = 3;
            ClosingSize = 3;

            // Default metrology settings: 20 calipers of half length 40 and half width 5, edge
            // threshold 30 and minimum score 0.3.
            DistThreshold = 4;
            NumMeasure = 20;
            SampWidth = 5;
            SampLen1 = 40;
            ThresholdValue = 30;
            ExpectRadius = 10;
            MgyScore = 0.3f;
            eColor = Color.LimeGreen;
            eMTransition = MTransition.all;
            eGrayType = MToGrayType.GrayScale;

            // Preprocessing is off by default, so the filter sizes above take effect only once
            // IsProcessEnable and the matching flag are set.
            IsProcessEnable = false;
            IsShowTxt = false;
            // One model is kept for the tool's lifetime; CacualInnerCircle clears its objects
            // before each run instead of creating a new model.
            MgyCircle = new HMetrologyModel();
        }

        #region 各种属性操作，包括显示控件 许可，视图名称，图像名称，输入，输出的区域 "IN", "OUT" ，增查删改 属性

        /// <summary>
        /// 同一个变量 初始化结果数据  9个
        /// </summary>
        public override void InitializeResultData()
        {
            // ResultDataDictIni resets the dictionary, then the verdict starts false and the count
            // mirrors DetectionNumber. The five per-instance entries get fresh arrays from
            // GenInstanceDict, holding floats or points. 圆心度 and 最大偏离 are single values set only
            // here.
            this.ResultDataDictIni();
            this.SetResultData(PropertyNames[(int)PropertyRst.判定值], false);            
            this.SetResultData(PropertyNames[(int)PropertyRst.检测个数], DetectionNumber);
            InitialValue = 2;
            //----------------- 具体传递出去的参数
            this.SetResultData(PropertyRst.半径.ToString(), this.GenInstanceDict(QuoteType.Float));
            this.SetResultData(PropertyRst.中心X.ToString(), this.GenInstanceDict(QuoteType.Float));
            this.SetResultData(PropertyRst.中心Y.ToString(), this.GenInstanceDict(QuoteType.Float));
            this.SetResultData(PropertyRst.中心XY.ToString(), this.GenInstanceDict(QuoteType.Point));
            this.SetResultData(PropertyRst.得分.ToString(), this.GenInstanceDict(QuoteType.Float));
            this.SetResultData(PropertyRst.圆心度.ToString(), 0f);
            this.SetResultData(PropertyRst.最大偏离.ToString(), 9999f);
        }
        /// <summary>
        /// 设置结果参数，用于刷新，修改 已有的工作流变量。 重置为空数组，重新生成
        /// </summary>
        public void SetResultDataIni()
        {
            // With no dictionary yet this falls back to a full initialisation. Otherwise it
            // rebuilds only the count and the per-instance arrays, leaving the verdict, 圆心度 and
            // 最大偏离 as they were.
            if (ResultDataDict == null)
            {
                this.InitializeResultData();
                return;
            }
            this.SetResultData(PropertyRst.检测个数.ToString(), DetectionNumber);
            //----------------- 具体传递出去的参数
            this.SetResultData(PropertyRst.半径.ToString(), this.GenInstanceDict(QuoteType.Float));
            this.SetResultData(PropertyRst.中心X.ToString(), this.GenInstanceDict(QuoteType.Float));
            this.SetResultData(PropertyRst.中心Y.ToString(), this.GenInstanceDict(QuoteType.Float));
            this.SetResultData(PropertyRst.中心XY.ToString(), this.GenInstanceDict(QuoteType.Point));
            this.SetResultData(PropertyRst.得分.ToString(), this.GenInstanceDict(QuoteType.Float));

        }
        /// <summary>
        /// 实际存储的图像
        /// </summary>
        public void RefreshToolInImage()
        {
            // The image and view names are copied only when RefreshInImage reports success, so a
            // failed refresh keeps the old names.
            if (this.RefreshInImage())
            {
                InputImage = InImageKey.ImageName;
                InputView = InImageKey.ViewName;
            }
        }
        /// <summary>
        /// 主动显示处理图像，  用于 属性窗口显示， 包括 hsImage 更新图像
        /// </summary>
        public void ShowProcessImage()
        {
            // Preview path for the property window: it builds hoRstImg with the current
            // preprocessing settings but runs no measurement and touches no results.
            this.RefreshInImage();
            if (hsImage != null)
            {
                GenImageFromHs();
                ProcessImage();  //更新图像
            }
        }
        /// <summary>
        /// 仅是序列1 生成的图
        /// </summary>
        /// <param name="sFileName"></param>
        private void ReadImage(string sFileName)
        {
            // Loads the file into the existing hoInImg object, replacing its contents.
            hoInImg.ReadImage(sFileName);
        }
        /// <summary>
        /// 从 hsImage 生成 图像
        /// </summary>
        private void GenImageFromHs()
        {
            // When CheckInImageKey holds, an HImage already attached to InImageKey is used as is,
            // shared with its owner, which is why Release does not dispose it. Otherwise the image
            // is rebuilt from hsImage's raw pointer, treated as colour only for 32bpp RGB. When
            // CheckInImageKey fails, hoInImg keeps its previous image.
            if (CheckInImageKey)
            {
                if (InImageKey.hImage != null)
                {
                    hoInImg = InImageKey.hImage as HImage;
                }
                else //通过 图像指针 构成图像
                {
                    this.HnIsColor = (hsImage.Type == hsImageType.hsImage32bppRgb);
                    GenImageFromPointer((int)hsImage.Width, (int)hsImage.Height, new IntPtr(hsImage.RawImagePointer), HnIsColor);
                }
            }
        }
        /// <summary>
        /// 通过图像指针生成图像
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="pixPointer"></param>
        private void GenImageFromPointer(int width, int height, IntPtr pixPointer, Boolean IsColor)
        {
            // A zero pointer leaves hoInImg as it was.
            if (pixPointer == IntPtr.Zero) return;   //此指针是当前 底层属性的 图像指针
            if (IsColor) //32位图像
            {
                // "bgrx" reads 4 bytes per pixel and drops the fourth, giving a three-channel
                // image of width by height.
                hoInImg.GenImageInterleaved(pixPointer, "bgrx", width, height, -1, dataType, width, height, 0, 0, -1, 0);

                // For GrayScale, Rgb1ToGray merges the three channels into one. The channel cases
                // leave the chosen channel in hoInImg, and the other channels go to hoGreen or
                // hoBlue or are discarded.
                switch (eGrayType)
                {
                    case MToGrayType.GrayScale: hoInImg = hoInImg.Rgb1ToGray(); break; //第一个转化
                    case MToGrayType.Red: hoInImg = hoInImg.Decompose2(out hoGreen); break; //红 通道
                    case MToGrayType.Green: hoInImg.Decompose3(out hoInImg, out hoBlue); break; //绿 通道                        
                    case MToGrayType.Blue: hoInImg.Decompose3(out hoGreen, out hoInImg); break; //蓝 通道
                    default: break;
                }
            }
            else //8位图像直接生成
            {
                // The 8-bit path reads width times height bytes from the pointer as one channel.
                hoInImg.GenImage1(dataType, width, height, pixPointer);
            }
        }        

        #endregion


        #region 核心检测过程
        /// <summary>
        /// 处理图像
        /// </summary>
        private void ProcessImage()
        {
            // The ROI is a circle, not the rectangle outline. The domain radius adds SampLen1 plus
            // 5 so calipers reaching past the ROI radius still see pixels. Example: ROI radius 100
            // and SampLen1 40 give a domain radius of 145. RoiTool[1] is passed as the row here,
            // unflipped. MirrorImage below moves the domain with the image, to row
            // height-1-RoiTool[1], where CacualInnerCircle places the model.
            if (!IsUseEntireImage)
            {
                GetToolRoiBase();
                double tColumn = RoiTool[1];
                double tRow = RoiTool[0];
                double tLen1 = RoiTool[3];
                hoRstImg = hoInImg.ReduceDomain(new HRegion(tColumn, tRow, tLen1 + SampLen1 + 5));
            }
            else
            {
                // Working on a copy keeps hoInImg untouched by the inversion, mirroring and
                // filters below.
                hoRstImg = hoInImg.CopyImage();
            }

            if (IsInvert) hoRstImg = hoRstImg.InvertImage();
            // Mirroring rows maps the bottom-origin ROI coordinates onto HALCON's top-origin rows;
            // CacualInnerCircle flips the measured rows back. The preview mirrors too, so it shows
            // the image upside down relative to the source.
            this.hoRstImg = this.hoRstImg.MirrorImage("row");
            if (IsProcessEnable)
            {
                //图像处理
                if (IsScaleImage) hoRstImg = hoRstImg.ScaleImage(fMult2D, iAdd2D * fMult2D);
                if (IsGrayOpening) hoRstImg = hoRstImg.GrayOpeningShape(OpeningSize, OpeningSize, "rectangle");
                if (IsGrayClosing) hoRstImg = hoRstImg.GrayClosingShape(ClosingSize, ClosingSize, "rectangle");
                if (IsUseMedian) hoRstImg = hoRstImg.MedianImage("circle", MedianSize, "continued");
                if (IsErosionRect) hoRstImg = hoRstImg.GrayErosionShape(ErosionSize, ErosionSize, "rectangle");
                if (IsDilationRect) hoRstImg = hoRstImg.GrayDilationShape(DilationSize, DilationSize, "rectangle");
            }
        }
        /// <summary>
        /// 根据所选的ROI区域进行检测
        /// </summary>
        private void CacualInnerCircle()
        {
            // The result tuples are reset first, so a run that throws before fitting leaves no
            // circles for SelectResult. score is not reset here.
            Yc = new HTuple();
            Xc = new HTuple();
            rads = new HTuple();
            UsedEdges = new HXLDCont();
            HTuple hv_Row1 = null, hv_Column = null, hv_Len1 = null, hv_Sigma = null
                , hv_Error = null, hv_DistThreshold = null;

            // Any HALCON error is printed and swallowed, and the run goes on with whatever tuples
            // were assigned before the error.
            try
            {
                HTuple hv_InW, hv_InH;

                // The height comes from hoInImg; hoRstImg has the same size because mirroring and
                // the filters keep it, so the same height serves both row flips.
                this.hoInImg.GetImageSize(out hv_InW, out hv_InH);

                hv_DistThreshold = (HTuple)DistThreshold;
                // SampLen1 becomes the caliper half length and SampWidth the caliper half width
                // (measure_length2 in the call below), despite the variable name hv_Sigma.
                hv_Len1 = (HTuple)SampLen1;
                hv_Sigma = (HTuple)SampWidth;

                //Step 1
                //Rect 2的角度与 原始 相反， 此处计算需 反过来 
                Single tY = hv_InH.I - 1 - RoiTool[1];
                // RoiTool[0] is the column, RoiTool[3] the radius; the row is flipped into the
                // mirrored image.
                Single tX = RoiTool[0];
                Single tRad = RoiTool[3];
                // The arc is bounded by the centre angle RoiTool[2] plus or minus half the span
                // RoiTool[4], in degrees converted to radians. Example: centre 90 and span 180
                // give 0 to π.
                Double t_phi_S = (RoiTool[2] - RoiTool[4] / 2) * Math.PI / 180;
                Double t_phi_E = (RoiTool[2] + RoiTool[4] / 2) * Math.PI / 180;
                // After clearing, the model holds exactly one circle object, and hv_Error receives
                // its index for the settings and queries below. The call passes 1 as the smoothing
                // sigma and ThresholdValue as the edge amplitude threshold.
                this.MgyCircle.ClearMetrologyObject("all");//每次检测前 先清理 测量对象
                hv_Error = this.MgyCircle.AddMetrologyObjectCircleMeasure(tY, tX, tRad, hv_Len1, hv_Sigma, 1, ThresholdValue, new HTuple("start_phi", "end_phi"), new HTuple(t_phi_S, t_phi_E)); //添一个 测量模型，首先加度量圆轮廓， 需求出实际的 轮廓 ,一共添加了 1个 测量对象
                // Up to DetectionNumber circles may be fitted from NumMeasure calipers. The
                // transition is passed as the enum name, so MTransition names must match HALCON's
                // values. "first" takes the first edge along each caliper, and edges scoring below
                // MgyScore are rejected.
                this.MgyCircle.SetMetrologyObjectParam(hv_Error, "num_instances", DetectionNumber); //可测量实例的数量
                this.MgyCircle.SetMetrologyObjectParam(hv_Error, "num_measures", this.NumMeasure); //实例化边缘数量
                this.MgyCircle.SetMetrologyObjectParam(hv_Error, "distance_threshold", hv_DistThreshold); //查找边缘的 距离阈值
                this.MgyCircle.SetMetrologyObjectParam(hv_Error, (new HTuple("measure_transition")), (new HTuple(eMTransition.ToString()))); //设置边缘的 转换类型  positive：亮到暗，negative：暗到亮，all：不论亮／暗do
                this.MgyCircle.SetMetrologyObjectParam(hv_Error, (new HTuple("measure_select")), (new HTuple("first")));//获取 边缘
                this.MgyCircle.SetMetrologyObjectParam(hv_Error, (new HTuple("min_score")), ((HTuple)MgyScore));///边缘 评分

                // The caliper rectangles depend only on the model geometry, so they can be read
                // before the model is applied.
                OutRoi = this.MgyCircle.GetMetrologyObjectMeasures("all", "all", out hv_Row1, out hv_Column);  //查找图像里面的 测量 圆卡尺 ROI
                // Measurement runs on hoRstImg, the mirrored and filtered image, not on hoInImg.
                this.MgyCircle.ApplyMetrologyModel(this.hoRstImg);

                HTuple tRows, tCols;
                // Edge points actually used in the fits, taken across all objects and instances
                // and drawn as 45-degree crosses of size 10.
                tRows = MgyCircle.GetMetrologyObjectResult((new HTuple("all")), (new HTuple("all")), (new HTuple("used_edges")), (new HTuple("row")));
                tCols = MgyCircle.GetMetrologyObjectResult((new HTuple("all")), (new HTuple("all")), (new HTuple("used_edges")), (new HTuple("column")));

                this.UsedEdges.GenCrossContourXld(tRows, tCols, 10, new HTuple(45).TupleRad());

                // Fitted circle contours, sampled at a resolution of 1.5.
                this.OutRst = this.MgyCircle.GetMetrologyObjectResultContour("all", "all", 1.5);//测量出轮廓

                // The four tuples are per instance and share indices, so element i of rads, Yc, Xc
                // and score describe the same circle.
                rads = this.MgyCircle.GetMetrologyObjectResult(hv_Error, "all", "result_type", "radius");//所有测量检测的 圆轮廓 半径
                Yc = this.MgyCircle.GetMetrologyObjectResult(hv_Error, "all", "result_type", "row"); //所有圆检测出的中心 Y 值， 以底部为原点，Y 向上
                Xc = this.MgyCircle.GetMetrologyObjectResult(hv_Error, "all", "result_type", "column");
                score = this.MgyCircle.GetMetrologyObjectResult(hv_Error, "all", "result_type", "score");

                // Flips each found centre row back into the bottom-origin frame used by the ROI
                // and display. Example: height 480 and a metrology row of 100 give Yc = 379.
                for (int i = 0; i < Yc.Length; i++) //需变一下 方向
                {
                    Yc[i] = hv_InH - 1 - Yc[i];
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }
        /// <summary>
        /// 判定新检测到的圆 是否接近，怎么处理，等等结果，测量的 方式，亚像素 就 满足
        /// </summary>
        private void SelectResult()
        {
            // InCircle and GenText are rebuilt from scratch each run.
            InCircle.Clear();
            GenText = string.Empty; //初始状态为空

            if (rads.Length > 0)
            {
                for (int i = 0; i < rads.Length; i++)
                {
                    // Builds one CircleBase per fitted instance, in fitting order, from the shared
                    // index i.
                    InCircle.Add(new CircleBase(Xc[i].F, Yc[i].F, rads[i].F, score[i].F));
                }
                // Capped at DetectionNumber, since only that many result slots exist. Example: 3
                // fits with DetectionNumber 2 give FoundNumber 2, while InCircle keeps all 3.
                FoundNumber = Math.Min(DetectionNumber, InCircle.Count); //找到实际的圆的个数
            }
            else
            {
                // A zero placeholder keeps InCircle non-empty; FoundNumber 0 keeps it out of the
                // results and markers.
                InCircle.Add(new CircleBase(0, 0, 0, 0));
                FoundNumber = 0; //找到实际的圆的个数
            }
            // The radius is scaled by the mean of the two pixel sizes. Example: 0.02 and 0.03 give
            // 0.025, so a 40-pixel radius becomes 1.0.
            float pixel = (AveragePixelH + AveragePixelW) / 2;
            for (int i = 0; i < InCircle.Count; i++)
            {
                // The centre is converted in place to world units, so CX and CY hold world values
                // from here on.
                ImageToWorld(ref InCircle[i].CX, ref InCircle[i].CY);
                //将半径 与 X 方向的像素 关联  AveragePixelW
                InCircle[i].CR *= pixel;
            }

            #region 填充结果 

            // Slots 0 to FoundNumber-1 get the converted circle, and GenText collects each
            // circle's text followed by a comma.
            for (int i = 0; i < FoundNumber; i++)
            {
                GenText += InCircle[i].ToString() + ",";
                this.SetResultData(PropertyRst.中心X.ToString(), i, this.InCircle[i].CX);
                this.SetResultData(PropertyRst.中心Y.ToString(), i, this.InCircle[i].CY);
                this.SetResultData(PropertyRst.半径.ToString(), i, this.InCircle[i].CR);
                this.SetResultData(PropertyRst.得分.ToString(), i, this.InCircle[i].score);
                this.SetResultData(PropertyRst.中心XY.ToString(), i, new PointF2(InCircle[i].CX, InCircle[i].CY)); 
            }
            // 如果结果如下，说明没有筛选掉全部的数据
            for (int i = FoundNumber; i < DetectionNumber; i++)
            {
                // Every remaining slot up to DetectionNumber is written with invalid markers and
                // score 0, so every slot changes on each run. Example: DetectionNumber 3 and
                // FoundNumber 1 mark slots 1 and 2 invalid.
                GenText += i.ToString() + " 结果无效,";
                this.SetResultData(PropertyRst.中心X.ToString(), i, InvalidValue);
                this.SetResultData(PropertyRst.中心Y.ToString(), i, InvalidValue);
                this.SetResultData(PropertyRst.半径.ToString(), i, InvalidValue);
                this.SetResultData(PropertyRst.得分.ToString(), i, 0f);
                this.SetResultData(PropertyRst.中心XY.ToString(), i, InvalidF2); 
            }
            #endregion
        }

        /// <summary>
        /// 显示控件生成 Marker
        /// </summary>
        public void AddRstMarkers()
        {
            //必须 先 删除原有的，否则会 二次显示
            this.hsDisplay.RemoveMarkerGroup(6);
            // Both overloads put all their markers in group 6, so the removal clears the previous
            // circles, labels and ROI together; hsDisplay must already be assigned.
            this.AddRstMarkers(this.hsDisplay);

        }
        /// <summary>
        /// 显示控件生成 Marker
        /// </summary>
        /// <param name="oDisplay"></param>
        public override void AddRstMarkers(Object oDisplay)
        {
            // A null display or a missing source image draws nothing.
            HSDisplay RelustHSdisplay = (HSDisplay)oDisplay;
            if (RelustHSdisplay == null) return;
            if (this.hsImage == null) return;

            // Marker names are the index plus a prefix plus the tool name, so several tools can
            // share one display without name clashes.
            string strImageCircle = "IC" + this.Name;
            string strText = "IN" + this.Name;

            int i;
            float tCol, tRow, tRad;
            for (i = 0; i < FoundNumber; i++)
            {
                // Centres are converted back from world units to image pixels for drawing.
                tCol = InCircle[i].CX;
                tRow = InCircle[i].CY;
                WorldToImage(ref tCol, ref tRow); //需 转为当前属性的 像素比
                // The radius is turned back into pixels with the mean of the two pixel sizes, as
                // SelectResult scaled it.
                tRad = InCircle[i].CR / ((this.AveragePixelH + this.AveragePixelW) / 2);//需把 半径转为 像素值

                // The arc uses the ROI values RoiTool[2] and RoiTool[4], the same centre angle and
                // span that bound the measured arc.
                RelustHSdisplay.AddCircularArcMarker(i.ToString() + strImageCircle, tCol, tRow, tRad, 0.001f, RoiTool[2], RoiTool[4], false);

                RelustHSdisplay.set_MarkerPenWidth(i.ToString() + strImageCircle, (hsPenWidth)2);
                // ToOle turns the Color into the OLE colour integer the display expects.
                RelustHSdisplay.set_MarkerColor(i.ToString() + strImageCircle, (hsColor)ColorTranslator.ToOle(eColor));
                RelustHSdisplay.set_MarkerGroup(i.ToString() + strImageCircle, 6);

                if (IsShowTxt)
                {
                    // Labels sit at the circle centre and show the same text that SelectResult
                    // adds to GenText.
                    RelustHSdisplay.AddLabelMarker(i.ToString() + strText, tCol, tRow, this.InCircle[i].ToString(), true);
                    RelustHSdisplay.set_MarkerColor(i.ToString() + strText, (hsColor)ColorTranslator.ToOle(System.Drawing.Color.Blue));
                    RelustHSdisplay.set_MarkerGroup(i.ToString() + strText, 6);
                }
            }
            //添加 Roi 区域
            if (!(ToolPty.ToolState) && !(IsUseEntireImage)) //如果 失去信任则需要 显示 Roi 区域
            {
                // The ROI square is drawn only after a failed run with a ROI in use. Its side is
                // twice RoiTool[3], so a radius of 50 gives a 100 square around the ROI centre.
                float tX = RoiTool[0];
                float tY = RoiTool[1];
                float tLen = RoiTool[3] * 2;
                RelustHSdisplay.AddRectangleMarker(Name + "Roi", tX, tY, tLen, tLen, false); //添加 发给他的 ROI
                RelustHSdisplay.set_MarkerColor(Name + "Roi", (hsColor)ColorTranslator.ToOle(System.Drawing.Color.Red));
                RelustHSdisplay.set_MarkerGroup(Name + "Roi", 6);
            }
        }
        /// <summary>
        /// 释放内存
        /// </summary>
        public override void Release()
        {
            // Frees the tool's HALCON objects; the metrology model is disposed too, so Execute
            // should not run on this instance afterwards.
            hsImage = null;
            // An input image handed in by another tool stays that tool's own.
            if (hoInImg != null && (InImageKey == null || hoInImg != InImageKey.hImage)) hoInImg.Dispose();
            // Each object is checked for null before disposal, since the result image and contours
            // exist only after a run.
            if (hoRstImg != null) hoRstImg.Dispose();
            if (OutRoi != null) OutRoi.Dispose();
            if (OutRst != null) OutRst.Dispose();
            if (UsedEdges != null) UsedEdges.Dispose();
            if (InRoi != null) InRoi.Dispose();
            if (MgyCircle != null) MgyCircle.Dispose();
            if (hoGreen != null) hoGreen.Dispose();
            if (hoRed != null) hoRed.Dispose();
            if (hoBlue != null) hoBlue.Dispose();
        }

        #endregion

        #region Tool 生成  查看结果的方法 ， 双击属性窗口， 拷贝， 参数文件存储 载入

        /// <summary>
        /// 评估 图像
        /// </summary>
        public override void Execute()
        {
            // The timing covers image refresh through result filling, stored in milliseconds in
            // EspTime.
            EspTime = 0;
            swh.Reset();
            swh.Start();
            this.RefreshInImage();
            // On a missing image only the verdict is updated; InCircle, FoundNumber and the
            // per-instance results keep their previous values.
            if (!IsValid)
            {
                ToolPty.ToolState = false;
                this.SetResultData(PropertyRst.判定值.ToString(), ToolPty.ToolState);
                return;
            }
            // Each step reads what the previous one wrote: hoInImg, then hoRstImg, then the fitted
            // tuples, then InCircle and the result slots.
            GenImageFromHs();
            ProcessImage();
            CacualInnerCircle();
            SelectResult();
            swh.Stop();
            EspTime = (float)swh.ElapsedMilliseconds;
            // The tool passes when at least one circle was found.
            ToolPty.ToolState = FoundNumber > 0;
            this.SetResultData(PropertyRst.判定值.ToString(), ToolPty.ToolState);
            //清除 垃圾 （内存回收机制）
            GC.WaitForPendingFinalizers();
            // A full collection after each run reclaims the many intermediate HALCON images that
            // the filter chain leaves unreferenced.
            GC.Collect();
        }
        /// <summary>
        /// 属性窗口
        /// </summary>
        /// <param name="frmText">属性窗口 标题 文本</param>
        /// <returns></returns>
        public override bool ShowPropertyDlg(string frmText)
        {
            // The dialog gets this instance, and the input image is prepared before it opens. The
            // dialog is disposed after it closes, and the call returns true only for OK.
            FrmCircleII frmPropertyDlg = new FrmCircleII(this);
            FormText = frmText;
            this.RefreshInImage();
            GenImageFromHs();
            Boolean tV = (frmPropertyDlg.ShowDialog() == DialogResult.OK);
            frmPropertyDlg.Dispose();
            return tV;
        }

        /// <summary>
        /// 复制一个相同的名称工具，生成新的名称与唯一结果，除了尺寸 与 坐标值
        /// </summary>
        public override void DuplicateTool(string sltName)
        {
            // Settings are copied only when the named tool exists and is a dvCircleII; otherwise
            // only the input and results are regenerated. hsDisplay, InputView and InputImage are
            // not copied.
            if (toolInst.ContainsKey(sltName))
            {
                dvCircleII oTool = toolInst[sltName] as dvCircleII;
                if (oTool != null)
                {
                    InImage = oTool.InImage.Clone();
                    IsUseEntireImage = oTool.IsUseEntireImage;
                    IsInvert = oTool.IsInvert;
                    IsProcessEnable = oTool.IsProcessEnable;
                    IsGrayOpening = oTool.IsGrayOpening;
                    IsGrayClosing = oTool.IsGrayClosing;
                    IsScaleImage = oTool.IsScaleImage;
                    IsUseMedian = oTool.IsUseMedian;
                    IsErosionRect = oTool.IsErosionRect;
                    IsDilationRect = oTool.IsDilationRect;
                    OpeningSize = oTool.OpeningSize;
                    ClosingSize = oTool.ClosingSize;
                    MedianSize = oTool.MedianSize;
                    ErosionSize = oTool.ErosionSize;
                    DilationSize = oTool.DilationSize;
                    fMult2D = oTool.fMult2D;
                    iAdd2D = oTool.iAdd2D;

                    DistThreshold = oTool.DistThreshold;
                    DetectionNumber = oTool.DetectionNumber;
                    ThresholdValue = oTool.ThresholdValue;
                    NumMeasure = oTool.NumMeasure;
                    ExpectRadius = oTool.ExpectRadius;
                    SampWidth = oTool.SampWidth;
                    SampLen1 = oTool.SampLen1;
                    MgyScore = oTool.MgyScore;
                    eColor = oTool.eColor;
                    eMTransition = oTool.eMTransition;
                    eGrayType = oTool.eGrayType;
                    IsShowTxt = oTool.IsShowTxt;

                    // Each ROI entry is cloned and each offset copied by index, so this tool's
                    // RoiPty and RoiOffset must be at least as long as the source's.
                    int roiLength = oTool.RoiPty.Length;
                    for (int i = 0; i < roiLength; i++)
                    {
                        RoiPty[i] = oTool.RoiPty[i].Clone();
                        RoiOffset[i] = oTool.RoiOffset[i];
                    }
                    oTool = null;
                }
            }
            // Regenerating the input image and results makes the copy use the cloned InImage and a
            // result layout sized for the copied DetectionNumber.
            GenToolInImage();
            InitializeResultData();
        }
        /// <summary>
        /// 序列  用于保存恢复 参数,需要注意 视图名称 与 图像名称 至少有一个录入
        /// </summary>
        /// <param name="xEl"></param>
        public override void SaveParameters(XmlElement xEl)
        {
            // Attribute names must match the case labels in LoadParameters; a name that differs is
            // saved but never read back.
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

            // Numbers are written with Convert.ToString and read back with Convert.ToSingle or
            // Convert.ToInt32, both using the current culture.
            xEl.SetAttribute("fMult2D", Convert.ToString(fMult2D));
            xEl.SetAttribute("iAdd2D", Convert.ToString(iAdd2D));

            xEl.SetAttribute("DistThreshold", Convert.ToString(DistThreshold));
            xEl.SetAttribute("DetectionNumber", Convert.ToString(DetectionNumber));
            xEl.SetAttribute("ThresholdValue", Convert.ToString(ThresholdValue));
            xEl.SetAttribute("NumMeasure", Convert.ToString(NumMeasure));
            xEl.SetAttribute("ExpectRadius", Convert.ToString(ExpectRadius));
            xEl.SetAttribute("SampWidth", Convert.ToString(SampWidth));
            xEl.SetAttribute("SampLen1", Convert.ToString(SampLen1));
            xEl.SetAttribute("MgyScore", Convert.ToString(MgyScore));
            // The colour is stored as its ARGB integer and the two enums as integers, so
            // reordering MTransition or MToGrayType changes what a saved file loads as.
            xEl.SetAttribute("eColor", eColor.ToArgb().ToString());
            xEl.SetAttribute("eMTransition", ((int)eMTransition).ToString());
            xEl.SetAttribute("eGrayType", ((int)eGrayType).ToString());
            xEl.SetAttribute("IsShowTxt", IsShowTxt.ToString());
            // ROI settings go into a child element named RoiPty, which LoadParameters finds by
            // that name prefix.
            XmlElement RoiEl = xEl.OwnerDocument.CreateElement("RoiPty");
            xEl.AppendChild(RoiEl);
            ucRectRoi.SaveParameters(RoiEl, this.RoiPty, RoiOffset); //固定命名类型
        }
        /// <summary>
        /// 载入参数
        /// </summary>
        /// <param name="xNode"></param>
        public override void LoadParameters(XmlNode xNode)
        {
            // Attributes are matched by name in any order; unknown names are ignored, and missing
            // ones leave the current values in place.
            int rt = xNode.Attributes.Count;
            for (int i = 0; i < rt; i++)
            {
                switch ((string)xNode.Attributes[i].Name)
                {
                    case "TlName": InImage.ToolName = (String)xNode.Attributes[i].Value; break;
                    case "RstName": InImage.ResultName = (String)xNode.Attributes[i].Value; break;
                    case "InstTxt": InImage.InstanceTxt = (String)xNode.Attributes[i].Value; break;
                    case "IsUseEntireImage": this.IsUseEntireImage = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "IsProcessEnable": this.IsProcessEnable = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "IsInvert": this.IsInvert = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "IsScaleImage": this.IsScaleImage = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "IsUseMedian": this.IsUseMedian = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "IsErosionRect": this.IsErosionRect = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "IsDilationRect": this.IsDilationRect = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "IsGrayOpening": this.IsGrayOpening = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "IsGrayClosing": this.IsGrayClosing = Convert.ToBoolean(xNode.Attributes[i].Value); break;

                    case "DistThreshold": this.DistThreshold = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    // fMult2D is saved from a double but read back as Single, so it is reloaded at
                    // float precision.
                    case "fMult2D": this.fMult2D = Convert.ToSingle(xNode.Attributes[i].Value); break;
                    case "iAdd2D": this.iAdd2D = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "OpeningSize": this.OpeningSize = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "ClosingSize": this.ClosingSize = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "MedianSize": this.MedianSize = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "ErosionSize": this.ErosionSize = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "DilationSize": this.DilationSize = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "DetectionNumber": this.DetectionNumber = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "ThresholdValue": this.ThresholdValue = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "NumMeasure": this.NumMeasure = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "SampWidth": this.SampWidth = Convert.ToSingle(xNode.Attributes[i].Value); break;
                    case "ExpectRadius": this.ExpectRadius = Convert.ToSingle(xNode.Attributes[i].Value); break;
                    case "SampLen1": this.SampLen1 = Convert.ToSingle(xNode.Attributes[i].Value); break;
                    case "MgyScore": this.MgyScore = Convert.ToSingle(xNode.Attributes[i].Value); break;
                    case "eColor": this.eColor = System.Drawing.Color.FromArgb(Convert.ToInt32(xNode.Attributes[i].Value)); break;
                    case "eMTransition": this.eMTransition = (MTransition)Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "eGrayType": this.eGrayType = (MToGrayType)Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "IsShowTxt": this.IsShowTxt = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                }
            }

            // Every child whose name starts with "RoiPty" is passed to the ROI loader in turn.
            foreach (XmlNode rEl in xNode.ChildNodes)
            {
                if (rEl.Name.StartsWith("RoiPty"))
                {
                    ucRectRoi.LoadParameters(rEl, this.RoiPty, this.RoiOffset); //固定命名类型
                }
            }
            // After loading, the input image and the result layout are rebuilt so DetectionNumber
            // and the image source take effect.
            this.GenToolInImage();
            this.InitializeResultData();
        }
        /// <summary>
        /// 工具重新生成 尺寸，， 不 初始化 RoiPty 变量
        /// </summary>
        public override void InitializeAddTool()
        {
            // Only the result entries are rebuilt; ROI settings are left as they are.
            this.InitializeResultData();
        }
        /// <summary>
        /// 移除工作流中已经定义的变量
        /// </summary>
        /// <param name="RmName"></param>
        public override void UpdateInVarName(string RmName)
        {
            //工作流中移出 InVarNameList 中相同项，
            if (InImage.ToolName.Equals(RmName))
            {
                // If the removed tool supplied the input image or any ROI, that reference is reset
                // so the tool no longer points at a variable that has gone.
                InImage.Initialize(); //清自身
            }
            // Loops over RoiLength entries of RoiPty.
            for (int i = 0; i < RoiLength; i++)
            {
                if (RoiPty[i].ToolName.Equals(RmName))
                {
                    RoiPty[i].Initialize(); //清自身
                }
            }
        }
        #endregion
    }
}
