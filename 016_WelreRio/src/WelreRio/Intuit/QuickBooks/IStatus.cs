/*
 * Result record that adds an edit sequence and a severity string to the ID, code and message.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Intuit.QuickBooks
{
  [ComVisible( true )]
  [Guid( "0DB86403-FFEA-4C3D-93F7-6DD299B19CFD" )]
  public interface IStatus
  {
    string ID { get; }
    string EditSequence { get; }
    int Code { get; }
    string Severity { get; }
    string Message { get; }
  }
}
