/*
 * Gives CEdit a second, short name for much of its editing state. Most members are properties
 * whose get and set go straight to one CEdit field, so code using either name reads and writes the
 * same value and nothing has to be kept in step. The rest are plain fields, a few with initial
 * values, and private state grouped by the routines that use it. tr builds its EditXmlSerializer
 * from _ik on first read and then keeps it, while ts reads _ik.mapper on every access, so
 * assigning a new ImageKit through tp changes what ts returns but does not rebuild a serializer
 * already made.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CropTools;

namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// The short field names the editor files use, each joined to the field CEdit.cs declares for it
    /// (one storage), and the fields that CEdit.cs has no slot for.
    /// </summary>
    public partial class CEdit
    {
        /// <summary>
        /// Each property in this run forwards to the next workBool field in order, from aam
        /// (workBool15) to abb (workBool29). The exception is aav, which uses InstTxt, so the
        /// letters and the slot numbers shift by one after aau. Look up the accessor rather than
        /// count letters to find a property's field.
        /// </summary>
        internal bool aam { get { return workBool15; } set { workBool15 = value; } }
        internal bool aan { get { return workBool16; } set { workBool16 = value; } }
        internal bool aao { get { return workBool17; } set { workBool17 = value; } }
        internal bool aap { get { return workBool18; } set { workBool18 = value; } }
        internal bool aaq { get { return workBool19; } set { workBool19 = value; } }
        internal bool aar { get { return workBool20; } set { workBool20 = value; } }
        internal bool aas { get { return workBool21; } set { workBool21 = value; } }
        internal bool aat { get { return workBool22; } set { workBool22 = value; } }
        internal bool aau { get { return workBool23; } set { workBool23 = value; } }
        /// <summary>
        /// Setting aav writes InstTxt itself, the same value any CEdit code reading InstTxt sees;
        /// it is not one of the numbered work flags.
        /// </summary>
        internal bool aav { get { return InstTxt; } set { InstTxt = value; } }
        internal bool aaw { get { return workBool24; } set { workBool24 = value; } }
        internal bool aax { get { return workBool25; } set { workBool25 = value; } }
        internal bool aay { get { return workBool26; } set { workBool26 = value; } }
        internal bool aaz { get { return workBool27; } set { workBool27 = value; } }
        internal bool aba { get { return workBool28; } set { workBool28 = value; } }
        internal bool abb { get { return workBool29; } set { workBool29 = value; } }
        /// <summary>
        /// These map the use* shape and colour flags one to one, and each is an independent bool.
        /// Turning one on through its property does not turn another off, and no rule that only one
        /// shape is active at a time is enforced by these accessors.
        /// </summary>
        internal bool abc { get { return useText; } set { useText = value; } }
        internal bool abd { get { return imageOnly; } set { imageOnly = value; } }
        internal bool abe { get { return useImage; } set { useImage = value; } }
        internal bool abf { get { return useRectangle; } set { useRectangle = value; } }
        internal bool abg { get { return useLine; } set { useLine = value; } }
        internal bool abh { get { return useEllipse; } set { useEllipse = value; } }
        internal bool abk { get { return useStamp; } set { useStamp = value; } }
        internal bool abl { get { return useFillColor; } set { useFillColor = value; } }
        internal bool abm { get { return useColor; } set { useColor = value; } }
        internal bool abn { get { return useCircle; } set { useCircle = value; } }
        internal bool abo { get { return useSquare; } set { useSquare = value; } }
        /// <summary>
        /// The featureFlag numbers in this run are not consecutive (01, 03, 06, 08, ...), and
        /// others such as featureFlag13, 16 and 36 to 48 are reached through properties further
        /// down. Letter order says nothing about which flag a property reaches.
        /// </summary>
        internal bool abu { get { return featureFlag01; } set { featureFlag01 = value; } }
        internal bool abx { get { return featureFlag03; } set { featureFlag03 = value; } }
        /// <summary>
        /// aby returns the array object itself: writing an element through aby changes workArray1's
        /// contents, and assigning aby replaces the array workArray1 refers to.
        /// </summary>
        internal int[] aby { get { return workArray1; } set { workArray1 = value; } }
        internal bool ach { get { return featureFlag06; } set { featureFlag06 = value; } }
        internal bool acj { get { return featureFlag08; } set { featureFlag08 = value; } }
        internal bool ack { get { return featureFlag09; } set { featureFlag09 = value; } }
        internal bool acq { get { return featureFlag10; } set { featureFlag10 = value; } }
        internal bool act { get { return featureFlag11; } set { featureFlag11 = value; } }
        internal bool acu { get { return featureFlag12; } set { featureFlag12 = value; } }
        internal bool acy { get { return featureFlag14; } set { featureFlag14 = value; } }
        internal bool acz { get { return featureFlag15; } set { featureFlag15 = value; } }
        internal bool adc { get { return featureFlag17; } set { featureFlag17 = value; } }
        internal bool ade { get { return featureFlag19; } set { featureFlag19 = value; } }
        internal bool adf { get { return featureFlag20; } set { featureFlag20 = value; } }
        internal bool adk { get { return featureFlag23; } set { featureFlag23 = value; } }
        internal bool adl { get { return featureFlag24; } set { featureFlag24 = value; } }
        internal bool adm { get { return featureFlag25; } set { featureFlag25 = value; } }
        internal bool adw { get { return featureFlag35; } set { featureFlag35 = value; } }
        /// <summary>
        /// Color is a struct, so these getters return copies; the only way to change a hatch colour
        /// is to assign a whole Color through the property.
        /// </summary>
        internal Color adz { get { return hatchForeColor; } set { hatchForeColor = value; } }
        internal Color aea { get { return hatchBackColor; } set { hatchBackColor = value; } }
        internal bool aeq { get { return featureFlag49; } set { featureFlag49 = value; } }
        /// <summary>
        /// aer to aex reach workInt4 to workInt8 in order. aes and aeu, which fall between them
        /// alphabetically, are separate Color fields further down and share no storage with these
        /// ints.
        /// </summary>
        internal int aer { get { return workInt4; } set { workInt4 = value; } }
        internal int aet { get { return workInt5; } set { workInt5 = value; } }
        internal int aev { get { return workInt6; } set { workInt6 = value; } }
        internal int aew { get { return workInt7; } set { workInt7 = value; } }
        internal int aex { get { return workInt8; } set { workInt8 = value; } }
        internal bool afq { get { return optionFlag10; } set { optionFlag10 = value; } }
        internal bool afs { get { return optionFlag11; } set { optionFlag11 = value; } }
        internal bool aft { get { return optionFlag12; } set { optionFlag12 = value; } }
        internal bool afx { get { return optionFlag13; } set { optionFlag13 = value; } }
        internal Color afz { get { return mouseOnMetaClipColor; } set { mouseOnMetaClipColor = value; } }
        /// <summary>
        /// The backup colour and its alpha live in two fields, so saving or restoring one through
        /// aga or agb leaves the other untouched.
        /// </summary>
        internal Color aga { get { return backupColor; } set { backupColor = value; } }
        internal int agb { get { return backupColorAlpha; } set { backupColorAlpha = value; } }
        internal bool agn { get { return optionFlag20; } set { optionFlag20 = value; } }
        internal bool ago { get { return optionFlag21; } set { optionFlag21 = value; } }
        internal bool agp { get { return optionFlag22; } set { optionFlag22 = value; } }
        /// <summary>
        /// tp replaces the ImageKit held in _ik, which ts consults on every read.
        /// </summary>
        internal ImageKit tp { get { return _ik; } set { _ik = value; } }
        /// <summary>
        /// Assigning tx replaces the list instance in editObjects, and anyone still holding the old
        /// list keeps seeing it. Add or Remove through tx changes the one list that the field and
        /// every holder of that reference share.
        /// </summary>
        internal List<EDIT_OBJECT> tx { get { return editObjects; } set { editObjects = value; } }
        /// <summary>
        /// ty is one point list and tz a list of such lists. Adding ty to tz stores the reference,
        /// so a later change to ty shows up inside tz unless a new list is assigned to ty first.
        /// </summary>
        internal List<Point> ty { get { return tempCurvePoints; } set { tempCurvePoints = value; } }
        internal List<List<Point>> tz { get { return curvePointsList; } set { curvePointsList = value; } }
        internal bool ua { get { return polylineFlag; } set { polylineFlag = value; } }
        /// <summary>
        /// ub to ue reach xx, yy, x2 and y2, and ug to uj reach the separate DrawPoint fields. The
        /// two sets are distinct storage, so updating one pair does not move the other.
        /// </summary>
        internal int ub { get { return xx; } set { xx = value; } }
        internal int uc { get { return yy; } set { yy = value; } }
        internal int ud { get { return x2; } set { x2 = value; } }
        internal int ue { get { return y2; } set { y2 = value; } }
        /// <summary>
        /// uf holds drawAngle as a float, while vf, vj to vl and wc to we are doubles, so moving a
        /// value from one of those into uf needs an explicit cast.
        /// </summary>
        internal float uf { get { return drawAngle; } set { drawAngle = value; } }
        internal int ug { get { return xDrawPoint; } set { xDrawPoint = value; } }
        internal int uh { get { return yDrawPoint; } set { yDrawPoint = value; } }
        internal int ui { get { return x2DrawPoint; } set { x2DrawPoint = value; } }
        internal int uj { get { return y2DrawPoint; } set { y2DrawPoint = value; } }
        /// <summary>
        /// uk and xp reach selectedObject and selectedObjectNumber, two independent fields; setting
        /// one here does not update the other.
        /// </summary>
        internal EDIT_OBJECT uk { get { return selectedObject; } set { selectedObject = value; } }
        /// <summary>
        /// Point, Rectangle and RectangleF are structs, so ul and the other struct properties (um,
        /// un, uq, vi, vw, yn) hand back a copy. Writing ul.X = 5 does not compile; build a new
        /// value and assign it to the property instead.
        /// </summary>
        internal Point ul { get { return moused_on_control; } set { moused_on_control = value; } }
        /// <summary>
        /// um holds float bounds and un integer bounds for the cursor; they are separate fields and
        /// neither is derived from the other here.
        /// </summary>
        internal RectangleF um { get { return m_CursorBounds; } set { m_CursorBounds = value; } }
        internal Rectangle un { get { return m_CursorRect; } set { m_CursorRect = value; } }
        internal bool uo { get { return m_bDownLine; } set { m_bDownLine = value; } }
        internal Rectangle uq { get { return selectedRect; } set { selectedRect = value; } }
        /// <summary>
        /// ur exposes the multiSelected list object itself, so changes made through it are seen
        /// through the field. Assigning null to ur leaves multiSelected null for every reader.
        /// </summary>
        internal List<int> ur { get { return multiSelected; } set { multiSelected = value; } }
        internal bool ut { get { return histFlag; } set { histFlag = value; } }
        internal bool uu { get { return histAllScreenFlag; } set { histAllScreenFlag = value; } }
        internal int ux { get { return resize_tick; } set { resize_tick = value; } }
        internal bool uy { get { return editMoveRotateFlag; } set { editMoveRotateFlag = value; } }
        internal bool uz { get { return insideMoveFlag; } set { insideMoveFlag = value; } }
        internal bool va { get { return kindOfOperation; } set { kindOfOperation = value; } }
        /// <summary>
        /// vc to vl reach the generic work fields, with vd (cropDefaultRect) declared further down
        /// between them alphabetically; the names do not say what each slot holds at a given
        /// moment.
        /// </summary>
        internal int vc { get { return workInt1; } set { workInt1 = value; } }
        internal float ve { get { return workFloat1; } set { workFloat1 = value; } }
        internal double vf { get { return workDouble1; } set { workDouble1 = value; } }
        internal float vg { get { return workFloat2; } set { workFloat2 = value; } }
        internal float vh { get { return workFloat3; } set { workFloat3 = value; } }
        internal PointF vi { get { return workPointF1; } set { workPointF1 = value; } }
        internal double vj { get { return workDouble2; } set { workDouble2 = value; } }
        internal double vk { get { return workDouble3; } set { workDouble3 = value; } }
        internal double vl { get { return workDouble4; } set { workDouble4 = value; } }
        /// <summary>
        /// The ten cursor properties each forward to their own Cursor field. Assigning a new cursor
        /// only swaps the reference and does not dispose the one it replaces.
        /// </summary>
        internal Cursor vm { get { return rotationL_cursor; } set { rotationL_cursor = value; } }
        internal Cursor vn { get { return rotationR_cursor; } set { rotationR_cursor = value; } }
        internal Cursor vo { get { return rotationL_cursor2; } set { rotationL_cursor2 = value; } }
        internal Cursor vp { get { return rotationR_cursor2; } set { rotationR_cursor2 = value; } }
        internal Cursor vq { get { return rotationL_large; } set { rotationL_large = value; } }
        internal Cursor vr { get { return rotationR_large; } set { rotationR_large = value; } }
        internal Cursor vs { get { return rotationL_large2; } set { rotationL_large2 = value; } }
        internal Cursor vt { get { return rotationR_large2; } set { rotationR_large2 = value; } }
        internal Cursor vu { get { return hand_cursor1; } set { hand_cursor1 = value; } }
        internal Cursor vv { get { return hand_cursor2; } set { hand_cursor2 = value; } }
        /// <summary>
        /// vw and the wn/wo pair are separate fields: changing backScreenRect does not update
        /// backScreenWidthX4 or backScreenHeight, and the reverse holds too.
        /// </summary>
        internal Rectangle vw { get { return backScreenRect; } set { backScreenRect = value; } }
        internal bool vx { get { return calcInsidePoint; } set { calcInsidePoint = value; } }
        internal bool vy { get { return InstLine; } set { InstLine = value; } }
        internal bool vz { get { return move_doing; } set { move_doing = value; } }
        internal bool wa { get { return copy_doing; } set { copy_doing = value; } }
        /// <summary>
        /// wb forwards the RichTextBox reference; assigning a new control here neither adds it to a
        /// form nor removes the previous one.
        /// </summary>
        internal RichTextBox wb { get { return textBox; } set { textBox = value; } }
        internal double wc { get { return distance; } set { distance = value; } }
        internal double wd { get { return plot_y_rotation; } set { plot_y_rotation = value; } }
        internal double we { get { return plot_x_rotation; } set { plot_x_rotation = value; } }
        /// <summary>
        /// wf and agj are two distinct ContextMenuStrip slots: wf forwards to contextMenu, while
        /// agj is a plain field of its own.
        /// </summary>
        internal ContextMenuStrip wf { get { return contextMenu; } set { contextMenu = value; } }
        internal string wg { get { return workString1; } set { workString1 = value; } }
        /// <summary>
        /// wh and wi hand out the undo and redo stacks as lists whose entries are themselves lists
        /// of edit objects. The accessors copy nothing, so whatever is pushed or popped through
        /// them is exactly what the stacks hold.
        /// </summary>
        internal List<List<EDIT_OBJECT>> wh { get { return undoStack; } set { undoStack = value; } }
        internal List<List<EDIT_OBJECT>> wi { get { return redoStack; } set { redoStack = value; } }
        internal bool wj { get { return undoRun; } set { undoRun = value; } }
        /// <summary>
        /// wk and wl reach imageList and thumbList as two separate lists; nothing here keeps them
        /// the same length or in the same order.
        /// </summary>
        internal List<IMAGE_ARRAY> wk { get { return imageList; } set { imageList = value; } }
        internal List<Image> wl { get { return thumbList; } set { thumbList = value; } }
        internal bool wm { get { return display_all_change; } set { display_all_change = value; } }
        internal int wn { get { return backScreenWidthX4; } set { backScreenWidthX4 = value; } }
        internal int wo { get { return backScreenHeight; } set { backScreenHeight = value; } }
        /// <summary>
        /// wq forwards the KindOfEdit value only. tempEditKindChanged and KindChanged, reached
        /// through ze and zy, are not touched by assigning wq.
        /// </summary>
        internal KindOfEdit wq { get { return editKind; } set { editKind = value; } }
        internal int wr { get { return penWidth; } set { penWidth = value; } }
        /// <summary>
        /// The fore colour and its alpha sit in two fields, foreColor behind wt and foreAlpha
        /// behind xt, so changing one through its property leaves the other as it was.
        /// </summary>
        internal Color wt { get { return foreColor; } set { foreColor = value; } }
        internal bool wz { get { return showDialogOnDoubleClick; } set { showDialogOnDoubleClick = value; } }
        internal bool xe { get { return drawingImageAspectRatio; } set { drawingImageAspectRatio = value; } }
        internal string xf { get { return text; } set { text = value; } }
        internal bool xn { get { return border; } set { border = value; } }
        internal int xp { get { return selectedObjectNumber; } set { selectedObjectNumber = value; } }
        internal int xt { get { return foreAlpha; } set { foreAlpha = value; } }
        internal int xv { get { return drawingShapeAlpha; } set { drawingShapeAlpha = value; } }
        internal bool xy { get { return drawingTextUnLimitSize; } set { drawingTextUnLimitSize = value; } }
        internal bool xz { get { return drawingTextPile; } set { drawingTextPile = value; } }
        /// <summary>
        /// Each arrow property reaches its own field: yf, yg, yi, yj and yl are flags, and yh, yk
        /// and ym are int lengths. Nothing here checks that a length is positive or ties it to any
        /// flag.
        /// </summary>
        internal bool yf { get { return drawingArrowShape; } set { drawingArrowShape = value; } }
        internal bool yg { get { return drawingArrowShapeStart; } set { drawingArrowShapeStart = value; } }
        internal int yh { get { return drawingArrowShapeLength; } set { drawingArrowShapeLength = value; } }
        internal bool yi { get { return drawingArrowShapeEnd; } set { drawingArrowShapeEnd = value; } }
        internal bool yj { get { return drawingArrowShapeFlag2; } set { drawingArrowShapeFlag2 = value; } }
        internal int yk { get { return drawingArrowShapeLength2; } set { drawingArrowShapeLength2 = value; } }
        internal bool yl { get { return drawingArrowShapeFlag3; } set { drawingArrowShapeFlag3 = value; } }
        internal int ym { get { return drawingArrowShapeLength3; } set { drawingArrowShapeLength3 = value; } }
        internal Point yn { get { return mouseBlockPoint; } set { mouseBlockPoint = value; } }
        /// <summary>
        /// yo and yr reach the two movePositionToInsideClip flags, one suffixed Annotation and one
        /// Zoom, which are kept independently.
        /// </summary>
        internal bool yo { get { return movePositionToInsideClip_Annotation; } set { movePositionToInsideClip_Annotation = value; } }
        internal bool yr { get { return movePositionToInsideClip_Zoom; } set { movePositionToInsideClip_Zoom = value; } }
        internal double yu { get { return drawingWidthOnZoom; } set { drawingWidthOnZoom = value; } }
        /// <summary>
        /// yw holds a Form reference; assigning it neither shows nor closes any form.
        /// </summary>
        internal Form yw { get { return minimum_editForm; } set { minimum_editForm = value; } }
        /// <summary>
        /// zb to zg, like zi to zz and aae below, reach workBool3 to workBool14 in order, mixed
        /// with other flags (tempEditKindChanged, insertMode, move_y_flag, polyDrawCurveFlag,
        /// KindChanged). Here too the letters do not give the slot number.
        /// </summary>
        internal bool zb { get { return workBool3; } set { workBool3 = value; } }
        internal bool zc { get { return workBool4; } set { workBool4 = value; } }
        internal bool zd { get { return workBool5; } set { workBool5 = value; } }
        internal bool ze { get { return tempEditKindChanged; } set { tempEditKindChanged = value; } }
        internal bool zf { get { return insertMode; } set { insertMode = value; } }
        internal bool zg { get { return workBool6; } set { workBool6 = value; } }

        internal bool aae { get { return workBool14; } set { workBool14 = value; } }
        internal bool aaf { get { return move_y_flag; } set { move_y_flag = value; } }
        /// <summary>
        /// abr, abs and, further down, abt extend the use* flags listed earlier, each with its own
        /// field.
        /// </summary>
        internal bool abr { get { return useRoundRectangle; } set { useRoundRectangle = value; } }
        internal bool abs { get { return useArrowLine; } set { useArrowLine = value; } }
        /// <summary>
        /// aed to aep reach featureFlag36 to featureFlag48 one for one and in order, so here,
        /// unlike the earlier featureFlag run, counting letters does give the number.
        /// </summary>
        internal bool aed { get { return featureFlag36; } set { featureFlag36 = value; } }
        internal bool aee { get { return featureFlag37; } set { featureFlag37 = value; } }
        internal bool aef { get { return featureFlag38; } set { featureFlag38 = value; } }
        internal bool aeg { get { return featureFlag39; } set { featureFlag39 = value; } }
        internal bool aeh { get { return featureFlag40; } set { featureFlag40 = value; } }
        internal bool aei { get { return featureFlag41; } set { featureFlag41 = value; } }
        internal bool aej { get { return featureFlag42; } set { featureFlag42 = value; } }
        internal bool aek { get { return featureFlag43; } set { featureFlag43 = value; } }
        internal bool ael { get { return featureFlag44; } set { featureFlag44 = value; } }
        internal bool aem { get { return featureFlag45; } set { featureFlag45 = value; } }
        internal bool aen { get { return featureFlag46; } set { featureFlag46 = value; } }
        internal bool aeo { get { return featureFlag47; } set { featureFlag47 = value; } }
        internal bool aep { get { return featureFlag48; } set { featureFlag48 = value; } }
        internal bool zi { get { return workBool7; } set { workBool7 = value; } }
        internal bool zo { get { return workBool8; } set { workBool8 = value; } }
        internal bool zr { get { return workBool9; } set { workBool9 = value; } }
        internal bool zs { get { return workBool10; } set { workBool10 = value; } }
        internal bool zu { get { return workBool11; } set { workBool11 = value; } }
        /// <summary>
        /// zv and zw reach polyDrawCurveFlag and polyDrawCurveFlag2, two separate fields.
        /// </summary>
        internal bool zv { get { return polyDrawCurveFlag; } set { polyDrawCurveFlag = value; } }
        internal bool zw { get { return polyDrawCurveFlag2; } set { polyDrawCurveFlag2 = value; } }
        internal bool zx { get { return workBool12; } set { workBool12 = value; } }
        internal bool zy { get { return KindChanged; } set { KindChanged = value; } }
        internal bool zz { get { return workBool13; } set { workBool13 = value; } }
        /// <summary>Flags the line property dialog (aa.B) reads: which of its items are shown and editable.</summary>
        internal bool aaa, aab, aac, aad, zh, zj, zk;
        /// <summary>
        /// These plain fields carry no initialiser, so unless a constructor sets them they begin
        /// false. C# names are case-sensitive, so Y and y, Z and z, W and w, and X and x are
        /// distinct fields (Y, Z and z here, V to y further down). A slip in case compiles against
        /// the wrong flag rather than failing.
        /// </summary>
        internal bool zl, zm, zn, zp, zq, zt, Y, Z;
        internal bool z;

        /// <summary>Coordinate mapping between the control and the image: the control's own mapper.</summary>
        internal CoordinateMapper ts { get { return _ik.mapper; } }

        /// <summary>Annotation XML writer/reader, line property dialog.</summary>
        internal EditXmlSerializer tr
        {
            // Because creation waits for the first read, tr should only be read once _ik refers to
            // the ImageKit the serializer is meant to use.
            get
            {
                if (xmlSerializer == null) xmlSerializer = new EditXmlSerializer(_ik);
                return xmlSerializer;
            }
        }
        /// <summary>
        /// Only the tr getter is shown assigning this field, so code that needs the serializer
        /// should read tr, which creates it when missing, rather than this field directly.
        /// </summary>
        private EditXmlSerializer xmlSerializer;
        /// <summary>
        /// tt is a plain field with no initialiser, so it is null until something assigns it.
        /// </summary>
        internal aa.B tt;
        /// <summary>Group-resize frame (acb), its start size and position (acc..acf), aspect ratio (aci).</summary>
        internal Rectangle acb { get { return workRect1; } set { workRect1 = value; } }
        /// <summary>
        /// These ints and the double have no initialiser and start at zero unless set; nothing here
        /// keeps them in step with the rectangle behind acb.
        /// </summary>
        internal int acc, acd, ace, acf;
        internal double aci;
        /// <summary>
        /// abq and aec are plain strings with no initialiser, so they start as null rather than as
        /// an empty string.
        /// </summary>
        internal string abq;
        internal double abz;
        /// <summary>
        /// acg is given an empty list in its declaration, so code can Add to it straight away;
        /// assigning null to the field removes that guarantee.
        /// </summary>
        internal List<float> acg = new List<float>();
        internal double acm;
        internal List<List<Point>> aco { get { return workPointLists1; } set { workPointLists1 = value; } }
        internal List<List<Point>> acp { get { return workPointLists2; } set { workPointLists2 = value; } }
        internal int acw;
        /// <summary>
        /// adg holds a list of int lists, while adh and adi go one level deeper with lists of lists
        /// of int lists. The three are separate fields, and nothing here checks that their outer
        /// counts match.
        /// </summary>
        internal List<List<int>> adg { get { return global_angle; } set { global_angle = value; } }
        internal List<List<List<int>>> adh { get { return global_xx; } set { global_xx = value; } }
        internal List<List<List<int>>> adi { get { return global_yy; } set { global_yy = value; } }
        internal int adj;
        internal string aec;
        /// <summary>
        /// aes, aeu and aey carry no initialiser, so unless assigned they hold default(Color),
        /// which is Color.Empty rather than black.
        /// </summary>
        internal Color aes;
        internal Color aeu;
        internal Color aey;
        /// <summary>
        /// Setting afy only swaps the Image reference in workImage; this setter does not dispose
        /// the previous image.
        /// </summary>
        internal Image afy { get { return workImage; } set { workImage = value; } }
        internal int agc;
        internal int agd;
        internal int age;
        internal int agf;
        internal int agg;
        internal ContextMenuStrip agj;
        /// <summary>Save writes only the selected objects (CEdit.DrawAndSelect SaveAnnotationSelectedObjects).</summary>
        internal bool abp;
        /// <summary>Read corrects the font size of documents without a border-shape entry.</summary>
        internal bool abt { get { return useArrowCurve; } set { useArrowCurve = value; } }
        /// <summary>
        /// acx, adb, agh and agi reach featureFlag13, featureFlag16, optionFlag14 and optionFlag15,
        /// filling gaps left in the earlier runs.
        /// </summary>
        internal bool acx { get { return featureFlag13; } set { featureFlag13 = value; } }
        internal bool adb { get { return featureFlag16; } set { featureFlag16 = value; } }
        internal bool agh { get { return optionFlag14; } set { optionFlag14 = value; } }
        internal bool agi { get { return optionFlag15; } set { optionFlag15 = value; } }
        /// <summary>
        /// vd reaches cropDefaultRect as a RectangleF; as with the other struct properties, assign
        /// a whole new rectangle rather than changing one member.
        /// </summary>
        internal RectangleF vd { get { return cropDefaultRect; } set { cropDefaultRect = value; } }
        /// <summary>
        /// acl, acr and acs return the array objects themselves, so element writes reach the
        /// backing arrays, while assignment replaces them.
        /// </summary>
        internal float[] acl { get { return workFloatArray1; } set { workFloatArray1 = value; } }
        internal PointF acn { get { return workPointF2; } set { workPointF2 = value; } }
        internal int[] acr { get { return workArray2; } set { workArray2 = value; } }
        internal int[] acs { get { return workArray3; } set { workArray3 = value; } }
        internal int acv;
        internal float ada;
        internal int afa;
        /// <summary>Backing flags of the TextDialog ForeColor/BackColor/BorderColor Visible/Enabled properties (CEdit.Bounds).</summary>
        internal bool V, w, W, x, X, y;

        // State that only CEdit.ContinueDraw's commit and frame routines keep.
        private RectangleF innerRectangle;
        /// <summary>
        /// These private fields have no initialiser, so unless a constructor sets them they begin
        /// at false, zero or an empty RectangleF, and a read before any assignment sees those
        /// defaults.
        /// </summary>
        private double widthAngle, heightAngle;
        private float boundLeft, boundTop, boundRight, boundBottom;
        private bool isTextEditing, isCreating, isMouseMoved, isDrawing;
        private int assistantMode;
        private bool hasBackgroundImage;
        /// <summary>
        /// textEffectEnabled has no setter and reads aeq, so it always mirrors featureFlag49; to
        /// change it, set aeq.
        /// </summary>
        private bool textEffectEnabled { get { return aeq; } }
        private bool textAsImage;
        private bool pointsChanged;
        private int startX, startY;

        /// <summary>CEdit.AdjustPoints: group stretch may pass the minimum-size limits.</summary>
        private bool BeyondBound;

        // CEdit.DrawAndSelect's state that the core has no field for.
        private bool _AutoEditingNotes, _ProcessCancel, _IfClickActive, _IfWritable, _IfNoClickActive, _WritingText, _Copied;
        private bool _WmfOCXMultipleSELWithFIRSTFIRSTOBJ, _LimitPastePosition, _CanDeselectAllSelect, _AdjustAnnotationElements;
        private bool _IfWriting, _IfTextEditing, _IfMultiMoving, _IfDrawing, _IfConfirm, _ProcessBar;
        private int _CurIndex, _OldPreKind, _BackupCount;
        /// <summary>
        /// _SelA has no initialiser and is null until assigned, while _PastePoint and _PanelOffset
        /// begin at (0, 0).
        /// </summary>
        private int[] _SelA;
        private Point _PastePoint, _PanelOffset;
        private float _DragAngle;
        private double _DragRatio;
        /// <summary>The image file PasteImage hands to AddShapeObject, which reads it as drawingImage.</summary>
        private string _Bmpfile { get { return drawingImage; } set { drawingImage = value; } }
        /// <summary>File name of the copy-and-paste annotation file in the temporary folder.</summary>
        private string _EditTempFile = "ikedit.tmp";
        /// <summary>
        /// _TempNotes and _TempNotesBackup start null, while _CachedObjects gets an empty list in
        /// its declaration; only the latter can be used without first assigning a list.
        /// </summary>
        private List<EDIT_OBJECT> _TempNotes, _TempNotesBackup;
        private List<EDIT_OBJECT> _CachedObjects = new List<EDIT_OBJECT>();
        private bool _VerticalText, _RightToLeft;
        /// <summary>
        /// _BorderColorOpacity starts at 100 rather than the int default of 0.
        /// </summary>
        private int _BorderColorOpacity = 100;

        /// <summary>
        /// Editing through the API needs an opened image that no backup is using.
        /// </summary>
        private bool _Editable { get { return CanEdit(); } }

        // CEdit.DrawObjects's text-path switches and pen-drawing state.
        private bool drawTextAsPath, forceTextPath, isPenDrawing;
        /// <summary>
        /// currentX and currentY are separate from m_MouseX and m_MouseY below; nothing here keeps
        /// the two pairs equal.
        /// </summary>
        private int currentX, currentY;

        // Backing flags of the Dialog*Visible/Enabled properties (CEdit.DrawAndSelect); DefaultPropertyValues turns them on.
        private bool _DialogAngleEnabled, _DialogAngleVisible, _DialogAspectRatioEnabled, _DialogAspectRatioVisible;
        /// <summary>
        /// None of these flags has an initialiser, so each matching Visible or Enabled property
        /// reads false until the flag is set.
        /// </summary>
        private bool _DialogBackColorEnabled, _DialogBackColorOpacityEnabled, _DialogBackColorOpacityVisible, _DialogBackColorVisible;
        private bool _DialogBorderColorEnabled, _DialogBorderColorOpacityEnabled, _DialogBorderColorOpacityVisible, _DialogBorderColorVisible;
        private bool _DialogBorderEnabled, _DialogBorderShapeEnabled, _DialogBorderShapeVisible, _DialogBorderVisible;
        private bool _DialogClosePenLineEnabled, _DialogClosePenLineVisible, _DialogDashStyleEnabled, _DialogDashStyleVisible;
        private bool _DialogDoubleLineEnabled, _DialogDoubleLineVisible, _DialogEndArrowCapEnabled, _DialogEndArrowCapFilledEnabled;
        private bool _DialogEndArrowCapFilledVisible, _DialogEndArrowCapSizeEnabled, _DialogEndArrowCapSizeVisible, _DialogEndArrowCapVisible;
        private bool _DialogEndLineCapEnabled, _DialogEndLineCapVisible, _DialogFillEnabled, _DialogFillVisible;
        private bool _DialogFontBoldEnabled, _DialogFontBoldVisible, _DialogFontItalicEnabled, _DialogFontItalicVisible;
        private bool _DialogFontNameEnabled, _DialogFontNameVisible, _DialogFontSizeEnabled, _DialogFontSizeVisible;
        private bool _DialogFontStrikeoutEnabled, _DialogFontStrikeoutVisible, _DialogFontUnderlineEnabled, _DialogFontUnderlineVisible;
        private bool _DialogForeColorEnabled, _DialogForeColorOpacityEnabled, _DialogForeColorOpacityVisible, _DialogForeColorVisible;
        private bool _DialogImageFileNameEnabled, _DialogImageFileNameVisible, _DialogLineJoinEnabled, _DialogLineJoinVisible;
        private bool _DialogNotesEnabled, _DialogNotesVisible, _DialogPenWidthEnabled, _DialogPenWidthVisible;
        private bool _DialogRefinePasteImageEnabled, _DialogRefinePasteImageVisible, _DialogRightToLeftEnabled, _DialogRightToLeftVisible;
        private bool _DialogRoundRectangleRadiusEnabled, _DialogRoundRectangleRadiusVisible, _DialogStartArrowCapEnabled, _DialogStartArrowCapFilledEnabled;
        private bool _DialogStartArrowCapFilledVisible, _DialogStartArrowCapSizeEnabled, _DialogStartArrowCapSizeVisible, _DialogStartArrowCapVisible;
        private bool _DialogStartLineCapEnabled, _DialogStartLineCapVisible, _DialogTextAlignEnabled, _DialogTextAlignVisible;
        private bool _DialogTextEnabled, _DialogTextVisible, _DialogVerticalTextEnabled, _DialogVerticalTextVisible;
        private bool _DialogWordWrapEnabled, _DialogWordWrapVisible;

        // CEdit.FanAndBrush: fan lines, text-box behaviour switches, and its Dialog*Visible/Enabled flags.
        private Point[] m_FanBaseLine;
        /// <summary>
        /// m_FanBaseLine starts null and m_FanCenter at (0, 0); m_FanLineGroups is the one fan
        /// field created in its declaration, as an empty list of int lists.
        /// </summary>
        private Point m_FanCenter;
        private int m_FanLineCount;
        private bool m_FanPending, m_FanInverted, m_FanPreviewing, m_FanOnLeft, m_FanReversed;
        private double m_FanBaseAngle, m_FanSweepAngle, m_FanRadius1, m_FanRadius2;
        private List<List<int>> m_FanLineGroups = new List<List<int>>();
        private int m_MouseX, m_MouseY;
        private bool m_HideTextShadow, m_SelectableOnMouseHover, m_ShowTextBoxOnClick, m_ShowEditTextBoxOnDoubleClick, m_SetTextOnInvalidAreaClick, m_SetTextOnRightClick;
        /// <summary>
        /// The default text box size starts at 10 by 10 rather than at zero.
        /// </summary>
        private int m_TextBoxDefaultWidth = 10, m_TextBoxDefaultHeight = 10;
        /// <summary>
        /// Like the _Dialog flags above, these m_Dialog flags have no initialiser and start false
        /// unless a constructor sets them.
        /// </summary>
        private bool m_DialogBrushKindEnabled, m_DialogBrushKindVisible, m_DialogCustomBrushColor1Enabled;
        private bool m_DialogCustomBrushColor1Visible, m_DialogCustomBrushColor2Enabled, m_DialogCustomBrushColor2Visible;
        private bool m_DialogCustomBrushImageFileNameEnabled, m_DialogCustomBrushImageFileNameVisible, m_DialogCustomBrushVisible;
        private bool m_DialogDesignedTextVisible, m_DialogForeColor2Enabled, m_DialogForeColor2Visible;
        private bool m_DialogHatchStyleEnabled, m_DialogHatchStyleVisible, m_DialogLinearGradientModeEnabled;
        private bool m_DialogLinearGradientModeVisible, m_DialogTextBorderColorEnabled, m_DialogTextBorderColorVisible;
        private bool m_DialogTextBorderWidthEnabled, m_DialogTextBorderWidthVisible, m_DialogTextLinearGradientModeEnabled;
        private bool m_DialogTextLinearGradientModeVisible, m_DialogTextShadowColorEnabled, m_DialogTextShadowColorVisible;
        private bool m_DialogTextShadowOffsetEnabled, m_DialogTextShadowOffsetVisible;
    }
}
