/*
 * Disposable, COM-visible contract that runs a command, returning an int plus the response text
 * through out.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
  [ComVisible(true), Guid("C795D4E5-B57B-4c42-A1D6-8938337F32E0")]
  public interface ISshExecute : IDisposable
  {
    int RunCommand(string command, out string response);
  }
}
