/*
 * Defines the types a TWAIN scanning wrapper passes around. Public types cover a listed source, a
 * capability's value range, enums whose numbers are used as codes, and the event arguments raised
 * before and after each page. Internal types hold an identity with its wrapper state, the settings
 * of one scan, and the values the setting routines send to the source. Many members are second
 * names over one field, so writing either name changes both. The assembly attribute lets the
 * Scan.Tests assembly reach the internal types.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Scan.Tests")]

namespace Gartavan.ImageKit
{
    /// <summary>
    /// One data source as the DSM lists it.
    /// </summary>
    public class DataSourceInformation
    {
        /// <summary>
        /// These are plain public fields with no checks: the strings stay null and the numbers stay
        /// zero until a caller assigns them.
        /// </summary>
        public string Manufacturer;
        public string ProductFamily;
        public string ProductName;
        public int ProtocolMajor;
        public int ProtocolMinor;
        public int MajorNum;
        public int MinorNum;
        public string Info;
    }

    /// <summary>
    /// Value range of a capability: minimum, maximum, step, default and current value.
    /// </summary>
    public class CapabilityRange
    {
        /// <summary>
        /// The backing fields are internal, so code in this assembly can set them directly. Both
        /// Minimum and MinValue read and write minValue.
        /// </summary>
        internal float minValue;
        internal float maxValue;
        internal float step;
        internal float defValue;
        internal float curValue;

        /// <summary>
        /// Leaves every value at zero, including NumberOfItems and CapabilityCode.
        /// </summary>
        public CapabilityRange()
        {
        }

        /// <summary>
        /// Parameters come in the order minimum, maximum, step, default, current. For example, new
        /// CapabilityRange(50, 600, 1, 200, 300) reads back as Minimum 50, Maximum 600, Step 1,
        /// DefaultValue 200 and CurrentValue 300, with NumberOfItems still 0.
        /// </summary>
        public CapabilityRange(float minimum, float maximum, float step, float defaultValue, float currentValue)
        {
            minValue = minimum;
            maxValue = maximum;
            // The parameter hides the field, so the this. prefix is needed. Without it the
            // parameter would be assigned to itself and Step would stay 0.
            this.step = step;
            defValue = defaultValue;
            curValue = currentValue;
        }

        /// <summary>
        /// Neither constructor sets these two values, so callers must assign them separately.
        /// </summary>
        public int NumberOfItems { get; set; }
        public int CapabilityCode { get; set; }
        public float Minimum { get { return minValue; } set { minValue = value; } }
        /// <summary>
        /// MinValue is a second name for Minimum: after MinValue = 10, Minimum also reads 10.
        /// </summary>
        public float MinValue { get { return minValue; } set { minValue = value; } }
        public float Maximum { get { return maxValue; } set { maxValue = value; } }
        public float Step { get { return step; } set { step = value; } }
        public float DefaultValue { get { return defValue; } set { defValue = value; } }
        public float CurrentValue { get { return curValue; } set { curValue = value; } }
    }

    /// <summary>
    /// False is 0 and True is 1, so casting to int gives 0 or 1.
    /// </summary>
    public enum CapabilityBoolean
    {
        False = 0,
        True = 1,
    }

    /// <summary>
    /// TWPT codes, sent as they are; the last three are the library's own.
    /// </summary>
    public enum ScanPixelType
    {
        BW = 0,
        Gray = 1,
        RGB = 2,
        Palette = 3,
        /// <summary>
        /// These three values start at 100, clear of the low codes above, so a value of 100 or more
        /// can be recognised by its range alone.
        /// </summary>
        Automation = 100,
        GrayAndBW = 101,
        RGBAndBW = 102,
    }

    /// <summary>
    /// TWFF codes, sent as they are.
    /// </summary>
    public enum ScanFileFormat
    {
        /// <summary>
        /// After Tiff = 0 the members count up by one: Pict 1, Bmp 2, Xbm 3, Jfif 4, Fpx 5,
        /// TiffMulti 6, Png 7, Spiff 8, Exif 9, Pdf 10, Jp2 11.
        /// </summary>
        Tiff = 0, Pict, Bmp, Xbm, Jfif, Fpx, TiffMulti, Png, Spiff, Exif, Pdf, Jp2,
        /// <summary>
        /// Numbering restarts at 13, so 12 has no name; Dejavu is 14, PdfA 15 and PdfA2 16.
        /// </summary>
        Jpx = 13, Dejavu, PdfA, PdfA2,
        /// <summary>
        /// Bitmap shares the value 2 with Bmp. ToString on that value may return either name, so
        /// code should compare values rather than names.
        /// </summary>
        Bitmap = Bmp,
    }

    /// <summary>
    /// TWSS codes, sent as they are. UserSize uses the frame; UndefinedSize asks for an undefined
    /// image size (1000 and above, the remainder being a TWSS code).
    /// </summary>
    public enum ScanPaperSize
    {
        /// <summary>
        /// Numbers such as 8, 12 and 17 to 21 have no name here. Casting them still gives a valid
        /// ScanPaperSize that simply prints as a number.
        /// </summary>
        UserSize = 0, A4Letter = 1, B5Letter = 2, USLetter = 3, USLegal = 4, A5 = 5, B4 = 6, B6 = 7,
        USLedger = 9, USExecutive = 10, A3 = 11, A6 = 13, C4 = 14, C5 = 15, C6 = 16, A7 = 22, A8 = 23,
        ISOB5 = 29, JISB4 = 38, JISB6 = 39, JISB7 = 40, JISB8 = 41, USStatement = 52, BusinessCard = 53,
        /// <summary>
        /// For example, 1003 is UndefinedSize plus USLetter (3); subtracting 1000 gives back the
        /// code 3. Such sums have no name of their own.
        /// </summary>
        UndefinedSize = 1000,
    }

    /// <summary>
    /// One page about to be transferred, as the source describes it.
    /// </summary>
    public class BeforeScanEventArgs : EventArgs
    {
        /// <summary>
        /// The constructor is the only place the reported values are set. Cancel starts false.
        /// </summary>
        public BeforeScanEventArgs(float xResolution, float yResolution, int width, int height, int bitDepth, ScanPixelType pixelType, ScanCompression compression, int page)
        {
            XResolution = xResolution;
            YResolution = yResolution;
            Width = width;
            Height = height;
            BitDepth = bitDepth;
            PixelType = pixelType;
            Compression = compression;
            Page = page;
        }

        /// <summary>
        /// The private setters let handlers read what the source reported without changing it;
        /// Cancel is the only member a handler can set.
        /// </summary>
        public float XResolution { get; private set; }
        public float YResolution { get; private set; }
        /// <summary>
        /// In pixels; -1 when the source does not know it yet.
        /// </summary>
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int BitDepth { get; private set; }
        public ScanPixelType PixelType { get; private set; }
        public ScanCompression Compression { get; private set; }
        public int Page { get; private set; }
        public bool Cancel { get; set; }
    }

    public class AfterScanEventArgs : EventArgs
    {
        /// <summary>
        /// The bitmaps and the byte array are stored as references, not copied, so handlers and the
        /// caller work on the same objects.
        /// </summary>
        public AfterScanEventArgs(Bitmap image, Bitmap secondImage, byte[] data, int page, int bitDepth, string fileName)
        {
            Image = image;
            SecondImage = secondImage;
            Data = data;
            Page = page;
            BitDepth = bitDepth;
            FileName = fileName;
        }

        public Bitmap Image { get; private set; }
        public Bitmap SecondImage { get; private set; }
        public byte[] Data { get; private set; }
        public int Page { get; private set; }
        public int BitDepth { get; private set; }
        public string FileName { get; private set; }
        /// <summary>
        /// Both Cancel and Dispose start false.
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// True: the scanner disposes the bitmaps after the handlers ran.
        /// </summary>
        public bool Dispose { get; set; }
    }

    /// <summary>
    /// Both delegates follow the usual sender-plus-arguments pattern. Because handlers receive the
    /// same args object, a flag set by one handler is visible to the next.
    /// </summary>
    public delegate void BeforeScanEventHandler(object sender, BeforeScanEventArgs e);
    public delegate void AfterScanEventHandler(object sender, AfterScanEventArgs e);

    /// <summary>
    /// The values are None 0, AppHandle 1 and SrcHandle 2; DsIdentity.MemType holds one of them.
    /// </summary>
    internal enum DSKind
    {
        None, AppHandle, SrcHandle
    }

    /// <summary>
    /// An identity with the state the wrapper keeps for it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal class DsIdentity
    {
        internal UInt32 Size;
        /// <summary>
        /// Id starts as a new TwIdentity, so Identity is not null unless code assigns null to Id.
        /// </summary>
        internal TwIdentity Id = new TwIdentity();
        internal IntPtr ParentHwnd;
        internal DSKind MemType;
        /// <summary>
        /// Both flags start false on a new instance.
        /// </summary>
        internal bool IsIdUsed;
        internal bool IsDSEnabled;

        /// <summary>
        /// Identity returns the same object as Id, so a change made through either is seen by both.
        /// </summary>
        internal TwIdentity Identity { get { return Id; } }
    }

    /// <summary>
    /// Settings of one scan, copied from the properties when Execute starts.
    /// </summary>
    internal struct ScanSettings
    {
        /// <summary>
        /// ScanSettings is a struct, so assigning it copies every field, and a method that receives
        /// it by value changes only its own copy.
        /// </summary>
        internal ScanPixelType PixelType;
        internal float Left;
        internal float Top;
        internal float Right;
        internal float Bottom;
        internal int XResolution;
        internal int YResolution;
        internal float XScaling;
        internal float YScaling;
        internal int BitDepth;
        internal int Brightness;
        internal int Contrast;
        internal float Gamma;
        internal int Highlight;
        internal int Threshold;
        internal int Shadow;
        internal bool Indicator;
        internal ScanMode Mode;
        internal string DataSourceName;
        internal ScanUserInterface UserInterface;
        internal ScanUnit Unit;
        internal int PageCount;
        internal ScanOrientation Orientation;
        internal ScanTransfer Transfer;
        internal ScanCompression Compression;
        internal ScanPaperSize PaperSize;
        internal ScanBitDepthReduction BitDepthReduction;
        internal string Halftone;
        internal ScanFileFormat FileFormat;
        internal int JpegQuality;
        internal string FileName;
        internal ScanImageFilter ImageFilter;
        internal ScanNoiseFilter NoiseFilter;
        internal ScanDropoutColor DropoutColor;
        internal bool BorderDetection;
        internal float ColorBWRatio;
        internal bool IgnoreBackColor;
        internal ScanOverScan OverScan;
        internal float SkipBlankThreshold;
        internal string InformationFileName;
        internal ScanImageMerge ImageMerge;
        internal int Deskew;
        internal int MoireFilter;
        internal int RotateBack;
        internal int DynamicThreshold;
        internal int ScanningSpeed;
        internal int Sharpness;
        internal int ExtendedUserInterface;
        internal int SkipBlankPage;
        internal int RemoveHole;
        internal int AdjustGamma;
        internal int FocusPosition;
        internal int Rotation;
        internal int TextEnhancement;
        internal int Border;
        internal int BorderColor;

        /// <summary>
        /// Pix, iBit, ADF, ScanMode, ImgFormat and SavePath are second names; ADF and ScanMode both
        /// read and write Mode.
        /// </summary>
        internal ScanPixelType Pix { get { return PixelType; } set { PixelType = value; } }
        internal int iBit { get { return BitDepth; } set { BitDepth = value; } }
        internal ScanMode ADF { get { return Mode; } set { Mode = value; } }
        internal ScanMode ScanMode { get { return Mode; } set { Mode = value; } }
        internal ScanFileFormat ImgFormat { get { return FileFormat; } set { FileFormat = value; } }
        internal string SavePath { get { return FileName; } set { FileName = value; } }
    }

    /// <summary>
    /// The image settings the per-maker setting routines send to the source.
    /// </summary>
    internal struct ImageInfo
    {
        /// <summary>
        /// Like ScanSettings, this is a value type: each copy is independent, and a default
        /// instance has zeros, false and null strings.
        /// </summary>
        internal ScanMode ScanMode;
        internal ScanTransfer TransferMethod;
        internal ScanCompression CompressionFormat;
        internal int CompressionQuality;
        internal ScanFileFormat FileFormat;
        internal ScanUnit Unit;
        internal ScanPixelType SupportedPixelType;
        internal int BitDepth;
        internal int XResolution;
        internal int YResolution;
        internal float XScaling;
        internal float YScaling;
        internal ScanPaperSize PaperSize;
        internal float LeftTransferArea;
        internal float TopTransferArea;
        internal float RightTransferArea;
        internal float BottomTransferArea;
        internal ScanOrientation Orientation;
        internal int Rotation;
        internal int DuplexType;
        internal string Halftone;
        internal int Threshold;
        internal int Brightness;
        internal int Contrast;
        internal float Gamma;
        internal int Highlight;
        internal int Shadow;
        internal ScanDropoutColor DropoutColor;
        internal ScanImageFilter ImageFilter;
        internal ScanNoiseFilter NoiseFilter;
        internal ScanOverScan Overscan;
        internal int SkewCorrection;
        internal bool AutomaticBorderDetection;
        internal int LightSource;
        internal int LampControl;
        internal int LampBrightness;
        internal int Sharpness;
        internal int Smoothing;
        internal int TextEnhancement;
        internal int MultiFeedDetection;
        internal int BackgroundRemoval;
        internal int DiscardBlankPages;
        internal float BlankPageSensitivity;
        internal float AutoColorSensitivity;
        internal bool AutoColorIncludeGray;
    }

    /// <summary>
    /// The settings the file-based setting routine (SetFile) sends to the source.
    /// </summary>
    internal class ScanFileSettings
    {
        /// <summary>
        /// ScanFileSettings is a class, unlike the two structs above, so every holder of a
        /// reference sees the same values.
        /// </summary>
        internal ScanPixelType FileType;
        internal int DepthValue;
        internal ScanFileFormat FilePath;
        internal ScanTransfer TransferType;
        internal ScanCompression ImageInfoPreFix;
        internal int ImageInfoSuffix;
        internal ScanMode DuplexType;
        internal string Halftones;
        internal int Threshold;
        internal ScanDropoutColor Halftone;
        internal float Brightness;
        internal float Contrast;
        internal int QualityTable;
        internal float Gamma;
        internal float Highlight;
        internal float Shadow;
        internal ScanDropoutColor DropoutColor;
        internal ScanImageFilter BrightnessIndex;
        internal ScanNoiseFilter Unit;
        internal ScanUnit MeasureUnits;
        internal int OutputResolutionWH;
        internal ScanOrientation PageRotate;
        internal float UserOrientation;
        internal int RotationAngle;
        internal ScanPaperSize PaperSize;
        internal float PaperWidth;
        internal float PaperHeight;
        internal float PaperOffsetX;
        internal float PaperOffsetY;
        internal int Quality;
        /// <summary>
        /// Starts as the default RectangleF, with position and size all zero.
        /// </summary>
        internal RectangleF ScannerPreferedWindow;
        internal int UseImageEdit;
        /// <summary>
        /// Starts false, as do all the other bool members here.
        /// </summary>
        internal bool UseMinResolution;
        internal int XResolution;
        internal int YResolution;
        internal float XScaling;
        internal float YScaling;
    }
}
