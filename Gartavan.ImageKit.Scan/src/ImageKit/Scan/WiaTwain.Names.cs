/*
 * Gives WiaTwain several aliases for each operation, so callers written against different names
 * reach one body. The operations are return-code-to-Error mapping, DSM entry calls, setting and
 * getting capabilities as one value or as an array, image layout, and locking, unlocking and
 * freeing container memory. Each alias only passes its arguments and result through and adds no
 * state or check, so a change in behaviour belongs in the target method. Several aliases share a
 * name with different parameter types, so the static type of the arguments decides which target
 * runs.
 */
using System;
using System.Runtime.InteropServices;

namespace Gartavan.ImageKit
{
    /// <summary>
    /// The other names the scan parts call WiaTwain's members by; each forwards to the written body.
    /// </summary>
    internal sealed partial class WiaTwain
    {
        internal Error toError(TwRC rc) { return GetErrorByTwainReturnCode(rc); }

        /// <summary>
        /// The ref IntPtr form lets the source write a pointer or handle back into data. The typed
        /// forms below select DSMEntry's overload by the structure passed.
        /// </summary>
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, ref IntPtr data) { return DSMEntry(dg, dat, msg, ref data); }
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, TW_CAPABILITY data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, TW_PENDINGXFERS data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, TW_SETUPFILEXFER data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, TW_SETUPMEMXFER data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, TW_IMAGEINFO data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, TW_IMAGEMEMXFER data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC dsEntry(TwDG dg, TwDAT dat, TwMsg msg, TW_PALETTE8 data) { return DSMEntry(dg, dat, msg, data); }
        /// <summary>
        /// Invoke also names the Epson-extension DSM calls, whose EpTwDAT codes start at 0x8001.
        /// The same name also covers the capability and layout calls below, so only the argument
        /// types tell these apart.
        /// </summary>
        internal TwRC Invoke(TwDG dg, EpTwDAT dat, TwMsg msg, EpTwainData data) { return DSMEntry(dg, dat, msg, data); }
        internal TwRC Invoke(TwDG dg, EpTwDAT dat, TwMsg msg, EpTwainDataEx data) { return DSMEntry(dg, dat, msg, data); }

        /// <summary>
        /// The set aliases take a TwTy item type and return whether the source accepted the value.
        /// The get aliases below take a TwMsg instead and write the value read through ref.
        /// </summary>
        internal bool Invoke(UInt16 cap, TwTy type, Int32 value) { return SetCapabilityOneValue(cap, type, value); }
        internal bool Invoke(UInt16 cap, TwTy type, TW_FIX32 value) { return SetCapabilityOneValue(cap, type, value); }
        internal bool SetCapability(UInt16 cap, TwTy type, Int32 value) { return SetCapabilityOneValue(cap, type, value); }
        internal bool CapSet(UInt16 cap, TwTy type, Int32 value) { return SetCapabilityOneValue(cap, type, value); }
        internal bool CapSet(UInt16 cap, TwTy type, TW_FIX32 value) { return SetCapabilityOneValue(cap, type, value); }

        internal bool Invoke(UInt16 cap, TwMsg msg, ref Int32 value) { return GetCapabilityOneValue(cap, msg, ref value); }
        internal bool Invoke(UInt16 cap, TwMsg msg, ref TW_FIX32 value) { return GetCapabilityOneValue(cap, msg, ref value); }
        internal bool getCapability(UInt16 cap, TwMsg msg, ref Int32 value) { return GetCapabilityOneValue(cap, msg, ref value); }
        internal bool GetCapability(UInt16 cap, TwMsg msg, ref Int32 value) { return GetCapabilityOneValue(cap, msg, ref value); }
        internal bool CapGet(UInt16 cap, TwMsg msg, ref Int32 value) { return GetCapabilityOneValue(cap, msg, ref value); }
        internal bool CapGet(UInt16 cap, TwMsg msg, ref TW_FIX32 value) { return GetCapabilityOneValue(cap, msg, ref value); }
        internal bool CapGet(UInt16 cap, TwOn type, TwMsg msg, TW_CAPABILITY item) { return GetCapability(cap, type, msg, item); }

        /// <summary>
        /// Returns the values read, while the container type, current and default come back through
        /// ref. The next overload sends the first count entries of values as one array capability.
        /// </summary>
        internal Int32[] Invoke(UInt16 cap, ref UInt16 conType, ref UInt32 current, ref UInt32 def) { return GetCapability(cap, ref conType, ref current, ref def); }
        internal bool Invoke(UInt16 cap, TwTy type, Int32[] values, Int32 count) { return SetCapabilityArray(cap, type, values, count); }

        /// <summary>
        /// Three names reach the same frame call with left, top, right and bottom. mapUnit passes
        /// through unchanged; Scan hands over its has-area flag or whether a rectangle is
        /// non-empty.
        /// </summary>
        internal bool Invoke(float left, float top, float right, float bottom, bool mapUnit) { return SetImageLayout(left, top, right, bottom, mapUnit); }
        internal bool setImageLayout(float left, float top, float right, float bottom, bool mapUnit) { return SetImageLayout(left, top, right, bottom, mapUnit); }
        internal bool SetPaperSize(float left, float top, float right, float bottom, bool mapUnit) { return SetImageLayout(left, top, right, bottom, mapUnit); }
        internal TwRC getImageLayout(ref TW_FRAME frame) { return GetImageLayout(ref frame); }

        /// <summary>
        /// These forward to GlobalLock, GlobalUnlock and GlobalFree. GetHandle returns the locked
        /// pointer, not a new handle. As with the kernel32 calls of the same names, the pointer is
        /// valid only until the unlock, and a handle is unlocked before it is freed.
        /// </summary>
        internal IntPtr GetHandle(IntPtr handle) { return GlobalLock(handle); }
        internal void UnlockContainer(IntPtr handle) { GlobalUnlock(handle); }
        internal void DelContainer(IntPtr handle) { GlobalFree(handle); }
    }
}
