/*
 * Copies rows from an IDataReader into a database table through the native ODBC driver manager,
 * using the raw handle taken from an OdbcConnection. WriteToServer first runs _Initialize, which
 * opens an owned connection and, when no statement is cached, builds one: it loads destination
 * column metadata and defaults, resolves ColumnMappings into a per-column source ordinal table,
 * allocates per-column value and indicator buffers sized to BatchSize, and prepares either a
 * keyset cursor for SQLBulkOperations or a parameterized INSERT. Each batch of up to BatchSize
 * rows is then serialized column by column into packed byte arrays, pinned, bound and sent, and
 * rows the driver flags as failed go into ErrorRows. Changing BatchSize, DestinationTableName or
 * UseBulkOperations frees the cached statement so the next write rebuilds everything, and Dispose
 * commits on the connection handle before releasing an owned connection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace WelreRio.ODBC
{
    #region OdbcBulkCopy

    /// <summary>
    /// Supports ODBC bulk copy operations with column mappings.
    /// </summary>
    internal class OdbcBulkCopy : IDisposable
    {
        #region Consts, Structs and Enums

        /// <summary>
        /// ODBC constants used as sentinel values; SQL_COLUMN_IGNORE doubles as the marker in
        /// m_sourceCols for a destination column that has no mapped source column.
        /// </summary>
        private class Consts
        {
            /// <summary>
            /// Written into an indicator slot to tell the driver that the row's value is SQL NULL;
            /// _GetColumnBuffer presets every slot to this before filling in lengths.
            /// </summary>
            public const int SQL_NULL_DATA           = -1;   // The value of the character/binary data is the null-data value.
            public const int SQL_COLUMN_IGNORE       = -6;   // Ignore the value in bound column and/or any subsequent bound columns.
            public const int SQL_IS_POINTER          = -4;   // Any int argument value is treated as a pointer.
            /// <summary>
            /// Passed as the buffer length to SQLGetDiagField so the driver treats the row number
            /// field as a fixed-size integer rather than a string.
            /// </summary>
            public const int SQL_IS_INTEGER          = -6;   // The Value argument is an integer.
            public const int SQL_ROW_NUMBER_UNKNOWN  = -2;   // No row number was available or could be generated for the row.
            /// <summary>
            /// Used as a string length argument to say the text is null-terminated, so callers pass
            /// the .NET string without computing its length.
            /// </summary>
            public const int SQL_NTS                 = -3;   // The name length parameter contains a null-terminated string
        }

        /// <summary>
        /// One diagnostic record: message text, SQLSTATE and native error code, plus the
        /// batch-relative row set by _GetErrorRows; Row stays -1 for errors not tied to a row.
        /// </summary>
        public class ErrorInfo
        {
            public ErrorInfo(string message, string state, int nativeError)
            {
                m_message     = message;
                m_state       = state;
                m_nativeError = nativeError;
            }

            /// <summary>
            /// Appends the SQLSTATE in brackets only when one is present, so "timeout" with state
            /// "HYT00" prints "timeout [SQLSTATE: HYT00]", while an empty state prints just the
            /// message.
            /// </summary>
            public override string ToString()
            {
                string s = Message;
                if (!String.IsNullOrEmpty(State))
                    s += String.Format(" [SQLSTATE: {0}]", State);
                return s;
            }

            public string Message
            {
                get { return m_message; }
            }
            string m_message;

            public string State
            {
                get { return m_state; }
            }
            string m_state;

            public int NativeError
            {
                get { return m_nativeError; }
            }
            /// <summary>
            /// Defaults to -1, but every constructor call shown assigns it, so -1 survives only
            /// when a caller passes it explicitly.
            /// </summary>
            int m_nativeError = -1;

            public int Row
            {
                get { return m_row; }
                set { m_row = value; }
            }
            int m_row = -1;
        }

        /// <summary>
        /// Pairs one source column with one destination column; each side is either a name or an
        /// ordinal, and an ordinal of -1 means the side is resolved by name in _GetSourceColumns.
        /// </summary>
        public class ColumnMapping : IComparable
        {
            /// <summary>
            /// Both ordinals start at -1 and both names stay null, so an unconfigured mapping
            /// resolves both sides by the empty names returned by the getters.
            /// </summary>
            public ColumnMapping()
            {
                m_sourceColumnOrdinal = -1;
                m_destinationColumnOrdinal = -1;
            }

            /// <summary>
            /// Rejects negative ordinals with IndexOutOfRangeException, because -1 is reserved to
            /// mean "look up by name".
            /// </summary>
            public ColumnMapping(int sourceColumnOrdinal, int destinationOrdinal)
            {
                if ((sourceColumnOrdinal < 0) || (destinationOrdinal < 0))
                    _ThrowInvalidColumnIndex();

                m_sourceColumnOrdinal = sourceColumnOrdinal;
                m_destinationColumnOrdinal = destinationOrdinal;
            }

            /// <summary>
            /// Only the source ordinal is validated; the destination name is kept as given,
            /// including null, which DestinationColumn later reports as an empty string.
            /// </summary>
            public ColumnMapping(int sourceColumnOrdinal, string destinationColumn)
            {
                if (sourceColumnOrdinal < 0)
                    _ThrowInvalidColumnIndex();
                m_sourceColumnOrdinal = sourceColumnOrdinal;
                m_destinationColumnName = destinationColumn;
                m_destinationColumnOrdinal = -1;
            }

            public ColumnMapping(string sourceColumn, int destinationOrdinal)
            {
                if (destinationOrdinal < 0)
                    _ThrowInvalidColumnIndex();
                m_sourceColumnName = sourceColumn;
                m_destinationColumnOrdinal = destinationOrdinal;
                m_sourceColumnOrdinal = -1;
            }

            public ColumnMapping(string sourceColumn, string destinationColumn)
            {
                m_sourceColumnName = sourceColumn;
                m_destinationColumnName = destinationColumn;
                m_sourceColumnOrdinal = -1;
                m_destinationColumnOrdinal = -1;
            }

            /// <summary>
            /// Orders mappings by source ordinal alone, so two mappings with the same source
            /// compare equal whatever their destinations, and name-based mappings (ordinal -1) sort
            /// before all ordinal-based ones.
            /// </summary>
            public int CompareTo(object obj)
            {
                if ((obj is ColumnMapping) != true)
                    throw new InvalidOperationException(String.Format("{0} is invalid", "object"));
                ColumnMapping mapping = (ColumnMapping) obj;
                return m_sourceColumnOrdinal.CompareTo(mapping.m_sourceColumnOrdinal);
            }

	        /// <summary>
	        /// The name of the column we are mapping to in the destination.
	        /// </summary>
            public string DestinationColumn
            {
                // Returns an empty string for null so _GetSourceColumns can call Equals on it
                // without a null check.
                get
                {
                    if (m_destinationColumnName == null)
                        return string.Empty;
                    return m_destinationColumnName;
                }
                set
                {
                    // Setting a name clears the ordinal to -1; without this the old ordinal would
                    // win, because resolution checks the ordinal first.
                    m_destinationColumnOrdinal = -1;
                    m_destinationColumnName = value;
                }
            }

	        /// <summary>
	        /// The index of the column we are mapping to in the destination.
	        /// </summary>
            public int DestinationOrdinal
            {
                get => m_destinationColumnOrdinal;
                set
                {
                    // Setting an ordinal clears the name, so only one of the two ever identifies
                    // the column; a negative value throws instead of silently switching to name
                    // lookup.
                    if (value < 0)
                        _ThrowInvalidColumnIndex();
                    m_destinationColumnName = null;
                    m_destinationColumnOrdinal = value;
                }
            }

	        /// <summary>
	        /// The name of the column we are mapping from the source.
	        /// </summary>
            public string SourceColumn
            {
                get
                {
                    if (m_sourceColumnName == null)
                        return String.Empty;
                    return m_sourceColumnName;
                }
                set
                {
                    // Same rule as the destination side: the name takes over by resetting the
                    // ordinal to -1.
                    m_sourceColumnOrdinal = -1;
                    m_sourceColumnName = value;
                }
            }

	        /// <summary>
	        /// The index of the column we are mapping from in the source.
	        /// </summary>
            public int SourceOrdinal
            {
                get => m_sourceColumnOrdinal;

                set
                {
                    if (value < 0)
                        _ThrowInvalidColumnIndex();
                    m_sourceColumnName = null;
                    m_sourceColumnOrdinal = value;
                }
            }

            private void _ThrowInvalidColumnIndex()
            {
                throw new IndexOutOfRangeException("Invalid column index specified");
            }

            private string m_destinationColumnName;
            private int m_destinationColumnOrdinal;
            private string m_sourceColumnName;
            private int m_sourceColumnOrdinal;
        }

        /// <summary>
        /// A collection of OdbcBulkCopyColumnMappings.
        /// </summary>
        /// <seealso cref="OdbcBulkCopy.ColumnMapping"/>
        public class ColumnMappingCollection : CollectionBase
        {
            /// <summary>
            /// Internal so that instances come only from OdbcBulkCopy.ColumnMappings, which creates
            /// the collection lazily on first access.
            /// </summary>
            internal ColumnMappingCollection()
            {
            }

            /// <summary>
            /// Adds a new OdbcBulkCopyColumnMapping to the collection.
            /// </summary>
            /// <param name="bulkCopyColumnMapping">The <see cref="OdbcBulkCopy.ColumnMapping"/> that will be added to the collection</param>
            public ColumnMapping Add(ColumnMapping bulkCopyColumnMapping)
            {
                // Appends without checking for duplicates; when two mappings target the same
                // destination column, the later one in the list wins in _GetSourceColumns because
                // it overwrites the earlier entry.
                InnerList.Add(bulkCopyColumnMapping);
                return bulkCopyColumnMapping;
            }

            /// <summary>
            /// Adds a <see cref="OdbcBulkCopy.ColumnMapping"/> to the collection when provided the column ordinals.
            /// </summary>
            /// <param name="sourceColumnIndex">The ordinal of the column in the source datatable</param>
            /// <param name="destinationColumnIndex">The ordinal of the column in the destination database table</param>
            public ColumnMapping Add(int sourceColumnIndex, int destinationColumnIndex)
            {
                ColumnMapping bulkCopyColumnMapping = new ColumnMapping(sourceColumnIndex, destinationColumnIndex);
                return Add(bulkCopyColumnMapping);
            }

            /// <summary>
            /// Adds a <see cref="OdbcBulkCopy.ColumnMapping"/> to the collection when provided a column ordinal
            /// and the destination column name.
            /// </summary>
            /// <param name="sourceColumnIndex">The ordinal of the column in the source datatable</param>
            /// <param name="destinationColumn">The name of the column in the destination database table</param>
            public ColumnMapping Add(int sourceColumnIndex, string destinationColumn)
            {
                ColumnMapping bulkCopyColumnMapping = new ColumnMapping(sourceColumnIndex, destinationColumn);
                return Add(bulkCopyColumnMapping);
            }

            /// <summary>
            /// Adds a <see cref="OdbcBulkCopy.ColumnMapping"/> to the collection when provided a column index
            /// and the destination column name.
            /// </summary>
            /// <param name="sourceColumn">The name of the column in the source datatable</param>
            /// <param name="destinationColumnIndex">The ordinal of the column in the destination database table</param>
            public ColumnMapping Add(string sourceColumn, int destinationColumnIndex)
            {
                ColumnMapping bulkCopyColumnMapping = new ColumnMapping(sourceColumn, destinationColumnIndex);
                return Add(bulkCopyColumnMapping);
            }

            /// <summary>
            /// Adds a <see cref="OdbcBulkCopy.ColumnMapping"/> to the collection when provided the source
            /// column name and the destination column name.
            /// </summary>
            /// <param name="sourceColumn">The name of the column in the source datatable</param>
            /// <param name="destinationColumn">The name of the column in the destination database table</param>
            public ColumnMapping Add(string sourceColumn, string destinationColumn)
            {
                ColumnMapping bulkCopyColumnMapping = new ColumnMapping(sourceColumn, destinationColumn);
                return Add(bulkCopyColumnMapping);
            }

            /// <summary>
            /// Checks to see if a <see cref="OdbcBulkCopy.ColumnMapping"/> exists in the collection.
            /// </summary>
            /// <param name="value">The <see cref="OdbcBulkCopy.ColumnMapping"/> to check for</param>
            public bool Contains(ColumnMapping value)
            {
                // ColumnMapping does not override Equals, so membership and IndexOf compare
                // references: a new mapping with identical names or ordinals is not found.
                return (-1 != InnerList.IndexOf(value));
            }

            public void CopyTo(ColumnMapping[] array, int index)
            {
                InnerList.CopyTo(array, index);
            }

            public int IndexOf(ColumnMapping value)
            {
                return InnerList.IndexOf(value);
            }

            public void Insert(int index, ColumnMapping value)
            {
                InnerList.Insert(index, value);
            }

            public void Remove(ColumnMapping value)
            {
                InnerList.Remove(value);
            }

            public ColumnMapping this[int index]
            {
                // Goes through CollectionBase.List, which runs the collection's validation hooks,
                // whereas the Add overloads write to InnerList directly.
                get => (ColumnMapping) (List[index]);

                set => List[index] = value;
            }
        }

        /// <summary>
        /// Metadata for one destination column as reported by SQLDescribeCol; CType and Size,
        /// chosen by _GetCDataType, decide how _GetColumnBuffer lays out that column's bytes and
        /// how wide each row slot is.
        /// </summary>
        private class ColumnInfo
        {
            public string         Name = String.Empty;

            public DataTypes      DataType;
            public CDataTypes     CType     = CDataTypes.DEFAULT;
            /// <summary>
            /// Byte width per value for fixed-size C types, or the driver-reported column size
            /// (doubled for wide characters) for variable-length ones.
            /// </summary>
            public int            Size;
            public short          DecimalDigits;

            /// <summary>
            /// Validated against CType, so CType must be assigned before Default; _LoadColumnsInfo
            /// keeps that order, and with CType still DEFAULT any value would pass.
            /// </summary>
            public object Default
            {
                get => m_default;
                set
                {
                    // A null default is always accepted and means the column gets SQL NULL when
                    // unmapped; a non-null value is checked through its ToString form.
                    if (value != null && !_CheckDefault(value.ToString()))
                        throw new Exception(String.Format("'{0}' default is invalid for column type {1}", value, CType));
                    m_default = value;
                }
            }
            object m_default;

            /// <summary>
            /// Tries to parse the default text as the .NET type matching CType, using the current
            /// culture; for example "abc" on an SLONG column fails int.TryParse and the setter
            /// throws. C types not listed here, such as CHAR, WCHAR and BINARY, accept any text.
            /// </summary>
            private bool _CheckDefault(string defaultStr)
            {
                bool ret = true;
                switch (CType) 
                {
                    case CDataTypes.FLOAT:
                        { 
                            float res;
                            ret = Single.TryParse(defaultStr, out res);
                            break;
                        };
                    case CDataTypes.DOUBLE:
                        {
                            double res;
                            ret = Double.TryParse(defaultStr, out res);
                            break;
                        };
                    case CDataTypes.TYPE_TIME:
                        {
                            TimeSpan res;
                            ret = TimeSpan.TryParse(defaultStr, out res);
                            break;
                        };
                    case CDataTypes.TIMESTAMP:
                    case CDataTypes.TYPE_DATE: 
                    case CDataTypes.TYPE_TIMESTAMP:
                        {
                            DateTime res;
                            ret = DateTime.TryParse(defaultStr, out res);
                            break;
                        };
                    case CDataTypes.SBIGINT:
                        {
                            long res;
                            ret = long.TryParse(defaultStr, out res);
                            break;
                        };
                    case CDataTypes.UBIGINT:
                        {
                            ulong res;
                            ret = ulong.TryParse(defaultStr, out res);
                            break;
                        };
                    case CDataTypes.GUID:
                        {
                            // Guid has no TryParse call here, so the constructor's exception for
                            // malformed text is caught and turned into a false result.
                            try 
                            {
                                new Guid(defaultStr);
                            }
                            catch 
                            {
                                ret = false;
                            }
                            break;
                        };
                    case CDataTypes.SSHORT:
                    case CDataTypes.SHORT:
                        {
                            short res;
                            ret = short.TryParse(defaultStr, out res);
                            break;
                        };
                    case CDataTypes.TINYINT:
                        {
                            sbyte res;
                            ret = sbyte.TryParse(defaultStr, out res);
                            break;
                        };
                    case CDataTypes.SLONG:
                    case CDataTypes.LONG:
                        {
                            int res;
                            ret = int.TryParse(defaultStr, out res);
                            break;
                        };
                    // BIT and UTINYINT defaults must parse as a byte, so "1" passes but "true"
                    // does not.
                    case CDataTypes.UTINYINT:
                    case CDataTypes.BIT:
                        {
                            byte res;
                            ret = byte.TryParse(defaultStr, out res);
                            break;
                        };
                    default:
                        break;
                }
                return ret;
            }
        }

        /// <summary>
        /// Generic error class to wrap errors returned from the provider
        /// when the Errors event is raised.
        /// </summary>
        public class ErrorEventArgs : EventArgs
        {
            /// <summary>
            /// Wraps one ErrorInfo for the Errors event; _FireError creates these with an empty
            /// SQLSTATE and native error -1.
            /// </summary>
            public ErrorEventArgs(ErrorInfo error)
            {
                m_error = error;
            }

	        /// <summary>
	        /// Error information details.
	        /// </summary>
            public ErrorInfo Error
            {
                get { return m_error; }
            }
            private ErrorInfo m_error;
        }

        /// <summary>
        /// Handler signature for the Errors event, receiving the OdbcBulkCopy instance as sender.
        /// </summary>
        public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

        /// <summary>
        /// The type of operation
        /// </summary>
        public enum BulkOperations : ushort
        {
            /// <summary>
            /// Only SQL_ADD is used here, passed to SQLBulkOperations to insert the bound rowset
            /// through the open cursor.
            /// </summary>
            SQL_ADD               = 4,
            SQL_UPDATE_BY_BOOKMARK= 5,
            SQL_DELETE_BY_BOOKMARK= 6,
            SQL_FETCH_BY_BOOKMARK = 7,
        }

        /// <summary>
        /// Bulk operation support attributes
        /// </summary>
        public enum BulkAttributes
        {
            /// <summary>
            /// Bit tested in the SQL_DYNAMIC_CURSOR_ATTRIBUTES1 value to see whether the driver
            /// reports support for bulk adds on a dynamic cursor.
            /// </summary>
            SQL_CA1_BULK_ADD      = 0x00010000,
        }

        /// <summary>
        /// C data types
        /// </summary>
        /// <remarks>
        /// <a href="http://msdn2.microsoft.com/en-us/library/ms711786.aspx"/>
        /// </remarks>
        public enum CDataTypes : short
        {
            /// <summary>
            /// Several members share their numeric values with DataTypes (for example the date,
            /// time and timestamp codes), which the ODBC standard defines alike for C and SQL
            /// types.
            /// </summary>
            CHAR                  = 1,                          // char
            NUMERIC               = 2,                          // SQL_NUMERIC_STRUCT 
            LONG                  = 4,                          // SQLINTEGER
            SHORT                 = 5,                          // SQLSMALLINT
            FLOAT                 = 7,                          // SQLREAL
            DOUBLE                = 8,                          // double or SQLDOUBLE
            TIMESTAMP             = 11,                         // TIMESTAMP_STRUCT 

            TYPE_DATE             = 91,                         // DATE_STRUCT
            TYPE_TIME             = 92,                         // TIME_STRUCT
            TYPE_TIMESTAMP        = 93,                         // TIMESTAMP_STRUCT

            /// <summary>
            /// Never produced by _GetCDataType; _GetColumnBuffer throws for it because there is no
            /// serialization rule for it.
            /// </summary>
            DEFAULT               = 99,                         // SQL_C_DEFAULT 

            BINARY                = -2,                         // SQLCHAR or BYTE   
            TINYINT               = -6,                         // SQLSCHAR or signed char
            BIT                   = -7,                         // SQLCHAR or unsigned char	
            WCHAR                 = -8,                         // SQLWCHAR 
            GUID                  = -11,                        // SQLGUID

            SSHORT                = -15,                        // SQLSMALLINT
            SLONG                 = -16,                        // SQLINTEGER
            SBIGINT               = -25,                        // SQLBIGINT
            UBIGINT               = -27,                        // SQLUBIGINT
            UTINYINT              = -28,                        // SQLCHAR
        }

        public enum Concurency : int
        {
            /// <summary>
            /// _SetupBulkStatement selects SQL_CONCUR_LOCK for the keyset cursor used by bulk adds.
            /// </summary>
            SQL_CONCUR_READ_ONLY  = 1,
            SQL_CONCUR_LOCK       = 2,
            SQL_CONCUR_ROWVER     = 3,
            SQL_CONCUR_VALUES     = 4,
        }

        /// <summary>
        /// Autocommit mode
        /// </summary>
        public enum AutoCommit : int
        {
            /// <summary>
            /// Array-parameter mode switches autocommit off, so its inserts become durable only
            /// when Dispose calls SQLEndTran with SQL_COMMIT.
            /// </summary>
            SQL_AUTOCOMMIT_OFF    = 0,
            SQL_AUTOCOMMIT_ON     = 1,
        }
        
        /// <summary>
        /// Connection options
        /// </summary>
        public enum ConnectionAttributes : int
        {
            SQL_ACCESS_MODE       = 101,
            SQL_AUTOCOMMIT        = 102,
            SQL_LOGIN_TIMEOUT     = 103,
            SQL_OPT_TRACE         = 104,
            SQL_OPT_TRACEFILE     = 105,
            SQL_TRANSLATE_DLL     = 106,
            SQL_TRANSLATE_OPTION  = 107,
            SQL_TXN_ISOLATION     = 108,
            SQL_CURRENT_QUALIFIER = 109,
            SQL_ODBC_CURSORS      = 110,
            SQL_QUIET_MODE        = 111,
            SQL_PACKET_SIZE       = 112,
        }

        /// <summary>
        /// Descriptor fields.
        /// </summary>
        public enum SqlDesc : short 
        {
            SQL_DESC_ALLOC_TYPE        = 1099,
            SQL_DESC_AUTO_UNIQUE_VALUE = 11,
            SQL_DESC_BASE_COLUMN_NAME  = 22,
            SQL_DESC_BASE_TABLE_NAME   = 23,
            SQL_DESC_CATALOG_NAME      = 17,
            SQL_DESC_CONCISE_TYPE      = 2,
            SQL_DESC_COUNT             = 1001,
            SQL_DESC_DATA_PTR          = 1010,
            SQL_DESC_DATETIME_INTERVAL_CODE = 1007,
            SQL_DESC_DISPLAY_SIZE      = 6,
            SQL_DESC_INDICATOR_PTR     = 1009,
            SQL_DESC_LENGTH            = 1003,
            SQL_DESC_NAME              = 1011,
            SQL_DESC_NULLABLE          = 1008,
            SQL_DESC_OCTET_LENGTH      = 1013,
            SQL_DESC_OCTET_LENGTH_PTR  = 1004,
            SQL_DESC_PRECISION         = 1005,
            SQL_DESC_SCALE             = 1006,
            SQL_DESC_SCHEMA_NAME       = 16,
            SQL_DESC_TABLE_NAME        = 15,
            SQL_DESC_TYPE              = 1002,
            SQL_DESC_TYPE_NAME         = 14,
            SQL_DESC_UNNAMED           = 1012,
            SQL_DESC_UNSIGNED          = 8,
            SQL_DESC_UPDATABLE         = 10,
        }

        /// <summary>
        /// ODBC data type constants.
        /// </summary>
        /// <remarks>
        /// <a href="http://msdn.microsoft.com/library/default.asp?url=/library/en-us/odbcsqlt/sqlt_data_types.asp"/>
        /// </remarks>
        public enum DataTypes : short
        {
            // ANSI SQL
            BIGINT                = -5,                         // SQL_BIGINT
            /// <summary>
            /// Any driver type not handled in _GetCDataType, for example the SS_ values or
            /// UNKNOWN_TYPE, makes _LoadColumnsInfo throw.
            /// </summary>
            BINARY                = -2,                         // SQL_BINARY
            BIT                   = -7,                         // SQL_BIT
            CHAR                  = 1,                          // SQL_CHAR
            DECIMAL               = 3,                          // SQL_DECIMAL
            DOUBLE                = 8,                          // SQL_DOUBLE
            FLOAT                 = 6,                          // SQL_FLOAT
            INTEGER               = 4,                          // SQL_INTEGER
            LONGVARBINARY         = -4,                         // SQL_LONGVARBINARY (Long varbinary)
            LONGVARCHAR           = -1,                         // SQL_LONGVARCHAR (Long varchar)
            NUMERIC               = 2,                          // SQL_NUMERIC
            REAL                  = 7,                          // SQL_REAL
            SMALLINT              = 5,                          // SQL_SMALLINT
            TINYINT               = -6,                         // SQL_TINYINT
            TYPE_DATE             = 91,                         // SQL_TYPE_DATE
            TYPE_TIME             = 92,                         // SQL_TYPE_TIME
            TYPE_TIMESTAMP        = 93,                         // SQL_TYPE_TIMESTAMP
            TIMESTAMP             = 11,                         // SQL_TIMESTAMP 
            VARBINARY             = -3,                         // SQL_VARBINARY (Variable length binary data)
            VARCHAR               = 12,                         // SQL_VARCHAR
            WCHAR                 = -8,                         // SQL_WCHAR
            WVARCHAR              = -9,                         // SQL_WVARCHAR
            WLONGVARCHAR          = -10,                        // SQL_WLONGVARCHAR

            // Driver unknown types
            GUID                  = -11,                        // unixODBC 
            SS_TIME_EX            = -154,                       // SQLServer
            SS_UDT                = -151,                       // SQLServer
            SS_UTCDATETIME        = -153,                       // SQLServer
            SS_VARIANT            = -150,                       // SQLServer
            SS_XML                = -152,                       // SQLServer

            UNKNOWN_TYPE          = 0,                          // SQL_UNKNOWN_TYPE
        }

        /// <summary>
        /// End transaction types
        /// </summary>
        public enum EndTran : short
        {
            /// <summary>
            /// Dispose always passes SQL_COMMIT; SQL_ROLLBACK is not used here.
            /// </summary>
            SQL_COMMIT            = 0,
            SQL_ROLLBACK          = 1,
        }

        /// <summary>
        /// Handle types
        /// </summary>
        public enum HandleTypes : short
        {
            /// <summary>
            /// Tells SQLGetDiagRec and SQLEndTran which kind of handle they receive; diagnostics
            /// for a failed call must be read from the same handle the call used.
            /// </summary>
            SQL_HANDLE_ENV	          = 1,
            SQL_HANDLE_DBC	          = 2,
            SQL_HANDLE_STMT	          = 3,
            SQL_HANDLE_DESC	          = 4,
        }

        /// <summary>
        /// Diagnostic identifier constants
        /// </summary>
        /// <remarks>
        /// <a href="http://msdn.microsoft.com/library/default.asp?url=/library/en-us/odbcsqlt/sqlt_diagnostic_fields.asp"/>
        /// </remarks>
        public enum DiagIdentifiers : short
        {
            // header and record
            SQL_DIAG_ROW_NUMBER   = -1248,
        }

        /// <summary>
        /// Information types for SQLGetInfo.
        /// </summary>
        public enum InfoTypes : ushort
        {
            /// <summary>
            /// Read as a string by GetQuoteChar; the driver returns a blank when identifier quoting
            /// is unsupported, which the Trim turns into an empty string.
            /// </summary>
            SQL_IDENTIFIER_QUOTE_CHAR=29,
            SQL_DYNAMIC_CURSOR_ATTRIBUTES1=144,
        }

        /// <summary>
        /// The direction of a parameter
        /// </summary>
        public enum ParamDirection : short
        {
	        SQL_PARAM_TYPE_UNKNOWN=  0,
	        /// <summary>
	        /// Every bound parameter is input-only, since the INSERT sends data and reads nothing
	        /// back.
	        /// </summary>
	        SQL_PARAM_INPUT       =  1,
	        SQL_PARAM_INPUT_OUTPUT= 2,
	        SQL_RESULT_COL        = 3,
	        SQL_PARAM_OUTPUT      = 4,
	        SQL_RETURN_VALUE      = 5,
        }

        /// <summary>
        /// Result codes from ODBC functions.
        /// </summary>
        public enum ResultCodes : short
        {
            /// <summary>
            /// _CheckResult lets SUCCESS, SUCCESS_WITH_INFO and NO_DATA through and throws for
            /// anything else, including ERROR and INVALID_HANDLE.
            /// </summary>
            ERROR                 = -1,
            INVALID_HANDLE        = -2,
            NO_DATA               = 100,
            SUCCESS               = 0,
            SUCCESS_WITH_INFO     = 1,
        }

        /// <summary>
        /// Row status returns
        /// </summary>
        public enum RowStatus : ushort
        {
            SQL_ROW_SUCCESS       = 0,                          // Function successfully processed the row.
            SQL_ROW_DELETED       = 1,                          // Row was successfully deleted.
            SQL_ROW_UPDATED       = 2,                          // Row was successfully updated. 
	        SQL_ROW_NOROW         = 3,                          // No row was present for the current row.
            SQL_ROW_ADDED         = 4,                          // Row was successfully added.
            /// <summary>
            /// The only status the code inspects: _GetErrorRows collects a diagnostic for each row
            /// whose status slot holds this value.
            /// </summary>
            SQL_ROW_ERROR         = 5,                          // An error occurred while processing the row.
            SQL_ROW_SUCCESS_WITH_INFO = 6,                      // /ODBC 2.0  Row successfully processed with warning.
            SQL_ROW_PROCEED       = SQL_ROW_SUCCESS,            // Function successfully processed the row. /ODBC 3.0
            SQL_ROW_IGNORE        = SQL_ROW_DELETED,            // Ignore the row.
        }

        /// <summary>
        /// Statement attributes
        /// </summary>
        /// <remarks>
        /// <a href="http://msdn.microsoft.com/library/default.asp?url=/library/en-us/odbcsqlt/sqlt_statement_attribute_constants.asp"/>
        /// 
        /// Note, most of these options also have an associated API call (eg. SQLSetCursorName() ) however they were found to be unreliable when
        /// used together SQLSetStmtAttr(SQLStatementAttributes). SQLSetStmtAttr() is the only API that should be used to set statement attributes and
        /// wrappers for SQLSetCursorName() or similar should internally only call SQLSetStmtAttr().
        /// </remarks>
        public enum StatementAttributes
        {
            /// <summary>
            /// Set from BulkCopyTimeout when the statement is built; zero means the driver waits
            /// indefinitely.
            /// </summary>
            SQL_ATTR_QUERY_TIMEOUT = 0,
            SQL_ATTR_ROW_BIND_TYPE=5,
            SQL_ATTR_CURSOR_TYPE=6,
            SQL_ATTR_CONCURRENCY=7,
            SQL_ATTR_PARAM_BIND_TYPE=18,
            SQL_ATTR_PARAM_STATUS_PTR=20,
            SQL_ATTR_PARAMSET_SIZE=22,
            SQL_ATTR_ROW_STATUS_PTR=25,
            /// <summary>
            /// Set per batch in bulk mode so the final, shorter batch sends only the rows actually
            /// read.
            /// </summary>
            SQL_ATTR_ROW_ARRAY_SIZE=27,
            SQL_ATTR_APP_ROW_DESC=10010,
        }

        /// <summary>
        /// Values to be used with SQL_ATTR_CURSOR_TYPE.
        /// </summary>
        public enum CursorTypes
        {
            /// <summary>
            /// New statements start forward-only; the bulk path switches to keyset-driven because
            /// SQLBulkOperations needs a scrollable cursor.
            /// </summary>
            SQL_CURSOR_FORWARD_ONLY=0,
            SQL_CURSOR_KEYSET_DRIVEN=1,
            SQL_CURSOR_DYNAMIC=2,
            SQL_CURSOR_STATIC=3,
        }

        #endregion

        #region ODBC PInvoke

        /// <summary>
        /// All native calls go to odbc32.dll, the Windows ODBC driver manager, so this type depends
        /// on that library being present.
        /// </summary>
        [DllImport("odbc32.dll", EntryPoint="SQLBulkOperations")]
        public static extern ResultCodes SQLBulkOperations(IntPtr StatementHandle, BulkOperations Operation);

        [DllImport("odbc32.dll", EntryPoint="SQLGetInfo")]
        public static extern ResultCodes SQLGetInfo(IntPtr ConnectionHandle, InfoTypes infoType, byte[] rgbInfoValue, short cbInfoValueMax, out short pcbInfoValue);

        /// <summary>
        /// Same native SQLGetInfo entry point declared a second time so numeric info types can be
        /// returned straight into an int.
        /// </summary>
        [DllImport("odbc32.dll", EntryPoint="SQLGetInfo")]
        public static extern ResultCodes SQLGetInfoInt(IntPtr ConnectionHandle, InfoTypes infoType, out int InfoValue, short BufferLength, out short StringLength);

        /// <summary>
        /// SQLSTATE and message are filled into caller-sized StringBuilders; TextLength reports the
        /// full message length, which _GetErrorInfo uses to grow the buffer and retry.
        /// </summary>
        [DllImport("odbc32.dll", EntryPoint="SQLGetDiagRec")]
        public static extern ResultCodes SQLGetDiagRec(HandleTypes HandleType, IntPtr Handle, short RecNumber, StringBuilder SQLState, out int NativeError, StringBuilder MessageText, short BufferLength, out short TextLength);

        /// <summary>
        /// Declared with an IntPtr output so the row number can be received as a native-sized
        /// integer.
        /// </summary>
        [DllImport("odbc32.dll", EntryPoint="SQLGetDiagField")]
        public static extern ResultCodes SQLGetDiagFieldIntPS(HandleTypes HandleType, IntPtr Handle, short RecNumber, DiagIdentifiers DiagIdentifier, out IntPtr DiagInfo, short BufferLength, out short StringLength);

        [DllImport("odbc32.dll", EntryPoint="SQLAllocHandle")]
        public static extern ResultCodes SQLAllocHandle(HandleTypes HandleType, IntPtr InputHandle, out IntPtr OutputHandle);

        [DllImport("odbc32.dll", EntryPoint="SQLCloseCursor")]
        public static extern ResultCodes SQLCloseCursor(IntPtr StatementHandle);

        [DllImport("odbc32.dll", EntryPoint="SQLFreeHandle")]
        public static extern ResultCodes SQLFreeHandle(HandleTypes HandleType, IntPtr Handle);

        [DllImport("odbc32.dll", EntryPoint="SQLSetStmtAttr")]
        public static extern ResultCodes SQLSetStmtAttr(IntPtr StatementHandle, StatementAttributes Attribute, int Value, int StringLength);

        /// <summary>
        /// Variant that passes the attribute value as IntPtr, used both for integer values and for
        /// pointers such as the pinned row status array.
        /// </summary>
        [DllImport("odbc32.dll", EntryPoint="SQLSetStmtAttr")]
        public static extern ResultCodes SQLSetStmtAttrPS(IntPtr StatementHandle, StatementAttributes Attribute, IntPtr Value, int StringLength);

        [DllImport("odbc32.dll", EntryPoint="SQLExecDirect", CharSet=CharSet.Ansi)]
        public static extern ResultCodes SQLExecDirect(IntPtr StatementHandle, string StatementText, int TextLength);

        /// <summary>
        /// BufferLength and the indicator argument are pointer-sized, which is why indicator
        /// buffers are IntPtr arrays and lengths are wrapped in IntPtr.
        /// </summary>
        [DllImport("odbc32.dll", EntryPoint="SQLBindCol"), SuppressUnmanagedCodeSecurityAttribute()]
        private static extern ResultCodes SQLBindCol(IntPtr StatementHandle, ushort ColumnNumber, CDataTypes TargetType, IntPtr TargetValuePtr, IntPtr BufferLength, IntPtr StrLen_or_Ind);

        /// <summary>
        /// ColumnSize is an unsigned pointer-sized value; _LoadColumnsInfo clamps it into an int.
        /// </summary>
        [DllImport("odbc32.dll", EntryPoint="SQLDescribeCol", CharSet=CharSet.Ansi)]
        public static extern ResultCodes SQLDescribeCol(IntPtr StatementHandle, ushort ColumnNumber, StringBuilder ColumnName, short BufferLength, 
            out short NameLength, out short DataType, out UIntPtr ColumnSize, out short DecimalDigits, out short Nullable);

        [DllImport("odbc32.dll", EntryPoint="SQLNumResultCols")]
        public static extern ResultCodes SQLNumResultCols(IntPtr StatementHandle, out short ColumnCount);

        /// <summary>
        /// Returns the standard catalog result set in which column 4 is COLUMN_NAME and column 13
        /// is COLUMN_DEF, the two columns GetColumnsDefault binds.
        /// </summary>
        [DllImport("odbc32.dll", EntryPoint="SQLColumns", CharSet=CharSet.Ansi)]
        public static extern ResultCodes SQLColumns(IntPtr StatementHandle, string CatalogName, short CatalogNameLen, string SchemaName,	
            short SchemaNameLen, string TableName, short TableNameLen, string ColumnName, short ColumnNameLen);

        [DllImport("odbc32.dll", EntryPoint="SQLFetch")]
        public static extern ResultCodes SQLFetch(IntPtr StatementHandle);

        [DllImport("odbc32.dll", EntryPoint="SQLSetDescField")]
        internal static extern ResultCodes SQLSetDescField(IntPtr DescriptorHandle, short RecNumber, SqlDesc FieldIdentifier, IntPtr ValuePtr, int BufferLength);

        /// <summary>
        /// Declared for reading statement attributes but not called by the methods here.
        /// </summary>
        [DllImport("odbc32.dll", EntryPoint="SQLGetStmtAttr")]
        internal static extern ResultCodes SQLGetStmtAttr(IntPtr StatementHandle, StatementAttributes Attribute, out IntPtr Value,	int BufferLength, IntPtr StringLength);

        [DllImport("odbc32.dll", EntryPoint="SQLSetConnectAttr")]
        internal static extern ResultCodes SQLSetConnectAttr(IntPtr ConnectionHandle, ConnectionAttributes Attribute, IntPtr Value, int StringLength);

        [DllImport("odbc32.dll", EntryPoint="SQLPrepare", CharSet=CharSet.Ansi)]
        public static extern ResultCodes SQLPrepare(IntPtr StatementHandle, string StatementText, int TextLength);

        [DllImport("odbc32.dll", EntryPoint="SQLEndTran")]
        public static extern ResultCodes SQLEndTran(HandleTypes HandleType, IntPtr Handle, EndTran CompletionType);

        [DllImport("odbc32.dll", EntryPoint="SQLExecute")]
        public static extern ResultCodes SQLExecute(IntPtr StatementHandle);

        /// <summary>
        /// ColumnSize and BufferLength are pointer-sized; _WriteArrayParameters passes the per-row
        /// slot width for both.
        /// </summary>
        [DllImport("odbc32.dll", EntryPoint="SQLBindParameter")]
        public static extern ResultCodes SQLBindParameter(IntPtr StatementHandle, ushort ParameterNumber, ParamDirection ParamDirection, CDataTypes ValueType, 
            DataTypes SqlType, IntPtr ColumnSize, short DecimalDigits, IntPtr ParameterValuePtr, IntPtr BufferLength, IntPtr StrLen_or_Ind);
        #endregion

        #region Private Members

        // Events
        private ErrorEventHandler fn;
        /// <summary>
        /// Rows per batch, and also the length of every per-column value and indicator array and of
        /// the pinned row status array, which is why changing it frees the statement.
        /// </summary>
        private int m_batchSize = 10000;
        /// <summary>
        /// Applied as SQL_ATTR_QUERY_TIMEOUT only when a statement is built, and the setter does
        /// not free the statement, so a change takes effect on the next rebuild.
        /// </summary>
        private int m_timeout = 30;
        private bool m_useBulkOperations = true;
        private OdbcConnection m_connection;
        private ColumnMappingCollection m_columnMappings;
        private string m_destinationTableName;
        /// <summary>
        /// Raw ODBC connection handle, fetched once in _Initialize and reused; it borrows the
        /// handle owned by m_connection and does not hold its own reference.
        /// </summary>
        private IntPtr m_connectionHandle = IntPtr.Zero;
        /// <summary>
        /// Non-zero means the statement, column metadata, mappings and buffers below are all valid
        /// and are reused by the next WriteToServer call.
        /// </summary>
        private IntPtr m_statementHandle = IntPtr.Zero;
        /// <summary>
        /// True only for the connection-string constructor; then this object opens the connection
        /// in _Initialize and disposes it in Dispose.
        /// </summary>
        private bool m_ownConnection;
        /// <summary>
        /// One entry per destination table column in SELECT * order; entry i is bound as column or
        /// parameter i + 1.
        /// </summary>
        private ColumnInfo[] m_colsInfo = null;
        /// <summary>
        /// For each destination column, the reader ordinal to copy from, or SQL_COLUMN_IGNORE when
        /// no mapping targets it.
        /// </summary>
        private int[] m_sourceCols = null;
        /// <summary>
        /// Boxed values indexed [column][row]; a null reference means SQL NULL, and unmapped
        /// columns hold their default in every slot.
        /// </summary>
        private object[][] m_colsBuffer = null;
        /// <summary>
        /// Length or SQL_NULL_DATA per value, indexed [column][row]; rewritten by _GetColumnBuffer
        /// for each batch and pinned while bound.
        /// </summary>
        private IntPtr[][] m_indBuffer = null;
        /// <summary>
        /// Pinned ushort array of BatchSize entries that the driver fills with per-row statuses; it
        /// stays pinned for the life of the statement and is freed in _DisposeStatement.
        /// </summary>
        private GCHandle m_rowsStatusHandle;
        /// <summary>
        /// Rows already sent during the current WriteToServer call; it is added to a row's index
        /// within its batch to number error rows across the whole call.
        /// </summary>
        private int m_rowsProcessed = 0;
        /// <summary>
        /// ErrorInfo entries for failed rows, cleared at the start of every WriteToServer call.
        /// </summary>
        private ArrayList m_errorRows = new ArrayList();

        #endregion

        #region Public Events

        /// <summary>
        /// Raised when a non-fatal problem is detected during the bulk copy.
        /// </summary>
        public event ErrorEventHandler Errors
        {
            // Delegate combination keeps every subscriber; _FireError invokes them synchronously.
            add { fn += value; }
            remove { fn -= value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Borrowed connection: _Initialize opens only owned connections, so the caller must open
        /// this one before WriteToServer, and Dispose leaves it undisposed.
        /// </summary>
        public OdbcBulkCopy(OdbcConnection connection)
        {
            m_connection = connection;
            m_ownConnection = false;
        }

        public OdbcBulkCopy(string connectionString)
        {
            // The connection is created closed and opened lazily on the first WriteToServer call.
            m_connection = new OdbcConnection(connectionString);
            m_ownConnection = true;
        }

        /// <summary>
        /// Frees the statement first, then commits on the connection handle, which is what makes
        /// rows inserted in array-parameter mode durable, since that mode turned autocommit off.
        /// </summary>
        public void Dispose()
        {
            _DisposeStatement();
            if (m_connection != null)
            {
                SQLEndTran(HandleTypes.SQL_HANDLE_DBC, m_connectionHandle, EndTran.SQL_COMMIT);
                if (m_ownConnection)
                    m_connection.Dispose();
                m_connection = null;
            }
        }

        /// <summary>
        /// Reads and writes in batches until a read yields zero rows; for example, with BatchSize
        /// 10000 and 25000 source rows, batches of 10000, 10000 and 5000 are written, a fourth read
        /// returns 0, and 25000 is returned. An exception from any batch propagates, and earlier
        /// batches are not undone here.
        /// </summary>
        public uint WriteToServer(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            _Initialize(reader);
            int rows;
            do
            {
                rows = _ReadData(reader);
                if (rows > 0)
                {
                    if (UseBulkOperations)
                        _WriteBulkOperations(rows);
                    else
                        _WriteArrayParameters(rows);
                }
                // Updated after the write so that _GetErrorRows, running inside the write, still
                // sees the offset of the current batch's first row.
                m_rowsProcessed += rows;
            }
            while (rows > 0);

            return (uint)m_rowsProcessed;
        }

        /// <summary>
        /// Queries SQL_IDENTIFIER_QUOTE_CHAR on the connection's native handle and trims it, so a
        /// driver without quoting yields an empty string and identifiers are then written unquoted.
        /// </summary>
        public static string GetQuoteChar(OdbcConnection connection)
        {
            IntPtr hConnection = _GetConnectionHandle(connection);
            return _GetInfoString(hConnection, InfoTypes.SQL_IDENTIFIER_QUOTE_CHAR).Trim();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Number of rows in each batch. At the end of each batch, the rows in the batch are sent to the server.
        /// </summary>
        [DefaultValue(10000)]
        public int BatchSize
        {
            get { return m_batchSize; }
            set
            {
                // Zero or negative sizes are rejected because every buffer is allocated with this
                // length.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("BatchSize");
                if (m_batchSize != value)
                {
                    m_batchSize = value;
                    // Freeing the statement forces buffers and the pinned status array to be
                    // rebuilt at the new size on the next write.
                    _DisposeStatement();
                }
            }
        }

        /// <summary>
        /// Number of seconds to wait for individual bulk operation inserts to complete.
        /// If zero, we will wait indefinitely.
        /// </summary>
        [DefaultValue(30)]
        public int BulkCopyTimeout
        {
            get { return m_timeout; }
            set
            {
                // Negative timeouts are rejected; zero is accepted and means no timeout.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("BulkCopyTimeout");
                m_timeout = value;
            }
        }

        /// <summary>
        /// Returns a collection of ColumnMapping objects.
        /// </summary>
        public ColumnMappingCollection ColumnMappings
        {
            get
            {
                // Created on first access, so reading this property on a fresh instance never
                // returns null.
                if (m_columnMappings == null)
                    m_columnMappings = new ColumnMappingCollection();
                return m_columnMappings;
            }
        }

        /// <summary>
        /// The ODBC connection used by the bulk copy.
        /// </summary>
        public OdbcConnection Connection
        {
            get => m_connection;
        }

        /// <summary>
        /// Name of the destination table on the server.
        /// </summary>
        public string DestinationTableName
        {
            get { return m_destinationTableName; }
            set
            {
                // The name is later inserted verbatim into SELECT and INSERT text, and
                // GetColumnsDefault strips quote characters from it for SQLColumns.
                if (value == null)
                    throw new ArgumentNullException("DestinationTableName");
                if (value.Length == 0)
                    throw new ArgumentException("DestinationTableName");
                if (m_destinationTableName != value)
                {
                    m_destinationTableName = value;
                    // A new table means new column metadata and SQL text, so the cached statement
                    // is dropped.
                    _DisposeStatement();
                }
            }
        }

        /// <summary>
        /// Gets an ArrayList of ErrorInfo with all offending rows.
        /// </summary>
        public ArrayList ErrorRows
        {
	        get
	        {
		        // Returns the live list rather than a copy; it is cleared at the start of each
		        // WriteToServer call.
		        return m_errorRows;
	        }
        }

        /// <summary>
        /// When true, bulk operations are used to insert data, otherwise array parameters are used.
        /// </summary>
        public bool UseBulkOperations
        {
            get { return m_useBulkOperations; }
            set
            {
                // Switching modes changes the SQL and cursor setup, so the statement is rebuilt on
                // the next write.
                if (m_useBulkOperations != value)
                {
                    m_useBulkOperations = value;
                    _DisposeStatement();
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Prepares one write call. The order inside the rebuild matters: _GetSourceColumns sizes
        /// its table from m_colsInfo, _SetupBuffers reads m_sourceCols to place defaults, and
        /// _SetupBulkStatement builds its column list from m_colsInfo and pins a status array of
        /// BatchSize.
        /// </summary>
        private void _Initialize(IDataReader reader)
        {
            // Borrowed connections are never opened here; their state is the caller's
            // responsibility.
            if (m_ownConnection && m_connection.State != ConnectionState.Open)
            {
                m_connection.Open();
            }

            if (m_connectionHandle == IntPtr.Zero)
            {
                m_connectionHandle = _GetConnectionHandle(m_connection);
            }

            // Mappings are resolved only when the statement is rebuilt, so later calls reuse the
            // first reader's ordinals and edits to ColumnMappings after a write do not take effect
            // until a property change frees the statement.
            if (m_statementHandle == IntPtr.Zero)
            {
                m_colsInfo = _LoadColumnsInfo();
                m_sourceCols = _GetSourceColumns(reader);
                _SetupBuffers();
                m_statementHandle = _SetupBulkStatement();
            }

            // Counters restart per call, so ErrorRows and the returned count describe only the
            // current reader.
            m_rowsProcessed = 0;
            m_errorRows.Clear();
        }

        /// <summary>
        /// Fills row slots 0 to rows - 1 of each mapped column; unmapped columns keep the defaults
        /// placed by _SetupBuffers. The batch limit is tested before reader.Read(), so a full batch
        /// does not consume and lose the next source row.
        /// </summary>
        private int _ReadData(IDataReader reader)
        {
            int rows = 0;
            int colsCount = m_colsInfo.Length;
            for (; rows < this.BatchSize && reader.Read(); rows++)
            {
                for (int i = 0; i < colsCount; i++)
                {
                    int value = m_sourceCols[i];
                    // Unmapped destination columns are skipped so their prefilled default or null
                    // slots are not overwritten.
                    if (value != Consts.SQL_COLUMN_IGNORE)
                    {
                        object[] buffer = m_colsBuffer[i];
                        // Source values go into the buffers as boxed objects. DBNull becomes a null
                        // reference here, since only a null reference is treated as SQL NULL later on.
                        buffer[rows] = reader.IsDBNull(value) ? null : reader.GetValue(value);
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// Sends one batch through the keyset cursor opened in _SetupBulkStatement: it sets the
        /// rowset size to this batch's row count, serializes and pins each column, binds it
        /// column-wise, and calls SQLBulkOperations(SQL_ADD). The pins are released in finally, and
        /// every batch rebinds all columns because each batch produces new arrays at new addresses.
        /// </summary>
        private void _WriteBulkOperations(int rows)
        {
            ArrayList handles = new ArrayList();
            try
            {
                ResultCodes res = ResultCodes.SUCCESS;

                res = SQLSetStmtAttrPS(m_statementHandle, StatementAttributes.SQL_ATTR_ROW_ARRAY_SIZE, new IntPtr(rows), 0);
                _CheckResult(res, HandleTypes.SQL_HANDLE_STMT, m_statementHandle, string.Format("SQL_ATTR_ROW_ARRAY_SIZE={0}", rows));

                int cols = m_colsInfo.Length;
                for (ushort i = 0; i < cols; i++)
                {
                    ColumnInfo ci = m_colsInfo[i];
                    byte[] dataBuffer = _GetColumnBuffer(i, rows);
                    GCHandle dataHandle = GCHandle.Alloc(dataBuffer, GCHandleType.Pinned);
                    handles.Add(dataHandle);
                    GCHandle indHandle = GCHandle.Alloc(m_indBuffer[i], GCHandleType.Pinned);
                    handles.Add(indHandle);

                    // Per-row slot width is total bytes divided by rows; an SLONG column of 500
                    // rows gives 2000 / 500 = 4, and a CHAR column padded to its longest value of
                    // 12 bytes gives 6000 / 500 = 12. An empty buffer, which happens when a
                    // variable-length column is null in every row, falls back to ci.Size.
                    int bufferLength = dataBuffer.Length > 0 ? dataBuffer.Length / rows : ci.Size;
                    res = SQLBindCol(m_statementHandle, (ushort)(1 + i), ci.CType, dataHandle.AddrOfPinnedObject(), new IntPtr(bufferLength), indHandle.AddrOfPinnedObject());
                    _CheckResult(res, HandleTypes.SQL_HANDLE_STMT, m_statementHandle, string.Format("SQLBindCol({0}, {1}, {2})", i, ci.CType, bufferLength));
                }

                res = SQLBulkOperations(m_statementHandle, BulkOperations.SQL_ADD);
                _CheckResult(res, HandleTypes.SQL_HANDLE_STMT, m_statementHandle, "SQLBulkOperations(SQL_ADD)");
                // A warning result means some rows may have failed while others succeeded, so the
                // per-row statuses are scanned; a hard error has already thrown in _CheckResult.
                if (res == ResultCodes.SUCCESS_WITH_INFO)
                    _GetErrorRows(rows);
            }
            finally
            {
                foreach (GCHandle handle in handles)
                    handle.Free();
            }
        }

        /// <summary>
        /// Allocates a statement with a forward-only cursor on the given connection; the caller
        /// owns the handle and must close and free it. Allocation errors are read from the
        /// connection handle because no statement exists yet.
        /// </summary>
        private static IntPtr _GetStatement(OdbcConnection connection)
        {
            IntPtr hStmt = IntPtr.Zero;
            ResultCodes result = ResultCodes.SUCCESS;

            IntPtr hConnection = _GetConnectionHandle(connection);
            result = SQLAllocHandle(HandleTypes.SQL_HANDLE_STMT, hConnection, out hStmt);
            _CheckResult(result, HandleTypes.SQL_HANDLE_DBC, hConnection, "SQLAllocHandle(SQL_HANDLE_STMT)");
            result = SQLSetStmtAttrPS(hStmt, StatementAttributes.SQL_ATTR_CURSOR_TYPE, new IntPtr((int)CursorTypes.SQL_CURSOR_FORWARD_ONLY), 0);
            _CheckResult(result, HandleTypes.SQL_HANDLE_STMT, hStmt, "SQL_ATTR_CURSOR_TYPE=SQL_CURSOR_FORWARD_ONLY");

            return hStmt;
        }

        /// <summary>
        /// Gets defaults through SQLColumns first, then executes SELECT * only to describe its
        /// result columns, fetching no rows. The cursor and statement are released in finally even
        /// when describing throws. Column order here is the order every later binding uses.
        /// </summary>
        private ColumnInfo[] _LoadColumnsInfo()
        {
            ColumnInfo[] columnInfos = null;
            ResultCodes result = ResultCodes.SUCCESS;
            Hashtable defs = GetColumnsDefault(m_connection, m_destinationTableName);
            IntPtr hStmt = _GetStatement(m_connection);
            try
            {
                string sql = String.Format("SELECT * FROM {0}", DestinationTableName);
                result = SQLExecDirect(hStmt, sql, Consts.SQL_NTS);
                _CheckResult(result, HandleTypes.SQL_HANDLE_STMT, hStmt, String.Format("SQLExecDirect({0})", sql));

                short cols = 0;
                result = SQLNumResultCols(hStmt, out cols);
                _CheckResult(result, HandleTypes.SQL_HANDLE_STMT, hStmt, "SQLNumResultCols");

                columnInfos = new ColumnInfo[cols];
                for (ushort i = 0; i < cols; i++)
                {
                    // Names longer than 255 characters come back truncated; the driver's
                    // SUCCESS_WITH_INFO for that passes _CheckResult.
                    StringBuilder columnName = new StringBuilder(255);
                    short nameLength = 0;
                    short dataType = 0;
                    UIntPtr columnSize = UIntPtr.Zero;
                    short decimalDigits = 0;
                    short nullable = 0;

                    result = SQLDescribeCol(hStmt, (ushort)(1 + i), columnName, (short)columnName.Capacity,
                        out nameLength, out dataType, out columnSize, out decimalDigits, out nullable);
                    _CheckResult(result, HandleTypes.SQL_HANDLE_STMT, hStmt, String.Format("SQLDescribeCol({0})", i));

                    ColumnInfo colInfo   = new ColumnInfo();
                    colInfo.Name         = columnName.ToString();
                    // The unsigned pointer-sized size is clamped to int, so a driver reporting
                    // 4294967295 for an unbounded text column stores 2147483647.
                    colInfo.Size         = (int) Math.Min((ulong) columnSize, int.MaxValue);
                    colInfo.DataType     = (DataTypes) dataType;
                    // Size is passed by reference because the mapping replaces it with the C
                    // struct width for fixed types and doubles it for wide character types.
                    colInfo.CType        = _GetCDataType(colInfo.DataType, decimalDigits, ref colInfo.Size);
                    colInfo.DecimalDigits= decimalDigits;
                    // Assigned after CType so the Default setter validates against the chosen C
                    // type; the lookup is case-sensitive on the exact name, and a missing entry
                    // yields null.
                    colInfo.Default      = defs[colInfo.Name];

                    columnInfos[i]       = colInfo;
                }
            }
            finally
            {
                SQLCloseCursor(hStmt);
                SQLFreeHandle(HandleTypes.SQL_HANDLE_STMT, hStmt);
            }

            return columnInfos;
        }

        /// <summary>
        /// Chooses the C type used to send each SQL type and adjusts the per-value byte width: date
        /// and time structs are three shorts (6 bytes), timestamps six shorts plus a 32-bit
        /// fraction (16 bytes), and wide text counts two bytes per character. Any type not listed
        /// throws.
        /// </summary>
        private CDataTypes _GetCDataType(DataTypes dataType, short decimalDigits, ref int size)
        {
            CDataTypes cType = CDataTypes.DEFAULT;

            switch (dataType)
            {
                case DataTypes.TYPE_DATE:
                    cType = CDataTypes.TYPE_DATE;
                    size = 6;
                    break;
                case DataTypes.TYPE_TIME:
                    cType = CDataTypes.TYPE_TIME;
                    size = 6;
                    break;
                case DataTypes.TYPE_TIMESTAMP:
                    cType = CDataTypes.TYPE_TIMESTAMP;
                    size = 16;
                    break;
                case DataTypes.TIMESTAMP:
                    cType = CDataTypes.TIMESTAMP;
                    size = 16;
                    break;
                case DataTypes.CHAR:
                    cType = CDataTypes.CHAR;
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
                case DataTypes.REAL:
                    cType = CDataTypes.FLOAT;
                    size = 4;
                    break;
                case DataTypes.TINYINT:
                    cType = CDataTypes.TINYINT;
                    size = 1;
                    break;
                case DataTypes.LONGVARCHAR:
                case DataTypes.VARCHAR:
                    cType = CDataTypes.CHAR;
                    break;
                case DataTypes.WLONGVARCHAR:
                case DataTypes.WVARCHAR:
                case DataTypes.WCHAR:
                    cType = CDataTypes.WCHAR;
                    size = size * 2;
                    break;
                case DataTypes.BIGINT:
                    cType = CDataTypes.SBIGINT;
                    size = 8;
                    break;
                case DataTypes.LONGVARBINARY:
                case DataTypes.VARBINARY:
                    cType = CDataTypes.BINARY;
                    break;
                case DataTypes.NUMERIC:
                case DataTypes.DECIMAL:
                    // NUMERIC and DECIMAL are sent in one of three forms: DECIMAL(10,2) goes as
                    // DOUBLE, DECIMAL(9,0) as SLONG, and DECIMAL(18,0) or DECIMAL(18,2) as CHAR
                    // with size 18 + 5 = 23. In the first two forms Size keeps the precision
                    // value.
                    if (decimalDigits > 0 && size <= 15)
                        cType = CDataTypes.DOUBLE;
                    else if (size < 10)
                        cType = CDataTypes.SLONG;
                    else 
                    {
                        cType = CDataTypes.CHAR;
                        size = size + 5;
                    }
                    break;
                case DataTypes.FLOAT:
                case DataTypes.DOUBLE:
                    cType = CDataTypes.DOUBLE;
                    size = 8;
                    break;
                case DataTypes.INTEGER:
                    cType = CDataTypes.SLONG;
                    size = 4;
                    break;
                case DataTypes.SMALLINT:
                    cType = CDataTypes.SSHORT;
                    size = 2;
                    break;
                default:
                    throw new Exception(String.Format(Res.Common.UnhandledType_1P, dataType));
            }

            return cType;
        }

        /// <summary>
        /// Releases the cached statement and every structure derived from it, including the pinned
        /// row status array, so the next _Initialize rebuilds metadata, mappings, buffers and SQL.
        /// With no statement it does nothing, which keeps property changes before the first write
        /// free of native calls.
        /// </summary>
        private void _DisposeStatement()
        {
            if (m_statementHandle != IntPtr.Zero)
            {
                SQLCloseCursor(m_statementHandle);
                SQLFreeHandle(HandleTypes.SQL_HANDLE_STMT, m_statementHandle);
                m_statementHandle = IntPtr.Zero;
                m_colsInfo = null;
                m_sourceCols = null;
                m_colsBuffer = null;
                m_indBuffer = null;
                m_rowsStatusHandle.Free();
            }
        }

        /// <summary>
        /// Builds the destination-to-source table: every entry starts as SQL_COLUMN_IGNORE, then
        /// each mapping resolves its source by reader.GetOrdinal when given a name and its
        /// destination by case-insensitive name search. With mapping ("Id", "ID"), reader ordinal 2
        /// and destination index 0, result[0] becomes 2. With no mappings every column stays
        /// ignored and receives only defaults or NULL.
        /// </summary>
        private int[] _GetSourceColumns(IDataReader reader)
        {
            int cols = m_colsInfo.Length;
            int[] result = new int[cols];
            for (int i = 0; i < cols; i++)
                result[i] = Consts.SQL_COLUMN_IGNORE;

            cols = this.ColumnMappings.Count;
            for (int i = 0; i < cols; i++)
            {
                ColumnMapping mapping = this.ColumnMappings[i];
                int srcCol = mapping.SourceOrdinal;
                if (srcCol == -1)
                    srcCol = reader.GetOrdinal(mapping.SourceColumn);
                int destCol = mapping.DestinationOrdinal;
                if (destCol == -1)
                    destCol = Array.FindIndex(m_colsInfo, ci => ci.Name.Equals(mapping.DestinationColumn, StringComparison.OrdinalIgnoreCase));
                result[destCol] = srcCol;
            }
            return result;
        }

        /// <summary>
        /// Allocates BatchSize slots per column and prefills unmapped columns that have a default
        /// in every slot; _ReadData never writes those columns, so the defaults carry over to every
        /// batch. Unmapped columns without a default stay null and are sent as SQL NULL.
        /// </summary>
        private void _SetupBuffers()
        {
            int cols = m_colsInfo.Length;
            m_colsBuffer = new object[cols][];
            m_indBuffer = new IntPtr[cols][];
            int rows = this.BatchSize;
            for (int i = 0; i < cols; i++)
            {
                m_colsBuffer[i] = new object[rows];
                if (m_sourceCols[i] == Consts.SQL_COLUMN_IGNORE)
                {
                    ColumnInfo colInfo = m_colsInfo[i];
                    if (colInfo.Default != null)
                    {
                        object[] buffer = m_colsBuffer[i];
                        for (int j = 0; j < rows; j++)
                        {
                            buffer[j] = colInfo.Default;
                        }
                    }
                }
                // Indicator arrays are only allocated here; _GetColumnBuffer overwrites their
                // contents for each batch.
                m_indBuffer[i] = new IntPtr[rows];
            }
        }

        /// <summary>
        /// Serializes one column's values for the current batch into a packed little-endian byte
        /// array via BinaryWriter and fills the matching indicators. Fixed-size types write zeroed
        /// bytes for nulls so every row occupies the same width; variable-length types are packed
        /// and then padded by _GetCorrectBuffer.
        /// </summary>
        private byte[] _GetColumnBuffer(int colIndex, int rows)
        {
            MemoryStream memstream = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(memstream);

            ColumnInfo colInfo = m_colsInfo[colIndex];
            object[] buffer = m_colsBuffer[colIndex];
            IntPtr[] indBuffer = m_indBuffer[colIndex];
            int i;
            // Every indicator starts as SQL_NULL_DATA and is overwritten only for non-null values,
            // so stale lengths from a previous batch cannot leak into this one.
            for (i = 0; i < rows; i++)
                indBuffer[i] = new IntPtr(Consts.SQL_NULL_DATA);

            switch (colInfo.CType)
            {
                case CDataTypes.BIT:
                case CDataTypes.UTINYINT:
                    for (i = 0; i < rows; i++)
                    {
                        byte value = 0;
                        if (buffer[i] != null)
                        {
                            // Convert.ToByte throws OverflowException for out-of-range values such
                            // as 300, which aborts the whole batch.
                            value = Convert.ToByte(buffer[i]);
                            indBuffer[i] = new IntPtr(colInfo.Size);
                        }
                        bw.Write(value);
                    }
                    break;
                case CDataTypes.TINYINT:
                    for (i = 0; i < rows; i++)
                    {
                        sbyte value = 0;
                        if (buffer[i] != null)
                        {
                            value = Convert.ToSByte(buffer[i]);
                            indBuffer[i] = new IntPtr(colInfo.Size);
                        }
                        bw.Write(value);
                    }
                    break;
                case CDataTypes.SSHORT:
                case CDataTypes.SHORT:
                    for (i = 0; i < rows; i++)
                    {
                        short value = 0;
                        if (buffer[i] != null)
                        {
                            value = Convert.ToInt16(buffer[i]);
                            indBuffer[i] = new IntPtr(colInfo.Size);
                        }
                        bw.Write(value);
                    }
                    break;
                case CDataTypes.SLONG:
                case CDataTypes.LONG:
                    for (i = 0; i < rows; i++)
                    {
                        int value = 0;
                        if (buffer[i] != null)
                        {
                            value = Convert.ToInt32(buffer[i]);
                            indBuffer[i] = new IntPtr(colInfo.Size);
                        }
                        bw.Write(value);
                    }
                    break;
                case CDataTypes.SBIGINT:
                    for (i = 0; i < rows; i++)
                    {
                        long value = 0;
                        if (buffer[i] != null)
                        {
                            value = Convert.ToInt64(buffer[i]);
                            indBuffer[i] = new IntPtr(colInfo.Size);
                        }
                        bw.Write(value);
                    }
                    break;
                case CDataTypes.UBIGINT:
                    for (i = 0; i < rows; i++)
                    {
                        ulong value = 0;
                        if (buffer[i] != null)
                        {
                            value = Convert.ToUInt64(buffer[i]);
                            indBuffer[i] = new IntPtr(colInfo.Size);
                        }
                        bw.Write(value);
                    }
                    break;
                case CDataTypes.FLOAT:
                    for (i = 0; i < rows; i++)
                    {
                        float value = 0;
                        if (buffer[i] != null)
                        {
                            value = Convert.ToSingle(buffer[i]);
                            indBuffer[i] = new IntPtr(colInfo.Size);
                        }
                        bw.Write(value);
                    }
                    break;
                case CDataTypes.DOUBLE:
                    for (i = 0; i < rows; i++)
                    {
                        double value = 0;
                        if (buffer[i] != null)
                        {
                            value = Convert.ToDouble(buffer[i]);
                            indBuffer[i] = new IntPtr(colInfo.Size);
                        }
                        bw.Write(value);
                    }
                    break;
                case CDataTypes.TYPE_DATE:
                    // Nulls write Size zero bytes (6) so the next row still starts at a multiple
                    // of the struct width.
                    byte[] nullDateData = new byte[colInfo.Size];
                    for (i = 0; i < rows; i++)
                    {
                        if (buffer[i] != null)
                        {
                            DateTime datetime = Convert.ToDateTime(buffer[i]);
                            // Year, month and day as three 16-bit fields form the 6-byte date
                            // struct; any time of day in the value is dropped.
                            bw.Write((short)datetime.Year);
                            bw.Write((short)datetime.Month);
                            bw.Write((short)datetime.Day);
                            indBuffer[i] = new IntPtr(colInfo.Size);
                        }
                        else
                            bw.Write(nullDateData);
                    }
                    break;
                case CDataTypes.TYPE_TIME:
                    byte[] nullTimeData = new byte[colInfo.Size];
                    for (i = 0; i < rows; i++)
                    {
                        if (buffer[i] != null)
                        {
                            // The value is parsed from its string form, so a TimeSpan works but a
                            // value whose text is not a TimeSpan format makes TimeSpan.Parse throw
                            // FormatException. Only the Hours component is sent, so 1.02:00:00 is
                            // written as 02:00:00.
                            TimeSpan ts = TimeSpan.Parse(buffer[i].ToString());  
                            bw.Write((short)ts.Hours);
                            bw.Write((short)ts.Minutes);
                            bw.Write((short)ts.Seconds);
                            indBuffer[i] = new IntPtr(colInfo.Size);
                        }
                        else
                        {
                            bw.Write(nullTimeData);
                        }
                    }
                    break;
                case CDataTypes.TIMESTAMP:
                case CDataTypes.TYPE_TIMESTAMP:
                    // Null rows write 16 zero bytes, matching the struct size set by
                    // _GetCDataType.
                    byte[] zeroTS = new byte[colInfo.Size];
                    for (i = 0; i < rows; i++)
                    {
                        if (buffer[i] != null)
                        {
                            // Six 16-bit fields, year to second, followed by the fraction halves
                            // below, make up the 16-byte timestamp struct.
                            DateTime datetime = Convert.ToDateTime(buffer[i]);
                            bw.Write((short)datetime.Year);
                            bw.Write((short)datetime.Month);		        
                            bw.Write((short)datetime.Day);
                            bw.Write((short)datetime.Hour);
                            bw.Write((short)datetime.Minute);
                            bw.Write((short)datetime.Second);
                            // The fraction is the sub-second remainder in nanoseconds, 0 to
                            // 999,999,900, written as a 32-bit value in two 16-bit halves, low half
                            // first. For example, 0.5 s is 500,000,000 ns, written as 0x6500 then
                            // 0x1DCD. Ticks count from midnight, so the remainder is the
                            // sub-second part of the time of day.
                            int fraction = (int)(datetime.Ticks % 10000000) * 100;
                            bw.Write((short)(fraction & 0x0000ffff));
                            bw.Write((short)(fraction >> 0x10));
                            indBuffer[i] = new IntPtr(colInfo.Size);
                        }
                        else
                            bw.Write(zeroTS);
                    }
                    break;
                case CDataTypes.CHAR:
                    for (i = 0; i < rows; i++)
                    {
                        if (buffer[i] != null)
                        {
                            // Bytes come from Encoding.Default, so the indicator holds a byte
                            // count, not a character count; null rows write nothing here. For
                            // values "ab", null, "xyz" the data is "abxyz" and the indicators are
                            // 2, -1, 3.
                            byte[] data = Encoding.Default.GetBytes(buffer[i].ToString());
                            bw.Write(data);
                            indBuffer[i] = new IntPtr(data.Length);
                        }
                    }
                    // Re-lays the packed bytes into equal slots as wide as the longest value;
                    // continuing the example, 3 rows of 3 bytes give "ab\0", "\0\0\0", "xyz", with
                    // the indicators still giving the real lengths.
                    memstream = _GetCorrectBuffer(memstream.ToArray(), indBuffer, rows);
                    break;
                case CDataTypes.WCHAR:
                case CDataTypes.BINARY:
                    for (i = 0; i < rows; i++)
                    {
                        if (buffer[i] != null)
                        {
                            // Strings are encoded as UTF-16 little-endian, other values are cast
                            // to byte[], so a value of any other type throws InvalidCastException.
                            byte[] data = buffer[i] is string ? Encoding.Unicode.GetBytes((string)buffer[i]) : (byte[])buffer[i];
                            bw.Write(data);
                            indBuffer[i] = new IntPtr(data.Length);
                        }
                    }
                    memstream = _GetCorrectBuffer(memstream.ToArray(), indBuffer, rows);
                    break;
                case CDataTypes.GUID:
                    byte[] nullGUID = new byte[colInfo.Size];
                    for (i = 0; i < rows; i++)
                    {
                        if (buffer[i] != null)
                        {
                            // The cast requires a boxed Guid, so a string value throws
                            // InvalidCastException; ToByteArray yields 16 bytes in the field
                            // layout of the native GUID struct on little-endian machines.
                            byte[] guid = ((Guid)buffer[i]).ToByteArray();
                            bw.Write(guid);
                            indBuffer[i] = new IntPtr(colInfo.Size);
                        }
                        else
                            bw.Write(nullGUID);
                    } 
                    break;
                case CDataTypes.DEFAULT:
                case CDataTypes.NUMERIC:
                default:
                    // There is no serialization rule for these C types, so the batch fails with an
                    // exception.
                    throw new Exception(String.Format(Res.Common.UnhandledType_1P, colInfo.CType));
            }
            return memstream.ToArray();
        }

        /// <summary>
        /// Reads OdbcConnection's non-public ConnectionHandle property by reflection and takes its
        /// raw pointer without adding a reference, so the result is usable only while the
        /// connection object is alive and open.
        /// </summary>
        private static IntPtr _GetConnectionHandle(OdbcConnection connection)
        {
            SafeHandle handle = (SafeHandle) connection.GetType().InvokeMember("ConnectionHandle", BindingFlags.GetProperty | BindingFlags.NonPublic | BindingFlags.Instance, null, connection, new object[0]);
            return handle.DangerousGetHandle();
        }

        private static int _GetInfoInt(IntPtr connectionHandle, InfoTypes infoType)
        {
            int info = 0;
            short len = 0;
            // Buffer length 4 matches the 32-bit int receiving the value.
            ResultCodes result = SQLGetInfoInt(connectionHandle, infoType, out info, 4, out len);
            _CheckResult(result, HandleTypes.SQL_HANDLE_DBC, connectionHandle, string.Format("SQLGetInfoInt({0})", infoType));

            return info;
        }

        /// <summary>
        /// This makes two calls: the first gets the length, and the second fills a buffer of
        /// that size plus room for the terminator.
        /// </summary>
        private static string _GetInfoString(IntPtr connectionHandle, InfoTypes infoType)
        {
            short len = 0;
            ResultCodes result = SQLGetInfo(connectionHandle, infoType, null, 0, out len);
            _CheckResult(result, HandleTypes.SQL_HANDLE_DBC, connectionHandle, string.Format("SQLGetInfo(length, {0})", infoType));
            // One extra byte leaves room for the terminating null; decoding stops at len, so the
            // terminator is not part of the result. A quote character of one byte gives len 1, a
            // 2-byte buffer and a one-character string.
            byte[] info = new byte[len + 1];
            result = SQLGetInfo(connectionHandle, infoType, info, (short)info.Length, out len);
            _CheckResult(result, HandleTypes.SQL_HANDLE_DBC, connectionHandle, string.Format("SQLGetInfo({0})", infoType));

            return Encoding.Default.GetString(info, 0, len);
        }

        /// <summary>
        /// Reads one diagnostic record, retrying with a larger message buffer: len starts at
        /// Int16.MaxValue so the loop runs at least once, and when the driver reports a message
        /// longer than the current capacity the capacity grows to that length and the call repeats.
        /// NO_DATA means the record does not exist and yields null.
        /// </summary>
        private static ErrorInfo _GetErrorInfo(HandleTypes handleType, IntPtr handle, short recordNum)
        {
            ErrorInfo result = null;
            StringBuilder sqlstate = new StringBuilder(5);
            int nativeError = 0;
            StringBuilder message = new StringBuilder(2048);
            short len = Int16.MaxValue;
            ResultCodes resCode = ResultCodes.SUCCESS;
            while (resCode != ResultCodes.NO_DATA && len > message.Capacity)
            {
                int tmp;
                resCode = SQLGetDiagRec(handleType, handle, recordNum, sqlstate, out tmp, message, (short)message.Capacity, out len);
                // Only the native code from the first attempt is kept, so retries for buffer size
                // cannot change it.
                if (nativeError == 0)
                    nativeError = tmp;
                if (resCode != ResultCodes.NO_DATA && message.Capacity < len)
                    message.Capacity = len;
            }
            if ((short)resCode == 0)  // SUCCESS(in some cases with ODBC SQL_SUCCESS_WITH_INFO == 1, which means there exist error info).
                result = new ErrorInfo(message.ToString(), sqlstate.ToString(), nativeError);

            return result;
        }

        /// <summary>
        /// Collects all diagnostic records on a handle, numbering from 1 until one returns null,
        /// and joins their ToString forms, each preceded by a newline. The first non-zero native
        /// code is kept and the SQLSTATE is left empty because each line already carries its own;
        /// with no records the result still exists, with an empty message.
        /// </summary>
        public static ErrorInfo _GetErrorInfo(HandleTypes handleType, IntPtr handle)
        {
            ErrorInfo result = null;
            short i = 1;  // SQL_NO_DATA is returned when there is no more info.
            StringBuilder sb = new StringBuilder();
            int nativeError = 0;
            do
            {
                result = _GetErrorInfo(handleType, handle, i);
                if (result != null)
                {
                    if (nativeError == 0)
                        nativeError = result.NativeError;
                    sb.Append(Environment.NewLine).Append(result.ToString());
                }
                i++;
            }
            while (result != null);
            return new ErrorInfo(sb.ToString(), String.Empty, nativeError);
        }

        /// <summary>
        /// Throws for any result other than SUCCESS, SUCCESS_WITH_INFO or NO_DATA, with a message
        /// made of the caller's API label, " | " and every diagnostic on the handle. Warnings pass
        /// silently here; the batch writers check for SUCCESS_WITH_INFO themselves to collect row
        /// errors.
        /// </summary>
        private static void _CheckResult(ResultCodes resCode, HandleTypes handleType, IntPtr handle, string api)
        {
            if ((short)resCode == 0 || 
                resCode == ResultCodes.SUCCESS_WITH_INFO || 
                resCode == ResultCodes.NO_DATA)
                return;

            throw new Exception(api + " | " + _GetErrorInfo(handleType, handle).ToString());
        }

        /// <summary>
        /// Reports a non-fatal condition to Errors subscribers with native code -1; with no
        /// subscribers it does nothing and execution continues.
        /// </summary>
        private void _FireError(string message)
        {
            if (fn != null)
                fn(this, new ErrorEventArgs(new ErrorInfo(message, String.Empty, -1)));
        }

        /// <summary>
        /// Scans the status slots the driver filled for this batch; slots beyond rows hold stale
        /// values and are not read. recNum is shared across rows so each search resumes after the
        /// last matched record. Row is zero-based over the whole call: with BatchSize 1000, the
        /// fifth row of the third batch gives 2000 + 4 = 2004.
        /// </summary>
        private void _GetErrorRows(int rows)
        {
            short recNum = 1;
            ushort[] rowStatus = (ushort[])m_rowsStatusHandle.Target;
            for (int i = 0; i < rows; i++)
            {
                if (rowStatus[i] == (ushort)RowStatus.SQL_ROW_ERROR)
                {
                    ErrorInfo ei   = _GetRowError(1 + i, ref recNum);
                    // When no diagnostic record matches the row, a blank ErrorInfo still records
                    // the failed row number.
                    if (ei == null)
                        ei = new ErrorInfo(String.Empty, String.Empty, -1);
                    ei.Row         = m_rowsProcessed + i;
                    m_errorRows.Add(ei);
                }
            }
        }

        /// <summary>
        /// Walks diagnostic records from recNum while SQLGetDiagField succeeds, stopping when
        /// SQL_DIAG_ROW_NUMBER equals the 1-based currentRow. If the records run out first, recNum
        /// points past the last record, _GetErrorInfo returns null, and the caller substitutes a
        /// blank entry.
        /// </summary>
        private ErrorInfo _GetRowError(int currentRow, ref short recNum)
        {
            ResultCodes result = ResultCodes.SUCCESS;
            while ((short)result == 0)
            {
                IntPtr rowNum = IntPtr.Zero;
                short strLen = 0;
                result = SQLGetDiagFieldIntPS(HandleTypes.SQL_HANDLE_STMT, m_statementHandle, recNum, 
                    DiagIdentifiers.SQL_DIAG_ROW_NUMBER, out rowNum, Consts.SQL_IS_INTEGER, out strLen);
                if ((int)rowNum == currentRow)
                    break;
                recNum++;
            }

            // recNum is passed by reference, so the post-increment moves the caller's position:
            // matching record 3 reads record 3 and the next row's search starts at 4.
            return _GetErrorInfo(HandleTypes.SQL_HANDLE_STMT, m_statementHandle, recNum++);
        }

        /// <summary>
        /// Reads each column's default text from the SQLColumns catalog result into a Hashtable
        /// keyed by column name; a null value means no usable default. Any quote character is
        /// stripped from the table name because SQLColumns expects a bare identifier, so "Orders"
        /// wrapped in double quotes becomes Orders.
        /// </summary>
        internal static Hashtable GetColumnsDefault(OdbcConnection connection, string tableName)
        {
            Hashtable defaults = new Hashtable();
            ResultCodes result = ResultCodes.SUCCESS;
            IntPtr hStmt = _GetStatement(connection);
            string qc = GetQuoteChar(connection);
            result = SQLColumns(hStmt, null, 0, null, 0, 
                               String.IsNullOrEmpty(qc) ? tableName : tableName.Replace(qc, String.Empty),
                               Consts.SQL_NTS, 
                               null, 0);
            _CheckResult(result, HandleTypes.SQL_HANDLE_STMT, hStmt, "SQLColumns");

            ArrayList handles = new ArrayList();
            
            //COLUMN_NAME
            byte[] columnName = new byte[129];
            GCHandle handle = GCHandle.Alloc(columnName, GCHandleType.Pinned);
            handles.Add(handle);
            // Indicators are boxed ints pinned in place, so the driver writes lengths straight
            // into the box and the later (int) unboxing reads the updated value.
            object nameLen = (Int32)0;
            GCHandle indHandle = GCHandle.Alloc(nameLen, GCHandleType.Pinned);
            handles.Add(indHandle);

            //COLUMN_DEF
            byte[] columnDef = new byte[129];
            GCHandle handleDef = GCHandle.Alloc(columnDef, GCHandleType.Pinned);
            handles.Add(handleDef);
            object defLen = (Int32) 0;
            GCHandle indHandleDef = GCHandle.Alloc(defLen, GCHandleType.Pinned);
            handles.Add(indHandleDef);

            try
            {
                result = SQLBindCol(hStmt, 4, CDataTypes.CHAR, handle.AddrOfPinnedObject(), new IntPtr(columnName.Length), indHandle.AddrOfPinnedObject());
                _CheckResult(result, HandleTypes.SQL_HANDLE_STMT, hStmt, "SQLBindCol(name)");
                result = SQLBindCol(hStmt, 13, CDataTypes.CHAR, handleDef.AddrOfPinnedObject(), new IntPtr(columnDef.Length), indHandleDef.AddrOfPinnedObject());
                _CheckResult(result, HandleTypes.SQL_HANDLE_STMT, hStmt, "SQLBindCol(default)");
                // Fetches until the result is no longer plain SUCCESS; the name and default
                // buffers are decoded after every fetch.
                while ((short)result == 0) // 1 - SUCCESS_WITH_INFO
                {
                    result = SQLFetch(hStmt);

                    string name = Encoding.Default.GetString(columnName, 0, (int)nameLen);
                    object def  = null;
                    // SQL_NULL_DATA (-1) in the indicator means the catalog has no default for the
                    // column.
                    if ((int)defLen != -1)
                    {
                        string defStr = Encoding.Default.GetString(columnDef, 0, (int)defLen);
                        // The literal texts NULL and TRUNCATED are treated as no default, and
                        // single quotes are removed, so '0' becomes 0; an expression such as (0)
                        // keeps its parentheses, fails numeric validation in ColumnInfo.Default,
                        // and makes _LoadColumnsInfo throw.
                        if (!String.IsNullOrEmpty(defStr) && defStr != "NULL" && defStr != "TRUNCATED")
                            def = defStr.Replace("'", String.Empty);
                    }
              
                    defaults[name] = def;
                }

            }
            finally
            {
                foreach (GCHandle item in handles)
                    item.Free();
                SQLCloseCursor(hStmt);
                SQLFreeHandle(HandleTypes.SQL_HANDLE_STMT, hStmt);
            }

            return defaults;
        }

        /// <summary>
        /// Turns packed variable-length values into equal slots as wide as the longest value,
        /// copying each value's indicator-length bytes into a zeroed slot. An empty input returns
        /// an empty stream, which the callers detect to choose a fallback width.
        /// </summary>
        private MemoryStream _GetCorrectBuffer(byte[] data, IntPtr[] indBuffer, int rows)
        {
            MemoryStream memstream = new MemoryStream();
            if (data.Length == 0)
                return memstream;

            int maxLength = 0;
            //Search for the maximum length
            for (int i = 0;i < rows;++i)
            {
                // Null indicators are -1 and so never raise the maximum.
                if (indBuffer[i].ToInt32() > maxLength)
                    maxLength = indBuffer[i].ToInt32();
            }

            //We generated a data memory stream perfect to be binded with no extra work.
            if (maxLength * rows == data.Length)
            {
                // The packed data can be used as is only when every row is non-null and of equal
                // length, for example 3 rows of 2 bytes totalling 6; any null or shorter value
                // makes the total smaller than maxLength * rows.
                memstream = new MemoryStream(data);
                memstream.SetLength(data.Length);
            }
                
            else
            {
                //We need to fill the buffer with 0 on empty datas, so as get a correct lengh for the buffer.
                //ODBC Document : http://publib.boulder.ibm.com/infocenter/iseries/v7r1m0/index.jsp?topic=%2Frzaik%2Frzaikrefsqlcbind2buf.htm
                //"The driver assumes that the output buffer for variable-length data is divided into equal lengths"
                int actualpos = 0;
                for (int i = 0; i < rows; ++i)
                {
                    //Allocate buffer
                    byte[] transform_data = new byte[maxLength];
                    int width = indBuffer[i].ToInt32();
                    if (width > 0)
                    {
                        //Fils it with data of the current value to bind
                        Array.Copy(data, actualpos, transform_data, 0, width);
                        actualpos += width;
                    }
                    //Write it to memory. It is fully null if the value is empty (Therefor no writing at the current position at all).
                    memstream.Write(transform_data, 0, maxLength);
                }
            }
            return memstream;
        }

        /// <summary>
        /// Builds the cached statement. The column list covers every destination column, mapped or
        /// not, for example "Id", "Name" quoted with the driver's quote character, with one ? each.
        /// Bulk mode opens a keyset cursor with SELECT over those columns for SQLBulkOperations to
        /// add into; array mode prepares an INSERT. Either way a BatchSize status array is pinned
        /// and handed to the driver. On any failure the statement is released and the exception
        /// rethrown.
        /// </summary>
        private IntPtr _SetupBulkStatement()
        {
            IntPtr hStmt = _GetStatement(m_connection);
            try
            {
                ResultCodes result = ResultCodes.SUCCESS;

                string qc = GetQuoteChar(m_connection);
                string strCols = string.Empty;
                string strParams = string.Empty;
                foreach (ColumnInfo ci in m_colsInfo)
                {
                    if (!string.IsNullOrEmpty(strCols))
                    {
                        strCols += ", ";
                        strParams += ", ";
                    }
                    strCols += String.Format("{1}{0}{1}", ci.Name, qc);
                    strParams += "?";
                }
                if (this.UseBulkOperations)
                {
                    int adds = 0;
                    try
                    {
                        // A driver that cannot answer this query is treated as reporting no
                        // capabilities; the resulting warning only raises the Errors event and
                        // setup continues.
                        adds = _GetInfoInt(m_connectionHandle, InfoTypes.SQL_DYNAMIC_CURSOR_ATTRIBUTES1);
                    }
                    catch (Exception)
                    {
                    }
                    if ((adds & (int)BulkAttributes.SQL_CA1_BULK_ADD) == 0)
                        _FireError("Unable to detect bulk load support.");

                    result = SQLSetStmtAttrPS(hStmt, StatementAttributes.SQL_ATTR_CURSOR_TYPE, new IntPtr((int)CursorTypes.SQL_CURSOR_KEYSET_DRIVEN), 0);
                    _CheckResult(result, HandleTypes.SQL_HANDLE_STMT, hStmt, "SQL_ATTR_CURSOR_TYPE=SQL_CURSOR_KEYSET_DRIVEN");

                    // Value 0 selects column-wise binding, matching the one-array-per-column
                    // buffers built by _GetColumnBuffer.
                    result = SQLSetStmtAttr(hStmt, StatementAttributes.SQL_ATTR_ROW_BIND_TYPE, 0, 0/*SQL_BIND_BY_COLUMN*/);
                    _CheckResult(result, HandleTypes.SQL_HANDLE_STMT, hStmt, "SQL_ATTR_ROW_BIND_TYPE");

                    result = SQLSetStmtAttrPS(hStmt, StatementAttributes.SQL_ATTR_CONCURRENCY, new IntPtr((int)Concurency.SQL_CONCUR_LOCK), 0);
                    _CheckResult(result, HandleTypes.SQL_HANDLE_STMT, hStmt, "SQL_ATTR_CONCURRENCY=SQL_CONCUR_LOCK");

                    string sql = String.Format("SELECT {0} FROM {1}", strCols, DestinationTableName);
                    result = SQLExecDirect(hStmt, sql, Consts.SQL_NTS);
                    _CheckResult(result, HandleTypes.SQL_HANDLE_STMT, hStmt, String.Format("SQLExecDirect({0})", sql));
                }
                else
                {
                    // Autocommit stays off for the connection after this, so the inserted rows are
                    // committed by the SQLEndTran call in Dispose.
                    result = SQLSetConnectAttr(m_connectionHandle, ConnectionAttributes.SQL_AUTOCOMMIT, new IntPtr((int)AutoCommit.SQL_AUTOCOMMIT_OFF), Consts.SQL_NTS);
                    _CheckResult(result, HandleTypes.SQL_HANDLE_STMT, hStmt, "SQL_AUTOCOMMIT=SQL_AUTOCOMMIT_OFF");

                    string sql = String.Format("INSERT INTO {0} ({1}) VALUES ({2})", DestinationTableName, strCols, strParams);
                    result = SQLPrepare(hStmt, sql, Consts.SQL_NTS);
                    _CheckResult(result, HandleTypes.SQL_HANDLE_STMT, hStmt, String.Format("SQLPrepare({0})", sql));
                }
                // Its result is not passed to _CheckResult, so a driver rejecting the timeout does
                // not stop setup.
                result = SQLSetStmtAttrPS(hStmt, StatementAttributes.SQL_ATTR_QUERY_TIMEOUT, new IntPtr(BulkCopyTimeout), 0);

                ushort[] rowStatus = new ushort[BatchSize];
                m_rowsStatusHandle = GCHandle.Alloc(rowStatus, GCHandleType.Pinned);
                // The same pinned array serves both modes; the driver writes row statuses in bulk
                // mode and parameter-set statuses in array mode, and _GetErrorRows reads it the
                // same way.
                result = SQLSetStmtAttrPS(hStmt, this.UseBulkOperations ? StatementAttributes.SQL_ATTR_ROW_STATUS_PTR : StatementAttributes.SQL_ATTR_PARAM_STATUS_PTR, m_rowsStatusHandle.AddrOfPinnedObject(), 0);
                _CheckResult(result, HandleTypes.SQL_HANDLE_STMT, hStmt, "SQL_ATTR_ROW_STATUS_PTR");
            }
            catch
            {
                SQLCloseCursor(hStmt);
                SQLFreeHandle(HandleTypes.SQL_HANDLE_STMT, hStmt);
                throw;
            }

            return hStmt;
        }

        /// <summary>
        /// Sends one batch by executing the prepared INSERT once with column-wise array parameters:
        /// it sets the parameter set size to this batch's row count, serializes and pins each
        /// column, binds it as input parameter i + 1 with both the C and SQL type, then calls
        /// SQLExecute. Pins are released in finally.
        /// </summary>
        private void _WriteArrayParameters(int rows)
        {
            ArrayList handles = new ArrayList();
            try
            {
                ResultCodes res = ResultCodes.SUCCESS;

                res = SQLSetStmtAttrPS(m_statementHandle, StatementAttributes.SQL_ATTR_PARAMSET_SIZE, new IntPtr(rows), 0);
                _CheckResult(res, HandleTypes.SQL_HANDLE_STMT, m_statementHandle, string.Format("SQL_ATTR_PARAMSET_SIZE={0}", rows));

                int cols = m_colsInfo.Length;
                for (ushort i = 0; i < cols; i++)
                {
                    ColumnInfo ci = m_colsInfo[i];
                    byte[] dataBuffer = _GetColumnBuffer(i, rows);
                    GCHandle dataHandle = GCHandle.Alloc(dataBuffer, GCHandleType.Pinned);
                    handles.Add(dataHandle);
                    GCHandle indHandle = GCHandle.Alloc(m_indBuffer[i], GCHandleType.Pinned);
                    handles.Add(indHandle);

                    // Same slot-width rule as the bulk path, but an all-null variable-length
                    // column falls back to 1; a WVARCHAR column whose longest value is 5
                    // characters gets 10-byte slots.
                    int bufferLength = dataBuffer.Length > 0 ? dataBuffer.Length / rows : 1;
                    res = SQLBindParameter(
                        m_statementHandle, 
                        (ushort)(1 + i),
                        ParamDirection.SQL_PARAM_INPUT,
                        ci.CType,
                        ci.DataType,
                        new IntPtr(bufferLength),
                        ci.DecimalDigits,
                        dataHandle.AddrOfPinnedObject(),
                        new IntPtr(bufferLength),
                        indHandle.AddrOfPinnedObject()
                    );
                    _CheckResult(res, HandleTypes.SQL_HANDLE_STMT, m_statementHandle, string.Format("SQLBindParameter({0}, {1}, {2}, {3})", i, ci.CType, ci.DataType, bufferLength));
                }

                res = SQLExecute(m_statementHandle);
                _CheckResult(res, HandleTypes.SQL_HANDLE_STMT, m_statementHandle, "SQLExecute");
                // As in bulk mode, a warning result triggers the per-row scan, here over the
                // parameter status array.
                if (res == ResultCodes.SUCCESS_WITH_INFO)
                    _GetErrorRows(rows);
            }
            finally
            {
                foreach (GCHandle handle in handles)
                    handle.Free();
            }
        }

        #endregion
    }

    #endregion
}
