/*
 * Runs a user-configured chain of Halcon grayscale operations on an HSVision input image, then
 * publishes the result as an HSVision output image together with a pass/fail value. Execute
 * refreshes the input and wraps its pixels as a Halcon image in GenImageFromHs.
 * ExecuteImageOperate then crops to the tool ROI or keeps the whole image and applies each enabled
 * ProcBase step in list order. Finally GenHsImageFromHc attaches the processed pixels to the
 * output HSImage. hoInImg is the working image that every stage reads and replaces; the step list,
 * ROI and input binding are set through the dialog, copied from another tool, or loaded from XML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using HSCLASSLIBRARYLib;
using HalconDotNet;

using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    public class dvImgProcess : DvHsBase
    {
        public enum PropertyRst
        {
            判定值,
            预处理图像,
        }
        /// <summary>
        /// The names follow declaration order, so PropertyNames[0] is "判定值". InitializeResultData
        /// relies on this index.
        /// </summary>
        public static string[] PropertyNames
        {
            get { return Enum.GetNames(typeof(PropertyRst)); }
        }
        private string GenText;
        public override string ShowText
        {
            get
            {
                return GenText;
            }
        }
        #region Define Parameter
        public HSDatabase hsDbs;

        #region HSVision Image
        public HSImage ouImage;
        public HImage hoInImg, hoRstImg;

        public HalconDotNet.HRegion OutRoi, InRoi;

        public HalconDotNet.HXLD OutXld;

        public HSDISPLAYLib.HSDisplay hsDisplay { get; set; }
        public string InputView { get; set; }
        public string InputImage { get; set; }
        public bool IsUseEntireImage { get; set; }
        /// <summary>
        /// Execute stops early unless the base input image exists and has a non-zero raw pixel
        /// pointer.
        /// </summary>
        public bool IsValid
        {
            get { return (this.hsImage != null && this.hsImage.RawImagePointer != 0); }
        }

        #endregion
        /// <summary>
        /// Scratch results of the latest step that uses them. Execute disposes them once a run has
        /// succeeded.
        /// </summary>
        private HalconDotNet.HImage midImage;
        private HalconDotNet.HRegion midRgn;
          
        /// <summary>
        /// Pixel type for Halcon images built from an input pointer, and for GenImageConst.
        /// </summary>
        private const string dataType = "byte";//转换halcon图像指针数据类型
        #endregion

        #region 图像处理操作列表

        /// <summary>
        /// Steps run from index 0 upward; ListItemUp and ListItemDn reorder them, and
        /// ProcBase.SaveParameters and LoadParameters persist them.
        /// </summary>
        internal List<Object> ProcList;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="HsDatabase">算法执行数据库</param>
        /// <param name="tPy">工具属性</param>
        public dvImgProcess(HSDatabase HsDatabase, ToolProperty tPy)
        {
            GenText = string.Empty;
            Name = tPy.ToolName;
            ToolPty = tPy;
            hsDbs = HsDatabase;

            hoInImg = new HImage();//Halcon处理图像
            OutRoi = new HRegion();//设置输出区域
            InRoi = new HRegion();//输入区域
            OutXld = new HXLD();
            RoiEY = RoiType.Rectangle;
            IniToolRoiData();

            ProcList = new List<Object>();
            OutImageKey = new ImageKey(this.Name);
            ouImage = new HSCLASSLIBRARYLib.HSImage();
        }

        /// <summary>
        /// 初始化图像显示区 输出变量设置
        /// </summary>
        public override void InitializeResultData()
        {
            // OutImageKey is created again if missing and rebound to the current ouImage, so a
            // replaced ouImage (see InitializeImage) is the one published. The pass value starts
            // as false until Execute succeeds.
            ResultDataDictIni();
            if (OutImageKey == null)
            {
                OutImageKey = new ImageKey(this.Name);
            }
            OutImageKey.oImage = ouImage;

            SetResultData(PropertyNames[0], false);
            SetResultData(PropertyRst.预处理图像.ToString(), this.OutImageKey);
        }
        /// <summary>
        /// 更新工具输入图像
        /// </summary>
        public void RefreshToolInImage()
        {
            // Input and view names are copied only when RefreshInImage reports success; otherwise
            // the previous names are kept.
            if (RefreshInImage())
            {
                InputImage = InImageKey.ImageName;
                InputView = InImageKey.ViewName;
            }
        }
        /// <summary>
        /// 初始化输出图像变量
        /// </summary>
        private void InitializeHsImage()
        {
            // The image must exist before InitializeResultData binds ouImage into the result data.
            InitializeImage();
            InitializeResultData();
        }
        /// <summary>
        /// 初始化输出图像变量
        /// </summary>
        private void InitializeImage()
        {
            //检查视窗是否已经存在
            if (hsDbs[OutImageKey.ViewName] == null)
            {
                hsDbs.AddView(OutImageKey.ViewName);
            }
            HSCLASSLIBRARYLib.hsImageType IType = HSCLASSLIBRARYLib.hsImageType.hsImage8bpp;

            // Any existing output image with the same name is removed before a new 8bpp image is
            // added, so ouImage always refers to a freshly added image.
            hsDbs.RemoveImage(OutImageKey.ViewName, OutImageKey.ImageName);

            ouImage = hsDbs.AddImage(OutImageKey.ViewName, OutImageKey.ImageName, IType);

        }
        /// <summary>
        /// 创建图像
        /// </summary>
        /// <param name="lWidth"></param>
        /// <param name="lHeight"></param>
        private void CreateImage(int lWidth, int lHeight)
        {
            ouImage.Create(hsDbs.Handle, lWidth, lHeight);
        }
        /// <summary>
        /// 从HSVision图像类输入变量
        /// </summary>
        private void GenImageFromHs()
        {
            // A Halcon image already carried by the input key is reused as is, which is why
            // Release must not dispose it. Otherwise the HSVision pixels are wrapped, and a 32bpp
            // RGB input is treated as colour.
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

        /// <summary>
        /// 从HSVision图像类输入变量
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="pixPointer"></param>
        private void GenImageFromPointer(int width, int height, IntPtr pixPointer, Boolean IsColor)
        {
            // With a zero pointer, hoInImg is left unchanged and keeps its previous content.
            if (pixPointer != IntPtr.Zero)
            {
                if (IsColor)
                {
                    // "rgbx" reads four bytes per pixel, while the Halcon image gets three
                    // channels.
                    hoInImg.GenImageInterleaved(pixPointer, "rgbx", width, height, -1, dataType, width, height, 0, 0, -1, 0);
                }
                else
                {
                    hoInImg.GenImage1(dataType, width, height, pixPointer);
                }
            }
        }
        /// <summary>
        /// 上移操作
        /// </summary>
        /// <param name="NoCur"></param>
        public void ListItemUp(int NoCur)
        {
            // Index 0 or an index out of range does nothing. The moved entry is a clone, so a
            // reference held outside to the old object no longer points into the list.
            if (NoCur < ProcList.Count && NoCur > 0)
            {
                ProcBase pb = (ProcBase)(ProcList[NoCur] as ProcBase).Clone();
                ProcList.RemoveAt(NoCur);
                ProcList.Insert(NoCur - 1, pb);
            }
        }
        /// <summary>
        /// 下移操作
        /// </summary>
        /// <param name="NoCur"></param>
        public void ListItemDn(int NoCur)
        {
            // For an empty list, Count - 1 is -1, so no index passes; the last item also stays
            // where it is.
            if (NoCur >= 0 && NoCur < ProcList.Count - 1)
            {
                ProcBase pb = (ProcBase)(ProcList[NoCur] as ProcBase).Clone();
                ProcList.RemoveAt(NoCur);
                ProcList.Insert(NoCur + 1, pb);
            }
        }
        /// <summary>
        /// 从Halcon图像输出HSVision变量
        /// </summary>
        /// <returns></returns>
        private void GenHsImageFromHc()
        {
            // ExecuteImageOperate mirrored the image by rows, and this second row mirror restores
            // the original orientation before output.
            hoInImg = hoInImg.MirrorImage("row");
            OutImageKey.hImage = hoInImg;
            //输出变量
            string tps;
            int Width, Height;
            // GetImagePointer1 returns the buffer of one channel only, and that buffer is what the
            // 8bpp output image attaches to.
            IntPtr pixel = hoInImg.GetImagePointer1(out tps, out Width, out Height);
            // The HSVision image is created again only when the size changes. Otherwise the
            // existing image is re-pointed at the new Halcon buffer.
            if (Width != OutImageKey.Width || Height != OutImageKey.Height)
            {
                OutImageKey.Width = Width;
                OutImageKey.Height = Height;
                this.CreateImage(Width, Height);
            }
            ouImage.AttachImagePointer(pixel.ToInt32(), Width, Height);
        }
        /// <summary>
        /// 执行HALCON图像处理
        /// </summary>
        /// <returns>false where a step threw</returns>
        public bool ExecuteImageOperate()
        {
            try
            {
                // A new region is needed on each run because Execute disposes InRoi at the end of
                // the previous successful run.
                InRoi = new HRegion(1, 1, 1);
                if (!IsUseEntireImage)
                {
                    GetToolRoiBase();
                    // RoiTool is read as centre column [0], centre row [1], width [3] and height
                    // [4]. For example, centre (row 50, column 100) with width 40 and height 20
                    // gives top 40, left 80, bottom 60 and right 120.
                    double top = RoiTool[1] - RoiTool[4] / 2;
                    double left = RoiTool[0] - RoiTool[3] / 2;
                    double bottom = RoiTool[1] + RoiTool[4] / 2;
                    double right = RoiTool[0] + RoiTool[3] / 2;

                    InRoi.GenRectangle1(top, left, bottom, right);
                    // After ReduceDomain and CropDomain, the working image is only the ROI
                    // rectangle, and its pixel (0,0) is the ROI's top-left corner.
                    hoInImg = hoInImg.ReduceDomain(InRoi);
                    hoInImg = hoInImg.CropDomain();
                }
                else
                {
                    int width, height;
                    hoInImg.GetImageSize(out height, out width);
                    InRoi.GenRectangle1(0, 0, width, height);

                }
                hoInImg = hoInImg.MirrorImage("row");
                // Each enabled step takes the previous step's output as input; disabled steps are
                // skipped. Any exception ends the chain, is logged with the tool name, and makes
                // the method return false.
                foreach (ProcBase Pb in ProcList)
                {
                    if (Pb.IsEnable)
                    {
                        hoInImg = ExecuteOperate(Pb);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                WriteLineLogErr(Name + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// 执行具体图像处理
        /// </summary>
        /// <param name="pb"></param>
        /// <returns></returns>
        private HalconDotNet.HImage ExecuteOperate(ProcBase pb)
        {
            // Reads the shared hoInImg field rather than taking an image argument, and returns a
            // new image that the caller stores back into hoInImg. An unknown Operate returns the
            // image unchanged.
            switch ((ImageOperate)pb.Operate)
            {
                case ImageOperate.开操作:
                    return hoInImg.GrayOpeningRect(Convert.ToInt32(pb.Val1.D), Convert.ToInt32(pb.Val2.D));
                case ImageOperate.闭操作:
                    return hoInImg.GrayClosingRect(Convert.ToInt32(pb.Val1.D), Convert.ToInt32(pb.Val2.D));
                case ImageOperate.图像增强:
                    // Gray becomes Val1 * (g + Val2). With the defaults 3 and -150, gray 200
                    // becomes 150 and gray 150 becomes 0.
                    return hoInImg.ScaleImage(pb.Val1, pb.Val1 * pb.Val2);
                case ImageOperate.灰度拉伸:
                    // When the image was cropped, InRoi is rebuilt from the current image size
                    // because the crop moved the origin away from the ROI's original coordinates.
                    if (!IsUseEntireImage)
                    {
                        int height1, width1;
                        hoInImg.GetImageSize(out height1, out width1);
                        InRoi.GenRectangle1(0, 0, width1, height1);
                    }
                    double minGray, maxGray, RangeGray;
                    // The 5 percent setting means MinMaxGray ignores the darkest and brightest 5
                    // percent of pixels. For example, min 40 and range 100 give a factor of 2.55
                    // and an offset of -102, which maps 40 to 0 and 140 to 255.
                    hoInImg.MinMaxGray(InRoi, 5, out minGray, out maxGray, out RangeGray);
                    double MulParm = 255.0 / RangeGray;
                    double AddParm = -minGray * MulParm;
                    return hoInImg.ScaleImage(MulParm, AddParm);
                case ImageOperate.腐蚀:
                    return hoInImg.GrayErosionRect(Convert.ToInt32(pb.Val1.D), Convert.ToInt32(pb.Val2.D));
                case ImageOperate.膨胀:
                    return hoInImg.GrayDilationRect(Convert.ToInt32(pb.Val1.D), Convert.ToInt32(pb.Val2.D));
                case ImageOperate.高斯滤波:
                    // Only Val1 is used, as the filter size; Val2 has no effect here.
                    return hoInImg.GaussFilter(Convert.ToInt32(pb.Val1.D));
                case ImageOperate.均值滤波:
                    return hoInImg.MeanImage(Convert.ToInt32(pb.Val1.D), Convert.ToInt32(pb.Val2.D));
                case ImageOperate.提取白斑:
                    midImage = hoInImg.GrayOpeningRect(Convert.ToInt32(pb.Val1.D), Convert.ToInt32(pb.Val2.D));
                    // The image minus its gray opening keeps the bright details that are smaller
                    // than the Val1 by Val2 rectangle.
                    return hoInImg.SubImage(midImage, 1, 0);
                case ImageOperate.提取黑斑:
                    midImage = hoInImg.GrayClosingRect(Convert.ToInt32(pb.Val1.D), Convert.ToInt32(pb.Val2.D));
                    // The gray closing minus the image keeps the dark details that are smaller
                    // than the rectangle.
                    return midImage.SubImage(hoInImg, 1, 0);
                case ImageOperate.二值化:
                    // Val1 and Val2 are the lower and upper gray bounds; RegionToMean then fills
                    // the selected region with its mean gray value.
                    midRgn = hoInImg.Threshold(pb.Val1.D, pb.Val2.D);
                    return hoInImg.RegionToMean(midRgn);
                case ImageOperate.填充孔洞:
                    midRgn = hoInImg.Threshold(pb.Val1.D, pb.Val2.D);
                    midRgn = midRgn.FillUp();
                    int height, width;
                    hoInImg.GetImageSize(out width, out height);
                    hoInImg.GenImageConst(dataType, width, height);
                    hoInImg = hoInImg.ScaleImage(1, 255);
                    return hoInImg.RegionToMean(midRgn);
                case ImageOperate.轮廓圆化:
                    // Eroding and then dilating with the same circle radius removes parts of the
                    // bright region narrower than the circle and rounds its corners.
                    midRgn = hoInImg.Threshold(pb.Val1.D, 255);
                    midRgn = midRgn.ErosionCircle(pb.Val2.D);
                    midRgn = midRgn.DilationCircle(pb.Val2.D);
                    return hoInImg.RegionToMean(midRgn);
                default:
                    return hoInImg;
            }
        }


        /// <summary>
        /// /文本输入转为算法参数
        /// </summary>
        /// <param name="pb"></param>
        /// <param name="val1"></param>
        /// <param name="val2"></param>
        public void GenOperateVal(ProcBase pb, string val1, string val2)
        {
            // Operations without a case here, such as 灰度拉伸, keep their values unchanged.
            switch ((ImageOperate)pb.Operate)
            {
                case ImageOperate.图像增强:
                case ImageOperate.二值化:
                case ImageOperate.填充孔洞:
                case ImageOperate.轮廓圆化:
                    double dblVal;
                    // double.TryParse uses the current culture. Text that does not parse leaves
                    // the old value in place.
                    if (double.TryParse(val1, out dblVal))
                    { pb.Val1 = dblVal; }
                    if (double.TryParse(val2, out dblVal))
                    { pb.Val2 = dblVal; }
                    break;
                case ImageOperate.开操作:
                case ImageOperate.闭操作:
                case ImageOperate.膨胀:
                case ImageOperate.腐蚀:
                case ImageOperate.高斯滤波:
                case ImageOperate.均值滤波:
                case ImageOperate.提取黑斑:
                case ImageOperate.提取白斑:
                    int IntVal;
                    //宽度
                    if (int.TryParse(val1, out IntVal))
                    {
                        // Only odd sizes are taken, so "4" is ignored and "5" is stored. Negative
                        // odd numbers also pass this check.
                        if (IntVal % 2 != 0)
                        {
                            pb.Val1 = IntVal;
                        }
                    }
                    //高度
                    if (int.TryParse(val2, out IntVal))
                    {
                        if (IntVal % 2 != 0)
                        {
                            pb.Val2 = IntVal;
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Release()
        {
            this.hsImage = null;
            // hoInImg is disposed only when it is not the same object as the input key's image.
            // GenImageFromHs can alias that image, and the input owns it.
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
        }

        /// <summary>
        /// 执行算法
        /// </summary>
        public override void Execute()
        {
            //计时开始
            this.EspTime = 0;
            swh.Reset();
            swh.Start();
            //获取输入变量
            RefreshInImage();
            // Without a valid input pointer, or where a processing step fails, the tool reports
            // failure and publishes nothing new, and the previous output image stays published.
            if (!IsValid)
            {
                this.ToolPty.ToolState = false;
                SetResultData(PropertyRst.判定值.ToString(), false);
                return;
            }
            // Must run before ExecuteImageOperate because it sets the hoInImg that every step
            // starts from.
            GenImageFromHs();

            //图像分割方法
            if (!ExecuteImageOperate())
            {
                this.ToolPty.ToolState = false;
                SetResultData(PropertyRst.判定值.ToString(), false);
                return;
            }
            // The output dimensions are taken again from ouImage after attaching, and OutImageKey
            // is published again so that consumers see the new image.
            GenHsImageFromHc();
            OutImageKey.Width = (int)ouImage.Width;
            OutImageKey.Height = (int)ouImage.Height;
            OutImageKey.oImage = ouImage;
            SetResultData(PropertyRst.预处理图像.ToString(), OutImageKey);
            // These disposals happen only on the success path, after the output has been attached.
            if (midImage != null)
            {
                midImage.Dispose();
            }
            if (midRgn != null)
            {
                midRgn.Dispose();
            }
            if (InRoi != null)
            {
                InRoi.Dispose();
            }
            //计时结束
            swh.Stop();
            // EspTime covers the time from the input refresh through publishing, in milliseconds.
            EspTime = swh.ElapsedMilliseconds;
            this.ToolPty.ToolState = true;
            SetResultData(PropertyRst.判定值.ToString(), this.ToolPty.ToolState);

            GC.Collect();
        }

        /// <summary>
        /// 显示属性页
        /// </summary>
        /// <param name="frmText"></param>
        /// <returns></returns>
        public override bool ShowPropertyDlg(string frmText)
        {
            FrmImgProcess frm = new FrmImgProcess(this);
            FormText = frmText;
            RefreshInImage();
            // Returns true only when the dialog closes with OK.
            bool rst = (frm.ShowDialog() == DialogResult.OK);
            frm.Dispose();
            return rst;
        }

        /// <summary>
        /// 拷贝工具
        /// </summary>
        /// <param name="sltName"></param>
        public override void DuplicateTool(string sltName)
        {
            // When no tool with that name exists, or it is not a dvImgProcess, nothing is copied.
            // The input image and result data are still rebuilt.
            if (toolInst.ContainsKey(sltName))
            {
                dvImgProcess apd = toolInst[sltName] as dvImgProcess;
                if (apd != null)
                {
                    this.InImage = apd.InImage.Clone();
                    IsUseEntireImage = apd.IsUseEntireImage;
                    // Copies as many ROI entries as the source has, so this tool's RoiPty and
                    // RoiOffset must be at least that long.
                    for (int i = apd.RoiPty.Length, l = 0; l < i; l++)
                    {
                        this.RoiPty[l] = apd.RoiPty[l].Clone();
                        this.RoiOffset[l] = apd.RoiOffset[l];
                    }
                    // The step list is rebuilt from clones, so later edits to one tool's ProcBase
                    // objects do not change the other tool's objects.
                    ProcList = new List<Object>();
                    foreach (ProcBase pb in apd.ProcList)
                    {
                        ProcList.Add(pb.Clone());
                    }
                }
            }
            GenToolInImage();
            InitializeResultData();
        }

        /// <summary>
        /// 保存算法参数
        /// </summary>
        /// <param name="xEl"></param>
        public override void SaveParameters(XmlElement xEl)
        {
            // The input binding and the whole-image flag go into attributes; the ROI goes into a
            // RoiPty child and the step list into a ProcData child. LoadParameters reads back this
            // same layout.
            xEl.SetAttribute("TlName", this.InImage.ToolName);
            xEl.SetAttribute("RstName", this.InImage.ResultName);
            xEl.SetAttribute("InstTxt", this.InImage.InstanceTxt);
            xEl.SetAttribute("IsUseEntireImage", Convert.ToString(this.IsUseEntireImage));

            XmlElement xElType = xEl.OwnerDocument.CreateElement("RoiPty");
            xEl.AppendChild(xElType);
            ucRectRoi.SaveParameters(xElType, this.RoiPty, this.RoiOffset);

            xElType = xEl.OwnerDocument.CreateElement("ProcData");
            xEl.AppendChild(xElType);
            ProcBase.SaveParameters(xElType, this.ProcList);
        }

        /// <summary>
        /// 加载算法参数
        /// </summary>
        /// <param name="xNode"></param>
        public override void LoadParameters(XmlNode xNode)
        {
            // Unknown attributes are ignored, and a missing one leaves its current value in place.
            int Count = xNode.Attributes.Count;
            for (int i = 0; i < Count; i++)
            {
                switch (xNode.Attributes[i].Name)
                {
                    case "TlName":
                        this.InImage.ToolName = xNode.Attributes[i].Value;
                        break;
                    case "RstName":
                        this.InImage.ResultName = xNode.Attributes[i].Value;
                        break;
                    case "InstTxt":
                        this.InImage.InstanceTxt = xNode.Attributes[i].Value;
                        break;
                    case "IsUseEntireImage":
                        this.IsUseEntireImage = Convert.ToBoolean(xNode.Attributes[i].Value);
                        break;
                }
            }

            foreach (XmlNode xnl in xNode.ChildNodes)
            {
                // Children are matched by name prefix. ProcBase.LoadParameters clears ProcList
                // before filling it.
                if (xnl.Name.StartsWith("RoiPty"))
                {
                    ucRectRoi.LoadParameters(xnl, this.RoiPty, this.RoiOffset);
                }
                if (xnl.Name.StartsWith("ProcData"))
                {
                    ProcBase.LoadParameters(xnl, this.ProcList);
                }
            }
            // Once loading is done, the input image binding is rebuilt and the output view and
            // image are recreated, so the first Execute has targets to write to.
            GenToolInImage();
            InitializeHsImage();//初始化绑定变量
        }

        /// <summary>
        /// 初始化添加工具
        /// </summary>
        public override void InitializeAddTool()
        {
            InitializeResultData();
        }

        /// <summary>
        /// 更新算法输入变量 当输入变量发生变化的时候
        /// 清除此工具中与RmName相同的输入结果
        /// </summary>
        /// <param name="RmName"></param>
        public override void UpdateInVarName(string RmName)
        {
            // When the named tool is removed, any input or ROI source that pointed at it is reset,
            // so this tool no longer reads results from it.
            if (this.InImage.ToolName.Equals(RmName))
            {
                this.InImage.Initialize();
            }
            //ROI输入更新
            for (int j = 0; j < RoiLength; j++)
            {
                if (RoiPty[j].ToolName.Equals(RmName))
                {
                    RoiPty[j].Initialize();
                }
            }
        }
    }
}
