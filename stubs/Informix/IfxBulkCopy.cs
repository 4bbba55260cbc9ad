// Stand-in for the IBM Informix .NET client's bulk copy (IBM.Data.Informix, not served): the members the Database
// Destination's Informix writer calls. No Informix client or server exists here, so writing ends at the connection error.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace IBM.Data.Informix
{
    public sealed class IfxError
    {
        public int RowNumber { get; }
        public string Message { get; }
        public int NativeError { get; }

        public IfxError(int rowNumber, string message, int nativeError)
        {
            RowNumber = rowNumber;
            Message = message;
            NativeError = nativeError;
        }

        public override string ToString() => Message;
    }

    public sealed class IfxBulkCopy : IDisposable
    {
        readonly DbConnection connection;
        readonly Dictionary<int, string> mappings = new Dictionary<int, string>();

        public IfxBulkCopy(DbConnection connection)
        {
            this.connection = connection;
        }

        public string DestinationTableName { get; set; }

        public int BulkCopyTimeout { get; set; }

        public List<IfxError> Errors { get; } = new List<IfxError>();

        public void AddMapping(int sourceColumn, string destinationColumn)
        {
            mappings[sourceColumn] = destinationColumn;
        }

        public void WriteToServer(IDataReader reader)
        {
            throw new InvalidOperationException("ERROR [08001] Unable to connect to the Informix server of " +
                (connection == null ? "(no connection)" : connection.DataSource) + ": the IBM Informix client is not installed.");
        }

        public void Dispose()
        {
        }
    }
}
