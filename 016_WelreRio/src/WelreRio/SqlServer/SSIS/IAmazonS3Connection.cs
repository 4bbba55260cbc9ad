/*
 * COM-visible contract for an S3 object store connection. Host, secure and regular-calling flags,
 * credentials, timeout and proxy settings are properties, and Connect returns an object. Objects
 * are addressed by bucket and name to get, send, remove or copy them. SendObject takes the content
 * as an untyped object plus content type and ACL strings, and GetBucketContent returns an untyped
 * object array.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Runtime.InteropServices;
    using system = System;

    [ComVisible(true)]
    [Guid("D8CEDF1C-63AA-4382-865F-B4C5A0745623")]
    public interface IAmazonS3Connection
    {
        #region Methods
        Object              Connect();
        void                Close();
        Boolean             IsConnected();
        String[]            GetBucketsList();
        Object[]            GetBucketContent( String bucket );
        Object              GetObject( String bucket, String name );
        void                SendObject( String bucket, String name, Object stream, String contentType, String acl );
        void                RemoveObject( String bucket, String name );
        /// <summary>
        /// Source and destination each take their own bucket and name, so a copy can cross buckets.
        /// </summary>
        void                CopyObject( String srcBucket, String srcName, String destBucket, String destName );
        #endregion

        #region Properties
        String              ServerHost
        {
            get;
            set;
        }
        Boolean             ServerSecure
        {
            get;
            set;
        }
        Boolean             ServerRegularCalling
        {
            get;
            set;
        }
        String              ServerUser
        {
            get;
            set;
        }
        String              ServerPassword
        {
            get;
            set;
        }
        int                 ServerTimeout
        {
            get;
            set;
        }
        String              ProxyHost
        {
            get;
            set;
        }
        Int32               ProxyPort
        {
            get;
            set;
        }
        String              ProxyUser
        {
            get;
            set;
        }
        String              ProxyPassword
        {
            get;
            set;
        }
        #endregion
    }
}
