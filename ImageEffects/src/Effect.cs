using System;
using System.Drawing;
using ImageEffects;

namespace Gartavan.ImageKit
{
	/// <summary>
	/// Front of the effects library. It holds the state every worker reads (source and result
	/// images, masks, selection, last error) and runs one worker per effect method. Each method
	/// works on SourceImage and leaves its result in DestinationImage; the status is in
	/// ErrorStatus. The workers reach the same state under older names, which forward here.
	/// </summary>
	public class Effect
	{
		#region state

		internal Image sourceImage;	// source image
		internal Image destinationImage;	// result image
		internal Image sourceMask;	// source mask
		internal Image destinationMask;	// result mask
		internal Error errorStatus = Error.ERR_OK;	// last error
		internal Point[] selectionPoints;	// selection points
		internal Rectangle selectionRect;	// selection rectangle
		private AreaSelectMode selectMode = AreaSelectMode.EffectAll;
		private bool inside;

		/// <summary>Set by the deskew worker while it runs.</summary>
		internal bool IsWorking;
		/// <summary>Read by the selection cutter, which refuses 0.</summary>
		internal int Tone = 1;

		// Direct pixel access (StartBitmapAccess .. EndBitmapAccess) on SourceImage.
		private BitmapPixelAccessor access;
		private BMPINFO accessInfo;
		private Bitmap accessBitmap;

		#endregion

		/// <summary>Raised while an effect runs; setting Cancel stops it.</summary>
		public event ProgressEventHandler Progress;

		public Effect()
		{
			access = new BitmapPixelAccessor(this);
		}

		#region public property

		/// <summary>A copy of the image given: CEffect disposes the source it handed over before the next run.</summary>
		public Image SourceImage { get { return sourceImage; } set { sourceImage = value == null ? null : (Image)value.Clone(); } }
		public Image DestinationImage { get { return destinationImage; } }
		public Image SourceMask { get { return sourceMask; } set { sourceMask = value; } }
		public Image DestinationMask { get { return destinationMask; } set { destinationMask = value; } }
		public AreaSelectMode SelectMode { get { return selectMode; } set { selectMode = value; } }
		/// <summary>When true the effect works inside the selection's bounds only.</summary>
		public bool Inside { get { return inside; } set { inside = value; } }
		public Point[] Point { get { return selectionPoints; } set { selectionPoints = value; } }
		public Rectangle Rect { get { return selectionRect; } set { selectionRect = value; } }
		public Error ErrorStatus { get { return errorStatus; } internal set { errorStatus = value; } }

		#endregion

		#region names the workers use

		internal Image ResultImage { get { return destinationImage; } set { destinationImage = value; } }
		internal Image ResultBitmap { get { return destinationImage; } set { destinationImage = value; } }
		internal Image Target { get { return destinationImage; } set { destinationImage = value; } }
		internal Image WorkBitmap { get { return sourceImage; } set { sourceImage = value; } }
		internal Image Source { get { return sourceImage; } set { sourceImage = value; } }
		internal Image Mask { get { return sourceMask; } set { sourceMask = value; } }
		internal Image MaskBitmap { get { return sourceMask; } set { sourceMask = value; } }
		internal Image TargetAlpha { get { return destinationMask; } set { destinationMask = value; } }
		internal Image ResultMask { get { return destinationMask; } set { destinationMask = value; } }
		internal Error LastError { get { return errorStatus; } set { errorStatus = value; } }
		internal Error Error { get { return errorStatus; } set { errorStatus = value; } }
		internal Point[] PointS { get { return selectionPoints; } set { selectionPoints = value; } }
		internal Rectangle Ellipse { get { return selectionRect; } set { selectionRect = value; } }
		internal bool IsTracking { get { return inside; } set { inside = value; } }

		/// <summary>
		/// Reports row current of max as a percent within start..end (a worker may own only part
		/// of the range) and returns false when the handler cancels.
		/// </summary>
		internal bool ReportProgress(int current, int max, int start, int end)
		{
			ProgressEventHandler handler = Progress;
			if (handler == null)
			{
				return true;
			}
			// One-row images report max 0: that row is the whole range.
			ProgressEventArgs e = new ProgressEventArgs(max > 0 ? start + (end - start) * current / max : end);
			handler(this, e);
			return !e.Cancel;
		}

		internal bool Process(int current, int max, int start, int end) { return ReportProgress(current, max, start, end); }
		internal bool DoEvents(int current, int max, int start, int end) { return ReportProgress(current, max, start, end); }

		#endregion

		/// <summary>
		/// Every call starts with no error and no result image or mask, so a refused call never
		/// shows or frees the result of the one before (it belongs to the caller by now).
		/// </summary>
		private void Begin()
		{
			errorStatus = Error.ERR_OK;
			destinationImage = null;
			destinationMask = null;
		}

		#region colour

		public bool SetBrightness(int level) { Begin(); return new BrightnessEffect(this).Apply(level); }
		public bool SetContrast(int level) { Begin(); return new ContrastEffect(this).Apply(level); }
		public bool SetChroma(int level) { Begin(); return new SaturationEffect(this).Apply(level); }
		public bool SetGray() { Begin(); return new GrayscaleEffect(this).ApplyGrayscale(); }
		public bool RGBLevel(int red, int green, int blue) { Begin(); return new BrightnessEffect2(this).ApplyBrightness(red, green, blue); }
		public bool RGBGamma(double red, double green, double blue) { Begin(); return new ColorBalanceEffect(this).ApplyColorBalance(red, green, blue); }
		public bool RGBReverse(bool red, bool green, bool blue) { Begin(); return new InvertEffect(this).ApplyInvert(red, green, blue); }
		public bool RGBSpline(Point[] spline, bool red, bool green, bool blue) { Begin(); return new LevelsEffect(this).ApplyLevels(spline, red, green, blue); }
		public bool YCCGamma(double yb, double cr, double cb) { Begin(); return new ColorBalanceEffect2(this).AdjustColorBalance(yb, cr, cb); }
		public bool YCCLevel(int yb, int cr, int cb) { Begin(); return new ColorOffsetEffect(this).OffsetColorBalance(yb, cr, cb); }
		public bool YCCReverse(bool yb, bool cr, bool cb) { Begin(); return new ChannelInvertEffect(this).InvertChannels(yb, cr, cb); }
		public bool YCCSpline(Point[] spline, bool yb, bool cr, bool cb) { Begin(); return new MaskedChannelInvertEffect(this).InvertChannelsWithMask(spline, yb, cr, cb); }
		public bool UnifyColor(byte red, byte green, byte blue, int error) { Begin(); return new ColorReplaceEffect(this).ApplyColorReplace(red, green, blue, error); }
		public bool RedEyeRemoval(byte red, byte green, byte blue, int level) { Begin(); return new SaturationEffect2(this).ApplySaturation(red, green, blue, level); }
		public bool ConvertColor(int pixelType, bool fixPalette, bool dithering, int level) { Begin(); return new BitmapConverter(this).Convert(pixelType, fixPalette, dithering, level); }

		#endregion

		#region filter

		public bool Blur(int level) { Begin(); return new BoxBlurFilter(this).BoxBlur(level); }
		public bool AntiAlias() { Begin(); return new SmoothFilter(this).Smooth(); }
		public bool MotionBlur(int mode, int length, int angle) { Begin(); return new BlurFilter(this).ApplyBlur(mode, length, angle); }
		public bool Mosaic(int xSize, int ySize) { Begin(); return new BlockAverageFilter(this).ApplyBlockAverage(xSize, ySize); }
		public bool GlassTile(int xSize, int ySize) { Begin(); return new ResampleFilter(this).ApplyResample(xSize, ySize); }
		public bool CustomFilter(int[,] matrix, int div, int level, bool red, bool green, bool blue) { Begin(); return new SparseKernelFilter(this).ApplySparseKernel(matrix, div, level, red, green, blue); }
		/// <summary>Relief in one of 8 directions (0-7), depth 1-5, on mid grey.</summary>
		public bool Canvas(int direction, int depth) { Begin(); return new DirectionalEdgeFilter(this).ApplyDirectionalEdge(direction, depth, 128); }
		public bool Emboss(int pattern, int edge, int level) { Begin(); return new EmbossFilter(this).ApplyEmboss(pattern, edge, level); }
		public bool OilPaint(int mode, int size) { Begin(); return new OilPaintFilter(this).ApplyOilPaint(mode, size); }
		public bool Outline(int plane, int mode, int level) { Begin(); return new OutlineFilter(this).ApplyOutline(plane, mode, level); }
		public bool RemoveNoise(int mode, int level) { Begin(); return new MedianFilter(this).ApplyMedian(mode, level); }

		/// <summary>
		/// Sharpens with a 3x3 kernel through the custom filter: the centre weighs 100 + 8 x level
		/// and each neighbour -level, over 100, so level 100 gives the classic 9/-1 kernel.
		/// </summary>
		public bool Sharpen(int level)
		{
			Begin();
			level = (level > 100) ? 100 : ((level < 1) ? 1 : level);
			int[,] matrix = new int[9, 9];
			for (int i = 3; i <= 5; i++)
				for (int j = 3; j <= 5; j++)
					matrix[i, j] = -level;
			matrix[4, 4] = 100 + 8 * level;
			return new SparseKernelFilter(this).ApplySparseKernel(matrix, 100, 0, true, true, true);
		}

		#endregion

		#region geometry and selection

		public bool Resize(int xSize, int ySize, bool mode) { Begin(); return new ImageResizer(this).Resize(xSize, ySize, mode); }
		/// <summary>Angle in 0.01 degrees; drawn pixel by pixel, the background in red, green, blue.</summary>
		public bool Rotate(int angle, bool xTurn, bool yTurn, bool mode, byte red, byte green, byte blue, bool clip) { Begin(); return new RotationEffect(this).RotatePixelData(angle, xTurn, yTurn, mode, red, green, blue, clip); }
		/// <summary>As the other Rotate, through GDI+, into a 32bpp image whose background carries alpha.</summary>
		public bool Rotate(int angle, bool xTurn, bool yTurn, bool mode, byte alpha, byte red, byte green, byte blue, bool clip) { Begin(); return new RotationEffect(this).RotateImage(angle, xTurn, yTurn, mode, alpha, red, green, blue, clip, true); }
		public bool Deskew(bool bWhite) { Begin(); return new SkewDetector(this).DeskewImage(bWhite); }
		public bool Affine() { Begin(); return new PerspectiveCorrector(this).WarpQuadrilateral(); }
		public bool CutRectImage() { Begin(); return new RegionCopier2(this).CopyRegion(); }
		public bool Lens(double refract, bool backColor, byte red, byte green, byte blue) { Begin(); return new CircleWarper(this).ApplyCircularWarp(refract, backColor, red, green, blue); }
		public bool Ripple(double amplitude, double waveLength, double phase, bool smear, bool reflective, byte red, byte green, byte blue) { Begin(); return new RippleEffect(this).ApplyRipple(amplitude, waveLength, phase, smear, reflective, red, green, blue); }
		public bool WhirlPinch(double whirl, double pinch, double radius, byte red, byte green, byte blue) { Begin(); return new SwirlFilter(this).ApplySwirl(whirl, pinch, radius, red, green, blue); }
		public bool Waves(int direction, int type, int period, int amplitude, double phase, int edge, byte red, byte green, byte blue) { Begin(); return new WaveFilter(this).ApplyWave(direction, type, period, amplitude, phase, edge, red, green, blue); }
		public bool AutoSelectImage(byte red, byte green, byte blue, int mode, int level) { Begin(); return new ColorReplacer(this).ReplaceColor(red, green, blue, mode, level); }
		public bool SelectImage(byte red, byte green, byte blue) { Begin(); return new RectangleFiller(this).FillRectangle(red, green, blue); }

		#endregion

		#region two images

		/// <summary>transLevel is the top image's transparency, 0 (opaque) to 100.</summary>
		public bool Layer(Image bottomImage, Image topImage, int transLevel, bool transColor, byte transRed, byte transGreen, byte transBlue, byte backRed, byte backGreen, byte backBlue, int x, int y, bool clip, bool alpha)
		{
			Begin();
			return new ImageBlender(this).Blend(bottomImage, topImage, Opacity(transLevel), transColor, transRed, transGreen, transBlue, backRed, backGreen, backBlue, x, y, clip, alpha);
		}

		/// <summary>Pastes SourceImage, turned by angle (0.01 degrees), onto bottomImage at x, y.</summary>
		public bool PasteImage(Image bottomImage, int angle, bool xTurn, bool yTurn, int transLevel, bool transColor, byte transRed, byte transGreen, byte transBlue, byte backRed, byte backGreen, byte backBlue, int x, int y, bool clip)
		{
			Begin();
			return new ImageRotator(this).Rotate(bottomImage, angle, xTurn, yTurn, Opacity(transLevel), transColor, transRed, transGreen, transBlue, backRed, backGreen, backBlue, x, y, clip);
		}

		// Transparency 0..100 as the workers' opacity 0..255.
		private static int Opacity(int transLevel)
		{
			transLevel = (transLevel > 100) ? 100 : ((transLevel < 0) ? 0 : transLevel);
			return (100 - transLevel) * 255 / 100;
		}

		public bool Panorama(Image bottomImage, Image topImage, int cutMode, int x11, int y11, int x12, int y12, int x21, int y21, int x22, int y22, byte red, byte green, byte blue)
		{
			Begin();
			return new RegionCopier(this).CopyRegionWithMask(bottomImage, topImage, cutMode, x11, y11, x12, y12, x21, y21, x22, y22, red, green, blue);
		}

		public bool SetSecretImage(Image sourceImage, Image maskImage, string text, Font font, Rectangle rect, int level) { Begin(); return new YcbcrFilter(this).ApplyTextMask(sourceImage, maskImage, text, font, rect, level); }
		public bool CheckSecretImage(Image keyImage, Image secretImage, int level) { Begin(); return new YcbcrFilter(this).ApplyDifferenceMask(keyImage, secretImage, level); }

		#endregion

		#region planes

		/// <summary>SourceImage (32bpp) into DestinationImage (24bpp) and DestinationMask (8bpp alpha).</summary>
		public bool SplitRGBAImage() { Begin(); return new AlphaMaskApplier(this).SplitAlphaChannel(); }
		/// <summary>SourceImage and SourceMask (alpha) into a 32bpp DestinationImage.</summary>
		public bool CombineRGBAImage() { Begin(); return new AlphaMaskApplier(this).ApplyAlphaMask(); }
		public bool SplitRgbImage(Image image, ref Image red, ref Image green, ref Image blue) { Begin(); return new RgbPlaneConverter(this).SplitRgbToPlanes(image, ref red, ref green, ref blue); }
		public bool CombineRgbImage(Image red, Image green, Image blue, ref Image image) { Begin(); return new RgbPlaneConverter(this).MergePlanesToRgb(red, green, blue, ref image); }
		public bool SplitCmykImage(Image image, ref Image cyan, ref Image magenta, ref Image yellow, ref Image black) { Begin(); return new ChannelConverter(this).SplitChannels(image, ref cyan, ref magenta, ref yellow, ref black); }
		public bool CombineCmykImage(Image cyan, Image magenta, Image yellow, Image black, ref Image image) { Begin(); return new ChannelConverter(this).MergeChannels(cyan, magenta, yellow, black, ref image); }
		public bool SplitYccImage(Image image, ref Image y, ref Image cr, ref Image cb) { Begin(); return new YCbCrConverter(this).ConvertRgbToYCbCr(image, ref y, ref cr, ref cb); }
		public bool CombineYccImage(Image y, Image cr, Image cb, ref Image image) { Begin(); return new YCbCrConverter(this).ConvertYCbCrToRgb(y, cr, cb, ref image); }

		#endregion

		#region direct pixel access

		// The index names the caller's image (CEffect passes its page number); the access is
		// always to SourceImage.

		/// <summary>Locks SourceImage for GetBitmapPixel/SetBitmapPixel until EndBitmapAccess.</summary>
		public bool StartBitmapAccess(int index)
		{
			errorStatus = Error.ERR_OK;
			if (accessBitmap != null)
			{
				errorStatus = Error.SequenceError;
				return false;
			}
			accessInfo = new BMPINFO();
			if (!access.LockBitmapData((Bitmap)sourceImage, ref accessInfo, 0x7F))
			{
				access.UnlockBitmapData((Bitmap)sourceImage, ref accessInfo);
				return false;
			}
			accessBitmap = (Bitmap)sourceImage;
			return true;
		}

		public bool EndBitmapAccess(int index)
		{
			errorStatus = Error.ERR_OK;
			if (accessBitmap == null)
			{
				errorStatus = Error.SequenceError;
				return false;
			}
			// A source replaced since the start (CEffect disposes the old one first) leaves nothing to
			// unlock; the newer source is the result.
			bool result = accessBitmap != sourceImage || access.UnlockBitmapData(accessBitmap, ref accessInfo);
			accessBitmap = null;
			return result;
		}

		public bool GetBitmapPixel(int index, int x, int y, ref byte palette, ref byte red, ref byte green, ref byte blue)
		{
			byte alpha = 0;
			return GetBitmapPixel(index, x, y, ref palette, ref alpha, ref red, ref green, ref blue);
		}

		/// <summary>Alpha is 255 for images without an alpha channel.</summary>
		public bool GetBitmapPixel(int index, int x, int y, ref byte palette, ref byte alpha, ref byte red, ref byte green, ref byte blue)
		{
			errorStatus = Error.ERR_OK;
			if (accessBitmap == null)
			{
				errorStatus = Error.SequenceError;
				return false;
			}
			accessInfo.bPalRgb = true;
			accessInfo.AlphaValue = 255;
			if (!access.ReadPixelIndex(x, y, ref accessInfo))
			{
				return false;
			}
			palette = accessInfo.PaletteIndex;
			alpha = accessInfo.AlphaValue;
			red = accessInfo.byRed;
			green = accessInfo.GreenValue;
			blue = accessInfo.BlueValue;
			return true;
		}

		/// <summary>Indexed images take palette as the index; the others take red, green, blue.</summary>
		public bool SetBitmapPixel(int index, int x, int y, byte palette, byte red, byte green, byte blue)
		{
			return SetPixel(x, y, palette, 255, red, green, blue, false);
		}

		public bool SetBitmapPixel(int index, int x, int y, byte palette, byte alpha, byte red, byte green, byte blue)
		{
			return SetPixel(x, y, palette, alpha, red, green, blue, true);
		}

		private bool SetPixel(int x, int y, byte palette, byte alpha, byte red, byte green, byte blue, bool keepAlpha)
		{
			errorStatus = Error.ERR_OK;
			if (accessBitmap == null)
			{
				errorStatus = Error.SequenceError;
				return false;
			}
			accessInfo.bPalRgb = false;
			accessInfo.PaletteIndex = palette;
			accessInfo.AlphaValue = alpha;
			accessInfo.byRed = red;
			accessInfo.GreenValue = green;
			accessInfo.BlueValue = blue;
			access.KeepAlpha = keepAlpha;
			return access.WritePixel(x, y, ref accessInfo);
		}

		#endregion
	}
}
