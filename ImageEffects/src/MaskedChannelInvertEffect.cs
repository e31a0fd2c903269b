/*
 * Passes any chosen mix of the luma and two chroma components through one 256-entry byte curve
 * built from the given points, and writes the result into a clone of the source.
 * InvertChannelsWithMask locks the source, obtains the processing rectangle and optional mask,
 * clones the source into effect.destinationImage and locks the clone, then builds the RGB to YCbCr
 * tables and the curve. If BuildSplineCurveLut returns false nothing is recoloured and the clone
 * is discarded. When sourceInfo.iPixBit is 8 or less each palette entry is remapped; otherwise
 * pixels are remapped one by one inside the rectangle where the mask is non-zero.
 */
using System.Drawing;
using Gartavan.ImageKit;

namespace ImageEffects
{
	/* tone-curve変換 */
	/* [特別仕様]
	* 原画像に対して指定点から求めたトーンカーブで変換します．
	* tone-curve変換はLUT方式により処理されます．
	*/

	/*
	* 256色画像の場合には，パレットを書き換えるだけですから，
	* 描画スピードはかなり速くなります．
	* カラーパレットのないフルカラー画像の場合でも，
	* この方法で高速化していますが，　さすがに256色画像の場合には
	* かないません．
	*/
	class MaskedChannelInvertEffect
	{
		/// <summary>
		/// Only AcceptAllFormats here is used, as the lock flag.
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

		private const double LumaRedWeight = 0.299;		/* 0.299 = RGBからYへの変換係数			*/
		private const double LumaGreenWeight = 0.587;		/* 0.587 = RGBからYへの変換係数			*/
		private const double LumaBlueWeight = 0.114;		/* 0.114 = RGBからYへの変換係数			*/
		private const double CrFromRedFactor = 0.5;		/* 0.5 = RGBからCrへの変換係数			*/
		private const double CrFromGreenFactor = -0.41869;	/* -0.41869 = RGBからCrへの変換係数		*/
		private const double CrFromBlueFactor = -0.08131;	/* -0.08131 = RGBからCrへの変換係数		*/
		private const double CbFromRedFactor = -0.16874;	/* -0.16874 = RGBからCbへの変換係数		*/
		private const double CbFromGreenFactor = -0.33126;	/* -0.33126 = RGBからCbへの変換係数		*/
		private const double CbFromBlueFactor = 0.5;		/* 0.5 = RGBからCbへの変換係数			*/

		private const double RedFromCrFactor = 1.402;
		private const double GreenFromCbFactor = 0.34414;
		private const double GreenFromCrFactor = 0.71414;
		private const double BlueFromCbFactor = 1.772;

		private const byte ByteMin = 0;			/* RGBの下限値						*/
		private const byte ByteMax = 255;			/* RGBの上限値						*/

		private Gartavan.ImageKit.Effect effect;		/* 上位クラス						*/

		private BitmapPixelAccessor pixelAccessor;
		private AreaSelector areaSelector;
		private ColorSpaceConverter colorConverter;

		/* コンストラクタです */
		internal MaskedChannelInvertEffect(Gartavan.ImageKit.Effect item)
		{
			effect = item;
			pixelAccessor = new BitmapPixelAccessor(effect);
			areaSelector = new AreaSelector(effect);
			colorConverter = new ColorSpaceConverter(effect);
		}

		/* トーンカーブ変換のメインメソッドです．処理に成功すると true を返します */
		internal bool InvertChannelsWithMask(Point[] curvePoints, bool applyY, bool applyCr, bool applyCb)
		{
			System.Drawing.Bitmap sourceBitmap	= null;			// 画像ビットマップ
			System.Drawing.Bitmap workBitmap	= null;			// 処理中の画像ビットマップ
			System.Drawing.Bitmap maskBitmap	= null;			// マスクビットマップ

			BMPINFO sourceInfo = new BMPINFO();		// 画像ポインタ
			BMPINFO workInfo = new BMPINFO();		// 処理中の画像ポインタ
			BMPINFO maskInfo = new BMPINFO();		// マスクポインタ
			Rectangle area = new Rectangle();	// マスクX,Y,Width.Height

			// Filled by BuildSplineCurveLut from curvePoints; because the entries are bytes, every
			// curve output is 0..255, so a remapped chroma minus 128 lies in −128..127.
			byte[] curve = new byte[256];
			bool succeeded = false;		// 処理はうまく行ったか
			bool cancelled = false;		// 処理が中断されたか
			// Starts at 1 so it serves as the flag for locking the mask and, with no mask, lets
			// every pixel pass the maskValue != 0 test.
			byte maskValue = 0x1;		// マスク時の初期化
			byte red, green, blue;

			int index, x, y, newRed, newGreen;
			int newBlue, lumaY, crValue;
			int cbValue, adjustedY, adjustedCr, adjustedCb;
			
			double[] yRed = new double[256];
			double[] yGreen = new double[256];
			double[] yBlue = new double[256];
			double[] crRed = new double[256];
			double[] crGreen = new double[256];
			double[] crBlue = new double[256];
			double[] cbRed = new double[256];
			double[] cbGreen = new double[256];
			double[] cbBlue = new double[256];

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
							/* Tone-Curveテーブル用の行列を初期化します */
							if (colorConverter.BuildSplineCurveLut(ref curve , curvePoints)) {
								/* トーンカーブ変換処理を行います */
								if (sourceInfo.iPixBit <= 8) {
									/* 256色以下の画像にはパレット上の色空間を書き換える処理を行います */
									/* パレットの色数の分だけループします */
									for (index = 0;index < sourceInfo.iPalCnt; index++) {
										/* パレットの現在のRGB成分を退避します */
										red = sourceInfo.rgbPal[index].byRed;
										green = sourceInfo.rgbPal[index].byGre;
										blue = sourceInfo.rgbPal[index].byBlu;

										/* YUVに変換します */
										lumaY = pixelAccessor.RoundToInt((yRed[red] + yGreen[green] + yBlue[blue]));
										// The +128 puts signed chroma into 0..255 so it can index
										// the same curve as Y.
										crValue = pixelAccessor.RoundToInt((crRed[red] + crGreen[green] + crBlue[blue]) + 128);
										cbValue = pixelAccessor.RoundToInt((cbRed[red] + cbGreen[green] + cbBlue[blue]) + 128);

										/* クリップします */
										lumaY = (lumaY > 255) ? 255 : (lumaY < 0) ? 0 : lumaY;
										// The clamps keep each component a valid index into the
										// 256-entry curve; 256 or −1 would throw
										// IndexOutOfRangeException.
										crValue = (crValue > 255) ? 255 : (crValue < 0) ? 0 : crValue;
										cbValue = (cbValue > 255) ? 255 : (cbValue < 0) ? 0 : cbValue;

										/* フラグ条件によりトーンカーブ変換を行います */
										adjustedY = (applyY) ? curve[lumaY] : lumaY;
										// One curve serves all three components, and unselected
										// components pass through; if curve[150] were 100 with
										// applyCr set, adjustedCr would be 100 − 128 = −28, and
										// any curve that moves 128 shifts neutral chroma too.
										adjustedCr = ((applyCr) ? curve[crValue] : crValue) - 128;
										adjustedCb = ((applyCb) ? curve[cbValue] : cbValue) - 128;

										// Continuing with adjustedY 120, adjustedCr −28,
										// adjustedCb 0: red 120 − 39.3 ≈ 81, green 120 + 20.0 ≈
										// 140, blue 120.
										newRed = pixelAccessor.RoundToInt(adjustedY + 1.402 * adjustedCr);
										newGreen = pixelAccessor.RoundToInt(adjustedY - 0.34414 * adjustedCb - 0.71414 * adjustedCr);
										newBlue = pixelAccessor.RoundToInt(adjustedY + BlueFromCbFactor * adjustedCb);

										/* クリップします */
										newRed = (newRed > 255) ? 255 : (newRed < 0) ? 0 : newRed;
										// Remapped components can combine outside the RGB range;
										// without these clamps an unchecked byte cast would wrap,
										// so 300 would become 44.
										newGreen = (newGreen > 255) ? 255 : (newGreen < 0) ? 0 : newGreen;
										newBlue = (newBlue > 255) ? 255 : (newBlue < 0) ? 0 : newBlue;

										/* パレットにここで算出された RGB を書き込みます */
										workInfo.rgbPal[index].byRed = (byte)newRed;
										// Written into the clone's palette at the same index while
										// reading from the source palette; this branch ignores
										// area and the mask, so every pixel using the entry
										// changes.
										workInfo.rgbPal[index].byGre  = (byte)newGreen;
										workInfo.rgbPal[index].byBlu = (byte)newBlue;

										if( effect.ReportProgress(index,sourceInfo.iPalCnt - 1, 0, 100 ) == false ) { effect.errorStatus = Error.FILTER_CANCEL; cancelled = true; break; }
									}
								} else {
									/* 処理範囲の縦成分だけループします */
									for(y = area.Top;y < area.Bottom; y++) {
										/* 処理範囲の横成分だけループします */
										for(x = area.Left ; x < area.Right ; x++) {
											/* マスク画像が存在すれば，その画素を判断します */
											if( maskBitmap != null ){
												/* マスク画像の画素値をとります */
												pixelAccessor.ReadPixelIndex(x - area.Left, y - area.Top, ref maskInfo );
												/* 画素をセットします */
												maskValue = maskInfo.PaletteIndex;
											}

											/* マスク画像があれば，画素情報が0はスキップします */
											if (maskValue != 0) {
												/* X, Yの画素値を取得します */
												pixelAccessor.ReadPixelIndex(x, y, ref sourceInfo);

												/* RGBのパラメータを退避します */
												red = sourceInfo.byRed;
												green = sourceInfo.GreenValue;
												blue = sourceInfo.BlueValue;

												/* YUVに変換します */
												lumaY = pixelAccessor.RoundToInt((yRed[red] + yGreen[green] + yBlue[blue]));
												// Same arithmetic as the palette branch, run for
												// each pixel of area, so the cost grows with the
												// rectangle rather than the palette.
												crValue = pixelAccessor.RoundToInt((crRed[red] + crGreen[green] + crBlue[blue]) + 128);
												cbValue = pixelAccessor.RoundToInt((cbRed[red] + cbGreen[green] + cbBlue[blue]) + 128);

												/* クリップします */
												lumaY = (lumaY > 255) ? 255 : (lumaY < 0) ? 0 : lumaY;
												crValue = (crValue > 255) ? 255 : (crValue < 0) ? 0 : crValue;
												cbValue = (cbValue > 255) ? 255 : (cbValue < 0) ? 0 : cbValue;

												/* フラグ条件によりトーンカーブ変換を行います */
												adjustedY = (applyY) ? curve[lumaY] : lumaY;
												adjustedCr = ((applyCr) ? curve[crValue] : crValue) - 128;
												adjustedCb = ((applyCb) ? curve[cbValue] : cbValue) - 128;

												newRed = pixelAccessor.RoundToInt(adjustedY + 1.402 * adjustedCr);
												newGreen = pixelAccessor.RoundToInt(adjustedY - 0.34414 * adjustedCb - 0.71414 * adjustedCr);
												newBlue = pixelAccessor.RoundToInt(adjustedY + BlueFromCbFactor * adjustedCb);

												/* クリップします */
												newRed = (newRed > 255) ? 255 : (newRed < 0) ? 0 : newRed;
												newGreen = (newGreen > 255) ? 255 : (newGreen < 0) ? 0 : newGreen;
												newBlue = (newBlue > 255) ? 255 : (newBlue < 0) ? 0 : newBlue;

												/* RGBを書き換えて格納領域に出力します */
												workInfo.byRed = (byte)newRed;
												// Pixels skipped by the mask, and everything outside
												// area, keep the values copied by Clone.
												workInfo.GreenValue = (byte)newGreen;
												workInfo.BlueValue = (byte)newBlue;

												pixelAccessor.WritePixel(x ,y ,ref workInfo);
											}
										}

										// Checked once per row with y − area.Top from 0 to
										// area.Height − 1, so a cancel stops the run only after
										// the current row is written.
										if( effect.ReportProgress(y - area.Top,(area.Height - 1),0,100 ) == false ) { effect.errorStatus = Error.FILTER_CANCEL; cancelled = true; break; }
									}
								}
								// Reached only when every lock succeeded and the curve was built;
								// a false from BuildSplineCurveLut or a cancel leaves succeeded
								// false so the clone is discarded below.
								succeeded = !cancelled;
							}
						}
					}
				}
			}

			/* BITMAPのポインタを解放します */
			pixelAccessor.UnlockBitmapData(workBitmap, ref workInfo);
			pixelAccessor.UnlockBitmapData(sourceBitmap, ref sourceInfo);
		
			if (maskBitmap != null) {
				pixelAccessor.UnlockBitmapData(maskBitmap, ref maskInfo);
				// The mask belongs to this call, so it is disposed here after its data is
				// unlocked.
				maskBitmap.Dispose();
			}

			// On failure the clone is disposed and destinationImage cleared.
			if (succeeded == false && effect.destinationImage != null) {
				effect.destinationImage.Dispose();
				effect.destinationImage = null;
			}

			// True means effect.destinationImage holds the remapped image; false means it is null.
			return succeeded;
		}
	}
}
