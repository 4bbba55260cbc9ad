/*
 * Declares a sealed database destination wrapper that adds only a class identifier constant. It
 * forwards every constructor argument to DynamicDbDestination, from which all its behaviour is
 * inherited.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal sealed class DynamicSQLDestination : DynamicDbDestination
        {
            public const string Clsid = "{8AA67354-E39A-4951-8F52-D80D057E7BDC}";

            public DynamicSQLDestination(MainPipe mainPipe, IDTSConnections100 connections,
                IDTSVariableDispenser100 varDispenser, IDTSComponentEvents100 events, IDTSLogging100 logging,
                DynamicComponentProperties componentProperties) :
                base(mainPipe, connections, varDispenser, events, logging, componentProperties)
            {
            }
        }
    }
}
