/*
 * Implements a 2D code reading tool on top of DvHnBase. The constructor allocates the HALCON
 * objects and sets defaults: auto symbol type, one expected code and a 500 ms timeout. The public
 * properties hold settings that SaveParameters writes as XML attributes, LoadParameters reads back
 * and DuplicateTool copies from another instance. Execute refreshes and converts the input, reads
 * codes, optionally sorts them by position, fills one result slot per expected code, pads the
 * missing ones and sets the pass state. Release disposes the HALCON objects but skips the input
 * image when it is shared with the input key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Drawing.Design;
using BelnoTor.ToolBase;
using BelnoTor.ParticularTool.ToolForm;
using BelnoTor.GlobalConstant;
using HalconDotNet;
using HSDISPLAYLib;
using HSCLASSLIBRARYLib;
namespace BelnoTor.ParticularTool
{
    /// <summary>
    /// 2维码识别
    /// </summary>
    public partial class dv2DCode : DvHnBase
    {
        #region PropertyNames
        /// <summary>
        /// Result keys are the enum member names in declaration order, so
        /// PropertyNames[(int)PropertyRst.X] and PropertyRst.X.ToString() give the same key.
        /// </summary>
        public static string[] PropertyNames
        {
            get { return Enum.GetNames(typeof(PropertyRst)); }
        }
        public enum PropertyRst
        {
            判定值,
            识别结果,
            识别个数,
            X,
            Y,
            XY,
            角度,
            内容,
            用户判断
        }

        #endregion PropertyNames

        #region 构造函数
        /// <summary>
        /// RoiEY is set before IniToolRoiData so the ROI data is built as a rectangle. DataStrings
        /// starts as { DefaultTxt }, so the first results read as "no code" until a read replaces
        /// them.
        /// </summary>
        public dv2DCode(ToolProperty tPy)
        {
            Name = tPy.ToolName;
            ToolPty = tPy;

            hoInImg = new HImage();
            hoSymbolXLD = new HXLDCont();
            InRoi = new HRegion();
            hoUndecodXld = new HXLD();
            hoForeground = new HRegion();
            hoBackground = new HRegion();
            hv_CodeHandle = new HDataCode2D();//编码类

            RoiEY = RoiType.Rectangle;
            IniToolRoiData();
            DetectionNumber = 1;
            // "auto" makes the first ReadCode2D detect the symbol type through CheckCodesType.
            CodeType = "auto";//默认参数自动识别

            // Add 0 and multiply 1.0 make ScaleImage leave gray values unchanged until the user
            // changes them.
            iAdd2D = 0;     //灰度映射    
            fMult2D = 1.0;

            MedianSize = 3;
            ErosionSize = 3;
            DilationSize = 3;
            OpeningSize = 3;

            Yc = new HTuple();
            Xc = new HTuple();
            Phi = new HTuple();
            Len1 = new HTuple();
            Len2 = new HTuple();

            IsShowText = true;
            IsProcessEnable = false;
            DefaultVar = "maximum_recognition";
            DefaultTxt = "NULL";
            JudgeLen = 0;
            DataStrings = new string[] { DefaultTxt };
            ePosSort = PosSortType.X方向;

            // Timeout for one search in milliseconds; a value of zero or less disables it in
            // ReadCode2D.
            iTimeOut = 500;


        }
        #endregion 构造函数

        #region 公开变量
        /// <summary>
        /// HSDisplay
        /// </summary>
        public HSDisplay hsDisplay { get; set; }
        /// <summary>
        /// 输出原图像
        /// </summary>
        public HImage hoInImg;
        /// <summary>
        /// 处理图像
        /// </summary>
        public HImage hoRstImg;
        /// <summary>
        /// Data-code model shared by detection, training and reading. It is rebuilt by
        /// GenCodeHandle, CheckCodesType and TrainDataCode, or loaded from CodeModelName.
        /// </summary>
        private HDataCode2D hv_CodeHandle;
        /// <summary>
        /// Contours of the symbols found by the last FindDataCode2d call, in crop coordinates.
        /// </summary>
        public HXLDCont hoSymbolXLD;
        /// <summary>
        /// Undecoded candidate contours, filled only when IsPersistence is on and something
        /// decoded.
        /// </summary>
        public HXLD hoUndecodXld;
        /// <summary>
        /// 识别区域
        /// </summary>
        public HRegion InRoi;
        public HRegion hoForeground;
        public HRegion hoBackground;
        /// <summary>
        /// 字符结果
        /// </summary>
        public int RstNo = 0;//结果
        /// <summary>
        /// 是否显示文本
        /// </summary>
        public bool IsShowText;
        /// <summary>
        /// Search timeout in milliseconds; only positive values are applied.
        /// </summary>
        public int iTimeOut;
        /// <summary>
        /// Pixel type handed to GenImageInterleaved when building the image from a color buffer.
        /// </summary>
        private const string dataType = "byte";
        /// <summary>
        /// 训练参数
        /// </summary>
        public HTuple hv_TrainParValues;
        /// <summary>
        /// Recognition preset passed when a model is created: standard_recognition,
        /// enhanced_recognition or maximum_recognition.
        /// </summary>
        public string DefaultVar;
        /// <summary>
        /// 排序方向
        /// </summary>
        public PosSortType ePosSort;
        /// <summary>
        /// 是否排序
        /// </summary>
        public bool IsSort;
        /// <summary>
        /// ISO/IEC 15415 grades of the first decoded symbol; set to null on every read and filled
        /// only with persistence enabled.
        /// </summary>
        public string[] QualityIso1415;
        public string[] QualityIso1416;
        public string InputView { get; set; }
        public string InputImage { get; set; }
        /// <summary>
        /// 训练图像文件 这个属性仅用于控制读入文件。
        /// 训练方式不支持加载路径下全部图像
        /// </summary>
        public string[] TrainImageFiles { get; set; }
        /// <summary>
        /// Path of the trained model file, e.g. sFilePath "Cfg" and Name "Code1" give
        /// "Cfg\Code1.bcm"; TrainDataCode writes it and ReadCode2D reads it.
        /// </summary>
        public string CodeModelName
        {
            get { return sFilePath + "\\" + Name + ".bcm"; }
        }
        /// <summary>
        /// Decoded strings of the last read, in detection order and index-aligned with Xc, Yc and
        /// Phi.
        /// </summary>
        public string[] DataStrings { get; set; }
        public bool IsReadOK { get; set; }
        /// <summary>
        /// 判断输入是否彩色图片
        /// </summary>
        public bool IsColorImage
        {
            get { return hsImage.Type == hsImageType.hsImage32bppRgb; }
        }
        /// <summary>
        /// 使用全图识别
        /// </summary>
        public bool IsUseEntireImage { get; set; }
        /// <summary>
        /// 是否启用训练
        /// </summary>
        public bool IsTrainEnable { get; set; }
        /// <summary>
        /// 定位类型
        /// </summary>
        public string CodeType { get; set; }
        /// <summary>
        /// 反色处理
        /// </summary>
        public bool IsInvert { get; set; }
        /// <summary>
        /// 处理图像使能
        /// </summary>
        public bool IsProcessEnable { get; set; }
        /// <summary>
        /// 乘数处理开
        /// </summary>
        public bool IsScaleImage { get; set; }
        /// <summary>
        /// 乘数修正系数
        /// </summary>
        public double fMult2D { get; set; }
        /// <summary>
        /// 加数修正系数
        /// </summary>
        public int iAdd2D { get; set; }
        /// <summary>
        /// 开启
        /// </summary>
        public bool IsGrayOpening { get; set; }
        /// <summary>
        /// 使用中值滤波
        /// </summary>
        public bool IsUseMedian { get; set; }
        /// <summary>
        /// 使用腐蚀[矩形]
        /// </summary>
        public bool IsErosionRect { get; set; }
        /// <summary>
        /// 使用膨胀[矩形]
        /// </summary>
        public bool IsDilationRect { get; set; }
        /// <summary>
        /// 开运算
        /// </summary>
        public int OpeningSize { get; set; }
        /// <summary>
        /// 中值滤波
        /// </summary>
        public int MedianSize { get; set; }
        /// <summary>
        /// 腐蚀
        /// </summary>
        public int ErosionSize { get; set; }
        /// <summary>
        /// 膨胀
        /// </summary>
        public int DilationSize { get; set; }
        /// <summary>
        /// 判断长度
        /// </summary>
        public bool IsJudgeLen { get; set; }
        /// <summary>
        /// 判断文本
        /// </summary>
        public bool IsJudgeTxt { get; set; }
        /// <summary>
        /// Text each decoded string must equal exactly when IsJudgeTxt is on.
        /// </summary>
        public string JudgeContext { get; set; }
        /// <summary>
        /// Length each decoded string must have when IsJudgeLen is on.
        /// </summary>
        public int JudgeLen { get; set; }
        /// <summary>
        /// 默认文本
        /// </summary>
        public string DefaultTxt { get; set; }
        /// <summary>
        /// 启用持续性
        /// </summary>
        public bool IsPersistence { get; set; }
        public string[] DataCodeQualityNames { get { return Enum.GetNames(typeof(DataCodeQuality)); } }
        /// <summary>
        /// Raised by TrainDataCode and TrainImage with a success flag and message; the sender is
        /// always null.
        /// </summary>
        public event EventHandler<TrainCodeProcessChangedArgs> TrainCodeChangedNotify;
        /// <summary>
        /// Symbol types in the order auto-detection tries them; the first one that decodes is kept.
        /// </summary>
        public string[] SymbolTypes = new string[] { "Data Matrix ECC 200", "QR Code", "Micro QR Code", "PDF417", "Aztec Code", "GS1 DataMatrix", "GS1 QR Code", "GS1 Aztec Code" };

        #endregion 公开变量

        #region 私有变量

        /// <summary>
        /// Oriented boxes of the last read: centre row (Yc, flipped back to the ROI's row
        /// convention), column, angle in radians and half lengths, one entry per decoded symbol.
        /// </summary>
        private HTuple Xc;
        private HTuple Yc;
        private HTuple Phi;
        private HTuple Len1;
        private HTuple Len2;
        /// <summary>
        /// Decoded strings joined by commas, or DefaultTxt when nothing decoded; exposed through
        /// ShowText.
        /// </summary>
        private String GenText = string.Empty;

        #endregion 私有变量

        #region DvRetoolBase 继承

        /// <summary>
        /// Rebuilds the result dictionary: the pass flag starts false, the count starts at
        /// DetectionNumber, and the X, Y, angle, point, content and judgement slots become
        /// per-instance dictionaries of the matching value type.
        /// </summary>
        public override void InitializeResultData()
        {
            ResultDataDictIni();
            SetResultData(PropertyNames[(int)PropertyRst.判定值], false);
            SetResultData(PropertyNames[(int)PropertyRst.识别结果], GenText);
            SetResultData(dv2DCode.PropertyRst.识别个数.ToString(), DetectionNumber);
            SetResultData(dv2DCode.PropertyRst.X.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(dv2DCode.PropertyRst.Y.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(dv2DCode.PropertyRst.角度.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(dv2DCode.PropertyRst.XY.ToString(), GenInstanceDict(QuoteType.Point));
            SetResultData(dv2DCode.PropertyRst.内容.ToString(), GenInstanceDict(QuoteType.String));
            SetResultData(dv2DCode.PropertyRst.用户判断.ToString(), GenInstanceDict(QuoteType.Bool));
        }

        /// <summary>
        /// The dictionary is rebuilt only when the count actually changes, because rebuilding
        /// discards all stored results.
        /// </summary>
        public void SetResultDataIni(int Number)
        {
            if (DetectionNumber != Number)
            {
                DetectionNumber = Number;
                InitializeResultData();
            }
        }

        /// <summary>
        /// 显示文本
        /// </summary>
        public override string ShowText
        {
            get { return GenText; }
        }

        #endregion DvRetoolBase 继承

        #region 方案修改后新增的方法
        /// <summary>
        /// 刷新本工具关联的输入图像
        /// </summary>
        public void RefreshToolInImage()
        {
            // The image and view names are recorded only when refreshing the input succeeds.
            if (RefreshInImage())
            {
                InputImage = InImageKey.ImageName;
                InputView = InImageKey.ViewName;
            }
        }

        #endregion

        #region 初始化时使用
        /// <summary>
        /// 初始化，处理当前图像传入流程
        /// </summary>
        /// <param name="sFileName"></param>
        public void ReadImage(string sFileName)
        {
            // Nothing is loaded when no display image exists yet; after loading, the HALCON copy
            // is regenerated from it.
            if (hsImage != null)
            {
                hsImage.Load(sFileName);
                GenImageFromHs();
            }
        }
        /// <summary>
        /// Preview path: refreshes the input, then builds the unmirrored crop and filters it into
        /// hoRstImg without decoding.
        /// </summary>
        public void ShowProcessImage()
        {
            RefreshInImage();
            if (hsImage != null)
            {
                GenImageFromHs();
                GenRstImage();
                ProcessImage();
            }
        }
        #endregion 初始化时使用

        #region 工具执行方法
        /// <summary>
        /// 全局Execute，调用核心算法
        /// </summary>
        override public void Execute()
		{
			// Timing covers the whole run; the early return on a missing image skips the stop, so
			// EspTime stays 0 in that case.
			EspTime = 0f;
			swh.Reset();
            swh.Start();
            GenText = string.Empty;
            //从关联工具中，拿到输入图像
            RefreshInImage();
            //如果输入图像为空，则返回
            if (hsImage == null)
            {
                // With no input image, only the pass value is written; all other result slots keep
                // their previous values.
                ToolPty.ToolState = false;
                SetResultData(PropertyRst.判定值.ToString(), false);

                return;
            }
            //获取输入图像的引用
            GenImageFromHs();
            //执行算法
            ReadCode2D();
            //获得识别到的数量
            int rNo = Math.Min(DetectionNumber, Xc.Length);
            // The found count is capped at DetectionNumber, e.g. 3 expected and 2 decoded gives 2.
            SetResultData(PropertyRst.识别个数.ToString(), rNo);
            // Each entry keeps its detection index so sorting does not lose the link to its angle
            // and text.
            List<RdBase> xyRst = new List<RdBase>();
            for (int i = 0; i < rNo; i++)
            {
                xyRst.Add(new RdBase(i, Xc[i].F, Yc[i].F, DataStrings[i]));
            }
            //根据设置进行排序
            if (IsSort)
            {
                // Sorting is ascending on image coordinates, before ImageToWorld; a Y direction
                // sorts by row, any other setting by column.
                if (ePosSort == PosSortType.Y方向)
                    xyRst.Sort(delegate (RdBase A, RdBase B) { return A.Y.CompareTo(B.Y); });
                else
                    xyRst.Sort(delegate (RdBase A, RdBase B) { return A.X.CompareTo(B.X); });
            }
            //遍历结果，拼结果
            bool IsRaplace = true;
            // IsRaplace and IsNumberEqual accumulate over all codes for the overall verdict, while
            // IsTrue is reset for each code.
            bool IsNumberEqual = true;
            bool IsTrue = true;
            for (int i = 0; i < rNo; i++)
            {
                IsTrue = true;
                var x = xyRst[i].X;
                var y = xyRst[i].Y;
                // Coordinates are passed through ImageToWorld by reference, and the converted
                // values are what get stored in sorted slot i.
                ImageToWorld(ref x, ref y);
                //写数据
                SetResultData(PropertyRst.X.ToString(), i, x);
                SetResultData(PropertyRst.Y.ToString(), i, y);
                // Phi and DataStrings are read at the code's detection index, so angle, text and
                // judgement stay with the sorted position.
                int k = xyRst[i].Idx;
                // Radians to degrees, e.g. 1.5708 becomes about 90.
                SetResultData(PropertyRst.角度.ToString(), i, (float)(180f * Phi[k].F / Math.PI));
                SetResultData(PropertyRst.XY.ToString(), i, new PointF2(x, y));
                SetResultData(PropertyRst.内容.ToString(), i, DataStrings[k]);
                GenText = GenText + DataStrings[k] + ",";
                // Per-code judgement: with both checks on, a code passes only if its length
                // matches JudgeLen and its text equals JudgeContext.
                if (IsJudgeLen)
                {
                    IsTrue &= DataStrings[k].Length.Equals(JudgeLen);
                }
                if (IsJudgeTxt)
                {
                    IsTrue &= DataStrings[k].Equals(JudgeContext);
                }
                SetResultData(PropertyRst.用户判断.ToString(), i, IsTrue);
                IsRaplace &= DataStrings[i].Equals(JudgeContext);
                IsNumberEqual &= DataStrings[i].Length.Equals(JudgeLen);
            }
            //末尾填充
            for (int i = rNo; i < DetectionNumber; i++)
            {
                // Slots from the found count up to DetectionNumber get zeros, DefaultTxt and
                // false; e.g. 3 expected and 1 found pads slots 1 and 2.
                SetResultData(PropertyRst.X.ToString(), i, 0f);
                SetResultData(PropertyRst.Y.ToString(), i, 0f);
                SetResultData(PropertyRst.角度.ToString(), i, (float)0);
                SetResultData(PropertyRst.XY.ToString(), i, new PointF2(0, 0));
                SetResultData(PropertyRst.内容.ToString(), i, DefaultTxt);
                SetResultData(PropertyRst.用户判断.ToString(), i, false);
            }
            //填充判定值
            ToolPty.ToolState = (DataStrings.Length == DetectionNumber) && !string.Equals(DataStrings[0], DefaultTxt);
            if (IsJudgeLen) ToolPty.ToolState &= IsNumberEqual;
            if (IsJudgeTxt) ToolPty.ToolState &= IsRaplace;
            // Drops the trailing separator, e.g. "A,B," becomes "A,B"; with no codes the text
            // falls back to DefaultTxt.
            GenText = GenText.TrimEnd(',');
            if (string.IsNullOrEmpty(GenText))
            {
                GenText = DefaultTxt;
            }
            //写结果数据
            SetResultData(PropertyRst.判定值.ToString(), ToolPty.ToolState);
            SetResultData(PropertyRst.识别结果.ToString(), GenText);
            swh.Stop();
            // Elapsed milliseconds of the run, read from the stopwatch.
            EspTime = swh.ElapsedMilliseconds;
        }
        /// <summary>
        /// 显示配置界面
        /// </summary>
        /// <param name="frmText"></param>
        /// <returns></returns>
        override public bool ShowPropertyDlg(string frmText)
        {
            // The form receives this instance, and the input is refreshed and converted before it
            // opens so the form starts from the current image; the form is disposed after closing.
            Frm2DCode frmProp = new Frm2DCode(this);
            FormText = frmText;
            RefreshInImage();
            GenImageFromHs();
            bool isOK = frmProp.ShowDialog() == DialogResult.OK;
            frmProp.Dispose();
            return isOK;
        }

        #endregion 工具执行方法

        #region 参数保存与加载
        /// <summary>
        /// 复制工具参数
        /// </summary>
        /// <param name="sltName"></param>
        override public void DuplicateTool(string sltName)
        {
            // Settings are copied only from an instance with that name that is also a dv2DCode; in
            // every case the input link and result data are rebuilt afterwards.
            if (toolInst.ContainsKey(sltName))
            {
                var sltTool = toolInst[sltName] as dv2DCode;
                if (sltTool != null)
                {
                    // The input reference and each ROI entry are cloned, while value settings are
                    // assigned directly.
                    InImage = sltTool.InImage.Clone();
                    IsUseEntireImage = sltTool.IsUseEntireImage;
                    CodeType = sltTool.CodeType;
                    DetectionNumber = sltTool.DetectionNumber;
                    //处理
                    IsInvert = sltTool.IsInvert;
                    IsProcessEnable = sltTool.IsProcessEnable;
                    IsGrayOpening = sltTool.IsGrayOpening;
                    IsScaleImage = sltTool.IsScaleImage;
                    IsUseMedian = sltTool.IsUseMedian;
                    IsErosionRect = sltTool.IsErosionRect;
                    IsDilationRect = sltTool.IsDilationRect;
                    IsTrainEnable = sltTool.IsTrainEnable;
                    iTimeOut = sltTool.iTimeOut;
                    IsPersistence = sltTool.IsPersistence;
                    //开关
                    IsShowText = sltTool.IsShowText;
                    OpeningSize = sltTool.OpeningSize;
                    MedianSize = sltTool.MedianSize;
                    ErosionSize = sltTool.ErosionSize;
                    DilationSize = sltTool.DilationSize;
                    DefaultVar = sltTool.DefaultVar;
                    fMult2D = sltTool.fMult2D;
                    iAdd2D = sltTool.iAdd2D;
                    IsJudgeLen = sltTool.IsJudgeLen;
                    IsJudgeTxt = sltTool.IsJudgeTxt;
                    DefaultTxt = sltTool.DefaultTxt;
                    JudgeContext = sltTool.JudgeContext;
                    JudgeLen = sltTool.JudgeLen;
                    IsSort = sltTool.IsSort;
                    ePosSort = sltTool.ePosSort;
                    // The loop uses the source's ROI count to index this tool's RoiPty and
                    // RoiOffset arrays as well.
                    int RoiNumber = sltTool.RoiPty.Length;
                    for (int i = 0; i < RoiNumber; i++)
                    {
                        RoiPty[i] = sltTool.RoiPty[i].Clone();
                        RoiOffset[i] = sltTool.RoiOffset[i];
                    }

                }
                sltTool = null;
            }
            GenToolInImage();
            InitializeResultData();
        }
        /// <summary>
        /// 保存工具参数
        /// </summary>
        /// <param name="xEl"></param>
        override public void SaveParameters(XmlElement xEl)
        {
            // DetectionNumber is saved as "CodeNumber", ePosSort as its integer value, and
            // booleans as "True" or "False", matching the conversions in LoadParameters.
            xEl.SetAttribute("TlName", InImage.ToolName);
            xEl.SetAttribute("RstName", InImage.ResultName);
            xEl.SetAttribute("InstTxt", InImage.InstanceTxt);
            xEl.SetAttribute("IsUseEntireImage", Convert.ToString(IsUseEntireImage));
            xEl.SetAttribute("CodeType", CodeType);
            xEl.SetAttribute("CodeNumber", Convert.ToString(DetectionNumber));
            xEl.SetAttribute("IsInvert", Convert.ToString(IsInvert));
            xEl.SetAttribute("IsProcessEnable", Convert.ToString(IsProcessEnable));
            xEl.SetAttribute("IsGrayOpening", Convert.ToString(IsGrayOpening));
            xEl.SetAttribute("IsScaleImage", Convert.ToString(IsScaleImage));
            xEl.SetAttribute("IsUseMedian", Convert.ToString(IsUseMedian));
            xEl.SetAttribute("IsErosionRect", Convert.ToString(IsErosionRect));
            xEl.SetAttribute("IsDilationRect", Convert.ToString(IsDilationRect));
            xEl.SetAttribute("IsTrainEnable", Convert.ToString(IsTrainEnable));
            xEl.SetAttribute("IsPersistence", Convert.ToString(IsPersistence));
            xEl.SetAttribute("IsShowText", Convert.ToString(IsShowText));
            xEl.SetAttribute("OpeningSize", Convert.ToString(OpeningSize));
            xEl.SetAttribute("MedianSize", Convert.ToString(MedianSize));
            xEl.SetAttribute("ErosionSize", Convert.ToString(ErosionSize));
            xEl.SetAttribute("DilationSize", Convert.ToString(DilationSize));
            xEl.SetAttribute("DefaultVar", Convert.ToString(DefaultVar));
            xEl.SetAttribute("fMult2D", Convert.ToString(fMult2D));
            xEl.SetAttribute("iAdd2D", Convert.ToString(iAdd2D));
            xEl.SetAttribute("iTimeOut", Convert.ToString(iTimeOut));
            xEl.SetAttribute("IsJudgeLen", Convert.ToString(IsJudgeLen));
            xEl.SetAttribute("IsJudgeTxt", Convert.ToString(IsJudgeTxt));
            xEl.SetAttribute("DefaultTxt", Convert.ToString(DefaultTxt));
            xEl.SetAttribute("JudgeContext", Convert.ToString(JudgeContext));
            xEl.SetAttribute("JudgeLen", Convert.ToString(JudgeLen));
            xEl.SetAttribute("IsSort", Convert.ToString(IsSort));
            xEl.SetAttribute("ePosSort", Convert.ToString((int)ePosSort));
            // ROI settings go into a child element named "RoiPty", written by ucRectRoi.
            XmlElement xRoiPty = xEl.OwnerDocument.CreateElement("RoiPty");
            xEl.AppendChild(xRoiPty);
            ucRectRoi.SaveParameters(xRoiPty, RoiPty, RoiOffset);
        }
        /// <summary>
        /// 加载工具参数
        /// </summary>
        /// <param name="xNode"></param>
        override public void LoadParameters(XmlNode xNode)
        {
            // Attributes are matched by name: unknown names are ignored, and settings with no
            // attribute keep their current value.
            int nNumber = xNode.Attributes.Count;
            for (int i = 0; i < nNumber; i++)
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
                    case "CodeType":
                        CodeType = xNode.Attributes[i].Value;
                        break;
                    case "CodeNumber":
                        DetectionNumber = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "iTimeOut":
                        iTimeOut = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "IsPersistence":
                        IsPersistence = Convert.ToBoolean(xNode.Attributes[i].Value);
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
                    case "IsTrainEnable":
                        IsTrainEnable = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;
                    case "IsShowText":
                        IsShowText = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;
                    case "fMult2D":
                        // Read as a float and widened into the double property.
                        fMult2D = Convert.ToSingle(xNode.Attributes[i].Value);
                        break;
                    case "iAdd2D":
                        iAdd2D = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "OpeningSize":
                        OpeningSize = Convert.ToInt32(xNode.Attributes[i].Value);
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
                    case "DefaultVar":
                        DefaultVar = xNode.Attributes[i].Value;
                        break;
                    case "IsJudgeTxt":
                        IsJudgeTxt = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;
                    case "IsJudgeLen":
                        IsJudgeLen = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;
                    case "DefaultTxt":
                        DefaultTxt = xNode.Attributes[i].Value;
                        break;
                    case "JudgeContext":
                        JudgeContext = xNode.Attributes[i].Value;
                        break;
                    case "JudgeLen":
                        JudgeLen = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "IsSort":
                        IsSort = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;
                    case "ePosSort":
                        // The saved integer is cast straight back to the enum.
                        ePosSort = (PosSortType)Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    default:
                        break;
                }
            }
            foreach (XmlNode xChild in xNode.ChildNodes)
            {
                // Any child whose name starts with "RoiPty" is passed to ucRectRoi for the ROI
                // data.
                if (xChild.Name.StartsWith("RoiPty"))
                {
                    ucRectRoi.LoadParameters(xChild, RoiPty, RoiOffset);
                }
            }
            GenToolInImage();
            // Whatever was saved, a loaded tool starts in ROI mode rather than whole-image mode.
            IsUseEntireImage = false;
            InitializeResultData();
        }
        /// <summary>
        /// 初始化添加的工具
        /// </summary>
        override public void InitializeAddTool()
        {
            InitializeResultData();
        }
        #endregion 参数保存与加载

        #region 图像处理

        /// <summary>
        /// 更新匹配更新输入
        /// </summary>
        /// <param name="RmName"></param>
        override public void UpdateInVarName(string RmName)
        {
            // When a tool named RmName goes away, every input of this tool that referenced it is
            // reset, both the image input and each ROI link.
            if (InImage.ToolName.Equals(RmName))
                InImage.Initialize();
            for (int i = 0; i < RoiLength; i++)
            {
                if (RoiPty[i].ToolName.Equals(RmName))
                    RoiPty[i].Initialize();
            }
        }

        /// <summary>
        /// 注意不要和内存图像相关联，确保复位
        /// </summary>
        override public void Release()
        {
            // hoInImg is disposed only when it is not the image borrowed from InImageKey in
            // GenImageFromHs.
            hsImage = null;
            if (hoInImg != null && (InImageKey == null || hoInImg != InImageKey.hImage)) hoInImg.Dispose();
            if (hoSymbolXLD != null) hoSymbolXLD.Dispose();
            if (hv_CodeHandle != null) hv_CodeHandle.Dispose();
            if (InRoi != null) InRoi.Dispose();

            if (hoRstImg != null) hoRstImg.Dispose();
            if (hoUndecodXld != null) hoUndecodXld.Dispose();
            if (hoForeground != null) hoForeground.Dispose();
            if (hoBackground != null) hoBackground.Dispose();
        }

        #endregion 图像处理

    }
}
