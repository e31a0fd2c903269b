using System;
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit
{
    /// <summary>
    /// The other names the scan parts call WiaTwain's members by; each forwards to the written body.
    /// </summary>
    internal sealed partial class WiaTwain
    {
        internal bool lj() { return ValidateDsmLibHandle(); }
        internal bool B(string path) { return LoadDsmLibrary(path); }
        internal bool lk() { return LoadDsm(); }
        internal bool ll() { return Unload(); }
        internal void le(IntPtr hwnd, UInt16 major, UInt16 minor, String info, String manufacturer, String family, String product) { OpenDsm(hwnd, major, minor, info, manufacturer, family, product); }
        internal bool ln() { return CloseDsm(); }
        internal DataSourceInformation pc() { return SelectSrcId(); }
        internal DataSourceInformation pd() { return GetDefaultSrcId(); }
        internal DataSourceInformation[] le(ref int defaultIndex) { return GetSources(ref defaultIndex); }
        internal bool c(string productName) { return OpenSrc(productName); }
        internal bool G(bool debugMsg) { return CloseSrc(debugMsg); }
        internal bool le(UInt16 showUI, bool feederMode) { return EnableDs(showUI, feederMode); }
        internal bool lp() { return DisableDs(); }
        internal Error le(TwRC rc) { return GetErrorByTwainReturnCode(rc); }
        internal Error toError(TwRC rc) { return GetErrorByTwainReturnCode(rc); }

        internal TwRC le(TwDG dg, TwDAT dat, TwMsg msg, ref IntPtr data) { return DSMEntry(dg, dat, msg, ref data); }
        internal TwRC le(TwDG dg, TwDAT dat, TwMsg msg, TW_EVENT data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC le(TwDG dg, TwDAT dat, TwMsg msg, TW_PENDINGXFERS data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, ref IntPtr data) { return DSMEntry(dg, dat, msg, ref data); }
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, TW_CAPABILITY data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, TW_PENDINGXFERS data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, TW_SETUPFILEXFER data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, TW_SETUPMEMXFER data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, TW_IMAGEINFO data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, TW_IMAGEMEMXFER data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, TW_PALETTE8 data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC Invoke(TwDG dg, EpTwDAT dat, TwMsg msg, EpTwainData data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC Invoke(TwDG dg, EpTwDAT dat, TwMsg msg, EpTwainDataEx data) { return DSMEntry(dg, dat, msg, data); }

        internal bool le(UInt16 cap, TwTy type, Int32 value) { return SetCapabilityOneValue(cap, type, value); }
        internal bool le(UInt16 cap, TwTy type, Byte[] value) { return SetCapabilityOneValue(cap, type, value); }
        internal bool Invoke(UInt16 cap, TwTy type, Int32 value) { return SetCapabilityOneValue(cap, type, value); }
        internal bool Invoke(UInt16 cap, TwTy type, TW_FIX32 value) { return SetCapabilityOneValue(cap, type, value); }
        internal bool SetCapability(UInt16 cap, TwTy type, Int32 value) { return SetCapabilityOneValue(cap, type, value); }
        internal bool CapSet(UInt16 cap, TwTy type, Int32 value) { return SetCapabilityOneValue(cap, type, value); }
        internal bool CapSet(UInt16 cap, TwTy type, TW_FIX32 value) { return SetCapabilityOneValue(cap, type, value); }

        internal bool le(UInt16 cap, TwMsg msg, ref Int32 value) { return GetCapabilityOneValue(cap, msg, ref value); }
        internal bool Invoke(UInt16 cap, TwMsg msg, ref Int32 value) { return GetCapabilityOneValue(cap, msg, ref value); }
        internal bool Invoke(UInt16 cap, TwMsg msg, ref TW_FIX32 value) { return GetCapabilityOneValue(cap, msg, ref value); }
        internal bool getCapability(UInt16 cap, TwMsg msg, ref Int32 value) { return GetCapabilityOneValue(cap, msg, ref value); }
        internal bool GetCapability(UInt16 cap, TwMsg msg, ref Int32 value) { return GetCapabilityOneValue(cap, msg, ref value); }
        internal bool CapGet(UInt16 cap, TwMsg msg, ref Int32 value) { return GetCapabilityOneValue(cap, msg, ref value); }
        internal bool CapGet(UInt16 cap, TwMsg msg, ref TW_FIX32 value) { return GetCapabilityOneValue(cap, msg, ref value); }
        internal Byte[] le(UInt16 cap, TwMsg msg) { return GetCapabilityOneValue(cap, msg); }
        internal bool CapGet(UInt16 cap, TwOn type, TwMsg msg, TW_CAPABILITY item) { return GetCapability(cap, type, msg, item); }

        internal float[] lq(UInt16 cap, ref Int32 conType, ref Int32 current, ref Int32 def) { return GetCapabilityFloats(cap, ref conType, ref current, ref def); }
        internal float[] le(UInt16 cap, TwOn type, ref Int32 conType, ref Int32 current, ref Int32 def) { return GetCapabilityFloats(cap, type, ref conType, ref current, ref def); }
        internal String[] le(UInt16 cap, ref Int32 conType, ref Int32 current, ref Int32 def) { return GetCapability(cap, ref conType, ref current, ref def); }
        internal Int32[] le(UInt16 cap, ref UInt16 conType, ref UInt32 current, ref UInt32 def) { return GetCapability(cap, ref conType, ref current, ref def); }
        internal Int32[] Invoke(UInt16 cap, ref UInt16 conType, ref UInt32 current, ref UInt32 def) { return GetCapability(cap, ref conType, ref current, ref def); }
        internal bool le(UInt16 cap, ref Int32 conType, ref CapabilityRange range) { return GetCapability(cap, ref conType, ref range); }
        internal bool le(UInt16 cap) { return ResetCapability(cap); }
        internal bool Invoke(UInt16 cap, TwTy type, Int32[] values, Int32 count) { return SetCapabilityArray(cap, type, values, count); }

        internal bool Invoke(float left, float top, float right, float bottom, bool mapUnit) { return SetImageLayout(left, top, right, bottom, mapUnit); }
        internal bool setImageLayout(float left, float top, float right, float bottom, bool mapUnit) { return SetImageLayout(left, top, right, bottom, mapUnit); }
        internal bool SetPaperSize(float left, float top, float right, float bottom, bool mapUnit) { return SetImageLayout(left, top, right, bottom, mapUnit); }
        internal TwRC getImageLayout(ref TW_FRAME frame) { return GetImageLayout(ref frame); }

        internal int f(int cap) { return FindOutCancelInfoForSpecifiedResoultion(cap); }
        internal int QuerySupport(int cap) { return FindOutCancelInfoForSpecifiedResoultion(cap); }
        internal int CapBool(int cap) { return FindOutCancelInfoForSpecifiedResoultion(cap); }

        internal IntPtr le(UInt32 size) { return GlobalAlloc(size); }
        internal void le(IntPtr handle) { GlobalFree(handle); }
        internal IntPtr pf(IntPtr handle) { return GlobalLock(handle); }
        internal void lg(IntPtr handle) { GlobalUnlock(handle); }
        internal IntPtr GetHandle(IntPtr handle) { return GlobalLock(handle); }
        internal void UnlockContainer(IntPtr handle) { GlobalUnlock(handle); }
        internal void DelContainer(IntPtr handle) { GlobalFree(handle); }
        internal Error lg(string path) { return FileDestToSrc(path); }
        internal Error pb(string path) { return FileSrcToDest(path); }
    }
}
