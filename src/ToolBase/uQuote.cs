using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BelnoTor.ToolBase
{
    /// <summary>
    /// Quote control: lists the results of the tools in toolInst that hold a value of the kind yQuote (Result and Float: numbers;
    /// Point: PointF2; Line: LineF2; Bool; String), one entry per slot for per-instance results, and hands the chosen reference back
    /// through RefreshQuoteValueNotify with its current value; a number typed in instead is handed back as a fixed value.
    /// </summary>
    public class uQuoteOne : UserControl
    {
        protected readonly ComboBox cbx = new ComboBox { Dock = DockStyle.Fill };

        public QuoteType yQuote { get; set; }
        public Dictionary<string, DvTsBase> toolInst { get; set; }

        public event EventHandler<RefreshQuoteValueChangeArgs> RefreshQuoteValueNotify;

        public uQuoteOne()
        {
            Controls.Add(cbx);
            cbx.SelectionChangeCommitted += (s, e) => Notify(new PropertyPath { Context = (string)cbx.SelectedItem });
            cbx.Leave += (s, e) =>
            {
                float v;
                if (cbx.SelectedIndex < 0 && float.TryParse(cbx.Text, out v)) { Notify(new PropertyPath { Value = v }); }
            };
        }

        /// <summary>Lists the matching results and shows the reference, or its fixed value where it names no tool.</summary>
        public void RefreshText(PropertyPath pty)
        {
            RefreshText(pty.IsNull ? Convert.ToString(pty.Value) : pty.Context);
        }

        /// <summary>Lists the matching results and shows the text.</summary>
        public void RefreshText(string text)
        {
            cbx.Items.Clear();
            foreach (DvTsBase t in toolInst == null ? new DvTsBase[0] : (IEnumerable<DvTsBase>)toolInst.Values)
            {
                if (t.ResultDataDict == null) { continue; }
                foreach (KeyValuePair<string, object> kv in t.ResultDataDict)
                {
                    Dictionary<string, object> slots = kv.Value as Dictionary<string, object>;
                    if (slots == null && Fits(kv.Value)) { cbx.Items.Add(t.Name + "." + kv.Key); }
                    foreach (KeyValuePair<string, object> s in slots ?? new Dictionary<string, object>())
                    {
                        if (Fits(s.Value)) { cbx.Items.Add(t.Name + "." + kv.Key + "." + s.Key); }
                    }
                }
            }
            cbx.Text = text;
        }

        private bool Fits(object v)
        {
            switch (yQuote)
            {
                case QuoteType.Point: return v is PointF2;
                case QuoteType.Line: return v is LineF2;
                case QuoteType.Bool: return v is bool;
                case QuoteType.String: return v is string;
                default: return v is float || v is double || v is int || v is long;
            }
        }

        private void Notify(PropertyPath pty)
        {
            pty.Value = pty.ValueObj(toolInst) ?? pty.Value;
            if (RefreshQuoteValueNotify != null) { RefreshQuoteValueNotify(this, new RefreshQuoteValueChangeArgs(pty)); }
        }
    }
}

namespace BelnoTor.ToolAuxiliary
{
    using BelnoTor.ToolBase;

    /// <summary>Quote control for a point or a line result, chosen by eType.</summary>
    public class uQuoteMs : uQuoteOne
    {
        public enum MsType { Point, Line }

        public MsType eType
        {
            get { return yQuote == QuoteType.Line ? MsType.Line : MsType.Point; }
            set { yQuote = value == MsType.Line ? QuoteType.Line : QuoteType.Point; }
        }

        /// <summary>The text shown: the chosen reference.</summary>
        public string SelectedText { get { return cbx.Text; } set { cbx.Text = value; } }
    }
}
