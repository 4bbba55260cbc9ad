/*
 * Reads Avro data files and turns each record into a DataFileRow tree, and extracts a schema for
 * the component's columns. Input can be a schema variable (schema only), a single file, a stream
 * loaded from a task variable, or a set of files or streams. For a set, a background task decodes
 * files in parallel into blocks of rows, and the enumerating thread yields them as they arrive.
 * The parallel workers share the union suffix cache, which is guarded by a lock.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Avro;
using Avro.File;
using Avro.Generic;
using MongoDB.Bson;

namespace WelreRio.SqlServer.SSIS
{
  internal sealed class AvroFileReader : IDataFileReader
  {
    /// <summary>
    /// Rows per block handed from a worker to the consumer; each enqueued block releases the
    /// semaphore once.
    /// </summary>
    private const int DataBlockSize = 1000;

    private readonly string avroLocation;
    private readonly string sourceTaskVariable;
    private readonly string schemaVariable;
    private readonly int parallelism;
    private readonly ComponentHelper componentHelper;
    private readonly IDataFileHelper dataFileHelper;
    private readonly CultureInfo cultureInfo;
    /// <summary>
    /// Caches, per column name, whether a union column gets a type suffix; shared by all parallel
    /// workers, so it is only accessed under a lock.
    /// </summary>
    private Dictionary<string, bool> fieldMap = new Dictionary<string, bool>();

    public AvroFileReader(string avroLocation, ComponentHelper componentHelper, IDataFileHelper dataFileHelper, int lcid)
    {
      this.avroLocation = avroLocation;
      this.componentHelper = componentHelper;
      this.dataFileHelper = dataFileHelper;
      this.cultureInfo = new CultureInfo(lcid);
      this.sourceTaskVariable = componentHelper.GetPropertyAsString("SourceTaskVariable", string.Empty);
      this.schemaVariable = componentHelper.GetPropertyAsString("SchemaVariable", string.Empty);
      // Defaults to 1, which makes Parallel.ForEach process the streams one at a time.
      this.parallelism = componentHelper.GetPropertyValue<int>("Parallelism", 1);
    }

    /// <summary>
    /// Only the first file of the location is checked: it is opened and its header schema read, and
    /// any exception during this counts as a wrong format.
    /// </summary>
    public bool IsFileInCorrectFormat()
    {
      if (!this.FileExists())
        return false;
      try
      {
        using (Stream stream = (Stream) System.IO.File.OpenRead(this.GetFirstFile()))
        {
          using (IFileReader<object> fileReader = DataFileReader<object>.OpenReader(stream, false))
            fileReader.GetSchema();
        }
      }
      catch
      {
        return false;
      }
      return true;
    }

    public List<SchemaNode> ExtractSchemaNodes()
    {
      // An explicit schema variable takes priority, and no file or stream is opened at all.
      if (!string.IsNullOrWhiteSpace(this.schemaVariable))
        return this.dataFileHelper.ExtractSchemaNodes(this.schemaVariable);
      Stream inputStream;
      if (string.IsNullOrEmpty(this.sourceTaskVariable))
      {
        if (this.FileExists())
          inputStream = (Stream) System.IO.File.OpenRead(this.GetFirstFile());
        else
          return new List<SchemaNode>();
      }
      else
        inputStream = this.componentHelper.LoadStream(this.sourceTaskVariable, true, 65001);
      List<SchemaNode> schemaNodeList;
      using (IFileReader<object> fileReader = DataFileReader<object>.OpenReader(inputStream, false))
      {
        // The top-level Avro schema must be a record; the cast throws for any other root type.
        schemaNodeList = AvroFileHelper.ConvertRecordSchemaToSchemaNodes((RecordSchema) fileReader.GetSchema());
        SchemaNode.SetParent(schemaNodeList);
      }
      inputStream.Dispose();
      return schemaNodeList;
    }

    private bool FileExists()
    {
      return System.IO.File.Exists(this.GetFirstFile());
    }

    public IEnumerable<DataFileRow> ReadData()
    {
      // With no file and no source variable, one empty row is yielded instead of nothing.
      if (!this.FileExists() && string.IsNullOrEmpty(this.sourceTaskVariable))
      {
        yield return new DataFileRow();
      }
      else
      {
        System.Collections.IEnumerable files = null;
        if (!string.IsNullOrEmpty(this.sourceTaskVariable))
          files = this.componentHelper.GetEnumerableVariable(this.sourceTaskVariable);
        // A variable that yields no enumerable falls back to the multi-file set built from the
        // location; null from both means a single stream.
        if (files == null)
          files = BaseFileHelper.GetEnumerableMultipleFiles(this.avroLocation);
        if (files == null)
        {
          Stream sourceStream;
          if (string.IsNullOrEmpty(this.sourceTaskVariable))
            sourceStream = (Stream) System.IO.File.OpenRead(this.avroLocation);
          else
            sourceStream = this.componentHelper.LoadStream(this.sourceTaskVariable, true, 65001);
          using (sourceStream)
          {
            using (IFileReader<object> reader = DataFileReader<object>.OpenReader(sourceStream))
            {
              while (reader.HasNext())
              {
                yield return this.ConvertRecordToDataFileRow((GenericRecord) reader.Next(), string.Empty);
              }
            }
          }
        }
        else
        {
          var streamContexts = Utils.GetStreamContexts(files);

          var queue = new ConcurrentQueue<List<DataFileRow>>();
          var semaphore = new SemaphoreSlim(0);

          // Set in the worker's finally block, so it becomes true after either success or failure.
          var completed = false;

          var task = System.Threading.Tasks.Task.Run(() =>
          {
            try
            {
              Parallel.ForEach(streamContexts, new ParallelOptions() { MaxDegreeOfParallelism = parallelism }, sc =>
              {
                componentHelper.ReportProcessStream(sc.FileName);

                using (sc.Stream)
                {
                  using (IFileReader<object> reader = DataFileReader<object>.OpenReader(sc.Stream))
                  {
                    var list = new List<DataFileRow>(DataBlockSize);
                    while (reader.HasNext())
                    {
                      list.Add(ConvertRecordToDataFileRow((GenericRecord)reader.Next(), string.Empty));
                      if (list.Count == DataBlockSize)
                      {
                        queue.Enqueue(list);
                        semaphore.Release();
                        list = new List<DataFileRow>(DataBlockSize);
                      }
                    }
                    if (list.Count > 0)
                    {
                      queue.Enqueue(list);
                      semaphore.Release();
                    }
                  }
                }

                sc.OriginalStream.Dispose();
              });
            }
            finally
            {
              completed = true;
              // This extra release wakes the consumer after the last block so it can notice
              // completion, even if no rows were produced.
              semaphore.Release();
            }
          });

          while (true)
          {
            semaphore.Wait();
            // One wake-up may drain several blocks, and later wake-ups then find an empty queue
            // and just recheck completion.
            while (queue.TryDequeue(out var dr))
            {
              foreach (var dataFileRow in dr)
              {
                yield return dataFileRow;
              }
            }
            // Blocks enqueued before completed was set are drained first, because the loop only
            // exits once the queue is empty.
            if (completed && queue.IsEmpty)
            {
              // Rethrows any exception raised by Parallel.ForEach, so a failing file surfaces here
              // after all delivered rows have been yielded.
              task.GetAwaiter().GetResult();
              break;
            }
          }

        }
      }
    }

    /// <summary>
    /// Builds one row from a record, prefixing column names with keyPrefix. Nested records are
    /// flattened into this row. Arrays become child rows. Example: field addr (record with city)
    /// gives ColumnName "addr.city" with Name "city", and field tags (string array) gives
    /// ColumnName "tags/" with Name "tags" and one child row per item.
    /// </summary>
    private DataFileRow ConvertRecordToDataFileRow(GenericRecord record, string keyPrefix)
    {
      DataFileRow row = new DataFileRow();
      foreach (Avro.Field field in record.Schema.Fields)
      {
        string name = field.Name;
        string columnName;
        object rawValue = record[field.Name];
        bool isList = false;
        object fieldValue;
        switch (field.Schema.Tag)
        {
          case Schema.Type.Array:
            columnName = keyPrefix + name + "/";
            var recordChildren = new List<DataFileRow>();
            object[] items = (object[])rawValue;
            // An empty array yields an empty child list; only the first item's type decides
            // whether items are records or simple values.
            if (items.Length != 0)
            {
              if (items[0] is GenericRecord)
              {
                foreach (GenericRecord record2 in items)
                {
                  recordChildren.Add(ConvertRecordToDataFileRow(record2, columnName));
                }
              }
              else
              {
                foreach (object value in items)
                {
                  DataFileRow simpleListItem = new DataFileRow();
                  // Each simple item becomes a one-field row whose column is the array column plus
                  // the shared dummy name.
                  simpleListItem.DataFields.Add(new DataFileField { Name = name, Value = value, ColumnName = columnName + Utils.DUMMY_COLUMN_NAME });
                  recordChildren.Add(simpleListItem);
                }
              }
            }
            fieldValue = recordChildren;
            isList = true;
            break;
          case Schema.Type.Record:
            {
              columnName = keyPrefix + name + ".";
              DataFileRow nestedRow = ConvertRecordToDataFileRow((GenericRecord)record[field.Name], columnName);
              //clean up names
              foreach (var nf in nestedRow.DataFields)
                nf.Name = nf.ColumnName.EndsWith("/") ? GetLastPart(nf.ColumnName) : nf.Name;
              row.DataFields.AddRange(nestedRow.DataFields);
              // The nested fields were already added to this row, so the common add at the end is
              // skipped.
              continue;
            }
          case Schema.Type.Map:
            {
              columnName = keyPrefix + name;
              Dictionary<string, object> dictionary = (Dictionary<string, object>)rawValue;
              // Keys are copied to an array first because the loop assigns to the dictionary,
              // which would break a live key enumeration.
              foreach (string key in dictionary.Keys.ToArray())
              {
                bool successful;
                object jsonValueContainsSystemObject = GetJsonValueContainsSystemObject(dictionary[key], out successful);
                if (successful)
                  dictionary[key] = jsonValueContainsSystemObject;
              }
              // The map is emitted as one indented JSON string, after its non-JSON values were
              // turned into strings above.
              fieldValue = dictionary.ToJson(new MongoDB.Bson.IO.JsonWriterSettings { NewLineChars = Environment.NewLine, Indent = true, IndentChars = "  ", OutputMode = MongoDB.Bson.IO.JsonOutputMode.Strict });
              break;
            }
          case Schema.Type.Union:
            // A null union value adds no field at all to the row.
            if (rawValue == null)
              continue;
            columnName = keyPrefix + name;
            bool IsSuffixNeeded = this.IsSuffixNeeded(columnName, field);
            fieldValue = ConvertUnionValue(rawValue);
            // Example: union column price holding a double becomes "price_double" when the schema
            // requires suffixes.
            if(IsSuffixNeeded)
              columnName += UnionValueToSuffix(fieldValue);
            break;
          case Schema.Type.Enumeration:
            columnName = keyPrefix + name;
            fieldValue = ((GenericEnum)rawValue).Value;
            break;
          case Schema.Type.Fixed:
            columnName = keyPrefix + name;
            fieldValue = ((GenericFixed)rawValue).Value;
            break;
          case Schema.Type.Logical:
            {
              columnName = keyPrefix + name;
              Avro.Util.LogicalType logicalType = ((LogicalSchema)field.Schema).LogicalType;
              if (logicalType != null)
              {
                if (logicalType is Avro.Util.TimestampMillisecond || logicalType is Avro.Util.TimestampMicrosecond)
                {
                  // The DateTimeOffset takes its offset from the decoded DateTime's Kind.
                  fieldValue = new DateTimeOffset((DateTime)rawValue);
                  break;
                }
                else if (logicalType is Avro.Util.Decimal)
                {
                  fieldValue = AvroDecimal.ToDecimal((AvroDecimal)rawValue);
                  break;
                }
              }
              // Logical types other than timestamps and decimal, or a missing logical type, pass
              // the raw value through.
              fieldValue = rawValue;
              break;
            }
          default:
            columnName = keyPrefix + name;
            fieldValue = rawValue;
            break;
        }

        // For array columns the name is the last "/"-separated part, e.g. "addr.lines/" gives
        // "addr.lines"; other columns keep the field name.
        row.DataFields.Add(new DataFileField { Name = columnName.EndsWith("/") ? GetLastPart(columnName) : name, Value = fieldValue, ColumnName = columnName, IsList = isList });
      }
      return row;
    }

    private static object ConvertUnionValue(object obj)
    {
      switch (obj)
      {
        // Only UTC values with a non-midnight time become DateTimeOffset, so a UTC midnight keeps
        // the "_dateTime" suffix rather than "_dateTimeOffset".
        case DateTime dt when dt.Kind == DateTimeKind.Utc && dt.TimeOfDay != TimeSpan.Zero:
          return new DateTimeOffset(dt);
        case AvroDecimal ad:
          return AvroDecimal.ToDecimal(ad);
      }
      return obj;
    }

    /// <summary>
    /// Converts map values that have no JSON form into strings, e.g. DateTime to round-trip "o"
    /// format and decimals using the configured culture.
    /// </summary>
    private object GetJsonValueContainsSystemObject(object obj, out bool successful)
    {
      successful = true;
      return obj switch
      {
        DateTime dt => dt.ToString("o"),
        TimeSpan ts => ts.ToString(),
        AvroDecimal ad => AvroDecimal.ToDecimal(ad).ToString(cultureInfo),
        byte[] ba => BitConverter.ToString(ba),
        GenericEnum e => e.Value,
        _ => (successful = false) ? string.Empty : obj
      };
    }

    private static string GetLastPart(string columnName)
    {
      // Empty parts are dropped, so "a/b/" yields "b".
      string[] arr = columnName.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
      return arr[arr.Length - 1];
    }

    private bool IsSuffixNeeded(string columnName, Avro.Field field)
    {
      bool suffixNeeded;
      lock (fieldMap)
      {
        // The first record seen for a column decides its suffix rule, and later records reuse it.
        if (fieldMap.TryGetValue(columnName, out suffixNeeded))
          return suffixNeeded;
        int nullUnionIndex;
        bool isValidUnion;
        suffixNeeded = AvroFileHelper.IsSuffixNeededForUnionField((UnionSchema)field.Schema, out nullUnionIndex, out isValidUnion);
        fieldMap[columnName] = suffixNeeded;
        return suffixNeeded;
      }
    }

    /// <summary>
    /// Values of any unlisted type get no suffix.
    /// </summary>
    private static string UnionValueToSuffix(object obj)
    {
      return obj switch
      {
        bool _ => "_bool",
        int _ => "_int",
        long _ => "_long",
        float _ => "_float",
        double _ => "_double",
        decimal _ => "_decimal",
        DateTime _ => "_dateTime",
        DateTimeOffset _ => "_dateTimeOffset",
        TimeSpan _ => "_timeSpan",
        byte[] _ => "_bytes",
        string _ => "_string",
        _ => string.Empty
      };
    }

    private string GetFirstFile()
    {
      return BaseFileHelper.GetFirstFile(this.avroLocation);
    }
  }
}
