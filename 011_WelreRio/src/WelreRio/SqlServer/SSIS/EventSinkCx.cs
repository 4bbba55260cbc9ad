/*
 * Lets an EventSink built over a runtime IDTSComponentEvents serve the ExecuteSQLTask connection
 * event interfaces, turning their out-parameter cancel calls into calls that return the cancel
 * flag.
 */
namespace WelreRio.SqlServer.SSIS
{
    class EventSinkCx : EventSink,
         Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections.IDTSComponentEvents100,
         Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections.IDTSInfoEvents100
    {
        public EventSinkCx(Microsoft.SqlServer.Dts.Runtime.IDTSComponentEvents events)
            : base(events)
        {
        }

        /// <summary>
        /// Breakpoint hits are ignored and nothing is forwarded.
        /// </summary>
        public void FireBreakpointHit(Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections.IDTSBreakpointTarget100 breakpointTarget)
        {
        }

        public void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel)
        {
            // The five-argument overload's result becomes the cancel flag handed back to the
            // caller.
            cancel = FireError(errorCode, subComponent, description, helpFile, helpContext);
        }

        public void FireQueryCancel(out bool cancel)
        {
            cancel = FireQueryCancel();
        }
    }
}
