/*
 * Converts the parent Effect's source bitmap into a new bitmap of another bit depth, or into 16-
 * or 256-level grayscale, and stores it in parent.destinationImage. Convert locks both bitmaps
 * through BitmapPixelAccessor and then picks one of four paths: a grayscale palette, a straight
 * colour copy for 16, 24 or 32 bits, remapping the existing palette when the depth does not fall,
 * or colour reduction. Colour reduction first builds a palette, either fixed or by median cut over
 * a histogram with 128 levels per channel. It then maps each pixel to the nearest entry, or
 * dithers with serpentine Floyd–Steinberg error diffusion. Pixel values move through BMPINFO
 * structs passed by ref: the accessor reads into source's colour and index fields and writes from
 * dest's. Failures are recorded in parent.ErrorStatus, and the main pixel loops report progress
 * after each row.
 */
using System;
using System.Drawing;
using Gartavan.ImageKit;

namespace ImageEffects
{
	/// <summary>
	/// Keeps only the parent Effect and the two helpers built from it; everything about one
	/// conversion lives in the BMPINFO, PROGRESS, histogram and box values that the methods hand to
	/// each other by ref.
	/// </summary>
	internal class BitmapConverter
	{
		//内部定数
		//*****************************************************************************************************
		//1pixel当たりのビット数
		private const byte BitCount1 = 1;
		private const byte BitCount2 = 2;
		private const byte BitCount4 = 4;
		private const byte BitCount8 = 8;
		private const byte BitCount16 = 16;
		private const byte BitCount32 = 32;
		private const byte BitCount64 = 64;
		//最大数
		private const byte MaxDepth = 7;
		private const byte MaxLevel = 120;
		/// <summary>
		/// Top index of each channel axis in the histogram: colours are counted at 128 levels per
		/// channel (0..127), so the histogram is 128 × 128 × 128 and the first median-cut box spans
		/// 0..MaxBoxIndex on every axis. Convert also passes it to LockBitmapData.
		/// </summary>
		private const byte MaxBoxIndex = 127;
		/// <summary>
		/// Ceiling for a single histogram cell. It keeps one cell's weighted contribution in
		/// AverageBoxColors below int.MaxValue: 255 × 8,192,000 = 2,088,960,000, which is under
		/// 2,147,483,647.
		/// </summary>
		private const int MaxBoxCount = 8192000;
		/// <summary>
		/// Share, in percent, of the palette-building progress range given to colour counting; box
		/// splitting takes the next 60 and averaging the last 10.
		/// </summary>
		private const int CountPercent = 30;
		//内部定数 （ここまで）
		//*****************************************************************************************************


		//定数
		//*****************************************************************************************************
		private const byte ByteMin = 0;       //byte型の最小値
		private const byte ByteMax = 255;     //byte型の最大値
		//定数 （ここまで）
		//*****************************************************************************************************


		//クラス変数
		//*****************************************************************************************************
		private Effect parent;  //このクラスを使用している親クラスのインスタンス(Effectクラス)

		/// <summary>
		/// Performs every pixel read and write and the nearest-palette lookups in this class; it is
		/// created with the same parent Effect.
		/// </summary>
		private BitmapPixelAccessor pixelAccessor;   //ビットマップの画素操作クラス
		/// <summary>
		/// Supplies the per-channel luma tables; summing one lookup from each gives the brightness
		/// used for the 1-bit threshold and for grayscale.
		/// </summary>
		private ColorSpaceConverter colorConverter;    //RGB値演算クラス

		//クラス変数 （ここまで）
		//*****************************************************************************************************

		//コンストラクタ
		//*****************************************************************************************************
		//引数 effect ：このクラスを使用している親クラスのインスタンス
		internal BitmapConverter(Effect effect)
		{
			parent = effect;
			pixelAccessor = new BitmapPixelAccessor(parent);
			colorConverter = new ColorSpaceConverter(parent);
		}
		//内部（同一アセンブリ内）メソッド
		//*****************************************************************************************************
		//ビットマップの1pixel当たりのビット数を変換する
		//
		//引数　format          ：変換形式（1/4/8/16/24/32、40＝グレー16階調、80＝グレー256階調）；
		//      useFixedPalette ：TRUE＝固定パレットを使用、FALSE＝画像からパレットを作成；
		//      errorDiffusion  ：TRUE＝誤差拡散、FALSE＝通常；
		//      threshold       ：1bit変換時の閾値
		//戻り値　Boolean;成否
		//*****************************************************************************************************
		internal bool Convert(int format, bool useFixedPalette, bool errorDiffusion, int threshold)
		{
			// Validates format, creates parent.destinationImage with the matching PixelFormat and
			// the source's size, locks it, and dispatches on format. 80 goes to ConvertToGray. 40
			// goes to ConvertToGray too, unless diffusion is requested and the destination has
			// fewer bits than the source; then ReduceColors runs with the fixed gray palette. 16
			// and above go to CopyPixels. The indexed formats go to ReduceColors when bits per
			// pixel drop and to ConvertIndexed otherwise. Every failure leaves a code in
			// parent.ErrorStatus and returns false.
			Bitmap source;
			Bitmap dest;

			BMPINFO sourceInfo;
			BMPINFO destInfo;

			bool result;
			//*****************************************************
			//初期化部
			source = null;   //変換元BITMAP
			dest = null; //変換先BITMAP
			sourceInfo = default(BMPINFO);  //変換元BITMAP情報
			destInfo = default(BMPINFO);  //変換先BITMAP情報
			result = false; //戻り値
			//初期化部（ここまで）
			//*****************************************************

			//変換元bitmap情報 および bitmapデータ取得
			if (pixelAccessor.LockBitmapData(source = (Bitmap)parent.sourceImage, ref sourceInfo, MaxBoxIndex) == true)
			{
				//1bitへの変換は常に固定パレットを使用
				if (format == BitCount1)
				{
					// A 1-bit target always uses the black and white palette from
					// BuildFixedPalette. MapToPalette and DitherToPalette then choose index 0 or 1
					// by comparing luma with threshold.
					useFixedPalette = true;
				}

				//変換形式を確認
				bool supported = true;
				// Any value outside the accepted list sets Error.ColTyp and skips creating and
				// locking the destination; the source stays locked until the unlock at the end.
				switch (format)
				{
					case BitCount1:
						break;
					case BitCount4:
						break;
					case 40:
						break;
					case 8:
						break;
					case 80:
						break;
					case BitCount16:
						break;
					case 24:
						break;
					case 32:
						break;
					default:
						parent.ErrorStatus = Error.ColTyp;
						supported = false;
						break;
				}

				if (supported == true)
				{
					//変換元と同じ形式へは変換しない
					if ((sourceInfo.bGray == true ? sourceInfo.iPixBit * 10 : sourceInfo.iPixBit) == format)
					{
						// A gray source's bit depth is multiplied by 10 to match the 40 and 80
						// codes. An 8-bit gray source (8 × 10 = 80) is refused for format 80 but
						// can still go to format 8, while a non-gray 8-bit source is refused only
						// for 8.
						parent.ErrorStatus = Error.ColTyp;
					}
					else
					{
						bool created = true;

						//変換先bitmapを作成
						try
						{
							switch (format)
							{
								case BitCount1:
									//1bit
									parent.destinationImage = new Bitmap(sourceInfo.PixelWidth, sourceInfo.PixelHeight, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
									break;
								case BitCount4:
								case 40:
									//4bit
									parent.destinationImage = new Bitmap(sourceInfo.PixelWidth, sourceInfo.PixelHeight, System.Drawing.Imaging.PixelFormat.Format4bppIndexed);
									break;
								case 8:
								case 80:
									//8bit
									parent.destinationImage = new Bitmap(sourceInfo.PixelWidth, sourceInfo.PixelHeight, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
									break;
								case BitCount16:
									//16bit
									parent.destinationImage = new Bitmap(sourceInfo.PixelWidth, sourceInfo.PixelHeight, System.Drawing.Imaging.PixelFormat.Format16bppRgb555);
									break;
								case 24:
									//24bit
									parent.destinationImage = new Bitmap(sourceInfo.PixelWidth, sourceInfo.PixelHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
									break;
								case 32:
									//32bit
									parent.destinationImage = new Bitmap(sourceInfo.PixelWidth, sourceInfo.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
									break;
							}
						}
						catch
						{
							//ビットマップの作成に失敗
							parent.ErrorStatus = Error.NewMap;
							// Any exception from creating the bitmap is reported as Error.NewMap
							// and skips the destination lock and the conversion.
							created = false;
						}

						//変換先のbitmap情報およびbitmapデータ取得
						if (created == true && pixelAccessor.LockBitmapData(dest = (Bitmap)parent.destinationImage, ref destInfo, MaxBoxIndex) == true)
						{
							// Carries the source's horizontal and vertical DPI over to the new
							// bitmap.
							dest.SetResolution(source.HorizontalResolution, source.VerticalResolution);
							destInfo.bPalRgb = false;

							//bit変換部分
							if (format == 40)
							{
								//グレー16階調で変換する場合
								if ((destInfo.iPixBit - sourceInfo.iPixBit < 0) & errorDiffusion == true)
								{
									//誤差拡散する場合
									result = ReduceColors(ref sourceInfo, ref destInfo, format, true, true, threshold);
								}
								else
								{
									//誤差拡散しない場合
									result = ConvertToGray(ref sourceInfo, ref destInfo, false);
								}
							}
							else if (format == 80)
							{
								//グレー256階調で変換する場合
								result = ConvertToGray(ref sourceInfo, ref destInfo, true);
							}
							else if (format >= BitCount16)
							{
								//16bit以上の場合
								result = CopyPixels(ref sourceInfo, ref destInfo);
							}
							else
							{
								// Compares the actual bits per pixel from the two locked infos. A
								// 24-bit source to format 8 gives 8 − 24 < 0 and reduces colours.
								// A 1-bit source to format 4 gives 4 − 1 = 3 and carries the
								// source palette over through ConvertIndexed.
								if ((destInfo.iPixBit - sourceInfo.iPixBit < 0))
								{
									//色数を減らす場合
									result = ReduceColors(ref sourceInfo, ref destInfo, format, useFixedPalette, errorDiffusion, threshold);
								}
								else
								{
									//色数を減らさない場合
									result = ConvertIndexed(ref sourceInfo, ref destInfo, format, useFixedPalette);
								}
							}
						}
					}
				}
			}

			//開放
			pixelAccessor.UnlockBitmapData(dest, ref destInfo);
			pixelAccessor.UnlockBitmapData(source, ref sourceInfo);
			// On failure the partly built destination bitmap is disposed, so parent.destinationImage is either a
			// complete result or null.
			if (result == false)
			{
				if (parent.destinationImage != null)
				{
					parent.destinationImage.Dispose();
					parent.destinationImage = null;
				}
			}
			return result;
		}

		//色数を減らして変換する
		//引数　source          ：変換元BITMAP情報；
		//      dest            ：変換先BITMAP情報；
		//      bitCount        ：1Pixel当たりのビット数；
		//      useFixedPalette ：TRUE＝固定パレットを使用、FALSE＝画像からパレットを作成；
		//      errorDiffusion  ：TRUE＝誤差拡散、FALSE＝通常；
		//      threshold       ：1bit変換時の閾値
		//戻り値　Boolean;成否
		//
		private bool ReduceColors(ref BMPINFO source, ref BMPINFO dest, int bitCount, bool useFixedPalette, bool errorDiffusion, int threshold)
		{
			// Works in two phases: a palette is built into dest, either fixed or by median cut
			// from the image, and then every pixel is mapped onto it. The median-cut phase gets
			// progress 0 to 30 for 4-bit targets and 0 to 50 otherwise, and mapping takes the rest
			// up to 100. With a fixed palette, progress.iEnd is not set before palette building,
			// so mapping starts from whatever value it holds. If palette building fails, mapping
			// does not run and false is returned.
			PROGRESS progress;
			bool result;//戻り値
			//*****************************************************
			//定義初期化
			progress = new PROGRESS();
			result = false; //戻り値
			//定義初期化（ここまで）
			//*****************************************************

			if (useFixedPalette == false)
			{
				//パレット作成に割り当てる進捗
				progress.iEnd = (bitCount == BitCount4) ? 30 : 50;
			}

			//*********************************************************************************
			//固定パレット、または画像から集めたパレットを作成
			if (useFixedPalette == true ? BuildFixedPalette(ref dest, bitCount) : BuildMedianCutPalette(ref source, ref dest, progress))
			{
				// Mapping resumes progress where palette building stopped, for example 30 to 100
				// for a 4-bit median-cut palette.
				progress.Start = progress.iEnd;
				progress.iEnd = (byte)100;

				//*****************************************************************************************
				//誤差拡散の有無で処理を分ける
				if (errorDiffusion == true)
				{
					result = DitherToPalette(ref source, ref dest, useFixedPalette, threshold, progress);  // 誤差拡散
				}
				else
				{
					result = MapToPalette(ref source, ref dest, useFixedPalette, threshold, progress); // 最も近い色
				}
			}

			return result;
		}

		//パレット形式のまま変換する（色数を減らさない場合）
		//引数　source          ：変換元BITMAP情報；
		//      dest            ：変換先BITMAP情報；
		//      bitCount        ：1Pixel当たりのビット数；
		//      useFixedPalette ：TRUE＝固定パレットを使用、FALSE＝変換元のパレットを複写
		//戻り値　Boolean;成否
		//
		private Boolean ConvertIndexed(ref BMPINFO source, ref BMPINFO dest, int bitCount, bool useFixedPalette)
		{
			// Used when the destination has at least as many bits per pixel as the source, so each
			// source palette index can be carried over. With a fixed palette, each source palette
			// colour is matched once to its nearest fixed entry, and pixels are translated through
			// paletteMap. Otherwise the source palette is copied and pixel indices are written
			// unchanged. Progress uses the full 0 to 100 because this is the conversion's only
			// pass.
			bool result; //戻り値
			//*****************************************************
			//定義初期化
			result = false;  //戻り値
			// 256 entries are enough for any palette index of a 1-, 4- or 8-bit source.
			byte[] paletteMap = new byte[256]; //変換元パレット番号から変換先パレット番号への対応表
			//定義初期化（ここまで）
			//*****************************************************

			if (useFixedPalette == true)
			{
				//固定パレットを作成し、変換元パレットの各色に最も近い変換先パレット番号を求める
				if (BuildFixedPalette(ref dest, bitCount) == false)
				{
					return result;
				}

				int index = 0;
				while (index < source.iPalCnt)
				{
					dest.byRed = source.rgbPal[index].byRed;
					dest.GreenValue = source.rgbPal[index].byGre;
					dest.BlueValue = source.rgbPal[index].byBlu;
					// The source palette colour is staged in dest's colour fields, and dest is
					// what FindNearestPaletteIndex receives, so the three assignments above must
					// come first.
					paletteMap[index] = pixelAccessor.FindNearestPaletteIndex(ref dest);
					index++;
				}
			}
			else
			{
				//変換元のパレットをそのまま複写
				int index = 0;

				// The entries are written into the existing dest.rgbPal array; no array is
				// allocated here, and dest.iPalCnt takes the source count.
				dest.iPalCnt = source.iPalCnt;
				while (index < source.iPalCnt)
				{
					dest.rgbPal[index].byRed = source.rgbPal[index].byRed;
					dest.rgbPal[index].byGre = source.rgbPal[index].byGre;
					dest.rgbPal[index].byBlu = source.rgbPal[index].byBlu;
					index = index + 1;
				}
			}

			int x;
			int y = 0;

			// 1pixel毎ループ、（y縦座標）
			while (y < source.PixelHeight)
			{
				//1pixel毎ループ、（x横座標）
				for (x = 0; x < source.PixelWidth; x++)
				{
					//変換元bmpデータから画素情報を取得
					pixelAccessor.ReadPixelIndex(x, y, ref source);
					// source.PaletteIndex is the index ReadPixelIndex has just read; with a fixed
					// palette it is translated through the table built above.
					dest.PaletteIndex = (useFixedPalette == true) ? paletteMap[source.PaletteIndex] : source.PaletteIndex;
					pixelAccessor.WritePixel(x, y, ref dest);
				}

				//進捗管理＆エラー判定
				if (parent.ReportProgress(y, source.cyPixMax, 0, 100) == false)
				{
					// A false return from ReportProgress ends the conversion: Error.Bytes is
					// recorded and false is returned, with the remaining rows of dest unwritten.
					parent.ErrorStatus = Error.Bytes;
					return result;
				}
				++y;
			}

			//戻り値TRUE
			result = true;

			return result;
		}

		//固定パレットを作成する
		//引数　info   ：パレットを格納するBITMAP情報；
		//      format ：変換形式
		//戻り値　Boolean;成否
		//
		private Boolean BuildFixedPalette(ref BMPINFO info, int format)
		{
			// Replaces info.rgbPal with a new array and sets iPalCnt for formats 1, 4, 40, 8 and
			// 80. For any other format, info is left as it was, and the result only reports
			// whether info.rgbPal was already non-null.
			int index;  //ループ変数

			//パレット作成作業開始
			switch (format)
			{
				case BitCount1:
					//１bitの場合　黒と白
					info.rgbPal = new RGB[2];
					info.iPalCnt = 2;
					info.rgbPal[0].byRed = 0;
					info.rgbPal[0].byGre = 0;
					info.rgbPal[0].byBlu = 0;
					info.rgbPal[1].byRed = 255;
					info.rgbPal[1].byGre = 255;
					info.rgbPal[1].byBlu = 255;
					break;
				// Indices 0–7 are black and the dark colours at level 127, index 8 is light gray
				// 192, and indices 9–15 are the colours at 255, ending with white. For 1–7, and
				// for index − 8 in 9–15, bit 1 is red, bit 2 green and bit 4 blue.
				case BitCount4:
					//４bitの場合　標準の16色
					info.rgbPal = new RGB[16];
					info.iPalCnt = 16;
					info.rgbPal[0].byRed = 0;
					info.rgbPal[0].byGre = 0;
					info.rgbPal[0].byBlu = 0;
					info.rgbPal[1].byRed = 127;
					info.rgbPal[1].byGre = 0;
					info.rgbPal[1].byBlu = 0;
					info.rgbPal[2].byRed = 0;
					info.rgbPal[2].byGre = 127;
					info.rgbPal[2].byBlu = 0;
					info.rgbPal[3].byRed = 127;
					info.rgbPal[3].byGre = 127;
					info.rgbPal[3].byBlu = 0;
					info.rgbPal[4].byRed = 0;
					info.rgbPal[4].byGre = 0;
					info.rgbPal[4].byBlu = 127;
					info.rgbPal[5].byRed = 127;
					info.rgbPal[5].byGre = 0;
					info.rgbPal[5].byBlu = 127;
					info.rgbPal[6].byRed = 0;
					info.rgbPal[6].byGre = 127;
					info.rgbPal[6].byBlu = 127;
					info.rgbPal[7].byRed = 127;
					info.rgbPal[7].byGre = 127;
					info.rgbPal[7].byBlu = 127;
					info.rgbPal[8].byRed = 192;
					info.rgbPal[8].byGre = 192;
					info.rgbPal[8].byBlu = 192;
					info.rgbPal[9].byRed = 255;
					info.rgbPal[9].byGre = 0;
					info.rgbPal[9].byBlu = 0;
					info.rgbPal[10].byRed = 0;
					info.rgbPal[10].byGre = 255;
					info.rgbPal[10].byBlu = 0;
					info.rgbPal[11].byRed = 255;
					info.rgbPal[11].byGre = 255;
					info.rgbPal[11].byBlu = 0;
					info.rgbPal[12].byRed = 0;
					info.rgbPal[12].byGre = 0;
					info.rgbPal[12].byBlu = 255;
					info.rgbPal[13].byRed = 255;
					info.rgbPal[13].byGre = 0;
					info.rgbPal[13].byBlu = 255;
					info.rgbPal[14].byRed = 0;
					info.rgbPal[14].byGre = 255;
					info.rgbPal[14].byBlu = 255;
					info.rgbPal[15].byRed = 255;
					info.rgbPal[15].byGre = 255;
					info.rgbPal[15].byBlu = 255;
					break;
				case 40:
					//４bitの場合　グレースケール16階調
					info.rgbPal = new RGB[16];
					info.iPalCnt = 16;

					// A step of 17 spreads 16 levels evenly over 0..255: index n holds gray n ×
					// 17, so index 15 gives 15 × 17 = 255.
					index = 0;
					while (index < 16)
					{
						info.rgbPal[index].byRed = (byte)(index * 17);
						info.rgbPal[index].byGre = (byte)(index * 17);
						info.rgbPal[index].byBlu = (byte)(index * 17);
						index = index + 1;
					}
					break;
				case 8:
					//８bitの場合　RGB各6段階の216色
					info.rgbPal = new RGB[216];
					info.iPalCnt = 216;

					// Red varies fastest, then green, then blue, so entry = blue × 36 + green × 6
					// + red, with each level times 51 (5 × 51 = 255). MapToPalette and
					// DitherToPalette compute their indices with the same formula.
					index = 0;
					int green;
					int red;
					int entry = 0;
					while (index < 6)
					{
						//「青」
						green = 0;
						while (green < 6)
						{
							//「緑」
							red = 0;
							while (red < 6)
							{
								//「赤」
								info.rgbPal[entry].byRed = (byte)(51 * red);
								info.rgbPal[entry].byGre = (byte)(51 * green);
								info.rgbPal[entry].byBlu = (byte)(51 * index);
								entry = entry + 1;
								red = red + 1;
							}
							green = green + 1;
						}
						index = index + 1;
					}
					break;
				case 80:
					//８bitの場合　グレースケール256階調
					info.rgbPal = new RGB[256];
					info.iPalCnt = 256;

					// Index equals gray level, so ConvertToGray can use a luma value directly as
					// the palette index.
					index = 0;
					while (index < 256)
					{
						info.rgbPal[index].byRed = (byte)index;
						info.rgbPal[index].byGre = (byte)index;
						info.rgbPal[index].byBlu = (byte)index;

						++index;
					}
					break;
			}//switch

			//戻り値
			return info.rgbPal != null;
		}

		//画像の色を集計してパレットを作成する（メディアンカット）
		//引数　source   ：変換元BITMAP情報；
		//      dest     ：変換先BITMAP情報；
		//      progress ：進捗用　パーセント設定
		//戻り値　Boolean;成否
		//
		private Boolean BuildMedianCutPalette(ref BMPINFO source, ref BMPINFO dest, PROGRESS progress)
		{
			// Builds an adaptive palette by median cut. It counts colours into the histogram,
			// starts with one box over the whole cube shrunk to the colours present, and splits
			// boxes until there are 1 << dest.iPixBit of them (16 for 4-bit, 256 for 8-bit) or
			// none can be split. Each box is then averaged into one palette entry. On failure
			// dest.rgbPal is set to null, so the caller sees no palette.
			BOXINFO[] boxes = new BOXINFO[1 << dest.iPixBit];
			bool result;
			int lastBox, boxIndex;
			PROGRESS countProgress = new PROGRESS(); //色情報集計の進捗
			PROGRESS splitProgress = new PROGRESS(); //ボックス分割の進捗
			PROGRESS averageProgress = new PROGRESS();   //パレット作成の進捗

			int axis = 0;
			int maxBoxes = 1 << dest.iPixBit;
			// 128 × 128 × 128 uint counters indexed [red, green, blue] after each channel is
			// halved: 2,097,152 cells, which is 8 MiB.
			uint[,,] histogram = new uint[MaxBoxIndex + 1, MaxBoxIndex + 1, MaxBoxIndex + 1];
			//戻り値初期化
			result = false;

			//*********************************************************
			//進捗の範囲を設定
			countProgress.Start = (byte)progress.Start;
			// The caller's range is split 30/60/10 by percent of progress.iEnd. With iEnd = 50,
			// counting reports up to 15, splitting 15 to 45 and averaging 45 to 50.
			countProgress.iEnd = (byte)(progress.iEnd * CountPercent / 100d);
			splitProgress.Start = countProgress.iEnd;
			splitProgress.iEnd = (byte)(progress.iEnd * (CountPercent + 60) / 100d);
			averageProgress.Start = splitProgress.iEnd;
			averageProgress.iEnd = (byte)(progress.iEnd * (CountPercent + 60 + 10) / 100d);

			//全色を含むボックスで初期化
			boxes[0].byRed1 = 0;
			boxes[0].byRed2 = MaxBoxIndex;
			boxes[0].GreenMin = 0;
			boxes[0].GreenMax = MaxBoxIndex;
			boxes[0].BlueMin = 0;
			boxes[0].BlueMax = MaxBoxIndex;
			// Starts from the image's pixel count; each split divides the count of the split box
			// between its two halves.
			boxes[0].uiPixel = (uint)(source.PixelWidth * source.PixelHeight);

			//色情報を集計
			CountColors(ref source, ref histogram, countProgress);

			//ボックスを色の存在する範囲に縮める
			if (ShrinkBox(ref histogram, ref boxes[0]))
			{
				// Reached only when ShrinkBox found colours. aborted separates a split or progress
				// failure from the normal stop when no box can be split any further.
				bool aborted = false;

				//パレットの最大数になるまでボックスを分割
				for (lastBox = 0; lastBox < maxBoxes - 1; lastBox++)
				{

					//分割するボックスを検索（奇数回は画素数が最大、偶数回は辺の長さが最大のボックス）
					if (lastBox % 2 != 0)
					{
						// Passes alternate: when lastBox is odd, the box with the most pixels is
						// split; when even, the one with the longest edge. A result of -1 means
						// every box is a single cell and ends the loop early, with boxes
						// 0..lastBox in use.
						if ((boxIndex = FindLargestBox(ref boxes, lastBox, ref axis)) == -1)
						{
							break;
						}
					}
					else
					{
						if ((boxIndex = FindWidestBox(ref boxes, lastBox, ref axis)) == -1)
						{
							break;
						}
					}

					//分割して2つのボックスにする
					if (SplitBox(ref histogram, ref boxes, boxIndex, lastBox + 1, axis))
					{
						// Both halves are shrunk to the colours they actually contain, so later
						// width comparisons see tight boxes; the return values are not checked.
						ShrinkBox(ref histogram, ref boxes[boxIndex]);
						ShrinkBox(ref histogram, ref boxes[lastBox + 1]);
					}
					else
					{
						aborted = true;
						break;
					}

					//進捗状態をチェック
					if (parent.ReportProgress(lastBox, maxBoxes - 1, splitProgress.Start, splitProgress.iEnd) == false)
					{
						parent.ErrorStatus = Error.Bytes;
						aborted = true;
						break;
					}
				}

				if (aborted == false)
				{
					//パレットを作成（ボックス番号は0から始まるため+1で個数になる）
					dest.iPalCnt = lastBox + 1;
					dest.rgbPal = new RGB[lastBox + 1];

					//ボックス内の平均値をパレットにする
					result = AverageBoxColors(ref dest, ref histogram, ref boxes, averageProgress);
				}
			}

			if (result == false)
			{
				dest.rgbPal = null;
			}

			return result;
		}

		//画像の色を各色128段階で集計する
		//引数　source    ：変換元BITMAP情報；
		//      histogram ：色ごとの画素数が入る配列；
		//      progress  ：進捗用　パーセント値
		//戻り値　Boolean;成否
		//
		private Boolean CountColors(ref BMPINFO source, ref uint[,,] histogram, PROGRESS progress)
		{
			// Fills the histogram by reading every pixel, halving each channel to 0..127 and
			// incrementing that cell up to MaxBoxCount. For example, RGB 200, 101, 7 lands in cell
			// [100, 50, 3]. When ReportProgress returns false, it returns false with the histogram
			// partly filled.
			bool result;
			int x;
			uint count;
			byte red;
			byte green;
			byte blue;
			//戻値を初期化
			result = false;

			//横×縦の回数繰り返し
			for (int y = 0; y < source.PixelHeight; y++)
			{
				for (x = 0; x < source.PixelWidth; x++)
				{
					//指定画素の色情報を取得
					pixelAccessor.ReadPixelIndex(x, y, ref source);

					//各色を128段階に落とす
					red = (byte)(source.byRed >> 1);
					green = (byte)(source.GreenValue >> 1);
					blue = (byte)(source.BlueValue >> 1);

					//画素数をカウント（上限を超えないようにする）
					count = histogram[red, green, blue] + 1;
					if (count <= MaxBoxCount)
					{
						histogram[red, green, blue] = count;
					}
					else
					{
						histogram[red, green, blue] = MaxBoxCount;
					}
				}

				//進捗状態をチェック
				if (parent.ReportProgress(y, source.cyPixMax, progress.Start, progress.iEnd) == false)
				{
					parent.ErrorStatus = Error.Bytes;
					return result;
				}
			}

			//戻り値 TRUE
			result = true;

			return result;
		}

		//ボックスを色の存在する範囲に縮める
		//引数　histogram ：色ごとの画素数が入る配列；
		//      box       ：縮めるボックス
		//戻り値 Boolean;成否（色が存在しない場合はFALSE）
		//
		private Boolean ShrinkBox(ref uint[,,] histogram, ref BOXINFO box)
		{
			// Tightens box to the smallest range on each axis that still holds a non-zero cell,
			// working red, then green, then blue. Each later axis scans only within the ranges
			// already tightened. It returns false with box unchanged when the box holds no counted
			// colour. That can only happen on the red pass, because a colour found there also lies
			// inside the tightened ranges that the later axes scan.
			bool result;
			int axis, low, high, top;
			int mainMin, mainMax, subMin, subMax, otherMin, otherMax;
			uint lowCount, highCount;
			//戻り値
			result = false;

			axis = 0;

			mainMin = 0;
			mainMax = 0;
			subMin = 0;
			subMax = 0;
			otherMin = 0;
			otherMax = 0;
			lowCount = 0;
			highCount = 0;
			while (axis < 3)
			{
				//0＝赤、1＝緑、2＝青の方向に縮める
				switch (axis)
				{
					case 0:
						mainMin = box.byRed1;
						mainMax = box.byRed2;
						subMin = box.GreenMin;
						subMax = box.GreenMax;
						otherMin = box.BlueMin;
						otherMax = box.BlueMax;
						break;
					case 1:
						mainMin = box.GreenMin;
						mainMax = box.GreenMax;
						subMin = box.BlueMin;
						subMax = box.BlueMax;
						otherMin = box.byRed1;
						otherMax = box.byRed2;
						break;
					case 2:
						mainMin = box.BlueMin;
						mainMax = box.BlueMax;
						subMin = box.byRed1;
						subMax = box.byRed2;
						otherMin = box.GreenMin;
						otherMax = box.GreenMax;
						break;
				}

				//両端から色の存在する位置を探す
				top = mainMax;
				// -1 marks a side not found yet. Example: a red range 0..127 with non-zero cells
				// only on red planes 10 and 40, within the green and blue ranges, becomes 10..40.
				high = low = -1;
				bool found = false;
				for (int i = mainMin; i <= mainMax && found == false; ++i)
				{
					for (int j = subMin; j <= subMax && found == false; ++j)
					{
						for (int k = otherMin; k <= otherMax && found == false; ++k)
						{
							switch (axis)
							{
								case 0:
									lowCount = histogram[i, j, k];
									highCount = histogram[top, j, k];
									break;
								case 1:
									lowCount = histogram[k, i, j];
									highCount = histogram[k, top, j];
									break;
								case 2:
									lowCount = histogram[j, k, i];
									highCount = histogram[j, k, top];
									break;
							}
							if (low == -1 && lowCount != 0)
							{
								low = i;
							}
							if (high == -1 && highCount != 0)
							{
								high = top;
							}
							if (low != -1 && high != -1)
							{
								found = true;
							}
						}
					}
					// top moves one plane down for every plane i moves up, so the two ends walk
					// inward together and each checks its whole plane for a non-zero cell.
					top--;
				}

				//色が存在しない場合は失敗
				if ((low == -1) || (high == -1))
				{
					return result;
				}

				//見つかった範囲をボックスに格納する
				switch (axis)
				{
					case 0:
						box.byRed1 = (byte)low;
						box.byRed2 = (byte)high;
						break;
					case 1:
						box.GreenMin = (byte)low;
						box.GreenMax = (byte)high;
						break;
					case 2:
						box.BlueMin = (byte)low;
						box.BlueMax = (byte)high;
						break;
				}

				++axis;
			}

			//戻り値　Boolean;成否
			result = true;

			return result;
		}

		//画素数が最大のボックスを検索する
		//引数　boxes   ：ボックス配列；
		//      lastBox ：使用中の最後のボックス番号；
		//      axis    ：分割方向（0＝赤、1＝緑、2＝青）
		//戻り値　ボックス番号（見つからない場合は-1）
		private int FindLargestBox(ref BOXINFO[] boxes, int lastBox, ref int axis)
		{
			// Chooses the box with the most pixels, the first one on ties, and splits it along its
			// longest edge, preferring red, then green, then blue when lengths are equal. A
			// longest edge of 0 means the box is a single cell and cannot be split, so the choice
			// falls back to FindWidestBox, which may return -1.
			int found = -1;
			int index;
			int redWidth, greenWidth, blueWidth;
			uint maxPixels = 0;

			axis = 0;

			//画素数が最大のボックスを探す
			for (index = 0; index <= lastBox; index++)
			{
				if (boxes[index].uiPixel > maxPixels)
				{
					maxPixels = boxes[index].uiPixel;
					found = index;
				}
			}

			//最も長い辺を分割方向とする
			redWidth = boxes[found].byRed2 - boxes[found].byRed1;
			greenWidth = boxes[found].GreenMax - boxes[found].GreenMin;
			blueWidth = boxes[found].BlueMax - boxes[found].BlueMin;
			if ((redWidth >= greenWidth) && (redWidth >= blueWidth))
			{
				axis = 0;
				if (redWidth == 0)
				{
					found = -1;
				}
			}
			else if (greenWidth >= blueWidth)
			{
				axis = 1;
				if (greenWidth == 0)
				{
					found = -1;
				}
			}
			else
			{
				axis = 2;
				if (blueWidth == 0)
				{
					found = -1;
				}
			}

			//分割できない場合は辺の長さが最大のボックスを探す
			if (found == -1)
			{
				found = FindWidestBox(ref boxes, lastBox, ref axis);
			}

			return found;
		}

		//辺の長さが最大のボックスを検索する
		//引数　boxes   ：ボックス配列；
		//      lastBox ：使用中の最後のボックス番号；
		//      axis    ：分割方向（0＝赤、1＝緑、2＝青）
		//戻り値　ボックス番号（見つからない場合は-1）
		private int FindWidestBox(ref BOXINFO[] boxes, int lastBox, ref int axis)
		{
			// Measures each box by its longest edge (max − min, with ties going red over green
			// over blue). It returns the first box with the strictly largest such edge, together
			// with that axis. A box whose edges are all 0 is never chosen, so -1 with axis 0 comes
			// back when boxes 0..lastBox are all single cells.
			int found = -1;
			int maxWidth = 0;
			axis = 0;

			for (int index = 0; index <= lastBox; index++)
			{
				int redWidth = boxes[index].byRed2 - boxes[index].byRed1;
				int greenWidth = boxes[index].GreenMax - boxes[index].GreenMin;
				int blueWidth = boxes[index].BlueMax - boxes[index].BlueMin;

				int width, widthAxis;
				if ((redWidth >= greenWidth) && (redWidth >= blueWidth))
				{
					width = redWidth;
					widthAxis = 0;
				}
				else if (greenWidth >= blueWidth)
				{
					width = greenWidth;
					widthAxis = 1;
				}
				else
				{
					width = blueWidth;
					widthAxis = 2;
				}
				if (width > maxWidth)
				{
					found = index;
					axis = widthAxis;
					maxWidth = width;
				}
			}
			return found;
		}

		//ボックスを画素数が半分になる位置で2つに分割する
		//引数　histogram   ：色ごとの画素数が入る配列；
		//      boxes       ：ボックス配列；
		//      sourceIndex ：分割するボックス番号；
		//      newIndex    ：分割後の新しいボックス番号；
		//      axis        ：分割方向（0＝赤、1＝緑、2＝青）
		//戻り値　Boolean;成否
		private Boolean SplitBox(ref uint[,,] histogram, ref BOXINFO[] boxes, int sourceIndex, int newIndex, int axis)
		{
			// Copies the box into newIndex first, so the new box inherits the other two ranges. It
			// then cuts the chosen axis after the first plane at which the running pixel count
			// exceeds half of uiPixel: the source box keeps the lower part and the new box the
			// upper. A box only one plane wide on that axis sets Error.PalUse and returns false,
			// which ends median cut.
			bool result;
			byte redMin;
			byte greenMin;
			byte blueMin;
			byte redMax;
			byte greenMax;
			byte blueMax;
			int pos, j, k;
			int mainMin, subMin, otherMin;
			int mainMax, subMax, otherMax;
			uint half, sum;
			result = false;
			// Integer half: 9 pixels give 4, so the cut falls after the first plane at which the
			// running total reaches 5.
			half = boxes[sourceIndex].uiPixel >> 1;
			sum = 0;
			boxes[newIndex] = boxes[sourceIndex];
			redMin = boxes[sourceIndex].byRed1;
			redMax = boxes[sourceIndex].byRed2;
			greenMin = boxes[sourceIndex].GreenMin;
			greenMax = boxes[sourceIndex].GreenMax;
			blueMin = boxes[sourceIndex].BlueMin;
			blueMax = boxes[sourceIndex].BlueMax;
			switch (axis)
			{
				case 0:
					mainMin = redMin;
					mainMax = redMax;
					subMin = greenMin;
					subMax = greenMax;
					otherMin = blueMin;
					otherMax = blueMax;
					break;
				case 1:
					mainMin = greenMin;
					mainMax = greenMax;
					subMin = blueMin;
					subMax = blueMax;
					otherMin = redMin;
					otherMax = redMax;
					break;
				case 2:
					mainMin = blueMin;
					mainMax = blueMax;
					subMin = redMin;
					subMax = redMax;
					otherMin = greenMin;
					otherMax = greenMax;
					break;
				default:
					otherMax = 0;
					subMax = 0;
					mainMax = 0;
					otherMin = 0;
					subMin = 0;
					mainMin = 0;
					break;
			}
			if (mainMin == mainMax)
			{
				parent.ErrorStatus = Error.PalUse;
			}
			else
			{
				//画素数の合計が半分を超える位置を探す
				pos = mainMin;
				while (pos <= mainMax)
				{
					j = subMin;
					while (j <= subMax)
					{
						k = otherMin;
						while (k <= otherMax)
						{
							switch (axis)
							{
								case 0:
									sum = (uint)(sum + histogram[pos, j, k]);
									break;
								case 1:
									sum = (uint)(sum + histogram[k, pos, j]);
									break;
								case 2:
									sum = (uint)(sum + histogram[j, k, pos]);
									break;
							}
							++k;
						}
						++j;
					}
					if (sum > half)
					{
						break;
					}
					++pos;
				}
				// Example: red planes 10, 11 and 12 hold 6, 1 and 1 pixels, and uiPixel is 8. Half
				// is 4 and the sum passes it at plane 10, so the source keeps 10..10 with 6 pixels
				// and the new box gets 11..12 with 2.
				if (pos < mainMax)
				{
					switch (axis)
					{
						case 0:
							boxes[sourceIndex].byRed2 = (byte)pos;
							boxes[newIndex].byRed1 = (byte)(pos + 1);
							break;
						case 1:
							boxes[sourceIndex].GreenMax = (byte)pos;
							boxes[newIndex].GreenMin = (byte)(pos + 1);
							break;
						case 2:
							boxes[sourceIndex].BlueMax = (byte)pos;
							boxes[newIndex].BlueMin = (byte)(pos + 1);
							break;
					}
					boxes[newIndex].uiPixel = boxes[sourceIndex].uiPixel - sum;
					boxes[sourceIndex].uiPixel = sum;
				}
				else
				{
					//最後の1段だけを新しいボックスにする
					switch (axis)
					{
						case 0:
							boxes[sourceIndex].byRed2 = (byte)(mainMax - 1);
							boxes[newIndex].byRed1 = (byte)mainMax;
							break;
						case 1:
							boxes[sourceIndex].GreenMax = (byte)(mainMax - 1);
							boxes[newIndex].GreenMin = (byte)mainMax;
							break;
						case 2:
							boxes[sourceIndex].BlueMax = (byte)(mainMax - 1);
							boxes[newIndex].BlueMin = (byte)mainMax;
							break;
					}
					// When the count passes half only at the last plane, or never, the cut is
					// forced just before mainMax, so each box keeps at least one plane. Counts 3,
					// 1 and 4 on planes 10, 11 and 12 give sums 3, 4 and 8 against half 4. The new
					// box then gets plane 12 alone, and its 4 pixels are counted here.
					j = subMin;
					sum = 0;
					while (j <= subMax)
					{
						k = otherMin;
						while (k <= otherMax)
						{

							switch (axis)
							{
								case 0:
									sum = (uint)(sum + histogram[mainMax, j, k]);
									break;
								case 1:
									sum = (uint)(sum + histogram[k, mainMax, j]);
									break;
								case 2:
									sum = (uint)(sum + histogram[j, k, mainMax]);
									break;
							}

							++k;
						}
						++j;
					}
					boxes[newIndex].uiPixel = sum;
					boxes[sourceIndex].uiPixel = (uint)(boxes[sourceIndex].uiPixel - sum);
				}
				result = true;
			}
			return result;
		}

		//各ボックス内の色の平均値をパレットにする
		//引数　dest      ：変換先BITMAP情報；
		//      histogram ：色ごとの画素数が入る配列；
		//      boxes     ：ボックス配列；
		//      progress  ：進捗用　パーセント値
		//戻り値　Boolean;成否
		private Boolean AverageBoxColors(ref BMPINFO dest, ref uint[,,] histogram, ref BOXINFO[] boxes, PROGRESS progress)
		{
			//戻り値
			bool result;
			// Turns each box into one palette entry: the pixel-weighted mean of its cells, with
			// each 0..127 cell index converted back by 255 × v / 127 (64 becomes 128, 127 becomes
			// 255). It then sorts the palette by brightness, darkest first, with a bubble sort
			// that keeps entries of equal brightness in order. byRev serves as the temporary sort
			// key and is cleared afterwards.
			RGB swap;
			int index, red, green, blue;
			int pass, last, pos;

			swap = new RGB();

			//戻り値初期化
			result = false;

			//パレット数分繰り返し
			for (index = 0; index < dest.iPalCnt; index++)
			{
				//色の値×画素数の合計
				uint sumRed = 0;
				uint sumGreen = 0;
				uint sumBlue = 0;

				//合計画素数と、桁あふれしていない合計値
				uint total = 0;
				uint count = 0;
				uint keptRed = 0;
				uint keptGreen = 0;
				uint keptBlue = 0;

				//*****************************************
				//ボックス内の色を集計
				red = boxes[index].byRed1;
				for (; red <= boxes[index].byRed2; red++)
				{
					green = boxes[index].GreenMin;
					for (; green <= boxes[index].GreenMax; green++)
					{
						blue = boxes[index].BlueMin;
						for (; blue <= boxes[index].BlueMax; blue++)
						{
							if ((count = histogram[red, green, blue]) != 0)
							{
								//色の値（0～255に戻したもの）×画素数を加算
								sumRed = (uint)(sumRed + (255 * red / 127) * count);
								sumGreen = (uint)(sumGreen + (255 * green / 127) * count);
								sumBlue = (uint)(sumBlue + (255 * blue / 127) * count);

								//桁あふれしていない間だけ合計を採用
								if (sumRed < int.MaxValue & sumGreen < int.MaxValue & sumBlue < int.MaxValue)
								{
									// The kept sums and total advance together, and only while all
									// three running sums are still below int.MaxValue after adding
									// the cell, so every channel is averaged over the same cells.
									keptRed = sumRed;
									keptGreen = sumGreen;
									keptBlue = sumBlue;
									total = (uint)(total + count);
								}
							}
						}
					}
				}

				//0除算を避ける
				if (total < 1)
				{
					total = 1;
				}
				//平均値をパレットに格納
				dest.rgbPal[index].byRed = (byte)(keptRed / total);
				dest.rgbPal[index].byGre = (byte)(keptGreen / total);
				dest.rgbPal[index].byBlu = (byte)(keptBlue / total);

				//byRevに明るさ（RGBの平均）を格納
				dest.rgbPal[index].byRev = (byte)((dest.rgbPal[index].byRed + dest.rgbPal[index].byGre + dest.rgbPal[index].byBlu) / 3);

				//進捗状態をチェック
				if (parent.ReportProgress(index, dest.iPalCnt - 1, progress.Start, progress.iEnd) == false)
				{
					parent.ErrorStatus = Error.Bytes;
					return result;
				}
			}

			//明るさの小さい順に並び替え
			pass = 0;
			// After the sort, entry n no longer corresponds to boxes[n].
			last = dest.iPalCnt - 1;
			while (pass < last)
			{
				pos = 0;
				while (pos < last - pass)
				{
					if (dest.rgbPal[pos].byRev > dest.rgbPal[pos + 1].byRev)
					{
						swap = dest.rgbPal[pos];
						dest.rgbPal[pos] = dest.rgbPal[pos + 1];
						dest.rgbPal[pos + 1] = swap;
					}
					++pos;
				}

				++pass;
			}

			//並び替えに使ったbyRevを初期化
			index = 0;
			while (index < dest.iPalCnt)
			{
				b_ResetRev(ref dest, index);

				++index;
			}

			//成功
			result = true;

			return result;
		}

		//パレットの並び替え用の値を初期化する
		private static void b_ResetRev(ref BMPINFO info, int index)
		{
			// Leaves 0 in byRev, so the stored palette does not carry the sort key.
			info.rgbPal[index].byRev = 0;
		}

		//各画素をパレットの最も近い色に変換する
		//引数　source          ：変換元BITMAP情報；
		//      dest            ：変換先BITMAP情報；
		//      useFixedPalette ：TRUE＝固定パレット、FALSE＝画像から作成したパレット；
		//      threshold       ：1bit変換時の閾値；
		//      progress        ：進捗用　パーセント設定
		//戻り値　Boolean;成否
		private Boolean MapToPalette(ref BMPINFO source, ref BMPINFO dest, bool useFixedPalette, int threshold, PROGRESS progress)
		{
			//戻り値
			bool result;
			// Maps each pixel on its own to one palette index, with no error carried between
			// pixels. Fixed palettes use direct rules: luma against threshold for 1 bit, a
			// nearest-colour search for 4 bit, and rounding each channel to the 216-colour grid
			// for 8 bit. Image palettes use the bucket index that BuildPaletteIndex builds once,
			// before the loop.
			PALINFO paletteIndex;
			int x, y;
			int red6;
			int green6;
			int blue6;
			int luma;
			double[] redLuma = new double[256];
			double[] greenLuma = new double[256];
			double[] blueLuma = new double[256];

			result = false;
			paletteIndex = default(PALINFO);

			//パレット検索用の索引を作成
			paletteIndex.StartIndices = new int[32];
			paletteIndex.iEnd = new int[32];
			paletteIndex.iPalUse = 0;
			// The lookup index is built only for image palettes; with a fixed palette,
			// paletteIndex keeps just its empty 32-slot arrays.
			if (useFixedPalette == false)
			{
				pixelAccessor.BuildPaletteIndex(ref dest, ref paletteIndex);
			}
			dest.bPalRgb = false;
			//RGB各色の輝度テーブルを作成
			colorConverter.BuildLumaComponentTables(ref redLuma, ref greenLuma, ref blueLuma);

			//縦、横をそれぞれ回す
			y = 0;
			int loop = source.PixelWidth;
			while (y < source.PixelHeight)
			{
				for (x = 0; x < loop; x++)
				{
					//変換元から色情報取得
					pixelAccessor.ReadPixelIndex(x, y, ref source);
					dest.byRed = source.byRed;
					dest.GreenValue = source.GreenValue;
					dest.BlueValue = source.BlueValue;

					if (useFixedPalette == true)
					{
						if (dest.iPixBit == 1)
						{
							//輝度が閾値以上なら白、未満なら黒
							luma = (int)(redLuma[dest.byRed] + greenLuma[dest.GreenValue] + blueLuma[dest.BlueValue]);

							// In the fixed 1-bit palette, index 1 is white and 0 is black, so a
							// luma equal to threshold goes white.
							if (luma >= threshold)
							{
								dest.PaletteIndex = 1;
							}
							else
							{
								dest.PaletteIndex = 0;
							}
						}
						else if (dest.iPixBit == 4)
						{
							//4bit
							dest.PaletteIndex = pixelAccessor.FindNearestPaletteIndex(ref dest);
						}
						else if (dest.iPixBit == 8)
						{
							//8bit　RGB各6段階の216色パレットの番号
							red6 = (int)(dest.byRed * 1d / 51d + 0.5);
							green6 = (int)(dest.GreenValue * 1d / 51d + 0.5);
							blue6 = (int)(dest.BlueValue * 1d / 51d + 0.5);

							dest.PaletteIndex = (byte)(blue6 * 6 * 6 + green6 * 6 + red6);
						}
					}
					else
					{
						//画像から作成したパレットで最も近い色を探す
						dest.PaletteIndex = pixelAccessor.FindNearestInBucket(ref dest, ref paletteIndex);
					}

					//変換先に書き込み
					pixelAccessor.WritePixel(x, y, ref dest);
				}

				//進捗管理＆エラー判定
				if (parent.ReportProgress(y, source.cyPixMax, progress.Start, progress.iEnd) == false)
				{
					//エラーあり
					parent.ErrorStatus = Error.Bytes;
					return result;
				}
				++y;
			}

			//成功
			result = true;

			return result;
		}

		//誤差拡散（蛇行走査）で各画素をパレットの色に変換する
		//引数　source          ：変換元BITMAP情報；
		//      dest            ：変換先BITMAP情報；
		//      useFixedPalette ：TRUE＝固定パレット、FALSE＝画像から作成したパレット；
		//      threshold       ：1bit変換時の閾値；
		//      progress        ：進捗用　パーセント設定
		//戻り値　Boolean;成否
		private Boolean DitherToPalette(ref BMPINFO source, ref BMPINFO dest, bool useFixedPalette, int threshold, PROGRESS progress)
		{
			//戻り値
			bool result;
			// Serpentine Floyd–Steinberg dithering. Rows run alternately left to right and right
			// to left, and each pixel is clamped, then quantised the same way as in MapToPalette.
			// The error against the chosen palette colour is spread over neighbours not yet
			// processed. Working values live in a three-row ring buffer of ints holding the
			// current row, the next row and the row being read ahead. Format 40 reaches the 4-bit
			// branch here with the gray palette.
			PALINFO paletteIndex;

			int[] rowSlot = new int[3];
			int[] buffer;
			int i, x, y, pixelX, nextX, luma, red, green, blue, errorRed, errorGreen, errorBlue, leftWeight, rightWeight, pos, belowPos, loadPos;

			//RGB各色の輝度テーブル
			double[] redLuma = new double[256];
			double[] greenLuma = new double[256];
			double[] blueLuma = new double[256];

			//戻り値初期化
			result = false;
			paletteIndex = default(PALINFO);

			//パレット検索用の索引を作成
			paletteIndex.StartIndices = new int[32];
			paletteIndex.iEnd = new int[32];
			paletteIndex.iPalUse = 0;
			if (useFixedPalette == false)
			{
				pixelAccessor.BuildPaletteIndex(ref dest, ref paletteIndex);
			}

			//3行分の誤差拡散用バッファを確保
			buffer = new int[3 * 3 * source.PixelWidth];

			//RGB各色の輝度テーブルを作成
			colorConverter.BuildLumaComponentTables(ref redLuma, ref greenLuma, ref blueLuma);

			//最初の2行を読み込む
			y = 0;
			// Rows 0 and 1 are preloaded into slots 0 and 1. During row y, row y + 2 is read into
			// the slot that held row y − 1, since (y + 2) % 3 equals (y − 1) % 3.
			while (y < 2)
			{
				x = 0;
				pos = 3 * source.PixelWidth * y;
				while (x < source.PixelWidth)
				{
					pixelAccessor.ReadPixelIndex(x, y, ref source);
					buffer[pos] = source.byRed;
					buffer[pos + 1] = source.GreenValue;
					buffer[pos + 2] = source.BlueValue;

					++x;
					pos += 3;
				}
				++y;
			}

			y = 0;
			while (y < source.PixelHeight)
			{
				//バッファ内の行位置（0：現在行、1：次の行、2：読み込み先）
				for (i = 0; i < 3; i++)
				{
					switch (i)
					{
						case 0:
							// Slots rotate with y: at y = 4 the current row is slot 1, the next
							// row slot 2 and the read-ahead slot 0.
							rowSlot[0] = (y + 0) % 3;
							break;
						case 1:
							rowSlot[1] = (y + 1) % 3;
							break;
						case 2:
							rowSlot[2] = (y + 2) % 3;
							break;
					}
				}
				{
					//走査方向により左右の誤差の配分を入れ替える
					if ((y % 2) != 0)
					{
						// Odd rows run right to left, so the diagonal weights swap to keep 3/16
						// behind and 1/16 ahead of the scan direction. With 7/16 to the next pixel
						// and 5/16 straight below, the shares total 16/16.
						leftWeight = 1;
						rightWeight = 3;
					}
					else
					{
						leftWeight = 3;
						rightWeight = 1;
					}
					// The read-ahead always fills its row left to right from x, whatever the scan
					// direction, because the slot is not read until two rows later.
					loadPos = 3 * source.PixelWidth * rowSlot[2];

					x = 0;
					while (x < source.PixelWidth)
					{
						//奇数行は右から左へ走査
						pixelX = ((y % 2) != 0) ? source.cxPixMax - x : x;
						//走査方向の次の画素
						nextX = ((y % 2) != 0) ? pixelX - 1 : pixelX + 1;

						pos = 3 * source.PixelWidth * rowSlot[0] + 3 * pixelX;

						//誤差を加えた色を取り出す
						red = buffer[pos];
						// Buffered values can leave 0..255 once errors are added. They are clamped
						// below, and the error is measured from the clamped colour, so any excess
						// is dropped: a red of 270 clamped to 255 and quantised to 255 passes on
						// 0.
						green = buffer[pos + 1];
						blue = buffer[pos + 2];

						//0～255の範囲に収める
						dest.byRed = (byte)((red > 255) ? 255 : ((red < 0) ? 0 : red));
						dest.GreenValue = (byte)((green > 255) ? 255 : ((green < 0) ? 0 : green));
						dest.BlueValue = (byte)((blue > 255) ? 255 : ((blue < 0) ? 0 : blue));

						if (useFixedPalette == true)
						{
							if (dest.iPixBit == 1)
							{
								//輝度が閾値以上なら白、未満なら黒
								luma = (int)(redLuma[dest.byRed] + greenLuma[dest.GreenValue] + blueLuma[dest.BlueValue]);

								dest.PaletteIndex = (byte)((luma >= threshold) ? 1 : 0);
							}
							else if (dest.iPixBit == 4)
							{
								dest.PaletteIndex = pixelAccessor.FindNearestPaletteIndex(ref dest);
							}
							else if (dest.iPixBit == 8)
							{
								//RGB各6段階の216色パレットの番号
								red = (int)(dest.byRed * 1d / 51d + 0.5);
								// red, green and blue are reused here for grid levels; the error
								// below is taken from dest's clamped colour, not from these
								// variables.
								green = (int)(dest.GreenValue * 1d / 51d + 0.5);
								blue = (int)(dest.BlueValue * 1d / 51d + 0.5);

								dest.PaletteIndex = (byte)(blue * 6 * 6 + green * 6 + red);
							}
						}
						else
						{
							//画像から作成したパレットで最も近い色を探す
							dest.PaletteIndex = pixelAccessor.FindNearestInBucket(ref dest, ref paletteIndex);
						}

						//量子化誤差
						errorRed = dest.byRed - dest.rgbPal[dest.PaletteIndex].byRed;
						// The error reads dest.rgbPal, which ReduceColors has filled before this
						// method runs.
						errorGreen = dest.GreenValue - dest.rgbPal[dest.PaletteIndex].byGre;
						errorBlue = dest.BlueValue - dest.rgbPal[dest.PaletteIndex].byBlu;

						//同じ行の次の画素と、次の行の同じ位置の画素
						pos = 3 * source.PixelWidth * rowSlot[0] + 3 * nextX;
						belowPos = 3 * source.PixelWidth * rowSlot[1] + 3 * pixelX;

						//誤差を周辺の画素へ拡散する
						buffer[belowPos] = buffer[belowPos] + (errorRed * 5 / 16);
						// Integer division truncates toward zero, so part of the error is lost. An
						// error of 10 sends 4 to the next pixel, 3 straight below, and 1 and 0 to
						// the diagonals: 8 in total.
						buffer[belowPos + 1] = buffer[belowPos + 1] + (errorGreen * 5 / 16);
						buffer[belowPos + 2] = buffer[belowPos + 2] + (errorBlue * 5 / 16);
						// Neighbours outside the row are skipped, so their share of the error is
						// not passed anywhere else.
						if (pixelX > 0)
						{
							buffer[belowPos - 3] = buffer[belowPos - 3] + ((errorRed * leftWeight) / 16);
							buffer[belowPos - 2] = buffer[belowPos - 2] + ((errorGreen * leftWeight) / 16);
							buffer[belowPos - 1] = buffer[belowPos - 1] + ((errorBlue * leftWeight) / 16);
						}
						if ((pixelX + 1) < source.PixelWidth)
						{
							buffer[belowPos + 3] = buffer[belowPos + 3] + ((errorRed * rightWeight) / 16);
							buffer[belowPos + 4] = buffer[belowPos + 4] + ((errorGreen * rightWeight) / 16);
							buffer[belowPos + 5] = buffer[belowPos + 5] + ((errorBlue * rightWeight) / 16);
						}
						if ((nextX >= 0) && (nextX < source.PixelWidth))
						{
							buffer[pos] = buffer[pos] + ((errorRed * 7) / 16);
							buffer[pos + 1] = buffer[pos + 1] + ((errorGreen * 7) / 16);
							buffer[pos + 2] = buffer[pos + 2] + ((errorBlue * 7) / 16);
						}

						//2行先の画素を読み込む
						if ((y + 2) < source.PixelHeight)
						{
							// Reads with x, not pixelX, matching the left-to-right fill of
							// loadPos; on the last two rows nothing is read ahead.
							pixelAccessor.ReadPixelIndex(x, y + 2, ref source);
							buffer[loadPos] = source.byRed;
							buffer[loadPos + 1] = source.GreenValue;
							buffer[loadPos + 2] = source.BlueValue;
							loadPos += 3;
						}

						//変換先に書き込み
						pixelAccessor.WritePixel(pixelX, y, ref dest);

						++x;
					}

					//進捗管理＆エラー判定
					if (parent.ReportProgress(y, source.cyPixMax, progress.Start, progress.iEnd) == false)
					{
						//エラーあり
						parent.ErrorStatus = Error.Bytes;
						return result;
					}
					++y;
				}
			}

			//戻り値　TRUE
			result = true;

			return result;
		}

		//グレースケールに変換する
		//引数　source   ：変換元BITMAP情報；
		//      dest     ：変換先BITMAP情報；
		//      fullGray ：TRUE＝256階調、FALSE＝16階調
		//戻り値　Boolean;成否
		private Boolean ConvertToGray(ref BMPINFO source, ref BMPINFO dest, bool fullGray)
		{
			// Writes each pixel's luma, the sum of the three table lookups truncated to a byte, as
			// its index into a gray palette from BuildFixedPalette. For a 1-bit source, the luma
			// of the two palette colours is computed once and pixels look it up by index. For 16
			// levels the luma is divided by 17: 200 gives index 11 (gray 187), and 255 gives 15
			// (white). No error is diffused.
			bool result;
			byte[] monoMap; //1bit画像のパレット番号ごとの輝度
			int x, y;
			double[] redLuma = new double[256];
			double[] greenLuma = new double[256];
			double[] blueLuma = new double[256];
			//戻り値初期化
			result = false;
			// Used only for a 1-bit source; its two entries cover palette indices 0 and 1.
			monoMap = new byte[2];

			//RGB各色の輝度テーブルを作成
			colorConverter.BuildLumaComponentTables(ref redLuma, ref greenLuma, ref blueLuma);

			//グレースケールのパレットを作成
			if (BuildFixedPalette(ref dest, fullGray ? 80 : 40))
			{
				//1bitの場合は、パレットの2色の輝度を求めておく
				if (source.iPixBit == 1)
				{
					monoMap[0] = (byte)(redLuma[source.rgbPal[0].byRed] + greenLuma[source.rgbPal[0].byGre] + blueLuma[source.rgbPal[0].byBlu]);
					monoMap[1] = (byte)(redLuma[source.rgbPal[1].byRed] + greenLuma[source.rgbPal[1].byGre] + blueLuma[source.rgbPal[1].byBlu]);
				}

				for (y = 0; y < source.PixelHeight; y++)
				{
					for (x = 0; x < source.PixelWidth; x++)
					{
						pixelAccessor.ReadPixelIndex(x, y, ref source);

						if (source.iPixBit != 1)
						{
							dest.PaletteIndex = (byte)(redLuma[source.byRed] + greenLuma[source.GreenValue] + blueLuma[source.BlueValue]);
						}
						else
						{
							dest.PaletteIndex = monoMap[source.PaletteIndex];
						}
						if (fullGray == false)
						{
							//16階調に変換
							dest.PaletteIndex = (byte)(dest.PaletteIndex / 17);
						}

						//変換先に書き込み
						pixelAccessor.WritePixel(x, y, ref dest);
					}

					//進捗管理＆エラー判定
					if (parent.ReportProgress(y, source.cyPixMax, 0, 100) == false)
					{
						//エラーあり
						parent.ErrorStatus = Error.Bytes;
						return result;
					}
				}
				//戻り値 TRUE
				result = true;
			}

			return result;
		}

		//RGB値をそのまま複写する（16bit以上の場合）
		//引数　source ：変換元BITMAP情報；
		//      dest   ：変換先BITMAP情報；
		private Boolean CopyPixels(ref BMPINFO source, ref BMPINFO dest)
		{

			//戻り値
			bool result;
			// Copies each pixel's colour for 16-, 24- and 32-bit targets: ReadPixelIndex fills
			// source's colour fields, and WritePixel writes from dest's. No palette is built or
			// used on this path.
			int x;
			result = false;

			for (int y = 0; y < source.PixelHeight; y++)
			{
				for (x = 0; x < source.PixelWidth; x++)
				{
					pixelAccessor.ReadPixelIndex(x, y, ref source);
					dest.byRed = source.byRed;
					dest.GreenValue = source.GreenValue;
					dest.BlueValue = source.BlueValue;
					pixelAccessor.WritePixel(x, y, ref dest);
				}

				//進捗管理＆エラー判定
				if (parent.ReportProgress(y, source.cyPixMax, 0, 100) == false)
				{
					//エラー判定
					parent.ErrorStatus = Error.Bytes;
					return result;
				}
			}

			//戻り値TRUE
			result = true;

			return result;
		}
	}//class
}//namespace
