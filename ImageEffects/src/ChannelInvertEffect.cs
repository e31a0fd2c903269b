/*
 * Inverts any chosen mix of the luma and two chroma components of an image and writes the result
 * into a clone of the source. InvertChannels locks the source bitmap, asks AreaSelector for a
 * processing rectangle and optional mask, clones the source into effect.destinationImage and locks
 * that clone, then builds the RGB to YCbCr lookup tables. When sourceInfo.iPixBit is 8 or less
 * each palette entry is recoloured; otherwise pixels are recoloured one by one inside the
 * rectangle where the mask allows. Progress goes through the shared effect, which can cancel, and
 * a failed or cancelled run drops the clone.
 */
using System.Drawing;
using Gartavan.ImageKit;

namespace ImageEffects
{
	/* ネガポジ反転 */
	/* [特別仕様]
	* 原画像をYUVに変換し，指定された成分を反転します．
	*/

	/*
	* 256色画像の場合には，パレットを書き換えるだけですから，
	* 描画スピードはかなり速くなります．
	* カラーパレットのないフルカラー画像の場合でも，
	* この方法で高速化していますが，　さすがに256色画像の場合には
	* かないません．
	*/
	class ChannelInvertEffect
	{
		/// <summary>
		/// Only AcceptAllFormats from this group is used, as the lock flag.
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

#pragma warning disable 169, 414
		/// <summary>
		/// Forward JFIF-style coefficients: the three Y weights sum to 1 and each chroma row sums
		/// to 0, so a grey pixel (r = g = b) has zero chroma, which the +128 offset below turns
		/// into 128.
		/// </summary>
		private const double LumaRedWeight = 0.299;		/*  0.299 = RGBからYへの変換係数	*/
		private const double LumaGreenWeight = 0.587;		/*  0.587 = RGBからYへの変換係数	*/
		private const double LumaBlueWeight = 0.114;		/*  0.114 = RGBからYへの変換係数	*/
		private const double CrFromRedFactor = 0.5;		/*  0.5   = RGBからCrへの変換係数	*/
		private const double CrFromGreenFactor = -0.41869;	/* -0.41869 = RGBからCrへの変換係数	*/
		private const double CrFromBlueFactor = -0.08131;	/* -0.08131 = RGBからCrへの変換係数	*/
		private const double CbFromRedFactor = -0.16874;	/* -0.16874 = RGBからCbへの変換係数	*/
		private const double CbFromGreenFactor = -0.33126;	/* -0.33126 = RGBからCbへの変換係数	*/
		private const double CbFromBlueFactor = 0.5;		/*  0.5   = RGBからCbへの変換係数	*/
#pragma warning restore 169, 414

		/// <summary>
		/// Inverse transform with chroma centred on 0: R = Y + 1.402·Cr, G = Y − 0.34414·Cb −
		/// 0.71414·Cr, B = Y + 1.772·Cb; for example Cr = +10 raises red by about 14.
		/// </summary>
		private const double RedFromCrFactor = 1.402;
		private const double GreenFromCbFactor = 0.34414;
		private const double GreenFromCrFactor = 0.71414;
		private const double BlueFromCbFactor = 1.772;

		private const byte ByteMin = 0;		/* RGBの下限値 */
		/// <summary>
		/// ByteMax is the mirror point for inversion: 255 − v maps 0 to 255, 100 to 155 and 255 to
		/// 0.
		/// </summary>
		private const byte ByteMax = 255;		/* RGBの上限値 */
		private Gartavan.ImageKit.Effect effect;	/* 上位クラス */
		
		private BitmapPixelAccessor pixelAccessor;
		private AreaSelector areaSelector;
		private ColorSpaceConverter colorConverter;

		/* コンストラクタです */
		internal ChannelInvertEffect(Gartavan.ImageKit.Effect item)
		{
			// The helpers share this effect's sourceImage, destinationImage and errorStatus state.
			effect = item;
			pixelAccessor = new BitmapPixelAccessor(effect);
			areaSelector = new AreaSelector(effect);
			colorConverter = new ColorSpaceConverter(effect);
		}

		/* ネガポジ反転のメインメソッドです．処理に成功すると true を返します */
		internal bool InvertChannels(bool invertY, bool invertCr, bool invertCb)
		{
			System.Drawing.Bitmap sourceBitmap	= null;			//画像ビットマップ
			System.Drawing.Bitmap workBitmap	= null;			//処理中の画像ビットマップ
			System.Drawing.Bitmap maskBitmap	= null;			//マスクビットマップ

			// LockBitmapData fills these; sourceInfo and maskInfo are also reused by
			// ReadPixelIndex as per-pixel read buffers, and workInfo carries the colour that
			// WritePixel stores.
			BMPINFO sourceInfo = new BMPINFO();		//画像ポインタ
			BMPINFO workInfo = new BMPINFO();		//処理中の画像ポインタ
			BMPINFO maskInfo = new BMPINFO();		//マスクポインタ
			Rectangle area = new Rectangle();	//マスクX,Y,Width.Height

			bool succeeded = false;		// 処理はうまく行ったか
			bool cancelled = false;		// 処理が中断されたか
			// The starting 1 does two jobs: it is the flag passed when locking the mask, and with
			// no mask it stays 1 so every pixel passes the maskValue != 0 test.
			byte maskValue = 0x1;		// マスク時の初期化
			byte red, green, blue;
			int index, lumaY, crValue;
			int newRed, newBlue, cbValue;
			int newGreen, adjustedY, adjustedCr;
			int adjustedCb, x, y;

			// Indexed by a byte component, so any red, green or blue value is a valid index; Y is
			// the sum yRed[r] + yGreen[g] + yBlue[b], and Cr and Cb are summed the same way.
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

							/* 各画素に対して反転処理を行います */
							if (sourceInfo.iPixBit <= 8) {
								/* 256色以下の画像にはパレット上の色空間を書き換える処理を行います */
								/* パレットの色数の分だけループします */
								for (index = 0; index < sourceInfo.iPalCnt; index++) {
									/* パレットの現在のRGB成分を退避します */
									red = sourceInfo.rgbPal[index].byRed;
									green = sourceInfo.rgbPal[index].byGre;
									blue = sourceInfo.rgbPal[index].byBlu;

									/* YUVに変換します */
									lumaY = pixelAccessor.RoundToInt((yRed[red] + yGreen[green] + yBlue[blue]));
									// The +128 lifts signed chroma into 0..255 so it can be
									// clamped and mirrored like Y; the offset is taken off again
									// after inversion.
									crValue = pixelAccessor.RoundToInt((crRed[red] + crGreen[green] + crBlue[blue]) + 128);
									cbValue = pixelAccessor.RoundToInt((cbRed[red] + cbGreen[green] + cbBlue[blue]) + 128);

									/* クリップします */
									lumaY = (lumaY > 255) ? 255 : (lumaY < 0) ? 0 : lumaY;
									// Clamping before the mirror keeps 255 − v inside 0..255; a
									// rounded value of 256 becomes 255 and then inverts to 0
									// rather than −1.
									crValue = (crValue > 255) ? 255 : (crValue < 0) ? 0 : crValue;
									cbValue = (cbValue > 255) ? 255 : (cbValue < 0) ? 0 : cbValue;

									/* フラグ条件に依る反転処理を行います */
									adjustedY = (invertY)? ByteMax - lumaY : lumaY;
									// Worked case: Y 200 inverts to 55; Cr 150 inverts to 105,
									// giving −23 once 128 is removed; a neutral 128 inverts to
									// 127, giving −1, so inverting chroma on a grey nudges it by
									// one step.
									adjustedCr = ((invertCr)? ByteMax - crValue : crValue) - 128;
									adjustedCb = ((invertCb)? ByteMax - cbValue : cbValue) - 128;

									/* RGBに戻します */
									newRed = pixelAccessor.RoundToInt(adjustedY + 1.402 * adjustedCr);
									// Continuing with Y 55, Cr −23, Cb 0: red is 55 − 32.2 ≈ 23,
									// green 55 + 16.4 ≈ 71, blue 55.
									newGreen = pixelAccessor.RoundToInt(adjustedY - 0.34414 * adjustedCb - 0.71414 * adjustedCr);
									newBlue = pixelAccessor.RoundToInt(adjustedY + BlueFromCbFactor * adjustedCb);

									/* クリップをします */
									newRed = (newRed > 255) ? 255 : (newRed < 0) ? 0 : newRed;
									// Mirrored components can leave the RGB range, for instance Y
									// 255 with Cr +127 gives red near 433; in an unchecked context
									// the byte cast below would keep only the low 8 bits and write
									// 177.
									newGreen = (newGreen > 255) ? 255 : (newGreen < 0) ? 0 : newGreen;
									newBlue = (newBlue > 255) ? 255 : (newBlue < 0) ? 0 : newBlue;

									/* パレットに算出された RGBを書き込みます */
									workInfo.rgbPal[index].byRed = (byte)newRed;
									// Results go to the clone's palette at the same index while
									// colours are read from the source palette, so earlier writes
									// never feed later entries; this branch does not consult area
									// or the mask, so every pixel using an entry changes.
									workInfo.rgbPal[index].byGre = (byte)newGreen;
									workInfo.rgbPal[index].byBlu = (byte)newBlue;

									// A false progress return cancels: errorStatus records it and the loop
									// stops.
									if (effect.ReportProgress(index, sourceInfo.iPalCnt - 1, 0, 100) == false) {
										effect.errorStatus = Error.FILTER_CANCEL;
										cancelled = true;
										break;
                                    }
								}
							} else {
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

											/* RGBのパラメータを退避します */
											red = sourceInfo.byRed;
											green = sourceInfo.GreenValue;
											blue = sourceInfo.BlueValue;

											/* YUVに変換します */
											lumaY = pixelAccessor.RoundToInt((yRed[red] + yGreen[green] + yBlue[blue]));
											crValue = pixelAccessor.RoundToInt((crRed[red] + crGreen[green] + crBlue[blue]) + 128);
											cbValue = pixelAccessor.RoundToInt((cbRed[red] + cbGreen[green] + cbBlue[blue]) + 128);

											/* クリップします */
											lumaY = (lumaY > 255) ? 255 : (lumaY < 0) ? 0 : lumaY;
											crValue = (crValue > 255) ? 255 : (crValue < 0) ? 0 : crValue;
											cbValue = (cbValue > 255) ? 255 : (cbValue < 0) ? 0 : cbValue;

											/* フラグ条件に依る反転処理を行います */
											adjustedY = (invertY) ? ByteMax - lumaY : lumaY;
											adjustedCr = ((invertCr) ? ByteMax - crValue : crValue) - 128;
											adjustedCb = ((invertCb) ? ByteMax - cbValue : cbValue) - 128;

											/* RGBに戻します */
											newRed = pixelAccessor.RoundToInt(adjustedY + 1.402 * adjustedCr);
											newGreen = pixelAccessor.RoundToInt(adjustedY - 0.34414 * adjustedCb - 0.71414 * adjustedCr);
											newBlue = pixelAccessor.RoundToInt(adjustedY + BlueFromCbFactor * adjustedCb);

											/* クリップをします */
											newRed = (newRed > 255) ? 255 : (newRed < 0) ? 0 : newRed;
											newGreen = (newGreen > 255) ? 255 : (newGreen < 0) ? 0 : newGreen;
											newBlue = (newBlue > 255) ? 255 : (newBlue < 0) ? 0 : newBlue;

											/* RGBを書き換えて格納領域に出力します */
											workInfo.byRed = (byte)newRed;
											// Pixels skipped by the mask, and all pixels outside
											// area, keep the values copied by Clone, so only
											// selected pixels change.
											workInfo.GreenValue = (byte)newGreen;
											workInfo.BlueValue = (byte)newBlue;

											pixelAccessor.WritePixel(x, y, ref workInfo);
                                        }
                                    }

									// Checked once per row with y − area.Top running from 0 to
									// area.Height − 1, so a cancel takes effect only after the
									// current row has been written.
									if (effect.ReportProgress(y - area.Top, (area.Height - 1), 0, 100) == false) {
										effect.errorStatus = Error.FILTER_CANCEL;
										cancelled = true;
										break;
                                    }
                                }
                            }
                            // Reached only when the source, mask and clone all locked; a cancelled
                            // run leaves succeeded false so the clone is discarded below.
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
                maskBitmap.Dispose();
            }

            // On failure the clone is disposed and destinationImage cleared, so no partial result remains.
            if (succeeded == false && effect.destinationImage != null) {
                effect.destinationImage.Dispose();
                effect.destinationImage = null;
            }

  	        // True means effect.destinationImage holds the finished image; false means it has been
  	        // set to null.
  	        return succeeded;
        }
	}
}
