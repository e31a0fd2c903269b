/*
 * Queries a TWAIN source for what it supports and turns the answers into range, boolean and list
 * results for each ScanCapability. Many generic capabilities are mapped per ManufacturerNumber to
 * vendor capability ids. PrepareCapability must run before a read when the answer depends on other
 * settings: it first writes the pixel type, transfer mechanism, bit depth reduction or file format
 * the reader expects. Every getter writes an Error value to cq, either ImageKitSuccess,
 * ImageKitNotSupported for vendor-only capabilities, or one derived from TwRC.CustomBase. Several
 * boolean probes work by writing values to the source, so the source's settings can differ after a
 * query.
 */
using System;
using System.Collections.Generic;

namespace Gartavan.ImageKit
{
    /// <summary>
    /// Provides functionality for Scanning
    /// </summary>
    public partial class Scan
    {
        /// <summary>
        /// Lists the bit depths usable with pixelType under the given transfer mechanism, or
        /// returns null if the pixel type is rejected or the BitDepth read fails. The raw list is
        /// filtered for each pixel type by overwriting rejected entries with 0. When anything was
        /// rejected, a compacted copy is returned; otherwise the same array is returned. Because 0
        /// is the removal marker, an entry that is already 0 stays only when nothing was rejected.
        /// </summary>
        private int[] GetSupportedBitDepths(ScanPixelType pixelType, ScanTransfer transfer)
        {
            int eightBitIndex;
            int fullColorIndex;
            int i;
            ushort nextMsg = 0;

            // The transfer mechanism is written without checking the result. The pixel type, by
            // contrast, must be accepted, because the BitDepth read below is answered for whatever
            // pixel type is current.
            co.SetCapabilityOneValue((ushort)TwICap.XferMech, TwTy.Uint16, (int)transfer);

            if (!co.SetCapabilityOneValue(CapabilityId.PixelType, TwTy.Uint16, (int)pixelType))
                return null;

            uint defaultValue = 0;
            uint currentValue = 0;
            // nextMsg, defaultValue and currentValue are filled by the call but are not used
            // further here.
            int[] pixelDepthes = co.GetCapability((ushort)TwICap.BitDepth, ref nextMsg, ref defaultValue, ref currentValue);

            if (null == pixelDepthes)
                return null;

            int index = 0;
            int numItems = pixelDepthes.Length;
            // Set whenever an entry is overwritten with 0. It decides whether the compaction pass
            // at the end runs.
            bool mixed = false;
            switch (pixelType)
            {
                // Black-and-white keeps only depths of 1 or less. For example, {1, 8} becomes {1}.
                case ScanPixelType.BW:
                    // A single reported depth is returned as it is, without the range check. This
                    // also holds for Gray and Palette.
                    if (numItems == 1)
                        return pixelDepthes;

                    for (i = 0; i < numItems; ++i)
                    {
                        if (1 < pixelDepthes[i])
                        {
                            pixelDepthes[i] = 0;
                            mixed = true;
                        }
                    }
                    break;

                // Grayscale keeps depths from 4 to 16 inclusive. For example, {1, 4, 8, 16, 24}
                // becomes {4, 8, 16}.
                case ScanPixelType.Gray:
                    if (numItems == 1)
                        return pixelDepthes;
                    for (i = 0; i < numItems; ++i)
                    {
                        if (pixelDepthes[i] < 4 || 16 < pixelDepthes[i])
                        {
                            pixelDepthes[i] = 0;
                            mixed = true;
                        }
                    }
                    break;

                // For RGB the result is a total bit depth. Per-channel depths are multiplied by 3,
                // unless the source already lists 24.
                case ScanPixelType.RGB:
                    // A lone value other than 24 does not return early here. It goes through the
                    // loop, so a lone 8 comes back as 24.
                    if (numItems == 1 && pixelDepthes[0] == 24)
                        return pixelDepthes;

                    // A result of 0 or more means 24 is listed. In that case every entry from 8 to
                    // 23 is dropped instead of scaled.
                    index = Array.IndexOf(pixelDepthes, 24);

                    eightBitIndex = fullColorIndex = 0;
                    for (i = 0; i < numItems; ++i)
                    {
                        // Depths below 8 are always dropped for RGB.
                        if (pixelDepthes[i] < 8)
                        {
                            pixelDepthes[i] = 0;
                            mixed = true;
                        }
                        else if (pixelDepthes[i] < 24)
                        {
                            if (0 <= index)
                            {
                                pixelDepthes[i] = 0;
                                mixed = true;
                            }
                            else
                            {
                                if (pixelDepthes[i] == 8)
                                    eightBitIndex = i;
                                // The scaling is written back into the array. For example, {8, 16}
                                // with no 24 becomes {24, 48}, and because mixed stays false that
                                // same array is returned.
                                pixelDepthes[i] = pixelDepthes[i] * 3;
                            }
                        }
                        else if (pixelDepthes[i] == 24)
                        {
                            // Depths above 24, such as 48, fall through every branch and are kept
                            // unchanged.
                            fullColorIndex = i;
                        }
                    }

                    if (0 < eightBitIndex && 0 < fullColorIndex)
                    {
                        pixelDepthes[eightBitIndex] = 0;
                        mixed = true;
                    }
                    break;

                // Palette keeps depths from 4 to 8 inclusive. For example, {1, 4, 8, 16} becomes
                // {4, 8}.
                case ScanPixelType.Palette:
                    if (numItems == 1)
                        return pixelDepthes;
                    for (i = 0; i < numItems; ++i)
                    {
                        if (pixelDepthes[i] < 4 || 8 < pixelDepthes[i])
                        {
                            pixelDepthes[i] = 0;
                            mixed = true;
                        }
                    }
                    break;
            }

            // Pixel types without a case above are never filtered and come back as read.
            if (!mixed)
                return pixelDepthes;

            // The compacted copy can be empty. For example, BW {8, 16} yields an empty array, not
            // null.
            List<int> v = new List<int>();
            for (i = 0; i < numItems; ++i)
            {
                if (pixelDepthes[i] != 0)
                    v.Add(pixelDepthes[i]);
            }
            return v.ToArray();
        }

        /// <summary>
        /// Reads the value range for a capability and returns it, or null on failure, with the
        /// status in cq. Sharpness, SkipBlankPage and FocusPosition are first translated into the
        /// capability id the current manufacturer uses. name records which of the three was
        /// translated, so the matching post-processing can run after the read. isText marks vendor
        /// capabilities, which report ImageKitNotSupported on failure instead of a TWAIN-derived
        /// error. itemType is filled by the read and may be overwritten during post-processing.
        /// </summary>
        private CapabilityRange GetCapabilityRange(ushort capability, ref int itemType, int pixelType)
        {
            CapabilityRange range = new CapabilityRange();
            bool isText = false;
            int name = 0;

            var manufacturer = co.ManufacturerNumber;

            // Manufacturers without a case keep the generic Sharpness id. They are still treated
            // as text capabilities, so a failed read reports ImageKitNotSupported.
            if (capability == (ushort)ScanCapability.Sharpness)
            {
                isText = true;
                name = 1;
                switch (manufacturer)
                {
                    case ManufacturerNumber.Canon:
                        capability = 32777;
                        break;
                    case ManufacturerNumber.Epson:
                        capability = 32804;
                        break;
                    case ManufacturerNumber.Panasonic:
                        capability = 33280;
                        break;
                    case ManufacturerNumber.PFU:
                        capability = 33014;
                        break;
                }
            }
            else if (capability == (ushort)ScanCapability.SkipBlankPage)
            {
                // SkipBlankPage falls back to AutoDiscardBlankPages for unlisted manufacturers and
                // for one manufacturer's non-IsDrScanner devices. On those paths isText stays
                // false, so failures are reported from the TWAIN return code.
                name = 2;
                switch (manufacturer)
                {
                    case ManufacturerNumber.Canon:
                        if (co.IsDrScanner)
                        {
                            isText = true;
                            capability = 32769;
                        }
                        else
                        {
                            capability = CapabilityId.AutoDiscardBlankPages;
                        }
                        break;
                    case ManufacturerNumber.Panasonic:
                        isText = true;
                        capability = 33302;
                        break;
                    case ManufacturerNumber.Epson:
                        isText = true;
                        capability = 32851;
                        break;
                    default:
                        capability = CapabilityId.AutoDiscardBlankPages;
                        break;
                }
            }
            else if (capability == (ushort)ScanCapability.FocusPosition)
            {
                // FocusPosition is always a text capability. Only one manufacturer gets a
                // different id; the others query the generic id.
                isText = true;
                name = 3;
                if (manufacturer == ManufacturerNumber.Epson)
                    capability = 32781;
            }

            // For resolution the unit is set to 0 before the range is read. If the source rejects
            // that, itemType is reset to 0 and null is returned without reading.
            if (capability == CapabilityId.XResolution || capability == CapabilityId.YResolution)
            {
                if (!co.SetCapabilityOneValue(CapabilityId.Units, TwTy.Uint16, 0))
                {
                    itemType = 0;
                    cq = co.GetErrorByTwainReturnCode(TwRC.CustomBase);
                    return null;
                }

                // Passing 255 as the transfer means PrepareCapability leaves the transfer
                // mechanism alone. A pixelType of 255 likewise leaves the pixel type unchanged.
                PrepareCapability(capability, pixelType, 255);
            }
            else if (capability == (ushort)TwICap.Threshold)
            {
                PrepareCapability(capability, pixelType, 255);
            }

            // On success the range object is filled in place, and itemType receives the item type
            // the source reported.
            if (co.GetCapability(capability, ref itemType, ref range))
            {
                cq = Error.ImageKitSuccess;

                switch (name)
                {
                    case 1:
                        if (manufacturer == ManufacturerNumber.Epson)
                        {
                            // The range is replaced by the helper's result for the mapped vendor
                            // id. That result can be null, which the check below reports as
                            // ImageKitNotSupported while still returning null.
                            range = SetCapabilityRange((ushort)32782, itemType, range, 0);
                        }
                        else if (manufacturer == ManufacturerNumber.PFU)
                        {
                            range = AdjustSharpnessRange(0, itemType, range);
                        }
                        if (null == range)
                            cq = Error.ImageKitNotSupported;
                        break;

                    case 2:
                        if (manufacturer == ManufacturerNumber.Panasonic)
                        {
                            // For one manufacturer the range read for SkipBlankPage is overridden:
                            // itemType becomes 6 and the range runs from -2 to -1 in steps of 1.
                            itemType = 6;
                            range.step = 1f;
                            range.maxValue = -1f;
                            range.minValue = -2f;
                        }
                        break;
                }
            }
            else if (isText)
            {
                // When the read fails, Sharpness for one manufacturer gets a second chance by
                // building a range from the vendor id with no starting range. Only a non-null
                // result counts as success.
                if (name == 1 && manufacturer == ManufacturerNumber.Epson)
                {
                    range = SetCapabilityRange((ushort)32782, itemType, (CapabilityRange)null, 0);
                    if (null != range)
                    {
                        cq = Error.ImageKitSuccess;
                        return range;
                    }
                }
                // Every other failed vendor read ends here, whatever the TWAIN return code was.
                cq = Error.ImageKitNotSupported;
                return null;
            }
            else
            {
                // Non-vendor failures map the TWAIN custom-base code into cq, and the method
                // returns null.
                cq = co.GetErrorByTwainReturnCode(TwRC.CustomBase);
                range = null;
            }
            return range;
        }

        /// <summary>
        /// Lists the capabilities read as a numeric range through GetCapabilityRange. Sharpness and
        /// SkipBlankPage also appear in IsListCapability's reverse list, so membership here does
        /// not exclude a capability from the list readers.
        /// </summary>
        private bool IsRangeCapability(ScanCapability capability)
        {
            switch (capability)
            {
                case ScanCapability.Brightness:
                case ScanCapability.Contrast:
                case ScanCapability.Gamma:
                case ScanCapability.Highlight:
                case ScanCapability.Shadow:
                case ScanCapability.XResolution:
                case ScanCapability.YResolution:
                case ScanCapability.Rotation:
                case ScanCapability.Threshold:
                case ScanCapability.XScaling:
                case ScanCapability.YScaling:
                case ScanCapability.AutoDiscardBlankPages:
                case ScanCapability.JpegQuality:
                case ScanCapability.Sharpness:
                case ScanCapability.SkipBlankPage:
                case ScanCapability.FocusPosition:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reports through state whether a capability can be used and returns true when the query
        /// itself succeeded. What state means depends on the capability. It is 0 or 1 for most
        /// probes, 0 to 2 for FeederEnabled, 0 to 3 when GetMergedState is used, 2 when a
        /// vendor-specific variant is found, and the raw source value for Duplex and ImageDataSet.
        /// At the end, cq is set from ret and isText. isText is true for capabilities that exist
        /// only as vendor ids.
        /// </summary>
        private bool GetBoolCapability(ScanCapability capability, ref int state)
        {
            bool ret = false;
            bool isText = false;
            var manufacturer = co.ManufacturerNumber;

            switch (capability)
            {
                case ScanCapability.FeederEnabled:
                    // GetFeederValue tells FeederEnabled and FeederLoaded apart by the capability
                    // id it receives.
                    ret = GetFeederValue((ushort)capability, ref state);
                    break;

                case ScanCapability.Indicator:
                case ScanCapability.ThumbnailEnabled:
                case ScanCapability.Deskew:
                    // With reverse false, GetBoolValue tests whether the capability can be
                    // switched on, rather than reporting its current value.
                    ret = GetBoolValue((ushort)capability, false, ref state);
                    // A Deskew that can be switched on is checked for a vendor variant. That check
                    // can only raise state to 2, and its result is not used.
                    if (ret && capability == ScanCapability.Deskew && state == 1)
                    {
                        GetVendorBoolCapability(capability, ref state, manufacturer);
                    }
                    break;

                case ScanCapability.UndefinedImageSize:
                    if (manufacturer == ManufacturerNumber.Epson)
                    {
                        // A positive result from QuerySupport counts as supported without touching the
                        // source.
                        if (0 < co.QuerySupport((int)TwICap.AutoSize))
                        {
                            ret = true;
                            // GetMergedState returns a bit mask in state: 1 if AutoSize could be
                            // set with the feeder off, 2 if it could be set with the feeder on.
                            // ret is already true, so a 0 mask still counts as success.
                            GetMergedState((ushort)TwICap.AutoSize, TwTy.Uint16, ref state);
                        }
                        else
                        {
                            ret = GetVendorBoolCapability(capability, ref state, manufacturer);
                        }
                    }
                    else
                    {
                        // A positive support query alone is taken as available. Otherwise the
                        // probe falls back to GetBoolValue and then to the vendor variant.
                        if (0 < co.QuerySupport((int)capability))
                        {
                            ret = true;
                            state = 1;
                        }
                        else
                        {
                            ret = GetBoolValue((ushort)capability, false, ref state);
                            if (!ret)
                            {
                                ret = GetVendorBoolCapability(capability, ref state, manufacturer);
                            }
                        }
                    }
                    break;

                case ScanCapability.BorderDetection:
                    // A positive support query reports 1 without writing anything to the source.
                    if (0 < co.QuerySupport((int)capability))
                    {
                        ret = true;
                        state = 1;
                    }
                    else if (manufacturer == ManufacturerNumber.Canon
                        && !co.IsDrScanner)
                    {
                        // For one manufacturer's non-IsDrScanner devices, AutomaticBorderDetection
                        // must first be readable. state then stays 0 unless setting it to true is
                        // accepted, and when accepted it is left on.
                        int flag = 0;
                        ret = co.GetCapabilityOneValue(CapabilityId.AutomaticBorderDetection, TwMsg.Get, ref flag);
                        if (ret)
                        {
                            state = 0;
                            ret = co.SetCapabilityOneValue(CapabilityId.AutomaticBorderDetection, TwTy.Bool, 1);
                            if (ret)
                                state = 1;
                        }
                    }
                    else
                    {
                        // UndefinedImageSize has to be accepted as true before
                        // AutomaticBorderDetection is tried. After a successful probe, both are
                        // left set to true on the source.
                        state = 0;
                        ret = co.SetCapabilityOneValue(CapabilityId.UndefinedImageSize, TwTy.Bool, 1);
                        if (ret)
                        {
                            ret = co.SetCapabilityOneValue(CapabilityId.AutomaticBorderDetection, TwTy.Bool, 1);
                            if (ret)
                                state = 1;
                        }
                    }
                    break;

                case ScanCapability.FeederLoaded:
                    ret = GetFeederValue((ushort)capability, ref state);
                    break;

                case ScanCapability.UIControllable:
                case ScanCapability.DeviceOnline:
                case ScanCapability.EnableDataSourceUIOnly:
                case ScanCapability.CustomDataSourceData:
                    // With reverse true, GetBoolValue reports the current value as 0 or 1 and
                    // writes nothing.
                    ret = GetBoolValue((ushort)capability, true, ref state);
                    break;

                case ScanCapability.Duplex:
                    // Duplex returns the source value unchanged, so state can hold values other
                    // than 0 and 1.
                    ret = GetCurrentValue((ushort)capability, ref state);
                    break;

                case ScanCapability.ImageDataSet:
                    {
                        int value = 0;
                        // The capability is reset before reading, so the Get reflects the reset
                        // state. A 0 from Get is then re-read with GetCurrent.
                        co.ResetCapability((ushort)TwICap.ImageDataSet);
                        ret = co.GetCapabilityOneValue((ushort)TwICap.ImageDataSet, TwMsg.Get, ref value);
                        if (ret)
                        {
                            if (value == 0)
                            {
                                ret = co.GetCapabilityOneValue((ushort)TwICap.ImageDataSet, TwMsg.GetCurrent, ref value);
                            }
                            // state takes the value as read, not folded to 0 or 1. If the
                            // GetCurrent re-read fails, ret becomes false even though state is
                            // still assigned.
                            state = value;
                        }
                        else
                        {
                            state = 0;
                        }
                    }
                    break;

                case ScanCapability.AutoBright:
                case ScanCapability.AutomaticRotate:
                case ScanCapability.AutomaticColorEnabled:
                    ret = GetBoolValue((ushort)capability, false, ref state);
                    break;

                case ScanCapability.MoireFilterMaxResolution:
                    // This capability exists only for one manufacturer. For the others ret stays
                    // false, and cq becomes ImageKitNotSupported.
                    isText = true;
                    if (manufacturer == ManufacturerNumber.Epson)
                    {
                        ret = GetImageSicesIndex((ushort)32779, TwTy.Fix32, ref state);
                    }
                    break;

                case ScanCapability.RotateBack:
                    isText = true;
                    if (manufacturer == ManufacturerNumber.Epson)
                    {
                        ret = GetImageSicesIndex((ushort)32795, TwTy.Bool, ref state);
                    }
                    else if (manufacturer == ManufacturerNumber.Canon
                        && co.IsDrScanner)
                    {
                        ret = CapOpenFeeder((ushort)32829, ref state);
                    }
                    break;

                case ScanCapability.PixelAutomation:
                    isText = true;
                    if (manufacturer == ManufacturerNumber.Panasonic)
                    {
                        ret = GetBoolValue((ushort)33300, false, ref state);
                    }
                    else if (manufacturer == ManufacturerNumber.Canon)
                    {
                        if (co.IsDrScanner)
                            ret = CapOpenFeeder((ushort)32876, ref state);
                        else
                            ret = GetBoolValue((ushort)TwICap.AutomaticColorEnabled, false, ref state);
                    }
                    else if (manufacturer == ManufacturerNumber.Epson)
                    {
                        ret = GetBoolValue((ushort)32849, false, ref state);
                    }
                    else if (manufacturer == ManufacturerNumber.PFU)
                    {
                        // Here a readable current value means the feature is present, so the value
                        // read is replaced by 1.
                        ret = GetCurrentValue((ushort)33010, ref state);
                        if (ret)
                        {
                            state = 1;
                        }
                    }
                    else
                        ret = GetBoolValue((ushort)TwICap.AutomaticColorEnabled, false, ref state);
                    break;

                case ScanCapability.MultiStream:
                    isText = true;
                    if (manufacturer == ManufacturerNumber.Panasonic)
                    {
                        ret = GetBoolValue((ushort)33313, false, ref state);
                    }
                    else if (manufacturer == ManufacturerNumber.PFU)
                    {
                        ret = GetCurrentValue((ushort)33010, ref state);
                        if (ret)
                        {
                            state = 1;
                        }
                    }
                    else if (manufacturer == ManufacturerNumber.Epson)
                    {
                        ret = GetBoolValue((ushort)32872, false, ref state);
                    }
                    else if (co.IsDrScanner)
                    {
                        // On IsDrScanner devices two vendor ids are set to 0 first, the second
                        // only when its support query returns exactly 1. The range of a third id
                        // is then read.
                        co.SetCapabilityOneValue((ushort)32876, TwTy.Int32, 0);
                        if (co.QuerySupport(32929) == 1)
                        {
                            co.SetCapabilityOneValue((ushort)32929, TwTy.Int32, 0);
                        }

                        CapabilityRange ss = new CapabilityRange();
                        int d = 0;
                        ret = co.GetCapability((ushort)32841, ref d, ref ss);
                        // ret can be true while state is left as it was. state becomes 1 only when
                        // the range maximum is above 1, for example 2.
                        if (ret && 1 < ss.Maximum)
                        {
                            state = 1;
                        }
                    }
                    break;

                case ScanCapability.TextOrientationRecognition:
                    isText = true;
                    if (manufacturer == ManufacturerNumber.Canon)
                    {
                        // The vendor id is tried only on IsDrScanner devices. If it fails or was
                        // not tried, the generic AutomaticRotate probe is used, and isText is
                        // cleared so a failure reports a TWAIN-derived error.
                        if (co.IsDrScanner)
                            ret = CapOpenFeeder((ushort)32827, ref state);
                        if (!ret)
                        {
                            isText = false;
                            ret = GetBoolValue(CapabilityId.AutomaticRotate, false, ref state);
                        }
                    }
                    else if (manufacturer == ManufacturerNumber.Panasonic)
                    {
                        ret = GetBoolValue((ushort)33328, false, ref state);
                    }
                    else
                    {
                        isText = false;
                        ret = GetBoolValue(CapabilityId.AutomaticRotate, false, ref state);
                    }
                    break;

                case ScanCapability.RemoveHole:
                    isText = true;
                    if (manufacturer == ManufacturerNumber.Panasonic)
                    {
                        ret = GetBoolValue((ushort)33320, false, ref state);
                    }
                    else if (manufacturer == ManufacturerNumber.Canon)
                    {
                        ret = GetCurrentValue((ushort)32869, ref state);
                        if (ret)
                            state = 1;
                    }
                    else if (manufacturer == ManufacturerNumber.Epson)
                    {
                        ret = GetBoolValue((ushort)32850, false, ref state);
                    }
                    else if (manufacturer == ManufacturerNumber.PFU)
                    {
                        // For this manufacturer support is judged only by the query returning
                        // exactly 1; nothing is read or written.
                        ret = (co.QuerySupport(33009) == 1);
                        if (ret)
                            state = 1;
                    }
                    break;

                case ScanCapability.Border:
                    isText = true;
                    if (manufacturer == ManufacturerNumber.Epson)
                    {
                        ret = GetBoolValue((ushort)32857, false, ref state);
                    }
                    else if (manufacturer == ManufacturerNumber.Panasonic)
                    {
                        ret = GetBoolValue((ushort)33335, false, ref state);
                    }
                    break;

                case ScanCapability.AdjustGamma:
                    isText = true;
                    if (manufacturer == ManufacturerNumber.Epson)
                    {
                        // A positive support query counts as supported. Otherwise a successful
                        // read of the vendor id does.
                        if (0 < co.QuerySupport(32775))
                        {
                            ret = true;
                            state = 1;
                        }
                        else
                        {
                            int value = 0;
                            ret = co.GetCapabilityOneValue((ushort)32775, TwMsg.Get, ref value);
                            if (ret)
                            {
                                state = 1;
                            }
                        }
                    }
                    break;
            }

            // A false ret on a text capability, including one whose manufacturer has no branch,
            // reports ImageKitNotSupported. Other failures map the TWAIN return code.
            if (ret)
            {
                cq = Error.ImageKitSuccess;
            }
            else
            {
                if (isText)
                    cq = Error.ImageKitNotSupported;
                else
                    cq = co.GetErrorByTwainReturnCode(TwRC.CustomBase);
            }

            return ret;
        }

        /// <summary>
        /// Lists the capabilities answered by GetBoolCapability. Several of them, such as
        /// FeederEnabled and Deskew, are also in IsListCapability's reverse list and can be read as
        /// value lists too.
        /// </summary>
        private bool IsBoolCapability(ScanCapability capability)
        {
            switch (capability)
            {
                case ScanCapability.FeederEnabled:
                case ScanCapability.FeederLoaded:
                case ScanCapability.Indicator:
                case ScanCapability.UIControllable:
                case ScanCapability.DeviceOnline:
                case ScanCapability.ThumbnailEnabled:
                case ScanCapability.Duplex:
                case ScanCapability.EnableDataSourceUIOnly:
                case ScanCapability.CustomDataSourceData:
                case ScanCapability.AutoBright:
                case ScanCapability.UndefinedImageSize:
                case ScanCapability.ImageDataSet:
                case ScanCapability.BorderDetection:
                case ScanCapability.Deskew:
                case ScanCapability.AutomaticRotate:
                case ScanCapability.AutomaticColorEnabled:
                case ScanCapability.MoireFilterMaxResolution:
                case ScanCapability.RotateBack:
                case ScanCapability.PixelAutomation:
                case ScanCapability.MultiStream:
                case ScanCapability.TextOrientationRecognition:
                case ScanCapability.RemoveHole:
                case ScanCapability.Border:
                case ScanCapability.AdjustGamma:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the allowed values of a capability as floats. The item type, current value and
        /// default value come back through the ref parameters. Capabilities whose answer depends on
        /// pixel type or transfer are prepared first, and vendor-only capabilities are routed per
        /// manufacturer. The method succeeds only with a non-null, non-empty array. An empty array
        /// is still returned, but cq then holds an error.
        /// </summary>
        private float[] GetCapabilityValues(ScanCapability capability, ref int valueType, ref int currentValue, ref int defaultValue, int pixelType, int transfer)
        {
            var manufacturer = co.ManufacturerNumber;
            bool isText = false;
            float[] values = null;
            switch (capability)
            {
                case ScanCapability.Compression:
                case ScanCapability.PixelType:
                case ScanCapability.Unit:
                case ScanCapability.Transfer:
                case ScanCapability.ImageFileFormat:
                case ScanCapability.DropoutColor:
                case ScanCapability.Orientation:
                case ScanCapability.PaperSize:
                case ScanCapability.BitDepthReduction:
                case ScanCapability.ImageFilter:
                case ScanCapability.NoiseFilter:
                case ScanCapability.OverScan:
                    // PrepareCapability only acts on ids it has a case for. Capabilities such as
                    // Unit or PaperSize pass through it unchanged.
                    PrepareCapability((ushort)capability, pixelType, transfer);
                    if (manufacturer == ManufacturerNumber.Canon)
                    {
                        if (capability == ScanCapability.DropoutColor)
                        {
                            // Canon's own capability is tried first for these two, and its values
                            // are converted by CheckImageBits or DecImage. If that yields nothing, the generic
                            // capability is read below.
                            values = co.GetCapabilityFloats(32776, ref valueType, ref currentValue, ref defaultValue);
                            if (null != values)
                                CheckImageBits(ref values);
                        }
                        else if (capability == ScanCapability.Orientation)
                        {
                            values = co.GetCapabilityFloats(32873, ref valueType, ref currentValue, ref defaultValue);
                            if (null != values)
                                DecImage(ref values);
                        }

                        if (null != values)
                            break;
                    }
                    values = co.GetCapabilityFloats((ushort)capability, ref valueType, ref currentValue, ref defaultValue);
                    break;

                case ScanCapability.Brightness:
                case ScanCapability.Contrast:
                case ScanCapability.Gamma:
                case ScanCapability.Highlight:
                case ScanCapability.Shadow:
                case ScanCapability.XResolution:
                case ScanCapability.YResolution:
                case ScanCapability.Rotation:
                case ScanCapability.Threshold:
                case ScanCapability.XScaling:
                case ScanCapability.YScaling:
                    // Of this group, Threshold and the two resolutions are the ones
                    // PrepareCapability adjusts before the read.
                    PrepareCapability((ushort)capability, pixelType, transfer);
                    values = co.GetCapabilityFloats((ushort)capability, ref valueType, ref currentValue, ref defaultValue);
                    break;

                case ScanCapability.JpegQuality:
                    // JpegQuality is read without any preparation.
                    values = co.GetCapabilityFloats((ushort)capability, ref valueType, ref currentValue, ref defaultValue);
                    break;

                case ScanCapability.ImageMerge:
                    // The feeder must accept being enabled, and SetFrameWindow(true) is called, before 4115 is
                    // switched on. Only then are the values read, so any failed step leaves values
                    // null.
                    if (co.SetCapabilityOneValue(CapabilityId.FeederEnabled, TwTy.Bool, 1))
                    {
                        SetFrameWindow(true);

                        if (co.SetCapabilityOneValue((ushort)TwCap.DuplexEnabled, TwTy.Bool, 1))
                        {
                            values = co.GetCapabilityFloats((ushort)capability, ref valueType, ref currentValue, ref defaultValue);
                        }
                    }
                    break;

                case ScanCapability.FeederEnabled:
                case ScanCapability.Indicator:
                case ScanCapability.ThumbnailEnabled:
                case ScanCapability.DuplexEnabled:
                case ScanCapability.EnableDataSourceUIOnly:
                case ScanCapability.CustomDataSourceData:
                case ScanCapability.AutoBright:
                case ScanCapability.UndefinedImageSize:
                case ScanCapability.BorderDetection:
                case ScanCapability.AutomaticRotate:
                case ScanCapability.AutomaticColorEnabled:
                    values = co.GetCapabilityFloats((ushort)capability, ref valueType, ref currentValue, ref defaultValue);
                    break;

                case ScanCapability.AutoSize:
                    values = co.GetCapabilityFloats((ushort)capability, ref valueType, ref currentValue, ref defaultValue);
                    break;

                case ScanCapability.Deskew:
                    values = co.GetCapabilityFloats((ushort)capability, ref valueType, ref currentValue, ref defaultValue);
                    // For one manufacturer a two-value Deskew list gains a third value, 2, when
                    // the vendor id 33298 can be read.
                    if (manufacturer == ManufacturerNumber.Panasonic && null != values && values.Length == 2)
                    {
                        int autoType = 0, autoCurrent = 0, autoDefault = 0;
                        if (null != co.GetCapabilityFloats(33298, ref autoType, ref autoCurrent, ref autoDefault) && values.Length == 2)
                        {
                            // For example, {0, 1} becomes {0, 1, 2}. The current value moves from
                            // 1 to 2 when the vendor read's item type is 1, and the default moves
                            // from 1 to 2 when the vendor default is 1.
                            values = new float[] { values[0], values[1], (float)2 };
                            if (currentValue == 1 && 1 == autoType)
                                currentValue = 2;
                            if (defaultValue == 1 && 1 == autoDefault)
                                defaultValue = 2;
                        }
                    }
                    break;

                case ScanCapability.Filter:
                    // Filter is read as an array rather than through GetCapabilityFloats.
                    values = co.GetCapabilityFloats((ushort)capability, TwOn.Array, ref valueType, ref currentValue, ref defaultValue);
                    break;

                case ScanCapability.ScanningSpeed:
                    // Scanning speed exists only for two manufacturers. For all others values
                    // stays null, and cq becomes ImageKitNotSupported.
                    isText = true;
                    switch (manufacturer)
                    {
                        case ManufacturerNumber.Epson:
                            values = TwoGetBits((ushort)32772, ref valueType, ref currentValue, ref defaultValue);
                            break;
                        case ManufacturerNumber.Panasonic:
                            values = co.GetCapabilityFloats(33068, ref valueType, ref currentValue, ref defaultValue);
                            break;
                    }
                    break;

                case ScanCapability.MoireFilter:
                    isText = true;
                    switch (manufacturer)
                    {
                        case ManufacturerNumber.Epson:
                            values = GetImageSize((ushort)32778, (ushort)32800, ref valueType, ref currentValue, ref defaultValue);
                            break;
                        case ManufacturerNumber.Canon:
                            values = co.GetCapabilityFloats(32880, ref valueType, ref currentValue, ref defaultValue);
                            break;
                        case ManufacturerNumber.PFU:
                            // GetSharpnessValues is called with 1 here and with 0 for Sharpness
                            // below. The argument is the only difference between the two calls.
                            values = GetSharpnessValues(1, ref valueType, ref currentValue, ref defaultValue);
                            break;
                        case ManufacturerNumber.Panasonic:
                            values = GetBoolValues((ushort)33318, ref valueType, ref currentValue, ref defaultValue);
                            break;
                        default:
                            break;
                    }
                    break;

                case ScanCapability.Sharpness:
                    isText = true;
                    switch (manufacturer)
                    {
                        case ManufacturerNumber.Epson:
                            values = GetImageSize((ushort)32782, (ushort)32804, ref valueType, ref currentValue, ref defaultValue);
                            break;
                        case ManufacturerNumber.Panasonic:
                            // PrepareCapability's case for 33280 sets pixel type 0 and resets
                            // 33291 to 0 before this vendor read.
                            PrepareCapability((ushort)33280, pixelType, transfer);
                            values = co.GetCapabilityFloats(33280, ref valueType, ref currentValue, ref defaultValue);
                            break;
                        case ManufacturerNumber.Canon:
                            values = co.GetCapabilityFloats(32777, ref valueType, ref currentValue, ref defaultValue);
                            break;
                        case ManufacturerNumber.PFU:
                            values = GetSharpnessValues(0, ref valueType, ref currentValue, ref defaultValue);
                            break;
                        default:
                            break;
                    }
                    break;

                case ScanCapability.ExtendedUserInterface:
                    isText = true;
                    if (manufacturer == ManufacturerNumber.Epson)
                    {
                        values = co.GetCapabilityFloats(32783, ref valueType, ref currentValue, ref defaultValue);
                    }
                    break;

                case ScanCapability.DynamicThreshold:
                    isText = true;
                    if (manufacturer == ManufacturerNumber.Panasonic)
                    {
                        // PrepareCapability's case for 33291 only sets pixel type 0.
                        PrepareCapability((ushort)33291, pixelType, transfer);
                        values = co.GetCapabilityFloats(33291, ref valueType, ref currentValue, ref defaultValue);
                    }
                    break;

                case ScanCapability.SkipBlankPage:
                    // This uses the same id mapping as GetCapabilityRange for SkipBlankPage. Only
                    // the vendor ids are marked as text, so the AutoDiscardBlankPages paths report
                    // TWAIN-derived errors.
                    switch (manufacturer)
                    {
                        case ManufacturerNumber.Canon:
                            if (co.IsDrScanner)
                            {
                                isText = true;
                                values = co.GetCapabilityFloats(32769, ref valueType, ref currentValue, ref defaultValue);
                            }
                            else
                            {
                                values = co.GetCapabilityFloats(CapabilityId.AutoDiscardBlankPages, ref valueType, ref currentValue, ref defaultValue);
                            }
                            break;
                        case ManufacturerNumber.Epson:
                            isText = true;
                            values = co.GetCapabilityFloats(32851, ref valueType, ref currentValue, ref defaultValue);
                            break;
                        case ManufacturerNumber.Panasonic:
                            isText = true;
                            values = co.GetCapabilityFloats(33302, ref valueType, ref currentValue, ref defaultValue);
                            break;
                        default:
                            values = co.GetCapabilityFloats(CapabilityId.AutoDiscardBlankPages, ref valueType, ref currentValue, ref defaultValue);
                            break;
                    }
                    break;

                case ScanCapability.TextEnhancement:
                    isText = true;
                    if (manufacturer == ManufacturerNumber.Canon)
                    {
                        // Two vendor ids are combined by GetBits, using the extra arguments 0 and
                        // 1.
                        values = GetBits((ushort)32809, (ushort)32861, ref valueType, ref currentValue, ref defaultValue, 0, 1);
                    }
                    else if (manufacturer == ManufacturerNumber.Epson)
                    {
                        values = GetImageSize((ushort)32835, (ushort)32865, ref valueType, ref currentValue, ref defaultValue);
                    }
                    break;
            }

            // A non-null but empty array counts as failure for cq and is still returned to the
            // caller.
            if ((null != values) && 0 < values.Length)
            {
                cq = Error.ImageKitSuccess;
            }
            else
            {
                if (isText)
                    cq = Error.ImageKitNotSupported;
                else
                    cq = co.GetErrorByTwainReturnCode(TwRC.CustomBase);
            }

            return values;
        }

        /// <summary>
        /// Reads the halftone names as strings, for Halftone only. For any other capability it
        /// returns null and leaves cq untouched.
        /// </summary>
        private string[] GetHalftoneValues(ScanCapability capability, ref int valueType, ref int currentValue, ref int defaultValue)
        {
            string[] values = null;

            if (capability == ScanCapability.Halftone)
            {
                // Passing 255 for both pixel type and transfer means the caller's settings are not
                // applied. Only PrepareCapability's own case for this id, if there is one, changes
                // the source.
                PrepareCapability((ushort)capability, 255, 255);

                values = co.GetCapability((ushort)capability, ref valueType, ref currentValue, ref defaultValue);

                if ((null != values) && 0 < values.Length)
                {
                    cq = Error.ImageKitSuccess;
                }
                else
                {
                    cq = co.GetErrorByTwainReturnCode(TwRC.CustomBase);
                }
            }

            return values;
        }

        /// <summary>
        /// With reverse false, true is returned only for Halftone, the one string-valued list. With
        /// reverse true, true is returned only for the numeric list capabilities read by
        /// GetCapabilityValues. Halftone with reverse true, and any capability not listed, gives
        /// false.
        /// </summary>
        private bool IsListCapability(ScanCapability capability, bool reverse)
        {
            switch (capability)
            {
                case ScanCapability.Halftone:
                    if (true != reverse)
                        return true;
                    break;

                case ScanCapability.Compression:
                case ScanCapability.PixelType:
                case ScanCapability.Unit:
                case ScanCapability.Transfer:
                case ScanCapability.FeederEnabled:
                case ScanCapability.Indicator:
                case ScanCapability.ThumbnailEnabled:
                case ScanCapability.DuplexEnabled:
                case ScanCapability.EnableDataSourceUIOnly:
                case ScanCapability.CustomDataSourceData:
                case ScanCapability.AutoBright:
                case ScanCapability.Brightness:
                case ScanCapability.Contrast:
                case ScanCapability.Filter:
                case ScanCapability.Gamma:
                case ScanCapability.Highlight:
                case ScanCapability.ImageFileFormat:
                case ScanCapability.DropoutColor:
                case ScanCapability.Orientation:
                case ScanCapability.Shadow:
                case ScanCapability.XResolution:
                case ScanCapability.YResolution:
                case ScanCapability.Rotation:
                case ScanCapability.PaperSize:
                case ScanCapability.Threshold:
                case ScanCapability.XScaling:
                case ScanCapability.YScaling:
                case ScanCapability.BitDepthReduction:
                case ScanCapability.UndefinedImageSize:
                case ScanCapability.ImageFilter:
                case ScanCapability.NoiseFilter:
                case ScanCapability.OverScan:
                case ScanCapability.BorderDetection:
                case ScanCapability.Deskew:
                case ScanCapability.AutomaticRotate:
                case ScanCapability.JpegQuality:
                case ScanCapability.AutoSize:
                case ScanCapability.AutomaticColorEnabled:
                case ScanCapability.ImageMerge:
                case ScanCapability.ScanningSpeed:
                case ScanCapability.MoireFilter:
                case ScanCapability.Sharpness:
                case ScanCapability.ExtendedUserInterface:
                case ScanCapability.DynamicThreshold:
                case ScanCapability.SkipBlankPage:
                case ScanCapability.TextEnhancement:
                    if (reverse)
                        return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Puts the source into the state a capability's values depend on before they are read. 255
        /// for pixel type, reduction and transfer, and -1 for file format, mean "leave unchanged".
        /// The writes happen in a fixed order: transfer, pixel type, file format, then the vendor
        /// reset, bit depth reduction and default halftone. The last three run only when a pixel
        /// type was written. Results of the writes are not checked.
        /// </summary>
        private void PrepareCapability(ushort capability, int pixelType, int transfer)
        {
            int newPixelType = 255;
            int newReduction = 255;
            bool applyDefaultHalftone = false;
            bool resetLevel = false;
            int newTransfer = 255;
            int newFileFormat = -1;
            switch (capability)
            {
                // Bit depth reduction is read with pixel type 0 and no reduction value written.
                case (ushort)TwICap.BitDepthReduction:
                    newPixelType = 0;
                    break;

                // Halftones are read with pixel type 0 and reduction 1.
                case (ushort)TwICap.Halftones:
                    newPixelType = 0;
                    newReduction = 1;
                    break;

                // Threshold is read with pixel type 0 and reduction 0.
                case (ushort)TwICap.Threshold:
                    newPixelType = 0;
                    newReduction = 0;
                    break;

                // NoiseFilter is read with pixel type 0 and reduction 1, and the halftone is also
                // reset to the source's default.
                case CapabilityId.NoiseFilter:
                    newPixelType = 0;
                    newReduction = 1;
                    applyDefaultHalftone = true;
                    break;

                case 33280:
                    newPixelType = 0;
                    resetLevel = true;
                    break;

                case 33291:
                    newPixelType = 0;
                    break;

                // Resolution uses the caller's pixel type. When that is 255, nothing is written
                // and the method returns after the transfer step.
                case CapabilityId.XResolution:
                case CapabilityId.YResolution:
                    newPixelType = pixelType;
                    break;

                case (ushort)TwICap.Compression:
                    // The caller's transfer is always applied for Compression. On IsDrScanner
                    // devices the pixel type is applied too, and a transfer of 1 also writes cz as
                    // the file format.
                    if (co.IsDrScanner)
                    {
                        newPixelType = pixelType;
                        if (transfer == 1)
                            newFileFormat = (int)cz;
                    }
                    newTransfer = transfer;
                    break;

                case (ushort)TwICap.ImageFileFormat:
                    if (co.IsDrScanner)
                    {
                        newPixelType = pixelType;
                    }
                    // ImageFileFormat is always read with transfer 1, whatever the caller passed.
                    newTransfer = 1;
                    break;

                case CapabilityId.LightSource:
                    if (co.IsDrScanner)
                    {
                        // This vendor write happens immediately, before the ordered writes below.
                        co.SetCapabilityOneValue((ushort)32876, TwTy.Int32, 0);
                        newPixelType = 0;
                    }
                    break;
            }

            if (255 != newTransfer)
            {
                co.SetCapabilityOneValue((ushort)TwICap.XferMech, TwTy.Uint16, newTransfer);
            }

            if (255 != newPixelType)
            {
                co.SetCapabilityOneValue(CapabilityId.PixelType, TwTy.Uint16, newPixelType);
            }

            if (-1 != newFileFormat)
            {
                co.SetCapabilityOneValue((ushort)TwICap.ImageFileFormat, TwTy.Uint16, newFileFormat);
            }

            // Without a pixel type change, the reduction, halftone and vendor reset steps are
            // skipped even when set. For example, LightSource on devices that are not IsDrScanner
            // changes nothing here.
            if (255 == newPixelType)
                return;

            if (resetLevel)
                co.SetCapabilityOneValue((ushort)33291, TwTy.Uint16, 0);

            if (255 == newReduction)
                return;

            co.SetCapabilityOneValue((ushort)TwICap.BitDepthReduction, TwTy.Uint16, newReduction);

            if (!applyDefaultHalftone)
                return;

            // The default halftone is read as raw bytes and written back as the current value,
            // typed Str32. If the read returns null, nothing is written.
            byte[] temp = co.GetCapabilityOneValue((ushort)TwICap.Halftones, TwMsg.GetDefault);
            if (null != temp)
            {
                co.SetCapabilityOneValue((ushort)TwICap.Halftones, TwTy.Str32, temp);
            }
        }

        /// <summary>
        /// Returns false, with state 0, when the capability cannot be read. With reverse true,
        /// state is the current value folded to 0 or 1. With reverse false, state is 1 if the
        /// source accepts setting the capability to true and 0 if not; the previous value is then
        /// restored. Any successful read returns true, whatever state ends up as.
        /// </summary>
        private bool GetBoolValue(ushort capability, bool reverse, ref int state)
        {
            int tempValue;

            // state is cleared before the read, so a failed read reports 0.
            state = tempValue = 0;

            if (!co.GetCapabilityOneValue(capability, TwMsg.Get, ref tempValue))
                return false;

            if (reverse)
            {
                if (tempValue != 0)
                {
                    state = 1;
                }
                else
                {
                    state = 0;
                }
            }
            else
            {
                int temp = 1;

                if (co.SetCapabilityOneValue(capability, TwTy.Bool, temp))
                {
                    // The earlier value is written back only if it differed from 1.
                    // AutomaticDeskew is an exception and is left switched on after a successful
                    // probe.
                    if (capability != CapabilityId.AutomaticDeskew
                        && tempValue != temp)
                    {
                        co.SetCapabilityOneValue(capability, TwTy.Bool, tempValue);
                    }
                    state = 1;
                }
                else
                {
                    state = 0;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the raw current value into state. On a failed read, state is left unchanged and
        /// false is returned.
        /// </summary>
        private bool GetCurrentValue(ushort capability, ref int state)
        {
            int tempValue = 0;
            if (!co.GetCapabilityOneValue(capability, TwMsg.Get, ref tempValue))
                return false;

            state = tempValue;
            return true;
        }

        /// <summary>
        /// Probes the feeder by toggling FeederEnabled. For FeederEnabled, state is 0 if it cannot
        /// be switched on, 1 if it can be on but not switched off, and 2 if it can be both. For
        /// FeederLoaded, the feeder is switched on, SetFrameWindow(true) is called, and state is 1
        /// when paper is reported loaded and 0 otherwise. A failed initial read returns false.
        /// </summary>
        private bool GetFeederValue(ushort capability, ref int state)
        {
            int tempValue = 0;

            int value = 0;

            if (!co.GetCapabilityOneValue(CapabilityId.FeederEnabled, TwMsg.Get, ref value))
                return false;

            if (value == 0)
            {
                tempValue = 1;
                if (!co.SetCapabilityOneValue(CapabilityId.FeederEnabled, TwTy.Bool, tempValue))
                {
                    // A feeder that refuses to be enabled is a valid FeederEnabled answer, state
                    // 0. For FeederLoaded the same refusal is a failure.
                    if (capability == CapabilityId.FeederEnabled)
                    {
                        state = 0;
                        return true;
                    }
                    return false;
                }
            }

            // For example, a feeder that starts off, accepts being enabled and then accepts being
            // disabled gives state 2, and is left disabled.
            if (capability == CapabilityId.FeederEnabled)
            {
                tempValue = 0;
                if (co.SetCapabilityOneValue(CapabilityId.FeederEnabled, TwTy.Bool, tempValue))
                {
                    state = 2;
                }
                else
                {
                    state = 1;
                }
                return true;
            }

            // The feeder stays enabled on this path, and the frame window is set before the
            // FeederLoaded read.
            SetFrameWindow(true);

            if (!co.GetCapabilityOneValue((ushort)TwCap.FeederLoaded, TwMsg.Get, ref tempValue))
                return false;

            if (tempValue != 0)
            {
                state = 1;
            }
            else
            {
                state = 0;
            }
            return true;
        }

        /// <summary>
        /// Looks for manufacturer-specific variants of UndefinedImageSize and Deskew. It returns
        /// false, with state untouched, when the manufacturer or capability has no variant. A
        /// variant found only through an extra vendor id sets state to 2.
        /// </summary>
        private bool GetVendorBoolCapability(ScanCapability capability, ref int state, ManufacturerNumber manufacturer)
        {
            bool ret = false;
            if (capability == ScanCapability.UndefinedImageSize)
            {
                if (manufacturer == ManufacturerNumber.Canon)
                {
                    ret = CapOpenFeeder((ushort)32768, ref state);
                }
                else if (manufacturer == ManufacturerNumber.Epson)
                {
                    // If the first vendor id is not answered, a readable second id, 32848, is
                    // taken as the variant and reports state 2.
                    ret = GetImageSicesIndex((ushort)32785, TwTy.Bool, ref state);
                    if (!ret)
                    {
                        int value = 0;
                        if (co.GetCapabilityOneValue((ushort)32848, TwMsg.Get, ref value))
                        {
                            ret = true;
                            state = 2;
                        }
                    }
                }
            }
            else if (capability == ScanCapability.Deskew)
            {
                if (manufacturer == ManufacturerNumber.Panasonic)
                {
                    int value = 0;
                    ret = co.GetCapabilityOneValue((ushort)33298, TwMsg.Get, ref value);
                    if (ret)
                    {
                        state = 2;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Finds out with which feeder setting the capability can be switched on. Bit 1 means it
        /// was accepted with the feeder disabled, bit 2 with it enabled, so state ranges from 0 to
        /// 3. The test under the current feeder state comes first, then the feeder is toggled and
        /// the test repeated. The feeder is left toggled. The method always returns true.
        /// </summary>
        private bool GetMergedState(ushort capability, TwTy type, ref int state)
        {
            ushort toggleCapability = CapabilityId.FeederEnabled;

            int current = 0;
            int enable;

            state = current = 0;

            // The read result is ignored. A failed read leaves current at 0, and the feeder is
            // then treated as disabled.
            co.GetCapabilityOneValue(toggleCapability, TwMsg.Get, ref current);
            if (current == 0)
            {
                enable = 1;
                if (co.SetCapabilityOneValue(capability, type, enable))
                {
                    state = 1;
                }

                // The && means the capability is written again only after the feeder toggle is
                // accepted. A refused toggle leaves state as the first test set it.
                if (co.SetCapabilityOneValue(toggleCapability, TwTy.Bool, enable) && co.SetCapabilityOneValue(capability, type, enable))
                {
                    if (state == 1)
                    {
                        state = 3;
                    }
                    else
                    {
                        state = 2;
                    }
                }
            }
            else
            {
                enable = 1;
                if (co.SetCapabilityOneValue(capability, type, enable))
                {
                    state = 2;
                }

                if (co.SetCapabilityOneValue(toggleCapability, TwTy.Bool, 0) && co.SetCapabilityOneValue(capability, type, enable))
                {
                    if (state == 2)
                    {
                        state = 3;
                    }
                    else
                    {
                        state = 1;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Presents a single readable value as a two-item list {0, 1} with item type 4, default 0
        /// and a current value of 0 or 1. On a failed read it returns null with valueType 0, and
        /// currentValue and defaultValue are left unchanged.
        /// </summary>
        private float[] GetBoolValues(ushort capability, ref int valueType, ref int currentValue, ref int defaultValue)
        {
            int value = 0;

            valueType = 0;

            if (!co.GetCapabilityOneValue(capability, TwMsg.Get, ref value))
                return null;

            float[] values = new float[] { 0.0f, 1.0f };
            valueType = 4;
            defaultValue = 0;

            if (value == 0)
            {
                currentValue = 0;
                return values;
            }

            currentValue = 1;
            return values;
        }

        /// <summary>
        /// Writes the number of images to transfer for a scan mode. It depends on the numeric order
        /// of ScanMode: modes from Flatbed to Manual inclusive return true without writing. Normal
        /// asks for 1 image, or 2 when duplex. Modes between Normal and Flatbed, and
        /// InformationFile, use count as given. Any other mode asks for 1.
        /// </summary>
        private bool SetTransferCount(ScanMode mode, int count, bool duplex)
        {
            int n = 1;

            if (((int)mode >= (int)ScanMode.Flatbed) && ((int)mode <= (int)ScanMode.Manual))
            {
                return true;
            }

            else if (mode == ScanMode.Normal)
            {
                if (duplex)
                    n += 1;
            }

            else if (((mode > ScanMode.Normal) && (mode < ScanMode.Flatbed))
                   || (mode == ScanMode.InformationFile))
            {
                // count is passed on without any range check.
                n = count;
            }
            if (co.SetCapabilityOneValue((ushort)TwCap.XferCount, TwTy.Int16, n))
            {
                return true;
            }

            // If the source rejects the count, -1 is tried instead, and that write's result is
            // returned. For example, a refused 2 becomes a request for -1.
            n = -1;
            return co.SetCapabilityOneValue((ushort)TwCap.XferCount, TwTy.Int16, n);
        }
    }
}
