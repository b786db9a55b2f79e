// Part of the replacement of the HALCON .NET library (namespace HalconDotNet), written for this project.
// Pixel buffers whose address the tools pass on as a 32-bit int (HexSight and HALCON image pointers) must
// lie below 2^31, as they did in the 32-bit original: they are mapped with libc mmap at a low hint address.
using System;
using System.Runtime.InteropServices;

namespace HalconDotNet
{
    /// <summary>Allocates zeroed pixel buffers below 2^31 and frees them.</summary>
    public static class LowMemory
    {
        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

        [DllImport("libc", SetLastError = true)]
        private static extern int munmap(IntPtr addr, UIntPtr length);

        private const int PROT_READ_WRITE = 0x3;
        private const int MAP_PRIVATE_ANONYMOUS_FIXED_NOREPLACE = 0x22 | 0x100000;
        private const long PAGE = 4096;
        private static long nextHint = 0x10000000;
        private static readonly object sync = new object();

        /// <summary>Maps a zeroed buffer of at least size bytes whose address fits in an int.</summary>
        public static IntPtr Alloc(long size)
        {
            long len = Math.Max(PAGE, (size + PAGE - 1) / PAGE * PAGE);
            lock (sync)
            {
                for (int tries = 0; tries < 4096; tries++)
                {
                    if (nextHint + len >= int.MaxValue) { nextHint = 0x10000000; }
                    IntPtr p = mmap(new IntPtr(nextHint), new UIntPtr((ulong)len), PROT_READ_WRITE, MAP_PRIVATE_ANONYMOUS_FIXED_NOREPLACE, -1, IntPtr.Zero);
                    long addr = p.ToInt64();
                    nextHint += len + PAGE;
                    if (addr != -1 && addr > 0 && addr + len < int.MaxValue) { return p; }
                    if (addr != -1 && addr > 0) { munmap(p, new UIntPtr((ulong)len)); }
                }
            }
            throw new OutOfMemoryException("no pixel buffer below 2^31 is free");
        }

        /// <summary>Unmaps a buffer that Alloc returned for the same size.</summary>
        public static void Free(IntPtr p, long size)
        {
            if (p == IntPtr.Zero) { return; }
            long len = Math.Max(PAGE, (size + PAGE - 1) / PAGE * PAGE);
            munmap(p, new UIntPtr((ulong)len));
        }
    }
}
