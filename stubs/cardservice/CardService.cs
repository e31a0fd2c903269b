// STAND-IN: the business-card web service that ScanApp (ScanApp) talks to, which cannot be had here.
// A small HTTP server on 127.0.0.1 that does the work of each call ScanApp's HTTPSCommunications makes
// (connect/URL list, company auth, user login, user/campaign/getter/kubun/category lists, user auth,
// version check, lot start, front and back card upload, lot end) from a data folder:
//   <data>/service.xml  companies, users, divisions and lists (see tests/ScanApp.Tests/data/service.xml)
//   <data>/lots/<send_id>/   lot.txt (the lot's form fields), <card_id>_omote.jpg, <card_id>_ura.jpg, end.txt
//   <data>/SAUpdate.zip  the update package sent when the client's version is not the current one
// Start: mono CardService.exe <data folder> [port]   (prints the base URL; port 0 or none = a free port)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using System.Xml.Linq;

namespace CardService
{
    public class CardServiceHost : IDisposable
    {
        private readonly string dataFolder;
        private readonly HttpListener listener = new HttpListener();
        private readonly object sync = new object();

        /// <summary> Base URL, ending in "/". </summary>
        public string BaseUrl { get; private set; }

        public CardServiceHost(string dataFolder, int port = 0)
        {
            this.dataFolder = dataFolder;
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            listener.BeginGetContext(OnContext, null);
        }

        public static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: CardService.exe <data folder> [port]");
                return;
            }
            using (CardServiceHost host = new CardServiceHost(args[0], args.Length > 1 ? int.Parse(args[1]) : 0))
            {
                Console.WriteLine(host.BaseUrl);
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void OnContext(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = listener.EndGetContext(ar);
                listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return;     // closed
            }
            byte[] reply;
            try
            {
                byte[] body;
                using (MemoryStream ms = new MemoryStream())
                {
                    ctx.Request.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }
                lock (sync)
                {
                    reply = Handle(ctx.Request, body);
                }
                ctx.Response.ContentType = reply.Length > 1 && reply[0] == 'P' && reply[1] == 'K' ? "application/zip" : "text/xml; charset=utf-8";
            }
            catch (Exception ex)
            {
                ctx.Response.StatusCode = 500;
                reply = Encoding.UTF8.GetBytes(ex.Message);
            }
            ctx.Response.ContentLength64 = reply.Length;
            ctx.Response.OutputStream.Write(reply, 0, reply.Length);
            ctx.Response.Close();
        }

        private byte[] Handle(HttpListenerRequest request, byte[] body)
        {
            string api = request.Url.AbsolutePath.TrimEnd('/');
            api = api.Substring(api.LastIndexOf('/') + 1);
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
            NameValueCollection form = request.ContentType != null && request.ContentType.StartsWith("multipart/form-data")
                ? ParseMultipart(body, request.ContentType.Substring(request.ContentType.IndexOf("boundary=") + 9), files)
                : HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body), Encoding.UTF8);
            XElement data = XElement.Load(Path.Combine(dataFolder, "service.xml"));

            if (api == "versioncheck")
            {
                if (form["service_id"] != (string)data.Attribute("id"))
                {
                    return Error("auth", "ERR0100", "unknown service");
                }
                string zip = Path.Combine(dataFolder, "SAUpdate.zip");
                if (form["version"] != (string)data.Element("version") && File.Exists(zip))
                {
                    return File.ReadAllBytes(zip);
                }
                return Error("auth", "ERR0000", "no update");
            }

            string root = RootOf(api);
            if (root == null)
            {
                return Error("result", "ERR0404", "unknown API " + api);
            }
            if (form["service_id"] != (string)data.Attribute("id"))
            {
                return Error(root, "ERR0100", "unknown service");
            }
            if (api == "sendcarddata" || api == "sendbackcarddata" || api == "sendend")
            {
                return Lot(api, request, form, files);
            }

            XElement company = data.Elements("company").FirstOrDefault(c => (string)c.Attribute("id") == form["service_client_id"]);
            if (company == null)
            {
                return Error(root, "ERR0101", "unknown company");
            }
            XElement account = form["login_id"] == null ? null
                : company.Elements("user").FirstOrDefault(u => (string)u.Attribute("login_id") == form["login_id"] && (string)u.Attribute("password") == form["password"]);
            bool authorized = form["login_id"] != null ? account != null
                : form["auth_code"] == null || form["auth_code"] == (string)company.Attribute("auth_code");

            switch (api)
            {
                case "serviceclientconnect":
                    return Status(1, UrlList(true));
                case "serviceclientauth":
                    return form["auth_code"] == (string)company.Attribute("auth_code") ? Status(1, UrlList(false)) : Status(0);
                case "serviceclientuserlogin":
                    if (account == null)
                    {
                        return Status(0);
                    }
                    XElement division = company.Elements("division").First(d => (string)d.Attribute("id") == (string)account.Attribute("division"));
                    return Status(1, new XElement("account",
                        new XElement("user", new XAttribute("id", (string)account.Attribute("id")), (string)account.Attribute("name")),
                        new XElement("division", new XAttribute("id", (string)division.Attribute("id")), (string)division.Attribute("name")),
                        new XElement("company", new XAttribute("id", (string)company.Attribute("id")), (string)company.Attribute("name"))),
                        UrlList(false));
                case "userauth":
                    bool userExists = company.Elements("user").Any(u => (string)u.Attribute("id") == form["service_user_id"] && (string)u.Attribute("division") == form["service_division_id"]);
                    return Status(authorized && userExists ? 1 : 0);
            }
            if (!authorized)
            {
                return Error(root, "ERR0102", "authentication failed");
            }
            switch (api)
            {
                case "userlist":
                    return Xml(new XElement(root, new XElement("list", company.Elements("division").Select(d =>
                        new XElement("division", new XAttribute("id", (string)d.Attribute("id")), new XElement("name", (string)d.Attribute("name")),
                            new XElement("users", company.Elements("user").Where(u => (string)u.Attribute("division") == (string)d.Attribute("id")).Select(u =>
                                new XElement("user", new XAttribute("id", (string)u.Attribute("id")), new XElement("name", (string)u.Attribute("name"))))))))));
                case "campaignlist":
                    return List(root, "list", company, "campaign");
                case "campaignname":
                    return List(root, "lists", company, "list");
                case "getterlist":
                    return List(root, "list", company, "getter");
                case "kubunlist":
                    return List(root, "list", company, "kubun");
                case "categorylist":
                    return List(root, "list", company, "category");
                default:    // sendscanlotdata
                    if (!company.Elements("user").Any(u => (string)u.Attribute("id") == form["service_user_id"]))
                    {
                        return Error(root, "ERR0103", "unknown user");
                    }
                    string sendId = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    string session = Guid.NewGuid().ToString("N");
                    string lotFolder = Path.Combine(dataFolder, "lots", sendId);
                    Directory.CreateDirectory(lotFolder);
                    File.WriteAllLines(Path.Combine(lotFolder, "lot.txt"), form.AllKeys.Where(k => k != null).Select(k => k + "=" + form[k]).Concat(new[] { "session=" + session }));
                    return Xml(new XElement("result", new XElement("session", new XAttribute("key", "SESSIONID"), new XAttribute("value", session),
                        new XElement("send", new XAttribute("id", sendId)))));
            }
        }

        /// <summary> Front and back upload and the end of a lot; the lot's session cookie must match. </summary>
        private byte[] Lot(string api, HttpListenerRequest request, NameValueCollection form, Dictionary<string, byte[]> files)
        {
            string lotFolder = Path.Combine(dataFolder, "lots", form["send_id"] ?? "");
            string lotFile = Path.Combine(lotFolder, "lot.txt");
            Cookie cookie = request.Cookies["SESSIONID"];
            if (string.IsNullOrEmpty(form["send_id"]) || !File.Exists(lotFile) || File.Exists(Path.Combine(lotFolder, "end.txt"))
                || cookie == null || !File.ReadAllLines(lotFile).Contains("session=" + cookie.Value))
            {
                return Error("result", "ERR0201", "unknown or closed lot");
            }
            int cards = Directory.GetFiles(lotFolder, "*_omote.jpg").Length;
            switch (api)
            {
                case "sendcarddata":
                    if (!files.ContainsKey("card_file1"))
                    {
                        return Error("result", "ERR0202", "no card image");
                    }
                    string cardId = (cards + 1).ToString("0000");
                    File.WriteAllBytes(Path.Combine(lotFolder, cardId + "_omote.jpg"), files["card_file1"]);
                    File.WriteAllText(Path.Combine(lotFolder, cardId + ".txt"), "card_exchange_date=" + form["card_exchange_date"] + "\nmemo=" + form["memo"] + "\n");
                    return Xml(new XElement("result", new XElement("card", new XAttribute("id", cardId))));
                case "sendbackcarddata":
                    if (!File.Exists(Path.Combine(lotFolder, form["card_id"] + "_omote.jpg")))
                    {
                        return Error("result", "ERR0203", "unknown card");
                    }
                    if (files.ContainsKey("card_file1"))    // a single-sided card is sent without a file: no back stored
                    {
                        File.WriteAllBytes(Path.Combine(lotFolder, form["card_id"] + "_ura.jpg"), files["card_file1"]);
                    }
                    return Xml(new XElement("result", new XElement("card", new XAttribute("id", form["card_id"]))));
                default:    // sendend: the lot is closed; finish_code 0 when the count matches the cards received
                    File.WriteAllText(Path.Combine(lotFolder, "end.txt"), "card_count=" + form["card_count"] + "\n");
                    return Xml(new XElement("result", new XElement("session", new XElement("finish_code", form["card_count"] == cards.ToString() ? "0" : "1"))));
            }
        }

        private static string RootOf(string api)
        {
            switch (api)
            {
                case "serviceclientconnect":
                case "serviceclientauth":
                case "serviceclientuserlogin":
                case "userauth":
                    return "auth_status";
                case "userlist": return "user_list";
                case "campaignlist": return "camp_list";
                case "campaignname": return "select_list";
                case "getterlist": return "getter_list";
                case "kubunlist": return "kubun_list";
                case "categorylist": return "category_list";
                case "sendscanlotdata":
                case "sendcarddata":
                case "sendbackcarddata":
                case "sendend":
                    return "result";
            }
            return null;
        }

        private XElement UrlList(bool withLogin)
        {
            return new XElement("url_list",
                withLogin ? new XElement("login_url", BaseUrl + "serviceclientauth") : null,
                new XElement("user_list_url", BaseUrl + "userlist"),
                new XElement("user_auth_url", BaseUrl + "userauth"),
                new XElement("send_url", BaseUrl));
        }

        private static byte[] List(string root, string listName, XElement company, string item)
        {
            return Xml(new XElement(root, new XElement(listName, company.Elements(item).Select(e =>
                new XElement(item, new XAttribute("id", (string)e.Attribute("id")), new XElement("name", (string)e.Attribute("name")))))));
        }

        private static byte[] Status(int status, params object[] content)
        {
            return Xml(new XElement("auth_status", new XElement("status", status), content));
        }

        private static byte[] Error(string root, string code, string description)
        {
            return Xml(new XElement(root, new XElement("errors", new XElement("error",
                new XElement("error_code", code), new XElement("description", description)))));
        }

        private static byte[] Xml(XElement root)
        {
            return Encoding.UTF8.GetBytes(new XDocument(new XDeclaration("1.0", "utf-8", null), root).Declaration + root.ToString());
        }

        /// <summary> multipart/form-data: text fields into the collection, file parts into files; the body must end with the closing boundary. </summary>
        private static NameValueCollection ParseMultipart(byte[] body, string boundary, Dictionary<string, byte[]> files)
        {
            NameValueCollection form = new NameValueCollection();
            byte[] marker = Encoding.ASCII.GetBytes("--" + boundary);
            int pos = IndexOf(body, marker, 0);
            while (pos >= 0)
            {
                int start = pos + marker.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-')
                {
                    return form;
                }
                start += 2;     // CRLF
                int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                int next = IndexOf(body, marker, start);
                if (headEnd < 0 || next < 0)
                {
                    break;
                }
                string head = Encoding.UTF8.GetString(body, start, headEnd - start);
                byte[] content = new byte[Math.Max(0, next - 2 - (headEnd + 4))];
                Array.Copy(body, headEnd + 4, content, 0, content.Length);
                string name = Between(head, "name=\"", "\"");
                if (head.Contains("filename=\""))
                {
                    files[name] = content;
                }
                else
                {
                    form[name] = Encoding.UTF8.GetString(content);
                }
                pos = next;
            }
            throw new InvalidDataException("multipart body without its closing boundary");
        }

        private static string Between(string s, string from, string to)
        {
            int i = s.IndexOf(from) + from.Length;
            return s.Substring(i, s.IndexOf(to, i) - i);
        }

        private static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (int i = start; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
