/*
 * Ways a flat file column is handled: empty, as a string, as bytes, or as a byte copy.
 */
using System;

namespace WelreRio.SqlServer.SSIS
{
    internal enum FlatFileColumnMode
    {
         Empty,
        String,
        Byte,
        ByteCopy
    }
}
