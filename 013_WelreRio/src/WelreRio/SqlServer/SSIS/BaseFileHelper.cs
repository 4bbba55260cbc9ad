/*
 * Validates JSON column schemas for SSIS data file components and turns the resulting tree of
 * SchemaNode objects into SSIS metadata: flat column lists, child outputs and child inputs for
 * nested lists, and compact JSON again. IsSchemaValid runs a derived class's preprocessing, a JSON
 * syntax check, node extraction and a recursive rule check that gathers every broken rule into one
 * message. Struct nodes (fields) are flattened into the columns of the enclosing table, while list
 * nodes each get their own child output or input, named from the chain of node names. Other
 * helpers convert legacy schema elements, expand pipe-separated or wildcard file specifications,
 * and grow a schema from a column name. Derived classes can override the empty-schema message, the
 * unsupported type list and the preprocessing step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using WelreRio.MongoDb;
using Res;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    internal abstract partial class BaseFileHelper : IDataFileHelper
    {
        protected BaseFileHelper()
        {
        }

        /// <summary>
        /// Returns true with an empty error only when every stage passes; each failing stage
        /// returns at once, so node extraction only sees syntactically valid JSON and the rule
        /// check only sees extracted nodes. Exceptions from ExtractSchemaNodes are caught and their
        /// message becomes the error instead of propagating.
        /// </summary>
        public bool IsSchemaValid(string schema, out string error)
        {
            if (string.IsNullOrWhiteSpace(schema))
            {
                error = _EmptySchemaError;
                return false;
            }

            // The hook runs before the syntax check so a derived class can rewrite the text into
            // valid JSON; the base version returns it unchanged.
            string preprocessedSchema = _PreprocessSchema(schema);

            // On a syntax failure the error text comes from the out parameter of this call.
            if (!BsonHelper.IsValidJsonSyntax(preprocessedSchema, true, out error))
                return false;

            List<SchemaNode> nodes;

            try
            {
                nodes = ExtractSchemaNodes(preprocessedSchema);
            }
            catch (Exception exc)
            {
                error = exc.Message;
                return false;
            }

            StringBuilder sb = new StringBuilder();

            // A null path marks the top level, so messages there name the root instead of a path.
            if (IsSchemaNodesValid(null, nodes, sb))
            {
                error = string.Empty;
                return true;
            }

            // Every message is appended after a line break, so the text begins with one; trimming
            // only the leading CR/LF removes it while keeping the breaks between later messages.
            error = sb.ToString().TrimStart('\r', '\n');
            return false;
        }

        /// <summary>
        /// Message returned by IsSchemaValid for a null, empty or whitespace schema; derived
        /// classes may replace it.
        /// </summary>
        protected virtual string _EmptySchemaError
        {
            get { return Res.DataFileSource.SchemaNotSpecifiedMessage; }
        }

        /// <summary>
        /// Type names rejected for leaf nodes, matched case-insensitively against node.type. A new
        /// array is built on every read, once per leaf node checked.
        /// </summary>
        protected virtual string[] _NotSupportedTypes
        {
            get
            {
                return new string[]
                {
                    DataType.DT_DBTIMESTAMP.ToString(),
                    DataType.DT_DBTIMESTAMP2.ToString()
                };
            }
        }

        /// <summary>
        /// Identity transform in the base class; overrides return the text that is validated and
        /// parsed.
        /// </summary>
        protected virtual string _PreprocessSchema(string schema)
        {
            return schema;
        }

        /// <summary>
        /// Checks one level of nodes and appends a message for every broken rule instead of
        /// stopping at the first, then recurses into fields and list children with the extended
        /// path. Leaf nodes (neither fields nor list) are checked for type, length, precision and
        /// scale; container nodes may carry none of these. The return value is false if any node at
        /// this level or below broke a rule.
        /// </summary>
        private bool IsSchemaNodesValid(string path, List<SchemaNode> nodes, StringBuilder sb)
        {
            bool valid = true;

            List<string> itemNamesList = new List<string>();

            foreach (SchemaNode node in nodes)
            {
                // A blank name is reported against the parent path, since the node's own path
                // would be meaningless.
                if (string.IsNullOrWhiteSpace(node.name))
                {
                    sb.AppendLine();
                    sb.AppendFormat(Res.DataFileSource.EmptyNamePropertyInSchema_1P, path ?? Res.DataFileSource.Root);
                    valid = false;
                }

                string name = node.name;
                // Placeholder keeps paths in later messages readable for a nameless node.
                if (string.IsNullOrWhiteSpace(name))
                    name = Res.DataFileSource.EmptyName;

                string newPath = path == null
                    ? name
                    : path + Const.InputNodeSeparator + name;

                if (node.fields == null && node.list == null)
                {
                    if (!string.IsNullOrWhiteSpace(node.type))
                    {
                        DataType type;
                        // Enum.TryParse also accepts numeric strings such as "999", so IsDefined
                        // is needed to reject numbers that match no DataType member. The default
                        // overload is case-sensitive. After this failure, continue skips the
                        // remaining checks for this node.
                        if (!Enum.TryParse(node.type, out type) || !Enum.IsDefined(typeof(DataType), type))
                        {
                            sb.AppendLine();
                            sb.AppendFormat(Res.DataFileSource.InvalidTypePropertyInSchema_1P, newPath);
                            valid = false;
                            continue;
                        }
                    }

                    // This comparison ignores case, while every other check below compares
                    // node.type exactly. With the base list, DT_DBTIMESTAMP and DT_DBTIMESTAMP2
                    // leaves stop here.
                    if (_NotSupportedTypes.Contains(node.type, StringComparer.OrdinalIgnoreCase))
                    {
                        sb.AppendLine();
                        sb.AppendFormat(Res.DataFileSource.NotSupportedTypePropertyInSchema_2P, node.type, newPath);
                        valid = false;
                        continue;
                    }

                    // check length
                    if (!string.IsNullOrWhiteSpace(node.type) && node.type != DataType.DT_WSTR.ToString() &&
                        node.type != DataType.DT_BYTES.ToString() && node.length != 0)
                    {
                        // Only DT_WSTR, DT_BYTES or a blank type (treated as DT_WSTR) may carry a
                        // non-zero length.
                        sb.AppendLine();
                        sb.AppendFormat(Res.DataFileSource.InvalidLengthPropertyInSchema_1P, newPath);
                        valid = false;
                    }

                    // check precision
                    if (node.type != DataType.DT_NUMERIC.ToString() && node.precision != 0)
                    {
                        // Precision is allowed only for DT_NUMERIC; a blank type with a precision
                        // also fails here.
                        sb.AppendLine();
                        sb.AppendFormat(Res.DataFileSource.InvalidPrecisionPropertyInSchema_1P, newPath);
                        valid = false;
                    }

                    // check scale
                    if (node.type != DataType.DT_DECIMAL.ToString() && node.type != DataType.DT_NUMERIC.ToString() &&
                        node.type != DataType.DT_DBTIMESTAMP2.ToString() && node.type != DataType.DT_DBTIME2.ToString() &&
                        node.type != DataType.DT_DBTIME.ToString() && node.scale != 0)
                    {
                        // Scale is allowed only for DT_DECIMAL, DT_NUMERIC, DT_DBTIMESTAMP2,
                        // DT_DBTIME2 and DT_DBTIME.
                        sb.AppendLine();
                        sb.AppendFormat(Res.DataFileSource.InvalidScalePropertyInSchema_1P, newPath);
                        valid = false;
                    }

                    // A blank type is treated as DT_WSTR, as GetRefreshColumn does, so length must
                    // be 0 to 4000; 0 later becomes the default of 250.
                    if (string.IsNullOrWhiteSpace(node.type) || node.type == DataType.DT_WSTR.ToString())
                    {
                        if (node.length < 0 || node.length > 4000)
                        {
                            sb.AppendLine();
                            sb.AppendFormat(Res.DataFileSource.ExceedingLengthPropertyInSchema_2P, 4000, newPath);
                            valid = false;
                        }
                    }

                    if (node.type == DataType.DT_BYTES.ToString())
                    {
                        // Unlike DT_WSTR, DT_BYTES needs an explicit length: 0 is rejected, so the
                        // valid range is 1 to 8000.
                        if (node.length < 1 || node.length > 8000)
                        {
                            sb.AppendLine();
                            sb.AppendFormat(Res.DataFileSource.ExceedingLengthPropertyInSchema_2P, 8000, newPath);
                            valid = false;
                        }
                    }

                    if (node.type == DataType.DT_DBTIMESTAMP2.ToString() || node.type == DataType.DT_DBTIME2.ToString() ||
                        node.type == DataType.DT_DBTIME.ToString())
                    {
                        // Time types allow 0 to 7 fractional digits.
                        if (node.scale < 0 || node.scale > 7)
                        {
                            sb.AppendLine();
                            sb.AppendFormat(Res.DataFileSource.ExceedingScalePropertyInSchema_2P, 7, newPath);
                            valid = false;
                        }
                    }

                    if (node.type == DataType.DT_DECIMAL.ToString())
                    {
                        // DT_DECIMAL allows scale 0 to 28 and has no precision.
                        if (node.scale < 0 || node.scale > 28)
                        {
                            sb.AppendLine();
                            sb.AppendFormat(Res.DataFileSource.ExceedingScalePropertyInSchema_2P, 28, newPath);
                            valid = false;
                        }
                    }

                    if (node.type == DataType.DT_NUMERIC.ToString())
                    {
                        // Example: precision 10 and scale 12 pass the precision check, maxScale
                        // becomes 10 and the scale fails with limit 10. An unset precision of 0
                        // fails the precision check and leaves the scale limit at 38.
                        int maxScale = 38; // default max precision
                        if (node.precision < 1 || node.precision > 38)
                        {
                            sb.AppendLine();
                            sb.AppendFormat(Res.DataFileSource.ExceedingPrecisionPropertyInSchema_2P, 38, newPath);
                            valid = false;
                        }
                        else
                        {
                            // max scale is limited if precision is specified
                            maxScale = node.precision;
                        }

                        if (node.scale < 0 || node.scale > maxScale)
                        {
                            sb.AppendLine();
                            sb.AppendFormat(Res.DataFileSource.ExceedingScalePropertyInSchema_2P, maxScale, newPath);
                            valid = false;
                        }
                    }
                }
                else
                {
                    // A node with fields or list is a struct or list, so any type, length,
                    // precision or scale on it is an error, even when it has both fields and list.
                    if (!string.IsNullOrWhiteSpace(node.type) || node.length != 0 || node.precision != 0 || node.scale != 0)
                    {
                        sb.AppendLine();
                        sb.AppendFormat(Res.DataFileSource.ListStructTypeNotAllowed_1P, newPath);
                        valid = false;
                    }
                }

                // check for duplicated names
                if (!string.IsNullOrWhiteSpace(node.name))
                {
                    // Duplicates are detected only among siblings at this level, with
                    // case-sensitive comparison, so "Id" and "id" are distinct. Blank names are
                    // never tracked, so several blank names give only the empty-name messages.
                    if (itemNamesList.Contains(node.name))
                    {
                        sb.AppendLine();
                        sb.AppendFormat(Res.DataFileSource.DuplicatedNodeName_2P, node.name, path ?? Res.DataFileSource.Root);
                        valid = false;
                    }
                    else
                        itemNamesList.Add(node.name);
                }

                // validate child nodes
                if (node.fields != null)
                {
                    // The recursive call comes first in the && so children are checked even when
                    // this level has already failed.
                    valid = IsSchemaNodesValid(newPath, node.fields, sb) && valid;
                }

                if (node.list != null)
                {
                    valid = IsSchemaNodesValid(newPath, node.list, sb) && valid;
                }
            }

            return valid;
        }

        /// <summary>
        /// Returns the leaf nodes that become columns of the current table: struct children are
        /// flattened in depth-first order, and list nodes are skipped because their contents go to
        /// separate child outputs or inputs. A null list gives an empty result.
        /// </summary>
        private static List<SchemaNode> GetTableColumnsFromSchemaNodes(List<SchemaNode> nodes)
        {
            List<SchemaNode> columns = new List<SchemaNode>();

            if (nodes == null)
                return columns;

            foreach (SchemaNode node in nodes)
            {
                if (node.fields != null)
                {
                    columns.AddRange(GetTableColumnsFromSchemaNodes(node.fields));
                    continue;
                }

                if (node.list != null)
                    continue;

                columns.Add(node);
            }

            return columns;
        }

        /// <summary>
        /// Collects names from the node up through its Parent links, then reverses them into
        /// root-to-leaf order. Example: leaf "city" inside top-level struct "address" collects
        /// [city, address], giving "address" + separator + "city". The walk stops at a list
        /// ancestor, so names inside a list are relative to that list.
        /// </summary>
        public static string GetColumnName(SchemaNode node, bool skipStructInList = false)
        {
            List<string> nodeNames = new List<string>();
            GetColumnNameInternal(nodeNames, node, skipStructInList);
            nodeNames.Reverse();
            return string.Join(Const.InputNodeSeparator, nodeNames);
        }

        /// <summary>
        /// Builds one RefreshColumn per flattened leaf, named by its path through enclosing
        /// structs; null input gives an empty list.
        /// </summary>
        public static List<RefreshColumn> GetMetadataFromSchemaNodes(List<SchemaNode> nodes, bool skipStructInList = false)
        {
            List<RefreshColumn> refreshColumns = new List<RefreshColumn>();

            if (nodes == null)
                return refreshColumns;

            refreshColumns.AddRange(
                GetTableColumnsFromSchemaNodes(nodes)
                    .Select(n => GetRefreshColumn(n, GetColumnName(n, skipStructInList)))
            );

            return refreshColumns;
        }

        /// <summary>
        /// A blank type defaults to DT_WSTR. Enum.Parse throws for a type that is not a DataType
        /// member, so nodes are expected to have passed IsSchemaValid. A DT_WSTR column with length
        /// 0 gets 250, the same default that RemoveNodesDefaultValues strips when writing JSON.
        /// </summary>
        public static RefreshColumn GetRefreshColumn(SchemaNode node, string name)
        {
            DataType dataType = DataType.DT_WSTR;
            if (!string.IsNullOrWhiteSpace(node.type))
                dataType = (DataType)Enum.Parse(typeof (DataType), node.type);

            RefreshColumn column = new RefreshColumn()
            {
                Name = name,
                DataType = dataType,
                Length = node.length,
                Precision = node.precision,
                Scale = node.scale
            };

            if (column.Length == 0 && column.DataType == DataType.DT_WSTR)
                column.Length = 250;

            return column;
        }

        /// <summary>
        /// Creates one child output per list node: its columns are the parent output's columns,
        /// minus any named ExtraColumnName, followed by the list's own leaf columns prefixed with
        /// the list path. Each output is stored in childOutputsColumns under a sanitized name, with
        /// its raw path in childOutputsSchemaPaths. childOutputsColumns must already hold an
        /// ArrayList under parentOutput, since it is cast and enumerated. Nested lists recurse with
        /// the new output as parent, so deeper outputs carry the columns of every enclosing level.
        /// </summary>
        public static void PrepareChildOutputsColumns(List<SchemaNode> nodes, OrderedDictionary childOutputsColumns, Dictionary<string, string> childOutputsSchemaPaths, string parentOutput, string schemaPath = "", bool skipStructInList = false)
        {
            if (nodes == null || nodes.Count == 0)
                return;

            // add extra column when first node is in a list for normalized file helpers like
            // text file, csv files
            if (skipStructInList && (nodes[0].Parent == null || nodes[0].Parent.list != null))
            {
                // The condition checks only the first node's Parent, treating the level as
                // top-level or list contents; the parent output then receives one DT_TEXT column
                // per list found here.
                PrepareExtraListColumn(nodes, childOutputsColumns, parentOutput, schemaPath);
            }

            foreach (SchemaNode node in nodes)
            {
                if (node.fields != null)
                {
                    // Structs create no output; only the name prefix grows, and their children
                    // stay on the same parent output.
                    string newPath = schemaPath + node.name + Const.InputNodeSeparator;
                    PrepareChildOutputsColumns(node.fields, childOutputsColumns, childOutputsSchemaPaths, parentOutput, newPath, skipStructInList);
                    continue;
                }

                if (node.list != null)
                {
                    // The list path ends with "." so GetValidObjectName can rewrite it into an
                    // object name, and nested column names get the prefix.
                    string newName = schemaPath + node.name + ".";

                    // skipStructInList is not passed here, so these column names keep every struct
                    // level.
                    List<RefreshColumn> columns = GetMetadataFromSchemaNodes(node.list);

                    // rename columns to reflect nested structure
                    foreach (var column in columns)
                        column.Name = newName + column.Name;

                    // create output/input
                    ArrayList newColumnsList = new ArrayList();
                    // A new ArrayList is filled so that appending the list columns leaves the
                    // parent's list untouched; the parent's extra columns are left out.
                    foreach (RefreshColumn col in (ArrayList)childOutputsColumns[parentOutput])
                    {
                        if (col.Name != Const.ExtraColumnName)
                            newColumnsList.Add(col);
                    }
                    newColumnsList.AddRange(columns);

                    string newOutput = CompositePath.GetValidObjectName(newName,
                        ".",
                        Const.InputNodeSubSeparator);

                    // Indexer assignment replaces any output already stored under the same name.
                    childOutputsColumns[newOutput] = newColumnsList;
                    childOutputsSchemaPaths[newOutput] = newName;

                    PrepareChildOutputsColumns(node.list, childOutputsColumns, childOutputsSchemaPaths, newOutput, newName, skipStructInList);
                }
            }
        }

        /// <summary>
        /// Adds a DT_TEXT column to the parent output for each list reachable from this level
        /// through structs, named by the struct path plus the list name. It does not descend into
        /// lists; those get their own outputs.
        /// </summary>
        private static void PrepareExtraListColumn(List<SchemaNode> nodes, OrderedDictionary childOutputsColumns, string parentOutput, string schemaPath)
        {
            if (nodes == null)
                return;

            foreach (SchemaNode node in nodes)
            {
                if (node.fields != null)
                {
                    string newPath = schemaPath + node.name + Const.InputNodeSeparator;
                    PrepareExtraListColumn(node.fields, childOutputsColumns, parentOutput, newPath);
                    continue;
                }

                if (node.list != null)
                {
                    RefreshColumn column = new RefreshColumn()
                    {
                        Name = schemaPath + node.name,
                        DataType = DataType.DT_TEXT
                    };

                    ((ArrayList)childOutputsColumns[parentOutput]).Add(column);
                }
            }
        }

        /// <summary>
        /// Input-side counterpart of PrepareChildOutputsColumns: each list node becomes an
        /// InputDefinition appended to childInputs, and nested lists recurse with that input as
        /// currentInput. Structs only extend the path. With hideStructInList, every list met also
        /// adds an extra DT_TEXT column to currentInput, which must then be non-null.
        /// </summary>
        public static void PrepareChildInputsColumns(List<SchemaNode> nodes, List<InputDefinition> childInputs, string schemaPath = "", InputDefinition currentInput = null, bool hideStructInList = false)
        {
            if (nodes == null)
                return;

            foreach (SchemaNode node in nodes)
            {
                if (node.fields != null)
                {
                    // skip struct node only once if necessary to avoid name conflicts
                    string newPath;
                    // Example: list "items" holding one struct also named "items" adds no path
                    // segment, so its fields are named as if they sat directly in the list.
                    if (hideStructInList && node.Parent != null && node.Parent.list != null && node.Parent.list.Count == 1 && node.name == node.Parent.name)
                    {
                        newPath = schemaPath;
                    }
                    else
                    {
                        newPath = schemaPath + node.name + Const.InputNodeSeparator;
                    }

                    PrepareChildInputsColumns(node.fields, childInputs, newPath, currentInput, hideStructInList);
                    continue;
                }

                if (node.list != null)
                {
                    string newPath = schemaPath + node.name + ".";

                    List<RefreshColumn> columns = GetMetadataFromSchemaNodes(node.list, hideStructInList);

                    // add add extra column to pair with child output and serve as foreign key
                    if (hideStructInList)
                    {
                        SchemaNode extraNode = new SchemaNode()
                        {
                            name = node.name,
                            Parent = node.Parent
                        };
                        RefreshColumn extraColumn = new RefreshColumn
                        {
                            Name = GetColumnName(extraNode, true),
                            DataType = DataType.DT_TEXT
                        };
                        currentInput.Columns.Add(extraColumn);
                    }

                    // add child input
                    InputDefinition input = GetChildInput(newPath, columns);
                    childInputs.Add(input);

                    PrepareChildInputsColumns(node.list, childInputs, newPath, input, hideStructInList);
                }
            }
        }

        /// <summary>
        /// The input name is rewritten into a valid object name, while the raw list path is kept in
        /// the property named InputListPropertyName.
        /// </summary>
        private static InputDefinition GetChildInput(string name, List<RefreshColumn> columns)
        {
            InputDefinition input = new InputDefinition();
            input.Name = CompositePath.GetValidObjectName(name, ".", Const.InputNodeSubSeparator);
            input.HasSideEffects = true;
            input.Columns = columns;
            input.Properties = new PropertyDefinition[]
            {
                new PropertyDefinition
                {
                    Name = Const.InputListPropertyName,
                    Description = Const.InputListPropertyDescription,
                    Value = name
                }
            };

            return input;
        }

        /// <summary>
        /// Appends names from leaf toward root. It stops at a list node without adding it, and at
        /// the root. With skipStructInList, a struct that is the only child of a same-named list is
        /// left out, and the walk ends there.
        /// </summary>
        private static void GetColumnNameInternal(List<string> names, SchemaNode node, bool skipStructInList)
        {
            if (node == null)
                return;

            if (node.list != null)
                return;

            if (skipStructInList && node.fields != null && node.Parent != null && node.Parent.list != null && node.Parent.list.Count == 1 && node.name == node.Parent.name)
                return;

            names.Add(node.name);

            GetColumnNameInternal(names, node.Parent, skipStructInList);
        }


        /// <summary>
        /// Serializes the nodes to BSON documents, strips default values and pretty-prints the
        /// JSON.
        /// </summary>
        public static string GetSchemaJsonFromNodes(List<SchemaNode> nodes)
        {
            var array = new BsonArray(
                nodes.Select(x => x.ToBsonDocument()));

            RemoveNodesDefaultValues(array);

            return Utils.FormatJsonPretty(array.ToJson());
        }

        /// <summary>
        /// Removes a DT_WSTR type, and with it a length of 250, because a blank type reads back as
        /// DT_WSTR and a zero length as 250, giving the same columns again. Lengths are kept when
        /// the type is not DT_WSTR. Recurses through arrays and the fields and list children of
        /// documents.
        /// </summary>
        private static void RemoveNodesDefaultValues(BsonValue value)
        {
            if (value is BsonArray items)
            {
                foreach (var item in items)
                {
                    RemoveNodesDefaultValues(item);
                }
            }
            else if (value is BsonDocument doc)
            {
                if (doc.TryGetValue("type", out BsonValue type) && type.IsString && type.AsString == DataType.DT_WSTR.ToString())
                {
                    doc.Remove("type");
                    if (doc.TryGetValue("length", out BsonValue length))
                    {
                        if (length.ToInt32() == 250)
                            doc.Remove("length");
                    }
                }

                if (doc.TryGetValue("fields", out BsonValue fields))
                    RemoveNodesDefaultValues(fields);

                if (doc.TryGetValue("list", out BsonValue list))
                    RemoveNodesDefaultValues(list);
            }
        }

        /// <summary>
        /// Maps lower-cased legacy type names to DataType. Several names share a target, such as
        /// "dbtime" and "dbtime2" both giving DT_DBTIME2, and "list" and "text" both giving
        /// DT_TEXT. A name missing from the table leaves the node's type unset, which the schema
        /// rules treat as DT_WSTR.
        /// </summary>
        static readonly Dictionary<string, DataType> legacyTypes = new Dictionary<string, DataType>
        {
            {"string", DataType.DT_WSTR},
            {"bool", DataType.DT_BOOL},
            {"byte", DataType.DT_UI1},
            {"uint8", DataType.DT_UI1},
            {"sbyte", DataType.DT_I1},
            {"uint16", DataType.DT_UI2},
            {"int16", DataType.DT_I2},
            {"char", DataType.DT_I2},
            {"uint32", DataType.DT_UI4},
            {"int32", DataType.DT_I4},
            {"uint64", DataType.DT_UI8},
            {"int64", DataType.DT_I8},
            {"currency", DataType.DT_DECIMAL},
            {"single", DataType.DT_R4},
            {"double", DataType.DT_R8},
            {"bytes", DataType.DT_BYTES},
            {"wstring", DataType.DT_WSTR},
            {"numeric", DataType.DT_NUMERIC},
            {"dbtimestamp", DataType.DT_DBTIMESTAMPOFFSET},
            {"dbtimestamp2", DataType.DT_DBTIMESTAMP2},
            {"dbdate", DataType.DT_DBDATE},
            {"dbtime2", DataType.DT_DBTIME2},
            {"dbtime", DataType.DT_DBTIME2},
            {"image", DataType.DT_BYTES},
            {"list", DataType.DT_TEXT},
            {"text", DataType.DT_TEXT},
        };

        /// <summary>
        /// Converts legacy elements one to one, copying name, length, precision and scale. "list"
        /// and "struct" elements with Fields become list or struct nodes recursively. A "list"
        /// without Fields falls through to the table and becomes DT_TEXT, while a "struct" without
        /// Fields has no entry and gets no type. Zero values get defaults: DT_BYTES length 500,
        /// DT_NUMERIC precision 18 and scale 2, so an explicit scale of 0 also becomes 2.
        /// </summary>
        public static List<SchemaNode> ConvertLegacyElementsToSchemaNodes(List<LegacySchemaElement> elements)
        {
            List<SchemaNode> nodes = new List<SchemaNode>();

            foreach (LegacySchemaElement le in elements)
            {
                SchemaNode node = new SchemaNode()
                {
                    name = le.Name,
                    length = le.Length,
                    precision = le.Precision,
                    scale = le.Scale
                };

                string legacyType = le.Type?.ToLower();

                if (legacyType == "list" && le.Fields != null)
                {
                    node.list = ConvertLegacyElementsToSchemaNodes(le.Fields);
                }
                else if (legacyType == "struct" && le.Fields != null)
                {
                    node.fields = ConvertLegacyElementsToSchemaNodes(le.Fields);
                }
                else
                {
                    if (legacyType != null && legacyTypes.TryGetValue(legacyType, out DataType dataType))
                    {
                        node.type = dataType.ToString();

                        if (node.type == DataType.DT_BYTES.ToString() && node.length == 0)
                            node.length = 500;

                        if (node.type == DataType.DT_NUMERIC.ToString())
                        {
                            if (node.precision == 0)
                                node.precision = 18;

                            if (node.scale == 0)
                                node.scale = 2;
                        }
                    }
                }

                nodes.Add(node);
            }

            return nodes;
        }

        /// <summary>
        /// Returns the first file of a specification: null gives an empty string, a pipe-separated
        /// list recurses on its first segment, a wildcard gives its first match or an empty string
        /// when nothing matches, and any other text is returned as is.
        /// </summary>
        public static string GetFirstFile(string multipleFiles)
        {
            if (multipleFiles == null)
                return string.Empty;

            if (multipleFiles.Contains(Const.FilesTreePipeSeparator))
            {
                string[] files = multipleFiles.Split('|');
                if (files.Length > 0)
                {
                    return GetFirstFile(files[0]);
                }
            }
            else if (Utils.IsWildcard(multipleFiles))
            {
                foreach (string file in Utils.GetFilesWildcard(multipleFiles))
                {
                    return file;
                }
            }
            else
                return multipleFiles;

            return string.Empty;
        }

        /// <summary>
        /// Lazily yields every file in a specification, expanding each pipe-separated segment
        /// recursively and each wildcard to its matches; a plain path is yielded unchanged.
        /// </summary>
        public static IEnumerable<string> GetAllFiles(string multipleFiles)
        {
            if (multipleFiles.Contains(Const.FilesTreePipeSeparator))
            {
                string[] files = multipleFiles.Split('|');
                foreach (string file in files)
                {
                    foreach (string item in GetAllFiles(file))
                        yield return item;
                }
            }
            else if (Utils.IsWildcard(multipleFiles))
            {
                foreach (string file in Utils.GetFilesWildcard(multipleFiles))
                    yield return file;
            }
            else
                yield return multipleFiles;
        }

        /// <summary>
        /// Opens streams for a pipe-separated or wildcard specification and returns null for a
        /// plain single path, leaving the caller to open that one itself. All streams are opened
        /// before returning and belong to the caller to dispose. A wildcard with no matches gives
        /// an empty list, not null.
        /// </summary>
        public static IEnumerable<FileStream> GetEnumerableMultipleFiles(string multipleFiles)
        {
            // 1. check if there are multiple files
            if (multipleFiles.Contains(Const.FilesTreePipeSeparator))
            {
                List<FileStream> files = new List<FileStream>();

                foreach (string file in multipleFiles.Split('|'))
                {
                    IEnumerable<FileStream> moreFiles = GetEnumerableMultipleFiles(file);

                    // Null from the recursive call means the segment is a plain path, so it is
                    // opened here.
                    if (moreFiles == null)
                        files.Add(File.OpenRead(file));
                    else
                        files.AddRange(moreFiles);
                }

                return files;
            }

            // 2. check if there is wildcard in the file path
            if (Utils.IsWildcard(multipleFiles))
            {
                List<FileStream> files = new List<FileStream>();

                foreach (string file in Utils.GetFilesWildcard(multipleFiles))
                    files.Add(File.OpenRead(file));

                return files;
            }

            return null;
        }

        /// <summary>
        /// Walks the parts of the sanitized name from the schema root, finding or creating one node
        /// per part and reshaping existing nodes to fit: a part followed by a list marker becomes a
        /// list, the last part a leaf, others structs. The schema root must have fields or list
        /// set, because children are read from one of them without a null check.
        /// </summary>
        public static void AddColumnToSchema(SchemaNode schema, bool skipStructInList, string name, string dataType, int length, int precision, int scale)
        {
            string sanitizedName = SanitizeInputName(name);

            string[] nestedName = sanitizedName.Split('.');

            SchemaNode parentNode = schema;
            for (int i = 0; i < nestedName.Length; i++)
            {
                //ignore the extra levels in a nested input
                string part = nestedName[i];
                // List marker parts only shape the previous node and create no node of their own.
                if (part == Const.InputNodeSubSeparator)
                    continue;

                bool isList = false;
                // A part is a list when the next part is the marker; because the test requires i +
                // 1 < Length - 1, a marker in the last position is never considered. Example:
                // parts [orders, marker, id] give i = 0, 1 < 2, so "orders" becomes a list.
                if (i + 1 < nestedName.Length - 1)
                {
                    isList = nestedName[i + 1] == Const.InputNodeSubSeparator;
                }

                bool isLeaf = i == nestedName.Length - 1;

                // Children are read from fields when set, otherwise from list.
                List<SchemaNode> fields = parentNode.fields ?? parentNode.list;

                SchemaNode node = fields.FirstOrDefault(k => k.name == part);

                // node may be on an embedded list (only one node of the type of the parent is considered)
                if (skipStructInList && parentNode.list != null && parentNode.list.Count > 0 && parentNode.list[0].fields != null && parentNode.list[0].name == parentNode.name)
                {
                    // find if next parts match this structure
                    for (int j = i + 1; j < nestedName.Length; j++)
                    {
                        // When the parent list holds a struct named like the parent and a list
                        // marker appears later in the name, the lookup moves into that struct's
                        // fields, so the node lands inside it.
                        if (nestedName[j] == Const.InputNodeSubSeparator)
                        {
                            fields = parentNode.list[0].fields;
                            node = fields.FirstOrDefault(k => k.name == part);
                            break;
                        }
                    }
                }

                // node doesn't exist
                if (node == null)
                {
                    // A new node gets the column's type attributes only at the last part; earlier
                    // parts become a list or a struct.
                    node = new SchemaNode { name = part };

                    if (isLeaf)
                    {
                        node.type = dataType;
                        node.length = length;
                        node.precision = precision;
                        node.scale = scale;
                    }
                    else if (isList)
                    {
                        node.list = new List<SchemaNode>();
                    }
                    else
                    {
                        node.fields = new List<SchemaNode>();
                    }

                    fields.Add(node);
                }
                // node exists but it's not a list
                else if (isList)
                {
                    // An existing leaf or struct becomes a list, and its type attributes are
                    // cleared; existing fields are kept.
                    if (node.list == null)
                    {
                        node.list = new List<SchemaNode>();
                        node.type = string.Empty;
                        node.length = 0;
                        node.precision = 0;
                        node.scale = 0;
                    }
                }
                // node exists and is a leaf or has more embedded fields
                else if (isLeaf)
                {
                    // in case node is in a list and we are not skipping the struct in a list
                    // try to see if the parent has a struct
                    if (skipStructInList && node.fields != null)
                    {
                        // With skipStructInList, the leaf is added inside an existing struct of
                        // the same name; otherwise an existing node at the last part is left
                        // unchanged.
                        SchemaNode childNode = new SchemaNode
                        {
                            name = part,
                            type = dataType,
                            length = length,
                            precision = precision,
                            scale = scale,
                        };

                        node.fields.Add(childNode);
                    }
                }
                // node is a leaf or has a list but we need a struct
                else if (node.fields == null)
                {
                    // An existing leaf or list must become a struct; with skipStructInList, a node
                    // constructed from the existing one becomes its first field.
                    if (skipStructInList)
                    {
                        SchemaNode newChildNode = new SchemaNode(node);
                        node.fields = new List<SchemaNode> { newChildNode };
                    }
                    else
                    {
                        node.fields = new List<SchemaNode>();
                    }

                    node.type = string.Empty;
                    node.length = 0;
                    node.precision = 0;
                    node.scale = 0;
                }

                // Descend so the next part is resolved among this node's children.
                parentNode = node;
            }
        }

        /// <summary>
        /// Replacements run in this order, so the ".." replacement sees text already rewritten by
        /// the first two; AddColumnToSchema then splits the result on '.'.
        /// </summary>
        private static string SanitizeInputName(string name)
        {
            name = name.Replace(".", Const.InputNodeSeparator);
            name = name.Replace(Const.InputListAlternatePropertyName, Const.InputNodeSeparator);
            name = name.Replace("..", Const.InputNodeSubSeparator);

            return name;
        }
    }
}
