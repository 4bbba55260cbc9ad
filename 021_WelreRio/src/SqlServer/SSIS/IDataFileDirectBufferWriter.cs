using Microsoft.SqlServer.Dts.Pipeline;
using System;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Writer that takes a whole pipeline buffer at once and must be disposed to release the
    /// destination.
    /// </summary>
    public interface IDataFileDirectBufferWriter : IDisposable
    {
        /// <summary>
        /// Write the PipelineBuffer and write rows to destination until 
        /// left buffer or encountered error
        /// </summary>
        /// <param name="buffer">incomming buffer</param>
        int WriteBuffer(PipelineBuffer buffer);
    }
}
