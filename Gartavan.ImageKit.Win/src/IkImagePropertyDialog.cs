/*
 * Edits one image object held by ImageKit in a modal dialog. On Load it picks Japanese or English
 * captions from imageKit.la and reads the entry of mz.tx at position xp - 1. It applies the mz
 * visibility and enabled flags to each group of controls, then copies the object's values into
 * them. Browse probes a chosen file and reports its status and progress through ImageKit. OK
 * writes the control values into _editObject and then assigns it to mz.selectedObject, while
 * Cancel writes nothing back.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
	/// <summary>
	/// 編集画像設定ダイアログクラス
	/// </summary>
	public class IkImagePropertyDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Supplies the language flag, the mz settings store and the error and progress events. It
		/// is set in the constructor and read by every handler.
		/// </summary>
		private ImageKit imageKit;
		/// <summary>
		/// Stays null until Load runs. Load fills the controls from it, and the OK handler writes
		/// them back into it.
		/// </summary>
		private EDIT_OBJECT _editObject;
		/// <summary>
		/// Holds the full path when Load shows only the shortened file name. OK uses it in place of
		/// that short name.
		/// </summary>
		private string _imageFileName;
		private System.Windows.Forms.Label labelEditImageFile;
		private System.Windows.Forms.CheckBox ikImageAspectRatio;
		private System.Windows.Forms.Label labelEditAngle;
		private System.Windows.Forms.RichTextBox ikEditImageFile;
		private System.Windows.Forms.Button ikImageBrowse;
		private System.Windows.Forms.Button ikButtonCancel;
		private System.Windows.Forms.Button ikButtonOK;
		private System.Windows.Forms.Label labelEditAngle2;
		private System.Windows.Forms.TextBox ikImageAngle;
		private System.Windows.Forms.CheckBox ikRefinePasteImage;
		private System.Windows.Forms.Label labelImageOpacity2;
		private System.Windows.Forms.NumericUpDown ikImageOpacity;
		private System.Windows.Forms.Label labelImageOpacity;
		private System.Windows.Forms.Label labelImageNotes;
		private System.Windows.Forms.RichTextBox ikImageNotes;

		/// <summary>IkImagePropertyDialog コンストラクタ</summary>
		///
		/// <remarks>設定値を保持する EDIT_OBJECT は、ImageKit が持つ設定値を参照する。</remarks>
		///
		/// <param name="ik">画像オブジェクト</param>
		public IkImagePropertyDialog( ImageKit ik )
		{
			InitializeComponent();
			imageKit		= ik;

			// Starts empty, so OK stores "" if the box holds a bare name and Load never captured a
			// full path.
			_imageFileName	= "";
		}
		/// <summary>デストラクタ</summary>
		~IkImagePropertyDialog()
		{
		}

		#region 破棄
		/// <summary>開放処理を行う</summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region コントロールイベント
		/// <summary>初期化処理を行う</summary>
		private void this_Load(object sender, System.EventArgs e)
		{
			// A false flag selects the Japanese captions and a true flag the English ones. Both
			// titles embed xp.
			if( !imageKit.la )
			{
				this.Text = LanguageManage.getSettingImageText_JP() + imageKit.mz.xp.ToString() + LanguageManage.getSettingImageSuffix_JP();
				labelEditAngle.Text = LanguageManage.getAngleText_JP();
				labelEditAngle2.Text = LanguageManage.getAngleUnitText_JP();
				labelEditImageFile.Text = LanguageManage.getImageFileText_JP();
				ikImageAspectRatio.Text = LanguageManage.getAspectRatioText_JP();
				ikRefinePasteImage.Text = LanguageManage.getRefinePasteImageText_JP();
				labelImageOpacity.Text = LanguageManage.getRelativeOpacityText_JP();
				labelImageNotes.Text = LanguageManage.getNotesText_JP();
				ikButtonCancel.Text = LanguageManage.getCancelText_JP();
			}
			else
			{
				this.Text = LanguageManage.getSettingImageText_EN() + imageKit.mz.xp.ToString() + LanguageManage.getSettingImageSuffix_EN();
				labelEditAngle.Text = LanguageManage.getAngleText_EN();
				labelEditAngle2.Text = LanguageManage.getAngleUnitText_EN();
				labelEditImageFile.Text = LanguageManage.getImageFileText_EN();
				ikImageAspectRatio.Text = LanguageManage.getAspectRatioText_EN();
				ikRefinePasteImage.Text = LanguageManage.getRefinePasteImageText_EN();
				labelImageOpacity.Text = LanguageManage.getRelativeOpacityText_EN();
				labelImageNotes.Text = LanguageManage.getNotesText_EN();
				ikButtonCancel.Text = LanguageManage.getCancelText_EN();
			}
			// xp is 1-based here, so an xp of 1 reads tx[0].
			_editObject = imageKit.mz.tx[ imageKit.mz.xp - 1 ];

			// With notes shown the form is 500 by 500 and the buttons sit at y 400. Without notes
			// it shrinks to 335 tall and the buttons move up to y 244, into the space the hidden
			// notes box would take.
			if( imageKit.mz.DialogNotesVisible == true )
			{
				this.Size = new System.Drawing.Size( 500, 500 );
				ikButtonOK.Location = new System.Drawing.Point( 150, 400 );
				ikButtonCancel.Location = new System.Drawing.Point( 252, 400 );
			}
			else
			{
				this.Size = new System.Drawing.Size( 500, 335 );
				ikButtonOK.Location = new System.Drawing.Point( 150, 244 );
				ikButtonCancel.Location = new System.Drawing.Point( 252, 244 );
			}
			// Image Notes
			labelImageNotes.Visible = ikImageNotes.Visible = imageKit.mz.DialogNotesVisible;
			labelImageNotes.Enabled = ikImageNotes.Enabled = imageKit.mz.DialogNotesEnabled;
			ikImageNotes.Text	= _editObject.Notes;

			// ImageFile
			labelEditImageFile.Visible = ikEditImageFile.Visible = ikImageBrowse.Visible = imageKit.mz.DialogImageFileNameVisible;
			labelEditImageFile.Enabled = ikEditImageFile.Enabled = ikImageBrowse.Enabled = imageKit.mz.DialogImageFileNameEnabled;
			// Disabled labels are explicitly greyed, and enabled ones are set back to black.
			if( imageKit.mz.DialogImageFileNameEnabled == true ){
				labelEditImageFile.ForeColor = System.Drawing.Color.Black;
			}
			else{
				labelEditImageFile.ForeColor = System.Drawing.Color.Gray;
			}
			// If the name is longer than 4 characters and its last 4 match getImageExtension, the
			// full path is kept and the box shows the bare name. For a 20-character path,
			// Remove(0, 16) keeps the last 4 characters for the comparison. Remove(16) then drops
			// them, and GetFileName strips the folder.
			string	filePath = _editObject.ImageFileName;
			int		iLength = filePath.Length;
			if( iLength > 4 && filePath.Remove( 0, iLength-4 ) == LanguageManage.getImageExtension() ){
				_imageFileName = _editObject.ImageFileName;
				filePath = System.IO.Path.GetFileName( filePath.Remove( iLength-4 ) );
			}
			ikEditImageFile.Text = filePath;

			// AspectRatio
			ikImageAspectRatio.Visible = imageKit.mz.DialogAspectRatioVisible;
			ikImageAspectRatio.Enabled = imageKit.mz.DialogAspectRatioEnabled;
			ikImageAspectRatio.Checked = _editObject.AspectRatio;

			// RefinePasteImage
			ikRefinePasteImage.Visible = imageKit.mz.DialogRefinePasteImageVisible;
			ikRefinePasteImage.Enabled = imageKit.mz.DialogRefinePasteImageEnabled;
			ikRefinePasteImage.Checked = _editObject.RefinePasteImage;

			// Angle
			labelEditAngle.Visible = labelEditAngle2.Visible = ikImageAngle.Visible = imageKit.mz.DialogAngleVisible;
			labelEditAngle.Enabled = labelEditAngle2.Enabled = ikImageAngle.Enabled = imageKit.mz.DialogAngleEnabled;
			if( imageKit.mz.DialogAngleEnabled == true ){
				labelEditAngle.ForeColor = labelEditAngle2.ForeColor = System.Drawing.Color.Black;
			}
			else{
				labelEditAngle.ForeColor = labelEditAngle2.ForeColor = System.Drawing.Color.Gray;
			}
			// The angle is shown using the format from getAngleFormat.
			ikImageAngle.Text	= _editObject.Angle.ToString( LanguageManage.getAngleFormat() );

			// Relative Opacity
			labelImageOpacity.Visible = labelImageOpacity2.Visible = ikImageOpacity.Visible = imageKit.mz.DialogForeColorOpacityVisible;
			labelImageOpacity.Enabled = labelImageOpacity2.Enabled = ikImageOpacity.Enabled = imageKit.mz.DialogForeColorOpacityEnabled;
			if( imageKit.mz.DialogForeColorOpacityEnabled == true ){
				labelImageOpacity.ForeColor = labelImageOpacity2.ForeColor = System.Drawing.Color.Black;
			}
			else{
				labelImageOpacity.ForeColor = labelImageOpacity2.ForeColor = System.Drawing.Color.Gray;
			}
			// NumericUpDown throws if Value lies outside Minimum..Maximum. The designer leaves
			// those at their defaults of 0 and 100.
			ikImageOpacity.Value	= _editObject.ForeColorOpacity;
		}
		/// <summary>参照ボタンクリック時のイベントハンドラ</summary>
		private void ikImageBrowse_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = LanguageManage.getOpenDialogFilter();
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// The chosen path is put in the box only when GetImageFileType accepts it. The
				// probe's status is reported, and the progress event raised with 0 whatever the
				// result, even when the file dialog is cancelled.
				if( imageKit.ImageFile.nativeFile.GetImageFileType( dlg.FileName, 0 ) )
				{
					ikEditImageFile.Text = dlg.FileName;
				}
				imageKit.OnError(imageKit.ImageFile.nativeFile.ErrorStatus);
			}
			ProgressEventArgs	e2 = new ProgressEventArgs( 0 );
			imageKit.OnProgress( e2 );
		}
		/// <summary>OK ボタンクリック時のイベントハンドラ</summary>
		private void ikButtonOK_Click(object sender, System.EventArgs e)
		{
			double	angle;
			// Parsing uses the current culture. If the text fails to parse, such as "1-2", the
			// previous Angle is kept. A parsed double is narrowed to float.
			if( double.TryParse( ikImageAngle.Text, out angle ) ){
				_editObject.Angle = (float)angle;
			}
			string	filePath = ikEditImageFile.Text;
			// Text with no folder part, such as "photo", is taken as the shortened name from Load,
			// so the saved full path is written instead. Text like "C:\img\photo" differs from its
			// GetFileName result and is stored as typed.
			if( filePath == System.IO.Path.GetFileName( filePath ) ){
				_editObject.ImageFileName = _imageFileName;
			}
			else{
				_editObject.ImageFileName = ikEditImageFile.Text;
			}

			_editObject.AspectRatio		= ikImageAspectRatio.Checked;
			_editObject.RefinePasteImage= ikRefinePasteImage.Checked;
			// The decimal is truncated to int. With the default of no decimal places it is already
			// whole.
			_editObject.ForeColorOpacity= (int)ikImageOpacity.Value;
			_editObject.Notes			= ikImageNotes.Text;

			// Runs after every field has been written, so selectedObject receives the updated
			// values.
			imageKit.mz.selectedObject = _editObject;
		}
		/// <summary>キャンセルボタンクリック時のイベントハンドラ</summary>
		private void ikButtonCancel_Click(object sender, System.EventArgs e)
		{
		}
		/// <summary>テキストボックス(Angleなど)で入力時のイベントハンドラ</summary>
		private void ifControl_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Digits, backspace, '-' and '.' pass in any position. Any other key is swallowed.
			// Text that still fails to parse is caught later by TryParse in the OK handler.
			if( (e.KeyChar < '0' || e.KeyChar > '9') &&
				e.KeyChar != 0x0008 && e.KeyChar != '-' && e.KeyChar != '.' )
			{
				e.Handled = true;
			}
		}
		#endregion

		private void Dialog2_FormClosed(object sender, FormClosedEventArgs e)
		{
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// Captions start in Japanese and are replaced in Load. ClientSize is overridden there too.
		/// OK and Cancel carry DialogResult values, so either button closes the form after its
		/// Click handler runs. The angle box is limited to 6 characters, and opacity starts at 100.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelEditAngle = new System.Windows.Forms.Label();
			this.ikImageAspectRatio = new System.Windows.Forms.CheckBox();
			this.labelEditImageFile = new System.Windows.Forms.Label();
			this.ikEditImageFile = new System.Windows.Forms.RichTextBox();
			this.ikImageBrowse = new System.Windows.Forms.Button();
			this.ikButtonCancel = new System.Windows.Forms.Button();
			this.ikButtonOK = new System.Windows.Forms.Button();
			this.labelEditAngle2 = new System.Windows.Forms.Label();
			this.ikImageAngle = new System.Windows.Forms.TextBox();
			this.ikRefinePasteImage = new System.Windows.Forms.CheckBox();
			this.labelImageOpacity2 = new System.Windows.Forms.Label();
			this.ikImageOpacity = new System.Windows.Forms.NumericUpDown();
			this.labelImageOpacity = new System.Windows.Forms.Label();
			this.labelImageNotes = new System.Windows.Forms.Label();
			this.ikImageNotes = new System.Windows.Forms.RichTextBox();
			this.ikImageOpacity.BeginInit();
			this.SuspendLayout();
			//
			// labelEditAngle
			//
			this.labelEditAngle.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelEditAngle.Location = new System.Drawing.Point(137, 160);
			this.labelEditAngle.Name = LanguageManage.getLabelEditAngleName();
			this.labelEditAngle.Size = new System.Drawing.Size(77, 17);
			this.labelEditAngle.TabIndex = 210;
			this.labelEditAngle.Text = LanguageManage.getAngleText_JP();
			this.labelEditAngle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// ikImageAspectRatio
			//
			this.ikImageAspectRatio.AutoSize = true;
			this.ikImageAspectRatio.Location = new System.Drawing.Point(164, 100);
			this.ikImageAspectRatio.Name = LanguageManage.getImageAspectRatioName();
			this.ikImageAspectRatio.Size = new System.Drawing.Size(148, 21);
			this.ikImageAspectRatio.TabIndex = 215;
			this.ikImageAspectRatio.Text = LanguageManage.getAspectRatioText_JP();
			this.ikImageAspectRatio.UseVisualStyleBackColor = true;
			//
			// labelEditImageFile
			//
			this.labelEditImageFile.AutoSize = true;
			this.labelEditImageFile.Location = new System.Drawing.Point(72, 36);
			this.labelEditImageFile.Name = LanguageManage.getLabelEditImageFileName();
			this.labelEditImageFile.Size = new System.Drawing.Size(118, 17);
			this.labelEditImageFile.TabIndex = 214;
			this.labelEditImageFile.Text = LanguageManage.getImageFileText_JP();
			//
			// ikEditImageFile
			//
			this.ikEditImageFile.Location = new System.Drawing.Point(76, 58);
			this.ikEditImageFile.Multiline = false;
			this.ikEditImageFile.Name = LanguageManage.getEditImageFileName();
			this.ikEditImageFile.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.ikEditImageFile.Size = new System.Drawing.Size(324, 22);
			this.ikEditImageFile.TabIndex = 213;
			this.ikEditImageFile.Text = "";
			//
			// ikImageBrowse
			//
			this.ikImageBrowse.Location = new System.Drawing.Point(404, 56);
			this.ikImageBrowse.Name = LanguageManage.getImageBrowseName();
			this.ikImageBrowse.Size = new System.Drawing.Size(24, 24);
			this.ikImageBrowse.TabIndex = 212;
			this.ikImageBrowse.Text = LanguageManage.getBrowseText();
			this.ikImageBrowse.UseVisualStyleBackColor = true;
			this.ikImageBrowse.Click += new System.EventHandler(this.ikImageBrowse_Click);
			//
			// ikButtonCancel
			//
			this.ikButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ikButtonCancel.Location = new System.Drawing.Point(252, 400);
			this.ikButtonCancel.Name = LanguageManage.getButtonCancelName();
			this.ikButtonCancel.Size = new System.Drawing.Size(80, 32);
			this.ikButtonCancel.TabIndex = 217;
			this.ikButtonCancel.Text = LanguageManage.getCancelText_JP();
			this.ikButtonCancel.UseVisualStyleBackColor = true;
			this.ikButtonCancel.Click += new System.EventHandler(this.ikButtonCancel_Click);
			//
			// ikButtonOK
			//
			this.ikButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ikButtonOK.Location = new System.Drawing.Point(150, 400);
			this.ikButtonOK.Name = LanguageManage.getButtonOKName();
			this.ikButtonOK.Size = new System.Drawing.Size(80, 32);
			this.ikButtonOK.TabIndex = 216;
			this.ikButtonOK.Text = LanguageManage.getOkText();
			this.ikButtonOK.UseVisualStyleBackColor = true;
			this.ikButtonOK.Click += new System.EventHandler(this.ikButtonOK_Click);
			//
			// labelEditAngle2
			//
			this.labelEditAngle2.AutoSize = true;
			this.labelEditAngle2.Location = new System.Drawing.Point(280, 160);
			this.labelEditAngle2.Name = LanguageManage.getLabelEditAngle2Name();
			this.labelEditAngle2.Size = new System.Drawing.Size(19, 17);
			this.labelEditAngle2.TabIndex = 225;
			this.labelEditAngle2.Text = LanguageManage.getAngleUnitText_JP();
			this.labelEditAngle2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// ikImageAngle
			//
			this.ikImageAngle.Location = new System.Drawing.Point(220, 156);
			this.ikImageAngle.MaxLength = 6;
			this.ikImageAngle.Name = LanguageManage.getImageAngleName();
			this.ikImageAngle.Size = new System.Drawing.Size(56, 24);
			this.ikImageAngle.TabIndex = 226;
			this.ikImageAngle.Text = LanguageManage.getDefaultAngleText();
			this.ikImageAngle.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.ikImageAngle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ifControl_KeyPress);
			//
			// ikRefinePasteImage
			//
			this.ikRefinePasteImage.AutoSize = true;
			this.ikRefinePasteImage.Location = new System.Drawing.Point(164, 124);
			this.ikRefinePasteImage.Name = LanguageManage.getRefinePasteImageName();
			this.ikRefinePasteImage.Size = new System.Drawing.Size(126, 21);
			this.ikRefinePasteImage.TabIndex = 227;
			this.ikRefinePasteImage.Text = LanguageManage.getRefinePasteImageText_JP();
			this.ikRefinePasteImage.UseVisualStyleBackColor = true;
			//
			// labelImageOpacity2
			//
			this.labelImageOpacity2.AutoSize = true;
			this.labelImageOpacity2.Location = new System.Drawing.Point(277, 194);
			this.labelImageOpacity2.Name = LanguageManage.getLabelImageOpacity2Name();
			this.labelImageOpacity2.Size = new System.Drawing.Size(19, 17);
			this.labelImageOpacity2.TabIndex = 230;
			this.labelImageOpacity2.Text = LanguageManage.getOpacityUnitText();
			this.labelImageOpacity2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// ikImageOpacity
			//
			this.ikImageOpacity.Location = new System.Drawing.Point(223, 190);
			this.ikImageOpacity.Name = LanguageManage.getImageOpacityName();
			this.ikImageOpacity.Size = new System.Drawing.Size(50, 24);
			this.ikImageOpacity.TabIndex = 229;
			this.ikImageOpacity.Value = new decimal(new int[] { 100, 0, 0, 0 });
			//
			// labelImageOpacity
			//
			this.labelImageOpacity.Location = new System.Drawing.Point(140, 194);
			this.labelImageOpacity.Name = LanguageManage.getLabelImageOpacityName();
			this.labelImageOpacity.Size = new System.Drawing.Size(74, 20);
			this.labelImageOpacity.TabIndex = 228;
			this.labelImageOpacity.Text = LanguageManage.getOpacityText();
			this.labelImageOpacity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// labelImageNotes
			//
			this.labelImageNotes.AutoSize = true;
			this.labelImageNotes.Location = new System.Drawing.Point(54, 239);
			this.labelImageNotes.Name = LanguageManage.getLabelImageNotesName();
			this.labelImageNotes.Size = new System.Drawing.Size(41, 17);
			this.labelImageNotes.TabIndex = 249;
			this.labelImageNotes.Text = LanguageManage.getNotesText_JP();
			this.labelImageNotes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// ikImageNotes
			//
			this.ikImageNotes.Location = new System.Drawing.Point(54, 261);
			this.ikImageNotes.Name = LanguageManage.getImageNotesName();
			this.ikImageNotes.Size = new System.Drawing.Size(374, 100);
			this.ikImageNotes.TabIndex = 248;
			this.ikImageNotes.Text = "";
			//
			// IkImagePropertyDialog
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(484, 454);
			this.Controls.Add(this.labelImageNotes);
			this.Controls.Add(this.ikImageNotes);
			this.Controls.Add(this.labelImageOpacity2);
			this.Controls.Add(this.ikImageOpacity);
			this.Controls.Add(this.labelImageOpacity);
			this.Controls.Add(this.ikRefinePasteImage);
			this.Controls.Add(this.ikImageAngle);
			this.Controls.Add(this.labelEditAngle2);
			this.Controls.Add(this.ikButtonCancel);
			this.Controls.Add(this.ikButtonOK);
			this.Controls.Add(this.ikImageAspectRatio);
			this.Controls.Add(this.labelEditImageFile);
			this.Controls.Add(this.ikEditImageFile);
			this.Controls.Add(this.ikImageBrowse);
			this.Controls.Add(this.labelEditAngle);
			this.Font = new System.Drawing.Font(LanguageManage.getFontName(), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = LanguageManage.getDialogName();
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = LanguageManage.getDialogTitle();
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Dialog2_FormClosed);
			this.Load += new System.EventHandler(this.this_Load);
			this.ikImageOpacity.EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
