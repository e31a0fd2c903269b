/*
 * A single business-card tile that shows a scanned card image, an exchange-date picker and a memo
 * box, and lets the user flip or delete the card. CardsOmoteFilePath stays fixed as the tile's
 * identity, while CardsFilePath moves between the front and back scan folders as the card is
 * turned over. Loading displays the image and then applies the Service ini switches that hide the
 * memo or date areas. Deleting removes the tiles with the same front path from the parent
 * WrapPanel, then deletes the image files through DeleteFile.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ScanApp.Common;
using ScanApp.IniFile;

namespace ScanApp.UserContorol
{
    public partial class CardData : UserControl
    {
        /// <summary>
        /// Never reassigned after construction, so deletion can find this tile and its files even
        /// after the card has been turned over.
        /// </summary>
        public string CardsOmoteFilePath { get; set; }
        /// <summary>
        /// Path of the image currently shown; it starts equal to CardsOmoteFilePath and only
        /// btnTurnOver_Click changes it.
        /// </summary>
        public string CardsFilePath { get; set; }
        /// <summary>
        /// Flipped on each allowed turn-over press.
        /// </summary>
        public bool CardReverseFlag { get; set; }
        /// <summary>
        /// True for a card shown from past data; CardDataSetting then disables the date picker.
        /// </summary>
        private bool pastCardFlg { get; set; }
        /// <summary>
        /// Date text that CardDataSetting writes into the picker for newly scanned cards.
        /// </summary>
        private string CardExchangeDate { get; set; }
        /// <summary>
        /// Default instances that the constructor replaces with the caller's settings.
        /// </summary>
        IniFile.Service myServiceIni = new Service();
        IniFile.ScanApp myScanAppIni = new IniFile.ScanApp();

        public CardData(string filePath, bool setPastCardFlg, string setCardExchangeDate, bool setCardReverseFlag,
                        Service setServiceIni, IniFile.ScanApp setScanAppIni)
        {
            InitializeComponent();
            // Loads the icons before any fields are assigned; this needs only the embedded
            // resources.
            SetImageSource();

            //交換日の初期値を設定（スキャンした日付）
            dpkCardExchangeDate.Text = dpkCardExchangeDate.DisplayDate.ToLongDateString();

            // Both paths start the same; only CardsFilePath changes when the card is turned over.
            CardsOmoteFilePath = filePath;
            CardsFilePath = filePath;
            pastCardFlg = setPastCardFlg;
            CardExchangeDate = setCardExchangeDate;
            myServiceIni = setServiceIni;
            myScanAppIni = setScanAppIni;
            CardReverseFlag = setCardReverseFlag;
        }

        // 読み込み時の処理
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Both branches load the constructor's path unless btnTurnOver_Click has already
            // changed CardsFilePath.
            if (CardReverseFlag == true)
            {
                // 裏面がTRUEの場合は裏面画像を設定する
                SetData(CardsOmoteFilePath);
            }
            else
            {
                SetData(CardsFilePath);
            }
            // Runs after the image is set and may overwrite the date text the constructor put in
            // the picker.
            CardDataSetting(pastCardFlg, myScanAppIni);
        }

        // 交換日が実行された時
        private void dpkCardExchangeDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // null(手動で空白にした場合)にはそのときのスキャン日を設定
            if (dpkCardExchangeDate.SelectedDate == null)
            {
                // A cleared picker is refilled from DisplayDate in the "u" universal sortable
                // format, "yyyy-MM-dd HH:mm:ssZ".
                dpkCardExchangeDate.Text = dpkCardExchangeDate.DisplayDate.ToString("u");
            }
            else
            {
                // Moves the calendar's displayed month to the chosen date.
                dpkCardExchangeDate.DisplayDate = dpkCardExchangeDate.SelectedDate.Value;
            }
        }

        // 交換日を表示した時
        private void dpkCardExchangeDate_CalendarOpened(object sender, RoutedEventArgs e)
        {
            // Expects SelectedDate to hold a value; the handler above refills the text whenever
            // the selection is cleared.
            dpkCardExchangeDate.DisplayDate = dpkCardExchangeDate.SelectedDate.Value;
        }

        // 裏返しボタン押下時
        private void btnTurnOver_Click(object sender, RoutedEventArgs e)
        {
            // 名刺フォルダの場合は裏返しボタンが押せないように
            // するため、その場合はメッセージを返す
            FilePath path = new FilePath();
            // The same file name is looked up in the other side's folder below.
            string fileName = Path.GetFileName(CardsFilePath);

            // A card in the plain cards folder has no front/back pair, so the press only shows a
            // message and leaves the flag and the path unchanged.
            if (Path.GetDirectoryName(CardsFilePath).Equals(path.Scan_Cards_Folder))
            {
                Message.InfoMessage(Properties.ResourceMessages.CARD_INFO_REVERSE_FAILED);
            }
            else
            {
                // cardsReverseFlgを反転していまのボタン押下をカウントしていく
                CardReverseFlag ^= true;

                // 表のフォルダであれば裏フォルダのデータを、裏のフォルダであれば表フォルダのデータを設定する
                if (Path.GetDirectoryName(CardsFilePath).Equals(path.Scan_Cards_Omote_Folder))
                {
                    // 表の場合は裏フォルダのパスをセットする
                    CardsFilePath = path.Scan_Cards_Ura_Folder + @"\" + fileName;
                }
                else if (Path.GetDirectoryName(CardsFilePath).Equals(path.Scan_Cards_Ura_Folder))
                {
                    // 裏のフォルダの場合は表フォルダのパスをセットする
                    CardsFilePath = path.Scan_Cards_Omote_Folder + @"\" + fileName;
                }

                // 切り替え先のパスにファイルが存在している場合のみ設定する
                if (File.Exists(CardsFilePath))
                {
                    // Example: Omote\0001.jpg becomes Ura\0001.jpg. If that file is missing, the
                    // image stays as it was, but the flag and CardsFilePath have already switched,
                    // so the next press switches them back.
                    SetData(CardsFilePath);
               }
            }
        }

        // 削除ボタン押下時
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // OK proceeds with deletion; Cancel or closing the dialog does nothing.
            MessageBoxResult deleteResult = Message.WarningMessage(Properties.ResourceMessages.CARD_WARN_DELETE_CONFIRM
                                                                    , System.Windows.MessageBoxButton.OKCancel);

            // OKボタン押下
            if (deleteResult == MessageBoxResult.OK)
            {
                // The cast assumes the parent is a WrapPanel holding only CardData tiles; any
                // other parent or child type throws InvalidCastException.
                WrapPanel wp = (WrapPanel)Parent;

                for (int rowNo = 0; rowNo < wp.Children.Count; rowNo++)
                {
                    CardData cd = (CardData)wp.Children[rowNo];

                    // Matching on the front path finds the tile even after it has been turned
                    // over.
                    if (cd.CardsOmoteFilePath.Equals(CardsOmoteFilePath))
                    {
                        // wp.Childrenとwp.Children[rowNo]の型が違うらしいのでWp.Children[rowNo]で比較・削除する
                        wp.Children.Remove(cd);
                    }
                }

                // The files are deleted after the tile is removed from the panel.
                DeleteFile(CardsOmoteFilePath);
            }
        }

        // メモ欄でポイントが外れた時
        private void txtMemo_LostFocus(object sender, RoutedEventArgs e)
        {
            txtMemo.Text.Trim();

            // メモ欄の最大文字を指定するか、フォーカスが外れるとチェック
            if (txtMemo.Text.Length > myServiceIni.MemoMaxLen)
            {
                // 文言の数値を変数にして表示
                string message;
                // Example: with MemoMaxLen 100, a 101-character memo shows the warning with 100
                // inserted into the message. The text itself is left as typed.
                message = string.Format(Properties.ResourceMessages.CARD_WARN_MEMO_TOOLONG,myServiceIni.MemoMaxLen);
                Message.WarningMessage(message, System.Windows.MessageBoxButton.OK);
            }
        }

        // データ設定
        private void SetData(string filePath)
        {
            // 読み込んだ名刺を表示させる
            BitmapImage bi = new BitmapImage();
            // This first load is used only to compare height and width to choose the orientation.
            bi = ImageUtils.SetData(filePath, true);

            // Example: a 600-wide, 1000-tall image is portrait and takes this branch.
            if(bi.Height > bi.Width)
            {
                // 名刺の表示場所を変える
                bi = ImageUtils.SetData(filePath, true, (int)imgCard.Width, (int)imgCard.Height);
                TransformedBitmap tb = new TransformedBitmap();
                tb.BeginInit();
                tb.Source = bi;
                // WPF angles turn clockwise, so 270 degrees is a quarter turn counterclockwise,
                // which lays a portrait card on its side for display.
                RotateTransform transform = new RotateTransform(270);
                tb.Transform = transform;
                tb.EndInit();
                imgCard.Source = tb; 
            }
            else
            {
                // 名刺の表示場所を変える
                bi = ImageUtils.SetData(filePath, true, (int)imgCard.Height, (int)imgCard.Width);
                // The landscape reload passes the control's height and width in the reverse order
                // of the portrait branch and is shown without rotation.
                imgCard.Source = bi;
            }
        }

        private void SetImageSource()
        {
            // Converts the embedded date and note icon bitmaps into WPF image sources.
            Bitmap bmp = new Bitmap(Properties.ResourceImages.date); //対象画像ファイルの変更
            imgDate.Source = ImageUtils.Bitmap2ImageSource(bmp);

            bmp = new Bitmap(Properties.ResourceImages.note); //対象画像ファイルの変更
            imgNote.Source = ImageUtils.Bitmap2ImageSource(bmp);
        }

        /// <summary>
        /// Sets the icons to fixed 22-by-8 sizes and adjusts the margins around the icons and the
        /// memo label.
        /// </summary>
        private void SetImageSize()
        {
            // 画像サイズの調整(アイコン用なので固定サイズでいいと思う)
            imgDate.Width = 22;
            imgDate.Height = 8;

            imgNote.Width = 22;
            imgNote.Height = 8;

            // 画像の配置位置の調整
            imgDate.Margin = new Thickness(4, 0, 6, 0);
            lblMemo.Margin = new Thickness(0, 10, 0, 10);
            imgNote.Margin = new Thickness(4, 0, 6, 0);
        }

        // 名刺情報が表示するかしないかの設定
        private void CardDataSetting(bool pastCardFlg, IniFile.ScanApp myScanAppIni)
        {
            // When the memo is set to NON_DISPLAY, both its grid row and its panel are collapsed
            // so the area takes no space.
            if (myServiceIni.CardMemo == ConstData.IniFileConst.NON_DISPLAY)
            {
                // メモ欄の非表示
                GridLengthConverter gridLengthConverter = new GridLengthConverter();
                // "0" converts to a GridLength of zero pixels.
                rdfMemo.Height = (GridLength)(gridLengthConverter.ConvertFromString("0"));
                stpMemo.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Hides both the label and the picker, so no exchange date is shown.
            if (myServiceIni.CardDate == ConstData.IniFileConst.NON_DISPLAY)
            {
                // 交換日欄の非表示
                lblCardExchangeDate.Visibility = System.Windows.Visibility.Collapsed;
                dpkCardExchangeDate.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // A past card's picker is disabled and keeps the text the constructor set; a
                // scanned card receives CardExchangeDate instead.
                if (pastCardFlg == true)
                {
                    // 過去の名刺自動表示の場合は交換日欄をここで塞ぐ
                    dpkCardExchangeDate.IsEnabled = false;
                }
                else
                {
                    // 交換日が表示の場合で、スキャンして取り込んだ画像ならばスキャンした日付を入れる
                    dpkCardExchangeDate.Text = this.CardExchangeDate;
                }
            }
        }
        // 名刺を削除する
        private void DeleteFile(string cardomoteFilePath)
        {
            // 画像のファイル名を取得する
            string filename = Path.GetFileName(cardomoteFilePath);
            // Supplies the scan folder paths used to decide which files to delete.
            FilePath path = new FilePath();

            // 削除するフォルダのパスを見て処理を分岐する
            // もし omoteフォルダの場合は両方のフォルダの画像を削除する
            if (Path.GetDirectoryName(cardomoteFilePath).Equals(path.Scan_Cards_Omote_Folder))
            {
                // A card in the front folder also has a back image with the same file name, so
                // both are deleted.
                ImageUtils.DeleteImageFile(path.Scan_Cards_Omote_Folder + @"\" + filename);
                ImageUtils.DeleteImageFile(path.Scan_Cards_Ura_Folder + @"\" + filename);
            }
            else
            {
                // For any other folder, the file name is joined to Scan_Cards_Folder, whatever
                // directory the path actually names.
                ImageUtils.DeleteImageFile(path.Scan_Cards_Folder + @"\" + filename);
            }
        }
    }
}
