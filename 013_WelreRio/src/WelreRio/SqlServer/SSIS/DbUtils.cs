using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.OracleClient;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Maps CLR type codes to the parameter types of the database providers, and tells which
    /// column types cannot be compared with '='.
    /// </summary>
    internal static class DbUtils
    {
        /// <summary>
        /// text, ntext and image columns have no '=' operator; they are compared with LIKE. A
        /// column missing from the map (or no map) uses '='.
        /// </summary>
        public static bool ShouldUseLike(string column, Dictionary<string, string> columnTypes)
        {
            if (columnTypes == null || column == null)
                return false;

            string type;
            if (!columnTypes.TryGetValue(column, out type) && !columnTypes.TryGetValue(column.Trim('[', ']', '"', '`'), out type))
                return false;

            switch ((type ?? string.Empty).ToLowerInvariant())
            {
                case "text":
                case "ntext":
                case "image":
                case "unitext":
                    return true;
                default:
                    return false;
            }
        }

        public static DbType GetDbType(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean: return DbType.Boolean;
                case TypeCode.Char: return DbType.StringFixedLength;
                case TypeCode.SByte: return DbType.SByte;
                case TypeCode.Byte: return DbType.Byte;
                case TypeCode.Int16: return DbType.Int16;
                case TypeCode.UInt16: return DbType.UInt16;
                case TypeCode.Int32: return DbType.Int32;
                case TypeCode.UInt32: return DbType.UInt32;
                case TypeCode.Int64: return DbType.Int64;
                case TypeCode.UInt64: return DbType.UInt64;
                case TypeCode.Single: return DbType.Single;
                case TypeCode.Double: return DbType.Double;
                case TypeCode.Decimal: return DbType.Decimal;
                case TypeCode.DateTime: return DbType.DateTime;
                case TypeCode.String: return DbType.String;
                default: return DbType.Object;
            }
        }

        public static OleDbType GetOleDbType(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean: return OleDbType.Boolean;
                case TypeCode.Char: return OleDbType.WChar;
                case TypeCode.SByte: return OleDbType.TinyInt;
                case TypeCode.Byte: return OleDbType.UnsignedTinyInt;
                case TypeCode.Int16: return OleDbType.SmallInt;
                case TypeCode.UInt16: return OleDbType.UnsignedSmallInt;
                case TypeCode.Int32: return OleDbType.Integer;
                case TypeCode.UInt32: return OleDbType.UnsignedInt;
                case TypeCode.Int64: return OleDbType.BigInt;
                case TypeCode.UInt64: return OleDbType.UnsignedBigInt;
                case TypeCode.Single: return OleDbType.Single;
                case TypeCode.Double: return OleDbType.Double;
                case TypeCode.Decimal: return OleDbType.Decimal;
                case TypeCode.DateTime: return OleDbType.DBTimeStamp;
                case TypeCode.String: return OleDbType.VarWChar;
                default: return OleDbType.Variant;
            }
        }

        public static OdbcType GetOdbcType(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean: return OdbcType.Bit;
                case TypeCode.Char: return OdbcType.NChar;
                case TypeCode.SByte: return OdbcType.SmallInt;
                case TypeCode.Byte: return OdbcType.TinyInt;
                case TypeCode.Int16: return OdbcType.SmallInt;
                case TypeCode.UInt16: return OdbcType.Int;
                case TypeCode.Int32: return OdbcType.Int;
                case TypeCode.UInt32: return OdbcType.BigInt;
                case TypeCode.Int64: return OdbcType.BigInt;
                case TypeCode.UInt64: return OdbcType.Numeric;
                case TypeCode.Single: return OdbcType.Real;
                case TypeCode.Double: return OdbcType.Double;
                case TypeCode.Decimal: return OdbcType.Decimal;
                case TypeCode.DateTime: return OdbcType.DateTime;
                default: return OdbcType.NVarChar;
            }
        }

        public static SqlDbType GetSqlDbType(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean: return SqlDbType.Bit;
                case TypeCode.Char: return SqlDbType.NChar;
                case TypeCode.SByte: return SqlDbType.SmallInt;
                case TypeCode.Byte: return SqlDbType.TinyInt;
                case TypeCode.Int16: return SqlDbType.SmallInt;
                case TypeCode.UInt16: return SqlDbType.Int;
                case TypeCode.Int32: return SqlDbType.Int;
                case TypeCode.UInt32: return SqlDbType.BigInt;
                case TypeCode.Int64: return SqlDbType.BigInt;
                case TypeCode.UInt64: return SqlDbType.Decimal;
                case TypeCode.Single: return SqlDbType.Real;
                case TypeCode.Double: return SqlDbType.Float;
                case TypeCode.Decimal: return SqlDbType.Decimal;
                case TypeCode.DateTime: return SqlDbType.DateTime2;
                case TypeCode.String: return SqlDbType.NVarChar;
                default: return SqlDbType.Variant;
            }
        }

        /// <summary>System.Data.OracleClient.</summary>
        public static OracleType GetOracleType(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean: return OracleType.Byte;
                case TypeCode.Char: return OracleType.NChar;
                case TypeCode.SByte: return OracleType.SByte;
                case TypeCode.Byte: return OracleType.Byte;
                case TypeCode.Int16: return OracleType.Int16;
                case TypeCode.UInt16: return OracleType.UInt16;
                case TypeCode.Int32: return OracleType.Int32;
                case TypeCode.UInt32: return OracleType.UInt32;
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Decimal: return OracleType.Number;
                case TypeCode.Single: return OracleType.Float;
                case TypeCode.Double: return OracleType.Double;
                case TypeCode.DateTime: return OracleType.DateTime;
                default: return OracleType.NVarChar;
            }
        }

        /// <summary>Values of Oracle.DataAccess.Client.OracleDbType (provider not referenced).</summary>
        public enum OracleDbType
        {
            Blob = 102, Byte = 103, Char = 104, Date = 106, Decimal = 107, Double = 108, Int16 = 111,
            Int32 = 112, Int64 = 113, NChar = 117, NVarchar2 = 119, Raw = 120, Single = 122,
            TimeStamp = 123, Varchar2 = 126
        }

        public static OracleDbType GetOracleDbType(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean:
                case TypeCode.Byte: return OracleDbType.Byte;
                case TypeCode.Char: return OracleDbType.NChar;
                case TypeCode.SByte:
                case TypeCode.Int16: return OracleDbType.Int16;
                case TypeCode.UInt16:
                case TypeCode.Int32: return OracleDbType.Int32;
                case TypeCode.UInt32:
                case TypeCode.Int64: return OracleDbType.Int64;
                case TypeCode.UInt64:
                case TypeCode.Decimal: return OracleDbType.Decimal;
                case TypeCode.Single: return OracleDbType.Single;
                case TypeCode.Double: return OracleDbType.Double;
                case TypeCode.DateTime: return OracleDbType.TimeStamp;
                default: return OracleDbType.NVarchar2;
            }
        }

        /// <summary>Values of MySqlDbType (provider not referenced).</summary>
        public enum MySqlDbType
        {
            Decimal = 0, Byte = 1, Int16 = 2, Int32 = 3, Float = 4, Double = 5, Int64 = 8, DateTime = 12,
            Bit = 16, UByte = 501, UInt16 = 502, UInt32 = 503, UInt64 = 508, VarChar = 253, String = 254
        }

        public static MySqlDbType GetMySqlDbType(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean: return MySqlDbType.Bit;
                case TypeCode.Char: return MySqlDbType.String;
                case TypeCode.SByte: return MySqlDbType.Byte;
                case TypeCode.Byte: return MySqlDbType.UByte;
                case TypeCode.Int16: return MySqlDbType.Int16;
                case TypeCode.UInt16: return MySqlDbType.UInt16;
                case TypeCode.Int32: return MySqlDbType.Int32;
                case TypeCode.UInt32: return MySqlDbType.UInt32;
                case TypeCode.Int64: return MySqlDbType.Int64;
                case TypeCode.UInt64: return MySqlDbType.UInt64;
                case TypeCode.Single: return MySqlDbType.Float;
                case TypeCode.Double: return MySqlDbType.Double;
                case TypeCode.Decimal: return MySqlDbType.Decimal;
                case TypeCode.DateTime: return MySqlDbType.DateTime;
                default: return MySqlDbType.VarChar;
            }
        }

        /// <summary>Values of IBM.Data.DB2.DB2Type (provider not referenced).</summary>
        public enum DB2Type
        {
            SmallInt = 1, Integer = 2, BigInt = 3, Real = 4, Double = 5, Decimal = 7, Timestamp = 11,
            Char = 12, VarChar = 13, Boolean = 1015
        }

        public static DB2Type GetDB2Type(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean: return DB2Type.Boolean;
                case TypeCode.Char: return DB2Type.Char;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16: return DB2Type.SmallInt;
                case TypeCode.UInt16:
                case TypeCode.Int32: return DB2Type.Integer;
                case TypeCode.UInt32:
                case TypeCode.Int64: return DB2Type.BigInt;
                case TypeCode.UInt64:
                case TypeCode.Decimal: return DB2Type.Decimal;
                case TypeCode.Single: return DB2Type.Real;
                case TypeCode.Double: return DB2Type.Double;
                case TypeCode.DateTime: return DB2Type.Timestamp;
                default: return DB2Type.VarChar;
            }
        }

        /// <summary>Values of IBM.Data.Informix.IfxType (provider not referenced).</summary>
        public enum IfxType
        {
            Char = 0, SmallInt = 1, Integer = 2, Float = 3, SmallFloat = 4, Decimal = 5, VarChar = 13,
            Boolean = 126, BigInt = 203, Timestamp = 211
        }

        public static IfxType GetIfxType(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean: return IfxType.Boolean;
                case TypeCode.Char: return IfxType.Char;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16: return IfxType.SmallInt;
                case TypeCode.UInt16:
                case TypeCode.Int32: return IfxType.Integer;
                case TypeCode.UInt32:
                case TypeCode.Int64: return IfxType.BigInt;
                case TypeCode.UInt64:
                case TypeCode.Decimal: return IfxType.Decimal;
                case TypeCode.Single: return IfxType.SmallFloat;
                case TypeCode.Double: return IfxType.Float;
                case TypeCode.DateTime: return IfxType.Timestamp;
                default: return IfxType.VarChar;
            }
        }

        /// <summary>Values of Sybase.Data.AseClient.AseDbType (provider not referenced).</summary>
        public enum AseDbType
        {
            Bit = -7, TinyInt = -6, BigInt = -5, Char = 1, Decimal = 3, Integer = 4, SmallInt = 5,
            Real = 7, Double = 8, VarChar = 12, DateTime = 93, UnsignedSmallInt = -206,
            UnsignedInt = -207, UnsignedBigInt = -208, UniVarChar = -9
        }

        public static AseDbType GetAseDbType(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Boolean: return AseDbType.Bit;
                case TypeCode.Char: return AseDbType.Char;
                case TypeCode.SByte:
                case TypeCode.Int16: return AseDbType.SmallInt;
                case TypeCode.Byte: return AseDbType.TinyInt;
                case TypeCode.UInt16: return AseDbType.UnsignedSmallInt;
                case TypeCode.Int32: return AseDbType.Integer;
                case TypeCode.UInt32: return AseDbType.UnsignedInt;
                case TypeCode.Int64: return AseDbType.BigInt;
                case TypeCode.UInt64: return AseDbType.UnsignedBigInt;
                case TypeCode.Single: return AseDbType.Real;
                case TypeCode.Double: return AseDbType.Double;
                case TypeCode.Decimal: return AseDbType.Decimal;
                case TypeCode.DateTime: return AseDbType.DateTime;
                default: return AseDbType.UniVarChar;
            }
        }

        /// <summary>
        /// Teradata.Client.Provider.TdType (provider not referenced): values are sent as VARCHAR,
        /// which Teradata converts to the column's type.
        /// </summary>
        public enum TdType
        {
            VarChar = 390
        }

        public static TdType GetTdType(TypeCode typeCode)
        {
            return TdType.VarChar;
        }
    }
}
