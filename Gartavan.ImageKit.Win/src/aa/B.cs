/*
 * A Windows Forms dialog that edits the drawing properties of one graphic object of kind Line,
 * Polyline, Polygon or Pen, taken from the parent ImageKit control. The constructor only builds
 * the controls. The Load handler picks the object at mParent.mz.tx[mParent.mz.xp - 1] and sets the
 * label texts. It then shows, enables and greys each group of controls from flags on mParent.mz,
 * and fills the combo boxes through the Set* helpers. While the dialog is open, the swatch clicks,
 * the key filter, the file picker and the line-width handler change only controls. OK_Click alone
 * writes back: it copies every control into editObject, using the Get* helpers for the line enums,
 * and hands the object to mParent.mz.uk, while Cancel writes nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace aa
{
    //编辑对象属性对话框
    internal class B : Form
    {
        /// <summary>
        /// Parent control passed to the constructor; every flag, the object list and the error call
        /// used by this dialog are reached through it, so it must be set before the Load event
        /// fires.
        /// </summary>
        private Gartavan.ImageKit.Win.ImageKit mParent;
        /// <summary>
        /// Object under edit, read in Load from mParent.mz.tx and filled from the controls only by
        /// OK_Click and the Get* helpers it calls.
        /// </summary>
        private Gartavan.ImageKit.Win.EDIT_OBJECT editObject;
        /// <summary>
        /// Full stored fill-image name, kept only when Load trims it for display, so that OK_Click
        /// can put the full name back if the box still shows the trimmed form.
        /// </summary>
        private string oldImageFileName;

        /// <summary>
        /// Disposed in Dispose(bool) only when it is non-null and disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        //定义组件变量，对应于页面编辑框对话框内的名称
        private System.Windows.Forms.CheckBox chkFill;
        /// <summary>
        /// Line width box with a designer range of 1–99999; Load lowers the Maximum, and every
        /// value change runs txtLineWidth_ValueChanged, which can reset both arrow sizes.
        /// </summary>
        private System.Windows.Forms.NumericUpDown txtLineWidth;
        private System.Windows.Forms.Label lb1;
        private System.Windows.Forms.Label lb2;
        private System.Windows.Forms.Label lb3;
        private System.Windows.Forms.Label lb4;
        /// <summary>
        /// Swatch label for the line colour: its BackColor holds the chosen colour, and clicking it
        /// runs btnLineColor_Click.
        /// </summary>
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button OK;
        private System.Windows.Forms.Button Cancel;
        private System.Windows.Forms.CheckBox chkDoubleLine;
        private System.Windows.Forms.CheckBox chkClosePenLine;
        /// <summary>
        /// Line opacity in percent; no range is set in InitializeComponent, so the NumericUpDown
        /// default of 0–100 applies.
        /// </summary>
        private System.Windows.Forms.NumericUpDown txtLineTransparent;
        private System.Windows.Forms.Label lb5;
        private System.Windows.Forms.NumericUpDown txtFillTransparent;
        private System.Windows.Forms.Label lb6;
        private System.Windows.Forms.ComboBox cboLineType;
        private System.Windows.Forms.Label lbLineType;
        private System.Windows.Forms.ComboBox cboStartLineStyle;
        private System.Windows.Forms.Label lbStartLineStyle;
        private System.Windows.Forms.ComboBox cboEndLineStyle;
        private System.Windows.Forms.Label lbEndLineStyle;
        private System.Windows.Forms.ComboBox cboLineJoin;
        private System.Windows.Forms.Label lbLineJoin;
        /// <summary>
        /// Start arrow size; its Minimum is raised to PenWidth × mz.yu when that factor is
        /// positive.
        /// </summary>
        private System.Windows.Forms.NumericUpDown startLeadSize;
        private System.Windows.Forms.Label lb7;
        private System.Windows.Forms.NumericUpDown endLeadSize;
        private System.Windows.Forms.Label lb8;
        private System.Windows.Forms.CheckBox chkStartArrowFill;
        private System.Windows.Forms.CheckBox chkEndArrowFill;
        private System.Windows.Forms.Label lb9;
        private System.Windows.Forms.Label lb19;
        private System.Windows.Forms.Label lb10;
        private System.Windows.Forms.Label lb27;
        private System.Windows.Forms.Label lb12;
        private System.Windows.Forms.Label lb14;
        private System.Windows.Forms.Label lb16;
        /// <summary>
        /// Free-text angle, limited to 6 characters and filtered by TextBox_KeyPress; OK_Click
        /// parses it with double.TryParse.
        /// </summary>
        private System.Windows.Forms.TextBox txtLineAngle;
        private System.Windows.Forms.CheckBox chkStartArrow;
        private System.Windows.Forms.CheckBox chkEndArrow;
        private System.Windows.Forms.Label lb11;
        private System.Windows.Forms.RichTextBox txtNotes;
        private System.Windows.Forms.ComboBox cboFillType;
        private System.Windows.Forms.Label lb15;
        /// <summary>
        /// Swatch for the first custom brush colour; the RGB is in its BackColor and the opacity in
        /// nudFillColor1, and OK_Click joins the two.
        /// </summary>
        private System.Windows.Forms.Label lbFillColor;
        private System.Windows.Forms.Label lb17;
        /// <summary>
        /// Swatch for the second custom brush colour, paired with nudFillColor2 in the same way.
        /// </summary>
        private System.Windows.Forms.Label lb18;
        private System.Windows.Forms.Label lb13;
        private System.Windows.Forms.ComboBox cboHatchStyle;
        private System.Windows.Forms.Label lb20;
        private System.Windows.Forms.ComboBox cboLinearGradientMode;
        private System.Windows.Forms.Label lb21;
        private System.Windows.Forms.Label lb22;
        /// <summary>
        /// Holds either the trimmed name Load displays or a full path from btnFillImageFile_Click;
        /// OK_Click tells them apart by whether the text has a directory part.
        /// </summary>
        private System.Windows.Forms.RichTextBox txtFillImageFile;
        private System.Windows.Forms.Button btnFillImageFile;
        private System.Windows.Forms.Label lb23;
        private System.Windows.Forms.NumericUpDown nudFillColor2;
        private System.Windows.Forms.Label lb25;
        private System.Windows.Forms.Label lb24;
        private System.Windows.Forms.NumericUpDown nudFillColor1;
        private System.Windows.Forms.Label lb26;
        private System.Windows.Forms.Label lb30;
        /// <summary>
        /// First double-line width, range 10–80 from InitializeComponent; OK_Click also caps its
        /// sum with the second width at 90.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudDoubleLineWidth1;
        private System.Windows.Forms.Label lb28;
        private System.Windows.Forms.Label lb29;
        private System.Windows.Forms.NumericUpDown nudDoubleLineWidth2;
        private System.Windows.Forms.Label lb31;
        /// <summary>
        /// Curve tension, range 0–10, used only for polylines.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudCurveTension;
        private System.Windows.Forms.Label lbCurveTension;

        /// <summary>
        /// InitializeComponent must run first so that the controls exist; the object itself is not
        /// read until the Load event.
        /// </summary>
        internal B(Gartavan.ImageKit.Win.ImageKit imageKitControl)
        {
            //初始化组件
            this.InitializeComponent();

            this.mParent = imageKitControl;

            // Stays as set here unless Load finds a stored image name whose last four characters
            // match ag.ayv().
            this.oldImageFileName = "";
        }

        ~B()
        {
        }

        //加载编辑框页面事件
        private void EditObjectDialog_Load(object sender, System.EventArgs e)
        {
            // mz.xp counts from one: with xp = 3 the dialog edits tx[2], and the same xp appears
            // in the title; xp must be at least 1 and within tx, or the index throws.
            this.editObject = this.mParent.mz.tx[this.mParent.mz.xp - 1];

            string KindName = "";
            // Both branches set the same labels and build the title the same way, as ag.bho() + xp
            // + kind name; only the ag calls that supply the texts differ. A Kind outside the four
            // cases leaves KindName as initialised.
            if (this.mParent.la)
            {
                //英文界面
                switch (this.editObject.Kind)
                {
                    case Gartavan.ImageKit.Win.KindOfEdit.Line:
                        KindName = ag.bhk();
                        break;
                    case Gartavan.ImageKit.Win.KindOfEdit.Polyline:
                        KindName = ag.bhl();
                        break;
                    case Gartavan.ImageKit.Win.KindOfEdit.Polygon:
                        KindName = ag.bhm();
                        break;
                    case Gartavan.ImageKit.Win.KindOfEdit.Pen:
                        KindName = ag.bhn();
                        break;
                }
                //显示图形对象属性
                this.Text = ag.bho() + this.mParent.mz.xp.ToString() + KindName;

                this.lb1.Text = ag.baq();
                this.lb3.Text = ag.bau();
                this.lb2.Text = ag.bas();
                this.lb5.Text = ag.bhp();
                this.lb6.Text = ag.bhq();
                this.chkFill.Text = ag.ban();
                this.chkDoubleLine.Text = ag.bbc();
                this.lb28.Text = ag.bhr();
                this.lb31.Text = ag.bhs();
                this.chkClosePenLine.Text = ag.bbe();
                this.lbLineType.Text = ag.bbn();
                this.lbStartLineStyle.Text = ag.bbp();
                this.lbEndLineStyle.Text = ag.bbs();
                this.lbLineJoin.Text = ag.bht();
                this.chkStartArrow.Text = ag.bct();
                this.chkStartArrowFill.Text = ag.bcd();
                this.lb7.Text = ag.bby();
                this.chkEndArrow.Text = ag.bcu();
                this.chkEndArrowFill.Text = ag.bcf();
                this.lb8.Text = ag.bcb();
                // lb9 labels the angle box, and its text depends on whether the object is a Line.
                if (this.editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Line)
                {
                    this.lb9.Text = ag.bch();
                }
                else
                {
                    this.lb9.Text = ag.bhu();
                }
                this.lb16.Text = ag.bcq();
                this.lb11.Text = ag.bcw();
                this.Cancel.Text = ag.bba();
                this.lb15.Text = ag.bda();
                this.lb20.Text = ag.bdj();
                this.lb17.Text = ag.bdd();
                this.lb26.Text = ag.bdv();
                this.lb13.Text = ag.bhv();
                this.lb25.Text = ag.bdv();
                this.lb21.Text = ag.bdm();
                this.lb22.Text = ag.bdo();
                this.lbCurveTension.Text = ag.bhw();
            }
            else
            {
                //中文界面
                switch (this.editObject.Kind)
                {
                    case Gartavan.ImageKit.Win.KindOfEdit.Line:
                        KindName = ag.bhx();
                        break;
                    case Gartavan.ImageKit.Win.KindOfEdit.Polyline:
                        KindName = ag.bhy();
                        break;
                    case Gartavan.ImageKit.Win.KindOfEdit.Polygon:
                        KindName = ag.bhz();
                        break;
                    case Gartavan.ImageKit.Win.KindOfEdit.Pen:
                        KindName = ag.bia();
                        break;
                }
                //显示图形对象属性
                this.Text = ag.bho() + this.mParent.mz.xp.ToString() + KindName;

                this.lb1.Text = ag.bib();
                this.lb3.Text = ag.bic();
                this.lb2.Text = ag.bid();
                this.lb5.Text = ag.bie();
                this.lb6.Text = ag.bif();
                this.chkFill.Text = ag.δ();
                this.chkDoubleLine.Text = ag.big();
                this.lb28.Text = ag.bih();
                this.lb31.Text = ag.bii();
                this.chkClosePenLine.Text = ag.bij();
                this.lbLineType.Text = ag.bik();
                this.lbStartLineStyle.Text = ag.bil();
                this.lbEndLineStyle.Text = ag.bim();
                this.lbLineJoin.Text = ag.bin();
                this.chkStartArrow.Text = ag.bio();
                this.chkStartArrowFill.Text = ag.bip();
                this.lb7.Text = ag.biq();
                this.chkEndArrow.Text = ag.bir();
                this.chkEndArrowFill.Text = ag.bis();
                this.lb8.Text = ag.bit();
                // The Line test matches the one in the first branch, so both languages label the
                // angle box the same way for each kind.
                if (this.editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Line)
                {
                    this.lb9.Text = ag.biu();
                }
                else
                {
                    this.lb9.Text = ag.biv();
                }
                this.lb16.Text = ag.biw();
                this.lb11.Text = ag.bix();
                this.Cancel.Text = ag.biy();
                this.lb15.Text = ag.biz();
                this.lb20.Text = ag.bja();
                this.lb17.Text = ag.bjb();
                this.lb26.Text = ag.bjc();
                this.lb13.Text = ag.bjd();
                this.lb25.Text = ag.bjc();
                this.lb21.Text = ag.bje();
                this.lb22.Text = ag.bjf();
                this.lbCurveTension.Text = ag.bjg();
            }

            //根据是否显示备注调整页面大小和按钮位置
            if (this.mParent.mz.abs)
            {
                // Height and button row follow mz.abs, which also shows the notes box: 615 tall
                // with the buttons at y=515 when the box is shown, 460 tall with the buttons at
                // y=364, where the notes label would sit, when it is hidden. Width 710 keeps the
                // fill column, which starts near x=703, off-screen.
                this.Size = new System.Drawing.Size(710, 615);
                this.OK.Location = new System.Drawing.Point(250, 515);
                this.Cancel.Location = new System.Drawing.Point(364, 515);
            }
            else
            {
                this.Size = new System.Drawing.Size(710, 460);
                this.OK.Location = new System.Drawing.Point(250, 364);
                this.Cancel.Location = new System.Drawing.Point(364, 364);
            }

            // Visibility comes from mz.abs and enabled state from mz.abr; the notes are loaded
            // either way, and OK_Click writes them back even when the box is hidden.
            this.lb11.Visible = this.txtNotes.Visible = this.mParent.mz.abs;
            this.lb11.Enabled = this.txtNotes.Enabled = this.mParent.mz.abr;
            this.txtNotes.Text = this.editObject.Notes;

            //线宽
            this.lb1.Visible = this.lb19.Visible = this.txtLineWidth.Visible = this.mParent.mz.zb;
            // Each property group follows one pattern: one mz flag sets Visible, a second sets
            // Enabled, and the label turns black or gray to match the enabled state.
            this.lb1.Enabled = this.lb19.Enabled = this.txtLineWidth.Enabled = this.mParent.mz.zc;
            if (this.mParent.mz.zc)
            {
                this.lb1.ForeColor = this.lb19.ForeColor = Color.Black;
            }
            else
            {
                this.lb1.ForeColor = this.lb19.ForeColor = Color.Gray;
            }

            // Maximum is set before Value so the clamp below uses the dialog limit; a
            // NumericUpDown throws when Value is set outside Minimum..Maximum, so a larger
            // PenWidth is cut to the maximum. A change from the designer value 1 also fires
            // txtLineWidth_ValueChanged, which overwrites both arrow sizes before the arrow block
            // further down sets them again for lines and polylines.
            this.txtLineWidth.Maximum = (decimal)this.mParent.mz.dialogMaxPenWidth;
            if (this.editObject.PenWidth <= this.txtLineWidth.Maximum)
            {
                this.txtLineWidth.Value = this.editObject.PenWidth;
            }
            else
            {
                this.txtLineWidth.Value = this.txtLineWidth.Maximum;
            }

            //线条颜色
            this.lb3.Visible = this.label5.Visible = this.mParent.mz.V;
            // When line colour is locked, the swatch shows Silver instead of the object's colour;
            // OK_Click copies ForeColor only when mz.V and mz.w are both set, so this placeholder
            // is not written back.
            this.label5.Enabled = this.lb3.Enabled = this.mParent.mz.w;
            if (this.mParent.mz.w)
            {
                this.lb3.ForeColor = Color.Black;
                this.label5.BackColor = this.editObject.ForeColor;
            }
            else
            {
                this.lb3.ForeColor = Color.Gray;
                this.label5.BackColor = Color.Silver;
            }

            //线条透明度
            this.lb5.Visible = this.lb12.Visible = this.txtLineTransparent.Visible = this.mParent.mz.Y;
            this.lb5.Enabled = this.lb12.Enabled = this.txtLineTransparent.Enabled = this.mParent.mz.z;
            if (this.mParent.mz.z)
            {
                this.lb5.ForeColor = this.lb12.ForeColor = Color.Black;
            }
            else
            {
                this.lb5.ForeColor = this.lb12.ForeColor = Color.Gray;
            }
            // The stored opacity goes straight into a box limited to 0–100, so it must lie in that
            // range.
            this.txtLineTransparent.Value = this.editObject.ForeColorOpacity;

            //填充颜色
            this.lb4.Visible = this.lb2.Visible = this.mParent.mz.W;
            // Fill colour starts disabled and gray with a Silver placeholder; only the Polygon and
            // Pen paths below can enable it and show the object's BackColor.
            this.lb4.Enabled = this.lb2.Enabled = false;
            this.lb2.ForeColor = Color.Gray;
            this.lb4.BackColor = Color.Silver;

            //填充透明度
            this.lb6.Visible = this.lb14.Visible = this.txtFillTransparent.Visible = this.mParent.mz.Z;
            this.lb6.Enabled = this.lb14.Enabled = this.txtFillTransparent.Enabled = false;
            this.lb6.ForeColor = this.lb14.ForeColor = Color.Gray;
            // This 100 is the value OK_Click writes as BackColorOpacity when no later branch loads
            // the stored value, as for a Line or a Polyline, or when mz.zh is false.
            this.txtFillTransparent.Value = 100;

            this.chkFill.Visible = this.mParent.mz.zd;
            // The chain sets Checked to false and then Enabled to false; because OK_Click copies
            // chkFill.Checked in every case, an object that is neither a polygon nor a pen is
            // saved with Fill false.
            this.chkFill.Enabled = this.chkFill.Checked = false;

            this.chkDoubleLine.Visible = this.mParent.mz.zi;
            // Unlike the fill and arrow options, double line is loaded for every kind and enabled
            // only by mz.zj.
            this.chkDoubleLine.Checked = this.editObject.DoubleLine;
            this.chkDoubleLine.Enabled = this.mParent.mz.zj;

            // The width boxes and their labels share the checkbox's visibility flag zi and enable
            // flag zj.
            this.lb28.Visible = this.lb30.Visible = this.nudDoubleLineWidth1.Visible = this.lb31.Visible = this.lb29.Visible = this.nudDoubleLineWidth2.Visible = this.mParent.mz.zi;
            this.lb28.Enabled = this.lb30.Enabled = this.nudDoubleLineWidth1.Enabled = this.lb31.Enabled = this.lb29.Enabled = this.nudDoubleLineWidth2.Enabled = this.mParent.mz.zj;

            // A stored width below 1 is taken as unset and shown as 33; any other stored value
            // must already lie in the box's 10–80 range.
            if (this.editObject.DoubleLineWidth1 < 1)
            {
                this.nudDoubleLineWidth1.Value = 33;
            }
            else
            {
                this.nudDoubleLineWidth1.Value = this.editObject.DoubleLineWidth1;
            }

            if (this.editObject.DoubleLineWidth2 < 1)
            {
                this.nudDoubleLineWidth2.Value = 33;
            }
            else
            {
                this.nudDoubleLineWidth2.Value = this.editObject.DoubleLineWidth2;
            }

            this.chkClosePenLine.Visible = this.mParent.mz.zk;
            // Closing the stroke defaults to unchecked and disabled; only the Pen path below loads
            // ClosePenLine, so other kinds are saved with false.
            this.chkClosePenLine.Enabled = this.chkClosePenLine.Checked = false;

            //角度
            this.lb9.Visible = this.lb16.Visible = this.txtLineAngle.Visible = this.mParent.mz.zf;
            // Angle visibility and enabled state come from mz.zf and mz.zg, and the label colour
            // follows zg.
            this.lb9.Enabled = this.lb16.Enabled = this.txtLineAngle.Enabled = this.mParent.mz.zg;
            if (this.mParent.mz.zg)
            {
                this.lb9.ForeColor = this.lb16.ForeColor = Color.Black;
            }
            else
            {
                this.lb9.ForeColor = this.lb16.ForeColor = Color.Gray;
            }
            // The angle is formatted with the format string returned by ag.bjh(), and OK_Click
            // reads it back with double.TryParse.
            this.txtLineAngle.Text = this.editObject.Angle.ToString(ag.bjh());

            //线型
            this.lbLineType.Visible = this.cboLineType.Visible = this.mParent.mz.zm;
            this.lbLineType.Enabled = this.cboLineType.Enabled = this.mParent.mz.zn;
            if (this.mParent.mz.zn)
            {
                this.lbLineType.ForeColor = Color.Black;
            }
            else
            {
                this.lbLineType.ForeColor = Color.Gray;
            }

            // The combo helpers add their items and then select the object's current value, so
            // they must run after editObject is read above.
            this.SetDashStyle();

            //起点样式
            this.lbStartLineStyle.Visible = this.cboStartLineStyle.Visible = this.mParent.mz.zo;
            // Start cap enabled state comes from mz.zp here, but the Polygon path below disables
            // this combo again.
            this.lbStartLineStyle.Enabled = this.cboStartLineStyle.Enabled = this.mParent.mz.zp;
            if (this.mParent.mz.zp)
            {
                this.lbStartLineStyle.ForeColor = Color.Black;
            }
            else
            {
                this.lbStartLineStyle.ForeColor = Color.Gray;
            }

            // Fills the start-cap combo in the order that GetStartLineCap reads back.
            this.SetLineCap();

            //终点样式
            this.lbEndLineStyle.Visible = this.cboEndLineStyle.Visible = this.mParent.mz.zq;
            // End cap follows the same pattern with mz.zq and mz.zr, and polygons also disable it
            // below.
            this.lbEndLineStyle.Enabled = this.cboEndLineStyle.Enabled = this.mParent.mz.zr;
            if (this.mParent.mz.zr)
            {
                this.lbEndLineStyle.ForeColor = Color.Black;
            }
            else
            {
                this.lbEndLineStyle.ForeColor = Color.Gray;
            }

            this.SetEndLineCap();

            //连接样式
            this.lbLineJoin.Visible = this.cboLineJoin.Visible = this.mParent.mz.zs;
            // Line join starts disabled; only the Polygon, Polyline and Pen paths below can enable
            // it through mz.zt.
            this.lbLineJoin.Enabled = this.cboLineJoin.Enabled = false;
            this.lbLineJoin.ForeColor = Color.Gray;
            this.SetLineJoin();

            //箭头
            this.chkStartArrow.Visible = this.mParent.mz.zu;
            // Arrow options start unchecked and disabled; only lines and polylines load and enable
            // them below, so polygons and pens are saved without arrows.
            this.chkStartArrow.Enabled = this.chkStartArrow.Checked = false;

            this.chkStartArrowFill.Visible = this.mParent.mz.zy;
            this.chkStartArrowFill.Enabled = this.chkStartArrowFill.Checked = false;

            // Arrow size boxes start disabled and gray, and their values stay at the designer's 10
            // unless the line-width handler or the arrow block changes them.
            this.lb7.Visible = this.lb10.Visible = this.startLeadSize.Visible = this.mParent.mz.aac;
            this.lb7.Enabled = this.lb10.Enabled = this.startLeadSize.Enabled = false;
            this.lb7.ForeColor = this.lb10.ForeColor = Color.Gray;

            this.chkEndArrow.Visible = this.mParent.mz.zw;
            this.chkEndArrow.Enabled = this.chkEndArrow.Checked = false;

            this.chkEndArrowFill.Visible = this.mParent.mz.aaa;
            this.chkEndArrowFill.Enabled = this.chkEndArrowFill.Checked = false;

            this.lb8.Visible = this.lb27.Visible = this.endLeadSize.Visible = this.mParent.mz.aae;
            this.lb8.Enabled = this.lb27.Enabled = this.endLeadSize.Enabled = false;
            this.lb8.ForeColor = this.lb27.ForeColor = Color.Gray;

            // Polygon path, chosen from mz.uk.Kind: it enables fill colour, fill opacity, Fill and
            // line join under their own flags and greys both cap combos.
            if (this.mParent.mz.uk.Kind == Gartavan.ImageKit.Win.KindOfEdit.Polygon)
            {
                // Fill colour is enabled by mz.x; only when it is set does the swatch show the
                // object's BackColor in place of Silver.
                this.lb4.Enabled = this.lb2.Enabled = this.mParent.mz.x;
                if (this.mParent.mz.x)
                {
                    this.lb2.ForeColor = Color.Black;
                    this.lb4.BackColor = this.editObject.BackColor;
                }

                // Fill opacity is enabled by mz.zh, and only then replaces the placeholder 100
                // with the stored BackColorOpacity.
                this.lb6.Enabled = this.lb14.Enabled = this.txtFillTransparent.Enabled = this.mParent.mz.zh;
                if (this.mParent.mz.zh)
                {
                    this.lb6.ForeColor = Color.Black;
                    this.txtFillTransparent.Value = this.editObject.BackColorOpacity;
                }

                // Fill is loaded from the object, while mz.ze alone decides whether the user may
                // change it.
                this.chkFill.Checked = this.editObject.Fill;
                this.chkFill.Enabled = this.mParent.mz.ze;

                // Only the combo is disabled and the label greyed, so OK_Click still writes back
                // the selected index, which is the object's own cap.
                this.lbStartLineStyle.ForeColor = Color.Gray;
                this.cboStartLineStyle.Enabled = false;

                this.lbEndLineStyle.ForeColor = Color.Gray;
                this.cboEndLineStyle.Enabled = false;

                // Line join is enabled here by mz.zt, and the label turns black only when that
                // flag is set.
                this.lbLineJoin.Enabled = this.cboLineJoin.Enabled = this.mParent.mz.zt;
                if (this.mParent.mz.zt)
                {
                    this.lbLineJoin.ForeColor = Color.Black;
                }
            }
            else
            {
                //根据编辑对象的类型，分别处理每一种编辑对象的相关元素
                if (this.editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Pen)
                {
                    // Pen objects get the same fill colour, fill opacity and Fill handling as
                    // polygons, plus the close-stroke option.
                    this.lb4.Enabled = this.lb2.Enabled = this.mParent.mz.x;
                    if (this.mParent.mz.x)
                    {
                        this.lb2.ForeColor = Color.Black;
                        this.lb4.BackColor = this.editObject.BackColor;
                    }

                    this.lb6.Enabled = this.lb14.Enabled = this.txtFillTransparent.Enabled = this.mParent.mz.zh;
                    if (this.mParent.mz.zh)
                    {
                        this.lb6.ForeColor = Color.Black;
                        this.txtFillTransparent.Value = this.editObject.BackColorOpacity;
                    }

                    this.chkFill.Checked = this.editObject.Fill;
                    this.chkFill.Enabled = this.mParent.mz.ze;

                    // ClosePenLine is loaded only for Pen objects and enabled by mz.zl.
                    this.chkClosePenLine.Checked = this.editObject.ClosePenLine;
                    this.chkClosePenLine.Enabled = this.mParent.mz.zl;
                }

                // Polylines and pens both take a line join, like polygons above; plain lines keep
                // it disabled.
                if ((this.editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Polyline) || (this.editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Pen))
                {
                    this.lbLineJoin.Enabled = this.cboLineJoin.Enabled = this.mParent.mz.zt;
                    if (this.mParent.mz.zt)
                    {
                        this.lbLineJoin.ForeColor = Color.Black;
                    }
                }

                //直线和折线可以添加箭头
                if ((this.editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Line) || (this.editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Polyline))
                {
                    // Only lines and polylines load and enable the arrow options, each under its
                    // own mz flag.
                    this.chkStartArrow.Enabled = this.mParent.mz.zv;
                    this.chkStartArrow.Checked = this.editObject.StartArrowCap;

                    // Fill of the start arrow is loaded separately and enabled by mz.zz.
                    this.chkStartArrowFill.Enabled = this.mParent.mz.zz;
                    this.chkStartArrowFill.Checked = this.editObject.StartArrowCapFilled;

                    this.lb7.Enabled = this.lb10.Enabled = this.startLeadSize.Enabled = this.mParent.mz.aad;
                    if (this.mParent.mz.aad)
                    {
                        this.lb7.ForeColor = this.lb10.ForeColor = Color.Black;
                    }

                    // End arrow options mirror the start ones, with the flags zx, aab and aaf.
                    this.chkEndArrow.Enabled = this.mParent.mz.zx;
                    this.chkEndArrow.Checked = this.editObject.EndArrowCap;

                    this.chkEndArrowFill.Enabled = this.mParent.mz.aab;
                    this.chkEndArrowFill.Checked = this.editObject.EndArrowCapFilled;

                    this.lb8.Enabled = this.lb27.Enabled = this.endLeadSize.Enabled = this.mParent.mz.aaf;
                    if (this.mParent.mz.aaf)
                    {
                        this.lb8.ForeColor = this.lb27.ForeColor = Color.Black;
                    }

                    //设置箭头大小
                    if (this.mParent.mz.yu > 0.0)
                    {
                        // The arrow-size floor is PenWidth × mz.yu, rounded by Convert.ToInt32 to
                        // the nearest integer with ties going to even. For example, PenWidth 4 and
                        // yu 2.5 give 10, so a stored size of 6 shows as 10 and 14 stays 14;
                        // PenWidth 3 and yu 1.5 give 4.5, which becomes 4.
                        this.startLeadSize.Minimum = this.endLeadSize.Minimum = System.Convert.ToInt32(this.editObject.PenWidth * this.mParent.mz.yu);

                        if (this.editObject.StartArrowCapSize <= (this.editObject.PenWidth * this.mParent.mz.yu))
                        {
                            this.startLeadSize.Value = System.Convert.ToInt32(this.editObject.PenWidth * this.mParent.mz.yu);
                        }
                        else
                        { this.startLeadSize.Value = this.editObject.StartArrowCapSize; }

                        if (this.editObject.EndArrowCapSize < (this.editObject.PenWidth * this.mParent.mz.yu))
                        {
                            this.endLeadSize.Value = System.Convert.ToInt32(this.editObject.PenWidth * this.mParent.mz.yu);
                        }
                        else
                        {
                            this.endLeadSize.Value = this.editObject.EndArrowCapSize;
                        }
                    }
                    else
                    {
                        // With no positive factor, the floor is 1 and the stored sizes are shown
                        // unchanged, so they must be at least 1.
                        this.startLeadSize.Minimum = 1;
                        this.startLeadSize.Value = this.editObject.StartArrowCapSize;
                        this.endLeadSize.Minimum = 1;
                        this.endLeadSize.Value = this.editObject.EndArrowCapSize;
                    }
                }
            }

            // Widening to 1050 brings the fill column into view for polygons and pens when both
            // mz.adw and mz.aed are set; for other objects these controls stay off-screen, but
            // OK_Click still writes their values.
            if ((this.editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Polygon) || (this.editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Pen))
            {
                if (this.mParent.mz.adw && this.mParent.mz.aed)
                {
                    //显示填充设置区域
                    this.Width = 1050;
                }
            }

            //填充类型、填充模式、渐变模式
            this.lb15.Visible = this.cboFillType.Visible = this.mParent.mz.aee;
            // Each fill control gets its own visible and enabled flag pair, from aee–aef through
            // aeo–aep, with no check on the object's kind.
            this.lb15.Enabled = this.cboFillType.Enabled = this.mParent.mz.aef;

            this.lb20.Visible = this.cboHatchStyle.Visible = this.mParent.mz.aeg;
            this.lb20.Enabled = this.cboHatchStyle.Enabled = this.mParent.mz.aeh;

            this.lb17.Visible = this.lbFillColor.Visible = this.lb26.Visible = this.nudFillColor1.Visible = this.lb24.Visible = this.mParent.mz.aei;
            this.lb17.Enabled = this.lbFillColor.Enabled = this.lb26.Enabled = this.nudFillColor1.Enabled = this.lb24.Enabled = this.mParent.mz.aej;

            // The second custom colour row uses flags aek and ael, which also guard writing
            // CustomBrushColor2 in OK_Click.
            this.lb13.Visible = this.lb18.Visible = this.lb25.Visible = this.nudFillColor2.Visible = this.lb23.Visible = this.mParent.mz.aek;
            this.lb13.Enabled = this.lb18.Enabled = this.lb25.Enabled = this.nudFillColor2.Enabled = this.lb23.Enabled = this.mParent.mz.ael;

            this.lb21.Visible = this.cboLinearGradientMode.Visible = this.mParent.mz.aem;
            this.lb21.Enabled = this.cboLinearGradientMode.Enabled = this.mParent.mz.aen;

            // The image file label, box and browse button share the flags aeo and aep.
            this.lb22.Visible = this.txtFillImageFile.Visible = this.btnFillImageFile.Visible = this.mParent.mz.aeo;
            this.lb22.Enabled = this.txtFillImageFile.Enabled = this.btnFillImageFile.Enabled = this.mParent.mz.aep;

            // SetFillType and SetHatchStyle use the stored enum number as the combo index, so
            // BrushKind must lie in 0–3 and HatchStyle in 0–52, matching their item counts.
            this.SetFillType();
            this.SetHatchStyle();

            if (this.mParent.mz.aej)
            {
                // The swatch is rebuilt with alpha 255 so it shows the opaque colour; the alpha
                // goes to the percent box below.
                this.lbFillColor.BackColor = Color.FromArgb(255, this.editObject.CustomBrushColor1.R, this.editObject.CustomBrushColor1.G, this.editObject.CustomBrushColor1.B);
            }
            else
            {
                this.lbFillColor.BackColor = Color.Silver;
            }
            // Alpha becomes a percent: A = 128 gives 128 / 255 × 100 ≈ 50.2, rounded to 50.
            // OK_Click turns 50 back into (int)(255 × 50 / 100.0) = 127, so the round trip can
            // lose one step.
            this.nudFillColor1.Value = System.Convert.ToInt32((this.editObject.CustomBrushColor1.A / 255.00) * 100.00);

            if (this.mParent.mz.ael)
            {
                this.lb18.BackColor = Color.FromArgb(255, this.editObject.CustomBrushColor2.R, this.editObject.CustomBrushColor2.G, this.editObject.CustomBrushColor2.B);
            }
            else
            {
                this.lb18.BackColor = Color.Silver;
            }
            // The second colour's alpha uses the same conversion, whether or not ael lets its
            // swatch show the real colour.
            this.nudFillColor2.Value = System.Convert.ToInt32((this.editObject.CustomBrushColor2.A / 255.00) * 100.00);

            this.SetLinearGradientMode();

            string sFileName = this.editObject.ImageFileName;
            if (sFileName != null)
            {
                //编辑框对话框，加载填充区域对应的文件
                int l = sFileName.Length;
                // If the name is longer than four characters and its last four equal ag.ayv(), the
                // full name is kept in oldImageFileName, and the box shows only the file-name part
                // with those four characters removed; any other non-null name is shown as stored.
                if (l > 4 && sFileName.Remove(0, l - 4) == ag.ayv())
                {
                    this.oldImageFileName = this.editObject.ImageFileName;
                    sFileName = System.IO.Path.GetFileName((sFileName.Remove(l - 4)));
                }
            }
            this.txtFillImageFile.Text = sFileName;

            if (this.editObject.Kind == Gartavan.ImageKit.Win.KindOfEdit.Polyline)
            {
                this.lbCurveTension.Visible = this.nudCurveTension.Visible = this.mParent.mz.agh;
                this.lbCurveTension.Enabled = this.nudCurveTension.Enabled = this.mParent.mz.agi;

                // The stored tension must fit the box's range of 0–10.
                this.nudCurveTension.Value = this.editObject.CurveTension;
            }
            else
            {
                this.lbCurveTension.Visible = this.nudCurveTension.Visible = false;
                // For other kinds the box is hidden and set to 0, so OK_Click saves CurveTension 0
                // for them.
                this.nudCurveTension.Value = 0;
            }
        }

        //设置线条虚线Dash线
        private void SetDashStyle()
        {
            //创建线型对象
            this.cboLineType.Items.Add(ag.bgo());
            this.cboLineType.Items.Add(ag.bhg());
            this.cboLineType.Items.Add(ag.bhh());
            this.cboLineType.Items.Add(ag.bhi());
            this.cboLineType.Items.Add(ag.bhj());
            this.cboLineType.Items.Add(ag.bhe());

            // Index positions must match GetDashStyle's switch; a style not listed falls to
            // default and selects entry 0, the Solid position.
            switch (this.editObject.DashStyle)
            {
                case System.Drawing.Drawing2D.DashStyle.Solid://实线
                default:
                    this.cboLineType.SelectedIndex = 0;
                    break;
                case System.Drawing.Drawing2D.DashStyle.Dash://虚线
                    this.cboLineType.SelectedIndex = 1;
                    break;
                case System.Drawing.Drawing2D.DashStyle.Dot://点虚线
                    this.cboLineType.SelectedIndex = 2;
                    break;
                case System.Drawing.Drawing2D.DashStyle.DashDot://点画线
                    this.cboLineType.SelectedIndex = 3;
                    break;
                case System.Drawing.Drawing2D.DashStyle.DashDotDot://双点画线
                    this.cboLineType.SelectedIndex = 4;
                    break;
                case System.Drawing.Drawing2D.DashStyle.Custom://自定义
                    this.cboLineType.SelectedIndex = 5;
                    break;
            }
        }

        //设置线条起点样式
        private void SetLineCap()
        {
            // Eleven entries, addressed by position and not by LineCap's numeric value: in
            // System.Drawing, NoAnchor is 0x10 and Custom is 0xFF. So the switch maps each value
            // by hand, and GetStartLineCap must keep the same order.
            this.cboStartLineStyle.Items.Add(ag.bgw());
            this.cboStartLineStyle.Items.Add(ag.bgx());
            this.cboStartLineStyle.Items.Add(ag.bgt());
            this.cboStartLineStyle.Items.Add(ag.bgy());
            this.cboStartLineStyle.Items.Add(ag.bgz());
            this.cboStartLineStyle.Items.Add(ag.bha());
            this.cboStartLineStyle.Items.Add(ag.bhb());
            this.cboStartLineStyle.Items.Add(ag.bhc());
            this.cboStartLineStyle.Items.Add(ag.bhd());
            this.cboStartLineStyle.Items.Add(ag.bhe());
            this.cboStartLineStyle.Items.Add(ag.bhf());

            switch (this.editObject.StartLineCap)
            {
                case System.Drawing.Drawing2D.LineCap.Flat://平坦
                default:
                    this.cboStartLineStyle.SelectedIndex = 0;
                    break;

                case System.Drawing.Drawing2D.LineCap.Square://方形
                    this.cboStartLineStyle.SelectedIndex = 1;
                    break;

                case System.Drawing.Drawing2D.LineCap.Round://圆
                    this.cboStartLineStyle.SelectedIndex = 2;
                    break;

                case System.Drawing.Drawing2D.LineCap.Triangle://三角形
                    this.cboStartLineStyle.SelectedIndex = 3;
                    break;

                case System.Drawing.Drawing2D.LineCap.NoAnchor://无Anchor
                    this.cboStartLineStyle.SelectedIndex = 4;
                    break;

                case System.Drawing.Drawing2D.LineCap.SquareAnchor://Anchor方形
                    this.cboStartLineStyle.SelectedIndex = 5;
                    break;

                case System.Drawing.Drawing2D.LineCap.RoundAnchor://Anchor圆形
                    this.cboStartLineStyle.SelectedIndex = 6;
                    break;

                case System.Drawing.Drawing2D.LineCap.DiamondAnchor://Anchor菱形
                    this.cboStartLineStyle.SelectedIndex = 7;
                    break;

                case System.Drawing.Drawing2D.LineCap.ArrowAnchor://Anchor箭头
                    this.cboStartLineStyle.SelectedIndex = 8;
                    break;

                case System.Drawing.Drawing2D.LineCap.Custom://自定义
                    this.cboStartLineStyle.SelectedIndex = 9;
                    break;

                case System.Drawing.Drawing2D.LineCap.AnchorMask:
                    this.cboStartLineStyle.SelectedIndex = 10;
                    break;
            }
        }

        //设置线条终点样式
        private void SetEndLineCap()
        {
            // Same eleven items in the same order as SetLineCap, which GetEndLineCap relies on.
            this.cboEndLineStyle.Items.Add(ag.bgw());
            this.cboEndLineStyle.Items.Add(ag.bgx());
            this.cboEndLineStyle.Items.Add(ag.bgt());
            this.cboEndLineStyle.Items.Add(ag.bgy());
            this.cboEndLineStyle.Items.Add(ag.bgz());
            this.cboEndLineStyle.Items.Add(ag.bha());
            this.cboEndLineStyle.Items.Add(ag.bhb());
            this.cboEndLineStyle.Items.Add(ag.bhc());
            this.cboEndLineStyle.Items.Add(ag.bhd());
            this.cboEndLineStyle.Items.Add(ag.bhe());
            this.cboEndLineStyle.Items.Add(ag.bhf());

            switch (this.editObject.EndLineCap)
            {
                case System.Drawing.Drawing2D.LineCap.Flat://平坦
                default:
                    this.cboEndLineStyle.SelectedIndex = 0;
                    break;
                case System.Drawing.Drawing2D.LineCap.Square://方形
                    this.cboEndLineStyle.SelectedIndex = 1;
                    break;

                case System.Drawing.Drawing2D.LineCap.Round://圆
                    this.cboEndLineStyle.SelectedIndex = 2;
                    break;
                case System.Drawing.Drawing2D.LineCap.Triangle://三角
                    this.cboEndLineStyle.SelectedIndex = 3;
                    break;

                case System.Drawing.Drawing2D.LineCap.NoAnchor://无Anchor
                    this.cboEndLineStyle.SelectedIndex = 4;
                    break;

                case System.Drawing.Drawing2D.LineCap.SquareAnchor://Anchor方形
                    this.cboEndLineStyle.SelectedIndex = 5;
                    break;

                case System.Drawing.Drawing2D.LineCap.RoundAnchor://Anchor圆形
                    this.cboEndLineStyle.SelectedIndex = 6;
                    break;

                case System.Drawing.Drawing2D.LineCap.DiamondAnchor://Anchor菱形
                    this.cboEndLineStyle.SelectedIndex = 7;
                    break;

                case System.Drawing.Drawing2D.LineCap.ArrowAnchor://Anchor箭头
                    this.cboEndLineStyle.SelectedIndex = 8;
                    break;

                case System.Drawing.Drawing2D.LineCap.Custom://自定义
                    this.cboEndLineStyle.SelectedIndex = 9;
                    break;

                case System.Drawing.Drawing2D.LineCap.AnchorMask:
                    this.cboEndLineStyle.SelectedIndex = 10;
                    break;
            }
        }

        //设置线条连接段样式
        private void SetLineJoin()
        {
            // Combo order is Bevel, Round, Miter, MiterClipped, while the enum numbers them Miter
            // 0, Bevel 1, Round 2, MiterClipped 3; so the mapping is explicit here and in
            // GetLineJoin.
            this.cboLineJoin.Items.Add(ag.bgs());
            this.cboLineJoin.Items.Add(ag.bgt());
            this.cboLineJoin.Items.Add(ag.bgu());
            this.cboLineJoin.Items.Add(ag.bgv());

            switch (this.editObject.LineJoin)
            {
                case System.Drawing.Drawing2D.LineJoin.Bevel:
                default:
                    this.cboLineJoin.SelectedIndex = 0;
                    break;

                case System.Drawing.Drawing2D.LineJoin.Round:
                    this.cboLineJoin.SelectedIndex = 1;
                    break;

                case System.Drawing.Drawing2D.LineJoin.Miter:
                    this.cboLineJoin.SelectedIndex = 2;
                    break;

                case System.Drawing.Drawing2D.LineJoin.MiterClipped:
                    this.cboLineJoin.SelectedIndex = 3;
                    break;
            }
        }

        //选择线条颜色
        private void btnLineColor_Click(object sender, System.EventArgs e)
        {
            // A dialog is created per click and disposed afterwards. The current swatch colour is
            // passed both as the starting colour and, converted by ColorTranslator.ToWin32, as the
            // only custom palette entry. Cancel leaves the swatch as it was, and nothing reaches
            // editObject before OK_Click.
            System.Windows.Forms.ColorDialog cdlg = new System.Windows.Forms.ColorDialog();
            int[] buff = new int[] { System.Drawing.ColorTranslator.ToWin32(this.label5.BackColor) };
            cdlg.CustomColors = buff;
            cdlg.Color = this.label5.BackColor;
            if (cdlg.ShowDialog() == DialogResult.OK)
            {
                this.label5.BackColor = cdlg.Color;
            }
            cdlg.Dispose();
        }

        //选择填充颜色
        private void btnFillColor_Click(object sender, System.EventArgs e)
        {
            // Same pattern for the fill swatch lb4; OK_Click copies it to BackColor only when mz.W
            // and mz.x are both set.
            System.Windows.Forms.ColorDialog cdlg = new System.Windows.Forms.ColorDialog();
            int[] buff = new int[] { System.Drawing.ColorTranslator.ToWin32(this.lb4.BackColor) };
            cdlg.CustomColors = buff;
            cdlg.Color = this.lb4.BackColor;
            if (cdlg.ShowDialog() == DialogResult.OK)
            {
                this.lb4.BackColor = cdlg.Color;
            }
            cdlg.Dispose();
        }

        //定义线条虚线Dash线
        private System.Drawing.Drawing2D.DashStyle GetDashStyle()
        {
            //声明线型对象
            System.Drawing.Drawing2D.DashStyle penType = System.Drawing.Drawing2D.DashStyle.Solid;

            //设置线型对象
            switch (this.cboLineType.SelectedIndex)
            {
                // Writes the chosen style straight into editObject.DashStyle, the write OK_Click
                // relies on; it ignores the returned value. SelectedIndex -1 (no selection) or
                // anything above 5 falls to the default and stores Solid.
                case 0://实线
                default:
                    this.editObject.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    break;
                case 1://虚线
                    this.editObject.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    break;
                case 2://点虚线
                    this.editObject.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    break;
                case 3://点画线
                    this.editObject.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                    break;
                case 4://双点画线
                    this.editObject.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                    break;
                case 5://自定义
                    this.editObject.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                    break;
            }
            return penType;
        }

        //定义线条起点样式
        private System.Drawing.Drawing2D.LineCap GetStartLineCap()
        {
            // Inverse of SetLineCap's mapping, writing editObject.StartLineCap; no selection or an
            // unknown index stores Flat, and the caller uses only this write.
            System.Drawing.Drawing2D.LineCap lineCap = System.Drawing.Drawing2D.LineCap.Flat;

            switch (this.cboStartLineStyle.SelectedIndex)
            {
                case 0://平坦
                default:
                    this.editObject.StartLineCap = System.Drawing.Drawing2D.LineCap.Flat;
                    break;

                case 1://方形
                    this.editObject.StartLineCap = System.Drawing.Drawing2D.LineCap.Square;
                    break;

                case 2://圆
                    this.editObject.StartLineCap = System.Drawing.Drawing2D.LineCap.Round;
                    break;

                case 3://三角形
                    this.editObject.StartLineCap = System.Drawing.Drawing2D.LineCap.Triangle;
                    break;

                case 4://无Anchor
                    this.editObject.StartLineCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
                    break;

                case 5://方形A
                    this.editObject.StartLineCap = System.Drawing.Drawing2D.LineCap.SquareAnchor;
                    break;

                case 6://圆形A
                    this.editObject.StartLineCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
                    break;

                case 7://菱形A
                    this.editObject.StartLineCap = System.Drawing.Drawing2D.LineCap.DiamondAnchor;
                    break;

                case 8://箭头A
                    this.editObject.StartLineCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                    break;

                case 9://自定义
                    this.editObject.StartLineCap = System.Drawing.Drawing2D.LineCap.Custom;
                    break;

                case 10:
                    this.editObject.StartLineCap = System.Drawing.Drawing2D.LineCap.AnchorMask;
                    break;
            }
            return lineCap;
        }

        //定义线条终点样式
        private System.Drawing.Drawing2D.LineCap GetEndLineCap()
        {
            // Same mapping for editObject.EndLineCap, in the order used by SetEndLineCap.
            System.Drawing.Drawing2D.LineCap lineCap = System.Drawing.Drawing2D.LineCap.Flat;

            switch (this.cboEndLineStyle.SelectedIndex)
            {
                case 0://平坦
                default:
                    this.editObject.EndLineCap = System.Drawing.Drawing2D.LineCap.Flat;
                    break;

                case 1://方形
                    this.editObject.EndLineCap = System.Drawing.Drawing2D.LineCap.Square;
                    break;

                case 2://圆
                    this.editObject.EndLineCap = System.Drawing.Drawing2D.LineCap.Round;
                    break;

                case 3://三角形
                    this.editObject.EndLineCap = System.Drawing.Drawing2D.LineCap.Triangle;
                    break;

                case 4://无Anchor
                    this.editObject.EndLineCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
                    break;

                case 5://方形A
                    this.editObject.EndLineCap = System.Drawing.Drawing2D.LineCap.SquareAnchor;
                    break;

                case 6://圆形A
                    this.editObject.EndLineCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
                    break;

                case 7://菱形A
                    this.editObject.EndLineCap = System.Drawing.Drawing2D.LineCap.DiamondAnchor;
                    break;

                case 8://箭头A
                    this.editObject.EndLineCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                    break;

                case 9://自定义
                    this.editObject.EndLineCap = System.Drawing.Drawing2D.LineCap.Custom;
                    break;

                case 10:
                    this.editObject.EndLineCap = System.Drawing.Drawing2D.LineCap.AnchorMask;
                    break;

            }
            return lineCap;
        }

        //定义线条连接段样式
        private System.Drawing.Drawing2D.LineJoin GetLineJoin()
        {
            // Index 0 and any unmatched index store Bevel, the same entry SetLineJoin selects by
            // default.
            System.Drawing.Drawing2D.LineJoin lineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;

            switch (this.cboLineJoin.SelectedIndex)
            {
                case 0:
                default:
                    this.editObject.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
                    break;

                case 1:
                    this.editObject.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                    break;

                case 2:
                    this.editObject.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
                    break;

                case 3:
                    this.editObject.LineJoin = System.Drawing.Drawing2D.LineJoin.MiterClipped;
                    break;

            }
            return lineJoin;
        }

        //配置确定按钮事件
        private void OK_Click(object sender, System.EventArgs e)
        {
            //编辑完成后，设置对应的编辑对象的相关参数值
            editObject.PenWidth = (int)this.txtLineWidth.Value;

            // Colours are copied only when their group is both visible and enabled, so the Silver
            // placeholders of locked groups never overwrite the object; every other field below is
            // copied whatever its flags.
            if (this.mParent.mz.V && this.mParent.mz.w)
            {
                this.editObject.ForeColor = this.label5.BackColor;
            }

            if (this.mParent.mz.W && this.mParent.mz.x)
            {
                this.editObject.BackColor = this.lb4.BackColor;
            }

            // Both opacities are written as shown, including the placeholder 100 when the fill
            // opacity was never loaded.
            this.editObject.ForeColorOpacity = (int)this.txtLineTransparent.Value;
            this.editObject.BackColorOpacity = (int)this.txtFillTransparent.Value;

            this.editObject.Fill = this.chkFill.Checked;
            this.editObject.DoubleLine = this.chkDoubleLine.Checked;

            // Double-line widths are kept within limits: the first is clamped to 10–80, and the
            // second is cut so that the two sum to at most 90. With 60 and 40 the sum of 100 is
            // over 90, so the second becomes 30.
            this.editObject.DoubleLineWidth1 = (int)this.nudDoubleLineWidth1.Value;
            if (this.editObject.DoubleLineWidth1 < 10)
            {
                this.editObject.DoubleLineWidth1 = 10;
            }
            else if (this.editObject.DoubleLineWidth1 > 80)
            {
                this.editObject.DoubleLineWidth1 = 80;
            }

            this.editObject.DoubleLineWidth2 = (int)this.nudDoubleLineWidth2.Value;
            if ((this.editObject.DoubleLineWidth1 + this.editObject.DoubleLineWidth2) > 90)
            {
                this.editObject.DoubleLineWidth2 = 90 - this.editObject.DoubleLineWidth1;
            }

            // Written for every kind; it is false unless a Pen object loaded and kept it checked.
            this.editObject.ClosePenLine = this.chkClosePenLine.Checked;

            //设置线条虚线Dash线
            GetDashStyle();
            //设置线条起点样式
            GetStartLineCap();
            //设置线条终点样式
            GetEndLineCap();

            //设置线条连接段样式
            GetLineJoin();

            //箭头
            this.editObject.StartArrowCap = this.chkStartArrow.Checked;
            this.editObject.StartArrowCapFilled = this.chkStartArrowFill.Checked;
            // Arrow sizes are copied even when their boxes were disabled, so a polygon or pen
            // keeps whatever value the boxes last held.
            this.editObject.StartArrowCapSize = (int)this.startLeadSize.Value;

            this.editObject.EndArrowCap = this.chkEndArrow.Checked;
            this.editObject.EndArrowCapFilled = this.chkEndArrowFill.Checked;
            this.editObject.EndArrowCapSize = (int)this.endLeadSize.Value;

            double angle;
            // TryParse uses the current culture. Text the key filter lets through but that is not
            // a number, such as "-" or "1.2.3", or an empty box, leaves Angle unchanged.
            if (double.TryParse(this.txtLineAngle.Text, out angle))
            {
                this.editObject.Angle = (float)angle;
            }

            this.editObject.Notes = this.txtNotes.Text;
            // These enums are cast straight from the combo indexes, the inverse of how
            // SetFillType, SetHatchStyle and SetLinearGradientMode selected them; a combo with no
            // selection would give -1.
            this.editObject.BrushKind = (Gartavan.ImageKit.Win.KindOfBrush)(this.cboFillType.SelectedIndex);
            this.editObject.HatchStyle = (System.Drawing.Drawing2D.HatchStyle)(this.cboHatchStyle.SelectedIndex);
            this.editObject.LinearGradientMode = (System.Drawing.Drawing2D.LinearGradientMode)(this.cboLinearGradientMode.SelectedIndex);

            if (this.mParent.mz.aei && this.mParent.mz.aej)
            {
                // Alpha comes from the percent, so 100 gives 255 and 50 gives (int)127.5 = 127;
                // RGB comes from the swatch.
                this.editObject.CustomBrushColor1 = Color.FromArgb((int)(255 * (int)this.nudFillColor1.Value / 100.0), this.lbFillColor.BackColor);
            }
            if (this.mParent.mz.aek && this.mParent.mz.ael)
            {
                this.editObject.CustomBrushColor2 = Color.FromArgb((int)(255 * (int)this.nudFillColor2.Value / 100.0), this.lb18.BackColor);
            }

            string sFileName = this.txtFillImageFile.Text;
            // A non-empty text with no directory part is taken as the trimmed name Load displayed,
            // so the full name in oldImageFileName is written back, or "" if that field is null.
            // Any other text, such as a path picked with btnFillImageFile_Click or an empty box,
            // is stored as it stands.
            if (sFileName != "" && sFileName == System.IO.Path.GetFileName(sFileName))
            {
                if (this.oldImageFileName == null)
                {
                    this.editObject.ImageFileName = "";
                }
                else
                {
                    this.editObject.ImageFileName = this.oldImageFileName;
                }
            }
            else
            {
                this.editObject.ImageFileName = this.txtFillImageFile.Text;
            }

            //曲线张力
            this.editObject.CurveTension = (int)this.nudCurveTension.Value;

            // Hands the edited object to mParent.mz.uk, the same field whose Kind chose the
            // Polygon path in Load.
            this.mParent.mz.uk = editObject;
        }

        //取消按钮事件
        private void Cancel_Click(object sender, System.EventArgs e)
        {
        }

        //键盘事件
        private void TextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            //检查键盘输入的字符串
            if (((e.KeyChar >= '0') && (e.KeyChar <= '9')) || (e.KeyChar == 0x08) || (e.KeyChar == '-') || (e.KeyChar == '.'))
            {
                // Digits, backspace (0x08), '-' and '.' pass through; any other key is marked
                // handled so the box never receives it. Where '-' or '.' appear is not checked, so
                // parsing in OK_Click can still fail.
                return;
            }
            else
            {
                e.Handled = true;
            }
        }

        //线宽改变时更新箭头大小
        private void txtLineWidth_ValueChanged(object sender, System.EventArgs e)
        {
            // When mz.yu is positive, the arrow floors follow the new width. The chained
            // assignment sets Minimum first and then Value, so both sizes snap to the rounded
            // width × yu and drop any larger size chosen earlier; width 5 with yu 3 gives 15 for
            // both. With yu zero or below, the sizes are left alone.
            if (mParent.mz.yu > 0.0)
            {
                //设置箭头大小
                this.startLeadSize.Value = this.startLeadSize.Minimum = System.Convert.ToInt32(((int)this.txtLineWidth.Value * this.mParent.mz.yu));
                this.endLeadSize.Value = this.endLeadSize.Minimum = System.Convert.ToInt32(((int)this.txtLineWidth.Value * this.mParent.mz.yu));
            }
        }

        //关闭编辑框页面事件
        private void EditObjectDialog_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {

        }

        //SetFillType函数设置填充类型
        private void SetFillType()
        {
            // Four entries; the selected index is the numeric BrushKind, and OK_Click casts it
            // back, so the order must follow that numbering.
            this.cboFillType.Items.Add(ag.bgo());
            this.cboFillType.Items.Add(ag.bgp());
            this.cboFillType.Items.Add(ag.bgq());
            this.cboFillType.Items.Add(ag.bgr());

            // Convert.ToInt32 on the enum gives its underlying number; a value of 4 or more is out
            // of range for four items and makes this assignment throw.
            this.cboFillType.SelectedIndex = System.Convert.ToInt32(this.editObject.BrushKind);
        }

        //SetHatchStyle函数设置填充模式
        private void SetHatchStyle()
        {
            //添加填充图像模式
            this.cboHatchStyle.Items.Add(ag.bem());
            // Fifty-three entries, one for each System.Drawing HatchStyle value 0–52, so the
            // stored enum works directly as the index and OK_Click casts it back.
            this.cboHatchStyle.Items.Add(ag.ben());
            this.cboHatchStyle.Items.Add(ag.bep());
            this.cboHatchStyle.Items.Add(ag.beq());
            this.cboHatchStyle.Items.Add(ag.ber());
            this.cboHatchStyle.Items.Add(ag.bes());
            this.cboHatchStyle.Items.Add(ag.bet());
            this.cboHatchStyle.Items.Add(ag.beu());
            this.cboHatchStyle.Items.Add(ag.bev());
            this.cboHatchStyle.Items.Add(ag.bew());
            this.cboHatchStyle.Items.Add(ag.bex());
            this.cboHatchStyle.Items.Add(ag.bey());
            this.cboHatchStyle.Items.Add(ag.bez());
            this.cboHatchStyle.Items.Add(ag.bfa());
            this.cboHatchStyle.Items.Add(ag.bfb());
            this.cboHatchStyle.Items.Add(ag.bfc());
            this.cboHatchStyle.Items.Add(ag.bfd());
            this.cboHatchStyle.Items.Add(ag.bfe());
            this.cboHatchStyle.Items.Add(ag.bff());
            this.cboHatchStyle.Items.Add(ag.bfg());
            this.cboHatchStyle.Items.Add(ag.bfh());
            this.cboHatchStyle.Items.Add(ag.bfi());
            this.cboHatchStyle.Items.Add(ag.bfj());
            this.cboHatchStyle.Items.Add(ag.bfk());
            this.cboHatchStyle.Items.Add(ag.bfl());
            this.cboHatchStyle.Items.Add(ag.bfm());
            this.cboHatchStyle.Items.Add(ag.bfn());
            this.cboHatchStyle.Items.Add(ag.bfo());
            this.cboHatchStyle.Items.Add(ag.bfp());
            this.cboHatchStyle.Items.Add(ag.bfq());
            this.cboHatchStyle.Items.Add(ag.bfr());
            this.cboHatchStyle.Items.Add(ag.bfs());
            this.cboHatchStyle.Items.Add(ag.bft());
            this.cboHatchStyle.Items.Add(ag.bfu());
            this.cboHatchStyle.Items.Add(ag.bfv());
            this.cboHatchStyle.Items.Add(ag.bfw());
            this.cboHatchStyle.Items.Add(ag.bfx());
            this.cboHatchStyle.Items.Add(ag.bfy());
            this.cboHatchStyle.Items.Add(ag.bfz());
            this.cboHatchStyle.Items.Add(ag.bga());
            this.cboHatchStyle.Items.Add(ag.bgb());
            this.cboHatchStyle.Items.Add(ag.bgc());
            this.cboHatchStyle.Items.Add(ag.bgd());
            this.cboHatchStyle.Items.Add(ag.bge());
            this.cboHatchStyle.Items.Add(ag.bgf());
            this.cboHatchStyle.Items.Add(ag.bgg());
            this.cboHatchStyle.Items.Add(ag.bgh());
            this.cboHatchStyle.Items.Add(ag.bgi());
            this.cboHatchStyle.Items.Add(ag.bgj());
            this.cboHatchStyle.Items.Add(ag.bgk());
            this.cboHatchStyle.Items.Add(ag.bgl());
            this.cboHatchStyle.Items.Add(ag.bgm());
            this.cboHatchStyle.Items.Add(ag.bgn());

            this.cboHatchStyle.SelectedIndex = System.Convert.ToInt32(this.editObject.HatchStyle);
        }

        //SetLinearGradientMode函数设置线性渐变方向
        private void SetLinearGradientMode()
        {
            //添加渐变模式
            this.cboLinearGradientMode.Items.Add(ag.bem());
            // Four entries for LinearGradientMode's values 0–3 (Horizontal, Vertical,
            // ForwardDiagonal, BackwardDiagonal), each index equal to its value.
            this.cboLinearGradientMode.Items.Add(ag.ben());
            this.cboLinearGradientMode.Items.Add(ag.beo());
            this.cboLinearGradientMode.Items.Add(ag.bep());

            this.cboLinearGradientMode.SelectedIndex = System.Convert.ToInt32(this.editObject.LinearGradientMode);
        }

        //选择自定义填充颜色1
        private void btnFillColor1_Click(object sender, System.EventArgs e)
        {
            // Picks the RGB of the first custom brush swatch; its opacity stays in nudFillColor1,
            // and OK_Click combines the two.
            System.Windows.Forms.ColorDialog cdlg = new System.Windows.Forms.ColorDialog();
            int[] buff = new int[] { System.Drawing.ColorTranslator.ToWin32(this.lbFillColor.BackColor) };
            cdlg.CustomColors = buff;
            cdlg.Color = this.lbFillColor.BackColor;
            if (cdlg.ShowDialog() == DialogResult.OK)
            {
                this.lbFillColor.BackColor = cdlg.Color;
            }
            cdlg.Dispose();
        }

        //选择自定义填充颜色2
        private void btnFillColor2_Click(object sender, System.EventArgs e)
        {
            // Same for the second swatch, lb18, and its opacity box nudFillColor2.
            System.Windows.Forms.ColorDialog cdlg = new System.Windows.Forms.ColorDialog();
            int[] buff = new int[] { System.Drawing.ColorTranslator.ToWin32(this.lb18.BackColor) };
            cdlg.CustomColors = buff;
            cdlg.Color = this.lb18.BackColor;
            if (cdlg.ShowDialog() == DialogResult.OK)
            {
                this.lb18.BackColor = cdlg.Color;
            }
            cdlg.Dispose();
        }

        //选择填充图像文件
        private void btnFillImageFile_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            // The file filter string comes from ag.avs().
            ofd.Filter = ag.avs();
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // The chosen path goes into the box only when GetImageFileType(path, 0) returns
                // true; otherwise the box keeps its text.
                if (mParent.ImageFile.nativeFile.GetImageFileType(ofd.FileName, 0))
                {
                    this.txtFillImageFile.Text = ofd.FileName;
                }

                // After any accepted file dialog, mParent.OnError receives nativeFile.ErrorStatus
                // whether or not the path was taken; a cancelled dialog skips both steps.
                mParent.OnError(mParent.ImageFile.nativeFile.ErrorStatus);
            }
        }

        //释放组件
        protected override void Dispose(bool disposing)
        {
            // Disposes components only on an explicit Dispose call and only when it exists;
            // base.Dispose then releases the form itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //初始化组件
        private void InitializeComponent()
        {
            this.chkFill = new System.Windows.Forms.CheckBox();
            this.txtLineWidth = new System.Windows.Forms.NumericUpDown();
            this.lb1 = new System.Windows.Forms.Label();
            this.lb2 = new System.Windows.Forms.Label();
            this.lb3 = new System.Windows.Forms.Label();
            this.lb4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.OK = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.chkDoubleLine = new System.Windows.Forms.CheckBox();
            this.chkClosePenLine = new System.Windows.Forms.CheckBox();
            this.txtLineTransparent = new System.Windows.Forms.NumericUpDown();
            this.lb5 = new System.Windows.Forms.Label();
            this.txtFillTransparent = new System.Windows.Forms.NumericUpDown();
            this.lb6 = new System.Windows.Forms.Label();
            this.cboLineType = new System.Windows.Forms.ComboBox();
            this.lbLineType = new System.Windows.Forms.Label();
            this.cboStartLineStyle = new System.Windows.Forms.ComboBox();
            this.lbStartLineStyle = new System.Windows.Forms.Label();
            this.cboEndLineStyle = new System.Windows.Forms.ComboBox();
            this.lbEndLineStyle = new System.Windows.Forms.Label();
            this.cboLineJoin = new System.Windows.Forms.ComboBox();
            this.lbLineJoin = new System.Windows.Forms.Label();
            this.startLeadSize = new System.Windows.Forms.NumericUpDown();
            this.lb7 = new System.Windows.Forms.Label();
            this.endLeadSize = new System.Windows.Forms.NumericUpDown();
            this.lb8 = new System.Windows.Forms.Label();
            this.chkStartArrowFill = new System.Windows.Forms.CheckBox();
            this.chkEndArrowFill = new System.Windows.Forms.CheckBox();
            this.lb9 = new System.Windows.Forms.Label();
            this.lb19 = new System.Windows.Forms.Label();
            this.lb10 = new System.Windows.Forms.Label();
            this.lb27 = new System.Windows.Forms.Label();
            this.lb12 = new System.Windows.Forms.Label();
            this.lb14 = new System.Windows.Forms.Label();
            this.lb16 = new System.Windows.Forms.Label();
            this.txtLineAngle = new System.Windows.Forms.TextBox();
            this.chkStartArrow = new System.Windows.Forms.CheckBox();
            this.chkEndArrow = new System.Windows.Forms.CheckBox();
            this.lb11 = new System.Windows.Forms.Label();
            this.txtNotes = new System.Windows.Forms.RichTextBox();
            this.cboFillType = new System.Windows.Forms.ComboBox();
            this.lb15 = new System.Windows.Forms.Label();
            this.lbFillColor = new System.Windows.Forms.Label();
            this.lb17 = new System.Windows.Forms.Label();
            this.lb18 = new System.Windows.Forms.Label();
            this.lb13 = new System.Windows.Forms.Label();
            this.cboHatchStyle = new System.Windows.Forms.ComboBox();
            this.lb20 = new System.Windows.Forms.Label();
            this.cboLinearGradientMode = new System.Windows.Forms.ComboBox();
            this.lb21 = new System.Windows.Forms.Label();
            this.lb22 = new System.Windows.Forms.Label();
            this.txtFillImageFile = new System.Windows.Forms.RichTextBox();
            this.btnFillImageFile = new System.Windows.Forms.Button();
            this.lb23 = new System.Windows.Forms.Label();
            this.nudFillColor2 = new System.Windows.Forms.NumericUpDown();
            this.lb25 = new System.Windows.Forms.Label();
            this.lb24 = new System.Windows.Forms.Label();
            this.nudFillColor1 = new System.Windows.Forms.NumericUpDown();
            this.lb26 = new System.Windows.Forms.Label();
            this.lb30 = new System.Windows.Forms.Label();
            this.nudDoubleLineWidth1 = new System.Windows.Forms.NumericUpDown();
            this.lb28 = new System.Windows.Forms.Label();
            this.lb29 = new System.Windows.Forms.Label();
            this.nudDoubleLineWidth2 = new System.Windows.Forms.NumericUpDown();
            this.lb31 = new System.Windows.Forms.Label();
            this.nudCurveTension = new System.Windows.Forms.NumericUpDown();
            this.lbCurveTension = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.txtLineWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLineTransparent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFillTransparent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startLeadSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.endLeadSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFillColor2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFillColor1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDoubleLineWidth1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDoubleLineWidth2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCurveTension)).BeginInit();
            this.SuspendLayout();
            // 
            // chkFill
            // 
            this.chkFill.AutoSize = true;
            this.chkFill.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkFill.Location = new System.Drawing.Point(80, 186);
            this.chkFill.Name = ag.bam();
            this.chkFill.Size = new System.Drawing.Size(82, 21);
            this.chkFill.TabIndex = 149;
            this.chkFill.Text = ag.ban();
            //
            //txtLineWidth
            //
            this.txtLineWidth.Location = new System.Drawing.Point(204, 32);
            this.txtLineWidth.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            this.txtLineWidth.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.txtLineWidth.Name = ag.bao();
            this.txtLineWidth.Size = new System.Drawing.Size(54, 23);
            this.txtLineWidth.TabIndex = 148;
            this.txtLineWidth.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.txtLineWidth.ValueChanged += new System.EventHandler(this.txtLineWidth_ValueChanged);
            // 
            //lb1
            //
            this.lb1.Location = new System.Drawing.Point(76, 36);
            this.lb1.Name = ag.bap();
            this.lb1.Size = new System.Drawing.Size(132, 16);
            this.lb1.TabIndex = 147;
            this.lb1.Text = ag.baq();
            this.lb1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //lb2
            //
            this.lb2.Location = new System.Drawing.Point(76, 126);
            this.lb2.Name = ag.bar();
            this.lb2.Size = new System.Drawing.Size(132, 16);
            this.lb2.TabIndex = 146;
            this.lb2.Text = ag.bas();
            this.lb2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //lb3
            //
            this.lb3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lb3.Location = new System.Drawing.Point(76, 66);
            this.lb3.Name = ag.bat();
            this.lb3.Size = new System.Drawing.Size(132, 16);
            this.lb3.TabIndex = 145;
            this.lb3.Text = ag.bau();
            this.lb3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //lb4
            //
            this.lb4.BackColor = System.Drawing.Color.Silver;
            this.lb4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lb4.Location = new System.Drawing.Point(208, 122);
            this.lb4.Name = ag.bav();
            this.lb4.Size = new System.Drawing.Size(24, 23);
            this.lb4.TabIndex = 144;
            this.lb4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb4.Click += new System.EventHandler(this.btnFillColor_Click);
            // 
            //label5
            //
            this.label5.BackColor = System.Drawing.Color.Red;
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label5.Location = new System.Drawing.Point(208, 64);
            this.label5.Name = ag.baw();
            this.label5.Size = new System.Drawing.Size(24, 23);
            this.label5.TabIndex = 143;
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label5.Click += new System.EventHandler(this.btnLineColor_Click);
            // 
            //OK
            //
            this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK.Location = new System.Drawing.Point(248, 515);
            this.OK.Name = ag.bax();
            this.OK.Size = new System.Drawing.Size(80, 32);
            this.OK.TabIndex = 152;
            this.OK.Text = ag.bay();
            this.OK.UseVisualStyleBackColor = true;
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            //Cancel
            //
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(362, 515);
            this.Cancel.Name = ag.baz();
            this.Cancel.Size = new System.Drawing.Size(80, 32);
            this.Cancel.TabIndex = 153;
            this.Cancel.Text = ag.bba();
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            //chkDoubleLine
            //
            this.chkDoubleLine.AutoSize = true;
            this.chkDoubleLine.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkDoubleLine.Location = new System.Drawing.Point(80, 216);
            this.chkDoubleLine.Name = ag.bbb();
            this.chkDoubleLine.Size = new System.Drawing.Size(60, 21);
            this.chkDoubleLine.TabIndex = 161;
            this.chkDoubleLine.Text = ag.bbc();
            // 
            //chkClosePenLine
            //
            this.chkClosePenLine.AutoSize = true;
            this.chkClosePenLine.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkClosePenLine.Location = new System.Drawing.Point(80, 276);
            this.chkClosePenLine.Name = ag.bbd();
            this.chkClosePenLine.Size = new System.Drawing.Size(93, 21);
            this.chkClosePenLine.TabIndex = 162;
            this.chkClosePenLine.Text = ag.bbe();
            // 
            //txtLineTransparent
            //
            this.txtLineTransparent.Location = new System.Drawing.Point(208, 92);
            this.txtLineTransparent.Name = ag.bbf();
            this.txtLineTransparent.Size = new System.Drawing.Size(50, 23);
            this.txtLineTransparent.TabIndex = 165;
            this.txtLineTransparent.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            //lb5
            //
            this.lb5.Location = new System.Drawing.Point(76, 96);
            this.lb5.Name = ag.bbg();
            this.lb5.Size = new System.Drawing.Size(132, 16);
            this.lb5.TabIndex = 164;
            this.lb5.Text = ag.bbh();
            this.lb5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //txtFillTransparent
            //
            this.txtFillTransparent.Location = new System.Drawing.Point(208, 152);
            this.txtFillTransparent.Name = ag.bbi();
            this.txtFillTransparent.Size = new System.Drawing.Size(50, 23);
            this.txtFillTransparent.TabIndex = 167;
            this.txtFillTransparent.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            //lb6
            //
            this.lb6.Location = new System.Drawing.Point(76, 156);
            this.lb6.Name = ag.bbj();
            this.lb6.Size = new System.Drawing.Size(132, 16);
            this.lb6.TabIndex = 166;
            this.lb6.Text = ag.bbk();
            this.lb6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //cboLineType
            //
            this.cboLineType.FormattingEnabled = true;
            this.cboLineType.Location = new System.Drawing.Point(508, 32);
            this.cboLineType.Name = ag.bbl();
            this.cboLineType.Size = new System.Drawing.Size(136, 25);
            this.cboLineType.TabIndex = 172;
            // 
            //lbLineType
            //
            this.lbLineType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lbLineType.Location = new System.Drawing.Point(380, 36);
            this.lbLineType.Name = ag.bbm();
            this.lbLineType.Size = new System.Drawing.Size(132, 16);
            this.lbLineType.TabIndex = 173;
            this.lbLineType.Text = ag.bbn();
            this.lbLineType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //cboStartLineStyle
            //
            this.cboStartLineStyle.FormattingEnabled = true;
            this.cboStartLineStyle.Location = new System.Drawing.Point(508, 62);
            this.cboStartLineStyle.Name = ag.bbo();
            this.cboStartLineStyle.Size = new System.Drawing.Size(136, 25);
            this.cboStartLineStyle.TabIndex = 174;
            // 
            //lbStartLineStyle
            //
            this.lbStartLineStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lbStartLineStyle.Location = new System.Drawing.Point(380, 66);
            this.lbStartLineStyle.Name = ag.bsf();
            this.lbStartLineStyle.Size = new System.Drawing.Size(132, 16);
            this.lbStartLineStyle.TabIndex = 175;
            this.lbStartLineStyle.Text = ag.bbp();
            this.lbStartLineStyle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //cboEndLineStyle
            //
            this.cboEndLineStyle.FormattingEnabled = true;
            this.cboEndLineStyle.Location = new System.Drawing.Point(508, 92);
            this.cboEndLineStyle.Name = ag.bbq();
            this.cboEndLineStyle.Size = new System.Drawing.Size(136, 25);
            this.cboEndLineStyle.TabIndex = 176;
            // 
            //lbEndLineStyle
            //
            this.lbEndLineStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lbEndLineStyle.Location = new System.Drawing.Point(380, 96);
            this.lbEndLineStyle.Name = ag.bbr();
            this.lbEndLineStyle.Size = new System.Drawing.Size(132, 16);
            this.lbEndLineStyle.TabIndex = 177;
            this.lbEndLineStyle.Text = ag.bbs();
            this.lbEndLineStyle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //cboLineJoin
            //
            this.cboLineJoin.FormattingEnabled = true;
            this.cboLineJoin.Location = new System.Drawing.Point(508, 122);
            this.cboLineJoin.Name = ag.bbt();
            this.cboLineJoin.Size = new System.Drawing.Size(136, 25);
            this.cboLineJoin.TabIndex = 178;
            // 
            //lbLineJoin
            //
            this.lbLineJoin.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lbLineJoin.Location = new System.Drawing.Point(380, 126);
            this.lbLineJoin.Name = ag.bbu();
            this.lbLineJoin.Size = new System.Drawing.Size(132, 16);
            this.lbLineJoin.TabIndex = 179;
            this.lbLineJoin.Text = ag.bbv();
            this.lbLineJoin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //startLeadSize
            //
            this.startLeadSize.Location = new System.Drawing.Point(508, 212);
            this.startLeadSize.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            this.startLeadSize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.startLeadSize.Name = ag.bbw();
            this.startLeadSize.Size = new System.Drawing.Size(56, 23);
            this.startLeadSize.TabIndex = 183;
            this.startLeadSize.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            //lb7
            //
            this.lb7.ForeColor = System.Drawing.Color.Black;
            this.lb7.Location = new System.Drawing.Point(380, 216);
            this.lb7.Name = ag.bbx();
            this.lb7.Size = new System.Drawing.Size(132, 16);
            this.lb7.TabIndex = 182;
            this.lb7.Text = ag.bby();
            this.lb7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //endLeadSize
            //
            this.endLeadSize.Location = new System.Drawing.Point(508, 304);
            this.endLeadSize.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            this.endLeadSize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.endLeadSize.Name = ag.bbz();
            this.endLeadSize.Size = new System.Drawing.Size(56, 23);
            this.endLeadSize.TabIndex = 185;
            this.endLeadSize.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            //lb8
            //
            this.lb8.Location = new System.Drawing.Point(380, 306);
            this.lb8.Name = ag.bca();
            this.lb8.Size = new System.Drawing.Size(132, 16);
            this.lb8.TabIndex = 184;
            this.lb8.Text = ag.bcb();
            this.lb8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //chkStartArrowFill
            //
            this.chkStartArrowFill.AutoSize = true;
            this.chkStartArrowFill.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkStartArrowFill.Location = new System.Drawing.Point(384, 186);
            this.chkStartArrowFill.Name = ag.bcc();
            this.chkStartArrowFill.Size = new System.Drawing.Size(148, 21);
            this.chkStartArrowFill.TabIndex = 188;
            this.chkStartArrowFill.Text = ag.bcd();
            // 
            //chkEndArrowFill
            //
            this.chkEndArrowFill.AutoSize = true;
            this.chkEndArrowFill.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkEndArrowFill.Location = new System.Drawing.Point(384, 276);
            this.chkEndArrowFill.Name = ag.bce();
            this.chkEndArrowFill.Size = new System.Drawing.Size(148, 21);
            this.chkEndArrowFill.TabIndex = 189;
            this.chkEndArrowFill.Text = ag.bcf();
            // 
            //lb9
            //
            this.lb9.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lb9.Location = new System.Drawing.Point(77, 306);
            this.lb9.Name = ag.bcg();
            this.lb9.Size = new System.Drawing.Size(63, 17);
            this.lb9.TabIndex = 197;
            this.lb9.Text = ag.bch();
            this.lb9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //lb19
            //
            this.lb19.AutoSize = true;
            this.lb19.Location = new System.Drawing.Point(264, 36);
            this.lb19.Name = ag.bci();
            this.lb19.Size = new System.Drawing.Size(21, 17);
            this.lb19.TabIndex = 217;
            this.lb19.Text = ag.bcj();
            this.lb19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //lb10
            //
            this.lb10.AutoSize = true;
            this.lb10.Location = new System.Drawing.Point(568, 216);
            this.lb10.Name = ag.bck();
            this.lb10.Size = new System.Drawing.Size(21, 17);
            this.lb10.TabIndex = 218;
            this.lb10.Text = ag.bcj();
            this.lb10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //lb27
            //
            this.lb27.AutoSize = true;
            this.lb27.Location = new System.Drawing.Point(568, 308);
            this.lb27.Name = ag.bcl();
            this.lb27.Size = new System.Drawing.Size(21, 17);
            this.lb27.TabIndex = 219;
            this.lb27.Text = ag.bcj();
            this.lb27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //lb12
            //
            this.lb12.AutoSize = true;
            this.lb12.Location = new System.Drawing.Point(262, 96);
            this.lb12.Name = ag.bcm();
            this.lb12.Size = new System.Drawing.Size(19, 17);
            this.lb12.TabIndex = 220;
            this.lb12.Text = ag.bcn();
            this.lb12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //lb14
            //
            this.lb14.AutoSize = true;
            this.lb14.Location = new System.Drawing.Point(262, 156);
            this.lb14.Name = ag.bco();
            this.lb14.Size = new System.Drawing.Size(19, 17);
            this.lb14.TabIndex = 221;
            this.lb14.Text = ag.bcn();
            this.lb14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //lb16
            //
            this.lb16.AutoSize = true;
            this.lb16.Location = new System.Drawing.Point(171, 306);
            this.lb16.Name = ag.bcp();
            this.lb16.Size = new System.Drawing.Size(19, 17);
            this.lb16.TabIndex = 223;
            this.lb16.Text = ag.bcq();
            this.lb16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //txtLineAngle
            //
            this.txtLineAngle.Location = new System.Drawing.Point(117, 304);
            this.txtLineAngle.MaxLength = 6;
            this.txtLineAngle.Name = ag.bcr();
            this.txtLineAngle.Size = new System.Drawing.Size(52, 23);
            this.txtLineAngle.TabIndex = 224;
            this.txtLineAngle.Text = ag.ω();
            this.txtLineAngle.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtLineAngle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_KeyPress);
            // 
            //chkStartArrow
            // 
            this.chkStartArrow.AutoSize = true;
            this.chkStartArrow.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkStartArrow.Location = new System.Drawing.Point(384, 156);
            this.chkStartArrow.Name = ag.bcs();
            this.chkStartArrow.Size = new System.Drawing.Size(115, 21);
            this.chkStartArrow.TabIndex = 225;
            this.chkStartArrow.Text = ag.bct();
            // 
            //chkEndArrow
            // 
            this.chkEndArrow.AutoSize = true;
            this.chkEndArrow.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkEndArrow.Location = new System.Drawing.Point(384, 246);
            this.chkEndArrow.Name = ag.bsg();
            this.chkEndArrow.Size = new System.Drawing.Size(115, 21);
            this.chkEndArrow.TabIndex = 226;
            this.chkEndArrow.Text = ag.bcu();
            // 
            //lb11
            //
            this.lb11.AutoSize = true;
            this.lb11.Location = new System.Drawing.Point(147, 364);
            this.lb11.Name = ag.bcv();
            this.lb11.Size = new System.Drawing.Size(41, 17);
            this.lb11.TabIndex = 251;
            this.lb11.Text = ag.bcw();
            this.lb11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //txtNotes
            //
            this.txtNotes.Location = new System.Drawing.Point(147, 386);
            this.txtNotes.Name = ag.bcx();
            this.txtNotes.Size = new System.Drawing.Size(374, 100);
            this.txtNotes.TabIndex = 250;
            this.txtNotes.Text = "";
            // 
            //cboFillType
            // 
            this.cboFillType.FormattingEnabled = true;
            this.cboFillType.Location = new System.Drawing.Point(834, 57);
            this.cboFillType.Name = ag.bcy();
            this.cboFillType.Size = new System.Drawing.Size(136, 25);
            this.cboFillType.TabIndex = 252;
            // 
            //lb15
            // 
            this.lb15.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lb15.Location = new System.Drawing.Point(706, 63);
            this.lb15.Name = ag.bcz();
            this.lb15.Size = new System.Drawing.Size(132, 16);
            this.lb15.TabIndex = 253;
            this.lb15.Text = ag.bda();
            this.lb15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //lbFillColor
            // 
            this.lbFillColor.BackColor = System.Drawing.Color.Red;
            this.lbFillColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbFillColor.Location = new System.Drawing.Point(834, 120);
            this.lbFillColor.Name = ag.bdb();
            this.lbFillColor.Size = new System.Drawing.Size(24, 23);
            this.lbFillColor.TabIndex = 254;
            this.lbFillColor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lbFillColor.Click += new System.EventHandler(this.btnFillColor1_Click);
            // 
            //lb17
            // 
            this.lb17.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lb17.Location = new System.Drawing.Point(706, 123);
            this.lb17.Name = ag.bdc();
            this.lb17.Size = new System.Drawing.Size(132, 16);
            this.lb17.TabIndex = 255;
            this.lb17.Text = ag.bdd();
            this.lb17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //lb18
            // 
            this.lb18.BackColor = System.Drawing.Color.Red;
            this.lb18.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lb18.Location = new System.Drawing.Point(834, 149);
            this.lb18.Name = ag.bde();
            this.lb18.Size = new System.Drawing.Size(24, 23);
            this.lb18.TabIndex = 256;
            this.lb18.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb18.Click += new System.EventHandler(this.btnFillColor2_Click);
            // 
            //lb13
            // 
            this.lb13.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lb13.Location = new System.Drawing.Point(706, 153);
            this.lb13.Name = ag.bdf();
            this.lb13.Size = new System.Drawing.Size(132, 16);
            this.lb13.TabIndex = 257;
            this.lb13.Text = ag.bdg();
            this.lb13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //cboHatchStyle
            // 
            this.cboHatchStyle.FormattingEnabled = true;
            this.cboHatchStyle.Location = new System.Drawing.Point(834, 88);
            this.cboHatchStyle.Name = ag.bdh();
            this.cboHatchStyle.Size = new System.Drawing.Size(136, 25);
            this.cboHatchStyle.TabIndex = 258;
            // 
            //lb20
            // 
            this.lb20.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lb20.Location = new System.Drawing.Point(706, 94);
            this.lb20.Name = ag.bdi();
            this.lb20.Size = new System.Drawing.Size(132, 16);
            this.lb20.TabIndex = 259;
            this.lb20.Text = ag.bdj();
            this.lb20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //cboLinearGradientMode
            // 
            this.cboLinearGradientMode.FormattingEnabled = true;
            this.cboLinearGradientMode.Location = new System.Drawing.Point(834, 181);
            this.cboLinearGradientMode.Name = ag.bdk();
            this.cboLinearGradientMode.Size = new System.Drawing.Size(136, 25);
            this.cboLinearGradientMode.TabIndex = 272;
            // 
            //lb21
            // 
            this.lb21.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lb21.Location = new System.Drawing.Point(706, 185);
            this.lb21.Name = ag.bdl();
            this.lb21.Size = new System.Drawing.Size(132, 16);
            this.lb21.TabIndex = 273;
            this.lb21.Text = ag.bdm();
            this.lb21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //lb22
            // 
            this.lb22.AutoSize = true;
            this.lb22.Location = new System.Drawing.Point(706, 214);
            this.lb22.Name = ag.bdn();
            this.lb22.Size = new System.Drawing.Size(118, 17);
            this.lb22.TabIndex = 276;
            this.lb22.Text = ag.bdo();
            // 
            //txtFillImageFile
            // 
            this.txtFillImageFile.Location = new System.Drawing.Point(703, 234);
            this.txtFillImageFile.Multiline = false;
            this.txtFillImageFile.Name = ag.bdp();
            this.txtFillImageFile.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.txtFillImageFile.Size = new System.Drawing.Size(285, 22);
            this.txtFillImageFile.TabIndex = 275;
            this.txtFillImageFile.Text = "";
            // 
            //btnFillImageFile
            // 
            this.btnFillImageFile.Location = new System.Drawing.Point(994, 232);
            this.btnFillImageFile.Name = ag.bdq();
            this.btnFillImageFile.Size = new System.Drawing.Size(24, 24);
            this.btnFillImageFile.TabIndex = 274;
            this.btnFillImageFile.Text = ag.bdr();
            this.btnFillImageFile.UseVisualStyleBackColor = true;
            this.btnFillImageFile.Click += new System.EventHandler(this.btnFillImageFile_Click);
            // 
            //lb23
            // 
            this.lb23.AutoSize = true;
            this.lb23.Location = new System.Drawing.Point(984, 152);
            this.lb23.Name = ag.bds();
            this.lb23.Size = new System.Drawing.Size(19, 17);
            this.lb23.TabIndex = 315;
            this.lb23.Text = ag.bcn();
            this.lb23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //nudFillColor2
            // 
            this.nudFillColor2.Location = new System.Drawing.Point(930, 148);
            this.nudFillColor2.Name = ag.bdt();
            this.nudFillColor2.Size = new System.Drawing.Size(50, 23);
            this.nudFillColor2.TabIndex = 314;
            this.nudFillColor2.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            //lb25
            // 
            this.lb25.Location = new System.Drawing.Point(864, 152);
            this.lb25.Name = ag.bdu();
            this.lb25.Size = new System.Drawing.Size(66, 17);
            this.lb25.TabIndex = 313;
            this.lb25.Text = ag.bdv();
            this.lb25.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            //lb24
            // 
            this.lb24.AutoSize = true;
            this.lb24.Location = new System.Drawing.Point(984, 123);
            this.lb24.Name = ag.bdw();
            this.lb24.Size = new System.Drawing.Size(19, 17);
            this.lb24.TabIndex = 312;
            this.lb24.Text = ag.bcn();
            this.lb24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //nudFillColor1
            // 
            this.nudFillColor1.Location = new System.Drawing.Point(930, 119);
            this.nudFillColor1.Name = ag.bdx();
            this.nudFillColor1.Size = new System.Drawing.Size(50, 23);
            this.nudFillColor1.TabIndex = 311;
            this.nudFillColor1.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            //lb26
            // 
            this.lb26.Location = new System.Drawing.Point(864, 123);
            this.lb26.Name = ag.bdy();
            this.lb26.Size = new System.Drawing.Size(66, 17);
            this.lb26.TabIndex = 310;
            this.lb26.Text = ag.bdv();
            this.lb26.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            //lb30
            // 
            this.lb30.AutoSize = true;
            this.lb30.Location = new System.Drawing.Point(260, 218);
            this.lb30.Name = ag.bdz();
            this.lb30.Size = new System.Drawing.Size(19, 17);
            this.lb30.TabIndex = 318;
            this.lb30.Text = ag.bcn();
            this.lb30.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //nudDoubleLineWidth1
            // 
            this.nudDoubleLineWidth1.Location = new System.Drawing.Point(206, 214);
            this.nudDoubleLineWidth1.Maximum = new decimal(new int[] { 80, 0, 0, 0 });
            this.nudDoubleLineWidth1.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nudDoubleLineWidth1.Name = ag.bea();
            this.nudDoubleLineWidth1.Size = new System.Drawing.Size(50, 23);
            this.nudDoubleLineWidth1.TabIndex = 317;
            this.nudDoubleLineWidth1.Value = new decimal(new int[] { 30, 0, 0, 0 });
            // 
            //lb28
            // 
            this.lb28.Location = new System.Drawing.Point(173, 218);
            this.lb28.Name = ag.beb();
            this.lb28.Size = new System.Drawing.Size(33, 16);
            this.lb28.TabIndex = 316;
            this.lb28.Text = ag.bec();
            this.lb28.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //lb29
            // 
            this.lb29.AutoSize = true;
            this.lb29.Location = new System.Drawing.Point(259, 247);
            this.lb29.Name = ag.bed();
            this.lb29.Size = new System.Drawing.Size(19, 17);
            this.lb29.TabIndex = 321;
            this.lb29.Text = ag.bcn();
            this.lb29.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //nudDoubleLineWidth2
            // 
            this.nudDoubleLineWidth2.Location = new System.Drawing.Point(205, 243);
            this.nudDoubleLineWidth2.Maximum = new decimal(new int[] { 80, 0, 0, 0 });
            this.nudDoubleLineWidth2.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nudDoubleLineWidth2.Name = ag.bee();
            this.nudDoubleLineWidth2.Size = new System.Drawing.Size(50, 23);
            this.nudDoubleLineWidth2.TabIndex = 320;
            this.nudDoubleLineWidth2.Value = new decimal(new int[] { 30, 0, 0, 0 });
            // 
            //lb31
            // 
            this.lb31.Location = new System.Drawing.Point(172, 247);
            this.lb31.Name = ag.bef();
            this.lb31.Size = new System.Drawing.Size(33, 16);
            this.lb31.TabIndex = 319;
            this.lb31.Text = ag.beg();
            this.lb31.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //nudCurveTension
            // 
            this.nudCurveTension.Location = new System.Drawing.Point(310, 304);
            this.nudCurveTension.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nudCurveTension.Name = ag.beh();
            this.nudCurveTension.Size = new System.Drawing.Size(40, 23);
            this.nudCurveTension.TabIndex = 323;
            this.nudCurveTension.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            //lbCurveTension
            // 
            this.lbCurveTension.Location = new System.Drawing.Point(218, 306);
            this.lbCurveTension.Name = ag.bei();
            this.lbCurveTension.Size = new System.Drawing.Size(132, 16);
            this.lbCurveTension.TabIndex = 322;
            this.lbCurveTension.Text = ag.bej();
            this.lbCurveTension.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            //EditObjectDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1034, 577);
            this.Controls.Add(this.nudCurveTension);
            this.Controls.Add(this.lbCurveTension);
            this.Controls.Add(this.lb29);
            this.Controls.Add(this.nudDoubleLineWidth2);
            this.Controls.Add(this.lb31);
            this.Controls.Add(this.lb30);
            this.Controls.Add(this.nudDoubleLineWidth1);
            this.Controls.Add(this.lb28);
            this.Controls.Add(this.lb23);
            this.Controls.Add(this.nudFillColor2);
            this.Controls.Add(this.lb25);
            this.Controls.Add(this.lb24);
            this.Controls.Add(this.nudFillColor1);
            this.Controls.Add(this.lb26);
            this.Controls.Add(this.lb22);
            this.Controls.Add(this.txtFillImageFile);
            this.Controls.Add(this.btnFillImageFile);
            this.Controls.Add(this.cboLinearGradientMode);
            this.Controls.Add(this.lb21);
            this.Controls.Add(this.cboHatchStyle);
            this.Controls.Add(this.lb20);
            this.Controls.Add(this.lb18);
            this.Controls.Add(this.lb13);
            this.Controls.Add(this.lbFillColor);
            this.Controls.Add(this.lb17);
            this.Controls.Add(this.cboFillType);
            this.Controls.Add(this.lb15);
            this.Controls.Add(this.lb11);
            this.Controls.Add(this.txtNotes);
            this.Controls.Add(this.chkEndArrow);
            this.Controls.Add(this.chkStartArrow);
            this.Controls.Add(this.txtLineAngle);
            this.Controls.Add(this.lb16);
            this.Controls.Add(this.lb14);
            this.Controls.Add(this.lb12);
            this.Controls.Add(this.lb27);
            this.Controls.Add(this.lb10);
            this.Controls.Add(this.lb19);
            this.Controls.Add(this.lb4);
            this.Controls.Add(this.lb9);
            this.Controls.Add(this.chkEndArrowFill);
            this.Controls.Add(this.chkStartArrowFill);
            this.Controls.Add(this.endLeadSize);
            this.Controls.Add(this.lb8);
            this.Controls.Add(this.startLeadSize);
            this.Controls.Add(this.lb7);
            this.Controls.Add(this.cboLineJoin);
            this.Controls.Add(this.lbLineJoin);
            this.Controls.Add(this.cboEndLineStyle);
            this.Controls.Add(this.lbEndLineStyle);
            this.Controls.Add(this.cboStartLineStyle);
            this.Controls.Add(this.lbStartLineStyle);
            this.Controls.Add(this.cboLineType);
            this.Controls.Add(this.lbLineType);
            this.Controls.Add(this.txtFillTransparent);
            this.Controls.Add(this.lb6);
            this.Controls.Add(this.txtLineTransparent);
            this.Controls.Add(this.lb5);
            this.Controls.Add(this.chkClosePenLine);
            this.Controls.Add(this.chkDoubleLine);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.chkFill);
            this.Controls.Add(this.txtLineWidth);
            this.Controls.Add(this.lb1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lb3);
            this.Controls.Add(this.lb2);
            this.Font = new System.Drawing.Font(ag.bek(), 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = ag.bel();
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = ag.Ό();
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EditObjectDialog_FormClosed);
            this.Load += new System.EventHandler(this.EditObjectDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.txtLineWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtLineTransparent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtFillTransparent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startLeadSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.endLeadSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFillColor2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudFillColor1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDoubleLineWidth1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDoubleLineWidth2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCurveTension)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
