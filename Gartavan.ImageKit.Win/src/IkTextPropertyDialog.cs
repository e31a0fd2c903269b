using System;
using System.Windows.Forms;
using System.Drawing;

namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// テキストプロパティダイアログ
    /// </summary>
    public class IkTextPropertyDialog : Form
    {
        ImageKit m_ik;
        EDIT_OBJECT m_eo;
        string m_imagefilename;

        private System.ComponentModel.IContainer components = null;
        private CheckBox checkBox2;
        private Button button1;
        private Button button2;
        private Label label2;
        private RichTextBox richTextBox2;
        private CheckBox checkBox3;
        private NumericUpDown nUDPenWidth;
        private Label label77;
        private Label label17;
        private Label labelBorderColor;
        private Label label7;
        private NumericUpDown nUDFontSize;
        private Label label6;
        private CheckBox checkBox13;
        private CheckBox checkBox14;
        private CheckBox checkBox15;
        private ComboBox comboBoxFontName;
        private CheckBox checkBox16;
        private CheckBox checkBox17;
        private ComboBox comboBoxBorderShape;
        private Label label54;
        private ComboBox comboBoxTextAlign;
        private Label label53;
        private CheckBox checkBoxRightToLeft;
        private CheckBox checkBoxVerticalText;
        private NumericUpDown nUDBorderColorOpacity;
        private Label label58;
        private Label labelAngle;
        private Label label1;
        private Label label20;
        private Label label52;
        private Label label55;
        private TextBox textBoxAngle;
        private Label label59;
        private Label label31;
        private Label labelBackColor;
        private NumericUpDown nUDBackColorOpacity;
        private Label label32;
        private NumericUpDown nUDForeColorOpacity;
        private Label label21;
        private Label labelForeColor;
        private Label label5;
        private Label label10;
        private Label label12;
        private NumericUpDown nUDRoundRectangleRadius;
        private Label label37;
        private Label label78;
        private RichTextBox richTextBox4;
        private Label label13;
        private RichTextBox richTextBox3;
        private Button button3;
        private ComboBox comboBoxLinearGradientMode;
        private Label label3;
        private ComboBox comboBoxHatchStyle;
        private Label label44;
        private Label labelCustomBrushColor2;
        private Label label56;
        private Label labelCustomBrushColor1;
        private Label label48;
        private ComboBox comboBoxBrushKind;
        private Label label43;
        private Label label49;
        private NumericUpDown nUDCustomBrushColorOpacity2;
        private Label label36;
        private Label label50;
        private NumericUpDown nUDCustomBrushColorOpacity1;
        private Label label35;
        private Label labelTextBorderColor;
        private Label label74;
        private Label label25;
        private NumericUpDown nUDTextBorderWidth;
        private Label label75;
        private Label label22;
        private NumericUpDown nUDTextBorderColorOpacity;
        private Label label76;
        private Label label11;
        private NumericUpDown nUDTextShadowColorOpacity;
        private Label label29;
        private Label labelTextShadowColor;
        private Label label23;
        private Label label26;
        private Label label28;
        private NumericUpDown nUDTextShadowOffsetX;
        private NumericUpDown nUDTextShadowOffsetY;
        private Label label30;
        private ComboBox comboBox1;
        private Label label51;
        private Label labelForeColor2;
        private Label label14;
        private NumericUpDown nUDTextShadowBlur;
        private Label label34;
        private Label label15;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ik">イメージキットオブジェクト</param>
        public IkTextPropertyDialog(ImageKit ik)
        {
            InitializeComponent();
            
            // イメージキットオブジェクトを記録
            this.m_ik = ik;
            
            // 元画像のファイル名を記録
            this.m_imagefilename = "";
        }
        
        ~IkTextPropertyDialog()
        {
        }
        
        void LoadEvent(object sender,EventArgs e)
        {
            // 編集オブジェクトを取得
            this.m_eo = this.m_ik.mz.tx[this.m_ik.mz.xp-1];
            
            // 日本語
            if ( this.m_ik.la == true )
            {
                // キャプション
                string cap = "";
                // Only Text and Stamp get a caption suffix. Any other kind leaves cap empty and
                // the title ends with the index.
                switch ( this.m_eo.Kind )
                {
                    case KindOfEdit.Text :
                        cap = Properties.ResourcesStr.TextProperty;
                        break;
                    case KindOfEdit.Stamp :
                        cap = Properties.ResourcesStr.StampProperty;
                        break;
                }
                
                // タイトル
                this.Text = Properties.ResourcesStr.Title + this.m_ik.mz.xp.ToString() + cap;
                
                // ラベル名
                this.label7.Text = Properties.ResourcesStr.Font;
                this.label6.Text = Properties.ResourcesStr.FontSize;
                this.label5.Text = Properties.ResourcesStr.ForeColor;
                this.label10.Text = Properties.ResourcesStr.BackColor;
                this.label17.Text = Properties.ResourcesStr.BorderColor;
                this.label21.Text = Properties.ResourcesStr.ForeColorOpacity;
                this.label32.Text = Properties.ResourcesStr.BackColorOpacity;
                this.label58.Text = Properties.ResourcesStr.BorderColorOpacity;
                this.label77.Text = Properties.ResourcesStr.PenWidth;
                this.checkBox17.Text = Properties.ResourcesStr.Bold;
                this.checkBox16.Text = Properties.ResourcesStr.Italic;
                this.checkBox14.Text = Properties.ResourcesStr.Strikeout;
                this.checkBox15.Text = Properties.ResourcesStr.UnderLine;
                this.checkBox3.Text = Properties.ResourcesStr.Fill;
                this.checkBox2.Text = Properties.ResourcesStr.WordWrap;
                this.checkBox13.Text = Properties.ResourcesStr.Border;
                this.checkBoxVerticalText.Text = Properties.ResourcesStr.VerticalText;
                this.checkBoxRightToLeft.Text = Properties.ResourcesStr.RightToLeft;
                this.label53.Text = Properties.ResourcesStr.TextAlign;
                this.label54.Text = Properties.ResourcesStr.BorderShape;
                this.label37.Text = Properties.ResourcesStr.RoundRectangleRadius;
                this.label2.Text = Properties.ResourcesStr.Text;
                this.label1.Text = Properties.ResourcesStr.Angle;
                this.labelAngle.Text = Properties.ResourcesStr.ClockwiseRotation;
                this.label78.Text = Properties.ResourcesStr.Notes;
                
                // Cancelボタン
                this.button1.Text = Properties.ResourcesStr.Cancel;
                
                this.label43.Text = Properties.ResourcesStr.BrushKind;
                this.label44.Text = Properties.ResourcesStr.HatchStyle;
                this.label48.Text = Properties.ResourcesStr.CustomColor1;
                this.label35.Text = Properties.ResourcesStr.Opacity;
                this.label56.Text = Properties.ResourcesStr.CustomColor2;
                this.label36.Text = Properties.ResourcesStr.Opacity;
                this.label3.Text = Properties.ResourcesStr.GradientStyle;
                this.label13.Text = Properties.ResourcesStr.BackgroundImage;
                
                this.label75.Text = Properties.ResourcesStr.TextBorderWidth;
                this.label74.Text = Properties.ResourcesStr.TextBorderColor;
                this.label76.Text = Properties.ResourcesStr.Opacity;
                this.label23.Text = Properties.ResourcesStr.TextShadowColor;
                this.label29.Text = Properties.ResourcesStr.Opacity; 
                this.label28.Text = Properties.ResourcesStr.TextShadow;
                this.label15.Text = Properties.ResourcesStr.TextShadowBlur;
                
                this.label14.Text = Properties.ResourcesStr.ForeColor2;
                this.label51.Text = Properties.ResourcesStr.TextGradientStyle;
            }
            
            // 英語
            else
            {
                string cap = "";
                switch ( this.m_eo.Kind )
                {
                    case KindOfEdit.Text :
                        cap = Properties.ResourcesStr.TextPropertyEn;
                        break;
                    case KindOfEdit.Stamp :
                        cap = Properties.ResourcesStr.StampPropertyEn;
                        break;
                }
                
                // タイトル
                this.Text = Properties.ResourcesStr.Title + this.m_ik.mz.xp.ToString() + cap;
                
                // ラベル名
                this.label7.Text = Properties.ResourcesStr.FontEn;
                this.label6.Text = Properties.ResourcesStr.FontSizeEn;
                this.label5.Text = Properties.ResourcesStr.ForeColorEn;
                this.label10.Text = Properties.ResourcesStr.BackColorEn;
                this.label17.Text = Properties.ResourcesStr.BorderColorEn;
                this.label21.Text = Properties.ResourcesStr.ForeColorOpacityEn;
                this.label32.Text = Properties.ResourcesStr.BackColorOpacityEn;
                this.label58.Text = Properties.ResourcesStr.BorderColorOpacityEn;
                this.label77.Text = Properties.ResourcesStr.PenWidthEn;
                this.checkBox17.Text = Properties.ResourcesStr.BoldEn;
                this.checkBox16.Text = Properties.ResourcesStr.ItalicEn;
                this.checkBox14.Text = Properties.ResourcesStr.StrikeoutEn;
                this.checkBox15.Text = Properties.ResourcesStr.UnderLineEn;
                this.checkBox3.Text = Properties.ResourcesStr.FillEn;
                this.checkBox13.Text = Properties.ResourcesStr.BorderEn;
                this.checkBox2.Text = Properties.ResourcesStr.WordWrapEn;
                this.checkBoxVerticalText.Text = Properties.ResourcesStr.VerticalTextEn;
                this.checkBoxRightToLeft.Text = Properties.ResourcesStr.RightToLeftEn;
                this.label53.Text = Properties.ResourcesStr.TextAlignEn;
                this.label54.Text = Properties.ResourcesStr.BorderShapeEn;
                this.label37.Text = Properties.ResourcesStr.RoundRectangleRadiusEn;
                this.label2.Text = Properties.ResourcesStr.TextEn;
                this.label1.Text = Properties.ResourcesStr.AngleEn;
                this.labelAngle.Text = Properties.ResourcesStr.ClockwiseRotationEn;
                this.label78.Text = Properties.ResourcesStr.NotesEn;
                
                // Cancelボタン
                this.button1.Text = Properties.ResourcesStr.CancelEn;
                
                this.label43.Text = Properties.ResourcesStr.BrushKindEn;
                this.label44.Text = Properties.ResourcesStr.HatchStyleEn;
                this.label48.Text = Properties.ResourcesStr.CustomColor1En;
                this.label35.Text = Properties.ResourcesStr.OpacityEn;
                this.label56.Text = Properties.ResourcesStr.CustomColor2En;
                this.label36.Text = Properties.ResourcesStr.OpacityEn;
                this.label3.Text = Properties.ResourcesStr.GradientStyleEn;
                this.label13.Text = Properties.ResourcesStr.BackgroundImageEn;
                
                this.label75.Text = Properties.ResourcesStr.TextBorderWidthEn;
                this.label74.Text = Properties.ResourcesStr.TextBorderColorEn;
                this.label76.Text = Properties.ResourcesStr.OpacityEn;
                this.label23.Text = Properties.ResourcesStr.TextShadowColorEn;
                this.label29.Text = Properties.ResourcesStr.OpacityEn; 
                this.label28.Text = Properties.ResourcesStr.TextShadowEn;
                this.label15.Text = Properties.ResourcesStr.TextShadowBlurEn;
                
                this.label14.Text = Properties.ResourcesStr.ForeColor2En;
                this.label51.Text = Properties.ResourcesStr.TextGradientStyleEn;
            }
            
            // ノートオブジェクトの表示有無によりダイアログの高さを変更
            if ( this.m_ik.mz.DialogNotesVisible == true )
            {
                // The 750-pixel height leaves room for the notes box at y=527, which is 100 high.
                // The OK and Cancel buttons are moved below it. Without notes the form shrinks by
                // 150 and the buttons move up by the same amount.
                this.Size = new System.Drawing.Size(600,750);
                
                // OKボタンとCancelボタンを移動
                this.button2.Location = new System.Drawing.Point(200,655);
                this.button1.Location = new System.Drawing.Point(305,655);
            }
            else
            {
                // この場合、ダイアログの高さを減らす
                this.Size = new System.Drawing.Size(600,600);
                
                // OKボタンとCancelボタンを移動
                this.button2.Location = new System.Drawing.Point(200,505);
                this.button1.Location = new System.Drawing.Point(305,505);
            }

            // ノート項目
            this.label78.Visible = this.richTextBox4.Visible = this.m_ik.mz.DialogNotesVisible;
            // Visibility and enablement are separate host switches. A visible but disabled notes
            // box still shows the stored text.
            this.label78.Enabled = this.richTextBox4.Enabled = this.m_ik.mz.DialogNotesEnabled;
            this.richTextBox4.Text = this.m_eo.Notes;

            // フォント名
            this.label7.Visible = this.comboBoxFontName.Visible = this.m_ik.mz.TextDialogFontNameVisible;
            this.label7.Enabled = this.comboBoxFontName.Enabled = this.m_ik.mz.TextDialogFontNameEnabled;
            // The installed font list is filled only when the font name is editable. A disabled
            // combo just shows the current name as text.
            if ( this.m_ik.mz.TextDialogFontNameEnabled == true )
            {
                this.label7.ForeColor = Color.Black;
                System.Drawing.Text.InstalledFontCollection ifc = new System.Drawing.Text.InstalledFontCollection();
                foreach ( FontFamily cc1 in ifc.Families )
                {
                    this.comboBoxFontName.Items.Add(cc1.Name);
                }
            }
            else
            {
                this.label7.ForeColor = Color.Gray;
            }
            // SelectedText writes the stored name into the edit portion, so a name that is not
            // installed still shows up here. On OK it is ignored unless it matches an installed
            // family.
            this.comboBoxFontName.SelectedText = this.m_eo.FontName;

            // フォントサイズ
            this.label6.Visible = this.label55.Visible = this.nUDFontSize.Visible = this.m_ik.mz.TextDialogFontSizeVisible;
            this.label6.Enabled = this.label55.Enabled = this.nUDFontSize.Enabled = this.m_ik.mz.TextDialogFontSizeEnabled;
            if ( this.m_ik.mz.TextDialogFontSizeEnabled == true )
            {
                this.label6.ForeColor = this.label55.ForeColor = Color.Black;
                // NumericUpDown throws when Value is below Minimum, and the designer sets Minimum
                // to 1. This clamp therefore runs before Value is set. It only runs when the field
                // is enabled, so a disabled field with a size below 1 still reaches the
                // assignment.
                if ( this.m_eo.FontSize < 1 )
                {
                    this.m_eo.FontSize = 1;
                }
            }
            else
            {
                this.label6.ForeColor = this.label55.ForeColor = Color.Gray;
            }
            // Convert.ToInt32 rounds half to even, so a stored 10.5 shows as 10 and 11.5 as 12.
            // The fraction is lost when OK writes the control value back.
            this.nUDFontSize.Value = (decimal)Convert.ToInt32(this.m_eo.FontSize);
                
            // フォント色
            this.label5.Visible = this.labelForeColor.Visible = this.m_ik.mz.TextDialogForeColorVisible;
            this.label5.Enabled = this.labelForeColor.Enabled = this.m_ik.mz.TextDialogForeColorEnabled;
            if ( this.m_ik.mz.TextDialogForeColorEnabled == true )
            {
                this.label5.ForeColor = Color.Black;
                this.labelForeColor.BackColor = this.m_eo.ForeColor;
            }
            else
            {
                this.label5.ForeColor = Color.Gray;
                // A disabled swatch is painted Silver. OK copies a swatch into the object only
                // when that setting is both visible and enabled, so Silver is never saved.
                this.labelForeColor.BackColor = Color.Silver;
            }

            // フォント色不透明度
            this.label21.Visible = this.label31.Visible = this.nUDForeColorOpacity.Visible = this.m_ik.mz.DialogForeColorOpacityVisible;
            this.label21.Enabled = this.label31.Enabled = this.nUDForeColorOpacity.Enabled = this.m_ik.mz.DialogForeColorOpacityEnabled;
            if ( this.m_ik.mz.DialogForeColorOpacityEnabled == true )
            {
                this.label21.ForeColor = this.label31.ForeColor = Color.Black;
            }
            else
            {
                this.label21.ForeColor = this.label31.ForeColor = Color.Gray;
            }
            // The opacity boxes keep the designer range of 0 to 100. A stored value outside that
            // range throws here.
            this.nUDForeColorOpacity.Value = this.m_eo.ForeColorOpacity;
            
            // 背景色
            this.label10.Visible = this.labelBackColor.Visible = this.m_ik.mz.TextDialogBackColorVisible;
            this.label10.Enabled = this.labelBackColor.Enabled = this.m_ik.mz.TextDialogBackColorEnabled;
            if ( this.m_ik.mz.TextDialogBackColorEnabled == true )
            {
                this.label10.ForeColor = Color.Black;
                this.labelBackColor.BackColor = this.m_eo.BackColor;
            }
            else
            {
                this.label10.ForeColor = Color.Gray;
                this.labelBackColor.BackColor = Color.Silver;
            }

            // 背景色不透明度
            this.label32.Visible = this.label59.Visible = this.nUDBackColorOpacity.Visible = this.m_ik.mz.DialogBackColorOpacityVisible;
            this.label32.Enabled = this.label59.Enabled = this.nUDBackColorOpacity.Enabled = this.m_ik.mz.DialogBackColorOpacityEnabled;
            if ( this.m_ik.mz.DialogBackColorOpacityEnabled == true )
            {
                this.label32.ForeColor = Color.Black;
            }
            else
            {
                this.label32.ForeColor = this.label59.ForeColor = Color.Gray;
            }
            this.nUDBackColorOpacity.Value = this.m_eo.BackColorOpacity;
            
            // 枠線色
            this.label17.Visible = this.labelBorderColor.Visible = this.m_ik.mz.TextDialogBorderColorVisible;
            this.label17.Enabled = this.labelBorderColor.Enabled = this.m_ik.mz.TextDialogBorderColorEnabled;
            if ( this.m_ik.mz.TextDialogBorderColorEnabled == true )
            {
                this.label17.ForeColor = Color.Black;
                this.labelBorderColor.BackColor = this.m_eo.BorderColor;
            }
            else
            {
                this.label17.ForeColor = Color.Gray;
                this.labelBorderColor.BackColor = Color.Silver;
            }
            
            // 枠線色不透明度
            this.label58.Visible = this.label52.Visible = this.nUDBorderColorOpacity.Visible = this.m_ik.mz.DialogBorderColorOpacityVisible;
            this.label58.Enabled = this.label52.Enabled = this.nUDBorderColorOpacity.Enabled = this.m_ik.mz.DialogBorderColorOpacityEnabled;
            if ( this.m_ik.mz.DialogBorderColorOpacityEnabled == true )
            {
                this.label58.ForeColor = this.label52.ForeColor = Color.Black;
            }
            else
            {
                this.label58.ForeColor = this.label52.ForeColor = Color.Gray;
            }
            this.nUDBorderColorOpacity.Value = this.m_eo.BorderColorOpacity;
            
            // ペン幅
            this.label77.Visible = this.label20.Visible = this.nUDPenWidth.Visible = this.m_ik.mz.TextDialogBorderWidthVisible;
            this.label77.Enabled = this.label20.Enabled = this.nUDPenWidth.Enabled = this.m_ik.mz.TextDialogBorderWidthEnabled;
            if ( this.m_ik.mz.TextDialogBorderWidthEnabled == true )
            {
                this.label77.ForeColor = this.label20.ForeColor = Color.Black;
            }
            else
            {
                this.label77.ForeColor = this.label20.ForeColor = Color.Gray;
            }
            // Maximum is set before Value. The clamp below then keeps PenWidth within 1 to
            // m_PenWidthMax. For example, with a max of 50, a stored 80 shows as 50 and a stored 0
            // shows as 1.
            this.nUDPenWidth.Maximum = this.m_ik.mz.dialogMaxPenWidth;
            if ( this.m_eo.PenWidth < 1 )
            {
                this.nUDPenWidth.Value = 1;
            }
            else if ( this.m_eo.PenWidth < this.nUDPenWidth.Maximum )
            {
                this.nUDPenWidth.Value = this.m_eo.PenWidth;
            }
            else
            {
                this.nUDPenWidth.Value = this.nUDPenWidth.Maximum;
            }

            // 太字
            this.checkBox17.Visible = this.m_ik.mz.TextDialogBoldVisible;
            this.checkBox17.Enabled = this.m_ik.mz.TextDialogBoldEnabled;
            this.checkBox17.Checked = this.m_eo.FontBold;

            // ｲﾀﾘｯｸ
            this.checkBox16.Visible = this.m_ik.mz.TextDialogItalicVisible;
            this.checkBox16.Enabled = this.m_ik.mz.TextDialogItalicEnabled;
            this.checkBox16.Checked = this.m_eo.FontItalic;

            // 打ち消し
            this.checkBox14.Visible = this.m_ik.mz.TextDialogStrikeoutVisible;
            this.checkBox14.Enabled = this.m_ik.mz.TextDialogStrikeoutEnabled;
            this.checkBox14.Checked = this.m_eo.FontStrikeout;

            // 下線
            this.checkBox15.Visible = this.m_ik.mz.TextDialogUnderlineVisible;
            this.checkBox15.Enabled = this.m_ik.mz.TextDialogUnderlineEnabled;
            this.checkBox15.Checked = this.m_eo.FontUnderline;
                
            // 背景塗りつぶしの有無
            this.checkBox3.Visible = this.m_ik.mz.TextDialogFillVisible;
            this.checkBox3.Enabled = this.m_ik.mz.TextDialogFillEnabled;
            this.checkBox3.Checked = this.m_eo.Fill;

            // 枠線の有無
            this.checkBox13.Visible = this.m_ik.mz.TextDialogBorderVisible;
            this.checkBox13.Enabled = this.m_ik.mz.TextDialogBorderEnabled;
            this.checkBox13.Checked = this.m_eo.Border;

            // 文字列の折り返し指定
            this.checkBox2.Visible = this.m_ik.mz.TextDialogWordWrapVisible;
            this.checkBox2.Enabled = this.m_ik.mz.TextDialogWordWrapEnabled;
            this.checkBox2.Checked = this.m_eo.WordWrap;

            // 縦書き指定
            this.checkBoxVerticalText.Visible = this.m_ik.mz.TextDialogVerticalTextVisible;
            this.checkBoxVerticalText.Enabled = this.m_ik.mz.TextDialogVerticalTextEnabled;
            this.checkBoxVerticalText.Checked = this.m_eo.VerticalText;

            // 右表示指定
            this.checkBoxRightToLeft.Visible = this.m_ik.mz.TextDialogRightToLeftVisible;
            this.checkBoxRightToLeft.Enabled = this.m_ik.mz.TextDialogRightToLeftEnabled;
            this.checkBoxRightToLeft.Checked = this.m_eo.RightToLeft;
            
            // 角度指定（degree）時計回りの度数で角度を設定
            this.label1.Visible = this.labelAngle.Visible = this.textBoxAngle.Visible = this.m_ik.mz.TextDialogAngleVisible;
            this.label1.Enabled = this.labelAngle.Enabled = this.textBoxAngle.Enabled = this.m_ik.mz.TextDialogAngleEnabled;
            if ( this.m_ik.mz.TextDialogAngleEnabled == true )
            {
                this.label1.ForeColor = this.labelAngle.ForeColor = Color.Black;
            }
            else
            {
                this.label1.ForeColor = this.labelAngle.ForeColor = Color.Gray;
            }
            // The "#.######" format keeps up to six decimals and prints nothing for zero. 12.5
            // shows as "12.5", 0 shows as an empty box, and 0.25 shows as ".25". An empty box
            // fails TryParse on OK, so the stored angle is kept.
            this.textBoxAngle.Text = this.m_eo.Angle.ToString("#.######");

            // 枠線の形指定
            this.label54.Visible = this.comboBoxBorderShape.Visible = this.m_ik.mz.TextDialogBorderShapeVisible;
            // Border shape, text alignment and corner radius start disabled and grey for every
            // kind. Only the stamp branch below can re-enable them, following the host switches.
            this.label54.Enabled = this.comboBoxBorderShape.Enabled = false;
            this.label54.ForeColor = Color.Gray;
            this.setBorderShape();

            // 文字寄せの指定
            this.label53.Visible = this.comboBoxTextAlign.Visible = this.m_ik.mz.TextDialogTextAlignVisible;
            this.label53.Enabled = this.comboBoxTextAlign.Enabled = false;
            this.label53.ForeColor = Color.Gray;
            this.setTextAlign();

            // 枠線の丸角半径指定
            this.label37.Visible = this.label12.Visible = this.nUDRoundRectangleRadius.Visible = this.m_ik.mz.DialogRoundRectangleRadiusVisible;
            this.label37.Enabled = this.label12.Enabled = this.nUDRoundRectangleRadius.Enabled = false;
            this.label37.ForeColor = this.label12.ForeColor = Color.Gray;
            // The radius box has Minimum 0 and Maximum 99999. The stored radius must fall in that
            // range or this assignment throws.
            this.nUDRoundRectangleRadius.Value = this.m_eo.RoundRectangleRadius;

            // テキスト
            this.label2.Visible = this.richTextBox2.Visible = this.m_ik.mz.TextDialogTextVisible;
            this.richTextBox2.Text = this.m_eo.Text;
            // The text label is coloured before its Enabled flag is set, unlike the other fields.
            // The result is the same either way.
            if ( this.m_ik.mz.TextDialogTextEnabled == true )
            {
                this.label2.ForeColor = Color.Black;
            }
            else
            {
                this.label2.ForeColor = Color.Gray;
            }
            this.label2.Enabled = this.richTextBox2.Enabled = this.m_ik.mz.TextDialogTextEnabled;
            
            // スタンプの場合
            if ( this.m_eo.Kind == KindOfEdit.Stamp )
            {
                // 文字寄せ
                this.label53.Enabled = this.comboBoxTextAlign.Enabled = this.m_ik.mz.TextDialogTextAlignEnabled;
                if ( this.m_ik.mz.TextDialogTextAlignEnabled == true )
                {
                    this.label53.ForeColor = Color.Black;
                }
                
                // 枠線の形
                this.label54.Enabled = this.comboBoxBorderShape.Enabled = this.m_ik.mz.TextDialogBorderShapeEnabled;
                if ( this.m_ik.mz.TextDialogBorderShapeEnabled == true )
                {
                    this.label54.ForeColor = Color.Black;
                }
                
                // 枠線の丸角半径
                this.label37.Enabled = this.label12.Enabled = this.nUDRoundRectangleRadius.Enabled = this.m_ik.mz.DialogRoundRectangleRadiusEnabled;
                if ( this.m_ik.mz.DialogRoundRectangleRadiusEnabled == true )
                {
                    this.label37.ForeColor = this.label12.ForeColor = Color.Black;
                }
            }

            // カスタムブラシ
            if ( this.m_ik.mz.DialogCustomBrushVisible == true && this.m_ik.mz.DialogCustomBrushVisible == true )
            {
                this.Width = 1000;
            
                this.label43.Visible = this.comboBoxBrushKind.Visible = this.m_ik.mz.DialogBrushKindVisible;
                this.label43.Enabled = this.comboBoxBrushKind.Enabled = this.m_ik.mz.DialogBrushKindEnabled;
                this.label44.Visible = this.comboBoxHatchStyle.Visible = this.m_ik.mz.DialogHatchStyleVisible;
                this.label44.Enabled = this.comboBoxHatchStyle.Enabled = this.m_ik.mz.DialogHatchStyleEnabled;
                this.label48.Visible = this.labelCustomBrushColor1.Visible = this.label35.Visible = this.nUDCustomBrushColorOpacity1.Visible = this.label50.Visible = this.m_ik.mz.DialogCustomBrushColor1Visible;
                this.label48.Enabled = this.labelCustomBrushColor1.Enabled = this.label35.Enabled = this.nUDCustomBrushColorOpacity1.Enabled = this.label50.Enabled = this.m_ik.mz.DialogCustomBrushColor1Enabled;
                this.label56.Visible = this.labelCustomBrushColor2.Visible = this.label36.Visible = this.nUDCustomBrushColorOpacity2.Visible = this.label49.Visible = this.m_ik.mz.DialogCustomBrushColor2Visible;
                this.label56.Enabled = this.labelCustomBrushColor2.Enabled = this.label36.Enabled = this.nUDCustomBrushColorOpacity2.Enabled = this.label49.Enabled = this.m_ik.mz.DialogCustomBrushColor2Enabled;
                
                if ( this.m_ik.mz.DialogCustomBrushColor1Enabled == true )
                {
                    // The swatch is painted fully opaque. Alpha lives in the separate opacity box
                    // beside it and is combined back in on OK.
                    this.labelCustomBrushColor1.BackColor = Color.FromArgb(255, this.m_eo.CustomBrushColor1.R, this.m_eo.CustomBrushColor1.G, this.m_eo.CustomBrushColor1.B);
                }
                else
                {
                    this.labelCustomBrushColor1.BackColor = Color.Silver;
                }
                
                if ( this.m_ik.mz.DialogCustomBrushColor2Enabled == true )
                {
                    this.labelCustomBrushColor2.BackColor = Color.FromArgb(255, this.m_eo.CustomBrushColor2.R, this.m_eo.CustomBrushColor2.G, this.m_eo.CustomBrushColor2.B);
                }
                else
                {
                    this.labelCustomBrushColor2.BackColor = Color.Silver;
                }
                
                this.label3.Visible = this.comboBoxLinearGradientMode.Visible = this.m_ik.mz.DialogLinearGradientModeVisible;
                this.label3.Enabled = this.comboBoxLinearGradientMode.Enabled = this.m_ik.mz.DialogLinearGradientModeEnabled;
                this.label13.Visible = this.richTextBox3.Visible = this.button3.Visible = this.m_ik.mz.DialogCustomBrushImageFileNameVisible;
                this.label13.Enabled = this.richTextBox3.Enabled = this.button3.Enabled = this.m_ik.mz.DialogCustomBrushImageFileNameEnabled;
            }
            
            // カスタムブラシが表示されていない場合
            else
            {
                this.label43.Visible = this.comboBoxBrushKind.Visible = false;
                this.label44.Visible = this.comboBoxHatchStyle.Visible = false;
                this.label48.Visible = this.labelCustomBrushColor1.Visible = this.label35.Visible = this.nUDCustomBrushColorOpacity1.Visible = this.label50.Visible = false;
                this.label56.Visible = this.labelCustomBrushColor2.Visible = this.label36.Visible = this.nUDCustomBrushColorOpacity2.Visible = this.label49.Visible = false;
                this.label3.Visible = this.comboBoxLinearGradientMode.Visible = false;
                this.label13.Visible = this.richTextBox3.Visible = this.button3.Visible = false;
            }
                
            // The brush, hatch and gradient lists are filled and selected even when the custom
            // brush column is hidden. This lets OK read a valid SelectedIndex in both cases.
            this.setBrushKind();
            this.setHatchStyle();
            
            // Alpha 0 to 255 becomes a 0 to 100 percentage. For example, A=128 gives 50.196, which
            // rounds to 50. On OK, 50 becomes (int)(255*50/100.0)=127, so one load and save can
            // lower alpha by one step.
            this.nUDCustomBrushColorOpacity1.Value = Convert.ToInt32(this.m_eo.CustomBrushColor1.A / 255.0 * 100);
            this.nUDCustomBrushColorOpacity2.Value = Convert.ToInt32(this.m_eo.CustomBrushColor2.A / 255.0 * 100);
            
            this.setLinearGradientMode();

            // 背景イメージ
            string fname = this.m_eo.ImageFileName;
            // A stored path that ends in the save extension is kept whole in m_imagefilename. The
            // box shows only the bare file name without directory or extension. For example, a
            // path ending in "\bg" plus the extension shows as "bg". The length must be over 4 so
            // at least one character is left before the extension.
            if ( fname != null )
            {
                int ll = fname.Length;
                if ( ll > 4 )
                {
                    if ( fname.Remove(0,ll-4) == Properties.ResourcesStr.SaveImageFileExtension )
                    {
                        this.m_imagefilename = this.m_eo.ImageFileName;
                        fname = System.IO.Path.GetFileName(fname.Remove(ll-4));
                    }
                }
            }
            // A path with any other extension is shown in full. OK then writes the box text back
            // unchanged.
            this.richTextBox3.Text = fname;
                
            // 文字ボーダー・文字影・文字グラデーション
            if ( this.m_ik.mz.DialogDesignedTextVisible == true && this.m_ik.mz.DialogDesignedTextVisible == true )
            {
                this.Width = 1000;
            
                this.label75.Visible = this.nUDTextBorderWidth.Visible = this.label25.Visible = this.m_ik.mz.DialogTextBorderWidthVisible;
                this.label75.Enabled = this.nUDTextBorderWidth.Enabled = this.label25.Enabled = this.m_ik.mz.DialogTextBorderWidthEnabled;
                this.label74.Visible = this.labelTextBorderColor.Visible = this.label76.Visible = this.label22.Visible = this.nUDTextBorderColorOpacity.Visible = this.m_ik.mz.DialogTextBorderColorVisible;
                this.label74.Enabled = this.labelTextBorderColor.Enabled = this.label76.Enabled = this.label22.Enabled = this.nUDTextBorderColorOpacity.Enabled = this.m_ik.mz.DialogTextBorderColorEnabled;
            
                this.label28.Visible = this.label26.Visible = this.nUDTextShadowOffsetX.Visible = this.label30.Visible = this.nUDTextShadowOffsetY.Visible = this.m_ik.mz.DialogTextShadowOffsetVisible;
                this.label15.Visible = this.label34.Visible = this.nUDTextShadowBlur.Visible = this.m_ik.mz.DialogTextShadowOffsetVisible;
                this.label28.Enabled = this.label26.Enabled = this.nUDTextShadowOffsetX.Enabled = this.label30.Enabled = this.nUDTextShadowOffsetY.Enabled = this.m_ik.mz.DialogTextShadowOffsetEnabled;
                this.label15.Enabled = this.label34.Enabled = this.nUDTextShadowBlur.Enabled = this.m_ik.mz.DialogTextShadowOffsetEnabled;
                this.label23.Visible = this.labelTextShadowColor.Visible = this.label29.Visible = this.label11.Visible = this.nUDTextShadowColorOpacity.Visible = this.m_ik.mz.DialogTextShadowColorVisible;
                this.label23.Enabled = this.labelTextShadowColor.Enabled = this.label29.Enabled = this.label11.Enabled = this.nUDTextShadowColorOpacity.Enabled = this.m_ik.mz.DialogTextShadowColorEnabled;
            
                this.label14.Visible = this.labelForeColor2.Visible = this.m_ik.mz.DialogForeColor2Visible;
                this.label14.Enabled = this.labelForeColor2.Enabled = this.m_ik.mz.DialogForeColor2Enabled;
                this.label51.Visible = this.comboBox1.Visible = this.m_ik.mz.DialogTextLinearGradientModeVisible;
                this.label51.Enabled = this.comboBox1.Enabled = this.m_ik.mz.DialogTextLinearGradientModeEnabled;
                
                if ( this.m_ik.mz.DialogTextBorderWidthEnabled == true )
                {
                    this.label75.ForeColor = this.label25.ForeColor = Color.Black;
                    // Negative border widths and shadow offsets are raised to 0 here because these
                    // boxes have Minimum 0. This happens only when the field is enabled. When it
                    // is not enabled, a negative value reaches the assignments below.
                    if ( this.m_eo.TextBorderWidth < 0 )
                    {
                        this.m_eo.TextBorderWidth = 0;
                    }
                }
                else
                {
                    this.label75.ForeColor = this.label25.ForeColor = Color.Gray;
                }
                
                if ( this.m_ik.mz.DialogTextBorderColorEnabled == true )
                {
                    this.label74.ForeColor = this.label76.ForeColor = this.label22.ForeColor = Color.Black;
                    this.labelTextBorderColor.BackColor = this.m_eo.TextBorderColor;
                }
                else
                {
                    this.label74.ForeColor = this.label76.ForeColor = this.label22.ForeColor = Color.Gray;
                    this.labelTextBorderColor.BackColor = Color.Silver;
                }
                
                if ( this.m_ik.mz.DialogTextShadowOffsetEnabled == true )
                {
                    this.label28.ForeColor = this.label26.ForeColor = this.label30.ForeColor = Color.Black;
                    if ( this.m_eo.TextShadowOffsetX < 0 )
                    {
                        this.m_eo.TextShadowOffsetX = 0;
                    }
                    if ( this.m_eo.TextShadowOffsetY < 0 )
                    {
                        this.m_eo.TextShadowOffsetY = 0;
                    }
                }
                else
                {
                    this.label28.ForeColor = this.label26.ForeColor = this.label30.ForeColor = Color.Gray;
                }
                
                if ( this.m_ik.mz.DialogTextShadowColorEnabled == true )
                {
                    this.label23.ForeColor = this.label29.ForeColor = this.label11.ForeColor = Color.Black;
                    this.labelTextShadowColor.BackColor = this.m_eo.TextShadowColor;
                }
                else
                {
                    this.label23.ForeColor = this.label29.ForeColor = this.label11.ForeColor = Color.Gray;
                    this.labelTextShadowColor.BackColor = Color.Silver;
                }
                
                if ( this.m_ik.mz.DialogForeColor2Enabled == true )
                {
                    this.label14.ForeColor = Color.Black;
                    this.labelForeColor2.BackColor = this.m_eo.ForeColor2;
                }
                else
                {
                    this.label14.ForeColor = Color.Gray;
                    this.labelForeColor2.BackColor = Color.Silver;
                }
            }
            else
            {
                this.label75.Visible = this.nUDTextBorderWidth.Visible = this.label25.Visible = false;
                this.label74.Visible = this.labelTextBorderColor.Visible = this.label76.Visible = this.label22.Visible = this.nUDTextBorderColorOpacity.Visible = false;
                this.label28.Visible = this.label26.Visible = this.nUDTextShadowOffsetX.Visible = this.label30.Visible = this.nUDTextShadowOffsetY.Visible = false;
                this.label15.Visible = this.label34.Visible = this.nUDTextShadowBlur.Visible = false;
                this.label23.Visible = this.labelTextShadowColor.Visible = this.label29.Visible = this.label11.Visible = this.nUDTextShadowColorOpacity.Visible = false;
                this.label14.Visible = this.labelForeColor2.Visible = false;
                this.label51.Visible = this.comboBox1.Visible = false;
            }
            
            // These values are assigned after the column is set up, whether or not it is shown.
            // Each must lie inside its box's range (0 to 99999 for widths and offsets, 0 to 100
            // for opacity). Assigning the offsets and the blur raises ValueChanged, which can
            // lower the blur to the smaller offset before the dialog is visible.
            this.nUDTextBorderWidth.Value = Convert.ToInt32(this.m_eo.TextBorderWidth);
            this.nUDTextBorderColorOpacity.Value = Convert.ToInt32(this.m_eo.TextBorderColorOpacity);
            this.nUDTextShadowOffsetX.Value = Convert.ToInt32(this.m_eo.TextShadowOffsetX);
            this.nUDTextShadowOffsetY.Value = Convert.ToInt32(this.m_eo.TextShadowOffsetY);
            this.nUDTextShadowBlur.Value = Convert.ToInt32(this.m_eo.TextShadowBlur);
            this.nUDTextShadowColorOpacity.Value = this.m_eo.TextShadowColorOpacity;
            
            this.setTextLinearGradientMode();
        }
        
        /// <summary>
        /// TextAlignをセットアップ
        /// </summary>
        private void setTextAlign()
        {
            // The list order is column by column: left, then centre, then right, top to bottom in
            // each. getTextAlign reads the index with this same order, so both places must change
            // together.
            this.comboBoxTextAlign.Items.Add(Properties.ResourcesStr.TopLeft);
            this.comboBoxTextAlign.Items.Add(Properties.ResourcesStr.MiddleLeft);
            this.comboBoxTextAlign.Items.Add(Properties.ResourcesStr.BottomLeft);
            this.comboBoxTextAlign.Items.Add(Properties.ResourcesStr.TopCenter);
            this.comboBoxTextAlign.Items.Add(Properties.ResourcesStr.Center);
            this.comboBoxTextAlign.Items.Add(Properties.ResourcesStr.BottomCenter);
            this.comboBoxTextAlign.Items.Add(Properties.ResourcesStr.TopRight);
            this.comboBoxTextAlign.Items.Add(Properties.ResourcesStr.MiddleRight);
            this.comboBoxTextAlign.Items.Add(Properties.ResourcesStr.BottomRight);

            // An alignment that is not listed falls back to index 0, which is TopLeft. OK then
            // saves it as TopLeft.
            switch ( this.m_eo.TextAlign )
            {
                case Align.Center :
                    this.comboBoxTextAlign.SelectedIndex = 4;
                    break;
                case Align.TopLeft :
                    this.comboBoxTextAlign.SelectedIndex = 0;
                    break;
                case Align.MiddleLeft :
                    this.comboBoxTextAlign.SelectedIndex = 1;
                    break;
                case Align.BottomLeft :
                    this.comboBoxTextAlign.SelectedIndex = 2;
                    break;
                case Align.TopCenter :
                    this.comboBoxTextAlign.SelectedIndex = 3;
                    break;
                case Align.BottomCenter :
                    this.comboBoxTextAlign.SelectedIndex = 5;
                    break;
                case Align.TopRight :
                    this.comboBoxTextAlign.SelectedIndex = 6;
                    break;
                case Align.MiddleRight :
                    this.comboBoxTextAlign.SelectedIndex = 7;
                    break;
                case Align.BottomRight :
                    this.comboBoxTextAlign.SelectedIndex = 8;
                    break;
                    
                default :
                    this.comboBoxTextAlign.SelectedIndex = 0;
                    break;
            }
        }
        
        /// <summary>
        /// BorderShapeをセットアップ
        /// </summary>
        private void setBorderShape()
        {
            this.comboBoxBorderShape.Items.Add(Properties.ResourcesStr.Rectangle);
            this.comboBoxBorderShape.Items.Add(Properties.ResourcesStr.RoundRectangle);
            this.comboBoxBorderShape.Items.Add(Properties.ResourcesStr.Ellipse);
            // An unknown shape shows as Rectangle and is saved as Rectangle on OK.
            switch ( this.m_eo.BorderShape )
            {
                case Shape.Rectangle :
                    this.comboBoxBorderShape.SelectedIndex = 0;
                    break;
                case Shape.RoundRectangle :
                    this.comboBoxBorderShape.SelectedIndex = 1;
                    break;
                case Shape.Ellipse :
                    this.comboBoxBorderShape.SelectedIndex = 2;
                    break;
                default :
                    this.comboBoxBorderShape.SelectedIndex = 0;
                    break;
            }
        }
        
        /// <summary>
        /// 文字色ボタンをクリックイベント
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントオブジェクト</param>
        void Button3Click(object sender,EventArgs e)
        {
            // カラーダイアログを表示
            ColorDialog cd1 = new ColorDialog();
            // ColorTranslator.ToWin32 gives the COLORREF form that CustomColors expects. This puts
            // the current swatch into the first custom slot. The dialog is only used while open
            // and is disposed here; Cancel leaves the swatch unchanged.
            int ColorCode = ColorTranslator.ToWin32(this.labelForeColor.BackColor);
            cd1.CustomColors = new int[]{ColorCode};
            cd1.Color = this.labelForeColor.BackColor;
            if( cd1.ShowDialog() == DialogResult.OK)
            {
                // 選択された色に変更する
                this.labelForeColor.BackColor = cd1.Color;
            }
            cd1.Dispose();
        }
        
        /// <summary>
        /// 背景色ボタンをクリックイベント
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントオブジェクト</param>
        void Button4Click(object sender, EventArgs e)
        {
            // カラーダイアログを表示
            ColorDialog cd1 = new ColorDialog();
            int ColorCode = ColorTranslator.ToWin32(this.labelBackColor.BackColor);
            cd1.CustomColors = new int[]{ColorCode};
            cd1.Color = this.labelBackColor.BackColor;
            if( cd1.ShowDialog() == DialogResult.OK)
            {
                // 選択された色に変更する
                this.labelBackColor.BackColor = cd1.Color;
            }
            // ダイアログを破棄する
            cd1.Dispose();
        }
        
        /// <summary>
        /// 枠線色ボタンをクリックイベント
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントオブジェクト</param>
        void Button5Click(object sender, EventArgs e)
        {
            // カラーダイアログを表示
            ColorDialog cd1 = new ColorDialog();
            // This picker starts from the border colour in m_defEO, not from the swatch. A colour
            // picked earlier in this same dialog session is therefore not the starting point when
            // the picker is reopened.
            int ColorCode = ColorTranslator.ToWin32(this.m_ik.mz.selectedObject.BorderColor);
            cd1.CustomColors = new int[]{ColorCode};
            cd1.Color = this.m_ik.mz.selectedObject.BorderColor;
            if( cd1.ShowDialog() == DialogResult.OK)
            {
                // 選択された色に変更する
                this.labelBorderColor.BackColor = cd1.Color;
            }
            // ダイアログを破棄する
            cd1.Dispose();
        }
        
        /// <summary>
        /// 文字寄せを取得
        /// </summary>
        /// <returns>文字寄せ</returns>
        private Align getTextAlign()
        {
            Align ret;
            // The index follows the order of setTextAlign, column by column. -1 (nothing selected)
            // or any unknown index gives TopLeft.
            switch ( this.comboBoxTextAlign.SelectedIndex )
            {
                case 0 :
                    ret = Align.TopLeft;
                    break;
                case 1 :
                    ret = Align.MiddleLeft;
                    break;
                case 2 :
                    ret = Align.BottomLeft;
                    break;
                case 3 :
                    ret = Align.TopCenter;
                    break;
                case 4 :
                    ret = Align.Center;
                    break;
                case 5 :
                    ret = Align.BottomCenter;
                    break;
                case 6 :
                    ret = Align.TopRight;
                    break;
                case 7 :
                    ret = Align.MiddleRight;
                    break;
                case 8 :
                    ret = Align.BottomRight;
                    break;
                default :
                    ret = Align.TopLeft;
                    break;
            }
            return ret;
        }
        
        /// <summary>
        /// 枠線の形指定を取得
        /// </summary>
        /// <returns>枠線指摘</returns>
        private Shape getBorderShape()
        {
            Shape ret;
            switch ( this.comboBoxBorderShape.SelectedIndex )
            {
                case 0 :
                    ret = Shape.Rectangle;
                    break;
                case 1 :
                    ret = Shape.RoundRectangle;
                    break;
                case 2 :
                    ret = Shape.Ellipse;
                    break;
                default :
                    ret = Shape.Rectangle;
                    break;
            }
            return ret;
        }
        
        /// <summary>
        /// OKボタンのクリックイベント
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        void Button1Click(object sender, EventArgs e)
        {
            // 使用可能なフォントを取得
            System.Drawing.Text.InstalledFontCollection ifc = new System.Drawing.Text.InstalledFontCollection();
            // The typed font name is accepted only when it exactly matches an installed family
            // name, with case counting. Otherwise FontName keeps its previous value.
            foreach ( FontFamily cc1 in ifc.Families )
            {
                // フォントが見つかれば結果に代入
                if ( this.comboBoxFontName.Text == cc1.Name )
                {
                    this.m_eo.FontName = this.comboBoxFontName.Text;
                    break;
                }
            }

            // オブジェクト
            this.m_eo.FontSize = (float)this.nUDFontSize.Value;
            if ( this.m_ik.mz.TextDialogForeColorVisible == true && this.m_ik.mz.TextDialogForeColorEnabled == true )
            {
                this.m_eo.ForeColor = this.labelForeColor.BackColor;
            }
            if ( this.m_ik.mz.TextDialogBackColorVisible == true && this.m_ik.mz.TextDialogBackColorEnabled == true )
            {
                this.m_eo.BackColor = this.labelBackColor.BackColor;
            }
            if ( this.m_ik.mz.TextDialogBorderColorVisible == true && this.m_ik.mz.TextDialogBorderColorEnabled == true )
            {
                this.m_eo.BorderColor = this.labelBorderColor.BackColor;
            }
            this.m_eo.ForeColorOpacity = (int)this.nUDForeColorOpacity.Value;
            this.m_eo.BackColorOpacity = (int)this.nUDBackColorOpacity.Value;
            this.m_eo.BorderColorOpacity = (int)this.nUDBorderColorOpacity.Value;
            this.m_eo.PenWidth = (int)this.nUDPenWidth.Value;
            this.m_eo.FontBold = this.checkBox17.Checked;
            this.m_eo.FontItalic = this.checkBox16.Checked;
            this.m_eo.FontStrikeout = this.checkBox14.Checked;
            this.m_eo.FontUnderline = this.checkBox15.Checked;
            this.m_eo.Fill = this.checkBox3.Checked;
            this.m_eo.Border = this.checkBox13.Checked;
            this.m_eo.WordWrap = this.checkBox2.Checked;
            this.m_eo.VerticalText = this.checkBoxVerticalText.Checked;
            this.m_eo.RightToLeft = this.checkBoxRightToLeft.Checked;
            this.m_eo.TextAlign = this.getTextAlign();
            this.m_eo.BorderShape = this.getBorderShape();
            this.m_eo.RoundRectangleRadius = (int)this.nUDRoundRectangleRadius.Value;
            double angle;
            // TryParse uses the current culture. Text that does not parse, such as an empty box or
            // a lone "-", leaves the angle unchanged.
            if ( double.TryParse(this.textBoxAngle.Text, out angle) )
            {
                this.m_eo.Angle = (float)angle;
            }
            this.m_eo.Text = this.richTextBox2.Text;
            this.m_eo.Notes = this.richTextBox4.Text;  // ノートテキストを保存
            
            // 追加オブジェクト
            this.m_eo.BrushKind = (KindOfBrush)this.comboBoxBrushKind.SelectedIndex;
            this.m_eo.HatchStyle = (System.Drawing.Drawing2D.HatchStyle)this.comboBoxHatchStyle.SelectedIndex;
            this.m_eo.LinearGradientMode = (System.Drawing.Drawing2D.LinearGradientMode)this.comboBoxLinearGradientMode.SelectedIndex;
            // The 0 to 100 opacity is scaled back to alpha with truncation. 100 gives 255, 50
            // gives 127, and 1 gives 2.
            if ( this.m_ik.mz.DialogCustomBrushVisible == true && this.m_ik.mz.DialogCustomBrushColor1Visible == true && this.m_ik.mz.DialogCustomBrushColor1Enabled == true )
            {
                this.m_eo.CustomBrushColor1 = Color.FromArgb((int)(255*(int)this.nUDCustomBrushColorOpacity1.Value/100.0),this.labelCustomBrushColor1.BackColor);
            }
            if ( this.m_ik.mz.DialogCustomBrushVisible == true && this.m_ik.mz.DialogCustomBrushColor2Visible == true && this.m_ik.mz.DialogCustomBrushColor2Enabled == true )
            {
                this.m_eo.CustomBrushColor2 = Color.FromArgb((int)(255*(int)this.nUDCustomBrushColorOpacity2.Value/100.0),this.labelCustomBrushColor2.BackColor);
            }
            
            // 背景イメージ
            string fname = this.richTextBox3.Text;
            // 新しくファイル名が指定された場合
            if ( fname != "" && fname == System.IO.Path.GetFileName(fname) )
            {
                // ダイアログを開いた時点でファイルが存在しなかった
                if ( this.m_imagefilename == null )
                {
                    this.m_eo.ImageFileName = "";
                }
                
                // ダイアログを開いた時点でファイルが存在した
                else
                {
                    this.m_eo.ImageFileName = this.m_imagefilename;
                }
            }
            // ファイル名が変更または変更なしの場合
            else
            {
                this.m_eo.ImageFileName = this.richTextBox3.Text;
            }

            // 文字ボーダー
            if ( this.m_ik.mz.DialogDesignedTextVisible == true )
            {
                this.m_eo.TextBorderWidth = (int)this.nUDTextBorderWidth.Value;
                if ( this.m_ik.mz.DialogDesignedTextVisible == true && this.m_ik.mz.DialogTextBorderColorVisible == true && this.m_ik.mz.DialogTextBorderColorEnabled == true )
                {
                    this.m_eo.TextBorderColor = Color.FromArgb((int)(255*(int)this.nUDTextBorderColorOpacity.Value/100.0),this.labelTextBorderColor.BackColor);
                }
                this.m_eo.TextBorderColorOpacity = (int)this.nUDTextBorderColorOpacity.Value;
                this.m_eo.TextShadowOffsetX = (int)this.nUDTextShadowOffsetX.Value;
                this.m_eo.TextShadowOffsetY = (int)this.nUDTextShadowOffsetY.Value;
                // The blur is capped at the smaller offset, the same rule the ValueChanged
                // handlers apply. For example, X=5, Y=3 and blur 10 saves a blur of 3.
                if ( this.nUDTextShadowBlur.Value > Math.Min(this.nUDTextShadowOffsetX.Value,this.nUDTextShadowOffsetY.Value) )
                {
                    this.m_eo.TextShadowBlur = (int)Math.Min(this.nUDTextShadowOffsetX.Value,this.nUDTextShadowOffsetY.Value);
                }
                else
                {
                    this.m_eo.TextShadowBlur = (int)this.nUDTextShadowBlur.Value;
                }
                if ( this.m_ik.mz.DialogDesignedTextVisible == true && this.m_ik.mz.DialogTextShadowColorVisible == true && this.m_ik.mz.DialogTextShadowColorEnabled == true )
                {
                    this.m_eo.TextShadowColor = Color.FromArgb((int)(255*(int)this.nUDTextShadowColorOpacity.Value/100.0),this.labelTextShadowColor.BackColor);
                }
                this.m_eo.TextShadowColorOpacity = (int)this.nUDTextShadowColorOpacity.Value;
                if ( this.m_ik.mz.DialogDesignedTextVisible == true && this.m_ik.mz.DialogForeColor2Visible == true && this.m_ik.mz.DialogForeColor2Enabled == true )
                {
                    this.m_eo.ForeColor2 = Color.FromArgb((int)(255*(int)this.nUDForeColorOpacity.Value/100.0),this.labelForeColor2.BackColor);
                }
                this.m_eo.TextLinearGradientMode = (System.Drawing.Drawing2D.LinearGradientMode)this.comboBox1.SelectedIndex;
            }
            
            // 編集オブジェクトにセットする
            this.m_ik.mz.selectedObject = this.m_eo;
        }
        
        /// <summary>
        /// Only digits, backspace, '-' and '.' can be typed. Text that is pasted in is not
        /// filtered, and the TryParse on OK is what rejects input that is not a number.
        /// </summary>
        void NumericUpDownKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (('0' <= e.KeyChar && '9' >= e.KeyChar) || e.KeyChar == '\b' || e.KeyChar == '-' || e.KeyChar == '.'){
            }else{
                //数字以外は受け付けない
                e.Handled = true;
            }
        }
        
        /// <summary>
        /// フォームが閉じた際のイベント
        /// </summary>
        /// <param name="sender">Senderオブジェクト</param>
        /// <param name="e">イベントオブジェクト</param>
        void DialogFormClosed( object sender, FormClosedEventArgs e )
        {
        }
        
        /// <summary>
        /// Convert.ToInt32 on the enum gives its numeric value, which is used as the list position.
        /// The stored value must be below the item count or setting SelectedIndex throws.
        /// </summary>
        private void setBrushKind()
        {
            this.comboBoxBrushKind.Items.Add(Properties.ResourcesStr.TextureBrush);
            this.comboBoxBrushKind.Items.Add(Properties.ResourcesStr.HatchBrush);
            this.comboBoxBrushKind.Items.Add(Properties.ResourcesStr.LinerGradientBrush);
            this.comboBoxBrushKind.Items.Add(Properties.ResourcesStr.PathGradientBrush);
            // ブラシの種類をセットアップ
            this.comboBoxBrushKind.SelectedIndex = Convert.ToInt32(this.m_eo.BrushKind);
        }

        /// <summary>
        /// Items follow System.Drawing.Drawing2D.HatchStyle in value order, from Horizontal = 0 to
        /// SolidDiamond = 52, because the list position is loaded and saved as the style.
        /// </summary>
        private void setHatchStyle()
        {
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Horizontal);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Vertical);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.ForwardDiagonal);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.BackwardDiagonal);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Cross);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.DiagonalCross);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Percent05);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Percent10);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Percent20);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Percent25);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Percent30);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Percent40);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Percent50);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Percent60);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Percent70);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Percent75);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Percent80);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Percent90);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.LightDownwardDiagonal);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.LightUpwardDiagonal);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.DarkDownwardDiagonal);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.DarkUpwardDiagonal);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.WideDownwardDiagonal);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.WideUpwardDiagonal);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.LightVertical);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.LightHorizontal);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.NarrowVertical);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.NarrowHorizontal);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.DarkVertical);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.DarkHorizontal);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.DashedDownwardDiagonal);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.DashedUpwardDiagonal);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.DashedHorizontal);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.DashedVertical);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.SmallConfetti);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.LargeConfetti);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.ZigZag);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Wave);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.DiagonalBrick);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.HorizontalBrick);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Weave);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Plaid);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Divot);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.DottedGrid);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.DottedDiamond);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Shingle);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Trellis);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.Sphere);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.SmallGrid);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.SmallCheckerBoard);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.LargeCheckerBoard);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.OutlinedDiamond);
            this.comboBoxHatchStyle.Items.Add(Properties.ResourcesStr.SolidDiamond);
            // ハッチスタイルをセットアップ
            this.comboBoxHatchStyle.SelectedIndex = Convert.ToInt32(this.m_eo.HatchStyle);
        }

        private void setLinearGradientMode()
        {
            this.comboBoxLinearGradientMode.Items.Add(Properties.ResourcesStr.Horizontal);
            this.comboBoxLinearGradientMode.Items.Add(Properties.ResourcesStr.Vertical);
            this.comboBoxLinearGradientMode.Items.Add(Properties.ResourcesStr.ForwardDiagonal);
            this.comboBoxLinearGradientMode.Items.Add(Properties.ResourcesStr.BackwardDiagonal);
            
            // グラデーションモードをセットアップ
            this.comboBoxLinearGradientMode.SelectedIndex = Convert.ToInt32(this.m_eo.LinearGradientMode);
        }
        
        void Button6Click(object sender, EventArgs e)
        {
            // カラーダイアログを表示
            ColorDialog cd1 = new ColorDialog();
            int ColorCode = ColorTranslator.ToWin32(this.labelCustomBrushColor1.BackColor);
            cd1.CustomColors = new int[]{ColorCode};
            cd1.Color = this.labelCustomBrushColor1.BackColor;
            if( cd1.ShowDialog() == DialogResult.OK)
            {
                // 選択された色に変更する
                this.labelCustomBrushColor1.BackColor = cd1.Color;
            }
            // ダイアログを破棄する
            cd1.Dispose();
        }
        
        void Button7Click(object sender, EventArgs e)
        {
            // カラーダイアログを表示
            ColorDialog cd1 = new ColorDialog();
            int ColorCode = ColorTranslator.ToWin32(this.labelCustomBrushColor2.BackColor);
            cd1.CustomColors = new int[]{ColorCode};
            cd1.Color = this.labelCustomBrushColor2.BackColor;
            if( cd1.ShowDialog() == DialogResult.OK)
            {
                // 選択された色に変更する
                this.labelCustomBrushColor2.BackColor = cd1.Color;
            }
            // ダイアログを破棄する
            cd1.Dispose();
        }
        
        void Button8Click(object sender, EventArgs e)
        {
            // 開くダイアログのタイトルやファイルの種類を指定することもできる
            System.Windows.Forms.OpenFileDialog ofd = new OpenFileDialog();
            //ファイルの種類を指定する
            ofd.Filter = Properties.ResourcesStr.OpenFileDialogFilter;
 
            //ダイアログを表示する
            if(ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // 画像ファイルかどうかを確認
                if ( this.m_ik.ImageFile.nativeFile.GetImageFileType(ofd.FileName,0) ==  true )
                {
                    // 画像ファイルのフルパスデータを代入
                    this.richTextBox3.Text = ofd.FileName;
                }
                this.m_ik.OnError(this.m_ik.ImageFile.nativeFile.ErrorStatus);
            }
        }
        
        private void setTextLinearGradientMode()
        {
            this.comboBox1.Items.Add(Properties.ResourcesStr.Horizontal);
            this.comboBox1.Items.Add(Properties.ResourcesStr.Vertical);
            this.comboBox1.Items.Add(Properties.ResourcesStr.ForwardDiagonal);
            this.comboBox1.Items.Add(Properties.ResourcesStr.BackwardDiagonal);
            
            // グラデーションモードをセットアップ
            this.comboBox1.SelectedIndex = Convert.ToInt32(this.m_eo.TextLinearGradientMode);
        }
        
        void Button9Click(object sender, EventArgs e)
        {
            // カラーダイアログを表示
            ColorDialog cd1 = new ColorDialog();
            // This uses the same seeding as the other pickers. The alpha shown here is ignored on
            // OK, where the opacity box sets alpha.
            int ColorCode = ColorTranslator.ToWin32(this.labelTextBorderColor.BackColor);
            cd1.CustomColors = new int[]{ColorCode};
            cd1.Color = this.labelTextBorderColor.BackColor;
            if( cd1.ShowDialog() == DialogResult.OK)
            {
                // 選択された色に変更する
                this.labelTextBorderColor.BackColor = cd1.Color;
            }
            // ダイアログを破棄する
            cd1.Dispose();
        }
        
        void Button10Click(object sender, EventArgs e)
        {
            // カラーダイアログを表示
            ColorDialog cd1 = new ColorDialog();
            int ColorCode = ColorTranslator.ToWin32(this.labelTextShadowColor.BackColor);
            cd1.CustomColors = new int[]{ColorCode};
            cd1.Color = this.labelTextShadowColor.BackColor;
            if( cd1.ShowDialog() == DialogResult.OK)
            {
                // 選択された色に変更する
                this.labelTextShadowColor.BackColor = cd1.Color;
            }
            // ダイアログを破棄する
            cd1.Dispose();
        }
        
        void Button11Click(object sender, EventArgs e)
        {
            // カラーダイアログを表示
            ColorDialog cd1 = new ColorDialog();
            int ColorCode = ColorTranslator.ToWin32(this.labelForeColor2.BackColor);
            cd1.CustomColors = new int[]{ColorCode};
            cd1.Color = this.labelForeColor2.BackColor;
            if( cd1.ShowDialog() == DialogResult.OK)
            {
                // 選択された色に変更する
                this.labelForeColor2.BackColor = cd1.Color;
            }
            // ダイアログを破棄する
            cd1.Dispose();
        }
        
        /// <summary>
        /// The blur may never exceed the smaller of the two offsets. Lowering either offset pulls
        /// the blur down with it. For example, with blur 10, setting X to 4 makes the blur 4.
        /// </summary>
        void NUDTextShadowOffsetXValueChanged(object sender,EventArgs e)
        {
            if ( this.nUDTextShadowBlur.Value > Math.Min(this.nUDTextShadowOffsetX.Value,this.nUDTextShadowOffsetY.Value) )
            {
                // Setting Value here raises the blur handler again. By then the condition is
                // false, so there is no loop.
                this.nUDTextShadowBlur.Value = Math.Min(this.nUDTextShadowOffsetX.Value,this.nUDTextShadowOffsetY.Value);
            }
        }
        
        void NUDTextShadowOffsetYValueChanged(object sender,EventArgs e)
        {
            if ( this.nUDTextShadowBlur.Value > Math.Min(this.nUDTextShadowOffsetX.Value,this.nUDTextShadowOffsetY.Value) )
            {
                this.nUDTextShadowBlur.Value = Math.Min(this.nUDTextShadowOffsetX.Value,this.nUDTextShadowOffsetY.Value);
            }
        }
        
        void NUDTextShadowBlurValueChanged(object sender,EventArgs e)
        {
            // Raising the blur above both offsets snaps it back. With X=6 and Y=8, typing 9 gives
            // 6.
            if ( this.nUDTextShadowBlur.Value > Math.Min(this.nUDTextShadowOffsetX.Value,this.nUDTextShadowOffsetY.Value) )
            {
                this.nUDTextShadowBlur.Value = Math.Min(this.nUDTextShadowOffsetX.Value,this.nUDTextShadowOffsetY.Value);
            }
        }
        
        /// <summary>
        /// ダイアログが破棄されている場合にリソースを破棄する
        /// </summary>
        /// <param name="disposing">ダイアログが破棄されている場合は true、破棄されていない場合は false</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the designer-owned components and is disposed only on an explicit
            // Dispose. The controls themselves are released by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // 以下、VisualStdioにより自動生成されたコードです。

        private void InitializeComponent()
        {
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.richTextBox2 = new System.Windows.Forms.RichTextBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.nUDPenWidth = new System.Windows.Forms.NumericUpDown();
            this.label77 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.labelBorderColor = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.nUDFontSize = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBox13 = new System.Windows.Forms.CheckBox();
            this.checkBox14 = new System.Windows.Forms.CheckBox();
            this.checkBox15 = new System.Windows.Forms.CheckBox();
            this.comboBoxFontName = new System.Windows.Forms.ComboBox();
            this.checkBox16 = new System.Windows.Forms.CheckBox();
            this.checkBox17 = new System.Windows.Forms.CheckBox();
            this.comboBoxBorderShape = new System.Windows.Forms.ComboBox();
            this.label54 = new System.Windows.Forms.Label();
            this.comboBoxTextAlign = new System.Windows.Forms.ComboBox();
            this.label53 = new System.Windows.Forms.Label();
            this.checkBoxRightToLeft = new System.Windows.Forms.CheckBox();
            this.checkBoxVerticalText = new System.Windows.Forms.CheckBox();
            this.nUDBorderColorOpacity = new System.Windows.Forms.NumericUpDown();
            this.label58 = new System.Windows.Forms.Label();
            this.labelAngle = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label52 = new System.Windows.Forms.Label();
            this.label55 = new System.Windows.Forms.Label();
            this.textBoxAngle = new System.Windows.Forms.TextBox();
            this.label59 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.labelBackColor = new System.Windows.Forms.Label();
            this.nUDBackColorOpacity = new System.Windows.Forms.NumericUpDown();
            this.label32 = new System.Windows.Forms.Label();
            this.nUDForeColorOpacity = new System.Windows.Forms.NumericUpDown();
            this.label21 = new System.Windows.Forms.Label();
            this.labelForeColor = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.nUDRoundRectangleRadius = new System.Windows.Forms.NumericUpDown();
            this.label37 = new System.Windows.Forms.Label();
            this.label78 = new System.Windows.Forms.Label();
            this.richTextBox4 = new System.Windows.Forms.RichTextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.richTextBox3 = new System.Windows.Forms.RichTextBox();
            this.button3 = new System.Windows.Forms.Button();
            this.comboBoxLinearGradientMode = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBoxHatchStyle = new System.Windows.Forms.ComboBox();
            this.label44 = new System.Windows.Forms.Label();
            this.labelCustomBrushColor2 = new System.Windows.Forms.Label();
            this.label56 = new System.Windows.Forms.Label();
            this.labelCustomBrushColor1 = new System.Windows.Forms.Label();
            this.label48 = new System.Windows.Forms.Label();
            this.comboBoxBrushKind = new System.Windows.Forms.ComboBox();
            this.label43 = new System.Windows.Forms.Label();
            this.label49 = new System.Windows.Forms.Label();
            this.nUDCustomBrushColorOpacity2 = new System.Windows.Forms.NumericUpDown();
            this.label36 = new System.Windows.Forms.Label();
            this.label50 = new System.Windows.Forms.Label();
            this.nUDCustomBrushColorOpacity1 = new System.Windows.Forms.NumericUpDown();
            this.label35 = new System.Windows.Forms.Label();
            this.labelTextBorderColor = new System.Windows.Forms.Label();
            this.label74 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.nUDTextBorderWidth = new System.Windows.Forms.NumericUpDown();
            this.label75 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.nUDTextBorderColorOpacity = new System.Windows.Forms.NumericUpDown();
            this.label76 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.nUDTextShadowColorOpacity = new System.Windows.Forms.NumericUpDown();
            this.label29 = new System.Windows.Forms.Label();
            this.labelTextShadowColor = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.nUDTextShadowOffsetX = new System.Windows.Forms.NumericUpDown();
            this.nUDTextShadowOffsetY = new System.Windows.Forms.NumericUpDown();
            this.label30 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label51 = new System.Windows.Forms.Label();
            this.labelForeColor2 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.nUDTextShadowBlur = new System.Windows.Forms.NumericUpDown();
            this.label34 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nUDPenWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDBorderColorOpacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDBackColorOpacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDForeColorOpacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDRoundRectangleRadius)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDCustomBrushColorOpacity2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDCustomBrushColorOpacity1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDTextBorderWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDTextBorderColorOpacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDTextShadowColorOpacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDTextShadowOffsetX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDTextShadowOffsetY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDTextShadowBlur)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Location = new System.Drawing.Point(376, 209);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(71, 21);
            this.checkBox2.TabIndex = 12;
            this.checkBox2.Text = "背景塗潰";
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Location = new System.Drawing.Point(301, 505);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(80, 32);
            this.button1.TabIndex = 15;
            this.button1.Text = "ｷｬﾝｾﾙ";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button2.Location = new System.Drawing.Point(197, 505);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(80, 32);
            this.button2.TabIndex = 14;
            this.button2.Text = "OK";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.Button1Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(56, 365);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 17);
            this.label2.TabIndex = 168;
            this.label2.Text = "テキスト：";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // richTextBox2
            // 
            this.richTextBox2.Location = new System.Drawing.Point(56, 387);
            this.richTextBox2.Name = "richTextBox2";
            this.richTextBox2.Size = new System.Drawing.Size(480, 100);
            this.richTextBox2.TabIndex = 13;
            this.richTextBox2.Text = "";
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBox3.Location = new System.Drawing.Point(376, 149);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(82, 21);
            this.checkBox3.TabIndex = 11;
            this.checkBox3.Text = "枠線描画";
            // 
            // nUDPenWidth
            // 
            this.nUDPenWidth.Location = new System.Drawing.Point(184, 267);
            this.nUDPenWidth.Maximum = new decimal(new int[] {99999, 0, 0, 0});
            this.nUDPenWidth.Minimum = new decimal(new int[] {1, 0, 0, 0});
            this.nUDPenWidth.Name = "nUDPenWidth";
            this.nUDPenWidth.Size = new System.Drawing.Size(56, 24);
            this.nUDPenWidth.TabIndex = 5;
            this.nUDPenWidth.Value = new decimal(new int[] {1, 0, 0, 0});
            // 
            // label77
            // 
            this.label77.Location = new System.Drawing.Point(56, 271);
            this.label77.Name = "label77";
            this.label77.Size = new System.Drawing.Size(132, 16);
            this.label77.TabIndex = 164;
            this.label77.Text = "枠線の太さ：";
            this.label77.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(56, 211);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(132, 16);
            this.label17.TabIndex = 178;
            this.label17.Text = "枠線色：";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelBorderColor
            // 
            this.labelBorderColor.BackColor = System.Drawing.Color.Blue;
            this.labelBorderColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelBorderColor.Location = new System.Drawing.Point(184, 207);
            this.labelBorderColor.Name = "labelBorderColor";
            this.labelBorderColor.Size = new System.Drawing.Size(24, 23);
            this.labelBorderColor.TabIndex = 4;
            this.labelBorderColor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelBorderColor.Click += new System.EventHandler(this.Button5Click);
            // 
            // label7
            // 
            this.label7.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label7.Location = new System.Drawing.Point(56, 31);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(132, 16);
            this.label7.TabIndex = 179;
            this.label7.Text = "フォント：";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nUDFontSize
            // 
            this.nUDFontSize.Location = new System.Drawing.Point(184, 55);
            this.nUDFontSize.Maximum = new decimal(new int[] {99999, 0, 0, 0});
            this.nUDFontSize.Minimum = new decimal(new int[] {1, 0, 0, 0});
            this.nUDFontSize.Name = "nUDFontSize";
            this.nUDFontSize.Size = new System.Drawing.Size(52, 24);
            this.nUDFontSize.TabIndex = 1;
            this.nUDFontSize.Value = new decimal(new int[] {10, 0, 0, 0});
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(56, 61);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(132, 16);
            this.label6.TabIndex = 181;
            this.label6.Text = "フォントサイズ：";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox13
            // 
            this.checkBox13.AutoSize = true;
            this.checkBox13.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBox13.Location = new System.Drawing.Point(376, 179);
            this.checkBox13.Name = "checkBox13";
            this.checkBox13.Size = new System.Drawing.Size(49, 21);
            this.checkBox13.TabIndex = 10;
            this.checkBox13.Text = "太字";
            // 
            // checkBox14
            // 
            this.checkBox14.AutoSize = true;
            this.checkBox14.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBox14.Location = new System.Drawing.Point(376, 89);
            this.checkBox14.Name = "checkBox14";
            this.checkBox14.Size = new System.Drawing.Size(82, 21);
            this.checkBox14.TabIndex = 8;
            this.checkBox14.Text = "打ち消し";
            // 
            // checkBox15
            // 
            this.checkBox15.AutoSize = true;
            this.checkBox15.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBox15.Location = new System.Drawing.Point(376, 119);
            this.checkBox15.Name = "checkBox15";
            this.checkBox15.Size = new System.Drawing.Size(49, 21);
            this.checkBox15.TabIndex = 9;
            this.checkBox15.Text = "下線";
            // 
            // comboBoxFontName
            // 
            this.comboBoxFontName.FormattingEnabled = true;
            this.comboBoxFontName.Location = new System.Drawing.Point(184, 23);
            this.comboBoxFontName.Name = "comboBoxFontName";
            this.comboBoxFontName.Size = new System.Drawing.Size(160, 25);
            this.comboBoxFontName.TabIndex = 0;
            // 
            // checkBox16
            // 
            this.checkBox16.AutoSize = true;
            this.checkBox16.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBox16.Location = new System.Drawing.Point(375, 60);
            this.checkBox16.Name = "checkBox16";
            this.checkBox16.Size = new System.Drawing.Size(49, 21);
            this.checkBox16.TabIndex = 7;
            this.checkBox16.Text = "ｲﾀﾘｯｸ";
            // 
            // checkBox17
            // 
            this.checkBox17.AutoSize = true;
            this.checkBox17.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBox17.Location = new System.Drawing.Point(375, 30);
            this.checkBox17.Name = "checkBox17";
            this.checkBox17.Size = new System.Drawing.Size(49, 21);
            this.checkBox17.TabIndex = 6;
            this.checkBox17.Text = "太字";
            // 
            // comboBoxBorderShape
            // 
            this.comboBoxBorderShape.FormattingEnabled = true;
            this.comboBoxBorderShape.Location = new System.Drawing.Point(184, 327);
            this.comboBoxBorderShape.Name = "comboBoxBorderShape";
            this.comboBoxBorderShape.Size = new System.Drawing.Size(136, 25);
            this.comboBoxBorderShape.TabIndex = 203;
            // 
            // label54
            // 
            this.label54.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label54.Location = new System.Drawing.Point(56, 331);
            this.label54.Name = "label54";
            this.label54.Size = new System.Drawing.Size(132, 18);
            this.label54.TabIndex = 204;
            this.label54.Text = "枠線の形：";
            this.label54.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBoxTextAlign
            // 
            this.comboBoxTextAlign.FormattingEnabled = true;
            this.comboBoxTextAlign.Location = new System.Drawing.Point(184, 297);
            this.comboBoxTextAlign.Name = "comboBoxTextAlign";
            this.comboBoxTextAlign.Size = new System.Drawing.Size(136, 25);
            this.comboBoxTextAlign.TabIndex = 201;
            // 
            // label53
            // 
            this.label53.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label53.Location = new System.Drawing.Point(56, 301);
            this.label53.Name = "label53";
            this.label53.Size = new System.Drawing.Size(132, 16);
            this.label53.TabIndex = 202;
            this.label53.Text = "文字寄せ：";
            this.label53.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBoxRightToLeft
            // 
            this.checkBoxRightToLeft.AutoSize = true;
            this.checkBoxRightToLeft.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxRightToLeft.Location = new System.Drawing.Point(376, 269);
            this.checkBoxRightToLeft.Name = "checkBoxRightToLeft";
            this.checkBoxRightToLeft.Size = new System.Drawing.Size(104, 21);
            this.checkBoxRightToLeft.TabIndex = 200;
            this.checkBoxRightToLeft.Text = "右表示指定";
            // 
            // checkBoxVerticalText
            // 
            this.checkBoxVerticalText.AutoSize = true;
            this.checkBoxVerticalText.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxVerticalText.Location = new System.Drawing.Point(376, 239);
            this.checkBoxVerticalText.Name = "checkBoxVerticalText";
            this.checkBoxVerticalText.Size = new System.Drawing.Size(60, 21);
            this.checkBoxVerticalText.TabIndex = 199;
            this.checkBoxVerticalText.Text = "縦書き";
            // 
            // nUDBorderColorOpacity
            // 
            this.nUDBorderColorOpacity.Location = new System.Drawing.Point(184, 237);
            this.nUDBorderColorOpacity.Name = "nUDBorderColorOpacity";
            this.nUDBorderColorOpacity.Size = new System.Drawing.Size(50, 24);
            this.nUDBorderColorOpacity.TabIndex = 198;
            this.nUDBorderColorOpacity.Value = new decimal(new int[] {100, 0, 0, 0});
            // 
            // label58
            // 
            this.label58.Location = new System.Drawing.Point(56, 241);
            this.label58.Name = "label58";
            this.label58.Size = new System.Drawing.Size(132, 16);
            this.label58.TabIndex = 197;
            this.label58.Text = "透明度：";
            this.label58.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelAngle
            // 
            this.labelAngle.AutoSize = true;
            this.labelAngle.Location = new System.Drawing.Point(528, 301);
            this.labelAngle.Name = "labelAngle";
            this.labelAngle.Size = new System.Drawing.Size(19, 17);
            this.labelAngle.TabIndex = 226;
            this.labelAngle.Text = "°";
            this.labelAngle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Location = new System.Drawing.Point(372, 301);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 16);
            this.label1.TabIndex = 224;
            this.label1.Text = "回転角度：";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(244, 271);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(21, 17);
            this.label20.TabIndex = 227;
            this.label20.Text = "px";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label52
            // 
            this.label52.AutoSize = true;
            this.label52.Location = new System.Drawing.Point(238, 241);
            this.label52.Name = "label52";
            this.label52.Size = new System.Drawing.Size(19, 17);
            this.label52.TabIndex = 230;
            this.label52.Text = "％";
            this.label52.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label55
            // 
            this.label55.AutoSize = true;
            this.label55.Location = new System.Drawing.Point(240, 59);
            this.label55.Name = "label55";
            this.label55.Size = new System.Drawing.Size(21, 17);
            this.label55.TabIndex = 231;
            this.label55.Text = "px";
            this.label55.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxAngle
            // 
            this.textBoxAngle.Location = new System.Drawing.Point(468, 296);
            this.textBoxAngle.MaxLength = 6;
            this.textBoxAngle.Name = "textBoxAngle";
            this.textBoxAngle.Size = new System.Drawing.Size(56, 24);
            this.textBoxAngle.TabIndex = 232;
            this.textBoxAngle.Text = "度";
            this.textBoxAngle.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxAngle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDownKeyPress);
            // 
            // label59
            // 
            this.label59.AutoSize = true;
            this.label59.Location = new System.Drawing.Point(238, 179);
            this.label59.Name = "label59";
            this.label59.Size = new System.Drawing.Size(19, 17);
            this.label59.TabIndex = 242;
            this.label59.Text = "％";
            this.label59.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(240, 119);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(19, 17);
            this.label31.TabIndex = 241;
            this.label31.Text = "％";
            this.label31.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelBackColor
            // 
            this.labelBackColor.BackColor = System.Drawing.Color.Blue;
            this.labelBackColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelBackColor.Location = new System.Drawing.Point(184, 147);
            this.labelBackColor.Name = "labelBackColor";
            this.labelBackColor.Size = new System.Drawing.Size(24, 23);
            this.labelBackColor.TabIndex = 234;
            this.labelBackColor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelBackColor.Click += new System.EventHandler(this.Button4Click);
            // 
            // nUDBackColorOpacity
            // 
            this.nUDBackColorOpacity.Location = new System.Drawing.Point(184, 175);
            this.nUDBackColorOpacity.Name = "nUDBackColorOpacity";
            this.nUDBackColorOpacity.Size = new System.Drawing.Size(50, 24);
            this.nUDBackColorOpacity.TabIndex = 240;
            this.nUDBackColorOpacity.Value = new decimal(new int[] {100, 0, 0, 0});
            // 
            // label32
            // 
            this.label32.Location = new System.Drawing.Point(56, 181);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(132, 16);
            this.label32.TabIndex = 239;
            this.label32.Text = "透明度：";
            this.label32.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nUDForeColorOpacity
            // 
            this.nUDForeColorOpacity.Location = new System.Drawing.Point(184, 115);
            this.nUDForeColorOpacity.Name = "nUDForeColorOpacity";
            this.nUDForeColorOpacity.Size = new System.Drawing.Size(50, 24);
            this.nUDForeColorOpacity.TabIndex = 238;
            this.nUDForeColorOpacity.Value = new decimal(new int[] {100, 0, 0, 0});
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(56, 121);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(132, 16);
            this.label21.TabIndex = 237;
            this.label21.Text = "透明度：";
            this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelForeColor
            // 
            this.labelForeColor.BackColor = System.Drawing.Color.Red;
            this.labelForeColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelForeColor.Location = new System.Drawing.Point(184, 87);
            this.labelForeColor.Name = "labelForeColor";
            this.labelForeColor.Size = new System.Drawing.Size(24, 23);
            this.labelForeColor.TabIndex = 233;
            this.labelForeColor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelForeColor.Click += new System.EventHandler(this.Button3Click);
            // 
            // label5
            // 
            this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label5.Location = new System.Drawing.Point(56, 91);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(132, 16);
            this.label5.TabIndex = 235;
            this.label5.Text = Properties.ResourcesStr.ForeColor;
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(56, 151);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(132, 16);
            this.label10.TabIndex = 236;
            this.label10.Text = Properties.ResourcesStr.BackColor;
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(530, 330);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(21, 17);
            this.label12.TabIndex = 245;
            this.label12.Text = "px";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nUDRoundRectangleRadius
            // 
            this.nUDRoundRectangleRadius.Location = new System.Drawing.Point(468, 325);
            this.nUDRoundRectangleRadius.Maximum = new decimal(new int[] {99999, 0, 0, 0});
            this.nUDRoundRectangleRadius.Name = "nUDRoundRectangleRadius";
            this.nUDRoundRectangleRadius.Size = new System.Drawing.Size(56, 24);
            this.nUDRoundRectangleRadius.TabIndex = 244;
            this.nUDRoundRectangleRadius.Value = new decimal(new int[] {10, 0, 0, 0});
            // 
            // label37
            // 
            this.label37.Location = new System.Drawing.Point(372, 322);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(100, 32);
            this.label37.TabIndex = 243;
            this.label37.Text = "回転方向：";
            this.label37.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label78
            // 
            this.label78.AutoSize = true;
            this.label78.Location = new System.Drawing.Point(53, 505);
            this.label78.Name = "label78";
            this.label78.Size = new System.Drawing.Size(41, 17);
            this.label78.TabIndex = 247;
            this.label78.Text = "ノート：";
            this.label78.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // richTextBox4
            // 
            this.richTextBox4.Location = new System.Drawing.Point(53, 527);
            this.richTextBox4.Name = "richTextBox4";
            this.richTextBox4.Size = new System.Drawing.Size(480, 100);
            this.richTextBox4.TabIndex = 246;
            this.richTextBox4.Text = "";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(632, 214);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(118, 17);
            this.label13.TabIndex = 330;
            this.label13.Text = Properties.ResourcesStr.BackgroundImage;
            // 
            // richTextBox3
            // 
            this.richTextBox3.Location = new System.Drawing.Point(629, 234);
            this.richTextBox3.Multiline = false;
            this.richTextBox3.Name = "richTextBox3";
            this.richTextBox3.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.richTextBox3.Size = new System.Drawing.Size(285, 22);
            this.richTextBox3.TabIndex = 329;
            this.richTextBox3.Text = "";
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(920, 232);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(24, 24);
            this.button3.TabIndex = 328;
            this.button3.Text = "…";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.Button8Click);
            // 
            // comboBoxLinearGradientMode
            // 
            this.comboBoxLinearGradientMode.FormattingEnabled = true;
            this.comboBoxLinearGradientMode.Location = new System.Drawing.Point(760, 181);
            this.comboBoxLinearGradientMode.Name = "comboBoxLinearGradientMode";
            this.comboBoxLinearGradientMode.Size = new System.Drawing.Size(136, 25);
            this.comboBoxLinearGradientMode.TabIndex = 326;
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label3.Location = new System.Drawing.Point(632, 185);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(132, 16);
            this.label3.TabIndex = 327;
            this.label3.Text = "描画方法：";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBoxHatchStyle
            // 
            this.comboBoxHatchStyle.FormattingEnabled = true;
            this.comboBoxHatchStyle.Location = new System.Drawing.Point(760, 90);
            this.comboBoxHatchStyle.Name = "comboBoxHatchStyle";
            this.comboBoxHatchStyle.Size = new System.Drawing.Size(136, 25);
            this.comboBoxHatchStyle.TabIndex = 312;
            // 
            // label44
            // 
            this.label44.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label44.Location = new System.Drawing.Point(632, 96);
            this.label44.Name = "label44";
            this.label44.Size = new System.Drawing.Size(132, 16);
            this.label44.TabIndex = 313;
            this.label44.Text = "ハッチ種類：";
            this.label44.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelCustomBrushColor2
            // 
            this.labelCustomBrushColor2.BackColor = System.Drawing.Color.Red;
            this.labelCustomBrushColor2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelCustomBrushColor2.Location = new System.Drawing.Point(760, 153);
            this.labelCustomBrushColor2.Name = "labelCustomBrushColor2";
            this.labelCustomBrushColor2.Size = new System.Drawing.Size(24, 23);
            this.labelCustomBrushColor2.TabIndex = 310;
            this.labelCustomBrushColor2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelCustomBrushColor2.Click += new System.EventHandler(this.Button7Click);
            // 
            // label56
            // 
            this.label56.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label56.Location = new System.Drawing.Point(632, 155);
            this.label56.Name = "label56";
            this.label56.Size = new System.Drawing.Size(132, 16);
            this.label56.TabIndex = 311;
            this.label56.Text = "追加　背景色：";
            this.label56.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelCustomBrushColor1
            // 
            this.labelCustomBrushColor1.BackColor = System.Drawing.Color.Red;
            this.labelCustomBrushColor1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelCustomBrushColor1.Location = new System.Drawing.Point(760, 124);
            this.labelCustomBrushColor1.Name = "labelCustomBrushColor1";
            this.labelCustomBrushColor1.Size = new System.Drawing.Size(24, 23);
            this.labelCustomBrushColor1.TabIndex = 308;
            this.labelCustomBrushColor1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelCustomBrushColor1.Click += new System.EventHandler(this.Button6Click);
            // 
            // label48
            // 
            this.label48.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label48.Location = new System.Drawing.Point(632, 125);
            this.label48.Name = "label48";
            this.label48.Size = new System.Drawing.Size(132, 16);
            this.label48.TabIndex = 309;
            this.label48.Text = "追加　描画色：";
            this.label48.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBoxBrushKind
            // 
            this.comboBoxBrushKind.FormattingEnabled = true;
            this.comboBoxBrushKind.Location = new System.Drawing.Point(760, 59);
            this.comboBoxBrushKind.Name = "comboBoxBrushKind";
            this.comboBoxBrushKind.Size = new System.Drawing.Size(136, 25);
            this.comboBoxBrushKind.TabIndex = 306;
            // 
            // label43
            // 
            this.label43.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label43.Location = new System.Drawing.Point(632, 65);
            this.label43.Name = "label43";
            this.label43.Size = new System.Drawing.Size(132, 16);
            this.label43.TabIndex = 307;
            this.label43.Text = "勾配スタイル：";
            this.label43.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label49
            // 
            this.label49.AutoSize = true;
            this.label49.Location = new System.Drawing.Point(913, 154);
            this.label49.Name = "label49";
            this.label49.Size = new System.Drawing.Size(19, 17);
            this.label49.TabIndex = 336;
            this.label49.Text = "％";
            this.label49.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nUDCustomBrushColorOpacity2
            // 
            this.nUDCustomBrushColorOpacity2.Location = new System.Drawing.Point(859, 150);
            this.nUDCustomBrushColorOpacity2.Name = "nUDCustomBrushColorOpacity2";
            this.nUDCustomBrushColorOpacity2.Size = new System.Drawing.Size(50, 24);
            this.nUDCustomBrushColorOpacity2.TabIndex = 335;
            this.nUDCustomBrushColorOpacity2.Value = new decimal(new int[] {100, 0, 0, 0});
            // 
            // label36
            // 
            this.label36.Location = new System.Drawing.Point(793, 154);
            this.label36.Name = "label36";
            this.label36.Size = new System.Drawing.Size(66, 17);
            this.label36.TabIndex = 334;
            this.label36.Text = "透明度：";
            this.label36.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label50
            // 
            this.label50.AutoSize = true;
            this.label50.Location = new System.Drawing.Point(913, 125);
            this.label50.Name = "label50";
            this.label50.Size = new System.Drawing.Size(19, 17);
            this.label50.TabIndex = 333;
            this.label50.Text = "％";
            this.label50.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nUDCustomBrushColorOpacity1
            // 
            this.nUDCustomBrushColorOpacity1.Location = new System.Drawing.Point(859, 121);
            this.nUDCustomBrushColorOpacity1.Name = "nUDCustomBrushColorOpacity1";
            this.nUDCustomBrushColorOpacity1.Size = new System.Drawing.Size(50, 24);
            this.nUDCustomBrushColorOpacity1.TabIndex = 332;
            this.nUDCustomBrushColorOpacity1.Value = new decimal(new int[] {100, 0, 0, 0});
            // 
            // label35
            // 
            this.label35.Location = new System.Drawing.Point(793, 125);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(66, 17);
            this.label35.TabIndex = 331;
            this.label35.Text = "透明度：";
            this.label35.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelTextBorderColor
            // 
            this.labelTextBorderColor.BackColor = System.Drawing.Color.Red;
            this.labelTextBorderColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelTextBorderColor.Location = new System.Drawing.Point(760, 326);
            this.labelTextBorderColor.Name = "labelTextBorderColor";
            this.labelTextBorderColor.Size = new System.Drawing.Size(24, 23);
            this.labelTextBorderColor.TabIndex = 340;
            this.labelTextBorderColor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelTextBorderColor.Click += new System.EventHandler(this.Button9Click);
            // 
            // label74
            // 
            this.label74.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label74.Location = new System.Drawing.Point(632, 329);
            this.label74.Name = "label74";
            this.label74.Size = new System.Drawing.Size(132, 16);
            this.label74.TabIndex = 341;
            this.label74.Text = "文字境界線　色：";
            this.label74.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(816, 297);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(21, 17);
            this.label25.TabIndex = 339;
            this.label25.Text = "px";
            this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nUDTextBorderWidth
            // 
            this.nUDTextBorderWidth.Location = new System.Drawing.Point(760, 293);
            this.nUDTextBorderWidth.Maximum = new decimal(new int[] {99999, 0, 0, 0});
            this.nUDTextBorderWidth.Name = "nUDTextBorderWidth";
            this.nUDTextBorderWidth.Size = new System.Drawing.Size(52, 24);
            this.nUDTextBorderWidth.TabIndex = 337;
            this.nUDTextBorderWidth.Value = new decimal(new int[] {10, 0, 0, 0});
            // 
            // label75
            // 
            this.label75.Location = new System.Drawing.Point(632, 299);
            this.label75.Name = "label75";
            this.label75.Size = new System.Drawing.Size(132, 16);
            this.label75.TabIndex = 338;
            this.label75.Text = "太さ：";
            this.label75.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(913, 328);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(19, 17);
            this.label22.TabIndex = 344;
            this.label22.Text = "％";
            this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nUDTextBorderColorOpacity
            // 
            this.nUDTextBorderColorOpacity.Location = new System.Drawing.Point(859, 324);
            this.nUDTextBorderColorOpacity.Name = "nUDTextBorderColorOpacity";
            this.nUDTextBorderColorOpacity.Size = new System.Drawing.Size(50, 24);
            this.nUDTextBorderColorOpacity.TabIndex = 343;
            this.nUDTextBorderColorOpacity.Value = new decimal(new int[] {100, 0, 0, 0});
            // 
            // label76
            // 
            this.label76.Location = new System.Drawing.Point(793, 328);
            this.label76.Name = "label76";
            this.label76.Size = new System.Drawing.Size(66, 17);
            this.label76.TabIndex = 342;
            this.label76.Text = "透明度：";
            this.label76.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(914, 419);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(19, 17);
            this.label11.TabIndex = 352;
            this.label11.Text = "％";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nUDTextShadowColorOpacity
            // 
            this.nUDTextShadowColorOpacity.Location = new System.Drawing.Point(860, 415);
            this.nUDTextShadowColorOpacity.Name = "nUDTextShadowColorOpacity";
            this.nUDTextShadowColorOpacity.Size = new System.Drawing.Size(50, 24);
            this.nUDTextShadowColorOpacity.TabIndex = 351;
            this.nUDTextShadowColorOpacity.Value = new decimal(new int[] {100, 0, 0, 0});
            // 
            // label29
            // 
            this.label29.Location = new System.Drawing.Point(794, 419);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(66, 17);
            this.label29.TabIndex = 350;
            this.label29.Text = "透明度：";
            this.label29.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelTextShadowColor
            // 
            this.labelTextShadowColor.BackColor = System.Drawing.Color.Red;
            this.labelTextShadowColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelTextShadowColor.Location = new System.Drawing.Point(761, 418);
            this.labelTextShadowColor.Name = "labelTextShadowColor";
            this.labelTextShadowColor.Size = new System.Drawing.Size(24, 23);
            this.labelTextShadowColor.TabIndex = 348;
            this.labelTextShadowColor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelTextShadowColor.Click += new System.EventHandler(this.Button10Click);
            // 
            // label23
            // 
            this.label23.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label23.Location = new System.Drawing.Point(633, 421);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(118, 16);
            this.label23.TabIndex = 349;
            this.label23.Text = "文字影　色：";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label26
            // 
            this.label26.Location = new System.Drawing.Point(745, 360);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(96, 15);
            this.label26.TabIndex = 347;
            this.label26.Text = "左影　横位置：";
            this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label28
            // 
            this.label28.Location = new System.Drawing.Point(632, 360);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(83, 15);
            this.label28.TabIndex = 346;
            this.label28.Text = "文字影　：";
            this.label28.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nUDTextShadowOffsetX
            // 
            this.nUDTextShadowOffsetX.Location = new System.Drawing.Point(760, 356);
            this.nUDTextShadowOffsetX.Maximum = new decimal(new int[] {99999, 0, 0, 0});
            this.nUDTextShadowOffsetX.Name = "nUDTextShadowOffsetX";
            this.nUDTextShadowOffsetX.Size = new System.Drawing.Size(52, 24);
            this.nUDTextShadowOffsetX.TabIndex = 353;
            this.nUDTextShadowOffsetX.Value = new decimal(new int[] {10, 0, 0, 0});
            this.nUDTextShadowOffsetX.ValueChanged += new System.EventHandler(this.NUDTextShadowOffsetXValueChanged);
            // 
            // nUDTextShadowOffsetY
            // 
            this.nUDTextShadowOffsetY.Location = new System.Drawing.Point(859, 356);
            this.nUDTextShadowOffsetY.Maximum = new decimal(new int[] {99999, 0, 0, 0});
            this.nUDTextShadowOffsetY.Name = "nUDTextShadowOffsetY";
            this.nUDTextShadowOffsetY.Size = new System.Drawing.Size(52, 24);
            this.nUDTextShadowOffsetY.TabIndex = 355;
            this.nUDTextShadowOffsetY.Value = new decimal(new int[] {10, 0, 0, 0});
            this.nUDTextShadowOffsetY.ValueChanged += new System.EventHandler(this.NUDTextShadowOffsetYValueChanged);
            // 
            // label30
            // 
            this.label30.Location = new System.Drawing.Point(844, 360);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(96, 15);
            this.label30.TabIndex = 354;
            this.label30.Text = "右影　横位置：";
            this.label30.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(770, 480);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(136, 25);
            this.comboBox1.TabIndex = 358;
            // 
            // label51
            // 
            this.label51.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label51.Location = new System.Drawing.Point(633, 485);
            this.label51.Name = "label51";
            this.label51.Size = new System.Drawing.Size(152, 19);
            this.label51.TabIndex = 359;
            this.label51.Text = "背景イメージ：";
            this.label51.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelForeColor2
            // 
            this.labelForeColor2.BackColor = System.Drawing.Color.Red;
            this.labelForeColor2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelForeColor2.Location = new System.Drawing.Point(761, 449);
            this.labelForeColor2.Name = "labelForeColor2";
            this.labelForeColor2.Size = new System.Drawing.Size(24, 23);
            this.labelForeColor2.TabIndex = 356;
            this.labelForeColor2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelForeColor2.Click += new System.EventHandler(this.Button11Click);
            // 
            // label14
            // 
            this.label14.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label14.Location = new System.Drawing.Point(633, 453);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(152, 21);
            this.label14.TabIndex = 357;
            this.label14.Text = Properties.ResourcesStr.ForeColor2;
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nUDTextShadowBlur
            // 
            this.nUDTextShadowBlur.Location = new System.Drawing.Point(760, 387);
            this.nUDTextShadowBlur.Maximum = new decimal(new int[] {99999, 0, 0, 0});
            this.nUDTextShadowBlur.Name = "nUDTextShadowBlur";
            this.nUDTextShadowBlur.Size = new System.Drawing.Size(52, 24);
            this.nUDTextShadowBlur.TabIndex = 362;
            this.nUDTextShadowBlur.Value = new decimal(new int[] {10, 0, 0, 0});
            this.nUDTextShadowBlur.ValueChanged += new System.EventHandler(this.NUDTextShadowBlurValueChanged);
            // 
            // label34
            // 
            this.label34.Location = new System.Drawing.Point(814, 391);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(23, 15);
            this.label34.TabIndex = 361;
            this.label34.Text = "px";
            this.label34.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(632, 391);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(94, 15);
            this.label15.TabIndex = 360;
            this.label15.Text = Properties.ResourcesStr.TextShadowBlur;
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // IkTextPropertyDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(984, 649);
            this.Controls.Add(this.nUDTextShadowBlur);
            this.Controls.Add(this.label34);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label51);
            this.Controls.Add(this.labelForeColor2);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.nUDTextShadowOffsetY);
            this.Controls.Add(this.label30);
            this.Controls.Add(this.nUDTextShadowOffsetX);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.nUDTextShadowColorOpacity);
            this.Controls.Add(this.label29);
            this.Controls.Add(this.labelTextShadowColor);
            this.Controls.Add(this.label23);
            this.Controls.Add(this.label26);
            this.Controls.Add(this.label28);
            this.Controls.Add(this.label22);
            this.Controls.Add(this.nUDTextBorderColorOpacity);
            this.Controls.Add(this.label76);
            this.Controls.Add(this.labelTextBorderColor);
            this.Controls.Add(this.label74);
            this.Controls.Add(this.label25);
            this.Controls.Add(this.nUDTextBorderWidth);
            this.Controls.Add(this.label75);
            this.Controls.Add(this.label49);
            this.Controls.Add(this.nUDCustomBrushColorOpacity2);
            this.Controls.Add(this.label36);
            this.Controls.Add(this.label50);
            this.Controls.Add(this.nUDCustomBrushColorOpacity1);
            this.Controls.Add(this.label35);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.richTextBox3);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.comboBoxLinearGradientMode);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboBoxHatchStyle);
            this.Controls.Add(this.label44);
            this.Controls.Add(this.labelCustomBrushColor2);
            this.Controls.Add(this.label56);
            this.Controls.Add(this.labelCustomBrushColor1);
            this.Controls.Add(this.label48);
            this.Controls.Add(this.comboBoxBrushKind);
            this.Controls.Add(this.label43);
            this.Controls.Add(this.label78);
            this.Controls.Add(this.richTextBox4);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.nUDRoundRectangleRadius);
            this.Controls.Add(this.label37);
            this.Controls.Add(this.label59);
            this.Controls.Add(this.label31);
            this.Controls.Add(this.labelBackColor);
            this.Controls.Add(this.nUDBackColorOpacity);
            this.Controls.Add(this.label32);
            this.Controls.Add(this.nUDForeColorOpacity);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.labelForeColor);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.textBoxAngle);
            this.Controls.Add(this.label55);
            this.Controls.Add(this.label52);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.labelAngle);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelBorderColor);
            this.Controls.Add(this.comboBoxBorderShape);
            this.Controls.Add(this.label54);
            this.Controls.Add(this.comboBoxTextAlign);
            this.Controls.Add(this.label53);
            this.Controls.Add(this.checkBoxRightToLeft);
            this.Controls.Add(this.checkBoxVerticalText);
            this.Controls.Add(this.nUDBorderColorOpacity);
            this.Controls.Add(this.label58);
            this.Controls.Add(this.checkBox16);
            this.Controls.Add(this.checkBox17);
            this.Controls.Add(this.comboBoxFontName);
            this.Controls.Add(this.checkBox15);
            this.Controls.Add(this.checkBox14);
            this.Controls.Add(this.checkBox13);
            this.Controls.Add(this.nUDFontSize);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.richTextBox2);
            this.Controls.Add(this.checkBox3);
            this.Controls.Add(this.nUDPenWidth);
            this.Controls.Add(this.label77);
            this.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PropertyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "テキスト・スタンププロパティ";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DialogFormClosed);
            this.Load += new System.EventHandler(this.LoadEvent);
            ((System.ComponentModel.ISupportInitialize)(this.nUDPenWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDBorderColorOpacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDBackColorOpacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDForeColorOpacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDRoundRectangleRadius)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDCustomBrushColorOpacity2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDCustomBrushColorOpacity1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDTextBorderWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDTextBorderColorOpacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDTextShadowColorOpacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDTextShadowOffsetX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDTextShadowOffsetY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUDTextShadowBlur)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
