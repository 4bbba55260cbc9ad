/*
 * Adapts an IDTSComponentEvents object to both the managed and the wrapper component-event
 * interfaces, passing errors, warnings and information through and discarding everything else.
 * Every forward checks for a null target, so a sink built with null drops all events.
 */
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    class EventSink : IDTSComponentEvents, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100
    {
        IDTSComponentEvents wrapped;

        private EventSink() { }

        public EventSink(IDTSComponentEvents c)
        {
            this.wrapped = c;
        }

        #region IDTSComponentEvents Members

        /// <summary>
        /// Breakpoint, custom and progress events are accepted on both interfaces and dropped
        /// without reaching the wrapped object.
        /// </summary>
        public void FireBreakpointHit(BreakpointTarget breakpointTarget)
        {
        }

        public void FireBreakpointHit(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSBreakpointTarget100 breakpointTarget)
        {
        }

        public void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain)
        {
        }

        public bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext)
        {
            bool cancel = false;

            if (wrapped != null)
                cancel = wrapped.FireError(errorCode, subComponent, description, helpFile, helpContext);

            return cancel;
        }

        /// <summary>
        /// Reports the bool returned by the wrapped FireError as fireAgain, or false when there is
        /// no target.
        /// </summary>
        public void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool fireAgain)
        {
            fireAgain = FireError(errorCode, subComponent, description, helpFile, helpContext);
        }

        public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain)
        {
            // Without a target, fireAgain keeps whatever value the caller passed in.
            if (wrapped != null)
                wrapped.FireInformation(informationCode, subComponent, description, helpFile, helpContext, ref fireAgain);
        }

        public void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain)
        {
        }

        /// <summary>
        /// Never requests cancellation, whatever the wrapped object would answer; the wrapper
        /// overload returns the same false through its out parameter.
        /// </summary>
        public bool FireQueryCancel()
        {
            return false;
        }

        public void FireQueryCancel(out bool cancel)
        {
            cancel = FireQueryCancel();
        }

        public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext)
        {
            if (wrapped != null)
                wrapped.FireWarning(warningCode, subComponent, description, helpFile, helpContext);
        }

        #endregion
    }
}
