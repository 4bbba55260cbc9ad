/*
 * COM-visible result record carrying an ID, a numeric code and a message.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Crm
{
  [ComVisible( true )]
  [Guid( "AF4A493D-591E-4746-831E-E13502088512" )]
  public interface IStatus
  {
    string ID { get; }
    int Code { get; }
    string Message { get; }
  }
}
