/*
 * Shows a dialog that fetches the kubun list through HTTPSCommunications when it loads and lets
 * the user choose one or more entries. Window_Loaded shows a progress MessageWindow, makes the
 * blocking list API call and hands the result to UpdateKubunList. UpdateKubunList fills the list
 * box with rows of hidden row number, hidden ID and visible name. KubunDecision, called from the
 * OK button and from a double click, reads the selected rows back, sorts them into list order and
 * stores the joined result in KubunID and KubunName. Those properties are null until KubunDecision
 * first writes them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;

namespace ScanApp.SubWindow
{
    /// <summary>
    /// KubunSelect.xaml の相互作用ロジック
    /// </summary>
    public partial class KubunSelect : Window
    {

        /// <summary>
        /// 区分リスト
        /// </summary>
        private List<DataClass.Kubun> allKubunData = new List<DataClass.Kubun>();
        
        /// <summary>
        /// 設定ファイル情報(サービス)
        /// </summary>
        private IniFile.Service myServiceIni = new IniFile.Service();
        /// <summary>
        /// 設定ファイル情報(KeyEntry)
        /// </summary>
        private IniFile.ScanApp myScanAppIni = new IniFile.ScanApp();
        /// <summary>
        /// ユーザー情報
        /// </summary>
        private DataClass.User myUser = new DataClass.User();
        /// <summary>
        /// 区分情報
        /// </summary>
        private DataClass.Kubun myKubun = new DataClass.Kubun();

        // 選択した区分ID、区分名
        /// <summary>
        /// 選択した区分ID
        /// </summary>
        public string KubunID { get; private set; }
        /// <summary>
        /// 選択した区分名
        /// </summary>
        public string KubunName { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="setServiceIni">設定ファイル情報(サービス)</param>
        /// <param name="setScanAppIni">設定ファイル情報(KeyEntry)</param>
        /// <param name="setUser">ユーザー情報</param>
        /// <param name="setKubun">区分情報</param>
        public KubunSelect(IniFile.Service setServiceIni, IniFile.ScanApp setScanAppIni, DataClass.User setUser, DataClass.Kubun setKubun)
        {
            // The constructor only keeps references to the four objects; they are first used when
            // Window_Loaded passes them to the list API.
            InitializeComponent();

            myServiceIni = setServiceIni;
            myScanAppIni = setScanAppIni;
            myUser = setUser;
            myKubun = setKubun;
        }

        #region ロード・OKボタンクリックイベント

        /// <summary>
        /// 区分選択画面ロード
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 区分情報取得中の表示(APIを呼び出しが、回線遅延等で
            // 動きの反応が悪い状態を防ぐ為)
            MessageWindow window = new MessageWindow();
            window.Title = Properties.ResourceMsgCustomize.titleKubunlistGetting;
            window.SetMessage(Properties.ResourceMsgCustomize.SCANAPP_PROGRESS_KUBUNLIST_GETTING);
            window.Show();
            // Processing pending messages here lets the progress window draw itself before the
            // synchronous API call holds this UI thread.
            System.Windows.Forms.Application.DoEvents();

            // 区分情報取得
            HTTPSCommunications https = new HTTPSCommunications();
            // The status code decides the branch below, and the list and message text are read
            // back from the same HTTPSCommunications instance afterwards.
            int apiResult = https.KubunListAPIPost(myServiceIni, myScanAppIni,
                                                        myUser, myKubun);
            // This dialog is activated before the progress window closes, so it comes back to the
            // front when that window disappears.
            this.Activate();
            window.Close();
            // allKubunData changes only on status 0. Otherwise it remains the empty list from the
            // field initializer, and UpdateKubunList after the switch leaves the list box empty.
            switch (apiResult)
            {
                case 0:     // 正常
                    // DataClass/HTTPSで保持する情報を取得
                    allKubunData = https.myKubunList;
                    break;

                // Status 10 means no matching data: the message is shown as information without
                // logging, and the dialog closes.
                case 10:    // 該当データがない場合
                    Common.Message.InfoMessage(https.ErrMessage);
                    this.Close();
                    break;

                default:    // 上記以外
                    // Any other status is reported as an error, and the code and message are
                    // written to the log before closing.
                    Common.Message.ErrMessage(https.ErrMessage);
                    Common.Message.WriteLog("Kubun list API apiResult = "
                        + apiResult + System.Environment.NewLine + https.ErrMessage, "ERR");
                    this.Close();
                    break;
            }
            // 一覧表示
            UpdateKubunList(allKubunData);
        }

        /// <summary>
        /// 区分リスト更新(画面表示させる)
        /// </summary>
        /// <param name="KubunList">区分リスト</param>
        private void UpdateKubunList(List<DataClass.Kubun> KubunList)
        {
            // Clearing the list box first prevents rows from an earlier call from remaining.
            lstKubunList.Items.Clear();

            // itemNO records each entry's zero-based position in KubunList; KubunDecision sorts on
            // it to restore this order.
            int itemNO = 0;
            foreach (DataClass.Kubun data in KubunList)
            {
                var stack = new System.Windows.Controls.StackPanel();
                var txtNO = new System.Windows.Controls.TextBlock();
                var txtKubunID = new System.Windows.Controls.TextBlock();
                var txtKubunName = new System.Windows.Controls.TextBlock();

                stack.Orientation = System.Windows.Controls.Orientation.Horizontal;
                // The number and ID have zero width, so only the name is visible. KubunDecision
                // reads the three TextBlocks back by index 0, 1 and 2, so the Add order below must
                // stay the same.
                txtNO.Width = 0;
                txtKubunID.Width = 0;

                txtNO.Text = itemNO.ToString();
                txtKubunID.Text = data.KubunId;
                txtKubunName.Text = data.KubunName;
                stack.Children.Add(txtNO);
                stack.Children.Add(txtKubunID);
                stack.Children.Add(txtKubunName);

                this.lstKubunList.Items.Add(stack);

                itemNO++;
            }
            // Once the rows exist, the UI thread sleeps 200 ms and processes pending messages
            // before returning.
            System.Threading.Thread.Sleep(200);
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// 確定ボタンクリック　→　区分選択処理
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // 区分選択処理
            KubunDecision();
        }

        /// <summary>
        /// 区分リスト　ダブルクリック　→　区分選択処理
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void lstKubunList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // 区分選択処理
            KubunDecision();
        }

        /// <summary>
        /// 区分選択処理
        /// </summary>
        private void KubunDecision()
        {
            // Each selected item is a StackPanel row from UpdateKubunList. An empty selection
            // shows an error and leaves KubunID and KubunName unchanged.
            var items = this.lstKubunList.SelectedItems;
            if (items.Count == 0)
            {
                Common.Message.ErrMessage(Properties.ResourceMsgCustomize.KUBUN_ERR_SELECTNOKUBUN);
                return;
            }

            // 選択項目を一つの文字列に変換する
            string strNO = "";
            // KubunID and KubunName are cleared and then used as work buffers while the selection
            // is collected.
            this.KubunID = "";
            this.KubunName = "";
            // One entry per selected row is appended to three parallel strings: numbers separated
            // by ',', IDs by ';' and trimmed names by ','. A separator is added only when the
            // string already has content.
            for (int i = 1; i <= items.Count; i++)
            {
                if (strNO.Length > 0)
                {
                    strNO += ",";
                }
                if (KubunID.Length > 0)
                {
                    KubunID += ";";
                }
                if (KubunName.Length > 0)
                {
                    KubunName += ",";
                }
                strNO += ((System.Windows.Controls.TextBlock)((System.Windows.Controls.StackPanel)items[i - 1]).Children[0]).Text;
                KubunID += ((System.Windows.Controls.TextBlock)((System.Windows.Controls.StackPanel)items[i - 1]).Children[1]).Text;
                KubunName += ((System.Windows.Controls.TextBlock)((System.Windows.Controls.StackPanel)items[i - 1]).Children[2]).Text.Trim();
            }

            // 項目を並び変える（NOで順）
            string[] arrNO = strNO.Split(new char[] { ',' });
            // The numbers are split twice because each Array.Sort call rearranges its key array in
            // place, and the names need an unsorted key array of their own.
            string[] arrNO2 = strNO.Split(new char[] { ',' });
            string[] arrKubunID = KubunID.Split(new char[] { ';' });
            string[] arrKubunName = KubunName.Split(new char[] { ',' });
            // The comparer parses both sides as integers, so "9" comes before "12", the opposite
            // of ordinal string order. Every number was produced by itemNO.ToString().
            var noComparer = Comparer<string>.Create((a, b) => int.Parse(a).CompareTo(int.Parse(b)));
            // Example: selecting row 5 (ID k5, name E) and then row 2 (ID k2, name B) gives arrNO
            // {"5","2"}. After sorting, arrKubunID is {"k2","k5"} and arrKubunName is {"B","E"}.
            System.Array.Sort(arrNO, arrKubunID, noComparer);
            System.Array.Sort(arrNO2, arrKubunName, noComparer);

            // 区分IDを「;」で分割する文字列に変換する
            this.KubunID = "";
            // The sorted IDs are joined with ';', for example "k2;k5".
            foreach (string str in arrKubunID)
            {
                if (KubunID.Length > 0)
                {
                    KubunID += ";";      // ※複数宛先する場合はセミコロンで区切る
                }
                KubunID += str;
            }
            // 区分名を「,」で分割する文字列に変換する
            this.KubunName = "";
            // The sorted names are joined with ", ", for example "B, E", and this text goes into
            // the confirmation message.
            foreach (string str in arrKubunName)
            {
                if (KubunName.Length > 0)
                {
                    KubunName += ", ";
                }
                KubunName += str;
            }

            // 確認メッセージ
            MessageBoxResult result =
                System.Windows.MessageBox.Show(string.Format(Properties.ResourceMsgCustomize.KUBUN_CONFIRM, KubunName),
                "確認", MessageBoxButton.YesNo, MessageBoxImage.Question);
            // Choosing No leaves the dialog open and clears KubunID and KubunName, so a caller
            // reading them after Cancel does not see the rejected selection.
            if (result == MessageBoxResult.Yes)
            {
                // メインへ戻る
                this.Close();
            }
            else
            {
                this.KubunID = null;
                this.KubunName = null;
            }
        }
        #endregion

        /// <summary>
        /// キャンセルボタンクリック　→　画面を閉じる
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // メインへ戻る
            this.Close();
        }

    }
}
