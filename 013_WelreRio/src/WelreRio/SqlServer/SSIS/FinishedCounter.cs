/*
 * Wraps one mutable public integer field in a reference-type object.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class FinishedCounter
    {
        public int Counter;
    }
}
