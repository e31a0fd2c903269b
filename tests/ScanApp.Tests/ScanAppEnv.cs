using System;
using System.IO;
using CardService;
using Xunit;
using Ini = ScanApp.IniFile;

namespace ScanAppTests
{
    /// <summary>
    /// ScanApp's folders under Mono: the all-users folder is "\CardScanApp" (Program Files is "" here, and
    /// MONO_IOMAP maps the backslashes, so it is /CardScanApp); the user folder follows XDG_CONFIG_HOME.
    /// The card-service stand-in runs on 127.0.0.1 with a copy of data/service.xml, and the ini files point at it.
    /// </summary>
    public sealed class ScanAppEnv : IDisposable
    {
        public const string AllUser = "/CardScanApp";
        public readonly string Temp = Path.Combine(Path.GetTempPath(), "scanapp-tests-" + Guid.NewGuid().ToString("N"));
        public readonly string Data;
        public readonly CardServiceHost Host;
        private readonly bool createdAllUser = !Directory.Exists(AllUser);
        private readonly string configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public ScanAppEnv()
        {
            Data = Path.Combine(Temp, "service");
            Directory.CreateDirectory(Data);
            Directory.CreateDirectory(AllUser + "/Scanner");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Temp, "config"));
            File.Copy(Path.Combine(DataDir, "service.xml"), Path.Combine(Data, "service.xml"));
            // ScanApp's log is named after the entry assembly, which a test AppDomain lacks: running an exe sets it.
            if (System.Reflection.Assembly.GetEntryAssembly() == null)
            {
                AppDomain.CurrentDomain.ExecuteAssembly(typeof(CardServiceHost).Assembly.Location, new string[0]);
            }
            Host = new CardServiceHost(Data);
        }

        public static string DataDir => Path.Combine(Path.GetDirectoryName(typeof(ScanAppEnv).Assembly.Location), "data");

        public string UserFolder => Path.Combine(Temp, "config", "CardScanApp");

        /// <summary> Service.ini, Version.ini and ScanApp.ini as an installed client has them, every URL at the stand-in. </summary>
        public void WriteIniFiles()
        {
            File.WriteAllText(AllUser + "/Service.ini", File.ReadAllText(Path.Combine(DataDir, "Service.ini")).Replace("{base}", Host.BaseUrl));
            File.WriteAllText(AllUser + "/Version.ini", "[Version]\r\nScanAppVersion=1.0.0.0\r\n");
            File.Delete(AllUser + "/ScanApp.ini");
            Ini.ScanApp scanAppIni = new Ini.ScanApp();
            scanAppIni.WriteScanAppIni_ServiceData("C001", "AUTH-0001", Host.BaseUrl + "serviceclientconnect");
            scanAppIni.WriteScanAppIni_ProxyData("", "", "", "");
        }

        public void Dispose()
        {
            Host.Dispose();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            Directory.Delete(Temp, true);
            if (createdAllUser)
            {
                Directory.Delete(AllUser, true);
            }
        }
    }

    [CollectionDefinition("ScanApp")]
    public class ScanAppCollection : ICollectionFixture<ScanAppEnv>
    {
    }
}
