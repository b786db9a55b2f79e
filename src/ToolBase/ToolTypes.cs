using System;
using System.Collections.Generic;

namespace BelnoTor.ToolBase
{
    /// <summary>Group a tool belongs to in the workflow.</summary>
    public enum ToolGroup
    {
        标定工具,
        检测工具,
    }

    /// <summary>Kind of value a result slot or a quote holds.</summary>
    public enum QuoteType
    {
        Result,
        Bool,
        Float,
        String,
        Point,
        Line,
    }

    /// <summary>Kind of region a tool inspects.</summary>
    public enum RoiType
    {
        /// <summary>Centre X, centre Y, rotation (degrees), width, height.</summary>
        Rectangle,
        /// <summary>Centre X, centre Y, rotation (degrees), radius, sweep (degrees), ring width.</summary>
        Ring,
    }

    /// <summary>Channel a colour image is turned into grey by.</summary>
    public enum MToGrayType
    {
        GrayScale,
        Red,
        Green,
        Blue,
    }

    /// <summary>Edge polarity of a measurement; the names are HALCON's measure_transition values.</summary>
    public enum MTransition
    {
        all,
        positive,
        negative,
    }

    /// <summary>Name, group and last pass flag of a tool.</summary>
    public class ToolProperty
    {
        public string ToolName;
        public ToolGroup Group = ToolGroup.检测工具;
        public bool ToolState;

        public ToolProperty(string toolName)
        {
            ToolName = toolName;
        }
    }

    /// <summary>An image published by a tool: its HexSight image, its HALCON image and its names.</summary>
    public class ImageKey
    {
        public string ViewName;
        public string ImageName;
        public int Width;
        public int Height;
        public object oImage;
        public object hImage;

        public ImageKey(string toolName)
        {
            ViewName = toolName;
            ImageName = toolName + "Image";
        }
    }

    /// <summary>
    /// A reference to a result of another tool (ToolName, ResultName and, for results with one slot per
    /// instance, InstanceTxt), or a fixed Value where no tool is named.
    /// </summary>
    public class PropertyPath
    {
        public string ToolName = string.Empty;
        public string ResultName = string.Empty;
        public string InstanceTxt = string.Empty;
        public object Value = 0f;

        public bool IsEmpty { get { return string.IsNullOrEmpty(ToolName); } }

        public bool IsNull { get { return IsEmpty || string.IsNullOrEmpty(ResultName); } }

        /// <summary>"ToolName.ResultName", or "ToolName.ResultName.InstanceTxt" for one slot.</summary>
        public string Context
        {
            get { return IsNull ? string.Empty : ToolName + "." + ResultName + (string.IsNullOrEmpty(InstanceTxt) ? "" : "." + InstanceTxt); }
            set
            {
                string[] parts = (value ?? string.Empty).Split('.');
                ToolName = parts.Length > 1 ? parts[0] : string.Empty;
                ResultName = parts.Length > 1 ? parts[1] : string.Empty;
                InstanceTxt = parts.Length > 2 ? parts[2] : string.Empty;
            }
        }

        public void Initialize()
        {
            ToolName = ResultName = InstanceTxt = string.Empty;
        }

        public PropertyPath Clone()
        {
            return (PropertyPath)MemberwiseClone();
        }

        /// <summary>The referenced result (its slot where InstanceTxt names one), or Value where no tool is named.</summary>
        public object ValueObj(Dictionary<string, DvTsBase> toolInst)
        {
            if (IsEmpty) { return Value; }
            DvTsBase tool;
            object v;
            if (toolInst == null || !toolInst.TryGetValue(ToolName, out tool) || tool.ResultDataDict == null
                || !tool.ResultDataDict.TryGetValue(ResultName, out v))
            {
                return null;
            }
            Dictionary<string, object> slots = v as Dictionary<string, object>;
            if (slots != null && !string.IsNullOrEmpty(InstanceTxt))
            {
                object s;
                return slots.TryGetValue(InstanceTxt, out s) ? s : null;
            }
            return v;
        }

        /// <summary>The referenced result (or the fixed Value) as a number; 0 where there is none.</summary>
        public float ValueF(Dictionary<string, DvTsBase> toolInst)
        {
            return Convert.ToSingle(ValueObj(toolInst));
        }

        public override string ToString()
        {
            return Context;
        }
    }

    public class PointF2
    {
        public float X;
        public float Y;

        public PointF2() { }

        public PointF2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public override string ToString()
        {
            return X + "," + Y;
        }
    }

    public class PointF3 : PointF2
    {
        public float R;

        public PointF3() { }

        public PointF3(float x, float y, float r) : base(x, y)
        {
            R = r;
        }

        public override string ToString()
        {
            return base.ToString() + "," + R;
        }
    }

    public class PointF4 : PointF3
    {
        public float Z;

        public PointF4() { }

        public PointF4(float x, float y, float r, float z) : base(x, y, r)
        {
            Z = z;
        }

        public override string ToString()
        {
            return X + "," + Y + "," + Z + "," + R;
        }
    }

    public class LineF2
    {
        public float X1, Y1, X2, Y2;

        public LineF2() { }

        public LineF2(float x1, float y1, float x2, float y2)
        {
            X1 = x1; Y1 = y1; X2 = x2; Y2 = y2;
        }

        public override string ToString()
        {
            return X1 + "," + Y1 + "," + X2 + "," + Y2;
        }
    }

    /// <summary>Event data of a quote control: the chosen reference.</summary>
    public class RefreshQuoteValueChangeArgs : EventArgs
    {
        public PropertyPath Pty;

        public RefreshQuoteValueChangeArgs(PropertyPath pty)
        {
            Pty = pty;
        }
    }

    /// <summary>Event data of the ROI control: the offset at Idx changed to Value.</summary>
    public class RefreshRoiValueChangedArgs : EventArgs
    {
        public int Idx;
        public float Value;

        public RefreshRoiValueChangedArgs(int idx, float value)
        {
            Idx = idx;
            Value = value;
        }
    }

    /// <summary>
    /// The display group of a tool's result markers (6, as the tools that give it as a number), which a dialog
    /// clears before a new run; the enums below are the names other tools give this one group.
    /// </summary>
    public enum ePartInstMarkerGroup
    {
        Default = 6,
    }

    public enum cGroup
    {
        ROOT = (int)ePartInstMarkerGroup.Default,
    }

    public enum EMarkGrp
    {
        RunTool = (int)ePartInstMarkerGroup.Default,
    }

    public enum GroupType
    {
        Fond = (int)ePartInstMarkerGroup.Default,
    }

    public enum Mkname
    {
        条形码 = (int)ePartInstMarkerGroup.Default,
    }

    /// <summary>One instance of a tool's result (its index, position and state, e.g. a decoded text), sorted by position.</summary>
    public class RdBase
    {
        public int Idx;
        public float X, Y;
        public object State;

        public RdBase(int idx, float x, float y, object state)
        {
            Idx = idx; X = x; Y = y; State = state;
        }
    }
}
