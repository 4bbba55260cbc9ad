/*
 * Exposes an SSIS pipeline buffer as an IDataReader so that an AseBulkCopy can pull its rows into
 * a Sybase table. Init reads the first input's columns once. It builds name and ordinal lookups,
 * managed types and long flags, maps each input column to its external column name, and finds each
 * column's position in the buffer by lineage ID. It also loads the target table's column schema
 * into the bulk copy. Process then hands one buffer at a time to WriteToServer, which calls back
 * into Read and the typed getters. Init must run before Process, and Dispose releases the bulk
 * copy.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Reader ordinals run from 0 to m_cCol - 1 in input column order. Buffer column positions can
	/// differ, so every getter first translates the ordinal through m_idxColumn.
	/// </summary>
	internal class SybaseDataWriter : IDataReader
	{
		#region Data Members

		private IDTSComponentMetaData90 m_componentMetadata;
		/// <summary>
		/// Set by each Process call. The getters read this buffer's current row, so they only give
		/// meaningful values while WriteToServer is running.
		/// </summary>
		private PipelineBuffer m_buffer;
		private AseBulkCopy m_bulkCopy;

		// Data reader members
		private int      m_cCol;
		/// <summary>
		/// Maps each input column name to its ordinal, for GetOrdinal and the name indexer.
		/// </summary>
		private Hashtable m_htNameToIndex;
		private string[]  m_indexToName;
		/// <summary>
		/// Identification strings, used only to name the column in conversion error messages.
		/// </summary>
		private string[]  m_columnId;
		/// <summary>
		/// Maps each reader ordinal to its buffer column index. Without a buffer manager in Init,
		/// an entry keeps its array default of 0.
		/// </summary>
		private int[]     m_idxColumn;
		/// <summary>
		/// The managed type each ordinal reports, after ConvertBufferDataTypeToFitManaged has
		/// adjusted the buffer type. The typed getters compare against it to choose a native read
		/// or a Convert fallback.
		/// </summary>
		private Type[]    m_typeCols;
		/// <summary>
		/// True where the type conversion flagged the column as long. GetBytes then reads it
		/// through the blob calls.
		/// </summary>
		private bool[]    m_isLong;

		#endregion

		#region Methods

		public SybaseDataWriter()
		{
		}

        #region IDisposable Members

        /// <summary>
        /// Setting the field to null makes a second Dispose call do nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.m_bulkCopy != null)
            {
                this.m_bulkCopy.Dispose();
                this.m_bulkCopy = null;
            }
        }

        #endregion

        /// <summary>
        /// Queries the destination table's schema before it checks the column count, so a call with
        /// no input columns still creates the bulk copy and runs that query before throwing.
        /// </summary>
        public void Init(SybaseDestination destination)
		{
			this.m_componentMetadata = destination.ComponentMetaData;

			m_bulkCopy = new AseBulkCopy(destination.Connection);
			m_bulkCopy.DestinationTableName  = destination.Table;
			m_bulkCopy.BatchSize   = destination.BatchSize;
			m_bulkCopy.BulkCopyTimeout = destination.Timeout;

			// setup schema
			_SetupBulkCopySchema(destination.Connection);

			IDTSInput90 input = m_componentMetadata.InputCollection[0];
			this.m_cCol	= input.InputColumnCollection.Count;

			if ( this.m_cCol == 0 )
			{
				throw new Exception(Res.SybaseDestination.NoInputColumns);
			}

			this.m_idxColumn = new int[this.m_cCol];
			this.m_typeCols  = new Type[this.m_cCol];
			this.m_isLong    = new bool[this.m_cCol];

			this.m_htNameToIndex = new Hashtable(this.m_cCol);
			this.m_indexToName   = new string[this.m_cCol];
			this.m_columnId      = new string[this.m_cCol];

			for (int iColumn = 0; iColumn < this.m_cCol; iColumn++)
			{
				IDTSInputColumn90 inputColumn = input.InputColumnCollection[iColumn];

				// Hashtable.Add throws on a duplicate key, so two input columns with the same name
				// stop Init here.
				m_htNameToIndex.Add(inputColumn.Name, iColumn);
				m_indexToName[iColumn] = inputColumn.Name;
				m_columnId[iColumn]  = inputColumn.IdentificationString;

				// Add column mappings
				m_bulkCopy.AddMapping(inputColumn.Name, input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID).Name);

				// Set up the types
				Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType bufferDataType = inputColumn.DataType;
				bool isLong = false;
				// isLong is passed by ref and comes back set by the conversion for long data
				// types.
				Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType fixedBufferDataType = SybaseDestination.ConvertBufferDataTypeToFitManaged(bufferDataType, ref isLong);
				m_typeCols[iColumn] = SybaseDestination.BufferTypeToDataRecordType(fixedBufferDataType);
				m_isLong[iColumn]   = isLong;

				// Get the destination's index
				if (destination.BufferManager != null)
				{
					m_idxColumn[iColumn] = destination.BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
				}
			}
		}

		/// <summary>
		/// WriteToServer keeps calling Read until this buffer runs out of rows. Each call therefore
		/// sends exactly one buffer through the same bulk copy, with its configured batch size and
		/// timeout.
		/// </summary>
		public void Process(PipelineBuffer buffer)
		{
			this.m_buffer = buffer;
			this.m_bulkCopy.WriteToServer(this);
		}

		/// <summary>
		/// Nothing is released here. IsClosed always reports false and the bulk copy is freed only
		/// by Dispose.
		/// </summary>
		public void Close()
		{
		}

		#endregion // Methods

		#region Standard IDataReader implementation

		public int Depth { get { return 0; } }

		/// <summary>
		/// Builds a new table on every call, with one row per input column taken from the component
		/// metadata. DataType and IsLong come from the external column's data type, not the input
		/// column's, so they may differ from what GetFieldType reports.
		/// </summary>
		public DataTable GetSchemaTable()
		{
			// This methodology should follow the "SQL Server 2000 DataReader.GetSchemaTable Implementation" SDK article
			DataTable dataTableSchema = new DataTable("DTSSchemaTable");

			// Standard columns
			dataTableSchema.Columns.Add("ColumnName",        typeof(string));
			dataTableSchema.Columns.Add("COLUMN_NAME",       typeof(string));
			dataTableSchema.Columns.Add("ColumnOrdinal",     typeof(Int32));
			dataTableSchema.Columns.Add("ORDINAL_POSITION",  typeof(Int32));
			dataTableSchema.Columns.Add("ColumnSize",        typeof(Int32));
			dataTableSchema.Columns.Add("NumericPrecision",  typeof(short));
			dataTableSchema.Columns.Add("NumericScale",      typeof(short));
			dataTableSchema.Columns.Add("DataType",          typeof(Type));
			dataTableSchema.Columns.Add("ProviderType",      typeof(Int32));
			dataTableSchema.Columns.Add("IsLong",            typeof(bool));
			dataTableSchema.Columns.Add("AllowDBNull",       typeof(bool));
			dataTableSchema.Columns.Add("IsReadOnly",        typeof(bool));
			dataTableSchema.Columns.Add("IsRowVersion",      typeof(bool));
			dataTableSchema.Columns.Add("IsUnique",          typeof(bool));
			dataTableSchema.Columns.Add("IsKeyColumn",       typeof(bool));
			dataTableSchema.Columns.Add("IsAutoIncrement",   typeof(bool));
			dataTableSchema.Columns.Add("BaseSchemaName",    typeof(string));
			dataTableSchema.Columns.Add("BaseCatalogName",   typeof(string));
			dataTableSchema.Columns.Add("BaseTableName",     typeof(string));
			dataTableSchema.Columns.Add("BaseColumnName",    typeof(string));
			// Provider specific columns
			dataTableSchema.Columns.Add("CodePage",          typeof(Int32));

			IDTSInput90 input = this.m_componentMetadata.InputCollection[0];
			int cCol = input.InputColumnCollection.Count;

			for (int iColumn = 0; iColumn < cCol; iColumn++)
			{
				IDTSInputColumn90 inputColumn = input.InputColumnCollection[iColumn];
				IDTSExternalMetadataColumn90 exColumn = input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);

				DataRow dataRowSchema = dataTableSchema.NewRow();

				dataRowSchema["ColumnName"]    = inputColumn.Name;
				dataRowSchema["COLUMN_NAME"]   = exColumn.Name;
				// Schema ordinals are 1-based, so reader ordinal 0 appears here as 1.
				dataRowSchema["ColumnOrdinal"] = iColumn + 1;
				dataRowSchema["ORDINAL_POSITION"] = iColumn + 1;
				dataRowSchema["ColumnSize"]        = exColumn.Length;
				dataRowSchema["NumericPrecision"]  = exColumn.Precision;
				dataRowSchema["NumericScale"]      = exColumn.Scale;
				dataRowSchema["ProviderType"]      = exColumn.DataType;
				dataRowSchema["AllowDBNull"]       = true;
				dataRowSchema["IsReadOnly"]        = false;
				dataRowSchema["IsRowVersion"]      = false;
				dataRowSchema["IsUnique"]          = false;
				dataRowSchema["IsKeyColumn"]       = false;
				dataRowSchema["IsAutoIncrement"]   = false;
				dataRowSchema["BaseSchemaName"]    = null;
				dataRowSchema["BaseCatalogName"]   = null;
				dataRowSchema["BaseTableName"]     = null;
				dataRowSchema["BaseColumnName"]    = null;
				dataRowSchema["CodePage"]          = exColumn.CodePage;

				bool bLong = false;
				Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType fixedBufferDataType = SybaseDestination.ConvertBufferDataTypeToFitManaged(exColumn.DataType, ref bLong);
				dataRowSchema["IsLong"]   = bLong;
				dataRowSchema["DataType"] = SybaseDestination.BufferTypeToDataRecordType(fixedBufferDataType);

				dataTableSchema.Rows.Add(dataRowSchema);
			}

			return dataTableSchema;
		}

		public bool IsClosed { get { return false; } }

		/// <summary>
		/// Only one result set exists, so there is never a next one.
		/// </summary>
		public bool NextResult()
		{
			return false;
		}

		public bool Read()
		{
			// NextRow returns false once this buffer has no more rows, so the bulk copy stops at
			// the end of this buffer rather than the whole flow.
			return this.m_buffer.NextRow();
		}

		/// <summary>
		/// Reports the total rows in the current buffer, not a count of rows actually written.
		/// </summary>
		public int RecordsAffected { get { return this.m_buffer.RowCount; } }

		#endregion

		#region Non-standard IDataRecord and IDataReader implementation

		public int					FieldCount	{ get { return this.m_cCol; } }

		/// <summary>
		/// Each typed getter follows the same pattern. It validates the ordinal and maps it to a
		/// buffer column. It reads natively when the column's managed type matches, and otherwise
		/// converts the boxed value. Here an Int32 column reads as true for any nonzero value.
		/// </summary>
		public bool					GetBoolean(int i)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			if (this.m_typeCols[i] == typeof(Int32))
			{
				return (this.m_buffer.GetInt32(col) != 0);
			}
			else
			{
				return Convert.ToBoolean(_GetValue(col));
			}
		}

		public byte					GetByte(int i)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			if (this.m_typeCols[i] == typeof(Byte))
			{
				return this.m_buffer.GetByte(col);
			}
			else
			{
				return Convert.ToByte(_GetValue(col));
			}
		}

		/// <summary>
		/// Only byte[] columns are accepted. For long columns the caller's length is replaced by
		/// what fits. Example: a blob of 100 bytes, fieldOffset 40, a 50-byte buffer and
		/// bufferoffset 20 give dataLeft 60 and bufferLeft 30, so 30 bytes are copied and returned.
		/// </summary>
		public long					GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			if (this.m_typeCols[i] != typeof(byte[]))
			{
				throw new ApplicationException(string.Format(Res.SybaseDestination.ColumnCannotConvert, this.m_columnId[i], this.m_typeCols[i].ToString()));
			}

			if (this.m_isLong[i])
			{
				long blobLength = this.m_buffer.GetBlobLength(col);

				if (buffer != null)
				{
					long dataLeft = blobLength - fieldOffset;
					int  bufferLeft = buffer.Length - bufferoffset;
					length = dataLeft > bufferLeft ? bufferLeft : (int)dataLeft;

					Array.Copy(
						this.m_buffer.GetBlobData(col, (int)fieldOffset, length),
						0,  // byte arrays cannot be copied at an offset
						buffer,
						bufferoffset,
						length);
				}

				// The number of bytes copied is returned, or the full blob length when the buffer
				// is null, so callers can pass a null buffer to learn the size.
				return buffer != null ? length : blobLength;
			}
			else
			{
				// The non-long path copies exactly the caller's length, starting at fieldOffset
				// within the current value.
				if (buffer != null)
				{
					Array.Copy(
						this.m_buffer.GetBytes(col),
						fieldOffset,
						buffer,
						bufferoffset,
						length);
				}

				// Non-long binary columns report the bytes copied, or the length of the current
				// value when the buffer is null.
				return buffer != null ? length : this.m_buffer.GetBytes(col).Length;
			}
		}

		public char					GetChar(int i)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			// Characters are carried as ushort columns and cast straight to char.
			if (this.m_typeCols[i] == typeof(ushort))
			{
				return (char)this.m_buffer.GetUInt16(col);
			}
			else
			{
				return Convert.ToChar(_GetValue(col));
			}
		}

		/// <summary>
		/// Accepts only string columns whose buffer type is DT_TEXT or DT_NTEXT. Offsets and
		/// lengths are in characters, and multiplier converts them to bytes: 1 byte for DT_TEXT and
		/// 2 for DT_NTEXT. With a null buffer or an empty blob, it only returns the character
		/// count.
		/// </summary>
		public long					GetChars(int i, long fieldOffset, char[] buffer, int bufferoffset, int length)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType bufferDataType = this.m_buffer.GetColumnInfo(col).DataType;

			if    (this.m_typeCols[i] != typeof(string)
				|| (bufferDataType != Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT && bufferDataType != Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT))
			{
				throw new ApplicationException(string.Format(Res.SybaseDestination.ColumnCannotConvert, this.m_columnId[i], this.m_typeCols[i].ToString()));
			}

			long blobLength = this.m_buffer.GetBlobLength(col);
			int  multiplier = bufferDataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT ? 1 : 2;

			if (buffer != null && blobLength > 0)
			{
				// Example for DT_NTEXT: a blob of 20 bytes is 10 characters. With fieldOffset 4
				// and an 8-char buffer at bufferoffset 2, dataLeft is 6 and bufferLeft is 6. So 6
				// characters are read from bytes 8 through 19.
				long dataLeft = blobLength / multiplier - fieldOffset;
				int  bufferLeft = buffer.Length - bufferoffset;
				length = dataLeft > bufferLeft ? bufferLeft : (int)dataLeft;
				// Only the DT_NTEXT branch uses this slice. The DT_TEXT branch reads the whole
				// blob again.
				byte[] data = this.m_buffer.GetBlobData(col, (int)fieldOffset * multiplier, length * multiplier);

				switch (bufferDataType)
				{
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
					{
						// use colCodepage for DT_TEXT
						Encoding dataEncoding;
						try
						{
							// The code page comes from the buffer column. A code page that
							// Encoding cannot supply becomes an error naming the column.
							dataEncoding = Encoding.GetEncoding(this.m_buffer.GetColumnInfo(col).CodePage);
						}
						catch (NotSupportedException)
						{
							throw new ApplicationException(string.Format("Invalid column '{0}' code page {1}.", this.m_columnId[i], this.m_buffer.GetColumnInfo(col).CodePage));
						}

						// decoded whole, since the code page may use several bytes per character
						char[] chars = dataEncoding.GetChars(this.m_buffer.GetBlobData(col, 0, (int)blobLength));
						// The earlier length was computed from bytes, which can exceed the decoded
						// character count. This clamps it to the characters left after fieldOffset
						// and never lets it drop below 0. Example: 10 chars, fieldOffset 7 and
						// length 6 give 3.
						length = (int)Math.Max(0, Math.Min(chars.Length - fieldOffset, length));
						Array.Copy(chars, fieldOffset, buffer, bufferoffset, length);
						// For DT_TEXT the decoded character count is returned. DT_NTEXT falls
						// through to the byte length divided by 2.
						return chars.Length;
					}
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT:
					{
						// always use Unicode for DT_NTEXT
						Array.Copy(
							Encoding.Unicode.GetChars(data),
							0,  // char arrays cannot be copied at an offset
							buffer,
							bufferoffset,
							length);
					}
						break;
				}
			}

			return blobLength / multiplier;
		}

		/// <summary>
		/// Nested readers are not provided, so this always returns null.
		/// </summary>
		public IDataReader			GetData(int i)
		{
			return null;
		}

		/// <summary>
		/// Returns the managed type's full name, such as System.Int32, not a database type name.
		/// </summary>
		public string				GetDataTypeName(int i)
		{
			_ColumnCheck(i);

			return this.m_typeCols[i].ToString();
		}

		public DateTime				GetDateTime(int i)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			if (this.m_typeCols[i] == typeof(DateTime))
			{
				return this.m_buffer.GetDateTime(col);
			}
			else
			{
				return Convert.ToDateTime(_GetValue(col));
			}
		}

		public decimal				GetDecimal(int i)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			if (this.m_typeCols[i] == typeof(decimal))
			{
				return this.m_buffer.GetDecimal(col);
			}
			else
			{
				return Convert.ToDecimal(_GetValue(col));
			}
		}

		public double				GetDouble(int i)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			if (this.m_typeCols[i] == typeof(Double))
			{
				return this.m_buffer.GetDouble(col);
			}
			else
			{
				return Convert.ToDouble(_GetValue(col));
			}
		}

		public Type					GetFieldType(int i)
		{
			_ColumnCheck(i);

			return this.m_typeCols[i];
		}

		public float				GetFloat(int i)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			if (this.m_typeCols[i] == typeof(float))
			{
				return this.m_buffer.GetSingle(col);
			}
			else
			{
				return Convert.ToSingle(_GetValue(col));
			}
		}

		/// <summary>
		/// There is no conversion path here: any column not typed as Guid throws.
		/// </summary>
		public Guid					GetGuid(int i)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			if (this.m_typeCols[i] == typeof(Guid))
			{
				return (Guid)this._GetValue(col);
			}
			else
			{
				throw new ApplicationException(string.Format(Res.SybaseDestination.ColumnCannotConvert, this.m_columnId[i], this.m_typeCols[i].ToString()));
			}
		}

		public short				GetInt16(int i)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			if (this.m_typeCols[i] == typeof(Int16))
			{
				return this.m_buffer.GetInt16(col);
			}
			else
			{
				return Convert.ToInt16(_GetValue(col));
			}
		}

		public int					GetInt32(int i)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			if (this.m_typeCols[i] == typeof(Int32))
			{
				return this.m_buffer.GetInt32(col);
			}
			else
			{
				return Convert.ToInt32(_GetValue(col));
			}
		}

		public long					GetInt64(int i)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			if (this.m_typeCols[i] == typeof(Int64))
			{
				return this.m_buffer.GetInt64(col);
			}
			else
			{
				return Convert.ToInt64(_GetValue(col));
			}
		}

		public string				GetName(int i)
		{
			_ColumnCheck(i);

			return this.m_indexToName[i];
		}

		/// <summary>
		/// An unknown name makes the Hashtable return null, and unboxing that null to int throws.
		/// </summary>
		public int					GetOrdinal(string name)
		{
			return (int)this.m_htNameToIndex[name];
		}

		public string				GetString(int i)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			if (this.m_typeCols[i] == typeof(string))
			{
				return this.m_buffer.GetString(col);
			}
			else
			{
				return Convert.ToString(_GetValue(col));
			}
		}

		public object				GetValue(int i)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			return _GetValue(col);
		}

		/// <summary>
		/// Fills the lesser of values.Length and the column count and returns that number. The loop
		/// stays inside both arrays, so no ordinal check is made.
		/// </summary>
		public int					GetValues(object[] values)
		{
			int count = values.Length;
			if (count > this.m_cCol)
			{
				count = this.m_cCol;
			}

			for (int i = 0; i < count; i++)
			{
				int col = this.m_idxColumn[i];
				values[i] = _GetValue(col);
			}

			return count;
		}

		/// <summary>
		/// A cell counts as null if the buffer flags it null or its boxed value is DBNull.
		/// </summary>
		public bool					IsDBNull(int i)
		{
			_ColumnCheck(i);
			int col = this.m_idxColumn[i];

			return     this.m_buffer.IsNull(col)
					|| this.m_buffer[col].Equals(DBNull.Value);
		}

		public object				this[string name]
		{
			get
			{
				// Convert.ToInt32 turns the null returned for an unknown name into 0, so such a
				// name reads the value at ordinal 0 instead of throwing.
				int iBufferCol = Convert.ToInt32(this.m_htNameToIndex[name]);
				int col = this.m_idxColumn[iBufferCol];

				return _GetValue(col);
			}
		}

		public object				this[int i]
		{
			get
			{
				_ColumnCheck(i);
				int col = this.m_idxColumn[i];

				return _GetValue(col);
			}
		}

		#endregion // IDataRecord/Reader implementation

		#region Helper methods

		/// <summary>
		/// Valid ordinals are 0 through m_cCol - 1. Anything else throws before an array or buffer
		/// access.
		/// </summary>
		private void _ColumnCheck(int iCol)
		{
			if (iCol < 0 || iCol >= this.m_cCol)
			{
				throw new ApplicationException("Invalid column index.");
			}
		}

		/// <summary>
		/// Takes a buffer column index that has already been mapped, not a reader ordinal. A null
		/// cell is returned as DBNull.Value, the value a data reader uses for SQL NULL.
		/// </summary>
		private object _GetValue(int columnIndex)
		{
			object o = this.m_buffer[columnIndex];

			if (o == null)
			{
				o = DBNull.Value;
			}

			return o;
		}

		/// <summary>
		/// The regex takes the bracketed owner and table name from the destination name. For
		/// example, "[dbo].[Orders]" gives owner dbo and name Orders.
		/// </summary>
		private void _SetupBulkCopySchema(System.Data.Common.DbConnection connection)
		{
			// get schema deteails
			// TABLE_QUALIFIER.TABLE_OWNER.TABLE_NAME.[COLUMN_NAME]
			Match match = Regex.Match(m_bulkCopy.DestinationTableName, @"\[(.+)\]\.\[(.+)\]");
			string owner = match.Groups[1].Value;
			string name = match.Groups[2].Value;
			// Passed as restrictions to GetSchema in this order, name first and owner second. The
			// column rows returned become the bulk copy's schema.
			string[] parms = new string[] { name, owner };
			DataTable schemaTable = connection.GetSchema("columns", parms);
			m_bulkCopy.SetSchema(schemaTable);
		}

		#endregion
	}
}
