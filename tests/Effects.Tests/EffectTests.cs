/*
 * Runs each image effect of the library's Effect class on small bitmaps built in memory and checks
 * chosen pixels, sizes and pixel formats of the result. Every test builds a source with Make or
 * Halves, often adds a 1bpp selection from Mask, sets properties such as SourceImage, SelectMode,
 * Point, Rect or Inside, then calls one method. Run wraps the common path and fails with
 * ErrorStatus as the message. Results are read back through Px, and Same, Grey and Luma compare
 * them. The Effects table drives a single theory, with one row per method and a check on the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Gartavan.ImageKit;
using Xunit;

// Each effect runs as Gartavan.ImageKit.Win's CEffect runs it: SourceImage set, one method called, the result read
// from DestinationImage and the status from ErrorStatus.
public class EffectTests
{
	/// <summary>
	/// The two halves of the test image. Dark is already grey, with Luma 60, and Warm has Luma
	/// (200*299 + 120*587 + 40*114) / 1000 = 134800 / 1000 = 134, so grey, brightness and channel
	/// checks can tell them apart.
	/// </summary>
	static readonly Color Dark = Color.FromArgb(60, 60, 60), Warm = Color.FromArgb(200, 120, 40);

	// Mono: an in-memory bitmap reports 0 DPI, and the workers copy the source DPI onto their
	// results with SetResolution, which refuses 0; a loaded file carries its DPI.
	static Bitmap Make(int w, int h, Func<int, int, Color> color, PixelFormat format = PixelFormat.Format24bppRgb)
	{
		// Defaults to 24bpp RGB. Tests that need alpha pass Format32bppArgb so that SetPixel keeps
		// the alpha they give.
		Bitmap b = new Bitmap(w, h, format);
		b.SetResolution(96, 96);
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
				b.SetPixel(x, y, color(x, y));
		return b;
	}

	// A 1bpp mask (index 1 where on), as the mask-taking workers want it.
	static Bitmap Mask(int w, int h, Func<int, int, bool> on)
	{
		Bitmap m = new Bitmap(w, h, PixelFormat.Format1bppIndexed);
		m.SetResolution(96, 96);
		BitmapData data = m.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, m.PixelFormat);
		// The buffer spans the padded stride per row, not w / 8 bytes, so row y starts at y *
		// Stride just as in the locked bits.
		byte[] bits = new byte[data.Stride * h];
		// MSB-first packing: x = 5 sets bit 0x80 >> 5 = 0x04 of byte 0, and x = 9 sets 0x40 of
		// byte 1. Bits left at 0 are index 0, meaning off.
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
				if (on(x, y))
					bits[y * data.Stride + x / 8] |= (byte)(0x80 >> (x % 8));
		// The whole buffer, padding included, overwrites the locked rows, so the mask never
		// depends on what the new bitmap held before.
		System.Runtime.InteropServices.Marshal.Copy(bits, 0, data.Scan0, bits.Length);
		// Unlocking writes the copied bits back into the bitmap. Without it the mask would read as
		// empty or stay locked.
		m.UnlockBits(data);
		return m;
	}

	// 32x32: dark grey left half, warm colour right half.
	static Bitmap Halves() { return Make(32, 32, (x, y) => x < 16 ? Dark : Warm); }

	/// <summary>
	/// Assumes every image an effect returns is a Bitmap, because GetPixel exists only there.
	/// </summary>
	static Color Px(Image image, int x, int y) { return ((Bitmap)image).GetPixel(x, y); }

	static Effect Run(Bitmap source, Func<Effect, bool> call)
	{
		// A new Effect per run, so no selection, mask or status from another test can affect the
		// call.
		Effect effect = new Effect();
		effect.SourceImage = source;
		// Success is the return value: several workers leave the status of an edge read behind.
		Assert.True(call(effect), effect.ErrorStatus.ToString());
		return effect;
	}

	/// <summary>
	/// Alpha is ignored, so a result with a different alpha still counts as the same colour.
	/// </summary>
	static bool Same(Color a, Color b) { return a.R == b.R && a.G == b.G && a.B == b.B; }
	static bool Grey(Color c) { return c.R == c.G && c.G == c.B; }
	/// <summary>
	/// Integer Rec. 601 weights out of 1000. Pure grey keeps its value, so Luma(Dark) = 60.
	/// </summary>
	static int Luma(Color c) { return (c.R * 299 + c.G * 587 + c.B * 114) / 1000; }

	// Every effect that CEffect calls, on the halves image, with what its name promises checked
	// at a pixel of the result: d(x, y) is the result, 'Dark' and 'Warm' the source halves.
	public static IEnumerable<object[]> Effects()
	{
		// Each row is a name for the failure message, the call, and a check that gets d(x, y) for
		// result pixels. Examples traced from Warm (200, 120, 40): RGBLevel(10, 0, -10) should
		// give 210, 120, 30, and RGBReverse on red and blue should give 255 - 200 = 55 and 255 -
		// 40 = 215. Points (4, 4) and (28, 4) lie deep inside the halves. Points (15, 4) and (16,
		// 4) sit on either side of the edge, where blur, sharpen and emboss show.
		var cases = new List<Tuple<string, Func<Effect, bool>, Func<Func<int, int, Color>, bool>>>
		{
			T("SetBrightness", e => e.SetBrightness(50), d => Luma(d(4, 4)) > Luma(Dark) && Luma(d(28, 4)) > Luma(Warm)),
			T("SetContrast", e => e.SetContrast(30), d => Luma(d(4, 4)) < Luma(Dark) && d(28, 4).R > Warm.R),
			T("SetChroma", e => e.SetChroma(100), d => d(28, 4).R - d(28, 4).B > Warm.R - Warm.B && Grey(d(4, 4))),
			T("SetGray", e => e.SetGray(), d => Grey(d(28, 4)) && d(28, 4).R > 60),
			T("RGBLevel", e => e.RGBLevel(10, 0, -10), d => d(28, 4) == Color.FromArgb(210, 120, 30)),
			T("RGBGamma", e => e.RGBGamma(1.0, 0, 0), d => d(28, 4) == Color.FromArgb(157, 120, 40)),
			T("RGBReverse", e => e.RGBReverse(true, false, true), d => d(28, 4) == Color.FromArgb(55, 120, 215)),
			T("RGBSpline", e => e.RGBSpline(new[] { new Point(0, 255), new Point(128, 127), new Point(255, 0) }, true, false, false), d => Math.Abs(d(28, 4).R - 55) <= 2 && d(28, 4).G == 120),
			T("YCCGamma", e => e.YCCGamma(1.0, 0, 0), d => Luma(d(4, 4)) < Luma(Dark) - 30 && Grey(d(4, 4))),
			T("YCCLevel", e => e.YCCLevel(30, 0, 0), d => Math.Abs(Luma(d(4, 4)) - 90) <= 2 && Grey(d(4, 4))),
			T("YCCReverse", e => e.YCCReverse(true, false, false), d => Math.Abs(Luma(d(4, 4)) - 195) <= 2),
			T("YCCSpline", e => e.YCCSpline(new[] { new Point(0, 255), new Point(128, 127), new Point(255, 0) }, true, false, false), d => Math.Abs(Luma(d(4, 4)) - 195) <= 3),
			T("UnifyColor", e => e.UnifyColor(190, 130, 50, 20), d => d(28, 4) == Color.FromArgb(190, 130, 50) && Same(d(4, 4), Dark)),
			T("RedEyeRemoval", e => e.RedEyeRemoval(255, 0, 0, 10), d => d(28, 4).R < Warm.R && Same(d(4, 4), Dark)),
			T("Blur", e => e.Blur(2), d => d(15, 4).R > 60 && d(16, 4).R < 200 && Same(d(4, 4), Dark) && Same(d(31, 31), Warm)),
			T("AntiAlias", e => e.AntiAlias(), d => d(15, 4).R > 60 && Same(d(4, 4), Dark)),
			T("MotionBlur", e => e.MotionBlur(0, 6, 0), d => !Same(d(16, 4), Warm) || !Same(d(15, 4), Dark)),
			T("Mosaic", e => e.Mosaic(12, 12), d => d(12, 4) == d(23, 4) && d(12, 4).R > 60 && d(12, 4).R < 200),
			T("GlassTile", e => e.GlassTile(12, 12), d => Differs(d)),
			T("CustomFilter", e => e.CustomFilter(Centre(1), 1, 10, false, true, false), d => d(28, 4) == Color.FromArgb(200, 130, 40)),
			T("Canvas", e => e.Canvas(0, 3), d => d(4, 4) == Color.FromArgb(128, 128, 128) && d(15, 4).R > 128),
			T("Emboss", e => e.Emboss(0, 25, 0), d => d(4, 4) == Color.FromArgb(128, 128, 128) && d(15, 4).R > 128 && Grey(d(15, 4))),
			T("OilPaint", e => e.OilPaint(0, 2), d => Same(d(4, 4), Dark) && Same(d(28, 4), Warm)),
			T("Outline", e => e.Outline(0, 0, 80), d => d(4, 4) == Color.FromArgb(255, 255, 255) && d(16, 4) == Color.FromArgb(0, 0, 0)),
			T("RemoveNoise", e => e.RemoveNoise(0, 100), d => Same(d(4, 4), Dark) && Same(d(28, 4), Warm)),
			T("Sharpen", e => e.Sharpen(100), d => d(15, 4).R < 60 && d(16, 4).R > 200 && Same(d(4, 4), Dark)),
			T("Lens", e => e.Lens(2.0, false, 0, 0, 0), d => !Same(d(14, 4), Dark)),
			T("Ripple", e => e.Ripple(4, 8, 0, true, false, 0, 0, 0), d => Differs(d)),
			T("WhirlPinch", e => e.WhirlPinch(90, 0, 100, 0, 0, 0), d => Differs(d)),
			T("Waves", e => e.Waves(0, 0, 8, 4, 0, 0, 0, 0, 0), d => Differs(d)),
			T("Resize", e => e.Resize(64, 16, false), d => Same(d(8, 4), Dark) && Same(d(56, 12), Warm)),
			T("Rotate", e => e.Rotate(18000, false, false, false, 0, 0, 0, true), d => Same(d(4, 4), Warm) && Same(d(28, 4), Dark)),
			T("RotateAlpha", e => e.Rotate(18000, false, false, false, 255, 0, 0, 0, true), d => Same(d(4, 4), Warm) && Same(d(28, 4), Dark)),
			T("ConvertColor", e => e.ConvertColor(80, false, true, 0), d => Grey(d(28, 4)) && Grey(d(4, 4))),
		};
		// MemberData needs each row as an object array whose items match the theory's three
		// parameters in order.
		foreach (var c in cases)
			yield return new object[] { c.Item1, c.Item2, c.Item3 };
	}

	/// <summary>
	/// Lets the collection initializer above spell each row briefly while the tuple types still
	/// come from the parameters.
	/// </summary>
	static Tuple<string, Func<Effect, bool>, Func<Func<int, int, Color>, bool>> T(string name, Func<Effect, bool> call, Func<Func<int, int, Color>, bool> check)
	{
		return Tuple.Create(name, call, check);
	}

	// A 9x9 kernel that only keeps the pixel itself, times k.
	static int[,] Centre(int k) { int[,] m = new int[9, 9]; m[4, 4] = k; return m; }

	/// <summary>
	/// Scans all 32x32 pixels against the untouched halves and returns on the first one that
	/// differs. Distortions such as Ripple or Waves can only be checked for some change, not for a
	/// given pixel.
	/// </summary>
	static bool Differs(Func<int, int, Color> d)
	{
		for (int y = 0; y < 32; y++)
			for (int x = 0; x < 32; x++)
				if (!Same(d(x, y), x < 16 ? Dark : Warm))
					return true;
		return false;
	}

	[Theory]
	[MemberData(nameof(Effects))]
	public void EveryEffectMethodChangesTheImageAsNamed(string name, Func<Effect, bool> call, Func<Func<int, int, Color>, bool> check)
	{
		Bitmap source = Halves();
		Effect effect = Run(source, call);
		Image result = effect.DestinationImage;
		// The result is bound once and read through a lambda, so each check asks only for
		// coordinates.
		Assert.True(check((x, y) => Px(result, x, y)), name);
		Assert.True(Same(Px(source, 4, 4), Dark) && Same(Px(source, 28, 4), Warm), name + " changed its source");
	}

	[Fact]
	public void RotateAndResizeCarryTheSourceMaskIntoTheDestinationMask()
	{
		// Red in the four left columns matches the mask that is on for x < 4, so a turned or
		// scaled mask can be checked against the turned or scaled red.
		Bitmap strip = Make(16, 8, (x, y) => x < 4 ? Color.Red : Color.Blue);
		Effect effect = new Effect();
		effect.SourceImage = strip;
		effect.SourceMask = Mask(16, 8, (x, y) => x < 4);
		// A 16x8 source must come out 8x16, so the call below turns by a quarter, and the mask
		// must turn with the image.
		Assert.True(effect.Rotate(9000, false, false, false, 0, 0, 0, false));
		Image turned = effect.DestinationImage, mask = effect.DestinationMask;
		Assert.Equal(new Size(8, 16), turned.Size);
		Assert.Equal(new Size(8, 16), mask.Size);
		for (int y = 0; y < 16; y++)
			Assert.Equal(Px(turned, 4, y).R > 128, Px(mask, 4, y).R > 128);

		// Doubling the width moves the mask edge from x = 4 to x = 8, so x = 6 must be on and x =
		// 9 off.
		Image resized = Run(strip, e => { e.SourceMask = Mask(16, 8, (x, y) => x < 4); return e.Resize(32, 16, false); }).DestinationMask;
		Assert.Equal(new Size(32, 16), resized.Size);
		Assert.True(Px(resized, 6, 10).R > 128 && Px(resized, 9, 10).R < 128);
	}

	[Fact]
	public void SelectionLimitsTheEffectToInsideOrOutside()
	{
		// As CPanWindow selects: a rectangle of four corner points, Inside set.
		Effect effect = new Effect();
		effect.SourceImage = Halves();
		effect.SelectMode = AreaSelectMode.Rectangle;
		// The corners are given in order around the rectangle from (2, 2) to (9, 9). Pixel (5, 5)
		// lies inside it and (12, 12) outside, both on the dark half.
		effect.Point = new[] { new Point(2, 2), new Point(9, 2), new Point(9, 9), new Point(2, 9) };
		effect.Inside = true;
		Assert.True(effect.RGBReverse(true, true, true));
		// Reversing all three channels of Dark gives 255 - 60 = 195 inside the selection.
		Assert.Equal(Color.FromArgb(195, 195, 195), Px(effect.DestinationImage, 5, 5));
		Assert.True(Same(Px(effect.DestinationImage, 12, 12), Dark));
		// The same Effect is reused with only Inside switched, so the reversed area must swap
		// while SourceImage stays the original.
		effect.Inside = false;
		Assert.True(effect.RGBReverse(true, true, true));
		Assert.True(Same(Px(effect.DestinationImage, 5, 5), Dark));
		Assert.Equal(Color.FromArgb(195, 195, 195), Px(effect.DestinationImage, 12, 12));

		effect.SelectMode = AreaSelectMode.EffectMask;
		// With EffectMask the selection comes from SourceMask and the Point corners are ignored: x
		// = 1 is in the mask, while (5, 5), inside the old rectangle, now stays Dark.
		effect.SourceMask = Mask(32, 32, (x, y) => x < 4);
		effect.Inside = true;
		Assert.True(effect.RGBReverse(true, true, true));
		Assert.Equal(Color.FromArgb(195, 195, 195), Px(effect.DestinationImage, 1, 5));
		Assert.True(Same(Px(effect.DestinationImage, 5, 5), Dark));
	}

	[Fact]
	public void SelectionCutsCropAndMarkTheSelectedPixels()
	{
		// The rectangle from x = 14 to 18 crosses the edge at 16: local x = 1 is source 15, which
		// is Dark, and local x = 2 is source 16, which is Warm.
		Effect effect = Run(Halves(), e => { e.Rect = new Rectangle(14, 3, 5, 4); return e.CutRectImage(); });
		Assert.Equal(new Size(5, 4), effect.DestinationImage.Size);
		Assert.True(Same(Px(effect.DestinationImage, 1, 0), Dark) && Same(Px(effect.DestinationImage, 2, 0), Warm));

		// An ellipse cut to its bounds: outside the ellipse takes the fill colour, the mask says which is which.
		effect = Run(Halves(), e => { e.SelectMode = AreaSelectMode.EffectEllipse; e.Rect = new Rectangle(4, 4, 16, 16); e.Inside = true; return e.SelectImage(0, 0, 255); });
		Assert.Equal(new Size(16, 16), effect.DestinationImage.Size);
		// Corner (0, 0) of the ellipse's 16x16 bounds lies outside the ellipse, so it takes the
		// fill colour 0, 0, 255.
		Assert.Equal(Color.FromArgb(0, 0, 255), Px(effect.DestinationImage, 0, 0));
		Assert.True(Same(Px(effect.DestinationImage, 8, 8), Dark) && Same(Px(effect.DestinationImage, 14, 8), Warm));
		Assert.Equal(0, Px(effect.DestinationMask, 0, 0).R);
		Assert.Equal(255, Px(effect.DestinationMask, 8, 8).R);
		// The mask belongs to the caller now: the next call neither shows it as its own nor frees it.
		Image mask = effect.DestinationMask;
		// Resize(0, 0) fails on purpose, to show how a failed call treats the mask handed out
		// before.
		Assert.False(effect.Resize(0, 0, false));
		Assert.Null(effect.DestinationMask);
		// The handed-out mask is still whole, at width 16, after the Effect dropped its reference.
		Assert.Equal(16, mask.Width);

		// Picks the pixels near Warm's own colour, so the mask is on for the right half and off
		// for the left.
		effect = Run(Halves(), e => e.AutoSelectImage(200, 120, 40, 0, 10));
		Assert.Equal(PixelFormat.Format1bppIndexed, effect.DestinationMask.PixelFormat);
		Assert.Equal(0, Px(effect.DestinationMask, 4, 4).R);
		Assert.Equal(255, Px(effect.DestinationMask, 28, 4).R);
	}

	[Fact]
	public void ConvertColorChangesTheDepthAndKeepsTheColours()
	{
		// At 8 bits both colours fit in the palette, so they must come back exact.
		Image result = Run(Halves(), e => e.ConvertColor(8, false, false, 0)).DestinationImage;
		Assert.Equal(PixelFormat.Format8bppIndexed, result.PixelFormat);
		Assert.True(Same(Px(result, 4, 4), Dark) && Same(Px(result, 28, 4), Warm));

		// A 1bpp result with 128 as the last argument: Dark, Luma 60, comes out black and Warm,
		// Luma 134, comes out white.
		result = Run(Halves(), e => e.ConvertColor(1, false, false, 128)).DestinationImage;
		Assert.Equal(PixelFormat.Format1bppIndexed, result.PixelFormat);
		Assert.Equal(0, Px(result, 4, 4).R);
		Assert.Equal(255, Px(result, 28, 4).R);

		// CFile's conversion for plug-in loads: 256 greys.
		result = Run(Halves(), e => e.ConvertColor(80, false, true, 0)).DestinationImage;
		Assert.Equal(PixelFormat.Format8bppIndexed, result.PixelFormat);
		// Each grey equals the Luma of the source colour, so Warm becomes (134, 134, 134).
		Assert.Equal(Color.FromArgb(Luma(Warm), Luma(Warm), Luma(Warm)), Px(result, 28, 4));
	}

	[Fact]
	public void PlanesSplitAndCombineBackToTheImage()
	{
		Effect effect = new Effect();
		Image red = null, green = null, blue = null, black = null, back = null;
		// Planes come back through ref arguments. Each plane holds one channel as a grey value, so
		// its R reads the channel: 200 for Warm's red and 120 for its green.
		Assert.True(effect.SplitRgbImage(Halves(), ref red, ref green, ref blue));
		Assert.Equal(200, Px(red, 28, 4).R);
		Assert.Equal(120, Px(green, 28, 4).R);
		Assert.True(effect.CombineRgbImage(red, green, blue, ref back));
		Assert.True(Same(Px(back, 28, 4), Warm) && Same(Px(back, 4, 4), Dark));

		// back is reset before each combine, so its result is checked on a fresh image and not on
		// the earlier one.
		back = null;
		Assert.True(effect.SplitCmykImage(Halves(), ref red, ref green, ref blue, ref black));
		Assert.True(effect.CombineCmykImage(red, green, blue, black, ref back));
		Assert.True(Same(Px(back, 28, 4), Warm) && Same(Px(back, 4, 4), Dark));

		// CFile passes the planes as Y, Cr, Cb: pure red is high in Cr, low in Cb.
		back = null;
		// The names red, green and blue are reused for Y, Cr and Cb here.
		Assert.True(effect.SplitYccImage(Make(4, 4, (x, y) => Color.Red), ref red, ref green, ref blue));
		Assert.True(Px(green, 1, 1).R > 200 && Px(blue, 1, 1).R < 128);
		Assert.True(effect.CombineYccImage(red, green, blue, ref back));
		Assert.True(Px(back, 1, 1).R > 250 && Px(back, 1, 1).G < 5);

		// Alpha rises by 30 per column, so at x = 3 it is 90, and the split mask must carry 90
		// there as its grey value.
		effect = Run(Make(8, 8, (x, y) => Color.FromArgb(x * 30, 200, 10, 20), PixelFormat.Format32bppArgb), e => e.SplitRGBAImage());
		Assert.Equal(90, Px(effect.DestinationMask, 3, 0).R);
		// The split image and mask go back in as source and SourceMask, and combining must restore
		// alpha 90 with the colour 200, 10, 20.
		effect = Run((Bitmap)effect.DestinationImage, e => { e.SourceMask = effect.DestinationMask; return e.CombineRGBAImage(); });
		Assert.Equal(Color.FromArgb(90, 200, 10, 20), Px(effect.DestinationImage, 3, 0));
	}

	[Fact]
	public void TwoImageEffectsLayPasteAndJoin()
	{
		// A 16x16 blue bottom and an 8x8 red top. Placed at (4, 4), the top covers 4 to 11, so (6,
		// 6) is under it and (1, 1) is not.
		Bitmap bottom = Make(16, 16, (x, y) => Color.Blue), top = Make(8, 8, (x, y) => Color.Red);
		Effect effect = new Effect();
		// transLevel is the top image's transparency, 0 to 100.
		Assert.True(effect.Layer(bottom, top, 0, false, 0, 0, 0, 0, 0, 0, 4, 4, true, false));
		Assert.Equal(Color.FromArgb(255, 0, 0), Px(effect.DestinationImage, 6, 6));
		Assert.Equal(Color.FromArgb(0, 0, 255), Px(effect.DestinationImage, 1, 1));
		// At transparency 100 the top no longer shows, so (6, 6) is the bottom's blue.
		Assert.True(effect.Layer(bottom, top, 100, false, 0, 0, 0, 0, 0, 0, 4, 4, true, false));
		Assert.Equal(Color.FromArgb(0, 0, 255), Px(effect.DestinationImage, 6, 6));

		// PasteImage takes the piece to paste from SourceImage and the image to paste onto as an
		// argument. (13, 13) lies outside the 8x8 piece at (4, 4).
		effect.SourceImage = top;
		Assert.True(effect.PasteImage(bottom, 0, false, false, 0, false, 0, 0, 0, 0, 0, 0, 4, 4, true));
		Assert.Equal(Color.FromArgb(255, 0, 0), Px(effect.DestinationImage, 6, 6));
		Assert.Equal(Color.FromArgb(0, 0, 255), Px(effect.DestinationImage, 13, 13));

		// Joins a 32x32 blue image with a 16x16 red one. The check expects red at (10, 6) and blue
		// at (30, 30).
		Assert.True(effect.Panorama(Make(32, 32, (x, y) => Color.Blue), Make(16, 16, (x, y) => Color.Red), 0, 4, 4, 20, 4, 0, 0, 15, 0, 0, 0, 0));
		Assert.Equal(Color.FromArgb(255, 0, 0), Px(effect.DestinationImage, 10, 6));
		Assert.Equal(Color.FromArgb(0, 0, 255), Px(effect.DestinationImage, 30, 30));
	}

	[Fact]
	public void DeskewLevelsASkewedScan()
	{
		// Lines 4 degrees off level, as a 1bpp scan.
		Bitmap lines = Make(200, 120, (x, y) =>
		{
			// Each line falls by tan(4 degrees), about 0.07 of a pixel per column, about 14 pixels
			// across the 200 columns. At x = 100, row 27 gives level about 20 and is black.
			double level = y - x * Math.Tan(4 * Math.PI / 180);
			// Lines fall at levels 20, 40, 60 and 80. The range 5 to 100 keeps them away from the
			// top and bottom and drops negative levels, where % would give negative remainders.
			return (int)Math.Round(level) % 20 == 0 && level > 5 && level < 100 ? Color.Black : Color.White;
		});
		// Deskew refuses anything but 1bpp, so the drawing is first turned into a 1bpp scan with
		// threshold 128.
		Image scan = Run(lines, e => e.ConvertColor(1, true, false, 128)).DestinationImage;
		Image level = Run((Bitmap)scan, e => e.Deskew(true)).DestinationImage;
		// On the skewed input no row holds much of one line. After levelling, one row should hold
		// most of a line's 200 pixels, so more than 100 black pixels in one row shows the turn.
		int longest = 0;
		for (int y = 0; y < level.Height; y++)
		{
			int black = 0;
			for (int x = 0; x < level.Width; x++)
				if (Px(level, x, y).R == 0)
					black++;
			longest = Math.Max(longest, black);
		}
		Assert.True(longest > 100, longest.ToString());
	}

	[Fact]
	public void AffineStraightensFourPickedCorners()
	{
		// Four picked points, each a few pixels from a corner, going round the image. Mapped to an
		// upright rectangle, the left edge should stay Dark and the right Warm.
		Image upright = Run(Halves(), e => { e.Point = new[] { new Point(4, 4), new Point(27, 2), new Point(28, 29), new Point(3, 27) }; return e.Affine(); }).DestinationImage;
		Assert.True(upright.Width > 20 && upright.Height > 20);
		Assert.True(Same(Px(upright, 2, upright.Height / 2), Dark));
		Assert.True(Same(Px(upright, upright.Width - 3, upright.Height / 2), Warm));
	}

	[Fact]
	public void SecretImageHidesTextThatTheCheckReveals()
	{
		Bitmap plain = Make(48, 32, (x, y) => Color.FromArgb(120, 120, 120));
		Effect effect = new Effect();
		// Text "AB" is hidden in a flat grey image across its whole area. The check below is given
		// both the plain and the marked image.
		Assert.True(effect.SetSecretImage(plain, null, "AB", new Font(FontFamily.GenericSansSerif, 14), new Rectangle(0, 0, 48, 32), 10));
		Image secret = effect.DestinationImage;
		Assert.True(effect.CheckSecretImage(plain, secret, 5));
		int marked = 0;
		for (int y = 0; y < 32; y++)
			for (int x = 0; x < 48; x++)
				if (Px(effect.DestinationImage, x, y).R != Px(effect.DestinationImage, 0, 0).R)
					marked++;
		// After the check, DestinationImage should reveal the text: some pixels, from 10 up to
		// half of the 1536, must differ from the corner pixel.
		Assert.InRange(marked, 10, 48 * 32 / 2);
	}

	[Fact]
	public void PixelAccessReadsAndWritesTheSourceAsCEditDoes()
	{
		// The pixels start fully transparent, so a read of alpha 0 is the bitmap's own value.
		Bitmap shadow = Make(4, 4, (x, y) => Color.FromArgb(0, 0, 0, 0), PixelFormat.Format32bppArgb);
		Effect effect = new Effect();
		effect.SourceImage = shadow;
		// a starts at 1 so that the 0 asserted below must have been read from the image, not left
		// over.
		byte index = 0, a = 1, r = 0, g = 0, b = 0;
		// Reading before StartBitmapAccess fails with SequenceError. Access must go Start, then
		// Get or Set, then End.
		Assert.False(effect.GetBitmapPixel(0, 1, 1, ref index, ref a, ref r, ref g, ref b));
		Assert.Equal(Error.SequenceError, effect.ErrorStatus);
		Assert.True(effect.StartBitmapAccess(0));
		Assert.True(effect.GetBitmapPixel(0, 1, 1, ref index, ref a, ref r, ref g, ref b));
		Assert.Equal(0, a);
		Assert.True(effect.SetBitmapPixel(0, 1, 1, 0, 128, 10, 20, 30));
		Assert.True(effect.EndBitmapAccess(0));
		// The written pixel shows only after EndBitmapAccess, with alpha and colour as set.
		Assert.Equal(Color.FromArgb(128, 10, 20, 30), Px(effect.SourceImage, 1, 1));

		// Indexed images take the palette index.
		Image indexed = Run(Make(4, 4, (x, y) => Color.Red), e => e.ConvertColor(8, false, false, 0)).DestinationImage;
		effect.SourceImage = indexed;
		Assert.True(effect.StartBitmapAccess(0));
		// The shorter overload passes a palette index (3) and no colour, and the pixel must then
		// read as palette entry 3.
		Assert.True(effect.SetBitmapPixel(0, 1, 1, 3, 0, 0, 0));
		Assert.True(effect.EndBitmapAccess(0));
		Assert.Equal(indexed.Palette.Entries[3], Px(effect.SourceImage, 1, 1));
	}

	[Fact]
	public void RemoveNoiseReplacesOnlyPixelsThatStandOutMoreThanTheLevelAllows()
	{
		Bitmap speck = Make(16, 16, (x, y) => x == 8 && y == 8 ? Color.FromArgb(130, 130, 130) : Color.FromArgb(100, 100, 100));
		// A single 130 speck among 100s: mode 0 at level 90 replaces it, while mode 1 at level 80
		// leaves it at 130.
		Assert.Equal(100, Px(Run(speck, e => e.RemoveNoise(0, 90)).DestinationImage, 8, 8).R);
		Assert.Equal(130, Px(Run(speck, e => e.RemoveNoise(1, 80)).DestinationImage, 8, 8).R);
		// A 3x3 blot survives the 3x3 median and not the 5x5 one.
		Bitmap blot = Make(16, 16, (x, y) => x >= 8 && x <= 10 && y >= 8 && y <= 10 ? Color.White : Color.Black);
		// In a 3x3 window the blot's centre sees 9 white pixels and stays 255. In a 5x5 window
		// only 9 of 25 are white, so the median is black.
		Assert.Equal(255, Px(Run(blot, e => e.RemoveNoise(0, 100)).DestinationImage, 9, 9).R);
		Assert.Equal(0, Px(Run(blot, e => e.RemoveNoise(1, 100)).DestinationImage, 9, 9).R);
	}

	[Fact]
	public void OutlineTracesTheChosenPlaneOnly()
	{
		// Only red changes across the middle.
		Bitmap redStep = Make(16, 16, (x, y) => Color.FromArgb(x < 8 ? 0 : 255, 100, 100));
		// With the red plane chosen, the line falls on the step at x = 8 and flat parts turn
		// white. Choosing blue (plane 3) finds no step and stays white.
		Image red = Run(redStep, e => e.Outline(1, 0, 50)).DestinationImage;
		Assert.Equal(Color.FromArgb(0, 0, 0), Px(red, 8, 4));
		Assert.Equal(Color.FromArgb(255, 255, 255), Px(red, 3, 4));
		Image blue = Run(redStep, e => e.Outline(3, 0, 50)).DestinationImage;
		Assert.Equal(Color.FromArgb(255, 255, 255), Px(blue, 8, 4));
		// Mode 1 draws the lines over the image.
		Image over = Run(redStep, e => e.Outline(1, 1, 50)).DestinationImage;
		Assert.Equal(Color.FromArgb(0, 0, 0), Px(over, 8, 4));
		// Away from the line, mode 1 keeps the image's own colour, 255, 100, 100.
		Assert.Equal(Color.FromArgb(255, 100, 100), Px(over, 12, 4));
	}

	[Fact]
	public void EmbossLightsTheSlopeFacingThePatternsLightAndBlurWidensIt()
	{
		// The first argument sets the light. With 8, x = 15, just left of the edge, comes out
		// darker than mid grey, while with 0 it is lighter.
		Assert.True(Px(Run(Halves(), e => e.Emboss(8, 25, 0)).DestinationImage, 15, 4).R < 128);
		Assert.Equal(128, Px(Run(Halves(), e => e.Emboss(0, 25, 0)).DestinationImage, 12, 4).R);
		// x = 12 is flat mid grey without blur, but a blur of 100 spreads the edge's slope out to
		// it.
		Assert.True(Px(Run(Halves(), e => e.Emboss(0, 25, 100)).DestinationImage, 12, 4).R > 128);
	}

	[Fact]
	public void OilPaintKeepsEdgesAndPaintsOverLonePixels()
	{
		Image painted = Run(Halves(), e => e.OilPaint(0, 2)).DestinationImage;
		Assert.True(Same(Px(painted, 15, 4), Dark) && Same(Px(painted, 16, 4), Warm));
		Bitmap lone = Make(16, 16, (x, y) => x == 8 && y == 8 ? Color.White : Dark);
		// A lone white pixel on Dark is painted over with the surrounding colour.
		Assert.True(Same(Px(Run(lone, e => e.OilPaint(1, 1)).DestinationImage, 8, 8), Dark));
	}

	[Fact]
	public void ABadParameterFailsWithNoResultAndTheNextCallStartsClean()
	{
		Effect effect = Run(Halves(), e => e.SetGray());
		// Canvas(9, ...) fails, and the previous SetGray result is dropped rather than kept as
		// DestinationImage.
		Assert.False(effect.Canvas(9, 3));
		Assert.Equal(Error.InvalidValue, effect.ErrorStatus);
		Assert.Null(effect.DestinationImage);
		Assert.False(effect.OilPaint(2, 3));
		Assert.Equal(Error.InvalidValue, effect.ErrorStatus);
		// After two failures a good call succeeds and resets the status to Success, so no error
		// carries over.
		Assert.True(effect.Canvas(1, 3));
		Assert.Equal(Error.Success, effect.ErrorStatus);
	}

	[Fact]
	public void AnUnsupportedPixelFormatIsRefused()
	{
		// Deskew works on 1bpp scans only.
		Effect effect = new Effect();
		effect.SourceImage = Halves();
		// A 24bpp source is refused with NotSupported and no result.
		Assert.False(effect.Deskew(true));
		Assert.Equal(Error.NotSupported, effect.ErrorStatus);
		Assert.Null(effect.DestinationImage);
	}

	[Fact]
	public void ProgressReportsPercentAndAHandlerCanCancel()
	{
		Effect effect = new Effect();
		effect.SourceImage = Halves();
		List<int> percents = new List<int>();
		ProgressEventHandler record = (sender, e) => percents.Add(e.Percent);
		effect.Progress += record;
		Assert.True(effect.SetGray());
		// The handler sees 0 first and 100 last, whatever it sees in between.
		Assert.Equal(0, percents[0]);
		Assert.Equal(100, percents[percents.Count - 1]);
		effect.Progress -= record;

		// The recording handler was removed above, so only the cancelling one runs now.
		effect.Progress += (sender, e) => e.Cancel = true;
		Assert.False(effect.SetGray());
		Assert.Equal(Error.Cancelled, effect.ErrorStatus);
		Assert.Null(effect.DestinationImage);
		// The GDI+ effects report under their own name.
		Assert.False(effect.SetBrightness(20));
		Assert.Equal(Error.Cancelled, effect.ErrorStatus);
	}

	[Fact]
	public void MosaicWritesOnlySelectedPixelsAndRefusesAZeroSide()
	{
		Effect effect = new Effect();
		effect.SourceImage = Halves();
		effect.SelectMode = AreaSelectMode.EffectMask;
		effect.SourceMask = Mask(32, 32, (x, y) => x < 20);
		effect.Inside = true;
		Assert.True(effect.Mosaic(12, 12));
		// The block from 12 to 23 is averaged, and written only where the mask is set.
		Assert.False(Same(Px(effect.DestinationImage, 16, 4), Warm));
		Assert.True(Same(Px(effect.DestinationImage, 21, 4), Warm));
		// A zero side is refused.
		Assert.False(effect.Mosaic(0, 4));
	}

	[Fact]
	public void ASplinePointRepeatedOnTheSameXKeepsTheCurve()
	{
		// The middle point is given twice. The result should still be near the 55 that the
		// three-point curve gives for Warm's red.
		Point[] curve = { new Point(0, 255), new Point(128, 127), new Point(128, 127), new Point(255, 0) };
		Assert.InRange(Px(Run(Halves(), e => e.RGBSpline(curve, true, false, false)).DestinationImage, 28, 4).R, 53, 57);
	}

	[Fact]
	public void PasteImageLeavesTheMaskToItsOwnerAndCanRunAgainWithAFlip()
	{
		Bitmap bottom = Make(16, 16, (x, y) => Color.Blue);
		Effect effect = new Effect();
		effect.SourceImage = Make(8, 8, (x, y) => x < 4 ? Color.Red : Color.Lime);
		Image mask = Mask(8, 8, (x, y) => true);
		effect.SourceMask = mask;
		// The first paste is unflipped and the next two are flipped. If the flip were applied to
		// SourceImage itself, the third paste would flip it back.
		Assert.True(effect.PasteImage(bottom, 0, false, false, 0, false, 0, 0, 0, 0, 0, 0, 4, 4, true));
		Assert.True(effect.PasteImage(bottom, 0, true, false, 0, false, 0, 0, 0, 0, 0, 0, 4, 4, true));
		Assert.True(effect.PasteImage(bottom, 0, true, false, 0, false, 0, 0, 0, 0, 0, 0, 4, 4, true));
		// The left half of the piece is red and the right half lime. Lime at dest x = 4, the
		// piece's first column, shows it is still flipped on the third call.
		Assert.Equal(Color.FromArgb(0, 255, 0), Px(effect.DestinationImage, 4, 6));
		// The mask set by the caller is still whole after three pastes.
		Assert.Equal(8, mask.Width);
	}

	[Fact]
	public void AnIndexedSelectionCutFillsOutsideWithTheFillColour()
	{
		Image indexed = Run(Halves(), e => e.ConvertColor(8, false, false, 0)).DestinationImage;
		// The same ellipse cut as above, run on an 8bpp indexed source, must still fill the
		// outside with pure blue.
		Image cut = Run((Bitmap)indexed, e => { e.SelectMode = AreaSelectMode.EffectEllipse; e.Rect = new Rectangle(4, 4, 16, 16); e.Inside = true; return e.SelectImage(0, 0, 255); }).DestinationImage;
		Assert.Equal(Color.FromArgb(0, 0, 255), Px(cut, 0, 0));
	}

	[Fact]
	public void AFlippedRotateLeavesTheSourceUnflipped()
	{
		Effect effect = new Effect();
		effect.SourceImage = Halves();
		for (int i = 0; i < 2; i++)
		{
			// Angle 0 with the flip on. The check expects the halves swapped on both passes, so
			// the flip does not build up on the source.
			Assert.True(effect.Rotate(0, true, false, false, 255, 0, 0, 0, true));
			Assert.True(Same(Px(effect.DestinationImage, 4, 4), Warm));
		}
	}

	[Fact]
	public void WhirlStaysSymmetricAboutTheAreaCentre()
	{
		// Half a turn about the centre swaps the halves, and the whirl turns both alike.
		Image whirl = Run(Halves(), e => e.WhirlPinch(90, 0, 0.5, 0, 0, 0)).DestinationImage;
		for (int y = 0; y < 32; y++)
			for (int x = 0; x < 32; x++)
				Assert.InRange(Px(whirl, x, y).R + Px(whirl, 31 - x, 31 - y).R, Dark.R + Warm.R - 2, Dark.R + Warm.R + 2);
	}
}
