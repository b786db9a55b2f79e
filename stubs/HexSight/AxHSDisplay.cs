// Stand-in for the ActiveX wrapper of the HexSight display (namespace AxHSDISPLAYLib), written for this project:
// the control the dialogs' Designer code places, with the wrapper's events; it is itself the HSDisplay it hands out.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using HSDISPLAYLib;

namespace AxHSDISPLAYLib
{
    /// <summary>A rectangle marker moved or resized with the mouse (image pixels, degrees).</summary>
    public class _DHSDisplayEvents_RectangleMarkerChangeEvent
    {
        public string name;
        public float x, y, width, height, rotation;
    }

    /// <summary>An axes marker moved or rotated with the mouse (image pixels, degrees).</summary>
    public class _DHSDisplayEvents_AxesMarkerChangeEvent
    {
        public string name;
        public float x, y, rotation;
    }

    public delegate void _DHSDisplayEvents_RectangleMarkerChangeEventHandler(object sender, _DHSDisplayEvents_RectangleMarkerChangeEvent e);

    public delegate void _DHSDisplayEvents_AxesMarkerChangeEventHandler(object sender, _DHSDisplayEvents_AxesMarkerChangeEvent e);

    public class AxHSDisplay : HSDisplay, ISupportInitialize
    {
        /// <summary>The Designer's saved ActiveX state; kept, not used.</summary>
        public AxHost.State OcxState { get; set; }

        public event EventHandler DblClick;

        public event _DHSDisplayEvents_RectangleMarkerChangeEventHandler RectangleMarkerChange;

        public event _DHSDisplayEvents_AxesMarkerChangeEventHandler AxesMarkerChange;

        public void BeginInit() { }

        public void EndInit() { }

        /// <summary>The display object the tools draw on: this control.</summary>
        public object GetDispatchPointer(bool addRef) { return this; }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            DblClick?.Invoke(this, e);
        }

        protected override void OnRectangleMarkerChange(string name, float x, float y, float width, float height, float rotation)
        {
            RectangleMarkerChange?.Invoke(this, new _DHSDisplayEvents_RectangleMarkerChangeEvent { name = name, x = x, y = y, width = width, height = height, rotation = rotation });
        }

        protected override void OnAxesMarkerChange(string name, float x, float y, float rotation)
        {
            AxesMarkerChange?.Invoke(this, new _DHSDisplayEvents_AxesMarkerChangeEvent { name = name, x = x, y = y, rotation = rotation });
        }
    }
}
