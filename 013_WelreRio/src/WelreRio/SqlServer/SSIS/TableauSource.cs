/*
 * Reads one table from a Hyper extract file into an SSIS data flow, as a source component with no
 * inputs and one output. The FILE runtime connection supplies a connection string. In a 64-bit
 * process, AcquireConnections uses it to spawn a Hyper process and open a Connection, and
 * ReleaseConnections closes both. ReinitializeMetaData turns the chosen table's columns into
 * output columns through TypeMap, and PrimeOutput selects those columns from the same table and
 * copies each row into the output buffer. GetTables lists table names for the property editor, and
 * the connection and hyperProcess fields are shared by all of these paths.
 */
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Tableau.HyperAPI;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
	//http://msdn.microsoft.com/library/ms135924.aspx
	[DtsPipelineComponent
		(
		ComponentType = ComponentType.SourceAdapter,
		IconResource = "Tableau.Source.Icon.ico",
		LocalizationType = typeof(TableauSource)
		)]
	[ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DataFlowDynamic]
	public class TableauSource : PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// The same strings create the runtime connection and the custom property in
		/// ProvideComponentProperties and look them up later.
		/// </summary>
		static class Consts
		{
			public const string FileConnection = "FILE";
			public const string Table = "SourceTable";
		}

		private ComponentHelper componentHelper;
		/// <summary>
		/// Set from the connection manager in AcquireConnections and passed to the Hyper Connection
		/// as the database to open.
		/// </summary>
		private string connectString = string.Empty;
		/// <summary>
		/// Open only between InitConnection and ReleaseConnection; GetTable, PrimeOutput and
		/// ReinitializeMetaData use it without opening it, so connections must be acquired first.
		/// </summary>
		private Connection connection;
		private HyperProcess hyperProcess;
		/// <summary>
		/// Cached result of GetTables, together with the connection manager ID it was built for; a
		/// later call with the same ID returns this list without reading the file.
		/// </summary>
		private List<string> tables;
		private string connectStringForTables = string.Empty;

		/// <summary>
		/// Sets up assembly loading from the install folder and adds a resolve handler for the
		/// Hyper API DLL, so the Hyper types used by later methods can be loaded.
		/// </summary>
		public TableauSource() : base()
		{
			componentHelper = new ComponentHelper(this);
			AssemblyResolver.InitLoadingFromInstallFolder();
			AppDomain.CurrentDomain.AssemblyResolve += HyperApiHelper.ResolveHyperApiDll;
		}
 
		/// <summary>
		/// Attaches the table editor to the SourceTable property when the component is loaded. An
		/// ApplicationException is reported as an error event and rethrown as a failing HRESULT;
		/// any other exception is ignored and loading goes on.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			//no custom properties, nothing to do
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				//Add custom property editors.
				componentHelper.SetComponentObjectReference();
				componentHelper.GetProperty(Consts.Table).TypeConverter = Utils.GetTableEditor();
			}
			catch (ApplicationException ex)
			{
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch (Exception)
			{
			}
		}

		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			try
			{
				// Only the first buffer and output are used, since Validate requires exactly one
				// output.
				PipelineBuffer outputBuffer = buffers[0];
				IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID(outputIDs[0]);
				int outputColumnCount = output.OutputColumnCollection.Count;

				List<string> outputColumns = new List<string>();
				List<int> bufferIndexes = new List<int>();

				// Build a list of columns used on the output
				for (int i = 0; i < outputColumnCount; i++)
				{
					IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];
					// Output columns with no external metadata column are left out of the query
					// and get no value.
					if (outputColumn.ExternalMetadataColumnID != 0)
					{
						IDTSExternalMetadataColumn100 externalMetadataColumn = output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);
						outputColumns.Add(Sql.EscapeName(externalMetadataColumn.Name));
						// bufferIndexes is filled in the same order as outputColumns, so the i-th
						// value of each result row goes to the i-th mapped buffer column.
						bufferIndexes.Add(BufferManager.FindColumnByLineageID(output.Buffer, outputColumn.LineageID));
					}
				}

				//Get query
				TableName tableName = GetTable();
				string tableNameId = tableName.ToString();
				// With two mapped columns the query has the form SELECT <col1>, <col2> FROM
				// <table>, each column name passed through Sql.EscapeName.
				string sqlQuery = "SELECT " + string.Join(", ", outputColumns) + " FROM " + tableNameId;

				//Run query
				Result queryResult = connection.ExecuteQuery(sqlQuery);
				while (queryResult.NextRow())
				{
					// Each row is counted before it is added to the buffer.
					IncrementRowsRead(1);

					outputBuffer.AddRow();
					object[] values = queryResult.GetValues();
					// Select-list position i maps to the buffer column found by the lineage ID of
					// the matching output column.
					for (int i = 0; i < values.Length; i++)
						outputBuffer[bufferIndexes[i]] = values[i];
				}
				// Ends the rowset so downstream components know no more rows follow; this is
				// reached only after the whole result has been read.
				outputBuffer.SetEndOfRowset();
			}
			catch (Exception ex)
			{
				// A failure while reading is reported as two error events, the exception text and
				// then the component's identification string, and surfaced as a failing HRESULT.
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Utils.GetExceptionMessage(ex, null) });
				ErrorSupport.FireErrorWithArgs(-1071607563, out cancel, new object[] { ComponentMetaData.IdentificationString });
				throw new PipelineComponentHResultException(-1071607563);
			}
		}
	
		/// <summary>
		/// Execution stops here in a 32-bit process with the HyperApiNotSupportedIn32Bit message.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			if (!Environment.Is64BitProcess) //When debugging is started, 32-bit process is created first
				throw new Exception(Res.TableauSource.HyperApiNotSupportedIn32Bit);			
		}

		/// <summary>
		/// Resolves the FILE runtime connection and its manager; a missing connection or manager
		/// fires an error and throws its HRESULT.
		/// </summary>
		public override void AcquireConnections(Object transaction)
		{
			//acquire connection string
			IDTSRuntimeConnection100 runtimeConnection;
			try
			{
				runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.FileConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { Consts.FileConnection });
				throw new PipelineComponentHResultException(-1071611878);
			}

			IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;
			if (connectionManager == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { runtimeConnection.ConnectionManagerID });
				throw new PipelineComponentHResultException(-1071611877);
			}

			try
			{
				// In a 32-bit process only the connection string is stored and no Hyper process is
				// started; errors from either step go to
				// componentHelper.HandleAcquireConnectionError.
				connectString = (string)connectionManager.AcquireConnection(null);
				if (Environment.Is64BitProcess)
					InitConnection();
			}
			catch (Exception ex)
			{
				componentHelper.HandleAcquireConnectionError(ex);
			}
		}

		public override void ReleaseConnections()
		{
			ReleaseConnection();
		}

		/// <summary>
		/// Checks licensing first, then the shape: any input, or an output count other than one,
		/// marks the metadata corrupt. When external metadata is validated and the output has no
		/// external columns yet, VS_NEEDSNEWMETADATA asks for ReinitializeMetaData to run.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			componentHelper.VerifyLicensed();

			DTSValidationStatus validationStatus = base.Validate();
			if (validationStatus == DTSValidationStatus.VS_ISCORRUPT)
				return validationStatus;

			if (ComponentMetaData.InputCollection.Count != 0) //no inputs
				return DTSValidationStatus.VS_ISCORRUPT;

			if (ComponentMetaData.OutputCollection.Count != 1) //always have one output
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 1 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (!ComponentMetaData.ValidateExternalMetadata)
				return validationStatus;

			//Validate output. Cannot complete if there are no columns.
			if (ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0)
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;

			return validationStatus;
		}

		/// <summary>
		/// Builds the component from scratch: one FILE runtime connection, the SourceTable property
		/// with the table editor, and one output that uses external metadata columns. An empty
		/// SourceTable makes GetTable take the first table of the first schema.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			//Start clean
			RemoveAllInputsOutputsAndCustomProperties();
			ComponentMetaData.ValidateExternalMetadata = true; // Needed for when the user gets results for source component

			//set description and info
			componentHelper.SetDescriptionAndContactInfo(Res.TableauSource.Description);
			componentHelper.SetRuntimeConnection(Consts.FileConnection, Res.Connections.FileConnectionDescription);
			componentHelper.SetComponentObjectReference();
			var property = ComponentMetaData.CustomPropertyCollection.New(Consts.Table, Res.TableauSource.TableDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
			property.TypeConverter = Utils.GetTableEditor();

			var output = ComponentMetaData.OutputCollection.New();
			output.Name = Res.TableauSource.OutputName;
			output.ExternalMetadataColumnCollection.IsUsed = true;
		}

		/// <summary>
		/// Lists table names for the editor, opening the Hyper connection when none is open and
		/// releasing it after listing. When at most one schema holds tables, bare names are
		/// returned, otherwise schema.table names; for example, schema public with t1 and schema
		/// Extract with t2 give Extract.t2 and public.t1 after sorting.
		/// </summary>
		string[] ITableNamesProvider.GetTables(ConnectionManager connectionManager)
		{
			if (!Environment.Is64BitProcess) //When debugging is started, 32-bit process is created first
				return new string[0];

			// The connection manager ID is the cache key, so a repeat call for the same manager
			// returns the stored list.
			var connectString = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (connectString == connectStringForTables)
				return tables.ToArray();

			if (connection == null)
				InitConnection();

			var withoutSchemaTableNames = new List<string>();
			var withSchemaTableNames = new List<string>();
			var numberOfSchemaNamesWithTableEntries = 0;
			foreach (var schema in connection.Catalog.GetSchemaNames())
			{
				if (connection.Catalog.GetTableNames(schema).Any())
					numberOfSchemaNamesWithTableEntries++;

				foreach (var tableName in connection.Catalog.GetTableNames(schema))
				{
					withSchemaTableNames.Add(schema.Name.Unescaped + "." + tableName.Name.Unescaped);
					withoutSchemaTableNames.Add(tableName.Name.Unescaped);
				}
			}

			ReleaseConnection();

			// GetTable reads both forms: a name with a dot is split into schema and table, a bare
			// name is searched in the first schema.
			var tableNames = numberOfSchemaNamesWithTableEntries <= 1 ? withoutSchemaTableNames : withSchemaTableNames;
			tableNames.Sort();

			this.tables = tableNames;
			this.connectStringForTables = connectString;
			return tableNames.ToArray();
		}
		
		/// <summary>
		/// Rebuilds the output columns from the selected table's definition: each Hyper column
		/// becomes a RefreshColumn with its unescaped name and the SSIS type from TypeMap, and
		/// componentHelper.RefreshOutputColumns applies the list. A column type TypeMap cannot map
		/// throws and aborts the refresh.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			if (!Environment.Is64BitProcess) //When debugging is started, 32-bit process is created first
				throw new Exception(Res.TableauSource.HyperApiNotSupportedIn32Bit);

			ArrayList columns = new ArrayList();
			TableName tableName = GetTable();
			var tableDefinition = connection.Catalog.GetTableDefinition(tableName);
			foreach (var column in tableDefinition.Columns)
			{
				RefreshColumn newcol = new RefreshColumn() { Name = column.Name.Unescaped };
				TypeMap(column, out newcol.DataType, out newcol.Length, out newcol.Precision, out newcol.Scale, out newcol.CodePage);
				columns.Add(newcol);
			}

			componentHelper.RefreshOutputColumns(columns);
		}

		/// <summary>
		/// Resolves the SourceTable property to a Hyper TableName. Empty takes the first table of
		/// the first schema; a dotted name splits at the first dot only, so s.a.b looks for table
		/// a.b in schema s; a bare name is searched in the first schema only. First throws when no
		/// table matches.
		/// </summary>
		TableName GetTable()
		{
			TableName tableName;

			if (string.IsNullOrEmpty(Table))
			{
				tableName = connection.Catalog.GetTableNames(connection.Catalog.GetSchemaNames().First()).First();
			}
			else if (Table.Contains("."))
			{
				string[] parts = Table.Split(new char[] { '.' }, 2);
				tableName = connection.Catalog.GetTableNames(parts[0]).First(a => a.Name.Unescaped == parts[1]);
			}
			else
			{
				tableName = connection.Catalog.GetTableNames(connection.Catalog.GetSchemaNames().First()).First(a => a.Name.Unescaped == Table);
			}

			return tableName;
		}

		/// <summary>
		/// Inputs and outputs are fixed: this and the three methods below each fire an error and
		/// throw its HRESULT.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611890, out cancel);
			throw new PipelineComponentHResultException(-1071611890);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611888, out cancel);
			throw new PipelineComponentHResultException(-1071611888);
		}
		
		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611889, out cancel);
			throw new PipelineComponentHResultException(-1071611889);
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611887, out cancel);
			throw new PipelineComponentHResultException(-1071611887);
		}

		/// <summary>
		/// The requested name is passed through componentHelper.GetOutputColumnName before the
		/// column is inserted.
		/// </summary>
		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			return base.InsertOutputColumnAt(outputID, outputColumnIndex, componentHelper.GetOutputColumnName(outputID, name), description);
		}

		/// <summary>
		/// Applies the requested type, length, precision, scale and code page straight to the
		/// output column.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			var outputColumn = this.ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID);
			outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		[Browsable(false)]
		public static string ComponentDescription { get { return Res.TableauSource.Description; } }

		[Browsable(false)]
		public static string ComponentDisplayName { get { return Res.TableauSource.DisplayName; } }
		
		/// <summary>
		/// Read from the SourceTable custom property on each access.
		/// </summary>
		internal string Table
		{
			get
			{
				return componentHelper.GetPropertyAsString(Consts.Table);
			}
		}

		/// <summary>
		/// Closes any earlier connection and process first, so at most one pair is open, then
		/// spawns a Hyper process and connects to its endpoint with connectString. A failure that
		/// carries an inner exception throws that inner exception instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void InitConnection()
		{
			try
			{
				ReleaseConnection();
				hyperProcess = HyperApiHelper.SpawnProcess();
				connection = new Connection(hyperProcess.Endpoint, connectString);
			}
			catch (Exception ex)
			{
				if (ex.InnerException != null)
					throw ex.InnerException;
				else
					throw;
			}
		}

		/// <summary>
		/// Closes the connection before the Hyper process it talks to and nulls both fields, so
		/// repeated calls do nothing more.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ReleaseConnection()
		{
			if (connection != null)
			{
				if (connection.IsOpen)
					connection.Close();
				connection = null;
			}

			if (hyperProcess != null)
			{
				if (hyperProcess.IsOpen)
					hyperProcess.Close();
				hyperProcess = null;
			}
		}

		/// <summary>
		/// Maps a Hyper column type, by the text its ToString returns, to an SSIS type; length,
		/// precision, scale and code page stay 0 unless a case sets them. A type with no case, and
		/// Geography, leave DT_EMPTY and end in an exception naming the type and its nullability.
		/// </summary>
		static void TypeMap(TableDefinition.Column c, out DataType dtsType, out int Length, out int Precision, out int Scale, out int CodePage)
		{
			dtsType = DataType.DT_EMPTY;
			Length = 0;
			Precision = 0;
			Scale = 0;
			CodePage = 0;

			switch (c.Type.ToString())
			{
				case (@"BigInt"):
					dtsType = DataType.DT_I8;
					break;
				case (@"Bool"):
					dtsType = DataType.DT_BOOL;
					break;
				case (@"Bytes"):
					dtsType = DataType.DT_BYTES;
					break;
				case (@"Date"):
					dtsType = DataType.DT_DATE;
					break;
				case (@"Double"):
					dtsType = DataType.DT_R8;
					break;
				case (@"Int"):
					dtsType = DataType.DT_I4;
					break;
				case (@"Json"):
					dtsType = DataType.DT_NTEXT;
					break;
				// Scale is taken from the Hyper column. Precision stays 0.
				case (@"Numeric"):
					dtsType = DataType.DT_DECIMAL;
					Scale = c.Type.Scale;
					break;
				case (@"OID"):
					dtsType = DataType.DT_UI4;
					break;
				case (@"SmallInt"):
					dtsType = DataType.DT_I2;
					break;
				// Text columns become Unicode strings of length 255.
				case (@"Text"):
					dtsType = DataType.DT_WSTR;
					Length = 255;
					break;
				case (@"Time"):
					dtsType = DataType.DT_DBTIME2;
					break;
				case (@"Timestamp"):
					dtsType = DataType.DT_DBTIMESTAMP;
					break;
				case (@"Geography"):
					dtsType = DataType.DT_EMPTY;
					break;
			}

			if (dtsType == DataType.DT_EMPTY)
				throw new Exception(string.Format(Res.Common.UnhandledType_1P, string.Format("{0}, Nullability={1}", c.Type, c.Nullability)));
		}
	}
}
