/*
 * Lets the user choose an owner user from a list fetched once from the server on load. The full
 * user and division lists are kept, and the API's division-level flag picks one of two layouts: a
 * single division combo, or a BU combo that narrows the division combo. Combo changes and the
 * Search button fill three filter fields (BU name, division sequence and keyword). UserSearch
 * applies them to the full user list with List.FindAll and redraws lstUserList. The
 * ActionModeDivision flag stops cmbDivision's handler from searching while the BU handler rebuilds
 * the division combo. OK or double-click copies the chosen user into the Owner properties and
 * closes; Cancel leaves them null.
 */
using ScanApp.Common;
using ScanApp.DataClass;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ScanApp.SubWindow
{
    /// <summary>
    /// UserSelect.xaml の相互作用ロジック
    /// </summary>
    public partial class UserSelect : Window
    {
        /// <summary>
        /// These three are set only in UserDecision, so after Cancel or a failed load they keep
        /// their default null.
        /// </summary>
        public string OwnerUserID { get; private set; }
        public string OwnerUserName { get; private set; }
        public string OwnerDivisonID { get; private set; }

        /// <summary>
        /// The "searched" lists are the current filtered views of the "all" lists. Filtering uses
        /// FindAll, which returns new lists, so the full lists are never narrowed.
        /// </summary>
        private List<Division> allDivisionData = new List<Division>();
        private List<Division> searchedDivisionData = new List<Division>();
        private List<User> allUserData = new List<User>();
        private List<User> searchedUserData = new List<User>();
        /// <summary>
        /// An empty string turns a filter off; the handlers that call UserSearch set all three
        /// first.
        /// </summary>
        private string searchBuName;
        private string searchDivisionSeq;
        private string searchString;
        /// <summary>
        /// When true, division names are treated as backslash-separated paths whose first segment
        /// is the BU name.
        /// </summary>
        private bool isDivisionLevelMulti;
        /// <summary>
        /// When false, cmbDivision_SelectionChanged skips its search in multi-level mode; that
        /// handler sets the flag back to true every time it runs.
        /// </summary>
        private bool ActionModeDivision;
        private IniFile.Service myServiceIni = new IniFile.Service();
        private IniFile.ScanApp myScanAppIni = new IniFile.ScanApp();
        private User myUser = new User();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="setServiceIni">ServiceIniクラス</param>
        /// <param name="setScanAppIni">ScanAppIniクラス</param>
        /// <param name="setUser">DataClass.User</param>
        public UserSelect(IniFile.Service setServiceIni, IniFile.ScanApp setScanAppIni, User setUser)
        {
            InitializeComponent();
            myServiceIni = setServiceIni;
            myScanAppIni = setScanAppIni;
            myUser = setUser;
        }

        /// <summary>
        /// Window_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // メッセージ画面
            MessageWindow messageWindow = new MessageWindow {
                Title = Properties.ResourceMessages.titleUserlistGetting
            };
            // DoEvents lets the progress window draw before the API call, which runs on the UI
            // thread and does not return until the request finishes.
            messageWindow.SetMessage(Properties.ResourceMessages.SCANAPP_PROGRESS_USERLIST_GETTING);
            messageWindow.Show();
            System.Windows.Forms.Application.DoEvents();
            HTTPSCommunications myHTTPSCommunications = new HTTPSCommunications();
            int apiResult = myHTTPSCommunications.UserListAPIPost(myServiceIni, myScanAppIni, myUser);
            // Activate brings this window back to the front before the progress window is closed.
            Activate();
            messageWindow.Close();
            if (apiResult == (int)HTTPSCommunications.HttpResult.OK) {
                allUserData = myHTTPSCommunications.myUserList;
                searchedUserData = myHTTPSCommunications.myUserList;
                isDivisionLevelMulti = myHTTPSCommunications.myDivisionLevelMulti;
                allDivisionData = myHTTPSCommunications.myDivisionList;
                searchedDivisionData = myHTTPSCommunications.myDivisionList;
                // Selecting index 0 raises the combo's SelectionChanged, and that handler fills
                // the user list. In single-level mode cmbDivision_SelectionChanged runs with no
                // division filter, so with an empty keyword UserSearch lists every user. In
                // multi-level mode cmbBu_SelectionChanged rebuilds the division combo for the
                // "all" item and leaves the user list empty until a search.
                if (!isDivisionLevelMulti) {
                    UpdateDivisionList(myHTTPSCommunications.myDivisionList);
                    cmbDivision.SelectedIndex = 0;
                }
                else {
                    UpdateBuList(myHTTPSCommunications.myBuList);
                    cmbBu.SelectedIndex = 0;
                }
            }
            else {
                Message.ErrMessage(myHTTPSCommunications.ErrMessage);
                Message.WriteLog("User list API apiResult = " + apiResult + System.Environment.NewLine + myHTTPSCommunications.ErrMessage, "ERR");
                Close();
            }
            ControlSetting();
        }

        /// <summary>
        /// BU管理の有無でコントロール制御表示
        /// </summary>
        private void ControlSetting()
        {
            // The labels match the keyword search: in single-level mode it also checks division
            // names, while in multi-level mode it checks user names only (see SearchSaurusString).
            if (!isDivisionLevelMulti) {
                // 単一階層の場合
                panelBu.Visibility = Visibility.Hidden;
                lblDivision.Content = Properties.Resources.UserLabelDivision;
                lblKeyword.Content = Properties.Resources.UserLabelNameDivision;
            }
            else {
                // 多階層の場合
                panelBu.Visibility = Visibility.Visible;
                lblDivision.Content = "BU以下";
                lblKeyword.Content = "氏名";
            }
        }

        /// <summary>
        /// ラベル幅のサイズ変更
        /// </summary>
        private void SetControlSize()
        {
            lblDivision.Width = 128;
            lblKeyword.Width = 128;
        }

        /// <summary>
        /// Index 0 is the "all" item, so the BU name stays empty for it. ComboBoxItem.ToString
        /// returns its type name, a colon and the content, so the prefix is cut off:
        /// "System.Windows.Controls.ComboBoxItem: BU1" becomes "BU1".
        /// </summary>
        private void cmbBu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            searchBuName = "";
            if (cmbBu.SelectedItem != null) {
                if (cmbBu.SelectedIndex != 0) {
                    searchBuName = cmbBu.SelectedItem.ToString();
                    searchBuName = searchBuName.Replace("System.Windows.Controls.ComboBoxItem:", "").Trim();
                }
            }
            DivisionSearch();
            // 関数の中で部署一覧を更新した時に、ちゃんと反応させる為に、フラグ退避にFalseを退避
            ActionModeDivision = false;
            UpdateDivisionList(searchedDivisionData);
            // Clearing the division combo can raise cmbDivision_SelectionChanged, which resets the
            // flag to true. The flag is therefore set to false again so that selecting index 0
            // does not make that handler search.
            ActionModeDivision = false;
            cmbDivision.SelectedIndex = 0;
            // No user search runs here; the list stays empty until a division is picked or Search
            // is pressed.
            lstUserList.Items.Clear();
            ActionModeDivision = true;
        }

        private void cmbDivision_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Single-level mode always searches; multi-level mode searches only while the flag is
            // true, meaning the change did not come from cmbBu_SelectionChanged.
            if (!isDivisionLevelMulti || ActionModeDivision) {
                searchDivisionSeq = "";
                searchBuName = "";
                searchString = txtSearchTarget.Text.Trim();
                if (cmbDivision.SelectedItem != null && cmbDivision.SelectedIndex != 0) {
                    // Item 0 is the "all" entry, and UpdateDivisionList adds one item per division
                    // without skipping any. Combo index n therefore maps to searchedDivisionData[n
                    // - 1]; index 3 reads element 2.
                    int i = cmbDivision.SelectedIndex - 1;
                    searchDivisionSeq = searchedDivisionData[i].DivisionSeq;
                }
                else {
                    // With the "all" division item selected, multi-level mode falls back to the
                    // chosen BU as the filter.
                    if (isDivisionLevelMulti && cmbBu.SelectedIndex != 0) {
                        searchBuName = cmbBu.SelectedItem.ToString();
                        searchBuName = searchBuName.Replace("System.Windows.Controls.ComboBoxItem:", "").Trim();
                    }
                }
                UserSearch();
            }
            ActionModeDivision = true;
        }

        /// <summary>
        /// btnSearchボタンのClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            searchDivisionSeq = "";
            searchBuName = "";
            searchString = txtSearchTarget.Text.Trim();
            if (cmbDivision.SelectedItem != null && cmbDivision.SelectedIndex != 0) {
                int i = cmbDivision.SelectedIndex - 1;
                searchDivisionSeq = searchedDivisionData[i].DivisionSeq;
            }
            else {
                if (isDivisionLevelMulti && cmbBu.SelectedIndex != 0) {
                    searchBuName = cmbBu.SelectedItem.ToString();
                    searchBuName = searchBuName.Replace("System.Windows.Controls.ComboBoxItem:", "").Trim();
                }
            }
            // Multi-level mode needs at least one condition. In single-level mode, no conditions
            // falls through to UserSearch, which then lists every user.
            if (isDivisionLevelMulti && searchBuName.Equals("") && searchDivisionSeq.Equals("") && searchString.Equals("")) {
                Message.ErrMessage(Properties.ResourceMessages.USER_ERR_NEED_SEARCH_CONDITION);
                lstUserList.Items.Clear();
            }
            else {
                UserSearch();
            }
        }

        /// <summary>
        /// BuのName検索
        /// </summary>
        private void DivisionSearch()
        {
            searchedDivisionData = SearchSaurusBu();
        }

        /// <summary>
        /// BuのName検索
        /// </summary>
        /// <returns></returns>
        private List<Division> SearchSaurusBu()
        {
            List<Division> allList = new List<Division>();
            allList = allDivisionData;
            allList = allList.FindAll(SearchSaurusBuName);
            return allList;
        }

        /// <summary>
        /// Bu名の検索
        /// </summary>
        /// <param name="division"></param>
        /// <returns></returns>
        private bool SearchSaurusBuName(Division division)
        {
            // A name without a backslash is compared whole. Example: "BU1\Dept2" splits into "BU1"
            // and "Dept2" and matches when searchBuName is "BU1".
            string[] divisionNameArray = division.DivisionName.Split('\\');
            if (divisionNameArray[0].Equals(searchBuName)) {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// User検索
        /// </summary>
        private void UserSearch()
        {
            // With every filter empty the full list is shown unfiltered; otherwise the division
            // and keyword filters are applied. An empty result still redraws the list before the
            // no-user message is shown.
            if (searchBuName.Equals("") && searchDivisionSeq.Equals("") && searchString.Equals("")) {
                searchedUserData = allUserData;
            }
            else {
                searchedUserData = SearchSaurusDivision();
            }
            UpdateUserList(searchedUserData);
            if (lstUserList.Items.Count == 0) {
                Message.ErrMessage(Properties.ResourceMessages.USER_ERR_SEARCH_NOUSER);
            }
        }

        /// <summary>
        /// 部署検索
        /// </summary>
        /// <returns></returns>
        private List<User> SearchSaurusDivision()
        {
            List<User> allList = new List<User>();
            allList = allUserData;
            // The division filter runs first and the keyword filter runs on its result, so a user
            // must pass both.
            if (!searchBuName.Equals("") || !searchDivisionSeq.Equals("")) {
                allList = allList.FindAll(SearchSaurusDivisionName);
            }
            if (!searchString.Equals("")) {
                allList = allList.FindAll(SearchSaurusString);
            }
            return allList;
        }

        /// <summary>
        /// 部署名の検索
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        private bool SearchSaurusDivisionName(User user)
        {
            // When a BU is chosen and the division is "all", the first path segment of the user's
            // division name is compared with searchBuName. Every other case compares the division
            // sequence with searchDivisionSeq. The choice is made from the combo indexes, not from
            // the filter fields.
            if (isDivisionLevelMulti) {
                if (cmbBu.SelectedIndex != 0 && cmbDivision.SelectedIndex == 0) {
                    string[] userDivisionNameArray = user.OwnerDivisionName.Split('\\');
                    if (userDivisionNameArray[0].Equals(searchBuName)) {
                        return true;
                    }
                    else {
                        return false;
                    }
                }
                else {
                    if (user.OwnerDivisionSeq.Equals(searchDivisionSeq)) {
                        return true;
                    }
                    else {
                        return false;
                    }
                }
            }
            else {
                if (user.OwnerDivisionSeq.Equals(searchDivisionSeq)) {
                    return true;
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// 文字列検索
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        private bool SearchSaurusString(User user)
        {
            // Both sides are lowered with ToLower, so "abc" matches "ABC". Single-level mode also
            // checks the division name; multi-level mode checks the user name only.
            if (HasString(user.OwnerUserName.ToLower(), searchString.ToLower())) {
                return true;
            }
            else {
                if (!isDivisionLevelMulti) {
                    if (HasString(user.OwnerDivisionName.ToLower(), searchString.ToLower())) {
                        return true;
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// 文字列の有無を判定
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        private bool HasString(string target, string word)
        {
            // An empty word never matches; otherwise this is a plain substring test on the already
            // lowered strings.
            if (word == "") {
                return false;
            }
            else {
                if (target.IndexOf(word) >= 0) {
                    return true;
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Bu一覧の更新
        /// </summary>
        /// <param name="BuList"></param>
        private void UpdateBuList(List<Division> BuList)
        {
            // Divisions with an empty name are skipped, so BU combo indexes do not line up with
            // BuList. The BU handlers therefore use the item text, not the index.
            cmbBu.Items.Clear();
            ComboBoxItem cmbItemAll = new ComboBoxItem {
                Content = Properties.Resources.UserComboBoxDivision
            };
            _ = cmbBu.Items.Add(cmbItemAll);
            foreach (Division division in BuList) {
                if (!division.DivisionName.Equals("")) {
                    ComboBoxItem cmbIteBm = new ComboBoxItem {
                        Content = division.DivisionName
                    };
                    _ = cmbBu.Items.Add(cmbIteBm);
                }
            }
        }

        /// <summary>
        /// 部署一覧の更新
        /// </summary>
        /// <param name="DivisionList"></param>
        private void UpdateDivisionList(List<Division> DivisionList)
        {
            // No division is skipped here, which keeps the combo index minus one equal to the list
            // index used by the division handlers. The combo shows DivisionLabelName, while
            // filtering uses the DivisionSeq of the same element.
            cmbDivision.Items.Clear();
            ComboBoxItem cmbItemAll = new ComboBoxItem {
                Content = Properties.Resources.UserComboBoxDivision
            };
            _ = cmbDivision.Items.Add(cmbItemAll);
            foreach (Division division in DivisionList) {
                ComboBoxItem cmbItemDiv = new ComboBoxItem {
                    Content = division.DivisionLabelName
                };
                _ = cmbDivision.Items.Add(cmbItemDiv);
            }
        }

        /// <summary>
        /// ユーザ一覧の更新
        /// </summary>
        /// <param name="UserList"></param>
        private void UpdateUserList(List<User> UserList)
        {
            lstUserList.Items.Clear();
            foreach (User user in UserList) {
                string showString = user.OwnerUserName;
                // Users with an empty name are skipped, so list indexes can drift away from
                // searchedUserData indexes; each item therefore carries its user in Tag.
                if (!showString.Equals("")) {
                    if (!isDivisionLevelMulti) {
                        // 単一階層の場合は、部署も追加する
                        if (!user.OwnerDivisionName.Equals("")) {
                            // Single-level items read "name(division)" using the bracket
                            // resources; when the division name is empty, no brackets are added.
                            showString = showString + Properties.Resources.RoundBracketLeft + user.OwnerDivisionName + Properties.Resources.RoundBracketRight;
                        }
                    }
                    ListBoxItem listBoxItem = new ListBoxItem {
                        Content = showString,
                        Tag = user
                    };
                    _ = lstUserList.Items.Add(listBoxItem);
                }
            }
            // Every redraw of the list ends with a 200 ms pause on the UI thread, followed by
            // processing of pending window messages.
            Thread.Sleep(200);
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// OKボタンのClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            UserDecision();
        }

        /// <summary>
        /// ListUserのダブル
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstUserList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            UserDecision();
        }

        /// <summary>
        /// 選択ユーザの決定
        /// </summary>
        private void UserDecision()
        {
            // SelectedIndex is -1 when nothing is selected; that case shows the not-selected error
            // and keeps the window open.
            int selectedIndex = lstUserList.SelectedIndex;
            if (selectedIndex >= 0) {
                // The selected item carries the user it was built from, so skipped users do not
                // shift the lookup.
                User selectedUser = (User)((ListBoxItem)lstUserList.SelectedItem).Tag;
                OwnerDivisonID = selectedUser.OwnerDivisionId;
                OwnerUserID = selectedUser.OwnerUserId;
                // The display name comes from the item text with ListBoxItem's type prefix
                // removed, so in single-level mode it already carries the bracketed division.
                // Multi-level mode appends the division here, so both modes give the same
                // "name(division)" form.
                OwnerUserName = lstUserList.SelectedItem.ToString();
                OwnerUserName = OwnerUserName.Replace("System.Windows.Controls.ListBoxItem:", "");
                OwnerUserName = OwnerUserName.Trim();
                if (isDivisionLevelMulti) {
                    OwnerUserName = OwnerUserName + Properties.Resources.RoundBracketLeft + selectedUser.OwnerDivisionName + Properties.Resources.RoundBracketRight;
                }
                Close();
            }
            else {
                Message.ErrMessage(Properties.ResourceMessages.USER_ERR_SELECTNOUSER);
            }
        }

        /// <summary>
        /// キャンセルボタンのClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // No Owner property is set, so the caller sees null values.
            Close();
        }
    }
}
