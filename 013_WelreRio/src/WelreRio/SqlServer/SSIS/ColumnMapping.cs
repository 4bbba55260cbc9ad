/*
 * Plain field bag pairing an external column index and a buffer column index with that column's
 * type, length, precision and scale.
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
