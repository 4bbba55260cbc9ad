namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;

/// <summary>
/// SSH remote command/shell execution.
/// </summary>
[ComVisible(true)]
[Guid("CE3CDA39-7CEF-4BC8-812A-84A879AAE88D")]
public interface ISshExecute : IDisposable
{
    /// <summary>
    /// Run a command and return its result.
    /// NOTE: Using this method within the SSIS design canvas WILL result in connection errors. 
    /// </summary>
    /// <param name="command">Command to run. Please note you might have to add "\n" to complete its execution if needed.</param>
    /// <param name="response">Response from command.</param>
    /// <returns>Command success code.</returns>
    int RunCommand(string command,
        out string response);
}
