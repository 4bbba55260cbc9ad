/*
 * Wraps another WebRequest so that the request body goes out gzip-compressed. The constructor
 * marks the inner request's Content-Encoding header as gzip, and the request-stream methods hand
 * back a GZipStream laid over the inner stream. Every other member forwards to the inner request
 * unchanged. GZipStream writes its final block only when it is disposed, so callers should close
 * the returned stream before asking for the response.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class GzipWebRequest : WebRequest
    {
        private WebRequest _webRequest;
        /// <summary>
        /// Stays null until a request stream is first obtained; after that it is the one
        /// compressing stream that is handed out every time.
        /// </summary>
        private Stream _gzipRequestStream;

        public GzipWebRequest(WebRequest webRequest)
        {
            _webRequest = webRequest;
            // The header is set at construction so it is already present before any body is
            // written; assigning a new collection through the Headers setter later would drop it.
            _webRequest.Headers[HttpRequestHeader.ContentEncoding] = "gzip";
        }

        public override Stream GetRequestStream()
        {
            return setCompressionStreamOnce(_webRequest.GetRequestStream());
        }

        /// <summary>
        /// Only the End call wraps the stream, so the asynchronous path gets compression as well.
        /// </summary>
        public override IAsyncResult BeginGetRequestStream(AsyncCallback callback, object state)
        {
            return _webRequest.BeginGetRequestStream(callback, state);
        }

        public override Stream EndGetRequestStream(IAsyncResult asyncResult)
        {
            return setCompressionStreamOnce(_webRequest.EndGetRequestStream(asyncResult));
        }

        public override WebResponse GetResponse()
        {
            return _webRequest.GetResponse();
        }

        public override IAsyncResult BeginGetResponse(AsyncCallback callback, object state)
        {
            return _webRequest.BeginGetResponse(callback, state);
        }

        public override WebResponse EndGetResponse(IAsyncResult asyncResult)
        {
            return _webRequest.EndGetResponse(asyncResult);
        }

        public override string Method
        {
            get { return _webRequest.Method; }
            set { _webRequest.Method = value; }
        }

        public override Uri RequestUri
        {
            get { return _webRequest.RequestUri; }
        }

        public override WebHeaderCollection Headers
        {
            get { return _webRequest.Headers; }
            set { _webRequest.Headers = value; }
        }

        public override long ContentLength
        {
            get { return _webRequest.ContentLength; }
            set { _webRequest.ContentLength = value; }
        }
        public override string ContentType
        {
            get { return _webRequest.ContentType; }
            set { _webRequest.ContentType = value; }
        }

        public override ICredentials Credentials
        {
            get { return _webRequest.Credentials; }
            set { _webRequest.Credentials = value; }
        }

        public override bool PreAuthenticate
        {
            get { return _webRequest.PreAuthenticate; }
            set { _webRequest.PreAuthenticate = value; }
        }

        public override bool UseDefaultCredentials
        {
            get { return _webRequest.UseDefaultCredentials; }
            set { _webRequest.UseDefaultCredentials = value; }
        }

        public override int Timeout
        {
            get { return _webRequest.Timeout; }
            set { _webRequest.Timeout = value; }
        }

        public override IWebProxy Proxy
        {
            get { return _webRequest.Proxy; }
            set { _webRequest.Proxy = value; }
        }

        public override string ConnectionGroupName
        {
            get { return _webRequest.ConnectionGroupName; }
            set { _webRequest.ConnectionGroupName = value; }
        }


        /// <summary>
        /// Later calls return the cached GZipStream and ignore the stream they are passed, so two
        /// requests for the body write through a single compressor.
        /// </summary>
        private Stream setCompressionStreamOnce(Stream requestStream)
        {
            if (_gzipRequestStream == null)
            {
                _gzipRequestStream = new GZipStream(requestStream, CompressionMode.Compress);
            }

            return _gzipRequestStream;
        }

    }
}
