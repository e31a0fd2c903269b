/*
 * Displays one or two lines of progress text in a window the user can't close from its title bar.
 * A hook on the Win32 window grays the Close item of the system menu on WM_SHOWWINDOW and swallows
 * the SC_CLOSE system command, which Alt+F4 also produces. The window closes when code calls
 * Close, or through the optional button set up by ShowButton, which records CANCEL in ActionMode
 * first. ShowButton's label margin depends on which SetMessage overload ran before it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace ScanApp.SubWindow
{
    /// <summary>
    /// MessageWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MessageWindow : Window
    {
        // ✕グレイアウトに必要な定義
        private const uint MF_BYCOMMAND = 0x00000000u;
        /// <summary>
        /// MF_BYCOMMAND is zero, so passing MF_GRAYED alone makes EnableMenuItem treat SC_CLOSE as
        /// a command ID.
        /// </summary>
        private const uint MF_GRAYED = 0x00000001u;
        private const uint MF_ENABLED = 0x00000000u;
        private const uint SC_CLOSE = 0xF060u;

        private const int WM_SHOWWINDOW = 0x00000018;
        private const int WM_SYSCOMMAND = 0x0112;
        private const int WM_CLOSE = 0x0010;

        /// <summary>
        /// メッセージ画面が表示されたタイミングで✕ボタンを無効化する
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        /// <summary>
        /// メッセージ画面が表示されたタイミングで✕ボタンを無効化する
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        /// <summary>
        /// WndProc
        /// </summary>
        /// <param name="e">E</param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            //  フックを登録する
            var source = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
            // The HwndSource exists once OnSourceInitialized runs, so the hook is in place before
            // the window is shown.
            if (source != null)
            {
                source.AddHook(new System.Windows.Interop.HwndSourceHook(hwndSourceHook));
            }
        }

        /// <summary>
        /// 制御用フック
        /// </summary>
        /// <param name="hwnd">hwnd</param>
        /// <param name="msg">メッセージ</param>
        /// <param name="wParam">WP</param>
        /// <param name="lParam">LP</param>
        /// <param name="handled">ハンドル</param>
        /// <returns>制御結果</returns>
        private IntPtr hwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SHOWWINDOW)
            {
                // With bRevert false, GetSystemMenu returns this window's own copy of the system
                // menu, so graying the item affects only this window.
                var menuHandle = GetSystemMenu(hwnd, false);

                if (menuHandle != IntPtr.Zero)
                {
                    EnableMenuItem(menuHandle, SC_CLOSE, MF_GRAYED);
                }
            }
            else if (msg == WM_SYSCOMMAND && ((int)wParam & 0xFFF0) == SC_CLOSE)
            {
                // Marking the message handled stops default processing, so a close request from
                // the menu or Alt+F4 is dropped. Close called from code does not pass through
                // here.
                handled = true;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// ボタン操作情報
        /// </summary>
        public int ActionMode { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MessageWindow()
        {
            InitializeComponent();

            // ActionMode starts at NONE and becomes CANCEL only when btnOption is clicked.
            ActionMode = (int)Common.ButtonActionMode.NONE;
        }

        /// <summary>
        /// 中止ボタンボタンクリックイベント
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            ActionMode = (int)Common.ButtonActionMode.CANCEL;
            this.Close();
        }

        public void SetMessage(string message01, string message02)
        {
            lblMessage01.Content = message01;
            lblMessage02.Visibility = Visibility.Visible;
            lblMessage02.Content = message02;
        }

        public void SetMessage(string message)
        {
            lblMessage01.Content = message;
            lblMessage01.Margin = new Thickness(10);
            lblMessage02.Visibility = Visibility.Hidden;
        }

        public void ShowButton(string btnName)
        {
            if (lblMessage02.Visibility != Visibility.Visible)
            {
                // When the second line is hidden, this removes the bottom margin that the one-line
                // SetMessage had set.
                lblMessage01.Margin = new Thickness(10, 10, 10, 0);
            }
            btnOption.Visibility = Visibility.Visible;
            btnOption.Content = btnName;
        }

        public void HiddenButton()
        {
            btnOption.Content = "";
            // Hiding the button also resets ActionMode to NONE.
            ActionMode = (int)Common.ButtonActionMode.NONE;
            btnOption.Visibility = Visibility.Hidden;
        }
    }
}
