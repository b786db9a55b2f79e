/*
 * Finds defects in a gray image by band-pass filtering a rectangular search area in the frequency
 * domain and thresholding the absolute filter response. Execute refreshes the input and turns the
 * host image into a HALCON image (GenImageFromHs). It then runs DefectFFT to fill the parallel
 * tuples areas, Xc and Yc, and SelectResult sorts these by area and writes up to DetectionNumber
 * of them into the result dictionary. The tool passes only when the filter ran without a HALCON
 * error and found no defect region at all. Parameters round-trip through SaveParameters and
 * LoadParameters under matching attribute names, and LoadParameters and DuplicateTool both end by
 * rebuilding the input image link and the result slots.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BelnoTor.ToolBase;
using HSCLASSLIBRARYLib;
using HalconDotNet;
using System.Xml;

namespace BelnoTor.ParticularTool
{
    /// <summary>
    /// 缺损检测工具。(需要图像对比度好)
    /// </summary>
    public class dvDefect : DvHsBase
    {
        /// <summary>
        /// Order matters here: PropertyNames is indexed by the int value of these members, and the
        /// names themselves are the result-dictionary keys, so inserting or renaming a member
        /// shifts or renames stored results.
        /// </summary>
        public enum PropertyRst
        {
            //公共属性
            判定值 = 0,
            缺陷个数,
            //自定义属性
            缺陷面积,
            中心X,
            中心Y,
            中心XY,
        };

        public static string[] PropertyNames
        {
            // Enum.GetNames returns the names ordered by value, so index 0 is the judge value and
            // index 1 the defect count, matching the casts used with it.
            get { return Enum.GetNames(typeof(PropertyRst)); }
        }

        #region 属性

        public HSDISPLAYLib.HSDisplay hsDisplay { get; set; }

        /// <summary>
        /// Gray image under test; it may be the very object published by the input key, which
        /// Release takes into account.
        /// </summary>
        public HImage hoInImg;
        /// <summary>
        /// Absolute filter response mapped back to the input image size by the last run.
        /// </summary>
        public HImage hoRstImg;
        /// <summary>
        /// Defect regions of the last run, in the row-mirrored frame the filter works in.
        /// </summary>
        public HRegion OutRoi;//最终结果
        /// <summary>
        /// Rebuilt on every run as the rectangle that was inspected.
        /// </summary>
        public HRegion InRoi;//附加检测区域

        public HXLD OutXld;

        public string InputView { get; set; }

        public string InputImage { get; set; }//输入图像

        /// <summary>
        /// 使用整幅图像进行检测
        /// </summary>
        public bool IsUseEntireImage { get; set; }
        /// <summary>
        /// SigmaH and SigmaL are the two Gaussian widths whose frequency-domain filters are
        /// subtracted to form the band-pass filter.
        /// </summary>
        public double SigmaH { get; set; }
        public double SigmaL { get; set; }
        /// <summary>
        /// MinArea and MaxArea bound the area in pixels of each defect that is counted and
        /// reported.
        /// </summary>
        public int MinArea { get; set; }
        public int MaxArea { get; set; }
        /// <summary>
        /// The effective threshold is the larger of ThresholdValue and ThresholdRate times the peak
        /// response; see DefectFFT for a worked case.
        /// </summary>
        public int ThresholdValue { get; set; }
        public Double ThresholdRate { get; set; }
        /// <summary>
        /// Border width in pixels excluded from the filtered crop; DefectFFT may lower it and write
        /// the smaller value back.
        /// </summary>
        public int hvCutEdge { get; set; }
        /// <summary>
        /// 是否过滤外边缘,针对图像中存在留白区域
        /// </summary>
        public bool IsFilterEdge { get; set; }

        /// <summary>
        /// 滤波系数
        /// </summary>
        public double dbAlpha { get; set; }
        /// <summary>
        /// 去留白区域系数
        /// </summary>
        public int EdgeValue { get; set; }
        /// <summary>
        /// 是否进行均值滤波
        /// </summary>
        public bool IsMdnRect { get; set; }
        /// <summary>
        /// 进行均值滤波的核大小
        /// </summary>
        public int iMdnRect { get; set; }

        /// <summary>
        /// Rebuilt by SelectResult and returned by ShowText.
        /// </summary>
        string GenText = string.Empty;

        #endregion

        /// <summary>
        /// Allocates empty HALCON objects so DefectFFT and Release can use them before any run,
        /// selects a rectangle ROI and sets the default parameters.
        /// </summary>
        public dvDefect(ToolBase.ToolProperty tPy)
        {
            Name = tPy.ToolName;
            ToolPty = tPy;

            hoInImg = new HImage();
            OutRoi = new HRegion();
            InRoi = new HRegion();
            SpDefect = new List<PointF3>();
            OutXld = new HXLD();

            // Set before IniToolRoiData so the base call sees the rectangle type.
            RoiEY = RoiType.Rectangle;
            base.IniToolRoiData();

            #region 相关属性赋值

            // Defaults: a band between spatial sigmas 5 and 80, defects of 10 to 99999 pixels, a
            // threshold of at least 3 gray levels or 40% of the peak response, and a 1-pixel cut
            // border; the 51 by 51 median stays off unless IsMdnRect is set.
            SigmaH = 80;
            SigmaL = 5;
            MinArea = 10;
            MaxArea = 99999;
            ThresholdValue = 3;
            ThresholdRate = 0.4;
            hvCutEdge = 1;
            IsFilterEdge = false;
            dbAlpha = 1;
            EdgeValue = 5;
            IsMdnRect = false;
            iMdnRect = 51;
            #endregion
        }

        /// <summary>
        /// Pixel type for GenImage1 and GenImageInterleaved, 8 bits per channel.
        /// </summary>
        const string dataType = "byte";


        /// <summary>
        /// 检测到的缺陷中心与面积
        /// </summary>
        HTuple Xc, Yc, areas;
        /// <summary>
        /// 最终检测到的缺陷
        /// </summary>
        public List<PointF3> SpDefect;

        /// <summary>
        /// Rebuilds the result dictionary from scratch: the judge value starts false, the count
        /// slot gets DetectionNumber, and each per-defect slot gets a fresh instance dictionary of
        /// floats or points that SelectResult fills by index.
        /// </summary>
        public override void InitializeResultData()
        {
            base.ResultDataDictIni();
            //公共属性
            SetResultData(PropertyNames[(int)PropertyRst.判定值], false);
            // The defect-count slot holds DetectionNumber until a run writes the number found.
            SetResultData(PropertyNames[(int)PropertyRst.缺陷个数], DetectionNumber);
            //自定义属性
            InitialValue = 2;//区域标志位从2起，0代表区域，1代表坐标
            #region 测量相关结果属性赋值
            SetResultData(PropertyRst.缺陷面积.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心X.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心Y.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.中心XY.ToString(), GenInstanceDict(QuoteType.Point));
            #endregion
        }

        /// <summary>
        /// 设置结果数据详情
        /// </summary>
        /// <param name="num">检测个数</param>
        public void SetResultDataIni(int num)
        {
            // Stored before either branch, so both InitializeResultData and the else branch write
            // the new count.
            DetectionNumber = num;
            // When the dictionary already exists, only the count and the per-defect slots are
            // replaced; the judge value keeps its last value.
            if (ResultDataDict == null)
            {
                InitializeResultData();
            }
            else
            {
                SetResultData(PropertyNames[(int)PropertyRst.缺陷个数], DetectionNumber);//实际检测个数由运行之后自动更新
                #region 测量相关结果属性赋值
                SetResultData(PropertyRst.缺陷面积.ToString(), GenInstanceDict(QuoteType.Float));
                SetResultData(PropertyRst.中心X.ToString(), GenInstanceDict(QuoteType.Float));
                SetResultData(PropertyRst.中心Y.ToString(), GenInstanceDict(QuoteType.Float));
                SetResultData(PropertyRst.中心XY.ToString(), GenInstanceDict(QuoteType.Point));
                #endregion
            }
        }
        /// <summary>
        /// 刷新工具输入图像
        /// </summary>
        public void RefreshToolInImage()
        {
            // The names change only when RefreshInImage reports success, so a failed refresh keeps
            // the previous names.
            if (RefreshInImage())
            {
                InputImage = InImageKey.ImageName;
                InputView = InImageKey.ViewName;
            }
        }

        /// <summary>
        /// Loads a file into hoInImg; a later GenImageFromHs with a valid input key replaces it.
        /// </summary>
        public void ReadImage(string sFileName)
        {
            hoInImg.ReadImage(sFileName);
        }

        /// <summary>
        /// 将输入图像转换为Halcon图像
        /// </summary>
        void GenImageFromHs()
        {
            // When the input key check fails nothing happens, and hoInImg stays as it was.
            if (this.CheckInImageKey)
            {
                // A HALCON image published with the key is used directly as the same object;
                // otherwise the host image's raw pixel buffer is wrapped.
                if (InImageKey.hImage != null)
                {
                    hoInImg = InImageKey.hImage as HImage;
                }
                else
                {
                    // Only the 32bpp RGB host type is treated as color; every other type is read
                    // as one byte per pixel.
                    GenImageFromPointer((int)hsImage.Width, (int)hsImage.Height,
                       new IntPtr(hsImage.RawImagePointer),
                       hsImage.Type == hsImageType.hsImage32bppRgb);
                }
            }
        }

        /// <summary>
        /// A zero pointer returns at once and keeps the previous image.
        /// </summary>
        private void GenImageFromPointer(int width, int height, IntPtr pixPointer, bool IsColor)
        {
            if (pixPointer == IntPtr.Zero)
                return;

            if (IsColor)
            {
                // Color pixels are read as 4-byte rgbx groups and reduced at once to one gray
                // channel, so the filter always gets a single-channel byte image.
                hoInImg.GenImageInterleaved(pixPointer, "rgbx", width, height, -1, dataType, width, height, 0, 0, -1, 0);
                hoInImg = hoInImg.Rgb1ToGray();
            }
            else
            {
                hoInImg.GenImage1(dataType, width, height, pixPointer);
            }
        }

        /// <summary>
        /// Fft变换基础
        /// </summary>
        public bool DefectFFT()
        {
            // The result tuples are reset first, so a HALCON failure below leaves an empty result;
            // the returned false lets Execute report it as a fail.
            bool bOk = true;
            areas = new HTuple();
            Xc = new HTuple();
            Yc = new HTuple();

            /*****************局部变量*/
            //坐标仿射变换
            HHomMat2D HomMat2DBase = new HHomMat2D();
            // HomMat2DBase turns the ROI about its own center until it is axis-aligned; HomMat2D
            // later maps crop coordinates back onto the rotated ROI in the full image.
            HHomMat2D HomMat2D = new HHomMat2D();

            #region 工具集原生
            try
            {
                double phi, r1, r2, c1, c2;
                int width, height;


                hoInImg.GetImageSize(out width, out height);

                // The tool's ROI row is counted from the bottom of the image, so it is flipped
                // with height - 1 - row to match the row-mirrored image below.
                if (!IsUseEntireImage)
                {
                    //获取当前搜索区域
                    GetToolRoiBase();
                    //刷新搜索区域信息,形参方式不可传递成员
                    r1 = height - 1 - RoiTool[1];
                    c1 = RoiTool[0];
                    // RoiTool holds column, row, angle in degrees and the two side lengths. The
                    // sides are halved because GenRectangle2 takes half-lengths, and the angle is
                    // converted to radians, so 30 degrees becomes about 0.5236.
                    phi = (Math.PI * RoiTool[2]) / 180;
                    r2 = RoiTool[3] / 2f;
                    c2 = RoiTool[4] / 2f;

                }
                else
                {
                    // Whole image: a rectangle centered in the image with half-lengths of half the
                    // width and height, using integer division, so a height of 1001 gives center
                    // row 500.
                    r1 = height / 2;
                    c1 = width / 2;
                    phi = 0;
                    r2 = width / 2;
                    c2 = height / 2;
                }

                // Built with the flipped row, so InRoi lies in the row-mirrored frame used below.
                InRoi.GenRectangle2(r1, c1, phi, r2, c2);
                //坐标变换矩阵
                HomMat2DBase.VectorAngleToRigid(r1, c1, phi, r1, c1, 0);

                //坐标计算
                HImage imgIn = hoInImg.MirrorImage("row");

                // Rotating the mirrored image by -phi about the ROI center makes the ROI
                // axis-aligned at the same center and keeps the original image size, so a plain
                // rectangle can cut it out.
                imgIn = imgIn.AffineTransImageSize(HomMat2DBase, "constant", width, height);

                // Created with placeholder corners, then replaced by GenRectangle2 on the next
                // line.
                HRegion Rgn = new HRegion(0d, 0d, 1d, 1d);
                Rgn.GenRectangle2(r1, c1, 0, r2, c2);
                imgIn = imgIn.ReduceDomain(Rgn);
                // CropDomain makes the ROI content a standalone image whose origin is the
                // rectangle's top-left corner, so all later sizes and regions are in crop
                // coordinates.
                imgIn = imgIn.CropDomain();

                HTuple imgw, imgh;
                imgIn.GetImageSize(out imgw, out imgh);
                // Maps the crop center back onto the ROI center with the ROI angle; for a crop 201
                // wide and 101 high the center is row 50, column 100.
                HomMat2D.VectorAngleToRigid((imgh.D - 1) / 2, (imgw.D - 1) / 2, 0d, r1, c1, phi);


                //高斯滤波

                if (IsMdnRect)
                {
                    // The median runs before the Fourier step, on the cropped image only.
                    imgIn = imgIn.MedianRect(iMdnRect, iMdnRect);
                }

                HImage Gauss0 = new HImage();
                HImage Gauss1 = new HImage();

                // Both filters are made at the crop's size in the rft layout that RftGeneric
                // produces, which ConvolFft needs in order to multiply them point by point.
                Gauss0.GenGaussFilter(SigmaH, SigmaH, 0, "none", "rft", imgw, imgh);
                Gauss1.GenGaussFilter(SigmaL, SigmaL, 0, "none", "rft", imgw, imgh);
                // The filter is the difference of the two Gaussians and keeps structure between
                // the two scales; the sign of the response does not matter because its absolute
                // value is thresholded.
                HImage GaoFilter = Gauss0.SubImage(Gauss1, 1, 0);

                //傅里叶变换
                imgIn = imgIn.RftGeneric("to_freq", "none", "complex", imgw);

                imgIn = imgIn.ConvolFft(GaoFilter);

                // The back transform with 'n' normalization divides by the pixel count because the
                // forward step used 'none', so the response keeps gray-value scale.
                imgIn = imgIn.RftGeneric("from_freq", "n", "real", imgw);


                // 对输入区域边界特别处理
                HRegion Rgn1 = new HRegion(0d, 0d, 1d, 1d);
                // Caps the cut border at a quarter of the shorter crop side and stores the cap in
                // the property, so the capped value is also what gets saved; with a 201 by 101
                // crop, 40 becomes 25.
                hvCutEdge = Math.Min(hvCutEdge, Math.Min((int)imgh, (int)imgw) / 4);
                // Length1 runs along columns and Length2 along rows, each shrunk by the cut
                // border, so the band at the crop boundary is left out of the statistics and the
                // threshold.
                Rgn1.GenRectangle2(imgh / 2, imgw / 2, 0,
                    imgw / 2 - hvCutEdge, imgh / 2 - hvCutEdge);

                imgIn = imgIn.SmoothImage("gauss", dbAlpha);
                imgIn = imgIn.ReduceDomain(Rgn1);

                HImage imgAbs = imgIn.AbsImage();

                HTuple Min, Max, Rang;
                // Max is the peak absolute response inside the shrunk rectangle only.
                imgAbs.MinMaxGray(Rgn1, 0, out Min, out Max, out Rang);

                // Threshold is max(ThresholdValue, Max * ThresholdRate): with defaults 3 and 0.4,
                // a peak of 20 gives 8, while a peak of 5 gives 2 and the floor of 3 applies.
                HRegion Regions1 = imgAbs.Threshold(((new HTuple(ThresholdValue)).TupleConcat(Max * ThresholdRate)).TupleMax(), 255);
                Regions1 = Regions1.Connection();
                // This fixed 10 to 99999 pixel filter drops specks before merging; MinArea and
                // MaxArea apply later to the final components.
                Regions1 = Regions1.SelectShape(new HTuple("area"), "and", 10, 99999);

                Regions1 = Regions1.Union1();
                // After merging into one region, a radius-1 closing bridges pixel-wide gaps, so
                // nearby fragments become one defect when the region is split again.
                Regions1 = Regions1.ClosingCircle(1);


                #region 去除外边缘

                HRegion Regions2;
                if (IsFilterEdge)
                {
                    // Eroding by a square of side 2*EdgeValue+1 leaves, after the difference, a
                    // ring EdgeValue pixels wide inside the rectangle; EdgeValue 5 gives an 11 by
                    // 11 element and a 5-pixel ring.
                    HRegion Region4 = Rgn1.ErosionRectangle1(EdgeValue * 2 + 1, EdgeValue * 2 + 1);

                    Regions2 = Rgn1.Difference(Region4);
                    Regions2 = Regions2.Union2(Regions1);


                    Regions2 = Regions2.Connection();

                    // Removes the largest connected component; when that is the ring, every defect
                    // touching it goes with it.
                    HRegion Region5 = Regions2.SelectShapeStd("max_area", 70);

                    Regions2 = Regions2.Difference(Region5);
                }
                else
                {
                    Regions2 = Regions1.Connection();
                }
                #endregion
                // User area bounds; a defect outside MinArea to MaxArea is neither counted nor
                // reported.
                Regions2 = Regions2.SelectShape(new HTuple("area"), "and", MinArea, MaxArea);

                // Regions go from crop coordinates back to the row-mirrored full image.
                OutRoi = Regions2.AffineTransRegion(HomMat2D, "false");
                // AreaCenter returns area, row and column; the row goes to Yc and the column to
                // Xc, with one entry per component.
                areas = OutRoi.AreaCenter(out Yc, out Xc);

                // The absolute response is placed back at the input image size with the same
                // transform as the regions.
                hoRstImg = imgAbs.AffineTransImageSize(HomMat2D, "constant", width, height);

                for (int i = 0; i < Yc.Length; i++)
                {
                    // Flipping rows back gives centers in the input image's own row orientation;
                    // row 10 in a 480-row image becomes 469.
                    Yc[i] = height - 1 - Yc[i];
                }
            }
            catch (HalconException ex)
            {
                WriteLineLogErr(Name + ex.Message);
                WriteLineDebug(ex.ToString());
                bOk = false;
            }
            // Many intermediate HALCON images and regions are never disposed, so a forced
            // collection after each run lets their native memory be reclaimed.
            GC.WaitForPendingFinalizers();
            GC.Collect();
            #endregion
            return bOk;
        }

        /// <summary>
        /// 检测总流程，半径法完善
        /// </summary>
        public bool DefectFFTI()
        {
            // Axis-aligned variant: it ignores the ROI angle, works with corner coordinates and
            // moves between frames with pure translations.
            HHomMat2D HomMat2DBase = new HHomMat2D();
            HHomMat2D HomMat2D = new HHomMat2D();
            bool bOk = true;

            areas = new HTuple();
            Xc = new HTuple();
            Yc = new HTuple();

            #region 工具集原生
            try
            {
                double r1, r2, c1, c2;
                int width, height;

                if (!IsUseEntireImage)
                {
                    //获取当前搜索区域
                    GetToolRoiBase();
                    // Corners from center and side lengths: column 300, row 200, width 100 and
                    // height 60 give rows 170 to 230 and columns 250 to 350.
                    r1 = RoiTool[1] - RoiTool[4] / 2f;
                    r2 = RoiTool[1] + RoiTool[4] / 2f;
                    c1 = RoiTool[0] - RoiTool[3] / 2f;
                    c2 = RoiTool[0] + RoiTool[3] / 2f;

                }
                else
                {
                    HTuple imgW, imgH;
                    hoInImg.GetImageSize(out imgW, out imgH);
                    r1 = 0;
                    c1 = 0;
                    r2 = imgH.D;
                    c2 = imgW.D;
                }

                InRoi.GenRectangle1(r1, c1, r2, c2);
                // HomMat2DBase moves the ROI corner to the origin, and HomMat2D moves it back.
                HomMat2DBase.VectorAngleToRigid(r1, c1, 0, 0, 0, 0);
                HomMat2D.VectorAngleToRigid(0, 0, 0, r1, c1, 0);

                HImage imageIn = hoInImg.ReduceDomain(InRoi);
                imageIn = imageIn.MirrorImage("row");
                imageIn = imageIn.CropDomain();
                if (IsMdnRect)
                {
                    imageIn = imageIn.MedianRect(iMdnRect, iMdnRect);
                }

                HTuple imgw, imgh;
                imageIn.GetImageSize(out imgw, out imgh);

                HImage Gauss0 = new HImage();
                HImage Gauss1 = new HImage();

                Gauss0.GenGaussFilter(SigmaH, SigmaH, 0, "none", "rft", imgw, imgh);
                Gauss1.GenGaussFilter(SigmaL, SigmaL, 0, "none", "rft", imgw, imgh);
                HImage GaoFilter = Gauss0.SubImage(Gauss1, 1, 0);

                imageIn = imageIn.RftGeneric("to_freq", "none", "complex", imgw);
                imageIn = imageIn.ConvolFft(GaoFilter);
                imageIn = imageIn.RftGeneric("from_freq", "n", "real", imgw);

                HRegion CutRegion = new HRegion();
                // The inset rectangle is built in full-image coordinates and then shifted into
                // crop coordinates.
                CutRegion.GenRectangle1(r1 + hvCutEdge, c1 + hvCutEdge, r2 - hvCutEdge, c2 - hvCutEdge);

                CutRegion = CutRegion.AffineTransRegion(HomMat2DBase, "false");

                imageIn = imageIn.SmoothImage("gauss", dbAlpha);
                imageIn = imageIn.ReduceDomain(CutRegion);
                imageIn = imageIn.CropDomain();

                HImage imgAbs = imageIn.AbsImage();

                HTuple Min, Max, Rang;
                imgAbs.MinMaxGray(CutRegion, 0, out Min, out Max, out Rang);

                // Same threshold rule as in DefectFFT: the larger of the fixed floor and the share
                // of the peak.
                HRegion rgn1 = imgAbs.Threshold(((new HTuple(ThresholdValue)).TupleConcat(Max * ThresholdRate)).TupleMax(), 255);
                rgn1 = rgn1.Connection();
                rgn1 = rgn1.SelectShape(new HTuple("area"), "and", 10, 99999);

                rgn1 = rgn1.Union1();
                rgn1 = rgn1.ClosingCircle(1);

                HRegion Regions2;
                if (IsFilterEdge)
                {
                    HRegion Region4 = CutRegion.ErosionRectangle1(EdgeValue * 2 + 1, EdgeValue * 2 + 1);

                    Regions2 = CutRegion.Difference(Region4);
                    Regions2 = Regions2.Union2(rgn1);

                    Regions2 = Regions2.Connection();

                    HRegion Region5 = Regions2.SelectShapeStd("max_area", 70);

                    Regions2 = Regions2.Difference(Region5);
                }
                else
                {
                    Regions2 = rgn1.Connection();
                }

                Regions2 = Regions2.SelectShape(new HTuple("area"), "and", MinArea, MaxArea);

                OutRoi = Regions2.AffineTransRegion(HomMat2D, "false");
                areas = OutRoi.AreaCenter(out Yc, out Xc);

                hoRstImg = imgAbs.AffineTransImageSize(HomMat2D, "constant", (int)(c2 - hvCutEdge * 2), (int)(r2 - hvCutEdge * 2));

                hoInImg.GetImageSize(out width, out height);
                // InRoi is mirrored about the image height after the run.
                InRoi = InRoi.MirrorRegion("row", height);

                for (int i = 0; i < Yc.Length; i++)
                {
                    Yc[i] = height - 1 - Yc[i];
                }
            }
            catch (HalconException ex)
            {
                WriteLineLogErr(this.Name + ex.Message);
                bOk = false;
            }
            GC.WaitForPendingFinalizers();
            GC.Collect();
            #endregion
            return bOk;
        }

        /// <summary>
        /// 对结果排序
        /// </summary>
        void SelectResult()
        {
            SpDefect.Clear();
            GenText = string.Empty;
            // The list and the result slots are rebuilt from the latest tuples, so an empty run
            // clears the previous defects.
            SetResultDataIni(DetectionNumber);
            for (int i = 0; i < areas.Length; i++)
            {
                // Each PointF3 holds column, row and area, with the area in R, which the sort and
                // the markers read.
                SpDefect.Add(new PointF3(Xc[i].F, Yc[i].F, areas[i].F));
            }
            // The sort is descending by area, so when more defects are found than DetectionNumber,
            // the largest ones fill the result slots.
            SpDefect.Sort((PointF3 A, PointF3 B) =>
            {
                return (B.R.CompareTo(A.R));
            });
            // Caps the reported count: DetectionNumber 3 with 5 defects reports 3, and with 1
            // defect reports 1.
            FoundNumber = Math.Min(DetectionNumber, SpDefect.Count);
            SetResultData(PropertyNames[(int)PropertyRst.缺陷个数], FoundNumber);
            for (int i = 0; i < FoundNumber; i++)
            {
                // One entry per reported defect, each followed by a comma.
                GenText += SpDefect[i].ToString() + ",";
                SetResultData(PropertyRst.中心X.ToString(), i, SpDefect[i].X);
                SetResultData(PropertyRst.中心Y.ToString(), i, SpDefect[i].Y);
                SetResultData(PropertyRst.缺陷面积.ToString(), i, SpDefect[i].R);
                SetResultData(PropertyRst.中心XY.ToString(), i, new PointF2(SpDefect[i].X, SpDefect[i].Y));
            }
        }
        /// <summary>
        /// 显示测量结果
        /// </summary>
        /// <param name="oDisplay"></param>
        public override void AddRstMarkers(Object oDisplay)
        {
            var hsDisplay = oDisplay as HSDISPLAYLib.HSDisplay;
            if (hsDisplay == null) return;
            // No markers are drawn without a host image.
            if (hsImage == null) return;
            //显示检测到的结果
            for (int i = 0; i < FoundNumber; i++)
            {
                // Side length is the diameter of a circle with the defect's area: an area of 314
                // gives sqrt(100)*2 = 20 pixels.
                float d = (float)(Math.Sqrt(SpDefect[i].R / Math.PI) * 2);
                // Marker names are the rank followed by IC, so they depend only on the position in
                // the sorted list.
                hsDisplay.AddRectangleMarker(i + ("IC"), (float)SpDefect[i].X,
                    (float)SpDefect[i].Y, d, d, true);
                hsDisplay.set_MarkerPenWidth(i + ("IC"), HSDISPLAYLib.hsPenWidth.hsPenWidth2);
                hsDisplay.set_MarkerColor(i + ("IC"), HSDISPLAYLib.hsColor.hsRed);
                hsDisplay.set_MarkerGroup(i + ("IC"), 6);
            }
        }

        /// <summary>
        /// 释放图像资源
        /// </summary>
        public override void Release()
        {
            hsImage = null;
            // The HALCON objects are disposed here but not set to null; an input image taken from
            // the input key belongs to the tool that published it.
            if (hoInImg != null && (InImageKey == null || hoInImg != InImageKey.hImage)) hoInImg.Dispose();
            if (hoRstImg != null) hoRstImg.Dispose();
            if (OutRoi != null) OutRoi.Dispose();
        }

        public override string ShowText
        {
            get { return GenText; }
        }

        /// <summary>
        /// Runs one inspection, timed in EspTime; without a host image it stops early with a failed
        /// judge value, otherwise it filters and publishes the results.
        /// </summary>
        public override void Execute()
        {
            //性能评估测试部分
            EspTime = 0;
            swh.Reset();
            swh.Start();

            RefreshInImage();
            if (hsImage == null)
            {
                ToolPty.ToolState = false;
                SetResultData(PropertyNames[(int)PropertyRst.判定值], false);
                return;
            }

            GenImageFromHs();
            //测量求取
            bool bOk = DefectFFT();

            // Also runs after a failed DefectFFT, publishing the tuples that DefectFFT reset.
            SelectResult();

            //性能评估测试部分
            swh.Stop();
            EspTime = swh.ElapsedMilliseconds;

            //检测结果赋值
            ToolPty.ToolState = bOk && areas.Length == 0;
            // ToolState, set just above, passes only with no error and zero defect regions; areas
            // counts every region that passed the area filter, not only the FoundNumber reported.
            SetResultData(PropertyNames[(int)PropertyRst.判定值], ToolPty.ToolState);
        }

        /// <summary>
        /// 判定是否修改了检测参数
        /// </summary>
        /// <returns></returns>
        public override bool ShowPropertyDlg(string frmText)
        {
            //弹出属性窗口
            FrmDefect frmPty = new FrmDefect(this);
            FormText = frmText;
            // The input is refreshed and converted before the dialog opens, so the form works on
            // the current image.
            RefreshInImage();
            GenImageFromHs();
            // True only when the dialog closes with OK.
            bool dr = frmPty.ShowDialog() == DialogResult.OK;
            frmPty.Dispose();
            return dr;
        }

        /// <summary>
        /// Copies the input link, all filter parameters and the ROI settings from the named
        /// dvDefect; when the name is not found or the tool is another type, only the input image
        /// and the result slots are rebuilt.
        /// </summary>
        public override void DuplicateTool(string sltName)
        {
            if (toolInst.ContainsKey(sltName))
            {
                var dk = toolInst[sltName] as dvDefect;
                if (dk != null)
                {
                    //测量输入图像
                    InImage = dk.InImage.Clone();
                    IsUseEntireImage = dk.IsUseEntireImage;
                    DetectionNumber = dk.DetectionNumber;
                    SigmaH = dk.SigmaH;
                    SigmaL = dk.SigmaL;
                    MinArea = dk.MinArea;
                    MaxArea = dk.MaxArea;
                    ThresholdRate = dk.ThresholdRate;
                    ThresholdValue = dk.ThresholdValue;
                    hvCutEdge = dk.hvCutEdge;
                    EdgeValue = dk.EdgeValue;
                    IsMdnRect = dk.IsMdnRect;
                    iMdnRect = dk.iMdnRect;
                    IsFilterEdge = dk.IsFilterEdge;
                    dbAlpha = dk.dbAlpha;
                    // The loop runs over the source's ROI count, so this tool's RoiPty and
                    // RoiOffset must be at least as long.
                    int lLen = dk.RoiPty.Length;
                    for (int i = 0; i < lLen; i++)
                    {
                        RoiPty[i] = dk.RoiPty[i].Clone();
                        RoiOffset[i] = dk.RoiOffset[i];
                    }
                }
            }
            this.GenToolInImage();
            // Result slots are rebuilt last, so they use the copied DetectionNumber.
            InitializeResultData();
        }

        /// <summary>
        /// 保存工具参数
        /// </summary>
        /// <param name="xEl"></param>
        public override void SaveParameters(XmlElement xEl)
        {
            //工具输入参数
            xEl.SetAttribute("TlName", InImage.ToolName);
            xEl.SetAttribute("RstName", InImage.ResultName);
            xEl.SetAttribute("InstTxt", InImage.InstanceTxt);
            //属性参数
            xEl.SetAttribute("IsUseEntireImage", Convert.ToString(IsUseEntireImage));
            // Attribute names must match the cases in LoadParameters, which skips any name it does
            // not know.
            xEl.SetAttribute("DetectionNumber", Convert.ToString(DetectionNumber));
            xEl.SetAttribute("SigmaH", SigmaH.ToString());
            xEl.SetAttribute("SigmaL", SigmaL.ToString());
            xEl.SetAttribute("MinArea", MinArea.ToString());
            xEl.SetAttribute("MaxArea", MaxArea.ToString());
            xEl.SetAttribute("ThresholdRate", ThresholdRate.ToString());
            xEl.SetAttribute("ThresholdValue", ThresholdValue.ToString());
            xEl.SetAttribute("hvCutEdge", hvCutEdge.ToString());
            xEl.SetAttribute("EdgeValue", EdgeValue.ToString());
            xEl.SetAttribute("IsMdnRect", IsMdnRect.ToString());
            xEl.SetAttribute("iMdnRect", iMdnRect.ToString());
            xEl.SetAttribute("IsFilterEdge", IsFilterEdge.ToString());
            // Written with two decimals, so 1.234 reloads as 1.23; the other numbers use default
            // formatting.
            xEl.SetAttribute("dbAlpha", dbAlpha.ToString("0.00"));

            //搜索框参数
            XmlElement nEl = xEl.OwnerDocument.CreateElement("RoiPty");
            xEl.AppendChild(nEl);
            // ROI data goes into a RoiPty child element, which LoadParameters finds by name
            // prefix.
            ucRectRoi.SaveParameters(nEl, RoiPty, RoiOffset);
        }

        /// <summary>
        /// Each attribute is matched by name. A missing attribute leaves the constructor default or
        /// the earlier value, and a value Convert cannot parse throws.
        /// </summary>
        public override void LoadParameters(XmlNode xNode)
        {
            //工具输入参数
            int Len = xNode.Attributes.Count;
            for (int i = 0; i < Len; i++)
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
                    case "DetectionNumber":
                        DetectionNumber = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "SigmaH":
                        SigmaH = Convert.ToDouble(xNode.Attributes[i].Value);
                        break;
                    case "SigmaL":
                        SigmaL = Convert.ToDouble(xNode.Attributes[i].Value);
                        break;
                    case "MinArea":
                        MinArea = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "MaxArea":
                        MaxArea = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "ThresholdRate":
                        ThresholdRate = Convert.ToDouble(xNode.Attributes[i].Value);
                        break;
                    case "ThresholdValue":
                        ThresholdValue = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "hvCutEdge":
                        hvCutEdge = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "EdgeValue":
                        EdgeValue = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "IsFilterEdge":
                        IsFilterEdge = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;
                    case "IsMdnRect":
                        IsMdnRect = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;
                    case "iMdnRect":
                        iMdnRect = Convert.ToInt32(xNode.Attributes[i].Value);
                        break;
                    case "dbAlpha":
                        dbAlpha = Convert.ToDouble(xNode.Attributes[i].Value);
                        break;
                    default: break;
                }
            }
            //加载搜索框参数
            foreach (XmlNode xn in xNode.ChildNodes)
            {
                if (xn.Name.StartsWith("RoiPty"))
                {
                    ucRectRoi.LoadParameters(xn, RoiPty, RoiOffset);
                }
            }
            GenToolInImage();

            // Result slots are built after DetectionNumber is loaded, so the count slot holds the
            // loaded value.
            InitializeResultData();
        }

        public override void InitializeAddTool()
        {
            // A newly added tool only gets its result slots; its parameters keep the constructor
            // defaults.
            InitializeResultData();
        }

        /// <summary>
        /// Resets the input image link, and each ROI link, whose source tool is named RmName.
        /// </summary>
        public override void UpdateInVarName(string RmName)
        {
            if (InImage.ToolName.Equals(RmName)) InImage.Initialize();
            for (int i = 0; i < RoiLength; i++)
            {
                if (RoiPty[i].ToolName.Equals(RmName)) RoiPty[i].Initialize();
            }
        }

    }
}
