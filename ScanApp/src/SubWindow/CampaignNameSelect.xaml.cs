/*
 * Fetches a list of campaign names from the server and returns the one the user picks.
 * Window_Loaded shows a progress window while the blocking CampaignNameAPIPost call runs, stores
 * the result in allCampaignNameData, and filters it by the search box text through
 * CampaignNameSearch. Each time searchedCampaignNameData changes, UpdateCampaignNameList redraws
 * the list box from it, so a list box index is also an index into that list. CampaignNameDecision
 * uses that index to fill CampaignNameID and CampaignNameName and then closes; if the window
 * closes any other way, both properties stay null.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System;
using ScanApp.Properties;
using ScanApp.Common;
using ScanApp.IniFile;
using ScanApp.DataClass;

namespace ScanApp.SubWindow
{
    public partial class CampaignNameSelect : Window
        {
        /// <summary>
        /// Set only by CampaignNameDecision; callers read these after the window closes, and a null
        /// ID means nothing was chosen.
        /// </summary>
        public string CampaignNameID { get; private set; }
        public string CampaignNameName { get; private set; }
        /// <summary>
        /// Full API result. Searches filter this list but never modify it, because FindAll returns
        /// a new list.
        /// </summary>
        private List<CampaignName> allCampaignNameData = new List<CampaignName>();
        /// <summary>
        /// The current view, whose order matches the list box items one to one; after the first
        /// load it is the same list instance as allCampaignNameData.
        /// </summary>
        private List<CampaignName> searchedCampaignNameData = new List<CampaignName>();
        /// <summary>
        /// Trimmed search text, captured at load and on each search press; the FindAll predicate
        /// reads this field instead of taking a parameter.
        /// </summary>
        private string searchString;

        /// <summary>
        /// Default instances that the constructor replaces; Window_Loaded passes them unchanged to
        /// the campaign name API call.
        /// </summary>
        IniFile.Service myServiceIni = new IniFile.Service();
        IniFile.ScanApp myScanAppIni = new IniFile.ScanApp();
        ScanApp.DataClass.User myUser = new ScanApp.DataClass.User();
        ScanApp.DataClass.CampaignName myCampaignName = new ScanApp.DataClass.CampaignName();

        /// <summary>
        /// キャンペーン情報選択
        /// </summary>
        /// <param name="setServiceIni"></param>    Serviceクラスの変数
        /// <param name="setScanAppIni"></param>    ScanAppクラスの変数
        /// <param name="setUser"></param>          ユーザー情報
        /// <param name="setCampaignName"></param>  キャンペーン名（検索文字列）
        public CampaignNameSelect(IniFile.Service setServiceIni, IniFile.ScanApp setScanAppIni, ScanApp.DataClass.User setUser, ScanApp.DataClass.CampaignName setCampaignName)
        {
            InitializeComponent();
            myServiceIni = setServiceIni;
            myScanAppIni = setScanAppIni;
            myUser = setUser;
            myCampaignName = setCampaignName;
        }

        /// <summary>
        /// キャンペーン情報選択画面表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 表示前にキャンペーン情報一覧を取得
            MessageWindow myMessage = new MessageWindow();
            myMessage.Title = ResourceMsgCustomize.titleCampaignnameGetting;
            myMessage.SetMessage(ResourceMsgCustomize.SCANAPP_PROGRESS_CAMPAIGNNAME_GETTING);
            myMessage.Show();
            // Runs the Windows Forms message loop once so the progress window can paint before the
            // blocking API call below.
            System.Windows.Forms.Application.DoEvents();

            HTTPSCommunications https = new HTTPSCommunications();

            // Blocks until the call finishes. 0 means success, with the names in
            // https.myCampaignNameList; 8 means no campaign names exist; any other value is a
            // failure described by https.ErrMessage.
            int apiResult = https.CampaignNameAPIPost(myServiceIni, myScanAppIni, myUser, myCampaignName);

            // 画面を表示して選択ウィンドウにフォーカス
            this.Activate();

            // 通信中ウィンドウの削除
            myMessage.Close();

            // 通信成功
            if (apiResult == 0)
            {
                // 取得したキャンペーンを一覧表示
                allCampaignNameData = https.myCampaignNameList;
                // Both fields point at the same list; a later search replaces
                // searchedCampaignNameData with a new list and leaves this one as it is.
                searchedCampaignNameData = https.myCampaignNameList;
                searchString = txtSearchTarget.Text.Trim();
                // An empty search box lists every campaign name; if the result has zero entries,
                // an error message is shown.
                CampaignNameSearch();
            }
            // キャンペーンが0件
            else if (apiResult == 8)
            {
                Message.InfoMessage(https.ErrMessage);
                // Closing here leaves CampaignNameID null, so the caller sees no selection.
                Close();
            }
            // 失敗
            else
            {
                Message.ErrMessage(https.ErrMessage);
                // ログ出力（失敗）
                Message.WriteLog("Campaign Name API apiResult = " + apiResult + Environment.NewLine + https.ErrMessage, "ERR");
                Close();
            }
        }

        /// <summary>
        /// 検索ボタンの押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Trimming makes a box that holds only spaces count as empty.
            searchString = txtSearchTarget.Text.Trim();

            // 未入力の場合は全件表示
            if (searchString.Equals(""))
            {
                // Resets the view to the full list, without the zero-results message that
                // CampaignNameSearch would show.
                searchedCampaignNameData = allCampaignNameData;
                UpdateCampaignNameList(searchedCampaignNameData);
            }
            else
            {
                CampaignNameSearch();
            }
        }

        /// <summary>
        /// Picks the full list or a filtered one, redraws the list box, then reports an empty
        /// result. Example: searching "Fair" over "Spring Fair" and "Expo" leaves one item, so no
        /// message appears.
        /// </summary>
        private void CampaignNameSearch()
        {
            if (searchString.Equals(""))
            {
                searchedCampaignNameData = allCampaignNameData;
            }
            else
            {
                searchedCampaignNameData = SearchSaurusCampaignName();
            }
            UpdateCampaignNameList(searchedCampaignNameData);

            if (lstCampaignNameList.Items.Count == 0)
            {
                Message.ErrMessage(ResourceMsgCustomize.CAMPAIGN_ERR_SEARCH_NOCAMPAIGN);
            }
        }

        /// <summary>
        /// Returns allCampaignNameData itself when the search string is empty; otherwise returns a
        /// new list of the matches in their original order.
        /// </summary>
        private List<CampaignName> SearchSaurusCampaignName()
        {
            List<CampaignName> list = new List<CampaignName>();
            list = allCampaignNameData;

            if (!searchString.Equals(""))
            {
                list = list.FindAll(SearchSaurusString);
            }

            return list;
        }

        /// <summary>
        /// FindAll predicate that matches on the campaign name only, against the shared
        /// searchString field.
        /// </summary>
        private bool SearchSaurusString(CampaignName campaign)
        {
            if (HasString(campaign.CampaignNameName, searchString))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Substring test with string.IndexOf, which is case-sensitive and culture-aware. "Fair" in
        /// "Spring Fair" gives index 7 and so true; an empty word always gives false.
        /// </summary>
        private bool HasString(string target, string word)
        {
            if (word == "")
            {
                return false;
            }
            else if (target.IndexOf(word) >= 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Clears the list box and rebuilds it in list order, one ListBoxItem per campaign holding
        /// the name text, so item indexes match the list passed in.
        /// </summary>
        private void UpdateCampaignNameList(List<CampaignName> CampaignNameList)
        {
            lstCampaignNameList.Items.Clear();

            foreach (CampaignName campaign in CampaignNameList)
            {
                string name = campaign.CampaignNameName;

                var item = new ListBoxItem();
                item.Content = name;
                lstCampaignNameList.Items.Add(item);
            }
            // Blocks the UI thread for 200 milliseconds, then processes pending Windows Forms
            // messages before returning.
            Thread.Sleep(200);
            System.Windows.Forms.Application.DoEvents();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            CampaignNameDecision();
        }

        private void lstCampaignNameList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CampaignNameDecision();
        }

        private void CampaignNameDecision()
        {
            // SelectedIndex is -1 when nothing is selected.
            int i = lstCampaignNameList.SelectedIndex;

            if (i >= 0)
            {
                // 選択されていれば選択されたキャンペーンをキャンペーンＩＤとキャンペーン名に格納
                CampaignNameID = searchedCampaignNameData[i].CampaignNameId;
                // ListBoxItem.ToString returns the type name, a colon and the content, e.g.
                // "System.Windows.Controls.ListBoxItem: Spring Fair". The next two lines remove
                // the prefix and the leading space, leaving "Spring Fair".
                CampaignNameName = lstCampaignNameList.SelectedItem.ToString();
                CampaignNameName = CampaignNameName.Replace("System.Windows.Controls.ListBoxItem:", "");
                CampaignNameName = CampaignNameName.Trim();
                Close();
            }
            else
            {
                // The window stays open so the user can still select an item or cancel.
                Message.ErrMessage(ResourceMsgCustomize.CAMPAIGN_ERR_SELECTNOCAMPAIGN);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // CampaignNameDecision closes the window as soon as it stores a choice, so closing
            // here always leaves both result properties null.
            Close();
        }
    }
}
