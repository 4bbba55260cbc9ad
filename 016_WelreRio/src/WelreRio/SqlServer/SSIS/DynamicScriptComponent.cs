/*
 * Declares the concrete script component wrapper, which only adds a class identifier string. It
 * passes every constructor argument to DynamicScriptComponentBase, which supplies its setup,
 * restore and column methods.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal sealed class DynamicScriptComponent : DynamicScriptComponentBase
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.ScriptComponentHostPlus";

            public DynamicScriptComponent(MainPipe mainPipe, IDTSConnections100 connections,
                IDTSVariableDispenser100 varDispenser, IDTSComponentEvents100 events, IDTSLogging100 logging,
                DynamicComponentProperties componentProperties) : 
                base(mainPipe, connections, varDispenser, events, logging, componentProperties)
            {
            }

        }
    }
}
