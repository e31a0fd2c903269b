/*
 * Raster and vector image formats. InvalidImage is zero, so a KindOfImage that was never set reads
 * as invalid.
 */
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    //===========================================================================
	//
	//	KindOfImage 列挙型
	//
	//===========================================================================
	public enum KindOfImage
    {
        InvalidImage,
		RasterImage,
        VectorWMF,
        VectorEMF,
        VectorDXF,
        VectorSVG,
        VectorSXFP21,
        VectorSXFSFC,
    }
}
