#region Using directives

using System;


using System.IO;

using System.Data;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.SqlServer.SSIS.Res;

using System.Data.OleDb;

#endregion

namespace WelreRio.SqlServer.SSIS
{
	public partial class DataFlowTaskPlus
	{
		//the wrapping design time component can't configure this component until it's been instantiated so we need to fake a little
		internal sealed partial class DynamicExcelDestination : DynamicDestinationComponent
		{
			public const string Clsid = "{EDFD5EC4-D128-423D-B962-B586F33F0125}";

			public DynamicExcelDestination(MainPipe pipe, IDTSConnections100 connections, 
				IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events,
				IDTSLogging100 log, DynamicComponentProperties properties)
					: base(pipe, connections, dispenser, events, log, properties) { }

			public override void Setup()
			{
				// Columns are configured first, because the DDL for the new file is built from the
				// component's metadata.
				base.Setup();

				Microsoft.SqlServer.Dts.Runtime.ConnectionManager conn = ConnectionManager;

				// The file is only created when it is missing. An existing file is used as it is.
				bool excelFileExists = File.Exists((string)conn.Properties[CultureInfos.ConnExcelFilepath].GetValue(conn));

				//create file if it doesn't exist
				if(!excelFileExists)
					CreateExcelFile();
			}
			
			//we need to create the excel file now
			//as the metadata gathering before has failed wasn't matching inputs, hence didn't cast, didn't get initialized with the filename etc
			private void CreateExcelFile()
			{
				OleDbConnection excelConn = new OleDbConnection(ConnectionManager.ConnectionString);
				try
				{
					excelConn.Open();

					string excelTableName = (string)(ComponentMetaData.CustomPropertyCollection[CultureInfos.ExcelTableName].Value);
					// The sheet-name marker is stripped from the table name before the name is
					// used in the DDL and the log.
					excelTableName = excelTableName.Replace(CultureInfos.ExcelSheetName, string.Empty);

					OleDbCommand excelCreateCmd = new OleDbCommand(CreateSqlDdl(excelTableName), excelConn);
					excelCreateCmd.ExecuteNonQuery();

					WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicCreatedExcel_1P, excelTableName));
				}
				finally
				{
					// The connection is disposed even when opening it or running the DDL throws.
					excelConn.Dispose();
				}
			}

		}//DynamicExcelDestination
	}

}//namespace
