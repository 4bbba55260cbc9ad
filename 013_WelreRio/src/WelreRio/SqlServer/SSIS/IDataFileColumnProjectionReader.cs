/*
 * Passes a data-file reader the names of the columns that are mapped.
 */
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    interface IDataFileColumnProjectionReader
    {
        void SetMappedColumns(IEnumerable<string> mappedColumns);
    }
}
