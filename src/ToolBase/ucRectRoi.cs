/*
 * Shows a tool's ROI values as rows, each with its name, the result it follows and a numeric
 * editor for its offset, and raises RefreshRoiValueChangedNotify with the row index and new offset
 * when the user edits one. RefreshNumericUC has to be called after PtyX and Offset are set, since
 * it reads both to rebuild every row. The static SaveParameters and LoadParameters store a
 * reference and an offset per ROI value, with offsets in invariant culture so they read back the
 * same in any locale.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;

namespace BelnoTor.ToolBase
{
    /// <summary>
    /// Numeric ROI control: one row per ROI value with the result it follows (PtyX) and its offset, and the
    /// static Save/LoadParameters of a tool's RoiPty and RoiOffset.
    /// </summary>
    public class ucRectRoi : UserControl
    {
        private static readonly string[] RowNames = { "X", "Y", "角度", "宽/半径", "高/扫角", "环宽" };
        private readonly FlowLayoutPanel table = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        /// <summary>
        /// True only while RefreshNumericUC rebuilds the rows; the editors' handlers raise no event
        /// while it is set.
        /// </summary>
        private bool refreshing;

        public PropertyPath[] PtyX { get; set; }
        public float[] Offset { get; set; }
        public Dictionary<string, DvTsBase> toolInst { get; set; }
        /// <summary>Index of the row last edited.</summary>
        public int SltIdx { get; set; }
        /// <summary>The values are in calibrated units.</summary>
        public bool IsUseCalib { get; set; }

        public event EventHandler<RefreshRoiValueChangedArgs> RefreshRoiValueChangedNotify;

        public ucRectRoi()
        {
            Controls.Add(table);
        }

        /// <summary>Rebuilds the rows from PtyX and Offset.</summary>
        public void RefreshNumericUC()
        {
            refreshing = true;
            table.SuspendLayout();
            table.Controls.Clear();
            for (int i = 0; Offset != null && i < Offset.Length; i++)
            {
                // A per-row copy of i for the handler: a for loop shares one variable, so
                // capturing i itself would give every handler Offset.Length.
                int idx = i;
                // Each offset must lie within ±100000, or setting Value throws.
                NumericUpDown nud = new NumericUpDown { Minimum = -100000, Maximum = 100000, DecimalPlaces = 2, Width = 90, Value = (decimal)Offset[i] };
                nud.ValueChanged += (s, e) =>
                {
                    SltIdx = idx;
                    if (!refreshing && RefreshRoiValueChangedNotify != null)
                    {
                        RefreshRoiValueChangedNotify(this, new RefreshRoiValueChangedArgs(idx, (float)nud.Value));
                    }
                };
                // A row without a reference, or one past the end of PtyX, shows "-".
                string quote = PtyX != null && i < PtyX.Length && !PtyX[i].IsNull ? PtyX[i].Context : "-";
                FlowLayoutPanel row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = Padding.Empty };
                // Rows beyond the sixth all take the last name, 环宽.
                row.Controls.Add(new Label { Text = RowNames[Math.Min(i, RowNames.Length - 1)], Width = 60, TextAlign = ContentAlignment.MiddleLeft });
                row.Controls.Add(new Label { Text = quote, Width = 120, TextAlign = ContentAlignment.MiddleLeft });
                row.Controls.Add(nud);
                table.Controls.Add(row);
            }
            table.ResumeLayout();
            refreshing = false;
        }

        /// <summary>Writes one child element Roi0, Roi1, … per ROI value: its reference and its offset.</summary>
        public static void SaveParameters(XmlElement xEl, PropertyPath[] pty, float[] offset)
        {
            // offset must be at least as long as pty; a six-value ring writes Roi0 to Roi5.
            for (int i = 0; i < pty.Length; i++)
            {
                XmlElement el = xEl.OwnerDocument.CreateElement("Roi" + i);
                el.SetAttribute("TlName", pty[i].ToolName);
                el.SetAttribute("RstName", pty[i].ResultName);
                el.SetAttribute("InstTxt", pty[i].InstanceTxt);
                el.SetAttribute("Offset", offset[i].ToString(CultureInfo.InvariantCulture));
                xEl.AppendChild(el);
            }
        }

        /// <summary>Reads what SaveParameters wrote into the given arrays.</summary>
        public static void LoadParameters(XmlNode xNode, PropertyPath[] pty, float[] offset)
        {
            for (int i = 0; i < pty.Length; i++)
            {
                XmlElement el = xNode["Roi" + i];
                // A missing element leaves that slot's reference and offset as they were.
                if (el == null) { continue; }
                pty[i].ToolName = el.GetAttribute("TlName");
                pty[i].ResultName = el.GetAttribute("RstName");
                pty[i].InstanceTxt = el.GetAttribute("InstTxt");
                // An absent Offset attribute reads as an empty string, which makes float.Parse
                // throw.
                offset[i] = float.Parse(el.GetAttribute("Offset"), CultureInfo.InvariantCulture);
            }
        }
    }
}
