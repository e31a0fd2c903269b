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
        /// Declared as int, not the 16-bit WORD of the native layout, so this does not match the
        /// native palette header byte for byte.
        /// </summary>
        internal int palVersion;
        internal int palNumEntries;
        /// <summary>
        /// Always marshals 256 entries whatever palNumEntries says; the managed array must be
        /// exactly that long.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        internal PALETTEENTRY[] palPalEntry;
    }
}
