using System;
using System.Drawing;
using System.Drawing.Imaging;
using Gartavan.ImageKit;

namespace ImageEffects
{
    /// <summary>Wave class.</summary>
    internal class RippleEffect
    {
        /// <summary> BIT0 </summary>
        private const byte Bit0 = 0x01;
        /// <summary> BIT1 </summary>
        private const byte Bit1 = 0x02;
        /// <summary> BIT2 </summary>
        private const byte Bit2 = 0x04;
        /// <summary> BIT3 </summary>
        private const byte Bit3 = 0x08;
        /// <summary> BIT4 </summary>
        private const byte Bit4 = 0x10;
        /// <summary> BIT5 </summary>
        private const byte Bit5 = 0x20;
        /// <summary> BIT6 </summary>
        private const byte Bit6 = 0x40;
        /// <summary> BIT2+BIT1+BIT0 </summary>
        private const byte Bits0To2 = 0x07;
        /// <summary> BIT6+BIT5+BIT4+BIT3 </summary>
        private const byte Bits3To6 = 0x78;
        /// <summary> BIT6+BIT5+BIT4+BIT3+BIT2+BIT1+BIT0 </summary>
        private const byte Bits0To6 = 0x7F;
        /// <summary> 0 </summary>
        private const byte MinByte = 0;
        /// <summary> 255 </summary>
        private const byte MaxByte = 255;

        /// <summary> PI </summary>
        private const double Pi = Math.PI;
        /// <summary> PI/2 </summary>
        private const double HalfPi = Math.PI / 2;
        /// <summary> PI*2 </summary>
        private const double TwoPi = Math.PI * 2;

        /// <summary>Effect class objects.</summary>
        private Effect effect = null;
        /// <summary>Bitmap processing functions.</summary>
        private BitmapPixelAccessor bitmapAccessor;
        /// <summary>Pixel processing functions.</summary>
        private AreaSelector areaSelector = null;

        /// <summary>Initializes a new instance of the <see cref="RippleEffect"/> class.</summary>
        /// <param name="effect"><see cref="Effect"/> Class object.</param>
        internal RippleEffect(Effect effect)
        {
            this.effect = effect;
            this.bitmapAccessor = new BitmapPixelAccessor(this.effect);
            this.areaSelector = new AreaSelector(this.effect);
        }

        /// <summary>Waveform processing.</summary>
        /// <param name="amplitude">Amplitude.</param>
        /// <param name="wavelength">Wavelength.</param>
        /// <param name="phase">Wave window position.</param>
        /// <param name="clampToEdge">Whether to clamp the sampling position to the image edges.</param>
        /// <param name="fanShape">Mode of curve shape selection.</param>
        /// <param name="transparency">Transparency.</param>
        /// <param name="changedRegion">Whether or not the changed region.</param>
        /// <param name="backgroundFill">Background fill method.</param>
        /// <returns>True is completed successfully, otherwise false.</returns>
        internal bool ApplyRipple(double amplitude, double wavelength, double phase, bool clampToEdge, bool fanShape, byte transparency, byte changedRegion, byte backgroundFill)
        {
            Bitmap sourceBitmap = null;
            Bitmap destBitmap = null;
            Bitmap maskBitmap = null;
            BMPINFO sourceInfo = new BMPINFO();
            BMPINFO destInfo = new BMPINFO();
            BMPINFO maskInfo = new BMPINFO();
            Rectangle area = new Rectangle();
            bool result = false;

            // Variable.
            int x; int y;
            double centerX; double centerY; double radiusX; double radiusY; double offsetX; double offsetY; double sourceX; double sourceY; double scaleX = 1; double scaleY = 1;
            byte maskValue = 1;

            // Wavelength is a divisor in the wave formula, so zero is rejected before anything is
            // locked or created.
            if (wavelength == 0)
            {
                this.effect.errorStatus = Error.ERR_CMD_ARG;
                goto L0;
            }

            // Gets a bitmap information.
            if (!this.bitmapAccessor.LockBitmapData(sourceBitmap = (Bitmap)this.effect.sourceImage, ref sourceInfo, Bits3To6)) goto L0;

            // Make effective area and get information.
            if (!this.areaSelector.CreateSelectionMask(ref maskBitmap, ref area)) goto L0;

            // Without a mask the whole area rectangle is processed, since maskValue stays 1.
            if (maskBitmap != null)
            {
                if (!this.bitmapAccessor.LockBitmapData(maskBitmap, ref maskInfo, Bit0)) goto L0;
            }

            // Create a copy of the bitmap.
            this.effect.destinationImage = (Image)this.effect.sourceImage.Clone();
            if (!this.bitmapAccessor.LockBitmapData(destBitmap = (Bitmap)this.effect.destinationImage, ref destInfo, Bits3To6)) goto L0;

            // Angle calculation.
            phase = phase * (Math.PI / 180.0f);
            // The wavelength is doubled, so one full sine period spans twice the given value in
            // distance.
            wavelength = wavelength * 2;

            // Prepare image align processing.
            centerX = (area.Right + area.Left) * 0.5f;
            centerY = (area.Bottom + area.Top) * 0.5f;
            radiusX = (area.Right - area.Left) * 0.5f;
            radiusY = (area.Bottom - area.Top) * 0.5f;
            // The shorter axis is stretched to the longer one so rings are circles relative to the
            // area, e.g. a 200 by 100 area gives scaleY 2.
            if (radiusX < radiusY)
            {
                scaleX = radiusY / radiusX;
                scaleY = 1;
            }
            if (radiusX > radiusY)
            {
                scaleX = 1;
                scaleY = radiusX / radiusY;
            }

            for (y = area.Top; y < area.Bottom; y++)
            {
                for (x = area.Left; x < area.Right; x++)
                {
                    if (maskBitmap != null)
                    {
                        // Mask coordinates are relative to the area's top-left corner, not the
                        // image.
                        this.bitmapAccessor.ReadPixelIndex(x - area.Left, y - area.Top, ref maskInfo);
                        maskValue = maskInfo.PaletteIndex;
                    }

                    if (maskValue != 0)
                    {
                        // X axis center height.
                        offsetX = (x - centerX) * scaleX;

                        // Y axis center height.
                        offsetY = (y - centerY) * scaleY;

                        // Hypotenuse.
                        double distance = Math.Sqrt(offsetX*offsetX + offsetY*offsetY);

                        if (fanShape)
                        {
                            // Fan.
                            double fanShift = amplitude * Math.Abs(Math.Sin(distance / wavelength * TwoPi + phase));
                            sourceX = (fanShift * offsetX / scaleX) + centerX;
                            sourceY = (fanShift * offsetY / scaleY) + centerY;
                        }
                        else
                        {
                            // Ripple mode adds the same signed shift to both offsets before
                            // undoing the axis scale.
                            double shift = amplitude * Math.Sin(distance / wavelength * TwoPi + phase);
                            sourceX = ((shift + offsetX)) / scaleX + centerX;
                            sourceY = ((shift + offsetY)) / scaleY + centerY;
                        }

                        if (clampToEdge)
                        {
                            // Clamping uses one less than the last index so the interpolation's
                            // right and lower neighbours stay inside the image.
                            sourceX = sourceX > sourceInfo.cxPixMax - 1 ? sourceInfo.cxPixMax - 1 : sourceX < 0 ? 0 : sourceX;
                            sourceY = sourceY > sourceInfo.cyPixMax - 1 ? sourceInfo.cyPixMax - 1 : sourceY < 0 ? 0 : sourceY;
                        }

                        // Gets the pixels of the source image.
                        this.bitmapAccessor.InterpolatePixel((float)sourceX, (float)sourceY, ref sourceInfo);

                        // Sets the pixels of the destination image.
                        if (sourceInfo.bGray && sourceInfo.iPixBit == 8) { destInfo.byRed = destInfo.GreenValue = destInfo.BlueValue = sourceInfo.PaletteIndex; }
                        else { destInfo.byRed = sourceInfo.byRed; destInfo.GreenValue = sourceInfo.GreenValue; destInfo.BlueValue = sourceInfo.BlueValue; }
                        this.bitmapAccessor.WritePixel(x, y, ref destInfo);
                    }
                }

                // Callback.
                if (!this.effect.ReportProgress(y - area.Top, area.Height - 1, 0, 100))
                {
                    this.effect.errorStatus = Error.ERR_CANCEL;
                    goto L0;
                }
            }

            result = true;
        L0:
            this.bitmapAccessor.UnlockBitmapData(destBitmap, ref destInfo);
            this.bitmapAccessor.UnlockBitmapData(sourceBitmap, ref sourceInfo);

            if (maskBitmap != null)
            {
                this.bitmapAccessor.UnlockBitmapData(maskBitmap, ref maskInfo);
                maskBitmap.Dispose();
            }

            // If there is an error.
            if (!result)
            {
                if (this.effect.destinationImage != null)
                {
                    this.effect.destinationImage.Dispose();
                    this.effect.destinationImage = null;
                }
            }

            return result;
        }
    }
}
