/*
 * Fetches a list of getters from an HTTPS API while a progress window is shown, lists their names
 * and lets the user choose one. Loaded calls GetterListAPIPost with the ini and user objects given
 * to the constructor and keeps the returned list in allGetterData. UpdateGetterList adds list
 * items in the same order, so a ListBox index maps straight onto allGetterData. OK and a
 * double-click both run GetterDecision, which sets GetterID and GetterName and closes. The caller
 * reads those properties after the window closes.
 */
using System;
using System.Windows;
using ScanApp.DataClass;
using System.Windows.Input;
using ScanApp.IniFile;
using System.Windows.Controls;
using System.Collections.Generic;
using ScanApp.Common;

namespace ScanApp.SubWindow
{
    /// <summary>
    /// GetterSelect.xaml の相互作用ロジック
    /// </summary>
    public partial class GetterSelect : Window
    {
        /// <summary>
        /// These stay null unless the user confirms a choice or the first entry is taken
        /// automatically.
        /// </summary>
        public string GetterID { get; private set; }
        public string GetterName { get; private set; }

        private List<Getter> allGetterData = new List<Getter>();

        /* .ini 関連のクラスを作成 */
        private ScanApp.IniFile.Service myServiceIni = new ScanApp.IniFile.Service();
        private ScanApp.IniFile.ScanApp myScanAppIni = new ScanApp.IniFile.ScanApp();

        private ScanApp.DataClass.User myUser = new ScanApp.DataClass.User();
        private ScanApp.DataClass.Getter myGetter = new ScanApp.DataClass.Getter();

        /* コンストラクタ */
        public GetterSelect(
            ScanApp.IniFile.Service setServiceIni,
            ScanApp.IniFile.ScanApp setScanAppIni,
            ScanApp.DataClass.User setUser,
            ScanApp.DataClass.Getter setGetter)
        {
            InitializeComponent();

            myServiceIni = setServiceIni;
            myScanAppIni = setScanAppIni;
            myUser = setUser;
            myGetter = setGetter;
        }
        // Loadedイベント
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            /*取引先一覧取得中メッセージ表示*/
            MessageWindow myMsgWindow = new MessageWindow();
            myMsgWindow.Title = ScanApp.Properties.ResourceMsgCustomize.titleGetterlistGetting;
            myMsgWindow.SetMessage(ScanApp.Properties.ResourceMsgCustomize.SCANAPP_PROGRESS_GETTERLIST_GETTING);
            myMsgWindow.Show();
            //画面再描画
            System.Windows.Forms.Application.DoEvents();
            // 明細取得通知
            HTTPSCommunications httpCom = new HTTPSCommunications();
            // 0 means success and 9 means the login has expired. Any other value is an error whose
            // text is in httpCom.ErrMessage.
            Int32 apiResult = httpCom.GetterListAPIPost(myServiceIni, myScanAppIni, myUser, myGetter);

            /*ローディング中ダイアログ消去*/
            this.Activate();
            myMsgWindow.Close();

            // エラーコードの判別
            if (apiResult == 0)
            {
                // API通信成功
                allGetterData = httpCom.myGetterList;
            }
            else if (apiResult == 9)
            {
                // ログイン切れ
                Message.InfoMessage(httpCom.ErrMessage);
                // Close does not end this method, so execution goes on to UpdateGetterList with
                // allGetterData still holding its earlier value.
                this.Close();
            }
            else
            {
                // API通信エラー
                Message.ErrMessage(httpCom.ErrMessage);
                Message.WriteLog("Getter list API apiResult = " + apiResult
                    + Environment.NewLine + httpCom.ErrMessage, "ERR");
                this.Close();
            }

            // 明細テーブルの更新
            UpdateGetterList(allGetterData);
        }

        // 取引先リストの描画
        private void UpdateGetterList(List<Getter> GetterList)
        {
            // 取引先リストをクリアする
            lstGetterList.Items.Clear();

            // 取引先リスト表示
            foreach (Getter getterRow in GetterList)
            {
                // Only the name is shown. The ID is looked up later by index into allGetterData.
                string itemString = getterRow.GetterName;

                ListBoxItem itm = new ListBoxItem();
                itm.Content = itemString;

                lstGetterList.Items.Add(itm);
            }

            //現在のスレッドを待機状態にさせ、応答なしになるのを阻止する
            System.Threading.Thread.Sleep(200);
            System.Windows.Forms.Application.DoEvents();
        }

        // OKボタン
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            GetterDecision();
        }
        // 取引先リストMouseDoubleクリック
        private void lstGetterList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            GetterDecision();
        }
        // 取引先決定処理
        private void GetterDecision()
        {
            // SelectedIndex is -1 when nothing is selected. Otherwise it indexes allGetterData
            // directly, because the items were added in that list's order.
            int output = lstGetterList.SelectedIndex;
            if (output >= 0)
            {
                GetterID = allGetterData[output].GetterId;
                GetterName = allGetterData[output].GetterName;
                // Trimmed so neither the confirmation text nor the returned name carries padding.
                GetterName = GetterName.Trim();

                MessageBoxResult result =
                    System.Windows.MessageBox.Show(string.Format(ScanApp.Properties.ResourceMsgCustomize.GETTER_CONFIRM, GetterName),
                        "確認", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    Close();
                }
                else
                {
                    // Answering No clears both properties, so a declined choice is not returned if
                    // the user later cancels.
                    GetterID = null;
                    GetterName = null;
                }
            }
            else
            {
                // With an empty list, OK does nothing and the window stays open.
                if (allGetterData.Count == 0)
                {
                    return;
                }

                // With no selection, the first entry is chosen for the user. They are told so, and
                // the window closes returning it without the Yes/No confirmation.
                lstGetterList.SelectedIndex = 0;
                Message.InfoMessage(ScanApp.Properties.ResourceMsgCustomize.GETTER_INFO_SELECTNOGETTER);

                GetterID = allGetterData[0].GetterId;
                GetterName = allGetterData[0].GetterName;
                GetterName = GetterName.Trim();

                Close();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
