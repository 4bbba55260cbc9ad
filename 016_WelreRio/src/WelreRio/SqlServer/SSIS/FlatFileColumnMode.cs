/*
 * How a flat file column's data is handled: empty, string, bytes or byte copy.
 */
namespace WelreRio.SqlServer.SSIS
{
    enum FlatFileColumnMode
    {
        Empty,
        String,
        Byte,
        ByteCopy
    }
}
