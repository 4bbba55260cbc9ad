/*
 * A serializable exception type with the usual constructor set: empty, message only, message with
 * an inner exception, and the protected constructor that rebuilds the exception from
 * SerializationInfo.
 */
namespace WelreRio.VS.Forms
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class UploadPackageFormException : Exception
    {
        public UploadPackageFormException()
        {
        }

        public UploadPackageFormException(string message) : base(message)
        {
        }

        public UploadPackageFormException(string message, Exception inner) : base(message, inner)
        {
        }

        protected UploadPackageFormException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
