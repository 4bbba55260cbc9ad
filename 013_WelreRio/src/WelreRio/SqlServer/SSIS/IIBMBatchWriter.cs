/*
 * Writes pipeline buffer rows to a database table in batches; Init binds the destination, buffer,
 * table and optional batch size.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    public interface IIBMBatchWriter
    {
        void Init(DatabaseDestination destination, PipelineBuffer buffer, string tableName, int? batchSize = null);
        void Process();
        void Reset();

        int BatchRowsWritten { get; }
        bool NextRow { get; }
    }
}
