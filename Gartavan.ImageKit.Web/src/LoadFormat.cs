namespace Gartavan.ImageKit.Web
{
    /// <summary>
    /// Specifies the options for loading the image into the viewer.
    /// </summary>
    public enum LoadFormat
    {
        /// <summary>
        /// This value does not allow the loading of an image.
        /// </summary>
        Load,
        /// <summary>
        /// Reads an uncompressed Microsoft Windows bitmap.
        /// </summary>
        LoadBMP,
        /// <summary>
        /// Reads a Joint Photographics Expert Group (JPEG) file interchange format.
        /// </summary>
        LoadJPEG,
        /// <summary>
        /// Reads a Graph Interchange Format (GIF) bitmap.
        /// </summary>
        LoadGIF,
        /// <summary>
        /// Reads a Tag Image File (TIFF) bitmap.
        /// </summary>
        LoadTIFF,
        /// <summary>
        /// Reads a Portable Network Graphics (PNG) bitmap.
        /// </summary>
        LoadPNG,
        /// <summary>
        /// Reads a Flash Pix (FPX) bitmap.
        /// </summary>
        LoadFPX,
        /// <summary>
        /// Reads a ZSoft Corp. PC Paintbrush Exchange (PCX) bitmap.
        /// </summary>
        LoadPCX,
        /// <summary>
        /// Reads an Microsoft Windows Meta File (WMF) bitmap.
        /// </summary>
        LoadWMF,
        /// <summary>
        /// Reads an Microsoft Windows Extended Meta File (EMF) bitmap.
        /// </summary>
        LoadEMF,
        /// <summary>
        /// Reads an AutoCAD (DXF) bitmap.
        /// </summary>
        LoadDXF,
        /// <summary>
        /// Reads an SVG bitmap.
        /// </summary>
        LoadSVG,
        /// <summary>
        /// Reads a Joint Photograph Expert Group 2000 (JPEG 2000) format bitmap.
        /// </summary>
        LoadJPEG2000,
        /// <summary>
        /// Reads a stuffed data format bitmap. SXFP2.1. Bit Interleaved.
        /// </summary>
        LoadSXFP21,
        /// <summary>
        /// Reads an SFC (.SFC) stuffed format bitmap. SXFSFC1.0. Can contain JPEG, T4,
        /// T6 or uncompressed image types.
        /// </summary>
        LoadSXFSFC
    }
}
