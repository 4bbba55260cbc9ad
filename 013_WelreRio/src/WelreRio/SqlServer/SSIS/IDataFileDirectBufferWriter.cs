/*
 * Writes SSIS pipeline buffers; it is disposable, so its owner disposes it after the last
 * WriteBuffer.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;

namespace WelreRio.SqlServer.SSIS
{
    public interface IDataFileDirectBufferWriter : IDisposable
    {
        int WriteBuffer(PipelineBuffer buffer);
    }
}
