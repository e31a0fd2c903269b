/*
 * Two operations built on luma. ApplyTextMask shifts the brightness of the pixels under a mask,
 * and draws that mask from text when none is given. ApplyDifferenceMask marks, in a new 1-bit
 * image, the pixels whose luma in the second image minus that in the first reaches a threshold;
 * the two images must be the same size. Both methods lock their inputs and fill nine 256-entry
 * lookup tables through ColorSpaceConverter.BuildYCbCrTables. They then add up table entries for
 * each channel to get Y, Cr and Cb. Results go into the owner's destinationImage, which is
 * disposed and set to null if the method does not finish.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace ImageEffects
{
		internal class YcbcrFilter
		{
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
				/// <summary>
				/// Full-range YCbCr coefficients. The inverse coefficients below turn the adjusted
				/// luma and the chroma back into RGB.
				/// </summary>
				private const double YFromRed = 0.299;
				private const double YFromGreen = 0.587;
				private const double YFromBlue = 0.114;
				private const double CrFromRed = 0.5;
				private const double CrFromGreen = -0.41869;
				private const double CrFromBlue = -0.08131;
				private const double CbFromRed = -0.16874;
				private const double CbFromGreen = -0.33126;
				private const double CbFromBlue = 0.5;
				private const double RedFromCr = 1.402;
				private const double GreenFromCb = 0.34414;
				private const double GreenFromCr = 0.71414;
				private const double BlueFromCb = 1.772;
				private const byte ByteMin = 0;
				private const byte ByteMax = 255;
				private Gartavan.ImageKit.Effect effect;
				private BitmapPixelAccessor pixelAccessor;
				private AreaSelector areaSelector;
				private ColorSpaceConverter colorConverter;
				internal YcbcrFilter(
						Gartavan.ImageKit.Effect owner
				)
				{
						effect = owner;
						pixelAccessor = new BitmapPixelAccessor(effect);
						areaSelector = new AreaSelector(effect);
						colorConverter = new ColorSpaceConverter(effect);
				}

				/// <summary>
				/// A given mask is a 1-bit image placed over the source at textArea's origin, and
				/// it is not disposed here. If mask is null, text is drawn in font into a mask the
				/// size of textArea. brightness is clamped to -20..20 and added to luma.
				/// </summary>
				internal bool ApplyTextMask(
						Image source, 
						Image mask, 
						string text, 
						Font font, 
						Rectangle textArea, 
						int brightness
				)
				{
						Bitmap sourceBitmap = null;
						Bitmap resultBitmap = null;
						Bitmap maskBitmap = null;
						Bitmap textBitmap = null;
						Gartavan.ImageKit.BMPINFO sourceInfo = new Gartavan.ImageKit.BMPINFO();
						Gartavan.ImageKit.BMPINFO resultInfo = new Gartavan.ImageKit.BMPINFO();
						Gartavan.ImageKit.BMPINFO maskInfo = new Gartavan.ImageKit.BMPINFO();
						Gartavan.ImageKit.BMPINFO textInfo = new Gartavan.ImageKit.BMPINFO();
						bool success = false;
						byte maskValue = 1;
						byte red;
						byte green;
						byte blue;
						int x;
						int y;
						int destX;
						int destY;
						int luma;
						int chromaRed;
						int chromaBlue;
						int adjustedLuma;
						int newRed;
						int newGreen;
						int newBlue;
						double[] lumaRed = new double[256];
						double[] lumaGreen = new double[256];
						double[] lumaBlue = new double[256];
						double[] crRed = new double[256];
						double[] crGreen = new double[256];
						double[] crBlue = new double[256];
						double[] cbRed = new double[256];
						double[] cbGreen = new double[256];
						double[] cbBlue = new double[256];
						brightness = brightness > 20 ? 20 : (brightness < -20 ? -20 : brightness);
						try {
						// If the source cannot be locked, nothing else runs and the method returns
						// false.
						if (pixelAccessor.LockBitmapData(sourceBitmap = (Bitmap)source, ref sourceInfo, FormatFlag32)) {
						if ((maskBitmap = (Bitmap)mask) == null) {
						try {
						textBitmap = new Bitmap(
								textArea.Width, 
								textArea.Height, 
								PixelFormat.Format24bppRgb
						);
						}
						catch {
						effect.errorStatus = Gartavan.ImageKit.Error.MemoryLimit;
						return false;
						}
						// The text is drawn in white so that the red-channel test below can find
						// it.
						Graphics.FromImage(textBitmap).DrawString(
								text, 
								font, 
								new SolidBrush(Color.White), 
								new Rectangle(
										0, 
										0, 
										textArea.Width, 
										textArea.Height
								)
						);
						try {
						maskBitmap = new Bitmap(
								textArea.Width, 
								textArea.Height, 
								PixelFormat.Format1bppIndexed
						);
						}
						catch {
						effect.errorStatus = Gartavan.ImageKit.Error.MemoryLimit;
						return false;
						}
						bool textLocked = pixelAccessor.LockBitmapData(
								textBitmap, 
								ref textInfo, 
								FormatFlag32
						);
						bool maskLocked = pixelAccessor.LockBitmapData(
								maskBitmap, 
								ref maskInfo, 
								FormatFlag1
						);
						if (textLocked && maskLocked) {
						textInfo.bPalRgb = maskInfo.bPalRgb = false;
						y = 0;
						for (; y < textArea.Height; y++) {
						x = 0;
						for (; x < textArea.Width; x++) {
						pixelAccessor.ReadPixelIndex(
								x, 
								y, 
								ref textInfo
						);
						// Any pixel with a nonzero red channel becomes a set mask bit; all other
						// pixels become clear bits.
						maskInfo.PaletteIndex = (byte)(textInfo.byRed != 0 ? 1 : 0);
						pixelAccessor.WritePixel(
								x, 
								y, 
								ref maskInfo
						);
						}
						}
						}
						// Both bitmaps are unlocked here because the mask is locked again below
						// and the text bitmap is no longer read.
						pixelAccessor.UnlockBitmapData(
								maskBitmap, 
								ref maskInfo
						);
						pixelAccessor.UnlockBitmapData(
								textBitmap, 
								ref textInfo
						);
						}
						if (pixelAccessor.LockBitmapData(
								maskBitmap, 
								ref maskInfo, 
								FormatFlag1
						)) {
						// The clone keeps unchanged every pixel that is outside the mask or
						// outside the source bounds.
						effect.destinationImage = (Image)source.Clone();
						if (pixelAccessor.LockBitmapData(resultBitmap = (Bitmap)effect.destinationImage, ref resultInfo, FormatAll)) {
						colorConverter.BuildYCbCrTables(
								ref lumaRed, 
								ref lumaGreen, 
								ref lumaBlue, 
								ref crRed, 
								ref crGreen, 
								ref crBlue, 
								ref cbRed, 
								ref cbGreen, 
								ref cbBlue
						);
						y = 0;
						// The loop runs over the mask, not the source. Each mask pixel maps to the
						// source at an offset of textArea.X, textArea.Y and is skipped if it lands
						// outside.
						for (; y < maskInfo.PixelHeight; y++) {
						x = 0;
						for (; x < maskInfo.PixelWidth; x++) {
						if (maskBitmap != null) {
						pixelAccessor.ReadPixelIndex(
								x, 
								y, 
								ref maskInfo
						);
						maskValue = maskInfo.PaletteIndex;
						}
						if (maskValue != 0) {
						destX = x + textArea.X;
						destY = y + textArea.Y;
						if (destX >= 0 && destX <= sourceInfo.cxPixMax) {
						if (destY >= 0 && destY <= sourceInfo.cyPixMax) {
						pixelAccessor.ReadPixelIndex(
								destX, 
								destY, 
								ref sourceInfo
						);
						red = sourceInfo.byRed;
						green = sourceInfo.GreenValue;
						blue = sourceInfo.BlueValue;
						// Y, Cr and Cb are each the rounded sum of three per-channel table
						// entries.
						luma = pixelAccessor.RoundToInt(lumaRed[red] + lumaGreen[green] + lumaBlue[blue]);
						chromaRed = pixelAccessor.RoundToInt(crRed[red] + crGreen[green] + crBlue[blue]);
						chromaBlue = pixelAccessor.RoundToInt(cbRed[red] + cbGreen[green] + cbBlue[blue]);
						// Pixels whose shifted luma would leave 0..255 stay as they are: luma 250
						// with brightness 10 is skipped.
						if (luma + brightness >= 0 && luma + brightness <= 255) {
						adjustedLuma = luma + brightness;
						// For a gray pixel whose Cr and Cb round to 0, every channel becomes the
						// shifted luma: 100 with brightness 20 gives 120.
						newRed = pixelAccessor.RoundToInt(adjustedLuma + RedFromCr * chromaRed);
						newGreen = pixelAccessor.RoundToInt(
								adjustedLuma - GreenFromCb * chromaBlue - GreenFromCr * chromaRed
						);
						newBlue = pixelAccessor.RoundToInt(adjustedLuma + BlueFromCb * chromaBlue);
						// Chroma can push a channel past the byte range even when luma fits, so
						// each channel is clamped.
						newRed = newRed > 255 ? 255 : (newRed < 0 ? 0 : newRed);
						newGreen = newGreen > 255 ? 255 : (newGreen < 0 ? 0 : newGreen);
						newBlue = newBlue > 255 ? 255 : (newBlue < 0 ? 0 : newBlue);
						resultInfo.byRed = (byte)newRed;
						resultInfo.GreenValue = (byte)newGreen;
						resultInfo.BlueValue = (byte)newBlue;
						pixelAccessor.WritePixel(
								destX, 
								destY, 
								ref resultInfo
						);
						}
						}
						}
						}
						}
						// Progress is reported once per mask row; a false return cancels the run,
						// and the result is discarded.
						if (effect.ReportProgress(
								y, 
								maskInfo.cyPixMax, 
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
						pixelAccessor.UnlockBitmapData(resultBitmap, ref resultInfo);
						pixelAccessor.UnlockBitmapData(sourceBitmap, ref sourceInfo);
						pixelAccessor.UnlockBitmapData(maskBitmap, ref maskInfo);
						// Only the bitmaps created here are disposed; a mask passed in by the
						// caller is left to the caller.
						if (mask == null) {
						if (textBitmap != null) textBitmap.Dispose();
						if (maskBitmap != null) maskBitmap.Dispose();
						}
						if (success == false && effect.destinationImage != null) {
						effect.destinationImage.Dispose();
						effect.destinationImage = null;
						}
						}
						return (success);
				}

				/// <summary>
				/// threshold is clamped to -20..20. If the two images differ in width or height,
				/// the method fails with Error.SameSize and returns false.
				/// </summary>
				internal bool ApplyDifferenceMask(
						Image first, 
						Image second, 
						int threshold
				)
				{
						Bitmap firstBitmap = null;
						Bitmap secondBitmap = null;
						Bitmap maskBitmap = null;
						Gartavan.ImageKit.BMPINFO firstInfo = new Gartavan.ImageKit.BMPINFO();
						Gartavan.ImageKit.BMPINFO secondInfo = new Gartavan.ImageKit.BMPINFO();
						Gartavan.ImageKit.BMPINFO maskInfo = new Gartavan.ImageKit.BMPINFO();
						bool success = false;
						int x;
						int y;
						int firstLuma;
						double[] lumaRed = new double[256];
						double[] lumaGreen = new double[256];
						double[] lumaBlue = new double[256];
						double[] crRed = new double[256];
						double[] crGreen = new double[256];
						double[] crBlue = new double[256];
						double[] cbRed = new double[256];
						double[] cbGreen = new double[256];
						double[] cbBlue = new double[256];
						threshold = threshold > 20 ? 20 : (threshold < -20 ? -20 : threshold);
						try {
						if (pixelAccessor.LockBitmapData(firstBitmap = (Bitmap)first, ref firstInfo, FormatFlag32)) {
						if (pixelAccessor.LockBitmapData(secondBitmap = (Bitmap)second, ref secondInfo, FormatFlag32)) {
						if (firstInfo.PixelWidth != secondInfo.PixelWidth || firstInfo.PixelHeight != secondInfo.PixelHeight) {
						effect.errorStatus = Gartavan.ImageKit.Error.SameSize;
						}
						else { try {
						// The mask is created at the second image's size. If allocation fails, the
						// method returns false with Error.MemoryLimit.
						effect.destinationImage = new Bitmap(
								secondInfo.PixelWidth, 
								secondInfo.PixelHeight, 
								PixelFormat.Format1bppIndexed
						);
						}
						catch {
						effect.errorStatus = Gartavan.ImageKit.Error.MemoryLimit;
						return false;
						}
						if (pixelAccessor.LockBitmapData(maskBitmap = (Bitmap)effect.destinationImage, ref maskInfo, FormatFlag1)) {
						maskInfo.bPalRgb = false;
						maskBitmap.SetResolution(
								firstBitmap.HorizontalResolution, 
								firstBitmap.VerticalResolution
						);
						colorConverter.BuildYCbCrTables(
								ref lumaRed, 
								ref lumaGreen, 
								ref lumaBlue, 
								ref crRed, 
								ref crGreen, 
								ref crBlue, 
								ref cbRed, 
								ref cbGreen, 
								ref cbBlue
						);
						for (y = 0; y < secondInfo.PixelHeight; y++) {
						for (x = 0; x < secondInfo.PixelWidth; x++) {
						pixelAccessor.ReadPixelIndex(
								x, 
								y, 
								ref firstInfo
						);
						firstLuma = pixelAccessor.RoundToInt(lumaRed[firstInfo.byRed] + lumaGreen[firstInfo.GreenValue] + lumaBlue[firstInfo.BlueValue]);
						pixelAccessor.ReadPixelIndex(
								x, 
								y, 
								ref secondInfo
						);
						// The test is signed, second minus first. With threshold 5, luma 100 then
						// 106 sets the bit, but 100 then 90 does not. A negative threshold also
						// accepts slight darkening.
						if (pixelAccessor.RoundToInt(lumaRed[secondInfo.byRed] + lumaGreen[secondInfo.GreenValue] + lumaBlue[secondInfo.BlueValue]) - firstLuma >= threshold) {
						// Only pixels that pass the test are written; the rest are never touched.
						maskInfo.PaletteIndex = 1;
						pixelAccessor.WritePixel(
								x, 
								y, 
								ref maskInfo
						);
						}
						}
						if (effect.ReportProgress(
								y, 
								firstInfo.cyPixMax, 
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
						}
						finally {
						// maskBitmap is the destination itself, so it is unlocked before the
						// failure path below can dispose it.
						pixelAccessor.UnlockBitmapData(
								maskBitmap, 
								ref maskInfo
						);
						pixelAccessor.UnlockBitmapData(
								firstBitmap, 
								ref firstInfo
						);
						pixelAccessor.UnlockBitmapData(
								secondBitmap, 
								ref secondInfo
						);
						if (success == false && effect.destinationImage != null) {
						effect.destinationImage.Dispose();
						effect.destinationImage = null;
						}
						}
						return (success);
				}
		}
}
