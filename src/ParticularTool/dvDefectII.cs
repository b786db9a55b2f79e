/*
 * Finds a part region in a grayscale HALCON image, counts the defects inside it, and reports a
 * pass/fail verdict, per-defect results and display markers. Execute drives each run. It fetches
 * the input into hoInImg; ProcessImage cuts out the ROI, flips the image by rows and keeps the
 * largest matching part region. CacualDefectRegion then thresholds defects inside that region and
 * maps rows back to the unflipped image, and SelectResult sorts and publishes them. The HTuple
 * fields and SpDefect carry state between these steps and AddRstMarkers, so they must run in that
 * order. Settings can be copied from another tool and are saved to and loaded from XML attributes.
 */
using HalconDotNet;
using HSCLASSLIBRARYLib;
using HSDISPLAYLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    /// <summary>
    /// hy and hx hold the row and column of the part region center. Xc, Yc, areas and rounds hold
    /// one entry per defect at the same index. An empty hy means no part region was found, which
    /// Execute and AddRstMarkers both test.
    /// </summary>
    public class dvDefectII : DvHsBase
    {
        #region 内部变量定义
        /// <summary>
        /// 获取图像的数据类型
        /// </summary>
        const string dataType = "byte";
        /// <summary>
        /// 图像数据
        /// </summary>
        public HImage hoInImg, hoRstImg;
        /// <summary>
        /// 有效区域
        /// </summary>
        public HRegion OutRoi, InRoi;
        /// <summary>
        /// 有效区域轮廓
        /// </summary>
        public HXLD OutXld;
        /// <summary>
        /// 数据转换区域
        /// </summary>
        HTuple Xc, Yc, areas, rounds, hx, hy;
        /// <summary>
        /// 数据存储区域
        /// </summary>
        public List<PointF4> SpDefect;
        #endregion
        #region 公共输出参数与配置文件参数
        /// <summary>
        /// 判断结果类型
        /// </summary>
        public enum PropertyRst
        {
            /// <summary>
            /// 判定值
            /// </summary>
            判定值,
            /// <summary>
            /// 缺陷个数
            /// </summary>
            缺陷个数,
            /// <summary>
            /// 缺陷面积
            /// </summary>
            缺陷面积,
            /// <summary>
            /// X坐标
            /// </summary>
            中心X,
            /// <summary>
            /// Y坐标
            /// </summary>
            中心Y,
            /// <summary>
            /// X,Y坐标
            /// </summary>
            中心XY,
            /// <summary>
            /// 缺陷圆度
            /// </summary>
            缺陷圆度,
        }
        /// <summary>
        /// Names follow the enum's declaration order, so index 0 is 判定值 and index 1 is 缺陷个数;
        /// reordering the enum changes which keys those index lookups write.
        /// </summary>
        public static string[] PropertyNames
        {
            get { return System.Enum.GetNames(typeof(PropertyRst)); }
        }
        /// <summary>
        /// 用于显示缺陷的颜色
        /// </summary>
        public Color eColor;
        /// <summary>
        /// 是否显示中心点
        /// </summary>
        public bool IsShowTxt;
        /// <summary>
        /// 逆判定
        /// </summary>
        public bool IsStateInverse;
        /// <summary>
        /// 容忍个数
        /// </summary>
        public int TolerCount;
        /// <summary>
        /// 标记的尺寸
        /// </summary>
        public int MarkSize;
        /// <summary>
        /// 最小圆度
        /// </summary>
        public double MinCircul;
        /// <summary>
        /// 最大圆度
        /// </summary>
        public double MaxCircul;
        /// <summary>
        /// 最小面积
        /// </summary>
        public double MinRgn;
        /// <summary>
        /// 最大面积
        /// </summary>
        public double MaxRgn;
        /// <summary>
        /// 最小缺陷圆度
        /// </summary>
        public double MinRound;
        /// <summary>
        /// 最大缺陷圆度
        /// </summary>
        public double MaxRound;
        #endregion
        #region 页面控件变量
        /// <summary>
        /// AddRstMarkers draws on the display passed to it, and its local variable of the same name
        /// hides this property.
        /// </summary>
        public HSDisplay hsDisplay { get; set; }
        /// <summary>
        /// Show in string
        /// </summary>
        string GenText = String.Empty;
        /// <summary>
        /// 输入的基准图像的名称
        /// </summary>
        public string InputView { get; set; }
        /// <summary>
        /// 输入的基准图像的名称
        /// </summary>
        public string InputImage { get; set; }
        /// <summary>
        /// 使用全图
        /// </summary>
        public bool IsUseEntireImage { get; set; }
        /// <summary>
        /// 反转
        /// </summary>
        public bool IsInvert { get; set; }
        /// <summary>
        /// 区域扩张大小
        /// </summary>
        public double DilationSize { get; set; }
        /// <summary>
        /// 亮色区域
        /// </summary>
        public bool IsLightRgn { get; set; }
        /// <summary>
        /// 区域检查阈值
        /// </summary>
        public int ThresholdRgn { get; set; }
        /// <summary>
        /// 亮缺陷
        /// </summary>
        public bool IsLightRst { get; set; }
        /// <summary>
        /// 缺陷阈值
        /// </summary>
        public int ThresholdRst { get; set; }
        /// <summary>
        /// 面积上线
        /// </summary>
        public float AreaLmtUp { get; set; }
        /// <summary>
        /// 面积下限
        /// </summary>
        public float AreaLmtDn { get; set; }
        /// <summary>
        /// 开运算半径
        /// </summary>
        public double OpenningCircle { get; set; }
        /// <summary>
        /// 显示缺陷
        /// </summary>
        public bool IsShowCircle { get; set; }
        #endregion
        #region 初始化与参数设定
        /// <summary>
        /// Defaults are a dark part region at gray 0..100 with area 50..10000 and circularity
        /// 0.5..1, and bright defects at gray 120..255 with area 10..1000 and circularity 0..1.
        /// TolerCount 0 means any defect fails the part.
        /// </summary>
        public dvDefectII(ToolProperty tPy)
            : base()
        {
            this.Name = tPy.ToolName;
            this.ToolPty = tPy;
            hoInImg = new HImage();
            OutRoi = new HRegion();
            InRoi = new HRegion();
            SpDefect = new List<PointF4>();
            OutXld = new HXLD();
            // The ROI type is chosen before IniToolRoiData runs; ProcessImage later reads the ROI
            // from RoiTool as a rotated rectangle.
            RoiEY = RoiType.Rectangle;
            base.IniToolRoiData();
            this.DilationSize = 40;
            this.OpenningCircle = 0.5;
            this.AreaLmtUp = 1000;
            this.ThresholdRst = 120;
            this.ThresholdRgn = 100;
            this.AreaLmtDn = 10;
            IsLightRgn = false;
            IsLightRst = true;
            IsShowTxt = false;
            IsShowCircle = false;
            eColor = Color.OrangeRed;
            MarkSize = 10;
            MinRgn = 50;
            MaxRgn = 10000;
            MinCircul = 0.5;
            MaxCircul = 1;
            MinRound = 0;
            MaxRound = 1; ;
            TolerCount = 0;
        }
        /// <summary>
        /// 初始化该工具显示结果所保存数据字典
        /// </summary>
        public override void InitializeResultData()
        {
            // Rebuilds the whole result dictionary: the verdict starts false, the count slot holds
            // DetectionNumber until a run sets it, and each per-defect key gets an instance
            // dictionary.
            ResultDataDictIni();
            SetResultData(PropertyNames[0], false);
            SetResultData(PropertyNames[1], DetectionNumber);
            InitialValue = 2;
            SetResultData(PropertyRst.缺陷面积.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心X.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心Y.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心XY.ToString(), GenInstanceDict(QuoteType.Point));
            SetResultData(PropertyRst.缺陷圆度.ToString(), GenInstanceDict(QuoteType.Float));
        }
        /// <summary>
        /// Initialize data
        /// </summary>
        public void SetResultDataIni()
        {
            // Resets every slot except the verdict, and falls back to the full initialization when
            // the dictionary does not exist yet.
            if (ResultDataDict == null)
            { InitializeResultData(); return; }

            SetResultData(PropertyNames[1], DetectionNumber);
            SetResultData(PropertyRst.缺陷面积.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心X.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心Y.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心XY.ToString(), GenInstanceDict(QuoteType.Point));
            SetResultData(PropertyRst.缺陷圆度.ToString(), GenInstanceDict(QuoteType.Float));
        }
        /// <summary>
        /// InImage 刷新赋值
        /// </summary>
        public void RefreshToolInImage()
        {
            // Input names are copied only when RefreshInImage reports success, so a failed refresh
            // keeps the previous names.
            if (RefreshInImage())
            {
                InputImage = InImageKey.ImageName;
                InputView = InImageKey.ViewName;
            }
        }
        #endregion
        /// <summary>
        /// 读取图像信息
        /// </summary>
        /// <param name="sFileName">文件名+路径</param>
        public void ReadImage(string sFileName)
        {
            // Loads a file straight into hoInImg; Execute and ShowPropertyDlg replace it again
            // from the input key or hsImage.
            hoInImg.ReadImage(sFileName);
        }
        /// <summary>
        /// 根据HSIMAGE转换为 Halcon 数据
        /// </summary>
        void GenImageFromHs()
        {
            // Prefers a HALCON image published with the input key and wraps hsImage's raw buffer
            // only when there is none. When CheckInImageKey is false nothing changes, and hoInImg
            // keeps its previous image.
            if (CheckInImageKey)
            {
                if (InImageKey.hImage != null)
                {
                    hoInImg = InImageKey.hImage as HImage;
                }
                else
                {
                    // A 32-bpp RGB hsImage is handled as color; every other type is wrapped as
                    // single-channel bytes.
                    GenImageFromPointer((int)hsImage.Width, (int)hsImage.Height, new IntPtr(hsImage.RawImagePointer),
                       hsImage.Type == hsImageType.hsImage32bppRgb);
                }
            }
        }
        /// <summary>
        /// 根据图像指针转换为HALCON图像
        /// </summary>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        /// <param name="pixPointer">图像指针首地址</param>
        /// <param name="IsColor">是否彩色</param>
        void GenImageFromPointer(int width, int height, IntPtr pixPointer, bool IsColor)
        {
            // A null buffer leaves hoInImg unchanged.
            if (pixPointer == IntPtr.Zero) return;
            if (IsColor)
            {
                // Reads four bytes per pixel in rgbx order, ignoring the fourth, then converts to
                // one gray channel so the thresholds below compare gray values.
                this.hoInImg.GenImageInterleaved(pixPointer, "rgbx", width, height, -1, dataType, width, height, 0, 0, -1, 0);
                this.hoInImg = this.hoInImg.Rgb1ToGray();
            }
            else
            {
                // Wraps the buffer as one byte per pixel, width times height bytes.
                this.hoInImg.GenImage1(dataType, width, height, pixPointer);
            }
        }
        /// <summary>
        /// 图像处理
        /// </summary>
        public bool ProcessImage()
        {
            // All per-defect tuples are cleared first, so a run that finds no part region reports
            // zero defects in SelectResult.
            Yc = new HTuple();
            Xc = new HTuple();
            areas = new HTuple();
            rounds = new HTuple();
            InRoi = new HRegion();
            if (!IsUseEntireImage)
            {
                // RoiTool is read as x, y, angle in degrees, width, height. The rectangle takes y
                // as row and x as column, negates the angle and converts it to radians, and uses
                // half of each side; width 200 and height 100 give half-lengths 100 and 50.
                GetToolRoiBase();
                //定义区域
                InRoi.GenRectangle2(RoiTool[1], RoiTool[0], -Math.PI * RoiTool[2] / 180, RoiTool[3] / 2f, RoiTool[4] / 2f);
                // Only the ROI's pixels stay in the domain of the working image.
                hoRstImg = hoInImg.ReduceDomain(InRoi);
            }
            else
            {
                // hoRstImg is a separate copy, so hoInImg stays the unflipped source whose height
                // later maps rows back.
                hoRstImg = hoInImg.CopyImage();
            }
            if (IsInvert)
            {
                hoRstImg = hoRstImg.InvertImage();
            }
            // The image is flipped top to bottom, so every row measured from hoRstImg is in
            // flipped coordinates until CacualDefectRegion maps it back.
            hoRstImg = hoRstImg.MirrorImage("row");
            // 区域
            if (IsLightRgn)
            {
                // Bright mode keeps gray values ThresholdRgn..255 and dark mode keeps
                // 0..ThresholdRgn; with the default 100 in dark mode, pixels 0..100 form the
                // candidate part. The last argument drops regions smaller than 20 pixels.
                InRoi = hoRstImg.FastThreshold(ThresholdRgn, 255, 20);              
            }
            else
            {
                InRoi = hoRstImg.FastThreshold(0, ThresholdRgn, 20);
            }
            // Splits the result into connected parts and fills their holes, so defects enclosed by
            // the part stay inside its region. It then keeps parts within both the circularity and
            // area ranges and takes the largest one.
            InRoi = InRoi.Connection();
            InRoi = InRoi.FillUp();
            InRoi = InRoi.SelectShape("circularity", "and", MinCircul, MaxCircul);
            InRoi = InRoi.SelectShape("area", "and", MinRgn, MaxRgn);
            InRoi = InRoi.SelectShapeStd("max_area", 70);
            // Writes the part center's row to hy and its column to hx; hy is empty when no part
            // passed the filters.
            InRoi.AreaCenter(out hy, out hx);
            if (hy.Length > 0)
            {
                // The defect search is limited to the selected part.
                hoRstImg = hoRstImg.ReduceDomain(InRoi);
            }
            else
            {
                // Both regions are dropped, and Execute skips CacualDefectRegion for this run.
                InRoi = null;
                OutRoi = null;
            }
            return hy.Length > 0;
        }
        /// <summary>
        /// 获取缺陷
        /// </summary>
        void CacualDefectRegion()
        {
            // 缺陷
            OutRoi = new HRegion();
            // Uses the same light/dark choice as the part threshold, but with ThresholdRst and no
            // minimum size, so single-pixel candidates reach the area filter. With the default 120
            // and bright defects, gray 120..255 inside the part are candidates.
            if (IsLightRst)
            {
                OutRoi = hoRstImg.FastThreshold(ThresholdRst, 255, 0);
            }
            else
            {
                OutRoi = hoRstImg.FastThreshold(0, ThresholdRst, 0);
            }
            // Each connected defect is kept only if its circularity lies in MinRound..MaxRound and
            // its area in AreaLmtDn..AreaLmtUp. No holes are filled here, so a ring-shaped defect
            // counts only its own pixels.
            OutRoi = OutRoi.Connection();
            OutRoi = OutRoi.SelectShape("circularity", "and", MinRound, MaxRound);
            OutRoi = OutRoi.SelectShape("area", "and", AreaLmtDn, AreaLmtUp);
            // areas, Yc, Xc and rounds are measured from the same region tuple, so index i
            // describes one defect in all four.
            areas = OutRoi.AreaCenter(out Yc, out Xc);
            rounds = OutRoi.Circularity();
            HTuple height, width;
            hoInImg.GetImageSize(out width, out height);
            for (int i = 0; i < Yc.Length; i++)
            {
                // Rows are mapped back to the unflipped image. Example: with a height of 480, a
                // flipped row of 100 becomes 379. The image size is taken from hoInImg, not from
                // the reduced image.
                Yc[i] = height - 1 - Yc[i];
            }
            // The part center row is mapped back the same way; hx needs no change because the flip
            // only reverses rows.
            for (int i = 0; i < hy.Length; i++)
            {
                hy[i] = height - 1 - hy[i];
            }
        }
        /// <summary>
        /// 判定结果显示
        /// </summary>
        void SelectResult()
        {
            // The list and text start empty on each run, so results never build up across runs.
            SpDefect.Clear();
            GenText = string.Empty;
            // The result slots are reset, so slots past this run's defects hold no earlier values.
            SetResultDataIni();
            // Every defect that passed the filters is listed, even beyond DetectionNumber.
            for (int i = 0; i < areas.Length; i++)
            {
                SpDefect.Add(new PointF4(Xc[i].F, Yc[i].F, areas[i].F, rounds[i].F));
            }
            // Sorts in descending order by R, the value reported as defect area, so the largest
            // defects come first and survive the cut below.
            SpDefect.Sort((A, B) => B.R.CompareTo(A.R));
            // Only the first DetectionNumber defects are published; DetectionNumber 5 with 8
            // defects gives 5, and with 3 defects gives 3.
            FoundNumber = Math.Min(DetectionNumber, SpDefect.Count);
            SetResultData(PropertyNames[1], FoundNumber);
            for (int i = 0; i < FoundNumber; i++)
            {
                // ShowText lists the published defects, each followed by a comma, including the
                // last.
                GenText += SpDefect[i].ToString() + ",";
                SetResultData(PropertyRst.中心X.ToString(), i, SpDefect[i].X);
                SetResultData(PropertyRst.中心Y.ToString(), i, SpDefect[i].Y);
                SetResultData(PropertyRst.缺陷面积.ToString(), i, SpDefect[i].R);
                SetResultData(PropertyRst.中心XY.ToString(), i, new PointF2(SpDefect[i].X, SpDefect[i].Y));
                SetResultData(PropertyRst.缺陷圆度.ToString(), i, SpDefect[i].Z);
            }
        }
        #region 结果显示
        /// <summary>
        /// Add Instance Markers
        /// </summary>
        public override void AddRstMarkers(object oDisplay)
        {
            // Nothing is drawn without a display or an image.
            HSDisplay hsDisplay = (HSDisplay)oDisplay;
            if (hsDisplay == null) return;
            if (hsImage == null) return;
            // Text mode wins over circle mode. The flag is cleared on the tool itself, so the
            // change persists and SaveParameters stores it.
            if (IsShowTxt && IsShowCircle) IsShowCircle = false;
            string sMarker = String.Empty;
            // With a part found, one marker goes at the part center; when both flags are off,
            // there is instead one marker per published defect.
            if (hy.Length > 0)
            {
                if (IsShowTxt || IsShowCircle)
                {
                    sMarker = Name + "P" + InstIdx.ToString();
                    // The part marker is green when the last verdict passed and red otherwise.
                    hsColor pColor = ToolPty.ToolState ? (hsColor)System.Drawing.ColorTranslator.ToOle(Color.LimeGreen) : hsColor.hsRed;
                    if (IsShowTxt)
                    {
                        hsDisplay.AddPointMarker(sMarker, hx[0].F, hy[0].F);
                    }
                    else
                    {
                        // hy already holds unflipped rows here, so the marker lines up with the
                        // displayed image.
                        hsDisplay.AddRectangleMarker(sMarker, hx[0].F, hy[0].F, MarkSize, MarkSize);
                    }
                    hsDisplay.set_MarkerColor(sMarker, pColor);
                    hsDisplay.set_MarkerGroup(sMarker, (short)ePartInstMarkerGroup.Default);
                }
                else
                {
                    // Defect markers use half of MarkSize with integer division, so 10 and 11 both
                    // give 5. Each marker name includes the index so every marker is distinct.
                    for (int i = 0; i < FoundNumber; i++)
                    {
                        sMarker = i.ToString() + "IR" + InstIdx.ToString();
                        hsDisplay.AddRectangleMarker(sMarker, SpDefect[i].X, SpDefect[i].Y, MarkSize / 2, MarkSize / 2);
                        hsDisplay.set_MarkerPenWidth(sMarker, hsPenWidth.hsPenWidth2);
                        hsDisplay.set_MarkerColor(sMarker, (hsColor)System.Drawing.ColorTranslator.ToOle(eColor));
                        hsDisplay.set_MarkerGroup(sMarker, (short)ePartInstMarkerGroup.Default);
                    }
                }
            }
            else
            {
                // When no part was found, the ROI is outlined in red unless the whole image is
                // used. RoiTool[3] and RoiTool[4] are passed whole here, while ProcessImage halves
                // them for the rectangle.
                sMarker = this.Name + "R" + InstIdx.ToString();
                if (this.IsShowRoi && !IsUseEntireImage)
                {
                    float x = RoiTool[0];
                    float y = RoiTool[1];
                    float aw = RoiTool[3];
                    float ah = RoiTool[4];
                    hsDisplay.AddRectangleMarker(sMarker, x, y, aw, ah);
                    hsDisplay.set_MarkerColor(sMarker, hsColor.hsRed);
                    hsDisplay.set_MarkerGroup(sMarker, (short)ePartInstMarkerGroup.Default);
                }
            }
        }
        #endregion
        /// <summary>
        /// 释放内存
        /// </summary>
        public override void Release()
        {
            // The image reference is dropped and the HALCON objects below are disposed.
            hsImage = null;
            // An input image taken from the input key belongs to the tool that published it.
            if (hoInImg != null && (InImageKey == null || hoInImg != InImageKey.hImage)) hoInImg.Dispose();
            if (hoRstImg != null) hoRstImg.Dispose();
            if (OutRoi != null) OutRoi.Dispose();
        }
        public override string ShowText
        {
            get { return GenText; }
        }

        #region    对外测试接口
        /// <summary>
        /// Execute the Tool Job
        /// </summary>
        public override void Execute()
        {
            // Timing starts before the input is fetched, so EspTime includes the image conversion.
            EspTime = 0;
            swh.Reset(); swh.Start();
            RefreshInImage();
            // Without an input, only the verdict is written as false; EspTime stays 0 and the
            // earlier per-defect results remain.
            if (hsImage == null)
            {
                ToolPty.ToolState = false;
                SetResultData(PropertyRst.判定值.ToString(), false);
                return;
            }
            GenImageFromHs();
            // The defect search runs only when a part region was found. SelectResult runs either
            // way and publishes zero defects when the tuples stayed empty.
            if (ProcessImage())
            {
                CacualDefectRegion();
            }
            SelectResult();
            swh.Stop();
            EspTime = (float)swh.ElapsedMilliseconds;
            // A pass needs a part region and, normally, at most TolerCount defects; inverse mode
            // passes only with more than TolerCount. TolerCount 2 with 3 defects fails normally
            // and passes inverted. The count covers all filtered defects, not the capped
            // FoundNumber.
            ToolPty.ToolState = (hy.Length > 0) && (IsStateInverse ? (areas.Length > TolerCount) : (areas.Length <= TolerCount));
            SetResultData(PropertyRst.判定值.ToString(), ToolPty.ToolState);
        }
        /// <summary>
        /// 显示工具参数设置窗体
        /// </summary>
        public override bool ShowPropertyDlg(string frmText)
        {
            // The input is refreshed and converted before the dialog opens, so the form works on
            // the current image. The form is disposed after it closes, and only OK counts as
            // accepted.
            FrmDefectII FrmDefectII = new FrmDefectII(this);
            FormText = frmText;
            RefreshInImage();
            GenImageFromHs();
            bool dlgResult = FrmDefectII.ShowDialog() == DialogResult.OK;
            FrmDefectII.Dispose();
            return dlgResult;
        }
        /// <summary>
        /// duplicate the content with other instance
        /// </summary>
        /// <param name="sltName">tool name</param>
        public override void DuplicateTool(string sltName)
        {
            // Settings are copied only when the named tool is a dvDefectII, with the input link
            // and ROI settings cloned. GenToolInImage and InitializeResultData run even when no
            // tool of that name exists.
            if (toolInst.ContainsKey(sltName))
            {
                dvDefectII DvDef = toolInst[sltName] as dvDefectII;
                if (DvDef != null)
                {
                    InImage = DvDef.InImage.Clone();
                    IsUseEntireImage = DvDef.IsUseEntireImage;
                    IsInvert = DvDef.IsInvert;
                    IsLightRgn = DvDef.IsLightRgn;
                    IsLightRst = DvDef.IsLightRst;
                    ThresholdRgn = DvDef.ThresholdRgn;
                    ThresholdRst = DvDef.ThresholdRst;
                    DilationSize = DvDef.DilationSize;
                    eColor = DvDef.eColor;
                    DetectionNumber = DvDef.DetectionNumber;
                    OpenningCircle = DvDef.OpenningCircle;
                    IsShowTxt = DvDef.IsShowTxt;
                    IsShowRoi = DvDef.IsShowRoi;
                    AreaLmtDn = DvDef.AreaLmtDn;
                    AreaLmtUp = DvDef.AreaLmtUp;
                    IsShowCircle = DvDef.IsShowCircle;
                    IsStateInverse = DvDef.IsStateInverse;
                    MarkSize = DvDef.MarkSize;
                    TolerCount = DvDef.TolerCount;
                    MaxCircul = DvDef.MaxCircul;
                    MinCircul = DvDef.MinCircul;
                    MaxRound = DvDef.MaxRound;
                    MinRound = DvDef.MinRound;
                    MaxRgn = DvDef.MaxRgn;
                    MinRgn = DvDef.MinRgn;

                    // Copies as many ROI entries as the source has, so RoiPty and RoiOffset here
                    // need at least that length.
                    for (int i = DvDef.RoiPty.Length, j = 0; j < i; j++)
                    {
                        RoiPty[j] = DvDef.RoiPty[j].Clone();
                        RoiOffset[j] = DvDef.RoiOffset[j];
                    }
                }
                DvDef = null;
            }
            GenToolInImage();
            InitializeResultData();
        }
        #region  ToolRunParamsIni 节点 保存与加载参数设置
        /// <summary>
        /// 保存工具参数
        /// </summary>
        public override void SaveParameters(XmlElement xEl)
        {
            // Numbers are written with Convert.ToString, which uses the current culture, and
            // LoadParameters reads them back with the matching Convert calls. The color is stored
            // as an ARGB integer.
            xEl.SetAttribute("TlName", InImage.ToolName);
            xEl.SetAttribute("RstName", InImage.ResultName);
            xEl.SetAttribute("InstTxt", InImage.InstanceTxt);
            xEl.SetAttribute("IsUseEntireImage", Convert.ToString(IsUseEntireImage));
            xEl.SetAttribute("IsInvert", Convert.ToString(IsInvert));
            xEl.SetAttribute("IsLightRgn", Convert.ToString(IsLightRgn));
            xEl.SetAttribute("IsLightRst", Convert.ToString(IsLightRst));
            xEl.SetAttribute("ThresholdRgn", Convert.ToString(ThresholdRgn));
            xEl.SetAttribute("DilationSize", Convert.ToString(DilationSize));

            xEl.SetAttribute("eColor", eColor.ToArgb().ToString());
            xEl.SetAttribute("DetectionNumber", Convert.ToString(DetectionNumber));
            xEl.SetAttribute("ThresholdRst", Convert.ToString(ThresholdRst));
            xEl.SetAttribute("OpenningCircle", Convert.ToString(OpenningCircle));
            xEl.SetAttribute("AreaLmtDn", Convert.ToString(AreaLmtDn));
            xEl.SetAttribute("AreaLmtUp", Convert.ToString(AreaLmtUp));
            xEl.SetAttribute("IsShowTxt", IsShowTxt.ToString());
            xEl.SetAttribute("IsShowRoi", IsShowRoi.ToString());
            xEl.SetAttribute("IsShowCircle", IsShowCircle.ToString());
            xEl.SetAttribute("IsStateInverse", IsStateInverse.ToString());
            xEl.SetAttribute("MarkSize", MarkSize.ToString());
            xEl.SetAttribute("TolerCount", TolerCount.ToString());
            xEl.SetAttribute("MaxCircul", Convert.ToString(MaxCircul));
            xEl.SetAttribute("MinCircul", Convert.ToString(MinCircul));
            xEl.SetAttribute("MaxRound", Convert.ToString(MaxRound));
            xEl.SetAttribute("MinRound", Convert.ToString(MinRound));
            xEl.SetAttribute("MaxRgn", Convert.ToString(MaxRgn));
            xEl.SetAttribute("MinRgn", Convert.ToString(MinRgn));
            // ROI settings go to a child element named RoiPty, which LoadParameters finds by name
            // prefix.
            XmlElement xElRoiPty = xEl.OwnerDocument.CreateElement("RoiPty");
            xEl.AppendChild(xElRoiPty);
            ucRectRoi.SaveParameters(xElRoiPty, RoiPty, RoiOffset);
        }
        /// <summary>
        /// 载入工具参数
        /// </summary>
        public override void LoadParameters(XmlNode xNode)
        {
            // Attributes are matched by name in any order. Unknown names are ignored, and missing
            // ones keep their current values, such as the constructor defaults.
            int Cnt = xNode.Attributes.Count;
            for (int i = 0; i < Cnt; i++)
            {
                switch (xNode.Attributes[i].Name)
                {
                    case "TlName": InImage.ToolName = xNode.Attributes[i].Value; break;
                    case "RstName": InImage.ResultName = xNode.Attributes[i].Value; break;
                    case "InstTxt": InImage.InstanceTxt = xNode.Attributes[i].Value; break;
                    case "IsUseEntireImage": IsUseEntireImage = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "IsInvert": IsInvert = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "IsLightRst": IsLightRst = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "IsLightRgn": IsLightRgn = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "ThresholdRgn": ThresholdRgn = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "DilationSize": DilationSize = Convert.ToSingle(xNode.Attributes[i].Value); break;
                    case "ThresholdRst": ThresholdRst = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "DetectionNumber": DetectionNumber = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "OpenningCircle": OpenningCircle = Convert.ToSingle(xNode.Attributes[i].Value); break;
                    case "AreaLmtUp": AreaLmtUp = Convert.ToSingle(xNode.Attributes[i].Value); break;
                    case "AreaLmtDn": AreaLmtDn = Convert.ToSingle(xNode.Attributes[i].Value); break;
                    case "eColor": eColor = Color.FromArgb(Convert.ToInt32(xNode.Attributes[i].Value)); break;
                    case "IsShowTxt": IsShowTxt = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "IsShowCircle": IsShowCircle = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "IsShowRoi": IsShowRoi = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "IsStateInverse": IsStateInverse = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "MarkSize": MarkSize = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "TolerCount": TolerCount = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "MaxCircul": MaxCircul = Convert.ToDouble(xNode.Attributes[i].Value); break;
                    case "MinCircul": MinCircul = Convert.ToDouble(xNode.Attributes[i].Value); break;
                    case "MaxRound": MaxRound = Convert.ToDouble(xNode.Attributes[i].Value); break;
                    case "MinRound": MinRound = Convert.ToDouble(xNode.Attributes[i].Value); break;
                    case "MaxRgn": MaxRgn = Convert.ToDouble(xNode.Attributes[i].Value); break;
                    case "MinRgn": MinRgn = Convert.ToDouble(xNode.Attributes[i].Value); break;

                }
            }
            // Every child whose name starts with RoiPty is handed to the ROI loader, in document
            // order.
            foreach (XmlNode xchildNode in xNode.ChildNodes)
            {
                if (xchildNode.Name.StartsWith("RoiPty"))
                {
                    ucRectRoi.LoadParameters(xchildNode, RoiPty, RoiOffset);
                }
            }
            // After loading, the input link is rebuilt and the result dictionary is recreated,
            // which resets the verdict to false.
            GenToolInImage();
            InitializeResultData();
        }
        #endregion
        /// <summary>
        /// 初始化添加工具
        /// </summary>
        public override void InitializeAddTool()
        {
            // A newly added tool starts with a fresh result dictionary.
            InitializeResultData();
        }
        /// <summary>
        /// remove instance name with example instance while remove one instance
        /// </summary>
        /// <param name="RmName">Instance name to delete</param>
        public override void UpdateInVarName(string RmName)
        {
            // When the named tool is removed, the input link and every ROI link that point to it
            // are reset, so this tool no longer refers to it.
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
        #endregion
    }
}
