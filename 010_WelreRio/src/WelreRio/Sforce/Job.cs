/*
 * Runs a bulk load job over the service's REST async endpoint, either reading the results of one
 * query or writing records in CSV batches. Every job starts the same way: an XML job description
 * is posted to a job URL built from the SOAP service URL, and the returned id is appended to
 * `m_jobUrl`, from which every later batch and result URL is built. On the read path, `OpenRead`
 * creates one query batch and polls its state every 30 seconds until it completes. It then queues
 * the result ids, and `ReadRecord` streams rows from each result in turn. On the write path,
 * `OpenWrite` prepares a CSV buffer with a header row, optionally with a zip archive for binary
 * fields. `AddRecord` appends rows, `SendBatch` posts them and starts a new buffer, and `Close`
 * marks a write job as closed.
 */
using WelreRio.SqlServer.SSIS;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.VisualBasic.FileIO;
using WelreRio.Sforce.Service;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace WelreRio.Sforce
{
	internal class Job : IDisposable
	{
		/// <summary>
		/// Each template's suffix matches the count of format placeholders it holds, such as three
		/// in the job URL and four in the job description.
		/// </summary>
		private class Consts
		{			
			/// <summary>
			/// Filled with the scheme and host of the service URL and the version parsed from its
			/// path; the job id is appended once the job exists.
			/// </summary>
			public const string JobUrl_3P = "{0}://{1}/services/async/{2}/job";
			public const string CreateBatch_1P = "{0}/batch";
			public const string BulkNS = "http://www.force.com/2009/06/asyncapi/dataload";
			public const string Newline = "\n";
			public const string BinaryRefFile = "request.txt";
			public const string JobInfo_4P =
				"<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n\t\t\t\t" +
				"<jobInfo xmlns=\"http://www.force.com/2009/06/asyncapi/dataload\">\r\n\t\t\t\t\t" +
					"<operation>{0}</operation>\r\n\t\t\t\t\t" +
					"<object>{1}</object>\r\n\t\t\t\t\t" +
					"<concurrencyMode>{2}</concurrencyMode>\r\n\t\t\t\t\t" +
					"<contentType>{3}</contentType>\r\n\t\t\t\t" +
				"</jobInfo>";
			/// <summary>
			/// Posted to the job URL by `Close` to move a write job to the closed state.
			/// </summary>
			public const string JobInfoClose =
				"<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n\t\t\t\t" +
				"<jobInfo xmlns=\"http://www.force.com/2009/06/asyncapi/dataload\">\r\n\t\t\t\t\t" +
					"<state>Closed</state>\r\n\t\t\t\t" +
				"</jobInfo>";
			public const string GetBatchInfo_2P = "{0}/batch/{1}";			
			public const string GetBatchResultList_2P = "{0}/batch/{1}/result";
			public const string GetBatchResult_3P = "{0}/batch/{1}/result/{2}";
		}

		private SforceService m_service;
		private string m_id;
		private string[] m_fields;
		/// <summary>
		/// Counts only the records added since the last batch was started, because
		/// `_InitWriteBatch` resets it to zero.
		/// </summary>
		private uint m_records;
		private string m_jobUrl;

		// write
		private StringBuilder m_sb;
		/// <summary>
		/// Being non-null is what marks the job as binary mode; it holds the zip bytes of the
		/// current batch.
		/// </summary>
		private MemoryStream m_binary;
		private ZipOutputStream m_zipOut;
		/// <summary>
		/// Name of the next zip entry for a byte-array field; it starts again at 1 for each batch.
		/// </summary>
		private int m_binaryId;

		// read
		private string m_readBatch;
		/// <summary>
		/// Stays null until the batch completes, and that is what ends the polling loop in
		/// `OpenRead`.
		/// </summary>
		private Queue m_readList;
		private WebResponse m_readRes;
		private TextFieldParser m_reader;

		public Job(SforceService service)
		{
			m_service = service;
		}
		public void Dispose()
		{
			Close();
		}

		/// <summary>
		/// Blocks until the query batch completes and the first result is open, or throws when the
		/// batch fails; `includeDeleted` selects the queryAll operation instead of query.
		/// </summary>
		public void OpenRead(string destObject, string statement, bool includeDeleted)
		{					
			Uri uri = new Uri(m_service.Url);
			m_jobUrl = string.Format(Consts.JobUrl_3P, uri.Scheme, uri.Host, _GetServiceVersion(uri));

			// create job
			string jobInfo = string.Format(Consts.JobInfo_4P, includeDeleted ? "queryAll" : "query", destObject, "Parallel", "CSV");			
			m_id = _OpenJob(jobInfo);
			m_jobUrl += string.Format("/{0}", m_id);
			m_readBatch = _InitReadBatch(statement);

			// wait for job to be completed
			while (m_readList == null)
			{
				// The wait comes before each check, so even a fast batch takes at least 30 seconds
				// to open.
				System.Threading.Thread.Sleep(30000);
				string message = string.Empty;
				// Any state other than Completed or Failed leaves `m_readList` null, so the loop
				// waits and checks again.
				switch (_GetBatchState(out message))
				{
					case "Completed":
						m_readList = _GetReadBatchList();
						m_reader = _GetNextReadResult();
						break;
					case "Failed":
						throw new Exception(string.Format("Bulk read failed. {0}", message));
				}
			}
		}
		/// <summary>
		/// The caller supplies the full job description XML; `binary` enables zip mode so
		/// byte-array fields can be sent. Returns the new job id.
		/// </summary>
		public string OpenWrite(string jobInfo, string[] fields, bool binary)
		{
			// The fields form the CSV header row and fix how many values each record must hold.
			if (fields == null || fields.Length == 0)
				throw new Exception("Fields not specified.");

			Uri uri = new Uri(m_service.Url);
			m_jobUrl = string.Format(Consts.JobUrl_3P, uri.Scheme, uri.Host, _GetServiceVersion(uri));

			// create job
			m_id = _OpenJob(jobInfo);
			m_fields = fields;
			m_jobUrl += string.Format("/{0}", m_id);

			m_sb = new StringBuilder();
			if (binary)
				m_binary = new MemoryStream();

			_InitWriteBatch();

			return m_id;
		}
		public void Close()
		{
			// Only acts while a job id is set, so a second `Close` or `Dispose` does nothing.
			if (IsOpen())
			{
				// Write is the only case when close here makes sense.
				// Read will ceal itself when last batch is processed and nothing else to read.
				// Close write job here.
				if (string.IsNullOrEmpty(m_readBatch))
				{
					WebRequest req = m_service.GetRequest(m_jobUrl);
					req.Method = "POST";
					req.ContentType = "application/xml; charset=UTF-8";
					using (Stream requestStream = req.GetRequestStream())
					{
						Byte[] reqBytes = Encoding.UTF8.GetBytes(Consts.JobInfoClose);
						requestStream.Write(reqBytes, 0, reqBytes.Length);
					}
					// Only success of the request matters, so the response is closed without being
					// read.
					Utils.GetWebResponse(req).Close();
				}

				m_id = string.Empty;
				m_fields = null;
				m_records = 0;
				m_jobUrl = string.Empty;
				m_sb = null;
				m_binary = null;
				m_zipOut = null;			
				m_readBatch = string.Empty;
				m_readList = null;
				m_readRes = null;
				m_reader = null;
			}
		}
		public bool IsOpen()
		{
			return !string.IsNullOrEmpty(m_id);
		}

		/// <summary>
		/// Writes one CSV line with values in the same order as the header fields. The array must
		/// be non-empty, because the first element is read before the loop. For example, `{"a\"b",
		/// null}` becomes `"a""b",#N/A` followed by a newline.
		/// </summary>
		public void AddRecord(object[] record)
		{			
			_WriteField(record[0]);
			for (int i = 1; i < record.Length; i++)
			{
				m_sb.Append(",");
				_WriteField(record[i]);
			}			
			m_sb.Append(Consts.Newline);

			m_records++;
		}
		/// <summary>
		/// Posts the buffered records as one batch and returns its id, or an empty string when no
		/// record was added since the last batch, in which case nothing is sent.
		/// </summary>
		public string SendBatch()
		{
			string batchId = string.Empty;

			if (m_records > 0)
			{
				// create request
				WebRequest req = m_service.GetRequest(string.Format(Consts.CreateBatch_1P, m_jobUrl));
				req.Method = "POST";
				if (m_binary != null)
				{
					req.ContentType = "zip/csv";
					// In binary mode the CSV becomes the request.txt entry beside the attachments.
					// Disposing the zip stream finishes the archive, and because it does not own
					// `m_binary`, that stream stays readable.
					_AddZipEntry(Consts.BinaryRefFile, Encoding.UTF8.GetBytes(m_sb.ToString()));
					m_zipOut.Dispose();
					m_zipOut = null;

					// copy zip data to the request stream
					m_binary.Seek(0, SeekOrigin.Begin);
					using (Stream requestStream = req.GetRequestStream())
					{
						Utils.CopyStream(m_binary, requestStream);
					}
				}
				else
				{
					req.ContentType = "text/csv; charset=UTF-8";
					using (Stream requestStream = req.GetRequestStream())
					{
						Byte[] reqBytes = Encoding.UTF8.GetBytes(m_sb.ToString());
						requestStream.Write(reqBytes, 0, reqBytes.Length);
					}
				}
				// send
				using (WebResponse res = Utils.GetWebResponse(req))
				{
					// parse response xml for batch id
					XmlDocument resXml = new XmlDocument();
					resXml.XmlResolver = null;
					resXml.Load((Stream)res.GetResponseStream());
					XmlNamespaceManager ns = new XmlNamespaceManager(resXml.NameTable);
					ns.AddNamespace("bl", Consts.BulkNS);
					batchId = resXml.SelectSingleNode("/bl:batchInfo/bl:id", ns).InnerText;
				}

				// Starts a fresh buffer with the header row and, in binary mode, a fresh archive
				// for the next batch.
				_InitWriteBatch();
			}
			return batchId;
		}
		/// <summary>
		/// Returns the next data row as strings, moving on to the next result set when one runs
		/// out. It returns null once every result has been read, or when no read is open.
		/// </summary>
		public string[] ReadRecord()
		{
			string[] result = null;
			while (m_reader != null)
			{
				result = m_reader.ReadFields();
				if (result != null) break;
				m_reader.Dispose();
				m_reader = _GetNextReadResult();
			}			
			return result;
		}

		public uint RecordsCount
		{
			get { return m_records; }
		}

		/// <summary>
		/// Scans the path segments from last to first and returns the first one that parses as a
		/// number; for example, a path ending in /u/30.0 gives 30.
		/// </summary>
		double _GetServiceVersion(Uri url)
		{
			double version = 27;

			string[] seg = url.Segments;
			int size = seg.Length;
			for (int i = size - 1; i >= 0; i--)
			{
				// Segments keep their trailing slash, as in "30.0/", so it is trimmed before
				// parsing.
				string s = seg[i].Trim(new char[] { '/' });

				if (double.TryParse(
					s,					
					NumberStyles.Any,
					CultureInfo.InvariantCulture, out version))
				{
					break;
				}
			}

			return version;
		}

		// create job
		string _OpenJob(string jobInfo)
		{
			// Posts the job description to `m_jobUrl` while it still lacks a job id, so callers
			// append the id only after this returns.
			string jobId = string.Empty;

			// create request
			WebRequest req = m_service.GetRequest(m_jobUrl);
			req.Method = "POST";
			req.ContentType = "application/xml; charset=UTF-8";
			using (Stream requestStream = req.GetRequestStream())
			{				
				Byte[] reqBytes = Encoding.UTF8.GetBytes(jobInfo);
				requestStream.Write(reqBytes, 0, reqBytes.Length);
			}

			// send
			using (WebResponse res = Utils.GetWebResponse(req))
			{
				// parse response xml for job id
				XmlDocument resXml = new XmlDocument();
				resXml.XmlResolver = null;
				resXml.Load((Stream)res.GetResponseStream());
				XmlNamespaceManager ns = new XmlNamespaceManager(resXml.NameTable);
				ns.AddNamespace("bl", Consts.BulkNS);
				// A response without an id element makes this line throw a NullReferenceException.
				jobId = resXml.SelectSingleNode("/bl:jobInfo/bl:id", ns).InnerText;
			}

			return jobId;
		}

		// recreate write batch for more records
		void _InitWriteBatch()
		{
			// Writes the header row from the field names joined by commas, without quoting them.
			m_records = 0;
			m_sb.Length = 0;
			m_sb.Append(string.Join(",", m_fields) + Consts.Newline);
			if (m_binary != null)
			{
				m_binary = new MemoryStream();
				m_zipOut = new ZipOutputStream(m_binary);
				// Keeps `m_binary` open when `SendBatch` disposes the zip stream.
				m_zipOut.IsStreamOwner = false;
				m_zipOut.SetLevel(3);
				m_binaryId = 1;
			}
		}
		/// <summary>
		/// Null becomes the literal #N/A, strings are quoted with inner quotes doubled, and byte
		/// arrays become references to zip entries. Any other type, such as a number, throws.
		/// </summary>
		void _WriteField(object field)
		{
			if (field == null)
			{
				m_sb.Append("#N/A");
			}
			else if (field is string)
			{
				field = string.Format("\"{0}\"", ((string)field).Replace("\"", "\"\""));
				m_sb.Append(field);
			}
			else if (field is byte[])
			{
				// Writes a quoted reference such as "#3" and stores the bytes under the zip entry
				// named 3, so the CSV row points to its attachment.
				_WriteField(string.Format("#{0}", m_binaryId));
				_AddZipEntry(m_binaryId.ToString(), (byte[])field);
				m_binaryId++;
			}
			else
				throw new Exception(string.Format(Res.Common.UnhandledType_1P, field.GetType().Name));
		}
		void _AddZipEntry(string name, byte[] binary)
		{			
			// The zip stream exists only in binary mode, so a byte-array field in a text job ends
			// here.
			if (m_zipOut == null)
				throw new Exception("Bulk binary mode required.");

			ZipEntry entry = new ZipEntry(name);
			entry.DateTime = DateTime.Now;
			entry.Size = binary.Length;
			m_zipOut.PutNextEntry(entry);
			m_zipOut.Write(binary, 0, binary.Length);
		}

		// create batch for data read
		string _InitReadBatch(string statement)
		{
			// The query text itself is the batch body.
			string batchId = string.Empty;

			// create request
			WebRequest req = m_service.GetRequest(string.Format(Consts.CreateBatch_1P, m_jobUrl));
			req.Method = "POST";
			req.ContentType = "text/csv; charset=UTF-8";			
			using (Stream requestStream = req.GetRequestStream())
			{
				Byte[] reqBytes = Encoding.UTF8.GetBytes(statement);
				requestStream.Write(reqBytes, 0, reqBytes.Length);
			}

			// send
			using (WebResponse res = Utils.GetWebResponse(req))
			{
				// parse response xml for batch id
				XmlDocument resXml = new XmlDocument();
				resXml.XmlResolver = null;
				resXml.Load((Stream)res.GetResponseStream());
				XmlNamespaceManager ns = new XmlNamespaceManager(resXml.NameTable);
				ns.AddNamespace("bl", Consts.BulkNS);
				batchId = resXml.SelectSingleNode("/bl:batchInfo/bl:id", ns).InnerText;
			}

			return batchId;
		}

		// check if read batch is completed
		string _GetBatchState(out string message)
		{
			// The state message is optional, so it stays empty when the response lacks it.
			string state = string.Empty;
			message = string.Empty;

			// create request
			WebRequest req = m_service.GetRequest(string.Format(Consts.GetBatchInfo_2P, m_jobUrl, m_readBatch));

			// send
			using (WebResponse res = Utils.GetWebResponse(req))
			{				
				XmlDocument resXml = new XmlDocument();
				resXml.XmlResolver = null;
				resXml.Load((Stream)res.GetResponseStream());
				XmlNamespaceManager ns = new XmlNamespaceManager(resXml.NameTable);
				ns.AddNamespace("bl", Consts.BulkNS);
				state = resXml.SelectSingleNode("/bl:batchInfo/bl:state", ns).InnerText;
				XmlNode stateMessageNode = resXml.SelectSingleNode("/bl:batchInfo/bl:stateMessage", ns);
				if (stateMessageNode != null)
				{
					message = stateMessageNode.InnerText;
				}
			}

			return state;
		}

		// get result list for completed read batch
		Queue _GetReadBatchList()
		{
			// Result ids are queued in document order and later read in that order.
			Queue queue = new Queue();
			
			// create request
			WebRequest req = m_service.GetRequest(string.Format(Consts.GetBatchResultList_2P, m_jobUrl, m_readBatch));

			// send
			using (WebResponse res = Utils.GetWebResponse(req))
			{
				XmlDocument resXml = new XmlDocument();
				resXml.XmlResolver = null;
				resXml.Load((Stream)res.GetResponseStream());
				XmlNamespaceManager ns = new XmlNamespaceManager(resXml.NameTable);
				ns.AddNamespace("bl", Consts.BulkNS);
				XmlNodeList nodes = resXml.SelectNodes("/bl:result-list/bl:result", ns);
				foreach (XmlElement result in nodes)
				{
					queue.Enqueue(result.InnerText);
				}
			}

			return queue;
		}
		TextFieldParser _GetNextReadResult()
		{
			// Returning null when the queue is empty is what ends the loop in `ReadRecord`.
			if (m_readList.Count == 0)
				return null;

			// create request
			WebRequest req = m_service.GetRequest(string.Format(Consts.GetBatchResult_3P, m_jobUrl, m_readBatch, (string)m_readList.Dequeue()));
			m_readRes = Utils.GetWebResponse(req);
			TextFieldParser parser = new TextFieldParser(m_readRes.GetResponseStream());
			parser.HasFieldsEnclosedInQuotes = true;
			parser.SetDelimiters(new string[] { "," });
			// Each result starts with a header row, which is skipped so `ReadRecord` returns only
			// data rows.
			parser.ReadFields(); // skip names
			return parser;
		}
	}
}
