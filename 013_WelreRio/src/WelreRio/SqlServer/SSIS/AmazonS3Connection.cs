/*
 * Implements an Amazon S3 client behind the same listing interface used for FTP-style connections,
 * and adds bucket and object calls for S3 work. Settings come from properties or from a
 * semicolon-separated connection string. Each S3 call builds a fresh ThreeSharp configuration from
 * them through BuildConfig, which refuses to run without host, access key and secret. Connect
 * fetches the bucket list once and caches it, and that cache is also the connected flag that
 * GetListing and GetBucketsList check and that Close clears. Paths are read as bucket/key and
 * split by ExtractBucketFromPath. Listings page through S3 results with a marker and turn each key
 * into a nested FileInfo.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Xml;
using Flee.PublicTypes;
using Affirma.ThreeSharp;
using Affirma.ThreeSharp.Model;
using Affirma.ThreeSharp.Query;

#region Amazon Service

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Holds connection settings and the cached bucket list. Listing and the object calls read the
    /// settings at call time, so changing a property affects the next request without reconnecting,
    /// while the cached bucket list stays as fetched.
    /// </summary>
    internal sealed class AmazonS3Connection : IAmazonS3Connection, IFtpClient
    {
        #region Fields

        /// <summary>
        /// Internal so the connection manager can copy it. The ConnectionString getter rewrites it
        /// each time it runs, passwords included, and the setter replaces it verbatim.
        /// </summary>
        internal string m_connectionString;
        private string m_serverHost;
        private bool m_serverSecure;
        private bool m_serverRegularCalling;
        private string m_serverUser;
        private string m_serverPassword;
        /// <summary>
        /// Seconds; multiplied by 1000 when placed on a request's Timeout.
        /// </summary>
        private int m_serverTimeout;
        private string m_proxyHost;
        private int m_proxyPort;
        private string m_proxyUser;
        private string m_proxyPassword;
        /// <summary>
        /// Null means not connected. Connect fills it, with an empty array if the bucket query
        /// fails, and Close sets it back to null. GetListing returns this array itself for a path
        /// with no bucket part.
        /// </summary>
        private IFileInfo[] m_bucketsList;
        private string m_currentFolder;

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults are secure, regular calling, the default host, timeout and proxy port.
        /// Credentials start empty, so BuildConfig throws until a user and password are set.
        /// </summary>
        public AmazonS3Connection()
        {
            m_connectionString = string.Empty;
            m_serverHost = Consts.DefaultServerHost;
            m_serverSecure = true;
            m_serverRegularCalling = true;
            m_serverUser = string.Empty;
            m_serverPassword = string.Empty;
            m_serverTimeout = Consts.DefaultServerTimeout;
            m_proxyHost = string.Empty;
            m_proxyPort = Consts.DefaultProxyPort;
            m_proxyUser = string.Empty;
            m_proxyPassword = string.Empty;

            m_currentFolder = Path.AltDirectorySeparatorChar.ToString();
            
            Utils.EnableStrongTls();
        }
        #endregion

        #region IFtpClient Members
        /// <summary>
        /// Disposing only drops the cached bucket list through Close; each operation opens and
        /// disposes its own request.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Answers through a listing of the parent folder. The path is normalized and the bucket
        /// part is stripped to see whether anything remains; otherwise the entries under the parent
        /// are scanned for one whose FullName equals the path, ignoring case. Folder entries end
        /// with '/', so matching a folder needs the path to carry the same trailing separator.
        /// Returns false when no entry matches.
        /// </summary>
        public bool IsDirectory(string path)
        {
            bool bRes = false;

            path = Utils.GetAltDirectoryPath(path);

            string remainingPath = path; 
            ExtractBucketFromPath(ref remainingPath);

            if( string.IsNullOrEmpty(remainingPath) )
                // We cannot get the test for directory existence at root level, but
                // since the parameter passed refer to a SSIS connection we assume that it is the home
                // directory, and as such, it should exists
                return true;

            // Trailing separators are trimmed first so GetDirectoryName yields the parent and not
            // the folder itself: for bkt/docs/a/ it lists under bkt/docs, which GetListing
            // normalizes again.
            foreach (IFileInfo file in GetListing(Path.GetDirectoryName(path.TrimEnd(Path.AltDirectorySeparatorChar)), true, true))
                if (file.FullName.Equals(path, StringComparison.OrdinalIgnoreCase))
                {
                    bRes = file.IsDirectory;
                    break;
                }
            return bRes;
        }
        
        public long SendFile(string localFile, string remoteFile, bool reportProgress)
        {
            throw new NotImplementedException();
        }

        public long SendStream(Stream stream, string remoteFile, bool reportProgress)
        {
            throw new NotImplementedException();
        }

        public long ReceiveFile(string localFile, string remoteFile, bool reportProgress)
        {
            throw new NotImplementedException();
        }

        public Stream ReceiveStream(string remoteFile)
        {
            throw new NotImplementedException();
        }

        public void SetFileTime(string remoteFile, DateTime MTime)
        {
            throw new NotSupportedException();
        }

        public void CreateDirectory(string dir)
        {
            throw new NotImplementedException();
        }

        public void DeleteDirectory(string dir)
        {
            throw new NotImplementedException();
        }

        public void DeleteFile(string remoteFile)
        {
            throw new NotImplementedException();
        }

        public void RenameFile(string oldRemoteFile, string newRemoteFile)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Plain listing: no folderOnly mode and no filter expression.
        /// </summary>
        public IFileInfo[] GetListing(string path, bool isWildCard, bool recurse)
        {
            return GetListing(path, isWildCard, recurse, false, string.Empty);
        }

        /// <summary>
        /// Lists entries under a bucket/prefix path by calling the bucket-list API repeatedly, with
        /// Prefix set to the key part and Marker set to the last key seen, until S3 reports the
        /// result is not truncated. Each key becomes a FileInfo named bucket/key and then passes
        /// three filters in order: the wildcard name, the folder rules, and an optional FLEE
        /// boolean query. Requires Connect first and throws otherwise.
        /// </summary>
        public IFileInfo[] GetListing(string path, bool isWildCard, bool recurse, bool folderOnly, string query)
        {
            CheckConnected();

            ArrayList files = new ArrayList();

            path = Utils.GetAltDirectoryPath(path);

            string bucket = ExtractBucketFromPath(ref path);
            // A path with no bucket part (null, empty, or starting with '/') returns the cached
            // bucket list unchanged and ignores wildcard, recurse and query.
            if (string.IsNullOrEmpty(bucket))
                return m_bucketsList;

            // Matches every name unless the path ends in a wildcard pattern.
            string name = "*";

            if (isWildCard && Utils.IsWildcard(path))
            {
                name = Path.GetFileName(path).ToUpper();
                path = Utils.GetAltDirectoryPath(Path.GetDirectoryName(path));
                if (path.Length > 0)
                    path = path + Path.AltDirectorySeparatorChar;
            }

            IGenericExpression<bool> exp = null;

            // The expression is compiled once against a blank FileInfo for typing, then evaluated
            // per entry by pointing its Owner at that entry; entries that evaluate false are
            // dropped.
            if (!string.IsNullOrEmpty(query))
                exp = Utils.GetFLEEContext(new AmazonS3Connection.FileInfo()).CompileGeneric<bool>(query);

            // Built per call, so BuildConfig throws here if host, user or password is missing.
            IThreeSharp service = new ThreeSharpQuery(BuildConfig());

            bool bMoreItems = true;
            // The empty marker starts at the first key; afterwards it holds the last key of the
            // previous page, so the next request resumes after it.
            string strMarker = string.Empty;
            while (bMoreItems)
            {
                using (BucketListRequest request = new BucketListRequest(bucket))
                {
                    request.Timeout = ServerTimeout * 1000;
                    request.QueryList.Add(ThreeSharpQueryParameter.QueryString.Marker.AsString(), strMarker);
                    // Prefix limits results to keys that start with the key part, so docs/ also
                    // returns nested keys such as docs/a/b.txt, which are filtered below.
                    request.QueryList.Add(ThreeSharpQueryParameter.QueryString.Prefix.AsString(), path);
                    using (BucketListResponse response = service.BucketList(request))
                    {
                        System.Xml.XmlDocument xmlDoc = response.StreamResponseToXmlDocument();

                        // IsTruncated decides whether another page is fetched; a response without
                        // that element fails here with an exception.
                        bMoreItems = bool.Parse(xmlDoc.SelectSingleNode("/ListBucketResult/IsTruncated").InnerXml);

                        XmlNodeList nodes = xmlDoc.SelectNodes("/ListBucketResult/Contents");
                        foreach (XmlNode node in nodes)
                        {
                            // Assigned before any filtering, so skipped keys still advance the
                            // marker.
                            strMarker = node["Key"].InnerText;
                            if (!folderOnly)
                            {
                                // Outside folderOnly mode only direct children remain: a key with
                                // a '/' after the prefix, other than a final one, is skipped. With
                                // prefix docs/ (length 5), docs/a/b.txt has '/' at 6 and 7 < 12,
                                // so it is dropped; docs/a/ has '/' at 6, but 7 is its length, so
                                // the folder entry stays. In folderOnly mode every key under the
                                // prefix is kept.
                                int idx = strMarker.IndexOf(Path.AltDirectorySeparatorChar, path.Length);
                                if (idx > 0 && idx + 1 < strMarker.Length)
                                    continue;
                            }

                            FileInfo file = new FileInfo();
                            file.FullName = bucket + Path.AltDirectorySeparatorChar + strMarker;
                            // Size and LastModified come straight from the XML; Convert.ToDateTime
                            // parses the timestamp by the current culture's rules.
                            file.Size = Convert.ToInt64(node["Size"].InnerText);
                            file.ModifiedTime = Convert.ToDateTime(node["LastModified"].InnerText);

                            // Matches the last segment (see FileInfo.Name) against the pattern,
                            // with both sides upper-cased.
                            if (Utils.IsWildcardMatch(name, 0, file.Name.ToUpper(), 0))
                            {
                                // A zero-size key ending in '/' is a folder marker.
                                if (file.IsDirectory)
                                {
                                    // When the caller gave a folder without its trailing '/', as
                                    // with prefix docs and key docs/, the prefix gains the '/' so
                                    // the next test recognises the folder's own marker. This also
                                    // moves the position the child filter measures from for later
                                    // keys.
                                    if (strMarker.Equals(path + Path.AltDirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                                        path = path + Path.AltDirectorySeparatorChar;
                                    // The listed folder's own marker is never returned, and other
                                    // folder markers are returned only when recurse is set.
                                    if (!recurse || strMarker.Equals(path, StringComparison.OrdinalIgnoreCase))
                                        continue;
                                }

                                if (exp != null)
                                {
                                    exp.Owner = file;
                                    if (!exp.Evaluate())
                                        continue;
                                }

                                files.Add(file);
                            }
                        }
                    }
                }
            }

            // Returned as a typed IFileInfo array, which is empty when nothing matched.
            return (IFileInfo[])files.ToArray(typeof(IFileInfo));
        }

        public void SetOptions(IDictionary options)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns itself, so callers use this object as the connection. The first call sends one
        /// bucket-list request. Any failure there is caught, including missing settings rejected by
        /// BuildConfig, and leaves an empty bucket list, so IsConnected is true even then. Later
        /// calls return at once while the cache exists.
        /// </summary>
        public object Connect()
        {
            if (IsConnected())
                return this;

            try
            {
                m_bucketsList = GetBucketsListStd();
            }
            catch
            {
                m_bucketsList = new IFileInfo[0];
            }

            return this;
        }

        public void Close()
        {
            // Only Close takes this lock; other members read the cache without it.
            lock (this) // Can be called from Dispose
            {
                if (IsConnected())
                    m_bucketsList = null;
            }
        }

        /// <summary>
        /// Connection state is only whether the bucket list is cached; no network check is made.
        /// </summary>
        public bool IsConnected()
        {
            return m_bucketsList != null;
        }
        #endregion
        #region IAmazonS3Connection Members
        /// <summary>
        /// Names come from the cached list and each keeps its trailing '/', for example bkt/;
        /// throws when not connected.
        /// </summary>
        public string[] GetBucketsList()
        {
            CheckConnected();

            int count = m_bucketsList.Length;
            string[] buckets = new string[count];
            for (int i = 0; i < count; i++)
                buckets[i] = m_bucketsList[i].FullName;
            return buckets;
        }

        /// <summary>
        /// Lists every key in the bucket, nested ones included: folderOnly disables the
        /// direct-children filter and recurse keeps folder markers. Requires Connect. The IFileInfo
        /// array is handed back as object[].
        /// </summary>
        public object[] GetBucketContent(string bucket)
        {
            if (!bucket.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                bucket = bucket + Path.AltDirectorySeparatorChar;

            return GetListing(bucket, false, true, true, string.Empty);
        }

        /// <summary>
        /// Downloads one object and returns the response's DataStream. The request and response are
        /// disposed before returning, and reading and closing the stream are left to the caller.
        /// </summary>
        public object GetObject(string bucket, string key)
        {
            Stream stream = null;

            IThreeSharp service = new ThreeSharpQuery(BuildConfig());
            using (ObjectGetRequest odr = new ObjectGetRequest(bucket, key))
            {
                using (ObjectGetResponse response = service.ObjectGet(odr))
                {
                    stream = response.DataStream;
                    // Uses reflection to set the private _isResponseReady field to true before the
                    // using block disposes the response. The field sits three base types above the
                    // response's runtime type, so this depends on the library's internal layout.
                    response.GetType().BaseType.BaseType.BaseType.InvokeMember("_isResponseReady",
                        BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Instance,
                        null, response, new object[] { true });
                }
            }
            return stream;
        }

        /// <summary>
        /// Uploads a stream, or creates a folder marker when the value is null: the key is
        /// normalized and given a trailing '/', and no body is sent, so key reports becomes
        /// reports/.
        /// </summary>
        public void SendObject(string bucket, string key, object objValue, string strContentType, string strAccessPermissions)
        {
            key = Utils.GetAltDirectoryPath(key);

            if (objValue == null && !key.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                key = key + Path.AltDirectorySeparatorChar;

            IThreeSharp service = new ThreeSharpQuery(BuildConfig());
            using (ObjectAddRequest oar = new ObjectAddRequest(bucket, key))
            {
                if (objValue != null)
                {
                    // objValue must be a Stream, and other types fail this cast. The stream is
                    // made seekable so that Length can size the upload.
                    Stream stream = (Stream)objValue;
                    stream = Utils.GetSeekableStream(stream);
                    oar.DataStream = stream;
                    oar.BytesTotal = stream.Length;

                    // The content type defaults to text/plain and is written through reflection
                    // into the private m_contentType field on the request's base type.
                    if (string.IsNullOrEmpty(strContentType))
                        strContentType = "text/plain";
                    oar.GetType().BaseType.InvokeMember("m_contentType",
                        BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Instance,
                        null, oar, new object[] { strContentType });
                }

                // The access value is sent as the S3 canned-ACL header on every upload, folder
                // markers included.
                oar.Headers.Add("x-amz-acl", strAccessPermissions);

                // The response is only disposed; its content is not read.
                using (service.ObjectAdd(oar))
                {
                }
            }
        }

        /// <summary>
        /// Deletes one key; the response is disposed unread.
        /// </summary>
        public void RemoveObject(string bucket, string key)
        {
            IThreeSharp service = new ThreeSharpQuery(BuildConfig());
            using (ObjectDeleteRequest odr = new ObjectDeleteRequest(bucket, key))
                using (service.ObjectDelete(odr))
                {
                }
        }

        /// <summary>
        /// Copies server-side from one bucket/key to another; the response is disposed unread.
        /// </summary>
        public void CopyObject(string sourceBucket, string sourceKey, string destinationBucket, string destinationKey)
        {
            IThreeSharp service = new ThreeSharpQuery(BuildConfig());
            using (ObjectCopyRequest ocr = new ObjectCopyRequest(sourceBucket, sourceKey, destinationBucket, destinationKey))
                using (service.ObjectCopy(ocr))
                {
                }
        }
        #endregion
        #region Properties
        public string ServerHost
        {
            get { return m_serverHost; }
            set { m_serverHost = value; }
        }

        public bool ServerSecure
        {
            get { return m_serverSecure; }
            set { m_serverSecure = value; }
        }

        public bool ServerRegularCalling
        {
            get { return m_serverRegularCalling; }
            set { m_serverRegularCalling = value; }
        }

        public string ServerUser
        {
            get { return m_serverUser; }
            set { m_serverUser = value; }
        }

        public string ServerPassword
        {
            get { return m_serverPassword; }
            set { m_serverPassword = value; }
        }

        public int ServerTimeout
        {
            get { return m_serverTimeout; }
            set { m_serverTimeout = value; }
        }

        public string ProxyHost
        {
            get { return m_proxyHost; }
            set { m_proxyHost = value; }
        }

        public int ProxyPort
        {
            get { return m_proxyPort; }
            set { m_proxyPort = value; }
        }

        public string ProxyUser
        {
            get { return m_proxyUser; }
            set { m_proxyUser = value; }
        }

        public string ProxyPassword
        {
            get { return m_proxyPassword; }
            set { m_proxyPassword = value; }
        }

        /// <summary>
        /// The getter rebuilds the text from the current properties and returns it without the two
        /// passwords. It also stores a version with SERVERPWD and PROXYPWD appended in
        /// m_connectionString, so code that copies that field, like the connection manager, reads
        /// this getter first to refresh it. The setter stores the text and reparses it through
        /// StoreProperties.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // Form the connection string.
                string connectionString = string.Empty +
                    "CONTACT=" + ServerHost   + ";" +
                    "SERVERSECURE=" + ServerSecure.ToString() + ";" +
                    "SERVERREGULARCALL=" + ServerRegularCalling.ToString() + ";" +
                    "SERVERUSER=" + ServerUser   + ";" +
                    "SERVERTIMEOUT=" + ServerTimeout + ";";
                     connectionString +=
                    "PROXYNAME=" + ProxyHost + ";" +
                    "PROXYPORT=" + ProxyPort + ";" +
                    "PROXYUSER=" + ProxyUser + ";";

                m_connectionString = connectionString +
                    "SERVERPWD=" + ServerPassword + ";" +
                    "PROXYPWD=" + ProxyPassword  + ";";

                // Return the connection string.
                return connectionString;
            }
            set
            {
                // Save the connection string.
                m_connectionString = value;
                // Null is treated as empty. With empty text, StoreProperties takes its argument
                // branch, and with these default arguments every property keeps its current value.
                if (m_connectionString == null)
                    m_connectionString = string.Empty;

                // Set the individual properties.
                StoreProperties(string.Empty, false, true, string.Empty, string.Empty, Consts.DefaultServerTimeout,
                        string.Empty, Consts.DefaultProxyPort, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Non-empty connection text wins. Each keyword is looked up with the current property
        /// value as the fallback, so a keyword missing from the text leaves that property as it
        /// was. The boolean and integer values are converted and throw on text they cannot convert.
        /// </summary>
        private void StoreProperties(string serverHost, bool serverSecure, bool serverRegularCalling,
            string serverUser, string serverPassword, int serverTimeout,
            string proxyHost, int proxyPort, string proxyUser, string proxyPassword)
        {
            // Set the individual properties.
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                ServerHost = Utils.GetParameter(m_connectionString, Res.Connections.ServerHostKeyword,   ServerHost);
                ServerSecure = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Res.Connections.ServerSecureKeyword, ServerSecure));
                ServerRegularCalling = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Res.Connections.ServerRegularCallingKeyword,
                    ServerRegularCalling));
                ServerUser = Utils.GetParameter(m_connectionString, Res.Connections.ServerUserKeyword, ServerUser);
                ServerPassword = Utils.GetParameter(m_connectionString, Res.Connections.ServerPasswordKeyword, ServerPassword);
                ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, Res.Connections.ServerTimeoutKeyword, ServerTimeout));
                ProxyHost = Utils.GetParameter(m_connectionString, Res.Connections.ProxyHostKeyword, ProxyHost);
                ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, Res.Connections.ProxyPortKeyword, ProxyPort));
                ProxyUser = Utils.GetParameter(m_connectionString, Res.Connections.ProxyUserKeyword, ProxyUser);
                ProxyPassword = Utils.GetParameter(m_connectionString, Res.Connections.ProxyPasswordKeyword, ProxyPassword);

                return;
            }

            // Otherwise most arguments replace the property only when they differ from their empty
            // or default value: a serverTimeout of 100, the default, keeps the current timeout,
            // while 30 sets it.
            ServerHost          = string.IsNullOrEmpty(serverHost)          ? ServerHost            : serverHost;
            ServerSecure        = !serverSecure                             ? ServerSecure          : serverSecure;
            ServerRegularCalling = serverRegularCalling ? ServerRegularCalling : serverRegularCalling;
            ServerUser          = string.IsNullOrEmpty(serverUser)          ? ServerUser            : serverUser;
            ServerPassword      = string.IsNullOrEmpty(serverPassword)      ? ServerPassword        : serverPassword;
            ServerTimeout       = (serverTimeout == Consts.DefaultServerTimeout)      ? ServerTimeout         : serverTimeout;
            ProxyHost           = string.IsNullOrEmpty(proxyHost)           ? ProxyHost             : proxyHost;
            ProxyPort           = (proxyPort == Consts.DefaultProxyPort)    ? ProxyPort             : proxyPort;
            ProxyUser           = string.IsNullOrEmpty(proxyUser)           ? ProxyUser             : proxyUser;
            ProxyPassword       = string.IsNullOrEmpty(proxyPassword)       ? ProxyPassword         : proxyPassword;
        }
        #endregion

        #region Utility Functions

        /// <summary>
        /// Checks the required settings in the order host, user, password and reports only the
        /// first missing one in strMessage; returns true when all three are non-empty.
        /// </summary>
        private bool CheckManValues(ref string strMessage)
        {
            bool bRet = false;
            if (string.IsNullOrEmpty(ServerHost))
                strMessage = Res.Connections.InvalidServerHost;
            else if (string.IsNullOrEmpty(ServerUser))
                strMessage = Res.Connections.InvalidServerUser;
            else if (string.IsNullOrEmpty(ServerPassword))
                strMessage = Res.Connections.InvalidServerPwd;
            else
                bRet = true;
            return bRet;
        }

        /// <summary>
        /// Builds a fresh library configuration for each request from the current properties.
        /// Throws a plain Exception with the CheckManValues message when a required value is
        /// missing.
        /// </summary>
        private ThreeSharpConfig BuildConfig()
        {
            string strMsg = string.Empty;
            if (!CheckManValues(ref strMsg))
                throw new Exception(strMsg);

            ThreeSharpConfig config = new ThreeSharpConfig();

            ///	<summary>
            ///	The signature version. This is how S3 will calculate a
            ///	signature; version 1 calculates a signature based on some
            ///	(not all) headers that S3 sees; version 0 calculates a
            ///	signature based on just the date.
            ///	</summary>
            config.SignatureVersion = Affirma.ThreeSharp.ThreeSharpSignatureVersion.OnlyDateInHeader;

            ///	<summary>
            ///	The SHA method to use. SHA1 is encouraged for more security.
            ///	</summary>
            config.SHAMethod = Affirma.ThreeSharp.ThreeSharpSHAMethod.SHA1;

            config.Server = ServerHost;
            config.IsSecure = ServerSecure;
            // Regular calling maps to the library's Regular format; otherwise it uses Subdomain,
            // which places the bucket in the host name.
            config.Format = ServerRegularCalling ? Affirma.ThreeSharp.CallingFormat.Regular : Affirma.ThreeSharp.CallingFormat.Subdomain;
            // The user and password properties serve as the AWS access key ID and secret access
            // key.
            config.AwsAccessKeyID = ServerUser;
            config.AwsSecretAccessKey = ServerPassword;

            config.UserAgent = "Welrerio Amazon Services Client";

            // A proxy is used only when ProxyHost is set; without a proxy user it authenticates
            // with the default credentials.
            if (!string.IsNullOrEmpty(ProxyHost))
            {
                WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
                if (string.IsNullOrEmpty(ProxyUser))
                    proxy.UseDefaultCredentials = true;
                else
                    proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);

                config.Proxy = proxy;
            }

            return config;
        }

        /// <summary>
        /// Guards the listing and bucket calls by throwing a plain Exception with the not-connected
        /// message.
        /// </summary>
        private void CheckConnected()
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);
        }

        /// <summary>
        /// Splits the first segment off as the bucket and leaves the rest in path: bkt/a/b.txt
        /// gives bucket bkt and path a/b.txt; bkt gives bkt and an empty path; /x gives an empty
        /// bucket and path x. Null or empty input returns null and leaves path as it is.
        /// </summary>
        private string ExtractBucketFromPath(ref string path)
        {
            string bucket = null;
            if (string.IsNullOrEmpty(path))
                return bucket;

            int pos = path.IndexOf(Path.AltDirectorySeparatorChar);
            if (pos == -1)
            {
                bucket = path;
                path = string.Empty;
            }
            else
            {
                bucket = path.Substring(0, pos);
                path = path.Substring(pos + 1);
            }

            return bucket;
        }

        /// <summary>
        /// Lists the account's buckets through a bucket-list request with no bucket name. Each
        /// bucket maps to a FileInfo whose name has a trailing '/' and whose time is its
        /// CreationDate. Size stays 0, so each counts as a directory.
        /// </summary>
        private IFileInfo[] GetBucketsListStd()
        {
            ArrayList buckets = new ArrayList();

            IThreeSharp service = new ThreeSharpQuery(BuildConfig());
            using (BucketListRequest request = new BucketListRequest(null))
            {
                request.Timeout = ServerTimeout * 1000;
                using (BucketListResponse response = service.BucketList(request))
                {
                    System.Xml.XmlDocument xmlDoc = response.StreamResponseToXmlDocument();
                    XmlNodeList nodes = xmlDoc.SelectNodes("/ListAllMyBucketsResult/Buckets/Bucket");
                    foreach (XmlNode node in nodes)
                    {
                        FileInfo bucket = new FileInfo();
                        bucket.FullName = node["Name"].InnerXml + Path.AltDirectorySeparatorChar;
                        bucket.ModifiedTime = Convert.ToDateTime(node["CreationDate"].InnerText);
                        buckets.Add(bucket);
                    }
                }
            }

            return (IFileInfo[])buckets.ToArray(typeof(IFileInfo));
        }
        /// <summary>
        /// Listing entry handed out as IFileInfo. FullName is bucket/key, and the other derived
        /// properties come from it and from Size.
        /// </summary>
        private sealed class FileInfo : IFileInfo
        {
            #region Fields
            private string m_name;
            private long m_size;
            private DateTime m_modifiedTime;
            private Stream mContent;
            private string mHash;
            #endregion

            public FileInfo()
            {
            }

            #region Properties
            /// <summary>
            /// Last segment of FullName, keeping a folder's trailing '/': bkt/docs/a.txt gives
            /// a.txt. For bkt/docs/ the first '/' found is at 8, so the search restarts before it,
            /// finds 3, and returns docs/.
            /// </summary>
            public string Name
            {
                get
                {
                    int pos = FullName.LastIndexOf(Path.AltDirectorySeparatorChar);
                    if (FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                        pos = FullName.LastIndexOf(Path.AltDirectorySeparatorChar, pos - 1);
                    return FullName.Substring(pos + 1);
                }
            }

            public string FullName
            {
                get { return m_name; }
                set { m_name = value; }
            }

            public long Size
            {
                get { return m_size; }
                set { m_size = value; }
            }

            public DateTime ModifiedTime
            {
                get { return m_modifiedTime; }
                set { m_modifiedTime = value; }
            }

            /// <summary>
            /// Folder markers are exactly the zero-size entries whose name ends in '/'; a non-empty
            /// object is never a folder, even with that ending.
            /// </summary>
            public bool IsDirectory
            {
                get { return Size == 0 ? FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()) : false; }
            }

            /// <summary>
            /// No separate creation time is kept; ModifiedTime is returned.
            /// </summary>
            public DateTime CreatedTime
            {
                get { return ModifiedTime; }
            }

            public Stream Content
            {
                get
                {
                    return mContent;
                }
                set
                {
                    mContent = value;
                }
            }

            public string Hash
            {
                get
                {
                    return mHash;
                }
                set
                {
                    mHash = value;
                }
            }
            #endregion
        }
        #endregion
        #region Public Static Members and Constants

        /// <summary>
        /// Provides ACCESS to all of the constant values used within this class.
        /// </summary>
        public static class Consts
        {
            /// <summary>
            /// The default Amazon S3 host.
            /// </summary>
            public const string DefaultServerHost = "s3.amazonaws.com";

            /// <summary>
            /// The default server timeout (in seconds).
            /// </summary>
            public const int DefaultServerTimeout = 100;

            /// <summary>
            /// The default proxy port.
            /// </summary>
            public const int DefaultProxyPort = 80;
        }
        #endregion
    }
}
#endregion
