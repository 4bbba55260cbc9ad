/*
 * Disposable sink that writes data one DataFileRowGroup at a time.
 */
using System;

namespace WelreRio.SqlServer.SSIS;

public interface IDataFileWriter : IDisposable
{
  void WriteData(DataFileRowGroup dataRowGroup);
}
