/*
 * Fits a circle to edge points found in a set of rectangular regions and publishes its radius,
 * centre and a score as tool results. Each run turns the input into a single-channel HALCON image.
 * It then measures the first edge in the main rectangle and in each extra rectangle of MultRoi,
 * maps those points to world coordinates and passes them to an algebraic least-squares fit. The
 * fitted circle is kept in fitCir and GenText for AddRstMarkers and ShowText, while Execute turns
 * FoundNumber into the tool's pass state. Settings, including the extra rectangles, round-trip
 * through SaveParameters and LoadParameters, and DuplicateTool copies them from another
 * dvFitCircle.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

using HSCLASSLIBRARYLib;
using HSDISPLAYLib;

using HalconDotNet;

using BelnoTor.ToolBase;

namespace BelnoTor.DvFitCircle
{
    /// <summary>
    /// 结果数据集 
    /// </summary>
    public class dvFitCircle : DvHnBase
    {
        #region publice var
        /// <summary>
        /// 输出数据类型
        /// </summary>
        public enum PropertyRst
        {
            /// <summary>
            /// PropertyNames follows the declaration order here, and InitializeResultData addresses
            /// the first entry by index, so do not reorder or insert members.
            /// </summary>
            判定值,           //0
            半径,             //1
            X,              //2
            Y,              //3
            XY,             //4
            得分,            //5
        }
        /// <summary>
        /// 测量区域的数量
        /// </summary>
        public int RoiNum;
        /// <summary>
        /// Extra measuring rectangles keyed by name, with the same index layout as RoiTool: 0 is
        /// taken as column, 1 as row, 2 as the angle handed to rad, and 3 and 4 as half-lengths.
        /// Each entry adds one possible point to the fit and goes through GenMultRoiBase before
        /// use.
        /// </summary>
        public Dictionary<string, float[]> MultRoi = new Dictionary<string, float[]>();
        /// <summary>
        /// 源图像
        /// </summary>
        public HImage hoImage;
        /// <summary>
        /// 显示图像
        /// </summary>
        public HImage hoRstImg; // 结果图像
        /// <summary>
        /// 边缘初始轮廓
        /// </summary>
        public HXLDCont OutRoi;
        /// <summary>
        /// Union of all measuring rectangles built by MeasurePos; it grows with each extra
        /// rectangle during a run and is regenerated from the main rectangle at the start of the
        /// next.
        /// </summary>
        public HRegion InRoi;
        /// <summary>
        /// 测量的XLD轮廓线
        /// </summary>
        public HXLD OutXld;
        /// <summary>
        /// 显示拟合的圆
        /// </summary>
        public HXLDCont OutRst;
        /// <summary>
        /// 测量所用的像素点
        /// </summary>
        public HXLDCont UsedEdges;

        /// <summary>
        /// 灰度化通道，红绿蓝或灰度  不能删除
        /// </summary>
        public HImage hoRed;
        /// <summary>
        /// Out targets for the channel split in GenImageFromPointer, disposed in Release.
        /// </summary>
        public HImage hoGreen;
        public HImage hoBlue;
        /// <summary>
        /// Pixel type for both image-building paths: one 8-bit value per channel.
        /// </summary>
        const string dataType = "byte";
        /// <summary>
        /// 显示拟合轮廓颜色
        /// </summary>
        public Color eColor;
        /// <summary>
        /// 是否显示拟合圆的信息
        /// </summary>
        public bool IsShowTxt;
        /// <summary>
        /// 离差
        /// </summary>
        public double DistanceDeviate;
        #endregion
        #region property

        /// <summary>
        /// Caption built by SetCircleResult, returned by ShowText and drawn as a label when
        /// IsShowTxt is set.
        /// </summary>
        private string GenText = string.Empty;
        /// <summary>
        /// Last fit in world units, with X and Y as the centre and R as the radius, or InvalidValue
        /// in all three when no circle was fitted.
        /// </summary>
        private PointF3 fitCir;
        /// <summary>
        /// 图像显示容器，
        /// 主程序的显示控件，图像在这个控件上显示
        /// </summary>
        public HSDisplay hsDisplay { get; set; }
        /// <summary>
        /// 输入图像视图的名称
        /// </summary>
        /// 
        public string InputView { get; set; }
        /// <summary>
        /// 输出图像名函数
        /// </summary>
        public string InputImage { get; set; }

        /// <summary>
        /// 测量边缘的抓取方式
        /// </summary>
        public byte Threshold { get; set; }
        /// <summary>
        /// Gaussian smoothing sigma passed to HALCON measure_pos; default 1.0.
        /// </summary>
        public double dbSigma { get; set; }

        /// <summary>
        /// Edge transition passed unchanged to measure_pos; the default "all" accepts both
        /// light-to-dark and dark-to-light edges.
        /// </summary>
        public string sPolarity { get; set; }
        public string sSelect { get; set; }  // 选择边缘 

        /// <summary>
        /// Consulted only for 32-bit colour input, to choose grey conversion or a single channel.
        /// </summary>
        public MToGrayType eGrayType { get; set; }

        /// <summary>
        /// Set in GenImageFromHs when the raw image is 32-bit RGB; it keeps its old value when the
        /// image comes from InImageKey.
        /// </summary>
        internal bool HnIsColor { get; private set; }

        #endregion
        #region c# var
        /// <summary>
        /// 是否有图像
        /// </summary>
        public Boolean IsValid
        {
            get
            {
                // Needs both the display-library image and a non-zero pixel pointer; Execute stops
                // early when this is false.
                return hsImage != null && hsImage.RawImagePointer != 0;
            }
        }
        #endregion  都是强制的属性


        public dvFitCircle(ToolProperty tPy)
        {
            Name = tPy.ToolName;

            ToolPty = tPy;
            // Empty HALCON objects are created up front so later code can call instance methods on
            // them and Release can dispose them.
            hoImage = new HImage();
            OutRoi = new HXLDCont();

            InRoi = new HRegion();
            OutXld = new HXLD();
            hoRed = new HImage();
            hoGreen = new HImage();
            hoBlue = new HImage();

            RoiEY = RoiType.Rectangle;//ROI
            IniToolRoiData();
            eColor = Color.LimeGreen;
            eGrayType = MToGrayType.GrayScale;
            IsShowTxt = false;
            // Defaults for measure_pos: minimum edge amplitude 30, smoothing 1.0, both
            // transitions, first edge only.
            Threshold = 30; dbSigma = 1.0; sPolarity = "all"; sSelect = "first";
        }

        /// <summary>
        /// 初始化结果集 
        /// </summary>
        public override void InitializeResultData()
        {
            // Result keys are the PropertyRst names, the same strings SetCircleResult and Execute
            // later write to at instance 0.
            ResultDataDictIni();

            SetResultData(PropertyNames[0], false);
            // InitialValue is set between the fixed entry and the per-instance ones, before
            // GenInstanceDict is called.
            InitialValue = 2;
            SetResultData(PropertyRst.半径.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.X.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.Y.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.XY.ToString(), GenInstanceDict(QuoteType.Point));
            SetResultData(PropertyRst.得分.ToString(), GenInstanceDict(QuoteType.Float));
        }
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

        bool MeasurePos()
        {
            List<PointF2> Pnts = new List<PointF2>();
            bool MeasNCsucceed = true;
            try
            {
                double roiRowB = 0.0; double roiColB = 0.0;
                double roiPhiB = 0.0;
                double roiL1 = 0.0; double roiL2 = 0.0;

                // Refreshes RoiTool, whose index 0 is read as column, 1 as row, 2 as angle and 3
                // and 4 as half-lengths.
                GetToolRoiBase();
                roiRowB = RoiTool[1];
                roiColB = RoiTool[0];
                roiPhiB = rad(RoiTool[2]);
                roiL1 = RoiTool[3];
                roiL2 = RoiTool[4];

                int idx = 0;
                InRoi.GenRectangle2(roiRowB, roiColB, roiPhiB, roiL1, roiL2);
                // Measurement runs on a copy restricted to the current rectangle; MeasureEdge
                // sizes its measure handle from this image.
                hoRstImg = hoImage.ReduceDomain(InRoi);

                // The main rectangle is index 0; its result starts the success flag that each
                // extra rectangle then ANDs into.
                MeasNCsucceed = MeasureEdge((HTuple)roiRowB, (HTuple)roiColB, (HTuple)roiPhiB, (HTuple)roiL1, (HTuple)roiL2, idx, Pnts);

                // One region object is regenerated for each extra rectangle and merged into InRoi.
                HRegion tmpHr = new HRegion();
                foreach (var v in MultRoi.Values)
                {
                    idx++;
                    float[] mRoi = GenMultRoiBase(v);
                    roiRowB = mRoi[1];
                    roiColB = mRoi[0];
                    roiPhiB = rad(mRoi[2]);
                    roiL1 = mRoi[3];
                    roiL2 = mRoi[4];

                    tmpHr.GenRectangle2(roiRowB, roiColB, roiPhiB, roiL1, roiL2);
                    InRoi = InRoi.Union2(tmpHr);

                    hoRstImg = hoImage.ReduceDomain(tmpHr);
                    // Once any rectangle finds no edge the flag stays false, so SetCircleResult
                    // skips the fit even when three or more points remain. Example: with 4 extra
                    // rectangles and one empty, 4 points are collected but no circle is reported.
                    MeasNCsucceed &= MeasureEdge((HTuple)roiRowB, (HTuple)roiColB, (HTuple)roiPhiB, (HTuple)roiL1, (HTuple)roiL2, idx, Pnts);
                }
                List<PointF2> WrldPnts = new List<PointF2>();
                // Points are stored as (column, row); the column is passed first to ImageToWorld
                // and the converted pair becomes the world X and Y of the fit.
                for (idx = 0; idx < Pnts.Count; idx++)
                {
                    float prgY = Pnts[idx].X;
                    float prgX = Pnts[idx].Y;
                    ImageToWorld(ref  prgY, ref  prgX);
                    WrldPnts.Add(new PointF2(prgY, prgX));
                }
                SetCircleResult(WrldPnts, MeasNCsucceed);
            }
            catch (HalconException hex)
            {
                // A HALCON error from measuring or region work is logged and reported as a failed
                // fit with an empty point list, so result slots are still written.
                Console.WriteLine(Name + " 边缘取点 " + hex.Message);
                MeasNCsucceed = false;
                SetCircleResult(new List<PointF2>(), false);
            }
            return MeasNCsucceed;
        }

        bool MeasureEdge(HTuple hvRow, HTuple hvCol, HTuple hvPhi, HTuple hvLen1, HTuple hvLen2, int i, List<PointF2> Pnts)
        {
            HTuple MeasureHandle;

            HTuple Width, Height;
            // gen_measure_rectangle2 needs the image size; bicubic interpolation is used along the
            // profile.
            hoRstImg.GetImageSize(out Width, out Height);

            HOperatorSet.GenMeasureRectangle2(hvRow, hvCol,
                hvPhi, hvLen1,
                hvLen2, Width, Height,
                "bicubic", out MeasureHandle);

            HTuple hv_RowEdge, hv_ColumnEdge; HTuple hv_Amplitude, hv_Distance;
            try
            {
                HOperatorSet.MeasurePos(hoRstImg, MeasureHandle,
                    dbSigma, (int)Threshold, sPolarity, sSelect,
                    out hv_RowEdge, out hv_ColumnEdge, out hv_Amplitude, out hv_Distance);
            }
            finally
            {
                // Each call creates and closes its own handle, so no measure handle is kept between
                // calls, even when measuring throws.
                HOperatorSet.CloseMeasure(MeasureHandle);
            }
            // A rectangle succeeds when at least one edge passes Threshold; Pnts receives only its
            // first edge as image (column, row), whatever sSelect returns.
            bool MeasCount = hv_RowEdge.Length > 0;
            float x = 0; float y = 0;
            if (MeasCount)
            {
                x = hv_ColumnEdge[0].F;
                y = hv_RowEdge[0].F;
                Pnts.Add(new PointF2(x, y));
                ImageToWorld(ref x, ref y);
            }

            return MeasCount;
        }

        /// <summary>
        /// 最小二乘拟合圆，写出半径、X、Y、XY、得分和 FoundNumber
        /// </summary>
        void SetCircleResult(List<PointF2> pts, bool isAll)
        {
            // The fit is attempted only when every rectangle found an edge; otherwise c stays null
            // and FoundNumber becomes 0.
            float[] c = isAll ? FitCircle(pts) : null;
            FoundNumber = c == null ? 0 : 1;
            // Null is replaced by an InvalidValue triple so the result slots and fitCir always
            // receive a value.
            c = c ?? new[] { InvalidValue, InvalidValue, InvalidValue };
            fitCir = new PointF3(c[0], c[1], c[2]);
            SetResultData(PropertyRst.半径.ToString(), 0, c[2]);
            SetResultData(PropertyRst.X.ToString(), 0, c[0]);
            SetResultData(PropertyRst.Y.ToString(), 0, c[1]);
            SetResultData(PropertyRst.XY.ToString(), 0, new PointF2(c[0], c[1]));
            // Score is the share of rectangles that found an edge, written even when no circle was
            // fitted: 3 points from 1 main plus 3 extra rectangles give 3/4 = 0.75.
            SetResultData(PropertyRst.得分.ToString(), 0, (float)pts.Count / (MultRoi.Count + 1));
            GenText = FoundNumber > 0 ? string.Format("半径 {0:F3}  X {1:F3}  Y {2:F3}", c[2], c[0], c[1]) : "未拟合到圆";
        }

        /// <summary>
        /// 代数最小二乘圆: X, Y, 半径; 少于3点或共线时为 null
        /// </summary>
        static float[] FitCircle(List<PointF2> pts)
        {
            int n = pts.Count;
            // Shifts the points to their mean, then solves the 2x2 system [suu suv; suv svv]·(uc,
            // vc) = (bu, bv) by Cramer's rule for the centre offset from the mean.
            double mx = 0, my = 0, suu = 0, svv = 0, suv = 0, bu = 0, bv = 0;
            // With no points both loops do nothing and the n < 3 test below returns null, so no
            // division by n or det happens.
            foreach (PointF2 p in pts) { mx += p.X / n; my += p.Y / n; }
            foreach (PointF2 p in pts)
            {
                double u = p.X - mx, v = p.Y - my;
                // bu and bv are half the sums of u and v times the squared distance from the mean,
                // the right-hand side of the algebraic circle equations.
                suu += u * u; svv += v * v; suv += u * v; bu += u * (u * u + v * v) / 2; bv += v * (u * u + v * v) / 2;
            }
            double det = suu * svv - suv * suv;
            // Rejects fewer than three points and near-collinear sets, where det is tiny against
            // (suu+svv)^2; e.g. (0,0),(1,1),(2,2) give suu=svv=suv=2 and det=0.
            if (n < 3 || Math.Abs(det) < 1e-9 * (suu + svv) * (suu + svv)) { return null; }
            double uc = (bu * svv - bv * suv) / det, vc = (bv * suu - bu * suv) / det;
            // Radius squared is the squared centre offset plus the mean squared distance from the
            // mean point. Example: (1,0),(0,1),(-1,0),(0,-1) give mean 0, suu=svv=2 and
            // suv=bu=bv=0, so centre (0,0) and radius sqrt(4/4)=1.
            return new[] { (float)(mx + uc), (float)(my + vc), (float)Math.Sqrt(uc * uc + vc * vc + (suu + svv) / n) };
        }

        public float[] GenMultRoiBase(float[] _roi)
        {
            // Works on a copy so the array stored in MultRoi keeps its values after
            // CoordinateWldToImg rewrites it by ref with PosTrsf.
            float[] Roi1 = _roi.Clone() as float[];
            CoordinateWldToImg(PosTrsf, ref Roi1);
            return Roi1;
        }

        /// <summary>
        /// 显示处理图像
        /// </summary>
        public void ShowProcessImage()
        {
            // Preview path that builds the image, measures and mirrors as Execute does, without
            // timing or updating the tool state.
            RefreshInImage();
            if (hsImage != null)
            {
                GenImageFromHs();
                MeasurePos();
                ProcessImage();
            }
        }
        /// <summary>
        /// 从文件中读取图像
        /// </summary>
        /// <param name="sFileName"></param>
        void ReadImage(string sFileName)
        {
            hoImage.ReadImage(sFileName);
        }
        /// <summary>
        /// 将hsImage转成Halcon格式
        /// </summary>
        void GenImageFromHs()
        {
            // When CheckInImageKey is false, hoImage keeps its previous contents.
            if (CheckInImageKey)
            {
                if (InImageKey.hImage != null)
                {
                    // A HALCON image from the input key is used as the same object rather than a
                    // copy; Release checks for this shared reference and leaves it undisposed.
                    hoImage = InImageKey.hImage as HImage;
                }
                else
                {
                    HnIsColor = (hsImage.Type == hsImageType.hsImage32bppRgb);
                    // Otherwise the image is built from raw pixel memory, with 32-bit RGB treated
                    // as colour and every other type as 8-bit grey.
                    GenImageFromPointer((int)hsImage.Width, (int)hsImage.Height, new IntPtr(hsImage.RawImagePointer), HnIsColor);
                }
            }
        }
        /// <summary>
        /// 根据灰度或颜色读取图像并灰度化
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="pixPointer"></param>
        /// <param name="IsColor">是不是彩色图像</param>
        void GenImageFromPointer(int width, int height, IntPtr pixPointer, bool IsColor)
        {
            // A null pixel pointer leaves hoImage unchanged.
            if (pixPointer == IntPtr.Zero)
            {
                return;
            }

            if (IsColor)
            {
                // Reads 4-byte pixels ordered blue, green, red, unused into a three-channel image.
                hoImage.GenImageInterleaved(pixPointer, "bgrx", width, height, -1, dataType, width, height, 0, 0, -1, 0);
                //根据灰度化类型取灰度
                switch (eGrayType)
                {
                    case MToGrayType.GrayScale:
                        hoImage = hoImage.Rgb1ToGray();
                        break;
                    case MToGrayType.Red:
                        hoImage = hoImage.Decompose2(out hoGreen);
                        break;
                    case MToGrayType.Green:
                        // Decompose3 returns the first channel, which is dropped here; hoImage
                        // gets the second (green) and hoBlue the third.
                        hoImage.Decompose3(out hoImage, out hoBlue);
                        break;
                    case MToGrayType.Blue:
                        // hoGreen receives the second channel and hoImage the third (blue).
                        hoImage.Decompose3(out hoGreen, out hoImage);
                        break;
                    // Any other value keeps the three-channel colour image.
                    default:
                        break;
                }
            }
            else
            {
                // Grey input: the buffer is read as width × height bytes.
                hoImage.GenImage1(dataType, width, height, pixPointer);
            }
        }
        /// <summary>
        /// 需重载，本工具中 image 就是源图像，，，两者一个意思
        /// </summary>
        void ProcessImage()
        {
            GetToolRoiBase();
            double roiRowB1 = RoiTool[1];
            double roiColB1 = RoiTool[0];
            // 定义矩形框左上右下坐标
            double roiWidth = RoiTool[3];
            // The mirror works on hoRstImg, which MeasurePos has just built from the input image.
            hoRstImg = hoRstImg.MirrorImage("row");
        }

        #region Markers绘制

        /// <summary>
        /// 
        /// </summary>
        public void AddRstMarkers()
        {
            // Clears the RunTool marker group first, so repeated calls do not stack circles or
            // labels from earlier runs.
            hsDisplay.RemoveMarkerGroup((short)EMarkGrp.RunTool);
            ((DvMkBase)this).AddRstMarkers(hsDisplay);
        }

        /// <summary>
        ///   仍提供标记组，以便子类可以更改结果显示
        /// </summary>
        /// <param name="oDisplay"></param>
        public override void AddRstMarkers(object oDisplay)
        {
            // Markers are drawn only when both a display and a loaded image exist.
            HSDisplay iDisplay = (HSDisplay)oDisplay;
            if (iDisplay == null)
            {
                return;
            }
            if (hsImage == null)
            {
                return;
            }
            string iColorName = "IC" + Name; string iNumberName = "IN" + Name;
            if (!ToolPty.ToolState)
            {
                // After a failed run the measuring rectangle is drawn in red; indexes 3 and 4 are
                // doubled because RoiTool holds half-lengths.
                float Row = RoiTool[0]; float Column = RoiTool[1];
                float Row2 = RoiTool[3] * 2; float Column2 = RoiTool[4] * 2;
                iDisplay.AddRectangleMarker(Name + "Roi", Row, Column, Row2, Column2, false);
                iDisplay.set_MarkerColor(Name + "Roi", hsColor.hsRed);
                iDisplay.set_MarkerGroup(Name + "Roi", (short)EMarkGrp.RunTool);
            }
            if (FoundNumber > 0)
            {
                float x = fitCir.X, y = fitCir.Y;
                // The fit is in world units: the centre is mapped back to pixels and the radius is
                // divided by AveragePixelW, then drawn as a full 0–360 arc with a centre point.
                WorldToImage(ref x, ref y);
                iDisplay.AddCircularArcMarker(iColorName, x, y, fitCir.R / AveragePixelW, 0, 0, 360);
                iDisplay.AddPointMarker(iNumberName, x, y);
                if (IsShowTxt) { iDisplay.AddLabelMarker(Name + "Txt", x, y, GenText); }
                foreach (string m in new[] { iColorName, iNumberName, Name + "Txt" })
                {
                    // ToOle turns the Color into the display library's colour value; each marker
                    // goes into the RunTool group so the next call removes it.
                    iDisplay.set_MarkerColor(m, (hsColor)ColorTranslator.ToOle(eColor));
                    iDisplay.set_MarkerGroup(m, (short)EMarkGrp.RunTool);
                }
            }
        }
        #endregion

        #region 系统程序
        /// <summary>
        /// 释放当前
        /// </summary>
        public override void Release()
        {
            // Only the reference to the display image is dropped; the HALCON images below are
            // disposed.
            hsImage = null;
            // An input image handed in by another tool stays that tool's own.
            if (hoImage != null && (InImageKey == null || hoImage != InImageKey.hImage)) hoImage.Dispose();
            if (hoRstImg != null) hoRstImg.Dispose();
            if (OutRoi != null) OutRoi.Dispose();
            if (hoGreen != null) hoGreen.Dispose();
            if (hoRed != null) hoRed.Dispose();
            if (hoBlue != null) hoBlue.Dispose();
        }
        #endregion

        #region 中间测试过程


        /// <summary>
        /// 工具结果数据集合里 输出的属性数据名称   枚举类型的值
        ///  必须要和xml 里面的 合并使用      ，主要用于生成按顺序的 名称和参数
        ///   读取xml后  的就是统一格式了  
        /// </summary>
        public static string[] PropertyNames
        {
            get { return Enum.GetNames(typeof(PropertyRst)); }
        }

        /// <summary>
        /// 工具名称 RstDataJioRefrsh   触发这个更新  显示文本更新
        /// </summary>
        public override string ShowText
        {
            get
            {
                return GenText;
            }
        }
        #endregion 中间测试过程

        #region ---------Execute, ShowPropertyDlg, DuplicateTool---------
        /// <summary>
        /// 工具流程执行
        /// </summary>
        public override void Execute()
        {
            //查找轮廓过程
            EspTime = 0; swh.Reset();
            // Timing covers image build, measurement and mirror; an invalid image returns before
            // the stopwatch stops, leaving EspTime at 0.
            swh.Start();
            RefreshInImage();

            if (!IsValid)
            {
                ToolPty.ToolState = false;
                SetResultData(PropertyRst.判定值.ToString(), false);
                return;
            }
            GenImageFromHs();//if no inPut  there is a error
            MeasurePos();
            ProcessImage();
            //以上判断有没有输入图像

            /// 其他执行语句
            swh.Stop();
            EspTime = swh.ElapsedMilliseconds;
            // A pass needs a fitted circle, which in turn needs an edge in every rectangle.
            ToolPty.ToolState = (FoundNumber > 0);

            SetResultData(PropertyRst.判定值.ToString(), ToolPty.ToolState);

            // Pending finalizers and a full collection run after every execution, outside the
            // timed span.
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// 弹出相应的属性对话框
        /// </summary>
        public override bool ShowPropertyDlg(string frmText)
        {
            // The dialog gets this instance, and the image is prepared before ShowDialog so it is
            // available while editing; only OK returns true.
            FrmFitCircle mf = new FrmFitCircle(this);
            FormText = frmText;
            RefreshInImage();
            GenImageFromHs();
            bool isOk = mf.ShowDialog() == DialogResult.OK;
            mf.Dispose();
            return isOk;
        }
        #endregion 属性设置

        #region 测试  1
        /// <summary>
        /// 判读tool存在 
        /// 做完全的复制
        /// 不复制状态 名称   重新生成
        ///  轮廓参数全部都下载过来
        /// </summary>
        /// <param name="sltName"></param>
        public override void DuplicateTool(string sltName)
        {
            if (toolInst.ContainsKey(sltName))
            {
                dvFitCircle drt = toolInst[sltName] as dvFitCircle;

                if (drt != null)
                {
                    // Only settings are copied, not name or state; the MultRoi arrays are cloned
                    // so the two tools do not share them.
                    InImage = drt.InImage.Clone();
                    eColor = drt.eColor;
                    eGrayType = drt.eGrayType;
                    IsShowTxt = drt.IsShowTxt;
                    dbSigma = drt.dbSigma;
                    Threshold = drt.Threshold;
                    sSelect = drt.sSelect;
                    sPolarity = drt.sPolarity;
                    RoiNum = drt.RoiNum;
                    MultRoi = new Dictionary<string, float[]>();
                    foreach (var kv in drt.MultRoi) { MultRoi[kv.Key] = (float[])kv.Value.Clone(); }
                    int Len = drt.RoiPty.Length;
                    // Copies as many ROI slots as the source has, so this tool's RoiPty and
                    // RoiOffset must be at least that long.
                    for (int i = 0; i < Len; i++)
                    {
                        RoiPty[i] = drt.RoiPty[i].Clone();
                        RoiOffset[i] = drt.RoiOffset[i];
                    }
                    drt = null;
                }
            }
            // Runs even when sltName is unknown or not a dvFitCircle, rebuilding input links and
            // result slots from the current settings.
            GenToolInImage();
            InitializeResultData();
        }
        /// <summary>
        /// 保存这个tool参数至 产生的XML文件里面
        /// </summary>
        public override void SaveParameters(XmlElement xEl)
        {
            xEl.SetAttribute("TlName", InImage.ToolName);
            xEl.SetAttribute("RstName", InImage.ResultName);
            xEl.SetAttribute("InstTxt", InImage.InstanceTxt);
            // Numbers, and the colour as an ARGB int, are written as strings and read back with
            // Convert in LoadParameters.
            xEl.SetAttribute("Threshold", Threshold.ToString());
            xEl.SetAttribute("Sigma", dbSigma.ToString());
            xEl.SetAttribute("sPolarity", sPolarity);
            xEl.SetAttribute("sSelect", sSelect);
            xEl.SetAttribute("RoiNum", Convert.ToString(RoiNum));
            xEl.SetAttribute("eColor", eColor.ToArgb().ToString());
            xEl.SetAttribute("eGrayType", ((int)eGrayType).ToString());
            xEl.SetAttribute("IsShowTxt", IsShowTxt.ToString());
            XmlElement xElf = xEl.OwnerDocument.CreateElement("RoiPty");
            xEl.AppendChild(xElf);
            ucRectRoi.SaveParameters(xElf, RoiPty, RoiOffset);
            // Each extra rectangle becomes a MultRoi child element with its values
            // space-separated; the R format round-trips every float exactly.
            foreach (var kv in MultRoi)
            {
                XmlElement xElm = xEl.OwnerDocument.CreateElement("MultRoi");
                xElm.SetAttribute("Key", kv.Key);
                xElm.SetAttribute("Roi", string.Join(" ", Array.ConvertAll(kv.Value, f => f.ToString("R"))));
                xEl.AppendChild(xElm);
            }
        }
        /// <summary>
        /// 从tool组合的xml 节点中逐个读取对应的ToolId即可
        /// 读取这个tool参数至 产生的 工具里面
        /// </summary>
        public override void LoadParameters(XmlNode xNode)
        {
            int ccg = xNode.Attributes.Count;
            for (int i = 0; i < ccg; i++)
            {
                // Unknown attributes are ignored, and missing ones leave the current values, such
                // as the constructor defaults.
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
                    case "eColor": eColor = Color.FromArgb(Convert.ToInt32(xNode.Attributes[i].Value)); break;
                    case "eGrayType": eGrayType = (MToGrayType)Convert.ToInt32(xNode.Attributes[i].Value); break;
                    case "IsShowTxt": IsShowTxt = Convert.ToBoolean(xNode.Attributes[i].Value); break;
                    case "Threshold": Threshold = Convert.ToByte(xNode.Attributes[i].Value); break;
                    case "Sigma": dbSigma = Convert.ToDouble(xNode.Attributes[i].Value); break;
                    case "sPolarity": sPolarity = xNode.Attributes[i].Value; break;
                    case "sSelect": sSelect = xNode.Attributes[i].Value; break;
                    case "RoiNum": RoiNum = Convert.ToInt32(xNode.Attributes[i].Value); break;
                    default:
                        break;
                }
            }
            foreach (XmlNode xNt in xNode.ChildNodes)
            {
                if (xNt.Name.StartsWith("RoiPty"))
                {
                    ucRectRoi.LoadParameters(xNt, RoiPty, RoiOffset);
                }
                else if (xNt.Name == "MultRoi")
                {
                    // Entries are added or overwritten by Key; keys already in MultRoi that the
                    // XML lacks are kept.
                    MultRoi[xNt.Attributes["Key"].Value] = Array.ConvertAll(xNt.Attributes["Roi"].Value.Split(' '), float.Parse);
                }
            }
            // Same closing steps as DuplicateTool, so inputs and result slots match the loaded
            // settings.
            GenToolInImage();
            InitializeResultData();
        }
        #endregion 测试
        /// <summary>
        /// 初始化新添加工具的结果数据集
        /// </summary>
        public override void InitializeAddTool()
        {
            InitializeResultData();
        }
        /// <summary>
        /// 工程更新输入变量名
        /// </summary>
        /// <param name="RmName"></param>
        public override void UpdateInVarName(string RmName)
        {
            // Called when the tool named RmName is gone: the image input and any ROI link that
            // points to it are reset.
            if (InImage.ToolName.Equals(RmName))
            {
                InImage.Initialize();
            }

            int len = RoiLength;
            for (int i = 0; i < len; i++)
            {
                if (RoiPty[i].ToolName.Equals(RmName))
                {
                    RoiPty[i].Initialize();
                }
            }
        }
    }
}
