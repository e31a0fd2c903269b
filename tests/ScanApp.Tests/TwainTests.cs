using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ScanApp;
using Xunit;
using Ini = ScanApp.IniFile;

namespace ScanAppTests
{
    [Collection("ScanApp")]
    public class TwainTests : IDisposable
    {
        private readonly ScanAppEnv env;
        private readonly Form form = new Form();
        private readonly string pages;
        private readonly bool createdDsm = !File.Exists("/TWAINDSM.DLL");
        private readonly Ini.Service service = new Ini.Service();

        /// <summary>
        /// The TWAIN stand-in (stubs/twain) scans the files of the folder TWAIN_STANDIN_PAGES; the scan code looks for
        /// the manager file TWAINDSM.DLL in the system folder, "/" under Mono.
        /// </summary>
        public TwainTests(ScanAppEnv env)
        {
            this.env = env;
            env.WriteIniFiles();
            Assert.True(service.ReadServiceIni());
            pages = Path.Combine(env.Temp, "pages");
            Directory.CreateDirectory(pages);
            File.WriteAllText("/TWAINDSM.DLL", "");
            Environment.SetEnvironmentVariable("TWAIN_STANDIN_PAGES", pages);
            foreach (string folder in new[] { ScanAppEnv.AllUser + "/Scanner", env.UserFolder + "/Cards", env.UserFolder + "/Cards/omote", env.UserFolder + "/Cards/ura" })
            {
                Directory.CreateDirectory(folder);
                foreach (string f in Directory.GetFiles(folder)) File.Delete(f);
            }
        }

        public void Dispose()
        {
            form.Dispose();
            if (createdDsm) File.Delete("/TWAINDSM.DLL");
        }

        [Fact]
        public void ScannerListHasTheStandInSources()
        {
            Assert.Contains("Stand-in Duplex ADF", new TWAIN(service).GetTwainScannerList(form.Handle).Select(d => d.ProductName));
        }

        /// <summary>
        /// ScanStart's scan half runs here: the stand-in's four pages are transferred as files into the scanner
        /// folder, named as the copy step parses them. The copy step (bitmaps to JPEG cards) cannot load under Mono:
        /// it sorts with Main.FileNoComparer, nested in the WPF main window, so the call ends with
        /// PresentationFramework missing.
        /// </summary>
        [Fact]
        public void ScanStartScansThePagesIntoTheScannerFolder()
        {
            for (int i = 1; i <= 4; i++)
            {
                File.WriteAllBytes(Path.Combine(pages, i + ".ppm"), Ppm(60 + i, 40));
            }
            TWAIN twain = new TWAIN(service);
            var stop = Assert.Throws<FileNotFoundException>(() => twain.ScanStart(form.Handle, "Stand-in Duplex ADF"));
            Assert.Contains("PresentationFramework", stop.Message);

            string[] scanned = Directory.GetFiles(ScanAppEnv.AllUser + "/Scanner", "*.bmp").OrderBy(f => f).ToArray();
            Assert.Equal(new[] { 1, 2, 3, 4 }, scanned.Select(f => int.Parse(Path.GetFileNameWithoutExtension(f).Split('_')[1])));
            Assert.All(scanned, f => Assert.True(new FileInfo(f).Length > 0, f));
        }

        static byte[] Ppm(int width, int height)
        {
            MemoryStream m = new MemoryStream();
            byte[] head = System.Text.Encoding.ASCII.GetBytes("P6\n" + width + " " + height + "\n255\n");
            m.Write(head, 0, head.Length);
            for (int i = 0; i < width * height * 3; i++) m.WriteByte(128);
            return m.ToArray();
        }
    }
}
