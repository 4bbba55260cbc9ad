/*
 * Exception carrying a message, an inner exception and an optional output column field.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class OutputWriteException : Exception
    {
        public IDTSOutputColumn100 OutputColumn;

        public OutputWriteException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
