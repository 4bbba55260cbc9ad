// Stand-in for SSIS: the HTTP and FTP client connections that the stock HTTP and FTP connection managers hand out, over System.Net.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace Microsoft.SqlServer.Dts.Runtime
{
    public class HttpClientConnection
    {
        public HttpClientConnection(object connection)
        {
            if (connection is HttpClientConnection other) CopyFrom(other);
            else ServerURL = Convert.ToString(connection);
        }

        public string ServerURL { get; set; }
        public string ServerUserName { get; set; }
        public string ServerPassword { private get; set; }
        public string ServerDomain { get; set; }
        public bool UseServerCredentials { get; set; }
        public bool UseSecureConnection { get; set; }
        public byte[] Certificate { get; set; }
        public string CertificateIdentifier { get; set; }
        public string ProxyURL { get; set; }
        public string ProxyUserName { get; set; }
        public string ProxyPassword { private get; set; }
        public string ProxyDomain { get; set; }
        public bool UseProxy { get; set; }
        public bool UseProxyCredentials { get; set; }
        public string[] ProxyBypassList { get; set; }
        public bool BypassProxyOnLocal { get; set; }
        public int Timeout { get; set; } = 30;
        public int ChunkSize { get; set; } = 1;

        public string GetServerPassword() { return ServerPassword; }
        public string GetProxyPassword() { return ProxyPassword; }

        void CopyFrom(HttpClientConnection o)
        {
            foreach (var p in typeof(HttpClientConnection).GetProperties().Where(p => p.CanWrite))
                p.SetValue(this, p.GetValue(o));
            ServerPassword = o.ServerPassword;
            ProxyPassword = o.ProxyPassword;
        }

        public HttpClientConnection Clone() { return new HttpClientConnection(this); }

        HttpWebRequest Request()
        {
            var request = (HttpWebRequest)WebRequest.Create(ServerURL);
            request.Timeout = Timeout * 1000;
            if (UseServerCredentials)
                request.Credentials = new NetworkCredential(ServerUserName, ServerPassword, ServerDomain);
            if (UseProxy && !string.IsNullOrEmpty(ProxyURL))
            {
                var proxy = new WebProxy(ProxyURL, BypassProxyOnLocal, ProxyBypassList);
                if (UseProxyCredentials)
                    proxy.Credentials = new NetworkCredential(ProxyUserName, ProxyPassword, ProxyDomain);
                request.Proxy = proxy;
            }
            return request;
        }

        public Stream OpenRead() { return Request().GetResponse().GetResponseStream(); }

        public byte[] DownloadData()
        {
            using (var s = OpenRead())
            using (var m = new MemoryStream())
            {
                s.CopyTo(m);
                return m.ToArray();
            }
        }

        public void DownloadFile(string fileName, bool OverwriteDestination)
        {
            if (File.Exists(fileName) && !OverwriteDestination)
                throw new IOException("The file " + fileName + " exists.");
            using (var s = OpenRead())
            using (var f = File.Create(fileName))
                s.CopyTo(f);
        }
    }

    public class FtpClientConnection
    {
        string directory = "/";

        public FtpClientConnection(object connection)
        {
            if (connection is FtpClientConnection o)
            {
                ServerName = o.ServerName; ServerPort = o.ServerPort; ServerUserName = o.ServerUserName; ServerPassword = o.ServerPassword;
                Timeout = o.Timeout; Retries = o.Retries; ChunkSize = o.ChunkSize; UsePassiveMode = o.UsePassiveMode;
            }
            else if (connection is string s && s.Length > 0)
            {
                var parts = s.Split(':');
                ServerName = parts[0];
                if (parts.Length > 1 && int.TryParse(parts[1], out var port)) ServerPort = port;
            }
        }

        public string ServerName { get; set; }
        public int ServerPort { get; set; } = 21;
        public string ServerUserName { get; set; }
        public string ServerPassword { internal get; set; }
        public int Timeout { get; set; } = 60;
        public int Retries { get; set; } = 1;
        public int ChunkSize { get; set; } = 1;
        public bool UsePassiveMode { get; set; }

        FtpWebRequest Request(string path, string method)
        {
            if (!path.StartsWith("/", StringComparison.Ordinal))
                path = directory.TrimEnd('/') + "/" + path;
            var request = (FtpWebRequest)WebRequest.Create(new UriBuilder("ftp", ServerName, ServerPort, path).Uri);
            request.Method = method;
            request.UsePassive = UsePassiveMode;
            request.Timeout = Timeout * 1000;
            request.Credentials = new NetworkCredential(ServerUserName ?? "anonymous", ServerPassword ?? string.Empty);
            return request;
        }

        void Run(string path, string method)
        {
            using (Request(path, method).GetResponse()) { }
        }

        /// <summary>Checks that the server answers a listing of the working directory.</summary>
        public bool Connect()
        {
            Run(directory, WebRequestMethods.Ftp.ListDirectory);
            return true;
        }

        public void Close() { }

        public void SetWorkingDirectory(string path) { directory = path.StartsWith("/", StringComparison.Ordinal) ? path : directory.TrimEnd('/') + "/" + path; }
        public void CreateRemoteDirectory(string remoteDirectoryPath) { Run(remoteDirectoryPath, WebRequestMethods.Ftp.MakeDirectory); }
        public void DeleteRemoteDirectory(string remoteDirectoryPath) { Run(remoteDirectoryPath, WebRequestMethods.Ftp.RemoveDirectory); }

        public void DeleteFiles(string[] remoteFiles)
        {
            foreach (var f in remoteFiles) Run(f, WebRequestMethods.Ftp.DeleteFile);
        }

        /// <summary>Lists the working directory in the Unix long form: a line starting with 'd' is a folder.</summary>
        public void GetListing(out string[] folders, out string[] files)
        {
            var dirs = new List<string>();
            var plain = new List<string>();
            using (var response = Request(directory, WebRequestMethods.Ftp.ListDirectoryDetails).GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var parts = line.Split(new[] { ' ' }, 9, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 9) continue;
                    (line.StartsWith("d", StringComparison.Ordinal) ? dirs : plain).Add(parts[8]);
                }
            }
            folders = dirs.ToArray();
            files = plain.ToArray();
        }

        public void ReceiveFiles(string[] remoteFileNames, string localPath, bool overwrite, bool isTransferAscii)
        {
            foreach (var remote in remoteFileNames)
            {
                var target = Path.Combine(localPath, Path.GetFileName(remote));
                if (File.Exists(target) && !overwrite)
                    throw new IOException("The file " + target + " exists.");
                var request = Request(remote, WebRequestMethods.Ftp.DownloadFile);
                request.UseBinary = !isTransferAscii;
                using (var response = request.GetResponse())
                using (var s = response.GetResponseStream())
                using (var f = File.Create(target))
                    s.CopyTo(f);
            }
        }

        public void SendFiles(string[] localFileNames, string remotePath, bool overwrite, bool isTransferAscii)
        {
            foreach (var local in localFileNames)
            {
                var request = Request(remotePath.TrimEnd('/') + "/" + Path.GetFileName(local), WebRequestMethods.Ftp.UploadFile);
                request.UseBinary = !isTransferAscii;
                using (var s = request.GetRequestStream())
                using (var f = File.OpenRead(local))
                    f.CopyTo(s);
                using (request.GetResponse()) { }
            }
        }
    }
}
