/*
 * Writes the two outputs that go through ImageSharp instead of GDI+. Each GDI+ image or frame is
 * first encoded to PNG bytes, then loaded as an ImageSharp Rgba32 image and saved with the GIF or
 * PNG encoder. The animated GIF path walks the frames by changing the active frame of the caller's
 * image, and it sets that image back to frame 0 afterwards.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;
using IS = SixLabors.ImageSharp;

namespace Gartavan.ImageKit
{
    /// <summary>
    /// What GDI+ cannot write, through ImageSharp: animated GIF and interlaced (Adam7) PNG.
    /// </summary>
    public partial class IkFile
    {
        /// <summary>libgdiplus lists the frames of a GIF under Time when it loops, else under Page.</summary>
        private static FrameDimension Frames(Image img)
        {
            // Takes the first listed dimension, so the same call works for looping (Time) and
            // non-looping (Page) GIFs.
            return new FrameDimension(img.FrameDimensionsList[0]);
        }

        private static int FrameCount(Image img)
        {
            // An image with no frame dimensions counts as one frame.
            return img.FrameDimensionsList.Length == 0 ? 1 : img.GetFrameCount(Frames(img));
        }

        private static byte[] PngBytes(Image img)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // PNG is lossless and keeps alpha, so these bytes carry the pixels into ImageSharp
                // unchanged.
                img.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>Every frame of img, looping, each shown GifAnimationDelay hundredths of a second.</summary>
        private void WriteAnimatedGif(Stream s, Image img)
        {
            IS.Image<Rgba32> gif = null;
            try
            {
                for (int i = 0; i < FrameCount(img); i++)
                {
                    img.SelectActiveFrame(Frames(img), i);
                    using (Image frame = Prepare(img, SaveFileType.GIF))
                    using (IS.Image<Rgba32> one = IS.Image.Load<Rgba32>(PngBytes(frame)))
                    {
                        // The first frame is cloned to become the root frame of gif, because one
                        // is disposed at the end of the using block; later frames are appended
                        // after it.
                        IS.ImageFrame<Rgba32> added = gif == null ? (gif = one.Clone()).Frames.RootFrame : gif.Frames.AddFrame(one.Frames.RootFrame);
                        IS.MetadataExtensions.GetGifMetadata(added.Metadata).FrameDelay = GifAnimationDelay;
                    }
                }
                // A repeat count of 0 makes the animation loop forever.
                IS.MetadataExtensions.GetGifMetadata(gif.Metadata).RepeatCount = 0;
                gif.Save(s, new GifEncoder());
            }
            finally
            {
                // Sets the caller's image back to its first frame even when encoding throws.
                img.SelectActiveFrame(Frames(img), 0);
                gif?.Dispose();
            }
        }

        private static void WriteInterlacedPng(Stream s, Image img)
        {
            using (IS.Image<Rgba32> png = IS.Image.Load<Rgba32>(PngBytes(img)))
            {
                // Adam7 stores the pixels in seven passes, so a viewer can show a coarse image
                // before all rows arrive.
                png.Save(s, new PngEncoder { InterlaceMethod = PngInterlaceMode.Adam7 });
            }
        }
    }
}
