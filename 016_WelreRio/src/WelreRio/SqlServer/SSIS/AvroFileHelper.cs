/*
 * Translates between Avro schemas and the SchemaNode tree that the SSIS components work with, and
 * supplies the Avro reader, writer and row processors behind the source and destination
 * interfaces. On the read side, an Avro record schema is walked recursively by
 * ConvertRecordSchemaToSchemaNodes and the two populateSchemaNode overloads. That schema comes
 * either from a schema string or from an Avro file, and the walk maps each Avro type to an SSIS
 * DataType name and flattens unions. On the write side, GetAvroSchemaFromSchemaNodes walks the
 * nodes back through GetField and GetAvroTypeFromDataType to build an Avro record schema as
 * pretty-printed JSON. The static conversions share no state; the two instance fields only reach
 * the readers and writers this object creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using Microsoft.VisualBasic;
using System.Xml.Serialization;
using WelreRio.SqlServer.SSIS.Res;

namespace WelreRio.SqlServer.SSIS {
    /// <summary>
    /// This class represents avro file helper
    /// </summary>
    internal sealed class AvroFileHelper : BaseFileHelper, IDataFileSource, IDataFileDestination {
        /// <summary>
        /// Optional and may be null under the constructor default; passed on to every reader and
        /// writer this instance creates.
        /// </summary>
        private readonly ComponentHelper componentHelper;
        /// <summary>
        /// Forwarded only to readers; writers are created without a tracing level.
        /// </summary>
        private readonly int tracing;

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="componentHelper">Connection and utilities for ComponentMetaData</param>
        /// <param name="tracing">The trsacing level</param> 
        public AvroFileHelper(ComponentHelper componentHelper = null, int tracing = 0) {
            // Both arguments have defaults, so a bare instance is enough for the schema
            // conversions, which never read these fields.
            this.componentHelper = componentHelper;
            this.tracing = tracing;
        }
        /// <summary>
        /// Gets the name of the file type.
        /// </summary>
        public override String GetFormatName() {
            return AvroSource.FormatName;
        }

        /// <summary>
        /// Extract list of SchemaNode from avro schema json string (usually query about avro schema is executed)
        /// </summary>
        /// <param name="schemaString">The avro schema</param>
        /// <returns>List of SchemaNode representing the schema</returns>
        public override List<SchemaNode> ExtractSchemaNodes(String schemaString) {
            List<SchemaNode> schemaNodes;
            try {
                // First reading: the string as an Avro record schema. Any failure here falls
                // through to the second reading and the original error is dropped. That includes a
                // non-record top-level schema or an unsupported Avro type.
                schemaNodes = ConvertRecordSchemaToSchemaNodes(GetAvroSchema(schemaString));
            }
            catch {
                try {
                    // Second reading: the same string as a JSON array of SchemaNode objects.
                    schemaNodes = LitJson.JsonMapper.ToObject<List<SchemaNode>>(schemaString);
                }
                catch(LitJson.JsonException ex) {
                    // JSON errors report only their message, while any other failure reports the
                    // full exception text with its stack trace. Either way the message describes
                    // the fallback's failure, not the Avro one.
                    throw new Exception(String.Format(DataFileSource.IncorrectSchemaString_1P, ex.Message));
                }
                catch(Exception ex) {
                    throw new Exception(String.Format(DataFileSource.IncorrectSchemaString_1P, ex.ToString()));
                }
            }
            // Runs on whichever list was produced, so both readings leave the nodes in the same
            // state before they are returned.
            SchemaNode.SetParent(schemaNodes);
            return schemaNodes;
        }

        /// <summary>
        /// Gets an instance of IdataFilereader. This is an avro file reader.
        /// </summary>
        /// <param name="fileName">The name of the file</param>
        public IDataFileReader GetDataFileReaderInstance(String fileName) {
            return new AvroFileReader(fileName, this.componentHelper, this, tracing);
        }

        /// <summary>
        /// Get an instance of IDataFileWriter. This is a writer for avro files.
        /// </summary>
        /// <param name="fileName">The name of the file</param>
        /// <param name="schemaNodes">The schema of the file</param>
        public IDataFileWriter GetDataFileWriterInstance(String fileName, List<SchemaNode> schemaNodes) {
            // The nodes are turned into Avro schema JSON before the writer exists, so any error
            // from that conversion surfaces at this call.
            return new AvroFileWriter(fileName, GetAvroSchemaFromSchemaNodes(schemaNodes), componentHelper);
        }
        /// <summary>
        /// Gets an instance of IDataFileOutputProcess
        /// </summary>
        /// <returns></returns>
        public IDataFileOutputProcessor GetOutputProcessor() {
            return new DataFileOutputProcessor();
        }

        /// <summary>
        /// Gets an instance of DataFileInputProcessor
        /// </summary>
        /// <param name="compositePath">C omposite path</param>
        /// <param name="destinationColumnInfos">Destination columns info</param>
        /// <param name="schemaNodes">The schema in list of SchemaNode</param>
        /// <returns>Instance of DataFileInputProcessor</returns>
        public DataFileInputProcessor GetInputProcessor(CompositePath compositePath, List<MongoDb.DestinationColumnInfo> destinationColumnInfos, List<SchemaNode> schemaNodes) {
            return new DataFileInputProcessor(compositePath, destinationColumnInfos, schemaNodes);
        }

        /// <summary>
        /// Convert the schema node to RecordSchema
        /// </summary>
        /// <param name="schemaString">Avro schema node</param>
        /// <returns>Record schema</returns>
        public static Avro.RecordSchema GetAvroSchema(String schemaString) {
            // The cast throws InvalidCastException when the text parses to a non-record schema
            // such as a bare primitive; ExtractSchemaNodes relies on that to try its fallback.
            return ((Avro.RecordSchema)Avro.Schema.Parse(schemaString));
        }

        /// <summary>
        /// Extract schema from avro file
        /// </summary>
        /// <param name="fileName">The name of the file</param>
        /// <returns>The schema in Json</returns>
        public static String ExtractSsisSchemaAsJson(String fileName) {
            // A missing file yields an empty string rather than an exception.
            if(!File.Exists(fileName)) {
                return String.Empty;
            }
            
            using(Stream input = File.OpenRead(fileName)) {
                String schemaJson;
                // No records are iterated; only the schema held by the file is used. The outer
                // using disposes the stream after the reader.
                using(Avro.File.IFileReader<object> fileReader = Avro.File.DataFileReader<object>.OpenReader(input, false)) {
                    schemaJson = BaseFileHelper.GetSchemaJsonFromNodes(ConvertRecordSchemaToSchemaNodes((Avro.RecordSchema)fileReader.GetSchema()));
                }
                return schemaJson;
            }
        }

        /// <summary>
        /// Converts avro record schema to list of schema nodes.
        /// </summary>
        /// <param name="schema">Avro record schema</param>
        /// <returns>The schema in list of SchemaNode</returns>
        public static List<SchemaNode> ConvertRecordSchemaToSchemaNodes(Avro.RecordSchema schema) {
            // Recursive: nested records and arrays of records come back into this method through
            // populateSchemaNode, so the result is a tree mirroring the Avro nesting.
            List<SchemaNode> schemaNodes = new List<SchemaNode>();

            foreach(Avro.Field fld in schema.Fields) {
                // Union fields are flattened and null branches never produce a node.
                // IsSuffixNeededForUnionField chooses between two layouts: one suffixed node per
                // non-null branch, or a single node under the field's plain name.
                if(fld.Schema.Tag == Avro.Schema.Type.Union) {
                    int fieldScale;
                    bool commanSuffix;
                    bool nullable;

                    Avro.UnionSchema unionSchema = (Avro.UnionSchema)fld.Schema;
                    commanSuffix = IsSuffixNeededForUnionField(unionSchema, out fieldScale, out nullable);
                    foreach(Avro.Schema unionField in unionSchema.Schemas) {
                        if(unionField.Tag != Avro.Schema.Type.Null) {
                            SchemaNode n = new SchemaNode();
                            populateSchemaNode(unionField, n);

                            // Mixed categories, e.g. ["int","boolean"] on field f, give two nodes.
                            // One is f plus the numeric suffix typed DT_I4, the other f plus the
                            // boolean suffix typed DT_BOOL.
                            if(commanSuffix) {
                                n.name = fld.Name + getTypeStringSuffix(n.type);
                            } else {
                                // No suffix means one of two cases. Either the union has two
                                // members including null, so only one branch remains, or all
                                // non-null branches share one suffix category.
                                n.name = fld.Name;

                                // Same category: only the first non-null branch is kept, with the
                                // largest scale across branches. Example:
                                // ["null",decimal(10,2),decimal(12,4)] gives one DT_NUMERIC node
                                // with scale 4, and since 4 is above zero its type becomes
                                // DT_WSTR.
                                if(nullable) {//max scale for nullable type in union
                                    if (fieldScale > 0 && n.type == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC.ToString()) {
                                        n.type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR.ToString();
                                    }
                                    n.scale = fieldScale;
                                    schemaNodes.Add(n);
                                    // Ends the branch loop so later same-category branches add
                                    // nothing and the add below is skipped.
                                    break;
                                }
                            }

                            // Reached for suffixed branches and for the lone non-null branch of a
                            // two-member union with null.
                            schemaNodes.Add(n);
                        }
                    }
                } else {
                    schemaNodes.Add(populateSchemaNode(fld));
                }
            }
            return schemaNodes;
        }

        /// <summary>
        /// Parses field and populates schema node
        /// </summary>
        /// <param name="fld">Field to be parsed</param>
        /// <returns>Schema node</returns>
        private static SchemaNode populateSchemaNode(Avro.Field fld) {
            // Handles shapes that need the field name or nesting; leaf types go to the
            // two-argument overload.
            Avro.Schema schema = fld.Schema;
            switch(schema.Tag) {
                // A nested record becomes a node whose fields hold its converted children.
                case Avro.Schema.Type.Record: {
                    Avro.RecordSchema recordSchema = (Avro.RecordSchema)schema;
                    SchemaNode node = new SchemaNode();
                    node.name = fld.Name;
                    node.fields = ConvertRecordSchemaToSchemaNodes(recordSchema);
                    return node;
                }
                case Avro.Schema.Type.Array: {
                    Avro.ArraySchema aSchema = (Avro.ArraySchema)schema;
                    // An array of records stores the record's field nodes directly in list, with
                    // no intermediate item node.
                    if(aSchema.ItemSchema.Tag == Avro.Schema.Type.Record) {
                        Avro.RecordSchema rs = (Avro.RecordSchema)aSchema.ItemSchema;
                        List<SchemaNode> l = ConvertRecordSchemaToSchemaNodes(rs);
                        SchemaNode n = new SchemaNode();
                        n.name = fld.Name;
                        n.list = l;
                        return n;
                    } else {
                        // An array of a leaf type gets one child named ARRAY_ITEM. GetField reads
                        // a one-leaf list back as an array of that leaf type.
                        SchemaNode item = new SchemaNode();
                        item.name = ColumnNames.ARRAY_ITEM;
                        populateSchemaNode(aSchema.ItemSchema, item);

                        SchemaNode n = new SchemaNode();
                        n.name = fld.Name;
                        n.list = new List<SchemaNode> { item };
                        return n;
                    }
                }
                // Every other tag goes to the leaf mapping, which throws for tags it does not
                // support.
                default: {
                    SchemaNode n = new SchemaNode();
                    n.name = fld.Name;
                    populateSchemaNode(schema, n);
                    return n;
                }
            }
        }

        /// <summary>
        /// populates schema node value
        /// </summary>
        private static void populateSchemaNode(Avro.Schema schema, SchemaNode n) {
            // type stays null for String and Enumeration, so n.type is left untouched for them.
            // Every other accepted tag stores the enum name, e.g. "DT_I4" for Int.
            Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType? type = null;
            switch(schema.Tag) {
                case Avro.Schema.Type.String:
                case Avro.Schema.Type.Enumeration:
                    break;
                case Avro.Schema.Type.Boolean:
                    type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL; break;
                case Avro.Schema.Type.Int:
                    type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4; break;
                case Avro.Schema.Type.Long:
                    type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8; break;
                case Avro.Schema.Type.Float:
                    type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4; break;
                case Avro.Schema.Type.Double:
                    type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8; break;
                case Avro.Schema.Type.Fixed:
                    // Fixed uses its declared byte size as length. Bytes has no declared size and
                    // gets a length of 500.
                    type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES; n.length = ((Avro.FixedSchema)schema).Size; break;
                case Avro.Schema.Type.Bytes:
                    type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES; n.length = 500; break;
                case Avro.Schema.Type.Logical: {
                    // Timestamps and times carry their precision in scale: 3 for millisecond and 6
                    // for microsecond logical types. Local timestamps map to DT_DBTIMESTAMP2 and
                    // the other timestamps to DT_DBTIMESTAMPOFFSET.
                    Avro.LogicalSchema schemaLogic = (Avro.LogicalSchema)schema;
                    if(schemaLogic.LogicalType is Avro.Util.Date) {
                        type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE;
                    } else if(schemaLogic.LogicalType is Avro.Util.LocalTimestampMillisecond) {
                        type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP2; n.scale = 3;
                    } else if(schemaLogic.LogicalType is Avro.Util.LocalTimestampMicrosecond) {
                        type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP2; n.scale = 6;
                    } else if(schemaLogic.LogicalType is Avro.Util.TimestampMillisecond) {
                        type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET; n.scale = 3;
                    } else if(schemaLogic.LogicalType is Avro.Util.TimestampMicrosecond) {
                        type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET; n.scale = 6;
                    } else if(schemaLogic.LogicalType is Avro.Util.TimeMillisecond) {
                        type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2; n.scale = 3;
                    } else if(schemaLogic.LogicalType is Avro.Util.TimeMicrosecond) {
                        type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2; n.scale = 6;
                    } else if(schemaLogic.LogicalType is Avro.Util.Decimal) {
                        type = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC;
                        // Precision comes from the schema property, and a missing property
                        // converts to 0. Scale is optional; when absent the node's scale is left
                        // unchanged.
                        n.precision = Convert.ToInt32(schemaLogic.GetProperty(ColumnNames.LOGICAL_PRECISION));
                        String scaleVal = schemaLogic.GetProperty(ColumnNames.LOGICAL_SCALE);

                        if(scaleVal != null) {
                            n.scale = Convert.ToInt32(scaleVal);
                        }
                    } else {
                        // Any other logical type is rejected with the schema text in the message.
                        throw new Exception(String.Format(AvroSource.NotSupportedField_1P, schema));
                    }
                    break;
                }
                case Avro.Schema.Type.Map:
                    populateSchemaNode(((Avro.MapSchema)schema).ValueSchema, new SchemaNode()); break;
                default:
                    // This overload receives Record, Array, Null and Union tags only when called
                    // directly, and rejects them here. That happens for a record or array inside a
                    // union, or a union used as an array item.
                    throw new Exception(String.Format(AvroSource.NotSupportedField_1P, schema));
            }

            if(type != null) {
                n.type = type.ToString();
            }
        }

        /// <summary>
        /// Gets the name suffix for a type
        /// </summary>
        /// <param name="typeStr">Type name</param>
        /// <returns>Suffix for the type</returns>
        private static String getTypeStringSuffix(String typeStr) {
            // Groups SSIS type names into categories so that union branches of related types share
            // one name suffix. Anything not listed, including DT_DECIMAL and DT_CY, gets the
            // decimal suffix.
            switch(typeStr) {
                case "DT_WSTR":
                case "DT_GUID":
                case "DT_IMAGE":
                case "DT_NTEXT":
                case "DT_TEXT":
                    return ColumnNames.UNIONFIELD_SUFFIX_TYPE_STRING;
                case "DT_I2":
                case "DT_I4":
                case "DT_I8":
                case "DT_NUMERIC":
                case "DT_R4":
                case "DT_R8":
                case "DT_STR":
                case "DT_UI1":
                case "DT_UI2":
                case "DT_UI4":
                case "DT_UI8":
                    return ColumnNames.UNIONFIELD_SUFFIX_TYPE_NUMERIC;
                case "DT_BOOL":
                    return ColumnNames.UNIONFIELD_SUFFIX_TYPE_BOOLEAN;
                case "DT_DATE":
                case "DT_DBDATE":
                case "DT_DBTIME":
                case "DT_DBTIME2":
                case "DT_DBTIMESTAMP":
                case "DT_DBTIMESTAMP2":
                case "DT_DBTIMESTAMPOFFSET":
                case "DT_FILETIME":
                    return ColumnNames.UNIONFIELD_SUFFIX_TYPE_TIME;
                case "DT_DECIMAL":
                case "DT_CY":
                default:
                    return ColumnNames.UNIONFIELD_SUFFIX_TYPE_DECIMAL;
            }
        }

        /// <summary>
        /// checks if suffix is needed for union fields
        /// </summary>
        /// <param name="schema">Schema</param>
        /// <param name="uniFieldScale">Unified field scale</param>
        /// <param name="isNullable">Shows if the field is nullable</param>
        /// <returns>Returns true if suffix to be added to union fields to prevent name collisions</returns>
        public static bool IsSuffixNeededForUnionField(Avro.UnionSchema schema, out int uniFieldScale, out bool isNullable) {
            // Collects the distinct suffix categories of the non-null branches and the largest
            // scale among them.
            List<String> suffix = new List<String>();
            uniFieldScale = 0;
            isNullable = false;
            foreach(Avro.Schema unionField in schema.Schemas) {
                // A two-member union containing null returns at once with no suffix and isNullable
                // false. uniFieldScale is updated only if the other branch came first, and the
                // caller keeps that branch under the plain name. In longer unions null branches
                // are just skipped.
                if(unionField.Tag == Avro.Schema.Type.Null) {
                    if(schema.Schemas.Count == 2) {
                        return false;
                    } else {
                        continue;
                    }
                }

                SchemaNode n = new SchemaNode();
                // A temporary node is built only to learn the branch's type and scale; unsupported
                // branch types throw from here.
                populateSchemaNode(unionField, n);
                String suf = getTypeStringSuffix(n.type);
                if(!suffix.Contains(suf)) {
                    suffix.Add(suf);
                }

                uniFieldScale = Math.Max(uniFieldScale, n.scale);
            }

            // One category means the branches can share one column, so isNullable is set even when
            // the union has no null member. Several categories need suffixed names to keep them
            // apart. Example: ["null","int","long"] returns false with isNullable true, while
            // ["int","boolean"] returns true.
            if(suffix.Count == 1) {
                isNullable = true;
                return false;
            } else {
                return true;
            }
        }


        /// <summary>
        /// ///Converts schema string to list of SchemaNode and returns avro schema string from it
        /// </summary>
        /// <param name="schema">Schema</param>
        /// <returns>Avro schema string</returns>
        public static String GetSchema(String schema) {
            // Blank input, text that isn't an Avro record, or an unsupported field type all return
            // the input unchanged instead of throwing.
            if(String.IsNullOrWhiteSpace(schema)) {
                return schema;
            }

            try {
                return BaseFileHelper.GetSchemaJsonFromNodes(ConvertRecordSchemaToSchemaNodes((Avro.RecordSchema)Avro.Schema.Parse(schema)));
            } catch {
                return schema;
            }
        }


        /// <summary>
        /// Gets avro schema string from list of SchemaNode
        /// </summary>
        /// <param name="schemaNodes">Input nodes</param>
        /// <returns>Avro schema string</returns>
        public static String GetAvroSchemaFromSchemaNodes(List<SchemaNode> schemaNodes) {
            // Top-level fields use the record name as their namespace, and GetField extends it by
            // one segment per nesting level.
            Avro.RecordSchema recordSchema = Avro.RecordSchema.Create(ColumnNames.RECORD_NAME, new List<Avro.Field>());
            foreach(SchemaNode node in schemaNodes) {
                Avro.Field field = GetField(node, ColumnNames.RECORD_NAME);
                recordSchema.Fields.Add(field);
            }
            return Utils.FormatJsonPretty(recordSchema.ToString());
        }

        /// <summary>
        /// Gets Field from SchemaNode
        /// </summary>
        /// <param name="node">SchemaNode</param>
        /// <param name="nameSpace">Name space</param>
        /// <returns>Avro field</returns>
        private static Avro.Field GetField(SchemaNode node, String nameSpace) {
            // An array node is written as an array schema, and the shape of its list decides the
            // item type.
            if(node.list != null) //array
            {
                List<SchemaNode> lst = node.list;
                SchemaNode arrNode = null; //describtes an array which stores simle typed data
                // Exactly one child with neither list nor fields is taken as the item type of a
                // primitive array, the shape populateSchemaNode builds with its ARRAY_ITEM node.
                // Any other list, including an empty one, becomes an array of records. A record
                // array whose only field is a leaf is therefore written as a primitive array.
                if(lst.Count == 1) {
                    SchemaNode n = lst[0];
                    if(n.list == null && n.fields == null) {
                        arrNode = n;
                    }
                }

                Avro.Schema arrSchema;
                if(arrNode == null) {
                    List<Avro.Field> fields = new List<Avro.Field>();
                    // Children are namespaced one level deeper. Example: a list node named items
                    // under namespace R is created as record items in R, and its fields get R plus
                    // the separator plus items.
                    String _nameSpace = nameSpace + ColumnNames.SCHEMA_NODENAME_SEPARATOR + node.name;
                    foreach(SchemaNode n in lst) {
                        Avro.Field field = GetField(n, _nameSpace);
                        fields.Add(field);
                    }

                    arrSchema = Avro.ArraySchema.Create(Avro.RecordSchema.Create(node.name, fields, nameSpace));
                } else {
                    // The primitive item's own name is not written; only its type is used.
                    arrSchema = Avro.ArraySchema.Create(Avro.Schema.Parse(GetAvroTypeFromDataType(arrNode)));
                }



                return new Avro.Field(arrSchema, node.name, 0);
            }

            // A node with fields becomes a nested record named after the node, using the same
            // namespace scheme as record arrays.
            if(node.fields != null)//record
            {
                List<Avro.Field> fields = new List<Avro.Field>();
                String _nameSpace = nameSpace + ColumnNames.SCHEMA_NODENAME_SEPARATOR + node.name;
                foreach(SchemaNode n in node.fields) {
                    Avro.Field field = GetField(n, _nameSpace);
                    fields.Add(field);
                }

                Avro.RecordSchema recordSchema = Avro.RecordSchema.Create(node.name, fields, nameSpace);
                return new Avro.Field(recordSchema, node.name, 0);
            }

            // Leaf node: the text from GetAvroTypeFromDataType is parsed as an Avro schema, so it
            // must be valid Avro schema text.
            Avro.Schema schema = Avro.Schema.Parse(GetAvroTypeFromDataType(node));
            return new Avro.Field(schema, node.name, 0);
        }

        /// <summary>
        /// Extract data type from node
        /// </summary>
        /// <param name="node">Input node</param>
        /// <returns>Avro data type</returns>
        public static String GetAvroTypeFromDataType(SchemaNode node) {
            // Type, scale and precision are taken from the RefreshColumn built for the node, not
            // from the node's own properties.
            RefreshColumn col = GetRefreshColumn(node, node.name);
            switch(col.DataType) {
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL:
                    return ColumnNames.AVRO_BOOLEAN;
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I2:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I1:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI1:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI2:
                    return ColumnNames.AVRO_INT;
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI4:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8:
                    return ColumnNames.AVRO_LONG;
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8:
                    return ColumnNames.AVRO_UNSIGNED_LONG;
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4:
                    return ColumnNames.AVRO_FLOAT;
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8:
                    return ColumnNames.AVRO_DOUBLE;
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_CY:
                    return ColumnNames.AVRO_CURRENCY;
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL:
                    // DT_DECIMAL fills only the scale into its template, while DT_NUMERIC fills
                    // precision then scale.
                    return String.Format(ColumnNames.AVRO_DECIMAL, col.Scale);
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC:
                    return String.Format(ColumnNames.AVRO_DECIMAL_PRECISSION, col.Precision, col.Scale);
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE:
                    return ColumnNames.AVRO_DATE;
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_FILETIME:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP:
                    return ColumnNames.AVRO_DATETIME_MS;
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DATE:
                    return ColumnNames.AVRO_DATETIME_US;
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP2:
                    // Scale up to 3 picks the millisecond form, 4 or more the microsecond form,
                    // matching the 3 and 6 assigned on read. Example: DT_DBTIME2 with scale 7
                    // becomes the microsecond time type; with scale 3 it becomes the millisecond
                    // one.
                    return col.Scale < 4 ? ColumnNames.AVRO_DATETIME_MS : ColumnNames.AVRO_DATETIME_US;
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET:
                    return col.Scale < 4 ? ColumnNames.AVRO_TIMESTAMP_MS : ColumnNames.AVRO_TIMESTAMP_US;
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME:
                    return ColumnNames.AVRO_TIME_MS;
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2:
                    return col.Scale < 4 ? ColumnNames.AVRO_TIME_MS : ColumnNames.AVRO_TIME_US;
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES:
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE:
                    return ColumnNames.AVRO_BYTES;
                default:
                    // String types and anything not listed, such as DT_WSTR or DT_GUID, fall back
                    // to the text type.
                    return ColumnNames.AVRO_TEXT;
            }
        }
    }
}
