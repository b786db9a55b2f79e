// Replacement of the HexSight class library (COM namespace HSCLASSLIBRARYLib), written for this project:
// a database of views and images by name, 8-bit grey or 32-bit colour pixel buffers below 2^31, and the
// pixel sizes of a calibration.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using HalconDotNet;

namespace HSCLASSLIBRARYLib
{
    public enum hsImageType
    {
        hsImage8bpp = 0,
        hsImage32bppRgb = 1,
    }

    /// <summary>Pixel size of an image in world units.</summary>
    public class HSCalibration
    {
        public double AveragePixelWidth = 1;
        public double AveragePixelHeight = 1;
    }

    /// <summary>A named group of images.</summary>
    public class HSView
    {
        public readonly Dictionary<string, HSImage> Images = new Dictionary<string, HSImage>();
    }

    /// <summary>Views and their images by name.</summary>
    public class HSDatabase
    {
        private readonly Dictionary<string, HSView> views = new Dictionary<string, HSView>();

        /// <summary>The process has one database: the displays show its images.</summary>
        public HSDatabase()
        {
            HSDISPLAYLib.HSDisplay.Database = this;
        }

        public int Handle { get { return GetHashCode(); } }

        public HSView this[string viewName]
        {
            get { HSView v; return viewName != null && views.TryGetValue(viewName, out v) ? v : null; }
        }

        public HSView AddView(string viewName)
        {
            HSView v = this[viewName];
            if (v == null) { v = new HSView(); views[viewName] = v; }
            return v;
        }

        public HSImage AddImage(string viewName, string imageName)
        {
            return AddImage(viewName, imageName, hsImageType.hsImage8bpp);
        }

        public HSImage AddImage(string viewName, string imageName, hsImageType type)
        {
            HSImage im = new HSImage { Type = type };
            AddView(viewName).Images[imageName] = im;
            return im;
        }

        public void RemoveImage(string viewName, string imageName)
        {
            HSView v = this[viewName];
            if (v != null) { v.Images.Remove(imageName); }
        }

        /// <summary>The image of that view and name, or null.</summary>
        public HSImage GetImage(string viewName, string imageName)
        {
            HSView v = this[viewName];
            HSImage im;
            return v != null && imageName != null && v.Images.TryGetValue(imageName, out im) ? im : null;
        }
    }

    /// <summary>An 8-bit grey or 32-bit colour (R, G, B, x per pixel, HALCON's "rgbx") image whose buffer lies below 2^31.</summary>
    public class HSImage
    {
        private IntPtr owned = IntPtr.Zero;
        private long ownedSize;

        public hsImageType Type;
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int RawImagePointer { get; private set; }
        public HSCalibration Calibration = new HSCalibration();

        public int BytesPerPixel { get { return Type == hsImageType.hsImage32bppRgb ? 4 : 1; } }

        /// <summary>Allocates a zeroed buffer of the given size and the current type.</summary>
        public void Create(int databaseHandle, int width, int height)
        {
            if (owned != IntPtr.Zero) { LowMemory.Free(owned, ownedSize); }
            ownedSize = (long)width * height * BytesPerPixel;
            owned = LowMemory.Alloc(ownedSize);
            Width = width;
            Height = height;
            RawImagePointer = owned.ToInt32();
        }

        /// <summary>Uses a buffer of another owner without copying it.</summary>
        public void AttachImagePointer(int pointer, int width, int height)
        {
            Width = width;
            Height = height;
            RawImagePointer = pointer;
        }

        /// <summary>Copies the pixels of a byte array (one row after the other) into the buffer.</summary>
        public void CopyFromSafeArray(Array data)
        {
            byte[] bytes = data as byte[];
            if (bytes == null || RawImagePointer == 0) { return; }
            Marshal.Copy(bytes, 0, new IntPtr(RawImagePointer), (int)Math.Min(bytes.Length, (long)Width * Height * BytesPerPixel));
        }

        /// <summary>Loads a bmp, png or jpg file: grey when every pixel is grey, else 32-bit colour.</summary>
        public bool Load(string fileName)
        {
            try
            {
                using (Bitmap src = new Bitmap(fileName))
                using (Bitmap bmp = src.Clone(new Rectangle(0, 0, src.Width, src.Height), PixelFormat.Format32bppArgb))
                {
                    BitmapData bd = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    byte[] px = new byte[bmp.Width * bmp.Height * 4];
                    for (int y = 0; y < bmp.Height; y++)
                    {
                        Marshal.Copy(bd.Scan0 + y * bd.Stride, px, y * bmp.Width * 4, bmp.Width * 4);
                    }
                    bmp.UnlockBits(bd);
                    bool grey = true;
                    for (int i = 0; i < px.Length && grey; i += 4)
                    {
                        grey = px[i] == px[i + 1] && px[i] == px[i + 2];
                    }
                    Type = grey ? hsImageType.hsImage8bpp : hsImageType.hsImage32bppRgb;
                    Create(0, bmp.Width, bmp.Height);
                    if (grey)
                    {
                        byte[] g = new byte[bmp.Width * bmp.Height];
                        for (int i = 0; i < g.Length; i++) { g[i] = px[i * 4]; }
                        px = g;
                    }
                    else
                    {
                        for (int i = 0; i < px.Length; i += 4) { byte b = px[i]; px[i] = px[i + 2]; px[i + 2] = b; }
                    }
                    Marshal.Copy(px, 0, owned, px.Length);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
