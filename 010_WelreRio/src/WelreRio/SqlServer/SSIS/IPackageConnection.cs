/*
 * COM-visible contract for a package connection whose location, server and password settings are
 * properties. Its methods load, run and wait on the package, and fetch an object inside it by
 * path.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
  [ComVisible(true), Guid("42BCA9FB-F3A8-479f-ADAE-4FD8A00DE948")]
  public interface IPackageConnection
  {
    object GetPackage();

    void Execute();

    void WaitToFinish();

    object GetObjectFromPackage(string objectPath);

    #region Properties

    int Location { get; set; }

    string DecryptPassword { get; set; }

    string ServerName { get; set; }

    string ServerUser { get; set; }

    string ServerPassword { get; set; }

    string PackagePath { get; set; }

    #endregion Properties
  }
}
