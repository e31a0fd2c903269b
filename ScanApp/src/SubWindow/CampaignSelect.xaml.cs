/*
 * Fetches the user's campaign list, lets the user filter it by campaign name, and returns the
 * chosen campaign's ID and name. Window_Loaded shows a progress window around the blocking
 * CampaignListAPIPost call, keeps the result in allCampaignData, and runs CampaignSearch on the
 * search box text. At load, an empty box lists every campaign, because CampaignSearch treats an
 * empty string as "all". Pressing search with an empty box instead clears the list and asks for a
 * search condition. The list box is rebuilt from searchedCampaignData in the same order, so
 * CampaignDecision can use the selected index into that list.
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
    public partial class CampaignSelect : Window
        {
        /// <summary>
        /// Written only in CampaignDecision just before closing; both stay null when the window is
        /// cancelled or closes on an API error.
        /// </summary>
        public string CampaignID { get; private set; }
        public string CampaignName { get; private set; }
        /// <summary>
        /// Unfiltered API result; FindAll copies matches out of it, so it keeps every campaign for
        /// later searches.
        /// </summary>
        private List<Campaign> allCampaignData = new List<Campaign>();
        /// <summary>
        /// Index-aligned with the list box items whenever the list box is filled; at load it is the
        /// same instance as allCampaignData.
        /// </summary>
        private List<Campaign> searchedCampaignData = new List<Campaign>();
        /// <summary>
        /// Trimmed text read by SearchSaurusString during FindAll, since the predicate has no other
        /// way to receive it.
        /// </summary>
        private string searchString;

        IniFile.Service myServiceIni = new IniFile.Service();
        IniFile.ScanApp myScanAppIni = new IniFile.ScanApp();
        ScanApp.DataClass.User myUser = new ScanApp.DataClass.User();
        ScanApp.DataClass.Campaign myCampaign = new ScanApp.DataClass.Campaign();

        /// <summary>
        /// キャンペーン選択
        /// </summary>
        /// <param name="setServiceIni"></param>    Serviceクラスの変数
        /// <param name="setScanAppIni"></param>    ScanAppクラスの変数
        /// <param name="setUser"></param>          ユーザー情報
        /// <param name="setCampaign"></param>      キャンペーン（検索文字列）
        public CampaignSelect(IniFile.Service setServiceIni, IniFile.ScanApp setScanAppIni, ScanApp.DataClass.User setUser, ScanApp.DataClass.Campaign setCampaign)
        {
            InitializeComponent();
            myServiceIni = setServiceIni;
            myScanAppIni = setScanAppIni;
            myUser = setUser;
            myCampaign = setCampaign;
        }

        /// <summary>
        /// キャンペーン選択画面表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            int apiResult;
            
            // 表示前にキャンペーン一覧を取得
            MessageWindow myMessage = new MessageWindow();
            myMessage.Title = ResourceMsgCustomize.titleCampaignlistGetting;
            myMessage.SetMessage(ResourceMsgCustomize.SCANAPP_PROGRESS_CAMPAIGNLIST_GETTING);
            myMessage.Show();
            // Pumps pending messages so the progress window is drawn before the UI thread blocks
            // on the request.
            System.Windows.Forms.Application.DoEvents();

            HTTPSCommunications https = new HTTPSCommunications();
            // 0 is success with data in https.myCampaignList, 8 is "no campaigns", and anything
            // else is logged as an error; every non-zero result closes the window.
            apiResult = https.CampaignListAPIPost(myServiceIni, myScanAppIni, myUser, myCampaign);

            // 画面を表示して選択ウィンドウにフォーカス
            this.Activate();

            // 通信中ウィンドウの削除
            myMessage.Close();

            // 通信成功
            if (apiResult == 0)
            {

                // 取得したキャンペーンを一覧表示
                allCampaignData = https.myCampaignList;
                // Points at the same list object as allCampaignData until a search assigns a
                // filtered copy.
                searchedCampaignData = https.myCampaignList;

                searchString = txtSearchTarget.Text.Trim();

                // Runs even when the box is empty, which is why the initial display can show every
                // campaign.
                CampaignSearch();
            }
            // キャンペーン無し
            else if (apiResult == 8)
            {
                Message.InfoMessage(https.ErrMessage);
                // Closes without a choice, so CampaignID stays null for the caller.
                Close();
            }
            // 失敗
            else
            {
                Message.ErrMessage(https.ErrMessage);
                // ログ出力（失敗）
                Message.WriteLog("Campaign list API apiResult = " + apiResult + Environment.NewLine + https.ErrMessage, "ERR");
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
            // Whitespace-only input trims to "" and is rejected like an empty box.
            searchString = txtSearchTarget.Text.Trim();

            // 未入力の場合はメッセージを表示
            // キャンペーンは意図的に全件表示しない

            if (searchString.Equals(""))
            {
                Message.ErrMessage(ResourceMessages.USER_ERR_NEED_SEARCH_CONDITION);
                // Clears only the visible items; searchedCampaignData keeps its old contents, but
                // with no items SelectedIndex is -1, so OK reports that no campaign is selected
                // instead of picking a stale entry.
                lstCampaignList.Items.Clear();
            }
            else
            {
                CampaignSearch();
            }
        }

        /// <summary>
        /// Filters, redraws, then shows a message when nothing matched. Example: "Expo" against
        /// "Spring Fair" and "Winter Expo" leaves one entry, so no message.
        /// </summary>
        private void CampaignSearch()
        {
            if (searchString.Equals(""))
            {
                searchedCampaignData = allCampaignData;
            }
            else
            {
                searchedCampaignData = SearchSaurusCampaign();
            }
            UpdateCampaignList(searchedCampaignData);

            if (lstCampaignList.Items.Count == 0)
            {
                Message.ErrMessage(ResourceMsgCustomize.CAMPAIGN_ERR_SEARCH_NOCAMPAIGN);
            }
        }

        /// <summary>
        /// For a non-empty search string, returns a new list of matching campaigns in their
        /// original order; otherwise returns the full list instance.
        /// </summary>
        private List<Campaign> SearchSaurusCampaign()
        {
            List<Campaign> list = new List<Campaign>();
            list = allCampaignData;

            if (!searchString.Equals(""))
            {
                list = list.FindAll(SearchSaurusString);
            }

            return list;
        }

        /// <summary>
        /// Tests only the CampaignName text of each campaign, not its ID.
        /// </summary>
        private bool SearchSaurusString(Campaign campaign)
        {
            if (HasString(campaign.CampaignName, searchString))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Case-sensitive, culture-aware substring check. "Expo" in "Winter Expo" is found at index
        /// 7, so the result is true; an empty word returns false.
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
        /// キャンペーン一覧表示
        /// </summary>
        private void UpdateCampaignList(List<Campaign> CampaignList)
        {
            lstCampaignList.Items.Clear();

            // One ListBoxItem per campaign, in list order, with the name as content; this order is
            // what CampaignDecision relies on.
            foreach (Campaign campaign in CampaignList)
            {
                string name = campaign.CampaignName;

                var item = new ListBoxItem();
                item.Content = name;
                lstCampaignList.Items.Add(item);
            }
            // Holds the UI thread for 200 milliseconds, then lets queued Windows Forms messages
            // run.
            Thread.Sleep(200);
            System.Windows.Forms.Application.DoEvents();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            CampaignDecision();
        }

        private void lstCampaignList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CampaignDecision();
        }

        private void CampaignDecision()
        {
            // -1 when no item is selected.
            int i = lstCampaignList.SelectedIndex;

            if (i >= 0)
            {
                    // 選択されていれば選択されたキャンペーンをキャンペーンＩＤとキャンペーン名に格納
                CampaignID = searchedCampaignData[i].CampaignId;
                // ToString on a ListBoxItem gives "System.Windows.Controls.ListBoxItem: " followed
                // by the content; the prefix is removed and the result trimmed to recover the
                // campaign name.
                CampaignName = lstCampaignList.SelectedItem.ToString();
                CampaignName = CampaignName.Replace("System.Windows.Controls.ListBoxItem:", "");
                CampaignName = CampaignName.Trim();
                Close();
            }
            else
            {
                // Keeps the window open so the user can choose again.
                Message.ErrMessage(ResourceMsgCustomize.CAMPAIGN_ERR_SELECTNOCAMPAIGN);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Reachable only before a choice is stored, so CampaignID and CampaignName remain
            // null.
            Close();
        }
    }
}
