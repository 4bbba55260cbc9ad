/*
 * Writes DataFileRowGroups to an Avro container file using a record schema parsed from JSON. The
 * writer and its output are created lazily on the first WriteData call. Output goes to the
 * configured location, to a path in a string variable, or to a pipe stream stored into an object
 * variable. Each row's fields are matched by name to schema fields and converted recursively into
 * GenericRecords; Dispose flushes and closes the writer and stream.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using Avro;
using Avro.File;
using Avro.Generic;
using Avro.Util;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
  sealed class AvroFileWriter : IDataFileWriter
  {
    private readonly string location;
    private DataFileWriter<GenericRecord> dataFileWriter;
    private Stream outputStream;
    private readonly RecordSchema recordSchema;
    private readonly string destinationTaskVariable;
    private readonly AvroDestination.CodecType codecType;
    private readonly ComponentHelper componentHelper;

    public AvroFileWriter(string location, string jsonSchema, ComponentHelper componentHelper)
    {
      this.location = location;
      this.recordSchema = AvroFileHelper.GetAvroSchema(jsonSchema);
      this.componentHelper = componentHelper;
      this.destinationTaskVariable = this.componentHelper.GetPropertyAsString(DataFileConsts.DestinationVariableProperty, string.Empty);
      this.codecType = this.componentHelper.GetPropertyValue<AvroDestination.CodecType>("CodecType", AvroDestination.CodecType.None);
    }

    public void WriteData(DataFileRowGroup dataFileRowGroup)
    {
      // The output target is resolved only once, on the first group; later calls reuse the same
      // writer.
      CreateWriterIfNeeded();
      foreach (GenericRecord r in ConvertRows(new List<DataFileRow>(dataFileRowGroup.DataRows), recordSchema))
        dataFileWriter.Append(r);
    }

    private GenericRecord[] ConvertRows(List<DataFileRow> rows, RecordSchema recordSchema)
    {
      GenericRecord[] records = new GenericRecord[rows.Count];
      for (int i = 0; i < rows.Count; i++)
      {
        DataFileRow dataFileRow = rows[i];
        GenericRecord genericRecord = new GenericRecord(recordSchema);
        AddChildPropertyRecursive(dataFileRow.DataFields, recordSchema, genericRecord);
        records[i] = genericRecord;
      }
      return records;
    }

    private void AddChildPropertyRecursive(List<DataFileField> dataFields, RecordSchema parentRecordSchema, GenericRecord parentRecord)
    {
      foreach (DataFileField je in dataFields)
      {
        string name = je.Name;
        // Each field name must exist in the schema; the lookup goes by name, so field order in the
        // row does not matter.
        Schema sh = parentRecordSchema[name].Schema;
        if (sh.Tag == Schema.Type.Array)
        {
          List<DataFileRow> children = je.Value as List<DataFileRow>;
          // An array field without a child row list is written as an empty array.
          if (children == null)
          {
            parentRecord.Add(name, new GenericRecord[] { });
          }
          else
          {
            Schema valueSchema = ((ArraySchema)sh).ItemSchema;
            if ((valueSchema as RecordSchema) != null)
            {
              GenericRecord[] records = ConvertRows(children, (RecordSchema)valueSchema);
              parentRecord.Add(name, records);
            }
            else
            {
              object[] records = new object[children.Count];
              for (int i = 0; i < children.Count; i++)
              {
                DataFileRow dataFileRow = children[i];
                // For simple item types, each child row carries its value in its first field, as
                // the reader produces them.
                records[i] = GetValue(dataFileRow.DataFields[0], valueSchema);
              }
              parentRecord.Add(name, records);
            }
          }
          continue;
        }
        if (sh.Tag == Schema.Type.Record)
        {
          // A nested record field must carry its child fields as a list, and it is built
          // recursively against the nested schema.
          List<DataFileField> childDataFields = (List<DataFileField>)je.Value;
          RecordSchema recordSchema = (RecordSchema)sh;

          GenericRecord genericRecord = new GenericRecord(recordSchema);
          AddChildPropertyRecursive(childDataFields, recordSchema, genericRecord);
          parentRecord.Add(name, genericRecord);
        }
        else
        {
          object value = GetValue(je, sh);
          parentRecord.Add(name, value);
        }
      }
    }

    private object GetValue(DataFileField je, Schema valueSchema)
    {
      object value = je.Value;
      if (valueSchema.Tag == Schema.Type.Logical)
      {
        LogicalSchema logicalSchema = (LogicalSchema)valueSchema;
        LogicalType logicalType = logicalSchema.LogicalType;
        if (logicalType != null)
        {
          //Converting the value to what expected by Avro
          if (logicalType is Avro.Util.TimestampMillisecond || logicalType is Avro.Util.TimestampMicrosecond)
            value = ((DateTimeOffset)value).UtcDateTime;
          else if (logicalType is Avro.Util.Decimal)
          {
            SqlDecimal sqlDecimalValue = new SqlDecimal((decimal)value);
            byte scale = GetScale(logicalSchema);
            // The decimal is rescaled to the schema's scale without rounding, e.g. 12.5 with scale
            // 3 becomes 12.500, and 1.2345 with scale 2 is truncated to 1.23.
            value = sqlDecimalValue.Scale == scale
              ? (new AvroDecimal((decimal)value))//value is AvroDecimal
              : (new AvroDecimal(SqlDecimal.AdjustScale(sqlDecimalValue, scale - sqlDecimalValue.Scale, false).Value));//value is AvroDecimal
          }
        }
      }
      return value;
    }

    Dictionary<LogicalSchema, byte> logicalSchemaScaleCache = new Dictionary<LogicalSchema, byte>();
    /// <summary>
    /// Reads the "scale" property of a decimal schema, defaulting to 0 when it is absent, and
    /// caches the result per schema.
    /// </summary>
    private byte GetScale(LogicalSchema sh)
    {
      if (logicalSchemaScaleCache.TryGetValue(sh, out byte value))
        return value;

      byte scale = default;
      string scaleText = sh.GetProperty("scale");
      if (scaleText != null)
      {
        scale = Convert.ToByte(scaleText);
      }
      logicalSchemaScaleCache[sh] = scale;
      return scale;
    }

    /// <summary>
    /// The Avro writer is disposed before the stream it writes to.
    /// </summary>
    public void Dispose()
    {
      Utils.FlushStream(outputStream);
      dataFileWriter?.Dispose();
      outputStream?.Dispose();
    }

    private void CreateWriterIfNeeded()
    {
      if (dataFileWriter != null) return;
      string filePath = string.Empty;
      if (!String.IsNullOrEmpty(destinationTaskVariable))
      {
        object variable = componentHelper.GetVariableAndType(destinationTaskVariable, out TypeCode tc);
        switch (tc)
        {
          case TypeCode.Object:
            Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariables100 vars = null;
            // The variable is locked for write, and the finally block unlocks it even if creating
            // or assigning the stream fails.
            componentHelper.GetVariableDispenser().LockOneForWrite(destinationTaskVariable, ref vars);
            try
            {
              Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariable100 var = vars[destinationTaskVariable];
              outputStream = new PipeStreamEx { CanFlush = false };//<=FALSE or <= exception after second encoder call with the stream
              ((PipeStreamEx)outputStream).Name = (var as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100).Description;
              // The pipe stream itself is stored in the variable, so the downstream consumer reads
              // from it rather than from a file.
              var.Value = outputStream;
            }
            finally { vars.Unlock(); }
            break;
          case TypeCode.String:
            filePath = variable.ToString();
            break;
          default:
            // Variable types other than object or string are rejected.
            throw new Exception(string.Format(Res.Common.UnhandledType_1P, tc));
        }
      }
      else
        filePath = this.location;
      // A pipe stream from an object variable takes precedence; otherwise a file path is used.
      if (outputStream == null && !string.IsNullOrEmpty(filePath))
      {
        string files1Location = System.IO.Directory.GetParent(filePath)?.FullName ?? string.Empty;
        if (!System.IO.Directory.Exists(files1Location))
          System.IO.Directory.CreateDirectory(files1Location);
        // FileMode.Create overwrites any existing file, after the parent directory has been
        // created if it was missing.
        outputStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
      }
      dataFileWriter = (DataFileWriter<GenericRecord>)DataFileWriter<GenericRecord>.OpenWriter(new GenericDatumWriter<GenericRecord>(recordSchema), outputStream, GetCodec(this.codecType));
    }

    /// <summary>
    /// CodecType.None, or any unmatched value, writes uncompressed blocks with the null codec.
    /// </summary>
    private static Codec GetCodec(AvroDestination.CodecType codecType)
    {
      switch (codecType)
      {
        case AvroDestination.CodecType.Deflate:
          return Codec.CreateCodec(Codec.Type.Deflate);
        case AvroDestination.CodecType.Snappy:
          return Codec.CreateCodec(Codec.Type.Snappy);
        case AvroDestination.CodecType.Zstd:
          return Codec.CreateCodec(Codec.Type.Zstandard);
        default:
          return Codec.CreateCodec(Codec.Type.Null);
      }
    }
  }
}
