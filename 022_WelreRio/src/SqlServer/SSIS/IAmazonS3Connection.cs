/*
 * Gives COM callers access to Amazon S3. Callers connect and close, list buckets and their
 * contents, and get, send, remove or copy objects by bucket and name. Settings for server,
 * credentials, timeout and proxy are held in read-write properties.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// COM clients bind to this interface through its fixed GUID, so changing the GUID breaks
    /// existing callers.
    /// </summary>
    [GuidAttribute("CC82417E-53D4-48DA-B1FF-C5702C33DED1")]
    [ComVisibleAttribute(true)]
    public interface IAmazonS3Connection
    {
        object Connect();

        void Close();

        bool IsConnected();

        string[] GetBucketsList();

        object[] GetBucketContent(string bucket);

        /// <summary>
        /// Returns a plain object, so callers must cast it to the type the implementation hands
        /// back.
        /// </summary>
        Object GetObject(string bucket, string name);

        /// <summary>
        /// The data is passed as object, and the content type and ACL are sent along with the
        /// upload.
        /// </summary>
        void SendObject(string bucket, string name, Object stream, string contentType, string acl);

        void RemoveObject(string bucket, string name);

        /// <summary>
        /// Takes the source and destination bucket and name separately, so a copy can stay within
        /// one bucket or move between two.
        /// </summary>
        void CopyObject(string srcBucket, string srcName, string destBucket, string destName);

        string ServerHost
        {
            get;
            set;
        }

        bool ServerSecure
        {
            get;
            set;
        }

        bool ServerRegularCalling
        {
            get;
            set;
        }

        string ServerUser
        {
            get;
            set;
        }

        string ServerPassword
        {
            get;
            set;
        }

        int ServerTimeout
        {
            get;
            set;
        }

        string ProxyHost
        {
            get;
            set;
        }

        int ProxyPort
        {
            get;
            set;
        }

        string ProxyUser
        {
            get;
            set;
        }

        string ProxyPassword
        {
            get;
            set;
        }
    }
}
