using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The web controls and IkStream, through the example site and its host.</summary>
public class WebSiteTests : IClassFixture<SiteFixture>
{
    private readonly SiteFixture site;
    public WebSiteTests(SiteFixture site) { this.site = site; }

    private string Page(string path, CookieContainer cookies)
    {
        byte[] body; string type;
        Assert.Equal(200, site.Get(path, cookies, out body, out type));
        return Encoding.UTF8.GetString(body);
    }

    private Bitmap Image(string path, CookieContainer cookies, string expectedType)
    {
        byte[] body; string type;
        Assert.Equal(200, site.Get(path, cookies, out body, out type));
        Assert.Equal(expectedType, type);
        return new Bitmap(new MemoryStream(body));
    }

    // sample.png is 80x60 in four colours; the bottom-right quarter is (230,200,40).
    private static void AssertBottomRightIsYellow(Bitmap b)
    {
        Color c = b.GetPixel(b.Width - 3, b.Height - 3);
        Assert.InRange(c.R, 200, 255); Assert.InRange(c.G, 170, 230); Assert.InRange(c.B, 0, 80);
    }

    [Fact]
    public void HandlerScalesAFileToJpegByDefaultAndToPngOnRequest()
    {
        using (Bitmap jpeg = Image("/IkStream.axd?w=40&h=30&path=%2fimg%2fsample.png", null, "image/jpeg"))
        {
            Assert.Equal(new Size(40, 30), jpeg.Size);
            AssertBottomRightIsYellow(jpeg);
        }
        using (Bitmap png = Image("/IkStream.axd?w=20&h=15&fmt=png&path=%2fimg%2fsample.png", null, "image/png"))
        {
            Assert.Equal(new Size(20, 15), png.Size);
        }
    }

    // The page loads the file, renders an img that fetches it through the handler at the scaled size
    // (Scale: 80x60 fitted into 400x300), and the handler serves it.
    [Fact]
    public void PageWithImageKitShowsTheLoadedImageThroughTheHandler()
    {
        CookieContainer cookies = new CookieContainer();
        Match img = Regex.Match(Page("/ShowImage.aspx", cookies), "<div id=\"IK1\"[^>]*>\\s*<img src=\"([^\"]+)\" width=\"400\" height=\"300\"");
        Assert.True(img.Success);
        Assert.Contains("path=%2fimg%2fsample.png", img.Groups[1].Value);
        using (Bitmap b = Image(img.Groups[1].Value, cookies, "image/png"))
        {
            Assert.Equal(new Size(400, 300), b.Size);
            AssertBottomRightIsYellow(b);
        }
    }

    // Loaded from RawData, the image goes to the handler through the session: served once, then the
    // handler has no image and answers with its error.
    [Fact]
    public void RawDataIsServedOnceFromTheSessionThenTheHandlerFails()
    {
        CookieContainer cookies = new CookieContainer();
        string src = Regex.Match(Page("/ShowImage.aspx?raw=1", cookies), "<img src=\"([^\"]+)\"").Groups[1].Value;
        Assert.DoesNotContain("path=", src);
        using (Bitmap b = Image(src, cookies, "image/png")) AssertBottomRightIsYellow(b);
        byte[] body; string type;
        Assert.Equal(500, site.Get(src, cookies, out body, out type));
    }

    [Fact]
    public void SaveThroughTheControlWritesAFileThatLoadsBack()
    {
        Page("/ShowImage.aspx?save=1", new CookieContainer());
        using (Bitmap b = new Bitmap(Path.Combine(site.Dir, "img", "saved.png")))
        {
            Assert.Equal(new Size(80, 60), b.Size);
            AssertBottomRightIsYellow(b);
        }
    }

    // 80x60 at actual size, in a 120x120 pan window: the overview fills its width (120x90) and sits
    // 15 px from the top, with the viewer box on it.
    [Fact]
    public void PanWindowRendersTheOverviewAndTheViewerBox()
    {
        string html = Page("/PanWindow.aspx", new CookieContainer());
        Match pan = Regex.Match(html, "<div id=\"PW1\"[^>]*>\\s*<img src=\"([^\"]+)\" width=\"120\" height=\"90\" style=\"position:absolute;left:0px;top:15px;\" /><div style=\"[^\"]*width:90px;height:60px;border:1px solid Black;\"");
        Assert.True(pan.Success);
        using (Bitmap b = Image(pan.Groups[1].Value, null, "image/jpeg")) Assert.Equal(new Size(120, 90), b.Size);
    }

    // Under a culture with a decimal comma the pan script (its hidden text is empty, so only its
    // numbers are printed) still writes the scale rate 1.5 with a point.
    [Fact]
    public void PanScriptNumbersKeepADecimalPointUnderAnyCulture()
    {
        string page = File.ReadAllText(Path.Combine(site.Dir, "PanWindow.aspx"));
        File.WriteAllText(Path.Combine(site.Dir, "PanWindowDe.aspx"), page.Replace("Language=\"C#\"", "Language=\"C#\" Culture=\"de-DE\""));
        string html = Page("/PanWindowDe.aspx", new CookieContainer());
        Assert.Contains("PW1-451.5-451.5", html);
        Assert.DoesNotContain("1,5", html);
    }

    // The gallery's strings are encoded for a signing key this build does not have: the control cannot
    // be created, and the page fails (README, "Thumbnail").
    [Fact]
    public void ThumbnailPageFailsOnTheEncodedStringTable()
    {
        byte[] body; string type;
        Assert.Equal(500, site.Get("/Thumbnails.aspx", null, out body, out type));
        Assert.Contains("IndexOutOfRangeException", Encoding.UTF8.GetString(body));
    }
}
