/*
 * Tests that read and write the client's ini files under the all-users folder through the IniFile
 * classes, each checking a value by writing it and then reading it back, often with a fresh
 * object. The constructor rewrites Service.ini, Version.ini and ScanApp.ini from the shared
 * fixture before every test, so one test's writes do not carry into the next. The user ini and the
 * scanning-side ini are set up by their own test.
 */
using System.IO;
using ScanApp.Common;
using Xunit;
using Ini = ScanApp.IniFile;

namespace ScanAppTests
{
    /// <summary>
    /// The collection shares one ScanAppEnv with the other ScanApp test classes and keeps them from
    /// running in parallel, since all of them write the same files under /CardScanApp.
    /// </summary>
    [Collection("ScanApp")]
    public class IniTests
    {
        private readonly ScanAppEnv env;

        public IniTests(ScanAppEnv env)
        {
            this.env = env;
            env.WriteIniFiles();
        }

        [Fact]
        public void ServiceIniIsReadAndAMissingLimitFailsTheRead()
        {
            Ini.Service service = new Ini.Service();
            Assert.True(service.ReadServiceIni());
            Assert.Equal("CARDSCAN", service.ServiceName);
            Assert.Equal(env.Host.BaseUrl + "userlist", service.UserListURL);
            Assert.Equal(1, service.UseConnectUrl);
            Assert.Equal(0, service.LoginUser);
            Assert.Equal(ConstData.IniFileConst.STR_ALWAYS, service.JapaneseCheck);
            Assert.Equal(ConstData.IniFileConst.STR_NON_DISPLAY, service.SalesOnGoing);
            Assert.Equal(10, service.CardsLimitInSend);

            // Once CardsLimit in the Limit section has been written as null, reading again with
            // the same object must make ReadServiceIni return false.
            IniFileUtils.WritePrivateProfileString("Limit", "CardsLimit", null, ScanAppEnv.AllUser + "/Service.ini");
            Assert.False(service.ReadServiceIni());
        }

        [Fact]
        public void ScanAppIniWritesBackItsValuesWithTheSecretsEncrypted()
        {
            Ini.ScanApp written = new Ini.ScanApp();
            Assert.True(written.WriteScanAppIni_ServiceData("C002", "コード-1", "http://127.0.0.1:9/connect"));
            Assert.True(written.WriteScanAppIni_ProxyData("proxy.local", "8080", "puser", "ppass"));
            // Written after the service data, this company id replaces C002, so the read gives
            // C003.
            Assert.True(written.WriteScanAppIni_CompanyId("C003"));

            Ini.ScanApp read = new Ini.ScanApp();
            Assert.True(read.ReadScanAppIni());
            Assert.Equal(new[] { "C003", "コード-1", "http://127.0.0.1:9/connect", "proxy.local", "8080", "puser", "ppass" },
                new[] { read.CompanyID, read.CertificationCode, read.ConnectURL, read.ProxyServer, read.ProxyPort, read.ProxyUserID, read.ProxyPassword });
            // The raw file text, read with the same code page, holds neither the proxy password
            // nor the Japanese text of the code.
            string text = File.ReadAllText(ScanAppEnv.AllUser + "/ScanApp.ini", System.Text.Encoding.GetEncoding(932));
            Assert.DoesNotContain("ppass", text);
            Assert.DoesNotContain("コード", text);
        }

        [Fact]
        public void UserIniAndScanSnapExtensionIniKeepTheirValues()
        {
            Directory.CreateDirectory(env.UserFolder);
            File.WriteAllText(ScanAppEnv.AllUser + "/ScanApp_User.ini", "[AppSettings]\r\nDefaultUserFlag=0\r\nDefaultOCR=0\r\n");
            Ini.ScanApp_User user = new Ini.ScanApp_User();
            Assert.True(user.ReadScanAppUserIni());
            user.DefaultUser = "山田 太郎";
            user.AutoLogin = 1;
            user.UserID = "taro";
            user.Password = "pw-taro";
            user.WriteScanAppUserIni();

            Ini.ScanApp_User again = new Ini.ScanApp_User();
            Assert.True(again.ReadScanAppUserIni());
            Assert.Equal(new object[] { "山田 太郎", 1, "taro", "pw-taro" }, new object[] { again.DefaultUser, again.AutoLogin, again.UserID, again.Password });

            Ini.SAScanSnapExtension ext = new Ini.SAScanSnapExtension();
            File.Delete(ScanAppEnv.AllUser + "/SAScanSnapExtension.ini");
            Assert.False(ext.ReadSAScanSnapExtensionIni());
            ext.WriteIni_ScanningSide(1);
            Assert.True(ext.ReadSAScanSnapExtensionIni());
            Assert.Equal(1, ext.ScanningSide);
        }
    }
}
