/*
 * Managed mirrors of native structures for interop: TW_ types shaped like TWAIN containers,
 * version and memory records, and TWEP_ records that carry image-buffer descriptions, areas and
 * status codes across native calls. None has methods; field order, field types and the layout
 * attributes fix every byte offset, so reordering, retyping or removing a field moves all later
 * fields. All but three types use Pack = 2, which puts a 4-byte field straight after a 2-byte one;
 * the three without StructLayout get default sequential layout and platform packing. Changing an
 * embedded record such as TWEP_DETECTIONDATA shifts every struct that embeds it.
 */
using System;
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit
{
    /// <summary>
    /// There is no StructLayout attribute, so the default sequential layout with default packing
    /// applies. In a 64-bit process, hWnd starts at offset 8 after 4 bytes of padding, unlike in
    /// the Pack = 2 structs below.
    /// </summary>
    internal struct TWAINBATCHSEPDLGINFO
    {
        internal UInt32 cbSize;
        internal IntPtr hWnd;
        /// <summary>
        /// LPStr marshals a pointer to a null-terminated ANSI copy of the string rather than inline
        /// characters, so the field is pointer-sized.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        internal string lpCaption;
        internal UInt32 dwFlags;
    }

    /// <summary>
    /// Also uses the default layout; the four Int16 fields fill the 8 bytes after the 4-byte
    /// Handle, so FilmType begins at offset 12.
    /// </summary>
    internal struct TWEP_AUTOEXPOSURE
    {
        internal UInt32 Handle;
        internal Int16 Left;
        internal Int16 Top;
        internal Int16 Right;
        internal Int16 Bottom;
        internal UInt16 FilmType;
        internal UInt16 PreScanGamma;
        internal TW_FIX32 ScreenGamma;
        internal UInt16 GrayBalance;
        internal UInt16 Reserved;
    };

    /// <summary>
    /// Begins with an embedded TWEP_DETECTIONDATA, so every later offset depends on that struct's
    /// size, which in turn depends on the width of IntPtr.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_AUTOLOCATE
    {
        internal TWEP_DETECTIONDATA DetectionData;
        internal Int32 ImageStartPos;
        internal UInt16 IsWholeImage;
        internal UInt16 IsPaperSizeImage;
        internal Int32 WholeAreaWidth;
        internal Int32 WholeAreaHeight;
        internal Int32 ImageXOffset;
        internal Int32 ImageYOffset;
        internal TWEP_LRECT DetectionArea;
        internal UInt32 ModelID;
        internal UInt16 ConnectedUnitType;
        internal TWEP_LRECT ResultArea;
        internal Int32 Status;
        internal Int32 Reserved;
    }

    /// <summary>
    /// ModelID and PageSkipLevel take 8 bytes, so DetectionData starts at offset 8. With Pack = 2,
    /// Status follows the 2-byte IsBlankPage directly instead of being aligned to 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_BLANKPAGE
    {
        internal UInt32 ModelID;
        internal Int32 PageSkipLevel;
        internal TWEP_DETECTIONDATA DetectionData;
        internal UInt16 IsBlankPage;
        internal Int32 Status;
    }

    /// <summary>
    /// Uses explicit offsets. ImageType and FilmType both sit at offset 10, so they are two names
    /// for the same 16 bits and writing one changes the other. The gaps match the nested sizes:
    /// RequestMargin at 26 and ActualMargin at 42 leave 16 bytes for four TW_FIX32 values, and
    /// LocationData at 58 with Status at 96 leaves 38 bytes, which is TWEP_LOCATIONDATA under Pack
    /// = 2.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_CALCMARGIN
    {
        [FieldOffset(0)]
        internal UInt32 ModelID;
        [FieldOffset(4)]
        internal UInt16 ScannedUnitType;
        [FieldOffset(6)]
        internal UInt16 HolderType;
        [FieldOffset(8)]
        internal UInt16 LightPath;
        [FieldOffset(10)]
        internal Int16 ImageType;
        [FieldOffset(10)]
        internal Int16 FilmType;
        [FieldOffset(12)]
        internal Int32 ImageWidth;
        [FieldOffset(16)]
        internal Int32 ImageLength;
        [FieldOffset(20)]
        internal Int32 ImageResolution;
        [FieldOffset(24)]
        internal Int16 MarginSizeID;
        [FieldOffset(26)]
        internal TWEP_FRECT RequestMargin;
        [FieldOffset(42)]
        internal TWEP_FRECT ActualMargin;
        [FieldOffset(58)]
        internal TWEP_LOCATIONDATA LocationData;
        [FieldOffset(96)]
        internal Int32 Status;
        [FieldOffset(100)]
        internal Int32 Reserved;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_COLORFILTER
    {
        internal UInt32 HueMin;
        internal UInt32 HueMax;
        internal Int32 Sensitivity;
        internal Int32 Intensity;
    }

    /// <summary>
    /// ItemList is marshaled as exactly five inline TWEP_COLORFILTER records of 16 bytes each, with
    /// NumItems kept as a separate count before them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_COLORFILTERARRAY
    {
        internal Int32 NumItems;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        internal TWEP_COLORFILTER[] ItemList;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_COLORSMOOTHING
    {
        internal UInt32 Handle;
        internal Int32 LeftX;
        internal Int32 LeftY;
        internal Int32 TopX;
        internal Int32 TopY;
        internal Int32 RightX;
        internal Int32 RightY;
        internal Int32 BottomX;
        internal Int32 BottomY;
        internal UInt32 Reserved;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_DETECTFILMHOLDER
    {
        internal TWEP_DETECTIONDATA DetectionData;
        internal UInt32 ModelID;
        internal UInt16 ConnectedUnitType;
        internal UInt16 IsFilmHolder;
        internal Int32 Status;
        internal Int32 Reserved;
    }

    /// <summary>
    /// The fixed offsets match a 4-byte IntPtr: DetectionData takes 22 bytes (0 to 21), and
    /// hImageInfo takes 46 to 49 before Status at 50. With 8-byte pointers, TWEP_DETECTIONDATA
    /// alone is 26 bytes, so these offsets would no longer line up.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_DETECTIMAGEINFO
    {
        [FieldOffset(0)]
        internal TWEP_DETECTIONDATA DetectionData;
        [FieldOffset(22)]
        internal UInt32 ModelID;
        [FieldOffset(26)]
        internal UInt16 ConnectedUnitType;
        [FieldOffset(28)]
        internal UInt16 ScannedUnitType;
        [FieldOffset(30)]
        internal UInt16 DocumentSource;
        [FieldOffset(32)]
        internal UInt16 HolderType;
        [FieldOffset(34)]
        internal UInt16 LightPath;
        [FieldOffset(36)]
        internal UInt16 FilmSize1;
        [FieldOffset(38)]
        internal UInt16 FilmSize2;
        [FieldOffset(40)]
        internal UInt16 FilmSize3;
        [FieldOffset(42)]
        internal UInt16 FilmSize4;
        /// <summary>
        /// ImageType and FilmType share offset 44, the same 16 bits under two names.
        /// </summary>
        [FieldOffset(44)]
        internal Int16 ImageType;
        [FieldOffset(44)]
        internal Int16 FilmType;
        [FieldOffset(46)]
        internal IntPtr hImageInfo;
        [FieldOffset(50)]
        internal Int32 Status;
        [FieldOffset(54)]
        internal Int32 Reserved;
    }

    /// <summary>
    /// Sequential with Pack = 2: ImageDataType follows the pointer, and the four 32-bit fields
    /// follow it with no padding. The struct is therefore 4 + 2 + 16 = 22 bytes with a 4-byte
    /// IntPtr, and 26 bytes with an 8-byte one.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_DETECTIONDATA
    {
        internal IntPtr pImageBaseAddr;
        internal UInt16 ImageDataType;
        internal Int32 ImageWidth;
        internal Int32 ImageLength;
        internal UInt32 ImageRowByte;
        internal Int32 ImageResolution;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_DETECTIONINFO
    {
        internal TWEP_LOCATIONDATA LocationData;
        internal UInt16 ColorType;
        internal UInt16 RotateAngle;
        internal Int32 Status;
        internal Int32 Reserved;
    }

    /// <summary>
    /// SizeConst = 1 marshals only the first TWEP_DETECTIONINFO. Any further items in the native
    /// block lie beyond the managed struct and are not copied.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_DETECTIONINFOARRAY
    {
        internal Int32 NumItems;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        internal TWEP_DETECTIONINFO[] ItemList;
    }

    /// <summary>
    /// IsCarrierSheet is 2 bytes, and Pack = 2 lets ModelID start at offset 2, so DetectionData
    /// begins at 6. TWEP_HOLECLEARNESS and TWEP_JUDGEIMAGETYPE open the same way.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_DOCLOTATION
    {
        internal UInt16 IsCarrierSheet;
        internal UInt32 ModelID;
        internal TWEP_DETECTIONDATA DetectionData;
        internal TWEP_LOCATIONDATA LocationData;
        internal Int32 Status;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_DTRPREVIEWINFO
    {
        internal UInt32 ModelID;
        internal UInt16 ConnectedUnitType;
        internal UInt16 ScannedUnitType;
        internal UInt16 DocumentSource;
        internal UInt16 HolderType;
        internal UInt16 LightPath;
        internal UInt16 IsAutoLayout;
        internal Int32 Status;
        internal Int32 Reserved;
    }

    /// <summary>
    /// Holds two TWEP_DETECTIONDATA records, SrcData and then DstData, with the destination
    /// row-byte and buffer sizes between them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_EXTRACTIMAGE
    {
        internal TWEP_LOCATIONDATA LocationData;
        internal TWEP_DETECTIONDATA SrcData;
        internal UInt32 DstImageRowBytes;
        internal UInt32 DstImageBufSize;
        internal TWEP_DETECTIONDATA DstData;
        internal Int32 Status;
        internal Int32 Reserved;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_FRECT
    {
        internal TW_FIX32 Left;
        internal TW_FIX32 Top;
        internal TW_FIX32 Right;
        internal TW_FIX32 Bottom;
    }

    /// <summary>
    /// The three tables are marshaled inline, 256 bytes each and 768 bytes in total.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_GAMMASTRUCT
    {
        /// <summary>
        /// The gamma of the data Red
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        internal Byte[] GammaR;
        /// <summary>
        /// The gamma of the data Green
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        internal Byte[] GammaG;
        /// <summary>
        /// The gamma of the data Blue
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        internal Byte[] GammaB;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_HOLECLEARNESS
    {
        internal UInt16 IsCarrierSheet;
        internal UInt32 ModelID;
        internal TWEP_DETECTIONDATA DetectionData;
        internal Int32 Status;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_JUDGEIMAGETYPE
    {
        internal UInt16 IsCarrierSheet;
        internal UInt32 ModelID;
        internal TWEP_DETECTIONDATA DetectionData;
        internal UInt16 IsColor;
        internal Int32 Status;
    }

    /// <summary>
    /// BitsPerPixel is 2 bytes, and under Pack = 2 the Int32 fields follow at offset 2, giving 2 +
    /// 8 × 4 + 4 for Theta = 38 bytes. That is the size the explicit offsets in TWEP_CALCMARGIN
    /// leave for it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_LOCATIONDATA
    {
        internal Int16 BitsPerPixel;
        internal Int32 topPoint;
        internal Int32 leftPoint;
        internal Int32 locateW;
        internal Int32 locateH;
        internal Int32 ActualImgW;
        internal Int32 ActualImgH;
        internal Int32 xTangent;
        internal Int32 yTangent;
        internal TW_FIX32 Theta;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_LRECT
    {
        internal Int32 Left;
        internal Int32 Top;
        internal Int32 Right;
        internal Int32 Bottom;
    }

    /// <summary>
    /// Has no StructLayout; the nine TW_FIX32 coefficients are marshaled inline in declaration
    /// order.
    /// </summary>
    internal struct TWEP_RGBMATRIX
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        internal TW_FIX32[] ColorCoeff;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    internal struct TWEP_SETUPEXTRACTIMAGE
    {
        internal TWEP_LOCATIONDATA LocationData;
        internal UInt32 DstImageRowBytes;
        internal UInt32 DstImageBufSize;
        internal Int32 Status;
        internal Int32 Reserved;
    };

    /// <summary>
    /// ItemList declares a single byte, so the marshaler copies only the first byte of item data,
    /// which starts at offset 6. Further items in the native block lie past the managed struct and
    /// must be read from unmanaged memory directly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
    internal struct TW_ARRAY
    {
        internal UInt16 ItemType;
        internal UInt32 NumItems;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        internal Byte[] ItemList;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
    internal struct TW_ELEMENT8
    {
        internal Byte Index;
        internal Byte Channel1;
        internal Byte Channel2;
        internal Byte Channel3;
    }

    /// <summary>
    /// Uses the same one-element ItemList pattern as TW_ARRAY. Under Pack = 2 the header is 2 + 3 ×
    /// 4 = 14 bytes, so item data starts at offset 14.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct TW_ENUMERATION
    {
        internal UInt16 ItemType;
        internal UInt32 NumItems;
        internal UInt32 CurrentIndex;
        internal UInt32 DefaultIndex;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        internal Byte[] ItemList;
    }

    /// <summary>
    /// CondCode and ReturnCode share offset 6, so both read the same 16 bits. Item at offset 8 is
    /// pointer-sized, 4 or 8 bytes depending on the process.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 2, CharSet = CharSet.Ansi)]
    internal struct TW_INFO
    {
        [FieldOffset(0)]
        internal UInt16 InfoID;
        [FieldOffset(2)]
        internal UInt16 ItemType;
        [FieldOffset(4)]
        internal UInt16 NumItems;
        [FieldOffset(6)]
        internal UInt16 CondCode;
        [FieldOffset(6)]
        internal UInt16 ReturnCode;
        [FieldOffset(8)]
        internal UIntPtr Item;
    }

    /// <summary>
    /// Flags and Length take offsets 0 and 4, and TheMem starts at 8 and is pointer-sized.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
    internal struct TW_MEMORY
    {
        internal UInt32 Flags;
        internal UInt32 Length;
        internal IntPtr TheMem;
    }

    /// <summary>
    /// Pack = 2 puts Item at offset 2, so the struct is 6 bytes rather than 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
    internal struct TW_ONEVALUE
    {
        internal UInt16 ItemType;
        internal UInt32 Item;
    }

    /// <summary>
    /// ByValTStr with CharSet.Ansi reserves 34 bytes inline, including the terminating null, so at
    /// most 33 characters survive marshaling and longer strings are cut. The struct totals 36
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
    internal struct TW_ONEVALUESTR32
    {
        internal UInt16 ItemType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
        internal String Item;
    }

    /// <summary>
    /// The five UInt32 fields start at offset 2 after the 2-byte ItemType, for 22 bytes in total
    /// under Pack = 2.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
    internal struct TW_RANGE
    {
        internal UInt16 ItemType;
        internal UInt32 MinValue;
        internal UInt32 MaxValue;
        internal UInt32 StepSize;
        internal UInt32 DefaultValue;
        internal UInt32 CurrentValue;
    }

    /// <summary>
    /// The four UInt16 fields take 8 bytes, and Info adds 34 inline Ansi bytes, like
    /// TW_ONEVALUESTR32's Item, for 42 bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Ansi)]
    internal struct TW_VERSION
    {
        internal UInt16 MajorNum;
        internal UInt16 MinorNum;
        internal UInt16 Language;
        internal UInt16 Country;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
        internal String Info;
    }
}
