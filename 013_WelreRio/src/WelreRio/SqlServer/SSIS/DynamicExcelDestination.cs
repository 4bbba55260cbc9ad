/*
 * Excel destination that lets the base destination bind its dynamic columns first. It then checks
 * whether the file named by a connection manager property exists, and if not, opens an OLE DB
 * connection and runs a table creation statement. That statement is built from a script stored in
 * a custom property.
 */
using System;
using System.IO;
using System.Data;
using System.Data.OleDb;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        internal sealed partial class DynamicExcelDestination : DynamicDestinationComponent
        {
            public const string Clsid = "{90E2E609-1207-4CB0-A8CE-CC7B8CFE2510}";

            public DynamicExcelDestination(MainPipe designTimeDataFlowTask, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties dynamicProperties)
                : base(designTimeDataFlowTask, connections, variableDispenser, events, log, dynamicProperties)
            { }

            public override void Setup()
            {
                base.Setup();

                Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm = ConnectionManager;
                // Only a missing file triggers creation; when the file exists, Setup does nothing
                // further here.
                if (!File.Exists((string)cm.Properties[TI.bme(-516242262)].GetValue(cm))) // check if database is not present
                {
                    CreateExcel();
                }
            }

            private void CreateExcel()
            {
                OleDbConnection conn = new OleDbConnection(ConnectionManager.ConnectionString);
                try
                {
                    conn.Open();
					string creationScript = (string)ComponentMetaData.CustomPropertyCollection[TI.bme(-516242082)].Value;
					// A fixed marker text is stripped from the stored script before
					// BuildCreateTableStatement turns it into the command, and the stripped script
					// is what gets logged.
					creationScript = creationScript.Replace(TI.bme(-516242111), string.Empty);


                    OleDbCommand cmd = new OleDbCommand(BuildCreateTableStatement(creationScript), conn);
                    cmd.ExecuteNonQuery();
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicCreatedExcel_1P, creationScript));

                }
                finally
                {
                    // Disposing in finally releases the connection even when opening it or running
                    // the command throws.
                    conn.Dispose();
                }
            }

        }
    }
}
