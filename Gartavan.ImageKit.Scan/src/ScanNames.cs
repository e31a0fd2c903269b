/*
 * Maps the short names that other Scan parts call to Scan's longer-named bodies. Each is a
 * one-line forward with no state of its own, so behaviour is changed only in the target. Most
 * targets sit with the settings code that sends pixel type, resolution, scaling, file format and
 * compression. The rest sit with the code that builds and converts bitmaps and measures paper
 * size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Gartavan.ImageKit
{
    public partial class Scan
    {
        // The short names the parts call Scan's own routines by; each forwards to the written body.
        private IntPtr createDIBSection(WiaTwain session, IntPtr hDIB, IntPtr data, TW_IMAGEINFO info, out int bitOrder, ScanSettings settings) { return GetBmpHandle(session, hDIB, data, info, out bitOrder, settings); }
        private IntPtr GetBmpHead1(IntPtr source, TW_IMAGEINFO info, TwBO order) { return To24bit16(source, info, order); }
        private IntPtr GetBmpHead2(IntPtr source, TW_IMAGEINFO info, TwBO order) { return To16bit(source, info, order); }
        private IntPtr reallocHeader(IntPtr hdib, TW_IMAGEINFO info, uint imageSize) { return CreateDIB(hdib, info, imageSize); }
        private IntPtr reallocMemFix(IntPtr source, TW_IMAGEINFO srcInfo, TW_IMAGEINFO destInfo, int width, uint size) { return CopyImageData(source, srcInfo, destInfo, width, size); }
        private SizeF GetPaperSize(ScanUnit unit, int xResolution, int yResolution, float xScaling, float yScaling, ScanPaperSize paperSize) { return GetScanPaperSize(unit, xResolution, yResolution, xScaling, yScaling, paperSize); }
        /// <summary>
        /// With strict false, a bit depth the source refuses still returns true; the pixel type
        /// itself must be accepted, or the call fails.
        /// </summary>
        private bool SetPixelType(ScanPixelType pixelType, int bitDepth, bool strict) { return SetPixelTypeWithBitDepth(pixelType, bitDepth, strict); }
        private bool GetResolutionIndex(ushort capability, int resolution, out int index) { return SetResolutionValue(capability, resolution, out index); }
        /// <summary>
        /// Returns 0, 1 or 2 as SetScalingValue defines them. A 1 asks the caller to fold the scale
        /// into the resolution; for example, 300 dpi at 0.5 becomes (int)(300 * 0.5 + 0.5) = 150
        /// through SetResolutionScaling.
        /// </summary>
        private int GetScalingState(ushort capability, float scaling) { return SetScalingValue(capability, scaling); }
        private bool SetResolutionScaling(ushort resolutionCap, ushort scalingCap, int resolution, float scaling) { return AdjustScaledResolution(resolutionCap, scalingCap, resolution, scaling); }
        /// <summary>
        /// The two SetFile overloads differ by their first parameter: a ScanFileFormat sets the
        /// file format, and a ScanTransfer sets the compression.
        /// </summary>
        private bool SetFile(ScanFileFormat format, ScanPixelType pixelType, int option) { return SetFileFormat(format, pixelType, option); }
        private bool SetFile(ScanTransfer transfer, ScanCompression compression, int quality, ScanPixelType pixelType, int option) { return SetImageCompression(transfer, compression, quality, pixelType, option); }
    }
}
