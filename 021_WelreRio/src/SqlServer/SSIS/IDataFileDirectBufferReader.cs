using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Reads rows of an incoming pipeline buffer into the task output; columnIndexes maps columns
    /// to buffer positions, and failing rows go to HandleErrorRow with their values by name.
    /// </summary>
    internal interface IDataFileDirectBufferReader
    {
        /// <summary>
        /// Read the input buffer
        /// </summary>
        /// <param name="buffer">the input buffer</param>
        /// <param name="output">task output</param>
        void ReadDirectBuffer(PipelineBuffer buffer, IDTSOutput100 output, Hashtable columnIndexes, Action<int> SetRowIndex, Action<OutputWriteException, System.Collections.Generic.Dictionary<string, object>> HandleErrorRow);
    }
}
