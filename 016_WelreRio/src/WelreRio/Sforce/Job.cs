/*
 * Runs a Salesforce Bulk API job over HTTP, either reading query results or writing CSV batches.
 * OpenRead creates a query job, posts the query as a batch and polls until its results, or those
 * of every split batch, are ready, queuing their result ids; ReadRecord then streams rows from
 * each result in turn. OpenWrite creates a job from caller-supplied XML; AddRecord buffers CSV
 * rows, with byte arrays stored as zip entries in zipped mode, and SendBatch posts the buffer as
 * one batch and starts a fresh one. An Open call must come first, since it sets the job id and job
 * URL every later request builds on; Close marks the job Closed and clears that state.
 */
using WelreRio.Sforce;
using WelreRio.Sforce.Service;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using WelreRio.SqlServer.SSIS;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Sforce
{
    sealed class Job : IDisposable
    {
        /// <summary>
        /// Request templates; the _NP suffix gives how many numbered placeholders each one takes.
        /// </summary>
        static class Consts
        {
            public const string JobUrl_3P = "{0}://{1}/services/async/{2}/job";
            public const string CreateBatch_1P = "{0}/batch";
            public const string BulkNS = "http://www.force.com/2009/06/asyncapi/dataload";
            public const string Newline = "\n";
            /// <summary>
            /// Name of the zip entry that carries the CSV text of a zipped batch; byte-array fields
            /// live in numbered entries beside it.
            /// </summary>
            public const string BinaryRefFile = "request.txt";
            /// <summary>
            /// Job-creation body; the placeholders are operation, object, concurrency mode and
            /// content type, and OpenRead fills the last two with Serial and CSV.
            /// </summary>
            public const string JobInfo_4P = @"<?xml version=""1.0"" encoding=""UTF-8""?>
				<jobInfo xmlns=""http://www.force.com/2009/06/asyncapi/dataload"">
					<operation>{0}</operation>
					<object>{1}</object>
					<concurrencyMode>{2}</concurrencyMode>
					<contentType>{3}</contentType>
				</jobInfo>";
            public const string JobInfoClose = @"<?xml version=""1.0"" encoding=""UTF-8""?>
				<jobInfo xmlns=""http://www.force.com/2009/06/asyncapi/dataload"">
					<state>Closed</state>
				</jobInfo>";
            public const string GetBatchInfo_2P = "{0}/batch/{1}";
            public const string GetChunkedBatchInfo_1P = "{0}/batch";
            public const string GetBatchResultList_2P = "{0}/batch/{1}/result";
            public const string GetBatchResult_3P = "{0}/batch/{1}/result/{2}";
        }

        private readonly GzipSforceService _service;

        /// <summary>
        /// Batch that _BatchStatus and _Results query; during a chunked wait it is moved to each
        /// split batch in turn.
        /// </summary>
        private string _internalBatchId;
        private string[] _csvHeaders;
        private uint _recordsCount;
        /// <summary>
        /// Base job collection URL until the job is created, then that URL plus "/" and the job id.
        /// </summary>
        private string _jobUrlPart;
        private StringBuilder _sb;
        /// <summary>
        /// Non-null marks zipped write mode; GoToNextBatch replaces it with a fresh stream for each
        /// batch.
        /// </summary>
        private MemoryStream _localBatchCacheStream;
        private ZipOutputStream _localBatchCacheZipStream;
        private int _nextZipEntryNo;
        private string _jobId = string.Empty;
        /// <summary>
        /// Holds KeyValuePair entries of batch id and result id, consumed one at a time by
        /// _NextReader.
        /// </summary>
        private Queue _resultsToBeProcessed;
        /// <summary>
        /// Response whose stream feeds the current parser; ReadRecord disposes it once that parser
        /// runs dry.
        /// </summary>
        private WebResponse _currentWebResponse;
        private TextFieldParser _textFieldParser;
        private string[] _firstRead;

        public Job(GzipSforceService service)
        {
            _service = service;
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Blocks until the query has results, then returns with a parser on the first of them, or
        /// with none if there are no results; isTextDelimited picks queryAll over query.
        /// </summary>
        public void OpenRead(string sfObject, string query, bool isTextDelimited, int maxRows)
        {
            Uri uri = new Uri(((_SforceService)_service).Url);
            _jobUrlPart = string.Format(Consts.JobUrl_3P, uri.Scheme, uri.Host, _Service_Id(uri));

            // The job is created with maxRows as the chunk size header, so a positive maxRows
            // makes the service split the query into several batches.
            _jobId = _SetOperation(string.Format(Consts.JobInfo_4P,
                isTextDelimited ? "queryAll" : "query",
                sfObject,
                "Serial",
                "CSV"),
                maxRows);

            _jobUrlPart += "/" + _jobId;

            // The query text becomes the body of the job's first batch, and its id drives the
            // status polling below.
            _internalBatchId = _Execute(query);

            if (maxRows > 0)
            {
                // Collect the batches of the job until all of them are queued.
                Dictionary<string, string> batchInfo = new Dictionary<string, string>();
                bool wereAllBatchesQueued = false;
                string originalBatchId = _internalBatchId;
                while (!wereAllBatchesQueued)
                {
                    // Only ids not already known are merged in, so entries _WaitForBatchCompletion
                    // has set to null as finished keep that mark and are neither waited on nor
                    // read twice.
                    batchInfo = batchInfo
                        .Concat(_BatchStatuses(originalBatchId, out wereAllBatchesQueued).Where(b => !batchInfo.ContainsKey(b.Key)))
                        .ToDictionary(k => k.Key, k => k.Value);

                    // No sibling so far means the split has not progressed yet; wait and
                    // list again instead of polling completion.
                    if (batchInfo.Count == 0)
                    {
                        System.Threading.Thread.Sleep(5000);
                    }
                    else
                    {
                        _WaitForBatchCompletion(batchInfo);
                    }
                }

                // The queue now holds the results of all finished split batches, and the parser
                // opens the first.
                _textFieldParser = _NextReader();
                return;
            }

            // Without chunking the single batch is polled every 30 seconds; any state other than
            // Completed or Failed keeps the loop going, with no limit on the number of polls.
            while (_resultsToBeProcessed == null)
            {
                // 30 second pause between batch checks.
                System.Threading.Thread.Sleep(30000);

                string batchStatusMessage = string.Empty;
                string batchStatus = _BatchStatus(out batchStatusMessage);
                if (batchStatus == "Completed") //sucess
                {
                    _resultsToBeProcessed = _Results();
                    _textFieldParser = _NextReader();
                }
                else if (batchStatus == "Failed")
                {
                    throw new Exception(string.Format(@"Salsesforce batch failed: {0}", batchStatusMessage));
                }
            }
        }

        /// <summary>
        /// Creates the write job from the full job XML the caller passes, without a chunk size, and
        /// returns its id; with isZipped the stream made here only switches on zipped mode.
        /// </summary>
        public string OpenWrite(string jobInfo, string[] csvHeaders, bool isZipped)
        {
            if (null == csvHeaders || 0 == csvHeaders.Length)
                throw new Exception("Column headers are required.");

            Uri uri = new Uri(((_SforceService)_service).Url);
            _jobUrlPart = string.Format(Consts.JobUrl_3P, uri.Scheme, uri.Host, _Service_Id(uri));

            _jobId = _SetOperation(jobInfo, 0);

            _csvHeaders = csvHeaders;

            _jobUrlPart += "/" + _jobId;

            _sb = new StringBuilder();
            if (isZipped)
            {
                _localBatchCacheStream = new MemoryStream(); //open the local zip memory stream cache
            }
            // Must run before AddRecord: it writes the header row into the buffer and, in zipped
            // mode, opens the zip stream that byte-array fields need.
            GoToNextBatch();

            return _jobId;
        }

        /// <summary>
        /// Does nothing unless a job is open; otherwise posts the Closed state to the job URL, then
        /// clears the job id, URL, buffers and read state so the instance can open another job.
        /// </summary>
        public void Close()
        {
            if (IsOpen())
            {
                WebRequest req = _service.GetRequest(_jobUrlPart);
                req.Method = "POST";
                req.ContentType = "application/xml; charset=UTF-8";
                using (System.IO.Stream stream = req.GetRequestStream())
                {
                    byte[] command = Encoding.UTF8.GetBytes(Consts.JobInfoClose);
                    stream.Write(command, 0, command.Length);
                }

                Retry(() => WelreRio.SqlServer.SSIS.Utils.GetWebResponse(req).Close());

                _jobId = string.Empty;
                _csvHeaders = null;
                _recordsCount = 0;
                _jobUrlPart = string.Empty;
                _sb = null;
                _localBatchCacheStream = null;
                _localBatchCacheZipStream = null;
                _internalBatchId = string.Empty;
                _resultsToBeProcessed = null;
                _textFieldParser = null;
                _firstRead = null;
            }
        }

        public bool IsOpen()
        {
            return !string.IsNullOrEmpty(_jobId);
        }

        /// <summary>
        /// Appends one CSV line to the buffer in the order given; row needs at least one value
        /// because row[0] is written before the loop.
        /// </summary>
        public void AddRecord(object[] row)
        {
            _Append(row[0]);
            for (int i = 1; i < row.Length; i++)
            {
                _sb.Append(",");
                _Append(row[i]);
            }

            _sb.Append(Consts.Newline);
            ++_recordsCount;
        }

        /// <summary>
        /// Returns the new batch id, or an empty string when no row was added since the last batch,
        /// in which case no request is made and the buffer is kept.
        /// </summary>
        public string SendBatch()
        {
            string batchId = string.Empty;

            if (_recordsCount > 0)
            {
                WebRequest req = _service.GetRequest(string.Format(Consts.CreateBatch_1P, _jobUrlPart));
                req.Method = "POST";

                if (_localBatchCacheStream != null)
                {
                    req.ContentType = "zip/csv";
                    // The CSV text goes in last, after the numbered entries that its "@/n" fields
                    // point to.
                    _AddZipEntry(Consts.BinaryRefFile, Encoding.UTF8.GetBytes(_sb.ToString()));
                    // Disposing finishes the archive; since IsStreamOwner is false, the
                    // MemoryStream stays open so it can be rewound and copied into the request.
                    _localBatchCacheZipStream.Dispose();
                    _localBatchCacheZipStream = null;
                    _localBatchCacheStream.Seek(0, SeekOrigin.Begin);
                    using (System.IO.Stream stream = req.GetRequestStream())
                    {
                        WelreRio.SqlServer.SSIS.Utils.CopyStream(_localBatchCacheStream, stream);
                    }
                }
                else
                {
                    req.ContentType = "text/csv; charset=UTF-8";
                    using (System.IO.Stream stream = req.GetRequestStream())
                    {
                        byte[] buffer = Encoding.UTF8.GetBytes(_sb.ToString());
                        stream.Write(buffer, 0, buffer.Length);
                    }
                }

                Retry(() =>
                {
                    using (WebResponse webResponse = SqlServer.SSIS.Utils.GetWebResponse(req))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(webResponse.GetResponseStream());
                        XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                        nsmgr.AddNamespace("ns", Consts.BulkNS);
                        XmlNode idNode = doc.SelectSingleNode(@"/ns:batchInfo/ns:id", nsmgr);
                        batchId = idNode.InnerText;
                    }
                });

                GoToNextBatch();
            }

            return batchId;
        }

        /// <summary>
        /// Returns the next data row across all queued results, or null once the last one is
        /// exhausted. When a parser reaches its end, it and its response are disposed and the next
        /// result is opened; header rows never come back here because _NextReader already read
        /// them.
        /// </summary>
        public string[] ReadRecord()
        {
            string[] record = null;
            while (null != _textFieldParser)
            {
                record = _textFieldParser.ReadFields();
                if (null != record)
                    break;

                _textFieldParser.Dispose();
                _currentWebResponse.Dispose();
                if (_resultsToBeProcessed.Count == 0)
                    break;

                _textFieldParser = _NextReader();
            }

            return record;
        }

        public uint RecordsCount
        {
            get { return _recordsCount; }
        }

        /// <summary>
        /// Headers of the result being read, not the headers given to OpenWrite; null before any
        /// result has been opened.
        /// </summary>
        public string[] CsvHeaders
        {
            get { return _firstRead; }
        }

        /// <summary>
        /// Scans the URL's path segments from the last one back and returns the first that parses
        /// as a number, e.g. segments "u/", "45.0/", "abc" give 45 because "abc" fails first.
        /// </summary>
        double _Service_Id(System.Uri url)
        {
            double id = 27.0;
            for (int i = url.Segments.Length - 1; i >= 0; i--)
            {
                if (double.TryParse(url.Segments[i].Trim('/'), NumberStyles.Any, CultureInfo.InvariantCulture, out id))
                    break;
            }

            return id;
        }

        /// <summary>
        /// Posts the job XML to the job collection URL and returns the id from the jobInfo reply; a
        /// maxRows of 100000, say, sends the header value "chunkSize=100000".
        /// </summary>
        string _SetOperation(string jobInfoToBeSent, int maxRows)
        {
            string jobId = string.Empty;

            //set the operation type
            WebRequest req = _service.GetRequest(_jobUrlPart);
            req.Method = "POST";
            req.ContentType = "application/xml; charset=UTF-8";
            // Zero means no chunk size header, which is how OpenWrite creates its job.
            if (maxRows != 0)
                req.Headers.Add("Sforce-Enable-PKChunking", string.Format("chunkSize={0}", maxRows));
            using (System.IO.Stream stream = req.GetRequestStream())
            {
                byte[] command = Encoding.UTF8.GetBytes(jobInfoToBeSent);
                stream.Write(command, 0, command.Length);
            }

            Retry(() =>
            {
                using (WebResponse webResponse = SqlServer.SSIS.Utils.GetWebResponse(req))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(webResponse.GetResponseStream());
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                    nsmgr.AddNamespace("ns", Consts.BulkNS);
                    XmlNode idNode = doc.SelectSingleNode(@"/ns:jobInfo/ns:id", nsmgr);
                    jobId = idNode.InnerText;
                }
            });

            return jobId;
        }

        /// <summary>
        /// Also called after every sent batch; a new MemoryStream is needed each time because the
        /// previous one holds the finished archive of the batch just sent.
        /// </summary>
        void GoToNextBatch()
        {
            _recordsCount = 0;
            _sb.Length = 0; //clear the text buffer
            _sb.Append(string.Join(",", _csvHeaders) + Consts.Newline); //reappend the headers row to the newly emptied text build

            if (_localBatchCacheStream != null)
            {
                _localBatchCacheStream = new MemoryStream(); //open the local zip memory stream cache
                _localBatchCacheZipStream = new ZipOutputStream(_localBatchCacheStream);
                _localBatchCacheZipStream.IsStreamOwner = false;

                _localBatchCacheZipStream.SetLevel(3);

                _nextZipEntryNo = 1;
            }
        }

        /// <summary>
        /// Writes one CSV field: null gives an empty field, and a string is quoted with inner
        /// quotes doubled, e.g. a "b becomes "a ""b". A byte array becomes the quoted reference
        /// "@/n" to zip entry n, and any other type, numbers included, throws.
        /// </summary>
        void _Append(object o)
        {
            if (null == o)
            {
                _sb.Append("");
                return;
            }

            if (o is string)
            {
                o = string.Format(@"""{0}""", ((string)o).Replace(@"""", @""""""));
                _sb.Append((string)o);
                return;
            }

            if (o is byte[])
            {
                // The reference goes through the string branch, so "@/1" is written with quotes;
                // byte arrays need zipped mode, otherwise _AddZipEntry throws.
                _Append(string.Format(@"@/{0}", _nextZipEntryNo));
                _AddZipEntry(_nextZipEntryNo.ToString(), (byte[])o);
                _nextZipEntryNo++;
                return;
            }

            throw new Exception(string.Format(Res.Common.UnhandledType_1P, o.GetType().Name));
        }

        void _AddZipEntry(string entryName, byte[] entryData)
        {
            if (null == _localBatchCacheZipStream)
                throw new Exception("Zip stream is not associated with a cache stream.");

            ZipEntry ze = new ZipEntry(entryName);
            ze.DateTime = DateTime.Now;
            ze.Size = entryData.Length;
            _localBatchCacheZipStream.PutNextEntry(ze);
            _localBatchCacheZipStream.Write(entryData, 0, entryData.Length);
        }

        string _Execute(string jobDocument)
        {
            string result = string.Empty;

            WebRequest req = _service.GetRequest(string.Format(Consts.CreateBatch_1P, _jobUrlPart));
            req.Method = "POST";
            req.ContentType = "application/xml; charset=UTF-8";
            using (System.IO.Stream stream = req.GetRequestStream())
            {
                byte[] command = Encoding.UTF8.GetBytes(jobDocument);
                stream.Write(command, 0, command.Length);
            }

            Retry(() =>
            {
                using (WebResponse webResponse = SqlServer.SSIS.Utils.GetWebResponse(req))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(webResponse.GetResponseStream());
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                    nsmgr.AddNamespace("ns", Consts.BulkNS);
                    XmlNode idNode = doc.SelectSingleNode(@"/ns:batchInfo/ns:id", nsmgr);
                    result = idNode.InnerText;
                }
            });

            return result;
        }

        /// <summary>
        /// Lists every batch of the job and returns id to state for all but the originating batch.
        /// With only that batch listed the flag stays false whatever its state; e.g. the original
        /// plus b1 and b2 give {b1, b2} and true.
        /// </summary>
        Dictionary<string, string> _BatchStatuses(string internalBatchId, out bool wereAllBatchesQueued)
        {
            //get the batch info

            Dictionary<string, string> batchDict = new Dictionary<string, string>();

            WebRequest req = _service.GetRequest(string.Format(Consts.GetChunkedBatchInfo_1P, _jobUrlPart));
            bool allBatchesQueued = false;
            Retry(() =>
            {
                using (WebResponse webResponse = SqlServer.SSIS.Utils.GetWebResponse(req))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(webResponse.GetResponseStream());
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                    nsmgr.AddNamespace("ns", Consts.BulkNS);
                    XmlNodeList nodeList = doc.SelectNodes(@"/ns:batchInfoList/ns:batchInfo", nsmgr);
                    for (int i = 0; i < nodeList.Count; i++)
                    {
                        var idNode = nodeList[i].SelectSingleNode(@"ns:id", nsmgr);
                        string id = idNode.InnerText;
                        XmlNode stateNode = nodeList[i].SelectSingleNode(@"ns:state", nsmgr);
                        string state = stateNode.InnerText;
                        // The originating batch is excluded from the result; whatever its
                        // state, all batches count as queued once a sibling is listed.
                        if (id == internalBatchId && (state == @"Queued" || nodeList.Count > 1))
                        {
                            allBatchesQueued = nodeList.Count > 1;
                        }
                        else if (id != internalBatchId)
                        {
                            batchDict.Add(id, state);
                        }
                    }
                }
            });

            wereAllBatchesQueued = allBatchesQueued;
            return batchDict;
        }

        /// <summary>
        /// Waits until every entry's value is null, which is how finished batches are marked. Each
        /// pass sleeps, then checks each pending batch, skipping the status request when the
        /// listing already said Completed. A completed batch has its results queued and its entry
        /// set to null; Failed throws; any other state waits for the next pass.
        /// </summary>
        void _WaitForBatchCompletion(IDictionary<string, string> batches)
        {
            if (_resultsToBeProcessed == null)
                _resultsToBeProcessed = new Queue();

            // Sleeps run 10, 20, then 30 seconds as this rises; a completion resets it to 0, so
            // the next pass sleeps 0 seconds and the climb restarts at 10.
            int counter = 1;

            while (batches.Any(b => b.Value != null))
            {
                // Dynamically resize batch wait time
                System.Threading.Thread.Sleep(_GetBackOffTime(counter) * 1000);
                counter++;

                // A snapshot is iterated because entries are reassigned inside the loop, which
                // would otherwise break the enumeration.
                foreach (var item in batches.ToArray())
                {
                    if (item.Value != null)
                    {
                        _internalBatchId = item.Key;

                        //wait for batch to finish
                        string batchStatusMessage = string.Empty;
                        string itemBatchStatus = item.Value == "Completed" ? "Completed" : _BatchStatus(out batchStatusMessage);
                        if (itemBatchStatus == "Completed") //sucess
                        {
                            // Every result id of each completed batch is queued.
                            foreach (object result in _Results())
                                _resultsToBeProcessed.Enqueue(result);
                            batches[item.Key] = null;
                            counter = 0; //reset the wait timer
                        }
                        else if (itemBatchStatus == "Failed")
                        {
                            throw new Exception(string.Format(@"Salesforce batch iteration failed: {0}", batchStatusMessage));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ten seconds per attempt, capped at 30: attempt 2 gives 20, attempt 5 gives 30, attempt 0
        /// gives 0.
        /// </summary>
        public static int _GetBackOffTime(int attempt)
        {
            return Math.Min(10 * attempt, 30);
        }

        /// <summary>
        /// Fetches the info of _internalBatchId and returns its state text; lmessage gets the state
        /// message, or an empty string when the reply has none.
        /// </summary>
        string _BatchStatus(out string lmessage)
        {
            string result = string.Empty;
            string lstatusmessage = string.Empty;

            WebRequest req = _service.GetRequest(string.Format(Consts.GetBatchInfo_2P, _jobUrlPart, _internalBatchId));
            Retry(() =>
            {
                using (WebResponse webResponse = SqlServer.SSIS.Utils.GetWebResponse(req))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(webResponse.GetResponseStream());
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                    nsmgr.AddNamespace("ns", Consts.BulkNS);
                    XmlNode stateNode = doc.SelectSingleNode(@"/ns:batchInfo/ns:state", nsmgr);
                    result = stateNode.InnerText;
                    XmlNode stateMessageNode = doc.SelectSingleNode(@"/ns:batchInfo/ns:stateMessage", nsmgr);
                    if (stateMessageNode != null) //no message is not an error
                    {
                        lstatusmessage = stateMessageNode.InnerText;
                    }
                }
            });
            lmessage = lstatusmessage;

            return result;
        }

        /// <summary>
        /// Lists the result ids of _internalBatchId, each paired with that batch id so _NextReader
        /// can build its URL after _internalBatchId has moved on to another batch.
        /// </summary>
        Queue _Results()
        {
            Queue queue = new Queue();

            WebRequest req = _service.GetRequest(string.Format(Consts.GetBatchResultList_2P, _jobUrlPart, _internalBatchId));
            Retry(() =>
            {
                using (WebResponse webResponse = SqlServer.SSIS.Utils.GetWebResponse(req))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(webResponse.GetResponseStream());
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                    nsmgr.AddNamespace("ns", Consts.BulkNS);
                    XmlNodeList nodeList = doc.SelectNodes(@"/ns:result-list/ns:result", nsmgr);
                    foreach (XmlElement subnode in nodeList)
                    {
                        queue.Enqueue(new KeyValuePair<string, string>(_internalBatchId, subnode.InnerText));
                    }
                }
            });

            return queue;
        }

        /// <summary>
        /// Opens the next queued result as a streaming parser for quoted, comma-separated fields
        /// and returns null when the queue is empty. The response stays open in _currentWebResponse
        /// because the parser reads its stream until ReadRecord disposes both.
        /// </summary>
        TextFieldParser _NextReader()
        {
            if (_resultsToBeProcessed.Count == 0)
                return null;

            // Each result id is fetched under the batch it was queued from.
            KeyValuePair<string, string> result = (KeyValuePair<string, string>)_resultsToBeProcessed.Dequeue();
            WebRequest req = _service.GetRequest(string.Format(Consts.GetBatchResult_3P, _jobUrlPart, result.Key, result.Value));

            TextFieldParser textFieldParser = null;
            Retry(() =>
            {
                _currentWebResponse = SqlServer.SSIS.Utils.GetWebResponse(req);
                Stream stream = _currentWebResponse.GetResponseStream();

                textFieldParser = new TextFieldParser(stream);
                textFieldParser.HasFieldsEnclosedInQuotes = true;
                textFieldParser.SetDelimiters(",");
            });

            //get headers
            _firstRead = textFieldParser.ReadFields();

            return textFieldParser;
        }

        /// <summary>
        /// All response reads in this class go through here; the attempt count passed to Retry.Do
        /// is MaxRetries plus one, alongside the service's retry interval and error pattern.
        /// </summary>
        void Retry(Action action)
        {
            SqlServer.SSIS.Retry.Do(action, _service.RetryInterval, 1 + _service.MaxRetries, _service.RetryErrorRegex);
        }

        T Retry<T>(Func<T> func)
        {
            return SqlServer.SSIS.Retry.Do(func, _service.RetryInterval, 1 + _service.MaxRetries, _service.RetryErrorRegex);
        }
    }
}
