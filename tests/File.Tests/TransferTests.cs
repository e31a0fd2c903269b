using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Gartavan.ImageKit;
using Xunit;

public class TransferTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "iktransfer-" + Guid.NewGuid().ToString("N"));
    private readonly byte[] payload = new byte[200000];

    public TransferTests()
    {
        Directory.CreateDirectory(dir);
        new Random(4).NextBytes(payload);
    }

    public void Dispose() { Directory.Delete(dir, true); }

    private static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // A small HTTP server on 127.0.0.1: GET, PUT and DELETE on an in-memory store of paths.
    private static HttpListener HttpServer(int port, Dictionary<string, byte[]> store)
    {
        HttpListener http = new HttpListener();
        http.Prefixes.Add($"http://127.0.0.1:{port}/");
        http.Start();
        new Thread(() =>
        {
            while (http.IsListening)
            {
                HttpListenerContext c;
                try { c = http.GetContext(); } catch (Exception) { return; }
                string key = c.Request.Url.AbsolutePath;
                byte[] body;
                lock (store)
                {
                    if (c.Request.HttpMethod == "PUT")
                    {
                        MemoryStream ms = new MemoryStream();
                        c.Request.InputStream.CopyTo(ms);
                        store[key] = ms.ToArray();
                        c.Response.StatusCode = 201;
                    }
                    else if (!store.ContainsKey(key)) c.Response.StatusCode = 404;
                    else if (c.Request.HttpMethod == "DELETE") store.Remove(key);
                    body = c.Request.HttpMethod == "GET" && store.ContainsKey(key) ? store[key] : new byte[0];
                }
                c.Response.ContentLength64 = body.Length;
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return http;
    }

    [Fact]
    public void HttpUploadDownloadAndDelete()
    {
        int port = FreePort();
        Dictionary<string, byte[]> store = new Dictionary<string, byte[]>();
        HttpListener server = HttpServer(port, store);
        try
        {
            Http h = new Http();
            int reports = 0;
            h.Progress += (s, e) => reports++;
            Assert.True(h.UploadByteArrayToFile($"http://127.0.0.1:{port}/up/a.bin", payload));
            Assert.Equal(payload, store["/up/a.bin"]);

            string local = Path.Combine(dir, "down.bin");
            Assert.True(h.DownloadFile("http", $"127.0.0.1:{port}", "up/a.bin", local));
            Assert.Equal(payload, File.ReadAllBytes(local));
            Assert.True(reports > 1);

            Assert.True(h.DeleteFile(new Uri($"http://127.0.0.1:{port}/up/a.bin")));
            Assert.Null(h.DownloadFileToByteArray($"http://127.0.0.1:{port}/up/a.bin"));
            Assert.Equal(HttpStatusCode.NotFound, h.StatusCode);
            Assert.Equal(Error.FileNotFound, h.ErrorStatus);
            Assert.False(h.UploadFile($"http://127.0.0.1:{port}/x", Path.Combine(dir, "missing")));
            Assert.Equal(Error.FileNotFound, h.ErrorStatus);
        }
        finally
        {
            server.Close();
        }
    }

    [Fact]
    public void FtpUploadDownloadRenameAndDelete()
    {
        int port = FreePort();
        string root = Path.Combine(dir, "ftp");
        Directory.CreateDirectory(root);
        Process server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
            $"-m pyftpdlib -i 127.0.0.1 -p {port} -w -d {root}") { UseShellExecute = false, RedirectStandardError = true });
        try
        {
            server.ErrorDataReceived += (s, e) => { };
            server.BeginErrorReadLine();
            WaitForPort(port);
            string local = Path.Combine(dir, "a.bin");
            File.WriteAllBytes(local, payload);

            Ftp f = new Ftp();
            Assert.True(f.UploadFile("127.0.0.1", "a.bin", port, local), f.ErrorStatus.ToString());
            Assert.Equal(payload, File.ReadAllBytes(Path.Combine(root, "a.bin")));
            Assert.True(f.RenameFile("127.0.0.1", "a.bin", port, "b.bin"));
            Assert.Equal(payload, f.DownloadFileToByteArray($"ftp://127.0.0.1:{port}/b.bin"));
            Assert.True(f.DeleteFile("127.0.0.1", "b.bin", port));
            Assert.False(File.Exists(Path.Combine(root, "b.bin")));

            Assert.Null(f.DownloadFileToByteArray("127.0.0.1", "b.bin", port));
            Assert.Equal(Error.FileNotFound, f.ErrorStatus);
        }
        finally
        {
            server.Kill();
            server.WaitForExit();
        }
    }

    private static void WaitForPort(int port)
    {
        for (int i = 0; i < 100; i++)
        {
            try { using (new TcpClient("127.0.0.1", port)) return; }
            catch (SocketException) { Thread.Sleep(100); }
        }
        throw new TimeoutException("FTP server did not start");
    }
}
