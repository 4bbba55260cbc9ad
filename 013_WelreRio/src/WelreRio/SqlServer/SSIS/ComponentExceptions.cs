using System;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Thrown by the JavaScript component when no input of the component has the given ID.
    /// </summary>
    public class InputNotFoundException : Exception
    {
    }

    /// <summary>
    /// Thrown by the JavaScript component when no output of the component has the given ID.
    /// </summary>
    public class OutputNotFoundException : Exception
    {
    }
}
