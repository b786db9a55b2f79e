/*
 * Shows HALCON images and overlay objects in an HWindowControl, with mouse-wheel zoom,
 * right-button panning, double-click reset, ROI editing and a status bar showing pixel position
 * and gray value. The visible image part is held in Row1, Col1, Row2 and Col2, together with
 * fWheelRate, the number of image pixels per window pixel. The mouse handlers change these values
 * and then call RefreshDisplay to redraw. AddIconicVar stores each object in HObjList with a
 * snapshot of the current graphic settings, and ShowObj replays that list, then draws the ROIs and
 * the optional cross line. Drawing errors go to NotifyIconObserver as codes, with the message left
 * in exceptionText.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using HalconDotNet;

namespace BelnoTor.HDisplayROI
{
    public partial class HDisplay : UserControl
    {
        HWindow hWindow;
        /// <summary>
        /// Last image passed to RefreshDisplay(HImage) or AddIconicVar. Its size sets the view, and
        /// it supplies the gray values for the status bar.
        /// </summary>
        HImage hoImage = null;
        public bool IsCreated { get; set; }
        public bool IsShowRoi { get; set; }
        public bool IsCrossLine { get; set; }

        /// <summary>
        /// 允许放大
        /// </summary>
        public bool IsZoomEnable { get; set; }
        public bool IsMoveEnable { get; set; }
        /// <summary>
        /// Set by a right single click on empty space. Cleared on mouse up or when the pointer
        /// leaves the image. Enables panning in the move handler.
        /// </summary>
        bool IsMoveImage { get; set; }
        /// <summary>
        /// Guards the wheel handler against re-entry. While it is true, the move handler returns at
        /// once, and the down and up handlers stop after updating their press flags.
        /// </summary>
        bool IsImageScaling { get; set; }

        /// <summary>
        /// Image size in pixels. Stays 0 until InitializeHDisplay or AddIconicVar sets it, and is
        /// the size the reset view shows.
        /// </summary>
        int iHeight = 0; //显示图像高度
        int iWidth = 0; //显示图像宽度

        double Row1; //窗口左上角Y坐标
        double Row2; //窗口右下角Y坐标
        double Col1; //窗口左上角X坐标
        double Col2; //窗口右下角X坐标
        /// <summary>
        /// A value of 1 means one image pixel per window pixel. Values above 1 show more of the
        /// image at a smaller size, and values below 1 magnify it.
        /// </summary>
        float fWheelRate; //窗口放大缩小量
        /// <summary>
        /// Window position of the last pan step, in the e.X and e.Y units of the mouse events.
        /// </summary>
        double dbStarX, dbStarY;
        /// <summary>
        /// Each wheel notch multiplies or divides fWheelRate by this factor.
        /// </summary>
        const float RateINC = 2f;
        const float MaxRate = 16;  //最大缩小倍数
        const float MinRate = 0.0001F;  //最大放大倍数

        bool IsMousePressed;

        /// <summary>
        /// Codes passed to NotifyIconObserver. ERR_READING_IMG comes from drawing failures and
        /// ERR_DEFINING_GC from the graphic context.
        /// </summary>
        public const int EVENT_UPDATE_IMAGE = 31;
        public const int ERR_READING_IMG = 32;
        public const int ERR_DEFINING_GC = 33;
        /// <summary>
        /// Upper bound on HObjList entries. AddIconicVar drops an entry once the count passes it.
        /// </summary>
        const int MaxNumObjList = 50;
        /// <summary>
        /// Called in ShowObj after the list is drawn and before the ROIs, so callers can draw extra
        /// output. Defaults to a no-op.
        /// </summary>
        public FuncDelegate addInfoDelegate;
        public IconicErrDelegate NotifyIconObserver;

        /// <summary>
        /// HObjectEntry items in drawing order. Index 0 holds the most recent image, because adding
        /// an image clears the list first.
        /// </summary>
        ArrayList HObjList;
        GraphicsContext mGC;
        ROIController roiManager;

        /// <summary>
        /// Message of the last error, set before NotifyIconObserver is called so observers can read
        /// it.
        /// </summary>
        public string exceptionText = "";

        /// <summary>
        /// Starts with a 640 by 480 image part at scale 1 and no-op delegates, so the delegate
        /// calls in ShowObj and in the error paths always have a target.
        /// </summary>
        public HDisplay()
        {
            InitializeComponent();

            hWindow = hWindowControl1.HalconWindow;
            Row1 = 0;
            Col1 = 0;
            Row2 = 480;
            Col2 = 640;
            fWheelRate = 1.0f;
            
            // The status bar is updated through this event, which the mouse-move handler raises.
            NewRefreshDataNotify += new EventHandler<RefreshDataEventArgs>(OnNewDataRefresh);
            hWindowControl1.HMouseUp += new HalconDotNet.HMouseEventHandler(hWindowControl1_HMouseUp);
            hWindowControl1.HMouseDown += new HalconDotNet.HMouseEventHandler(hWindowControl1_HMouseDown);
            hWindowControl1.HMouseMove += new HalconDotNet.HMouseEventHandler(hWindowControl1_HMouseMove);
            hWindowControl1.HMouseWheel += new HalconDotNet.HMouseEventHandler(hWindowControl1_HMouseWheel);


            addInfoDelegate = DummyV;
            NotifyIconObserver = this.Dummy;
            HObjList = new ArrayList(20);
            mGC = new GraphicsContext();
            mGC.GCNotification = this.ExceptionGC; 
        }

        private void HDisplay_SizeChanged(object sender, EventArgs e)
        {
            SizeChangedGUI();
        }

        /// <summary>
        /// Zooms around the pointer, keeping the image point under the cursor in place. Example
        /// with Col1 = 0, fWheelRate = 1 and e.X = 100: the point is column 100. A positive delta
        /// gives rate 2, so Col1 = 100 - 100 * 2 = -100 and Col2 = iWidth * 2 - 100.
        /// </summary>
        private void hWindowControl1_HMouseWheel(object sender, HalconDotNet.HMouseEventArgs e)
        {
            if (IsZoomEnable && !IsImageScaling)
            {
                IsImageScaling = true;
                double currMouseX = e.X * fWheelRate + Col1;
                double currMouseY = e.Y * fWheelRate + Row1;
                if (e.Delta > 0)
                {
                    fWheelRate *= RateINC;
                }
                else
                {
                    fWheelRate /= RateINC;
                }
                if (fWheelRate > MaxRate)
                {
                    fWheelRate = MaxRate;
                }
                if (fWheelRate < MinRate)
                {
                    fWheelRate = MinRate;
                }
                // When the pointer is off the image, or no valid image is loaded, the zoom centres
                // on the image middle instead, and that point is then placed under the cursor.
                if (IsInGrayvalRegion(currMouseX, currMouseY) == false)
                {
                    currMouseX = iWidth / 2;
                    currMouseY = iHeight / 2;
                }
                Col1 = currMouseX - e.X * fWheelRate;
                Row1 = currMouseY - e.Y * fWheelRate;
                // The part size comes from the image size times the rate, not from the window
                // size.
                Row2 = iHeight * fWheelRate + Row1;
                Col2 = iWidth * fWheelRate + Col1;

                RefreshDisplay();
                IsImageScaling = false;
            } 
        }

        /// <summary>
        /// Converts the pointer to image coordinates with the same formula as the wheel handler and
        /// updates the status bar. While a button is held, it either drags the active ROI or pans
        /// the image.
        /// </summary>
        void hWindowControl1_HMouseMove(object sender, HalconDotNet.HMouseEventArgs e)
        {
            if (this.IsImageScaling) return;
            double currMouseX = e.X * fWheelRate + Col1;
            double currMouseY = e.Y * fWheelRate + Row1;

            if (IsShowStatus) NewRefreshDataNotify?.Invoke(null, new RefreshDataEventArgs(currMouseX, currMouseY));

            // Nothing below runs unless a button went down in this control and has not yet come
            // up.
            if (IsMousePressed == false) return;

            // ROI dragging takes priority over panning whenever a ROI is active.
            if (this.roiManager != null 
                && this.roiManager.activeROIidx != -1 
                && IsShowRoi)
            {
                this.roiManager.MouseMoveAction(currMouseX, currMouseY);
            }
            else if (IsMoveEnable && IsMoveImage)
            {
                // The window-pixel movement is scaled to image pixels: at rate 2, a 3 pixel drag
                // shifts the part by 6.
                double motionX = (e.X - dbStarX) * fWheelRate;
                double motionY = (e.Y - dbStarY) * fWheelRate;

                // Moves of less than one whole image pixel on both axes are skipped and the start
                // point is kept, so slow drags accumulate until they reach a pixel. At rate 1, a
                // 0.4 pixel move truncates to 0 and does nothing.
                if ((int)motionX != 0 || (int)motionY != 0)
                {
                    MoveImage(motionX, motionY);
                    dbStarX = e.X;
                    dbStarY = e.Y;
                }
            }

        }

        /// <summary>
        /// Ends pressing and panning even during a zoom. Then tells the ROI controller's observer
        /// that the active ROI may have changed.
        /// </summary>
        void hWindowControl1_HMouseUp(object sender, HalconDotNet.HMouseEventArgs e)
        {
            this.IsMoveImage = false;
            this.IsMousePressed = false;
            if (this.IsImageScaling) return;
            if (this.roiManager != null && this.roiManager.activeROIidx != -1 && IsShowRoi)
            {
                this.roiManager.NotifyRCObserver.Invoke(EventROI.Update);
            }
        }

        /// <summary>
        /// A press first goes to the ROI controller for a hit test. Only a press that misses every
        /// ROI (index -1) can reset the view on a double click or start panning on a right click.
        /// </summary>
        void hWindowControl1_HMouseDown(object sender, HalconDotNet.HMouseEventArgs e)
        {
            this.IsMousePressed = true;
            if (this.IsImageScaling) return;
            int nROIIndex = -1;
            dbStarX = e.X;
            dbStarY = e.Y;

            double mouseX = e.X * fWheelRate + Col1;
            double mouseY = e.Y * fWheelRate + Row1;
            if (this.roiManager != null && IsShowRoi)
            {
                nROIIndex = this.roiManager.MouseDownAction(mouseX, mouseY);
            }
            if (nROIIndex == -1)
            {
                switch (e.Clicks)
                {
                    case 2:
                        //双击恢复
                        this.Invoke(new MethodInvoker(SizeChangedGUI));
                        ToAdjustDisplay();
                        break;
                    case 1:
                        if (e.Button == MouseButtons.Right)
                        {
                            IsMoveImage = true; //移动图片
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        public event EventHandler<LblDoubleClkEventArgs> LblDoubleClk;
        /// <summary>
        /// Raises LblDoubleClk with the title label as sender and this display's Index.
        /// </summary>
        private void lblName_DoubleClick(object sender, EventArgs e)
        {
            LblDoubleClk?.Invoke(lblName, new LblDoubleClkEventArgs(Index));
        }


        /// <summary>
        /// 移动图片
        /// </summary>
        /// <param name="motionX"></param>
        /// <param name="motionY"></param>
        private void MoveImage(double motionX, double motionY)
        {
            // Subtracting the motion moves the part opposite to the drag, so the image follows the
            // pointer.
            Row1 = Row1 - motionY;
            Row2 = Row2 - motionY;
            Col1 = Col1 - motionX;
            Col2 = Col2 - motionX;

            RefreshDisplay();
        }

        private bool TupleIsValid(HTuple hvValue)
        {
            return (hvValue.Length > 0);
        }
        private bool TupleIsEMPTY(HTuple hvValue)
        {
            return (hvValue.Type == HTupleType.EMPTY);
        }
        private bool HObjectIsValid(HObject hObj)
        {
            if (hObj == null) return false;
            return (hObj.IsInitialized());
        }
        /// <summary>
        /// Resets the part to cover the whole image. With no valid image, it falls back to 640 by
        /// 480 through GetImageSize.
        /// </summary>
        private void InitializeHDisplay()
        {
            Row1 = 0;
            Col1 = 0;
            GetImageSize(hoImage, out iWidth, out iHeight);
            Row2 = iHeight;
            Col2 = iWidth;
        }
        public string Title
        {
            get { return lblName.Text; }
            set { lblName.Text = value; }
        }
        public int Index { get; set; }
        public bool IsShowTitle
        {
            get { return lblName.Visible; }
            set { lblName.Visible = value; }
        }
        public bool IsShowStatus
        {
            // Hiding the status strip also stops the mouse-move handler from raising
            // NewRefreshDataNotify.
            get { return toolStrip1.Visible; }
            set { toolStrip1.Visible = value; }
        }
        public HWindow IWindow
        {
            get
            {
                return hWindowControl1.HalconWindow;
            }
        }

        /// <summary>
        ///  得到图像大小
        /// </summary>
        /// <param name="hImage"></param>
        /// <param name="lw"></param>
        /// <param name="lh"></param>
        private void GetImageSize(HObject hImage, out int lw, out int lh)
        {
            // Defaults used when the object is null, uninitialised, or returns no height.
            lw = 640;
            lh = 480;
            if (HObjectIsValid(hImage))
            {
                HTuple hvImgWidth, hvImgHeight;
                HOperatorSet.GetImageSize(hImage, out hvImgWidth, out hvImgHeight);
                if (TupleIsValid(hvImgHeight))
                {
                    lw = hvImgWidth.I;
                    lh = hvImgHeight.I;
                }
            }
        }

        /// <summary>
        /// The double bounds are truncated to int, so fractional offsets left by zooming are
        /// dropped when the part is set.
        /// </summary>
        private void HWindowSetPart()
        {
            hWindow.SetPart((int)Row1, (int)Col1, (int)Row2, (int)Col2);
        }

        /// <summary>
        /// 重建视图，还原到没有任何方法操作之前的位置
        /// </summary>
        public void ToAdjustDisplay()
        {
            // Restores the full image at scale 1. An exception is handed to NotifyIconObserver.
            try
            {
                // Uses the size from the last InitializeHDisplay or AddIconicVar. ShowObj then
                // redraws the list with the reset part.
                Row1 = 0;
                Col1 = 0;
                Row2 = iHeight;
                Col2 = iWidth;
                fWheelRate = 1.0f;
                HWindowSetPart();
                ShowObj();
            }
            catch (Exception ese)
            {
                ExceptionRead(ese.Message);
            }

        }
        /// <summary>
        /// 更新视图
        /// </summary>
        /// <param name="TmpImage"></param>
        public void RefreshDisplay(HImage TmpImage)
        {
            try
            {
                // The image is only stored here. ShowObj draws HObjList, so the image appears on
                // screen only if it was also added through AddIconicVar.
                hoImage = TmpImage;
                // The view is sized from the first valid image only, and later calls keep the
                // current zoom and pan. If the image is invalid, IsCreated stays false and the
                // part falls back to 640 by 480, so the next call tries again.
                if (!IsCreated)
                {
                    IsCreated = HObjectIsValid(TmpImage);
                    InitializeHDisplay();
                }
                HWindowSetPart();
                ShowObj();
            }
            catch (Exception ese)
            {
                ExceptionRead(ese.Message);
            }
        }
        public void RefreshDisplay()
        {
            try
            {
                HWindowSetPart();
                ShowObj();
            }
            catch (Exception ese)
            {
                ExceptionRead(ese.Message);
            }
        }
        /// <summary>
        /// Links both ways: the ROI controller is also given this display.
        /// </summary>
        public void UseROIController(ROIController rC)
        {
            this.roiManager = rC;
            rC.SetViewController(this);
        }
        private void Dummy(int val) { }
        private void DummyV() { }
        /// <summary>
        /// Receives graphic-context errors through mGC.GCNotification.
        /// </summary>
        private void ExceptionGC(string message)
        {
            this.exceptionText = message;
            this.NotifyIconObserver.Invoke(ERR_DEFINING_GC);
        }
        private void ExceptionRead(string message)
        {
            // Drawing stopped part way through ShowObj, so the buffered output is switched back on.
            HSystem.SetSystem("flush_graphic", "true");
            this.exceptionText = message;
            this.NotifyIconObserver.Invoke(ERR_READING_IMG);
        }

        /// <summary>
        /// An image clears the list and becomes entry 0. If its size differs from the current one,
        /// the control is refitted and the view reset. Every object, image or not, is stored with a
        /// copy of the current graphic settings, so later setting changes do not alter it.
        /// </summary>
        public void AddIconicVar(HObject obj)
        {
            if (obj == null) return;

            if (obj is HImage)
            {
                hoImage = (HImage)obj;
                double pcx, pcy;
                hoImage.GetDomain().AreaCenter(out pcx, out pcy);
                int ht, wd;
                hoImage.GetImageSize(out wd, out ht);
                ClearList();
                if (ht != iHeight || wd != iWidth)
                {
                    iHeight = ht;
                    iWidth = wd;

                    this.Invoke(new MethodInvoker(SizeChangedGUI));
                    ToAdjustDisplay();
                }
            }
            HObjectEntry entry = new HObjectEntry(obj, mGC.CopyContextList());
            HObjList.Add(entry);
            // Past 50 entries, the entry at index 1 is removed and index 0 is kept, which after an
            // image add is that image.
            if (HObjList.Count > MaxNumObjList) HObjList.RemoveAt(1);
        }
        public void ClearList()
        {
            HObjList.Clear();
        }
        public int GetListCount()
        {
            return HObjList.Count;
        }
        /// <summary>
        /// Draws with buffered output: flush_graphic is off while the window is cleared and all
        /// entries, the extra info, the ROIs and the cross line are drawn, then it is turned back
        /// on.
        /// </summary>
        private void ShowObj()
        {
            int num = HObjList.Count;
            HSystem.SetSystem("flush_graphic", "false");
            hWindow.ClearWindow();
            mGC.LastOfSettings.Clear();
            HObjectEntry entry;
            for (int i = 0; i < num; i++)
            {
                entry = (HObjectEntry)HObjList[i];
                // Each entry's saved settings are applied before it is drawn, so objects keep the
                // colour and style they were added with.
                mGC.ApplyContext(hWindow, entry.gContext);
                hWindow.DispObj(entry.HObj);
            }
            addInfoDelegate();
            if (roiManager != null && IsShowRoi)
            {
                roiManager.PaintsROI(hWindow);
            }
            if (IsCrossLine)
            {
                hWindow.SetColor("black");
                // The cross line passes through the image centre in image coordinates, so it moves
                // with zoom and pan.
                hWindow.DispLine(iHeight * 0.5, 0.0, iHeight * 0.5, iWidth);
                hWindow.DispLine(0.0, iWidth * 0.5, iHeight, iWidth * 0.5);
            }
            HSystem.SetSystem("flush_graphic", "true");
            hWindow.SetColor("black");
            // A one pixel circle at a point outside the image is a drawing call made with flushing
            // back on, which makes the buffered output appear.
            hWindow.DispCircle(-100.0, -100.0, 1);
        }

        /// <summary>
        /// Sets one attribute of the graphic context, which affects only objects added afterwards.
        /// Unknown modes are ignored, here and in the other two overloads.
        /// </summary>
        public void ChangeGraphicSettings(string mode, string val)
        {
            switch (mode)
            {
                case "Color":
                    mGC.SetColorAttribute(val);
                    break;
                case "DrawMode":
                    mGC.SetDrawModeAttribute(val);
                    break;
                case "Lut":
                    mGC.SetLutAttribute(val);
                    break;
                case "Paint":
                    mGC.SetPaintAttribute(val);
                    break;
                case "Shape":
                    mGC.SetShapeAttribute(val);
                    break;
                default:
                    return;
            }
        }
        public void ChangeGraphicSettings(string mode, int val)
        {
            switch (mode)
            {
                case "Colored":
                    mGC.SetColoredAttribute(val);
                    break;
                case "LineWidth":
                    mGC.SetLineWidthAttribute(val);
                    break;
                default:
                    break;
            }
        }
        public void ChangeGraphicSettings(string mode, HTuple val)
        {
            switch (mode)
            {
                case "LineStyle":
                    mGC.SetLineStyleAttribute(val);
                    break;
                default:
                    break;
            }
        }
        public void ClearGraphicContext()
        {
            mGC.GCClear();
        }
        /// <summary>
        /// Returns a copy of the context, the same kind of snapshot stored with each entry.
        /// </summary>
        public Hashtable GetGraphicContext()
        {
            return mGC.CopyContextList();
        }

        /// <summary>
        /// True only for a valid image and a point inside its bounds, with the upper edges
        /// excluded. In a 640 wide image, x = 639.5 is inside and 640 is outside.
        /// </summary>
        bool IsInGrayvalRegion(double eX, double eY)
        {
            if (HObjectIsValid(hoImage))
            {
                HTuple hvWidth, hvHeight;
                HOperatorSet.GetImageSize(hoImage, out hvWidth, out hvHeight);
                if (eY < 0) return false;
                if (eX < 0) return false;
                if (eX >= hvWidth) return false;
                if (eY >= hvHeight) return false;
                return true;
            }
            return false;
        }



        public event EventHandler<RefreshDataEventArgs> NewRefreshDataNotify;
        /// <summary>
        /// Shows the gray value at the point, one value per channel joined by commas, and X and Y
        /// to three decimals. Outside the image, it clears the labels and also cancels panning, so
        /// a drag stops once the pointer leaves the image.
        /// </summary>
        void OnNewDataRefresh(object sender, RefreshDataEventArgs e)
        {
            if (IsInGrayvalRegion(e.X, e.Y))
            {
                // GetGrayval takes the row and then the column, hence Y before X.
                HTuple hv_Pointer = this.hoImage.GetGrayval(e.Y, e.X);
                this.lblGrayValue.Text = String.Format("灰度值= {0}", String.Join(",", hv_Pointer.ToStringArray()));
                this.lblPixelX.Text = String.Format("X= {0:F3}", e.X);
                this.lblPixelY.Text = String.Format("Y= {0:F3}", e.Y);
            }
            else
            {
                this.IsMoveImage = false;
                OnInitializeStatusLabl();
            }
            
        }
        void OnInitializeStatusLabl()
        {
            this.lblGrayValue.Text = "灰度值= ";
            this.lblPixelX.Text = "X= ";
            this.lblPixelY.Text = "Y= ";
        }

        /// <summary>
        /// Fits the HALCON window inside panel1 with the image's aspect ratio, centred, and sets
        /// ImagePart to the whole image. Example: a 640 by 480 image (ratio 0.75) in a 443 wide
        /// control with a 378 high panel (ratio about 0.85) takes the width branch, giving a 443 by
        /// 332 window at Y = 23.
        /// </summary>
        private void SizeChangedGUI()
        {
            int hvWidth, hvHeight;
            GetImageSize(hoImage, out hvWidth, out hvHeight);

            // Hidden title and status rows get zero height, so the panel takes their space before
            // it is measured.
            this.tableLayoutPanel1.RowStyles[0].Height = IsShowTitle ? 16 : 0;
            this.tableLayoutPanel1.RowStyles[2].Height = IsShowStatus ? 22 : 0;
            int gap = 0;
            int hhh = panel1.Height; //当前窗口高度
            float rateOfImage = (float)hvHeight / (float)hvWidth; //图像高宽比
            float rateOfDis = (float)hhh / (float)this.Width; //当前窗口高宽比
            Point p = new Point();
            if (rateOfImage > rateOfDis)
            {
                //图像比当前显示窗口窄,以高度为基准
                hhh -= gap;
                // Integer arithmetic, with the multiplication done before the division.
                int w = hhh * hvWidth / hvHeight;
                p.X = (this.Width - w) / 2;
                p.Y = gap;
                this.hWindowControl1.WindowSize = new Size(w, hhh);
                this.hWindowControl1.Location = p;

            }
            else
            {
                //图像比当前显示窗口宽,以宽度为基准
                int w = this.Width;
                int h = this.Width * hvHeight / hvWidth;
                p.Y = gap + (hhh - h) / 2;
                this.hWindowControl1.WindowSize = new Size(w, h);
                this.hWindowControl1.Location = p;
            }
            this.hWindowControl1.ImagePart = new Rectangle(0, 0, hvWidth, hvHeight);
        }
    }

    /// <summary>
    /// Carries the Index of the display whose title was double-clicked.
    /// </summary>
    public class LblDoubleClkEventArgs : EventArgs
    {
        public LblDoubleClkEventArgs(int Index)
        {
            iNo = Index;
        }
        public int iNo { get; set; }
    }
    /// <summary>
    /// Image coordinates of the pointer, used for the status bar update.
    /// </summary>
    public class RefreshDataEventArgs: EventArgs
    {
        public RefreshDataEventArgs(double X,double Y)
        {
            this.X = X;
            this.Y = Y;
        }
        public double X { get; set; }
        public double Y { get; set; }
    }
}
