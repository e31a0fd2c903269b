/*
 * Renders text annotations into offscreen bitmaps, selects edit objects by hit-testing, runs an
 * in-place RichTextBox for text editing, and edits line properties such as double-line widths,
 * curve tension and polyline points. Text drawing flows from RenderTextBitmap to AddDropShadow
 * when a shadow offset is set, then to DrawTextAndKeepCopy, which paints the result and keeps a
 * copy in afy. Each render helper derives the same scale factor from the zoom state in tp.
 * SelectObjectAt stores a 1-based index in xp, and OpenTextBoxOnSelected and the polyline point
 * methods require it to be nonzero. While the text box is open, aft makes SelectObjectAt return at
 * once. Most property setters first pass CheckSelectedObject and save undo state before they
 * change the selected object.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
namespace Gartavan.ImageKit.Win
{
    public partial class CEdit : IDisposable
    {
        #region private user methods

        /// <summary>
        /// Undo state is saved before the comparison, so a call with the current mode still records
        /// an undo step, while redrawing happens only when the mode changes. Returns false only
        /// when CheckSelectedObject fails; the object's kind is not checked.
        /// </summary>
        private bool SetTextGradientMode(LinearGradientMode mode)
        {
            if (!this.CheckSelectedObject()) return false;
            this.SaveUndoState();

            if (this.selectedObject.TextLinearGradientMode != mode)
            {
                this.selectedObject.TextLinearGradientMode = mode;
                this.UpdateSelectedObject();
            }
            return true;
        }

        private bool SetTextShadowBlur(int shadow)
        {
            if (!this.CheckSelectedObject()) return false;

            // Only Text and Stamp objects take a shadow blur; other kinds set ParameterError and
            // leave both the object and the undo history untouched.
            if (this.selectedObject.Kind != KindOfEdit.Text && this.selectedObject.Kind != KindOfEdit.Stamp)
            {
                this.tp.ou = Error.ParameterError;
                return false;
            }

            this.SaveUndoState();

            if (this.selectedObject.TextShadowBlur != shadow)
            {
                // The blur is capped at the smaller shadow offset, then floored at 0. Example:
                // offsets 4 and 6 with a request of 10 give 4; offsets -3 and 5 with a request of
                // 2 first give -3, then 0. The test above uses the requested value, so a request
                // that clamps to the stored value still rewrites it and redraws.
                if (shadow > Math.Min(this.selectedObject.TextShadowOffsetX, this.selectedObject.TextShadowOffsetY))
                {
                    shadow = Math.Min(this.selectedObject.TextShadowOffsetX, this.selectedObject.TextShadowOffsetY);
                }
                if (shadow < 0)
                {
                    shadow = 0;
                }

                this.selectedObject.TextShadowBlur = shadow;
                UpdateSelectedObject();
            }
            return true;
        }

        /// <summary>
        /// Produces the text's filled and stroked outline with every pixel that has any alpha set
        /// to the shadow color at TextShadowColorOpacity, giving a hard-edged silhouette. Returns
        /// null if the pixel pass throws; the caller owns the returned bitmap.
        /// </summary>
        private Bitmap RenderTextSilhouette(Graphics g, EDIT_OBJECT eo, Font tmpFont, Rectangle rect, System.Drawing.StringFormat format, bool autoScale)
        {
            // Scale rule, repeated in every text render helper. Printing mode (vx) always uses 1.
            // Auto-scaled rendering uses either the averaged zoom times tp.linkScale or tp.panWindow.RatioOfSize.
            // Otherwise the vertical factor tp.fZoomRatioY is used.
            double scale = tp.fZoomRatioY;
            if (this.vx)
            {
                scale = 1;
            }
            else
            {
                if (autoScale)
                {
					if (this.tp.rn)
					{
						scale = (this.tp.fZoomRatioX + this.tp.fZoomRatioY) / 2.0 * this.tp.linkScale;
					}
					else
					{
						scale = this.tp.panWindow.RatioOfSize;
					}
                }
            }

            Bitmap bmp = null;
            byte index = 0;
            byte a = 0;
            byte r = 0;
            byte g2 = 0;
            byte b = 0;

            // Half of the scaled border stroke lies outside the glyph outline, so the path is
            // shifted by this amount to keep the stroke inside the bitmap at the top and left.
            // Example: border 4 at scale 1.5 gives 3. Convert.ToInt32 rounds halves to even, so
            // 2.5 becomes 2.
            int borderAdjust = Convert.ToInt32(eo.TextBorderWidth * 0.5 * scale);

            Bitmap imageBmp = new Bitmap(
                Convert.ToInt32(rect.Width),
                Convert.ToInt32(rect.Height),
				System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            if (this.vx)
            {
                imageBmp.SetResolution((float)tp.currentImage.HorizontalResolution, (float)tp.currentImage.VerticalResolution);
            }

            Graphics imageG = Graphics.FromImage(imageBmp);
            imageG.SmoothingMode = SmoothingMode.AntiAlias;

            System.Drawing.Drawing2D.GraphicsPath m_FontPath = new System.Drawing.Drawing2D.GraphicsPath();
            Rectangle m_Rect = new Rectangle(0, 0, rect.Width, rect.Height);

            // Wrapped text gets a larger bitmap than rect: wider by one character's width plus
            // borderAdjust, and taller by one font height plus borderAdjust. This leaves room for
            // glyphs laid out at the shifted origin. The width of the first character is used when
            // the text has more than one character; otherwise the width of the whole text is used.
            if (eo.WordWrap)
            {
                m_Rect = new Rectangle(borderAdjust, borderAdjust, rect.Width, rect.Height + borderAdjust);
                double oneCharWidth = g.MeasureString(eo.Text, tmpFont).Width;
                if (eo.Text.Length > 1)
                {
                    oneCharWidth = g.MeasureString(eo.Text.Remove(1), tmpFont).Width;                
                }
                imageBmp = new Bitmap(
                    Convert.ToInt32(rect.Width + oneCharWidth + borderAdjust),
                    Convert.ToInt32(rect.Height + tmpFont.Height + borderAdjust),
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                if (this.vx)
                {
                    imageBmp.SetResolution((float)tp.currentImage.HorizontalResolution, (float)tp.currentImage.VerticalResolution);
                }
                // The Graphics bound to the first bitmap is replaced so that drawing goes to the
                // enlarged one.
                imageG.Dispose();
                imageG = Graphics.FromImage(imageBmp);
                imageG.SmoothingMode = SmoothingMode.AntiAlias;
                m_FontPath.AddString(eo.Text, tmpFont.FontFamily, (int)tmpFont.Style, (float)(eo.FontSize * scale), m_Rect, format);
            }
            else if (eo.Kind == KindOfEdit.Stamp)
            {
                Rectangle stampRect = new Rectangle(borderAdjust, borderAdjust, rect.Width, rect.Height);
                m_FontPath.AddString(eo.Text, tmpFont.FontFamily, (int)tmpFont.Style, (float)(eo.FontSize * scale), stampRect, format);
            }
            else
            {
                m_FontPath.AddString(eo.Text, tmpFont.FontFamily, (int)tmpFont.Style, (float)(eo.FontSize * scale),
                    new System.Drawing.Point(borderAdjust, borderAdjust), System.Drawing.StringFormat.GenericDefault);
            }

            // Black only marks coverage here; the loop below replaces the color of every covered
            // pixel.
            imageG.FillPath(new SolidBrush(Color.Black), m_FontPath);

            if (eo.TextBorderWidth > 0)
            {
                System.Drawing.Pen penTextBorder = new System.Drawing.Pen(Color.Black, (float)(eo.TextBorderWidth * scale));
                penTextBorder.LineJoin = LineJoin.Round;
                imageG.DrawPath(penTextBorder, m_FontPath);
                penTextBorder.Dispose();
            }

            Effect ip = new Effect();
            ip.SourceImage = imageBmp;
            try
            {
                ip.StartBitmapAccess(0);

                for (int y = 0; y < ip.SourceImage.Height; y++)
                {
                    for (int x = 0; x < ip.SourceImage.Width; x++)
                    {
                        ip.GetBitmapPixel(0, x, y, ref index, ref a, ref r, ref g2, ref b);
                        // Any nonzero alpha, including faint antialiased edge pixels, becomes the
                        // same shadow alpha. Example: opacity 50 gives 255*50/100 = 127.5, which
                        // the byte cast truncates to 127.
                        if (a != 0)
                        {
                            a = (byte)(255 * eo.TextShadowColorOpacity / 100.0);
                            r = eo.TextShadowColor.R;
                            g2 = eo.TextShadowColor.G;
                            b = eo.TextShadowColor.B;

                            ip.SetBitmapPixel(0, x, y, 0, a, r, g2, b);
                        }
                    }
                }
                // The result is cloned before bitmap access ends and before imageBmp is disposed
                // in finally, so the returned bitmap outlives both.
                bmp = (Bitmap)ip.SourceImage.Clone();
                ip.EndBitmapAccess(0);
            }
            catch
            {
                bmp = null;
            }
            finally
            {
                if (ip.DestinationImage != null) ip.DestinationImage.Dispose();
                if (imageBmp != null) imageBmp.Dispose();
                m_FontPath.Dispose();
                imageG.Dispose();
            }
            return bmp;
        }

        /// <summary>
        /// Renders the text and adds a drop shadow when either offset is nonzero. Draws the result,
        /// then stores a clone in afy, because the using blocks dispose the originals. The larger
        /// shadow bitmap is drawn into rect and plain text into m_NewRect. Any exception stores the
        /// no_image resource in afy and returns false.
        /// </summary>
        private bool DrawTextAndKeepCopy(Graphics g, EDIT_OBJECT eo, Font tmpFont, System.Drawing.StringFormat format, RectangleF m_NewRect, RectangleF rect, bool autoScale)
        {
            bool res = false;
            try
            {
                using (Bitmap curText = this.RenderTextBitmap(eo, tmpFont, m_NewRect, format, autoScale))
                {
                    if (eo.TextShadowOffsetX != 0 || eo.TextShadowOffsetY != 0)
                    {
                        using (Bitmap shadowBmp = this.AddDropShadow(curText, eo, autoScale))
                        {
                            g.DrawImage(shadowBmp, rect);
                            this.afy = (Image)shadowBmp.Clone();
                        }
                    }
                    else
                    {
                        g.DrawImage(curText, m_NewRect);
                        this.afy = (Image)curText.Clone();
                    }
                }
                res = true;
                
            }
            catch
            {
                this.afy = global::Gartavan.ImageKit.Win.Resource.no_image;
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Builds a transparent ARGB bitmap of rect's size. It holds the text filled with the fore
        /// color or a gradient, optionally stroked with the border color. The caller owns the
        /// bitmap and must dispose it.
        /// </summary>
        private Bitmap RenderTextBitmap(EDIT_OBJECT eo, Font tmpFont, RectangleF rect, System.Drawing.StringFormat format, bool autoScale)
        {
            double scale = tp.fZoomRatioY;
            if (this.vx)
            {
                scale = 1;
            }
            else
            {
                if (autoScale)
                {
					if (this.tp.rn)
					{
						scale = (this.tp.fZoomRatioX + this.tp.fZoomRatioY) / 2.0 * this.tp.linkScale;
					}
					else
					{
						scale = this.tp.panWindow.RatioOfSize;
					}
                }
            }
            this.GetFont(eo.FontName, eo.FontSize, eo.FontBold, eo.FontItalic, eo.FontStrikeout, eo.FontUnderline, scale);

            // A Bitmap cannot be created with zero width or height, so both sides are raised to at
            // least 2 before the rounding below.
            if(rect.Width < 2)
            {
                rect = new RectangleF(rect.Left, rect.Top, 2, rect.Height);
            }
            if(rect.Height < 2)
            {
                rect = new RectangleF(rect.Left, rect.Top, rect.Width, 2);
            }

            Bitmap curText = new Bitmap(
                Convert.ToInt32(rect.Width),
                Convert.ToInt32(rect.Height),
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            if (this.vx)
            {
                curText.SetResolution((float)tp.currentImage.HorizontalResolution, (float)tp.currentImage.VerticalResolution);
            }

            Graphics imageG = Graphics.FromImage(curText);

            imageG.SmoothingMode = SmoothingMode.AntiAlias;
            System.Drawing.Drawing2D.GraphicsPath m_FontPath = new System.Drawing.Drawing2D.GraphicsPath();
            RectangleF m_Rect = new System.Drawing.RectangleF(0, 0, rect.Width, rect.Height);

            // Wrapped text and stamps are laid out inside the whole bitmap using format; other
            // text is anchored at the origin with GenericDefault, so format has no effect on it.
            if (eo.WordWrap || eo.Kind == KindOfEdit.Stamp)
            {
                m_FontPath.AddString(eo.Text, tmpFont.FontFamily, (int)tmpFont.Style, (float)(eo.FontSize * scale), m_Rect, format);
            }
            else
            {
                m_FontPath.AddString(eo.Text, tmpFont.FontFamily, (int)tmpFont.Style, (float)(eo.FontSize * scale),
                    new System.Drawing.Point(0, 0), System.Drawing.StringFormat.GenericDefault);
            }

            // The border is stroked before the fill, so the fill covers the inner half of the
            // stroke and only the outer half stays visible. The pen width is scaled; for example,
            // border 3 at scale 2 draws a 6-pixel stroke.
            if (eo.TextBorderWidth > 0)
            {
                System.Drawing.Pen penTextBorder = new System.Drawing.Pen(eo.TextBorderColor, (float)(eo.TextBorderWidth * scale));
                penTextBorder.LineJoin = LineJoin.Round;
                imageG.DrawPath(penTextBorder, m_FontPath);
                penTextBorder.Dispose();
            }
            // Opacity is a percentage mapped to alpha: 80 gives 255*0.8 = 204. Both fore colors
            // share this alpha.
            Color color1 = Color.FromArgb((int)(255 * eo.ForeColorOpacity / 100.0), (int)eo.ForeColor.R, (int)eo.ForeColor.G, (int)eo.ForeColor.B);
            System.Drawing.Brush m_TextBrush = new System.Drawing.SolidBrush(color1);
            Color color2 = Color.FromArgb((int)(255 * eo.ForeColorOpacity / 100.0), (int)eo.ForeColor2.R, (int)eo.ForeColor2.G, (int)eo.ForeColor2.B);
			// A gradient across the whole bitmap replaces the solid brush when aeq is set here, or
			// when auto-scaling with sourceView.mz.aeq set, and only when the two fore colors
			// differ. Equal colors keep the solid brush.
			if (this.aeq || autoScale && this.tp.sourceView != null && this.tp.sourceView.mz.aeq)
			{
				if (eo.ForeColor != eo.ForeColor2)
				{
					m_TextBrush = new LinearGradientBrush(m_Rect, color1, color2, eo.TextLinearGradientMode);
				}
			}

            imageG.FillPath(m_TextBrush, m_FontPath);

            m_FontPath.Dispose();
            imageG.Dispose();

            return curText;
        }

		/// <summary>
		/// Returns a new bitmap with a box-blurred, tinted copy of curText's alpha at the shadow
		/// offset, and curText drawn over it. Offsets and blur are scaled first: offset (4,6) with
		/// blur 2 at scale 1.5 become (6,9) and 3. Returns null when curText is null or the
		/// unscaled blur is negative.
		/// </summary>
		private unsafe Bitmap AddDropShadow(Bitmap curText, EDIT_OBJECT eo, bool autoScale)
		{
			Point offsetPoint = new Point(eo.TextShadowOffsetX, eo.TextShadowOffsetY);
			Color shadowColor = eo.TextShadowColor;
			int shadowBlur = eo.TextShadowBlur;
            double scale = tp.fZoomRatioY;
            if (this.vx)
            {
                scale = 1;
            }
            else
            {
                if (autoScale)
                {
					if (this.tp.rn)
					{
						scale = (this.tp.fZoomRatioX + this.tp.fZoomRatioY) / 2.0 * this.tp.linkScale;
					}
					else
					{
						scale = this.tp.panWindow.RatioOfSize;
					}
                }
            }

			if (curText == null || shadowBlur < 0)
			{
				return null;
			}

            offsetPoint.X = Convert.ToInt32(offsetPoint.X * scale);
            offsetPoint.Y = Convert.ToInt32(offsetPoint.Y * scale);
            shadowBlur = Convert.ToInt32(shadowBlur * scale);

			// Example for 100x40 text with offset (6,9) and blur 3: shadowRegion is (6,9,100,40),
			// bigRegion inflates it to (3,6,106,46), and destRect, the union with the text at the
			// origin, is (0,0,109,52). Negative offsets make destRect start at a negative point,
			// which is why every placement below subtracts destRect.X and destRect.Y.
			Rectangle obj = new Rectangle(0, 0, curText.Width, curText.Height);
			Rectangle shadowRegion = obj;
			shadowRegion.Offset(offsetPoint.X, offsetPoint.Y);

			Rectangle bigRegion = shadowRegion;
			bigRegion.Inflate(shadowBlur, shadowBlur);
			Rectangle destRect = Rectangle.Union(obj, bigRegion);

			Bitmap result = new Bitmap(destRect.Width, destRect.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			
			BitmapData rd = result.LockBits(new Rectangle(0, 0, destRect.Width, destRect.Height), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			BitmapData td = curText.LockBits(obj, ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			// pr starts at bigRegion's corner inside the result. pa is set so that, advanced x
			// columns and y rows, it points at text pixel (x-2b, y-2b) for blur b. The n and m
			// window then runs from there to (x, y): a (2b+1) square centred on text pixel (x-b,
			// y-b), the pixel that shadow pixel (x, y) mirrors. Samples are read only when m and n
			// fall inside the text.
			byte* pr = ((byte*)(void*)rd.Scan0) + (bigRegion.Y - destRect.Y) * rd.Stride + (bigRegion.X - destRect.X) * 4;
			byte* pa = ((byte*)(void*)td.Scan0) + (-shadowBlur - shadowBlur) * td.Stride + (-shadowBlur - shadowBlur) * 4;

			int blurBmpWidth = bigRegion.Width;
			int blurBmpHeight = bigRegion.Height;
			int w = curText.Width;
			int h = curText.Height;

			// filterSize counts every window cell, including cells outside the text, so the shadow
			// fades toward its edges. Example: blur 1 gives 9, and a fully opaque window sums
			// 2295, which divides to 255.
			int filterSize = (1 + shadowBlur + shadowBlur) * (1 + shadowBlur + shadowBlur);
			byte shadowR = shadowColor.R;
			byte shadowG = shadowColor.G;
			byte shadowB = shadowColor.B;
			// rate reduces to TextShadowColorOpacity/100. For example, 50 gives 0.5, so a fully
			// covered pixel gets alpha 127.
			float rate = 255 * eo.TextShadowColorOpacity / 100F / 255F;

			int participateStrideR = rd.Stride;
			int participateStrideT = td.Stride;

			for (int y = 0; y < blurBmpHeight; y++)
			{
				byte* pt1 = pr;

				byte* pt2 = pa;

				for (int x = 0; x < blurBmpWidth; x++)
				{
					int alphaSum = 0;
					byte* pt3 = pt2;
					for (int n = y - shadowBlur - shadowBlur; n <= y; n++)
					{
						if (n >= 0 && n < h)
						{
							byte* pt4 = pt3;
							for (int m = x - shadowBlur - shadowBlur; m <= x; m++)
							{
								if (m >= 0 && m < w)
								{
									alphaSum += pt4[3];

								}
								pt4 += 4;
							}
						}
						pt3 += participateStrideT;
					}
					// Format32bppArgb keeps bytes in B, G, R, A order in memory. The alpha sum is
					// divided as an integer before rate is applied.
					pt1[0] = shadowB;
					pt1[1] = shadowG;
					pt1[2] = shadowR;
					pt1[3] = (byte)(alphaSum / filterSize * rate);
					pt1 += 4;
					pt2 += 4;
				}


				pr += participateStrideR;
				pa += participateStrideT;
			}

			// Both bitmaps must be unlocked before a Graphics draws curText into result.
			curText.UnlockBits(td);
			result.UnlockBits(rd);

			using (Graphics g = Graphics.FromImage(result))
			{
                // The original text is drawn on top at its position inside destRect. Example: with
                // shadow offset (-6,-9) and blur 3, destRect starts at (-9,-12), so the text lands
                // at (9,12).
                g.DrawImage(curText, (obj.X - destRect.X), (obj.Y - destRect.Y), curText.Width, curText.Height);
			}
			return result;
		}


        /// <summary>
        /// Does nothing while aft is set. Otherwise clears the selection and tests tx from the last
        /// entry to the first, so a later entry wins over an earlier one at the same point.
        /// </summary>
        private void SelectObjectAt(int x, int y, bool isMark)
        {
            if (this.aft == true) return;
            ClearSelection();
            ClearEditObject();

            // Each miss resets the cursor, so the cursor ends as the default one when nothing is
            // hit.
            for (int i = tx.Count - 1; i >= 0; i--)
            {
                if (HitTestByKind(i, (float)x, (float)y, tx[i].Kind, false))
                {
                    tp.Cursor = this.tp.moveCursor;
                    this.selectedObject.Kind = tx[i].Kind;
                    // xp holds i + 1, so 0 can stand for no selection, which OpenTextBoxOnSelected
                    // and the polyline point methods test.
                    this.xp = i + 1;
                    // On a hit with isMark false and ux equal to 99, the loop exits and ux keeps
                    // its value; on every other hit, ux becomes 1.
                    if (!isMark && this.ux == 99)
                    {
                        break;
                    }
                    this.ux = 1;
                    return;
                }
                else
                    tp.Cursor = this.tp.defaultCursor;
            }
        }

        /// <summary>
        /// Dispatches hit-testing by object kind. Ellipses, and stamps with an elliptical border,
        /// use the ellipse test. On a miss, the cached hit data (ub..ue, m_CursorBounds) is cleared so stale
        /// values are not reused.
        /// </summary>
        private bool HitTestByKind(int index, float x, float y, KindOfEdit type, bool checkOnly)
        {
            // While tp.oz is set, nothing is hit, and the cached hit data is kept because this
            // return comes before the clearing at the end.
            if (this.tp.oz)
            {
                return false;
            }
            bool result = false;

            switch (type)
            {
                // Kinds not listed here leave result false, so they also clear the cached hit
                // data.
                case KindOfEdit.Line:
                case KindOfEdit.Polyline:
                case KindOfEdit.Polygon:
                case KindOfEdit.Pen:
                case KindOfEdit.Rectangle:
                case KindOfEdit.Text:
                case KindOfEdit.Image:
                case KindOfEdit.RoundRectangle:
                    if (IsInRectangle(index, x, y, type))
                    {
                        result = true;
                    }
                    break;
                case KindOfEdit.Ellipse:
                    if (this.HitTestRotatedEllipse(index, x, y))
                    {
                        result = true;
                    }

                    break;
                case KindOfEdit.Stamp:

                    if (tx[index].BorderShape == Shape.Ellipse)
                    {
                        if (this.HitTestRotatedEllipse(index, x, y))
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        if (IsInRectangle(index, x, y, type))
                        {
                            result = true;
                        }
                    }

                    break;
            }
            if (result)
            {
                return true;
            }
            else
            {
                this.ub = 0;
                this.uc = 0;
                this.ud = 0;
                this.ue = 0;
                this.m_CursorBounds = RectangleF.Empty;
                return false;
            }
        }

        /// <summary>
        /// Opens a borderless RichTextBox over the selected Text or Stamp object, sized to its
        /// text. Sets aft so that SelectObjectAt ignores clicks while editing. Does nothing when xp
        /// is 0 or the object is of another kind.
        /// </summary>
        internal void OpenTextBoxOnSelected()
        {
            if (this.xp == 0 || (this.selectedObject.Kind != KindOfEdit.Text && this.selectedObject.Kind != KindOfEdit.Stamp))
            {
                return;
            }

			double scale = tp.fZoomRatioY;
			this.wb = new RichTextBox();
            this.wb.ImeModeChanged += new System.EventHandler(this.TextBoxImeModeChanged);
            this.wb.Click += new System.EventHandler(this.TextBoxClick);
            this.wb.MouseUp += new System.Windows.Forms.MouseEventHandler(this.EditTextBoxMouseUp);
            this.wb.TextChanged += new System.EventHandler(this.TextBoxTextChanged);
            this.wb.MouseMove += new MouseEventHandler(this.TextBoxMouseMove);
            this.wb.BorderStyle = BorderStyle.None;
            this.wb.ScrollBars = RichTextBoxScrollBars.None;
            this.wb.Location = new Point(this.ts.bw(this.selectedObject.DrawPoints[0].X), this.ts.bx(this.selectedObject.DrawPoints[0].Y));
			this.wb.ImeMode = this.imeMode;

            this.wb.WordWrap = false;
            // Editor colors afz and aga are used when afz is set. Otherwise the text uses wt on
            // the object's fill color, or on the inverse of its fore color when it is not filled.
            if (this.afz != Color.Empty)
            {
                this.wb.ForeColor = this.afz;
                this.wb.BackColor = this.aga;
            }
            else
            {
                this.wb.ForeColor = this.wt;
                if (this.selectedObject.Fill)
                {
                    this.wb.BackColor = this.selectedObject.BackColor;
                }
                else
                {
                    this.wb.BackColor = InvertColor(this.selectedObject.ForeColor);
                }
            }

			// The font is built with tp.fZoomRatioY, so the editor text matches the on-screen zoom.
			this.wb.Font = this.GetFont(this.selectedObject.FontName, this.selectedObject.FontSize, this.selectedObject.FontBold, this.selectedObject.FontItalic, this.selectedObject.FontStrikeout, this.fontUnderline, scale);
			// Text must be set before FitTextBoxSize, which measures both wb.Lines and the text.
			this.wb.Text = this.selectedObject.Text;

			this.wb.Size = this.FitTextBoxSize(this.wb.Text);

			// agb and agc record the opening size. FitTextBoxSize never returns less, so the box
			// only grows while typing.
			this.agb = wb.Width;
			this.agc = wb.Height;

			this.tp.Controls.Add(this.wb);

            this.wb.Focus();

            this.aft = true;
            EventArgs e1 = new EventArgs();
            this.tp.OnAnnotationChanged(e1);
        }

        /// <summary>
        /// When wq is Text or Stamp, the move sets vz; for any other value it sets aft.
        /// </summary>
        private void TextBoxMouseMove(object sender, MouseEventArgs e)
        {
            if (this.wq == KindOfEdit.Text || this.wq == KindOfEdit.Stamp)
            {
                this.vz = true;
            }
            else
            {
                this.aft = true;
            }
        }

        private void TextBoxTextChanged(object sender, EventArgs e)
        {
            wb.Size = FitTextBoxSize(wb.Text);
        }

        /// <summary>
        /// Width is the measured text width. Height is the measured height per line plus 0.6 of the
        /// font size, times the line count. Example: 3 lines measuring 60 high with font size 20
        /// give (60/3 + 12) * 3 = 96. Both are floored at agb and agc, and any exception returns
        /// that floor.
        /// </summary>
        private Size FitTextBoxSize(string txt)
        {
            try
            {
                int lineCount = wb.Lines.Length;
                int lineSpace = Convert.ToInt32(wb.Font.Size * 0.6);
                // An empty box reports no lines; counting one avoids a division by zero below.
                if(lineCount == 0)
                {
                    lineCount = 1;
                }

                // Empty text is measured as the string returned by aa.ag.bjj() instead.
                if(txt.Length == 0)
                {
                    txt = aa.ag.bjj();
                }

                Size textSize = TextRenderer.MeasureText(txt, wb.Font);
                int width = textSize.Width;
                // textSize.Height / lineCount is integer division, so any remainder is dropped
                // before lineSpace is added.
                int height = Convert.ToInt32(textSize.Height / lineCount + lineSpace) * lineCount;

                if (width < agb)
                {
                    width = agb;
                }
                if (height < agc)
                {
                    height = agc;
                }
               return new Size(width, height);
            }
            catch
            {
                return new Size(agb, agc);
            }
        }

        private void EditTextBoxMouseUp(object sender, MouseEventArgs e)
        {
            // A right-button release while afx is set commits the box's text to the selected
            // object before ReleaseTextBox.
            if (e.Button == MouseButtons.Right && this.afx)
            {
                this.SelectedObjectText = this.wb.Text;
                ReleaseTextBox();
            }
        }
        #endregion

        #region public methods

		public int DoubleLineWidth1
		{
			get
			{
				return this.age;
			}
			set
			{
				// The value is clamped to 10..80. If the two widths then total more than 90, the
				// second width gives way. Example: with the second at 30, setting 70 stores 70 and
				// cuts the second to 20. Since the first is at most 80, the second never drops
				// below 10.
				if (value < 10)
				{
					this.age = 10;
				}
				else if (value > 80)
				{
					this.age = 80;
				}
				else
				{
					this.age = value;
				}

				if (this.age + this.agf > 90)
				{
					this.agf = 90 - this.age;
				}
			}
		}

		public int DoubleLineWidth2
		{
			get
			{
				return this.agf;
			}
			set
			{
				// Clamped to 10..80 like the first width. When the sum passes 90, this width is
				// still the one cut, so the first keeps its value. Example: with the first at 50,
				// setting 60 stores 40.
				if (value < 10)
				{
					this.agf = 10;
				}
				else if (value > 80)
				{
					this.agf = 80;
				}
				else
				{
					this.agf = value;
				}

				if (this.age + this.agf > 90)
				{
					this.agf = 90 - this.age;
				}
			}
		}

		public int SelectedObjectDoubleLineWidth1
		{
			get
			{
				return this.selectedObject.DoubleLineWidth1;
			}
			set
			{
				SetDoubleLineWidth1(value);
			}
		}

		public int SelectedObjectDoubleLineWidth2
		{
			get
			{
				return this.selectedObject.DoubleLineWidth2;
			}
			set
			{
				SetDoubleLineWidth2(value);
			}
		}

        /// <summary>
        /// Clamps to 10..80 for line kinds only; other kinds set ParameterError. Unlike the
        /// DoubleLineWidth1 property, this method does not apply the 90 sum limit; DrawLineCurve
        /// caps the second width when drawing.
        /// </summary>
        private bool SetDoubleLineWidth1(int tension)
        {
            if (!this.CheckSelectedObject()) return false;

            if (!IsLineKind(this.selectedObject.Kind))
            {
                this.tp.ou = Error.ParameterError;
                return false;
            }

            this.SaveUndoState();

            // The comparison uses the unclamped value, so 5 on an object already at 10 still
            // rewrites 10 and redraws.
            if (this.selectedObject.DoubleLineWidth1 != tension)
            {
                if (tension < 10)
                {
                    this.selectedObject.DoubleLineWidth1 = 10;
                }
                else if (tension > 80)
                {
                    this.selectedObject.DoubleLineWidth1 = 80;
                }
                else
                {
                    this.selectedObject.DoubleLineWidth1 = tension;
                }
                UpdateSelectedObject();
            }
            return true;
        }

        /// <summary>
        /// Same checks and 10..80 clamp as SetDoubleLineWidth1, applied to the second band width.
        /// </summary>
        private bool SetDoubleLineWidth2(int width)
        {
            if (!this.CheckSelectedObject()) return false;

            if (!IsLineKind(this.selectedObject.Kind))
            {
                this.tp.ou = Error.ParameterError;
                return false;
            }

            this.SaveUndoState();

            if (this.selectedObject.DoubleLineWidth2 != width)
            {
                if (width < 10)
                {
                    this.selectedObject.DoubleLineWidth2 = 10;
                }
                else if (width > 80)
                {
                    this.selectedObject.DoubleLineWidth2 = 80;
                }
                else
                {
                    this.selectedObject.DoubleLineWidth2 = width;
                }
                UpdateSelectedObject();
            }
            return true;
        }


        /// <summary>
        /// Polyline define kurve edit function.
        /// </summary>
		public int CurveTension
		{
			get
			{
				return this.agg;
			}
			set
			{
				// Values are clamped to 0..10. DrawLineCurve divides by 10 to get the GDI+
				// tension, so 0 draws straight segments and 10 gives 1.0.
				if (value < 0)
				{
					value = 0;
				}
				else if ( value > 10)
				{
					value = 10;
				}
				this.agg = value;
			}
		}


		public int SelectedObjectCurveTension
		{
			get
			{
				return this.selectedObject.CurveTension;
			}
			set
			{
				SetCurveTension(value);
			}
		}

        private bool SetCurveTension(int tension)
        {
            if (!this.CheckSelectedObject()) return false;

            // Only Polyline objects accept a tension; other kinds return false without setting an
            // error code.
            if (this.selectedObject.Kind != KindOfEdit.Polyline)
            {
                return false;
            }

            this.SaveUndoState();

            if (this.selectedObject.CurveTension != tension)
            {
                this.selectedObject.CurveTension = tension;
                UpdateSelectedObject();
            }
            return true;
        }


		public bool DialogCurveTensionVisible
		{
			get
			{
				return this.agh;
			}
			set
			{
				this.agh = value;
			}
		}


		/// <summary>
		/// DialogCurveTensionEnabled
		/// </summary>
		public bool DialogCurveTensionEnabled
		{
			get
			{
				return this.agi;
			}
			set
			{
				this.agi = value;
			}
		}


		/// <summary>
		/// Draws the points as a cardinal curve with the object's pen, optionally as a double line
		/// or with a start arrow. A double line with a start arrow moves p[0] along the first
		/// segment, which changes the caller's array.
		/// </summary>
		private void DrawLineCurve(Graphics g, EDIT_OBJECT eo, System.Drawing.Point[] p, bool isPrint)
		{
			// Printing uses the zoom ratios times linkScale when tp.rn is set, or RatioOfSize
			// otherwise. Screen drawing uses the zoom ratios unless vx is set, which keeps 1. The
			// pen width is multiplied by the mean of sx and sy.
			double sx = 1.0;
			double sy = 1.0;

			if (isPrint)
			{
				if (tp.rn)
				{
					sx = this.tp.fZoomRatioX * tp.linkScale;
					sy = this.tp.fZoomRatioY * tp.linkScale;
				}
				else
				{
					sx = sy = this.tp.panWindow.RatioOfSize;
				}
			}
			else
			{
				if (!this.vx)
				{
					sx = this.tp.fZoomRatioX;
					sy = this.tp.fZoomRatioY;
				}
			}

			float scale = (float)((sx + sy) / 2.0);

            System.Drawing.Pen curPen = new Pen(Color.FromArgb((int)(255 * eo.ForeColorOpacity / 100.0), (int)eo.ForeColor.R, (int)eo.ForeColor.G, (int)eo.ForeColor.B), eo.PenWidth * scale);
			if (eo.DoubleLine == true)
			{
				// A second width that would push the sum past 90 is cut here, keeping a gap of at
				// least 10% between the bands.
				int doubleWidth2 = eo.DoubleLineWidth2;
				if (eo.DoubleLineWidth1 + doubleWidth2 > 90)
				{
					doubleWidth2 = 90 - eo.DoubleLineWidth1;
				}
                // The pen that carries the arrow is as wide as the wider band plus 20%. Example:
                // PenWidth 10 with bands 30 and 40 gives 10*40/100*1.2 = 4.8.
                float penWidth = (float)(eo.PenWidth * System.Math.Max(eo.DoubleLineWidth1, doubleWidth2) / 100.0 * 1.2);
                if (eo.StartArrowCap)
                {
                    
					// d is how far the line start is pulled back behind the arrow: half the scaled
					// pen width divided by tan 30°, times adjust, which shrinks for wide pens.
					// Example: PenWidth 10 at scale 1 with penWidth 4.8 gives 5/0.577*0.8, about
					// 6.9.
					double adjust = 0.8;
                    if (penWidth >= 40)
                    {
						adjust *= 0.5;
                    }
					else if (penWidth >= 20)
					{
						adjust *= 0.7;
					}
					double d = (eo.PenWidth * 0.5) * scale / System.Math.Tan(Math.PI * 30 / 180) * adjust;
					double b = 0;
					if (p[0].X != p[1].X)
					{
						b = (double)(p[1].Y - p[0].Y) / (double)(p[1].X - p[0].X);
					}
					
					// radian holds the first segment's angle in degrees, within -90..90. Vertical
					// segments keep slope 0 but are caught by the X-equality tests below.
					double radian = System.Math.Atan(b) * 180 / System.Math.PI;
					double x0 = 0;
					double y0 = 0;
					if (p.Length >= 2)
					{
                        // temp is a segment about one unit long from p[0] toward p[1]. It steps 1
                        // along the dominant axis and the tangent of the angle along the other,
                        // which keeps the segment's direction. It is drawn with a solid pen only
                        // to place the arrow cap at p[0].
                        System.Drawing.PointF[] temp = new System.Drawing.PointF[2] { p[0], new Point(p[0].X + 1, p[0].Y + 1) };
                        System.Drawing.Pen overPen = new Pen(Color.FromArgb((int)(255 * eo.ForeColorOpacity / 100.0), (int)eo.ForeColor.R, (int)eo.ForeColor.G, (int)eo.ForeColor.B), penWidth * scale);

						if (p[0].X == p[1].X)
						{
							temp[1].X = p[0].X;
							if(p[0].Y > p[1].Y)
							{
								temp[1].Y = p[0].Y - 1;
							}
						}
						else if (p[0].Y == p[1].Y)
						{
							temp[1].Y = p[0].Y;
							if(p[0].X > p[1].X)
							{
								temp[1].X = p[0].X - 1;
							}
						}
						else if (System.Math.Abs(radian) < 45)
						{
							if (p[0].X < p[1].X)
							{
								temp[1].X = p[0].X + 1;
							}
							else
							{
								temp[1].X = p[0].X - 1;
							}
							temp[0].Y = p[0].Y;
							y0 = System.Math.Tan(System.Math.Abs(radian * Math.PI / 180));
							if (p[0].Y < p[1].Y)
							{
								temp[1].Y = (float)(p[0].Y + y0);
							}
							else
							{
								temp[1].Y = (float)(p[0].Y - y0);
							}

						}
						else
						{
							if (p[0].Y < p[1].Y)
							{
								temp[1].Y = p[0].Y + 1;
							}
							else
							{
								temp[1].Y = p[0].Y - 1;
							}
							temp[0].X = p[0].X;
							x0 = System.Math.Tan(System.Math.Abs((90 - System.Math.Abs(radian)) * Math.PI / 180));
							if (p[0].X < p[1].X)
							{
								temp[1].X = (float)(p[0].X + x0);
							}
							else
							{
								temp[1].X = (float)(p[0].X - x0);
							}
						}

						// AdjustableArrowCap sizes are multiples of the pen width, so absolute
						// sizes are divided by penWidth. Example: cap size 12 gives length
						// 12*tan30°*2, about 13.9, and width 12; with penWidth 4.8 these become
						// about 2.9 and 2.5. A filled cap on a scaled pen under 5 wide halves the
						// sizes and multiplies them by scale instead.
						float arrowSeekLen = (float)(eo.StartArrowCapSize * System.Math.Tan(Math.PI * 30 / 180) * 2);
                        float arrowSeekWidth = eo.StartArrowCapSize;
						if (eo.StartArrowCapFilled && eo.PenWidth * scale < 5)
						{
                            arrowSeekLen = arrowSeekLen / 2 * scale;
                            arrowSeekWidth = arrowSeekWidth / 2 * scale;
						}
						else if (eo.PenWidth * scale > 1)
						{
                            arrowSeekLen /= penWidth;
                            arrowSeekWidth /= penWidth;
						}

						overPen.CustomStartCap = new AdjustableArrowCap(arrowSeekLen, arrowSeekWidth,
							eo.StartArrowCapFilled);
						g.DrawLines(overPen, temp);

					}

					// A filled cap, or a d beyond the cap's scaled size minus 2, sets d to that
					// size minus 2, rounded. For example, cap size 10 at scale 1 gives 8.
					if (eo.StartArrowCapFilled || d > eo.StartArrowCapSize * scale - 2)
					{
						d = Convert.ToInt32(eo.StartArrowCapSize * scale - 2);
					}
					// d is split into x and y steps along the segment direction, using the cosine
					// and sine of the angle.
					if (p[0].X == p[1].X)
					{
						x0 = 0;
						y0 = Convert.ToDouble(d);
					}
					else if (p[0].Y == p[1].Y)
					{
						x0 = Convert.ToDouble(d);
						y0 = 0;
					}
					else
					{
						x0 = d * System.Math.Cos(System.Math.Abs(radian) * Math.PI / 180);
						y0 = d * System.Math.Sin(System.Math.Abs(radian) * Math.PI / 180);
					}
					// p[0] moves toward p[1] by those steps without passing it on either axis; a
					// step that would pass it stops at p[1]'s coordinate.
					if (p[0].X < p[1].X)
					{
						if (p[0].X + System.Convert.ToInt32(x0) > p[1].X)
						{
							p[0].X = p[1].X;
						}
						else
						{
							p[0].X +=  System.Convert.ToInt32(x0);
						}
					}
					else
					{
						if (p[0].X - System.Convert.ToInt32(x0) < p[1].X)
						{
							p[0].X = p[1].X;
						}
						else
						{
							p[0].X -=  System.Convert.ToInt32(x0);
						}
					}
					if (p[0].Y < p[1].Y)
					{
						if (p[0].Y + System.Convert.ToInt32(y0) > p[1].Y)
						{
							p[0].Y = p[1].Y;
						}
						else
						{
							p[0].Y += System.Convert.ToInt32(y0);
						}
					}
					else
					{
						if (p[0].Y - System.Convert.ToInt32(y0) < p[1].Y)
						{
							p[0].Y = p[1].Y;
						}
						else
						{
							p[0].Y -= System.Convert.ToInt32(y0);
						}
					}
                }
                else
                {
                    curPen.StartCap = eo.StartLineCap;
                }
                // CompoundArray {0, w1, 1-w2, 1} makes two bands across the pen width. Example:
                // widths 30 and 40 give {0, 0.3, 0.6, 1}, which is a 30% band, a 30% gap and a 40%
                // band.
                float x = (float)(eo.DoubleLineWidth1 / 100.0);
                float y = (float)(1 - (doubleWidth2 / 100.0));
                curPen.CompoundArray = new float[] { 0, x, y, 1 };
            }
            else if (eo.StartArrowCap)
            {
                float arrowSeekLen = (float)(eo.StartArrowCapSize * System.Math.Tan(Math.PI * 30 / 180) * 2);
                float arrowSeekWidth = eo.StartArrowCapSize;
				// Without a double line, the cap is sized against the unscaled PenWidth. A filled
				// cap on a pen under 2 wide uses half sizes times scale instead.
				if (eo.StartArrowCapFilled && curPen.Width < 2)
				{
                    arrowSeekLen = arrowSeekLen / 2 * scale;
                    arrowSeekWidth = arrowSeekWidth / 2 * scale;
				}
				else if (eo.PenWidth > 1)
				{
					arrowSeekLen = (float)(arrowSeekLen / eo.PenWidth);
					arrowSeekWidth = (float)(arrowSeekWidth / eo.PenWidth);
				}

                curPen.CustomStartCap = new AdjustableArrowCap(arrowSeekLen, arrowSeekWidth, eo.StartArrowCapFilled);
            }
            else
            {
                curPen.StartCap = eo.StartLineCap;
            }

			// CurveTension 0..10 becomes a tension of 0..1.0; for example, 5 gives 0.5.
			float tension = (float)(eo.CurveTension / 10.0);

			g.DrawCurve(curPen, p, tension);
		}
        #endregion


		/// <summary>
		/// agn gates DeletePolylinePoint, AppendPolylinePoint and AddPolylinePoint; each one
		/// refuses with ObjectLocked while agn is false.
		/// </summary>
		public bool EditPolylinePointEnabled
		{
			get
			{
				return this.agn;
			}
			set
			{
				this.agn = value;
			}
		}

		/// <summary>
		/// del_num is 1-based. The object keeps all points except that one. Deleting from a
		/// single-point object yields an empty array, which is passed to SetDrawPoints as is.
		/// </summary>
		public bool DeletePolylinePoint(int del_num)
		{
			bool result = false;
			// ua and vy are cleared and the error code is reset before the checks, so they change
			// even when the call is refused.
			this.ua = false;
			this.vy = false;
			this.tp.ou = Error.OK;
			// Point editing needs editByPoint, agn, a nonzero xp and a Polyline, Polygon or Pen
			// object; otherwise the error is ObjectLocked.
			if (this.editByPoint == false || !this.agn || this.xp == 0 ||
				((this.selectedObject.Kind != KindOfEdit.Polyline &&
				this.selectedObject.Kind != KindOfEdit.Polygon &&
				this.selectedObject.Kind != KindOfEdit.Pen)))
			{
				this.tp.ou = Error.ObjectLocked;
				return false;
			}

			if (del_num < 1 || del_num > this.selectedObject.DrawPoints.Length)
			{
				this.tp.ou = Error.ParameterOutOfRange;
				return false;
			}


			try
			{
                // Copies every point except index del_num - 1, shifting later points down by one.
                // Example: 4 points with del_num 2 keep indices 0, 2 and 3.
                System.Drawing.Point[] ta = new System.Drawing.Point[this.selectedObject.DrawPoints.Length - 1];
				for (int i = 0; i < this.selectedObject.DrawPoints.Length; i++)
				{
					if (i < del_num - 1)
					{
						ta[i] = this.selectedObject.DrawPoints[i];
					}
					else if (i > del_num - 1)
					{
						ta[i - 1] = this.selectedObject.DrawPoints[i];
					}
				}
				result = SetDrawPoints(ta);
			}
			catch
			{
				this.tp.ou = Error.UnknownProblem;
				result = false;
			}
			return result;
		}

        /// <summary>
        /// Rebuilds ty as a copy of the selected object's points and appends (addX, addY) converted
        /// through ts.bu and ts.bv. It does not change the object itself. A refused call sets
        /// ObjectLocked and leaves ty as it was.
        /// </summary>
        internal void AppendPolylinePoint(int addX, int addY)
        {
            if (this.editByPoint == false || !this.agn || this.xp == 0 ||
                ((this.selectedObject.Kind != KindOfEdit.Polyline &&
                this.selectedObject.Kind != KindOfEdit.Polygon &&
                this.selectedObject.Kind != KindOfEdit.Pen)))
            {
                this.tp.ou = Error.ObjectLocked;
                return;
            }

            
            this.ty.Clear();
			for (int i = 0; i < this.selectedObject.DrawPoints.Length; i++)
			{
				this.ty.Add(new System.Drawing.Point(this.selectedObject.DrawPoints[i].X, this.selectedObject.DrawPoints[i].Y));
			}
			
            int newX = Convert.ToInt32(ts.bu((float)addX));
            int newY = Convert.ToInt32(ts.bv((float)addY));

            this.ty.Add(new System.Drawing.Point(newX, newY));
        }

        /// <summary>
        /// Appends a point through AppendPolylinePoint, then applies ty with
        /// SetSelectedObjectDrawPoints. ago and uy are set only for the duration of the call and
        /// are cleared in finally even if either step throws; ux is left at 49.
        /// </summary>
        public bool AddPolylinePoint(int addX, int addY)
        {
            bool result = false;
            this.tp.ou = Error.OK;
            if (this.editByPoint == false || !this.agn || this.xp == 0 ||
                ((this.selectedObject.Kind != KindOfEdit.Polyline &&
                this.selectedObject.Kind != KindOfEdit.Polygon &&
                this.selectedObject.Kind != KindOfEdit.Pen)))
            {
                this.tp.ou = Error.ObjectLocked;
                return false;
            }
            
            this.ago = true;
            this.uy = true;
            this.ux = 49;
            try
            {
                AppendPolylinePoint(addX, addY);
                result = SetSelectedObjectDrawPoints(this.ty);
            }
            catch
            {
                this.tp.ou = Error.UnknownProblem;
                result = false;
            }
            finally
            {
                this.ago = false;
                this.uy = false;
            }
            return result;
        }

    }
}
