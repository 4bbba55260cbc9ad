/*
 * Passes the names of mapped columns to a data file reader through SetMappedColumns.
 */
namespace WelreRio.SqlServer.SSIS
{
    using WelreRio.MongoDb;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using System.Collections.Generic;

    interface IDataFileColumnProjectionReader
    {
        void SetMappedColumns(IEnumerable<string> mappedColumns);
    }
}
