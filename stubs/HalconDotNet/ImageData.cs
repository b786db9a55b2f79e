// Part of the replacement of the HALCON .NET library (namespace HalconDotNet), written for this project: image pixels.
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace HalconDotNet
{
    /// <summary>One image: size, pixel type ("byte", "real", "complex", ...), one float array per channel (complex: 2 per pixel), domain.</summary>
    internal sealed class ImageData
    {
        internal int Width, Height;
        internal string Type;
        internal float[][] Ch;
        /// <summary>The domain; null is the full image.</summary>
        internal RegionData Domain;
        private IntPtr low;
        private long lowSize;

        internal ImageData(int w, int h, string type, int channels)
        {
            if (w <= 0 || h <= 0) { throw new HalconException("image size " + w + " x " + h + " is invalid"); }
            Width = w; Height = h; Type = type;
            int per = type == "complex" ? 2 : 1;
            Ch = new float[channels][];
            for (int i = 0; i < channels; i++) { Ch[i] = new float[w * h * per]; }
        }

        ~ImageData() { if (low != IntPtr.Zero) { LowMemory.Free(low, lowSize); } }

        /// <summary>An image of the same size and domain with fresh channels.</summary>
        internal ImageData Like(int channels = -1)
        {
            return new ImageData(Width, Height, Type, channels < 0 ? Ch.Length : channels) { Domain = Domain };
        }

        /// <summary>The same pixels (shared, never changed after creation) with another domain.</summary>
        internal ImageData WithDomain(RegionData domain)
        {
            ImageData d = (ImageData)MemberwiseClone();
            d.low = IntPtr.Zero; d.Domain = domain;
            return d;
        }

        internal ImageData Copy()
        {
            ImageData d = Like();
            for (int i = 0; i < Ch.Length; i++) { Array.Copy(Ch[i], d.Ch[i], Ch[i].Length); }
            return d;
        }

        internal RegionData FullDomain { get { return Domain ?? RegionData.Of(Enumerable.Range(0, Height).Select(r => new Run(r, 0, Width - 1))); } }

        /// <summary>Rounds and saturates a value to the pixel type.</summary>
        internal float Fit(double v)
        {
            switch (Type)
            {
                case "byte": return (float)Math.Max(0, Math.Min(255, Math.Round(v)));
                case "int2": return (float)Math.Max(-32768, Math.Min(32767, Math.Round(v)));
                case "uint2": return (float)Math.Max(0, Math.Min(65535, Math.Round(v)));
                case "int4": return (float)Math.Round(v);
                default: return (float)v;
            }
        }

        /// <summary>The first channel rounded and saturated to bytes.</summary>
        internal byte[] Bytes() { return Ch[0].Select(x => (byte)Math.Max(0, Math.Min(255, Math.Round(x)))).ToArray(); }

        /// <summary>Low-address copy of the first channel ("byte" as bytes, else as floats); lives as long as the image.</summary>
        internal IntPtr Pointer()
        {
            if (low != IntPtr.Zero) { return low; }
            float[] c = Ch[0];
            bool bytes = Type == "byte";
            lowSize = (long)c.Length * (bytes ? 1 : 4);
            IntPtr p = LowMemory.Alloc(lowSize);
            if (bytes) { Marshal.Copy(Bytes(), 0, p, c.Length); }
            else { Marshal.Copy(c, 0, p, c.Length); }
            low = p;
            return p;
        }
    }
}
