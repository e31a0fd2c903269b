namespace Gartavan.ImageKit
{
    /// <summary>
    /// How IkFile loads. The format itself is always taken from the data, so the web handler can
    /// pass RawData for a file load too.
    /// </summary>
    public enum LoadFileType
    {
        NOT_DIALOG = 0,
        RawData = 1,
    }

    /// <summary>
    /// Format IkFile writes. NOT_DIALOG takes it from the extension of FileName (for raw data:
    /// FileExtension first, then FileName).
    /// </summary>
    public enum SaveFileType
    {
        NOT_DIALOG = 0,
        BMP = 1,
        JPEG = 2,
        GIF = 3,
        TIFF = 4,
        PNG = 5,
        JPEG2000 = 6,
    }

    /// <summary>
    /// Kind of file found by IkFile's probing (IkFile.FileType). chiGIF and chiAPNG are the files
    /// that can animate.
    /// </summary>
    public enum TypeOfFile
    {
        Unknown = 0,
        BMP = 1,
        JPEG = 2,
        chiGIF = 3,
        TIFF = 4,
        PNG = 5,
        chiAPNG = 6,
        ICO = 7,
        WMF = 8,
        EMF = 9,
        PDF = 10,
        PCX = 11,
        JPEG2000 = 12,
        FPX = 13,
        SVG = 14,
        DXF = 15,
        SXF = 16,
    }

    /// <summary>
    /// Chroma subsampling of saved JPEG files (horizontal x vertical factor of the luma plane).
    /// </summary>
    public enum JpegSubsamplingKind
    {
        YCbCr411 = 0,   // 2x2
        YCbCr422 = 1,   // 2x1
        YCbCr444 = 2,   // 1x1
    }

    /// <summary>
    /// Colour space of saved colour TIFF pages.
    /// </summary>
    public enum TiffColorSpaceKind
    {
        RGB = 0,
        CMYK = 1,
    }
}
