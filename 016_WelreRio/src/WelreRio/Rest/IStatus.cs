/*
 * Result record with an ID, a numeric code, a message and an untyped Result object.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Rest
{
  [ComVisible( true )]
  [Guid( "B9452B6F-8F30-4EC0-B7E1-F2B68DD06CC8" )]
  public interface IStatus
  {
    string ID { get; }
    int Code { get; }
    string Message { get; }
    object Result { get; }
  }
}
