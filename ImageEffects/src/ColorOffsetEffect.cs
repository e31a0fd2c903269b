/*
 * Shifts an image's luma and two chroma components by fixed offsets and writes the result into a
 * clone of the source. OffsetColorBalance first caps each offset to −255..255, then locks the
 * source, obtains the processing rectangle and optional mask, clones the source into
 * effect.destinationImage and locks the clone before building the RGB to YCbCr tables. When
 * sourceInfo.iPixBit is 8 or less each palette entry is shifted; otherwise pixels are shifted one
 * by one inside the rectangle where the mask is non-zero. Rounding is done inline with +0.5 and an
 * int cast, the shared effect takes progress and may cancel, and an unfinished run leaves
 * destinationImage null.
 */
using System.Drawing;
using Gartavan.ImageKit;

namespace ImageEffects
{
	/* 輝度の調整 */
	/* [特別仕様]
	* 原画像をYUVに変換し，各成分に指定値を加えて補正を行います．
	* 指定値は -255〜255 の範囲に制限されます．
	*/

	/*
	* 256色画像の場合には，パレットを書き換えるだけですから，
	* 描画スピードはかなり速くなります．
	* カラーパレットのないフルカラー画像の場合でも，
	* この方法で高速化していますが，　さすがに256色画像の場合には
	* かないません．
	*/
	class ColorOffsetEffect
	{
		/// <summary>
		/// Only AcceptAllFormats from this group is used, as the lock flag for the source and work
		/// bitmaps.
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
		/// The Y weights sum to 1 and each chroma row sums to 0, so grey input has zero chroma
		/// before the +128 offset.
		/// </summary>
		private const double LumaRedWeight = 0.299;		/* 0.299 = RGBからYへの変換係数	*/
		private const double LumaGreenWeight = 0.587;		/* 0.587 = RGBからYへの変換係数	*/
		private const double LumaBlueWeight = 0.114;		/* 0.114 = RGBからYへの変換係数	*/
		private const double CrFromRedFactor = 0.5;		/* 0.5   = RGBからCrへの変換係数	*/
		private const double CrFromGreenFactor = -0.41869;	/* -0.41869 = RGBからCrへの変換係数	*/
		private const double CrFromBlueFactor = -0.08131;	/* -0.08131 = RGBからCrへの変換係数	*/
		private const double CbFromRedFactor = -0.16874;	/* -0.16874 = RGBからCbへの変換係数	*/
		private const double CbFromGreenFactor = -0.33126;	/* -0.33126 = RGBからCbへの変換係数	*/
		private const double CbFromBlueFactor = 0.5;		/* 0.5   = RGBからCbへの変換係数	*/
#pragma warning restore 169, 414
		/// <summary>
		/// Inverse with chroma centred on 0: R = Y + 1.402·Cr, G = Y − 0.34414·Cb − 0.71414·Cr, B =
		/// Y + 1.772·Cb; a Cr of +10 raises red by about 14.
		/// </summary>
		private const double RedFromCrFactor = 1.402;
		private const double GreenFromCbFactor = 0.34414;
		private const double GreenFromCrFactor = 0.71414;
		private const double BlueFromCbFactor = 1.772;
		private const byte ByteMin = 0; /* RGBの下限値　								*/
		private const byte ByteMax = 255; /* RGBの上限値								*/
		/// <summary>
		/// The shared effect supplies sourceImage, receives the clone in destinationImage, and gets
		/// FILTER_CANCEL in errorStatus when progress reporting returns false.
		/// </summary>
		private Gartavan.ImageKit.Effect effect;		/* 上位クラス */
		private BitmapPixelAccessor pixelAccessor = null;
		private AreaSelector areaSelector = null;
		private ColorSpaceConverter colorConverter = null;
		/* コンストラクタです */
		internal ColorOffsetEffect(Gartavan.ImageKit.Effect item)
		{
			// All helpers are bound to the same effect, so they share its sourceImage, destinationImage and errorStatus state.
			this.effect = item;
			this.pixelAccessor = new BitmapPixelAccessor(this.effect);
			this.areaSelector = new AreaSelector(this.effect);
			this.colorConverter = new ColorSpaceConverter(this.effect);
		}
		/* 輝度調整のメインメソッドです．処理に成功すると true を返します */
		internal bool OffsetColorBalance(int yOffset, int crOffset, int cbOffset)
		{
            // Assigned only inside the lock conditions and left null otherwise, so the cleanup at
            // the end can tell which steps were reached.
            Bitmap sourceBitmap = null;            // 描画ウインドウのビットマップ
            Bitmap workBitmap = null;            // 処理中のビットマップ
            Bitmap maskBitmap = null;            // マスクビットマップ
            BMPINFO sourceInfo = new BMPINFO();		    /* 描画ウインドウの画像ポインタ */
            BMPINFO workInfo = new BMPINFO();		    /* 処理中の画像ポインタ */
            BMPINFO maskInfo = new BMPINFO();		    /* マスクポインタ */
            Rectangle area = new Rectangle();	    /* マスクX,Y,Width.Height */

            bool succeeded = false;		    /* 処理はうまく行ったか */
            bool cancelled = false;		    /* 処理が中断されたか */
            // The 1 is both the flag for locking the mask and, with no mask, the value that lets
            // every pixel pass the maskValue != 0 test.
            byte maskValue = 0x1;		/* マスク時の初期化 */
            byte red, green, blue;
            int index, x, y, lumaY, crValue, cbValue, shiftedY, shiftedCr, shiftedCb, newRed, newGreen, newBlue;
            // Indexed by a byte red, green or blue value, so every lookup is in range; each
            // component is the sum of three lookups.
            double[] yRed = new double[256];
            double[] yGreen = new double[256];
            double[] yBlue = new double[256];
            double[] crRed = new double[256];
            double[] crGreen = new double[256];
            double[] crBlue = new double[256];
            double[] cbRed = new double[256];
            double[] cbGreen = new double[256];
            double[] cbBlue = new double[256];
            /* 加算値を -255〜255 に制限します */
            if (yOffset > 255) yOffset = 255; else if (yOffset < -255) yOffset = -255;
            if (crOffset > 255) crOffset = 255; else if (crOffset < -255) crOffset = -255;
            if (cbOffset > 255) cbOffset = 255; else if (cbOffset < -255) cbOffset = -255;

            /* 原画像をビットマップに変換出来るか */
            if (pixelAccessor.LockBitmapData(sourceBitmap = (Bitmap)effect.sourceImage, ref sourceInfo, AcceptAllFormats)) {
                /* 処理範囲とマスクを取得出来るか */
                if (areaSelector.CreateSelectionMask(ref maskBitmap, ref area)) {
                    /* マスク情報をビットマップに変換出来るか */
                    if (maskBitmap == null || pixelAccessor.LockBitmapData(maskBitmap, ref maskInfo, maskValue)) {
                        /* 処理ウインドウのバッファを作成します */
                        effect.destinationImage = (Image)effect.sourceImage.Clone();

                        /* 処理画像をビットマップに変換出来るか */
                        if (pixelAccessor.LockBitmapData(workBitmap = (Bitmap)effect.destinationImage, ref workInfo, AcceptAllFormats)) {

                            /* RGBからYUVへ変換するための各種行列を呼び出します */
                            colorConverter.BuildYCbCrTables(ref yRed, ref yGreen, ref yBlue, ref crRed, ref crGreen, ref crBlue, ref cbRed, ref cbGreen, ref cbBlue);

                            /* 各ピクセルに対して輝度調整を行います */
                            if (sourceInfo.iPixBit <= 8) {
                                /* 256色以下の画像にはパレット上の色空間を書き換えます */
                                /* パレットの数だけループします */
                                for (index = 0 ; index < sourceInfo.iPalCnt ; index++) {
                                    /* パレットの現在のRGBを退避します */
                                    red = sourceInfo.rgbPal[index].byRed;
                                    green = sourceInfo.rgbPal[index].byGre;
                                    blue = sourceInfo.rgbPal[index].byBlu;
                        
                                    /* YUVに変換します */
                                    lumaY = (int)(yRed[red] + yGreen[green] + yBlue[blue] + 0.5);
                                    // Adding 0.5 before the int cast rounds half up for
                                    // non-negative sums, so 99.5 gives 100 and 99.4 gives 99; the
                                    // cast truncates toward zero, which only affects negative sums
                                    // that the clamps below send to 0 anyway.
                                    crValue = (int)(crRed[red] + crGreen[green] + crBlue[blue] + 128 + 0.5);
                                    cbValue = (int)(cbRed[red] + cbGreen[green] + cbBlue[blue] + 128 + 0.5);
                                    
                                    /* クリップします */
                                    lumaY = ( lumaY > 255 ) ? 255 : ( lumaY < 0 )? 0 : lumaY;
                                    // Clamping bounds the inputs to the offsets, so shiftedY stays
                                    // within −255..510 and shifted chroma within −383..382, well
                                    // inside int range.
                                    crValue = ( crValue > 255 ) ? 255 : ( crValue < 0 )? 0 : crValue;
                                    cbValue = ( cbValue > 255 ) ? 255 : ( cbValue < 0 )? 0 : cbValue;

                        /* 指定値を加えます */
                                    shiftedY = lumaY + yOffset;

                                    // Offsets are applied after clamping and not clamped
                                    // themselves, and 128 is removed at the same time: lumaY 100
                                    // with yOffset 60 gives 160, and crValue 128 with crOffset 20
                                    // gives shiftedCr 20.
                                    shiftedCr = crValue + crOffset - 128;
                                    shiftedCb = cbValue + cbOffset - 128;
                
                                    // Continuing with shiftedY 160, shiftedCr 20, shiftedCb 0: red
                                    // 160 + 28.04 gives 188, green 160 − 14.28 gives 146 after the
                                    // +0.5, blue 160.
                                    newRed = (int)(shiftedY + 1.402 * shiftedCr + 0.5);
                                    newGreen = (int)(shiftedY - 0.34414 * shiftedCb - 0.71414 * shiftedCr + 0.5);
                                    newBlue = (int)(shiftedY + BlueFromCbFactor * shiftedCb + 0.5);
                                    
                        /* クリップをします */
                                    newRed = ( newRed > 255 ) ? 255 : ( newRed < 0 )? 0 : newRed;
                                    // Only these clamps bound the result; for instance lumaY 250
                                    // with yOffset 255 and no chroma gives 505 on every channel,
                                    // which becomes 255. Without them an unchecked byte cast would
                                    // wrap 505 to 249.
                                    newGreen = ( newGreen > 255 ) ? 255 : ( newGreen < 0 )? 0 : newGreen;
                                    newBlue = ( newBlue > 255 ) ? 255 : ( newBlue < 0 )? 0 : newBlue;
                 
                        /* パレットに算出された RGBを書き込みます */
                                    workInfo.rgbPal[index].byRed = (byte)newRed;
                                    // Written into the clone's palette at the same index while
                                    // reading from the source palette, so no entry is shifted
                                    // twice; this branch ignores area and the mask, so every pixel
                                    // using the entry changes.
                                    workInfo.rgbPal[index].byGre = (byte)newGreen;
                                    workInfo.rgbPal[index].byBlu = (byte)newBlue;

                                    // A false return from progress means cancel: errorStatus is set and the
                                    // loop ends, leaving succeeded false.
                                    if(effect.ReportProgress( index , sourceInfo.iPalCnt-1, 0,100 ) == false) { effect.errorStatus = Error.FILTER_CANCEL; cancelled = true; break; }
                                }
                            } else {
                                /* 処理範囲の縦成分だけループします */
                                for(y = area.Top ; y < area.Bottom ; y++) {
                                    /* 処理範囲の横成分だけループします */
                                    for(x = area.Left ; x < area.Right ; x++) {
                                                /* マスク画像があれば，その画素を判断します */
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

                                            /* 各RGB成分を退避します */
                                            red = sourceInfo.byRed;
                                            // ReadPixelIndex fills sourceInfo's colour fields for
                                            // (x, y); the source is only read, and all writes go
                                            // through workInfo to the clone.
                                            green = sourceInfo.GreenValue;
                                            blue = sourceInfo.BlueValue;

                                            /* YUV成分に変換します */
                                            lumaY = (int)(yRed[red] + yGreen[green] + yBlue[blue] + 0.5);
                                            // Same arithmetic as the palette branch, run for each
                                            // pixel of area, so the cost grows with the rectangle
                                            // size.
                                            crValue = (int)(crRed[red] + crGreen[green] + crBlue[blue] + 128 + 0.5);
                                            cbValue = (int)(cbRed[red] + cbGreen[green] + cbBlue[blue] + 128 + 0.5);

                                            /* クリップします */
                                            lumaY = (lumaY > 255) ? 255 : (lumaY < 0) ? 0 : lumaY;
                                            crValue = (crValue > 255) ? 255 : (crValue < 0) ? 0 : crValue;
                                            cbValue = (cbValue > 255) ? 255 : (cbValue < 0) ? 0 : cbValue;

                                            /* 指定値を加えます */
                                            shiftedY = lumaY + yOffset;
                                            shiftedCr = crValue + crOffset - 128;
                                            shiftedCb = cbValue + cbOffset - 128;

                                            /* RGBに戻します */
                                            newRed = (int)(shiftedY + 1.402 * shiftedCr + 0.5);
                                            newGreen = (int)(shiftedY - 0.34414 * shiftedCb - 0.71414 * shiftedCr + 0.5);
                                            newBlue = (int)(shiftedY + BlueFromCbFactor * shiftedCb + 0.5);

                                            /* クリップをします */
                                            newRed = (newRed > 255) ? 255 : (newRed < 0) ? 0 : newRed;
                                            newGreen = (newGreen > 255) ? 255 : (newGreen < 0) ? 0 : newGreen;
                                            newBlue = (newBlue > 255) ? 255 : (newBlue < 0) ? 0 : newBlue;

                                        /* RGBを書き換えます */
                                            workInfo.byRed = (byte)newRed;
                                            // Pixels skipped by the mask, and all pixels outside
                                            // area, keep the values copied by Clone.
                                            workInfo.GreenValue = (byte)newGreen;
                                            workInfo.BlueValue = (byte)newBlue;

                                        /* 格納領域に出力します */
                                       pixelAccessor.WritePixel(x ,y ,ref workInfo);
                                    }
                                }
                                    // Checked after each row with y − area.Top from 0 to
                                    // area.Height − 1, so a cancel takes effect only once the row
                                    // is complete.
                                    if( effect.ReportProgress(y - area.Top, area.Height - 1, 0, 100) == false ) { effect.errorStatus = Error.FILTER_CANCEL; cancelled = true; break; }
                                }
                            }
                            // Reached only after every lock succeeded; a cancel leaves succeeded
                            // false and the clone is discarded below.
                            succeeded = !cancelled;
                        }
                    }
                }
            }

            /* ビットマップの各種ポインタを解放します */
            pixelAccessor.UnlockBitmapData(workBitmap, ref workInfo);		/* 処理ウインドウの情報 */
            pixelAccessor.UnlockBitmapData(sourceBitmap, ref sourceInfo);	/* 描画ウインドウの情報 */
		    
            if (maskBitmap != null) {
                pixelAccessor.UnlockBitmapData(maskBitmap, ref maskInfo);		/* マスクビットマップ */
                // The mask is created by CreateSelectionMask for this call, so it is disposed here
                // once its data is unlocked.
                maskBitmap.Dispose();
            }

            // A failed or cancelled run discards the clone, so destinationImage is never left half processed.
            if (succeeded == false && effect.destinationImage != null) {
                effect.destinationImage.Dispose();
                effect.destinationImage = null;
            }

  	        // True means effect.destinationImage holds the shifted image; false means it is null.
  	        return succeeded;
        }
	}
}
