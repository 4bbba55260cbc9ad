/*
 * Adapts an SSIS pipeline buffer into an IDataReader so its rows can be written to an ODBC table,
 * either by OdbcBulkCopy pulling rows through Read and the typed getters, or one row at a time
 * through a parameterized INSERT. Init must run first: it builds the ordinal-to-buffer-column
 * maps, the bulk-copy column mappings and the INSERT text from the first input's columns. Process
 * then stores each incoming buffer as the shared current row source and picks a write path by
 * batch size. Failed rows are ignored, raised as an exception, or redirected to the first output,
 * as the input's error row disposition says.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using System.Data.Odbc;
using WelreRio.ODBC;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Exposes pipeline buffer rows as a data reader and writes them to an ODBC destination.
	/// </summary>
	class OdbcDataWriter : IDataReader
	{
		private OdbcDestination			m_destination;
		private OdbcBulkCopy			m_bulkCopy;
		private OdbcCommand				m_insertCmd;

		/// <summary>
		/// Current buffer set by Process; every getter, Read and the error handling read rows from
		/// it.
		/// </summary>
		private PipelineBuffer			m_buffer;
		private int						m_cCol;
		private Hashtable				m_htNameToIndex;
		private string[]				m_indexToName;
		private string[]				m_columnId;
		/// <summary>
		/// Stays -1 when the output has no ErrorDescription column, in which case redirected rows
		/// carry no message.
		/// </summary>
		private int						m_idxErrorDesc = -1;
		/// <summary>
		/// Maps a reader ordinal to the column index inside the pipeline buffer.
		/// </summary>
		private int[]					m_idxColumn;
		private DataType[]				m_typeCols;
		private int[]					m_codePage;

		public OdbcDataWriter()
		{
		}

		#region IDisposable Members

		/// <summary>
		/// After this, Process cannot run until Init is called again, because the bulk copy and
		/// command are gone.
		/// </summary>
		public void Dispose()
		{
			if(m_bulkCopy != null)
			{
				m_bulkCopy.Dispose();
				m_bulkCopy = null;
			}

			if(m_insertCmd != null)
			{
				m_insertCmd.Dispose();
				m_insertCmd = null;
			}

			m_idxErrorDesc = -1;
		}

		#endregion

		#region OdbcDataWriter methods

		public void Init(OdbcDestination destination)
		{
			m_destination = destination;

			// get contains the included column names
			string sInsertColumns = "";
			string sParamNames = "";

			// find out the quote char
			string quote = OdbcBulkCopy.GetQuoteChar(destination.Connection);

			// do bulk copy
			m_bulkCopy = new OdbcBulkCopy(destination.Connection);
			// The bulk copy takes table, batch size, timeout and bulk mode from the destination;
			// its Errors event is turned into component warnings.
			m_bulkCopy.DestinationTableName = destination.Table;
			m_bulkCopy.BatchSize = destination.BatchSize;
			m_bulkCopy.BulkCopyTimeout = destination.Timeout;
			m_bulkCopy.UseBulkOperations = destination.BatchMode == OdbcDestination.BatchModes.BulkOperations;
			m_bulkCopy.Errors += new WelreRio.ODBC.OdbcBulkCopy.ErrorEventHandler(m_bulkCopy_Errors);

			// do row by row copy
			m_insertCmd = new OdbcCommand();
			m_insertCmd.Connection     = destination.Connection;
			m_insertCmd.CommandTimeout = destination.Timeout;

			// get destination objects
			IDTSInput90		inBuf	= destination.ComponentMetaData.InputCollection[0];
			IDTSOutput90	outBuf	= destination.ComponentMetaData.OutputCollection[0];

			// find out the error column
			try
			{
				// If the output has no ErrorDescription column, the lookup throws and the
				// exception is swallowed, leaving the index at -1.
				m_idxErrorDesc = destination.BufferManager.FindColumnByLineageID(inBuf.Buffer, outBuf.OutputColumnCollection["ErrorDescription"].LineageID);
			}
			catch(Exception)
			{
			}

			// store meta data
			m_cCol = inBuf.InputColumnCollection.Count;

			// validate number of columns
			if(m_cCol == 0)
				throw new Exception(Res.OdbcDestination.NoInputColumns);

			// initialize helper collections
			m_idxColumn		= new int[m_cCol];
			m_typeCols		= new DataType[m_cCol];
			m_htNameToIndex	= new Hashtable(m_cCol);
			m_indexToName	= new string[m_cCol];
			m_columnId		= new string[m_cCol];
			m_codePage		= new int[m_cCol];

			// add bulk copy mappings
			OdbcBulkCopy.ColumnMappingCollection mappings = m_bulkCopy.ColumnMappings;

			// Ordinal i is shared by the reader, bulk mapping i, the i-th parameter and the i-th
			// placeholder. With columns A and B and quote character ", the loop builds "A", "B"
			// and ?, ?.
			for(int i = 0; i < m_cCol; i ++)
			{
				IDTSInputColumn90			column		= inBuf.InputColumnCollection[i];
				IDTSExternalMetadataColumn90	externalCol	= inBuf.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);

				// index columns by name
				m_htNameToIndex.Add(column.Name, i);
				m_indexToName[i] = column.Name;
				m_columnId[i] = column.IdentificationString;
				// add bulk mapping
				mappings.Add(i, externalCol.Name);
				m_typeCols[i] = column.DataType;
				m_codePage[i] = column.CodePage;

				// Without a buffer manager the buffer index for the column is left at 0.
				if(destination.BufferManager != null)
					m_idxColumn[i] = destination.BufferManager.FindColumnByLineageID(inBuf.Buffer, column.LineageID);

				// add column name to insert command
				if(sInsertColumns.Length > 0)
				{
					sInsertColumns += ", ";
					sParamNames += ", ";
				}
				
				sInsertColumns +=  String.Format("{0}{1}{0}", quote, externalCol.Name);
				sParamNames += "?";
				
				// convert data type to be fit with managed type
				Type paramType;

				// DBTIME and the text blob types are bound as strings; every other type goes
				// through the managed-type conversion to pick its parameter type.
				switch(externalCol.DataType)
				{
					case DataType.DT_DBTIME:
					case DataType.DT_TEXT:
					case DataType.DT_NTEXT:
						paramType = typeof(string);
						break;

					default:
						bool bUsesCodePage = false;
						DataType dt = OdbcDestination.ConvertBufferDataTypeToFitManaged(externalCol.DataType, out bUsesCodePage);
						paramType = OdbcDestination.BufferTypeToDataRecordType(dt);
						break;
				}

				// add parameter
				OdbcType oledeType = paramType == typeof(byte[]) ? OdbcType.VarBinary : Utils.GetOdbcType(Type.GetTypeCode(paramType));
				m_insertCmd.Parameters.Add(new OdbcParameter(externalCol.Name, oledeType, externalCol.Length));
			}

			// prepare insert command
			m_insertCmd.CommandType = CommandType.Text;
			// The table name is used as given, while column names are wrapped in the quote
			// character.
			m_insertCmd.CommandText = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", 
				destination.Table, sInsertColumns, sParamNames);
		}

		public uint Process(PipelineBuffer buffer)
		{
			uint cRows = 0;

			// store current buffer
			m_buffer = buffer;

			// A batch size of 1 runs one INSERT per row; otherwise the bulk copy reads rows
			// through this reader. On the bulk path the error rows are subtracted from the
			// returned count: 100 returned with 3 errors gives 97.
			if(m_bulkCopy.BatchSize == 1)
				cRows = _WriteBuffer();
			else
			{
				cRows = m_bulkCopy.WriteToServer(this);
				// substract rows in error
				cRows -= (uint)m_bulkCopy.ErrorRows.Count;
				// handle failed rows
				if(m_bulkCopy.ErrorRows.Count > 0)
					_HandleBulkErrorRows();
			}

			return cRows;
		}

		#endregion

		#region Iterate methods - What gets called when you try to use the data reader as data source

		public void Close()
		{
		}

		public int Depth
		{
			get
			{
				return 0;
			}
		}

		public DataTable GetSchemaTable()
		{
			return null;
		}

		public bool IsClosed
		{
			get
			{
				return false;
			}
		}

		public bool NextResult()
		{
			return false;
		}

		public bool Read()
		{
			bool bRes = false;

			// The last buffer, flagged end of rowset, may still hold rows; an empty one is not read.
			if(!m_buffer.EndOfRowset || m_buffer.RowCount > 0)
				bRes = m_buffer.NextRow();

			return bRes;
		}

		/// <summary>
		/// Reports the row count of the current buffer, not the rows written.
		/// </summary>
		public int RecordsAffected
		{
			get
			{
				return m_buffer.RowCount;
			}
		}

		public int FieldCount
		{
			get
			{
				return m_cCol;
			}
		}

		public bool GetBoolean(int i)
		{
			_ColumnCheck(i);
			return Convert.ToBoolean(_GetValue(i));
		}

		public byte GetByte(int i)
		{
			_ColumnCheck(i);
			return Convert.ToByte(_GetValue(i));
		}

		/// <summary>
		/// For blob types the result is the whole blob length, and the requested length is replaced
		/// by whatever fits: a 1000-byte blob read from offset 200 into a 500-byte array at offset
		/// 0 gives 800 remaining, capped to 500 copied. A null array only returns the length.
		/// </summary>
		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			long dataLength = 0;

			_ColumnCheck(i);
			int idxBuf = m_idxColumn[i];

			switch(m_typeCols[i])
			{
				case DataType.DT_IMAGE:
				case DataType.DT_NTEXT:
				case DataType.DT_TEXT:
					dataLength = m_buffer.GetBlobLength(idxBuf);

					if(buffer != null)
					{
						long cMaxCopy = dataLength - fieldOffset;
						int cAvailBuffer = buffer.Length;
						int cAvailBufferData = cAvailBuffer - bufferoffset;

						if(cMaxCopy > cAvailBufferData)
							length = cAvailBufferData;
						else
							length = (int)cMaxCopy;

						Array.Copy(m_buffer.GetBlobData(idxBuf, (int)fieldOffset, length), 0, buffer, bufferoffset, length);
					}
					break;

				// Plain byte columns copy at most the requested length, or what remains after
				// fieldOffset if that is less.
				case DataType.DT_BYTES:
					byte[] btBytes = m_buffer.GetBytes(idxBuf);
					if(buffer != null)
						Array.Copy(btBytes, fieldOffset, buffer, bufferoffset, Math.Min((long)length, btBytes.Length - fieldOffset));
					
					// For DT_BYTES the reported length is the length of this value.
					dataLength = btBytes.Length;

					break;

				default:
					throw _FailedConversionException(i);
			}

			return dataLength;
		}

		public char GetChar(int i)
		{
			_ColumnCheck(i);
			return Convert.ToChar(_GetValue(i));
		}

		/// <summary>
		/// Offsets and the return value are in characters, while blob lengths are in bytes: an
		/// NTEXT blob of 20 bytes returns 10, and fieldOffset 4 starts reading at byte 8. The copy
		/// length is capped to the array's free space as in GetBytes. DT_TEXT counts one byte per
		/// character and decodes with the column's code page.
		/// </summary>
		public long GetChars(int i, long fieldOffset, char[] buffer, int bufferoffset, int length)
		{
			_ColumnCheck(i);
			int idxBuf = m_idxColumn[i];
			DataType dtypCol = m_typeCols[i];

			if(dtypCol != DataType.DT_TEXT && 
				dtypCol != DataType.DT_NTEXT)
			{
				throw _FailedConversionException(i);
			}

			// get data length (unicode is 2 bytes long)
			long cDataLength	= m_buffer.GetBlobLength(idxBuf);
			int multiplier		= DataType.DT_TEXT == dtypCol ? 1 : 2;

			if(buffer != null && cDataLength > 0)
			{
				long cMaxCopy = cDataLength/multiplier - fieldOffset;
				int cAvailBuffer = buffer.Length;
				int cAvailBufferData = cAvailBuffer - bufferoffset;

				if(cMaxCopy > cAvailBufferData)
					length = cAvailBufferData;
				else
					length = (int)cMaxCopy;

				byte[] btData = m_buffer.GetBlobData(idxBuf, (int)fieldOffset*multiplier, length*multiplier);

				switch(dtypCol)
				{
					case DataType.DT_TEXT:
						Encoding myEncoding = _GetEncoding(i);
						System.Array.Copy(myEncoding.GetChars(btData), 0, buffer, bufferoffset, length);
						break;

					case DataType.DT_NTEXT:
						char[] szData = Encoding.Unicode.GetChars(btData);
						System.Array.Copy(szData, 0, buffer, bufferoffset, length);
						break;
				}
			}

			return cDataLength/multiplier;
		}

		public IDataReader GetData(int i)
		{
			return null;
		}

		public string GetDataTypeName(int i)
		{
			_ColumnCheck(i);
			return GetFieldType(i).ToString();
		}

		public DateTime GetDateTime(int i)
		{
			_ColumnCheck(i);
			return Convert.ToDateTime(_GetValue(i));
		}

		public decimal GetDecimal(int i)
		{
			_ColumnCheck(i);
			return Convert.ToDecimal(_GetValue(i));
		}

		public double GetDouble(int i)
		{
			_ColumnCheck(i);
			return Convert.ToDouble(_GetValue(i));
		}

		/// <summary>
		/// Reports the managed type the buffer type converts to, the same conversion Init uses for
		/// parameter types.
		/// </summary>
		public Type GetFieldType(int i)
		{
			_ColumnCheck(i);
			bool bTemp = false;
			DataType dt = OdbcDestination.ConvertBufferDataTypeToFitManaged(m_typeCols[i], out bTemp);
			return OdbcDestination.BufferTypeToDataRecordType(dt);
		}

		public float GetFloat(int i)
		{
			_ColumnCheck(i);
			return Convert.ToSingle(_GetValue(i));
		}

		public Guid GetGuid(int i)
		{
			_ColumnCheck(i);
			if(m_typeCols[i] == DataType.DT_GUID)
				return (Guid) _GetValue(i);

			throw _FailedConversionException(i);
		}

		public short GetInt16(int i)
		{
			_ColumnCheck(i);
			return Convert.ToInt16(_GetValue(i));
		}

		public int GetInt32(int i)
		{
			_ColumnCheck(i);
			return Convert.ToInt32(_GetValue(i));
		}

		public long GetInt64(int i)
		{
			_ColumnCheck(i);
			return Convert.ToInt64(_GetValue(i));
		}
	
		public string GetName(int i)
		{
			_ColumnCheck(i);
			return m_indexToName[i];
		}

		/// <summary>
		/// An unknown name looks up null, and unboxing it to int throws.
		/// </summary>
		public int GetOrdinal(string name)
		{
			return (int)m_htNameToIndex[name];
		}

		public string GetString(int i)
		{
			_ColumnCheck(i);
			return Convert.ToString(_GetValue(i));
		}

		public object GetValue(int i)
		{
			_ColumnCheck(i);
			return _GetValue(i);
		}

		/// <summary>
		/// Fills the smaller of the array length and the column count, and returns that number.
		/// </summary>
		public int GetValues(object[] values)
		{
			int cRes = values.Length;

			if(cRes > m_cCol)
				cRes = m_cCol;

			for(int i = 0; i < cRes; i ++)
				values[i] = _GetValue(i);
			
			return cRes;
		}

		public bool IsDBNull(int i)
		{
			_ColumnCheck(i);
			int idxBufColumn = m_idxColumn[i];
			return m_buffer.IsNull(idxBufColumn) || m_buffer[idxBufColumn].Equals(DBNull.Value);
		}

		public object this[string name]
		{
			get
			{
				int col = GetOrdinal(name);
				return _GetValue(col);
			}
		}

		public object this[int i]
		{
			get
			{
				_ColumnCheck(i);
				return _GetValue(i);
			}
		}

		#endregion

		#region Helper methods

		private void _ColumnCheck(int iCol)
		{
			if(iCol < 0 || iCol >= m_cCol)
				throw new ApplicationException("Invalid column index.");
		}

		/// <summary>
		/// Database nulls come back as null. Blob columns are read whole, as a string for text
		/// types and as a byte array for image; other values are returned as the buffer holds them.
		/// </summary>
		private object _GetValue(int i)
		{
			int iBufferColumn = m_idxColumn[i];
			object o = m_buffer[iBufferColumn];

			if(o != null && o.Equals(DBNull.Value))
				o = null;

			if(o is BlobColumn)
			{
				switch(m_typeCols[i])
				{
					case DataType.DT_TEXT:
					case DataType.DT_NTEXT:
						o = m_buffer.GetString(iBufferColumn);
						break;

					case DataType.DT_IMAGE:
						BlobColumn blob = (BlobColumn)o;
						o = blob.GetBlobData(0, (int)blob.Length);
						break;
				}
			}
			
			return o;
		}

		/// <summary>
		/// Runs the INSERT once per remaining buffer row and counts only rows that succeed. Null
		/// values are turned back into DBNull because ODBC parameters need it for SQL NULL.
		/// </summary>
		private uint _WriteBuffer()
		{
			uint cRows = 0;
			IDTSInput90		inBuf	= m_destination.ComponentMetaData.InputCollection[0];
			IDTSOutput90	outBuf	= m_destination.ComponentMetaData.OutputCollection[0];

			while(Read())
			{
				// update parameters collection
				for(int i = 0; i < m_cCol; i ++)
				{
					object o = GetValue(i);

					if(o == null)
						o = DBNull.Value;

					m_insertCmd.Parameters[i].Value = o;
				}

				try
				{
					// try to execute command
					m_insertCmd.ExecuteNonQuery();
					cRows ++;
				}
				catch(OdbcException ex)
				{
					// FailComponent rethrows and stops the write. RedirectRow writes the first
					// ODBC error message into the error column when one exists and sends the row
					// to the first output. Any other disposition skips the row without counting
					// it.
					if(inBuf.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
						throw;

					if(inBuf.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
					{
						if(m_idxErrorDesc != -1)
							m_buffer[m_idxErrorDesc] = ex.Errors[0].Message;

						// redirect row
						m_buffer.DirectErrorRow(outBuf.ID, ex.Errors[0].NativeError, -1);
					}
					// ignore errors
				}
			}

			return cRows;
		}

		#endregion

		#region OdbcBulkCopy events

		/// <summary>
		/// Raises a component warning for each bulk copy error, with the error message as its
		/// argument.
		/// </summary>
		private void m_bulkCopy_Errors(object sender, OdbcBulkCopy.ErrorEventArgs e)
		{
			m_destination.ErrorSupport.FireWarningWithArgs(-2147290364, new object[] { e.Error.Message });
		}

		#endregion

		#region Error handling methods

		/// <summary>
		/// Applies the error row disposition to rows the bulk copy reported as failed. Ignore
		/// returns at once, and FailComponent throws one exception listing every failed row.
		/// </summary>
		private void _HandleBulkErrorRows()
		{
			IDTSInput90		inBuf	= m_destination.ComponentMetaData.InputCollection[0];
			IDTSOutput90	outBuf	= m_destination.ComponentMetaData.OutputCollection[0];
			
			// ignore failures
			if(inBuf.ErrorRowDisposition == DTSRowDisposition.RD_IgnoreFailure)
				return;

			// fail component
			if(inBuf.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder();

				// Rows are shown 1-based, so an error on buffer row 4 is listed as (5).
				foreach(OdbcBulkCopy.ErrorInfo error in m_bulkCopy.ErrorRows)
					builder.Append(Environment.NewLine).Append(String.Format("({0}) ", error.Row + 1)).Append(error);
				
				throw new Exception(builder.ToString());
			}

			// reset current row of the buffer
			m_buffer.CurrentRow = 0;

			// iterate errors
			foreach(OdbcBulkCopy.ErrorInfo error in m_bulkCopy.ErrorRows)
			{
				// iterate buffer
				do
				{
				} while(m_buffer.CurrentRow != error.Row && Read());

				// test for success
				if(m_buffer.CurrentRow == error.Row)
				{
					// add msg to the row
					if(m_idxErrorDesc != -1)
						m_buffer[m_idxErrorDesc] = error.Message;

					// The buffer is rewound and then walked forward with Read to each error's row
					// before it is redirected. Since it never moves back, an error row behind the
					// current position is not found, so errors must come in ascending row order.
					m_buffer.DirectErrorRow(outBuf.ID, error.NativeError, -1);
				}
			}
		}

		/// <summary>
		/// Builds the conversion error from the column's identification string and the managed type
		/// from GetFieldType.
		/// </summary>
		private Exception _FailedConversionException(int i)
		{
			return new ApplicationException(String.Format(Res.OdbcDestination.ColumnCannotConvert, 
				m_columnId[i], GetFieldType(i).ToString()));
		}

		#endregion

		#region Code page helper functions

		/// <summary>
		/// A code page the runtime does not support becomes an ApplicationException that names the
		/// column and the code page.
		/// </summary>
		private Encoding _GetEncoding(int i)
		{
			try
			{
				return Encoding.GetEncoding(m_codePage[i]);
			}
			catch(NotSupportedException)
			{
				throw new ApplicationException(
					string.Format("Invalid column '{0}' code page {1}.", m_columnId[i], m_codePage[i]));
			}
		}

		#endregion
	}
}
