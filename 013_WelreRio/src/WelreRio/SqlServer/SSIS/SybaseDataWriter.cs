using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// PipelineBuffer adapter for accessing data via IDataReader interface
	/// </summary>
	internal class SybaseDataWriter : IDataReader, IDisposable
	{
		internal struct SybaseWriterParameters
		{
			public DbConnection Connection;
			public string DestinationTableName;
			public int BatchSize;
			public int BulkCopyTimeout;
			public IDTSBufferManager100 BufferManager;
			public bool ReplaceStartingAt;
		}

		protected SybaseWriterParameters m_parameters;
		///<summary> component metadata</summary> 
		protected IDTSComponentMetaData100 m_componentMetadata;
		///<summary> current pipeline buffer</summary> 
		protected PipelineBuffer m_buffer;
		///<summary>AseBulkCopy instance</summary> 
		protected AseBulkCopy m_bulkCopy;
		///<summary> current locale for current buffer</summary> 
		private IFormatProvider _locale;
		///<summary> count of visible columns</summary> 
		private int _columnCount;
		///<summary> hold column indexes in collection</summary> 
		private Hashtable _inputColIndex;
		///<summary> Store filed names of columns from buffer</summary> 
		private string[] _bufferColNames;
		///<summary> Store filed identification of columns from buffer</summary> 
		private string[] _bufferColIndetification;
		///<summary> keep buffer column for each column from the output</summary> 
		private int[] _outputCols;
		///<summary> current data types</summary> 
		private Type[] _currentTypes;
		///<summary> if type has been changed</summary> 
		private bool[] _fitManaged;

		/// <summary>
		/// Constructor
		/// </summary>
		public SybaseDataWriter()
		{
		}

		/// <summary>
		/// dispose all resources
		/// </summary>
		public void Dispose()
		{
			if (m_bulkCopy != null)
			{
				m_bulkCopy.Dispose();
				m_bulkCopy = null;
			}
		}

		/// <summary>
		/// Init all class members
		/// </summary>
		protected void _Init()
		{
			// The bulk copy is created and configured before the column loop, because the loop
			// adds mappings to it.
			m_bulkCopy = new AseBulkCopy(m_parameters.Connection);
			m_bulkCopy.DestinationTableName = m_parameters.DestinationTableName;
			m_bulkCopy.BatchSize = m_parameters.BatchSize;
			m_bulkCopy.BulkCopyTimeout = m_parameters.BulkCopyTimeout;

			// Culture used by every Convert fallback in the typed getters, so conversions follow
			// the component's locale.
			_locale = CultureInfo.GetCultureInfo(m_componentMetadata.LocaleID);
			IDTSInput100 input = m_componentMetadata.InputCollection[0];
			_columnCount = input.InputColumnCollection.Count;

			// Writing with no mapped columns is refused here, before any arrays are sized.
			if (_columnCount == 0)
				throw new Exception(Res.SybaseDestination.NoInputColumns);

			_outputCols = new int[_columnCount];
			_currentTypes = new Type[_columnCount];
			_fitManaged = new bool[_columnCount];

			_inputColIndex = new Hashtable(_columnCount);
			_bufferColNames = new string[_columnCount];
			_bufferColIndetification = new string[_columnCount];
			for (int colIndex = 0; colIndex < _columnCount; colIndex++)
			{
				IDTSInputColumn100 inputCol = input.InputColumnCollection[colIndex];

				// Hashtable.Add throws on duplicate names, so input column names must be unique
				// for GetOrdinal to work.
				_inputColIndex.Add(inputCol.Name, colIndex);
				_bufferColNames[colIndex] = inputCol.Name;
				_bufferColIndetification[colIndex] = inputCol.IdentificationString;

				string columnName = input.ExternalMetadataColumnCollection.GetObjectByID(inputCol.ExternalMetadataColumnID).Name;
				// The same renaming must be done in GetSchemaTable, so that mapping names and
				// schema DestinationColumnName agree.
				if (m_parameters.ReplaceStartingAt)
					columnName = DatabaseCommands.ReplaceNotAllowedAt(columnName);
				m_bulkCopy.AddMapping(inputCol.Name, columnName);

				DataType bufferType = (DataType)inputCol.DataType;
				bool fitManaged = false;
				// fitManaged marks columns held as blobs. GetBytes relies on it to choose the blob
				// path, and the schema reports it as IsLong.
				DataType mtype = PipelineComponent.ConvertBufferDataTypeToFitManaged(bufferType, ref fitManaged);

				_currentTypes[colIndex] = PipelineComponent.BufferTypeToDataRecordType(mtype);
				_fitManaged[colIndex] = fitManaged;

				// When there is no BufferManager, _outputCols stays all zeros and every field
				// reads buffer column 0.
				if (m_parameters.BufferManager != null)
					_outputCols[colIndex] = m_parameters.BufferManager.FindColumnByLineageID(input.Buffer, inputCol.LineageID);
			}
		}

		/// <summary>
		/// Process one pipeline buffer
		/// </summary>
		public void Process(PipelineBuffer buffer)
		{
			m_buffer = buffer;
			// WriteToServer pulls rows back through this reader, so m_buffer must be set first.
			m_bulkCopy.WriteToServer(this);
		}

		public void Close()
		{

		}

		#region IDataReader Members

		public int Depth
		{
			get { return 0; }
		}

		/// <summary>
		/// Getting 
		/// </summary>
		public DataTable GetSchemaTable()
		{
			DataTable schemaTable = new DataTable("SchemaTable");
			schemaTable.Columns.Add("ColumnName", typeof(string));
			schemaTable.Columns.Add("DestinationColumnName", typeof(string));
			schemaTable.Columns.Add("ColumnOrdinal", typeof(int));
			schemaTable.Columns.Add("InputColumnOrdinal", typeof(int));
			schemaTable.Columns.Add("ColumnSize", typeof(int));
			schemaTable.Columns.Add("NumericPrecision", typeof(short));
			schemaTable.Columns.Add("NumericScale", typeof(short));
			schemaTable.Columns.Add("DataType", typeof(Type));
			schemaTable.Columns.Add("ProviderType", typeof(int));
			schemaTable.Columns.Add("IsLong", typeof(bool));
			schemaTable.Columns.Add("AllowDBNull", typeof(bool));
			schemaTable.Columns.Add("IsReadOnly", typeof(bool));
			schemaTable.Columns.Add("IsRowVersion", typeof(bool));
			schemaTable.Columns.Add("IsUnique", typeof(bool));
			schemaTable.Columns.Add("IsKey", typeof(bool));
			schemaTable.Columns.Add("IsAutoIncrement", typeof(bool));
			schemaTable.Columns.Add("BaseColumnName", typeof(string));
			schemaTable.Columns.Add("BaseSchemaName", typeof(string));
			schemaTable.Columns.Add("BaseCatalogName", typeof(string));
			schemaTable.Columns.Add("BaseTableName", typeof(string));
			schemaTable.Columns.Add("CodePage", typeof(int));

			Hashtable sybaseTypeMap = m_bulkCopy.ColNameToTypeMap;

			IDTSInput100 input = m_componentMetadata.InputCollection[0];
			int totalColumns = input.InputColumnCollection.Count;
			for (int i = 0; i < totalColumns; i++)
			{
				IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
				IDTSExternalMetadataColumn100 externalColumn = input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);

				string columnName = externalColumn.Name;
				if(m_parameters.ReplaceStartingAt)
					columnName = DatabaseCommands.ReplaceNotAllowedAt(columnName);

				DataRow row = schemaTable.NewRow();
				row["ColumnName"] = inputColumn.Name;
				row["DestinationColumnName"] = columnName;
				// Ordinals are 1-based here, unlike the 0-based indexes used by the getters.
				row["ColumnOrdinal"] = i + 1;
				row["InputColumnOrdinal"] = i + 1;
				row["ColumnSize"] = externalColumn.Length;
				row["NumericPrecision"] = externalColumn.Precision;
				row["NumericScale"] = externalColumn.Scale;
				row["ProviderType"] = externalColumn.DataType;
				row["AllowDBNull"] = true;
				row["IsReadOnly"] = false;
				row["IsRowVersion"] = false;
				row["IsUnique"] = false;
				row["IsKey"] = false;
				row["IsAutoIncrement"] = false;
				row["BaseColumnName"] = null;
				row["BaseSchemaName"] = null;
				row["BaseCatalogName"] = null;
				row["BaseTableName"] = null;

				row["CodePage"] = externalColumn.CodePage;

				DataType bufferType = (DataType)externalColumn.DataType;

				bool fitManaged = false;
				DataType mtype = PipelineComponent.ConvertBufferDataTypeToFitManaged(bufferType, ref fitManaged);

				row["IsLong"] = fitManaged;
				row["DataType"] = PipelineComponent.BufferTypeToDataRecordType(mtype);

				schemaTable.Rows.Add(row);

				// Fails early with a readable message when the destination column's server type
				// cannot be handled by the bulk copy. The result is deliberately discarded.
				try
				{
					// will ignore the reult. just check if type is supported....
					m_bulkCopy.SQLName2AseDbType(sybaseTypeMap[columnName] as string);
				}
				catch (Exception)
				{
					throw new Exception(string.Format(Res.DatabaseDestination.AseBulkNotSupportedColumn_2P, sybaseTypeMap[columnName], columnName));
				}
			}
			return schemaTable;
		}

		public bool IsClosed
		{
			get { return false; }
		}

		public bool NextResult()
		{
			return false;
		}

		public virtual bool Read()
		{
			// NextRow returns false once this buffer has no more rows, the final buffer's rows
			// included.
			return m_buffer.NextRow();
		}

		public int RecordsAffected
		{
			// Reports the row count of the current buffer, not the number of rows written.
			get { return m_buffer.RowCount; }
		}

		#endregion

		#region IDataRecord Members

		/// <summary>
		/// Number field in the current buffer row
		/// </summary>
		public int FieldCount
		{
			get { return _columnCount; }
		}

		/// <summary>
		/// Get boolean value from current buffer row. This function will check - MAY be it's the same as managed data type
		/// </summary>
		public bool GetBoolean(int i)
		{
			CheckColumnIndex(i);

			int outputCol = _outputCols[i];

			// Boolean columns can be held as int. Any non-zero value is read as true.
			if (_currentTypes[i] == typeof(int))
				return m_buffer.GetInt32(outputCol) != 0;
			else
				return Convert.ToBoolean(getValue(outputCol, i), _locale);
		}

		/// <summary>
		/// Get Byte for current row
		/// </summary>
		public byte GetByte(int i)
		{
			CheckColumnIndex(i);

			int outputCol = _outputCols[i];

			if (_currentTypes[i] == typeof(byte))
				return m_buffer.GetByte(outputCol);
			else
				return Convert.ToByte(getValue(outputCol, i), _locale);
		}

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			CheckColumnIndex(i);

			int outputCol = _outputCols[i];
			// Only byte[] columns support chunked reads. Any other type throws instead of
			// converting.
			if (_currentTypes[i] != typeof(byte[]))
				throw new ApplicationException(string.Format(Res.SybaseDestination.ColumnCannotConvert, _bufferColIndetification[i], _currentTypes[i].ToString()));

			if (_fitManaged[i])
			{
				// this is a blob column
				long blobLength = m_buffer.GetBlobLength(outputCol);
				if (buffer != null)
				{
					long availableLength = blobLength - fieldOffset;
					int blobDataLength = buffer.Length - bufferoffset;
					if (availableLength > blobDataLength)
						length = blobDataLength;
					else
						length = (int)availableLength;

					Array.Copy(m_buffer.GetBlobData(outputCol, (int)fieldOffset, length), 0, buffer, bufferoffset, length);
				}
				// The bytes copied, or the whole length when the buffer is null.
				return buffer != null ? length : blobLength;
			}
			else
			{
				// Non-blob path: length is used as given; the bytes copied, or the length of the
				// value when the buffer is null, are returned.
				if (buffer != null)
					Array.Copy(m_buffer.GetBytes(outputCol), fieldOffset, buffer, bufferoffset, length);
				return buffer != null ? length : m_buffer.GetBytes(outputCol).Length;
			}
		}

		/// <summary>
		/// Get Chat value for current row
		/// </summary>
		public char GetChar(int i)
		{
			CheckColumnIndex(i);

			int outputCol = _outputCols[i];

			// Char columns held as UInt16 are cast straight to char.
			if (_currentTypes[i] == typeof(UInt16))
				return (char)m_buffer.GetUInt16(outputCol);
			else
				return Convert.ToChar(getValue(outputCol, i), _locale);
		}

		/// <summary>
		/// Get characters from a text blob column of the current row
		/// </summary>
		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			CheckColumnIndex(i);

			int outputCol = _outputCols[i];
			DataType bufferType = m_buffer.GetColumnInfo(outputCol).DataType;

			// Only text blob columns are served here. Ordinary string columns have to go through
			// GetString or GetValue.
			if (_currentTypes[i] != typeof(string) || (DataType.DT_TEXT != bufferType && DataType.DT_NTEXT != bufferType))
				throw new ApplicationException(string.Format(Res.SybaseDestination.ColumnCannotConvert, _bufferColIndetification[i], _currentTypes[i].ToString()));

			long blobLength = m_buffer.GetBlobLength(outputCol);
			int charLength = DataType.DT_TEXT == bufferType ? 1 : 2;

			if (buffer != null && blobLength > 0)
			{
				// availableLength is counted in characters, so the byte length is divided by the
				// width first. Example: DT_NTEXT with 20 bytes and fieldoffset 3 gives 20/2-3 = 7
				// characters left. The clamp to the caller's room works the same way as in
				// GetBytes.
				long availableLength = blobLength / charLength - fieldoffset;
				int blobDataLength = buffer.Length - bufferoffset;
				if (availableLength > blobDataLength)
					length = blobDataLength;
				else
					length = (int)availableLength;

				// The offset and length passed to GetBlobData are in bytes, so the character
				// counts are multiplied by the width. DT_TEXT is decoded whole below.
				byte[] blobBuf = m_buffer.GetBlobData(outputCol, (int)fieldoffset * charLength, length * charLength);
				switch (bufferType)
				{
					case DataType.DT_TEXT:
						Encoding encoding;
						try
						{
							encoding = System.Text.Encoding.GetEncoding(m_buffer.GetColumnInfo(outputCol).CodePage);
						}
						catch (NotSupportedException)
						{
							throw new ApplicationException(string.Format("Column {0} cannnot be converted to character. Code page {1} is not supported!",
								_bufferColIndetification[i], m_buffer.GetColumnInfo(outputCol).CodePage));
						}
						// The text is decoded whole, because its code page may use several
						// bytes per character; offset and total are then counted in characters.
						char[] chars = encoding.GetChars(m_buffer.GetBlobData(outputCol, 0, (int)blobLength));
						length = (int)Math.Max(0, Math.Min(chars.Length - fieldoffset, length));
						Array.Copy(chars, fieldoffset, buffer, bufferoffset, length);
						return chars.Length;
					case DataType.DT_NTEXT:
						Array.Copy(Encoding.Unicode.GetChars(blobBuf), 0, buffer, bufferoffset, length);
						break;
				}
			}
			// The return value is in characters, not bytes. An empty blob returns 0 and nothing is
			// copied.
			return blobLength / charLength;
		}

		/// <summary>
		/// Not implemented
		/// </summary>
		public IDataReader GetData(int i)
		{
			// Nested readers are not supported.
			return null;
		}

		/// <summary>
		/// Get the column data type name
		/// </summary>
		public string GetDataTypeName(int i)
		{
			CheckColumnIndex(i);

			return _currentTypes[i].ToString();
		}

		/// <summary>
		/// Get DataTime value for current row
		/// </summary>
		public DateTime GetDateTime(int i)
		{
			CheckColumnIndex(i);

			int outputCol = _outputCols[i];
			if (_currentTypes[i] == typeof(DateTime))
				return m_buffer.GetDateTime(outputCol);
			else
				return Convert.ToDateTime(getValue(outputCol, i), _locale);
		}

		/// <summary>
		/// Get decimal value of the field in row.
		/// </summary>
		public decimal GetDecimal(int i)
		{
			CheckColumnIndex(i);

			int outputCol = _outputCols[i];

			if (_currentTypes[i] == typeof(decimal))
				return m_buffer.GetDecimal(outputCol);
			else
				return Convert.ToDecimal(getValue(outputCol, i), _locale);
		}

		/// <summary>
		/// Get double precizion value of the field in row.
		/// </summary>
		public double GetDouble(int i)
		{
			CheckColumnIndex(i);

			int outputCol = _outputCols[i];

			if (_currentTypes[i] == typeof(double))
				return m_buffer.GetDouble(outputCol);
			else
				return Convert.ToDouble(getValue(outputCol, i), _locale);
		}

		/// <summary>
		/// Get managed field type
		/// </summary>
		public Type GetFieldType(int i)
		{
			CheckColumnIndex(i);
			return _currentTypes[i];
		}

		/// <summary>
		/// Get float precizion value of the field in row.
		/// </summary>
		public float GetFloat(int i)
		{
			CheckColumnIndex(i);

			int outputCol = _outputCols[i];

			if (_currentTypes[i] == typeof(float))
				return m_buffer.GetSingle(outputCol);
			else
				return Convert.ToSingle(getValue(outputCol, i), _locale);
		}

		/// <summary>
		/// Get GUID value of the field in row.
		/// </summary>
		public Guid GetGuid(int i)
		{
			CheckColumnIndex(i);

			int outputCol = _outputCols[i];

			if (_currentTypes[i] == typeof(Guid))
				return (Guid)getValue(outputCol, i);
			else
				throw new ApplicationException(string.Format(Res.SybaseDestination.ColumnCannotConvert, _bufferColIndetification[i], _currentTypes[i].ToString()));
		}

		/// <summary>
		/// Get Int16 value of the current field
		/// </summary>
		public Int16 GetInt16(int i)
		{
			CheckColumnIndex(i);

			int outputCol = _outputCols[i];

			if (_currentTypes[i] == typeof(Int16))
				return m_buffer.GetInt16(outputCol);
			else
				return Convert.ToInt16(getValue(outputCol, i), _locale);
		}

		/// <summary>
		/// Get Int32 value of the current field
		/// </summary>
		public Int32 GetInt32(int i)
		{
			CheckColumnIndex(i);

			int outputCol = _outputCols[i];

			if (_currentTypes[i] == typeof(Int32))
				return m_buffer.GetInt32(outputCol);
			else
				return Convert.ToInt32(getValue(outputCol, i), _locale);
		}

		/// <summary>
		/// Get Int64 value of the current field
		/// </summary>
		public Int64 GetInt64(int i)
		{
			CheckColumnIndex(i);

			int outputCol = _outputCols[i];

			if (_currentTypes[i] == typeof(Int64))
				return m_buffer.GetInt64(outputCol);
			else
				return Convert.ToInt64(getValue(outputCol, i), _locale);
		}

		/// <summary>
		/// Get name of the column at 'i'
		/// </summary>
		public string GetName(int i)
		{
			CheckColumnIndex(i);

			return _bufferColNames[i];
		}

		/// <summary>
		/// Getting column index by name
		/// </summary>
		public int GetOrdinal(string name)
		{
			// An unknown name makes the cast of null fail and throw.
			return (int)_inputColIndex[name];
		}

		/// <summary>
		/// Get string representation for the field sit in column at 'i'
		/// </summary>
		public string GetString(int i)
		{
			CheckColumnIndex(i);

			int outputCol = _outputCols[i];

			if (_currentTypes[i] == typeof(string))
				return m_buffer.GetString(outputCol);
			else
				return Convert.ToString(getValue(outputCol, i), _locale);
		}

		/// <summary>
		/// Getting value from the field at the position of 'i'. Value will "boxed" into the C#
		/// predefined data type 
		/// </summary>
		public object GetValue(int i)
		{
			CheckColumnIndex(i);
			int outputCol = _outputCols[i];
			return getValue(outputCol, i);
		}

		/// <summary>
		/// Get the values of each record before the reader move forward.
		/// </summary>
		public int GetValues(object[] values)
		{
			int len = values.Length;
			// Copies no more than the column count, even when a larger array is passed in. The
			// number copied is returned.
			if (len > this._columnCount)
			{
				len = this._columnCount;
			}
			for (int colIndex = 0; colIndex < len; colIndex++)
			{
				int outputColIndex = _outputCols[colIndex];

				values[colIndex] = getValue(outputColIndex, colIndex);
			}
			return len;
		}

		/// <summary>
		/// Indicate if field located at the position 'i' in the row is NULL. Return TRUE - if it
		/// will DBNULL.Value. False - otherwise
		/// </summary>
		public bool IsDBNull(int i)
		{
			CheckColumnIndex(i);
			int outputCol = _outputCols[i];
			return m_buffer.IsDbNull(outputCol);
		}

		public object this[string name]
		{
			get
			{
				// Unlike GetOrdinal, an unknown name becomes index 0 here through Convert of null,
				// with no bounds check.
				int colIndex = Convert.ToInt32(_inputColIndex[name]);
				int outputCol = _outputCols[colIndex];
				return getValue(outputCol, colIndex);
			}
		}

		public object this[int i]
		{
			get
			{
				CheckColumnIndex(i);
				int outputCol = _outputCols[i];
				return getValue(outputCol, i);
			}
		}

		private void CheckColumnIndex(int i)
		{
			// Used by the indexed getters to reject out-of-range reader indexes before they reach
			// _outputCols.
			if (i < 0 || i >= _columnCount)
				throw new ApplicationException("Invalid field index");
		}

		/// <summary>
		/// i is the buffer column index and j is the reader column index. They differ because
		/// buffer positions come from lineage lookup. Nulls come back as DBNull.Value. Blob columns
		/// become a string or a byte[] according to the managed type picked in _Init. Any other
		/// blob type is returned as the BlobColumn itself.
		/// </summary>
		private object getValue(int i, int j)
		{
			// A null from the buffer is turned into DBNull, which is what IDataReader consumers
			// expect.
			object result = m_buffer[i];

			if (result == null)
				result = DBNull.Value;

			BlobColumn blob = result as BlobColumn;
			if (blob != null)
			{
				if (blob.IsNull)
					result = DBNull.Value;
				else
				{
					if (_currentTypes[j] == typeof(string))
						result = m_buffer.GetString(i);
					else if (_currentTypes[j] == typeof(byte[]))
					{
						BlobColumn bcol = (BlobColumn)result;
						// Reads the whole blob in one call. The length is cast to int, so it
						// assumes the blob fits in an int.
						result = bcol.GetBlobData(0, (int)bcol.Length);
					}
				}
			}

			return result;
		}
		#endregion
	}

	/// <summary>
	/// Adapter for IBatchReader: buffered SybaseDestination
	/// </summary>
	internal sealed class SybaseDatabaseBatchWriter : SybaseDataWriter, IBatchReader
	{
		int _batchRowCount = 0;

		/// <summary>
		/// Construtor
		/// </summary>
		public SybaseDatabaseBatchWriter()
		{ }

		/// <summary>
		/// Initialize SybaseDatabaseBatchWriter properties
		/// </summary>
		/// <param name="dbDest">Database destination instance</param>
		/// <param name="tableOrView">Target table or view</param>
		internal void Init(DatabaseDestination dbDest, string tableOrView)
		{
			m_componentMetadata = dbDest.ComponentMetaData;

			m_parameters.Connection = dbDest.Connection;
			m_parameters.DestinationTableName = tableOrView;
			m_parameters.BatchSize = dbDest.BatchSize;
			m_parameters.BulkCopyTimeout = dbDest.Timeout;
			m_parameters.BufferManager = dbDest.BufferManager;
			m_parameters.ReplaceStartingAt = true;

			_Init();
		}

		/// <summary>
		/// Overiding DataReader Read method to adopt for batch processing scenario
		/// </summary>
		public override bool Read()
		{
			bool result = false;
			// The row is never advanced once BatchSize rows have been read, so the current buffer
			// row is kept for the next batch. Reset must be called between batches, or Read keeps
			// returning false for the rest of the buffer.
			if (_batchRowCount < m_bulkCopy.BatchSize)
			{
				result = m_buffer.NextRow();
				// The count only goes up on a successful NextRow, so RowsWritten matches the rows
				// actually handed out.
				if (result)
					_batchRowCount++;
			}
			return result;
		}

		/// <summary>
		/// Starts a new batch. Call it before each WriteToServer that should read up to BatchSize
		/// more rows.
		/// </summary>
		public void Reset()
		{
			_batchRowCount = 0;
		}

		public int RowsWritten
		{
			get { return _batchRowCount; }
		}
	}

	/// <summary>
	/// Represent IDataReader interface
	/// </summary>
	internal sealed class SybaseDatabaseWriter : SybaseDataWriter
	{
		public SybaseDatabaseWriter()
		{
		}

		internal void Init(DatabaseDestination db, string tableOrView)
		{
			m_componentMetadata = db.ComponentMetaData;

			m_parameters.Connection = db.Connection;
			m_parameters.DestinationTableName = tableOrView;
			m_parameters.BatchSize = db.BatchSize;
			m_parameters.BulkCopyTimeout = db.Timeout;
			m_parameters.BufferManager = db.BufferManager;
			m_parameters.ReplaceStartingAt = true;
			_Init();
		}
	}
}
