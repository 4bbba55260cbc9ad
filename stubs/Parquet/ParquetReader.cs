// Stand-in for Parquet.Net's reader (Parquet.ParquetReader, ParquetRowGroupReader): reads the schema and flat columns through ParquetSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Parquet.Data;
using Parquet.Meta;
using Parquet.Schema;
using PS = ParquetSharp;

namespace Parquet
{
    public sealed class ParquetReader : IDisposable
    {
        private readonly Stream stream;
        private readonly bool leaveStreamOpen;
        private readonly PS.ParquetFileReader reader;
        private readonly ParquetOptions options;

        private ParquetReader(Stream stream, ParquetOptions options, bool leaveStreamOpen)
        {
            this.stream = stream;
            this.leaveStreamOpen = leaveStreamOpen;
            this.options = options ?? new ParquetOptions();
            reader = new PS.ParquetFileReader(stream, true);
            int columnIndex = 0;
            var fields = new List<Field>();
            foreach (PS.Schema.Node node in reader.FileMetaData.Schema.GroupNode.Fields)
                fields.Add(ToField(node, ref columnIndex));
            Schema = new ParquetSchema(fields);
        }

        public static Task<ParquetReader> CreateAsync(Stream input, ParquetOptions parquetOptions = null, bool leaveStreamOpen = true, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.FromResult(new ParquetReader(input, parquetOptions, leaveStreamOpen));
        }

        public ParquetSchema Schema { get; }

        public int RowGroupCount => reader.FileMetaData.NumRowGroups;

        public ParquetRowGroupReader OpenRowGroupReader(int index)
        {
            return new ParquetRowGroupReader(reader.RowGroup(index), options);
        }

        public void Dispose()
        {
            reader.Dispose();
            if (!leaveStreamOpen)
                stream.Dispose();
        }

        private Field ToField(PS.Schema.Node node, ref int columnIndex)
        {
            Field field;
            if (node is PS.Schema.PrimitiveNode primitive)
            {
                DataField dataField = ToDataField(primitive);
                dataField.ColumnIndex = columnIndex++;
                field = dataField;
            }
            else
            {
                var group = (PS.Schema.GroupNode)node;
                PS.LogicalTypeEnum logicalType = group.LogicalType.Type;
                PS.Schema.ConvertedType convertedType = group.ConvertedType;
                if ((logicalType == PS.LogicalTypeEnum.List || convertedType == PS.Schema.ConvertedType.List) && group.FieldCount == 1)
                {
                    // Three levels (list > repeated container > item), or two (list > repeated item).
                    PS.Schema.Node container = group.Field(0);
                    Field item = container is PS.Schema.GroupNode containerGroup && containerGroup.FieldCount == 1
                        ? ToField(containerGroup.Field(0), ref columnIndex)
                        : ToField(container, ref columnIndex);
                    field = new ListField(group.Name, item, container.Name);
                }
                else if ((logicalType == PS.LogicalTypeEnum.Map || convertedType == PS.Schema.ConvertedType.Map || convertedType == PS.Schema.ConvertedType.MapKeyValue)
                    && group.FieldCount == 1 && group.Field(0) is PS.Schema.GroupNode keyValue && keyValue.FieldCount == 2)
                {
                    Field key = ToField(keyValue.Field(0), ref columnIndex);
                    Field value = ToField(keyValue.Field(1), ref columnIndex);
                    field = new MapField(group.Name, key, value, keyValue.Name);
                }
                else
                {
                    var children = new Field[group.FieldCount];
                    for (int i = 0; i < children.Length; i++)
                        children[i] = ToField(group.Field(i), ref columnIndex);
                    field = new StructField(group.Name, children);
                }
            }
            field.IsOptional = node.Repetition != PS.Repetition.Required;
            field.SchemaElement = new SchemaElement
            {
                FieldId = node.FieldId >= 0 ? node.FieldId : (int?)null,
                ConvertedType = ToConvertedType(node.ConvertedType)
            };
            return field;
        }

        private DataField ToDataField(PS.Schema.PrimitiveNode node)
        {
            string name = node.Name;
            bool nullable = node.Repetition != PS.Repetition.Required;
            PS.LogicalType logicalType = node.LogicalType;
            switch (logicalType)
            {
                case PS.DateLogicalType _:
                    return new DateTimeDataField(name, DateTimeFormat.Date, false, null, nullable);
                case PS.TimestampLogicalType timestamp:
                    return new DateTimeDataField(name, DateTimeFormat.Timestamp, timestamp.IsAdjustedToUtc, ToUnit(timestamp.TimeUnit), nullable);
                case PS.TimeLogicalType time when time.TimeUnit == PS.TimeUnit.Millis:
                    return new TimeSpanDataField(name, TimeSpanFormat.MilliSeconds, nullable);
                case PS.TimeLogicalType time when time.TimeUnit == PS.TimeUnit.Micros:
                    return new TimeSpanDataField(name, TimeSpanFormat.MicroSeconds, nullable);
                case PS.TimeLogicalType _:
                    return new DataField(name, typeof(TimeSpan), nullable);
                case PS.DecimalLogicalType dec:
                    return new DecimalDataField(name, dec.Precision, dec.Scale, false, nullable);
                case PS.IntLogicalType integer:
                    return new DataField(name, IntType(integer.BitWidth, integer.IsSigned), nullable);
                case PS.StringLogicalType _:
                case PS.EnumLogicalType _:
                case PS.JsonLogicalType _:
                    return new DataField(name, typeof(string), nullable);
            }
            switch (node.PhysicalType)
            {
                case PS.PhysicalType.Boolean: return new DataField(name, typeof(bool), nullable);
                case PS.PhysicalType.Int32: return new DataField(name, typeof(int), nullable);
                case PS.PhysicalType.Int64: return new DataField(name, typeof(long), nullable);
                case PS.PhysicalType.Int96: return new DateTimeDataField(name, DateTimeFormat.Impala, false, null, nullable);
                case PS.PhysicalType.Float: return new DataField(name, typeof(float), nullable);
                case PS.PhysicalType.Double: return new DataField(name, typeof(double), nullable);
                case PS.PhysicalType.ByteArray:
                    return new DataField(name, options.TreatByteArrayAsString ? typeof(string) : typeof(byte[]), nullable);
                default:
                    return new DataField(name, typeof(byte[]), nullable);
            }
        }

        private static Type IntType(int bitWidth, bool signed)
        {
            switch (bitWidth)
            {
                case 8: return signed ? typeof(sbyte) : typeof(byte);
                case 16: return signed ? typeof(short) : typeof(ushort);
                case 32: return signed ? typeof(int) : typeof(uint);
                default: return signed ? typeof(long) : typeof(ulong);
            }
        }

        internal static DateTimeTimeUnit ToUnit(PS.TimeUnit unit)
        {
            return unit == PS.TimeUnit.Millis ? DateTimeTimeUnit.Millis : unit == PS.TimeUnit.Micros ? DateTimeTimeUnit.Micros : DateTimeTimeUnit.Nanos;
        }

        private static ConvertedType? ToConvertedType(PS.Schema.ConvertedType type)
        {
            switch (type)
            {
                case PS.Schema.ConvertedType.UTF8: return ConvertedType.UTF8;
                case PS.Schema.ConvertedType.Map: return ConvertedType.MAP;
                case PS.Schema.ConvertedType.MapKeyValue: return ConvertedType.MAP_KEY_VALUE;
                case PS.Schema.ConvertedType.List: return ConvertedType.LIST;
                case PS.Schema.ConvertedType.Enum: return ConvertedType.ENUM;
                case PS.Schema.ConvertedType.Decimal: return ConvertedType.DECIMAL;
                case PS.Schema.ConvertedType.Date: return ConvertedType.DATE;
                case PS.Schema.ConvertedType.TimeMillis: return ConvertedType.TIME_MILLIS;
                case PS.Schema.ConvertedType.TimeMicros: return ConvertedType.TIME_MICROS;
                case PS.Schema.ConvertedType.TimestampMillis: return ConvertedType.TIMESTAMP_MILLIS;
                case PS.Schema.ConvertedType.TimestampMicros: return ConvertedType.TIMESTAMP_MICROS;
                case PS.Schema.ConvertedType.UInt8: return ConvertedType.UINT_8;
                case PS.Schema.ConvertedType.UInt16: return ConvertedType.UINT_16;
                case PS.Schema.ConvertedType.UInt32: return ConvertedType.UINT_32;
                case PS.Schema.ConvertedType.UInt64: return ConvertedType.UINT_64;
                case PS.Schema.ConvertedType.Int8: return ConvertedType.INT_8;
                case PS.Schema.ConvertedType.Int16: return ConvertedType.INT_16;
                case PS.Schema.ConvertedType.Int32: return ConvertedType.INT_32;
                case PS.Schema.ConvertedType.Int64: return ConvertedType.INT_64;
                case PS.Schema.ConvertedType.Json: return ConvertedType.JSON;
                case PS.Schema.ConvertedType.Bson: return ConvertedType.BSON;
                case PS.Schema.ConvertedType.Interval: return ConvertedType.INTERVAL;
                default: return null;
            }
        }
    }

    public sealed class ParquetRowGroupReader : IDisposable
    {
        private readonly PS.RowGroupReader rowGroup;
        private readonly ParquetOptions options;

        internal ParquetRowGroupReader(PS.RowGroupReader rowGroup, ParquetOptions options)
        {
            this.rowGroup = rowGroup;
            this.options = options;
            RowCount = rowGroup.MetaData.NumRows;
        }

        public long RowCount { get; }

        public Task<DataColumn> ReadColumnAsync(DataField field, CancellationToken cancellationToken = default(CancellationToken))
        {
            return ReadColumnAsync(field, 0, (int)RowCount, cancellationToken);
        }

        /// <summary>Reads count values of a flat column from row offset on.</summary>
        public Task<DataColumn> ReadColumnAsync(DataField field, long offset, int count, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (field.ColumnIndex < 0)
                throw new ArgumentException("field '" + field.Path + "' is not a column of this file");
            // Fields under a struct, list or map need record assembly from the levels, which this stand-in does not do.
            if (field.MaxRepetitionLevel > 0 || field.Path.IndexOf('.') >= 0)
                throw new NotSupportedException("nested field '" + field.Path + "': the Parquet stand-in reads top-level columns only");
            Array raw;
            using (PS.ColumnReader column = rowGroup.Column(field.ColumnIndex))
            using (PS.LogicalColumnReader reader = column.LogicalReader())
            {
                if (offset > 0)
                    reader.Skip(offset);
                int toRead = (int)Math.Max(0, Math.Min(count, RowCount - offset));
                raw = (Array)reader.GetType().GetMethod("ReadAll", new[] { typeof(int) }).Invoke(reader, new object[] { toRead });
            }
            Type elementType = field.ClrType.IsValueType && field.IsOptional ? typeof(Nullable<>).MakeGenericType(field.ClrType) : field.ClrType;
            Array data = Array.CreateInstance(elementType, raw.Length);
            for (int i = 0; i < raw.Length; i++)
                data.SetValue(ToClrValue(field, raw.GetValue(i)), i);
            return Task.FromResult(new DataColumn(field, data));
        }

        private static object ToClrValue(DataField field, object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case PS.Date date:
                    return date.DateTime;
                case PS.DateTimeNanos nanos:
                    return AdjustKind(field, nanos.DateTime);
                case DateTime dateTime:
                    return AdjustKind(field, dateTime);
                case PS.TimeSpanNanos timeNanos:
                    return timeNanos.TimeSpan;
                case PS.Int96 impala:
                    // Impala timestamp: nanoseconds of the day in the first 8 bytes, Julian day number in the last 4.
                    long nanosOfDay = (long)((ulong)(uint)impala.A | ((ulong)(uint)impala.B << 32));
                    return new DateTime(1970, 1, 1).AddDays(impala.C - 2440588).AddTicks(nanosOfDay / 100);
                case byte[] bytes when field.ClrType == typeof(string):
                    // A byte array without a logical type, read as text: one character per byte.
                    var chars = new char[bytes.Length];
                    for (int i = 0; i < bytes.Length; i++)
                        chars[i] = (char)bytes[i];
                    return new string(chars);
                default:
                    return value;
            }
        }

        private static DateTime AdjustKind(DataField field, DateTime value)
        {
            bool utc = field is DateTimeDataField dateTimeField && dateTimeField.IsAdjustedToUTC;
            return DateTime.SpecifyKind(value, utc ? DateTimeKind.Utc : DateTimeKind.Unspecified);
        }

        public void Dispose()
        {
            rowGroup.Dispose();
        }
    }
}
