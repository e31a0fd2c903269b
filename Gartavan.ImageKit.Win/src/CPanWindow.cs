/*
 * Shows a scaled-down copy of the ImageKit's current image and its layers in a separate form, and
 * marks the part shown in the main view with a rectangle that is either outlined or
 * colour-inverted. Almost every setting lives on the ImageKit instance, and the public properties
 * here only forward to it. Drawing runs PWDraw, then SetWindowStyleUpdate, which rebuilds the
 * cached PanBackImage only while IsSaveBackImage is set and derives PanImage from it, then
 * DrawPan, which paints PanImage through PanGraphics; this class creates PanGraphics only in
 * SetWindowStyleBase, so that must run before any drawing. Mouse handlers map preview points back
 * to source coordinates with RatioOfSize and the grid ratios, write them to the ImageKit and call
 * its Refresh.
 */
namespace Gartavan.ImageKit.Win {
	#region  引用类型

	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.Windows.Forms;
	using Effector = Effect;

	#endregion

	/// <summary>
	/// 全景窗口类
	/// </summary>
	public class CPanWindow : Form {
		#region  字段

		/// <summary>
		/// 预览框的最小值
		/// </summary>
		internal const int PW_SIZE_MIN = 200;

		/// <summary>
		/// 预览框标题栏高度
		/// </summary>
		private const int TITLE_HEIGHT = 100;

		/// <summary>
		/// 引用当前图像处理器实例
		/// </summary>
		private ImageKit CurImageKit;

		/// <summary>
		/// 效果处理对象
		/// </summary>
		private Effector CEffect;

		/// <summary>
		/// 预览窗口的宽度
		/// </summary>
		private int FormWidth;

		/// <summary>
		/// 预览窗口的高度
		/// </summary>
		private int FormHeight;

		/// <summary>
		/// 缩放比率
		/// </summary>
		internal double RatioOfSize;
		/// <summary>
		/// 注释编辑器在预览窗口上绘制时使用的缩放比率（即 RatioOfSize）
		/// </summary>
		internal double m_dSpinRatio { get { return RatioOfSize; } }

		/// <summary>
		/// 方框左位置
		/// </summary>
		private int SelLeft;

		/// <summary>
		/// 方框上位置
		/// </summary>
		private int SelTop;

		/// <summary>
		/// 方框右位置
		/// </summary>
		private int SelRight;

		/// <summary>
		/// 方框下位置
		/// </summary>
		private int SelBottom;

		/// <summary>
		/// 方框宽度
		/// </summary>
		private int SelWidth;

		/// <summary>
		/// 方框高度
		/// </summary>
		private int SelHeight;

		/// <summary>
		/// 保存原光标样式
		/// </summary>
		private Cursor SaveCursor;

		/// <summary>
		/// 光标样式
		/// </summary>
		internal Cursor RectCursor;

		/// <summary>
		/// 预览窗口效果锁定
		/// </summary>
		private bool PWReverseLock;

		/// <summary>
		/// 是否在选框外按下鼠标
		/// </summary>
		private bool PanDraging;

		/// <summary>
		/// 预览窗口中图像的句柄
		/// </summary>
		internal Graphics PanGraphics;

		/// <summary>
		/// 预览图层图像 含矩形反色图像
		/// </summary>
		private Image PanImage;

		/// <summary>
		/// 预览图层图像 不含矩形反色图像
		/// </summary>
		private Image PanBackImage;

		/// <summary>
		/// 预览窗口中的句柄
		/// </summary>
		private IntPtr PanhWnd;

		/// <summary>
		/// 指针
		/// </summary>
		private IntPtr Resource;

		#endregion

		#region  构造函数及析构函数

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="ik">引用当前图像处理器实例</param>
		public CPanWindow(ImageKit ik) {
			InitializeComponent();

			this.CurImageKit = ik;
			this.CEffect = new Effector();

			FormWidth = 0;
			FormHeight = 0;
			RatioOfSize = 1;

			SelLeft = 0;
			SelTop = 0;
			SelRight = 0;
			SelBottom = 0;
			SelWidth = 0;
			SelHeight = 0;

			// CoverCutRect restores this cursor whenever the pointer is off the selection;
			// MouseEnter later replaces it with the default cursor.
			SaveCursor = Cursor;
			RectCursor = System.Windows.Forms.Cursors.SizeAll;
			// MouseDown overwrites this on every left press, so MouseUp clears PwWindow only if it
			// was false before that press.
			PWReverseLock = CurImageKit.PwWindow;
			PanGraphics = null;

			PanImage = null;
			PanBackImage = null;
			PanDraging = false;

			PanhWnd = IntPtr.Zero;
			Resource = IntPtr.Zero;
		}

		/// <summary>
		/// 释放实例
		/// </summary>
		~CPanWindow() {
			// The finalizer only drops the effect reference; the bitmaps are freed in the Closed
			// handler.
			this.CEffect = null;
		}

		/// <summary>
		/// 释放实例资源
		/// </summary>
		/// <param name="disposing">true释放资源 false不释放资源</param>
		protected override void Dispose(bool disposing) {
			// Only the effect reference is released here; PanImage and PanBackImage are disposed
			// when the form closes.
			this.CEffect = null;

			// 传递给基类
			base.Dispose(disposing);
		}

		/// <summary>
		/// 初始化组件
		/// </summary>
		private void InitializeComponent() {
			this.SuspendLayout();
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(268, 214);
			this.Font = new System.Drawing.Font(StringSecurity.VersionInfo.Token(Token.PM75), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			
			this.Name = StringSecurity.VersionInfo.Token(Token.PM76);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ImageKit_Pan_Paint);
			this.Closed += new System.EventHandler(this.ImageKit_Pan_Closed);
			this.MouseEnter += new System.EventHandler(this.ImageKit_Pan_MouseEnter);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ImageKit_Pan_MouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ImageKit_Pan_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ImageKit_Pan_MouseDown);
			this.ResumeLayout(false);

		}
		#endregion

		#region  属性

		/// <summary>
		/// 获取或设置窗口标题
		/// </summary>
		public string Caption {
			get { return CurImageKit.VCaption; }

			set { CurImageKit.VCaption = value; }
		}

		/// <summary>
		/// 获取或设置窗口是否可以关闭
		/// </summary>
		public bool CloseBox {
			get { return CurImageKit.PWCloseBox; }

			set { CurImageKit.PWCloseBox = value; }
		}

		/// <summary>
		/// 获取或设置预览窗口宽高比与图像的宽高比不同区域的填充颜色
		/// </summary>
		public Color Color {
			get { return CurImageKit.VColor; }

			set { CurImageKit.VColor = value; }
		}

		/// <summary>
		/// 获取或设置是否对选框支持滑动
		/// </summary>
		/// <returns>true支持点击移动选框 false只允许在选框内部拖动</returns>
		public bool EnableClick {
			get { return CurImageKit.PWEnableClick; }

			set { CurImageKit.PWEnableClick = value; }
		}

		/// <summary>
		/// 获取或设置预览窗口所在的位置
		/// </summary>
		/// <remarks>预览框左位置</remarks>
		public int PWLeft {
			get { return CurImageKit.PWLeft; }

			set { CurImageKit.PWLeft = value; }
		}

		/// <summary>
		/// 获取或设置预览窗口的大小
		/// </summary>
		/// <remarks>预览框宽度与高度中较大的值</remarks>
		public int PWSize {
			get { return CurImageKit.PWSize; }

			set { CurImageKit.PWSize = value; }
		}

		/// <summary>
		/// 获取或设置预览窗口所在的位置
		/// </summary>
		/// <remarks>预览框上位置</remarks>
		public int PWTop {
			get { return CurImageKit.PWTop; }

			set { CurImageKit.PWTop = value; }
		}

		/// <summary>
		/// 获取或设置选图框方框的颜色,提示:选择这种颜色时最好让用户也能调整，否则颜色重叠时看不见选图框
		/// </summary>
		public Color RectColor {
			get { return CurImageKit.PWRectColor; }

			set { CurImageKit.PWRectColor = value; }
		}

		/// <summary>
		/// 获取或设置选图框的光标样式
		/// </summary>
		public Cursor RectMouseCursor {
			get { return this.RectCursor; }

			set { this.RectCursor = value; }
		}

		/// <summary>
		/// 获取或设置图像是否进行图像反色
		/// </summary>
		/// <returns>true进行图像反色 false不进行处理</returns>
		public bool RectReverse {
			get { return CurImageKit.PWReverse; }

			set {
				CurImageKit.PWReverse = value;

				// When the preview is shown inside the main window, the inversion is applied there
				// with PWRectReverse or removed by resetting the pan with SetPan, and the main
				// view is refreshed; otherwise only this form is redrawn.
				if (CurImageKit.IsWindowPan) {
					if (CurImageKit.PWReverse) {
						CurImageKit.PWRectReverse();//进行矩形反包裹
					} else {
						CurImageKit.SetPan(CurImageKit.WindowPan, true);//不进行矩形反包裹
					}

					CurImageKit.Refresh();
				} else {
					PWDraw();
				}
			}
		}
 
		/// <summary>
		/// 获取或设置预览窗口是否显示在任务栏中
		/// </summary>
		/// <returns>true显示 false不显示</returns>
		public bool PWShowInTaskbar {
			get { return CurImageKit.PWShowInTaskbar; }

			set { CurImageKit.PWShowInTaskbar = value; }
		}

		/// <summary>
		/// 获取或设置是否位于其他窗口之上
		/// </summary>
		public bool PWTopMost {
			get { return CurImageKit.PWTopMost; }

			set { CurImageKit.PWTopMost = value; }
		}
		#endregion

		#region  方法

		/// <summary>
		/// 显示预览窗口
		/// </summary>
		/// <param name="ShowWindow">true 显示窗口 false 不显示窗口，只设定窗口属性</param>
		/// <returns>true 操作成功 false 操作失败</returns>
		public bool Show(bool ShowWindow) {
			return CurImageKit.ShowPan(ShowWindow);
		}

		/// <summary>
		/// 关闭预览窗口
		/// </summary>
		internal void CloseWindow() {
			// Closes only when a handle is registered and the form is visible; the Closed handler
			// then sets PWHandle back to zero.
			if (CurImageKit.PWHandle != IntPtr.Zero && this.Visible) {
				this.Close();
			}
		}

		/// <summary>
		/// 调整预览窗口大小
		/// </summary>
		internal void SetWindowStyleBase() {
			// Manual start position keeps the Left and Top values taken from the ImageKit.
			this.StartPosition = FormStartPosition.Manual;
			this.Left = CurImageKit.PWLeft;
			this.Top = CurImageKit.PWTop;
			this.TopMost = CurImageKit.PWTopMost;
			this.ShowInTaskbar = CurImageKit.PWShowInTaskbar;

			// An empty image stops here, before the divisions below, so the size stays unchanged
			// and PanGraphics is not created.
			if (CurImageKit.VWidth < 1 || CurImageKit.VHeight < 1) {
				return;
			}

			// For a landscape image PWSize is the width. With VWidth 800, VHeight 600 and PWSize
			// 200: FormWidth 200, FormHeight (int)(150 + 0.5) = 150.
			if (CurImageKit.VWidth > CurImageKit.VHeight) {
				// The 123-pixel floor applies only while the close box is shown, and the raised
				// value is written back into PWSize.
				if (CurImageKit.PWSize < 123 && CurImageKit.PWCloseBox) {
					FormWidth = CurImageKit.PWSize = 123;
				} else {
					FormWidth = CurImageKit.PWSize;
				}

				FormHeight = (int)(1.0 * CurImageKit.PWSize * CurImageKit.VHeight / CurImageKit.VWidth + 0.5);
			} else {
				// For a portrait image PWSize is the height. With VWidth 300, VHeight 900 and
				// PWSize 200: FormWidth (int)(66.67 + 0.5) = 67, then FormHeight = 67 * 900 / 300
				// = 201 by integer division; with the close box the width becomes 123 and the
				// height 369, exceeding PWSize.
				FormHeight = CurImageKit.PWSize;
				FormWidth = (int)(1.0 * CurImageKit.PWSize * CurImageKit.VWidth / CurImageKit.VHeight + 0.5);

				if (FormWidth < 123 && CurImageKit.PWCloseBox) {
					FormWidth = CurImageKit.PWSize = 123;
				}

				FormHeight = (FormWidth * CurImageKit.VHeight / CurImageKit.VWidth);
			}

			ClientSize = new System.Drawing.Size(FormWidth, FormHeight);

			if (CurImageKit.PWCloseBox == true) {
				this.FormBorderStyle = FormBorderStyle.FixedDialog;
				this.MaximizeBox = false;
				this.MinimizeBox = false;
			} else {
				this.FormBorderStyle = FormBorderStyle.None;
			}

			if (CurImageKit.VCaption != "") {
				this.Text = CurImageKit.VCaption;
			} else {
				Text = "";
			}

			// Preview drawing goes through this Graphics of the form rather than the one passed to
			// Paint.
			PanGraphics = this.CreateGraphics();
		}

		/// <summary>
		/// 设置预览窗口 用于预览更新
		/// </summary>
		internal void SetWindowStyleUpdate() {
			int hwidth;
			Image himg = null;
			// Source-to-preview factors used below to place and size each layer.
			float rOfWidth = (float)FormWidth / (float)CurImageKit.VWidth;
			float rOfHight = (float)FormHeight / (float)CurImageKit.VHeight;

			// The selection rectangle is recomputed first so the inversion further down uses
			// current coordinates.
			GetPanelFromAten();

			#region  生成整个预览框图像

			//如果图像的大小矩有变化才进行重绘制预览窗口
			if (CurImageKit.IsSaveBackImage) {
				// Reached only while IsSaveBackImage is set; otherwise the cached background is
				// reused. The previous bitmap is disposed before being replaced.
				if (PanBackImage != null) {
					PanBackImage.Dispose();
				}
				PanBackImage = new System.Drawing.Bitmap(FormWidth, FormHeight, PixelFormat.Format24bppRgb);

				using (Graphics pangra = Graphics.FromImage(PanBackImage)) {
					// With no OriginalImage the new bitmap is left unpainted.
					if (CurImageKit.OriginalImage != null) {
						int IWidth = FormWidth;
						int IHeight = FormHeight;

						// The background colour is filled only when PWWaterMask is above 1 or the
						// image itself is hidden, since otherwise the scaled image covers the
						// whole bitmap.
						if (CurImageKit.PWWaterMask > 1 || !CurImageKit.PWDispalyImage) {
							pangra.FillRectangle(new SolidBrush(CurImageKit.VColor), 0, 0, IWidth, IHeight);
						}

						int OriWidth = CurImageKit.VWidth;
						int OriHeight = CurImageKit.VHeight;

						//图层显示
						if (CurImageKit.PWDispalyImage) {
							//对图像进行插值
							using (Image img = new Bitmap(IWidth, IHeight)) {
								// The image is first scaled into a temporary bitmap of preview
								// size; bicubic interpolation applies to the second draw only when
								// HighQualityBicubic is 2.
								using (Graphics imgGraphics = Graphics.FromImage(img)) {
									//只要进行缩放就有插值的必要
									imgGraphics.DrawImage(CurImageKit.OriginalImage, 0, 0, IWidth, IHeight);
								}

								if (CurImageKit.HighQualityBicubic == 2) {
									//进行插值处理尽可能不损失图像清晰度
									pangra.InterpolationMode = InterpolationMode.HighQualityBicubic;
								}
								
								pangra.DrawImage(img, 0, 0, IWidth, IHeight);
							}
						}

						//对图层标识进行处理
						if (CurImageKit.VMaskList.Length < 100) {
							// LockMask runs when VMaskList has fewer than 100 entries, before the
							// loop walks all 100 layer slots.
							CurImageKit.LockMask();
						}

						//预览图层也要进行重绘 以保证矩形复选
						for (hwidth = 0; hwidth < 100; hwidth++) {
							// Each non-null, editable slot is scaled and placed by the factors
							// above; a 100 x 50 layer at (40, 20) with both factors 0.25 is drawn
							// 25 x 12 at (10, 5).
							if (CurImageKit.VWaterMask[hwidth] != null) {
								if (CurImageKit.EditMaskShow[hwidth]) //该图层是否可以编辑
								{
									//直接生成所有编辑图层
									IWidth = (int)(CurImageKit.EditMaskAreaWidth[hwidth] * rOfWidth);
									IHeight = (int)(CurImageKit.EditMaskAreaHeight[hwidth] * rOfHight);

									using (Bitmap b = new Bitmap(IWidth, IHeight)) {
										using (Graphics pictGraphics = Graphics.FromImage(b)) {						
											pictGraphics.DrawImage(CurImageKit.VWaterMask[hwidth], 0, 0, IWidth, IHeight);
										}
										
										// A clone is kept because b is disposed when its using
										// block ends.
										himg = (Image)b.Clone();
									}

									// Colour-key transparency uses the slot's RGB key and applies
									// only to layers not already marked transparent; the result is
									// cloned before bw, which is himg itself, is disposed.
									if (CurImageKit.EditMaskTransparence[hwidth] == false && CurImageKit.IsMaskColor[hwidth]) {
										using (Bitmap bw = (Bitmap)himg) {
											bw.MakeTransparent(System.Drawing.Color.FromArgb(CurImageKit.RedCompent[hwidth], CurImageKit.GreenCompent[hwidth], CurImageKit.BlueCompent[hwidth]));

											himg = (Image)bw.Clone();
										}
									}

									pangra.DrawImage(himg, (int)(CurImageKit.LeftOfPosition[hwidth] * rOfWidth), (int)(CurImageKit.TopOfPosition[hwidth] * rOfHight), IWidth, IHeight);
								}
							}
						}
					}
				}
				// Clearing the flag makes later updates reuse this background until the ImageKit
				// sets it again.
				CurImageKit.IsSaveBackImage = false;
			}
			#endregion

			#region  生成原图像的预览镜像

			// The effect inverts RGB inside the four selection corners of PanBackImage; the old
			// PanImage is disposed only after the swap, and if RGBReverse fails the previous frame
			// stays.
			if (CurImageKit.PWReverse) {
				CEffect.SelectMode = AreaSelectMode.Rectangle;
				CEffect.Inside = true;
				CEffect.Point = new Point[4];
				CEffect.Point[0].X = SelLeft; CEffect.Point[0].Y = SelTop;
				CEffect.Point[1].X = SelRight; CEffect.Point[1].Y = SelTop;
				CEffect.Point[2].X = SelRight; CEffect.Point[2].Y = SelBottom;
				CEffect.Point[3].X = SelLeft; CEffect.Point[3].Y = SelBottom;
				CEffect.SourceImage = PanBackImage;

				if (CEffect.RGBReverse(true, true, true)) {
					Image oldPanImage = PanImage;
					PanImage = (Image)CEffect.DestinationImage.Clone();
					if (oldPanImage != null) {
						oldPanImage.Dispose();
					}
				}
			} else {
				// Without inversion PanImage is a plain copy, so PanBackImage stays untouched as
				// the cache.
				Image oldPanImage = PanImage;
				PanImage = (Image)PanBackImage.Clone();
				if (oldPanImage != null) {
					oldPanImage.Dispose();
				}
			}

			#endregion
		}

		/// <summary>
		/// 重绘图片
		/// </summary>
		private void DrawPan() {
			// Order matters: image, then layer masks, then the highlight for the current edit
			// operation, then the outline last so it sits on top.
			PanGraphics.DrawImage(PanImage, 0, 0);
			CurImageKit.ImageMask.DrawImageMask(PanGraphics,true);

			switch (CurImageKit.ImageMask.CurOperation) {
				case KindOfEdit.Select:
						CurImageKit.ImageMask.ReverseData(PanGraphics,true);
					break;
				case KindOfEdit.MultiSelect:
						CurImageKit.ImageMask.ReverseClick(PanGraphics,true);
					break;
			}

			// When the selection is inverted the inversion itself marks it, so no outline is
			// drawn.
			if (!CurImageKit.PWReverse) //矩形部分如果进行反色则不绘制矩形
			{
				PanGraphics.DrawRectangle(new Pen(CurImageKit.PWRectColor, 1), SelLeft, SelTop, SelWidth, SelHeight);
			}
		}

		/// <summary>
		/// 取得预览框参数
		/// </summary>
		private void GetPanelFromAten() {
			//处理选框 使对于的预览框正确选择
			Rectangle rImagePosition = CurImageKit.ImgCalc.ClientSelectPosition;
			// rImagePosition holds ClientSelectPosition and rClientSelectPosition holds
			// ImageSizePosition.
			Rectangle rClientSelectPosition = CurImageKit.ImgCalc.ImageSizePosition;
			
			//计算图像的缩放比例
			RatioOfSize = (float)ClientSize.Width / (float)CurImageKit.VWidth;

			// RatioOfSize is preview width over image width; with ratio 0.25, Left 400 and
			// VGridAlterRatioOfX 2, SelLeft = 400 * 0.25 / 2 = 50.
			SelLeft = (int)(rImagePosition.Left * RatioOfSize / CurImageKit.VGridAlterRatioOfX);
			SelTop = (int)(rImagePosition.Top * RatioOfSize / CurImageKit.VGridAlterRatioOfY);

			// When the grid is no wider than that rectangle the box spans the whole preview; the
			// minus one keeps the 1-pixel outline, which GDI+ draws one pixel wider than its
			// width, inside the client area.
			if (CurImageKit.IGridWidth <= rClientSelectPosition.Width) {
				SelWidth = FormWidth - 1;
			} else {
				SelWidth = (int)(rClientSelectPosition.Width * RatioOfSize / CurImageKit.VGridAlterRatioOfX);
			}
			if (CurImageKit.IGridHeight <= rClientSelectPosition.Height) {
				SelHeight = FormHeight - 1;
			} else {
				SelHeight = (int)(rClientSelectPosition.Height * RatioOfSize / CurImageKit.VGridAlterRatioOfY);
			}

			// Right and bottom feed the hit tests, the cursor check and the inversion corners.
			SelRight = SelLeft + SelWidth;
			SelBottom = SelTop + SelHeight;
		}

		/// <summary>
		/// 重绘预览窗口
		/// </summary>
		internal void PWDraw() {
			// Draws when a handle is registered or the form is visible.
			if (CurImageKit.PWHandle != IntPtr.Zero || Visible == true) {
				SetWindowStyleUpdate();
				DrawPan();
			}
		}

		/// <summary>
		/// 调整图层的位置
		/// </summary>
		/// <param name="X">X点位置</param>
		/// <returns>调整后的位置左位置</returns>
		private int PanToSourcePositoinX(int X) {
			// Reverses the scaling in GetPanelFromAten; X 50 with ratio 0.25 and grid ratio 2
			// gives 400. Convert.ToInt32 rounds half to even.
			return Convert.ToInt32(X * 1.0 / RatioOfSize * CurImageKit.VGridAlterRatioOfX);
		}

		/// <summary>
		/// 调整图层的位置
		/// </summary>
		/// <param name="Y">Y点位置</param>
		/// <returns>调整后的位置左位置</returns>
		private int PanToSourcePositoinY(int Y) {
			return Convert.ToInt32(Y * 1.0 / RatioOfSize * CurImageKit.VGridAlterRatioOfY);
		}

		/// <summary>
		/// 当光标移动到选框光标发生变化
		/// </summary>
		/// <param name="X">X当前光标位置</param>
		/// <param name="Y">Y当前光标位置</param>
		private void CoverCutRect(int X, int Y) {
			// The normal cursor is used when the box reaches past the form, the pointer is outside
			// it (edges count as inside), or the box covers the whole preview so there is nothing
			// to move.
			if (SelLeft < 0 || SelTop < 0 || SelRight > FormWidth || SelBottom > FormHeight || X < SelLeft || Y < SelTop || X > SelRight || Y > SelBottom || (SelWidth + 1 >= FormWidth && SelHeight + 1 >= FormHeight)) {
				this.Cursor = SaveCursor;
			} else {
				this.Cursor = RectCursor;
			}
		}
		#endregion

		#region  事件处理函数

		/// <summary>
		/// 预览窗口用以主窗口进行图像预览
		/// </summary>
		/// <param name="Sender">发生对象</param>
		/// <param name="e">情景参数</param>
		private void ImageKit_Pan_Paint(object Sender, System.Windows.Forms.PaintEventArgs e) {
			// Repaints through PWDraw and PanGraphics; the event's own Graphics is not used.
			PWDraw();
		}

		/// <summary>
		/// 当鼠标落下时 修改画框参数 并记录下鼠标位置为画框开始位置
		/// </summary>
		/// <param name="Sender">发生对象</param>
		/// <param name="e">情景参数</param>
		private void ImageKit_Pan_MouseDown(object Sender, System.Windows.Forms.MouseEventArgs e) {
			// Read before branching; its size centres the selection on an outside click.
			Rectangle rClientSelectPosition = CurImageKit.ImgCalc.ClientSelectPosition;

			if (e.Button == System.Windows.Forms.MouseButtons.Left) {
				// The prior PwWindow value is kept so MouseUp can restore it; it is forced true
				// for the duration of the press.
				PWReverseLock = CurImageKit.PwWindow;

				if (!PWReverseLock) {
					//锁定选框部分不让其处理
					CurImageKit.PwWindow = true;
				}

				// A press strictly inside the box starts a drag: the source point and current
				// client selection are stored as the drag origin.
				if (e.X > SelLeft && e.X < SelRight && e.Y > SelTop && e.Y < SelBottom) {
					PanDraging = false;
					CurImageKit.PwLocation = new System.Drawing.Point(PanToSourcePositoinX(e.X), PanToSourcePositoinY(e.Y));
					CurImageKit.PwSelectAreaOfClient = CurImageKit.ImgCalc.ClientSelectPosition;
				} else {
					// Outside the box, with EnableClick on, the selection is centred on the click:
					// X 50 maps to 400, and a width of 200 with grid ratio 2 gives a start of 400
					// - 200 = 200.
					PanDraging = true;
					if (CurImageKit.PWEnableClick) {
						CurImageKit.DraingFlag = false;
						CurImageKit.PwAStartX = PanToSourcePositoinX(e.X) - (int)(rClientSelectPosition.Width / 2.0 * CurImageKit.VGridAlterRatioOfX);
						CurImageKit.PwAStartY = PanToSourcePositoinY(e.Y) - (int)(rClientSelectPosition.Height / 2.0 * CurImageKit.VGridAlterRatioOfY);
						CurImageKit.Refresh();
					}
				}
			}
		}
 
		/// <summary>
		/// 预览窗口鼠标移动处理
		/// </summary>
		/// <param name="Sender">发生对象</param>
		/// <param name="e">情景参数</param>
		private void ImageKit_Pan_MouseMove(object Sender, System.Windows.Forms.MouseEventArgs e) {
			CoverCutRect(e.X, e.Y); //鼠标移动到选框内与框外变化光标

			if (e.Button == System.Windows.Forms.MouseButtons.Left) {
				// Each left-button move marks dragging and records the source-space end point.
				CurImageKit.DraingFlag = true;
				CurImageKit.PwAEnd = new System.Drawing.Point(PanToSourcePositoinX(e.X), PanToSourcePositoinY(e.Y));

				// Only drags that began inside the box refresh the main view immediately.
				if (!PanDraging) {
					CurImageKit.Refresh();
				}

				// On the first move after an outside click the drag origin is recorded and
				// PanDraging cleared, so later moves refresh as an inside drag.
				if (CurImageKit.PWEnableClick && PanDraging) {
					CurImageKit.PwLocation = new System.Drawing.Point(PanToSourcePositoinX(e.X), PanToSourcePositoinY(e.Y));
					CurImageKit.PwSelectAreaOfClient = CurImageKit.ImgCalc.ClientSelectPosition;
					PanDraging = false;
				}
			}
		}

		/// <summary>
		/// 预览窗口鼠标抬起消息
		/// </summary>
		/// <param name="Sender">发生对象</param>
		/// <param name="e">情景参数</param>
		private void ImageKit_Pan_MouseUp(object Sender, System.Windows.Forms.MouseEventArgs e) {
			CurImageKit.DraingFlag = false;

			// PwWindow is cleared only if MouseDown found it false.
			if (!PWReverseLock) {
				CurImageKit.PwWindow = false;
			}

			CurImageKit.Refresh();

			// The raw preview coordinates are passed to OnPWMouseDown after the refresh.
			PointEventArgs pe = new PointEventArgs(e.X, e.Y);
			CurImageKit.OnPWMouseDown(pe);
		}

		/// <summary>
		/// 鼠标移入时将保存的光标设为默认光标
		/// </summary>
		/// <param name="Sender">发生对象</param>
		/// <param name="e">情景参数</param>
		private void ImageKit_Pan_MouseEnter(object Sender, System.EventArgs e) {
			// Each entry resets the restore cursor to the default, whatever was captured in the
			// constructor.
			SaveCursor = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// Frees both bitmaps, releases the global lock on Resource if held, and zeroes PWHandle so
		/// CloseWindow and PWDraw see the window as closed.
		/// </summary>
		private void ImageKit_Pan_Closed(object Sender, System.EventArgs e) {
			if (PanImage != null) {
				PanImage.Dispose();
			}

			if (PanBackImage != null) {
				PanBackImage.Dispose();
			}

			if (Resource != IntPtr.Zero) {
				Interop.NativeMethods.GlobalUnlock(Resource);
				Resource = IntPtr.Zero;
			}

			CurImageKit.PWHandle = IntPtr.Zero;
		}
		#endregion
	}
}
