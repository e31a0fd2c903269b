using System;
using System.Windows;

namespace ScanApp.SubWindow
{
    /// <summary>
    /// Help.xaml の相互作用ロジック
    /// </summary>
    public partial class Help : Window
    {

        //  設定ファイル情報(サービス)
        private IniFile.Service myServiceIni = new IniFile.Service();
        //  設定ファイル情報(KeyEntry)
        private IniFile.ScanApp myScanAppIni = new IniFile.ScanApp();
        //  バージョンファイル情報
        private IniFile.Version myVerionIni = new IniFile.Version();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="setServiceIni">設定ファイル情報(サービス)</param>
        /// <param name="setScanAppIni">設定ファイル情報(KeyEntry)</param>
        /// <param name="setVersionIni">バージョンファイル情報</param>
        public Help(IniFile.Service setServiceIni, IniFile.ScanApp setScanAppIni, IniFile.Version setVersionIni)
        {
            InitializeComponent();

            // The resource bitmap is converted to a WPF ImageSource so it can serve as the canvas
            // background.
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(Properties.ResourceImages.backofhelp);
            System.Windows.Media.ImageBrush imgBrush =
                new System.Windows.Media.ImageBrush(Common.ImageUtils.Bitmap2ImageSource(image));
            this.canvas1.Background = imgBrush;

            myServiceIni = setServiceIni;
            myScanAppIni = setScanAppIni;
            myVerionIni = setVersionIni;
        }

        /// <summary>
        /// 画面ロードイベント
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // ウィンドウタイトル設定
            this.Title = myServiceIni.AppTitle + " HELP";
            this.lblAppTitle.Content = myServiceIni.AppTitle;           // アプリケーションタイトル
            this.lblVersion.Content = myVerionIni.ScanAppVersion;       // バージョン
            // リンク表示・クリック後遷移
            this.hlkURL.Inlines.Add(myServiceIni.HelpURL);
            // The Uri constructor throws if HelpURL is empty or not an absolute URI, which would
            // stop this load handler.
            this.hlkURL.NavigateUri = new Uri(myServiceIni.HelpURL);
        }

        /// <summary>
        /// OKボタンクリックイベント
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// URLクリックイベント
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void hlkURL_Click(object sender, RoutedEventArgs e)
        {
            // Hyperlink does not navigate by itself outside a frame, so the URI is passed to the
            // shell to open.
            System.Diagnostics.Process.Start(((System.Windows.Documents.Hyperlink)sender).NavigateUri.ToString());
        }
    }
}
