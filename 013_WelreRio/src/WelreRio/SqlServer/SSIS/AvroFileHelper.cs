/*
 * Converts schemas between Avro and the SchemaNode trees used by the SSIS components, and creates
 * the reader, writer and row processors for Avro files. On the read side, an Avro record schema
 * goes through ConvertRecordSchemaToSchemaNodes, which recurses through ConvertFieldToFieldNode
 * and ConvertSchemaToSchemaNode to map each Avro primitive or logical type to an SSIS DataType
 * name. Union fields are split or merged according to IsSuffixNeededForUnionField. On the write
 * side, GetAvroSchemaFromSchemaNodes rebuilds a root record from the nodes, and
 * GetAvroTypeFromDataType supplies the Avro type JSON for each leaf column. The two instance
 * fields hold no schema state; they are only passed on to the readers and writers this helper
 * creates.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using Avro;
using Avro.File;
using Avro.Util;

using LitJson;
using WelreRio.MongoDb;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// One helper serves as both the source and the destination side of the Avro format. Its static
    /// methods can be used without an instance.
    /// </summary>
    internal sealed class AvroFileHelper : BaseFileHelper, IDataFileSource, IDataFileHelper, IDataFileDestination
    {
        // decimal logical-type properties, read in the order the writer (GetAvroTypeFromDataType) puts them
        private const string ScaleConst = "scale";
        private const string Precision = "precision";

        /// <summary>
        /// Passed unchanged to every AvroFileReader and AvroFileWriter created here. It may be
        /// null, because the constructor defaults it.
        /// </summary>
        readonly ComponentHelper component;
        /// <summary>
        /// Only forwarded to AvroFileReader; nothing in this class reads it otherwise.
        /// </summary>
        readonly int versions;

        public AvroFileHelper(ComponentHelper _component = null, int _versions = 0)
        {
            component = _component;
            versions = _versions;
        }

        public override string GetFormatName()
        {
            return Res.AvroSource.FormatName;
        }

        #region Utils

        /// <summary>
        /// Accepts either an Avro record schema or a JSON array of SchemaNode objects. Avro is
        /// tried first, and any failure there (not only a parse error) falls through to the JSON
        /// attempt.
        /// </summary>
        public override List<SchemaNode> ExtractSchemaNodes(string schemaString)
        {
            List<SchemaNode> fields;

            // try to return schema in avro format
            try
            {
                // A schema string that parses as Avro but is not a record fails at the cast inside
                // GetAvroSchema, so it also ends up in the JSON branch.
                fields = ConvertRecordSchemaToSchemaNodes(GetAvroSchema(schemaString));
            }
            catch
            {
                // check if it is a Json schema already
                try
                {
                    //assume is a Json
                    fields = JsonMapper.ToObject<List<SchemaNode>>(schemaString);
                }
                catch (JsonException e)
                {
                    // The Avro error is discarded, so the message describes only why the JSON
                    // fallback failed.
                    throw new Exception(string.Format(Res.DataFileSource.IncorrectSchemaString_1P, e.Message));
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format(Res.DataFileSource.IncorrectSchemaString_1P, e.ToString()));
                }

            }
            // Parent links are set after either branch, so nodes from Avro and from JSON leave
            // this method in the same linked shape.
            SchemaNode.SetParent(fields);
            return fields;
        }

        public IDataFileReader GetDataFileReaderInstance(string fileName)
        {
            // The reader gets this helper along with the component and versions, so it can use the
            // same schema conversion.
            return new AvroFileReader(fileName, component, this, versions);
        }

        public IDataFileWriter GetDataFileWriterInstance(string fileName,

          List<SchemaNode> fields)
        {
            // The node tree is turned into Avro schema JSON before the writer is built, so the
            // writer never sees SchemaNode objects.
            return new AvroFileWriter(fileName, GetAvroSchemaFromSchemaNodes(fields), component);
        }

        public IDataFileOutputProcessor GetOutputProcessor()
        {
            return new DataFileOutputProcessor();
        }

        public DataFileInputProcessor GetInputProcessor(CompositePath root, List<DestinationColumnInfo> destinationColumns, List<SchemaNode> fields)
        {
            return new DataFileInputProcessor(root, destinationColumns, fields);
        }

        #endregion

        #region Static Utility Methods
        public static RecordSchema GetAvroSchema(string schemaString)
        {
            // Throws InvalidCastException when the top-level schema is not a record, for example a
            // bare "string".
            return (RecordSchema)Avro.Schema.Parse(schemaString);
        }

        /// <summary>
        /// Reads only the schema stored in an Avro container file's header and returns it as
        /// SchemaNode JSON. A path that does not exist yields an empty string rather than an
        /// exception.
        /// </summary>
        public static string ExtractSsisSchemaAsJson(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return string.Empty;
            }
            else
            {
                // Both the file stream and the Avro reader are disposed before the JSON is
                // returned.
                using (var file = File.OpenRead(fileName))
                using (IFileReader<object> stream = DataFileReader<object>.OpenReader(file))
                {
                    return GetSchemaJsonFromNodes(ConvertRecordSchemaToSchemaNodes((RecordSchema)stream.GetSchema()));
                }
            }
        }

        /// <summary>
        /// Builds one SchemaNode list per record level. A union field can add zero, one or several
        /// nodes, so the result may not match the record's field count.
        /// </summary>
        public static List<SchemaNode> ConvertRecordSchemaToSchemaNodes(RecordSchema recordSchema)
        {
            List<SchemaNode> fields = new List<SchemaNode>();

            foreach (Field field in recordSchema.Fields)
            {
                // Special handling for DbNull fields
                if (field.Schema.Tag == Schema.Type.Union)
                {
                    UnionSchema unionSchema = (UnionSchema)field.Schema;
                    int scale;
                    bool mixedScale;
                    // For union fields, scale and mixedScale are only meaningful when no suffix is
                    // needed.
                    bool suffixNeeded = IsSuffixNeededForUnionField(unionSchema, out scale, out mixedScale);

                    foreach (Schema schema in unionSchema.Schemas)
                    {
                        // Null members are never added, because nullability is carried by DbNull
                        // rather than by a separate column.
                        if (schema.Tag != Avro.Schema.Type.Null)
                        {
                            SchemaNode fieldNode = new SchemaNode();
                            ConvertSchemaToSchemaNode(schema, fieldNode);

                            // A union such as ["int","long"] on field "x" becomes two columns,
                            // "x_Int" and "x_Bigint", one per member type.
                            if (suffixNeeded == true)
                            {
                                fieldNode.name = field.Name + GetDataTypeSuffix(fieldNode.type);
                            }
                            else
                            {
                                fieldNode.name = field.Name;

                                // Every non-null member maps to the same suffix, so only the first
                                // member is kept, with the widest scale seen across the union. The
                                // break stops any later members from adding duplicate columns.
                                if (mixedScale == true)
                                {
                                    // A numeric member with a scale above zero is relabelled as
                                    // DT_DECIMAL.
                                    if (scale > 0 && fieldNode.type == DataType.DT_NUMERIC.ToString()) fieldNode.type = DataType.DT_DECIMAL.ToString();
                                    fieldNode.scale = scale;
                                    fields.Add(fieldNode);
                                    break;
                                }
                            }
                            fields.Add(fieldNode);
                        }
                    }
                }
                else
                {
                    // Non-union fields take the recursive path that handles nested records and
                    // arrays.
                    fields.Add(ConvertFieldToFieldNode(field));
                }
            }
            return fields;
        }

        /// <summary>
        /// Records become nodes with child fields. Arrays of records become nodes whose list holds
        /// the item record's fields. Other arrays become a list with a single node named
        /// ArrayFieldName, which GetAvroSchemaNodeFromSchemaNode turns back into a plain array on
        /// write.
        /// </summary>
        static SchemaNode ConvertFieldToFieldNode(Field field)
        {
            Schema schema = field.Schema;
            Schema.Type tag;
            switch (tag = schema.Tag)
            {
                case Schema.Type.Record:
                    {
                        RecordSchema recordSchema = (RecordSchema)schema;
                        SchemaNode node = new SchemaNode();
                        node.name = field.Name;
                        node.fields = ConvertRecordSchemaToSchemaNodes(recordSchema);
                        return node;
                    }
                case Schema.Type.Array:
                    {
                        ArraySchema arraySchema = (ArraySchema)schema;
                        if (arraySchema.ItemSchema.Tag == Avro.Schema.Type.Record)
                        {
                            RecordSchema itemSchema = (RecordSchema)arraySchema.ItemSchema;
                            List<SchemaNode> fieldNodes = ConvertRecordSchemaToSchemaNodes(itemSchema);

                            return new SchemaNode() { name = field.Name, list = fieldNodes };
                        }
                        else
                        {
                            SchemaNode fieldNode = new SchemaNode()
                            {
                                name = Res.AvroSink.ArrayFieldName
                            };

                            ConvertSchemaToSchemaNode(arraySchema.ItemSchema, fieldNode);
                            return new SchemaNode() { name = field.Name, list = new List<SchemaNode>() { fieldNode } };
                        }
                    }
                default:
                    {
                        SchemaNode node = new SchemaNode();
                        node.name = field.Name;
                        ConvertSchemaToSchemaNode(schema, node);
                        return node;
                    }
            }
        }

        /// <summary>
        /// Fills in the node's type, and its length or scale where they apply. String and enum
        /// schemas leave node.type unset, as does a map. Any other unmapped schema or logical type
        /// throws NotSupportedField.
        /// </summary>
        static void ConvertSchemaToSchemaNode(Schema schema, SchemaNode node)
        {
            DataType? ssisType = null;
            Schema.Type tag;
            switch (tag = schema.Tag)
            {
                case Schema.Type.Boolean:
                    ssisType = DataType.DT_BOOL;
                    break;
                case Schema.Type.Int:
                    ssisType = DataType.DT_I4;
                    break;
                case Schema.Type.Long:
                    ssisType = DataType.DT_I8;
                    break;
                case Schema.Type.Float:
                    ssisType = DataType.DT_R4;
                    break;
                case Schema.Type.Double:
                    ssisType = DataType.DT_R8;
                    break;
                case Schema.Type.Fixed:
                    ssisType = DataType.DT_BYTES;
                    // A fixed schema's length is its declared byte size, for example 16 for a
                    // fixed of size 16.
                    node.length = ((FixedSchema)schema).Size;
                    break;
                case Schema.Type.Bytes:
                    ssisType = DataType.DT_BYTES;
                    // Plain bytes have no declared size, so a constant length of 500 is used.
                    node.length = 500;
                    break;
                case Schema.Type.Logical:
                    {
                        LogicalSchema logicalSchema = (LogicalSchema)schema;

                        switch (logicalSchema.LogicalType)
                        {
                            case Date _:
                                ssisType = DataType.DT_DBDATE;
                                break;
                            case LocalTimestampMillisecond _:
                                ssisType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP2;
                                // For timestamp and time logical types, the scale is the number of
                                // fractional-second digits: 3 for millisecond units and 6 for
                                // microsecond units.
                                node.scale = 3;
                                break;
                            case LocalTimestampMicrosecond _:
                                ssisType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP2;
                                node.scale = 6;
                                break;
                            case TimestampMillisecond _:
                                ssisType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET;
                                node.scale = 3;
                                break;
                            case TimestampMicrosecond _:
                                ssisType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET;
                                node.scale = 6;
                                break;
                            case TimeMillisecond _:
                                ssisType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2;
                                node.scale = 3;
                                break;
                            case TimeMicrosecond _:
                                ssisType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2;
                                node.scale = 6;
                                break;
                            case Avro.Util.Decimal _:
                                ssisType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC;
                                node.precision = Convert.ToInt32(logicalSchema.GetProperty(ScaleConst));
                                string byteInBytes = logicalSchema.GetProperty(Precision);
                                if (byteInBytes != null)
                                {
                                    node.scale = Convert.ToInt32(byteInBytes);
                                }
                                break;
                            default:
                                throw new Exception(string.Format(Res.AvroSource.NotSupportedField_1P, schema));
                        }
                        break;
                    }
                case Schema.Type.Map:
                    ConvertSchemaToSchemaNode(((MapSchema)schema).ValueSchema, new SchemaNode());
                    break;
                case Schema.Type.String:
                case Schema.Type.Enumeration:
                    break;
                default:
                    throw new Exception(string.Format(Res.AvroSource.NotSupportedField_1P, schema));
            }

            // The type name is stored as the enum's text, for example "DT_I4", which is the form
            // GetDataTypeSuffix switches on.
            if (ssisType != null) node.type = ssisType.ToString();
        }

        /// <summary>
        /// Maps an SSIS type name to the column-name suffix used to split union members. Unlisted
        /// types, and a null type name (which falls to the default branch), give "_NULL".
        /// </summary>
        static string GetDataTypeSuffix(string dataType)
        {
            switch (dataType)
            {
                case "DT_R4":
                    return "_Float";
                case "DT_R8":
                    return "_Double";
                case "DT_WSTR":
                case "DT_STR":
                    return "_String";
                case "DT_BYTES":
                    return "_Bytes";
                case "DT_I4":
                    return "_Int";
                case "DT_I8":
                    return "_Bigint";
                case "DT_BOOL":
                    return "_Boolean";
                case "DT_NUMERIC":
                case "DT_DECIMAL":
                    return "_Numeric";
                case "DT_DBTIMESTAMP2":
                    return "_Timestamp";
                case "DT_DBTIMESTAMPOFFSET":
                    return "_TimestampOffset";
                case "DT_DBTIME2":
                    return "_Time";
                default:
                    return "_NULL";

            }

        }

        /// <summary>
        /// Decides whether a union's non-null members need to become separate suffixed columns. It
        /// returns false early for any two-member union that contains null, and in that case
        /// mixedScale stays false. Otherwise it returns false, with mixedScale true, when all
        /// non-null members share one suffix, and true when they have more than one.
        /// </summary>
        public static bool IsSuffixNeededForUnionField(UnionSchema schemaUnion, out int scale, out bool mixedScale)
        {
            List<string> dataTypesFound = new List<string>();
            scale = 0;
            mixedScale = false;

            foreach (Schema schema in schemaUnion.Schemas)
            {
                if (schema.Tag == Schema.Type.Null)
                {
                    // We won't add null schemas to the JSON Schema.
                    if (schemaUnion.Schemas.Count == 2)
                    {
                        // We have a two-member union, one of which is null.
                        // We don't need a suffix, that's the whole point of using DbNull in .Net
                        return false;
                    }
                    else
                    {
                        // This is an instance where we have multiple schemas, one of which is "null".
                        // This doesn't really make sense given that the point of using a union type in this context
                        // is to deal with DbNull values. However, in the event that we do have a schema which includes
                        // multiple options, one of which is Null, we still want to process it as any local
                        // Schema.Type.Union field will still need to appeal to a suffix. We just want to check if
                        // the non-null types in the union are effectively identical.
                        continue;
                    }
                }

                // Each member is converted into a throwaway node only to learn its SSIS type and
                // scale; the caller converts the members again to build the real nodes.
                SchemaNode node = new SchemaNode();
                ConvertSchemaToSchemaNode(schema, node);
                string nodeSuffix = GetDataTypeSuffix(node.type);

                if (dataTypesFound.Contains(nodeSuffix) == false)
                {
                    // We haven't seen this type suffix already, so add it to the list.
                    dataTypesFound.Add(nodeSuffix);
                }
                // Tracks the largest scale among the members. For example, members with scales 3
                // and 6 give a scale of 6, so a merged column keeps the finer precision.
                scale = Math.Max(scale, node.scale);
            }

            if (dataTypesFound.Count == 1)
            {
                mixedScale = true;
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Returns its input unchanged when it is blank or cannot be converted, including when the
        /// schema is not a record (the as-cast gives null and the conversion then throws). Callers
        /// can therefore pass either Avro schema text or text that is already SchemaNode JSON.
        /// </summary>
        public static string GetSchema(string source)
        {
            if (string.IsNullOrWhiteSpace(source))
            {
                return source;
            }

            try
            {
                return GetSchemaJsonFromNodes(ConvertRecordSchemaToSchemaNodes(Schema.Parse(source) as RecordSchema));
            }
            catch
            {
                return source;
            }
        }

        /// <summary>
        /// Every top-level node becomes a field of a single root record named RootName, and the
        /// result is returned as pretty-printed JSON text.
        /// </summary>
        public static string GetAvroSchemaFromSchemaNodes(List<SchemaNode> nodes)
        {

            RecordSchema record = RecordSchema.Create(Res.AvroSink.RootName, new List<Field>());

            foreach (SchemaNode node in nodes)
            {
                Field field = GetAvroSchemaNodeFromSchemaNode(node, Res.AvroSink.RootName);
                record.Fields.Add(field);
            }

            return Utils.FormatJsonPretty(record.ToString());
        }

        /// <summary>
        /// Each nested level's namespace is the dotted path of its parent names, for example
        /// root.order.lines. This lets records with the same short name in different branches get
        /// distinct full names.
        /// </summary>
        static Field GetAvroSchemaNodeFromSchemaNode(SchemaNode node, string parentName)
        {
            Schema schema;
            if (node.list != null)
            {
                List<SchemaNode> items = node.list;

                // If we have only one list item, and the item has no children, then we'll simply make it an array of that type.
                SchemaNode singleItem = null;
                // A list holding exactly one leaf node is written as an array of that scalar type
                // rather than an array of one-field records. This is the reverse of how non-record
                // array items are read.
                if (items.Count == 1)
                {
                    SchemaNode possibleSingleItem = items[0];
                    if (possibleSingleItem.list == null && possibleSingleItem.fields == null)
                    {
                        singleItem = possibleSingleItem;
                    }
                }

                if (singleItem == null)
                {
                    List<Field> fields = new List<Field>();
                    string levelFullName = $"{parentName}.{node.name}";

                    foreach (SchemaNode elem in items)
                    {
                        Field avroField = GetAvroSchemaNodeFromSchemaNode(elem, levelFullName);
                        fields.Add(avroField);
                    }

                    schema = ArraySchema.Create(RecordSchema.Create(node.name, fields, parentName));
                }
                else
                {
                    // The single item's own type decides the array's item type; its name is not
                    // written into the schema.
                    schema = ArraySchema.Create(Avro.Schema.Parse(GetAvroTypeFromDataType(singleItem)));
                }
            }
            else if (node.fields != null)
            {
                List<Field> fields = new List<Field>();
                string levelFullName = $"{parentName}.{node.name}";

                foreach (SchemaNode elem in node.fields)
                {
                    Field avroField = GetAvroSchemaNodeFromSchemaNode(elem, levelFullName);
                    fields.Add(avroField);
                }

                schema = RecordSchema.Create(node.name, fields, parentName);
            }
            else
            {
                schema = Avro.Schema.Parse(GetAvroTypeFromDataType(node));
            }
            // Every field is created with position 0.
            Field field = new Field(schema, node.name, 0);

            return field;
        }

        /// <summary>
        /// Returns Avro type JSON text for a leaf column, based on the data type, scale and
        /// precision in the RefreshColumn built for the node. Types not listed, such as DT_WSTR and
        /// DT_STR, fall through to string.
        /// </summary>
        public static string GetAvroTypeFromDataType(SchemaNode ssisSchemaNode)
        {
            RefreshColumn refreshColumn = GetRefreshColumn(ssisSchemaNode, ssisSchemaNode.name);

            switch (refreshColumn.DataType)
            {
                case DataType.DT_BOOL:
                    return @"""boolean""";
                case DataType.DT_I1:
                case DataType.DT_I2:
                case DataType.DT_I4:
                case DataType.DT_UI1:
                case DataType.DT_UI2:
                    // Signed and unsigned integers up to 16 bits fit in Avro int.
                    return @"""int""";
                case DataType.DT_I8:
                case DataType.DT_UI4:
                    // DT_UI4 goes to long because its range can exceed a signed 32-bit int.
                    return @"""long""";
                case DataType.DT_UI8:
                    // Unsigned 64-bit values cannot fit a signed long, so they are written as an
                    // 8-byte fixed named data_uint8.
                    return @"{""type"": ""fixed"",""name"": ""data_uint8"",""size"": 8}";
                case DataType.DT_R4:
                    return @"""float""";
                case DataType.DT_R8:
                    return @"""double""";
                case DataType.DT_DECIMAL:
                    return $@"{{""type"":""bytes"",""logicalType"":""{Avro.Util.Decimal.LogicalTypeName}"",""precision"":{refreshColumn.Scale}}}";
                case DataType.DT_NUMERIC:
                    return $@"{{""type"":""bytes"",""logicalType"":""{Avro.Util.Decimal.LogicalTypeName}"",""scale"":{refreshColumn.Scale},""precision"":{refreshColumn.Precision}}}";
                case DataType.DT_DBDATE:
                    return $@"{{""type"":""int"",""logicalType"":""{Date.LogicalTypeName}""}}";
                case DataType.DT_CY:
                    // Currency values are written as text.
                    return @"""string""";
                case DataType.DT_FILETIME:
                case DataType.DT_DBTIMESTAMP:
                    return $@"{{""type"":""bytes"",""logicalType"":""{LocalTimestampMillisecond.LogicalTypeName}""}}";
                case DataType.DT_DBTIMESTAMP2:
                    // Scales 0 to 3 use the millisecond logical type and scales 4 and up use the
                    // microsecond one. For example, scale 3 becomes local-timestamp-millis and
                    // scale 7 becomes local-timestamp-micros. The same split applies to offsets
                    // and times below.
                    if (refreshColumn.Scale < 4)
                    {
                        return $@"{{""type"":""bytes"",""logicalType"":""{LocalTimestampMillisecond.LogicalTypeName}""}}";
                    }
                    else
                    {
                        return $@"{{""type"":""bytes"",""logicalType"":""{LocalTimestampMicrosecond.LogicalTypeName}""}}";
                    }
                case DataType.DT_DATE:
                    // DT_DATE always uses microsecond precision, since there is no scale to choose
                    // from.
                    return $@"{{""type"":""bytes"",""logicalType"":""{LocalTimestampMicrosecond.LogicalTypeName}""}}";
                case DataType.DT_DBTIMESTAMPOFFSET:
                    if (refreshColumn.Scale < 4)
                    {
                        return $@"{{""type"":""bytes"",""logicalType"":""{TimestampMillisecond.LogicalTypeName}""}}";
                    }
                    else
                    {
                        return $@"{{""type"":""bytes"",""logicalType"":""{TimestampMicrosecond.LogicalTypeName}""}}";
                    }
                case DataType.DT_DBTIME:
                    return $@"{{""type"":""bytes"",""logicalType"":""{TimeMillisecond.LogicalTypeName}""}}";
                case DataType.DT_DBTIME2:
                    if (refreshColumn.Scale < 4)
                    {
                        return $@"{{""type"":""bytes"",""logicalType"":""{TimeMillisecond.LogicalTypeName}""}}";
                    }
                    else
                    {
                        return $@"{{""type"":""bytes"",""logicalType"":""{TimeMicrosecond.LogicalTypeName}""}}";
                    }
                case DataType.DT_BYTES:
                case DataType.DT_IMAGE:
                    // Both binary types map to unsized bytes; any length on the node is not
                    // written out.
                    return $@"{{""type"":""bytes""}}";
                default:
                    return $@"{{""type"":""string""}}";
            }
        }
        #endregion
    }
}
