using System;
using System.Collections;
using HalconDotNet;

namespace BelnoTor.HDisplayROI
{
    /// <summary>Draws extra information on a display after its objects.</summary>
    public delegate void FuncDelegate();

    /// <summary>Tells an observer an event or error code of a display.</summary>
    public delegate void IconicErrDelegate(int val);

    /// <summary>
    /// The graphic settings (colour, draw mode, line width, ...) a display's objects are drawn with; ApplyContext
    /// sets on the window only those that differ from the ones it set last.
    /// </summary>
    public class GraphicsContext
    {
        private readonly Hashtable settings = new Hashtable();
        /// <summary>The settings last set on the window.</summary>
        public Hashtable LastOfSettings = new Hashtable();
        /// <summary>Receives the message of a setting the window refused.</summary>
        public Action<string> GCNotification = delegate { };

        public void SetColorAttribute(string val) { settings.Remove("Colored"); settings["Color"] = val; }
        public void SetColoredAttribute(int val) { settings.Remove("Color"); settings["Colored"] = val; }
        public void SetDrawModeAttribute(string val) { settings["DrawMode"] = val; }
        public void SetLutAttribute(string val) { settings["Lut"] = val; }
        public void SetPaintAttribute(string val) { settings["Paint"] = val; }
        public void SetShapeAttribute(string val) { settings["Shape"] = val; }
        public void SetLineWidthAttribute(int val) { settings["LineWidth"] = val; }
        public void SetLineStyleAttribute(HTuple val) { settings["LineStyle"] = val; }
        public void GCClear() { settings.Clear(); }
        public Hashtable CopyContextList() { return (Hashtable)settings.Clone(); }

        public void ApplyContext(HWindow window, Hashtable context)
        {
            foreach (DictionaryEntry e in context)
            {
                string key = (string)e.Key;
                if (Equals(LastOfSettings[key], e.Value)) { continue; }
                try
                {
                    switch (key)
                    {
                        case "Color": window.SetColor((string)e.Value); LastOfSettings.Remove("Colored"); break;
                        case "Colored": window.SetColored((int)e.Value); LastOfSettings.Remove("Color"); break;
                        case "DrawMode": window.SetDraw((string)e.Value); break;
                        case "Lut": window.SetLut((string)e.Value); break;
                        case "Paint": window.SetPaint((string)e.Value); break;
                        case "Shape": window.SetShape((string)e.Value); break;
                        case "LineWidth": window.SetLineWidth((int)e.Value); break;
                        case "LineStyle": window.SetLineStyle((HTuple)e.Value); break;
                    }
                    LastOfSettings[key] = e.Value;
                }
                catch (HalconException ex)
                {
                    GCNotification(ex.Message);
                }
            }
        }
    }
}
