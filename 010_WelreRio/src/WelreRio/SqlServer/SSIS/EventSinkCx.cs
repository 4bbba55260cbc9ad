/*
 * Adapts the EventSink base class to the IDTSComponentEvents90 and IDTSInfoEvents90 interfaces.
 * Error and cancel queries go to base overloads, and their results come back through out
 * parameters.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections;

namespace WelreRio.SqlServer.SSIS
{
    class EventSinkCx : EventSink, IDTSComponentEvents90, IDTSInfoEvents90
    {
        public EventSinkCx(IDTSComponentEvents events) : base(events) 
        {
        }

        #region IDTSComponentEvents

        /// <summary>
        /// Breakpoint hits are ignored, and no state changes.
        /// </summary>
        public void FireBreakpointHit(IDTSBreakpointTarget90 breakpointTarget)
        {
        }

        public void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel)
        {
            // The base overload's boolean result becomes the caller's cancel flag.
            cancel = FireError(errorCode, subComponent, description, helpFile, helpContext);
        }

        public void FireQueryCancel(out bool cancel)
        {
            cancel = FireQueryCancel();
        }

        #endregion
    }
}
