/*
 * Declares a data flow source built on DynamicDbSource. The members here add only a fixed
 * component identifier string and pass every constructor argument to the base unchanged.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal sealed partial class DynamicDataFlowSource : DynamicDbSource
        {
            /// <summary>
            /// Component clsid.
            /// </summary>
            public const string Clsid = "WelreRio.SqlServer.SSIS.DataFlowSource";

            public DynamicDataFlowSource(MainPipe instance, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(instance, connections, dispenser, events, log, properties)
            {
            }
        }
    }
}
