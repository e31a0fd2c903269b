using System;
using System.Collections.Generic;
using System.Drawing;

namespace Gartavan.ImageKit
{
    public partial class Scan
    {
        // The short names the parts call Scan's own routines by; each forwards to the written body.
        private int E(int bits) { return Convert(bits); }
        private int get1LineBytes(int bits) { return Convert(bits); }
        private int e(int pelsPerMeter) { return i1000PerInchtomm(pelsPerMeter); }
        private int eu(IntPtr hDIB, NativeMethods.BITMAPINFOHEADER header) { return Is16bpp(hDIB, header); }
        private bool eu(ScanMode mode, ScanUnit unit, int xResolution, int yResolution, ref SizeF size) { return SetDisplayWidthAndHeight(mode, unit, xResolution, yResolution, ref size); }
        private bool ev(ScanMode mode, ScanUnit unit, int xResolution, int yResolution, ref SizeF size) { return GetMinimumSize(mode, unit, xResolution, yResolution, ref size); }
        private int[] eu(ScanPixelType pixelType, ScanTransfer transfer) { return GetSupportedBitDepths(pixelType, transfer); }
        private bool eu(ScanCapability capability) { return IsRangeCapability(capability); }
        private bool ev(ScanCapability capability) { return IsBoolCapability(capability); }
        private bool eu(ScanCapability capability, bool reverse) { return IsListCapability(capability, reverse); }
        private bool eu(ScanCapability capability, ref int state) { return GetBoolCapability(capability, ref state); }
        private CapabilityRange eu(ushort capability, ref int itemType, int pixelType) { return GetCapabilityRange(capability, ref itemType, pixelType); }
        private float[] eu(ScanCapability capability, ref int valueType, ref int currentValue, ref int defaultValue, int pixelType, int transfer) { return GetCapabilityValues(capability, ref valueType, ref currentValue, ref defaultValue, pixelType, transfer); }
        private string[] eu(ScanCapability capability, ref int valueType, ref int currentValue, ref int defaultValue) { return GetHalftoneValues(capability, ref valueType, ref currentValue, ref defaultValue); }
        private void eu(string fileName, out string path, out string ext, bool dot) { IsolatePathnameAndExt(fileName, out path, out ext, dot); }
        private void fragmentation(string fileName, out string path, out string ext, bool dot) { IsolatePathnameAndExt(fileName, out path, out ext, dot); }
        private bool eu(ScanMode mode, int count, bool duplex) { return SetTransferCount(mode, count, duplex); }
        private void fc() { ScanByMemory(); }
        private void fd() { ScanByFile(); }
        private Error eu(TW_IMAGEINFO info, ref TW_FRAME frame) { return getImageInfo(info, ref frame); }
        private void eu(TW_IMAGEINFO info, TW_FRAME frame, ushort fileFormat) { storeParameters(info, frame, fileFormat); }
        private void eu(IntPtr hDIB, ScanPixelType pixelType, short bitDepth, ScanTransfer transfer) { ReversalBmp(hDIB, pixelType, bitDepth, transfer); }
        private IntPtr eu(IntPtr hDIB, TW_IMAGEINFO info, out int bitOrder, ScanSettings settings) { return GetBmpHandle(hDIB, info, out bitOrder, settings); }
        private IntPtr createDIBSection(WiaTwain session, IntPtr hDIB, IntPtr data, TW_IMAGEINFO info, out int bitOrder, ScanSettings settings) { return GetBmpHandle(session, hDIB, data, info, out bitOrder, settings); }
        private Bitmap eu(IntPtr hDIB, ScanPixelType pixelType) { return DIB_To_Bitmap(hDIB, pixelType); }
        private IntPtr GetBmpHead1(IntPtr source, TW_IMAGEINFO info, TwBO order) { return To24bit16(source, info, order); }
        private IntPtr GetBmpHead2(IntPtr source, TW_IMAGEINFO info, TwBO order) { return To16bit(source, info, order); }
        private IntPtr reallocHeader(IntPtr hdib, TW_IMAGEINFO info, uint imageSize) { return CreateDIB(hdib, info, imageSize); }
        private IntPtr reallocMemFix(IntPtr source, TW_IMAGEINFO srcInfo, TW_IMAGEINFO destInfo, int width, uint size) { return CopyImageData(source, srcInfo, destInfo, width, size); }
        private void delblocScanBufAdd(IntPtr source, TW_IMAGEINFO info) { VReverse(source, info); }
        private byte[] listData2Image(ref List<byte> data, string fileName, int page) { return IRGBROT(ref data, fileName, page); }
        private Bitmap createBitmap(IntPtr hbmp, IntPtr bits, ScanPixelType pixelType, int bitDepth) { return IBMDIB2(hbmp, bits, pixelType, bitDepth); }
        private bool checkImage(float xResolution, float yResolution, int width, int height, int bitDepth, ScanPixelType pixelType, ScanCompression compression, int page) { return eu(xResolution, yResolution, width, height, bitDepth, pixelType, compression, page); }
        private bool checkStrip(uint done, uint current, int total) { return eu(done, current, total); }
        private bool saveBitmapFile(Bitmap image, Bitmap secondImage, byte[] data, int page, int bitDepth, string fileName, out bool dispose) { return eu(image, secondImage, data, page, bitDepth, fileName, out dispose); }
        private void ew(bool use16bit) { SetFrameWindow(use16bit); }
        private bool eu(ushort capability, ref int state) { return CapOpenFeeder(capability, ref state); }
        private bool eu(ushort capability, TwTy type, ref int index) { return GetImageSicesIndex(capability, type, ref index); }
        private CapabilityRange eu(ushort capability, int contype, CapabilityRange range, int defaultItem) { return SetCapabilityRange(capability, contype, range, defaultItem); }
        private CapabilityRange eu(int mode, int contype, CapabilityRange range) { return AdjustSharpnessRange(mode, contype, range); }
        private void eu(ref float[] bits) { CheckImageBits(ref bits); }
        private void ev(ref float[] bits) { DecImage(ref bits); }
        private float[] eu(ushort id, ref int index, ref int currentIndex, ref int value) { return TwoGetBits(id, ref index, ref currentIndex, ref value); }
        private float[] eu(int mode, ref int itemType, ref int currentIndex, ref int defaultIndex) { return GetSharpnessValues(mode, ref itemType, ref currentIndex, ref defaultIndex); }
        private float[] eu(ushort id, ushort oldid, ref int index, ref int currentIndex, ref int value) { return GetImageSize(id, oldid, ref index, ref currentIndex, ref value); }
        private float[] eu(ushort id, ushort oldid, ref int index, ref int currentIndex, ref int value, int enable, int reverse) { return GetBits(id, oldid, ref index, ref currentIndex, ref value, enable, reverse); }
        private SizeF GetPaperSize(ScanUnit unit, int xResolution, int yResolution, float xScaling, float yScaling, ScanPaperSize paperSize) { return GetScanPaperSize(unit, xResolution, yResolution, xScaling, yScaling, paperSize); }
        private bool SetPixelType(ScanPixelType pixelType, int bitDepth, bool strict) { return SetPixelTypeWithBitDepth(pixelType, bitDepth, strict); }
        private bool GetResolutionIndex(ushort capability, int resolution, out int index) { return SetResolutionValue(capability, resolution, out index); }
        private int GetScalingState(ushort capability, float scaling) { return SetScalingValue(capability, scaling); }
        private bool SetResolutionScaling(ushort resolutionCap, ushort scalingCap, int resolution, float scaling) { return AdjustScaledResolution(resolutionCap, scalingCap, resolution, scaling); }
        private bool SetFile(ScanFileFormat format, ScanPixelType pixelType, int option) { return SetFileFormat(format, pixelType, option); }
        private bool SetFile(ScanTransfer transfer, ScanCompression compression, int quality, ScanPixelType pixelType, int option) { return SetImageCompression(transfer, compression, quality, pixelType, option); }
    }
}
