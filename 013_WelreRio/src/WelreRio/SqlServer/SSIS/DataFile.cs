/*
 * Builds and reads trees of named fields that carry nested records through an SSIS data flow. On
 * the input side, DataFileInputProcessor turns each buffer row into a DataFileRow shaped by schema
 * nodes, fills leaf fields from buffer columns matched by column name, then hangs the rows built
 * by its child processors under the field named by each child's last sub path.
 * DataFileMemoryCalculator sizes such a tree by summing a fixed byte count per value. On the
 * output side, DataFileOutputProcessor writes a row's non-list field values into the DataCache
 * dictionary handed to it by column name, then repeats this for each element of the matching list
 * field through its linked child processors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.MongoDb;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// One node of a record tree; Value may be a scalar, a List&lt;DataFileField&gt; for a nested
    /// object, a single DataFileRow, or a sequence of rows.
    /// </summary>
    public class DataFileField
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public string ColumnName { get; set; }
        public bool IsList { get; set; } = false; //if true, Value contains list of DataFileRows

        public DataFileField() { }

        /// <summary>
        /// Depth-first flattening: fields flagged IsList are skipped, row values contribute only
        /// their own fields, and every other field is added and then, if it holds a field list,
        /// followed by its children. Example: [a=1, b=[c=2], L flagged IsList] gives a, b, c.
        /// </summary>
        public static List<DataFileField> GetFlatDataFields(IEnumerable<DataFileField> dataFields)
        {
            var result = new List<DataFileField>();

            foreach (var field in dataFields)
            {
                if (field.IsList)
                    continue;
                else if (field.Value is IEnumerable<DataFileRow>)
                {
                    // The rows themselves are not added, only the fields inside each row.
                    foreach (DataFileRow row in (field.Value as IEnumerable<DataFileRow>))
                        result.AddRange(GetFlatDataFields(row.DataFields));
                    continue;
                }
                else if (field.Value is DataFileRow)
                    result.AddRange(GetFlatDataFields((field.Value as DataFileRow).DataFields));
                else
                {
                    // Scalars, nulls and nested-object fields all land here, so the result holds
                    // object fields as well as leaves.
                    result.Add(field);
                    if (field.Value is IEnumerable<DataFileField>)
                        result.AddRange(GetFlatDataFields((field.Value as IEnumerable<DataFileField>)));
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first field flagged IsList with the given name, or null. The search descends
        /// only into fields whose Value is a single DataFileRow; nested field lists are not
        /// searched.
        /// </summary>
        public static DataFileField GetListField(IEnumerable<DataFileField> dataFields, string name)
        {
            foreach (var field in dataFields)
            {
                if (field.IsList)
                {
                    if (field.Name == name)
                        return field;

                    continue;
                }

                var row = field.Value as DataFileRow;
                if (row == null)
                    continue;

                var listField = GetListField(row.DataFields, name);
                if (listField != null)
                    return listField;
            }

            return null;
        }
    }

    /// <summary>
    /// Input side of the composite record build; one processor per path, with child processors for
    /// the immediate sub paths.
    /// </summary>
    internal sealed class DataFileInputProcessor : CompositeInputProcessor
    {
        private List<DestinationColumnInfo> m_bufferColumnsMap;
        private readonly CompositePath m_path;
        // Sub path is last path element here
        private readonly string m_childSubPath;
        private List<SchemaNode> m_schemaNodes;


        public DataFileInputProcessor(CompositePath path, List<DestinationColumnInfo> bufferColumnsMap, List<SchemaNode> schemaNodes)
        {
            m_path = path;
            // Sub path is last path element here
            m_childSubPath = path.LastSubPath;
            m_bufferColumnsMap = bufferColumnsMap;

            m_schemaNodes = schemaNodes;
        }

        /// <summary>
        /// The cast throws InvalidCastException if the other processor is of another type.
        /// </summary>
        protected override bool IsParentOf(CompositeProcessor otherProcessor)
        {
            var otherMongoDbProcessor = (DataFileInputProcessor)otherProcessor;
            return m_path.IsImmediatePredecessorOf(otherMongoDbProcessor.m_path);
        }

        /// <summary>
        /// Builds this level's row from the buffer, then asks each child for its rows and stores
        /// them as the value of the matching field. A dotted sub path such as "a.b" is walked
        /// segment by segment: find "a", require its Value to be a List&lt;DataFileField&gt;, then
        /// find "b" inside it. If any step is missing, that child's rows are dropped.
        /// </summary>
        protected override object BuildRecord(PipelineBuffer current)
        {
            var parentDataFileRow = FillBufferedData(current);

            foreach (DataFileInputProcessor childProcessor in m_children)
            {
                // The cast throws if a child returns anything other than a DataFileRow array.
                var childDataFileRows = (DataFileRow[])childProcessor.BuildCompositeRecords();

                if (childDataFileRows != null)
                {
                    // SingleOrDefault throws if two fields at this level share the name.
                    var curField = parentDataFileRow.DataFields.SingleOrDefault(field => field.Name == childProcessor.m_childSubPath);

                    if (curField == null)
                    {
                        string[] subPath = childProcessor.m_childSubPath.Split(new string[] { "." }, StringSplitOptions.None);

                        // A one-segment name with no direct match leaves curField null, so those
                        // rows are dropped.
                        if (subPath.Length > 1)
                        {
                            var tmpFields = parentDataFileRow.DataFields;

                            for (int i = 0; i < subPath.Length; i++)
                            {
                                if (tmpFields==null)
                                {
                                    curField = null;
                                    break;
                                }

                                curField = tmpFields.SingleOrDefault(field => field.Name == subPath[i]);

                                if (curField == null)
                                    break;

                                if (i < subPath.Length - 1)
                                {
                                    // Every segment but the last must be a nested object; a scalar
                                    // or row value ends the walk with no match.
                                    tmpFields = curField.Value as List<DataFileField>;
                                    if (tmpFields == null)
                                    {
                                        curField = null;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (curField != null)
                    {
                        // Replaces whatever the field held, such as the field list built from the
                        // schema, with the child rows.
                        curField.Value = childDataFileRows.ToList();
                    }
                }
            }

            return parentDataFileRow;
        }

        /// <summary>
        /// A fresh field tree is built from the schema for every buffer row, so no value carries
        /// over from the previous row. Fields without a matching buffer column keep their initial
        /// value: null for scalars, a field list for objects.
        /// </summary>
        private DataFileRow FillBufferedData(PipelineBuffer current)
        {
            var result = new DataFileRow()
            {
                DataFields = CreateDataFields(m_schemaNodes)
            };

            foreach (var field in DataFileField.GetFlatDataFields(result.DataFields))
            {
                // Linear search per field; a duplicated column name in the map makes
                // SingleOrDefault throw.
                var bufferColumn = m_bufferColumnsMap.SingleOrDefault(d => d.ColumnName == field.ColumnName);
                if (bufferColumn!=null)
                    field.Value = GetValueFromBuffer(current, bufferColumn.BufferColumnIndex, bufferColumn.DataType);
            }

            return result;
        }

        /// <summary>
        /// Mirrors the schema tree: a node with fields (checked before list) gets a nested field
        /// list as its Value, other nodes get null. Null input returns null, which is how scalar
        /// leaves end up with a null Value.
        /// </summary>
        private List<DataFileField> CreateDataFields(List<SchemaNode> schemaNodes)
        {
            if (schemaNodes == null)
                return null;

            var fields = new List<DataFileField>();

            foreach (var schemaNode in schemaNodes)
            {
                fields.Add(new DataFileField()
                {
                    Name = schemaNode.name,
                    Value = CreateDataFields(schemaNode.fields ?? schemaNode.list), //object/list or scalar property
                    ColumnName = BaseFileHelper.GetColumnName(schemaNode, false)
                });
            }

            return fields;
        }

        /// <summary>
        /// Converts one buffer cell to a CLR value by SSIS type; DBNull, DT_NULL and DT_EMPTY give
        /// null, and unlisted types throw with a formatted message.
        /// </summary>
        static internal object GetValueFromBuffer(PipelineBuffer pipelineBuffer, int bufferColumnIndex, DataType dataType)
        {
            if (pipelineBuffer.IsDbNull(bufferColumnIndex))
                return null;

            switch (dataType)
            {
                case DataType.DT_BOOL:
                    return Convert.ToBoolean(pipelineBuffer[bufferColumnIndex]);
                case DataType.DT_DATE:
                case DataType.DT_FILETIME:
                case DataType.DT_DBTIMESTAMP:
                case DataType.DT_DBTIMESTAMP2:
                    return pipelineBuffer.GetDateTime(bufferColumnIndex);
                case DataType.DT_DBTIMESTAMPOFFSET:
                    return pipelineBuffer.GetDateTimeOffset(bufferColumnIndex);
                case DataType.DT_DBDATE:
                    return pipelineBuffer.GetDate(bufferColumnIndex);
                case DataType.DT_GUID:
                    // Returned as text, so the memory calculator counts a GUID as a 36-character
                    // string, 72 bytes, not 16.
                    return pipelineBuffer.GetGuid(bufferColumnIndex).ToString();
                case DataType.DT_IMAGE:
                    // Reads the whole blob from offset 0.
                    return pipelineBuffer.GetBlobData(bufferColumnIndex, 0, (int)pipelineBuffer.GetBlobLength(bufferColumnIndex));
                case DataType.DT_BYTES:
                    return pipelineBuffer.GetBytes(bufferColumnIndex);
                case DataType.DT_NULL:
                case DataType.DT_EMPTY:
                    return null;
                case DataType.DT_NUMERIC:
                case DataType.DT_CY:
                case DataType.DT_DECIMAL:
                    return Convert.ToDecimal(pipelineBuffer[bufferColumnIndex]);
                case DataType.DT_R4:
                    return Convert.ToSingle(pipelineBuffer[bufferColumnIndex]);
                case DataType.DT_R8:
                    return Convert.ToDouble(pipelineBuffer[bufferColumnIndex]);
                case DataType.DT_I1:
                    return Convert.ToSByte(pipelineBuffer[bufferColumnIndex]);
                case DataType.DT_I2:
                    return Convert.ToInt16(pipelineBuffer[bufferColumnIndex]);
                case DataType.DT_I4:
                    return Convert.ToInt32(pipelineBuffer[bufferColumnIndex]);
                case DataType.DT_I8:
                    return Convert.ToInt64(pipelineBuffer[bufferColumnIndex]);
                case DataType.DT_UI1:
                    return Convert.ToByte(pipelineBuffer[bufferColumnIndex]);
                case DataType.DT_UI2:
                    return Convert.ToUInt16(pipelineBuffer[bufferColumnIndex]);
                case DataType.DT_UI4:
                    return Convert.ToUInt32(pipelineBuffer[bufferColumnIndex]);
                case DataType.DT_UI8:
                    return Convert.ToUInt64(pipelineBuffer[bufferColumnIndex]);
                case DataType.DT_STR:
                case DataType.DT_TEXT:
                case DataType.DT_WSTR:
                case DataType.DT_NTEXT:
                    // All four string types go through one helper using the invariant culture.
                    return GetColumnValueAsString(pipelineBuffer, bufferColumnIndex, CultureInfo.InvariantCulture);
                case DataType.DT_DBTIME:
                case DataType.DT_DBTIME2:
                    return pipelineBuffer.GetTime(bufferColumnIndex);

                default:
                    throw new Exception(string.Format(Res.Common.UnsupportedDataType_1P, dataType));
            }
        }

        /// <summary>
        /// Plain strings are returned as is, blob columns are read with GetString, and any other
        /// value is formatted with the provider.
        /// </summary>
        private static string GetColumnValueAsString(PipelineBuffer pipelineBuffer, int bufferColumnIndex, IFormatProvider provider)
        {
            var value = pipelineBuffer[bufferColumnIndex];

            switch (value)
            {
                case String str:
                    return str;
                case BlobColumn _:
                    return pipelineBuffer.GetString(bufferColumnIndex);
            }
            return Convert.ToString(value, provider);
        }
    }

    /// <summary>
    /// Estimates a row tree's in-memory size from raw value widths only; no object or collection
    /// overhead is counted.
    /// </summary>
    internal sealed class DataFileMemoryCalculator
    {
        public static long CalculateValueSize(DataFileRow value)
        {
            return GetPropertiesObjectSizeTotal(value.DataFields);
        }

        /// <summary>
        /// Returns 0 for null, a fixed width for primitives and date/time types, and length-based
        /// sizes for strings and byte arrays, recursing into field lists and row sequences.
        /// Example: fields int 5, "abc" and null give 4 + 6 + 0 = 10.
        /// </summary>
        public static long CalculateObjectSize(object value)
        {
            if (value == null)
                return 0;

            switch (value)
            {
                case bool valueBool:
                    return 1;
                case byte valueByte:
                    return 1;
                case sbyte valueSbyte:
                    return 1;

                case short valueShort:
                    return 2;
                case ushort valueUshort:
                    return 2;
                case char valueChar:
                    return 2;

                case uint valueUint:
                    return 4;
                case int valueInt:
                    return 4;
                case float valueFloat:
                    return 4;

                case ulong valueUlong:
                    return 8;
                case long valueLong:
                    return 8;
                case double valueLongDouble:
                    return 8;
                case TimeSpan valueTimeSpan:
                    return 8;
                case DateTime valueDateTime:
                    return 8;
                case DateTimeOffset valueDateTimeOffset:
                    return 8;

                case decimal valueDecimal:
                    return 16;
                case Guid valueGuid:
                    return 16;

                case string valueString:
                    // Two bytes per UTF-16 character, so "abc" counts 6.
                    return valueString.Length * 2;
                case byte[] valueByteArray:
                    return valueByteArray.Length;

                // A lone DataFileRow value matches neither this case nor the next and reaches the
                // default.
                case IEnumerable<DataFileField> dataFileFieldEnumerable:
                    return GetPropertiesObjectSizeTotal(dataFileFieldEnumerable);

                case IEnumerable<DataFileRow> dataFileRowEnumerable:
                    {
                        long result = 0;

                        foreach (var dataFileRow in dataFileRowEnumerable)
                            result += GetPropertiesObjectSizeTotal(dataFileRow.DataFields);

                        return result;
                    }

                default:
                    // Any other value type, DataFileRowGroup for instance, throws here.
                    throw new NotSupportedException();
            }
        }

        private static long GetPropertiesObjectSizeTotal(IEnumerable<DataFileField> properties)
        {
            long result = 0;

            foreach (var property in properties)
                result += CalculateObjectSize(property.Value);

            return result;
        }
    }

    /// <summary>
    /// Output side: one processor per output path, linked into a tree by AddChildReference instead
    /// of by IsParentOf.
    /// </summary>
    internal class DataFileOutputProcessor : CompositeOutputProcessor, IDataFileOutputProcessor
    {
        /// <summary>
        /// Column names lying directly under this level's namespace; they are removed from the
        /// cache before each record load.
        /// </summary>
        private readonly List<string> clearCacheColumns = new List<string>();
        /// <summary>
        /// Path items joined with a trailing dot each, or empty when there is no path.
        /// </summary>
        private string curNameSpace;
        /// <summary>
        /// Only checked for null here; while null, LoadRecordDataInCache does nothing.
        /// </summary>
        private List<string> usedColumnsOwnLevel;
        private CompositePath path;
        /// <summary>
        /// First column key ending in "$", set by SetDataCache.
        /// </summary>
        private string listSchemaName;

        /// <summary>
        /// Entry point for a top-level record; the base class drives the walk into children.
        /// </summary>
        public virtual void OutputRootRecord(object value)
        {
            OutputRecordWithChildren(value);
        }

        protected override bool IsParentOf(CompositeProcessor otherProcessor)
        {
            // Always throws; parent links come from AddChildReference and CreateChildNodes.
            throw new InvalidOperationException(Res.Common.BsonOutputProcessorInternalErrorCallingIsParentOf);
        }

        /// <summary>
        /// Finds the list field named by the last element of this processor's path in the given row
        /// and outputs each element with its own children; a missing list outputs nothing. The
        /// value must be a DataFileRow or the cast throws.
        /// </summary>
        protected override void OutputChildRecords(object value)
        {
            var listField = DataFileField.GetListField(((DataFileRow)value).DataFields, Path.LastSubPath);

            if (listField == null)
                return;

            foreach (var record in (System.Collections.IEnumerable)listField.Value)
                OutputRecordWithChildren(record);
        }

        /// <summary>
        /// Requires SetUsedColumnsOwnLevel to have been given a list; otherwise no values are
        /// cached for this level.
        /// </summary>
        protected override void LoadRecordDataInCache(object value)
        {
            if (usedColumnsOwnLevel == null)
                return;
            // Remove any existign child item data from cache. 
            // Otherwise scanerios like
            // A[B[],B[]] will no work, because cached values from B[] are not removed.
            RemovePriorLevelValuesFromCache();

            LoadValueInCacheRecursive(((DataFileRow)value).DataFields);
            if (listSchemaName != null)
                DataCache[listSchemaName] = string.Empty;
        }

        /// <summary>
        /// Writes only the given level, skipping IsList fields; a nested object's field list is
        /// stored as one value under its column name. Existing keys are overwritten, so a later
        /// field with the same ColumnName wins.
        /// </summary>
        private void LoadValueInCacheRecursive(IEnumerable<DataFileField> set)
        {
            foreach (var child in set)
            {
                if (child.IsList)
                    continue;
                DataCache[child.ColumnName] = child.Value;
            }
        }     

        private void RemovePriorLevelValuesFromCache()
        {
            foreach (string columnName in clearCacheColumns)
                DataCache.Remove(columnName);
        }

        /// <summary>
        /// Adopts the given dictionary as this processor's cache and keeps the first m_colsMap key
        /// ending in "$" in Hashtable enumeration order, which is unspecified; with no such key
        /// listSchemaName keeps its value.
        /// </summary>
        public void SetDataCache(Dictionary<string, object> dataCache)
        {
            DataCache = dataCache;
            string splitter = "$";
            foreach (string key in m_colsMap.Keys)
            {
                if (key.EndsWith(splitter))
                {
                    listSchemaName = key;
                    break;
                }
            }
        }

        public Dictionary<string, object> GetDataCache()
        {
            return DataCache;
        }

        /// <summary>
        /// Stores columns, buffer, output and path, then precomputes the namespace prefix and the
        /// columns to clear per record. Example: path items A, B give prefix "A.B.", so "A.B.x" is
        /// cleared but "A.B.x.y" is not.
        /// </summary>
        public void InitOutputProcessor(
                                          IDTSOutput100 output,
                                          PipelineBuffer buffer,
                                          System.Collections.Hashtable colsMap,
                                          CompositePath path)
        {
            SetColumns(colsMap);
            SetBuffer(buffer);
            SetOutput(output);
            this.path = path;
            curNameSpace = GetCurrentNameSpacePrefix();
            if (!String.IsNullOrWhiteSpace(curNameSpace))
            {
                string fixedPrefix = FixPrefixForClearCache(curNameSpace);
                foreach (System.Collections.DictionaryEntry col in m_colsMap)
                {
                    string columnName = (string)col.Key;
                    // No further dot after the prefix means the column belongs to this level and
                    // not to a deeper one.
                    if (columnName.StartsWith(fixedPrefix) && !columnName.Substring(fixedPrefix.Length).Contains("."))
                    {
                        clearCacheColumns.Add(columnName);
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites array markers in the prefix before it is matched against column names; a prefix
        /// without brackets passes through unchanged.
        /// </summary>
        private static string FixPrefixForClearCache(string prefix)
        {
            return prefix.Replace("[]", "[0].").Replace("].", "[0].").Replace("[", "");
        }

        /// <summary>
        /// An empty result leaves clearCacheColumns empty in InitOutputProcessor.
        /// </summary>
        private string GetCurrentNameSpacePrefix()
        {
            string result = String.Empty;
            if (path == null) return result;
            foreach (string item in path.Items)
                result = result + item + ".";
            return result;
        }

        public CompositePath Path
        {
            get { return path; }
        }

        /// <summary>
        /// Creates one processor per array output, of this processor's runtime type, so that type
        /// needs a public parameterless constructor for Activator. The returned processors are not
        /// linked to each other or to this one; CreateChildNodes does that.
        /// </summary>
        public List<IDataFileOutputProcessor> PrepareArrayOutputProcessors(
                                                                           int[] bufferColumnIndices,
                                                                           PipelineBuffer[] removeDuplicateBinding,
                                                                           List<int> listColumsIndeces,
                                                                           System.Collections.Hashtable colsMap,
                                                                           List<ArrayOutput> recordSets,
                                                                           String tableName)
        {
            List<IDataFileOutputProcessor> returnProcessors = new List<IDataFileOutputProcessor>();
            foreach (ArrayOutput arrayOut in recordSets)
            {
                IDataFileOutputProcessor tmpProcessor = (IDataFileOutputProcessor)Activator
                                                                                      .CreateInstance(this.GetType());
                tmpProcessor.InitOutputProcessor(
                                                    arrayOut.Output,
                                                    arrayOut.Buffer,
                                                    ((System.Collections.Hashtable)colsMap[arrayOut.Output.Name]),
                                                    arrayOut.Path);

                returnProcessors.Add(tmpProcessor);
            }
            return returnProcessors;
        }

        public string GetOwnColumnNamesPrefix()
        {
            return curNameSpace;
        }

        public void SetUsedColumnsOwnLevel(List<string> usedColumnNames)
        {
            usedColumnsOwnLevel = usedColumnNames;
        }

        /// <summary>
        /// Sets the child's parent and appends it by copying m_children into a new array one
        /// larger. Only DataFileOutputProcessor instances pass the cast.
        /// </summary>
        public void AddChildReference(IDataFileOutputProcessor processor)
        {
            var castedProcessor = (DataFileOutputProcessor)processor;
            castedProcessor.m_parent = this;
            var tmpList = new List<CompositeProcessor>(m_children);

            tmpList.Add(castedProcessor);
            m_children = tmpList.ToArray();
        }

        /// <summary>
        /// Links each node's processor to its child nodes' processors, depth first.
        /// </summary>
        public static void AddChildrenReferencesRecursive(OutputProcessorNode node)
        {
            foreach (OutputProcessorNode child in node.ChildNodes)
            {
                node.Processor.AddChildReference(child.Processor);
                AddChildrenReferencesRecursive(child);
            }
        }

        /// <summary>
        /// Builds the node tree from the given processors, attaches each first-level node as a
        /// child of this processor, then links deeper levels; null input does nothing.
        /// </summary>
        public void CreateChildNodes(IEnumerable<IDataFileOutputProcessor> items)
        {
            if (items == null) return;
            OutputProcessorBuilder builder = new OutputProcessorBuilder(items);
            foreach (OutputProcessorNode node in builder.FirstLevelNodes)
            {
                AddChildReference(node.Processor);
                OutputProcessorNode.AddChildrenReferencesRecursive(node);
            }
        }

    }

    /// <summary>
    /// One record; DataFields starts as an empty list, but the setter accepts null, which
    /// CreateDataFields returns for a null schema.
    /// </summary>
    public class DataFileRow
    {
        private List<DataFileField> m_properties = new List<DataFileField>();

        public DataFileRow() { }

        public List<DataFileField> DataFields
        {
            get { return m_properties; }
            set { m_properties = value; }
        }

        private string _listName;
        public string ListName
        {
            get { return _listName; }
            set { _listName = value; }
        }
    }

    /// <summary>
    /// Holds a sequence of rows as one unit.
    /// </summary>
    public class DataFileRowGroup
    {
        private IEnumerable<DataFileRow> _rows;

        public DataFileRowGroup() { }

        public IEnumerable<DataFileRow> DataRows
        {
            get { return _rows; }
            set { _rows = value; }
        }
    }
}
