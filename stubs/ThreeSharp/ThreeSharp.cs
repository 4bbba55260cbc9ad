// Stand-in for the ThreeSharp S3 client library (Affirma.ThreeSharp, not served): S3 REST calls signed with the key (signature version 2).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Affirma.ThreeSharp.Model;

namespace Affirma.ThreeSharp
{
    public enum ThreeSharpSignatureVersion { OnlyDateInHeader }

    public enum ThreeSharpSHAMethod { SHA1 }

    /// <summary>Regular: http(s)://server/bucket/key; Subdomain: http(s)://bucket.server/key.</summary>
    public enum CallingFormat { Regular, Subdomain }

    public class ThreeSharpConfig
    {
        public ThreeSharpSignatureVersion SignatureVersion { get; set; }
        public ThreeSharpSHAMethod SHAMethod { get; set; }
        public string Server { get; set; } = "s3.amazonaws.com";
        public bool IsSecure { get; set; } = true;
        public CallingFormat Format { get; set; }
        public string AwsAccessKeyID { get; set; }
        public string AwsSecretAccessKey { get; set; }
        public string UserAgent { get; set; }
        public IWebProxy Proxy { get; set; }
    }

    public interface IThreeSharp
    {
        BucketListResponse BucketList(BucketListRequest request);
        ObjectGetResponse ObjectGet(ObjectGetRequest request);
        ObjectAddResponse ObjectAdd(ObjectAddRequest request);
        ObjectDeleteResponse ObjectDelete(ObjectDeleteRequest request);
        ObjectCopyResponse ObjectCopy(ObjectCopyRequest request);
    }

    /// <summary>Query parameters of a bucket listing.</summary>
    public static class ThreeSharpQueryParameter
    {
        public enum QueryString { Marker, Prefix }

        public static string AsString(this QueryString parameter)
        {
            return parameter.ToString().ToLowerInvariant();
        }
    }
}

namespace Affirma.ThreeSharp.Model
{
    /// <summary>What requests and responses share: the object they name and its data.</summary>
    public abstract class Transfer : IDisposable
    {
        // a response whose body stream the caller has taken over (disposing the response then leaves it open)
        private bool _isResponseReady;

        internal bool IsResponseReady { get { return _isResponseReady; } }

        public string BucketName { get; protected set; }
        public string Key { get; protected set; }
        public Stream DataStream { get; set; }
        public long BytesTotal { get; set; }
        public WebHeaderCollection Headers { get; } = new WebHeaderCollection();

        public virtual void Dispose()
        {
        }
    }

    public abstract class Request : Transfer
    {
        // set by callers that give the content type of the data they send
        private string m_contentType;

        public string Method { get; protected set; } = "GET";
        public int Timeout { get; set; } = 100000;
        public IDictionary<string, string> QueryList { get; } = new SortedDictionary<string, string>(StringComparer.Ordinal);

        internal string ContentType { get { return m_contentType; } }

        protected Request(string bucket, string key)
        {
            BucketName = bucket;
            Key = key;
        }
    }

    /// <summary>A response owns the stream of its body until it is marked ready (handed to the caller).</summary>
    public abstract class ResponseBase : Transfer
    {
        internal HttpWebResponse WebResponse { get; set; }

        public override void Dispose()
        {
            if (!IsResponseReady)
            {
                DataStream?.Dispose();
                WebResponse?.Dispose();
            }
        }
    }

    public abstract class Response : ResponseBase
    {
        /// <summary>The body read as XML (listings).</summary>
        public XmlDocument StreamResponseToXmlDocument()
        {
            var doc = new XmlDocument();
            using (var reader = new StreamReader(DataStream, Encoding.UTF8))
            {
                var text = reader.ReadToEnd();
                // The listings come in S3's namespace; the callers read them without one.
                doc.LoadXml(text.Replace(" xmlns=\"http://s3.amazonaws.com/doc/2006-03-01/\"", string.Empty));
            }
            return doc;
        }
    }

    public sealed class BucketListRequest : Request
    {
        /// <summary>With no bucket, lists the buckets of the account.</summary>
        public BucketListRequest(string bucket) : base(bucket, null) { }
    }

    public sealed class ObjectGetRequest : Request
    {
        public ObjectGetRequest(string bucket, string key) : base(bucket, key) { }
    }

    public sealed class ObjectAddRequest : Request
    {
        public ObjectAddRequest(string bucket, string key) : base(bucket, key) { Method = "PUT"; }
    }

    public sealed class ObjectDeleteRequest : Request
    {
        public ObjectDeleteRequest(string bucket, string key) : base(bucket, key) { Method = "DELETE"; }
    }

    public sealed class ObjectCopyRequest : Request
    {
        public ObjectCopyRequest(string sourceBucket, string sourceKey, string destinationBucket, string destinationKey)
            : base(destinationBucket, destinationKey)
        {
            Method = "PUT";
            Headers.Add("x-amz-copy-source", "/" + sourceBucket + "/" + sourceKey);
        }
    }

    public sealed class BucketListResponse : Response { }
    public sealed class ObjectGetResponse : Response { }
    public sealed class ObjectAddResponse : Response { }
    public sealed class ObjectDeleteResponse : Response { }
    public sealed class ObjectCopyResponse : Response { }
}

namespace Affirma.ThreeSharp.Query
{
    /// <summary>Sends each request to S3 (or any server of the same REST interface) and hands back its response.</summary>
    public class ThreeSharpQuery : IThreeSharp
    {
        private readonly ThreeSharpConfig config;

        public ThreeSharpQuery(ThreeSharpConfig config)
        {
            this.config = config;
        }

        public BucketListResponse BucketList(BucketListRequest request) { return Send(request, new BucketListResponse()); }
        public ObjectGetResponse ObjectGet(ObjectGetRequest request) { return Send(request, new ObjectGetResponse()); }
        public ObjectAddResponse ObjectAdd(ObjectAddRequest request) { return Send(request, new ObjectAddResponse()); }
        public ObjectDeleteResponse ObjectDelete(ObjectDeleteRequest request) { return Send(request, new ObjectDeleteResponse()); }
        public ObjectCopyResponse ObjectCopy(ObjectCopyRequest request) { return Send(request, new ObjectCopyResponse()); }

        private T Send<T>(Request request, T response) where T : Response
        {
            string bucket = request.BucketName, key = request.Key ?? string.Empty;
            string escapedKey = string.Join("/", Array.ConvertAll(key.Split('/'), Uri.EscapeDataString));
            string host = config.Server, path = "/";
            if (!string.IsNullOrEmpty(bucket))
            {
                if (config.Format == CallingFormat.Subdomain)
                    host = bucket + "." + config.Server;
                else
                    path = "/" + bucket + "/";
                path += escapedKey;
            }
            var query = new StringBuilder();
            foreach (var pair in request.QueryList)
                query.Append(query.Length == 0 ? "?" : "&").Append(pair.Key).Append('=').Append(Uri.EscapeDataString(pair.Value ?? string.Empty));

            var web = (HttpWebRequest)WebRequest.Create((config.IsSecure ? "https://" : "http://") + host + path + query);
            web.Method = request.Method;
            web.Timeout = request.Timeout;
            web.UserAgent = config.UserAgent;
            if (config.Proxy != null)
                web.Proxy = config.Proxy;
            foreach (string name in request.Headers)
                web.Headers[name] = request.Headers[name];
            string date = DateTime.UtcNow.ToString("r");
            web.Headers["x-amz-date"] = date;
            if (request.ContentType != null)
                web.ContentType = request.ContentType;

            // signature version 2: verb, MD5, type, date (empty: x-amz-date carries it), amz headers, resource
            var amz = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (string name in web.Headers)
                if (name.StartsWith("x-amz-", StringComparison.OrdinalIgnoreCase))
                    amz[name.ToLowerInvariant()] = web.Headers[name];
            var toSign = new StringBuilder();
            toSign.Append(web.Method).Append('\n').Append('\n').Append(request.ContentType ?? string.Empty).Append('\n').Append('\n');
            foreach (var pair in amz)
                toSign.Append(pair.Key).Append(':').Append(pair.Value).Append('\n');
            toSign.Append(string.IsNullOrEmpty(bucket) ? "/" : "/" + bucket + "/" + escapedKey);
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(config.AwsSecretAccessKey ?? string.Empty)))
                web.Headers["Authorization"] = "AWS " + config.AwsAccessKeyID + ":" +
                    Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(toSign.ToString())));

            if (web.Method == "PUT")
            {
                web.ContentLength = request.DataStream != null ? request.BytesTotal : 0;
                if (request.DataStream != null)
                    using (var body = web.GetRequestStream())
                        request.DataStream.CopyTo(body);
            }
            var answer = (HttpWebResponse)web.GetResponse();
            response.WebResponse = answer;
            response.DataStream = answer.GetResponseStream();
            response.BytesTotal = answer.ContentLength;
            return response;
        }
    }
}
