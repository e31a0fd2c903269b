/*
 * Numeric codes for scanner settings, with no behavior of their own. The internal enums set each
 * value's width through their underlying type (ushort, short or int) and list prefixed (Ep, Fu,
 * Pa, Tw) capability numbers together with option values. The public enums name capability numbers
 * and option values for callers. Members carry explicit or implicit numbers and no logic, so
 * renumbering a member, inserting one above an implicitly numbered member, or changing an
 * underlying type changes the values the rest of the code sees. Several public enums declare
 * aliases that share a value, so ToString or Enum.GetName on such a value can return either name.
 */
using System;

namespace Gartavan.ImageKit
{
    internal enum EpTwTE : ushort
    {
        Off = 0,
        On = 1,
    }

    internal enum EpTwTELevel : ushort
    {
        Standard = 0,
        High = 1,
    }

    /// <summary>
    /// Signed short rather than ushort so that Unknown can hold -1; the film types themselves run 0
    /// to 2.
    /// </summary>
    internal enum EpTwTFT : short
    {
        Unknown = -1,
        ColorNega = 0,
        MonoNega = 1,
        Posi = 2,
    }

    internal enum EpTwUI : ushort
    {
        Conventional = 0,
        Advanced = 1,
        Easy = 2,
        Simple = 3,
        EasyUISuppressed = 4,
        Document = 5,
    }

    internal enum EpTwUSM : ushort
    {
        Low = 0,
        Medium = 1,
        High = 2,
    }

    /// <summary>
    /// NoUnit (0) stands for no unit and 1 to 5 each name one unit kind, so a zero-initialized
    /// field reads as NoUnit.
    /// </summary>
    internal enum EpTwUT : ushort
    {
        NoUnit = 0,
        ADF = 1,
        MPF = 2,
        OptionTPU = 3,
        LidTPU = 4,
        AFL = 5,
    }

    /// <summary>
    /// Two numbering schemes share one type: 0 to 2 are plain sequential values, while the Adf
    /// members are the single bits 16, 32, 64 and 128. A bitwise OR of Adf members, such as
    /// AdfFrontWhite | AdfBackBlack = 144, therefore never equals 0, 1 or 2. The type has no
    /// [Flags] attribute, so ToString on 144 prints the number rather than the member names.
    /// </summary>
    internal enum FuTwBGC : ushort
    {
        Device = 0,
        FbWhite = 1,
        FbBlack = 2,

        AdfFrontWhite = 16,
        AdfFrontBlack = 32,
        AdfBackWhite = 64,
        AdfBackBlack = 128,
    }

    /// <summary>
    /// A ushort holds up to 65535, so a capability number above 32767, such as 32818, fits without
    /// turning negative.
    /// </summary>
    internal enum FuTwCap : ushort
    {
        ExtFeedSideOrder = 32818,
    }

    /// <summary>
    /// BackSideFirst is 2, not 1, so a raw 1 cast to this type has no name.
    /// </summary>
    internal enum FuTwFSO : ushort
    {
        FrontSideFirst = 0,
        BackSideFirst = 2,
    }

    /// <summary>
    /// Explicit capability numbers: 33009 to 33014 are consecutive, and 32778 stands apart from
    /// them.
    /// </summary>
    internal enum FuTwICap : ushort
    {
        ExtBackGroundColor = 32778,
        ExtHolePunchiRemoval = 33009,
        ExtMultiImageSetting = 33010,
        ExtBrightness = 33011,
        ExtThreshold = 33012,
        ExtContrast = 33013,
        ExtColorEmphasis = 33014,
    }

    /// <summary>
    /// Uses the default int underlying type, unlike the ushort enums around it; Undefined (0) is
    /// what a field of this type holds before assignment.
    /// </summary>
    internal enum ManufacturerNumber
    {
        Undefined = 0,
        Canon = 1,
        Epson = 2,
        PFU = 3,
        /// <summary>
        /// Alias of the member above, since both are 3, so converting 3 back to a name may give
        /// either.
        /// </summary>
        Fujitsu = PFU,
        Panasonic = 4,
        Brother = 5,
    }

    internal enum PaTwAR_LG : ushort
    {
        Depend = 0,
        English = 1,
        Japanese = 2,
        German = 3,
        Spanish = 4,
        French = 5,
        Italian = 6,
        SChinese = 7,
        Russian = 8,
        TChinese = 9,
        Portuguese = 10,
        Korean = 11,
    }

    /// <summary>
    /// Capability numbers 33059 to 33073 with 33066 unused. The last two are declared out of
    /// numeric order, which has no effect because each value is explicit.
    /// </summary>
    internal enum PaTwCap : ushort
    {
        SubBoxUI = 33059,
        ScanDuplex = 33060,
        ShowErrMsg = 33061,
        PrinterStartNum = 33062,
        PrinterIncriment = 33063,
        PrinterOffset = 33064,
        PrinterOrient = 33065,
        DoubleFeedDetection = 33067,
        FeedingSpeed = 33068,
        SkewStop = 33069,
        ManualFeed = 33070,
        PrinterBold = 33071,
        Printer_StartNum_AutoIncriment = 33073,
        PanaControlSheet = 33072
    }

    internal enum PaTwDT : ushort
    {
        None = 0,
        Light1 = 1,
        Light2 = 2,
        Normal3 = 3,
        Dark4 = 4,
        Dark5 = 5
    }

    /// <summary>
    /// The leading underscores are needed because a C# identifier cannot start with a digit.
    /// </summary>
    internal enum PaTwDTM : ushort
    {
        _4Bit = 0,
        _8Bit = 1,
    }

    internal enum PaTwFS : ushort
    {
        Low = 0,
        Normal = 1,
        High = 2
    }

    /// <summary>
    /// Explicit capability numbers from 33280 to 33337 with gaps; for example 33282, 33297, 33310
    /// and 33311 are not declared. Each member carries its own value, so declaration order does not
    /// matter and adding a member cannot shift the others.
    /// </summary>
    internal enum PaTwICap : ushort
    {
        ImageEmphasis = 33280,
        MirrorImage = 33281,
        AutomaticSeparation = 33283,
        FitToPage = 33284,
        LongPaper = 33285,
        LengthControl = 33286,
        WhiteLevel = 33287,
        NoiseReduction = 33288,
        ReverseImage = 33289,
        RemoveShadow = 33290,
        DynamicThreshold = 33291,
        NoiseMode = 33292,
        DynamicMode = 33293,
        PaperLayout = 33294,
        PaperHeight = 33295,
        PaperWidth = 33296,
        DeskewSmooth = 33298,
        BorderRemoval = 33299,

        AutoDistinctionPixelType = 33300,
        AutoDistinctionPixelType_Threshold = 33301,
        AutoSkipBlankPages = 33302,
        AutoSkipBlankPages_Threshold = 33303,
        HueEmphasis = 33304,
        ColorSpace = 33305,
        JpegSubSample = 33306,
        AutoDistinctionPixelType_IgnoreBackColor = 33307,
        DoubleExposure = 33308,
        DoubleExposureType = 33309,
        AutoDistinctionPixelType_ColorResolution = 33312,
        MultiStream = 33313,
        MultiStreamOrder = 33314,
        MultiStreamResolution = 33315,
        HoleRemoval = 33320,
        /// <summary>
        /// Declared after HoleRemoval (33320) although its value is lower, which has no effect
        /// because the value is explicit.
        /// </summary>
        MoireReduction = 33318,
        AutoRotate = 33328,
        AutoRotate_Language = 33329,
        BorderRemoval2 = 33335,
        BorderRemoval2_Mode = 33336,
        BorderRemoval2_Color = 33337,
    }

    internal enum PaTwIE : ushort
    {
        None = 0,
        Smooth = 1,
        Low = 2,
        Medium = 3,
        High = 4,
    }

    /// <summary>
    /// Value 1 has no name: PushKey is 2 and OnePage is 3.
    /// </summary>
    internal enum PaTwMF : ushort
    {
        None = 0,
        PushKey = 2,
        OnePage = 3,
    }

    internal enum PaTwNM : ushort
    {
        Black = 0,
        White = 1,
    }

    /// <summary>
    /// Each Matrix member's value equals the side length in its name, for example Matrix3x3 = 3;
    /// None is 0.
    /// </summary>
    internal enum PaTwNR : ushort
    {
        None = 0,
        Matrix1x1 = 1,
        Matrix2x2 = 2,
        Matrix3x3 = 3,
        Matrix4x4 = 4,
        Matrix5x5 = 5,
        Matrix6x6 = 6,
    }

    internal enum PaTwPL : ushort
    {
        Portrait = 0,
        Landscape = 1,
    }

    internal enum PaTwPN_BR2CLR : ushort
    {
        Surround = 0,
        Background = 1,
        White = 2,
    }

    internal enum PaTwPN_BR2MODE : ushort
    {
        Auto = 0,
        Fixed = 1,
    }

    /// <summary>
    /// These are ordinal codes, not divisors: each value is one less than the denominator its name
    /// suggests, e.g. Third = 2 and Quarter = 3.
    /// </summary>
    internal enum PaTwPN_RR : ushort
    {
        Same = 0,
        Half = 1,
        Third = 2,
        Quarter = 3,
    }

    internal enum PaTwWL : ushort
    {
        WhiteFromWhiteStick = 0,
        WhiteFromPaper = 1,
        Automatic = 2,
    }

    internal enum TwAS : short
    {
        None = 0,
        Auto = 1,
        Current = 2,
    }

    internal enum TwBO : ushort
    {
        LSBFirst = 0,
        MSBFirst = 1,
    }

    /// <summary>
    /// Int underlying type with only two negative members. Any non-negative number cast to this
    /// type is an unnamed value, and it can go beyond the 16-bit range of the enums above.
    /// </summary>
    internal enum TwBp : int
    {
        Disable = -2,
        Auto = -1,
    }

    /// <summary>
    ///画像削減方式
    /// </summary>
    public enum ScanBitDepthReduction
    {
        /// <summary>
        /// Threshold is 0, and the next three members take the implicit values 1, 2 and 3
        /// (Halftone, CustomHalftone, Diffusion).
        /// </summary>
        Threshold = 0,

        Halftone,

        CustomHalftone,

        Diffusion,

        /// <summary>
        /// The explicit 4 equals the implicit value it would get after Diffusion (3). If a member
        /// is inserted above, the implicit values shift while this one stays 4, so two names could
        /// end up sharing a value.
        /// </summary>
        DynamicThreshold = 4,

        /// <summary>
        /// Declared last but explicitly -1, so it is not the default;
        /// default(ScanBitDepthReduction) is Threshold.
        /// </summary>
        None = -1,
    }

    /// <summary>
    ///データソース・キャップ
    /// </summary>
    public enum ScanCapability
    {
        /// <summary>
        ///画像データ圧縮形式
        /// </summary>
        Compression = 256,

        /// <summary>
        ///画素データ形式
        /// </summary>
        PixelType = 257,

        /// <summary>
        ///物理サイズ単位
        /// </summary>
        Unit = 258,

        /// <summary>
        ///ネイティブ・ファイル転送形式
        /// </summary>
        Transfer = 259,

        /// <summary>
        ///給紙カセット有効
        /// </summary>
        FeederEnabled = 4098,

        /// <summary>
        ///給紙カセット有り無し
        /// </summary>
        FeederLoaded = 4099,

        /// <summary>
        ///メッセージをUIに表示
        /// </summary>
        Indicator = 4107,

        /// <summary>
        ///アプリケーション操作可能状態
        /// </summary>
        UIControllable = 4110,

        /// <summary>
        ///IP通信対応
        /// </summary>
        DeviceOnline = 4111,

        /// <summary>
        ///サムネイル転送サポート有無
        /// </summary>
        ThumbnailEnabled = 4113,

        /// <summary>
        ///両面原稿対応有り無し
        /// </summary>
        Duplex = 4114,

        /// <summary>
        ///両面原稿有効
        /// </summary>
        DuplexEnabled = 4115,

        /// <summary>
        ///デバイス仕様によるキャップ値データフィールドを使用するかどうかの指示
        /// </summary>
        EnableDataSourceUIOnly = 4116,

        /// <summary>
        ///デバイス仕様キャップデータ
        /// </summary>
        CustomDataSourceData = 4117,

        /// <summary>
        ///明るさの自動調節機能
        /// </summary>
        AutoBright = 4352,

        /// <summary>
        ///明るさ
        /// </summary>
        Brightness = 4353,

        /// <summary>
        ///コントラスト
        /// </summary>
        Contrast = 4355,

        /// <summary>
        ///画像処理フィルタ
        /// </summary>
        Filter = 4358,

        /// <summary>
        ///ガンマ
        /// </summary>
        Gamma = 4360,

        /// <summary>
        ///2値化閾値マトリックス選択
        /// </summary>
        Halftone = 4361,
        /// <summary>
        /// This member has no summary, and neither do Shadow and NoiseFilter below. Its value lies
        /// between Halftone (4361) and ImageFileFormat (4364), leaving 4363 unused.
        /// </summary>
        Highlight = 4362,

        /// <summary>
        ///画像データファイル形式
        /// </summary>
        ImageFileFormat = 4364,

        /// <summary>
        ///読み取りカラー
        /// </summary>
        DropoutColor = 4366,

        /// <summary>
        ///読み取り方向(回転による)
        /// </summary>
        Orientation = 4368,
        Shadow = 4371,

        /// <summary>
        ///画像解像度X
        /// </summary>
        XResolution = 4376,

        /// <summary>
        ///画像解像度Y
        /// </summary>
        YResolution = 4377,

        /// <summary>
        ///画像回転角度
        /// </summary>
        Rotation = 4385,

        /// <summary>
        ///用紙サイズ
        /// </summary>
        PaperSize = 4386,

        /// <summary>
        ///2値化閾値データ
        /// </summary>
        Threshold = 4387,

        /// <summary>
        ///拡大X
        /// </summary>
        XScaling = 4388,

        /// <summary>
        ///拡大Y
        /// </summary>
        YScaling = 4389,

        /// <summary>
        ///画像削減方式
        /// </summary>
        BitDepthReduction = 4396,

        /// <summary>
        ///用紙サイズ不定サポート
        /// </summary>
        UndefinedImageSize = 4397,

        /// <summary>
        ///画像データ定義セット
        /// </summary>
        ImageDataSet = 4398,

        /// <summary>
        ///白紙自動排紙
        /// </summary>
        AutoDiscardBlankPages = 4404,

        /// <summary>
        ///画像再生係数
        /// </summary>
        ImageFilter = 4423,
        NoiseFilter = 4424,

        /// <summary>
        ///原稿オーバースキャン
        /// </summary>
        OverScan = 4425,

        /// <summary>
        ///画像範囲自動認識
        /// </summary>
        BorderDetection = 4432,

        /// <summary>
        ///原稿傾き補正
        /// </summary>
        Deskew = 4433,

        /// <summary>
        ///読み取り画像自動回転
        /// </summary>
        AutomaticRotate = 4434,

        /// <summary>
        ///JPEG圧縮品質
        /// </summary>
        JpegQuality = 4435,

        /// <summary>
        ///用紙サイズ自動認識
        /// </summary>
        AutoSize = 4438,

        /// <summary>
        ///自動カラー判別
        /// </summary>
        AutomaticColorEnabled = 4441,

        /// <summary>
        ///表裏画像の合成方向
        /// </summary>
        ImageMerge = 4444,

        /// <summary>
        ///スキャン速度
        /// </summary>
        ScanningSpeed = 61441,

        /// <summary>
        ///モアレリダクション
        /// </summary>
        MoireFilter = 61442,

        /// <summary>
        ///モアレリダクション読み解像度
        /// </summary>
        MoireFilterMaxResolution = 61443,

        /// <summary>
        ///鮮鋭度調整
        /// </summary>
        Sharpness = 61444,

        /// <summary>
        ///オートローテート強度
        /// </summary>
        RotateBack = 61445,

        /// <summary>
        ///画像処理GUIセットキャップ
        /// </summary>
        ExtendedUserInterface = 61446,

        /// <summary>
        ///二値化処理・基準
        /// </summary>
        DynamicThreshold = 61447,

        /// <summary>
        ///文字読み取り強調処理
        /// </summary>
        PixelAutomation = 61448,

        /// <summary>
        ///二値化・多階調同時読取
        /// </summary>
        MultiStream = 61449,

        /// <summary>
        ///回り文字の認識
        /// </summary>
        TextOrientationRecognition = 61450,

        /// <summary>
        ///空白ページの排紙
        /// </summary>
        SkipBlankPage = 61451,

        /// <summary>
        ///穴消し処理
        /// </summary>
        RemoveHole = 61452,

        /// <summary>
        ///ピントあわせ距離
        /// </summary>
        FocusPosition = 61453,

        /// <summary>
        ///画質優先の割合
        /// </summary>
        TextEnhancement = 61454,

        /// <summary>
        ///画像補正の指定
        /// </summary>
        Border = 61455,

        /// <summary>
        ///アドバンストガンマ
        /// </summary>
        AdjustGamma = 61456,

        /// <summary>
        /// The members from here on are aliases that reuse existing numbers; ImagePixelType is 257,
        /// the same as PixelType.
        /// </summary>
        ImagePixelType = PixelType,

        /// <summary>
        /// Differs from OverScan only in letter case. C# treats the two as separate names for the
        /// same value, 4425, and Enum.Parse with ignoreCase gives 4425 for either spelling.
        /// </summary>
        Overscan = OverScan,

        /// <summary>
        /// ImageControlFlag shares 61441 with ScanningSpeed, so a value of 61441 matches both
        /// names. UserInterface below likewise shares 61446 with ExtendedUserInterface.
        /// </summary>
        ImageControlFlag = ScanningSpeed,

        UserInterface = ExtendedUserInterface,
    }

    /// <summary>
    ///画像データ圧縮形式
    /// </summary>
    public enum ScanCompression
    {
        /// <summary>
        /// None is 0 and the following members count up implicitly: Packbits 1, Group3_1D 2 and so
        /// on up to Rle8 11. BitFields' explicit 12 therefore continues the sequence without a gap.
        /// </summary>
        None = 0,

        Packbits,

        Group3_1D,

        Group3_1D_EOL,

        Group3_2D,

        Group4,

        Jpeg,

        Lzw,

        JBig,

        Png,

        Rle4,

        Rle8,

        BitFields = 12,

        Zip = 13,

        Jpeg2000 = 14,

        /// <summary>
        /// These are aliases: NoCompression is 0 and Group3 is 2, the same as Group3_1D.
        /// </summary>
        NoCompression = None,

        Group3 = Group3_1D,
    }

    /// <summary>
    ///読み取りカラー
    /// </summary>
    public enum ScanDropoutColor
    {
        /// <summary>
        /// Red takes the implicit value 0 and None is 3, so default(ScanDropoutColor) and a
        /// zero-initialized field mean Red, not None.
        /// </summary>
        Red,

        Green,

        Blue,

        None,

        White = 4,

        UV = 5,

        IR = 6,
    }

    /// <summary>
    ///画像処理フィルタ
    /// </summary>
    public enum ScanImageFilter
    {
        /// <summary>
        /// Auto is 1, so LowPass, BandPass and HighPass take 2, 3 and 4. The last two members reuse
        /// numbers: Text is 3 like BandPass, and FineLine is 4 like HighPass.
        /// </summary>
        None = 0,

        Auto = 1,

        LowPass,

        BandPass,

        HighPass,

        Text = BandPass,

        FineLine = 4,
    }

    /// <summary>
    ///表裏画像の合成方向
    /// </summary>
    public enum ScanImageMerge
    {
        None = 0,

        FrontOnTop = 1,

        FrontOnBottom = 2,

        FrontOnLeft = 3,

        FrontOnRight = 4,
    }

    /// <summary>
    ///表示モード
    /// </summary>
    public enum ScanMode
    {
        /// <summary>
        /// DocumentPlate through PositiveFilm2 take 0 to 8, InformationFile is 100 and NoImage is
        /// -1; Normal then aliases 0.
        /// </summary>
        DocumentPlate = 0,

        ADFOneSide = 1,

        ADFBothSide = 2,

        Camera = 3,

        CameraArray = 4,

        CameraThumbnail = 5,

        CameraThumbnailArray = 6,

        PositiveFilm1 = 7,

        PositiveFilm2 = 8,

        InformationFile = 100,

        NoImage = -1,

        Normal = DocumentPlate,

        /// <summary>
        /// The explicit 9 is required: after Normal (0), an implicit value would be 1 and collide
        /// with ADFOneSide. The members from here run 9 to 14.
        /// </summary>
        Flatbed = 9,

        Manual = 10,

        DocumentPlateEx = 11,

        ADFDuplexFlatbed = 12,

        ArakawaPhotoRear = 13,

        IBMFExtendfFormat = 14,
    }

    /// <summary>
    ///ノイズ除去
    /// </summary>
    public enum ScanNoiseFilter
    {
        None = 0,

        Auto = 1,

        LonePixel,

        MajorityRule,
    }

    /// <summary>
    ///読み取り方向(回転による)
    /// </summary>
    [FlagsAttribute()]
    public enum ScanOrientation
    {
        /// <summary>
        /// Marked [Flags] although the rotations are the sequential values 0 to 3, so bit tests
        /// overlap. Rotate270 (3) contains the bits of both Rotate90 (1) and Rotate180 (2), and
        /// HasFlag(Rotate0) is true for any value because Rotate0 is 0.
        /// </summary>
        Rotate0 = 0,

        Rotate90 = 1,

        Rotate180 = 2,

        Rotate270 = 3,

        Portrait = 0,

        /// <summary>
        /// Portrait and Landscape reuse the rotation numbers 0 and 3, and Tall reuses 0.
        /// </summary>
        Landscape = 3,

        Tall = Portrait,

        /// <summary>
        /// 1000 is binary 1111101000, whose two low bits are 0, so masking this member with 3 gives
        /// Rotate0.
        /// </summary>
        TextOrientationRecognition = 1000,
    }

    /// <summary>
    ///OverScan
    /// </summary>
    public enum ScanOverScan
    {
        /// <summary>
        /// After Auto (1), the implicit values are TopBottom 2, LeftRight 3 and All 4.
        /// </summary>
        None = 0,

        Auto = 1,

        TopBottom,

        LeftRight,

        All,
    }

    /// <summary>
    ///画像データ転送形式
    /// </summary>
    public enum ScanTransfer
    {
        /// <summary>
        /// Memory takes the implicit 2 after File (1), and File2 is explicitly 3.
        /// </summary>
        Native = 0,

        File = 1,

        Memory,

        File2 = 3,
    }

    /// <summary>
    ///物理サイズ単位
    /// </summary>
    public enum ScanUnit
    {
        /// <summary>
        /// Millimeter takes the implicit 6 after Pixel (5); Inches and Pixels are aliases of 0 and
        /// 5.
        /// </summary>
        Inch = 0,

        Centimeter = 1,

        Pica = 2,

        Point = 3,

        Twip = 4,

        Pixel = 5,

        Millimeter,

        Inches = Inch,

        Pixels = Pixel,
    }

    /// <summary>
    ///ユーザーインターフェース
    /// </summary>
    public enum ScanUserInterface
    {
        /// <summary>
        /// The implicit values are Show 0, ShowandClose 1, Suppress 2 and SetOnly 3, so a
        /// zero-initialized field means Show.
        /// </summary>
        Show,
        ShowandClose,
        Suppress,
        SetOnly,

        NoUi = -1,

        Suppressed = Suppress,

        /// <summary>
        /// An alias of Show (0), unrelated to ScanCapability.UIControllable, which is 4110, so
        /// converting between the two enums by number does not match the names.
        /// </summary>
        UIControllable = Show,
    }
}
