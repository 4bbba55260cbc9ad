/*
 * Runs a SQL query for each non-empty row that reaches the single input of an asynchronous
 * data-flow transform, and appends every result row to the single output. PreExecute turns the
 * input columns, other than one that may carry the SQL text, into buffer indexes and a filter
 * string. ProcessInput wraps the query as a derived table with that filter and passes the row's
 * values as its parameters. outputMap links output buffer indexes to result column names.
 * AcquireConnections must supply the connection before ReinitializeMetaData or ProcessInput use
 * it, and PostExecute clears the per-run state that PreExecute builds.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Microsoft SQL Server Integration Services Component.
	/// </summary>
	[DtsPipelineComponent(
		  ComponentType = ComponentType.Transform
		,IconResource = "Query.Icon.ico"
		,LocalizationType = typeof(Query)
		,UITypeName = "WelreRio.SqlServer.SSIS.QueryUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
	)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Query : PipelineComponentEx
	{
		#region Attributes

		/// <summary>
		/// Reads custom properties, resolves output buffer indexes and raises errors for this
		/// component. It is created in the constructor, so every method can use it.
		/// </summary>
		private ComponentHelper helper;
		/// <summary>
		/// Created by AcquireConnections and disposed by ReleaseConnections; both ProcessInput and
		/// ReinitializeMetaData call it.
		/// </summary>
		private SsisConnection connection;

		/// <summary>
		/// Input buffer indexes of the parameter columns, in the order used to build paramSql, so
		/// entry x feeds placeholder {x+1}.
		/// </summary>
		private int[] SqlInputIndexes;
		/// <summary>
		/// Stays null when the output is not attached; queries then still run and count rows read,
		/// but no rows are written.
		/// </summary>
		private PipelineBuffer OUTBuffer;
		/// <summary>
		/// Maps an output buffer index (int) to the name of the result column copied into it;
		/// entries keyed -1 are skipped when rows are written.
		/// </summary>
		private Hashtable outputMap;

		internal static class Consts
		{
			public const string DbConnection = "IDbConnection";
			public const string SqlCommand = "SqlCommand";
			public const string SqlCommandColumn = "SqlCommandColumn";
			public const string SequenceTerm = "SequenceTerm";

			public const string QueryInput = "Query Input";
			public const string QueryOutput = "Query Output";

			/// <summary>
			/// Derived-table wrapper with a fixed alias; ReinitializeMetaData searches for this
			/// alias to cut a stored command back to its inner text.
			/// </summary>
			public const string SelectTemplate_1P = "({0}) Q42315";
			public const string SqlAndParamsErrorMessageTemplate_2P = "{0}\n\nParams: {1}\n\n";
			public const string FullErrorMessageTemplate_2P = "{0}\n\nQuery: {1}";
		}

		/// <summary>
		/// Built by PreExecute from the parameter columns; it stays empty when the only input
		/// column is the SQL command column, and the query then runs unwrapped.
		/// </summary>
		private string paramSql = string.Empty;
		/// <summary>
		/// Buffer index of the column holding per-row SQL text, or -1 when the fixed SqlCommand
		/// property is used.
		/// </summary>
		private int paramSqlCol = -1;

		#endregion

		#region Construction

		public Query()
		{
			helper = new ComponentHelper(this);
		}

		#endregion

		#region Component Methods

		/// <summary>
		/// Rows whose columns are all null are skipped; each other row runs one query with its
		/// values as parameters, and the results go to the output. Any exception is reported with
		/// the SQL and parameters of the failing row, then rethrown as a pipeline error.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);

			// Holds the SQL and parameters of the latest row, so the catch block can add them to
			// the message.
			string debugInfo = string.Empty;

			try
			{
				// Built once per call when the SQL comes from the property, and rebuilt for every
				// row when it comes from a column.
				string sql = string.Empty;

				bool sequenceTerm = this.SequenceTerm;

				// Splits a SELECT into its body (group 1) and a trailing ORDER BY, LIMIT or FOR
				// XML (group 2), so the tail stays outside the derived table. For "select a from t
				// order by a limit 10", group 1 is "select a from t " and group 2 is "order by a
				// limit 10". The ORDER BY part needs whitespace after its column list before it is
				// taken into the tail.
				Regex reSelect = new Regex(
					@"^\s*(select\s.*?)((\border\s+by\s[\w\.]+(\s+asc|\s+desc)?\s*(,\s*[\w\.]+(\s+asc|\s+desc)?)*\s+)?(limit\s+\d+)?(for\s+xml\s+.*)?)$", 
					RegexOptions.IgnoreCase | RegexOptions.Compiled
				);

				while(buffer.NextRow())
				{
					// An all-null row runs no query and is not counted as read.
					if(!IsEmptyRow(buffer))
					{
						if (string.IsNullOrEmpty(sql))
						{
							// Get sql from buffer
							if (paramSqlCol == -1)
							{
								sql = this.SqlCommand;
							}
							else
							{
								sql = buffer.GetString(paramSqlCol);
							}

							// Remap
							if (!string.IsNullOrEmpty(paramSql))
							{
								Match m = reSelect.Match(sql);
								if(m.Success)
								{
									string p1 = m.Groups[1].Value;
									string p2 = m.Groups[2].Value;
									// Example: with filter "<id>={1}", the text above becomes
									// "SELECT * FROM (select a from t ) Q42315 WHERE <id>={1}
									// order by a limit 10".
									sql = string.Format("SELECT * FROM {0} WHERE {1} {2}", string.Format(Consts.SelectTemplate_1P, p1), paramSql, p2);
								}
								else
								{
									// Used when the text does not match the SELECT pattern. All of
									// it becomes the derived table, and the filter follows.
									sql = string.Format("SELECT * FROM {0} WHERE {1}", string.Format(Consts.SelectTemplate_1P, sql), paramSql);
								}
							}
						}

						// One value per parameter column, in the same order as the {n}
						// placeholders in the filter.
						object[] row = GetSqlInput(buffer);
						// Saved before the query runs, so a failure can report the exact SQL and
						// values used.
						debugInfo = string.Format(Consts.SqlAndParamsErrorMessageTemplate_2P, sql, string.Join(", ", row));

						// The whole result is loaded into a DataTable before any output row is
						// added.
						DataTable dataTable = connection.ExecuteQueryMultiT(sql, row, true, 0);

						DataRowCollection dataRows = dataTable.Rows;

						// Clearing sql makes the next row read its own text and wrap it again.
						// With the fixed property, the built text is reused for the rest of this
						// buffer.
						if(paramSqlCol != -1)
						{
							sql = string.Empty;
						}

						this.IncrementRowsRead(1);

						if (this.OUTBuffer != null)
						{
							foreach (DataRow dataRow in dataRows)
							{
								this.OUTBuffer.AddRow();
								// Copies each mapped result column by name. Null values are not
								// assigned, which leaves the column as AddRow created it.
								foreach (DictionaryEntry entry in outputMap)
								{
									int outputBufferIndex = (int)entry.Key;
									if (outputBufferIndex != -1)
									{
										object columnValue = dataRow[(string)entry.Value];
										try
										{
											if(!Utils.IsDbNull(columnValue))
												this.OUTBuffer[outputBufferIndex] = columnValue;
										}
										catch(Exception exc)
										{
											// Reports the value and the result column name, with
											// the original failure kept as the inner exception.
											throw new Exception(string.Format(Res.Common.FailedToProcess_2P, columnValue, entry.Value), exc);
										}
									}
								}
								this.IncrementRowsWritten(1);
							}

							dataTable.Clear();

							// With SequenceTerm set, each input row's results are followed by one
							// extra row with no values assigned. This row is added even when the
							// query returned no rows.
							if (sequenceTerm)
							{
								this.OUTBuffer.AddRow();
								this.IncrementRowsWritten(1);
							}
						}
					}
				}

				// The output is closed only once the final input buffer has arrived.
				if (buffer.EndOfRowset)
				{
					if (this.OUTBuffer != null)
						this.OUTBuffer.SetEndOfRowset();
				}
			}
			catch(Exception exc1)
			{
				// Job much cleaner on SQL error with clear stack trace issue.
				Exception exc2 = new Exception(string.Format(Consts.FullErrorMessageTemplate_2P, exc1.Message, debugInfo), exc1);

				// The error event carries the message with the SQL and parameters from debugInfo,
				// and is fired before the exception is thrown.
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Utils.GetExceptionMessage(exc2));

				throw new PipelineComponentHResultException(exc2.Message, -1073548540);
			}
		}

		/// <summary>
		/// The output is asynchronous (SynchronousInputID is 0), so the component receives its own
		/// output buffer here, before ProcessInput runs.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			if(ComponentMetaData.OutputCollection[0].IsAttached)
				this.OUTBuffer = buffers[0];
		}

		/// <summary>
		/// Only an ApplicationException from linking the component object becomes an error event
		/// and a failure; any other exception is ignored.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			if(ComponentMetaData.CustomPropertyCollection.Count == 0)
			{
				// We are in DataFlow task editor.
				return;
			}

			try
			{
				helper.SetComponentObjectReference();
			}
			catch(ApplicationException aexc)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, aexc.Message);
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch(Exception)
			{
			}
		}
		
		/// <summary>
		/// Allows the component to provide logic for preparing for execution. For example, 
		/// if the component needs to load a file, or update the property of an object when the 
		/// package executes, the run-time engine calls the PreExecute method during package execution. 
		/// This method is called once, before any call to ProcessInput.
		/// Typical implementation is
		/// <code>
		///		base.PreExecute();
		///		.
		///		.
		///		.
		///		IDTSInput100 input = ComponentMetaData.InputCollection[0];
		///		indexes = new int[input.InputColumnCollection.Count];
		///		for(int x = 0 ; x &lt; indexes.Length ; x++)
		///		{
		///			IDTSInputColumn100 inputColumn = input.InputColumnCollection[x];
		///			indexes[x] = BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
		///		}
		/// </code>
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			IDTSInput100 input = ComponentMetaData.InputCollection[0];

			// Add the SQL columns to this objects

			ArrayList externalMetadataColumns = new ArrayList();

			// Each input column except the one named by SqlCommandColumn becomes a query
			// parameter, in collection order.
			foreach(IDTSInputColumn100 column in input.InputColumnCollection)
			{
				if(column.Name != this.SqlCommandColumn)
					externalMetadataColumns.Add(column);
			}

			int indexesLength = externalMetadataColumns.Count;
			SqlInputIndexes = new int[indexesLength];

			for(int x = 0; x < indexesLength; x++)
			{
				IDTSInputColumn100 column = (IDTSInputColumn100) externalMetadataColumns[x];
				// GetSqlInput reads parameter x from this index. The matching external column name
				// is a result column, so the filter compares that result column with the row
				// value.
				SqlInputIndexes[x] = BufferManager.FindColumnByLineageID(input.Buffer, column.LineageID);

				IDTSExternalMetadataColumn100 sci = input.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);
				// Conditions are joined with " and ". For two columns A and B the result is
				// "<A>={1} and <B>={2}", with each name wrapped by SsisConnection.FormatName; the
				// connection turns {n} into its parameter marker.
				if(!string.IsNullOrEmpty(paramSql))
					paramSql += " and ";
				// Placeholders are one-based: parameter x is written as {x+1}.
				paramSql += string.Format("{0}={{{1}}}", string.Format(SsisConnection.FormatName, sci.Name), 1+x);
			}

			// An empty SqlCommandColumn property leaves paramSqlCol at -1, so the fixed SqlCommand
			// text is used.
			if(!string.IsNullOrEmpty(this.SqlCommandColumn))
			{
				IDTSInputColumn100 column = input.InputColumnCollection[this.SqlCommandColumn];
				this.paramSqlCol = this.BufferManager.FindColumnByLineageID(input.Buffer, column.LineageID);
			}


			// Create the OUTPUT hashtable for quick mapping of indexes

			// add the fields
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			
			// Rebuilt every run. Each output column's buffer index points at its external column's
			// name, which ProcessInput looks up in the result row.
			outputMap = new Hashtable();
			indexesLength = output.OutputColumnCollection.Count;

			for( int x = 0 ; x < indexesLength ; x++)
			{
				IDTSOutputColumn100 column = output.OutputColumnCollection[x];
				IDTSExternalMetadataColumn100 externalCol = output.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);
				int realIndex = this.helper.GetColumnBufferIndex(output.Buffer, output, column.Name);
				outputMap[realIndex] = externalCol.Name;
			}
		}
		
		/// <summary>
		/// paramSql must be emptied here because PreExecute appends to it.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();
			this.paramSql = string.Empty;
			this.paramSqlCol = -1;
			this.SqlInputIndexes = null;
			this.OUTBuffer = null;
			this.outputMap = null;
		}
		
		/// <summary>
		/// A missing runtime connection entry, or one with a null connection manager, fires an
		/// error and throws. Any failure while wrapping the manager, including Init returning
		/// false, is passed to helper.HandleAcquireConnectionError.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			IDTSRuntimeConnection100 ssisRuntimeConnection;
			try
			{
				ssisRuntimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.DbConnection];
			}
			catch(Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Consts.DbConnection);
				throw new PipelineComponentHResultException(-1071611878);
			}

			IDTSConnectionManager100 ssisConnectionManager = ssisRuntimeConnection.ConnectionManager;
			if(ssisConnectionManager == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, ssisRuntimeConnection.ConnectionManagerID);
				throw new PipelineComponentHResultException(-1071611877);
			}

			try
			{
				this.connection = new SsisConnection();
				this.connection.ConnectionManager = Utils.GetConnectionManager(ssisConnectionManager);
				if(!this.connection.Init(false))
					throw new PipelineComponentHResultException(-1073573396);
			}
			catch(Exception exc)
			{
				helper.HandleAcquireConnectionError(exc);
			}
		}
		
		/// <summary>
		/// Disposes the connection and clears the field, so a second call does nothing.
		/// </summary>
		public override void ReleaseConnections()
		{
			if(null != connection)
			{
				connection.Dispose();
				connection = null;
			}
		}

		/// <summary>
		/// Checks the license before anything else. Anything other than exactly one input and one
		/// output is corrupt, while an empty SqlCommand or no input columns is broken. The
		/// SqlCommand check applies even when SqlCommandColumn supplies the SQL at run time.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			helper.VerifyLicensed();

			DTSValidationStatus status = base.Validate();
			if(status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			// Need to verify the following

			// Min number of inputs is 1
			if(ComponentMetaData.InputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636454, out cancel, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// Must only have 1 OUTPUT
			if(ComponentMetaData.OutputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if(string.IsNullOrEmpty(this.SqlCommand))
			{
				helper.FireError(Res.Query.ErrSpecifySql);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			if(ComponentMetaData.InputCollection[0].InputColumnCollection.Count == 0)
			{
				helper.FireError(Res.Query.ErrInputColumnNotSpecified);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			return status;
		}

		/// <summary>
		/// Starts a fresh component with one runtime connection, three custom properties, and one
		/// input and one output that both use external metadata. SqlCommand uses CPET_NOTIFY so an
		/// expression can set it, and SequenceTerm defaults to true. SynchronousInputID of 0 makes
		/// the output asynchronous, which is why rows are added through OUTBuffer.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			RemoveAllInputsOutputsAndCustomProperties();
			ComponentMetaData.ValidateExternalMetadata = true;

			helper.SetDescriptionAndContactInfo(Res.Query.Description);
			helper.SetRuntimeConnection(Consts.DbConnection, Res.Query.ConnectionDescription);
			helper.SetComponentObjectReference();

			ComponentMetaData.CustomPropertyCollection.New(Consts.SqlCommand, string.Empty, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT);
			ComponentMetaData.CustomPropertyCollection.New(Consts.SqlCommandColumn, string.Empty, string.Empty, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

			ComponentMetaData.CustomPropertyCollection.New(Consts.SequenceTerm, string.Empty, true, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

			IDTSInput100 input = ComponentMetaData.InputCollection.New();
			input.Name = Consts.QueryInput;
			input.ExternalMetadataColumnCollection.IsUsed = true;
			input.ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;

			IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
			output.Name = Consts.QueryOutput;
			output.ExternalMetadataColumnCollection.IsUsed = true;
			output.ExclusionGroup = 0;
			output.SynchronousInputID = 0;
		}

		/// <summary>
		/// Rebuilds the external columns from the columns the query returns; a connection must
		/// already be acquired.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			// If we do not remove invalid input columns, ReinitializeMetaData gets confused. It will not remove them
			// externals collection if we do not.
			ComponentMetaData.RemoveInvalidInputColumns();

			base.ReinitializeMetaData();

			if(string.IsNullOrEmpty(this.SqlCommand))
				throw new PipelineComponentHResultException(Res.Query.ErrSpecifySql, -1071628250);
			
			// Strip off any parameters and just getting the column structure.
			string sql = this.SqlCommand;
			// If the stored command contains the alias, only the text before its last occurrence
			// is kept before wrapping. For example, "select a from t Q42315 where x" becomes
			// "select a from t". A match at position 0 is left as is.
			var pFormat = sql.LastIndexOf(" Q42315", StringComparison.OrdinalIgnoreCase);
			if(pFormat > 0)
				sql = sql.Substring(0, pFormat);
			
			// Gets the query's columns keyed by name; this list drives the three passes below.
			SortedList sortedList = connection.GetSortedColumns(true, string.Format(Consts.SelectTemplate_1P, sql));

			// Lets Update the Columns
			IDTSInput100 input = ComponentMetaData.InputCollection[0];

			// Loop through and remove any columns that don't exists anymore, or are different
			for(int i= input.ExternalMetadataColumnCollection.Count-1; i >=0; i-- )
			{
				// The loop walks backward so that RemoveObjectByIndex does not shift entries not
				// yet visited. An input external column is kept only if its name exists and its
				// type, length, precision, scale and code page all match. Otherwise it is removed
				// together with its bound input column.
				IDTSExternalMetadataColumn100 externalColumn = input.ExternalMetadataColumnCollection[i];
				if(sortedList.Contains( externalColumn.Name ))
				{
					SsisConnection.Column column = (SsisConnection.Column) sortedList[ externalColumn.Name ];
					if(
						externalColumn.DataType == column.DataType &&
						externalColumn.Length == column.Length &&
						externalColumn.Precision == column.Precision &&
						externalColumn.Scale == column.Scale &&
						externalColumn.CodePage == column.CodePage )
						continue;
				}

				// Remove InputColumn that was tied to this ExternalColumn
				IDTSInputColumn100 inputColumn = input.InputColumnCollection.GetInputColumnByExternalID(externalColumn.ID);
				if(inputColumn != null)
					input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);

				input.ExternalMetadataColumnCollection.RemoveObjectByIndex(i);
			}

			// Loop through and remove any columns that don't exists anymore
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			for(int i= output.ExternalMetadataColumnCollection.Count-1; i >= 0; i-- )
			{
				// An output external column is removed only when its name is gone, so a changed
				// type keeps it. Any output column bound to it is removed first.
				IDTSExternalMetadataColumn100 externalColumn = output.ExternalMetadataColumnCollection[i];
				if(!sortedList.Contains( externalColumn.Name ))
				{
					// Remove OutputColumn that was tied to this ExternalColumn
					for(int j=output.OutputColumnCollection.Count-1; j >= 0; j-- )
					{
						IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[j];
						if(outputColumn.ExternalMetadataColumnID == externalColumn.ID)
						{
							output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
						}
					}

					output.ExternalMetadataColumnCollection.RemoveObjectByIndex(i);
				}
			}

		
			// Loop through output columns and output any new ones
			foreach(DictionaryEntry columnEntry in sortedList)
			{
				// Input External Column
				IDTSExternalMetadataColumn100 externalInputColumn = input.ExternalMetadataColumnCollection.FindByName((string)columnEntry.Key);
				// Adds each result column that is missing from the input or output external
				// columns, copying its type settings. Columns already present are left unchanged.
				SsisConnection.Column columnProp = (SsisConnection.Column) columnEntry.Value;
				if(externalInputColumn == null)
				{	
					// ADD the  EXTERNAL INPUT columns
					externalInputColumn = input.ExternalMetadataColumnCollection.New();
					externalInputColumn.Name		= columnProp.Name;
					externalInputColumn.DataType	= columnProp.DataType;
					externalInputColumn.Length		= columnProp.Length;
					externalInputColumn.Precision	= columnProp.Precision;
					externalInputColumn.Scale		= columnProp.Scale;
					externalInputColumn.CodePage	= columnProp.CodePage;
				}

				// Output External Columns
				IDTSExternalMetadataColumn100 outputColumn = output.ExternalMetadataColumnCollection.FindByName((string)columnEntry.Key);
				if(outputColumn == null)
				{
					// ADD the  EXTERNAL OUTPUT columns
					outputColumn = output.ExternalMetadataColumnCollection.New();
					outputColumn.Name		= columnProp.Name;
					outputColumn.DataType	= columnProp.DataType;
					outputColumn.Length		= columnProp.Length;
					outputColumn.Precision	= columnProp.Precision;
					outputColumn.Scale		= columnProp.Scale;
					outputColumn.CodePage	= columnProp.CodePage;
				}
			}
		}
		#endregion

		#region Component Implementations

		/// <summary>
		/// Inputs and outputs are fixed at one each, so any attempt to insert or delete one fires
		/// an error and throws.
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
		/// Applies the given type settings directly to the chosen output column.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		#endregion

		#region Component Properties


		[Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.Query.Description;
			}
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.Query.DisplayName;
			}
		}


		/// <summary>
		/// Read through the helper with date and number formatters and string.Empty as the default.
		/// </summary>
		internal string SqlCommand
		{
			get
			{
				return helper.GetPropertyAsString(Consts.SqlCommand, string.Empty, VariableValueFormatter.ToInternationalDate, VariableValueFormatter.ToInvariantNumber);
			}
		}

		internal string SqlCommandColumn
		{
			get
			{
				return helper.GetPropertyAsString(Consts.SqlCommandColumn, string.Empty);
			}
		}

		/// <summary>
		/// The stored value is cast directly; ProvideComponentProperties stores a bool default of
		/// true.
		/// </summary>
		internal bool SequenceTerm
		{
			get
			{
				return (bool)helper.GetProperty(Consts.SequenceTerm).Value;
			}
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Null cells stay null, and blob columns are read as text with GetBlobText. With no
		/// parameter columns, the result is an empty array.
		/// </summary>
		private object[] GetSqlInput(PipelineBuffer buffer)
		{
			int dynamicExpressionsLen = this.SqlInputIndexes.Length;
			object[] dynamicExpressionResults = new object[dynamicExpressionsLen];
			for(int i=0 ; i<dynamicExpressionsLen; i++)
			{
				int index = this.SqlInputIndexes[i];
				if(!buffer.IsDbNull(index))
				{
					object value = buffer[index];
					if(value is BlobColumn)
						value = buffer.GetBlobText(index);
					dynamicExpressionResults[i] = value;
				}
			}
			return dynamicExpressionResults;
		}

		/// <summary>
		/// Scans from the last column down and stops at the first non-null value; a buffer with no
		/// columns counts as empty.
		/// </summary>
		private bool IsEmptyRow(PipelineBuffer buffer)
		{
			bool result = true;
			for(int i = buffer.ColumnCount - 1; i >= 0 ; i--)
			{
				if(!buffer.IsDbNull(i))
				{
					result = false;
					break;
				}
			}
			return result;
		}

		#endregion
	}
}
