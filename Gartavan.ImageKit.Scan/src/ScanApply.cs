using System;
using System.Drawing;

namespace Gartavan.ImageKit
{
    public partial class Scan
    {
        /// <summary>
        /// Applies the settings of one Suppress scan before the transfer: the maker's setting
        /// routine (Canon DR or the generic one used by the others) sends resolution, pixel type
        /// and bit depth, scaling, binarization, file format, compression and skew correction.
        /// </summary>
        private Error ApplySettings(ref ScanSettings settings, int[] index)
        {
            ImageInfo info = new ImageInfo();
            info.ScanMode = settings.Mode;
            info.TransferMethod = settings.Transfer;
            info.CompressionFormat = settings.Compression;
            info.CompressionQuality = settings.JpegQuality;
            info.FileFormat = settings.FileFormat;
            info.Unit = settings.Unit;
            info.SupportedPixelType = settings.PixelType;
            info.BitDepth = settings.BitDepth;
            info.XResolution = settings.XResolution;
            info.YResolution = settings.YResolution;
            info.XScaling = settings.XScaling;
            info.YScaling = settings.YScaling;
            info.PaperSize = settings.PaperSize;
            info.LeftTransferArea = settings.Left;
            info.TopTransferArea = settings.Top;
            info.RightTransferArea = settings.Right;
            info.BottomTransferArea = settings.Bottom;
            info.Orientation = settings.Orientation;
            info.Rotation = settings.Rotation;
            info.DuplexType = settings.Mode == ScanMode.ADFBothSide ? 1 : 0;
            info.Halftone = settings.Halftone;
            info.Threshold = settings.Threshold;
            info.Brightness = settings.Brightness;
            info.Contrast = settings.Contrast;
            info.Gamma = settings.Gamma;
            info.Highlight = settings.Highlight;
            info.Shadow = settings.Shadow;
            info.DropoutColor = settings.DropoutColor;
            info.ImageFilter = settings.ImageFilter;
            info.NoiseFilter = settings.NoiseFilter;
            info.Overscan = settings.OverScan;
            info.SkewCorrection = settings.Deskew;
            info.AutomaticBorderDetection = settings.BorderDetection;
            info.Sharpness = settings.Sharpness;
            info.TextEnhancement = settings.TextEnhancement;
            info.DiscardBlankPages = settings.SkipBlankPage;
            info.BlankPageSensitivity = settings.SkipBlankThreshold;
            info.AutoColorSensitivity = settings.ColorBWRatio;
            // The last argument of the setting routines says whether the frame is the caller's
            // own area (as Execute's normalisation decides) or the source's default.
            bool hasArea = settings.PaperSize != ScanPaperSize.UndefinedSize
                && (settings.Left >= 0.0001 || settings.Top >= 0.0001 || settings.Right >= 0.0001 || settings.Bottom >= 0.0001);
            // Epson sources get their feeder and duplex from SetImageInfo; the other generic ones here.
            bool success = co.IsDrScanner || co.ManufacturerNumber == ManufacturerNumber.Epson || SetScanMode(settings.Mode);
            success = success && (co.IsDrScanner ? SetDrImageInfo(info, hasArea) : SetImageInfo(info, hasArea));
            return success ? Error.Success : co.GetErrorByTwainReturnCode(TwRC.CustomBase);
        }

        /// <summary>
        /// Sends the scan area (without an area of its own the source's default frame) only for a
        /// user size or a rotated paper, as SetImageInfo does: an area resets a chosen paper size.
        /// </summary>
        private bool SendScanArea(ScanSettings settings, bool hasArea)
        {
            return (short)settings.PaperSize > 0 || co.SetImageLayout(settings.Left, settings.Top, settings.Right, settings.Bottom, hasArea);
        }

        /// <summary>
        /// Sets the transfer mechanism; with all, also the compression and, for file transfers,
        /// the file format. Otherwise (the UI modes and the driver settings file) the source keeps
        /// its own compression and format.
        /// </summary>
        private bool SetTransferAndFormat(ScanTransfer transfer, ScanCompression compression, int quality, ScanFileFormat format, ScanPixelType pixelType, bool all, ushort option)
        {
            if (!co.SetCapabilityOneValue((ushort)TwICap.XferMech, TwTy.UInt16, (int)transfer))
            {
                return false;
            }
            if (!all)
            {
                return true;
            }
            return SetImageCompression(transfer, compression, quality, pixelType, option)
                && (transfer != ScanTransfer.File || SetFileFormat(format, pixelType, option));
        }

        private bool SetPixelTypeWithBitDepth(ScanPixelType pixelType, int bitDepth, bool strict)
        {
            ScanPixelType type = pixelType;
            if (type == ScanPixelType.GrayAndBW)
            {
                type = ScanPixelType.Gray;
            }
            else if (type == ScanPixelType.RGBAndBW || type == ScanPixelType.Automation)
            {
                type = ScanPixelType.RGB;
            }
            if (!co.SetCapabilityOneValue(CapabilityId.PixelType, TwTy.UInt16, (int)type))
            {
                return false;
            }
            bool success = co.SetCapabilityOneValue((ushort)TwICap.BitDepth, TwTy.UInt16, bitDepth);
            return success || !strict;
        }

        /// <summary>
        /// Black-and-white settings: a named halftone pattern, or else the threshold, as the bit
        /// depth reduction; the dropout colour (TWFT codes, None included); brightness and
        /// contrast. A source without halftones or dropout keeps its own.
        /// </summary>
        private bool SetBinarization(string halftone, int threshold, ScanDropoutColor dropoutColor, int brightness, int contrast, int duplexType)
        {
            TW_FIX32 fix32 = new TW_FIX32();
            if (!string.IsNullOrEmpty(halftone))
            {
                byte[] name = new byte[34];
                System.Text.Encoding.Default.GetBytes(halftone, 0, Math.Min(halftone.Length, 33), name, 0);
                co.SetCapabilityOneValue((ushort)TwICap.BitDepthReduction, TwTy.UInt16, (int)ScanBitDepthReduction.Halftone);
                co.SetCapabilityOneValue((ushort)TwICap.Halftones, TwTy.Str32, name);
            }
            else
            {
                co.SetCapabilityOneValue((ushort)TwICap.BitDepthReduction, TwTy.UInt16, (int)ScanBitDepthReduction.Threshold);
                fix32.SetValue(threshold);
                if (!co.Invoke((ushort)TwICap.Threshold, TwTy.Fix32, fix32))
                {
                    return false;
                }
            }
            co.Invoke((ushort)TwICap.Filter, TwTy.UInt16, (int)dropoutColor);
            fix32.SetValue(brightness);
            co.Invoke(CapabilityId.Brightness, TwTy.Fix32, fix32);
            fix32.SetValue(contrast);
            co.Invoke(CapabilityId.Contrast, TwTy.Fix32, fix32);
            return true;
        }

        private bool GetImageQualityTable(string halftone, int threshold, ScanDropoutColor dropoutColor, float brightness, float contrast, int duplexType)
        {
            return SetBinarization(halftone, threshold, dropoutColor, (int)brightness, (int)contrast, duplexType);
        }

        /// <summary>
        /// Sets one resolution; index receives the resolution sent, which a later scaling
        /// adjustment starts from. Zero or less keeps the source's value.
        /// </summary>
        private bool SetResolutionValue(ushort capability, int resolution, out int index)
        {
            index = resolution;
            if (resolution <= 0)
            {
                return true;
            }
            TW_FIX32 fix32 = new TW_FIX32();
            fix32.SetValue(resolution);
            return co.Invoke(capability, TwTy.Fix32, fix32);
        }

        /// <summary>
        /// 0: the source refused the scaling; 1: the source does not list the scaling
        /// capability, so the resolution must carry the scale; 2: nothing more to do.
        /// </summary>
        private int SetScalingValue(ushort capability, float scaling)
        {
            if (co.QuerySupport(capability) != 1)
            {
                return Math.Abs(scaling - 1f) < 0.0001f ? 2 : 1;
            }
            TW_FIX32 fix32 = new TW_FIX32();
            fix32.SetValue(scaling);
            return co.Invoke(capability, TwTy.Fix32, fix32) ? 2 : 0;
        }

        private bool AdjustScaledResolution(ushort resolutionCap, ushort scalingCap, int resolution, float scaling)
        {
            int index;
            return SetResolutionValue(resolutionCap, (int)(resolution * scaling + 0.5f), out index);
        }

        private bool SetFileFormat(ScanFileFormat format, ScanPixelType pixelType, int option)
        {
            return co.SetCapabilityOneValue((ushort)TwICap.ImageFileFormat, TwTy.UInt16, (int)format);
        }

        /// <summary>
        /// Native transfers take no compression; a JPEG compression also sends its quality.
        /// </summary>
        private bool SetImageCompression(ScanTransfer transfer, ScanCompression compression, int quality, ScanPixelType pixelType, int option)
        {
            if (transfer == ScanTransfer.Native)
            {
                return true;
            }
            if (!co.SetCapabilityOneValue((ushort)TwICap.Compression, TwTy.UInt16, (int)compression))
            {
                return compression == ScanCompression.None;
            }
            if (compression == ScanCompression.Jpeg && quality > 0)
            {
                co.SetCapabilityOneValue((ushort)TwICap.JpegQuality, TwTy.Int16, quality);
            }
            return true;
        }

        private bool SetSkewCorrection(int skewCorrection)
        {
            return co.Invoke(CapabilityId.AutomaticDeskew, TwTy.Bool, skewCorrection != 0 ? 1 : 0);
        }

        /// <summary>
        /// Feeder and duplex follow the scan mode; a flatbed source without a feeder accepts the
        /// document-plate mode as it is.
        /// </summary>
        private bool SetScanMode(ScanMode scanMode)
        {
            bool feeder = scanMode == ScanMode.ADFOneSide || scanMode == ScanMode.ADFBothSide;
            bool success = co.Invoke(CapabilityId.FeederEnabled, TwTy.Bool, feeder ? 1 : 0) || !feeder;
            if (success && (feeder || co.QuerySupport((int)TwCap.DuplexEnabled) == 1))
            {
                success = co.Invoke((ushort)TwCap.DuplexEnabled, TwTy.Bool, scanMode == ScanMode.ADFBothSide ? 1 : 0) || scanMode != ScanMode.ADFBothSide;
            }
            return success;
        }

        private void SetAutomaticBorderDetectionEdgeType(bool enable)
        {
            co.Invoke(CapabilityId.AutomaticBorderDetection, TwTy.Bool, enable ? 1 : 0);
        }

        private bool SetImageLayout(RectangleF window)
        {
            return co.SetImageLayout(window.Left, window.Top, window.Right, window.Bottom, !window.IsEmpty);
        }

        /// <summary>
        /// Whether the last capability read gave a container (its type is kept in the container
        /// type property); the index and item count are those of the last value list read.
        /// </summary>
        private bool GetCapabilityValues(out int currentIndex, out ushort itemType, out ushort numItems)
        {
            currentIndex = ct;
            itemType = (ushort)cr;
            numItems = 0;
            return cr != 0;
        }
    }
}
