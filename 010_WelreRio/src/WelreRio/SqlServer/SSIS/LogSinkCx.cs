/*
 * Exposes LogSink through the IDTSLogging90 interface and adds no behavior of its own.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections;

namespace WelreRio.SqlServer.SSIS
{
    class LogSinkCx : LogSink, IDTSLogging90
    {
        public LogSinkCx(IDTSLogging log) : base(log) {}
    }
}
