/*
 * Reads Parquet data for an SSIS source component, turning each Parquet row into a DataFileRow of
 * named DataFileFields. The input is a single file or stream, or many files taken from an
 * enumerable variable or a wildcard path. The schema comes from a schema-source variable when one
 * is named, and otherwise from the first matching file or the path variable's stream.
 * SchemedColumnName turns that schema into the short column names used for projection and output.
 * Row groups are read column by column, optionally in batches, converted to rows and then walked
 * recursively: struct fields are flattened into their parent row, while lists and maps become
 * nested row sequences. With many files, a background task reads them in parallel and hands
 * 1000-row chunks to the caller through a concurrent queue and a semaphore.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Parquet;
using Parquet.Data;
using Parquet.Rows;
using Parquet.Schema;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WelreRio.SqlServer.SSIS
{
    #region ParquetFileReader

    /// <summary>
    /// Implements plain row reading, direct buffer reading (delegated to ParquetDirectBufferReader)
    /// and column projection through SetMappedColumns.
    /// </summary>
    internal sealed class ParquetFileReader : IDataFileReader, IDataFileDirectBufferReader, IDataFileColumnProjectionReader
    {
        private readonly string _filePath;
        private readonly string _filePathVariableName;
        private readonly string _schemaSourceVariableName;
        private readonly int _parallelism;
        private readonly int _maxRowsPerRead;
        private readonly List<SchemaNode> _schemaNodes;
        private readonly ComponentHelper _componentHelper;
        private readonly IDataFileHelper _dataFileHelper;
        private readonly SchemedColumnName _schemedColumnName;

        private readonly bool _enableFileNameColumn;
        /// <summary>
        /// Stays null until SetMappedColumns is called; null means every data field in the file is
        /// read.
        /// </summary>
        private HashSet<string> _mappedColumns;


        public ParquetFileReader(string filePath, ComponentHelper componentHelper, IDataFileHelper dataFileHelper)
        {
            _filePath = filePath;
            _componentHelper = componentHelper;
            _dataFileHelper = dataFileHelper;
            _filePathVariableName = componentHelper.GetPropertyAsString("FilePathVariable", string.Empty);
            _schemaSourceVariableName = componentHelper.GetPropertyAsString("SchemaSourceVariable", string.Empty);
            // Caps how many files the multiple-file path reads at once; the default is one.
            _parallelism = componentHelper.GetPropertyValue("Parallelism", 1);
            // Zero, the default, reads each row group in one pass; a positive value splits row
            // groups into batches of that many rows.
            _maxRowsPerRead = componentHelper.GetPropertyValue("MaxRowsPerRead", 0);
            // Must run after the path and schema-source variable names and the helpers are
            // assigned, because ExtractSchemaNodes reads them.
            _schemaNodes = ExtractSchemaNodes();
            _schemedColumnName = new SchemedColumnName(_schemaNodes);
            IDTSOutput100 out1 = componentHelper.GetOutput(false);
            // The stream file name is attached to rows only when the output already defines that
            // column.
            _enableFileNameColumn = ExtensionMethods.FindByName(out1.OutputColumnCollection, Res.BigQueryExportHelper.ColumnNameStreamFileName) != null;
        }


        /// <summary>
        /// Tries sources in order: the schema-source variable, then the first file matching the
        /// path (when no path variable is set), then the stream loaded from the path variable.
        /// Returns an empty list when there is no such file, so the schema can be defined later.
        /// </summary>
        public List<SchemaNode> ExtractSchemaNodes()
        {
            if (!string.IsNullOrWhiteSpace(_schemaSourceVariableName))
                return _dataFileHelper.ExtractSchemaNodes(_schemaSourceVariableName);

            // For Schema detection use first file from match:
            Stream stream;
            if (string.IsNullOrEmpty(_filePathVariableName))
            {
                if (IsFileFound())
                    stream = File.OpenRead(GetFilePath());
                else
                    return new List<SchemaNode>(); // If file is not available yet could be subsequently defined
            }
            else
                stream = Utils.GetSeekableStream(_componentHelper.LoadStream(_filePathVariableName, true, 65001));

            ParquetOptions parquetOptions = new ParquetOptions
            {
                TreatByteArrayAsString = true
            };
            List<SchemaNode> schemaNodes;
            // The async reader API is blocked on synchronously because this method and its callers
            // are synchronous.
            using (ParquetReader parquetReader = ParquetReader.CreateAsync(stream, parquetOptions, false).GetAwaiter().GetResult())
            {
                // A null error builder means schema problems are not collected here;
                // GetSchemaFieldsErrors is the method that reports them.
                schemaNodes = ParquetFileHelper.GetSchemaNodes(true, parquetReader.Schema.Fields, null);
                // Links each node to its parent before the list is handed to SchemedColumnName.
                SchemaNode.SetParent(schemaNodes);
            }
            stream.Dispose();
            return schemaNodes;
        }


        /// <summary>
        /// Validates the schema of the file and returns based on the recognized file format.
        /// </summary>
        /// <returns>Validate whether the schema is proper and in correct format.</returns>
        public string GetSchemaFieldsErrors()
        {
            // With a path variable the data exists only at runtime, so no errors are reported at
            // design time.
            if (!string.IsNullOrEmpty(_filePathVariableName))
                return string.Empty; // only available in runtime
            var sb = new System.Text.StringBuilder();
            // A missing file is not reported as a schema error here.
            if (!IsFileFound())
                return string.Empty;

            using (var stream = File.OpenRead(GetFilePath()))
            {
                ParquetOptions po = new ParquetOptions
                {
                    TreatByteArrayAsString = true
                };
                using (ParquetReader parquetReader = ParquetReader.CreateAsync(stream, po, false).GetAwaiter().GetResult())
                {
                    // Only the error text appended to the builder is used; the returned nodes are
                    // discarded.
                    List<SchemaNode> schemaNodes = ParquetFileHelper.GetSchemaNodes(true, parquetReader.Schema.Fields, sb);
                }
            }
            return sb.ToString();
        }

        public IEnumerable<DataFileRow> ReadData()
        {
            // With no file and no path variable, callers get exactly one row with no fields
            // instead of an empty sequence.
            if (!IsFileFound() && string.IsNullOrWhiteSpace(_filePathVariableName))
            {
                yield return new DataFileRow(); // StartFirstFileEmptySchema
            }
            else
            {
                ParquetOptions parquetOptions = new ParquetOptions
                {
                    TreatByteArrayAsString = true
                };
                // EnumerableVariable: by variable name
                IEnumerable enumerableVariable = null;
                if (!string.IsNullOrWhiteSpace(_filePathVariableName))
                    enumerableVariable = _componentHelper.GetEnumerableVariable(_filePathVariableName);

                // An enumerable variable takes precedence over wildcard expansion; when both give
                // null, the single-stream branch below runs.
                IEnumerable filePaths 
                    = enumerableVariable
                        ?? BaseFileHelper.GetEnumerableMultipleFiles(_filePath); // or list of files by wild-cards

                if (filePaths == null) // We need to read a single stream - by a variable or when neither EnumerableVariable or MultipleFiles is present and Read a single File, for backward compatibility
                {
                    // The stream comes from the path variable when one is set, otherwise from the
                    // literal file path.
                    var stream = !string.IsNullOrWhiteSpace(_filePathVariableName)
                                    ? _componentHelper.LoadStream(_filePathVariableName, true, 65001) // Read from stream
                                    : File.OpenRead(_filePath);

                    using (stream)
                    {
                        string streamFileName = null;
                        if (_enableFileNameColumn)
                            streamFileName = ComponentHelper.GetStreamFileName(stream);

                        // Passing false for ignoreMissingFields keeps nested list and map values
                        // as deferred sequences in this single-stream path.
                        using (Stream seekableStream = Utils.GetSeekableStream(stream))
                        foreach (DataFileRow dataFileRow in ReadData(seekableStream, parquetOptions, false, streamFileName))
                        {
                            yield return dataFileRow;
                        }
                    }
                }
                else
                {
                    // Multiple files reader.
                    var queue = new ConcurrentQueue<List<DataFileRow>>();
                    // Starts at zero, so the consumer blocks until a producer releases for a chunk
                    // or for completion.
                    var semaphore = new SemaphoreSlim(0);
                    var completed = false;

                    List<Utils.StreamContext> streamContexts = Utils.GetStreamContexts(filePaths, null);

                    var task = Task.Run(() =>
                    {
                        try
                        {
                            // Files are read concurrently, so chunks from different files may
                            // interleave in the output, while rows within one chunk keep file
                            // order.
                            Parallel.ForEach(streamContexts, new ParallelOptions { MaxDegreeOfParallelism = _parallelism }, streamContext =>
                            {
                                _componentHelper.ReportProcessStream(streamContext.FileName);
                                string streamFileName = null;
                                if (_enableFileNameColumn)
                                    streamFileName = streamContext.FileName;
                                using (streamContext.Stream)
                                {
                                    var chunk = new List<DataFileRow>(1000);
                                    // Passing true makes nested lists and maps be materialized
                                    // with ToList, so each queued row carries complete values.
                                    foreach (var r in ReadData(streamContext.Stream, parquetOptions, true, streamFileName))
                                    {
                                        chunk.Add(r);
                                        // A file of 2500 rows yields chunks of 1000, 1000 and then
                                        // 500 after the loop, with one Release for each.
                                        if (chunk.Count == 1000)
                                        {
                                            queue.Enqueue(chunk);
                                            semaphore.Release();
                                            chunk = new List<DataFileRow>(1000);
                                        }
                                    }
                                    if (chunk.Count > 0)
                                    {
                                        queue.Enqueue(chunk);
                                        semaphore.Release();
                                    }
                                }
                                // The wrapped stream is disposed by the using block; the
                                // underlying original stream is disposed separately here.
                                streamContext.OriginalStream.Dispose();
                            });
                        }
                        finally
                        {
                            // Runs even if a file fails, so the consumer always wakes once more
                            // and can exit the loop.
                            completed = true;
                            semaphore.Release();
                        }
                    });

                    while (true)
                    {
                        // Each wake drains every chunk queued so far; extra releases for chunks
                        // that were already drained just lead to an empty pass.
                        semaphore.Wait();
                        while (queue.TryDequeue(out var list))
                        foreach(var r in list)
                            yield return r;
                        // The loop ends only after the producer has finished and nothing is left,
                        // so chunks enqueued just before completion are still yielded.
                        if (completed && queue.IsEmpty /* just in case */)
                            break;
                    }
                    // Surfaces any exception thrown inside the parallel loop once the consumer
                    // loop has ended.
                    task.GetAwaiter().GetResult();
                }
            }
        }

        public void ReadDirectBuffer(PipelineBuffer buffer, IDTSOutput100 output, Hashtable outputCols,
            Action<int> readComplete, Action<OutputWriteException, Dictionary<string, object>> errorOccurred)
        {
            // Parallelism above one only produces a warning; the direct buffer reader is not given
            // this setting.
            if (_parallelism > 1) // Not supported in DirectBuffer
                _componentHelper.FireWarning(Res.ParquetSource.NotSupportedParallelReading);

            var reader = new ParquetDirectBufferReader(
                _filePath, _filePathVariableName, 
                _componentHelper, _schemaNodes, _maxRowsPerRead);
            reader.ReadDirectBuffer(buffer, output, outputCols, readComplete, errorOccurred);
        }

        public void SetMappedColumns(IEnumerable<string> mappedColumns)
        {
            // Names are matched exactly and case-sensitively against the short names produced by
            // SchemedColumnName.
            _mappedColumns = new HashSet<string>(mappedColumns, StringComparer.Ordinal);
        }

        private IEnumerable<DataFileRow> ReadData(Stream stream, ParquetOptions parquetOptions, bool ignoreMissingFields, string streamFileName)
        {
            using (ParquetReader parquetReader = ParquetReader.CreateAsync(stream, parquetOptions, true).GetAwaiter().GetResult())
            {
                var sb = new System.Text.StringBuilder();
                // Each file's schema is checked; any reported error text aborts reading that file
                // with an exception.
                var snl = ParquetFileHelper.GetSchemaNodes(true, parquetReader.Schema.Fields, sb);
                string err = sb.ToString();
                if (!string.IsNullOrEmpty(err))
                {
                    throw new Exception(err);
                }
                // Applies the projection from SetMappedColumns, so unmapped columns are never read
                // from disk.
                var dataFields = GetMappedDataFields(parquetReader.Schema);
                for (int i = 0; i < parquetReader.RowGroupCount; i++)
                {
                    using (ParquetRowGroupReader groupReader = parquetReader.OpenRowGroupReader(i))
                    {
                        // With 2500 rows in a group and MaxRowsPerRead 1000, batches start at
                        // offsets 0, 1000 and 2000 and read 1000, 1000 and 500 rows.
                        long batchSize = _maxRowsPerRead == 0 ? groupReader.RowCount : _maxRowsPerRead;
                        long totalRows = 0;
                        while (totalRows < groupReader.RowCount)
                        {
                            // Math.Min trims the last batch to the rows left in the group; the
                            // result fits in int because it never exceeds batchSize or the
                            // remaining row count.
                            int rowCount = (int)Math.Min(batchSize, groupReader.RowCount - totalRows);
                            DataColumn[] columns = new DataColumn[dataFields.Count];
                            for (int j = 0; j < dataFields.Count; j++)
                            {
                                // With no batch limit, the whole column is read without an offset;
                                // otherwise only the current window is read.
                                columns[j] = _maxRowsPerRead == 0 
                                    ? groupReader.ReadColumnAsync(dataFields[j]).GetAwaiter().GetResult()
                                    : groupReader.ReadColumnAsync(dataFields[j], totalRows, rowCount).GetAwaiter().GetResult();
                            }
                            var rowsConverter = new DataColumnsToRowsConverter(parquetReader.Schema, columns, rowCount);
                            var rows = rowsConverter.Convert();
                            IEnumerable<DataFileRow> dataFileRows = ReadData(rows, ignoreMissingFields, streamFileName);
                            foreach (DataFileRow row in dataFileRows)
                                yield return row;

                            // On the last batch this can go past RowCount (2000 + 1000 = 3000 >
                            // 2500), which ends the loop.
                            totalRows += batchSize;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares each field's short name, derived from its path, against the mapped set and
        /// keeps matches in schema order.
        /// </summary>
        private List<DataField> GetMappedDataFields(ParquetSchema schema)
        {
            DataField[] dataFields1 = schema.GetDataFields();
            if (_mappedColumns == null)
                return new List<DataField>(dataFields1);

            var dataFields = new List<DataField>();
            foreach (DataField dataField in dataFields1)
            {
                var fullName = _schemedColumnName.Get(SchemedColumnName.GetFullName(dataField.Path.ToString()));
                if (_mappedColumns.Contains(fullName))
                    dataFields.Add(dataField);
            }
            return dataFields;
        }

        /// <summary>
        /// Reads DataFileRow values enumerable based on the Row collection.
        /// </summary>
        private IEnumerable<DataFileRow> ReadData(IEnumerable<Row> rows, bool ignoreMissingFields, string streamFileName)
        {
            foreach (var parquetRow in rows)
                yield return ReadData(parquetRow, ignoreMissingFields, streamFileName);
        }

        /// <summary>
        /// Each value is taken by index from the row's values array, so it lines up with the schema
        /// field at the same position.
        /// </summary>
        private DataFileRow ReadData(Row parquetRow, bool ignoreMissingFields, string streamFileName)
        {
            var dataFileRow = new DataFileRow();
            for (var i = 0; i < parquetRow.Schema.Length; i++)
            {
                Field field = parquetRow.Schema[i];
                object value = ((object[])parquetRow.Values)[i];
                var dataField = GetDataField(dataFileRow, field, value, ignoreMissingFields); // recursive for complex
                // A struct comes back as a nested row whose fields are lifted into this row, so
                // struct members appear as top-level columns.
                if (dataField.Value is DataFileRow childRow)
                    dataFileRow.DataFields.AddRange(childRow.DataFields);
                else
                    dataFileRow.DataFields.Add(dataField);
            }

            // The file name column is appended after all data fields, and only when a file name
            // was supplied.
            if (streamFileName != null)
                dataFileRow.DataFields.Add(new DataFileField
                {
                    ColumnName = Res.BigQueryExportHelper.ColumnNameStreamFileName,
                    Name = Res.BigQueryExportHelper.ColumnNameStreamFileName,
                    Value = streamFileName
                });

            return dataFileRow;
        }

        /// <summary>
        /// Wraps each list element in its own single-field row, named from the list's item field.
        /// </summary>
        private IEnumerable<DataFileRow> ReadListData(
            DataField parentField, Array items, bool ignoreMissingFields)
        {
            foreach (var item in items)
            {
                var dataFileRow = new DataFileRow();
                dataFileRow.DataFields.Add(GetDataField(dataFileRow, parentField, item, ignoreMissingFields));
                yield return dataFileRow;
            }
        }

        /// <summary>
        /// Returns a DataFileField instance based on the Field and the Row value.
        /// </summary>
        private DataFileField GetDataField(DataFileRow parentRow, Field field, object value, bool ignoreMissingFields)
        {
            // The value is converted by field kind: lists and maps become row sequences, structs
            // become a nested row, and scalars go through ConvertDataValue.
            bool isArray = false;
            bool isMap = false;
            if (field is ListField listField)
            {
                // For a list of structs the items are cast to Row; for a list of scalars each
                // element goes through ReadListData.
                var items = (Array)value;
                switch (listField.Item)
                {
                    case StructField sf:
                        value = ReadData(Enumerable.Cast<Row>(items), ignoreMissingFields, null); 
                        break;
                    case DataField df:
                        value = ReadListData(df, items, ignoreMissingFields); 
                        break;
                    default: 
                        throw new Exception(string.Format(Res.ParquetSource.NotSupportedField_1P, field));
                }
                // Materializing is needed here because a deferred sequence would otherwise run
                // only when it is enumerated.
                if (ignoreMissingFields)
                    value = ((IEnumerable<DataFileRow>)value).ToList();
                isArray = true;
            }
            else if (field is StructField)
                value = ReadData((Row)value, ignoreMissingFields, null);
            else if (field is MapField)
            {
                // The map value is expected as a list of rows and is read like a list of structs.
                var items1 = (List<Row>)value;
                IEnumerable<DataFileRow> rows = ReadData(items1, ignoreMissingFields, null);
                value = ignoreMissingFields ? rows.ToList() : rows;
                isMap = true;
            }
            else // Read from the class if not in a list
                value = ConvertDataValue(field, value);

            string fullName = SchemedColumnName.GetFullName(field.Path.ToString());
            string shortName = _schemedColumnName.Get(fullName);
            var actualName = field.Name;
            // When the full path ends with ']', Name becomes the last dot segment of the short
            // name, for example 'c' for 'a.b.c'.
            if (isArray && fullName.EndsWith("]"))
                actualName = GetOriginalField(shortName);
            // Map entries whose path ends with '.value' get the same last-segment name.
            if (isMap && fullName.EndsWith(".value"))
                actualName = GetOriginalField(shortName);
            return new DataFileField
            {
                Value = value,
                ColumnName = shortName, // full path or [list]
                Name = actualName, // single Name for error redirect
                IsList = isArray | isMap
            }; 
        }

        private string GetFilePath()
        {
            return BaseFileHelper.GetFirstFile(_filePath); // in case of *.parquet will find
        }

        /// <summary>
        /// Converts the data into the provided field value.
        /// </summary>
        public static object ConvertDataValue(Field field, object value)
        {
            object dataValue;
            // UTC-adjusted timestamps are wrapped in a DateTimeOffset whose offset follows the
            // DateTime's Kind; null stays null and other date formats pass through unchanged.
            if (field is DateTimeDataField dtf)
            {
                if (dtf.DateTimeFormat == DateTimeFormat.Timestamp && dtf.IsAdjustedToUTC)
                    dataValue = value == null ? null : (object)new DateTimeOffset((DateTime)value);
                else
                    dataValue = value;
            }
            else if (field is DataField)
            {
                // With TreatByteArrayAsString every byte array arrives as a string; when no
                // converted type is declared it is turned back into its UTF-8 bytes.
                if (value is string stringValue
                    && field.SchemaElement?.ConvertedType == null) // bytes are read as strings
                {
                    // The string is encoded back with UTF-8, the encoding it was decoded with.
                    var dataV = System.Text.Encoding.UTF8.GetBytes(stringValue);
                    dataValue = dataV;
                }
                else
                    dataValue = value;
            }
            else
                throw new Exception(string.Format(Res.ParquetSource.NotSupportedField_1P, field));
            // Fields that are neither date-time nor data fields throw before reaching this point,
            // so only scalar values are returned here.
            return dataValue;
        }

        /// <summary>
        /// Returns the text after the last dot, or the whole string when it has no dot.
        /// </summary>
        private static string GetOriginalField(string fullName)
        {
            var parts = fullName.Split(new[] { "." }, StringSplitOptions.None);
            return parts[parts.Length - 1];
        }

        /// <summary>
        /// Validates whether the file exists.
        /// </summary>
        /// <returns>True or false depending on whether the file exists.</returns>
        private bool IsFileFound()
        {
            // Only the first file matching the path is checked, so a wildcard with at least one
            // match counts as found.
            var filePath = GetFilePath();
            return File.Exists(filePath);
        }

        /// <summary>
        /// Validates whether the file is in a Parquet format.
        /// </summary>
        /// <returns>True or false depending on whether the file is in a Parquet format.</returns>
        public bool IsFileInCorrectFormat()
        {
            if (!IsFileFound())
                return false;

            ParquetOptions parquetOptions = new ParquetOptions 
            { 
                TreatByteArrayAsString = true
            };

            // Any exception while opening the file, creating the reader or listing its data fields
            // makes the method return false.
            try
            {
                // The stream is opened on the first matching file, the same one the existence
                // check uses.
                using (Stream stream = File.OpenRead(GetFilePath()))
                using (ParquetReader parquetReader = ParquetReader.CreateAsync(stream, parquetOptions, true).GetAwaiter().GetResult())
                {
                    parquetReader.Schema.GetDataFields();
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

    }
    #endregion
}
