/*
 * Bulk-loads rows from an SSIS pipeline buffer into a database table through the OLE DB
 * IRowsetFastLoad interface, using reflection on non-public System.Data.OleDb members to reach a
 * raw session, open a fast-load rowset on the table and build a row accessor. InitManualBulkCopy
 * gets the session's IOpenRowset once. InitFastLoad opens a fast-load rowset with keep-identity,
 * keep-nulls and optional options properties. InitParameter builds the provider's column bindings,
 * the accessor and one OleDbColumnWriter per table column. For each buffer row, Insert and
 * InsertBatch have CopyFields fill the bound data buffer, then call InsertRow, free per-row writer
 * state and notify the binding. After every Commit the rowset and accessor are rebuilt, and
 * Dispose releases the accessor, the rowset and the managed connection wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Each instance holds its own rowset, accessor handle and column writers, which must be
    /// released through Dispose. The static caches and invokers below are shared by all instances;
    /// the two caches are guarded by _syncRoot.
    /// </summary>
    public class OleDbBulkCopy : IDisposable
    {
        #region DataCaches

        /// <summary>
        /// Single lock guarding both type caches, taken in GetSpecOleDbValueObject and in the
        /// static SetValue.
        /// </summary>
        private static readonly object _syncRoot = new object();
        /// <summary>
        /// Replacement value-object descriptors built by the static SetValue, keyed by OleDbType,
        /// so each descriptor is constructed once per AppDomain. Only the string, time-offset, time
        /// and XML cases handled in that switch are stored here.
        /// </summary>
        private static readonly Dictionary<OleDbType, object> _variants = new Dictionary<OleDbType, object>();
        /// <summary>
        /// Static value-object fields read by name from the provider's value-object type, keyed by
        /// OleDbType. An OleDbType with no entry in the name map returns null and is not cached.
        /// </summary>
        private static readonly Dictionary<OleDbType, object> _oleDbTypes = new Dictionary<OleDbType, object>();

        #endregion

        #region InvokeHandlers

        /// <summary>
        /// Delegate to the row binding's non-public OnInserted(), built once in InitParameter and
        /// then reused by every instance. It is called after each InsertRow.
        /// </summary>
        private static ReflectionFastCall.FastInvokeHandler _invokeInsert;
        /// <summary>
        /// Delegate to the binding's non-public Value(object) method, built lazily in SetValueEx
        /// from the first binding type it sees and shared by every instance.
        /// </summary>
        private static ReflectionFastCall.FastInvokeHandler _invokeValueSet;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for pipeline loads: it only stores its arguments and does not touch the
        /// connection, so native setup waits for the first Insert, InsertBatch or
        /// IsBulkLoadSupported. fieldsIdx maps a table column name to its buffer index;
        /// externalToInputColumn maps the same name to its input column. Any name in fieldsIdx must
        /// also be a key in externalToInputColumn, or InitParametersRowBinding throws
        /// KeyNotFoundException.
        /// </summary>
        public OleDbBulkCopy(DatabaseDestination destination,
            Dictionary<string, int> fieldsIdx, Dictionary<string, IDTSInputColumn100> externalToInputColumn,
            string tableName, bool identityInsert, string options, bool temporaryTable, bool isIBMi, bool keepNulls, IFormatProvider formatProvider)
        {
            _destination = destination;
            // Reflection in InitManualBulkCopy and InitFastLoad runs on this connection's runtime
            // type and assembly, so it must be the OLE DB provider connection.
            _cn = _destination.Connection;
            _fieldsIdx = fieldsIdx;
            _externalToInputColumn = externalToInputColumn;
            _tableName = tableName;
            _identityInsert = identityInsert;
            _keepNulls = keepNulls;
            _options = options;
            _temporaryTable = temporaryTable;
            _isIBMi = isIBMi;
            _formatProvider = formatProvider;
        }

        /// <summary>
        /// Minimal constructor: it sets only the connection and table name, so _destination and the
        /// mapping dictionaries stay null. That is enough for IsBulkLoadSupported, but Insert and
        /// InsertBatch read _destination.BatchSize and therefore need the full constructor.
        /// </summary>
        public OleDbBulkCopy(DbConnection connection, string tableName)
        {
            _cn = connection;
            _tableName = tableName;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Turns a failing HRESULT into an exception and never returns normally. It reads the
        /// current COM error object through Utils.GetErrorInfo and puts the code, the error source
        /// and the description into the message.
        /// </summary>
        internal static void HandleError(int a)
        {
            IErrorInfo i_info;
            Utils.GetErrorInfo(0, out i_info);
            // With no error object available, only the numeric code can be reported, so a shorter
            // message is thrown.
            if (i_info == null)
                throw new Exception(string.Format(Res.DatabaseDestination.CannotGetErrorInfo_1P, a));

            string s_source;
            i_info.GetSource(out s_source);

            string s_desc;
            i_info.GetDescription(out s_desc);

            // The error object is released before throwing so its reference is not held until
            // finalization.
            Marshal.ReleaseComObject(i_info);

            throw new Exception(string.Format(Res.DatabaseDestination.OleDBErrorInfo_3P, a, s_source, s_desc));
        }

        /// <summary>
        /// Streaming load: the first call sets up the session, rowset and accessor, since
        /// _fastLoad_ is still null. _copied counts rows since the last commit and survives between
        /// calls, so one batch can span several buffers. Example with BatchSize 1000 and 2500 rows
        /// over one or more calls ending the rowset: commits happen after rows 1000 and 2000, and
        /// the last 500 are committed at EndOfRowset.
        /// </summary>
        internal void Insert(PipelineBufferWS buf)
        {
            if (_fastLoad_ == null)
            {
                InitManualBulkCopy();
                InitFastLoad();
                InitParameter();
            }

            // With a BatchSize of 0, _copied is at least 1 after the increment, so the threshold
            // test is true after every row and each row is committed on its own.
            int nCommitSize = _destination.BatchSize;

            // The private m_buffer field of the wrapped PipelineBuffer gives the native buffer
            // interface, which lets CopyFields read raw column data with GetData.
            Patch.IDTSBufferR m_buff = (Patch.IDTSBufferR) Utils.GetField(buf.Wrapped, "m_buffer");

            // The native buffer stays locked for the whole row loop and is unlocked only after the
            // last row has been copied and inserted.
            m_buff.LockData();
            // The loop runs over the native row count from index 0, regardless of where the
            // managed cursor stood before the call.
            uint rowCnt = m_buff.GetRowCount();
            for (int k = 0; k < rowCnt; k++)
            {
                // Moving the managed cursor keeps the managed reads in CopyFields (IsNull,
                // GetBlobData, GetString, the indexer) on the same row that m_buff.GetData reads
                // by index k.
                buf.Wrapped.CurrentRow = k;

                // copy fields to data buffer 
                CopyFields(buf, m_buff, k);

                // InsertRow hands the provider the accessor handle and the data buffer that the
                // column writers were initialised against in InitColPtrs.
                int hr = _fastLoad_.InsertRow(_hAccessor_, _pData_);

                if (hr < 0)
                    HandleError(hr);

                // Free is called on every writer after the provider has taken the row, before the
                // next row is copied.
                FreeHandlers();

                // The binding's OnInserted is invoked with no arguments once per inserted row.
                _invokeInsert.Invoke(_rowBinding_, null);

                // The destination's row counter and _copied are both advanced before the threshold
                // check, so a committed batch is already counted.
                _destination.IncrementRowsWritten(1);
                _copied++;
                // Commit resets _copied and reopens the rowset, so the rows that follow in this
                // loop go to a new rowset.
                if (_copied >= nCommitSize)
                    Commit();
            }
            m_buff.UnlockData();
            
            // The remainder is committed only on the final buffer; on earlier buffers pending rows
            // wait for the threshold or for a later call.
            if (buf.Wrapped.EndOfRowset && _copied>0)
                Commit();
        }

        /// <summary>
        /// Commits the current fast-load rowset with fDone set to true, after which that rowset
        /// accepts no more rows. For that reason a new rowset is opened and a new accessor and
        /// writers are built straight away. A negative HRESULT throws through HandleError before
        /// _copied is reset.
        /// </summary>
        private void Commit()
        {
            int hr = _fastLoad_.Commit(true);

            if (hr < 0)
                HandleError(hr);

            _copied = 0;

            InitFastLoad();
            InitParameter();
        }

        /// <summary>
        /// Chunked load: each call opens a fresh rowset and accessor, inserts up to BatchSize rows
        /// starting at the buffer's next unread row, and commits once. Example: BatchSize 500 and
        /// RowCount 1200 with the cursor before row 0 inserts rows 0 to 499; later rows are left
        /// for the cursor to reach.
        /// </summary>
        internal void InsertBatch(PipelineBufferWS buf)
        {
            // The session is obtained only on the first call; afterwards _fastLoad_ is set and
            // only the rowset and accessor are rebuilt.
            if (_fastLoad_ == null)
                InitManualBulkCopy();

            InitFastLoad();
            InitParameter();

            int nChunk = _destination.BatchSize;
            // Reset here so ProcessedRows reports only the rows inserted by this call.
            _copied = 0;

            Patch.IDTSBufferR m_buff = (Patch.IDTSBufferR) Utils.GetField(buf.Wrapped, "m_buffer");

            m_buff.LockData();
            m_buff.GetRowCount();

            // NextRow advances the managed cursor to the first unread row. If there is none, no
            // row is inserted, but the empty rowset is still committed below.
            if (buf.Wrapped.NextRow())
            {
                // The upper bound is clipped to the row count. Example: cursor at 1000, chunk 500,
                // RowCount 1200 gives bound 1200, so rows 1000 to 1199 are inserted.
                int nBound = buf.Wrapped.CurrentRow + nChunk;
                nBound = Math.Min(nBound, buf.Wrapped.RowCount);
                for (int k = buf.Wrapped.CurrentRow; k < nBound; k++)
                {
                    buf.Wrapped.CurrentRow = k;

                    // copy fields to data buffer 
                    CopyFields(buf, m_buff, k);

                    _copied++;

                    int hr = _fastLoad_.InsertRow(_hAccessor_, _pData_);

                    if (hr < 0)
                        HandleError(hr);

                    FreeHandlers();

                    _invokeInsert.Invoke(_rowBinding_, null);
                }
            }
            m_buff.UnlockData();

            // One commit covers every row of the call and finishes this rowset, which is why the
            // next call reopens it at the top.
            int hrCommit = _fastLoad_.Commit(true);

            if (hrCommit < 0)
                HandleError(hrCommit);
        }

        /// <summary>
        /// Fills the accessor's data buffer for one row, one writer per table column, matched by
        /// index i. Mapped columns that hold nulls are set to DBNull. Otherwise the provider
        /// binding type (DbType, compared against DbTypes codes) and the SSIS input DataType
        /// together pick a copy path. Fixed-size values are copied raw from a DTP_VARIANT read from
        /// the native buffer; long data is read through the managed buffer; variant targets get
        /// formatted strings. An unsupported pairing throws with the external column name, and
        /// unknown binding types fall back to the converting SetValue.
        /// </summary>
        private unsafe void CopyFields(PipelineBufferWS buf, Patch.IDTSBufferR m_buff, int row)
        {
            // The provider's binding type is taken from the first binding and used only by the
            // fallback branch, so at least one bound column is required.
            Type tColumnWriter = _columnWriters[0].GetType();

            // The loop runs over _columnWriters but indexes _colWriters with the same i, so the
            // provider bindings and the writers must be in the same column order.
            for (int i = 0; i < _columnWriters.Length; i++)
            {
                OleDbColumnWriter colWriter = _colWriters[i];
                // A fresh variant on the stack for each column; its address is what GetData fills.
                DTP_VARIANT pData = new DTP_VARIANT();

                if (colWriter.IsMapped)
                {
                    // Nulls are handled before any GetData call, so the typed copy paths below
                    // only ever see non-null values.
                    if (buf.Wrapped.IsNull(colWriter.BufferIndex))
                    {
                        colWriter.SetValueDBNull();
                        continue;
                    }

                    // For integer targets, an input of the same size or any smaller integer type
                    // is accepted. Example: a DT_UI2 input into a DT_I4 column takes the raw copy
                    // path, while a DT_I8 input into a DT_I4 column reaches the default case and
                    // throws.
                    switch (colWriter.DbType)
                    {
                        case (short)DbTypes.DT_I1:
                        case (short)DbTypes.DT_UI1:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_I1:
                                case DataType.DT_UI1:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        case (short)DbTypes.DT_I2:
                        case (short)DbTypes.DT_UI2:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_I2:
                                case DataType.DT_I1:
                                case DataType.DT_UI1:
                                case DataType.DT_UI2:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        case (short)DbTypes.DT_I4:
                        case (short)DbTypes.DT_UI4:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_I4:
                                case DataType.DT_I2:
                                case DataType.DT_I1:
                                case DataType.DT_UI1:
                                case DataType.DT_UI2:
                                case DataType.DT_UI4:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        case (short)DbTypes.DT_I8:
                        case (short)DbTypes.DT_UI8:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_I8:
                                case DataType.DT_I4:
                                case DataType.DT_I2:
                                case DataType.DT_I1:
                                case DataType.DT_UI1:
                                case DataType.DT_UI2:
                                case DataType.DT_UI4:
                                case DataType.DT_UI8:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        case (short)DbTypes.DT_BOOL:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_BOOL:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        case (short)DbTypes.DT_CY:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_CY:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        case (short)DbTypes.DT_R4:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_R4:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        // A double column accepts both double and single input; a single column,
                        // above, accepts only single.
                        case (short)DbTypes.DT_R8:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_R8:
                                case DataType.DT_R4:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        case (short)DbTypes.DT_NUMERIC:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_NUMERIC:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        case (short)DbTypes.DT_DECIMAL:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_DECIMAL:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        case (short)DbTypes.DT_GUID:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_GUID:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        // Fixed-length byte input is copied from the variant. DT_IMAGE input is a
                        // blob, so its full length is read through the managed buffer into a byte
                        // array.
                        case (short)DbTypes.DT_BYTES:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_BYTES:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_BytesCopy(pData);
                                    break;
                                case DataType.DT_IMAGE:
                                    byte[] rgb = buf.Wrapped.GetBlobData(colWriter.BufferIndex, 0, (int)buf.Wrapped.GetBlobLength(colWriter.BufferIndex));
                                    colWriter.Value_BYTES(rgb);
                                    break;
                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                        DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        // DT_TEXT input is passed on as the raw blob bytes, with no decoding into
                        // a string.
                        case (short)DbTypes.DT_STR:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_STR:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_STRCopy(pData);
                                    break;
                                case DataType.DT_TEXT:
                                    byte[] rgb = (byte[])buf.Wrapped.GetBlobData(colWriter.BufferIndex, 0, (int)buf.Wrapped.GetBlobLength(colWriter.BufferIndex));
                                    colWriter.Value_BYTES(rgb);
                                    break;
                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                        DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        // DT_NTEXT input is read as a managed string through the managed buffer,
                        // while DT_WSTR is copied straight from the variant.
                        case (short)DbTypes.DT_WSTR:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_WSTR:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_WSTRCopy(pData);
                                    break;
                                case DataType.DT_NTEXT:
                                    string s = buf.Wrapped.GetString(colWriter.BufferIndex);
                                    colWriter.Value_WSTR(s);
                                    break;
                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                        DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;


                        case (short)DbTypes.DT_DATE:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_DATE:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        case (short)DbTypes.DT_DBDATE:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_DBDATE:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        case (short)DbTypes.DT_DBTIME:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_DBTIME:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;
                                // A DT_DBTIME2 input going into a DBTIME column is copied with
                                // DT_DBTIME passed as the type, so the writer treats the data as
                                // DBTIME.
                                case DataType.DT_DBTIME2:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData, DataType.DT_DBTIME);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        // Both timestamp input kinds take the same raw copy path into a
                        // DBTIMESTAMP column.
                        case (short)DbTypes.DT_DBTIMESTAMP:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_DBTIMESTAMP:
                                case DataType.DT_DBTIMESTAMP2:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        case (short)DbTypes.DT_DBTIMESTAMPOFFSET:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_DBTIMESTAMPOFFSET:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        case (short)DbTypes.DT_DBTIME2:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_DBTIME2:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        // For variant columns, date and time inputs are read through the managed
                        // buffer and formatted with the Constants patterns. DT_DBDATE uses GetDate
                        // and the others use GetDateTime, GetTime or GetDateTimeOffset. Any other
                        // input type is passed boxed, as read from the indexer.
                        case (short)DbTypes.DT_VARIANT:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_DBDATE:
                                    DateTime d_dbdate = buf.Wrapped.GetDate(colWriter.BufferIndex);
                                    string s_dbdate = d_dbdate.ToString(Constants.DateTimeFormat);
                                    colWriter.Value_VARIANT(s_dbdate);
                                    break;
                                case DataType.DT_DATE:
                                case DataType.DT_FILETIME:
                                case DataType.DT_DBTIMESTAMP:
                                case DataType.DT_DBTIMESTAMP2:
                                    DateTime d_date = buf.Wrapped.GetDateTime(colWriter.BufferIndex);
                                    string s_date = d_date.ToString(Constants.DateTimeFormat);
                                    colWriter.Value_VARIANT(s_date);
                                    break;
                                case DataType.DT_DBTIME:
                                case DataType.DT_DBTIME2:
                                    TimeSpan d_time = buf.Wrapped.GetTime(colWriter.BufferIndex);
                                    string s_time = d_time.ToString(Constants.TimeSpanFormat);
                                    colWriter.Value_VARIANT(s_time);
                                    break;
                                case DataType.DT_DBTIMESTAMPOFFSET:
                                    DateTimeOffset d_dto = buf.Wrapped.GetDateTimeOffset(colWriter.BufferIndex);
                                    string s_dto = d_dto.ToString(Constants.DateTimeOffsetFormat);
                                    colWriter.Value_VARIANT(s_dto);

                                    break;

                                default:
                                    object b = buf.Wrapped[colWriter.BufferIndex];
                                    colWriter.Value_VARIANT(b);
                                    break;
                            }
                            break;
                        case (short)DbTypes.DT_FILETIME:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_FILETIME:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ValueData(ref pData);
                                    break;

                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                    DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        // The by-reference binding kinds accept the same input types as their
                        // plain counterparts but go through the ByRef writer methods. Free is
                        // called on every writer after the row is inserted.
                        case (short)DbTypes.DT_BYTES_BYREF:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_BYTES:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ByRefBytesCopy(pData);
                                    break;
                                case DataType.DT_IMAGE:
                                    byte[] rgb = buf.Wrapped.GetBlobData(colWriter.BufferIndex, 0, (int)buf.Wrapped.GetBlobLength(colWriter.BufferIndex));
                                    colWriter.Value_ByRefBYTES(rgb);
                                    break;
                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                        DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        case (short)DbTypes.DT_STR_BYREF:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_STR:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ByRefStrCopy(pData);
                                    break;
                                case DataType.DT_TEXT:
                                    byte[] rgb = buf.Wrapped.GetBlobData(colWriter.BufferIndex, 0, (int)buf.Wrapped.GetBlobLength(colWriter.BufferIndex));
                                    colWriter.Value_ByRefBYTES(rgb);
                                    break;
                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                        DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        case (short)DbTypes.DT_WSTR_BYREF:
                            switch (colWriter.DataType)
                            {
                                case DataType.DT_WSTR:
                                    m_buff.GetData(row, colWriter.BufferIndex, &pData);
                                    colWriter.Value_ByRefWStrCopy(pData);
                                    break;
                                case DataType.DT_NTEXT:
                                    string s = buf.Wrapped.GetString(colWriter.BufferIndex);
                                    colWriter.Value_ByRefWSTR(s);
                                    break;
                                default:
                                    throw new Exception(string.Format(Res.DatabaseDestination.UnsupportedTableColumnMapping_1P,
                                        DatabaseDestinationMappings.GetExtColumnName(colWriter.ColumnName)));
                            }
                            break;
                        // For any other binding type, the value is fetched by column name through
                        // the destination, converted by the binding's type code and stored through
                        // the binding's Value setter.
                        default:
                            object o_value = _destination.GetBufferValue(buf, colWriter.ColumnName);
                            SetValue(tColumnWriter, colWriter.DbType, _columnWriters[i], o_value);
                            break;
                    }
                    // A mapped column is finished here, so the unmapped handling below runs only
                    // for columns with no input.
                    continue;
                }

                // Unmapped columns are left untouched for temporary tables. Otherwise they are set
                // to DBNull when _isIBMi is true and to Empty when it is false.
                if (!_temporaryTable)
                {
                    if (_isIBMi)
                        colWriter.SetValueDBNull();
                    else
                        colWriter.SetValueEmpty();
                }
            }
        }
        #endregion

        #region BulkCopy

        /// <summary>
        /// Opens the session and tries to open a fast-load rowset to see whether bulk load can
        /// proceed. A successfully opened rowset stays in _fastLoad_ until the next InitFastLoad or
        /// Dispose. An exception from InitManualBulkCopy itself is not caught and escapes to the
        /// caller.
        /// </summary>
        public bool IsBulkLoadSupported()
        {
            InitManualBulkCopy();
            var b = false;
            try
            {
                InitFastLoad();
            }
            catch (Exception)
            {
                b = true;
            }
            // Returns false only when both attempts fail. Example: if the connection property was
            // set (_isFastLoadDisabled false), the result is true even if the open threw; if the
            // property failed but the rowset opened, it is also true.
            return !_isFastLoadDisabled || !b;
        }

        #region properties
        /// <summary>
        /// total row rows processed in current batch
        /// </summary>
        internal Int32 ProcessedRows
        {
            // In Insert this is the number of rows since the last commit; after InsertBatch it is
            // the number of rows the last call inserted.
            get{ return _copied;}
        }
        /// <summary>
        /// Guards Dispose(bool) so its releases run at most once.
        /// </summary>
        bool _disposed = false;

        #endregion

        #region privates

        /// <summary>
        /// Prepares a raw OLE DB session. It first tries to switch on SQL Server fast load at
        /// connection level; failure is only recorded so that InitFastLoad can ask for
        /// IRowsetFastLoad as a rowset property instead. It then creates a new internal session
        /// object, swaps its session handle for one filled by the session wrapper's GetSession, and
        /// keeps the disposable OLE DB connection wrapper whose Value supplies IOpenRowset.
        /// </summary>
        void InitManualBulkCopy()
        {
            Type tOleDbConnection = _cn.GetType();
            try
            {
                // To enable fastload on SQL 2005, we need to set the connection property as well.
                ReflectionHelper.CallPriv(tOleDbConnection, _cn,
                    "SetProperties", new object[] {OleDbIdentifiers.DBPROPSET_SQLSERVERDATASOURCE,
                                        OleDbIdentifiers.SSPROP_ENABLEFASTLOAD, string.Empty, false, true});
            }
            catch (Exception)
            {
                // Any exception from SetProperties only sets this flag, which adds an extra
                // property in InitFastLoad and changes the outcome of IsBulkLoadSupported.
                _isFastLoadDisabled = true;
            }

            // ConstructNewSession returns the provider's internal session-bearing object, whose
            // private handle, wrapper and session fields are used below.
            object oleDbConnectionInternal = ReflectionHelper.CallPriv(tOleDbConnection, _cn, "ConstructNewSession");

            Type tOleDbConnectionInternal = oleDbConnectionInternal.GetType();

            SafeHandle oleDbHandle = ReflectionHelper.GetField<SafeHandle>(tOleDbConnectionInternal, oleDbConnectionInternal, "_sessionHandle");
            // The existing session handle is disposed before a replacement is stored; its runtime
            // type is still used below to construct the new one.
            oleDbHandle.Dispose();

            object sessionWrapper = ReflectionHelper.GetField(tOleDbConnectionInternal, oleDbConnectionInternal, "_sessionWrapper");

            object session = ReflectionHelper.GetField(tOleDbConnectionInternal, oleDbConnectionInternal, "_session");

            // An empty handle of the same type is passed as the second argument of GetSession,
            // which fills pars[1] in place, hence the object array.
            object oleDbHandle2 = ReflectionHelper.ConstructPriv(oleDbHandle.GetType());
            object[] pars = new object[] { session, oleDbHandle2 };
            ReflectionHelper.CallPriv(sessionWrapper.GetType(), sessionWrapper, "GetSession", pars);

            // The handle filled by GetSession is written back into _sessionHandle.
            ReflectionHelper.SetField(tOleDbConnectionInternal, oleDbConnectionInternal, "_sessionHandle", new object[] { pars[1] });

            // The wrapper is kept in a field because it owns the IOpenRowset reference; Dispose
            // disposes it.
            _oleDbManagedConnection = (IDisposable) ReflectionHelper.CallPriv(tOleDbConnection, _cn, "GetOleDbConnection");

            _openRowsetWrapper = ReflectionHelper.GetPrivProp<IOpenRowset>(_oleDbManagedConnection.GetType(), _oleDbManagedConnection, "Value");
        }

        /// <summary>
        /// Opens a fresh IRowsetFastLoad on _tableName. Any previous rowset is released first, so
        /// this is safe to call again after Commit. The table is named through a DBID that points
        /// at a native string handle, and the SQL Server rowset properties are packed into a
        /// provider property set. Both handles are reference-counted around the native call.
        /// </summary>
        void InitFastLoad()
        {
            #region DoFastLoad

            if (_fastLoad_ != null)
                Marshal.ReleaseComObject(_fastLoad_);

            // The provider's internal handle type is found by name in the connection type's
            // assembly and constructed from the table name. Its native pointer becomes the DBID
            // name below.
            SafeHandle sh = ReflectionHelper.ConstructPriv<SafeHandle>(Type.GetType("System.Data.OleDb.OleDbHandle, System.Data, Version=" + _cn.GetType().Assembly.FullName), _tableName);

            bool success = false;

            // The reference added here keeps the table-name memory alive while its raw pointer
            // sits in the DBID; it is released after OpenRowset.
            sh.DangerousAddRef(ref success);
            if (!success)
            {
                throw new Exception(Res.DatabaseDestination.AddReferenceError);
            }

            tagDBID tagDbid = new tagDBID();
            tagDbid.uGuid = Guid.Empty;
            tagDbid.eKind = 2;
            // The DBID carries the name pointer in ulPropid and an empty GUID.
            tagDbid.ulPropid = sh.DangerousGetHandle();

            //create com safehandle

            Type tOleDbPropertySet = Type.GetType("System.Data.OleDb.OleDbPropertySet, System.Data, Version=" + _cn.GetType().Assembly.FullName);

            SafeHandle csh = ReflectionHelper.ConstructPriv<SafeHandle>(tOleDbPropertySet, 1);

            Type tOleDbPropertyValue = Type.GetType("System.Data.OleDb.OleDbPropertyValue, System.Data, Version=" + _cn.GetType().Assembly.FullName);

            // Two properties are always sent (keep identity and keep nulls), plus one if fast load
            // must be requested here, plus one for non-empty options. Example: fast load disabled
            // and options set gives 4 entries in the order fast load, identity, nulls, options.
            int cProp = 2;

            if (_isFastLoadDisabled)
                cProp++;

            if (!String.IsNullOrEmpty(_options))
                cProp++;

            object[] ops = (object[])Array.CreateInstance(tOleDbPropertyValue, cProp);
            int iop = 0;

            if (_isFastLoadDisabled)
            {
                // Taken only when the connection-level switch failed in InitManualBulkCopy, so the
                // rowset itself requests the IRowsetFastLoad interface.
                ops[iop] = ReflectionHelper.ConstructPriv(tOleDbPropertyValue, OleDbIdentifiers.SSPROP_IRowsetFastLoad, false, true);
                iop++;
            }

            ops[iop] = ReflectionHelper.ConstructPriv(tOleDbPropertyValue, OleDbIdentifiers.SSPROP_FASTLOADKEEPIDENTITY, false, _identityInsert);
            iop++;

            ops[iop] = ReflectionHelper.ConstructPriv(tOleDbPropertyValue, OleDbIdentifiers.SSPROP_FASTLOADKEEPNULLS, false, _keepNulls);
            iop++;

            // The options entry always lands in the last slot, which the count above reserved only
            // when options are non-empty.
            if (!String.IsNullOrEmpty(_options))
                ops[iop] = ReflectionHelper.ConstructPriv(tOleDbPropertyValue, OleDbIdentifiers.SSPROP_FASTLOADOPTIONS, false, _options);

            // The array is added as set index 0 under the SQL Server rowset property-set GUID.
            ReflectionHelper.CallPriv(tOleDbPropertySet, csh, "Add", 0, OleDbIdentifiers.DBPROPSET_SQLSERVERROWSET, ops);

            object o_fastLoad;

            success = true;
            try
            {
                // The property-set handle is held while its raw pointer is in use, and the finally
                // block releases it whether or not OpenRowset fails.
                csh.DangerousAddRef(ref success);
                // Requests IID_IRowsetFastLoad on the table DBID with one property set; a negative
                // HRESULT throws through HandleError.
                int hr = _openRowsetWrapper.OpenRowset(IntPtr.Zero, tagDbid, IntPtr.Zero, ref OleDbIdentifiers.IID_IRowsetFastLoad, 1, csh.DangerousGetHandle(), out o_fastLoad);
                if (hr < 0)
                    HandleError(hr);
            }
            finally
            {
                if (success)
                    csh.DangerousRelease();
            }

            // These run only after a successful open, since HandleError always throws.
            csh.Dispose();
            sh.DangerousRelease();

            // Replaces the rowset released at the top of this method.
            _fastLoad_ = (IRowsetFastLoad)o_fastLoad;

            #endregion
        }

        /// <summary>
        /// Builds the row accessor for the current fast-load rowset. A provider OleDbDataReader is
        /// created over the rowset to get its schema and bind info, and column names are recorded.
        /// The bind info is adjusted to the input columns, and the binding array and accessor are
        /// created on the rowset. The writers are then initialised against the new accessor. It
        /// must run after every InitFastLoad because the accessor belongs to that rowset.
        /// </summary>
        void InitParameter()
        {
            #region DoParameter
            // The release pairs with the DangerousAddRef taken on this handle in the previous
            // InitParameter call; the handle is then disposed.
            if (_hAccessor_ != null)
            {
                // this must not be changed
                _hAccessor_.DangerousRelease();
                _hAccessor_.Dispose();
            }

            Type tOleDbDataReader = typeof(OleDbDataReader);

            // The reader comes from the provider's non-public constructor with the connection, no
            // command and default behaviour. It is used only to read rowset metadata and bind
            // info.
            OleDbDataReader _sch = ReflectionHelper.ConstructPriv<OleDbDataReader>(tOleDbDataReader, _cn, null, 0, CommandBehavior.Default);
            
            //Init inner shared iternal RowBinding // hAccessor properties
            ReflectionHelper.CallPriv(tOleDbDataReader, _sch, "InitializeIRowsetInfo", new object[] { _fastLoad_, false, false });

            ArrayList list = new ArrayList();

            // Column names are taken in schema-table order; InitParametersRowBinding pairs
            // _colNames[ii] with bind info ii, so the two orders must agree.
            foreach (DataRow dataRow in _sch.GetSchemaTable().Rows)
                list.Add(dataRow["ColumnName"]);
            
            _colNames = (string[])list.ToArray(typeof(string));

            // Runs after _colNames is filled and before CreateColumnBindingArray, so the edited
            // value objects, lengths, precisions and scales are in place when the binding array is
            // created.
            InitParametersRowBinding(tOleDbDataReader, _sch);
                       
            // Only the first element of the binding array is used as the row binding.
            _rowBinding_ = ReflectionHelper.CallPriv<Object[]>(tOleDbDataReader, _sch, "CreateColumnBindingArray", new object[] { false })[0];

            Type tRowBinding = _rowBinding_.GetType();

            //bind hAccessor
            ReflectionHelper.CallPriv(tRowBinding, _rowBinding_, "CreateAccessor", _fastLoad_, 2);

            Object obj = ReflectionHelper.GetField(tRowBinding, _rowBinding_, "m_hAccessor");

            _hAccessor_ = obj as SafeHandle;

            Type tHAccessor = _hAccessor_.GetType();

            bool success = false;

            // The reference taken here keeps the accessor handle valid while its raw values are in
            // use. It is released in the next InitParameter or in Dispose.
            _hAccessor_.DangerousAddRef(ref success);
            if (!success)
            {
                throw new Exception(Res.DatabaseDestination.AddReferenceError);
            }

            _hAccessorHandle_ = ReflectionHelper.GetField<IntPtr>(tHAccessor, _hAccessor_, "handle");

            _dwAccessor_ = ReflectionHelper.CallPriv<IntPtr>(tHAccessor, _hAccessor_, "DangerousGetHandle");

            // The per-column binding objects, in the order CopyFields walks alongside _colWriters.
            _columnWriters = ReflectionHelper.CallPriv<Object[]>(tRowBinding, _rowBinding_, "Bindings");

            // Built once from the first binding type seen; later instances reuse the same
            // delegate.
            if (_invokeInsert == null)
            {
                _invokeInsert = ReflectionFastCall.GetMethodInvoker(tRowBinding.GetMethod(
                    "OnInserted", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, new Type[0], null));
            }

            // Every writer is re-pointed at its binding and the new accessor after each rebuild.
            InitColPtrs();
            
            #endregion
        }

        /// <summary>
        /// Creates one OleDbColumnWriter per provider bind info entry. Unmapped columns stop after
        /// their writer is marked. For mapped columns, the first matching rule wins: string and
        /// text inputs, time-offset, time2 and XML cases get a replacement value object through
        /// SetValue, with length, precision and scale copied from the input column (XML excepted).
        /// Any other input type has its OleDbType recomputed from the input column and is swapped
        /// only when it differs.
        /// </summary>
        private void InitParametersRowBinding(Type type, OleDbDataReader sch)
        {
            Array o = ReflectionHelper.GetField<Array>(type, sch, "m_rgBindInfo");
            _colWriters = new List<OleDbColumnWriter>();

            // The bind info element type is taken from entry 0, so at least one entry must exist.
            Type tRowBinding = o.GetValue(0).GetType();
            
            for (int ii = 0; ii < o.Length; ii++)
            {
                OleDbColumnWriter ocw = new OleDbColumnWriter();
                _colWriters.Add(ocw);

                string colName = _colNames[ii];
                IDTSInputColumn100 inputColumn = null;
                ocw.ColumnName = colName;
                // A column counts as mapped only when its table name is in _fieldsIdx, matched
                // exactly with that dictionary's comparer.
                if (_fieldsIdx.ContainsKey(colName))
                {
                    ocw.IsMapped = true;
                    ocw.BufferIndex = _fieldsIdx[colName];
                    inputColumn = _externalToInputColumn[colName];
                    ocw.DataType = inputColumn.DataType;
                }
                else
                {
                    // Unmapped writers get buffer index -1 and DataType 0, and CopyFields gives
                    // them DBNull or Empty instead of reading the buffer.
                    ocw.IsMapped = false;
                    ocw.BufferIndex = -1;
                    ocw.DataType = 0;
                    continue;
                }

                Object o1 = o.GetValue(ii);
                Object o2 = ReflectionHelper.GetField(tRowBinding, o.GetValue(ii), "valueObject");

                Type tValueObject = o2.GetType();
                // As named here, code holds the value object's dbType field and dbType holds its
                // varTypeCode field; the tests below use them in that sense.
                short code = ReflectionHelper.GetField<short>(tValueObject, o2, "dbType");
                short dbType = ReflectionHelper.GetField<short>(tValueObject, o2, "varTypeCode");
                OleDbType oleDbType = ReflectionHelper.GetField<OleDbType>(tValueObject, o2, "oleDbType");

                // The binding's own OleDbType is passed to SetValue, so a Char/WChar,
                // VarChar/VarWChar or LongVarChar/LongVarWChar binding gets the matching ANSI
                // string descriptor.
                if (code == (short)DbTypes.DT_WSTR &&
                    (ocw.DataType == DataType.DT_STR || ocw.DataType == DataType.DT_TEXT))    //input type is VARCHAR
                {
                    SetValue(tRowBinding, o1, tValueObject, o2, oleDbType);
                    SetColumnDataDetails(tRowBinding, o1, inputColumn);
                    continue;
                }
                // For DT_STR input not caught above, the VarChar descriptor is forced regardless
                // of the binding's type.
                if (ocw.DataType == DataType.DT_STR)
                {
                    SetValue(tRowBinding, o1, tValueObject, o2, OleDbType.VarChar); //set OleDbType.VarChar value object
                    SetColumnDataDetails(tRowBinding, o1, inputColumn);
                    continue;
                }

                if (ocw.DataType == DataType.DT_TEXT) //just to handle scale
                {
                    SetValue(tRowBinding, o1, tValueObject, o2, OleDbType.LongVarChar);
                    SetColumnDataDetails(tRowBinding, o1, inputColumn);
                    continue;
                }
                if (ocw.DataType == DataType.DT_DBTIMESTAMPOFFSET)
                {
                    SetValue(tRowBinding, o1, tValueObject, o2, (OleDbType)DbTypes.DT_DBTIMESTAMPOFFSET);
                    SetColumnDataDetails(tRowBinding, o1, inputColumn);
                    continue;
                }
                if (ocw.DataType == DataType.DT_DBTIME2) 
                {
                    SetValue(tRowBinding, o1, tValueObject, o2, (OleDbType)DbTypes.DT_DBTIME2);
                    SetColumnDataDetails(tRowBinding, o1, inputColumn);
                    continue;
                }
                // For XML the value object is replaced, but length, precision and scale keep the
                // provider's values.
                if (dbType == (short)DbTypes.DT_XML &&
                    ocw.DataType == DataType.DT_NTEXT)
                {
                    SetValue(tRowBinding, o1, tValueObject, o2, (OleDbType)DbTypes.DT_XML);
                    continue;
                }

                // otherwise, update oleDbType based on input column
                int size = 0;
                byte precision = 0;
                // Only the returned OleDbType is used here; the size and precision outputs are
                // discarded.
                OleDbType oleDbType2 = OleDbCommands.GetOleDbType(_destination, ocw.DataType, ref size, ref precision);

                // If the provider type has no static value object for the new OleDbType, p is null
                // and the binding keeps its original value object.
                if (oleDbType2 != oleDbType)
                {
                    object p = GetSpecOleDbValueObject(tValueObject, oleDbType2);
                    if (p != null)
                    {
                        ReflectionHelper.SetField(tRowBinding, o1, "valueObject", p);
                        SetColumnDataDetails(tRowBinding, o1, inputColumn);
                    }
                }
            }
        }

        /// <summary>
        /// Maps an OleDbType to a static value-object field name and reads that non-public static
        /// field from the given type, caching the result under the lock. Decimal and Numeric both
        /// map to valueNumeric, and WChar and VarWChar both map to valueVarWChar. An unmapped type
        /// returns null.
        /// </summary>
        private static object GetSpecOleDbValueObject(Type type, OleDbType oleDbType)
        {
            lock (_syncRoot)
            {
                //in general, we get it from cache
                object existing;
                if (_oleDbTypes.TryGetValue(oleDbType, out existing))
                    return existing;
                //otherwise we create it and put it into cache

                Dictionary<OleDbType, string> fieldMapping = new Dictionary<OleDbType, string> {
                    { OleDbType.Binary, "valueBinary" },
                    { OleDbType.Boolean, "valueBool" },
                    { OleDbType.Char, "valueWChar" },
                    { OleDbType.Currency, "valueCurrency" },  
                    { OleDbType.Date, "valueDate" },
                    { OleDbType.DBDate, "valueDBDate" },
                    { OleDbType.DBTime, "valueDBTime" },
                    { OleDbType.DBTimeStamp, "valueDBTimeStamp" },
                    { OleDbType.Decimal, "valueNumeric" }, 
                    { OleDbType.Filetime, "valueFileTime" }, 
                    { OleDbType.Guid, "valueGuid" }, 
                    { OleDbType.TinyInt, "valueI1" }, 
                    { OleDbType.SmallInt, "valueI2" }, 
                    { OleDbType.Integer, "valueI4" },
                    { OleDbType.BigInt, "valueI8" },
                    { OleDbType.LongVarBinary, "valueImage" },
                    { OleDbType.LongVarChar, "valueText" },
                    { OleDbType.Numeric, "valueNumeric" },
                    { OleDbType.Single, "valueReal4" }, 
                    { OleDbType.Double, "valueReal8" },
                    { OleDbType.UnsignedTinyInt, "valueUI1" }, 
                    { OleDbType.UnsignedSmallInt, "valueUI2" }, 
                    { OleDbType.UnsignedInt, "valueUI4" },
                    { OleDbType.UnsignedBigInt, "valueUI8" }, 
                    { OleDbType.VarBinary, "valueVarBinary" }, 
                    { OleDbType.VarChar, "valueVarChar" }, 
                    { OleDbType.WChar, "valueVarWChar" }, 
                    { OleDbType.VarWChar, "valueVarWChar" },
                    { OleDbType.LongVarWChar, "valueWText" }
                };

                String fieldName;
                if (fieldMapping.TryGetValue(oleDbType, out fieldName))
                {
                    // Reads the non-public static field by name; if the type has no such field,
                    // InvokeMember throws MissingFieldException inside the lock.
                    existing = type.InvokeMember(fieldName, BindingFlags.NonPublic | BindingFlags.Static |
                                  BindingFlags.GetField, null, null, null);
                    _oleDbTypes[oleDbType] = existing;
                    return existing;
                }
                return null;
            }            
        }

        /// <summary>
        /// Replaces a binding's valueObject with a descriptor chosen by OleDbType. Descriptors for
        /// the string, time-offset, time2 and XML cases are built once through the value-object
        /// type's non-public constructor and cached in _variants. Any other OleDbType is neither
        /// cached nor applied, and the binding is left unchanged. A cache hit skips the switch, so
        /// isFindInCache stays true and the cached descriptor is applied.
        /// </summary>
        private static void SetValue(Type type, object rowBinding, Type tValueObject, object valueObject, OleDbType oleDbType)
        {
            bool isFindInCache = true;

            //Always, we get it from cache
            object o;
            lock (_syncRoot)
            {
                if (!_variants.TryGetValue(oleDbType, out o))
                {
                    // Every handled case overwrites this default; in the default case it is not
                    // used, because isFindInCache becomes false.
                    o = valueObject;

                    switch (oleDbType)
                    {// define column details info and value object by different OleDbType to be updated.
                        case OleDbType.Char:
                        case OleDbType.WChar:
                            //all string type for NCHAR (e.g. CHAR)
                            o = Activator.CreateInstance(tValueObject,
                                                              BindingFlags.NonPublic | BindingFlags.Instance, null,
                                                              new object[]
                                                                  {
                                                                      (byte) 255,
                                                                      -1,
                                                                      true,
                                                                      false,
                                                                      OleDbType.Char,
                                                                      (short) DbTypes.DT_STR,
                                                                      "valueWChar",
                                                                      typeof (string),
                                                                      (short) DbTypes.DT_STR,
                                                                      DbType.AnsiStringFixedLength
                                                                  }, null);
                            break;
                        case OleDbType.VarChar:
                        case OleDbType.VarWChar:
                            //all string type for NVARCHAR (e.g. VARCHAR), VARIANT, XML
                            o = Activator.CreateInstance(tValueObject,
                                                              BindingFlags.NonPublic | BindingFlags.Instance, null,
                                                              new object[]
                                                                  {
                                                                      (byte) 255, -1, false, false, OleDbType.VarChar,
                                                                      (short) DbTypes.DT_STR,
                                                                      "valueVarChar", typeof (string),
                                                                      (short) DbTypes.DT_STR, DbType.AnsiString
                                                                  }, null);
                            break;
                        case OleDbType.LongVarChar:
                        case OleDbType.LongVarWChar:
                            //all string type for LongVarChar (e.g. TEXT), LongVarWChar (e.g. NTEXT)
                            o = Activator.CreateInstance(tValueObject,
                                                              BindingFlags.NonPublic | BindingFlags.Instance, null,
                                                              new object[]
                                                                  {
                                                                      (byte) 255,
                                                                      -1,
                                                                      false,
                                                                      true,
                                                                      OleDbType.LongVarChar,
                                                                      (short) DbTypes.DT_STR,
                                                                      "valueText",
                                                                      typeof (string),
                                                                      (short) DbTypes.DT_STR,
                                                                      DbType.AnsiString
                                                                  }, null);
                            break;

                        // Time-offset descriptor: it uses the DT_DBTIMESTAMPOFFSET code as both
                        // its OleDbType and its type codes, with DateTimeOffset as the CLR type.
                        case (OleDbType)DbTypes.DT_DBTIMESTAMPOFFSET:
                            o = Activator.CreateInstance(tValueObject,
                                                              BindingFlags.NonPublic | BindingFlags.Instance, null,
                                                              new object[]
                                                                  {
                                                                      (byte) 255,
                                                                      20,
                                                                      true,
                                                                      false,
                                                                      (OleDbType)DbTypes.DT_DBTIMESTAMPOFFSET,
                                                                      (short) DbTypes.DT_DBTIMESTAMPOFFSET,
                                                                      "valueFileTime",
                                                                      typeof (DateTimeOffset),
                                                                      (short) DbTypes.DT_DBTIMESTAMPOFFSET,
                                                                      DbType.DateTimeOffset
                                                                  }, null);
                            break;
                        case (OleDbType)DbTypes.DT_DBTIME2:
                            o = Activator.CreateInstance(tValueObject,
                                                              BindingFlags.NonPublic | BindingFlags.Instance, null,
                                                              new object[]
                                                                  {
                                                                      (byte) 255,
                                                                      12,
                                                                      true,
                                                                      false,
                                                                      (OleDbType)DbTypes.DT_DBTIME2,
                                                                      (short) DbTypes.DT_DBTIME2,
                                                                      "valueDBTime",
                                                                      typeof (TimeSpan),
                                                                      (short) DbTypes.DT_DBTIME2,
                                                                      DbType.DateTimeOffset
                                                                  }, null);
                            break;
                        // XML descriptor: it is exposed as LongVarWChar over the wide-text field,
                        // with DT_XML as its first type code.
                        case (OleDbType)DbTypes.DT_XML:
                            o = Activator.CreateInstance(tValueObject,
                                                              BindingFlags.NonPublic | BindingFlags.Instance, null,
                                                              new object[]
                                                                  {
                                                                      (byte) 255, -1, false, true, OleDbType.LongVarWChar,
                                                                      (short) DbTypes.DT_XML,
                                                                      "valueWText", typeof (string), (short)DbTypes.DT_WSTR, DbType.String
                                                                  }, null);
                            break;

                        default:
                            isFindInCache = false;
                            break;
                    }

                    //update column details info and value object by different OleDbType to be updated.
                    if (isFindInCache)
                    {
                        // The same cached instance is later stored into every binding that asks
                        // for this OleDbType, across all instances.
                        _variants[oleDbType] = o;
                    }
                }
            }
            //clone column details info and value object
            if (isFindInCache)
                ReflectionHelper.SetField(type, rowBinding, "valueObject", new object[] { o });
        }

        /// <summary>
        /// Sets the binding's cbMaxLen, bPrecision and bScale from the input column's type.
        /// Fixed-size types use the copy size from UtilsDB. Integer and float precisions are their
        /// decimal digit counts (3 for 8-bit, 5 for 16-bit, 10 for 32-bit, 19 or 20 for 64-bit, 7
        /// and 15 for float). Example: DT_NUMERIC with precision 18 and scale 2 gives the numeric
        /// copy size, precision 18 and scale 2. A type not listed writes 0, 0, 0.
        /// </summary>
        static void SetColumnDataDetails(Type tRowBinding, Object binding, IDTSInputColumn100 inputColumn)
        {
            int copyLen = 0;
            byte precision = 0;
            byte scale = 0;

            // copy col to colWriter
            switch (inputColumn.DataType)
            {
                case DataType.DT_I1:
                case DataType.DT_UI1:
                    copyLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
                    precision = 3;
                    scale = 255;
                    break;
                case DataType.DT_I2:
                case DataType.DT_UI2:
                    copyLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
                    precision = 5;
                    scale = 255;
                    break;
                case DataType.DT_I4:
                case DataType.DT_UI4:
                    copyLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
                    precision = 10;
                    scale = 255;
                    break;
                case DataType.DT_I8:
                    copyLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
                    precision = 19;
                    scale = 255;
                    break;
                case DataType.DT_UI8:
                    copyLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
                    precision = 20;
                    scale = 255;
                    break;
                case DataType.DT_CY:
                    copyLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
                    precision = 19;
                    scale = 4;
                    break;
                case DataType.DT_R4:
                    copyLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
                    precision = 7;
                    scale = 255;
                    break;
                case DataType.DT_R8:
                    copyLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
                    precision = 15;
                    scale = 255;
                    break;
                // Decimal input always gets precision 28, with the input column's scale.
                case DataType.DT_DECIMAL:
                    copyLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
                    precision = 28;
                    scale = (byte)inputColumn.Scale;
                    break;
                case DataType.DT_NUMERIC:
                    copyLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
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
                    copyLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType); 
                    precision = 0;
                    scale = 255;
                    break;
                // Variable-length inputs use the declared input length as both maximum length and
                // precision. Example: a DT_WSTR of length 50 gives cbMaxLen 50 and precision 50.
                case DataType.DT_BYTES:
                case DataType.DT_STR:
                case DataType.DT_WSTR:
                    copyLen = inputColumn.Length;
                    precision = (byte)inputColumn.Length;
                    scale = 255;
                    break;
                // For the time, time-offset and timestamp2 kinds only the fractional scale from
                // the input is passed on.
                case DataType.DT_DBTIME2:
                case DataType.DT_DBTIMESTAMPOFFSET:
                case DataType.DT_DBTIMESTAMP2:
                    copyLen = UtilsDB.GetCopySizeFromDataType(inputColumn.DataType);
                    precision = 0; // no precision setting
                    scale = (byte)inputColumn.Scale;
                    break;
                case DataType.DT_IMAGE:
                case DataType.DT_NTEXT:
                case DataType.DT_TEXT:
                    // Long data is given a maximum length of -1 instead of a fixed size.
                    copyLen = -1;
                    precision = 0;
                    scale = 255;
                    break;
            }

            ReflectionHelper.SetField(tRowBinding, binding, "cbMaxLen", new object[] { copyLen });
            ReflectionHelper.SetField(tRowBinding, binding, "bPrecision", new object[] { precision });
            ReflectionHelper.SetField(tRowBinding, binding, "bScale", new object[] { scale });
        }
        
        /// <summary>
        /// Binds each writer to its provider binding and to the current accessor; it reads
        /// _colWriters by the index of _columnWriters, so the two must line up.
        /// </summary>
        void InitColPtrs()
        {
            for (int i = 0; i < _columnWriters.Length; i++)
            {
                _colWriters[i].Init(_columnWriters[i], _hAccessor_);
            }
        }

        /// <summary>
        /// Called after each InsertRow so every writer can release whatever it holds for the row
        /// just sent.
        /// </summary>
        void FreeHandlers()
        {
            for (int i = 0; i < _colWriters.Count; i++)
            {
                _colWriters[i].Free();
            }
        }

        #region SetValue

        /// <summary>
        /// Fallback path for binding types that CopyFields does not copy directly. The value is
        /// converted to the CLR type matching the binding's type code, using _formatProvider for
        /// culture-sensitive conversions, and is then stored through SetValueEx. Null and DBNull
        /// pass through unchanged. Example: type code DT_I2 with the string "12" gives the short
        /// 12, and DT_UI2 with the int 70000 throws OverflowException.
        /// </summary>
        void SetValue(Type rowBinding, short varTypeCode, Object rowBindingObject, Object val)
        {
            Object o = val;
            if (val != null && !Convert.IsDBNull(val))
            {
                switch (varTypeCode)
                {
                    case (short)DbTypes.DT_EMPTY:
                    case (short)DbTypes.DT_NULL:
                    case (short)DbTypes.DT_IDISPATCH:
                    case (short)DbTypes.DT_VARIANT:
                        // Variant-like targets keep the value as it is, except that TimeSpan and
                        // DateTimeOffset become strings in the Constants formats.
                        if (val is TimeSpan)
                            o = ((TimeSpan)val).ToString(Constants.TimeSpanFormat);
                        else if (val is DateTimeOffset)
                            o = ((DateTimeOffset)val).ToString(Constants.DateTimeOffsetFormat);
                        break;
                    case (short)DbTypes.DT_I2:
                        o = Convert.ToInt16(val, _formatProvider);
                        break;
                    case (short)DbTypes.DT_I4:
                    case (short)DbTypes.DT_ERROR:
                        o = Convert.ToInt32(val, _formatProvider);
                        break;
                    case (short)DbTypes.DT_R4:
                        o = Convert.ToSingle(val, _formatProvider);
                        break;
                    case (short)DbTypes.DT_R8:
                        o = Convert.ToDouble(val, _formatProvider);
                        break;
                    case (short)DbTypes.DT_CY:
                    case (short)DbTypes.DT_NUMERIC:
                    case (short)DbTypes.DT_DECIMAL://System.Decimal
                        o = Convert.ToDecimal(val, _formatProvider);
                        break;
                    case (short)DbTypes.DT_DATE:
                    case (short)DbTypes.DT_FILETIME:
                    case (short)DbTypes.DT_DBDATE:
                    case (short)DbTypes.DT_DBTIMESTAMP:
                        o = Convert.ToDateTime(val, _formatProvider);
                        break;
                    case (short)DbTypes.DT_BSTR:
                        o = Convert.ToString(val, _formatProvider);
                        break;
                    case (short)DbTypes.DT_BOOL:
                        o = Convert.ToBoolean(val);
                        break;
                    case (short)DbTypes.DT_I1:
                        // A boxed short is converted with the invariant culture; values outside
                        // -128 to 127 throw OverflowException.
                        if (val is short)
                            o = Convert.ToSByte((short)val, CultureInfo.InvariantCulture);
                        else
                            o = Convert.ToSByte(val, _formatProvider);
                        break;
                    case (short)DbTypes.DT_UI1://System.Byte
                        o = Convert.ToByte(val, _formatProvider);
                        break;
                    case (short)DbTypes.DT_UI2:
                        if (val is int)
                            o = Convert.ToUInt16((int)val, CultureInfo.InvariantCulture);
                        else
                            o = Convert.ToUInt16(val, _formatProvider);
                        break;
                    case (short)DbTypes.DT_UI4:
                        if (val is long)
                            o = Convert.ToUInt32((long)val, CultureInfo.InvariantCulture);
                        else
                            o = Convert.ToUInt32(val, _formatProvider);
                        break;
                    case (short)DbTypes.DT_I8:
                        o = Convert.ToInt64(val, _formatProvider);
                        break;
                    case (short)DbTypes.DT_UI8:
                        if (val is decimal)
                            o = Convert.ToUInt64((decimal)val, CultureInfo.InvariantCulture);
                        else
                            o = Convert.ToUInt64(val, _formatProvider);
                        break;
                    // Unlisted type codes pass the value through unconverted.
                    default:
                        break;
                }
            }
            SetValueEx(rowBinding, rowBindingObject, o);
        }

        /// <summary>
        /// Stores a value through the binding's non-public Value(object). The invoker is created
        /// from whichever binding type reaches this first and is then shared by every instance.
        /// </summary>
        void SetValueEx(Type rowBinding, Object rowBindingObject, Object val)
        {
            if (_invokeValueSet == null)
                _invokeValueSet = ReflectionFastCall.GetMethodInvoker(rowBinding.GetMethod(
                    "Value", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, new Type[] { typeof(Object) }, null));

            _invokeValueSet.Invoke(rowBindingObject, new object[] { val });
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Releases, in order, the accessor (pairing its DangerousAddRef), the fast-load rowset and
        /// the OLE DB connection wrapper. The same releases run whether the call comes from Dispose
        /// or from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (_hAccessor_ != null)
                {
                    // this must not be changed
                    _hAccessor_.DangerousRelease();
                    _hAccessor_.Dispose();
                }

                if (_fastLoad_ != null)
                    Marshal.ReleaseComObject(_fastLoad_);

                if (_oleDbManagedConnection != null)
                {
                    _oleDbManagedConnection.Dispose();
                    _oleDbManagedConnection = null;
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Finalizer path: it runs the same releases if Dispose was never called.
        /// </summary>
        ~OleDbBulkCopy()
        {
            Dispose(false);
        }

        /// <summary>
        /// After an explicit dispose, finalization is suppressed because everything has been
        /// released.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #endregion
        #endregion

        #region Labels

        #region init data for bulkcopy constructor

        /// <summary>
        /// Supplies BatchSize, the rows-written counter and buffer value lookups; it stays null
        /// when the two-argument constructor is used.
        /// </summary>
        DatabaseDestination _destination;
        DbConnection _cn;
        string _tableName;
        bool _identityInsert;
        bool _keepNulls;
        string _options;        
        bool _temporaryTable;
        bool _isIBMi;
        IFormatProvider _formatProvider;
        /// <summary>
        /// Table column names in rowset schema order, rebuilt on every InitParameter.
        /// </summary>
        string[] _colNames;

        /// <summary>
        /// Table column name to pipeline buffer index; presence of a name here is what marks a
        /// column as mapped.
        /// </summary>
        Dictionary<string, int> _fieldsIdx;
        Dictionary<string, IDTSInputColumn100> _externalToInputColumn;

        #endregion
        
        #region manual bulkcopy        
        
        /// <summary>
        /// Disposable provider wrapper that supplies IOpenRowset; owned by this instance until
        /// Dispose.
        /// </summary>
        IDisposable _oleDbManagedConnection;
        /// <summary>
        /// Session interface used by every InitFastLoad to open a new fast-load rowset.
        /// </summary>
        IOpenRowset _openRowsetWrapper;        
        
        #endregion

        #region fastload

        /// <summary>
        /// The current fast-load rowset; it is also the marker that session setup has happened, and
        /// it is replaced after every commit.
        /// </summary>
        IRowsetFastLoad _fastLoad_;

        /// <summary>
        /// First element of the provider's column binding array; it owns the accessor and receives
        /// OnInserted after each row.
        /// </summary>
        Object _rowBinding_;
        /// <summary>
        /// Accessor handle with one extra reference held from InitParameter until the next rebuild
        /// or Dispose.
        /// </summary>
        SafeHandle _hAccessor_;
        IntPtr _hAccessorHandle_;
        IntPtr _dwAccessor_;
        /// <summary>
        /// Provider per-column binding objects, index-aligned with _colWriters.
        /// </summary>
        Object[] _columnWriters;

        /// <summary>
        /// Rows inserted since the last commit in Insert, or by the last call in InsertBatch.
        /// </summary>
        int _copied = 0;
        /// <summary>
        /// Set when the connection-level fast-load switch failed; InitFastLoad then requests
        /// IRowsetFastLoad as a rowset property.
        /// </summary>
        bool _isFastLoadDisabled = false;
        /// <summary>
        /// One writer per bind info entry, in rowset column order, carrying mapping, buffer index
        /// and input type.
        /// </summary>
        List<OleDbColumnWriter> _colWriters;

        #endregion

        #endregion

    }
}
