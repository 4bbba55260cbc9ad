/*
 * Service contract that reports the application type and version and executes a qbxml payload,
 * which is passed in and returned as untyped objects.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelreRio.Intuit.QuickBooks
{
  [ComVisible( true )]
  [Guid( "592753F2-08B7-4ADA-95A3-CAAC9AF199E2" )]
  public interface IService
  {
    ApplicationTypes ApplicationType { get; }
    string ApplicationVersion { get; }
    object Execute( object qbxml );
  }

  /// <summary>
  /// ApplicationTypes is hidden from IntelliSense, and Online is member zero, so it is the default
  /// value.
  /// </summary>
  [EditorBrowsable( EditorBrowsableState.Never )]
  public enum ApplicationTypes
  {
    Online,
    US,
    CA,
    UK,
    AU
  }
}
