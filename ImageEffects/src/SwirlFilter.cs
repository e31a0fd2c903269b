/*
 * Twists a selected area around its centre. Each pixel inside an ellipse fitted to the selection
 * samples the source at a point that is pulled toward the centre and rotated, with the most
 * rotation at the centre and none at the rim. The filter locks the owner's sourceImage and gets
 * the area and an optional 1-bit mask from AreaSelector. It then clones the source into
 * destinationImage and writes into that clone, so pixels outside the ellipse or masked out keep
 * their values. The finally block releases every lock and discards the result if the method did
 * not finish.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace ImageEffects
{
		internal class SwirlFilter
		{
				private const byte FormatFlag1 = 1;
				private const byte FormatFlag2 = 2;
				private const byte FormatFlag4 = 4;
				private const byte FormatFlag8 = 8;
				private const byte FormatFlag16 = 16;
				private const byte FormatFlag32 = 32;
				private const byte FormatFlag64 = 64;
				/// <summary>
				/// FormatIndexed and FormatDirect are sums of the single flags above (1+2+4 and
				/// 8+16+32+64), and FormatAll is the sum of all seven.
				/// </summary>
				private const byte FormatIndexed = 7;
				private const byte FormatDirect = 120;
				private const byte FormatAll = 127;
				private const byte ByteMin = 0;
				private const byte ByteMax = 255;
				private const double Pi = 3.141592653589793;
				private const double HalfPi = 1.5707963267948966;
				private const double TwoPi = 6.283185307179586;
				private const int DirectionVertical = 0;
				private const int DirectionHorizontal = 1;
				private Gartavan.ImageKit.Effect effect;
				private BitmapPixelAccessor pixelAccessor;
				private AreaSelector areaSelector;
				internal SwirlFilter(
						Gartavan.ImageKit.Effect owner
				)
				{
						effect = owner;
						pixelAccessor = new BitmapPixelAccessor(effect);
						areaSelector = new AreaSelector(effect);
				}

				/// <summary>
				/// angle is in degrees. Returns true only when every row was written. After any
				/// false return, including a cancel, destinationImage is left null.
				/// </summary>
				internal bool ApplySwirl(
						double angle, 
						double power, 
						double radiusScale, 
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
						// It starts at 1 so that, when there is no mask, every pixel in the
						// ellipse is written.
						byte maskValue = 1;
						int pass;
						int x;
						int y;
						int targetX;
						int targetY;
						double centerX;
						double centerY;
						double halfWidth;
						double halfHeight;
						double radius;
						double radiusSquared;
						double dx;
						double dy;
						double sourceX;
						double sourceY;
						double distance;
						double distanceSquared;
						double factor;
						double maxRotation;
						double sin;
						double cos;
						double scaleX = 1d;
						double scaleY = 1d;
						try {
						if (pixelAccessor.LockBitmapData(sourceBitmap = (Bitmap)effect.sourceImage, ref sourceInfo, FormatDirect) && areaSelector.CreateSelectionMask(ref maskBitmap, ref area)) {
						if (maskBitmap == null || pixelAccessor.LockBitmapData(maskBitmap, ref maskInfo, FormatFlag1)) {
						effect.destinationImage = (Image)effect.sourceImage.Clone();
						if (pixelAccessor.LockBitmapData(resultBitmap = (Bitmap)effect.destinationImage, ref resultInfo, FormatDirect)) {
						halfWidth = area.Width * 1d / 2d;
						halfHeight = area.Height * 1d / 2d;
						// The centre lies between pixel indices: an area running from 0 to 100
						// gives centerX 49.5.
						centerX = (area.Left + area.Right - 1) / 2d;
						centerY = (area.Top + area.Bottom - 1) / 2d;
						// Stretches the shorter axis so the ellipse becomes a circle. For a 100x50
						// area, halfWidth is 50 and halfHeight is 25, so scaleY is 2 and the
						// radius is 50.
						if (halfWidth < halfHeight) {
						scaleX = halfHeight / halfWidth;
						scaleY = 1d;
						}
						if (halfWidth > halfHeight) {
						scaleX = 1d;
						scaleY = halfWidth / halfHeight;
						}
						radius = System.Math.Max(
								halfWidth, 
								halfHeight
						);
						// radiusScale multiplies the squared radius, and the distance step divides
						// it back out, so distance runs from 0 at the centre to just under 1 at
						// the rim.
						radiusSquared = radius * radius * radiusScale;
						// Negated and converted to radians, this is the rotation applied at the
						// very centre.
						maxRotation = -angle * Pi / 180d;
						for (y = area.Top; y < area.Bottom; y++) {
						for (x = area.Left; x < area.Right; x++) {
						dx = (x - centerX) * scaleX;
						dy = (y - centerY) * scaleY;
						distanceSquared = dx * dx + dy * dy;
						if (distanceSquared < radiusSquared) {
						distance = System.Math.Sqrt(distanceSquared / radiusScale) / radius;
						// sin(π/2·distance) is at most 1, so this factor shrinks the offset toward
						// the centre. The pull is strongest near the centre and grows with larger
						// |power|.
						factor = System.Math.Pow(
								System.Math.Sin(HalfPi * distance), 
								System.Math.Abs(power)
						);
						dx *= factor;
						dy *= factor;
						// Rotation falls off with the square of the distance from the centre. With
						// angle 90 and distance 0.5 it is -π/2 × 0.25 = -π/8.
						factor = 1d - distance;
						double rotation = maxRotation * factor * factor;
						sin = System.Math.Sin(rotation);
						cos = System.Math.Cos(rotation);
						// The offset is rotated in the circular space, then the axis scale is
						// undone to map it back to image coordinates.
						sourceX = (cos * dx - sin * dy) / scaleX + centerX;
						sourceY = (sin * dx + cos * dy) / scaleY + centerY;
						// The second pass mirrors the sample point through the centre and writes
						// to the point-mirrored target. That target's own first pass computes the
						// same mirrored point, because its offset is the negation of this one.
						for (pass = 0; pass < 2; pass++) {
						if (pass != 0) {
						sourceX = centerX + (centerX - sourceX);
						sourceY = centerY + (centerY - sourceY);
						}
						pixelAccessor.InterpolateRgbPixel(
								(float)sourceX, 
								(float)sourceY, 
								fillRed, 
								fillGreen, 
								fillBlue, 
								ref sourceInfo
						);
						// For 8-bit gray sources the gray level comes back in PaletteIndex, so it
						// is copied to all three channels.
						if (sourceInfo.bGray && sourceInfo.iPixBit == 8) {
						resultInfo.byRed = resultInfo.GreenValue = resultInfo.BlueValue = sourceInfo.PaletteIndex;
						}
						else {
						resultInfo.byRed = sourceInfo.byRed;
						resultInfo.GreenValue = sourceInfo.GreenValue;
						resultInfo.BlueValue = sourceInfo.BlueValue;
						}
						targetX = (pass != 0 ? area.Right - 1 - (x - area.Left) : x);
						targetY = (pass != 0 ? area.Bottom - 1 - (y - area.Top) : y);
						// The mask covers only the area, so it is read at coordinates relative to
						// the area.
						if (maskBitmap != null) {
						pixelAccessor.ReadPixelIndex(
								targetX - area.Left, 
								targetY - area.Top, 
								ref maskInfo
						);
						maskValue = maskInfo.PaletteIndex;
						}
						if (maskValue != 0) {
						pixelAccessor.WritePixel(
								targetX, 
								targetY, 
								ref resultInfo
						);
						}
						}
						}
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
						}
						success = true;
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
						if (success == false && effect.destinationImage != null) {
						effect.destinationImage.Dispose();
						effect.destinationImage = null;
						}
						}
						return (success);
				}
		}
}
