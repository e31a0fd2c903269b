using System;
using System.IO;
using System.Net;

namespace Gartavan.ImageKit
{
    /// <summary>
    /// FTP transfers of the Win control's file front class: download, upload, delete and rename, of
    /// files or byte arrays, addressed by URL or by host, path and port. Failures set ErrorStatus
    /// and StatusCode; nothing is thrown.
    /// </summary>
    public class Ftp
    {
        public event ProgressEventHandler Progress;

        /// <summary>Anonymous login when null.</summary>
        public ICredentials Credentials { get; set; }
        public IWebProxy Proxy { get; set; }
        public bool Passive { get; set; } = true;
        public FtpStatusCode StatusCode { get; private set; }
        /// <summary>Milliseconds.</summary>
        public int Timeout { get; set; } = 100000;
        public Error ErrorStatus { get; private set; }

        public bool DownloadFile(string remoteAddress, string localFileName) => DownloadFile(Transfer.ToUri(remoteAddress), localFileName);
        public bool DownloadFile(string remoteHost, string remotePath, string localFileName) => DownloadFile(ToUri(remoteHost, remotePath, -1), localFileName);
        public bool DownloadFile(string remoteHost, string remotePath, int remotePort, string localFileName) => DownloadFile(ToUri(remoteHost, remotePath, remotePort), localFileName);
        public bool DownloadFile(Uri remoteAddress, string localFileName)
        {
            byte[] data = DownloadFileToByteArray(remoteAddress);
            // A failed download returns false before Save is called, leaving the status that
            // Request set. A zero-byte remote file is not null, so it is saved as an empty local
            // file.
            return data != null && Transfer.Save(localFileName, data, e => ErrorStatus = e);
        }

        public bool UploadFile(string remoteAddress, string localFileName) => UploadFile(Transfer.ToUri(remoteAddress), localFileName);
        public bool UploadFile(string remoteHost, string remotePath, string localFileName) => UploadFile(ToUri(remoteHost, remotePath, -1), localFileName);
        public bool UploadFile(string remoteHost, string remotePath, int remotePort, string localFileName) => UploadFile(ToUri(remoteHost, remotePath, remotePort), localFileName);
        public bool UploadFile(Uri remoteAddress, string localFileName)
        {
            byte[] data = Transfer.Load(localFileName, e => ErrorStatus = e);
            return data != null && UploadByteArrayToFile(remoteAddress, data);
        }

        public bool DeleteFile(string remoteAddress) => DeleteFile(Transfer.ToUri(remoteAddress));
        public bool DeleteFile(string remoteHost, string remotePath) => DeleteFile(ToUri(remoteHost, remotePath, -1));
        public bool DeleteFile(string remoteHost, string remotePath, int remotePort) => DeleteFile(ToUri(remoteHost, remotePath, remotePort));
        public bool DeleteFile(Uri remoteAddress) => Request(remoteAddress, WebRequestMethods.Ftp.DeleteFile, null, null) != null;

        /// <summary>Renames the remote file to newRemotePath (a name or a path on the same server).</summary>
        public bool RenameFile(string remoteAddress, string newRemotePath) => RenameFile(Transfer.ToUri(remoteAddress), newRemotePath);
        public bool RenameFile(string remoteHost, string oldRemotePath, string newRemotePath) => RenameFile(ToUri(remoteHost, oldRemotePath, -1), newRemotePath);
        public bool RenameFile(string remoteHost, string oldRemotePath, int remotePort, string newRemotePath) => RenameFile(ToUri(remoteHost, oldRemotePath, remotePort), newRemotePath);
        public bool RenameFile(Uri remoteAddress, string newRemotePath) => Request(remoteAddress, WebRequestMethods.Ftp.Rename, null, newRemotePath) != null;

        public byte[] DownloadFileToByteArray(string remoteAddress) => DownloadFileToByteArray(Transfer.ToUri(remoteAddress));
        public byte[] DownloadFileToByteArray(string remoteHost, string remotePath) => DownloadFileToByteArray(ToUri(remoteHost, remotePath, -1));
        public byte[] DownloadFileToByteArray(string remoteHost, string remotePath, int remotePort) => DownloadFileToByteArray(ToUri(remoteHost, remotePath, remotePort));
        public byte[] DownloadFileToByteArray(Uri remoteAddress) => Request(remoteAddress, WebRequestMethods.Ftp.DownloadFile, null, null);

        public bool UploadByteArrayToFile(string remoteAddress, byte[] data) => UploadByteArrayToFile(Transfer.ToUri(remoteAddress), data);
        public bool UploadByteArrayToFile(string remoteHost, string remotePath, byte[] data) => UploadByteArrayToFile(ToUri(remoteHost, remotePath, -1), data);
        public bool UploadByteArrayToFile(string remoteHost, string remotePath, int remotePort, byte[] data) => UploadByteArrayToFile(ToUri(remoteHost, remotePath, remotePort), data);
        /// <summary>
        /// Null data becomes an empty body, because a null body would make Request read the
        /// response as a download instead of sending anything.
        /// </summary>
        public bool UploadByteArrayToFile(Uri remoteAddress, byte[] data) => Request(remoteAddress, WebRequestMethods.Ftp.UploadFile, data ?? new byte[0], null) != null;

        private static Uri ToUri(string host, string path, int port)
        {
            return Transfer.ToUri("ftp://" + host + (port >= 0 ? ":" + port : "") + "/" + (path ?? "").TrimStart('/'));
        }

        /// <summary>Sends one command; returns the downloaded bytes (empty for other commands), or null with ErrorStatus set.</summary>
        private byte[] Request(Uri uri, string method, byte[] body, string renameTo)
        {
            // The status is reset first, so a successful call does not report the previous
            // failure.
            ErrorStatus = Error.ERROR_NONE;
            // For other schemes, WebRequest.Create would build a non-FTP request and the cast
            // below would fail. This check reports InvalidValue instead of CommunicationError.
            if (uri == null || uri.Scheme != Uri.UriSchemeFtp)
            {
                ErrorStatus = Error.InvalidValue;
                return null;
            }
            try
            {
                FtpWebRequest req = (FtpWebRequest)WebRequest.Create(uri);
                req.Method = method;
                req.UsePassive = Passive;
                req.Timeout = Timeout;
                // Binary mode sends image bytes unchanged, whereas ASCII mode could rewrite line
                // endings inside them.
                req.UseBinary = true;
                if (Credentials != null) req.Credentials = Credentials;
                if (Proxy != null) req.Proxy = Proxy;
                if (renameTo != null) req.RenameTo = renameTo;
                if (body != null)
                {
                    // The length has to be set before the request stream is opened.
                    req.ContentLength = body.Length;
                    using (Stream s = req.GetRequestStream())
                    {
                        if (!Transfer.Copy(new MemoryStream(body), s, body.Length, this, Progress))
                        {
                            // A false from Copy is taken as a cancel. Abort ends the request, so
                            // no response is awaited for the partial upload.
                            req.Abort();
                            ErrorStatus = Error.Cancelled;
                            return null;
                        }
                    }
                }
                using (FtpWebResponse resp = (FtpWebResponse)req.GetResponse())
                using (MemoryStream ms = new MemoryStream())
                {
                    // Only commands without a body copy the response. An upload returns an empty
                    // array, which its callers test only for null.
                    if (body == null && !Transfer.Copy(resp.GetResponseStream(), ms, resp.ContentLength, this, Progress))
                    {
                        ErrorStatus = Error.Cancelled;
                        return null;
                    }
                    // StatusCode is updated only after a complete copy, so a cancel leaves the
                    // earlier code in place.
                    StatusCode = resp.StatusCode;
                    return ms.ToArray();
                }
            }
            catch (WebException ex)
            {
                FtpWebResponse resp = ex.Response as FtpWebResponse;
                if (resp != null)
                {
                    StatusCode = resp.StatusCode;
                    resp.Close();
                }
                // No response means a connection, name or timeout failure. Code 550 maps to
                // FileNotFound, 530 to AccessDenied, and any other code to CommunicationError.
                ErrorStatus = resp == null ? Error.CommunicationError
                    : StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable ? Error.FileNotFound
                    : StatusCode == FtpStatusCode.NotLoggedIn ? Error.AccessDenied
                    : Error.CommunicationError;
                return null;
            }
            catch (Exception)
            {
                // Any other failure, such as an I/O error on a stream, also ends as
                // CommunicationError, so no exception reaches the caller.
                ErrorStatus = Error.CommunicationError;
                return null;
            }
        }
    }
}
