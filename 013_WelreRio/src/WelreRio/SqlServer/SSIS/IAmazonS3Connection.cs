/*
 * Defines a COM-visible contract for an Amazon S3 storage connection. It holds server, secure and
 * calling options, credentials, timeout and proxy settings, and offers bucket listing and
 * per-object get, send, remove and copy.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    [Guid("78C1B5E7-53A2-4505-9350-0EBF2520C289"), ComVisible(true)]
    public interface IAmazonS3Connection
    {
        string ServerHost { get; set; }
        bool ServerSecure { get; set; }
        bool ServerRegularCalling { get; set; }
        String ServerUser { get; set; }
        String ServerPassword { get; set; }
        int ServerTimeout { get; set; }

        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        string ProxyUser { get; set; }
        string ProxyPassword { get; set; }

        Object Connect();
        void Close();
        bool IsConnected();

        string[] GetBucketsList();
        /// <summary>
        /// Bucket contents and objects come back untyped, so callers cast them.
        /// </summary>
        Object[] GetBucketContent(string bucket);
        Object GetObject(string bucket, string name);
        /// <summary>
        /// The data is passed as an untyped object together with a content type and an
        /// access-control string.
        /// </summary>
        void SendObject(string bucket, string name, Object stream, string contentType, string acl);
        void RemoveObject(string bucket, string name);
        void CopyObject(string srcBucket, string srcName, string destBucket, string destName);
    }
}
