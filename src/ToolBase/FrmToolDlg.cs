using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AxHSDISPLAYLib;
using HalconDotNet;
using HSCLASSLIBRARYLib;
using HSDISPLAYLib;

namespace BelnoTor.ToolBase
{
    /// <summary>
    /// The plain property dialog of a tool: groups with one control per setting (read from and written back
    /// to the tool's field or property of that name), the input image choice, the ROI (numeric control and
    /// a rectangle marker on the display), a display with the input image and the tool's markers, Test and OK.
    /// </summary>
    public class FrmToolDlg : Form
    {
        private const string RoiMark = "DlgRoi";
        private const short RoiGroup = 31;
        protected readonly DvMkBase Tool;
        protected readonly FlowLayoutPanel Settings = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        protected readonly AxHSDisplay Display = new AxHSDisplay { Dock = DockStyle.Fill };
        private readonly Label lblResult = new Label { AutoSize = true, MaximumSize = new Size(900, 0) };
        private ucRectRoi roiControl;
        /// <summary>The DetectionNumber the tool's per-instance result slots were made for.</summary>
        private int slots;

        public FrmToolDlg(DvMkBase tool)
        {
            Tool = tool;
            Size = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
            TableLayoutPanel split = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            split.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 380));
            split.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            split.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            split.Controls.Add(Settings, 0, 0);
            split.Controls.Add(Display, 1, 0);
            Button btnTest = new Button { Text = "测试", AutoSize = true };
            Button btnOk = new Button { Text = "确定", AutoSize = true, DialogResult = DialogResult.OK };
            FlowLayoutPanel bottom = Row(btnTest, btnOk, lblResult);
            bottom.Dock = DockStyle.Bottom;
            Controls.Add(split);
            Controls.Add(bottom);
            AcceptButton = btnOk;
            btnTest.Click += (s, e) => RunTool();
            Display.RectangleMarkerChange += OnRoiMarkerChange;
            Load += (s, e) => { Text = Tool.FormText; ShowInputImage(); };
            slots = tool.DetectionNumber;
            FormClosed += (s, e) => MatchSlots();
        }

        /// <summary>The input image choice: the images the other tools publish.</summary>
        protected void AddInput()
        {
            ComboBox cbx = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
            Tool.InitializeInImageList(cbx);
            cbx.SelectedIndexChanged += (s, e) =>
            {
                Tool.SetToolInImage(cbx.SelectedItem.ToString());
                ShowInputImage();
            };
            Settings.Controls.Add(Group("输入图像", cbx));
        }

        /// <summary>A group with one control per named field or property of the tool, given as pairs of member name and caption.</summary>
        protected void AddGroup(string title, params string[] members)
        {
            FlowLayoutPanel rows = Row();
            rows.FlowDirection = FlowDirection.TopDown;
            for (int i = 0; i < members.Length; i += 2) { rows.Controls.Add(SettingRow(members[i], members[i + 1])); }
            Settings.Controls.Add(Group(title, rows));
        }

        /// <summary>A button in the settings running act, with a label beside it for its messages.</summary>
        protected Label AddButton(string text, Action act)
        {
            Button btn = new Button { Text = text, AutoSize = true };
            Label lbl = new Label { AutoSize = true, MaximumSize = new Size(300, 0) };
            btn.Click += (s, e) => { lbl.Text = string.Empty; act(); };
            Settings.Controls.Add(Row(btn, lbl));
            return lbl;
        }

        /// <summary>The ROI of a DvHsBase tool: its numeric control and an editable rectangle on the display.</summary>
        protected void AddRoi()
        {
            DvHsBase hs = (DvHsBase)Tool;
            roiControl = new ucRectRoi { Size = new Size(320, 30 * hs.RoiLength), PtyX = hs.RoiPty, Offset = hs.RoiOffset, toolInst = hs.toolInst };
            roiControl.RefreshNumericUC();
            roiControl.RefreshRoiValueChangedNotify += (s, e) =>
            {
                hs.RoiOffset[e.Idx] = e.Value;
                ShowRoi();
            };
            Settings.Controls.Add(Group("检测区域", roiControl));
        }

        /// <summary>Draws the ROI on the display: a rectangle, or an arc for a ring.</summary>
        protected virtual void ShowRoi()
        {
            DvHsBase hs = Tool as DvHsBase;
            if (hs == null || roiControl == null) { return; }
            hs.GetToolRoiBase();
            Display.RemoveMarker(RoiMark);
            if (hs.RoiEY == RoiType.Ring)
            {
                Display.AddCircularArcMarker(RoiMark, hs.RoiTool[0], hs.RoiTool[1], hs.RoiTool[3], hs.RoiTool[5], hs.RoiTool[2], hs.RoiTool[4]);
            }
            else
            {
                Display.AddRectangleMarker(RoiMark, hs.RoiTool[0], hs.RoiTool[1], hs.RoiTool[3], hs.RoiTool[4]);
                Display.set_RectangleMarkerRotation(RoiMark, hs.RoiTool[2]);
                Display.set_MarkerAnchorStyle(RoiMark, hsMarkerAnchorStyle.hsMarkerAnchorStyleResize);
            }
            Display.set_MarkerColor(RoiMark, hsColor.hsColorMagenta);
            Display.set_MarkerGroup(RoiMark, RoiGroup);
        }

        private void OnRoiMarkerChange(object sender, _DHSDisplayEvents_RectangleMarkerChangeEvent e)
        {
            DvHsBase hs = Tool as DvHsBase;
            if (hs == null || e.name != RoiMark) { return; }
            float x = 0, y = 0;
            DvTsBase.CoordinateImgToWorld(e.x, e.y, hs.PosTrsf[0], hs.PosTrsf[1], hs.PosTrsf[2], ref x, ref y);
            float[] roi = (float[])hs.RoiOffset.Clone();
            roi[0] = x; roi[1] = y; roi[2] = e.rotation - hs.PosTrsf[2]; roi[3] += e.width - hs.RoiTool[3]; roi[4] += e.height - hs.RoiTool[4];
            hs.SetToolRoi(roi);
            roiControl.RefreshNumericUC();
        }

        /// <summary>Shows the tool's input image with its ROI.</summary>
        protected void ShowInputImage()
        {
            Tool.RefreshInImage();
            if (Tool.InImageKey != null)
            {
                Display.set_ImageViewName(0, Tool.InImageKey.ViewName);
                Display.set_ImageName(0, Tool.InImageKey.ImageName);
            }
            Display.RefreshDisplay();
            ShowRoi();
        }

        /// <summary>Rebuilds the tool's result slots where DetectionNumber was changed.</summary>
        private void MatchSlots()
        {
            if (Tool.DetectionNumber == slots) { return; }
            slots = Tool.DetectionNumber;
            Tool.InitializeResultData();
        }

        /// <summary>Shows an image (a grey HALCON image, e.g. a preview) on the display through a HexSight image "Preview"; a run shows the input again.</summary>
        protected void ShowImage(HImage img)
        {
            string type;
            int w, h;
            IntPtr p = img.GetImagePointer1(out type, out w, out h);
            byte[] px = new byte[w * h];
            Marshal.Copy(p, px, 0, px.Length);
            HSImage hs = HSDisplay.Database.GetImage("Preview", "Preview") ?? HSDisplay.Database.AddImage("Preview", "Preview");
            hs.Create(0, w, h);
            hs.CopyFromSafeArray(px);
            Display.set_ImageViewName(0, "Preview");
            Display.set_ImageName(0, "Preview");
            Display.RefreshDisplay();
        }

        /// <summary>Runs the tool and shows its text, time and markers (those of the previous run cleared) on its input image.</summary>
        protected virtual void RunTool()
        {
            MatchSlots();
            Tool.Execute();
            lblResult.Text = Tool.ShowText + "  耗时: " + Tool.EspTime + " ms";
            Tool.IsRefreshMarker = true;
            Display.RemoveMarkerGroup((short)ePartInstMarkerGroup.Default);
            Tool.AddRstMarkers(Display);
            ShowInputImage();
        }

        /// <summary>A row of controls that takes the size of its contents.</summary>
        public static FlowLayoutPanel Row(params Control[] controls)
        {
            FlowLayoutPanel row = new FlowLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false };
            row.Controls.AddRange(controls);
            return row;
        }

        /// <summary>A titled group around one control.</summary>
        protected static GroupBox Group(string title, Control content)
        {
            GroupBox g = new GroupBox { Text = title, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, MinimumSize = new Size(330, 0) };
            content.Location = new Point(6, 18);
            g.Controls.Add(content);
            return g;
        }

        private Control SettingRow(string member, string caption)
        {
            Type t = Tool.GetType();
            PropertyInfo p = t.GetProperty(member);
            FieldInfo f = p == null ? t.GetField(member) : null;
            Type type = p != null ? p.PropertyType : f.FieldType;
            Func<object> get = () => p != null ? p.GetValue(Tool) : f.GetValue(Tool);
            Action<object> set = v => { if (p != null) { p.SetValue(Tool, v); } else { f.SetValue(Tool, v); } };
            Control c;
            if (type == typeof(bool))
            {
                CheckBox chk = new CheckBox { Text = caption, AutoSize = true, Checked = (bool)get() };
                chk.CheckedChanged += (s, e) => set(chk.Checked);
                return chk;
            }
            if (type.IsEnum)
            {
                ComboBox cbx = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 140 };
                cbx.Items.AddRange(Enum.GetNames(type));
                cbx.SelectedItem = get().ToString();
                cbx.SelectedIndexChanged += (s, e) => set(Enum.Parse(type, (string)cbx.SelectedItem));
                c = cbx;
            }
            else if (type == typeof(string))
            {
                TextBox tbx = new TextBox { Width = 180, Text = (string)get() };
                tbx.TextChanged += (s, e) => set(tbx.Text);
                c = tbx;
            }
            else if (type == typeof(Color))
            {
                Button btn = new Button { Width = 60, BackColor = (Color)get() };
                btn.Click += (s, e) =>
                {
                    using (ColorDialog dlg = new ColorDialog { Color = btn.BackColor })
                    {
                        if (dlg.ShowDialog() == DialogResult.OK) { btn.BackColor = dlg.Color; set(dlg.Color); }
                    }
                };
                c = btn;
            }
            else
            {
                bool whole = type == typeof(int) || type == typeof(short) || type == typeof(long) || type == typeof(byte);
                NumericUpDown nud = new NumericUpDown { Minimum = type == typeof(byte) ? 0 : -1000000000, Maximum = type == typeof(byte) ? 255 : 1000000000, DecimalPlaces = whole ? 0 : 3, Width = 100 };
                nud.Value = Convert.ToDecimal(get());
                nud.ValueChanged += (s, e) => set(Convert.ChangeType(nud.Value, type));
                c = nud;
            }
            return Row(new Label { Text = caption, Width = 140, TextAlign = ContentAlignment.MiddleLeft }, c);
        }
    }
}
