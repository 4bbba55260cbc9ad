/*
 * Adapts calls made through both IDTSInfoEvents and IDTSInfoEvents100 onto one wrapped
 * IDTSInfoEvents100 sink. It converts between the return-value and out-parameter forms of
 * FireError. With no sink (parameterless constructor or a null argument), every call does nothing
 * and FireError reports no cancellation.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    // This class emits events raised by the pipeline back to the outer SSIS events sink.
    internal sealed class ReverseInfoEventSink : IDTSInfoEvents, IDTSInfoEvents100
    {
        private IDTSInfoEvents100 ieSink;

        public ReverseInfoEventSink() { }
        public ReverseInfoEventSink(IDTSInfoEvents100 ieSink)
        {
            this.ieSink = ieSink;
        }

        /// <summary>
        /// Returns the cancel flag that the wrapped sink sets, or false when there is no sink.
        /// </summary>
        public bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext)
        {
            bool cancel = false;
            if (ieSink != null)
                ieSink.FireError(errorCode, subComponent, description, helpFile, helpContext, out cancel);

            return cancel;
        }

        /// <summary>
        /// Delegates to the return-value overload above, so both overloads share its null check.
        /// </summary>
        public void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel)
        {
            cancel = FireError(errorCode, subComponent, description, helpFile, helpContext);
        }

        /// <summary>
        /// With no sink, fireAgain keeps whatever value the caller passed in.
        /// </summary>
        public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain)
        {
            if (ieSink != null)  
                ieSink.FireInformation(informationCode, subComponent, description, helpFile, helpContext, ref fireAgain);
        }

        public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext)
        {
            if (ieSink != null)
                ieSink.FireWarning(warningCode, subComponent, description, helpFile, helpContext);
        }
    }
}
