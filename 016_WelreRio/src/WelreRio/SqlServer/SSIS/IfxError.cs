/*
 * Wraps a provider error object held only as object. Message, RowNumber and NativeError are read
 * by name through Utils.GetProperty on every access, and nothing is cached.
 */
namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Represents an error returned from the IBM Informix database
    /// </summary>
    internal sealed class IfxError
    {
        public IfxError(object ifxErr)
        {
            _ifxErr = ifxErr;
        }

        public string Message
        {
            get { return (string)Utils.GetProperty(_ifxErr, "Message"); }
        }

        public int RowNumber
        {
            get { return (int)Utils.GetProperty(_ifxErr, "RowNumber"); }
        }

        public int NativeError
        {
            get { return (int)Utils.GetProperty(_ifxErr, "NativeError"); }
        }

        private object _ifxErr;
    }
}
