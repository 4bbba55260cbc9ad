/*
 * Pairs an external column index with a buffer column index and the column's type, length,
 * precision and scale.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ColumnMapping
    {
        public int ExternalColumnIndex;
        public int BufferColumnIndex;
        public DataType DataType;
        public int Length;
        public int Precision;
        public int Scale;
    }
}
