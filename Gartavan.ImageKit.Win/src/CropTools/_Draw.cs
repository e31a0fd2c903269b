/*
 * Lays out and paints one image inside the host ImageKit control, covering zoom, scroll offset,
 * scroll bar visibility, downscaled caches, overlay images, edit and marker overlays, background
 * hatch and border. CalculateLayout derives the zoom ratios and ViewArea and decides the scroll
 * bars. UpdateImageLayout turns that into the DrawX/DrawY/DrawWidth/DrawHeight target used by the
 * Scale and Stretch modes. CreateDisplayBitmap reads that target, so it must run after
 * UpdateImageLayout; CreateReducedImage prepares a second, fractional-size copy. PaintImage sends
 * Scale and Stretch to DrawImageFlipping and ActualSize and the fit modes to DrawActSizeMove,
 * which takes its source offsets from CalculateScrollX/Y. Almost all shared state lives on the
 * owner and is both read and written on every paint.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices.ComTypes;
using Gartavan.ImageKit;
using Gartavan.ImageKit.Win;

namespace CropTools
{
    /// <summary>
    /// Keeps the geometry of the latest layout and the two cached downscaled bitmaps. Nearly
    /// everything else is read from the owner and written back to it, such as zoom ratios,
    /// Panel_rect, DrawImgWidth/Height and the saved scroll offsets, so call order across these
    /// methods matters.
    /// </summary>
    internal class ImageCanvas : IDisposable
    {
        private bool disposed = false;
        private Gartavan.ImageKit.Win.ImageKit owner;
        /// <summary>
        /// Turns control coordinates into image coordinates through ToImageX/ToImageY when
        /// PaintImage updates the edit cursor; it is disposed along with the canvas.
        /// </summary>
        private CoordinateMapper mapper;
        /// <summary>
        /// Draws the frame first around Panel_rect and then around ViewArea during PaintImage; it
        /// is built with the same owner and disposed with the canvas.
        /// </summary>
        private FramePainter framePainter;
        /// <summary>
        /// Control-pixel area the image may occupy once border, ruler margin and scroll bars are
        /// removed; CalculateLayout sets it, and PaintImage replaces it with the whole client
        /// rectangle when isRectIsZero is false.
        /// </summary>
        internal Rectangle ViewArea;
        /// <summary>
        /// Source rectangle recorded by DrawActSizeMove (srcX, srcY, srcWidth, srcHeight); the
        /// scroll code uses its Left/Top as the current origin for wheel and edge steps, and
        /// ClampDisplayRect resets or clamps it.
        /// </summary>
        internal Rectangle ImageRect;
        /// <summary>
        /// Copy of owner.ClientRectangle taken by RefreshView and CalculateLayout; GetViewArea
        /// insets it, and the border is drawn around it.
        /// </summary>
        private Rectangle ClientFrame;
        /// <summary>
        /// Border inset in pixels: 0 without ImagesBorder, 1 for the Flat style and 2 for any other
        /// style, as set by SetBorderWidth.
        /// </summary>
        internal int BorderWidth;
        /// <summary>
        /// Last LookPoint coordinate seen while the pointer sits outside the image during a drag,
        /// so an edge auto-scroll step happens only when the pointer moves further out; it is reset
        /// to owner.Width/Height once the pointer is back inside.
        /// </summary>
        private int lastDragX;
        private int lastDragY;
        /// <summary>
        /// Copy of the source at ImagePortionRatio scale (0.5 or 0.3), built by CreateReducedImage
        /// and used for quick drawing when zoomed out.
        /// </summary>
        internal Image ReducedImage;
        /// <summary>
        /// Copy of the source already at DrawWidth × DrawHeight, built by CreateDisplayBitmap so
        /// that drawing skips a large downscale.
        /// </summary>
        internal Bitmap ScaledBitmap;
        /// <summary>
        /// Destination rectangle for the Scale and Stretch modes, filled by UpdateImageLayout and
        /// read by DrawImageFlipping and CreateDisplayBitmap.
        /// </summary>
        internal int DrawX;
        internal int DrawY;
        internal int DrawWidth;
        internal int DrawHeight;
        /// <summary>
        /// Pixels reserved at the left and top for a ruler when RulerVisibleType is not
        /// RULER_TYPE_NONE.
        /// </summary>
        private const short Xframe = 20;
        /// <summary>
        /// Scale of ReducedImage relative to the source. The high-quality path in DrawActSizeMove
        /// uses ReducedImage only when the zoom is at or below this value. It stays 1 until
        /// CreateReducedImage passes its size test.
        /// </summary>
        private double ImagePortionRatio = 1;

        /// <summary>
        /// Stores the owner and creates the mapper and frame painter over it; the rectangles start
        /// empty and get real values only once CalculateLayout or PaintImage runs.
        /// </summary>
        internal ImageCanvas(Gartavan.ImageKit.Win.ImageKit obj)
        {
            this.owner = obj;
            mapper = new CoordinateMapper(this.owner);
            framePainter = new FramePainter(this.owner);
            BorderWidth = 0;
            ClientFrame = new Rectangle(0, 0, 0, 0);
            ViewArea = new Rectangle(0, 0, 0, 0);
            ImageRect = new Rectangle(0, 0, 0, 0);
            lastDragX = 0;
            lastDragY = 0;
        }

        /// <summary>
        /// Releases the same bitmaps and helpers when Dispose was never called; Dispose suppresses
        /// this finalizer once it has run.
        /// </summary>
        ~ImageCanvas()
        {
            Dispose_Sub();
        }

        /// <summary>
        /// The disposed flag makes every call after the first do nothing; the disposing argument is
        /// not consulted, so both paths release the same objects.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;
            Dispose_Sub();
            disposed = true;
        }

        /// <summary>
        /// Disposes ReducedImage, ScaledBitmap, the mapper and the frame painter when they are
        /// present, checking each for null first so a partly built canvas can be released.
        /// </summary>
        private void Dispose_Sub()
        {
            if (this.ReducedImage != null) ReducedImage.Dispose();
            this.ReducedImage = null;
            if (this.ScaledBitmap != null) ScaledBitmap.Dispose();
            this.ReducedImage = null;
            if (this.mapper != null) mapper.Dispose();
            this.mapper = null;
            if (this.framePainter != null) framePainter.Dispose();
            this.framePainter = null;
        }

        /// <summary>
        /// Standard dispose entry: releases resources once, then removes the object from
        /// finalization so Dispose_Sub is not run a second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns the horizontal scroll offset in drawn pixels when a view is restored or
        /// zoom-centred. PreDisplayPositX is used as a cache in which 0 means unset, so an exact
        /// offset of 0 is worked out again on every call.
        /// </summary>
        private int GetCenteredScrollX()
        {
            int DrawPositionX = 0;
            // A saved non-zero offset takes priority over any zoom centre.
            if (owner.PreDisplayPositX != 0)
            {
                DrawPositionX = owner.PreDisplayPositX;
            }
            else if (owner.ZoomCenterX != 0 && owner.ZoomRatioX != 0)
            {
                // The fit branch centres ZoomCenterX without clamping or a border offset: (cx −
                // W/r/2)·r equals cx·r − W/2. For cx 400, r 2 and W 300 this gives 650, even if
                // that runs past the image end.
                if (owner.bFitXCenter)
                {
                    DrawPositionX = Convert.ToInt32((owner.ZoomCenterX - ViewArea.Width / owner.ZoomRatioX / 2.0) * owner.ZoomRatioX);
                }
                else
                {
                    // The regular branch adds BorderWidth and then clamps to [0, DrawImgWidth −
                    // W]. With cx 400, r 2, W 300 and border 2 this gives 800 − 150 + 2 = 652; a
                    // DrawImgWidth of 900 caps it at 600. The lower clamp runs last, so an image
                    // narrower than the view yields 0.
                    DrawPositionX = Convert.ToInt32(owner.ZoomCenterX * owner.ZoomRatioX - ViewArea.Width / 2.0) + BorderWidth;
                    if (DrawPositionX >= (owner.DrawImgWidth - ViewArea.Width))
                        DrawPositionX = (owner.DrawImgWidth - ViewArea.Width);
                    if (DrawPositionX < 0)
                        DrawPositionX = 0;
                }
                // Caches the result so later paints reuse it until ZoomToRectangle or a scroll
                // path writes a new offset.
                owner.PreDisplayPositX = DrawPositionX;
            }
            return DrawPositionX;
        }

        /// <summary>
        /// Vertical twin of GetCenteredScrollX, built from ZoomCenterY, ZoomRatioY, DrawImgHeight
        /// and PreDisplayPositY.
        /// </summary>
        private int GetCenteredScrollY()
        {
            int DrawPositionY = 0;
            if (owner.PreDisplayPositY != 0)
            {
                DrawPositionY = owner.PreDisplayPositY;
            }
            else if (owner.ZoomCenterY != 0)
            {
                // Unlike the X version, a zero ZoomRatioY does not skip the calculation: it falls
                // into the clamped branch, where cy·0 − H/2 + BorderWidth clamps to 0 unless the
                // border exceeds half the height.
                if (owner.bFitXCenter && owner.ZoomRatioY != 0)
                {
                    DrawPositionY = Convert.ToInt32((owner.ZoomCenterY - ViewArea.Height / owner.ZoomRatioY / 2.0) * owner.ZoomRatioY);
                }
                else
                {
                    DrawPositionY = Convert.ToInt32(owner.ZoomCenterY * owner.ZoomRatioY - ViewArea.Height / 2.0) + BorderWidth;
                    if (DrawPositionY >= (owner.DrawImgHeight - ViewArea.Height))
                        DrawPositionY = (owner.DrawImgHeight - ViewArea.Height);
                    if (DrawPositionY < 0)
                        DrawPositionY = 0;
                }
                owner.PreDisplayPositY = DrawPositionY;
            }
            return DrawPositionY;
        }

        /// <summary>
        /// Works out the horizontal source offset for actual-size drawing from one of four sources:
        /// a continuous drag, an edge auto-scroll during an edit or marker drag, a horizontal wheel
        /// step, or the saved or centred position. Each path clamps the value into the drawn width
        /// and pushes it to the scroll bar when that bar is active. In fixed display mode without
        /// scroll bars and without bWhole it returns the unclamped PositionCntX, so the caller can
        /// show space beyond the image edges.
        /// </summary>
        private int CalculateScrollX()
        {
            Rectangle PageInfo = owner.LookRect;
            Point ptStart = owner.LookPoint;
            Point PointNow = owner.CurrentPoint;
            int PositionCntX = 0;
            int PrePositionCnt = 0;
            // With linked tab images, on the first page only a drag delta of zero or more
            // qualifies, and on the last page only a delta of zero or less; LinkLoop lifts both
            // limits. At least two linked images are needed.
            if ((owner.bContinues && owner.bSimpleContinuous && !owner.ShowContinue) ||
                (owner.IsLinkTabImages && owner.bLinkTabImagesContinue && owner.LinkImages != null && owner.LinkImages.Count > 1 &&
                 (owner.LinkLoop || ((PointNow.X >= ptStart.X || owner.LinkPageIndex != 1) && (PointNow.X <= ptStart.X || owner.LinkPageIndex != owner.LinkPageNames.Count)))))
            {
                // Offset equals LookRect.Left plus the pointer delta. PrePositionCnt keeps this
                // raw value for clamping, while PositionCntX is reworked below using CntX.
                PositionCntX = PrePositionCnt = PageInfo.Left + (PointNow.X - ptStart.X);
                bool EndOrLoading = false;
                // EndOrLoading is set when CntX is negative and the offset has reached
                // −CntX·ZoomRatioX. For example, CntX −50 at ratio 2 needs an offset of 100 or
                // more.
                if (owner.CntX < 0 && PositionCntX >= -owner.CntX * owner.ZoomRatioX)
                {
                    EndOrLoading = true;
                }
                // ドラッグ幅に応じたズーム率によって位置を調整する
                if (owner.ZoomRatioX != 0)
                {
                    // Negative offsets, or drags shorter than −CntX in source units, are divided
                    // by the ratio; an offset of −60 at ratio 2 becomes −30.
                    if (PositionCntX < 0 || (owner.CntX < 0 && (PointNow.X - ptStart.X) / owner.ZoomRatioX < -owner.CntX))
                        PositionCntX = Convert.ToInt32(PositionCntX / owner.ZoomRatioX);
                }
                // A negative CntX is added scaled by the ratio once EndOrLoading is set, and
                // unscaled otherwise. Offset 120, CntX −50 and ratio 2 with EndOrLoading give 120
                // − 100 = 20.
                if (owner.CntX < 0)
                {
                    if (EndOrLoading)
                        PositionCntX += Convert.ToInt32(owner.CntX * owner.ZoomRatioX);
                    else
                        PositionCntX += owner.CntX;
                }
                else if (owner.CntX > owner.X_LEN * owner.ZoomRatioX - ViewArea.Width)
                {
                    // When CntX passes the last scrollable position X_LEN·r − W, the excess is
                    // added. X_LEN 1000, r 1, W 400 and CntX 700 give a limit of 600, so 100 is
                    // added.
                    PositionCntX -= Convert.ToInt32(owner.X_LEN * owner.ZoomRatioX - ViewArea.Width - owner.CntX);
                }
                // 表示位置が画像ボックスの中にあることを確保する
                if (PrePositionCnt <= 0)
                    PrePositionCnt = 0;
                if (PrePositionCnt >= owner.DrawImgWidth - ViewArea.Width)
                    PrePositionCnt = owner.DrawImgWidth - ViewArea.Width;
                // Linked tab images never drive the scroll bar here. The value is capped at
                // Maximum − (LargeChange − 1), the largest Value a user can reach by dragging the
                // bar, and it keeps the upper bound the bar accepts.
                if (!owner.IsLinkTabImages && owner.HScrollBar_Bol)
                {
                    if (PrePositionCnt > owner.HScrollControl.Maximum - (owner.HScrollControl.LargeChange - 1))
                        PrePositionCnt = owner.HScrollControl.Maximum - (owner.HScrollControl.LargeChange - 1);
                    owner.HScrollControl.Value = PrePositionCnt;
                }
            }
            else if ((owner.wpLook.bWhole &&
                (owner.wpLook.Move_arrow || (owner.wpLook.DragMove && (owner.wpLook.iButtonState <= 50 || owner.wpLook.iButtonState >= 60)))) ||
                (owner.MarkerMode && owner.MarkerState != 0))
            {
                // Starts from the saved offset. When LookPoint has moved further left of the
                // control than on the previous call, the offset steps left from ImageRect.Left by
                // X_LEN/100; an X_LEN of 2000 steps by 20.
                PrePositionCnt = owner.PreDisplayPositX;
                if (ptStart.X < 0)
                {
                    if (ptStart.X < lastDragX)
                        PrePositionCnt = Convert.ToInt32(ImageRect.Left - owner.X_LEN / 100);
                    lastDragX = ptStart.X;
                }
                else if (ptStart.X > (ImageRect.Width * owner.ZoomRatioX))
                {
                    // Right-side twin: the edge is the shown source width times the zoom, and a
                    // step happens only when the pointer has moved further right than before.
                    if (ptStart.X > lastDragX)
                    {
                        PrePositionCnt = Convert.ToInt32(ImageRect.Left + owner.X_LEN / 100);
                    }
                    lastDragX = ptStart.X;
                }
                else
                {
                    // Back inside the image, the reference resets to owner.Width, so the next
                    // excursion past the right edge must exceed the control width before it steps.
                    lastDragX = owner.Width;
                }

                // PositionCntX keeps the unclamped value for the fixed-mode return below.
                PositionCntX = PrePositionCnt;
                if (PrePositionCnt <= 0)
                    PrePositionCnt = 0;
                if (PrePositionCnt >= owner.DrawImgWidth - ViewArea.Width)
                    PrePositionCnt = owner.DrawImgWidth - ViewArea.Width;
                if (owner.HScrollBar_Bol)
                {
                    if (PrePositionCnt > owner.HScrollControl.Maximum - (owner.HScrollControl.LargeChange - 1))
                        PrePositionCnt = owner.HScrollControl.Maximum - (owner.HScrollControl.LargeChange - 1);
                    owner.HScrollControl.Value = PrePositionCnt;
                }
            }
            else if (owner.wheleDirectionType == WheelDirection.Horizontal && owner.wheelAmount != 0)
            {
                // Wheel scroll moves from the current source origin by wheelAmount, then clamps
                // like the drag paths.
                PositionCntX = PrePositionCnt = ImageRect.Left + owner.wheelAmount;
                if (PrePositionCnt <= 0)
                    PrePositionCnt = 0;
                if (PrePositionCnt >= owner.DrawImgWidth - ViewArea.Width)
                    PrePositionCnt = owner.DrawImgWidth - ViewArea.Width;
                if (owner.HScrollBar_Bol)
                {
                    if (PrePositionCnt > owner.HScrollControl.Maximum - (owner.HScrollControl.LargeChange - 1))
                        PrePositionCnt = owner.HScrollControl.Maximum - (owner.HScrollControl.LargeChange - 1);
                    owner.HScrollControl.Value = PrePositionCnt;
                }
                // Consumes the wheel amount so a later paint does not scroll by it a second time.
                owner.wheelAmount = 0;
            }
            else
            {
                // When the saved offset and zoom centre are both unset, or both set, the saved
                // offset is reused as it stands. If the scroll bar rejects the value, both fall
                // back to 0. PositionCntX stays 0 on this path.
                if ((owner.PreDisplayPositX == 0 && owner.ZoomCenterX == 0) || (owner.PreDisplayPositX != 0 && owner.ZoomCenterX != 0))
                {
                    try
                    {
                        PrePositionCnt = owner.HScrollControl.Value = owner.PreDisplayPositX;
                    }
                    catch
                    {
                        PrePositionCnt = owner.HScrollControl.Value = 0;
                    }
                }
                else
                {
                    // Exactly one of the two is set, so the centred position is computed and
                    // cached, then clamped and mirrored to the bar.
                    PositionCntX = PrePositionCnt = GetCenteredScrollX();
                    if (PrePositionCnt <= 0)
                        PrePositionCnt = 0;
                    if (PrePositionCnt >= owner.DrawImgWidth - ViewArea.Width)
                        PrePositionCnt = owner.DrawImgWidth - ViewArea.Width;
                    if (owner.HScrollBar_Bol)
                    {
                        if (PrePositionCnt > owner.HScrollControl.Maximum - (owner.HScrollControl.LargeChange - 1))
                            PrePositionCnt = owner.HScrollControl.Maximum - (owner.HScrollControl.LargeChange - 1);
                        owner.HScrollControl.Value = PrePositionCnt;
                    }
                }
                // The ScrollDisp event is raised only for horizontal scroll display with
                // bMouseScroll set, and it carries the clamped offset.
                if (owner.ScrollDispDirection == WheelDirection.Horizontal && owner.bMouseScroll)
                {
                    ScrollDispEventArgs seSD = new ScrollDispEventArgs(owner.PageIndex, PrePositionCnt, owner.ScrollDispDirection);
                    owner.onScrollDisp(seSD);
                }
            }
            // Fixed display without scroll bars returns the unclamped position; every other mode
            // returns the clamped one.
            if (owner.FixImageDispMode && !owner.ScrollBarsEnabled && !owner.wpLook.bWhole)
            {
                return PositionCntX;
            }
            else
            {
                return PrePositionCnt;
            }
        }

        /// <summary>
        /// Vertical twin of CalculateScrollX. Differences: the continuous path has no linked-tab
        /// condition and saves PreDisplayPositY itself. The wheel path also copies the clamped
        /// value into PositionCntY, so fixed mode gets the clamped value after a wheel step.
        /// </summary>
        private int CalculateScrollY()
        {
            Rectangle PageInfo = owner.LookRect;
            Point ptStart = owner.LookPoint;
            Point PointNow = owner.CurrentPoint;
            int PositionCntY = 0;
            int PrePositionCnt = 0;
            // Same drag arithmetic as the X version, driven by CntY, ZoomRatioY, Y_LEN and
            // LookRect.Top.
            if (owner.bContinues && owner.bSimpleContinuous && !owner.ShowContinue)
            {
                PositionCntY = PrePositionCnt = PageInfo.Top + (PointNow.Y - ptStart.Y);
                bool EndOrLoading = false;
                if (owner.CntY < 0 && PositionCntY >= -owner.CntY * owner.ZoomRatioY)
                {
                    EndOrLoading = true;
                }

                if (owner.ZoomRatioY != 0)
                {
                    if (PositionCntY < 0 || (owner.CntY < 0 && (PointNow.Y - ptStart.Y) / owner.ZoomRatioY < -owner.CntY))
                        PositionCntY = Convert.ToInt32(PositionCntY / owner.ZoomRatioY);
                }

                if (owner.CntY < 0)
                {
                    if (EndOrLoading)
                        PositionCntY += Convert.ToInt32(owner.CntY * owner.ZoomRatioY);
                    else
                        PositionCntY += owner.CntY;
                }
                else if (owner.CntY > owner.Y_LEN * owner.ZoomRatioY - ViewArea.Height)
                {
                    PositionCntY -= Convert.ToInt32(owner.Y_LEN * owner.ZoomRatioY - ViewArea.Height - owner.CntY);
                }
                if (PrePositionCnt < 0)
                    PrePositionCnt = 0;
                if (PrePositionCnt > owner.DrawImgHeight - ViewArea.Height)
                    PrePositionCnt = owner.DrawImgHeight - ViewArea.Height;
                if (owner.VScrollBar_Bol)
                {
                    if (PrePositionCnt > owner.VScrollControl.Maximum - (owner.VScrollControl.LargeChange - 1))
                        PrePositionCnt = owner.VScrollControl.Maximum - (owner.VScrollControl.LargeChange - 1);
                    owner.VScrollControl.Value = PrePositionCnt;
                }
                // Saves the clamped offset here; DrawActSizeMove also saves the return value,
                // which in fixed mode may be the unclamped one.
                owner.PreDisplayPositY = PrePositionCnt;
            }
            else if ((owner.wpLook.bWhole &&
                (owner.wpLook.Move_arrow || (owner.wpLook.DragMove && (owner.wpLook.iButtonState <= 50 || owner.wpLook.iButtonState >= 60)))) ||
                (owner.MarkerMode && owner.MarkerState != 0))
            {
                PrePositionCnt = owner.PreDisplayPositY;
                if (ptStart.Y < 0)
                {
                    if (ptStart.Y < lastDragY)
                        PrePositionCnt = Convert.ToInt32(ImageRect.Top - owner.Y_LEN / 100);
                    lastDragY = ptStart.Y;
                }
                else if (ptStart.Y > (ImageRect.Height * owner.ZoomRatioY))
                {
                    if (ptStart.Y > lastDragY)
                        PrePositionCnt = Convert.ToInt32(ImageRect.Top + owner.Y_LEN / 100);
                    lastDragY = ptStart.Y;
                }
                else
                {
                    lastDragY = owner.Height;
                }
                PositionCntY = PrePositionCnt;
                if (PrePositionCnt < 0)
                    PrePositionCnt = 0;
                if (PrePositionCnt > owner.DrawImgHeight - ViewArea.Height)
                    PrePositionCnt = owner.DrawImgHeight - ViewArea.Height;

                if (owner.VScrollBar_Bol)
                {
                    if (PrePositionCnt > owner.VScrollControl.Maximum - (owner.VScrollControl.LargeChange - 1))
                        PrePositionCnt = owner.VScrollControl.Maximum - (owner.VScrollControl.LargeChange - 1);
                    owner.VScrollControl.Value = PrePositionCnt;
                }
            }
            else if (owner.wheleDirectionType == WheelDirection.Vertical && owner.wheelAmount != 0)
            {
                PositionCntY = PrePositionCnt = ImageRect.Top + owner.wheelAmount;
                if (PrePositionCnt < 0)
                    PrePositionCnt = 0;
                if (PrePositionCnt > owner.DrawImgHeight - ViewArea.Height)
                    PrePositionCnt = owner.DrawImgHeight - ViewArea.Height;
                if (owner.VScrollBar_Bol)
                {
                    if (PrePositionCnt > owner.VScrollControl.Maximum - (owner.VScrollControl.LargeChange - 1))
                        PrePositionCnt = owner.VScrollControl.Maximum - (owner.VScrollControl.LargeChange - 1);
                    owner.VScrollControl.Value = PrePositionCnt;
                }
                // Unlike the X wheel path, the unclamped copy is replaced by the clamped value.
                PositionCntY = PrePositionCnt;
                owner.wheelAmount = 0;
            }
            else
            {
                // Same saved-or-centred rule as CalculateScrollX; the centred result is cached
                // again after clamping at the end of this block.
                if ((owner.PreDisplayPositY == 0 && owner.ZoomCenterY == 0) || (owner.PreDisplayPositY != 0 && owner.ZoomCenterY != 0))
                {
                    try
                    {
                        PrePositionCnt = owner.VScrollControl.Value = owner.PreDisplayPositY;
                    }
                    catch
                    {
                        PrePositionCnt = owner.VScrollControl.Value = 0;
                    }
                }
                else
                {
                    PositionCntY = PrePositionCnt = GetCenteredScrollY();
                    if (PrePositionCnt < 0)
                        PrePositionCnt = 0;
                    if (PrePositionCnt > owner.DrawImgHeight - ViewArea.Height)
                        PrePositionCnt = owner.DrawImgHeight - ViewArea.Height;
                    if (owner.VScrollBar_Bol)
                    {
                        if (PrePositionCnt > owner.VScrollControl.Maximum - (owner.VScrollControl.LargeChange - 1))
                            PrePositionCnt = owner.VScrollControl.Maximum - (owner.VScrollControl.LargeChange - 1);
                        owner.VScrollControl.Value = PrePositionCnt;
                    }
                    owner.PreDisplayPositY = PrePositionCnt;
                }
                if (owner.ScrollDispDirection == WheelDirection.Vertical && owner.bMouseScroll)
                {
                    ScrollDispEventArgs seSD = new ScrollDispEventArgs(owner.PageIndex, PrePositionCnt, WheelDirection.Vertical);
                    owner.onScrollDisp(seSD);
                }
            }
            if (owner.FixImageDispMode && !owner.ScrollBarsEnabled && !owner.wpLook.bWhole)
            {
                return PositionCntY;
            }
            else
            {
                return PrePositionCnt;
            }
        }

        /// <summary>
        /// Converts the current drag into a source-pixel X position: LookRect.X + delta /
        /// ZoomRatioX + CntX. LookRect.X 10, delta 40, ratio 2 and CntX 5 give 35. It returns 0
        /// when the ratio is 0.
        /// </summary>
        private int GetDragSourceX()
        {
            Rectangle PageInfo = owner.LookRect;
            Point ptStart = owner.LookPoint;
            Point PointNow = owner.CurrentPoint;
            int EntryPt = 0;
            if (owner.ZoomRatioX != 0)
            {
                EntryPt = Convert.ToInt32(PageInfo.X + (PointNow.X - ptStart.X) / owner.ZoomRatioX + owner.CntX);
            }
            return EntryPt;
        }

        /// <summary>
        /// Vertical form of GetDragSourceX, built from LookRect.Y, CntY and ZoomRatioY.
        /// </summary>
        private int GetDragSourceY()
        {
            Rectangle PageInfo = owner.LookRect;
            Point ptStart = owner.LookPoint;
            Point PointNow = owner.CurrentPoint;
            int EntryPt = 0;
            if (owner.ZoomRatioY != 0)
            {
                EntryPt = Convert.ToInt32(PageInfo.Y + (PointNow.Y - ptStart.Y) / owner.ZoomRatioY + owner.CntY);
            }
            return EntryPt;
        }

        /// <summary>
        /// Builds a colour-keyed copy of the image for drawing, after first painting the parent's
        /// background into dr so keyed areas show it. The caller owns the returned image; callers
        /// wrap it in using. Failures set OtherError and return null.
        /// </summary>
        private Image CreateTransparentImage(Graphics dr, Bitmap ResizeTool, int width, int height)
        {
            if (ResizeTool == null) return null;
            Bitmap readImage;
            // The parent background is drawn offset by the control's own Left/Top, so it lines up
            // with what sits behind the control.
            if (owner.Parent.BackgroundImage != null)
            {
                Image Back = owner.Parent.BackgroundImage;
                try
                {
                    dr.DrawImage(Back, -owner.Left, -owner.Top, Back.Width, Back.Height);
                }
                catch
                {
                    owner.setError = Gartavan.ImageKit.Error.OtherError;
                    return null;
                }
            }

            // Base Image
            if ((owner.X_LEN >= ViewArea.Width) || (owner.Y_LEN >= ViewArea.Height))
            {
                // When the image's source size reaches the view in either dimension it is resized
                // to width × height through Effect; if Resize returns false, an unresized clone is
                // used.
                Effect eWindows = new Effect();
                eWindows.SourceImage = (Image)ResizeTool.Clone();
                if (eWindows.Resize(width, height, true))
                {
                    readImage = (Bitmap)eWindows.DestinationImage.Clone();
                }
                else
                {
                    readImage = (Bitmap)ResizeTool.Clone();
                }

                // Effect works on its own clone, so disposing its source and result leaves
                // owner.srcImage and ResizeTool untouched.
                eWindows.SourceImage.Dispose();
                if (eWindows.DestinationImage != null)
                {
                    eWindows.DestinationImage.Dispose();
                }
            }
            else
            {
                readImage = new Bitmap(ResizeTool);
            }
            // readImage is disposed on every exit, so the method returns a clone that outlives it.
            using (readImage)
            {
                try
                {
                    // Pixels matching the owner's TransparentRed/Green/Blue become transparent
                    // before the clone is taken.
                    readImage.MakeTransparent(Color.FromArgb(Convert.ToInt32(owner.TransparentRed), Convert.ToInt32(owner.TransparentGreen), Convert.ToInt32(owner.TransparentBlue)));
                    if (readImage == null)
                    {
                        return null;
                    }
                    else
                    {
                        return (Image)readImage.Clone();
                    }
                }
                catch
                {
                    owner.setError = Gartavan.ImageKit.Error.OtherError;
                    return null;
                }
            }
        }

        /// <summary>
        /// Prepares and requests a repaint. It returns false for a client area under 3 pixels in
        /// either dimension, for ImageState 0, or when Refresh throws. setError stays at NG when
        /// the method succeeds.
        /// </summary>
        internal bool RefreshView()
        {
            owner.setError = Gartavan.ImageKit.Error.NG;
            Rectangle clRect = owner.ClientRectangle;
            // A client 2 pixels wide or high is rejected with ImageControlSmallSize before any
            // layout runs.
            if (clRect.Width < 3 || clRect.Height < 3)
            {
                owner.setError = Gartavan.ImageKit.Error.ImageControlSmallSize;
                return false;
            }
            ClientFrame = clRect;
            // ClientFrame has already been updated here even when the empty-page check then fails.
            if (owner.ImageState == 0)
            {
                owner.setError = Gartavan.ImageKit.Error.ExistsPageEmpty;
                return false;
            }
            // ImageRect is clamped before the refresh so the paint starts from a valid source
            // rectangle.
            ClampDisplayRect();
            try
            {
                owner.Refresh();
                // A second Refresh is issued whenever either scroll bar flag is set.
                if (owner.HScrollBar_Bol || owner.VScrollBar_Bol)
                {
                    owner.Refresh();
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Paints one frame with the given PaintEventArgs and returns whether the image layer was
        /// drawn. Order: the image, a first frame pass, edit and marker overlays, background fill,
        /// a second frame pass, the border, then the events and the companion thumbnail view.
        /// </summary>
        internal bool PaintImage(PaintEventArgs e)
        {
            Rectangle panel = owner.Panel_rect;
            bool LayerOutPut = false;
            // Only when isRectIsZero holds is the image drawn; otherwise ViewArea becomes the
            // whole client area and only the frame, overlays, background and border are painted.
            if (owner.isRectIsZero())
            {
                // The Disp event is built from Panel_rect and ImageRect before drawing, so it
                // carries the values left by the previous paint.
                DispEventArgs seDisp = new DispEventArgs(panel.Left, panel.Top,
                    ImageRect.Left, ImageRect.Top, ImageRect.Right, ImageRect.Bottom,
                    owner.fZoomRatioX, owner.fZoomRatioY);
                owner.onDisp(seDisp);

                SetBorderWidth(owner.AppearanceStyle_Settings);

                // Scale and Stretch use the fixed DrawX/DrawY rectangle, while ActualSize,
                // FitToWidth and FitToHeight scroll. Any other mode leaves LayerOutPut false.
                if (owner.DisplayModeSize == DisplayMode.Scale || owner.DisplayModeSize == DisplayMode.Stretch)
                {
                    LayerOutPut = DrawImageFlipping(e.Graphics);
                }
                else if (owner.DisplayModeSize == DisplayMode.ActualSize || owner.DisplayModeSize == DisplayMode.FitToWidth ||
                    owner.DisplayModeSize == DisplayMode.FitToHeight)
                {
                    LayerOutPut = DrawActSizeMove(e.Graphics);
                }
            }
            else
            {
                ViewArea = owner.ClientRectangle;
            }
            // Panel_rect is read again because the draw methods have just replaced it.
            panel = owner.Panel_rect;
            framePainter.Draw(e.Graphics, panel.Left, panel.Top, panel.Width, panel.Height);

            Point PointStr = owner.LookPoint;
            Point EntryPt = owner.CurrentPoint;
            int Ysite = 0;
            int Xsite = 0;

            // Overlays need a source image. With rulerBitMain set, bViewThumbnail set and
            // rulerBitMain not linked, the edit state is mirrored from rulerBitMain and drawn with
            // the flag true; otherwise the owner's own state is drawn with false.
            if (owner.srcImage != null)
            {
                if (owner.rulerBitMain != null && owner.bViewThumbnail && !owner.rulerBitMain.IsLinkTabImages)
                {
                    // ドラッグした矩形枠表示
                    if (owner.wpLook.bWhole)
                    {
                        // iEditSource is copied from rulerBitMain while the local EditSource is
                        // cleared to None; the switch below runs on rulerBitMain's EditSource.
                        owner.wpLook.iEditSource = owner.rulerBitMain.wpLook.iEditSource;
                        owner.wpLook.EditSource = KindOfEdit.None;
                        owner.wpLook.showSrcRect(e.Graphics, true);
                        owner.wpLook.Get_SrcPosit(PointStr.X, PointStr.Y, ref Xsite, ref Ysite);
                        switch (owner.rulerBitMain.wpLook.EditSource)
                        {
                            case KindOfEdit.Select:
                                {
                                    owner.wpLook._SetMoveEntryArea(PointStr.X, PointStr.Y);
                                    owner.wpLook.Draw_SrcArea(e.Graphics, true);
                                    break;
                                }

                            case KindOfEdit.MultiSelect:
                                {
                                    if (owner.wpLook.Move_arrow)
                                    {
                                        owner.wpLook.Cur_X = mapper.ToImageX(PointStr.X);
                                        owner.wpLook.Cur_Y = mapper.ToImageY(PointStr.Y);
                                    }
                                    owner.wpLook.Move_EntryArea(PointStr.X, PointStr.Y);
                                    owner.wpLook.showMoveRect(e.Graphics, true);
                                    break;
                                }
                        }
                    }

                    // Drag_Point fills Xsite/Ysite. Drag_Draw runs when Get_SrcPosit has not been
                    // called, or when any of the listed drag or edit flags on rulerBitMain is set.
                    owner.rect_sml.Drag_Point(PointStr.X, PointStr.Y, ref Xsite, ref Ysite);
                    if (!owner.bCalledGet_SrcPosit || owner.rulerBitMain.bSimpleContinuous || owner.rulerBitMain.bMouseScroll || owner.rulerBitMain.wpLook.DragMove ||
                        owner.rulerBitMain.wpLook.DblClick_Draw || owner.rulerBitMain.wpLook.bDuring_Move || owner.rulerBitMain.wpLook.Chr_1_ReSet || owner.rulerBitMain.wpLook.Move_arrow || owner.rulerBitMain.wpLook.Cur_Char_ReSet)
                    {
                        owner.rect_sml.Drag_Draw(e.Graphics);
                    }
                }
                else
                {
                    // The marker is drawn by default in MarkerMode outside linked tab images;
                    // while bWhole editing is active it is reset below so it shows only when no
                    // edit kind is chosen.
                    bool drawMarker = owner.MarkerMode && !owner.IsLinkTabImages;
                    if (owner.wpLook.bWhole && !owner.IsLinkTabImages)
                    {
                        owner.wpLook.showSrcRect(e.Graphics, false);
                        owner.wpLook.Get_SrcPosit(PointStr.X, PointStr.Y, ref Xsite, ref Ysite);
                        KindOfEdit kind = owner.wpLook.EditSource;
                        // Any edit kind other than None hides the marker for this paint.
                        drawMarker = kind == KindOfEdit.None && owner.MarkerMode;
                        switch (kind)
                        {
                            // Select has three cases: moving the entry area on a real pointer move
                            // with no keys or buttons held, placing a choice area when Sel_hit,
                            // Created_else, bChoice_Flag and iButtonState 49 all hold, or
                            // otherwise redrawing the area at its current place.
                            case KindOfEdit.Select:
                                {
                                    // ドラッグした編集矩形の枠
                                    if (!owner.Bound_Look && owner.wpLook.xEntryArea && !owner.wpLook.ArrowMoving && PointStr != EntryPt && owner.wpLook.iKeyStates == 0 && owner.wpLook.iButtonState == 0)
                                    {
                                        if (owner.wpLook.Move_arrow)
                                        {
                                            owner.wpLook.Cur_X = mapper.ToImageX(PointStr.X);
                                            owner.wpLook.Cur_Y = mapper.ToImageY(PointStr.Y);
                                        }
                                        owner.wpLook.Move_EntryArea(PointStr.X, PointStr.Y);
                                        owner.wpLook.showMoveRect(e.Graphics, false);
                                    }
                                    else if (owner.wpLook.Sel_hit && owner.wpLook.Created_else && owner.wpLook.iButtonState == 49 && owner.wpLook.bChoice_Flag)
                                    {
                                        owner.wpLook.SetChoiceEntryArea(PointStr.X, PointStr.Y);
                                        owner.wpLook.Draw_SrcArea(e.Graphics, false);
                                    }
                                    else
                                    {
                                        owner.wpLook._SetMoveEntryArea(PointStr.X, PointStr.Y);
                                        owner.wpLook.Draw_SrcArea(e.Graphics, false);
                                    }

                                    break;
                                }

                            case KindOfEdit.MultiSelect:
                                {
                                    if (owner.wpLook.Move_arrow)
                                    {
                                        owner.wpLook.Cur_X = mapper.ToImageX(PointStr.X);
                                        owner.wpLook.Cur_Y = mapper.ToImageY(PointStr.Y);
                                    }
                                    owner.wpLook.Move_EntryArea(PointStr.X, PointStr.Y);
                                    owner.wpLook.showMoveRect(e.Graphics, false);
                                    break;
                                }

                            case KindOfEdit.Rectangle:
                            case KindOfEdit.Ellipse:
                            case KindOfEdit.Image:
                            case KindOfEdit.RoundRectangle:
                                {
                                    // Shape kinds set Cur_X/Cur_Y from the Xsite/Ysite given by
                                    // Get_SrcPosit rather than from the raw LookPoint.
                                    if (owner.wpLook.Move_arrow)
                                    {
                                        owner.wpLook.Cur_X = mapper.ToImageX(Xsite);
                                        owner.wpLook.Cur_Y = mapper.ToImageY(Ysite);
                                    }
                                    owner.wpLook.Draw_Area_GR(e.Graphics, owner.wpLook.EditSource, false);
                                    break;
                                }

                            case KindOfEdit.Line:
                            case KindOfEdit.Polyline:
                            case KindOfEdit.Polygon:
                            case KindOfEdit.Pen:
                                {
                                    // && binds tighter than ||, so Line always qualifies, while
                                    // Polyline needs sButton3_Select together with xRoundLine_Flag
                                    // or sCreated_else.
                                    if (owner.wpLook.EditSource == KindOfEdit.Line || owner.wpLook.EditSource == KindOfEdit.Polyline && owner.wpLook.sButton3_Select && (owner.wpLook.xRoundLine_Flag || owner.wpLook.sCreated_else))
                                    {
                                        if (owner.wpLook.Move_arrow)
                                        {
                                            owner.wpLook.Cur_X = mapper.ToImageX(Xsite);
                                            owner.wpLook.Cur_Y = mapper.ToImageY(Ysite);
                                        }
                                    }
                                    // Nothing is drawn for line-type kinds until at least one
                                    // point exists.
                                    if (owner.wpLook.PtPoint.Count > 0)
                                    {
                                        owner.wpLook.lin_poly_Draw(e.Graphics, false);
                                    }
                                    break;
                                }

                            case KindOfEdit.Text:
                            case KindOfEdit.Stamp:
                                {
                                    // Text and Stamp: with Chr_1_ReSet and no button state,
                                    // Cur_X/Cur_Y are set; with iButtonState from 21 to 49 the
                                    // string start is reset. Without Chr_1_ReSet the start is
                                    // reset only when the pointer has actually moved.
                                    if (owner.wpLook.Chr_1_ReSet)
                                    {
                                        if (owner.wpLook.iButtonState == 0)
                                        {
                                            // In AUTO mode the cursor sits at Start plus the
                                            // Mode_AUTO offsets rather than at the mapped pointer.
                                            if (owner.wpLook.Mode_AUTO)
                                            {
                                                Font UseFont = owner.wpLook.SetRectChrFont(owner.wpLook.FontName, owner.wpLook.FontSize, owner.wpLook.FontBold, owner.wpLook.FontItalic, owner.wpLook.FontStrikeout, owner.wpLook.FontUnderline, 1);
                                                e.Graphics.MeasureString(TooltipStrings.GetShowString(), UseFont);
                                                owner.wpLook.Cur_X = Convert.ToInt32(owner.wpLook.Start_X + owner.wpLook.Mode_AUTO_X);
                                                owner.wpLook.Cur_Y = Convert.ToInt32(owner.wpLook.Start_Y + owner.wpLook.Mode_AUTO_Y);
                                            }
                                            else
                                            {
                                                owner.wpLook.Cur_X = mapper.ToImageX(Xsite);
                                                owner.wpLook.Cur_Y = mapper.ToImageY(Ysite);
                                            }
                                        }
                                        else if (owner.wpLook.iButtonState > 20 && owner.wpLook.iButtonState < 50)
                                        {
                                            // The string start is reset to the pointer position
                                            // mapped into image coordinates.
                                            owner.wpLook.Init_DrawString(mapper.ToImageX(PointStr.X), mapper.ToImageY(PointStr.Y));
                                        }
                                    }
                                    else if (PointStr.X != EntryPt.X || PointStr.Y != EntryPt.Y)
                                    {
                                        // Same reset, taken only when LookPoint differs from
                                        // CurrentPoint.
                                        owner.wpLook.Init_DrawString(mapper.ToImageX(PointStr.X), mapper.ToImageY(PointStr.Y));
                                    }
                                    owner.wpLook.Draw_Area_GR(e.Graphics, owner.wpLook.EditSource, false);
                                    break;
                                }
                        }
                    }

                    // Marker dragging: Drag_Point refreshes Xsite/Ysite, then MarkerState selects
                    // the update before the rectangle is drawn.
                    if (drawMarker)
                    {
                        owner.rect_sml.Drag_Point(PointStr.X, PointStr.Y, ref Xsite, ref Ysite);
                        // State 1 stretches the selection: without MarkerAspect the end point
                        // follows the pointer, and with it KeepAspect adjusts the rectangle from
                        // the start point.
                        if (owner.MarkerState == 1)
                        {
                            if (owner.MarkerAspect == 0)
                            {
                                owner.SelEndX = mapper.ToImageX(Xsite);
                                owner.SelEndY = mapper.ToImageY(Ysite);
                            }
                            else
                            {
                                owner.rect_sml.KeepAspect(Xsite, owner.SelStartX, Ysite, owner.SelStartY, 4);
                            }
                        }
                        else if (owner.MarkerState == 2)
                        {
                            // State 2 moves the whole marker by the raw pointer; states 30 and 31
                            // resize it.
                            owner.rect_sml.MovePoint(PointStr.X, PointStr.Y);
                        }
                        else if (owner.MarkerState == 30 || owner.MarkerState == 31)
                        {
                            owner.rect_sml.ResizePoint(Xsite, Ysite);
                        }
                        owner.rect_sml.Drag_Draw(e.Graphics);
                        // Once idle, a selection with zero width or zero height is cleared, so a
                        // click without a drag leaves no marker.
                        if (owner.MarkerState == 0 && (owner.SelStartX == owner.SelEndX || owner.SelStartY == owner.SelEndY))
                        {
                            owner.SelStartX = owner.SelEndX = owner.SelStartY = owner.SelEndY = 0;
                        }
                    }
                }
            }
            // After a successful draw with a hatch pattern and no Stretch, only the margins around
            // the image are filled. When isRectIsZero is false or drawing failed, the whole
            // ViewArea is filled. A successful draw with no hatch, or in Stretch, fills nothing.
            if (LayerOutPut == true && owner.InvalidHatchPattern != HatchPattern.None && owner.isRectIsZero() && owner.DisplayModeSize != DisplayMode.Stretch)
            {
                FillBackground(e.Graphics, ViewArea, false);
            }
            else if (owner.isRectIsZero() == false || LayerOutPut == false)
            {
                FillBackground(e.Graphics, ViewArea, true);
            }

            framePainter.Draw(e.Graphics, ViewArea);
            DrawFrameBorder(e.Graphics, ClientFrame);

            // Records whether the image layer was painted for other owner code to read.
            owner.bStretchExist = LayerOutPut;
            if ((!owner.isBitFilled()) && owner.srcImage != null)
            {
                // The ReDraw event is held back while any move, drag, double-click or text-reset
                // flag is active; RefreshDrawRedaction still runs.
                if (!owner.wpLook.Move_arrow && !owner.wpLook.Cur_Char_ReSet && !owner.wpLook.DragMove && !owner.wpLook.DblClick_Draw && !owner.wpLook.bDuring_Move && !owner.wpLook.Chr_1_ReSet && !owner.wpLook.Dot_Draw)
                {
                    DispEventArgs seDisp = new DispEventArgs(panel.Left, panel.Top,
                        ImageRect.Left, ImageRect.Top, ImageRect.Right, ImageRect.Bottom,
                        owner.fZoomRatioX, owner.fZoomRatioY);
                    owner.RaiseReDraw(seDisp);
                }
                owner.RefreshDrawRedaction(true);
            }
            // A companion thumbnail view is redrawn, has its source position updated when it has
            // been requested, and is refreshed after the main view.
            if (owner.withThumbLook != null && owner.withThumbLook.bViewThumbnail && owner.srcImage != null)
            {
                owner.withThumbLook.ReDraw();
                if (owner.withThumbLook.bCalledGet_SrcPosit)
                {
                    owner.withThumbLook.Get_SrcPosit();
                }
                owner.withThumbLook.Refresh();
            }
            // Clears the fit-centre flag that ZoomToRectangle sets, so the unclamped centring
            // formula applies only up to this paint.
            owner.bFitXCenter = false;
            return LayerOutPut;
        }

        /// <summary>
        /// Computes DrawX/DrawY/DrawWidth/DrawHeight for Scale and Stretch drawing. bInit fills the
        /// whole ViewArea. Otherwise the image keeps its aspect ratio and is shown at natural size
        /// if it fits, or fitted to width or height, then placed by initsetAlign. Any exception
        /// zeroes the rectangle.
        /// </summary>
        internal void UpdateImageLayout(bool bInit)
        {
            // Returns a zero rectangle only when both lengths are zero or less; one positive
            // length still proceeds.
            if (owner.X_LEN <= 0 && owner.Y_LEN <= 0)
            {
                DrawX = 0;
                DrawY = 0;
                DrawWidth = 0;
                DrawHeight = 0;
                return;
            }
            try
            {
                CalculateLayout();
                // A ScrollResetMode of −1 puts both scroll bars back to 0 on every layout.
                if (owner.ScrollResetMode == -1)
                {
                    owner.VScrollControl.Value = 0;
                    owner.HScrollControl.Value = 0;
                }
                // With bInit the target is the whole view area, which stretches the image
                // regardless of aspect.
                if (bInit)
                {
                    DrawX = ViewArea.Left;
                    DrawY = ViewArea.Top;
                    DrawWidth = ViewArea.Width;
                    DrawHeight = ViewArea.Height;
                }
                else
                {
                    // 画像貼り付ける位置設定
                    if (owner.X_LEN <= ViewArea.Width && owner.Y_LEN <= ViewArea.Height)
                    {
                        // Natural size inside the view. With view (0,0,400,300) and image 200×100,
                        // Center gives DrawX = 200 − 100 + 0 = 100 and DrawY = 150 − 50 = 100.
                        // Align.None uses LORuler/TORuler as they are.
                        DrawWidth = owner.X_LEN;
                        DrawHeight = owner.Y_LEN;
                        switch (owner.initsetAlign)
                        {
                            case Align.None:
                                {
                                    DrawX = owner.LORuler;
                                    DrawY = owner.TORuler;
                                    break;
                                }

                            case Align.Center:
                                {
                                    DrawX = Convert.ToInt32(ViewArea.Width / 2.0 - DrawWidth / 2.0 + ViewArea.Left);
                                    DrawY = Convert.ToInt32(ViewArea.Height / 2.0 - DrawHeight / 2.0 + ViewArea.Top);
                                    break;
                                }

                            case Align.TopLeft:
                                {
                                    DrawX = ViewArea.Left;
                                    DrawY = ViewArea.Top;
                                    break;
                                }

                            case Align.MiddleLeft:
                                {
                                    DrawX = ViewArea.Left;
                                    DrawY = Convert.ToInt32(ViewArea.Height / 2.0 - DrawHeight / 2.0 + ViewArea.Top);
                                    break;
                                }

                            case Align.BottomLeft:
                                {
                                    DrawX = ViewArea.Left;
                                    DrawY = ViewArea.Height - DrawHeight + BorderWidth;
                                    break;
                                }

                            case Align.TopCenter:
                                {
                                    DrawX = Convert.ToInt32(ViewArea.Width / 2.0 - DrawWidth / 2.0 + ViewArea.Left);
                                    DrawY = ViewArea.Top;
                                    break;
                                }

                            case Align.BottomCenter:
                                {
                                    DrawX = Convert.ToInt32(ViewArea.Width / 2.0 - DrawWidth / 2.0 + ViewArea.Left);
                                    DrawY = ViewArea.Height - DrawHeight + BorderWidth;
                                    break;
                                }

                            case Align.TopRight:
                                {
                                    // Right and bottom placement subtracts the draw size from the
                                    // view size and adds BorderWidth. Border 2, width 396 and
                                    // DrawWidth 200 give 198, which is 2 + 396 − 200.
                                    DrawX = ViewArea.Width - DrawWidth + BorderWidth;
                                    DrawY = ViewArea.Top;
                                    break;
                                }

                            case Align.MiddleRight:
                                {
                                    DrawX = ViewArea.Width - DrawWidth + BorderWidth;
                                    DrawY = Convert.ToInt32(ViewArea.Height / 2.0 - DrawHeight / 2.0 + ViewArea.Top);
                                    break;
                                }

                            case Align.BottomRight:
                                {
                                    DrawX = ViewArea.Width - DrawWidth + BorderWidth;
                                    DrawY = ViewArea.Height - DrawHeight + BorderWidth;
                                    break;
                                }
                        }
                    }
                    else if ((float)ViewArea.Width / (float)ViewArea.Height <= (float)owner.X_LEN / (float)owner.Y_LEN)
                    {
                        // 画像幅に合わせる
                        DrawWidth = ViewArea.Width;
                        // The view's aspect is no wider than the image's, so width is fitted. A
                        // 400×300 view (1.33) with a 1600×900 image (1.78) gives 400 × 900/1600 =
                        // 225 high.
                        DrawHeight = Convert.ToInt32(DrawWidth * ((float)owner.Y_LEN / (float)owner.X_LEN));
                        // Left edge defaults to the view; the alignment switch sets only DrawY,
                        // except Align.None, which replaces both.
                        DrawX = ViewArea.Left;
                        switch (owner.initsetAlign)
                        {
                            case Align.None:
                                {
                                    DrawX = owner.LORuler;
                                    DrawY = owner.TORuler;
                                    break;
                                }

                            case Align.Center:
                            case Align.MiddleLeft:
                            case Align.MiddleRight:
                                {
                                    DrawY = Convert.ToInt32(ViewArea.Height / 2.0 - DrawHeight / 2.0 + ViewArea.Top);
                                    break;
                                }

                            case Align.TopLeft:
                            case Align.TopCenter:
                            case Align.TopRight:
                                {
                                    DrawY = ViewArea.Top;
                                    break;
                                }

                            case Align.BottomLeft:
                            case Align.BottomCenter:
                            case Align.BottomRight:
                                {
                                    DrawY = ViewArea.Height - DrawHeight + BorderWidth;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // 画像高さに合わせる
                        DrawHeight = ViewArea.Height;
                        // Height fitted: a 400×300 view and a 600×900 image give DrawWidth 300 ×
                        // 600/900 = 200; the alignment switch sets only DrawX, except None.
                        DrawWidth = Convert.ToInt32(DrawHeight * ((float)owner.X_LEN / (float)owner.Y_LEN));
                        DrawY = ViewArea.Top;
                        switch (owner.initsetAlign)
                        {
                            case Align.None:
                                {
                                    DrawX = owner.LORuler;
                                    DrawY = owner.TORuler;
                                    break;
                                }

                            case Align.Center:
                            case Align.TopCenter:
                            case Align.BottomCenter:
                                {
                                    DrawX = Convert.ToInt32(ViewArea.Width / 2.0 - DrawWidth / 2.0 + ViewArea.Left);
                                    break;
                                }

                            case Align.TopLeft:
                            case Align.MiddleLeft:
                            case Align.BottomLeft:
                                {
                                    DrawX = ViewArea.Left;
                                    break;
                                }

                            case Align.TopRight:
                            case Align.MiddleRight:
                            case Align.BottomRight:
                                {
                                    DrawX = ViewArea.Width - DrawWidth + BorderWidth;
                                    break;
                                }
                        }
                    }
                }
            }
            catch
            {
                // Any failure during layout leaves an empty target, so drawing and bitmap creation
                // see zero sizes.
                DrawX = 0;
                DrawY = 0;
                DrawWidth = 0;
                DrawHeight = 0;
            }
        }

        /// <summary>
        /// Builds ScaledBitmap at the current DrawWidth × DrawHeight, so UpdateImageLayout must run
        /// first. Returns false and leaves it null when the source is not big enough or creation
        /// throws, for example with a zero DrawWidth.
        /// </summary>
        internal bool CreateDisplayBitmap()
        {
            bool imgOK = false;
            if (ScaledBitmap != null)
            {
                ScaledBitmap.Dispose();
                ScaledBitmap = null;
            }

            // Only sources at least twice the control in both dimensions get a copy: with a
            // 500×400 control a 1000×800 source qualifies and 999×800 does not.
            if (owner.srcImage.Width >= owner.Width * 2 && owner.srcImage.Height >= owner.Height * 2)
            {
                try
                {
                    // 32-bit sources keep the Bitmap default 32bpp ARGB format so alpha survives;
                    // all others use 24bpp RGB.
                    if (owner.BitCount == 32)
                    {
                        ScaledBitmap = new Bitmap(DrawWidth, DrawHeight);
                    }
                    else
                    {
                        ScaledBitmap = new Bitmap(DrawWidth, DrawHeight, PixelFormat.Format24bppRgb);
                    }

                    using (Graphics igTmp = Graphics.FromImage(ScaledBitmap))
                    {
                        if (owner.InterpolationLevel == 2)
                        {
                            igTmp.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        }

                        igTmp.DrawImage(owner.srcImage, 0, 0, DrawWidth, DrawHeight);
                    }
                    imgOK = true;
                }
                catch
                {
                    ScaledBitmap = null;
                    imgOK = false;
                }
            }
            return imgOK;
        }

        /// <summary>
        /// Builds ReducedImage at a fixed fraction of the source. Returns false and leaves it null
        /// when the size tests fail or creation throws.
        /// </summary>
        internal bool CreateReducedImage()
        {
            bool imgOK = false;
            int tmpSteps = 0;
            int y_Syuku = 0;
            if (this.ReducedImage != null)
            {
                this.ReducedImage.Dispose();
                this.ReducedImage = null;
            }

            // Needs a source over 1500 pixels on either side and at least twice the control size
            // on both.
            if (owner.srcImage.Width > 1500 || owner.srcImage.Height > 1500)
            {
                if (owner.srcImage.Width >= owner.Width * 2 && owner.srcImage.Height >= owner.Height * 2)
                {
                    // ImagePortionRatio is written as soon as the size tests pass, even if bitmap
                    // creation then fails. A 4000×3000 source becomes 2000×1500; a side over 12000
                    // uses 0.3, so 13000×9000 becomes 3900×2700.
                    ImagePortionRatio = 0.5;
                    if (owner.srcImage.Width > 12000 || owner.srcImage.Height > 12000)
                    {
                        ImagePortionRatio = 0.3;
                    }
                    tmpSteps = Convert.ToInt32(owner.srcImage.Width * ImagePortionRatio);
                    y_Syuku = Convert.ToInt32(owner.srcImage.Height * ImagePortionRatio);
                    try
                    {
                        if (owner.BitCount == 32)
                        {
                            this.ReducedImage = new Bitmap(tmpSteps, y_Syuku);
                        }
                        else
                        {
                            this.ReducedImage = new Bitmap(tmpSteps, y_Syuku, PixelFormat.Format24bppRgb);
                        }

                        using (Graphics igTmp = Graphics.FromImage(this.ReducedImage))
                        {
                            if (owner.InterpolationLevel == 2)
                            {
                                igTmp.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            }
                            igTmp.DrawImage(owner.srcImage, 0, 0, tmpSteps, y_Syuku);
                        }
                        imgOK = true;
                    }
                    catch
                    {
                        this.ReducedImage = null;
                        imgOK = false;
                    }
                }
            }
            return imgOK;
        }

        /// <summary>
        /// Draws the image into the DrawX/DrawY rectangle for Scale and Stretch, then writes the
        /// zoom ratios, DrawImgWidth/Height and Panel_rect back to the owner. Returns false for an
        /// empty image or when drawing throws.
        /// </summary>
        private bool DrawImageFlipping(Graphics dr)
        {
            Rectangle panel = new Rectangle(0, 0, 0, 0);
            // An image under one pixel on either side returns false before anything is drawn or
            // stored.
            if (owner.X_LEN < 1 || owner.Y_LEN < 1)
            {
                return false;
            }
            if (owner.bImageExists)
            {
                try
                {
                    if (owner.ImageState == 1)
                    {
                        // With speedReferTime outside a thumbnail view, a colour-keyed copy is
                        // composited over the parent background under a wait cursor.
                        if (owner.speedReferTime && !owner.bViewThumbnail)
                        {
                            owner.Cursor = Cursors.WaitCursor;
                            using (Image docImg = CreateTransparentImage(dr, (Bitmap)owner.srcImage, DrawWidth, DrawHeight))
                            {
                                dr.DrawImage(docImg, DrawX, DrawY, DrawWidth, DrawHeight);
                            }
                            owner.Cursor = owner.pointerFrame;
                        }
                        else
                        {
                            // Animated GIF/APNG pages draw the live source, advancing frames
                            // through ImageAnimator.UpdateFrames when AnimationVCode is set.
                            if (!owner.IsLinkTabImages && !owner.bViewThumbnail &&
                                (owner.ImageFile.FileType == TypeOfFile.chiGIF || owner.ImageFile.FileType == TypeOfFile.chiAPNG) &&
                                owner.AnimationModeVsCode == true)
                            {
                                owner.SetupAnimEventHandler();
                                if (owner.AnimationVCode == true)
                                {
                                    System.Drawing.ImageAnimator.UpdateFrames();
                                }
                                dr.DrawImage(owner.srcImage, DrawX, DrawY, DrawWidth, DrawHeight);
                            }
                            else if (ScaledBitmap != null && owner.DisplayModeSize != DisplayMode.Stretch)
                            {
                                // Source preference: ScaledBitmap outside Stretch mode, then
                                // ReducedImage, then the full source image.
                                dr.DrawImage(ScaledBitmap, DrawX, DrawY, DrawWidth, DrawHeight);
                            }
                            else if (this.ReducedImage != null)
                            {
                                dr.DrawImage(this.ReducedImage, DrawX, DrawY, DrawWidth, DrawHeight);
                            }
                            else
                            {
                                dr.DrawImage(owner.srcImage, DrawX, DrawY, DrawWidth, DrawHeight);
                            }
                        }
                    }
                    else
                    {
                        dr.DrawImage(owner.srcImage, DrawX, DrawY, DrawWidth, DrawHeight);
                    }
                }
                catch
                {
                    owner.setError = Gartavan.ImageKit.Error.OtherError;
                    if (owner.ImageFile.FileType == TypeOfFile.PDF)
                    {
                        owner.PDFpageImageSetEdit(null);
                    }
                    owner.Cursor = owner.pointerFrame;
                    return false;
                }
            }

            // キャレット
            if (owner.isRectIsZero() && !owner.bLinkTabImages)
            {
                DrawCaret(dr, DrawX, DrawY, DrawWidth, DrawHeight);
            }
            // Ratios are drawn size over source size: DrawWidth 400 over X_LEN 1600 gives 0.25.
            // They are written even when bImageExists is false.
            owner.fZoomRatioX = (float)DrawWidth / (float)owner.X_LEN;
            owner.fZoomRatioY = (float)DrawHeight / (float)owner.Y_LEN;
            owner.DrawImgWidth = DrawWidth;
            owner.DrawImgHeight = DrawHeight;
            panel.X = DrawX;
            panel.Y = DrawY;
            panel.Width = DrawWidth;
            panel.Height = DrawHeight;
            owner.Panel_rect = panel;

            // 倍率に関わらず自動でカーソルを戻す
            if (!owner.wpLook.DragMove && !owner.wpLook.bDuring_Move && owner.MarkerState == 0)
            {
                owner.Cursor = owner.pointerFrame;
            }
            return true;
        }

        /// <summary>
        /// Draws each overlay image scaled by the same factors as the Scale/Stretch image. With
        /// xMag 0.25, a slot 200 wide at CaretX 400 is drawn 50 wide at x + 100.
        /// </summary>
        private void DrawCaret(Graphics dr, int x, int y, int width, int height)
        {
            int s = 0;
            int e = 0;
            float xMag = (float)width / (float)owner.X_LEN;
            float yMag = (float)height / (float)owner.Y_LEN;
            for (int count = 0; count < owner.PageCaret.Length; count++)
            {
                // Only slots holding an image and flagged in PageCaretExists are drawn.
                if (owner.PageCaret[count] != null && owner.PageCaretExists[count])
                {
                    // A scaled size of 0 makes the temporary bitmap fail, and that slot is then
                    // cleared by the catch.
                    s = Convert.ToInt32(owner.PageCaretWidth[count] * xMag);
                    e = Convert.ToInt32(owner.PageCaretHeight[count] * yMag);
                    System.Drawing.Bitmap sCaret = null;
                    try
                    {
                        sCaret = new System.Drawing.Bitmap(s, e);
                        using (Graphics drs = Graphics.FromImage(sCaret))
                        {
                            drs.DrawImage(owner.PageCaret[count], 0, 0, s, e);
                        }
                        // Colour-keying works on a clone; sCaret is then replaced by a clone of
                        // the keyed copy, and the using block disposes that copy.
                        if (!owner.bPageCaretTrans[count] && owner.bPageCaretTransParent[count] && sCaret != null)
                        {
                            using (System.Drawing.Bitmap log = (System.Drawing.Bitmap)sCaret.Clone())
                            {
                                log.MakeTransparent(Color.FromArgb(owner.CaretR[count], owner.CaretG[count], owner.CaretB[count]));
                                sCaret.Dispose();
                                sCaret = (System.Drawing.Bitmap)log.Clone();
                            }
                        }
                        dr.DrawImage(sCaret, x + (owner.CaretX[count] * xMag), y + (owner.CaretY[count] * yMag), Convert.ToSingle(s), Convert.ToSingle(e));
                    }
                    catch
                    {
                        // A failing slot is cleared and the loop moves on to the next slot;
                        // finally disposes the temporary bitmap either way.
                        owner.LookCaretImageSet(null, count);
                        owner.setError = Gartavan.ImageKit.Error.OtherError;
                        continue;
                    }
                    finally
                    {
                        if (sCaret != null)
                        {
                            sCaret.Dispose();
                            sCaret = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws for ActualSize and the fit modes. Each axis gets a source offset and a destination
        /// rectangle, then the whole scaled image is drawn at (destX − srcX, destY − srcY) at
        /// DrawImgWidth × DrawImgHeight, so only the part inside the drawing surface shows.
        /// Afterwards ImageRect, Panel_rect, the zoom ratios and the linked page state are updated.
        /// </summary>
        private bool DrawActSizeMove(Graphics dr)
        {
            Rectangle panel = new Rectangle(0, 0, 0, 0);
            int destY = 0;
            int destX = 0;
            int srcY = 0;
            int srcX = 0;
            int destWidth = 0;
            int destHeight = 0;
            int srcWidth = 0;
            int srcHeight = 0;
            int caretX = 0;
            int caretY = 0;
            // An empty image or a negative zoom returns false before any layout work.
            if (owner.X_LEN < 1 || owner.Y_LEN < 1 || owner.ZoomRatioX < 0 || owner.ZoomRatioY < 0)
            {
                return false;
            }
            // Layout is recomputed first, so the zoom, ViewArea and scroll bar flags used below
            // are current.
            CalculateLayout();
            owner.DrawImgWidth = Convert.ToInt32(owner.X_LEN * owner.ZoomRatioX);
            owner.DrawImgHeight = Convert.ToInt32(owner.Y_LEN * owner.ZoomRatioY);
            owner.Ruler.Reset();

            // Non-continuous linked tab images pick the horizontal offset from LinkMove: −1, 1,
            // the saved offset for 98/99, or the default; the whole source width is used.
            if (owner.IsLinkTabImages && !owner.bLinkTabImagesContinue && owner.LinkImages != null && owner.LinkImages.Count > 1)
            {
                switch (owner.LinkMove)
                {
                    case -1:
                        srcX = caretX = owner.PreDisplayPositX = -ViewArea.Left;
                        break;
                    case 1:
                        srcX = caretX = owner.PreDisplayPositX = ViewArea.Width * 2;
                        break;
                    case 98:
                    case 99:
                        srcX = caretX = owner.PreDisplayPositX;
                        break;
                    default:
                        srcX = caretX = owner.PreDisplayPositX = ViewArea.Width - ViewArea.Left;
                        break;
                }
                destWidth = srcWidth = owner.X_LEN;
            }
            else if (owner.DrawImgWidth <= ViewArea.Width)
            {
                // An image narrower than the view never scrolls horizontally.
                srcX = caretX = 0;
                if (owner.FixImageDispMode && !owner.wpLook.bWhole)
                {
                    if (owner.bContinues && owner.bSimpleContinuous)
                    {
                        owner.PreDisplayPositX = GetDragSourceX();
                    }
                    // Fixed mode positions the image at ViewArea.Left minus the saved offset,
                    // which a simple-continuous drag updates from GetDragSourceX.
                    destX = ViewArea.Left - owner.PreDisplayPositX;
                }
                else
                {
                    // Otherwise centred, with the offset reset: W 400, Left 2 and DrawImgWidth 300
                    // give 200 − 150 + 2 = 52.
                    destX = Convert.ToInt32(ViewArea.Width / 2.0 - owner.DrawImgWidth / 2.0 + ViewArea.Left);
                    owner.PreDisplayPositX = 0;
                }
                destWidth = owner.DrawImgWidth;
                srcWidth = owner.X_LEN;
            }
            else
            {
                // An image wider than the view fills it; at ratio 2 a 400-wide view covers 200
                // source pixels.
                destWidth = ViewArea.Width;
                srcWidth = Convert.ToInt32(ViewArea.Width / owner.ZoomRatioX);
                destX = ViewArea.Left;
                srcX = CalculateScrollX();
                owner.PreDisplayPositX = srcX;
                // In fixed mode the offset may be outside the image. Offset −30 at ratio 2 moves
                // the image right by 60 with srcX 0. With X_LEN 1000, ratio 1, W 400 and offset
                // 650, the limit is 600, so destX is −50, srcX is 600 and the image starts at
                // −650.
                if (owner.FixImageDispMode && !owner.wpLook.bWhole)
                {
                    if (owner.PreDisplayPositX < 0)
                    {
                        destX = Convert.ToInt32(-owner.PreDisplayPositX * owner.ZoomRatioX);
                        srcX = 0;
                    }
                    if (owner.PreDisplayPositX > owner.X_LEN * owner.ZoomRatioX - ViewArea.Width)
                    {
                        destX = Convert.ToInt32(owner.X_LEN * owner.ZoomRatioX - ViewArea.Width - owner.PreDisplayPositX);
                        srcX += destX;
                    }
                }
                caretX = srcX;
            }

            // The vertical axis follows the same three cases as the horizontal one, using
            // DrawImgHeight, GetDragSourceY and CalculateScrollY.
            if (owner.DrawImgHeight <= ViewArea.Height)
            {
                srcY = 0;
                if (owner.FixImageDispMode && !owner.wpLook.bWhole)
                {
                    if (owner.bContinues && owner.bSimpleContinuous)
                    {
                        owner.PreDisplayPositY = GetDragSourceY();
                    }
                    destY = ViewArea.Top - owner.PreDisplayPositY;
                }
                else
                {
                    destY = Convert.ToInt32(ViewArea.Height / 2.0 - owner.DrawImgHeight / 2.0 + ViewArea.Top);
                    owner.PreDisplayPositY = 0;
                }
                destHeight = owner.DrawImgHeight;
                srcHeight = owner.Y_LEN;
            }
            else
            {
                destHeight = ViewArea.Height;
                srcHeight = Convert.ToInt32(ViewArea.Height / owner.ZoomRatioY);
                destY = ViewArea.Top;
                srcY = CalculateScrollY();
                owner.PreDisplayPositY = srcY;
                if (owner.FixImageDispMode && !owner.wpLook.bWhole)
                {
                    if (owner.PreDisplayPositY < 0)
                    {
                        destY = Convert.ToInt32(-owner.PreDisplayPositY * owner.ZoomRatioY);
                        srcY = 0;
                    }
                    if (owner.PreDisplayPositY > owner.Y_LEN * owner.ZoomRatioY - ViewArea.Height)
                    {
                        destY = Convert.ToInt32(owner.Y_LEN * owner.ZoomRatioY - ViewArea.Height - owner.PreDisplayPositY);
                        srcY += destY;
                    }
                }
                caretY = srcY;
            }

            if (owner.bImageExists)
            {
                try
                {
                    if (owner.ImageState == 1)
                    {
                        // A colour-keyed composite is drawn only when the whole image fits the
                        // view.
                        if (owner.speedReferTime && owner.DrawImgWidth <= ViewArea.Width && owner.DrawImgHeight <= ViewArea.Height)
                        {
                            owner.Cursor = Cursors.WaitCursor;
                            using (Image docImg = CreateTransparentImage(dr, (Bitmap)owner.srcImage, destWidth, destHeight))
                            {
                                dr.DrawImage(docImg, destX, destY, destWidth, destHeight);
                            }
                            owner.Cursor = owner.pointerFrame;
                        }
                        else if (!owner.IsLinkTabImages && !owner.bViewThumbnail &&
                            (owner.ImageFile.FileType == TypeOfFile.chiGIF || owner.ImageFile.FileType == TypeOfFile.chiAPNG) &&
                            owner.AnimationModeVsCode)
                        {
                            // Animated GIF/APNG draws the live source image with frames advanced.
                            owner.SetupAnimEventHandler();
                            if (owner.AnimationVCode)
                            {
                                System.Drawing.ImageAnimator.UpdateFrames();
                            }
                            dr.DrawImage(owner.srcImage, destX - srcX, destY - srcY, owner.DrawImgWidth, owner.DrawImgHeight);
                        }
                        else if (!owner.DisableFastDraw &&
                            (owner.bSimpleContinuous || owner.bMouseScroll || owner.wpLook.Move_arrow || owner.wpLook.DragMove) &&
                            (owner.ZoomRatioX < 1 || owner.ZoomRatioY < 1))
                        {
                            // ドラッグ中は縮小済みの画像で描画する
                            if (owner.DrawImgWidth < owner.Width * 1.5 && owner.DrawImgHeight < owner.Height * 1.5 && ScaledBitmap != null)
                            {
                                // Fast drawing during scroll or drag while zoomed out:
                                // ScaledBitmap is used when the drawn image is under 1.5× the
                                // control, with nearest neighbour for sources over 10000 pixels.
                                if (owner.srcImage.Width > 10000 || owner.srcImage.Height > 10000)
                                {
                                    dr.InterpolationMode = InterpolationMode.NearestNeighbor;
                                }
                                dr.DrawImage(ScaledBitmap, destX - srcX, destY - srcY, owner.DrawImgWidth, owner.DrawImgHeight);
                            }
                            else if (ReducedImage != null)
                            {
                                // ReducedImage switches to nearest neighbour when it is drawn
                                // smaller than itself and the source is over 3000, or when the
                                // source is over 10000. A 4000-wide source with a 2000-wide
                                // reduction drawn at 1000 uses it.
                                if (((owner.DrawImgWidth < ReducedImage.Width || owner.DrawImgHeight < ReducedImage.Height) && (owner.srcImage.Width > 3000 || owner.srcImage.Height > 3000)) ||
                                    (owner.srcImage.Width > 10000 || owner.srcImage.Height > 10000))
                                {
                                    dr.InterpolationMode = InterpolationMode.NearestNeighbor;
                                }
                                dr.DrawImage(ReducedImage, destX - srcX, destY - srcY, owner.DrawImgWidth, owner.DrawImgHeight);
                            }
                            else
                            {
                                dr.DrawImage(owner.srcImage, destX - srcX, destY - srcY, owner.DrawImgWidth, owner.DrawImgHeight);
                            }
                        }
                        else if (owner.InterpolationLevel == 2 && (owner.ZoomRatioX < 1 || owner.ZoomRatioY < 1))
                        {
                            // High-quality mode uses bicubic; ReducedImage is chosen only at zoom
                            // ≤ ImagePortionRatio, so with ratio 0.5 a zoom of 0.4 uses it and 0.6
                            // falls back to the source.
                            dr.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            if (owner.DrawImgWidth < owner.Width * 1.5 && owner.DrawImgHeight < owner.Height * 1.5 && ScaledBitmap != null)
                            {
                                dr.DrawImage(ScaledBitmap, destX - srcX, destY - srcY, owner.DrawImgWidth, owner.DrawImgHeight);
                            }
                            else if (ReducedImage != null && (owner.ZoomRatioX <= ImagePortionRatio || owner.ZoomRatioY <= ImagePortionRatio))
                            {
                                dr.DrawImage(ReducedImage, destX - srcX, destY - srcY, owner.DrawImgWidth, owner.DrawImgHeight);
                            }
                            else
                            {
                                dr.DrawImage(owner.srcImage, destX - srcX, destY - srcY, owner.DrawImgWidth, owner.DrawImgHeight);
                            }
                        }
                        else
                        {
                            // When magnified, nearest neighbour with a half-pixel offset shows
                            // each source pixel as a sharp block aligned to the grid.
                            if (owner.ZoomRatioX > 1 || owner.ZoomRatioY > 1)
                            {
                                dr.PixelOffsetMode = PixelOffsetMode.Half;
                                dr.InterpolationMode = InterpolationMode.NearestNeighbor;
                            }
                            dr.DrawImage(owner.srcImage, destX - srcX, destY - srcY, owner.DrawImgWidth, owner.DrawImgHeight);
                        }
                    }
                    else
                    {
                        dr.DrawImage(owner.srcImage, destX - srcX, destY - srcY, owner.DrawImgWidth, owner.DrawImgHeight);
                    }
                }
                catch
                {
                    owner.setError = Gartavan.ImageKit.Error.OtherError;
                    if (owner.ImageFile.FileType == TypeOfFile.PDF)
                    {
                        owner.PDFpageImageSetEdit(null);
                    }
                    owner.Cursor = owner.pointerFrame;
                    return false;
                }
            }
            else
            {
                // Without an image the client area is filled with BackColor.
                dr.FillRectangle(new SolidBrush(owner.BackColor), owner.ClientRectangle);
            }

            // キャレット
            if (owner.isRectIsZero() && !owner.bLinkTabImages)
            {
                // Overlays are drawn from the image's drawn origin, so they move with the scroll.
                DrawCaret1(dr, destX - caretX, destY - caretY);
            }
            // ImageRect records the source offset and source-pixel size for the scroll and clamp
            // code.
            ImageRect.X = srcX;
            ImageRect.Y = srcY;
            ImageRect.Width = srcWidth;
            ImageRect.Height = srcHeight;
            owner.fZoomRatioX = (float)owner.DrawImgWidth / (float)owner.X_LEN;
            owner.fZoomRatioY = (float)owner.DrawImgHeight / (float)owner.Y_LEN;
            panel.X = destX;
            panel.Y = destY;
            panel.Width = destWidth;
            panel.Height = destHeight;
            owner.Panel_rect = panel;
            // Clears the zoom centre, so later paints use the saved offsets instead of centring
            // again.
            owner.ZoomCenterX = 0;
            owner.ZoomCenterY = 0;

            // 倍率に関わらず自動でカーソルを戻す
            if (!owner.bSimpleContinuous && !owner.wpLook.DragMove && !owner.wpLook.bDuring_Move && owner.MarkerState == 0)
            {
                owner.Cursor = owner.pointerFrame;
            }

            // After drawing, a pending linked page move steps LinkPageIndex, which is 1-based,
            // loads that page and repaints. At either end the index wraps only with LinkLoop, and
            // otherwise stays where it is.
            if (owner.IsLinkTabImages && owner.LinkImages != null && owner.LinkImages.Count > 1 &&
                owner.LinkMove != 0 && owner.LinkMove != 98 && owner.LinkMove != 99)
            {
                // LinkMove −1 steps back and 1 steps forward; any other handled value loads the
                // current page again.
                if (owner.LinkMove == -1)
                {
                    if (owner.LinkPageIndex == 1)
                    {
                        if (owner.LinkLoop)
                        {
                            owner.LinkPageIndex = owner.LinkPageNames.Count;
                        }
                    }
                    else
                    {
                        owner.LinkPageIndex--;
                    }
                }
                else if (owner.LinkMove == 1)
                {
                    if (owner.LinkPageIndex == owner.LinkPageNames.Count)
                    {
                        if (owner.LinkLoop)
                        {
                            owner.LinkPageIndex = 1;
                        }
                    }
                    else
                    {
                        owner.LinkPageIndex++;
                    }
                }
                owner.LoadLinkPage(owner.LinkPageIndex);
                // When the last three characters read as 0, the last four are dropped, so a name
                // such as "scan_000" becomes "scan". The last three characters must parse as an
                // integer.
                string pageName = owner.LinkPageNames[owner.LinkPageIndex - 1];
                if (Convert.ToInt32(pageName.Substring(pageName.Length - 3)) == 0)
                {
                    owner.LinkPageName = pageName.Remove(pageName.Length - 4);
                }
                else
                {
                    owner.LinkPageName = pageName;
                }
                // LinkMove is reset before Refresh, so the page step happens once per request.
                owner.LinkMove = 0;
                owner.Refresh();
            }
            return true;
        }

        /// <summary>
        /// Draws each overlay for actual-size display at x + CaretX·ZoomRatioX with its size scaled
        /// by the zoom. Unlike DrawCaret, the first failure clears that slot and stops the loop.
        /// </summary>
        private void DrawCaret1(Graphics dr, int x, int y)
        {
            Image BitmapLook = null;
            Image clonedLook = null;

            for (int count = 0; count < owner.PageCaret.Length; count++)
            {
                if (owner.PageCaret[count] != null && owner.PageCaretExists[count])
                {
                    // A slot needing colour-keying is keyed on a clone; the keyed result is cloned
                    // again into clonedLook, which finally disposes after drawing.
                    if (!owner.bPageCaretTrans[count] && owner.bPageCaretTransParent[count])
                    {
                        // log is disposed on leaving the using block, which is why a further clone
                        // is kept for drawing.
                        using (Bitmap log = (Bitmap)owner.PageCaret[count].Clone())
                        {
                            try
                            {
                                log.MakeTransparent(Color.FromArgb(owner.CaretR[count], owner.CaretG[count], owner.CaretB[count]));
                                BitmapLook = clonedLook = (Image)log.Clone();
                            }
                            catch
                            {
                                owner.setError = Gartavan.ImageKit.Error.OtherError;
                                owner.LookCaretImageSet(null, count);
                                break;
                            }
                        }
                    }
                    else
                    {
                        BitmapLook = owner.PageCaret[count];
                    }

                    try
                    {
                        dr.DrawImage(BitmapLook, Convert.ToInt32(x + owner.CaretX[count] * owner.ZoomRatioX), Convert.ToInt32(y + owner.CaretY[count] * owner.ZoomRatioY),
                            Convert.ToInt32(owner.PageCaretWidth[count] * owner.ZoomRatioX), Convert.ToInt32(owner.PageCaretHeight[count] * owner.ZoomRatioY));
                    }
                    catch
                    {
                        // A draw failure clears the slot and ends the pass, so later slots are not
                        // drawn this time.
                        owner.setError = Gartavan.ImageKit.Error.OtherError;
                        owner.LookCaretImageSet(null, count);
                        break;
                    }
                    finally
                    {
                        if (clonedLook != null)
                        {
                            clonedLook.Dispose();
                            clonedLook = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the control border. Outside isRectIsZero mode it spans the whole control. In the
        /// scrolling modes with visible scroll bars, the right and bottom edges stop at the bars.
        /// </summary>
        private void DrawBorder(Graphics dr, Rectangle dest, AppearanceStyle AppState)
        {
            int wdrh = 0;
            int hdrh = 0;
            // dest is a copy, so replacing it here does not change the caller's rectangle.
            if (!owner.isRectIsZero())
            {
                dest.X = 0;
                dest.Y = 0;
                dest.Width = owner.Width;
                dest.Height = owner.Height;
            }
            // Scroll bar room is subtracted only when the bar is actually visible, not just
            // flagged.
            if (owner.ScrollBarsEnabled)
            {
                if (owner.DisplayModeSize == DisplayMode.ActualSize || owner.DisplayModeSize == DisplayMode.FitToHeight || owner.DisplayModeSize == DisplayMode.FitToWidth)
                {
                    if (owner.VScrollControl.Visible)
                    {
                        wdrh = owner.VScrollControl.Width;
                    }

                    if (owner.HScrollControl.Visible)
                    {
                        hdrh = owner.HScrollControl.Height;
                    }
                }
            }
            // The 3D styles are drawn with ControlPaint.DrawBorder3D inside this reduced
            // rectangle.
            Rectangle Getdrh = new Rectangle(dest.Left, dest.Top, dest.Width - wdrh, dest.Height - hdrh);
            switch (AppState)
            {
                case AppearanceStyle.Lowered:
                    {
                        ControlPaint.DrawBorder3D(dr, Getdrh, Border3DStyle.Sunken);
                        break;
                    }

                case AppearanceStyle.Raised:
                    {
                        ControlPaint.DrawBorder3D(dr, Getdrh, Border3DStyle.Raised);
                        break;
                    }

                // Flat style draws four one-pixel lines; for a 300×200 dest without scroll bars
                // the right line is at x 299 and the bottom line at y 199.
                default:
                    {
                        Pen Fragment = new Pen(owner.ImagesBorderColor, 1); //枠の色と幅
                        dr.DrawLine(Fragment, 0, dest.Bottom, 0, 0);
                        dr.DrawLine(Fragment, 0, 0, dest.Right, 0);
                        dr.DrawLine(Fragment, dest.Right - wdrh - 1, 0, dest.Right - wdrh - 1, dest.Bottom);
                        dr.DrawLine(Fragment, dest.Right - wdrh - 1, dest.Bottom - hdrh - 1, 0, dest.Bottom - hdrh - 1);
                        Fragment.Dispose();
                        break;
                    }
            }
        }

        /// <summary>
        /// The width set here is read by GetViewArea, CalculateLayout and the right- and
        /// bottom-alignment formulas, so it must match AppearanceStyle_Settings before layout.
        /// </summary>
        internal void SetBorderWidth(AppearanceStyle AppState)
        {
            if (owner.ImagesBorder)
            {
                if (AppState == AppearanceStyle.Flat)
                {
                    BorderWidth = 1;
                }
                else
                {
                    BorderWidth = 2;
                }
            }
            else
                BorderWidth = 0;
        }

        /// <summary>
        /// Sets the owner's zoom ratios from the display mode and the current ViewArea, so it has
        /// to run again whenever ViewArea changes.
        /// </summary>
        private void dMode_Set_Params(DisplayMode DrawModeY)
        {
            // An empty image gets ratios of 1, which keeps later divisions by the zoom defined.
            if (owner.X_LEN < 1 || owner.Y_LEN < 1)
            {
                owner.ZoomRatioX = 1;
                owner.ZoomRatioY = 1;
                return;
            }
            // Fit modes use one ratio on both axes: a 400-wide view over a 1600-wide image gives
            // 0.25.
            if (owner.DisplayModeSize == DisplayMode.FitToWidth)
            {
                owner.ZoomRatioX = owner.ZoomRatioY = (float)ViewArea.Width / (float)owner.X_LEN;
                return;
            }
            else if (owner.DisplayModeSize == DisplayMode.FitToHeight)
            {
                owner.ZoomRatioX = owner.ZoomRatioY = (float)ViewArea.Height / (float)owner.Y_LEN;
                return;
            }
            else
            {
                // The other modes take the stored display zoom, which ZoomToRectangle sets.
                owner.ZoomRatioX = owner.ZoomXParamDisp;
                owner.ZoomRatioY = owner.ZoomYParamDisp;
                return;
            }
        }

        /// <summary>
        /// Recomputes zoom, ViewArea and scroll bar state. The zoom is first taken from the
        /// previous ViewArea to estimate the drawn size, the bars are decided, and the zoom is
        /// computed again from the final area.
        /// </summary>
        internal void CalculateLayout()
        {
            dMode_Set_Params(owner.DisplayModeSize);
            // Adding 0.5 before Convert.ToInt32 rounds the estimated drawn size to the nearest
            // pixel.
            int Img_WX = Convert.ToInt32(owner.X_LEN * owner.ZoomRatioX + 0.5);
            int Img_HY = Convert.ToInt32(owner.Y_LEN * owner.ZoomRatioY + 0.5);

            ClientFrame = owner.ClientRectangle;
            ViewArea = GetViewArea();
            // The estimate shrinks by twice the border before being compared with the view.
            if (owner.ImagesBorder)
            {
                Img_WX -= BorderWidth * 2;
                Img_HY -= BorderWidth * 2;
            }
            Rectangle TConv_rect = ViewArea;
            int ViewArea_Left = TConv_rect.Left;
            int ViewArea_Top = TConv_rect.Top;
            int ViewArea_Width = TConv_rect.Width;
            int ViewArea_Height = TConv_rect.Height;
            // Scroll bars are considered only for ActualSize and the fit modes when scroll bars
            // are enabled or bContinues is set; otherwise both are hidden.
            if ((owner.ScrollBarsEnabled || owner.bContinues) &&
                (owner.DisplayModeSize == DisplayMode.ActualSize || owner.DisplayModeSize == DisplayMode.FitToHeight || owner.DisplayModeSize == DisplayMode.FitToWidth))
            {
                // スクロールバーの大きさ基準
                for (int counter = 0; counter <= 1; counter++)
                {
                    // Two passes, because one bar can take enough room to need the other. A
                    // 400×300 view with a 390×310 image needs only the vertical bar first; with a
                    // 17-pixel bar the area becomes 383×300, and the second pass turns on the
                    // horizontal bar.
                    if (owner.DisplayModeSize != DisplayMode.FitToWidth)
                    {
                        if (TConv_rect.Width >= Img_WX)
                        {
                            owner.HScrollBar_Bol = false;
                        }
                        else
                        {
                            owner.HScrollBar_Bol = true;
                            owner.HScrollControl.Minimum = 0;
                        }
                    }
                    if (owner.DisplayModeSize != DisplayMode.FitToHeight)
                    {
                        if (TConv_rect.Height >= Img_HY)
                        {
                            owner.VScrollBar_Bol = false;
                        }
                        else
                        {
                            owner.VScrollBar_Bol = true;
                            owner.VScrollControl.Minimum = 0;
                        }
                    }
                    // GetScrollViewArea always starts from ViewArea, so each pass subtracts the
                    // bars from the unreduced area rather than subtracting them twice.
                    TConv_rect = GetScrollViewArea();
                }

                // 表示用画像の大きさとスクロールバーの表示の有無でスクロールバーの有効化を判断する
                if (TConv_rect.Width >= Img_WX)
                {
                    // A bar that is not needed is hidden and its value reset to 0.
                    owner.HScrollControl.Hide();
                    owner.HScrollControl.Value = 0;
                }
                else if (owner.DisplayModeSize != DisplayMode.FitToWidth)
                {
                    // In FitToHeight, when the image scaled to the reduced height still fits the
                    // width, the full area is restored and the horizontal bar hidden.
                    if (owner.DisplayModeSize == DisplayMode.FitToHeight && owner.ScrollBarsEnabled && (float)owner.X_LEN * (float)TConv_rect.Height / owner.Y_LEN <= TConv_rect.Width)
                    {
                        TConv_rect = new Rectangle(ViewArea_Left, ViewArea_Top, ViewArea_Width, ViewArea_Height);
                        owner.HScrollControl.Hide();
                    }
                    else if (owner.ScrollBarsEnabled)
                    {
                        owner.HScrollControl.Show();
                    }
                    else
                    {
                        owner.HScrollControl.Hide();
                    }
                }
                if (TConv_rect.Height >= Img_HY)
                {
                    owner.VScrollControl.Hide();
                    owner.VScrollControl.Value = 0;
                }
                else if (owner.DisplayModeSize != DisplayMode.FitToHeight)
                {
                    // FitToWidth counterpart for the vertical bar.
                    if (owner.DisplayModeSize == DisplayMode.FitToWidth && owner.ScrollBarsEnabled && (float)owner.Y_LEN * (float)TConv_rect.Width / owner.X_LEN <= TConv_rect.Height)
                    {
                        TConv_rect = new Rectangle(ViewArea_Left, ViewArea_Top, ViewArea_Width, ViewArea_Height);
                        owner.VScrollControl.Hide();
                    }
                    else if (owner.ScrollBarsEnabled)
                    {
                        owner.VScrollControl.Show();
                    }
                    else
                    {
                        owner.VScrollControl.Hide();
                    }
                }

                // ViewArea is committed only after both bars are settled.
                ViewArea = TConv_rect;
            }
            else
            {
                owner.HScrollControl.Hide();
                owner.VScrollControl.Hide();
            }
            // The second zoom calculation makes the fit modes match the area left after the scroll
            // bars.
            dMode_Set_Params(owner.DisplayModeSize);
        }

        /// <summary>
        /// Derives the image area from ClientFrame: border inset, then the ruler margin. It also
        /// updates the owner's x_users/y_users as (size + 1) / zoom.
        /// </summary>
        private Rectangle GetViewArea()
        {
            Rectangle area = new Rectangle(0, 0, 0, 0);
            SetBorderWidth(owner.AppearanceStyle_Settings);
            // A border insets each side: client (0,0,300,200) with border 2 gives (2,2,296,196).
            if (owner.ImagesBorder)
            {
                area.X = BorderWidth;
                area.Y = BorderWidth;
                area.Width = ClientFrame.Right - BorderWidth * 2;
                area.Height = ClientFrame.Bottom - BorderWidth * 2;
            }
            else
            {
                // 罫線用の太さ分のオフセットを作らない
                area = ClientFrame;
            }
            // 画像余白……ルーラー用の余白もこの時点で確保しておく
            if (owner.RulerVisibleType != RulerVisible.RULER_TYPE_NONE)
            {
                // The ruler margin is taken only at the left and top, so the area moves by 20 and
                // shrinks by 20.
                area.X += Xframe;
                area.Y += Xframe;
                area.Width -= Xframe;
                area.Height -= Xframe;
            }
            // x_users/y_users are updated only for positive zoom; a conversion failure leaves the
            // previous values.
            if (owner.ZoomRatioX > 0 && owner.ZoomRatioY > 0)
            {
                try
                {
                    owner.x_users = Convert.ToInt32((area.Width + 1) / owner.ZoomRatioX);
                    owner.y_users = Convert.ToInt32((area.Height + 1) / owner.ZoomRatioY);
                }
                catch
                {
                }
            }
            return area;
        }

        /// <summary>
        /// Removes the scroll bar room from ViewArea according to the HScrollBar_Bol/VScrollBar_Bol
        /// flags, whether or not the bars are visible yet, and only when scroll bars are enabled.
        /// </summary>
        private Rectangle GetScrollViewArea()
        {
            Rectangle area = new Rectangle(0, 0, 0, 0);
            int VScrollBarWidth;
            // The flags from the current pass decide the subtraction, which is how the two-pass
            // loop in CalculateLayout sees the other bar.
            if (owner.ScrollBarsEnabled && owner.VScrollBar_Bol)
                VScrollBarWidth = owner.VScrollControl.Width;
            else
                VScrollBarWidth = 0;
            int HScrollBarHeight;
            if (owner.ScrollBarsEnabled && owner.HScrollBar_Bol)
                HScrollBarHeight = owner.HScrollControl.Height;
            else
                HScrollBarHeight = 0;
            area.X = ViewArea.Left;
            area.Y = ViewArea.Top;
            if (owner.ScrollBarsEnabled)
            {
                area.Width = ViewArea.Width - VScrollBarWidth;
                area.Height = ViewArea.Height - HScrollBarHeight;
            }
            else
            {
                area.Width = ViewArea.Width;
                area.Height = ViewArea.Height;
            }
            if (owner.ZoomRatioX > 0 && owner.ZoomRatioY > 0)
            {
                try
                {
                    owner.x_users = Convert.ToInt32((area.Width + 1) / owner.ZoomRatioX);
                    owner.y_users = Convert.ToInt32((area.Height + 1) / owner.ZoomRatioY);
                }
                catch
                {
                }
            }
            return area;
        }

        /// <summary>
        /// Keeps ImageRect inside the image before a refresh. Any mode other than ActualSize simply
        /// covers the whole image.
        /// </summary>
        internal void ClampDisplayRect()
        {
            // Width and Height are set to the lengths minus 1.
            if (owner.DisplayModeSize != DisplayMode.ActualSize)
            {
                this.ImageRect.X = 0;
                this.ImageRect.Y = 0;
                this.ImageRect.Width = owner.X_LEN - 1;
                this.ImageRect.Height = owner.Y_LEN - 1;
                return;
            }
            // Negative origins are pulled back to 0 first.
            if (this.ImageRect.Left < 0)
                this.ImageRect.X = 0;
            if (this.ImageRect.Top < 0)
                this.ImageRect.Y = 0;
            this.ImageRect.Width = owner.x_users - 1;
            this.ImageRect.Height = owner.y_users - 1;
            // A rectangle running past the scaled width is pulled back: with X_LEN 1000, zoom 1,
            // x_users 400 and X 800, Width becomes 199 so Right is 999, then X becomes 999 − 400 +
            // 1 = 600.
            if (this.ImageRect.Right > Convert.ToInt32(owner.X_LEN * owner.ZoomXParamDisp) - 1)
            {
                this.ImageRect.Width = Convert.ToInt32(owner.X_LEN * owner.ZoomXParamDisp) - this.ImageRect.Left - 1;
                this.ImageRect.X = this.ImageRect.Right - owner.x_users + 1;
                if (this.ImageRect.Left < 0)
                {
                    this.ImageRect.X = 0;
                }
            }
            // Same pull-back for the bottom edge using Y_LEN, ZoomYParamDisp and y_users.
            if (this.ImageRect.Bottom > Convert.ToInt32(owner.Y_LEN * owner.ZoomYParamDisp) - 1)
            {
                this.ImageRect.Height = Convert.ToInt32(owner.Y_LEN * owner.ZoomYParamDisp) - this.ImageRect.Top - 1;
                this.ImageRect.Y = this.ImageRect.Bottom - owner.y_users + 1;
                if (this.ImageRect.Top < 0)
                {
                    this.ImageRect.Y = 0;
                }
            }
        }

        /// <summary>
        /// Fills a background and then draws the frame border over it, in that order.
        /// </summary>
        internal void DrawBackground(Graphics dr, Rectangle dest, bool AppState)
        {
            FillBackground(dr, dest, AppState);
            DrawFrameBorder(dr, dest);
        }

        /// <summary>
        /// Draws nothing unless ImagesBorder is set.
        /// </summary>
        private void DrawFrameBorder(Graphics dr, Rectangle dest)
        {
            if (!owner.ImagesBorder)
                return;
            DrawBorder(dr, dest, owner.AppearanceStyle_Settings);
        }

        /// <summary>
        /// Fills either the whole dest or only the strips of dest around Panel_rect, using a hatch
        /// or solid BackColor brush.
        /// </summary>
        private void FillBackground(Graphics dr, Rectangle dest, bool fillAll)
        {
            Rectangle drawn = owner.Panel_rect;
            Rectangle part;
            HatchBrush hatch;
            // With a background image the hatch gets a transparent background, so the image shows
            // between the hatch lines.
            if (owner.BackgroundImage == null)
            {
                hatch = new HatchBrush(HatchStyle.DiagonalCross, owner.InvalidHatchColor, owner.BackColor);
            }
            else
            {
                hatch = new HatchBrush(HatchStyle.DiagonalCross, owner.InvalidHatchColor, Color.Transparent);
            }
            SolidBrush back = new SolidBrush(owner.BackColor);
            // With TransparentHatch and isBitFilled false nothing is filled.
            if (!owner.isBitFilled() && owner.HatchPattern == HatchPattern.TransparentHatch)
            {
                return;
            }
            Brush fill;
            if (owner.HatchPattern != HatchPattern.None)
                fill = hatch;
            else
                fill = back;

            // fillAll paints dest in one call; otherwise four strips are filled, each only when it
            // has room.
            if (fillAll)
            {
                dr.FillRectangle(fill, new Rectangle(dest.Left, dest.Top, dest.Width, dest.Height));
            }
            else
            {
                // 画像の左側
                part = dest;
                // The left and top strips span the full height or width of dest, so they overlap
                // at the corner.
                part.Width = drawn.Left - dest.Left;
                if (drawn.Left > part.Left)
                {
                    dr.FillRectangle(fill, new Rectangle(part.Left, part.Top, part.Width, part.Height));
                }
                // 画像の上側
                part = dest;
                part.Height = drawn.Top - dest.Top;
                if (drawn.Top > part.Top)
                {
                    dr.FillRectangle(fill, new Rectangle(part.Left, part.Top, part.Width, part.Height));
                }
                // 画像の右側
                part = dest;
                // The right strip starts at the image's right edge, moved to dest.Left if that
                // edge lies further left, and keeps dest's width.
                part.X = drawn.Right;
                if (part.X < dest.Left)
                {
                    part.X = dest.Left;
                }
                if (drawn.Right < part.Right)
                {
                    dr.FillRectangle(fill, new Rectangle(part.Left, part.Top, part.Width, part.Height));
                }
                // 画像の下側
                part = dest;
                part.Y = drawn.Bottom;
                if (part.Y < dest.Top)
                {
                    part.Y = dest.Top;
                }
                if (drawn.Bottom < part.Bottom)
                {
                    dr.FillRectangle(fill, new Rectangle(part.Left, part.Top, part.Width, part.Height));
                }
            }
            hatch.Dispose();
            back.Dispose();
        }

        /// <summary>
        /// Zooms so that the given image rectangle fills the view, centred on it, in ActualSize
        /// mode. Returns false for a rectangle with zero or negative width or height, and true
        /// otherwise, even if RefreshView fails.
        /// </summary>
        internal bool ZoomToRectangle(int left, int top, int right, int bottom)
        {
            owner.bFitXCenter = true;
            int width = right - left;
            int height = bottom - top;
            // An empty rectangle returns false, but bFitXCenter has already been set.
            if (width < 1 || height < 1)
            {
                return false;
            }
            // Switching to ActualSize makes CalculateLayout take the zoom from
            // ZoomXParamDisp/ZoomYParamDisp.
            owner.DisplayModeSize = DisplayMode.ActualSize;
            // Two passes, so the second sees the scroll bars caused by the new zoom. A 400×300
            // view and a 200×100 rectangle give ratios 2 and 3, so the smaller, 2, is used on both
            // axes to keep the whole rectangle visible.
            for (int count = 0; count <= 1; count++)
            {
                CalculateLayout();
                double ratioX = (float)ViewArea.Width / (float)width;
                double ratioY = (float)ViewArea.Height / (float)height;
                owner.ZoomXParamDisp = Math.Min(ratioX, ratioY);
                owner.ZoomYParamDisp = Math.Min(ratioX, ratioY);
            }
            // The centre is stored in image coordinates for GetCenteredScrollX/Y.
            owner.ZoomCenterX = Convert.ToInt32((right + left) / 2.0);
            owner.ZoomCenterY = Convert.ToInt32((top + bottom) / 2.0);
            // Clearing the saved offsets makes GetCenteredScrollX/Y compute from the new centre
            // instead of reusing the old position.
            owner.PreDisplayPositX = 0;
            owner.PreDisplayPositY = 0;
            owner.DrawImgWidth = Convert.ToInt32(owner.X_LEN * owner.ZoomXParamDisp);
            owner.DrawImgHeight = Convert.ToInt32(owner.Y_LEN * owner.ZoomYParamDisp);
            // Selects the unclamped centring formula for the next paint; PaintImage clears the
            // flag afterwards.
            owner.bFitXCenter = true;
            // The overview pan window is shown only when an overview handle exists and the mode is
            // still ActualSize after the refresh.
            RefreshView();
            if (owner.OverviewHandle != IntPtr.Zero && owner.DisplayModeSize == DisplayMode.ActualSize)
            {
                owner.panWindow.Show(true);
            }
            return true;
        }
    }
}
