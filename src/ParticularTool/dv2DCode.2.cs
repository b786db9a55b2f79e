/*
 * Converts the tool's input into a HALCON gray image, then crops and optionally filters the region
 * to be searched. It also picks or builds a data-code model, trains it over a folder of images or
 * reads codes with it, and draws the detections on a display. Reading and training both follow the
 * same order: GenImageFromHs fills hoInImg, GenRstImage turns it into the cropped hoRstImg,
 * ProcessImage filters hoRstImg in place, and then FindDataCode2d runs on it. The shared
 * hv_CodeHandle model is rebuilt by GenCodeHandle, CheckCodesType and TrainDataCode and reused by
 * ReadCode2D. ReadCode2D leaves one oriented box per decoded symbol in Xc, Yc, Phi, Len1 and Len2,
 * which AddRstMarkers and Execute read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using BelnoTor.ToolBase;
using BelnoTor.GlobalConstant;
using HalconDotNet;
using HSCLASSLIBRARYLib;
using HSDISPLAYLib;
using System.Drawing.Design;


namespace BelnoTor.ParticularTool
{
    public partial class dv2DCode
    {
        #region 初始化

        /// <summary>
        /// 根据ImageKey拷贝图像
        /// </summary>
        private void GenImageFromHs()
        {
            // Conversion only happens when an input key is checked; otherwise hoInImg keeps
            // whatever it already held.
            if (CheckInImageKey)
            {
                if (InImageKey.hImage != null)
                {
                    // The key's HALCON image object is reused rather than copied, which is why
                    // Release skips disposing hoInImg when it is InImageKey.hImage.
                    hoInImg = InImageKey.hImage as HImage;
                    return;
                }
                // Otherwise the pixels come from hsImage's raw buffer; only 32bpp RGB counts as
                // color, and every other type is wrapped as 8-bit gray.
                GenImageFromPointer(hsImage.Width, hsImage.Height, new IntPtr(hsImage.RawImagePointer), (hsImage.Type == hsImageType.hsImage32bppRgb));
            }
        }

        /// <summary>
        /// 根据Pointer拷贝图像
        /// </summary>
        private void GenImageFromPointer(int width, int height, System.IntPtr pixPointer, bool IsColor)
        {
            // A zero pointer leaves hoInImg unchanged, so the previous image stays in use.
            if (pixPointer == IntPtr.Zero)
            {
                return;
            }
            if (IsColor)
            {
                // "rgbx" reads four bytes per pixel and ignores the fourth; the color image is
                // then reduced to one gray channel, so every later step sees gray input.
                hoInImg.GenImageInterleaved(pixPointer, "rgbx", width, height, -1, dataType, width, height, 0, 0, -1, 0);
                hoInImg = hoInImg.Rgb1ToGray();
            }
            else
            {
                hoInImg.GenImage1("byte", width, height, pixPointer);
            }
        }

        /// <summary>
        /// 预处理
        /// </summary>
        private void ProcessImage()
        {
            // The filters run in a fixed order: invert, scale, opening, median, erosion, dilation.
            // Each one replaces hoRstImg, so each works on the previous one's output; when
            // disabled, hoRstImg stays the plain crop.
            if (IsProcessEnable)
            {
                if (IsInvert) hoRstImg = hoRstImg.InvertImage();
                // ScaleImage maps each gray value g to g * fMult2D + iAdd2D; with 2.0 and -50, a
                // gray value of 100 becomes 150.
                if (IsScaleImage) hoRstImg = hoRstImg.ScaleImage(fMult2D, iAdd2D);
                if (IsGrayOpening) hoRstImg = hoRstImg.GrayOpeningShape(OpeningSize, OpeningSize, "rectangle");
                if (IsUseMedian) hoRstImg = hoRstImg.MedianImage("circle", MedianSize, "continued");
                if (IsErosionRect) hoRstImg = hoRstImg.GrayErosionShape(ErosionSize, ErosionSize, "rectangle");
                if (IsDilationRect) hoRstImg = hoRstImg.GrayDilationShape(DilationSize, DilationSize, "rectangle");
            }
        }

        /// <summary>
        /// Maps DefaultVar to a selection index 0, 1 or 2. Any other text gives 2, but only null or
        /// empty text is rewritten to "maximum_recognition", so an unknown value such as "x"
        /// returns 2 and stays "x".
        /// </summary>
        public int GenDefaultIndex()
        {
            switch (DefaultVar)
            {
                case "standard_recognition": return 0;
                case "enhanced_recognition": return 1;
                default:
                    if (string.IsNullOrEmpty(DefaultVar)) DefaultVar = "maximum_recognition";
                    return 2;
            }

        }

        /// <summary>
        /// Inverse of GenDefaultIndex: stores the preset for the index (anything but 0 or 1 gives
        /// maximum_recognition), then releases the old model and creates a new one for the current
        /// CodeType with that preset.
        /// </summary>
        public void GenCodeHandle(int _type)
        {
            switch (_type)
            {
                case 0: DefaultVar = "standard_recognition"; break;
                case 1: DefaultVar = "enhanced_recognition"; break;
                default: DefaultVar = "maximum_recognition"; break;
            }
            if (hv_CodeHandle != null)
                hv_CodeHandle.Dispose();
            //适用与ECC200 2DMatrix
            hv_CodeHandle.CreateDataCode2dModel(CodeType, "default_parameters", DefaultVar);
        }
        #endregion 初始化

        #region 处理计算

        /// <summary>
        /// 生成裁剪图像
        /// </summary>
        private void GenRstImage()
        {
            HTuple InW, InH; double hvRow, hvCol, hvPhi;
            // Builds the crop without row mirroring and discards the geometry; preview and
            // training use this form, while ReadCode2D uses the mirrored one.
            GenRstImage(out InW, out InH, out hvRow, out hvCol, out hvPhi, false);
        }
        /// <summary>
        /// 生成裁剪图像
        /// </summary>
        private void GenRstImage(out HTuple InW, out HTuple InH, out double hvRow, out double hvCol, out double hvPhi, bool isMirror = true)
        {
            // The image size is read first because both the mirrored ROI row and the result
            // mirroring in ReadCode2D depend on its height.
            hoInImg.GetImageSize(out InW, out InH);

            double Width, Height;

            if (!IsUseEntireImage)
            {//使用ROI
                base.GetToolRoiBase();//获取Roi参数
                // With mirroring, the ROI row is flipped to match the mirrored image: in a 480-row
                // image, ROI row 100 becomes 379. RoiTool[0] is the column, [2] the angle in
                // degrees, and [3] and [4] the full width and height, halved below into half
                // lengths.
                hvRow = isMirror ? InH.D - 1 - RoiTool[1] : RoiTool[1];
                hvCol = RoiTool[0];
                // Degrees to radians, e.g. 30 becomes about 0.5236.
                hvPhi = Math.PI * RoiTool[2] / 180;
                Width = RoiTool[3] / 2;
                Height = RoiTool[4] / 2;
            }
            else
            {
                // The whole-image case uses an upright rectangle centred on the image, with half
                // lengths of half the size, so it covers the full frame.
                hvRow = InH / 2;
                hvCol = InW / 2;
                hvPhi = 0;
                Width = InW / 2;
                Height = InH / 2;
            }
            //识别区域参数

            InRoi.GenRectangle2(hvRow, hvCol, hvPhi, Width, Height);

            //模板区域参数
            if (isMirror)
            {
                // The image is flipped top to bottom before the domain is reduced, so the flipped
                // ROI row above falls on the intended pixels.
                hoRstImg = hoInImg.MirrorImage("row");
                hoRstImg = hoRstImg.ReduceDomain(InRoi);
            }
            else
            {
                hoRstImg = hoInImg.ReduceDomain(InRoi);
            }
            // CropDomain cuts the image to the bounding box of the rectangle, so hoRstImg
            // coordinates start at that box's corner; ReadCode2D shifts its results back
            // afterwards.
            hoRstImg = hoRstImg.CropDomain();
        }

        /// <summary>
        /// 自动识别类型
        /// </summary>
        /// <param name="CodeString"></param>
        /// <param name="IsFound"></param>
        private void CheckCodesType(ref string CodeString, ref bool IsFound)
        {
            HTuple Row, Col;
            HImage cropImg = hoRstImg.CropDomain();
            // Symbol types are tried in SymbolTypes order, each with the maximum_recognition
            // preset. The first type that decodes at least one string wins and overwrites
            // CodeType, so later runs no longer auto-detect.
            for (int i = 0; i < SymbolTypes.Length; i++)
            {
                // The previous model is released before each attempt. If nothing decodes, CodeType
                // and the outputs stay as they were, and the handle keeps the model of the last
                // type tried.
                if (hv_CodeHandle != null)
                    hv_CodeHandle.Dispose();
                //适用与ECC200 2DMatrix
                hv_CodeHandle.CreateDataCode2dModel(SymbolTypes[i], "default_parameters", "maximum_recognition");
                // FindDataCode2d returns result handles in its first out tuple and decoded strings
                // in its second, so Col holds the text here.
                hoSymbolXLD = cropImg.FindDataCode2d(hv_CodeHandle, new HTuple(), new HTuple(), out Row, out Col);
                if (Col.Length > 0)
                {
                    CodeType = SymbolTypes[i];
                    CodeString = Col.ToSArr()[0];
                    IsFound = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Returns only whether a type was found; the decoded text is discarded, and DefaultTxt
        /// just seeds the variable.
        /// </summary>
        private bool CheckCodesType()
        {
            string CodeString = DefaultTxt;
            bool IsFound = false;
            CheckCodesType(ref CodeString, ref IsFound);
            return IsFound;
        }
        #endregion 处理计算

        #region 训练参数
        /// <summary>
        /// Lists every file in the chosen file's folder that has the same extension. For example,
        /// picking b.jpg next to a.jpg and c.png gives [a.jpg, b.jpg] with iCurPose 1. A
        /// nonexistent path leaves sFiles unchanged.
        /// </summary>
        private void SubAllFiles(string PathName)
        {
            if (!File.Exists(PathName)) { return; }
            string fileName = Path.GetFileName(PathName);
            string filePath = Path.GetDirectoryName(PathName);
            string exeName = Path.GetExtension(PathName);
            DirectoryInfo Folder = new System.IO.DirectoryInfo(filePath);
            List<string> FilesPath = new List<string>();
            if (Folder.Exists)
            {
                foreach (FileInfo file in Folder.GetFiles())
                {
                    // The extension comparison is exact and case-sensitive, so ".JPG" and ".jpg"
                    // files are not grouped together.
                    if (file.Extension.Equals(exeName)) FilesPath.Add(file.FullName);
                    // Set right after the chosen file is added, so the count minus one is its
                    // index in the list.
                    if (file.Name.Equals(fileName)) iCurPose = FilesPath.Count - 1;
                }
            }
            sFiles = FilesPath.ToArray();
        }
        /// <summary>
        /// 训练图像文件列表
        /// </summary>
        private string[] sFiles;
        /// <summary>
        /// Index of the chosen file within sFiles, set by SubAllFiles.
        /// </summary>
        private int iCurPose;

        /// <summary>
        /// 加载图像
        /// </summary>
        public void LoadTrainImage()
        {
            // Several files may be selected, but only the first one's folder and extension are
            // used.
            OpenFileDialog ofg = new OpenFileDialog();
            ofg.Filter = "图像文件(*.bmp;*.jpg;*.jpeg)|*.bmp;*.jpg;*.jpeg|图像文件2(*.png)|*.png|伪彩图文件(*.hig)|*.hig";
            ofg.Title = "加载图像";
            ofg.Multiselect = true;
            if (ofg.ShowDialog() == DialogResult.OK)
            {
                SubAllFiles(ofg.FileNames[0]);
            }
        }

        #endregion 训练参数

        #region 模型训练
        /// <summary>
        /// Works in two passes. The first finds a decodable symbol type on any training image; the
        /// second trains a fresh model of that type on every image and saves it. Progress and
        /// outcome are reported only through TrainCodeChangedNotify, with a null sender.
        /// </summary>
        public void TrainDataCode()
        {
            bool isMatch = false;
            // With no images loaded, only a notice is sent and no model is written.
            if (sFiles == null || sFiles.Length < 1)
            {
                if (TrainCodeChangedNotify != null)
                    TrainCodeChangedNotify(null, new TrainCodeProcessChangedArgs(false, "请先加载训练图片"));
                return;
            }
            //检测匹配
            foreach (string sFile in sFiles)
            {
                // An exception on any image is swallowed, so an unreadable file is simply skipped.
                try
                {
                    hoInImg.ReadImage(sFile);
                    GenRstImage();
                    ProcessImage();
                    // The first pass stops at the first image where auto-detection decodes, which
                    // also sets CodeType.
                    if (CheckCodesType())
                    {
                        isMatch = true;
                        break;
                    }
                }
                catch
                {

                }
            }
            if (isMatch)
            {
                // A new model of the detected type with default parameters is trained over all
                // images, including the one used for detection.
                hv_CodeHandle.CreateDataCode2dModel(CodeType, new HTuple(), new HTuple());
                int i = 0;
                foreach (string sFile in sFiles)
                {
                    try
                    {
                        hoInImg.ReadImage(sFile);
                        GenRstImage();
                        ProcessImage();

                        // The progress label is the zero-based index and the total, e.g. "0-5" for
                        // the first of five images.
                        TrainImage(string.Format("{0}-{1}", i++, sFiles.Length));
                    }
                    catch (System.Exception)
                    {
                        // A failing image is reported and the loop moves on to the next one.
                        if (TrainCodeChangedNotify != null)
                            TrainCodeChangedNotify(null, new TrainCodeProcessChangedArgs(false, "出现训练故障，训练失败。"));
                    }
                }
                // The completion notice follows the loop, then the trained model is written to
                // CodeModelName, where ReadCode2D loads it when training is enabled.
                if (TrainCodeChangedNotify != null)
                    TrainCodeChangedNotify(null, new TrainCodeProcessChangedArgs(true, "训练完毕，结果OK"));
                hv_CodeHandle.WriteDataCode2dModel(CodeModelName);
            }
            else
            {
                if (TrainCodeChangedNotify != null)
                    TrainCodeChangedNotify(null, new TrainCodeProcessChangedArgs(false, "训练失败。"));
            }
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Runs FindDataCode2d in "train" mode with "all", letting the model adjust all trainable
        /// parameters to this crop. The decoded strings arrive in the second out tuple, here named
        /// Row, and the first of them is reported.
        /// </summary>
        private void TrainImage(string sNo)
        {
            hoRstImg = hoRstImg.CropDomain();
            HTuple Row, Col;
            hoSymbolXLD = hoRstImg.FindDataCode2d(hv_CodeHandle, new HTuple("train"), new HTuple("all"), out Col, out Row);
            if (Row.Length > 0)
            {
                if (TrainCodeChangedNotify != null)
                    TrainCodeChangedNotify(null, new TrainCodeProcessChangedArgs(true, string.Format("{0} 训练成功：{1}", sNo, Row.ToSArr()[0])));
            }
            else
            {
                if (TrainCodeChangedNotify != null)
                    TrainCodeChangedNotify(null, new TrainCodeProcessChangedArgs(false, string.Format("{0} 训练失败。", sNo)));
            }
        }
        /// <summary>
        /// 使用 HDataCode2dHandle二维条码
        /// </summary>
        private void ReadCode2D()
        {
            // The outputs are reset first, so a failed read leaves no strings and no quality data.
            DataStrings = new string[0];
            QualityIso1415 = null;
            HTuple Col, Row; HHomMat2D 位置矫正 = new HHomMat2D(); HTuple ObjectCov;

            try
            {
                // The box tuples are reset inside the try, so any exception leaves zero detections
                // for Execute.
                Yc = new HTuple(); Xc = new HTuple(); Phi = new HTuple(); Len1 = new HTuple(); Len2 = new HTuple();
                HTuple InW, InH; double hvRow, hvCol, hvPhi;
                GenRstImage(out InW, out InH, out hvRow, out hvCol, out hvPhi, true);
                ProcessImage();

                #region 角度矫正
                HTuple rstW, rstH;
                hoRstImg.GetImageSize(out rstW, out rstH);
                // Both angles are equal, so the rigid transform has no rotation and only moves the
                // crop centre onto the ROI centre. A crop of 101 rows by 201 columns has centre
                // (50, 100); with ROI centre (300, 400), contours shift by 250 rows and 300
                // columns into the mirrored full image.
                位置矫正.VectorAngleToRigid((rstH.D - 1) / 2, (rstW.D - 1) / 2, hvPhi, hvRow, hvCol, hvPhi);
                #endregion
                #region 自动识别类型
                // In "auto" mode, CheckCodesType replaces CodeType and the model before the real
                // read.
                if (CodeType.Equals("auto")) CheckCodesType();
                #endregion

                #region 识别检测
                if (IsTrainEnable)
                {
                    // With training on, the saved model is loaded only when the handle holds no
                    // model (tested as IntPtr -1) and the file exists; an existing model is used
                    // as is.
                    if (hv_CodeHandle.Handle == new IntPtr(-1) && File.Exists(CodeModelName))
                    {
                        hv_CodeHandle.ReadDataCode2dModel(CodeModelName);
                    }
                }
                else
                {
                    //预定条件
                    if (hv_CodeHandle.Handle == new IntPtr(-1))
                        hv_CodeHandle.CreateDataCode2dModel(CodeType, "default_parameters", DefaultVar);
                    // Without training, a model with the current preset is created only if none
                    // exists, while the type-specific parameters below are applied on every read.
                    if (CodeType.Equals("QR Code"))
                    {
                        // QR Code: module gaps from none to big, dark modules on a light
                        // background, contrast accepted down to 5, and model_type 2.
                        hv_CodeHandle.SetDataCode2dParam("module_gap_min", "no");
                        hv_CodeHandle.SetDataCode2dParam("module_gap_max", "big");
                        hv_CodeHandle.SetDataCode2dParam("polarity", "dark_on_light");
                        hv_CodeHandle.SetDataCode2dParam("contrast_min", 5);
                        hv_CodeHandle.SetDataCode2dParam("model_type", 2);
                    }
                    if (CodeType.Equals("Data Matrix ECC 200"))
                    {
                        // Data Matrix ECC 200 gets the same gap range and a contrast floor of 10;
                        // polarity is not set.
                        hv_CodeHandle.SetDataCode2dParam("module_gap_min", "no");
                        hv_CodeHandle.SetDataCode2dParam("module_gap_max", "big");
                        hv_CodeHandle.SetDataCode2dParam("contrast_min", 10);

                    }
                }
                //调整识别参数
                if (iTimeOut > 0)
                {
                    // A positive iTimeOut is passed as the timeout value; zero or a negative value
                    // turns the timeout off.
                    hv_CodeHandle.SetDataCode2dParam("timeout", iTimeOut);
                }
                else
                {
                    hv_CodeHandle.SetDataCode2dParam("timeout", "false");
                }
                if (IsPersistence)
                {
                    // Persistence 1 keeps the search's intermediate data in the model, so the
                    // quality and candidate queries below have data to return.
                    hv_CodeHandle.SetDataCode2dParam("persistence", 1);
                }
                // The search stops once DetectionNumber symbols decode; Col again receives the
                // decoded strings.
                hoSymbolXLD = hoRstImg.FindDataCode2d(hv_CodeHandle, "stop_after_result_num", DetectionNumber, out Row, out Col);
                if (IsPersistence && Row.Length > 0)
                {
                    // ISO/IEC 15415 grades are fetched only for the first result handle.
                    ObjectCov = hv_CodeHandle.GetDataCode2dResults((HTuple)Row[0], new HTuple("quality_isoiec15415"));
                    QualityIso1415 = ObjectCov.ToSArr();
                    hoUndecodXld = hv_CodeHandle.GetDataCode2dObjects("all_undecoded", "candidate_xld") as HXLD;
                }

                DataStrings = Col.ToSArr();//返回字符串
                // Symbol contours are moved from crop coordinates into the mirrored full image,
                // then fitted with oriented rectangles. Their centres, angles and half lengths
                // fill Yc, Xc, Phi, Len1 and Len2 in detection order, matching DataStrings.
                if (Col.Length > 0)
                {
                    ((HXLD)位置矫正.AffineTransContourXld(hoSymbolXLD)).SmallestRectangle2Xld(out Yc, out Xc, out Phi, out Len1, out Len2);//矩阵变换
                    for (int j = 0; j < Yc.Length; j++)
                    {
                        // Mirrors the row back to upward Y, the same convention as the ROI; e.g.
                        // row 100 in a 480-row image becomes 379.
                        Yc[j] = InH - 1 - Yc[j];//y坐标镜像
                    }
                }
                #endregion
            }
            catch (Exception)
            {

            }
            // Reached after success and after a swallowed exception alike; it drops local tuple
            // references, waits for pending finalizers and forces a collection.
            Row = null; Col = null; ObjectCov = null;
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        #endregion 模型训练
        #region 结果显示

        /// <summary>
        /// 添加标记
        /// </summary>
        override public void AddRstMarkers(object oDisplay)
        {
            HSDisplay hsDisplay = (HSDisplay)oDisplay;
            if (hsDisplay == null)
            { return; }
            if (hsImage == null)
                return;
            // Draws one rotated rectangle per detection. Len1 and Len2 are half lengths, so they
            // are doubled, and Phi in radians becomes degrees (0.5236 gives 30). Marker keys join
            // the index, Name and InstIdx so tools and instances do not overwrite each other's
            // markers.
            for (int i = 0; i < Xc.Length; i++)
            {
                hsDisplay.AddRectangleMarker(i.ToString() + Name + InstIdx.ToString(), Xc[i].F, Yc[i].F, 2 * Len1[i].F, 2 * Len2[i].F);
                hsDisplay.MarkerPenWidth[i.ToString() + Name + InstIdx.ToString()] = hsPenWidth.hsPenWidth2;
                hsDisplay.RectangleMarkerRotation[i.ToString() + Name + InstIdx.ToString()] = (float)(Phi[i].F * 180.0f / Math.PI);
                hsDisplay.MarkerGroup[i.ToString() + Name + InstIdx.ToString()] = (short)DisGroup.检测工具;
                if (IsShowText)
                {
                    // The label sits at the box centre and shows the decoded string with the same
                    // index.
                    hsDisplay.AddLabelMarker(i.ToString() + "Lbl" + Name + InstIdx.ToString(), Xc[i].F, Yc[i].F, DataStrings[i]);
                    hsDisplay.MarkerGroup[i.ToString() + "Lbl" + Name + InstIdx.ToString()] = (short)DisGroup.检测工具;
                }
            }
            // The ROI outline is drawn in red only when the tool failed and the ROI was used. It
            // uses RoiTool's unmirrored row, its full width and height, and its stored angle in
            // degrees.
            if (!ToolPty.ToolState && !IsUseEntireImage)
            {
                hsDisplay.AddRectangleMarker(Name + InstIdx.ToString(), (float)RoiTool[0], (float)RoiTool[1], (float)RoiTool[3], (float)RoiTool[4]);
                hsDisplay.set_RectangleMarkerRotation(Name + InstIdx.ToString(), RoiTool[2]);
                hsDisplay.MarkerColor[Name + InstIdx.ToString()] = hsColor.hsRed;
                hsDisplay.MarkerGroup[Name + InstIdx.ToString()] = (short)DisGroup.检测工具;
            }
        }
        #endregion 结果显示
    }
}
