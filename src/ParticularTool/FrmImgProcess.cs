/*
 * Edits a dvImgProcess tool through two views: an ordered list of processing steps (ProcBase
 * entries in dvTool.ProcList) and a rectangular detection region drawn on the axHSDisplay1 ActiveX
 * display as a rectangle marker plus an axes marker for rotation. NoCur is the selected list index
 * shared by every handler; SetParameter copies the edit boxes into ProcList[NoCur] before Set,
 * Execute and OK. Dragging a marker converts its display position through PosTrsf into RoiRect and
 * pushes it to the tool in OnRegionRefresh. Offset edits in ucRectRoi1 travel the other way: the
 * tool recomputes RoiRect, and the markers are moved to match. Results are redrawn on the
 * Halcon-based hDisplay1 after each run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BelnoTor.ToolBase;
using HalconDotNet;
using BelnoTor.HDisplayROI;
using System.Reflection;
using BelnoTor.ParticularTool;

namespace BelnoTor.ParticularTool
{
    public partial class FrmImgProcess : Form
    {
        /// <summary>
        /// Tool being edited; the constructor gives it the ActiveX display, and every list and
        /// region edit writes straight into it.
        /// </summary>
        private dvImgProcess dvTool;

        /// <summary>
        /// Created in InitializeHDisplay and attached to hDisplay1 there.
        /// </summary>
        public ROIController roiController;
        #region 变量
        /// <summary>
        /// Index of the selected entry in dvTool.ProcList; handlers check it against ProcList.Count
        /// before indexing because the list control can report any index.
        /// </summary>
        private int NoCur = 0;
        /// <summary>
        /// 图像象素坐标转换为Arm坐标
        /// </summary>
        public float[] PosTrsf { get; set; }
        /// <summary>
        /// 区域参数
        /// </summary>
        float[] RoiRect;
        /// <summary>
        /// 绘图Marks
        /// </summary>
        private const string sRectMark = "Rect", sAxesMark = "Axes";
        /// <summary>
        /// 区域组
        /// </summary>
        private const short RegionMkGroup = 2;
        /// <summary>
        /// 方向标识
        /// </summary>
        float fRoiX = 0;
        /// <summary>
        /// fRoiX..fRoiR hold the region's centre, rotation, width and height as last drawn on or
        /// reported by the display markers, before any PosTrsf conversion.
        /// </summary>
        float fRoiY = 0;
        float fRoiW = 0;
        float fRoiH = 0;
        float fRoiR = 0;

        /// <summary>
        /// 是否是实际大小
        /// </summary>
        bool IsCalibUnit = false;
        /// <summary>
        /// 可编辑锚点
        /// </summary>
        private const HSDISPLAYLib.hsAxesMarkerConstraints AxesConstraintsEdit = HSDISPLAYLib.hsAxesMarkerConstraints.hsAxesMarkerConstraintsNoRotationDisplayX |
            HSDISPLAYLib.hsAxesMarkerConstraints.hsAxesMarkerConstraintsNoRotationDisplayY |
            HSDISPLAYLib.hsAxesMarkerConstraints.hsAxesMarkerConstraintsNoMove |
            HSDISPLAYLib.hsAxesMarkerConstraints.hsAxesMarkerConstraintsHideCenterAnchor;
        /// <summary>
        /// 可编辑区域
        /// </summary>
        private const HSDISPLAYLib.hsRectangleMarkerConstraints RectConstraintsEdit = HSDISPLAYLib.hsRectangleMarkerConstraints.hsRectangleMarkerConstraintsFixed;
        #endregion

        /// <summary>
        /// The ActiveX dispatch pointer is handed to the tool so the tool and this form work on the
        /// same display control.
        /// </summary>
        public FrmImgProcess(dvImgProcess tmpCode)
        {
            InitializeComponent();
            this.Icon = ParticularTool.Properties.Resources.vd;
            dvTool = tmpCode;

            dvTool.hsDisplay = (HSDISPLAYLib.HSDisplay)axHSDisplay1.GetDispatchPointer(true);
            lvwContext.SelectedChangedNotify += lvwContext_SelectedIndexChanged;
        }
        /// <summary>
        /// Order matters: InitializeDisplayRoi fills RoiRect and PosTrsf, and AddRegionMarker
        /// inside InitializeGui reads RoiRect, so swapping the first two calls leaves RoiRect null
        /// when it is read.
        /// </summary>
        private void FrmReadCode_Load(object sender, EventArgs e)
        {
            Text = dvTool.FormText;

            InitializeDisplayRoi();
            InitializeGui();
            dvTool.InitializeInImageList(this.uCbxInImageSelection);
            InitializeDisplay();

            InitializeHDisplay();

            ShowHDisplay();

            // NoCur is still 0 here, so the first entry, if any, fills the edit boxes.
            UpdateTbxByListSelectedIndex();
        }

        /// <summary>
        /// Any exception is written to the log prefixed with the tool name and not rethrown, so the
        /// form still opens with whatever was set up before the failure.
        /// </summary>
        private void InitializeGui()
        {
            try
            {
                lvwContext.InitializeListView(dvTool.ProcList);
                lvwContext.RefreshLvwItems();

                // The combo lists ImageOperate names in declaration order, and its SelectedIndex
                // is what gets stored as ProcBase.Operate.
                string[] operateTypes = System.Enum.GetNames(typeof(ImageOperate));
                this.cbxOperateType.Items.Clear();
                for (int i = 0; i < operateTypes.Length; i++)
                {
                    this.cbxOperateType.Items.Add(operateTypes[i]);
                }

                this.chkUseEntireImage.Checked = (bool)this.dvTool.IsUseEntireImage;
                // With the whole image in use the region controls are disabled, and
                // AddRegionMarker then removes both markers.
                this.groupBox1.Enabled = !dvTool.IsUseEntireImage;
                AddRegionMarker();

            }
            catch (Exception ex)
            {
                DvTsBase.WriteLineLogErr(dvTool.Name + ex.Message);
            }
        }

        private void InitializeDisplay()
        {
            // Image slot 0 of the display takes the tool's input image and view names.
            axHSDisplay1.set_ImageName(0, dvTool.InputImage);
            axHSDisplay1.set_ImageViewName(0, dvTool.InputView);
            axHSDisplay1.RefreshDisplay();
        }

        private void InitializeHDisplay()
        {
            roiController = new ROIController();
            hDisplay1.UseROIController(roiController);
            // hDisplay1 reports status codes through UpdateViewData.
            hDisplay1.NotifyIconObserver = UpdateViewData;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The selected entry is saved before the dialog result is set, so unsaved box edits
            // are kept on OK.
            SetParameter();
            DialogResult = DialogResult.OK;
            this.Close();
        }

        #region Execute

        /// <summary>
        /// Saves and redraws the selected row, runs the tool, and updates the time and image only
        /// when the tool reports a valid result; after a failed run the previous time stays shown.
        /// </summary>
        private void btnExecute_Click(object sender, EventArgs e)
        {
            SetParameter();
            if (NoCur >= 0 && NoCur < dvTool.ProcList.Count)
            {
                lvwContext.RefreshTextSubItems(NoCur, dvTool.ProcList[NoCur]);
            }

            dvTool.Execute();


            if (dvTool.IsValid)
            {
                tbxEspTime.Text = dvTool.EspTime.ToString() + "ms";
                ShowHDisplay();
            }
        }

        private void ShowImage()
        {
            dvTool.Execute();
            ShowHDisplay();
        }

        private void FrmReadCode_FormClosing(object sender, FormClosingEventArgs e)
        { }

        #endregion

        private bool NoIsValid
        {
            // True only when NoCur indexes an existing entry; with 3 entries, 0 to 2 qualify and
            // -1 or 3 do not.
            get { return NoCur >= 0 && dvTool.ProcList.Count > NoCur; }
        }

        // 各项序号调换
        private void RefreshItemUpDown(int No)
        {
            // 刷新上移
            lvwContext.RefreshTextSubItems(No, dvTool.ProcList[No]);
            // 刷新自身
            lvwContext.RefreshTextSubItems(No + 1, dvTool.ProcList[No + 1]);
        }

        // Tool按钮刷新
        private void UpdateToolBtn()
        {
            // Enables removal only while more than one entry exists.
            this.btnRemove.Enabled = dvTool.ProcList.Count > 1; // 第0项不允许删除
        }
        // 由选中项目刷新总体布局, 并自动刷新对应Textboxes
        private void UpdateTbxByListSelectedIndex()
        {
            // Up is disabled at the first row and Down at the last; with 4 entries and NoCur 3,
            // only Down is disabled.
            bool IsValid = dvTool.ProcList.Count > 0;

            this.btnRemove.Enabled = IsValid;
            this.btnUp.Enabled = IsValid && NoCur != 0;
            this.btnDn.Enabled = IsValid && NoCur != dvTool.ProcList.Count - 1;
            // When NoCur is out of range the boxes keep their previous contents.
            if (NoIsValid)
            {
                tbxVal1.Text = ((ProcBase)dvTool.ProcList[NoCur]).Val1.ToString();
                tbxVal2.Text = ((ProcBase)dvTool.ProcList[NoCur]).Val2.ToString();
                tbxDesc.Text = ((ProcBase)dvTool.ProcList[NoCur]).Description;
                // Operate is used directly as the combo index, matching how SetParameter stores
                // it.
                cbxOperateType.SelectedIndex = ((ProcBase)dvTool.ProcList[NoCur]).Operate;
                this.chkIsEnable.Checked = ((ProcBase)dvTool.ProcList[NoCur]).IsEnable;
            }
        }
        private void lvwContext_SelectedIndexChanged(object sender, ListSelectedChangedArgs e)
        {
            // Keeps NoCur in step with the list control before the boxes are refilled.
            NoCur = e.Index;
            UpdateTbxByListSelectedIndex();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
             // The new step takes the currently selected operation; with nothing selected the
             // ComboBox gives -1.
             ProcBase procTmp =new  ProcBase(this.cbxOperateType.SelectedIndex);
             procTmp.Description = "";
             lvwContext.AddListItem(procTmp);

             // The list control decides the new selection, and NoCur is copied from it.
             NoCur = lvwContext.NoCur;
             UpdateTbxByListSelectedIndex();
        }

         
        private void btnSet_Click(object sender, EventArgs e)
        {
            // Box values are saved first, then the row text is redrawn from the updated entry.
            SetParameter();
            if (NoIsValid)
            {
                lvwContext.RefreshTextSubItems(NoCur, dvTool.ProcList[NoCur]);
            }
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            // RefreshItemUpDown(n) redraws rows n and n+1, so NoCur - 1 covers the two rows that
            // swapped; for NoCur 2 that is rows 1 and 2.
            dvTool.ListItemUp(NoCur);
            RefreshItemUpDown(NoCur - 1);
            UpdateTbxByListSelectedIndex();
        }

        private void btnDn_Click(object sender, EventArgs e)
        {
            // Passing NoCur redraws rows NoCur and NoCur + 1, the pair swapped by ListItemDn.
            dvTool.ListItemDn(NoCur);
            RefreshItemUpDown(NoCur);
            UpdateTbxByListSelectedIndex();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            lvwContext.RemoveListItem();
            // The list control picks the selection after removal, and NoCur follows it.
            NoCur = lvwContext.NoCur;
            UpdateTbxByListSelectedIndex();
        }

        private void ChkUseEntireImage_CheckedChanged(object sender, EventArgs e)
        {
            dvTool.IsUseEntireImage = this.chkUseEntireImage.Checked;
            // This redraws or removes the markers to match the new setting.
            AddRegionMarker();
        }

        /// <summary>
        /// Writes operation, both values, description and enabled flag into the selected entry; the
        /// raw value text goes to dvTool.GenOperateVal, which sets the entry's values from it.
        /// </summary>
        private void SetParameter()
        {
            if (NoCur >= 0 && dvTool.ProcList.Count > NoCur)
            {
                var procTmp = (ProcBase)dvTool.ProcList[NoCur];
                procTmp.Operate = this.cbxOperateType.SelectedIndex;
                dvTool.GenOperateVal(procTmp, this.tbxVal1.Text, this.tbxVal2.Text);
                procTmp.Description = this.tbxDesc.Text;
                procTmp.IsEnable = this.chkIsEnable.Checked;
                dvTool.ProcList[NoCur] = procTmp;
            }
        }

        //设置 图像选择
        private void uCbxInImageSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is converted with ToString, so this needs an item selected.
            dvTool.SetToolInImage(this.uCbxInImageSelection.SelectedItem.ToString());
            dvTool.RefreshToolInImage();
            InitializeDisplay();
        }


        #region 检测区域

        private void btnRoiDefault_Click(object sender, EventArgs e)
        {
            UpdateToolRoiMarkForDefault();
        }

        /// <summary>
        /// RoiRect layout is [0] centre X, [1] centre Y, [2] rotation, [3] width, [4] height. Both
        /// markers are removed first, so repeated calls never leave two markers under the same
        /// name.
        /// </summary>
        private void AddRegionMarker()
        {
            float fX = RoiRect[0];
            float fY = RoiRect[1];
            float fR = RoiRect[2];

            float fW = RoiRect[3];
            float fH = RoiRect[4];

            // 先清空区域捕获
            axHSDisplay1.RemoveMarker(sRectMark);
            axHSDisplay1.RemoveMarker(sAxesMark);
            // With the whole image in use, both markers are removed here and none is added.
            if (dvTool.IsUseEntireImage)
            {
                return;
            }

            // 添加旋转锚点
            axHSDisplay1.AddAxesMarker(sAxesMark, fX, fY, fW * 0.6f, fH * 0.6f, fR, 90,IsCalibUnit);
            axHSDisplay1.set_AxesMarkerConstraints(sAxesMark, AxesConstraintsEdit);
            axHSDisplay1.set_MarkerAnchorStyle(sAxesMark, HSDISPLAYLib.hsMarkerAnchorStyle.hsMarkerAnchorStyleFill);
            axHSDisplay1.set_AxesMarkerLabel1(sAxesMark, "X");
            axHSDisplay1.set_AxesMarkerLabel2(sAxesMark, "Y");
            // Both markers share group RegionMkGroup.
            axHSDisplay1.set_MarkerGroup(sAxesMark, RegionMkGroup);

            // The cached marker values are synced to what is about to be drawn.
            fRoiX = fX;
            fRoiY = fY;
            fRoiH = fH;
            fRoiW = fW;
            fRoiR = fR;

            // 添加新的区域
            axHSDisplay1.AddRectangleMarker(sRectMark, fX, fY, fW, fH, IsCalibUnit);
            axHSDisplay1.set_RectangleMarkerRotation(sRectMark, fR);
            axHSDisplay1.set_RectangleMarkerConstraints(sRectMark, RectConstraintsEdit);
            axHSDisplay1.set_MarkerAnchorStyle(sRectMark, HSDISPLAYLib.hsMarkerAnchorStyle.hsMarkerAnchorStyleFill);

            axHSDisplay1.set_MarkerLineStyle(sRectMark, HSDISPLAYLib.hsMarkerLineStyle.hsMarkerLineStyleSolidLarge);
            axHSDisplay1.set_MarkerAnchorColor(sRectMark, HSDISPLAYLib.hsColor.hsColorMagenta);
            axHSDisplay1.set_MarkerGroup(sRectMark, RegionMkGroup);
        }

        /// <summary>
        /// 重置区域为默认大小
        /// </summary>
        private void UpdateToolRoiMarkForDefault()
        {
            // Without a loaded image there is no size to derive from, so the region is left
            // unchanged.
            if (dvTool.hsImage == null)
            {
                return;
            }

            float fW = dvTool.hsImage.Width;
            float fH = dvTool.hsImage.Height;
            // Centred on the image, unrotated, a quarter of the width and a fifth of the height; a
            // 1280 by 1024 image gives centre (640, 512) and size 320 by 204.8.
            RoiRect[0] = fW / 2;
            RoiRect[1] = fH / 2;
            RoiRect[2] = 0;
            RoiRect[3] = fW / 4;
            RoiRect[4] = fH / 5;

            // In calibrated units the centre goes through ImageToWorld and the sizes are scaled by
            // the average pixel size.
            if (IsCalibUnit)
            {
                dvTool.ImageToWorld(ref RoiRect[0], ref RoiRect[1]);
                RoiRect[3] *= dvTool.AveragePixelW;
                RoiRect[4] *= dvTool.AveragePixelH;
            }

            // The tool receives the new region before the markers are rebuilt from it.
            OnRegionRefresh();
            AddRegionMarker();
        }

        /// <summary>
        /// Same marker result as AddRegionMarker, but decided by the argument instead of
        /// dvTool.IsUseEntireImage.
        /// </summary>
        public void ShowRegionMarker(bool IsEntireImage)
        {
            if (IsEntireImage)
            {
                axHSDisplay1.RemoveMarker(sRectMark);
                axHSDisplay1.RemoveMarker(sAxesMark);
            }
            else
            {
                this.AddRegionMarker();
            }
        }



        private void OnRegionRefresh()
        {
            // Pushes RoiRect to the tool, then reloads the numeric control from the tool's
            // RoiOffset.
            dvTool.SetToolRoi(RoiRect);

            ucRectRoi1.Offset = dvTool.RoiOffset;
            // Invoke runs the refresh on the form's UI thread and waits for it to finish.
            this.Invoke(new MethodInvoker(ucRectRoi1.RefreshNumericUC)); //invoke comuc refresh
        }

        //set roi valueChanged
        private void OnNumericValueChange(object sender, RefreshRoiValueChangedArgs e)
        {
            // Updates one offset entry, lets the tool recompute the base region, then reloads
            // PosTrsf and RoiRect from the tool before moving the markers.
            dvTool.RoiOffset[e.Idx] = e.Value;
            dvTool.GetToolRoiBase();
            PosTrsf = dvTool.PosTrsf;
            RoiRect = dvTool.RoiTool;

            RoiChangeMarkersRefresh();
        }


        #region tab change  ROI 编辑性
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With the two tab pages added in the designer, indices 0 and 1 both give true.
            this.IsROICanEdit = this.tabControl1.SelectedIndex < 2;  //输入参数 检测区域
            MarkersConstraintsChange(); //mark
        }

        /// <summary>
        /// Read by MarkersConstraintsChange to choose between the editable and read-only marker
        /// styles.
        /// </summary>
        private bool IsROICanEdit = true;
        #endregion


        #region roi set and read
        /// <summary>
        /// Moves existing markers to RoiRect without creating them, so when the whole image is in
        /// use nothing is drawn.
        /// </summary>
        private void RoiChangeMarkersRefresh()
        {
            fRoiX = RoiRect[0];
             fRoiY = RoiRect[1];
            fRoiR = RoiRect[2];
             fRoiW = RoiRect[3];
             fRoiH = RoiRect[4];

            UpdateRotationAxesMarker();
            UpdateRegionMarker();
        }
        



        /// <summary>
        /// 根据区域参数设定区域框
        /// </summary>
        private void UpdateRegionMarker()
        {
            // Only an existing marker is updated; a missing one is not recreated here.
            if (axHSDisplay1.get_IsMarkerDefined(sRectMark))
            {
                axHSDisplay1.set_MarkerX(sRectMark, fRoiX);
                axHSDisplay1.set_MarkerY(sRectMark, fRoiY);
                axHSDisplay1.set_RectangleMarkerHeight(sRectMark, fRoiH);
                axHSDisplay1.set_RectangleMarkerWidth(sRectMark, fRoiW);
                axHSDisplay1.set_RectangleMarkerRotation(sRectMark, fRoiR);
            }
        }
        /// <summary>
        /// 区域参数改变，刷新旋转锚点
        /// </summary>
        private void UpdateRotationAxesMarker()
        {
            // Keeps the 0.6 arm ratio used when the axes marker is created.
            if (axHSDisplay1.get_IsMarkerDefined(sAxesMark))
            {
                axHSDisplay1.set_MarkerX(sAxesMark, fRoiX);
                axHSDisplay1.set_MarkerY(sAxesMark,fRoiY);
                axHSDisplay1.set_AxesMarkerLength1(sAxesMark, fRoiW * 0.6f);
               axHSDisplay1.set_AxesMarkerLength2(sAxesMark, fRoiH * 0.6f);
                axHSDisplay1.set_AxesMarkerRotation(sAxesMark, fRoiR);
            }
        }
        /// <summary>
        ///  依据Tool 检测区域 初始化界面 刷新 offset变化 区域作出判断
        /// </summary>
        public void InitializeDisplayRoi()
        {
            //numerc set and enable
            ucRectRoi1.PtyX = dvTool.RoiPty;
            ucRectRoi1.Offset = dvTool.RoiOffset;
            this.Invoke(new MethodInvoker(ucRectRoi1.RefreshNumericUC));
            ucRectRoi1.toolInst = this.dvTool.toolInst;

            //ToolRoi ; PosTrsf
            dvTool.GetToolRoiBase();
            // RoiRect must be assigned here before AddRegionMarker reads it.
            PosTrsf = dvTool.PosTrsf;
            RoiRect = dvTool.RoiTool;


        }
        #endregion

        #region mark property set
        /// <summary>
        /// markers  roi
        /// </summary>
        public void MarkersConstraintsChange()
        {
            // Edit mode applies the same constraint and style constants AddRegionMarker uses;
            // otherwise the None constants are set, the rectangle's anchors are hidden and it is
            // drawn dashed.
            if (IsROICanEdit)    //0 1
            {
                if (axHSDisplay1.get_IsMarkerDefined(sAxesMark))
                {
                    axHSDisplay1.set_AxesMarkerConstraints(sAxesMark, AxesConstraintsEdit);
                    axHSDisplay1.set_MarkerLineStyle(sAxesMark, HSDISPLAYLib.hsMarkerLineStyle.hsMarkerLineStyleSolidLarge);//同区域边线样式
                }
                if (axHSDisplay1.get_IsMarkerDefined(sRectMark))
                {
                    axHSDisplay1.set_RectangleMarkerConstraints(sRectMark, RectConstraintsEdit);
                    axHSDisplay1.set_MarkerAnchorStyle(sRectMark, HSDISPLAYLib.hsMarkerAnchorStyle.hsMarkerAnchorStyleFill);
                    axHSDisplay1.set_MarkerLineStyle(sRectMark, HSDISPLAYLib.hsMarkerLineStyle.hsMarkerLineStyleSolidLarge);
                }
            }

            else
            {
                if (axHSDisplay1.get_IsMarkerDefined(sAxesMark))
                {
                    axHSDisplay1.set_AxesMarkerConstraints(sAxesMark, HSDISPLAYLib.hsAxesMarkerConstraints.hsAxesMarkerConstraintsNone);
                    axHSDisplay1.set_MarkerLineStyle(sAxesMark, HSDISPLAYLib.hsMarkerLineStyle.hsMarkerLineStyleSolidLarge);//同区域边线样式
                }
                if (axHSDisplay1.get_IsMarkerDefined(sRectMark))
                {
                    axHSDisplay1.set_RectangleMarkerConstraints(sRectMark, HSDISPLAYLib.hsRectangleMarkerConstraints.hsRectangleMarkerConstraintsNone);
                    axHSDisplay1.set_MarkerAnchorStyle(sRectMark, HSDISPLAYLib.hsMarkerAnchorStyle.hsMarkerAnchorStyleNone);
                    axHSDisplay1.set_MarkerLineStyle(sRectMark, HSDISPLAYLib.hsMarkerLineStyle.hsMarkerLineStyleDashedExtraLarge);
                }
            }

        }
        #endregion

        #endregion

        #region Roi Event
        private void axHSDisplay1_AxesMarkerChange(object sender, AxHSDISPLAYLib._DHSDisplayEvents_AxesMarkerChangeEvent e)
        {
             // Moving or rotating the axes drags the rectangle to the same centre and rotation so
             // they stay together.
             fRoiX = (float)(e.x);
             fRoiY = (float)(e.y);

             fRoiR = (float)(e.rotation);

            axHSDisplay1.set_MarkerX(sRectMark, fRoiX);
            axHSDisplay1.set_MarkerY(sRectMark, fRoiY);
            axHSDisplay1.set_RectangleMarkerRotation(sRectMark, fRoiR);

            float fX = fRoiX, fY = fRoiY, fR = fRoiR;
             
            // Converts the display position into tool coordinates before it goes into RoiRect.
            PointMarkToToolPosition(ref fX, ref fY, ref fR);
            RoiRect[0] = fX;
            RoiRect[1] = fY;
             RoiRect[2] = fR;
             
            // Wraps rotation once into -180..180: 190 becomes -170 and -200 becomes 160. Only a
            // single turn is removed, so 600 becomes 240.
            if (RoiRect[2] > 180)
            {
                RoiRect[2] -= 360;
            }
            if (RoiRect[2] < -180)
            {
                RoiRect[2] += 360;
            }

            // The tool and the numeric control receive the new region before the display redraws.
            OnRegionRefresh();

            axHSDisplay1.RefreshChangedMarker();
        }

        private void cbxOperateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 12 disables both value boxes; any other index, including -1, enables them.
            if (this.cbxOperateType.SelectedIndex == 12)
            {
                tbxVal1.Enabled = false;
                tbxVal2.Enabled = false;
            }
            else
            {
                tbxVal1.Enabled = true;
                tbxVal2.Enabled = true;
            }
        }

        private void axHSDisplay1_DblClick(object sender, EventArgs e)
        {
            axHSDisplay1.Zoom = -1;
            axHSDisplay1.RefreshDisplay();
        }
        private void axHSDisplay1_RectangleMarkerChange(object sender, AxHSDISPLAYLib._DHSDisplayEvents_RectangleMarkerChangeEvent e)
        {
            // The cached values are taken from every rectangle event, but RoiRect changes only for
            // the region marker's name.
            string sName = e.name;
             fRoiW = (float)(e.width);//
             fRoiH = (float)(e.height);//
             fRoiX = (float)(e.x);// center x
             fRoiY = (float)(e.y);// center y
             fRoiR = (float)(e.rotation);

            float fX = fRoiX, fY = fRoiY;
            float fR = fRoiR;
            if (sName == sRectMark)
            {

                // Centre and rotation are converted to tool coordinates; width and height are
                // stored as the display reported them.
                PointMarkToToolPosition(ref fX, ref fY, ref fR);

                RoiRect[4] = fRoiH;
                RoiRect[3] = fRoiW;
                RoiRect[0] = fX;
                RoiRect[1] = fY;
                RoiRect[2] = fR;
                if (RoiRect[2] > 180)
                {
                    RoiRect[2] -= 360;
                }
                if (RoiRect[2] < -180)
                {
                    RoiRect[2] += 360;
                }

                OnRegionRefresh();

                // The axes marker is moved to follow the rectangle's new centre, size and
                // rotation.
                UpdateRotationAxesMarker();
            }
            axHSDisplay1.RefreshChangedMarker();
        }


        // notice fR
        private void PointMarkToToolPosition(ref float fXt, ref float fYt, ref  float fRt)
        {
            // Needs PosTrsf with at least three entries: they feed CoordinateImgToWorld, and entry
            // 2 is also subtracted from the angle, so PosTrsf[2] = 30 turns a rotation of 45 into
            // 15.
            float fXr = 0, fYr = 0;

            DvTsBase.CoordinateImgToWorld(fXt, fYt, PosTrsf[0], PosTrsf[1], PosTrsf[2], ref fXr, ref fYr);
            fXt = (float)fXr;
            fYt = (float)fYr;
            fRt = fRt - PosTrsf[2];
        }
        #endregion
        
        #region Display Show
        public void UpdateViewData(int val)
        {
            // Only code 32 is handled, showing hDisplay1.exceptionText; all other codes are
            // ignored.
            switch (val)
            {
                case 32:
                    MessageBox.Show("Problem occured while reading file! \n" + hDisplay1.exceptionText, "Matching assistant", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
            }
        }


        private void ShowHDisplay()
        {
            // Clears the drawn list and resets the line style with an empty tuple, so with no
            // initialised input image the display is left empty.
            hDisplay1.ClearList();
            hDisplay1.ChangeGraphicSettings("LineStyle", new HTuple());
            // 添加图像显示
            if (dvTool.hoInImg != null && dvTool.hoInImg.IsInitialized())
            {
                hDisplay1.AddIconicVar(dvTool.hoInImg);
            }

            hDisplay1.RefreshDisplay();
        }


        #endregion

    }
}
