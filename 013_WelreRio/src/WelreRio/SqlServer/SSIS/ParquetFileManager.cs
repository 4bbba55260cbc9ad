/*
 * Writes Parquet data either to a file on disk or to a pipe stream stored in an SSIS package
 * variable, and can start a new output after each flush. The constructor reads the destination,
 * compression and encoding settings from component properties. InitializeWriter lazily opens the
 * target stream and the writer. WriteTable and WriteFlatColumns each add one row group, and Flush
 * closes everything and advances a file counter so that the next initialization writes a numbered
 * file. InitializeWriter must run before any write, because the write methods use the writer and
 * stream directly.
 */
using Parquet;
using Parquet.Rows;
using Parquet.Schema;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ParquetFileManager : IDisposable
    {
        private readonly string targetFilePath;
        private ParquetWriter parquetWriter;
        private Stream targetStream;
        private readonly ParquetSchema parquetSchema;
        private readonly ComponentHelper helper;
        private readonly string storageVariableName;
        private readonly CompressionMethod compressionMethod;
        private readonly CompressionLevel compressionLevel;
        private readonly bool useDictionaryEncoding;
        private readonly bool useDeltaBinaryPackedEncoding;
        /// <summary>
        /// Counts the calls to Flush. Once it is above zero and no suffix is given, file names gain
        /// "_N", so data.parquet becomes data_1.parquet after the first flush.
        /// </summary>
        private int fileIndex;

        public ParquetFileManager(string targetFilePath, ParquetSchema parquetSchema, ComponentHelper helper)
        {
            this.targetFilePath = targetFilePath;
            this.parquetSchema = parquetSchema;
            this.helper = helper;
            // An empty name means no variable is used, and InitializeWriter falls back to
            // targetFilePath.
            this.storageVariableName = helper.GetPropertyAsString(DataFileConsts.DestinationVariableProperty, string.Empty);
            this.compressionMethod = helper.GetPropertyValue("CompressionMethod", CompressionMethod.Snappy);
            this.compressionLevel = helper.GetPropertyValue("CompressionLevel", CompressionLevel.Optimal);
            this.useDictionaryEncoding = helper.GetPropertyValue("UseDictionaryEncoding", true);
            this.useDeltaBinaryPackedEncoding = helper.GetPropertyValue("UseDeltaBinaryPackedEncoding", true);
        }

        public void InitializeWriter() => InitializeWriter(null);

        public void InitializeWriter(string suffix)
        {
            // Repeated calls do nothing until Flush clears the writer, so callers may call this
            // before every batch.
            if (this.parquetWriter != null) return;

            string filePath = string.Empty;

            if (!string.IsNullOrEmpty(storageVariableName))
            {
                object value = helper.GetVariableAndType(storageVariableName, out TypeCode code);
                switch(code)
                {
                    // An object variable is locked for writing and receives a new PipeStreamEx
                    // named after its description, so whoever reads the variable gets the stream.
                    // The finally block releases the lock even if the assignment throws.
                    case TypeCode.Object:
                        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariables100 variables = null;
                        helper.GetVariableDispenser().LockOneForWrite(storageVariableName, ref variables);
                        try
                        {
                            var variable = variables[storageVariableName];
                            targetStream = new PipeStreamEx() { CanFlush = false, Name = ((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)variable).Description };
                            variable.Value = targetStream;
                        }
                        finally
                        {
                            variables.Unlock();
                        }
                        break;

                    // A string variable supplies the output path and overrides targetFilePath.
                    case TypeCode.String:
                        filePath = value.ToString();
                        break;

                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, code));
                }
            }
            else
            {
                filePath = targetFilePath;
            }

            // When a pipe stream was set, filePath stays empty, so no file is opened.
            if (targetStream == null && !string.IsNullOrEmpty(filePath))
            {
                var directoryName = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrWhiteSpace(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }

                string fullFilePath = filePath;
                // A suffix takes precedence over fileIndex: C:\out\data.parquet with suffix
                // "_part2" becomes C:\out\data_part2.parquet.
                if (suffix != null)
                    fullFilePath = Path.Combine(directoryName ?? string.Empty, Path.GetFileNameWithoutExtension(filePath) + suffix + Path.GetExtension(filePath));
                else if (fileIndex > 0)
                    fullFilePath = Path.Combine(directoryName ?? string.Empty, $"{Path.GetFileNameWithoutExtension(filePath)}_{fileIndex}{Path.GetExtension(filePath)}");

                // Only suffixed names are rejected when the file already exists. Plain and indexed
                // names are overwritten by FileMode.Create.
                if (suffix != null && File.Exists(fullFilePath))
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, Res.ParquetDestination.OutputSplitFileAlreadyExists, fullFilePath));
                targetStream = new FileStream(fullFilePath, FileMode.Create, FileAccess.Write, FileShare.None);
            }

            ParquetOptions options = new ParquetOptions()
            {
                UseDictionaryEncoding = useDictionaryEncoding,
                UseDeltaBinaryPackedEncoding = useDeltaBinaryPackedEncoding
            };

            // create the writer
            parquetWriter = ParquetWriter.CreateAsync(parquetSchema, targetStream, options, false).GetAwaiter().GetResult();
            // Compression is set after creation and applies to the row groups written afterwards.
            parquetWriter.CompressionMethod = compressionMethod;
            parquetWriter.CompressionLevel = compressionLevel;
        }

        public void Flush()
        {
            // The writer is disposed before the stream so that its closing Parquet metadata still
            // reaches an open stream.
            Utils.FlushStream(targetStream);

            parquetWriter?.Dispose();
            parquetWriter = null;

            targetStream?.Dispose();
            targetStream = null;

            // The counter is incremented even when nothing was open, so calling Dispose after
            // Flush advances it again.
            fileIndex++;
        }

        public void WriteTable(Table table)
        {
            // Each call produces exactly one row group, which is finished when the row-group
            // writer is disposed and before the stream is flushed.
            using (var rowGroupWriter = parquetWriter.CreateRowGroup())
            {
                rowGroupWriter.WriteAsync(table).GetAwaiter().GetResult();
            }
            targetStream.Flush();
        }

        public void WriteFlatColumns(List<FlatColumnBuffer> columns)
        {
            using (var rowGroupWriter = parquetWriter.CreateRowGroup())
            {
                foreach (FlatColumnBuffer columnBuffer in columns)
                {
                    // Columns are written in list order. Each buffer is cleared right after its
                    // column is written so it can be refilled for the next row group.
                    rowGroupWriter.WriteColumnAsync(columnBuffer.CreateDataColumn()).GetAwaiter().GetResult();
                    columnBuffer.Clear();
                }
            }
            targetStream.Flush();
        }

        /// <summary>
        /// Disposing closes the current writer and stream through Flush.
        /// </summary>
        public void Dispose()
        {
            this.Flush();
        }
    }
}
