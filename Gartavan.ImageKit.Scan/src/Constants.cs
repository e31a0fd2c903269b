using System;

namespace Gartavan.ImageKit
{
    /// <summary>
    /// Each member without an explicit value takes the previous member's value plus one, so the
    /// explicit values mark where each run starts: Compression is 0x100, and PixelType, Units and
    /// XferMech follow as 0x101 to 0x103.
    /// </summary>
    internal enum TwICap : ushort
    {
        Compression = 0x100, PixelType, Units, XferMech,
        /// <summary>
        /// Contrast is pinned to 0x1103, which leaves 0x1102 unused, so CustHalftone becomes 0x1104
        /// and Highlight 0x110A.
        /// </summary>
        AutoBright = 0x1100, Brightness, Contrast = 0x1103, CustHalftone, ExposureTime,
        Filter, FlashUsed, Gamma, Halftones, Highlight,
        ImageFileFormat = 0x110C, LampState, LightSource,
        Orientation = 0x1110, PhysicalWidth, PhysicalHeight, Shadow, Frames,
        /// <summary>
        /// The run from XNativeResolution at 0x1116 continues without a gap through JpegPixelType
        /// at 0x1128.
        /// </summary>
        XNativeResolution = 0x1116, YNativeResolution, XResolution, YResolution, MaxFrames,
        Tiles, BitOrder, CCITTKFactor, LightPath, PixelFlavor, PlanarChunky,
        Rotation, SupportedSizes, Threshold, XScaling, YScaling, BitOrderCodes,
        /// <summary>
        /// TimeFill skips 0x1129, and the run that follows it ends with MinimumWidth at 0x1131.
        /// </summary>
        PixelFlavorCodes, JpegPixelType, TimeFill = 0x112A, BitDepth, BitDepthReduction,
        UndefinedImageSize, ImageDataSet, ExtImageInfo, MinimumHeight,
        /// <summary>
        /// After FlipRotation at 0x1136 the values have no gap, so PatchcodeTimeout lands on 0x1145
        /// and FlashUsed2 at 0x1146 does not overlap it.
        /// </summary>
        MinimumWidth, AutoDiscardBlankPages = 0x1134, FlipRotation = 0x1136, BarcodeDetectionEnabled, SupportedBarcodeTypes,
        BarcodeMaxSearchPriorities, BarcodeSearchPriorities, BarcodeSearchMode,
        BarcodeMaxRetries, BarcodeTimeout, ZoomFactor, PatchcodeDetectionEnabled,
        SupportedPatchcodeTypes, PatchcodeMaxSearchPriorities, PatchcodeSearchPriorities,
        PatchcodeSearchMode, PatchcodeMaxRetries, PatchcodeTimeout,
        FlashUsed2 = 0x1146, ImageFilter, NoiseFilter, OverScan,
        /// <summary>
        /// This run goes from 0x1150 up to JpegSubSampling at 0x1161.
        /// </summary>
        AutoMaticBorderDetection = 0x1150, AutomaticDeskew, AutomaticRotate, JpegQuality, FeederType,
        ICCProfile, AutoSize, AutomaticCropUsesFrame, AutomaticLengthDetection, AutomaticColorEnabled,
        AutomaticColorNonColorPixelType, ColorManagementEnabled, ImageMerge, ImageMergeHeightThreshold,
        SupportedExtImageInfo, FilmType, Mirror, JpegSubSampling
    }

    /// <summary>
    /// The values are negative, from -4 for Unknown to -1 for High, in a signed 16-bit base type.
    /// </summary>
    internal enum TwJQ : short
    {
        Unknown = unchecked((short)-4), Low = unchecked((short)-3), Medium = unchecked((short)-2), High = unchecked((short)-1)
    }

    internal enum TwLP : short
    {
        Reflective, Transmissive
    }

    /// <summary>
    /// XferCount stands alone at 1, and Author at 0x1000 starts a run that ends with DeviceEvent at
    /// 0x1022.
    /// </summary>
    internal enum TwCap : ushort
    {
        XferCount = 0x0001,
        Author = 0x1000, Caption, FeederEnabled, FeederLoaded, TimeDate,
        SupportedCaps, ExtendedCaps, AutoFeed, ClearPage, FeedPage, RewindPage,
        Indicators, SupportedCapsExt, PaperDetectable, UIControllable, DeviceOnline,
        AutoScan, ThumbnailsEnabled, Duplex, DuplexEnabled, EnableDSUIOnly,
        CustomDSData, EndOrser, JOBControl, Alarms, AlarmVolume, AutomaticCapture,
        TimeBeforeFirstCapture, TimeBetweenCaptures, ClearBuffers, MaxBatchBuffers,
        DeviceTimeDate, PowerSupply, CameraPreviewUI, DeviceEvent,

        /// <summary>
        /// SerialNumber is 0x1024 and Printer is 0x1026, which leaves 0x1023 and 0x1025 unused.
        /// </summary>
        SerialNumber = 0x1024, Printer = 0x1026, PrinterEnabled, PrinterIndex, PrinterMode,
        PrinterString, PrinterSuffix, Language, FeederAlignment, FeederOrder,

        ReacquireAllowed = 0x1030,
        /// <summary>
        /// This run ends with PowerSaveTime at 0x1046, far below CustomBase.
        /// </summary>
        BatteryMinutes = 0x1032, BatteryPercentage, CameraSide, Segmented,
        CameraEnabled, CameraOrder, MICREnabled, FeederPrep, FeederPocket,
        AutomaticSenseMedium, CustomInterFaceGUID, SupportedCapsSegmentUnique,
        SupportedDats, DoubleFeedDetection, DoubleFeedDetectionLength,
        DoubleFeedDetectionSensitivity, DoubleFeedDetectionResponse,
        PaperHandling, IndicatorsMode, PrinterVerticalOffset, PowerSaveTime,

        CustomBase = 0x8000
    }

    internal enum TwDx : ushort
    {
        None, OnePassDuplex, TwoPassDuplex
    }

    internal enum TwPF : ushort
    {
        Chocolate, Vanilla
    }

    internal enum TwPC : ushort
    {
        Chunky, Planar
    }

    /// <summary>
    /// Array through Range take the values 3 to 6, and the later members carry their own literals.
    /// </summary>
    internal enum TwOn : ushort
    {
        Array = 3, Enumeration, OneValue, Range,
        IconID = 0x3C2, DSMID = 0x1CD, DSMCodeID = 0x3F,
        /// <summary>
        /// These set every bit of an 8-bit and of a 16-bit value.
        /// </summary>
        DontCare8 = 0xff, DontCare16 = 0xffff
    }

    /// <summary>
    /// Each group is a single bit, and Mask covers the low 16 bits.
    /// </summary>
    internal enum TwDG : uint
    {
        Control = 0x0001, Image = 0x0002, Audio = 0x0004,
        Mask = 0xffff
    }

    /// <summary>
    /// These single high bits lie above TwDG.Mask, so they can be ORed with group values without
    /// overlap.
    /// </summary>
    internal enum TwDF : uint
    {
        DSM2 = 0x10000000, APP2 = 0x20000000, DS2 = 0x40000000
    }

    /// <summary>
    /// Every member is a distinct single bit, so members can be combined and tested separately.
    /// </summary>
    internal enum TwMF : uint
    {
        AppOwns = 0x1, DSMOwns = 0x2,
        DSOwns = 0x4, Pointer = 0x8, Handle = 0x10
    }
}
