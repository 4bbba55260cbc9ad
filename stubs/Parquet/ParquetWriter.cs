// Stand-in for Parquet.Net's writer (Parquet.ParquetWriter, ParquetRowGroupWriter): writes flat columns through ParquetSharp.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;
using Parquet.Data;
using Parquet.Rows;
using Parquet.Schema;
using PS = ParquetSharp;

namespace Parquet
{
    public sealed class ParquetWriter : IDisposable
    {
        private readonly ParquetSchema schema;
        private readonly Stream stream;
        private readonly ParquetOptions options;
        private PS.ParquetFileWriter writer;

        private ParquetWriter(ParquetSchema schema, Stream stream, ParquetOptions options)
        {
            this.schema = schema;
            this.stream = stream ?? throw new ArgumentNullException(nameof(stream));
            this.options = options ?? new ParquetOptions();
            foreach (Field field in schema.Fields)
                if (!(field is DataField))
                    throw new NotSupportedException("field '" + field.Name + "' (" + field.SchemaType + "): the Parquet stand-in writes top-level columns only");
        }

        public static Task<ParquetWriter> CreateAsync(ParquetSchema schema, Stream output, ParquetOptions formatOptions = null, bool append = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (append)
                throw new NotSupportedException("the Parquet stand-in does not append to an existing file");
            return Task.FromResult(new ParquetWriter(schema, output, formatOptions));
        }

        public CompressionMethod CompressionMethod { get; set; } = CompressionMethod.Snappy;

        public CompressionLevel CompressionLevel { get; set; } = CompressionLevel.Optimal;

        public ParquetRowGroupWriter CreateRowGroup()
        {
            return new ParquetRowGroupWriter(schema, GetWriter().AppendRowGroup());
        }

        /// <summary>The file writer is made on first use, so that the codec set after CreateAsync applies.</summary>
        private PS.ParquetFileWriter GetWriter()
        {
            if (writer != null)
                return writer;
            var nodes = new List<PS.Schema.Node>();
            using (var builder = new PS.WriterPropertiesBuilder())
            {
                PS.Compression compression = ToCompression(CompressionMethod);
                builder.Compression(compression);
                if (CompressionLevel == CompressionLevel.Fastest && (compression == PS.Compression.Gzip || compression == PS.Compression.Zstd))
                    builder.CompressionLevel(1);
                if (options.UseDictionaryEncoding)
                    builder.EnableDictionary();
                else
                    builder.DisableDictionary();
                foreach (DataField field in schema.GetDataFields())
                {
                    PS.Schema.Node node = ColumnShape.For(field).CreateNode(field);
                    if (options.UseDeltaBinaryPackedEncoding && node is PS.Schema.PrimitiveNode primitive
                        && (primitive.PhysicalType == PS.PhysicalType.Int32 || primitive.PhysicalType == PS.PhysicalType.Int64))
                        builder.Encoding(field.Name, PS.Encoding.DeltaBinaryPacked);
                    nodes.Add(node);
                }
                using (var root = new PS.Schema.GroupNode("schema", PS.Repetition.Required, nodes, null))
                using (PS.WriterProperties properties = builder.Build())
                    writer = new PS.ParquetFileWriter(stream, root, properties, null, true);
            }
            foreach (PS.Schema.Node node in nodes)
                node.Dispose();
            return writer;
        }

        private static PS.Compression ToCompression(CompressionMethod method)
        {
            switch (method)
            {
                case CompressionMethod.None: return PS.Compression.Uncompressed;
                case CompressionMethod.Snappy: return PS.Compression.Snappy;
                case CompressionMethod.Gzip: return PS.Compression.Gzip;
                case CompressionMethod.LZ4: return PS.Compression.Lz4Hadoop;
                case CompressionMethod.Zstd: return PS.Compression.Zstd;
                case CompressionMethod.Lz4Raw: return PS.Compression.Lz4;
                default: throw new NotSupportedException("compression " + method);
            }
        }

        /// <summary>Writes the footer (a file without row groups still gets its schema); the stream stays open for its owner.</summary>
        public void Dispose()
        {
            GetWriter().Close();
            writer.Dispose();
        }
    }

    public sealed class ParquetRowGroupWriter : IDisposable
    {
        private readonly ParquetSchema schema;
        private readonly PS.RowGroupWriter rowGroup;

        internal ParquetRowGroupWriter(ParquetSchema schema, PS.RowGroupWriter rowGroup)
        {
            this.schema = schema;
            this.rowGroup = rowGroup;
        }

        private static readonly System.Reflection.MethodInfo LogicalWriterMethod = System.Linq.Enumerable.First(typeof(PS.ColumnWriter).GetMethods(),
            m => m.Name == "LogicalWriter" && m.IsGenericMethodDefinition && m.GetParameters().Length == 1);

        /// <summary>Writes the next column of the row group; columns come in schema order.</summary>
        public Task WriteColumnAsync(DataColumn column, CancellationToken cancellationToken = default(CancellationToken))
        {
            ColumnShape shape = ColumnShape.For(column.Field);
            Array values = Array.CreateInstance(shape.ElementType, column.Data.Length);
            for (int i = 0; i < values.Length; i++)
                values.SetValue(shape.Convert(column.Data.GetValue(i)), i);
            using (PS.ColumnWriter columnWriter = rowGroup.NextColumn())
            {
                var logicalWriter = (IDisposable)LogicalWriterMethod.MakeGenericMethod(shape.ElementType).Invoke(columnWriter, new object[] { 4096 });
                using (logicalWriter)
                    logicalWriter.GetType().GetMethod("WriteBatch", new[] { values.GetType() }).Invoke(logicalWriter, new object[] { values });
            }
            return Task.CompletedTask;
        }

        /// <summary>Writes the table's rows as one column per schema field.</summary>
        public async Task WriteAsync(Table table, CancellationToken cancellationToken = default(CancellationToken))
        {
            DataField[] fields = schema.GetDataFields();
            for (int j = 0; j < fields.Length; j++)
            {
                var data = new object[table.Rows.Count];
                for (int i = 0; i < data.Length; i++)
                    data[i] = table.Rows[i].Values[j];
                await WriteColumnAsync(new DataColumn(fields[j], data), cancellationToken).ConfigureAwait(false);
            }
        }

        public void Dispose()
        {
            rowGroup.Dispose();
        }
    }

    /// <summary>How one field is stored: ParquetSharp's element type, the logical type, and the value conversion.</summary>
    internal sealed class ColumnShape
    {
        private ColumnShape(Type valueType, Func<object, object> convert, Func<PS.LogicalType> logicalType)
        {
            ValueType = valueType;
            this.convert = convert;
            this.logicalType = logicalType;
        }

        private readonly Func<object, object> convert;
        private readonly Func<PS.LogicalType> logicalType;

        public Type ValueType { get; }

        public Type ElementType { get; private set; }

        public object Convert(object value) => value == null ? null : convert(value);

        public static ColumnShape For(DataField field)
        {
            ColumnShape shape;
            switch (field)
            {
                case DateTimeDataField dateTime when dateTime.DateTimeFormat == DateTimeFormat.Date:
                    shape = new ColumnShape(typeof(PS.Date), v => new PS.Date(ToDateTime(v)), PS.LogicalType.Date);
                    break;
                case DateTimeDataField dateTime:
                    DateTimeTimeUnit unit = dateTime.DateTimeFormat == DateTimeFormat.Timestamp ? dateTime.Unit ?? DateTimeTimeUnit.Millis
                        : dateTime.DateTimeFormat == DateTimeFormat.DateAndTimeMicros ? DateTimeTimeUnit.Micros
                        : dateTime.DateTimeFormat == DateTimeFormat.Impala ? DateTimeTimeUnit.Nanos : DateTimeTimeUnit.Millis;
                    bool utc = dateTime.IsAdjustedToUTC;
                    shape = unit == DateTimeTimeUnit.Nanos
                        ? new ColumnShape(typeof(PS.DateTimeNanos), v => new PS.DateTimeNanos(ToDateTime(v)), () => PS.LogicalType.Timestamp(utc, PS.TimeUnit.Nanos))
                        : new ColumnShape(typeof(DateTime), v => ToDateTime(v), () => PS.LogicalType.Timestamp(utc, unit == DateTimeTimeUnit.Millis ? PS.TimeUnit.Millis : PS.TimeUnit.Micros));
                    break;
                case TimeSpanDataField timeSpan:
                    PS.TimeUnit timeUnit = timeSpan.TimeSpanFormat == TimeSpanFormat.MilliSeconds ? PS.TimeUnit.Millis : PS.TimeUnit.Micros;
                    shape = new ColumnShape(typeof(TimeSpan), v => v is TimeSpan t ? t : TimeSpan.Parse(v.ToString(), CultureInfo.InvariantCulture), () => PS.LogicalType.Time(false, timeUnit));
                    break;
                case DecimalDataField dec:
                    shape = new ColumnShape(typeof(decimal), v => System.Convert.ToDecimal(v, CultureInfo.InvariantCulture), () => PS.LogicalType.Decimal(dec.Precision, dec.Scale));
                    break;
                default:
                    Type type = field.ClrType;
                    shape = new ColumnShape(type, v => type.IsInstanceOfType(v) ? v : System.Convert.ChangeType(v, type, CultureInfo.InvariantCulture), null);
                    break;
            }
            shape.ElementType = shape.ValueType.IsValueType && field.IsOptional ? typeof(Nullable<>).MakeGenericType(shape.ValueType) : shape.ValueType;
            return shape;
        }

        /// <summary>The schema node, laid out by ParquetSharp for the element type, with the field's id.</summary>
        public PS.Schema.Node CreateNode(DataField field)
        {
            using (PS.LogicalType logical = logicalType?.Invoke())
            using (var node = (PS.Schema.PrimitiveNode)new PS.Column(ElementType, field.Name, logical).CreateSchemaNode())
            {
                if (field.FieldId == null)
                    return node.DeepClone();
                using (PS.LogicalType nodeLogical = node.LogicalType)
                    return new PS.Schema.PrimitiveNode(node.Name, node.Repetition, nodeLogical, node.PhysicalType, node.TypeLength, field.FieldId.Value);
            }
        }

        private static DateTime ToDateTime(object value)
        {
            switch (value)
            {
                case DateTime dateTime: return dateTime;
                case DateTimeOffset offset: return offset.DateTime;
                default: return System.Convert.ToDateTime(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
