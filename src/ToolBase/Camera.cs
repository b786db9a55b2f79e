using System;
using System.Collections.Generic;
using BelnoTor.ToolBase;

namespace BelnoTor.Camera
{
    /// <summary>The key a camera tool publishes for one of its cameras.</summary>
    public class CameraKey
    {
        public int No;
        public bool IsColor;
        public bool IsReady;

        public CameraKey(int no, bool isColor)
        {
            No = no;
            IsColor = isColor;
        }

        public override string ToString()
        {
            return "camera " + No + (IsColor ? " colour" : " grey") + (IsReady ? " ready" : "");
        }
    }

    /// <summary>One grabbed frame: a pixel buffer or an array, its size and format.</summary>
    public class RawBuffer
    {
        public int Index;
        public int Width;
        public int Height;
        public bool IsColor;
        public bool SizeChanged;
        public bool IsArray;
        public Array Array;
        public IntPtr ImageBuffer;
    }

    public class GrabNotifyEventArgs : EventArgs
    {
        public RawBuffer IFrameData;

        public GrabNotifyEventArgs(RawBuffer frame)
        {
            IFrameData = frame;
        }
    }

    /// <summary>A camera tool: one grab event per camera, raised after Trigger(n).</summary>
    public abstract class DvAcBase : DvTsBase
    {
        public List<EventHandler<GrabNotifyEventArgs>> NewGrabNotifys = new List<EventHandler<GrabNotifyEventArgs>>();

        public abstract void Trigger(int no);
    }
}
