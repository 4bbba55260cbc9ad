/*
 * Runs a SQL query once per input row and sends every row it returns downstream, as a transform
 * whose output is asynchronous. ProvideComponentProperties creates one input, one output and three
 * custom properties. ReinitializeMetaData asks the connection for the query's result columns and
 * builds external metadata for both sides. At run time the calls go AcquireConnections,
 * PreExecute, PrimeOutput, ProcessInput and PostExecute. PreExecute builds the column maps and a
 * select-list prefix that ProcessInput wraps around the query. PostExecute resets that state,
 * because PreExecute appends to it rather than assigning it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Holds no input rows of its own: each incoming row supplies parameter values, and each query
	/// result row becomes a new row in the buffer handed over by PrimeOutput.
	/// </summary>
	[DtsPipelineComponent (ComponentType = ComponentType.Transform, LocalizationType = typeof (Query), IconResource = "Query.Icon.ico", UITypeName = "WelreRio.SqlServer.SSIS.QueryUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[System.ComponentModel.EditorBrowsable (System.ComponentModel.EditorBrowsableState.Never)]
	public class Query : PipelineComponentEx
	{
		internal static class Consts
		{
			public const string DbConnection = "IDbConnection";
			public const string SqlCommand = "SqlCommand";
			public const string SqlCommandColumn = "SqlCommandColumn";
			public const string SequenceTerm = "SequenceTerm";
			public const string QueryInput = "Query Input";
			public const string QueryOutput = "Query Output";
			/// <summary>
			/// Wraps a query as a parenthesized derived table with a fixed alias, so its columns
			/// can be selected from it or read back as metadata.
			/// </summary>
			public const string SelectTemplate_1P = "({0}) Q42315";
			public const string SqlAndParamsErrorMessageTemplate_2P = "{0}\n\nParams: {1}\n\n";
			public const string FullErrorMessageTemplate_2P = "{0}\n\nQuery: {1}";
		}

		/// <summary>
		/// Reads and writes custom properties and component metadata for this instance.
		/// </summary>
		private ComponentHelper helper;

		/// <summary>
		/// Select list built by PreExecute, one "tt.[name] as pN" entry per parameter column, in
		/// the order of outputParamToColMap.
		/// </summary>
		private string columnFilter = string.Empty;
		/// <summary>
		/// Buffer index of the input column that carries per-row SQL text, or -1 when the
		/// SqlCommand property is used for every row.
		/// </summary>
		private int sqlCommandColumnBufferIndex = -1;
		private SsisConnection connection;
		/// <summary>
		/// Position i holds the input buffer index of the value bound to query parameter i.
		/// </summary>
		private int[] outputParamToColMap;
		/// <summary>
		/// Output buffer from PrimeOutput; stays null when the output is not attached, and then
		/// query results are read but dropped.
		/// </summary>
		private PipelineBuffer buffer;
		/// <summary>
		/// Maps each output buffer index to the external column name it is read from in a result
		/// DataRow.
		/// </summary>
		private Hashtable colBufferToOutputColNameMap;

		public Query()
		{
			this.helper = new ComponentHelper (this);
		}

		internal string SqlCommand
		{
			// Variable values placed into the SQL text are formatted as international dates and
			// invariant numbers, so the text does not depend on the machine's culture.
			get { return this.helper.GetPropertyAsString (Consts.SqlCommand, string.Empty, VariableValueFormatter.ToInternationalDate, VariableValueFormatter.ToInvariantNumber); }
		}

		internal string SqlCommandColumn
		{
			get { return this.helper.GetPropertyAsString (Consts.SqlCommandColumn, string.Empty); }
		}

		internal bool SequenceTerm
		{
			// Defaults to true (see ProvideComponentProperties); when true, an empty output row
			// follows the results of each input row.
			get { return (bool)this.helper.GetProperty (Consts.SequenceTerm).Value; }
		}

		[System.ComponentModel.Browsable (false)]
		public static string ComponentDescription { get { return Res.Query.Description; } }

		[System.ComponentModel.Browsable (false)]
		public static string ComponentDisplayName { get { return Res.Query.DisplayName; } }

		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput (inputID, buffer);

			// Keeps the SQL and parameter values of the row being handled, so the catch block can
			// report which query failed.
			String paramsAndValues = string.Empty;

			try
			{
				// Local to this call, so a fixed SqlCommand is built and wrapped once per input
				// buffer and reused for each of its rows.
				string sql = string.Empty;

				bool hasSequenceTerm = this.SequenceTerm;

				// Greedy and not anchored: group 1 is everything between the first '(' and the
				// last ')', and group 2 is whatever follows.
				Regex selectTemplateDetector = new Regex("\\((.*)\\)(.*)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

				while (buffer.NextRow())
				{
					// This check looks at every buffer column, including the SQL command column; a
					// row with all of them null runs no query, produces no output and is not
					// counted as read.
					if (this.AllOutputParamsAreNullsInCurrentBuffer(buffer))
					{
						continue;
					}

					if (string.IsNullOrEmpty(sql))
					{
						// With a SQL command column, sql is cleared after each row (below), so the
						// text is read again from every row.
						if (this.sqlCommandColumnBufferIndex == -1)
						{
							sql = this.SqlCommand;
						}
						else
						{
							sql = buffer.GetString(this.sqlCommandColumnBufferIndex);
						}
						if (!string.IsNullOrEmpty(this.columnFilter))
						{
							// Example: with columnFilter "tt.[Id] as p1", the text "(select * from
							// T) tt.p1 > 0" becomes "select tt.[Id] as p1 from ((select * from T)
							// <alias>) tt where  tt.p1 > 0", where the trailing text is used as
							// the where clause.
							Match m = selectTemplateDetector.Match(sql);
							if(m.Success)
							{
								string start = m.Groups[1].Value;
								string end = m.Groups[2].Value;
								sql = string.Format("select {0} from ({1}) tt where {2}", this.columnFilter, string.Format(Consts.SelectTemplate_1P, start), end);
							}
							else
							{
								// Without parentheses the whole text becomes the derived table,
								// and no where clause is added.
								sql = string.Format("select {0} from ({1}) tt", this.columnFilter, string.Format(Consts.SelectTemplate_1P, sql));
							}
						}
					}

					// Null input values stay null in the array; the array order matches p1..pN in
					// columnFilter.
					object[] outputParamValues = ReadOutputParamValuesFromCurrentRow(buffer);

					paramsAndValues = string.Format ("{0}\n\n{1}\n\n", sql, string.Join ("|", outputParamValues));

					System.Data.DataTable table = this.connection.ExecuteQueryMultiT (sql, outputParamValues, true, 0u);
					DataRowCollection rows = table.Rows;

					// Clearing sql here makes the next row read its own SQL text from the command
					// column.
					if (this.sqlCommandColumnBufferIndex != -1)
						sql = string.Empty;

					IncrementRowsRead (1);

					if (this.buffer != null)
					{
						foreach (DataRow row in rows)
						{
							// One output row is added for each result row, even when every mapped
							// value is DBNull.
							this.buffer.AddRow ();

							foreach (DictionaryEntry colBufferAndOutputColName in colBufferToOutputColNameMap)
							{
								int colBufferIndex = (int)colBufferAndOutputColName.Key;
								// Output columns with no buffer index (-1) are skipped.
								if (colBufferIndex == -1)
									continue;

								object value = row[(string)colBufferAndOutputColName.Value];

								try
								{
									// DBNull values are not assigned, so those columns keep
									// whatever value the new row starts with.
									if (!Utils.IsDbNull (value))
									{
										this.buffer[colBufferIndex] = value;
									}
								}
								catch (System.Exception ex)
								{
									//Throw an exception to ease troubleshooting errors caused by assigning incorrect values to a typed buffer columns
									throw new Exception (string.Format (Res.Common.FailedToProcess_2P, value, colBufferAndOutputColName.Value), ex);
								}
							}

							IncrementRowsWritten (1);
						}

						// Clears the result rows once they have been copied to the output buffer.
						table.Clear ();

						// handle sequence term
						if (hasSequenceTerm)
						{
							// Adds a row with no values set as a marker after the results of each
							// input row, even when the query returned no rows.
							this.buffer.AddRow ();
							IncrementRowsWritten (1);
						}
					}
				}

				// The output ends only when the input does, because the output is asynchronous and
				// nothing else closes it.
				if (buffer.EndOfRowset)
				{
					if (this.buffer != null)
						this.buffer.SetEndOfRowset ();
				}
			}
			catch (System.Exception ex)
			{
				// Adds the last SQL text and the parameters joined with '|' to the message, then
				// reports the error and stops the component with an HRESULT exception.
				System.Exception errEx = new System.Exception (string.Format ("{0}\n\nUsed parameters: {1}\n\n", ex.Message, paramsAndValues), ex);
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs (-1073548540, out cancel, new object[] { Utils.GetExceptionMessage (errEx, null) });

				throw new PipelineComponentHResultException (errEx.Message, -1073548540);
			}
		}

		private object[] ReadOutputParamValuesFromCurrentRow(PipelineBuffer buffer)
		{
			// Fills the parameter values for the current row; a null input value leaves its slot
			// null.
			int paramCount = this.outputParamToColMap.Length;
			object[] outputParamValues = new object[paramCount];
			for (int outputParamPosition = 0; outputParamPosition < paramCount; outputParamPosition++)
			{
				int colIndex = this.outputParamToColMap[outputParamPosition];
				if (buffer.IsDbNull(colIndex))
					continue;

				object value = buffer[colIndex];
				// Blob columns are read in full and turned into strings: DT_NTEXT is decoded as
				// UTF-16, and any other blob type uses the column's code page.
				if (value is BlobColumn)
				{
					BufferColumn bc = buffer.GetColumnInfo(colIndex);
					byte[] data = buffer.GetBlobData(colIndex, 0, (int)buffer.GetBlobLength(colIndex));
					value = bc.DataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT
						? System.Text.Encoding.Unicode.GetString(data)
						: System.Text.Encoding.GetEncoding(bc.CodePage).GetString(data);
				}

				outputParamValues[outputParamPosition] = value;
			}

			return outputParamValues;
		}

		private bool AllOutputParamsAreNullsInCurrentBuffer(PipelineBuffer buffer)
		{
			// Returns true only when every column of the current row is null, command column
			// included; the loop stops at the first non-null value.
			bool valueIsEmpty = true;
			int bufferColumnCount = buffer.ColumnCount;
			for (int colIndex = 0; colIndex < bufferColumnCount; colIndex++)
			{
				if (buffer.IsDbNull (colIndex))
					continue;

				valueIsEmpty = false;
				break;
			}
			return valueIsEmpty;
		}

		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			// Only the first output is used; if it is not attached, this.buffer stays null and
			// ProcessInput writes no rows.
			if (ComponentMetaData.OutputCollection[0].IsAttached)
				this.buffer = buffers[0];
		}

		public override void Initialize()
		{
			base.Initialize ();

			// A component with no custom properties yet (before ProvideComponentProperties) has
			// nothing to set up.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
			{
				return;
			}
			try
			{
				this.helper.SetComponentObjectReference ();
			}
			catch (ApplicationException err)
			{
				// An ApplicationException is reported and stops initialization; any other
				// exception is ignored and initialization goes on.
				bool cancel2 = false;
				ErrorSupport.FireErrorWithArgs (-1073548540, out cancel2, new object[] { err.Message });
				throw new PipelineComponentHResultException (-1073741774);
			}
			catch (System.Exception)
			{ }
		}

		public override void PreExecute()
		{
			base.PreExecute();

			// Every input column except the SQL command column becomes a query parameter, in
			// collection order.
			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			ArrayList list = new ArrayList();
			foreach (IDTSInputColumn100 col in input.InputColumnCollection)
			{
				if (col.Name == this.SqlCommandColumn)
					continue;
				list.Add (col);
			}

			int bufferParameterCount = list.Count;
			this.outputParamToColMap = new int[bufferParameterCount];
			for (int i = 0;  i < bufferParameterCount;  i++)
			{
				IDTSInputColumn100 inputCol = (IDTSInputColumn100) list[i];
				this.outputParamToColMap[i] = this.BufferManager.FindColumnByLineageID (input.Buffer, inputCol.LineageID);

				IDTSExternalMetadataColumn100 extCol = input.ExternalMetadataColumnCollection.GetObjectByID (inputCol.ExternalMetadataColumnID);
				// Example: external columns "Id" and "Code" give "tt.[Id] as p1,tt.[Code] as p2".
				// PostExecute must clear this string, or a second run would append to it.
				if (!string.IsNullOrEmpty (this.columnFilter))
					this.columnFilter += ",";
				this.columnFilter += string.Format ("tt.{0} as p{1}", string.Format ("[{0}]", extCol.Name), 1 + i);
			}

			// The command column is looked up by name and must be among the selected input
			// columns.
			if (!string.IsNullOrEmpty (this.SqlCommandColumn))
			{
				IDTSInputColumn100 inputCol = input.InputColumnCollection[this.SqlCommandColumn];
				this.sqlCommandColumnBufferIndex = this.BufferManager.FindColumnByLineageID (input.Buffer, inputCol.LineageID);
			}

			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			this.colBufferToOutputColNameMap = new Hashtable ();
			bufferParameterCount = output.OutputColumnCollection.Count;
			for (int i = 0;  i < bufferParameterCount;  i++)
			{
				IDTSOutputColumn100 outputCol = output.OutputColumnCollection[i];
				IDTSExternalMetadataColumn100 extCol = output.ExternalMetadataColumnCollection.GetObjectByID (outputCol.ExternalMetadataColumnID);

				int colIndex = this.helper.GetColumnBufferIndex (output.Buffer, output, outputCol.Name);

				// Keys are buffer indexes; when two output columns get the same index, the later
				// one overwrites the earlier one.
				this.colBufferToOutputColNameMap[colIndex] = extCol.Name;
			}
		}

		public override void PostExecute()
		{
			base.PostExecute();

			// Resets run-time state so the next PreExecute starts from an empty filter and no
			// command column.
			this.columnFilter = string.Empty;
			this.sqlCommandColumnBufferIndex = -1;
			this.outputParamToColMap = null;

			this.buffer = null;
			this.colBufferToOutputColNameMap = null;
		}

		public override void AcquireConnections(object transaction)
		{
			#region taking connection manager
			IDTSRuntimeConnection100 runtimeConn;
			IDTSConnectionManager100 connManager;
			try
			{
				// The indexer throws when the runtime connection is missing; that case is turned
				// into a reported error.
				runtimeConn = ComponentMetaData.RuntimeConnectionCollection[DtsConventions.RuntimeConnection];
			}
			catch (System.Exception)
			{
				bool cancel2;
				ErrorSupport.FireErrorWithArgs (-1071611878, out cancel2, new object[] { DtsConventions.RuntimeConnection });
				throw new PipelineComponentHResultException (-1071611878);
			}

			connManager = runtimeConn.ConnectionManager;
			if (connManager == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs (-1071611877, out cancel, new object[] { runtimeConn.ConnectionManagerID });
				throw new PipelineComponentHResultException (-1071611877);
			}
			#endregion

			try
			{
				connection = new SsisConnection ();

				connection.ConnectionManager = Utils.GetConnectionManager (connManager);

				// The exception thrown here is caught just below, so every failure, Init returning
				// false included, goes to HandleAcquireConnectionError.
				if (!connection.Init (false))
				{
					throw new PipelineComponentHResultException(-1073573396);
				}
			}
			catch (System.Exception ex)
			{
				this.helper.HandleAcquireConnectionError(ex);
			}
		}

		public override void ReleaseConnections()
		{
			// Clearing the field lets this run more than once, and a later AcquireConnections
			// creates a new connection.
			if (this.connection != null)
			{
				connection.Dispose ();
				connection = null;
			}
		}

		/// <summary>
		/// These four overrides refuse every change to inputs or outputs, so there is always
		/// exactly one of each, as Validate and the run-time code expect.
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

		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			// Applies the requested type to the output column as given, with no check against the
			// query's result columns.
			IDTSOutput100 output = base.ComponentMetaData.OutputCollection.GetObjectByID(outputID);
			IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);
			outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// Starts from a clean component, so calling this again does not add properties, inputs
			// or outputs twice.
			base.RemoveAllInputsOutputsAndCustomProperties();
			base.ComponentMetaData.ValidateExternalMetadata = true;

			this.helper.SetDescriptionAndContactInfo (Res.Query.Description);
			this.helper.SetRuntimeConnection (DtsConventions.RuntimeConnection, Res.Query.ConnectionDescription);
			this.helper.SetComponentObjectReference ();

			// CPET_NOTIFY lets an expression set SqlCommand.
			ComponentMetaData.CustomPropertyCollection.New (Consts.SqlCommand, string.Empty, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY);
			ComponentMetaData.CustomPropertyCollection.New (Consts.SqlCommandColumn, string.Empty, string.Empty);
			ComponentMetaData.CustomPropertyCollection.New (Consts.SequenceTerm, string.Empty, true);

			IDTSInput100 input = base.ComponentMetaData.InputCollection.New();
			input.Name = Consts.QueryInput;
			input.ExternalMetadataColumnCollection.IsUsed = true;
			input.ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;

			IDTSOutput100 output = base.ComponentMetaData.OutputCollection.New();
			output.Name = Consts.QueryOutput;
			output.ExternalMetadataColumnCollection.IsUsed = true;
			output.ExclusionGroup = 0;
			// A SynchronousInputID of 0 makes the output asynchronous, so it gets its own buffer
			// through PrimeOutput.
			output.SynchronousInputID = 0;
		}

		public override void ReinitializeMetaData()
		{
			// Needs this.connection from AcquireConnections, because the result columns are read
			// from the database below.
			ComponentMetaData.RemoveInvalidInputColumns();

			base.ReinitializeMetaData();

			if (string.IsNullOrEmpty (this.SqlCommand))
			{
				throw new PipelineComponentHResultException(Res.Query.ErrSpecifySql, -1071628250);
			}

			string sql = this.SqlCommand;
			// Removes everything from the last occurrence of the Res.Common.Q42315 text onward,
			// but only when it occurs after position 0; the rest is wrapped in the derived-table
			// template.
			int addOnIndex = sql.LastIndexOf(Res.Common.Q42315, StringComparison.OrdinalIgnoreCase);
			if(addOnIndex > 0)
				sql = sql.Substring(0, addOnIndex);

			SortedList columns = this.connection.GetSortedColumns (true, string.Format (Consts.SelectTemplate_1P, sql));

			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			// Goes backwards so that removing by index does not move columns that have not been
			// checked yet.
			for (int colIndex = input.ExternalMetadataColumnCollection.Count - 1; colIndex >= 0; colIndex--)
			{
				IDTSExternalMetadataColumn100 extCol = input.ExternalMetadataColumnCollection[colIndex];
				if (columns.Contains(extCol.Name))
				{
					SsisConnection.Column realCol = (SsisConnection.Column)columns[extCol.Name];
					// An input column is kept only when its name exists in the result and its
					// type, length, precision, scale and code page all match; otherwise it is
					// removed and may be added again below with the new type.
					if (extCol.DataType == realCol.DataType &&
						extCol.Length == realCol.Length &&
						extCol.Precision == realCol.Precision &&
						extCol.Scale == realCol.Scale &&
						extCol.CodePage == realCol.CodePage)
					{
						continue;
					}
				}

				// remove input columns
				IDTSInputColumn100 inputCol = input.InputColumnCollection.GetInputColumnByExternalID (extCol.ID);
				if (inputCol != null)
				{
					input.InputColumnCollection.RemoveObjectByID (inputCol.ID);
				}

				// and the ext columns
				input.ExternalMetadataColumnCollection.RemoveObjectByIndex(colIndex);
			}

			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
			// Output columns are removed only when their name is missing from the result; a type
			// change alone does not remove them.
			for (int colIndex = output.ExternalMetadataColumnCollection.Count - 1; colIndex >= 0; colIndex--)
			{
				IDTSExternalMetadataColumn100 extCol = output.ExternalMetadataColumnCollection[colIndex];
				if (! columns.Contains (extCol.Name))
				{
					// remove the matching output columns too, if any
					for (int oc = output.OutputColumnCollection.Count - 1;  oc >= 0;  oc--)
					{
						IDTSOutputColumn100 outColl = output.OutputColumnCollection[oc];
						if (outColl.ExternalMetadataColumnID == extCol.ID)
						{
							output.OutputColumnCollection.RemoveObjectByID (outColl.ID);
						}
					}
					output.ExternalMetadataColumnCollection.RemoveObjectByIndex(colIndex);
				}
			}

			// Adds an external column, on each side, for every result column not yet present
			// there, copying its type properties.
			foreach (DictionaryEntry de in columns)
			{
				IDTSExternalMetadataColumn100 extColInput = input.ExternalMetadataColumnCollection.FindByName ((string) de.Key);
				SsisConnection.Column realCol = (SsisConnection.Column) de.Value;

				if (extColInput == null)
				{
					IDTSExternalMetadataColumn100 incoming = input.ExternalMetadataColumnCollection.New ();
					incoming.Name = realCol.Name;
					incoming.DataType = realCol.DataType;
					incoming.Length = realCol.Length;
					incoming.Precision = realCol.Precision;
					incoming.Scale = realCol.Scale;
					incoming.CodePage = realCol.CodePage;
				}
				IDTSExternalMetadataColumn100 extColOutput = output.ExternalMetadataColumnCollection.FindByName ((string) de.Key);
				if (extColOutput == null)
				{
					IDTSExternalMetadataColumn100 outgoing = output.ExternalMetadataColumnCollection.New ();
					outgoing.Name = realCol.Name;
					outgoing.DataType = realCol.DataType;
					outgoing.Length = realCol.Length;
					outgoing.Precision = realCol.Precision;
					outgoing.Scale = realCol.Scale;
					outgoing.CodePage = realCol.CodePage;
				}
			}

		}

		public override DTSValidationStatus Validate()
		{
			// Checks the license before any other validation.
			this.helper.VerifyLicensed ();

			DTSValidationStatus canIndeed = base.Validate();
			if (canIndeed == DTSValidationStatus.VS_ISCORRUPT)
				return canIndeed;

			// The counts are checked in case persisted metadata was edited outside this component.
			if (base.ComponentMetaData.InputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636454, out cancel, new object[] { 1 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}
			if (base.ComponentMetaData.OutputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 1 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}
			if (string.IsNullOrEmpty (this.SqlCommand))
			{
				this.helper.FireError(Res.Query.ErrSpecifySql);
				return DTSValidationStatus.VS_ISBROKEN;
			}
			
			// The SQL command column counts here, so a command column alone passes this check.
			if (base.ComponentMetaData.InputCollection[0].InputColumnCollection.Count == 0)
			{
				this.helper.FireError(Res.Query.ErrInputColumnNotSpecified);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			return canIndeed;
		}
	}
}
