/*
 * Turns frames from a selected camera tool, or image files from disk, into one image kept two
 * ways: as an HSImage in the shared HSDatabase and as a HALCON HImage built from the same pixels,
 * both published as tool results through OutImageKey. In camera mode, GetDeviceEvent subscribes
 * OnNewGrabNotify to the camera's channel. Execute then resets GrabedImgEvent, triggers the camera
 * and waits until OnGrabImage has filled both images and set the event. In emulation mode,
 * SubAllFiles collects sibling files and Execute steps through them. Release must run before the
 * camera changes so the old handler is detached, and InitializeHsImage rebuilds the images
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using HalconDotNet;
using HSCLASSLIBRARYLib;
using BelnoTor.Camera;
using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    /// <summary>
    /// 图像来源类型
    /// </summary>
    public partial class dvAcqHImage : DvMkBase
    {
        /// <summary>
        /// Only sets fields; no camera is attached and no database image exists until
        /// SetDeviceEvent, LoadParameters, DuplicateTool or InitializeAddTool runs.
        /// </summary>
        public dvAcqHImage(HSDatabase HsDatabase, ToolProperty tPy)
        {
            this.hsDbs = HsDatabase;

            this.Name = tPy.ToolName;
            this.ToolPty = tPy;

            if (InImage == null)
            {
                InImage = new PropertyPath();
            }

            this.OutImageKey = new ImageKey(this.Name);

            // Starts unsignalled; OnGrabImage sets it once a frame is converted and Execute waits
            // on it, and being auto-reset, one Set releases one wait.
            this.GrabedImgEvent = new AutoResetEvent(false);

            this.emuFilePath = String.Empty;
            this.hcImage = new HImage();
        }

        /// <summary>
        /// 初始化变量
        /// </summary>
        public override void InitializeResultData()
        {
            // InData must already be set, which InitializeHsImage ensures, because the camera
            // number below is read from it.
            this.ResultDataDictIni();

            if (OutImageKey == null)
            {
                OutImageKey = new ImageKey(this.Name);
            }

            // The key stores references to the image objects; code that later replaces hsImage
            // updates OutImageKey.oImage itself.
            OutImageKey.oImage = this.hsImage;
            OutImageKey.hImage = this.hcImage;

            ToolPty.ToolState = true;

            this.SetResultData(PropertyRst.判定值.ToString(), true);
            this.SetResultData(PropertyRst.采集图像II.ToString(), OutImageKey);
            // The camera number is published one-based, so channel index 0 is shown as 1.
            this.SetResultData(PropertyRst.相机序号.ToString(), InData.No + 1);

        }

        /// <summary>
        /// 输出的属性
        /// </summary>
        public static String[] PropertyNames
        {
            get{
                return Enum.GetNames(typeof(PropertyRst));
            }
        }

        /// <summary>
        /// 相机选择事件
        /// </summary>
        /// <param name="slt">源结果名,源对象</param>
        public void SetDeviceEvent(string[] slt)
        {
            // slt holds the source tool name, then its result name; shorter input is ignored and
            // the current camera stays attached.
            if (slt.Length < 2) { return; }

            // Detaches the handler from the old camera channel while InImage still names it; after
            // the change, Release could no longer find it.
            Release();

            InImage.ToolName = slt[0];
            InImage.ResultName = slt[1];

            // Forces the next grabbed frame through CreateImage, so the image is rebuilt at the
            // new camera's size even if the frame reports no size change.
            IsSltChanged = true;

            GetDeviceEvent();
            InitializeHsImage();
        }

        #region 采集接口相关

        /// <summary>
        /// 获取图像来源
        /// </summary>
        private void GetDeviceEvent()
        {
            // If the selected result is not a CameraKey, InData becomes null, nothing is
            // subscribed and IsReady keeps its last value.
            InData = InImage.ValueObj(toolInst) as CameraKey;
            if (InData != null)
            {
                //连接图像
                if (toolInst.ContainsKey(InImage.ToolName) && ((DvAcBase)toolInst[InImage.ToolName]).NewGrabNotifys.Count > InData.No)
                {
                    ((DvAcBase)toolInst[InImage.ToolName]).NewGrabNotifys[InData.No] += new EventHandler<GrabNotifyEventArgs>(this.OnNewGrabNotify);

                }

                // Readiness is copied once here; Execute triggers only while it is true.
                IsReady = InData.IsReady;

            }
        }

        /// <summary>
        /// 获取标定数据
        /// </summary>
        public void SetCalibData()
        {
            if (hsImage == null) { return; }

            // With no calibration selected, an image that has no calibration, or one with a
            // non-unit scale, is flagged so the next grabbed frame goes through CreateImage again.
            if (InQuote.IsNull)
            {
                if (hsImage.Calibration == null || hsImage.Calibration.AveragePixelHeight != 1)
                {
                    IsSltChanged = true;
                }
            }
            else
            {
                // The selected calibration is only attached while the image has none or is still
                // at unit scale. An image that is already calibrated is not overwritten on each run.
                if (hsImage.Calibration == null || hsImage.Calibration.AveragePixelHeight == 1)
                {
                    // A quoted result that is missing or is not an HSCalibration leaves the image
                    // unchanged.
                    HSCalibration hcl = InQuote.ValueObj(toolInst) as HSCalibration;
                    if (hcl != null)
                    {
                        hsImage.Calibration = hcl;
                    }
                }
            }
        }

        public void InitializeInCameraList(ComboBox uCbx)
        {

            base.InitializeToolList(uCbx, InImage.ToString(), DvTsBase.GenCameraList(toolInst));
        }

        public void InitializeToolList(ComboBox uCbxCom)
        {
            // Fills the calibration combo box from GenInCalibList, passing the stored context text
            // as the current choice.
            base.InitializeToolList(uCbxCom, InQuote.Context, this.GenInCalibList());
        }

        /// <summary>
        /// 生成输入标定列表
        /// </summary>
        /// <returns></returns>
        private List<string> GenInCalibList()
        {
            // Entry 0 is the placeholder for no selection. Every other entry is the tool name and
            // the result key joined by a dot, so a calibration tool Cal1 with result key K gives
            // Cal1.K.
            List<string> resLst = new List<string>();
            resLst.Add("[未选择]");

            foreach (DvTsBase itvb in toolInst.Values)
            {
                //标定工具
                if (itvb.ToolPty.Group == ToolGroup.标定工具)
                {
                    // Only results whose current value is an HSCalibration are offered, so a
                    // calibration tool that has not produced one yet contributes nothing.
                    foreach (string skey in itvb.ResultDataDict.Keys)
                    {
                        if (itvb.ResultDataDict.ContainsKey(skey) && itvb.ResultDataDict[skey] is HSCalibration)
                        {
                            resLst.Add(itvb.Name + "." + skey);
                        }
                    }

                }

            }

            return resLst;
        }



        /// <summary>
        /// 模拟加载多张图像到集合里面
        /// </summary>
        public void EmulateImportImage()
        {
            OpenFileDialog openFileDlg = new OpenFileDialog();
            openFileDlg.Filter = "图像文件(*.bmp;*.jpg;*.jpeg)|*.bmp;*.jpg;*.jpeg|图像文件2(*.png)|*.png|伪彩图文件(*.hig)|*.hig";
            openFileDlg.Title = "加载图像";
            // Several files may be selected, but only the first is used; the rest of the sequence
            // comes from its folder through SubAllFiles.
            openFileDlg.Multiselect = true;
            if (openFileDlg.ShowDialog() == DialogResult.OK)
            {
                int idx = openFileDlg.FilterIndex;
                this.emuFilePath = openFileDlg.FileNames[0];

                // Rebuilds sFiles and iCurPose so that Execute can later step through the folder,
                // starting from this file.
                SubAllFiles(this.emuFilePath);

                // The old image is removed and a new one is added under the same view and name, so
                // any earlier type or size is discarded.
                this.hsDbs.RemoveImage(OutImageKey.ViewName, OutImageKey.ImageName);

                hsImage = this.hsDbs.AddImage(OutImageKey.ViewName, OutImageKey.ImageName);

                this.hsImage.Load(this.emuFilePath);

                this.OutImageKey.Width = (int)this.hsImage.Width;
                this.OutImageKey.Height = (int)this.hsImage.Height;
                this.OutImageKey.oImage = this.hsImage;

                // Only 32bpp RGB images take the colour path, interleaved at four bytes per pixel;
                // every other type is built as a single byte channel.
                GenImageFromPointer((int)hsImage.Width, (int)hsImage.Height, new IntPtr(hsImage.RawImagePointer), hsImage.Type == hsImageType.hsImage32bppRgb);
            }
        }

        private void SubAllFiles(string PathName)
        {
            // A missing file leaves sFiles and iCurPose unchanged.
            if (!System.IO.File.Exists(PathName))
            {
                return;
            }

            string fileName = System.IO.Path.GetFileName(PathName);
            string filePath = System.IO.Path.GetDirectoryName(PathName);
            string extension = System.IO.Path.GetExtension(PathName);

            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(filePath);
            List<string> lsFileNames = new List<string>();
            if (di.Exists)
            {
                System.IO.FileInfo[] sSubFiles = di.GetFiles();
                foreach (System.IO.FileInfo fi in sSubFiles)
                {
                    // Only files with exactly the same extension string are collected; Equals
                    // compares ordinally and case-sensitively, so .BMP and .bmp differ.
                    if (fi.Extension.Equals(extension))
                    {
                        lsFileNames.Add(fi.FullName);
                    }

                    // The chosen file has just passed the extension test above, so it is already
                    // the last entry. With a.bmp, b.jpg and c.bmp returned in that order and c.bmp
                    // chosen, the list is a.bmp, c.bmp and iCurPose is 1.
                    if (fi.Name.Equals(fileName))
                    {
                        iCurPose = lsFileNames.Count - 1;
                    }
                }
            }

            // Files keep the order in which GetFiles returned them.
            sFiles = lsFileNames.ToArray();
        }

        /// <summary>
        /// 下一位置模拟图像
        /// </summary>
        private void ExecuteEmulationNext()
        {
            // Without a file list there is nothing to step to, and the image stays as it was.
            if (sFiles == null || sFiles.Length == 0) { return; }

            // Steps forward and wraps to the first file after the last; with three files, index 2
            // goes to 0.
            if (iCurPose < sFiles.Length - 1)
            {
                iCurPose++;
            }
            else
            {
                iCurPose = 0;
            }

            this.hsDbs.RemoveImage(OutImageKey.ViewName, OutImageKey.ImageName);
            hsImage = this.hsDbs.AddImage(OutImageKey.ViewName, OutImageKey.ImageName);
            // If loading fails, the key keeps its old size and the HALCON image is not
            // regenerated, although the database image has already been replaced.
            if (this.hsImage.Load(sFiles[iCurPose]))
            {
                this.OutImageKey.Width = (int)this.hsImage.Width;
                this.OutImageKey.Height = (int)this.hsImage.Height;
                this.OutImageKey.oImage = this.hsImage;

                GenImageFromPointer((int)hsImage.Width, (int)hsImage.Height, new IntPtr(hsImage.RawImagePointer), hsImage.Type == hsImageType.hsImage32bppRgb);
            }
        }

        /// <summary>
        ///  触发图像
        /// </summary>
        private void ExecuteEmulation()
        {
            // Shows the current file without advancing. LoadParameters and DuplicateTool call it
            // so an image is present before any run.
            if (sFiles == null) { return; }
            if (iCurPose >= sFiles.Length) { return; }

            if (this.hsImage.Load(sFiles[iCurPose]))
            {
                this.OutImageKey.Width = (int)this.hsImage.Width;
                this.OutImageKey.Height = (int)this.hsImage.Height;
                this.OutImageKey.oImage = this.hsImage;

                if (this.hsImage.Load(sFiles[iCurPose]))
                {
                    this.OutImageKey.Width = (int)this.hsImage.Width;
                    this.OutImageKey.Height = (int)this.hsImage.Height;
                    this.OutImageKey.oImage = this.hsImage;

                    GenImageFromPointer((int)hsImage.Width, (int)hsImage.Height, new IntPtr(hsImage.RawImagePointer), hsImage.Type == hsImageType.hsImage32bppRgb);
                }
            }

        }
        
        private void InitializeHsImage()
        {
            // Without a camera, a placeholder CameraKey is created so that later reads of InData,
            // such as the colour flag and the camera number, have an object.
            if (InData == null)
            {
                this.InData = new CameraKey(-1, false);
            }

            // Release sets hcImage to null, so it is recreated here before the results refer to
            // it.
            if (this.hcImage == null)
            {
                this.hcImage = new HImage();
            }

            // The image is created before InitializeResultData because the results store the newly
            // added hsImage.
            this.InitializeImage(InData.IsColor);
            this.InitializeResultData();
        }

        /// <summary>
        /// 采集图像发生时的事件
        /// </summary>
        private void OnNewGrabNotify(object sender, GrabNotifyEventArgs e)
        {
            try
            {
                // Any exception fails the tool and still sets the event, so Execute stops waiting
                // at once and does not run into its timeout.
                OnGrabImage(e.IFrameData);
            }
            catch (Exception esp)
            {
                ToolPty.ToolState = false;
                this.GrabedImgEvent.Set();
            }

        }

        private void OnGrabImage(RawBuffer ImageData)
        {
            int lFrameIndex = ImageData.Index;

            // A size change reported by the camera, or a changed selection, recreates the database
            // image at the frame's dimensions; otherwise the existing image is reused.
            if (ImageData.SizeChanged || IsSltChanged)
            {
                IsSltChanged = false;

                CreateImage(ImageData.Width, ImageData.Height);
                this.OutImageKey.Height = ImageData.Height;
                this.OutImageKey.Width = ImageData.Width;
                this.OutImageKey.oImage = this.hsImage;
            }

            // Array frames are copied into hsImage's own memory and HALCON reads that copy.
            // Pointer frames are attached to hsImage, and HALCON reads the camera buffer directly.
            if (ImageData.IsArray)
            {
                hsImage.CopyFromSafeArray(ImageData.Array);
                GenImageFromPointer(ImageData.Width, ImageData.Height, new IntPtr(hsImage.RawImagePointer), ImageData.IsColor);
            }
            else
            {
                if (ImageData.ImageBuffer != IntPtr.Zero)
                {
                    hsImage.AttachImagePointer(ImageData.ImageBuffer.ToInt32(), ImageData.Width, ImageData.Height);
                    GenImageFromPointer(ImageData.Width, ImageData.Height, ImageData.ImageBuffer, ImageData.IsColor);
                }
                else
                {
                    // An empty buffer returns without setting GrabedImgEvent, so Execute waits out
                    // its full timeout.
                    return;
                }

            }


            // Signals Execute that both images now hold this frame.
            this.GrabedImgEvent.Set();
        }

        #endregion

        /// <summary>
        /// 初始化图像
        /// </summary>
        /// <param name="IsColor">是否彩色</param>
        private void InitializeImage(bool IsColor)
        {
            // Creates the view on first use so that AddImage has somewhere to place the image.
            if (hsDbs[OutImageKey.ViewName] == null)
            {
                hsDbs.AddView(OutImageKey.ViewName);
            }

            hsImageType imType = (IsColor ? hsImageType.hsImage32bppRgb : hsImageType.hsImage8bpp);

            // Removing first means a rerun, for example after switching from a grayscale camera to
            // a colour one, replaces the image instead of keeping the old pixel type.
            this.hsDbs.RemoveImage(OutImageKey.ViewName, OutImageKey.ImageName);
            hsImage = this.hsDbs.AddImage(OutImageKey.ViewName, OutImageKey.ImageName, imType);

        }

        private void CreateImage(int lWidth, int lHeight)
        {
            this.hsImage.Create(hsDbs.Handle, lWidth, lHeight);
        }

        private void GenImageFromPointer(int width, int height, IntPtr pixPointer, bool IsColor)
        {
            // Null pixel data leaves the HALCON image as it was.
            if (pixPointer == IntPtr.Zero) { return; }

            if (IsColor)
            {
                // rgbx reads four bytes per pixel and ignores the fourth, matching the 32bpp RGB
                // layout; the full width and height are taken from row 0, column 0.
                this.hcImage.GenImageInterleaved(pixPointer, "rgbx", width, height, -1, "byte", width, height, 0, 0, -1, 0);
            }
            else
            {
                // There is no row-pitch argument, so rows must be packed at exactly width bytes.
                this.hcImage.GenImage1("byte", width, height, pixPointer);
            }
        }

        /// <summary>
        /// 触发信号瞬间
        /// </summary>
        internal void Trigger()
        {
            // The camera key is resolved again on every trigger, so the current selection is used
            // even if InData is stale.
            InData = InImage.ValueObj(this.toolInst) as CameraKey;
            if (InData != null && this.toolInst.ContainsKey(InImage.ToolName))
            {
                ((DvAcBase)(this.toolInst[InImage.ToolName])).Trigger(InData.No);
            }
        }

        /// <summary>
        /// 用于调试时的定时触发
        /// </summary>
        private void TriggerTimerInner()
        {
            // The first tick comes after 500 ms and then every TriInterval ms, each calling
            // Trigger on a thread-pool thread.
            vTimerTrigger = new System.Threading.Timer(new TimerCallback(OnTriggerTimerMethold), null, 500, TriInterval);
        }

        /// <summary>
        /// 资源释放定时触发
        /// </summary>
        private void TriggerTimerRelease()
        {
            // Disposing stops further ticks; when no timer exists, this does nothing.
            if (vTimerTrigger != null)
            {
                vTimerTrigger.Dispose();
                vTimerTrigger = null;
            }
        }

        /// <summary>
        /// 定时采像
        /// <param name="obj">定时器传值</param>
        /// </summary>
        private void OnTriggerTimerMethold(Object obj)
        {
            Trigger();
        }

        /// <summary>
        /// 工具 节点 显示的名称
        /// </summary>
        public override string ShowText
        {
            get
            {
                // Shows the placeholder text for an unset camera or calibration; otherwise it
                // shows the camera tool name and the calibration context.
                return " 相机选择：" + (this.InImage.IsEmpty ? "[未选择]" : this.InImage.ToolName)
                    + " 标定数据：" + (this.InQuote.IsNull ? "[未选择]" : this.InQuote.Context);
            }
        }

        public override void Execute()
        {
            this.EspTime = 0;

            swh.Reset();
            swh.Start();

            // Clears any signal left by a frame grabbed outside a run, or by Release, so the wait
            // below ends only on this run's frame or on the timeout.
            this.GrabedImgEvent.Reset();

            if (IsCcdImage)
            {
                if (IsReady)
                {
                    if (InData != null)
                    {
                        // Tool state follows the camera's readiness at this moment;
                        // OnNewGrabNotify sets it to false if converting the frame throws.
                        ToolPty.ToolState = InData.IsReady;
                    }
                    Trigger();

                    // Waits at most 1000 ms and does not check the result, so a timeout keeps the
                    // state set above while the previous image stays in the results.
                    this.GrabedImgEvent.WaitOne(1000);
                }
                else
                {
                    ToolPty.ToolState = false;
                }
            }
            else
            {
                // Emulation always reports success, even when there is no file list or loading
                // fails.
                this.ExecuteEmulationNext();

                ToolPty.ToolState = true;
            }
            this.SetResultData(PropertyRst.判定值.ToString(), ToolPty.ToolState);

            //方便图像工具直接执行时可获取标定
            this.SetCalibData();
            // The marker flag is raised after every run, whether it succeeded or not.
            this.IsRefreshMarker = true;

            swh.Stop();
            // Elapsed time covers triggering, the wait and applying calibration.
            EspTime = this.swh.ElapsedMilliseconds;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Release()
        {
            // Releases any Execute still waiting before the camera is detached.
            this.GrabedImgEvent.Set();
            TriggerTimerRelease();

            if (InData != null && this.toolInst.ContainsKey(InImage.ToolName))
            {
                // Removing a new delegate for the same method and instance detaches the one added
                // in GetDeviceEvent; the index check mirrors the one used when subscribing.
                if (((DvAcBase)toolInst[InImage.ToolName]).NewGrabNotifys.Count > InData.No)
                {
                    ((DvAcBase)this.toolInst[InImage.ToolName]).NewGrabNotifys[InData.No] -= new EventHandler<GrabNotifyEventArgs>(this.OnNewGrabNotify);
                }
            }

            // InitializeHsImage creates a new HALCON image before it is used again.
            this.hcImage = null;
        }

        #region IDvMk 成员
        /// <summary>
        /// 从保存的文件中，初始化所有参数。
        /// </summary>
        /// <param name="xNode">包含有关此工具的配置信息的XML节点。</param>
        public override void LoadParameters(XmlNode xNode)
        {
            XmlAttributeCollection xAttr = xNode.Attributes;
            Int32 countAttr = xAttr.Count;

            // Attributes are matched by name. Unknown ones are ignored and missing ones keep their
            // current values, while Convert.ToBoolean throws on any text other than True or False.
            for (Int32 i = 0; i < countAttr; i++)
            {
                switch (xAttr[i].Name)
                {
                    case "TlName":
                        this.InImage.ToolName = xAttr[i].Value;
                        break;
                    case "RstName":
                        this.InImage.ResultName = xAttr[i].Value;
                        break;
                    case "InstTxt":
                        this.InImage.InstanceTxt = xAttr[i].Value;
                        break;
                    case "IsCcdImage":
                        this.IsCcdImage = Convert.ToBoolean(xAttr[i].Value);
                        break;
                    case "IsInnerTrigger":
                        IsInnerTrigger = Convert.ToBoolean(xAttr[i].Value);
                        break;
                    case "emuFilePath":
                        this.emuFilePath = xAttr[i].Value;
                        break;
                    case "TlNameQ":
                        this.InQuote.ToolName = xAttr[i].Value;
                        break;
                    case "Context":
                        this.InQuote.Context = xAttr[i].Value;
                        break;
                }
            }

            // The camera is attached first because InitializeHsImage reads InData's colour flag to
            // pick the pixel type.
            this.GetDeviceEvent();
            this.InitializeHsImage();

            // In emulation mode, the folder list is rebuilt from the saved path and the saved file
            // is shown.
            if (!IsCcdImage)
            {
                SubAllFiles(this.emuFilePath);
                ExecuteEmulation();
            }

            //方便图像工具直接执行时可获取标定
            SetCalibData();

        }

        /// <summary>
        /// 图片 复制功能
        /// </summary>
        /// <param name="sltName"></param>
        public override void DuplicateTool(string sltName)
        {
            // If the source tool is missing or of another type, this tool keeps its own settings
            // but is still reinitialised below.
            if (toolInst.ContainsKey(sltName))
            {
                dvAcqHImage vt = toolInst[sltName] as dvAcqHImage;
                if (vt != null)
                {
                    // Cloning keeps the two tools' references separate objects.
                    this.InImage = vt.InImage.Clone();
                    this.InQuote = vt.InQuote.Clone();

                    this.IsCcdImage = vt.IsCcdImage;
                    this.emuFilePath = vt.emuFilePath;
                    this.IsInnerTrigger = vt.IsInnerTrigger;

                }
                vt = null;
            }

            this.GetDeviceEvent();
            this.InitializeHsImage();

            if (!IsCcdImage)
            {
                SubAllFiles(this.emuFilePath);
                ExecuteEmulation();
            }

            //方便图像工具直接执行时可获取标定
            SetCalibData();

        }



        /// <summary>
        /// 保存所有参数到文件中。
        /// </summary>
        /// <param name="xEl"></param>
        public override void SaveParameters(XmlElement xEl)
        {
            // The attribute names match those read in LoadParameters, so a saved node loads back
            // to the same settings.
            xEl.SetAttribute("TlName", this.InImage.ToolName);
            xEl.SetAttribute("RstName", this.InImage.ResultName);
            xEl.SetAttribute("InstTxt", this.InImage.InstanceTxt);
            xEl.SetAttribute("IsCcdImage", IsCcdImage.ToString());
            xEl.SetAttribute("IsInnerTrigger", IsInnerTrigger.ToString());
            xEl.SetAttribute("emuFilePath", this.emuFilePath.ToString());
            xEl.SetAttribute("TlNameQ", this.InQuote.ToolName);
            xEl.SetAttribute("Context", this.InQuote.Context);
        }

        /// <summary>
        /// 显示工具属性对话框
        /// </summary>
        /// <param name="frmText">窗体显示的文本按内容确定</param>
        public override Boolean ShowPropertyDlg(string frmText)
        {
            FrmAcqHImage dlg = new FrmAcqHImage(this);
            this.FormText = frmText;

            // Returns true only when the dialog closes with OK.
            Boolean result = (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK);

            dlg.Dispose();
            GC.Collect();

            return result;
        }

        #endregion

        /// <summary>
        /// 更新输入参数
        /// </summary>
        /// <param name="RmName">删除或重命名的工具名</param>
        public override void UpdateInVarName(string RmName)
        {
            // Only the camera reference is checked: naming a removed or renamed tool clears it,
            // while the calibration reference is left as is.
            if (this.InImage.ToolName.Equals(RmName))
            {
                this.InImage.Initialize();
            }
        }

        /// <summary>
        /// 添加新工具后执行
        /// </summary>
        public override void InitializeAddTool()
        {
            // Creates the database image and the result entries for a newly added tool; no camera
            // is attached here.
            this.InitializeHsImage();
        }




    }
}
