/*
 * Wraps an existing WebRequest so that a request body written through it is gzip-compressed, while
 * every other property and the whole response path pass straight through to the wrapped request.
 * The constructor sets one header on the inner request. GetRequestStream and EndGetRequestStream
 * both route the inner stream through GetCompressedStream, which creates a single GZipStream on
 * first use and reuses it afterwards. GZipStream writes its final block only when closed, so the
 * caller must close the returned stream to complete the compressed body.
 */
namespace WelreRio.SqlServer.SSIS
{
	internal sealed class GzipWebRequest : System.Net.WebRequest
	{
		/// <summary>
		/// The request every member delegates to; it holds the actual URI, headers, credentials and
		/// connection settings.
		/// </summary>
		private System.Net.WebRequest innerRequest;

		/// <summary>
		/// Cached compressing wrapper around the inner request stream; it stays null until the
		/// first request-stream call.
		/// </summary>
		private System.IO.Stream compressedStream;

		public GzipWebRequest(System.Net.WebRequest request)
		{
			this.innerRequest = request;
			((System.Collections.Specialized.NameValueCollection)this.innerRequest.Headers)[af.S.A.bme(-516247463)] = af.S.A.bme(-516247474);
		}

		public override System.IO.Stream GetRequestStream()
		{
			return this.GetCompressedStream(this.innerRequest.GetRequestStream());
		}

		/// <summary>
		/// Begin passes through unchanged; compression is applied only in EndGetRequestStream, when
		/// the stream is actually handed out.
		/// </summary>
		public override System.IAsyncResult BeginGetRequestStream(System.AsyncCallback callback, object state)
		{
			return this.innerRequest.BeginGetRequestStream(callback, state);
		}

		public override System.IO.Stream EndGetRequestStream(System.IAsyncResult asyncResult)
		{
			return this.GetCompressedStream(this.innerRequest.EndGetRequestStream(asyncResult));
		}

		/// <summary>
		/// The response is not decompressed here; the inner response is returned as is.
		/// </summary>
		public override System.Net.WebResponse GetResponse()
		{
			return this.innerRequest.GetResponse();
		}

		public override System.IAsyncResult BeginGetResponse(System.AsyncCallback callback, object state)
		{
			return this.innerRequest.BeginGetResponse(callback, state);
		}

		public override System.Net.WebResponse EndGetResponse(System.IAsyncResult asyncResult)
		{
			return this.innerRequest.EndGetResponse(asyncResult);
		}

		public override string Method
		{
			get
			{
				return this.innerRequest.Method;
			}
			set
			{
				this.innerRequest.Method = value;
			}
		}

		public override System.Uri RequestUri
		{
			get
			{
				return this.innerRequest.RequestUri;
			}
		}

		public override System.Net.WebHeaderCollection Headers
		{
			get
			{
				return this.innerRequest.Headers;
			}
			set
			{
				this.innerRequest.Headers = value;
			}
		}

		public override long ContentLength
		{
			get
			{
				return this.innerRequest.ContentLength;
			}
			set
			{
				this.innerRequest.ContentLength = value;
			}
		}

		public override string ContentType
		{
			get
			{
				return this.innerRequest.ContentType;
			}
			set
			{
				this.innerRequest.ContentType = value;
			}
		}

		public override System.Net.ICredentials Credentials
		{
			get
			{
				return this.innerRequest.Credentials;
			}
			set
			{
				this.innerRequest.Credentials = value;
			}
		}

		public override bool PreAuthenticate
		{
			get
			{
				return this.innerRequest.PreAuthenticate;
			}
			set
			{
				this.innerRequest.PreAuthenticate = value;
			}
		}

		public override bool UseDefaultCredentials
		{
			get
			{
				return this.innerRequest.UseDefaultCredentials;
			}
			set
			{
				this.innerRequest.UseDefaultCredentials = value;
			}
		}

		public override int Timeout
		{
			get
			{
				return this.innerRequest.Timeout;
			}
			set
			{
				this.innerRequest.Timeout = value;
			}
		}

		public override System.Net.IWebProxy Proxy
		{
			get
			{
				return this.innerRequest.Proxy;
			}
			set
			{
				this.innerRequest.Proxy = value;
			}
		}

		public override string ConnectionGroupName
		{
			get
			{
				return this.innerRequest.ConnectionGroupName;
			}
			set
			{
				this.innerRequest.ConnectionGroupName = value;
			}
		}

		/// <summary>
		/// Only the first stream passed in gets wrapped: a later call returns the same GZipStream
		/// even if a different inner stream is given, so one instance serves one request body.
		/// Compress mode makes the stream write-only.
		/// </summary>
		private System.IO.Stream GetCompressedStream(System.IO.Stream stream)
		{
			if (this.compressedStream == null)
			{
				this.compressedStream = new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Compress);
			}
			return this.compressedStream;
		}
	}
}
