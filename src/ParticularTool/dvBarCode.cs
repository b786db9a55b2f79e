/*
 * Reads one-dimensional bar codes with HALCON inside a rotated rectangular region of the tool's
 * input image, and publishes the count, positions, angles, contents and a pass flag as result
 * data. Execute gets the input image and turns it into a gray HALCON image, then calls
 * ReadBarCode. ReadBarCode mirrors the image by rows, crops the region, optionally preprocesses it
 * in ProcessImage, decodes it, and maps the found regions back to original image coordinates in
 * the shared Xc, Yc, Phi, Len1 and Len2 tuples and in DataStrings. Execute then cuts or pads those
 * results to DetectionNumber slots, optionally sorts them, and applies the length and text checks.
 * TrainBarcode adjusts a model on the same cropped image and writes it to the file that
 * ReadBarCode loads when training is enabled. SaveParameters and LoadParameters store the settings
 * as XML attributes, and AddRstMarkers draws the last results on a display.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using BelnoTor.ToolBase;
using HalconDotNet;
using HSCLASSLIBRARYLib;
using HSDISPLAYLib;
using System.Linq;
namespace BelnoTor.ParticularTool
{
    /// <summary>
    /// Holds both the settings edited in FrmBarCode and the results of the last read. Execute,
    /// AddRstMarkers and the result data all read the same fields, so they reflect only the most
    /// recent ReadBarCode call.
    /// </summary>
    public class dvBarCode : DvHsBase
    {
       //* SourceSettings
        public string InputView;
        /// <summary>
        /// InputImage and InputView are set only by RefreshToolInImage, and only when
        /// RefreshInImage succeeds.
        /// </summary>
        public string InputImage;
        /// <summary>
        /// Gray HALCON copy of the input image. GenImageFromHs either points it at the image held
        /// by InImageKey or rebuilds it from the raw pixels, and a color source is converted to
        /// gray there.
        /// </summary>
        public HImage hoInImg;
        /// <summary>
        /// Rectangle in the coordinates of the row-mirrored image; every read and every training
        /// run rebuilds it.
        /// </summary>
        public HRegion InRoi;
        /// <summary>
        /// Regions of the decoded symbols in the cropped image's coordinates, as FindBarCode
        /// returns them.
        /// </summary>
        public HRegion hoSymbolRgn;
        /// <summary>
        /// Working image: mirrored, cropped to the ROI and then passed through ProcessImage; this
        /// is the image the decoder sees.
        /// </summary>
        public HImage hoRstImg;

        /// <summary>
        /// These three are filled only when IsPersistence is on, from the objects the model keeps
        /// for the last FindBarCode call.
        /// </summary>
        public HObject hoAllScanlines;
        public HObject hoValidScanlines;
        public HObject hoCandidates;

        //* ResultSettings
        public HSDISPLAYLib.HSDisplay hsDisplay { get; set; }
        /// <summary>
        /// Bar code model shared by reads and training. Depending on IsTrainEnable, the model file
        /// and the retry path, ReadBarCode loads it, trains it or recreates it.
        /// </summary>
        HBarCode hv_CodeHandle;

        //* train about            
        public HTuple hv_TrainParValues;
        /// <summary>
        /// Trained general and per-type parameter values, read back from the model after a
        /// successful TrainBarcode.
        /// </summary>
        public HTuple hv_TrainParValuesSpecific;
        /// <summary>
        /// Status of result 0 from the last read; it is refreshed only when IsPersistence is on.
        /// </summary>
        public HTuple hv_Status;
        /// <summary>
        /// Pixel type passed to the image generators, so the raw buffer is read as 8-bit samples.
        /// </summary>
        const string dataType = "byte";

        public bool IsErosion;//腐蚀使能
        public bool IsDilation;//膨胀使能
        /// <summary>
        /// ThreshIni, ThreshStep and ThreshCount drive the retry in ReadBarCode, and ThreshCur
        /// holds the threshold of the last retry pass.
        /// </summary>
        public float ThreshIni;//识别阈值选项-起始判定值
        public float ThreshStep;//识别阈值选项-判定步进值
        public int ThreshCount;//识别阈值选项-判定次数
        public bool IsDefectAgain;//识别阈值选项-再次判定
        public float ThreshCur;//识别阈值选项-当前判定值

        public string[] TrainImageFiles { get; set; }
        /// <summary>
        /// Model file that TrainBarcode writes and ReadBarCode loads, named after the tool and
        /// placed in sFilePath.
        /// </summary>
        public string CodeModelName { get { return sFilePath + "\\" + Name + ".bcm"; } }

        /// <summary>
        /// Decoded strings of the last read in decoder order. Execute indexes it by detection
        /// index, not by sorted position.
        /// </summary>
        public string[] DataStrings { get; set; }
        public bool IsReadOK { get; set; }//be used to judge
        /// <summary>
        /// True for 32-bit RGB sources; GenImageFromPointer converts those to gray before decoding.
        /// </summary>
        public bool IsColorImage { get { return hsImage.Type == hsImageType.hsImage32bppRgb; } }

        //* ROI相关
        public bool IsUseEntireImage { get; set; }//使用全图                
        public bool IsTrainEnable { get; set; }//选择训练使能        
        public string CodeType { get; set; }//条码类型  
        public bool IsInvert { get; set; }//处理图像黑白翻转
        public bool IsProcessEnable { get; set; }//处理图像使能
        public bool IsFlowIterations { get; set; }//处理图像中值流
        public bool IsAutoSet { get; set; }//处理选项-自动设置
        public bool IsElementSizeMin { get; set; }//处理选项-条码模块百分比
        public bool IsBarcodeWidthMin { get; set; }//处理选项-条码宽
        public bool IsBarcodeHeightMin { get; set; }//处理选项-条码高
        public bool IsScanLineNum { get; set; }//处理选项-有效扫瞄线数
        public bool IsMeansThresh { get; set; }//处理选项-均值阈值
        public bool IsMeanThreshAbs { get; set; }//处理选项-灰度位差

        public int FlowIterations { get; set; }//图象处理-中值流
        public double MultImage { get; set; }//图象处理-增益
        public double AddImage { get; set; }//图象处理-偏移
        public int ErosionXY { get; set; }//腐蚀尺寸   
        public int DilationXY { get; set; }//膨胀尺寸
        public float BarcodeheightMin { get; set; }//条码高
        public float BarcodeWidthMin { get; set; }//条码宽  
        public float MeansThresh { get; set; }//均值阈值
        public float MeanThreshAbs { get; set; }//灰度位差
        public float ElementSize { get; set; }//条码模块百分比   
        public int ScanLines { get; set; }//有效扫瞄线数        
        public bool IsMirror { get; set; }//镜像处理
        public bool IsPersistence { get; set; }//信息输出开闭            
        public bool IsJudgeLen { get; set; }//使能判断长度
        public bool IsJudgeTxt { get; set; }//使能判断信息
        public string JudgeContext { get; set; }//判断信息
        public int JudgeLen { get; set; }//判断长度        
        public string DefaultTxt { get; set; }

        /// <summary>
        /// The member names double as result-data keys through ToString, and InitializeResultData
        /// reads the first three by position. Reordering the members therefore changes which key
        /// gets which initial value.
        /// </summary>
        public enum PropertyRst { 判定值, 结果数组, 识别个数, X, Y, XY, 角度, 内容, 用户判断 };
        public static string[] PropertyNames { get { return Enum.GetNames(typeof(PropertyRst)); } }
        public string[] BarCodeQualityNames { get { return Enum.GetNames(typeof(BarCodeQuality)); } }
        public string[] DataCodeQualityNames { get { return Enum.GetNames(typeof(DataCodeQuality)); } }

        /// <summary>
        /// Quality grades of result 0. They are filled only when IsPersistence is on and at least
        /// one code decoded; otherwise the field is null.
        /// </summary>
        public string[] QualityIso1416;//大片码可读性
        public bool IsShowMark;//显示识别信息

        /// <summary>
        /// Sort key used by Execute when IsSort is on: Y方向 sorts by Y, and any other value sorts by
        /// X.
        /// </summary>
        public PosSortType ePosSort;
        public bool IsSort;

        /// <summary>
        /// Per detection: centre column (Xc) and centre row (Yc) in original image coordinates,
        /// angle Phi in radians, and the half lengths Len1 and Len2 of the smallest enclosing
        /// rotated rectangle.
        /// </summary>
        private HTuple Xc, Yc, Phi, Len1, Len2;

        /// <summary>
        /// Comma-joined contents of the current run, exposed through ShowText and published under
        /// 结果数组.
        /// </summary>
        private String GenText = string.Empty;
        public override string ShowText
        {
            get
            {
                return GenText;
            }
        }
        /// <summary>
        /// Raised by TrainBarcode with a success flag and either the decoded text or a failure
        /// message; every raise passes null as the sender.
        /// </summary>
        public event EventHandler<TrainCodeProcessChangedArgs> TrainCodeChangedNotify = null;
        //处理函数
        public override void Execute()
        {

            // The stopwatch covers image conversion, decoding and result publishing, and it stops
            // before the forced collection at the end.
            EspTime = 0;
            swh.Reset();
            swh.Start();
            GenText = string.Empty;

            RefreshInImage();

            // Without a source image the run fails at once, and the per-slot results keep their
            // values from the previous run.
            if (hsImage == null)
            {
                ToolPty.ToolState = false;
                SetResultData(dvBarCode.PropertyRst.判定值.ToString(), false);
                return;
            }

            GenImageFromHs();

            // ReadBarCode fills Xc, Yc, Phi and DataStrings. On a caught HALCON error Xc can stay
            // empty, which gives iLen 0 below.
            ReadBarCode();

            // Extra codes beyond DetectionNumber are dropped, and missing ones leave trailing
            // slots for the padding loop. Example: DetectionNumber 2 with 3 codes gives iLen 2;
            // with 1 code it gives iLen 1, and slot 1 is padded.
            int iLen = Math.Min(DetectionNumber, Xc.Length);

            SetResultData(dvBarCode.PropertyRst.识别个数.ToString(), iLen);

            // Each entry keeps its detection index, so the sorted list can still reach the
            // matching Phi value.
            List<RdBase> rdlist = new List<RdBase>();

            for (int index = 0; index < iLen; index++)
            {
                rdlist.Add(new RdBase(index, Xc[index].F, Yc[index].F, DataStrings[index]));
            }
            // Only the RdBase copies are reordered. DataStrings and Phi are read below at each
            // copy's detection index.
            if (IsSort)
            {
                if (ePosSort == PosSortType.Y方向)
                {
                    // Sorting by ascending row or column only renumbers the output slots: slot 0
                    // receives the code with the smallest Y or X.
                    rdlist.Sort(delegate (RdBase A, RdBase B) { return A.Y.CompareTo(B.Y); });
                }
                else
                {
                    rdlist.Sort(delegate (RdBase A, RdBase B) { return A.X.CompareTo(B.X); });
                }
            }

            float x, y;
            bool flag, flagLen, IsJudLen;
            flag = true;
            flagLen = true;

            for (int index = 0; index < iLen; index++)
            {
                // IsJudLen is the verdict for one slot, while flag and flagLen build up over all
                // slots.
                IsJudLen = true;//每个判断的数值都清零 
                x = rdlist[index].X;
                y = rdlist[index].Y;

                // ImageToWorld converts the position in place before it is published.
                ImageToWorld(ref x, ref y);

                SetResultData(dvBarCode.PropertyRst.X.ToString(), index, x);
                SetResultData(dvBarCode.PropertyRst.Y.ToString(), index, y);
                // Phi is in radians, and 180 * Phi / π turns 0.5236 into 30 degrees. It is looked
                // up by the entry's detection index because rdlist may be sorted.
                SetResultData(dvBarCode.PropertyRst.角度.ToString(), index, (float)(180f * Phi[rdlist[index].Idx].F / Math.PI));
                SetResultData(dvBarCode.PropertyRst.XY.ToString(), index, new PointF2(x, y));
                SetResultData(dvBarCode.PropertyRst.内容.ToString(), index, rdlist[index].State.ToString());
                GenText = GenText + rdlist[index].State + ",";

                // With both checks on, a slot passes only if its content has JudgeLen characters
                // and also equals JudgeContext.
                if (IsJudgeLen)
                {
                    IsJudLen &= (rdlist[index].State.ToString()).Length.Equals(JudgeLen);
                }
                if (IsJudgeTxt)
                {
                    IsJudLen &= rdlist[index].State.Equals(JudgeContext);
                }

                SetResultData(dvBarCode.PropertyRst.用户判断.ToString(), index, IsJudLen);

                // flag and flagLen read DataStrings in detection order over the same indices
                // 0..iLen-1 that rdlist was built from, so sorting does not change their result.
                flag &= DataStrings[index].Equals(JudgeContext);
                flagLen &= (DataStrings[index]).Length.Equals(JudgeLen);
            }
            // Empty slots get zeros, DefaultTxt and a failed user verdict, so consumers always see
            // DetectionNumber entries.
            for (int index = iLen; index < DetectionNumber; index++)
            {
                SetResultData(dvBarCode.PropertyRst.X.ToString(), index, 0f);
                SetResultData(dvBarCode.PropertyRst.Y.ToString(), index, 0f);
                SetResultData(dvBarCode.PropertyRst.角度.ToString(), index, 0f);
                SetResultData(dvBarCode.PropertyRst.XY.ToString(), index, new PointF2());
                SetResultData(dvBarCode.PropertyRst.内容.ToString(), index, DefaultTxt);
                SetResultData(dvBarCode.PropertyRst.用户判断.ToString(), index, false);
            }

            // The tool passes only when every slot was filled, meaning at least DetectionNumber
            // codes were found; then each enabled check must also hold for all used codes.
            ToolPty.ToolState = iLen == DetectionNumber;
            if (IsJudgeLen)
                ToolPty.ToolState &= flagLen;

            if (IsJudgeTxt)
                ToolPty.ToolState &= flag;

            // Each content was appended with a trailing comma. Trimming turns A,B, into A,B, and a
            // run with no codes shows DefaultTxt.
            GenText = GenText.TrimEnd(',');
            if (String.IsNullOrEmpty(GenText))
                GenText = DefaultTxt;

            SetResultData(dvBarCode.PropertyRst.判定值.ToString(), ToolPty.ToolState);
            SetResultData(dvBarCode.PropertyRst.结果数组.ToString(), GenText);
            SetResultData(dvBarCode.PropertyRst.识别个数.ToString(), iLen);

            swh.Stop();
            EspTime = swh.ElapsedMilliseconds;

            // Finalizers run and a full collection is forced on every run, after the measured time
            // has been taken.
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Creates the HALCON objects empty and sets the default decoding and preprocessing
        /// options. The bar code model is created without parameters.
        /// </summary>
        public dvBarCode(ToolBase.ToolProperty tPy)
        {
            Name = tPy.ToolName;
            ToolPty = tPy;
            //* image
            hoInImg = new HImage();
            InRoi = new HRegion();
            hoSymbolRgn = new HRegion();
            hv_CodeHandle = new HBarCode();
            //* ROI            
            RoiEY = RoiType.Rectangle;
            // RoiEY is assigned before IniToolRoiData runs, so that call sees the rectangle type.
            IniToolRoiData();

            IsElementSizeMin = true;//勾选条码模块百分比
            IsScanLineNum = true;//勾选有效扫瞄线数
            ElementSize = 1.5f;//条码模块百分比
            ScanLines = 2;//有效扫瞄线数
            MeansThresh = 0.05f;//均值阈值
            MeanThreshAbs = 5f;//灰度位差
            // The -1 width and height are sent to the model only when their enable flags are on,
            // and those flags start off.
            BarcodeWidthMin = -1;//条码宽
            BarcodeheightMin = -1;//条码高
            ErosionXY = 1;//腐蚀尺寸
            DilationXY = 1;//膨胀尺寸
            MultImage = 1.0;//图象增益
            AddImage = 0.0;//图象偏移
            FlowIterations = 10;//中值流
            // auto lets FindBarCode try every supported type; the first successful read replaces
            // it with the decoded type.
            CodeType = "auto";//条码处理类型
            IsAutoSet = true;//自动设置处理选项
            IsProcessEnable = false;//处理使能
            IsFlowIterations = false;//中值流使能  
            IsBarcodeWidthMin = false;//条码宽使能
            IsBarcodeHeightMin = false;//条码高使能
            IsMeanThreshAbs = false;//灰度位差使能
            IsMeansThresh = false;//均值阈值使能
            IsElementSizeMin = true;//条码模块百分比使能
            IsScanLineNum = true;//有效扫瞄线数使能 
            DefaultTxt = "NULL";//默认显示信息
            JudgeLen = 0;
            // DataStrings starts with a single DefaultTxt entry until the first read replaces it.
            DataStrings = new string[] { DefaultTxt };//判断码信息
            hv_Status = new HTuple();
            ThreshIni = 0.05f;//识别阈值选项-起始判定值
            ThreshStep = 0.02f;//识别阈值选项-判定步进值
            ThreshCount = 5;//识别阈值选项-判定次数
            IsDefectAgain = false;//识别阈值选项-再次判定

            DetectionNumber = 1;//识别个数

            IsSort = false;//排序
            ePosSort = PosSortType.X方向;//默认X方向排序
        }

        /// <summary>
        /// Rebuilds the result dictionary. The verdict starts false, the joined text starts as the
        /// current GenText and the count as DetectionNumber, and each per-slot property gets an
        /// instance dictionary of its value type.
        /// </summary>
        public override void InitializeResultData()
        {
            ResultDataDictIni();

            // PropertyNames follows the enum order, so indices 0, 1 and 2 are 判定值, 结果数组 and 识别个数.
            SetResultData(PropertyNames[0], false);
            SetResultData(PropertyNames[1], GenText);
            SetResultData(PropertyNames[2], DetectionNumber);

            SetResultData(PropertyRst.X.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.Y.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.角度.ToString(), GenInstanceDict(QuoteType.Float));
            SetResultData(PropertyRst.XY.ToString(), GenInstanceDict(QuoteType.Point));
            SetResultData(PropertyRst.内容.ToString(), GenInstanceDict(QuoteType.String));
            SetResultData(PropertyRst.用户判断.ToString(), GenInstanceDict(QuoteType.Bool));

        }

        /// <summary>
        /// Rebuilds the result data only when the slot count really changes, so repeated calls with
        /// the same number keep the current results.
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
        /// The input names change only when RefreshInImage reports success; otherwise they keep
        /// their last values.
        /// </summary>
        public void RefreshToolInImage()
        {
            if (this.RefreshInImage())
            {
                InputImage = this.InImageKey.ImageName;
                InputView = this.InImageKey.ViewName;
            }
        }

        /// <summary>
        /// Loads a file into the existing source image and regenerates hoInImg. With no source
        /// image it does nothing.
        /// </summary>
        public void ReadImage(string sFileName)
        {
            if (this.hsImage != null)
            {
                this.hsImage.Load(sFileName);
                GenImageFromHs();
            }
        }

        /// <summary>
        /// Preview path: applies ProcessImage to the whole gray input image, without the mirroring
        /// and ROI cropping that reading and training use.
        /// </summary>
        public void ShowProcessImage()
        {
            RefreshInImage();
            if (this.hsImage != null)
            {
                
              GenImageFromHs();
              // hoRstImg starts as the input image itself. Each enabled step in ProcessImage
              // replaces it with a new image; with no step enabled it stays the same object as
              // hoInImg.
              hoRstImg = hoInImg;
              ProcessImage();
            }
        }

        /// <summary>
        /// Prefers a HALCON image already held by InImageKey and falls back to building one from
        /// the raw pixel buffer. When CheckInImageKey is false, hoInImg keeps its previous image.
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

                GenImageFromPointer((int)hsImage.Width, (int)hsImage.Height, new IntPtr(hsImage.RawImagePointer), hsImage.Type == hsImageType.hsImage32bppRgb);
            }

        }

        private void GenImageFromPointer(int width, int height, IntPtr pixPointer, bool IsColor)
        {
            // A null pixel pointer leaves hoInImg as it was.
            if (pixPointer == IntPtr.Zero)
            {
                return;
            }
            // Color buffers are read as interleaved rgbx, four bytes per pixel with the fourth
            // ignored. They are then reduced to one gray channel, so the decoder always gets a
            // single-channel image.
            if (IsColor)
            {
                //* 创建彩色图像 
                hoInImg.GenImageInterleaved(pixPointer, "rgbx", width, height, -1, dataType, width, height, 0, 0, -1, 0);
                hoInImg = hoInImg.Rgb1ToGray();
            }
            else
            {
                //* 创建灰白图像
                hoInImg.GenImage1(dataType, width, height, pixPointer);
            }
        }

        /// <summary>
        /// Trains the model on the same mirrored, cropped and preprocessed region that ReadBarCode
        /// decodes. It reports the outcome through TrainCodeChangedNotify and saves the model only
        /// on success.
        /// </summary>
        public void TrainBarcode()
        {
            try
            {

                HTuple decodedText;

                string sText = DefaultTxt;
                bool flag = false;

                RefreshInImage();
                GenImageFromHs();

                HTuple heightI, widthI;

                double centerValue = 0, centerCol = 0, angle = 0;
                double wValue, hValue;

                hoInImg.GetImageSize(out widthI, out heightI);

                // RoiTool is read as x, y, angle in degrees, width and height. The rectangle takes
                // half lengths, so a 200 by 100 ROI gives 100 and 50, and an angle of 30 becomes
                // 0.5236 radians.
                if (!this.IsUseEntireImage)
                {
                    GetToolRoiBase();
                    // The ROI y is turned into a row of the row-mirrored image by subtracting it
                    // from the image height - 1. Example: height 1000 and ROI y 300 give row 699.
                    centerValue = heightI.D - 1 - RoiTool[1];
                    centerCol = RoiTool[0];
                    angle = Math.PI * RoiTool[2] / 180.0;
                    wValue = RoiTool[3] / 2.0f;
                    hValue = RoiTool[4] / 2.0f;
                }
                else
                {
                    // With the whole image, the rectangle is centred on the image with half the
                    // image sizes. For 640 by 480 that is centre row 240, column 320, and half
                    // lengths 320 and 240.
                    centerValue = heightI / 2;
                    centerCol = widthI / 2;
                    angle = 0;
                    wValue = widthI / 2;
                    hValue = heightI / 2;
                }

                InRoi.GenRectangle2(centerValue, centerCol, angle, wValue, hValue);
                // Mirroring by rows flips the image top to bottom; the ROI centre above was
                // already converted to the flipped rows.
                hoRstImg = hoInImg.MirrorImage("row");
                hoRstImg = hoRstImg.ReduceDomain(InRoi);
                // CropDomain cuts the image down to the bounding box of the ROI, so coordinates in
                // hoRstImg are relative to that box.
                hoRstImg = hoRstImg.CropDomain();

                ProcessImage();

                HImage trainImage = hoRstImg.CropDomain();

                // Training mode must be set before FindBarCode for the decode to adjust the model
                // parameters. It is switched off after the decode, so later reads keep them.
                hv_CodeHandle.CreateBarCodeModel("train", "all");

                HTuple hv_Codetype = hv_CodeHandle.GetBarCodeResult("all", "decoded_types");
                // Decoding with auto lets training find the symbology, which then becomes
                // CodeType.
                hoSymbolRgn = trainImage.FindBarCode(hv_CodeHandle, "auto", out decodedText);
                hv_CodeHandle.SetBarCodeParam("train", "~all");
                hv_CodeHandle.SetBarCodeParam("check_char", "present");

                // When several codes are found, only the first decoded code and its type are
                // taken.
                if (decodedText.Length > 0)
                {
                    hv_Codetype = hv_CodeHandle.GetBarCodeResult("all", "decoded_types");

                    CodeType = hv_Codetype.ToSArr()[0];
                    sText = decodedText.ToSArr()[0];
                    flag = true;
                }

                if (flag)
                {
                    // The names of the trained parameters are queried from the model, then their
                    // values are read back into the two public tuples.
                    HTuple genParamNames = hv_CodeHandle.QueryBarCodeParams("trained_general");
                    HTuple specificParamNames = hv_CodeHandle.QueryBarCodeParams("trained_specific");
                    hv_TrainParValues = hv_CodeHandle.GetBarCodeParam(genParamNames);
                    hv_TrainParValuesSpecific = hv_CodeHandle.GetBarCodeParamSpecific(hv_Codetype, specificParamNames);
                    if (TrainCodeChangedNotify != null)
                    {
                        TrainCodeChangedNotify(null, new TrainCodeProcessChangedArgs(true, sText));
                    }
                    //* must use model 
                    hv_CodeHandle.WriteBarCodeModel(CodeModelName);
                }
                else
                {
                    if (TrainCodeChangedNotify != null)
                    {
                        TrainCodeChangedNotify(null, new TrainCodeProcessChangedArgs(false, "训练失败。"));
                    }
                }

            }
            catch
            {
                // Any exception, including a failed model file write, is reported as a failure
                // message and is not rethrown.
                if (TrainCodeChangedNotify != null)
                {
                    TrainCodeChangedNotify(null, new TrainCodeProcessChangedArgs(false, "出现故障，训练失败。"));
                }
            }

        }

        /// <summary>
        /// Applies the optional preprocessing in a fixed order: invert, gain and offset, curvature
        /// flow, erosion, dilation. Each step replaces hoRstImg, so the order decides the result.
        /// Erosion and dilation run only when IsProcessEnable is also on.
        /// </summary>
        public void ProcessImage()
        {
            if (IsInvert)
            {
                // InvertImage maps gray value g to 255 - g on byte images, which swaps dark bars
                // on a light ground for light bars on a dark one.
                hoRstImg = hoRstImg.InvertImage();
            }

            // ScaleImage computes g * MultImage + AddImage; with gain 1.5 and offset -20, gray 100
            // becomes 130. The defaults 1 and 0 leave the image unchanged.
            if (IsProcessEnable)
            {
                //* Gray Value Multily Constant.
                hoRstImg = hoRstImg.ScaleImage(MultImage, AddImage);
                //* FlowIteration
                if (IsFlowIterations)
                {
                    // Mean curvature flow with sigma 0.5 and theta 0.5 smooths the image
                    // FlowIterations times, and more iterations smooth more.
                    hoRstImg = hoRstImg.MeanCurvatureFlow(0.5, 0.5, FlowIterations);
                }
                //* Erosion Analog                 
                if (IsErosion)
                {
                    // Gray erosion and dilation use a square mask with ErosionXY or DilationXY
                    // pixels per side; the default of 1 leaves the image unchanged.
                    hoRstImg = hoRstImg.GrayErosionRect(ErosionXY, ErosionXY);
                }
                //* Dilation Analog 
                if (IsDilation)
                {
                    hoRstImg = hoRstImg.GrayDilationRect(DilationXY, DilationXY);
                }
            }
        }

        /// <summary>
        /// Decodes codes in the ROI and leaves the results in DataStrings, Xc, Yc, Phi, Len1 and
        /// Len2, all in original image coordinates. It may also train, load or rebuild
        /// hv_CodeHandle, and it rewrites CodeType after a successful decode.
        /// </summary>
        public void ReadBarCode()
        {
            // Old results are cleared first, so a read that fails or throws publishes nothing from
            // the previous run.
            DataStrings = new string[0];
            QualityIso1416 = null;
            HHomMat2D hmat = new HHomMat2D();
            try
            {
                Yc = new HTuple();
                Xc = new HTuple();
                Phi = new HTuple();
                Len1 = new HTuple();
                Len2 = new HTuple();

                HTuple All2Text, widthI, heightI;

                double centerValue = 0, centerCol = 0, angle = 0;
                double wValue, hValue;

                hoInImg.GetImageSize(out widthI, out heightI);

                if (!this.IsUseEntireImage)
                {
                    GetToolRoiBase();
                    // Uses the same ROI to mirrored-row conversion as TrainBarcode, so training
                    // and reading see the same region.
                    centerValue = heightI.D - 1 - RoiTool[1];
                    centerCol = RoiTool[0];
                    angle = Math.PI * RoiTool[2] / 180.0;

                    wValue = RoiTool[3] / 2.0f;
                    hValue = RoiTool[4] / 2.0f;
                }
                else
                {
                    centerValue = heightI / 2;
                    centerCol = widthI / 2;
                    angle = 0;

                    wValue = widthI / 2;
                    hValue = heightI / 2;

                }

                InRoi.GenRectangle2(centerValue, centerCol, angle, wValue, hValue);
                hoRstImg = hoInImg.MirrorImage("row");
                hoRstImg = hoRstImg.ReduceDomain(InRoi);
                hoRstImg = hoRstImg.CropDomain();

                //* Translate
                HTuple width, height;
                hoRstImg.GetImageSize(out width, out height);
                // Both angles are equal, so the transform is a pure shift that moves the cropped
                // image's centre onto the ROI centre in the mirrored image. Example: a 201 by 101
                // crop has its centre at row 50, column 100; with the ROI centre at row 699,
                // column 400, the shift is 649 rows and 300 columns.
                hmat.VectorAngleToRigid((height.D - 1) / 2.0, (width.D - 1) / 2.0, angle, centerValue, centerCol, angle);

                ProcessImage();

                // In training mode, while the handle equals -1, a model is loaded from
                // CodeModelName, or trained when that file is missing; otherwise the model already
                // in memory is reused.
                if (IsTrainEnable)
                {
                    if (hv_CodeHandle.Handle == new IntPtr(-1))
                    {
                        if (System.IO.File.Exists(CodeModelName))
                        {
                            hv_CodeHandle.ReadBarCodeModel(CodeModelName);
                        }
                        else
                        {
                            TrainBarcode();
                        }
                    }
                }
                else
                {
                    if (hv_CodeHandle == new IntPtr(-1))
                    {
                        hv_CodeHandle.Dispose();
                        hv_CodeHandle.CreateBarCodeModel(new HTuple(), new HTuple());
                    }
                    //* Default Value
                    hv_CodeHandle.SetBarCodeParam("max_diff_orient", 40.0);
                    //* remove twice
                    if (IsElementSizeMin)
                    {
                        // Each optional limit is sent only when its flag is on. Switching a flag
                        // off does not reset the value, so the model keeps whatever an earlier
                        // read set until it is recreated.
                        hv_CodeHandle.SetBarCodeParam("element_size_min", ElementSize);
                    }
                    if (IsScanLineNum)
                    {
                        // min_identical_scanlines is the number of scanlines that must decode to
                        // the same result; the default of 2 rejects a code seen on only one
                        // scanline.
                        hv_CodeHandle.SetBarCodeParam("min_identical_scanlines", ScanLines);
                    }
                    if (IsMeansThresh)
                    {
                        hv_CodeHandle.SetBarCodeParam("meas_thresh", MeansThresh);
                    }
                    if (IsBarcodeHeightMin)
                    {
                        hv_CodeHandle.SetBarCodeParam("barcode_height_min", BarcodeheightMin);
                    }
                    if (IsBarcodeWidthMin)
                    {
                        hv_CodeHandle.SetBarCodeParam("barcode_width_min", BarcodeWidthMin);
                    }

                    if (IsMeanThreshAbs)
                    {
                        hv_CodeHandle.SetBarCodeParam("meas_thresh_abs", MeanThreshAbs);
                    }

                    // These four settings are fixed on every non-training read: five scanlines per
                    // candidate, a tolerant start/stop pattern search, majority voting over the
                    // scanlines, and no quiet zone check.
                    hv_CodeHandle.SetBarCodeParam("num_scanlines", 5);
                    hv_CodeHandle.SetBarCodeParam("start_stop_tolerance", "high");
                    hv_CodeHandle.SetBarCodeParam("majority_voting", "true");
                    hv_CodeHandle.SetBarCodeParam("quiet_zone", "false");
                }

                if (IsPersistence)
                {
                    // Persistence keeps the intermediate objects of the next FindBarCode call,
                    // which the scanline and candidate fetches below need.
                    hv_CodeHandle.SetBarCodeParam("persistence", 1);
                }


                // CodeType limits the search to one symbology unless it is auto.
                hoSymbolRgn = hoRstImg.FindBarCode(hv_CodeHandle, CodeType, out All2Text);
                if (IsPersistence)
                {
                    hoValidScanlines = hv_CodeHandle.GetBarCodeObject("all", "scanlines_valid");
                    hoAllScanlines = hv_CodeHandle.GetBarCodeObject("all", "scanlines_all");
                    hoCandidates = hv_CodeHandle.GetBarCodeObject("all", "candidate_regions");
                    // Status and the ISO/IEC 15416 quality are read for result 0 only.
                    hv_Status = hv_CodeHandle.GetBarCodeResult(0, "status");
                    if (All2Text.Length > 0)
                    {
                        HTuple decodedPar = hv_CodeHandle.GetBarCodeResult(0, "quality_isoiec15416");
                        QualityIso1416 = decodedPar.ToSArr();
                    }
                }

                // The retry runs only when nothing decoded and IsDefectAgain is on.
                bool isRetry = All2Text.Length < 1 && IsDefectAgain;
                if (isRetry)
                {
                    // The retry builds a fresh default model, so neither the trained parameters
                    // nor the optional limits set above apply to it.
                    hv_CodeHandle.CreateBarCodeModel(new HTuple(), new HTuple());
                    //* Default Value
                    hv_CodeHandle.SetBarCodeParam("max_diff_orient", 40.0);
                    //* remove twice
                    hv_CodeHandle.SetBarCodeParam("element_size_min", 1.5);
                    hv_CodeHandle.SetBarCodeParam("min_identical_scanlines", 2);

                    for (int i = 0; i < ThreshCount; i++)
                    {
                        if (All2Text.Length < 1)
                        {
                            // Each pass raises meas_thresh by ThreshStep. With the defaults 0.05,
                            // 0.02 and 5 passes the values are 0.05, 0.07, 0.09, 0.11 and 0.13,
                            // and the loop stops at the pass after the first one that decodes.
                            ThreshCur = ThreshIni + ThreshStep * i;
                            hv_CodeHandle.SetBarCodeParam("meas_thresh", ThreshCur);
                            hoSymbolRgn = hoRstImg.FindBarCode(hv_CodeHandle, CodeType, out All2Text);
                        }
                        else
                        {
                            break;
                        }
                    }

                }

                // The decoded type of the first code replaces CodeType, so later reads search only
                // that symbology, and SaveParameters stores it.
                if (All2Text.Length > 0)
                {
                    HTuple codedType = hv_CodeHandle.GetBarCodeResult("all", "decoded_types");
                    CodeType = codedType.ToSArr()[0];
                }
                // The retry replaced a trained model, so the next read in training mode loads it
                // again.
                if (isRetry && IsTrainEnable)
                {
                    hv_CodeHandle.Dispose();
                }

                // DataStrings follows decoder order, which is also the order of the regions in
                // hoSymbolRgn.
                DataStrings = All2Text.ToSArr();
                if (All2Text.Length > 0)
                {
                    // Regions are shifted back into full mirrored image coordinates before
                    // measuring. SmallestRectangle2 returns row, column, angle and half lengths,
                    // which are stored as Yc, Xc, Phi, Len1 and Len2.
                    hoSymbolRgn.AffineTransRegion(hmat, "false").SmallestRectangle2(out Yc, out Xc, out Phi, out Len1, out Len2);

                    for (int i = 0; i < Yc.Length; i++)
                    {
                        // Undoes the row mirroring: with an image height of 1000, mirrored row 699
                        // becomes row 300 of the original.
                        Yc[i] = heightI - 1 - Yc[i];
                    }

                }
            }

            catch (HalconException)
            {

            }
        }

        /// <summary>
        /// Draws a rotated rectangle for each code of the last read, labelled with its content when
        /// IsShowMark is on, and outlines the ROI in red when the tool failed.
        /// </summary>
        public override void AddRstMarkers(object oDisplay)
        {
            HSDISPLAYLib.HSDisplay hsdis = (HSDISPLAYLib.HSDisplay)oDisplay;

            if (hsdis == null) return;
            if (this.hsImage == null) return;

            // This loop covers every decoded code, including those beyond DetectionNumber, and
            // uses detection order rather than the sorted order from Execute.
            for (int x = 0; x < Xc.Length; x++)
            {
                // Len1 and Len2 are half lengths, so they are doubled for the marker size. Marker
                // names combine the index and the tool name, so markers of different tools on one
                // display have distinct names.
                hsdis.AddRectangleMarker(x.ToString() + Name, Xc[x].F, Yc[x].F, 2 * Len1[x].F, 2 * Len2[x].F, false);
                hsdis.set_MarkerPenWidth(x.ToString() + Name, HSDISPLAYLib.hsPenWidth.hsPenWidthNormal);
                // The rotation is set in degrees: Phi 0.7854 gives 45.
                hsdis.set_RectangleMarkerRotation(x.ToString() + Name, (float)(Phi[x].F * 180.0f / Math.PI));
                hsdis.set_MarkerGroup(x.ToString() + Name, (short)Mkname.条形码);

                //* 显示识别内容
                if (IsShowMark)
                {
                    hsdis.AddLabelMarker(x.ToString() + "Lbl" + Name, Xc[x].F, Yc[x].F, DataStrings[x], false);
                    hsdis.set_MarkerGroup(x.ToString() + "Lbl" + Name, (short)Mkname.条形码);
                }
            }
            if (!ToolPty.ToolState && !IsUseEntireImage)
            {
                // The ROI is drawn directly from RoiTool in original image coordinates, with its
                // full width and height and its angle in degrees.
                hsdis.AddRectangleMarker(Name, RoiTool[0], RoiTool[1], RoiTool[3], RoiTool[4], false);
                hsdis.set_RectangleMarkerRotation(Name, RoiTool[2]);
                hsdis.set_MarkerColor(Name, HSDISPLAYLib.hsColor.hsRed);
                hsdis.set_MarkerGroup(Name, (short)Mkname.条形码);
            }
        }

        public override void Release()
        {
            hsImage = null;

            // hoInImg may be the image held by InImageKey (see GenImageFromHs). It is disposed
            // only when it is not that shared image, so the key's image stays usable.
            if (hoInImg != null && (InImageKey == null || hoInImg != InImageKey.hImage)) hoInImg.Dispose();
            if (InRoi != null) InRoi.Dispose();
            if (hoSymbolRgn != null) hoSymbolRgn.Dispose();
            if (hoRstImg != null) hoRstImg.Dispose();

        }

        /// <summary>
        /// Refreshes and converts the input image before the dialog opens, so the form works on the
        /// current picture. Returns true only when the form closes with OK.
        /// </summary>
        public override bool ShowPropertyDlg(string frmText)
        {
            FrmBarCode frm = new FrmBarCode(this);
            FormText = frmText;
            RefreshInImage();
            GenImageFromHs();
            bool bResult = frm.ShowDialog() == DialogResult.OK;
            frm.Dispose();
            return bResult;
        }

        /// <summary>
        /// Copies the settings of another barcode tool found in toolInst under sltName, including
        /// cloned input and ROI links. An unknown name, or a tool of another type, copies nothing,
        /// but the input image and result data are still rebuilt.
        /// </summary>
        public override void DuplicateTool(string sltName)
        {
            if (toolInst.ContainsKey(sltName))
            {
                dvBarCode sltBarCode = (toolInst[sltName] as dvBarCode);
                if (sltBarCode != null)
                {
                    this.InImage = sltBarCode.InImage.Clone();

                    this.IsUseEntireImage = sltBarCode.IsUseEntireImage;
                    this.DetectionNumber = sltBarCode.DetectionNumber;
                    this.IsTrainEnable = sltBarCode.IsTrainEnable;
                    this.IsMirror = sltBarCode.IsMirror;

                    this.ElementSize = sltBarCode.ElementSize;
                    this.ScanLines = sltBarCode.ScanLines;
                    this.CodeType = sltBarCode.CodeType;
                    this.IsInvert = sltBarCode.IsInvert;
                    this.IsProcessEnable = sltBarCode.IsProcessEnable;
                    this.IsFlowIterations = sltBarCode.IsFlowIterations;
                    this.IsAutoSet = sltBarCode.IsAutoSet;
                    this.IsElementSizeMin = sltBarCode.IsElementSizeMin;
                    this.IsBarcodeWidthMin = sltBarCode.IsBarcodeWidthMin;
                    this.IsBarcodeHeightMin = sltBarCode.IsBarcodeHeightMin;
                    this.IsScanLineNum = sltBarCode.IsScanLineNum;
                    this.IsMeansThresh = sltBarCode.IsMeansThresh;
                    this.IsMeanThreshAbs = sltBarCode.IsMeanThreshAbs;
                    this.FlowIterations = sltBarCode.FlowIterations;
                    this.MultImage = sltBarCode.MultImage;
                    this.AddImage = sltBarCode.AddImage;
                    this.ErosionXY = sltBarCode.ErosionXY;
                    this.DilationXY = sltBarCode.DilationXY;
                    this.BarcodeheightMin = sltBarCode.BarcodeheightMin;
                    this.BarcodeWidthMin = sltBarCode.BarcodeWidthMin;
                    this.MeansThresh = sltBarCode.MeansThresh;
                    this.MeanThreshAbs = sltBarCode.MeanThreshAbs;

                    this.ThreshStep = sltBarCode.ThreshStep;
                    this.ThreshIni = sltBarCode.ThreshIni;
                    this.ThreshCount = sltBarCode.ThreshCount;
                    this.IsDefectAgain = sltBarCode.IsDefectAgain;
                    this.IsShowMark = sltBarCode.IsShowMark;

                    this.IsJudgeLen = sltBarCode.IsJudgeLen;
                    this.IsJudgeTxt = sltBarCode.IsJudgeTxt;
                    this.DefaultTxt = sltBarCode.DefaultTxt;
                    this.JudgeContext = sltBarCode.JudgeContext;
                    this.JudgeLen = sltBarCode.JudgeLen;

                    this.IsSort = sltBarCode.IsSort;
                    this.ePosSort = sltBarCode.ePosSort;

                    // ROI properties are cloned and offsets copied index by index, over the source
                    // tool's count.
                    int iCount = sltBarCode.RoiPty.Length;

                    for (int index = 0; index < iCount; index++)
                    {
                        this.RoiPty[index] = (sltBarCode.RoiPty[index].Clone());
                        this.RoiOffset[index] = sltBarCode.RoiOffset[index];
                    }

                    sltBarCode = null;
                }
            }

            GenToolInImage();
            this.InitializeResultData();
        }

        //* publish a interface for save node.
        public override void SaveParameters(XmlElement xEl)
        {
            //* Patch Tab
            xEl.SetAttribute("ElementSize", Convert.ToString(ElementSize));//"条码模块百分比"
            // Every setting is written as a string attribute, and LoadParameters reads the same
            // names. Numbers use the current culture's format both when written here and when
            // parsed on load.
            xEl.SetAttribute("ScanLines", Convert.ToString(ScanLines));//"有效扫瞄线数"            
            xEl.SetAttribute("CodeNumber", Convert.ToString(DetectionNumber));
            xEl.SetAttribute("IsMirror", Convert.ToString(IsMirror));//处理图像翻转


            xEl.SetAttribute("IsUseEntireImage", Convert.ToString(IsUseEntireImage)); //使用全图                
            xEl.SetAttribute("IsTrainEnable", Convert.ToString(IsTrainEnable));//选择训练使能     
            xEl.SetAttribute("IsDilation", Convert.ToString(IsDilation));//膨胀使能
            xEl.SetAttribute("IsErosion", Convert.ToString(IsErosion));//腐蚀使能

            xEl.SetAttribute("TlName", this.InImage.ToolName);
            xEl.SetAttribute("RstName", this.InImage.ResultName);
            xEl.SetAttribute("InstTxt", this.InImage.InstanceTxt);
            xEl.SetAttribute("CodeType", CodeType);//条码类型  

            xEl.SetAttribute("IsInvert", Convert.ToString(IsInvert));//处理图像黑白翻转
            xEl.SetAttribute("IsProcessEnable", Convert.ToString(IsProcessEnable));//处理图像使能
            xEl.SetAttribute("IsFlowIterations", Convert.ToString(IsFlowIterations));//处理图像中值流
            xEl.SetAttribute("IsAutoSet", Convert.ToString(IsAutoSet));//处理选项-自动设置
            xEl.SetAttribute("IsElementSizeMin", Convert.ToString(IsElementSizeMin));//处理选项-模块百分比
            xEl.SetAttribute("IsBarcodeWidthMin", Convert.ToString(IsBarcodeWidthMin));//处理选项-条宽
            xEl.SetAttribute("IsBarcodeHeightMin", Convert.ToString(IsBarcodeHeightMin));//处理选项-条高
            xEl.SetAttribute("IsScanLineNum", Convert.ToString(IsScanLineNum));//处理选项-扫瞄线数
            xEl.SetAttribute("IsMeansThresh", Convert.ToString(IsMeansThresh));//处理选项-均值阈值
            xEl.SetAttribute("IsMeanThreshAbs", Convert.ToString(IsMeanThreshAbs));//处理选项-灰度位差


            xEl.SetAttribute("FlowIterations", Convert.ToString(FlowIterations));//图象处理-中值流
            xEl.SetAttribute("MultImage", Convert.ToString(MultImage));//图象处理-增益
            xEl.SetAttribute("AddImage", Convert.ToString(AddImage));//图象处理-偏移

            // ErosionXY is stored as OpeningX and DilationXY as OpeningY. LoadParameters uses the
            // same mapping, so both sides must change together.
            xEl.SetAttribute("OpeningX", Convert.ToString(ErosionXY));//腐蚀尺寸
            xEl.SetAttribute("OpeningY", Convert.ToString(DilationXY));//膨胀尺寸
            xEl.SetAttribute("BarcodeheightMin", Convert.ToString(BarcodeheightMin));//条码高
            xEl.SetAttribute("BarcodeWidthMin", Convert.ToString(BarcodeWidthMin));//条码宽  
            xEl.SetAttribute("MeansThresh", Convert.ToString(MeansThresh));//均值阈值
            xEl.SetAttribute("MeanThreshAbs", Convert.ToString(MeanThreshAbs));//灰度位差
            xEl.SetAttribute("ThreshStep", Convert.ToString(ThreshStep));
            xEl.SetAttribute("ThreshIni", Convert.ToString(ThreshIni));
            xEl.SetAttribute("ThreshCount", Convert.ToString(ThreshCount));
            xEl.SetAttribute("IsDefectAgain", Convert.ToString(IsDefectAgain));
            xEl.SetAttribute("IsShowMark", Convert.ToString(IsShowMark));

            xEl.SetAttribute("IsJudgeLen", Convert.ToString(IsJudgeLen));
            xEl.SetAttribute("IsJudgeTxt", Convert.ToString(IsJudgeTxt));
            xEl.SetAttribute("DefaultTxt", Convert.ToString(DefaultTxt));
            xEl.SetAttribute("JudgeContext", Convert.ToString(JudgeContext));
            xEl.SetAttribute("JudgeLen", Convert.ToString(JudgeLen));

            xEl.SetAttribute("IsSort", Convert.ToString(IsSort));
            // The sort direction is saved as its integer value and cast back on load, so
            // reordering PosSortType would change the meaning of saved files.
            xEl.SetAttribute("ePosSort", Convert.ToString((int)ePosSort));

            System.Xml.XmlElement roiEl = xEl.OwnerDocument.CreateElement("RoiPty");
            xEl.AppendChild(roiEl);
            // ROI data goes into a child element named RoiPty, which LoadParameters finds by that
            // name prefix.
            ucRectRoi.SaveParameters(roiEl, RoiPty, RoiOffset);

        }
        //* publish a interface for load node.
        public override void LoadParameters(XmlNode xNode)
        {
            // Applies attributes by name. Unknown names are skipped and missing ones keep their
            // current values, while a malformed number or boolean throws from Convert.
            int iCount = xNode.Attributes.Count;
            for (int Index = 0; Index < iCount; Index++)
            {
                switch (xNode.Attributes[Index].Name)
                {
                    case "TlName":
                        this.InImage.ToolName = xNode.Attributes[Index].Value;
                        break;
                    case "RstName":
                        this.InImage.ResultName = xNode.Attributes[Index].Value;
                        break;
                    case "InstTxt":
                        this.InImage.InstanceTxt = xNode.Attributes[Index].Value;
                        break;
                    case "CodeType":
                        CodeType = xNode.Attributes[Index].Value;
                        break;
                    case "ElementSize":
                        ElementSize = Convert.ToSingle(xNode.Attributes[Index].Value);
                        break;
                    case "ScanLines":
                        ScanLines = Convert.ToInt32(xNode.Attributes[Index].Value);
                        break;
                    case "CodeNumber":
                        DetectionNumber = Convert.ToInt32(xNode.Attributes[Index].Value);
                        break;
                    case "IsMirror":
                        IsMirror = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsTrainEnable":
                        IsTrainEnable = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsUseEntireImage":
                        IsUseEntireImage = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsDilation":
                        IsDilation = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsErosion":
                        IsErosion = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsElementSizeMin":
                        IsElementSizeMin = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsBarcodeWidthMin":
                        IsBarcodeWidthMin = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsBarcodeHeightMin":
                        IsBarcodeHeightMin = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsScanLineNum":
                        IsScanLineNum = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsMeansThresh":
                        IsMeansThresh = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsMeanThreshAbs":
                        IsMeanThreshAbs = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsAutoSet":
                        IsAutoSet = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsFlowIterations":
                        IsFlowIterations = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsProcessEnable":
                        IsProcessEnable = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsInvert":
                        IsInvert = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "FlowIterations":
                        FlowIterations = Convert.ToInt32(xNode.Attributes[Index].Value);
                        break;
                    case "MultImage":
                        MultImage = Convert.ToSingle(xNode.Attributes[Index].Value);
                        break;
                    case "AddImage":
                        AddImage = Convert.ToSingle(xNode.Attributes[Index].Value);
                        break;
                    case "OpeningY":
                        DilationXY = Convert.ToInt32(xNode.Attributes[Index].Value);
                        break;
                    case "OpeningX":
                        ErosionXY = Convert.ToInt32(xNode.Attributes[Index].Value);
                        break;
                    case "BarcodeheightMin":
                        BarcodeheightMin = Convert.ToSingle(xNode.Attributes[Index].Value);
                        break;
                    case "BarcodeWidthMin":
                        BarcodeWidthMin = Convert.ToSingle(xNode.Attributes[Index].Value);
                        break;
                    case "MeansThresh":
                        MeansThresh = Convert.ToSingle(xNode.Attributes[Index].Value);
                        break;
                    case "MeanThreshAbs":
                        MeanThreshAbs = Convert.ToSingle(xNode.Attributes[Index].Value);
                        break;
                    case "ThreshCount":
                        ThreshCount = Convert.ToInt32(xNode.Attributes[Index].Value);
                        break;
                    case "ThreshIni":
                        ThreshIni = Convert.ToSingle(xNode.Attributes[Index].Value);
                        break;
                    case "ThreshStep":
                        ThreshStep = Convert.ToSingle(xNode.Attributes[Index].Value);
                        break;
                    case "IsDefectAgain":
                        IsDefectAgain = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsShowMark":
                        IsShowMark = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsJudgeTxt":
                        IsJudgeTxt = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "IsJudgeLen":
                        IsJudgeLen = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "DefaultTxt":
                        DefaultTxt = xNode.Attributes[Index].Value;
                        break;
                    case "JudgeContext":
                        JudgeContext = xNode.Attributes[Index].Value;
                        break;
                    case "JudgeLen":
                        JudgeLen = Convert.ToInt32(xNode.Attributes[Index].Value);
                        break;
                    case "IsSort":
                        IsSort = Convert.ToBoolean(xNode.Attributes[Index].Value);
                        break;
                    case "ePosSort":
                        ePosSort = (PosSortType)Convert.ToInt32(xNode.Attributes[Index].Value);
                        break;
                }
            }

            foreach (XmlNode xN in xNode.ChildNodes)
            {
                // Every child whose name starts with RoiPty is passed to the ROI loader with the
                // same arrays.
                if (xN.Name.StartsWith("RoiPty"))
                {
                    ucRectRoi.LoadParameters(xN, RoiPty, RoiOffset);
                }
            }

            GenToolInImage();
            // Whole-image mode is forced off after loading, so a loaded tool always reads inside
            // its ROI, whatever the file says.
            IsUseEntireImage = false;
            InitializeResultData();
        }

        /// <summary>
        /// A newly added tool starts with fresh result data.
        /// </summary>
        public override void InitializeAddTool()
        {
            InitializeResultData();
        }

        /// <summary>
        /// Clears the input image link and each ROI link whose ToolName equals RmName; all other
        /// links are left as they are.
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
