/*
 * Writes the rows of an SSIS data flow's only input into an extract file, using a COM-based TDE
 * writer or the Hyper API. AcquireConnections picks the back end from the file extension and from
 * whether the Hyper API DLL is present, then opens either _tdeMgr or a Hyper process and
 * connection. PreExecute maps input columns to buffer positions and, for the Create action,
 * defines the table. ProcessInput converts each row through GetData and then streams it to the TDE
 * writer, batches it for a Hyper Inserter, or builds UPDATE/DELETE SQL keyed on the PrimaryKeys
 * property. ReleaseConnections frees whichever back end was opened; Action, table name, collation
 * and keys are re-read from custom properties on every access.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using WelreRio.SqlServer.SSIS.Attributes;
using AlroRa;
using Tableau.HyperAPI;
using HyperProcess = Tableau.HyperAPI.HyperProcess;
using Environment = System.Environment;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// The fields below are filled across the SSIS lifecycle calls, so they only hold usable values
	/// after AcquireConnections and PreExecute have run.
	/// </summary>
	[DtsPipelineComponent
	 (
		 ComponentType = ComponentType.DestinationAdapter,
		 IconResource = "TdeDestination.Icon.ico",
		 LocalizationType = typeof(TableauDestination)
	 )
	]
	[DataFlowDynamic]
	[EditorBrowsable(EditorBrowsableState.Never), ComVisible(false)]
	public class TableauDestination : PipelineComponentEx
	{
		/// <summary>
		/// Used here for custom property lookup, the license check and handling errors from
		/// AcquireConnections.
		/// </summary>
		private ComponentHelper _baseHelper;
		/// <summary>
		/// COM writer for the non-Hyper path; created in AcquireConnections and released, then set
		/// to null, in ReleaseConnections.
		/// </summary>
		private TdeDestination100 _tdeMgr;
		/// <summary>
		/// Index i is the position of an input column; the value is that column's index in the
		/// pipeline buffer, found by lineage ID in PreExecute.
		/// </summary>
		private int[] _inColMap;
		/// <summary>
		/// Parallel to _inColMap; GetData picks its conversion from these types.
		/// </summary>
		private DataType[] _inColTypes;
		/// <summary>
		/// Parallel to _inColMap; UPDATE and DELETE look up primary key columns by these names.
		/// </summary>
		private string[] _columns;
		/// <summary>
		/// Set only by CreateTableImpl, so only the Create action has it; ExportTaskImpl reads its
		/// table name.
		/// </summary>
		private TableDefinition _table;
		/// <summary>
		/// Set only on the 64-bit Hyper path, and closed after _connection in
		/// DisposeConnectionImpl.
		/// </summary>
		private HyperProcess _hyperProcess;
		private Tableau.HyperAPI.Connection _connection;
		/// <summary>
		/// True only when the file has a .hyper extension and the Hyper API DLL exists in the SDK
		/// folder; it stays false until AcquireConnections runs.
		/// </summary>
		private bool _isHyperApi;

		#region Constructors

		/// <summary>
		/// Runs once per AppDomain before any instance exists, so the resolve handler is already
		/// hooked when a NoInlining method that needs the Hyper API assembly is first compiled.
		/// </summary>
		static TableauDestination()
		{
			AssemblyResolver.InitLoadingFromInstallFolder();
			AppDomain.CurrentDomain.AssemblyResolve += HyperApiHelper.ResolveHyperApiDll;
		}

		public TableauDestination() : base()
		{
			_baseHelper = new ComponentHelper(this);
		}

		#endregion

		#region Overrides PipelineComponentEx

		/// <summary>
		/// Returns early while no custom properties exist yet, that is, before
		/// ProvideComponentProperties has run. Otherwise it re-applies converters and editors and
		/// adds Action and PrimaryKeys when the stored metadata lacks them. An ApplicationException
		/// is reported and rethrown as an HRESULT exception; any other exception is ignored.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				_baseHelper.SetComponentObjectReference();

				// Set converters
				_baseHelper.GetProperty(Consts.Collation).TypeConverter = typeof(TdeCollation).AssemblyQualifiedName;

				IDTSCustomProperty100 c = _baseHelper.GetProperty(Consts.DtsComponentDesigner);
				if (c == null)
				{
					c = ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.DtsComponentDesigner, GetDesignerTypeName());
				}
				// Overwritten even when the property already exists, so the stored value always
				// equals GetDesignerTypeName.
				c.Value = GetDesignerTypeName();

				IDTSCustomProperty100 prActionDescription = _baseHelper.GetProperty(Consts.Action);
				if (prActionDescription == null)
				{
					prActionDescription = ComponentMetaData
						.CustomPropertyCollection.New(Consts.Action, Res.TdeDestination.ActionDescription, ActionTypes.Create);
				}
				prActionDescription.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

				IDTSCustomProperty100 prPrimaryKeys = _baseHelper.GetProperty(Consts.PrimaryKeys);
				if (prPrimaryKeys == null)
				{
					prPrimaryKeys = ComponentMetaData
						.CustomPropertyCollection.New(Consts.PrimaryKeys, 
						Res.TdeDestination.PrimaryKeysDescription, string.Empty, 
						DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
				}
				prPrimaryKeys.UITypeEditor = GetPrimaryKeysEditorTypeName();
				
			}
			catch (ApplicationException apex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { apex.Message });
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch (Exception) { }
		}

		/// <summary>
		/// dataRows is local to each call, so on the Hyper path each pipeline buffer becomes one
		/// Inserter batch. Any exception fires two errors and is rethrown as an HRESULT exception,
		/// which fails the component.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);

			try
			{
				int colCount = ComponentMetaData.InputCollection[0].InputColumnCollection.Count;
				List<object[]> dataRows = new List<object[]>();
				switch (Action)
				{
					case ActionTypes.Create:
						while (buffer.NextRow())
						{
							object[] dataRow = new object[colCount];
							for (int colIndex = 0; colIndex < colCount; colIndex++)
							{
								object dataOut = GetData(buffer, colIndex);
								dataRow[colIndex] = dataOut;
							}
							// The TDE writer receives each row as it is read; the Hyper path
							// collects rows until the buffer is finished.
							if (!_isHyperApi)
								((ITdeDestination100)_tdeMgr).SendRow(ref dataRow);
							else
								dataRows.Add(dataRow);
							IncrementRowsWritten(1);
						}
						// Runs even for an empty buffer; ExportTaskImpl then opens an Inserter but
						// skips execution.
						if (_isHyperApi)
							ExportTaskImpl(dataRows);
						break;
					// Builds and runs one statement per row. For example, columns A, B, C with
					// PrimaryKeys "A" and values 5, 1, 2 give UPDATE T SET B = 1,C = 2 WHERE A =
					// 5, with names passed through Sql.EscapeName and values through GetDataSql.
					case ActionTypes.Update:
						if (!_isHyperApi)
							throw new Exception(Res.TdeDestination.SupportedOnlyInNETApiDriver);

						while (buffer.NextRow())
						{
							string sqlUpdate =
								string.Format("UPDATE {0} SET ", Sql.EscapeName(Table));
							for (int colIndex = 0; colIndex < colCount; colIndex++)
							{
								// Is PK?
								if (Array.Exists(PrimaryKeys, a => a.Equals(_columns[colIndex])))
									continue;
								sqlUpdate +=
									string.Format("{0} = {1},", 
									Sql.EscapeName(_columns[colIndex]), 
									GetDataSql(buffer, colIndex));
							}
							// Remove last ","
							sqlUpdate = sqlUpdate.Substring(0, sqlUpdate.Length - 1);

							// WHERE
							sqlUpdate += " WHERE ";

							// Each key adds one equality term, and the terms are joined with AND,
							// so the row is matched on the full composite key.
							for (int i = 0; i < PrimaryKeys.Length; i++)
							{
								int colIndex = Array.FindIndex(_columns, a => a.Equals(PrimaryKeys[i]));
								sqlUpdate += 
									string.Format("{0} = {1}", 
									Sql.EscapeName(PrimaryKeys[i]), 
									GetDataSql(buffer, colIndex));
								if(i < PrimaryKeys.Length - 1)
									sqlUpdate += " AND ";
							}
							_connection.ExecuteCommand(sqlUpdate);
							IncrementRowsWritten(1);
						}

						break;
					// Like Update, but only the WHERE clause on the primary keys is built.
					case ActionTypes.Delete:
						if (!_isHyperApi)
							throw new Exception(Res.TdeDestination.SupportedOnlyInNETApiDriver);

						while (buffer.NextRow())
						{
							string sqlDelete =
								string.Format("DELETE FROM {0} WHERE ", Sql.EscapeName(Table));
							for (int i = 0; i < PrimaryKeys.Length; i++)
							{
								int colIndex = Array.FindIndex(_columns, a => a.Equals(PrimaryKeys[i]));
								sqlDelete +=
									string.Format("{0} = {1}",
									Sql.EscapeName(PrimaryKeys[i]),
									GetDataSql(buffer, colIndex));
								if (i < PrimaryKeys.Length - 1)
									sqlDelete += " AND ";
							}
							_connection.ExecuteCommand(sqlDelete);
							IncrementRowsWritten(1);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Utils.GetExceptionMessage(ex, null) });
				ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, new object[] { ComponentMetaData.IdentificationString });
				throw new PipelineComponentHResultException(-1071607559);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		// NOTE: NoInlining here is required because it uses Tableau.HyperAPI.dll
		// This is done to make the code immune from the dll not being pressent.
		// Methods using the dll should be marked with the NoInlining option.
		private void ExportTaskImpl(List<object[]> dataRows)
		{
			// Reads the definition of the table named in _table back from the catalog. Each row
			// array is in input column order, and disposal ends the Inserter whether or not
			// Execute ran.
			using (Inserter inserter = new Inserter(_connection, _connection.Catalog.GetTableDefinition(_table.TableName), null))
			{
				if (dataRows.Count > 0)
				{
					inserter.AddRows(dataRows);
					inserter.Execute();
				}
			}
		}

		/// <summary>
		/// The 32-bit check throws before any column work, so a Hyper file on a 32-bit process
		/// fails here, because AcquireConnections opened no connection in that case.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			if (_isHyperApi && !Environment.Is64BitProcess)
			{
				// Hyper API can only be used from a 64-bit process.
				throw new Exception(Res.TdeDestination.HyperApiNotSupportedIn32Bit);
			}

			var input = ComponentMetaData.InputCollection[0];
			int colCount = input.InputColumnCollection.Count;

			// Store columns that are needed.
			_inColMap = new int[colCount];
			_inColTypes = new DataType[colCount];
			_columns = new string[colCount];

			// This is needed for Hyper API.
			List<IDTSInputColumn100> colList = new List<IDTSInputColumn100>();
			for (int i = 0; i < colCount; i++)
			{
				IDTSInputColumn100 col = input.InputColumnCollection[i];
				// Converts an input column's lineage ID into its index in the runtime buffer,
				// which GetData needs because buffer order differs from input column order.
				_inColMap[i] = (int)BufferManager.FindColumnByLineageID(input.Buffer, col.LineageID);
				_inColTypes[i] = col.DataType;
				_columns[i] = col.Name;
				// On the TDE path every column is registered with AddColumn before Init is called
				// below.
				if(!_isHyperApi)
					((ITdeDestination100)_tdeMgr).AddColumn(col.Name, MapType(col.DataType));
				else
					colList.Add(col);
			}
			// Only Create defines a table; Update and Delete run SQL against a table that must
			// already exist.
			if (Action == ActionTypes.Create)
			{
				if (!_isHyperApi)
				{
					((ITdeDestination100)_tdeMgr).Init();
				}
				else
				{
					CreateTableImpl(colList);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		// NOTE: NoInlining here is required because it uses Tableau.HyperAPI.dll
		// This is done to make the code immune from the dll not being pressent.
		// Methods using the dll should be marked with the NoInlining option.
		private void CreateTableImpl(List<IDTSInputColumn100> cols)
		{
			// Every column is nullable because GetData returns null for database nulls.
			// CreateTableIfNotExists leaves an existing table untouched, so Create then appends
			// rows to it.
			_table = new TableDefinition(Table);
			foreach (IDTSInputColumn100 col in cols)
			{
				_table.AddColumn(col.Name, MapTypeForHyper(col.DataType), Nullability.Nullable);
			}
			_connection.Catalog.CreateTableIfNotExists(_table);
		}

		/// <summary>
		/// Runs the license check first, then the structural checks in order. A wrong number of
		/// inputs or outputs, or a used error disposition, is reported as corrupt. An input with no
		/// columns needs new metadata, and Update or Delete with no keys is broken.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			_baseHelper.VerifyLicensed();

			DTSValidationStatus result = base.Validate();

			if (result == DTSValidationStatus.VS_ISCORRUPT)
			{
				return result;
			}
			if (ComponentMetaData.InputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636454, out cancel, new object[] { 1 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}
			if (ComponentMetaData.OutputCollection.Count != 0)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 0 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			IDTSInput100 input = ComponentMetaData.InputCollection[0];

			if (input.ErrorRowDisposition != DTSRowDisposition.RD_NotUsed)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071607777, out cancel, new object[] { input.IdentificationString });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (input.InputColumnCollection.Count == 0)
			{
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			if (Action == ActionTypes.Update || Action == ActionTypes.Delete)
			{
				if (PrimaryKeys == null || PrimaryKeys.Length == 0)
				{
					bool cancel;
					ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
						new object[] { Res.TdeDestination.NoPrimaryKeys });
					return DTSValidationStatus.VS_ISBROKEN;
				}
			}

			return result;
		}
		/// <summary>
		/// The runtime connection is looked up by the name "FILE"; a missing entry makes the
		/// indexer throw, which is turned into a reported error.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			IDTSRuntimeConnection100 runtimeConnection;
			IDTSConnectionManager100 tdeConnection;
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
			tdeConnection = runtimeConnection.ConnectionManager;
			if (tdeConnection == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { runtimeConnection.ConnectionManagerID });
				throw new PipelineComponentHResultException(-1071611877);
			}
			try
			{
				string filename = (string)tdeConnection.AcquireConnection(null);

				// Path.GetExtension keeps the dot and ToLower ignores case: "out.HYPER" gives
				// ".hyper" and selects Hyper, while "out.tde" does not.
				_isHyperApi = Path.GetExtension(filename).ToLower() == ".hyper";
				// Check if Tableau SDK assemblies are available to use
				if (_isHyperApi)
				{
					// A .hyper filename falls back to the TDE writer when the Hyper API DLL is not
					// found in the SDK folder.
					if(!File.Exists(Path.Combine(HyperApiHelper.GetSdkBaseFolder(), "Tableau.HyperAPI.dll")))
						_isHyperApi = false;
				}

				if (!_isHyperApi)
				{
					_tdeMgr = new TdeDestination100Class();
					((ITdeDestination100)_tdeMgr).Filename = filename;
					((ITdeDestination100)_tdeMgr).Table = Table;
					((ITdeDestination100)_tdeMgr).Collation = Collation;
				}
				else
				{
					// Only if we're in 64-bit environment:
					if (Environment.Is64BitProcess)
						CreateConnectionImpl(filename);
				}
			}
			catch (Exception ex)
			{
				_baseHelper.HandleAcquireConnectionError(ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		// NOTE: NoInlining here is required because it uses Tableau.HyperAPI.dll
		// This is done to make the code immune from the dll not being pressent.
		// Methods using the dll should be marked with the NoInlining option.
		private void CreateConnectionImpl(string filename)
		{
			try
			{
				_hyperProcess = HyperApiHelper.SpawnProcess();
				_connection = new Tableau.HyperAPI.Connection(_hyperProcess.Endpoint, filename, CreateMode.CreateIfNotExists);
			}
			catch (Exception ex)
			{
				if (ex.InnerException == null)
					throw;

				throw ex.InnerException;
			}
		}

		/// <summary>
		/// Setting _tdeMgr to null makes a second call skip the COM release. The Hyper close uses
		/// the same 64-bit condition as the open in AcquireConnections.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (_tdeMgr != null)
			{
				Marshal.ReleaseComObject(_tdeMgr);
				_tdeMgr = null;
			}

			// Only if we're in 64-bit environment:
			if (_isHyperApi && Environment.Is64BitProcess)
					DisposeConnectionImpl();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		// NOTE: NoInlining here is required because it uses Tableau.HyperAPI.dll
		// This is done to make the code immune from the dll not being pressent.
		// Methods using the dll should be marked with the NoInlining option.
		private void DisposeConnectionImpl()
		{
			// The null and IsOpen checks let this run safely when opening failed part way. The
			// connection is closed before the process that serves it.
			if (_connection != null && _connection.IsOpen)
			{
				_connection.Close();
			}

			if (_hyperProcess != null && _hyperProcess.IsOpen)
			{
				_hyperProcess.Close();
			}
		}

		/// <summary>
		/// Clears all inputs, outputs and properties, then adds the connection, the properties with
		/// their defaults (collation EN_US, action Create, empty primary keys) and the single
		/// input.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			base.RemoveAllInputsOutputsAndCustomProperties();

			// Tells the pipeline to check the input's external metadata during validation.
			ComponentMetaData.ValidateExternalMetadata = true;

			_baseHelper.SetDescriptionAndContactInfo(Res.TdeDestination.Description);

			#region Inputs and Outputs

			_baseHelper.SetRuntimeConnection(Consts.FileConnection, Res.Connections.FileConnectionDescription);
			_baseHelper.SetComponentObjectReference();

			IDTSCustomProperty100 prCollation = ComponentMetaData.CustomPropertyCollection.New(
				Consts.Collation,
				Res.TdeDestination.CollationDescription,
				TdeCollation.EN_US);
			prCollation.TypeConverter = typeof(TdeCollation).AssemblyQualifiedName;

			ComponentMetaData.CustomPropertyCollection.New(
				Consts.Table,
				Res.TdeDestination.TableDescription,
				Res.TdeDestination.Table,
				DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);

			ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.DtsComponentDesigner, GetDesignerTypeName());

			IDTSCustomProperty100 prActionDescription = ComponentMetaData
				.CustomPropertyCollection.New(Consts.Action, Res.TdeDestination.ActionDescription, ActionTypes.Create);
			prActionDescription.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

			IDTSCustomProperty100 prPrimaryKeys = ComponentMetaData
				.CustomPropertyCollection.New(Consts.PrimaryKeys, 
					Res.TdeDestination.PrimaryKeysDescription, string.Empty, 
					DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
			prPrimaryKeys.UITypeEditor = GetPrimaryKeysEditorTypeName();
			

			IDTSInput100 input = ComponentMetaData.InputCollection.New();
			input.Name = Res.TdeDestination.InputName;
			// The input is marked as having side effects so the component is kept in the data flow
			// even though it has no outputs.
			input.HasSideEffects = true;

			#endregion
		}

		/// <summary>
		/// Selects every upstream column as read-only, so every attached column becomes an input
		/// column and is written to the file.
		/// </summary>
		public override void OnInputPathAttached(int inputID)
		{
			base.OnInputPathAttached(inputID);

			IDTSInput100 input = ComponentMetaData.InputCollection.GetObjectByID(inputID);
			IDTSVirtualInput100 vInput = input.GetVirtualInput();

			// Set upstream virtual columns to read only
			foreach (IDTSVirtualInputColumn100 column in vInput.VirtualInputColumnCollection)
			{
				vInput.SetUsageType(column.LineageID, DTSUsageType.UT_READONLY);
			}
		}

		/// <summary>
		/// Sets every upstream column back to ignored before the base class detaches the path.
		/// </summary>
		public override void OnInputPathDetached(int inputID)
		{
			IDTSInput100 input = ComponentMetaData.InputCollection.GetObjectByID(inputID);
			IDTSVirtualInput100 vInput = input.GetVirtualInput();

			// Set upstream virtual columns not used
			foreach (IDTSVirtualInputColumn100 column in vInput.VirtualInputColumnCollection)
			{
				vInput.SetUsageType(column.LineageID, DTSUsageType.UT_IGNORED);
			}

			base.OnInputPathDetached(inputID);
		}

		/// <summary>
		/// The component's shape is fixed at one input and no outputs, so this and the following
		/// overrides report an error and throw instead of changing inputs, outputs or output
		/// columns.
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

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name,
			string description)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611879, out cancel);
			throw new PipelineComponentHResultException(-1071611879);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611880, out cancel);
			throw new PipelineComponentHResultException(-1071611880);
		}

		public override void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID,
			DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
		{
			bool cancel;
			ErrorSupport.FireErrorWithArgs(-1071611011, out cancel,
				new object[] { ComponentMetaData.IdentificationString });
			throw new COMException(string.Empty, -1071611011);
		}
		#endregion

		/// <summary>
		/// Returns the input column names in input column order; the string array is returned typed
		/// as object[].
		/// </summary>
		public object[] GetInputColumns()
		{
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			int colCount = input.InputColumnCollection.Count;
			string[] columns = new string[colCount];
			for (int colIndex = 0; colIndex < colCount; colIndex++)
			{
				IDTSInputColumn100 col = input.InputColumnCollection[colIndex];
				columns[colIndex] = col.Name;
			}
			object[] cols = columns;
			return cols;
		}

		#region Properties

		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.TdeDestination.Description; }
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.TdeDestination.DisplayName; }
		}

		internal TdeCollation Collation
		{
			// The stored property value is cast straight to TdeCollation.
			get { return (TdeCollation)_baseHelper.GetProperty(Consts.Collation).Value; }
		}

		internal string Table
		{
			get { return _baseHelper.GetPropertyAsString(Consts.Table); }
		}

		internal ActionTypes Action
		{
			get
			{
				return (ActionTypes)_baseHelper.GetProperty(Consts.Action).Value;
			}
		}

		/// <summary>
		/// Splits on commas and drops empty entries but does not trim: "A,,B" gives A and B, "A, B"
		/// gives "A" and " B", and an empty value gives an empty array.
		/// </summary>
		internal string[] PrimaryKeys
		{
			get
			{
				return _baseHelper.GetPropertyAsString(Consts.PrimaryKeys).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			}
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Any type not listed, such as strings, GUIDs and text, falls back to UnicodeString. Time
		/// types map to Double because GetData turns them into seconds.
		/// </summary>
		private TdeColumnTypes MapType(DataType dataType)
		{
			TdeColumnTypes result = TdeColumnTypes.UnicodeString;
			switch (dataType)
			{
				case DataType.DT_I2:
				case DataType.DT_I4:
				case DataType.DT_I1:
				case DataType.DT_UI1:
				case DataType.DT_UI2:
				case DataType.DT_UI4:
					result = TdeColumnTypes.Integer;
					break;
				case DataType.DT_R4:
				case DataType.DT_R8:
				case DataType.DT_CY:
				case DataType.DT_DECIMAL:
				case DataType.DT_I8:
				case DataType.DT_UI8:
				case DataType.DT_NUMERIC:
				case DataType.DT_DBTIME:
				case DataType.DT_DBTIME2:
					result = TdeColumnTypes.Double;
					break;
				case DataType.DT_DATE:
				case DataType.DT_DBDATE:
					result = TdeColumnTypes.Date;
					break;
				case DataType.DT_DBTIMESTAMP:
					result = TdeColumnTypes.DateTime;
					break;
				case DataType.DT_BOOL:
					result = TdeColumnTypes.Boolean;
					break;
			}
			return result;
		}

		/// <summary>
		/// Mirrors MapType case for case, so both back ends get the same kind of column for each
		/// SSIS type.
		/// </summary>
		private SqlType MapTypeForHyper(DataType dataType)
		{
			SqlType result = SqlType.Text();
			switch (dataType)
			{
				case DataType.DT_I2:
				case DataType.DT_I4:
				case DataType.DT_I1:
				case DataType.DT_UI1:
				case DataType.DT_UI2:
				case DataType.DT_UI4:
					result = SqlType.Int();
					break;
				case DataType.DT_R4:
				case DataType.DT_R8:
				case DataType.DT_CY:
				case DataType.DT_DECIMAL:
				case DataType.DT_I8:
				case DataType.DT_UI8:
				case DataType.DT_NUMERIC:
				case DataType.DT_DBTIME:
				case DataType.DT_DBTIME2:
					result = SqlType.Double();
					break;
				case DataType.DT_DATE:
				case DataType.DT_DBDATE:
					result = SqlType.Date();
					break;
				case DataType.DT_DBTIMESTAMP:
					// Timestamps are created with Hyper's Timestamp type, matching the full
					// DateTime that GetData produces for these columns.
					result = SqlType.Timestamp();
					break;
				case DataType.DT_BOOL:
					result = SqlType.Bool();
					break;
			}
			return result;
		}

		/// <summary>
		/// colIndex is the input column position, translated to the buffer index through _inColMap.
		/// The results match the column types from MapType: for example, a DT_DBTIME of 01:30:00
		/// becomes 5400.0.
		/// </summary>
		private object GetData(PipelineBuffer buffer, int colIndex)
		{
			int bufferIndex = _inColMap[colIndex];
			if (buffer.IsDbNull(bufferIndex))
				return null;

			object data = buffer[bufferIndex];
			switch (_inColTypes[colIndex])
			{
				case DataType.DT_I2:
				case DataType.DT_I4:
				case DataType.DT_I1:
				case DataType.DT_UI1:
				case DataType.DT_UI2:
				case DataType.DT_UI4:
					// Convert.ToInt32 throws OverflowException for a DT_UI4 above int.MaxValue,
					// such as 3000000000; ProcessInput reports that as a component failure.
					data = Convert.ToInt32(data);
					break;
				case DataType.DT_R4:
				case DataType.DT_R8:
				case DataType.DT_CY:
				case DataType.DT_DECIMAL:
				case DataType.DT_I8:
				case DataType.DT_UI8:
				case DataType.DT_NUMERIC:
					data = Convert.ToDouble(data);
					break;
				case DataType.DT_DATE:
				case DataType.DT_DBDATE:
				case DataType.DT_DBTIMESTAMP:
					data = Convert.ToDateTime(data);
					break;
				case DataType.DT_DBTIME:
				case DataType.DT_DBTIME2:
					data = ((TimeSpan)data).TotalSeconds;
					break;
				case DataType.DT_BOOL:
					data = Convert.ToBoolean(data);
					break;
				case DataType.DT_GUID:
					data = buffer.GetGuid(bufferIndex).ToString();
					break;
				case DataType.DT_STR:
				case DataType.DT_WSTR:
					data = buffer.GetString(bufferIndex);
					break;
				case DataType.DT_TEXT:
				case DataType.DT_NTEXT:
					// DT_NTEXT is decoded as UTF-16, while DT_TEXT uses the column's code page;
					// the whole blob is read at once.
					data = (_inColTypes[colIndex] == DataType.DT_NTEXT ? System.Text.Encoding.Unicode : System.Text.Encoding.GetEncoding(buffer.GetColumnInfo(bufferIndex).CodePage))
						.GetString(buffer.GetBlobData(bufferIndex, 0, (int)buffer.GetBlobLength(bufferIndex)));
					break;
				default:
					// Any other type, such as a byte column, stops processing with an
					// unhandled-type error.
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, _inColTypes[colIndex]));
			}
			return data;
		}

		/// <summary>
		/// Renders a GetData value as a SQL literal. Null becomes NULL and bool becomes TRUE or
		/// FALSE. Numbers use the invariant culture, so 1.5 stays "1.5" and never "1,5".
		/// </summary>
		private string GetDataSql(PipelineBuffer buffer, int colIndex)
		{
			object data = GetData(buffer, colIndex);
			if (data == null)
				return "NULL";
			if (data is bool)
				return (bool)data ? "TRUE" : "FALSE";
			if (data is int || data is double)
				return Convert.ToString(data, CultureInfo.InvariantCulture);
			if (data is DateTime)
				return Sql.EscapeStringLiteral(((DateTime)data).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture));
			return Sql.EscapeStringLiteral(Convert.ToString(data, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// This fixed string is written into the hidden designer property by Initialize and
		/// ProvideComponentProperties.
		/// </summary>
		private string GetDesignerTypeName()
		{
			return "DesignerTypeName";
		}

		/// <summary>
		/// This fixed string becomes the UI type editor of the PrimaryKeys property.
		/// </summary>
		private string GetPrimaryKeysEditorTypeName()
		{
			return "PrimaryKeysEditorTypeName";
		}

		#endregion

		/// <summary>
		/// Stored as the integer value of the Action property; 0 (Create) is the default that
		/// ProvideComponentProperties assigns.
		/// </summary>
		public enum ActionTypes
		{
			Create = 0,
			Update = 1,
			Delete = 2,
		}

		/// <summary>
		/// Properties and the runtime connection are looked up by these names, so metadata saved
		/// under other names is not found.
		/// </summary>
		internal static class Consts
		{
			public const string FileConnection = "FILE";
			public const string Collation = "Collation";
			public const string Table = "DestinationTable";
			public const string DtsComponentDesigner = "DtsComponentDesigner";
			public const string Action = "Action";
			public const string PrimaryKeys = "PrimaryKeys";
		}
	}
}
