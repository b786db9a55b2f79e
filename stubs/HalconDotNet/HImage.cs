// Replacement of HALCON's HImage (namespace HalconDotNet), written for this project: creating, reading and accessing images.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;

namespace HalconDotNet
{
    /// <summary>An image object tuple; operators work on the first image.</summary>
    public partial class HImage : HObject
    {
        public HImage() { }
        public HImage(HObject obj) : base(obj) { }
        internal HImage(ImageData d) { Items.Add(d); }

        internal ImageData Img { get { return One<ImageData>("image"); } }

        /// <summary>Applies f to every image of the tuple.</summary>
        internal HImage Each(Func<ImageData, ImageData> f) { return new HImage(new HObject(All<ImageData>("image").Select(f))); }

        /// <summary>Copies a one-channel "byte" or "real" image from memory.</summary>
        public void GenImage1(string type, int width, int height, IntPtr pixelPointer)
        {
            // Only "byte" and "real" are accepted in this stub, while HALCON's gen_image1 also
            // takes further pixel types such as "int2", "uint2" and "int4".
            if (type != "byte" && type != "real") { throw new HalconException("GenImage1: pixel type " + type + " not supported"); }
            ImageData d = new ImageData(width, height, type, 1);
            float[] c = d.Ch[0];
            if (type == "real") { Marshal.Copy(pixelPointer, c, 0, c.Length); }
            else
            {
                byte[] b = new byte[c.Length];
                Marshal.Copy(pixelPointer, b, 0, b.Length);
                for (int i = 0; i < b.Length; i++) { c[i] = b[i]; }
            }
            Items = new List<object> { d };
        }

        /// <summary>Copies an interleaved byte colour image ("rgb", "bgr", "rgbx", "bgrx", "xrgb", "xbgr") into a 3-channel image.</summary>
        public void GenImageInterleaved(IntPtr pixelPointer, string colorFormat, int originalWidth, int originalHeight, int alignment,
            string type, int imageWidth, int imageHeight, int startRow, int startColumn, int bitsPerChannel, int bitShift)
        {
            // Only "byte" is accepted, and bitsPerChannel and bitShift are ignored in this stub,
            // while HALCON uses them to set each channel's bit depth and shift.
            if (type != "byte") { throw new HalconException("GenImageInterleaved: pixel type " + type + " not supported"); }
            int px = colorFormat.Length, ri = colorFormat.IndexOf('r'), gi = colorFormat.IndexOf('g'), bi = colorFormat.IndexOf('b');
            if (ri < 0 || gi < 0 || bi < 0 || px < 3 || px > 4) { throw new HalconException("GenImageInterleaved: colour format " + colorFormat + " not supported"); }
            int stride = alignment > 1 ? (originalWidth * px + alignment - 1) / alignment * alignment : originalWidth * px;
            byte[] src = new byte[stride * originalHeight];
            Marshal.Copy(pixelPointer, src, 0, src.Length);
            ImageData d = new ImageData(imageWidth, imageHeight, "byte", 3);
            for (int r = 0; r < imageHeight; r++)
            {
                for (int c = 0; c < imageWidth; c++)
                {
                    int sr = r + startRow, sc = c + startColumn, o = r * imageWidth + c;
                    if (sr < 0 || sr >= originalHeight || sc < 0 || sc >= originalWidth) { continue; }
                    int s = sr * stride + sc * px;
                    d.Ch[0][o] = src[s + ri]; d.Ch[1][o] = src[s + gi]; d.Ch[2][o] = src[s + bi];
                }
            }
            Items = new List<object> { d };
        }

        public void GenImageConst(string type, int width, int height)
        {
            Items = new List<object> { new ImageData(width, height, type, 1) };
        }

        /// <summary>Reads an image file: grey when all channels are equal, else three channels.</summary>
        public void ReadImage(string fileName)
        {
            Bitmap bmp;
            try { bmp = new Bitmap(fileName); }
            catch (Exception e) { throw new HalconException("ReadImage: cannot read " + fileName + ": " + e.Message, e); }
            using (bmp)
            {
                int w = bmp.Width, h = bmp.Height;
                byte[] px = new byte[w * h * 4];
                using (Bitmap b32 = new Bitmap(w, h, PixelFormat.Format32bppArgb))
                {
                    using (Graphics g = Graphics.FromImage(b32)) { g.DrawImage(bmp, 0, 0, w, h); }
                    BitmapData bd = b32.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    for (int r = 0; r < h; r++) { Marshal.Copy(bd.Scan0 + r * bd.Stride, px, r * w * 4, w * 4); }
                    b32.UnlockBits(bd);
                }
                // A file whose pixels are all grey becomes one channel here, so a colour file can
                // load with one channel, while HALCON's read_image keeps the colour channels the
                // file stores.
                bool grey = true;
                for (int i = 0; i < px.Length && grey; i += 4) { grey = px[i] == px[i + 1] && px[i] == px[i + 2]; }
                ImageData d = new ImageData(w, h, "byte", grey ? 1 : 3);
                for (int i = 0; i < w * h; i++)
                {
                    if (grey) { d.Ch[0][i] = px[4 * i]; continue; }
                    d.Ch[0][i] = px[4 * i + 2]; d.Ch[1][i] = px[4 * i + 1]; d.Ch[2][i] = px[4 * i];
                }
                Items = new List<object> { d };
            }
        }

        public void GetImageSize(out int width, out int height) { ImageData d = Img; width = d.Width; height = d.Height; }

        public void GetImageSize(out HTuple width, out HTuple height)
        {
            List<ImageData> l = All<ImageData>("GetImageSize");
            width = new HTuple(l.Select(x => x.Width).ToArray());
            height = new HTuple(l.Select(x => x.Height).ToArray());
        }

        /// <summary>Pointer to a low-address copy of the first channel; valid while this image lives.</summary>
        public IntPtr GetImagePointer1(out string type, out int width, out int height)
        {
            ImageData d = Img;
            type = d.Type; width = d.Width; height = d.Height;
            return d.Pointer();
        }
    }
}
