/*
 * Handles an EDI source. Setup reads the mapping model file named by a component property and
 * checks that EdiMappingParser can parse it. It then places the file text into the Configuration
 * custom property and runs the composite source's own Setup. Restore writes back the earlier
 * Configuration value and then runs the base Restore. A parse failure fires an error event
 * carrying the exception message and stops Setup with an exception, before Configuration is
 * changed.
 */
using System;
using System.Data.OleDb;
using System.IO;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        internal sealed class DynamicEdiSource : DynamicCompositeSource
        {
            internal static class Consts
            {
                public const string Configuration = "Configuration";
            }

            public const string Clsid = "WelreRio.SqlServer.SSIS.EDISource";

            /// <summary>
            /// Holds the Configuration value saved by Setup; Restore writes it back, so it is only
            /// meaningful after Setup has run.
            /// </summary>
            private string componentCustomPropertyValue;

            public DynamicEdiSource(MainPipe designTimeDataFlowTask, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties dynamicProperties)
                : base(designTimeDataFlowTask, connections, variableDispenser, events, log, dynamicProperties)
            { }

            public override void Setup()
            {
                string fileName = (string)GetProperty(TI.bme(-516174840));
                string content = File.ReadAllText(GetFileConnection(fileName));
                try
                {
                    // The parse only checks the content; its result is discarded and the raw text
                    // is what gets stored.
                    EdiMappingParser.parseMappingModel(new StringReader(content));
                }
                catch (Exception ex)
                {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(unchecked((int)-1073548540), out cancel, new object[] { ex.Message });
                    throw new Exception();
                }
                // The old value is saved before it is overwritten, so Restore can return the
                // property to what it held before Setup.
                componentCustomPropertyValue = (string)(ComponentMetaData.CustomPropertyCollection[Consts.Configuration].Value);
                ComponentMetaData.CustomPropertyCollection[Consts.Configuration].Value = content;

                // The base Setup runs last, so it sees the component configured with the file
                // contents.
                base.Setup();
            }

            protected override void Restore()
            {
                ComponentMetaData.CustomPropertyCollection[Consts.Configuration].Value = componentCustomPropertyValue;
                base.Restore();
            }
        }
    }
}
