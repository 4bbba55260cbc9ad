/*
 * Copies the rows of an SSIS pipeline buffer into a database table through direct ODBC calls made
 * on the raw handle of an OdbcConnection. On the first write, __Initialize reads the destination
 * columns with a zero-row query and maps them to pipeline columns through ColumnMappings. It then
 * derives SQL and C types and builds one statement: either a keyset cursor for
 * SQLBulkOperations(SQL_ADD) or a prepared INSERT run with parameter arrays. Each batch is copied
 * by __WriteBatch from the locked native row memory into per-column value and indicator arrays;
 * InitBuffer must run first, because it takes the native pointers by reflection. __ADD_BULK or
 * __ADD_NOT_BULK then pins and binds those arrays and executes, and per-row failures that the
 * driver reports without failing the whole call, or that the INSERT path isolates, are recorded in
 * ErrorRows. Setting BatchSize, DestinationTableName or UseBulkOperations frees the statement so
 * the next write rebuilds it, and Dispose commits on the connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
namespace WelreRio.ODBC
{
	/// <summary>
	/// Copies pipeline buffer rows to a destination table through ODBC.
	/// </summary>
	internal sealed class OdbcBulkCopy : ColumnBufferInfo, IDisposable
	{
		#region Fields

		/// <summary>
		/// A native row marks a NULL value by holding this number at the column's status offset.
		/// Every copy routine compares against it and then writes SQL_NULL_DATA to the row's
		/// indicator instead of copying bytes.
		/// </summary>
		private const int __BufferColumnStatusNull = 3;

		/// <summary>
		/// Indicator value put into every slot of an unmapped column's indicator array in bulk
		/// mode. It makes SQLBulkOperations skip that column while the zero-row cursor still lists
		/// it.
		/// </summary>
		private static IntPtr __s_columnIgnore = new IntPtr(Consts.SQL_COLUMN_IGNORE);
		/// <summary>
		/// Indicator value shared by all copy routines for NULL rows.
		/// </summary>
		private static IntPtr __s_nullData = new IntPtr(Consts.SQL_NULL_DATA);

		/// <summary>
		/// Row count of the last batch sent by WriteBatchToServer; WriteToServer leaves it
		/// unchanged.
		/// </summary>
		private int __m_rowsTotal;
		/// <summary>
		/// Native buffer interface read by reflection in InitBuffer. Both write methods call
		/// LockData before reading rows and UnlockData after, and the BLOB copy reads lengths and
		/// data through it.
		/// </summary>
		private WelreRio.SqlServer.SSIS.Patch.IDTSBufferR __m_bufferR;
		/// <summary>
		/// Pointer to an array of row start addresses indexed by buffer row number. The copy
		/// routines add a column's offsets to these addresses, so it is only valid for the
		/// PipelineBuffer passed to InitBuffer.
		/// </summary>
		private unsafe IntPtr* __m_rowP;
		/// <summary>
		/// Column descriptors indexed by buffer column position. They give the value, status and
		/// length offsets, the maximum length and the code page read by the copy routines.
		/// </summary>
		private unsafe DTP_BUFFCOL* __m_colP;
		private OdbcConnection __m_connection;
		private ColumnMappingCollection __m_columnMappings;
		private string __m_destinationTableName;
		/// <summary>
		/// True only when the instance built the connection from a string; then __Initialize opens
		/// it and Dispose disposes it.
		/// </summary>
		private bool __m_bConnectionDisposble;
		/// <summary>
		/// Set from the bIsNew constructor argument; it makes __Initialize run __InsertMissingTable
		/// for drivers whose names start with sqlsrv or sqlncli.
		/// </summary>
		private bool __m_bDeleteTable;
		private DatabaseDetermine __m_dbDetermin;
		/// <summary>
		/// Destination columns in result-set order. __m_batch_columnsIdx, __m_batch_const and
		/// __m_batch_rowStatus are parallel arrays with the same index.
		/// </summary>
		private ColumnInfo[] __m_batch_columns;
		/// <summary>
		/// For each destination column, the pipeline mapping index taken from ColumnMappings, or
		/// SQL_COLUMN_IGNORE when no mapping targets that column.
		/// </summary>
		private int[] __m_batch_columnsIdx;
		/// <summary>
		/// Per destination column value array. Fixed types get one slot of ci.Size bytes per row,
		/// reused across batches. String, binary and BLOB columns get a new array per batch from
		/// their copy routine, and unmapped columns hold an empty array.
		/// </summary>
		private byte[][] __m_batch_const;
		/// <summary>
		/// Per destination column length or indicator array, one IntPtr per row, holding a byte
		/// length, SQL_NULL_DATA or SQL_COLUMN_IGNORE. It is bound as the StrLen_or_Ind pointer.
		/// </summary>
		private IntPtr[][] __m_batch_rowStatus;
		/// <summary>
		/// Number of rows that __m_batch_const and __m_batch_rowStatus were sized for;
		/// __EnsureBatchBuffer reallocates them when a buffer has more rows.
		/// </summary>
		private int __m_batch_const_rows;
		/// <summary>
		/// Pinned ushort array of BatchSize entries, registered with the statement as the row
		/// status or parameter status pointer. The driver writes into it during each execute and
		/// __CreateErrors reads it, so it stays pinned as long as the statement exists.
		/// </summary>
		private GCHandle __m_batch_rowStatusH;
		/// <summary>
		/// Position of the current batch's first row within the rows copied since __Initialize. It
		/// is added to batch positions to form ErrorInfo.Row.
		/// </summary>
		private int __m_batch_rowStart;
		/// <summary>
		/// Pinned boxed int that the driver fills with the number of parameter sets processed; it
		/// is allocated only when the prepared INSERT is used.
		/// </summary>
		private GCHandle __m_batch_rowsProcessed;
		private int __m_batchSize = 10000;
		private int __m_bulkCopyTimeout = 30;
		private bool __m_useBulkOperations = true;
		/// <summary>
		/// Raw connection handle cached by the first __Initialize and reused for SQLGetInfo,
		/// SQLSetConnectAttr and the final SQLEndTran.
		/// </summary>
		private IntPtr __m_connHandle = IntPtr.Zero;
		/// <summary>
		/// Statement used for every batch. IntPtr.Zero tells __Initialize to reload the columns and
		/// build a new statement.
		/// </summary>
		private IntPtr __m_batchHandle = IntPtr.Zero;
		/// <summary>
		/// Row errors collected during a copy. __Initialize clears it, so it only holds failures
		/// from the latest WriteToServer or WriteBatchToServer call.
		/// </summary>
		private ArrayList __m_errorRows = new ArrayList();

		#endregion

		#region Parameters

		/// <summary>
		/// Number of rows to batch.
		/// </summary>
		[DefaultValue(10000)]
		public int BatchSize
		{
			get => __m_batchSize;
			set
			{
				// A batch needs at least one row, because the value sets the status array length
				// and the capacity of the per-column arrays.
				if (value <= 0)
					throw new ArgumentOutOfRangeException("BatchSize");

				if (__m_batchSize != value)
				{
					__m_batchSize = value;
					// The statement's status array was allocated with the old size, so the
					// statement is freed and is rebuilt with the new size on the next write.
					__DisposeBatch();
				}
			}
		}

		/// <summary>
		/// Query timeout in seconds.
		/// </summary>
		[DefaultValue(30)]
		public int BulkCopyTimeout
		{
			get => __m_bulkCopyTimeout;
			set
			{
				// Zero is allowed and is passed unchanged as SQL_ATTR_QUERY_TIMEOUT. The value is
				// read only when __InitBatchHandle creates the statement, so a change reaches only
				// a statement built after it.
				if (value < 0)
					throw new ArgumentOutOfRangeException("BulkCopyTimeout");

				__m_bulkCopyTimeout = value;
			}
		}

		/// <summary>
		/// Column Mapping
		/// </summary>
		public ColumnMappingCollection ColumnMappings
		{
			get
			{
				// Created on first access so callers can add mappings before the first write;
				// __GetColumnsMapping reads it during __Initialize.
				if (__m_columnMappings == null)
					__m_columnMappings = new ColumnMappingCollection();

				return __m_columnMappings;
			}
		}

		/// <summary>
		/// The connection used for the copy.
		/// </summary>
		public OdbcConnection Connection => __m_connection;

		/// <summary>
		/// The destination table.
		/// </summary>
		public string DestinationTableName
		{
			get => __m_destinationTableName;
			set
			{
				// A null or empty name is rejected because the name is pasted as given into SELECT
				// and INSERT statements, so it must already carry any quoting the database needs.
				if (value == null)
					throw new ArgumentNullException("DestinationTableName");

				if (value.Length == 0)
					throw new ArgumentException("DestinationTableName");

				// Setting the same name keeps the statement; a new name frees it so the next write
				// reloads that table's columns.
				if (__m_destinationTableName != value)
				{
					__m_destinationTableName = value;
					__DisposeBatch();
				}
			}
		}

		/// <summary>
		/// Rows that failed to import.
		/// </summary>
		public ArrayList ErrorRows => __m_errorRows;

		/// <summary>
		/// Process errors
		/// </summary>
		public event ErrorEventHandler Errors;

		/// <summary>
		/// Use ODBC bulk operations (SQL_ADD) instead of parameter arrays.
		/// </summary>
		public bool UseBulkOperations
		{
			get => __m_useBulkOperations;
			set
			{
				// The two modes build different statements (a keyset cursor or a prepared INSERT),
				// so a change frees the current one.
				if (__m_useBulkOperations != value)
				{
					__m_useBulkOperations = value;
					__DisposeBatch();
				}
			}
		}

		#endregion

		#region Members

		/// <summary>
		/// Returns the count stored by WriteBatchToServer for its last batch.
		/// </summary>
		public int __GetRowsTotal() => __m_rowsTotal;

		private void __SetRowsTotal(int value) => __m_rowsTotal = value;

		/// <summary>
		/// Uses a caller-owned connection. It is neither opened by __Initialize nor disposed here,
		/// so the caller must open it before the first write.
		/// </summary>
		public OdbcBulkCopy(OdbcConnection cn, bool bIsNew)
		{
			__m_connection = cn;
			__m_bConnectionDisposble = false;
			this.__m_bDeleteTable = bIsNew;
			// DatabaseDetermine is passed to ColumnInfo.GetSqlType, which uses it to choose the
			// SQL Server time type for DT_DBTIME2.
			__m_dbDetermin = new DatabaseDetermine(__m_connection);
		}

		public OdbcBulkCopy(string connectionString)
		{
			// Owned connection; it stays closed until __Initialize opens it on the first write.
			__m_connection = new OdbcConnection(connectionString);
			__m_bConnectionDisposble = true;
			__m_dbDetermin = new DatabaseDetermine(__m_connection);
		}

		public void Dispose()
		{
			// Frees the statement and the pinned arrays before committing, so the commit runs with
			// no cursor from this copy open.
			__DisposeBatch();

			if (__m_connection != null)
			{
				// Commits on the raw connection handle. In parameter-array mode __InitBatchHandle
				// turned autocommit off, so the inserted rows become permanent only here.
				SQLEndTran(HandleTypes.SQL_HANDLE_DBC, __m_connHandle, EndTran.SQL_COMMIT);
				// Only a connection created by the string constructor is disposed. A caller's
				// connection is left open and only the reference to it is dropped.
				if (__m_bConnectionDisposble)
					__m_connection.Dispose();
				__m_connection = null;
			}
		}

		#region Columns Helpers

		public override unsafe void InitBuffer(PipelineBuffer buffer)
		{
			// Lets the base class record the column types, lengths and mapping tables for the
			// buffer before the native pointers are taken.
			base.InitBuffer(buffer);

			// Reads private fields of PipelineBuffer by reflection: the native buffer interface,
			// the row pointer array and the column descriptor array. InitBuffer must run before
			// any write, because the copy routines dereference these pointers.
			__m_bufferR = (WelreRio.SqlServer.SSIS.Patch.IDTSBufferR)Utils.GetField(buffer, "m_bufferR");
			__m_rowP = (IntPtr*)Pointer.Unbox(Utils.GetField(buffer, "bufferColP"));
			__m_colP = (DTP_BUFFCOL*)Pointer.Unbox(Utils.GetField(buffer, "dtpCols"));
		}

		/// <summary>
		/// Copy all columns to Destination table.
		/// </summary>
		public uint WriteToServer()
		{
			uint nRows;

			// Always restarts at row 0 of the buffer, because __Initialize resets
			// __m_batch_rowStart and clears ErrorRows.
			__Initialize();

			// Example: 25000 rows with BatchSize 10000 give batches of 10000, 10000 and 5000. A
			// buffer with no rows skips the loop and returns 0.
			int nBatchRows = Math.Min(__m_batchSize, m_buffer.RowCount);

			// Locks the native rows while the copy routines read through their pointers; the lock
			// is released after the last batch.
			__m_bufferR.LockData();

			while (nBatchRows > 0)
			{
				// Fills the arrays for these rows first, then one driver call sends them. The
				// order matters because the add methods bind whatever the arrays currently hold.
				__WriteBatch(__m_batch_rowStart, nBatchRows);

				if (__m_useBulkOperations)
					__ADD_BULK(nBatchRows);
				else
					__ADD_NOT_BULK(nBatchRows);

				__m_batch_rowStart += nBatchRows;
				// The next batch is the remaining rows, capped by the previous batch size. In the
				// example, min(25000 - 20000, 10000) = 5000, and then min(0, 5000) = 0 ends the
				// loop.
				nBatchRows = Math.Min(m_buffer.RowCount - __m_batch_rowStart, nBatchRows);
			}

			__m_bufferR.UnlockData();

			// Counts every row sent, including rows that were recorded in ErrorRows.
			nRows = (uint)__m_batch_rowStart;

			return nRows;
		}

		/// <summary>
		/// Write single batch to Server and advance CurrentRow in pipeline buffer. Returns number of rows written or zero on eof.
		/// </summary>
		public int WriteBatchToServer()
		{
			// Clears ErrorRows and sets __m_batch_rowStart to 0, and this method leaves it there.
			// So ErrorInfo.Row for this batch counts from the batch's first row, nRow, rather than
			// from buffer row 0.
			__Initialize();

			// CurrentRow is the last row already consumed, so the next unsent row is one past it.
			// Example: currentRow 9999 with RowCount 25000 gives nRow 10000, nRows 15000 and a
			// batch of 10000.
			int nRow = (int)Utils.GetField(m_buffer, "currentRow") + 1;
			int nRows = m_buffer.RowCount - nRow;

			// With no rows left it returns 0 without locking the buffer; callers take 0 as the end
			// of the data.
			if (nRows <= 0)
				return 0;

			int nBatchRows = Math.Min(__m_batchSize, nRows);

			__m_bufferR.LockData();

			__WriteBatch(nRow, nBatchRows);

			// populate rows count in target batch/bulk
			__SetRowsTotal(nBatchRows);

			if (__m_useBulkOperations)
				__ADD_BULK(nBatchRows);
			else
				__ADD_NOT_BULK(nBatchRows);

			// After unlocking, CurrentRow is moved to the last row written (10000 + 10000 - 1 =
			// 19999 in the example), so the next call starts at row 20000.
			__m_bufferR.UnlockData();

			// Advance CurrentRow
			m_buffer.CurrentRow = nRow + nBatchRows - 1;

			return nBatchRows;
		}

		/// <summary>
		/// Opens the connection, loads destination columns and prepares the batch statement.
		/// </summary>
		private void __Initialize()
		{
			// Only an owned connection is opened here; a caller's connection must already be open.
			if (__m_bConnectionDisposble && __m_connection.State != ConnectionState.Open)
				__m_connection.Open();

			// The connection handle is read once and kept for the SQLGetInfo, autocommit and
			// commit calls.
			if (__m_connHandle == IntPtr.Zero)
				__m_connHandle = GetConnectionHandle(__m_connection);

			// Column metadata, mapping, types and statement are rebuilt only when no statement
			// exists. That is on the first write, or after a property change or Dispose freed the
			// statement.
			if (__m_batchHandle == IntPtr.Zero)
			{
				// Reads the destination layout, then maps each destination column to a pipeline
				// column; the name lookup in the mapping needs the loaded column names.
				__m_batch_columns = LoadColumnsInfo(__m_connection, DestinationTableName);
				__m_batch_columnsIdx = __GetColumnsMapping();

				for (int i = 0; i < __m_batch_columns.Length; i++)
				{
					int mapIndex = __m_batch_columnsIdx[i];
					ColumnInfo ci = __m_batch_columns[i];

					// An unmapped column keeps the SQL type described by the driver and only gets
					// a C type. Bulk mode still binds it, with the ignore indicator.
					if (mapIndex == Consts.SQL_COLUMN_IGNORE)
					{
						ci.GetCDataType();
					}
					else
					{
						// A mapped column's SQL type is replaced by one derived from the pipeline
						// column's type, length, precision and scale. GetCDataType then sets CType
						// and the element Size from it.
						ci.GetSqlType(__m_dbDetermin, m_typeCols[mapIndex], m_lengthCols[mapIndex], m_precisionCols[mapIndex], m_scaleCols[mapIndex]);
						ci.GetCDataType();
						// IntPtrSize is the indicator written for each non-NULL fixed-size value.
						// CopySize limits __BufCopy to the smaller of the pipeline value size and
						// the slot size, so a narrower source fills only the first bytes of a
						// zeroed slot.
						ci.IntPtrSize = new IntPtr(ci.Size);
						ci.CopySize = Math.Min(UtilsDB.GetCopySizeFromDataType(ci.DataType), ci.Size);
					}
				}

				if (__m_bDeleteTable)
				{
					// Lowercased driver name. Only names starting with sqlsrv or sqlncli run
					// __InsertMissingTable; other drivers skip it.
					string driver = __m_connection.Driver.ToLower();
					if (driver.StartsWith("sqlsrv") || driver.StartsWith("sqlncli"))
						__InsertMissingTable();
				}

				// Built after the column loop, because it reads each column's name and sets
				// ParameterIndex, and the later bind calls use CType and Size.
				__m_batchHandle = __InitBatchHandle();
			}

			// The arrays are checked on every call, since a later buffer can hold more rows than
			// the capacity they were built with.
			__EnsureBatchBuffer();
			__m_batch_rowStart = 0;
			__m_errorRows.Clear();
		}

		#endregion

		#region Statics

		/// <summary>
		/// Reads OdbcConnection's non-public ConnectionHandle property and returns the raw ODBC
		/// connection handle. DangerousGetHandle adds no reference, so the value is usable only
		/// while the connection object is alive and open.
		/// </summary>
		public static IntPtr GetConnectionHandle(OdbcConnection conn)
		{
			return ((SafeHandle)conn.GetType().InvokeMember("ConnectionHandle",
			BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty,
			null, conn, new object[0])).DangerousGetHandle();
		}

		public static string GetQuoteChar(OdbcConnection conn)
		{
			// Asks the driver for its identifier quote character. Trim turns a single-space answer
			// into an empty string, so callers then add no quotes.
			return __SQLGetInfoStr(GetConnectionHandle(conn), InfoTypes.SQL_IDENTIFIER_QUOTE_CHAR).Trim();
		}

		// ODBC: columns, internal type, max size

		public static ColumnInfo[] LoadColumnsInfo(OdbcConnection conn, string tableName)
		{
			// Runs a zero-row query on a temporary forward-only statement and describes each
			// result column. It records the name, the size clamped to int, the decimal digits and
			// the SQL type, plus the money or unsigned flag where those apply. Any driver error
			// throws through _CheckResult, and the statement is freed in every case.
			ColumnInfo[] aInfo = null;

			IntPtr stmtHandle = __AllocHandle(conn);

			try
			{
				// WHERE 1=0 returns no rows but a full result-set description. tableName is
				// inserted as given, so it must already be quoted as the database needs.
				string sql = string.Format("SELECT * FROM {0} WHERE 1=0", tableName);

				_CheckResult(SQLExecDirect(stmtHandle, sql, Consts.SQL_NTS), HandleTypes.SQL_HANDLE_STMT, stmtHandle, () => string.Format("Failed to query: {0}", sql));

				short colsCount = 0;
				_CheckResult(SQLNumResultCols(stmtHandle, out colsCount), HandleTypes.SQL_HANDLE_STMT, stmtHandle, () => "Failed to get columns count");
				aInfo = new ColumnInfo[colsCount];

				// ODBC numbers columns from 1, so colIndex 0 is column 1 in every call below.
				for (ushort colIndex = 0; colIndex < colsCount; colIndex++)
				{
					StringBuilder colName = new StringBuilder(255);
					short nameLength = 0;
					short sqlType = 0;
					UIntPtr colSize = UIntPtr.Zero;
					short decDigits = 0;
					short nullable = 0;

					_CheckResult(SQLDescribeCol(
						stmtHandle,
						(ushort)(1 + colIndex),
						colName,
						(short)colName.Capacity,
						out nameLength, out sqlType, out colSize,
						out decDigits, out nullable
						), HandleTypes.SQL_HANDLE_STMT, stmtHandle, () => string.Format("Failed to describe column {0}", colIndex));

					ColumnInfo columnInfo = new ColumnInfo();
					columnInfo.Name = colName.ToString();
					// The column size is an unsigned pointer-sized value; a size above
					// int.MaxValue is clamped to int.MaxValue.
					columnInfo.DescribedSize = (int)Math.Min((UInt64)colSize, Int32.MaxValue);
					columnInfo.DecimalDigits = decDigits;
					columnInfo.SqlType = (DataTypes)sqlType;
					// The money flag is read only for decimal, numeric and floating types;
					// GetSSISDataType turns it into DT_CY or, for one database, a string.
					if (columnInfo.SqlType == DataTypes.DECIMAL || columnInfo.SqlType == DataTypes.NUMERIC
						|| columnInfo.SqlType == DataTypes.FLOAT || columnInfo.SqlType == DataTypes.DOUBLE || columnInfo.SqlType == DataTypes.REAL)
					{
						IntPtr valuePtr;
						short buffLen;

						_CheckResult(SQLColAttribute(stmtHandle, (ushort)(1 + colIndex), SqlDesc.SQL_COLUMN_MONEY,
							IntPtr.Zero, 0, out buffLen, out valuePtr), HandleTypes.SQL_HANDLE_STMT, stmtHandle, () => string.Format("Failed to SQLColAttribute(SQL_COLUMN_MONEY) column {0}", colIndex));

						columnInfo.IsMoney = valuePtr.ToInt64() != 0;
					}
					else if (columnInfo.SqlType == DataTypes.TINYINT || columnInfo.SqlType == DataTypes.SMALLINT
						|| columnInfo.SqlType == DataTypes.INTEGER || columnInfo.SqlType == DataTypes.BIGINT)
					{
						IntPtr intPtr;
						short buffLen;

						// The unsigned flag is read only for the integer types; it chooses the
						// unsigned pipeline types in GetSSISDataType.
						_CheckResult(SQLColAttribute(stmtHandle, (ushort)(1 + colIndex), SqlDesc.SQL_DESC_UNSIGNED,
							IntPtr.Zero, 0, out buffLen, out intPtr), HandleTypes.SQL_HANDLE_STMT, stmtHandle, () => string.Format("Failed to SQLColAttribute(SQL_DESC_UNSIGNED) column {0}", colIndex));

						columnInfo.IsUnsigned = intPtr.ToInt64() != 0;
					}

					aInfo[colIndex] = columnInfo;
				}
			}
			finally
			{
				// Closed and freed in finally, so a failed describe does not leave the statement
				// allocated; aInfo is returned only when no exception was thrown.
				SQLCloseCursor(stmtHandle);
				SQLFreeHandle(HandleTypes.SQL_HANDLE_STMT, stmtHandle);
			}

			return aInfo;
		}

		#endregion

		#region Validate

		/// <summary>
		/// Answers whether the driver can convert pipeline type inputType to destType. For types
		/// with a SQL_CONVERT_* info type, it reads the driver's bitmask for the input type and
		/// tests destType's SqlCvt bit. Example: DT_I4 gives SQL_CONVERT_INTEGER and destType
		/// DT_WSTR gives SQL_CVT_WVARCHAR (0x00800000), so the result is whether that bit is set. A
		/// destType without a mask returns false.
		/// </summary>
		public static bool CanConvert(IntPtr hDbc,
			Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType inputType,
			Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType destType,
			OdbcConnection conn, string tableName, string columnName, string columnTypeQuoted)
		{
			InfoTypes? infoType = ColumnInfo.GetConvertInfoType(inputType);
			if (infoType != null)
			{
				SqlCvt? mask = ColumnInfo.GetConvertCvtMask(destType);
				if (mask != null)
					return (__SQLGetInfoInt(hDbc, infoType.Value) & (int)mask.Value) > 0;
			}
			else
				switch (inputType)
				{
					// DT_DBTIME2 and DT_DBTIMESTAMPOFFSET have no SQL_CONVERT_* info type, so a
					// parameter bind is tried on the real column. The sizes 12 and 20 match the
					// slot sizes GetCDataType gives SS_TIME2 and SS_TIMESTAMPOFFSET.
					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2:
						return __CanExecuteInsertParam(conn, tableName, columnName, columnTypeQuoted, DataTypes.SS_TIME2, CDataTypes.BINARY, 12);

					case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET:
						return __CanExecuteInsertParam(conn, tableName, columnName, columnTypeQuoted, DataTypes.SS_TIMESTAMPOFFSET, CDataTypes.BINARY, 20);
				}

			// Any other input type without an info type counts as not convertible.
			return false;
		}

		/// <summary>
		/// Prepares an insert into the column and checks whether the driver accepts a parameter of the given type.
		/// </summary>
		private static bool __CanExecuteInsertParam(OdbcConnection conn, string tableName, string columnName, string columnTypeQuoted,
			DataTypes sqlType, CDataTypes cType, int size)
		{
			bool retVal;

			IntPtr hStmt = __AllocHandle(conn);

			try
			{
				// The INSERT is only prepared and a parameter bound, never executed, so no row is
				// written. The placeholder is cast to the quoted column type text.
				string insertSql = string.Format("INSERT INTO {0} ({1}) VALUES(CAST(? AS {2}))", tableName, columnName, columnTypeQuoted);

				// A prepare failure throws instead of returning false, so callers see driver
				// errors such as an unknown table.
				_CheckResult(SQLPrepare(hStmt, insertSql, Consts.SQL_NTS), HandleTypes.SQL_HANDLE_STMT, hStmt, () => string.Format("Failed to SQLPrepare({0})", insertSql));

				// The value and length buffers are pinned only for the bind call and released
				// right after it.
				GCHandle hValue = GCHandle.Alloc(new byte[size], GCHandleType.Pinned);
				GCHandle hLength = GCHandle.Alloc(new IntPtr[] { new IntPtr(size) }, GCHandleType.Pinned);

				// Only a plain SUCCESS counts; SUCCESS_WITH_INFO returns false.
				retVal = SQLBindParameter(hStmt, 1, ParamDirection.SQL_PARAM_INPUT, cType, sqlType, new IntPtr(size), 0,
					hValue.AddrOfPinnedObject(), new IntPtr(size), hLength.AddrOfPinnedObject()) == ResultCodes.SUCCESS;

				hValue.Free();
				hLength.Free();
			}
			finally
			{
				SQLCloseCursor(hStmt);
				SQLFreeHandle(HandleTypes.SQL_HANDLE_STMT, hStmt);
			}

			return retVal;
		}

		#endregion

		#region ODBC Helpers

		#region API

		/// <summary>
		/// Called with SQL_ADD by __ADD_BULK to insert the bound rowset through the keyset cursor.
		/// </summary>
		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLBulkOperations(IntPtr StatementHandle, BulkOperations blkOperation);

		/// <summary>
		/// String form of SQLGetInfo. A null buffer with length 0 returns only the needed length,
		/// which __SQLGetInfoStr uses.
		/// </summary>
		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLGetInfo(IntPtr ConnectionHandle, InfoTypes InfoType, [Out] byte[] infoValue, short buffLen, out short valueLen);

		/// <summary>
		/// Integer form of the same SQLGetInfo entry point, for info types whose value is a 32-bit
		/// mask or number.
		/// </summary>
		[DllImport("odbc32.dll", EntryPoint = "SQLGetInfo")]
		public static extern ResultCodes SQLGetInfoInt(IntPtr ConnectionHandle, InfoTypes InfoType, out int val, short buffLen, out short valueLen);

		/// <summary>
		/// Reads one diagnostic record: the SQLSTATE, the native error and the message text.
		/// </summary>
		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLGetDiagRec(HandleTypes HandleType, IntPtr Handle, short RecordNumber,
			StringBuilder SqlState, out int NativeError, StringBuilder MessageText, short BufferLength, out short TextLength);

		/// <summary>
		/// Reads an integer diagnostic field into an IntPtr; used for the row and column numbers
		/// attached to a diagnostic record.
		/// </summary>
		[DllImport("odbc32.dll", EntryPoint = "SQLGetDiagField")]
		public static extern ResultCodes SQLGetDiagFieldIntPS(HandleTypes HandleType, IntPtr Handle, short RecNumber, DiagIdentifiers DiagIdentifier, out IntPtr DiagInfo,
		   short BufferLength, out short StringLengthPtr);

		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLAllocHandle(HandleTypes HandleType, IntPtr hParentHandle, out IntPtr hHandle);

		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLCloseCursor(IntPtr StatementHandle);

		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLFreeHandle(HandleTypes HandleType, IntPtr Handle);

		/// <summary>
		/// Integer form of SQLSetStmtAttr; __InitBatchHandle uses it for SQL_ATTR_ROW_BIND_TYPE.
		/// </summary>
		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLSetStmtAttr(IntPtr StatementHandle, StatementAttributes attribute, int value, int BufferLength);

		/// <summary>
		/// Pointer form, where the value is passed as an IntPtr. It is used both for integer
		/// attributes wrapped in an IntPtr and for the addresses of pinned arrays.
		/// </summary>
		[DllImport("odbc32.dll", EntryPoint = "SQLSetStmtAttr")]
		public static extern ResultCodes SQLSetStmtAttrPS(IntPtr StatementHandle, StatementAttributes attribute, IntPtr value, int BufferLength);

		/// <summary>
		/// The statement text is marshaled as an ANSI string and passed with SQL_NTS, so the driver
		/// reads it up to the terminator.
		/// </summary>
		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLExecDirect(IntPtr StatementHandle, [MarshalAs(UnmanagedType.LPStr)] string StatementText, int TextLength);

		// Need to be bound each time sucesive rows are processed, since MDAC resets these to NULL after each call to SQLBulkOperations
		[DllImport("odbc32.dll")]
		[SuppressUnmanagedCodeSecurity]
		private static extern ResultCodes SQLBindCol(
			IntPtr StatementHandle,
			ushort ColumnNumber,
			CDataTypes TargetType,
			IntPtr TargetValue,
			IntPtr BufferLength,
			IntPtr StrLen_or_Ind
		);

		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLDescribeCol(IntPtr StatementHandle, ushort ColumnNumber, StringBuilder ColumnName, short BufferLength,
			out short NameLength, out short SQLDataType, out UIntPtr ColumnSize, out short DecimalDigits, out short Nullable);

		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLNumResultCols(IntPtr StatementHandle, out short ColumnCount);

		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLColumns(IntPtr StatementHandle,
			string catalogName, short cbCatalogName, string schemaName, short cbSchemaName, string tableName, short cbTableName,
			string columnName, short cbColumnName);

		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLFetch(IntPtr StatementHandle);

		/// <summary>
		/// Sets a field of an application descriptor; used to describe NUMERIC bindings.
		/// </summary>
		[DllImport("odbc32.dll")]
		internal static extern ResultCodes SQLSetDescField(IntPtr DescriptorHandle, short RecNumber, SqlDesc FieldIdentifier, IntPtr ValuePtr, int BufferLength);

		[DllImport("odbc32.dll")]
		internal static extern ResultCodes SQLGetStmtAttr(IntPtr StatementHandle, StatementAttributes Attribute, out IntPtr ValuePtr, int BufferLength, IntPtr StringLengthPtr);

		/// <summary>
		/// Used only to turn autocommit off for the prepared INSERT path.
		/// </summary>
		[DllImport("odbc32.dll")]
		internal static extern ResultCodes SQLSetConnectAttr(IntPtr ConnectionHandle, ConnectionAttributes attribute, IntPtr ValuePtr, int StringLength);

		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLPrepare(IntPtr StatementHandle, string StatementText, int TextLength);

		/// <summary>
		/// Commits or rolls back on a connection handle; Dispose uses it to commit.
		/// </summary>
		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLEndTran(HandleTypes HandleType, IntPtr Handle, EndTran CompletionType);

		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLExecute(IntPtr StatementHandle);

		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLBindParameter(IntPtr StatementHandle, ushort ParameterNumber, ParamDirection fParamType, CDataTypes ValueType,
				DataTypes ParameterType, IntPtr ColumnSize, short DecimalDigits, IntPtr ParameterValuePtr, IntPtr BufferLength, IntPtr StrLen_or_IndPtr);

		/// <summary>
		/// Numeric attributes come back in NumericAttributePtr. The character buffer is passed as
		/// null with length 0, since only numeric attributes are read.
		/// </summary>
		[DllImport("odbc32.dll")]
		public static extern ResultCodes SQLColAttribute(IntPtr StatementHandle, ushort ColumnNumber, SqlDesc fDescType, IntPtr CharacterAttributePtr,
			 short BufferLength, out short StringLengthPtr, out IntPtr NumericAttributePtr);

		#endregion

		#region Attributes

		/// <summary>
		/// Statement attribute identifiers passed to SQLSetStmtAttr and SQLGetStmtAttr; the values
		/// are the ODBC header constants.
		/// </summary>
		public enum StatementAttributes
		{
			SQL_ATTR_QUERY_TIMEOUT = 0,
			SQL_ATTR_ROW_BIND_TYPE = 5,
			SQL_ATTR_CURSOR_TYPE = 6,
			SQL_ATTR_CONCURRENCY = 7,

			SQL_ATTR_PARAM_BIND_TYPE = 18,
			SQL_ATTR_PARAM_STATUS_PTR = 20,
			SQL_ATTR_PARAMS_PROCESSED_PTR = 21,
			SQL_ATTR_PARAMSET_SIZE = 22,

			SQL_ATTR_ROW_STATUS_PTR = 25,
			SQL_ATTR_ROW_ARRAY_SIZE = 27,

			SQL_ATTR_APP_ROW_DESC = 10010,
			SQL_ATTR_APP_PARAM_DESC = 10011,
		}

		public enum BulkAttributes
		{
			/// <summary>
			/// Bit in the SQL_DYNAMIC_CURSOR_ATTRIBUTES1 mask; __InitBatchHandle warns through
			/// Errors when it is missing.
			/// </summary>
			SQL_CA1_BULK_ADD = 0x00010000
		}

		public enum SqlDesc : short
		{
			SQL_DESC_ALLOC_TYPE = 1099,
			SQL_DESC_AUTO_UNIQUE_VALUE = 11,
			SQL_DESC_BASE_COLUMN_NAME = 22,
			SQL_DESC_BASE_TABLE_NAME = 23,
			SQL_DESC_CATALOG_NAME = 17,
			SQL_DESC_CONCISE_TYPE = 2,
			SQL_DESC_COUNT = 1001,
			SQL_DESC_DATA_PTR = 1010,
			SQL_DESC_DATETIME_INTERVAL_CODE = 1007,
			SQL_DESC_DISPLAY_SIZE = 6,
			SQL_DESC_INDICATOR_PTR = 1009,
			SQL_DESC_LENGTH = 1003,
			SQL_DESC_NAME = 1011,
			SQL_DESC_NULLABLE = 1008,
			SQL_DESC_OCTET_LENGTH = 1013,
			SQL_DESC_OCTET_LENGTH_PTR = 1004,
			SQL_DESC_PRECISION = 1005,
			SQL_DESC_SCALE = 1006,
			SQL_DESC_SCHEMA_NAME = 16,
			SQL_DESC_TABLE_NAME = 15,
			SQL_DESC_TYPE = 1002,
			SQL_DESC_TYPE_NAME = 14,
			SQL_DESC_UNNAMED = 1012,
			SQL_DESC_UNSIGNED = 8,
			SQL_DESC_UPDATABLE = 10,

			/// <summary>
			/// Column attribute read by LoadColumnsInfo to set ColumnInfo.IsMoney.
			/// </summary>
			SQL_COLUMN_MONEY = 9
		}

		public enum ConnectionAttributes
		{
			SQL_ACCESS_MODE = 101,
			SQL_AUTOCOMMIT = 102,
			SQL_LOGIN_TIMEOUT = 103,
			SQL_OPT_TRACE = 104,
			SQL_OPT_TRACEFILE = 105,
			SQL_TRANSLATE_DLL = 106,
			SQL_TRANSLATE_OPTION = 107,
			SQL_TXN_ISOLATION = 108,
			SQL_CURRENT_QUALIFIER = 109,
			SQL_ODBC_CURSORS = 110,
			SQL_QUIET_MODE = 111,
			SQL_PACKET_SIZE = 112
		}

		public enum AutoCommit
		{
			SQL_AUTOCOMMIT_OFF = 0,
			SQL_AUTOCOMMIT_ON = 1
		}

		/// <summary>
		/// Info identifiers for SQLGetInfo. Each SQL_CONVERT_* entry returns a bitmask of SqlCvt
		/// flags naming the SQL types that the source type converts to.
		/// </summary>
		public enum InfoTypes : ushort
		{
			SQL_IDENTIFIER_QUOTE_CHAR = 29,
			SQL_DYNAMIC_CURSOR_ATTRIBUTES1 = 144,

			SQL_CONVERT_BIGINT = 53,
			SQL_CONVERT_BINARY = 54,
			SQL_CONVERT_BIT = 55,
			SQL_CONVERT_CHAR = 56,
			SQL_CONVERT_DATE = 57,
			SQL_CONVERT_DECIMAL = 58,
			SQL_CONVERT_DOUBLE = 59,
			SQL_CONVERT_FLOAT = 60,
			SQL_CONVERT_INTEGER = 61,
			SQL_CONVERT_LONGVARCHAR = 62,
			SQL_CONVERT_NUMERIC = 63,
			SQL_CONVERT_REAL = 64,
			SQL_CONVERT_SMALLINT = 65,
			SQL_CONVERT_TIME = 66,
			SQL_CONVERT_TIMESTAMP = 67,
			SQL_CONVERT_TINYINT = 68,
			SQL_CONVERT_VARBINARY = 69,
			SQL_CONVERT_VARCHAR = 70,
			SQL_CONVERT_LONGVARBINARY = 71,
			SQL_CONVERT_WCHAR = 122,
			SQL_CONVERT_INTERVAL_DAY_TIME = 123,
			SQL_CONVERT_INTERVAL_YEAR_MONTH = 124,
			SQL_CONVERT_WLONGVARCHAR = 125,
			SQL_CONVERT_WVARCHAR = 126,
			SQL_CONVERT_GUID = 173
		}

		#endregion

		#region Values

		/// <summary>
		/// Indicator and length constants. SQL_IS_INTEGER and SQL_COLUMN_IGNORE share -6 but are
		/// used in different places: one as a buffer length argument, the other as an indicator
		/// value.
		/// </summary>
		private static class Consts
		{
			public const int SQL_NULL_DATA = -1;
			public const int SQL_COLUMN_IGNORE = -6;
			public const int SQL_IS_POINTER = -4;
			public const int SQL_IS_INTEGER = -6;
			public const int SQL_ROW_NUMBER_UNKNOWN = -2;
			public const int SQL_NTS = -3;
		}

		public enum CursorTypes
		{
			SQL_CURSOR_FORWARD_ONLY = 0,
			SQL_CURSOR_KEYSET_DRIVEN = 1,
			SQL_CURSOR_DYNAMIC = 2,
			SQL_CURSOR_STATIC = 3
		}

		public enum Concurency
		{
			SQL_CONCUR_READ_ONLY = 1,
			SQL_CONCUR_LOCK = 2,
			SQL_CONCUR_ROWVER = 3,
			SQL_CONCUR_VALUES = 4
		}

		/// <summary>
		/// C types used for bindings. TIME2 and TIMESTAMPOFFSET size their slots in GetCDataType
		/// but are bound as BINARY by both add methods.
		/// </summary>
		public enum CDataTypes : short
		{
			CHAR = 1,
			NUMERIC = 2,
			LONG = 4,
			SHORT = 5,
			FLOAT = 7,
			DOUBLE = 8,
			TIMESTAMP = 11,
			TYPE_DATE = 91,
			TYPE_TIME = 92,
			TYPE_TIMESTAMP = 93,

			DEFAULT = 99,
			BINARY = -2,
			TINYINT = -6,
			BIT = -7,
			WCHAR = -8,
			GUID = -11,
			SSHORT = -15,
			SLONG = -16,
			SBIGINT = -25,
			UBIGINT = -27,
			UTINYINT = -28,
			TIME2 = 16384,// sql server specific
			TIMESTAMPOFFSET = 16385// sql server specific
		}

		/// <summary>
		/// Single-bit flags, so CanConvert tests one conversion with a bitwise AND.
		/// </summary>
		public enum SqlCvt : int
		{
			SQL_CVT_CHAR = 0x00000001,
			SQL_CVT_NUMERIC = 0x00000002,
			SQL_CVT_DECIMAL = 0x00000004,
			SQL_CVT_INTEGER = 0x00000008,
			SQL_CVT_SMALLINT = 0x00000010,
			SQL_CVT_FLOAT = 0x00000020,
			SQL_CVT_REAL = 0x00000040,
			SQL_CVT_DOUBLE = 0x00000080,
			SQL_CVT_VARCHAR = 0x00000100,
			SQL_CVT_LONGVARCHAR = 0x00000200,
			SQL_CVT_BINARY = 0x00000400,
			SQL_CVT_VARBINARY = 0x00000800,
			SQL_CVT_BIT = 0x00001000,
			SQL_CVT_TINYINT = 0x00002000,
			SQL_CVT_BIGINT = 0x00004000,
			SQL_CVT_DATE = 0x00008000,
			SQL_CVT_TIME = 0x00010000,
			SQL_CVT_TIMESTAMP = 0x00020000,
			SQL_CVT_LONGVARBINARY = 0x00040000,
			SQL_CVT_INTERVAL_YEAR_MONTH = 0x00080000,
			SQL_CVT_INTERVAL_DAY_TIME = 0x00100000,
			SQL_CVT_WCHAR = 0x00200000,
			SQL_CVT_WLONGVARCHAR = 0x00400000,
			SQL_CVT_WVARCHAR = 0x00800000,
			SQL_CVT_GUID = 0x01000000
		}

		/// <summary>
		/// SQL type codes as reported by SQLDescribeCol and passed to SQLBindParameter; the SS_*
		/// values are used for SQL Server extended types.
		/// </summary>
		public enum DataTypes : short
		{
			UNKNOWN_TYPE = 0,
			BIGINT = -5,
			BINARY = -2,
			BIT = -7,
			CHAR = 1,
			DECIMAL = 3,
			DOUBLE = 8,
			FLOAT = 6,
			GUID = -11,
			INTEGER = 4,
			LONGVARBINARY = -4,
			LONGVARCHAR = -1,
			NUMERIC = 2,
			REAL = 7,
			SMALLINT = 5,
			SS_UDT = -151,
			SS_UTCDATETIME = -153,
			SS_VARIANT = -150,
			SS_XML = -152,
			SS_TIME2 = -154,// sql server specific
			SS_TIMESTAMPOFFSET = -155,// sql server specific
			TIMESTAMP = 11,
			TINYINT = -6,
			TYPE_DATE = 91,
			TYPE_TIME = 92,
			TYPE_TIMESTAMP = 93,
			VARBINARY = -3,
			VARCHAR = 12,
			WCHAR = -8,
			WLONGVARCHAR = -10,
			WVARCHAR = -9
		}

		public enum DiagRowColValues
		{
			SQL_NO_ROW_NUMBER = -1,
			SQL_NO_COLUMN_NUMBER = -1,
			SQL_ROW_NUMBER_UNKNOWN = -2,
			SQL_COLUMN_NUMBER_UNKNOWN = -2
		}

		public enum EndTran : short
		{
			SQL_COMMIT = 0,
			SQL_ROLLBACK = 1
		}

		/// <summary>
		/// _CheckResult accepts SUCCESS, SUCCESS_WITH_INFO and NO_DATA and throws on the rest.
		/// </summary>
		public enum ResultCodes : short
		{
			ERROR = -1,
			INVALID_HANDLE = -2,
			NO_DATA = 100,
			SUCCESS = 0,
			SUCCESS_WITH_INFO = 1
		}

		public enum DiagIdentifiers : short
		{
			SQL_DIAG_ROW_NUMBER = -1248,
			SQL_DIAG_COLUMN_NUMBER = -1247
		}

		public enum HandleTypes : short
		{
			SQL_HANDLE_ENV = 1,
			SQL_HANDLE_DBC = 2,
			SQL_HANDLE_STMT = 3,
			SQL_HANDLE_DESC = 4
		}

		/// <summary>
		/// Only SQL_ADD is used; the members after it take the values 5, 6 and 7.
		/// </summary>
		public enum BulkOperations : ushort
		{
			SQL_ADD = 4,
			SQL_UPDATE_BY_BOOKMARK,
			SQL_DELETE_BY_BOOKMARK,
			SQL_FETCH_BY_BOOKMARK
		}

		public enum ParamDirection : short
		{
			SQL_PARAM_TYPE_UNKNOWN = 0,
			SQL_PARAM_INPUT = 1,
			SQL_PARAM_INPUT_OUTPUT = 2,
			SQL_RESULT_COL = 3,
			SQL_PARAM_OUTPUT = 4,
			SQL_RETURN_VALUE = 5
		}

		/// <summary>
		/// One ushort array serves as row status in bulk mode and as parameter status in INSERT
		/// mode, so SQL_ROW_PROCEED and SQL_ROW_IGNORE share the values 0 and 1 with SUCCESS and
		/// DELETED. __ADD_NOT_BULK compares against SQL_ROW_IGNORE, and both add paths compare
		/// against SQL_ROW_ERROR.
		/// </summary>
		public enum RowStatus : ushort
		{
			SQL_ROW_SUCCESS = 0,
			SQL_ROW_DELETED = 1,
			SQL_ROW_UPDATED = 2,
			SQL_ROW_NOROW = 3,
			SQL_ROW_ADDED = 4,
			SQL_ROW_ERROR = 5,
			SQL_ROW_SUCCESS_WITH_INFO = 6,

			SQL_ROW_PROCEED = 0,
			SQL_ROW_IGNORE = 1
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Allocates a statement on the connection's raw handle and sets a forward-only cursor; the
		/// caller owns the handle and must close and free it. An allocation failure is reported
		/// from the connection's diagnostics, since no statement exists yet.
		/// </summary>
		private static IntPtr __AllocHandle(OdbcConnection conn)
		{
			IntPtr stmtHandle = IntPtr.Zero;

			IntPtr connHandle = GetConnectionHandle(conn);

			_CheckResult(SQLAllocHandle(HandleTypes.SQL_HANDLE_STMT, connHandle, out stmtHandle), HandleTypes.SQL_HANDLE_DBC, connHandle, () => "Failed to SQLAllocHandle");

			_CheckResult(SQLSetStmtAttrPS(stmtHandle, StatementAttributes.SQL_ATTR_CURSOR_TYPE, new IntPtr((int)CursorTypes.SQL_CURSOR_FORWARD_ONLY), 0),
				HandleTypes.SQL_HANDLE_STMT, stmtHandle, () => "Failed to SQLSetStmtAttrPS(SQL_ATTR_CURSOR_TYPE)");

			return stmtHandle;
		}

		private void __InsertMissingTable()
		{
			IntPtr hStmt = __AllocHandle(__m_connection);

			try
			{
				// Runs a SELECT ... INTO statement naming DestinationTableName once, when the
				// batch statement is built for a bIsNew copy. A failure throws out of
				// __Initialize, and the statement is still freed.
				string sql = string.Format("SELECT * INTO {0} FROM ## copy ##", DestinationTableName);

				_CheckResult(SQLExecDirect(hStmt, sql, Consts.SQL_NTS), HandleTypes.SQL_HANDLE_STMT, hStmt, () => string.Format("Failed to query: {0}", sql));
			}
			finally
			{
				SQLCloseCursor(hStmt);
				SQLFreeHandle(HandleTypes.SQL_HANDLE_STMT, hStmt);
			}
		}

		private void __DisposeBatch()
		{
			// Does nothing when no statement exists, so repeated calls from property setters and
			// Dispose do no extra work.
			if (__m_batchHandle != IntPtr.Zero)
			{
				SQLCloseCursor(__m_batchHandle);
				SQLFreeHandle(HandleTypes.SQL_HANDLE_STMT, __m_batchHandle);
				__m_batchHandle = IntPtr.Zero;
				// Clearing the column arrays makes __Initialize reload the metadata and makes
				// __EnsureBatchBuffer allocate fresh arrays for the next statement.
				__m_batch_columns = null;
				__m_batch_columnsIdx = null;
				__m_batch_const = null;
				__m_batch_rowStatus = null;
				// The status array pinned by __InitBatchHandle is released together with the
				// statement that pointed to it. The processed-count handle is allocated only on
				// the INSERT path.
				__m_batch_rowStatusH.Free();
				if (!UseBulkOperations)
					__m_batch_rowsProcessed.Free();
			}
		}

		/// <summary>
		/// For each colun returns pipeline buffer index
		/// </summary>
		private int[] __GetColumnsMapping()
		{
			// Every destination column starts as ignored; only columns named by a mapping get a
			// source index.
			int nColumns = __m_batch_columns.Length;
			int[] aIdx = new int[nColumns];
			for (int i = 0; i < nColumns; i++)
				aIdx[i] = Consts.SQL_COLUMN_IGNORE;

			nColumns = ColumnMappings.Count;

			for (int i = 0; i < nColumns; i++)
			{
				ColumnMapping mapping = ColumnMappings[i];

				// Only SourceOrdinal is read, so mappings must carry a source ordinal. It becomes
				// an index into the base class's per-column arrays, such as m_typeCols.
				int sourceIndex = mapping.SourceOrdinal;
				int destinationIndex = mapping.DestinationOrdinal;

				// A mapping given by destination name is resolved by a case-insensitive match on
				// the described column names. Example: mapping (2, "price"), with Price as the
				// fourth result column, gives aIdx[3] = 2.
				if (destinationIndex == -1)
				{
					destinationIndex = Array.FindIndex(__m_batch_columns,
						delegate (ColumnInfo ci) { return ci.Name.Equals(mapping.DestinationColumn, StringComparison.OrdinalIgnoreCase); });
				}

				// A later mapping to the same destination column replaces an earlier one.
				aIdx[destinationIndex] = sourceIndex;
			}

			return aIdx;
		}

		/// <summary>
		/// Ensure working buffer is the right size
		/// </summary>
		private void __EnsureBatchBuffer()
		{
			// The arrays are kept while their capacity covers the buffer's row count. Example: a
			// first buffer of 500 rows with BatchSize 10000 builds 500-row arrays; a 400-row
			// buffer then reuses them, and an 800-row buffer rebuilds them at 800.
			if (__m_batch_const != null && m_buffer.RowCount <= __m_batch_const_rows)
				return;

			int nColumns = __m_batch_columns.Length;
			__m_batch_const = new byte[nColumns][];
			__m_batch_rowStatus = new IntPtr[nColumns][];
			// Capacity is one batch at most, since each batch's rows are copied to positions 0
			// onward.
			__m_batch_const_rows = Math.Min(__m_batchSize, m_buffer.RowCount);

			for (int i = 0; i < nColumns; i++)
			{
				IntPtr[] statusArr = new IntPtr[__m_batch_const_rows];
				__m_batch_rowStatus[i] = statusArr;
				ColumnInfo ci = __m_batch_columns[i];
				int nColIdx = __m_batch_columnsIdx[i];
				// Unmapped columns get an empty value array. In bulk mode their indicators are set
				// to ignore here once, and __WriteBatch never touches unmapped columns, so those
				// values last for every batch.
				if (nColIdx == Consts.SQL_COLUMN_IGNORE)
				{
					__m_batch_const[i] = new byte[0];
					if (__m_useBulkOperations)
						for (int j = 0; j < statusArr.Length; j++)
							statusArr[j] = __s_columnIgnore;
				}
				else
					__m_batch_const[i] = __CreateColToArrayBuffer(ci);
			}
		}

		/// <summary>
		/// Creates buffer for columns that are 100% known. 
		/// If data cannot fit in this buffer is it created in WriteBatch. Not all columns are here. 
		/// </summary>
		private byte[] __CreateColToArrayBuffer(ColumnInfo ci)
		{
			// Fixed-size C types get ci.Size bytes per row for the whole capacity. String, binary
			// and BLOB columns return null and receive a sized array from their copy routine each
			// batch.
			CDataTypes cType = ci.CType;

			switch (cType)
			{
				case CDataTypes.SSHORT:
				case CDataTypes.SLONG:
				case CDataTypes.SBIGINT:
				case CDataTypes.UBIGINT:
				case CDataTypes.UTINYINT:
				case CDataTypes.TINYINT:
				case CDataTypes.BIT:
				case CDataTypes.GUID:
				case CDataTypes.NUMERIC:
				case CDataTypes.LONG:
				case CDataTypes.SHORT:
				case CDataTypes.FLOAT:
				case CDataTypes.DOUBLE:
				case CDataTypes.TYPE_DATE:
				case CDataTypes.TYPE_TIME:
				case CDataTypes.TYPE_TIMESTAMP:
				case CDataTypes.TIME2:
				case CDataTypes.TIMESTAMPOFFSET:
					return new byte[ci.Size * __m_batch_const_rows];

				// CHAR with SQL type TYPE_TIME is the fixed-width time text that GetCDataType
				// chose for a time with fractional digits, so it gets fixed slots. Example: 7
				// digits give 9 + 7 = 16 bytes per row for "hh:mm:ss.fffffff".
				case CDataTypes.CHAR:
					if (ci.SqlType == DataTypes.TYPE_TIME)
						return new byte[ci.Size * __m_batch_const_rows];
					break;
			}

			return null;
		}
		#endregion

		#region OdbcLowLevel
		private static int __SQLGetInfoInt(IntPtr hConn, InfoTypes infoType)
		{
			int retVal = 0;
			short buffLen = 0;

			// Passes sizeof(int) as the buffer length; used for bitmask and numeric info types, as
			// in CanConvert and the bulk capability probe.
			_CheckResult(SQLGetInfoInt(hConn, infoType, out retVal, sizeof(int), out buffLen), HandleTypes.SQL_HANDLE_DBC, hConn, () => string.Format("Failed to SQLGetInfo({0})", infoType));

			return retVal;
		}

		private static string __SQLGetInfoStr(IntPtr hConn, InfoTypes infoType)
		{
			short buffLen = 0;

			// The first call, with no buffer, returns the needed length. The second call fills a
			// buffer of that size plus the null terminator ODBC writes.
			_CheckResult(SQLGetInfo(hConn, infoType, null, 0, out buffLen), HandleTypes.SQL_HANDLE_DBC, hConn, () => string.Format("Failed to SQLGetInfo({0})", infoType));

			byte[] retVal = new byte[buffLen + 1];

			_CheckResult(SQLGetInfo(hConn, infoType, retVal, (short)retVal.Length, out buffLen), HandleTypes.SQL_HANDLE_DBC, hConn, () => string.Format("Failed to SQLGetInfo({0})", infoType));

			// Decodes the reported byte count with the system ANSI code page, leaving out the
			// terminator.
			return Encoding.Default.GetString(retVal, 0, buffLen);
		}

		private static ErrorInfo __GetError(HandleTypes nHandleType, IntPtr hDbc, short recNum)
		{
			ErrorInfo errInfo = null;

			StringBuilder sState = new StringBuilder(5);
			int nativeError = 0;
			StringBuilder sMsg = new StringBuilder(2048);
			// result starts at short.MaxValue, so the loop calls SQLGetDiagRec at least once. It
			// repeats only while the reported message length exceeds the buffer capacity, after
			// raising the capacity to that length.
			short result = short.MaxValue;
			ResultCodes errorCode = ResultCodes.SUCCESS;

			while (errorCode != ResultCodes.NO_DATA && result > sMsg.Capacity)
			{
				int error = 0;
				errorCode = SQLGetDiagRec(nHandleType, hDbc, recNum, sState, out error, sMsg, (short)sMsg.Capacity, out result);

				// Keeps the native error from the first call.
				if (nativeError == 0)
					nativeError = error;

				// When error message is truncated we retry with buffer large enough.
				if (errorCode != ResultCodes.NO_DATA && sMsg.Capacity < result)
					sMsg.Capacity = result;
			}

			// NO_DATA, meaning there is no record at recNum, and any other non-SUCCESS code return
			// null; callers take null as the end of the records.
			if (errorCode == ResultCodes.SUCCESS)
				errInfo = new ErrorInfo(sMsg.ToString(), sState.ToString(), nativeError);

			return errInfo;
		}

		public static ErrorInfo _GetErrorInfo(HandleTypes nHandleType, IntPtr hDbc)
		{
			ErrorInfo errInfo = null;
			short recNum = 1;

			StringBuilder sMsg = new StringBuilder();
			int lNative = 0;

			// Walks diagnostic records 1, 2 and onward until __GetError returns null, putting each
			// message on its own line. The native error of the first record is kept and the state
			// is left empty; _CheckResult appends the result to its exception text.
			do
			{
				errInfo = __GetError(nHandleType, hDbc, recNum);
				if (errInfo != null)
				{
					if (lNative == 0)
						lNative = errInfo.NativeError;

					sMsg.Append(Environment.NewLine).Append(errInfo.ToString());
				}

				recNum++;
			}
			while (errInfo != null);

			return new ErrorInfo(sMsg.ToString(), string.Empty, lNative);
		}

		protected static void _CheckResult(ResultCodes retCode, HandleTypes nHandleType, IntPtr hDbc, Func<string> getErrorMessage)
		{
			// SUCCESS_WITH_INFO and NO_DATA are accepted, so warnings and empty results pass.
			// ERROR and INVALID_HANDLE throw with all diagnostic records of the handle.
			if (retCode == ResultCodes.SUCCESS
				|| retCode == ResultCodes.SUCCESS_WITH_INFO
				|| retCode == ResultCodes.NO_DATA)
				return;

			// The message delegate is invoked only on failure, so the callers' string.Format calls
			// do not run on success.
			throw new Exception(getErrorMessage() + " --> " + _GetErrorInfo(nHandleType, hDbc));
		}

		private void __Notify(string message)
		{
			// Raised with native error -1; the only caller is the bulk capability warning in
			// __InitBatchHandle.
			if (Errors != null)
				Errors(this, new ErrorEventArgs(new ErrorInfo(message, string.Empty, -1)));
		}

		/// <summary>
		/// Store errors into the ErrorTable
		/// </summary>
		private void __CreateErrors(int nCount)
		{
			// recNum is shared across rows through ref, so each search resumes at the record after
			// the last match. Example: rows 3 and 7 fail; row 3's search starts at record 1, and
			// row 7's starts after row 3's record. This depends on the records appearing in row
			// order.
			short recNum = 1;
			// The pinned status array holds one entry per row of the last execute; only
			// SQL_ROW_ERROR entries become ErrorInfo.
			ushort[] batch_rowStatus = (ushort[])__m_batch_rowStatusH.Target;

			for (int i = 0; i < nCount; i++)
			{
				if (batch_rowStatus[i] == (ushort)RowStatus.SQL_ROW_ERROR)
				{
					// Diagnostic row numbers are 1-based, hence 1 + i.
					ErrorInfo ei = __CreateError(1 + i, ref recNum);
					// When no diagnostic record is found, an empty ErrorInfo is stored, so each
					// failed row still gets an entry.
					if (ei == null)
						ei = new ErrorInfo(string.Empty, string.Empty, -1);

					ei.Row = __m_batch_rowStart + i; // user have to know row number to ignore it

					__m_errorRows.Add(ei);
				}
			}
		}

		/// <summary>
		/// Build error message of diag rec for the index
		/// </summary>
		private ErrorInfo __CreateError(int nRowIndex, ref short recNum)
		{
			short recNumOut = 0;
			ResultCodes retCode = ResultCodes.SUCCESS;
			ErrorInfo retVal;

			// Advances recNum until the record's SQL_DIAG_ROW_NUMBER equals nRowIndex; the loop
			// also stops when SQLGetDiagField stops returning SUCCESS.
			while (retCode == ResultCodes.SUCCESS)
			{
				IntPtr pIdx = IntPtr.Zero;

				retCode = SQLGetDiagFieldIntPS(HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, recNum, DiagIdentifiers.SQL_DIAG_ROW_NUMBER, out pIdx,
					Consts.SQL_IS_INTEGER, out recNumOut);

				if ((int)pIdx == nRowIndex)
					break;

				recNum++;
			}

			retVal = __GetError(HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, recNum);

			IntPtr pColIdx = IntPtr.Zero;
			retCode = SQLGetDiagFieldIntPS(HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, recNum, DiagIdentifiers.SQL_DIAG_COLUMN_NUMBER, out pColIdx,
				Consts.SQL_IS_INTEGER, out recNumOut);

			// The column number is 1-based. -1 and -2 mean the record has no known column, and
			// then ColumnMessage stays unset.
			int ordinal = (int)pColIdx.ToInt64();

			if (retCode == ResultCodes.SUCCESS && pColIdx != IntPtr.Zero && ordinal != -1 && ordinal != -2) // SQL_NO_COLUMN_NUMBER
			{
				int colIndex = ordinal - 1;
				// For a mapped column, the column message names both the pipeline column and the
				// destination column; when nothing maps to the column, it names only the
				// destination column.
				int mapIndex = __m_batch_columnsIdx[colIndex];

				if (mapIndex == Consts.SQL_COLUMN_IGNORE)
					retVal.ColumnMessage = string.Format(Res.DatabaseDestination.ODBCUnmappedErrorColumn_1P, __m_batch_columns[colIndex].Name);
				else
					retVal.ColumnMessage = string.Format(Res.DatabaseDestination.ODBCErrorColumns_2P, m_indexToName[mapIndex], __m_batch_columns[colIndex].Name);
			}

			// Moves past the matched record so the next row's search does not find it again.
			recNum++;

			return retVal;
		}
		#endregion
		#endregion

		#region GetData

		/// <summary>
		/// Uses SQLColumns to return a table of column name to default expression, with null when a
		/// column has none. Quote characters are removed from tableName because SQLColumns takes a
		/// plain name, and catalog and schema are passed as null.
		/// </summary>
		internal static System.Collections.Hashtable GetColumnsDefault(OdbcConnection conn, string tableName)
		{
			System.Collections.Hashtable __m_DBColumns = new System.Collections.Hashtable();

			ResultCodes retCode = ResultCodes.SUCCESS;

			IntPtr colHandle = __AllocHandle(conn);

			string quote = GetQuoteChar(conn);

			retCode = SQLColumns(colHandle, null, 0, null, 0, quote.Length > 0 ? tableName.Replace(quote, string.Empty) : tableName, Consts.SQL_NTS, null, 0);
			_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, colHandle, () => "Failed to SQLTree.SQLColumns");
			{
				ArrayList aPins = new ArrayList();

				// In the SQLColumns result set, column 4 is the column name and column 13 is the
				// default definition. Both are bound as CHAR into 129-byte pinned buffers.
				byte[] pCHAR = new byte[128 + 1];
				GCHandle hCHAR = GCHandle.Alloc(pCHAR, GCHandleType.Pinned);
				aPins.Add(hCHAR);

				// A boxed int is pinned so the driver writes the length indicator into the box.
				// Unboxing (int)pINT2 after each fetch reads the value the driver stored.
				object pINT2 = 0;
				GCHandle hINT2 = GCHandle.Alloc(pINT2, GCHandleType.Pinned);
				aPins.Add(hINT2);

				byte[] pCHAR2 = new byte[128 + 1];
				GCHandle hCHAR2 = GCHandle.Alloc(pCHAR2, GCHandleType.Pinned);
				aPins.Add(hCHAR2);

				object pINT3 = 0;
				GCHandle hINT3 = GCHandle.Alloc(pINT3, GCHandleType.Pinned);
				aPins.Add(hINT3);

				try
				{
					retCode = SQLBindCol(colHandle, 4, CDataTypes.CHAR, hCHAR.AddrOfPinnedObject(), new IntPtr(pCHAR.Length), hINT2.AddrOfPinnedObject());

					_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, colHandle, () => "Failed to SQLBindCol(4)");

					retCode = SQLBindCol(colHandle, 13, CDataTypes.CHAR, hCHAR2.AddrOfPinnedObject(), new IntPtr(pCHAR2.Length), hINT3.AddrOfPinnedObject());

					_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, colHandle, () => "Failed to SQLBindCol(13)");

					// Reads rows until SQLFetch returns anything other than SUCCESS.
					while (retCode == ResultCodes.SUCCESS)
					{
						retCode = SQLFetch(colHandle);

						string sCol1 = Encoding.Default.GetString(pCHAR, 0, (int)pINT2);
						object sCol2 = null;
						if ((int)pINT3 != Consts.SQL_NULL_DATA)
						{
							string col2 = Encoding.Default.GetString(pCHAR2, 0, (int)pINT3);
							// Empty text, a quoted empty string and the literal ((null)) all count
							// as no default. Any getdate() call text is removed from the
							// expression that is kept.
							if (!String.IsNullOrEmpty(col2) && col2 != "''" && col2 != "((null))")
							{
								sCol2 = col2.Replace("getdate()", string.Empty);
							}
						}

						// A repeated column name overwrites the earlier entry.
						__m_DBColumns[sCol1] = sCol2;
					}
				}
				finally
				{
					// The pins and the statement are released whether binding or fetching failed.
					foreach (GCHandle hPin in aPins)
					{
						hPin.Free();
					}
					SQLCloseCursor(colHandle);
					SQLFreeHandle(HandleTypes.SQL_HANDLE_STMT, colHandle);
				}
			}

			return __m_DBColumns;
		}

		#endregion

		/// <summary>
		/// Packs variable length values into fixed size slots of the longest value.
		/// </summary>
		private MemoryStream __SequentialData(byte[] buf, IntPtr[] handleArray, int startIdx, int endIdx)
		{
			// Repacks values stored end to end in buf, with their lengths in handleArray from
			// startIdx up to endIdx, into equal slots as wide as the longest value. Example:
			// lengths 3, 5 and 2 in 10 bytes give 5-byte slots and a 15-byte stream: 3 bytes plus
			// 2 zeros, then 5 bytes, then 2 bytes plus 3 zeros.
			MemoryStream ms = new MemoryStream();
			if (buf.Length == 0)
				return ms;

			int maxSize = 0;
			for (int j = startIdx; j < endIdx; j++)
				if (handleArray[j].ToInt32() > maxSize)
					maxSize = handleArray[j].ToInt32();
			// When buf already holds rows × maxSize bytes, it is wrapped as is, without copying.
			if (maxSize * (endIdx - startIdx) == buf.Length)
			{
				ms = new MemoryStream(buf);
				ms.SetLength(buf.Length);
			}
			else
			{
				int nFrom = 0;
				for (int j = startIdx; j < endIdx; j++)
				{
					byte[] buf2 = new byte[maxSize];
					int len = handleArray[j].ToInt32();
					// Lengths of zero or less, such as SQL_NULL_DATA, consume no input and leave a
					// zero-filled slot.
					if (len > 0)
					{
						Array.Copy(buf, nFrom, buf2, 0, len);
						nFrom += len;
					}
					ms.Write(buf2, 0, maxSize);
				}
			}
			return ms;
		}

		/// <summary>
		/// Creates the batch statement: bulk cursor or prepared insert.
		/// </summary>
		private IntPtr __InitBatchHandle()
		{
			#region __InitConn
			// A new forward-only statement, which bulk mode switches to a keyset cursor below. On
			// any failure the catch frees it and __m_batchHandle stays zero.
			IntPtr retVal = __AllocHandle(__m_connection);

			try
			{
				string quote = GetQuoteChar(__m_connection);
				string columnsQuoted = string.Empty;
				string columnsArg = string.Empty;
				int nColumns = __m_batch_columns.Length;
				ushort paramIdx = 0;
				// Bulk mode lists every destination column, unmapped ones included, so the cursor
				// columns line up with binding numbers 1 + colIndex. INSERT mode lists only mapped
				// columns. ParameterIndex is the 1-based position in the list. Example: columns A,
				// B and C with B unmapped give an INSERT naming the quoted A and C, with
				// parameters 1 and 2.
				for (ushort i = 0; i < nColumns; i++)
				{
					if (__m_batch_columnsIdx[i] == Consts.SQL_COLUMN_IGNORE && !this.__m_useBulkOperations)
						continue;

					ColumnInfo ci = __m_batch_columns[i];
					if (!string.IsNullOrEmpty(columnsQuoted))
					{
						columnsQuoted += ", ";
						columnsArg += ", ";
					}

					// An empty quote string leaves the names bare.
					columnsQuoted += string.Format("{1}{0}{1}", ci.Name, quote);
					columnsArg += " ?";
					ci.ParameterIndex = ++paramIdx;
				}

				if (__m_useBulkOperations)
				{
					// The capability probe is best effort. A failed SQLGetInfo leaves info at 0,
					// which only raises the warning below, and the copy continues.
					int info = 0;
					try
					{
						// Test for driver support of bulk updates
						info = __SQLGetInfoInt(__m_connHandle, InfoTypes.SQL_DYNAMIC_CURSOR_ATTRIBUTES1);
					}
					catch (Exception)
					{
					}

					if ((info & (int)BulkAttributes.SQL_CA1_BULK_ADD) == 0)
						__Notify("Driver does not appear to support bulk updates");

					{
						// A keyset-driven cursor, column-wise binding (bind type 0) and lock
						// concurrency are set before the query runs, so that SQLBulkOperations has
						// an updatable rowset to insert through.
						_CheckResult(SQLSetStmtAttrPS(retVal, StatementAttributes.SQL_ATTR_CURSOR_TYPE, new IntPtr((int)CursorTypes.SQL_CURSOR_KEYSET_DRIVEN), 0),
							HandleTypes.SQL_HANDLE_STMT, retVal, () => "Failed to SQLSetStmtAttrPS(SQL_ATTR_CURSOR_TYPE)");

						_CheckResult(SQLSetStmtAttr(retVal, StatementAttributes.SQL_ATTR_ROW_BIND_TYPE, 0, 0),
							HandleTypes.SQL_HANDLE_STMT, retVal, () => "Failed to SQLSetStmtAttr(SQL_ATTR_ROW_BIND_TYPE)");

						_CheckResult(SQLSetStmtAttrPS(retVal, StatementAttributes.SQL_ATTR_CONCURRENCY, new IntPtr((int)Concurency.SQL_CONCUR_LOCK), 0),
							HandleTypes.SQL_HANDLE_STMT, retVal, () => "Failed to SQLSetStmtAttrPS(SQL_ATTR_CONCURRENCY)");
					}

					// The zero-row SELECT of the listed columns opens the cursor that SQL_ADD
					// inserts through; its columns are in __m_batch_columns order.
					string sql = string.Format("SELECT {0} FROM {1} WHERE 1=0", columnsQuoted, DestinationTableName);

					_CheckResult(SQLExecDirect(retVal, sql, Consts.SQL_NTS), HandleTypes.SQL_HANDLE_STMT, retVal, () => string.Format("Failed to query: {0}", sql));
				}
				else // prepare Insert query for un-bulk operations
				{
					// Autocommit is turned off for the whole connection, so the INSERTs stay in
					// one transaction that Dispose commits. Errors from this call are looked up on
					// the statement handle.
					_CheckResult(SQLSetConnectAttr(__m_connHandle, ConnectionAttributes.SQL_AUTOCOMMIT, new IntPtr((int)AutoCommit.SQL_AUTOCOMMIT_OFF), Consts.SQL_NTS),
						HandleTypes.SQL_HANDLE_STMT, retVal, () => "Failed to SQLSetConnectAttr(SQL_AUTOCOMMIT_OFF)");

					string insertSql = string.Format("INSERT INTO {0} ({1}) VALUES({2})", DestinationTableName, columnsQuoted, columnsArg);

					_CheckResult(SQLPrepare(retVal, insertSql, Consts.SQL_NTS), HandleTypes.SQL_HANDLE_STMT, retVal, () => string.Format("Failed to SQLPrepare({0})", insertSql));
					// A boxed zero is pinned so the driver's processed count can be read back
					// through Target after each SQLExecute.
					const int nProcessed = 0;
					__m_batch_rowsProcessed = GCHandle.Alloc(nProcessed, GCHandleType.Pinned);
					// SQL_ATTR_PARAMS_PROCESSED_PTR receives the number of processed parameter sets
					_CheckResult(SQLSetStmtAttrPS(retVal, StatementAttributes.SQL_ATTR_PARAMS_PROCESSED_PTR, __m_batch_rowsProcessed.AddrOfPinnedObject(), 0), HandleTypes.SQL_HANDLE_STMT, retVal, () => "Failed to SQLSetStmtAttrPS(SQL_ATTR_PARAMS_PROCESSED_PTR)");
				}

				// The return code is not checked, so a driver that rejects the timeout still gets
				// a statement.
				SQLSetStmtAttrPS(retVal, StatementAttributes.SQL_ATTR_QUERY_TIMEOUT, new IntPtr(__m_bulkCopyTimeout), 0);

				// One status entry per row of the largest batch. Both add methods let the driver
				// write per-row results here, and no batch exceeds BatchSize rows.
				ushort[] itemStatus = new ushort[__m_batchSize];
				// row status array that is pointed to by SQL_ATTR_ROW_STATUS_PTR or SQL_ATTR_PARAM_STATUS_PTR

				__m_batch_rowStatusH = GCHandle.Alloc(itemStatus, GCHandleType.Pinned);

				// set that pointer
				_CheckResult(SQLSetStmtAttrPS(retVal,
						__m_useBulkOperations ? StatementAttributes.SQL_ATTR_ROW_STATUS_PTR : StatementAttributes.SQL_ATTR_PARAM_STATUS_PTR,
						__m_batch_rowStatusH.AddrOfPinnedObject(), 0),
					HandleTypes.SQL_HANDLE_STMT, retVal,
					__GetLogMessage);
			}
			catch
			{
				SQLCloseCursor(retVal);
				SQLFreeHandle(HandleTypes.SQL_HANDLE_STMT, retVal);
				throw;
			}
			return retVal;
			#endregion
		}

		/// <summary>
		/// Supplies the failure text for the status pointer setup, named after the current mode's
		/// execute call.
		/// </summary>
		private string __GetLogMessage()
		{
			if (__m_useBulkOperations)
				return "Failed to SQLBulkOperations(SQL_ADD)";

			else
				return "Failed to SQLExecute";
		}

		/// <summary>
		/// Executes the prepared INSERT with parameter arrays for batch positions 0 to nBatchRows
		/// and isolates failing rows by re-running sub-ranges. batchIndexes is a work list of
		/// half-open ranges, and __startIdx is the range being run. iErrRow marks a queued
		/// single-row range that tests a suspect row. Once known, isErrAfter records whether the
		/// failing row sits at or after the processed count. Rows found to fail go to ErrorRows,
		/// and the remaining ranges still run.
		/// </summary>
		private void __ADD_NOT_BULK(int nBatchRows)
		{
			List<BatchIndexes> batchIndexes = new List<BatchIndexes>();
			batchIndexes.Add(new BatchIndexes { StartIndex = 0, EndIndex = nBatchRows });

			int __startIdx = 0;
			int? iErrRow = null;
			bool? isErrAfter = null;

			do
			{
				// Pins made for this range, released in finally after its execute.
				ArrayList args = new ArrayList();

				int batchRows = batchIndexes[__startIdx].Rows;
				int startIdx = batchIndexes[__startIdx].StartIndex;
				int endIdx = batchIndexes[__startIdx].EndIndex;

				try
				{
					ResultCodes retCode = ResultCodes.SUCCESS;

					// set number of params in batch that will be executed by SQLExecute()
					retCode = SQLSetStmtAttrPS(__m_batchHandle, StatementAttributes.SQL_ATTR_PARAMSET_SIZE, new IntPtr(batchRows), 0);

					// The parameter set size is the current range's row count, so SQLExecute
					// inserts exactly those rows.
					_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => string.Format("Failed to SQLSetStmtAttrPS(SQL_ATTR_PARAMSET_SIZE):{0}", batchRows));

					IntPtr descApp;
					// Application parameter descriptor, used only to describe NUMERIC parameters.
					retCode = SQLGetStmtAttr(__m_batchHandle, StatementAttributes.SQL_ATTR_APP_PARAM_DESC, out descApp, 0, IntPtr.Zero);
					_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => "Failed to SQLGetStmtAttr(SQL_ATTR_APP_PARAM_DESC)");

					int nColumns = __m_batch_columns.Length;

					for (ushort i = 0; i < nColumns; i++)
					{
						// Unmapped columns have no placeholder in the INSERT and are not bound.
						if (__m_batch_columnsIdx[i] != Consts.SQL_COLUMN_IGNORE)
						{
							ColumnInfo ci = __m_batch_columns[i];

							byte[] arr = __m_batch_const[i];
							IntPtr[] arr2;

							// The full batch binds the shared arrays directly. A sub-range copies
							// its slice into new arrays so that parameter set 1 is row startIdx;
							// slot width is the array length divided by nBatchRows. Example: a
							// 200-row string array of 12000 bytes has 60-byte slots, so range 40
							// to 50 copies 600 bytes from byte 2400 and indicators 40 to 49.
							if (startIdx == 0 && endIdx == nBatchRows)
							{
								arr2 = __m_batch_rowStatus[i];
							}
							else
							{
								int nLen = arr.Length / nBatchRows;
								arr = new byte[batchRows * nLen];
								Array.Copy(__m_batch_const[i], startIdx * nLen, arr, 0, batchRows * nLen);

								arr2 = new IntPtr[batchRows];
								Array.Copy(__m_batch_rowStatus[i], startIdx, arr2, 0, batchRows);
							}

							GCHandle hArray = GCHandle.Alloc(arr, GCHandleType.Pinned);
							args.Add(hArray);
							GCHandle hLenArr = GCHandle.Alloc(arr2, GCHandleType.Pinned);
							args.Add(hLenArr);

							CDataTypes cType = ci.CType;

							// The buffer length per row is the slot width; an empty array, where
							// every value is NULL or empty, uses 1. NUMERIC passes the described
							// precision as the column size instead.
							int nLength = arr.Length == 0 ? 1 : arr.Length / batchRows;

							if (cType == CDataTypes.NUMERIC)
								nLength = ci.DescribedSize;

							// The SQL Server time types are bound as raw binary of the slot size,
							// with the SQL type telling the driver how to read them.
							if (cType == CDataTypes.TIMESTAMPOFFSET || cType == CDataTypes.TIME2)
								cType = CDataTypes.BINARY;

							// The value and indicator pointers refer to the arrays pinned above,
							// which stay pinned until this range's execute finishes.
							retCode = SQLBindParameter(__m_batchHandle, ci.ParameterIndex, ParamDirection.SQL_PARAM_INPUT,
								cType, ci.SqlType, new IntPtr(nLength), ci.DecimalDigits, 
								hArray.AddrOfPinnedObject(), new IntPtr(nLength), hLenArr.AddrOfPinnedObject());

							_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => string.Format("Failed to SQLBindParameter({0},{1},{2},{3})", ci.ParameterIndex, ci.CType, ci.SqlType, nLength));

							// NUMERIC data type contains packed sql decimal, describe it in the application descriptor
							if (cType == CDataTypes.NUMERIC)
							{
								// The data pointer is set last, after type, precision and scale,
								// so the descriptor record is fully described when the pointer is
								// attached.
								retCode = SQLSetDescField(descApp, (short)ci.ParameterIndex, SqlDesc.SQL_DESC_TYPE, new IntPtr((int)CDataTypes.NUMERIC), 0);
								_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => string.Format("Failed to SQLSetDescField({0}, SQL_DESC_TYPE, {1})", ci.ParameterIndex, CDataTypes.NUMERIC));

								retCode = SQLSetDescField(descApp, (short)ci.ParameterIndex, SqlDesc.SQL_DESC_PRECISION, new IntPtr(ci.DescribedSize), 0);
								_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => string.Format("Failed to SQLSetDescField({0}, SQL_DESC_PRECISION, {1})", ci.ParameterIndex, ci.DescribedSize));

								retCode = SQLSetDescField(descApp, (short)ci.ParameterIndex, SqlDesc.SQL_DESC_SCALE, new IntPtr(ci.DecimalDigits), 0);
								_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => string.Format("Failed to SQLSetDescField({0}, SQL_DESC_SCALE, {1})", ci.ParameterIndex, ci.DecimalDigits));

								retCode = SQLSetDescField(descApp, (short)ci.ParameterIndex, SqlDesc.SQL_DESC_DATA_PTR, hArray.AddrOfPinnedObject(), 0);
								_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => string.Format("Failed to SQLSetDescField({0}, SQL_DESC_DATA_PTR)", ci.ParameterIndex));
							}
						}
					}

					SQLFreeHandle(HandleTypes.SQL_HANDLE_DESC, descApp);

					// Runs the INSERT for every parameter set in the range.
					retCode = SQLExecute(__m_batchHandle);

					if (retCode == ResultCodes.ERROR)
					{
						ushort[] batch_rowStatus = (ushort[])__m_batch_rowStatusH.Target;
						// The driver's processed count plus startIdx gives a batch position.
						// Example: a range starting at 0 that stops at its 40th set gives
						// nProcessed 40.
						int nProcessed = (int)__m_batch_rowsProcessed.Target + startIdx;
						ErrorInfo ei = __GetError(HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, 1);
						// bErrorOne is true when the processed count equals the range size and
						// every status entry is SQL_ROW_IGNORE. That case is treated as a
						// statement-level error and reaches _CheckResult, which throws.
						bool bErrorOne = false;
						if (nProcessed == batchRows)
						{
							bErrorOne = true;
							for (int j = 0; j < batchRows && bErrorOne; j++)
								if (batch_rowStatus[j] != (ushort)RowStatus.SQL_ROW_IGNORE)
									bErrorOne = false;
						}

						if (!bErrorOne) // otherwise bad parameters in query: the error is reported below
						{
							// This run was the queued single-row test, and it failed. The row is
							// stored with its position, isErrAfter records whether the processed
							// count pointed at it, and work moves to the next range.
							if (iErrRow.HasValue && __startIdx == iErrRow.Value)
							{
								// the single queued row failed: store its error
								iErrRow = null;
								isErrAfter = startIdx == nProcessed;
								ei.Row = __m_batch_rowStart + startIdx;
								__m_errorRows.Add(ei);
								__startIdx++;
								continue;
							}

							// On the first failure the range is split around the processed count.
							// Example with nBatchRows 100 and nProcessed 40 from the full range:
							// rows 0 to 38 are re-run, and row 39 is queued as the suspect
							// (iErrRow 1). Then row 40 alone and rows 41 to 99 follow, and work
							// restarts at the first range.
							if (!isErrAfter.HasValue)
							{
								// first error: split the batch around the failing position
								batchIndexes = new List<BatchIndexes>();

								if (nProcessed - 1 > startIdx)
									batchIndexes.Add(new BatchIndexes { StartIndex = startIdx, EndIndex = nProcessed - 1 });

								if (nProcessed > startIdx)
								{
									iErrRow = batchIndexes.Count;
									batchIndexes.Add(new BatchIndexes { StartIndex = nProcessed - 1, EndIndex = nProcessed });
								}
								if (nProcessed < nBatchRows)
								{
									iErrRow = iErrRow ?? batchIndexes.Count;
									batchIndexes.Add(new BatchIndexes { StartIndex = nProcessed, EndIndex = nProcessed + 1 });
								}

								if (nProcessed + 1 < nBatchRows)
									batchIndexes.Add(new BatchIndexes { StartIndex = nProcessed + 1, EndIndex = endIdx });

								__startIdx = 0;
								continue;
							}

							// Once isErrAfter is known, the failing row is nProcessed - 1, or
							// nProcessed when the error lies after the count. It is stored, and
							// the work list is rebuilt as the rows before it plus the rows after
							// it up to nBatchRows; reaching nBatchRows ends the loop.
							if (isErrAfter.Value)
								nProcessed++;

							ei.Row = __m_batch_rowStart + nProcessed - 1;
							__m_errorRows.Add(ei);

							if (nProcessed >= nBatchRows)
								break;

							batchIndexes = new List<BatchIndexes>();
							if (nProcessed > startIdx + 1)
								batchIndexes.Add(new BatchIndexes { StartIndex = startIdx, EndIndex = nProcessed - 1 });
							batchIndexes.Add(new BatchIndexes { StartIndex = nProcessed, EndIndex = nBatchRows });

							__startIdx = 0;
							continue;
						}
					}
					else
					{
						// A queued suspect that succeeds shows the failure lies after the
						// processed count, so isErrAfter becomes true; then the next range runs.
						if (iErrRow.HasValue && __startIdx == iErrRow.Value)
						{
							// the queued row succeeded: the error is after it
							isErrAfter = true;
							iErrRow = null;
						}
						__startIdx++;
					}

					// Reached only on success or in the bErrorOne case, which throws; the other
					// error branches continue the loop before this line.
					_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => "Failed to SQLExecute(SQL_ADD)");

					// Rows that the driver marked as errors, while the execute as a whole
					// succeeded with info, are read from the status array.
					if (retCode == ResultCodes.SUCCESS_WITH_INFO)
						__CreateErrors(batchRows);
				}
				finally
				{
					// The pins are released after each execute, so every range binds its arrays
					// again.
					foreach (GCHandle hPin in args)
						hPin.Free();
				}
			}
			while (__startIdx < batchIndexes.Count);
		}

		/// <summary>
		/// Inserts nBatchRows rows in one SQLBulkOperations(SQL_ADD) call through the keyset
		/// cursor, binding every destination column column-wise to its value and indicator arrays.
		/// </summary>
		private void __ADD_BULK(int nBatchRows)
		{
			ArrayList args = new ArrayList();

			try
			{
				// The rowset size tells the driver how many entries of each bound array, and of
				// the status array, to use.
				ResultCodes retCode = SQLSetStmtAttrPS(__m_batchHandle, StatementAttributes.SQL_ATTR_ROW_ARRAY_SIZE, new IntPtr(nBatchRows), 0);

				_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => string.Format("Failed to SQLSetStmtAttrPS(SQL_ATTR_ROW_ARRAY_SIZE) {0}", nBatchRows));

				// Get the application row descriptor handle
				IntPtr hDesc;
				retCode = SQLGetStmtAttr(__m_batchHandle, StatementAttributes.SQL_ATTR_APP_ROW_DESC, out hDesc, 0, IntPtr.Zero);

				_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => "Failed to SQLGetStmtAttr(SQL_ATTR_APP_ROW_DESC)");

				int nColumns = __m_batch_columns.Length;

				for (ushort colIndex = 0; colIndex < nColumns; colIndex++)
				{
					ColumnInfo ci = __m_batch_columns[colIndex];
					byte[] arr = __m_batch_const[colIndex];
					GCHandle hArray = GCHandle.Alloc(arr, GCHandleType.Pinned);
					args.Add(hArray);
					GCHandle hLenArr = GCHandle.Alloc(__m_batch_rowStatus[colIndex], GCHandleType.Pinned);
					args.Add(hLenArr);

					int mapIndex = __m_batch_columnsIdx[colIndex];

					int nLength = 0;
					// Unmapped columns are bound with length 0 and depend on the SQL_COLUMN_IGNORE
					// indicators set by __EnsureBatchBuffer. For mapped columns the length is the
					// array length divided by nBatchRows, or ci.Size for an empty array. Example:
					// 3 string rows in a 120-byte array give 40.
					if (mapIndex != Consts.SQL_COLUMN_IGNORE)
					{
						nLength = arr.Length != 0 ? arr.Length / nBatchRows : ci.Size;
					}

					CDataTypes cType = ci.CType;

					// The SQL Server time types are bound as raw binary, as on the INSERT path.
					if (cType == CDataTypes.TIMESTAMPOFFSET || cType == CDataTypes.TIME2)
						cType = CDataTypes.BINARY;

					retCode = SQLBindCol(__m_batchHandle, (ushort)(1 + colIndex), cType, hArray.AddrOfPinnedObject(), new IntPtr(nLength), hLenArr.AddrOfPinnedObject());

					_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => string.Format("Failed to SQLBindCol({0},{1},{2})", colIndex, cType, nLength));

					// NUMERIC data type contains packed sql decimal, describe it in the application descriptor
					if (mapIndex != Consts.SQL_COLUMN_IGNORE && ci.CType == CDataTypes.NUMERIC)
					{
						// Only mapped NUMERIC columns get descriptor fields, and the precision,
						// scale and data pointer are set after the type.
						retCode = SQLSetDescField(hDesc, (short)(1 + colIndex), SqlDesc.SQL_DESC_TYPE, new IntPtr((int)CDataTypes.NUMERIC), 0);
						_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => string.Format("Failed to SQLSetDescField({0}, SQL_DESC_TYPE, {1})", colIndex, CDataTypes.NUMERIC));

						retCode = SQLSetDescField(hDesc, (short)(1 + colIndex), SqlDesc.SQL_DESC_PRECISION, new IntPtr(ci.DescribedSize), 0);
						_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => string.Format("Failed to SQLSetDescField({0}, SQL_DESC_PRECISION, {1})", colIndex, ci.DescribedSize));

						retCode = SQLSetDescField(hDesc, (short)(1 + colIndex), SqlDesc.SQL_DESC_SCALE, new IntPtr(ci.DecimalDigits), 0);
						_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => string.Format("Failed to SQLSetDescField({0}, SQL_DESC_SCALE, {1})", colIndex, ci.DecimalDigits));

						retCode = SQLSetDescField(hDesc, (short)(1 + colIndex), SqlDesc.SQL_DESC_DATA_PTR, hArray.AddrOfPinnedObject(), 0);
						_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => string.Format("Failed to SQLSetDescField({0}, SQL_DESC_DATA_PTR)", colIndex));
					}
				}

				SQLFreeHandle(HandleTypes.SQL_HANDLE_DESC, hDesc);

				retCode = SQLBulkOperations(__m_batchHandle, BulkOperations.SQL_ADD);
				// For a one-row batch, an ERROR whose status entry says SQL_ROW_ERROR is treated
				// as a row failure, so the row goes to ErrorRows instead of throwing.
				if (retCode == ResultCodes.ERROR && nBatchRows == 1)
				{
					ushort[] u = (ushort[])__m_batch_rowStatusH.Target;
					if (u[0] == (ushort)RowStatus.SQL_ROW_ERROR)
						retCode = ResultCodes.SUCCESS_WITH_INFO;
				}

				_CheckResult(retCode, HandleTypes.SQL_HANDLE_STMT, __m_batchHandle, () => "Failed to SQLBulkOperations(SQL_ADD)");

				if (retCode == ResultCodes.SUCCESS_WITH_INFO)
					__CreateErrors(nBatchRows);
			}
			finally
			{
				foreach (GCHandle hPin in args)
					hPin.Free();
			}
		}

		/// <summary>
		/// "Write" data to OdbcApi buffers. Data is not written immediatelly.
		/// </summary>
		private unsafe void __WriteBatch(int startRow, int batchRows)
		{
			// Fills the bound arrays for buffer rows startRow to startRow + batchRows - 1, where
			// array slot i holds buffer row startRow + i. Each mapped column is dispatched on its
			// C type and checked against its pipeline type. A pair not listed throws
			// UnsupportedInputColumnMapping with the pipeline column name.
			for (int i = __m_batch_columns.Length, j = 0; j < i; j++)
			{
				int mapIndex = __m_batch_columnsIdx[j];

				if (mapIndex != Consts.SQL_COLUMN_IGNORE)
				{
					byte[] arr = __m_batch_const[j];
					// The array is zeroed so that NULL rows, and bytes beyond CopySize, keep
					// nothing from the previous batch.
					if (arr != null)
						Array.Clear(arr, 0, arr.Length);// clear buffer

					IntPtr[] strLen_or_IndPtr = __m_batch_rowStatus[j];
					// m_idxColumn turns the mapping index into the buffer column position used for
					// the descriptor lookup and the BLOB calls.
					int idxMapped = m_idxColumn[mapIndex];
					DTP_BUFFCOL colDescr = __m_colP[idxMapped];
					ColumnInfo ci = __m_batch_columns[j];
					DataType inputType = ci.DataType;
					CDataTypes cType = ci.CType;
					switch (cType)
					{
						// Unsigned 64-bit slots accept any unsigned pipeline integer; __BufCopy
						// copies CopySize bytes into the zeroed 8-byte slot.
						case CDataTypes.UBIGINT:
							if (inputType == DataType.DT_UI8 || inputType == DataType.DT_UI1 || inputType == DataType.DT_UI2 || inputType == DataType.DT_UI4)
								__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
							else
								throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							break;

						case CDataTypes.SBIGINT:
							if (inputType == DataType.DT_I8 || inputType == DataType.DT_I2 || inputType == DataType.DT_I4 || inputType == DataType.DT_I1)
								__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
							else
								throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							break;

						case CDataTypes.LONG:
							if (inputType == DataType.DT_UI4 || inputType == DataType.DT_UI2 || inputType == DataType.DT_UI1)
								__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
							else
								throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							break;

						case CDataTypes.SLONG:
							if (inputType == DataType.DT_I4 || inputType == DataType.DT_I2 || inputType == DataType.DT_I1)
								__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
							else
								throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							break;

						case CDataTypes.SHORT:
							if (inputType == DataType.DT_UI2 || inputType == DataType.DT_UI1)
								__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
							else
								throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							break;

						case CDataTypes.SSHORT:
							if (inputType == DataType.DT_I2 || inputType == DataType.DT_I1)
								__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
							else
								throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							break;

						case CDataTypes.UTINYINT:
							if (inputType == DataType.DT_UI1)
								__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
							else
								throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							break;

						case CDataTypes.TINYINT:
							if (inputType == DataType.DT_I1)
								__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
							else
								throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							break;

						case CDataTypes.DOUBLE:
							if (inputType == DataType.DT_R8)
								__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
							else
								throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							break;

						case CDataTypes.FLOAT:
							if (inputType == DataType.DT_R4)
								__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
							else
								throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							break;

						// DT_CY and DT_DECIMAL are converted into the numeric structure;
						// DT_NUMERIC is copied byte for byte.
						case CDataTypes.NUMERIC:
							switch (inputType)
							{
								case DataType.DT_CY:
									__BufCopyDT_CY(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
									break;
								case DataType.DT_DECIMAL:
									__BufCopyDT_DECIMAL(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows, mapIndex);
									break;
								case DataType.DT_NUMERIC:
									__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
									break;
								default:
									throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							}
							break;

						case CDataTypes.BIT:
							if (inputType == DataType.DT_BOOL)
								__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
							else
								throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							break;

						case CDataTypes.TYPE_DATE:
							switch (inputType)
							{
								case DataType.DT_DBDATE:
									__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
									break;

								default:
									throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							}
							break;

						// DT_DBTIMESTAMP and DT_DBTIMESTAMP2 are copied as they are. DT_DATE (an
						// OLE automation double) and DT_FILETIME are converted to the timestamp
						// structure.
						case CDataTypes.TYPE_TIMESTAMP:
							switch (inputType)
							{
								case DataType.DT_DBTIMESTAMP:
								case DataType.DT_DBTIMESTAMP2:
									__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
									break;

								case DataType.DT_DATE:
									__BufCopyDT_Date(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows, true);
									break;

								case DataType.DT_FILETIME:
									__BufCopyDT_Date(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows, false);
									break;

								default:
									throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							}
							break;

						case CDataTypes.TYPE_TIME:
							if (inputType == DataType.DT_DBTIME)
								__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
							else
								throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							break;

						case CDataTypes.TIME2:
							if (inputType == DataType.DT_DBTIME2)
								__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
							else
								throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							break;

						case CDataTypes.TIMESTAMPOFFSET:
							if (inputType == DataType.DT_DBTIMESTAMPOFFSET)
								__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
							else
								throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							break;

						// DT_STR and DT_TEXT produce a new array per batch, which replaces the
						// stored one. DT_DBTIME2 reaches CHAR when GetCDataType chose time text,
						// and it is written into the fixed slots.
						case CDataTypes.CHAR:
							switch (inputType)
							{
								case DataType.DT_STR:
									__m_batch_const[j] = __BufCopyDT_BYTES(colDescr, ci, strLen_or_IndPtr, startRow, batchRows, false);
									break;

								case DataType.DT_TEXT:
									__m_batch_const[j] = __BufCopyDT_IMAGE(colDescr, ci, idxMapped, strLen_or_IndPtr, startRow, batchRows);
									break;

								case DataType.DT_DBTIME2:
									__BufCopyDT_DBTIME(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
									break;

								default:
									throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							}

							break;

						// DT_WSTR keeps two bytes per character; DT_NTEXT is read as a BLOB.
						case CDataTypes.WCHAR:
							switch (inputType)
							{
								case DataType.DT_WSTR:
									__m_batch_const[j] = __BufCopyDT_BYTES(colDescr, ci, strLen_or_IndPtr, startRow, batchRows, true);
									break;

								case DataType.DT_NTEXT:
									__m_batch_const[j] = __BufCopyDT_IMAGE(colDescr, ci, idxMapped, strLen_or_IndPtr, startRow, batchRows);
									break;

								default:
									throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							}

							break;

						// DT_BYTES uses each value's stored length; DT_IMAGE is read as a BLOB.
						case CDataTypes.BINARY:
							switch (inputType)
							{
								case DataType.DT_BYTES:
									__m_batch_const[j] = __BufCopyDT_TEXT(colDescr, ci, strLen_or_IndPtr, startRow, batchRows);
									break;

								case DataType.DT_IMAGE:
									__m_batch_const[j] = __BufCopyDT_IMAGE(colDescr, ci, idxMapped, strLen_or_IndPtr, startRow, batchRows);
									break;

								default:
									throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							}
							break;

						case CDataTypes.GUID:
							if (inputType == DataType.DT_GUID)
								__BufCopy(colDescr, ci, arr, strLen_or_IndPtr, startRow, batchRows);
							else
								throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedInputColumnMapping_1P, m_indexToName[mapIndex]));
							break;
					}
				}
			}
		}

		/// <summary>
		/// Copies fixed size values from the pipeline buffer as they are
		/// </summary>
		private unsafe void __BufCopy(DTP_BUFFCOL colDescr, ColumnInfo ci, byte[] dstBuffer, IntPtr[] status, int startRow, int batchRows)
		{
			// Copies the first CopySize bytes of each non-NULL value into slot i of ci.Size bytes
			// and sets its indicator to ci.Size; NULL rows only get SQL_NULL_DATA. Example: with
			// 8-byte slots, row startRow + 3 lands at byte 24.
			int dstSize = ci.CopySize;
			for (int i = 0; i < batchRows; i++)
			{
				int row = startRow + i;
				byte* ptr = (byte*)__m_rowP[row];
				if (*(Int32*)(ptr + colDescr.lStatusOffset) == __BufferColumnStatusNull)
				{
					status[i] = __s_nullData;
				}
				else
				{
					status[i] = ci.IntPtrSize;
					// full buffer copy; direction from native dataset to managed DatasetInfo wrapper
					byte* pSource = ptr + colDescr.lOffset;
					int nStart = i * ci.Size;
					fixed (byte* pDest = &dstBuffer[nStart])
						Buffer.MemoryCopy(pSource, pDest, dstSize, dstSize);
				}
			}
		}

		/// <summary>
		/// Convert DT_DECIMAL to packed sql numeric, adjusting scale to the destination column
		/// </summary>
		private unsafe void __BufCopyDT_DECIMAL(DTP_BUFFCOL colDescr, ColumnInfo ci, byte[] dstBuffer, IntPtr[] status, int startRow, int batchRows, int mapIndex)
		{
			// Builds an ODBC numeric structure per row from the fields of the pipeline decimal.
			// The structure is a precision byte, a scale byte, a sign byte (1 positive, 0
			// negative) and a 16-byte little-endian magnitude.
			for (int i = 0; i < batchRows; i++)
			{
				int row = startRow + i;

				byte* ptr = (byte*)__m_rowP[row];

				if (*(Int32*)(ptr + colDescr.lStatusOffset) == __BufferColumnStatusNull)
				{
					status[i] = __s_nullData;
				}
				else
				{
					status[i] = ci.IntPtrSize;
					int nStart = i * ci.Size;

					// DECIMAL layout after the reserved word: scale, sign, Hi32, Lo64
					byte* pSource = ptr + colDescr.lOffset + 2;

					// The precision byte comes from DescribedSize, which is 29 for a DT_DECIMAL
					// source.
					dstBuffer[nStart] = (byte)ci.DescribedSize;
					byte nScale = *pSource;
					dstBuffer[nStart + 1] = nScale;
					// A zero source sign byte means positive and is written as 1; any other value
					// is written as 0.
					dstBuffer[nStart + 2] = pSource[1] == 0 ? (byte)1 : (byte)0;
					// Magnitude bytes 0 to 7 take the 64-bit low part, in two 4-byte copies from
					// offsets 6 and 10. Bytes 8 to 11 take the 32-bit high part from offset 2, and
					// the last 4 bytes stay zero from the clear in __WriteBatch.
					Marshal.Copy(new IntPtr(pSource + 6), dstBuffer, nStart + 3, 4);
					Marshal.Copy(new IntPtr(pSource + 10), dstBuffer, nStart + 7, 4);
					Marshal.Copy(new IntPtr(pSource + 2), dstBuffer, nStart + 11, 4);

					// When the value's scale differs from the destination scale, the scale byte is
					// set to DecimalDigits and NumericScaleChanger.ChangeScale adjusts the
					// magnitude in place. A false result throws OverflowException naming the
					// pipeline column.
					if (nScale != ci.DecimalDigits)
					{
						dstBuffer[nStart + 1] = (byte)ci.DecimalDigits;

						fixed (byte* pDigits = &dstBuffer[nStart + 3])
						{
							if (!NumericScaleChanger.ChangeScale(pDigits, nScale, (byte)ci.DecimalDigits))
								throw new OverflowException(string.Format(Res.DatabaseDestination.DecimalOverflow_1P, m_indexToName[mapIndex]));
						}
					}
				}
			}
		}

		/// <summary>
		/// Convert DT_CY to packed sql numeric with scale 4
		/// </summary>
		private unsafe void __BufCopyDT_CY(DTP_BUFFCOL colDescr, ColumnInfo ci, byte[] dstBuffer, IntPtr[] status, int startRow, int batchRows)
		{
			for (int i = 0; i < batchRows; i++)
			{
				int nRow = startRow + i;

				byte* ptr = (byte*)__m_rowP[nRow];

				if (*(Int32*)(ptr + colDescr.lStatusOffset) == __BufferColumnStatusNull)
				{
					status[i] = __s_nullData;
				}
				else
				{
					status[i] = ci.IntPtrSize;
					int nStart = i * ci.Size;
					// DT_CY is a 64-bit integer scaled by 10,000, written as precision 19 and
					// scale 4. Example: 12.3456 is stored as 123456, giving sign 1 and magnitude
					// 123456; -5 is stored as -50000, giving sign 0 and magnitude 50000.
					long value = *(long*)(ptr + colDescr.lOffset);
					byte nScale = 4;
					dstBuffer[nStart] = 19;
					dstBuffer[nStart + 1] = nScale;
					if (value > 0)
						dstBuffer[nStart + 2] = 1;
					else
					{
						dstBuffer[nStart + 2] = 0;
						value = -value;
					}
					// Eight magnitude bytes are written; the other eight stay zero from the clear
					// in __WriteBatch.
					Marshal.Copy(new IntPtr(&value), dstBuffer, nStart + 3, 8);
				}
			}
		}

		/// <summary>
		/// Convert DT_WSTR or DT_STR to respective target data types: DT_STR, DT_WSTR
		/// </summary>
		/// <returns>data buffer</returns>
		private unsafe byte[] __BufCopyDT_BYTES(DTP_BUFFCOL colDescr, ColumnInfo ci, IntPtr[] status, int startRow, int batchRows, bool isUnicode)
		{
			// Detect source format (single or double byte string) from code page value
			if (!isUnicode)
				isUnicode = colDescr.lCodePage == 1200;// 1200=UTF-16LE, bytes in little endian order

			// calculate max string length in rows
			int nBuffUsed = 0;

			// Works in two passes. First it measures each non-NULL string's byte length up to its
			// terminator, twice the character count for UTF-16, and the longest sets the slot
			// width. Then it fills a rows × width array with one value per slot, without the
			// terminator.
			int[] handleArray = new int[batchRows];

			for (int i = 0; i < batchRows; i++)
			{
				int nRow = startRow + i;

				byte* ptr = (byte*)__m_rowP[nRow];

				if (*(Int32*)(ptr + colDescr.lStatusOffset) == __BufferColumnStatusNull)
				{
					status[i] = __s_nullData;
				}
				else
				{
					int nUsed;

					if (isUnicode)
					{
						char* pWstr = (char*)(ptr + colDescr.lOffset);
						nUsed = 2 * UtilsDB.wcslen(pWstr);
					}
					else
					{
						// single byte string
						nUsed = UtilsDB.strlen(ptr + colDescr.lOffset);
					}

					// The indicator holds the byte length, so trailing slot bytes are not sent.
					// Example: "ab", "hello" and NULL as single-byte text give lengths 2 and 5
					// plus SQL_NULL_DATA, 5-byte slots and a 15-byte array.
					handleArray[i] = nUsed;
					nBuffUsed = Math.Max(nBuffUsed, nUsed);
					status[i] = new IntPtr(nUsed);
				}
			}

			// When every row is NULL or empty the array is empty, and the bind code falls back to
			// a length of 1 or to ci.Size.
			byte[] bArray = new byte[nBuffUsed * batchRows];
			for (int i = 0; i < batchRows; i++)
			{
				int nUsed = handleArray[i];

				if (nUsed != 0)
				{
					int nRow = startRow + i;
					byte* ptr = (byte*)__m_rowP[nRow];
					byte* pSource = ptr + colDescr.lOffset;

					fixed (byte* pDest2 = &bArray[nBuffUsed * i])
						Buffer.MemoryCopy(pSource, pDest2, nUsed, nUsed);
				}
			}

			return bArray;
		}

		/// <summary>
		/// Copy DT_BYTES sources, using the stored length of each value
		/// </summary>
		private unsafe byte[] __BufCopyDT_TEXT(DTP_BUFFCOL colDescr, ColumnInfo ci, IntPtr[] status, int startRow, int batchRows)
		{
			int nBuffUsed = 0;
			int[] handleArray = new int[batchRows];
			for (int i = 0; i < batchRows; i++)
			{
				int nRow = startRow + i;

				byte* ptr = (byte*)__m_rowP[nRow];

				if (*(Int32*)(ptr + colDescr.lStatusOffset) == __BufferColumnStatusNull)
				{
					status[i] = __s_nullData;
				}
				else
				{
					// Get actual source length
					int nLength;

					// A value with a length field uses that length, capped at the column maximum.
					// A column without one (negative offset) is fixed length and uses the maximum.
					if (colDescr.lLengthOffset >= 0)
					{
						nLength = *(Int32*)(ptr + colDescr.lLengthOffset);

						if (nLength > colDescr.lMaxLength)
							nLength = colDescr.lMaxLength;
					}
					else // fixed length buffer, no length value stored
						nLength = colDescr.lMaxLength;

					handleArray[i] = nLength;

					nBuffUsed = Math.Max(nBuffUsed, nLength);

					status[i] = new IntPtr(nLength);
				}
			}

			// Slots are as wide as the longest value, filled as in __BufCopyDT_BYTES.
			byte[] bArray = new byte[nBuffUsed * batchRows];

			for (int i = 0; i < batchRows; i++)
			{
				int nLength = handleArray[i];
				if (nLength != 0)
				{
					int nRow = startRow + i;
					byte* ptr = (byte*)__m_rowP[nRow];
					byte* pSource = ptr + colDescr.lOffset;

					fixed (byte* pDest2 = &bArray[nBuffUsed * i])
						Buffer.MemoryCopy(pSource, pDest2, nLength, nLength);
				}
			}
			return bArray;
		}

		/// <summary>
		/// Copy BLOB sources (DT_TEXT, DT_NTEXT, DT_IMAGE)
		/// </summary>
		private unsafe byte[] __BufCopyDT_IMAGE(DTP_BUFFCOL colDescr, ColumnInfo ci, int colIndex, IntPtr[] status, int startRow, int batchRows)
		{
			// BLOB columns are not stored in the row, so lengths come from GetBLOBLength and data
			// from GetBLOBData, both by row and buffer column index.
			uint nMaxLength = 0;
			uint[] len = new uint[batchRows];
			for (int i = 0; i < batchRows; i++)
			{
				int nRow = startRow + i;
				byte* pByte = (byte*)__m_rowP[nRow];

				if (*(Int32*)(pByte + colDescr.lStatusOffset) == __BufferColumnStatusNull)
				{
					status[i] = __s_nullData;
					continue;
				}

				// Find out real length of data stored
				uint nRealLength;
				__m_bufferR.GetBLOBLength(nRow, colIndex, out nRealLength);

				status[i] = new IntPtr(nRealLength);
				nMaxLength = Math.Max(nRealLength, nMaxLength);

				len[i] = nRealLength;
			}
			// The slot width is the longest length, and the product is computed as a long.
			// Example: lengths 100, NULL and 4000 give a 12000-byte array; NULL and empty rows
			// leave zeroed slots.
			byte[] buffer = new byte[nMaxLength * (long)batchRows];
			for (int i = 0; i < batchRows; i++)
			{
				uint nRealLength = len[i];
				if (nRealLength == 0)
					continue;

				int nRow = startRow + i;
				uint bytesRead;
				// Each value is read from offset 0 straight into its pinned slot.
				fixed (byte* pDest = &(buffer[nMaxLength * (long)i]))
					__m_bufferR.GetBLOBData(nRow, colIndex, 0, pDest, nRealLength, out bytesRead);
			}
			return buffer;
		}

		/// <summary>
		/// Converts DT_DATE (an OLE automation double, when isOLE is set) or DT_FILETIME (read as a
		/// UTC file time) into the timestamp structure, one ci.Size slot per row.
		/// </summary>
		private unsafe void __BufCopyDT_Date(DTP_BUFFCOL colDescr, ColumnInfo ci, byte[] dstBuffer, IntPtr[] status, int startRow, int batchRows, bool isOLE)
		{
			for (int i = 0; i < batchRows; i++)
			{
				int nRow = startRow + i;

				byte* ptr = (byte*)__m_rowP[nRow];

				if (*(Int32*)(ptr + colDescr.lStatusOffset) == __BufferColumnStatusNull)
				{
					status[i] = __s_nullData;
				}
				else
				{
					status[i] = ci.IntPtrSize;
					void* pSource = ptr + colDescr.lOffset;
					int nArrPos = i * ci.Size;
					DateTime srDate;

					if (isOLE)
						srDate = DateTime.FromOADate(*(double*)pSource);
					else
						srDate = DateTime.FromFileTimeUtc(Marshal.ReadInt64((IntPtr)pSource));

					// fraction is in nanoseconds: the ticks within the second times 100. Example:
					// 0.1234567 s is 1234567 ticks, giving 123456700.
					DTP_DBTIMESTAMP2 dtTime = new DTP_DBTIMESTAMP2()
					{
						year = (short)srDate.Year,
						month = (ushort)srDate.Month,
						day = (ushort)srDate.Day,
						hour = (ushort)srDate.Hour,
						minute = (ushort)srDate.Minute,
						second = (ushort)srDate.Second,
						fraction = (uint)((srDate.Ticks % 10000000) * 100)
					};

					// Copies ci.Size bytes of the structure, which is 16 for TYPE_TIMESTAMP.
					fixed (byte* pDest = &dstBuffer[nArrPos])
						Buffer.MemoryCopy(&dtTime, pDest, ci.Size, ci.Size);
				}
			}
		}

		/// <summary>
		/// Writes each DT_DBTIME2 value as text into fixed CHAR slots, for drivers where
		/// GetCDataType chose time text.
		/// </summary>
		private unsafe void __BufCopyDT_DBTIME(DTP_BUFFCOL colDescr, ColumnInfo ci, byte[] dstBuffer, IntPtr[] status, int startRow, int batchRows)
		{
			for (int i = 0; i < batchRows; i++)
			{
				int nRow = startRow + i;

				byte* ptr = (byte*)__m_rowP[nRow];

				if (*(Int32*)(ptr + colDescr.lStatusOffset) == __BufferColumnStatusNull)
				{
					status[i] = __s_nullData;
				}
				else
				{
					status[i] = ci.IntPtrSize;
					int nArrPos = i * ci.Size;

					DTP_DBTIME2* pRec = (DTP_DBTIME2*)(ptr + colDescr.lOffset);

					__Time2ToString(*pRec, dstBuffer, nArrPos);
				}
			}
		}

		private void __Time2ToString(DTP_DBTIME2 time2, byte[] dstBuffer, int nArrPos)
		{
			// The seven-digit fraction loses its trailing zeros but keeps at least one digit.
			// Example: 9:05:03 with fraction 1230000 gives "09:05:03.123", and fraction 0 gives
			// "09:05:03.0".
			string time2Fraction = time2.fraction.ToString("0000000").TrimEnd('0');
			if (time2Fraction.Length == 0)
				time2Fraction = "0";

			string time2Str = string.Format("{0:00}:{1:00}:{2:00}.{3}", time2.hour, time2.minute, time2.second, time2Fraction);

			byte[] tmpArr = System.Text.Encoding.ASCII.GetBytes(time2Str);

			// The ASCII bytes go to the start of the slot with no terminator. The rest of the slot
			// stays zero from the clear, and the caller sets the indicator to the full slot size.
			Buffer.BlockCopy(tmpArr, 0, dstBuffer, nArrPos, tmpArr.Length);
		}
		#endregion Members

		#region Types

		public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

		/// <summary>
		/// Half-open range of batch positions, from StartIndex up to but not including EndIndex,
		/// used by __ADD_NOT_BULK. Rows is the count; for example, 39 to 40 gives 1.
		/// </summary>
		public sealed class BatchIndexes
		{
			public int StartIndex { get; set; }

			public int EndIndex { get; set; }

			public int Rows => EndIndex - StartIndex;
		}

		/// <summary>
		/// Per destination column description, filled in stages. LoadColumnsInfo sets the name,
		/// described size, digits, SQL type and flags, and GetSqlType replaces the SQL type from
		/// the pipeline type for mapped columns. GetCDataType sets CType and Size, __Initialize
		/// adds IntPtrSize and CopySize, and __InitBatchHandle sets ParameterIndex.
		/// </summary>
		public sealed class ColumnInfo
		{
			public DataTypes SqlType;
			/// <summary>
			/// Bytes per row slot in the bound arrays.
			/// </summary>
			public int Size;
			/// <summary>
			/// Precision for numeric types, or the length for character and binary types.
			/// </summary>
			public int DescribedSize;
			public short DecimalDigits;
			public IntPtr IntPtrSize;
			public bool IsMoney;
			public bool IsUnsigned;
			public DataType DataType;
			/// <summary>
			/// Bytes __BufCopy copies per value, never more than Size.
			/// </summary>
			public int CopySize;
			/// <summary>
			/// 1-based placeholder number in the prepared INSERT.
			/// </summary>
			public ushort ParameterIndex;
			public string Name = string.Empty;
			public CDataTypes CType = CDataTypes.DEFAULT;

			/// <summary>
			/// Derives the ODBC SQL type from the pipeline column type.
			/// </summary>
			public void GetSqlType(DatabaseDetermine dbDetermine, DataType dataType, int length, int precision, int scale)
			{
				// DataType is kept for __WriteBatch's dispatch. A pipeline type not listed below
				// leaves the described SQL type in place.
				DataType = dataType;

				switch (dataType)
				{
					case DataType.DT_UI1:
						SqlType = DataTypes.TINYINT;
						IsUnsigned = true;
						break;

					case DataType.DT_I1:
						SqlType = DataTypes.TINYINT;
						IsUnsigned = false;
						break;

					case DataType.DT_UI2:
						SqlType = DataTypes.SMALLINT;
						IsUnsigned = true;
						break;

					case DataType.DT_I2:
						SqlType = DataTypes.SMALLINT;
						IsUnsigned = false;
						break;

					case DataType.DT_UI4:
						SqlType = DataTypes.INTEGER;
						IsUnsigned = true;
						break;

					case DataType.DT_I4:
						SqlType = DataTypes.INTEGER;
						IsUnsigned = false;
						break;

					case DataType.DT_UI8:
						SqlType = DataTypes.BIGINT;
						IsUnsigned = true;
						break;

					case DataType.DT_I8:
						SqlType = DataTypes.BIGINT;
						IsUnsigned = false;
						break;

					case DataType.DT_R4:
						SqlType = DataTypes.REAL;
						break;

					case DataType.DT_R8:
						SqlType = DataTypes.FLOAT;
						break;

					// Currency maps to numeric precision 19 and scale 4, matching what
					// __BufCopyDT_CY writes.
					case DataType.DT_CY:
						SqlType = DataTypes.NUMERIC;
						DescribedSize = 19;
						DecimalDigits = 4;
						break;

					case DataType.DT_DECIMAL:
						SqlType = DataTypes.NUMERIC;
						// DT_DECIMAL gets precision 29 and the pipeline scale.
						DescribedSize = 29;
						DecimalDigits = (short)scale;
						break;

					case DataType.DT_NUMERIC:
						SqlType = DataTypes.NUMERIC;
						DescribedSize = precision;
						DecimalDigits = (short)scale;
						break;

					case DataType.DT_BOOL:
						SqlType = DataTypes.BIT;
						break;

					case DataType.DT_DBDATE:
						SqlType = DataTypes.TYPE_DATE;
						break;

					// DT_FILETIME and DT_DBTIMESTAMP use 3 fractional digits; DT_DATE uses 7.
					case DataType.DT_FILETIME:
					case DataType.DT_DBTIMESTAMP:
						SqlType = DataTypes.TYPE_TIMESTAMP;
						DecimalDigits = 3;
						break;

					case DataType.DT_DATE:
						SqlType = DataTypes.TYPE_TIMESTAMP;
						DecimalDigits = 7;
						break;

					case DataType.DT_DBTIME:
						SqlType = DataTypes.TYPE_TIME;
						break;

					// On SQL Server the extended time type is used. Elsewhere it is TYPE_TIME with
					// a scale, which GetCDataType sends as text.
					case DataType.DT_DBTIME2:
						if (dbDetermine.Odbc.IsSqlServer)
							SqlType = DataTypes.SS_TIME2;
						else
							SqlType = DataTypes.TYPE_TIME;
						DecimalDigits = (short)scale;
						break;

					case DataType.DT_DBTIMESTAMP2:
						SqlType = DataTypes.TYPE_TIMESTAMP;
						DecimalDigits = (short)scale;
						break;

					case DataType.DT_DBTIMESTAMPOFFSET:
						SqlType = DataTypes.SS_TIMESTAMPOFFSET;
						DecimalDigits = (short)scale;
						break;

					// Size is set to the character length here; GetCDataType doubles it for wide
					// types.
					case DataType.DT_STR:
					case DataType.DT_TEXT:
						SqlType = DataTypes.VARCHAR;
						DescribedSize = length;
						Size = length;
						break;

					case DataType.DT_WSTR:
					case DataType.DT_NTEXT:
						SqlType = DataTypes.WVARCHAR;
						DescribedSize = length;
						Size = length;
						break;

					case DataType.DT_BYTES:
					case DataType.DT_IMAGE:
						SqlType = DataTypes.BINARY;
						DescribedSize = length;
						Size = length;
						break;

					case DataType.DT_GUID:
						SqlType = DataTypes.GUID;
						break;
				}
			}

			/// <summary>
			/// Derives the ODBC C type and buffer element size from the SQL type.
			/// </summary>
			public void GetCDataType()
			{
				// Fixes the C type and slot size for each SQL type. Character and binary types
				// keep the Size already set, either from GetSqlType or 0 for an unmapped column.
				// Example: WVARCHAR of length 50 gives WCHAR with 100 bytes.
				DataTypes sqlType = SqlType;
				CDataTypes cType = CDataTypes.DEFAULT;
				int size = Size;

				switch (sqlType)
				{
					case DataTypes.TYPE_DATE:
						cType = CDataTypes.TYPE_DATE;
						size = 6;
						break;

					case DataTypes.TYPE_TIME:
						// A time with fractional digits is sent as CHAR text of 9 + digits bytes;
						// for example, 3 digits give 12 bytes for "hh:mm:ss.fff".
						if (DecimalDigits > 0)
						{
							cType = CDataTypes.CHAR;
							size = 9 + DecimalDigits;
						}
						else
						{
							cType = CDataTypes.TYPE_TIME;
							size = 6;
						}
						break;

					case DataTypes.TYPE_TIMESTAMP:
						cType = CDataTypes.TYPE_TIMESTAMP;
						size = 16;
						break;

					case DataTypes.TIMESTAMP:
						cType = CDataTypes.TIMESTAMP;
						size = 16;
						break;

					case DataTypes.BINARY:
						cType = CDataTypes.BINARY;
						break;

					case DataTypes.BIT:
						cType = CDataTypes.BIT;
						size = 1;
						break;

					case DataTypes.GUID:
						cType = CDataTypes.GUID;
						size = 16;
						break;

					case DataTypes.LONGVARCHAR:
					case DataTypes.CHAR:
					case DataTypes.VARCHAR:
						cType = CDataTypes.CHAR;
						break;

					case DataTypes.WLONGVARCHAR:
					case DataTypes.WVARCHAR:
					case DataTypes.WCHAR:
						cType = CDataTypes.WCHAR;
						size *= 2;
						break;

					case DataTypes.LONGVARBINARY:
					case DataTypes.VARBINARY:
						cType = CDataTypes.BINARY;
						break;

					// Numeric slots are 19 bytes: precision, scale and sign bytes followed by 16
					// magnitude bytes.
					case DataTypes.NUMERIC:
					case DataTypes.DECIMAL:
						cType = CDataTypes.NUMERIC;
						size = 19;
						break;

					case DataTypes.FLOAT:
					case DataTypes.DOUBLE:
						cType = CDataTypes.DOUBLE;
						size = 8;
						break;

					case DataTypes.REAL:
						cType = CDataTypes.FLOAT;
						size = 4;
						break;

					case DataTypes.BIGINT:
						cType = IsUnsigned ? CDataTypes.UBIGINT : CDataTypes.SBIGINT;
						size = 8;
						break;

					case DataTypes.INTEGER:
						cType = IsUnsigned ? CDataTypes.LONG : CDataTypes.SLONG;
						size = 4;
						break;

					case DataTypes.SMALLINT:
						cType = IsUnsigned ? CDataTypes.SHORT : CDataTypes.SSHORT;
						size = 2;
						break;

					case DataTypes.TINYINT:
						cType = IsUnsigned ? CDataTypes.UTINYINT : CDataTypes.TINYINT;
						size = 1;
						break;

					case DataTypes.SS_TIME2:
						cType = CDataTypes.TIME2;
						size = 12;
						break;

					case DataTypes.SS_TIMESTAMPOFFSET:
						cType = CDataTypes.TIMESTAMPOFFSET;
						size = 20;
						break;

					case DataTypes.SS_VARIANT:
						cType = CDataTypes.WCHAR;
						break;

					case DataTypes.SS_XML:
						cType = CDataTypes.WCHAR;
						break;

					// Any other SQL type throws, SS_UDT and SS_UTCDATETIME included. Unmapped
					// columns pass through here too, so such a destination column stops
					// __Initialize even when nothing maps to it.
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, sqlType));
				}

				CType = cType;
				Size = size;
			}

			/// <summary>
			/// Returns the pipeline data type matching the ODBC column.
			/// </summary>
			public DataType GetSSISDataType(DatabaseDetermine dbDetermine, int codePage, out int length, out int precision, out int scale, out int outCodePage)
			{
				// Maps a described column back to a pipeline type. It fills only the outputs that
				// type needs and leaves the rest at 0.
				length = 0;
				precision = 0;
				scale = 0;
				outCodePage = 0;

				switch (SqlType)
				{
					case DataTypes.TINYINT:
						if (!IsUnsigned)
							return DataType.DT_I1;
						return DataType.DT_UI1;

					case DataTypes.SMALLINT:
						if (!IsUnsigned)
							return DataType.DT_I2;
						return DataType.DT_UI2;

					case DataTypes.INTEGER:
						if (!IsUnsigned)
							return DataType.DT_I4;
						return DataType.DT_UI4;

					case DataTypes.BIGINT:
						if (!IsUnsigned)
							return DataType.DT_I8;
						return DataType.DT_UI8;

					case DataTypes.REAL:
						if (IsMoney)
							return DataType.DT_CY;
						return DataType.DT_R4;

					case DataTypes.FLOAT:
					case DataTypes.DOUBLE:
						// Money in a floating column becomes DT_CY, except when
						// dbDetermine.Odbc.IsPostgre is true; then it becomes a 30-character
						// DT_STR in the given code page.
						if (IsMoney)
						{
							if (dbDetermine.Odbc.IsPostgre)
							{
								length = 30;
								outCodePage = codePage;
								return DataType.DT_STR;
							}
							return DataType.DT_CY;
						}
						return DataType.DT_R8;

					case DataTypes.DECIMAL:
					case DataTypes.NUMERIC:
						if (IsMoney)
							return DataType.DT_CY;
						precision = DescribedSize;
						scale = DecimalDigits;
						return DataType.DT_NUMERIC;

					case DataTypes.BIT:
						return DataType.DT_BOOL;

					case DataTypes.TYPE_DATE:
						return DataType.DT_DBDATE;

					// More than 3 fractional digits needs DT_DBTIMESTAMP2, which carries a scale.
					case DataTypes.TYPE_TIMESTAMP:
						if (DecimalDigits > 3)
						{
							scale = DecimalDigits;
							return DataType.DT_DBTIMESTAMP2;
						}
						return DataType.DT_DBTIMESTAMP;

					case DataTypes.TYPE_TIME:
						if (DecimalDigits > 0)
						{
							scale = DecimalDigits;
							return DataType.DT_DBTIME2;
						}
						return DataType.DT_DBTIME;

					case DataTypes.SS_TIME2:
						scale = DecimalDigits;
						return DataType.DT_DBTIME2;

					case DataTypes.SS_TIMESTAMPOFFSET:
						scale = DecimalDigits;
						return DataType.DT_DBTIMESTAMPOFFSET;

					case DataTypes.CHAR:
					case DataTypes.VARCHAR:
						outCodePage = codePage;
						// A size of 0 or above 8000 means an unbounded column and maps to DT_TEXT;
						// for example, VARCHAR(255) gives DT_STR of length 255.
						if (DescribedSize == 0 || DescribedSize > 8000)
							return DataType.DT_TEXT;
						length = DescribedSize;
						return DataType.DT_STR;

					case DataTypes.LONGVARCHAR:
						outCodePage = codePage;
						return DataType.DT_TEXT;

					case DataTypes.WVARCHAR:
					case DataTypes.WCHAR:
						// The wide limit is 4000 characters, matching the 8000-byte limit for
						// narrow text.
						if (DescribedSize == 0 || DescribedSize > 4000)
							return DataType.DT_NTEXT;
						length = DescribedSize;
						return DataType.DT_WSTR;

					case DataTypes.SS_XML:
					case DataTypes.SS_VARIANT:
					case DataTypes.WLONGVARCHAR:
						return DataType.DT_NTEXT;

					case DataTypes.VARBINARY:
					case DataTypes.BINARY:
						if (DescribedSize == 0 || DescribedSize > 8000)
							return DataType.DT_IMAGE;
						length = DescribedSize;
						return DataType.DT_BYTES;

					case DataTypes.LONGVARBINARY:
						return DataType.DT_IMAGE;

					case DataTypes.GUID:
						return DataType.DT_GUID;

					// Types without a mapping give DT_EMPTY.
					default:
						return DataType.DT_EMPTY;
				}
			}

			/// <summary>
			/// Signed and unsigned variants share an info type. DT_DBTIME2, DT_DBTIMESTAMPOFFSET
			/// and other unlisted types return null, which sends CanConvert to its bind test.
			/// </summary>
			public static InfoTypes? GetConvertInfoType(DataType dataType)
			{
				switch (dataType)
				{
					case DataType.DT_I1:
					case DataType.DT_UI1:
						return InfoTypes.SQL_CONVERT_TINYINT;

					case DataType.DT_I2:
					case DataType.DT_UI2:
						return InfoTypes.SQL_CONVERT_SMALLINT;

					case DataType.DT_I4:
					case DataType.DT_UI4:
						return InfoTypes.SQL_CONVERT_INTEGER;

					case DataType.DT_I8:
					case DataType.DT_UI8:
						return InfoTypes.SQL_CONVERT_BIGINT;

					case DataType.DT_R4:
						return InfoTypes.SQL_CONVERT_REAL;

					case DataType.DT_R8:
						return InfoTypes.SQL_CONVERT_FLOAT;

					case DataType.DT_CY:
					case DataType.DT_DECIMAL:
					case DataType.DT_NUMERIC:
						return InfoTypes.SQL_CONVERT_NUMERIC;

					case DataType.DT_BOOL:
						return InfoTypes.SQL_CONVERT_BIT;

					case DataType.DT_DBDATE:
						return InfoTypes.SQL_CONVERT_DATE;

					case DataType.DT_DBTIME:
						return InfoTypes.SQL_CONVERT_TIME;

					case DataType.DT_DATE:
					case DataType.DT_FILETIME:
					case DataType.DT_DBTIMESTAMP:
					case DataType.DT_DBTIMESTAMP2:
						return InfoTypes.SQL_CONVERT_TIMESTAMP;

					case DataType.DT_STR:
					case DataType.DT_TEXT:
						return InfoTypes.SQL_CONVERT_VARCHAR;

					case DataType.DT_WSTR:
					case DataType.DT_NTEXT:
						return InfoTypes.SQL_CONVERT_WVARCHAR;

					case DataType.DT_BYTES:
					case DataType.DT_IMAGE:
						return InfoTypes.SQL_CONVERT_BINARY;

					case DataType.DT_GUID:
						return InfoTypes.SQL_CONVERT_GUID;

					default:
						return null;
				}
			}

			/// <summary>
			/// Gives the SqlCvt bit for a destination pipeline type; null makes CanConvert return
			/// false.
			/// </summary>
			public static SqlCvt? GetConvertCvtMask(DataType dataType)
			{
				switch (dataType)
				{
					case DataType.DT_I1:
					case DataType.DT_UI1:
						return SqlCvt.SQL_CVT_TINYINT;

					case DataType.DT_I2:
					case DataType.DT_UI2:
						return SqlCvt.SQL_CVT_SMALLINT;

					case DataType.DT_I4:
					case DataType.DT_UI4:
						return SqlCvt.SQL_CVT_INTEGER;

					case DataType.DT_I8:
					case DataType.DT_UI8:
						return SqlCvt.SQL_CVT_BIGINT;

					case DataType.DT_R4:
						return SqlCvt.SQL_CVT_REAL;

					case DataType.DT_R8:
						return SqlCvt.SQL_CVT_FLOAT;

					case DataType.DT_CY:
					case DataType.DT_DECIMAL:
					case DataType.DT_NUMERIC:
						return SqlCvt.SQL_CVT_NUMERIC;

					case DataType.DT_BOOL:
						return SqlCvt.SQL_CVT_BIT;

					case DataType.DT_DBDATE:
						return SqlCvt.SQL_CVT_DATE;

					case DataType.DT_DBTIME:
						return SqlCvt.SQL_CVT_TIME;

					case DataType.DT_DATE:
					case DataType.DT_FILETIME:
					case DataType.DT_DBTIMESTAMP:
					case DataType.DT_DBTIMESTAMP2:
						return SqlCvt.SQL_CVT_TIMESTAMP;

					case DataType.DT_STR:
					case DataType.DT_TEXT:
						return SqlCvt.SQL_CVT_VARCHAR;

					case DataType.DT_WSTR:
					case DataType.DT_NTEXT:
						return SqlCvt.SQL_CVT_WVARCHAR;

					case DataType.DT_BYTES:
					case DataType.DT_IMAGE:
						return SqlCvt.SQL_CVT_BINARY;

					case DataType.DT_GUID:
						return SqlCvt.SQL_CVT_GUID;

					default:
						return null;
				}
			}
		}

		/// <summary>
		/// Source and destination are each given either by ordinal or by name. Setting one clears
		/// the other, with -1 and null meaning unset.
		/// </summary>
		public sealed class ColumnMapping : IComparable
		{
			private string __m_destinationColumn;
			private int __m_destinationOrdinal;
			private string __m_sourceColumn;
			private int __m_sourceOrdinal;

			public ColumnMapping()
			{
				__m_sourceOrdinal = -1;
				__m_destinationOrdinal = -1;
			}

			public ColumnMapping(int sourceOrdinal, int destinationOrdinal)
			{
				// Negative ordinals throw IndexOutOfRangeException from every constructor and
				// setter that takes an ordinal.
				if (sourceOrdinal < 0 || destinationOrdinal < 0)
					__ThrowInvalidOrdinal();

				__m_sourceOrdinal = sourceOrdinal;
				__m_destinationOrdinal = destinationOrdinal;
			}

			public ColumnMapping(int sourceOrdinal, string destinationColumn)
			{
				if (sourceOrdinal < 0)
					__ThrowInvalidOrdinal();

				__m_sourceOrdinal = sourceOrdinal;
				__m_destinationColumn = destinationColumn;
				__m_destinationOrdinal = -1;
			}

			public ColumnMapping(string sourceColumn, int destinationOrdinal)
			{
				if (destinationOrdinal < 0)
					__ThrowInvalidOrdinal();

				__m_sourceColumn = sourceColumn;
				__m_destinationOrdinal = destinationOrdinal;
				__m_sourceOrdinal = -1;
			}

			public ColumnMapping(string sourceColumn, string destinationColumn)
			{
				__m_sourceColumn = sourceColumn;
				__m_destinationColumn = destinationColumn;
				__m_sourceOrdinal = -1;
				__m_destinationOrdinal = -1;
			}

			public int CompareTo(object obj)
			{
				// Orders by source ordinal only, so unset ordinals (-1) sort first.
				if (!(obj is ColumnMapping))
					throw new InvalidOperationException(string.Format("Object is not of type {0}.", "ColumnMapping"));

				ColumnMapping other = (ColumnMapping)obj;
				return __m_sourceOrdinal.CompareTo(other.__m_sourceOrdinal);
			}

			public string DestinationColumn
			{
				get
				{
					// Unset names read as empty strings, so the comparison in __GetColumnsMapping
					// never receives null.
					if (__m_destinationColumn == null)
						return string.Empty;

					return __m_destinationColumn;
				}
				set
				{
					__m_destinationOrdinal = -1;
					__m_destinationColumn = value;
				}
			}

			public int DestinationOrdinal
			{
				get => __m_destinationOrdinal;
				set
				{
					if (value < 0)
						__ThrowInvalidOrdinal();

					__m_destinationColumn = null;
					__m_destinationOrdinal = value;
				}
			}

			public string SourceColumn
			{
				get
				{
					if (__m_sourceColumn == null)
						return string.Empty;

					return __m_sourceColumn;
				}
				set
				{
					__m_sourceOrdinal = -1;
					__m_sourceColumn = value;
				}
			}

			public int SourceOrdinal
			{
				get => __m_sourceOrdinal;
				set
				{
					if (value < 0)
						__ThrowInvalidOrdinal();

					__m_sourceColumn = null;
					__m_sourceOrdinal = value;
				}
			}

			private void __ThrowInvalidOrdinal()
			{
				throw new IndexOutOfRangeException("Column ordinal must not be negative.");
			}
		}

		/// <summary>
		/// Only OdbcBulkCopy creates the collection. Add appends without checks, so duplicates are
		/// allowed and the last mapping to a destination column wins.
		/// </summary>
		public sealed class ColumnMappingCollection : CollectionBase
		{
			internal ColumnMappingCollection()
			{
			}

			public ColumnMapping Add(ColumnMapping mapping)
			{
				InnerList.Add(mapping);
				return mapping;
			}

			public ColumnMapping Add(int sourceOrdinal, int destinationOrdinal)
			{
				ColumnMapping mapping = new ColumnMapping(sourceOrdinal, destinationOrdinal);
				return Add(mapping);
			}

			public ColumnMapping Add(int sourceOrdinal, string destinationColumn)
			{
				ColumnMapping mapping = new ColumnMapping(sourceOrdinal, destinationColumn);
				return Add(mapping);
			}

			public ColumnMapping Add(string sourceColumn, int destinationOrdinal)
			{
				ColumnMapping mapping = new ColumnMapping(sourceColumn, destinationOrdinal);
				return Add(mapping);
			}

			public ColumnMapping Add(string sourceColumn, string destinationColumn)
			{
				ColumnMapping mapping = new ColumnMapping(sourceColumn, destinationColumn);
				return Add(mapping);
			}

			public bool Contains(ColumnMapping mapping)
			{
				return InnerList.IndexOf(mapping) != -1;
			}

			public void CopyTo(ColumnMapping[] array, int index)
			{
				InnerList.CopyTo(array, index);
			}

			public int IndexOf(ColumnMapping mapping)
			{
				return InnerList.IndexOf(mapping);
			}

			public void Insert(int index, ColumnMapping mapping)
			{
				InnerList.Insert(index, mapping);
			}

			public void Remove(ColumnMapping mapping)
			{
				InnerList.Remove(mapping);
			}

			public ColumnMapping this[int index]
			{
				// The indexer goes through List, which runs CollectionBase's validation hooks,
				// while Add and Insert use InnerList directly.
				get => (ColumnMapping)List[index];
				set => List[index] = value;
			}
		}

		public sealed class ErrorEventArgs : EventArgs
		{
			private ErrorInfo __m_error;

			public ErrorEventArgs(ErrorInfo error)
			{
				__m_error = error;
			}

			public ErrorInfo Error => __m_error;
		}

		/// <summary>
		/// Row and NativeError start at -1. The copy code sets Row to the failing row's position.
		/// </summary>
		public sealed class ErrorInfo
		{
			private string __m_message;
			private string __m_state;
			private string __m_columnMessage;
			private int __m_nativeError = -1;
			private int __m_row = -1;

			public ErrorInfo(string message, string state, int nativeError)
			{
				__m_message = message;
				__m_state = state;
				__m_nativeError = nativeError;
			}

			/// <summary>
			/// Joins the message, the SQLSTATE in parentheses when present, and the column message,
			/// with no separator before the column message.
			/// </summary>
			public override string ToString()
			{
				string retVal = Message;

				if (!string.IsNullOrEmpty(State))
					retVal += string.Format(" (State: {0})", State);

				if (!string.IsNullOrEmpty(ColumnMessage))
					retVal += ColumnMessage;

				return retVal;
			}

			public string Message => __m_message;

			public string State => __m_state;

			public int NativeError => __m_nativeError;

			public int Row
			{
				get => __m_row;
				set => __m_row = value;
			}

			public string ColumnMessage
			{
				get => __m_columnMessage;
				set => __m_columnMessage = value;
			}
		}

		#endregion
	}
}
