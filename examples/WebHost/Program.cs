// Host program of the example site: Debian's xsp4 does not start on Mono 6.8, so this serves the site
// on 127.0.0.1 with HttpListener and runs every request through ASP.NET in the site's AppDomain.
// Usage: mono bin/WebHost.exe <siteDir> <port>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;

/// <summary>
/// Hosts the site in its own ASP.NET AppDomain and serves it from a single-threaded HttpListener
/// loop.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string site = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
        string prefix = "http://127.0.0.1:" + (args.Length > 1 ? args[1] : "8080") + "/";
        // CreateApplicationHost loads Host in a new AppDomain rooted at the site folder, so this
        // assembly must be loadable from the site's bin folder. The result is a proxy because Host
        // derives from MarshalByRefObject, and every call on it crosses the domain.
        Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", site);
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine(prefix);
        // Requests are handled one at a time: the next GetContext waits until the current response
        // is closed.
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            try
            {
                // An empty array, not null, so the body length is always available to
                // WorkerRequest.
                byte[] body = new byte[0];
                if (request.HasEntityBody)
                {
                    MemoryStream input = new MemoryStream();
                    request.InputStream.CopyTo(input);
                    body = input.ToArray();
                }
                string[] names = request.Headers.AllKeys;
                // Headers travel to the other domain as two parallel string arrays. For a header
                // sent more than once, the indexer returns its values joined by commas.
                string[] values = Array.ConvertAll(names, name => request.Headers[name]);
                // Blocks until ASP.NET has finished the request in the site's domain.
                Reply reply = host.Process(request.HttpMethod, request.RawUrl, names, values, body);
                response.StatusCode = reply.Status;
                for (int i = 0; i < reply.Names.Count; i++)
                {
                    string name = reply.Names[i];
                    // Length and connection headers are left to HttpListener, which sets the
                    // length from ContentLength64 below.
                    if (name == "Content-Length" || name == "Transfer-Encoding" || name == "Connection" || name == "Keep-Alive") continue;
                    response.Headers.Add(name, reply.Values[i]);
                }
                // The whole body is buffered, so its exact length is known before writing.
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                // The error is logged and the client gets status 500.
                response.StatusCode = 500;
            }
            // Runs on both paths and sends the response, so no request is left open.
            response.Close();
        }
    }
}

/// <summary>What ASP.NET answered: status, headers and body, carried back across the AppDomain.</summary>
[Serializable]
public class Reply
{
    /// <summary>
    /// Kept when ASP.NET never calls SendStatus.
    /// </summary>
    public int Status = 200;
    /// <summary>
    /// Names and Values are parallel: one index is one header, and duplicate names are kept.
    /// </summary>
    public List<string> Names = new List<string>();
    public List<string> Values = new List<string>();
    /// <summary>
    /// Filled by Host.Process only after the request has ended.
    /// </summary>
    public byte[] Body;
}

/// <summary>Lives in the site's AppDomain and hands each request to HttpRuntime.</summary>
public class Host : MarshalByRefObject
{
    /// <summary>
    /// A null lease makes the remote Host live forever, so the proxy held by Main does not expire
    /// between requests.
    /// </summary>
    public override object InitializeLifetimeService() { return null; }

    /// <summary>
    /// Builds a worker request that writes into a fresh Reply, runs it through HttpRuntime, and
    /// waits on Done. Processing may finish on another thread, so the output is copied only after
    /// EndOfRequest has fired.
    /// </summary>
    public Reply Process(string verb, string rawUrl, string[] names, string[] values, byte[] body)
    {
        Reply reply = new Reply();
        WorkerRequest wr = new WorkerRequest(verb, rawUrl, names, values, body, reply);
        HttpRuntime.ProcessRequest(wr);
        wr.Done.WaitOne();
        reply.Body = wr.Output.ToArray();
        return reply;
    }
}

/// <summary>
/// Feeds the request that Program collected to ASP.NET and captures the status, headers and body it
/// sends back into the Reply and Output.
/// </summary>
public class WorkerRequest : SimpleWorkerRequest
{
    private readonly string verb, rawUrl, path;
    private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    private readonly byte[] body;
    private readonly Reply reply;
    public readonly MemoryStream Output = new MemoryStream();
    public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);

    /// <summary>
    /// The base gets the path with its leading slashes removed, the text after the first "?" as the
    /// query, and a null writer, since output is captured by the overrides below. For example,
    /// "/app/a.aspx?x=1" gives "app/a.aspx" and "x=1".
    /// </summary>
    public WorkerRequest(string verb, string rawUrl, string[] names, string[] values, byte[] body, Reply reply)
        : base(rawUrl.Split('?')[0].TrimStart('/'), rawUrl.Contains("?") ? rawUrl.Substring(rawUrl.IndexOf('?') + 1) : "", TextWriter.Null)
    {
        this.verb = verb;
        this.rawUrl = rawUrl;
        // Unlike the page given to the base, this path keeps its leading slash.
        this.path = rawUrl.Split('?')[0];
        // Header names compare without case, and a later duplicate name overwrites an earlier one.
        for (int i = 0; i < names.Length; i++) headers[names[i]] = values[i];
        this.body = body;
        this.reply = reply;
    }

    public override string GetHttpVerbName() { return verb; }
    public override string GetUriPath() { return path; }
    public override string GetRawUrl() { return rawUrl; }
    public override string GetKnownRequestHeader(int index)
    {
        string value;
        // Known headers are looked up by their standard name, and null means the header was not
        // sent.
        return headers.TryGetValue(GetKnownRequestHeaderName(index), out value) ? value : null;
    }
    public override string GetUnknownRequestHeader(string name)
    {
        string value;
        return headers.TryGetValue(name, out value) ? value : null;
    }
    public override string[][] GetUnknownRequestHeaders()
    {
        List<string[]> list = new List<string[]>();
        foreach (KeyValuePair<string, string> h in headers)
            if (GetKnownRequestHeaderIndex(h.Key) < 0) list.Add(new string[] { h.Key, h.Value });
        return list.ToArray();
    }
    public override byte[] GetPreloadedEntityBody() { return body; }
    public override int GetPreloadedEntityBodyLength() { return body.Length; }
    /// <summary>
    /// The whole body is preloaded, so ASP.NET never needs ReadEntityBody, which reports nothing
    /// left to read.
    /// </summary>
    public override bool IsEntireEntityBodyIsPreloaded() { return true; }
    public override int GetTotalEntityBodyLength() { return body.Length; }
    public override int ReadEntityBody(byte[] buffer, int size) { return 0; }
    /// <summary>
    /// Only the code is kept; the description text is dropped.
    /// </summary>
    public override void SendStatus(int statusCode, string statusDescription) { reply.Status = statusCode; }
    /// <summary>
    /// Known response headers are turned into their names and stored like any other.
    /// </summary>
    public override void SendKnownResponseHeader(int index, string value) { SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value); }
    public override void SendUnknownResponseHeader(string name, string value) { reply.Names.Add(name); reply.Values.Add(value); }
    public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }
    public override void SendResponseFromFile(string filename, long offset, long length)
    {
        using (FileStream f = File.OpenRead(filename))
        {
            f.Seek(offset, SeekOrigin.Begin);
            // A negative length means up to the end of the file. For example, a 1000-byte file
            // with offset 200 and length -1 gives 800 bytes.
            byte[] data = new byte[length < 0 ? f.Length - offset : length];
            int read = f.Read(data, 0, data.Length);
            // Only the bytes that one Read actually returned are written.
            Output.Write(data, 0, read);
        }
    }
    /// <summary>
    /// Releases Host.Process, which is waiting on Done.
    /// </summary>
    public override void EndOfRequest() { Done.Set(); }
}
