/*
 * Collects one Parquet column's values row by row from an SSIS PipelineBuffer and turns them into
 * a Parquet DataColumn. The static Create picks a typed FlatColumnBuffer<T> from the SSIS type of
 * the destination column and gives it a getter that maps null cells to null. With no destination
 * column, it builds by reflection a buffer whose getter always yields null. Callers append per
 * row, either directly or by a size-reporting read followed by AppendRead, and may drop the last
 * value. They then call CreateDataColumn, and Clear empties the list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using WelreRio.MongoDb;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Parquet;
using Parquet.Data;
using Parquet.Schema;
using DataColumn = Parquet.Data.DataColumn;
using DataField = Parquet.Schema.DataField;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Non-generic surface over FlatColumnBuffer&lt;T&gt;, so callers can work with a buffer
    /// without knowing its element type.
    /// </summary>
    internal abstract class FlatColumnBuffer
    {
        public abstract void Append(PipelineBuffer buffer);
        /// <summary>
        /// Stores a cell without appending it and returns its size; AppendRead then appends that
        /// stored value.
        /// </summary>
        public abstract long ReadAndSize(PipelineBuffer buffer);
        public abstract bool AppendAndIsNull(PipelineBuffer buffer);
        public abstract void AppendRead();
        public abstract DataColumn CreateDataColumn();
        public abstract void Clear();

        public abstract void RemoveLastValue();

        /// <summary>
        /// Each lambda reads the cell at column.BufferColumnIndex from the buffer's current row.
        /// With a null column, the element type comes from the Parquet field: ClrType int gives
        /// FlatColumnBuffer&lt;int?&gt;, and every value in it is null.
        /// </summary>
        public static FlatColumnBuffer Create(DataField field, DestinationColumnInfo column, int? definitionLevel)
        {
            if (null == column)
                return Create(field, GetNullable(field.ClrType), definitionLevel, null);
            switch (column.DataType)
            {
                case DataType.DT_BOOL:
                    return new FlatColumnBuffer<bool?>(field, definitionLevel,
                        p => GetPrimitive(p, column.BufferColumnIndex, p.GetBoolean));
                case DataType.DT_I1:
                    return new FlatColumnBuffer<sbyte?>(field, definitionLevel,
                        p => GetPrimitive(p, column.BufferColumnIndex, p.GetSByte));
                case DataType.DT_UI1:
                    return new FlatColumnBuffer<byte?>(field, definitionLevel,
                        p => GetPrimitive(p, column.BufferColumnIndex, p.GetByte));
                case DataType.DT_I2:
                    return new FlatColumnBuffer<short?>(field, definitionLevel,
                        p => GetPrimitive(p, column.BufferColumnIndex, p.GetInt16));
                case DataType.DT_UI2:
                    return new FlatColumnBuffer<ushort?>(field, definitionLevel,
                        p => GetPrimitive(p, column.BufferColumnIndex, p.GetUInt16));
                case DataType.DT_I4:
                    return new FlatColumnBuffer<int?>(field, definitionLevel,
                        p => GetPrimitive(p, column.BufferColumnIndex, p.GetInt32));
                case DataType.DT_UI4:
                    return new FlatColumnBuffer<uint?>(field, definitionLevel,
                        p => GetPrimitive(p, column.BufferColumnIndex, p.GetUInt32));
                case DataType.DT_I8:
                    return new FlatColumnBuffer<long?>(field, definitionLevel,
                        p => GetPrimitive(p, column.BufferColumnIndex, p.GetInt64));
                case DataType.DT_UI8:
                    return new FlatColumnBuffer<ulong?>(field, definitionLevel,
                        p => GetPrimitive(p, column.BufferColumnIndex, p.GetUInt64));
                case DataType.DT_R4:
                    return new FlatColumnBuffer<float?>(field, definitionLevel,
                        p => GetPrimitive(p, column.BufferColumnIndex, p.GetSingle));
                case DataType.DT_R8:
                    return new FlatColumnBuffer<double?>(field, definitionLevel,
                        p => GetPrimitive(p, column.BufferColumnIndex, p.GetDouble));

                case DataType.DT_NUMERIC:
                case DataType.DT_CY:
                case DataType.DT_DECIMAL:
                    return new FlatColumnBuffer<decimal?>(field, definitionLevel,
                        p => GetPrimitive(p, column.BufferColumnIndex, p.GetDecimal));

                // These four types read through GetDateTime, while DT_DBDATE below uses GetDate.
                case DataType.DT_DATE:
                case DataType.DT_FILETIME:
                case DataType.DT_DBTIMESTAMP:
                case DataType.DT_DBTIMESTAMP2:
                    return new FlatColumnBuffer<DateTime?>(field, definitionLevel,
                        p => GetPrimitive(p, column.BufferColumnIndex, p.GetDateTime));
                case DataType.DT_DBDATE:
                    return new FlatColumnBuffer<DateTime?>(field, definitionLevel,
                        p => GetPrimitive(p, column.BufferColumnIndex, p.GetDate));

                // The offset is not stored; GetNormalizedDateTimeOffset decides which clock value
                // is kept.
                case DataType.DT_DBTIMESTAMPOFFSET:
                    return new FlatColumnBuffer<DateTime?>(field, definitionLevel,
                        p => GetNormalizedDateTimeOffset(field, p, column.BufferColumnIndex));

                case DataType.DT_DBTIME:
                case DataType.DT_DBTIME2:
                    return new FlatColumnBuffer<TimeSpan?>(field, definitionLevel,
                        p => GetPrimitive(p, column.BufferColumnIndex, p.GetTime));

                case DataType.DT_BYTES:
                    return new FlatColumnBuffer<byte[]>(field, definitionLevel,
                        p => GetRef(p, column.BufferColumnIndex, p.GetBytes));
                // For supporting longer cells
                case DataType.DT_IMAGE:
                    // Long binary cells are read as blob data rather than through GetBytes.
                    return new FlatColumnBuffer<byte[]>(field, definitionLevel,
                        p => GetBlobBytes(p, column.BufferColumnIndex));

                case DataType.DT_STR:
                case DataType.DT_WSTR:
                    return new FlatColumnBuffer<string>(field, definitionLevel,
                        p => GetString(p, column.BufferColumnIndex));
                // For supporting longer cells
                case DataType.DT_NTEXT:
                case DataType.DT_TEXT:
                    return new FlatColumnBuffer<string>(field, definitionLevel,
                        p => GetRef(p, column.BufferColumnIndex, p.GetString));
                // Unlisted SSIS types are rejected when the buffer is built, not when rows are
                // read.
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Checks IsNull first, so the typed getter runs only on non-null cells.
        /// </summary>
        private static T? GetPrimitive<T>(PipelineBuffer p, int columnIndex, Func<int, T> get) where T : struct
        {
            return p.IsNull(columnIndex) ? new T?() : new T?(get(columnIndex));
        }

        private static T GetRef<T>(PipelineBuffer p, int columnIndex, Func<int, T> get) where T : class
        {
            return p.IsNull(columnIndex) ? default(T) : get(columnIndex);
        }

        /// <summary>
        /// Keeps the wall-clock part of the offset unless the field is a DateTimeDataField in
        /// Timestamp format marked IsAdjustedToUTC, in which case it converts to UTC. For example,
        /// 10:00 +02:00 yields 10:00 by default and 08:00 for a UTC-adjusted timestamp field.
        /// </summary>
        private static DateTime? GetNormalizedDateTimeOffset(DataField field, PipelineBuffer p, int columnIndex)
        {
            if (p.IsNull(columnIndex))
                return new DateTime?();
            DateTimeOffset dateTimeOffset = p.GetDateTimeOffset(columnIndex);
            var dateTimeField = field as DateTimeDataField;
            return dateTimeField == null || dateTimeField.DateTimeFormat != DateTimeFormat.Timestamp || !dateTimeField.IsAdjustedToUTC
                ? new DateTime?(dateTimeOffset.DateTime)
                : new DateTime?(dateTimeOffset.UtcDateTime);
        }

        private static string GetString(PipelineBuffer p, int columnIndex)
        {
            return p.IsNull(columnIndex) ? null : p.GetString(columnIndex);
        }

        /// <summary>
        /// Reads the whole blob from offset 0, with its length cast to int.
        /// </summary>
        private static byte[] GetBlobBytes(PipelineBuffer p, int columnIndex)
        {
            return p.IsNull(columnIndex) ? null : p.GetBlobData(columnIndex, 0, (int) p.GetBlobLength(columnIndex));
        }

        /// <summary>
        /// The arguments must match the generic constructor, so defaultValue lands in the getter
        /// parameter, and a null there selects the always-default getter.
        /// </summary>
        private static FlatColumnBuffer Create(DataField field, Type dataType, int? definitionLevel,
            object defaultValue)
        {
            return (FlatColumnBuffer) Activator.CreateInstance(typeof(FlatColumnBuffer<>).MakeGenericType(dataType),
                field, definitionLevel, defaultValue);
        }

        /// <summary>
        /// Leaves nullable value types and classes unchanged and wraps other value types: int
        /// becomes int?, while int? and string stay as they are.
        /// </summary>
        private static Type GetNullable(Type dataType)
        {
            if (null != Nullable.GetUnderlyingType(dataType))
                return dataType;
            if (dataType.GetTypeInfo().IsClass)
                return dataType;
            return typeof(Nullable<>).MakeGenericType(dataType);
        }
    }

    /// <summary>
    /// values holds the cells appended so far, and value keeps the last cell read by ReadAndSize
    /// until AppendRead adds it.
    /// </summary>
    internal sealed class FlatColumnBuffer<T> : FlatColumnBuffer
    {
        private readonly DataField field;
        private readonly int? definitionLevel;
        private readonly Func<PipelineBuffer, T> getLater;
        private readonly List<T> values;
        private T value;
        public FlatColumnBuffer(DataField field, int? definitionLevel, Func<PipelineBuffer, T> getLater)
        {
            this.field = field;
            this.definitionLevel = definitionLevel;
            // A null getter comes from the no-column path of Create and makes every value
            // default(T), which is null for the nullable or reference types Create produces.
            this.getLater = getLater ?? (p => default(T));
            values = new List<T>();
        }
        public override void Append(PipelineBuffer buffer)
        {
            values.Add(getLater(buffer));
        }
        public override long ReadAndSize(PipelineBuffer buffer)
        {
            value = getLater(buffer);
            return DataFileMemoryCalculator.CalculateObjectSize(value);
        }
        public override void AppendRead()
        {
            // Appends whatever the last ReadAndSize stored, or default(T) if none has run yet;
            // calling it twice appends the same value twice.
            values.Add(value);
        }
        public override bool AppendAndIsNull(PipelineBuffer buffer)
        {
            var val = getLater(buffer);
            values.Add(val);
            // Through Create, T is always nullable or a reference type, so a null cell returns
            // true.
            return val == null;
        }
        public override DataColumn CreateDataColumn()
        {
            if (field.MaxRepetitionLevel <= 0)
                return new DataColumn(field, values.ToArray());
            // A new int array is all zeros, so each value gets repetition level 0, which in
            // Parquet marks the start of a new record.
            var relevelsArray = new int[values.Count];
            var dataColumn = new DataColumn(field, values.ToArray(), relevelsArray);
            if (!definitionLevel.HasValue)
                return dataColumn;
            // When a definition level is given, every entry of DefinitionLevels is set to it,
            // replacing what the DataColumn constructor put there.
            var level = definitionLevel.Value;
            var definitions = dataColumn.DefinitionLevels;
            for (var i = 0; i < definitions.Length; i++)
                definitions[i] = level;
            return dataColumn;
        }
        public override void Clear()
        {
            // The pending value from ReadAndSize is left as it is.
            values.Clear();
        }
        public override void RemoveLastValue()
        {
            // With no values, RemoveAt(-1) throws ArgumentOutOfRangeException.
            values.RemoveAt(values.Count - 1);
        }
    }
}
