/*
 * Disposable, COM-visible contract that copies files to or from a remote host, optionally
 * recursing into directories.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
  [ComVisible(true), Guid("2921D67D-8A8B-448c-A7DB-285C8FB5A949")]
  public interface IScpClient : IDisposable
  {
    void Send(string src, string dest, bool recursive);

    void Receive(string src, string dest, bool recursive);
  }
}
