/*
 * Shows an enlarged view of the ImageKit's base image and its visible layers in a borderless,
 * topmost form centred on a point. ShowMagnifier places the form and calls SetMagnifier to build
 * its shape and offscreen bitmap, then shows or hides it. Scaling turns a screen point into source
 * offsets for the base image and for each layer, then repaints; DrawResult builds the view in the
 * bitmap and copies it to the form. Mouse moves recentre and rescale the form, and mouse events
 * are forwarded to the ImageKit. A false ShowFlag, a move outside the image area, or the timer
 * after the mouse leaves hides the form and disposes the bitmap.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CropTools;

namespace Gartavan.ImageKit.Win
{
	/// <summary>
	/// ImageKit의 Image를 확대해서 보여주는 돋보기 Class
	/// </summary>
	public class CMagnifier : Form
	{
		#region 변수 선언

		/* User Member */
		private const int	mcATTR_COUNT = 100;
		/// <summary>
		/// Button codes passed as the first argument of MouseButtonEventArgs; each handler sends 0
		/// when no listed button is pressed.
		/// </summary>
		private const int	mcMOUSE_LEFT = 1;
		private const int	mcMOUSE_RIGHT = 2;
		private const int	mcMOUSE_MIDDLE = 4;
		/// <summary>
		/// Bit flags; the key handlers map Shift to the LEFT bit, Control to the RIGHT bit and Alt
		/// to the CENTER bit of mnComnbinationKey.
		/// </summary>
		private const int	mcKEY_CONTROL_LEFT = 0x01;
		private const int	mcKEY_CONTROL_RIGHT = 0x02;
		private const int	mcKEY_CONTROL_CENTER = 0x04;
		private const int	mcKEY_SHIFT = 0x08;
		private const int	mcKEY_ALT = 0x010;
		
		private ImageKit mIK;
		private CoordinateMapper mScreenToReal;
		/// <summary>
		/// Modifier bits rebuilt by KeyDown and cleared by KeyUp, sent with every forwarded mouse
		/// event.
		/// </summary>
		private int		mnComnbinationKey;
		/// <summary>
		/// Mouse and key handlers OR bits into this; KeyUp subtracts the Shift and Control bits.
		/// </summary>
		private int		mnKeyStateCombination;
		private int		mnWidth;
		private int		mnHeight;
		private MagnifierType	mType;
		private bool		mbShowCursor;
		private bool		mbBorder;
		internal bool		isShowing;
		private float		mfScale;
		private System.Drawing.Point	mptScreenStartPoint;
		private System.Drawing.Point	mptMouseMove;
		private Timer		mtmrTimer;
		/// <summary>
		/// Screen position of the ImageKit's origin, sized to the image client area; used to make
		/// screen points ImageKit-relative and to bound mouse moves.
		/// </summary>
		private Rectangle	mrctImageRect;
		private Rectangle	mrctMagnifierClientRectangle;
		/// <summary>
		/// One source offset per layer slot, measured in that layer's own pixels and filled by
		/// Scaling.
		/// </summary>
		private int[]		mpiImageXPosition = new int[mcATTR_COUNT];
		private int[]		mpiImageYPosition = new int[mcATTR_COUNT];
		private int		mnStartX;
		private int		mnStartY;
		/// <summary>
		/// Size of the source area, equal to the magnifier size divided by the scale.
		/// </summary>
		private int		mnSrcWidth;
		private int		mnSrcHeight;
		private Graphics	mgObject;
		private Pen			mpBorder;
		private System.Drawing.SolidBrush	mSolidBrush;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// True while the mouse moves over the form, so LocationChanged does not rescale a second
		/// time after MouseMove has already done so.
		/// </summary>
		private bool		mbMouseMove;
		private System.Drawing.Bitmap mbtImage;
		/// <summary>
		/// Records whether this class hid the system cursor, so that Cursor.Show is only called to
		/// undo an earlier Hide.
		/// </summary>
		private bool mbCursorStatus;
		
		#endregion

		#region 생성자, 소멸자, Dispose
		/// <summary>
		/// Contructor 함수
		/// </summary>
		/// <param name="ik"></param>
		public CMagnifier(ImageKit ik)
		{
			this.InitializeComponent();
			// Together with the empty OnPaintBackground, all drawing comes from Magnifier_Paint
			// and the background is never erased first.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
			this.TopMost = true;
			// Manual placement is needed so that the Left and Top values set in ShowMagnifier take
			// effect.
			this.StartPosition = FormStartPosition.Manual;
			this.FormBorderStyle = FormBorderStyle.None;

			mIK = ik;
			mScreenToReal = new CoordinateMapper(mIK);
			mrctImageRect = new Rectangle(0, 0, 0, 0);
			mbtImage = null;
			mnStartX = 0;
			mnStartY = 0;
			mnSrcWidth = 0;
			mnSrcHeight = 0;
			isShowing = false;
			mbMouseMove = false;
			mbShowCursor = false;
			mbCursorStatus = true;
			mpBorder = new Pen(Color.Black, 1);
			this.Hide();
			// The timer exists once InitializeComponent has run; it only starts from MouseLeave.
			mtmrTimer.Stop();
		}

		/// <summary>
		/// Destructor 함수
		/// </summary>
		~CMagnifier()
		{
			if (mScreenToReal != null)
			{
				mScreenToReal.Dispose();
			}
			mScreenToReal = null;
		}

		/// <summary>
		/// Dispose합니다.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) 
			{
				components.Dispose();
			}
			if (mScreenToReal != null)
			{
				mScreenToReal.Dispose();
			}
			mScreenToReal = null;
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			mtmrTimer = new Timer(this.components);
			this.SuspendLayout();
			// 
			// timer1
			// 
			this.mtmrTimer.Interval = 500;
			this.mtmrTimer.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// Magnifier
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(104, 92);
			this.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "Magnifier";
			this.Text = "Magnifier";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.Magnifier_Paint);
			this.MouseEnter += new System.EventHandler(this.Magnifier_MouseEnter);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Magnifier_MouseUp);
			this.MouseLeave += new System.EventHandler(this.Magnifier_MouseLeave);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Magnifier_KeyUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Magnifier_MouseMove);
			this.LocationChanged += new System.EventHandler(this.Magnifier_LocationChanged);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Magnifier_KeyDown);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Magnifier_MouseDown);
			this.ResumeLayout(false);
		}
		#endregion

		#region 공개용 속성
		/// <summary>
		/// Magnifier 형태 조회/설정.
		/// ellipseMagnifier와Rectangular Magnifiermagnifier 형태가 있습니다.
		/// </summary>
		public MagnifierType Type
		{
			set
			{
				mType = value;
			}
			get
			{
				return mType;
			}
		}

		/// <summary>
		/// Mouse Cursor 보여줌 여부 조회/설정
		/// </summary>
		public bool ShowCursor
		{
			set
			{
				mbShowCursor = value;
			}
			get
			{
				return mbShowCursor;
			}
		}

		/// <summary>
		/// Magnifier Border 표시 여부 조회/설정
		/// </summary>
		public bool Border
		{
			set
			{
				mbBorder = value;
			}
			get
			{
				return mbBorder;
			}
		}
		#endregion

		#region 공개용 메소드
		/// <summary>
		/// Maginifier를 Show/Hide 함.
		/// ShowFlag : Show 여부, x : 표시할 x 좌표, y : 표시할 y 좌표, Scale : 확대 Scale
		/// </summary>
		public bool ShowMagnifier(bool ShowFlag, int x, int y, float Scale)
		{
			Rectangle rct = mIK.mCommonAllFunction.ImageClientRectangle;

			isShowing = ShowFlag;
			if (ShowFlag)
			{
				// The magnifier only works when ToolTip is zero; any other value takes the hide
				// path.
				if ((int)mIK.ToolTip == 0)
				{
					mfScale = Scale;

					// The ImageKit origin in screen coordinates, combined with the client size,
					// gives mrctImageRect.
					mptScreenStartPoint = mIK.PointToScreen(new System.Drawing.Point(0, 0));

					mrctImageRect.X = mptScreenStartPoint.X;
					mrctImageRect.Y = mptScreenStartPoint.Y;
					mrctImageRect.Width = rct.Width;
					mrctImageRect.Height = rct.Height;

					mnWidth = this.Width;
					mnHeight = this.Height;

					this.ClientSize = new System.Drawing.Size(mnWidth, mnHeight);
					// Centres the form on the point, e.g. a point mapped to client x 150 with the
					// ImageKit at screen x 300 and width 104 gives Left = 450 - 52 = 398.
					this.Left = (int)(((double)(mScreenToReal.ConvertXposToScreenXpos(x) + mrctImageRect.Left)) - (Width / 2d));
					this.Top = (int)(((double)(mScreenToReal.ConvertYposToScreenYpos(y) + mrctImageRect.Top)) - (Height / 2d));
					// Each call creates a new bitmap, Region and Graphics.
					SetMagnifier();

					// Shows the form only when it is hidden, a base image exists and
					// mbScanCancelFlag is set; a call while the form is already visible falls to
					// the hide branch.
					if (!this.Visible && mIK.mimgImage != null && mIK.mbScanCancelFlag)
					{
                        Show();
						mtmrTimer.Stop();
					}
					else
					{
						if (mbtImage != null)
						{
							mbtImage.Dispose();
						}
						mtmrTimer.Stop();
						isShowing = false;
						this.Hide();
						mIK.Refresh();
					}

					// Fills parts of the view that lie outside the image.
					mSolidBrush = new SolidBrush(mIK.BackColor);
				}
				else
				{
                    if (mbtImage!=null)
                    { 
					mbtImage.Dispose();
                    }

					mtmrTimer.Stop();
					isShowing = false;
					this.Hide();
					mIK.Refresh();
				}
			}
			else
			{
				if (mbtImage != null)
				{
					mbtImage.Dispose();
				}
				
				mtmrTimer.Stop();
				isShowing = false;
				this.Hide();
				mIK.Refresh();
			}
			// The result is true on every path.
			return true;
		}
		#endregion

		#region 비공개 Method

		private void SetMagnifier()
		{
			mrctMagnifierClientRectangle = new System.Drawing.Rectangle(0, 0, mnWidth, mnHeight);
			mbtImage = new Bitmap(mnWidth, mnHeight);

			System.Drawing.Drawing2D.GraphicsPath Path = new System.Drawing.Drawing2D.GraphicsPath();
			// Only EllipseMagnifier gives an elliptical region; every other type gets the
			// rectangle.
			if (mType == MagnifierType.EllipseMagnifier)
			{
				Path.AddEllipse(mrctMagnifierClientRectangle);
			}
			else
			{
				Path.AddRectangle(mrctMagnifierClientRectangle);
			}

			this.Region = new Region(Path);
			mgObject = this.CreateGraphics();
		}

		private void Scaling(int x, int y)
		{
			// A negative scale leaves the previous offsets in place.
			if (mfScale < 0)
			{
				return;
			}

			// E.g. screen x 450 with image left 300 gives 150, which maps to image x 75; with
			// width 104 and scale 2, 75 - 26 gives a start of 49.
			mnStartX = (int)(((double)mScreenToReal.ConvertScreenXposToXpos(x-mrctImageRect.Left)) - mnWidth / 2d / mfScale);
			mnStartY = (int)(((double)mScreenToReal.ConvertScreenYposToYpos(y-mrctImageRect.Top)) - mnHeight / 2d / mfScale);

			for (int i = 0 ; i < mcATTR_COUNT ; i++)
			{
				// Subtracting the layer's StartX turns the offset into that layer's own pixel
				// position.
				mpiImageXPosition[i] = (int)(((double)mScreenToReal.ConvertScreenXposToXpos(x-mrctImageRect.Left)) - ((double)mIK.mpiStartX[i]) - mnWidth / 2d / mfScale);
				mpiImageYPosition[i] = (int)(((double)mScreenToReal.ConvertScreenYposToYpos(y-mrctImageRect.Top)) - ((double)mIK.mpiStartY[i]) - mnHeight / 2d / mfScale);
			}
			// E.g. 104 / 2 gives 52 source pixels across.
			mnSrcWidth = (int)(mnWidth / mfScale);
			mnSrcHeight = (int)(mnHeight / mfScale);
			this.Refresh();
		}

		private void DrawResult(int startx, int starty, int nSrcWidth, int nSrcHeight)
		{
			int i;
			Graphics g;
			RECT rect;

			g = System.Drawing.Graphics.FromImage(mbtImage);

			try
			{
				g.FillRectangle(mSolidBrush, mrctMagnifierClientRectangle);

				// The whole base image is drawn scaled and shifted so that startx lands at 0, e.g.
				// startx 49, width 400 and scale 2 give Left -98, Right 702 and a drawn width of
				// 800.
				rect.Left	=-(int)(startx*mfScale);
				rect.Right	=(int)((mIK.mnWidth-startx)*mfScale);
				// With mbFlip, Top is larger than Bottom, so the height is negative and the image
				// is drawn mirrored vertically.
				if (mIK.mbFlip)
				{
					rect.Top	=(int)((mIK.mnHeight-starty)*mfScale);
					rect.Bottom	=-(int)(starty*mfScale);
				}
				else
				{
					rect.Top	=-(int)(starty*mfScale);
					rect.Bottom	=(int)((mIK.mnHeight-starty)*mfScale);;
				}
				g.DrawImage(mIK.mimgImage, rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);

				for (i = 0 ; i < mcATTR_COUNT ; i++)
				{
					if (mIK.mpoage[i] != null)
					{
						if (mIK.mpbShowImage[i] == true)
						{
							// Non-binary layers with Transparent set are drawn from a copy with
							// the key colour made transparent; all other layers are drawn
							// directly.
							if (!((bool)mIK.mpbBinaryImage[i]) && (bool)mIK.mpbTransparent[i])
							{
								using(Bitmap bmBitmap = new Bitmap((mIK.mpoage[i])))
								{
									try
									{
										bmBitmap.MakeTransparent(Color.FromArgb(mIK.mpiTransparentRed[i], mIK.mpiTransparentGreen[i], mIK.mpiTransparentBlue[i]));

										// Stretches the layer's source area onto the whole client
										// rectangle; any exception here skips only this layer.
										g.DrawImage(bmBitmap, mrctMagnifierClientRectangle, mpiImageXPosition[i], mpiImageYPosition[i], nSrcWidth, nSrcHeight, GraphicsUnit.Pixel);
									}
									catch
									{
									}
								}
							}
							else
							{
								g.DrawImage(mIK.mpoage[i], mrctMagnifierClientRectangle, mpiImageXPosition[i], mpiImageYPosition[i], nSrcWidth, nSrcHeight, GraphicsUnit.Pixel);
							}
						}
					}
				}

				if (mbBorder)
				{
					if (mType == MagnifierType.RectangleMagnifier)
					{
						// Both borders are inset so they stay inside the form's region.
						g.DrawRectangle(mpBorder, 0, 0, mnWidth-1, mnHeight-1);
					}
					else if (mType == MagnifierType.EllipseMagnifier)
					{
						g.DrawEllipse(mpBorder, 1, 1, mnWidth-2, mnHeight-2);
					}
				}
			}
			finally
			{
				// The Graphics is disposed even if drawing throws.
				if (g != null)
				{
					((IDisposable)g).Dispose();
				}
				g = null;
			}

			// Copies the finished bitmap to the form through the Graphics created in SetMagnifier.
			mgObject.DrawImage(mbtImage, 0, 0);
		}

		private void Magnifier_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The ImageKit is refreshed before the magnified view is drawn over the screen.
			mIK.Refresh();
			DrawResult(mnStartX, mnStartY, mnSrcWidth, mnSrcHeight);
		}

		private void Magnifier_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Rectangle rct = mIK.mrctImageClientRectangle;
			int nMouseButton = 0;
			mbMouseMove = true;
			// Event coordinates are form-relative, so they are converted to screen coordinates to
			// compare with mrctImageRect.
			mptMouseMove = PointToScreen(new System.Drawing.Point(e.X, e.Y));

			// Hides the form once the pointer leaves the image area; the right and bottom edges
			// allow 5 pixels of slack.
			if(mptMouseMove.X < mrctImageRect.Left + rct.Left || mptMouseMove.Y < mrctImageRect.Top + rct.Top ||
				mptMouseMove.X > mrctImageRect.Right - rct.Left + 5 || mptMouseMove.Y > mrctImageRect.Bottom - rct.Top + 5)
			{
				if (mbtImage != null)
				{
					mbtImage.Dispose();
				}
				mtmrTimer.Stop();
				isShowing = false;
				this.Hide();
				mIK.Refresh();
			}
			else
			{
				// Recentres the form on the pointer; LocationChanged then skips its own rescale
				// because mbMouseMove is true.
				this.Left = (int)(((double)(mptMouseMove.X)) - (Width / 2d));
				this.Top = (int)(((double)(mptMouseMove.Y)) - (Height / 2d));
				Scaling(mptMouseMove.X, mptMouseMove.Y);
			}

			if (e.Button == MouseButtons.Left)
			{
				nMouseButton = mcMOUSE_LEFT;
				mnKeyStateCombination |= mcKEY_CONTROL_LEFT;
			}
			if (e.Button == MouseButtons.Right)
			{
				nMouseButton = mcMOUSE_RIGHT;
				mnKeyStateCombination |= mcKEY_CONTROL_RIGHT;
			}
			if (e.Button == MouseButtons.Middle)
			{
				nMouseButton = mcMOUSE_MIDDLE;
				mnKeyStateCombination |= mcKEY_ALT;
			}

			// The coordinates passed on are relative to the magnifier form, not to the ImageKit.
			MouseButtonEventArgs newArgs = new MouseButtonEventArgs(nMouseButton, mnComnbinationKey, e.X, e.Y);
			mIK.OnMouseMove(newArgs);
		}

		private void Magnifier_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int nMouseButton = 0;

			if (e.Button == MouseButtons.Left)
			{
				nMouseButton = mcMOUSE_LEFT;
				mnKeyStateCombination |= mcKEY_CONTROL_LEFT;
			}
			if (e.Button == MouseButtons.Right)
			{
				nMouseButton = mcMOUSE_RIGHT;
				mnKeyStateCombination |= mcKEY_CONTROL_RIGHT;
			}
			if (e.Button == MouseButtons.Middle) 
			{
				nMouseButton = mcMOUSE_MIDDLE;
				mnKeyStateCombination |= mcKEY_ALT;
			}

			MouseButtonEventArgs newArgs = new MouseButtonEventArgs(nMouseButton, mnComnbinationKey, e.X, e.Y);
			mIK.OnMouseDown(newArgs);
		}

		private void Magnifier_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int nMouseButton = 0;

			if (e.Button == MouseButtons.Left)
			{
				nMouseButton = mcMOUSE_LEFT;
				mnKeyStateCombination |= mcKEY_CONTROL_LEFT;
			}

			if (e.Button == MouseButtons.Right)
			{
				nMouseButton = mcMOUSE_RIGHT;
				mnKeyStateCombination |= mcKEY_CONTROL_RIGHT;
			}

			if (e.Button == MouseButtons.Middle)
			{
				nMouseButton = mcMOUSE_MIDDLE;
				mnKeyStateCombination |= mcKEY_ALT;
			}

			MouseButtonEventArgs newArgs = new MouseButtonEventArgs(nMouseButton, mnComnbinationKey, e.X, e.Y);
			mIK.OnMouseUp(newArgs);
		}

		private void Magnifier_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Rebuilt from scratch on every KeyDown.
			mnComnbinationKey = 0;

			if (e.Shift)
			{
				mnComnbinationKey |= mcKEY_CONTROL_LEFT;
				mnKeyStateCombination |= mcKEY_CONTROL_CENTER;
			}

			if (e.Control)
			{
				mnComnbinationKey |= mcKEY_CONTROL_RIGHT;
				mnKeyStateCombination |= mcKEY_SHIFT;
			}

			if (e.Alt)
			{
				mnComnbinationKey |= mcKEY_CONTROL_CENTER;
			}
		}

		private void Magnifier_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Any key release clears all modifier bits.
			mnComnbinationKey = 0;

			if (e.KeyCode == Keys.ShiftKey)
			{
				mnKeyStateCombination -= mcKEY_CONTROL_CENTER;
			}

			if (e.KeyCode == Keys.ControlKey)
			{
				mnKeyStateCombination -= mcKEY_SHIFT;
			}
		}

		private void Magnifier_MouseEnter(object sender, System.EventArgs e)
		{
			// Stops any pending auto-hide while the pointer is over the form, and hides the system
			// cursor unless ShowCursor is set.
			mtmrTimer.Stop();
			if (mbShowCursor)
			{
				if (!mbCursorStatus)
				{
					System.Windows.Forms.Cursor.Show();
					mbCursorStatus = true;
				}
			}
			else
			{
				System.Windows.Forms.Cursor.Hide();
				mbCursorStatus = false;
			}
		}

		private void Magnifier_MouseLeave(object sender, System.EventArgs e)
		{
			// Starts the 500 ms timer so the form hides shortly after the pointer leaves, unless
			// the pointer comes back first.
			mtmrTimer.Start();
			mbMouseMove = false;

			if (!mbCursorStatus)
			{
				System.Windows.Forms.Cursor.Show();
				mbCursorStatus = true;
			}
		}
	
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if (mbtImage != null)
			{
				mbtImage.Dispose();
			}
			isShowing = false;
			this.Hide();
			mtmrTimer.Stop();
			mIK.Refresh();
		}
	
		/// <summary>
		/// OnPaintBackground메소드
		/// </summary>
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
		}

		private void Magnifier_LocationChanged(object sender, System.EventArgs e)
		{
			// Handles moves not made by MouseMove, such as ShowMagnifier setting Left and Top, by
			// rescaling from the form's centre, e.g. Left 398 plus 52 gives 450.
			if (!mbMouseMove)
			{
				int x = (int)(this.Left + (this.Width / 2d));
				int y = (int)(this.Top + (this.Height / 2d));
				
				Scaling(x, y);
			}
		}
		#endregion

	}
}
