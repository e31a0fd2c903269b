/*
 * Talks to a scan-upload web service over HTTPS. Each public method builds a request body from the
 * ini objects and the user, posts it through a new HttpsUtils up to RETRYCOUNT times, and reads
 * the XML reply. Outcomes are returned as ConstData.Result values cast to int; failure text goes
 * to ErrMessage and fetched lists go to the my…List properties. Calls feed later calls through
 * shared objects: the connect and login replies write follow-up URLs into the Service object, the
 * user login overwrites the company id in the ScanApp ini, and the lot-send reply fills the
 * Session that the card, back-side and end calls read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Xml;
using System.Diagnostics;

using ScanApp.Common;
using ScanApp.DataClass;
using ScanApp.IniFile;
using ScanApp.Properties;

namespace ScanApp
{
    /// <summary>
    /// Creates a fresh Proxy and HttpsUtils on every call, so the only state kept between calls on
    /// one instance is ErrMessage and the list properties. ErrMessage is written on failure paths
    /// and never cleared on success, so it is only meaningful after a call has returned a failing
    /// result.
    /// </summary>
    public class HTTPSCommunications
    {
        /// <summary>
        /// Upper bound of posts per API call. With 3, a reply that parses but lacks the expected
        /// node on tries 1 and 2 is retried silently, and only try 3 records the error. A timeout
        /// stops at once whatever the count, and definite answers such as status 0 or an empty list
        /// also stop without retry.
        /// </summary>
        public const int RETRYCOUNT = 3; //リトライ回数

        /// <summary>
        /// 処理結果（ConstData.Result と同じ値）
        /// </summary>
        public enum HttpResult
        {
            /// <summary>
            /// The API methods below return ConstData.Result values cast to int, not this enum; OK
            /// is the only member defined here.
            /// </summary>
            OK = 0,
        }

        /// <summary>
        /// サーバからのエラーメッセージ
        /// </summary>
        public string ErrMessage { get; private set; }

        #region  サーバから取得するものリスト
        /// <summary>
        /// Top-level division rows built by UserListAPIPost from the first backslash-separated
        /// segment of each division name. In single-level mode this is set to an empty list. It is
        /// replaced only when a user-list call finds at least one user, and is null before any such
        /// call.
        /// </summary>
        public List<Division> myBuList { get; private set; }
        /// <summary>
        /// Display rows for divisions, built by UserListAPIPost. In multi-level mode each row's
        /// label is a name segment indented with full-width spaces; see the level loop in
        /// UserListAPIPost for how rows and labels are made.
        /// </summary>
        public List<Division> myDivisionList { get; private set; }
        /// <summary>
        /// Users from the last successful user-list reply whose OwnerUserId is not the empty
        /// string, each copied with only its division and user fields.
        /// </summary>
        public List<User> myUserList { get; private set; }
        /// <summary>
        /// True when any division name in the last user-list reply holds a backslash. GetUserList
        /// reads this flag, so UserListAPIPost sets it before it parses the users.
        /// </summary>
        public bool myDivisionLevelMulti { get; private set; }
        /// <summary>
        /// Replaced only when CampaignListAPIPost gets a list node with at least one parsed entry;
        /// otherwise the previous value, or null, remains.
        /// </summary>
        public List<Campaign> myCampaignList { get; private set; }
        /// <summary>
        /// Replaced only when CampaignNameAPIPost parses at least one entry from the lists node.
        /// </summary>
        public List<CampaignName> myCampaignNameList { get; private set; }
        /// <summary>
        /// Replaced only when GetterListAPIPost parses at least one entry; an empty list returns
        /// NG_NOGETTER and leaves this unchanged.
        /// </summary>
        public List<Getter> myGetterList { get; private set; }
        /// <summary>
        /// Replaced only when KubunListAPIPost parses at least one entry; an empty list returns
        /// NG_NOKUBUN and leaves this unchanged.
        /// </summary>
        public List<Kubun> myKubunList { get; private set; }
        /// <summary>
        /// Replaced only when CategoryListAPIPost parses at least one entry; an empty list returns
        /// NG_NOCATEGORY and leaves this unchanged.
        /// </summary>
        public List<Category> myCategoryList { get; private set; }
        #endregion

        /// <summary>
        /// バージョンチェックAPI
        /// FileReceiver未使用版 ※HttpsUtils.httpPostDataメソッド使用
        /// </summary>
        /// <param name="myServiceIni"></param>
        /// <param name="myScanAppIni"></param>
        /// <param name="myVersionIni"></param>
        /// <returns>処理結果</returns>
        public int VersionCheckAPIPost(Service myServiceIni, ScanApp.IniFile.ScanApp myScanAppIni, ScanApp.IniFile.Version myVersionIni)
        {
            // Starts as NG_OTHER, so a loop that ends without any branch setting a result reports
            // a general failure.
            int result = (int)ConstData.Result.NG_OTHER;

            //接続ＵＲＬを設定
            string sRequestUri =
                 myServiceIni.UpdateURL + myServiceIni.ServiceProvider + "/versioncheck";
            Encoding sEncode = Encoding.UTF8;        //UrlEncode用

            //リクエストボディ部作成
            string sPostData = "";
            // Hashtable enumeration order does not follow insertion order, so the order of fields
            // in the body is unspecified. The values are URL-encoded as UTF-8; the keys are fixed
            // ASCII names and are used as they are.
            Hashtable paramMap = new Hashtable();
            paramMap["service_id"] = HttpUtility.UrlEncode(myServiceIni.ServiceName, sEncode);
            paramMap["version"] = HttpUtility.UrlEncode(myVersionIni.ScanAppVersion, sEncode);

            // Every pair is followed by an ampersand, so the body keeps a trailing one. For
            // example, two fields give service_id=abc&version=1.0& in whatever order the table
            // yields them.
            foreach (string key in paramMap.Keys)
            {
                sPostData += string.Format("{0}={1}&", key, paramMap[key]);
            }

            // The proxy settings come straight from the ScanApp ini. HttpsUtils is given the proxy
            // and the Service settings and handles the connection itself.
            Proxy _myproxy = new Proxy(myScanAppIni.ProxyServer, myScanAppIni.ProxyPort, myScanAppIni.ProxyUserID, myScanAppIni.ProxyPassword);
            HttpsUtils _HttpsUtils = new HttpsUtils(_myproxy, myServiceIni);

            FilePath _myFilePath = new FilePath();
            // The update file path is set on HttpsUtils before any post. A reply without an XML
            // root can then be reported as an update through Result_Update below.
            _HttpsUtils.ZipFilePath = _myFilePath.ScanApp_Update_File;

            // Up to three tries. Success breaks out of the loop. A timeout breaks at once. A wrong
            // error code or an unrecognised transport outcome posts again, and only the third such
            // try stores a result and ErrMessage. Trace: if tries 1 and 2 return ERR0001 and try 3
            // returns ERR0000, the result is OK and ErrMessage is untouched.
            for (int count = 1; count <= RETRYCOUNT; count++)
            {
                // DocumentElement is read with no null check on xmlDoc, so this code relies on
                // httpPostData always returning a document. A null root is how transport, update
                // and timeout outcomes are told apart from a parsed reply.
                XmlDocument xmlDoc = _HttpsUtils.httpPostData(sRequestUri, sPostData);
                XmlNode nodeRoot = xmlDoc.DocumentElement;
                if (nodeRoot != null)
                {
                    //１件以上のエラーコードがあるかのチェック、エラー解析  OK/NG判定
                    XmlNodeList errorList = nodeRoot.SelectNodes("/auth/errors/error/error_code");
                    // Only the first error_code under /auth/errors is checked. ERR0000 there means
                    // success. Any other first code leads to another try, and the full error list
                    // is turned into text only on the last try.
                    if (errorList[0].InnerText.Equals("ERR0000"))
                    {
                        result = (int)ConstData.Result.OK;
                        break;
                    }

                    if (count == RETRYCOUNT)
                    {
                        result = (int)ConstData.Result.NG_PROTOCOL_API;

                        // The error text is built from every error node, not only the first code
                        // that was checked above.
                        XmlNodeList errors = nodeRoot.SelectNodes("/auth/errors/error");
                        ErrMessage = GetErrors(errors);
                    }
                }
                else
                {
                    // With no XML root, HttpsUtils.Result decides. The update outcome counts as
                    // success with an update waiting and ends the loop. A timeout ends the loop
                    // with HttpsUtils's message. Anything else is retried and reported as NG_OTHER
                    // on the third try.
                    if (_HttpsUtils.Result == _HttpsUtils.Result_Update)
                    {
                        result = (int)ConstData.Result.OK_UPDATE; //アップデート有り
                        break;
                    }
                    else if (_HttpsUtils.Result == _HttpsUtils.Result_Timeout)
                    {
                        result = (int)ConstData.Result.NG_TIMEOUT;
                        ErrMessage = _HttpsUtils.ErrMessage;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            result = (int)ConstData.Result.NG_OTHER;
                            ErrMessage = _HttpsUtils.ErrMessage;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// serviceclientconnectAPI
        /// </summary>
        /// <param name="myServiceIni"></param>
        /// <param name="myScanAppIni"></param>
        /// <returns>処理結果</returns>
        public int ConnectUrlAPIPost(Service myServiceIni, ScanApp.IniFile.ScanApp myScanAppIni)
        {
            // Sends the service name and company id to the connect URL held in the ScanApp ini. On
            // status 1, the method copies the login URL, plus any user-list, user-auth and send
            // URLs, into the Service object for later calls.
            int _iResult = (int)ConstData.Result.NG_OTHER;

            Encoding _enEncode = Encoding.UTF8;        //UrlEncode用

            //リクエストボディ部作成
            string _sPostData = "";
            Hashtable paramMap = new Hashtable();
            paramMap["service_id"] = HttpUtility.UrlEncode(myServiceIni.ServiceName, _enEncode);
            paramMap["service_client_id"] = HttpUtility.UrlEncode(myScanAppIni.CompanyID, _enEncode);

            #region サーバからデータ取得

            foreach (string key in paramMap.Keys)
            {
                _sPostData += string.Format("{0}={1}&", key, paramMap[key]);
            }

            Proxy _myproxy = new Proxy(myScanAppIni.ProxyServer, myScanAppIni.ProxyPort, myScanAppIni.ProxyUserID, myScanAppIni.ProxyPassword);
            HttpsUtils _HttpsUtils = new HttpsUtils(_myproxy, myServiceIni);

            for (int count = 1; count <= RETRYCOUNT; count++)
            {
                // The target URL comes from the ScanApp ini. The later calls post to URLs that
                // this reply or the login replies store in the Service object.
                XmlDocument xmlDoc = _HttpsUtils.httpPostData(myScanAppIni.ConnectURL, _sPostData);
                XmlNode nodeRoot = xmlDoc.DocumentElement;
                if (nodeRoot != null)
                {
                    //レスポンスからサービス接続ステータスを取得し、OK/NG情報を解釈
                    XmlNodeList xmlNodeList = nodeRoot.SelectNodes("/auth_status/status");
                    // A status node that is present but not 1 sets nothing and does not break, so
                    // the loop posts again. After three such replies the method returns NG_OTHER
                    // and leaves ErrMessage unchanged.
                    if (xmlNodeList.Count != 0)
                    {
                        if (xmlNodeList[0].InnerText == "1")
                        {
                            _iResult = (int)ConstData.Result.OK;

                            // login_url is read with no null check and is the URL that
                            // ServiceClientAuthAPIPost posts to. The other three URLs are copied
                            // only when present; when absent, the Service object keeps its earlier
                            // values.
                            XmlNode nodeLoginURL = nodeRoot.SelectSingleNode("/auth_status/url_list/login_url");
                            myServiceIni.LoginURL = nodeLoginURL.InnerText;

                            XmlNode nodeUserListURL = nodeRoot.SelectSingleNode("/auth_status/url_list/user_list_url");
                            if (nodeUserListURL != null)
                            {
                                myServiceIni.UserListURL = nodeUserListURL.InnerText;
                            }

                            XmlNode nodeUserAuthURL = nodeRoot.SelectSingleNode("/auth_status/url_list/user_auth_url");
                            if (nodeUserAuthURL != null)
                            {
                                myServiceIni.UserAuthURL = nodeUserAuthURL.InnerText;
                            }

                            XmlNode nodeSendURL = nodeRoot.SelectSingleNode("/auth_status/url_list/send_url");
                            if (nodeSendURL != null)
                            {
                                myServiceIni.SendURL = nodeSendURL.InnerText;
                            }

                            break;
                        }
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            //レスポンスからエラー情報を取得し、エラー情報を解釈
                            _iResult = (int)ConstData.Result.NG_PROTOCOL_API;

                            // Only a reply with no status node at all is parsed for errors, and
                            // only on the last try.
                            XmlNodeList errors = nodeRoot.SelectNodes("/auth_status/errors/error");
                            ErrMessage = GetErrors(errors);
                        }
                    }
                }
                else
                {
                    //異常検出
                    if (_HttpsUtils.Result == _HttpsUtils.Result_Timeout)
                    {
                        _iResult = (int)ConstData.Result.NG_TIMEOUT;
                        ErrMessage = _HttpsUtils.ErrMessage;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_OTHER;
                            ErrMessage = _HttpsUtils.ErrMessage;
                        }
                    }
                }
            }
            #endregion

            return _iResult;
        }

        /// <summary>
        /// servicelogin(serviceclientauthAPI)
        /// </summary>
        /// <param name="myServiceIni"></param>
        /// <param name="myScanAppIni"></param>
        /// <returns>処理結果</returns>
        public int ServiceClientAuthAPIPost(Service myServiceIni, ScanApp.IniFile.ScanApp myScanAppIni)
        {
            // Authenticates the client with its certification code against LoginURL.
            // ConnectUrlAPIPost must have filled LoginURL before this is called. On success the
            // method refreshes the user-list, user-auth and send URLs when the reply carries them.
            int _iResult = (int)ConstData.Result.NG_OTHER;

            Encoding _enEncode = Encoding.UTF8;        //UrlEncode用

            //リクエストボディ部作成
            string _sPostData = "";
            Hashtable paramMap = new Hashtable();
            paramMap["service_id"] = HttpUtility.UrlEncode(myServiceIni.ServiceName, _enEncode);
            paramMap["service_client_id"] = HttpUtility.UrlEncode(myScanAppIni.CompanyID, _enEncode);
            paramMap["auth_code"] = HttpUtility.UrlEncode(myScanAppIni.CertificationCode, _enEncode);

            foreach (string key in paramMap.Keys)
            {
                _sPostData += string.Format("{0}={1}&", key, paramMap[key]);
            }

            Proxy _myproxy = new Proxy(myScanAppIni.ProxyServer, myScanAppIni.ProxyPort, myScanAppIni.ProxyUserID, myScanAppIni.ProxyPassword);
            HttpsUtils _HttpsUtils = new HttpsUtils(_myproxy, myServiceIni);

            for (int count = 1; count <= RETRYCOUNT; count++)
            {
                //XMLを取得し、APIのレスポンスデータを解析
                XmlDocument xmlDoc = _HttpsUtils.httpPostData(myServiceIni.LoginURL, _sPostData);
                // The root check separates a parsed reply from a transport outcome, in the same
                // way as in the connect call.
                XmlNode nodeRoot = xmlDoc.DocumentElement;
                if (nodeRoot != null)
                {
                    //レスポンスからサービス接続ステータスを取得し、OK/NG情報を解釈
                    XmlNodeList xmlNodeList = nodeRoot.SelectNodes("/auth_status/status");
                    if (xmlNodeList.Count != 0)
                    {
                        // Status 1 succeeds and copies URLs. Status 0 is a definite refusal and
                        // returns NG_AUTH with no retry and no ErrMessage. Any other status text
                        // leaves the result unset, so the loop posts again and ends as NG_OTHER
                        // after three tries.
                        if (xmlNodeList[0].InnerText == "1")
                        {
                            _iResult = (int)ConstData.Result.OK;

                            XmlNode nodeUserListURL = nodeRoot.SelectSingleNode("/auth_status/url_list/user_list_url");
                            if (nodeUserListURL != null)
                            {
                                myServiceIni.UserListURL = nodeUserListURL.InnerText;
                            }

                            XmlNode nodeUserAuthURL = nodeRoot.SelectSingleNode("/auth_status/url_list/user_auth_url");
                            if (nodeUserAuthURL != null)
                            {
                                myServiceIni.UserAuthURL = nodeUserAuthURL.InnerText;
                            }

                            XmlNode nodeSendURL = nodeRoot.SelectSingleNode("/auth_status/url_list/send_url");
                            if (nodeSendURL != null)
                            {
                                myServiceIni.SendURL = nodeSendURL.InnerText;
                            }

                            break;
                        }
                        else if (xmlNodeList[0].InnerText == "0")
                        {
                            //ログイン認証に失敗しました。
                            _iResult = (int)ConstData.Result.NG_AUTH;
                            break;
                        }
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            //レスポンスからエラー情報を取得し、エラー情報を解釈
                            _iResult = (int)ConstData.Result.NG_PROTOCOL_API;

                            XmlNodeList errors = nodeRoot.SelectNodes("/auth_status/errors/error");
                            ErrMessage = GetErrors(errors);
                        }
                    }
                }
                else
                {
                    //異常検出
                    if (_HttpsUtils.Result == _HttpsUtils.Result_Timeout)
                    {
                        _iResult = (int)ConstData.Result.NG_TIMEOUT;
                        ErrMessage = _HttpsUtils.ErrMessage;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_OTHER;
                            ErrMessage = _HttpsUtils.ErrMessage;
                        }
                    }
                }
            }

            return _iResult;
        }

        /// <summary>
        /// serviceclientuserloginAPI
        /// </summary>
        /// <param name="myServiceIni"></param>
        /// <param name="myScanAppIni"></param>
        /// <param name="myUser"></param>
        /// <returns>処理結果</returns>
        public int ServiceUserLoginAPIPost(Service myServiceIni, ScanApp.IniFile.ScanApp myScanAppIni, User myUser)
        {
            // Logs a single user in with login id and password. On status 1 the method fills the
            // sender fields of myUser from the account block and replaces the company id in the
            // ScanApp ini. It also refreshes the follow-up URLs in the Service object.
            int _iResult = (int)ConstData.Result.NG_OTHER;

            Encoding _enEncode = Encoding.UTF8;        //UrlEncode用

            //リクエストボディ部作成
            string _sPostData = "";
            Hashtable paramMap = new Hashtable();
            paramMap["service_id"] = HttpUtility.UrlEncode(myServiceIni.ServiceName, _enEncode);
            paramMap["service_client_id"] = HttpUtility.UrlEncode(myScanAppIni.CompanyID, _enEncode);
            paramMap["login_id"] = HttpUtility.UrlEncode(myUser.LoginId, _enEncode);
            paramMap["password"] = HttpUtility.UrlEncode(myUser.LoginPassword, _enEncode);

            foreach (string key in paramMap.Keys)
            {
                _sPostData += string.Format("{0}={1}&", key, paramMap[key]);
            }

            Proxy _myproxy = new Proxy(myScanAppIni.ProxyServer, myScanAppIni.ProxyPort, myScanAppIni.ProxyUserID, myScanAppIni.ProxyPassword);
            HttpsUtils _HttpsUtils = new HttpsUtils(_myproxy, myServiceIni);

            for (int count = 1; count <= RETRYCOUNT; count++)
            {
                //XMLを取得し、APIのレスポンスデータを解析
                XmlDocument xmlDoc = _HttpsUtils.httpPostData(myServiceIni.LoginUserURL, _sPostData);

                // The target is LoginUserURL from the Service object. None of the replies handled
                // in this class write that URL.
                XmlNode nodeRoot = xmlDoc.DocumentElement;
                if (nodeRoot != null)
                {
                    //レスポンスからサービス接続ステータスを取得し、OK/NG情報を解釈
                    XmlNodeList xmlNodeList = nodeRoot.SelectNodes("/auth_status/status");

                    if (xmlNodeList.Count != 0)
                    {
                        if (xmlNodeList[0].InnerText == "1")
                        {
                            _iResult = (int)ConstData.Result.OK;

                            // The user node is read with no null check. Its text becomes the
                            // sender name, and its first attribute, whatever that attribute is
                            // called, becomes the sender user id.
                            XmlNode nodeWorkUser = nodeRoot.SelectSingleNode("/auth_status/account/user");
                            myUser.SenderUserName = nodeWorkUser.InnerText;
                            myUser.SenderUserId = nodeWorkUser.Attributes[0].Value;

                            // The division block is optional. When it is absent,
                            // SenderDivisionName and SenderDivisionId keep whatever values myUser
                            // already had.
                            XmlNode nodeWorkDivision = nodeRoot.SelectSingleNode("/auth_status/account/division");
                            if (nodeWorkDivision != null)
                            {
                                myUser.SenderDivisionName = nodeWorkDivision.InnerText;
                                myUser.SenderDivisionId = nodeWorkDivision.Attributes[0].Value;
                            }

                            // Like the user node, the company node is read with no null check, and
                            // its first attribute is taken as the company id.
                            XmlNode nodeWorkCompany = nodeRoot.SelectSingleNode("/auth_status/account/company");
                            myUser.SenderCompanyName = nodeWorkCompany.InnerText;
                            myUser.SenderCompanyId = nodeWorkCompany.Attributes[0].Value;

                            // A company name that starts with two dollar signs turns campaign-name
                            // display on. For example, "$$Sales" gives 1, while "$" or "Sales"
                            // give 0. The length test stops Substring from throwing on names
                            // shorter than two characters.
                            if (myUser.SenderCompanyName.Length >= 2 && myUser.SenderCompanyName.Substring(0, 2) == "$$")
                            {
                                myUser.CampaignNameVisible = 1;
                            }
                            else
                            {
                                myUser.CampaignNameVisible = 0;
                            }

                            // Overwrites the company id held in the ScanApp ini. Every later call
                            // that sends service_client_id then uses the id from this reply, not
                            // the configured one.
                            myScanAppIni.CompanyID = myUser.SenderCompanyId;

                            XmlNode nodeUserListURL = nodeRoot.SelectSingleNode("/auth_status/url_list/user_list_url");
                            if (nodeUserListURL != null)
                            {
                                myServiceIni.UserListURL = nodeUserListURL.InnerText;
                            }

                            XmlNode nodeUserAuthURL = nodeRoot.SelectSingleNode("/auth_status/url_list/user_auth_url");
                            if (nodeUserAuthURL != null)
                            {
                                myServiceIni.UserAuthURL = nodeUserAuthURL.InnerText;
                            }

                            XmlNode nodeSendURL = nodeRoot.SelectSingleNode("/auth_status/url_list/send_url");
                            if (nodeSendURL != null)
                            {
                                myServiceIni.SendURL = nodeSendURL.InnerText;
                            }
                            break;
                        }
                        else if (xmlNodeList[0].InnerText == "0")
                        {
                            //ユーザログインに失敗しました。
                            _iResult = (int)ConstData.Result.NG_AUTH;
                            break;
                        }
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            //レスポンスからエラー情報を取得し、エラー情報を解釈
                            _iResult = (int)ConstData.Result.NG_PROTOCOL_API;

                            XmlNodeList errors = nodeRoot.SelectNodes("/auth_status/errors/error");
                            ErrMessage = GetErrors(errors);
                        }
                    }
                }
                else
                {
                    //異常検出
                    if (_HttpsUtils.Result == _HttpsUtils.Result_Timeout)
                    {
                        _iResult = (int)ConstData.Result.NG_TIMEOUT;
                        ErrMessage = _HttpsUtils.ErrMessage;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_OTHER;
                            ErrMessage = _HttpsUtils.ErrMessage;
                        }
                    }
                }
            }

            return _iResult;
        }

        /// <summary>
        /// userlistAPI
        /// </summary>
        /// <param name="myServiceIni"></param>
        /// <param name="myScanAppIni"></param>
        /// <param name="myUser"></param>
        /// <returns>処理結果</returns>
        public int UserListAPIPost(Service myServiceIni, ScanApp.IniFile.ScanApp myScanAppIni, User myUser)
        {
            // Fetches the division and user tree. On success it rebuilds myBuList, myDivisionList
            // and myUserList together, and sets myDivisionLevelMulti on the way.
            int _iResult = (int)ConstData.Result.NG_OTHER;

            Encoding _enEncode = Encoding.UTF8;        //UrlEncode用

            //リクエストボディ部作成
            Hashtable paramMap = new Hashtable();
            string _sPostData = "";
            paramMap["service_id"] = HttpUtility.UrlEncode(myServiceIni.ServiceName, _enEncode);
            paramMap["service_client_id"] = HttpUtility.UrlEncode(myScanAppIni.CompanyID, _enEncode);
            // In user-login mode the user's id and password authenticate the request; in any other
            // mode the client's certification code does.
            if (myServiceIni.LoginUser == (int)ConstData.AuthType.USER)
            {
                paramMap["login_id"] = HttpUtility.UrlEncode(myUser.LoginId, _enEncode);
                paramMap["password"] = HttpUtility.UrlEncode(myUser.LoginPassword, _enEncode);
            }
            else
            {
                paramMap["auth_code"] = HttpUtility.UrlEncode(myScanAppIni.CertificationCode, _enEncode);
            }

            foreach (string key in paramMap.Keys)
            {
                _sPostData += string.Format("{0}={1}&", key, paramMap[key]);
            }

            Proxy _myproxy = new Proxy(myScanAppIni.ProxyServer, myScanAppIni.ProxyPort, myScanAppIni.ProxyUserID, myScanAppIni.ProxyPassword);
            HttpsUtils _HttpsUtils = new HttpsUtils(_myproxy, myServiceIni);

            for (int count = 1; count <= RETRYCOUNT; count++)
            {
                //XMLを取得し、APIのレスポンスデータを解析
                XmlDocument xmlDoc = _HttpsUtils.httpPostData(myServiceIni.UserListURL, _sPostData);
                // UserListURL is the value stored by the connect or login replies, so one of those
                // calls must have succeeded first.
                XmlNode nodeRoot = xmlDoc.DocumentElement;
                if (nodeRoot != null)
                {
                    //ユーザ情報リストを作成
                    List<User> listUser = new List<User>();
                    //部情報リストを作成
                    List<Division> listBu = new List<Division>();
                    // The three lists are built fresh on every try and assigned to the properties
                    // only on success, so a failed try leaves the previous lists in place.
                    List<Division> listDivision = new List<Division>();

                    //自身の属性にユーザリストが存在するかをチェック => OK/NG判定
                    XmlNodeList divisionList = nodeRoot.SelectNodes("/user_list/list/division");
                    // A reply with no division node at all is treated as an error reply and
                    // retried. A reply with divisions but no users is a definite answer that is
                    // handled further down.
                    if (divisionList.Count != 0)
                    {
                        // The flag is set before GetUserList runs because that method reads it to
                        // decide whether to add division-only rows. It is reset to false first so
                        // that a previous multi-level reply does not carry over.
                        myDivisionLevelMulti = false;
                        if (chkDivisionLevel(divisionList))
                        {
                            myDivisionLevelMulti = true;
                        }

                        //ユーザリスト構造体取得
                        listUser = GetUserList(divisionList);
                        // An empty user list returns NG_ERRORMSG with a resource message and stops
                        // without retry.
                        if (listUser.Count != 0)
                        {
                            //事業部、部検索用
                            string _sSearchOwnerDivisionId = "";
                            // These hold the previous user's values, so that consecutive users in
                            // the same division add no duplicate rows. Users are walked in reply
                            // order, so only adjacent repeats are merged.
                            string _sSearchBu = "";
                            //部検索(‘ZZZZ’はデフォルト)
                            string _sSearchOwnerSectionId = "〓Z〓Z〓Z〓Z〓";
                            // Starts as a one-element array holding null, so for the first user
                            // every level from index 1 upward counts as new.
                            string[] _sSearchSection = new string[1];

                            //Indexを取得
                            foreach (User user in listUser)
                            {
                                // Splits a path such as "Head\East\Team1" into Head, East and
                                // Team1. Index 0 is the top level used for myBuList, and the later
                                // indexes are the sub-levels used for myDivisionList.
                                string[] _sOwnerDivisionNameString = user.OwnerDivisionName.Split('\\');

                                //事業部リスト作成               
                                if (myDivisionLevelMulti)
                                {
                                    string _sTmpBu = _sOwnerDivisionNameString[0];

                                    // A top-level row is added only when both the division id and
                                    // the top-level name differ from the previous user's. Trace:
                                    // users in divisions 10 and 11, both under "Head", add one row
                                    // carrying id 10, because the name matches even though the id
                                    // changed.
                                    if (_sSearchOwnerDivisionId != user.OwnerDivisionId
                                        && _sSearchBu != _sTmpBu)
                                    {
                                        Division div = new Division();
                                        div.DivisionID = user.OwnerDivisionId;
                                        div.DivisionSeq = user.OwnerDivisionSeq;
                                        div.DivisionName = _sTmpBu;     //事業部名
                                        listBu.Add(div);

                                        _sSearchOwnerDivisionId = user.OwnerDivisionId;
                                        _sSearchBu = _sTmpBu;
                                    }
                                }

                                //部リスト作成
                                if (_sSearchOwnerSectionId != user.OwnerDivisionId)
                                {
                                    // In single-level mode, each new division id adds one row
                                    // whose name and label are both the full division name.
                                    if (!myDivisionLevelMulti)
                                    {
                                        Division div = new Division();
                                        div.DivisionID = user.OwnerDivisionId;
                                        div.DivisionSeq = user.OwnerDivisionSeq;
                                        div.DivisionName = user.OwnerDivisionName;
                                        div.DivisionLabelName = user.OwnerDivisionName;
                                        listDivision.Add(div);
                                    }
                                    else
                                    {
                                        //“\”入っている場合は分解
                                        if (user.OwnerDivisionName.IndexOf("\\") >= 0)
                                        {
                                            // Walks the sub-levels and adds a row for each level
                                            // that the previous user's path lacks or names
                                            // differently. Trace: after "Head\East", the path
                                            // "Head\East\Team1" skips East at i=1 and adds Team1
                                            // at i=2, because the previous array has no index 2. A
                                            // path without a backslash adds no row here in
                                            // multi-level mode.
                                            for (int i = 1; i < _sOwnerDivisionNameString.Length; i++)
                                            {
                                                bool flg = false;
                                                if (i > _sSearchSection.Length - 1)
                                                {
                                                    flg = true;
                                                }
                                                else
                                                {
                                                    if (_sOwnerDivisionNameString[i] != _sSearchSection[i])
                                                    {
                                                        flg = true;
                                                    }
                                                }

                                                if (flg)
                                                {
                                                    Division div = new Division();
                                                    // Only the deepest level receives the real division
                                                    // id and sequence. Intermediate rows keep the
                                                    // Division defaults, and every row stores the user's
                                                    // full path as its name.
                                                    if (i == _sOwnerDivisionNameString.Length - 1)
                                                    {
                                                        div.DivisionID = user.OwnerDivisionId;  //業務部ID
                                                        div.DivisionSeq = user.OwnerDivisionSeq;//順序
                                                    }
                                                    div.DivisionName = user.OwnerDivisionName;  //業務部名        
                                                    // The label is indented with i-1 full-width spaces:
                                                    // none at level 1, one at level 2, two at level 3.
                                                    // Because i starts at 1, the count is never
                                                    // negative, so the guard always yields i-1.
                                                    string _sOwnerDevisionLabel = new String('　', i-1 >= 0 ? i-1 : 0);
                                                    _sOwnerDevisionLabel += _sOwnerDivisionNameString[i];
                                                    div.DivisionLabelName = _sOwnerDevisionLabel;
                                                    listDivision.Add(div);
                                                }
                                            }
                                        }
                                    }

                                    // Moves the marker to this division id, so the following users
                                    // of the same division skip the row-building block.
                                    _sSearchOwnerSectionId = user.OwnerDivisionId;
                                }

                                // Updated for every user, including one in an already-seen
                                // division, so the level comparison is always against the path of
                                // the user immediately before.
                                _sSearchSection = _sOwnerDivisionNameString;
                            }

                            myBuList = listBu;
                            myDivisionList = listDivision;

                            //ユーザID設定nullを除去(nullの場合は部・事業部情報)
                            List<User> listUserSet = new List<User>();
                            // Keeps only entries whose OwnerUserId is not the empty string, and
                            // copies each with just the five owner fields, so no other User
                            // properties reach myUserList.
                            foreach (User user in listUser)
                            {
                                if (!user.OwnerUserId.Equals(""))
                                {
                                    User ownerUser = new User();
                                    ownerUser.OwnerDivisionId = user.OwnerDivisionId;
                                    ownerUser.OwnerDivisionSeq = user.OwnerDivisionSeq;
                                    ownerUser.OwnerDivisionName = user.OwnerDivisionName;
                                    ownerUser.OwnerUserId = user.OwnerUserId;
                                    ownerUser.OwnerUserName = user.OwnerUserName;

                                    listUserSet.Add(ownerUser);
                                }
                            }
                            myUserList = listUserSet;

                            _iResult = (int)ConstData.Result.OK;
                            break;
                        }
                        else
                        {
                            // NG_ERRORMSG with a resource message; this is a definite answer, so
                            // there is no retry.
                            _iResult = (int)ConstData.Result.NG_ERRORMSG;
                            ErrMessage = Properties.ResourceMessages.HTTPSC_ERR_API_USERLIST_NOUSER;
                            break;
                        }
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            //レスポンスからエラー情報を取得し、エラー情報を解釈
                            _iResult = (int)ConstData.Result.NG_PROTOCOL_API;
                            XmlNodeList errors = nodeRoot.SelectNodes("/user_list/errors/error");
                            ErrMessage = GetErrors(errors);
                        }
                    }
                }
                else
                {
                    //異常検出
                    if (_HttpsUtils.Result == _HttpsUtils.Result_Timeout)
                    {
                        _iResult = (int)ConstData.Result.NG_TIMEOUT;
                        ErrMessage = _HttpsUtils.ErrMessage;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_OTHER;
                            ErrMessage = _HttpsUtils.ErrMessage;
                        }
                    }
                }
            }

            return _iResult;
        }

        /// <summary>
        /// 211_campaignlistAPI
        /// </summary>
        /// <param name="myServiceIni"></param>
        /// <param name="myScanAppIni"></param>
        /// <param name="myUser"></param>
        /// <param name="myCampaign"></param>
        /// <returns>処理結果</returns>
        public int CampaignListAPIPost(Service myServiceIni, ScanApp.IniFile.ScanApp myScanAppIni, User myUser, Campaign myCampaign)
        {
            // Fetches the campaign list. On success it replaces myCampaignList; the myCampaign
            // argument is not read.
            int _iResult = (int)ConstData.Result.NG_OTHER;

            Encoding _enEncode = Encoding.UTF8;        //UrlEncode用

            //リクエストボディ部作成
            Hashtable paramMap = new Hashtable();
            string _sPostData = "";
            paramMap["service_id"] = HttpUtility.UrlEncode(myServiceIni.ServiceName, _enEncode);
            paramMap["service_client_id"] = HttpUtility.UrlEncode(myScanAppIni.CompanyID, _enEncode);
            // Only user-login mode adds the id and password. In other modes no credential is
            // added, unlike UserListAPIPost, which sends the certification code in that case.
            if (myServiceIni.LoginUser == (int)ConstData.AuthType.USER)
            {
                paramMap["login_id"] = HttpUtility.UrlEncode(myUser.LoginId, _enEncode);
                paramMap["password"] = HttpUtility.UrlEncode(myUser.LoginPassword, _enEncode);
            }

            foreach (string key in paramMap.Keys)
            {
                _sPostData += string.Format("{0}={1}&", key, paramMap[key]);
            }

            Proxy _myproxy = new Proxy(myScanAppIni.ProxyServer, myScanAppIni.ProxyPort, myScanAppIni.ProxyUserID, myScanAppIni.ProxyPassword);
            HttpsUtils _HttpsUtils = new HttpsUtils(_myproxy, myServiceIni);

            for (int count = 1; count <= RETRYCOUNT; count++)
            {
                //XMLを取得し、APIのレスポンスデータを解析
                XmlDocument xmlDoc = _HttpsUtils.httpPostData(myServiceIni.CampaignListURL, _sPostData);
                XmlNode nodeRoot = xmlDoc.DocumentElement;
                if (nodeRoot != null)
                {
                    //キャンペーンリストを作成
                    List<Campaign> campaignList = new List<Campaign>();

                    //自身の属性にキャンペーンリストが存在するかをチェック => OK/NG判定
                    XmlNodeList list = nodeRoot.SelectNodes("/camp_list/list");
                    // The list node must exist for the reply to count as an answer, and its
                    // campaign children are then parsed. A reply without the list node is retried
                    // and ends as NG_PROTOCOL_API with the error text.
                    if (list.Count != 0)
                    {
                        list = nodeRoot.SelectNodes("/camp_list/list/campaign");

                        //キャンペーンリスト構造体取得
                        campaignList = GetCampaignList(list);
                        if (campaignList.Count != 0)
                        {
                            myCampaignList = campaignList;

                            _iResult = (int)ConstData.Result.OK;
                            break;
                        }
                        else
                        {
                            // A list node with nothing parsed returns NG_ERRORMSGNOCONTINUE with a
                            // resource message, with no retry.
                            _iResult = (int)ConstData.Result.NG_ERRORMSGNOCONTINUE;
                            ErrMessage = Properties.ResourceMsgCustomize.HTTPS_ERR_API_CAMPAIGNLIST_NOCAMPAIGN;
                            break;
                        }
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            //レスポンスからエラー情報を取得し、エラー情報を解釈
                            _iResult = (int)ConstData.Result.NG_PROTOCOL_API;
                            XmlNodeList errors = nodeRoot.SelectNodes("/camp_list/errors/error");
                            ErrMessage = GetErrors(errors);
                        }
                    }
                }
                else
                {
                    //異常検出
                    if (_HttpsUtils.Result == _HttpsUtils.Result_Timeout)
                    {
                        _iResult = (int)ConstData.Result.NG_TIMEOUT;
                        ErrMessage = _HttpsUtils.ErrMessage;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_OTHER;
                            ErrMessage = _HttpsUtils.ErrMessage;
                        }
                    }
                }
            }

            return _iResult;
        }

        /// <summary>
        /// campaignnameAPI
        /// </summary>
        /// <param name="myServiceIni"></param>
        /// <param name="myScanAppIni"></param>
        /// <param name="myUser"></param>
        /// <param name="myCampaignName"></param>
        /// <returns>処理結果</returns>
        public int CampaignNameAPIPost(Service myServiceIni, ScanApp.IniFile.ScanApp myScanAppIni, User myUser, CampaignName myCampaignName)
        {
            // Fetches campaign sheet names. This call always sends the login id and password,
            // whatever the login type, together with the user's division and user ids.
            int _iResult = (int)ConstData.Result.NG_OTHER;

            Encoding _enEncode = Encoding.UTF8;        //UrlEncode用

            //リクエストボディ部作成
            Hashtable paramMap = new Hashtable();
            string _sPostData = "";
            paramMap["service_id"] = HttpUtility.UrlEncode(myServiceIni.ServiceName, _enEncode);
            paramMap["service_client_id"] = HttpUtility.UrlEncode(myScanAppIni.CompanyID, _enEncode);
            paramMap["login_id"] = HttpUtility.UrlEncode(myUser.LoginId, _enEncode);
            paramMap["password"] = HttpUtility.UrlEncode(myUser.LoginPassword, _enEncode);
            // The division and user ids come from the Owner fields of myUser, which a selection
            // made from the user-list data is expected to have filled.
            paramMap["service_division_id"] = HttpUtility.UrlEncode(myUser.OwnerDivisionId, _enEncode);
            paramMap["service_user_id"] = HttpUtility.UrlEncode(myUser.OwnerUserId, _enEncode);

            foreach (string key in paramMap.Keys)
            {
                _sPostData += string.Format("{0}={1}&", key, paramMap[key]);
            }

            Proxy _myproxy = new Proxy(myScanAppIni.ProxyServer, myScanAppIni.ProxyPort, myScanAppIni.ProxyUserID, myScanAppIni.ProxyPassword);
            HttpsUtils _HttpsUtils = new HttpsUtils(_myproxy, myServiceIni);

            for (int count = 1; count <= RETRYCOUNT; count++)
            {
                //XMLを取得し、APIのレスポンスデータを解析
                XmlDocument xmlDoc = _HttpsUtils.httpPostData(myServiceIni.CampaignNameURL, _sPostData);
                XmlNode nodeRoot = xmlDoc.DocumentElement;
                if (nodeRoot != null)
                {
                    //キャンペーンシート名リストを作成
                    List<CampaignName> ownerCampaignNameList = new List<CampaignName>();

                    //自身の属性にリストが存在するかをチェック => OK/NG判定
                    XmlNodeList list = nodeRoot.SelectNodes("/select_list/lists");
                    if (list.Count != 0)
                    {
                        // Entries are read from the list children of the lists node. An empty
                        // result gives NG_ERRORMSGNOCONTINUE, and a missing lists node is retried.
                        list = nodeRoot.SelectNodes("/select_list/lists/list");

                        //キャンペーンシート名リスト構造体取得
                        ownerCampaignNameList = GetCampaignNameList(list);
                        if (ownerCampaignNameList.Count != 0)
                        {
                            myCampaignNameList = ownerCampaignNameList;

                            _iResult = (int)ConstData.Result.OK;
                            break;
                        }
                        else
                        {
                            _iResult = (int)ConstData.Result.NG_ERRORMSGNOCONTINUE;
                            ErrMessage = Properties.ResourceMsgCustomize.HTTPS_ERR_API_CAMPAIGNNAME_NOCAMPAIGN;
                            break;
                        }
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            //レスポンスからエラー情報を取得し、エラー情報を解釈
                            _iResult = (int)ConstData.Result.NG_PROTOCOL_API;
                            XmlNodeList errors = nodeRoot.SelectNodes("/select_list/errors/error");
                            ErrMessage = GetErrors(errors);
                        }
                    }
                }
                else
                {
                    //異常検出
                    if (_HttpsUtils.Result == _HttpsUtils.Result_Timeout)
                    {
                        _iResult = (int)ConstData.Result.NG_TIMEOUT;
                        ErrMessage = _HttpsUtils.ErrMessage;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_OTHER;
                            ErrMessage = _HttpsUtils.ErrMessage;
                        }
                    }
                }
            }

            return _iResult;
        }

        /// <summary>
        /// getterlistAPI
        /// </summary>
        /// <param name="myServiceIni"></param>
        /// <param name="myScanAppIni"></param>
        /// <param name="myUser"></param>
        /// <param name="myGetter"></param>
        /// <returns>処理結果</returns>
        public int GetterListAPIPost(Service myServiceIni, ScanApp.IniFile.ScanApp myScanAppIni, User myUser, Getter myGetter)
        {
            // Fetches the getter list with the same shape as the campaign call. An empty list is
            // reported as NG_NOGETTER.
            int _iResult = (int)ConstData.Result.NG_OTHER;

            Encoding _enEncode = Encoding.UTF8;        //UrlEncode用

            //リクエストボディ部作成
            Hashtable paramMap = new Hashtable();
            string _sPostData = "";
            paramMap["service_id"] = HttpUtility.UrlEncode(myServiceIni.ServiceName, _enEncode);
            paramMap["service_client_id"] = HttpUtility.UrlEncode(myScanAppIni.CompanyID, _enEncode);
            if (myServiceIni.LoginUser == (int)ConstData.AuthType.USER)
            {
                paramMap["login_id"] = HttpUtility.UrlEncode(myUser.LoginId, _enEncode);
                paramMap["password"] = HttpUtility.UrlEncode(myUser.LoginPassword, _enEncode);
            }

            foreach (string key in paramMap.Keys)
            {
                _sPostData += string.Format("{0}={1}&", key, paramMap[key]);
            }

            Proxy _myproxy = new Proxy(myScanAppIni.ProxyServer, myScanAppIni.ProxyPort, myScanAppIni.ProxyUserID, myScanAppIni.ProxyPassword);
            HttpsUtils _HttpsUtils = new HttpsUtils(_myproxy, myServiceIni);

            for (int count = 1; count <= RETRYCOUNT; count++)
            {
                //XMLを取得し、APIのレスポンスデータを解析
                XmlDocument xmlDoc = _HttpsUtils.httpPostData(myServiceIni.GetterListURL, _sPostData);
                XmlNode nodeRoot = xmlDoc.DocumentElement;
                if (nodeRoot != null)
                {
                    //係リストを作成
                    List<Getter> getterList = new List<Getter>();

                    //自身の属性にリストが存在するかをチェック => OK/NG判定
                    XmlNodeList list = nodeRoot.SelectNodes("/getter_list/list");
                    // A missing list node is retried and then reported from /getter_list/errors.
                    // An empty list stops at once.
                    if (list.Count != 0)
                    {
                        list = nodeRoot.SelectNodes("/getter_list/list/getter");

                        //係リスト構造体取得
                        getterList = GetGetterList(list);
                        if (getterList.Count != 0)
                        {
                            myGetterList = getterList;

                            _iResult = (int)ConstData.Result.OK;
                            break;
                        }
                        else
                        {
                            _iResult = (int)ConstData.Result.NG_NOGETTER;
                            ErrMessage = Properties.ResourceMsgCustomize.HTTPS_ERR_API_GETTERLIST_NOGETTER;
                            break;
                        }
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            //レスポンスからエラー情報を取得し、エラー情報を解釈
                            _iResult = (int)ConstData.Result.NG_PROTOCOL_API;
                            XmlNodeList errors = nodeRoot.SelectNodes("/getter_list/errors/error");
                            ErrMessage = GetErrors(errors);
                        }
                    }
                }
                else
                {
                    //異常検出
                    if (_HttpsUtils.Result == _HttpsUtils.Result_Timeout)
                    {
                        _iResult = (int)ConstData.Result.NG_TIMEOUT;
                        ErrMessage = _HttpsUtils.ErrMessage;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_OTHER;
                            ErrMessage = _HttpsUtils.ErrMessage;
                        }
                    }
                }
            }

            return _iResult;
        }

        /// <summary>
        /// kubunlistAPI
        /// </summary>
        /// <param name="myServiceIni"></param>
        /// <param name="myScanAppIni"></param>
        /// <param name="myUser"></param>
        /// <param name="myKubun"></param>
        /// <returns>処理結果</returns>
        public int KubunListAPIPost(Service myServiceIni, ScanApp.IniFile.ScanApp myScanAppIni, User myUser, Kubun myKubun)
        {
            // Fetches the kubun list. The shape is the same as the getter call, with kubun nodes
            // and the NG_NOKUBUN result.
            int _iResult = (int)ConstData.Result.NG_OTHER;

            Encoding _enEncode = Encoding.UTF8;        //UrlEncode用

            //リクエストボディ部作成
            Hashtable paramMap = new Hashtable();
            string _sPostData = "";
            paramMap["service_id"] = HttpUtility.UrlEncode(myServiceIni.ServiceName, _enEncode);
            paramMap["service_client_id"] = HttpUtility.UrlEncode(myScanAppIni.CompanyID, _enEncode);
            if (myServiceIni.LoginUser == (int)ConstData.AuthType.USER)
            {
                paramMap["login_id"] = HttpUtility.UrlEncode(myUser.LoginId, _enEncode);
                paramMap["password"] = HttpUtility.UrlEncode(myUser.LoginPassword, _enEncode);
            }

            foreach (string key in paramMap.Keys)
            {
                _sPostData += string.Format("{0}={1}&", key, paramMap[key]);
            }

            Proxy _myproxy = new Proxy(myScanAppIni.ProxyServer, myScanAppIni.ProxyPort, myScanAppIni.ProxyUserID, myScanAppIni.ProxyPassword);
            HttpsUtils _HttpsUtils = new HttpsUtils(_myproxy, myServiceIni);

            for (int count = 1; count <= RETRYCOUNT; count++)
            {
                //XMLを取得し、APIのレスポンスデータを解析
                XmlDocument xmlDoc = _HttpsUtils.httpPostData(myServiceIni.KubunListURL, _sPostData);
                XmlNode nodeRoot = xmlDoc.DocumentElement;
                if (nodeRoot != null)
                {
                    //区分リストを作成
                    List<Kubun> kubunList = new List<Kubun>();

                    //自身の属性にリストが存在するかをチェック => OK/NG判定
                    XmlNodeList list = nodeRoot.SelectNodes("/kubun_list/list");
                    if (list.Count != 0)
                    {
                        list = nodeRoot.SelectNodes("/kubun_list/list/kubun");

                        //区分リスト構造体取得
                        kubunList = GetKubunList(list);
                        if (kubunList.Count != 0)
                        {
                            myKubunList = kubunList;

                            _iResult = (int)ConstData.Result.OK;
                            break;
                        }
                        else
                        {
                            _iResult = (int)ConstData.Result.NG_NOKUBUN;
                            ErrMessage = Properties.ResourceMsgCustomize.HTTPS_ERR_API_KUBUNLIST_NOKUBUN;
                            break;
                        }
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            //レスポンスからエラー情報を取得し、エラー情報を解釈
                            _iResult = (int)ConstData.Result.NG_PROTOCOL_API;
                            XmlNodeList errors = nodeRoot.SelectNodes("/kubun_list/errors/error");
                            ErrMessage = GetErrors(errors);
                        }
                    }
                }
                else
                {
                    //異常検出
                    if (_HttpsUtils.Result == _HttpsUtils.Result_Timeout)
                    {
                        _iResult = (int)ConstData.Result.NG_TIMEOUT;
                        ErrMessage = _HttpsUtils.ErrMessage;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_OTHER;
                            ErrMessage = _HttpsUtils.ErrMessage;
                        }
                    }
                }
            }

            return _iResult;
        }

        /// <summary>
        /// Fetches the category list. The shape is the same as the getter call, with category
        /// nodes, the NG_NOCATEGORY result for an empty list, and CategoryListURL as the target.
        /// </summary>
        public int CategoryListAPIPost(Service myServiceIni, ScanApp.IniFile.ScanApp myScanAppIni, User myUser, Category myCategory)
        {
            int _iResult = (int)ConstData.Result.NG_OTHER;

            Encoding _enEncode = Encoding.UTF8;        //UrlEncode用

            //リクエストボディ部作成
            Hashtable paramMap = new Hashtable();
            string _sPostData = "";
            paramMap["service_id"] = HttpUtility.UrlEncode(myServiceIni.ServiceName, _enEncode);
            paramMap["service_client_id"] = HttpUtility.UrlEncode(myScanAppIni.CompanyID, _enEncode);
            if (myServiceIni.LoginUser == (int)ConstData.AuthType.USER)
            {
                paramMap["login_id"] = HttpUtility.UrlEncode(myUser.LoginId, _enEncode);
                paramMap["password"] = HttpUtility.UrlEncode(myUser.LoginPassword, _enEncode);
            }

            foreach (string key in paramMap.Keys)
            {
                _sPostData += string.Format("{0}={1}&", key, paramMap[key]);
            }

            Proxy _myproxy = new Proxy(myScanAppIni.ProxyServer, myScanAppIni.ProxyPort, myScanAppIni.ProxyUserID, myScanAppIni.ProxyPassword);
            HttpsUtils _HttpsUtils = new HttpsUtils(_myproxy, myServiceIni);

            for (int count = 1; count <= RETRYCOUNT; count++)
            {
                //XMLを取得し、APIのレスポンスデータを解析
                XmlDocument xmlDoc = _HttpsUtils.httpPostData(myServiceIni.CategoryListURL, _sPostData);
                XmlNode nodeRoot = xmlDoc.DocumentElement;
                if (nodeRoot != null)
                {
                    //カテゴリリストを作成
                    List<Category> categoryList = new List<Category>();

                    //自身の属性にリストが存在するかをチェック => OK/NG判定
                    XmlNodeList list = nodeRoot.SelectNodes("/category_list/list");
                    if (list.Count != 0)
                    {
                        list = nodeRoot.SelectNodes("/category_list/list/category");

                        //カテゴリーリスト構造体取得
                        categoryList = GetCategoryList(list);
                        if (categoryList.Count != 0)
                        {
                            myCategoryList = categoryList;

                            _iResult = (int)ConstData.Result.OK;
                            break;
                        }
                        else
                        {
                            _iResult = (int)ConstData.Result.NG_NOCATEGORY;
                            ErrMessage = Properties.ResourceMsgCustomize.HTTPS_ERR_API_CATEGORYLIST_NOCATEGORY;
                            break;
                        }
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            //レスポンスからエラー情報を取得し、エラー情報を解釈
                            _iResult = (int)ConstData.Result.NG_PROTOCOL_API;
                            XmlNodeList errors = nodeRoot.SelectNodes("/category_list/errors/error");
                            ErrMessage = GetErrors(errors);
                        }
                    }
                }
                else
                {
                    //異常検出
                    if (_HttpsUtils.Result == _HttpsUtils.Result_Timeout)
                    {
                        _iResult = (int)ConstData.Result.NG_TIMEOUT;
                        ErrMessage = _HttpsUtils.ErrMessage;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_OTHER;
                            ErrMessage = _HttpsUtils.ErrMessage;
                        }
                    }
                }
            }

            return _iResult;
        }

        /// <summary>
        /// userauthAPI
        /// </summary>
        /// <param name="myServiceIni"></param>
        /// <param name="myScanAppIni"></param>
        /// <param name="myUser"></param>
        /// <returns>処理結果</returns>
        public int UserAuthApiPost(Service myServiceIni, ScanApp.IniFile.ScanApp myScanAppIni, User myUser)
        {
            // Checks one chosen user against UserAuthURL. Along with the credentials for the login
            // mode, it sends that user's OwnerUserId and OwnerDivisionId. Status 1 gives OK and
            // status 0 gives NG_AUTH.
            int _iResult = (int)ConstData.Result.NG_OTHER;

            Encoding _enEncode = Encoding.UTF8;        //UrlEncode用

            //リクエストボディ部作成
            string _sPostData = "";
            Hashtable paramMap = new Hashtable();
            paramMap["service_id"] = HttpUtility.UrlEncode(myServiceIni.ServiceName, _enEncode);
            paramMap["service_client_id"] = HttpUtility.UrlEncode(myScanAppIni.CompanyID, _enEncode);
            if (myServiceIni.LoginUser == (int)ConstData.AuthType.USER)
            {
                paramMap["login_id"] = HttpUtility.UrlEncode(myUser.LoginId, _enEncode);
                paramMap["password"] = HttpUtility.UrlEncode(myUser.LoginPassword, _enEncode);
            }
            else 
            {
                paramMap["auth_code"] = HttpUtility.UrlEncode(myScanAppIni.CertificationCode, _enEncode);
            }
            // These two ids are added in both login modes; only the credential fields above differ
            // between modes.
            paramMap["service_user_id"] = HttpUtility.UrlEncode(myUser.OwnerUserId, _enEncode);
            paramMap["service_division_id"] = HttpUtility.UrlEncode(myUser.OwnerDivisionId, _enEncode);

            foreach (string key in paramMap.Keys)
            {
                _sPostData += string.Format("{0}={1}&", key, paramMap[key]);
            }

            Proxy _myproxy = new Proxy(myScanAppIni.ProxyServer, myScanAppIni.ProxyPort, myScanAppIni.ProxyUserID, myScanAppIni.ProxyPassword);
            HttpsUtils _HttpsUtils = new HttpsUtils(_myproxy, myServiceIni);

            for (int count = 1; count <= RETRYCOUNT; count++)
            {
                //XMLを取得し、APIのレスポンスデータを解析
                XmlDocument xmlDoc = _HttpsUtils.httpPostData(myServiceIni.UserAuthURL, _sPostData);

                XmlNode nodeRoot = xmlDoc.DocumentElement;
                if (nodeRoot != null)
                {
                    //レスポンスからサービス接続ステータスを取得し、OK/NG情報を解釈
                    XmlNodeList xmlNodeList = nodeRoot.SelectNodes("/auth_status/status");
                    if (xmlNodeList.Count != 0)
                    {
                        // As in the login calls, a status other than 1 or 0 is neither success nor
                        // refusal, so the loop posts again.
                        if (xmlNodeList[0].InnerText == "1")
                        {
                            _iResult = (int)ConstData.Result.OK;
                            break;
                        }
                        else if (xmlNodeList[0].InnerText == "0")
                        {
                            //ユーザログインに失敗しました。
                            _iResult = (int)ConstData.Result.NG_AUTH;
                            break;
                        }
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            //レスポンスからエラー情報を取得し、エラー情報を解釈
                            _iResult = (int)ConstData.Result.NG_PROTOCOL_API;

                            XmlNodeList errors = nodeRoot.SelectNodes("/auth_status/errors/error");
                            ErrMessage = GetErrors(errors);
                        }
                    }
                }
                else
                {
                    //異常検出
                    if (_HttpsUtils.Result == _HttpsUtils.Result_Timeout)
                    {
                        _iResult = (int)ConstData.Result.NG_TIMEOUT;
                        ErrMessage = _HttpsUtils.ErrMessage;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_OTHER;
                            ErrMessage = _HttpsUtils.ErrMessage;
                        }
                    }
                }
            }

            return _iResult;
        }

        /// <summary>
        /// sendscanlotdataAPI
        /// </summary>
        /// <param name="myServiceIni"></param>
        /// <param name="myScanAppIni"></param>
        /// <param name="myUser"></param>
        /// <param name="myCampaign"></param>
        /// <param name="myCampaignName"></param>
        /// <param name="myGetter"></param>
        /// <param name="myKubun"></param>
        /// <param name="myCategory"></param>
        /// <param name="mySession"></param>
        /// <returns>処理結果</returns>
        public int SendScanLotDataApiPost(Service myServiceIni, ScanApp.IniFile.ScanApp myScanAppIni, User myUser, Campaign myCampaign, CampaignName myCampaignName, Getter myGetter, Kubun myKubun, Category myCategory, Session mySession)
        {
            // Opens a scan lot. It sends user, feature flags and environment data to the send
            // endpoint, then stores the returned session values in mySession for the card and end
            // calls.
            int _iResult = (int)ConstData.Result.NG_OTHER;

            //ローカル変数初期化
            string _sSendId = "";
            string _sCardValue = "";
            string _sSendValue = "";
            string _sScanAppOption = "";

            //接続ＵＲＬを設定
            string _sRequestUri = myServiceIni.SendURL + myServiceIni.ServiceProvider + "/sendscanlotdata";
            Encoding _enEncode = Encoding.UTF8;        //UrlEncode用

            //リクエストボディ部作成
            string _sPostData = ""; 
            Hashtable paramMap = new Hashtable();
            paramMap["service_id"] = HttpUtility.UrlEncode(myServiceIni.ServiceName, _enEncode);
            paramMap["service_client_id"] = HttpUtility.UrlEncode(myScanAppIni.CompanyID, _enEncode);
            paramMap["service_division_id"] = HttpUtility.UrlEncode(myUser.OwnerDivisionId, _enEncode);
            paramMap["service_user_id"] = HttpUtility.UrlEncode(myUser.OwnerUserId, _enEncode);

            // For the provider name checked here, the division id becomes the current local year
            // and the user id becomes an eight-digit year-month-day string. Both replace the
            // values set just above.
            if (myServiceIni.ServiceProvider == "INNOV")
            {
                paramMap["service_division_id"] = HttpUtility.UrlEncode(System.DateTime.Today.ToString("yyyy"), _enEncode);
                paramMap["service_user_id"] = HttpUtility.UrlEncode(System.DateTime.Today.ToString("yyyyMMdd"), _enEncode);
            }

            if (myServiceIni.ListName == ConstData.IniFileConst.DISPLAY)
            {
                paramMap["list_name"] = HttpUtility.UrlEncode(myUser.ListName, _enEncode);
            }

            // When campaign selection is shown, this replaces any list_name set just above with a
            // camp_id and camp_name pair, and only the id and name parts are URL-encoded.
            if (myServiceIni.CampaignSelect == ConstData.IniFileConst.DISPLAY)
            {
                paramMap["list_name"] = "camp_id=" + HttpUtility.UrlEncode(myCampaign.CampaignId, _enEncode)
                                       + ",camp_name=" + HttpUtility.UrlEncode(myCampaign.CampaignName, _enEncode);
            }

            paramMap["card_count"] = HttpUtility.UrlEncode(myUser.Cards.ToString(), _enEncode);

            // Each optional flag is sent only when the Service ini marks that feature as
            // displayed. Its value is the user's setting converted to text.
            if (myServiceIni.AutoShareCard == ConstData.IniFileConst.DISPLAY)
            {
                paramMap["open_flag"] = HttpUtility.UrlEncode(myUser.OpneFlag.ToString(), _enEncode);
            }

            if (myServiceIni.FreehandMemo == ConstData.IniFileConst.DISPLAY)
            {
                paramMap["freehandmemo_flag"] = HttpUtility.UrlEncode(myUser.FreeHandMemoFlag.ToString(), _enEncode);
            }

            if (myServiceIni.DigitalMode == ConstData.IniFileConst.DISPLAY)
            {
                paramMap["digitalize_mode"] = HttpUtility.UrlEncode(myUser.DigitalizeMode.ToString(), _enEncode);
            }

            if (myServiceIni.CardOldCheck == ConstData.IniFileConst.DISPLAY)
            {
                paramMap["past_card_flag"] = HttpUtility.UrlEncode(myUser.PastCardFlag.ToString(), _enEncode);
            }

            // proxy_flag is ON when a proxy server is configured, and a value that is blank after
            // trimming counts as no proxy.
            if (myScanAppIni.ProxyServer.Trim().Length != 0)
            {
                paramMap["proxy_flag"] = ConstData.IniFileConst.ON;
            }
            else
            {
                paramMap["proxy_flag"] = ConstData.IniFileConst.OFF;
            }

            // The option string always starts with the running assembly's four-part version, for
            // example Ver=1.2.0.0. So it is never empty below, and each later item gets a leading
            // comma.
            Assembly asm = Assembly.GetExecutingAssembly();
            System.Version ver = asm.GetName().Version;
            _sScanAppOption = "Ver=" + ver.ToString();

            if (myUser.EnglishMode == ConstData.IniFileConst.ON)
            {
                if (_sScanAppOption.Length > 0)
                {
                    _sScanAppOption += ",";
                }
                _sScanAppOption += "English";
            }

            if (myUser.JapaneseCheck == ConstData.IniFileConst.ON)
            {
                if (_sScanAppOption.Length > 0)
                {
                    _sScanAppOption += ",";
                }
                _sScanAppOption += "Japanese";
            }

            if (myUser.BestEffortCheck == ConstData.IniFileConst.ON)
            {
                if (_sScanAppOption.Length > 0)
                {
                    _sScanAppOption += ",";
                }
                _sScanAppOption += "BestEffort";
            }

            // Unlike kubun and category, the getter id is added without a length check, so an
            // empty id still adds getter_id= with no value.
            if (myServiceIni.GetterSelect == ConstData.IniFileConst.DISPLAY)
            {
                if (_sScanAppOption.Length > 0)
                {
                    _sScanAppOption += ",";
                }
                _sScanAppOption += "getter_id=" + myGetter.GetterId;
            }

            if (myServiceIni.KubunSelect == ConstData.IniFileConst.DISPLAY)
            {
                // An empty kubun id is left out, so the option string carries only the ids that
                // were actually chosen.
                if (myKubun.KubunId.Length > 0)
                {
                    if (_sScanAppOption.Length > 0)
                    {
                        _sScanAppOption += ",";
                    }
                    _sScanAppOption += "kubun_id=" + myKubun.KubunId;
                }
            }

            if (myServiceIni.CategorySelect == ConstData.IniFileConst.DISPLAY)
            {
                if (myCategory.CategoryId.Length > 0)
                {
                    if (_sScanAppOption.Length > 0)
                    {
                        _sScanAppOption += ",";
                    }
                    _sScanAppOption += "category_id=" + myCategory.CategoryId;
                }
            }

            // This test is always true because the version prefix is always present, so
            // scan_app_option is sent on every call.
            if (_sScanAppOption.Length > 0)
            {
                paramMap["scan_app_option"] = HttpUtility.UrlEncode(_sScanAppOption, _enEncode);
            }

            paramMap["scanner_name"] = HttpUtility.UrlEncode(myUser.ScannerName, _enEncode);
            paramMap["env_machine_name"] = HttpUtility.UrlEncode(myUser.EnvMachineName, _enEncode);
            paramMap["env_user_name"] = HttpUtility.UrlEncode(myUser.EnvUserName, _enEncode);
            paramMap["env_local_ip_address"] = HttpUtility.UrlEncode(myUser.EnvLocalIpAddress, _enEncode);

            // The sender user id filled by ServiceUserLoginAPIPost is sent only in user-login
            // mode.
            if (myServiceIni.LoginUser == (int)ConstData.AuthType.USER)
            {
                paramMap["env_scan_user_id"] = HttpUtility.UrlEncode(myUser.SenderUserId, _enEncode);
            }

            // For the service name checked here, env_user_name is replaced by one string of the
            // form id=…,pw=…,sog=… built from the user's login id, password and SalesOnGoing
            // value. It is encoded with the default UTF-8 overload.
            if (myServiceIni.ServiceName == "LeadVisca")
            {
                string _Leadvisca_Project = "";
                _Leadvisca_Project = "id=" + myUser.LoginId + ",pw=" + myUser.LoginPassword + ",sog=" + myUser.SalesOnGoing;
                paramMap["env_user_name"] = HttpUtility.UrlEncode(_Leadvisca_Project);
            }

            //キャンペーン名対応独自
            if (myUser.CampaignNameVisible == ConstData.IniFileConst.DISPLAY)
            {
                // This runs after the block above, so when both apply the campaign=… string is the
                // value that env_user_name ends up with.
                if (myCampaignName.CampaignNameId.Length > 0)
                {
                    string _ParamStr = string.Empty;
                    _ParamStr = "campaign=" + myCampaignName.CampaignNameId;
                    paramMap["env_user_name"] = HttpUtility.UrlEncode(_ParamStr);
                }
            }

            // Same trailing-ampersand form body as the other calls. All conditional fields are
            // already in the table by this point.
            foreach (string key in paramMap.Keys)
            {
                _sPostData += string.Format("{0}={1}&", key, paramMap[key]);
            }

            Proxy _myproxy = new Proxy(myScanAppIni.ProxyServer, myScanAppIni.ProxyPort, myScanAppIni.ProxyUserID, myScanAppIni.ProxyPassword);
            HttpsUtils _HttpsUtils = new HttpsUtils(_myproxy, myServiceIni);

            for (int count = 1; count <= RETRYCOUNT; count++)
            {
                //XMLを取得し、APIのレスポンスデータを解析
                XmlDocument xmlDoc = _HttpsUtils.httpPostData(_sRequestUri, _sPostData);
                // A root without any session node is treated as an error reply, retried, and
                // parsed from /result/errors on the last try.
                XmlNode nodeRoot = xmlDoc.DocumentElement;
                if (nodeRoot != null)
                {
                    XmlNodeList xmlNodeList = nodeRoot.SelectNodes("/result/session");     //session単数選択
                    // If several session nodes arrive, each one overwrites the three values, so
                    // the last node's key and value attributes and its send id are the ones
                    // stored. A missing attribute leaves the empty string it started with. The
                    // values are saved to mySession only here on success.
                    if (xmlNodeList.Count != 0)
                    {
                        foreach (XmlNode nodeA in xmlNodeList)
                        {
                            foreach (XmlNode nodeAttr in nodeA.Attributes)
                            {
                                if (nodeAttr.Name.Equals("key"))
                                    _sSendId = nodeAttr.Value;

                                if (nodeAttr.Name.Equals("value"))
                                    _sCardValue = nodeAttr.Value;
                            }
                            // The send id is taken from the id attribute of a send child element,
                            // not from the session node's own attributes.
                            foreach (XmlNode nodeB in nodeA.ChildNodes)
                            {
                                if (nodeB.Name.Equals("send"))
                                {
                                    foreach (XmlNode nodeAttr in nodeB.Attributes)
                                    {
                                        if (nodeAttr.Name.Equals("id"))
                                            _sSendValue = nodeAttr.Value;
                                    }
                                }
                            }
                        }

                        //session情報の保存
                        mySession.SetSessionData(_sSendId, _sCardValue, _sSendValue);

                        _iResult = (int)ConstData.Result.OK;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_PROTOCOL_API;

                            XmlNodeList errors = nodeRoot.SelectNodes("/result/errors/error");
                            ErrMessage = GetErrors(errors);
                        }
                    }

                }
                else
                {
                    //異常検出
                    if (_HttpsUtils.Result == _HttpsUtils.Result_Timeout)
                    {
                        _iResult = (int)ConstData.Result.NG_TIMEOUT;
                        ErrMessage = _HttpsUtils.ErrMessage;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_OTHER;
                            ErrMessage = _HttpsUtils.ErrMessage;
                        }
                    }
                }
            }

            return _iResult;
        }

        /// <summary>
        /// sendcarddata_1APIによる名刺画像送信
        /// </summary>
        /// <param name="myServiceIni"></param>
        /// <param name="myScanAppIni"></param>
        /// <param name="imageFilePath"></param>
        /// <param name="myUser"></param>
        /// <param name="myCarddata"></param>
        /// <param name="mySession"></param>
        /// <returns>処理結果</returns>
        public int SendCardData_omote(Service myServiceIni, ScanApp.IniFile.ScanApp myScanAppIni,
                                        string imageFilePath, User myUser,
                                        ScanApp.UserContorol.CardData myCarddata, Session mySession)
        {
            // Uploads the front image of one card as multipart form data under the session's send
            // id. On success it stores the returned card id in mySession.CardID, which
            // SendCardData_ura needs next.
            int _iResult = (int)ConstData.Result.NG_OTHER;
            XmlDocument xmlDoc = new XmlDocument();
            // The boundary is the millisecond tick count as decimal text. The same string opens
            // every part here and is passed to httpPostImage with the body.
            string _boundry = System.Environment.TickCount.ToString(); //バウンダリtime.tick

            string _sFileName_0 = imageFilePath;     //表の名刺画像

            //接続ＵＲＬを設定
            string _sRequestUri = myServiceIni.SendURL + myServiceIni.ServiceProvider + "/sendcarddata";
            Encoding _enEncode = Encoding.UTF8;        //UrlEncode用

            //リクエストボディ部作成
            Hashtable paramMap = new Hashtable();
            string _sPostData = "";
            paramMap["service_id"] = HttpUtility.UrlEncode(myServiceIni.ServiceName, _enEncode);
            // The send id comes from the session filled by SendScanLotDataApiPost. Multipart
            // values are written raw, so it and the memo are not URL-encoded.
            paramMap["send_id"] = mySession.SendID;

            if (myScanAppIni.ProxyServer.Trim().Length != 0)
            {
                paramMap["proxy_flag"] = ConstData.IniFileConst.ON;
            }
            else
            {
                paramMap["proxy_flag"] = ConstData.IniFileConst.OFF;
            }

            // The date is sent empty when the card is marked as a past card or when the card-date
            // field is hidden. Otherwise the picker date is sent.
            if (myUser.PastCardFlag == 1  ||  myServiceIni.CardDate.Equals(ConstData.IniFileConst.NON_DISPLAY))
            {
                paramMap["card_exchange_date"] = "";
            }
            else {
                // Format "u" yields yyyy-MM-dd HH:mm:ssZ. Taking the first ten characters and
                // replacing dashes with slashes turns it into yyyy/MM/dd.
                string _date = myCarddata.dpkCardExchangeDate.DisplayDate.ToString("u");
                System.Diagnostics.Debug.WriteLine(_date + ":" + imageFilePath);
                paramMap["card_exchange_date"] = _date.Substring(0,10).Replace("-","/");
            }
            // The memo text is trimmed at both ends before it is sent.
            paramMap["memo"] = myCarddata.txtMemo.Text.Trim();

            //http Posする為の情報を作成
            //boundary文字列部作成

            _sPostData = "--" + _boundry + "\r\n";
            //面表情報
            foreach (string key in paramMap.Keys)
            {
                // Each field becomes a part holding its Content-Disposition header, a blank line
                // and the value, followed by the boundary line. After the loop the body ends with
                // a boundary line ready for the next part.
                _sPostData += "Content-Disposition: form-data; ";
                _sPostData += string.Format("name=\"{0}\"\r\n\r\n{1}\r\n", key, paramMap[key]);
                _sPostData = _sPostData + "--" + _boundry + "\r\n";
            }
            //面表画像情報
            if (!_sFileName_0.Equals(""))
            {
                // Only the file name, not the directory, goes into the filename attribute. The
                // part header ends with a blank line, and the image bytes are expected from
                // httpPostImage, which receives the path separately.
                string _sFName0 = Path.GetFileName(_sFileName_0);

                _sPostData += "Content-Disposition: form-data; name=\"card_file1\"; filename=\"";
                _sPostData = _sPostData + _sFName0 + "\"\r\n";
                _sPostData += "Content-Type: application/octet-stream\r\n";
                _sPostData += "Content-Transfer-Encoding: binary\r\n\r\n";
            }

            Proxy _myproxy = new Proxy(myScanAppIni.ProxyServer, myScanAppIni.ProxyPort, myScanAppIni.ProxyUserID, myScanAppIni.ProxyPassword);
            // This constructor also takes the session, unlike the calls made before a session
            // exists.
            HttpsUtils _HttpsUtils = new HttpsUtils(_myproxy, mySession, myServiceIni);

            for (int count = 1; count <= RETRYCOUNT; count++)
            {
                //XMLを取得し、APIのレスポンスデータを解析
                xmlDoc = _HttpsUtils.httpPostImage(_sRequestUri, _sPostData
                                                        , _sFileName_0
                                                        , _boundry);

                XmlNode nodeRoot = xmlDoc.DocumentElement;
                if (nodeRoot != null)
                {
                    XmlNodeList xmlNodeList = nodeRoot.SelectNodes("/result/card");

                    if (xmlNodeList.Count != 0)
                    {
                        // The card id is taken from the id attribute of each card node, trimmed.
                        // With several card nodes, the last one wins.
                        foreach (XmlNode nodeA in xmlNodeList)
                        {
                            foreach (XmlNode nodeAttr in nodeA.Attributes)
                            {
                                if (nodeAttr.Name.Equals("id"))
                                    mySession.CardID = nodeAttr.Value.Trim();
                            }
                        }
  
                        // Any card node counts as success, even if no id attribute was found, in
                        // which case CardID keeps its previous value.
                        _iResult = (int)ConstData.Result.OK;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_PROTOCOL_API;

                            XmlNodeList errors = nodeRoot.SelectNodes("/result/errors/error");
                            ErrMessage = GetErrors(errors);
                            break;
                        }
                    }
                }
                else
                {
                    //異常検出
                    if (_HttpsUtils.Result == _HttpsUtils.Result_Timeout)
                    {
                        _iResult = (int)ConstData.Result.NG_TIMEOUT;
                        ErrMessage = _HttpsUtils.ErrMessage;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_OTHER;
                            ErrMessage = _HttpsUtils.ErrMessage;
                            break;
                        }
                    }
                }
            }

            return _iResult;
        }

        /// <summary>
        /// sendcarddata_2APIによる名刺画像の裏面送信
        /// </summary>
        /// <param name="myServiceIni"></param>
        /// <param name="myScanAppIni"></param>
        /// <param name="imageFilePath"></param>
        /// <param name="mySession"></param>
        /// <returns>処理結果</returns>
        public int SendCardData_ura(Service myServiceIni, ScanApp.IniFile.ScanApp myScanAppIni,
                                        string imageFilePath, Session mySession)
        {
            // Uploads the back image of the card identified by mySession.CardID to a separate
            // endpoint. The image still goes in the card_file1 field, so the front upload must
            // have succeeded first.
            int _iResult = (int)ConstData.Result.NG_OTHER;
            XmlDocument xmlDoc = new XmlDocument();
            string _boundry = System.Environment.TickCount.ToString(); //バウンダリtime.tick

            string _sFileName_1 = imageFilePath;     //裏の名刺画像

            //接続ＵＲＬを設定
            string _sRequestUri = myServiceIni.SendURL + myServiceIni.ServiceProvider + "/sendbackcarddata";
            Encoding _enEncode = Encoding.UTF8;        //UrlEncode用

            //リクエストボディ部作成
            Hashtable paramMap = new Hashtable();
            string _sPostData = "";
            paramMap["service_id"] = HttpUtility.UrlEncode(myServiceIni.ServiceName, _enEncode);
            paramMap["send_id"] = mySession.SendID;
            // The card id comes from the front upload's reply and ties this back image to that
            // card.
            paramMap["card_id"] = mySession.CardID;

            if (myScanAppIni.ProxyServer.Trim().Length != 0)
            {
                paramMap["proxy_flag"] = ConstData.IniFileConst.ON;
            }
            else
            {
                paramMap["proxy_flag"] = ConstData.IniFileConst.OFF;
            }

            //http Posする為の情報を作成

            _sPostData = "--" + _boundry + "\r\n";
            //面表情報
            foreach (string key in paramMap.Keys)
            {
                _sPostData += "Content-Disposition: form-data; ";
                _sPostData += string.Format("name=\"{0}\"\r\n\r\n{1}\r\n", key, paramMap[key]);
                _sPostData = _sPostData + "--" + _boundry + "\r\n";
            }
            //面裏画像情報
            if (!_sFileName_1.Equals(""))
            {
                string _sFName1 = Path.GetFileName(_sFileName_1);

                _sPostData += "Content-Disposition: form-data; name=\"card_file1\"; filename=\"";
                _sPostData = _sPostData + _sFName1 + "\"\r\n";
                _sPostData += "Content-Type: application/octet-stream\r\n";
                _sPostData += "Content-Transfer-Encoding: binary\r\n\r\n";
            }

            Proxy _myproxy = new Proxy(myScanAppIni.ProxyServer, myScanAppIni.ProxyPort, myScanAppIni.ProxyUserID, myScanAppIni.ProxyPassword);
            HttpsUtils _HttpsUtils = new HttpsUtils(_myproxy, mySession, myServiceIni);

            for (int count = 1; count <= RETRYCOUNT; count++)
            {
                //XMLを取得し、APIのレスポンスデータを解析
                xmlDoc = _HttpsUtils.httpPostImage(_sRequestUri, _sPostData
                                                        , _sFileName_1
                                                        , _boundry);

                XmlNode nodeRoot = xmlDoc.DocumentElement;
                if (nodeRoot != null)
                {
                    // Any card node counts as success, and no value is read back from it.
                    XmlNodeList xmlNodeList = nodeRoot.SelectNodes("/result/card");
                    if (xmlNodeList.Count != 0)
                    {
                        _iResult = (int)ConstData.Result.OK;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_PROTOCOL_API;

                            XmlNodeList errors = nodeRoot.SelectNodes("/result/errors/error");
                            ErrMessage = GetErrors(errors);
                            break;
                        }
                    }
                }
                else
                {
                    //異常検出
                    if (_HttpsUtils.Result == _HttpsUtils.Result_Timeout)
                    {
                        _iResult = (int)ConstData.Result.NG_TIMEOUT;
                        ErrMessage = _HttpsUtils.ErrMessage;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            _iResult = (int)ConstData.Result.NG_OTHER;
                            ErrMessage = _HttpsUtils.ErrMessage;
                            break;
                        }
                    }
                }
            }

            return _iResult;
        }

        /// <summary>
        /// sendendAPIによるセッション終了送信
        /// </summary>
        /// <param name="myServiceIni"></param>
        /// <param name="myScanAppIni"></param>
        /// <param name="cards"></param>
        /// <param name="mySession"></param>
        /// <returns>処理結果</returns>
        public int SendEnd(Service myServiceIni, ScanApp.IniFile.ScanApp myScanAppIni, int cards, Session mySession)
        {
            // Closes the lot by sending the card count. finish_code 0 means OK, and any other code
            // means some images failed.
            int _iResult = (int)ConstData.Result.NG_OTHER;

            XmlDocument xmlDoc = new XmlDocument();

            Encoding _enEncode = Encoding.UTF8;        //UrlEncode用

            //リクエストボディ部作成
            string _sPostData = "";
            Hashtable paramMap = new Hashtable();
            paramMap["service_id"] = HttpUtility.UrlEncode(myServiceIni.ServiceName, _enEncode);
            paramMap["send_id"] = mySession.SendID;
            // cards is the count for the whole lot. Zero is also the value the fallback call below
            // sends.
            paramMap["card_count"] = HttpUtility.UrlEncode(cards.ToString(), _enEncode);

            if (myScanAppIni.ProxyServer.Trim().Length != 0)
            {
                paramMap["proxy_flag"] = ConstData.IniFileConst.ON;
            }
            else
            {
                paramMap["proxy_flag"] = ConstData.IniFileConst.OFF;
            }

            foreach (string key in paramMap.Keys)
            {
                _sPostData += string.Format("{0}={1}&", key, paramMap[key]);
            }

            //接続ＵＲＬを設定
            string _sRequestUri = myServiceIni.SendURL + myServiceIni.ServiceProvider + "/sendend";

            Proxy _myproxy = new Proxy(myScanAppIni.ProxyServer, myScanAppIni.ProxyPort, myScanAppIni.ProxyUserID, myScanAppIni.ProxyPassword);
            HttpsUtils _HttpsUtils = new HttpsUtils(_myproxy, mySession, myServiceIni);

            for (int count = 1; count <= RETRYCOUNT; count++)
            {
                //XMLを取得し、APIのレスポンスデータを解析
                xmlDoc = _HttpsUtils.httpPostData(_sRequestUri, _sPostData);

                XmlNode nodeRoot = xmlDoc.DocumentElement;
                if (nodeRoot != null)
                {
                    Message.WriteDebugLog("Get XML succeeded.");
                    // A root without finish_code is treated as an error reply. The handling of its
                    // last try depends on cards, as shown below.
                    XmlNodeList xmlNodeList = nodeRoot.SelectNodes("/result/session/finish_code");
                    if (xmlNodeList.Count != 0)
                    {
                        Message.WriteDebugLog("finish_code node exists.");
                        foreach (XmlNode nodeA in xmlNodeList)
                        {
                            // Only the first finish_code node is looked at, because both branches
                            // break out of the foreach. The outer break then ends the retry loop.
                            if(nodeA.InnerText.Equals("0")){
                                _iResult = (int)ConstData.Result.OK;
                                break;
                            }
                            else{
                                _iResult = (int)ConstData.Result.NG_IMGSEND;
                                ErrMessage = string.Format(Properties.ResourceMessages.HTTPSC_ERR_API_IMGSEND_FAILED, Environment.NewLine);
                                break;
                            }
                        }
                        Message.WriteDebugLog(_iResult.ToString());
                        break;
                    }
                    else
                    {
                        Message.WriteDebugLog("finish_code node does not exist.");
                        if (count == RETRYCOUNT)
                        {
                            // Trace: with cards=5 and no finish_code on three tries, the method
                            // calls itself with cards=0. That call makes up to three more posts,
                            // and if it also sees no finish_code it returns NG_PROTOCOL_API
                            // without recursing again. Its result becomes this call's result.
                            if (cards == 0)
                            {
                                Message.WriteDebugLog("cards == 0");
                                _iResult = (int)ConstData.Result.NG_PROTOCOL_API;

                                XmlNodeList errors = nodeRoot.SelectNodes("/result/errors/error");
                                ErrMessage = GetErrors(errors);
                            }
                            else
                            {
                                Message.WriteDebugLog("cards > 0");
                                // The loop is on its last try here, so the outer loop ends after
                                // this call returns.
                                _iResult = SendEnd(myServiceIni, myScanAppIni, 0, mySession);
                            }
                        }
                    }

                }
                else
                {
                    //異常検出
                    if (_HttpsUtils.Result == _HttpsUtils.Result_Timeout)
                    {
                        Message.WriteDebugLog("Timeout");
                        _iResult = (int)ConstData.Result.NG_TIMEOUT;
                        ErrMessage = _HttpsUtils.ErrMessage;
                        break;
                    }
                    else
                    {
                        if (count == RETRYCOUNT)
                        {
                            Message.WriteDebugLog("Other error");
                            _iResult = (int)ConstData.Result.NG_OTHER;
                            ErrMessage = _HttpsUtils.ErrMessage;
                        }
                    }
                }
            }

            return _iResult;
        }

        /// <summary>
        /// 部の複数階層チェック
        /// 複数階層フラグ設定用
        /// </summary>
        /// <param name="nodeList">属性情報</param>
        /// <returns>true:複数階層/false:単数階層</returns>
        private bool chkDivisionLevel(XmlNodeList nodeList)
        {
            // Returns true as soon as any division has a name child holding a backslash, and false
            // for an empty list or names without one.
            foreach (XmlNode node in nodeList)
            {
                foreach (XmlNode divisionnode in node.ChildNodes)
                {
                    //“\”を含んでいる場合は複数とする
                    if (divisionnode.Name.Equals("name"))
                    {
                        if (divisionnode.InnerText.IndexOf("\\") >= 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 属性情報を取得
        /// </summary>
        /// <param name="nodeList">属性情報</param>
        /// <returns>属性情報</returns>
        private List<User> GetUserList(XmlNodeList nodeList)
        {
            // Flattens division nodes into User rows, one per user node. Each row carries the
            // division's id, name and zero-based position. When myDivisionLevelMulti is set, a
            // division-only row is also added where no users were counted.
            List<User> userList = new List<User>();

            string _sOwnerDivisionId = "";          //部id
            int _iOwnerDivisionSeq = 0;             //部順序
            string _sOwnerDivisionName = "";        //部名
            string _sOwnerUserId = "";              //ユーザid
            string _sOwnerUserName = "";            //ユーザ名

            // Counts the users read for the current child so that the multi-level branch below can
            // tell whether a division-only row is needed.
            int _iUsers = 0;

            foreach (XmlNode node in nodeList)
            {
                //divisionノード属性から
                foreach (XmlNode attrNode in node.Attributes)
                {
                    //部のIDを取得
                    if (attrNode.Name.Equals("id"))
                    {
                        // The division id comes from the division element's id attribute, and the
                        // name from its name child.
                        _sOwnerDivisionId = attrNode.Value;
                    }
                }

                //部・ユーザ情報を取得
                foreach (XmlNode divisionnode in node.ChildNodes)
                {
                    //部名取得
                    if (divisionnode.Name.Equals("name"))
                    {
                        _sOwnerDivisionName = divisionnode.InnerText;
                    }

                    //Usersがない場合はNone
                    _iUsers = 0;

                    //ユーザ情報取得
                    if (divisionnode.Name.Equals("users"))
                    {
                        // Each child of users is treated as a user. Its id attribute gives the
                        // user id and its name child gives the display name.
                        foreach (XmlNode usernode in divisionnode.ChildNodes)
                        {
                            //ユーザ情報取得
                            foreach (XmlNode attrNode in usernode.Attributes)
                            {
                                //ユーザID取得
                                if (attrNode.Name.Equals("id"))
                                {
                                    _sOwnerUserId = attrNode.Value;
                                }
                            }

                            // サービス利用者の名前を取得
                            foreach (XmlNode userdetail in usernode.ChildNodes)
                            {
                                //ユーザ名取得
                                if (userdetail.Name.Equals("name"))
                                {
                                    _sOwnerUserName = userdetail.InnerText;
                                }
                            }

                            //ユーザ構造体生成
                            User ownerUser = new User();
                            ownerUser.OwnerDivisionId = _sOwnerDivisionId;
                            // The sequence is the index of the division in the reply, as text: the
                            // third division gets "2". Every user of one division shares it.
                            ownerUser.OwnerDivisionSeq = _iOwnerDivisionSeq.ToString();
                            ownerUser.OwnerDivisionName = _sOwnerDivisionName;
                            ownerUser.OwnerUserId = _sOwnerUserId;
                            ownerUser.OwnerUserName = _sOwnerUserName;

                            //ユーザ情報一覧に追加
                            userList.Add(ownerUser);

                            _iUsers += 1;
                        }
                    }

                    //複数事業部の場合はユーザの情報をNullで保持する
                    if (myDivisionLevelMulti)
                    {
                        // Division-only rows leave the user fields unset. UserListAPIPost later
                        // skips rows whose OwnerUserId is the empty string when it builds
                        // myUserList.
                        if (_iUsers == 0)
                        {
                            //ユーザ構造体生成
                            User ownerUser = new User();
                            ownerUser.OwnerDivisionId = _sOwnerDivisionId;
                            ownerUser.OwnerDivisionSeq = _iOwnerDivisionSeq.ToString();
                            ownerUser.OwnerDivisionName = _sOwnerDivisionName;

                            //ユーザ情報一覧に追加
                            userList.Add(ownerUser);
                        }
                    }
                }

                //部順序
                _iOwnerDivisionSeq += 1;
            }

            return userList;
        }

        /// <summary>
        /// キャンペーン情報を取得
        /// </summary>
        /// <param name="nodeList">属性情報</param>
        /// <returns>キャンペーン情報</returns>
        private List<Campaign> GetCampaignList(XmlNodeList nodeList)
        {
            // Reads each campaign node's id attribute and its name child. A Campaign entry is
            // built for each child node visited, using the id and the most recent name read.
            List<Campaign> campaignList = new List<Campaign>();

            //↓項目建て
            string _sCampaignId = "";               //キャンペーンid
            string _sCampaignName = "";             //キャンペーン名

            foreach (XmlNode node in nodeList)
            {
                //campaignノード属性から
                foreach (XmlNode attrNode in node.Attributes)
                {
                    //キャンペーンIDを取得
                    if (attrNode.Name.Equals("id"))
                    {
                        _sCampaignId = attrNode.Value;
                    }
                }

                //キャンペーン情報を取得
                foreach (XmlNode campaignNode in node.ChildNodes)
                {
                    //キャンペーン名取得
                    if (campaignNode.Name.Equals("name"))
                    {
                        _sCampaignName = campaignNode.InnerText;
                    }

                    //キャンペーン構造体生成
                    Campaign campaign = new Campaign();
                    campaign.CampaignId = _sCampaignId;
                    campaign.CampaignName = _sCampaignName;
                    campaignList.Add(campaign);
                }
            }

            return campaignList;
        }

        /// <summary>
        /// キャンペーンシート情報を取得
        /// </summary>
        /// <param name="nodeList">属性情報</param>
        /// <returns>キャンペーンシート情報</returns>
        private List<CampaignName> GetCampaignNameList(XmlNodeList nodeList)
        {
            // Same pattern as GetCampaignList for list nodes: the id attribute and the name child
            // fill CampaignNameId and CampaignNameName.
            List<CampaignName> campaignNameList = new List<CampaignName>();

            //↓項目建て
            string _sCampaignNameId = "";               //キャンペーンシート名id
            string _sCampaignNameName = "";             //キャンペーンシート名

            foreach (XmlNode node in nodeList)
            {
                //listノード属性から
                foreach (XmlNode attrNode in node.Attributes)
                {
                    //キャンペーンシートIDを取得
                    if (attrNode.Name.Equals("id"))
                    {
                        _sCampaignNameId = attrNode.Value;
                    }
                }

                //キャンペーンシート情報を取得
                foreach (XmlNode campaignNameNode in node.ChildNodes)
                {
                    //キャンペーンシート名取得
                    if (campaignNameNode.Name.Equals("name"))
                    {
                        _sCampaignNameName = campaignNameNode.InnerText;
                    }

                    //キャンペーンシート構造体生成
                    CampaignName campaignName = new CampaignName();
                    campaignName.CampaignNameId = _sCampaignNameId;
                    campaignName.CampaignNameName = _sCampaignNameName;
                    campaignNameList.Add(campaignName);
                }
            }

            return campaignNameList;
        }

        /// <summary>
        /// 係情報を取得
        /// </summary>
        /// <param name="nodeList">属性情報</param>
        /// <returns>係情報</returns>
        private List<Getter> GetGetterList(XmlNodeList nodeList)
        {
            // Same pattern for getter nodes: the id attribute and the name child fill GetterId and
            // GetterName.
            List<Getter> getterList = new List<Getter>();

            //↓項目建て
            string _sGetterId = "";               //係id
            string _sGetterName = "";             //係名

            foreach (XmlNode node in nodeList)
            {
                //getterノード属性から
                foreach (XmlNode attrNode in node.Attributes)
                {
                    //係IDを取得
                    if (attrNode.Name.Equals("id"))
                    {
                        _sGetterId = attrNode.Value;
                    }
                }

                //係情報を取得
                foreach (XmlNode getterNode in node.ChildNodes)
                {
                    //係名取得
                    if (getterNode.Name.Equals("name"))
                    {
                        _sGetterName = getterNode.InnerText;
                    }

                    //係構造体生成
                    Getter getter = new Getter();
                    getter.GetterId = _sGetterId;
                    getter.GetterName = _sGetterName;
                    getterList.Add(getter);
                }
            }

            return getterList;
        }

        /// <summary>
        /// 区分情報を取得
        /// </summary>
        /// <param name="nodeList">属性情報</param>
        /// <returns>区分情報</returns>
        private List<Kubun> GetKubunList(XmlNodeList nodeList)
        {
            // Same pattern for kubun nodes: the id attribute and the name child fill KubunId and
            // KubunName.
            List<Kubun> kubunList = new List<Kubun>();

            //↓項目建て
            string _sKubunId = "";               //区分id
            string _sKubunName = "";             //区分名

            foreach (XmlNode node in nodeList)
            {
                //kubunノード属性から
                foreach (XmlNode attrNode in node.Attributes)
                {
                    //区分IDを取得
                    if (attrNode.Name.Equals("id"))
                    {
                        _sKubunId = attrNode.Value;
                    }
                }

                //区分情報を取得
                foreach (XmlNode kubunNode in node.ChildNodes)
                {
                    //区分名取得
                    if (kubunNode.Name.Equals("name"))
                    {
                        _sKubunName = kubunNode.InnerText;
                    }

                    //区分構造体生成
                    Kubun kubun = new Kubun();
                    kubun.KubunId = _sKubunId;
                    kubun.KubunName = _sKubunName;
                    kubunList.Add(kubun);
                }
            }

            return kubunList;
        }

        private List<Category> GetCategoryList(XmlNodeList nodeList)
        {
            // Same pattern for category nodes: the id attribute and the name child fill CategoryId
            // and CategoryName.
            List<Category> categoryList = new List<Category>();

            //↓項目建て
            string _sCategoryId = "";           //カテゴリーid
            string _sCategoryName = "";         //カテゴリー名

            foreach (XmlNode node in nodeList)
            {
                //categoryノード属性から
                foreach (XmlNode attrNode in node.Attributes)
                {
                    //カテゴリーIDを取得
                    if (attrNode.Name.Equals("id"))
                    {
                        _sCategoryId = attrNode.Value;
                    }
                }

                //カテゴリー情報を取得
                foreach (XmlNode categoryNode in node.ChildNodes)
                {
                    //カテゴリー名取得
                    if (categoryNode.Name.Equals("name"))
                    {
                        _sCategoryName = categoryNode.InnerText;
                    }

                    //カテゴリーリスト生成
                    Category category = new Category();
                    category.CategoryId = _sCategoryId;
                    category.CategoryName = _sCategoryName;
                    categoryList.Add(category);
                }
            }

            return categoryList;
        }

        /// <summary>
        /// エラー内容を取得
        /// </summary>
        /// <param name="nodeList"></param>
        /// <returns></returns>
        private string GetErrors(XmlNodeList nodeList)
        {
            //リターンする値
            string _sErrMsg = string.Empty;

            //ローカル変数
            string _sErrCode = string.Empty;
            string _sErrDescription = string.Empty;
            // Collects one line per error node. An empty node list gives an empty string.
            StringBuilder _sbErrStrings = new StringBuilder();

            foreach (XmlNode node in nodeList)
            // <error> 部分
            {
                // The code and description keep their values from the previous error node when a
                // node lacks one of them.
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.Name.Equals(("error_code")))
                    {
                        _sErrCode = child.InnerText;
                    }
                    else if (child.Name.Equals("description"))
                    {
                        _sErrDescription = child.InnerText;
                    }

                }
                // Each line is the description followed by the code formatted through the
                // ErrorNumber resource inside the bracket resources. AppendLine ends every line,
                // including the last, with a newline.
                _sbErrStrings.AppendLine(_sErrDescription + Resources.RoundBracketLeft + string.Format(Resources.ErrorNumber, _sErrCode) + Resources.RoundBracketRight);
            }

            _sErrMsg = _sbErrStrings.ToString();

            return _sErrMsg;
        }
    }
}
