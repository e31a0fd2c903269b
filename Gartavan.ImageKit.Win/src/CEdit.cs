/*
 * The CEdit class holds the editing state behind an ImageKit control: the default drawing settings
 * for new objects, the object list, the selection, the undo and redo stacks, the cursors and two
 * context menus. The constructor creates the pager, renderer and printer from the owning control,
 * loads cursors from embedded resources and builds both menus, whose items are wired to handlers
 * by position. Turning editing on or changing the edit kind resets crop state, clears or deselects
 * objects and attaches or detaches the context menu on the control. Selected-object properties
 * read the selectedObject field and send writes through the matching Set or Apply method. Dispose
 * and the finalizer both end in DisposeEdit, which releases the cursors and helpers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// 以下はコントロール実装ファイルです。ImageKitのプロパティやメソッドを実装しています。
    /// </summary>
    public partial class CEdit : IDisposable
    {
        /// <summary>
        /// Set by Dispose(bool) after the first DisposeEdit, so later calls through that path do
        /// nothing.
        /// </summary>
        private bool disposed;
        #region 定数の宣言

        // 編集オブジェクト種類
        // なにもない
        const int NO_OBJECT = 0;
        // 自由曲線
        const int CURVE = 1;
        // 直線
        const int LINE = 2;
        // 長方形
        const int RECTANGLE = 3;
        // 角付き長方形
        const int ROUND_RECTANGLE = 4;
        // 四角
        const int SQUARE = 5;
        // だ円
        const int ELLIPSE = 6;
        // 円
        const int CIRCLE = 7;
        // 折れ線
        const int POLYLINE = 8;
        // 多角形
        const int POLYGON = 9;
        // 矢印（直線）
        const int ARROW_LINE = 10;
        // 矢印（曲線）
        const int ARROW_CURVE = 11;

        // Bezier曲線の内部で利用している定数
        const int CURVE_FAR_DISTANCE = 10;
        #endregion

        #region 変数の宣言

        /// <summary>
        /// The owning control. Nearly every setter below reaches through it, for crop reset, the
        /// context menu, Refresh, Focus, the cursor and event raising, so the constructor needs a
        /// non-null control.
        /// </summary>
        ImageKit _ik;
        /// <summary>
        /// Created in the constructor from _ik. DisposeEdit disposes it and sets it to null.
        /// </summary>
        aa.ImageKitPager pager;
        /// <summary>画像描画を行うクラス</summary>
        internal aa.ImageKitRenderer renderer;
        aa.ImageKitPrinter printer;
        aa.ImageKitOptions options;
        IkShapePropertyDialog ik_form_shape_property;
        IkTextPropertyDialog ik_form_text_property;
        IkImagePropertyDialog ik_form_image_property;

        // 編集オブジェクトの情報を格納する
        internal List<EDIT_OBJECT> editObjects;
        /// <summary>
        /// Point buffer for curve drawing. The constructor creates it empty, and the finalizer
        /// clears and trims it along with curvePointsList.
        /// </summary>
        internal List<Point> tempCurvePoints;
        private List<List<Point>> curvePointsList;

        /// <summary>
        /// The EditKind setter clears this in every case except a repeated assignment of Polygon or
        /// Polyline while that same kind is current. Selecting the active poly tool again therefore
        /// keeps this value.
        /// </summary>
        internal bool polylineFlag;
        internal int xx;
        internal int yy;
        internal int x2;
        internal int y2;
        private float drawAngle;
        internal int xDrawPoint;
        internal int yDrawPoint;
        internal int x2DrawPoint;
        internal int y2DrawPoint;
        /// <summary>
        /// The constructor assigns Kind on this field without creating an object, which works only
        /// because EDIT_OBJECT is a value type. The SelectedObject getters therefore read this
        /// field's own storage, which is separate from the entries in editObjects.
        /// </summary>
        internal EDIT_OBJECT selectedObject;

        /// <summary>
        /// HideSelectionBorder moves this to (-99999, -99999), a point far outside any control,
        /// when borders are hidden.
        /// </summary>
        internal Point moused_on_control;

        internal RectangleF m_CursorBounds;
        internal Rectangle m_CursorRect;
        internal bool m_bDownLine;

        #region 選択中オブジェクトの枠情報を格納する

        internal Rectangle selectedRect;
        /// <summary>
        /// EditKind reads its Count. With SelectOnClick on and MultiSelect as the new kind, a
        /// non-empty list keeps the current selection instead of calling Deselect.
        /// </summary>
        internal List<int> multiSelected;
        /// <summary>
        /// The constructor creates this with one slot, so it is never null. In MultiSelect mode it
        /// holds one flag per edit object, and every other kind shrinks it back to a single cleared
        /// slot.
        /// </summary>
        internal bool[] histObject;
        internal bool histFlag;
        private bool histAllScreenFlag;

        private int moveOnMouseDownX;
        private int moveOnMouseDownY;
        /// <summary>
        /// HideSelectionBorder sets this to 0 when borders are hidden.
        /// </summary>
        internal int resize_tick;
        internal bool editMoveRotateFlag;
        #endregion

        internal bool insideMoveFlag;
        private bool kindOfOperation;
        /// <summary>
        /// 複数選択ルートに入った時はtrueにします。
        /// </summary>
        internal bool multiSelectFlag;
        private int workInt1;
        private RectangleF cropDefaultRect;
        private float workFloat1;
        private double workDouble1;
        private float workFloat2;
        private float workFloat3;
        private PointF workPointF1;
        private double workDouble2;
        private double workDouble3;
        private double workDouble4;

        // カーソル
        // 回転カーソル
        private Cursor rotationL_cursor;
        private Cursor rotationR_cursor;
        private Cursor rotationL_cursor2;
        private Cursor rotationR_cursor2;
        private Cursor rotationL_large;
        private Cursor rotationR_large;
        private Cursor rotationL_large2;
        private Cursor rotationR_large2;
        // 手のカーソル
        private Cursor hand_cursor1;
        private Cursor hand_cursor2;

        private Rectangle backScreenRect;
        private bool calcInsidePoint;

        internal bool InstLine;
        internal bool move_doing;
        internal bool copy_doing;


        #region Text /Stamp用の一時格納

        /// <summary>テキスト編集用テキストボックス</summary>
        internal RichTextBox textBox;
        private double distance;
        private double plot_y_rotation;
        private double plot_x_rotation;

        #endregion

        // マウスカーソルのコンテキストメニュー
        internal ContextMenuStrip contextMenu;
        internal string workString1;
        /// <summary>
        /// Each entry is a whole List&lt;EDIT_OBJECT&gt;. CanUndoCount reports the number of
        /// entries, and UndoMax clears or resets this list when its limit drops.
        /// </summary>
        internal List<List<EDIT_OBJECT>> undoStack;
        /// <summary>
        /// Paired with undoStack. CanRedoCount reports its count, and UndoMax set to 0 empties it
        /// along with undoStack.
        /// </summary>
        internal List<List<EDIT_OBJECT>> redoStack;
        /// <summary>Undoを実行したフラグ</summary>
        private bool undoRun;
        private List<IMAGE_ARRAY> imageList;
        private List<Image> thumbList;
        internal bool display_all_change;
        internal int backScreenWidthX4;
        internal int backScreenHeight;
        internal bool editEnabled;
        internal KindOfEdit editKind;
        internal int penWidth;
        internal bool fill;
        internal Color foreColor;
        internal Color backColor;
        internal string annotationFileName;
        internal bool contextMenuEnabled;
        internal ImeMode imeMode;
        /// <summary>
        /// Starts at 50 in the constructor. The UndoMax setter caps values at 100, and 0 empties
        /// both stacks.
        /// </summary>
        internal int undoMax;
        internal bool showDialogOnDoubleClick;
        internal bool doubleLine;
        internal string drawingImage;
        internal bool drawingImageAspectRatio;
        internal string text;
        internal bool fontBold;
        internal bool fontItalic;
        internal string fontName;
        internal float fontSize;
        internal bool fontStrikeout;
        internal bool fontUnderline;
        internal bool wordWrap;
        internal bool border;
        internal Color borderColor;
        /// <summary>
        /// Starts at 0 in the constructor. SelectedObjectImageFileName subtracts one from it to
        /// index editObjects.
        /// </summary>
        internal int selectedObjectNumber;
        internal bool hideSelectionBorder;
        internal bool resizeTextOnCenter;
        internal bool editByPoint;
        internal int foreAlpha;
        internal int backAlpha;
        internal int drawingShapeAlpha;
        internal Shape shape;
        internal Align align;
        internal bool drawingTextUnLimitSize;
        internal bool drawingTextPile;
        internal DashStyle drawingDashStyle;
        internal LineCap drawingStartCap;
        internal LineCap drawingEndCap;
        internal LineJoin drawingJoin;
        internal bool drawingArrowShape;
        internal bool drawingArrowShapeStart;
        internal int drawingArrowShapeLength;
        internal bool drawingArrowShapeEnd;
        internal bool drawingArrowShapeFlag2;
        internal int drawingArrowShapeLength2;
        internal bool drawingArrowShapeFlag3;
        internal int drawingArrowShapeLength3;
        internal Point mouseBlockPoint;
        private bool movePositionToInsideClip_Annotation;
        private bool movePositionToInsideClip_Draw;
        private bool movePositionToInsideClip_Move;
        private bool movePositionToInsideClip_Zoom;
        private bool movePositionToInsideClip_Rotate;
        private bool movePositionToInsideClip_Resize;
        /// <summary>
        /// When this is above 0, the PenWidth setter scales the first two arrow lengths by it. At
        /// 0, the value set in the constructor, the lengths are left alone.
        /// </summary>
        internal double drawingWidthOnZoom;
        internal int dialogMaxPenWidth;
        /// <summary>
        /// Exposed through CustomDialog and null until a caller assigns a form.
        /// </summary>
        private Form minimum_editForm;
        internal bool selectOnClick;
        private bool showProperty;
        internal bool workBool1;
        internal bool workBool2;
        internal string drawFilePath;
        internal bool workBool3;
        internal bool workBool4;
        private bool workBool5;
        internal bool tempEditKindChanged;
        internal bool insertMode;
        private int[] workArray1;
        private double workDouble5;
        private EDIT_OBJECT tempObject;
        internal Rectangle workRect1;
        private List<float> m_fAnglePrev;
        private bool workBool6;
        private double workDouble6;
        private bool workBool7;
        private float[] workFloatArray1;
        private double workDouble7;
        internal PointF workPointF2;
        internal List<List<Point>> workPointLists1;
        internal List<List<Point>> workPointLists2;
        private bool workBool8;
        private int[] workArray2;
        private int[] workArray3;
        private bool workBool9;
        internal bool workBool10;
        internal int workInt2;
        private bool workBool11;
        internal bool polyDrawCurveFlag;
        internal bool polyDrawCurveFlag2;
        private bool workBool12;
        /// <summary>
        /// Read by the SelectOnClick setter: turning SelectOnClick on deselects only while this is
        /// true. The EditKind setter tracks changes in its own local kindChanged and does not use
        /// this field.
        /// </summary>
        private bool KindChanged;
        private bool workBool13;
        internal List<List<int>> global_angle;
        internal List<List<List<int>>> global_xx;
        internal List<List<List<int>>> global_yy;
        private int workInt3;
        internal bool workBool14;
        internal bool move_y_flag;
        internal bool move_x_flag;
        private Point[] drawPoints;
        private double workDouble8;
        private double workDouble9;
        private Point workPoint1;
        private int workInt4;
        private int workInt5;
        private bool workBool15;
        private bool workBool16;
        private bool workBool17;
        internal bool workBool18;
        private KindOfBrush brushKind;
        private LinearGradientMode gradientMode;
        internal bool workBool19;
        private int workInt6;
        private int workInt7;
        private int workInt8;
        private LinearGradientMode gradientMode2;
        private int workInt9;
        private bool workBool20;
        internal bool workBool21;
        internal bool workBool22;
        internal bool workBool23;
        internal bool InstTxt;
        internal bool workBool24;
        internal bool workBool25;
        internal bool workBool26;
        private Image workImage;
        private int workInt10;
        private int workInt11;
        private int lastClickedAngle;
        private int workInt12;
        internal ContextMenuStrip selectedObjectMenu;
        /// <summary>
        /// Index constants for selectedObjectMenu. The constructor adds exactly three items in this
        /// order, so reset, apply and end must stay 0, 1 and 2 to match the handlers attached by
        /// these indexes.
        /// </summary>
        const int CROP_MENU_RESET = 0;
        const int CROP_MENU_APPLY = 1;
        const int CROP_MENU_END = 2;
        internal bool workBool27;
        internal bool workBool28;
        internal bool workBool29;
        /// <summary>
        /// Starts as an empty string rather than null, as does imageFilePath, so the plain getters
        /// never return null unless a caller stores null.
        /// </summary>
        internal string imageFileExtension = "";
        internal string imageFilePath = "";
        internal bool useText = true;
        internal bool imageOnly = true;
        internal bool useImage = true;
        internal bool useRectangle = true;
        internal bool useLine = true;
        internal bool useEllipse = true;
        internal bool useCurve = true;
        internal bool usePolyline = true;
        internal bool useStamp = true;
        internal bool useFillColor = true;
        internal bool useColor = true;
        internal bool useCircle = true;
        internal bool useSquare = true;
        internal bool usePolygon = true;
        internal bool useRoundRectangle = true;
        internal bool useArrowLine = true;
        internal bool useArrowCurve = true;
        internal bool featureFlag01 = true;
        internal bool featureFlag02 = true;
        internal bool featureFlag03 = true;
        internal bool featureFlag04 = true;
        internal bool featureFlag05 = true;
        internal bool featureFlag06 = true;
        internal bool featureFlag07 = true;
        internal bool featureFlag08 = true;
        internal bool featureFlag09 = true;
        internal bool featureFlag10 = true;
        internal bool featureFlag11 = true;
        internal bool featureFlag12 = true;
        internal bool featureFlag13 = true;
        internal bool featureFlag14 = true;
        internal bool featureFlag15 = true;
        internal bool featureFlag16 = true;
        internal bool featureFlag17 = true;
        internal bool featureFlag18 = true;
        internal bool featureFlag19 = true;
        internal bool featureFlag20 = true;
        internal bool featureFlag21 = true;
        internal bool featureFlag22 = true;
        internal bool featureFlag23 = true;
        internal bool featureFlag24 = true;
        internal bool featureFlag25 = true;
        internal bool featureFlag26 = true;
        internal bool featureFlag27 = true;
        internal bool featureFlag28 = true;
        internal bool featureFlag29 = true;
        internal bool featureFlag30 = true;
        internal bool featureFlag31 = true;
        internal bool featureFlag32 = true;
        internal bool featureFlag33 = true;
        internal bool featureFlag34 = true;
        internal bool featureFlag35 = true;
        internal bool featureFlag36 = true;
        internal bool featureFlag37 = true;
        internal bool featureFlag38 = true;
        internal bool featureFlag39 = true;
        internal bool featureFlag40 = true;
        internal bool featureFlag41 = true;
        internal bool featureFlag42 = true;
        internal bool featureFlag43 = true;
        internal bool featureFlag44 = true;
        internal bool featureFlag45 = true;
        internal bool featureFlag46 = true;
        internal bool featureFlag47 = true;
        internal bool featureFlag48 = true;
        internal bool featureFlag49 = true;
        internal bool featureFlag50 = true;
        internal bool featureFlag51 = true;
        internal bool featureFlag52 = true;
        internal bool featureFlag53 = true;
        internal bool featureFlag54 = true;
        internal bool featureFlag55 = true;
        internal bool featureFlag56 = true;
        internal bool featureFlag57 = true;
        internal bool featureFlag58 = true;
        internal bool featureFlag59 = true;
        internal bool featureFlag60 = true;
        private float[] dashPattern = new float[] { 2f, 1f };
        internal int desiredCropWidth = 100;
        internal int desiredCropHeight = 100;
        internal int desiredCropX = 50;
        internal int desiredCropY = 50;
        private bool workBool30 = true;
        private int decorationSize = 1;
        private float workFloat4 = 10f;
        internal bool workBool31 = true;
        private HatchStyle hatchStyle = HatchStyle.DiagonalCross;
        private Color hatchForeColor = Color.Black;
        private Color hatchBackColor = Color.White;
        private string drawingImageFamily = "";
        internal bool optionFlag01 = true;
        internal bool optionFlag02 = true;
        internal bool optionFlag03 = true;
        internal bool optionFlag04 = true;
        internal bool optionFlag05 = true;
        internal bool optionFlag06 = true;
        internal bool optionFlag07 = true;
        internal bool optionFlag08 = true;
        internal bool optionFlag09 = true;
        internal bool optionFlag10 = true;
        internal bool optionFlag11 = true;
        internal bool optionFlag12 = true;
        internal bool optionFlag13 = true;
        private Color mouseOnMetaClipColor = Color.Black;
        private int mouseOnMetaClipColorAlpha = 100;
        private Color backupColor = Color.Gray;
        private int backupColorAlpha = 100;
        private Color actualClipColor = Color.Black;
        internal bool optionFlag14 = true;
        internal bool optionFlag15 = true;
        internal bool optionFlag16 = true;
        internal bool optionFlag17 = true;
        internal bool optionFlag18 = true;
        internal bool optionFlag19 = true;
        internal bool optionFlag20 = true;
        internal bool optionFlag21 = true;
        internal bool optionFlag22 = true;
        internal bool optionFlag23 = true;
        internal bool optionFlag24 = true;
        internal bool optionFlag25 = true;
        internal bool optionFlag26 = true;
        internal int virtualImageWidth = 300;
        internal int virtualImageHeight = 100;
        private Color virtualImageBackColor = Color.Empty;
        private Color virtualImageForeColor = Color.White;
        private int workInt13 = 33;
        private int workInt14 = 33;
        internal bool optionFlag27 = true;
        internal bool optionFlag28 = true;
        #endregion

        /// <summary>
        /// Set-up runs in a fixed order: helpers bound to ik, default settings, collections,
        /// cursors, both menus, undo stacks, then DefaultPropertyValues and the remaining lists.
        /// DefaultPropertyValues runs after the assignments above it, so any field it sets
        /// overrides those values. The menus read ik.actAsAnnotationTool, so that flag must be set
        /// before this constructor runs.
        /// </summary>
        public CEdit(ImageKit ik)
        {
            _ik = ik;

            pager = new aa.ImageKitPager(_ik);
            renderer = new aa.ImageKitRenderer(_ik);
            printer = new aa.ImageKitPrinter(_ik);

            // Editing starts off with no tool chosen. The menu is attached only when EditEnabled
            // is later set to true.
            editEnabled = false;
            editKind = KindOfEdit.None;
            hideSelectionBorder = false;
            penWidth = 1;
            fill = false;
            foreColor = Color.Black;
            backColor = Color.White;
            foreAlpha = 100;
            backAlpha = 100;
            doubleLine = false;
            drawingDashStyle = DashStyle.Solid;
            drawingStartCap = LineCap.Flat;
            drawingEndCap = LineCap.Flat;
            drawingJoin = LineJoin.Round;
            drawingArrowShape = false;
            drawingArrowShapeStart = false;
            drawingArrowShapeLength = 10;
            drawingArrowShapeEnd = false;
            drawingArrowShapeFlag2 = false;
            drawingArrowShapeLength2 = 10;
            drawingArrowShapeFlag3 = false;
            drawingArrowShapeLength3 = 10;
            text = "";
            drawingTextUnLimitSize = false;
            drawingTextPile = false;
            resizeTextOnCenter = true;
            align = Align.Center;
            fontBold = false;
            fontItalic = false;
            // The default font name comes from a MenuText call and not from a literal.
            fontName = aa.MenuText.Ү();
            fontSize = 20;
            fontStrikeout = false;
            fontUnderline = false;
            wordWrap = true;
            border = false;
            borderColor = Color.Black;
            drawingShapeAlpha = 100;
            shape = Shape.RoundRectangle;
            drawingImage = "";
            drawingImageAspectRatio = true;

            movePositionToInsideClip_Annotation = true;
            movePositionToInsideClip_Draw = true;
            movePositionToInsideClip_Move = true;
            movePositionToInsideClip_Zoom = true;
            movePositionToInsideClip_Rotate = true;
            movePositionToInsideClip_Resize = true;

            selectedObjectNumber = 0;
            // Makes SelectedObjectKind report None before anything has been selected.
            selectedObject.Kind = KindOfEdit.None;
            annotationFileName = "";
            contextMenuEnabled = true;
            imeMode = ImeMode.Off;
            // 50 falls inside the 0 to 100 range that the UndoMax setter enforces. The assignment
            // here does not go through that setter.
            undoMax = 50;
            mouseBlockPoint = Point.Empty;
            drawingWidthOnZoom = 0;
            // A large ceiling, so the default dialog limit leaves pen widths effectively
            // unrestricted.
            dialogMaxPenWidth = 9999;
            minimum_editForm = null;
            selectOnClick = false;
            // Object editing by point starts on. EditByPoint can switch it later, and that setter
            // also refreshes the control.
            editByPoint = true;
            showProperty = true;

            editObjects = new List<EDIT_OBJECT>();
            imageList = new List<IMAGE_ARRAY>();
            thumbList = new List<Image>();

            polylineFlag = false;
            xx = 0;
            yy = 0;
            x2 = 0;
            y2 = 0;
            drawAngle = 0;
            xDrawPoint = 0;
            yDrawPoint = 0;
            x2DrawPoint = 0;
            y2DrawPoint = 0;
            editMoveRotateFlag = false;
            m_CursorBounds = RectangleF.Empty;
            m_CursorRect = Rectangle.Empty;
            m_fAnglePrev = new List<float>();
            selectedRect = Rectangle.Empty;
            multiSelected = new List<int>();
            histFlag = false;
            histAllScreenFlag = false;
            multiSelectFlag = false;
            moveOnMouseDownX = 0;
            moveOnMouseDownY = 0;
            resize_tick = 0;
            kindOfOperation = false;

            // Each cursor is built from a MemoryStream over embedded resource bytes. These ten
            // cursors are the same ten that DisposeEdit disposes and sets to null.
            rotationL_cursor = new Cursor(new MemoryStream(Resource.rot1));
            rotationR_cursor = new Cursor(new MemoryStream(Resource.rot2));
            rotationL_cursor2 = new Cursor(new MemoryStream(Resource.rot3));
            rotationR_cursor2 = new Cursor(new MemoryStream(Resource.rot4));
            rotationL_large = new Cursor(new MemoryStream(Resource.rot1_large));
            rotationR_large = new Cursor(new MemoryStream(Resource.rot2_large));
            rotationL_large2 = new Cursor(new MemoryStream(Resource.rot3_large));
            rotationR_large2 = new Cursor(new MemoryStream(Resource.rot4_large));
            hand_cursor1 = new Cursor(new MemoryStream(Resource.hand01));
            hand_cursor2 = new Cursor(new MemoryStream(Resource.hand02));

            backScreenRect = Rectangle.Empty;

            calcInsidePoint = false;

            cropDefaultRect = RectangleF.Empty;

            workDouble1 = 0;

            tempCurvePoints = new List<Point>();
            curvePointsList = new List<List<Point>>();

            InstLine = false;
            move_doing = false;
            copy_doing = false;
            m_bDownLine = false;
            workDouble2 = 0;
            workDouble3 = 0;
            workDouble4 = 0;
            workPointF1 = new PointF(0f, 0f);
            display_all_change = false;

            // コンテキストメニューを作成
            contextMenu = new ContextMenuStrip();

            // Both branches add exactly twelve items, so the index-based handler wiring below
            // holds in either mode. Only the captions differ between annotation-tool mode and
            // normal mode.
            if (_ik.actAsAnnotationTool)
            {
                contextMenu.Items.Add(aa.MenuText.bjk());
                contextMenu.Items.Add(aa.MenuText.avx());
                contextMenu.Items.Add(aa.MenuText.bjo());
                contextMenu.Items.Add(aa.MenuText.avz());
                contextMenu.Items.Add(aa.MenuText.bjp());
                contextMenu.Items.Add(aa.MenuText.awd());
                contextMenu.Items.Add(aa.MenuText.awf());
                contextMenu.Items.Add(aa.MenuText.º());
                contextMenu.Items.Add(aa.MenuText.awj());
                contextMenu.Items.Add(aa.MenuText.awm());
                contextMenu.Items.Add(aa.MenuText.Ή());
                contextMenu.Items.Add(aa.MenuText.Ό());
            }
            else
            {
                contextMenu.Items.Add(aa.MenuText.bjl());
                contextMenu.Items.Add(aa.MenuText.ª());
                contextMenu.Items.Add(aa.MenuText.bjq());
                contextMenu.Items.Add(aa.MenuText.avy());
                contextMenu.Items.Add(aa.MenuText.awa());
                contextMenu.Items.Add(aa.MenuText.µ());
                contextMenu.Items.Add(aa.MenuText.bjr());
                contextMenu.Items.Add(aa.MenuText.bsh());
                contextMenu.Items.Add(aa.MenuText.awk());
                contextMenu.Items.Add(aa.MenuText.awl());
                contextMenu.Items.Add(aa.MenuText.Έ());
                contextMenu.Items.Add(aa.MenuText.Ί());
            }
            // Handlers are bound by position: 0 top menu, 1 redraw, 2 copy all, 3 clear all, 4
            // delete, 5 cut, 6 copy, 7 paste, 8 undo, 9 redo, 10 property, 11 end. Reordering or
            // inserting an Add call above shifts every later action onto the wrong caption. The
            // EditKind setter also rewrites the caption of item 0.
            contextMenu.Items[0].Click += new System.EventHandler(CtxtRedTopMenu);
            contextMenu.Items[1].Click += new System.EventHandler(CtxtRedraw);
            contextMenu.Items[2].Click += new System.EventHandler(CtxtCopyAll);
            contextMenu.Items[3].Click += new System.EventHandler(CtxtClearAll);
            contextMenu.Items[4].Click += new System.EventHandler(CtxtDelete);
            contextMenu.Items[5].Click += new System.EventHandler(CtxtCut);
            contextMenu.Items[6].Click += new System.EventHandler(CtxtCopy);
            contextMenu.Items[7].Click += new System.EventHandler(CtxtPaste);
            contextMenu.Items[8].Click += new System.EventHandler(CtxtUndo);
            contextMenu.Items[9].Click += new System.EventHandler(CtxtRedo);
            contextMenu.Items[10].Click += new System.EventHandler(CtxtProperty);
            contextMenu.Items[11].Click += new System.EventHandler(CtxtEnd);

            // A second menu with three items, again chosen by annotation-tool mode. Its handlers
            // are bound through the CROP_MENU constants.
            selectedObjectMenu = new ContextMenuStrip();
            if (_ik.actAsAnnotationTool)
            {
                selectedObjectMenu.Items.Add(aa.MenuText.bjs());
                selectedObjectMenu.Items.Add(aa.MenuText.bjt());
                selectedObjectMenu.Items.Add(aa.MenuText.avx());
            }
            else
            {
                selectedObjectMenu.Items.Add(aa.MenuText.bju());
                selectedObjectMenu.Items.Add(aa.MenuText.bjv());
                selectedObjectMenu.Items.Add(aa.MenuText.ª());
            }
            selectedObjectMenu.Items[CROP_MENU_RESET].Click += new System.EventHandler(CtxtResetCrop);
            selectedObjectMenu.Items[CROP_MENU_APPLY].Click += new System.EventHandler(CtxtApplyCrop);
            selectedObjectMenu.Items[CROP_MENU_END].Click += new System.EventHandler(CtxtEndCrop);

            // Both stacks start empty and undoRun starts false, so CanUndoCount and CanRedoCount
            // begin at 0.
            undoStack = new List<List<EDIT_OBJECT>>();
            redoStack = new List<List<EDIT_OBJECT>>();
            undoRun = false;

            backScreenWidthX4 = 0;
            backScreenHeight = 0;
            // Runs after the fields above are initialised.
            DefaultPropertyValues();

            distance = 0;
            plot_y_rotation = 0;
            plot_x_rotation = 0;

            // A single slot so the EditKind setter always has an array to resize.
            histObject = new bool[1];
            drawFilePath = "";

            global_angle = new List<List<int>>();
            global_xx = new List<List<List<int>>>();
            global_yy = new List<List<List<int>>>();
            workPointLists1 = new List<List<Point>>();
            workPointLists2 = new List<List<Point>>();
        }
#pragma warning disable 1591
        /// <summary>
        /// Dispose() calls GC.SuppressFinalize, so this runs only for instances that were never
        /// disposed. It empties and trims the collections and then calls DisposeEdit directly,
        /// without checking or setting the disposed flag.
        /// </summary>
        ~CEdit()
        {
            editObjects.Clear();
            editObjects.TrimExcess();
            imageList.Clear();
            imageList.TrimExcess();
            thumbList.Clear();
            thumbList.TrimExcess();
            tempCurvePoints.Clear();
            tempCurvePoints.TrimExcess();
            curvePointsList.Clear();
            curvePointsList.TrimExcess();
            multiSelected.Clear();
            multiSelected.TrimExcess();
            undoStack.Clear();
            undoStack.TrimExcess();
            redoStack.Clear();
            redoStack.TrimExcess();
            global_angle.Clear();
            DisposeEdit();

        }
#pragma warning restore 1591
        /// <summary>
        /// The disposed flag makes a repeated call do nothing. The disposing argument does not
        /// change what is released, because DisposeEdit runs either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                DisposeEdit();
                this.disposed = true;
            }
        }
        #region IDisposable メンバ
        /// <summary>
        /// Calls Dispose(true) and then suppresses finalization, so the destructor will not call
        /// DisposeEdit a second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        /// <summary>
        /// Order matters: edit data is cleared first, then each cursor is disposed and set to null,
        /// then the temporary bitmap is deleted and the crop is reset while the renderer still
        /// exists, and last the helpers are disposed. Because each field is set to null after
        /// disposal, a later call finds null and skips that Dispose.
        /// </summary>
        void DisposeEdit()
        {
            ClearEditData();
            if (rotationL_cursor != null)
            {
                rotationL_cursor.Dispose();
            }
            rotationL_cursor = null;
            if (rotationR_cursor != null)
            {
                rotationR_cursor.Dispose();
            }
            rotationR_cursor = null;
            if (rotationL_cursor2 != null)
            {
                rotationL_cursor2.Dispose();
            }
            rotationL_cursor2 = null;
            if (rotationR_cursor2 != null)
            {
                rotationR_cursor2.Dispose();
            }
            rotationR_cursor2 = null;
            if (rotationL_large != null)
            {
                rotationL_large.Dispose();
            }
            rotationL_large = null;
            if (rotationR_large != null)
            {
                rotationR_large.Dispose();
            }
            rotationR_large = null;
            if (rotationL_large2 != null)
            {
                rotationL_large2.Dispose();
            }
            rotationL_large2 = null;
            if (rotationR_large2 != null)
            {
                rotationR_large2.Dispose();
            }
            rotationR_large2 = null;
            if (hand_cursor1 != null)
            {
                hand_cursor1.Dispose();
            }
            hand_cursor1 = null;
            if (hand_cursor2 != null)
            {
                hand_cursor2.Dispose();
            }
            hand_cursor2 = null;

            deleteEditTempBmp();
            ResetCrop();


            // Renderer, printer and pager are released only after deleteEditTempBmp and ResetCrop
            // have run, so those two calls still see the helpers in place.
            if (renderer != null) renderer.Dispose();
            renderer = null;
            if (printer != null) printer.Dispose();
            printer = null;
            if (pager != null) pager.Dispose();
            pager = null;

            // Forces a full blocking garbage collection every time editing resources are released.
            GC.Collect();

        }

        #region プロパティ

        /// <summary>
        /// 編集モードの実行中：True、ストップ中：False
        /// Onのまま再設定する場合以外はすべてリセットされます
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool EditEnable
        {
            get
            {
                return editEnabled;
            }
            // Resets crop state, then clears all objects except when editing is already on and
            // stays on. Sequences: true to true keeps objects, while true to false and false to
            // true both clear them. Turning on attaches the context menu if enabled and switches a
            // displayed Stretch view to Scale. Unlike EditEnabled, this setter ignores viewMode
            // and viewContextMenuDisable.
            set
            {
                _ik.cropController.ResetCropState();

                // The empty branch is the only path that keeps the current objects: editing was on
                // and is set on again.
                if (editEnabled && value == true)
                {
                }
                else
                {
                    ClearAllObjects();
                }

                editEnabled = value;

                // When enabling, the context menu is attached only if ContextMenuEnabled is true.
                // Disabling always removes it from the control.
                if (value == true)
                {
                    if (ContextMenuEnabled == true)
                    {
                        _ik.ContextMenuStrip = contextMenu;
                        CtxtControl();
                    }
                    // A Stretch display is changed to Scale only when an image is already
                    // displayed, and Display() redraws it in the new mode.
                    if (_ik.dispmode_unactual == DisplayMode.Stretch && _ik.IsDisplayed)
                    {
                        _ik.dispmode_unactual = DisplayMode.Scale;
                        _ik.Display();
                    }
                }
                else
                {
                    _ik.ContextMenuStrip = null;
                }
            }
        }
        /// <summary>
        /// 編集モードの実行中：True、ストップ中：False
        /// Onのまま再設定する場合以外はすべてリセットされます
        /// </summary>
        public bool EditEnabled
        {
            get
            {
                return editEnabled;
            }
            // The same sequence as EditEnable, with two extra checks: view mode forces editing on
            // and returns at once, and viewContextMenuDisable keeps the menu off even when
            // ContextMenuEnabled is true.
            set
            {
                // In view mode the requested value is ignored: editEnabled becomes true and the
                // method returns before the crop reset, the clearing and the menu handling.
                if (_ik.viewMode)
                {
                    editEnabled = true;
                    return;
                }

                _ik.cropController.ResetCropState();

                // Objects survive only when editing is already on and stays on. Any other
                // transition, including turning editing on from off, clears them.
                if (editEnabled && value == true)
                {
                }
                else
                {
                    ClearAllObjects();
                }

                editEnabled = value;

                if (value == true)
                {
                    if (ContextMenuEnabled == true)
                    {
                        // viewContextMenuDisable wins over ContextMenuEnabled: the control gets no
                        // menu, and CtxtControl is not called.
                        if (_ik.viewContextMenuDisable)
                        {
                            _ik.ContextMenuStrip = null;
                        }
                        else
                        {
                            _ik.ContextMenuStrip = contextMenu;
                            CtxtControl();
                        }
                    }

                    // Stretch becomes Scale only when something is displayed. A later Display()
                    // call with Stretch set would not pass through here.
                    if (_ik.dispmode_unactual == DisplayMode.Stretch && _ik.IsDisplayed)
                    {
                        _ik.dispmode_unactual = DisplayMode.Scale;
                        _ik.Display();
                    }

                }
                else
                {

                    _ik.ContextMenuStrip = null;

                }
            }
        }
        /// <summary>
        /// 編集オブジェクトの種類を指定をします。KindOfEditａ参照
        /// </summary>
        public KindOfEdit EditKind
        {
            get
            {
                return editKind;
            }
            // Each assignment resets the poly-curve and move flags and sizes histObject for the
            // new kind. When the kind really changes, it closes text editing, finishes a polyline
            // or polygon, and clears copies and the selection. The checks that use editKind run
            // before editKind is replaced, so they see the old tool.
            set
            {
                // Raised for the duration of this setter and lowered again at its end.
                tempEditKindChanged = true;
                // Choosing None leaves crop state alone. Every other kind resets it first.
                if (value != KindOfEdit.None)
                {
                    _ik.cropController.ResetCropState();
                }
                bool kindChanged = false;
                // Example: with Polyline current, setting Polyline again keeps polylineFlag.
                // Setting Polygon, Line or None clears it.
                if ((value != KindOfEdit.Polygon && value != KindOfEdit.Polyline) || value != editKind)
                {
                    polylineFlag = false;
                }
                polyDrawCurveFlag = false;
                polyDrawCurveFlag2 = false;
                move_y_flag = false;
                move_x_flag = false;
                // Array.Resize keeps the existing values, so the Clear that follows is needed to
                // start every slot false. An empty object list still gets one slot. Kinds other
                // than MultiSelect also leave multi-select and insert mode and restore the caption
                // of the first context-menu item for the current mode.
                if (value == KindOfEdit.MultiSelect)
                {
                    if (editObjects.Count > 0)
                    {

                        System.Array.Resize(ref histObject, editObjects.Count);
                        System.Array.Clear(histObject, 0, editObjects.Count);
                    }
                    else
                    {
                        System.Array.Resize(ref histObject, 1);
                        System.Array.Clear(histObject, 0, 1);
                    }
                }
                else
                {
                    multiSelectFlag = false;
                    System.Array.Resize(ref histObject, 1);
                    System.Array.Clear(histObject, 0, 1);
                    insertMode = false;
                    if (_ik.actAsAnnotationTool)
                    {
                        contextMenu.Items[0].Text = aa.MenuText.bjk();
                    }
                    else
                    {
                        contextMenu.Items[0].Text = aa.MenuText.bjl();
                    }
                }
                // Everything in this block runs only on a real change of kind. Here editKind still
                // holds the old tool, so leaving Text or Stamp closes the text box, and leaving
                // Polyline or Polygon finishes the shape in progress through CtxtDrawFinish.
                if (value != editKind)
                {
                    if (editKind == KindOfEdit.Text || editKind == KindOfEdit.Stamp)
                    {
                        TextBoxOff();
                        move_doing = false;
                    }

                    if (editKind == KindOfEdit.Polyline || editKind == KindOfEdit.Polygon)
                    {
                        CtxtDrawFinish();
                    }

                    // Copied objects are kept only when SelectOnClick is on and the new kind is
                    // None. For example, with SelectOnClick off, every change of kind clears them.
                    if (!SelectOnClick || value != KindOfEdit.None)
                    {
                        ClearCopied();
                    }
                    // The selection survives only when SelectOnClick is on, the new kind is
                    // MultiSelect, and multiSelected already holds entries. Every other change
                    // deselects.
                    if (!SelectOnClick || value != KindOfEdit.MultiSelect || multiSelected.Count == 0)
                    {
                        Deselect();
                    }
                    // Tests the old kind: coming from None with double-click dialogs on and
                    // InstTxt set also closes the text box.
                    if (editKind == KindOfEdit.None && showDialogOnDoubleClick && InstTxt)
                    {
                        TextBoxOff();
                    }
                    kindChanged = true;
                }

                // Reset on every assignment, including one that repeats the current kind, and done
                // before the new kind is stored.
                lastClickedAngle = 0;
                editKind = value;
                _ik.Focus();

                // EditKindChanged is raised only after editKind holds the new value, so handlers
                // that read EditKind see the tool just chosen. Repeating the same kind raises no
                // event.
                if (kindChanged == true)
                {
                    System.EventArgs ee = new System.EventArgs();
                    _ik.CallEditKindChanged(ee);
                }
                // The cursor is reapplied from the control's current cursor even when the kind did
                // not change.
                _ik.Cursor = _ik.currentActualCursor;
                tempEditKindChanged = false;

            }
        }
        /// <summary>
        /// 実行中であっても、コンテキスメニューの使用を止めるにはFalseに、使用するにはTrue
        /// </summary>
        public bool ContextMenuEnabled
        {
            get
            {
                return contextMenuEnabled;
            }
            // Always resets crop state first. Setting true attaches the menu regardless of whether
            // editing is on, unless viewContextMenuDisable is set. Setting false always removes
            // it.
            set
            {
                _ik.cropController.ResetCropState();
                contextMenuEnabled = value;
                if (value == true)
                {
                    if (_ik.viewContextMenuDisable)
                    {
                        _ik.ContextMenuStrip = null;
                    }
                    else
                    {
                        _ik.ContextMenuStrip = contextMenu;
                        CtxtControl();
                    }
                }
                else
                {
                    _ik.ContextMenuStrip = null;
                }
            }
        }
        /// <summary>
        /// UNDO最大数を０～１００の間で指定する。０はUNDOしない。
        /// </summary>
        public int UndoMax
        {
            get
            {
                return undoMax;
            }
            // Values above 100 are capped at 100. Zero empties both stacks and trims their
            // storage. A limit below the current undo count calls ResetUndoRedo. Example: with 30
            // entries, setting 20 resets, while setting 150 stores 100 and keeps all 30.
            set
            {
                if (value <= 100)
                    undoMax = value;
                else
                    undoMax = 100;

                if (undoMax == 0)
                {
                    undoStack.Clear();
                    undoStack.TrimExcess();
                    redoStack.Clear();
                    redoStack.TrimExcess();
                }
                else if (undoMax < undoStack.Count)
                {
                    ResetUndoRedo();
                }
            }
        }
        /// <summary>
        /// 画像に登録した編集オブジェクトの数
        /// </summary>
        public int NumberOfObjects
        {
            // Counts the objects currently in editObjects, not counting the selectedObject field.
            get
            {
                return editObjects.Count;
            }
        }
        /// <summary>
        /// オブジェクトのＸＭＬファイル名
        /// </summary>
        public string AnnotationFileName
        {
            get
            {
                return annotationFileName;
            }
            set
            {
                annotationFileName = value;
            }
        }

        /// <summary>
        /// デフォールトの描画名色
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return foreColor;
            }
            set
            {
                foreColor = value;
            }
        }
        /// <summary>
        /// デフォールトの描画背景色
        /// </summary>
        public Color BackColor
        {
            get
            {
                return backColor;
            }
            set
            {
                backColor = value;
            }
        }
        /// <summary>
        /// デフォールトの描画塗りつぶし
        /// </summary>
        public bool Fill
        {
            get
            {
                return fill;
            }
            // Fill, DoubleLine and Border refresh the control when set. The font, text and colour
            // defaults only store their values.
            set
            {
                fill = value;
                _ik.Refresh();
            }
        }
        /// <summary>
        /// デフォールトの描画線幅
        /// </summary>
        public int PenWidth
        {
            get
            {
                return penWidth;
            }
            // Zero and negative widths become 1.
            set
            {
                if (value > 0)
                    penWidth = value;
                else
                    penWidth = 1;

                // The chained assignment gives both arrow lengths the same rounded value, while
                // drawingArrowShapeLength3 is not changed. Convert.ToInt32 rounds halves to even:
                // width 3 with a factor of 2.5 gives 7.5, which becomes 8, and width 2 with a
                // factor of 1.25 gives 2.5, which becomes 2.
                if (drawingWidthOnZoom > 0) drawingArrowShapeLength = 
                    drawingArrowShapeLength2 = 
                    System.Convert.ToInt32(penWidth * drawingWidthOnZoom); 
            }
        }
        /// <summary>
        /// デフォールトの描画二重線
        /// </summary>
        public bool DoubleLine
        {
            get
            {
                return doubleLine;
            }
            set
            {
                doubleLine = value;
                _ik.Refresh();
            }
        }
        /// <summary>
        /// デフォールトの文字の描画がBold
        /// </summary>
        public bool FontBold
        {
            get
            {
                return fontBold;
            }
            set
            {
                fontBold = value;
            }
        }
        /// <summary>
        /// デフォールトの文字の描画がItalic
        /// </summary>
        public bool FontItalic
        {
            get
            {
                return fontItalic;
            }
            set
            {
                fontItalic = value;
            }
        }
        /// <summary>
        /// デフォールトの文字の描画書体
        /// </summary>
        public string FontName
        {
            get
            {
                return fontName;
            }
            set
            {
                fontName = value;
            }

        }
        /// <summary>
        /// デフォールトの文字の描画サイズ
        /// </summary>
        public float FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                fontSize = value;
            }
        }
        /// <summary>
        /// デフォールトの文字の描画取り消し線がTrue
        /// </summary>
        public bool FontStrikeout
        {
            get
            {
                return fontStrikeout;
            }
            set
            {
                fontStrikeout = value;
            }

        }
        /// <summary>
        /// デフォールトの文字の描画アンダーラインがTrue
        /// </summary>
        public bool FontUnderline
        {
            get
            {
                return fontUnderline;
            }
            set
            {
                fontUnderline = value;
            }
        }
        /// <summary>
        /// デフォールトの文字の描画IMEモード
        /// </summary>
        /// <example>
        /// ぃぁ、ローマ字、半角カタカナ、全角カタカナ、全角 「かな」、禁止 を切り替えます。
        /// </example>
        public ImeMode ImeMode
        {
            get
            {
                return imeMode;
            }
            // The mode is stored and, if the text box exists, applied to it at once. Otherwise
            // only the field is updated.
            set
            {
                imeMode = value;
                if (textBox != null) textBox.ImeMode = imeMode;
            }
        }
        /// <summary>
        /// デフォールトの文字の描画テキスト
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }

        }
        /// <summary>
        /// デフォールトの文字の描画ワードラップがTrue
        /// </summary>
        public bool WordWrap
        {
            get
            {
                return wordWrap;
            }
            set
            {
                wordWrap = value;
            }
        }
        /// <summary>
        /// デフォールトの文字の描画枠線
        /// </summary>
        public bool Border
        {
            get
            {
                return border;
            }
            set
            {
                border = value;
                _ik.Refresh();
            }
        }
        /// <summary>
        /// デフォールトの文字の描画枠線の色
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
            }
        }
        /// <summary>
        /// デフォールトの画像ファイルの拡張子
        /// </summary>
        public string ImageFileExtension
        {
            get
            {
                return imageFileExtension;
            }
            set
            {
                imageFileExtension = value;
            }
        }
        /// <summary>
        /// デフォールトの画像ファイルのパス
        /// </summary>
        public string ImageFilePath
        {
            get
            {
                return imageFilePath;
            }
            set
            {
                imageFilePath = value;
            }
        }
        /// <summary>
        /// デフォールトの画像の描画アスペクト比を変えない
        /// </summary>
        public bool AspectRatio
        {
            get
            {
                return drawingImageAspectRatio;
            }
            set
            {
                drawingImageAspectRatio = value;
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトの通し番号、未選択状態は０
        /// </summary>
        public int SelectedObjectNumber
        {
            // Read-only from outside. Selection code inside the class changes the field.
            get
            {
                return selectedObjectNumber;
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトの種類
        /// </summary>
        public KindOfEdit SelectedObjectKind
        {
            // Reads the selectedObject field. The constructor sets its Kind to None, so this
            // reports None until a selection is made.
            get
            {
                return selectedObject.Kind;
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトの線の太さ
        /// </summary>
        public int SelectedObjectPenWidth
        {
            get
            {
                return selectedObject.PenWidth;
            }
            // Every SelectedObject setter forwards to its Set or Apply method and does not write
            // the selectedObject field directly.
            set
            {
                SetSelectedObjectPenWidth(value);
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトの前景色
        /// </summary>
        public Color SelectedObjectForeColor
        {
            get
            {
                return selectedObject.ForeColor;
            }
            set
            {
                ApplySelectedObjectForeColor(value);
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトの背景色
        /// </summary>
        public Color SelectedObjectBackColor
        {
            get
            {
                return selectedObject.BackColor;
            }
            set
            {
                ApplySelectedObjectBackColor(value);
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトの塗りつぶしかどうか
        /// </summary>
        public bool SelectedObjectFill
        {
            get
            {
                return selectedObject.Fill;
            }
            set
            {
                SetSelectedObjectFill(value);
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトの角度
        /// </summary>
        public float SelectedObjectAngle
        {
            get
            {
                return selectedObject.Angle;
            }
            set
            {
                SetSelectedObjectAngle(value);
            }
        }
       /// <summary>
        /// 現在選択中の編集オブジェクトの描画ポイント
        /// </summary>
        public Point[] SelectedObjectDrawPoints
        {
            get
            {
                return selectedObject.DrawPoints;
            }
            set
            {
                ApplySelectedObjectDrawPoints(value);
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトの２重線かどうか
        /// </summary>
        public bool SelectedObjectDoubleLine
        {
            get
            {
                return selectedObject.DoubleLine;
            }
            set
            {
                SetSelectedObjectDoubleLine(value);
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトがFontBoldかどうか
        /// </summary>
        public bool SelectedObjectFontBold
        {
            get
            {
                return selectedObject.FontBold;
            }
            set
            {
                ApplySelectedObjectFontBold(value);
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトがFontItalicかどうか
        /// </summary>
        public bool SelectedObjectFontItalic
        {
            get
            {
                return selectedObject.FontItalic;
            }
            set
            {
                ApplySelectedObjectFontItalic(value);
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトのFontName
        /// </summary>
        public string SelectedObjectFontName
        {
            get
            {
                return selectedObject.FontName;
            }
            set
            {
                ApplySelectedObjectFontName(value);
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトのFontSize
        /// </summary>
        public float SelectedObjectFontSize
        {
            get
            {
                return selectedObject.FontSize;
            }
            set
            {
                ApplySelectedObjectFontSize(value);
            }

        }
        /// <summary>
        /// 現在選択中の編集オブジェクトのFontStrikeoutかどうか
        /// </summary>
        public bool SelectedObjectFontStrikeout
        {
            get
            {
                return selectedObject.FontStrikeout;
            }
            set
            {
                ApplySelectedObjectFontStrikeout(value);
            }

        }
        /// <summary>
        /// 現在選択中の編集オブジェクトのFontUnderlineかどうか
        /// </summary>
        public bool SelectedObjectFontUnderline
        {
            get
            {
                return selectedObject.FontUnderline;
            }
            set
            {
                ApplySelectedObjectFontUnderline(value);
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトのWordWrapかどうか
        /// </summary>
        public bool SelectedObjectWordWrap
        {
            get
            {
                return selectedObject.WordWrap;
            }
            set
            {
                SetSelectedObjectWordWrap(value);
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトのText
        /// </summary>
        public string SelectedObjectText
        {
            get
            {
                return selectedObject.Text;
            }
            set
            {
                SetSelectedObjectText(value);
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトのBorderかどうか
        /// </summary>
        public bool SelectedObjectBorder
        {
            get
            {
                return selectedObject.Border;
            }
            set
            {
                SetSelectedObjectBorder(value);
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトのBorderColor
        /// </summary>
        public Color SelectedObjectBorderColor
        {
            get
            {
                return selectedObject.BorderColor;
            }
            set
            {
                ApplySelectedObjectBorderColor(value);
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトのイメージ
        /// </summary>
        public string SelectedObjectImageFileName
        {
            get
            {
                // SelectedObjectNumber is one-based, and 0 means nothing is selected. At 0 the
                // value comes from selectedObject and the list is not read. A null ImageFileName
                // would throw when Length is read.
                if (selectedObjectNumber == 0) return selectedObject.ImageFileName;
                // On this path the name is read from the editObjects entry, while every other path
                // in this getter returns the selectedObject field.
                string fileName = editObjects[selectedObjectNumber - 1].ImageFileName;
                int length = fileName.Length;

                // Remove(0, length - 4) leaves the last four characters, which are compared with a
                // MenuText value. A name of exactly four characters never matches. On a match the
                // four characters are cut off and only the file-name part of the path is returned.
                // For example, D:\work\logo followed by those four characters returns logo.
                if (length > 4 && fileName.Remove(0, length - 4) == aa.MenuText.ayv())
                {
                    return System.IO.Path.GetFileName(fileName.Remove(length - 4));
                }
                else
                {
                    return selectedObject.ImageFileName;
                }
            }
            set
            {
                // Writes go through SetSelectedObjectImage, not through the suffix logic the
                // getter uses.
                SetSelectedObjectImage(value);
            }
        }
        /// <summary>
        /// 現在選択中の編集オブジェクトのアスペクト比を保存するかどうか
        /// </summary>
        public bool SelectedObjectAspectRatio
        {
            get
            {
                return selectedObject.AspectRatio;
            }
            set
            {
                SetSelectedObjectAspectRatio(value);
            }
        }
        /// <summary>
        /// True:マウスでポリラインのラインを描いている
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool DrawingPolyline
        {
            // Reports the InstLine field.
            get
            {
                return InstLine;
            }
        }
        /// <summary>
        /// アンドゥで戻せる回数
        /// </summary>
        public int CanUndoCount
        {
            // Counts entries in undoStack, capped by UndoMax.
            get
            {
                return undoStack.Count;
            }
        }
        /// <summary>
        /// リドゥで戻せる回数
        /// </summary>
        public int CanRedoCount
        {
            get
            {
                return redoStack.Count;
            }
        }

        /// <summary>BOOL SelectOnClick</summary>
        public bool SelectOnClick
        {
            get { return selectOnClick; }
            // Turning SelectOnClick on deselects only when the KindChanged field is true.
            // SelectOnClickChanged is raised on every assignment, even when the value does not
            // change.
            set
            {
                selectOnClick = value;
                if (selectOnClick && KindChanged) Deselect();

                System.EventArgs ee = new System.EventArgs();
                _ik.CallSelectOnClickChanged(ee);
            }
        }
        /// <summary>BOOL ShowDialogOnDoubleClick</summary>
        public bool ShowDialogOnDoubleClick
        {
            get { return showDialogOnDoubleClick; }
            set
            {
                showDialogOnDoubleClick = value;
            }
        }
        /// <summary>BOOL EditByPoint</summary>
        public bool EditByPoint
        {
            get { return editByPoint; }
            // Stores the flag and redraws the control, so selection display updates at once.
            set
            {
                editByPoint = value;
                _ik.Refresh();
            }
        }
        /// <summary>int DialogMaxPenWidth</summary>
        public int DialogMaxPenWidth
        {
            get { return dialogMaxPenWidth; }
            set
            {
                dialogMaxPenWidth = value;
            }
        }
        /// <summary>Form CustomDialog</summary>
        public Form CustomDialog
        {
            // Setting null clears a previously assigned form.
            get { return minimum_editForm; }
            set { minimum_editForm = value; }
        }
        /// <summary>
        /// 余計な線や点線、アニメーション表示部分などを非表示します。イメージのみ表示したいとき、Trueに
        /// </summary>
        public bool HideSelectionBorder
        {
            get
            {
                return hideSelectionBorder;
            }
            // Hiding borders sets resize_tick to 0 and moves the recorded mouse point far off the
            // control before the redraw. Showing them again only redraws.
            set
            {
                hideSelectionBorder = value;
                if (value)
                {
                    resize_tick = 0;
                    moused_on_control = new Point(-99999, -99999);
                }
                _ik.Refresh();
            }
        }
        /// <summary>
        /// 文字の編集の場合、編集枠の中心をなるべく動かさないようにする
        /// </summary>
        public bool ResizeTextOnCenter
        {
            get
            {
                return resizeTextOnCenter;
            }
            set
            {
                resizeTextOnCenter = value;
            }
        }
        /// <summary>
        /// アノテーションの位置を、アノテーション編集後の座標を完全編集領域に強制的に戻す。
        /// リサイズ以外の操作のみ
        /// </summary>
        public bool LimitAnnotationPosition
        {
            get
            {
                return movePositionToInsideClip_Annotation;
            }
            // These Limit setters only store their flag. They do not redraw or check the value.
            set
            {
                movePositionToInsideClip_Annotation = value;
            }
        }
        /// <summary>
        /// 編集画面への描画を指定座標境界にて編集領域へ変換する
        /// </summary>
        public bool LimitDrawPosition
        {
            get
            {
                return movePositionToInsideClip_Draw;
            }
            set
            {
                movePositionToInsideClip_Draw = value;
            }
        }
        /// <summary>
        /// 編集画面上の移動を指定座標境界的に編集領域へ変換する
        /// </summary>
        public bool LimitMovePosition
        {
            get
            {
                return movePositionToInsideClip_Move;
            }
            set
            {
                movePositionToInsideClip_Move = value;
            }
        }
        /// <summary>
        /// 現在作成中操作中の線の太さを編集領域境界にて表現します
        /// </summary>
        public bool LimitZoomPosition
        {
            get
            {
                return movePositionToInsideClip_Zoom;
            }
            set
            {
                movePositionToInsideClip_Zoom = value;
            }
        }
        /// <summary>
        /// 回転操作を、編集領域境界にて中断する
        /// </summary>
        public bool LimitRotatePosition
        {
            get
            {
                return movePositionToInsideClip_Rotate;
            }
            set
            {
                movePositionToInsideClip_Rotate = value;
            }
        }


        #endregion

        
    }
}
