/*
 * Defines a message window the user cannot close directly. Its close box is greyed whenever it is
 * shown, and system Close commands are swallowed, so only code or the option button closes it.
 * Callers set one or two message lines and may show the option button. ActionMode then tells them
 * whether that button closed the window (1) or not (0).
 */
namespace SAUpdate.SubWindow
{
    using SAUpdate.Common;
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Threading;

    /// <summary>
    /// MessageWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MessageWindow : Window
    {
        // 閉じるボタンの活性／非活性を制御するために、user32.dllよりimport
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
        [DllImport("user32.dll")]
        private static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);
        /// <summary>
        /// MF_BYCOMMAND is zero, so passing MF_GRAYED alone identifies the menu item by its command
        /// ID SC_CLOSE.
        /// </summary>
        private const uint MF_BYCOMMAND   = 0x00000000;
        private const uint MF_GRAYED      = 0x00000001;
        private const uint MF_ENABLED     = 0x00000000;
        private const uint SC_CLOSE       = 0xF060;
        private const int WM_SHOWWINDOW   = 0x00000018;
        private const int WM_SYSCOMMAND   = 0x112;
        private const int WM_CLOSE        = 0x10;

        /// <summary>
        /// ウィンドウソースの初期化
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The hook needs the native window, which exists only from this point onward.
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (hwndSource != null) hwndSource.AddHook(hwndSourceHook);
        }

        /// <summary>
        /// hwndSourceリフック
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr hwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Greying is reapplied on every WM_SHOWWINDOW, so the close box stays disabled each
            // time the window is shown.
            if (msg == WM_SHOWWINDOW)
            {
                // 閉じるボタンの活性／非活性を制御する
                IntPtr hMenu = GetSystemMenu(hwnd, false);
                
                if (hMenu != IntPtr.Zero) EnableMenuItem(hMenu, SC_CLOSE, MF_GRAYED);
            }
            else if (msg == WM_SYSCOMMAND && (wParam.ToInt32() & 0xFFF0) == SC_CLOSE)
            {
                // タスクバーを右クリックして「閉じる」を選択した場合
                // アプリケーションが終了しなおせばいいということでここに処理を入れておく
                handled = true;
            }
            // For a system Close command, the handled flag set above stops default processing from
            // closing the window; this covers Alt+F4 and the taskbar Close. The low four bits of
            // wParam are masked because Windows uses them internally, so 0xF061 still matches
            // 0xF060.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Starts at 0; btnOption_Click sets it to 1, and HiddenButton resets it to 0.
        /// </summary>
        public int ActionMode { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MessageWindow()
        {
            InitializeComponent();
            this.ActionMode = 0;
        }

        /// <summary>
        /// オプションボタンクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            this.ActionMode = 1;
            // Close from code sends WM_CLOSE rather than a system command, so the hook does not
            // block it.
            this.Close();
        }

        /// <summary>
        /// メッセージの表示
        /// </summary>
        /// <param name="message01"></param>
        /// <param name="message02"></param>
        public void SetMessage(string message01, string message02)
        {
            lblMessage01.Content = message01;
            // Two-line layout: the second label is shown, and the first label keeps its existing
            // margin.
            lblMessage02.Visibility = Visibility.Visible;
            lblMessage02.Content = message02;
        }

        /// <summary>
        /// メッセージの表示
        /// </summary>
        /// <param name="message"></param>
        public void SetMessage(string message)
        {
            lblMessage01.Content = message;
            // One-line layout: margins of 10 on all sides. Call this before ShowButton, because it
            // restores the bottom margin that ShowButton removes.
            lblMessage01.Margin = new Thickness(10.0,10.0,10.0,10.0);
            lblMessage02.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// ボタンの表示
        /// </summary>
        public void ShowButton(string btnName)
        {
            if (lblMessage02.Visibility != Visibility.Visible)
            {
                // Only in the single-line layout is the bottom margin dropped to 0 to make room
                // for the button.
                lblMessage01.Margin = new Thickness(10.0, 10.0, 10.0, 0.0);                
            }
            btnOption.Visibility = Visibility.Visible;
            btnOption.Content = btnName;
        }

        /// <summary>
        /// ボタンの非表示化
        /// </summary>
        public void HiddenButton()
        {
            btnOption.Content = "";
            // Resetting to 0 means an earlier click is no longer reported once the button is
            // hidden.
            this.ActionMode = 0;
            btnOption.Visibility = Visibility.Collapsed;            
        }
    }
}
