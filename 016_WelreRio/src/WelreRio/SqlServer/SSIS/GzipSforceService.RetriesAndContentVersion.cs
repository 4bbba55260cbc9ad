/*
 * Adds retry handling and file upload to the SOAP client. The create, delete, query, queryAll,
 * queryMore, update and upsert wrappers hide the base methods and run each call through Retry.Do,
 * using the interval, attempt count and error pattern held in the three retry fields.
 * CreateContentVersion uses the file length and MultipartUploadSize to choose a route for the
 * bytes. Small files go inline as base64 through the retried create. Larger files go as a streamed
 * multipart REST POST built from the SOAP endpoint, session, timeout and proxy. The stream-only
 * overload first measures the remaining length or copies the data to a self-deleting temp file,
 * then takes the same route.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Services.Protocols;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

using WelreRio.Sforce.Service;
using System.IO;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed partial class GzipSforceService
	{
		/// <summary>
		/// Read by Retryable on every wrapped call, so a change applies from the next SOAP call on.
		/// </summary>
		private int _MaxRetries;
		private TimeSpan _RetryInterval;
		private string _RetryErrorRegex;

		public int MaxRetries
		{
			get => _MaxRetries;
			set => _MaxRetries = value;
		}

		public TimeSpan RetryInterval
		{
			get => _RetryInterval;
			set => _RetryInterval = value;
		}

		public string RetryErrorRegex
		{
			get => _RetryErrorRegex;
			set => _RetryErrorRegex = value;
		}

		/// <summary>
		/// Passes one initial call plus MaxRetries as the attempt count, so MaxRetries 3 is passed
		/// as 4. The same lambda, with the same captured arguments, is what Retry.Do invokes.
		/// </summary>
		T Retryable<T>(Func<T> func) =>
			Retry.Do(func, RetryInterval, 1 + MaxRetries, RetryErrorRegex);

		/// <summary>
		/// Declared with new, so the retry only applies when the call is made through a
		/// GzipSforceService reference. A call through a SforceService-typed reference goes
		/// straight to the base method.
		/// </summary>
		public new SaveResult[] create(sObject[] sObjects)
		{
			return Retryable(() => base.create(sObjects));
		}

		public new DeleteResult[] delete(string[] ids)
		{
			return Retryable(() => base.delete(ids));
		}

		public new QueryResult query(string queryString)
		{
			return Retryable(() => base.query(queryString));
		}

		public new QueryResult queryAll(string queryString)
		{
			return Retryable(() => base.queryAll(queryString));
		}

		public new QueryResult queryMore(string queryLocator)
		{
			return Retryable(() => base.queryMore(queryLocator));
		}

		public new SaveResult[] update(sObject[] sObjects)
		{
			return Retryable(() => base.update(sObjects));
		}

		public new UpsertResult[] upsert(string externalIDFieldName, sObject[] sObjects)
		{
			return Retryable(() => base.upsert(externalIDFieldName, sObjects));
		}

		/// <summary>
		/// Every SOAP request gets a fresh connection with KeepAlive off and is wrapped in
		/// GzipWebRequest. The constructor separately turns on EnableDecompression for responses.
		/// </summary>
		protected override WebRequest GetWebRequest(Uri uri)
		{
			var request = (HttpWebRequest)base.GetWebRequest(uri);
			request.KeepAlive = false;
			return new GzipWebRequest(request);
		}

		private bool _SupportsRestContentVersionUpload;
		/// <summary>
		/// Threshold in millions of bytes (decimal, not 1024-based) above which uploads switch to
		/// multipart. A value of 0 forces multipart for every file.
		/// </summary>
		private int _MultipartUploadSize = 30;

		public bool SupportsRestContentVersionUpload
		{
			get => _SupportsRestContentVersionUpload;
			internal set => _SupportsRestContentVersionUpload = value;
		}

		public int MultipartUploadSize
		{
			get => _MultipartUploadSize;
			internal set => _MultipartUploadSize = value;
		}

		/// <summary>
		/// With the default 30 the cutoff is 30 * 1000 * 1000 = 30,000,000 bytes. A 30,000,000-byte
		/// file goes inline and 30,000,001 goes multipart. The long literals keep the product from
		/// overflowing int for large settings.
		/// </summary>
		private bool UseMultipartUpload(long length) =>
			MultipartUploadSize == 0 || length > MultipartUploadSize * 1000L * 1000L;

		/// <summary>
		/// Shared checks for both upload paths. The cap is 2,000,000,000 - 1,000,000 =
		/// 1,999,000,000 bytes, and zero-length files pass. Multipart also needs
		/// SupportsRestContentVersionUpload, whose setter is internal.
		/// </summary>
		private void VerifyCreateVersion(sObject insert, Stream fileStream, long fileLength, bool multipartUpload)
		{
			if (insert == null || fileStream == null)
				throw new ArgumentNullException(insert == null ? "insert" : "fileStream");
			if (fileLength < 0 || fileLength > (2 * 1000 * 1000 * 1000 - 1000000))
				throw new InvalidOperationException("File length must be 0 up to 1999 MBytes.");
			if (multipartUpload && !SupportsRestContentVersionUpload)
				throw new InvalidOperationException("Setting must be enabled before upload.");
		}

		/// <summary>
		/// The inline path loads the whole file into memory and goes through the retried create.
		/// The multipart path streams the file and is not wrapped in Retryable.
		/// </summary>
		public SaveResult CreateContentVersion(sObject insert, Stream fileStream, long fileLength) =>
			UseMultipartUpload(fileLength) ? UploadContentVersion(insert, fileStream, fileLength) : CreateNormalCV(insert, fileStream, fileLength);

		/// <summary>
		/// create returns one SaveResult per sObject. A null or empty array is turned into an
		/// exception, while a SaveResult with success false is returned to the caller unchanged.
		/// </summary>
		private SaveResult CreateNormalCV(sObject insert, Stream fileStream, long fileLength) =>
			create(new sObject[] { PrepareContentVersion(insert, fileStream, fileLength) })?.FirstOrDefault() ??
				throw new InvalidOperationException("Failed to create ContentVersion record even though `create` didn't throw an exception or fail.");

		/// <summary>
		/// Read the file to memory and put the data into a clone of the passed object. Used with `create`.
		/// </summary>
		public sObject PrepareContentVersion(sObject insert, Stream fileStream, long fileLength)
		{
			// Public entry, so it repeats the size routing check; a file over the multipart
			// threshold would otherwise be loaded whole into memory.
			if (UseMultipartUpload(fileLength))
				throw new InvalidOperationException("This method cannot be used for file this large. Call `CreateContentVersion` instead.");

			VerifyCreateVersion(insert, fileStream, fileLength, false);

			// Read the whole file into memory, it is sent as base64.
			byte[] content = new byte[fileLength];
			// Read may return fewer bytes than asked, so it loops until exactly fileLength bytes
			// are in the buffer. A 0 return before that means the stream is shorter than declared.
			// Bytes after fileLength are left unread.
			int index = 0;
			while (index < content.Length)
			{
				int count = fileStream.Read(content, index, content.Length - index);
				if (count == 0)
					throw new EndOfStreamException("Fewer bytes in source stream than declared by consumer.");
				index += count;
			}

			XmlDocument xmlDocument = new XmlDocument();
			XmlElement xmlElement = xmlDocument.CreateElement("VersionData");
			// base64Binary values tend to grow to 133 %
			xmlElement.InnerText = System.Convert.ToBase64String(content);

			// Any VersionData already on the caller's object is dropped, so only the freshly read
			// content is sent.
			List<XmlElement> xmlElements = new List<XmlElement>();
			if (insert.Any != null)
			{
				xmlElements.AddRange(insert.Any.Where(i => i.LocalName != "VersionData"));
			}
			xmlElements.Add(xmlElement);

			// Return a copy of the passed object with the binary data.
			sObject sObjectToInsert = new sObject()
			{
				type = "ContentVersion",
				Id = insert.Id,
				Any = xmlElements.ToArray()
			};
			// VersionData is also removed from fieldsToNull because the field now carries data.
			// The caller's object itself is not modified.
			sObjectToInsert.fieldsToNull = insert.fieldsToNull?.Where(j => j != "VersionData").ToArray();
			return sObjectToInsert;
		}

		/// <summary>
		/// Reports the byte count actually uploaded through fileLength. For a seekable stream only
		/// the bytes from the current Position onward count: Length 100 at Position 40 gives 60.
		/// </summary>
		public SaveResult CreateContentVersion(sObject insert, Stream fileStream, out long fileLength)
		{
			if (insert == null || fileStream == null)
				throw new ArgumentNullException(insert == null ? nameof(insert) : nameof(fileStream));

			long length = -1;
			// Length can throw NotSupportedException even when CanSeek is true; that case falls
			// through to the temp-file copy.
			if (fileStream.CanSeek)
			{
				try
				{
					length = fileStream.Length;
				}
				catch (NotSupportedException)
				{}
			}
			if (length >= 0)
			{
				fileLength = length - fileStream.Position;
				if (fileLength < 0)
					throw new InvalidOperationException("Negative remaining stream length");
				return CreateContentVersion(insert, fileStream, fileLength);
			}

			// A stream without a usable length is copied to a temp file so its size is known
			// first. The multipart request needs it for ContentLength, and the inline path needs
			// it to size its buffer.
			string tempFilePath = System.IO.Path.GetTempFileName();
			FileStream tempFileStream;
			try
			{
				// DeleteOnClose removes the file when the stream is disposed. If opening fails,
				// the empty file created by GetTempFileName is deleted here before rethrowing.
				tempFileStream = new FileStream(tempFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 80 * 1024, FileOptions.SequentialScan | FileOptions.DeleteOnClose);
			}
			catch
			{
				System.IO.File.Delete(tempFilePath);
				throw;
			}
			using (tempFileStream)
			{
				fileLength = 0;
				byte[] buf = new byte[80 * 1024];
				int count;
				while ((count = fileStream.Read(buf, 0, buf.Length)) > 0)
				{
					fileLength += count;
					// Checked while copying, so an oversized source is abandoned at the first
					// buffer past 1,999,000,000 bytes instead of being copied whole.
					if (fileLength > (2 * 1000 * 1000 * 1000 - 1000000))
						throw new InvalidOperationException("File length must be 0 up to 1999 MBytes.");

					tempFileStream.Write(buf, 0, count);
				}

				// Rewinds so the upload reads the copy from its start. The upload runs inside the
				// using block, before the temp file is closed and deleted.
				tempFileStream.Position = 0;
				return CreateContentVersion(insert, tempFileStream, fileLength);
			}
		}

		/// <summary>
		/// Sends the file as multipart/form-data to the REST ContentVersion endpoint, with one part
		/// for the field XML and one for the raw bytes. Returns a SaveResult with the new Id on
		/// success, or with the parsed errors when the server answers with an error body. Failures
		/// without an HTTP response propagate as WebException.
		/// </summary>
		public SaveResult UploadContentVersion(sObject insert, Stream fileStream, long fileLength)
		{
			VerifyCreateVersion(insert, fileStream, fileLength, true);

			// The fields are placed in a new document under a ContentVersion root. Elements from
			// the caller's sObject belong to another XmlDocument and must be imported.
			XmlDocument doc = new XmlDocument();
			XmlElement xmlElement = doc.CreateElement("ContentVersion");
			doc.AppendChild(xmlElement);

			// clone field elements to new document
			if (insert.Any != null)
				foreach (XmlElement element in insert.Any)
					if (element.LocalName != "VersionData")
					{
						// remove the element with same name if exists
						XmlNode xmlNode = xmlElement.SelectSingleNode($"/{element.LocalName}");
						if (xmlNode != null)
							xmlElement.RemoveChild(xmlNode);
						xmlElement.AppendChild(doc.ImportNode(element, true));
					}
			// Each fieldsToNull name other than VersionData becomes an emptied element with
			// xsi:nil="true" in the entity XML.
			if (insert.fieldsToNull != null)
				foreach (string fieldName in insert.fieldsToNull)
				{
					if (fieldName != "VersionData")
					{
						var element = (XmlElement)xmlElement.SelectSingleNode($"/{fieldName}") ?? (XmlElement)xmlElement.AppendChild(doc.CreateElement(fieldName));
						element.RemoveAll();
						XmlAttribute xmlAttribute = doc.CreateAttribute("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance");
						xmlAttribute.Value = "true";
						element.Attributes.Append(xmlAttribute);
					}
				}
			// Read as a child of the ContentVersion element, so PathOnClient must be among the
			// caller's Any fields.
			string pathOnClient = xmlElement.SelectSingleNode("PathOnClient")?.InnerText;
			if (string.IsNullOrEmpty(pathOnClient))
				throw new InvalidOperationException(@"""PathOnClient"" required. (Used for creating proper file name, MIME type and even as a fallback for the title.)");

			// Backslashes become slashes so Windows-style paths yield their last segment:
			// "C:\docs\a.pdf" gives "a.pdf".
			string fileName = Path.GetFileName(pathOnClient.Replace('\\', '/'))
				// The character replacement keeps the form boundary marking intact.
				.Replace('\r', '_').Replace('\n', '_').Replace('\"', '_');
			if (string.IsNullOrEmpty(fileName))
				throw new InvalidOperationException(@"Failed to derive a file name from ""PathOnClient"".");

			Uri sforceUrl = new Uri(Url);
			// The endpoint URL must point at the async uploader path, and its API version is
			// reused. A URL ending in /services/async/X.0/uploader leads to the same host with
			// /services/data/X.0/sobjects/ContentVersion/.
			var match = Regex.Match(sforceUrl.AbsolutePath, @"^/services/async/(?<APIVersion>[0-9]+\.0)/uploader", RegexOptions.IgnoreCase);
			if (!match.Success)
				throw new InvalidOperationException($"Change URL to formal pattern, matching https://host/services/async/(?<v>[0-9]+\\.0)/uploader (case-insensitive).");

			string url = sforceUrl.GetLeftPart(UriPartial.Authority)
				+ @"/services/data/"
				+ match.Groups["APIVersion"].Value
				+ @"/sobjects/ContentVersion/"; // with trailing slash
			// A fresh GUID per request makes it unlikely that the boundary text appears inside the
			// XML or the file bytes.
			string boundary = @"-----------------------------" + Guid.NewGuid().ToString("N");

			// The second part's headers end with a blank line, so the file bytes written next
			// start that part's body. The postamble then closes the body with a line break and the
			// final --boundary-- marker.
			byte[] preambleData = Encoding.UTF8.GetBytes(
$@"--{boundary}
Content-Disposition: form-data; name=""entity_content""

{xmlElement.OuterXml}
--{boundary}
Content-Disposition: form-data; name=""VersionData""; filename=""{fileName}""

"
                );
			byte[] postambleData = Encoding.UTF8.GetBytes($@"
--{boundary}--");

			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
			httpWebRequest.Method = "POST";
			httpWebRequest.ContentType = @"multipart/form-data; boundary=" + boundary;
			httpWebRequest.Accept = "application/json";
			httpWebRequest.Headers[HttpRequestHeader.Authorization] = @"Bearer " + SessionHeaderValue.sessionId;
			// Write buffering is off, so the exact body length must be set up front. It must equal
			// the preamble and postamble byte counts plus the fileLength bytes actually written.
			httpWebRequest.ContentLength = preambleData.Length + fileLength + postambleData.Length;
			if (httpWebRequest.ContentLength > 2000000000L)
				throw new InvalidOperationException("The Stream is too large.");

			// Timeout, Proxy and the session id all come from the SOAP client, so the REST call
			// follows the same configuration.
			httpWebRequest.Timeout = Timeout;
			httpWebRequest.ReadWriteTimeout = Timeout;
			httpWebRequest.Proxy = Proxy;
			httpWebRequest.UserAgent = "CzAPI/1.0";
			httpWebRequest.AllowAutoRedirect = false;
			httpWebRequest.AllowWriteStreamBuffering = false;
			httpWebRequest.KeepAlive = false;

			try
			{
				using (Stream requestStream = httpWebRequest.GetRequestStream())
				{
					requestStream.Write(preambleData, 0, preambleData.Length);

					byte[] buffer = new byte[80 * 1024];
					long remaining = fileLength;
					while (remaining > 0)
					{
						// Reads at most the remaining count, so exactly fileLength bytes are sent
						// even when the stream holds more.
						int count = fileStream.Read(buffer, 0, (int)Math.Min(buffer.Length, remaining));
						if (count == 0)
							throw new EndOfStreamException("Fewer bytes in source stream than declared by consumer.");
						requestStream.Write(buffer, 0, count);
						remaining -= count;
					}

					requestStream.Write(postambleData, 0, postambleData.Length);
				}

				using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
				{
					using (StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream()))
					{
						// extract ID from the response.
						string id = Utils.LoadXmlDocSafe(streamReader.ReadToEnd()).SelectSingleNode(@"/id")?.InnerText;
						// The id is taken from the response body as loaded by
						// Utils.LoadXmlDocSafe. A missing or empty id is treated as failure even
						// though the request succeeded.
						if (string.IsNullOrEmpty(id))
							throw new InvalidOperationException("Successful REST response, but failed to deserialize JSON to extract new ID.");

						return new SaveResult()
						{
							success = true,
							id = id
						};
					}
				}
			}
			catch (WebException wex) when (wex.Response is HttpWebResponse response)
			{
				// Only WebExceptions carrying an HTTP response reach here. The error body is
				// parsed into Error entries; if none result, the status code and raw body are
				// thrown instead.
				using (response)
				using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
				{
					string FullResponse = streamReader.ReadToEnd();
					Error[] errors = ExtractErrors(FullResponse);

					if (errors == null)
						throw new InvalidOperationException($"Failed REST-upload, HTTP StatusCode {(int)response.StatusCode}! Response payload : {FullResponse}", wex);

					return new SaveResult()
					{
						success = false,
						errors = errors
					};
				}
			}
		}

		/// <summary>
		/// Returns null when the text cannot be loaded or has no item elements under the root,
		/// which makes the caller throw with the raw body. Each item becomes one Error. An unknown
		/// or absent ErrorCode maps to UNKNOWN_EXCEPTION, a missing message falls back to the whole
		/// response text, and empty field names are dropped.
		/// </summary>
		private static Error[] ExtractErrors(string responseText)
		{
			XmlDocument doc;
			try
			{
				doc = Utils.LoadXmlDocSafe(responseText);
			}
			catch
			{
				return null;
			}
			XmlNodeList nodes = doc.SelectNodes("/*/item");
			if (nodes.Count == 0)
				return null;
			List<Error> errors = new List<Error>();
			foreach (XmlNode node in nodes)
			{
				// Fall back when the error code is not known.
				if (!Enum.TryParse(node.SelectSingleNode("ErrorCode")?.InnerText, out StatusCode statusCode))
					statusCode = StatusCode.UNKNOWN_EXCEPTION;
				errors.Add(new Error()
				{
					message = node.SelectSingleNode("message")?.InnerText ?? responseText,
					statusCode = statusCode,
					fields = node.SelectNodes("fields").Cast<XmlNode>().Select(i => i.InnerText).Where(k => !string.IsNullOrEmpty(k)).ToArray()
				});
			}
			return errors.ToArray();
		}
	}
}
