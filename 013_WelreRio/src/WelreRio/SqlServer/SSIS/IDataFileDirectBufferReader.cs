/*
 * Moves rows from an SSIS pipeline buffer to an output using a column mapping table. It reports
 * written row counts through one callback, and write errors with a name-keyed value map through
 * the other.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    interface IDataFileDirectBufferReader
    {
        void ReadDirectBuffer(PipelineBuffer Buffer, IDTSOutput100 DestBuffer, Hashtable ColumnMapping,
            Action<int> rowsWrittenCallback, Action<OutputWriteException, Dictionary<string, object>> exceptionCallBack);
    }
}
