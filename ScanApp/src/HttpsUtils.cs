/*
 * Sends POST requests and returns the reply as an XmlDocument. Both public methods turn their
 * input into a byte body and hand it to httpPost, which applies the proxy and cookie settings,
 * writes the body, reads the whole reply and then tries to parse it as XML. A reply that is not
 * XML is written to ZipFilePath when that path is set and reported as Result_Update; otherwise it
 * is an error. Result and ErrMessage are reset at the start of each call and describe only the
 * last one, so a shared instance must be read right after each call.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

using ScanApp.Common;
using ScanApp.DataClass;
using ScanApp.IniFile;
using ScanApp.Properties;

namespace ScanApp
{
    /// <summary>
    /// HTTP(S) POST（フォーム、マルチパート）。応答はXML、XMLでない応答はアップデート用zipとして保存する。
    /// 失敗時は DocumentElement が null の XmlDocument を返し、Result と ErrMessage を設定する。
    /// </summary>
    public class HttpsUtils
    {
        /// <summary> 処理結果：正常 </summary>
        public readonly int Result_OK = 0;
        /// <summary> 処理結果：アップデート有り（zip保存） </summary>
        public readonly int Result_Update = 1;
        /// <summary> 処理結果：タイムアウト </summary>
        public readonly int Result_Timeout = 2;
        /// <summary> 処理結果：その他エラー </summary>
        public readonly int Result_Error = 3;

        /// <summary> 処理結果 </summary>
        public int Result { get; private set; }
        /// <summary> エラーメッセージ </summary>
        public string ErrMessage { get; private set; }
        /// <summary> XMLでない応答の保存先（アップデート用zip） </summary>
        public string ZipFilePath { get; set; }

        /// <summary>
        /// May be null; with null or an empty address the request keeps the default proxy setting.
        /// </summary>
        private Proxy myProxy;
        /// <summary>
        /// May be null; with a non-empty SessionKey each request carries one cookie named by the
        /// key and holding SessionID.
        /// </summary>
        private Session mySession;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HttpsUtils(Proxy setProxy, Service setServiceIni)
            : this(setProxy, null, setServiceIni)
        {
        }

        /// <summary>
        /// コンストラクタ（セッション情報をCookieで送信）
        /// </summary>
        public HttpsUtils(Proxy setProxy, Session setSession, Service setServiceIni)
        {
            myProxy = setProxy;
            mySession = setSession;
            ErrMessage = "";
        }

        /// <summary>
        /// application/x-www-form-urlencoded でPOSTする。
        /// </summary>
        public XmlDocument httpPostData(string uri, string postData)
        {
            // The text goes out as UTF-8 bytes unchanged, so names and values must already be
            // URL-encoded.
            byte[] body = Encoding.UTF8.GetBytes(postData);
            return httpPost(uri, "application/x-www-form-urlencoded", body);
        }

        /// <summary>
        /// multipart/form-data でPOSTする（ヘッダ部、ファイル、終端バウンダリ）。filePath が "" のときはファイル部なし。
        /// </summary>
        public XmlDocument httpPostImage(string uri, string postData, string filePath, string boundary)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // ファイルが無いときはヘッダ部の最後のバウンダリを終端バウンダリにする
                byte[] head = Encoding.UTF8.GetBytes(filePath.Equals("") ? postData.TrimEnd('\r', '\n') + "--\r\n" : postData);
                // Example: with filePath "" and postData ending "\r\n--b\r\n", the body ends
                // "\r\n--b--\r\n".
                ms.Write(head, 0, head.Length);
                if (!filePath.Equals(""))
                {
                    // The file bytes follow the header part directly, so postData must end with
                    // the part's header lines and the blank line; a missing file throws here
                    // before any request is made, and that exception is not caught.
                    byte[] file = File.ReadAllBytes(filePath);
                    ms.Write(file, 0, file.Length);
                    // The CR/LF before the closing boundary separates the file content from it.
                    byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
                    ms.Write(tail, 0, tail.Length);
                }
                // The boundary passed here must match the one used in postData and in the closing
                // line.
                return httpPost(uri, "multipart/form-data; boundary=" + boundary, ms.ToArray());
            }
        }

        private XmlDocument httpPost(string uri, string contentType, byte[] body)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Every path that does not set these reports an error, with the previous call's state
            // cleared.
            Result = Result_Error;
            ErrMessage = "";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.Method = "POST";
                request.ContentType = contentType;
                // ContentLength is fixed in advance, so the request stream must receive exactly
                // body.Length bytes.
                request.ContentLength = body.Length;

                if (myProxy != null && myProxy.address.Length != 0)
                {
                    int port;
                    // A port that is not a number uses the one-argument constructor, so the
                    // address string alone decides the port.
                    WebProxy proxy = int.TryParse(myProxy.port, out port) ? new WebProxy(myProxy.address, port) : new WebProxy(myProxy.address);
                    // Credentials are set only when the user ID is not empty.
                    if (myProxy.userId.Length != 0)
                    {
                        proxy.Credentials = new NetworkCredential(myProxy.userId, myProxy.password);
                    }
                    request.Proxy = proxy;
                }

                //セッション情報
                if (mySession != null && !string.IsNullOrEmpty(mySession.SessionKey))
                {
                    // A new container per request means only this one cookie goes out, and cookies
                    // set by replies are not kept between calls.
                    request.CookieContainer = new CookieContainer();
                    request.CookieContainer.Add(new Uri(uri), new Cookie(mySession.SessionKey, mySession.SessionID));
                }

                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(body, 0, body.Length);
                }

                byte[] response;
                // GetResponse throws WebException for error status codes, so only a success reply
                // gets here; the reply is buffered whole so it can be parsed and, if need be,
                // saved unchanged.
                using (HttpWebResponse res = (HttpWebResponse)request.GetResponse())
                using (Stream resStream = res.GetResponseStream())
                using (MemoryStream ms = new MemoryStream())
                {
                    resStream.CopyTo(ms);
                    response = ms.ToArray();
                }

                try
                {
                    // Only an XmlException marks the reply as non-XML; other exceptions during the
                    // load are not caught here.
                    xmlDoc.Load(new MemoryStream(response));
                    Result = Result_OK;
                }
                catch (XmlException)
                {
                    // A new empty document is returned, so the caller sees a null DocumentElement.
                    xmlDoc = new XmlDocument();
                    // Failures while writing the file are not among the caught exceptions and
                    // reach the caller.
                    if (ZipFilePath != null)
                    {
                        //XMLでない応答はアップデートファイル
                        File.WriteAllBytes(ZipFilePath, response);
                        Result = Result_Update;
                    }
                    else
                    {
                        ErrMessage = ResourceMessages.HTTPSU_ERR_XML;
                    }
                }
            }
            catch (UriFormatException)
            {
                // A malformed uri fails in WebRequest.Create before anything is sent.
                ErrMessage = ResourceMessages.HTTPSU_ERR_URI;
            }
            catch (WebException ex)
            {
                // Only a timeout gets its own result code; every other web failure stays
                // Result_Error.
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    Result = Result_Timeout;
                }
                // The message is a fixed first line followed by a line chosen by the exception
                // status.
                ErrMessage = ResourceMessages.HTTPSU_ERR_WEB_EXCEPTION1 + Environment.NewLine + GetWebExceptionMessage(ex.Status);
            }
            return xmlDoc;
        }

        /// <summary>
        /// WebExceptionStatus ごとのメッセージ
        /// </summary>
        private static string GetWebExceptionMessage(WebExceptionStatus status)
        {
            // Statuses not listed fall to the default, which puts the status name between two
            // fixed texts, for example KeepAliveFailure.
            switch (status)
            {
                case WebExceptionStatus.ConnectFailure:
                    return ResourceMessages.HTTPSU_ERR_WEB_EXCEPTION_CONNECT_FAILURE2;
                case WebExceptionStatus.NameResolutionFailure:
                    return ResourceMessages.HTTPSU_ERR_WEB_EXCEPTION_NAME_RESOLUTION_FAILURE2;
                case WebExceptionStatus.ProtocolError:
                    return ResourceMessages.HTTPSU_ERR_WEB_EXCEPTION_PROTOCOL_ERROR2;
                case WebExceptionStatus.ProxyNameResolutionFailure:
                    // Proxy name failures and timeouts append a second line of advice.
                    return ResourceMessages.HTTPSU_ERR_WEB_EXCEPTION_PROXY_NAME_RESOLUTION_FAILURE2 + Environment.NewLine + ResourceMessages.HTTPSU_ERR_WEB_EXCEPTION_PROXY_NAME_RESOLUTION_FAILURE3;
                case WebExceptionStatus.ReceiveFailure:
                    return ResourceMessages.HTTPSU_ERR_WEB_EXCEPTION_RECEIVE_FAILURE2;
                case WebExceptionStatus.RequestProhibitedByProxy:
                    return ResourceMessages.HTTPSU_ERR_WEB_EXCEPTION_REQUEST_PROHIBITED_BY_PROXY2;
                case WebExceptionStatus.SecureChannelFailure:
                    return ResourceMessages.HTTPSU_ERR_WEB_EXCEPTION_SECURE_CHANNEL_FAILURE2;
                case WebExceptionStatus.ServerProtocolViolation:
                    return ResourceMessages.HTTPSU_ERR_WEB_EXCEPTION_SERVER_PROTOCOL_VIOLATION2;
                case WebExceptionStatus.Timeout:
                    return ResourceMessages.HTTPSU_ERR_WEB_EXCEPTION_TIMEOUT2 + Environment.NewLine + ResourceMessages.HTTPSU_ERR_WEB_EXCEPTION_TIMEOUT3;
                case WebExceptionStatus.TrustFailure:
                    return ResourceMessages.HTTPSU_ERR_WEB_EXCEPTION_TRUST_FAILURE2;
                default:
                    return ResourceMessages.HTTPSU_ERR_WEB_EXCEPTION4A + status.ToString() + ResourceMessages.HTTPSU_ERR_WEB_EXCEPTION4B;
            }
        }
    }
}
