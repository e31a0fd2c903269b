namespace Gartavan.ImageKit
{
  /// <summary>
  /// Status of the last operation, shared by every part of the kit (effects, files, scanning,
  /// the Win and Web controls and the programs built on them).
  /// The parts were written with different spellings of the same state; each spelling is an
  /// alias of one value, because one part sets a name and another part compares with another.
  /// </summary>
  public enum Error
  {
    // no error
    Success = 0,
    OK = Success, Ok = Success, ERR_OK = Success, ERROR_NONE = Success, NoneError = Success,
    NoError = Success, ImageKitSuccess = Success, Normal = Success, ERR_0_No_Error = Success,
    Err_None = Success,

    // no error, and no notification is to be raised
    ERROR_NONENOTIFY = 1,

    // the operation was cancelled (by the user, a dialog or a progress callback)
    Cancelled = 2,
    Canceled = Cancelled, Cancel = Cancelled, CANCEL = Cancelled, UserCanceled = Cancelled,
    UserCancelled = Cancelled, ERR_CANCEL = Cancelled, UserBreak = Cancelled, break_ = Cancelled,
    FILTER_CANCEL = Cancelled, EFFECT_ABORT = Cancelled, this_dll_progress_return_false = Cancelled,
    ERR_OP_INTERRUPTED = Cancelled, User = Cancelled, Bytes = Cancelled, How = Cancelled,
    CancelDialog = Cancelled,

    // out of memory, or a bitmap could not be created
    NoMemory = 3,
    OutOfMemory = NoMemory, LowMemory = NoMemory, NotEnoughMemory = NoMemory, MemNotEnought = NoMemory,
    Mem = NoMemory, memory = NoMemory, MEMORY_CREATE = NoMemory, LOW_MEM = NoMemory,
    ERR_MEM_ALLOC = NoMemory, MemoryLimit = NoMemory, MemoryLacked = NoMemory, NewMap = NoMemory,

    // a parameter is out of range or invalid
    InvalidValue = 4,
    InvalidParameter = InvalidValue, Parameter = InvalidValue, ParameterError = InvalidValue,
    ParameterInvalid = InvalidValue, Para_Invalidate = InvalidValue, PAR_ERR = InvalidValue,
    ERR_CMD_ARG = InvalidValue, Target = InvalidValue, ColTyp = InvalidValue,
    ERR_INVALID_INPUT = InvalidValue, ERR_X_OVER_RANGE = InvalidValue, BadArguments = InvalidValue,
    ParameterOutOfRange = InvalidValue, iki_NumberOutOfRange = InvalidValue, Err_Value = InvalidValue,
    InvalidColor = InvalidValue,

    // two images or masks differ in size
    ImageSizeMismatch = 5,
    EFFECT_SIZE = ImageSizeMismatch, cmsg_comb = ImageSizeMismatch, SameSize = ImageSizeMismatch,
    Nmb = ImageSizeMismatch,

    // the image, data or capability is not supported
    NotSupported = 6,
    NOT_SUPPORT = NotSupported, ImageKitNotSupported = NotSupported, NotSupportCapability = NotSupported,
    EFFECT_INCAPABLE = NotSupported, Work_BitDepthNotSupport = NotSupported, PalUse = NotSupported,
    ERR_PAL_CNT_OVER = NotSupported, NotSupportedData = NotSupported, NotApplicableForImage = NotSupported,
    CannotPerformThisOperation = NotSupported, ERR_35_CANNOT_PROCESS_USER_REQUEST = NotSupported,
    InvalidSetMethod = NotSupported,

    // the image is invalid
    InvalidImage = 7,
    ERR_INVALID_BITMAP = InvalidImage, NullBitmap = InvalidImage, ImageConvert = InvalidImage,

    // no image is loaded
    NoImage = 8,
    ImageNotLoaded = NoImage, NotEmpty = 9, ExistsPageEmpty = 10,

    // internal or unknown failure
    UnknownProblem = 11,
    UnkownError = UnknownProblem, Err_Unknown = UnknownProblem, Inner_ErrorData = UnknownProblem,
    OtherError = UnknownProblem, NG = UnknownProblem, Failure = UnknownProblem,
    ExecutionFailure = UnknownProblem, Exception = UnknownProblem, Error_48 = UnknownProblem,

    // licence and trial
    TrialTerm = 12,
    TrialVersion = TrialTerm, ERROR_LICENSED = TrialTerm, ErrRegNone = TrialTerm,

    // operations called out of order
    SequenceError = 13,
    OperationSequenceError = SequenceError, NotInitialized = SequenceError, Not_open_yet = SequenceError,
    NotOpenDataSource = SequenceError, ScannerNotOpen = SequenceError, NotReady = SequenceError,

    // files and folders
    FileNotFound = 14,
    FileNotExist = FileNotFound, SavedFileNotFound = FileNotFound, AccessSrcFile = FileNotFound,
    FileExist = 15,
    FileOpenError = 16,
    FileOpen = FileOpenError, ERROR_FILE_OPEN = FileOpenError, ERROR_MULTITIFF_OPEN = FileOpenError,
    FileCreateError = 17,
    CreateOrOpenDestFile = FileCreateError,
    FileWriteError = 18,
    ERROR_IMAGE_SAVE = FileWriteError, SaveFailed = FileWriteError,
    FileReadError = 19,
    LoadFailed = FileReadError,
    FileCopyError = 20,
    DirectoryCreateError = 21,
    SetCacheDirectory = DirectoryCreateError,
    AccessDenied = 22,
    NotAccessible = AccessDenied, ReadOnlyImage = AccessDenied, ObjectLocked = AccessDenied,
    FileSystem = 23,
    AccessDSMFile = FileSystem,
    InvalidFile = 24,
    InvalidImageFile = 25,
    NotFoundPmf = 26,

    // display and rendering
    ImageRendering = 27,
    InvalidDisplayImage = 28,
    ImageControlSmallSize = 29,
    InvalidOutput = 30,
    InvalidFunction = 31,
    DirectXError = 32,
    iki_NoGDIObject = 33,

    // annotations
    NoAnnotationFound = 34,
    ERR_10_NO_ANNOTATION = NoAnnotationFound, iki_ErrorEditObject_NotExisting = NoAnnotationFound,

    // libraries and devices
    DliNotFound = 35,
    DllFailedLoad = 36,
    StillImageDllMissing = DllFailedLoad, NotFoundImageLibrary = DllFailedLoad, W32 = DllFailedLoad,
    CommunicationError = 37,
    ComInterfaceError = 38,
    DeviceNotFound = 39,
    NotFoundScannerDriver = DeviceNotFound, CheckScannerDriverInstalled = DeviceNotFound,
    NoDs = 40,
    PxDsMaxconnections = 41,
    OverMaxConnection = PxDsMaxconnections,
    PxError = 42,
    BadTwainProtocol = PxError,
    Psdf = 43,
    TambLib = 44,
    TambLibNoop = 45,
    CancelTimeout = 46,
    InvalidResolution = 47,
    UnsupportedResolutionOnDevice = InvalidResolution,

    // paper and feeder
    NoPaper = 48,
    OutOfPaper = NoPaper, NoMedia = NoPaper,
    JamError = 49,
    PaperJame = JamError,
    DetectOverlappingPaper = 50,
    PaperDoubleFeed = DetectOverlappingPaper,
    OpenCover = 51,
    DamagedCorner = 52,
    FocusError = 53,
    DocumentTooLight = 54,
    DocumentTooDark = 55,

    // ScanApp configuration
    ConfigFileParamNotFound = 56,
    ImageDirectoryParamNotFound = 57,
    ThumbnailImageDirectoryParamNotFound = 58,
    ImageFileExtensionParamNotFound = 59,
    ImageWidthParamNotFound = 60,
    ImageHeightParamNotFound = 61,

    // cache and backup
    In_use_with_the_backup = 62,
  }
}
