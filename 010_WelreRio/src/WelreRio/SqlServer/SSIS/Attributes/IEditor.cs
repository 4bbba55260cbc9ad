/*
 * Internal contract whose single member returns an array of editor types.
 */
using System;

namespace WelreRio.SqlServer.SSIS.Attributes
{
  internal interface IEditor
  {
    Type[] Editor { get; }
  }
}
