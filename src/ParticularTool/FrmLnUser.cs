/*
 * A settings dialog for a DvDatumLine tool. It loads the tool's current values into the controls,
 * and each control handler writes its change straight back into the same tool object. The test
 * button runs Execute and draws the result markers on the ActiveX display. The two radio-button
 * pairs reach the tool only when Test or OK is pressed. The offset and length boxes write only
 * while they have focus, and the quote controls write through their change events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BelnoTor.ToolBase;
using BelnoTor.ToolAuxiliary;

namespace BelnoTor.ParticularTool
{
    public partial class FrmLnUser : Form
    {
        /// <summary>
        /// The tool being edited; changes are written into it directly as they happen, with no copy
        /// kept for undo.
        /// </summary>
        private DvDatumLine dvTool;

        public FrmLnUser(DvDatumLine _tool)
        {
            InitializeComponent();
            this.Icon = BelnoTor.ParticularTool.Properties.Resources.vd;
            dvTool = _tool;
        }

        #region————视图更新事件----

        private void FrmFigure_Load(object sender, EventArgs e)
        {
            // Order matters here: controls are filled from the tool before ShowHDisplay draws its
            // current result markers.
            this.Text = dvTool.FormText;
            InitializeGui();
            ShowHDisplay();
        }

        #endregion————视图更新事件----

        #region Gui的初始化
        /// <summary>
        /// GUI的初始化
        /// </summary>
        private void InitializeDisplay()
        {
            // Slot 0 of the display takes the tool's input image and view names; call this again
            // whenever the input image changes.
            axHSDisplay1.set_ImageName(0, dvTool.InputImage);
            axHSDisplay1.set_ImageViewName(0, dvTool.InputView);
            axHSDisplay1.RefreshDisplay();
        }

        /// <summary>
        /// Each quote control gets the tool instance and its stored text before its change handler
        /// is attached.
        /// </summary>
        private void InitializeGui()
        {
            dvTool.InitializeInImageList(uCbxInImageSelection);

            uQuoteLine.eType = uQuoteMs.MsType.Line;
            uQuoteLine.toolInst = dvTool.toolInst;
            uQuoteLine.RefreshText(dvTool.PtyLine.ToString());
            uQuoteLine.RefreshQuoteValueNotify += UQuoteLine_RefreshQuoteValueNotify;

            uQuoteAngle.yQuote =  QuoteType.Result;
            uQuoteAngle.toolInst = dvTool.toolInst;
            uQuoteAngle.RefreshText(dvTool.PtyAngle);
            uQuoteAngle.RefreshQuoteValueNotify += OnRefreshQuoteAngleNotify;

            uQuoteDevia.yQuote = QuoteType.Result;
            uQuoteDevia.toolInst = dvTool.toolInst;
            uQuoteDevia.RefreshText(dvTool.PtyDevia);
            uQuoteDevia.RefreshQuoteValueNotify += OnRefreshQuoteDeviaNotify;

            uQuotePnt1.yQuote = QuoteType.Point;
            uQuotePnt1.toolInst = dvTool.toolInst;
            uQuotePnt1.RefreshText(dvTool.PtyPnt1);
            uQuotePnt1.RefreshQuoteValueNotify += OnRefreshQuotePnt1Notify;

            uQuotePnt2.yQuote = QuoteType.Point; 
            uQuotePnt2.toolInst = dvTool.toolInst;
            uQuotePnt2.RefreshText(dvTool.PtyPnt2);
            uQuotePnt2.RefreshQuoteValueNotify += OnRefreshQuotePnt2Notify;

            // IsByLine false checks the reference-value option. Setting these fires the
            // CheckedChanged handlers, which enable only the matching quote control.
            radByQValue.Checked = dvTool.IsByLine?false:true;
            rdoByLine.Checked = !radByQValue.Checked;
            // Convert.ToInt32 maps false to 0 (point plus angle) and true to 1 (start plus end
            // point). The selection change then sets group visibility through
            // cbxLineType_SelectedIndexChanged.
            cbxLineType.SelectedIndex = Convert.ToInt32(dvTool.IsByTwoPnt);

            // radioButton1 is the ratio option, so IsToEdge false checks it.
            radioButton1.Checked = dvTool.IsToEdge == false;
            radToEdge.Checked = !radioButton1.Checked;
            tbxLenRate.Text = dvTool.LenRate.ToString();
            tbxOffset.Text = dvTool.Offset.ToString();
            btnColorOK.BackColor =dvTool.eColor;
        }

        private void UQuoteLine_RefreshQuoteValueNotify(object sender, RefreshQuoteValueChangeArgs e)
        {
            dvTool.PtyLine = e.Pty;
        }

        /// <summary>
        /// These handlers store the chosen property on the tool and echo its Value into the
        /// read-only box beside the control.
        /// </summary>
        private void OnRefreshQuoteAngleNotify(object sender, RefreshQuoteValueChangeArgs e)
        {
            dvTool.PtyAngle = e.Pty;
            tbxAngle.Text = dvTool.PtyAngle.Value.ToString();
        }
        private void OnRefreshQuoteDeviaNotify(object sender, RefreshQuoteValueChangeArgs e)
        {
            dvTool.PtyDevia = e.Pty;
            tbxDevia.Text = dvTool.PtyDevia.Value.ToString();
        }
        private void OnRefreshQuotePnt1Notify(object sender, RefreshQuoteValueChangeArgs e)
        {
            dvTool.PtyPnt1 = e.Pty;
            tbxPnt1.Text = dvTool.PtyPnt1.Value.ToString();
        }
        private void OnRefreshQuotePnt2Notify(object sender, RefreshQuoteValueChangeArgs e)
        {
            dvTool.PtyPnt2 = e.Pty;
            tbxPnt2.Text = dvTool.PtyPnt2.Value.ToString();
        }

        #endregion


        #region 按钮事件

        private void btnOK_Click(object sender, EventArgs e)
        {
            dvTool.IsToEdge = radToEdge.Checked;
            dvTool.IsByLine = rdoByLine.Checked;
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            // The radio-button choices reach the tool here, right before Execute runs, and on OK.
            dvTool.IsToEdge = radToEdge.Checked;
            dvTool.IsByLine = rdoByLine.Checked;
            dvTool.Execute();
            // For example, an EspTime of 12.345 shows as "<ShowText> |12.35ms".
            lblRst.Text = dvTool.ShowText + " |" + dvTool.EspTime.ToString("f2") + "ms";
            ShowHDisplay();
        }

        private void ShowHDisplay()
        {
            // Result markers are drawn through the display's dispatch pointer, and RefreshDisplay
            // makes them visible.
            dvTool.AddRstMarkers(axHSDisplay1.GetDispatchPointer(true));
            axHSDisplay1.RefreshDisplay();
        }

        private void cbxLineType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 1 hides the angle group, shows the end-point group and titles point 1 "起点".
            // Index 0 does the reverse and titles it "过点". The two groups share nearly the same
            // position, so only one of them shows at a time.
            dvTool.IsByTwoPnt = cbxLineType.SelectedIndex == 1;
            gbxAngle.Visible = cbxLineType.SelectedIndex == 0;
            gbxPoint2.Visible = cbxLineType.SelectedIndex == 1;
            gbxPoint1.Text = gbxAngle.Visible ? "过点" : "起点";
        }

        private void uCbxInImageSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The tool takes the new image name and refreshes its input first, so
            // InitializeDisplay then reads the updated names.
            dvTool.SetToolInImage(uCbxInImageSelection.SelectedItem.ToString());
            dvTool.RefreshToolInImage();
            InitializeDisplay();
        }

        private void rdoByLine_CheckedChanged(object sender, EventArgs e)
        {
            uQuoteLine.Enabled = rdoByLine.Checked;
        }

        private void radByQValue_CheckedChanged(object sender, EventArgs e)
        {
            uQuoteAngle.Enabled = radByQValue.Checked;
        }

        private void tbxOffset_TextChanged(object sender, EventArgs e)
        {
            float value;
            // The Focused check skips the Text assignment made in InitializeGui, so only typing
            // writes back. Text that does not parse, such as "" or "-", is ignored and the tool
            // keeps its last value.
            if(tbxOffset.Focused && float.TryParse(tbxOffset.Text, out value))
                dvTool.Offset  = value;
        }

        private void tbxLenRate_TextChanged(object sender, EventArgs e)
        {
            float value;
            if (tbxLenRate.Focused && float.TryParse(tbxLenRate.Text, out value))
                dvTool.LenRate = value;
        }

        private void btnColorOK_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves both the tool color and the button color unchanged.
            if (dlgColor.ShowDialog(this) == DialogResult.OK)
            {
                dvTool.eColor = dlgColor.Color;
                btnColorOK.BackColor = dlgColor.Color;
            }
        }


        #endregion
    }
}
