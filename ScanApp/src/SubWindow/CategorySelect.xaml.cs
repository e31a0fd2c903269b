/*
 * Shows a dialog that fetches the category list through HTTPSCommunications when it loads and lets
 * the user pick one or more categories. Window_Loaded shows a progress MessageWindow, calls the
 * list API synchronously, then passes the result to UpdateCategoryList. UpdateCategoryList builds
 * one row per category holding a hidden row number, a hidden ID and the visible name.
 * CategoryDecision runs from the OK button or a double click; it reads those rows back by child
 * position, orders them by row number and joins them into CategoryID and CategoryName. Both
 * properties are null until CategoryDecision first writes them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;

namespace ScanApp.SubWindow
{
    /// <summary>
    /// CategorySelect.xaml의 상호 작용 논리
    /// </summary>
    public partial class CategorySelect : Window
    {
        // カテゴリーリスト
        private List<DataClass.Category> allCategoryData = new List<DataClass.Category>();

        //  設定ファイル情報(サービス)
        private IniFile.Service myServiceIni = new IniFile.Service();
        //  設定ファイル情報(KeyEntry)
        private IniFile.ScanApp myScanAppIni = new IniFile.ScanApp();
        //  ユーザー情報
        private DataClass.User myUser = new DataClass.User();
        //  カテゴリー情報
        private DataClass.Category myCategory = new DataClass.Category();

        // 選択したカテゴリーID、カテゴリー名
        public string CategoryID { get; private set; }
        /// <summary>
        /// CategoryDecision also uses these properties as work buffers while it builds the result,
        /// so their value is final only after the user answers Yes.
        /// </summary>
        public string CategoryName { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="setServiceIni">設定ファイル情報(サービス)</param>
        /// <param name="setScanAppIni">設定ファイル情報(KeyEntry)</param>
        /// <param name="setUser">ユーザー情報</param>
        /// <param name="setCategory">カテゴリー情報</param>
        public CategorySelect(IniFile.Service setServiceIni, IniFile.ScanApp setScanAppIni, DataClass.User setUser, DataClass.Category setCategory)
        {
            InitializeComponent();

            // The constructor only stores the four objects. Nothing is fetched until Window_Loaded
            // passes them to the list API, so they must be filled in before the window is shown.
            myServiceIni = setServiceIni;
            myScanAppIni = setScanAppIni;
            myUser = setUser;
            myCategory = setCategory;
        }

        #region ロード・OKボタンクリックイベント

        /// <summary>
        /// カテゴリー選択画面ロード
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // カテゴリー情報取得中の表示(APIを呼び出しが、回線遅延等で
            // 動きの反応が悪い状態を防ぐ為)
            MessageWindow window = new MessageWindow();
            window.Title = Properties.ResourceMsgCustomize.titleCategorylistGetting;
            window.SetMessage(Properties.ResourceMsgCustomize.SCANAPP_PROGRESS_CATEGORYLIST_GETTING);
            window.Show();
            // Showing the progress window and then processing pending messages lets it paint
            // before the synchronous API call below blocks this UI thread.
            System.Windows.Forms.Application.DoEvents();

            // カテゴリー情報取得
            HTTPSCommunications https = new HTTPSCommunications();
            // The call returns a status code, and the same object then holds the list in
            // myCategoryList and any message text in ErrMessage, which the switch reads.
            int apiResult = https.CategoryListAPIPost(myServiceIni, myScanAppIni,
                                                        myUser, myCategory);
            // Activating this dialog before closing the progress window brings it back to the
            // front once the progress window goes away.
            this.Activate();
            window.Close();
            // Only status 0 replaces allCategoryData. In every other case it stays the empty list
            // from the field initializer, so the UpdateCategoryList call after the switch clears
            // the list and adds no rows.
            switch (apiResult)
            {
                case 0:     // 正常
                    // DataClass/HTTPSで保持する情報を取得
                    allCategoryData = https.myCategoryList;
                    break;

                // Status 11 is treated as a no-data case: the message is shown as information,
                // nothing is logged, and the dialog closes.
                case 11:    // 該当データがない場合
                    Common.Message.InfoMessage(https.ErrMessage);
                    this.Close();
                    break;

                default:    // 上記以外
                    // Any other status is shown as an error and logged together with its code
                    // before the dialog closes.
                    Common.Message.ErrMessage(https.ErrMessage);
                    Common.Message.WriteLog("Category list API apiResult = "
                        + apiResult + System.Environment.NewLine + https.ErrMessage, "ERR");
                    this.Close();
                    break;
            }
            // 一覧表示
            UpdateCategoryList(allCategoryData);
        }

        /// <summary>
        /// カテゴリーリスト更新(画面表示させる)
        /// </summary>
        /// <param name="CategoryList">カテゴリーリスト</param>
        private void UpdateCategoryList(List<DataClass.Category> CategoryList)
        {
            // Clearing first keeps a repeated call from appending to earlier rows.
            lstCategoryList.Items.Clear();

            // itemNO is the zero-based position of each category in CategoryList, and
            // CategoryDecision sorts on it to restore this order.
            int itemNO = 0;
            foreach (DataClass.Category data in CategoryList)
            {
                var stack = new System.Windows.Controls.StackPanel();
                var txtNO = new System.Windows.Controls.TextBlock();
                var txtCategoryID = new System.Windows.Controls.TextBlock();
                var txtCategoryName = new System.Windows.Controls.TextBlock();

                stack.Orientation = System.Windows.Controls.Orientation.Horizontal;
                // Zero width hides the number and the ID but keeps them in the row.
                // CategoryDecision reads them back as Children[0] and Children[1] and the name as
                // Children[2], so the order of the three Add calls below must match those indices.
                txtNO.Width = 0;
                txtCategoryID.Width = 0;

                txtNO.Text = itemNO.ToString();
                txtCategoryID.Text = data.CategoryId;
                txtCategoryName.Text = data.CategoryName;
                stack.Children.Add(txtNO);
                stack.Children.Add(txtCategoryID);
                stack.Children.Add(txtCategoryName);

                this.lstCategoryList.Items.Add(stack);

                itemNO++;
            }
            // After the rows are added, the UI thread sleeps 200 ms and then processes pending
            // messages before control returns to Window_Loaded.
            System.Threading.Thread.Sleep(200);
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// 確定ボタンクリック　→　カテゴリー選択処理
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // カテゴリー選択処理
            CategoryDecision();
        }

        /// <summary>
        /// カテゴリーリスト　ダブルクリック　→　カテゴリー選択処理
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void lstCategoryList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // カテゴリー選択処理
            CategoryDecision();
        }

        /// <summary>
        /// カテゴリー選択処理
        /// </summary>
        private void CategoryDecision()
        {
            // SelectedItems holds the StackPanel rows built by UpdateCategoryList. With none
            // selected, an error is shown and CategoryID and CategoryName keep whatever values
            // they had.
            var items = this.lstCategoryList.SelectedItems;
            if (items.Count == 0)
            {
                Common.Message.ErrMessage(Properties.ResourceMsgCustomize.CATEGORY_ERR_SELECTNOCATEGORY);
                return;
            }

            // 選択項目を一つの文字列に変換する
            string prevCategoryID = this.CategoryID;
            string prevCategoryName = this.CategoryName;
            string strNO = "";
            this.CategoryID = "";
            this.CategoryName = "";
            // Builds three parallel strings with one entry per selected row: numbers joined by
            // ',', IDs by ';' and trimmed names by ','. The length checks add a separator only
            // before the second and later entries.
            for (int i = 1; i <= items.Count; i++)
            {
                if (strNO.Length > 0)
                {
                    strNO += ",";
                }
                if (CategoryID.Length > 0)
                {
                    CategoryID += ";";
                }
                if (CategoryName.Length > 0)
                {
                    CategoryName += ",";
                }
                strNO += ((System.Windows.Controls.TextBlock)((System.Windows.Controls.StackPanel)items[i - 1]).Children[0]).Text;
                CategoryID += ((System.Windows.Controls.TextBlock)((System.Windows.Controls.StackPanel)items[i - 1]).Children[1]).Text;
                CategoryName += ((System.Windows.Controls.TextBlock)((System.Windows.Controls.StackPanel)items[i - 1]).Children[2]).Text.Trim();
            }

            // 項目を並び変える（NOで順）
            string[] arrNO = strNO.Split(new char[] { ',' });
            // A second copy of the numbers is needed because Array.Sort reorders its keys array in
            // place, so arrNO can't serve as keys for the names after the IDs are sorted.
            string[] arrNO2 = strNO.Split(new char[] { ',' });
            string[] arrCategoryID = CategoryID.Split(new char[] { ';' });
            string[] arrCategoryName = CategoryName.Split(new char[] { ',' });
            // Numbers are compared as integers, so "2" sorts before "10", which plain string order
            // would reverse. int.Parse succeeds because each number came from itemNO.ToString().
            var noComparer = Comparer<string>.Create((a, b) => int.Parse(a).CompareTo(int.Parse(b)));
            // Example: rows selected as 3 (ID c3, name C) and then 1 (ID a1, name A) give arrNO
            // {"3","1"}. Sorting carries the IDs along to {"a1","c3"}, and the second sort gives
            // the names {"A","C"}.
            System.Array.Sort(arrNO, arrCategoryID, noComparer);
            System.Array.Sort(arrNO2, arrCategoryName, noComparer);

            // カテゴリーIDを「;」で分割する文字列に変換する
            this.CategoryID = "";
            // Rejoining yields the IDs in list order separated by ';', for example "a1;c3".
            foreach (string str in arrCategoryID)
            {
                if (CategoryID.Length > 0)
                {
                    CategoryID += ";";      // ※複数宛先する場合はセミコロンで区切る
                }
                CategoryID += str;
            }
            // カテゴリー名を「,」で分割する文字列に変換する
            this.CategoryName = "";
            // Names are rejoined with ", " for display, for example "A, C", and this is the form
            // shown in the confirmation message and kept in CategoryName.
            foreach (string str in arrCategoryName)
            {
                if (CategoryName.Length > 0)
                {
                    CategoryName += ", ";
                }
                CategoryName += str;
            }

            // 確認メッセージ
            MessageBoxResult result =
                System.Windows.MessageBox.Show(string.Format(Properties.ResourceMsgCustomize.CATEGORY_CONFIRM, CategoryName),
                "確認", MessageBoxButton.YesNo, MessageBoxImage.Question);
            // Choosing No leaves the dialog open and restores CategoryID and CategoryName to
            // their earlier values.
            if (result == MessageBoxResult.Yes)
            {
                // メインへ戻る
                this.Close();
            }
            else
            {
                this.CategoryID = prevCategoryID;
                this.CategoryName = prevCategoryName;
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
