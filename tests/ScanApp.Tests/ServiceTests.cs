/*
 * Drives HTTPSCommunications against the local card service that ScanAppEnv starts and points the
 * ini files at. Each test gets fresh Service, ScanApp and HTTPSCommunications objects read from
 * freshly rewritten ini files, and the calls store their results on them: LoginURL, list data,
 * ErrMessage and the Session's ids. The lot test chains user auth, lot start, each card's front
 * and back, and the end call through one Session.
 */
using System.IO;
using System.Linq;
using ScanApp;
using ScanApp.Common;
using ScanApp.DataClass;
using Xunit;
using Ini = ScanApp.IniFile;

namespace ScanAppTests
{
    /// <summary> The client's service protocol (HTTPSCommunications + HttpsUtils) against the card-service stand-in. </summary>
    [Collection("ScanApp")]
    public class ServiceTests
    {
        private readonly ScanAppEnv env;
        private readonly Ini.Service service = new Ini.Service();
        private readonly Ini.ScanApp scanApp = new Ini.ScanApp();
        private readonly HTTPSCommunications https = new HTTPSCommunications();

        public ServiceTests(ScanAppEnv env)
        {
            this.env = env;
            env.WriteIniFiles();
            // Both reads are asserted so that a failed ini read shows up here rather than as a
            // failed service call.
            Assert.True(service.ReadServiceIni());
            Assert.True(scanApp.ReadScanAppIni());
        }

        [Fact]
        public void ConnectGivesTheLoginUrlAndTheCompanyIsAuthenticated()
        {
            // Service.ini's LoginURL leads nowhere: only the URL list of the connect call makes the auth work.
            Assert.Equal((int)ConstData.Result.OK, https.ConnectUrlAPIPost(service, scanApp));
            Assert.Equal(env.Host.BaseUrl + "serviceclientauth", service.LoginURL);
            Assert.Equal((int)ConstData.Result.OK, https.ServiceClientAuthAPIPost(service, scanApp));
        }

        [Fact]
        public void WrongAuthCodeIsDenied()
        {
            // The connect call fills LoginURL, which the auth call needs; its result is not
            // checked here.
            https.ConnectUrlAPIPost(service, scanApp);
            scanApp.CertificationCode = "AUTH-9999";
            Assert.Equal((int)ConstData.Result.NG_AUTH, https.ServiceClientAuthAPIPost(service, scanApp));
        }

        [Fact]
        public void UserLoginGivesTheUserAndCompany()
        {
            User user = new User { LoginId = "taro", LoginPassword = "pw-taro" };
            Assert.Equal((int)ConstData.Result.OK, https.ServiceUserLoginAPIPost(service, scanApp, user));
            Assert.Equal("U001", user.SenderUserId);
            Assert.Equal("Sales", user.SenderDivisionName);
            Assert.Equal("C001", scanApp.CompanyID);

            user.LoginPassword = "wrong";
            Assert.Equal((int)ConstData.Result.NG_AUTH, https.ServiceUserLoginAPIPost(service, scanApp, user));
        }

        [Fact]
        public void ListsComeFromTheService()
        {
            User user = new User { LoginId = "taro", LoginPassword = "pw-taro" };
            // The lists are not returned but kept on the HTTPSCommunications object as myUserList,
            // myGetterList and myCampaignNameList, in the order the service sends them.
            Assert.Equal((int)ConstData.Result.OK, https.UserListAPIPost(service, scanApp, user));
            Assert.Equal(new[] { "U001", "U002" }, https.myUserList.Select(u => u.OwnerUserId));
            Assert.Equal("Support", https.myUserList[1].OwnerDivisionName);
            Assert.Equal((int)ConstData.Result.OK, https.GetterListAPIPost(service, scanApp, user, new Getter()));
            Assert.Equal("G1", https.myGetterList.Single().GetterId);
            Assert.Equal((int)ConstData.Result.OK, https.CampaignNameAPIPost(service, scanApp, user, new CampaignName()));
            Assert.Equal("Spring list", https.myCampaignNameList.Single().CampaignNameName);
        }

        [Fact]
        public void UnknownCompanyGetsTheServerErrors()
        {
            // An unknown company makes the connect call fail with NG_PROTOCOL_API and leave the
            // server's error code in ErrMessage.
            scanApp.CompanyID = "C999";
            Assert.Equal((int)ConstData.Result.NG_PROTOCOL_API, https.ConnectUrlAPIPost(service, scanApp));
            Assert.Contains("ERR0101", https.ErrMessage);
        }

        [Fact]
        public void LotOfADoubleAndASingleSidedCardIsSentAndStored()
        {
            // Cards gives the lot's card count, two here; the auth call comes first, and the lot
            // call fills the session's SendID, which is used for every card and for the lot
            // folder.
            User owner = new User { OwnerDivisionId = "D01", OwnerUserId = "U001", Cards = 2, ScannerName = "stand-in" };
            Session session = new Session();
            Assert.Equal((int)ConstData.Result.OK, https.UserAuthApiPost(service, scanApp, owner));
            Assert.Equal((int)ConstData.Result.OK, https.SendScanLotDataApiPost(service, scanApp, owner,
                new Campaign(), new CampaignName(), new Getter(), new Kubun(), new Category(), session));

            string cards = Path.Combine(env.Temp, "cards");
            Directory.CreateDirectory(cards);
            for (int i = 1; i <= 2; i++)
            {
                string front = Path.Combine(cards, "front" + i + ".jpg"), back = Path.Combine(cards, "back" + i + ".jpg");
                // Front and back contents differ by i, so each stored file can be matched to the
                // card it came from.
                File.WriteAllBytes(front, new byte[] { 0xFF, 0xD8, (byte)i, 0x0D, 0x0A, 0xFF, 0xD9 });
                File.WriteAllBytes(back, new byte[] { 0xFF, 0xD8, (byte)(10 + i), 0xFF, 0xD9 });
                // SendFront stores the card id from the reply in the session before the back of
                // the same card is sent.
                SendFront(session, front);
                // as SendImage sends it: a single-sided card (the second) goes with "" as its back
                Assert.Equal((int)ConstData.Result.OK, https.SendCardData_ura(service, scanApp, i == 1 ? back : "", session));
            }
            Assert.Equal((int)ConstData.Result.OK, https.SendEnd(service, scanApp, 2, session));

            // The service stores the lot under lots/<SendID>, with files named by card number and
            // side, such as 0002_omote.jpg for the second front.
            string lot = Path.Combine(env.Data, "lots", session.SendID);
            Assert.Equal(File.ReadAllBytes(Path.Combine(cards, "front2.jpg")), File.ReadAllBytes(Path.Combine(lot, "0002_omote.jpg")));
            Assert.Equal(File.ReadAllBytes(Path.Combine(cards, "back1.jpg")), File.ReadAllBytes(Path.Combine(lot, "0001_ura.jpg")));
            // Only the first card has a back file, so the empty back path of the second card
            // stores nothing.
            Assert.Equal(new[] { "0001_ura.jpg" }, Directory.GetFiles(lot, "*_ura.jpg").Select(Path.GetFileName));
            // the lot is closed: a further card is refused
            Assert.Equal((int)ConstData.Result.NG_PROTOCOL_API, https.SendCardData_ura(service, scanApp, Path.Combine(cards, "back1.jpg"), session));
        }

        [Fact]
        public void EndOfLotWithAMissingCardIsAnImageSendFailure()
        {
            // The lot promises one card but none is sent, so the end call with a count of one
            // reports NG_IMGSEND.
            Session session = new Session();
            https.SendScanLotDataApiPost(service, scanApp, new User { OwnerDivisionId = "D01", OwnerUserId = "U001", Cards = 1 },
                new Campaign(), new CampaignName(), new Getter(), new Kubun(), new Category(), session);
            Assert.Equal((int)ConstData.Result.NG_IMGSEND, https.SendEnd(service, scanApp, 1, session));
        }

        [Fact]
        public void VersionCheckSavesTheUpdateOnlyForAnOldVersion()
        {
            Ini.Version version = new Ini.Version();
            version.ReadVersionIni();
            // This is the update file the service offers; its five bytes are what the saved zip's
            // length is checked against.
            File.WriteAllBytes(Path.Combine(env.Data, "SAUpdate.zip"), new byte[] { (byte)'P', (byte)'K', 3, 4, 0 });
            string zip = new FilePath().ScanApp_Update_File;
            // Removing any earlier zip makes the File.Exists check show that the current version
            // downloads nothing.
            File.Delete(zip);
            Assert.Equal((int)ConstData.Result.OK, https.VersionCheckAPIPost(service, scanApp, version));
            Assert.False(File.Exists(zip));

            // With an older installed version the check returns OK_UPDATE and saves the five-byte
            // file at the ScanApp_Update_File path.
            File.WriteAllText(ScanAppEnv.AllUser + "/Version.ini", "[Version]\r\nScanAppVersion=0.9.0.0\r\n");
            version.ReadVersionIni();
            Assert.Equal((int)ConstData.Result.OK_UPDATE, https.VersionCheckAPIPost(service, scanApp, version));
            Assert.Equal(5, new FileInfo(zip).Length);
            File.Delete(zip);
        }

        /// <summary>
        /// The front side goes the way SendCardData_omote sends it (same multipart head, HttpsUtils with the
        /// session); that method itself cannot load under Mono, because it takes the WPF CardData control.
        /// </summary>
        private void SendFront(Session session, string file)
        {
            // The boundary is the tick count as text, and the head opens with the first boundary
            // line.
            string boundary = System.Environment.TickCount.ToString();
            string head = "--" + boundary + "\r\n";
            foreach (var field in new[] { ("service_id", service.ServiceName), ("send_id", session.SendID), ("proxy_flag", "0"), ("card_exchange_date", "2026/12/01"), ("memo", "met at the fair") })
            {
                // Each field ends with the next boundary line, so after the loop the head is left
                // open for the file part.
                head += "Content-Disposition: form-data; name=\"" + field.Item1 + "\"\r\n\r\n" + field.Item2 + "\r\n--" + boundary + "\r\n";
            }
            head += "Content-Disposition: form-data; name=\"card_file1\"; filename=\"" + Path.GetFileName(file) + "\"\r\n"
                + "Content-Type: application/octet-stream\r\nContent-Transfer-Encoding: binary\r\n\r\n";
            HttpsUtils utils = new HttpsUtils(new Proxy("", "", "", ""), session, service);
            var reply = utils.httpPostImage(service.SendURL + service.ServiceProvider + "/sendcarddata", head, file, boundary);
            // If the reply has no card id, SelectSingleNode returns null and this line throws,
            // failing the test.
            session.CardID = reply.SelectSingleNode("/result/card/@id").Value;
        }
    }
}
