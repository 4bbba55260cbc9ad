/*
 * Exposes the rows of an SSIS pipeline buffer as an IDataReader, so that an OracleBulkCopy can
 * pull them into a destination table. A derived writer fills m_parameters, m_destinationComponent
 * and m_formatProvider and then calls _Init. _Init creates the bulk copy, maps each input column
 * by ordinal to its external column name, and caches each column's buffer position and managed
 * type. For each buffer, Process stores it in m_buffer and passes this object to WriteToServer,
 * which drives Read and the typed getters over that buffer's rows. Dispose releases the bulk copy,
 * so Process fails after it until _Init runs again.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Ordinals i used by the IDataRecord members are positions in the first input's column
	/// collection, and each one is translated through m_columnInBufferIndex to a buffer column
	/// before any read.
	/// </summary>
	class OracleDataWriter : IDisposable, IDataReader
	{
		/// <summary>
		/// Settings copied into the OracleBulkCopy by _Init, so a derived class must fill them
		/// before calling it.
		/// </summary>
		internal struct OracleWriterParameters
		{
			public DbConnection Connection;
			public string DestinationTableName;
			public string DestinationPartitionName;
			public int BatchSize;
			public int BulkCopyTimeout;
		}

		protected OracleWriterParameters m_parameters;
		/// <summary>
		/// Supplies the first input whose columns are written, and the BufferManager that resolves
		/// lineage IDs to buffer positions.
		/// </summary>
		protected PipelineComponentEx m_destinationComponent;
		/// <summary>
		/// Buffer currently being written; Process replaces it for each call, and every getter
		/// reads the row it is positioned on.
		/// </summary>
		protected PipelineBuffer m_buffer;
		/// <summary>
		/// Culture of the component's locale, used by every Convert fallback in the typed getters.
		/// </summary>
		protected IFormatProvider m_formatProvider;

		/// <summary>
		/// Created in _Init and released and cleared by Dispose.
		/// </summary>
		private OracleBulkCopy m_oracleBulkCopy;
		// number of columns, going into OracleDestination
		private int m_columnCount;
		// map from column name to column in buffer index
		private Hashtable m_columnIndexMap;
		/// <summary>
		/// The following arrays are parallel: index i in each describes input column i, and each
		/// has m_columnCount entries.
		/// </summary>
		private string[] m_columnNames;
		private string[] m_columnLineages;
		/// <summary>
		/// Position of each column in the pipeline buffer, which can differ from its ordinal; it
		/// stays 0 when the component has no BufferManager.
		/// </summary>
		private int[] m_columnInBufferIndex;
		/// <summary>
		/// Managed type from ConvertBufferDataTypeToFitManaged; a typed getter reads the buffer
		/// directly only when the requested type equals this one, and otherwise converts the boxed
		/// value.
		/// </summary>
		private Type[] m_columnDataTypes;
		/// <summary>
		/// True when ConvertBufferDataTypeToFitManaged reports a blob; such columns are read
		/// through GetBlobLength/GetBlobData or as a BlobColumn.
		/// </summary>
		private bool[] m_columnIsBlobs;

		public OracleDataWriter()
		{
		}

		#region IDisposable Impl
		/// <summary>
		/// A second call does nothing, because the field is cleared after disposal.
		/// </summary>
		public void Dispose()
		{
			if (m_oracleBulkCopy != null)
			{
				m_oracleBulkCopy.Dispose();
				m_oracleBulkCopy = null;
			}
		}
		#endregion

		/// <summary>
		/// Throws when the first input has no columns; by then the bulk copy has already been
		/// created but the column arrays have not.
		/// </summary>
		protected void _Init()
		{
			m_oracleBulkCopy = new OracleBulkCopy(m_parameters.Connection);
			m_oracleBulkCopy.DestinationTableName = m_parameters.DestinationTableName;
			m_oracleBulkCopy.DestinationPartitionName = m_parameters.DestinationPartitionName;
			m_oracleBulkCopy.BatchSize = m_parameters.BatchSize;
			m_oracleBulkCopy.BulkCopyTimeout = m_parameters.BulkCopyTimeout;

			// we always look for the first input in the collection
			IDTSInput100 input = m_destinationComponent.ComponentMetaData.InputCollection[0];
			// retrieve the number of columns first.
			m_columnCount = input.InputColumnCollection.Count;

			if (m_columnCount == 0)
			{
				throw (new Exception(Res.OracleDestination.NoInputColumns));
			}
			m_columnInBufferIndex = new int[m_columnCount];
			m_columnDataTypes = new Type[m_columnCount];
			m_columnIsBlobs = new bool[m_columnCount];
			// retrieve the column Ids for each buffer column so we can get access to it in the ProcessInput call
			// for easy access to the columns, create a hashtable
			m_columnIndexMap = new Hashtable(m_columnCount);
			m_columnNames = new string[m_columnCount];
			m_columnLineages = new string[m_columnCount];

			for (int i = 0; i < m_columnCount; i++)
			{
				IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
				// The external column is found through the ID the input column points at, and its
				// name serves as both the reader's column name and the bulk copy's destination
				// column.
				IDTSExternalMetadataColumn100 externalColumn = input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);

				// Hashtable.Add throws ArgumentException if two input columns map to external
				// columns with the same name.
				m_columnIndexMap.Add(externalColumn.Name, i);
				m_columnNames[i] = externalColumn.Name;
				m_columnLineages[i] = inputColumn.IdentificationString;

				// Reader ordinal i is paired with the destination column of that name, so the
				// arrays must stay in the same order as these AddMapping calls.
				m_oracleBulkCopy.AddMapping(i, externalColumn.Name);

				// determine data type based on the intermediate data types
				DataType dataType = inputColumn.DataType;
				bool blob = false;
				// The call sets blob when the buffer type is held as a blob.
				DataType newDataType = OracleDestination.ConvertBufferDataTypeToFitManaged(dataType, ref blob);
				m_columnDataTypes[i] = OracleDestination.BufferTypeToDataRecordType(newDataType);
				m_columnIsBlobs[i] = blob;

				// retrieve the mapped buffer columns
				if (m_destinationComponent.BufferManager != null)
				{
					m_columnInBufferIndex[i] = m_destinationComponent.BufferManager.FindColumnByLineageID(input.Buffer,
						inputColumn.LineageID);
				}
			}
		}

		/// <summary>
		/// WriteToServer reads this object until Read returns false, so one call sends the whole
		/// buffer.
		/// </summary>
		public void Process(PipelineBuffer buffer)
		{
			m_buffer = buffer;
			m_oracleBulkCopy.WriteToServer(this);
		}

		#region IDataReader Impl
		/// <summary>
		/// Close, Depth, GetSchemaTable, IsClosed and NextResult give fixed answers describing a
		/// single flat result set that never reports itself closed.
		/// </summary>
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
		/// <summary>
		/// Returns false once the buffer has no further row (the last buffer, flagged end of rowset,
		/// may still hold rows), which ends the current WriteToServer call.
		/// </summary>
		public virtual bool Read()
		{
			bool result = false;

			// When EndOfRowset is set and the buffer is empty, NextRow is not called at all;
			// otherwise NextRow advances the row and reports whether one was reached.
			if (!m_buffer.EndOfRowset || m_buffer.RowCount > 0)
			{
				result = m_buffer.NextRow();
			}

			return result;
		}
		/// <summary>
		/// Reports the buffer's row count, not the number of rows the bulk copy wrote.
		/// </summary>
		public int RecordsAffected
		{
			get
			{
				return m_buffer.RowCount;
			}
		}
		#endregion

		#region IDataRecord Impl
		public int FieldCount
		{
			get
			{
				return m_columnCount;
			}
		}
		public bool GetBoolean(int i)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];
			// When the recorded type is int, any nonzero value reads as true (5 gives true, 0
			// gives false); other types go through Convert.ToBoolean.
			if (m_columnDataTypes[i] == typeof(int))
			{
				return m_buffer.GetInt32(j) != 0;
			}
			else
			{
				return Convert.ToBoolean(GetValueFromBuffer(j), m_formatProvider);
			}
		}
		public byte GetByte(int i)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];
			if (m_columnDataTypes[i] == typeof(byte))
			{
				return m_buffer.GetByte(j);
			}
			else
			{
				return Convert.ToByte(GetValueFromBuffer(j), m_formatProvider);
			}
		}
		/// <summary>
		/// With a null buffer, only the length is returned; otherwise bytes are copied starting at
		/// fieldOffset.
		/// </summary>
		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];

			// Only columns whose recorded type is byte[] can be read here; any other column throws
			// with its lineage identifier.
			if (m_columnDataTypes[i] != typeof(byte[]))
			{
				throw new ApplicationException(string.Format(Res.OracleDestination.ColumnCannotConvert, m_columnLineages[i], m_columnDataTypes[i].ToString()));
			}

			// For blobs, the requested length is replaced by the smaller of the bytes left after
			// fieldOffset and the room left after bufferoffset. Example: blob 100, fieldOffset 40,
			// buffer of 50 at offset 10 gives blobRemaining 60 and bufferRemaining 40, so 40 bytes
			// are copied and 100 is returned.
			if (m_columnIsBlobs[i])
			{
				long blobLength = m_buffer.GetBlobLength(j);

				if (buffer != null)
				{
					long blobRemaining = blobLength - fieldOffset;
					int bufferRemaining = buffer.Length - bufferoffset;
					if (blobRemaining > bufferRemaining)
					{
						length = bufferRemaining;
					}
					else
					{
						length = (int) blobRemaining;
					}

					Array.Copy(m_buffer.GetBlobData(j, (int) fieldOffset, length), 
								0, buffer, bufferoffset, length);
				}
				return blobLength;
			}
			else
			{
				// Non-blob bytes are copied using exactly the requested length, and the column's
				// MaxLength is returned rather than a count of copied bytes.
				if (buffer != null)
				{
					Array.Copy(m_buffer.GetBytes(j), fieldOffset, buffer, bufferoffset, length);
				}

				return m_buffer.GetColumnInfo(j).MaxLength;
			}
		}
		public char GetChar(int i)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];
			// A ushort column becomes the char with that UTF-16 code unit, so 65 gives 'A'.
			if (m_columnDataTypes[i] == typeof(ushort))
			{
				return (char) m_buffer.GetUInt16(j);
			}
			else
			{
				return Convert.ToChar(GetValueFromBuffer(j), m_formatProvider);
			}
		}
		/// <summary>
		/// Offsets and lengths are in characters and are scaled to bytes by the multiplier. Example
		/// for DT_WSTR: 20 blob bytes make 10 chars; fieldoffset 4 with a buffer of 8 at offset 2
		/// gives length 6, reads 12 bytes from byte 8, and returns 10.
		/// </summary>
		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];
			DataType dataType = m_buffer.GetColumnInfo(j).DataType;

			// Requires both a recorded type of string and a buffer type of DT_STR or DT_WSTR.
			if (m_columnDataTypes[i] != typeof(string) || (DataType.DT_STR != dataType && DataType.DT_WSTR != dataType))
			{
				throw new ApplicationException(string.Format(Res.OracleDestination.ColumnCannotConvert, m_columnLineages[i], m_columnDataTypes[i].ToString()));
			}

			long blobLength = m_buffer.GetBlobLength(j);
			//
			// It is important to call GetBlobLength even if we are 
			// not retrieving the blob, for a variety of reasons,
			// one of which is that if we append data to a BLOB,
			// but never push the write marker, then GetBlobLength
			// does this fixup as well.
			//

			// DT_STR is encoded as 1 byte per character, DT_WSTR is 2 bytes
			int multiplier = (DataType.DT_STR == dataType) ? 1 : 2;

			// With a null buffer or an empty blob, nothing is copied, but the character length is
			// still returned.
			if (buffer != null && blobLength > 0)
			{
				long blobRemaining = (blobLength/multiplier) - fieldoffset;
				int bufferRemaining = buffer.Length - bufferoffset;
				if (blobRemaining > bufferRemaining)
				{
					length = bufferRemaining;
				}
				else
				{
					length = (int) blobRemaining;
				}

				byte[] blobData = m_buffer.GetBlobData(j, (int) fieldoffset*multiplier, length*multiplier);

				switch (dataType)
				{
					case DataType.DT_STR:
						Encoding encoding;
						try
						{
							// The code page comes from the buffer column. An unsupported one is
							// reported as an ApplicationException that names the column's lineage
							// and the code page.
							encoding = Encoding.GetEncoding(m_buffer.GetColumnInfo(j).CodePage);
						}
						catch (NotSupportedException)
						{
							throw new ApplicationException(String.Format(Res.OracleDestination.ColumnCannotConvertCodePage, m_columnLineages[i], m_buffer.GetColumnInfo(j).CodePage));
						}
						Array.Copy(encoding.GetChars(blobData), 0, buffer, bufferoffset, length);
						break;

					case DataType.DT_WSTR:
						Array.Copy(Encoding.Unicode.GetChars(blobData), 0, buffer, bufferoffset, length);
						break;
				}
			}

			return (blobLength/multiplier);
		}
		public IDataReader GetData(int i)
		{
			return null;
		}
		/// <summary>
		/// Returns the managed type's full name, such as System.String, not a database type name.
		/// </summary>
		public string GetDataTypeName(int i)
		{
			CheckColumnIndex(i);

			return m_columnDataTypes[i].ToString();
		}
		public DateTime GetDateTime(int i)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];
			if (m_columnDataTypes[i] == typeof(DateTime))
			{
				return m_buffer.GetDateTime(j);
			}
			else
			{
				return Convert.ToDateTime(GetValueFromBuffer(j), m_formatProvider);
			}
		}
		public decimal GetDecimal(int i)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];
			if (m_columnDataTypes[i] == typeof(decimal))
			{
				return m_buffer.GetDecimal(j);
			}
			else
			{
				return Convert.ToDecimal(GetValueFromBuffer(j), m_formatProvider);
			}
		}
		public double GetDouble(int i)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];
			if (m_columnDataTypes[i] == typeof(double))
			{
				return m_buffer.GetDouble(j);
			}
			else
			{
				return Convert.ToDouble(GetValueFromBuffer(j), m_formatProvider);
			}
		}
		public Type GetFieldType(int i)
		{
			CheckColumnIndex(i);

			return m_columnDataTypes[i];
		}
		public float GetFloat(int i)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];
			if (m_columnDataTypes[i] == typeof(float))
			{
				return m_buffer.GetSingle(j);
			}
			else
			{
				return Convert.ToSingle(GetValueFromBuffer(j), m_formatProvider);
			}
		}
		public Guid GetGuid(int i)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];
			// There is no conversion fallback. A null cell becomes DBNull, and the cast then
			// throws InvalidCastException.
			if (m_columnDataTypes[i] == typeof(Guid))
			{
				return (Guid) GetValueFromBuffer(j); 
			}
			else
			{
				throw new ApplicationException(string.Format(Res.OracleDestination.ColumnCannotConvert, m_columnLineages[i], m_columnDataTypes[i].ToString()));
			}
		}
		public short GetInt16(int i)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];
			if (m_columnDataTypes[i] == typeof(short))
			{
				return m_buffer.GetInt16(j);
			}
			else
			{
				return Convert.ToInt16(GetValueFromBuffer(j), m_formatProvider);
			}
		}
		public int GetInt32(int i)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];
			if (m_columnDataTypes[i] == typeof(int))
			{
				return m_buffer.GetInt32(j);
			}
			else
			{
				return Convert.ToInt32(GetValueFromBuffer(j), m_formatProvider);
			}
		}
		public long GetInt64(int i)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];
			if (m_columnDataTypes[i] == typeof(long))
			{
				return m_buffer.GetInt64(j);
			}
			else
			{
				return Convert.ToInt64(GetValueFromBuffer(j), m_formatProvider);
			}
		}
		public string GetName(int i)
		{
			CheckColumnIndex(i);

			return m_columnNames[i];
		}
		/// <summary>
		/// The lookup is by external column name with the Hashtable's case-sensitive default
		/// comparer. An unknown name yields null, and unboxing it throws NullReferenceException.
		/// </summary>
		public int GetOrdinal(string name)
		{
			return (int) m_columnIndexMap[name];
		}
		public string GetString(int i)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];
			if (m_columnDataTypes[i] == typeof(string))
			{
				return m_buffer.GetString(j);
			}
			else
			{
				return Convert.ToString(GetValueFromBuffer(j), m_formatProvider);
			}
		}
		public object GetValue(int i)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];

			// A non-null blob cell is read fully into memory and written to a new temporary CLOB
			// (for string columns) or BLOB (for others) from the bulk copy, and that stream is
			// returned as the value. A null blob gives DBNull.
			if (m_columnIsBlobs[i] && m_buffer[j] != null)
			{
				BlobColumn blobData = ((BlobColumn) m_buffer[j]);

				if (blobData.IsNull)
				{
					return DBNull.Value;
				}
				else
				{
					byte[] data = blobData.GetBlobData(0, (int) blobData.Length);
					
					Stream newData = null;

					if (m_columnDataTypes[i] == typeof(string))
					{
						// create a temporary CLOB for this data
						newData = m_oracleBulkCopy.NewClob();
					}
					else
					{
						// create a temporary BLOB for this data
						newData = m_oracleBulkCopy.NewBlob();
					}

					newData.Write(data, 0, data.Length);
					newData.Flush();

					return newData;
				}
			}
			{
				// Non-blob columns, and blob cells whose buffer entry is null, return the raw
				// buffer value.
				return GetValueFromBuffer(j);
			}
		}
		/// <summary>
		/// Fills at most m_columnCount entries, or fewer when the array is shorter, and returns how
		/// many. These are raw buffer values, without GetValue's blob-to-stream step.
		/// </summary>
		public int GetValues(object[] values)
		{
            int count = values.Length;
            if (count > m_columnCount)
            {
                count = m_columnCount;
            }
            for (int i = 0; i < count; i++)
            {
                int j = m_columnInBufferIndex[i];
                values[i] = GetValueFromBuffer(j);
            }
            return count;
        }
		public bool IsDBNull(int i)
		{
			CheckColumnIndex(i);

			int j = m_columnInBufferIndex[i];
			return m_buffer.IsDbNull(j);
		}
		/// <summary>
		/// Looks up the ordinal by external column name and returns the raw buffer value, with null
		/// turned into DBNull.
		/// </summary>
		public object this[string name]
		{
			get
			{
				int ordinal = Convert.ToInt32(m_columnIndexMap[name]);
				int columnInBufferIndex = m_columnInBufferIndex[ordinal];

				return GetValueFromBuffer(columnInBufferIndex);
			}
		}
		public object this[int i]
		{
			get
			{
				CheckColumnIndex(i);

				int j = m_columnInBufferIndex[i];
				return GetValueFromBuffer(j);
			}
		}

		/// <summary>
		/// Valid ordinals run from 0 to m_columnCount - 1, so with 3 columns an index of 3 throws.
		/// </summary>
		private void CheckColumnIndex(int i)
		{
			if (i < 0 || i >= m_columnCount)
			{
				throw new ApplicationException("Column index is wrong!");
			}
		}
		/// <summary>
		/// Takes a buffer position, not an ordinal, and returns DBNull.Value for a null cell.
		/// </summary>
		private object GetValueFromBuffer(int i)
		{
			object value = m_buffer[i];
			if (value == null)
			{
				value = DBNull.Value;
			}
			return value;
		}
		#endregion
	}
}
