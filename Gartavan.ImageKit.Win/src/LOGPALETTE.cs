using System.Runtime.InteropServices;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	LOGPALETTE 構造体
	//
	//===========================================================================
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct LOGPALETTE
    {
        /// <summary>
        /// 16-bit, as the WORD fields of the native palette header, so the entries start at byte 4.
        /// </summary>
        internal ushort palVersion;
        internal ushort palNumEntries;
        /// <summary>
        /// Always marshals 256 entries whatever palNumEntries says; the managed array must be
        /// exactly that long.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        internal PALETTEENTRY[] palPalEntry;
    }
}
