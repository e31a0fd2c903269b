using System;
using System.Drawing;
using System.Windows.Forms;
using CropTools;

namespace Gartavan.ImageKit.Win
{
	/// <summary>
	/// Pan window, layers and magnifier: the members CPanWindow, CLayer and CMagnifier use.
	/// </summary>
	public partial class ImageKit
	{
		#region pan window

		/// <summary>
		/// The pan (overview) window.
		/// </summary>
		internal CPanWindow panWindow;
		internal IntPtr PWHandle;
		internal IntPtr OverviewHandle { get { return PWHandle; } }

		internal string VCaption = "";
		internal bool PWCloseBox = true;
		internal Color VColor = Color.White;
		internal bool PWEnableClick = true;
		internal int PWLeft;
		internal int PWTop;
		internal int PWSize = CPanWindow.PW_SIZE_MIN;
		internal Color PWRectColor = Color.Red;
		internal bool PWReverse;
		internal bool PWShowInTaskbar;
		internal bool PWTopMost = true;
		internal bool PWDispalyImage = true;
		internal int PWWaterMask;
		internal int HighQualityBicubic { get { return InterpolationLevel; } }

		/// <summary>
		/// Image size and the factor from image pixels to the drawn pixels the view scrolls in.
		/// </summary>
		internal int VWidth { get { return X_LEN; } }
		internal int VHeight { get { return Y_LEN; } }
		internal double VGridAlterRatioOfX { get { return fZoomRatioX > 0 ? fZoomRatioX : 1; } }
		internal double VGridAlterRatioOfY { get { return fZoomRatioY > 0 ? fZoomRatioY : 1; } }
		internal int IGridWidth { get { return DrawImgWidth; } }
		internal int IGridHeight { get { return DrawImgHeight; } }
		internal ImageKit ImgCalc { get { return this; } }

		/// <summary>
		/// The part of the drawn image the view shows, in drawn pixels.
		/// </summary>
		internal Rectangle ClientSelectPosition
		{
			get
			{
				bool scrolling = !(DisplayModeSize == DisplayMode.Scale || DisplayModeSize == DisplayMode.Stretch);
				int x = scrolling ? canvas.ImageRect.X : 0;
				int y = scrolling ? canvas.ImageRect.Y : 0;
				return new Rectangle(x, y, Math.Min(Panel_rect.Width, DrawImgWidth), Math.Min(Panel_rect.Height, DrawImgHeight));
			}
		}
		internal Rectangle ImageSizePosition { get { return ClientSelectPosition; } }

		/// <summary>
		/// Pan drag state written by the pan window: a click centres the view on PwAStart, a drag
		/// moves it by PwAEnd − PwLocation from PwSelectAreaOfClient.
		/// </summary>
		internal bool PwWindow;
		internal bool DraingFlag;
		internal Point PwLocation;
		internal Rectangle PwSelectAreaOfClient;
		internal int PwAStartX { set { PreDisplayPositX = Math.Max(0, value); } }
		internal int PwAStartY { set { PreDisplayPositY = Math.Max(0, value); } }
		internal Point PwAEnd
		{
			set
			{
				if (DraingFlag)
				{
					PreDisplayPositX = Math.Max(0, PwSelectAreaOfClient.X + value.X - PwLocation.X);
					PreDisplayPositY = Math.Max(0, PwSelectAreaOfClient.Y + value.Y - PwLocation.Y);
				}
			}
		}
		internal bool IsWindowPan { get { return panWindow != null && panWindow.Visible; } }
		internal Point WindowPan { get { return new Point(PreDisplayPositX, PreDisplayPositY); } }

		/// <summary>
		/// Scrolls the view to pan (drawn pixels) and redraws the pan window.
		/// </summary>
		internal void SetPan(Point pan, bool redraw)
		{
			PreDisplayPositX = pan.X;
			PreDisplayPositY = pan.Y;
			Refresh();
			if (redraw && IsWindowPan) panWindow.PWDraw();
		}

		internal void PWRectReverse()
		{
			IsSaveBackImage = true;
			if (IsWindowPan) panWindow.PWDraw();
		}

		/// <summary>
		/// Shows or hides the pan window; with false only its settings are applied.
		/// </summary>
		internal bool ShowPan(bool show)
		{
			if (currentImage == null)
			{
				OnError(Gartavan.ImageKit.Error.NoImage);
				return false;
			}
			panWindow.SetWindowStyleBase();
			IsSaveBackImage = true;
			if (show)
			{
				if (!panWindow.Visible) ((Control)panWindow).Show();
				PWHandle = panWindow.Handle;
				panWindow.PWDraw();
			}
			else if (panWindow.Visible)
			{
				panWindow.CloseWindow();
				panWindow = new CPanWindow(this);
			}
			errorStatus = Gartavan.ImageKit.Error.Success;
			return true;
		}

		internal void RefreshPanWindowAllImage(bool redraw)
		{
			IsSaveBackImage = true;
			if (redraw && IsWindowPan) panWindow.PWDraw();
		}

		/// <summary>
		/// Set when the pan window has to rebuild its picture of the image.
		/// </summary>
		internal bool IsSaveBackImage = true;

		/// <summary>
		/// Watermark masks drawn on the pan window (100 slots, allocated by LockMask).
		/// </summary>
		internal Image[] VMaskList = new Image[0];
		internal Image[] VWaterMask = new Image[0];
		internal bool[] EditMaskShow = new bool[0];
		internal int[] EditMaskAreaWidth = new int[0];
		internal int[] EditMaskAreaHeight = new int[0];
		internal bool[] EditMaskTransparence = new bool[0];
		internal bool[] IsMaskColor = new bool[0];
		internal int[] RedCompent = new int[0];
		internal int[] GreenCompent = new int[0];
		internal int[] BlueCompent = new int[0];
		internal int[] LeftOfPosition = new int[0];
		internal int[] TopOfPosition = new int[0];
		internal MaskPainter ImageMask;

		internal void LockMask()
		{
			VMaskList = new Image[mcATTR_COUNT];
			VWaterMask = new Image[mcATTR_COUNT];
			EditMaskShow = new bool[mcATTR_COUNT];
			EditMaskAreaWidth = new int[mcATTR_COUNT];
			EditMaskAreaHeight = new int[mcATTR_COUNT];
			EditMaskTransparence = new bool[mcATTR_COUNT];
			IsMaskColor = new bool[mcATTR_COUNT];
			RedCompent = new int[mcATTR_COUNT];
			GreenCompent = new int[mcATTR_COUNT];
			BlueCompent = new int[mcATTR_COUNT];
			LeftOfPosition = new int[mcATTR_COUNT];
			TopOfPosition = new int[mcATTR_COUNT];
		}

		#endregion

		#region layers (CLayer) and magnifier (CMagnifier)

		internal Image[] mpoage = new Image[mcATTR_COUNT];
		internal int[] mpiStartX = new int[mcATTR_COUNT];
		internal int[] mpiStartY = new int[mcATTR_COUNT];
		internal int[] mpiTransparentRed = new int[mcATTR_COUNT];
		internal int[] mpiTransparentGreen = new int[mcATTR_COUNT];
		internal int[] mpiTransparentBlue = new int[mcATTR_COUNT];
		internal bool[] mpbTransparent = new bool[mcATTR_COUNT];
		internal bool[] mpbShowImage = new bool[mcATTR_COUNT];
		internal bool[] mpbShowPanWindowImage = new bool[mcATTR_COUNT];
		internal int[] mpiBitCount = new int[mcATTR_COUNT];
		internal bool[] mpbGray = new bool[mcATTR_COUNT];
		internal int[] mpiImageKind = new int[mcATTR_COUNT];
		internal int[] mpiImageSize = new int[mcATTR_COUNT];
		internal int[] mpiPaletteCount = new int[mcATTR_COUNT];
		internal int[] mpiWidthByte = new int[mcATTR_COUNT];
		internal bool[] mpbBinaryImage = new bool[mcATTR_COUNT];
		internal bool mbBackupOK;
		internal bool mProgressDraw;
		internal bool mbFlip;
		internal bool mbScanCancelFlag = true;
		internal ImageKit mCommonAllFunction { get { return this; } }
		internal Rectangle ImageClientRectangle { get { return ClientRectangle; } }
		internal Rectangle mrctImageClientRectangle { get { return Panel_rect; } }

		/// <summary>
		/// Redraws the control with its layers.
		/// </summary>
		internal void DrawImageKit() { Refresh(); }

		/// <summary>
		/// Stores img in layer slot index and records its attributes.
		/// </summary>
		internal void SetImage(Image img, int index)
		{
			if (index < 0 || index >= mcATTR_COUNT) return;
			mpoage[index] = img;
			if (img == null)
			{
				mpiBitCount[index] = mpiImageSize[index] = mpiPaletteCount[index] = mpiWidthByte[index] = 0;
				mpbBinaryImage[index] = mpbGray[index] = false;
				return;
			}
			int bits = Image.GetPixelFormatSize(img.PixelFormat);
			mpiBitCount[index] = bits;
			mpiWidthByte[index] = ((img.Width * bits + 31) / 32) * 4;
			mpiImageSize[index] = mpiWidthByte[index] * img.Height;
			mpiPaletteCount[index] = bits <= 8 ? img.Palette.Entries.Length : 0;
			mpbBinaryImage[index] = bits == 1;
			mpbGray[index] = img.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppGrayScale;
			mpiImageKind[index] = (int)KindOfImage.RasterImage;
		}

		#endregion
	}
}
