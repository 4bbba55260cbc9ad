/*
 * Streams rows from an SSIS pipeline buffer into a PostgreSQL table through a binary COPY command.
 * Init reads the destination's first input, records each column's buffer index, SSIS type and
 * external name, and builds the COPY statement. Reset opens an import, either through pgcon or by
 * reflection on the destination connection's BeginBinaryImport, and caches invokers for the
 * writer. Process writes rows, then completes the import and, in batch mode, closes it, so a
 * batched caller needs Reset again before the next Process. Dispose closes any importer and
 * releases the writer and connection.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using Npgsql;
using System.Reflection;
using WelreRio.PostgreSQL;

namespace WelreRio.SqlServer.SSIS
{
    sealed class PgsqlDataWriter : IDisposable, IBatchReader
    {
        DatabaseDestination destination;
        private DbConnection sqlcon;
        Connection pgcon;
        /// <summary>
        /// Null means one import spans the whole rowset; a value caps the rows written per Process
        /// call, and each call then completes and closes its own import.
        /// </summary>
        int? batchSize;

        /// <summary>
        /// Rows written since the last Reset; ProcessBufferRows stops once this reaches batchSize.
        /// </summary>
        int rowsWritten = 0;
        string insertSql;

        IDisposable writer;
        /// <summary>
        /// Holds the invoker for the writer's StartRow, called once per row on the reflection path.
        /// </summary>
        ReflectionFastCall.FastInvokeHandler writerWriteValue;
        /// <summary>
        /// The Write overload whose second parameter is a string; it is closed per runtime value
        /// type and cached in the dictionary below.
        /// </summary>
        MethodInfo writerWriteValueMi;
        ReflectionFastCall.FastInvokeHandler writerWriteValueNull;
        Dictionary<Type, ReflectionFastCall.FastInvokeHandler> writeValueMethodHandlerDic = new Dictionary<Type, ReflectionFastCall.FastInvokeHandler>();

        /// <summary>
        /// These three arrays run in parallel, indexed by input column position.
        /// </summary>
        int[] bufferColumnIndices;
        DataType[] bufferColumnTypes;
        string[] bufferColumnNames;

        /// <summary>
        /// Keyed by external column name and giving the target type name; every input column's name
        /// must be present, or the lookup in ProcessBufferRows throws.
        /// </summary>
        Dictionary<string, string> columnMappings;

        public PgsqlDataWriter(int? batchSize)
        {
            this.batchSize = batchSize;
        }

        public void Dispose()
        {
            // The importer is closed before the writer is disposed, and failures are ignored so
            // that disposal still goes on.
            if (pgcon != null)
            {
                try
                {
                    pgcon.CloseImporterRemote();
                }
                catch
                {
                }
            }

            if (writer != null)
            {
                writer.Dispose();
                writer = null;
            }

            if (pgcon != null)
            {
                try
                {
                    pgcon.Dispose();
                }
                catch
                {
                }
                // Clearing the field makes a second Dispose call skip this block.
                pgcon = null;
            }
        }

        /// <summary>
        /// Prepares object to import data
        /// </summary>
        public void Init(DatabaseDestination destination, string tableName, Dictionary<string, string> columnMappings)
        {
            this.destination = destination;
            sqlcon = destination.Connection;
            this.columnMappings = columnMappings;
            pgcon = PostrgeDatabaseCommands.TryGetPostgreSqlConnection(destination);

            IDTSInput100 input = destination.ComponentMetaData.InputCollection[0];

            int cnt = input.InputColumnCollection.Count;
            if (cnt == 0)
                throw new Exception(Res.DatabaseDestination.NoInputColumns);

            bufferColumnIndices = new int[cnt];
            bufferColumnTypes = new DataType[cnt];
            bufferColumnNames = new string[cnt];
            List<string> columns = new List<string>();
            for (int i = 0; i < cnt; i++)
            {
                IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
                IDTSExternalMetadataColumn100 externalMetadaColumn = input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);
                // Embedded quotes are doubled and a null name becomes an empty identifier; for
                // example, a"b gives "a""b".
                columns.Add(string.Format("\"{0}\"", (externalMetadaColumn.Name ?? string.Empty).Replace("\"", "\"\"")));
                bufferColumnIndices[i] = destination.BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
                bufferColumnTypes[i] = inputColumn.DataType;
                bufferColumnNames[i] = externalMetadaColumn.Name;
            }
            // The table name goes in as given, unquoted. For table t with columns id and name this
            // gives COPY t ("id", "name") FROM STDIN WITH (FORMAT BINARY).
            insertSql = string.Format("COPY {0} ({1}) FROM STDIN WITH (FORMAT BINARY)", tableName, string.Join(", ", columns));

            // Without a batch size the import is opened only once, here; in batch mode the caller
            // opens each batch with Reset.
            if (batchSize == null)
                Reset();
        }

        public void Process(PipelineBuffer buffer)
        {
            try
            {
                ProcessBufferRows(buffer);
            }
            catch
            {
                // On any failure the open import is closed, and the original exception is
                // rethrown.
                if (pgcon != null)
                    pgcon.CloseImporterRemote();
                else
                    writer.GetType().InvokeMember("Close", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, writer, null);
                throw;
            }

            // Without batching, completion waits for the end of the rowset, so earlier buffers all
            // go into the same open import.
            if (buffer.EndOfRowset || batchSize != null)
            {
                if (pgcon != null)
                    pgcon.CompleteImportRemote();
                else
                    writer.GetType().InvokeMember("Complete", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, writer, null);
            }

            if (batchSize != null)
            {
                if (pgcon != null)
                    pgcon.CloseImporterRemote();
                else
                    writer.GetType().InvokeMember("Close", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, writer, null);
            }
        }

        public void Reset()
        {
            if (pgcon != null)
            {
                pgcon.BeginBinaryImport(insertSql);

                // The writer is then pgcon itself, so Dispose reaches it both as writer and as
                // pgcon.
                writer = pgcon;
            }
            else
            {
                // The connection must expose a public BeginBinaryImport(string) whose result is
                // IDisposable, or the call or the cast throws.
                writer = (IDisposable)sqlcon.GetType().InvokeMember("BeginBinaryImport", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, sqlcon, new object[] { insertSql });

                // The invokers are built once, from the first writer's type, and reused for every
                // later writer.
                if (writerWriteValue == null)
                {
                    var writerType = writer.GetType();

                    writerWriteValue = ReflectionFastCall.GetMethodInvoker(writerType.GetMethod("StartRow"));

                    // Single throws unless exactly one such Write overload exists.
                    writerWriteValueMi = (from mi in writerType.GetMethods()
                                          where mi.Name == "Write"
                                          let args = mi.GetParameters()
                                          where args.Length == 2 && args[1].ParameterType == typeof(string)
                                          select mi).Single();

                    writerWriteValueNull = ReflectionFastCall.GetMethodInvoker(writerType.GetMethod("WriteNull"));
                }
            }

            rowsWritten = 0;
        }

        public int RowsWritten
        {
            get { return rowsWritten; }
        }

        void ProcessBufferRows(PipelineBuffer buffer)
        {
            int nInputColumns = bufferColumnIndices.Length;

            // The limit is checked before NextRow, so with batchSize 1000 the loop stops after the
            // 1000th row without advancing the buffer further.
            while (batchSize == null || rowsWritten < batchSize.Value)
            {
                if (!buffer.NextRow())
                    break;

                if (pgcon != null)
                    pgcon.StartRowRemote();
                else
                    writerWriteValue.Invoke(writer, null);

                for (int i = 0; i < nInputColumns; i++)
                {
                    object bufferColumnValue = GetBufferColumnValue(buffer, i);
                    // A null value from the destination's converter is written as a database NULL.
                    if (bufferColumnValue == null)
                    {
                        if (pgcon != null)
                            pgcon.WriteNullRemote();
                        else
                            writerWriteValueNull.Invoke(writer, null);
                    }
                    else
                    {
                        string columnType = columnMappings[bufferColumnNames[i]];

                        // The mapped type is normalized before writing: integer is sent as bigint;
                        // text stays text for DT_NTEXT and becomes bytea for DT_IMAGE; numeric is
                        // sent as text; any other name passes through unchanged.
                        if (columnType == "bigint" || columnType == "integer")
                        {
                            columnType = "bigint";
                        }
                        else if (columnType == "text")
                        {
                            if (bufferColumnTypes[i] == DataType.DT_NTEXT)
                                columnType = "text";
                            else if (bufferColumnTypes[i] == DataType.DT_IMAGE)
                                columnType = "bytea";
                        }
                        else if (columnType == "numeric")
                        {
                            columnType = "text";
                        }

                        if (pgcon != null)
                        {
                            pgcon.WriteValueRemote(bufferColumnValue, columnType);
                        }
                        else
                        {
                            var type = bufferColumnValue.GetType();

                            // Each new runtime value type builds one closed Write method, which is
                            // reused for later values of that type.
                            if (!writeValueMethodHandlerDic.TryGetValue(type, out ReflectionFastCall.FastInvokeHandler handler))
                            {
                                var methodInfo = writerWriteValueMi.MakeGenericMethod(type);
                                handler = ReflectionFastCall.GetMethodInvoker(methodInfo);
                                writeValueMethodHandlerDic[type] = handler;
                            }

                            handler.Invoke(writer, new object[] { bufferColumnValue, columnType });
                        }
                    }
                }

                // Only rows whose columns have all been written are counted.
                rowsWritten++;
            }
        }

        object GetBufferColumnValue(PipelineBuffer buffer, int i)
        {
            int columnIndex = bufferColumnIndices[i];
            // Value conversion is left to the destination, which gets the SSIS type and the
            // external column name as well.
            return destination.GetPostgreBufferValue(buffer, bufferColumnTypes[i], columnIndex, bufferColumnNames[i]);
        }
    }
}
