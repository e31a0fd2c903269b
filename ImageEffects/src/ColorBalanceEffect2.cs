/*
 * Recolours an image by passing its luma and two chroma components through adjustment tables and
 * writes the result into a clone of the source. AdjustColorBalance locks the source, obtains the
 * processing rectangle and optional mask, clones the source into effect.destinationImage and locks
 * the clone, then builds the RGB to YCbCr tables and, from the three level arguments, one
 * adjustment table per component. When sourceInfo.iPixBit is 8 or less each palette entry is
 * rewritten; otherwise pixels are rewritten one by one inside the rectangle where the mask is
 * non-zero. The shared effect receives progress and can cancel, and an unfinished run leaves
 * destinationImage null.
 */
using System.Drawing;
using Gartavan.ImageKit;

namespace ImageEffects
{
	/* 色調の調整 */
	/* [特別仕様]
	* 原画像をYUVに変換し，各成分を調整テーブルで変換してからRGBに戻します．
	*/

	/*
	* 256色画像の場合には，パレットを書き換えるだけですから，
	* 描画スピードはかなり速くなります．
	* カラーパレットのないフルカラー画像の場合でも，
	* この方法で高速化していますが，　さすがに256色画像の場合には
	* かないません．
	*/
	class ColorBalanceEffect2
	{
		/// <summary>
		/// The bit constants below are not read in this method; only AcceptAllFormats is used, as the
		/// flag passed when locking the source and work bitmaps.
		/// </summary>
		private const byte FlagOne = 0x1;
		private const byte FlagTwo = 0x2;
		private const byte FlagFour = 0x4;
		private const byte FlagEight = 0x8;
		private const byte FlagSixteen = 0x10;
		private const byte FlagThirtyTwo = 0x20;
		private const byte FlagSixtyFour = 0x40;
		private const byte LowThreeBitsMask = 0x7;
		private const byte MidBitsMask = 0x78;
		private const byte AcceptAllFormats = 0x7F;

		/// <summary>
		/// With these weights the Y row sums to 1 and each chroma row sums to 0, so r = g = b = 100
		/// gives Y 100 and chroma 0, which the +128 offset below turns into 128.
		/// </summary>
		private const double LumaRedWeight = 0.299;		/* 0.299	= RGBからYへの変換係数	*/
		private const double LumaGreenWeight = 0.587;		/* 0.587	= RGBからYへの変換係数	*/
		private const double LumaBlueWeight = 0.114;		/* 0.114	= RGBからYへの変換係数	*/
		private const double CrFromRedFactor = 0.5;		/* 0.5 		= RGBからCrへの変換係数	*/
		private const double CrFromGreenFactor = -0.41869;	/* -0.41869	= RGBからCrへの変換係数	*/
		private const double CrFromBlueFactor = -0.08131;	/* -0.08131 = RGBからCrへの変換係数	*/
		private const double CbFromRedFactor = -0.16874;	/* -0.16874 = RGBからCbへの変換係数	*/
		private const double CbFromGreenFactor = -0.33126;	/* -0.33126 = RGBからCbへの変換係数	*/
		private const double CbFromBlueFactor = 0.5;		/* 0.5  	= RGBからCbへの変換係数	*/

		/// <summary>
		/// Inverse with chroma centred on 0: R = Y + 1.402·Cr, G = Y − 0.34414·Cb − 0.71414·Cr, B =
		/// Y + 1.772·Cb.
		/// </summary>
		private const double RedFromCrFactor = 1.402;
		private const double GreenFromCbFactor = 0.34414;
		private const double GreenFromCrFactor = 0.71414;
		private const double BlueFromCbFactor = 1.772;

		private const byte ByteMin = 0;		/* RGBの下限値 */
		private const byte ByteMax = 255;		/* RGBの上限値 */

		private Gartavan.ImageKit.Effect effect;				// 上位クラス

		private BitmapPixelAccessor pixelAccessor;
		private AreaSelector areaSelector;
		private ColorSpaceConverter colorConverter;

		/* コンストラクタです */
		internal ColorBalanceEffect2(Gartavan.ImageKit.Effect item)
		{
			// All three helpers share the same effect object, so they read and write the same sourceImage,
			// destinationImage and errorStatus state.
			effect = item;
			pixelAccessor = new BitmapPixelAccessor(effect);
			areaSelector = new AreaSelector(effect);
			colorConverter = new ColorSpaceConverter(effect);
		}

		/* 色調調整のメインメソッドです．処理に成功すると true を返します */
		internal bool AdjustColorBalance(double yLevel, double crLevel, double cbLevel)
		{
			// Declared up front and assigned only inside the lock conditions, because the cleanup
			// after the nested ifs runs on every path and must see which bitmaps were reached.
			System.Drawing.Bitmap sourceBitmap	= null;			// 画像ビットマップ
			System.Drawing.Bitmap workBitmap	= null;			// 処理中の画像ビットマップ
			System.Drawing.Bitmap maskBitmap	= null;			// マスクビットマップ

			BMPINFO sourceInfo = new BMPINFO();		// 画像ポインタ
			BMPINFO workInfo = new BMPINFO();		// 処理中の画像ポインタ
			BMPINFO maskInfo = new BMPINFO();		// マスクポインタ
			Rectangle area = new Rectangle();	// マスクX,Y,Width.Height

			bool succeeded = false;		// 処理はうまく行ったか
			bool cancelled = false;		// 処理が中断されたか
			// Starts at 1 so it can serve as the flag for locking the mask and, when there is no
			// mask, lets every pixel pass the maskValue != 0 test.
			byte maskValue = 0x1;		// マスク時の初期化
			byte red, green, blue;

			int index, x, y;
			int newRed, newGreen, newBlue;
			int lumaY, crValue, cbValue;
			int adjustedY, adjustedCr, adjustedCb;

			double[] yRed = new double[256];
			double[] yGreen = new double[256];
			double[] yBlue = new double[256];
			double[] crRed = new double[256];
			double[] crGreen = new double[256];
			double[] crBlue = new double[256];
			double[] cbRed = new double[256];
			double[] cbGreen = new double[256];
			double[] cbBlue = new double[256];
			// Filled by BuildGammaTables, one per component and indexed by a clamped 0..255
			// component; each entry is a double that is rounded when read. The levels are passed
			// in Cr, Y, Cb order to match the table order.
			double[] crTable = new double[256];
			double[] yTable = new double[256];
			double[] cbTable = new double[256];


			/* 原画像をBITMAPに変換出来るか */
			if (pixelAccessor.LockBitmapData(sourceBitmap = (System.Drawing.Bitmap)effect.sourceImage, ref sourceInfo, AcceptAllFormats)) {
				/* 処理範囲とマスクを取得出来るか */
				if (areaSelector.CreateSelectionMask(ref maskBitmap, ref area)) {
					/* マスク情報をBITMAPに変換出来るか */
					if (maskBitmap == null || pixelAccessor.LockBitmapData(maskBitmap, ref maskInfo, maskValue)) {
						/* 処理ウインドウのバッファを作成します */
						effect.destinationImage = (System.Drawing.Image)effect.sourceImage.Clone();

						/* 画像をBITMAPに変換出来るか */
						if (pixelAccessor.LockBitmapData(workBitmap = (System.Drawing.Bitmap)effect.destinationImage, ref workInfo, AcceptAllFormats)) {

							/* RGBからYUVへ変換するため各種行列を初期化します */
							colorConverter.BuildYCbCrTables(ref yRed, ref yGreen, ref yBlue, ref crRed, ref crGreen, ref crBlue, ref cbRed, ref cbGreen, ref cbBlue);

							/* 調整用に行列を初期化します */
							colorConverter.BuildGammaTables(ref crTable, ref yTable, ref cbTable, crLevel, yLevel, cbLevel);

							/* 各画素に対して色調の調整を行います */
							if (sourceInfo.iPixBit <= 8) {
								/* 256色以下の画像にはパレット上の色空間を書き換える処理を行います */
								/* パレットの色数の分だけループします */
								for(index = 0 ; index < sourceInfo.iPalCnt ; index++) {
									/* パレットの現在のRGB成分を退避します */
									red = sourceInfo.rgbPal[index].byRed;
									green = sourceInfo.rgbPal[index].byGre;
									blue = sourceInfo.rgbPal[index].byBlu;

									/* YUVに変換します */
									lumaY = pixelAccessor.RoundToInt((yRed[red] + yGreen[green] + yBlue[blue]));
									// Adding 128 moves signed chroma into 0..255 so it can index
									// crTable and cbTable like Y indexes yTable.
									crValue = pixelAccessor.RoundToInt((crRed[red] + crGreen[green] + crBlue[blue]) + 128);
									cbValue = pixelAccessor.RoundToInt((cbRed[red] + cbGreen[green] + cbBlue[blue]) + 128);

									/* クリップします */
									lumaY = ( lumaY > 255 ) ? 255 : ( lumaY < 0 )? 0 : lumaY;
									// These clamps matter because the results index the 256-entry
									// adjustment tables; a value of 256 or −1 would throw
									// IndexOutOfRangeException.
									crValue = ( crValue > 255 ) ? 255 : ( crValue < 0 )? 0 : crValue;
									cbValue = ( cbValue > 255 ) ? 255 : ( cbValue < 0 )? 0 : cbValue;

									/* 調整後の値を出力します */
									adjustedY = pixelAccessor.RoundToInt(yTable[lumaY]);
									// Chroma tables are read with the offset value and 128 is
									// removed afterwards, so crTable[128] is the adjusted value of
									// neutral chroma; if crTable[150] held 161, adjustedCr would
									// be 161 − 128 = 33.
									adjustedCr = pixelAccessor.RoundToInt(crTable[crValue]) - 128;
									adjustedCb = pixelAccessor.RoundToInt(cbTable[cbValue]) - 128;

									// Worked case: adjustedY 120, adjustedCr 33, adjustedCb 0 give
									// red 120 + 46.3 ≈ 166, green 120 − 23.6 ≈ 96, blue 120.
									newRed = pixelAccessor.RoundToInt(adjustedY + 1.402 * adjustedCr);
									newGreen = pixelAccessor.RoundToInt(adjustedY - 0.34414 * adjustedCb - 0.71414 * adjustedCr);
									newBlue = pixelAccessor.RoundToInt(adjustedY + BlueFromCbFactor * adjustedCb);

									/* クリップをします */
									newRed = ( newRed > 255 ) ? 255 : ( newRed < 0 )? 0 : newRed;
									// Adjusted components can combine outside the RGB range;
									// without these clamps an unchecked byte cast would wrap,
									// turning 300 into 44 instead of 255.
									newGreen = ( newGreen > 255 ) ? 255 : ( newGreen < 0 )? 0 : newGreen;
									newBlue = ( newBlue > 255 ) ? 255 : ( newBlue < 0 )? 0 : newBlue;
									
									/* パレットに算出された RGB を書き込みます */
									workInfo.rgbPal[index].byRed = (byte)newRed;
									// Written into the clone's palette at the same index while
									// colours are read from the source palette, so no entry is
									// adjusted twice; this branch ignores area and the mask, so
									// every pixel using the entry changes.
									workInfo.rgbPal[index].byGre = (byte)newGreen;
									workInfo.rgbPal[index].byBlu = (byte)newBlue;

									// Progress runs from 0 to iPalCnt - 1; a false return means
									// the user cancelled, and errorStatus records the reason.
									if (effect.ReportProgress(index , sourceInfo.iPalCnt-1, 0, 100) == false) {
										effect.errorStatus = Error.FILTER_CANCEL;
										cancelled = true;
										break;
                                    }
								}
							}
                            else {
                                /* 処理範囲の縦成分だけループします */
                                for (y = area.Top; y < area.Bottom; y++) {
                                    /* 処理範囲の横成分だけループします */
                                    for (x = area.Left; x < area.Right; x++) {
                                        /* マスク画像が存在すれば，その画素を判断します */
                                        if (maskBitmap != null) {
                                            /* マスク画像の画素値を取ります */
                                            pixelAccessor.ReadPixelIndex(x - area.Left, y - area.Top, ref maskInfo);
                                            /* 画素をセットします */
                                            maskValue = maskInfo.PaletteIndex;
                                        }

                                        /* マスク画像があれば，画素情報が0はスキップします */
                                        if (maskValue != 0) {
                                            /* X, Yの画素値を取得します */
                                            pixelAccessor.ReadPixelIndex(x, y, ref sourceInfo);

                                            /* 各RGB成分を退避します */
                                            red = sourceInfo.byRed;
                                            green = sourceInfo.GreenValue;
                                            blue = sourceInfo.BlueValue;

                                            /* YUV成分に変換します */
                                            lumaY = pixelAccessor.RoundToInt((yRed[red] + yGreen[green] + yBlue[blue]));
                                            // Same arithmetic as the palette branch, but run for
                                            // each pixel of area, so the cost grows with the
                                            // rectangle rather than the palette size.
                                            crValue = pixelAccessor.RoundToInt((crRed[red] + crGreen[green] + crBlue[blue]) + 128);
                                            cbValue = pixelAccessor.RoundToInt((cbRed[red] + cbGreen[green] + cbBlue[blue]) + 128);

                                            /* クリップします */
                                            lumaY = (lumaY > 255) ? 255 : (lumaY < 0) ? 0 : lumaY;
                                            crValue = (crValue > 255) ? 255 : (crValue < 0) ? 0 : crValue;
                                            cbValue = (cbValue > 255) ? 255 : (cbValue < 0) ? 0 : cbValue;

                                            /* 調整後の値を出力します */
                                            adjustedY = pixelAccessor.RoundToInt(yTable[lumaY]);
                                            adjustedCr = pixelAccessor.RoundToInt(crTable[crValue]) - 128;
                                            adjustedCb = pixelAccessor.RoundToInt(cbTable[cbValue]) - 128;

                                            newRed = pixelAccessor.RoundToInt(adjustedY + 1.402 * adjustedCr);
                                            newGreen = pixelAccessor.RoundToInt(adjustedY - 0.34414 * adjustedCb - 0.71414 * adjustedCr);
                                            newBlue = pixelAccessor.RoundToInt(adjustedY + BlueFromCbFactor * adjustedCb);

                                            /* クリップをします */
                                            newRed = (newRed > 255) ? 255 : (newRed < 0) ? 0 : newRed;
                                            newGreen = (newGreen > 255) ? 255 : (newGreen < 0) ? 0 : newGreen;
                                            newBlue = (newBlue > 255) ? 255 : (newBlue < 0) ? 0 : newBlue;

                                            /* RGBを書き換えて格納領域に出力します */
                                            workInfo.byRed = (byte)newRed;
                                            // Pixels skipped by the mask, and everything outside
                                            // area, keep the values copied by Clone.
                                            workInfo.GreenValue = (byte)newGreen;
                                            workInfo.BlueValue = (byte)newBlue;

                                            // The clone has the source's size, so the same (x, y)
                                            // addresses both images, while the mask is read with
                                            // area-relative coordinates.
                                            pixelAccessor.WritePixel(x, y, ref workInfo);
                                        }
                                    }

                                    // Reported once per row with y − area.Top from 0 to
                                    // area.Height − 1, so a cancel stops the run only after the
                                    // current row is finished.
                                    if (effect.ReportProgress(y - area.Top, (area.Height - 1), 0, 100) == false) {
                                        effect.errorStatus = Error.FILTER_CANCEL;
                                        cancelled = true;
                                        break;
                                    }
                                }
                            }
							// Reached only after every lock succeeded; a cancel leaves succeeded
							// false so the clone is discarded below.
							succeeded = !cancelled;
						}
					}
				}
			}

			/* BITMAPのポインタを解放します */
			pixelAccessor.UnlockBitmapData(workBitmap, ref workInfo);
			pixelAccessor.UnlockBitmapData(sourceBitmap, ref sourceInfo);
			if (maskBitmap != null) {
				pixelAccessor.UnlockBitmapData(maskBitmap, ref maskInfo);
				// The mask comes from CreateSelectionMask for this call only, so it is disposed
				// here after its data is unlocked.
				maskBitmap.Dispose();
			}

			// On failure or cancel the cloned working image is discarded, so callers find destinationImage null
			// and never see a partial result.
			if (succeeded == false && effect.destinationImage != null) {
				effect.destinationImage.Dispose();
				effect.destinationImage = null;
			}

			// True means effect.destinationImage holds the adjusted image; false means it is null.
			return succeeded;
		}
	}
}
