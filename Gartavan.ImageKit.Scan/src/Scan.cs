/*
 * Turns a scan request held in an ImageInfo into a series of capability writes on a TWAIN-style
 * source, issued through co.Invoke and co.QuerySupport. SetImageInfo and SetDrImageInfo are two
 * full setup paths that share helpers for orientation, sharpness, resolution and sizing. Each path
 * sets units to 0 first, then writes pixel type, tone, filters, resolution, transfer format and
 * scaling, and only then writes the requested unit before paper size and orientation.
 * GetPhysicalSize and GetMinimumSize also write resolution, unit and feeder state before they
 * read, so measuring changes the source's settings. SetSharpness, GetSharpnessValues and
 * AdjustSharpnessRange share one capability whose stored value holds sharpness and smoothing in
 * separate numeric bands.
 */
using System;
using System.Drawing;


namespace Gartavan.ImageKit
{
	public partial class Scan
	{
		#region Inner classes

		/// <summary>
		/// Named capability identifiers passed to co.Invoke and co.QuerySupport. Capabilities
		/// written elsewhere as raw numeric literals are not listed here.
		/// </summary>
		private static class CapabilityId
		{
			public const ushort PixelType = 257;
			public const ushort Units = 258;
			public const ushort FeederEnabled = 4098;
			public const ushort AutoBright = 4352;
			public const ushort Brightness = 4353;
			public const ushort Contrast = 4355;
			public const ushort Gamma = 4360;
			public const ushort Highlight = 4362;
			public const ushort LightSource = 4366;
			public const ushort Orientation = 4368;
			public const ushort PhysicalWidth = 4369;
			public const ushort PhysicalHeight = 4370;
			public const ushort Shadow = 4371;
			public const ushort XResolution = 4376;
			public const ushort YResolution = 4377;
			public const ushort PixelFlavor = 4383;
			public const ushort PlanarChunky = 4384;
			public const ushort Rotation = 4385;
			public const ushort SupportedSizes = 4386;
			public const ushort XScaling = 4388;
			public const ushort YScaling = 4389;
			public const ushort UndefinedImageSize = 4397;
			public const ushort MinimumHeight = 4400;
			public const ushort MinimumWidth = 4401;
			public const ushort AutoDiscardBlankPages = 4404;
			public const ushort ImageFilter = 4423;
			public const ushort NoiseFilter = 4424;
			public const ushort Overscan = 4425;
			public const ushort AutomaticBorderDetection = 4432;
			public const ushort AutomaticDeskew = 4433;
			public const ushort AutomaticRotate = 4434;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Builds or adjusts a CapabilityRange for cap. GetCapabilityValues must succeed, and then
		/// the current value of cap is read into key; either failure returns null. With an existing
		/// range, only zero-valued fields are patched per container type and the same object is
		/// returned. With a null range, a new one is built, and an unknown container type yields
		/// null.
		/// </summary>
		private CapabilityRange SetCapabilityRange(ushort cap, int contype, CapabilityRange range, int defaultItem)
		{
			int key = 0;
			ushort itemType, numItems;
			int currentIndex;
			if (!GetCapabilityValues(out currentIndex, out itemType, out numItems))
			{
				return null;
			}

			// Get Current
			if (!co.Invoke(cap, TwMsg.GetCurrent, ref key))
			{
				return null;
			}

			if (range != null)
			{
				switch ((TwOn)(ushort)contype)
				{
					case TwOn.Array:
					case TwOn.Enumeration:
						// For list containers, a range whose minimum is 0 gets one extra item
						// counted. A non-zero minimum leaves the count unchanged.
						if (range.MinValue == (float)0)
						{
							range.NumberOfItems++;
						}
						break;

					case TwOn.OneValue:

						// Only zero values are forced: a non-zero defaultItem or current key
						// leaves the range's existing DefaultValue and CurrentValue as they were.
						if (defaultItem == 0)
						{
							range.DefaultValue = 0;
						}
						if (key == 0)
						{
							range.CurrentValue = 0;
						}
						break;

					case TwOn.Range:
						if (defaultItem == 0)
						{
							range.DefaultValue = 0;
						}
						if (key == 0)
						{
							range.CurrentValue = 0;
						}
						// Unlike the list case, a non-zero minimum is reset to 0 instead of being
						// left alone, so a Range container always ends with MinValue 0.
						if (range.MinValue == (float)0)
						{
							range.NumberOfItems++;
						}
						else
						{
							range.MinValue = 0;
						}
						break;

					default:
						break;
				}

				return range;
			}

			CapabilityRange result = null;
			switch ((TwOn)(ushort)contype)
			{
				case TwOn.Array:
				case TwOn.Enumeration:
					// List containers get fixed constructor values and ignore both defaultItem and
					// key. OneValue and Range carry defaultItem and the current key as floats in
					// the last two positions.
					result = new CapabilityRange(0, 2, 0, 0, 0);
					break;

				case TwOn.OneValue:
					result = new CapabilityRange(0, 0, 0, (float)defaultItem, (float)key);
					break;

				case TwOn.Range:
					result = new CapabilityRange(0, 1, 1, (float)defaultItem, (float)key);
					break;

				default:
					break;
			}

			return result;
		}

		/// <summary>
		/// Reconciles capability 32830 with the paper size before a duplex scan. The capability's
		/// item list comes back as points, with currentIndex and defaultIndex pointing into it, and
		/// a null list leaves info untouched. Paper sizes of 0 or below compare the default item
		/// with 2. Positive sizes write the current item back when it differs from the default
		/// item.
		/// </summary>
		private void AdjustSizeWhenDuplex(ref ImageInfo info)
		{
			ushort itemType = 0;
			uint defaultIndex, currentIndex;
			defaultIndex = currentIndex = 0;
			int[] points = co.Invoke((ushort)32830, ref itemType, ref currentIndex, ref defaultIndex);
			if (points == null)
			{
				return;
			}

			// For zero or negative paper sizes, a default item of 2 causes 0 to be written. A
			// negative size also recenters the transfer area horizontally.
			if ((int)info.PaperSize <= 0)
			{
				if (points[defaultIndex] == 2)
				{
					co.Invoke((ushort)32830, TwTy.UInt16, 0);
					if ((int)info.PaperSize < 0)
					{
						// The full scan-area width is read into sizePercent with setScanMode
						// false, so the feeder setting is not touched. Resolution is passed only
						// for pixel units, because SetResolution skips its writes when both values
						// are 0.
						SizeF sizePercent = SizeF.Empty;
						if (info.Unit == ScanUnit.Pixel)
						{
							SetDisplayWidthAndHeight(info.ScanMode, info.Unit, info.XResolution, info.YResolution, ref sizePercent, false);
						}
						else
						{
							SetDisplayWidthAndHeight(info.ScanMode, info.Unit, 0, 0, ref sizePercent, false);
						}

						SizeF sizeDuplex = GetPaperSize(info.Unit, info.XResolution, info.YResolution, info.XScaling, info.YScaling, info.PaperSize);
						if (sizeDuplex.Width > 0)
						{
							// Half of the leftover width shifts both edges so the area is
							// centered. Example: a full width of 8.5 and a paper width of 5.5 give
							// an offset of 1.5, moving left from 0 to 1.5 and right from 5.5 to
							// 7.0. A paper width of 0 or less skips the shift.
							float offset = (sizePercent.Width - sizeDuplex.Width) / 2.0f;
							info.LeftTransferArea += offset;
							info.RightTransferArea += offset;
						}
					}
				}
			}
			else
			{
				if (points[defaultIndex] != points[currentIndex])
				{
					co.Invoke((ushort)32830, TwTy.UInt16, points[currentIndex]);
				}
			}
		}

		/// <summary>
		/// Writes the lamp on/off flag to capability 32857. When the lamp is on and that write
		/// succeeded, it issues a Get of the lamp-control record with scanner, updates brightness
		/// and area in scanner, and issues a Set. Because scanner is passed by ref, the caller sees
		/// the updated fields. Only the on/off write decides the return value; the Get and Set
		/// results are not checked.
		/// </summary>
		private bool EnableLampControl(ImageInfo info, ref EpTwainData scanner)
		{
			bool success = co.Invoke((ushort)32857, TwTy.Bool, info.LampControl != 0 ? 1 : 0);
			if (success && info.LampControl != 0)
			{
				TW_FIX32 fix32;
				fix32 = new TW_FIX32();

				co.Invoke(TwDG.Image, EpTwDAT.LampControlSetting, TwMsg.Get, scanner);

				// LampBrightness is clamped to 0..1 before the cast, so -3 becomes 0 and 5 becomes
				// 1.
				if (info.LampBrightness < 0)
				{
					info.LampBrightness = 0;
				}
				if (info.LampBrightness > 1)
				{
					info.LampBrightness = 1;
				}
				scanner.Brightness = (short)info.LampBrightness;
				// The sign of PaperSize is dropped first, so a negative size is handled like its
				// positive value.
				int paperSize = Math.Abs((int)info.PaperSize);
				// Matches when every bit of 1000 (0x3E8) is set in paperSize, for example 1000 or
				// 1003. Such sizes take width and height from a buffer after SetWhole instead of
				// from a computed paper size.
				if ((paperSize & 0x3E8) == 1000)
				{
					fix32.SetWhole();
					scanner.Width = fix32;
					scanner.Height = fix32;
				}
				else
				{
					// Sizes 0 and 0x36 leave the record's width and height as they are. Any other
					// size writes the computed paper dimensions, each only when it differs from
					// the value already held.
					switch (paperSize)
					{
						case 0:
						case 0x36:
							break;

						default:
							SizeF sizeF = GetPaperSize(info.Unit, info.XResolution, info.YResolution, info.XScaling, info.YScaling, info.PaperSize);
							fix32.SetValue(sizeF.Width);
							if (!fix32.Equals(scanner.Width))
							{
								scanner.Width = fix32;
							}
							fix32.SetValue(sizeF.Height);
							if (!fix32.Equals(scanner.Height))
							{
								scanner.Height = fix32;
							}
							break;
					}
				}

				co.Invoke(TwDG.Image, EpTwDAT.LampControlSetting, TwMsg.Set, scanner);
			}

			return success;
		}

		/// <summary>
		/// Fills an EpTwainDataEx layout record from info, sends it with a Set, and returns the
		/// source's result code. Duplex is a 0/1 flag derived from DuplexType, and the side is
		/// DuplexType minus 1 when duplex is on: DuplexType 2 gives side 1, while DuplexType 0
		/// gives flag 0 and side 0. The scanner record is attached only when LampControl is
		/// non-zero, and sharpness and smoothing are reduced to on/off flags.
		/// </summary>
		private TwRC StartImageSetting(ImageInfo info, EpTwainData scanner)
		{
			ushort duplex = (ushort)(info.DuplexType != 0 ? 1 : 0);
			EpTwainDataEx imageLayout = new EpTwainDataEx();
			TW_FIX32 fix32;
			fix32 = new TW_FIX32();
			imageLayout.FrameNumber = 1;
			imageLayout.DocumentNumber = 0;
			// Only the X resolution feeds the layout's resolution, stored as a short in its whole
			// part.
			imageLayout.Resolution.Whole = (short)info.XResolution;
			imageLayout.DuplexEnabled = duplex;
			imageLayout.DuplexSide = (ushort)(duplex == 0 ? 0 : info.DuplexType - 1);
			imageLayout.ImageNumber = 0;
			imageLayout.LightSource = (ushort)info.LightSource;
			imageLayout.FrameAttributes = (ushort)3;
			imageLayout.DataSource = (ushort)3;
			fix32.SetValue(info.Brightness);
			imageLayout.Brightness = fix32;
			fix32.SetValue(info.Contrast);
			imageLayout.Contrast = fix32;
			fix32.SetValue(info.Threshold);
			imageLayout.Threshold = fix32;
			ushort enable = (ushort)(info.LampControl != 0 ? 1 : 0);

			imageLayout.LampEnabled = enable;
			if (info.LampControl != 0)
			{
				imageLayout.LampControlInfo = scanner;
			}
			imageLayout.SharpnessEnabled = (ushort)(info.Sharpness != 0 ? 1 : 0);
			imageLayout.SmoothingEnabled = (ushort)(info.Smoothing != 0 ? 1 : 0);
			return co.Invoke(TwDG.Image, EpTwDAT.ImageLayout, TwMsg.Set, imageLayout);
		}

		/// <summary>
		/// Writes one value to capability 33014 that encodes either sharpness or smoothing. A
		/// non-zero sharpness takes precedence and smoothing is then ignored; pixel type 0, Gray
		/// and GrayAndBW always get 0. Sharpness is clamped to 0..3, so 5 writes 3 and -2 writes 0.
		/// For smoothing, 0 stays 0, and a positive value has 4 added and is capped at 8: 1 writes
		/// 5, 3 writes 7 and 6 writes 8.
		/// </summary>
		private bool SetSharpness(ScanPixelType pixelType, int sharpness, int smoothing)
		{
			bool success;
			if (sharpness != 0)
			{
				if ((int)pixelType == 0 || pixelType == ScanPixelType.Gray || pixelType == ScanPixelType.GrayAndBW)
				{
					success = co.Invoke((ushort)33014, TwTy.UInt16, 0);
				}
				else
				{
					if (sharpness < 0)
					{
						sharpness = 0;
					}
					if (sharpness > 3)
					{
						sharpness = 3;
					}
					success = co.Invoke((ushort)33014, TwTy.UInt16, sharpness);
				}
			}
			else if ((int)pixelType == 0 || pixelType == ScanPixelType.Gray || pixelType == ScanPixelType.GrayAndBW)
			{
				success = co.Invoke((ushort)33014, TwTy.UInt16, 0);
			}
			else
			{
				if (smoothing < 0)
				{
					smoothing = 0;
				}
				if (smoothing != 0)
				{
					smoothing += 4;
				}
				if (smoothing > 8)
				{
					smoothing = 8;
				}
				success = co.Invoke((ushort)33014, TwTy.UInt16, smoothing);
			}
			return success;
		}

		/// <summary>
		/// Returns the selectable levels for capability 33014 and the index of its current value.
		/// It returns null, leaving the ref outputs untouched, when QuerySupport does not return 1.
		/// Mode 0 lists sharpness levels 0..3, and any other mode lists smoothing levels 0..4,
		/// matching the +4 band that SetSharpness writes. defaultIndex is always 0.
		/// </summary>
		private float[] GetSharpnessValues(int mode, ref int itemType, ref int currentIndex, ref int defaultIndex)
		{
			float[] values = null;
			if (co.QuerySupport(33014) != 1)
			{
				return values;
			}

			itemType = 4;
			defaultIndex = 0;
			int current = 0;
			co.Invoke((ushort)33014, TwMsg.GetCurrent, ref current);
			int index;
			if (mode == 0)
			{
				values = new float[4];
				for (index = 0; index < 4; index++)
				{
					values[index] = index;
				}
				// A stored value of 5 or more belongs to the smoothing band, so it reads as index
				// 0 in sharpness mode.
				currentIndex = current >= 5 ? 0 : current;
			}
			else
			{
				values = new float[5];
				for (index = 0; index < 5; index++)
				{
					values[index] = index;
				}
				// Stored values 0..3 belong to the sharpness band and read as index 0. Higher
				// values drop the +4 shift, so a stored 6 gives index 2.
				currentIndex = current <= 3 ? 0 : current - 4;
			}
			return values;
		}

		/// <summary>
		/// Full capability setup for the general path. Units go to 0 first; pixel type and tone
		/// come next, then filters, blank pages, resolution, transfer format and scaling, and after
		/// those info.Unit before paper size, orientation and multi-feed. Only the steps that
		/// return false on failure gate the result. Writes such as filters, light source, gamma and
		/// sharpness just assign success and never stop the method.
		/// </summary>
		private bool SetImageInfo(ImageInfo info, bool isSupportedDuplex)
		{
			int key = 0;
			bool success;
			int xScalingResult, yScalingResult, xResolutionIndex, yResolutionIndex;
			short paperSize;
			bool isRotated;
			int value = 0;
			uint mixedMode;
			TW_FIX32 fix32;
			fix32 = new TW_FIX32();
			bool autoBright = false;
			mixedMode = 0;
			// The combined pixel types select a mode for capability 33010: Automation gives 3,
			// GrayAndBW gives 2, RGBAndBW gives 1, and any other type gives 0.
			if (info.SupportedPixelType == ScanPixelType.Automation)
			{
				mixedMode = 3;
			}
			else if (info.SupportedPixelType == ScanPixelType.GrayAndBW)
			{
				mixedMode = 2;
			}
			else if (info.SupportedPixelType == ScanPixelType.RGBAndBW)
			{
				mixedMode = 1;
			}

			success = co.Invoke(CapabilityId.Units, TwTy.UInt16, 0);
			if (!success)
			{
				return false;
			}

			// 33010 is written only if it can be read. A source that cannot read it still proceeds
			// for plain pixel types but fails for a combined type.
			if (co.Invoke((ushort)33010, TwMsg.Get, ref value))
			{
				success = co.Invoke((ushort)33010, TwTy.UInt16, (int)mixedMode);
			}
			else if (mixedMode != 0)
			{
				return false;
			}

			// Plain pixel types set type, bit depth, flavor and planar order. Pixel type 0 goes
			// through SetBinarization; other types write brightness and contrast directly unless
			// the auto-bright write succeeded and ek is set.
			if (mixedMode == 0)
			{
				success = co.Invoke(CapabilityId.PixelType, TwTy.UInt16, (int)info.SupportedPixelType);
				if (!success)
				{
					return false;
				}
				success = SetPixelTypeWithBitDepth(info.SupportedPixelType, info.BitDepth, false);
				if (!success)
				{
					return false;
				}
				success = co.Invoke(CapabilityId.PixelFlavor, TwTy.UInt16, 0);
				success = co.Invoke(CapabilityId.PlanarChunky, TwTy.UInt16, 0);
				if ((int)info.SupportedPixelType == 0)
				{
					if (!SetBinarization(info.Halftone, info.Threshold, info.DropoutColor, info.Brightness, info.Contrast, info.DuplexType))
					{
						return false;
					}
					autoBright = co.Invoke(CapabilityId.AutoBright, TwTy.Bool, ek ? 1 : 0);
				}
				else
				{
					autoBright = co.Invoke(CapabilityId.AutoBright, TwTy.Bool, ek ? 1 : 0);
					if (!autoBright || !ek)
					{
						fix32.SetValue(info.Brightness);
						success = co.Invoke(CapabilityId.Brightness, TwTy.Fix32, fix32);
						fix32.SetValue(info.Contrast);
						success = co.Invoke(CapabilityId.Contrast, TwTy.Fix32, fix32);
					}
				}
			}
			else
			{
				// Combined modes always go through SetBinarization. They then write threshold,
				// brightness and contrast to 33012, 33011 and 33013 instead of the named
				// capabilities.
				if (!SetBinarization(info.Halftone, info.Threshold, info.DropoutColor, info.Brightness, info.Contrast, info.DuplexType))
				{
					return false;
				}
				autoBright = co.Invoke(CapabilityId.AutoBright, TwTy.Bool, ek ? 1 : 0);
				fix32.SetValue(info.Threshold);
				success = co.Invoke((ushort)33012, TwTy.Fix32, fix32);
				if (!autoBright || !ek)
				{
					fix32.SetValue(info.Brightness);
					success = co.Invoke((ushort)33011, TwTy.Fix32, fix32);
					fix32.SetValue(info.Contrast);
					success = co.Invoke((ushort)33013, TwTy.Fix32, fix32);
				}
			}

			// Gamma, highlight and shadow are skipped only when the auto-bright write succeeded
			// and ek is set.
			if (!autoBright || !ek)
			{
				fix32.SetValue(info.Gamma);
				success = co.Invoke(CapabilityId.Gamma, TwTy.Fix32, fix32);
				fix32.SetValue(info.Highlight);
				success = co.Invoke(CapabilityId.Highlight, TwTy.Fix32, fix32);
				fix32.SetValue(info.Shadow);
				success = co.Invoke(CapabilityId.Shadow, TwTy.Fix32, fix32);
			}

			success = co.Invoke(CapabilityId.ImageFilter, TwTy.UInt16, (int)info.ImageFilter);
			success = co.Invoke(CapabilityId.NoiseFilter, TwTy.UInt16, (int)info.NoiseFilter);
			success = false;
			// Light source is written only if it can be read. success is reset to false
			// beforehand, but the outcome is never checked.
			if (co.Invoke(CapabilityId.LightSource, TwMsg.Get, ref key))
			{
				success = co.Invoke(CapabilityId.LightSource, TwTy.UInt16, (int)info.LightSource);
			}

			int discardBlankPages, multiFeedSupport;
			// The blank-page setting maps 0 to -2 and 1 to -1 and passes any other value through,
			// so 5 stays 5.
			switch (info.DiscardBlankPages)
			{
				case 0:
					discardBlankPages = -2;
					break;

				case 1:
					discardBlankPages = -1;
					break;

				default:
					discardBlankPages = info.DiscardBlankPages;
					break;
			}
			success = co.Invoke(CapabilityId.AutoDiscardBlankPages, TwTy.Int32, discardBlankPages);

			// The indexes returned for X and Y resolution are kept for AdjustScaledResolution, so
			// resolution has to be set before scaling.
			success = SetResolutionValue(CapabilityId.XResolution, info.XResolution, out xResolutionIndex);
			if (!success)
			{
				return false;
			}
			success = SetResolutionValue(CapabilityId.YResolution, info.YResolution, out yResolutionIndex);
			if (!success)
			{
				return false;
			}

			success = true;
			// File transfer sets the file format and then compression, and memory transfer sets
			// only compression. Any other transfer method sets neither and counts as success.
			switch (info.TransferMethod)
			{
				case ScanTransfer.File:
					success = SetFileFormat(info.FileFormat, info.SupportedPixelType, 0);
					if (success)
					{
						success = SetImageCompression(info.TransferMethod, info.CompressionFormat, info.CompressionQuality, info.SupportedPixelType, 0);
					}
					break;

				case ScanTransfer.Memory:
					success = SetImageCompression(info.TransferMethod, info.CompressionFormat, info.CompressionQuality, info.SupportedPixelType, 0);
					break;
			}
			if (!success)
			{
				return false;
			}

			// SetScalingValue returning 0 aborts. A result of 1 makes the earlier resolution get
			// adjusted for the scale, and other results need no adjustment.
			xScalingResult = SetScalingValue(CapabilityId.XScaling, info.XScaling);
			if (xScalingResult == 0)
			{
				return false;
			}
			yScalingResult = SetScalingValue(CapabilityId.YScaling, info.YScaling);
			if (yScalingResult == 0)
			{
				return false;
			}
			if (xScalingResult == 1 && !AdjustScaledResolution(CapabilityId.XResolution, CapabilityId.XScaling, xResolutionIndex, info.XScaling))
			{
				return false;
			}
			if (yScalingResult == 1 && !AdjustScaledResolution(CapabilityId.YResolution, CapabilityId.YScaling, yResolutionIndex, info.YScaling))
			{
				return false;
			}

			success = SetSharpness(info.SupportedPixelType, info.Sharpness, info.Smoothing);
			// A unit of 0 is not written again because units were already set to 0 at the start.
			if ((int)info.Unit != 0)
			{
				success = co.Invoke(CapabilityId.Units, TwTy.UInt16, (int)info.Unit);
				if (!success)
				{
					return false;
				}
			}

			// The 33009 support result is taken once and gates both the feed-mode write inside the
			// fixed-size branch and the final 33009 write.
			multiFeedSupport = co.QuerySupport(33009);
			// A negative paper size sets isRotated, and its absolute value selects the size. For
			// 1000 and above, the part above 1000 is the supported size written: -1003 gives
			// isRotated with size 3, while 1000 writes no size.
			paperSize = (short)info.PaperSize;
			isRotated = paperSize < 0;
			if (paperSize < 0)
			{
				paperSize = Math.Abs(paperSize);
			}

			if (paperSize >= 1000)
			{
				value = 1;
				success = co.Invoke(CapabilityId.UndefinedImageSize, TwTy.Bool, value);
				if (!success)
				{
					return false;
				}
				success = SetSkewCorrection(info.SkewCorrection);
				if (!info.AutomaticBorderDetection)
				{
					value = 0;
				}
				else
				{
					value = 1;
				}
				success = co.Invoke(CapabilityId.AutomaticBorderDetection, TwTy.Bool, value);
				key = paperSize - 1000;
				if (key != 0)
				{
					success = co.Invoke(CapabilityId.SupportedSizes, TwTy.UInt16, key);
				}
				if (!SetOrientation(info))
				{
					return false;
				}
			}
			else
			{
				success = co.Invoke(CapabilityId.UndefinedImageSize, TwTy.Bool, 0);
				success = SetSkewCorrection(info.SkewCorrection);
				success = co.Invoke(CapabilityId.AutomaticBorderDetection, TwTy.Bool, 0);
				// Fixed sizes depend on SupportedSizes. If it can be read, the size must be
				// accepted; if it cannot be read, only size 0 is allowed.
				success = co.Invoke(CapabilityId.SupportedSizes, TwMsg.Get, ref key);
				if (success)
				{
					key = paperSize;
					if (!co.Invoke(CapabilityId.SupportedSizes, TwTy.UInt16, key))
					{
						return false;
					}
				}
				else if (paperSize != 0)
				{
					return false;
				}
				if (!SetOrientation(info))
				{
					return false;
				}
				// UserSize or rotated sizes pass the transfer area and the duplex flag to
				// co.Invoke, and a failure there aborts.
				if ((info.PaperSize == ScanPaperSize.UserSize || isRotated) && !co.Invoke(info.LeftTransferArea, info.TopTransferArea, info.RightTransferArea, info.BottomTransferArea, isSupportedDuplex))
				{
					return false;
				}
				success = co.Invoke(CapabilityId.Overscan, TwTy.UInt16, (int)info.Overscan);
				// Capability 32778 is written only when overscan is 0, QuerySupport(33009)
				// returned 1 and MultiFeedDetection is above 0. DocumentPlate writes 2,
				// ADFBothSide writes 160, and ADFOneSide and every other mode write 32.
				if ((int)info.Overscan == 0 && multiFeedSupport == 1 && info.MultiFeedDetection > 0)
				{
					switch (info.ScanMode)
					{
						case ScanMode.DocumentPlate:
							key = 2;
							break;

						case ScanMode.ADFOneSide:
							key = 32;
							break;

						case ScanMode.ADFBothSide:
							key = 160;
							break;

						default:
							key = 32;
							break;
					}
					success = co.Invoke((ushort)32778, TwTy.UInt16, key);
					if (!success)
					{
						return false;
					}
				}
			}

			if (multiFeedSupport == 1)
			{
				success = co.Invoke((ushort)33009, TwTy.UInt16, info.MultiFeedDetection);
			}
			return true;
		}

		/// <summary>
		/// Applies the band split of GetSharpnessValues to an existing range. Array, Enumeration
		/// and Range containers get 4 items in mode 0 and 5 otherwise. OneValue and Range current
		/// values are mapped the same way, so in smoothing mode a current 7 becomes 3 and anything
		/// up to 3 becomes 0. A null range or unknown container type is returned unchanged.
		/// </summary>
		private CapabilityRange AdjustSharpnessRange(int mode, int contype, CapabilityRange range)
		{
			if (range != null)
			{
				switch ((TwOn)(ushort)contype)
				{
					case TwOn.Array:
					case TwOn.Enumeration:
						if (mode == 0)
						{
							range.NumberOfItems = 4;
						}
						else
						{
							range.NumberOfItems = 5;
						}
						break;

					case TwOn.OneValue:
						if (mode == 0)
						{
							if (range.CurrentValue >= 5)
							{
								range.CurrentValue = 0;
							}
						}
						else if (range.CurrentValue <= 3)
						{
							range.CurrentValue = 0;
						}
						else
						{
							range.CurrentValue -= 4;
						}
						break;

					case TwOn.Range:
						if (mode == 0)
						{
							range.NumberOfItems = 4;
							if (range.CurrentValue >= 5)
							{
								range.CurrentValue = 0;
							}
						}
						else
						{
							range.NumberOfItems = 5;
							if (range.CurrentValue <= 3)
							{
								range.CurrentValue = 0;
							}
							else
							{
								range.CurrentValue -= 4;
							}
						}
						break;

					default:
						break;
				}
			}
			return range;
		}

		/// <summary>
		/// Writes orientation capabilities from info and returns false when a gated write fails.
		/// With the TextOrientationRecognition flag, automatic rotate must be accepted, and if
		/// orientation is supported, info.Orientation XOR 1000 is written. Without the flag,
		/// automatic rotate is turned off with its result ignored. Orientation is then written only
		/// if it can be read, and rotation is written when supported.
		/// </summary>
		private bool SetOrientation(ImageInfo info)
		{
			int key = 0;
			TW_FIX32 fix32;
			fix32 = new TW_FIX32();
			if ((info.Orientation & ScanOrientation.TextOrientationRecognition) == ScanOrientation.TextOrientationRecognition)
			{
				if (!co.Invoke(CapabilityId.AutomaticRotate, TwTy.Bool, 1))
				{
					return false;
				}
				if (co.QuerySupport(CapabilityId.Orientation) != 0)
				{
					key = (int)info.Orientation ^ 1000;
					if (!co.Invoke(CapabilityId.Orientation, TwTy.UInt16, key))
					{
						return false;
					}
				}
			}
			else
			{
				co.Invoke(CapabilityId.AutomaticRotate, TwTy.Bool, 0);
				if (co.Invoke(CapabilityId.Orientation, TwMsg.Get, ref key) && !co.Invoke(CapabilityId.Orientation, TwTy.UInt16, (int)info.Orientation))
				{
					return false;
				}
				if (co.QuerySupport(CapabilityId.Rotation) != 0)
				{
					fix32.SetValue(info.Rotation);
					if (!co.Invoke(CapabilityId.Rotation, TwTy.Fix32, fix32))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Configures capabilities 33313 to 33315. Mode 0 enables them with the list {1, 0} and
		/// mode 1 with {2, 0}. Any other mode, including the -1 that SetDrImageInfo uses for plain
		/// types, only writes the disable flag. Returns the result of the last write made.
		/// </summary>
		private bool SetMixedColorMode(int mode)
		{
			bool success;
			int enable = 0;
			int[] values = null;
			switch (mode)
			{
				case 0:
					enable = 1;
					values = new int[] { 1, 0 };
					break;

				case 1:
					enable = 1;
					values = new int[] { 2, 0 };
					break;
			}
			success = co.Invoke((ushort)33313, TwTy.Bool, enable);
			if (values != null)
			{
				success = co.Invoke((ushort)33314, TwTy.UInt16, values, 2);
				success = co.Invoke((ushort)33315, TwTy.UInt16, 0);
			}
			return success;
		}

		/// <summary>
		/// Turns on 33300, then writes sensitivity times 100 to 33301, so 0.75 becomes 75. It then
		/// writes 0 to 33312 without checking the result, and returns the result of writing
		/// includeGray as a flag to 33307. A failure in either of the first two writes returns
		/// false early.
		/// </summary>
		private bool SetAutoColorDetection(float sensitivity, bool includeGray)
		{
			if (!co.Invoke((ushort)33300, TwTy.Bool, 1))
			{
				return false;
			}

			TW_FIX32 fix32;
			fix32 = new TW_FIX32();
			fix32.SetValue(sensitivity * 100f);
			if (!co.Invoke((ushort)33301, TwTy.Fix32, fix32))
			{
				return false;
			}
			co.Invoke((ushort)33312, TwTy.UInt16, 0);
			int value;
			if (!includeGray)
			{
				value = 0;
			}
			else
			{
				value = 1;
			}
			return co.Invoke((ushort)33307, TwTy.Bool, value);
		}

		/// <summary>
		/// Setup path with its own capability set, in the same order as SetImageInfo. For
		/// Automation it changes info: pixel type and depth are first forced to BW at depth 1, then
		/// switched to RGB at depth 24, so the later file-format and compression calls see RGB.
		/// Steps that return false gate the result, and most other writes only assign success.
		/// </summary>
		private bool SetDrImageInfo(ImageInfo info, bool isSupportedDuplex)
		{
			int key = 0;
			bool success;
			int xScalingResult, yScalingResult, xResolutionIndex, yResolutionIndex;
			short paperSize;
			bool isRotated;
			int value, autoColor, mixedMode;
			TW_FIX32 fix32;
			fix32 = new TW_FIX32();
			bool autoBright = false;
			autoColor = 0;
			// mixedMode stays -1 for plain types, which SetMixedColorMode treats as disabled.
			// autoColor is set only for Automation.
			mixedMode = -1;
			if (info.SupportedPixelType == ScanPixelType.Automation)
			{
				autoColor = 1;
			}
			else if (info.SupportedPixelType == ScanPixelType.GrayAndBW)
			{
				mixedMode = 0;
			}
			else if (info.SupportedPixelType == ScanPixelType.RGBAndBW)
			{
				mixedMode = 1;
			}

			success = co.Invoke(CapabilityId.Units, TwTy.UInt16, 0);
			if (!success)
			{
				return false;
			}

			// 33300 is switched off before anything else and turned back on near the end only for
			// Automation.
			success = co.Invoke((ushort)33300, TwTy.Bool, 0);
			success = SetMixedColorMode(mixedMode);
			if (autoColor != 0)
			{
				info.SupportedPixelType = ScanPixelType.BW;
				info.BitDepth = 1;
			}

			// Pixel type and depth are written here only when no combined mode is active; for
			// Automation this writes BW at depth 1.
			if (mixedMode == -1)
			{
				success = co.Invoke(CapabilityId.PixelType, TwTy.UInt16, (int)info.SupportedPixelType);
				if (!success)
				{
					return false;
				}
				success = SetPixelTypeWithBitDepth(info.SupportedPixelType, info.BitDepth, false);
				if (!success)
				{
					return false;
				}
			}

			success = co.Invoke(CapabilityId.PixelFlavor, TwTy.UInt16, 0);
			success = co.Invoke(CapabilityId.PlanarChunky, TwTy.UInt16, 0);
			// Binarization is set for combined modes and pixel type 0. 33289 and 33291 are reset
			// first, and TextEnhancement is written only when it is non-zero.
			if (mixedMode != -1 || (int)info.SupportedPixelType == 0)
			{
				success = co.Invoke((ushort)33289, TwTy.Bool, 0);
				success = co.Invoke((ushort)33291, TwTy.UInt16, 0);
				if (!SetBinarization(info.Halftone, info.Threshold, info.DropoutColor, info.Brightness, info.Contrast, info.DuplexType))
				{
					return false;
				}
				if (info.TextEnhancement != 0)
				{
					success = co.Invoke((ushort)33291, TwTy.UInt16, info.TextEnhancement);
				}
				autoBright = co.Invoke(CapabilityId.AutoBright, TwTy.Bool, ek ? 1 : 0);
			}

			// Colour settings follow for Automation or non-zero pixel types. For Automation, the
			// switch to RGB at depth 24 is written with its results unchecked.
			if (autoColor != 0 || (int)info.SupportedPixelType != 0)
			{
				if (autoColor != 0)
				{
					info.SupportedPixelType = ScanPixelType.RGB;
					info.BitDepth = 24;
					success = co.Invoke(CapabilityId.PixelType, TwTy.UInt16, (int)info.SupportedPixelType);
					success = SetPixelTypeWithBitDepth(info.SupportedPixelType, info.BitDepth, false);
				}
				autoBright = co.Invoke(CapabilityId.AutoBright, TwTy.Bool, ek ? 1 : 0);
				if (autoColor == 0 || mixedMode == -1)
				{
					fix32.SetValue(info.Contrast);
					success = co.Invoke(CapabilityId.Contrast, TwTy.Fix32, fix32);
					if (!autoBright || !ek)
					{
						fix32.SetValue(info.Brightness);
						success = co.Invoke(CapabilityId.Brightness, TwTy.Fix32, fix32);
					}
				}
				fix32.SetValue(info.Highlight);
				success = co.Invoke(CapabilityId.Highlight, TwTy.Fix32, fix32);
				fix32.SetValue(info.Shadow);
				success = co.Invoke(CapabilityId.Shadow, TwTy.Fix32, fix32);
			}

			// Gamma is written on every path here, unlike SetImageInfo, which skips it under
			// auto-brightness.
			fix32.SetValue(info.Gamma);
			success = co.Invoke(CapabilityId.Gamma, TwTy.Fix32, fix32);
			success = co.Invoke((ushort)33281, TwTy.Bool, 0);
			success = co.Invoke(CapabilityId.ImageFilter, TwTy.UInt16, (int)info.ImageFilter);
			success = co.Invoke(CapabilityId.NoiseFilter, TwTy.UInt16, (int)info.NoiseFilter);
			success = false;
			if (co.Invoke(CapabilityId.LightSource, TwMsg.Get, ref key))
			{
				success = co.Invoke(CapabilityId.LightSource, TwTy.UInt16, (int)info.LightSource);
			}
			success = co.Invoke((ushort)33068, TwTy.UInt16, info.BackgroundRemoval);
			success = co.Invoke((ushort)33280, TwTy.UInt16, info.Sharpness);
			if (autoColor != 0)
			{
				success = SetAutoColorDetection(info.AutoColorSensitivity, info.AutoColorIncludeGray);
				if (!success)
				{
					return false;
				}
			}

			// The blank-page mapping matches SetImageInfo but targets 33302. Sensitivity times 100
			// goes to 33303, so 0.2 writes 20.
			int discardBlankPages;
			switch (info.DiscardBlankPages)
			{
				case 0:
					discardBlankPages = -2;
					break;

				case 1:
					discardBlankPages = -1;
					break;

				default:
					discardBlankPages = info.DiscardBlankPages;
					break;
			}
			success = co.Invoke((ushort)33302, TwTy.Int32, discardBlankPages);
			fix32.SetValue(info.BlankPageSensitivity * 100f);
			success = co.Invoke((ushort)33303, TwTy.Fix32, fix32);
			success = co.Invoke((ushort)33320, TwTy.Bool, info.MultiFeedDetection);

			success = SetResolutionValue(CapabilityId.XResolution, info.XResolution, out xResolutionIndex);
			if (!success)
			{
				return false;
			}
			success = SetResolutionValue(CapabilityId.YResolution, info.YResolution, out yResolutionIndex);
			if (!success)
			{
				return false;
			}

			success = true;
			switch (info.TransferMethod)
			{
				case ScanTransfer.File:
					success = SetFileFormat(info.FileFormat, info.SupportedPixelType, 0);
					if (success)
					{
						success = SetImageCompression(info.TransferMethod, info.CompressionFormat, info.CompressionQuality, info.SupportedPixelType, 0);
					}
					break;

				case ScanTransfer.Memory:
					success = SetImageCompression(info.TransferMethod, info.CompressionFormat, info.CompressionQuality, info.SupportedPixelType, 0);
					break;
			}
			if (!success)
			{
				return false;
			}

			xScalingResult = SetScalingValue(CapabilityId.XScaling, info.XScaling);
			if (xScalingResult == 0)
			{
				return false;
			}
			yScalingResult = SetScalingValue(CapabilityId.YScaling, info.YScaling);
			if (yScalingResult == 0)
			{
				return false;
			}
			if (xScalingResult == 1 && !AdjustScaledResolution(CapabilityId.XResolution, CapabilityId.XScaling, xResolutionIndex, info.XScaling))
			{
				return false;
			}
			if (yScalingResult == 1 && !AdjustScaledResolution(CapabilityId.YResolution, CapabilityId.YScaling, yResolutionIndex, info.YScaling))
			{
				return false;
			}

			// The smoothing and lamp writes happen only when QuerySupport reports more than 0, and
			// their results never stop the method.
			if (co.QuerySupport(33318) > 0)
			{
				success = co.Invoke((ushort)33318, TwTy.Bool, info.Smoothing != 0 ? 1 : 0);
			}
			if (co.QuerySupport(33335) > 0)
			{
				success = co.Invoke((ushort)33335, TwTy.Bool, info.LampControl != 0 ? 1 : 0);
				if (success && info.LampControl != 0)
				{
					// The lamp mode is LampControl minus 1, so 1 writes 0. LampBrightness is
					// clamped to 0..2, wider than the 0..1 in EnableLampControl.
					success = co.Invoke((ushort)33336, TwTy.UInt16, info.LampControl - 1);
					if (info.LampBrightness < 0)
					{
						info.LampBrightness = 0;
					}
					if (info.LampBrightness > 2)
					{
						info.LampBrightness = 2;
					}
					success = co.Invoke((ushort)33337, TwTy.UInt16, info.LampBrightness);
				}
			}

			if ((int)info.Unit != 0)
			{
				success = co.Invoke(CapabilityId.Units, TwTy.UInt16, (int)info.Unit);
				if (!success)
				{
					return false;
				}
			}

			paperSize = (short)info.PaperSize;
			isRotated = paperSize < 0;
			if (paperSize < 0)
			{
				paperSize = Math.Abs(paperSize);
			}

			// Sizes of 1000 and above set only undefined size, skew and border detection here; no
			// supported size or overscan is written on this path.
			if (paperSize >= 1000)
			{
				value = 1;
				success = co.Invoke(CapabilityId.UndefinedImageSize, TwTy.Bool, value);
				if (!success)
				{
					return false;
				}
				success = SetSkewCorrection(info.SkewCorrection);
				if (!info.AutomaticBorderDetection)
				{
					value = 0;
				}
				else
				{
					value = 1;
				}
				success = co.Invoke(CapabilityId.AutomaticBorderDetection, TwTy.Bool, value);
			}
			else
			{
				success = co.Invoke(CapabilityId.UndefinedImageSize, TwTy.Bool, 0);
				success = SetSkewCorrection(info.SkewCorrection);
				success = co.Invoke(CapabilityId.AutomaticBorderDetection, TwTy.Bool, 0);
				success = co.Invoke(CapabilityId.SupportedSizes, TwMsg.Get, ref key);
				if (success)
				{
					key = paperSize;
					if (!co.Invoke(CapabilityId.SupportedSizes, TwTy.UInt16, key))
					{
						return false;
					}
				}
				else if (paperSize != 0)
				{
					return false;
				}

				if (info.PaperSize == ScanPaperSize.UserSize || isRotated)
				{
					if (!co.Invoke(info.LeftTransferArea, info.TopTransferArea, info.RightTransferArea, info.BottomTransferArea, isSupportedDuplex))
					{
						return false;
					}
					// For a negative paper size, the computed height goes to 33295 and the width
					// to 33296. An empty size skips both writes.
					if (isRotated)
					{
						SizeF size = GetPaperSize(info.Unit, info.XResolution, info.YResolution, info.XScaling, info.YScaling, info.PaperSize);
						if (!size.IsEmpty)
						{
							fix32.SetValue(size.Height);
							success = co.Invoke((ushort)33295, TwTy.Fix32, fix32);
							fix32.SetValue(size.Width);
							success = co.Invoke((ushort)33296, TwTy.Fix32, fix32);
						}
					}
				}
				success = co.Invoke(CapabilityId.Overscan, TwTy.UInt16, (int)info.Overscan);
			}

			// Writes 2 to 33329 when the application identity's language is 68 and 1 otherwise.
			// Only the last write's result is checked.
			if ((info.Orientation & ScanOrientation.TextOrientationRecognition) == ScanOrientation.TextOrientationRecognition)
			{
				success = co.Invoke((ushort)33328, TwTy.Bool, 1);
				if (co.AppId.Identity.Version.Language == 68)
				{
					success = co.Invoke((ushort)33329, TwTy.UInt16, 2);
				}
				else
				{
					success = co.Invoke((ushort)33329, TwTy.UInt16, 1);
				}
				if (!success)
				{
					return false;
				}
			}
			else
			{
				success = co.Invoke((ushort)33328, TwTy.Bool, 0);
				success = co.Invoke(CapabilityId.Orientation, TwMsg.Get, ref key);
				if (success && !co.Invoke(CapabilityId.Orientation, TwTy.UInt16, (int)info.Orientation))
				{
					return false;
				}
				// A rotation of 0 returns early and skips the rotation capability. When
				// QuerySupport returns -1, the current rotation must be readable first; any other
				// non-zero result writes directly.
				if (info.Rotation == 0)
				{
					return true;
				}
				value = co.QuerySupport(CapabilityId.Rotation);
				if (value != 0)
				{
					if (value == -1)
					{
						success = co.Invoke(CapabilityId.Rotation, TwMsg.Get, ref fix32);
					}
					else
					{
						success = true;
					}
					if (success)
					{
						fix32.SetValue(info.Rotation);
						if (!co.Invoke(CapabilityId.Rotation, TwTy.Fix32, fix32))
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Overload that always sets the feeder state from scanMode before measuring.
		/// </summary>
		private bool SetDisplayWidthAndHeight(ScanMode scanMode, ScanUnit unit, int xResolution, int yResolution, ref SizeF size)
		{
			return GetPhysicalSize(scanMode, unit, xResolution, yResolution, ref size, true);
		}

		private bool SetDisplayWidthAndHeight(ScanMode scanMode, ScanUnit unit, int xResolution, int yResolution, ref SizeF size, bool setScanMode)
		{
			return GetPhysicalSize(scanMode, unit, xResolution, yResolution, ref size, setScanMode);
		}

		/// <summary>
		/// Reads the full scan-area width and height, in unit, into size. Resolution and unit are
		/// written first, the feeder is set from scanMode when setScanMode is true, and for
		/// ManufacturerNumber.Epson the scan mode is also set. The size read back therefore
		/// reflects those settings. Film modes fail on other manufacturers, and if the height read
		/// fails, the width may already be written.
		/// </summary>
		private bool GetPhysicalSize(ScanMode scanMode, ScanUnit unit, int xResolution, int yResolution, ref SizeF size, bool setScanMode)
		{
			bool success;
			int key = 0;

			if (co.ManufacturerNumber != ManufacturerNumber.Epson && (scanMode == ScanMode.PositiveFilm1 || scanMode == ScanMode.PositiveFilm2))
			{
				return false;
			}

			if (!SetResolution(xResolution, yResolution))
			{
				return false;
			}
			success = co.Invoke(CapabilityId.Units, TwTy.UInt16, (int)unit);
			if (!success)
			{
				return false;
			}

			if (setScanMode)
			{
				// The feeder is set only if it can be read. ADFOneSide and ADFBothSide enable it
				// and every other mode disables it; enabling also calls
				// SetAutomaticBorderDetectionEdgeType(true).
				success = co.Invoke(CapabilityId.FeederEnabled, TwMsg.Get, ref key);
				if (success)
				{
					if (scanMode == ScanMode.ADFOneSide || scanMode == ScanMode.ADFBothSide)
					{
						key = 1;
					}
					else
					{
						key = 0;
					}
					success = co.Invoke(CapabilityId.FeederEnabled, TwTy.Bool, key);
					if (!success)
					{
						return false;
					}

					if (key == 1)
					{
						SetAutomaticBorderDetectionEdgeType(true);
					}
				}
			}

			if (co.ManufacturerNumber == ManufacturerNumber.Epson)
			{
				success = SetScanMode(scanMode);
				if (!success)
				{
					return false;
				}
			}

			TW_FIX32 fix32;
			fix32 = new TW_FIX32();

			// The same buffer receives width and then height, and each is converted with GetValue
			// before the next read overwrites it.
			success = co.Invoke(CapabilityId.PhysicalWidth, TwMsg.Get, ref fix32);
			if (!success)
			{
				return false;
			}
			size.Width = fix32.GetValue();

			success = co.Invoke(CapabilityId.PhysicalHeight, TwMsg.Get, ref fix32);
			if (!success)
			{
				return false;
			}
			size.Height = fix32.GetValue();

			return success;
		}

		/// <summary>
		/// Works like GetPhysicalSize but reads the minimum width and height and always sets the
		/// feeder. When co.IsDrScanner is true, it also writes 0 to 32827, 32768, border detection
		/// and deskew before reading, without checking those results.
		/// </summary>
		private bool GetMinimumSize(ScanMode scanMode, ScanUnit unit, int xResolution, int yResolution, ref SizeF size)
		{
			bool success;
			int key = 0;

			if (co.ManufacturerNumber != ManufacturerNumber.Epson && (scanMode == ScanMode.PositiveFilm1 || scanMode == ScanMode.PositiveFilm2))
			{
				return false;
			}

			if (!SetResolution(xResolution, yResolution))
			{
				return false;
			}
			success = co.Invoke(CapabilityId.Units, TwTy.UInt16, (int)unit);
			if (!success)
			{
				return false;
			}

			success = co.Invoke(CapabilityId.FeederEnabled, TwMsg.Get, ref key);
			if (success)
			{
				if (scanMode == ScanMode.ADFOneSide || scanMode == ScanMode.ADFBothSide)
				{
					key = 1;
				}
				else
				{
					key = 0;
				}
				success = co.Invoke(CapabilityId.FeederEnabled, TwTy.Bool, key);
				if (!success)
				{
					return false;
				}
			}

			if (co.IsDrScanner)
			{
				// success still holds the feeder result here, so the edge type is set to false
				// only when the feeder was readable, accepted the write and was enabled.
				if (success && key == 1)
				{
					SetAutomaticBorderDetectionEdgeType(false);
				}
				success = co.Invoke((ushort)32827, TwTy.Int32, 0);
				success = co.Invoke((ushort)32768, TwTy.Int32, 0);
				success = co.Invoke(CapabilityId.AutomaticBorderDetection, TwTy.Bool, 0);
				success = co.Invoke(CapabilityId.AutomaticDeskew, TwTy.Bool, 0);
			}

			if (co.ManufacturerNumber == ManufacturerNumber.Epson)
			{
				success = SetScanMode(scanMode);
				if (!success)
				{
					return false;
				}
			}

			TW_FIX32 fix32;
			fix32 = new TW_FIX32();

			success = co.Invoke(CapabilityId.MinimumWidth, TwMsg.Get, ref fix32);
			if (!success)
			{
				return false;
			}
			size.Width = fix32.GetValue();

			success = co.Invoke(CapabilityId.MinimumHeight, TwMsg.Get, ref fix32);
			if (!success)
			{
				return false;
			}
			size.Height = fix32.GetValue();

			return success;
		}

		/// <summary>
		/// Writes X and Y resolution after setting units to 0. Only the pair (0, 0) skips
		/// everything and returns true; (300, 0) still writes 0 for Y. Units are left at 0, so a
		/// caller that needs another unit writes it afterwards, as GetPhysicalSize does.
		/// </summary>
		private bool SetResolution(int xResolution, int yResolution)
		{
			if (xResolution == 0 && yResolution == 0)
			{
				return true;
			}

			bool success = co.Invoke(CapabilityId.Units, TwTy.UInt16, 0);
			if (!success)
			{
				return false;
			}

			TW_FIX32 resolutionBuffer;
			resolutionBuffer = new TW_FIX32();
			resolutionBuffer.SetValue(xResolution);
			success = co.Invoke(CapabilityId.XResolution, TwTy.Fix32, resolutionBuffer);
			if (!success)
			{
				return false;
			}

			resolutionBuffer.SetValue(yResolution);
			success = co.Invoke(CapabilityId.YResolution, TwTy.Fix32, resolutionBuffer);
			return success;
		}

		#endregion
	}
}
