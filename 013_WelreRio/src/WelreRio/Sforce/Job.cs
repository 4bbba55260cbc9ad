using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using ICSharpCode.SharpZipLib.Zip;

using Microsoft.VisualBasic.FileIO;

using WelreRio.SqlServer.SSIS;
using WelreRio.Sforce.Service;

namespace WelreRio.Sforce
{
	// Job class used for querying and updating sales force data.
	// This is a low level access job. The service is always accessed via SOAP
	//
	sealed class Job : IDisposable
	{
		#region Consts

		/// <summary>
		/// Format strings. The suffix gives the number of placeholders, so JobUrl_3P takes scheme,
		/// host and API version.
		/// </summary>
		static class Consts
		{
			public const string JobUrl_3P = "{0}://{1}/services/async/{2}/job";
			
			public const string CreateBatch_1P = "{0}/batch";

			public const string BulkNS = @"http://www.force.com/2009/06/asyncapi/dataload";

			public const string Newline = "\n";

			/// <summary>
			/// Name of the zip entry holding the batch CSV itself, which Content[n] cells refer to
			/// for the binary entries.
			/// </summary>
			public const string BinaryRefFile = "request.txt";

			public const string JobInfo_4P =
				@"<?xml version=""1.0"" encoding=""UTF-8""?>
				<jobInfo xmlns=""http://www.force.com/2009/06/asyncapi/dataload"">
					<operation>{0}</operation>
					<object>{1}</object>
					<concurrencyMode>{2}</concurrencyMode>
					<contentType>{3}</contentType>
				</jobInfo>";

			public const string JobInfoClose =
				@"<?xml version=""1.0"" encoding=""UTF-8""?>
				<jobInfo xmlns=""http://www.force.com/2009/06/asyncapi/dataload"">
					<state>Closed</state>
				</jobInfo>";

			public const string GetBatchInfo_2P = @"{0}/batch/{1}";
			public const string GetChunkedBatchInfo_1P = @"{0}/batch";
			public const string GetBatchResultList_2P = @"{0}/batch/{1}/result";
			public const string GetBatchResult_3P = @"{0}/batch/{1}/result/{2}";
		}

		#endregion

		#region Fields

		// service
		GzipSforceService service;

		// jobId
		string jobId;

		// column names
		string[] columnNames;

		// records count
		uint recordsCount;

		/// <summary>
		/// Job url
		/// </summary>
		string jobUrl;

		/// <summary>
		/// Data text buffer delivared to the uploader
		/// </summary>
		StringBuilder dataTextBuffer;

		/// <summary>
		/// Streams and streaming objects. Initialized only if we are
		/// working with compressed jobs.
		/// </summary>
		MemoryStream dataStream;
		ZipOutputStream zipStream;

		/// <summary>
		/// One-based index of the next binary zip entry. It is reset for every batch.
		/// </summary>
		int zipEntryId;

		/// <summary>
		/// Current batch id
		/// </summary>
		string batchId;

		/// <summary>
		/// Queue of result ids still to be downloaded and read as CSV.
		/// </summary>
		Queue batchQueue;
		
		/// <summary>
		/// Response behind the current csvReader. It stays open until that reader is exhausted.
		/// </summary>
		WebResponse webResponse;

		TextFieldParser csvReader;

		string[] csvHeaders;

		#endregion

		#region Contructors

		public Job(GzipSforceService service)
		{
			this.service = service;
		}

		#endregion

		#region IDisposable members

		public void Dispose()
		{
			this.Close();
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Opens a job session for reading
		/// </summary>
		/// <param name="sObjectName">SObject that we are querying</param>
		/// <param name="soql">The soql</param>
		/// <param name="queryOnly">True for query operation, false for queryAll</param>
		/// <param name="batchSize">Maximum size of the batch</param>
		public void OpenRead(string sObjectName, string soql, bool queryOnly, int batchSize)
		{
			// parse service url
			Uri url = new Uri(service.Url);

			// create job url
			jobUrl = String.Format(Consts.JobUrl_3P, url.Scheme, url.Host, GetVersion(url));

			// create job
			jobId = CreateJob(
				string.Format(Consts.JobInfo_4P, new object[]
				{
					(queryOnly ? "query" : "queryAll"),
					sObjectName,
					"Serial",
					"CSV"
				}),
				batchSize);

			// create batch url for this job
			jobUrl += String.Format("/{0}", jobId);

			// create batch for this job
			batchId = OpenBatch(soql);

			// chunked query. The server splits the query in additional batches
			if (batchSize > 0)
			{
				// batches known so far
				Dictionary<string, string> batchInfo = new Dictionary<string, string>();
				// Set by CheckBatch once the server has split the query into more batches than the
				// one created here.
				bool wereAllBatchesQueued = false;
				string internalBatchId = batchId;

				while (!wereAllBatchesQueued)
				{
					// add newly created batches
					batchInfo = batchInfo
						.Concat(CheckBatch(internalBatchId, out wereAllBatchesQueued).Where(f => !batchInfo.ContainsKey(f.Key)))
						.ToDictionary(k => k.Key, l => l.Value);

					// No other batch is known so far, so wait before polling the batch list
					// again.
					if (batchInfo.Count == 0)
					{
						System.Threading.Thread.Sleep(5000);
					}
					else
					{
						// Blocks until every batch in batchInfo has completed, and queues the ids
						// of all of each one's results.
						QueueBatch(batchInfo);
					}
				}

				// Starts reading the first queued result. Later results are opened as ReadRecord
				// drains each one.
				csvReader = OpenCsv();
				return;
			}
			
			// wait for results
			while (batchQueue == null)
			{
				// sleep for some time
				System.Threading.Thread.Sleep(30000);

				// batch state
				string stateMessage = string.Empty;

				// get job status
				string batchState = CheckBatchStatus(out stateMessage);

				// batch finished
				if (batchState == "Completed")
				{
					// Results are read using the batchId of the single batch that was opened.
					batchQueue = GetBatchResultList();
					
					csvReader = OpenCsv();
					break;
				}

				// done, but, with errors
				else if (batchState == "Failed")
				{
					throw new Exception(string.Format(Res.SforceJob.BatchHasFailedWithMessage_1P, stateMessage));
				}
			}
		}

		/// <summary>
		/// Opens a job session for writing
		/// </summary>
		/// <param name="jobInfo">Job definition posted to the service</param>
		/// <param name="columnNames">Array of column names</param>
		/// <param name="compressed">True if data is sent as zip stream</param>
		/// <returns>Job id</returns>
		public string OpenWrite(string jobInfo, string[] columnNames, bool compressed)
		{
			// check columns
			if (columnNames == null || columnNames.Length == 0)
			{
				// A batch CSV needs a header row, so at least one column is required.
				throw new Exception(Res.SforceJob.AtLeastOneColumnRequired);
			}

			// parse service url
			Uri url = new Uri(service.Url);

			// create job url
			jobUrl = String.Format(Consts.JobUrl_3P, url.Scheme, url.Host, GetVersion(url));

			// create job
			jobId = CreateJob(jobInfo, 0);
			
			// save fields
			this.columnNames = columnNames;

			// create batch url for this job
			jobUrl += String.Format("/{0}", jobId);

			// create dynamic data text buffer for storing chunked soql
			dataTextBuffer = new StringBuilder();

			// check if we have to compress stream of data
			if (compressed)
			{
				// create stream
				dataStream = new MemoryStream();
			}

			// open batch for write
			OpenBatch();
			
			// return job id
			return jobId;
		}

		/// <summary>
		/// Close upload job
		/// </summary>
		public void Close()
		{
			// close job if open
			if (IsOpen())
			{
				// create request
				WebRequest request = service.GetRequest(jobUrl);

				// set method
				request.Method = "POST";
				// Closing is done by posting a state change to the job URL itself.
				request.ContentType = "application/xml";

				// write request
				using (Stream stream = request.GetRequestStream())
				{
					// message body
					byte[] messageBytes = Encoding.UTF8.GetBytes(Consts.JobInfoClose);
					
					// write
					stream.Write(messageBytes, 0, messageBytes.Length);
				}

				// retry this
				Retry(delegate()
				{
					Utils.GetWebResponse(request).Close();
				});
			
				// Clearing jobId makes IsOpen false, so later Close or Dispose calls do nothing.
				jobId = string.Empty;
				columnNames = null;
				recordsCount = 0;
				jobUrl = string.Empty;
				dataTextBuffer = null;
				dataStream = null;
				zipStream = null;
				batchId = string.Empty;
				batchQueue = null;
				csvReader = null;
				csvHeaders = null;
			}
		}

		/// <summary>
		/// Checks if upload operation is on
		/// </summary>
		/// <returns>true if an upload operation is open, false otherwise</returns>
		public bool IsOpen()
		{
			// An open job is one whose id has been created and not cleared by Close.
			return !string.IsNullOrEmpty(jobId);
		}

		/// <summary>
		/// Appends a record to upload/update/search operation
		/// </summary>
		/// <param name="record">The record</param>
		public void AddRecord(object[] record)
		{
			// serialize first field
			SerializeValue(record[0]);

			// loop and serialize rest
			for (int i = 1; i < record.Length; i++)
			{
				// append separator
				dataTextBuffer.Append(',');

				// call serialize
				SerializeValue(record[i]);
			}

			// add end
			dataTextBuffer.Append("\n");

			// increase records count
			recordsCount++;
		}

		/// <summary>
		/// Sends the collected records as a batch
		/// </summary>
		/// <returns>Batch id, empty if there were no records</returns>
		public string SendBatch()
		{
			// result
			string rValue = string.Empty;

			// flush only if we have records
			if (recordsCount > 0)
			{
				// create request
				WebRequest request = service.GetRequest(string.Format(Consts.CreateBatch_1P, jobUrl));

				// set method
				request.Method = "POST";

				// send uncompressed request
				if (zipStream == null)
				{
					// set content type
					request.ContentType = "text/csv";

					// write request
					using (Stream stream = request.GetRequestStream())
					{
						// message body
						byte[] messageBytes = Encoding.UTF8.GetBytes(dataTextBuffer.ToString());

						// write
						stream.Write(messageBytes, 0, messageBytes.Length);
					}
				}
				else
				{
					// set compressed request type
					request.ContentType = "application/zip+csv";

					// write ref file for zip stream
					WriteZipEntry(Consts.BinaryRefFile, Encoding.UTF8.GetBytes(dataTextBuffer.ToString()));

					// close gzip
					zipStream.Close();
					// The zip stream is closed before sending and then recreated by OpenBatch, so
					// each batch gets its own archive.
					zipStream = null;

					// flush stream
					dataStream.Seek(0, SeekOrigin.Begin);

					// write request
					using (Stream output = request.GetRequestStream())
					{
						// copy stream
						Utils.CopyStream(dataStream, output);
					}
				}

				// get reponse and read result
				Retry(delegate()
				{
					// get response and load result
					using (WebResponse response = Utils.GetWebResponse(request))
					{
						// load xml result
						XmlDocument document = new XmlDocument();
						document.Load(response.GetResponseStream());
				
						// aliases
						XmlNamespaceManager manager = new XmlNamespaceManager(document.NameTable);
						manager.AddNamespace("xx", Consts.BulkNS);

						// get batch id
						rValue = document.SelectSingleNode("xx:batchInfo/xx:id", manager).InnerText;

					}
				});
				
				// reset stream data
				OpenBatch();
			}

			// return batch id
			return rValue;
		}

		/// <summary>
		/// Returns the next CSV row across all queued results, or null when none remain. Each
		/// result's first row is taken as headers and not returned.
		/// </summary>
		public string[] ReadRecord()
		{
			// result
			string[] record = null;

			// try until we have record of reach end of stream. 
			while (true)
			{
				// check if we have more data to read
				if (csvReader == null)
				{
					// No result set is open, either because nothing was queued or because all
					// results have been read.
					break;
				}

				// read record
				record = csvReader.ReadFields();

				// check if end of stream
				if (record != null)
				{
					break;
				}

				// forward to next stream
				csvReader.Dispose();
				// The response is released together with its parser before the next result is
				// requested.
				webResponse.Dispose();

				// check if done
				if (batchQueue.Count == 0)
				{
					break;
				}

				// read next batch
				csvReader = OpenCsv();
			}

			// return
			return record;
		}

		/// <summary>
		/// Records count in the job
		/// </summary>
		public uint RecordsCount
		{
			get
			{
				return recordsCount;
			}
		}

		public string[] CsvHeaders
		{
			get
			{
				return csvHeaders;
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Extracts version from the service url
		/// </summary>
		/// <param name="url">The service url</param>
		/// <returns>Version number</returns>
		double GetVersion(Uri url)
		{
			// default service version
			double version = 27;

			// check url segments
			string[] segments = url.Segments;
			// Scans from the last segment so the trailing version number in the service path wins.
			// If no segment parses, version is left as the TryParse failure value 0 and not 27.
			for (int i = segments.Length - 1; i >= 0; i--)
			{
				// try parsing number
				if (double.TryParse(segments[i].Trim('/'), NumberStyles.Any, CultureInfo.InvariantCulture, out version))
				{
					break;
				}
			}

			// return
			return version;
		}

		/// <summary>
		/// Creates a session for general update operation
		/// </summary>
		/// <param name="jobInfo">Job definition posted to the service</param>
		/// <param name="batchSize">Chunk size, 0 for no chunking</param>
		/// <returns>Job id</returns>
		/// <remarks>
		/// This is done to support both download and upload methods.
		/// Actual work is done asynchronously
		/// </remarks>
		string CreateJob(string jobInfo, int batchSize)
		{
			// return value
			string rValue = string.Empty;

			// create request
			WebRequest request = service.GetRequest(jobUrl);

			// set method
			request.Method = "POST";
			request.ContentType = "application/xml";

			// check if batchSize provided
			if (batchSize != 0)
			{
				// A nonzero batch size asks the server to split the query into chunks of that many
				// records.
				request.Headers.Add("Sforce-Enable-PKChunking", string.Format("chunkSize={0}", batchSize));
			}

			// write request
			using (Stream stream = request.GetRequestStream())
			{
				// message body
				byte[] messageBytes = Encoding.UTF8.GetBytes(jobInfo);
				
				// write
				stream.Write(messageBytes, 0, messageBytes.Length);
			}
			
			// read result
			Retry(delegate()
			{
				// get response and read result
				using (WebResponse response = Utils.GetWebResponse(request))
				{
					// load xml result
					XmlDocument document = new XmlDocument();
					document.Load(response.GetResponseStream());
				
					// aliases
					XmlNamespaceManager manager = new XmlNamespaceManager(document.NameTable);
					manager.AddNamespace("xx", Consts.BulkNS);

					// get job id
					rValue = document.SelectSingleNode("xx:jobInfo/xx:id", manager).InnerText;
				}
			});
			
			// done
			return rValue;
		}

		/// <summary>
		/// Opens a batch for writing
		/// </summary>
		void OpenBatch()
		{
			// clear counter
			recordsCount = 0;
			
			// clear buffer
			dataTextBuffer.Length = 0;

			// fill header
			dataTextBuffer.Append(string.Join(",", columnNames) + "\n");

			// check if we have to use zip stream
			if (dataStream != null)
			{
				// create streams
				dataStream = new MemoryStream();
				// A fresh archive is started for each batch. IsStreamOwner false keeps dataStream
				// usable after zipStream.Close.
				zipStream = new ZipOutputStream(dataStream);

				// leave stream open
				zipStream.IsStreamOwner = false;

				// set compress method
				zipStream.SetLevel(3);

				// zip unique file id
				zipEntryId = 1;
			}
		}

		/// <summary>
		/// Serializes a single value field as csv format
		/// </summary>
		/// <param name="value">Value object</param>
		void SerializeValue(object value)
		{
			// check for null
			if (value == null)
			{
				// append empty text
				dataTextBuffer.Append("#N/A");

				// done
				return;
			}

			// serialize as string
			if (value is string)
			{
				// escape string
				value = string.Format("\"{0}\"", ((string)value).Replace("\"", "\"\""));

				// append string
				dataTextBuffer.Append((string)value);

				// done
				return;
			}

			// serialize binary as zip item
			if (value is byte[])
			{
				// write refernce entry. This is simply the zip entry index
				SerializeValue(string.Format("Content[{0}]", zipEntryId));

				// write zip entry
				WriteZipEntry(zipEntryId.ToString(), (byte[])value);

				// done
				zipEntryId++;

				// done
				return;
			}
			
			// unhandled type
			throw new Exception(string.Format(Res.Common.UnhandledType_1P, value.GetType().Name));
		}

		/// <summary>
		/// Writes a byte array as zip entry
		/// </summary>
		/// <param name="refName">Ref name</param>
		/// <param name="value">Byte array</param>
		void WriteZipEntry(string refName, byte[] value)
		{
			// check if zip entry is initialized
			if (zipStream == null)
			{
				// Binary values can only be sent in compressed jobs, which are opened with
				// compressed set to true.
				throw new Exception("Zip stream is required for writing binary file");
			}

			// create zip entry
			ZipEntry entry = new ZipEntry(refName);
			// Size is set before PutNextEntry so the entry header records the exact length.
			entry.DateTime = DateTime.Now;
			entry.Size = value.Length;

			// write entry
			zipStream.PutNextEntry(entry);

			// write value
			zipStream.Write(value, 0, value.Length);
		}

		/// <summary>
		/// Open a batch to send data
		/// </summary>
		/// <param name="csvData">The csv data to send</param>
		/// <returns>Batch id</returns>
		string OpenBatch(string csvData)
		{			
			// result
			string rValue = string.Empty;

			// create request
			WebRequest request = service.GetRequest(string.Format(Consts.CreateBatch_1P, jobUrl));

			// set method
			request.Method = "POST";
			request.ContentType = "text/csv";

			// write request
			using (Stream stream = request.GetRequestStream())
			{
				// message body
				byte[] messageBytes = Encoding.UTF8.GetBytes(csvData);
				
				// write
				stream.Write(messageBytes, 0, messageBytes.Length);
			}

			// read response
			Retry(delegate()
			{
				// get response and read result
				using (WebResponse response = Utils.GetWebResponse(request))
				{
					// load xml result
					XmlDocument document = new XmlDocument();
					document.Load(response.GetResponseStream());
				
					// aliases
					XmlNamespaceManager manager = new XmlNamespaceManager(document.NameTable);
					manager.AddNamespace("xx", Consts.BulkNS);

					// get batch id
					rValue = document.SelectSingleNode("xx:batchInfo/xx:id", manager).InnerText;
				}
			});
			
			// all 
			return rValue;

		}

		/// <summary>
		/// Lists the batches of the job
		/// </summary>
		/// <param name="internalBatchId">Id of the batch we created</param>
		/// <param name="wereAllBatchesQueued">True if the server queued additional batches</param>
		/// <returns>Other batches of the job, by id with their state</returns>
		Dictionary<string, string> CheckBatch(string internalBatchId, out bool wereAllBatchesQueued)
		{
			// Dictionary<batchId, state>
			Dictionary<string, string> batchDict = new Dictionary<string, string>();

			// create request
			WebRequest request = service.GetRequest(string.Format(Consts.CreateBatch_1P, jobUrl));

			// Written inside the retried delegate and copied out afterwards, because an out
			// parameter cannot be captured by a lambda.
			bool allQueued = false;

			// read result
			Retry(delegate()
			{
				// get response and read result
				using (WebResponse response = Utils.GetWebResponse(request))
				{
					// load xml result
					XmlDocument document = new XmlDocument();
					document.Load(response.GetResponseStream());
				
					// aliases
					XmlNamespaceManager manager = new XmlNamespaceManager(document.NameTable);
					manager.AddNamespace("xx", Consts.BulkNS);

					XmlNodeList nodes = document.SelectNodes("xx:batchInfoList/xx:batchInfo", manager);

					for (int i = 0; i < nodes.Count; i++)
					{
						string batchId = nodes[i].SelectSingleNode("xx:id", manager).InnerText;
						string state = nodes[i].SelectSingleNode("xx:state", manager).InnerText;

						//this is the batch we're currently working
						if (batchId == internalBatchId)
						{
							//we know this is our batch and it's queued - but is it our only one?
							//the server may decide that we need additional batches queued
							if (state == "Queued" || nodes.Count > 1)
							{
								// Whatever our own batch's state, any other batch listed means
								// the server has added chunk batches.
								allQueued = (nodes.Count > 1);
							}
						}
						else
						{
							// Every batch other than the one this code created is returned, keyed
							// by id with its state.
							batchDict.Add(batchId, state);
						}
					}
				}
			});

			wereAllBatchesQueued = allQueued;
		
			return batchDict;

		}

		/// <summary>
		/// Waits for every batch in batchDict to complete. A null value marks a batch as done, and
		/// every result of each batch is queued.
		/// </summary>
		void QueueBatch(IDictionary<string, string> batchDict)
		{
			if (batchQueue == null)
			{
				batchQueue = new Queue();
			}


			//polling every 10 seconds may be too often, increase the seconds waiting every time
			int backOffTime = 1;

			while (batchDict.Any(h => h.Value != null))
			{
				
				// Waits 10, 20, then 30 seconds at most between rounds.
				System.Threading.Thread.Sleep(_GetBackOffTime(backOffTime) * 1000);
				backOffTime++;

				foreach (var batch in batchDict.ToArray())
				{
					//null means it's done with everything it needed to do
					if (batch.Value != null)
					{
						// store batchId
						batchId = batch.Key;

						string stateMessage = string.Empty;

						// A batch already reported as Completed skips the status request. Others
						// are checked through the shared batchId field set just above.
						string batchState = batch.Value == "Completed"
							? "Completed"
							: CheckBatchStatus(out stateMessage);

						// batch finished
						if (batchState == "Completed")
						{
							// queue know batch
							foreach (object result in GetBatchResultList())
							{
								batchQueue.Enqueue(result);
							}

							// remove batchId from waiting list 
							batchDict[batch.Key] = null;

							//restore initial loop delay
							backOffTime = 0;
						}

						// done, but, with errors
						else if (batchState == "Failed")
						{
							// A single failed chunk aborts the whole query.
							throw new Exception(string.Format(Res.SforceJob.BatchHasFailedWithMessage_1P, stateMessage));
						}

					}
				}

				
			}
		}

		/// <summary>
		/// For example, 1 gives 10, 2 gives 20, and 3 or more give 30. A count of 0 gives 0, which
		/// makes the next round run immediately.
		/// </summary>
		public static int _GetBackOffTime(int backoffsCount)
		{
			//the backoff, in seconds
			//up to half a minute
			return Math.Min(10 * backoffsCount, 30);
			
		}

		/// <summary>
		/// Gets status of a batch
		/// </summary>
		/// <returns>Batch status</returns>
		string CheckBatchStatus(out string lmessage)
		{
			// return value
			string rValue = string.Empty;
			string lmess = string.Empty;

			// create request
			WebRequest request = this.service.GetRequest(string.Format(Consts.GetBatchInfo_2P, this.jobUrl, batchId));

			// get response and read result
			Retry(delegate()
			{
				// get response and read result
				using (WebResponse response = Utils.GetWebResponse(request))
				{
					// load xml result
					XmlDocument document = new XmlDocument();
					document.Load(response.GetResponseStream());

					// aliases
					XmlNamespaceManager manager = new XmlNamespaceManager(document.NameTable);
					manager.AddNamespace("xx", Consts.BulkNS);

					// get state
					rValue = document.SelectSingleNode("xx:batchInfo/xx:state", manager).InnerText;

					// stateMessage is optional in the batch info, so it stays empty when absent.
					XmlNode stateNode = document.SelectSingleNode("xx:batchInfo/xx:stateMessage", manager);
					if (stateNode != null)
					{
						lmess = stateNode.InnerText;
					}
				}
			});
			lmessage = lmess;
			return rValue;
		}


		/// <summary>
		/// Lists the result ids of the batch named by the batchId field.
		/// </summary>
		Queue GetBatchResultList()
		{
			Queue rValue = new Queue();

			// create request
			WebRequest request = this.service.GetRequest(string.Format(Consts.GetBatchResultList_2P, this.jobUrl, batchId));

			// get response and read result
			Retry(delegate()
			{
				
				// get response and read result
				using (WebResponse response = Utils.GetWebResponse(request))
				{

					// load xml result
					XmlDocument document = new XmlDocument();
					document.Load(response.GetResponseStream());

					// aliases
					XmlNamespaceManager manager = new XmlNamespaceManager(document.NameTable);
					manager.AddNamespace("xx", Consts.BulkNS);

					// A batch can return several result files. Each id is queued in server order,
					// paired with its batch id.
					foreach (XmlElement batch in document.SelectNodes("xx:result-list/xx:result", manager))
					{
						rValue.Enqueue(new KeyValuePair<string, string>(batchId, batch.InnerText));
					}
				}
			});
			
			return rValue;
		}



		/// <summary>
		/// Opens the next batch result as csv
		/// </summary>
		/// <returns>Csv reader, null if no results are left</returns>
		TextFieldParser OpenCsv()
		{
			// All results have been consumed.
			if (batchQueue.Count == 0)
			{
				return null;
			}

			KeyValuePair<string, string> result = (KeyValuePair<string, string>)batchQueue.Dequeue();
			string resultId = result.Value;

			// create request
			WebRequest request = service.GetRequest(string.Format(Consts.GetBatchResult_3P, jobUrl, result.Key, resultId));

			TextFieldParser rValue = null;

			// read result
			Retry(delegate()
			{
				// The response is kept in a field and not disposed here, because the parser reads
				// from its stream until ReadRecord disposes it.
				webResponse = Utils.GetWebResponse(request);
				Stream stream = webResponse.GetResponseStream();
				rValue = new TextFieldParser(stream);
				rValue.HasFieldsEnclosedInQuotes = true;
				rValue.SetDelimiters(new string[] { "," });
			});
			
			//we parse it later on - the headers are at the beginning
			csvHeaders = rValue.ReadFields();

			return rValue;
		}

		#endregion

		private void Retry(Action action)
		{
			// MaxRetries + 1 is passed as the attempt count, so a MaxRetries of 0 still makes one
			// attempt.
			WelreRio.SqlServer.SSIS.Retry.Do(action, this.service.RetryInterval, this.service.MaxRetries + 1, this.service.RetryErrorRegex);
		}

		private T Retry<T>(Func<T> action)
		{
			return WelreRio.SqlServer.SSIS.Retry.Do<T>(action, this.service.RetryInterval, this.service.MaxRetries + 1, this.service.RetryErrorRegex);
		}
	}
}
