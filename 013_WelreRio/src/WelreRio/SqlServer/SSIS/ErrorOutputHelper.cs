/*
 * Writes rows to a pipeline component's error output. The constructor finds the buffer index of
 * the output's ErrorColumn and builds a name-to-index map of its ordinary columns once. Each
 * RegisterError call then appends a row, records the error code and column, writes the exception
 * message into ErrorColumn and copies the caller's values into the mapped columns.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    sealed class ErrorOutputHelper
    {
        private readonly IDTSOutput100 output;
        private readonly PipelineBuffer errorBuffer;
        private readonly int errorColumnBufferIndex;
        private readonly ComponentHelper helper;

        private readonly Dictionary<string, ErrorColumnInfo> errorColumnInfo;
        private readonly PipelineComponent pipeline;

        /// <summary>
        /// Gets information about columns in the error output so that we can more efficiently fill them
        /// </summary>
        private Dictionary<string, ErrorColumnInfo> GetErrorColumnInfo()
        {
            var errorColumnInfo = new Dictionary<string, ErrorColumnInfo>();

            foreach (IDTSOutputColumn100 c in output.OutputColumnCollection)
            {
                // Columns with special flags and ErrorColumn itself are skipped because
                // RegisterError fills them separately; a later column with a duplicate name
                // replaces the earlier entry.
                if (c.SpecialFlags != 0 || c.Name == "ErrorColumn")
                    continue;

                errorColumnInfo[c.Name] = new ErrorColumnInfo
                {
                    BufferIndex = pipeline.BufferManager.FindColumnByLineageID(output.Buffer, c.LineageID),
                    DataType = c.DataType
                };
            }

            return errorColumnInfo;
        }

        private void AddRowToBuffer(Dictionary<string, object> responseRows, Func<object, DataType, object> converter)
        {
            foreach (KeyValuePair<string, ErrorColumnInfo> kvp in errorColumnInfo)
            {
                var columnName = kvp.Key;
                var bufferIndex = kvp.Value.BufferIndex;
                var dataType = kvp.Value.DataType;

                // Each column is written on its own, and any failure, such as a name missing from
                // responseRows or a value the converter or buffer rejects, is swallowed, leaving
                // that cell as the new row had it.
                try
                {
                    errorBuffer[bufferIndex] = converter != null ? converter(responseRows[columnName], dataType) : responseRows[columnName];
                }
                catch
                { }
            }
        }

        public void RegisterError(Exception ex, int errorCode, int  columnInError, Dictionary<string, object> responseRows, Func<object, DataType, object> converter = null)
        {
            // AddRow must come first: SetErrorInfo and the buffer indexer act on the current row,
            // which is the one just added.
            errorBuffer.AddRow();

            errorBuffer.SetErrorInfo(output.ID, errorCode, columnInError);
            helper.SetErrorColumn(errorBuffer, errorColumnBufferIndex, ex.Message);

            this.AddRowToBuffer(responseRows, converter);
        }

        public ErrorOutputHelper(IDTSOutput100 errorOutput, PipelineBuffer errorBuffer, PipelineComponent component, ComponentHelper helper)
        {
            this.output = errorOutput;
            this.errorBuffer = errorBuffer;
            this.pipeline = component;
            this.helper = helper;
            this.errorColumnBufferIndex = helper.GetColumnBufferIndex(errorOutput.Buffer, errorOutput, "ErrorColumn");
            // Runs last because GetErrorColumnInfo reads the output and component fields assigned
            // above.
            this.errorColumnInfo = this.GetErrorColumnInfo();
        }

        private sealed class ErrorColumnInfo
        {
            public int BufferIndex;
            public DataType DataType;
        }
    }
}
