/*
 * Exposes a LogSink over a runtime IDTSLogging as the ExecuteSQLTask connection logging interface.
 */
namespace WelreRio.SqlServer.SSIS
{
    class LogSinkCx : LogSink, Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections.IDTSLogging100
    {
        public LogSinkCx(Microsoft.SqlServer.Dts.Runtime.IDTSLogging log)
            : base(log)
        {
        }
    }
}
