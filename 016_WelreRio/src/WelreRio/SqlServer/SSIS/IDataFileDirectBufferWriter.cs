/*
 * Writes an SSIS pipeline buffer, returning an int, and must be disposed after use.
 */
namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.SqlServer.Dts.Pipeline;
    using System;
    public interface IDataFileDirectBufferWriter : IDisposable
    {
        int WriteBuffer(PipelineBuffer buffer);
    }
}
