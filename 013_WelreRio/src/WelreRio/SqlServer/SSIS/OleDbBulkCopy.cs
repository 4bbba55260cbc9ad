/*
 * Streams SSIS pipeline buffer rows into a SQL Server table through the OLE DB provider's
 * IRowsetFastLoad interface, using reflection on non-public System.Data.OleDb members to reach the
 * session, the rowset and the row accessor. On the first Insert or InsertBatch call,
 * PrepareBulkLoadMethods_DataSource enables fast load on the data source and takes an IOpenRowset
 * from the session. RecreateRowsetFastLoad then opens a fast-load rowset on the table with
 * keep-identity, keep-nulls and option properties. ClearRowsetProperties builds an accessor and
 * one OleDbColumnWriter per table column, retyping bindings to match the pipeline data types. Each
 * row is copied column by column from the raw buffer into accessor memory and inserted, and the
 * writers are then freed; after each commit the insert paths open a fresh rowset and accessor,
 * always in that order. Type-info objects for retyped columns are cached in static pools that all
 * instances share under one lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Data.OleDb;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	public class OleDbBulkCopy : IDisposable
	{
		/// <summary>
		/// Guards Dispose so that handles and COM objects are released at most once, whether
		/// Dispose or the finalizer runs first.
		/// </summary>
		private bool disposed;

		//BulkCopy:
		private DatabaseDestination destination;
		/// <summary>
		/// Taken from destination.Connection in the main constructor. Its assembly is also used to
		/// resolve the internal OleDb types by name.
		/// </summary>
		private DbConnection connection;
		/// <summary>
		/// Table name wrapped in a native string handle for the DBID that OpenRowset uses to locate
		/// the target.
		/// </summary>
		private string tableName;
		/// <summary>
		/// Sent as the keep-identity fast-load property each time the rowset is recreated.
		/// </summary>
		private bool identityInsert;
		private bool keepNulls;
		/// <summary>
		/// Sent as the fast-load options property only when non-empty; when empty, that property is
		/// left out of the set altogether.
		/// </summary>
		private string options;
		/// <summary>
		/// When true, unmapped columns are left untouched for each row instead of being set to
		/// empty or null.
		/// </summary>
		private bool temporaryTable;
		/// <summary>
		/// Chooses DBNull instead of empty for unmapped columns when temporaryTable is false.
		/// </summary>
		private bool isIBMi;

		/// <summary>
		/// Culture used by SetConvertedVariantValue for most Convert calls on values that go
		/// through the generic conversion path.
		/// </summary>
		private IFormatProvider formatProvider;

		/// <summary>
		/// Base column names from the accessor's schema table, in binding order;
		/// PrepareColumnAccessors indexes it by binding position.
		/// </summary>
		private string[] fields;
		/// <summary>
		/// External column name to pipeline buffer column index; a name's presence here is what
		/// marks a table column as mapped.
		/// </summary>
		private Dictionary<string, int> fieldsIdx;
		/// <summary>
		/// External column name to the input column metadata supplying data type, length, precision
		/// and scale.
		/// </summary>
		private Dictionary<string, IDTSInputColumn100> externalToInputColumn;

		/// <summary>
		/// Session object obtained from the connection; it owns iOpenRowset and is disposed in
		/// Dispose.
		/// </summary>
		private IDisposable dataSourceObject;
		private IOpenRowset iOpenRowset;
		/// <summary>
		/// Current fast-load rowset. It is replaced after every commit, so rows inserted after a
		/// commit go into a new rowset.
		/// </summary>
		private IRowsetFastLoad iRowsetFastLoad;
		/// <summary>
		/// First binding object of the reader; it holds the row buffer and is the target of
		/// fastLoadColumnInvoker after each row.
		/// </summary>
		private object accessorObject;
		/// <summary>
		/// Accessor handle kept alive by DangerousAddRef in ClearRowsetProperties and released
		/// before a new accessor is built or on Dispose.
		/// </summary>
		private SafeHandle accessorHandle;
		/// <summary>
		/// rowPtr and bufferPtr are the accessor and data pointers passed to InsertRow; they are
		/// valid only while accessorHandle holds its added reference.
		/// </summary>
		private IntPtr rowPtr;
		private IntPtr bufferPtr;

		/// <summary>
		/// Column descriptions of the accessor, in the same order as cws; writers are initialised
		/// against them pairwise.
		/// </summary>
		private object[] columns;

		/// <summary>
		/// Rows inserted since the last commit. Insert compares it with BatchSize to decide when to
		/// commit.
		/// </summary>
		private int processedRows;

		// set when the provider rejects the fast load data source property
		private bool skipBulkCopy;

		/// <summary>
		/// One writer per binding, in binding order. Unmapped columns keep a writer too, so
		/// cws[col] lines up with columns[col].
		/// </summary>
		private List<OleDbColumnWriter> cws;

		/// <summary>
		/// Both invokers are static and filled on first use, so the method resolved from the first
		/// accessor type is reused by every later instance.
		/// </summary>
		private static ReflectionFastCall.FastInvokeHandler fastLoadColumnInvoker;
		private static ReflectionFastCall.FastInvokeHandler columnValueInvoker;

		/// <summary>
		/// Raw OLE DB type codes cast to OleDbType so they can key the accessor type pool and
		/// select type infos in SetColumnAccessor.
		/// </summary>
		private const OleDbType XmlType = (OleDbType)141;
		private const OleDbType DbTime2Type = (OleDbType)145;
		private const OleDbType DbTimeStampOffsetType = (OleDbType)146;

		/// <summary>
		/// Main constructor. It only stores its arguments; no OLE DB work happens until Insert,
		/// InsertBatch or IsBulkLoadSupported runs.
		/// </summary>
		public OleDbBulkCopy(DatabaseDestination destination, Dictionary<string, int> fieldsIdx, Dictionary<string, IDTSInputColumn100> externalToInputColumn, string tableName, bool identityInsert, string options, bool temporaryTable, bool isIBMi, bool keepNulls, IFormatProvider formatProvider)
		{
			// save
			this.destination = destination;
			connection = this.destination.Connection;
			this.fieldsIdx = fieldsIdx;
			this.externalToInputColumn = externalToInputColumn;
			this.tableName = tableName;
			this.identityInsert = identityInsert;
			this.keepNulls = keepNulls;
			this.options = options;
			this.temporaryTable = temporaryTable;
			this.isIBMi = isIBMi;

			this.formatProvider = formatProvider;
		}

		/// <summary>
		/// Minimal constructor that sets only the connection and table name; destination, mappings
		/// and options keep their default values.
		/// </summary>
		public OleDbBulkCopy(DbConnection connection, string tableName)
		{
			this.connection = connection;
			this.tableName = tableName;
		}

		/// <summary>
		/// accessorLock serialises access to both static pools. These pools cache type-info objects
		/// per OleDbType for all instances and threads.
		/// </summary>
		private static readonly object accessorLock = new object();
		private static readonly Dictionary<OleDbType, object> accessorTypePool = new Dictionary<OleDbType, object>();
		private static readonly Dictionary<OleDbType, object> temporaryTypePool = new Dictionary<OleDbType, object>();

		/// <summary>
		/// Always throws. It pulls source and description from the thread's COM error object into
		/// the message; if no error object is available, the message carries only the HRESULT.
		/// Callers invoke it only for negative HRESULTs, which are failure codes.
		/// </summary>
		internal static void HandleError(int hresult)
		{
			// get detailed error information from OLE.
			// errors returned from OLE functions are not very descriptive
			IErrorInfo info;
			Utils.GetErrorInfo(0, out info);
			if (info == null)
			{
				throw new Exception(String.Format(Res.DatabaseDestination.CannotGetErrorInfo_1P, hresult));
			}
			string source;
			string description;
			info.GetSource(out source);
			info.GetDescription(out description);
			// The error object is released before the throw, so the exception keeps only the
			// copied strings.
			Marshal.ReleaseComObject(info);

			throw new Exception(String.Format(Res.DatabaseDestination.OleDBErrorInfo_3P, hresult, source, description));
		}

		/// <summary>
		/// Inserts every row of the buffer, committing each time BatchSize rows have accumulated
		/// and once more for the remainder when the buffer ends the rowset. For example, with
		/// BatchSize 1000, a 2500-row final buffer commits after rows 1000 and 2000 and then
		/// commits the last 500. Because processedRows carries across calls, a batch can span
		/// several buffers. A BatchSize of zero or less commits after every row.
		/// </summary>
		internal void Insert(PipelineBufferWS pipelineBuffer)
		{
			// Lazy setup on the first call: the data source, the rowset and then the accessor, in
			// that order, because the accessor is built from the rowset.
			if (iRowsetFastLoad == null)
			{
				PrepareBulkLoadMethods_DataSource();
				RecreateRowsetFastLoad();
				ClearRowsetProperties();
			}

			int batchSize = destination.BatchSize;

			// Reads the private raw reader out of the wrapped buffer so values can be copied as
			// DTP variants without boxing. LockData and UnlockData bracket all reads.
			Patch.IDTSBufferR bufferRead = (Patch.IDTSBufferR)Utils.GetField(pipelineBuffer.Wrapped, "bufferR");
			bufferRead.LockData();

			uint rowCount = bufferRead.GetRowCount();
			for (int i = 0; i < rowCount; i++)
			{
				// Keeps the managed buffer's current row in step with index i, because null checks
				// and the blob, string and typed getters in ColumnWritersSetValues read through
				// the managed buffer.
				pipelineBuffer.Wrapped.CurrentRow = i;
				ColumnWritersSetValues(pipelineBuffer, bufferRead, i);

				// import may return error but this is handled later
				int hresult = iRowsetFastLoad.InsertRow(rowPtr, bufferPtr);
				if (hresult < 0)
				{
					HandleError(hresult);
				}

				// free the data
				ColumnWritersFree();
				fastLoadColumnInvoker.Invoke(accessorObject, null);

				// fire rows performance event ... for every row?
				destination.IncrementRowsWritten(1);

				// set counter
				processedRows++;

				// Compares the counter with BatchSize after each row. DoCommit resets the counter
				// and swaps the rowset and accessor in the middle of the buffer, and later rows
				// use the new pointers.
				if (processedRows >= batchSize)
				{
					DoCommit();
				}
			}
			bufferRead.UnlockData();

			// The final commit runs only on the last buffer and only if rows are pending, so an
			// exact multiple of BatchSize does not produce an empty commit.
			if (pipelineBuffer.Wrapped.EndOfRowset)
			{
				// this is last buffer
				// commit
				if (processedRows > 0)
				{
					DoCommit();
				}
			}
		}

		/// <summary>
		/// Commits the current rowset, resets the counter, and opens a new rowset and accessor.
		/// Later InsertRow calls need both to be fresh, since rowPtr and bufferPtr come from the
		/// new accessor.
		/// </summary>
		private void DoCommit()
		{
			int hresult = iRowsetFastLoad.Commit(true);
			if (hresult < 0)
			{
				HandleError(hresult);
			}
			processedRows = 0;
			RecreateRowsetFastLoad();
			ClearRowsetProperties();
		}


		/// <summary>
		/// Inserts at most BatchSize rows, starting after the buffer's next row, into a freshly
		/// opened rowset and commits once at the end. For example, with CurrentRow 0 after NextRow,
		/// BatchSize 1000 and 250 rows, the loop covers rows 0 to 249. Unlike Insert, it rebuilds
		/// the rowset and accessor on every call and does not report rows to the destination.
		/// </summary>
		internal void InsertBatch(PipelineBufferWS pipelineBuffer)
		{
			if (iRowsetFastLoad == null)
			{
				PrepareBulkLoadMethods_DataSource();
			}
			RecreateRowsetFastLoad();
			ClearRowsetProperties();

			int batchSize = destination.BatchSize;

			// set counter
			processedRows = 0;

			// get buffer reader
			Patch.IDTSBufferR bufferRead = (Patch.IDTSBufferR)Utils.GetField(pipelineBuffer.Wrapped, "bufferR");
			bufferRead.LockData();
			int rowCount = (int)bufferRead.GetRowCount();

			// NextRow advances the managed buffer. When it returns false, no row is inserted but
			// the commit below still runs.
			if (pipelineBuffer.Wrapped.NextRow())
			{
				// Despite the name, start is the exclusive end index: the current row plus
				// BatchSize, capped at the buffer's row count.
				int start = pipelineBuffer.Wrapped.CurrentRow + batchSize;
				start = Math.Min(start, pipelineBuffer.Wrapped.RowCount);
				// insert with limit
				for (int i = pipelineBuffer.Wrapped.CurrentRow; i < start; i++)
				{
					pipelineBuffer.Wrapped.CurrentRow = i;
					ColumnWritersSetValues(pipelineBuffer, bufferRead, i);

					// set counter
					processedRows++;

					// import may return error but this is handled later
					int hresult = iRowsetFastLoad.InsertRow(rowPtr, bufferPtr);
					if (hresult < 0)
					{
						HandleError(hresult);
					}

					// free the data
					ColumnWritersFree();
					fastLoadColumnInvoker.Invoke(accessorObject, null);
				}
			}
			bufferRead.UnlockData();

			// make sure all rows are inserted
			int commitResult = iRowsetFastLoad.Commit(true);
			if (commitResult < 0)
			{
				HandleError(commitResult);
			}
		}

		/// <summary>
		/// Builds, but does not throw, the error for a pipeline type that the target column's OLE
		/// DB type cannot take. Callers throw the result.
		/// </summary>
		private static Exception InvalidMappingError(OleDbColumnWriter cw)
		{
			return new Exception(String.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P, DatabaseDestinationMappings.GetExtColumnName(cw.ColumnName)));
		}

		/// <summary>
		/// Fills the accessor row buffer for one row. It picks a copy path from the target OLE DB
		/// type (cw.DbType) and the pipeline type (cw.DataType). Fixed-size values are copied raw
		/// from the DTP variant, blobs and long strings are read through the managed buffer, and
		/// any target type not listed falls back to boxed conversion. A mapping outside an inner
		/// switch throws, which aborts the row before InsertRow.
		/// </summary>
		private unsafe void ColumnWritersSetValues(PipelineBufferWS pipelineBuffer, Patch.IDTSBufferR bufferR, int bufferIndex)
		{
			// walk all columns and write them to the allocated space
			Type objType = columns[0].GetType();
			for (int col = 0; col < columns.Length; col++)
			{
				OleDbColumnWriter cw = cws[col];
				// A fresh stack variant per column, which GetData fills through its address in the
				// fixed-size cases.
				DTP_VARIANT variant = new DTP_VARIANT();

				// unmapped columns are set to empty (or null for IBM i) unless the target is a temporary table
				if (!cw.IsMapped)
				{
					if (!temporaryTable)
					{
						if (isIBMi)
							cw.SetValueDBNull();
						else
							cw.SetValueEmpty();
					}
					continue;
				}

				// process null value
				if (pipelineBuffer.Wrapped.IsNull(cw.BufferIndex))
				{
					cw.SetValueDBNull();
					continue;
				}

				// get input column data type
				DataType dataType = cw.DataType;

				// switch by database type
				switch (cw.DbType)
				{
					case 16: // DBTYPE_I1
					case 17: // DBTYPE_UI1
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_I1:
							case DataType.DT_UI1:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					// The integer targets accept any pipeline integer type no wider than the
					// target, signed or unsigned. For example, DT_UI2 is accepted for a DBTYPE_I4
					// column, while DT_I8 fails with a mapping error.
					case 2: // DBTYPE_I2
					case 18: // DBTYPE_UI2
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_I1:
							case DataType.DT_I2:
							case DataType.DT_UI1:
							case DataType.DT_UI2:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					case 3: // DBTYPE_I4
					case 19: // DBTYPE_UI4
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_I1:
							case DataType.DT_I2:
							case DataType.DT_I4:
							case DataType.DT_UI1:
							case DataType.DT_UI2:
							case DataType.DT_UI4:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					case 20: // DBTYPE_I8
					case 21: // DBTYPE_UI8
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_I1:
							case DataType.DT_I2:
							case DataType.DT_I4:
							case DataType.DT_I8:
							case DataType.DT_UI1:
							case DataType.DT_UI2:
							case DataType.DT_UI4:
							case DataType.DT_UI8:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
							  // copy bytes
							  cw.Value_ValueData(ref variant);
							  break;
						}
						break;
					case 11: // DBTYPE_BOOL
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_BOOL:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					case 4: // DBTYPE_R4
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_R4:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					case 5: // DBTYPE_R8
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_R4:
							case DataType.DT_R8:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					case 14: // DBTYPE_DECIMAL
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_DECIMAL:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					case 131: // DBTYPE_NUMERIC
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_NUMERIC:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					case 6: // DBTYPE_CY
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_CY:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					// Byte targets take DT_BYTES raw from the variant. DT_IMAGE is read as a whole
					// blob, from offset 0 to its full length, and copied as a byte array.
					case 128: // DBTYPE_BYTES
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_BYTES:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_BytesCopy(variant);
								break;
							case DataType.DT_IMAGE:
								// get blob
								byte[] blob = pipelineBuffer.Wrapped.GetBlobData(cw.BufferIndex, 0, (int)pipelineBuffer.Wrapped.GetBlobLength(cw.BufferIndex));
								// copy bytes
								cw.Value_BYTES(blob);
								break;
						}
						break;
					// DT_TEXT blobs are passed as raw bytes, with no decoding, into the ANSI
					// string column.
					case 129: // DBTYPE_STR
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_STR:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_STRCopy(variant);
								break;
							case DataType.DT_TEXT:
								// get blob
								byte[] blob = pipelineBuffer.Wrapped.GetBlobData(cw.BufferIndex, 0, (int)pipelineBuffer.Wrapped.GetBlobLength(cw.BufferIndex));
								// copy bytes (encoded as ASCII)
								cw.Value_BYTES(blob);
								break;
						}
						break;
					// DT_NTEXT is read as a managed string rather than as blob bytes, and then
					// written as UTF-16.
					case 130: // DBTYPE_WSTR
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);

							case DataType.DT_WSTR:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_WSTRCopy(variant);
								break;
							case DataType.DT_NTEXT:
								// get blob
								string val = pipelineBuffer.Wrapped.GetString(cw.BufferIndex);
								// copy bytes (encoded as UTF-16)
								cw.Value_WSTR(val);
								break;
						}
						break;

					case 7: // DBTYPE_DATE
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_DATE:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					case 133: // DBTYPE_DBDATE
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_DBDATE:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					case 64: // DBTYPE_FILETIME
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_FILETIME:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					case 134: // DBTYPE_DBTIME
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_DBTIME:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
							// DT_DBTIME2 is copied into a DBTYPE_DBTIME column with DT_DBTIME
							// passed as the source type for the writer.
							case DataType.DT_DBTIME2:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
							  // copy bytes
							  cw.Value_ValueData(ref variant, DataType.DT_DBTIME);
							  break;
						}
						break;
					case 135: // DBTYPE_DBTIMESTAMP
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_DBTIMESTAMP:
							case DataType.DT_DBTIMESTAMP2:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					case 146: // DBTYPE_DBTIMESTAMPOFFSET
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_DBTIMESTAMPOFFSET:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					case 145: // DBTYPE_DBTIME2
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_DBTIME2:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					// Variant targets receive date and time values as fixed-format text with seven
					// fractional digits, not as native values. For example, a time of 1 h 2 min
					// 3.5 s becomes "01:02:03.5000000". Other pipeline types are boxed as they
					// are.
					case 12: // DBTYPE_VARIANT
						// check
						switch (dataType)
						{
							case DataType.DT_DBDATE:
								// get raw
								DateTime vd = pipelineBuffer.Wrapped.GetDate(cw.BufferIndex);
								// copy to date data time
								string dateText = vd.ToString("yyyy-MM-dd HH:mm:ss.fffffff");
								// copy bytes (variant, can be DATE)
								cw.Value_VARIANT(dateText);
								break;

							case DataType.DT_DBTIMESTAMP:
							case DataType.DT_DBTIMESTAMP2:
							case DataType.DT_FILETIME:
							case DataType.DT_DATE:
								// get raw
								DateTime vdt = pipelineBuffer.Wrapped.GetDateTime(cw.BufferIndex);
								// copy to date data time
								string dateTimeText = vdt.ToString("yyyy-MM-dd HH:mm:ss.fffffff");
								// copy bytes (variant)
								cw.Value_VARIANT(dateTimeText);
								break;

							case DataType.DT_DBTIME:
							case DataType.DT_DBTIME2:
								// get raw
								TimeSpan vt = pipelineBuffer.Wrapped.GetTime(cw.BufferIndex);
								// copy to time
								string timeText = vt.ToString("hh\\:mm\\:ss\\.fffffff");
								// copy bytes
								cw.Value_VARIANT(timeText);
								break;

							case DataType.DT_DBTIMESTAMPOFFSET:
								// get raw
								DateTimeOffset vdto = pipelineBuffer.Wrapped.GetDateTimeOffset(cw.BufferIndex);
								// copy to date data time
								string dateTimeOffsetText = vdto.ToString("yyyy-MM-dd HH:mm:ss.fffffff zzz");
								// copy bytes (variant)
								cw.Value_VARIANT(dateTimeOffsetText);
								break;

							default:
								// get raw value from buffer
								object val = pipelineBuffer.Wrapped[cw.BufferIndex];
								// copy bytes
								cw.Value_VARIANT(val);
								break;
						}
						break;
					case 72: // DBTYPE_GUID
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_GUID:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ValueData(ref variant);
								break;
						}
						break;
					// Types combined with the by-reference flag: the writer stores a pointer to
					// separately held data instead of copying bytes into the fixed row slot.
					case 16512: // 0x4080 or (DBTYPE_BYREF | DBTYPE_BYTES)
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_BYTES:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ByRefBytesCopy(variant);
								break;
							case DataType.DT_IMAGE:
								// get blob
								byte[] blob = pipelineBuffer.Wrapped.GetBlobData(cw.BufferIndex, 0, (int)pipelineBuffer.Wrapped.GetBlobLength(cw.BufferIndex));
								// copy bytes
								cw.Value_ByRefBYTES(blob);
								break;
						}
						break;
					case 16513: // 0x4081 or (DBTYPE_BYREF | DBTYPE_STR)
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_STR:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ByRefStrCopy(variant);
								break;
							case DataType.DT_TEXT:
								// get blob
								byte[] blob = pipelineBuffer.Wrapped.GetBlobData(cw.BufferIndex, 0, (int)pipelineBuffer.Wrapped.GetBlobLength(cw.BufferIndex));
								// copy bytes (encoded as ASCII)
								cw.Value_ByRefBYTES(blob);
								break;
						}
						break;
					case 16514: // 0x4082 or (DBTYPE_BYREF | DBTYPE_WSTR)
						// check
						switch (dataType)
						{
							default:
								throw InvalidMappingError(cw);
							case DataType.DT_WSTR:
								// get raw
								bufferR.GetData(bufferIndex, cw.BufferIndex, &variant);
								// copy bytes
								cw.Value_ByRefWStrCopy(variant);
								break;
							case DataType.DT_NTEXT:
								// get blob
								string val = pipelineBuffer.Wrapped.GetString(cw.BufferIndex);
								// copy bytes (encoded as UTF-16)
								cw.Value_ByRefWSTR(val);
								break;
						}
						break;

					// Fallback for target types without a raw path: the value is fetched by column
					// name, converted in SetConvertedVariantValue, and written through the
					// accessor's Value method.
					default:
						// get raw value from buffer
						object value = destination.GetBufferValue(pipelineBuffer, cw.ColumnName);

						// convert to database type
						SetConvertedVariantValue(objType, cw.DbType, columns[col], value);
						break;
				}
			}
		}

		#region Specific initialization for whole data source

		// eq. to DataSource::Initialize
		public bool IsBulkLoadSupported()
		{
			// initialize connection
			PrepareBulkLoadMethods_DataSource();

			bool oleBroken = false;
			try
			{
				// try to create rowsetfastload directly
				RecreateRowsetFastLoad();
			}
			catch (Exception)
			{
				oleBroken = true;
			}

			// if ole is broken, but fast loading is available
			return !skipBulkCopy || !oleBroken;
		}

		/// <summary>
		/// Rows inserted since the last commit; the count drops to zero after each commit.
		/// </summary>
		internal int ProcessedRows
		{
			get { return processedRows; }
		}

		/// <summary>
		/// Opens the provider pieces needed to create fast-load rowsets. It sets
		/// SSPROP_ENABLEFASTLOAD on the SQL Server data source property set through the
		/// connection's private ChangeDBProp, then replaces the data source's m_pguidProps handle
		/// with one filled by QueryInterface on the aggregated data source, and finally takes the
		/// session and its IOpenRowset. It is called again only while iRowsetFastLoad is still
		/// null.
		/// </summary>
		private void PrepareBulkLoadMethods_DataSource()
		{
			// this performs some initializatin on data source at once
			// Data source will keep the IOpenRowset until deinitialized, thus reducing calls to the
			// SQL Server.

			Type connectionType = connection.GetType();

			// SET RESULT ON SOURCE
			try
			{
				// A failure here is not fatal. It sets skipBulkCopy, which adds the
				// IRowsetFastLoad rowset property in RecreateRowsetFastLoad and changes the result
				// of IsBulkLoadSupported.
				ReflectionHelper.CallPriv(connectionType, connection, "ChangeDBProp",
					new object[] { 
						OleDbIdentifiers.DBPROPSET_SQLSERVERDATASOURCE, 
						OleDbIdentifiers.SSPROP_ENABLEFASTLOAD,
						String.Empty,
						false, // setter
						true // final
					});
			}
			catch (Exception)
			{
				// for older versions of SQL Server this will fail and cause bulk copy to be unsupported
				// Unknown property (0x80040E21)
				skipBulkCopy = true;
			}

			// GET RESULT ON SOURCE

			// get dataSource
			object dataSource = ReflectionHelper.CallPriv(connectionType, connection, "GetDataSource", new object[0]);

			Type dataSourceType = dataSource.GetType();

			// get referenced safe handle
			SafeHandle safeHandle = (SafeHandle)ReflectionHelper.GetField(dataSourceType, dataSource, "m_pguidProps");
			// The old handle is disposed before a new one of the same type is constructed and
			// filled by QueryInterface, then written back into the field.
			safeHandle.Dispose();

			// get com aggregated datasource
			object aggregatedDataSource = ReflectionHelper.GetField(dataSourceType, dataSource, "m_pIAggregatedDataSource");
			object interfaceId = ReflectionHelper.GetField(dataSourceType, dataSource, "InterfaceId");

			// SET RESULT ON SOURCE

			object[] methodParameters = new object[2];
			methodParameters[0] = interfaceId;
			methodParameters[1] = ReflectionHelper.ConstructPriv(safeHandle.GetType(), new object[0]);

			// query interface on the aggregated data source
			ReflectionHelper.CallPriv(aggregatedDataSource.GetType(), aggregatedDataSource, "QueryInterface", methodParameters);

			// ok because we acquire new safe handle
			ReflectionHelper.SetField(dataSourceType, dataSource, "m_pguidProps", new object[] { methodParameters[1] });

			// The session is kept for the lifetime of this object. Later rowsets are opened from
			// iOpenRowset without asking the connection again.
			dataSourceObject = (IDisposable)ReflectionHelper.CallPriv(connectionType, connection, "GetDBSession", new object[0]);
			iOpenRowset = (IOpenRowset)ReflectionHelper.GetPrivProp(dataSourceObject.GetType(), dataSourceObject, "IOpenRowset");
		}

		/// <summary>
		/// Releases any previous fast-load rowset and opens a new one on tableName through
		/// iOpenRowset, with one SQL Server rowset property set. Callers in the insert paths follow
		/// it with ClearRowsetProperties, because the old accessor was bound to the released
		/// rowset.
		/// </summary>
		private void RecreateRowsetFastLoad()
		{
			// destroy old IRowsetFastLoad
			if (iRowsetFastLoad != null)
			{
				Marshal.ReleaseComObject(iRowsetFastLoad);
			}

			// get destination table name
			SafeHandle safeHandle = ReflectionHelper.ConstructPriv<SafeHandle>(System.Type.GetType("System.Data.OleDb.StringMemHandle, " + connection.GetType().Assembly.FullName), new[] { tableName });

			// The added reference keeps the native table name alive until OpenRowset has used the
			// pointer stored in the DBID. A failed add throws before any pointer is taken.
			bool dummy = false;
			safeHandle.DangerousAddRef(ref dummy);
			if (!dummy)
			{
				throw new Exception(Res.DatabaseDestination.AddReferenceError);
			}

			// DBID bason on table name
			tagDBID dbID = new tagDBID();
			dbID.uGuid = Guid.Empty;
			dbID.eKind = 2;
			dbID.pwszName = safeHandle.DangerousGetHandle();

			Type tPropSet = System.Type.GetType("System.Data.OleDb.DBPropSet+DBPropSetHandle, " + connection.GetType().Assembly.FullName);

			// create rowset and set properties
			SafeHandle safeHandlePropSet = ReflectionHelper.ConstructPriv<SafeHandle>(tPropSet, new object[] { 1 });

			Type tDBPropInfo = System.Type.GetType("System.Data.OleDb.OleDbPropertyInfo, " + connection.GetType().Assembly.FullName);

			// construct properties
			int propertyCount = 2;
			if (skipBulkCopy)
				propertyCount++;
			if (!String.IsNullOrEmpty(options))
				propertyCount++;

			object[] properties = (object[])System.Array.CreateInstance(tDBPropInfo, propertyCount);

			int propertyIndex = 0;
			if (skipBulkCopy)
			{
				properties[propertyIndex] = ReflectionHelper.ConstructPriv(tDBPropInfo, new object[] { OleDbIdentifiers.SSPROP_IRowsetFastLoad, false, true });
				propertyIndex++;
			}
			properties[propertyIndex] = ReflectionHelper.ConstructPriv(tDBPropInfo, new object[] { OleDbIdentifiers.SSPROP_FASTLOADKEEPIDENTITY, false, identityInsert });
			propertyIndex++;
			properties[propertyIndex] = ReflectionHelper.ConstructPriv(tDBPropInfo, new object[] { OleDbIdentifiers.SSPROP_FASTLOADKEEPNULLS, false, keepNulls });
			propertyIndex++;
			if (!String.IsNullOrEmpty(options))
			{
				properties[propertyIndex] = ReflectionHelper.ConstructPriv(tDBPropInfo, new object[] { OleDbIdentifiers.SSPROP_FASTLOADOPTIONS, false, options });
			}

			// Stores the properties in the first, and only, set of the handle under
			// DBPROPSET_SQLSERVERROWSET; OpenRowset below is told there is 1 set.
			ReflectionHelper.CallPriv(tPropSet, safeHandlePropSet, "SetProperties", new object[] { 0, OleDbIdentifiers.DBPROPSET_SQLSERVERROWSET, properties });

			// SET RESULT ON SOURCE
			object iRowsetFastLoadObject;
			// The handle reference is released in finally only when refAdded is true, so a failing
			// OpenRowset still releases it before HandleError's exception propagates.
			bool refAdded = true;
			try
			{
				safeHandlePropSet.DangerousAddRef(ref refAdded);
				int result = iOpenRowset.OpenRowset(IntPtr.Zero, dbID, IntPtr.Zero, ref OleDbIdentifiers.IID_IRowsetFastLoad, 1, safeHandlePropSet.DangerousGetHandle(), out iRowsetFastLoadObject);
				if (result < 0)
				{
					HandleError(result);
				}
			}
			finally
			{
				if (refAdded)
					safeHandlePropSet.DangerousRelease();
			}

			// The property set and the table-name reference are released only after the rowset
			// exists, since OpenRowset read both.
			safeHandlePropSet.Dispose();
			safeHandle.DangerousRelease();

			this.iRowsetFastLoad = (IRowsetFastLoad)iRowsetFastLoadObject;
		}

		#endregion

		/// <summary>
		/// Rebuilds the accessor for the current iRowsetFastLoad. It releases the previous handle,
		/// creates a private OleDbDataReader in fast-load mode over the rowset, takes the column
		/// names and bindings, retypes the bindings, writes the accessor, pins its handle and
		/// creates fresh column writers. It must follow RecreateRowsetFastLoad, because the reader
		/// is built from the rowset.
		/// </summary>
		private void ClearRowsetProperties()
		{
			// release the previous accessor
			if (accessorHandle != null)
			{
				// Pairs with the DangerousAddRef below from the previous build. Without it, the
				// old accessor handle could never be freed.
				accessorHandle.DangerousRelease();
				accessorHandle.Dispose();
			}

			Type accessorType = typeof(System.Data.OleDb.OleDbDataReader);
			System.Data.OleDb.OleDbDataReader dataReader = ReflectionHelper.ConstructPriv<System.Data.OleDb.OleDbDataReader>(accessorType, new object[] { this.connection, null, 0, CommandBehavior.Default });
			ReflectionHelper.CallPriv(accessorType, dataReader, "InitializeFastLoad", new object[] { iRowsetFastLoad, false, false });

			// fill the fields
			DataTable dataTable = dataReader.GetSchemaTable();

			ArrayList fieldNamesList = new ArrayList();
			foreach (DataRow r in dataTable.Rows)
			{
				fieldNamesList.Add(r["BaseColumnName"]);
			}
			// fields must be filled before PrepareColumnAccessors, which looks up each binding's
			// name by position in this array.
			this.fields = (string[])fieldNamesList.ToArray(typeof(string));

			// Bindings are retyped before WriteData creates the native accessor, so the accessor
			// is built with the replaced type infos and sizes.
			PrepareColumnAccessors(accessorType, dataReader);

			accessorObject = ReflectionHelper.CallPriv<object[]>(accessorType, dataReader, "GetBindings", new object[] { false })[0];
			Type objAccessorType = accessorObject.GetType();
			ReflectionHelper.CallPriv(objAccessorType, accessorObject, "WriteData", new object[] { iRowsetFastLoad, 2 });

			accessorHandle = (SafeHandle)ReflectionHelper.GetField(objAccessorType, accessorObject, "m_hAccessor");

			Type safeHandleType = accessorHandle.GetType();

			//100% necessary
			bool success = false;
			// The added reference keeps the accessor handle from being released while rowPtr and
			// bufferPtr are used by InsertRow. It is released in the next ClearRowsetProperties or
			// in Dispose.
			accessorHandle.DangerousAddRef(ref success);
			if (!success)
			{
				throw new Exception(Res.DatabaseDestination.AddReferenceError);
			}

			rowPtr = (IntPtr)ReflectionHelper.GetField(safeHandleType, accessorHandle, "handle");
			bufferPtr = (IntPtr)ReflectionHelper.CallPriv(safeHandleType, accessorHandle, "DangerousGetHandle", new object[0]);

			columns = ReflectionHelper.CallPriv<object[]>(objAccessorType, accessorObject, "GetColumnDescriptions", new object[0]);

			// Resolved once per process from the first accessor type and cached statically for the
			// per-row call in Insert and InsertBatch.
			if (fastLoadColumnInvoker == null)
			{
				fastLoadColumnInvoker = ReflectionFastCall.GetMethodInvoker(objAccessorType.GetMethod("WriteFastLoadColumn", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, new Type[0], null));
			}

			InitColumnWriters();
		}

		/// <summary>
		/// Creates one writer per binding and maps it by name to a pipeline column. For mapped
		/// columns it may swap the binding's type info and sizes so that the native accessor
		/// matches the pipeline data rather than the provider's column type. Unmapped columns keep
		/// their binding unchanged and get buffer index -1.
		/// </summary>
		private void PrepareColumnAccessors(Type readerType, System.Data.OleDb.OleDbDataReader dataReader)
		{
			// FillColumnWriters
			object[] bindings = ReflectionHelper.GetField<object[]>(readerType, dataReader, "ColumnBindings");

			cws = new List<OleDbColumnWriter>();
			Type objAccessorType = bindings[0].GetType();
			for (int col = 0; col < bindings.Length; col++)
			{
				OleDbColumnWriter cw = new OleDbColumnWriter();
				cws.Add(cw);

				string columnName = fields[col];
				IDTSInputColumn100 inputColumn = null;
				cw.ColumnName = columnName;

				int index;
				if (fieldsIdx.TryGetValue(columnName, out index))
				{
					cw.IsMapped = true;
					cw.BufferIndex = index;
					// A name found in fieldsIdx is assumed to exist in externalToInputColumn too;
					// the indexer throws otherwise.
					inputColumn = externalToInputColumn[columnName];
					cw.DataType = inputColumn.DataType;
				}
				else
				{
					cw.IsMapped = false;
					cw.BufferIndex = -1;
					cw.DataType = 0;
					continue;
				}

				object column = bindings[col];

				object dbTypeInfo = ReflectionHelper.GetField(objAccessorType, bindings[col], "m_dbTypeInfo");
				Type dbTypeInfoType = dbTypeInfo.GetType();
				
				short wOleDbType = ReflectionHelper.GetField<short>(dbTypeInfoType, dbTypeInfo, "OleDbType");
				short wDataType = ReflectionHelper.GetField<short>(dbTypeInfoType, dbTypeInfo, "DataType");
				OleDbType columnType = ReflectionHelper.GetField<OleDbType>(dbTypeInfoType, dbTypeInfo, "ProviderType");
				
				// VERY SPECIAL CASE
				if (wOleDbType == 130 && (cw.DataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR || cw.DataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT))
				{
					SetColumnAccessor(objAccessorType, column, dbTypeInfoType, dbTypeInfo, columnType);
					SetColumnDataAccessorInfo(objAccessorType, column, inputColumn);
				}
				else if (cw.DataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR) // pipeline buffer value is VARCHAR
				{
					SetColumnAccessor(objAccessorType, column, dbTypeInfoType, dbTypeInfo, OleDbType.VarChar);
					SetColumnDataAccessorInfo(objAccessorType, column, inputColumn);
				}
				else if (cw.DataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT)
				{
					SetColumnAccessor(objAccessorType, column, dbTypeInfoType, dbTypeInfo, OleDbType.LongVarChar);
					SetColumnDataAccessorInfo(objAccessorType, column, inputColumn);
				}
				else if (cw.DataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET)
				{
					SetColumnAccessor(objAccessorType, column, dbTypeInfoType, dbTypeInfo, DbTimeStampOffsetType);
					SetColumnDataAccessorInfo(objAccessorType, column, inputColumn);
				}
				else if (cw.DataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2)
				{
					SetColumnAccessor(objAccessorType, column, dbTypeInfoType, dbTypeInfo, DbTime2Type);
					SetColumnDataAccessorInfo(objAccessorType, column, inputColumn);
				}
				else if (wDataType == 141 && cw.DataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT) // column is XML
				{
					SetColumnAccessor(objAccessorType, column, dbTypeInfoType, dbTypeInfo, XmlType);
				}
				else
				{
					// get right wrapper type
					int maxLength = 0;
					byte precision = 0;
					OleDbType newColumnType = OleDbCommands.GetOleDbType(destination, cw.DataType, ref maxLength, ref precision);

					// skip expensive operations
					if (newColumnType != columnType)
					{
						object tempWrapper = GetTemporaryInstance(dbTypeInfoType, newColumnType);
						if (tempWrapper != null)
						{
							ReflectionHelper.SetField(objAccessorType, column, "m_dbTypeInfo", new object[] { tempWrapper });
							SetColumnDataAccessorInfo(objAccessorType, column, inputColumn);
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes the binding's maximum length, precision and scale from the pipeline column. Scale
		/// 255 marks types without a scale, and -1 marks unbounded blob lengths. For example,
		/// DT_NUMERIC with precision 18 and scale 4 gives 18 and 4, and DT_WSTR of length 50 gives
		/// length 50 and precision 50. Pipeline types not listed leave all three at zero.
		/// </summary>
		private static void SetColumnDataAccessorInfo(Type objAccessorType, object column, IDTSInputColumn100 inputColumn)
		{
			// from DBBindings::ApplyDataAccessorInfo
			int cbMaxLen = 0;
			Byte precision = 0;
			Byte scale = 0;

			switch (inputColumn.DataType)
			{
				case DataType.DT_I1:
				case DataType.DT_UI1:
					cbMaxLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
					precision = 3;
					scale = 255;
					break;
				case DataType.DT_I2:
				case DataType.DT_UI2:
					cbMaxLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
					precision = 5;
					scale = 255;
					break;

				case DataType.DT_I4:
				case DataType.DT_UI4:
					cbMaxLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
					precision = 10;
					scale = 255;
					break;
				case DataType.DT_I8:
					cbMaxLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
					precision = 19;
					scale = 255;
					break;
				case DataType.DT_UI8:
					cbMaxLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
					precision = 20;
					scale = 255;
					break;
				case DataType.DT_R4:
					cbMaxLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
					precision = 7;
					scale = 255;
					break;
				case DataType.DT_R8:
					cbMaxLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
					precision = 15;
					scale = 255;
					break;
				case DataType.DT_CY:
					cbMaxLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
					precision = 19;
					scale = 4;
					break;

				case DataType.DT_DECIMAL:
					cbMaxLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
					precision = 28;
					scale = (byte)inputColumn.Scale;
					break;
				case DataType.DT_NUMERIC:
					cbMaxLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
					precision = (byte)inputColumn.Precision;
					scale = (byte)inputColumn.Scale;
					break;

				case DataType.DT_DATE:
				case DataType.DT_BOOL:
				case DataType.DT_FILETIME:
				case DataType.DT_GUID:
				case DataType.DT_DBDATE:
				case DataType.DT_DBTIME:
				case DataType.DT_DBTIMESTAMP:
					// types with constant size
					cbMaxLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
					precision = 0;
					scale = 255;
					break;

				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES:
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR:
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR:
					// types with values of stored length
					cbMaxLen = inputColumn.Length;
					precision = (byte)inputColumn.Length;
					scale = 255;
					break;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2:
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET:
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP2:
					// the same but without the precision
					cbMaxLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
					precision = 0;
					scale = (byte)inputColumn.Scale;
					break;

				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE:
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT:
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
					// types with no values of limited length
					cbMaxLen = -1;
					precision = 0;
					scale = 255;
					break;
			}

			ReflectionHelper.SetField(objAccessorType, column, "m_cbMaxLen", new object[] { cbMaxLen });
			ReflectionHelper.SetField(objAccessorType, column, "m_bPrecision", new object[] { precision });
			ReflectionHelper.SetField(objAccessorType, column, "m_bScale", new object[] { scale });
		}

		/// <summary>
		/// Returns a shared type-info object for an OleDbType by reading the named non-public
		/// static field of the type-info class, and caches it under accessorLock. Types without an
		/// entry return null and are not cached, so such a call looks them up again each time.
		/// </summary>
		private static object GetTemporaryInstance(Type dbTypeInfoType, OleDbType dbType)
		{
			lock (accessorLock)
			{
				object val;
				if (temporaryTypePool.TryGetValue(dbType, out val))
				{
					return val;
				}

				// transform dbType into string so we can use static (def - 16385.), 
				// but accessible with otherwise inaccesible types
				string dbTypeName;
				// Several OleDbTypes share one field: Char, WChar and VarWChar all read the WSTR
				// info, and Binary and VarBinary both read the BYTES info.
				Dictionary<OleDbType, string> dict = new Dictionary<OleDbType, string>() { { OleDbType.Binary, "TemporaryOleDbTypeInfo_DBTYPE_BYTES" }, { OleDbType.Boolean, "TemporaryOleDbTypeInfo_DBTYPE_BOOL" }, { OleDbType.Char, "TemporaryOleDbTypeInfo_DBTYPE_WSTR" },{ OleDbType.Currency, "TemporaryOleDbTypeInfo_DBTYPE_CY" },{ OleDbType.Date, "TemporaryOleDbTypeInfo_DBTYPE_VARIANT_DATE" },{ OleDbType.DBDate, "TemporaryOleDbTypeInfo_DBTYPE_DBDATE" },{ OleDbType.DBTime, "TemporaryOleDbTypeInfo_DBTYPE_DBTIME" },{ OleDbType.DBTimeStamp, "TemporaryOleDbTypeInfo_DBTYPE_DBTIMESTAMP" },{ OleDbType.Decimal, "TemporaryOleDbTypeInfo_DBTYPE_DECIMAL" },{ OleDbType.Filetime, "TemporaryOleDbTypeInfo_DBTYPE_FILETIME" },{ OleDbType.Guid, "TemporaryOleDbTypeInfo_DBTYPE_GUID" },{ OleDbType.TinyInt, "TemporaryOleDbTypeInfo_DBTYPE_I1" },
							{ OleDbType.SmallInt, "TemporaryOleDbTypeInfo_DBTYPE_I2" },{ OleDbType.Integer, "TemporaryOleDbTypeInfo_DBTYPE_I4" },{ OleDbType.BigInt, "TemporaryOleDbTypeInfo_DBTYPE_I8" },{ OleDbType.LongVarBinary, "TemporaryOleDbTypeInfo_DBTYPE_IMAGE" },{ OleDbType.LongVarChar, "TemporaryOleDbTypeInfo_DBTYPE_TEXT" },{ OleDbType.Numeric, "TemporaryOleDbTypeInfo_DBTYPE_NUMERIC" },{ OleDbType.Single, "TemporaryOleDbTypeInfo_DBTYPE_R4" },{ OleDbType.Double, "TemporaryOleDbTypeInfo_DBTYPE_R8" },{ OleDbType.UnsignedTinyInt, "TemporaryOleDbTypeInfo_DBTYPE_UI1" },{ OleDbType.UnsignedSmallInt, "TemporaryOleDbTypeInfo_DBTYPE_UI2" },{ OleDbType.UnsignedInt, "TemporaryOleDbTypeInfo_DBTYPE_UI4" },{ OleDbType.UnsignedBigInt, "TemporaryOleDbTypeInfo_DBTYPE_UI8" },{ OleDbType.VarBinary, "TemporaryOleDbTypeInfo_DBTYPE_BYTES" },{ OleDbType.VarChar, "TemporaryOleDbTypeInfo_DBTYPE_STR" },{ OleDbType.WChar, "TemporaryOleDbTypeInfo_DBTYPE_WSTR" },{ OleDbType.VarWChar, "TemporaryOleDbTypeInfo_DBTYPE_WSTR" },{ OleDbType.LongVarWChar, "TemporaryOleDbTypeInfo_DBTYPE_NTEXT" }
						};
				if (dict.TryGetValue(dbType, out dbTypeName))
				{
					val = dbTypeInfoType.InvokeMember(dbTypeName,
						BindingFlags.GetField | BindingFlags.Static | BindingFlags.NonPublic, null, null, null);
					temporaryTypePool[dbType] = val;
					return val;
				}

				return null;
			}
		}

		/// <summary>
		/// Replaces a binding's type info with one built for columnDbType, caching it per type
		/// under accessorLock. Types outside the switch leave the binding unchanged, because change
		/// stays false. A cache hit leaves change true, so the cached object is applied.
		/// </summary>
		private static void SetColumnAccessor(Type objAccessorType, object column, Type dbTypeInfoType, object currentDbTypeInfo, OleDbType columnDbType)
		{
			bool change = true;
			object val;

			// https://connect.microsoft.com/SQLServer/feedback/details/254060/integration-services-severly-broken-script-component-destination-for-certain-column-types
			// There is a bug that occurs in integration services. When a VARCHAR(MAX) column is mapped to data, 
			// the underlining accessor wrapper type provided by internal SQL structure is broken and will cause corruption or OutOfMemory exception. 
			// The type information is therefore built here and cached per type.

			lock (accessorLock)
			{
				if (!accessorTypePool.TryGetValue(columnDbType, out val))
				{
					val = currentDbTypeInfo;
					switch (columnDbType)
					{
						case OleDbType.Char:
						case OleDbType.WChar:
							// Wide and ANSI variants of a width class share one ANSI type info
							// with length -1; they are still cached separately under each key.
							val = CreateDbTypeInfo(dbTypeInfoType, -1, true, false, OleDbType.Char, 129, "FixedAnsiString", typeof(string), 129, DbType.AnsiStringFixedLength);
							break;
						case OleDbType.VarChar:
						case OleDbType.VarWChar:
							val = CreateDbTypeInfo(dbTypeInfoType, -1, false, false, OleDbType.VarChar, 129, "VarAnsiString", typeof(string), 129, DbType.AnsiString);
							break;
						case OleDbType.LongVarChar:
						case OleDbType.LongVarWChar:
							val = CreateDbTypeInfo(dbTypeInfoType, -1, false, true, OleDbType.LongVarChar, 129, "LongAnsiString", typeof(string), 129, DbType.AnsiString);
							break;
						case DbTimeStampOffsetType:
							val = CreateDbTypeInfo(dbTypeInfoType, 20, true, false, DbTimeStampOffsetType, 146, "TimeStampOffset", typeof(DateTimeOffset), 146, DbType.DateTimeOffset);
							break;
						case DbTime2Type:
							val = CreateDbTypeInfo(dbTypeInfoType, 12, true, false, DbTime2Type, 145, "Time2", typeof(TimeSpan), 145, DbType.DateTimeOffset);
							break;
						case XmlType:
							val = CreateDbTypeInfo(dbTypeInfoType, -1, false, true, OleDbType.LongVarWChar, 141, "XmlText", typeof(string), 130, DbType.String);
							break;
						default:
							change = false;
							break;
					}

					if (change)
					{
						accessorTypePool[columnDbType] = val;
					}
				}
			}

			if (change)
			{
				ReflectionHelper.SetField(objAccessorType, column, "m_dbTypeInfo", new object[] { val });
			}
		}

		/// <summary>
		/// Calls the non-public constructor of the type-info class. The ten arguments must match
		/// its parameter order and types exactly, starting with the byte 255.
		/// </summary>
		private static object CreateDbTypeInfo(Type dbTypeInfoType, int fixedLength, bool isFixed, bool isLong, OleDbType oleDbType, short dbType, string typeName, Type dataType, short wType, DbType enumDbType)
		{
			return Activator.CreateInstance(dbTypeInfoType, BindingFlags.Instance | BindingFlags.NonPublic, null,
				new object[] { (byte)255, fixedLength, isFixed, isLong, oleDbType, dbType, typeName, dataType, wType, enumDbType }, null);
		}

		/// <summary>
		/// Pairs each writer with the column description at the same index. This relies on the
		/// bindings and the column descriptions having the same count and order.
		/// </summary>
		private void InitColumnWriters()
		{
			for (int col = 0; col < columns.Length; col++)
			{
				cws[col].Init(columns[col], accessorHandle);
			}
		}

		private void ColumnWritersFree()
		{
			for (int col = 0; col < cws.Count; col++)
			{
				cws[col].Free();
			}
		}

		/// <summary>
		/// Converts a boxed buffer value to the CLR type matching the OLE DB type code and writes
		/// it through the accessor's Value method. Null and DBNull bypass conversion. For example,
		/// the text "12,5" with a comma-decimal formatProvider becomes 12.5 for R8. Codes not
		/// listed are written unconverted.
		/// </summary>
		private void SetConvertedVariantValue(Type accessorType, short dbType, object writeColumn, object value)
		{
			if (value != null && !Convert.IsDBNull(value))
			{
				// convert variant

				switch (dbType)
				{
					case 0: // EMPTY
					case 1: // NULL
					case 9: // IDispatch
					case 12: // Variant
						// Variant-like targets receive TimeSpan and DateTimeOffset as fixed-format
						// text; other values pass through boxed.
						if (value is TimeSpan)
						{
							TimeSpan time = (TimeSpan)value;
							value = time.ToString("hh\\:mm\\:ss\\.fffffff");
						}
						else
						{
							if (value is DateTimeOffset)
							{
								DateTimeOffset dateTimeOffset = (DateTimeOffset)value;
								value = dateTimeOffset.ToString("yyyy-MM-dd HH:mm:ss.fffffff zzz");
							}
						}
						break;

					// String
					case 8: // BSTR
						value = Convert.ToString(value, formatProvider);
						break;

					case 16: // I1
						// Boxed short, int, long and decimal sources are converted with the
						// invariant culture through their typed Convert overloads; other sources
						// use formatProvider.
						if (value is short)
							value = Convert.ToSByte((short)value, CultureInfo.InvariantCulture);
						else
							value = Convert.ToSByte(value, formatProvider);
						break;
					case 2: // I2
						value = Convert.ToInt16(value, formatProvider);
						break;
					case 3: // I4
					case 10: // ERROR
						value = Convert.ToInt32(value, formatProvider);
						break;

					case 18: // UI2
						if (value is int)
							value = Convert.ToUInt16((int)value, CultureInfo.InvariantCulture);
						else
							value = Convert.ToUInt16(value, formatProvider);
						break;
					case 19: // UI4
						if (value is long)
							value = Convert.ToUInt32((long)value, CultureInfo.InvariantCulture);
						else
							value = Convert.ToUInt32(value, formatProvider);
						break;
					case 17: // UI1
						value = Convert.ToByte(value, formatProvider);
						break;

					case 20: // I8
						value = Convert.ToInt64(value, formatProvider);
						break;
					case 21: // UI8
						if (value is decimal)
							value = Convert.ToUInt64((decimal)value, CultureInfo.InvariantCulture);
						else
							value = Convert.ToUInt64(value, formatProvider);
						break;

					case 4: // R4
						value = Convert.ToSingle(value, formatProvider);
						break;

					case 5: // R8
						value = Convert.ToDouble(value, formatProvider);
						break;

					case 6: // Currency
					case 14: // Decimal
					case 131: // Numeric
						value = Convert.ToDecimal(value, formatProvider);
						break;

					case 7: // DateTime
					case 64: // FILETIME
					case 133: // DBDATE
					case 135: // DBTIMESTAMP
						value = Convert.ToDateTime(value, formatProvider);
						break;

					case 11: // Boolean
						// Boolean conversion ignores formatProvider.
						value = Convert.ToBoolean(value);
						break;

					default: break;
				}
			}

			WriteFastLoadColumn(accessorType, writeColumn, value);
		}

		/// <summary>
		/// This method is present purely because it allows a great performance gain 
		/// over reflection, since faster method invoker can be cached.
		/// </summary>
		/// <param name="objType"></param>
		/// <param name="writeColumn"></param>
		/// <param name="value"></param>
		private void WriteFastLoadColumn(Type objType, object writeColumn, object value)
		{
			// The invoker is resolved once from the first accessor type seen and reused for every
			// later column and instance.
			if (columnValueInvoker == null)
			{
				columnValueInvoker = ReflectionFastCall.GetMethodInvoker(objType.GetMethod("Value", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, new Type[] { typeof(object) }, null));
			}

			columnValueInvoker.Invoke(writeColumn, new object[] { value });
		}

		/// <summary>
		/// Releases, in order, the pinned accessor handle, the fast-load rowset COM object and the
		/// session. disposing is not consulted, so the finalizer runs the same steps.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (accessorHandle != null)
				{
					accessorHandle.DangerousRelease();
					accessorHandle.Dispose();
				}
				if (iRowsetFastLoad != null)
				{
					Marshal.ReleaseComObject(iRowsetFastLoad);
				}
				if (dataSourceObject != null)
				{
					dataSourceObject.Dispose();
				}
				disposed = true;
			}
		}

		~OleDbBulkCopy()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
