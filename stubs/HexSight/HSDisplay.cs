// Replacement of the HexSight display control (COM namespace HSDISPLAYLib), written for this project: a GDI+
// control showing one image of the HexSight database fitted to the control, with the markers the tools and
// dialogs add; editable rectangle and axes markers can be dragged with the mouse.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using HSCLASSLIBRARYLib;

namespace HSDISPLAYLib
{
    /// <summary>Marker colours as OLE colours (0x00BBGGRR), so values of ColorTranslator.ToOle cast in.</summary>
    public enum hsColor
    {
        hsRed = 0x0000FF,
        hsColorMagenta = 0xFF00FF,
    }

    /// <summary>Pen widths in screen pixels.</summary>
    public enum hsPenWidth
    {
        hsPenWidthNormal = 1,
        hsPenWidth2 = 2,
        hsPenWidthMedium = 3,
        hsPenWidthFour = 4,
    }

    public enum hsMarkerLineStyle
    {
        hsMarkerLineStyleSolid = 0,
        hsMarkerLineStyleSolidLarge = 1,
        hsMarkerLineStyleDots = 2,
        hsMarkerLineStyleDashedExtraLarge = 3,
    }

    /// <summary>How the anchors of a marker are drawn; with None the marker cannot be edited with the mouse.</summary>
    public enum hsMarkerAnchorStyle
    {
        hsMarkerAnchorStyleNone = 0,
        hsMarkerAnchorStyleFill = 1,
        hsMarkerAnchorStyleResize = 2,
        hsMarkerAnchorStyleLine = 3,
    }

    [Flags]
    public enum hsRectangleMarkerConstraints
    {
        hsRectangleMarkerConstraintsNone = 0,
        hsRectangleMarkerConstraintsNoMove = 1,
        /// <summary>Keeps its size: it can be moved but not resized.</summary>
        hsRectangleMarkerConstraintsFixed = 2,
    }

    [Flags]
    public enum hsAxesMarkerConstraints
    {
        hsAxesMarkerConstraintsNone = 0,
        /// <summary>Can be neither moved nor rotated.</summary>
        hsAxesMarkerConstraintsLocked = 1,
        hsAxesMarkerConstraintsNoMove = 64,
        /// <summary>The X label is drawn upright instead of turning with its axis.</summary>
        hsAxesMarkerConstraintsNoRotationDisplayX = 512,
        hsAxesMarkerConstraintsNoRotationDisplayY = 1024,
        hsAxesMarkerConstraintsHideCenterAnchor = 2048,
    }

    /// <summary>A marker property set by marker name (the COM indexed-property form).</summary>
    public sealed class MarkerProperty<T>
    {
        private readonly Action<string, T> setter;

        internal MarkerProperty(Action<string, T> setter) { this.setter = setter; }

        public T this[string name] { set { setter(name, value); } }
    }

    /// <summary>Shows the image named by view and image name and the markers on it; coordinates are image pixels (x column, y row).</summary>
    public class HSDisplay : Control
    {
        private enum Kind { Rectangle, Line, Point, Arc, Label, Axes }

        private class Marker
        {
            public string Name, Text, Label1 = "", Label2 = "";
            public Kind Kind;
            public float X, Y, X2, Y2, W, H, R, A, Rad, Thick, Pen = 1;
            public Color Color = Color.Lime;
            public Color? AnchorColor;
            public short Group;
            public hsMarkerLineStyle LineStyle;
            public hsMarkerAnchorStyle AnchorStyle;
            public hsRectangleMarkerConstraints RectC;
            public hsAxesMarkerConstraints AxesC;
        }

        /// <summary>The database every display takes its images from (the process's one HexSight database).</summary>
        public static HSDatabase Database;

        private readonly List<Marker> markers = new List<Marker>();
        private readonly string[] views = new string[1], images = new string[1];
        private Bitmap bitmap;
        private float zoom = -1, scale = 1, offX, offY, dragDx, dragDy;
        private Marker drag;
        private int dragMode;

        public HSDisplay()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = Color.Black;
        }

        /// <summary>Screen pixels per image pixel; -1 fits the image into the control.</summary>
        public float Zoom { get { return zoom; } set { zoom = value; Invalidate(); } }

        public void set_ImageViewName(int index, string viewName) { views[index] = viewName; }

        public void set_ImageName(int index, string imageName) { images[index] = imageName; }

        /// <summary>Copies the named image from the database and redraws.</summary>
        public void RefreshDisplay()
        {
            HSImage im = Database == null ? null : Database.GetImage(views[0], images[0]);
            if (bitmap != null) { bitmap.Dispose(); bitmap = null; }
            if (im != null && im.RawImagePointer != 0 && im.Width > 0 && im.Height > 0) { bitmap = ToBitmap(im); }
            Invalidate();
        }

        public void RefreshChangedMarker() { Invalidate(); }

        private static unsafe Bitmap ToBitmap(HSImage im)
        {
            Bitmap bmp = new Bitmap(im.Width, im.Height, PixelFormat.Format32bppRgb);
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, im.Width, im.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
            int n = im.BytesPerPixel, b = n == 1 ? 0 : 2, g = n == 1 ? 0 : 1;
            for (int y = 0; y < im.Height; y++)
            {
                byte* s = (byte*)im.RawImagePointer + (long)y * im.Width * n;
                byte* d = (byte*)bd.Scan0 + y * bd.Stride;
                for (int x = 0; x < im.Width; x++, s += n, d += 4)
                {
                    d[0] = s[b]; d[1] = s[g]; d[2] = s[0]; d[3] = 255;
                }
            }
            bmp.UnlockBits(bd);
            return bmp;
        }

        #region markers

        private Marker Find(string name) { return markers.Find(m => m.Name == name); }

        private Marker Add(string name, Kind kind, float x, float y)
        {
            markers.RemoveAll(m => m.Name == name);
            Marker mk = new Marker { Name = name, Kind = kind, X = x, Y = y };
            markers.Add(mk);
            Invalidate();
            return mk;
        }

        private void Set(string name, Action<Marker> change)
        {
            Marker m = Find(name);
            if (m != null) { change(m); Invalidate(); }
        }

        /// <summary>Adds a rectangle by centre and size. The tools hand over image pixels whatever calibrated says.</summary>
        public void AddRectangleMarker(string name, float x, float y, float width, float height, bool calibrated = false)
        {
            Marker m = Add(name, Kind.Rectangle, x, y);
            m.W = width;
            m.H = height;
        }

        public void AddLineMarker(string name, float x1, float y1, float x2, float y2, bool calibrated = false)
        {
            Marker m = Add(name, Kind.Line, x1, y1);
            m.X2 = x2;
            m.Y2 = y2;
        }

        public void AddPointMarker(string name, float x, float y, bool calibrated = false) { Add(name, Kind.Point, x, y); }

        public void AddLabelMarker(string name, float x, float y, string text, bool calibrated = false) { Add(name, Kind.Label, x, y).Text = text; }

        /// <summary>Adds an arc of a ring: centre, radius, ring thickness, centre angle and opening, in degrees.</summary>
        public void AddCircularArcMarker(string name, float x, float y, float radius, float thickness, float rotation, float opening, bool calibrated = false)
        {
            Marker m = Add(name, Kind.Arc, x, y);
            m.Rad = radius;
            m.Thick = thickness;
            m.R = rotation;
            m.A = opening;
        }

        /// <summary>Adds axes: origin, the two axis lengths, the rotation of the first axis and the angle to the second, in degrees.</summary>
        public void AddAxesMarker(string name, float x, float y, float length1, float length2, float rotation, float angle, bool calibrated = false)
        {
            Marker m = Add(name, Kind.Axes, x, y);
            m.W = length1;
            m.H = length2;
            m.R = rotation;
            m.A = angle;
        }

        public void RemoveMarker(string name) { if (markers.RemoveAll(m => m.Name == name) > 0) { Invalidate(); } }

        public void RemoveMarkerGroup(short group) { if (markers.RemoveAll(m => m.Group == group) > 0) { Invalidate(); } }

        public bool get_IsMarkerDefined(string name) { return Find(name) != null; }

        public void set_MarkerX(string name, float x) { Set(name, m => m.X = x); }

        public void set_MarkerY(string name, float y) { Set(name, m => m.Y = y); }

        public void set_MarkerColor(string name, hsColor color) { Set(name, m => m.Color = ColorTranslator.FromOle((int)color)); }

        public void set_MarkerAnchorColor(string name, hsColor color) { Set(name, m => m.AnchorColor = ColorTranslator.FromOle((int)color)); }

        public void set_MarkerGroup(string name, short group) { Set(name, m => m.Group = group); }

        public void set_MarkerPenWidth(string name, hsPenWidth width) { Set(name, m => m.Pen = (float)width); }

        public void set_MarkerLineStyle(string name, hsMarkerLineStyle style) { Set(name, m => m.LineStyle = style); }

        public void set_MarkerAnchorStyle(string name, hsMarkerAnchorStyle style) { Set(name, m => m.AnchorStyle = style); }

        public void set_RectangleMarkerWidth(string name, float width) { Set(name, m => m.W = width); }

        public void set_RectangleMarkerHeight(string name, float height) { Set(name, m => m.H = height); }

        public void set_RectangleMarkerRotation(string name, float rotation) { Set(name, m => m.R = rotation); }

        public void set_RectangleMarkerConstraints(string name, hsRectangleMarkerConstraints c) { Set(name, m => m.RectC = c); }

        public void set_AxesMarkerLength1(string name, float length) { Set(name, m => m.W = length); }

        public void set_AxesMarkerLength2(string name, float length) { Set(name, m => m.H = length); }

        public void set_AxesMarkerRotation(string name, float rotation) { Set(name, m => m.R = rotation); }

        public void set_AxesMarkerLabel1(string name, string label) { Set(name, m => m.Label1 = label); }

        public void set_AxesMarkerLabel2(string name, string label) { Set(name, m => m.Label2 = label); }

        public void set_AxesMarkerConstraints(string name, hsAxesMarkerConstraints c) { Set(name, m => m.AxesC = c); }

        public MarkerProperty<hsColor> MarkerColor { get { return new MarkerProperty<hsColor>(set_MarkerColor); } }

        public MarkerProperty<short> MarkerGroup { get { return new MarkerProperty<short>(set_MarkerGroup); } }

        public MarkerProperty<hsPenWidth> MarkerPenWidth { get { return new MarkerProperty<hsPenWidth>(set_MarkerPenWidth); } }

        public MarkerProperty<float> RectangleMarkerRotation { get { return new MarkerProperty<float>(set_RectangleMarkerRotation); } }

        #endregion

        #region drawing

        /// <summary>The image point at (lx, ly) in the marker's frame turned by deg about its origin.</summary>
        private static PointF Offset(Marker m, float lx, float ly, float deg)
        {
            double a = deg * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a);
            return new PointF((float)(m.X + lx * c - ly * s), (float)(m.Y + lx * s + ly * c));
        }

        /// <summary>Screen point of an image point; pixel centres lie at whole image coordinates.</summary>
        private PointF P(PointF p) { return new PointF(offX + (p.X + 0.5f) * scale, offY + (p.Y + 0.5f) * scale); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            scale = zoom > 0 ? zoom : 1;
            offX = offY = 0;
            if (bitmap != null)
            {
                if (zoom <= 0) { scale = Math.Min((float)ClientSize.Width / bitmap.Width, (float)ClientSize.Height / bitmap.Height); }
                offX = (ClientSize.Width - bitmap.Width * scale) / 2;
                offY = (ClientSize.Height - bitmap.Height * scale) / 2;
                g.InterpolationMode = scale > 1 ? InterpolationMode.NearestNeighbor : InterpolationMode.Bilinear;
                g.PixelOffsetMode = PixelOffsetMode.Half;
                g.DrawImage(bitmap, offX, offY, bitmap.Width * scale, bitmap.Height * scale);
                g.PixelOffsetMode = PixelOffsetMode.Default;
            }
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (Marker m in markers) { Draw(g, m); }
        }

        private void Draw(Graphics g, Marker m)
        {
            using (Pen pen = new Pen(m.Color, m.Pen + (m.LineStyle == hsMarkerLineStyle.hsMarkerLineStyleSolidLarge ? 1 : 0)))
            using (SolidBrush br = new SolidBrush(m.Color))
            {
                if (m.LineStyle == hsMarkerLineStyle.hsMarkerLineStyleDots) { pen.DashStyle = DashStyle.Dot; }
                if (m.LineStyle == hsMarkerLineStyle.hsMarkerLineStyleDashedExtraLarge) { pen.DashPattern = new float[] { 8, 4 }; }
                PointF c = P(new PointF(m.X, m.Y));
                List<PointF> anchors = new List<PointF>();
                switch (m.Kind)
                {
                    case Kind.Rectangle:
                        PointF[] pts = { P(Offset(m, -m.W / 2, -m.H / 2, m.R)), P(Offset(m, m.W / 2, -m.H / 2, m.R)), P(Offset(m, m.W / 2, m.H / 2, m.R)), P(Offset(m, -m.W / 2, m.H / 2, m.R)) };
                        g.DrawPolygon(pen, pts);
                        anchors.AddRange(pts);
                        anchors.Add(c);
                        break;
                    case Kind.Line:
                        PointF end = P(new PointF(m.X2, m.Y2));
                        g.DrawLine(pen, c, end);
                        anchors.Add(c);
                        anchors.Add(end);
                        break;
                    case Kind.Point:
                        g.DrawLine(pen, c.X - 5, c.Y, c.X + 5, c.Y);
                        g.DrawLine(pen, c.X, c.Y - 5, c.X, c.Y + 5);
                        break;
                    case Kind.Arc:
                        for (int i = -1; i <= 1; i++)
                        {
                            float r = (m.Rad + i * m.Thick / 2) * scale;
                            if (r > 0.5f && (i == 0 || m.Thick * scale >= 2)) { g.DrawArc(pen, c.X - r, c.Y - r, 2 * r, 2 * r, m.R - m.A / 2, m.A); }
                        }
                        break;
                    case Kind.Label:
                        g.DrawString(m.Text ?? "", Font, br, c);
                        break;
                    case Kind.Axes:
                        PointF t1 = P(Offset(m, m.W, 0, m.R)), t2 = P(Offset(m, m.H, 0, m.R + m.A));
                        g.DrawLine(pen, c, t1);
                        g.DrawLine(pen, c, t2);
                        DrawText(g, br, m.Label1, t1, m.AxesC.HasFlag(hsAxesMarkerConstraints.hsAxesMarkerConstraintsNoRotationDisplayX) ? 0 : m.R);
                        DrawText(g, br, m.Label2, t2, m.AxesC.HasFlag(hsAxesMarkerConstraints.hsAxesMarkerConstraintsNoRotationDisplayY) ? 0 : m.R + m.A);
                        anchors.Add(t1);
                        anchors.Add(t2);
                        if (!m.AxesC.HasFlag(hsAxesMarkerConstraints.hsAxesMarkerConstraintsHideCenterAnchor)) { anchors.Add(c); }
                        break;
                }
                if (m.AnchorStyle == hsMarkerAnchorStyle.hsMarkerAnchorStyleNone) { return; }
                using (Pen ap = new Pen(m.AnchorColor ?? m.Color))
                using (SolidBrush ab = new SolidBrush(ap.Color))
                {
                    foreach (PointF a in anchors)
                    {
                        if (m.AnchorStyle == hsMarkerAnchorStyle.hsMarkerAnchorStyleFill) { g.FillRectangle(ab, a.X - 3, a.Y - 3, 7, 7); }
                        else { g.DrawRectangle(ap, a.X - 3, a.Y - 3, 6, 6); }
                    }
                }
            }
        }

        private void DrawText(Graphics g, Brush br, string text, PointF at, float deg)
        {
            GraphicsState st = g.Save();
            g.TranslateTransform(at.X, at.Y);
            g.RotateTransform(deg);
            g.DrawString(text ?? "", Font, br, 2, 2);
            g.Restore(st);
        }

        #endregion

        #region mouse editing

        /// <summary>Called while a rectangle marker is dragged.</summary>
        protected virtual void OnRectangleMarkerChange(string name, float x, float y, float width, float height, float rotation) { }

        /// <summary>Called while an axes marker is dragged.</summary>
        protected virtual void OnAxesMarkerChange(string name, float x, float y, float rotation) { }

        private PointF ToImage(Point p) { return new PointF((p.X - offX) / scale - 0.5f, (p.Y - offY) / scale - 0.5f); }

        /// <summary>An image point in the unrotated frame of the marker, relative to its origin.</summary>
        private static PointF Local(Marker m, PointF p)
        {
            double a = m.R * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a), dx = p.X - m.X, dy = p.Y - m.Y;
            return new PointF((float)(dx * c + dy * s), (float)(dy * c - dx * s));
        }

        private static bool Near(PointF p, PointF q, float tol) { return Math.Abs(p.X - q.X) <= tol && Math.Abs(p.Y - q.Y) <= tol; }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || scale <= 0) { return; }
            PointF p = ToImage(e.Location);
            float tol = 5 / scale;
            drag = null;
            for (int i = markers.Count - 1; i >= 0 && drag == null; i--)
            {
                Marker m = markers[i];
                dragMode = -1;
                if (m.AnchorStyle == hsMarkerAnchorStyle.hsMarkerAnchorStyleNone) { continue; }
                if (m.Kind == Kind.Axes && !m.AxesC.HasFlag(hsAxesMarkerConstraints.hsAxesMarkerConstraintsLocked))
                {
                    if (Near(p, Offset(m, m.W, 0, m.R), tol)) { dragMode = 2; }
                    else if (Near(p, Offset(m, m.H, 0, m.R + m.A), tol)) { dragMode = 3; }
                    else if (!m.AxesC.HasFlag(hsAxesMarkerConstraints.hsAxesMarkerConstraintsNoMove) && Near(p, new PointF(m.X, m.Y), tol)) { dragMode = 0; }
                }
                else if (m.Kind == Kind.Rectangle)
                {
                    PointF l = Local(m, p);
                    float ax = Math.Abs(l.X), ay = Math.Abs(l.Y);
                    if (!m.RectC.HasFlag(hsRectangleMarkerConstraints.hsRectangleMarkerConstraintsFixed) && Math.Abs(ax - m.W / 2) <= tol && Math.Abs(ay - m.H / 2) <= tol) { dragMode = 1; }
                    else if (!m.RectC.HasFlag(hsRectangleMarkerConstraints.hsRectangleMarkerConstraintsNoMove) && ax <= m.W / 2 && ay <= m.H / 2) { dragMode = 0; }
                }
                if (dragMode >= 0)
                {
                    drag = m;
                    dragDx = m.X - p.X;
                    dragDy = m.Y - p.Y;
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Marker m = drag;
            if (m == null) { return; }
            PointF p = ToImage(e.Location);
            float deg = (float)(Math.Atan2(p.Y - m.Y, p.X - m.X) * 180 / Math.PI);
            if (dragMode == 0) { m.X = p.X + dragDx; m.Y = p.Y + dragDy; }
            else if (dragMode == 1) { PointF l = Local(m, p); m.W = 2 * Math.Abs(l.X); m.H = 2 * Math.Abs(l.Y); }
            else { m.R = dragMode == 2 ? deg : deg - m.A; }
            Invalidate();
            if (m.Kind == Kind.Rectangle) { OnRectangleMarkerChange(m.Name, m.X, m.Y, m.W, m.H, m.R); }
            else { OnAxesMarkerChange(m.Name, m.X, m.Y, m.R); }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            drag = null;
        }

        #endregion
    }
}
