using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CropTools;

namespace Gartavan.ImageKit.Win
{
	/// <summary>
	/// ImageKit control: holds the image, draws it through ImageCanvas and owns the front objects
	/// File, Effect, Scan, Layer, the pan window, the magnifier and the crop tools.
	/// </summary>
	[LicenseProvider(typeof(RegistryLicenseProvider))]
	public partial class ImageKit : UserControl
	{
		#region fields

		private License license;
		private CFile file;
		private CEffect effect;
		private CScan scan;
		private CVector vector;
		private CLayer[] layers;
		private CMagnifier magnifier;

		internal CropController cropController;
		internal ScrollBarController scrollController;
		internal TooltipController tooltipController;
		internal ImageCanvas canvas;
		internal CoordinateMapper mapper;

		/// <summary>
		/// The one error store. ErrorStatus, er_ErrorStatus, errstatus, ou and setError all read
		/// and write it.
		/// </summary>
		private Error errorStatus = Error.Success;

		/// <summary>
		/// The current image (page −1).
		/// </summary>
		internal Image currentImage;

		#endregion

		#region events

		/// <summary>
		/// Raised when an operation fails; ErrorStatus holds the reason.
		/// </summary>
		public event EventHandler ImageError;
		public event EventHandler<FileEventArgs> FileLoad;
		public event EventHandler<FileEventArgs> FileLoaded;
		public event EventHandler<FileEventArgs> FileSave;
		public event EventHandler<FileEventArgs> FileSaved;
		public event ProgressEventHandler Progress;
		public event EventHandler<DispEventArgs> Disp;
		public event EventHandler<DispEventArgs> ImageReDraw;
		public event EventHandler<ScrollDispEventArgs> ScrollDisp;
		public event EventHandler<PointEventArgs> PWMouseDown;
		public event EventHandler<MouseButtonEventArgs> ImageMouseDown;
		public event EventHandler<MouseButtonEventArgs> ImageMouseMove;
		public event EventHandler<MouseButtonEventArgs> ImageMouseUp;
		public event EventHandler StartRasterToVector;
		public event EventHandler StartVectorToRaster;
		public event EventHandler EndVectorToRaster;
		public event EventHandler<BeforeScanEventArgs> BeforeScan;
		public event EventHandler<AfterScanEventArgs> AfterScan;
		public event ProgressEventHandler Scanning;

		#endregion

		#region constructor

		public ImageKit()
		{
			// Run time grants without the registry; a refusal sets the flags CFile and CScan
			// read, and every call of theirs then fails with its licence error.
			try
			{
				license = LicenseManager.Validate(typeof(ImageKit), this);
				mb_Licensed = false;
			}
			catch (LicenseException)
			{
				mb_Licensed = true;
			}
			RegisterStatus = mb_Licensed;

			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
			this.BackColor = SystemColors.Control;

			hScrollBar = new HScrollBar();
			vScrollBar = new VScrollBar();
			hScrollBar.Dock = DockStyle.Bottom;
			vScrollBar.Dock = DockStyle.Right;
			hScrollBar.Visible = false;
			vScrollBar.Visible = false;
			hScrollBar.Scroll += new ScrollEventHandler(OnHScroll);
			vScrollBar.Scroll += new ScrollEventHandler(OnVScroll);
			this.Controls.Add(hScrollBar);
			this.Controls.Add(vScrollBar);

			wpLook = new EditLook(this);
			rect_sml = new MarkerRect(this);
			ImageMask = new MaskPainter(this);
			mapper = new CoordinateMapper(this);
			canvas = new ImageCanvas(this);
			cropController = new CropController(this);
			scrollController = new ScrollBarController(this);
			tooltipController = new TooltipController(this);

			file = new CFile(this);
			effect = new CEffect(this);
			scan = new CScan(this);
			vector = new CVector(this);
			layers = new CLayer[mcATTR_COUNT];
			panWindow = new CPanWindow(this);
			magnifier = new CMagnifier(this);
			defaultCursor = Cursors.Default;
			moveCursor = Cursors.SizeAll;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (license != null) license.Dispose();
				license = null;
				if (canvas != null) canvas.Dispose();
				if (cropController != null) cropController.Dispose();
				if (scrollController != null) scrollController.Dispose();
				if (tooltipController != null) tooltipController.Dispose();
				if (file != null) file.Dispose();
				if (effect != null) effect.Dispose();
				if (scan != null) scan.Dispose();
				if (panWindow != null) panWindow.Dispose();
				if (magnifier != null) magnifier.Dispose();
				canvas = null;
				cropController = null;
			}
			base.Dispose(disposing);
		}

		#endregion

		#region front objects

		public CFile File { get { return file; } }
		public CEffect Effect { get { return effect; } }
		public CScan Scan { get { return scan; } }
		public CExif Exif { get { return file.Exif; } }
		public CVector Vector { get { return vector; } }
		public CPanWindow PanWindow { get { return panWindow; } }
		public CMagnifier Magnifier { get { return magnifier; } }

		/// <summary>
		/// One of the 100 layers drawn over the image.
		/// </summary>
		public CLayer Layer(int index)
		{
			if (index < 0 || index >= mcATTR_COUNT)
			{
				ErrorStatus = Gartavan.ImageKit.Error.ParameterError;
				return null;
			}
			if (layers[index] == null)
			{
				layers[index] = new CLayer(this);
				layers[index].Index = index;
			}
			return layers[index];
		}

		#endregion

		#region error status

		/// <summary>
		/// Result of the last operation.
		/// </summary>
		public Error ErrorStatus
		{
			get { return errorStatus; }
			set { errorStatus = value; }
		}
		internal Error er_ErrorStatus { get { return errorStatus; } set { errorStatus = value; } }
		internal Error errstatus { get { return errorStatus; } set { errorStatus = value; } }
		internal Error ou { get { return errorStatus; } set { errorStatus = value; } }
		internal Error setError { get { return errorStatus; } set { errorStatus = value; } }

		/// <summary>
		/// Raises Error for a failure; success raises nothing.
		/// </summary>
		internal void OnError(Error e)
		{
			errorStatus = e;
			if (e != Gartavan.ImageKit.Error.Success && ImageError != null)
			{
				ImageError(this, EventArgs.Empty);
			}
		}

		internal void SetErrorStatus(Error e) { OnError(e); }
		internal void OnBeforeScan(BeforeScanEventArgs e) { if (BeforeScan != null) BeforeScan(this, e); }
		internal void OnAfterScan(AfterScanEventArgs e) { if (AfterScan != null) AfterScan(this, e); }
		internal void OnScanning(ProgressEventArgs e) { if (Scanning != null) Scanning(this, e); }

		/// <summary>
		/// Redraws this linked view from its source control.
		/// </summary>
		internal void RedrawLinkedView(ImageKit source, bool redraw) { if (redraw) Refresh(); }

		internal void OnProgress(ProgressEventArgs e) { if (Progress != null) Progress(this, e); }
		internal void OnFileLoad(FileEventArgs e) { if (FileLoad != null) FileLoad(this, e); }
		internal void OnFileLoaded(FileEventArgs e) { if (FileLoaded != null) FileLoaded(this, e); }
		internal void OnFileSave(FileEventArgs e) { if (FileSave != null) FileSave(this, e); }
		internal void OnFileSaved(FileEventArgs e) { if (FileSaved != null) FileSaved(this, e); }
		internal void OnStartRasterToVector(EventArgs e) { if (StartRasterToVector != null) StartRasterToVector(this, e); }
		internal void OnStartVectorToRaster(EventArgs e) { if (StartVectorToRaster != null) StartVectorToRaster(this, e); }
		internal void OnEndVectorToRaster(EventArgs e) { if (EndVectorToRaster != null) EndVectorToRaster(this, e); }
		internal void onDisp(DispEventArgs e) { if (Disp != null) Disp(this, e); }
		internal void RaiseReDraw(DispEventArgs e) { if (ImageReDraw != null) ImageReDraw(this, e); }
		internal void onScrollDisp(ScrollDispEventArgs e) { if (ScrollDisp != null) ScrollDisp(this, e); }
		internal void OnPWMouseDown(PointEventArgs e) { if (PWMouseDown != null) PWMouseDown(this, e); }

		#endregion

		#region licence

		/// <summary>
		/// true when the licence check refused this control: CFile then fails with ERROR_LICENSED.
		/// </summary>
		internal bool mb_Licensed;

		/// <summary>
		/// true when the licence check refused this control: CScan then fails with ErrRegNone.
		/// </summary>
		internal bool RegisterStatus;

		/// <summary>
		/// Licence and ready check of the editing and crop paths.
		/// </summary>
		internal bool b()
		{
			return !mb_Licensed;
		}

		#endregion

		#region image

		/// <summary>
		/// The current image; setting it shows it.
		/// </summary>
		public Image Image
		{
			get { return currentImage == null ? null : (Image)currentImage.Clone(); }
			set
			{
				ReplaceImage(value == null ? null : (Image)value.Clone());
			}
		}

		/// <summary>
		/// Replaces the current image and redraws.
		/// </summary>
		internal bool ReplaceImage(Image img)
		{
			// The old image is not disposed here: CEffect and CFile still hold it and dispose it
			// themselves.
			currentImage = img;
			PreDisplayPositX = 0;
			PreDisplayPositY = 0;
			if (canvas != null)
			{
				canvas.ImageRect = Rectangle.Empty;
				if (img != null)
				{
					canvas.CreateReducedImage();
				}
			}
			cropController.ResetCropState();
			IsSaveBackImage = true;
			Invalidate();
			if (panWindow != null && panWindow.Visible) panWindow.PWDraw();
			return true;
		}

		internal bool StoreMemImage(Image img)
		{
			// CFile disposes the image it stores after a plane load: the control keeps its own copy.
			ReplaceImage(img == null ? null : (Image)img.Clone());
			return img != null;
		}

		internal void AllocMultiImageMem()
		{
			mi_Image = new Image[mcMAX_PAGE];
			mi_ImageMemLocated = new int[mcMAX_PAGE];
			mi_MultiPageWidth = new int[mcMAX_PAGE];
			mi_MultiPageHeight = new int[mcMAX_PAGE];
		}


		internal bool StoreMultiImage(Image img, int index)
		{
			if (index < 0 || index >= mi_Image.Length)
			{
				return false;
			}
			mi_Image[index] = img == null ? null : (Image)img.Clone();
			mi_ImageMemLocated[index] = img == null ? 0 : 1;
			if (img != null)
			{
				mi_MultiPageWidth[index] = img.Width;
				mi_MultiPageHeight[index] = img.Height;
			}
			return img != null;
		}

		/// <summary>
		/// Fits a w x h image into a page of pageW x pageH, keeping its aspect.
		/// </summary>
		internal void GetDestImageSize(int pageH, int pageW, int w, int h, ref int dstW, ref int dstH)
		{
			if (w < 1 || h < 1 || pageW < 1 || pageH < 1)
			{
				dstW = w;
				dstH = h;
				return;
			}
			double r = Math.Min((double)pageW / w, (double)pageH / h);
			dstW = Math.Max(1, (int)(w * r));
			dstH = Math.Max(1, (int)(h * r));
		}

		#endregion

		#region display

		/// <summary>
		/// How the image is fitted to the control.
		/// </summary>
		public DisplayMode DisplayModeSize
		{
			get { return displayMode; }
			set
			{
				displayMode = value;
				HScrollBar_Bol = VScrollBar_Bol = false;
				PreDisplayPositX = 0;
				PreDisplayPositY = 0;
				Invalidate();
			}
		}
		private DisplayMode displayMode = DisplayMode.Scale;

		/// <summary>
		/// Zoom of ActualSize (1 = one image pixel per screen pixel).
		/// </summary>
		public double Zoom
		{
			get { return ZoomXParamDisp; }
			set
			{
				if (value <= 0)
				{
					ErrorStatus = Gartavan.ImageKit.Error.ParameterError;
					return;
				}
				ZoomXParamDisp = ZoomYParamDisp = value;
				PreDisplayPositX = 0;
				PreDisplayPositY = 0;
				Invalidate();
			}
		}

		/// <summary>
		/// Shows the rectangle of the image as large as it fits (switches to ActualSize).
		/// </summary>
		public bool ZoomToRectangle(int left, int top, int right, int bottom)
		{
			bool ok = canvas.ZoomToRectangle(left, top, right, bottom);
			if (ok && errorStatus == Gartavan.ImageKit.Error.NG) errorStatus = Gartavan.ImageKit.Error.Success;
			return ok;
		}

		/// <summary>
		/// Draws the image again; fails on an empty control.
		/// </summary>
		public bool Display()
		{
			bool ok = canvas.RefreshView();
			if (!ok) OnError(errorStatus);
			else errorStatus = Gartavan.ImageKit.Error.Success;
			return ok;
		}

		/// <summary>
		/// Screen position of image pixel (0,0).
		/// </summary>
		internal Point ImageOrigin
		{
			get
			{
				Rectangle r = Panel_rect;
				if (DisplayModeSize == DisplayMode.Scale || DisplayModeSize == DisplayMode.Stretch)
					return r.Location;
				return new Point(r.X - canvas.ImageRect.X, r.Y - canvas.ImageRect.Y);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (canvas == null)
			{
				base.OnPaint(e);
				return;
			}
			if (isRectIsZero())
			{
				if (DisplayModeSize == DisplayMode.Scale || DisplayModeSize == DisplayMode.Stretch)
				{
					canvas.UpdateImageLayout(DisplayModeSize == DisplayMode.Stretch);
					if (DisplayModeSize == DisplayMode.Scale && (canvas.DrawWidth != DrawImgWidth || canvas.ScaledBitmap == null))
					{
						canvas.CreateDisplayBitmap();
					}
				}
				else
				{
					canvas.CalculateLayout();
					SetScrollRange(hScrollBar, Convert.ToInt32(X_LEN * ZoomRatioX), canvas.ViewArea.Width);
					SetScrollRange(vScrollBar, Convert.ToInt32(Y_LEN * ZoomRatioY), canvas.ViewArea.Height);
				}
			}
			canvas.PaintImage(e);
			DrawLayers(e.Graphics);
			if (IsWindowPan) panWindow.PWDraw();
			base.OnPaint(e);
		}

		private static void SetScrollRange(ScrollBar bar, int drawn, int view)
		{
			int max = Math.Max(0, drawn - 1);
			bar.Minimum = 0;
			bar.Maximum = max;
			bar.LargeChange = Math.Max(1, Math.Min(view, max + 1));
			bar.SmallChange = Math.Max(1, view / 10);
			if (bar.Value > max) bar.Value = max;
		}

		/// <summary>
		/// Layers are drawn in slot order over the image, at the image's scale.
		/// </summary>
		private void DrawLayers(Graphics g)
		{
			if (currentImage == null) return;
			Point o = ImageOrigin;
			for (int i = 0; i < mcATTR_COUNT; i++)
			{
				if (mpoage[i] == null || !mpbShowImage[i]) continue;
				Rectangle dest = new Rectangle(o.X + (int)(mpiStartX[i] * fZoomRatioX), o.Y + (int)(mpiStartY[i] * fZoomRatioY),
					(int)(mpoage[i].Width * fZoomRatioX), (int)(mpoage[i].Height * fZoomRatioY));
				if (mpbTransparent[i])
				{
					using (Bitmap bm = new Bitmap(mpoage[i]))
					{
						bm.MakeTransparent(Color.FromArgb(mpiTransparentRed[i], mpiTransparentGreen[i], mpiTransparentBlue[i]));
						g.DrawImage(bm, dest);
					}
				}
				else
				{
					g.DrawImage(mpoage[i], dest);
				}
			}
		}

		private void OnHScroll(object sender, ScrollEventArgs e)
		{
			PreDisplayPositX = e.NewValue;
			Invalidate();
		}

		private void OnVScroll(object sender, ScrollEventArgs e)
		{
			PreDisplayPositY = e.NewValue;
			Invalidate();
		}

		#endregion

		#region crop

		/// <summary>
		/// Turns the mouse crop rectangle on or off.
		/// </summary>
		public bool CropEnabled
		{
			get { return cropEnabled; }
			set
			{
				cropEnabled = value;
				cropController.ResetCropState();
				Invalidate();
			}
		}

		/// <summary>
		/// The crop rectangle in image pixels.
		/// </summary>
		public Rectangle CropRectangle
		{
			get { return Rectangle.FromLTRB(Math.Min(cropLeft, cropRight), Math.Min(cropTop, cropBottom), Math.Max(cropLeft, cropRight), Math.Max(cropTop, cropBottom)); }
		}

		#endregion

		#region mouse and keys

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			mouseDownPoint = e.Location;
			if (currentImage != null && (cropEnabled || rn))
			{
				cropController.HandleMouseDown(e.X, e.Y);
				if (cropState == ImageKitEnumState.ROI)
				{
					dragOffsetX = cropRight - mapper.bu(e.X);
					dragOffsetY = cropBottom - mapper.bv(e.Y);
				}
				Invalidate();
			}
			OnMouseDown(new MouseButtonEventArgs(ButtonCode(e.Button), ShiftCode(), e.X, e.Y));
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			CurrentPoint = e.Location;
			if (currentImage != null && (cropEnabled || rn))
			{
				if (e.Button == MouseButtons.Left)
				{
					switch (cropState)
					{
						case ImageKitEnumState.Select:
							int cx = 0, cy = 0;
							cropController.ClampPointToImage(e.X, e.Y, ref cx, ref cy);
							cropRight = mapper.bu(cx);
							cropBottom = mapper.bv(cy);
							break;
						case ImageKitEnumState.ROI:
							cropController.MoveCropArea(e.X, e.Y);
							break;
						case ImageKitEnumState.Strich:
							cropController.HandleMouseDrag(e.X, e.Y);
							break;
					}
					Invalidate();
				}
				else
				{
					cropController.UpdateHoverCursor(e.X, e.Y);
				}
			}
			tooltipController.EnsureToolTip();
			tooltipController.ShowCoordinateTip(e.X, e.Y);
			OnMouseMove(new MouseButtonEventArgs(ButtonCode(e.Button), ShiftCode(), e.X, e.Y));
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (currentImage != null && (cropEnabled || rn) && cropState != ImageKitEnumState.Free)
			{
				// A finished selection is normalised so each pair ascends.
				if (cropRight < cropLeft) { int t = cropLeft; cropLeft = cropRight; cropRight = t; }
				if (cropBottom < cropTop) { int t = cropTop; cropTop = cropBottom; cropBottom = t; }
				cropState = ImageKitEnumState.Free;
				Invalidate();
			}
			OnMouseUp(new MouseButtonEventArgs(ButtonCode(e.Button), ShiftCode(), e.X, e.Y));
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (!vScrollBar.Visible) return;
			scrollController.ScrollVertical(e.Delta > 0 ? 1 : -1);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			switch (e.KeyCode)
			{
				case Keys.Up: if (vScrollBar.Visible) scrollController.ScrollVertical(1); break;
				case Keys.Down: if (vScrollBar.Visible) scrollController.ScrollVertical(-1); break;
				case Keys.PageDown: if (vScrollBar.Visible) scrollController.ScrollVertical(2); break;
				case Keys.PageUp: if (vScrollBar.Visible) scrollController.ScrollVertical(3); break;
				case Keys.Left: if (hScrollBar.Visible) scrollController.ScrollHorizontal(1); break;
				case Keys.Right: if (hScrollBar.Visible) scrollController.ScrollHorizontal(-1); break;
			}
		}

		/// <summary>
		/// Mouse input forwarded from the magnifier, in its own client coordinates.
		/// </summary>
		internal void OnMouseDown(MouseButtonEventArgs e) { if (ImageMouseDown != null) ImageMouseDown(this, e); }
		internal void OnMouseMove(MouseButtonEventArgs e) { if (ImageMouseMove != null) ImageMouseMove(this, e); }
		internal void OnMouseUp(MouseButtonEventArgs e) { if (ImageMouseUp != null) ImageMouseUp(this, e); }

		private static int ButtonCode(MouseButtons b)
		{
			if (b == MouseButtons.Left) return 1;
			if (b == MouseButtons.Right) return 2;
			if (b == MouseButtons.Middle) return 4;
			return 0;
		}

		private static int ShiftCode()
		{
			int k = 0;
			if ((Control.ModifierKeys & Keys.Shift) != 0) k |= 0x01;
			if ((Control.ModifierKeys & Keys.Control) != 0) k |= 0x02;
			if ((Control.ModifierKeys & Keys.Alt) != 0) k |= 0x04;
			return k;
		}

		#endregion
	}
}
