/*
 * Writes rows from an SSIS pipeline buffer into an ODBC table, either one INSERT at a time or
 * through OdbcBulkCopy. A subclass fills m_parameters and m_destinationComponent and then calls
 * _Init. _Init creates the bulk copy object with its column mappings and, when the batch size is
 * 1, also a parameterized INSERT whose parameters follow the input column order. Process then
 * either binds each buffer row to that INSERT in ProcessRowByRow or hands the whole buffer to the
 * bulk copy. Failed rows are ignored, redirected with their message, or fail the component, by the
 * input's error row disposition.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.ODBC;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// An all-things-to-all-men data writer
	/// </summary>
	class OdbcDataWriter : ComponentDataReader, IDisposable
	{
		protected OdbcWriterParameters m_parameters;
		protected OdbcBulkCopy m_bulkCopy;
		/// <summary>
		/// Created only when the batch size is 1; otherwise stays null and all writing goes through
		/// m_bulkCopy.
		/// </summary>
		OdbcCommand m_command;

		/// <summary>
		/// Buffer index of the ErrorColumn output column, or -1 when it was not found, in which
		/// case error messages are not written into rows.
		/// </summary>
		protected int m_idxErrorDesc = -1;

		public OdbcDataWriter()
		{
		}

		protected override void _Dispose()
		{
			if (m_bulkCopy != null)
			{
				m_bulkCopy.Dispose();
				m_bulkCopy = null;
			}

			if (m_command != null)
			{
				m_command.Dispose();
				m_command = null;
			}

			m_idxErrorDesc = -1;
		}

		public override void InitBuffer(PipelineBuffer buffer)
		{
			base.InitBuffer(buffer);

			// The bulk copy needs the buffer only when it writes batches; row-by-row mode reads
			// through this reader instead.
			if (m_batchSize > 1)
				m_bulkCopy.InitBuffer(buffer);
		}

		public virtual uint Process(PipelineBuffer buffer)
		{
			InitBuffer(buffer);
			uint cRows;
			if (m_bulkCopy.BatchSize == 1)
				cRows = ProcessRowByRow();
			else
			{
				// Rows listed in ErrorRows are subtracted from the WriteToServer count, e.g. 100
				// minus 3 errors reports 97, before those rows are handled.
				cRows = m_bulkCopy.WriteToServer();
				cRows -= (uint)(m_bulkCopy.ErrorRows.Count);
				if (m_bulkCopy.ErrorRows.Count > 0)
					_HandleBulkErrorRows();
			}

			return cRows;
		}

		public int ProcessBatch(PipelineBuffer buffer)
		{
			InitBuffer(buffer);

			// Writes through the bulk copy's batch method and returns its result, with no error
			// row handling here.
			return m_bulkCopy.WriteBatchToServer();
		}

		public int BatchRowsRead { get { return m_bulkCopy.cxr(); } }

		protected void _Init()
		{
			// Dialect flags come from prefixes of the lower-cased driver name.
			string connClass = m_parameters.Connection.Driver.ToLower();
			m_isTeradata = connClass.StartsWith("odbcteradat");
			m_isPostgre = connClass.StartsWith("odbcpostgre");
			bool isDB2 = connClass.StartsWith("odbciseriesaccess");

			InitColumns(m_destinationComponent);
			m_batchSize = m_parameters.BatchSize;
			string quoteChar = OdbcBulkCopy.GetQuoteChar(m_parameters.Connection);

			// CREATE BULK COPY OBJECT

			m_bulkCopy = new OdbcBulkCopy(m_parameters.Connection, m_parameters.IdentityInsert);
			m_bulkCopy.DestinationTableName = m_parameters.DestinationTableName;
			m_bulkCopy.BatchSize = m_parameters.BatchSize;
			m_bulkCopy.BulkCopyTimeout = m_parameters.BulkCopyTimeout;
			m_bulkCopy.UseBulkOperations = m_parameters.UseBulkOperations;
			m_bulkCopy.Errors += new OdbcBulkCopy.ErrorEventHandler(m_bulkCopy_Errors);
			m_bulkCopy.InitColumns(m_destinationComponent);

			// CREATE ODBC OPERATION COMMAND IF BATCH SIZE IS 1
			if (m_batchSize == 1)
			{
				m_command = new OdbcCommand();
				m_command.Connection = m_parameters.Connection;
				m_command.CommandTimeout = m_parameters.CommandTimeout;
			}

			string insertColumns = string.Empty, insertData = string.Empty;

			IDTSInput100 input = m_destinationComponent.ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = m_destinationComponent.ComponentMetaData.OutputCollection[0];

			try
			{
				// Any lookup failure, for example no ErrorColumn output, is swallowed and leaves
				// m_idxErrorDesc at -1.
				m_idxErrorDesc = m_destinationComponent.BufferManager.FindColumnByLineageID(input.Buffer, output.OutputColumnCollection["ErrorColumn"].LineageID);
			}
			catch (Exception)
			{
			}

			// CREATE COLUMN MAPPINGS

			OdbcBulkCopy.ColumnMappingCollection mappings = m_bulkCopy.ColumnMappings;
			// Mapping i and parameter i both belong to input column i, so ProcessRowByRow can bind
			// GetValue(i) to Parameters[i].
			for (int i = 0; i < m_cCol; i++)
			{
				IDTSInputColumn100 inputCol = input.InputColumnCollection[i];
				IDTSExternalMetadataColumn100 outputCol = input.ExternalMetadataColumnCollection.GetObjectByID(inputCol.ExternalMetadataColumnID);

				// create mapping
				string tableColName = outputCol.Name;
				// The possibly rewritten name is used for the mapping, the INSERT column list and
				// the parameter name alike.
				if (m_parameters.ReplaceStartingAt)
					tableColName = DatabaseCommands.ReplaceNotAllowedAt(tableColName);

				mappings.Add(i, tableColName);

				// In batch mode only the bulk copy mappings are needed.
				if (m_batchSize > 1)
					continue;

				// SET COLUMN FOR OPERATION COMMAND

				// build insert & select list
				if (!string.IsNullOrEmpty(insertColumns))
				{
					insertColumns += Environment.NewLine + ", ";
					insertData += Environment.NewLine + ", ";
				}

				insertColumns += string.Format("{0}{1}{0}", quoteChar, tableColName);
				insertData += "?";

				Type type;
				// Time, text and ntext values are bound as strings, and so are dates on Teradata;
				// other types come from the external column's converted data type.
				switch (outputCol.DataType)
				{
					case DataType.DT_DBTIME:
					case DataType.DT_DBTIME2:
					case DataType.DT_TEXT:
					case DataType.DT_NTEXT:
						type = typeof(string);
						break;
					case DataType.DT_DBDATE:
						type = m_isTeradata ? typeof(string) : _GetType(outputCol);
						break;
					default:
						type = _GetType(outputCol);
						break;
				}

				OdbcType odbcType;

				// On the IBM i driver, decimals with scale 0 are bound as BigInt.
				if (type == typeof(byte[]))
					odbcType = OdbcType.VarBinary;
				else if (type == typeof(Guid))
					odbcType = OdbcType.UniqueIdentifier;
				else if (isDB2 && type == typeof(decimal) && outputCol.Scale == 0)
					odbcType = OdbcType.BigInt;
				else
					odbcType = DbUtils.GetOdbcType(Type.GetTypeCode(type));

				OdbcParameter param;

				// DateTime parameters get a fixed size of 23 with scale 3.
				if (odbcType == OdbcType.DateTime)
					param = new OdbcParameter(tableColName, odbcType, 23, ParameterDirection.Input, true, 0, 3, tableColName, DataRowVersion.Current, null);
				else
				{
					// Negative external lengths become 0; Postgre takes the larger of input and
					// external length, e.g. 20 and 50 give 50.
					int maxLength = Math.Max(outputCol.Length, 0);
					if (m_isPostgre)
						maxLength = Math.Max(inputCol.Length, maxLength);
					param = new OdbcParameter(tableColName, odbcType, maxLength);
				}

				m_command.Parameters.Add(param);
			}

			if (m_batchSize > 1)
				return;

			m_command.CommandType = System.Data.CommandType.Text;
			m_command.CommandText = string.Format("INSERT INTO {0}({1}) VALUES({2})", m_parameters.DestinationTableName, insertColumns, insertData);
		}

		//-----------------------------------------------------------------------------------------

		uint ProcessRowByRow()
		{
			uint cRows = 0;

			IDTSInput100 input = m_destinationComponent.ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = m_destinationComponent.ComponentMetaData.OutputCollection[0];

			CultureInfo oldCultureInfo = null;
			// Postgre rows are bound under the invariant culture, and the previous culture is put
			// back after the loop.
			if (m_isPostgre)
			{
				oldCultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
				System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			}

			while (Read())
			{
				// map columns
				for (int i = 0; i < m_cCol; i++)
				{
					object data = GetValue(i);

					OdbcParameter param = m_command.Parameters[i];
					// Null values are sent as DBNull.
					param.Value = data ?? DBNull.Value;
				}

				// execute
				try
				{
					m_command.ExecuteNonQuery();
					cRows++;
				}
				catch (OdbcException exc)
				{
					// Only OdbcException is caught; under RD_IgnoreFailure the row is skipped and
					// not counted.
					if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
					{
						if (m_idxErrorDesc != -1)
						{
							var sb = new StringBuilder();

							// All ODBC error messages are joined by a space and a line break after
							// their trailing line breaks are trimmed.
							foreach (OdbcError err in exc.Errors)
							{
								if (sb.Length > 0)
									sb.Append(" \r\n");
								sb.Append(err.Message.TrimEnd('\n').TrimEnd('\r'));
							}

							m_buffer[m_idxErrorDesc] = sb.ToString();
						}

						// The first ODBC error's native code goes through _FixZeroErrorCode before
						// the row is sent to the output's error path.
						m_buffer.DirectErrorRow(output.ID, _FixZeroErrorCode(exc.Errors[0].NativeError), -1);
					}
					// fail
					else if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
						throw;
				}
			}

			// we need to restore the old culture
			if (m_isPostgre)
				System.Threading.Thread.CurrentThread.CurrentCulture = oldCultureInfo;

			return cRows;
		}


		#region Events

		/// <summary>
		/// Each bulk copy error event is reported as a component warning carrying its message; it
		/// does not stop the write.
		/// </summary>
		protected void m_bulkCopy_Errors(object sender, OdbcBulkCopy.ErrorEventArgs e)
		{
			m_destinationComponent.ErrorSupport.FireWarningWithArgs(-2147290364, new object[] { e.Error.Message });
		}

		#endregion

		protected void _HandleBulkErrorRows()
		{
			IDTSInput100 input = m_destinationComponent.ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = m_destinationComponent.ComponentMetaData.OutputCollection[0];

			if (input.ErrorRowDisposition == DTSRowDisposition.RD_IgnoreFailure)
				return;

			if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
			{
				StringBuilder sb = new StringBuilder();
				foreach (var err in m_bulkCopy.ErrorRows)
				{
					// Row numbers are shown 1-based, so error row index 4 is reported as row 5.
					sb.Append(Environment.NewLine)
						.Append(string.Format("Bulk copy error on row {0}.", err.Row + 1))
						.Append(err);
				}
				throw new Exception(sb.ToString());
			}

			// ErrorRows is walked in list order while the buffer only moves forward, so each row
			// must come after the previous one to be reached; the equality check skips a row that
			// was passed.
			m_buffer.CurrentRow = 0;

			foreach (OdbcBulkCopy.ErrorInfo err in m_bulkCopy.ErrorRows)
			{
				while (m_buffer.CurrentRow != err.Row && Read())
					;

				// just in case it went past
				if (m_buffer.CurrentRow == err.Row)
				{
					if (m_idxErrorDesc != -1)
						m_buffer[m_idxErrorDesc] = err.Message.TrimEnd('\n').TrimEnd('\r');

					m_buffer.DirectErrorRow(output.ID, _FixZeroErrorCode(err.NativeError), -1);
				}
			}
		}

		#region Implementation

		static Type _GetType(IDTSExternalMetadataColumn100 col)
		{
			bool shouldConvert = false;
			// The external column's SSIS type is first converted to one that fits a managed type,
			// then mapped to its CLR type.
			return OdbcDestination.BufferTypeToDataRecordType(OdbcDestination.ConvertBufferDataTypeToFitManaged(col.DataType, ref shouldConvert));
		}

		#endregion

		/// <summary>
		/// Settings a subclass fills before calling _Init; a BatchSize of 1 selects row-by-row
		/// inserts, a larger value bulk copy.
		/// </summary>
		internal struct OdbcWriterParameters
		{
			public OdbcConnection Connection;
			public string DestinationTableName;
			public int BatchSize;
			public int BulkCopyTimeout;
			public bool UseBulkOperations;
			public int CommandTimeout;
			public bool IdentityInsert;
			public bool ReplaceStartingAt;
		}
	}
}
