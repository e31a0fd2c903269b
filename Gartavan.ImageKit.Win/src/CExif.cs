/*
 * Wraps the Exif metadata of an image file as read-only properties, grouped into the main image,
 * its embedded thumbnail, the camera and exposure settings, and GPS position. Each getter reads
 * the current value from the wrapped file's native Exif object, copies it into a private field and
 * returns it, so no value is read ahead of time and a later read may return a newer value. Exif
 * rational values are returned as two integers, the one ending in 0 being the numerator and the
 * one ending in 1 the denominator. Callers divide them and must check for a zero denominator
 * first. Disposal only sets a flag and does not release the wrapped file.
 */
namespace Gartavan.ImageKit.Win
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Gives read access to the Exif tags of one CFile. The property getters do not depend on each
    /// other, so they may be read in any order and any number of times.
    /// </summary>
    public class CExif : IDisposable
    {
        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose call returns at once. Only that method
        /// reads or writes this flag.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// The file whose native Exif object every getter reads through file.nativeFile.Exif. It is
        /// assigned once in the constructor and never replaced.
        /// </summary>
        private CFile file;
        private int mainOrientation;
        private int mainYCbCrPositioning;
        /// <summary>
        /// Rational pairs such as this one hold the numerator (suffix 0) and denominator (suffix 1)
        /// of one Exif value. For example, 72 and 1 with a resolution unit of 2 mean 72 dots per
        /// inch.
        /// </summary>
        private int mainXResolution0;
        private int mainXResolution1;
        private int mainYResolution0;
        private int mainYResolution1;
        private int mainResolutionUnit;
        /// <summary>
        /// The string fields start as an empty string in the constructor. After the first read of
        /// their property they hold whatever the native Exif object returned.
        /// </summary>
        private string mainDateTime;
        private string mainImageDescription;
        private string mainMake;
        private string mainModel;
        private string mainSoftware;
        private string mainArtist;
        private string mainCopyright;
        /// <summary>
        /// This group mirrors the main-image fields but holds the tags stored with the embedded
        /// thumbnail. These can differ from the main image, so read the Thumbnail properties when
        /// the thumbnail itself is being shown.
        /// </summary>
        private int thumbnailCompression;
        private int thumbnailOrientation;
        private int thumbnailYCbCrPositioning;
        private int thumbnailXResolution0;
        private int thumbnailXResolution1;
        private int thumbnailYResolution0;
        private int thumbnailYResolution1;
        private int thumbnailResolutionUnit;
        private string thumbnailDateTime;
        private string thumbnailImageDescription;
        private string thumbnailMake;
        private string thumbnailModel;
        private string thumbnailSoftware;
        private string thumbnailArtist;
        private string thumbnailCopyright;
        /// <summary>
        /// The fields from here on hold tags from the Exif sub-directory and from the GPS directory
        /// rather than from the image directories.
        /// </summary>
        private string version;
        private string flashPixVersion;
        private int colorSpace;
        private int pixelXDimension;
        private int pixelYDimension;
        private string componentsConfiguration;
        private int compressedBitsPerPixel0;
        private int compressedBitsPerPixel1;
        private string makerNote;
        private string userComment;
        private string userCommentID;
        private string dateTimeOriginal;
        private string dateTimeDigitized;
        private string subSecTime;
        private string subSecTimeOriginal;
        private string subSecTimeDigitized;
        private int exposureTime0;
        private int exposureTime1;
        private int shutterSpeedValue0;
        private int shutterSpeedValue1;
        private int apertureValue0;
        private int apertureValue1;
        private int brightnessValue0;
        private int brightnessValue1;
        private int exposureBiasValue0;
        private int exposureBiasValue1;
        private int maxApertureValue0;
        private int maxApertureValue1;
        private int subjectDistance0;
        private int subjectDistance1;
        private int meteringMode;
        private int lightSource;
        private int flash;
        private int focalLength0;
        private int focalLength1;
        private int fNumber0;
        private int fNumber1;
        private int exposureProgram;
        private string spectralSensitivity;
        private int isoSpeedRatings;
        private int flashEnergy0;
        private int flashEnergy1;
        private int focalPlaneXResolution0;
        private int focalPlaneXResolution1;
        private int focalPlaneYResolution0;
        private int focalPlaneYResolution1;
        private int focalPlaneResolutionUnit;
        private int subjectLocationX;
        private int subjectLocationY;
        private int exposureIndex0;
        private int exposureIndex1;
        private int sensingMethod;
        private int fileSource;
        private int sceneType;
        private string gpsVersion;
        private string mapDatum;
        /// <summary>
        /// Holds the latitude as the string form given by the native object. The D, M and S pairs
        /// below hold the same position as degree, minute and second rationals.
        /// </summary>
        private string latitude;
        private int latitudeD0;
        private int latitudeD1;
        private int latitudeM0;
        private int latitudeM1;
        private int latitudeS0;
        private int latitudeS1;
        private string longitude;
        private int longitudeD0;
        private int longitudeD1;
        private int longitudeM0;
        private int longitudeM1;
        private int longitudeS0;
        private int longitudeS1;
        /// <summary>
        /// A rational altitude in meters. For example, 1525 and 10 give 152.5 m.
        /// </summary>
        private int altitude0;
        private int altitude1;

        /// <summary>
        /// Stores the file and resets every cached field to 0 or an empty string. Nothing is read
        /// from the file here, and reading only begins when a property getter runs. ikfile must not
        /// be null and must have a usable nativeFile.Exif, because every getter dereferences that
        /// chain and would otherwise throw a NullReferenceException.
        /// </summary>
        public CExif(CFile ikfile)
        {
            file = ikfile;
            mainOrientation = 0;
            mainYCbCrPositioning = 0;
            mainXResolution0 = 0;
            mainXResolution1 = 0;
            mainYResolution0 = 0;
            mainYResolution1 = 0;
            mainResolutionUnit = 0;
            mainDateTime = "";
            mainImageDescription = "";
            mainMake = "";
            mainModel = "";
            mainSoftware = "";
            mainArtist = "";
            mainCopyright = "";
            thumbnailCompression = 0;
            thumbnailOrientation = 0;
            thumbnailYCbCrPositioning = 0;
            thumbnailXResolution0 = 0;
            thumbnailXResolution1 = 0;
            thumbnailYResolution0 = 0;
            thumbnailYResolution1 = 0;
            thumbnailResolutionUnit = 0;
            thumbnailDateTime = "";
            thumbnailImageDescription = "";
            thumbnailMake = "";
            thumbnailModel = "";
            thumbnailSoftware = "";
            thumbnailArtist = "";
            thumbnailCopyright = "";
            version = "";
            flashPixVersion = "";
            colorSpace = 0;
            pixelXDimension = 0;
            pixelYDimension = 0;
            componentsConfiguration = "";
            compressedBitsPerPixel0 = 0;
            compressedBitsPerPixel1 = 0;
            makerNote = "";
            userComment = "";
            userCommentID = "";
            dateTimeOriginal = "";
            dateTimeDigitized = "";
            subSecTime = "";
            subSecTimeOriginal = "";
            subSecTimeDigitized = "";
            exposureTime0 = 0;
            exposureTime1 = 0;
            shutterSpeedValue0 = 0;
            shutterSpeedValue1 = 0;
            apertureValue0 = 0;
            apertureValue1 = 0;
            brightnessValue0 = 0;
            brightnessValue1 = 0;
            exposureBiasValue0 = 0;
            exposureBiasValue1 = 0;
            maxApertureValue0 = 0;
            maxApertureValue1 = 0;
            subjectDistance0 = 0;
            subjectDistance1 = 0;
            meteringMode = 0;
            lightSource = 0;
            flash = 0;
            focalLength0 = 0;
            focalLength1 = 0;
            fNumber0 = 0;
            fNumber1 = 0;
            exposureProgram = 0;
            spectralSensitivity = "";
            isoSpeedRatings = 0;
            flashEnergy0 = 0;
            flashEnergy1 = 0;
            focalPlaneXResolution0 = 0;
            focalPlaneXResolution1 = 0;
            focalPlaneYResolution0 = 0;
            focalPlaneYResolution1 = 0;
            focalPlaneResolutionUnit = 0;
            subjectLocationX = 0;
            subjectLocationY = 0;
            exposureIndex0 = 0;
            exposureIndex1 = 0;
            sensingMethod = 0;
            fileSource = 0;
            sceneType = 0;
            gpsVersion = "";
            mapDatum = "";
            latitude = "";
            latitudeD0 = 0;
            latitudeD1 = 0;
            latitudeM0 = 0;
            latitudeM1 = 0;
            latitudeS0 = 0;
            latitudeS1 = 0;
            longitude = "";
            longitudeD0 = 0;
            longitudeD1 = 0;
            longitudeM0 = 0;
            longitudeM1 = 0;
            longitudeS0 = 0;
            longitudeS1 = 0;
            altitude0 = 0;
            altitude1 = 0;
        }

        /// <summary>
        /// The finalizer has an empty body. Dispose calls GC.SuppressFinalize, so a disposed
        /// instance skips the finalization queue.
        /// </summary>
        ~CExif()
        {
        }

        /// <summary>
        /// The guard makes repeated calls a no-op. On the first call the method only records that
        /// disposal happened, and the disposing argument does not change that. A subclass
        /// overriding this method would add its own release work before or after calling the base
        /// method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
        }

        /// <summary>
        /// Calls Dispose(true) before suppressing finalization, so the flag is already set if
        /// anything runs later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 主图像方向
        /// </summary>
        public int MainOrientation
        {
            get
            {
                // Exif orientation uses 1 for upright and 3 for rotated 180 degrees. The value 6
                // means the stored image must be turned 90 degrees clockwise for display, and 8
                // means 90 degrees counter-clockwise. A viewer should rotate by this value before
                // showing the pixels.
                mainOrientation = file.nativeFile.Exif.MainOrientation;
                return mainOrientation;
            }
        }

        /// <summary>
        /// 亮度和色差的位置对准（仅对Picture Part 子节点）<br />
        /// 1 = 设备在图像数据单元格中小组色域座标格式 给定<br />
        /// 1 = 设备在图像数据单元格中此序列中相邻格式 给定 <br />
        /// 2 = 参照中央<br />
        /// 2 = 设备在图像数据单元格中此序列中分散格式 给定
        /// </summary>
        public int MainYCbCrPositioning
        {
            get
            {
                // Exif defines 1 as centered and 2 as co-sited for how chroma samples sit relative
                // to luma samples.
                mainYCbCrPositioning = file.nativeFile.Exif.MainYCbCrPositioning;
                return mainYCbCrPositioning;
            }
        }

        /// <summary>
        /// X分辨率(分子)（仅对Picture Part 子节点）
        /// </summary>
        public int MainXResolution0
        {
            get
            {
                // This is the numerator of the horizontal resolution. Divide it by
                // MainXResolution1 and read the result in the unit given by MainResolutionUnit.
                mainXResolution0 = file.nativeFile.Exif.MainXResolution0;
                return mainXResolution0;
            }
        }

        /// <summary>
        /// X分辨率(分母)（仅对Picture Part 子节点）
        /// </summary>
        public int MainXResolution1
        {
            get
            {
                // The value is 0 until the native object reports otherwise, so check it before
                // dividing MainXResolution0 by it.
                mainXResolution1 = file.nativeFile.Exif.MainXResolution1;
                return mainXResolution1;
            }
        }

        /// <summary>
        /// Y分辨率(分子)（仅对Picture Part 子节点）
        /// </summary>
        public int MainYResolution0
        {
            get
            {
                // This is the numerator of the vertical resolution. It pairs with MainYResolution1
                // in the same way the X pair does.
                mainYResolution0 = file.nativeFile.Exif.MainYResolution0;
                return mainYResolution0;
            }
        }

        /// <summary>
        /// Y分辨率(分母)（仅对Picture Part 子节点）
        /// </summary>
        public int MainYResolution1
        {
            get
            {
                // This is the denominator of the vertical resolution. A value of 0 means the pair
                // cannot be turned into a number.
                mainYResolution1 = file.nativeFile.Exif.MainYResolution1;
                return mainYResolution1;
            }
        }

        /// <summary>
        /// 图像分辨率单位（仅对Picture Part 子节点）
        /// </summary>
        public int MainResolutionUnit
        {
            get
            {
                // Exif uses 2 for inches and 3 for centimeters. For example, a resolution of 300/1
                // with unit 3 means 300 dots per centimeter.
                mainResolutionUnit = file.nativeFile.Exif.MainResolutionUnit;
                return mainResolutionUnit;
            }
        }

        /// <summary>
        /// 更新的最后日期和时间图像<br />
        /// 图像更新的最后日期和时间，
        /// </summary>
        public string MainDateTime
        {
            get
            {
                // Exif date-time strings use the form "YYYY:MM:DD HH:MM:SS" with colons in the
                // date part. They must be parsed with that exact layout rather than a culture
                // default.
                mainDateTime = file.nativeFile.Exif.MainDateTime;
                return mainDateTime;
            }
        }

        /// <summary>
        /// 对该图像的题名/说明
        /// </summary>
        public string MainImageDescription
        {
            get
            {
                mainImageDescription = file.nativeFile.Exif.MainImageDescription;
                return mainImageDescription;
            }
        }

        /// <summary>
        /// 图象输入装备的制造商<br />
        /// 拍摄设备的制造商名称
        /// </summary>
        public string MainMake
        {
            get
            {
                mainMake = file.nativeFile.Exif.MainMake;
                return mainMake;
            }
        }

        /// <summary>
        /// 图像输入装备型号
        /// </summary>
        public string MainModel
        {
            get
            {
                mainModel = file.nativeFile.Exif.MainModel;
                return mainModel;
            }
        }

        /// <summary>
        /// ND of software used by image change
        /// </summary>
        public string MainSoftware
        {
            get
            {
                // The value comes straight from the native object with no trimming, so any padding
                // stored in the tag is passed on to the caller.
                mainSoftware = file.nativeFile.Exif.MainSoftware;
                return mainSoftware;
            }
        }

        /// <summary>
        /// 予图像制作者的姓名
        /// </summary>
        public string MainArtist
        {
            get
            {
                mainArtist = file.nativeFile.Exif.MainArtist;
                return mainArtist;
            }
        }

        /// <summary>
        /// 该图像版权声明
        /// </summary>
        public string MainCopyright
        {
            get
            {
                mainCopyright = file.nativeFile.Exif.MainCopyright;
                return mainCopyright;
            }
        }

        public int ThumbnailCompression
        {
            get
            {
                // Exif uses 6 here for a JPEG-compressed thumbnail and 1 for an uncompressed one.
                thumbnailCompression = file.nativeFile.Exif.ThumbnailCompression;
                return thumbnailCompression;
            }
        }

        public int ThumbnailOrientation
        {
            get
            {
                // This uses the same 1 to 8 code set as MainOrientation but applies to the
                // thumbnail. The two can differ, so rotate a displayed thumbnail by this value.
                thumbnailOrientation = file.nativeFile.Exif.ThumbnailOrientation;
                return thumbnailOrientation;
            }
        }

        public int ThumbnailYCbCrPositioning
        {
            get
            {
                thumbnailYCbCrPositioning = file.nativeFile.Exif.ThumbnailYCbCrPositioning;
                return thumbnailYCbCrPositioning;
            }
        }

        public int ThumbnailXResolution0
        {
            get
            {
                // This is the thumbnail's horizontal resolution numerator. Divide it by
                // ThumbnailXResolution1 in the unit given by ThumbnailResolutionUnit.
                thumbnailXResolution0 = file.nativeFile.Exif.ThumbnailXResolution0;
                return thumbnailXResolution0;
            }
        }

        public int ThumbnailXResolution1
        {
            get
            {
                // This is the thumbnail's horizontal resolution denominator. Check it for zero
                // before dividing.
                thumbnailXResolution1 = file.nativeFile.Exif.ThumbnailXResolution1;
                return thumbnailXResolution1;
            }
        }

        public int ThumbnailYResolution0
        {
            get
            {
                // This is the thumbnail's vertical resolution numerator, read in the same way as
                // the X pair.
                thumbnailYResolution0 = file.nativeFile.Exif.ThumbnailYResolution0;
                return thumbnailYResolution0;
            }
        }

        public int ThumbnailYResolution1
        {
            get
            {
                // This is the thumbnail's vertical resolution denominator. Check it for zero
                // before dividing.
                thumbnailYResolution1 = file.nativeFile.Exif.ThumbnailYResolution1;
                return thumbnailYResolution1;
            }
        }

        public int ThumbnailResolutionUnit
        {
            get
            {
                // This uses the same 2 for inches and 3 for centimeters as MainResolutionUnit, but
                // applies to the thumbnail's resolution pairs.
                thumbnailResolutionUnit = file.nativeFile.Exif.ThumbnailResolutionUnit;
                return thumbnailResolutionUnit;
            }
        }

        public string ThumbnailDateTime
        {
            get
            {
                // Uses the same colon-separated date-time layout as MainDateTime.
                thumbnailDateTime = file.nativeFile.Exif.ThumbnailDateTime;
                return thumbnailDateTime;
            }
        }

        public string ThumbnailImageDescription
        {
            get
            {
                thumbnailImageDescription = file.nativeFile.Exif.ThumbnailImageDescription;
                return thumbnailImageDescription;
            }
        }

        public string ThumbnailMake
        {
            get
            {
                thumbnailMake = file.nativeFile.Exif.ThumbnailMake;
                return thumbnailMake;
            }
        }

        public string ThumbnailModel
        {
            get
            {
                thumbnailModel = file.nativeFile.Exif.ThumbnailModel;
                return thumbnailModel;
            }
        }

        public string ThumbnailSoftware
        {
            get
            {
                thumbnailSoftware = file.nativeFile.Exif.ThumbnailSoftware;
                return thumbnailSoftware;
            }
        }

        public string ThumbnailArtist
        {
            get
            {
                thumbnailArtist = file.nativeFile.Exif.ThumbnailArtist;
                return thumbnailArtist;
            }
        }

        public string ThumbnailCopyright
        {
            get
            {
                thumbnailCopyright = file.nativeFile.Exif.ThumbnailCopyright;
                return thumbnailCopyright;
            }
        }

        public Image ThumbnailImage
        {
            // Unlike the other properties, no field keeps this value, and the getter returns the
            // native object's Image directly. Whether each read gives a new Image or a shared one
            // depends on the native Exif object, so confirm that before disposing the result.
            get
            {
                return file.nativeFile.Exif.ThumbnailImage;
            }
        }

        /// <summary>
        /// Exif标准的版本
        /// </summary>
        public string Version
        {
            get
            {
                // Exif stores its version as four ASCII digits, for example "0230".
                version = file.nativeFile.Exif.Version;
                return version;
            }
        }

        /// <summary>
        /// FlashPix格式的版本
        /// </summary>
        public string FlashPixVersion
        {
            get
            {
                flashPixVersion = file.nativeFile.Exif.FlashPixVersion;
                return flashPixVersion;
            }
        }

        /// <summary>
        /// 色彩转换法则
        /// </summary>
        public int ColorSpace
        {
            get
            {
                // Exif uses 1 for sRGB and 65535 for uncalibrated.
                colorSpace = file.nativeFile.Exif.ColorSpace;
                return colorSpace;
            }
        }

        /// <summary>
        /// 有效宽度,单位为像素<br />
        /// 显示一幅图像的波长，而不是数据大小
        /// </summary>
        public int PixelXDimension
        {
            get
            {
                // This is the valid image width in pixels. It can be smaller than the width of the
                // stored pixel data when the data has padding.
                pixelXDimension = file.nativeFile.Exif.PixelXDimension;
                return pixelXDimension;
            }
        }

        /// <summary>
        /// 有效高度,单位为像素<br />
        /// 显示一幅图像的高度，而不是数据大小
        /// </summary>
        public int PixelYDimension
        {
            get
            {
                pixelYDimension = file.nativeFile.Exif.PixelYDimension;
                return pixelYDimension;
            }
        }

        /// <summary>
        /// 图像中的各种象素代表的含义<br />
        /// 每一个构成要素的意义
        /// </summary>
        public string ComponentsConfiguration
        {
            get
            {
                // Exif lists the order of the color channels here, one code per position, for
                // example Y, Cb, Cr followed by an unused slot.
                componentsConfiguration = file.nativeFile.Exif.ComponentsConfiguration;
                return componentsConfiguration;
            }
        }

        /// <summary>
        /// 压缩比的设置（实际压缩率）
        /// </summary>
        public int CompressedBitsPerPixel0
        {
            get
            {
                // Divide by CompressedBitsPerPixel1 to get the average bits per pixel. For
                // example, 4 and 1 give 4 bits per pixel.
                compressedBitsPerPixel0 = file.nativeFile.Exif.CompressedBitsPerPixel0;
                return compressedBitsPerPixel0;
            }
        }

        /// <summary>
        /// 压缩比的设置（实际压缩率）
        /// </summary>
        public int CompressedBitsPerPixel1
        {
            get
            {
                // This is the denominator of the compressed bits-per-pixel rational. Check it for
                // zero before dividing.
                compressedBitsPerPixel1 = file.nativeFile.Exif.CompressedBitsPerPixel1;
                return compressedBitsPerPixel1;
            }
        }

        /// <summary>
        /// 厂商保存的图像识别符
        /// </summary>
        public string MakerNote
        {
            get
            {
                // The maker note layout is defined by each camera vendor. This string is therefore
                // only as meaningful as the native object's conversion of those bytes.
                makerNote = file.nativeFile.Exif.MakerNote;
                return makerNote;
            }
        }

        /// <summary>
        /// 用户记录的图像识别符
        /// </summary>
        public string UserComment
        {
            get
            {
                // Read this together with UserCommentID. In Exif the comment is prefixed with an
                // eight-byte character-code identifier that says how the text is encoded.
                userComment = file.nativeFile.Exif.UserComment;
                return userComment;
            }
        }

        /// <summary>
        /// 与UserComment配合使用的标记<br />
        /// 用于分类用户注释的字符代码
        /// </summary>
        public string UserCommentID
        {
            get
            {
                userCommentID = file.nativeFile.Exif.UserCommentID;
                return userCommentID;
            }
        }

        /// <summary>
        /// 原始数据的年月日时分秒(摄影图像属性数据生成的日期时间)<br />
        /// 生成原始图像数据的日期和时间
        /// </summary>
        public string DateTimeOriginal
        {
            get
            {
                // Uses the same "YYYY:MM:DD HH:MM:SS" layout as MainDateTime and is the usual
                // capture time.
                dateTimeOriginal = file.nativeFile.Exif.DateTimeOriginal;
                return dateTimeOriginal;
            }
        }

        /// <summary>
        /// 数据数字化年月日时分秒<br />
        /// 以数字化形式创建图像数据的日期和时间
        /// </summary>
        public string DateTimeDigitized
        {
            get
            {
                dateTimeDigitized = file.nativeFile.Exif.DateTimeDigitized;
                return dateTimeDigitized;
            }
        }

        /// <summary>
        /// 文件modified的年月日时分秒(摄影时记录时间)
        /// </summary>
        public string SubSecTime
        {
            get
            {
                // This holds fraction-of-second digits that extend MainDateTime. For example, "25"
                // with a time ending in ":07" means 7.25 seconds.
                subSecTime = file.nativeFile.Exif.SubSecTime;
                return subSecTime;
            }
        }

        /// <summary>
        /// 原始图像数据modified的年月日时分秒(原摄影时记录时间) 
        /// </summary>
        public string SubSecTimeOriginal
        {
            get
            {
                // This extends DateTimeOriginal with fractional seconds. For example, "5" with
                // seconds "30" means 30.5 seconds.
                subSecTimeOriginal = file.nativeFile.Exif.SubSecTimeOriginal;
                return subSecTimeOriginal;
            }
        }

        /// <summary>
        /// 数据数据生成modified的年月日时分秒<br />
        /// 数字化数据的最小时刻秒
        /// </summary>
        public string SubSecTimeDigitized
        {
            get
            {
                // This holds the fractional-second digits that go with DateTimeDigitized.
                subSecTimeDigitized = file.nativeFile.Exif.SubSecTimeDigitized;
                return subSecTimeDigitized;
            }
        }

        /// <summary>
        /// 似乎是从照相机快门速度推出的曝光时间(分子)(换算为秒显的值)<br />
        /// 以秒显示的曝光时间
        /// </summary>
        public int ExposureTime0
        {
            get
            {
                // Exposure time in seconds is ExposureTime0 divided by ExposureTime1. For example,
                // 1 and 250 give 1/250 s, and 10 and 1 give 10 s.
                exposureTime0 = file.nativeFile.Exif.ExposureTime0;
                return exposureTime0;
            }
        }

        /// <summary>
        /// 似乎是从照相机快门速度推出的曝光时间(分母)(换算为秒显的值)
        /// </summary>
        public int ExposureTime1
        {
            get
            {
                exposureTime1 = file.nativeFile.Exif.ExposureTime1;
                return exposureTime1;
            }
        }

        /// <summary>
        /// 快门速度（曝光时间）的指数设置(分子)(换算为秒显的值)
        /// </summary>
        public int ShutterSpeedValue0
        {
            get
            {
                // This is an APEX value, where exposure time equals 2 to the power of minus the
                // quotient. For example, 8 and 1 give 1/256 s. The numerator is signed in Exif, so
                // negative values mean exposures longer than one second.
                shutterSpeedValue0 = file.nativeFile.Exif.ShutterSpeedValue0;
                return shutterSpeedValue0;
            }
        }

        /// <summary>
        /// 快门速度（曝光时间）的指数设置(分母)(换算为秒显的值)
        /// </summary>
        public int ShutterSpeedValue1
        {
            get
            {
                // This is the denominator of the APEX shutter speed. Check it for zero before
                // dividing.
                shutterSpeedValue1 = file.nativeFile.Exif.ShutterSpeedValue1;
                return shutterSpeedValue1;
            }
        }

        /// <summary>
        /// 镜圈值(分子)(换算为数字的值)
        /// </summary>
        public int ApertureValue0
        {
            get
            {
                // This is an APEX value, where the f-number equals 2 to the power of half the
                // quotient. For example, 4 and 1 give f/4, and 3 and 1 give about f/2.8.
                apertureValue0 = file.nativeFile.Exif.ApertureValue0;
                return apertureValue0;
            }
        }

        /// <summary>
        /// 镜圈值(分母)(换算为数字的值)
        /// </summary>
        public int ApertureValue1
        {
            get
            {
                // This is the denominator of the APEX aperture value. Check it for zero before
                // dividing.
                apertureValue1 = file.nativeFile.Exif.ApertureValue1;
                return apertureValue1;
            }
            set
            {
                apertureValue1 = value;
            }
        }

        /// <summary>
        /// 亮度值指数设置(分子)(换算为实际的值)<br />
        /// 被摄物体的亮度
        /// </summary>
        public int BrightnessValue0
        {
            get
            {
                // The APEX brightness is signed in Exif, so the quotient of this pair can be
                // negative for dark scenes.
                brightnessValue0 = file.nativeFile.Exif.BrightnessValue0;
                return brightnessValue0;
            }
        }

        /// <summary>
        /// 亮度值指数设置(分母)(换算为实际的值)
        /// </summary>
        public int BrightnessValue1
        {
            get
            {
                brightnessValue1 = file.nativeFile.Exif.BrightnessValue1;
                return brightnessValue1;
            }
        }

        /// <summary>
        /// 曝光补偿值(分子)(换算为实际的值)<br />
        /// 曝光补偿时的EV值
        /// </summary>
        public int ExposureBiasValue0
        {
            get
            {
                // The exposure bias in EV is this value divided by ExposureBiasValue1 and can be
                // negative. For example, -1 and 3 give -0.33 EV.
                exposureBiasValue0 = file.nativeFile.Exif.ExposureBiasValue0;
                return exposureBiasValue0;
            }
        }

        /// <summary>
        /// 曝光补偿值(分母)(换算为实际的值)
        /// </summary>
        public int ExposureBiasValue1
        {
            get
            {
                // This is the denominator of the exposure bias. Check it for zero before dividing.
                exposureBiasValue1 = file.nativeFile.Exif.ExposureBiasValue1;
                return exposureBiasValue1;
            }
        }

        /// <summary>
        /// 光圈限制(分子)
        /// </summary>
        public int MaxApertureValue0
        {
            get
            {
                // This uses the same APEX scale as ApertureValue0. The quotient converts to the
                // widest f-number of the lens in the same way.
                maxApertureValue0 = file.nativeFile.Exif.MaxApertureValue0;
                return maxApertureValue0;
            }
        }

        /// <summary>
        /// 光圈限制(分母)
        /// </summary>
        public int MaxApertureValue1
        {
            get
            {
                maxApertureValue1 = file.nativeFile.Exif.MaxApertureValue1;
                return maxApertureValue1;
            }
        }

        /// <summary>
        /// 摄影距离(分子)(lll米)
        /// </summary>
        public int SubjectDistance0
        {
            get
            {
                // The distance in meters is this value divided by SubjectDistance1. For example,
                // 350 and 100 give 3.5 m.
                subjectDistance0 = file.nativeFile.Exif.SubjectDistance0;
                return subjectDistance0;
            }
        }

        /// <summary>
        /// 摄影距离(分母)(lll米)
        /// </summary>
        public int SubjectDistance1
        {
            get
            {
                subjectDistance1 = file.nativeFile.Exif.SubjectDistance1;
                return subjectDistance1;
            }
        }

        /// <summary>
        /// 正在进行中的测光方法<br />
        /// 计量模式
        /// </summary>
        public int MeteringMode
        {
            get
            {
                // Exif uses codes such as 1 for average, 2 for center-weighted, 3 for spot and 5
                // for pattern metering.
                meteringMode = file.nativeFile.Exif.MeteringMode;
                return meteringMode;
            }
        }

        /// <summary>
        /// 摄影时光源<br />
        /// 光源
        /// </summary>
        public int LightSource
        {
            get
            {
                lightSource = file.nativeFile.Exif.LightSource;
                return lightSource;
            }
        }

        /// <summary>
        /// 摄影时用了(or无)flash和功能<br />
        /// 如果存在着闪光灯(装置)，这指出照相闪光灯的状态紧接在图像摄影之前<br />
        /// flash的功能设定
        /// </summary>
        public int Flash
        {
            get
            {
                // This is a bit field. Bit 0 set means the flash fired, so the value 1 means fired
                // and 0 means not fired. The higher bits carry return and mode details, so test
                // bits rather than comparing the whole value.
                flash = file.nativeFile.Exif.Flash;
                return flash;
            }
        }

        /// <summary>
        /// 镜头焦距(分子)(lll毫米)
        /// </summary>
        public int FocalLength0
        {
            get
            {
                // The focal length in millimeters is this value divided by FocalLength1. For
                // example, 500 and 10 give 50 mm.
                focalLength0 = file.nativeFile.Exif.FocalLength0;
                return focalLength0;
            }
        }

        /// <summary>
        /// 镜头焦距(分母)(lll毫米)
        /// </summary>
        public int FocalLength1
        {
            get
            {
                focalLength1 = file.nativeFile.Exif.FocalLength1;
                return focalLength1;
            }
        }

        /// <summary>
        /// F值，该值可以表示镜头所能达到的镜圈最大值(分子)
        /// </summary>
        public int FNumber0
        {
            get
            {
                // The f-number is this value divided by FNumber1. For example, 28 and 10 give
                // f/2.8.
                fNumber0 = file.nativeFile.Exif.FNumber0;
                return fNumber0;
            }
        }

        /// <summary>
        /// F值，该值可以表示镜头所能达到的镜圈最大值(分母)
        /// </summary>
        public int FNumber1
        {
            get
            {
                // This is the denominator of the f-number. A value of 0 leaves FNumber0 with no
                // usable quotient.
                fNumber1 = file.nativeFile.Exif.FNumber1;
                return fNumber1;
            }
        }

        /// <summary>
        /// 摄影时的曝光条件<br />
        /// 照相机使用的曝光程式
        /// </summary>
        public int ExposureProgram
        {
            get
            {
                // Exif uses 1 for manual, 2 for normal program, 3 for aperture priority and 4 for
                // shutter priority.
                exposureProgram = file.nativeFile.Exif.ExposureProgram;
                return exposureProgram;
            }
        }

        /// <summary>
        /// 图像显示光谱单元特性 (参考ISO 102229第11章)
        /// </summary>
        public string SpectralSensitivity
        {
            get
            {
                spectralSensitivity = file.nativeFile.Exif.SpectralSensitivity;
                return spectralSensitivity;
            }
        }

        /// <summary>
        /// 摄影时的ISO感光度
        /// </summary>
        public int ISOSpeedRatings
        {
            get
            {
                // This holds a single integer ISO value, for example 100.
                isoSpeedRatings = file.nativeFile.Exif.ISOSpeedRatings;
                return isoSpeedRatings;
            }
        }

        /// <summary>
        /// 关于闪烁，这意味着镜头的V字母轮廓是作为对镜圈和z-款项 (参考贴附)(分子)<br />
        /// flash能量(WCPS)
        /// </summary>
        public int FlashEnergy0
        {
            get
            {
                // The flash energy is this value divided by FlashEnergy1, in beam candle power
                // seconds.
                flashEnergy0 = file.nativeFile.Exif.FlashEnergy0;
                return flashEnergy0;
            }
        }

        /// <summary>
        /// 关于闪烁，这意味着镜头的V字母轮廓是作为对镜圈和z-款项 (参考贴附)(分母)
        /// </summary>
        public int FlashEnergy1
        {
            get
            {
                flashEnergy1 = file.nativeFile.Exif.FlashEnergy1;
                return flashEnergy1;
            }
        }

        /// <summary>
        /// X在2平面的分辨率(分子)(单位为次/单位length).<br />
        /// 图像传感器的焦平面一X分辨率
        /// </summary>
        public int FocalPlaneXResolution0
        {
            get
            {
                // This is the numerator of the sensor-plane horizontal resolution. Divide it by
                // FocalPlaneXResolution1 in the unit given by FocalPlaneResolutionUnit.
                focalPlaneXResolution0 = file.nativeFile.Exif.FocalPlaneXResolution0;
                return focalPlaneXResolution0;
            }
        }

        /// <summary>
        /// X在2平面的分辨率(分母)(单位为次/单位length).
        /// </summary>
        public int FocalPlaneXResolution1
        {
            get
            {
                // This is the denominator of the sensor-plane horizontal resolution. Check it for
                // zero before dividing.
                focalPlaneXResolution1 = file.nativeFile.Exif.FocalPlaneXResolution1;
                return focalPlaneXResolution1;
            }
        }

        /// <summary>
        /// Y在2平面的分辨率(分子)(单位为次/单位length).
        /// </summary>
        public int FocalPlaneYResolution0
        {
            get
            {
                // This is the numerator of the sensor-plane vertical resolution, read in the same
                // way as the X pair.
                focalPlaneYResolution0 = file.nativeFile.Exif.FocalPlaneYResolution0;
                return focalPlaneYResolution0;
            }
        }

        /// <summary>
        /// Y在2平面的分辨率(分母)(单位为次/单位length).
        /// </summary>
        public int FocalPlaneYResolution1
        {
            get
            {
                // This is the denominator of the sensor-plane vertical resolution. Check it for
                // zero before dividing.
                focalPlaneYResolution1 = file.nativeFile.Exif.FocalPlaneYResolution1;
                return focalPlaneYResolution1;
            }
        }

        /// <summary>
        /// 决定X和Y的分辨率的测量单位<br />
        /// 图像传感器的焦平面一分辨率单位
        /// </summary>
        public int FocalPlaneResolutionUnit
        {
            get
            {
                // Uses the same 2 for inches and 3 for centimeters as MainResolutionUnit, but
                // applies to the focal-plane pairs.
                focalPlaneResolutionUnit = file.nativeFile.Exif.FocalPlaneResolutionUnit;
                return focalPlaneResolutionUnit;
            }
        }

        /// <summary>
        /// 摄影时对象主体的位置和面积
        /// </summary>
        public int SubjectLocationX
        {
            get
            {
                // This is a pixel column in the main image. Together with SubjectLocationY it
                // gives one point.
                subjectLocationX = file.nativeFile.Exif.SubjectLocationX;
                return subjectLocationX;
            }
        }

        /// <summary>
        /// 摄影时对象主体的位置和面积
        /// </summary>
        public int SubjectLocationY
        {
            get
            {
                subjectLocationY = file.nativeFile.Exif.SubjectLocationY;
                return subjectLocationY;
            }
        }

        /// <summary>
        /// 仔细辨读图象质量(分子)<br />
        /// 被摄物体的独特指数
        /// </summary>
        public int ExposureIndex0
        {
            get
            {
                // The exposure index is this value divided by ExposureIndex1.
                exposureIndex0 = file.nativeFile.Exif.ExposureIndex0;
                return exposureIndex0;
            }
        }

        /// <summary>
        /// 仔细辨读图象质量(分母)
        /// </summary>
        public int ExposureIndex1
        {
            get
            {
                exposureIndex1 = file.nativeFile.Exif.ExposureIndex1;
                return exposureIndex1;
            }
        }

        /// <summary>
        /// 这个图象传感器在图像获取时是有用的 <br />
        /// 图像传器类型
        /// </summary>
        public int SensingMethod
        {
            get
            {
                // Exif uses 2 for a one-chip color area sensor, the usual case for single-sensor
                // cameras.
                sensingMethod = file.nativeFile.Exif.SensingMethod;
                return sensingMethod;
            }
        }

        /// <summary>
        /// 指示图像来源<br />
        /// 图像源文件描述
        /// </summary>
        public int FileSource
        {
            get
            {
                // In Exif the value 3 means the image came from a digital still camera.
                fileSource = file.nativeFile.Exif.FileSource;
                return fileSource;
            }
        }

        /// <summary>
        /// 指示图象类型
        /// </summary>
        public int SceneType
        {
            get
            {
                // In Exif the value 1 means the image was photographed directly.
                sceneType = file.nativeFile.Exif.SceneType;
                return sceneType;
            }
        }

        /// <summary>
        /// GPS标记的版本
        /// </summary>
        public string GPSVersion
        {
            get
            {
                // Exif stores the GPS version as four bytes, for example 2.2.0.0. The format of
                // this string is set by the native object.
                gpsVersion = file.nativeFile.Exif.GPSVersion;
                return gpsVersion;
            }
        }

        /// <summary>
        /// 使用的地图数据
        /// </summary>
        public string MapDatum
        {
            get
            {
                mapDatum = file.nativeFile.Exif.MapDatum;
                return mapDatum;
            }
        }

        /// <summary>
        /// 图像中心纬度
        /// </summary>
        public string Latitude
        {
            get
            {
                // This is the string form of the position. For arithmetic use the LatitudeD, M and
                // S pairs, which carry the same value as rationals.
                latitude = file.nativeFile.Exif.Latitude;
                return latitude;
            }
        }

        /// <summary>
        /// GPS纬度(度)分子
        /// </summary>
        public int LatitudeD0
        {
            get
            {
                // Decimal degrees are D0/D1 plus (M0/M1)/60 plus (S0/S1)/3600. For example, 31/1,
                // 14/1 and 3000/100 give 31 + 0.2333 + 0.0083, which is about 31.2417.
                latitudeD0 = file.nativeFile.Exif.LatitudeD0;
                return latitudeD0;
            }
        }

        /// <summary>
        /// GPS纬度(度)分母
        /// </summary>
        public int LatitudeD1
        {
            get
            {
                // This is the degree denominator, usually 1. Check it for zero before dividing.
                latitudeD1 = file.nativeFile.Exif.LatitudeD1;
                return latitudeD1;
            }
        }

        /// <summary>
        /// GPS纬度(分)分子
        /// </summary>
        public int LatitudeM0
        {
            get
            {
                // This is the minute numerator. Divide by LatitudeM1, and the result is at most 60
                // in a well-formed tag.
                latitudeM0 = file.nativeFile.Exif.LatitudeM0;
                return latitudeM0;
            }
        }

        /// <summary>
        /// GPS纬度(分)分母
        /// </summary>
        public int LatitudeM1
        {
            get
            {
                // This is the minute denominator. Check it for zero before dividing.
                latitudeM1 = file.nativeFile.Exif.LatitudeM1;
                return latitudeM1;
            }
        }

        /// <summary>
        /// GPS纬度(秒)分子
        /// </summary>
        public int LatitudeS0
        {
            get
            {
                // This is the second numerator. Camera GPS often stores fractional seconds, for
                // example 3000 over 100 for 30 seconds.
                latitudeS0 = file.nativeFile.Exif.LatitudeS0;
                return latitudeS0;
            }
        }

        /// <summary>
        /// GPS纬度(秒)分母
        /// </summary>
        public int LatitudeS1
        {
            get
            {
                // This is the second denominator. Check it for zero before dividing.
                latitudeS1 = file.nativeFile.Exif.LatitudeS1;
                return latitudeS1;
            }
        }

        /// <summary>
        /// 图像中心经度
        /// </summary>
        public string Longitude
        {
            get
            {
                // This is the string form of the longitude. For arithmetic use the LongitudeD, M
                // and S pairs.
                longitude = file.nativeFile.Exif.Longitude;
                return longitude;
            }
        }

        /// <summary>
        /// GPS经度(度)分子
        /// </summary>
        public int LongitudeD0
        {
            get
            {
                // Converts with the same degree, minute and second formula as the latitude pairs.
                // For example, 121/1, 30/1 and 0/1 give 121.5 degrees.
                longitudeD0 = file.nativeFile.Exif.LongitudeD0;
                return longitudeD0;
            }
        }

        /// <summary>
        /// GPS经度(度)分母
        /// </summary>
        public int LongitudeD1
        {
            get
            {
                // This is the degree denominator of the longitude. Check it for zero before
                // dividing.
                longitudeD1 = file.nativeFile.Exif.LongitudeD1;
                return longitudeD1;
            }
        }

        /// <summary>
        /// GPS经度(分)分子
        /// </summary>
        public int LongitudeM0
        {
            get
            {
                // This is the minute numerator of the longitude. Divide it by LongitudeM1.
                longitudeM0 = file.nativeFile.Exif.LongitudeM0;
                return longitudeM0;
            }
        }

        /// <summary>
        /// GPS经度(分)分母
        /// </summary>
        public int LongitudeM1
        {
            get
            {
                // This is the minute denominator of the longitude. Check it for zero before
                // dividing.
                longitudeM1 = file.nativeFile.Exif.LongitudeM1;
                return longitudeM1;
            }
        }

        /// <summary>
        /// GPS经度(秒)分子
        /// </summary>
        public int LongitudeS0
        {
            get
            {
                // This is the second numerator of the longitude. Divide it by LongitudeS1, then by
                // 3600 to get degrees.
                longitudeS0 = file.nativeFile.Exif.LongitudeS0;
                return longitudeS0;
            }
        }

        /// <summary>
        /// GPS经度(秒)分母
        /// </summary>
        public int LongitudeS1
        {
            get
            {
                // This is the second denominator of the longitude. Check it for zero before
                // dividing.
                longitudeS1 = file.nativeFile.Exif.LongitudeS1;
                return longitudeS1;
            }
        }

        /// <summary>
        /// 海拔高度分子
        /// </summary>
        public int Altitude0
        {
            get
            {
                // The altitude in meters is this value divided by Altitude1.
                altitude0 = file.nativeFile.Exif.Altitude0;
                return altitude0;
            }
        }

        /// <summary>
        /// 海拔高度分母
        /// </summary>
        public int Altitude1
        {
            get
            {
                // This is the altitude denominator. A value of 0 means no usable altitude.
                altitude1 = file.nativeFile.Exif.Altitude1;
                return altitude1;
            }
        }
    }
}
