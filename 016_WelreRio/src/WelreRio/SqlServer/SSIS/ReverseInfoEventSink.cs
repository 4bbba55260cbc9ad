/*
 * Implements both the managed and the wrapper info-event interfaces by passing each error, warning
 * and information call to an optional sink given at construction. Without one, every call does
 * nothing: errors report no cancellation and fireAgain keeps the value passed in.
 */
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Reverses the flow of info event notifications. Instead of delegating them down the container 
    /// hierarchy, others can intercept these events.
    /// </summary>
    /// <remarks>Used to notify everyone that somebody is requesting a trottle.</remarks>
    internal sealed class ReverseInfoEventSink : IDTSInfoEvents, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSInfoEvents100
    {
        /// <summary>
        /// Null when built with the parameterless constructor, and every method checks it before
        /// forwarding.
        /// </summary>
        private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSInfoEvents100 _wrapper;

        public ReverseInfoEventSink()
        {
        }

        public ReverseInfoEventSink(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSInfoEvents100 wrapper)
        {
            _wrapper = wrapper;
        }

        /// <summary>
        /// Returns the cancel flag the wrapped sink sets, or false when there is no wrapped sink.
        /// </summary>
        public bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext)
        {
            bool cancel = false;
            if (_wrapper != null)
            {
                _wrapper.FireError(errorCode, subComponent, description, helpFile, helpContext, out cancel);
            }
            return cancel;
        }

        /// <summary>
        /// Wrapper-interface form. It delegates to the bool-returning overload so both share one
        /// null check.
        /// </summary>
        public void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel)
        {
            cancel = FireError(errorCode, subComponent, description, helpFile, helpContext);
        }

        /// <summary>
        /// fireAgain is passed straight through by reference, so the wrapped sink's answer reaches
        /// the caller.
        /// </summary>
        public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain)
        {
            if (_wrapper != null)
            {
                _wrapper.FireInformation(informationCode, subComponent, description, helpFile, helpContext, ref fireAgain);
            }
        }

        public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext)
        {
            if (_wrapper != null)
            {
                _wrapper.FireWarning(warningCode, subComponent, description, helpFile, helpContext);
            }
        }
    }
}
