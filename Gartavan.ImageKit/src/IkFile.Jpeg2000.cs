/*
 * Reads and writes JPEG 2000 through OpenJPEG. Decoding runs the bytes through the OpenJPEG
 * decoder, converts the result to a BMP and loads that with GDI+. Encoding flattens the GDI+ image
 * onto white, splits it into three 8-bit R, G and B planes and hands them to the encoder with the
 * JPEG2000* options. A failed decode returns null; a failed encode sets ErrorStatus and throws.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using OpenJpeg;
using OpenJpeg.Internal;

namespace Gartavan.ImageKit
{
    /// <summary>
    /// JPEG 2000 through the managed OpenJPEG port of PdfPig.Filters.Jpx.OpenJpeg: JP2 files and
    /// raw codestreams are read, JP2 files written with the JPEG2000* options.
    /// </summary>
    public partial class IkFile
    {
        private static Image DecodeJpeg2000(byte[] data)
        {
            // A raw codestream starts with the 0xFF byte of its SOC marker; any other first byte
            // is taken as a JP2 file.
            CompressionInfo ci = new CompressionInfo(true, data[0] == 0xFF ? CodecFormat.Jpeg2K : CodecFormat.Jpeg2P);
            JPXImage jpx;
            // Each step runs only when the previous one succeeded, and the first false ends
            // decoding with null.
            if (!ci.SetupDecoder(ci.OpenCIO(new MemoryStream(data), true), new DecompressionParameters())
                || !ci.ReadHeader(out jpx) || !ci.Decode(jpx) || !ci.EndDecompress())
            {
                return null;
            }
            MemoryStream bmp = new MemoryStream();
            // The BMP bytes are copied into a fresh stream, which Image.FromStream then reads.
            return jpx.ConvertToBMP(bmp, ci) ? Image.FromStream(new MemoryStream(bmp.ToArray())) : null;
        }

        /// <summary>
        /// RGB JP2. JPEG2000Reversible: the reversible 5/3 wavelet; JPEG2000Size: compression ratio of
        /// the one quality layer (0: lossless); tile, precinct and code-block sizes and resolution
        /// levels when set above 0; Comment into the codestream.
        /// </summary>
        private void WriteJpeg2000(Stream s, Image img)
        {
            int w = img.Width, h = img.Height;
            int[][] planes = { new int[w * h], new int[w * h], new int[w * h] };
            using (Bitmap bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // Clearing to white before drawing flattens any transparency onto white, since
                    // the 24-bit bitmap has no alpha.
                    g.Clear(Color.White);
                    g.DrawImage(img, 0, 0, w, h);
                }
                BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, bmp.PixelFormat);
                byte[] row = new byte[w * 3];
                for (int y = 0; y < h; y++)
                {
                    // Rows are copied one at a time at Stride, because the locked rows can be
                    // padded past w * 3 bytes.
                    Marshal.Copy(bd.Scan0 + y * bd.Stride, row, 0, row.Length);
                    for (int x = 0; x < w; x++)
                    {
                        // GDI+ stores each pixel as B, G, R, so byte x * 3 + 2 - c picks R for
                        // plane 0, G for plane 1 and B for plane 2.
                        for (int c = 0; c < 3; c++) planes[c][y * w + x] = row[x * 3 + 2 - c];
                    }
                }
                bmp.UnlockBits(bd);
            }
            ImageComp[] comps = new ImageComp[3];
            for (int c = 0; c < 3; c++) comps[c] = new ImageComp(8, 8, false, 1, 1, w, h, planes[c]);
            JPXImage jpx = new JPXImage(0, w, 0, h, comps, COLOR_SPACE.sRGB);

            CompressionParameters cp = new CompressionParameters();
            int levels = 1;
            while (levels < 6 && (Math.Min(w, h) >> levels) > 0) levels++;
            cp.NumberOfResolutions = JPEG2000NumResLevel > 0 ? JPEG2000NumResLevel : levels;
            cp.Irreversible = !JPEG2000Reversible;
            cp.MultipleComponentTransform = true;
            cp.NumberOfLayers = 1;
            // Negative sizes are clamped to 0, which the summary gives as lossless.
            cp.Rates[0] = (float)Math.Max(0, JPEG2000Size);
            cp.DistroAlloc = true;
            // Tile, precinct and code-block sizes are set only when both of their sides are above
            // 0; otherwise the CompressionParameters values stay as constructed.
            if (JPEG2000TileWidth > 0 && JPEG2000TileHeight > 0) cp.TileSize = new TileSize(JPEG2000TileWidth, JPEG2000TileHeight);
            if (JPEG2000PrecinctWidth > 0 && JPEG2000PrecinctHeight > 0) cp.PrecinctSizes = new[] { new PrecinctSize(JPEG2000PrecinctWidth, JPEG2000PrecinctHeight) };
            if (JPEG2000CodeBlockWidth > 0 && JPEG2000CodeBlockHeight > 0) cp.CodeblockSize = new CodeblockSize(JPEG2000CodeBlockWidth, JPEG2000CodeBlockHeight);
            if (!string.IsNullOrEmpty(Comment)) cp.Comment = Comment;

            CompressionInfo ci = new CompressionInfo(false, CodecFormat.Jpeg2P);
            // This uses the same short-circuit chain as decoding: any failed step reports
            // InvalidValue and throws instead of returning.
            if (!ci.SetupEncoder(cp, jpx) || !ci.StartCompress(ci.OpenCIO(s, false)) || !ci.Encode() || !ci.EndCompress())
            {
                ErrorStatus = Error.InvalidValue;
                throw new InvalidOperationException();
            }
        }
    }
}
