/*
 * Writes pipeline buffer rows to a named table in batches; a null batchSize leaves the size to the
 * implementation.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using System.Runtime.CompilerServices;

namespace WelreRio.SqlServer.SSIS;

public interface IIBMBatchWriter
{
	void Init(DatabaseDestination destination, PipelineBuffer buffer, string tableName, int? batchSize = null);
	void Process();
	void Reset();
	int BatchRowsWritten { get; }
	bool NextRow { get; }
}
