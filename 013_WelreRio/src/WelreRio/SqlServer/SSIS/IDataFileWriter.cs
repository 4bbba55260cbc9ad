/*
 * Writes DataFileRowGroup batches out; callers dispose the writer when done.
 */
using System;

namespace WelreRio.SqlServer.SSIS
{
	public interface IDataFileWriter : IDisposable
	{
		void WriteData(DataFileRowGroup dataRowGroup);
	}
}
