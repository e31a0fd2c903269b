/*
 * Drives a TWAIN scan through the ImageKit library and files the resulting pages as numbered JPEG
 * card images. GetTwainScannerList and ScanStart each build their own ImageKit instance through
 * TwainScanInitialize. ScanStart opens the chosen data source, applies settings through
 * ScannerSetting and UIControllableSetting, and runs the scan. On success it passes the BMP files
 * in the temporary image folder to one of two copy routines, which convert them to JPEG and number
 * them after the highest existing card. Callers get the outcome from the return value, ErrMessage,
 * ScannerSurface and myScanner2.CardSeqLatest. The remaining methods build error text and log the
 * capability values the data source reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;                            // ファイル操作用
using System.Drawing;
using System.Drawing.Imaging;
using Gartavan.ImageKit;
using Gartavan.ImageKit.Win;

using ScanApp.DataClass;
using ScanApp.Common;
using ScanApp.IniFile;

namespace ScanApp
{
    /// <summary>
    ///    スキャナーの処理を行うクラス（TWAIN呼出し）
    /// </summary>
    public class TWAIN
    {
        /// <summary>
        /// Number of scan attempts ScanStart makes. The loop switches to inch units only when the
        /// attempt counter equals 2, so the second attempt is the inch retry.
        /// </summary>
        public const int RETRYCOUNT = 2;

        /// <summary>
        /// Set on each failure path of ScanStart from a resource message. Callers read it when
        /// ScanStart returns false.
        /// </summary>
        public string ErrMessage { get; private set; }
        /// <summary>
        /// Set only when ScanStart succeeds, to the single or double surface constant matching the
        /// copy routine that ran.
        /// </summary>
        public int ScannerSurface { get; private set; }

        /// <summary>
        /// Settings source for the scan resolution (TwainDpi) and the business card paper size
        /// switch (TwainScanPaperSize). The constructor replaces this default instance with the
        /// caller's.
        /// </summary>
        private Service myServiceIni = new Service();

        /// <summary>
        ///    スキャナー接続情報読込、名刺ファイル情報読込実施
        /// </summary>
        public Scanner myScanner2 = new Scanner();

        /// <summary>
        /// Keeps the caller's settings object; ScannerSetting and UIControllableSetting read it on
        /// every scan.
        /// </summary>
        public TWAIN(Service setServiceIni)
        {
            // Stores a reference, so later changes the caller makes to the same Service object are
            // seen by the next scan.
            myServiceIni = setServiceIni;
        }

        /// <summary>
        ///   Imagekitからスキャナ一覧情報の取得
        /// </summary>
        /// <returns></returns>
        public DataSourceInformation[] GetTwainScannerList(IntPtr handle)
        {
            // Stays null only if the assignment below is skipped; otherwise it receives whatever
            // GetDataSources returns.
            DataSourceInformation[] myDSInfomation = null;
            // This instance is replaced at once by the initialized one from TwainScanInitialize.
            ImageKit myImagekit = new ImageKit();

            // The window handle goes to Initialize as the parent for any TWAIN dialogs, so it must
            // be a valid window of the calling form.
            myImagekit = TwainScanInitialize(handle);


            // Enumerates the TWAIN data sources that the initialized session can see. Callers can
            // pass an entry's name to ScanStart as scannerName.
            myDSInfomation = myImagekit.Scan.GetDataSources();

            // The instance is not terminated here, unlike in ScanStart.
            return myDSInfomation;

        }

        /// <summary>
        /// Twainスキャナ初期設定
        /// </summary>
        /// <param name="handle">親ウィンドウのハンドル</param>
        /// <returns></returns>
        private ImageKit TwainScanInitialize(IntPtr handle)
        {
            // Each call creates and initializes a separate ImageKit session, so scanner state is
            // never shared between calls to GetTwainScannerList and ScanStart.
            ImageKit myImageKit = new ImageKit();

            // パラメの意味
            // 1. タイプ: 常に 1
            // 2. デフォルト状態に戻す: 0
            // 3. アプリケーションに表示されるバージョン情報
            // 4. ベンダ名
            // 5. プロダクト名
            // 6. TWAIN_32.DLLが呼び出す、ベンダ提供のアプリケーション名
            myImageKit.Scan.Initialize(handle, 1, 0, "ImageKit.NET Sample", "GARTAVAN Corp.", "ImageKit", "ImageKit.NET");

            // The caller owns the returned session; ScanStart ends it with Scan.Terminate after
            // closing the data source.
            return myImageKit;
        }


        /// <summary>
        ///  スキャナ読み取りを開始する
        /// </summary>
        /// <param name="handle">親プロセスのハンドル</param>
        /// <param name="scannerName">TWAINスキャナ名</param>
        /// <returns>True:成功, False:失敗</returns>
        public bool ScanStart(IntPtr handle, string scannerName)
        {
            // Stays false unless a copy routine runs; every failure branch also sets ErrMessage.
            bool result = false;
            // Replaced immediately by the initialized session below.
            ImageKit myImagekit = new ImageKit();

            // A fresh session per scan; Terminate at the end of this method is reached on both the
            // open-success and open-failure paths.
            myImagekit = TwainScanInitialize(handle);
            // The data source must be named before OpenDataSource, which opens the source with
            // this name.
            myImagekit.Scan.DataSourceName = scannerName;

            // If the source cannot be opened there is no retry: ErrMessage gets the first
            // unsupported message and control goes straight to Terminate.
            if (myImagekit.Scan.OpenDataSource())
            {
                // Holds the unit passed to ScannerSetting for the current attempt.
                ScanUnit curUnit;

                // Two passes with RETRYCOUNT = 2: pass 1 uses pixels and pass 2 uses inches. The
                // loop exits early on success, on no paper, or on a cancelled dialog.
                for (int scanRetryCount = 1; scanRetryCount <= RETRYCOUNT; scanRetryCount++)
                {   // 1回目はピクセル設定。スキャン失敗したときはinch単位指定でリトライ
                    // Reset on every pass, so only the pass whose counter equals 2 uses inches.
                    curUnit = ScanUnit.Pixels;

                    // The retry is logged at ERR level before the settings are applied again.
                    if (scanRetryCount == 2)
                    {
                        curUnit = ScanUnit.Inches;
                        // The same open data source and session are reused for the retry; nothing
                        // is closed or reopened between passes.
                        Message.WriteLog("ScanStart() retry " + scanRetryCount.ToString() + "times, unit = " + curUnit, "ERR");
                    }

                    // A false result here means the source reported no UI control capability or
                    // threw while being configured. That case goes to the else branch below and
                    // may be retried.
                    if (ScannerSetting(myImagekit, curUnit))
                    {
                        // Processes pending window messages before the blocking Execute call. The
                        // call after Execute does the same once control returns.
                        System.Windows.Forms.Application.DoEvents();

                        // スキャン実行の判定
                        bool execFlag = myImagekit.Scan.Execute();

                        // Execute has returned by this point. Its result is logged together with
                        // the capability dump below before it is checked.
                        System.Windows.Forms.Application.DoEvents();
                        //-----------------------------------
                        // 使用可能なinterface項目, 設定値を出力
                        WriteLog_TwainSupportedValue(myImagekit);
                        //-----------------------------------

                        if (execFlag)
                        {
                            // 両面読取り機能SUPPORT
                            bool duplexFlag = myImagekit.Scan.IsCapabilitySupported(ScanCapability.Duplex);

                            // The duplex capability query decides the copy routine. If the source
                            // does not report duplex support, the scan counts as failed and no
                            // images are copied, even when Execute succeeded.
                            if (duplexFlag)
                            {
                                // The code reads Scan.Value right after the duplex capability
                                // query. 0 selects single-surface filing; any other value selects
                                // front/back filing.
                                if (myImagekit.Scan.Value == 0)
                                {   // 1面
                                    // The highest card number written (or the previous maximum if
                                    // the folder held no new BMPs) becomes the latest sequence
                                    // number.
                                    myScanner2.CardSeqLatest = ImageCopy_SingleSurface();
                                    ScannerSurface = ConstData.ScannerSurface.SINGLE_SURFACE;
                                    result = true;
                                }
                                else
                                {   // 両面
                                    // Same as the single-surface case, but the number counts front
                                    // pages only. Back pages reuse their front page's number.
                                    myScanner2.CardSeqLatest = ImageCopy_DoubleSurface();
                                    ScannerSurface = ConstData.ScannerSurface.DOUBLE_SURFACE;
                                    result = true;
                                }
                            }
                            else
                            {
                                // The resource format gets Environment.NewLine for two
                                // placeholders.
                                ErrMessage = String.Format(Properties.ResourceMsgScanner.TWAIN_ERR_SCAN_UNSUPPORTED4, Environment.NewLine, Environment.NewLine);
                                // ErrorStatus here may still hold a value from an earlier call,
                                // since the duplex check itself sets no error text.
                                Message.WriteLog("TWAIN error, myImagekit.Scan.IsCapabilitySupported() = false, " + TwainErrMessage(myImagekit.ErrorStatus), "ERR");
                                result = false;
                            }
                        }
                        else
                        {
                            // After a failed Execute, ErrorStatus chooses the message. NoPaper and
                            // CancelDialog also end the retry loop through the check after this
                            // block.
                            if (myImagekit.ErrorStatus == Error.NoPaper)
                            {
                                // スキャナのADFに原稿がなかった場合は、自動的に終了（リトライ実施しない）
                                ErrMessage = Properties.ResourceMsgScanner.TWAIN_ERR_SCAN_NOPAPER;
                            }
                            else if (myImagekit.ErrorStatus == Error.CancelDialog)
                            {
                                // スキャナのダイアログでキャンセルされた場合は、自動的に終了（リトライ実施しない）
                                ErrMessage = Properties.ResourceMsgScanner.TWAIN_ERR_SCAN_CANCEL;
                            }
                            else
                            {
                                // 次の原因が予想：UIコントロールできない
                                ErrMessage = String.Format(Properties.ResourceMsgScanner.TWAIN_ERR_SCAN_UNSUPPORTED3, myImagekit.ErrorStatus, Environment.NewLine, Environment.NewLine);

                                // Only this branch logs the error and dumps capabilities a second
                                // time. The first dump already ran right after Execute.
                                Message.WriteLog("TWAIN error, myImagekit.Scan.Execute() = false, " + TwainErrMessage(myImagekit.ErrorStatus), "ERR");
                                // Repeats the capability dump for the failing state.
                                WriteLog_TwainSupportedValue(myImagekit);
                            }
                            // Reached by all three failed-Execute cases; the loop-end checks then
                            // decide between retrying and stopping.
                            result = false;
                        }
                    }
                    else
                    {
                        // 次の原因が予想：UIコントロールできない
                        ErrMessage = String.Format(Properties.ResourceMsgScanner.TWAIN_ERR_SCAN_UNSUPPORTED2, Environment.NewLine, Environment.NewLine);

                        // ErrorStatus is logged even though ScannerSetting may have failed without
                        // an ImageKit error, for example when UI control is unsupported.
                        Message.WriteLog("TWAIN error, ScannerSetting(myImagekit) = false, " + TwainErrMessage(myImagekit.ErrorStatus), "ERR");
                        // The loop goes on to the inch retry unless ErrorStatus happens to be
                        // NoPaper or CancelDialog.
                        result = false;
                    }

                    //reusult=trueならおわり
                    if (result)
                    {
                        // Ends the loop after the first successful pass, so the inch pass runs
                        // only after a pixel failure.
                        break;
                    }

                    // This check runs after every failed pass, including a failed duplex check.
                    // Any other error status leads to the next pass if one remains.
                    if (myImagekit.ErrorStatus == Error.NoPaper || myImagekit.ErrorStatus == Error.CancelDialog)
                    {
                        // リトライはしないため。
                        break;
                    }


                }//リトライ終わり
                // Closes the data source once, after all passes, before the session is terminated.
                myImagekit.Scan.CloseDataSource();
            }
            else
            {
                // 次の原因が予想：スキャナのドライバーが接続されていない
                ErrMessage = String.Format(Properties.ResourceMsgScanner.TWAIN_ERR_SCAN_UNSUPPORTED1, Environment.NewLine, Environment.NewLine);
                // The ImageKit error status is added to the log to help find the cause.
                Message.WriteLog("TWAIN error, myImagekit.Scan.OpenDataSource() = false, " + TwainErrMessage(myImagekit.ErrorStatus), "ERR");
                // No retry happens for an open failure; the loop is never entered.
                result = false;
            }

            // Ends the session on every path of ScanStart after the data source work is done.
            myImagekit.Scan.Terminate();

            // True only if one copy routine ran in some pass.
            return result;
        }

        /// <summary>
        /// スキャナ設定を適用する
        /// </summary>
        /// <param name="myImageKit"></param>
        /// <param name="myUnit"></param>
        /// <returns></returns>
        private bool ScannerSetting(ImageKit myImageKit, ScanUnit myUnit)
        {
            // Becomes true only when the UI controllable capability is reported and no exception
            // is thrown.
            bool result = false;

            // Any exception from the setters below makes the method return false, which counts as
            // a failed pass in ScanStart.
            try
            {
                // 転送方法をファイル転送に設定
                myImageKit.Scan.Transfer = ScanTransfer.File;

                // BMP（非圧縮）で保存
                myImageKit.Scan.Compression = ScanCompression.NoCompression;
                // The scan is written as uncompressed BMP files. The copy routines look only for
                // *.bmp in the same folder this path points to.
                myImageKit.Scan.FileFormat = ScanFileFormat.Bitmap; // 名刺画像共通化

                // ファイル名と保存先の設定
                FilePath myFilePath = new FilePath();
                // Must be the same folder that ImageCopy_SingleSurface and ImageCopy_DoubleSurface
                // read from.
                string filePath = myFilePath.Scan_Image_Folder;
                // The file name is stamped to the second. The copy routines later take the part
                // before '_' as the scan's stamp and the part after it as a page number.
                DateTime dt = DateTime.Now;
                // Produces a name of the form folder\stamp_.bmp. The copy routines call int.Parse
                // on the part after '_', so the files found there must carry a number in that
                // position.
                myImageKit.Scan.FileName = filePath + "\\" + dt.ToString("yyyyMMddHHmmss") + "_.bmp";

                // 解像度(ini変更可能)
                myImageKit.Scan.XResolution = myServiceIni.TwainDpi;
                // Y resolution mirrors X, so pixels are square.
                myImageKit.Scan.YResolution = myServiceIni.TwainDpi;

                // ユーザーインターフェイス制御機能SUPPORT
                if (myImageKit.Scan.IsCapabilitySupported(ScanCapability.UIControllable))
                {
                    // The code reads Scan.Value right after the capability query. 1 applies the
                    // full UI controllable setup; 0 suppresses the driver UI and skips that setup.
                    if (myImageKit.Scan.Value == 1)
                    {
                        // Only this path applies myUnit, so the inch retry in ScanStart changes
                        // the settings only when the source reports value 1.
                        UIControllableSetting(myImageKit, myUnit);
                    }
                    else if (myImageKit.Scan.Value == 0)
                    {
                        // With the UI suppressed, none of the UIControllableSetting values (paper
                        // size, unit, image processing) are applied.
                        myImageKit.Scan.UserInterface = ScanUserInterface.Suppressed;
                    }

                    // True even when Value is neither 0 nor 1, in which case no UI mode is set at
                    // all.
                    result = true;
                }
                else
                {
                    // Without the capability, ScanStart logs an error and moves on to the next
                    // pass.
                    result = false;
                }
            }
            catch
            {
                // Exceptions are swallowed; ScanStart sees only false and logs the current
                // ErrorStatus.
                result = false;
            }

            // True means the scan may be executed.
            return result;
        }

        /// <summary>
        /// スキャナ設定値を適用する
        /// </summary>
        /// <param name="myImageKit"></param>
        /// <param name="myUnit"></param>
        private void UIControllableSetting(ImageKit myImageKit, ScanUnit myUnit)
        {
            // Exceptions are logged and swallowed here, so ScannerSetting still reports success
            // even if this setup stops partway through.
            try
            {
                //---------------------------------------
                // TWAINの最小仕様
                //---------------------------------------
                // ユーザーインターフェイスモード ： 拡張UIモード(UIControllableを表示する指定) <- スキャナ画面でSCAN実施
                myImageKit.Scan.UserInterface = ScanUserInterface.UIControllable;

                // 画像タイプ ： カラー
                myImageKit.Scan.PixelType = ScanPixelType.RGB;

                // ビット深度 ： 24ビット
                myImageKit.Scan.BitDepth = Convert.ToInt32("24");

                // ドロップアウトカラー ： なし
                myImageKit.Scan.DropoutColor = ScanDropoutColor.None;

                //---------------------------------------
                // TWAINの拡張
                //---------------------------------------

                // 用紙サイズ ： 定型サイズ
                if (myImageKit.Scan.IsCapabilitySupported(ScanCapability.UndefinedImageSize))
                {
                    // The code reads Scan.Value right after the capability query. 0 sets a
                    // user-defined size; any other value sets undefined size.
                    if (myImageKit.Scan.Value == 0)
                    {
                        // This choice can be overridden a few lines below by the ini paper size
                        // switch.
                        myImageKit.Scan.PaperSize = ScanPaperSize.UserSize;
                        // The debug log records which size branch was taken.
                        Message.WriteDebugLog("  用紙サイズを UserSize に設定");
                    }
                    else
                    {
                        // The other value picks undefined size.
                        myImageKit.Scan.PaperSize = ScanPaperSize.UndefinedSize;
                        // Logged the same way as the other branch.
                        Message.WriteDebugLog("  用紙サイズを UndefinedSize に設定");
                    }
                }

                //---------------------------------------
                // TWAINの拡張
                if (myServiceIni.TwainScanPaperSize == 1)
                {
                    // When the ini value is 1, business card size overrides whatever the
                    // capability check chose above. For example, value 1 ends with BusinessCard
                    // even if UserSize was just set.
                    myImageKit.Scan.PaperSize = ScanPaperSize.BusinessCard;
                }

                //---------------------------------------
                // SDK項目の拡張

                // 傾き補正
                myImageKit.Scan.BorderDetection = true;
                // Deskew is set together with border detection.
                myImageKit.Scan.Deskew = 1;

                // 画像処理のモード
                myImageKit.Scan.Mode = ScanMode.ArakawaPhotoRear;

                // 裏面の180度回転 ： しない
                myImageKit.Scan.RotateBack = 0;

                // 白紙ページ除去
                myImageKit.Scan.SkipBlankPage = -2;

                // IndexOf(...) == 0 means the data source name begins with this text. For names
                // with this prefix, the blank-page value set just above is replaced by 0.
                if (myImageKit.Scan.DataSourceName.IndexOf("Canon DR") == 0)
                {
                    // Overrides the earlier SkipBlankPage value.
                    myImageKit.Scan.SkipBlankPage = 0;
                }
                else if (myImageKit.Scan.DataSourceName.IndexOf("EPSON") == 0)
                {
                    // A second name prefix gets the same override.
                    myImageKit.Scan.SkipBlankPage = 0;
                }
 

                // 単位
                myImageKit.Scan.Unit = myUnit;

                //-----------------------------------
                // 画像処理パラメーター
                myImageKit.Scan.Brightness = Convert.ToInt32("0");
                // Fixed contrast value.
                myImageKit.Scan.Contrast = Convert.ToInt32("0");
                // Convert.ToSingle parses the literal with the current culture's number format.
                myImageKit.Scan.Gamma = Convert.ToSingle("2.2");
                // Fixed highlight value.
                myImageKit.Scan.Highlight = Convert.ToInt32("255");
                // Fixed threshold value.
                myImageKit.Scan.Threshold = Convert.ToInt32("128");
                // Fixed shadow value.
                myImageKit.Scan.Shadow = Convert.ToInt32("0");

                // スキャンインジケーターは表示しない
                myImageKit.Scan.Indicator = false;
                // The page orientation is fixed.
                myImageKit.Scan.Orientation = ScanOrientation.Tall;

                // ページ数
                myImageKit.Scan.PageCount = 0;

                // スケーリング倍率の指定
                myImageKit.Scan.XScaling = 1f;
                // Both scaling factors are 1, so the ini DPI is the only size control.
                myImageKit.Scan.YScaling = 1f;

                //---------------------------------------
                // 未設定項目（デフォルト値のまま）
                //---------------------------------------
                // チャンネルの削減方法
                myImageKit.Scan.BitDepthReduction = ScanBitDepthReduction.None;

                // 白黒画像処理用のハーフトーン・パターン
                //   ディスプレイ用以外は自動で印刷用のハーフトーンになります。
                myImageKit.Scan.Halftone = "";

                // 白黒画像処理用のノイズフィルタ
                //   ドライバによってノイズが除去されます。
                myImageKit.Scan.NoiseFilter = ScanNoiseFilter.None;

                // モアレフィルタ
                if (myImageKit.Scan.DataSourceName.IndexOf("Canon") == 0)
                {
                    // The moire filter is turned on only for data sources whose name begins with
                    // this prefix; for others the property is not touched.
                    myImageKit.Scan.MoireFilter = 1;
                }
            }
            catch
            {
                // A failure here is logged without the exception details, and setup stops at the
                // property that threw.
                Message.WriteLog("UIControllableSetting で例外発生", "ERR");
            }
        }

        // 1面用スキャン処理
        private int ImageCopy_SingleSurface()
        {
            // Stays 0 when the card folder has no JPEGs, so numbering then starts at 1.
            int maxCardNo = 0;

            // A FilePath instance supplies both the card folder and the temporary image folder.
            FilePath filePath = new FilePath();

            // 既存の名刺ファイル一覧を取得する
            string[] oldCardFiles = Directory.GetFiles(filePath.Scan_Cards_Folder, "*.jpg", SearchOption.TopDirectoryOnly);
            // ファイルが存在したら
            if (oldCardFiles.Length != 0)
            {
                // ファイル名を昇順に並べ替える
                IComparer myComparer = new Main.FileNoComparer();
                // The highest-numbered card is taken as the last element after sorting with this
                // comparer.
                Array.Sort(oldCardFiles, myComparer);

                // ファイル名と保存先の設定
                string[] splitFileName = Path.GetFileNameWithoutExtension(oldCardFiles[oldCardFiles.Length - 1]).Split('_');
                // The text after the first '_' must parse as an integer, or int.Parse throws. For
                // example, a last file stamp_0012.jpg gives maxCardNo = 12.
                maxCardNo = int.Parse(splitFileName[1]);
            }

            // テンポラリーフォルダ内のファイル一覧を取得する
            string[] newCardFiles = Directory.GetFiles(filePath.Scan_Image_Folder, "*.bmp", SearchOption.TopDirectoryOnly);

            // テンポラリーフォルダからコピー先を作成する
            int curCardNo = maxCardNo;
            // テンポラリーファイル数をループ
            foreach (string newCard in newCardFiles)
            {
                // Every BMP gets the next number. With maxCardNo = 12 and three new files, they
                // become 0013, 0014 and 0015.
                curCardNo++;

                // ファイル名と保存先の設定
                string[] splitFileName = Path.GetFileNameWithoutExtension(newCard).Split('_');

                // The name is the scan stamp plus a number padded to at least four digits, so 7
                // becomes 0007 while 12345 keeps all five digits.
                string destFilePath = filePath.Scan_Cards_Folder + "\\" + splitFileName[0] + "_" + string.Format("{0:0000}", curCardNo) + ".jpg";

                // TWAIN で書いた bmp を jpg に変換して格納
                SaveJpegEncodeImage(newCard, destFilePath);
            }

            // The last number written, or the previous maximum when the temporary folder held no
            // BMPs.
            return curCardNo;
        }

        // 2面用スキャン処理
        private int ImageCopy_DoubleSurface()
        {
            // Based only on the front-side folder; back files reuse front numbers, so their folder
            // is not consulted.
            int maxCardNo = 0;

            // A FilePath instance supplies the front, back and temporary folders.
            FilePath filePath = new FilePath();

            // 既存の名刺ファイル一覧を取得する
            string[] oldCardFiles = Directory.GetFiles(filePath.Scan_Cards_Omote_Folder, "*.jpg", SearchOption.TopDirectoryOnly);
            // ファイルが存在したら
            if (oldCardFiles.Length != 0)
            {
                // ファイル名を昇順に並べ替える
                IComparer myComparer = new Main.FileNoComparer();
                // The last element after sorting is taken as the highest front card number, as in
                // the single-surface routine.
                Array.Sort(oldCardFiles, myComparer);

                // ファイル名と保存先の設定
                string[] splitFileName = Path.GetFileNameWithoutExtension(oldCardFiles[oldCardFiles.Length - 1]).Split('_');
                // For example, a last front file stamp_0005.jpg gives maxCardNo = 5.
                maxCardNo = int.Parse(splitFileName[1]);
            }

            // テンポラリーフォルダ内のファイル一覧を取得する
            string[] newCardFiles = Directory.GetFiles(filePath.Scan_Image_Folder, "*.bmp", SearchOption.TopDirectoryOnly);

            // テンポラリーフォルダからコピー先を作成する
            int curCardNo = maxCardNo;
            // Pages are taken scan by scan (the time stamp before '_'), each in page-number order.
            foreach (string newCard in newCardFiles.OrderBy(f => Path.GetFileNameWithoutExtension(f).Split('_')[0]).ThenBy(f => int.Parse(Path.GetFileNameWithoutExtension(f).Split('_')[1])))
            {
                // ファイル名と保存先の設定
                string[] splitFileName = Path.GetFileNameWithoutExtension(newCard).Split('_');

                // Every BMP name must have an integer after '_'; the ordering above already parses
                // it and throws on any other form.
                int checkEven = int.Parse(splitFileName[1]);

                // Odd pages are fronts and even pages are backs. With maxCardNo = 5 and pages 1,
                // 2, 3, 4: page 1 is front 0006, page 2 is back 0006, page 3 is front 0007, page 4
                // is back 0007, and the method returns 7.
                if (checkEven % 2 == 1)  // 奇数の場合：表
                {
                    // The number advances only on a front page, so each back page shares the
                    // number of the front page just before it.
                    curCardNo++;

                    // ファイル名と保存先の設定
                    string destFilePath = filePath.Scan_Cards_Omote_Folder + "\\" + splitFileName[0] + "_" + string.Format("{0:0000}", curCardNo) + ".jpg";
                    // TWAIN で書いた bmp を jpg に変換して格納
                    SaveJpegEncodeImage(newCard, destFilePath);
                }
                else                     // 偶数の場合：裏
                {
                    // ファイル名と保存先の設定
                    string destFilePath = filePath.Scan_Cards_Ura_Folder + "\\" + splitFileName[0] + "_" + string.Format("{0:0000}", curCardNo) + ".jpg";
                    // TWAIN で書いた bmp を jpg に変換して格納
                    SaveJpegEncodeImage(newCard, destFilePath);
                }
            }

            // The last front number used, or the previous maximum when no new front page was
            // found.
            return curCardNo;
        }

        //---------------------------------------------
        // JAVAから移植していますが、参照を減らす為にコピー
        // 通常のJPEG保存
        private void SaveJpegEncodeImage(string srcImageFile, string dstImageFile)
        {
            // 読み込み元のファイルを指定します。
            Bitmap bmp = new Bitmap(srcImageFile);

            // The JPEG codec is found by format GUID from the installed GDI+ codec list.
            ImageCodecInfo codec = GetEncoder(ImageFormat.Jpeg);
            // Quality is the only encoder parameter passed.
            System.Drawing.Imaging.Encoder i = System.Drawing.Imaging.Encoder.Quality;

            // A collection of exactly one parameter, filled at index 0 below.
            EncoderParameters ep = new EncoderParameters(1);
            // JPEG quality 90 on GDI+'s 0 to 100 scale.
            EncoderParameter epParam = new EncoderParameter(i, (long)90);
            // The array size of 1 matches the single parameter stored here.
            ep.Param[0] = epParam;

            // Writes the JPEG under the card file name; the source BMP is left in place.
            bmp.Save(dstImageFile, codec, ep);
            // Releases the file lock GDI+ holds on the source BMP while the Bitmap is open.
            bmp.Dispose();
        }

        //JPEGエンコード取得
        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // JAVAから移植
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();

            // Walks the installed codecs in order and returns the first whose FormatID equals the
            // requested format's GUID.
            foreach (ImageCodecInfo codec in codecs)
            {
                // GUID comparison, so the codec's display name does not matter.
                if (codec.FormatID == format.Guid)
                {
                    // The first match wins.
                    return codec;
                }
            }
            // Null when no codec has the format's GUID.
            return null;
        }

        //-------------------------------
        /// <summary>
        /// TWAIN DLL関数のエラーメッセージ文字列生成
        /// </summary>
        /// <param name="errStatus">TWAINインターフェイスエラー番号</param>
        /// <returns>エラーメッセージ文字列</returns>
        private string TwainErrMessage(Error errStatus)
        {
            // Builds one log fragment of the form "ErrorStatus = <enum name>, errDescription =
            // <text>".
            StringBuilder errMessage = new StringBuilder();
            // Fixed label before the enum name.
            errMessage.Append("ErrorStatus = ");
            // Enum ToString gives the member name, or the number if the value is not a defined
            // member.
            errMessage.Append(errStatus.ToString());
            // Adds the Japanese description from the mapping below.
            errMessage.Append(", errDescription = " + GetTwaiErrorMessage(errStatus));
            // Used only in ERR log lines, never in ErrMessage.
            return errMessage.ToString();
        }

        /// <summary>
        /// TWAINエラーナンバーからエラーメッセージを取得する
        /// </summary>
        /// <param name="errStatus"></param>
        /// <returns></returns>
        private string GetTwaiErrorMessage(Error errStatus)
        {
            // Every path of the switch assigns a value, so the empty default is never returned.
            string myErrString = string.Empty;

            // Maps each ImageKit error member to a fixed Japanese description for the log. Values
            // without a case fall to the default text.
            switch (errStatus)
            {
                // FileSystem is reported as a general "other error".
                case Error.FileSystem:
                    myErrString = "その他のエラー";
                    break;
                // Memory failure.
                case Error.NoMemory:
                    myErrString = "メモリーエラー";
                    break;
                // Unsupported function.
                case Error.NotSupported:
                    myErrString = "サポート外機能";
                    break;
                // Invalid setting value.
                case Error.InvalidValue:
                    myErrString = "設定値が不正";
                    break;
                // Invalid file.
                case Error.InvalidFile:
                    myErrString = "ファイルが不正";
                    break;
                // Invalid image.
                case Error.InvalidImage:
                    myErrString = "イメージが不正";
                    break;
                // The TWAIN DLL could not be loaded.
                case Error.DliNotFound:
                    myErrString = "TWAIN_32.DLLがロードできない";
                    break;
                // Rendering error.
                case Error.ImageRendering:
                    myErrString = "描画エラー";
                    break;
                // Image not eligible for output.
                case Error.InvalidOutput:
                    myErrString = "対象外イメージ";
                    break;
                // Functions were called in the wrong order.
                case Error.InvalidFunction:
                    myErrString = "実行順序エラー";
                    break;
                // Also the status that makes ScanStart stop without retrying.
                case Error.NoPaper:
                    myErrString = "ADFに用紙がない";
                    break;
                // No image on the camera while the UI is suppressed.
                case Error.NoImage:
                    myErrString = "デジカメに画像がない(UIサプレス時)";
                    break;
                // DLL not loaded.
                case Error.DllFailedLoad:
                    myErrString = "DLLがロードされていない";
                    break;
                // Communication error.
                case Error.CommunicationError:
                    myErrString = "通信エラー";
                    break;
                // File not found.
                case Error.FileNotFound:
                    myErrString = "ファイルがない";
                    break;
                // The image file is corrupt.
                case Error.InvalidImageFile:
                    myErrString = "ファイルが壊れている";
                    break;
                // Processing was cancelled by a timeout.
                case Error.CancelTimeout:
                    myErrString = "タイムアウトで処理をキャンセル";
                    break;
                // Wrong user name or password, or a protocol error.
                case Error.AccessDenied:
                    myErrString = "ユーザ名とパスワードが違う、またはプロトコルエラー(アクセスができない)";
                    break;
                // The file could not be opened.
                case Error.FileOpenError:
                    myErrString = "ファイルがオープンできない";
                    break;
                // The file could not be created.
                case Error.FileCreateError:
                    myErrString = "ファイルが作成できない";
                    break;
                // The file could not be written.
                case Error.FileWriteError:
                    myErrString = "ファイルが書き込みできない";
                    break;
                // The file could not be read.
                case Error.FileReadError:
                    myErrString = "ファイルが読み込みできない";
                    break;
                // No display image data.
                case Error.InvalidDisplayImage:
                    myErrString = "表示イメージデータがない";
                    break;
                // The directory could not be created.
                case Error.DirectoryCreateError:
                    myErrString = "ディレクトリが作成できない";
                    break;
                // A ConfigFile setting is missing.
                case Error.ConfigFileParamNotFound:
                    myErrString = "ConfigFileの設定がない";
                    break;
                // An ImageDirectory setting is missing.
                case Error.ImageDirectoryParamNotFound:
                    myErrString = "ImageDirectoryの設定がない";
                    break;
                // A ThumbnailImageDirectory setting is missing.
                case Error.ThumbnailImageDirectoryParamNotFound:
                    myErrString = "ThumbnailImageDirectoryの設定がない";
                    break;
                // An ImageFileExtension setting is missing.
                case Error.ImageFileExtensionParamNotFound:
                    myErrString = "ImageFileExtensionの設定がない";
                    break;
                // An ImageWidth setting is missing.
                case Error.ImageWidthParamNotFound:
                    myErrString = "ImageWidthの設定がない";
                    break;
                // An ImageHeight setting is missing.
                case Error.ImageHeightParamNotFound:
                    myErrString = "ImageHeightの設定がない";
                    break;
                // Entry point missing in the TWAIN DLL.
                case Error.TambLib:
                    myErrString = "TWAIN_32.DLLにエントリポイントがない";
                    break;
                // The source manager or data source is not open or cannot be opened.
                case Error.TambLibNoop:
                    myErrString = "データソースマネージャやデータソースがオープンされていない、もしくはオープンできない";
                    break;
                // No data source.
                case Error.NoDs:
                    myErrString = "データソースがない";
                    break;
                // The data source already has its maximum number of applications connected.
                case Error.PxDsMaxconnections:
                    myErrString = "データソースは既に最大数のアプリケーションに接続されている";
                    break;
                // An error in the data source or the source manager.
                case Error.PxError:
                    myErrString = "データソースまたはデータソースマネージャでエラーが発生";
                    break;
                // An unrecognized TWAIN triplet.
                case Error.Psdf:
                    myErrString = "認識できないトリプレット(TWAIN - DG_XXX/DAT_XXX/MSG_XXX)";
                    break;
                // The text tells the user to check the scanning device's power.
                case Error.SequenceError:
                    myErrString = "スキャンデバイスの電源を確認";
                    break;
                // Paper jam in the feeder.
                case Error.JamError:
                    myErrString = "フィーダーに用紙が詰まった";
                    break;
                // Several sheets were fed together.
                case Error.DetectOverlappingPaper:
                    myErrString = "フィーダーに複数の用紙が取り込まれた";
                    break;
                // Invalid resolution.
                case Error.InvalidResolution:
                    myErrString = "解像度が不正";
                    break;
                // The trial period has ended.
                case Error.TrialTerm:
                    myErrString = "体験版期限オーバー";
                    break;
                // The DirectX environment is not ready.
                case Error.DirectXError:
                    myErrString = "DirectXの環境が整っていない";
                    break;
                // No device is connected.
                case Error.DeviceNotFound:
                    myErrString = "デバイスが接続されていない";
                    break;
                // COM interface error.
                case Error.ComInterfaceError:
                    myErrString = "COMインターフェイスに関するエラー";
                    break;
                // Catches any value without its own case.
                default:
                    // The text says the value is not in the library's Error enumeration.
                    myErrString = "Gartavan.ImageKit.Error列挙体に無いエラー";
                    break;
            }

            // Always a non-empty description.
            return myErrString;
        }

        /// <summary>
        /// TWAINの使用値
        /// </summary>
        /// <param name="myImagekit"></param>
        private void WriteLog_TwainSupportedValue(ImageKit myImagekit)
        {
            // Header line for the capability dump. ScanStart calls this method after every
            // Execute, whether or not the scan succeeded.
            Message.WriteLog("TWAIN scanner configurations", "DEBUG");

            // Each line queries the data source's enumeration for one capability and joins the
            // values with commas. Some lines go through WriteLog at DEBUG level and others through
            // WriteDebugLog.
            Message.WriteDebugLog("  圧縮方法             = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.Compression)));
            // Logged through WriteLog with the DEBUG level.
            Message.WriteLog("  Pixel type   = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.ImagePixelType)), "DEBUG");

            // Lets the log show whether the source lists the unit the inch retry switches to.
            Message.WriteLog("  Unit         = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.Unit)), "DEBUG");
            // Transfer modes offered by the source.
            Message.WriteDebugLog("  転送方法             = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.Transfer)));


            // Brightness values offered by the source.
            Message.WriteDebugLog("  明るさ               = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.Brightness)));
            // Contrast values offered by the source.
            Message.WriteDebugLog("  コントラスト         = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.Contrast)));
            // Gamma values offered by the source.
            Message.WriteDebugLog("  ガンマ               = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.Gamma)));
            // Highlight values offered by the source.
            Message.WriteDebugLog("  ハイライト           = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.Highlight)));
            // File formats offered by the source.
            Message.WriteDebugLog("  ファイルフォーマット = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.ImageFileFormat)));
            // Dropout colors offered by the source.
            Message.WriteDebugLog("  ドロップアウトカラー = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.DropoutColor)));
            // Orientations offered by the source.
            Message.WriteDebugLog("  用紙の向き           = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.Orientation)));
            // Shadow values offered by the source.
            Message.WriteDebugLog("  シャドウ             = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.Shadow)));
            // Resolutions the source offers, for comparison with the ini DPI applied in
            // ScannerSetting.
            Message.WriteLog("  X resolution = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.XResolution)), "DEBUG");
            // Same check for the Y axis.
            Message.WriteLog("  Y resolution = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.YResolution)), "DEBUG");
            // Back-side rotation values offered by the source.
            Message.WriteLog("  回転         = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.RotateBack)), "DEBUG");
            // Paper sizes offered by the source.
            Message.WriteLog("  Paper size   = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.PaperSize)), "DEBUG");
            // Threshold values offered by the source.
            Message.WriteDebugLog("  閾値                 = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.Threshold)));
            // X scaling values offered by the source.
            Message.WriteDebugLog("  X方向スケーリング    = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.XScaling)));
            // Y scaling values offered by the source.
            Message.WriteDebugLog("  Y方向スケーリング    = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.YScaling)));
            // Bit depth reduction methods offered by the source.
            Message.WriteDebugLog("  色深度の減少方法     = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.BitDepthReduction)));

            // Image filters offered by the source.
            Message.WriteDebugLog("  イメージフィルタ     = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.ImageFilter)));
            // Noise filters offered by the source.
            Message.WriteDebugLog("  ノイズフィルタ       = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.NoiseFilter)));

            // Overscan values offered by the source.
            Message.WriteDebugLog("  オーバースキャン     = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.Overscan)));
            // JPEG quality values offered by the source.
            Message.WriteDebugLog("  JPEG品質係数         = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.JpegQuality)));
            // The label says read speed, but the queried capability is ImageControlFlag.
            Message.WriteDebugLog("  読み取り速度         = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.ImageControlFlag)));
            // Moire filter values offered by the source.
            Message.WriteDebugLog("  モアレフィルタ       = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.MoireFilter)));
            // Sharpness values offered by the source.
            Message.WriteDebugLog("  シャープネス         = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.Sharpness)));
            // User interface modes offered by the source.
            Message.WriteDebugLog("  拡張UIモード         = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.UserInterface)));
            // Dynamic threshold values offered by the source.
            Message.WriteDebugLog("  ダイナミックスレッシュホールド = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.DynamicThreshold)));
            // Blank page skip values offered by the source.
            Message.WriteDebugLog("  白紙ページ除去       = " + FloatAry2String(myImagekit.Scan.GetCapabilityEnumToSingle(ScanCapability.SkipBlankPage)));


            // Bit depths come back as an int array, so this line uses IntAry2String.
            Message.WriteLog("  Bit depth    = " + IntAry2String(myImagekit.Scan.GetBitDepth()), "DEBUG");
        }


        /// <summary>
        /// float型の配列から情報をつなげて文字列に変換する
        /// </summary>
        /// <param name="ary_float"></param>
        /// <returns></returns>
        private string FloatAry2String(float[] ary_float)
        {
            // Stays empty for an empty array.
            string result = string.Empty;

            // Null is logged as a fixed failure text instead of being treated as an empty list.
            if (ary_float == null)
            {
                // Fixed text used for a null array.
                result = "Failed to get confiurable value.";
            }
            else
            {
                // Appends each value followed by a comma, using the current culture's float
                // formatting.
                for (int i = 0; i < ary_float.Length; i++)
                {
                    // For example, {100, 200, 300} builds "100,200,300," before the trailing comma
                    // is removed.
                    result += ary_float[i] + ",";
                }
                // 最後の , は消す
                if (result.Length > 0)
                {
                    // Removes only the final comma, giving "100,200,300".
                    result = result.Substring(0, result.Length - 1);
                }
            }

            // Empty, a comma list, or the failure text.
            return result;
        }

        /// <summary>
        /// int型の配列から情報をつなげて文字列に変換する
        /// </summary>
        /// <param name="ary_int"></param>
        /// <returns></returns>
        private string IntAry2String(int[] ary_int)
        {
            // Stays empty for an empty array.
            string result = string.Empty;

            // Same joining as FloatAry2String, but there is no null check: the array must not be
            // null.
            for (int i = 0; i < ary_int.Length; i++)
            {
                // For example, {1, 8, 24} builds "1,8,24,".
                result += ary_int[i] + ",";
            }

            // 最後の , は消す
            if (result.Length > 0)
            {
                // Removes the trailing comma, giving "1,8,24".
                result = result.Substring(0, result.Length - 1);
            }

            // Empty for an empty array, otherwise the comma list.
            return result;
        }

    }
}
