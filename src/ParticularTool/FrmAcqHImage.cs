/*
 * A plain Form whose controls are filled from the acquisition tool and write back to it on each
 * change. It covers the camera, the calibration entry, camera or file as the source, the inner
 * trigger and its interval. All values are filled in before any handler is attached, so setting
 * them does not write to the tool. The test button runs Execute once and shows the tool's text and
 * time.
 */
using System;
using System.Windows.Forms;
using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    /// <summary>
    /// 图像采集属性窗口: camera choice, calibration choice, camera/file switch, image import, trigger
    /// settings and a test run.
    /// </summary>
    public class FrmAcqHImage : Form
    {
        private readonly dvAcqHImage dvTool;
        private readonly ComboBox cbxCamera = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
        private readonly ComboBox cbxCalib = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
        private readonly RadioButton rdoCamera = new RadioButton { Text = "相机采集", AutoSize = true };
        private readonly RadioButton rdoFile = new RadioButton { Text = "图像文件", AutoSize = true };
        private readonly CheckBox chkInnerTrigger = new CheckBox { Text = "内部定时触发", AutoSize = true };
        /// <summary>
        /// The interval control accepts 10 to 60000 ms.
        /// </summary>
        private readonly NumericUpDown nudInterval = new NumericUpDown { Minimum = 10, Maximum = 60000, Width = 80 };
        private readonly Label lblResult = new Label { AutoSize = true };

        public FrmAcqHImage(dvAcqHImage tool)
        {
            dvTool = tool;
            // The title is taken from the tool's FormText when the form loads.
            Load += (s, e) => Text = dvTool.FormText;
            Width = 420;
            Height = 340;
            StartPosition = FormStartPosition.CenterScreen;

            Button btnImport = new Button { Text = "加载图像", AutoSize = true };
            Button btnTest = new Button { Text = "测试", AutoSize = true };
            Button btnOk = new Button { Text = "确定", AutoSize = true, DialogResult = DialogResult.OK };
            FlowLayoutPanel pnl = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
            pnl.Controls.AddRange(new Control[] {
                new Label { Text = "相机选择", AutoSize = true }, cbxCamera,
                new Label { Text = "标定数据", AutoSize = true }, cbxCalib,
                FrmToolDlg.Row(rdoCamera, rdoFile, btnImport), FrmToolDlg.Row(chkInnerTrigger, new Label { Text = "间隔(毫秒)", AutoSize = true }, nudInterval),
                FrmToolDlg.Row(btnTest, btnOk), lblResult });
            Controls.Add(pnl);
            AcceptButton = btnOk;

            dvTool.InitializeInCameraList(cbxCamera);
            dvTool.InitializeToolList(cbxCalib);
            // Index 0 means no calibration data, because the handler below writes an empty Context
            // for it. Index 0 is chosen when the tool selects nothing.
            if (cbxCalib.SelectedIndex < 0) { cbxCalib.SelectedIndex = 0; }
            rdoCamera.Checked = dvTool.IsCcdImage;
            rdoFile.Checked = !dvTool.IsCcdImage;
            chkInnerTrigger.Checked = dvTool.IsInnerTrigger;
            // The tool's interval is clamped into the control's range because NumericUpDown throws
            // outside Minimum and Maximum. For example, 5 shows as 10 and 90000 shows as 60000.
            nudInterval.Value = Math.Max(nudInterval.Minimum, Math.Min(nudInterval.Maximum, dvTool.TriInterval));

            // The item text is split at each '.' and the parts are passed to SetDeviceEvent.
            cbxCamera.SelectedIndexChanged += (s, e) => dvTool.SetDeviceEvent(cbxCamera.SelectedItem.ToString().Split('.'));
            cbxCalib.SelectedIndexChanged += (s, e) =>
            {
                dvTool.InQuote.Context = cbxCalib.SelectedIndex > 0 ? cbxCalib.SelectedItem.ToString() : string.Empty;
                dvTool.SetCalibData();
            };
            // rdoFile needs no handler. Both radio buttons share one row, so checking one unchecks
            // the other, and rdoCamera's change sets IsCcdImage for either choice.
            rdoCamera.CheckedChanged += (s, e) => dvTool.IsCcdImage = rdoCamera.Checked;
            chkInnerTrigger.CheckedChanged += (s, e) => dvTool.IsInnerTrigger = chkInnerTrigger.Checked;
            // A running inner trigger is started again with the new interval.
            nudInterval.ValueChanged += (s, e) => { dvTool.TriInterval = (int)nudInterval.Value; dvTool.IsInnerTrigger = dvTool.IsInnerTrigger; };
            btnImport.Click += (s, e) => dvTool.EmulateImportImage();
            btnTest.Click += (s, e) =>
            {
                dvTool.Execute();
                // The result label shows the tool's ShowText, then the time in ms on a second
                // line.
                lblResult.Text = dvTool.ShowText + "\r\n耗时: " + dvTool.EspTime + " ms";
            };
        }
    }
}
