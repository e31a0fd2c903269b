/*
 * Declares the TWAIN codes and data layouts passed to DSM_Entry: enums of return, condition,
 * message, data-argument and item-type codes, and sequential layouts packed on 2 bytes. Many
 * members add second names, as properties or enum aliases, over one field or value. TW_FIX32
 * converts between float and 16.16 fixed point. One TW_CAPABILITY constructor allocates a zeroed
 * container on the global heap.
 */
using System;
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit
{
    // TWAIN 2.x codes and structures as the public specification (twain.h) defines them. Structures
    // passed as [In, Out] pData to DSM_Entry are classes; the obfuscated names the scan parts read
    // are properties over the spec fields.

    internal enum TwRC : ushort
    {
        /// <summary>
        /// The values run from Success 0 through ScannerLocked 11; the ushort base matches TWAIN's
        /// 16-bit return code.
        /// </summary>
        Success, Failure, CheckStatus, Cancel, DSEvent, NotDSEvent, XferDone, EndOfList,
        InfoNotSupported, DataNotAvailable, Busy, ScannerLocked,
        CustomBase = 0x8000
    }

    internal enum TwCC : ushort
    {
        /// <summary>
        /// Values count up from Success 0 to BadCap 6. Numbers 7 and 8 are unnamed, BadProtocol
        /// restarts at 9, and the rest run to NoMedia 29. The driver-range names that follow are
        /// 0x8001 to 0x8003.
        /// </summary>
        Success, Bummer, LowMemory, NoDS, MaxConnections, OperationError, BadCap,
        BadProtocol = 9, BadValue, SeqError, BadDest, CapUnsupported, CapBadOperation, CapSeqError,
        Denied, FileExists, FileNotFound, NotEmpty, PaperJam, PaperDoubleFeed, FileWriteError,
        CheckDeviceOnline, InterLock, DamagedCorner, FocusError, DocTooLight, DocTooDark, NoMedia,
        /// <summary>
        /// Not in twain.h: condition codes of the driver range.
        /// </summary>
        AdfCoverOpen = 0x8001, OutOfPaper, BadResolution
    }

    internal enum TwMsg : ushort
    {
        /// <summary>
        /// Null 0 through QuerySupport 8; MSG_GETCURRENT is a second name for 2.
        /// </summary>
        Null, Get, GetCurrent, GetDefault, GetFirst, GetNext, Set, Reset, QuerySupport,
        MSG_GETCURRENT = GetCurrent,
        /// <summary>
        /// Each group starts its own 0x100 block and counts up by one: XferReady 0x101 to
        /// DeviceEvent 0x104, OpenDSM 0x301, CloseDS 0x402, EnableDSUIOnly 0x503, StopFeeder 0x702.
        /// </summary>
        XferReady = 0x101, CloseDSReq, CloseDSOK, DeviceEvent,
        OpenDSM = 0x301, CloseDSM,
        OpenDS = 0x401, CloseDS, UserSelect,
        DisableDS = 0x501, EnableDS, EnableDSUIOnly,
        ProcessEvent = 0x601,
        EndXfer = 0x701, StopFeeder
    }

    internal enum TwDAT : ushort
    {
        /// <summary>
        /// Null 0 through XferGroup 10. Number 11 is unnamed; CustomDsData 12 to PassThru 15.
        /// Values that are set explicitly, such as ImageInfo 0x101 to ImageFileXfer 0x105 and
        /// Palette8 0x10A, do not depend on their order in the list.
        /// </summary>
        Null, Capability, Event, Identity, Parent, PendingXfers, SetupMemXfer, SetupFileXfer,
        Status, UserInterface, XferGroup, CustomDsData = 0xC, DeviceEvent, FileSystem, PassThru,
        EntryPoint = 0x403,
        ImageInfo = 0x101, ImageLayout, ImageMemXfer, ImageNativeXfer, ImageFileXfer,
        Palette8 = 0x10A, ExtImageInfo,
        /// <summary>
        /// Canon DR driver range (not in twain.h).
        /// </summary>
        CaErrorCode = 0x8001
    }

    internal enum TwTy : ushort
    {
        /// <summary>
        /// Int8 0 through Handle 15; Uint16 and TWTY_UINT16 equal 4, and Uint32 equals 5.
        /// </summary>
        Int8, Int16, Int32, UInt8, UInt16, UInt32, Bool, Fix32, Frame, Str32, Str64, Str128, Str255,
        Str1024, Uni512, Handle,
        Uint16 = UInt16, TWTY_UINT16 = UInt16, Uint32 = UInt32
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct TW_FIX32
    {
        /// <summary>
        /// Whole is the signed integer part and Frac the unsigned fraction in units of 1/65536.
        /// </summary>
        internal Int16 Whole;
        internal UInt16 Frac;

        internal float ToFloat()
        {
            // For example, Whole 1 and Frac 32768 give 1.5; Whole -2 and Frac 32768 give -1.5.
            return Whole + Frac / 65536f;
        }

        internal float GetValue()
        {
            return ToFloat();
        }

        /// <summary>
        /// The value is rounded half away from zero, then split into 16.16. For 1.5, 98304.5
        /// truncates to 98304, giving Whole 1 and Frac 32768. For -1.5, -98304.5 truncates to
        /// -98304, and the arithmetic shift gives Whole -2 with Frac 32768. Whole parts outside
        /// -32768 to 32767 lose their high bits in the Int16 cast.
        /// </summary>
        internal void InitFromFloat(float value)
        {
            int n = (int)(value * 65536f + (value < 0 ? -0.5f : 0.5f));
            Whole = (Int16)(n >> 16);
            Frac = (UInt16)(n & 0xFFFF);
        }

        internal void SetFloat(float value)
        {
            InitFromFloat(value);
        }

        internal void SetValue(float value)
        {
            InitFromFloat(value);
        }

        /// <summary>
        /// Keeps the whole part only.
        /// </summary>
        internal void SetWhole()
        {
            // Because Frac is never negative, this rounds down rather than toward zero: -1.5
            // (Whole -2, Frac 32768) becomes -2.
            Frac = 0;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct TW_FRAME
    {
        /// <summary>
        /// Four 4-byte fixed values in left, top, right, bottom order, 16 bytes in all.
        /// </summary>
        internal TW_FIX32 Left;
        internal TW_FIX32 Top;
        internal TW_FIX32 Right;
        internal TW_FIX32 Bottom;

        internal void Reset()
        {
            // Sets all four edges to zero.
            Left = Top = Right = Bottom = default(TW_FIX32);
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
    internal class TwIdentity
    {
        internal UInt32 Id;
        internal TW_VERSION ProtocolVersion;
        internal UInt16 ProtocolMajor;
        internal UInt16 ProtocolMinor;
        internal UInt32 SupportedGroups;
        /// <summary>
        /// Each string takes 34 bytes inline; ByValTStr keeps room for a terminator, so at most 33
        /// characters are passed.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
        internal String Manufacturer;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
        internal String ProductFamily;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
        internal String ProductName;

        internal TW_VERSION Version
        {
            get { return ProtocolVersion; }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class TW_CAPABILITY
    {
        internal UInt16 Cap;
        internal UInt16 ConType;
        internal IntPtr hContainer;

        internal TW_CAPABILITY()
        {
        }

        /// <summary>
        /// hContainer stays zero here; only the three-argument constructor allocates.
        /// </summary>
        internal TW_CAPABILITY(UInt16 cap, UInt16 conType)
        {
            Cap = cap;
            ConType = conType;
        }

        /// <summary>
        /// Allocates a zeroed container of the given size on the global heap; the DSM call that
        /// takes it frees it.
        /// </summary>
        internal TW_CAPABILITY(UInt16 cap, UInt16 conType, int containerSize)
            : this(cap, conType)
        {
            // A negative containerSize becomes a very large UInt32 through the cast; -1, for
            // example, becomes 4294967295.
            hContainer = NativeMethods.GlobalAlloc(0x42, (UInt32)containerSize);
        }

        /// <summary>
        /// CapId, ContainerType and ContainerData are second names for Cap, ConType and hContainer.
        /// </summary>
        internal UInt16 CapId
        {
            get { return Cap; }
            set { Cap = value; }
        }

        internal UInt16 ContainerType
        {
            get { return ConType; }
            set { ConType = value; }
        }

        internal IntPtr ContainerData
        {
            get { return hContainer; }
            set { hContainer = value; }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class TW_IMAGEINFO
    {
        internal TW_FIX32 XResolution;
        internal TW_FIX32 YResolution;
        internal Int32 ImageWidth;
        internal Int32 ImageLength;
        internal Int16 SamplesPerPixel;
        /// <summary>
        /// The field starts as an 8-element array, so the marshalled layout always has all eight
        /// slots.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal Int16[] BitsPerSample = new Int16[8];
        internal Int16 BitsPerPixel;
        internal UInt16 Planar;
        internal Int16 PixelType;
        internal UInt16 Compression;

        /// <summary>
        /// The n-prefixed properties are second names over the fields above.
        /// </summary>
        internal TW_FIX32 nXResolution { get { return XResolution; } set { XResolution = value; } }
        internal TW_FIX32 nYResolution { get { return YResolution; } set { YResolution = value; } }
        internal Int32 nWidth { get { return ImageWidth; } set { ImageWidth = value; } }
        internal Int32 nHeight { get { return ImageLength; } set { ImageLength = value; } }
        internal Int16 nDepth { get { return BitsPerPixel; } set { BitsPerPixel = value; } }
        internal Int16 nPixelType { get { return PixelType; } set { PixelType = value; } }
        internal UInt16 nCompression { get { return Compression; } set { Compression = value; } }

        /// <summary>
        /// BitsPerSample is replaced with a new array rather than cleared, so a reference to the
        /// old array keeps its old values.
        /// </summary>
        internal void reset()
        {
            XResolution = YResolution = default(TW_FIX32);
            ImageWidth = ImageLength = 0;
            SamplesPerPixel = BitsPerPixel = PixelType = 0;
            BitsPerSample = new Int16[8];
            Planar = Compression = 0;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class TW_IMAGELAYOUT
    {
        internal TW_FRAME Frame;
        internal UInt32 DocumentNumber;
        internal UInt32 PageNumber;
        internal UInt32 FrameNumber;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class TW_IMAGEMEMXFER
    {
        /// <summary>
        /// With 2-byte packing, BytesPerRow sits at offset 2 right after Compression, with no
        /// padding up to 4.
        /// </summary>
        internal UInt16 Compression;
        internal UInt32 BytesPerRow;
        internal UInt32 Columns;
        internal UInt32 Rows;
        internal UInt32 XOffset;
        internal UInt32 YOffset;
        internal UInt32 BytesWritten;
        internal TW_MEMORY Memory;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class TW_PENDINGXFERS
    {
        /// <summary>
        /// EOJ follows Count at offset 2 because of the 2-byte packing.
        /// </summary>
        internal UInt16 Count;
        internal UInt32 EOJ;

    }

    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
    internal class TW_SETUPFILEXFER
    {
        /// <summary>
        /// The name takes 256 bytes inline, so at most 255 characters; Format holds a TWFF code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        internal String FileName;
        internal UInt16 Format;
        internal Int16 VRefNum;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class TW_SETUPMEMXFER
    {
        internal UInt32 MinBufSize;
        internal UInt32 MaxBufSize;
        internal UInt32 Preferred;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class TW_PALETTE8
    {
        /// <summary>
        /// Colors always has 256 entries, whatever NumColors says.
        /// </summary>
        internal UInt16 NumColors;
        internal UInt16 PaletteType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        internal TW_ELEMENT8[] Colors = new TW_ELEMENT8[256];
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class TW_EVENT
    {
        internal IntPtr pEvent;
        internal UInt16 TWMessage;

    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class TW_USERINTERFACE
    {
        /// <summary>
        /// ShowUI and ModalUI are 16-bit values where 0 means false and any other value means true.
        /// </summary>
        internal UInt16 ShowUI;
        internal UInt16 ModalUI;
        internal IntPtr hParent;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class TW_STATUS
    {
        internal UInt16 ConditionCode;
        internal UInt16 Data;
    }

    /// <summary>
    /// These stdcall delegate types describe the memory functions the DSM returns in TW_ENTRYPOINT.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal delegate IntPtr DSM_MEMALLOCATE(UInt32 size);
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal delegate void DSM_MEMFREE(IntPtr handle);
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal delegate IntPtr DSM_MEMLOCK(IntPtr handle);
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    internal delegate void DSM_MEMUNLOCK(IntPtr handle);

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class TW_ENTRYPOINT
    {
        /// <summary>
        /// Size is the byte size of the whole structure, which the caller fills in before asking
        /// for the entry points.
        /// </summary>
        internal UInt32 Size;
        internal IntPtr DSMEntry;
        /// <summary>
        /// The delegate fields are marshalled as native function pointers, so calling one calls
        /// into the DSM.
        /// </summary>
        internal DSM_MEMALLOCATE MemAllocate;
        internal DSM_MEMFREE MemFree;
        internal DSM_MEMLOCK MemLock;
        internal DSM_MEMUNLOCK MemUnlock;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class TW_CUSTOMDSDATA
    {
        /// <summary>
        /// InfoLength gives the number of bytes held in the hData block.
        /// </summary>
        internal UInt32 InfoLength;
        internal IntPtr hData;
    }
}
