/*
 * Copies the example site into a fresh temp folder, picks a free loopback port, starts the host
 * under mono inside that copy, and takes the site root from the first line the host prints. Get
 * then sends requests to that root and hands back error statuses such as 500 instead of throwing.
 * Dispose stops the host and deletes the copy. Root is set only once the host has printed, so the
 * constructor must finish before any Get.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// A copy of the example site in a temp folder, served by its own host (examples/WebHost) under
/// mono on 127.0.0.1 and a free port, for the whole test class.
/// </summary>
public sealed class SiteFixture : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "ikweb-" + Guid.NewGuid().ToString("N"));
    public readonly string Root;
    private readonly Process host;

    public SiteFixture()
    {
        string repo = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(repo, "ImageKit.sln"))) repo = Path.GetDirectoryName(repo.TrimEnd('/'));
        Copy(Path.Combine(repo, "examples", "web"), Dir);
        // Binding to port 0 makes the OS pick a free port. The listener is stopped at once so the
        // host can bind the same number.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        host = Process.Start(new ProcessStartInfo("mono", "bin/WebHost.exe . " + port)
        {
            WorkingDirectory = Dir, UseShellExecute = false, RedirectStandardOutput = true
        });
        // Blocks until the host writes its first line. The trailing slash is trimmed so that paths
        // starting with "/" join without a double slash.
        Root = host.StandardOutput.ReadLine().TrimEnd('/');
    }

    private static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
    }

    /// <summary>GET of a site path; returns the status and fills body and content type.</summary>
    public int Get(string path, CookieContainer cookies, out byte[] body, out string contentType)
    {
        // Paths scraped from src attributes keep their HTML-encoded "&amp;", which must become "&"
        // again to separate query parameters.
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Root + path.Replace("&amp;", "&"));
        request.CookieContainer = cookies;
        HttpWebResponse response;
        try { response = (HttpWebResponse)request.GetResponse(); }
        catch (WebException e) { response = (HttpWebResponse)e.Response; }
        using (response)
        using (MemoryStream m = new MemoryStream())
        {
            response.GetResponseStream().CopyTo(m);
            body = m.ToArray();
            contentType = response.ContentType;
            return (int)response.StatusCode;
        }
    }

    public void Dispose()
    {
        // Kill runs only on a host still running, because Kill on an exited process throws.
        if (!host.HasExited) host.Kill();
        host.Dispose();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
