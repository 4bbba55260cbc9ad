/*
 * Declares a sealed DynamicTransformComponent with a public Clsid constant and a constructor that
 * passes every argument straight to the base class.
 */
using Microsoft.VisualBasic;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using ADODB;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        // ---------------------------------------------------------------------
        internal sealed partial class DynamicUnpivot : DynamicTransformComponent
        {
            /// <summary>
            /// When DynamicTypesCache scans for subclasses of a base type this class derives from,
            /// it reads this constant and maps any id beginning with it to this type.
            /// </summary>
            public const string Clsid = "{7203EA76-3BE0-4E76-9B9C-5F524DE4C1F7}";

            // -----------------------------------------------------------------
            public DynamicUnpivot(MainPipe pipeline, IDTSConnections100 connections, IDTSVariableDispenser100 variables, IDTSComponentEvents100 componentEvents, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(pipeline, connections, variables, componentEvents, log, properties)
            {
            }
        }
    }
}
