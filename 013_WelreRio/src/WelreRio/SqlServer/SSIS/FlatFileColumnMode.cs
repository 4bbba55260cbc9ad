using System;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Empty is the first member and therefore has the underlying value 0.
    /// </summary>
    enum FlatFileColumnMode
    {
        Empty,
        String,
        Byte,
        ByteCopy
    }
}
