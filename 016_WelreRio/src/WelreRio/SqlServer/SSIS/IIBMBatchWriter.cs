/*
 * Batch writer contract: Init binds a destination, a pipeline buffer and a table, Process writes,
 * Reset clears, and two properties report state.
 */
using Microsoft.SqlServer.Dts.Pipeline;


namespace WelreRio.SqlServer.SSIS
{
	public interface IIBMBatchWriter
	{
		void Init(
			DatabaseDestination destination,
			PipelineBuffer buffer,
			string tableName,
			int? batchSize = null);

		void Process();
		void Reset();
		int BatchRowsWritten{
			get;
		}

		bool NextRow{
			get;
		}
	}
}
