using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using BelnoTor.Camera;

namespace BelnoTor.ToolBase
{
    /// <summary>
    /// Common part of every tool: name, property, the shared tool registry, the result dictionary with
    /// one slot per instance, timing and the calls the workflow program makes.
    /// </summary>
    public abstract class DvTsBase
    {
        private static readonly Dictionary<string, DvTsBase> registry = new Dictionary<string, DvTsBase>();

        /// <summary>Value written to a result that could not be measured.</summary>
        public const float InvalidValue = -9999f;

        public string Name;
        public ToolProperty ToolPty;
        public Dictionary<string, object> ResultDataDict;
        public readonly Stopwatch swh = new Stopwatch();
        public float EspTime;
        public string FormText;
        public bool IsRefreshMarker;
        /// <summary>Number of instances (result slots) the tool reports.</summary>
        public int DetectionNumber = 1;
        /// <summary>Number of instances found by the last run.</summary>
        public int FoundNumber;
        /// <summary>Number of the tool's instance on a display, part of its marker names.</summary>
        public int InstIdx;
        /// <summary>Number of the first slot kind that holds values (the tools set 2: 0 is a region, 1 a coordinate).</summary>
        public int InitialValue;
        /// <summary>Folder of the job's model files.</summary>
        public static string sFilePath = ".";

        /// <summary>Every tool of the job by name.</summary>
        public Dictionary<string, DvTsBase> toolInst { get { return registry; } }

        public PointF2 InvalidF2 { get { return new PointF2(InvalidValue, InvalidValue); } }

        public virtual string ShowText { get { return string.Empty; } }

        public abstract void Execute();
        public virtual void InitializeResultData() { }
        public virtual void InitializeAddTool() { }
        public virtual void LoadParameters(XmlNode xNode) { }
        public virtual void SaveParameters(XmlElement xEl) { }
        public virtual void DuplicateTool(string sltName) { }
        public virtual bool ShowPropertyDlg(string frmText) { return false; }
        public virtual void AddRstMarkers(object oDisplay) { }
        public virtual void UpdateInVarName(string RmName) { }
        public virtual void Release() { }

        public void ResultDataDictIni()
        {
            ResultDataDict = new Dictionary<string, object>();
        }

        public void SetResultData(string key, object value)
        {
            if (ResultDataDict == null) { ResultDataDictIni(); }
            ResultDataDict[key] = value;
        }

        /// <summary>The result of that name, or null.</summary>
        public object GetResultData(string key)
        {
            object v;
            return ResultDataDict != null && ResultDataDict.TryGetValue(key, out v) ? v : null;
        }

        /// <summary>Writes the slot idx of a result made by GenInstanceDict.</summary>
        public void SetResultData(string key, int idx, object value)
        {
            object slots;
            if (ResultDataDict != null && ResultDataDict.TryGetValue(key, out slots) && slots is Dictionary<string, object>)
            {
                ((Dictionary<string, object>)slots)[idx.ToString()] = value;
            }
        }

        /// <summary>One slot per instance, "0" to DetectionNumber - 1, each holding the empty value of its type.</summary>
        public Dictionary<string, object> GenInstanceDict(QuoteType type)
        {
            Dictionary<string, object> slots = new Dictionary<string, object>();
            for (int i = 0; i < DetectionNumber; i++)
            {
                slots[i.ToString()] = type == QuoteType.Point ? new PointF2() : type == QuoteType.Line ? new LineF2()
                    : type == QuoteType.String ? string.Empty : type == QuoteType.Bool ? (object)false : 0f;
            }
            return slots;
        }

        public static double rad(double deg)
        {
            return deg * Math.PI / 180.0;
        }

        public static double deg(double rad)
        {
            return rad * 180.0 / Math.PI;
        }

        public static void WriteLineLogErr(string text)
        {
            Console.Error.WriteLine(text);
        }

        public static void WriteLineDebug(string text)
        {
            Debug.WriteLine(text);
        }

        /// <summary>Rotates (x, y) about (cx, cy) by angle degrees.</summary>
        public static void TransformRotated(double x, double y, double cx, double cy, double angle, ref float rx, ref float ry)
        {
            double a = rad(angle), dx = x - cx, dy = y - cy;
            rx = (float)(cx + dx * Math.Cos(a) - dy * Math.Sin(a));
            ry = (float)(cy + dx * Math.Sin(a) + dy * Math.Cos(a));
        }

        /// <summary>
        /// A point given in image coordinates, expressed in the frame whose origin is (ox, oy) and whose
        /// axes are turned by angle degrees.
        /// </summary>
        public static void CoordinateImgToWorld(float x, float y, float ox, float oy, float angle, ref float rx, ref float ry)
        {
            TransformRotated(x - ox, y - oy, 0, 0, -angle, ref rx, ref ry);
        }

        /// <summary>The inverse of CoordinateImgToWorld for a region: its X, Y and rotation given in the frame pos (X, Y, rotation) become image values.</summary>
        public static void CoordinateWldToImg(float[] pos, ref float[] roi)
        {
            float x = 0, y = 0;
            TransformRotated(roi[0], roi[1], 0, 0, pos[2], ref x, ref y);
            roi[0] = pos[0] + x; roi[1] = pos[1] + y; roi[2] += pos[2];
        }

        /// <summary>Intersection of the line through (x1, y1), (x2, y2) with the line through (x3, y3), (x4, y4).</summary>
        public static bool TwoLineIntersecte(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, ref float x, ref float y)
        {
            double d = (x1 - x2) * (y3 - y4) - (y1 - y2) * (x3 - x4);
            if (Math.Abs(d) < 1e-12) { return false; }
            double a = x1 * y2 - y1 * x2, b = x3 * y4 - y3 * x4;
            x = (float)((a * (x3 - x4) - (x1 - x2) * b) / d);
            y = (float)((a * (y3 - y4) - (y1 - y2) * b) / d);
            return true;
        }

        /// <summary>"Tool.Result" of every camera key that the camera tools publish.</summary>
        public static List<string> GenCameraList(Dictionary<string, DvTsBase> toolInst)
        {
            return ResultsOf<CameraKey>(toolInst, null);
        }

        /// <summary>"Tool.Result" of every result holding a T of the tools but one.</summary>
        protected static List<string> ResultsOf<T>(Dictionary<string, DvTsBase> tools, DvTsBase except)
        {
            List<string> lst = new List<string>();
            foreach (DvTsBase t in tools.Values)
            {
                if (t == except || t.ResultDataDict == null) { continue; }
                foreach (KeyValuePair<string, object> kv in t.ResultDataDict)
                {
                    if (kv.Value is T) { lst.Add(t.Name + "." + kv.Key); }
                }
            }
            return lst;
        }

        /// <summary>Fills a combo box with the entries and selects the current one.</summary>
        public void InitializeToolList(ComboBox uCbx, string current, List<string> entries)
        {
            uCbx.Items.Clear();
            uCbx.Items.AddRange(entries.ToArray());
            uCbx.SelectedIndex = entries.IndexOf(current);
        }
    }
}
