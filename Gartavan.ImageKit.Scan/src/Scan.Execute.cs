/*
 * Runs a complete scan through a TWAIN data source. Execute copies the component's property fields
 * into a ScanSettings value, checks it, opens the source if needed, and pushes the transfer,
 * format and image settings. It then enables the source and pumps Windows messages until the
 * session ends. Each message is first offered to the source by ProcessSourceEvent. A
 * transfer-ready event goes to the routine for the chosen transfer mode; ScanByNative loops over
 * pending pages and raises BeforeScan and AfterScan for each one. StartSession sets the
 * per-session fields that these handlers read. Its unmanaged event buffer is released by
 * FreeEventBuffer after the loop, and the error field the steps set decides what Execute returns.
 */
namespace Gartavan.ImageKit
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Text;

    public partial class Scan
    {
        /// <summary>
        /// Returns true only when the error field ends as Success. Every early return before
        /// OpenDataSourceIfClosed leaves the source untouched. Later paths fall through to
        /// CloseDataSourceIf, which closes the source only when this call opened it. The index
        /// array is passed on, unchanged, to ApplySettings.
        /// </summary>
        public bool Execute(int[] index)
        {
            NativeMethods.MSG msg;
            // Stays 0 on the suppressed-UI path and becomes 1 on the UI path. The same value goes
            // to both SetTransferAndFormat and EnableDs.
            ushort capability = 0;
            bool hasArea = false;
            Error error;
            ManufacturerNumber mn;
            ScanSettings arg = new ScanSettings();
            bool drScanner = false;
            // Set only when all settings were sent; without it the source is never enabled and the
            // method goes straight to closing.
            bool ready = false;
            // Cleared first so a failed call does not leave the page count from an earlier scan.
            this.de = 0;
            // The ez check fails only when a debugger is attached and the activation check fails;
            // it records TrialVersion.
            if (!this.ez())
            {
                return false;
            }
            if (!this.dsmLoaded)
            {
                this.cq = Error.NotInitialized;
                return false;
            }
            // All checks below work on this snapshot, not on the live property fields.
            this.CopyPropertiesToSettings(ref arg);
            // Range checks rely on the enum order: any UserInterface value below NoUi or above
            // SetOnly is rejected.
            if ((arg.UserInterface < ScanUserInterface.NoUi) || (arg.UserInterface > ScanUserInterface.SetOnly))
            {
                this.cq = Error.ParameterInvalid;
                return false;
            }
            if ((arg.Transfer < ScanTransfer.Native) || (arg.Transfer > ScanTransfer.Memory))
            {
                this.cq = Error.ParameterInvalid;
                return false;
            }
            // Only File transfer needs a name; see IsFileNameValid for the length rule.
            if (!this.IsFileNameValid(arg.Transfer, arg.FileName))
            {
                this.cq = Error.ParameterInvalid;
                return false;
            }
            // An information file is needed in SetOnly mode, and in Suppress mode with the
            // InformationFile scan mode. Its name must be non-empty and under 260 characters, so a
            // 260-character name fails.
            if (((arg.UserInterface == ScanUserInterface.SetOnly) || ((arg.UserInterface == ScanUserInterface.Suppress) && (arg.Mode == ScanMode.InformationFile))) && (string.IsNullOrEmpty(arg.InformationFileName) || (arg.InformationFileName.Length >= 260)))
            {
                this.cq = Error.ParameterInvalid;
                return false;
            }
            if (arg.UserInterface == ScanUserInterface.Suppress)
            {
                // Accepts the contiguous range NoImage..IBMFExtendfFormat plus the separate
                // InformationFile value.
                if ((arg.Mode < ScanMode.NoImage) || ((arg.Mode > ScanMode.IBMFExtendfFormat) && (arg.Mode != ScanMode.InformationFile)))
                {
                    this.cq = Error.ParameterInvalid;
                    return false;
                }
                // Accepts BW..RGB and three listed values outside that range: Automation,
                // GrayAndBW and RGBAndBW.
                if ((arg.PixelType < ScanPixelType.BW) || ((arg.PixelType > ScanPixelType.RGB) && ((arg.PixelType != ScanPixelType.Automation) && ((arg.PixelType != ScanPixelType.GrayAndBW) && (arg.PixelType != ScanPixelType.RGBAndBW)))))
                {
                    this.cq = Error.ParameterInvalid;
                    return false;
                }
                // The area order is checked only for UserSize paper and for modes outside
                // DocumentPlateEx..ADFDuplexFlatbed (InformationFile also excluded). For example,
                // Left 5 with Right 2 fails, while equal edges pass.
                if ((arg.PaperSize == ScanPaperSize.UserSize) && ((arg.Mode < ScanMode.DocumentPlateEx) || ((arg.Mode > ScanMode.ADFDuplexFlatbed) && (arg.Mode != ScanMode.InformationFile))))
                {
                    if ((arg.Left > arg.Right) || (arg.Top > arg.Bottom))
                    {
                        this.cq = Error.ParameterInvalid;
                        return false;
                    }
                }
                if ((arg.PixelType == ScanPixelType.BW) && (arg.BitDepthReduction == ScanBitDepthReduction.CustomHalftone))
                {
                    this.cq = Error.ParameterInvalid;
                    return false;
                }
            }
            // Rejected with ScannerNotOpen before any attempt to open a data source.
            if (!this.co.AppId.IsIdUsed)
            {
                this.cq = Error.ScannerNotOpen;
                return false;
            }
            // Set by OpenDataSourceIfClosed only if it opened the source here; the same flag later
            // decides whether to close it.
            bool open = false;
            if (!this.OpenDataSourceIfClosed(arg.DataSourceName, ref open))
            {
                return false;
            }
            mn = this.co.ManufacturerNumber;
            drScanner = this.co.IsDrScanner;
            // Suppress has three branches: the information-file setup, a NotSupported result for
            // dual-image pixel types on other makers, and the full settings path.
            if (arg.UserInterface == ScanUserInterface.Suppress)
            {
                if (arg.Mode == ScanMode.InformationFile)
                {
                    // The info-file path never calls NormalizeSettings. Only transfer/format,
                    // units and the file are sent, and hasArea stays false.
                    if (!this.SetTransferAndFormat(arg.Transfer, arg.Compression, arg.JpegQuality, arg.FileFormat, arg.PixelType, false, capability))
                    {
                        this.cq = this.co.GetErrorByTwainReturnCode(TwRC.CustomBase);
                    }
                    else if (!this.co.SetCapabilityOneValue(CapabilityId.Units, TwTy.Uint16, (int) arg.Unit))
                    {
                        this.cq = this.co.GetErrorByTwainReturnCode(TwRC.CustomBase);
                    }
                    else
                    {
                        this.cq = this.co.FileDestToSrc(arg.InformationFileName);
                        if (this.cq == Error.Success)
                        {
                            // A page count below 1 is sent as -1 here. This does the same as
                            // NormalizeSettings does on the other path.
                            this.SetTransferCount(arg.Mode, (arg.PageCount < 1) ? -1 : arg.PageCount, false);
                            ready = true;
                        }
                    }
                }
                else if (((arg.PixelType == ScanPixelType.GrayAndBW) || (arg.PixelType == ScanPixelType.RGBAndBW)) && ((mn != ManufacturerNumber.Panasonic) && (mn != ManufacturerNumber.PFU) && !drScanner && (mn != ManufacturerNumber.Epson)))
                {
                    this.cq = Error.NotSupported;
                }
                else
                {
                    // Clamps values in arg and works out hasArea; later steps and the session use
                    // the clamped copy.
                    this.NormalizeSettings(ref arg, out hasArea, mn, drScanner);
                    bool bothImages = false;
                    // Panasonic passes the check above but is not in this list, so it gets
                    // bothImages false.
                    if (((mn == ManufacturerNumber.PFU) || drScanner || (mn == ManufacturerNumber.Epson)) && ((arg.PixelType == ScanPixelType.GrayAndBW) || (arg.PixelType == ScanPixelType.RGBAndBW)))
                    {
                        bothImages = true;
                    }
                    this.SetTransferCount(arg.Mode, arg.PageCount, bothImages);
                    bool all = false;
                    // Flags the modes outside DocumentPlateEx..ADFDuplexFlatbed; the same range
                    // test later decides whether the scan area is sent at all.
                    if ((arg.Mode < ScanMode.DocumentPlateEx) || ((arg.Mode > ScanMode.ADFDuplexFlatbed) && (arg.Mode != ScanMode.InformationFile)))
                    {
                        all = true;
                    }
                    if (!this.SetTransferAndFormat(arg.Transfer, arg.Compression, arg.JpegQuality, arg.FileFormat, arg.PixelType, all, capability))
                    {
                        this.cq = this.co.GetErrorByTwainReturnCode(TwRC.CustomBase);
                    }
                    else
                    {
                        // For DR scanners with SkipBlankPage equal to -1 or 1, the area is sent before the
                        // image settings and is not sent again afterwards.
                        bool group = drScanner && ((arg.SkipBlankPage == -1) || (arg.SkipBlankPage == 1));
                        if (group && !this.SendScanArea(arg, hasArea))
                        {
                            this.cq = this.co.GetErrorByTwainReturnCode(TwRC.CustomBase);
                        }
                        else
                        {
                            // ApplySettings returns its own Error, so its failure is kept as is
                            // instead of being mapped from a TWAIN return code.
                            error = this.ApplySettings(ref arg, index);
                            if (error != Error.Success)
                            {
                                this.cq = error;
                            }
                            else if (((arg.Mode >= ScanMode.DocumentPlateEx) && ((arg.Mode <= ScanMode.ADFDuplexFlatbed) || (arg.Mode == ScanMode.InformationFile))) || group || this.SendScanArea(arg, hasArea))
                            {
                                ready = true;
                            }
                            else
                            {
                                this.cq = this.co.GetErrorByTwainReturnCode(TwRC.CustomBase);
                            }
                        }
                    }
                }
            }
            else
            {
                // Units is set to 0 on the UI path, and its result is not checked.
                this.co.SetCapabilityOneValue(CapabilityId.Units, TwTy.Uint16, 0);
                bool prepared = true;
                if (mn == ManufacturerNumber.Epson)
                {
                    int pVal = 0;
                    // Capability 0x800f is written only if reading it succeeds; a failed read
                    // skips it silently, while a failed write aborts with prepared false.
                    if (this.co.GetCapabilityOneValue(0x800f, TwMsg.Get, ref pVal) && !this.co.SetCapabilityOneValue(0x800f, TwTy.Uint16, arg.ExtendedUserInterface))
                    {
                        this.cq = this.co.GetErrorByTwainReturnCode(TwRC.CustomBase);
                        prepared = false;
                    }
                }
                else if (drScanner)
                {
                    // Both capability writes ignore their results, so a DR scanner that rejects
                    // them still proceeds.
                    this.co.SetCapabilityOneValue(0x8049, TwTy.Int32, 1);
                    this.co.SetCapabilityOneValue(0x804a, TwTy.Int32, 1);
                }
                else if ((mn == ManufacturerNumber.PFU) && ((arg.Transfer != ScanTransfer.Native) && (arg.Compression != ScanCompression.None)))
                {
                    int num4 = 0;
                    if (this.co.GetCapabilityOneValue(0x80f2, TwMsg.Get, ref num4) && (num4 != 0))
                    {
                        this.co.SetCapabilityOneValue(0x80f2, TwTy.Uint16, 0);
                    }
                }
                if (prepared)
                {
                    capability = 1;
                    if (!this.SetTransferAndFormat(arg.Transfer, arg.Compression, arg.JpegQuality, arg.FileFormat, arg.PixelType, false, capability))
                    {
                        this.cq = this.co.GetErrorByTwainReturnCode(TwRC.CustomBase);
                    }
                    else
                    {
                        // In SetOnly mode the information file is passed to the source before
                        // enabling it; PFU also gets capability 0xa01d set to 0 first. Both
                        // results are ignored.
                        if (arg.UserInterface == ScanUserInterface.SetOnly)
                        {
                            if (mn == ManufacturerNumber.PFU)
                            {
                                this.co.SetCapabilityOneValue(0xa01d, TwTy.Uint32, 0);
                            }
                            this.co.FileDestToSrc(arg.InformationFileName);
                        }
                        ready = true;
                    }
                }
            }
            if (ready)
            {
                // The second argument comes from the dc property field rather than the arg
                // snapshot, so it is true only when that field is SetOnly.
                if (!this.co.EnableDs(capability, this.dc == ScanUserInterface.SetOnly))
                {
                    this.cq = this.co.ErrorStatus;
                }
                else
                {
                    msg = new NativeMethods.MSG();
                    Error status = Error.Success;
                    // StartSession must run before the loop: it resets the session fields and
                    // allocates the buffer that ProcessSourceEvent writes each message into.
                    this.StartSession(arg, hasArea);
                    // GetMessage returns false on WM_QUIT, which also ends the loop, so
                    // sessionDone is not the only way out.
                    while (NativeMethods.GetMessage(ref msg, IntPtr.Zero, 0, 0))
                    {
                        // A message the source claims as its own event is not translated or
                        // dispatched to windows.
                        if (!this.ProcessSourceEvent(ref msg))
                        {
                            NativeMethods.TranslateMessage(ref msg);
                            NativeMethods.DispatchMessage(ref msg);
                        }
                        // Checked after every message; it is set by ProcessSourceEvent on a
                        // transfer-ready (except with NoUi), close-request or close-OK event.
                        if (this.sessionDone)
                        {
                            this.co.DisableDs();
                            // Outside SetOnly, or after a failed or user-ended SetOnly session,
                            // the loop exits at once. Otherwise FileSrcToDest runs first.
                            if ((this.dc != ScanUserInterface.SetOnly) || (this.sessionStatus != Error.Success))
                            {
                                break;
                            }
                            status = this.co.FileSrcToDest(arg.InformationFileName);
                            break;
                        }
                    }
                    // A FileSrcToDest failure takes precedence; otherwise the status left by the
                    // session handlers becomes the result.
                    if (status == Error.Success)
                    {
                        this.cq = this.sessionStatus;
                    }
                    else
                    {
                        this.cq = status;
                    }
                    // The page count is stored even when the session failed, so it reflects pages
                    // delivered before the error.
                    this.de = this.scannedPages;
                    if (this.cq == Error.Success)
                    {
                        // Only a successful session writes the session's settings back into the
                        // properties.
                        this.CopySettingsToProperties(this.sessionSettings);
                    }
                    // Runs on every path that reached StartSession, so the HGlobal buffer is
                    // released exactly once per session.
                    this.FreeEventBuffer();
                }
            }
            this.CloseDataSourceIf(open);
            return (this.cq == Error.Success);
        }

        /// <summary>
        /// Restores every property field to its default. Going by the CopyPropertiesToSettings
        /// mapping, this gives 100 x 100 resolution, 24-bit RGB, DocumentPlate mode, the Show UI,
        /// Native transfer, Bmp, gamma 2.2, highlight 255, threshold 128, shadow 0, scaling 1, page
        /// count -1, JPEG quality 75 and an empty area.
        /// </summary>
        public void ClearProperty()
        {
            // An empty rectangle gives Left, Top, Right and Bottom of 0, which NormalizeSettings
            // treats as no area.
            this.dz = RectangleF.Empty;
            this.f = 100;
            this.F = 100;
            this.df = 0x18;
            this.dv = true;
            this.da = ScanUnit.Inch;
            this.dd = ScanPixelType.RGB;
            this.db = ScanMode.DocumentPlate;
            this.dc = ScanUserInterface.Show;
            this.dx = ScanOrientation.Rotate0;
            this.cw = ScanTransfer.Native;
            this.cx = ScanCompression.None;
            this.cz = ScanFileFormat.Bmp;
            this.dj = 0;
            this.dl = 0;
            this.dr = 2.2f;
            this.A = 0xff;
            this.ec = 0x80;
            this.ea = 0;
            this.cs = "";
            this.ed = 1f;
            this.ee = 1f;
            // -1 is the page count that NormalizeSettings and the info-file path also use for any
            // count below 1.
            this.c = -1;
            this.dy = ScanPaperSize.UserSize;
            this.dh = ScanBitDepthReduction.Threshold;
            this.ds = "";
            this.b = 0x4b;
            this.cy = "";
            this.du = ScanImageFilter.None;
            this.dw = ScanNoiseFilter.None;
            this.dn = ScanDropoutColor.None;
            this.di = false;
            this.dm = 0;
            this.d = 0;
            this.B = 0;
            this.eb = 0;
            this.C = 0;
            this.dq = 0;
            this.dp = 0;
            this.dk = 1f;
            this.dt = false;
            this.ef = ScanOverScan.None;
            this.g = 0;
            this.eg = 1f;
            this.G = 0;
            this.h = 0;
            this.H = 0;
            this.i = 0;
            this.eh = string.Empty;
            this.ei = string.Empty;
            this.I = 0;
            this.j = 0;
            this.J = 0;
            this.ej = ScanImageMerge.None;
            this.ek = false;
        }

        /// <summary>
        /// Returns true when the source is already open or opens now. The ref flag is set to true
        /// only when this call opened it; it is never reset to false, so the caller must pass false
        /// in.
        /// </summary>
        private bool OpenDataSourceIfClosed(string sourceName, ref bool opened)
        {
            bool flag = true;
            if (!this.co.SrcId.IsIdUsed)
            {
                flag = this.co.OpenSrc(sourceName);
                if (!flag)
                {
                    // The error is taken from the failed open so Execute can return without any
                    // further source calls.
                    this.cq = this.co.ErrorStatus;
                }
                else
                {
                    opened = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// Pairs with OpenDataSourceIfClosed so a source opened by the caller stays open after
        /// Execute.
        /// </summary>
        private void CloseDataSourceIf(bool close)
        {
            if (close)
            {
                this.co.CloseSrc(false);
            }
        }

        /// <summary>
        /// Clamps a settings copy to values the later capability calls accept and sets hasArea. It
        /// is called only on the full Suppress path, after the range checks in Execute.
        /// </summary>
        private void NormalizeSettings(ref ScanSettings settings, out bool hasArea, ManufacturerNumber manufacturer, bool drScanner)
        {
            // Any resolution below -1 becomes -1, so -1 is the smallest value sent; -5 becomes -1,
            // while 0 and -1 are kept.
            if (settings.XResolution < -1)
            {
                settings.XResolution = -1;
            }
            if (settings.YResolution < -1)
            {
                settings.YResolution = -1;
            }
            // A scaling below 0.001, including zero or a negative value, falls back to 1.
            if (settings.XScaling < 0.001)
            {
                settings.XScaling = 1f;
            }
            if (settings.YScaling < 0.001)
            {
                settings.YScaling = 1f;
            }
            // In the DocumentPlateEx..ADFDuplexFlatbed modes the resolution is forced to 0,
            // whatever was asked.
            if ((settings.Mode >= ScanMode.DocumentPlateEx) && (settings.Mode <= ScanMode.ADFDuplexFlatbed))
            {
                settings.XResolution = settings.YResolution = 0;
            }
            // The page count is fixed as follows. Below 1 it becomes -1. For dual-image pixel
            // types Panasonic gets -1, and other makers round an odd count up to even, since each
            // page yields two images. For ADFBothSide an odd count is made even as well, so 3
            // becomes 4.
            if (settings.PageCount < 1)
            {
                settings.PageCount = -1;
            }
            else if ((settings.PixelType == ScanPixelType.GrayAndBW) || (settings.PixelType == ScanPixelType.RGBAndBW))
            {
                if (manufacturer == ManufacturerNumber.Panasonic)
                {
                    settings.PageCount = -1;
                }
                else if ((settings.PageCount % 2) != 0)
                {
                    settings.PageCount++;
                }
            }
            else if ((settings.Mode == ScanMode.ADFBothSide) && ((settings.PageCount % 2) != 0))
            {
                settings.PageCount++;
            }
            // Brightness and contrast outside -1000..1000 reset to 0; 0x3e8 is 1000.
            if ((settings.Brightness < -1000) || (settings.Brightness > 0x3e8))
            {
                settings.Brightness = 0;
            }
            if ((settings.Contrast < -1000) || (settings.Contrast > 0x3e8))
            {
                settings.Contrast = 0;
            }
            // Highlight, threshold and shadow are byte levels 0..255. Out-of-range values fall
            // back to 255, 128 and 0, the same defaults ClearProperty sets.
            if ((settings.Highlight < 0) || (settings.Highlight > 0xff))
            {
                settings.Highlight = 0xff;
            }
            if ((settings.Threshold < 0) || (settings.Threshold > 0xff))
            {
                settings.Threshold = 0x80;
            }
            if ((settings.Shadow < 0) || (settings.Shadow > 0xff))
            {
                settings.Shadow = 0;
            }
            // There is no area for UndefinedSize paper, or when all four edges are below 0.0001. A
            // single positive edge, such as Right 8.5, is enough to mark an area.
            if (settings.PaperSize == ScanPaperSize.UndefinedSize)
            {
                hasArea = false;
            }
            else if ((settings.Left < 0.0001) && (settings.Top < 0.0001) && (settings.Right < 0.0001) && (settings.Bottom < 0.0001))
            {
                hasArea = false;
            }
            else
            {
                hasArea = true;
            }
            // A bit depth of 0 is left as is and skips all snapping; the early return comes after
            // hasArea is set, so the out parameter is always assigned.
            if (settings.BitDepth == 0)
            {
                return;
            }
            // Snaps the requested depth to a supported value for the pixel type. BW is always 1.
            // Gray 3 becomes 4, 10 becomes 12, 13 becomes 14 and 20 becomes 16. Palette is clamped
            // to 4..8.
            switch (settings.PixelType)
            {
                case ScanPixelType.BW:
                    settings.BitDepth = 1;
                    break;

                case ScanPixelType.Gray:
                    if (settings.BitDepth <= 4)
                    {
                        settings.BitDepth = 4;
                    }
                    else if (settings.BitDepth >= 0x10)
                    {
                        settings.BitDepth = 0x10;
                    }
                    else if (settings.BitDepth > 12)
                    {
                        settings.BitDepth = 14;
                    }
                    else if (settings.BitDepth > 8)
                    {
                        settings.BitDepth = 12;
                    }
                    else
                    {
                        settings.BitDepth = 8;
                    }
                    break;

                case ScanPixelType.RGB:
                    // Epson and Canon sources not using WIA take per-channel depths. Here 48 or
                    // more gives 16, 42 gives 14, 36 gives 12, and anything lower gives 8.
                    if (((manufacturer == ManufacturerNumber.Epson) || (manufacturer == ManufacturerNumber.Canon)) && !this.co.Wia)
                    {
                        if (settings.BitDepth >= 0x30)
                        {
                            settings.BitDepth = 0x10;
                        }
                        else if (settings.BitDepth >= 0x2a)
                        {
                            settings.BitDepth = 14;
                        }
                        else if (settings.BitDepth >= 0x24)
                        {
                            settings.BitDepth = 12;
                        }
                        else
                        {
                            settings.BitDepth = 8;
                        }
                    }
                    else if (settings.BitDepth >= 0x30)
                    {
                        settings.BitDepth = 0x30;
                    }
                    else if (settings.BitDepth >= 0x2a)
                    {
                        settings.BitDepth = 0x2a;
                    }
                    else if (settings.BitDepth >= 0x24)
                    {
                        settings.BitDepth = 0x24;
                    }
                    else
                    {
                        settings.BitDepth = 0x18;
                    }
                    break;

                case ScanPixelType.Palette:
                    if (settings.BitDepth < 4)
                    {
                        settings.BitDepth = 4;
                    }
                    else if (settings.BitDepth > 8)
                    {
                        settings.BitDepth = 8;
                    }
                    break;
            }
        }

        /// <summary>
        /// Converts a length in the given unit to inches in place. For example, 25.4 mm gives 1,
        /// 300 pixels at 300 dpi gives 1 and 1440 twips gives 1. Inch and any unit not listed leave
        /// the value unchanged.
        /// </summary>
        private void ToInches(ref float value, ScanUnit unit, int resolution)
        {
            if (unit != ScanUnit.Inch)
            {
                switch (unit)
                {
                    case ScanUnit.Pixel:
                        // A resolution of 0 or less leaves a pixel value unconverted rather than
                        // dividing by zero.
                        if (resolution > 0)
                        {
                            value /= (float) resolution;
                        }
                        break;

                    case ScanUnit.Centimeter:
                        value = (float) (value / 2.54);
                        break;

                    case ScanUnit.Millimeter:
                        value = (float) (value / 25.4);
                        break;

                    case ScanUnit.Pica:
                        value /= 6f;
                        break;

                    case ScanUnit.Point:
                        value /= 72f;
                        break;

                    case ScanUnit.Twip:
                        value /= 1440f;
                        break;
                }
            }
        }

        /// <summary>
        /// The inverse of ToInches, for example 1 inch gives 72 points or 2.54 cm. Pixels multiply
        /// by the resolution and add 0.5 while staying a float, so 1.5 inches at 200 dpi gives
        /// 300.5.
        /// </summary>
        private void FromInches(ref float value, ScanUnit unit, int resolution)
        {
            if (unit != ScanUnit.Inch)
            {
                switch (unit)
                {
                    case ScanUnit.Pixel:
                        value = (float) (value * resolution + 0.5);
                        break;

                    case ScanUnit.Centimeter:
                        value = (float) (value * 2.54);
                        break;

                    case ScanUnit.Millimeter:
                        value = (float) (value * 25.4);
                        break;

                    case ScanUnit.Pica:
                        value *= 6f;
                        break;

                    case ScanUnit.Point:
                        value *= 72f;
                        break;

                    case ScanUnit.Twip:
                        value *= 1440f;
                        break;
                }
            }
        }

        /// <summary>
        /// Non-File transfers always pass. File transfer needs a non-empty name of at most 255
        /// bytes in the system's default ANSI encoding, so multibyte characters use up the limit
        /// faster than ASCII does.
        /// </summary>
        private bool IsFileNameValid(ScanTransfer transfer, string fileName)
        {
            if (transfer != ScanTransfer.File)
            {
                return true;
            }
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            if (Encoding.Default.GetByteCount(fileName) > 0xff)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes a full snapshot of the property fields. The rectangle's Right and Bottom are
        /// computed as Left+Width and Top+Height, so the area is handed on as edges.
        /// </summary>
        private void CopyPropertiesToSettings(ref ScanSettings settings)
        {
            settings.Transfer = this.cw;
            settings.Compression = this.cx;
            settings.FileName = this.cy;
            settings.FileFormat = this.cz;
            settings.Unit = this.da;
            settings.UserInterface = this.dc;
            settings.PixelType = this.dd;
            settings.BitDepth = this.df;
            settings.BitDepthReduction = this.dh;
            settings.BorderDetection = this.di;
            settings.Brightness = this.dj;
            settings.ColorBWRatio = this.dk;
            settings.Contrast = this.dl;
            settings.Deskew = this.dm;
            settings.DropoutColor = this.dn;
            settings.DynamicThreshold = this.dp;
            settings.ExtendedUserInterface = this.dq;
            settings.Gamma = this.dr;
            settings.Halftone = this.ds;
            settings.Highlight = this.A;
            settings.IgnoreBackColor = this.dt;
            settings.ImageFilter = this.du;
            settings.Indicator = this.dv;
            settings.JpegQuality = this.b;
            settings.MoireFilter = this.B;
            settings.NoiseFilter = this.dw;
            settings.Orientation = this.dx;
            settings.PageCount = this.c;
            settings.PaperSize = this.dy;
            settings.Left = this.dz.Left;
            settings.Top = this.dz.Top;
            settings.Right = this.dz.Right;
            settings.Bottom = this.dz.Bottom;
            settings.RotateBack = this.C;
            settings.Mode = this.db;
            settings.DataSourceName = this.cs;
            settings.ScanningSpeed = this.d;
            settings.Shadow = this.ea;
            settings.Sharpness = this.eb;
            settings.Threshold = this.ec;
            settings.XResolution = this.f;
            settings.YResolution = this.F;
            settings.XScaling = this.ed;
            settings.YScaling = this.ee;
            settings.OverScan = this.ef;
            settings.SkipBlankPage = this.g;
            settings.SkipBlankThreshold = this.eg;
            settings.RemoveHole = this.G;
            settings.AdjustGamma = this.h;
            settings.FocusPosition = this.H;
            settings.Rotation = this.i;
            settings.InformationFileName = this.ei;
            settings.TextEnhancement = this.I;
            settings.Border = this.j;
            settings.BorderColor = this.J;
            settings.ImageMerge = this.ej;
        }

        /// <summary>
        /// Writes back only the values a scan may have changed: pixel type, resolutions, area, bit
        /// depth, unit, compression and file format. All other properties keep the caller's values.
        /// </summary>
        private void CopySettingsToProperties(ScanSettings settings)
        {
            this.dd = settings.PixelType;
            this.f = settings.XResolution;
            this.F = settings.YResolution;
            // FromLTRB rebuilds the rectangle from edges, the reverse of how
            // CopyPropertiesToSettings split it up.
            this.dz = RectangleF.FromLTRB(settings.Left, settings.Top, settings.Right, settings.Bottom);
            this.df = settings.BitDepth;
            this.da = settings.Unit;
            this.cx = settings.Compression;
            this.cz = settings.FileFormat;
        }

        /// <summary>
        /// Returns the handler's Cancel flag, so true tells the caller to stop before the page is
        /// transferred.
        /// </summary>
        private bool RaiseBeforeScan(float xResolution, float yResolution, int width, int height, int bitDepth, ScanPixelType pixelType, ScanCompression compression, int page)
        {
            BeforeScanEventArgs e = new BeforeScanEventArgs(xResolution, yResolution, width, height, bitDepth, pixelType, compression, page);
            this.OnBeforeScan(e);
            return e.Cancel;
        }

        /// <summary>
        /// Raises progress as a percentage of done plus current over total. With done 3, current 1
        /// and total 8 it reports 50. A total of -1 returns false without raising the event, a
        /// total of 0 reports 0, and the result is truncated to a short and capped at 100.
        /// </summary>
        private bool RaiseScanning(uint done, uint current, int total)
        {
            double num = 0.0;
            if (total == -1)
            {
                return false;
            }
            if (total != 0)
            {
                num = ((1.0 * (done + current)) / ((double) total)) * 100.0;
            }
            short percentage = (short) num;
            if (percentage > 100)
            {
                percentage = 100;
            }
            ProgressEventArgs e = new ProgressEventArgs(percentage);
            this.OnScanning(e);
            return e.Cancel;
        }

        /// <summary>
        /// The handler's Dispose flag comes back through the out parameter. The caller uses it to
        /// dispose both bitmaps, whether or not Cancel is set.
        /// </summary>
        private bool RaiseAfterScan(Bitmap image, Bitmap secondImage, byte[] data, int page, int bitDepth, string fileName, out bool dispose)
        {
            AfterScanEventArgs e = new AfterScanEventArgs(image, secondImage, data, page, bitDepth, fileName);
            this.OnAfterScan(e);
            dispose = e.Dispose;
            return e.Cancel;
        }

        private bool ez()
        {
            if (Debugger.IsAttached && !TrialLicense.ActivationCheck())
            {
                this.cq = Error.TrialVersion;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resets all per-session state read by ProcessSourceEvent and the transfer routines. The
        /// settings passed in are the normalized copy from Execute.
        /// </summary>
        private void StartSession(ScanSettings settings, bool hasArea)
        {
            this.scannedPages = 0;
            this.sessionSettings = settings;
            this.hasArea = hasArea;
            this.sessionDone = false;
            this.sessionStatus = Error.Success;
            this.sourceEvent = new TW_EVENT();
            // The buffer holds one MSG for the data source event call and must be freed by FreeEventBuffer.
            this.sourceEvent.pEvent = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeMethods.MSG)));
        }

        /// <summary>
        /// Zeroing the pointer after freeing keeps the event struct from holding a released
        /// address.
        /// </summary>
        private void FreeEventBuffer()
        {
            Marshal.FreeHGlobal(this.sourceEvent.pEvent);
            this.sourceEvent.pEvent = IntPtr.Zero;
        }

        /// <summary>
        /// Copies the window message into the unmanaged buffer and passes it to the source via
        /// DSMEntry ProcessEvent. It then reacts to any message the source set in TWMessage. The
        /// return value tells the caller whether the source consumed the message.
        /// </summary>
        private bool ProcessSourceEvent(ref NativeMethods.MSG message)
        {
            TwRC rc = TwRC.NotDSEvent;
            // TWMessage is cleared before the call, so a message the source does not touch falls
            // through the switch without action.
            this.sourceEvent.TWMessage = 0;
            Marshal.StructureToPtr(message, this.sourceEvent.pEvent, false);
            rc = this.co.DSMEntry(TwDG.Control, TwDAT.Event, TwMsg.ProcessEvent, this.sourceEvent);
            switch (((TwMsg) this.sourceEvent.TWMessage))
            {
                case TwMsg.XferReady:
                    switch (this.sessionSettings.Transfer)
                    {
                        case ScanTransfer.Native:
                            this.ScanByNative();
                            break;

                        case ScanTransfer.File:
                            this.ScanByFile();
                            break;

                        case ScanTransfer.Memory:
                            this.ScanByMemory();
                            break;
                    }
                    // With NoUi the session is not marked done here, so the loop keeps running
                    // until a close-request or close-OK event arrives.
                    if (this.sessionSettings.UserInterface != ScanUserInterface.NoUi)
                    {
                        this.sessionDone = true;
                    }
                    break;

                case TwMsg.CloseDSReq:
                    // A close request during a SetOnly session counts as a user cancel, which also
                    // keeps Execute from calling FileSrcToDest.
                    if (this.dc == ScanUserInterface.SetOnly)
                    {
                        this.sessionStatus = Error.User;
                    }
                    this.sessionDone = true;
                    break;

                case TwMsg.CloseDSOK:
                    this.sessionDone = true;
                    break;
            }
            return (rc == TwRC.DSEvent);
        }

        /// <summary>
        /// Transfers pages one at a time as native DIB handles until the source reports no more
        /// pending transfers. Each page raises BeforeScan and AfterScan. The source-owned memory is
        /// freed before the next page, and the final status is left in sessionStatus.
        /// </summary>
        private void ScanByNative()
        {
            TW_PENDINGXFERS pending = new TW_PENDINGXFERS();
            TwRC rc;
            bool cancelled = false;
            IntPtr handle = IntPtr.Zero;
            IntPtr hDIB;
            IntPtr converted;
            TW_IMAGEINFO info = new TW_IMAGEINFO();
            TW_FRAME frame = default(TW_FRAME);
            this.sessionStatus = Error.Success;
            hDIB = converted = IntPtr.Zero;
            do
            {
                // A failed image-info query ends the loop at once, before any transfer or EndXfer
                // for that page.
                this.sessionStatus = this.getImageInfo(info, ref frame);
                if (this.sessionStatus != Error.Success)
                {
                    break;
                }
                // The page number passed is scannedPages + 1, because the counter only goes up
                // after a page's handle is obtained.
                if (this.RaiseBeforeScan(info.XResolution.ToFloat(), info.YResolution.ToFloat(), info.ImageWidth, info.ImageLength, (int) info.BitsPerPixel, (ScanPixelType) info.PixelType, (ScanCompression) info.Compression, this.scannedPages + 1))
                {
                    cancelled = true;
                    this.sessionStatus = Error.User;
                    // The page is still pending (state 6), so a Reset discards the rest of the
                    // batch and returns the source to state 5, even on the first page, before
                    // any EndXfer has filled in the pending count.
                    this.co.DSMEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.Reset, pending);
                    break;
                }
                // On XferDone the handle holds the DIB. On Cancel the handle, if any, is freed at
                // once. Any other return code is mapped to an error and the loop still sends
                // EndXfer.
                rc = this.co.DSMEntry(TwDG.Image, TwDAT.ImageNativeXfer, TwMsg.Get, ref handle);
                if (rc == TwRC.Cancel)
                {
                    cancelled = true;
                    hDIB = handle;
                    if (hDIB != IntPtr.Zero)
                    {
                        this.co.GlobalFree(hDIB);
                        hDIB = IntPtr.Zero;
                        handle = IntPtr.Zero;
                    }
                    this.sessionStatus = this.co.GetErrorByTwainReturnCode(rc);
                }
                else if (rc == TwRC.XferDone)
                {
                    hDIB = handle;
                    this.sessionStatus = Error.Success;
                    // Runs on the raw DIB before conversion, using the pixel type and bit depth
                    // from this page's image info.
                    this.ReversalBmp(hDIB, (ScanPixelType) info.PixelType, info.BitsPerPixel, ScanTransfer.Native);
                }
                else
                {
                    this.sessionStatus = this.co.GetErrorByTwainReturnCode(rc);
                }
                // EndXfer is sent for every transferred page and fills pending.Count, which
                // controls the do-while. After a cancel it lets the loop reach the cancelled break
                // once hDIB is zero.
                this.co.DSMEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.EndXfer, pending);
                if (hDIB != IntPtr.Zero)
                {
                    IntPtr firstHandle;
                    IntPtr secondHandle;
                    int num;
                    Bitmap first;
                    Bitmap second;
                    bool dispose;
                    // Returns either a second converted image, the original handle, or zero. Each
                    // case decides which bitmap is first and which is second. The original handle
                    // is freed once, as hDIB.
                    converted = this.GetBmpHandle(hDIB, info, out num, this.sessionSettings);
                    if (converted != IntPtr.Zero)
                    {
                        secondHandle = hDIB;
                        // For example, if GetBmpHandle hands back hDIB itself, then only the
                        // second image is built from it and converted is zeroed. The later frees
                        // then touch that memory through hDIB only.
                        if (converted == hDIB)
                        {
                            firstHandle = IntPtr.Zero;
                            converted = IntPtr.Zero;
                        }
                        else
                        {
                            firstHandle = converted;
                        }
                    }
                    else
                    {
                        firstHandle = hDIB;
                        secondHandle = converted;
                    }
                    // The counter goes up before the conversion check, so a page whose bitmaps
                    // both fail still counts in the total Execute reports.
                    this.scannedPages++;
                    first = this.DIB_To_Bitmap(firstHandle, (ScanPixelType) info.PixelType);
                    second = this.DIB_To_Bitmap(secondHandle, (ScanPixelType) info.PixelType);
                    // Failure is declared only when neither bitmap could be built; one null bitmap
                    // is passed on to AfterScan as it is.
                    if ((first == null) && (second == null))
                    {
                        this.sessionStatus = Error.ImageConvert;
                        if (hDIB != IntPtr.Zero)
                        {
                            this.co.GlobalFree(hDIB);
                        }
                        if (converted != IntPtr.Zero)
                        {
                            this.co.GlobalFree(converted);
                        }
                        hDIB = converted = IntPtr.Zero;
                        // Reset is sent only while pages remain, discarding them so the loop's
                        // count check ends the batch.
                        if (pending.Count != 0)
                        {
                            this.co.DSMEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.Reset, pending);
                        }
                        break;
                    }
                    // Native memory is released before AfterScan is raised, so event handlers
                    // receive only the Bitmap objects.
                    if (hDIB != IntPtr.Zero)
                    {
                        this.co.GlobalFree(hDIB);
                    }
                    if (converted != IntPtr.Zero)
                    {
                        this.co.GlobalFree(converted);
                    }
                    hDIB = converted = IntPtr.Zero;
                    handle = IntPtr.Zero;
                    // The page number passed is the already-incremented counter, and num is the
                    // bit depth reported by GetBmpHandle.
                    if (this.RaiseAfterScan(first, second, null, this.scannedPages, num, "", out dispose))
                    {
                        if (dispose)
                        {
                            if (first != null)
                            {
                                first.Dispose();
                            }
                            if (second != null)
                            {
                                second.Dispose();
                            }
                        }
                        cancelled = true;
                        this.sessionStatus = Error.User;
                        if (pending.Count != 0)
                        {
                            this.co.DSMEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.Reset, pending);
                        }
                        break;
                    }
                    if (dispose)
                    {
                        if (first != null)
                        {
                            first.Dispose();
                        }
                        if (second != null)
                        {
                            second.Dispose();
                        }
                    }
                    // With the UI suppressed, the batch stops once the requested page count is
                    // reached. With PageCount 2, after the second page the remaining pending
                    // transfers are reset. A count of -1 never matches, so all pages are taken.
                    if ((pending.Count != 0) && (this.sessionSettings.UserInterface == ScanUserInterface.Suppress) && (this.scannedPages == this.sessionSettings.PageCount))
                    {
                        this.co.DSMEntry(TwDG.Control, TwDAT.PendingXfers, TwMsg.Reset, pending);
                    }
                }
                else if (cancelled)
                {
                    break;
                }
            }
            while (pending.Count != 0);
            // Runs after every exit from the loop, whether complete, cancelled or failed, using
            // the image info and frame from the last page queried.
            this.storeParameters(info, frame, 0x3e8);
        }
    }
}
