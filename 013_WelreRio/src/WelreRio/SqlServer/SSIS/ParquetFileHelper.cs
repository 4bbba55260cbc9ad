/*
 * Converts between the JSON schema text used by the SSIS components (lists of SchemaNode) and
 * Parquet.Net schemas, and creates the readers, writers and row processors for Parquet files. On
 * the read side, ExtractSchemaFromFile opens a file and GetSchemaNodes walks its fields
 * recursively, giving each leaf an SSIS DataType name plus scale, precision or length. That node
 * list is then serialized to JSON. On the write side, GetDataFileWriterInstance turns nodes back
 * into Parquet fields through GetFields and GetField, and the date, time and decimal rules there
 * mirror the read-side mapping. Schema strings in the older element format are detected by a regex
 * and converted to nodes before use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlTypes;
using System.Threading.Tasks;

using LitJson;

using Parquet;
using Parquet.Data;
using Parquet.Meta;
using Parquet.Schema;

using ICSharpCode.SharpZipLib.Zip;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Acts as the Parquet implementation of the source, destination and helper interfaces; apart
    /// from the static lookup table, its only state is the optional componentHelper.
    /// </summary>
    internal sealed class ParquetFileHelper : BaseFileHelper, IDataFileSource, IDataFileHelper, IDataFileDestination
    {
        /// <summary>
        /// Last-resort map from a field's CLR type to an SSIS type, consulted by GetDataType only
        /// after GetSchemaNodes has tried every specific Parquet field kind and annotation; any
        /// type not listed here becomes DT_WSTR.
        /// </summary>
        private static readonly Dictionary<Type, DataType> types2DataTypes =
            new Dictionary<Type, DataType> {
                { typeof(bool), DataType.DT_BOOL},
                { typeof(byte), DataType.DT_UI1},
                { typeof(sbyte), DataType.DT_I1},
                { typeof(ushort), DataType.DT_UI2},
                { typeof(short), DataType.DT_I2},
                { typeof(uint), DataType.DT_UI4},
                { typeof(int), DataType.DT_I4},
                { typeof(ulong), DataType.DT_UI8},
                { typeof(long), DataType.DT_I8},
                { typeof(float), DataType.DT_R4},
                { typeof(double), DataType.DT_R8},
                { typeof(byte[]), DataType.DT_BYTES},
                { typeof(string), DataType.DT_WSTR},
                { typeof(decimal), DataType.DT_DECIMAL},
                { typeof(BigDecimal), DataType.DT_DECIMAL},
                { typeof(DateTime), DataType.DT_DBTIMESTAMPOFFSET},
                { typeof(TimeSpan), DataType.DT_DBTIME2}
        };

        /// <summary>
        /// May be null, because the constructor parameter is optional; it is handed unchanged to
        /// every reader and writer this helper creates.
        /// </summary>
        private readonly ComponentHelper componentHelper;

        public ParquetFileHelper(ComponentHelper componentHelper = null)
        {
            this.componentHelper = componentHelper;
        }

        public override string GetFormatName()
		{
            return Res.ParquetSource.FormatName;
        }

        /// <summary>
        /// Returns nodes with parent links set by SchemaNode.SetParent, or throws a plain Exception
        /// wrapping the cause.
        /// </summary>
        public override List<SchemaNode> ExtractSchemaNodes(string schemaString)
        {
            List<SchemaNode> nodes;
            try
            {
                // A schema string without the legacy elements' "Name" key is read as the current
                // SchemaNode JSON format (pretty-printed, and with DT_WSTR's type left out). Anything
                // else is read as a list of legacy schema elements and converted to nodes.
                if (!IsLegacySchema(schemaString))
                {
                    nodes = JsonMapper.ToObject<List<SchemaNode>>(schemaString); 
                }
                else
                {
                    nodes = ConvertLegacyElementsToSchemaNodes(JsonMapper.ToObject<List<LegacySchemaElement>>(schemaString));
                }
                SchemaNode.SetParent(nodes);
            }
            catch (LitJson.JsonException ex)
            {
                // For JSON syntax errors only the parser message goes into the user-facing text.
                throw new Exception(string.Format(Res.DataFileSource.IncorrectSchemaString_1P, ex.Message));
            }
            catch (Exception ex)
            {
                // Any other failure, including one raised during legacy conversion or SetParent,
                // is reported with ex.ToString(), so its stack trace is included.
                throw new Exception(string.Format(Res.DataFileSource.IncorrectSchemaString_1P, ex.ToString()));
            }
            return nodes;
        }

        /// <summary>Legacy schema elements carry their name under the key "Name"; current nodes under "name".</summary>
        private static bool IsLegacySchema(string schemaString)
        {
            // Case-sensitive: {"Name": "a"} matches, while {"name":"a"} does not, and a value such
            // as "Name" followed by a comma does not match either, because a colon must follow the
            // quotes.
            return System.Text.RegularExpressions.Regex.IsMatch(schemaString, "\"Name\"\\s*:");
        }

        public IDataFileReader GetDataFileReaderInstance(string filePath)
        {
            // The reader also gets this helper instance, not only the file path and
            // componentHelper.
            return new ParquetFileReader(filePath, componentHelper, this);
        }

        public IDataFileWriter GetDataFileWriterInstance(string filePath, List<SchemaNode> schemaNodes)
        {
            // The Parquet schema is built before the writer, so a bad node list throws here and no
            // writer is constructed.
            ParquetSchema parquetSchema = GetParquetSchema(schemaNodes);
            return new ParquetFileWriter(filePath, parquetSchema, componentHelper);
        }
        public static ParquetSchema GetParquetSchema(List<SchemaNode> schemaNodes)
        {
            return new ParquetSchema(GetFields(schemaNodes));
        }

        /// <summary>
        /// Normalizes schema text for callers: null, whitespace-only and current-format strings
        /// come back unchanged, and legacy strings are rewritten as current node JSON. If that
        /// conversion fails for any reason, the original legacy text is returned silently instead
        /// of throwing.
        /// </summary>
        public static string GetSchema(string originalSchema)
        {
            if (string.IsNullOrWhiteSpace(originalSchema))
                return originalSchema;
            if (!IsLegacySchema(originalSchema))
                return originalSchema;
            try
            {
                return GetSchemaJsonFromNodes(ConvertLegacyElementsToSchemaNodes(JsonMapper.ToObject<List<LegacySchemaElement>>(originalSchema)));
            }
            catch 
            {
                return originalSchema;
            }
        }

        public DataFileInputProcessor GetInputProcessor(CompositePath path, List<WelreRio.MongoDb.DestinationColumnInfo> destinations, List<SchemaNode> schema)
		{
            return new DataFileInputProcessor(path, destinations, schema);
        }

        public IDataFileOutputProcessor GetOutputProcessor()
        {
            return new DataFileOutputProcessor();
        }

        /// <summary>
        /// A missing file is not an error here; it yields an empty Schema and empty Errors.
        /// Messages about unsupported list or map nesting are collected in Errors instead of
        /// stopping schema extraction.
        /// </summary>
        public static async Task<ParquetSchemaAndErrors> ExtractSchemaFromFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return new ParquetSchemaAndErrors { Schema = string.Empty, Errors = string.Empty };
            }
            using (var stream = File.OpenRead(filePath))
            {
                // With TreatByteArrayAsString, byte-array columns are reported as string fields;
                // GetSchemaNodes depends on this when it maps un-annotated strings to DT_BYTES.
                ParquetOptions options = new ParquetOptions { TreatByteArrayAsString = true };
                var errors = new StringBuilder();
                using (var reader = await ParquetReader.CreateAsync(stream, options))
                {
                    return new ParquetSchemaAndErrors
                    {
                        Schema = GetSchemaJsonFromNodes(GetSchemaNodes(true, reader.Schema.Fields, errors)),
                        Errors = errors.ToString()
                    };  
                }                                   
            }
        }
        /// <summary>
        /// Recursive: lists, maps and structs call back into this method for their children. When
        /// errors is null, the nesting warnings are skipped but the recursion still happens.
        /// isReadingList is true for the top level, list items and map key/value pairs, and false
        /// for struct members.
        /// </summary>
        public static List<SchemaNode> GetSchemaNodes(bool isReadingList, IEnumerable<Field> fields, StringBuilder errors) {
            var result = new List<SchemaNode>();
            foreach (var field in fields) {
                var node = new SchemaNode();
                node.name = field.Name;
                node.fieldId = field.SchemaElement.FieldId;
                switch (field.SchemaType) {
                    case Parquet.Schema.SchemaType.Data:
                        var schemaElement = field.SchemaElement;
                        var dataField = (DataField)field;
                        // Specific Parquet field classes are tested first, so a DateTimeDataField
                        // or TimeSpanDataField never reaches the converted-type checks below. Here
                        // Date becomes DT_DBDATE with no scale, while Impala, DateAndTime and
                        // DateAndTimeMicros become DT_DBTIMESTAMPOFFSET with scales 7, 3 and 6.
                        if (field is DateTimeDataField dateTimeDataField) {
                            if (dateTimeDataField.DateTimeFormat == DateTimeFormat.Date) {
                                node.type = DataType.DT_DBDATE.ToString();
                            }
                            else if (dateTimeDataField.DateTimeFormat == DateTimeFormat.Impala) {
                                node.type = DataType.DT_DBTIMESTAMPOFFSET.ToString();
                                node.scale = 7;
                            }
                            else if (dateTimeDataField.DateTimeFormat == DateTimeFormat.DateAndTime) {
                                node.type = DataType.DT_DBTIMESTAMPOFFSET.ToString();
                                node.scale = 3;
                            }
                            else if (dateTimeDataField.DateTimeFormat == DateTimeFormat.DateAndTimeMicros) {
                                node.type = DataType.DT_DBTIMESTAMPOFFSET.ToString();
                                node.scale = 6;
                            }
                            else {
                                // For plain timestamps, UTC-adjusted becomes DT_DBTIMESTAMP2 and
                                // unadjusted becomes DT_DBTIMESTAMPOFFSET. GetField reverses this
                                // by setting isAdjustedToUTC only for DT_DBTIMESTAMP2.
                                if (dateTimeDataField.IsAdjustedToUTC) {
                                    node.type = DataType.DT_DBTIMESTAMP2.ToString();
                                }
                                else {
                                    node.type = DataType.DT_DBTIMESTAMPOFFSET.ToString();
                                }
                                // Unit to scale: Millis gives 3, Micros gives 6 and anything else
                                // gives 7. GetField maps back by scale < 4 to Millis, < 7 to
                                // Micros, else Nanos, so 3, 6 and 7 return to their original
                                // units.
                                if (dateTimeDataField.Unit == DateTimeTimeUnit.Millis) {
                                    node.scale = 3;
                                }
                                else if (dateTimeDataField.Unit == DateTimeTimeUnit.Micros) {
                                    node.scale = 6;
                                }
                                else {
                                    node.scale = 7;
                                }
                            }
                        }
                        else if (field is TimeSpanDataField ts) {
                            node.type = DataType.DT_DBTIME2.ToString();
                            // MilliSeconds gives scale 3 and any other format gives 6. GetField
                            // turns scale < 4 back into MilliSeconds and anything else into
                            // MicroSeconds.
                            if (ts.TimeSpanFormat == TimeSpanFormat.MilliSeconds) {
                                node.scale = 3;
                            }
                            else {
                                node.scale = 6;
                            }
                        }
                        else if (schemaElement?.ConvertedType is var ctype && ctype == ConvertedType.TIME_MILLIS) {
                            node.type = DataType.DT_DBTIME2.ToString();
                            node.scale = 3;
                        } else if (schemaElement?.ConvertedType is var ctype1 && ctype1 == ConvertedType.TIME_MICROS) {
                            node.type = DataType.DT_DBTIME2.ToString();
                            node.scale = 6;
                        } else if (schemaElement?.ConvertedType is var ctype2 && ctype2 == ConvertedType.TIMESTAMP_MILLIS) {
                            node.type = DataType.DT_DBTIMESTAMPOFFSET.ToString();
                            node.scale = 3;
                        } else if (schemaElement?.ConvertedType is var ctype3 && ctype3 == ConvertedType.TIMESTAMP_MICROS) {
                            node.type = DataType.DT_DBTIMESTAMPOFFSET.ToString();
                            node.scale = 6;
                        } else if (schemaElement?.ConvertedType is var ctype4 && ctype4 == ConvertedType.DATE) {
                            node.type = DataType.DT_DBDATE.ToString();
                        }
                        else if (field is DecimalDataField decimalDataField) {
                            node.type = DataType.DT_NUMERIC.ToString();
                            node.precision = decimalDataField.Precision;
                            node.scale = decimalDataField.Scale;
                        }
                        else if (dataField.ClrType == typeof(TimeSpan)) {
                            node.type = DataType.DT_DBTIME2.ToString();
                            node.scale = 7;
                        }
                        else if (dataField.ClrType == typeof(DateTime)) {
                            node.type = DataType.DT_DBTIMESTAMPOFFSET.ToString();
                            node.scale = 7;
                        }
                        else if (dataField.ClrType == typeof(BigDecimal)) {
                            // BigDecimal gets a fixed precision 38 and scale 2. Plain decimal
                            // becomes DT_DECIMAL with scale 2, which GetField writes back with
                            // precision 29.
                            node.type = DataType.DT_NUMERIC.ToString();
                            node.precision = 38;
                            node.scale = 2;
                        } else if (dataField.ClrType == typeof(decimal)) {
                            node.type = DataType.DT_DECIMAL.ToString();
                            node.scale = 2;
                        } else if (dataField.ClrType == typeof(string) && schemaElement?.ConvertedType == null) {
                            node.type = DataType.DT_BYTES.ToString();
                            node.length = 500;
                        }
                        else {
                            node.type = GetDataType(dataField.ClrType).ToString();
                        }
                        break;
                    case Parquet.Schema.SchemaType.List:
                        var listField = (ListField)field;
                        // An item that is neither a plain data field nor a struct, such as a
                        // nested list or a map, is reported. Each message after the first starts
                        // on a new line, so the first one has no leading line break.
                        if (errors != null && listField.Item.SchemaType != Parquet.Schema.SchemaType.Data && listField.Item.SchemaType != Parquet.Schema.SchemaType.Struct) {
                            if (errors.Length > 0)
                                errors.AppendLine();
                            errors.AppendFormat(Res.ParquetSource.SupportedOnlyListDataStructFields_1P, listField);
                        }
                        // The item becomes a one-entry child list. If that item is itself a list
                        // or map, the marker rule at the end of this method adds an "element"
                        // node, making two entries.
                        node.list = GetSchemaNodes(true, new List<Field> { listField.Item }, errors);
                        break;
                    case Parquet.Schema.SchemaType.Struct:
                        // Struct members are read with isReadingList false, so the "element"
                        // marker is never appended among them.
                        node.fields = GetSchemaNodes(false, ((StructField)field).Fields, errors);
                        break;
                    case Parquet.Schema.SchemaType.Map:
                        // Key and value become a two-entry node.list. In GetFields, that count is
                        // not 1, so the node itself goes to GetField, which writes the map back as
                        // a list of key/value structs.
                        var mapField = (MapField)field;
                        if (errors != null) {
                            if (mapField.Key.SchemaType != Parquet.Schema.SchemaType.Data || mapField.Value.SchemaType != Parquet.Schema.SchemaType.Data) {
                                if (errors.Length > 0)
                                    errors.AppendLine();
                                errors.AppendFormat(Res.ParquetSource.SupportedOnlyMapDataFields_1P, mapField);
                            }
                        }
                        node.list = GetSchemaNodes(true, new List<Field> { mapField.Key, mapField.Value }, errors);
                        break;
                }
                result.Add(node);
            }
            if (isReadingList) {
                // When every node at this level has a child list, an "element" DT_WSTR node of
                // length 1 is appended. All() is true for an empty sequence, so an empty field
                // list also returns just that one node, and so does a top level made only of lists
                // and maps.
                if (result.All(t => t.list != null)) {
                    var listNode = new SchemaNode();
                    listNode.name = "element";
                    listNode.type = DataType.DT_WSTR.ToString();
                    listNode.length = 1;
                    result.Add(listNode);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the row count of the first row group only. Unlike ExtractSchemaFromFile, there
        /// is no existence check, so File.OpenRead throws for a missing path.
        /// </summary>
        public static async Task<long> ExtractRowGroupSizeFromFile(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                ParquetOptions options = new ParquetOptions { TreatByteArrayAsString = true };
                using (var reader = await ParquetReader.CreateAsync(stream, options))
                {
                    return reader.OpenRowGroupReader(0).RowCount;
                }
            }
        }
        /// <summary>
        /// Builds one top-level field per node in the same order. A node with a one-entry list uses
        /// that entry as the list item, while a node with more entries is passed whole to GetField,
        /// which turns its children into a struct item.
        /// </summary>
        private static Field[] GetFields(List<SchemaNode> schemaNodes) {
            var fields = new Field[schemaNodes.Count];
            for (var i = 0; i < schemaNodes.Count; i++) {
                var node = schemaNodes[i];
                Field field;
                if (node.list != null) {
                    var subnode = node.list.Count == 1 ? node.list[0] : node;
                    field = new ListField(node.name, GetField(subnode), "list");
                    field.FieldId = node.fieldId;
                } else {
                    field = GetField(node);
                }
                fields[i] = field;
            }
            return fields;
        }
        /// <summary>
        /// Leaf fields are built as nullable. A node with children becomes a StructField, and its
        /// fields are preferred over list when both are set.
        /// </summary>
        private static Field GetField(SchemaNode node) {
            Field field = null;
            string name = node.name;
            List<SchemaNode> fields = node.fields ?? node.list;
            if (fields != null) {
                field = new StructField(name, GetFields(fields));
            } else {
                // Supplies the DataType, Precision and Scale used by the switch below.
                RefreshColumn refreshColumn = GetRefreshColumn(node, name);
                switch (refreshColumn.DataType) {
                    case DataType.DT_BOOL:
                        field = new DataField<bool>(name, true);
                        break;
                    case DataType.DT_I1:
                        field = new DataField<sbyte>(name, true);
                        break;
                    case DataType.DT_UI1:
                        field = new DataField<byte>(name, true);
                        break;
                    case DataType.DT_I2:
                        field = new DataField<short>(name, true);
                        break;
                    case DataType.DT_UI2:
                        field = new DataField<UInt16>(name, true);
                        break;
                    case DataType.DT_I4:
                        field = new DataField<int>(name, true);
                        break;
                    case DataType.DT_UI4:
                        field = new DataField<uint>(name, true);
                        break;
                    case DataType.DT_I8:
                        field = new DataField<long>(name, true);
                        break;
                    case DataType.DT_UI8:
                        field = new DataField<ulong>(name, true);
                        break;
                    case DataType.DT_R4:
                        field = new DataField<float>(name, true);
                        break;
                    case DataType.DT_R8:
                        field = new DataField<double>(name, true);
                        break;
                    case DataType.DT_CY:
                        // DT_CY is always written as a 19,4 decimal. DT_DECIMAL fixes precision at
                        // 29 but keeps the node's scale, and DT_NUMERIC takes both precision and
                        // scale from the node.
                        field = new DecimalDataField(name, precision: 19, scale: 4, false, true);
                        break;
                    case DataType.DT_DECIMAL:
                        field = new DecimalDataField(name, precision: 29, scale: refreshColumn.Scale, false, true);
                        break;
                    case DataType.DT_NUMERIC:
                        field = new DecimalDataField(name, precision: refreshColumn.Precision, scale: refreshColumn.Scale, false, true);
                        break;                    
                    case DataType.DT_DBDATE:
                        field = new DateTimeDataField(name, DateTimeFormat.Date, false, null, true);
                        break;
                    case DataType.DT_FILETIME:
                    // DT_FILETIME and DT_DBTIMESTAMP are written as millisecond timestamps, and
                    // DT_DATE as nanosecond timestamps. None of them is marked UTC-adjusted.
                    case DataType.DT_DBTIMESTAMP:
                        field = new DateTimeDataField(name, DateTimeFormat.Timestamp, false, DateTimeTimeUnit.Millis, true);
                        break;
                    case DataType.DT_DATE:
                        field = new DateTimeDataField(name, DateTimeFormat.Timestamp, false, DateTimeTimeUnit.Nanos, true);
                        break;
                    case DataType.DT_DBTIMESTAMP2:
                    case DataType.DT_DBTIMESTAMPOFFSET:
                        {
                            // Scale chooses the unit: for example, 2 gives Millis, 5 gives Micros
                            // and 7 gives Nanos.
                            var unit = DateTimeTimeUnit.Nanos;
                            if (refreshColumn.Scale < 4)
                                unit = DateTimeTimeUnit.Millis;
                            else if (refreshColumn.Scale < 7)
                                unit = DateTimeTimeUnit.Micros;
                            field = new DateTimeDataField(name, DateTimeFormat.Timestamp, refreshColumn.DataType == DataType.DT_DBTIMESTAMP2, unit, true);
                        }
                        break;
                    case DataType.DT_DBTIME:
                        field = new TimeSpanDataField(name, TimeSpanFormat.MilliSeconds, true);
                        break;
                    case DataType.DT_DBTIME2:
                        {
                            // Scales 0 to 3 give MilliSeconds; every higher scale, including 7, is
                            // written as MicroSeconds.
                            var tsunit = TimeSpanFormat.MicroSeconds;
                            if (refreshColumn.Scale < 4)
                                tsunit = TimeSpanFormat.MilliSeconds;
                            field = new TimeSpanDataField(name, tsunit, true);
                        }
                        break;
                    case DataType.DT_BYTES:
                    case DataType.DT_IMAGE:
                        field = new DataField<byte[]>(name, true);
                        break;
                    // Every DataType not listed above, including DT_WSTR and DT_STR, is written as
                    // a string column.
                    default:
                        field = new DataField<string>(name, true);
                        break;
                }
            }
            // Applied to both struct and data fields, so the node's field id is kept on every
            // field this method builds.
            field.FieldId = node.fieldId;
            return field;
        }
        /// <summary>
        /// Returns the mapped SSIS type, or DT_WSTR for any CLR type missing from types2DataTypes.
        /// </summary>
        private static DataType GetDataType(Type t)
        {
            DataType dataType;
            if (types2DataTypes.TryGetValue(t, out dataType))
                return dataType;
            return DataType.DT_WSTR;
        }
    }
}
