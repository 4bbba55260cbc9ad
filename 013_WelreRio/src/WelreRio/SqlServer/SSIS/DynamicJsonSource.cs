/*
 * Declares the JSON source as a sealed subclass of DynamicCompositeSource. It forwards all
 * constructor arguments to the base class unchanged and adds only the component identifier
 * constant.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Data.Common;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.VSTAHosting;
using System.Runtime.CompilerServices;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        #region DynamicJsonSource

        internal sealed class DynamicJsonSource : DynamicCompositeSource
        {
            /// <summary>
            /// Identifier of this component, given as a dotted name rather than a braced GUID.
            /// </summary>
            public const string Clsid = "WelreRio.SqlServer.SSIS.JsonSource";

            #region Constructor

            /// <summary>
            /// Adds no setup of its own, so the base class defines all behaviour.
            /// </summary>
            public DynamicJsonSource(
                MainPipe dataFlowTask,
                IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser,
                IDTSComponentEvents100 componentEvents,
                IDTSLogging100 log,
                DynamicComponentProperties dynamicComponentProperties)
                : base(dataFlowTask, connections, variableDispenser, componentEvents, log, dynamicComponentProperties)
            { }

            #endregion
        }
        #endregion
    }
}
