// Plain stand-in for the camera device behind a camera tool (no real camera here): on Trigger(n) it raises
// NewGrabNotifys[n] with the frame read (on load) from the image file that its ImageFile setting names.
using System;
using System.Xml;
using BelnoTor.ToolBase;
using HSCLASSLIBRARYLib;

namespace BelnoTor.Camera
{
    /// <summary>A camera tool with one camera, published as 相机1, whose frames come from an image file.</summary>
    public class CameraStandIn : DvAcBase
    {
        private readonly HSImage frame = new HSImage();
        private CameraKey key;
        private bool grabbed;

        /// <summary>The image file every frame is read from.</summary>
        public string ImageFile = string.Empty;

        public CameraStandIn(ToolProperty tPy)
        {
            Name = tPy.ToolName;
            ToolPty = tPy;
            NewGrabNotifys.Add(null);
        }

        public override void LoadParameters(XmlNode xNode)
        {
            XmlAttribute a = xNode.Attributes["ImageFile"];
            ImageFile = a == null ? string.Empty : a.Value;
            bool ready = frame.Load(ImageFile);
            key = new CameraKey(0, frame.Type == hsImageType.hsImage32bppRgb) { IsReady = ready };
            SetResultData("相机1", key);
        }

        public override void SaveParameters(XmlElement xEl)
        {
            xEl.SetAttribute("ImageFile", ImageFile);
        }

        /// <summary>Raises camera no's grab event with the loaded frame, whose buffer stays valid: the receiver keeps its address.</summary>
        public override void Trigger(int no)
        {
            EventHandler<GrabNotifyEventArgs> grab = no < NewGrabNotifys.Count && key != null && key.IsReady ? NewGrabNotifys[no] : null;
            if (grab == null) { return; }
            RawBuffer buf = new RawBuffer
            {
                Index = no,
                Width = frame.Width,
                Height = frame.Height,
                IsColor = key.IsColor,
                SizeChanged = !grabbed,
                ImageBuffer = new IntPtr(frame.RawImagePointer),
            };
            grabbed = true;
            grab(this, new GrabNotifyEventArgs(buf));
        }

        public override void Execute()
        {
            ToolPty.ToolState = key != null && key.IsReady;
        }
    }
}
