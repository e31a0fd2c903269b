/*
 * Rotates a layer bitmap taken from the effect about a chosen center, by any angle given in
 * hundredths of a degree, and can mirror it first. It then blends the result over a base image
 * into a new effect.destinationImage. Rotate locks the base, the layer and an optional mask
 * through one shared BitmapPixelAccessor, then works out the rotated layer's bounding area and the
 * output frame, and picks an output bit depth. It then walks every output pixel: right angles use
 * exact index remapping, and any other angle samples four neighboring layer pixels and
 * interpolates them bilinearly. Mask visibility, color-key transparency and a 0 to 255 blend ratio
 * decide how much of the layer shows over the base, and progress is reported per row through the
 * effect, where a false reply cancels the run. A finally block unlocks the bitmaps and disposes a
 * failed result.
 */
using System;
using System.Drawing;
using Gartavan.ImageKit;   // PROGRESS, BMPINFO, PROCEXT, RGB, Error

namespace ImageEffects
{
    //================================================================
    internal class ImageRotator
    {
        // bit number and bit pattern used for processing
        private const byte Bit0 = (byte)(0x1);
        private const byte Bit1 = (byte)(0x2);
        private const byte Bit2 = (byte)(0x4);
        private const byte Bit3 = (byte)(0x8);
        private const byte Bit4 = (byte)(0x10);
        private const byte Bit5 = (byte)(0x20);
        private const byte Bit6 = (byte)(0x40);
        /// <summary>
        /// LowBitsMask is Bit0|Bit1|Bit2 (0x7), MiddleBitsMask is Bit3 through Bit6 (0x78) and
        /// AllBitsMask is Bit0 through Bit6 (0x7F), so the two smaller masks split AllBitsMask
        /// between them with no bit in common.
        /// </summary>
        private const byte LowBitsMask = (byte)(0x7);
        private const byte MiddleBitsMask = (byte)(0x78);
        private const byte AllBitsMask = (byte)(0x7F);
        // constant values used in bit-mask operation
        private const byte PixelMin = (byte)(0x00);    // pix being 0
        /// <summary>
        /// PixelMin and PixelMax bound one 8-bit channel, 0 to 255, which is also the range
        /// blendRatio is read in.
        /// </summary>
        private const byte PixelMax = (byte)(0xFF);    // pix being 255
        /// <summary>
        /// HalfPi and TwoPi are fixed multiples of Math.PI; Rotate itself converts its angle with
        /// Math.PI / 180 directly.
        /// </summary>
        private const double Pi = Math.PI;				// PI
        private const double HalfPi = Math.PI / 2;		// PI * 0.5
        private const double TwoPi = Math.PI * 2;		// PI * 2.0

        /// <summary>
        /// The effect is state shared in both directions: Rotate reads sourceImage and sourceMask
        /// from it, writes destinationImage and errorStatus back to it, and reports progress
        /// through it.
        /// </summary>
        private Effect effect;
        /// <summary>
        /// One accessor serves all four bitmaps, and its read and write calls name the bitmap only
        /// through the BMPINFO passed by reference, so the info filled when a bitmap is locked must
        /// be the one handed to later calls for that bitmap.
        /// </summary>
        private BitmapPixelAccessor pixelAccessor;     // GDI bitmap handling class instance
        /// <summary>
        /// Built from the same effect instance as pixelAccessor.
        /// </summary>
        private AreaSelector areaSelector;             // processing class instance

        /// <summary>
        /// Rotate reads Start and iEnd at each call and copies them into local mask and rotation
        /// ranges before narrowing those, so the field itself keeps its values from call to call.
        /// </summary>
        internal PROGRESS progress;		// 进度条广播的范围

        // construction of the class
        //--------------------------------------------
        internal ImageRotator( Effect effect)
        {
            // Both helpers are bound to the same effect, and the default progress range is 0 to
            // 100; when a mask is used, Rotate splits it into 0 to 20 for the mask pass and 21 to
            // 100 for the rotation pass.
            this.effect = effect;
            this.pixelAccessor = new BitmapPixelAccessor( this.effect);
            this.areaSelector = new AreaSelector( this.effect);
            // 记录进度条广播值
            this.progress.Start = 0;
            this.progress.iEnd = 100;

        }

        // image distortion by turning image
        //----------------------------------------------------------------
        internal bool Rotate(
            Image image,                // 底图
            int angle,                  // 顺时钟方向旋转角度，单位 0.01 度(0~35999)
            bool flipHorizontal,        // 左右翻转需求？
            bool flipVertical,          // 上下翻转需求
            int blendRatio,             // 旋转图层与底图的混合比例，用一个 0~255 之间的值表示，
                                        // 值越大，旋转图层所占的比例越大
            bool transparentEnabled,    // 选择背景全透明
            byte transparentRed,        // r component on transparency
            byte transparentGreen,      // g component on transparency
            byte transparentBlue,       // b component on transparency
            byte backgroundRed,         // set below r component to distorted image
            byte backgroundGreen,       // set below g component to distorted image
            byte backgroundBlue,        // set below b component to distorted image
            int originX, 	            // 旋转中心相对底图左上角的 X 坐标
            int originY, 	            // 旋转中心相对底图左上角的 Y 坐标
            bool keepImageSize)         // 目标图像保持底图的图框

        // return value: true  ---> 成功
        //               false ---> 失败，错误码设置在 Effect.errorStatus 中
        {

            // Returns true only after every output row has been written; any failure returns
            // false, and the finally block then disposes effect.destinationImage and sets it to
            // null. Errors set directly in this method are ImageSizeMismatch, UserCancelled and
            // OutOfMemory; when a lock call fails, this method returns false without setting
            // errorStatus itself.
            Bitmap baseBitmap = null;		// 底图
            Bitmap layerBitmap = null;		// 旋转图层
            Bitmap maskBitmap = null;		// 静态遮罩
            Bitmap resultBitmap = null;		// target image
            // flippedLayer and flippedMask are clones made only when a flip is requested; once
            // made they take the place of layerBitmap and maskBitmap for every later read.
            Bitmap flippedLayer = null;     // 翻转后的旋转图层
            Bitmap flippedMask = null;      // 翻转后的遮罩

            // Each BMPINFO is filled by LockBitmapData and then also serves as the pixel register:
            // ReadPixelIndex and ReadPixelColor leave the sample in its byRed, GreenValue,
            // BlueValue and PaletteIndex fields, and WritePixel takes the color to write from
            // resultInfo's fields.
            BMPINFO baseInfo = new BMPINFO();	// 底图的属性
            BMPINFO layerInfo = new BMPINFO();	// 旋转图层的属性
            BMPINFO maskInfo = new BMPINFO();	// 遮罩图像的属性
            BMPINFO resultInfo = new BMPINFO();	// 目标图像的属性

            // All three frames are inclusive rectangles in coordinates centered on the rotation
            // point, where (0,0) is both the base pixel at (originX, originY) and the layer's
            // center pixel.
            PROCEXT baseFrame = new PROCEXT();	    // 底图的图框
            PROCEXT rotatedArea = new PROCEXT();	// 变形区域
            PROCEXT targetFrame = new PROCEXT();	// 目标图像的图框(含拓展区域)

            // 进度条状态
            PROGRESS maskProgress;		// 遮罩处理的进度条状态值
            // Both start as copies of this.progress once any flip is done; the mask pass narrows
            // maskProgress, and rotateProgress then starts just after it.
            PROGRESS rotateProgress;	// 旋转处理的进度条状态值

            // Holds the background RGB plus, in byRev, its palette index in the result; it is
            // passed along with every ReadPixelColor call.
            RGB backgroundColor = new RGB();    // set below components to distorted image

            // Filled in the order top-left, bottom-left, bottom-right, top-right of the layer
            // after rotation; only their extremes are kept.
            PointF[] corners = new PointF[4];	// 旋转后顶点所在的坐标

            // 处理标志
            bool succeeded = false;				// 返回值
            // Set only when base and layer are both 8-bit gray; it switches blending to mixing
            // palette indices as gray levels.
            bool grayBlend = false;				// 灰度位图的混合处理
            bool maskHit;                       // 遮罩遮到了区域
            bool transparent, inArea;           // 透明 / 受变形区域影响
            // Decided from the locked result's depth, not from the inputs; when true, key tests
            // compare RGB and no palette index is written.
            bool isTrueColor = false;           // 高彩色位图
            // Flags for the bilinear center sample and its three neighbors; the output pixel stays
            // transparent only when all four are.
            bool centerTransparent, xNeighborTransparent, yNeighborTransparent, diagonalTransparent;	// 插值用的4个点是否透明
            // Starts at 1 so that without a mask every layer pixel counts as visible; with a mask
            // each read overwrites it, and zero hides the pixel.
            byte maskValue = 0x01;   // 遮罩的透明信息

            // 调色板索引
            byte transparentIndex;
            // transparentIndex is looked up in the layer palette because it is compared with layer
            // reads, while backgroundIndex is looked up in the result palette because it is
            // written out.
            byte backgroundIndex;

            // 插值用的4个点的颜色
            byte centerRed, centerGreen, centerBlue;
            byte xNeighborRed, xNeighborGreen, xNeighborBlue;
            byte yNeighborRed, yNeighborGreen, yNeighborBlue;
            byte diagonalRed, diagonalGreen, diagonalBlue;
            // The sample channels hold the latest raw layer read until the key test decides
            // whether it is kept.
            byte sampleRed, sampleGreen, sampleBlue;
            byte grayValue;

            // These carry the base color and the interpolated layer color of the current pixel in
            // the arbitrary-angle loop. The layer values are only used when transparent is false,
            // and that happens only after interpolation has run for the same pixel.
            byte basePalette = 0;
            byte layerPalette = 0;
            byte baseRed = 0;
            byte baseGreen = 0;
            byte baseBlue = 0;
            byte layerRed = 0;
            byte layerGreen = 0;
            byte layerBlue = 0;

            // 各种坐标
            int i, x, y, baseOffsetX, baseOffsetY, rotatedLeft, rotatedTop;
            // Defaults to 24 bits per pixel; the depth selection further down lowers it only for
            // gray or palette-sharing inputs, or raises it to the deeper input.
            int bitCount = 24;
            // Layer positions of the x, y and diagonal interpolation neighbors, with their
            // counterparts in the base image below.
            int xNeighborX = 0, xNeighborY = 0;
            int yNeighborX = 0, yNeighborY = 0;
            int diagonalX = 0, diagonalY = 0;
            int baseXNeighborX = 0, baseXNeighborY = 0;
            int baseYNeighborX = 0, baseYNeighborY = 0;
            int baseDiagonalX = 0, baseDiagonalY = 0;
            int sourceX, sourceY, layerX, layerY, baseX, baseY;
            // left..right and top..bottom are the layer's pixel range with its center pixel at 0;
            // targetWidth and targetHeight are the inclusive size of targetFrame.
            int left, top, right, bottom, targetWidth, targetHeight;

            // The extremes start at 0, so the box always contains the rotation center; the layer
            // rectangle always contains its own center, so this never widens the corner box.
            double minX = 0.0;	// Min X 
            double minY = 0.0;	// Min Y 
            double maxX = 0.0;	// Max X 
            double maxY = 0.0;	// Max Y 
            double rotatedX, rotatedY;      // 旋转后的坐标
            // exactX and exactY are the real-valued layer position of an output pixel; fractionX
            // and fractionY are the bilinear weights toward the neighbors.
            double exactX, exactY;          // 对应点的实数坐标
            double fractionX, fractionY;    // 小数部分

            // Whatever return is taken inside, the finally block unlocks the bitmaps, disposes a
            // flipped mask and drops a failed result.
            try
            {
                // 开始处理
                //
                if (this.pixelAccessor.LockBitmapData(baseBitmap = (Bitmap)(image), ref baseInfo, 0x7F))
                {   // 已经将底图读到了内存中
                    if (this.pixelAccessor.LockBitmapData(layerBitmap = (Bitmap)(this.effect.sourceImage), ref layerInfo, 0x7F))
                    {   // 已经将旋转图层读到了内存中
                        // The mask is optional and is locked with Accept1Bpp, so a 1-bit mask is
                        // taken; its palette index is read per pixel, and zero means hidden.
                        if (this.effect.sourceMask != null)
                        {   // 用户指定了使用静态遮罩的叠加图像
                            if (!this.pixelAccessor.LockBitmapData(maskBitmap = (Bitmap)(this.effect.sourceMask), ref maskInfo, BitmapPixelAccessor.Accept1Bpp))
                            {   // 无法将静态遮罩装入内存
                                return false;
                            }
                            else if ((layerInfo.PixelWidth != maskInfo.PixelWidth) || (layerInfo.PixelHeight != maskInfo.PixelHeight))
                            {   // 静态遮蔽与移动图层的尺寸不一致，设置错误码
                                // Mask pixels are addressed with the same indices as layer pixels,
                                // so both must have equal width and height.
                                this.effect.errorStatus = Error.ImageSizeMismatch;
                                return false;
                            } // end if
                        } // end if

                        // 对角度进行规范化(0~35999)
                        if ((angle = angle % 36000) < 0)
                        {
                            // C# % keeps the sign of the dividend, so -9000 % 36000 is -9000 and
                            // becomes 27000 here, while 72050 becomes 50.
                            angle += 36000;
                        } // end if

                        // 选择的左右翻转或者上下翻转
                        if (flipHorizontal || flipVertical)
                        {
                            // Flips are applied to clones, so the effect's sourceImage and
                            // sourceMask are not changed; the mask gets the same flip, so it stays
                            // aligned pixel for pixel with the layer.
                            flippedLayer = (Bitmap)(this.effect.sourceImage.Clone());  // 复制一份旋转图层
                            if (this.effect.sourceMask != null)
                            {
                                flippedMask = (Bitmap)(this.effect.sourceMask.Clone());   // 复制一份遮罩图像
                            } // end if

                            // 左右翻转
                            if (flipHorizontal && !flipVertical)
                            {
                                // RotateNoneFlipX mirrors the image left to right.
                                flippedLayer.RotateFlip(RotateFlipType.RotateNoneFlipX);
                                if (flippedMask != null)
                                {
                                    flippedMask.RotateFlip(RotateFlipType.RotateNoneFlipX);
                                }
                            } // end if

                            // 上下翻转
                            if (!flipHorizontal && flipVertical)
                            {
                                // Rotating by 180 degrees and then mirroring left to right amounts
                                // to a top-to-bottom flip.
                                flippedLayer.RotateFlip(RotateFlipType.Rotate180FlipX);
                                if (flippedMask != null)
                                {
                                    flippedMask.RotateFlip(RotateFlipType.Rotate180FlipX);
                                } // end if
                            } // end if

                            // 同时翻转
                            if (flipHorizontal && flipVertical)
                            {
                                // Flipping on both axes at once equals a 180-degree rotation.
                                flippedLayer.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                if (flippedMask != null)
                                {
                                    flippedMask.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                } // end if
                            } // end if

                            // 将翻转后的图像读入内存
                            this.pixelAccessor.UnlockBitmapData(layerBitmap, ref layerInfo);
                            // As with the layer just above, the original mask is unlocked before
                            // its clone is locked into the same BMPINFO, which is reused for the
                            // flipped image.
                            if (maskBitmap != null)
                            {
                                this.pixelAccessor.UnlockBitmapData(maskBitmap, ref maskInfo);
                                maskBitmap = flippedMask;
                            } // end if
                            // The clones are locked with the same arguments as the originals;
                            // because of the short-circuit, the mask lock is tried only when a
                            // mask exists and the layer lock succeeded.
                            if (!this.pixelAccessor.LockBitmapData(layerBitmap = flippedLayer, ref layerInfo, 0x7F)
                               || (this.effect.sourceMask != null) && !this.pixelAccessor.LockBitmapData(maskBitmap = flippedMask, ref maskInfo, BitmapPixelAccessor.Accept1Bpp))
                            {
                                return false;
                            } // end if

                        } // end if

                        // 广播开始
                        maskProgress = rotateProgress = this.progress;

                        // 对图像进行变形
                        {
                            // 旋转角度(弧度)
                            double radians = (double)angle / 100.0 * Math.PI / 180.0;
                            // angle is in hundredths of a degree, so 4500 gives 45 degrees, or
                            // pi/4 radians. sinNegative and cosNegative equal -sin and cos; they
                            // map layer points forward into output space, while sin and cos map
                            // output points back into the layer in the arbitrary-angle loop.
                            double sin = Math.Sin(radians);   // 顺时钟
                            double cos = Math.Cos(radians);
                            double sinNegative = Math.Sin(-radians);
                            double cosNegative = Math.Cos(-radians);

                            // 底图外围框
                            baseFrame.StartX = 0 - originX;
                            // baseFrame expresses the base image in rotation-centered coordinates:
                            // with originX 50 and cxPixMax 99, X runs from -50 to 49. cxPixMax and
                            // cyPixMax serve as inclusive last indices throughout this method.
                            baseFrame.StartY = 0 - originY;
                            baseFrame.EndX = (baseInfo.cxPixMax - originX);
                            baseFrame.EndY = (baseInfo.cyPixMax - originY);

                            // 找到旋转图层的四个顶点坐标
                            left = (0 != (layerInfo.PixelWidth % 2)) ? (0 - layerInfo.PixelWidth / 2) : (0 - (layerInfo.PixelWidth / 2 - 1));
                            // An odd width W spans -W/2..W/2 (5 gives -2..2); an even width shifts
                            // one step right to -(W/2-1)..W/2 (4 gives -1..2), putting the center
                            // pixel just left of the middle. Heights follow the same rule, and a
                            // layer index is always the coordinate minus left or top.
                            right = (0 != (layerInfo.PixelWidth % 2)) ? (layerInfo.PixelWidth / 2) : (layerInfo.PixelWidth / 2);
                            top = (0 != (layerInfo.PixelHeight % 2)) ? (0 - layerInfo.PixelHeight / 2) : (0 - (layerInfo.PixelHeight / 2 - 1));
                            bottom = (0 != (layerInfo.PixelHeight % 2)) ? (layerInfo.PixelHeight / 2) : (layerInfo.PixelHeight / 2);

                            // 进行 Z 坐标轴旋转得到四个顶点坐标(左上角，左下角，右下角，右上角)
                            corners[0].X = (float)((cosNegative * left) - (sinNegative * top));
                            // Each corner is rotated by X' = cos*X + sin*Y and Y' = -sin*X +
                            // cos*Y, written here with sinNegative; at 9000 the top-left corner
                            // (-1,-1) of a 3x3 layer lands at (-1,1).
                            corners[0].Y = (float)((sinNegative * left) + (cosNegative * top));

                            corners[1].X = (float)((cosNegative * left) - (sinNegative * bottom));
                            corners[1].Y = (float)((sinNegative * left) + (cosNegative * bottom));

                            corners[2].X = (float)((cosNegative * right) - (sinNegative * bottom));
                            corners[2].Y = (float)((sinNegative * right) + (cosNegative * bottom));

                            corners[3].X = (float)((cosNegative * right) - (sinNegative * top));
                            corners[3].Y = (float)((sinNegative * right) + (cosNegative * top));

                            // 记录旋转后的围成的区域
                            for (i = 0; i < 4; i++)
                            {
                                // Only the bounding box of the four rotated corners is kept, with
                                // the float corners compared against the double extremes.
                                minX = (minX > corners[i].X) ? corners[i].X : minX;   // 获得最小的X坐标
                                maxX = (maxX < corners[i].X) ? corners[i].X : maxX;   // ... 最大的..
                                minY = (minY > corners[i].Y) ? corners[i].Y : minY;
                                maxY = (maxY < corners[i].Y) ? corners[i].Y : maxY;
                            } // 这时得到了旋转后的影响区域

                            // 底图相对旋转中心的位置
                            baseOffsetX = 0 - originX;
                            // baseOffsetX and baseOffsetY equal baseFrame.StartX and StartY;
                            // subtracting them turns a centered coordinate into a base pixel
                            // index, so x = -50 with originX 50 reads base column 0.
                            baseOffsetY = 0 - originY;

                            // round
                            rotatedLeft = (int)(minX);
                            // These anchor the right-angle remapping and come from the full-layer
                            // corner box, taken before the mask pass below resets minX and minY.
                            rotatedTop = (int)(minY);
                            switch (angle)
                            {
                            case 0: case 9000: case 18000: case 27000:
                                break; // 旋转0,90,180和270度的情况下

                            default:
                                // (int) truncates toward zero, so adding one step away from zero
                                // moves each edge outward: -3.2 becomes -4, 2.5 becomes 3, and a
                                // whole 2.0 also becomes 3.
                                rotatedLeft = (0 > minX) ? (int)(minX - 1) : (int)(minX + 1);
                                rotatedTop = (0 > minY) ? (int)(minY - 1) : (int)(minY + 1);
                                break;
                            } // end switch

                            // 对遮罩处理
                            if (this.effect.sourceMask != null)
                            {
                                // 进度条比例
                                maskProgress.iEnd = maskProgress.Start + (byte)(Math.Abs(this.progress.Start - this.progress.iEnd) * 0.2);    // 0~20%计算遮罩

                                // 下一次广播开始位置
                                rotateProgress.Start = maskProgress.iEnd + 1;

                                // 计算实际围成的区域 
                                maxY = 0;
                                // By here the range is split, so with the default 0..100 the mask
                                // pass reports 0..20 and rotation starts at 21. Resetting the
                                // extremes to 0 means the box still contains the center even when
                                // no visible mask pixel lies there.
                                minY = 0;
                                maxX = 0;
                                minX = 0;
                                // maskHit records whether any mask pixel is visible; the pass
                                // rotates each visible pixel and feeds it into the fresh extremes,
                                // so the rotated area shrinks to the visible part of the layer.
                                maskHit = false;

                                // 循环
                                for (y = top; y <= bottom; y++)
                                {
                                    for (x = left; x <= right; x++)
                                    {
                                        if (maskBitmap != null)
                                        {   // 提取遮罩图像的透明信息
                                            // Mask indices are read at x - left, y - top, the same
                                            // index mapping the rest of the method uses for layer
                                            // pixels.
                                            this.pixelAccessor.ReadPixelIndex(x - left, y - top, ref maskInfo);
                                            maskValue = maskInfo.PaletteIndex;
                                        } // end if

                                        if (maskValue != 0)
                                        {   // 求得该点旋转后坐标 Z 坐标轴旋转
                                            // Pixel positions rather than pixel edges are rotated
                                            // here, so this box can be tighter than the full-layer
                                            // corner box; the outward rounding below widens it
                                            // again.
                                            rotatedX = cosNegative * x - sinNegative * y;
                                            rotatedY = sinNegative * x + cosNegative * y;

                                            // 取得边界框内的极值
                                            minX = (rotatedX < minX) ? rotatedX : minX;
                                            maxX = (rotatedX > maxX) ? rotatedX : maxX;
                                            minY = (rotatedY < minY) ? rotatedY : minY;
                                            maxY = (rotatedY > maxY) ? rotatedY : maxY;
                                            maskHit = true;
                                        } // end if
                                    } // end for

                                    // 广播进度条
                                    if (!this.effect.ReportProgress(y - top, (bottom - top), maskProgress.Start, maskProgress.iEnd))
                                    {   // 设置错误码
                                        // ReportProgress receives rows done, total rows and the
                                        // mask slice of the range; a false reply cancels the run,
                                        // and the finally block then releases everything.
                                        this.effect.errorStatus = Error.UserCancelled;
                                        return false;
                                    } // end if

                                } // end for

                                if (!maskHit)
                                {
                                    // When the mask hides every pixel the box is just the point
                                    // (0,0), and forcing keepImageSize makes the output the plain
                                    // base frame.
                                    keepImageSize = true; // 该区域没有被遮罩遮到
                                } // end if
                            } // end if

                            // 得到变形区域
                            switch (angle)
                            {
                            case 0: case 9000: case 18000: case 27000:
                                // A rotation by a multiple of 90 degrees maps whole pixel
                                // coordinates to whole ones, so the extremes are truncated with no
                                // widening.
                                rotatedArea.StartX = (int)minX;  // 影响区域靠近左上角的X坐标
                                rotatedArea.EndX = (int)maxX;    // 右下角
                                rotatedArea.StartY = (int)minY;
                                rotatedArea.EndY = (int)maxY;
                                break;

                            default:
                                // Other angles widen each edge one pixel away from zero, as with
                                // rotatedLeft: a maxX of 3.54 gives 4 and a minX of -3.54 gives
                                // -4.
                                rotatedArea.StartX = (minX < 0) ? (int)(minX - 1) : (int)(minX + 1);
                                rotatedArea.EndX = (maxX < 0) ? (int)(maxX - 1) : (int)(maxX + 1);
                                rotatedArea.StartY = (minY < 0) ? (int)(minY - 1) : (int)(minY + 1);
                                rotatedArea.EndY = (maxY < 0) ? (int)(maxY - 1) : (int)(maxY + 1);
                                break;
                            } // 得到影响区域(固定区域)

                            // 目标图像的图框
                            if (keepImageSize)
                            {
                                // With keepImageSize every branch pair resolves to the base frame
                                // edge, since rotatedArea.StartX - (rotatedArea.StartX -
                                // baseFrame.StartX) is just baseFrame.StartX; the output is
                                // exactly the base frame, and rotated pixels outside it are cut
                                // off.
                                if (baseFrame.StartX < rotatedArea.StartX)
                                {
                                    targetFrame.StartX = rotatedArea.StartX - (rotatedArea.StartX - baseFrame.StartX);
                                }
                                else
                                {
                                    targetFrame.StartX = baseFrame.StartX;
                                } // end if

                                if (rotatedArea.EndX < baseFrame.EndX)
                                {
                                    targetFrame.EndX = rotatedArea.EndX + (baseFrame.EndX - rotatedArea.EndX);
                                }
                                else
                                {
                                    targetFrame.EndX = baseFrame.EndX;
                                } // end if

                                if (baseFrame.StartY < rotatedArea.StartY)
                                {
                                    targetFrame.StartY = rotatedArea.StartY - (rotatedArea.StartY - baseFrame.StartY);
                                }
                                else
                                {
                                    targetFrame.StartY = baseFrame.StartY;
                                } // end if

                                if (rotatedArea.EndY < baseFrame.EndY)
                                {
                                    targetFrame.EndY = rotatedArea.EndY + (baseFrame.EndY - rotatedArea.EndY);
                                }
                                else
                                {
                                    targetFrame.EndY = baseFrame.EndY;
                                } // end if

                            }
                            else
                            {

                                // Otherwise each edge takes whichever of the base frame and the
                                // rotated area reaches further out, giving their union: base X
                                // -50..49 and rotated X -60..60 yield -60..60.
                                if (baseFrame.StartX < rotatedArea.StartX)
                                {
                                    targetFrame.StartX = rotatedArea.StartX - (rotatedArea.StartX - baseFrame.StartX);
                                }
                                else
                                {
                                    targetFrame.StartX = rotatedArea.StartX;
                                } // end if

                                if (rotatedArea.EndX < baseFrame.EndX)
                                {
                                    targetFrame.EndX = rotatedArea.EndX + (baseFrame.EndX - rotatedArea.EndX);
                                }
                                else
                                {
                                    targetFrame.EndX = rotatedArea.EndX;
                                } // end if

                                if (baseFrame.StartY < rotatedArea.StartY)
                                {
                                    targetFrame.StartY = rotatedArea.StartY - (rotatedArea.StartY - baseFrame.StartY);
                                }
                                else
                                {
                                    targetFrame.StartY = rotatedArea.StartY;
                                } // end if

                                if (rotatedArea.EndY < baseFrame.EndY)
                                {
                                    targetFrame.EndY = rotatedArea.EndY + (baseFrame.EndY - rotatedArea.EndY);
                                }
                                else
                                {
                                    targetFrame.EndY = rotatedArea.EndY;
                                } // end if

                            } // end if

                            // Frames are inclusive, so -60..60 gives a width of 121, and
                            // targetFrame.StartX becomes output column 0.
                            targetWidth = targetFrame.EndX - targetFrame.StartX + 1;
                            targetHeight = targetFrame.EndY - targetFrame.StartY + 1;

                            // 设置目标图像的属性
                            if ((baseInfo.iPixBit == 8) && (baseInfo.bGray) && (layerInfo.iPixBit == 8) && layerInfo.bGray)
                            {   // 针灰度位图的特殊情况
                                // Two 8-bit gray inputs keep an 8-bit gray result at any blend
                                // ratio, because the blend then mixes palette indices.
                                bitCount = 8; grayBlend = true; // 设置标志
                            }
                            else if (baseInfo.iPixBit <= 8 && layerInfo.iPixBit <= 8)
                            {   // 针对于IP8以下位图
                                // Indexed inputs keep the base depth only when they share a
                                // palette and the ratio is 0 or 255; any other indexed pair leaves
                                // bitCount at 24.
                                if (this.pixelAccessor.HasSamePalette(ref baseInfo, ref layerInfo) && (blendRatio == 0 || blendRatio == 255))
                                {
                                    bitCount = baseInfo.iPixBit;
                                }
                            }
                            else
                            {   // 针真彩色位图
                                // With at least one input above 8 bits, the deeper of the two
                                // wins: 8 and 24 give 24, and 24 and 32 give 32.
                                bitCount = Math.Max(baseInfo.iPixBit, layerInfo.iPixBit);
                            } // end if

                            // 按得到的属性构建目标图像
                            try
                            {
                                // Any exception from the Bitmap constructor is reported as
                                // OutOfMemory, and the method returns false.
                                this.effect.destinationImage = new Bitmap(targetWidth, targetHeight, this.pixelAccessor.PixelFormatForBitCount(bitCount));
                            }
                            catch
                            {
                                this.effect.errorStatus = Error.OutOfMemory;
                                return false;
                            } // end try

                            // 两张图像都为灰度图像
                            if (baseInfo.bGray && layerInfo.bGray && baseInfo.iPixBit == layerInfo.iPixBit)
                            {
                                // The result is marked gray whenever both inputs are gray at the
                                // same depth, and this is set before the result is locked.
                                resultInfo.bGray = true; // 最后做成灰度图
                            } // end if

                            // 获得属性
                            if (this.pixelAccessor.LockBitmapData(resultBitmap = (Bitmap)(this.effect.destinationImage), ref resultInfo, 0x7F))
                            {
                                // The base palette is copied only for two non-gray inputs that
                                // share a palette at 4 bits or at 8 bits; the entry count comes
                                // from the destination's own palette.
                                if (!baseInfo.bGray && !layerInfo.bGray && // 灰度位图的情况特殊处理过了
                                  this.pixelAccessor.HasSamePalette(ref baseInfo, ref layerInfo))
                                {   // 底图和旋转图层具有相同的调色板
                                    if (baseInfo.iPixBit == 4 && layerInfo.iPixBit == 4 || baseInfo.iPixBit == 8 && layerInfo.iPixBit == 8)
                                    {   // 目标位图将使用相同调色板

                                        for (i = 0; i < this.effect.destinationImage.Palette.Entries.Length; i++)
                                        {
                                            resultInfo.rgbPal[i].byRed = baseInfo.rgbPal[i].byRed;
                                            resultInfo.rgbPal[i].byGre = baseInfo.rgbPal[i].byGre;
                                            resultInfo.rgbPal[i].byBlu = baseInfo.rgbPal[i].byBlu;
                                        } // end for

                                    } // end if
                                } // end if

                                // The output takes the horizontal and vertical resolution of the
                                // base image.
                                resultBitmap.SetResolution(baseBitmap.HorizontalResolution, baseBitmap.VerticalResolution);

                                // 计算透明色及背景色的调色板索引
                                transparentIndex = this.pixelAccessor.FindNearestPaletteIndexRgb(ref layerInfo, transparentRed, transparentGreen, transparentBlue);
                                // transparentIndex is the layer palette entry nearest the key
                                // color, so indexed layers are keyed by index; backgroundIndex is
                                // the result palette entry nearest the background color, and it is
                                // stored in byRev next to the RGB.
                                backgroundIndex = this.pixelAccessor.FindNearestPaletteIndexRgb(ref resultInfo, backgroundRed, backgroundGreen, backgroundBlue);

                                // 背景色的RGB信息
                                backgroundColor.byRed = backgroundRed;
                                backgroundColor.byGre = backgroundGreen;
                                backgroundColor.byBlu = backgroundBlue;
                                backgroundColor.byRev = backgroundIndex;

                                // A result deeper than 8 bits means all keying and blending work
                                // in RGB; bPalRgb is set on both inputs before any of their pixels
                                // are read.
                                if (resultInfo.iPixBit > 8)
                                {   // 高彩色位图
                                    isTrueColor = true;       //设置标志
                                    baseInfo.bPalRgb = true;
                                    layerInfo.bPalRgb = true;
                                } // end if

                                // Multiples of 90 degrees are remapped pixel for pixel with no
                                // interpolation; every other angle goes through sampling and
                                // bilinear interpolation.
                                switch (angle)
                                {
                                case 0: case 9000: case 18000: case 27000:
                                    // 单纯90度角度变形
                                    for (y = targetFrame.StartY; y <= targetFrame.EndY; y++)
                                    {
                                        // Each output pixel is first classified as a layer pixel,
                                        // a transparent pixel or an outside pixel, then given a
                                        // base color, then blended and written.
                                        for (x = targetFrame.StartX; x <= targetFrame.EndX; x++)
                                        {
                                            transparent = false; // 透明还是混合
                                            inArea = false;	// 受变形区域影响

                                            // Outside the rotated area the layer contributes
                                            // nothing, and the pixel is treated as transparent.
                                            if (x >= rotatedArea.StartX && x <= rotatedArea.EndX && y >= rotatedArea.StartY && y <= rotatedArea.EndY)
                                            {	// 受变形区域影响
                                                switch (angle)
                                                {	// 求其对应点在旋转图层中的坐标  
                                                case 0:
                                                    // At 0 degrees this is a plain shift, because
                                                    // rotatedLeft and rotatedTop equal left and top.
                                                    layerX = x - rotatedLeft;
                                                    layerY = y - rotatedTop;
                                                    break;

                                                case 9000:
                                                    // At 9000, output rows come from layer columns
                                                    // counted from the right: for a 3x3 layer with
                                                    // cxPixMax 2 and rotatedLeft and rotatedTop -1,
                                                    // output (1,-1) reads layer (2,2).
                                                    layerX = layerInfo.cxPixMax - (y - rotatedTop);
                                                    layerY = x - rotatedLeft;
                                                    break;

                                                case 18000:
                                                    // At 18000 both axes are mirrored, counting from the
                                                    // last layer column and row.
                                                    layerX = layerInfo.cxPixMax - (x - rotatedLeft);
                                                    layerY = layerInfo.cyPixMax - (y - rotatedTop);
                                                    break;

                                                default:
                                                    // Only 27000 reaches this branch: output rows map to
                                                    // layer columns from the left, and output columns
                                                    // map to layer rows from the bottom.
                                                    layerX = (y - rotatedTop);
                                                    layerY = (layerInfo.cyPixMax - (x - rotatedLeft));
                                                    break;
                                                } // end select

                                                // 求得该点的透明信息
                                                if (maskBitmap != null)
                                                {   // 遮罩信息
                                                    // The mask is read at the same layer index as the
                                                    // color; without a mask, maskValue keeps its initial
                                                    // 1.
                                                    this.pixelAccessor.ReadPixelIndex(layerX, layerY, ref maskInfo);
                                                    maskValue = maskInfo.PaletteIndex;
                                                } // end if

                                                if (maskValue != 0)
                                                {   // 未被遮罩遮住
                                                    // Only mask-visible pixels read the layer, and the
                                                    // sample stays in layerInfo for the base and blend
                                                    // steps below.
                                                    this.pixelAccessor.ReadPixelIndex(layerX, layerY, ref layerInfo); // 旋转图层信息

                                                    centerRed = layerInfo.byRed;
                                                    centerGreen = layerInfo.GreenValue;
                                                    centerBlue = layerInfo.BlueValue;

                                                    // Keying compares RGB for a true-color result and
                                                    // the palette index otherwise, against
                                                    // transparentIndex from the layer palette.
                                                    if (transparentEnabled)
                                                    {   // 高彩色位图
                                                        if (isTrueColor)
                                                        {
                                                            if (centerRed == transparentRed && centerGreen == transparentGreen && centerBlue == transparentBlue)
                                                            {
                                                                transparent = true;
                                                            } // end if
                                                        }
                                                        else
                                                        { // 调色板位图
                                                            if (layerInfo.PaletteIndex == transparentIndex)
                                                            {
                                                                transparent = true;
                                                            } // end if
                                                        } // end if
                                                    } // end if

                                                    // inArea is set even when the pixel matches the key;
                                                    // transparent alone then keeps it out of the blend.
                                                    inArea = true;	// 使用变形区域
                                                }
                                                else
                                                {
                                                    // A pixel hidden by the mask is handled like a keyed
                                                    // one.
                                                    transparent = true;	// 透明
                                                } // end if

                                            }
                                            else
                                            {
                                                transparent = true;		// 不属于变形区域
                                            } // end if

                                            // 完成对应处理
                                            if (x >= baseFrame.StartX && x <= baseFrame.EndX && y >= baseFrame.StartY && y <= baseFrame.EndY)
                                            {
                                                this.pixelAccessor.ReadPixelIndex(x - baseOffsetX, y - baseOffsetY, ref baseInfo); // 拷贝底图的状态
                                            }
                                            else if (inArea && !transparent)
                                            {
                                                baseInfo.byRed = layerInfo.byRed;
                                                baseInfo.GreenValue = layerInfo.GreenValue;
                                                baseInfo.BlueValue = layerInfo.BlueValue;
                                                if (!isTrueColor)
                                                {	// 调色板色彩
                                                    baseInfo.PaletteIndex = layerInfo.PaletteIndex;
                                                } // end if

                                            }
                                            else
                                            {

                                                baseInfo.byRed = backgroundRed;
                                                baseInfo.GreenValue = backgroundGreen;
                                                baseInfo.BlueValue = backgroundBlue;
                                                if (!isTrueColor)
                                                {
                                                    baseInfo.PaletteIndex = backgroundIndex;
                                                } // end if

                                            } // end if

                                            // 根据旋转图层与底图的混合比例进行处理
                                            if (blendRatio == 0 || transparent)
                                            {
                                                resultInfo.byRed = baseInfo.byRed;
                                                resultInfo.GreenValue = baseInfo.GreenValue;
                                                resultInfo.BlueValue = baseInfo.BlueValue;
                                                if (!isTrueColor)
                                                {
                                                    resultInfo.PaletteIndex = baseInfo.PaletteIndex;
                                                } // end if

                                            }
                                            else if (blendRatio == 255)
                                            {
                                                resultInfo.byRed = layerInfo.byRed;
                                                resultInfo.GreenValue = layerInfo.GreenValue;
                                                resultInfo.BlueValue = layerInfo.BlueValue;
                                                if (!isTrueColor)
                                                {
                                                    resultInfo.PaletteIndex = layerInfo.PaletteIndex;
                                                } // end if

                                            }
                                            else if (grayBlend)
                                            {
                                                // A gray result mixes palette indices as gray levels
                                                // and copies the level into all three channels:
                                                // ratio 64, layer 200 and base 40 give (12800 +
                                                // 7640) / 255 = 80.
                                                if (baseInfo.PaletteIndex != layerInfo.PaletteIndex)
                                                {	// 调色板索引号不一致
                                                    resultInfo.PaletteIndex = grayValue = (byte)(((blendRatio * layerInfo.PaletteIndex) + ((255 - blendRatio) * baseInfo.PaletteIndex)) / 255);
                                                    resultInfo.BlueValue = grayValue = grayValue;
                                                    resultInfo.GreenValue = grayValue = grayValue;
                                                    resultInfo.byRed = grayValue;
                                                }
                                                else
                                                {
                                                    resultInfo.PaletteIndex = grayValue = baseInfo.PaletteIndex;
                                                    resultInfo.BlueValue = grayValue = grayValue;
                                                    resultInfo.GreenValue = grayValue = grayValue;
                                                    resultInfo.byRed = grayValue;
                                                } // end if

                                            }
                                            else
                                            {
                                                // Each channel is mixed as (ratio * layer + (255 -
                                                // ratio) * base) / 255 with integer division: ratio
                                                // 128, layer 200 and base 100 give 38300 / 255 =
                                                // 150. Equal channels are copied, which the formula
                                                // gives exactly as well. By the depth selection
                                                // above, an in-between ratio with non-gray inputs
                                                // leaves bitCount above 8, so no index is set here.
                                                if (baseInfo.byRed != layerInfo.byRed)
                                                {
                                                    resultInfo.byRed = (byte)(((blendRatio * layerInfo.byRed) + ((255 - blendRatio) * baseInfo.byRed)) / 255);
                                                }
                                                else
                                                {
                                                    resultInfo.byRed = baseInfo.byRed;
                                                } // end if

                                                if (baseInfo.GreenValue != layerInfo.GreenValue)
                                                {
                                                    resultInfo.GreenValue = (byte)(((blendRatio * layerInfo.GreenValue) + ((255 - blendRatio) * baseInfo.GreenValue)) / 255);
                                                }
                                                else
                                                {
                                                    resultInfo.GreenValue = baseInfo.GreenValue;
                                                } // end if

                                                if (baseInfo.BlueValue != layerInfo.BlueValue)
                                                {
                                                    resultInfo.BlueValue = (byte)(((blendRatio * layerInfo.BlueValue) + ((255 - blendRatio) * baseInfo.BlueValue)) / 255);
                                                }
                                                else
                                                {
                                                    resultInfo.BlueValue = baseInfo.BlueValue;
                                                } // end if

                                            } // end if

                                            // 变更目标图像像素
                                            this.pixelAccessor.WritePixel(x - targetFrame.StartX, y - targetFrame.StartY, ref resultInfo);
                                        } // end for

                                        // 广播进度信息
                                        if (!this.effect.ReportProgress(y - targetFrame.StartY, targetFrame.EndY - targetFrame.StartY, rotateProgress.Start, rotateProgress.iEnd))
                                        {   // 设置错误码
                                            // Progress is reported once per output row against the
                                            // rotation slice; cancelling leaves a partial image,
                                            // which the finally block disposes.
                                            this.effect.errorStatus = Error.UserCancelled;
                                            return false;
                                        } // end if

                                    } // end for
                                    break;

                                default:  // 任意角度的情况下
                                    // For any other angle each output pixel is mapped back into
                                    // the layer and bilinearly interpolated from four layer
                                    // samples, and hidden or keyed samples are replaced by the
                                    // base color beneath them.
                                    for (y = targetFrame.StartY; y <= targetFrame.EndY; y++)
                                    {
                                        for (x = targetFrame.StartX; x <= targetFrame.EndX; x++)
                                        {
                                            transparent = false; // 是否透明(否则混合使用)
                                            inArea = false;	// 受变形区域影响

                                            if (x >= rotatedArea.StartX && x <= rotatedArea.EndX && y >= rotatedArea.StartY && y <= rotatedArea.EndY)
                                            {	// 受变形区域影响

                                                // 求其在旋转图层中的对应点的实数坐标
                                                exactX = cos * x - sin * y;
                                                // The inverse rotation gives the exact layer
                                                // position of a centered output point: at 4500,
                                                // output (2,0) comes from about (1.41, 1.41).
                                                exactY = sin * x + cos * y;

                                                // 取得对应点坐标的整数部分
                                                sourceX = (int)(exactX);
                                                // (int) truncates toward zero, so 1.41 gives 1 and
                                                // -1.41 gives -1; the fraction is then the distance
                                                // from that sample toward the exact point, 0.41 in
                                                // both cases.
                                                sourceY = (int)(exactY);

                                                // 旋转图层中的坐标
                                                layerX = sourceX - left;
                                                layerY = sourceY - top;

                                                // 底图中的坐标
                                                baseX = x - baseOffsetX;
                                                baseY = y - baseOffsetY;

                                                // 小数部分
                                                fractionX = Math.Abs(exactX - sourceX);
                                                fractionY = Math.Abs(exactY - sourceY);

                                                // The truncated sample must lie on the layer,
                                                // between 0 and the inclusive last index; otherwise
                                                // the pixel is transparent.
                                                if (layerX >= 0 && layerX <= layerInfo.cxPixMax && layerY >= 0 && layerY <= layerInfo.cyPixMax)
                                                {   // 对应点在旋转图层的范围内
                                                    // All four samples start out transparent and only
                                                    // turn opaque once a visible, unkeyed layer color is
                                                    // read for them.
                                                    diagonalTransparent = yNeighborTransparent = xNeighborTransparent = centerTransparent = true; // 设置标志

                                                    // 根据当前位置的不同，相邻点的相对位置也不一样
                                                    if (exactX > 0 && exactY <= 0)
                                                    {
                                                        // Truncation moves toward zero, so the next sample
                                                        // toward the exact point is one step further from
                                                        // zero on each axis: +1 for a positive coordinate,
                                                        // -1 for zero or a negative one, so exactX -2.3
                                                        // gives sample -2 and neighbor -3. The base neighbor
                                                        // offsets follow the same signs.
                                                        xNeighborX = layerX + 1;
                                                        xNeighborY = layerY;
                                                        yNeighborX = layerX;
                                                        yNeighborY = layerY - 1;
                                                        diagonalX = layerX + 1;
                                                        diagonalY = layerY - 1;
                                                        baseXNeighborX = baseX + 1;
                                                        baseXNeighborY = baseY;
                                                        baseYNeighborX = baseX;
                                                        baseYNeighborY = baseY - 1;
                                                        baseDiagonalX = baseX + 1;
                                                        baseDiagonalY = baseY - 1;
                                                    }
                                                    else if (exactX <= 0 && exactY <= 0)
                                                    {
                                                        xNeighborX = layerX - 1;
                                                        xNeighborY = layerY;
                                                        yNeighborX = layerX;
                                                        yNeighborY = layerY - 1;
                                                        diagonalX = layerX - 1;
                                                        diagonalY = layerY - 1;
                                                        baseXNeighborX = baseX - 1;
                                                        baseXNeighborY = baseY;
                                                        baseYNeighborX = baseX;
                                                        baseYNeighborY = baseY - 1;
                                                        baseDiagonalX = baseX - 1;
                                                        baseDiagonalY = baseY - 1;
                                                    }
                                                    else if (exactX <= 0 && exactY > 0)
                                                    {
                                                        xNeighborX = layerX - 1;
                                                        xNeighborY = layerY;
                                                        yNeighborX = layerX;
                                                        yNeighborY = layerY + 1;
                                                        diagonalX = layerX - 1;
                                                        diagonalY = layerY + 1;
                                                        baseXNeighborX = baseX - 1;
                                                        baseXNeighborY = baseY;
                                                        baseYNeighborX = baseX;
                                                        baseYNeighborY = baseY + 1;
                                                        baseDiagonalX = baseX - 1;
                                                        baseDiagonalY = baseY + 1;
                                                    }
                                                    else if (exactX > 0 && exactY > 0)
                                                    {
                                                        xNeighborX = layerX + 1;
                                                        xNeighborY = layerY;
                                                        yNeighborX = layerX;
                                                        yNeighborY = layerY + 1;
                                                        diagonalX = layerX + 1;
                                                        diagonalY = layerY + 1;
                                                        baseXNeighborX = baseX + 1;
                                                        baseXNeighborY = baseY;
                                                        baseYNeighborX = baseX;
                                                        baseYNeighborY = baseY + 1;
                                                        baseDiagonalX = baseX + 1;
                                                        baseDiagonalY = baseY + 1;
                                                    } // end else

                                                    // 插值用的点预设为背景色
                                                    layerPalette = backgroundIndex;
                                                    // Every sample starts with the background color and
                                                    // the background index, so a hidden sample outside
                                                    // the base blends toward the background.
                                                    diagonalRed = yNeighborRed = xNeighborRed = centerRed = backgroundRed;
                                                    diagonalGreen = yNeighborGreen = xNeighborGreen = centerGreen = backgroundGreen;
                                                    diagonalBlue = yNeighborBlue = xNeighborBlue = centerBlue = backgroundBlue;
                                                    sampleBlue = sampleGreen = sampleRed = 0;

                                                    // 求得该点的透明信息
                                                    if (maskBitmap != null)
                                                    {   // 遮罩信息
                                                        // The center's mask visibility is read at its layer
                                                        // index, as in the right-angle path.
                                                        this.pixelAccessor.ReadPixelIndex(layerX, layerY, ref maskInfo);
                                                        maskValue = maskInfo.PaletteIndex;
                                                    } // end if

                                                    if (maskValue != 0)
                                                    {   // 未被遮罩遮住
                                                        // ReadPixelColor leaves the sample's RGB and, for
                                                        // indexed layers, its palette index in layerInfo.
                                                        this.pixelAccessor.ReadPixelColor(layerX, layerY, ref backgroundColor, ref layerInfo);

                                                        sampleRed = layerInfo.byRed;
                                                        sampleGreen = layerInfo.GreenValue;
                                                        sampleBlue = layerInfo.BlueValue;
                                                        if (!isTrueColor)
                                                        {
                                                            layerPalette = layerInfo.PaletteIndex;
                                                        } // end if

                                                        centerTransparent = false;
                                                        // The center is keyed by RGB for a true-color result
                                                        // and by palette index otherwise; a keyed center
                                                        // marks the pixel transparent for now.
                                                        if (transparentEnabled)
                                                        {	// 透明色处理
                                                            if (isTrueColor)
                                                            {
                                                                if (sampleRed == transparentRed && sampleGreen == transparentGreen && sampleBlue == transparentBlue)
                                                                {
                                                                    transparent = centerTransparent = true;
                                                                } // end if
                                                            }
                                                            else if (layerPalette == transparentIndex)
                                                            {
                                                                transparent = centerTransparent = true;
                                                            } // end if
                                                        } // end if

                                                        if (!centerTransparent)
                                                        {	// 颜色值记录，准备插值
                                                            centerRed = sampleRed;
                                                            centerGreen = sampleGreen;
                                                            centerBlue = sampleBlue;
                                                        } // end if

                                                        // inArea records that the center is mask-visible,
                                                        // whether or not it matched the key.
                                                        inArea = true;	// 使用变形区域
                                                    } // end if

                                                    if (centerTransparent)
                                                    {	// 透明时使用底图的颜色
                                                        // A hidden or keyed center borrows the base pixel
                                                        // under the output pixel, and its index, so
                                                        // interpolation fades toward the base; outside the
                                                        // base it keeps the background. Either way
                                                        // transparent is set, until the four-sample check
                                                        // below decides.
                                                        if (x >= baseFrame.StartX && x <= baseFrame.EndX && y >= baseFrame.StartY && y <= baseFrame.EndY)
                                                        {
                                                            this.pixelAccessor.ReadPixelColor(baseX, baseY, ref backgroundColor, ref baseInfo);
                                                            centerRed = baseInfo.byRed;
                                                            centerGreen = baseInfo.GreenValue;
                                                            centerBlue = baseInfo.BlueValue;
                                                            if (!isTrueColor)
                                                            {
                                                                layerPalette = baseInfo.PaletteIndex;
                                                            } // end if

                                                            transparent = true;	// 透明

                                                        }
                                                        else
                                                        {
                                                            transparent = true;
                                                        }
                                                    }

                                                    // 取得x相邻点的颜色
                                                    if (maskBitmap != null)
                                                    {
                                                        // Each neighbor repeats the center's steps with its
                                                        // own mask read; its flag stays true when the mask
                                                        // hides it.
                                                        this.pixelAccessor.ReadPixelIndex(xNeighborX, xNeighborY, ref maskInfo);
                                                        maskValue = maskInfo.PaletteIndex;
                                                    } // end if

                                                    if (maskValue != 0)
                                                    {
                                                        this.pixelAccessor.ReadPixelColor(xNeighborX, xNeighborY, ref backgroundColor, ref layerInfo);
                                                        sampleRed = layerInfo.byRed;
                                                        sampleGreen = layerInfo.GreenValue;
                                                        sampleBlue = layerInfo.BlueValue;
                                                        xNeighborTransparent = false;
                                                        // Neighbors are keyed by comparing RGB alone,
                                                        // whatever the result depth.
                                                        if (transparentEnabled && sampleRed == transparentRed && sampleGreen == transparentGreen && sampleBlue == transparentBlue)
                                                        {
                                                            xNeighborTransparent = true;
                                                        } // end if

                                                        if (!xNeighborTransparent)
                                                        {
                                                            xNeighborRed = sampleRed;
                                                            xNeighborGreen = sampleGreen;
                                                            xNeighborBlue = sampleBlue;
                                                        } // end if
                                                    } // end if

                                                    // A transparent x neighbor takes the base color at
                                                    // the matching base neighbor, but only when the
                                                    // output pixel itself lies inside the base frame;
                                                    // otherwise it keeps the background default.
                                                    if (xNeighborTransparent && x >= baseFrame.StartX && x <= baseFrame.EndX && y >= baseFrame.StartY && y <= baseFrame.EndY)
                                                    {	// 透明时使用底图的颜色
                                                        this.pixelAccessor.ReadPixelColor(baseXNeighborX, baseXNeighborY, ref backgroundColor, ref baseInfo);
                                                        xNeighborRed = baseInfo.byRed;
                                                        xNeighborGreen = baseInfo.GreenValue;
                                                        xNeighborBlue = baseInfo.BlueValue;
                                                    } // end if

                                                    // 取得y相邻点的颜色
                                                    if (maskBitmap != null)
                                                    {
                                                        this.pixelAccessor.ReadPixelIndex(yNeighborX, yNeighborY, ref maskInfo);
                                                        maskValue = maskInfo.PaletteIndex;
                                                    } // end if

                                                    if (maskValue != 0)
                                                    {
                                                        this.pixelAccessor.ReadPixelColor(yNeighborX, yNeighborY, ref backgroundColor, ref layerInfo);
                                                        sampleRed = layerInfo.byRed;
                                                        sampleGreen = layerInfo.GreenValue;
                                                        sampleBlue = layerInfo.BlueValue;
                                                        yNeighborTransparent = false;
                                                        if (transparentEnabled && sampleRed == transparentRed && sampleGreen == transparentGreen && sampleBlue == transparentBlue)
                                                        {
                                                            yNeighborTransparent = true;
                                                        } // end if

                                                        if (!yNeighborTransparent)
                                                        {
                                                            yNeighborRed = sampleRed;
                                                            yNeighborGreen = sampleGreen;
                                                            yNeighborBlue = sampleBlue;
                                                        } // end if
                                                    } // end if

                                                    // Same base substitution as for the x neighbor,
                                                    // offset along y instead.
                                                    if (yNeighborTransparent && x >= baseFrame.StartX && x <= baseFrame.EndX && y >= baseFrame.StartY && y <= baseFrame.EndY)
                                                    {	// 透明时使用底图的颜色
                                                        this.pixelAccessor.ReadPixelColor(baseYNeighborX, baseYNeighborY, ref backgroundColor, ref baseInfo);
                                                        yNeighborRed = baseInfo.byRed;
                                                        yNeighborGreen = baseInfo.GreenValue;
                                                        yNeighborBlue = baseInfo.BlueValue;
                                                    } // end if

                                                    // 取得对角相邻点的颜色
                                                    if (maskBitmap != null)
                                                    {
                                                        this.pixelAccessor.ReadPixelIndex(diagonalX, diagonalY, ref maskInfo);
                                                        maskValue = maskInfo.PaletteIndex;
                                                    } // end if

                                                    if (maskValue != 0)
                                                    {
                                                        this.pixelAccessor.ReadPixelColor(diagonalX, diagonalY, ref backgroundColor, ref layerInfo);
                                                        sampleRed = layerInfo.byRed;
                                                        sampleGreen = layerInfo.GreenValue;
                                                        sampleBlue = layerInfo.BlueValue;
                                                        diagonalTransparent = false;
                                                        if (transparentEnabled && sampleRed == transparentRed && sampleGreen == transparentGreen && sampleBlue == transparentBlue)
                                                        {
                                                            diagonalTransparent = true;
                                                        } // end if

                                                        if (!diagonalTransparent)
                                                        {
                                                            diagonalRed = sampleRed;
                                                            diagonalGreen = sampleGreen;
                                                            diagonalBlue = sampleBlue;
                                                        } // end if
                                                    } // end if

                                                    // Same base substitution once more, at the diagonal
                                                    // base neighbor.
                                                    if (diagonalTransparent && x >= baseFrame.StartX && x <= baseFrame.EndX && y >= baseFrame.StartY && y <= baseFrame.EndY)
                                                    {	// 透明时使用底图的颜色
                                                        this.pixelAccessor.ReadPixelColor(baseDiagonalX, baseDiagonalY, ref backgroundColor, ref baseInfo);
                                                        diagonalRed = baseInfo.byRed;
                                                        diagonalGreen = baseInfo.GreenValue;
                                                        diagonalBlue = baseInfo.BlueValue;
                                                    } // end if

                                                    // 当周边的4个点都透明时，原始点也透明
                                                    if (centerTransparent && xNeighborTransparent && yNeighborTransparent && diagonalTransparent)
                                                    {
                                                        // The pixel is transparent only if all four samples
                                                        // are; one opaque neighbor makes it blend, which is
                                                        // how the layer's edge is interpolated against the
                                                        // base rather than cut off.
                                                        transparent = true;
                                                    }
                                                    else
                                                    {
                                                        transparent = false;
                                                    } // end if

                                                    // 双线性插值
                                                    layerRed = (byte)((1.0 - fractionY) * ((1.0 - fractionX) * centerRed + fractionX * xNeighborRed) + fractionY * ((1.0 - fractionX) * yNeighborRed + fractionX * diagonalRed) + 0.5);
                                                    layerGreen = (byte)((1.0 - fractionY) * ((1.0 - fractionX) * centerGreen + fractionX * xNeighborGreen) + fractionY * ((1.0 - fractionX) * yNeighborGreen + fractionX * diagonalGreen) + 0.5);
                                                    layerBlue = (byte)((1.0 - fractionY) * ((1.0 - fractionX) * centerBlue + fractionX * xNeighborBlue) + fractionY * ((1.0 - fractionX) * yNeighborBlue + fractionX * diagonalBlue) + 0.5);

                                                }
                                                else
                                                {
                                                    // A sample outside the layer leaves the pixel
                                                    // transparent, and the layer colors go unused.
                                                    transparent = true;	// 不在旋转图层的范围内
                                                }

                                            }
                                            else
                                            {
                                                transparent = true;		// 不属于变形区域
                                            } // end if

                                            // 求底图或背景色
                                            if (x >= baseFrame.StartX && x <= baseFrame.EndX && y >= baseFrame.StartY && y <= baseFrame.EndY)
                                            {

                                                // The base color comes from the base pixel inside
                                                // its frame, else from the interpolated layer color
                                                // when the pixel is opaque, else from the
                                                // background; the palette index is tracked only for
                                                // indexed results.
                                                this.pixelAccessor.ReadPixelIndex(x - baseOffsetX, y - baseOffsetY, ref baseInfo); // 拷贝底图
                                                baseRed = baseInfo.byRed;
                                                baseGreen = baseInfo.GreenValue;
                                                baseBlue = baseInfo.BlueValue;

                                                if (!isTrueColor)
                                                {
                                                    basePalette = baseInfo.PaletteIndex;  // 调色板索引
                                                } // end if

                                            }
                                            else if (inArea && !transparent)
                                            {
                                                baseRed = layerRed;
                                                baseGreen = layerGreen;
                                                baseBlue = layerBlue;
                                                if (!isTrueColor)
                                                {
                                                    basePalette = layerPalette;
                                                } // end if

                                            }
                                            else
                                            {
                                                baseRed = backgroundRed;
                                                baseGreen = backgroundGreen;
                                                baseBlue = backgroundBlue;
                                                if (!isTrueColor)
                                                {
                                                    basePalette = backgroundIndex;
                                                } // end if

                                            } // end if

                                            // 根据旋转图层与底图的混合比例进行处理
                                            if (blendRatio == 0 || transparent)
                                            {
                                                // Ratio 0 or a transparent pixel writes the base
                                                // color chosen above.
                                                resultInfo.byRed = baseRed;
                                                resultInfo.GreenValue = baseGreen;
                                                resultInfo.BlueValue = baseBlue;
                                                if (!isTrueColor)
                                                {
                                                    resultInfo.PaletteIndex = basePalette;
                                                } // end if

                                            }
                                            else if (blendRatio == 255)
                                            {
                                                resultInfo.byRed = layerRed;
                                                resultInfo.GreenValue = layerGreen;
                                                resultInfo.BlueValue = layerBlue;

                                                if (!isTrueColor)
                                                {
                                                    // For an indexed result the index is that of the
                                                    // center sample, or of whatever replaced it; it is
                                                    // never interpolated, even though the RGB values
                                                    // are.
                                                    resultInfo.PaletteIndex = layerPalette;
                                                } // end if

                                            }
                                            else if (grayBlend)
                                            {
                                                if (basePalette != layerPalette)
                                                {	// 调色板索引号不一致
                                                    // Gray levels are mixed by palette index with the
                                                    // same formula as in the right-angle path.
                                                    resultInfo.PaletteIndex = grayValue = (byte)(((blendRatio * layerPalette) + ((255 - blendRatio) * basePalette)) / 255);
                                                    resultInfo.BlueValue = grayValue = grayValue;
                                                    resultInfo.GreenValue = grayValue = grayValue;
                                                    resultInfo.byRed = grayValue;
                                                }
                                                else
                                                {
                                                    resultInfo.PaletteIndex = grayValue = basePalette;
                                                    resultInfo.BlueValue = grayValue = grayValue;
                                                    resultInfo.GreenValue = grayValue = grayValue;
                                                    resultInfo.byRed = grayValue;
                                                } // end if

                                            }
                                            else
                                            {

                                                if (baseRed != layerRed)
                                                {
                                                    // Channels are mixed with the same integer formula
                                                    // as in the right-angle path.
                                                    resultInfo.byRed = (byte)(((blendRatio * layerRed) + ((255 - blendRatio) * baseRed)) / 255);
                                                }
                                                else
                                                {
                                                    resultInfo.byRed = baseRed;
                                                } // end if

                                                if (baseGreen != layerGreen)
                                                {
                                                    resultInfo.GreenValue = (byte)(((blendRatio * layerGreen) + ((255 - blendRatio) * baseGreen)) / 255);
                                                }
                                                else
                                                {
                                                    resultInfo.GreenValue = baseGreen;
                                                } // end if

                                                if (baseBlue != layerBlue)
                                                {
                                                    resultInfo.BlueValue = (byte)(((blendRatio * layerBlue) + ((255 - blendRatio) * baseBlue)) / 255);
                                                }
                                                else
                                                {
                                                    resultInfo.BlueValue = baseBlue;
                                                } // end if

                                            } // end if

                                            // 变更 Target 图像像素
                                            this.pixelAccessor.WritePixel(x - targetFrame.StartX, y - targetFrame.StartY, ref resultInfo);

                                        }

                                        // 广播进度信息
                                        if (!this.effect.ReportProgress(y - targetFrame.StartY, targetFrame.EndY - targetFrame.StartY, rotateProgress.Start, rotateProgress.iEnd))
                                        {	// 设置错误码 
                                            // A false reply from the progress report cancels the
                                            // run here as well.
                                            this.effect.errorStatus = Error.UserCancelled;
                                            return false;
                                        }

                                    } // end for
                                    break;

                                } // end switch
                                // 运行成功
                                succeeded = true;

                            } // end if
                        }
                    } // end if
                } // end if
            }
            finally
            {
                // 清理环境
                this.pixelAccessor.UnlockBitmapData(resultBitmap, ref resultInfo);
                // Unlocking runs on every path, including early returns and exceptions;
                // layerBitmap is the flipped clone when a flip was made, since it replaced the
                // original after the original was unlocked.
                this.pixelAccessor.UnlockBitmapData(layerBitmap, ref layerInfo);
                this.pixelAccessor.UnlockBitmapData(baseBitmap, ref baseInfo);

                if (maskBitmap != null)
                {
                    this.pixelAccessor.UnlockBitmapData(maskBitmap, ref maskInfo);
                    // Only the flipped clone of the mask is disposed; the effect's own sourceMask
                    // is unlocked and left alive.
                    if (maskBitmap == flippedMask)
                    {
                        maskBitmap.Dispose();
                    } // end if
                } // end if

                // 删除不再使用的图像
                if (!succeeded && this.effect.destinationImage != null)
                {
                    // On any failure the destination image is disposed and cleared, and when the
                    // failure comes before a new one is created, this also applies to an image
                    // left in effect.destinationImage from before the call.
                    this.effect.destinationImage.Dispose();
                    this.effect.destinationImage = null;

                } // end if
            }

            // True only when every output row was written and its progress report went through.
            return (succeeded);

        }


    }
}
