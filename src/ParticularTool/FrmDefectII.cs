/*
 * Edits the settings of one dvDefectII tool, lets the user place a rotated rectangular region on
 * an ActiveX display, runs the tool, and shows its results in a list and on a second, HALCON-based
 * display. The constructor links the tool. Load copies the tool values into the controls, binds
 * the displays, and then fills RoiRect and PosTrsf from the tool before any marker is drawn.
 * SetParameter writes the controls back into the tool and runs before every execute and on OK.
 * Dragging a marker converts its pose into the tool frame through PosTrsf and pushes it to the
 * tool through OnRegionRefresh. Editing offsets in ucRectRoi1 runs the other way, from the tool
 * back to the markers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BelnoTor.ToolBase;
using BelnoTor.HDisplayROI;

using HSDISPLAYLib;
using HalconDotNet;
using BelnoTor.ParticularTool.Properties;


namespace BelnoTor.ParticularTool
{
    /// <summary>
    /// The form shares the tool instance with its caller and writes into it directly, so its
    /// changes stay on the tool even though only OK sets DialogResult.
    /// </summary>
    public class FrmDefectII : Form
    {
        //侧量工具实例句柄
        dvDefectII dvTool;
        //ROI控制对象
        public ROIController roiController;

        //ROi坐标定义
        //[0]外框中心横坐标
        //[1]外框中心纵坐标
        //[2]旋转角度 [3]宽度 [4]高度
        private float[] RoiRect;
        /// <summary>
        /// Markers on axHSDisplay1 are found by these names, so every add, remove, update and
        /// defined-check must use the same strings.
        /// </summary>
        private const string sRectMark = "Rect";
        private const string sAxesMark = "Axes";
        /// <summary>
        /// The region markers go in RegionMkGroup, and result markers in ResultMkGroup; the execute
        /// handler clears only the result group, so the region markers survive a run.
        /// </summary>
        private const short RegionMkGroup = 2;
        private const short ResultMkGroup = 6;

        //ROI标记位置
        private float fRoiX;
        /// <summary>
        /// The fRoi fields hold the marker pose as drawn or as last dragged on the display, while
        /// RoiRect holds the values sent to the tool after PointMarkToToolPosition.
        /// </summary>
        private float fRoiY;
        private float fRoiW;
        private float fRoiH;
        private float fRoiR;

        //是否使用标定单位
        bool IsCalibUnit = false;

        /// <summary>
        /// 轴体标记限制
        /// </summary>
        private const hsAxesMarkerConstraints AxesConstraintsEdit  
                         = (hsAxesMarkerConstraints)1600;
        /// <summary>
        /// 显示画面上的Rectangle限制
        /// </summary>
        private const hsRectangleMarkerConstraints RectConstraintsEdit
                         = (hsRectangleMarkerConstraints)0;
        /// <summary>
        /// 不可编辑时的轴体标记限制
        /// </summary>
        private const hsAxesMarkerConstraints AxesConstraintsLocked
                         = (hsAxesMarkerConstraints)1;
        /// <summary>
        /// 不可编辑时的Rectangle限制
        /// </summary>
        private const hsRectangleMarkerConstraints RectConstraintsLocked
                         = (hsRectangleMarkerConstraints)1;

        /// <summary>
        /// Designer container; Dispose releases it only when it is non-null.
        /// </summary>
        private IContainer components = null;
        private Label label1;
        private TextBox tbxEspTime;
        private Button btnReadCode;
        private Button btnOK;
        private TabControl tabControl1;
        private CheckBox chkIsInvert1;
        private GroupBox gpxBarcodeVar;
        private TabPage tpgInput;
        private CheckBox chkUseEntireImage;
        private TabPage tpgResultAnalyze;
        private TabPage tpgStandardVar;
        private ListView lvwCodeResult;
        private CheckBox chkIsShowRstImg;
        private Label label7;
        private GroupBox groupBox10;
        private Label label8;
        private ucRectRoi ucRectRoi1;
        private GroupBox groupBox1;
        private Button btnRoiDefault;
        private AxHSDISPLAYLib.AxHSDisplay axHSDisplay1;
        private NumericUpDown nmcRadiusLmtDn;
        private NumericUpDown nmcRadiusLmtUp;
        private Label label10;
        private Label label5;
        private NumericUpDown nmcOpenningCirle;
        private TextBox tbxNumber;
        private Label label12;
        private TextBox tbxThresholdRst;
        private ComboBox cbxRgnType;
        private Label label11;
        private Label lblResult;
        private GroupBox groupBox2;
        private Label label4;
        private TextBox tbxThresholdRgn;
        private Label label2;
        private TextBox tbxDilationSize;
        private HDisplay hDisplay1;
        private ComboBox uCbxInImageSelection;
        private Button btnColorOK;
        private Label label14;
        private ColorDialog dlgColor;
        private Label label3;
        private ComboBox cbxRstType;
        private CheckBox chkIsShowTxt;
        private CheckBox chkIsStateInverse;
        private CheckBox chkIsShowCircle;
        private TextBox tbxMarkSize;
        private CheckBox chkIsShowRoi;
        private Label label6;
        private NumericUpDown nmcMin;
        private NumericUpDown nmcMax;
        private NumericUpDown nmcMaxRgn;
        private NumericUpDown nmcMinRgn;
        private Label label9;
        private TextBox tbxTolerCount;
        private Label label13;
        private Label label16;
        private Label label15;
        private NumericUpDown nmcMinRound;
        private NumericUpDown nmcMaxRound;

        //引入显示框
        public string sImageName { get; set; }
        public string sViewName { get; set; }

        //是否进行颜色反转
        bool chkIsInvert { get { return chkIsInvert1.Checked; } set { chkIsInvert1.Checked = value; } }
        //ｒｏｉ是否可以编辑
        bool IsROICanEdit = true;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tmpCode"></param>
        public FrmDefectII(dvDefectII tmpCode)
        {
            // ucRectRoi1 is created here, so the event subscription below must come after this
            // call.
            InitializeComponent();
            
            this.Icon = Resources.vd;

            //关联工具
            dvTool = tmpCode;
            //关联区域改变的事件
            ucRectRoi1.RefreshRoiValueChangedNotify += OnNumericValueChange;
        }

        /// <summary>
        /// Load order matters: InitializeDisplayRoi fills RoiRect, and AddRegionMarker reads
        /// RoiRect[0..4] right after it, so swapping them would index a null array.
        /// </summary>
        private void FrmReadCode_Load(object sender, EventArgs e)
        {
            this.Text = dvTool.FormText;
            // Widens the ActiveX display to 525, the width of hDisplay1, which sits at the same
            // location; the two are swapped by the processed-image checkbox.
            axHSDisplay1.Width = 525;
            InitializeGui();

            InitializeResultView();

            //读取输入图像
            dvTool.InitializeInImageList(uCbxInImageSelection);

            //初始化显示
            InitializeDisplay();
            //初始化halcon的显示
            InitializeHDisplay();

            //是否使用全图匹配
            chkUseEntireImage.Checked = dvTool.IsUseEntireImage;

            // With whole-image search on, the region group is disabled so the ROI cannot be
            // edited.
            groupBox1.Enabled = !dvTool.IsUseEntireImage;

            InitializeDisplayRoi();
            AddRegionMarker();

        }
        /// <summary>
        /// Binds slot 0 of the ActiveX display to the tool's input image and view names; it runs
        /// again after a new input image is chosen.
        /// </summary>
        private void InitializeDisplay()
        {
            axHSDisplay1.set_ImageName(0, dvTool.InputImage);
            axHSDisplay1.set_ImageViewName(0, dvTool.InputView);
            axHSDisplay1.RefreshDisplay();
        }
        /// <summary>
        /// A new ROIController is created on each call; UpdateViewData receives the display's
        /// notification codes.
        /// </summary>
        private void InitializeHDisplay()
        {
            roiController = new ROIController();
            hDisplay1.UseROIController(roiController);
            hDisplay1.NotifyIconObserver = UpdateViewData;
        }
        /// <summary>
        /// Parameters are saved before closing, and the offset handler is detached so ucRectRoi1 no
        /// longer writes into the tool's RoiOffset.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            SetParameter();

            ucRectRoi1.RefreshRoiValueChangedNotify -= OnNumericValueChange;
            DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// SetParameter runs first so Execute uses the values now in the controls. The old result
        /// markers are removed before AddRstMarkers, so markers from an earlier run do not pile up.
        /// </summary>
        private void btnExecute_Click(object sender, EventArgs e)
        {
            SetParameter();
            dvTool.Execute();
            SetResultView();
            axHSDisplay1.RemoveMarkerGroup(ResultMkGroup);
            dvTool.AddRstMarkers(axHSDisplay1.GetDispatchPointer(true));

            // EspTime is shown with an "ms" suffix, and ToolState is shown after the label text as
            // the verdict.
            tbxEspTime.Text = dvTool.EspTime.ToString() + "ms";
            lblResult.Text = "判定值：" + dvTool.ToolPty.ToolState.ToString();

            // The HALCON display is redrawn even while it is hidden, so it is current when the
            // processed-image checkbox is ticked.
            ShowHDisplay();

            axHSDisplay1.RefreshDisplay();


        }

        /// <summary>
        /// The two displays overlap. Ticking shows hDisplay1, calls ProcessImage on the tool and
        /// draws its result image; unticking shows the ActiveX display again.
        /// </summary>
        private void chkIsShowRstImg_CheckedChanged(object sender, EventArgs e)
        {
            if (chkIsShowRstImg.Checked)
            {
                hDisplay1.Visible = true;
                this.axHSDisplay1.Visible = false;
                dvTool.ProcessImage();

                ShowHDisplay();

                hDisplay1.Focus();

            }
            else
            {
                this.axHSDisplay1.Visible = true;
                hDisplay1.Visible = false;
                this.axHSDisplay1.Focus();
            }
        }

        /// <summary>
        /// The Focused check lets only user clicks through; setting Checked in Load or
        /// InitializeGui also raises CheckedChanged, but the box is not focused then, so the tool
        /// and markers are left alone.
        /// </summary>
        private void chkIsOrigion_CheckedChanged(object sender, EventArgs e)
        {
            if (chkUseEntireImage.Focused)
            {
                dvTool.IsUseEntireImage = chkUseEntireImage.Checked;
                ShowRegionMarker(dvTool.IsUseEntireImage);
                groupBox1.Enabled = !chkUseEntireImage.Checked;
            } 
        }

        /// <summary>
        /// Copies tool values into the controls. If a value is outside a NumericUpDown's
        /// Minimum/Maximum, setting Value throws; the empty catch then skips every later line,
        /// leaving those controls at designer defaults. For example, MaxCircul 1.5 exceeds nmcMax's
        /// Maximum of 1.
        /// </summary>
        private void InitializeGui()
        {

            try
            {
                //图像预处理参数
                chkIsInvert = dvTool.IsInvert;
                chkUseEntireImage.Checked = dvTool.IsUseEntireImage;

                tbxThresholdRgn.Text = dvTool.ThresholdRgn.ToString();
                tbxDilationSize.Text = dvTool.DilationSize.ToString();
                tbxNumber.Text = dvTool.DetectionNumber.ToString();
                tbxThresholdRst.Text = dvTool.ThresholdRst.ToString();
                nmcOpenningCirle.Value = (decimal)(dvTool.OpenningCircle);

                nmcRadiusLmtDn.Value = (decimal)(dvTool.AreaLmtDn);
                nmcRadiusLmtUp.Value = (decimal)(dvTool.AreaLmtUp);

                // Convert.ToInt32 maps false to 0 and true to 1, matching the item order (dark
                // first, light second) and the SelectedIndex == 1 test in SetParameter.
                cbxRgnType.SelectedIndex = Convert.ToInt32(dvTool.IsLightRgn);
                cbxRstType.SelectedIndex = Convert.ToInt32(dvTool.IsLightRst);


                //判定值
                btnColorOK.BackColor = dvTool.eColor;
                chkIsShowTxt.Checked = dvTool.IsShowTxt;

                chkIsShowCircle.Checked = dvTool.IsShowCircle;
                chkIsStateInverse.Checked = dvTool.IsStateInverse;
                chkIsShowRoi.Checked = dvTool.IsShowRoi;
                tbxMarkSize.Text = dvTool.MarkSize.ToString();

                nmcMax.Value = (decimal)dvTool.MaxCircul;
                nmcMin.Value = (decimal)dvTool.MinCircul;

                nmcMaxRgn.Value = (decimal)dvTool.MaxRgn;
                nmcMinRgn.Value = (decimal)dvTool.MinRgn;

                nmcMaxRound.Value = (decimal)dvTool.MaxRound;
                nmcMinRound.Value = (decimal)dvTool.MinRound;

                tbxTolerCount.Text = dvTool.TolerCount.ToString();
            }
            catch (Exception) { }
        }

        //------------------------------------------------------------------------
        //参数设置
        private void SetParameter()
        {
            // Text fields are parsed with TryParse; text that does not parse leaves the tool's
            // earlier value as it was.
            dvTool.IsUseEntireImage = chkUseEntireImage.Checked;
            dvTool.IsInvert = chkIsInvert;
            //缺陷尺寸
            double td;
            if (double.TryParse(tbxDilationSize.Text, out td))
            {
                dvTool.DilationSize = td;
            }
            //检测数量
            int ti;
            if (int.TryParse(tbxNumber.Text, out ti))
            {
                // DetectionNumber is assigned and SetResultDataIni called only when the count
                // really changes, so the result storage is not reset on every execute.
                if (dvTool.DetectionNumber!=ti)
                {
                    //改变参数之后需要初始检测结果容器
                    dvTool.DetectionNumber = ti;
                    dvTool.SetResultDataIni();
                }
                
            }
            //阈值分析        
            if (int.TryParse(tbxThresholdRgn.Text, out ti))
            {
                dvTool.ThresholdRgn = ti;
            }
            if (int.TryParse(tbxThresholdRst.Text, out ti))
            {
                dvTool.ThresholdRst = ti;
            }
            // NumericUpDown values are always within their designer ranges, so these assignments
            // need no checks.
            dvTool.OpenningCircle = (double)nmcOpenningCirle.Value;
   
            dvTool.AreaLmtUp = (float)nmcRadiusLmtUp.Value;
            dvTool.AreaLmtDn = (float)nmcRadiusLmtDn.Value;

            dvTool.IsLightRgn = cbxRgnType.SelectedIndex == 1;
            dvTool.IsLightRst = cbxRstType.SelectedIndex == 1;

            //判定值输出设置
            dvTool.IsShowTxt = chkIsShowTxt.Checked;
            dvTool.IsShowCircle = chkIsShowCircle.Checked;
            dvTool.IsStateInverse = chkIsStateInverse.Checked;
            dvTool.IsShowRoi = chkIsShowRoi.Checked;


            dvTool.MaxCircul = (double)nmcMax.Value;
            dvTool.MinCircul = (double)nmcMin.Value;

            dvTool.MaxRound = (double)nmcMaxRound.Value;
            dvTool.MinRound = (double)nmcMinRound.Value;

            dvTool.MaxRgn = (double)nmcMaxRgn.Value;
            dvTool.MinRgn = (double)nmcMinRgn.Value;

            // Unlike the fields above, text that does not parse here sets MarkSize, and TolerCount
            // below, to 0, because TryParse writes 0 to its out argument on failure.
            int.TryParse(tbxMarkSize.Text, out dvTool.MarkSize);

            int.TryParse(tbxTolerCount.Text, out dvTool.TolerCount);
          }
        private void FrmReadCode_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Sets up five columns: index, center X, center Y, area and roundness.
        /// </summary>
        private void InitializeResultView()
        {
            lvwCodeResult.View = View.Details;
            lvwCodeResult.FullRowSelect = true;
            lvwCodeResult.GridLines = true;
            lvwCodeResult.MultiSelect = false;

            lvwCodeResult.Columns.Add("序号", 40, HorizontalAlignment.Center);
            lvwCodeResult.Columns.Add("中心X", 75, HorizontalAlignment.Center);
            lvwCodeResult.Columns.Add("中心Y", 75, HorizontalAlignment.Center);
            lvwCodeResult.Columns.Add("面积", 75, HorizontalAlignment.Center);
            lvwCodeResult.Columns.Add("圆度", 60, HorizontalAlignment.Center);

        }

        /// <summary>
        /// Lists the first FoundNumber entries of SpDefect. X, Y and R (R in the area column) use
        /// three decimals; Z goes in the roundness column with four.
        /// </summary>
        private void SetResultView()
        {
            lvwCodeResult.Items.Clear();
            for (short i = 0; i < dvTool.FoundNumber; i++)
            {
                ListViewItem itm = new ListViewItem(i.ToString());
                itm.SubItems.Add(string.Format("{0:F3}", dvTool.SpDefect[i].X));
                itm.SubItems.Add(string.Format("{0:F3}", dvTool.SpDefect[i].Y));
                itm.SubItems.Add(string.Format("{0:F3}", dvTool.SpDefect[i].R));
                itm.SubItems.Add(string.Format("{0:F4}", dvTool.SpDefect[i].Z));

                lvwCodeResult.Items.Add(itm);
            }
        }

        /// <summary>
        /// Points the tool at the chosen image, refreshes it, then rebinds the ActiveX display to
        /// the tool's image and view names.
        /// </summary>
        private void uCbxInImageSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            dvTool.SetToolInImage(uCbxInImageSelection.SelectedItem.ToString());
            dvTool.RefreshToolInImage();

            InitializeDisplay();
        }

        private void btnRoiDefault_Click(object sender, EventArgs e)
        {
            UpdateToolRoiMarkForDefault();
        }

        /// <summary>
        /// rot tans 坐标数据
        /// </summary>
        public float[] PosTrsf { get; set; }

       
        /// <summary>
        /// Removes the rectangle and returns early in whole-image mode, leaving the axes marker
        /// alone; ShowRegionMarker removes both. Axis lengths are 0.6 of the rectangle size, so
        /// width 200 and height 100 give axes of 120 and 60.
        /// </summary>
        void AddRegionMarker()
        {
            //更新Rect
            float fXt = RoiRect[0];
            float fYt = RoiRect[1];
            float fRt = RoiRect[2];
            float fWt = RoiRect[3];
            float fHt = RoiRect[4];

            axHSDisplay1.RemoveMarker(sRectMark);
            if (dvTool.IsUseEntireImage)
                return;

            //带有旋转参数的坐标轴
            axHSDisplay1.AddAxesMarker(sAxesMark, fXt, fYt, fWt * 0.6f, fHt * 0.6f, fRt, 90, IsCalibUnit);
            axHSDisplay1.set_AxesMarkerConstraints(sAxesMark, AxesConstraintsEdit);
            axHSDisplay1.set_MarkerAnchorStyle(sAxesMark, hsMarkerAnchorStyle.hsMarkerAnchorStyleResize);

            //局部坐标系
            axHSDisplay1.set_AxesMarkerLabel1(sAxesMark, "X");
            axHSDisplay1.set_AxesMarkerLabel2(sAxesMark, "Y");

            axHSDisplay1.set_MarkerGroup(sAxesMark, RegionMkGroup);

            fRoiX = fXt;
            fRoiY = fYt;
            fRoiH = fHt;
            fRoiW = fWt;
            fRoiR = fRt;

            //检测区域标记
            axHSDisplay1.AddRectangleMarker(sRectMark, fXt, fYt, fWt, fHt, IsCalibUnit);
            axHSDisplay1.set_RectangleMarkerRotation(sRectMark, fRt);
            axHSDisplay1.set_RectangleMarkerConstraints(sRectMark, RectConstraintsEdit);
            axHSDisplay1.set_MarkerAnchorStyle(sRectMark, hsMarkerAnchorStyle.hsMarkerAnchorStyleResize);
            axHSDisplay1.set_MarkerLineStyle(sRectMark, hsMarkerLineStyle.hsMarkerLineStyleSolid);
            axHSDisplay1.set_MarkerAnchorColor(sRectMark, hsColor.hsColorMagenta);
            axHSDisplay1.set_MarkerGroup(sRectMark, RegionMkGroup);

        }

        /// <summary>
        /// Does nothing without an image. Otherwise it centers the region with no rotation, a
        /// quarter of the width and a fifth of the height: 1280×1024 gives center (640, 512) and
        /// size 320×204.8. It pushes the region to the tool before redrawing the markers.
        /// </summary>
        void UpdateToolRoiMarkForDefault()
        {
            if (dvTool.hsImage == null) 
                return;


            float fWi = dvTool.hsImage.Width;
            float fHi = dvTool.hsImage.Height;

            RoiRect[0] = fWi / 2;
            RoiRect[1] = fHi / 2;
            RoiRect[2] = 0;
            RoiRect[3] = fWi / 4;
            RoiRect[4] = fHi / 5;

            // In calibrated units the center is mapped to world coordinates and the sizes are
            // scaled by the average pixel size.
            if(IsCalibUnit)
            {
                dvTool.ImageToWorld(ref RoiRect[0], ref RoiRect[1]);
                RoiRect[3] *= dvTool.AveragePixelW;
                RoiRect[4] *= dvTool.AveragePixelH;
            }

            OnRegionRefresh();
            AddRegionMarker();
        }
        /// <summary>
        /// Whole-image mode removes both markers; otherwise AddRegionMarker redraws them from
        /// RoiRect.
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
                AddRegionMarker();
            }
        }
        
        /// <summary>
        /// ROI信息改变
        /// </summary>
        private void OnRegionRefresh()
        {
            dvTool.SetToolRoi(RoiRect);
            ucRectRoi1.Offset = dvTool.RoiOffset;
            this.Invoke(new MethodInvoker(ucRectRoi1.RefreshNumericUC));
        }

        /// <summary>
        /// The reverse path: an edited offset goes into RoiOffset at e.Idx, the tool recomputes its
        /// base, and the form takes PosTrsf and RoiTool from it before moving the markers.
        /// </summary>
        private void OnNumericValueChange(object sender, RefreshRoiValueChangedArgs e)
        {
            //偏移量改变
            dvTool.RoiOffset[e.Idx] = e.Value;
            dvTool.GetToolRoiBase();
            //PosTsrf 只有X,Y,R;同时也作为回退函数
            PosTrsf = dvTool.PosTrsf;
            RoiRect = dvTool.RoiTool;

            //更新ROI
            RoiChangeMarkersRefresh();
        }

        /// <summary>
        /// The input and parameter tabs (indices 0 and 1) allow marker editing; the results tab
        /// locks the markers.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            IsROICanEdit = tabControl1.SelectedIndex < 2;
            MarkersConstraintsChange();
        }

        /// <summary>
        /// Copies RoiRect into the marker pose fields and moves both markers to match.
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
        /// Does nothing when the rectangle is not defined, as in whole-image mode.
        /// </summary>
        private void UpdateRegionMarker()
        {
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
        /// Axis lengths follow the same 0.6 ratio used in AddRegionMarker, so both paths draw the
        /// same axes.
        /// </summary>
        private void UpdateRotationAxesMarker()
        {
            if (axHSDisplay1.get_IsMarkerDefined(sAxesMark))
            {
                axHSDisplay1.set_MarkerX(sAxesMark, fRoiX);
                axHSDisplay1.set_MarkerY(sAxesMark, fRoiY);

                axHSDisplay1.set_AxesMarkerLength1(sAxesMark, fRoiW * 0.6f);
                axHSDisplay1.set_AxesMarkerLength2(sAxesMark, fRoiH * 0.6f);
                axHSDisplay1.set_AxesMarkerRotation(sAxesMark, fRoiR);
            }
        }


        /// <summary>
        /// Must run before any marker or conversion code, since RoiRect and PosTrsf are unset until
        /// the tool's GetToolRoiBase result is read here. toolInst is handed to ucRectRoi1 before
        /// that call.
        /// </summary>
        public void InitializeDisplayRoi()
        {
            //偏移量
            ucRectRoi1.PtyX = dvTool.RoiPty;
            ucRectRoi1.Offset = dvTool.RoiOffset;
            //更新坐标 update NumericUC
            this.Invoke(new MethodInvoker(ucRectRoi1.RefreshNumericUC));
            //刷新基准坐标 update baseCoord
            ucRectRoi1.toolInst = dvTool.toolInst;
            //更新区域基准坐标
            dvTool.GetToolRoiBase();
            //更新方向
            PosTrsf = dvTool.PosTrsf;
            RoiRect = dvTool.RoiTool;
        }

        private void chkIsClosing_CheckedChanged(object sender, EventArgs e)
        {
            
        }

        //区域约束器设置
        public void MarkersConstraintsChange()
        {
            // Editable mode restores the constraints and resize anchors. Locked mode applies the
            // locked constraints, removes the rectangle's anchors and draws it dotted, so the user
            // can see it is frozen.
            if (IsROICanEdit)
            {
                //轴体标记
                if (axHSDisplay1.get_IsMarkerDefined(sAxesMark))
                {
                    axHSDisplay1.set_AxesMarkerConstraints(sAxesMark, AxesConstraintsEdit);
                    axHSDisplay1.set_MarkerLineStyle(sAxesMark, hsMarkerLineStyle.hsMarkerLineStyleSolid);
                }
                if (axHSDisplay1.get_IsMarkerDefined(sRectMark))
                {
                    axHSDisplay1.set_RectangleMarkerConstraints(sRectMark, RectConstraintsEdit);

                    axHSDisplay1.set_MarkerAnchorStyle(sRectMark, hsMarkerAnchorStyle.hsMarkerAnchorStyleResize);
                    axHSDisplay1.set_MarkerLineStyle(sRectMark, hsMarkerLineStyle.hsMarkerLineStyleSolid);
                }
            }
            else
            {
                if (axHSDisplay1.get_IsMarkerDefined(sAxesMark))
                {
                    axHSDisplay1.set_AxesMarkerConstraints(sAxesMark, AxesConstraintsLocked);
                    axHSDisplay1.set_MarkerLineStyle(sAxesMark, hsMarkerLineStyle.hsMarkerLineStyleSolid);
                }
                if (axHSDisplay1.get_IsMarkerDefined(sRectMark))
                {
                    axHSDisplay1.set_RectangleMarkerConstraints(sRectMark, RectConstraintsLocked);
                    axHSDisplay1.set_MarkerAnchorStyle(sRectMark, hsMarkerAnchorStyle.hsMarkerAnchorStyleNone);
                    axHSDisplay1.set_MarkerLineStyle(sRectMark, hsMarkerLineStyle.hsMarkerLineStyleDots);
                }
            }
        }

        /// <summary>
        /// Moving the axes drags the rectangle's center and rotation along, but not its size. The
        /// center and angle go to the tool frame before RoiRect is updated.
        /// </summary>
        private void axHSDisplay1_AxesMarkerChange(object sender, AxHSDISPLAYLib._DHSDisplayEvents_AxesMarkerChangeEvent e)
        {
            //改变了坐标轴
            fRoiX = (float)e.x;
            fRoiY = (float)e.y;
          
            fRoiR = (float)e.rotation;

            axHSDisplay1.set_MarkerX(sRectMark, fRoiX);
            axHSDisplay1.set_MarkerY(sRectMark, fRoiY);

            axHSDisplay1.set_RectangleMarkerRotation(sRectMark, fRoiR);

            //从像素坐标转换到世界坐标后发送给基类
            float fXt = fRoiX;
            float fYt = fRoiY;
            float fRt = fRoiR;
            PointMarkToToolPosition(ref fXt, ref fYt, ref fRt);

            RoiRect[0] = fXt;
            RoiRect[1] = fYt;
          
            RoiRect[2] = fRt;
            //转换范围
            if (RoiRect[2] > 180.0f)
                RoiRect[2] -= 360.0f;
            if (RoiRect[2] < -180.0f)
                RoiRect[2] += 360.0f;

            OnRegionRefresh();

            axHSDisplay1.RefreshChangedMarker();

        }
        /// <summary>
        /// The chosen color is stored on the tool at once and shown on the button; cancelling
        /// changes nothing.
        /// </summary>
        private void btnColorOK_Click(object sender, EventArgs e)
        {
            //检测结果颜色选择
            if (dlgColor.ShowDialog(this) == DialogResult.OK)
            { dvTool.eColor = dlgColor.Color; btnColorOK.BackColor = dlgColor.Color;
            }
        }


        /// <summary>
        /// Text and rectangle marks are mutually exclusive: ticking one disables the other
        /// checkbox.
        /// </summary>
        private void chkIsShowMark_CheckedChanged(object sender, EventArgs e)
        {
            chkIsShowCircle.Enabled = !chkIsShowTxt.Checked;
        }

        private void chkIsShowCircle_CheckedChanged(object sender, EventArgs e)
        {
            chkIsShowTxt.Enabled = !chkIsShowCircle.Checked;
        }

        private void axHSDisplay1_DblClick(object sender, EventArgs e)
        {
            axHSDisplay1.Zoom = -1;
            axHSDisplay1.RefreshDisplay();

        }

        /// <summary>
        /// The fRoi fields take the event values for any marker. RoiRect changes only when the
        /// rectangle itself moved. Width and height are stored unconverted, while the center and
        /// angle go through PointMarkToToolPosition; the axes marker then follows.
        /// </summary>
        private void axHSDisplay1_RectangleMarkerChange(object sender, AxHSDISPLAYLib._DHSDisplayEvents_RectangleMarkerChangeEvent e)
        {
            //改变了标记矩形
            string sName = e.name;
            fRoiW = (float)e.width;
            fRoiH = (float)e.height;
            fRoiX = (float)e.x;
            fRoiY = (float)e.y;
            fRoiR = (float)e.rotation;

            float fXt = fRoiX;
            float fYt = fRoiY;
            float fRt = fRoiR;

            if (sName == sRectMark)
            {
                PointMarkToToolPosition(ref fXt, ref fYt, ref fRt);

                RoiRect[4] = fRoiH;
                RoiRect[3] = fRoiW;

                RoiRect[0] = fXt;
                RoiRect[1] = fYt;

                RoiRect[2] = fRt;
                //转换范围
                if (RoiRect[2] > 180.0f)
                    RoiRect[2] -= 360.0f;
                if (RoiRect[2] < -180.0f)
                    RoiRect[2] += 360.0f;

                OnRegionRefresh();

                UpdateRotationAxesMarker();

            }

            axHSDisplay1.RefreshChangedMarker();              
        }
        /// <summary>
        /// ROI标记中心点由图像坐标系转换到世界坐标系
        /// </summary>
        /// <param name="fXt"></param>
        /// <param name="fYt"></param>
        private void PointMarkToToolPosition(ref float fXt, ref float fYt, ref float fRt)
        {
            // Converts the point with the PosTrsf X, Y and angle values, then makes the angle
            // relative by subtracting PosTrsf[2]: a marker rotation of 30 with PosTrsf[2] = 10
            // gives 20.
            float dRstWorldX = 0;
            float dRstWorldY = 0;

            DvTsBase.CoordinateImgToWorld(fXt, fYt,
                PosTrsf[0], PosTrsf[1], PosTrsf[2],
                ref dRstWorldX, ref dRstWorldY);

            fXt = (float)dRstWorldX;
            fYt = (float)dRstWorldY;
            fRt = fRt - PosTrsf[2];
        }





        #region HDisplay

        /// <summary>
        /// 更新视图
        /// </summary>
        public void UpdateViewData(int val)
        {
            // Code 32 from hDisplay1 shows its exceptionText in a message box; any other code is
            // ignored.
            if (val == 32)
                MessageBox.Show("Problem occured while reading file! \n" + hDisplay1.exceptionText, "Matching assistant", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        /// <summary>
        /// Rebuilds the HALCON display list: the result image first, then InRoi in blue and OutRoi
        /// in red, each added only when non-null and initialized.
        /// </summary>
        private void ShowHDisplay()
        {
            hDisplay1.ClearList();

            hDisplay1.ChangeGraphicSettings("LineStyle", new HTuple());

            hDisplay1.AddIconicVar(dvTool.hoRstImg);

            if (dvTool.InRoi != null && dvTool.InRoi.IsInitialized())
            {
                hDisplay1.ChangeGraphicSettings("Color", "blue");
                hDisplay1.ChangeGraphicSettings("LineWidth", 2);
                hDisplay1.ChangeGraphicSettings("DrawMode", "margin");
                hDisplay1.AddIconicVar(dvTool.InRoi);
            }
            if (dvTool.OutRoi != null && dvTool.OutRoi.IsInitialized())
            {
                hDisplay1.ChangeGraphicSettings("Color", "red");
                hDisplay1.ChangeGraphicSettings("LineWidth", 2);
                hDisplay1.AddIconicVar(dvTool.OutRoi);
            }
            
            hDisplay1.RefreshDisplay();
        }

        #endregion

        #region 窗体设计器生成的代码

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components, then lets the base Form release the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. axHSDisplay1 and hDisplay1 share location (355, 5), and the OK,
        /// execute, tab, checkbox and display events are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmDefectII));
            this.label1 = new Label();
            this.tbxEspTime = new TextBox();
            this.btnReadCode = new Button();
            this.btnOK = new Button();
            this.tabControl1 = new TabControl();
            this.tpgInput = new TabPage();
            this.groupBox1 = new GroupBox();
            this.btnRoiDefault = new Button();
            this.ucRectRoi1 = new ucRectRoi();
            this.groupBox10 = new GroupBox();
            this.uCbxInImageSelection = new ComboBox();
            this.label8 = new Label();
            this.chkUseEntireImage = new CheckBox();
            this.tpgStandardVar = new TabPage();
            this.groupBox2 = new GroupBox();
            this.label16 = new Label();
            this.label15 = new Label();
            this.nmcMaxRgn = new NumericUpDown();
            this.nmcMinRgn = new NumericUpDown();
            this.label9 = new Label();
            this.nmcMin = new NumericUpDown();
            this.nmcMax = new NumericUpDown();
            this.label6 = new Label();
            this.tbxDilationSize = new TextBox();
            this.label4 = new Label();
            this.cbxRgnType = new ComboBox();
            this.tbxThresholdRgn = new TextBox();
            this.label2 = new Label();
            this.chkIsInvert1 = new CheckBox();
            this.gpxBarcodeVar = new GroupBox();
            this.nmcMinRound = new NumericUpDown();
            this.nmcMaxRound = new NumericUpDown();
            this.tbxTolerCount = new TextBox();
            this.label13 = new Label();
            this.label3 = new Label();
            this.cbxRstType = new ComboBox();
            this.tbxNumber = new TextBox();
            this.label12 = new Label();
            this.tbxThresholdRst = new TextBox();
            this.label11 = new Label();
            this.label5 = new Label();
            this.nmcRadiusLmtDn = new NumericUpDown();
            this.nmcRadiusLmtUp = new NumericUpDown();
            this.label10 = new Label();
            this.label7 = new Label();
            this.nmcOpenningCirle = new NumericUpDown();
            this.tpgResultAnalyze = new TabPage();
            this.chkIsShowRoi = new CheckBox();
            this.tbxMarkSize = new TextBox();
            this.chkIsShowCircle = new CheckBox();
            this.chkIsStateInverse = new CheckBox();
            this.chkIsShowTxt = new CheckBox();
            this.btnColorOK = new Button();
            this.label14 = new Label();
            this.lvwCodeResult = new ListView();
            this.chkIsShowRstImg = new CheckBox();
            this.lblResult = new Label();
            this.axHSDisplay1 = new AxHSDISPLAYLib.AxHSDisplay();
            this.dlgColor = new ColorDialog();
            this.hDisplay1 = new HDisplay();
            this.tabControl1.SuspendLayout();
            this.tpgInput.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.tpgStandardVar.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((ISupportInitialize)(this.nmcMaxRgn)).BeginInit();
            ((ISupportInitialize)(this.nmcMinRgn)).BeginInit();
            ((ISupportInitialize)(this.nmcMin)).BeginInit();
            ((ISupportInitialize)(this.nmcMax)).BeginInit();
            this.gpxBarcodeVar.SuspendLayout();
            ((ISupportInitialize)(this.nmcMinRound)).BeginInit();
            ((ISupportInitialize)(this.nmcMaxRound)).BeginInit();
            ((ISupportInitialize)(this.nmcRadiusLmtDn)).BeginInit();
            ((ISupportInitialize)(this.nmcRadiusLmtUp)).BeginInit();
            ((ISupportInitialize)(this.nmcOpenningCirle)).BeginInit();
            this.tpgResultAnalyze.SuspendLayout();
            ((ISupportInitialize)(this.axHSDisplay1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(8, 478);
            this.label1.Name = "label1";
            this.label1.Size = new Size(53, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "执行时间";
            // 
            // tbxEspTime
            // 
            this.tbxEspTime.Location = new Point(67, 474);
            this.tbxEspTime.Name = "tbxEspTime";
            this.tbxEspTime.ReadOnly = true;
            this.tbxEspTime.Size = new Size(101, 21);
            this.tbxEspTime.TabIndex = 3;
            // 
            // btnReadCode
            // 
            this.btnReadCode.Location = new Point(267, 468);
            this.btnReadCode.Name = "btnReadCode";
            this.btnReadCode.Size = new Size(75, 32);
            this.btnReadCode.TabIndex = 0;
            this.btnReadCode.Text = "执行";
            this.btnReadCode.UseVisualStyleBackColor = true;
            this.btnReadCode.Click += new EventHandler(this.btnExecute_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(361, 468);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 32);
            this.btnOK.TabIndex = 13;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Appearance = TabAppearance.FlatButtons;
            this.tabControl1.Controls.Add(this.tpgInput);
            this.tabControl1.Controls.Add(this.tpgStandardVar);
            this.tabControl1.Controls.Add(this.tpgResultAnalyze);
            this.tabControl1.Location = new Point(3, 8);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(352, 454);
            this.tabControl1.TabIndex = 15;
            this.tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tpgInput
            // 
            this.tpgInput.BorderStyle = BorderStyle.FixedSingle;
            this.tpgInput.Controls.Add(this.groupBox1);
            this.tpgInput.Controls.Add(this.groupBox10);
            this.tpgInput.Controls.Add(this.chkUseEntireImage);
            this.tpgInput.Location = new Point(4, 25);
            this.tpgInput.Name = "tpgInput";
            this.tpgInput.Padding = new Padding(3);
            this.tpgInput.Size = new Size(344, 425);
            this.tpgInput.TabIndex = 2;
            this.tpgInput.Text = "输入";
            this.tpgInput.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnRoiDefault);
            this.groupBox1.Controls.Add(this.ucRectRoi1);
            this.groupBox1.Location = new Point(2, 200);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(336, 217);
            this.groupBox1.TabIndex = 32;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "检测区域";
            // 
            // btnRoiDefault
            // 
            this.btnRoiDefault.Location = new Point(255, 171);
            this.btnRoiDefault.Name = "btnRoiDefault";
            this.btnRoiDefault.Size = new Size(75, 32);
            this.btnRoiDefault.TabIndex = 32;
            this.btnRoiDefault.Text = "默认";
            this.btnRoiDefault.UseVisualStyleBackColor = true;
            this.btnRoiDefault.Click += new EventHandler(this.btnRoiDefault_Click);
            // 
            // ucRectRoi1
            // 
            this.ucRectRoi1.IsUseCalib = false;
            this.ucRectRoi1.Location = new Point(6, 20);
            this.ucRectRoi1.Name = "ucRectRoi1";
            this.ucRectRoi1.Size = new Size(325, 145);
            this.ucRectRoi1.SltIdx = 0;
            this.ucRectRoi1.TabIndex = 31;
            this.ucRectRoi1.toolInst = null;
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.uCbxInImageSelection);
            this.groupBox10.Controls.Add(this.label8);
            this.groupBox10.Location = new Point(2, 6);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new Size(336, 70);
            this.groupBox10.TabIndex = 30;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "图像设置";
            // 
            // uCbxInImageSelection
            // 
            this.uCbxInImageSelection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.uCbxInImageSelection.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.uCbxInImageSelection.FormattingEnabled = true;
            this.uCbxInImageSelection.Location = new Point(80, 23);
            this.uCbxInImageSelection.Name = "uCbxInImageSelection";
            this.uCbxInImageSelection.Size = new Size(177, 25);
            this.uCbxInImageSelection.TabIndex = 3;
            this.uCbxInImageSelection.SelectedIndexChanged += new EventHandler(this.uCbxInImageSelection_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(25, 34);
            this.label8.Name = "label8";
            this.label8.Size = new Size(53, 12);
            this.label8.TabIndex = 1;
            this.label8.Text = "输入图像";
            // 
            // chkUseEntireImage
            // 
            this.chkUseEntireImage.AutoSize = true;
            this.chkUseEntireImage.Location = new Point(29, 103);
            this.chkUseEntireImage.Name = "chkUseEntireImage";
            this.chkUseEntireImage.Size = new Size(72, 16);
            this.chkUseEntireImage.TabIndex = 0;
            this.chkUseEntireImage.Text = "全图搜索";
            this.chkUseEntireImage.UseVisualStyleBackColor = true;
            this.chkUseEntireImage.CheckedChanged += new EventHandler(this.chkIsOrigion_CheckedChanged);
            // 
            // tpgStandardVar
            // 
            this.tpgStandardVar.BorderStyle = BorderStyle.FixedSingle;
            this.tpgStandardVar.Controls.Add(this.groupBox2);
            this.tpgStandardVar.Controls.Add(this.gpxBarcodeVar);
            this.tpgStandardVar.Location = new Point(4, 25);
            this.tpgStandardVar.Name = "tpgStandardVar";
            this.tpgStandardVar.Padding = new Padding(3);
            this.tpgStandardVar.Size = new Size(344, 425);
            this.tpgStandardVar.TabIndex = 4;
            this.tpgStandardVar.Text = "参数设定";
            this.tpgStandardVar.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label16);
            this.groupBox2.Controls.Add(this.label15);
            this.groupBox2.Controls.Add(this.nmcMaxRgn);
            this.groupBox2.Controls.Add(this.nmcMinRgn);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.nmcMin);
            this.groupBox2.Controls.Add(this.nmcMax);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.tbxDilationSize);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.cbxRgnType);
            this.groupBox2.Controls.Add(this.tbxThresholdRgn);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.chkIsInvert1);
            this.groupBox2.Location = new Point(2, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(338, 161);
            this.groupBox2.TabIndex = 15;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "区域提取参数";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new Point(252, 81);
            this.label16.Name = "label16";
            this.label16.Size = new Size(29, 12);
            this.label16.TabIndex = 13;
            this.label16.Text = "上限";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new Point(131, 81);
            this.label15.Name = "label15";
            this.label15.Size = new Size(29, 12);
            this.label15.TabIndex = 13;
            this.label15.Text = "下限";
            // 
            // nmcMaxRgn
            // 
            this.nmcMaxRgn.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            this.nmcMaxRgn.Location = new Point(228, 127);
            this.nmcMaxRgn.Maximum = new decimal(new int[] { 99990000, 0, 0, 0 });
            this.nmcMaxRgn.Name = "nmcMaxRgn";
            this.nmcMaxRgn.Size = new Size(82, 21);
            this.nmcMaxRgn.TabIndex = 16;
            this.nmcMaxRgn.Value = new decimal(new int[] { 20000, 0, 0, 0 });
            // 
            // nmcMinRgn
            // 
            this.nmcMinRgn.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            this.nmcMinRgn.Location = new Point(105, 127);
            this.nmcMinRgn.Maximum = new decimal(new int[] { 99990000, 0, 0, 0 });
            this.nmcMinRgn.Name = "nmcMinRgn";
            this.nmcMinRgn.Size = new Size(82, 21);
            this.nmcMinRgn.TabIndex = 16;
            this.nmcMinRgn.Value = new decimal(new int[] { 20, 0, 0, 0 });
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(20, 131);
            this.label9.Name = "label9";
            this.label9.Size = new Size(77, 12);
            this.label9.TabIndex = 15;
            this.label9.Text = "提取面积限制";
            // 
            // nmcMin
            // 
            this.nmcMin.DecimalPlaces = 3;
            this.nmcMin.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.nmcMin.Location = new Point(105, 96);
            this.nmcMin.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nmcMin.Name = "nmcMin";
            this.nmcMin.Size = new Size(82, 21);
            this.nmcMin.TabIndex = 14;
            // 
            // nmcMax
            // 
            this.nmcMax.DecimalPlaces = 3;
            this.nmcMax.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.nmcMax.Location = new Point(228, 96);
            this.nmcMax.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nmcMax.Name = "nmcMax";
            this.nmcMax.Size = new Size(82, 21);
            this.nmcMax.TabIndex = 14;
            this.nmcMax.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(44, 100);
            this.label6.Name = "label6";
            this.label6.Size = new Size(53, 12);
            this.label6.TabIndex = 13;
            this.label6.Text = "圆度限制";
            // 
            // tbxDilationSize
            // 
            this.tbxDilationSize.Location = new Point(202, 18);
            this.tbxDilationSize.Name = "tbxDilationSize";
            this.tbxDilationSize.Size = new Size(101, 21);
            this.tbxDilationSize.TabIndex = 11;
            this.tbxDilationSize.Visible = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(20, 57);
            this.label4.Name = "label4";
            this.label4.Size = new Size(77, 12);
            this.label4.TabIndex = 5;
            this.label4.Text = "提取检测区域";
            // 
            // cbxRgnType
            // 
            this.cbxRgnType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxRgnType.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.cbxRgnType.FormattingEnabled = true;
            this.cbxRgnType.Items.AddRange(new object[] {
            "黑色区域",
            "白色区域"});
            this.cbxRgnType.Location = new Point(102, 51);
            this.cbxRgnType.Name = "cbxRgnType";
            this.cbxRgnType.Size = new Size(85, 25);
            this.cbxRgnType.TabIndex = 5;
            // 
            // tbxThresholdRgn
            // 
            this.tbxThresholdRgn.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.tbxThresholdRgn.Location = new Point(228, 52);
            this.tbxThresholdRgn.Name = "tbxThresholdRgn";
            this.tbxThresholdRgn.Size = new Size(82, 23);
            this.tbxThresholdRgn.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(199, 57);
            this.label2.Name = "label2";
            this.label2.Size = new Size(29, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "阈值";
            // 
            // chkIsInvert1
            // 
            this.chkIsInvert1.AutoSize = true;
            this.chkIsInvert1.Location = new Point(105, 20);
            this.chkIsInvert1.Name = "chkIsInvert1";
            this.chkIsInvert1.Size = new Size(96, 16);
            this.chkIsInvert1.TabIndex = 0;
            this.chkIsInvert1.Text = "图像灰度翻转";
            this.chkIsInvert1.UseVisualStyleBackColor = true;
            // 
            // gpxBarcodeVar
            // 
            this.gpxBarcodeVar.Controls.Add(this.nmcMinRound);
            this.gpxBarcodeVar.Controls.Add(this.nmcMaxRound);
            this.gpxBarcodeVar.Controls.Add(this.tbxTolerCount);
            this.gpxBarcodeVar.Controls.Add(this.label13);
            this.gpxBarcodeVar.Controls.Add(this.label3);
            this.gpxBarcodeVar.Controls.Add(this.cbxRstType);
            this.gpxBarcodeVar.Controls.Add(this.tbxNumber);
            this.gpxBarcodeVar.Controls.Add(this.label12);
            this.gpxBarcodeVar.Controls.Add(this.tbxThresholdRst);
            this.gpxBarcodeVar.Controls.Add(this.label11);
            this.gpxBarcodeVar.Controls.Add(this.label5);
            this.gpxBarcodeVar.Controls.Add(this.nmcRadiusLmtDn);
            this.gpxBarcodeVar.Controls.Add(this.nmcRadiusLmtUp);
            this.gpxBarcodeVar.Controls.Add(this.label10);
            this.gpxBarcodeVar.Controls.Add(this.label7);
            this.gpxBarcodeVar.Controls.Add(this.nmcOpenningCirle);
            this.gpxBarcodeVar.Location = new Point(2, 173);
            this.gpxBarcodeVar.Name = "gpxBarcodeVar";
            this.gpxBarcodeVar.Size = new Size(338, 245);
            this.gpxBarcodeVar.TabIndex = 14;
            this.gpxBarcodeVar.TabStop = false;
            this.gpxBarcodeVar.Text = "缺陷分析参数";
            // 
            // nmcMinRound
            // 
            this.nmcMinRound.DecimalPlaces = 3;
            this.nmcMinRound.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.nmcMinRound.Location = new Point(105, 100);
            this.nmcMinRound.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nmcMinRound.Name = "nmcMinRound";
            this.nmcMinRound.Size = new Size(82, 21);
            this.nmcMinRound.TabIndex = 15;
            // 
            // nmcMaxRound
            // 
            this.nmcMaxRound.DecimalPlaces = 3;
            this.nmcMaxRound.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.nmcMaxRound.Location = new Point(228, 99);
            this.nmcMaxRound.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nmcMaxRound.Name = "nmcMaxRound";
            this.nmcMaxRound.Size = new Size(82, 21);
            this.nmcMaxRound.TabIndex = 16;
            this.nmcMaxRound.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // tbxTolerCount
            // 
            this.tbxTolerCount.Location = new Point(102, 204);
            this.tbxTolerCount.Name = "tbxTolerCount";
            this.tbxTolerCount.Size = new Size(85, 21);
            this.tbxTolerCount.TabIndex = 12;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new Point(43, 208);
            this.label13.Name = "label13";
            this.label13.Size = new Size(53, 12);
            this.label13.TabIndex = 11;
            this.label13.Text = "容许个数";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(197, 33);
            this.label3.Name = "label3";
            this.label3.Size = new Size(29, 12);
            this.label3.TabIndex = 10;
            this.label3.Text = "阈值";
            // 
            // cbxRstType
            // 
            this.cbxRstType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxRstType.FormattingEnabled = true;
            this.cbxRstType.Items.AddRange(new object[] {
            "暗斑",
            "亮斑"});
            this.cbxRstType.Location = new Point(102, 30);
            this.cbxRstType.Name = "cbxRstType";
            this.cbxRstType.Size = new Size(85, 20);
            this.cbxRstType.TabIndex = 9;
            // 
            // tbxNumber
            // 
            this.tbxNumber.Location = new Point(102, 167);
            this.tbxNumber.Name = "tbxNumber";
            this.tbxNumber.Size = new Size(85, 21);
            this.tbxNumber.TabIndex = 8;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new Point(43, 170);
            this.label12.Name = "label12";
            this.label12.Size = new Size(53, 12);
            this.label12.TabIndex = 7;
            this.label12.Text = "检测个数";
            // 
            // tbxThresholdRst
            // 
            this.tbxThresholdRst.Location = new Point(228, 29);
            this.tbxThresholdRst.Name = "tbxThresholdRst";
            this.tbxThresholdRst.Size = new Size(82, 21);
            this.tbxThresholdRst.TabIndex = 6;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new Point(31, 34);
            this.label11.Name = "label11";
            this.label11.Size = new Size(65, 12);
            this.label11.TabIndex = 4;
            this.label11.Text = "结果二值化";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(43, 66);
            this.label5.Name = "label5";
            this.label5.Size = new Size(53, 12);
            this.label5.TabIndex = 2;
            this.label5.Text = "区域圆化";
            this.label5.Visible = false;
            // 
            // nmcRadiusLmtDn
            // 
            this.nmcRadiusLmtDn.DecimalPlaces = 2;
            this.nmcRadiusLmtDn.Location = new Point(103, 127);
            this.nmcRadiusLmtDn.Maximum = new decimal(new int[] { 99900000, 0, 0, 0 });
            this.nmcRadiusLmtDn.Name = "nmcRadiusLmtDn";
            this.nmcRadiusLmtDn.Size = new Size(84, 21);
            this.nmcRadiusLmtDn.TabIndex = 1;
            this.nmcRadiusLmtDn.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // nmcRadiusLmtUp
            // 
            this.nmcRadiusLmtUp.DecimalPlaces = 2;
            this.nmcRadiusLmtUp.Location = new Point(228, 126);
            this.nmcRadiusLmtUp.Maximum = new decimal(new int[] { 99900000, 0, 0, 0 });
            this.nmcRadiusLmtUp.Name = "nmcRadiusLmtUp";
            this.nmcRadiusLmtUp.Size = new Size(82, 21);
            this.nmcRadiusLmtUp.TabIndex = 1;
            this.nmcRadiusLmtUp.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(44, 102);
            this.label10.Name = "label10";
            this.label10.Size = new Size(53, 12);
            this.label10.TabIndex = 0;
            this.label10.Text = "圆度限制";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(44, 131);
            this.label7.Name = "label7";
            this.label7.Size = new Size(53, 12);
            this.label7.TabIndex = 0;
            this.label7.Text = "面积限制";
            // 
            // nmcOpenningCirle
            // 
            this.nmcOpenningCirle.DecimalPlaces = 2;
            this.nmcOpenningCirle.Location = new Point(104, 64);
            this.nmcOpenningCirle.Minimum = new decimal(new int[] { 5, 0, 0, 65536 });
            this.nmcOpenningCirle.Name = "nmcOpenningCirle";
            this.nmcOpenningCirle.Size = new Size(83, 21);
            this.nmcOpenningCirle.TabIndex = 3;
            this.nmcOpenningCirle.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nmcOpenningCirle.Visible = false;
            // 
            // tpgResultAnalyze
            // 
            this.tpgResultAnalyze.BorderStyle = BorderStyle.FixedSingle;
            this.tpgResultAnalyze.Controls.Add(this.chkIsShowRoi);
            this.tpgResultAnalyze.Controls.Add(this.tbxMarkSize);
            this.tpgResultAnalyze.Controls.Add(this.chkIsShowCircle);
            this.tpgResultAnalyze.Controls.Add(this.chkIsStateInverse);
            this.tpgResultAnalyze.Controls.Add(this.chkIsShowTxt);
            this.tpgResultAnalyze.Controls.Add(this.btnColorOK);
            this.tpgResultAnalyze.Controls.Add(this.label14);
            this.tpgResultAnalyze.Controls.Add(this.lvwCodeResult);
            this.tpgResultAnalyze.Location = new Point(4, 25);
            this.tpgResultAnalyze.Name = "tpgResultAnalyze";
            this.tpgResultAnalyze.Padding = new Padding(3);
            this.tpgResultAnalyze.Size = new Size(344, 425);
            this.tpgResultAnalyze.TabIndex = 3;
            this.tpgResultAnalyze.Text = "计算结果";
            this.tpgResultAnalyze.UseVisualStyleBackColor = true;
            // 
            // chkIsShowRoi
            // 
            this.chkIsShowRoi.AutoSize = true;
            this.chkIsShowRoi.Location = new Point(180, 335);
            this.chkIsShowRoi.Name = "chkIsShowRoi";
            this.chkIsShowRoi.Size = new Size(114, 16);
            this.chkIsShowRoi.TabIndex = 34;
            this.chkIsShowRoi.Text = "判定值NG显示ROI";
            this.chkIsShowRoi.UseVisualStyleBackColor = true;
            // 
            // tbxMarkSize
            // 
            this.tbxMarkSize.Location = new Point(282, 355);
            this.tbxMarkSize.Name = "tbxMarkSize";
            this.tbxMarkSize.Size = new Size(39, 21);
            this.tbxMarkSize.TabIndex = 33;
            // 
            // chkIsShowCircle
            // 
            this.chkIsShowCircle.AutoSize = true;
            this.chkIsShowCircle.Location = new Point(180, 357);
            this.chkIsShowCircle.Name = "chkIsShowCircle";
            this.chkIsShowCircle.Size = new Size(96, 16);
            this.chkIsShowCircle.TabIndex = 32;
            this.chkIsShowCircle.Text = "显示矩形标记";
            this.chkIsShowCircle.UseVisualStyleBackColor = true;
            this.chkIsShowCircle.CheckedChanged += new EventHandler(this.chkIsShowCircle_CheckedChanged);
            // 
            // chkIsStateInverse
            // 
            this.chkIsStateInverse.AutoSize = true;
            this.chkIsStateInverse.Location = new Point(59, 335);
            this.chkIsStateInverse.Name = "chkIsStateInverse";
            this.chkIsStateInverse.Size = new Size(84, 16);
            this.chkIsStateInverse.TabIndex = 31;
            this.chkIsStateInverse.Text = "判定值取反";
            this.chkIsStateInverse.UseVisualStyleBackColor = true;
            // 
            // chkIsShowTxt
            // 
            this.chkIsShowTxt.AutoSize = true;
            this.chkIsShowTxt.Location = new Point(59, 357);
            this.chkIsShowTxt.Name = "chkIsShowTxt";
            this.chkIsShowTxt.Size = new Size(72, 16);
            this.chkIsShowTxt.TabIndex = 30;
            this.chkIsShowTxt.Text = "显示标记";
            this.chkIsShowTxt.UseVisualStyleBackColor = true;
            this.chkIsShowTxt.CheckedChanged += new EventHandler(this.chkIsShowMark_CheckedChanged);
            // 
            // btnColorOK
            // 
            this.btnColorOK.BackColor = Color.LimeGreen;
            this.btnColorOK.FlatStyle = FlatStyle.Flat;
            this.btnColorOK.Location = new Point(59, 386);
            this.btnColorOK.Name = "btnColorOK";
            this.btnColorOK.Size = new Size(101, 23);
            this.btnColorOK.TabIndex = 29;
            this.btnColorOK.Text = "…";
            this.btnColorOK.UseVisualStyleBackColor = false;
            this.btnColorOK.Click += new EventHandler(this.btnColorOK_Click);
            // 
            // label14
            // 
            this.label14.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.label14.AutoSize = true;
            this.label14.Location = new Point(19, 391);
            this.label14.Name = "label14";
            this.label14.Size = new Size(29, 12);
            this.label14.TabIndex = 28;
            this.label14.Text = "颜色";
            // 
            // lvwCodeResult
            // 
            this.lvwCodeResult.BackColor = SystemColors.Window;
            this.lvwCodeResult.GridLines = true;
            this.lvwCodeResult.Location = new Point(-1, -1);
            this.lvwCodeResult.Name = "lvwCodeResult";
            this.lvwCodeResult.Size = new Size(344, 290);
            this.lvwCodeResult.TabIndex = 23;
            this.lvwCodeResult.UseCompatibleStateImageBehavior = false;
            this.lvwCodeResult.View = View.Details;
            // 
            // chkIsShowRstImg
            // 
            this.chkIsShowRstImg.AutoSize = true;
            this.chkIsShowRstImg.Location = new Point(177, 476);
            this.chkIsShowRstImg.Name = "chkIsShowRstImg";
            this.chkIsShowRstImg.Size = new Size(84, 16);
            this.chkIsShowRstImg.TabIndex = 35;
            this.chkIsShowRstImg.Text = "处理后图像";
            this.chkIsShowRstImg.UseVisualStyleBackColor = true;
            this.chkIsShowRstImg.CheckedChanged += new EventHandler(this.chkIsShowRstImg_CheckedChanged);
            // 
            // lblResult
            // 
            this.lblResult.AutoSize = true;
            this.lblResult.Location = new Point(470, 480);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new Size(11, 12);
            this.lblResult.TabIndex = 37;
            this.lblResult.Text = " ";
            // 
            // axHSDisplay1
            // 
            this.axHSDisplay1.Enabled = true;
            this.axHSDisplay1.Location = new Point(355, 5);
            this.axHSDisplay1.Name = "axHSDisplay1";
            this.axHSDisplay1.OcxState = ((AxHost.State)(resources.GetObject("axHSDisplay1.OcxState")));
            this.axHSDisplay1.Size = new Size(187, 453);
            this.axHSDisplay1.TabIndex = 14;
            this.axHSDisplay1.RectangleMarkerChange += new AxHSDISPLAYLib._DHSDisplayEvents_RectangleMarkerChangeEventHandler(this.axHSDisplay1_RectangleMarkerChange);
            this.axHSDisplay1.AxesMarkerChange += new AxHSDISPLAYLib._DHSDisplayEvents_AxesMarkerChangeEventHandler(this.axHSDisplay1_AxesMarkerChange);
            this.axHSDisplay1.DblClick += new EventHandler(this.axHSDisplay1_DblClick);
            // 
            // hDisplay1
            // 
            this.hDisplay1.BackColor = Color.Silver;
            this.hDisplay1.BorderStyle = BorderStyle.FixedSingle;
            this.hDisplay1.Index = 0;
            this.hDisplay1.IsCreated = false;
            this.hDisplay1.IsCrossLine = false;
            this.hDisplay1.IsMoveEnable = true;
            this.hDisplay1.IsShowRoi = false;
            this.hDisplay1.IsShowStatus = true;
            this.hDisplay1.IsShowTitle = false;
            this.hDisplay1.IsZoomEnable = true;
            this.hDisplay1.Location = new Point(355, 5);
            this.hDisplay1.Name = "hDisplay1";
            this.hDisplay1.Size = new Size(525, 453);
            this.hDisplay1.TabIndex = 38;
            this.hDisplay1.Title = "相机";
            // 
            // FrmDefectII
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(884, 512);
            this.ControlBox = false;
            this.Controls.Add(this.lblResult);
            this.Controls.Add(this.tbxEspTime);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkIsShowRstImg);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnReadCode);
            this.Controls.Add(this.axHSDisplay1);
            this.Controls.Add(this.hDisplay1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "FrmDefectII";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "缺陷分析II";
            this.FormClosing += new FormClosingEventHandler(this.FrmReadCode_FormClosing);
            this.Load += new EventHandler(this.FrmReadCode_Load);
            this.tabControl1.ResumeLayout(false);
            this.tpgInput.ResumeLayout(false);
            this.tpgInput.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            this.tpgStandardVar.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((ISupportInitialize)(this.nmcMaxRgn)).EndInit();
            ((ISupportInitialize)(this.nmcMinRgn)).EndInit();
            ((ISupportInitialize)(this.nmcMin)).EndInit();
            ((ISupportInitialize)(this.nmcMax)).EndInit();
            this.gpxBarcodeVar.ResumeLayout(false);
            this.gpxBarcodeVar.PerformLayout();
            ((ISupportInitialize)(this.nmcMinRound)).EndInit();
            ((ISupportInitialize)(this.nmcMaxRound)).EndInit();
            ((ISupportInitialize)(this.nmcRadiusLmtDn)).EndInit();
            ((ISupportInitialize)(this.nmcRadiusLmtUp)).EndInit();
            ((ISupportInitialize)(this.nmcOpenningCirle)).EndInit();
            this.tpgResultAnalyze.ResumeLayout(false);
            this.tpgResultAnalyze.PerformLayout();
            ((ISupportInitialize)(this.axHSDisplay1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
