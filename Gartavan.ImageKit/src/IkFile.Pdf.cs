/*
 * Renders one PDF page with PDFium through Docnet.Core into a 32-bit ARGB bitmap. That bitmap is
 * drawn through DrawVector, and the result is returned at 96 dpi. FileMaxPage is set from the
 * document's page count before the requested page is checked.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Docnet.Core;
using Docnet.Core.Models;

namespace Gartavan.ImageKit
{
    /// <summary>
    /// PDF pages through Docnet.Core (PDFium): page LoadPage drawn at 96 dpi, or fitted to
    /// VectorWidth x VectorHeight when both are set, on the background colour.
    /// </summary>
    public partial class IkFile
    {
        private Image DecodePdf(byte[] data, int page)
        {
            // The smaller of the two sizes goes first and the larger second, so 800 x 600 and 600
            // x 800 both pass (600, 800). Without both sizes, the 96/72 scale turns 72-per-inch
            // PDF points into 96-dpi pixels.
            PageDimensions size = VectorWidth > 0 && VectorHeight > 0
                ? new PageDimensions(System.Math.Min(VectorWidth, VectorHeight), System.Math.Max(VectorWidth, VectorHeight))
                : new PageDimensions(96.0 / 72.0);
            using (var doc = DocLib.Instance.GetDocReader(data, size))
            {
                FileMaxPage = doc.GetPageCount();
                // An out-of-range page sets InvalidValue and returns null, but FileMaxPage stays
                // set to the real count.
                if (page < 0 || page >= FileMaxPage)
                {
                    ErrorStatus = Error.InvalidValue;
                    return null;
                }
                using (var reader = doc.GetPageReader(page))
                {
                    int w = reader.GetPageWidth(), h = reader.GetPageHeight();
                    using (Bitmap bgra = new Bitmap(w, h, PixelFormat.Format32bppArgb))
                    {
                        BitmapData bd = bgra.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, bgra.PixelFormat);
                        // GetImage returns w * 4 bytes per row in B, G, R, A order, the same
                        // layout as Format32bppArgb, so rows are copied straight in at the
                        // bitmap's Stride.
                        byte[] raw = reader.GetImage();
                        for (int y = 0; y < h; y++)
                        {
                            Marshal.Copy(raw, y * w * 4, bd.Scan0 + y * bd.Stride, w * 4);
                        }
                        bgra.UnlockBits(bd);
                        Image img = DrawVector(new SizeF(w, h), g => g.DrawImage(bgra, 0, 0, w, h));
                        ((Bitmap)img).SetResolution(96, 96);
                        return img;
                    }
                }
            }
        }
    }
}
