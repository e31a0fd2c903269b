using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CropTools;

namespace Gartavan.ImageKit.Win
{
	/// <summary>
	/// The state the front objects and the drawing helpers read and write on the control, under
	/// the names they use. Where several names mean one thing, the other names forward here.
	/// </summary>
	public partial class ImageKit
	{
		internal const int mcATTR_COUNT = 100;
		internal const int mcMAX_PAGE = 100;

		#region image size and status

		internal int X_LEN { get { return currentImage == null ? 0 : currentImage.Width; } }
		internal int Y_LEN { get { return currentImage == null ? 0 : currentImage.Height; } }
		internal int mnWidth { get { return X_LEN; } }
		internal int mnHeight { get { return Y_LEN; } }
		internal Image srcImage { get { return currentImage; } }
		internal Image mimgImage { get { return currentImage; } }
		internal Image mi_MemImage { get { return currentImage == null ? null : (Image)currentImage.Clone(); } }	// the caller's to dispose
		internal Image OriginalImage { get { return currentImage; } }
		internal bool bImageExists { get { return currentImage != null; } }

		/// <summary>
		/// 0 = no image, 1 = an image is shown.
		/// </summary>
		internal int ImageState { get { return currentImage == null ? 0 : 1; } }

		internal int BitCount { get { return currentImage == null ? 0 : Image.GetPixelFormatSize(currentImage.PixelFormat); } }

		/// <summary>
		/// Whether the layout has an image to place (a picture with both sides above zero).
		/// </summary>
		internal bool isRectIsZero() { return X_LEN > 0 && Y_LEN > 0; }

		/// <summary>
		/// Whether a background image fills the area around the picture.
		/// </summary>
		internal bool isBitFilled() { return BackgroundImage != null; }

		#endregion

		#region pages (CFile, CEffect, CVector)

		/// <summary>
		/// Current page, −1 = the main image.
		/// </summary>
		internal int m_nIndex = -1;
		internal int PageIndex { get { return m_nIndex; } }
		internal Image[] mi_Image = new Image[0];
		internal int[] mi_ImageMemLocated = new int[0];
		internal int[] mi_MultiPageWidth = new int[0];
		internal int[] mi_MultiPageHeight = new int[0];
		internal int m_nPage;
		internal int mi_PageWidth;
		internal int mi_PageHeight;
		internal int mi_Scale = 1;
		internal int mi_PointX;
		internal int mi_PointY;
		internal bool mb_FileChagned;
		internal bool mb_Format16bpp565Enabled;
		internal bool mb_HalfScaleDraftEnabled;
		internal bool mb_ImageMemLocated;
		internal bool mb_OperationDone;
		internal bool mb_RunWorkerAsync;
		internal bool mb_VectorEnabled;
		internal Cursor mr_IconCursor = Cursors.Default;
		internal CFile ImageFile { get { return file; } }

		#endregion

		#region layout read and written by ImageCanvas

		internal double ZoomRatioX = 1;
		internal double ZoomRatioY = 1;
		internal double ZoomXParamDisp = 1;
		internal double ZoomYParamDisp = 1;
		internal double fZoomRatioX = 1;
		internal double fZoomRatioY = 1;
		internal int ZoomCenterX;
		internal int ZoomCenterY;
		internal bool bFitXCenter;
		internal int DrawImgWidth;
		internal int DrawImgHeight;
		internal int PreDisplayPositX;
		internal int PreDisplayPositY;
		internal int x_users;
		internal int y_users;
		internal Rectangle Panel_rect;
		internal bool bStretchExist;
		internal Align initsetAlign = Align.Center;
		internal int LORuler;
		internal int TORuler;
		internal AppearanceStyle AppearanceStyle_Settings = AppearanceStyle.Flat;
		internal bool ImagesBorder;
		internal Color ImagesBorderColor = Color.Black;
		internal HatchPattern HatchPattern = HatchPattern.NonHatch;
		internal HatchPattern InvalidHatchPattern = HatchPattern.NonHatch;
		internal Color InvalidHatchColor = Color.Gray;
		internal int InterpolationLevel = 2;
		internal bool FixImageDispMode;
		internal bool ScrollBarsEnabled = true;
		internal bool HScrollBar_Bol;
		internal bool VScrollBar_Bol;
		internal int ScrollResetMode;
		internal RulerVisible RulerVisibleType = RulerVisible.RULER_TYPE_NONE;
		internal RulerState Ruler = new RulerState();
		internal bool DisableFastDraw;
		internal bool speedReferTime;
		internal Cursor pointerFrame = Cursors.Default;
		internal object TransparentRed = 255;
		internal object TransparentGreen = 255;
		internal object TransparentBlue = 255;
		internal bool AnimationModeVsCode;
		internal bool AnimationVCode;
		internal HScrollBar HScrollControl { get { return hScrollBar; } }
		internal VScrollBar VScrollControl { get { return vScrollBar; } }

		/// <summary>
		/// Drag and wheel state of the scrolling modes.
		/// </summary>
		internal Rectangle LookRect;
		internal Point LookPoint;
		internal Point CurrentPoint;
		internal int CntX;
		internal int CntY;
		internal bool bContinues;
		internal bool bSimpleContinuous;
		internal bool ShowContinue;
		internal bool bMouseScroll;
		internal int wheelAmount;
		internal WheelDirection wheleDirectionType = WheelDirection.Vertical;
		internal WheelDirection ScrollDispDirection = WheelDirection.Disable;

		/// <summary>
		/// Linked pages shown side by side (LinkImages holds them, LinkPageNames their names).
		/// </summary>
		internal bool IsLinkTabImages;
		internal bool bLinkTabImages;
		internal bool bLinkTabImagesContinue;
		internal List<Image> LinkImages = new List<Image>();
		internal List<string> LinkPageNames = new List<string>();
		internal int LinkPageIndex = 1;
		internal string LinkPageName;
		internal int LinkMove;
		internal bool LinkLoop;

		/// <summary>
		/// Loads linked page index (one-based) as the current image.
		/// </summary>
		internal void LoadLinkPage(int index)
		{
			if (index >= 1 && index <= LinkImages.Count)
			{
				currentImage = LinkImages[index - 1];
			}
		}

		/// <summary>
		/// Page overlays (carets) drawn over the image.
		/// </summary>
		internal Image[] PageCaret = new Image[0];
		internal bool[] PageCaretExists = new bool[0];
		internal int[] PageCaretWidth = new int[0];
		internal int[] PageCaretHeight = new int[0];
		internal bool[] bPageCaretTrans = new bool[0];
		internal bool[] bPageCaretTransParent = new bool[0];
		internal int[] CaretR = new int[0];
		internal int[] CaretG = new int[0];
		internal int[] CaretB = new int[0];
		internal int[] CaretX = new int[0];
		internal int[] CaretY = new int[0];

		/// <summary>
		/// Stores a caret image for slot index.
		/// </summary>
		internal void LookCaretImageSet(Image img, int index)
		{
			if (index >= 0 && index < PageCaret.Length)
			{
				PageCaret[index] = img;
			}
		}

		/// <summary>
		/// Marker (selection rectangle of the viewer) state.
		/// </summary>
		internal bool MarkerMode;
		internal int MarkerState;
		internal int MarkerAspect;
		internal int SelStartX;
		internal int SelStartY;
		internal int SelEndX;
		internal int SelEndY;
		internal MarkerRect rect_sml;

		/// <summary>
		/// Edit state of the viewer and of the linked thumbnail views.
		/// </summary>
		internal EditLook wpLook;
		internal bool Bound_Look;
		internal ImageKit rulerBitMain;
		internal ImageKit withThumbLook;
		internal bool bViewThumbnail;
		internal bool bCalledGet_SrcPosit;

		/// <summary>
		/// Redraws this thumbnail view.
		/// </summary>
		internal void ReDraw() { Invalidate(); }

		/// <summary>
		/// Marks that the thumbnail has taken the main view's position.
		/// </summary>
		internal void Get_SrcPosit() { bCalledGet_SrcPosit = true; }

		internal void SetupAnimEventHandler()
		{
			if (!animating && currentImage != null && ImageAnimator.CanAnimate(currentImage))
			{
				ImageAnimator.Animate(currentImage, new EventHandler(OnFrameChanged));
				animating = true;
			}
			AnimationVCode = animating;
		}
		private bool animating;
		private void OnFrameChanged(object sender, EventArgs e) { Invalidate(); }

		internal void PDFpageImageSetEdit(Image img) { ReplaceImage(img); }

		internal void RefreshDrawRedaction(bool redraw) { }

		#endregion

		#region crop tools, scroll bars and linked view

		internal VScrollBar vScrollBar;
		internal HScrollBar hScrollBar;
		internal int hScrollStep = 10;
		internal int vScrollStep = 10;
		internal int vScrollPage = 50;
		internal int hScrollPage = 50;

		/// <summary>
		/// Crop rectangle in image pixels.
		/// </summary>
		internal int cropLeft;
		internal int cropRight;
		internal int cropTop;
		internal int cropBottom;
		/// <summary>
		/// Offset from the pointer to the right and bottom edge of the rectangle or object a drag moves.
		/// </summary>
		internal int dragOffsetX;
		internal int dragOffsetY;
		internal ImageKitEnumState cropState = ImageKitEnumState.Free;
		internal bool cropEnabled;
		/// <summary>
		/// The edges and corners of the crop rectangle take no drag, so it is not resized.
		/// </summary>
		internal bool cropSizeLocked;
		internal bool mb;
		internal bool cropDrawn;
		internal bool nw;
		internal bool oa;
		internal bool rj;
		internal bool oz;
		internal bool lr;
		/// <summary>
		/// Height per width the crop rectangle keeps while resized; 0 = free.
		/// </summary>
		internal float cropAspect;
		internal int rp;
		internal int rq;
		/// <summary>
		/// Client point of the last mouse press; the edit drags measure from it.
		/// </summary>
		internal Point mouseDownPoint;
		/// <summary>
		/// Start point and Panel_rect a linked view records on its source view when an ROI drag starts.
		/// </summary>
		internal Point roiDragStart;
		internal Rectangle roiDragArea;
		internal SizeMode sizeMode;
		internal Cursor defaultCursor;
		internal Cursor moveCursor;
		internal Color roiFrameColor = Color.Red;
		internal Color cropDashColor = Color.Black;
		internal Color cropGapColor = Color.White;

		/// <summary>
		/// Linked view: rn is set on a view that shows a region of sourceView, and sourceView.linkedView points back.
		/// linkScale is the scale between the two.
		/// </summary>
		internal bool rn;
		internal bool rr;
		internal ImageKit sourceView;
		internal ImageKit linkedView;
		internal double linkScale = 1;
		internal bool li;

		/// <summary>
		/// Tooltip unit and resolution (dots per inch) used for mm and inch.
		/// </summary>
		internal LengthUnit toolTipUnit = LengthUnit.None;
		internal double DpiX { get { return currentImage == null ? 0 : currentImage.HorizontalResolution; } }
		internal double DpiY { get { return currentImage == null ? 0 : currentImage.VerticalResolution; } }
		internal LengthUnit ToolTip { get { return toolTipUnit; } }

		/// <summary>
		/// Unit of the coordinate tooltip; None shows none.
		/// </summary>
		public LengthUnit ToolTipUnit
		{
			get { return toolTipUnit; }
			set { toolTipUnit = value; }
		}

		/// <summary>
		/// Fit modes of the linked view; FitPage and above keep the image whole.
		/// </summary>
		public enum SizeMode
		{
			Normal,
			Stretch,
			Zoom,
			FitPage,
		}

		#endregion
	}
}
