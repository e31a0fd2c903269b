/*
 * Holds the private state of Scan and the helpers that configure an image source one capability at
 * a time through scanAPI, which reads or probes with CapGet and writes with CapSet. SetFile is the
 * main path: it takes a ScanFileSettings and sets units, pixel type, tone values, dropout colour,
 * resolution, transfer target, scaling, orientation and paper size in a fixed order, returning
 * false as soon as a required step fails. IsDrScanner sources are driven through numeric
 * capability codes, and other sources through named standard capabilities. GetBits, GetImageSize
 * and TwoGetBits turn a capability container into a float list whose slot 0 is a placeholder, and
 * they report the container kind and positions through ref parameters. TwainVersion supplies a
 * major/minor pair that gates those reads, and CapPostCam and CapOpenFeeder test whether
 * capabilities 32785 and 32795 can be set under different feeder and duplex states.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit
{
    public partial class Scan
    {
        #region Members


        private const ushort CAP_DONT_CARE = 68;
        /// <summary>
        /// Every capability read, write, support query and container call in the helpers below goes
        /// through this accessor.
        /// </summary>
        private WiaTwain scanAPI { get { return co; } }
        private bool stopSource;
        private Error lastErrorCode;
        private int maxImagesPerBatch;
        private string version;
        private int postScript1;
        private int postScript2;
        private int postScript3;

        private ScanTransfer scannerTransfer;
        private ScanCompression scannerCompression;
        private string bmpCompressionMethod;
        private ScanFileFormat scannerFileFormat;
        private ScanUnit scannerUnits;
        private ScanMode scanMode;
        private ScanUserInterface scanUserInterface;
        private ScanPixelType scannerPixelType;
        private int scannerBitDepth;
        private int scannerBitDepthsPerChannel;
        private ScanBitDepthReduction scannerBitDepthReduction;
        private bool scannerCustomQualityFlag;
        private int scannerThreshold;
        private float scannerSaturation;
        private int scannerMirror;
        private int scannerRotation;
        private ScanDropoutColor scannerDropoutColor;
        private int scannerEnhancement;
        private int scannerShadows;
        private float scannerBrightness;
        private string scannerStorageLocation;
        private int scannerContrast;
        private bool scanNoiseFilterFlag;
        private ScanImageFilter scannerImageFilter;
        private bool scannerAverageRestrict;
        private int scannerTimeFilter;
        private int scannerDropoutRedTol;
        private ScanNoiseFilter scannerNoiseFilter;
        private ScanOrientation scannerOrientation;
        private int scannerUserOrientation;
        private ScanPaperSize scannerPaperSize;
        private RectangleF scannerPreferedWindow;
        private int scanFrameWindowScale;
        private int scannerToScannerX;
        private int postScript4;
        private int scannerToScannerY;
        private int cachedSourceOffsetX;
        private int cachedSourceOffsetY;
        private int postScript5;
        private float scannerExposureTime;
        private float scannerTimeBetweenScans;
        private ScanOverScan scannerOverScan;
        private int scannerBufferSize;
        private float scannerVerticalResolutionScaleFactor;
        private int postScript7;
        private int masterOpenMode;
        private int scannerTransferCount;
        private int cancelAlsoDuringTransfer;
        private string scannerFilename;
        private string scannerMemoryname;
        private int cachedOpenFeederWaitTime;
        private int scannerMaxDocumentSize;
        private int scannerMaxFeederInputBin;
        private ScanImageMerge scannerImageMergeMode;
        /// <summary>
        /// Read by SetFile and SetPageTwo, where it chooses the AutoBright value to request: 1 when
        /// true, 0 when false. Brightness is skipped only when this is true and that AutoBright
        /// write succeeded, because the source is then meant to pick brightness itself.
        /// </summary>
        private bool cachedUsingADFLikeDuplex;
        private int scannerJobControl;
        private Error lastThreadUCNCode;
        private bool keepOriginalMESavedFile;
        private bool ifSavedFileExistIsNotDelete;
        private ScanFileSettings lastSavedImageFileInfo;
        private CapabilityBoolean lastOpenPrinter;
        private const ushort TMP_X_FIX32_POS_INF = 777;
        private const ushort TWON_ARRAY_TEMP = 6;
        private const ushort TWON_ENUMERATION_TEMP = 4;
        private const ushort TWON_ONEVALUE_TEMP = 5;
        #endregion
        #region Private Method
        /// <summary>
        /// Reports whether capability what can be read at all. prop is cleared first and becomes 1
        /// only when the read succeeds. The value that was read is discarded, and the return value
        /// is the result of the read. Example: a readable capability gives true with prop = 1, and
        /// an unreadable one gives false with prop = 0.
        /// </summary>
        private bool CapOpenFeeder(ushort what, ref int prop)
        {
            int property;
            property = 0;
            prop = 0;
            bool result;

            result = scanAPI.CapGet(what, TwMsg.Get, ref property);
            if (result)
            {
                prop = 1;
            }

            return result;
        }

        /// <summary>
        /// Remaps codes in place: 0 becomes 3, 1 becomes 0, 2 becomes 1 and 3 becomes 2, and any
        /// other value is left as it is. The switch tests the truncated integer, so 1.7 is treated
        /// as 1 and becomes 0. Example: {0, 1, 2, 3, 5} becomes {3, 0, 1, 2, 5}.
        /// </summary>
        private void CheckImageBits(ref float[] bits)
        {
            for (int i = 0; i < bits.Length; i++)
            {
                switch ((int) bits[i])
                {
                    case 0:
                        bits[i] = 3f;
                        break;

                    case 1:
                        bits[i] = 0f;
                        break;

                    case 2:
                        bits[i] = 1f;
                        break;

                    case 3:
                        bits[i] = 2f;
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the colour to the Int32 value of capability 32776: Red gives 1, Green 2, Blue 3,
        /// and a raw enum value of 7 stays 7. Any other colour, including none, gives 0. The result
        /// of the write is returned, and SetFile uses this only for IsDrScanner sources.
        /// </summary>
        private bool CheckScannerDropoutColor(ScanDropoutColor dropoutcolor)
        {
            int colorCaps = 0;
            switch (dropoutcolor)
            {
                case ScanDropoutColor.Red:
                    colorCaps = 1;
                    break;

                case ScanDropoutColor.Green:
                    colorCaps = 2;
                    break;

                case ScanDropoutColor.Blue:
                    colorCaps = 3;
                    break;

                default:
                    if ((int) dropoutcolor == 7)
                    {
                        colorCaps = 7;
                    }
                    break;
            }
            return scanAPI.CapSet(32776, TwTy.Int32, colorCaps);
        }

        /// <summary>
        /// Subtracts one from every element in place, so {1, 4} becomes {0, 3}. This reverses a +1
        /// shift like the one GetImageSize adds to each item it reads.
        /// </summary>
        private void DecImage(ref float[] bits)
        {
            for (int i = 0; i < bits.Length; i++)
            {
                bits[i]--;
            }
        }

        /// <summary>
        /// Rotate0, 90, 180 and 270 map to the values 1, 4, 3 and 2. TextOrientationRecognition,
        /// alone or combined with other flags, selects automatic mode instead. Any other value
        /// falls back to 1.
        /// </summary>
        private bool CheckScannerOrientation(ScanOrientation orientation)
        {
            int tOrientation = 1;
            switch (orientation)
            {
                case ScanOrientation.Rotate0:
                    tOrientation = 1;
                    break;

                case ScanOrientation.Rotate90:
                    tOrientation = 4;
                    break;

                case ScanOrientation.Rotate180:
                    tOrientation = 3;
                    break;

                case ScanOrientation.Rotate270:
                    tOrientation = 2;
                    break;

                case ScanOrientation.TextOrientationRecognition:
                    tOrientation = -1;
                    break;

                default:
                    if ((orientation & ScanOrientation.TextOrientationRecognition) == ScanOrientation.TextOrientationRecognition)
                    {
                        tOrientation = -1;
                    }
                    break;
            }
            // In automatic mode only 32827 is set to 1 and 0x8069 is not touched. Otherwise 32827
            // is cleared first, and that result is ignored, so only the 0x8069 write decides the
            // return. SetFile reads false as "not handled" and then falls back to AutomaticRotate
            // or Orientation.
            if (tOrientation == -1)
            {
                return scanAPI.CapSet(32827, TwTy.Int32, 1);
            }
            scanAPI.CapSet(32827, TwTy.Int32, 0);
            return scanAPI.CapSet(0x8069, TwTy.Int32, tOrientation);
        }



        /// <summary>
        /// Builds a list of the supported values of capability oldid, and uses id to read the
        /// current state. It returns null with index 0 only when both reads fail. When the
        /// container read fails but id can be read, it returns the pair {0, 1} with index 4 and
        /// derives value from enable and currentIndex from the state. Otherwise index is the
        /// container type, slot 0 is a placeholder, so positions returned through currentIndex and
        /// value count from 1, and reverse is added to each item except OneValue items and the
        /// range step.
        /// </summary>
        private float[] GetBits(ushort id, ushort oldid, ref int index, ref int currentIndex, ref int value, int enable, int reverse)
        {
            uint num;
            int capGetCode = 0;
            TW_CAPABILITY tw_capability = new TW_CAPABILITY();
            index = 0;
            bool result = scanAPI.CapGet(id, TwMsg.GetCurrent, ref capGetCode);
            bool flag2 = scanAPI.CapGet(oldid, TwOn.Enumeration, TwMsg.Get, tw_capability);
            if (!(result || flag2))
            {
                return null;
            }
            if (!flag2)
            {
                float[] tbits = new float[] { 0f, 1f };
                index = 4;
                if (enable == 0)
                {
                    value = 0;
                }
                else
                {
                    value = 1;
                }
                if (capGetCode == 0)
                {
                    currentIndex = 0;
                    return tbits;
                }
                currentIndex = 1;
                return tbits;
            }
            currentIndex = 0;
            value = 0;
            // The leading 0 shifts every real item to position one or more. This is why the
            // enumeration indexes below are incremented before they are returned.
            List<float> intlist = new List<float>();
            intlist.Add(0f);
            // The header layout follows the packed TWAIN containers: a 2-byte item type at offset
            // 0 and the item count at offset 2. For an array the items start at 6. For an
            // enumeration the current index is at 6, the default index at 10 and the items at 14.
            IntPtr handle = scanAPI.GetHandle(tw_capability.ContainerData);
            TwTy itemType = (TwTy) Marshal.ReadInt16(handle);
            int itemBytes = TwainType.SizeOfTwType(itemType);
            switch ((TwOn) tw_capability.ContainerType)
            {
                case TwOn.Array:
                    num = (uint) Marshal.ReadInt32(handle, 2);
                    for (int i = 0; i < num; i++)
                    {
                        int ii = (int)TwainMemory.ExtractTypeFromIntPtr(itemType, handle, 6 + (i * itemBytes));
                        intlist.Add((float) (ii + reverse));
                    }
                    break;

                case TwOn.Enumeration:
                    num = (uint) Marshal.ReadInt32(handle, 2);
                    for (int i = 0; i < num; i++)
                    {
                        // Example: an enumeration of 75, 150 and 300 with current index 1, default
                        // index 0, reverse 0 and both flags set gives {0, 75, 150, 300}, with
                        // currentIndex 2 and value 1.
                        int ii = (int)TwainMemory.ExtractTypeFromIntPtr(itemType, handle, 14 + (i * itemBytes));
                        intlist.Add((float) (ii + reverse));
                    }
                    if (capGetCode != 0)
                    {
                        currentIndex = Marshal.ReadInt32(handle, 6) + 1;
                    }
                    if (enable != 0)
                    {
                        value = Marshal.ReadInt32(handle, 10) + 1;
                    }
                    break;

                case TwOn.OneValue:
                    {
                        int val2 = (int)TwainMemory.ExtractTypeFromIntPtr(itemType, handle, 2);
                        intlist.Add((float) (val2 + 1));
                        break;
                    }

                case TwOn.Range:
                    {
                        // Reads the four 32-bit fields at offsets 6, 10, 14 and 18, which in a
                        // TWAIN range are maximum, step, default and current. The minimum at
                        // offset 2 is not read, and slot 0 keeps the placeholder. The list
                        // therefore ends up as {0, max, step, default, current}, and value 3 and
                        // currentIndex 4 point at default and current.
                        for (int i = 1; i < 5; i++)
                        {
                            int rangeData = Marshal.ReadInt32(handle, 2 + (i * 4));
                            intlist.Add(TwainType.ExtractTypeFromUInt32((uint) rangeData, itemType) + (i == 2 ? 0 : reverse));
                        }
                        value = 3;
                        currentIndex = 4;
                        // The default and current slots are zeroed only when id could be read and
                        // reported 0, or when enable is 0.
                        if ((result && (enable == 0)))
                        {
                            intlist[3] = 0f;
                        }
                        if ((result && (capGetCode == 0)))
                        {
                            intlist[4] = 0f;
                        }
                        break;
                    }
            }
            // The container is unlocked and deleted here once it has been read. The handle must
            // not be used after this point, and ContainerData is cleared so the struct no longer
            // refers to freed memory.
            index = (int) tw_capability.ContainerType;
            scanAPI.UnlockContainer(tw_capability.ContainerData);
            scanAPI.DelContainer(tw_capability.ContainerData);
            tw_capability.ContainerData = IntPtr.Zero;
            return intlist.ToArray();
        }

        /// <summary>
        /// Adjusts the range according to the current value of capability id. When that value
        /// cannot be read, the range comes back as it was passed in. reverse 0 zeroes Minimum and a
        /// current value of 0 zeroes Maximum. A zero Step then increments CapabilityCode, and a
        /// non-zero Step is set to 0 with CapabilityCode unchanged.
        /// </summary>
        private CapabilityRange GetImageLayout(ushort id, CapabilityRange ceiWindow, int reverse)
        {
            int cap = 0;
            if (!scanAPI.CapGet(id, TwMsg.GetCurrent, ref cap))
            {
                return ceiWindow;
            }
            if (reverse == 0)
            {
                ceiWindow.Minimum = 0f;
            }
            if (cap == 0)
            {
                ceiWindow.Maximum = 0f;
            }
            if (ceiWindow.Step == 0f)
            {
                ceiWindow.CapabilityCode++;
                return ceiWindow;
            }
            ceiWindow.Step = 0f;
            return ceiWindow;
        }

        private bool SetFile(ScanFileSettings file, bool force)
        {
            int cap = 0;
            int cropMode;
            TW_FIX32 fix32 = default(TW_FIX32);
            bool autoBright = false;
            // Units is reset to 0 before anything else, and failure aborts. Resolution, scaling
            // and layout values below are therefore written in unit 0 until the MeasureUnits step
            // near the end.
            bool result = scanAPI.CapSet(CapabilityId.Units, TwTy.Uint16, 0);
            if (!result)
            {
                return false;
            }
            // flag2 is set only for a non-DR source in Automation mode, and it skips the explicit
            // PixelType write. srctype 1 marks Automation. funtype 0 means GrayAndBW, 1 means
            // RGBAndBW, and -1 means neither.
            bool flag2 = false;
            int srctype = 0;
            int funtype = -1;
            if (scanAPI.IsDrScanner)
            {
                if (file.FileType == ScanPixelType.Automation)
                {
                    srctype = 1;
                }
                else if (file.FileType == ScanPixelType.GrayAndBW)
                {
                    funtype = 0;
                }
                else if (file.FileType == ScanPixelType.RGBAndBW)
                {
                    funtype = 1;
                }
                // For single-type requests, 32841 and 32842 are both set to 1. For the combined
                // GrayAndBW and RGBAndBW modes they are set to 2 after 32876 is cleared, and only
                // the 32841 write is required to succeed.
                if (funtype == -1)
                {
                    result = scanAPI.CapSet(32841, TwTy.Int32, 1);
                    result = scanAPI.CapSet(32842, TwTy.Int32, 1);
                }
                else
                {
                    result = scanAPI.CapSet(32876, TwTy.Int32, 0);
                    result = scanAPI.CapSet(32841, TwTy.Int32, 2);
                    if (!result)
                    {
                        return false;
                    }
                    result = scanAPI.CapSet(32842, TwTy.Int32, 2);
                }
                // Capability 32820 selects which of the two settings the later writes configure.
                // Automation and the combined modes select 1 and rewrite file as RGB at 24 bits or
                // Gray at 8 bits. Plain modes select 0.
                if (srctype != 0)
                {
                    result = scanAPI.CapSet(32820, TwTy.Int32, 1);
                    if (!result)
                    {
                        return false;
                    }
                    file.FileType = ScanPixelType.RGB;
                    file.DepthValue = 0x18;
                }
                else if (funtype != -1)
                {
                    result = scanAPI.CapSet(32820, TwTy.Int32, 1);
                    if (!result)
                    {
                        return false;
                    }
                    if (funtype == 0)
                    {
                        file.FileType = ScanPixelType.Gray;
                        file.DepthValue = 8;
                    }
                    else
                    {
                        file.FileType = ScanPixelType.RGB;
                        file.DepthValue = 0x18;
                    }
                }
                else
                {
                    result = scanAPI.CapSet(32820, TwTy.Int32, 0);
                    result = scanAPI.CapSet(32876, TwTy.Int32, 0);
                }
            }
            else
            {
                // For a non-DR source, Automation needs AutomaticColorEnabled to be readable.
                // Every other type writes 0 to it, which switches automatic colour off.
                if (file.FileType == ScanPixelType.Automation)
                {
                    srctype = 1;
                    flag2 = true;
                }
                if (srctype != 0)
                {
                    int cap2 = 0;
                    if (!scanAPI.CapGet((ushort)TwICap.AutomaticColorEnabled, TwMsg.Get, ref cap2))
                    {
                        return false;
                    }
                }
                result = scanAPI.CapSet((ushort)TwICap.AutomaticColorEnabled, TwTy.Bool, srctype);
                // After a successful Automation setup the non-colour type is set to 0 and file
                // becomes RGB at 24 bits. srctype is reset to 0, so every later srctype != 0
                // branch applies only to IsDrScanner sources.
                if (srctype != 0)
                {
                    if (!result)
                    {
                        return false;
                    }
                    cap = 0;
                    result = scanAPI.CapSet((ushort)TwICap.AutomaticColorNonColorPixelType, TwTy.Uint16, cap);
                    srctype = 0;
                    file.FileType = ScanPixelType.RGB;
                    file.DepthValue = 0x18;
                }
            }
            if (!flag2)
            {
                result = scanAPI.CapSet(CapabilityId.PixelType, TwTy.Uint16, (int) file.FileType);
                if (!result)
                {
                    return false;
                }
                // The third argument is true only for non-DR sources.
                result = SetPixelType(file.FileType, file.DepthValue, !scanAPI.IsDrScanner);
                if (!result)
                {
                    return false;
                }
            }
            // For non-zero pixel type values, AutoBright is written only when it can be read.
            // Brightness and Contrast are written only when srctype is 0. Highlight and Shadow are
            // always written for these types. Failures in this block do not stop the method.
            if ((int) file.FileType != 0)
            {
                cropMode = 0;
                if (scanAPI.CapGet(CapabilityId.AutoBright, TwMsg.Get, ref cropMode))
                {
                    autoBright = scanAPI.CapSet(CapabilityId.AutoBright, TwTy.Bool, cachedUsingADFLikeDuplex != false ? 1 : 0);
                }
                if (srctype == 0)
                {
                    if (!autoBright || !cachedUsingADFLikeDuplex)
                    {
                        fix32.SetFloat(file.Brightness);
                        result = scanAPI.CapSet(CapabilityId.Brightness, TwTy.Fix32, fix32);
                    }
                    fix32.SetFloat(file.Contrast);
                    result = scanAPI.CapSet(CapabilityId.Contrast, TwTy.Fix32, fix32);
                }
                fix32.SetFloat(file.Highlight);
                result = scanAPI.CapSet(CapabilityId.Highlight, TwTy.Fix32, fix32);
                fix32.SetFloat(file.Shadow);
                result = scanAPI.CapSet(CapabilityId.Shadow, TwTy.Fix32, fix32);
            }
            fix32.SetFloat(file.Gamma);
            result = scanAPI.CapSet(CapabilityId.Gamma, TwTy.Fix32, fix32);
            // DR Automation and the combined modes switch 32820 to 2, and this switch is required.
            // The second setting is then configured as BW at depth 1. The tone values written
            // above applied to the first setting.
            if ((srctype != 0) || (funtype != -1))
            {
                if (srctype != 0)
                {
                    result = scanAPI.CapSet(32876, TwTy.Int32, srctype);
                    if (!result)
                    {
                        return false;
                    }
                }
                result = scanAPI.CapSet(32820, TwTy.Int32, 2);
                if (!result)
                {
                    return false;
                }
                file.FileType = ScanPixelType.BW;
                file.DepthValue = 1;
                result = scanAPI.CapSet(CapabilityId.PixelType, TwTy.Uint16, (int) file.FileType);
                result = SetPixelType(file.FileType, file.DepthValue, false);
            }
            result = scanAPI.CapSet(CapabilityId.PixelFlavor, TwTy.Uint16, 0);
            result = scanAPI.CapSet(CapabilityId.PlanarChunky, TwTy.Uint16, 0);
            // For pixel type value 0, GetImageQualityTable must succeed. A QualityTable of 1 or
            // more forces autoBright to true without writing AutoBright, so Brightness is skipped
            // whenever cachedUsingADFLikeDuplex is true.
            if ((int) file.FileType == 0)
            {
                if (!GetImageQualityTable(file.Halftones, file.Threshold, file.Halftone, file.Brightness, file.Contrast, file.QualityTable))
                {
                    return false;
                }
                if (file.QualityTable < 1)
                {
                    cropMode = 0;
                    if (scanAPI.CapGet(CapabilityId.AutoBright, TwMsg.Get, ref cropMode))
                    {
                        autoBright = scanAPI.CapSet(CapabilityId.AutoBright, TwTy.Bool, cachedUsingADFLikeDuplex != false ? 1 : 0);
                    }
                }
                else
                {
                    autoBright = true;
                }
                if (srctype == 0)
                {
                    if (!autoBright || !cachedUsingADFLikeDuplex)
                    {
                        fix32.SetFloat(file.Brightness);
                        result = scanAPI.CapSet(CapabilityId.Brightness, TwTy.Fix32, fix32);
                    }
                    fix32.SetFloat(file.Contrast);
                    result = scanAPI.CapSet(CapabilityId.Contrast, TwTy.Fix32, fix32);
                    fix32.SetFloat(file.Gamma);
                    result = scanAPI.CapSet(CapabilityId.Gamma, TwTy.Fix32, fix32);
                }
            }
            // DR Automation only. When the CapCeiWindow maximum is at least 3, the third setting
            // is selected and 32876 is cleared. 32820 then returns to 0, and AutoBright is written
            // without the readability probe used elsewhere.
            if (srctype != 0)
            {
                result = scanAPI.CapSet(32876, TwTy.Int32, srctype);
                if (!result)
                {
                    return false;
                }
                if ((scanAPI.CapCeiWindow.Maximum >= 3f))
                {
                    result = scanAPI.CapSet(32820, TwTy.Int32, 3);
                    result = scanAPI.CapSet(32876, TwTy.Int32, 0);
                }
                result = scanAPI.CapSet(32820, TwTy.Int32, 0);
                autoBright = scanAPI.CapSet(CapabilityId.AutoBright, TwTy.Bool, cachedUsingADFLikeDuplex != false ? 1 : 0);
                if (!autoBright || !cachedUsingADFLikeDuplex)
                {
                    fix32.SetFloat(file.Brightness);
                    result = scanAPI.CapSet(CapabilityId.Brightness, TwTy.Fix32, fix32);
                }
                fix32.SetFloat(file.Contrast);
                result = scanAPI.CapSet(CapabilityId.Contrast, TwTy.Fix32, fix32);
            }
            else if (funtype != -1)
            {
                // For two-sided feeding, SetPageTwo configures the combined mode once more. 32820
                // is put back to 0 even on failure, so the source is not left on a page-two
                // selection.
                if ((file.DuplexType == ScanMode.ADFBothSide) && !SetPageTwo(file, funtype))
                {
                    result = scanAPI.CapSet(32820, TwTy.Int32, 0);
                    return false;
                }
                result = scanAPI.CapSet(32820, TwTy.Int32, 0);
            }
            result = scanAPI.CapSet(CapabilityId.NoiseFilter, TwTy.Uint16, (int) file.Unit);
            // DR sources use CheckScannerDropoutColor. Other sources try LightSource, and then
            // Filter if LightSource is unreadable or its write fails. The outcome never stops the
            // method, because result is overwritten on the next line.
            if (scanAPI.IsDrScanner)
            {
                result = CheckScannerDropoutColor(file.DropoutColor);
            }
            else
            {
                result = false;
                if (scanAPI.CapGet(CapabilityId.LightSource, TwMsg.Get, ref cap))
                {
                    result = scanAPI.CapSet(CapabilityId.LightSource, TwTy.Uint16, (int) file.DropoutColor);
                }
                if (!result && scanAPI.CapGet((ushort)TwICap.Filter, TwMsg.Get, ref cap))
                {
                    result = scanAPI.CapSet((ushort)TwICap.Filter, TwTy.Uint16, (int) file.DropoutColor);
                }
            }
            result = scanAPI.CapSet(CapabilityId.ImageFilter, TwTy.Uint16, (int) file.BrightnessIndex);
            // The value -1 means the resolution indexes are still to be looked up. The DR branch
            // can set both to 0 so that lookup is skipped.
            int width_ = -1;
            int height_ = -1;
            if (scanAPI.IsDrScanner)
            {
                result = scanAPI.CapSet(32819, TwTy.Int32, 0);
                result = scanAPI.CapSet(32880, TwTy.Int32, 1);
                // An OutputResolutionWH of 0 tries to switch 32785 off, and falls back to setting
                // 32777 to 3 if that is refused. A non-zero value switches 32785 on and writes the
                // value to 32777.
                if (file.OutputResolutionWH == 0)
                {
                    if (!scanAPI.CapSet(32785, TwTy.Int32, 0))
                    {
                        result = scanAPI.CapSet(32777, TwTy.Int32, 3);
                    }
                }
                else
                {
                    result = scanAPI.CapSet(32785, TwTy.Int32, 1);
                    result = scanAPI.CapSet(32777, TwTy.Int32, file.OutputResolutionWH);
                }
                result = scanAPI.CapGet(32892, TwMsg.GetCurrent, ref cap);
                // 32892 is switched on only when it currently reads 0 and UseImageEdit is 1. It is
                // never switched off here.
                if (result && (cap == 0) && (file.UseImageEdit == 1))
                {
                    result = scanAPI.CapSet(32892, TwTy.Int32, 1);
                }
                result = scanAPI.CapSet(32869, TwTy.Int32, file.UseImageEdit);
                // When 32929 is supported, a zero X or Y resolution sets it to 1 and marks both
                // indexes as 0, so GetResolutionIndex is not called. Otherwise it is set to 0.
                // Refusal aborts.
                if (scanAPI.QuerySupport(32929) == 1)
                {
                    if ((file.XResolution == 0) || (file.YResolution == 0))
                    {
                        funtype = 1;
                        width_ = height_ = 0;
                    }
                    else
                    {
                        funtype = 0;
                    }
                    if (!scanAPI.CapSet(32929, TwTy.Int32, funtype))
                    {
                        return false;
                    }
                }
            }
            else
            {
                int num10;
                // RotationAngle 0 is written as -2 and 1 as -1, and any other angle passes through
                // unchanged. For example, 90 stays 90.
                switch (file.RotationAngle)
                {
                    case 0:
                        num10 = -2;
                        break;

                    case 1:
                        num10 = -1;
                        break;

                    default:
                        num10 = file.RotationAngle;
                        break;
                }
                result = scanAPI.CapSet(CapabilityId.AutoDiscardBlankPages, TwTy.Int32, num10);
            }
            // Both resolution lookups must succeed. width_ and height_ then hold the indexes that
            // SetResolutionScaling uses below.
            if (width_ == -1)
            {
                result = GetResolutionIndex(CapabilityId.XResolution, file.XResolution, out width_);
                if (!result)
                {
                    return false;
                }
                result = GetResolutionIndex(CapabilityId.YResolution, file.YResolution, out height_);
                if (!result)
                {
                    return false;
                }
            }
            result = true;
            // File transfer first applies the path through one SetFile overload and then the
            // prefix and suffix through another. Memory transfer applies only the second overload.
            // Any other transfer type leaves result true.
            switch (file.TransferType)
            {
                case ScanTransfer.File:
                    result = SetFile(file.FilePath, file.FileType, 0);
                    if (!result)
                    {
                        break;
                    }
                    result = SetFile(file.TransferType, file.ImageInfoPreFix, file.ImageInfoSuffix, file.FileType, 0);
                    break;

                case ScanTransfer.Memory:
                    result = SetFile(file.TransferType, file.ImageInfoPreFix, file.ImageInfoSuffix, file.FileType, 0);
                    break;
            }
            if (!result)
            {
                return false;
            }
            // A scaling state of 0 aborts. State 1 applies scaling against the resolution index.
            // Any other state leaves resolution scaling untouched.
            funtype = GetScalingState(CapabilityId.XScaling, file.XScaling);
            if (funtype == 0)
            {
                return false;
            }
            int pageParam = GetScalingState(CapabilityId.YScaling, file.YScaling);
            if (pageParam == 0)
            {
                return false;
            }
            if ((funtype == 1) && !SetResolutionScaling(CapabilityId.XResolution, CapabilityId.XScaling, width_, file.XScaling))
            {
                return false;
            }
            if ((pageParam == 1) && !SetResolutionScaling(CapabilityId.YResolution, CapabilityId.YScaling, height_, file.YScaling))
            {
                return false;
            }
            // When 32880 can be read, it is overwritten with Quality, replacing the 1 written
            // earlier. A Quality of 0 or below is raised to 1 first, and file keeps that raised
            // value.
            if (scanAPI.IsDrScanner && scanAPI.CapGet(32880, TwMsg.Get, ref funtype))
            {
                if (file.Quality < 1)
                {
                    file.Quality = 1;
                }
                if (!scanAPI.CapSet(32880, TwTy.Int32, file.Quality))
                {
                    return false;
                }
            }
            // The caller's units are restored only when they are non-zero. Otherwise the unit 0
            // set at the start stays in effect.
            if ((int) file.MeasureUnits != 0)
            {
                result = scanAPI.CapSet(CapabilityId.Units, TwTy.Uint16, (int) file.MeasureUnits);
                if (!result)
                {
                    return false;
                }
            }
            // The DR-specific orientation path is used only when 32873 is supported. The extra
            // Rotation write happens only for PageRotate value 0 with a non-zero UserOrientation
            // and a supported Rotation capability, and its failure aborts.
            if (scanAPI.IsDrScanner && (scanAPI.QuerySupport(32873) != 0))
            {
                if (CheckScannerOrientation(file.PageRotate))
                {
                    if (((int) file.PageRotate == 0) && (file.UserOrientation != 0))
                    {
                        funtype = scanAPI.QuerySupport(CapabilityId.Rotation);
                        if (funtype != 0)
                        {
                            fix32.SetFloat(file.UserOrientation);
                            result = scanAPI.CapSet(CapabilityId.Rotation, TwTy.Fix32, fix32);
                            if (!result)
                            {
                                return false;
                            }
                        }
                    }
                }
                else if ((file.PageRotate & ScanOrientation.TextOrientationRecognition) == ScanOrientation.TextOrientationRecognition)
                {
                    if (!scanAPI.CapSet(CapabilityId.AutomaticRotate, TwTy.Bool, 1))
                    {
                        return false;
                    }
                }
                else
                {
                    scanAPI.CapSet(CapabilityId.AutomaticRotate, TwTy.Bool, 0);
                    if (!scanAPI.CapSet(CapabilityId.Orientation, TwTy.Uint16, (int) file.PageRotate))
                    {
                        return false;
                    }
                }
            }
            else if ((file.PageRotate & ScanOrientation.TextOrientationRecognition) == ScanOrientation.TextOrientationRecognition)
            {
                cropMode = 0;
                if (!scanAPI.CapGet(CapabilityId.AutomaticRotate, TwMsg.Get, ref cropMode))
                {
                    return false;
                }
                scanAPI.CapSet(CapabilityId.AutomaticRotate, TwTy.Bool, 1);
            }
            else
            {
                scanAPI.CapSet(CapabilityId.AutomaticRotate, TwTy.Bool, 0);
                // Orientation is written only when it can be read, and a refused write aborts.
                // Because AutomaticRotate is switched off just before, the fixed orientation is
                // not overridden by automatic rotation.
                if (scanAPI.CapGet(CapabilityId.Orientation, TwMsg.Get, ref funtype) && !scanAPI.CapSet(CapabilityId.Orientation, TwTy.Uint16, (int) file.PageRotate))
                {
                    return false;
                }
                funtype = scanAPI.QuerySupport(CapabilityId.Rotation);
                if (funtype != 0)
                {
                    bool r2 = true;
                    // QuerySupport returns -1 when support is unknown, so in that case the capability
                    // is read first to confirm it exists.
                    if (funtype == -1)
                    {
                        r2 = scanAPI.CapGet(CapabilityId.Rotation, TwMsg.Get, ref fix32);
                    }
                    if (r2)
                    {
                        fix32.SetFloat(file.UserOrientation);
                        if (!scanAPI.CapSet(CapabilityId.Rotation, TwTy.Fix32, fix32))
                        {
                            return false;
                        }
                    }
                }
            }
            // A negative paper size code requests the user page size and carries the real size
            // code as its magnitude. For example, -5 sets useUserPageSize and uses size 5.
            // Math.Abs throws OverflowException for a code of -32768.
            short num12 = (short) file.PaperSize;
            bool useUserPageSize = num12 < 0;
            if (num12 < 0)
            {
                num12 = Math.Abs(num12);
            }
            // Codes of 1000 or more select undefined image size with the preferred window. A
            // non-DR source must be able to read UndefinedImageSize. A DR source that refuses it
            // falls back to 0x8000, which is then required. Border detection follows
            // UseMinResolution.
            if (num12 >= 1000)
            {
                if (!scanAPI.IsDrScanner)
                {
                    cropMode = 0;
                    if (!scanAPI.CapGet(CapabilityId.UndefinedImageSize, TwMsg.Get, ref cropMode))
                    {
                        return false;
                    }
                }
                cropMode = 1;
                result = scanAPI.CapSet(CapabilityId.UndefinedImageSize, TwTy.Bool, cropMode);
                if (!result && scanAPI.IsDrScanner)
                {
                    funtype = 1;
                    if (!scanAPI.CapSet(0x8000, TwTy.Int32, funtype))
                    {
                        return false;
                    }
                }
                result = SetImageLayout(file.ScannerPreferedWindow);
                if (!file.UseMinResolution)
                {
                    cap = 0;
                }
                else
                {
                    cap = 1;
                }
                result = scanAPI.CapSet(CapabilityId.AutomaticBorderDetection, TwTy.Bool, cap);
            }
            else
            {
                result = scanAPI.CapSet(CapabilityId.UndefinedImageSize, TwTy.Bool, 0);
                if (scanAPI.IsDrScanner)
                {
                    result = scanAPI.CapSet(0x8000, TwTy.Int32, 0);
                }
                result = SetImageLayout(file.ScannerPreferedWindow);
                result = scanAPI.CapSet(CapabilityId.AutomaticBorderDetection, TwTy.Bool, 0);
                // The size code is written only when SupportedSizes can be read. If it cannot be
                // read, only code 0 is accepted. Example: a PaperSize of -3 writes size 3 and then
                // calls SetPaperSize with the width, height and offsets.
                result = scanAPI.CapGet(CapabilityId.SupportedSizes, TwMsg.Get, ref cap);
                if (result)
                {
                    cap = num12;
                    if (!scanAPI.CapSet(CapabilityId.SupportedSizes, TwTy.Uint16, cap))
                    {
                        return false;
                    }
                }
                else if (num12 != 0)
                {
                    return false;
                }
                if ((((file.PaperSize == ScanPaperSize.UserSize) | useUserPageSize) && !scanAPI.SetPaperSize(file.PaperWidth, file.PaperHeight, file.PaperOffsetX, file.PaperOffsetY, force)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clears 0x8003 when it currently reads non-zero. This happens only when the 16-bit flag
        /// is false or the source is an IsDrScanner. In every other case nothing is touched.
        /// </summary>
        private void SetFrameWindow(bool wsuse16bit)
        {
            if (!wsuse16bit || scanAPI.IsDrScanner)
            {
                int cap = 0;
                if (scanAPI.CapGet(0x8003, TwMsg.Get, ref cap) && (cap != 0))
                {
                    scanAPI.CapSet(0x8003, TwTy.Int32, 0);
                }
            }
        }

        /// <summary>
        /// Repeats the combined-mode setup for the second page. It selects setting -1 as Gray at 8
        /// bits or RGB at 24 bits according to funtype, then setting -2 as BW at depth 1. Only the
        /// two selector writes, the first pixel type writes, GetImageQualityTable and the final
        /// Gamma write decide the result. Other failures are ignored. SetFile resets 32820 to 0
        /// afterwards.
        /// </summary>
        private bool SetPageTwo(ScanFileSettings file, int funtype)
        {
            TW_FIX32 num32;
            num32 = default(TW_FIX32);
            if (!scanAPI.CapSet(32820, TwTy.Int32, -1))
            {
                return false;
            }
            if (funtype == 0)
            {
                file.FileType = ScanPixelType.Gray;
                file.DepthValue = 8;
            }
            else
            {
                file.FileType = ScanPixelType.RGB;
                file.DepthValue = 0x18;
            }
            if (!scanAPI.CapSet(CapabilityId.PixelType, TwTy.Uint16, (int)file.FileType))
            {
                return false;
            }
            if (!SetPixelType(file.FileType, file.DepthValue, false))
            {
                return false;
            }
            int cropMode = 0;
            bool r2 = false;
            if (scanAPI.CapGet(CapabilityId.AutoBright, TwMsg.Get, ref cropMode))
            {
                r2 = scanAPI.CapSet(CapabilityId.AutoBright, TwTy.Bool, cachedUsingADFLikeDuplex != false ? 1 : 0);
            }
            // Brightness is skipped only when cachedUsingADFLikeDuplex is true and the AutoBright
            // write succeeded.
            if (!r2 || !cachedUsingADFLikeDuplex)
            {
                num32.SetFloat(file.Brightness);
                scanAPI.CapSet(CapabilityId.Brightness, TwTy.Fix32, num32);
            }
            num32.SetFloat(file.Contrast);
            scanAPI.CapSet(CapabilityId.Contrast, TwTy.Fix32, num32);
            num32.SetFloat(file.Highlight);
            scanAPI.CapSet(CapabilityId.Highlight, TwTy.Fix32, num32);
            num32.SetFloat(file.Shadow);
            scanAPI.CapSet(CapabilityId.Shadow, TwTy.Fix32, num32);
            num32.SetFloat(file.Gamma);
            scanAPI.CapSet(CapabilityId.Gamma, TwTy.Fix32, num32);
            if (!scanAPI.CapSet(32820, TwTy.Int32, -2))
            {
                return false;
            }
            file.FileType = ScanPixelType.BW;
            file.DepthValue = 1;
            scanAPI.CapSet(CapabilityId.PixelType, TwTy.Uint16, (int) file.FileType);
            SetPixelType(file.FileType, file.DepthValue, false);
            scanAPI.CapSet(CapabilityId.PixelFlavor, TwTy.Uint16, 0);
            scanAPI.CapSet(CapabilityId.PlanarChunky, TwTy.Uint16, 0);
            if (!GetImageQualityTable(file.Halftones, file.Threshold, file.Halftone, file.Brightness, file.Contrast, file.QualityTable))
            {
                return false;
            }
            // A QualityTable of 1 or more counts as automatic brightness without writing
            // AutoBright, the same rule SetFile applies.
            if (file.QualityTable < 1)
            {
                cropMode = 0;
                if (scanAPI.CapGet(CapabilityId.AutoBright, TwMsg.Get, ref cropMode))
                {
                    r2 = scanAPI.CapSet(CapabilityId.AutoBright, TwTy.Bool, cachedUsingADFLikeDuplex != false ? 1 : 0);
                }
            }
            else
            {
                r2 = true;
            }
            if (!r2 || !cachedUsingADFLikeDuplex)
            {
                num32.SetFloat(file.Brightness);
                scanAPI.CapSet(CapabilityId.Brightness, TwTy.Fix32, num32);
            }
            num32.SetFloat(file.Contrast);
            scanAPI.CapSet(CapabilityId.Contrast, TwTy.Fix32, num32);
            num32.SetFloat(file.Gamma);
            return scanAPI.CapSet(CapabilityId.Gamma, TwTy.Fix32, num32);
        }

        /// <summary>
        /// Reads the version word from 0x8001 with the major version in the high byte and the minor
        /// version in the low byte. For example, 0x0502 gives 5 and 2. A reported major of 5 from a
        /// source whose identity says 4 is lowered to 4.
        /// </summary>
        private bool TwainVersion(out int twainversion, out ushort majorv, out ushort minorv)
        {
            twainversion = 0;

            majorv = 0;
            minorv = 0;

            if (scanAPI.CapGet(0x8001, TwMsg.Get, ref twainversion))
            {
                majorv = (ushort)(twainversion >> 8);

                if ((majorv == 5) && (scanAPI.SrcId.Identity.Version.MajorNum == 4))
                {
                    majorv = 4;
                }

                minorv = (ushort)(twainversion & 255);
                return true;
            }
            else if (scanAPI.SrcId.Identity.Version.MajorNum >= 6)
            {
                majorv = scanAPI.SrcId.Identity.Version.MajorNum;
                minorv = scanAPI.SrcId.Identity.Version.MinorNum;
                twainversion = (scanAPI.SrcId.Identity.Version.MajorNum << 8)
                             + scanAPI.SrcId.Identity.Version.MinorNum;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Needs a readable version and a readable capability id. Apart from gating, the version is
        /// unused. The result is always the pair {0, 1} with index 4 and value 0, and currentIndex
        /// is 0 when id reads 0 and 1 otherwise.
        /// </summary>
        private float[] TwoGetBits(ushort id, ref int index, ref int currentIndex, ref int value)
        {
            ushort majorv, minorv;
            int cap = 0;
            int twainversion = 0;

            index = 0;

            if (!TwainVersion(out twainversion, out majorv, out minorv))
            {
                return null;
            }

            if (!scanAPI.CapGet(id, TwMsg.Get, ref cap))
            {
                return null;
            }

            float[] bits = new float[] { 0f, 1f };
            index = 4;
            value = 0;

            if (cap == 0)
            {
                currentIndex = 0;
                return bits;
            }

            currentIndex = 1;
            return bits;
        }

        /// <summary>
        /// Like GetBits, but capability id must be readable, and the container of oldid is read
        /// only for a major version above 1. Every item is shifted by one, value stays 0, and there
        /// is no reverse or enable handling.
        /// </summary>
        private float[] GetImageSize(ushort id, ushort oldid, ref int index, ref int currentIndex, ref int value)
        {
            ushort majorv, minorv;
            uint num;
            int twainversion;
            int capGetCode = 0;
            TW_CAPABILITY tw_capability = new TW_CAPABILITY();
            index = 0;
            if (!TwainVersion(out twainversion, out majorv, out minorv))
            {
                return null;
            }
            if (!scanAPI.CapGet(id, TwMsg.Get, ref capGetCode))
            {
                return null;
            }
            if (majorv <= 1 || !scanAPI.CapGet(oldid, TwOn.Enumeration, TwMsg.Get, tw_capability))
            {
                float[] tbits = new float[] { 0f, 1f };
                index = 4;
                value = 0;
                if (capGetCode == 0)
                {
                    currentIndex = 0;
                    return tbits;
                }
                currentIndex = 1;
                return tbits;
            }
            currentIndex = 0;
            value = 0;
            List<float> intlist = new List<float>();
            intlist.Add(0f);
            IntPtr handle = scanAPI.GetHandle(tw_capability.ContainerData);
            TwTy itemType = (TwTy) Marshal.ReadInt16(handle);
            int itemBytes = TwainType.SizeOfTwType(itemType);
            // The raw container codes 3, 4 and 5 use the same offsets as GetBits. Any other code
            // leaves only the placeholder, while index still reports that code.
            switch (tw_capability.ContainerType)
            {
                case 3:
                    num = (uint) Marshal.ReadInt32(handle, 2);
                    for (int i = 0; i < num; i++)
                    {
                        int ii = (int)TwainMemory.ExtractTypeFromIntPtr(itemType, handle, 6 + (i * itemBytes));
                        intlist.Add((float) (ii + 1));
                    }
                    break;

                case 4:
                    num = (uint) Marshal.ReadInt32(handle, 2);
                    for (int i = 0; i < num; i++)
                    {
                        int ii = (int)TwainMemory.ExtractTypeFromIntPtr(itemType, handle, 14 + (i * itemBytes));
                        intlist.Add((float) (ii + 1));
                    }
                    // Only the current position is taken from an enumeration, shifted by one for
                    // the placeholder. The default index at offset 10 is not read here.
                    if (capGetCode != 0)
                    {
                        currentIndex = Marshal.ReadInt32(handle, 6) + 1;
                    }
                    break;

                case 5:
                    {
                        int val2 = (int)TwainMemory.ExtractTypeFromIntPtr(itemType, handle, 2);
                        intlist.Add((float) (val2 + 1));
                        break;
                    }
            }
            index = (int) tw_capability.ContainerType;
            scanAPI.UnlockContainer(tw_capability.ContainerData);
            scanAPI.DelContainer(tw_capability.ContainerData);
            tw_capability.ContainerData = IntPtr.Zero;
            return intlist.ToArray();
        }

        /// <summary>
        /// Requires a readable version. For Bool codes it runs the feeder test for 32785 or the
        /// duplex test for 32795, and any other Bool code returns false. For Fix32 it returns the
        /// whole part of the value, so 300.5 gives 300. Any other item type returns false.
        /// </summary>
        private bool GetImageSicesIndex(ushort type, TwTy ctype, ref int index)
        {
            ushort capCode;
            ushort majorv;

            bool flag = false;
            index = 0;
            int towainVersion;
            if (!TwainVersion(out towainVersion, out capCode, out majorv))
            {
                return false;
            }
            if (ctype == TwTy.Bool)
            {
                switch (type)
                {
                    case 32785:
                        flag = CapPostCam(ref index);
                        break;

                    case 32795:
                        flag = CapOpenFeeder(ref index);
                        break;
                }
            }
            else if (ctype == TwTy.Fix32)
            {
                TW_FIX32 num4 = new TW_FIX32();
                // For 32779, Units is first forced to 0 so the value is read in that unit. The
                // result of that write is replaced by the read below.
                if (type == 32779)
                {
                    flag = scanAPI.CapSet(CapabilityId.Units, TwTy.Uint16, 0);
                }
                flag = scanAPI.CapGet(type, TwMsg.Get, ref num4);
                if (flag)
                {
                    index = num4.Whole;
                }
            }
            return flag;
        }

        /// <summary>
        /// ret reports with which feeder state 32785 could be set: 1 feeder off, 2 feeder on, 3 both
        /// (1 also when 4098 cannot be read). 4098 is toggled around the second attempt and left at
        /// the toggled value. When 4098 can be read the method always returns true, so only ret
        /// shows failure.
        /// </summary>
        private bool CapPostCam(ref int ret)
        {
            bool r2;
            int sts = 0;
            int sets = 1;

            // sts receives the current FeederEnabled value, so the first 32785 attempt always runs
            // in the existing feeder state. The second attempt runs in the opposite state.
            r2 = scanAPI.CapGet(CapabilityId.FeederEnabled, TwMsg.Get, ref sts);
            if (!r2)
            {
                bool b = scanAPI.CapSet(32785, TwTy.Bool, sets);
                if (b)
                {
                    ret = 1;
                }
                return b;
            }

            if (sts != 0)
            {
                r2 = scanAPI.CapSet(32785, TwTy.Bool, sets);
                if (r2) { ret = 2; }
                sets = 0;

                scanAPI.CapSet(CapabilityId.FeederEnabled, TwTy.Bool, sets);
                sets = 1;
                if (scanAPI.CapSet(32785, TwTy.Bool, sets))
                {
                    if (r2) { ret = 3; }
                    else { ret = 1; }
                }
            }
            else
            {
                r2 = scanAPI.CapSet(32785, TwTy.Bool, sets);
                if (r2) { ret = 1; }
                // sets is still 1 here, so the feeder is switched on before the second attempt.
                scanAPI.CapSet(CapabilityId.FeederEnabled, TwTy.Bool, sets);
                if (scanAPI.CapSet(32785, TwTy.Bool, sets))
                {
                    if (r2) { ret = 3; }
                    else { ret = 2; }
                }
            }

            return true;
        }

        /// <summary>
        /// Requires FeederEnabled to be readable and switches the feeder on if it was off. The
        /// feeder is not switched back off. Duplex must be readable and non-zero, and DuplexEnabled
        /// must be readable. ret becomes 1 only when 32795 accepts 1, and it keeps its previous
        /// value otherwise.
        /// </summary>
        private bool CapOpenFeeder(ref int ret)
        {
            bool sts=false;
            int set = 0;
            int loaded = 0;
            int set1 = 1;
            int open = 0;

            sts = scanAPI.CapGet(CapabilityId.FeederEnabled, TwMsg.Get, ref set);

            if (!sts)
            {
                return false;
            }

            if (set == 0)
            {
                sts = scanAPI.CapSet(CapabilityId.FeederEnabled, TwTy.Bool, set1);
                if (!sts)
                {
                    return false;
                }
            }

            sts = scanAPI.CapGet((ushort)TwCap.Duplex, TwMsg.Get, ref open);
            if (!sts)
            {
                return false;
            }

            if (open == 0)
            {
                return false;
            }

            sts = scanAPI.CapGet((ushort)TwCap.DuplexEnabled, TwMsg.Get, ref loaded);
            if (!sts)
            {
                return false;
            }

            if (loaded == 0)
            {
                sts = scanAPI.CapSet((ushort)TwCap.DuplexEnabled, TwTy.Bool, set1);
                if (!sts)
                {
                    return false;
                }
            }

            sts = scanAPI.CapSet(32795, TwTy.Bool, set1);
            if (sts)
            {
                ret = 1;
            }
            set1 = 0;
            // DuplexEnabled is switched back off only when this method switched it on. In that
            // case the method returns the result of that restore instead of the result of the
            // 32795 write.
            if (loaded == 0)
            {
                sts = scanAPI.CapSet((ushort)TwCap.DuplexEnabled, TwTy.Bool, set1);
            }
            return sts;
        }

        /// <summary>
        /// Returns 0 without writing anything when both codes are 0. Levels 1 to 3 switch 32782 on
        /// and, when primary is above 1, also write level - 1 to 32804. For example, level 2 with
        /// primary 2 writes 1. Other levels switch 32782 off. The return is -1 on any failed write
        /// and 1 otherwise, and secondary is used only in the zero test.
        /// </summary>
        private int ApplyLevelOption(int level, ushort primary, ushort secondary)
        {
            if (primary == 0 && secondary == 0)
            {
                return 0;
            }
            int enabled;
            bool result;
            if (level < 1 || level > 3)
            {
                enabled = 0;
                result = scanAPI.CapSet(32782, TwTy.Bool, enabled);
            }
            else
            {
                enabled = 1;
                result = scanAPI.CapSet(32782, TwTy.Bool, enabled);
                if (result && primary > 1)
                {
                    result = scanAPI.CapSet(32804, TwTy.Uint16, level - 1);
                }
            }
            if (!result)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Works like ApplyLevelOption, with the accepted range widened to levels 1 to 4. The
        /// on/off switch is 32778 and the level - 1 value goes to 32800, so level 4 writes 3.
        /// </summary>
        private int ApplyStepOption(int level, ushort primary, ushort secondary)
        {
            if (primary == 0 && secondary == 0)
            {
                return 0;
            }
            int enabled;
            bool result;
            if (level < 1 || level > 4)
            {
                enabled = 0;
                result = scanAPI.CapSet(32778, TwTy.Bool, enabled);
            }
            else
            {
                enabled = 1;
                result = scanAPI.CapSet(32778, TwTy.Bool, enabled);
                if (result && primary > 1)
                {
                    result = scanAPI.CapSet(32800, TwTy.Uint16, level - 1);
                }
            }
            if (!result)
            {
                return -1;
            }
            return 1;
        }

        #endregion
    }
}
