/*
 * A Windows Forms dialog for editing the drawing properties of one shape object (rectangle,
 * ellipse or rounded rectangle) taken from `iik.mz.tx`. Load picks the object into `useri`, sets
 * every caption from the language resources, shows, hides, enables or greys each row of controls
 * by the `Dialog…Visible` and `Dialog…Enabled` flags on `iik.mz`, and copies the object's values
 * into the controls. The OK handler writes the control values back into that same `useri` and
 * assigns it to `iik.mz.selectedObject`, so Load must have run before OK is clicked. The click
 * handlers on the colour swatches and the image-file button change only the controls, and their
 * results reach the object only through OK. The field `imgfile` carries the full image path from
 * Load to OK, because the text box shows only a shortened name.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;

using Gartavan.ImageKit;

namespace Gartavan.ImageKit.Win
{
    public partial class IkShapePropertyDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// The `ImageKit` passed to the constructor. Every setting, flag and the edited object are
        /// reached through its `mz` member.
        /// </summary>
        private Gartavan.ImageKit.Win.ImageKit iik;
        /// <summary>
        /// The object being edited. It is null until Load assigns it, and `_Button_OK_Click` writes
        /// all its results into it.
        /// </summary>
        private Gartavan.ImageKit.Win.EDIT_OBJECT useri;
        /// <summary>
        /// Full image path kept by Load when the stored name ends in the expected four-character
        /// suffix, otherwise an empty string. OK puts it back when the box still shows the
        /// shortened name.
        /// </summary>
        private string imgfile;
        /// <summary>
        /// Disposed in `Dispose(bool)` only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private CheckBox _CheckBox_Fill;
        private Button _Button_Cancel;
        private Button _Button_OK;
        private NumericUpDown _NumericUpDown_RoundRectangleRadius;
        private Label _Label_RoundRectangleRadius;
        private Label _Label_Pixel_2;
        private Label _Label_BackColorOpacity_Unit;
        private Label _Label_ForeColorOpacity_Unit;
        private Label _Label_PenWidth_Unit;
        /// <summary>
        /// Colour swatch for the back colour. Its `BackColor` is the value being edited, and
        /// clicking it opens a colour dialog.
        /// </summary>
        private Label _Label_BackColor_2;
        private NumericUpDown _NumericUpDown_BackColorOpacity;
        private Label _Label_BackColorOpacity;
        private NumericUpDown _NumericUpDown_ForeColorOpacity;
        private Label _Label_ForeColorOpacity;
        private NumericUpDown _NumericUpDown_PenWidth;
        private Label _Label_PenWidth;
        /// <summary>
        /// Colour swatch for the fore colour. It works the same way as the back-colour swatch: its
        /// `BackColor` holds the edited value.
        /// </summary>
        private Label _Label_ForeColor_2;
        private Label _Label_ForeColor;
        private Label _Label_BackColor;
        private TextBox _TextBox_Angle;
        private Label _Label_Angle_Unit;
        private Label _Label_Angle;
        private Label _Label_Notes;
        private RichTextBox _RichTextBox_Notes;
        private Label _Label_ImageFileName;
        private RichTextBox _RichTextBox_ImageFile;
        private Button _Button_ImageFile;
        private ComboBox _ComboBox_LinearGradientMode;
        private Label _Label_LinearGradientMode;
        private ComboBox _ComboBox_HatchStyle;
        private Label _Label_HatchStyle;
        /// <summary>
        /// The clickable swatch holding the second custom brush colour. The underscored
        /// `_Label_CustomBrushColor2` below is only its caption.
        /// </summary>
        private Label Label_CustomBrushColor2;
        private Label _Label_CustomBrushColor2;
        /// <summary>
        /// The clickable swatch holding the first custom brush colour. The underscored
        /// `_Label_CustomBrushColor1` is its caption.
        /// </summary>
        private Label Label_CustomBrushColor1;
        private Label _Label_CustomBrushColor1;
        private ComboBox _ComboBox_BrushKind;
        private Label _Label_BrushKind;
        /// <summary>
        /// Unit label next to the first custom brush opacity box. The designer sets its text to a
        /// percent sign, not a pixel unit.
        /// </summary>
        private Label _Label_Pixel;
        private NumericUpDown _NumericUpDown_CustomBrushAlpha1;
        private Label _Label_CustomBrushAlpha1;
        private Label _Label_Pixel_3;
        private NumericUpDown _NumericUpDown_CustomBrushAlpha2;
        private Label _Label_CustomBrushAlpha2;

        /// <summary>
        /// `InitializeComponent` must run first, since it creates every control field used
        /// afterwards. `useri` stays null here and is only filled in by Load.
        /// </summary>
        public IkShapePropertyDialog(Gartavan.ImageKit.Win.ImageKit ik)
        {
            InitializeComponent();
            this.iik = ik;
            imgfile = "";
        }

        ~IkShapePropertyDialog()
        { }

        /// <summary>
        /// Runs once when the form is first shown. The order matters: `useri` must be set before
        /// any control reads from it, `SetBrushKind` and `SetHatchStyle` need `useri`, and the
        /// sizes set here are later widened by the custom-brush check.
        /// </summary>
        private void IkShapePropertyDialog_Load(object sender, System.EventArgs e)
        {
            // The object is read at index `xp - 1` of `iik.mz.tx`. The same `xp` number is shown
            // in the window title below.
            useri = iik.mz.tx[iik.mz.xp - 1];

            string str = "";
            // Both branches set the same controls and differ only in which resource strings they
            // use, chosen by `iik.la`. A `Kind` other than the three listed leaves `str` empty, so
            // the title gets no shape suffix.
            if (!iik.la)
            {
                switch (useri.Kind)
                {
                    case KindOfEdit.Rectangle:
                        str = Language.GetString(Message.IDS_Edit_String202);
                        break;
                    case KindOfEdit.Ellipse:
                        str = Language.GetString(Message.IDS_Edit_String203);
                        break;
                    case KindOfEdit.RoundRectangle:
                        str = Language.GetString(Message.IDS_Edit_String204);
                        break;
                }

                // Title is the prefix string, then `xp` as text, then the shape string. For
                // example, with `xp` = 3 and an ellipse, the title is the prefix followed by "3"
                // and the ellipse text.
                this.Text = Language.GetString(Message.IDS_Edit_String201) + iik.mz.xp.ToString() +str;
                _Label_PenWidth.Text = Language.GetString(Message.IDS_Edit_String217);
                _Label_ForeColor.Text = Language.GetString(Message.IDS_Edit_String218);
                _Label_BackColor.Text = Language.GetString(Message.IDS_Edit_String219);
                _Label_ForeColorOpacity.Text = Language.GetString(Message.IDS_Edit_String220);
                _Label_BackColorOpacity.Text = Language.GetString(Message.IDS_Edit_String221);
                _CheckBox_Fill.Text = Language.GetString(Message.IDS_Edit_String222);
                _Label_RoundRectangleRadius.Text = Language.GetString(Message.IDS_Edit_String223);
                _Label_Angle.Text = Language.GetString(Message.IDS_Edit_String225);
                _Label_Notes.Text = Language.GetString(Message.IDS_Edit_String226);
                _Button_Cancel.Text = Language.GetString(Message.IDS_VectorEditDlg_Button_Cancel);
                _Label_BrushKind.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_BrushKind);
                _Label_HatchStyle.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_HatchStyle);
                _Label_CustomBrushColor1.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_Hatch_Color);
                _Label_CustomBrushAlpha1.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_Custom_Alpha);
                _Label_CustomBrushColor2.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_Custom_Color2);
                _Label_CustomBrushAlpha2.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_Custom_Alpha);
                _Label_LinearGradientMode.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_LinearGradientMode);
                _Label_ImageFileName.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_ImageFileName);
            }
            else
            {
                switch (useri.Kind)
                {
                    case KindOfEdit.Rectangle:
                        str = Language.GetString(Message.IDS_Edit_String227);
                        break;
                    case KindOfEdit.Ellipse:
                        str = Language.GetString(Message.IDS_Edit_String228);
                        break;
                    case KindOfEdit.RoundRectangle:
                        str = Language.GetString(Message.IDS_Edit_String229);
                        break;
                }

                this.Text = Language.GetString(Message.IDS_Edit_String230) + iik.mz.xp.ToString() + str;
                _Label_PenWidth.Text = Language.GetString(Message.IDS_EDIT_STRING331);
                _Label_ForeColor.Text = Language.GetString(Message.IDS_EDIT_STRING332);
                _Label_BackColor.Text = Language.GetString(Message.IDS_EDIT_STRING333);
                _Label_ForeColorOpacity.Text = Language.GetString(Message.IDS_EDIT_STRING334);
                _Label_BackColorOpacity.Text = Language.GetString(Message.IDS_EDIT_STRING335);
                _CheckBox_Fill.Text = Language.GetString(Message.IDS_EDIT_STRING336);
                _Label_RoundRectangleRadius.Text = Language.GetString(Message.IDS_EDIT_STRING337);
                _Label_Angle.Text = Language.GetString(Message.IDS_EDIT_STRING339);
                _Label_Notes.Text = Language.GetString(Message.IDS_EDIT_STRING340);
                _Button_Cancel.Text = Language.GetString(Message.IDS_VectorEditDlg_Button_Cancel);
                _Label_BrushKind.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_BrushKind);
                _Label_HatchStyle.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_HatchStyle);
                _Label_CustomBrushColor1.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_Hatch_Color);
                _Label_CustomBrushAlpha1.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_Custom_Alpha);
                _Label_CustomBrushColor2.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_Custom_Color2);
                _Label_CustomBrushAlpha2.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_Custom_Alpha);
                _Label_LinearGradientMode.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_LinearGradientMode);
                _Label_ImageFileName.Text = Language.GetString(Message.IDS_VectorEditDlg_Label_ImageFileName);
            }

            // The notes box spans y 301 to 401. With notes shown, the form is 510 high and the
            // buttons sit at y 418 below the box. Without notes, the form shrinks to 420 and the
            // buttons move up to y 312, into the space the box would use. Only the height is final
            // here, because the width may be changed later for the brush column.
            if (iik.mz.DialogNotesVisible == true)
            {
                this.Size = new Size(410, 510);
                _Button_OK.Location = new Point(110, 418);
                _Button_Cancel.Location = new Point(212, 418);
            }
            else
            {
                this.Size = new Size(410, 420);
                _Button_OK.Location = new Point(110, 312);
                _Button_Cancel.Location = new Point(212, 312);
            }

            // A chained assignment, so the label and the box always share the same visibility, and
            // then the same enabled state.
            _Label_Notes.Visible = _RichTextBox_Notes.Visible = iik.mz.DialogNotesVisible;
            _Label_Notes.Enabled = _RichTextBox_Notes.Enabled = iik.mz.DialogNotesEnabled;
            _RichTextBox_Notes.Text = useri.Notes;

            _Label_PenWidth.Visible = _Label_PenWidth_Unit.Visible = _NumericUpDown_PenWidth.Visible = iik.mz.DialogPenWidthVisible;
            _Label_PenWidth.Enabled = _Label_PenWidth_Unit.Enabled = _NumericUpDown_PenWidth.Enabled = iik.mz.DialogPenWidthEnabled;
            // Disabled rows get grey captions and enabled rows get black ones. This pattern
            // repeats for each row below.
            if (iik.mz.DialogPenWidthEnabled == true)
            {
                _Label_PenWidth.ForeColor = _Label_PenWidth_Unit.ForeColor = Color.Black;
            }
            else
            {
                _Label_PenWidth.ForeColor = _Label_PenWidth_Unit.ForeColor = Color.Gray;
            }
            // The maximum is set before the value so the value can be checked against it. Only the
            // upper end is clamped. For example, with a maximum of 50 and a stored pen width of
            // 80, the box shows 50, and OK would then save 50.
            _NumericUpDown_PenWidth.Maximum = iik.mz.dialogMaxPenWidth;
            if (useri.PenWidth < _NumericUpDown_PenWidth.Maximum)
            {
                _NumericUpDown_PenWidth.Value = useri.PenWidth;
            }
            else
            {
                _NumericUpDown_PenWidth.Value = _NumericUpDown_PenWidth.Maximum;
            }

            _Label_ForeColor.Visible = _Label_ForeColor_2.Visible = iik.mz.DialogForeColorVisible;
            _Label_ForeColor.Enabled = _Label_ForeColor_2.Enabled = iik.mz.DialogForeColorEnabled;
            // When the fore colour is disabled, the swatch shows Silver instead of the object's
            // colour. OK writes the swatch back only when the row is visible and enabled, so the
            // placeholder is never stored.
            if (iik.mz.DialogForeColorEnabled == true)
            {
                _Label_ForeColor.ForeColor = Color.Black;
                _Label_ForeColor_2.BackColor = useri.ForeColor;
            }
            else
            {
                _Label_ForeColor.ForeColor = Color.Gray;
                _Label_ForeColor_2.BackColor = Color.Silver;
            }

            _Label_ForeColorOpacity.Visible = _Label_ForeColorOpacity_Unit.Visible = _NumericUpDown_ForeColorOpacity.Visible = iik.mz.DialogForeColorOpacityVisible;
            _Label_ForeColorOpacity.Enabled = _Label_ForeColorOpacity_Unit.Enabled = _NumericUpDown_ForeColorOpacity.Enabled = iik.mz.DialogForeColorOpacityEnabled;
            if (iik.mz.DialogForeColorOpacityEnabled == true)
            {
                _Label_ForeColorOpacity.ForeColor = _Label_ForeColorOpacity_Unit.ForeColor = Color.Black;
            }
            else
            {
                _Label_ForeColorOpacity.ForeColor = _Label_ForeColorOpacity_Unit.ForeColor = Color.Gray;
            }
            // The opacity boxes keep the `NumericUpDown` default range of 0 to 100, so the stored
            // opacity has to fall in that range to be assigned.
            _NumericUpDown_ForeColorOpacity.Value = useri.ForeColorOpacity;

            _Label_BackColor.Visible = _Label_BackColor_2.Visible = iik.mz.DialogBackColorVisible;
            _Label_BackColor.Enabled = _Label_BackColor_2.Enabled = iik.mz.DialogBackColorEnabled;
            if (iik.mz.DialogBackColorEnabled == true)
            {
                _Label_BackColor.ForeColor = Color.Black;
                // Shows the object's back colour. The disabled branch below uses a Silver
                // placeholder in the same way as the fore colour.
                _Label_BackColor_2.BackColor = useri.BackColor;
            }
            else
            {
                _Label_BackColor.ForeColor = Color.Gray;
                _Label_BackColor_2.BackColor = Color.Silver;

            }

            _Label_BackColorOpacity.Visible = _Label_BackColorOpacity_Unit.Visible = _NumericUpDown_BackColorOpacity.Visible = iik.mz.DialogBackColorOpacityVisible;
            _Label_BackColorOpacity.Enabled = _Label_BackColorOpacity_Unit.Enabled = _NumericUpDown_BackColorOpacity.Enabled = iik.mz.DialogBackColorOpacityEnabled;
            if (iik.mz.DialogBackColorOpacityEnabled == true)
            {
                _Label_BackColorOpacity.ForeColor = _Label_BackColorOpacity_Unit.ForeColor = Color.Black;
            }
            else
            {
                _Label_BackColorOpacity.ForeColor = _Label_BackColorOpacity_Unit.ForeColor = Color.Gray;
            }
            _NumericUpDown_BackColorOpacity.Value = useri.BackColorOpacity;

            // The Fill check box has no greyed caption colour of its own. It only follows the
            // visible and enabled flags.
            _CheckBox_Fill.Visible = iik.mz.DialogFillVisible;
            _CheckBox_Fill.Enabled = iik.mz.DialogFillEnabled;
            _CheckBox_Fill.Checked = useri.Fill;

            _Label_Angle.Visible = _Label_Angle_Unit.Visible = _TextBox_Angle.Visible = iik.mz.DialogAngleVisible;
            _Label_Angle.Enabled = _Label_Angle_Unit.Enabled = _TextBox_Angle.Enabled = iik.mz.DialogAngleEnabled;
            if (iik.mz.DialogAngleEnabled == true)
            {
                _Label_Angle.ForeColor = _Label_Angle_Unit.ForeColor = Color.Black;
            }
            else
            {
                _Label_Angle.ForeColor = _Label_Angle_Unit.ForeColor = Color.Gray;
            }
            // The angle is formatted with a format string from the language resources. OK parses
            // it back with `double.TryParse`.
            _TextBox_Angle.Text = useri.Angle.ToString(Language.GetString(Message.IDS_Edit_String207));

            // The radius row is shown by its own flag but starts disabled and grey for every
            // shape. Only a RoundRectangle can enable it, and then only when
            // `DialogRoundRectangleRadiusEnabled` is true as well. The value is loaded for every
            // kind, so OK writes the same radius back for shapes that cannot edit it.
            _Label_RoundRectangleRadius.Visible = _Label_Pixel_2.Visible = _NumericUpDown_RoundRectangleRadius.Visible = iik.mz.DialogRoundRectangleRadiusVisible;
            _Label_RoundRectangleRadius.Enabled = _Label_Pixel_2.Enabled = _NumericUpDown_RoundRectangleRadius.Enabled = false;
            _Label_RoundRectangleRadius.ForeColor = _Label_Pixel_2.ForeColor = Color.Gray;
            _NumericUpDown_RoundRectangleRadius.Value = useri.RoundRectangleRadius;
            if(useri.Kind==KindOfEdit.RoundRectangle)
            {
                _Label_RoundRectangleRadius.Enabled = _Label_Pixel_2.Enabled = _NumericUpDown_RoundRectangleRadius.Enabled = iik.mz.DialogRoundRectangleRadiusEnabled;
                if (iik.mz.DialogRoundRectangleRadiusEnabled == true)
                {
                    _Label_RoundRectangleRadius.ForeColor = _Label_Pixel_2.ForeColor = Color.Black;
                }
            }

            // The brush controls lie at x 446 to 761. The dialog's width is 410 unless this check
            // widens it, so those controls fall outside the visible area unless both flags are
            // true and the width becomes 800.
            if (iik.mz.DialogCustomBrushVisible == true && iik.mz.CustomBrushEnabled == true)
            {
                this.Width = 800;
            }

            _Label_BrushKind.Visible = _ComboBox_BrushKind.Visible = iik.mz.DialogBrushKindVisible;
            _Label_BrushKind.Enabled = _ComboBox_BrushKind.Enabled = iik.mz.DialogBrushKindEnabled;

            _Label_HatchStyle.Visible = _ComboBox_HatchStyle.Visible = iik.mz.DialogHatchStyleVisible;
            _Label_HatchStyle.Enabled = _ComboBox_HatchStyle.Enabled = iik.mz.DialogHatchStyleEnabled;

            _Label_CustomBrushColor1.Visible = Label_CustomBrushColor1.Visible = _Label_CustomBrushAlpha1.Visible = _NumericUpDown_CustomBrushAlpha1.Visible = _Label_Pixel.Visible = iik.mz.DialogCustomBrushColor1Visible;
            _Label_CustomBrushColor1.Enabled = Label_CustomBrushColor1.Enabled = _Label_CustomBrushAlpha1.Enabled = _NumericUpDown_CustomBrushAlpha1.Enabled = _Label_Pixel.Enabled = iik.mz.DialogCustomBrushColor1Enabled;

            _Label_CustomBrushColor2.Visible = Label_CustomBrushColor2.Visible = _Label_CustomBrushAlpha2.Visible = _NumericUpDown_CustomBrushAlpha2.Visible = _Label_Pixel_3.Visible = iik.mz.DialogCustomBrushColor2Visible;
            _Label_CustomBrushColor2.Enabled = Label_CustomBrushColor2.Enabled = _Label_CustomBrushAlpha2.Enabled = _NumericUpDown_CustomBrushAlpha2.Enabled = _Label_Pixel_3.Enabled = iik.mz.DialogCustomBrushColor2Enabled;

            _Label_LinearGradientMode.Visible = _ComboBox_LinearGradientMode.Visible = iik.mz.DialogLinearGradientModeVisible;
            _Label_LinearGradientMode.Enabled = _ComboBox_LinearGradientMode.Enabled = iik.mz.DialogLinearGradientModeEnabled;

            _Label_ImageFileName.Visible = _RichTextBox_ImageFile.Visible = _Button_ImageFile.Visible = iik.mz.DialogCustomBrushImageFileNameVisible;
            _Label_ImageFileName.Enabled = _RichTextBox_ImageFile.Enabled = _Button_ImageFile.Enabled = iik.mz.DialogCustomBrushImageFileNameEnabled;

            // These fill the combo boxes and select the object's current values. They append
            // items, so they rely on Load running only once per dialog.
            SetBrushKind();
            SetHatchStyle();

            if (iik.mz.DialogCustomBrushColor1Enabled == true)
            {
                // The swatch is forced to alpha 255 so the colour shows solid. Transparency is
                // edited separately as a percentage in the box next to it.
                Label_CustomBrushColor1.BackColor = Color.FromArgb(255, useri.CustomBrushColor1.R, useri.CustomBrushColor1.G, useri.CustomBrushColor1.B);
            }
            else
            {
                Label_CustomBrushColor1.BackColor = Color.Silver;
            }
            // Alpha 0 to 255 becomes a percentage from 0 to 100. For example, A = 128 gives 128 /
            // 255 × 100 ≈ 50.2, which rounds to 50; A = 255 gives 100.
            _NumericUpDown_CustomBrushAlpha1.Value = Convert.ToInt32((double)useri.CustomBrushColor1.A / 255 * 100);

            if (iik.mz.DialogCustomBrushColor2Enabled == true)
            {
                Label_CustomBrushColor2.BackColor = Color.FromArgb(255, useri.CustomBrushColor2.R, useri.CustomBrushColor2.G, useri.CustomBrushColor2.B);
            }
            else
            {
                Label_CustomBrushColor2.BackColor = Color.Silver;
            }
            _NumericUpDown_CustomBrushAlpha2.Value = Convert.ToInt32((double)useri.CustomBrushColor2.A / 255 * 100);

            // Fills the gradient-direction combo with four items and selects the object's mode,
            // the same way as the two combos above.
            SetLinearGradientMode();

            // If the name is longer than four characters and its last four characters equal the
            // resource string `IDS_Edit_String242`, the full path is kept in `imgfile`. The box
            // then shows only the file name, without its directory and without those last four
            // characters. Any other name is shown exactly as stored.
            string	str1 = useri.ImageFileName;
            if (str1 != null)
            {
                int n = str1.Length;
                if (n > 4)
                {
                    // `Remove(0, n - 4)` keeps only the last four characters. For example, with n
                    // = 10, characters 0 to 5 are dropped and 6 to 9 are compared.
                    if (str1.Remove(0, n - 4) == Language.GetString(Message.IDS_Edit_String242))
                    {
                        imgfile = useri.ImageFileName;
                        str1 = System.IO.Path.GetFileName(str1.Remove(n - 4));
                    }
                }
            }

            _RichTextBox_ImageFile.Text = str1;
        }

        /// <summary>
        /// Opens a colour dialog that starts on the swatch's current colour, also offered as its
        /// single custom colour via `ColorTranslator.ToWin32`. Only OK updates the swatch, and the
        /// dialog is disposed either way.
        /// </summary>
        private void _Label_ForeColor_2_Click(object sender, System.EventArgs e)
        {
            ColorDialog colorDialog = new ColorDialog();
            int pari = System.Drawing.ColorTranslator.ToWin32(_Label_ForeColor_2.BackColor);
            colorDialog.CustomColors = new int[] { pari };
            colorDialog.Color = _Label_ForeColor_2.BackColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                _Label_ForeColor_2.BackColor = colorDialog.Color;
            }
            colorDialog.Dispose();
        }

        /// <summary>
        /// Works the same as the fore-colour swatch handler, but for the back-colour swatch.
        /// </summary>
        private void _Label_BackColor_2_Click(object sender, System.EventArgs e)
        {
            ColorDialog colorDialog = new ColorDialog();
            int pari = System.Drawing.ColorTranslator.ToWin32(_Label_BackColor_2.BackColor);
            colorDialog.CustomColors = new int[] { pari };
            colorDialog.Color = _Label_BackColor_2.BackColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                _Label_BackColor_2.BackColor = colorDialog.Color;
            }
            colorDialog.Dispose();
        }

        /// <summary>
        /// The button's `DialogResult` is OK, so the form closes after this handler returns. Values
        /// are copied from the controls into `useri`. Some fields are copied whatever the flags
        /// say, and others only when their row is both visible and enabled.
        /// </summary>
        private void _Button_OK_Click(object sender, System.EventArgs e)
        {
            // Written even when the row is hidden. Because Load clamps the value to the maximum, a
            // clamped width is saved here.
            useri.PenWidth = (int)_NumericUpDown_PenWidth.Value;
            // Only a visible, enabled swatch is trusted as data. When the row is disabled, the
            // swatch holds the Silver placeholder set by Load.
            if (iik.mz.DialogForeColorVisible == true && iik.mz.DialogForeColorEnabled == true)
            {
                useri.ForeColor = _Label_ForeColor_2.BackColor;
            }
            if (iik.mz.DialogBackColorVisible == true && iik.mz.DialogBackColorEnabled == true)
            {
                useri.BackColor = _Label_BackColor_2.BackColor;
            }
            // Both opacities are written unconditionally, so a hidden row saves back whatever Load
            // put in it.
            useri.ForeColorOpacity = (int)_NumericUpDown_ForeColorOpacity.Value;
            useri.BackColorOpacity = (int)_NumericUpDown_BackColorOpacity.Value;
            useri.Fill = _CheckBox_Fill.Checked;
            double angle;
            // Text that does not parse, such as "-" alone or "1.2.3" (both can get past the
            // KeyPress filter), leaves the stored angle unchanged.
            if (double.TryParse(_TextBox_Angle.Text, out angle))
            {
                useri.Angle = (float)angle;
            }
            useri.RoundRectangleRadius = (int)_NumericUpDown_RoundRectangleRadius.Value;

            useri.Notes = _RichTextBox_Notes.Text;

            // Each combo index is cast straight to its enum, so item order in the fill methods
            // must match the enum's numbering. A `SelectedIndex` of -1 (nothing selected) leaves
            // the stored value as it was.
            if (_ComboBox_BrushKind.SelectedIndex >= 0)
            {
                useri.BrushKind = (KindOfBrush)_ComboBox_BrushKind.SelectedIndex;
            }
            if (_ComboBox_HatchStyle.SelectedIndex >= 0)
            {
                useri.HatchStyle = (System.Drawing.Drawing2D.HatchStyle)_ComboBox_HatchStyle.SelectedIndex;
            }
            if (_ComboBox_LinearGradientMode.SelectedIndex >= 0)
            {
                useri.LinearGradientMode = (System.Drawing.Drawing2D.LinearGradientMode)_ComboBox_LinearGradientMode.SelectedIndex;
            }

            if (iik.mz.DialogCustomBrushColor1Visible == true && iik.mz.DialogCustomBrushColor1Enabled == true)
            {
                // The percentage becomes alpha 0 to 255 and is truncated, then combined with the
                // swatch's RGB. For example, 50 % gives 255 × 50 / 100 = 127.5, which becomes 127.
                // A round trip through Load (128 → 50 %) therefore saves 127, while 100 % gives
                // 255.
                useri.CustomBrushColor1 = Color.FromArgb((int)((double)255 * (int)_NumericUpDown_CustomBrushAlpha1.Value / 100), Label_CustomBrushColor1.BackColor);
            }
            if (iik.mz.DialogCustomBrushColor2Visible == true && iik.mz.DialogCustomBrushColor2Enabled == true)
            {
                useri.CustomBrushColor2 = Color.FromArgb((int)((double)255 * (int)_NumericUpDown_CustomBrushAlpha2.Value / 100), Label_CustomBrushColor2.BackColor);
            }

            // A bare file name with no directory means the box still shows the name from Load, so
            // the full path kept in imgfile is restored when there is one. A path typed in or chosen with
            // the browse button is stored as it is. An empty box stores an empty name.
            string strf = _RichTextBox_ImageFile.Text;
            if (strf != "" && strf == System.IO.Path.GetFileName(strf))
            {
                if (string.IsNullOrEmpty(imgfile))
                {
                    useri.ImageFileName = strf;
                }
                else
                {
                    useri.ImageFileName = imgfile;
                }
            }
            else
            {
                // A name that includes a directory, or an empty box, is saved exactly as the box
                // shows it.
                useri.ImageFileName = _RichTextBox_ImageFile.Text;
            }

            // The object just written is assigned to `selectedObject` on `iik.mz`.
            iik.mz.selectedObject = useri;
        }

        /// <summary>
        /// Nothing is written to `useri`. The button's `DialogResult` of Cancel closes the form,
        /// and the control edits are discarded.
        /// </summary>
        private void _Button_Cancel_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Only digits, backspace (char 8), '-' and '.' reach the box. Any other key is marked
        /// handled and dropped. Neither the count nor the position of '-' and '.' is checked, and
        /// the designer limits the text to six characters.
        /// </summary>
        private void _TextBox_Angle_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar < '0' || e.KeyChar > '9')
            {
                if (e.KeyChar != (char)8 && e.KeyChar != '-' && e.KeyChar != '.')
                {
                    e.Handled = true;
                }
            }
        }

        private void IkShapePropertyDialog_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
        }


        /// <summary>
        /// Adds four items in index order 0 to 3 and selects the object's `BrushKind` by its
        /// numeric value. That value must be within 0 to 3 to select an item, and the order must
        /// match `KindOfBrush` for OK's cast to work.
        /// </summary>
        private void SetBrushKind()
        {
            _ComboBox_BrushKind.Items.Add(Language.GetString(Message.IDS_VectorEditDlg_BrushKind_Forecolor));
            _ComboBox_BrushKind.Items.Add(Language.GetString(Message.IDS_VectorEditDlg_BrushKind_Hatch));
            _ComboBox_BrushKind.Items.Add(Language.GetString(Message.IDS_VectorEditDlg_BrushKind_LinearGradient));
            _ComboBox_BrushKind.Items.Add(Language.GetString(Message.IDS_VectorEditDlg_BrushKind_Image));
            _ComboBox_BrushKind.SelectedIndex = Convert.ToInt32(useri.BrushKind);
        }

        /// <summary>
        /// Adds 53 items, from Horizontal at index 0 to SolidDiamond at 52, in the numeric order of
        /// `HatchStyle`. That lets index and enum value be used interchangeably here and in OK's
        /// cast. Inserting, removing or reordering an item would shift every later style.
        /// </summary>
        private void SetHatchStyle()
        {
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Horizontal));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Vertical));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_ForwardDiagonal));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_BackwardDiagonal));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Cross));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_DiagonalCross));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Percent05));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Percent10));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Percent20));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Percent25));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Percent30));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Percent40));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Percent50));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Percent60));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Percent70));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Percent75));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Percent80));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Percent90));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_LightDownwardDiagonal));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_LightUpwardDiagonal));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_DarkDownwardDiagonal));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_DarkUpwardDiagonal));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_WideDownwardDiagonal));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_WideUpwardDiagonal));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_LightVertical));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_LightHorizontal));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_NarrowVertical));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_NarrowHorizontal));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_DarkVertical));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_DarkHorizontal));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_DashedDownwardDiagonal));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_DashedUpwardDiagonal));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_DashedHorizontal));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_DashedVertical));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_SmallConfetti));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_LargeConfetti));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_ZigZag));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Wave));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_DiagonalBrick));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_HorizontalBrick));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Weave));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Plaid));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Divot));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_DottedGrid));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_DottedDiamond));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Shingle));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Trellis));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_Sphere));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_SmallGrid));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_SmallCheckerBoard));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_LargeCheckerBoard));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_OutlinedDiamond));
            _ComboBox_HatchStyle.Items.Add(Language.GetString(Message.IDS_HatchStyle_SolidDiamond));
            _ComboBox_HatchStyle.SelectedIndex = Convert.ToInt32(useri.HatchStyle);
        }

        /// <summary>
        /// Four items, in the numeric order of `LinearGradientMode` (Horizontal 0, Vertical 1,
        /// ForwardDiagonal 2, BackwardDiagonal 3), so OK can cast the index back.
        /// </summary>
        private void SetLinearGradientMode()
        {
            _ComboBox_LinearGradientMode.Items.Add(Language.GetString(Message.IDS_LinearGradientMode_Horizontal));
            _ComboBox_LinearGradientMode.Items.Add(Language.GetString(Message.IDS_LinearGradientMode_Vertical));
            _ComboBox_LinearGradientMode.Items.Add(Language.GetString(Message.IDS_LinearGradientMode_ForwardDiagonal));
            _ComboBox_LinearGradientMode.Items.Add(Language.GetString(Message.IDS_LinearGradientMode_BackwardDiagonal));
            _ComboBox_LinearGradientMode.SelectedIndex = Convert.ToInt32(useri.LinearGradientMode);
        }

        /// <summary>
        /// Works the same as the fore-colour swatch handler. The picked colour sets only the RGB
        /// here, because OK takes the alpha from the percentage box.
        /// </summary>
        private void Label_CustomBrushColor1_Click(object sender, EventArgs e)
        {
            ColorDialog colorDialog = new ColorDialog();
            int pari = System.Drawing.ColorTranslator.ToWin32(Label_CustomBrushColor1.BackColor);
            colorDialog.CustomColors = new int[] { pari };
            colorDialog.Color = Label_CustomBrushColor1.BackColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                Label_CustomBrushColor1.BackColor = colorDialog.Color;
            }
            colorDialog.Dispose();
        }

        /// <summary>
        /// Works the same as the first custom colour swatch handler, for the second custom colour.
        /// </summary>
        private void Label_CustomBrushColor2_Click(object sender, EventArgs e)
        {
            ColorDialog colorDialog = new ColorDialog();
            int pari = System.Drawing.ColorTranslator.ToWin32(Label_CustomBrushColor2.BackColor);
            colorDialog.CustomColors = new int[] { pari };
            colorDialog.Color = Label_CustomBrushColor2.BackColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                Label_CustomBrushColor2.BackColor = colorDialog.Color;
            }
            colorDialog.Dispose();
        }

        /// <summary>
        /// The filter comes from the language resources. A chosen file goes into the box only when
        /// `GetImageFileType(dlg.FileName, 0)` returns true, and `OnError` is passed the resulting
        /// `ErrorStatus` whether the check succeeds or not. Cancelling the file dialog changes
        /// nothing.
        /// </summary>
        private void _Button_ImageFile_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = Language.GetString(Message.IDS_Format_Image_Select);
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (iik.ImageFile.nativeFile.GetImageFileType(dlg.FileName, 0) == true)
                {
                    _RichTextBox_ImageFile.Text = dlg.FileName;
                }
                iik.OnError(iik.ImageFile.nativeFile.ErrorStatus);
            }
        }

        /// <summary>
        /// Disposes the designer container when disposing, then lets the base form release its
        /// controls and handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this._CheckBox_Fill = new System.Windows.Forms.CheckBox();
            this._Button_Cancel = new System.Windows.Forms.Button();
            this._Button_OK = new System.Windows.Forms.Button();
            this._NumericUpDown_RoundRectangleRadius = new System.Windows.Forms.NumericUpDown();
            this._Label_RoundRectangleRadius = new System.Windows.Forms.Label();
            this._Label_Pixel_2 = new System.Windows.Forms.Label();
            this._Label_BackColorOpacity_Unit = new System.Windows.Forms.Label();
            this._Label_ForeColorOpacity_Unit = new System.Windows.Forms.Label();
            this._Label_PenWidth_Unit = new System.Windows.Forms.Label();
            this._Label_BackColor_2 = new System.Windows.Forms.Label();
            this._NumericUpDown_BackColorOpacity = new System.Windows.Forms.NumericUpDown();
            this._Label_BackColorOpacity = new System.Windows.Forms.Label();
            this._NumericUpDown_ForeColorOpacity = new System.Windows.Forms.NumericUpDown();
            this._Label_ForeColorOpacity = new System.Windows.Forms.Label();
            this._NumericUpDown_PenWidth = new System.Windows.Forms.NumericUpDown();
            this._Label_PenWidth = new System.Windows.Forms.Label();
            this._Label_ForeColor_2 = new System.Windows.Forms.Label();
            this._Label_ForeColor = new System.Windows.Forms.Label();
            this._Label_BackColor = new System.Windows.Forms.Label();
            this._TextBox_Angle = new System.Windows.Forms.TextBox();
            this._Label_Angle_Unit = new System.Windows.Forms.Label();
            this._Label_Angle = new System.Windows.Forms.Label();
            this._Label_Notes = new System.Windows.Forms.Label();
            this._RichTextBox_Notes = new System.Windows.Forms.RichTextBox();
            this._Label_ImageFileName = new System.Windows.Forms.Label();
            this._RichTextBox_ImageFile = new System.Windows.Forms.RichTextBox();
            this._Button_ImageFile = new System.Windows.Forms.Button();
            this._ComboBox_LinearGradientMode = new System.Windows.Forms.ComboBox();
            this._Label_LinearGradientMode = new System.Windows.Forms.Label();
            this._ComboBox_HatchStyle = new System.Windows.Forms.ComboBox();
            this._Label_HatchStyle = new System.Windows.Forms.Label();
            this.Label_CustomBrushColor2 = new System.Windows.Forms.Label();
            this._Label_CustomBrushColor2 = new System.Windows.Forms.Label();
            this.Label_CustomBrushColor1 = new System.Windows.Forms.Label();
            this._Label_CustomBrushColor1 = new System.Windows.Forms.Label();
            this._ComboBox_BrushKind = new System.Windows.Forms.ComboBox();
            this._Label_BrushKind = new System.Windows.Forms.Label();
            this._Label_Pixel = new System.Windows.Forms.Label();
            this._NumericUpDown_CustomBrushAlpha1 = new System.Windows.Forms.NumericUpDown();
            this._Label_CustomBrushAlpha1 = new System.Windows.Forms.Label();
            this._Label_Pixel_3 = new System.Windows.Forms.Label();
            this._NumericUpDown_CustomBrushAlpha2 = new System.Windows.Forms.NumericUpDown();
            this._Label_CustomBrushAlpha2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._NumericUpDown_RoundRectangleRadius)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumericUpDown_BackColorOpacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumericUpDown_ForeColorOpacity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumericUpDown_PenWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumericUpDown_CustomBrushAlpha1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumericUpDown_CustomBrushAlpha2)).BeginInit();
            this.SuspendLayout();
            // 
            // _CheckBox_Fill
            // 
            this._CheckBox_Fill.AutoSize = true;
            this._CheckBox_Fill.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._CheckBox_Fill.Location = new System.Drawing.Point(100, 186);
            this._CheckBox_Fill.Name = "_CheckBox_Fill";
            this._CheckBox_Fill.Size = new System.Drawing.Size(82, 21);
            this._CheckBox_Fill.TabIndex = 205;
            this._CheckBox_Fill.Text = "線の追加";
            // 
            // _Button_Cancel
            // 
            this._Button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._Button_Cancel.Location = new System.Drawing.Point(213, 418);
            this._Button_Cancel.Name = "_Button_Cancel";
            this._Button_Cancel.Size = new System.Drawing.Size(80, 32);
            this._Button_Cancel.TabIndex = 213;
            this._Button_Cancel.Text = "キャンセル";
            this._Button_Cancel.UseVisualStyleBackColor = true;
            this._Button_Cancel.Click += new System.EventHandler(this._Button_Cancel_Click);
            // 
            // _Button_OK
            // 
            this._Button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._Button_OK.Location = new System.Drawing.Point(111, 418);
            this._Button_OK.Name = "_Button_OK";
            this._Button_OK.Size = new System.Drawing.Size(80, 32);
            this._Button_OK.TabIndex = 212;
            this._Button_OK.Text = "OK";
            this._Button_OK.UseVisualStyleBackColor = true;
            this._Button_OK.Click += new System.EventHandler(this._Button_OK_Click);
            // 
            // _NumericUpDown_RoundRectangleRadius
            // 
            this._NumericUpDown_RoundRectangleRadius.Location = new System.Drawing.Point(224, 244);
            this._NumericUpDown_RoundRectangleRadius.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this._NumericUpDown_RoundRectangleRadius.Name = "_NumericUpDown_RoundRectangleRadius";
            this._NumericUpDown_RoundRectangleRadius.Size = new System.Drawing.Size(56, 23);
            this._NumericUpDown_RoundRectangleRadius.TabIndex = 215;
            this._NumericUpDown_RoundRectangleRadius.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // _Label_RoundRectangleRadius
            // 
            this._Label_RoundRectangleRadius.Location = new System.Drawing.Point(96, 246);
            this._Label_RoundRectangleRadius.Name = "_Label_RoundRectangleRadius";
            this._Label_RoundRectangleRadius.Size = new System.Drawing.Size(132, 16);
            this._Label_RoundRectangleRadius.TabIndex = 214;
            this._Label_RoundRectangleRadius.Text = "丸める半径";
            this._Label_RoundRectangleRadius.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _Label_Pixel_2
            // 
            this._Label_Pixel_2.AutoSize = true;
            this._Label_Pixel_2.Location = new System.Drawing.Point(284, 246);
            this._Label_Pixel_2.Name = "_Label_Pixel_2";
            this._Label_Pixel_2.Size = new System.Drawing.Size(21, 17);
            this._Label_Pixel_2.TabIndex = 217;
            this._Label_Pixel_2.Text = "px";
            this._Label_Pixel_2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _Label_BackColorOpacity_Unit
            // 
            this._Label_BackColorOpacity_Unit.AutoSize = true;
            this._Label_BackColorOpacity_Unit.Location = new System.Drawing.Point(282, 156);
            this._Label_BackColorOpacity_Unit.Name = "_Label_BackColorOpacity_Unit";
            this._Label_BackColorOpacity_Unit.Size = new System.Drawing.Size(19, 17);
            this._Label_BackColorOpacity_Unit.TabIndex = 240;
            this._Label_BackColorOpacity_Unit.Text = "％";
            this._Label_BackColorOpacity_Unit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _Label_ForeColorOpacity_Unit
            // 
            this._Label_ForeColorOpacity_Unit.AutoSize = true;
            this._Label_ForeColorOpacity_Unit.Location = new System.Drawing.Point(282, 96);
            this._Label_ForeColorOpacity_Unit.Name = "_Label_ForeColorOpacity_Unit";
            this._Label_ForeColorOpacity_Unit.Size = new System.Drawing.Size(19, 17);
            this._Label_ForeColorOpacity_Unit.TabIndex = 239;
            this._Label_ForeColorOpacity_Unit.Text = "％";
            this._Label_ForeColorOpacity_Unit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _Label_PenWidth_Unit
            // 
            this._Label_PenWidth_Unit.AutoSize = true;
            this._Label_PenWidth_Unit.Location = new System.Drawing.Point(284, 36);
            this._Label_PenWidth_Unit.Name = "_Label_PenWidth_Unit";
            this._Label_PenWidth_Unit.Size = new System.Drawing.Size(21, 17);
            this._Label_PenWidth_Unit.TabIndex = 238;
            this._Label_PenWidth_Unit.Text = "px";
            this._Label_PenWidth_Unit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _Label_BackColor_2
            // 
            this._Label_BackColor_2.BackColor = System.Drawing.Color.Blue;
            this._Label_BackColor_2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._Label_BackColor_2.Location = new System.Drawing.Point(228, 122);
            this._Label_BackColor_2.Name = "_Label_BackColor_2";
            this._Label_BackColor_2.Size = new System.Drawing.Size(24, 23);
            this._Label_BackColor_2.TabIndex = 229;
            this._Label_BackColor_2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._Label_BackColor_2.Click += new System.EventHandler(this._Label_BackColor_2_Click);
            // 
            // _NumericUpDown_BackColorOpacity
            // 
            this._NumericUpDown_BackColorOpacity.Location = new System.Drawing.Point(228, 152);
            this._NumericUpDown_BackColorOpacity.Name = "_NumericUpDown_BackColorOpacity";
            this._NumericUpDown_BackColorOpacity.Size = new System.Drawing.Size(50, 23);
            this._NumericUpDown_BackColorOpacity.TabIndex = 237;
            this._NumericUpDown_BackColorOpacity.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // _Label_BackColorOpacity
            // 
            this._Label_BackColorOpacity.Location = new System.Drawing.Point(96, 156);
            this._Label_BackColorOpacity.Name = "_Label_BackColorOpacity";
            this._Label_BackColorOpacity.Size = new System.Drawing.Size(132, 16);
            this._Label_BackColorOpacity.TabIndex = 236;
            this._Label_BackColorOpacity.Text = "不透明度1";
            this._Label_BackColorOpacity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _NumericUpDown_ForeColorOpacity
            // 
            this._NumericUpDown_ForeColorOpacity.Location = new System.Drawing.Point(228, 92);
            this._NumericUpDown_ForeColorOpacity.Name = "_NumericUpDown_ForeColorOpacity";
            this._NumericUpDown_ForeColorOpacity.Size = new System.Drawing.Size(50, 23);
            this._NumericUpDown_ForeColorOpacity.TabIndex = 235;
            this._NumericUpDown_ForeColorOpacity.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // _Label_ForeColorOpacity
            // 
            this._Label_ForeColorOpacity.Location = new System.Drawing.Point(96, 96);
            this._Label_ForeColorOpacity.Name = "_Label_ForeColorOpacity";
            this._Label_ForeColorOpacity.Size = new System.Drawing.Size(132, 16);
            this._Label_ForeColorOpacity.TabIndex = 234;
            this._Label_ForeColorOpacity.Text = "不透明度2";
            this._Label_ForeColorOpacity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _NumericUpDown_PenWidth
            // 
            this._NumericUpDown_PenWidth.Location = new System.Drawing.Point(224, 32);
            this._NumericUpDown_PenWidth.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this._NumericUpDown_PenWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._NumericUpDown_PenWidth.Name = "_NumericUpDown_PenWidth";
            this._NumericUpDown_PenWidth.Size = new System.Drawing.Size(56, 23);
            this._NumericUpDown_PenWidth.TabIndex = 233;
            this._NumericUpDown_PenWidth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _Label_PenWidth
            // 
            this._Label_PenWidth.Location = new System.Drawing.Point(96, 36);
            this._Label_PenWidth.Name = "_Label_PenWidth";
            this._Label_PenWidth.Size = new System.Drawing.Size(132, 16);
            this._Label_PenWidth.TabIndex = 232;
            this._Label_PenWidth.Text = "線幅";
            this._Label_PenWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _Label_ForeColor_2
            // 
            this._Label_ForeColor_2.BackColor = System.Drawing.Color.Red;
            this._Label_ForeColor_2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._Label_ForeColor_2.Location = new System.Drawing.Point(228, 64);
            this._Label_ForeColor_2.Name = "_Label_ForeColor_2";
            this._Label_ForeColor_2.Size = new System.Drawing.Size(24, 23);
            this._Label_ForeColor_2.TabIndex = 228;
            this._Label_ForeColor_2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._Label_ForeColor_2.Click += new System.EventHandler(this._Label_ForeColor_2_Click);
            // 
            // _Label_ForeColor
            // 
            this._Label_ForeColor.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Label_ForeColor.Location = new System.Drawing.Point(96, 66);
            this._Label_ForeColor.Name = "_Label_ForeColor";
            this._Label_ForeColor.Size = new System.Drawing.Size(132, 16);
            this._Label_ForeColor.TabIndex = 230;
            this._Label_ForeColor.Text = "線色";
            this._Label_ForeColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _Label_BackColor
            // 
            this._Label_BackColor.Location = new System.Drawing.Point(96, 126);
            this._Label_BackColor.Name = "_Label_BackColor";
            this._Label_BackColor.Size = new System.Drawing.Size(132, 16);
            this._Label_BackColor.TabIndex = 231;
            this._Label_BackColor.Text = "背景色";
            this._Label_BackColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _TextBox_Angle
            // 
            this._TextBox_Angle.Location = new System.Drawing.Point(224, 214);
            this._TextBox_Angle.MaxLength = 6;
            this._TextBox_Angle.Name = "_TextBox_Angle";
            this._TextBox_Angle.Size = new System.Drawing.Size(52, 23);
            this._TextBox_Angle.TabIndex = 243;
            this._TextBox_Angle.Text = "0";
            this._TextBox_Angle.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._TextBox_Angle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._TextBox_Angle_KeyPress);
            // 
            // _Label_Angle_Unit
            // 
            this._Label_Angle_Unit.AutoSize = true;
            this._Label_Angle_Unit.Location = new System.Drawing.Point(280, 216);
            this._Label_Angle_Unit.Name = "_Label_Angle_Unit";
            this._Label_Angle_Unit.Size = new System.Drawing.Size(19, 17);
            this._Label_Angle_Unit.TabIndex = 242;
            this._Label_Angle_Unit.Text = "％";
            this._Label_Angle_Unit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _Label_Angle
            // 
            this._Label_Angle.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Label_Angle.Location = new System.Drawing.Point(96, 216);
            this._Label_Angle.Name = "_Label_Angle";
            this._Label_Angle.Size = new System.Drawing.Size(132, 16);
            this._Label_Angle.TabIndex = 241;
            this._Label_Angle.Text = "補正値";
            this._Label_Angle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _Label_Notes
            // 
            this._Label_Notes.AutoSize = true;
            this._Label_Notes.Location = new System.Drawing.Point(21, 279);
            this._Label_Notes.Name = "_Label_Notes";
            this._Label_Notes.Size = new System.Drawing.Size(41, 17);
            this._Label_Notes.TabIndex = 251;
            this._Label_Notes.Text = "備考：";
            this._Label_Notes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _RichTextBox_Notes
            // 
            this._RichTextBox_Notes.Location = new System.Drawing.Point(21, 301);
            this._RichTextBox_Notes.Name = "_RichTextBox_Notes";
            this._RichTextBox_Notes.Size = new System.Drawing.Size(356, 100);
            this._RichTextBox_Notes.TabIndex = 250;
            this._RichTextBox_Notes.Text = "";
            // 
            // _Label_ImageFileName
            // 
            this._Label_ImageFileName.AutoSize = true;
            this._Label_ImageFileName.Location = new System.Drawing.Point(449, 185);
            this._Label_ImageFileName.Name = "_Label_ImageFileName";
            this._Label_ImageFileName.Size = new System.Drawing.Size(118, 17);
            this._Label_ImageFileName.TabIndex = 303;
            this._Label_ImageFileName.Text = "取込イメージ：";
            // 
            // _RichTextBox_ImageFile
            // 
            this._RichTextBox_ImageFile.Location = new System.Drawing.Point(446, 205);
            this._RichTextBox_ImageFile.Multiline = false;
            this._RichTextBox_ImageFile.Name = "_RichTextBox_ImageFile";
            this._RichTextBox_ImageFile.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this._RichTextBox_ImageFile.Size = new System.Drawing.Size(285, 22);
            this._RichTextBox_ImageFile.TabIndex = 302;
            this._RichTextBox_ImageFile.Text = "";
            // 
            // _Button_ImageFile
            // 
            this._Button_ImageFile.Location = new System.Drawing.Point(737, 203);
            this._Button_ImageFile.Name = "_Button_ImageFile";
            this._Button_ImageFile.Size = new System.Drawing.Size(24, 24);
            this._Button_ImageFile.TabIndex = 301;
            this._Button_ImageFile.Text = "...";
            this._Button_ImageFile.UseVisualStyleBackColor = true;
            this._Button_ImageFile.Click += new System.EventHandler(this._Button_ImageFile_Click);
            // 
            // _ComboBox_LinearGradientMode
            // 
            this._ComboBox_LinearGradientMode.FormattingEnabled = true;
            this._ComboBox_LinearGradientMode.Location = new System.Drawing.Point(577, 152);
            this._ComboBox_LinearGradientMode.Name = "_ComboBox_LinearGradientMode";
            this._ComboBox_LinearGradientMode.Size = new System.Drawing.Size(136, 25);
            this._ComboBox_LinearGradientMode.TabIndex = 299;
            // 
            // _Label_LinearGradientMode
            // 
            this._Label_LinearGradientMode.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Label_LinearGradientMode.Location = new System.Drawing.Point(449, 156);
            this._Label_LinearGradientMode.Name = "_Label_LinearGradientMode";
            this._Label_LinearGradientMode.Size = new System.Drawing.Size(132, 16);
            this._Label_LinearGradientMode.TabIndex = 300;
            this._Label_LinearGradientMode.Text = "グラデーション角度";
            this._Label_LinearGradientMode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _ComboBox_HatchStyle
            // 
            this._ComboBox_HatchStyle.FormattingEnabled = true;
            this._ComboBox_HatchStyle.Location = new System.Drawing.Point(577, 60);
            this._ComboBox_HatchStyle.Name = "_ComboBox_HatchStyle";
            this._ComboBox_HatchStyle.Size = new System.Drawing.Size(136, 25);
            this._ComboBox_HatchStyle.TabIndex = 285;
            // 
            // _Label_HatchStyle
            // 
            this._Label_HatchStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Label_HatchStyle.Location = new System.Drawing.Point(449, 66);
            this._Label_HatchStyle.Name = "_Label_HatchStyle";
            this._Label_HatchStyle.Size = new System.Drawing.Size(132, 16);
            this._Label_HatchStyle.TabIndex = 286;
            this._Label_HatchStyle.Text = "ハッチスタイル";
            this._Label_HatchStyle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Label_CustomBrushColor2
            // 
            this.Label_CustomBrushColor2.BackColor = System.Drawing.Color.Red;
            this.Label_CustomBrushColor2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Label_CustomBrushColor2.Location = new System.Drawing.Point(577, 120);
            this.Label_CustomBrushColor2.Name = "Label_CustomBrushColor2";
            this.Label_CustomBrushColor2.Size = new System.Drawing.Size(24, 23);
            this.Label_CustomBrushColor2.TabIndex = 283;
            this.Label_CustomBrushColor2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Label_CustomBrushColor2.Click += new System.EventHandler(this.Label_CustomBrushColor2_Click);
            // 
            // _Label_CustomBrushColor2
            // 
            this._Label_CustomBrushColor2.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Label_CustomBrushColor2.Location = new System.Drawing.Point(449, 125);
            this._Label_CustomBrushColor2.Name = "_Label_CustomBrushColor2";
            this._Label_CustomBrushColor2.Size = new System.Drawing.Size(122, 18);
            this._Label_CustomBrushColor2.TabIndex = 284;
            this._Label_CustomBrushColor2.Text = "グラデーション２色";
            this._Label_CustomBrushColor2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Label_CustomBrushColor1
            // 
            this.Label_CustomBrushColor1.BackColor = System.Drawing.Color.Red;
            this.Label_CustomBrushColor1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Label_CustomBrushColor1.Location = new System.Drawing.Point(577, 91);
            this.Label_CustomBrushColor1.Name = "Label_CustomBrushColor1";
            this.Label_CustomBrushColor1.Size = new System.Drawing.Size(24, 23);
            this.Label_CustomBrushColor1.TabIndex = 281;
            this.Label_CustomBrushColor1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Label_CustomBrushColor1.Click += new System.EventHandler(this.Label_CustomBrushColor1_Click);
            // 
            // _Label_CustomBrushColor1
            // 
            this._Label_CustomBrushColor1.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Label_CustomBrushColor1.Location = new System.Drawing.Point(449, 94);
            this._Label_CustomBrushColor1.Name = "_Label_CustomBrushColor1";
            this._Label_CustomBrushColor1.Size = new System.Drawing.Size(122, 18);
            this._Label_CustomBrushColor1.TabIndex = 282;
            this._Label_CustomBrushColor1.Text = "ハッチ色";
            this._Label_CustomBrushColor1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _ComboBox_BrushKind
            // 
            this._ComboBox_BrushKind.FormattingEnabled = true;
            this._ComboBox_BrushKind.Location = new System.Drawing.Point(577, 30);
            this._ComboBox_BrushKind.Name = "_ComboBox_BrushKind";
            this._ComboBox_BrushKind.Size = new System.Drawing.Size(136, 25);
            this._ComboBox_BrushKind.TabIndex = 279;
            // 
            // _Label_BrushKind
            // 
            this._Label_BrushKind.ForeColor = System.Drawing.SystemColors.ControlText;
            this._Label_BrushKind.Location = new System.Drawing.Point(449, 36);
            this._Label_BrushKind.Name = "_Label_BrushKind";
            this._Label_BrushKind.Size = new System.Drawing.Size(132, 16);
            this._Label_BrushKind.TabIndex = 280;
            this._Label_BrushKind.Text = "ブラシの種類";
            this._Label_BrushKind.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _Label_Pixel
            // 
            this._Label_Pixel.AutoSize = true;
            this._Label_Pixel.Location = new System.Drawing.Point(727, 95);
            this._Label_Pixel.Name = "_Label_Pixel";
            this._Label_Pixel.Size = new System.Drawing.Size(19, 17);
            this._Label_Pixel.TabIndex = 306;
            this._Label_Pixel.Text = "％";
            this._Label_Pixel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _NumericUpDown_CustomBrushAlpha1
            // 
            this._NumericUpDown_CustomBrushAlpha1.Location = new System.Drawing.Point(673, 91);
            this._NumericUpDown_CustomBrushAlpha1.Name = "_NumericUpDown_CustomBrushAlpha1";
            this._NumericUpDown_CustomBrushAlpha1.Size = new System.Drawing.Size(50, 23);
            this._NumericUpDown_CustomBrushAlpha1.TabIndex = 305;
            this._NumericUpDown_CustomBrushAlpha1.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // _Label_CustomBrushAlpha1
            // 
            this._Label_CustomBrushAlpha1.Location = new System.Drawing.Point(607, 95);
            this._Label_CustomBrushAlpha1.Name = "_Label_CustomBrushAlpha1";
            this._Label_CustomBrushAlpha1.Size = new System.Drawing.Size(66, 17);
            this._Label_CustomBrushAlpha1.TabIndex = 304;
            this._Label_CustomBrushAlpha1.Text = "不透明度";
            this._Label_CustomBrushAlpha1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _Label_Pixel_3
            // 
            this._Label_Pixel_3.AutoSize = true;
            this._Label_Pixel_3.Location = new System.Drawing.Point(727, 124);
            this._Label_Pixel_3.Name = "_Label_Pixel_3";
            this._Label_Pixel_3.Size = new System.Drawing.Size(19, 17);
            this._Label_Pixel_3.TabIndex = 309;
            this._Label_Pixel_3.Text = "％";
            this._Label_Pixel_3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _NumericUpDown_CustomBrushAlpha2
            // 
            this._NumericUpDown_CustomBrushAlpha2.Location = new System.Drawing.Point(673, 120);
            this._NumericUpDown_CustomBrushAlpha2.Name = "_NumericUpDown_CustomBrushAlpha2";
            this._NumericUpDown_CustomBrushAlpha2.Size = new System.Drawing.Size(50, 23);
            this._NumericUpDown_CustomBrushAlpha2.TabIndex = 308;
            this._NumericUpDown_CustomBrushAlpha2.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // _Label_CustomBrushAlpha2
            // 
            this._Label_CustomBrushAlpha2.Location = new System.Drawing.Point(607, 124);
            this._Label_CustomBrushAlpha2.Name = "_Label_CustomBrushAlpha2";
            this._Label_CustomBrushAlpha2.Size = new System.Drawing.Size(66, 17);
            this._Label_CustomBrushAlpha2.TabIndex = 307;
            this._Label_CustomBrushAlpha2.Text = "不透明度";
            this._Label_CustomBrushAlpha2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // IkShapePropertyDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(784, 471);
            this.Controls.Add(this._Label_Pixel_3);
            this.Controls.Add(this._NumericUpDown_CustomBrushAlpha2);
            this.Controls.Add(this._Label_CustomBrushAlpha2);
            this.Controls.Add(this._Label_Pixel);
            this.Controls.Add(this._NumericUpDown_CustomBrushAlpha1);
            this.Controls.Add(this._Label_CustomBrushAlpha1);
            this.Controls.Add(this._Label_ImageFileName);
            this.Controls.Add(this._RichTextBox_ImageFile);
            this.Controls.Add(this._Button_ImageFile);
            this.Controls.Add(this._ComboBox_LinearGradientMode);
            this.Controls.Add(this._Label_LinearGradientMode);
            this.Controls.Add(this._ComboBox_HatchStyle);
            this.Controls.Add(this._Label_HatchStyle);
            this.Controls.Add(this.Label_CustomBrushColor2);
            this.Controls.Add(this._Label_CustomBrushColor2);
            this.Controls.Add(this.Label_CustomBrushColor1);
            this.Controls.Add(this._Label_CustomBrushColor1);
            this.Controls.Add(this._ComboBox_BrushKind);
            this.Controls.Add(this._Label_BrushKind);
            this.Controls.Add(this._Label_Notes);
            this.Controls.Add(this._RichTextBox_Notes);
            this.Controls.Add(this._TextBox_Angle);
            this.Controls.Add(this._Label_Angle_Unit);
            this.Controls.Add(this._Label_Angle);
            this.Controls.Add(this._Label_BackColorOpacity_Unit);
            this.Controls.Add(this._Label_ForeColorOpacity_Unit);
            this.Controls.Add(this._Label_PenWidth_Unit);
            this.Controls.Add(this._Label_BackColor_2);
            this.Controls.Add(this._NumericUpDown_BackColorOpacity);
            this.Controls.Add(this._Label_BackColorOpacity);
            this.Controls.Add(this._NumericUpDown_ForeColorOpacity);
            this.Controls.Add(this._Label_ForeColorOpacity);
            this.Controls.Add(this._NumericUpDown_PenWidth);
            this.Controls.Add(this._Label_PenWidth);
            this.Controls.Add(this._Label_ForeColor_2);
            this.Controls.Add(this._Label_ForeColor);
            this.Controls.Add(this._Label_BackColor);
            this.Controls.Add(this._Label_Pixel_2);
            this.Controls.Add(this._NumericUpDown_RoundRectangleRadius);
            this.Controls.Add(this._Label_RoundRectangleRadius);
            this.Controls.Add(this._Button_Cancel);
            this.Controls.Add(this._Button_OK);
            this.Controls.Add(this._CheckBox_Fill);
            this.Font = new System.Drawing.Font("ＭＳ 明朝", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IkShapePropertyDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "図形";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.IkShapePropertyDialog_FormClosed);
            this.Load += new System.EventHandler(this.IkShapePropertyDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this._NumericUpDown_RoundRectangleRadius)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumericUpDown_BackColorOpacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumericUpDown_ForeColorOpacity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumericUpDown_PenWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumericUpDown_CustomBrushAlpha1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._NumericUpDown_CustomBrushAlpha2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
