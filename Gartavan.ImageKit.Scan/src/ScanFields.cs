using System;
using System.Drawing;

namespace Gartavan.ImageKit
{
    public partial class Scan
    {
        // Fields the parts use under their short names; the comment names the property.
        private WiaTwain co;
        // True once the DSM library is loaded.
        private bool dsmLoaded;
        // State of one Execute: status, page counter, settings, scan area flag, done flag, event buffer.
        private Error sessionStatus;
        private int scannedPages;
        private ScanSettings sessionSettings;
        private bool hasArea;
        private bool sessionDone;
        private TW_EVENT sourceEvent;
        private int A; // Highlight
        private int B; // MoireFilter
        private int C; // RotateBack
        private int F; // YResolution
        private int G; // RemoveHole
        private int H; // FocusPosition
        private int I; // TextEnhancement
        private int J; // BorderColor
        private int b; // JpegQuality
        private int c; // PageCount
        private Error cq; // ErrorStatus
        private int cr; // ContainerType
        private string cs; // DataSourceName
        private int ct; // CurrentIndex
        private int cu; // DefaultIndex
        private int cv; // Value
        private ScanTransfer cw; // Transfer
        private ScanCompression cx; // Compression
        private string cy; // FileName
        private ScanFileFormat cz; // FileFormat
        private int d; // ScanningSpeed
        private ScanUnit da; // Unit
        private ScanMode db; // Mode
        private ScanUserInterface dc; // UserInterface
        private ScanPixelType dd; // PixelType
        private int de; // Count
        private int df; // BitDepth
        private ScanBitDepthReduction dh; // BitDepthReduction
        private bool di; // BorderDetection
        private int dj; // Brightness
        private float dk; // ColorBWRatio
        private int dl; // Contrast
        private int dm; // Deskew
        private ScanDropoutColor dn; // DropoutColor
        private int dp; // DynamicThreshold
        private int dq; // ExtendedUserInterface
        private float dr; // Gamma
        private string ds; // Halftone
        private bool dt; // IgnoreBackColor
        private ScanImageFilter du; // ImageFilter
        private bool dv; // Indicator
        private ScanNoiseFilter dw; // NoiseFilter
        private ScanOrientation dx; // Orientation
        private ScanPaperSize dy; // PaperSize
        private RectangleF dz; // Rect
        private int ea; // Shadow
        private int eb; // Sharpness
        private int ec; // Threshold
        private float ed; // XScaling
        private float ee; // YScaling
        private ScanOverScan ef; // OverScan
        private float eg; // SkipBlankThreshold
        private string eh; // DllFileName
        private string ei; // InformationFileName
        private ScanImageMerge ej; // ImageMerge
        private bool ek; // AutoBright
        private int f; // XResolution
        private int g; // SkipBlankPage
        private int h; // AdjustGamma
        private int i; // Rotation
        private int j; // Border
    }
}
