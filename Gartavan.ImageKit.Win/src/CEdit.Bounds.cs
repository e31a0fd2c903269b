/*
 * Computes axis-aligned bounding boxes for edit objects and point sets, rotates the outlines of
 * the objects listed in ur about a shared center, turns bitmaps into 1-bit images and exposes a
 * set of pass-through text-dialog flags. Most bounds helpers write their result into the fields ug
 * and uh (smallest and largest X) and ui and uj (smallest and largest Y), while the ref overloads
 * write into the caller's variables instead. Rotation runs in stages that share state:
 * PrepareRotation fills aco with each listed object's current outline, the AddRotated methods
 * rotate by acm around acn, append to tz and acp and widen ug..uj, and ApplyRotation reads acp to
 * commit angles through RotateBounds. CanEdit gates editing by setting tp.ou and returning false
 * when the image is not ready.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Gartavan.ImageKit;

namespace Gartavan.ImageKit.Win
{
    public partial class CEdit : IDisposable
    {
        //\brief 각각의 개체에 대한 픽셀 영역을 구함
        //\param int index	개체의 인덱스
        //\return 전역변수 ug, uh, ui, uj
        private void GetObjectBounds(int index)
        {
            // Only a negative index is rejected here; on a negative index or an object with no
            // draw points the method returns early, and ug, uh, ui and uj keep whatever values
            // they held before the call.
            if (index < 0 || tx[index].DrawPoints.Length < 1)
            {
                return;
            }
            // Seeding all four extremes from the first point, rather than from zero, keeps the box
            // correct when every coordinate is negative or far from the origin; the loop then
            // starts at the second point.
            ug = tx[index].DrawPoints[0].X;
            uh = tx[index].DrawPoints[0].X;
            ui = tx[index].DrawPoints[0].Y;
            uj = tx[index].DrawPoints[0].Y;
            // Each coordinate is tested against the minimum and the maximum independently, so the
            // points (5,2), (1,9) and (3,4) give ug=1, uh=5, ui=2 and uj=9.
            for (int i = 1; i < tx[index].DrawPoints.Length; i++)
            {
                if (ug > tx[index].DrawPoints[i].X)
                {
                    ug = tx[index].DrawPoints[i].X;
                }
                if (uh < tx[index].DrawPoints[i].X)
                {
                    uh = tx[index].DrawPoints[i].X;
                }
                if (ui > tx[index].DrawPoints[i].Y)
                {
                    ui = tx[index].DrawPoints[i].Y;
                }
                if (uj < tx[index].DrawPoints[i].Y)
                {
                    uj = tx[index].DrawPoints[i].Y;
                }
            }
        }

        //\brief 선택된 개체의 픽셀 영역을 구함
        //\return 전역변수 ug, uh, ui, uj
        private void GetBounds(List<EDIT_OBJECT> objects, bool includePenWidth)
        {
            // An empty list yields the degenerate box 0,0,0,0. Otherwise the box is the union of
            // every object's draw points, each point widened on all four sides by its own object's
            // margin.
            if (objects.Count == 0)
            {
                ug = 0;
                uh = 0;
                ui = 0;
                uj = 0;
                return;
            }
            // margin is recomputed per object only when includePenWidth is true; when it is false
            // it stays 0 for every object and the result is the bare point extent.
            int margin = 0;
            for (int i = 0; i < objects.Count; i++)
            {
                if (includePenWidth)
                {
                    // Images get no margin, bordered Text and Stamp objects get the full pen
                    // width, and every other kind, including unbordered Text and Stamp, gets half
                    // the pen width.
                    if (objects[i].Kind == KindOfEdit.Image)
                    {
                        margin = 0;
                    }
                    else if ((objects[i].Kind == KindOfEdit.Text || objects[i].Kind == KindOfEdit.Stamp) && objects[i].Border)
                    {
                        margin = objects[i].PenWidth;
                    }
                    else
                    {
                        // Convert.ToInt32 rounds halves to the even integer: PenWidth 3 gives 1.5
                        // and a margin of 2, PenWidth 5 gives 2.5 and a margin of 2, PenWidth 7
                        // gives 3.5 and a margin of 4.
                        margin = Convert.ToInt32(objects[i].PenWidth / 2d);
                    }
                }
                for (int j = 0; j < objects[i].DrawPoints.Length; j++)
                {
                    // The first point of the first object seeds all four fields already shifted by
                    // its margin; every later point, including later points of that object, only
                    // widens them. If objects[0] has no draw points this seed never runs and the
                    // comparisons start from the fields' earlier values.
                    if (i == 0 && j == 0)
                    {
                        ug = objects[0].DrawPoints[0].X - margin;
                        uh = objects[0].DrawPoints[0].X + margin;
                        ui = objects[0].DrawPoints[0].Y - margin;
                        uj = objects[0].DrawPoints[0].Y + margin;
                    }
                    else
                    {
                        // Example: a point at (10,10) with margin 2 contributes the range 8..12 in
                        // X and 8..12 in Y.
                        if (ug > objects[i].DrawPoints[j].X - margin)
                        {
                            ug = objects[i].DrawPoints[j].X - margin;
                        }
                        if (uh < objects[i].DrawPoints[j].X + margin)
                        {
                            uh = objects[i].DrawPoints[j].X + margin;
                        }
                        if (ui > objects[i].DrawPoints[j].Y - margin)
                        {
                            ui = objects[i].DrawPoints[j].Y - margin;
                        }
                        if (uj < objects[i].DrawPoints[j].Y + margin)
                        {
                            uj = objects[i].DrawPoints[j].Y + margin;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same minimum and maximum scan as GetObjectBounds but over a raw array; unlike it, an
        /// empty array resets the four fields to 0 instead of leaving them as they were.
        /// </summary>
        private void GetBounds(Point[] points)
        {
            int count = points.Length;
            if (count == 0)
            {
                ug = 0;
                uh = 0;
                ui = 0;
                uj = 0;
                return;
            }
            ug = points[0].X;
            uh = points[0].X;
            ui = points[0].Y;
            uj = points[0].Y;
            for (int i = 1; i < count; i++)
            {
                if (ug > points[i].X)
                {
                    ug = points[i].X;
                }
                if (uh < points[i].X)
                {
                    uh = points[i].X;
                }
                if (ui > points[i].Y)
                {
                    ui = points[i].Y;
                }
                if (uj < points[i].Y)
                {
                    uj = points[i].Y;
                }
            }
        }

        /// <summary>
        /// Gathers every point of every inner list into ug..uj. The seed reads pointLists[0][0], so
        /// the first inner list must hold at least one point; an empty outer list gives 0,0,0,0.
        /// The loops start again at the first point, so the seed is compared with itself, which
        /// changes nothing, and empty inner lists after the first are simply passed over.
        /// </summary>
        private void GetBounds(List<List<Point>> pointLists)
        {
            int count = pointLists.Count;
            if (count == 0)
            {
                ug = 0;
                uh = 0;
                ui = 0;
                uj = 0;
                return;
            }
            ug = pointLists[0][0].X;
            uh = pointLists[0][0].X;
            ui = pointLists[0][0].Y;
            uj = pointLists[0][0].Y;
            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j < pointLists[i].Count; j++)
                {
                    if (ug > pointLists[i][j].X)
                    {
                        ug = pointLists[i][j].X;
                    }
                    if (uh < pointLists[i][j].X)
                    {
                        uh = pointLists[i][j].X;
                    }
                    if (ui > pointLists[i][j].Y)
                    {
                        ui = pointLists[i][j].Y;
                    }
                    if (uj < pointLists[i][j].Y)
                    {
                        uj = pointLists[i][j].Y;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the extent into the caller's variables and leaves ug..uj untouched, so it can run
        /// while those fields hold another box; an empty array sets all four outputs to 0.
        /// </summary>
        private void GetBounds(Point[] points, ref int minX, ref int maxX, ref int minY, ref int maxY)
        {
            int count = points.Length;
            if (count == 0)
            {
                minX = 0;
                maxX = 0;
                minY = 0;
                maxY = 0;
                return;
            }
            minX = points[0].X;
            maxX = points[0].X;
            minY = points[0].Y;
            maxY = points[0].Y;
            for (int i = 1; i < count; i++)
            {
                if (minX > points[i].X)
                {
                    minX = points[i].X;
                }
                if (maxX < points[i].X)
                {
                    maxX = points[i].X;
                }
                if (minY > points[i].Y)
                {
                    minY = points[i].Y;
                }
                if (maxY < points[i].Y)
                {
                    maxY = points[i].Y;
                }
            }
        }

        /// <summary>
        /// List form of the array overload that writes ug..uj, with the same zero box for an empty
        /// list.
        /// </summary>
        private void GetBounds(List<Point> points)
        {
            int count = points.Count;
            if (count == 0)
            {
                ug = 0;
                uh = 0;
                ui = 0;
                uj = 0;
                return;
            }
            ug = points[0].X;
            uh = points[0].X;
            ui = points[0].Y;
            uj = points[0].Y;
            for (int i = 1; i < count; i++)
            {
                if (ug > points[i].X)
                {
                    ug = points[i].X;
                }
                if (uh < points[i].X)
                {
                    uh = points[i].X;
                }
                if (ui > points[i].Y)
                {
                    ui = points[i].Y;
                }
                if (uj < points[i].Y)
                {
                    uj = points[i].Y;
                }
            }
        }

        /// <summary>
        /// List form of the ref array overload: the caller's variables receive the extent, and an
        /// empty list sets them all to 0.
        /// </summary>
        private void GetBounds(List<Point> points, ref int minX, ref int maxX, ref int minY, ref int maxY)
        {
            int count = points.Count;
            if (count == 0)
            {
                minX = 0;
                maxX = 0;
                minY = 0;
                maxY = 0;
                return;
            }
            minX = points[0].X;
            maxX = points[0].X;
            minY = points[0].Y;
            maxY = points[0].Y;
            for (int i = 1; i < count; i++)
            {
                if (minX > points[i].X)
                {
                    minX = points[i].X;
                }
                if (maxX < points[i].X)
                {
                    maxX = points[i].X;
                }
                if (minY > points[i].Y)
                {
                    minY = points[i].Y;
                }
                if (maxY < points[i].Y)
                {
                    maxY = points[i].Y;
                }
            }
        }

        /// <summary>
        /// Float version for PointF lists; fractional parts are kept with no rounding, so (1.5,2)
        /// and (3.25,-1) give minX 1.5, maxX 3.25, minY -1 and maxY 2.
        /// </summary>
        private void GetBounds(List<PointF> points, ref float minX, ref float maxX, ref float minY, ref float maxY)
        {
            int count = points.Count;
            if (count == 0)
            {
                minX = 0f;
                maxX = 0f;
                minY = 0f;
                maxY = 0f;
                return;
            }
            minX = points[0].X;
            maxX = points[0].X;
            minY = points[0].Y;
            maxY = points[0].Y;
            for (int i = 1; i < count; i++)
            {
                if (minX > points[i].X)
                {
                    minX = points[i].X;
                }
                if (maxX < points[i].X)
                {
                    maxX = points[i].X;
                }
                if (minY > points[i].Y)
                {
                    minY = points[i].Y;
                }
                if (maxY < points[i].Y)
                {
                    maxY = points[i].Y;
                }
            }
        }

        //\brief 개체가 선, 다선, 다각형, 펜 인지 확인
        //\return bool
        internal bool IsLineKind(KindOfEdit kind)
        {
            // The rotation code uses this test to rotate every draw point of these kinds rather
            // than treating the first two points as opposite corners of a rectangle.
            return kind == KindOfEdit.Line || kind == KindOfEdit.Polyline || kind == KindOfEdit.Polygon || kind == KindOfEdit.Pen;
        }

        //\brief 개체가 다선, 다각형, 펜 인지 확인
        //\return bool
        internal bool IsMultiPointKind(KindOfEdit kind)
        {
            // Differs from IsLineKind only by leaving out Line.
            return kind == KindOfEdit.Polyline || kind == KindOfEdit.Polygon || kind == KindOfEdit.Pen;
        }

        //\brief Invert color
        //\param Color color   변경할 색
        //\return Invert color
        /*  색을 반전 시켜서 리턴*/
        private Color InvertColor(Color color)
        {
            // ToArgb packs the channels as 0xAARRGGBB, so shifting by 24, 16, 8 and 0 and
            // truncating to byte extracts alpha, red, green and blue in turn.
            byte alpha = (byte)(color.ToArgb() >> 24);
            byte red = (byte)(color.ToArgb() >> 16);
            byte green = (byte)(color.ToArgb() >> 8);
            byte blue = (byte)color.ToArgb();
            // Alpha is kept and each color channel is mirrored around 255, so (255, 10, 200, 0)
            // becomes (255, 245, 55, 255); applying it twice gives back the original channel
            // values.
            return Color.FromArgb((int)alpha, (int)(255 - red), (int)(255 - green), (int)(255 - blue));
        }

        private bool CanEdit()
        {
            // tp.ou is reset to Normal before any check, so a successful call clears an error code
            // left by an earlier call.
            tp.ou = Error.Normal;
            // The open-state test runs before the vz test, so when both conditions fail the
            // reported error is Not_open_yet.
            if (tp.ImageState != 1)
            {
                tp.ou = Error.Not_open_yet;
                return false;
            }
            if (vz)
            {
                tp.ou = Error.In_use_with_the_backup;
                return false;
            }
            // vx is set only on the success path; both failing paths return before reaching it.
            vx = true;
            Image image = (Image)tp.Image.Clone();
            image.Dispose();
            return true;
        }

        internal void Reserved(int x, int y)
        {
        }

        /// <summary>
        /// Thresholds a bitmap into a new 1-bit indexed bitmap of the same size and resolution. A
        /// pixel whose first three bytes (blue, green and red in 32bpp ARGB memory order) sum to
        /// more than 500 sets its bit; every other pixel leaves it 0. Bits are packed most
        /// significant first, eight pixels per byte, row by row, with each bitmap stepped by its
        /// own stride.
        /// </summary>
        private Bitmap ConvertToMonochrome(Bitmap source)
        {
            int sourceStride;
            byte[] sourceBytes = GetArgbBytes(source, out sourceStride);
            Bitmap result = new Bitmap(source.Width, source.Height, PixelFormat.Format1bppIndexed);
            result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            // GDI+ rounds the locked stride up to a multiple of 4 bytes; bits is sized stride
            // times height and copied back in one block, so the padding bytes stay 0.
            BitmapData data = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            int length = data.Stride * data.Height;
            byte[] bits = new byte[length];
            int sourceIndex = 0;
            int bitIndex = 0;
            byte current = 0;
            int mask = 128;
            int height = result.Height;
            int width = result.Width;
            // Three 8-bit channels sum to 0..765, so the test needs an average above about 166.7:
            // (170,170,170) sums to 510 and sets the bit, while (160,170,170) sums to exactly 500
            // and does not.
            int threshold = 500;
            for (int row = 0; row < height; row++)
            {
                // Both indexes restart at each row's stride offset, so padding in either buffer is
                // skipped, and current and mask reset so no bits carry over into the next row.
                sourceIndex = row * sourceStride;
                bitIndex = row * data.Stride;
                current = 0;
                mask = 128;
                for (int col = 0; col < width; col++)
                {
                    // Offsets 0 to 2 of each 4-byte source pixel are summed; offset 3, alpha, is
                    // ignored, so a fully transparent white pixel still counts as bright.
                    if (sourceBytes[sourceIndex] + sourceBytes[sourceIndex + 1] + sourceBytes[sourceIndex + 2] > threshold)
                    {
                        current += (byte)mask;
                    }
                    // After the eighth pixel of a byte (mask 1) the byte is stored and the mask
                    // starts again at 128 for the next byte.
                    if (mask == 1)
                    {
                        bits[bitIndex] = current;
                        bitIndex++;
                        current = 0;
                        mask = 128;
                    }
                    else
                    {
                        mask >>= 1;
                    }
                    sourceIndex += 4;
                }
                // A row whose width is not a multiple of 8 leaves a partial byte: width 10 stores
                // one full byte in the loop and then this byte holding pixels 9 and 10 in its two
                // top bits.
                if (mask != 128)
                {
                    bits[bitIndex] = current;
                }
            }
            Marshal.Copy(bits, 0, data.Scan0, length);
            result.UnlockBits(data);
            return result;
        }

        /// <summary>
        /// Returns a copy of the bitmap's pixels as 32bpp ARGB bytes together with the row stride.
        /// A source already in that format is read directly; any other format is first drawn onto a
        /// temporary 32bpp bitmap of the same size and resolution.
        /// </summary>
        private byte[] GetArgbBytes(Bitmap source, out int stride)
        {
            Bitmap argb = null;
            try
            {
                if (source.PixelFormat != PixelFormat.Format32bppArgb)
                {
                    argb = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
                    // Giving the temporary bitmap the source's resolution keeps DrawImageUnscaled
                    // from resizing the image, since GDI+ sizes the drawn image from its
                    // resolution; the copy then maps one pixel to one pixel.
                    argb.SetResolution(source.HorizontalResolution, source.VerticalResolution);
                    using (Graphics graphics = Graphics.FromImage(argb))
                    {
                        graphics.DrawImageUnscaled(source, 0, 0);
                    }
                }
                else
                {
                    argb = source;
                }
                BitmapData data = argb.LockBits(new Rectangle(0, 0, argb.Width, argb.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                int length = data.Stride * data.Height;
                byte[] bytes = new byte[length];
                Marshal.Copy(data.Scan0, bytes, 0, length);
                argb.UnlockBits(data);
                // Callers step through rows by this stride, as ConvertToMonochrome does, rather
                // than by width times 4.
                stride = data.Stride;
                return bytes;
            }
            finally
            {
                // Only the temporary conversion bitmap is disposed; when argb is the caller's own
                // source it is left alone, and the casts to object make this a plain reference
                // comparison.
                if ((object)argb != (object)source)
                {
                    argb.Dispose();
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison of MimeType against each installed GDI+ encoder, such
        /// as "image/png"; the first match is returned, or null when none matches.
        /// </summary>
        private ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < encoders.Length; i++)
            {
                if (encoders[i].MimeType == mimeType)
                {
                    return encoders[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Always reports false, and assignments are ignored.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool EnableTextDialog
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// This and the following TextDialog Visible and Enabled properties each store into and
        /// read from one private field with no validation, and EditorBrowsableState.Never hides
        /// them from IntelliSense.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogFontNameVisible
        {
            get { return aam; }
            set { aam = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogFontNameEnabled
        {
            get { return aan; }
            set { aan = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogFontSizeVisible
        {
            get { return aao; }
            set { aao = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogFontSizeEnabled
        {
            get { return aap; }
            set { aap = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogForeColorVisible
        {
            get { return V; }
            set { V = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogForeColorEnabled
        {
            get { return w; }
            set { w = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogBackColorVisible
        {
            get { return W; }
            set { W = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogBackColorEnabled
        {
            get { return x; }
            set { x = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogBorderColorVisible
        {
            get { return X; }
            set { X = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogBorderColorEnabled
        {
            get { return y; }
            set { y = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogBorderShapeVisible
        {
            get { return abk; }
            set { abk = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogBorderShapeEnabled
        {
            get { return abl; }
            set { abl = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogBorderWidthVisible
        {
            get { return zb; }
            set { zb = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogBorderWidthEnabled
        {
            get { return zc; }
            set { zc = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogBoldVisible
        {
            get { return aaq; }
            set { aaq = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogBoldEnabled
        {
            get { return aar; }
            set { aar = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogItalicVisible
        {
            get { return aas; }
            set { aas = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogItalicEnabled
        {
            get { return aat; }
            set { aat = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogStrikeoutVisible
        {
            get { return aau; }
            set { aau = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogStrikeoutEnabled
        {
            get { return aav; }
            set { aav = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogUnderlineVisible
        {
            get { return aaw; }
            set { aaw = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogUnderlineEnabled
        {
            get { return aax; }
            set { aax = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogBorderVisible
        {
            get { return abg; }
            set { abg = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogBorderEnabled
        {
            get { return abh; }
            set { abh = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogFillVisible
        {
            get { return zd; }
            set { zd = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogFillEnabled
        {
            get { return ze; }
            set { ze = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogWordWrapVisible
        {
            get { return aay; }
            set { aay = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogWordWrapEnabled
        {
            get { return aaz; }
            set { aaz = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogTextVisible
        {
            get { return abe; }
            set { abe = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogTextEnabled
        {
            get { return abf; }
            set { abf = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogTextAlignVisible
        {
            get { return abm; }
            set { abm = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogTextAlignEnabled
        {
            get { return abn; }
            set { abn = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogVerticalTextVisible
        {
            get { return aba; }
            set { aba = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogVerticalTextEnabled
        {
            get { return abb; }
            set { abb = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogRightToLeftVisible
        {
            get { return abc; }
            set { abc = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogRightToLeftEnabled
        {
            get { return abd; }
            set { abd = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogAngleVisible
        {
            get { return zf; }
            set { zf = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TextDialogAngleEnabled
        {
            get { return zg; }
            set { zg = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public double RatioPenWidthArrowSize
        {
            get { return yu; }
            set
            {
                // Zero and negative values are stored as 0.0, so -1.5 becomes 0.0; any positive
                // value is kept unchanged.
                if (value <= 0.0)
                {
                    yu = 0.0;
                    return;
                }
                yu = value;
            }
        }

        public bool HideMultiSelectedPoints
        {
            get { return act; }
            set { act = value; }
        }

        //\brief 회전하는 개체의 네 꼭지점 좌표를 구함
        private void AddRotatedObjectPoints(int index, int x, int y)
        {
            // ur[index] selects which object in tx is handled. Line kinds are passed to
            // AddRotatedLinePoints and the method returns at once.
            EDIT_OBJECT obj = tx[ur[index]];
            List<Point> list = new List<Point>();
            if (IsLineKind(obj.Kind))
            {
                AddRotatedLinePoints(index, x, y);
                return;
            }
            // For other kinds the first two draw points are copied into tz unrotated, while
            // RotateAreaPoints appends the rotated outline for the same position to acp using the
            // pending angle acm. DrawPoints must hold at least two entries here.
            list.Add(new Point(obj.DrawPoints[0].X, obj.DrawPoints[0].Y));
            list.Add(new Point(obj.DrawPoints[1].X, obj.DrawPoints[1].Y));
            tz.Add(list);
            RotateAreaPoints(index, x, y, acm);
        }

        //\brief 회전하는 개체의 네 꼭지점 좌표를 구함
        private void RotateAreaPoints(int index, int x, int y, double angle)
        {
            // Rotates the outline stored in aco[index] by angle degrees around acn and appends the
            // result to acp. It also widens ug..uj to take in each rotated point, so those fields
            // must already hold a seed box before the call.
            List<Point> list = new List<Point>();
            double distance = 0.0;
            double pointAngle = 90.0;
            float newX = 0f;
            float newY = 0f;
            PointF center = this.acn;
            // When aco is null or the outline at this index is empty, an empty list is still
            // appended to acp, so each call adds exactly one entry.
            if (aco != null && aco[index].Count > 0)
            {
                for (int i = 0; i < aco[index].Count; i++)
                {
                    // A point straight above or below the center has no defined tangent, so it
                    // gets angle 90 and its signed Y offset as distance.
                    if ((float)aco[index][i].X == center.X)
                    {
                        pointAngle = 90.0;
                        distance = (double)((float)aco[index][i].Y - center.Y);
                    }
                    else
                    {
                        // atan(dy/dx), turned into degrees by the 180/π factor, only covers
                        // -90..90, so the quadrant is recovered through the sign of distance = dx
                        // / cos(angle): cos is positive in that range, and a point left of center
                        // gets a negative distance that flips the rotated offset to the right
                        // side. Example: center (0,0), point (-10,0) gives angle 0 and distance
                        // -10; rotating by 90 gives (0,-10).
                        pointAngle = (double)((float)(Math.Atan((double)((float)(aco[index][i].Y - center.Y) / (float)(aco[index][i].X - center.X))) * 57.295779513082323));
                        distance = (aco[index][i].X - center.X * 1.0) / Math.Cos(pointAngle * 0.017453292519943295);
                    }
                    // Adding the rotation to the point's own angle and converting back with cos
                    // and sin around acn gives the new position; the π/180 factor turns degrees
                    // into radians.
                    float offsetX = (float)(Math.Cos((angle + pointAngle) * 0.017453292519943295) * distance);
                    float offsetY = (float)(Math.Sin((angle + pointAngle) * 0.017453292519943295) * distance);
                    newX = center.X + offsetX;
                    newY = center.Y + offsetY;
                    // Convert.ToInt32 rounds halves to even for both the stored point and the
                    // widened bounds, while the comparisons use the unrounded float.
                    list.Add(new Point(Convert.ToInt32(newX), Convert.ToInt32(newY)));
                    if ((float)this.ug > newX)
                    {
                        this.ug = Convert.ToInt32(newX);
                    }
                    if ((float)this.uh < newX)
                    {
                        this.uh = Convert.ToInt32(newX);
                    }
                    if ((float)this.ui > newY)
                    {
                        this.ui = Convert.ToInt32(newY);
                    }
                    if ((float)this.uj < newY)
                    {
                        this.uj = Convert.ToInt32(newY);
                    }
                }
            }
            this.acp.Add(list);
        }

        //\brief 회전하는 선 개체의 좌표를 구함
        private void AddRotatedLinePoints(int index, int x, int y)
        {
            // Rotates every draw point of a line-kind object by acm around acn, not just the first
            // two, and widens ug..uj the same way RotateAreaPoints does.
            EDIT_OBJECT obj = tx[ur[index]];
            List<Point> list = new List<Point>();
            double distance = 0.0;
            double pointAngle = 90.0;
            float newX = 0f;
            float newY = 0f;
            PointF center = this.acn;
            if (obj.DrawPoints.Length != 0)
            {
                for (int i = 0; i < obj.DrawPoints.Length; i++)
                {
                    // Same vertical special case as in RotateAreaPoints: the angle is fixed at 90
                    // and the distance is the signed Y offset.
                    if (obj.DrawPoints[i].X == center.X)
                    {
                        pointAngle = 90.0;
                        distance = (double)((float)obj.DrawPoints[i].Y - center.Y);
                    }
                    else
                    {
                        pointAngle = (double)((float)(Math.Atan((double)((float)(obj.DrawPoints[i].Y - center.Y) / (float)(obj.DrawPoints[i].X - center.X))) * 57.295779513082323));
                        distance = (obj.DrawPoints[i].X - center.X * 1.0) / Math.Cos(pointAngle * 0.017453292519943295);
                    }
                    float offsetX = (float)(Math.Cos((this.acm + pointAngle) * 0.017453292519943295) * distance);
                    float offsetY = (float)(Math.Sin((this.acm + pointAngle) * 0.017453292519943295) * distance);
                    newX = center.X + offsetX;
                    newY = center.Y + offsetY;
                    list.Add(new Point(Convert.ToInt32(newX), Convert.ToInt32(newY)));
                    if ((float)this.ug > newX)
                    {
                        this.ug = Convert.ToInt32(newX);
                    }
                    if ((float)this.uh < newX)
                    {
                        this.uh = Convert.ToInt32(newX);
                    }
                    if ((float)this.ui > newY)
                    {
                        this.ui = Convert.ToInt32(newY);
                    }
                    if ((float)this.uj < newY)
                    {
                        this.uj = Convert.ToInt32(newY);
                    }
                }
            }
            // The same list instance goes into both tz and acp, so a later change made through one
            // is seen through the other.
            this.tz.Add(list);
            this.acp.Add(list);
        }

        //\brief 선택된 개체의 회전각 처리
        internal void PrepareRotation()
        {
            // With ur empty nothing is allocated, and aco, acr and acs keep their earlier
            // contents.
            if (this.ur.Count == 0)
            {
                return;
            }
            // acr and acs get one slot per entry of ur, in the same order as the outlines added to
            // aco.
            this.acr = new int[this.ur.Count];
            this.acs = new int[this.ur.Count];
            EDIT_OBJECT obj = default(EDIT_OBJECT);
            List<Point> corners = null;
            List<Point> rotated = null;
            double distance = 0.0;
            double pointAngle = 90.0;
            float newX = 0f;
            float newY = 0f;
            this.aco = new List<List<Point>>();
            for (int i = 0; i < this.ur.Count; i++)
            {
                obj = this.tx[(int)this.ur[i]];
                if (this.IsLineKind(obj.Kind))
                {
                    rotated = new List<Point>();
                    for (int j = 0; j < obj.DrawPoints.Length; j++)
                    {
                        rotated.Add(new Point(obj.DrawPoints[j].X, obj.DrawPoints[j].Y));
                    }
                    // Line kinds keep their draw points as the outline, and acr and acs are set to
                    // 1 for them.
                    this.acr[i] = 1;
                    this.acs[i] = 1;
                }
                else
                {
                    // The two draw points are used as opposite corners, taken in the order
                    // (x0,y0), (x0,y1), (x1,y1), (x1,y0). For DrawPoints (10,20) and (30,60) this
                    // gives (10,20), (10,60), (30,60), (30,20), with acr 20 and acs 40.
                    corners = new List<Point>();
                    rotated = new List<Point>();
                    corners.Add(new Point(obj.DrawPoints[0].X, obj.DrawPoints[0].Y));
                    corners.Add(new Point(obj.DrawPoints[0].X, obj.DrawPoints[1].Y));
                    corners.Add(new Point(obj.DrawPoints[1].X, obj.DrawPoints[1].Y));
                    corners.Add(new Point(obj.DrawPoints[1].X, obj.DrawPoints[0].Y));
                    this.acr[i] = obj.DrawPoints[1].X - obj.DrawPoints[0].X;
                    this.acs[i] = obj.DrawPoints[1].Y - obj.DrawPoints[0].Y;
                    // With zero angle the corner list itself becomes the outline; otherwise each
                    // corner is rotated by obj.Angle about the rectangle's midpoint, using the
                    // same signed-distance method as RotateAreaPoints.
                    if ((double)obj.Angle == 0.0)
                    {
                        rotated = corners;
                    }
                    else
                    {
                        // The midpoint is computed in double so half pixels survive: (10,20) and
                        // (31,60) give (20.5, 40).
                        PointF center = new PointF((float)((double)obj.DrawPoints[0].X + ((double)obj.DrawPoints[1].X - (double)obj.DrawPoints[0].X) / 2.0), (float)((double)obj.DrawPoints[0].Y + ((double)obj.DrawPoints[1].Y - (double)obj.DrawPoints[0].Y) / 2.0));
                        for (int k = 0; k < 4; k++)
                        {
                            if ((float)corners[k].X == center.X)
                            {
                                pointAngle = 90.0;
                                distance = (double)((float)corners[k].Y - center.Y);
                            }
                            else
                            {
                                pointAngle = (double)((float)(Math.Atan((double)((float)(corners[k].Y - center.Y) / (float)(corners[k].X - center.X))) * 57.295779513082323));
                                distance = (corners[k].X - center.X * 1.0) / Math.Cos(pointAngle * 0.017453292519943295);
                            }
                            float offsetX = (float)(Math.Cos((double)(obj.Angle + pointAngle) * 0.017453292519943295) * distance);
                            float offsetY = (float)(Math.Sin((double)(obj.Angle + pointAngle) * 0.017453292519943295) * distance);
                            newX = center.X + offsetX;
                            newY = center.Y + offsetY;
                            rotated.Add(new Point(Convert.ToInt32(newX), Convert.ToInt32(newY)));
                        }
                    }
                }
                // aco holds one outline per entry of ur, which RotateAreaPoints later reads by the
                // same index.
                this.aco.Add(rotated);
            }
        }

        //\brief 선택된 개체의 회전각 반영
        internal void ApplyRotation()
        {
            // With ur empty the method returns before any state changes.
            if (this.ur.Count == 0)
            {
                return;
            }
            EDIT_OBJECT obj = default(EDIT_OBJECT);
            List<Point> list = null;
            // With no pending angle, acp becomes the same list object as aco, tz is rebuilt from
            // each listed object's current draw points, and ux is set to 59.
            if (this.acm == 0.0)
            {
                this.acp = this.aco;
                this.tz = new List<List<Point>>();
                for (int i = 0; i < this.ur.Count; i++)
                {
                    list = new List<Point>();
                    obj = this.tx[(int)this.ur[i]];
                    for (int j = 0; j < obj.DrawPoints.Length; j++)
                    {
                        list.Add(new Point(obj.DrawPoints[j].X, obj.DrawPoints[j].Y));
                    }
                    this.tz.Add(list);
                }
                this.ux = 59;
            }
            else
            {
                // acl gets one slot per entry of ur; line-kind entries are skipped and left at 0.
                this.acl = new float[this.ur.Count];
                for (int k = 0; k < this.ur.Count; k++)
                {
                    obj = this.tx[(int)this.ur[k]];
                    if (!this.IsLineKind(obj.Kind))
                    {
                        list = new List<Point>();
                        for (int l = 0; l < this.acp[k].Count; l++)
                        {
                            list.Add(new Point(this.acp[k][l].X, this.acp[k][l].Y));
                        }
                        // ordered begins at the point with the smallest X (the first one on ties,
                        // since the test is strict) and keeps the cyclic order: (5,0), (10,5),
                        // (5,10), (0,5) becomes (0,5), (5,0), (10,5), (5,10).
                        List<Point> ordered = new List<Point>();
                        int minX = list[0].X;
                        int minY = list[0].Y;
                        int maxX = 0;
                        int maxY = 0;
                        int startIndex = 0;
                        for (int m = 1; m < list.Count; m++)
                        {
                            if (list[m].X < minX)
                            {
                                minX = list[m].X;
                                startIndex = m;
                            }
                            if (list[m].X > maxX)
                            {
                                maxX = list[m].X;
                            }
                            if (list[m].Y < minY)
                            {
                                minY = list[m].Y;
                            }
                            if (list[m].Y > maxY)
                            {
                                maxY = list[m].Y;
                            }
                        }
                        for (int n = 0; n < list.Count; n++)
                        {
                            int index = startIndex + n;
                            if (index >= list.Count)
                            {
                                index -= list.Count;
                            }
                            ordered.Add(new Point(list[index].X, list[index].Y));
                        }
                        // C# % keeps the sign of the left operand, so 350 plus 20 gives 10 while
                        // -30 plus 10 gives -20; RotateBounds then receives the negated combined
                        // angle.
                        this.acl[k] = (float)((double)(obj.Angle + this.acm) % 360.0);
                        this.RotateBounds(k, ordered, -this.acl[k]);
                    }
                }
                // acm is cleared before Draw runs, so Draw and any later ApplyRotation see no
                // pending angle, and a later ApplyRotation takes the zero-angle branch.
                this.acm = 0.0;
                this.Draw();
                // The box is set inverted, with the minimum fields at the image size and the
                // maximum fields at 0, so the first point fed to a min/max update replaces both
                // sides: with width 800, a point at x=120 makes ug and uh both 120.
                this.ug = this.tp.currentImage.Width;
                this.uh = 0;
                this.ui = this.tp.currentImage.Height;
                this.uj = 0;
                this.ux = 59;
            }
        }
    }
}
