/*
 * Collects low-level helpers the scan code shares. They cover Win32 global memory and message-loop
 * calls with the layouts those need, TWAIN item sizes and value decoding, typed reads from a
 * locked container, a licence check, the formatting culture and the Epson and Canon extension
 * types. TwainMemory builds on TwainType: the item size chooses how many bytes to read, then
 * TwainType turns that raw 32-bit value into the item type's number. StructLayout and Pack fix
 * each field's offset, so reordering fields changes the bytes that native code sees.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit
{
    /// <summary>
    /// kernel32 and user32 calls and the bitmap structures of the scan code.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Mirrors the Win32 MSG with its POINT split into ptX and ptY. GetMessage fills it through
        /// ref, and TranslateMessage and DispatchMessage read it back, so field order and sizes
        /// must match.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct MSG
        {
            internal IntPtr hwnd;
            internal uint message;
            internal IntPtr wParam;
            internal IntPtr lParam;
            internal uint time;
            internal int ptX;
            internal int ptY;
        }

        /// <summary>
        /// With Pack = 2 these fields add to 40 bytes (4+4+4+2+2+4+4+4+4+4+4), the size the biSize
        /// field of such a header holds.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        internal struct BITMAPINFOHEADER
        {
            internal uint biSize;
            internal int biWidth;
            internal int biHeight;
            internal ushort biPlanes;
            internal ushort biBitCount;
            internal uint biCompression;
            internal uint biSizeImage;
            internal int biXPelsPerMeter;
            internal int biYPelsPerMeter;
            internal uint biClrUsed;
            internal uint biClrImportant;
        }

        /// <summary>
        /// The older header: 4+2+2+2+2 = 12 bytes, with 16-bit width and height.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        internal struct BITMAPCOREHEADER
        {
            internal uint bcSize;
            internal ushort bcWidth;
            internal ushort bcHeight;
            internal ushort bcPlanes;
            internal ushort bcBitCount;
        }

        /// <summary>
        /// A 4-byte palette entry in blue, green, red, reserved order. RGBTRIPLE below is the
        /// 3-byte pixel in the same blue-first order; Pack = 1 keeps it at 3 bytes with no padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct RGBQUAD
        {
            internal byte rgbBlue;
            internal byte rgbGreen;
            internal byte rgbRed;
            internal byte rgbReserved;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct RGBTRIPLE
        {
            internal byte rgbtBlue;
            internal byte rgbtGreen;
            internal byte rgbtRed;
        }

        [DllImport("kernel32", ExactSpelling = true)]
        internal static extern IntPtr GlobalAlloc(uint uFlags, UIntPtr dwBytes);

        /// <summary>
        /// Widens a 32-bit byte count to UIntPtr, so callers can pass uint sizes such as a DIB's
        /// image size without casting.
        /// </summary>
        internal static IntPtr GlobalAlloc(uint uFlags, uint dwBytes)
        {
            return GlobalAlloc(uFlags, (UIntPtr)dwBytes);
        }

        [DllImport("kernel32", ExactSpelling = true)]
        internal static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32", ExactSpelling = true)]
        internal static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32", ExactSpelling = true)]
        internal static extern IntPtr GlobalFree(IntPtr hMem);

        /// <summary>
        /// RtlMoveMemory: copies count bytes; the areas may overlap.
        /// </summary>
        internal static unsafe void CopyMemory(IntPtr dest, IntPtr src, uint count)
        {
            // MemoryCopy takes the source first and the destination second, with count as the
            // destination capacity; the caller must make sure dest holds count bytes.
            Buffer.MemoryCopy(src.ToPointer(), dest.ToPointer(), count, count);
        }

        /// <summary>
        /// Returns false once WM_QUIT is retrieved, which ends a get, translate and dispatch loop.
        /// ExactSpelling turns off the A/W suffix search, so the wide entry points are named
        /// explicitly.
        /// </summary>
        [DllImport("user32", EntryPoint = "GetMessageW", ExactSpelling = true)]
        internal static extern bool GetMessage(ref MSG msg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax);

        [DllImport("user32", ExactSpelling = true)]
        internal static extern bool TranslateMessage(ref MSG msg);

        [DllImport("user32", EntryPoint = "DispatchMessageW", ExactSpelling = true)]
        internal static extern IntPtr DispatchMessage(ref MSG msg);
    }

    /// <summary>
    /// Sizes and values of TWAIN item types.
    /// </summary>
    internal static class TwainType
    {
        /// <summary>
        /// Gives the byte size of one item as stored in a container. String types reserve room past
        /// their length; Str32 is 34 bytes, like the halftone buffer SetBinarization fills. Handle
        /// follows the process pointer size, and any other type gives 0.
        /// </summary>
        internal static int SizeOfTwType(TwTy type)
        {
            switch (type)
            {
                case TwTy.Int8:
                case TwTy.UInt8:
                    return 1;
                case TwTy.Int16:
                case TwTy.UInt16:
                case TwTy.Bool:
                    return 2;
                case TwTy.Int32:
                case TwTy.UInt32:
                case TwTy.Fix32:
                    return 4;
                case TwTy.Frame:
                    return 16;
                case TwTy.Str32:
                    return 34;
                case TwTy.Str64:
                    return 66;
                case TwTy.Str128:
                    return 130;
                case TwTy.Str255:
                    return 256;
                case TwTy.Str1024:
                    return 1026;
                case TwTy.Uni512:
                    return 1024;
                case TwTy.Handle:
                    return IntPtr.Size;
            }
            return 0;
        }

        /// <summary>
        /// The value of a 32-bit container item read as its item type.
        /// </summary>
        internal static float ExtractTypeFromUInt32(UInt32 value, TwTy type)
        {
            switch (type)
            {
                case TwTy.Int8:
                    return (sbyte)value;
                case TwTy.UInt8:
                    return (byte)value;
                case TwTy.Int16:
                    return (short)value;
                case TwTy.UInt16:
                case TwTy.Bool:
                    return (ushort)value;
                case TwTy.Int32:
                    return (int)value;
                case TwTy.Fix32:
                    // A Fix32 value keeps the signed whole part in its low 16 bits and the
                    // fraction, in 65536ths, in its high 16 bits. For example, 0x80000096 gives
                    // 150 + 32768 / 65536 = 150.5.
                    return (short)(value & 0xFFFF) + (value >> 16) / 65536f;
            }
            // UInt32 and any other type come back as the plain unsigned value.
            return value;
        }
    }

    /// <summary>
    /// Reads items out of a locked container.
    /// </summary>
    internal static class TwainMemory
    {
        /// <summary>
        /// Copies size bytes starting offset bytes past pointer; the container memory must stay
        /// locked during the copy.
        /// </summary>
        internal static byte[] ByteArrayFromIntPtr(int size, IntPtr pointer, int offset)
        {
            byte[] bytes = new byte[size];
            Marshal.Copy(IntPtr.Add(pointer, offset), bytes, 0, size);
            return bytes;
        }

        internal static int ExtractTypeFromIntPtr(TwTy type, IntPtr pointer, int offset)
        {
            // The cast truncates toward zero, so a Fix32 item of 150.5 reads as 150.
            return (int)FloatFromIntPtr(type, pointer, offset);
        }

        internal static float FloatFromIntPtr(TwTy type, IntPtr pointer, int offset)
        {
            int size = TwainType.SizeOfTwType(type);
            // Reads 1 byte or 2 bytes when the type has that size, and 4 bytes for every other
            // size.
            uint raw = size == 1 ? Marshal.ReadByte(pointer, offset) : size == 2 ? (ushort)Marshal.ReadInt16(pointer, offset) : (uint)Marshal.ReadInt32(pointer, offset);
            return TwainType.ExtractTypeFromUInt32(raw, type);
        }

        internal static TW_FIX32 FIXToTW_FIX32(TwTy type, IntPtr pointer, int offset)
        {
            TW_FIX32 fix32 = new TW_FIX32();
            if (type == TwTy.Fix32)
            {
                // A Fix32 item is copied exactly from its two halves, whole then fraction, with no
                // rounding through float; other types go through their float value.
                fix32.Whole = Marshal.ReadInt16(pointer, offset);
                fix32.Frac = (UInt16)Marshal.ReadInt16(pointer, offset + 2);
            }
            else
            {
                fix32.InitFromFloat(FloatFromIntPtr(type, pointer, offset));
            }
            return fix32;
        }
    }

    /// <summary>
    /// Trial licence check. No licence key exists for this build, so it always answers not
    /// licensed.
    /// </summary>
    internal static class TrialLicense
    {
        internal static bool ActivationCheck()
        {
            return false;
        }
    }

    internal static class CultureHelper
    {
        internal static IFormatProvider GetCulture()
        {
            // The invariant culture keeps number formatting and parsing the same on every machine;
            // for example, 1.5 is never written 1,5.
            return CultureInfo.InvariantCulture;
        }
    }

    // Epson and Canon driver extensions; the layouts follow how the scan code fills them.
    internal enum EpTwDAT : ushort
    {
        /// <summary>
        /// LampControlSetting takes 0x8002 by implicit increment.
        /// </summary>
        ImageLayout = 0x8001, LampControlSetting
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class EpTwainData
    {
        internal short Brightness;
        internal TW_FIX32 Width;
        internal TW_FIX32 Height;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class EpTwainDataEx
    {
        internal ushort FrameNumber;
        internal ushort DocumentNumber;
        internal TW_FIX32 Resolution;
        internal ushort DuplexEnabled;
        internal ushort DuplexSide;
        internal ushort ImageNumber;
        internal ushort LightSource;
        internal ushort FrameAttributes;
        internal ushort DataSource;
        internal TW_FIX32 Brightness;
        internal TW_FIX32 Contrast;
        internal TW_FIX32 Threshold;
        internal ushort LampEnabled;
        internal EpTwainData LampControlInfo = new EpTwainData();
        internal ushort SharpnessEnabled;
        internal ushort SmoothingEnabled;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class CA_ERRORINFO
    {
        internal uint ErrorCode;
    }

    /// <summary>
    /// Numbered from Cancel = 1 by implicit increment, so BadSetup is 10. Both this enum and
    /// CA_ERRORINFO.ErrorCode are uint, so a stored code casts straight to CaTwEC.
    /// </summary>
    internal enum CaTwEC : uint
    {
        Cancel = 1, NoMem, ScannerNotEnoughMemory, NotReady, NoPage, Cover, Jam, MultiFeed,
        NotFoundLibrary, BadSetup
    }
}
