/*
 * COM-visible contract exposing an EDI connection's file path, code page and column length, along
 * with an edimap configuration and its hash.
 */
using WelreRio.SqlServer.SSIS.CsvConnectionPlus;
using System;
using System.Runtime.InteropServices;

namespace WelreRio.EDI
{
  [ComVisible( true )]
  [Guid( "B34F3409-1140-4846-BFEF-DBC4F8DA1BB1" )]

  public interface IConnection
  {
    int ColumnLength { get; }
		string FilePath { get; }
		edimap Configuration { get; }
		string ConfigurationHash { get; }
		int CodePage { get; }
  }
}
