/*
 * Reads data into an SSIS pipeline buffer using an intermediate output and a column mapping table.
 * It calls back with an int after reading, and with an OutputWriteException and a name-to-value
 * dictionary on row errors.
 */
namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    interface IDataFileDirectBufferReader
    {
        void ReadDirectBuffer(PipelineBuffer buffer, IDTSOutput100 intermediateOutput, Hashtable columnMappings,
            Action<int> onAfterReadCallback, Action<OutputWriteException, Dictionary<string, object>> OnRowErrorAction);
    }
}
