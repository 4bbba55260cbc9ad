/*
 * Implements an Amazon S3 client behind FTP-style listing and working-directory calls, using the
 * ThreeSharp library for the HTTP requests. Settings live in plain fields, can be loaded from a
 * semicolon-separated connection string through _Construct, and are turned into a fresh ThreeSharp
 * configuration by _GetConfig on every request, which first checks that host, key ID and secret
 * are set. Connect caches the account's buckets, and that cache doubles as the connected flag:
 * GetListing and GetBucketsList throw until Connect has run, while GetObject, SendObject,
 * RemoveObject and CopyObject do not check it. Paths are read as "bucket/key", split at the first
 * forward slash, and zero-size keys ending in a slash are treated as folders.
 */
using System;
using System.Net;
using System.Xml;
using System.Xml.Schema;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Web;

namespace WelreRio.SqlServer.SSIS
{
	internal class AmazonS3Connection : WelreRio.SqlServer.SSIS.IAmazonS3Connection, IFtpClient, IDisposable
	{		
		#region Members

		/// <summary>
		/// Holds the text last given to the ConnectionString setter, or, after the getter runs, the
		/// getter's text with both passwords appended; the connection manager copies this field
		/// rather than the property into each new connection.
		/// </summary>
		internal string		m_connectionString;

		// server
		private string	m_serverHost;
		private bool	m_serverSecure;	
		private bool	m_serverRegularCalling;	
		private string	m_serverUser;
		private string	m_serverPwd;
		private int		m_serverTimeout;

		// proxy
		private string	m_proxyHost;
		private int		m_proxyPort;
		private string	m_proxyUser;
		private string	m_proxyPwd;

		/// <summary>
		/// Buckets fetched by Connect, each a FileInfo whose FullName ends in a slash; null means
		/// not connected, and an empty array is what a failed fetch leaves.
		/// </summary>
		private IFileInfo[]	m_bucketsList;

		/// <summary>
		/// Working directory in forward-slash form; it starts as "/" and SetWorkingDirectory keeps
		/// a trailing slash on it.
		/// </summary>
		private string		m_currentDirectory;

		#endregion

		#region Constants

		public class Consts
		{
			public const string DefaultServerHost			= "s3.amazonaws.com";
			/// <summary>
			/// In seconds; requests multiply ServerTimeout by 1000, so the default gives a 100000
			/// ms request timeout.
			/// </summary>
			public const int	DefaultServerTimeout		= 100;
			public const int	DefaultProxyPort			= 80;
		}

		#endregion

		#region IAmazonS3Connection

		public AmazonS3Connection()
		{
			m_connectionString	= string.Empty;
			
			m_serverHost		= Consts.DefaultServerHost;
			m_serverSecure		= true;
			m_serverRegularCalling= true;
			m_serverUser		= string.Empty;
			m_serverPwd			= string.Empty;
			m_serverTimeout		= Consts.DefaultServerTimeout;

			m_proxyHost			= string.Empty;
			m_proxyPort			= Consts.DefaultProxyPort;
			m_proxyUser			= string.Empty;
			m_proxyPwd			= string.Empty;

			m_currentDirectory	= Path.AltDirectorySeparatorChar.ToString();

			// Called on every construction, before this instance builds any request.
			Utils.EnableStrongTls();
		}

		#endregion

		#region IDisposable

		public void Dispose()
		{
			// Dispose only drops the cached bucket list through Close; each operation builds and
			// disposes its own request and response.
			Close();
		}

		#endregion

		#region IFtpClient

		public void SetWorkingDirectory(string path)
		{
			// Replaces the directory when it is still the root or already contains the new path,
			// otherwise appends: "/" then "bucket/dir" gives "bucket/dir/", and a following "sub"
			// gives "bucket/dir/sub/".
			if (m_currentDirectory == Path.AltDirectorySeparatorChar.ToString() ||
				m_currentDirectory.Contains(path) )
				m_currentDirectory = path;
			else
				m_currentDirectory += path;

			// Keeps the trailing slash that the append above relies on to join segments.
			if (!m_currentDirectory.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				m_currentDirectory += Path.AltDirectorySeparatorChar;
		}

		public string GetWorkingDirectory()
		{
			return m_currentDirectory;
		}

		public bool IsDirectory(string path) 
		{
			bool isDirectory = false;

			// Lists with wildcards and directories included; only the first returned entry
			// decides, and an empty listing or a non-folder first entry yields false.
			IFileInfo[] fileInfos = GetListing(path, true, true);

			if (fileInfos.Length > 0)
				isDirectory = fileInfos[0].IsDirectory;

			return isDirectory;
		}

		/// <summary>
		/// The FTP transfer and file-management members all throw NotSupportedException; S3 objects
		/// are moved with GetObject, SendObject, RemoveObject and CopyObject.
		/// </summary>
		public long SendFile(string src, string dest, bool overwrite)
		{
			throw new NotSupportedException();
		}

		public long SendStream(object src, string dest, bool overwrite)
		{
			throw new NotSupportedException();
		}

		public long ReceiveFile(string src, string dest, bool overwrite)
		{
			throw new NotSupportedException();
		}

		public object ReceiveStream(string src)
		{
			throw new NotSupportedException();
		}

		public void SetFileTime(string file, DateTime time)
		{
			throw new NotSupportedException();
		}

		public void CreateDirectory(string directory)
		{
			throw new NotSupportedException();
		}

		public void DeleteDirectory(string directory)
		{
			throw new NotSupportedException();
		}

		public void DeleteFile(string file)
		{
			throw new NotSupportedException();
		}

		public void RenameFile(string oldFile, string newFile)
		{
			throw new NotSupportedException();
		}

		public IFileInfo[] GetListing(string path, bool isWildcard, bool includeDir)
		{
			return GetListing(path, isWildcard, includeDir, false, string.Empty);
		}

		public IFileInfo[] GetListing(string path, bool isWildcard, bool includeDir, bool recursive, string filter)
		{
			// Throws unless Connect has filled the bucket cache.
			_CheckConnected();

			ArrayList fileInfoList = new ArrayList();

			// Splits off the bucket and leaves the key prefix in path, e.g. "logs/2020/a*.txt"
			// gives bucket "logs" and path "2020/a*.txt"; with no slash or an empty path there is
			// no bucket, and the cached bucket list is returned as is, with no wildcard or filter
			// applied.
			string bucket = _GetBucket(ref path);

			if (string.IsNullOrEmpty(bucket))
				return m_bucketsList;

			string wildcard = "*";

			// The file part becomes an upper-case wildcard matched against each entry's Name and
			// the directory part becomes the listing prefix; GetDirectoryName yields backslashes
			// on Windows, so they are turned back into forward slashes, e.g. "2020/a*.txt" gives
			// wildcard "A*.TXT" and prefix "2020/".
			if( isWildcard && Utils.IsWildcard(path))
			{
				wildcard = Path.GetFileName(path).ToUpper();
				path = Path.GetDirectoryName(path).Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
				if (path.Length > 0)
					path += Path.AltDirectorySeparatorChar;
			}

			Ciloci.Flee.IGenericExpression<bool> filterExpression	= null;

			// The filter is compiled once against a FileInfo context and rebound to each entry
			// through Owner below.
			if (!string.IsNullOrEmpty(filter))
			{
				Ciloci.Flee.ExpressionContext filterContext = Utils.GetFLEEContext(new FileInfo());
				filterExpression = filterContext.CompileGeneric<bool>(filter);
			}

			Affirma.ThreeSharp.IThreeSharp client = new Affirma.ThreeSharp.Query.ThreeSharpQuery(_GetConfig());

			bool isTruncated = true;
			string marker = string.Empty;

			// S3 returns keys in pages; each request starts after marker, the last key seen, and
			// the loop ends when IsTruncated is false.
			while (isTruncated)
			{
				using (Affirma.ThreeSharp.Model.BucketListRequest request = new Affirma.ThreeSharp.Model.BucketListRequest(bucket))
				{
					// ServerTimeout is in seconds; the request expects milliseconds.
					request.Timeout = ServerTimeout * 1000;

					request.QueryList.Add("marker", marker);
					request.QueryList.Add("prefix", path);

					using (Affirma.ThreeSharp.Model.BucketListResponse response = client.BucketList(request))
					{
						XmlDocument responseDocument = response.StreamResponseToXmlDocument();

						isTruncated = bool.Parse(responseDocument.SelectSingleNode("//*[local-name()='IsTruncated']").InnerXml);

						XmlNodeList contentNodes = responseDocument.SelectNodes("//*[local-name()='Contents']");
						
						foreach (XmlNode contentNode in contentNodes)
						{
							// Marker is updated for every key, including those skipped below, so
							// the next page starts after the last key of this one.
							marker = contentNode["Key"].InnerText;

							// ignore nested directories
							if (!recursive)
							{
								// Without recursion a key is skipped when a slash follows the
								// prefix anywhere but at its end: with prefix "2020/",
								// "2020/b/c.txt" has a slash at 6 and 7 < 12, so it is skipped,
								// while the folder key "2020/b/" is kept because 7 equals its
								// length.
								int indexOfDirectorySeparator = marker.IndexOf(Path.AltDirectorySeparatorChar, path.Length);
								if (indexOfDirectorySeparator > 0 && 
									indexOfDirectorySeparator + 1 < marker.Length)
									continue;
							}

							FileInfo fi = new FileInfo();
							// FullName is bucket plus key, the same form the bucket-list entries
							// use, so Name and IsDirectory work alike on both.
							fi.FullName = bucket + Path.AltDirectorySeparatorChar + marker;
							fi.Size = Convert.ToInt64(contentNode["Size"].InnerText);
							fi.ModifiedTime = Convert.ToDateTime(contentNode["LastModified"].InnerText);

							// Matching is done on the upper-cased Name, so wildcards ignore case.
							if (Utils.IsWildcardMatch(wildcard, 0, fi.Name.ToUpper(), 0))
							{
								if(fi.IsDirectory)
								{
									// A key equal to the prefix plus a slash is the folder being
									// listed; path gains that slash, which also changes the prefix
									// sent with later pages and the nesting check above, and the
									// folder itself is then skipped, as are all folders when
									// includeDir is false.
									if (marker == path + Path.AltDirectorySeparatorChar)
										path += Path.AltDirectorySeparatorChar;

									if (!includeDir || marker == path)
										continue;
								}

								if (filterExpression != null)
								{
									// Binds the entry so the compiled expression reads its
									// properties.
									filterExpression.Owner = fi;
									if (!filterExpression.Evaluate())
										continue;
								}

								fileInfoList.Add(fi);
							}
						}
					}
				}
			}

			return (IFileInfo[])fileInfoList.ToArray(typeof(IFileInfo));
		}

		public object Connect()
		{
			// Calling Connect again while connected does not refresh the bucket cache.
			if (IsConnected())
				return this;

			try
			{
				// Any failure, including missing credentials from _GetConfig, leaves an empty but
				// non-null list, so the connection still counts as connected and a bucket-less
				// listing returns nothing.
				m_bucketsList = _GetBucketsList();
			}
			catch
			{
				m_bucketsList = new IFileInfo[0];
			}
			
			return this;
		}

		public void Close()
		{
			// Clearing the cache is what marks the connection closed.
			lock (this)
			{
				if (IsConnected())
				{
					m_bucketsList = null;
				}
			}
		}

		public bool IsConnected()
		{
			return m_bucketsList != null;
		}

		public string[] GetBucketsList()
		{
			_CheckConnected();

			// Names are returned as cached, each with its trailing slash.
			int count = m_bucketsList.Length;
			string[] bucketList = new string[count];

			for (int i = 0; i < count; i++)
			{
				bucketList[i] = m_bucketsList[i].FullName;
			}

			return bucketList;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="bucket"></param>
		/// <returns>array of IS3Object</returns>
		public object[] GetBucketContent(string bucket)
		{
			// The trailing slash makes _GetBucket find a separator and leave an empty prefix, so
			// the whole bucket is listed recursively, folders included.
			if (!bucket.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				bucket += Path.AltDirectorySeparatorChar;

			return GetListing(bucket, false, true, true, string.Empty);
		}

		public object GetObject(string bucket, string name)
		{
			Stream dataStream = null;
			
			Affirma.ThreeSharp.IThreeSharp client = new Affirma.ThreeSharp.Query.ThreeSharpQuery(_GetConfig());

			using (Affirma.ThreeSharp.Model.ObjectGetRequest request = new Affirma.ThreeSharp.Model.ObjectGetRequest(bucket, name))
			{
				using (Affirma.ThreeSharp.Model.ObjectGetResponse response = client.ObjectGet(request))
				{
					// The response's data stream is kept and returned; before the using blocks
					// dispose the response and request, the non-public isDisposed field on the
					// response's third base type is set to true through reflection.
					dataStream = response.DataStream;
					response.GetType().BaseType.BaseType.BaseType.InvokeMember(
						"isDisposed",
						System.Reflection.BindingFlags.Instance |
						System.Reflection.BindingFlags.NonPublic |
						System.Reflection.BindingFlags.SetField, 
						null, 
						response, 
						new object[] { true });
				}
			}

			return dataStream;
		}

		public void SendObject(string bucket, string name, object obj, string contentType, string acl)
		{			
			// AWS decides wether the object is a folder or not by the trailing slash. If source is null and there
			// is no slash, AWS implicitly appends slash to the file thus creating a folder instead of object.
			if (obj == null && !name.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				name += Path.AltDirectorySeparatorChar;

			Affirma.ThreeSharp.IThreeSharp client = new Affirma.ThreeSharp.Query.ThreeSharpQuery(_GetConfig());

			using (Affirma.ThreeSharp.Model.ObjectAddRequest request = new Affirma.ThreeSharp.Model.ObjectAddRequest(bucket, name))
			{
				// non-null object requested
				if (obj != null)
				{
					// is the incoming stream supported by the lib out of the box?
					Stream sourceStream = (Stream)obj;

					// Streams other than FileStream and MemoryStream are copied into a
					// MemoryStream and closed, so BytesTotal can read Length; the copy is rewound
					// to its start before use.
					if (!(sourceStream is System.IO.FileStream) &&
						!(sourceStream is System.IO.MemoryStream))
					{
						// what stream should hold the copy?
						Stream destinationStream = new MemoryStream();

						// copy the content of the source stream into the destination
						Utils.CopyStream(sourceStream, destinationStream);
						sourceStream.Close();
				
						// return the stream to the initial position
						destinationStream.Seek(0, SeekOrigin.Begin);

						sourceStream = destinationStream;
					}

					request.DataStream = sourceStream;
					request.BytesTotal = sourceStream.Length;

					// respect the content type
					if (string.IsNullOrEmpty(contentType))
						contentType = "text/plain";

					// The content type, text/plain when none is given, is written through
					// reflection into the non-public contentType field on the request's base type;
					// a null obj sends no body and sets no content type.
					request.GetType().BaseType.InvokeMember(
						"contentType",
						System.Reflection.BindingFlags.Instance |
						System.Reflection.BindingFlags.NonPublic |
						System.Reflection.BindingFlags.SetField, 
						null, 
						request, 
						new object[] { contentType });
				}

				// The ACL header is added on every upload, folder markers included, with acl
				// passed unchanged.
				request.Headers.Add("x-amz-acl", acl);

				using (Affirma.ThreeSharp.Model.ObjectAddResponse response = client.ObjectAdd(request))
				{
				}
			}
		}

		public void RemoveObject(string bucket, string name)
		{
			Affirma.ThreeSharp.IThreeSharp client = new Affirma.ThreeSharp.Query.ThreeSharpQuery(_GetConfig());

			using (Affirma.ThreeSharp.Model.ObjectDeleteRequest request = new Affirma.ThreeSharp.Model.ObjectDeleteRequest(bucket, name))
			{
				using (Affirma.ThreeSharp.Model.ObjectDeleteResponse response = client.ObjectDelete(request))
				{
				}
			}
		}

		public void CopyObject(string srcBucket, string srcName, string destBucket, string destName)
		{
			Affirma.ThreeSharp.IThreeSharp client = new Affirma.ThreeSharp.Query.ThreeSharpQuery(_GetConfig());

			using (Affirma.ThreeSharp.Model.ObjectCopyRequest request = new Affirma.ThreeSharp.Model.ObjectCopyRequest(srcBucket, srcName, destBucket, destName))
			{
				using (Affirma.ThreeSharp.Model.ObjectCopyResponse response = client.ObjectCopy(request))
				{
				}
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the value of the S3 server host name
		/// </summary>
		public string ServerHost
		{
			get { return m_serverHost; }
			set { m_serverHost = value; }
		}

		/// <summary>
		/// Gets or sets the security protocol being used. True = SSL
		/// </summary>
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

		/// <summary>
		/// Gets or sets the value of the S3 username to use for authentication
		/// </summary>
		public string ServerUser
		{
			get { return m_serverUser; }
			set { m_serverUser = value; }
		}

		/// <summary>
		/// Gets or sets the value of the S3 password to use for authentication
		/// </summary>
		public string ServerPassword
		{
			get { return m_serverPwd; }
			set { m_serverPwd = value; }
		}

		/// <summary>
		/// Gets or sets the value of the server connection timeout in seconds
		/// </summary>
		public int ServerTimeout
		{
			get { return m_serverTimeout; }
			set { m_serverTimeout = value; }
		}

		/// <summary>
		/// Gets or sets the value of the proxy server host name
		/// </summary>
		public string ProxyHost
		{
			get { return m_proxyHost; }
			set { m_proxyHost = value; }
		}

		/// <summary>
		/// Gets or sets the value of the proxy port
		/// </summary>
		public int ProxyPort
		{
			get { return m_proxyPort; }
			set { m_proxyPort = value; }
		}

		/// <summary>
		/// Gets or sets the value of the proxy user name
		/// </summary>
		public string ProxyUser
		{
			get { return m_proxyUser; }
			set { m_proxyUser = value; }
		}

		/// <summary>
		/// Gets or sets the value of the proxy password
		/// </summary>
		public string ProxyPassword
		{
			get { return m_proxyPwd; }
			set { m_proxyPwd = value; }
		}

		/// <summary>
		/// Gets or sets the value of the connection string
		/// </summary>
		public string ConnectionString
		{
			get
			{
				// The returned string leaves out both passwords, while m_connectionString is
				// refreshed to the same text with ServerPassword and ProxyPassword appended; bools
				// print as True or False, which Convert.ToBoolean reads back in _Construct.
				string connection =
					"ServerHost="	  + this.ServerHost				+ ";" +
					"ServerSecure="   + this.ServerSecure			+ ";" +
					"ServerRegularCalling="	+ this.ServerRegularCalling + ";" +
					"ServerUser="	  + this.ServerUser				+ ";" +
					"ServerTimeout="  + this.ServerTimeout			+ ";" +
					"ProxyHost="	  + this.ProxyHost				+ ";" +
					"ProxyPort="	  + this.ProxyPort				+ ";" +
					"ProxyUser="	  + this.ProxyUser				+ ";";

				m_connectionString = connection;				

				m_connectionString += 
					"ServerPassword=" + this.ServerPassword + ";"+
					"ProxyPassword="  + this.ProxyPassword  + ";";

				return connection;
			}
			set
			{
				m_connectionString = value;

				if (m_connectionString == null)
					m_connectionString = string.Empty;

				// With a non-empty string each setting is read from it; with an empty or null one,
				// these arguments are exactly the values _Construct treats as not given, so every
				// setting stays as it was.
				_Construct(
					string.Empty,
					false,
					true,
					string.Empty,
					string.Empty,
					Consts.DefaultServerTimeout,
					string.Empty,
					Consts.DefaultProxyPort,
					string.Empty,
					string.Empty);
			}
		}

		#endregion

		#region Helpers

		private void _Construct(
			string	serverHost,
			bool	serverSecure,
			bool	serverRegularCalling,
			string	serverUser,
			string	serverPwd,
			int		serverTimeout,
			string	proxyHost,
			int		proxyPort,
			string	proxyUser,
			string	proxyPwd)
		{
			// Each Utils.GetParameter call gets the current property value as its third argument;
			// boolean and integer settings pass through Convert, which throws FormatException on
			// text it cannot parse.
			if (!string.IsNullOrEmpty(m_connectionString))
			{
				ServerHost			= Utils.GetParameter(m_connectionString, "ServerHost",			ServerHost);
				ServerSecure		= Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ServerSecure",			ServerSecure));
				ServerRegularCalling = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ServerRegularCalling", ServerRegularCalling));
				ServerUser			= Utils.GetParameter(m_connectionString, "ServerUser",			ServerUser);
				ServerPassword		= Utils.GetParameter(m_connectionString, "ServerPassword",		ServerPassword);
				ServerTimeout		= Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout",		ServerTimeout));
				ProxyHost			= Utils.GetParameter(m_connectionString, "ProxyHost",			ProxyHost);
				ProxyPort			= Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort",			ProxyPort));
				ProxyUser			= Utils.GetParameter(m_connectionString, "ProxyUser",			ProxyUser);
				ProxyPassword		= Utils.GetParameter(m_connectionString, "ProxyPassword",		ProxyPassword);
			}
			else
			{
				ServerHost			= string.IsNullOrEmpty(serverHost)	? ServerHost		: serverHost;
				ServerSecure		= (!serverSecure)					? ServerSecure		: serverSecure;
				ServerRegularCalling= (serverRegularCalling)			? ServerRegularCalling : serverRegularCalling;
				ServerUser			= string.IsNullOrEmpty(serverUser)	? ServerUser		: serverUser;
				ServerPassword		= string.IsNullOrEmpty(serverPwd)	? ServerPassword	: serverPwd;
				ServerTimeout		= serverTimeout == Consts.DefaultServerTimeout	? ServerTimeout		: serverTimeout;

				ProxyHost			= string.IsNullOrEmpty(proxyHost)	? ProxyHost			: proxyHost;
				ProxyPort			= proxyPort == Consts.DefaultProxyPort			? ProxyPort			: proxyPort;
				ProxyUser			= string.IsNullOrEmpty(proxyUser)	? ProxyUser			: proxyUser;
				ProxyPassword		= string.IsNullOrEmpty(proxyPwd)	? ProxyPassword		: proxyPwd;
			}
		}

		/// <summary>
		/// Checks host, then key ID, then secret, and reports only the first missing one in
		/// message.
		/// </summary>
		private bool _Validate(ref string message)
		{
			bool bOk = false;

			if (string.IsNullOrEmpty(ServerHost))
				message = Res.Connections.InvalidServerHost;
			else if (string.IsNullOrEmpty(ServerUser))
				message = Res.Connections.InvalidServerUser;
			else if (string.IsNullOrEmpty(ServerPassword))
				message = Res.Connections.InvalidServerPwd;
			else
				bOk = true;

			return bOk;
		}

		private Affirma.ThreeSharp.ThreeSharpConfig _GetConfig()
		{
			string message = string.Empty;
			// A config is built afresh for each request, so setting changes apply from the next
			// call; missing settings throw a plain Exception carrying the validation message.
			if (!_Validate(ref message))
				throw new Exception(message);

			Affirma.ThreeSharp.ThreeSharpConfig config = new Affirma.ThreeSharp.ThreeSharpConfig();
			config.Server				= ServerHost;
			config.IsSecure				= ServerSecure;
			// ServerRegularCalling selects the REGULAR calling format, otherwise SUBDOMAIN.
			config.Format				= ServerRegularCalling ? Affirma.ThreeSharp.CallingFormat.REGULAR : Affirma.ThreeSharp.CallingFormat.SUBDOMAIN;
			config.AwsAccessKeyID		= ServerUser;
			config.AwsSecretAccessKey	= ServerPassword;
			config.UserAgent			= Res.Common.LibraryTitle;
			
			// A proxy is used only when ProxyHost is set; without ProxyUser the default
			// credentials are sent to it, otherwise ProxyUser and ProxyPassword.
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

		private void _CheckConnected()
		{
			if (!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);
		}

		/// <summary>
		/// Only the first slash splits: "b/x/y" gives bucket "b" and path "x/y", and "b/" gives "b"
		/// and an empty path; with no slash, path is left unchanged and null is returned.
		/// </summary>
		private string _GetBucket(ref string path)
		{
			string bucket = null;

			if(string.IsNullOrEmpty(path))
				return bucket;

			int idxSeparator = path.IndexOf(Path.AltDirectorySeparatorChar);

			if (idxSeparator != -1)
			{
				bucket = path.Substring(0, idxSeparator);
				path = path.Substring(idxSeparator + 1);
			}

			return bucket;
		}

		/// <summary>
		/// Lists all buckets with one bucket-less request and no paging; each Bucket node becomes a
		/// folder entry named with a trailing slash and dated by CreationDate, its Size left at
		/// zero.
		/// </summary>
		private IFileInfo[] _GetBucketsList()
		{
			ArrayList fileInfoList = new ArrayList();

			Affirma.ThreeSharp.IThreeSharp client = new Affirma.ThreeSharp.Query.ThreeSharpQuery(_GetConfig());
			
			using (Affirma.ThreeSharp.Model.BucketListRequest request = new Affirma.ThreeSharp.Model.BucketListRequest(null))
			{
				request.Timeout = ServerTimeout * 1000;

				using (Affirma.ThreeSharp.Model.BucketListResponse response = client.BucketList(request))
				{
					XmlDocument responseDocument = response.StreamResponseToXmlDocument();

					XmlNodeList contentNodes = responseDocument.SelectNodes("//*[local-name()='Bucket']");
					
					foreach (XmlNode contentNode in contentNodes)
					{
						FileInfo fi = new FileInfo();
						fi.FullName = contentNode["Name"].InnerXml + Path.AltDirectorySeparatorChar;
						fi.ModifiedTime = Convert.ToDateTime(contentNode["CreationDate"].InnerText);
						fileInfoList.Add(fi);
					}
				}
			}

			return (IFileInfo[])fileInfoList.ToArray(typeof(IFileInfo));
		}

		#endregion

		#region FileInfo

		/// <summary>
		/// Listing entry whose Name and IsDirectory are derived from FullName and Size.
		/// </summary>
		private class FileInfo : IFileInfo
		{
			public FileInfo() {}

			#region IFileInfo

			public string Name
			{
				get
				{
					// Name is the last path segment and keeps a folder's trailing slash:
					// "bucket/dir/a.txt" gives "a.txt", and for "bucket/dir/" the last slash is at
					// 10, the search restarts from 9, finds 6, and yields "dir/".
					int idxLastDelimeter = this.FullName.LastIndexOf(Path.AltDirectorySeparatorChar);

					if (this.FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
						idxLastDelimeter = this.FullName.LastIndexOf(Path.AltDirectorySeparatorChar, idxLastDelimeter - 1);

					return this.FullName.Substring(idxLastDelimeter + 1);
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
				get { return m_modified; }
				set { m_modified = value; }
			}

			public bool IsDirectory
			{
				get 
				{ 
					// Only a zero-size key ending in a slash counts as a folder; a
					// slash-terminated key with content does not.
					if (this.Size == 0 && this.FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
						return true;
					return false;
				}
			}

			#endregion

			#region Members

			private string		m_name;
			private long		m_size;
			private DateTime	m_modified;

			#endregion
		}

		#endregion
	}
}
