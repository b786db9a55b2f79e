/*
 * Builds the fit-circle dialog from the base class's settings groups plus a list of measuring
 * rectangles. Item 0 of the list is the base rectangle, whose values are RoiOffset; the other
 * items are MultRoi entries, by key. Selecting an item loads its stored values into the ucRectRoi
 * editor. Editor changes, drags on the display and the add and delete buttons all write to the
 * stored arrays, then ShowRects redraws every rectangle. ListRois rebuilds the list and keeps
 * RoiNum equal to MultRoi's count.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AxHSDISPLAYLib;
using HSDISPLAYLib;
using BelnoTor.ToolBase;

namespace BelnoTor.DvFitCircle
{
    /// <summary>
    /// 拟合圆属性窗口: edge settings, grey mode, display, and the measuring rectangles (the base one and those of
    /// MultRoi: centre X, Y, angle, half lengths as the tool measures them) to pick, add, remove, edit and drag.
    /// </summary>
    public class FrmFitCircle : FrmToolDlg
    {
        /// <summary>
        /// A marker's name is Mark followed by its list key; OnRectChange strips Mark off to find
        /// the rectangle again.
        /// </summary>
        private const string BaseRoi = "基准", Mark = "FitRoi";
        /// <summary>
        /// All rectangle markers share this group, so ShowRects can remove the previous set with
        /// one call.
        /// </summary>
        private const short RectGroup = 30;
        private readonly dvFitCircle dvTool;
        private readonly ListBox lstRoi = new ListBox { Width = 300, Height = 80 };
        private readonly ucRectRoi roiValues = new ucRectRoi { Size = new Size(320, 150) };

        public FrmFitCircle(dvFitCircle tool) : base(tool)
        {
            dvTool = tool;
            AddInput();
            AddGroup("边缘测量", "Threshold", "边缘阈值", "dbSigma", "平滑系数", "sPolarity", "边缘极性", "sSelect", "选择边缘");
            AddGroup("灰度化", "eGrayType", "灰度化方式");
            AddGroup("显示", "eColor", "显示拟合轮廓颜色", "IsShowTxt", "显示拟合圆的信息");
            Button btnAdd = new Button { Text = "添加矩形", AutoSize = true }, btnDel = new Button { Text = "删除矩形", AutoSize = true };
            FlowLayoutPanel pnl = Row(lstRoi, Row(btnAdd, btnDel), roiValues);
            pnl.FlowDirection = FlowDirection.TopDown;
            Settings.Controls.Add(Group("测量矩形", pnl));
            roiValues.toolInst = tool.toolInst;
            lstRoi.SelectedIndexChanged += (s, e) =>
            {
                // Index -1 (nothing selected) is treated as the base rectangle too.
                bool isBase = lstRoi.SelectedIndex <= 0;
                // Only the base rectangle is linked to RoiPty; added rectangles get no property
                // link.
                roiValues.PtyX = isBase ? dvTool.RoiPty : null;
                roiValues.Offset = Values(Selected);
                roiValues.RefreshNumericUC();
                ShowRects();
            };
            // The edited value is written at its index into the editor's Offset array, then every
            // rectangle is redrawn.
            roiValues.RefreshRoiValueChangedNotify += (s, e) => { roiValues.Offset[e.Idx] = e.Value; ShowRects(); };
            btnAdd.Click += (s, e) =>
            {
                // Picks the lowest free name. For example, with Roi1 and Roi3 present, the new
                // rectangle is Roi2.
                int i = 1;
                while (dvTool.MultRoi.ContainsKey("Roi" + i)) { i++; }
                // The new rectangle copies the selected one's values, with its first value raised
                // by 20. Clone gives it its own array.
                float[] v = (float[])Values(Selected).Clone();
                v[0] += 20;
                dvTool.MultRoi["Roi" + i] = v;
                ListRois("Roi" + i);
            };
            btnDel.Click += (s, e) =>
            {
                // The base rectangle at index 0 cannot be removed. After a removal the list is
                // rebuilt with the base rectangle selected.
                if (lstRoi.SelectedIndex > 0) { dvTool.MultRoi.Remove(Selected); ListRois(BaseRoi); }
            };
            Display.RectangleMarkerChange += OnRectChange;
            Load += (s, e) => ListRois(BaseRoi);
        }

        /// <summary>
        /// Index -1 and index 0 both map to the base rectangle's key.
        /// </summary>
        private string Selected { get { return lstRoi.SelectedIndex <= 0 ? BaseRoi : (string)lstRoi.SelectedItem; } }

        /// <summary>The stored values of a rectangle: the base offsets or the MultRoi entry.</summary>
        private float[] Values(string key) { return key == BaseRoi ? dvTool.RoiOffset : dvTool.MultRoi[key]; }

        /// <summary>A rectangle in image coordinates.</summary>
        private float[] ImageRect(string key) { return key == BaseRoi ? dvTool.RoiTool : dvTool.GenMultRoiBase(dvTool.MultRoi[key]); }

        private void ListRois(string select)
        {
            // Runs on every rebuild, so RoiNum always matches the number of MultRoi entries.
            dvTool.RoiNum = dvTool.MultRoi.Count;
            lstRoi.Items.Clear();
            lstRoi.Items.Add(BaseRoi);
            lstRoi.Items.AddRange(dvTool.MultRoi.Keys.ToArray());
            // After Clear the index is -1, so selecting an item changes the index and fires
            // SelectedIndexChanged, which loads the editor and redraws.
            lstRoi.SelectedItem = select;
        }

        /// <summary>Draws every measuring rectangle where the tool measures (phi counter-clockwise, half lengths); the picked one in magenta.</summary>
        private void ShowRects()
        {
            // Called before ImageRect reads RoiTool and GenMultRoiBase for each rectangle.
            dvTool.GetToolRoiBase();
            Display.RemoveMarkerGroup(RectGroup);
            foreach (string key in lstRoi.Items)
            {
                float[] r = ImageRect(key);
                string name = Mark + key;
                // Stored values are half lengths and the marker takes full sizes, so both are
                // doubled. For example, r[3] = 15 gives a marker 30 wide.
                Display.AddRectangleMarker(name, r[0], r[1], 2 * r[3], 2 * r[4]);
                Display.set_RectangleMarkerRotation(name, -r[2]);
                Display.set_MarkerAnchorStyle(name, hsMarkerAnchorStyle.hsMarkerAnchorStyleResize);
                Display.set_MarkerColor(name, key == Selected ? hsColor.hsColorMagenta : (hsColor)ColorTranslator.ToOle(Color.Orange));
                Display.set_MarkerGroup(name, RectGroup);
            }
        }

        /// <summary>A dragged rectangle: its new centre and half lengths written back to its stored values.</summary>
        private void OnRectChange(object sender, _DHSDisplayEvents_RectangleMarkerChangeEvent e)
        {
            // Changes to markers this dialog did not create are ignored.
            if (!e.name.StartsWith(Mark)) { return; }
            string key = e.name.Substring(Mark.Length);
            dvTool.GetToolRoiBase();
            float[] v = Values(key), r = ImageRect(key), p = dvTool.PosTrsf;
            // The dragged centre arrives in image coordinates and is converted back with the first
            // three PosTrsf values into the stored centre.
            DvTsBase.CoordinateImgToWorld(e.x, e.y, p[0], p[1], p[2], ref v[0], ref v[1]);
            // Half lengths are shifted by the change instead of being overwritten. For example,
            // with stored v[3] = 10, drawn r[3] = 12 and a new width of 30, v[3] becomes 10 + 15 -
            // 12 = 13.
            v[3] += e.width / 2 - r[3];
            v[4] += e.height / 2 - r[4];
            // The editor is refreshed only when the dragged rectangle is the one it shows.
            if (key == Selected) { roiValues.RefreshNumericUC(); }
        }
    }
}
