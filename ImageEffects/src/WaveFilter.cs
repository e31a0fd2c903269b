/*
 * Shifts the pixels of a selected area along one axis by a periodic offset, either a sine or a
 * triangle wave, whose phase advances along the other axis. Like the other filters, it locks the
 * owner's sourceImage, gets the area and an optional 1-bit mask from AreaSelector, and writes into
 * a clone held in destinationImage, so unselected pixels keep their values. For each pixel it
 * rounds its displaced position and the next displaced position. When the two differ, it averages
 * the source pixels between them; otherwise it blends the two nearest source pixels linearly.
 * Depending on edgeMode, samples outside the area are clamped, wrapped or replaced by the fill
 * colour.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace ImageEffects
{
		internal class WaveFilter
		{
				/// <summary>
				/// FormatIndexed and FormatDirect are sums of the single flags above, and FormatAll
				/// is the sum of all seven.
				/// </summary>
				private const byte FormatFlag1 = 1;
				private const byte FormatFlag2 = 2;
				private const byte FormatFlag4 = 4;
				private const byte FormatFlag8 = 8;
				private const byte FormatFlag16 = 16;
				private const byte FormatFlag32 = 32;
				private const byte FormatFlag64 = 64;
				private const byte FormatIndexed = 7;
				private const byte FormatDirect = 120;
				private const byte FormatAll = 127;
				private const byte ByteMin = 0;
				private const byte ByteMax = 255;
				private const double Pi = 3.141592653589793;
				private const double HalfPi = 1.5707963267948966;
				private const double TwoPi = 6.283185307179586;
				/// <summary>
				/// These are the only accepted values for the direction argument; any other value
				/// fails with Error.Parameter.
				/// </summary>
				private const int DirectionVertical = 0;
				private const int DirectionHorizontal = 1;
				private Gartavan.ImageKit.Effect effect;
				private BitmapPixelAccessor pixelAccessor;
				private AreaSelector areaSelector;
				internal WaveFilter(
						Gartavan.ImageKit.Effect owner
				)
				{
						effect = owner;
						pixelAccessor = new BitmapPixelAccessor(effect);
						areaSelector = new AreaSelector(effect);
				}

				/// <summary>
				/// direction picks the axis that is displaced, and pattern is 0 for sine or 1 for
				/// triangle. edgeMode 1 clamps, 2 wraps, and any other value fills out-of-area
				/// samples with the fill colour. Returns true only when all rows were written;
				/// after any false return destinationImage is null.
				/// </summary>
				internal bool ApplyWave(
						int direction, 
						int pattern, 
						int wavelength, 
						int amplitude, 
						double phase, 
						int edgeMode, 
						byte fillRed, 
						byte fillGreen, 
						byte fillBlue
				)
				{
						Bitmap sourceBitmap = null;
						Bitmap resultBitmap = null;
						Bitmap maskBitmap = null;
						Gartavan.ImageKit.BMPINFO sourceInfo = new Gartavan.ImageKit.BMPINFO();
						Gartavan.ImageKit.BMPINFO resultInfo = new Gartavan.ImageKit.BMPINFO();
						Gartavan.ImageKit.BMPINFO maskInfo = new Gartavan.ImageKit.BMPINFO();
						Rectangle area = new Rectangle();
						bool success = false;
						// It starts at 1 so that, without a mask, every pixel in the area is
						// processed.
						byte maskValue = 1;
						try {
						// The parameter checks run before any lock. The finally block still runs
						// and disposes any existing destinationImage.
						if (direction != 0 && direction != 1) {
								effect.errorStatus = Gartavan.ImageKit.Error.Parameter;
						} else { if (pattern != 0 && pattern != 1) {
								effect.errorStatus = Gartavan.ImageKit.Error.Parameter;
						} else { if (pixelAccessor.LockBitmapData(sourceBitmap = (Bitmap)effect.sourceImage, ref sourceInfo, FormatDirect) && areaSelector.CreateSelectionMask(
								ref maskBitmap, 
								ref area
						)) {
						if (maskBitmap == null || pixelAccessor.LockBitmapData(
								maskBitmap, 
								ref maskInfo, 
								1
						)) {
						effect.destinationImage = (Image)effect.sourceImage.Clone();
						if (pixelAccessor.LockBitmapData(resultBitmap = (Bitmap)effect.destinationImage, ref resultInfo, FormatDirect)) {
						// Wavelength is kept at least 1 so the divisions below stay finite, and
						// amplitude is kept non-negative. phase is clamped to 0..1 and becomes an
						// offset in pixels: phase 0.25 with wavelength 40 shifts by 10.
						wavelength = wavelength < 1 ? 1 : wavelength;
						amplitude = amplitude < 0 ? 0 : amplitude;
						phase = (phase < 0d ? 0d : (phase > 1d ? 1d : phase)) * wavelength;
						byte red1;
						byte green1;
						byte blue1;
						byte red2;
						byte green2;
						byte blue2;
						int index;
						int sampleIndex;
						int count;
						int x;
						int y;
						int red;
						int green;
						int blue;
						int relX;
						int relY;
						int x1;
						int y1;
						int x2;
						int y2;
						int xStart;
						int yStart;
						int xEnd;
						int yEnd;
						double fraction;
						double posX;
						double posY;
						double nextPosX;
						// In vertical mode each column moves up or down by an amount that depends
						// on the column's position across the area.
						if (direction == DirectionVertical) {
						y = area.Top;
						while (y < area.Bottom) {
						x = area.Left;
						while (x < area.Right) {
						if (maskBitmap != null) {
						pixelAccessor.ReadPixelIndex(
								x - area.Left, 
								y - area.Top, 
								ref maskInfo
						);
						maskValue = maskInfo.PaletteIndex;
						}
						if (maskValue != 0) {
						relX = x - area.Left;
						relY = y - area.Top;
						double nextPosY;
						if (pattern == 0) {
						// posY is where this pixel samples. nextPosY is the sample position one
						// step further along both axes, so the two positions bound the rows this
						// pixel covers.
						posY = amplitude * System.Math.Sin((relX + phase) * TwoPi / wavelength) + y;
						nextPosY = amplitude * System.Math.Sin((relX + phase + 1d) * TwoPi / wavelength) + y + 1d;
						} else {
						// This triangle wave goes from 1 down to -1 and back over one wavelength:
						// at the start of a period |0·4−2|−1 = 1, and halfway through |2−2|−1 =
						// −1.
						posY = amplitude * (System.Math.Abs((relX + phase) % wavelength / wavelength * 4d - 2d) - 1d) + y;
						nextPosY = amplitude * (System.Math.Abs((relX + phase + 1d) % wavelength / wavelength * 4d - 2d) - 1d) + y + 1d;
						}
						// Both positions are rounded half away from zero by adding or subtracting
						// 0.5 before truncating.
						nextPosY = nextPosY < 0d ? nextPosY - 0.5 : nextPosY + 0.5;
						y1 = (int)(posY < 0d ? posY - 0.5 : posY + 0.5);
						y2 = (int)nextPosY;
						// With amplitude 0, posY is y and nextPosY rounds to y+1, so the span is
						// the single row y and the pixel is copied unchanged.
						if (y2 - y1 != 0) {
						// The span leaves out one end so that neighbouring pixels do not share
						// rows: it is y1 to y2−1 when rising and y2+1 to y1 when falling.
						yStart = (y1 <= y2 ? y1 : y2 + 1);
						yEnd = (y1 <= y2 ? y2 - 1 : y1);
						index = yStart;
						int zero = 0;
						blue = zero;
						green = zero;
						red = zero;
						while (index <= yEnd) {
						// Edge handling for each sample: clamp to the first or last row of the
						// area, wrap by the area height, or keep the index and let the fill colour
						// stand in.
						switch (edgeMode) {
						case 1: 
						sampleIndex = (index < area.Top ? area.Top : (index > area.Bottom - 1 ? area.Bottom - 1 : index));
						break;
						case 2: 
						sampleIndex = index;
						while (sampleIndex < area.Top) {
						sampleIndex += area.Height;
						}
						while (sampleIndex > area.Bottom - 1) {
						sampleIndex -= area.Height;
						}
						break;
						default: 
						sampleIndex = index;
						break;
						}
						// Only the default edge mode can fall outside the area here, because
						// clamping and wrapping always land inside it.
						if (sampleIndex >= area.Top && sampleIndex < area.Bottom) {
						pixelAccessor.ReadPixelIndex(
								x, 
								sampleIndex, 
								ref sourceInfo
						);
						red += sourceInfo.byRed;
						green += sourceInfo.GreenValue;
						blue += sourceInfo.BlueValue;
						}
						else {
						red += fillRed;
						green += fillGreen;
						blue += fillBlue;
						}
						index++;
						}
						// count is already at least 1 by construction, and the guard keeps it from
						// ever reaching zero in the division.
						count = yEnd - yStart + 1;
						if (count < 1) {
						count = 1;
						}
						red /= count;
						green /= count;
						blue /= count;
						}
						else {
						// When both positions round to the same row, the pixel blends the two rows
						// around the exact position instead.
						switch (edgeMode) {
						case 1: 
						// posY is clamped to the area. At the last row y2 equals y1, so only that
						// row contributes.
						posY = (posY < area.Top ? area.Top : (posY > area.Bottom - 1 ? area.Bottom - 1 : posY));
						fraction = posY - (int)posY;
						y1 = (int)posY;
						y2 = (y1 >= area.Bottom - 1 ? area.Bottom - 1 : y1 + 1);
						break;
						case 2: 
						// posY is shifted by whole area heights until it lies within the area's
						// rows.
						while (posY < area.Top) {
						posY += area.Height;
						}
						while (posY > area.Bottom - 1) {
						posY -= area.Height;
						}
						fraction = posY - (int)posY;
						y1 = (int)posY;
						y2 = (y1 >= area.Bottom - 1 ? area.Bottom - 1 : y1 + 1);
						break;
						default: 
						// Without clamping, posY can be negative, where truncation rounds toward
						// zero. The fraction and the rows are both corrected, so −0.3 gives rows
						// −1 and 0 with fraction 0.7.
						fraction = posY - (int)posY;
						if (fraction < 0d) {
						fraction++;
						}
						y1 = (posY < 0d ? (int)(posY - 1d) : (int)posY);
						y2 = (posY < 0d ? (int)posY : y1 + 1);
						break;
						}
						// A row outside the area takes the fill colour instead of being read.
						if (y1 >= area.Top && y1 < area.Bottom) {
						pixelAccessor.ReadPixelIndex(
								x, 
								y1, 
								ref sourceInfo
						);
						red1 = sourceInfo.byRed;
						green1 = sourceInfo.GreenValue;
						blue1 = sourceInfo.BlueValue;
						}
						else {
						red1 = fillRed;
						green1 = fillGreen;
						blue1 = fillBlue;
						}
						if (y2 >= area.Top && y2 < area.Bottom) {
						pixelAccessor.ReadPixelIndex(
								x, 
								y2, 
								ref sourceInfo
						);
						red2 = sourceInfo.byRed;
						green2 = sourceInfo.GreenValue;
						blue2 = sourceInfo.BlueValue;
						}
						else {
						red2 = fillRed;
						green2 = fillGreen;
						blue2 = fillBlue;
						}
						// Linear blend, truncated: fraction 0.25 between 100 and 200 gives 125.
						red = (int)((1d - fraction) * red1 + fraction * red2);
						green = (int)((1d - fraction) * green1 + fraction * green2);
						blue = (int)((1d - fraction) * blue1 + fraction * blue2);
						}
						// Every value is an average or blend of byte values, so it lies within
						// 0..255 and the casts do not wrap.
						resultInfo.byRed = (byte)red;
						resultInfo.GreenValue = (byte)green;
						resultInfo.BlueValue = (byte)blue;
						pixelAccessor.WritePixel(
								x, 
								y, 
								ref resultInfo
						);
						}
						x++;
						}
						// Progress is reported once per row. A false return cancels the run, and
						// the finally block then discards the partial result.
						if (effect.ReportProgress(
								y - area.Top, 
								area.Height - 1, 
								0, 
								100
						) == false) {
						effect.errorStatus = Gartavan.ImageKit.Error.Cancel;
						return false;
						}
						y++;
						}
						}
						// Horizontal mode follows the same steps with rows and columns swapped.
						// The offset depends on relY and is applied to x, with area.Left, Right
						// and Width used in place of Top, Bottom and Height.
						if (direction == DirectionHorizontal) {
						y = area.Top;
						while (y < area.Bottom) {
						x = area.Left;
						while (x < area.Right) {
						if (maskBitmap != null) {
						pixelAccessor.ReadPixelIndex(
								x - area.Left, 
								y - area.Top, 
								ref maskInfo
						);
						maskValue = maskInfo.PaletteIndex;
						}
						if (maskValue != 0) {
						relX = x - area.Left;
						relY = y - area.Top;
						if (pattern == 0) {
						posX = amplitude * System.Math.Sin((relY + phase) * TwoPi / wavelength) + x;
						nextPosX = amplitude * System.Math.Sin((relY + phase + 1d) * TwoPi / wavelength) + x + 1d;
						}
						else {
						posX = amplitude * (System.Math.Abs((relY + phase) % wavelength / wavelength * 4d - 2d) - 1d) + x;
						nextPosX = amplitude * (System.Math.Abs((relY + phase + 1d) % wavelength / wavelength * 4d - 2d) - 1d) + x + 1d;
						}
						// Rounded half away from zero, as in the vertical branch.
						nextPosX = nextPosX < 0d ? nextPosX - 0.5 : nextPosX + 0.5;
						x1 = (int)(posX < 0d ? posX - 0.5 : posX + 0.5);
						x2 = (int)nextPosX;
						// When the rounded positions differ, the columns between them are
						// averaged, leaving out one end as in the vertical case.
						if (x2 - x1 != 0) {
						xStart = (x1 <= x2 ? x1 : x2 + 1);
						xEnd = (x1 <= x2 ? x2 - 1 : x1);
						index = xStart;
						int zero = 0;
						blue = zero;
						green = zero;
						red = zero;
						while (index <= xEnd) {
						// The column index is clamped, wrapped by the area width, or left as it is
						// for the fill colour to apply.
						switch (edgeMode) {
						case 1: 
						sampleIndex = (index < area.Left ? area.Left : (index > area.Right - 1 ? area.Right - 1 : index));
						break;
						case 2: 
						sampleIndex = index;
						while (sampleIndex < area.Left) {
						sampleIndex += area.Width;
						}
						while (sampleIndex > area.Right - 1) {
						sampleIndex -= area.Width;
						}
						break;
						default: 
						sampleIndex = index;
						break;
						}
						// Only the default edge mode can reach a column outside the area.
						if (sampleIndex >= area.Left && sampleIndex < area.Right) {
						pixelAccessor.ReadPixelIndex(
								sampleIndex, 
								y, 
								ref sourceInfo
						);
						red += sourceInfo.byRed;
						green += sourceInfo.GreenValue;
						blue += sourceInfo.BlueValue;
						}
						else {
						red += fillRed;
						green += fillGreen;
						blue += fillBlue;
						}
						index++;
						}
						count = xEnd - xStart + 1;
						if (count < 1) {
						count = 1;
						}
						red /= count;
						green /= count;
						blue /= count;
						}
						else {
						// When both positions round to the same column, the two columns around
						// posX are blended, with the same edge rules as the vertical branch.
						switch (edgeMode) {
						case 1: 
						posX = (posX < area.Left ? area.Left : (posX > area.Right - 1 ? area.Right - 1 : posX));
						fraction = posX - (int)posX;
						x1 = (int)posX;
						x2 = (x1 >= area.Right - 1 ? area.Right - 1 : x1 + 1);
						break;
						case 2: 
						while (posX < area.Left) {
						posX += area.Width;
						}
						while (posX > area.Right - 1) {
						posX -= area.Width;
						}
						fraction = posX - (int)posX;
						x1 = (int)posX;
						x2 = (x1 >= area.Right - 1 ? area.Right - 1 : x1 + 1);
						break;
						default: 
						fraction = posX - (int)posX;
						if (fraction < 0d) {
						fraction++;
						}
						x1 = (posX < 0d ? (int)(posX - 1d) : (int)posX);
						x2 = (posX < 0d ? (int)posX : x1 + 1);
						break;
						}
						// A column outside the area takes the fill colour.
						if (x1 >= area.Left && x1 < area.Right) {
						pixelAccessor.ReadPixelIndex(
								x1, 
								y, 
								ref sourceInfo
						);
						red1 = sourceInfo.byRed;
						green1 = sourceInfo.GreenValue;
						blue1 = sourceInfo.BlueValue;
						}
						else {
						red1 = fillRed;
						green1 = fillGreen;
						blue1 = fillBlue;
						}
						if (x2 >= area.Left && x2 < area.Right) {
						pixelAccessor.ReadPixelIndex(
								x2, 
								y, 
								ref sourceInfo
						);
						red2 = sourceInfo.byRed;
						green2 = sourceInfo.GreenValue;
						blue2 = sourceInfo.BlueValue;
						}
						else {
						red2 = fillRed;
						green2 = fillGreen;
						blue2 = fillBlue;
						}
						// The blend is truncated to an int, as in the vertical branch.
						red = (int)((1d - fraction) * red1 + fraction * red2);
						green = (int)((1d - fraction) * green1 + fraction * green2);
						blue = (int)((1d - fraction) * blue1 + fraction * blue2);
						}
						resultInfo.byRed = (byte)red;
						resultInfo.GreenValue = (byte)green;
						resultInfo.BlueValue = (byte)blue;
						pixelAccessor.WritePixel(
								x, 
								y, 
								ref resultInfo
						);
						}
						x++;
						}
						// A cancel here also leaves destinationImage null through the finally
						// block.
						if (effect.ReportProgress(
								y - area.Top, 
								area.Height - 1, 
								0, 
								100
						) == false) {
						effect.errorStatus = Gartavan.ImageKit.Error.Cancel;
						return false;
						}
						y++;
						}
						}
						success = true;
						}
						}
						}
						}
						}
						}
						finally {
						// The locks are released before the destination can be disposed below.
						pixelAccessor.UnlockBitmapData(resultBitmap, ref resultInfo);
						pixelAccessor.UnlockBitmapData(sourceBitmap, ref sourceInfo);
						if (maskBitmap != null) {
						pixelAccessor.UnlockBitmapData(maskBitmap, ref maskInfo);
						maskBitmap.Dispose();
						}
						// On failure or cancel, the partial result is disposed so that the caller
						// never sees a half-built image in destinationImage.
						if (success == false && effect.destinationImage != null) {
						effect.destinationImage.Dispose();
						effect.destinationImage = null;
						}
						}
						return (success);
				}
		}
}
