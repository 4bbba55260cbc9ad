/*
 * Consumes SSIS pipeline buffers one at a time and exposes how many rows it has written.
 */
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
	public interface IBatchReader
	{
		int RowsWritten { get; }

		void Process(PipelineBuffer buffer);
		void Reset();
	}
}
