/*
 * Exposes the current SSIS pipeline buffer, held in m_buffer, as an ADO.NET IDataReader so a
 * consumer can pull rows one at a time and read typed column values. InitReader must run first: it
 * builds the column arrays through InitColumns, then stores the batch size and a culture taken
 * from the component's locale. Read advances the shared buffer and counts rows. Every getter maps
 * the reader ordinal to a buffer column through m_idxColumn and goes through GetValueInternal,
 * which expands blobs, turns some Teradata date and time values into strings and turns
 * high-precision numerics into strings. Schema-related members are fixed stubs.
 */
using System;
using System.Globalization;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
	internal class ComponentDataReader : ColumnBufferInfo, System.Data.IDataReader, IDisposable, System.Data.IDataRecord
	{
		/// <summary>
		/// Culture built from the component's LocaleID; every Convert call in the typed getters
		/// passes it, so string values are parsed by that locale's rules.
		/// </summary>
		protected IFormatProvider m_formatProvider;
		// how many rows have we written so far
		protected int m_rowsWritten;
		// is the connection to Teradata?
		protected bool m_isTeradata;
		// is the connection to PostgreSQL?
		protected bool m_isPostgre;
		// size of batch
		protected int m_batchSize = 1;
		/// <summary>
		/// When true, the default, GetValueInternal hands DT_NUMERIC columns with precision above
		/// 15 to the consumer as strings, but only while the batch size exceeds 1.
		/// </summary>
		bool m_bHigherPrecisionWorkaround = true;

		public ComponentDataReader()
		{
		}

		/// <summary>
		/// Must be called before Read or any getter, since InitColumns fills the column arrays and
		/// counts that they all index.
		/// </summary>
		public void InitReader(PipelineComponentEx component, int nBatchSize, bool bHigherPrecisionWorkaround)
		{
			m_bHigherPrecisionWorkaround = bHigherPrecisionWorkaround;

			InitColumns(component);

			m_batchSize = nBatchSize;
			m_formatProvider = CultureInfo.GetCultureInfo(component.ComponentMetaData.LocaleID);
		}

		/// <summary>
		/// Rows counted by Read on this instance; nothing here resets it, so it accumulates across
		/// buffers.
		/// </summary>
		public int RowsWritten
		{
			get
			{
				return m_rowsWritten;
			}
		}

		#region IDataReader Members

		/// <summary>
		/// Close, Depth, GetSchemaTable, IsClosed and NextResult do no work: a single result set
		/// that never closes and has no schema table.
		/// </summary>
		public void Close()
		{
			// dummy implementation
		}

		public int Depth
		{
			get
			{
				return 0;
			}
		}

		public System.Data.DataTable GetSchemaTable()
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
		/// Rows are counted only when NextRow actually advances; a buffer flagged EndOfRowset is
		/// read only if it holds rows.
		/// </summary>
		public virtual bool Read()
		{
			bool retValue = false;
			// can we read the row, or at EOS?
			if (!m_buffer.EndOfRowset || m_buffer.RowCount > 0)
			{
				// read the next row
				retValue = m_buffer.NextRow();
				// Only a successful advance is counted, so the final false from NextRow adds
				// nothing.
				if (retValue)
				{
					m_rowsWritten++;
				}
			}
			return retValue;
		}

		public int RecordsAffected
		{
			get
			{
				// Row count of the current buffer, not the number of rows read so far.
				return m_buffer.RowCount;
			}
		}

		#endregion

		#region IDataRecord Members

		public int FieldCount
		{
			get
			{
				return m_cCol;
			}
		}

		public bool GetBoolean(int i)
		{
			CheckColumnIndex(i);
			object val = GetValueInternal(i);
			return Convert.ToBoolean(val, m_formatProvider);
		}

		public byte GetByte(int i)
		{
			CheckColumnIndex(i);
			object val = GetValueInternal(i);
			return Convert.ToByte(val, m_formatProvider);
		}

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length)
		{
			long nBytes = 0;

			CheckColumnIndex(i);
			// Reader ordinal to buffer column index; every buffer access in this class goes
			// through this mapping.
			int idxBuf = m_idxColumn[i];
			Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dt = m_typeCols[i];
			switch (dt)
			{
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES:
					{
						byte[] bytes = m_buffer.GetBytes(idxBuf);
						if (buffer != null)
						{
							// Copies min(length, bytes.Length - fieldOffset) bytes, e.g. 10 bytes,
							// fieldOffset 4, length 8 copy 6; a null buffer only asks for the
							// length.
							System.Array.Copy(bytes, fieldOffset, buffer, (long)bufferOffset, System.Math.Min((long)length, bytes.Length - fieldOffset));
						}
						// For DT_BYTES the length of this value is returned.
						nBytes = bytes.Length;
						break;
					}
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE:
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT:
					{
						// Blob length in bytes; this full length is returned even when fewer bytes
						// are copied.
						nBytes = m_buffer.GetBlobLength(idxBuf);
						// can we read anything from the buffer?
						if (buffer != null)
						{
							// The caller's length is replaced by what fits: blob 100, fieldOffset
							// 30, buffer 50 with bufferOffset 10 gives nLen 70, nCap 40, so 40
							// bytes are copied.
							long nLen = nBytes - fieldOffset;
							long nCap = buffer.Length - bufferOffset;
							if (nLen > nCap)
							{
								length = (int)nCap;
							}
							else
							{
								length = (int)nLen;
							}
							System.Array.Copy(m_buffer.GetBlobData(idxBuf, (int)fieldOffset, length), 0, buffer, bufferOffset, length);
						}
						break;
					}
				default:
					{
						// Any other column type cannot be read as bytes.
						throw CantConvertException(i);
					}
			}
			return nBytes;
		}

		public char GetChar(int i)
		{
			CheckColumnIndex(i);
			object val = GetValueInternal(i);
			return Convert.ToChar(val, m_formatProvider);
		}

		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			CheckColumnIndex(i);
			int idxBuf = m_idxColumn[i];
			Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dt = m_typeCols[i];
			if (dt != Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT && dt != Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT)
			{
				throw CantConvertException(i);
			}
			// Blob length in bytes; converted to characters through charLen below.
			long nLen = m_buffer.GetBlobLength(idxBuf);
			// length in chars within blob buffer. each character takes two bytes in a DT_NTEXT blob
			int charLen = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT == dt ? 1 : 2;
			// verify buffer length and length
			if (buffer != null && nLen > 0)
			{
				// must determine how many chars to get
				long slack = nLen / charLen - fieldoffset;
				long spaceAvailable = buffer.Length - bufferoffset;
				if (slack > spaceAvailable)
				{
					length = (int)spaceAvailable;
				}
				else
				{
					length = (int)slack;
				}
				// read from the buffer the number of bytes required
				byte[] blobBuffer = m_buffer.GetBlobData(idxBuf, (int)fieldoffset * charLen, length * charLen);
				switch (dt)
				{
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
						{
							// DT_TEXT bytes are decoded with the column's code page from
							// GetEncoding.
							System.Array.Copy(GetEncoding(i).GetChars(blobBuffer), 0, buffer, bufferoffset, length);
							break;
						}
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT:
						{
							System.Array.Copy(Encoding.Unicode.GetChars(blobBuffer), 0, buffer, bufferoffset, length);
							break;
						}
				}
			}
			// Total characters in the field, returned even with a null buffer or an empty blob.
			return nLen / charLen;
		}

		public System.Data.IDataReader GetData(int i)
		{
			// Nested readers are not supported.
			return null;
		}

		public string GetDataTypeName(int i)
		{
			CheckColumnIndex(i);
			// Returns the CLR type name from GetFieldType, not a database type name.
			return GetFieldType(i).ToString();
		}

		public DateTime GetDateTime(int i)
		{
			CheckColumnIndex(i);
			object val = GetValueInternal(i);
			return Convert.ToDateTime(val, m_formatProvider);
		}

		public decimal GetDecimal(int i)
		{
			CheckColumnIndex(i);
			object val = GetValueInternal(i);
			return Convert.ToDecimal(val, m_formatProvider);
		}

		public double GetDouble(int i)
		{
			CheckColumnIndex(i);
			object val = GetValueInternal(i);
			return Convert.ToDouble(val, m_formatProvider);
		}

		public Type GetFieldType(int i)
		{
			CheckColumnIndex(i);
			bool dummy = false;
			// Buffer type is first mapped to one the managed side can hold, then to its CLR Type;
			// the ref flag result is discarded.
			return OdbcDestination.BufferTypeToDataRecordType(OdbcDestination.ConvertBufferDataTypeToFitManaged(m_typeCols[i], ref dummy));
		}

		public float GetFloat(int i)
		{
			CheckColumnIndex(i);
			object val = GetValueInternal(i);
			return Convert.ToSingle(val, m_formatProvider);
		}

		public Guid GetGuid(int i)
		{
			CheckColumnIndex(i);
			if (m_typeCols[i] == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_GUID)
			{
				// GetValue returns the boxed Guid that the buffer holds for DT_GUID columns.
				object val = GetValue(i);
				return (Guid)val;
			}
			else
			{
				throw CantConvertException(i);
			}
		}

		public Int16 GetInt16(int i)
		{
			CheckColumnIndex(i);
			object val = GetValueInternal(i);
			return Convert.ToInt16(val, m_formatProvider);
		}

		public Int32 GetInt32(int i)
		{
			CheckColumnIndex(i);
			object val = GetValueInternal(i);
			return Convert.ToInt32(val, m_formatProvider);
		}

		public Int64 GetInt64(int i)
		{
			CheckColumnIndex(i);
			object val = GetValueInternal(i);
			return Convert.ToInt64(val, m_formatProvider);
		}

		public string GetName(int i)
		{
			CheckColumnIndex(i);
			// The as cast yields null if the stored entry is not a string.
			return m_indexToName[i] as string;
		}

		public int GetOrdinal(string name)
		{
			// No range check here; the string indexer relies on this mapping for its ordinal.
			return (int)(m_htNameToIndex[name]);
		}

		public string GetString(int i)
		{
			CheckColumnIndex(i);
			object val = GetValueInternal(i);
			return Convert.ToString(val, m_formatProvider);
		}

		public Object GetValue(int i)
		{
			CheckColumnIndex(i);
			return GetValueInternal(i);
		}

		public int GetValues(object[] values)
		{
			// Fills min(values.Length, FieldCount) entries: a 3-slot array over 5 columns gets 3
			// values and returns 3.
			int ret = values.Length;
			if (ret > m_cCol)
			{
				ret = m_cCol;
			}

			for (int i = 0; i < ret; i++)
			{
				values[i] = GetValueInternal(i);
			}
			return ret;
		}

		public bool IsDBNull(int i)
		{
			CheckColumnIndex(i);
			int idxBuf = m_idxColumn[i];
			// Reads the buffer's null flag directly, without fetching or converting the value.
			return m_buffer.IsDbNull(idxBuf);
		}

		public object this[string name]
		{
			get
			{
				int idxCol = GetOrdinal(name);
				return GetValueInternal(idxCol);
			}
		}

		public object this[int i]
		{
			get
			{
				CheckColumnIndex(i);
				return GetValueInternal(i);
			}
		}
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			_Dispose();
		}

		#endregion

		void CheckColumnIndex(int i)
		{
			if (i < 0 || i >= m_cCol)
			{
				throw new ApplicationException(Res.OdbcDestination.ColumnIndexOutOfRngTxt);
			}
		}

		object GetValueInternal(int i)
		{
			int idxBuf = m_idxColumn[i];
			// Null columns come back as null rather than DBNull.Value, and the typed getters pass
			// that null to Convert.
			object val = m_buffer.IsDbNull(idxBuf) ? null : m_buffer[idxBuf];
			if (val is Microsoft.SqlServer.Dts.Pipeline.BlobColumn)
			{
				switch (m_typeCols[i])
				{
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE:
						{
							Microsoft.SqlServer.Dts.Pipeline.BlobColumn bc = (Microsoft.SqlServer.Dts.Pipeline.BlobColumn)val;
							// get the whole blob
							val = bc.GetBlobData(0, (int)bc.Length);
							break;
						}
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT:
						{
							// use the collection method to retrieve text
							val = m_buffer.GetString(idxBuf);
							break;
						}
				}

			}

			// For Teradata, date and time values are formatted as strings: timestamps as time of
			// day HH:mm:ss, times with microseconds, dates with a time part.
			if (m_isTeradata && val != null)
			{
				switch (m_typeCols[i])
				{
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP:
						{
							val = ((DateTime)val).ToString("HH:mm:ss");
							break;
						}
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME:
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2:
						{
							// The TimeSpan ticks are placed on DateTime's zero date so only the
							// time formats, e.g. 1h30m becomes 01:30:00.000000.
							val = new DateTime(((TimeSpan)val).Ticks).ToString("HH:mm:ss.ffffff");
							break;
						}
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE:
						{
							val = ((DateTime)val).ToString("yyyy-MM-dd HH:mm:ss");
							break;
						}
				}
			}

			if (m_bHigherPrecisionWorkaround
				&& val != null
				&& m_batchSize > 1
				&& m_typeExtCols[i] == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC
				&& m_precisionExtCols[i] > 15
				)
			{
				// Invariant culture keeps '.' as the decimal separator whatever the component's
				// locale.
				val = Convert.ToString(val, CultureInfo.InvariantCulture);
			}

			return val;
		}

		ApplicationException CantConvertException(int i)
		{
			// Message names the column id and the CLR type the column maps to.
			return new ApplicationException((string.Format(Res.OdbcDestination.ColumnCannotConvert, m_columnId[i], GetFieldType(i).ToString())));
		}

		Encoding GetEncoding(int i)
		{
			try
			{
				// An unsupported code page is rethrown as ApplicationException naming the column
				// and the page.
				return Encoding.GetEncoding(m_codePage[i]);
			}
			catch (NotSupportedException)
			{
				throw new ApplicationException(string.Format("Column '{0}': code-page {1} is not supported.", m_columnId[i], m_codePage[i]));
			}
		}

		protected static int _FixZeroErrorCode(int code)
		{
			// Maps 0 to -1 and leaves every other code unchanged.
			return code == 0 ? -1 : code;
		}

		/// <summary>
		/// Called by Dispose; does nothing here, so subclasses override it to release their own
		/// resources.
		/// </summary>
		protected virtual void _Dispose()
		{

		}
	}
}
