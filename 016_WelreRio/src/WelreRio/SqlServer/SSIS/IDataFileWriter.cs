/*
 * Writer contract that takes rows in groups; it is IDisposable, so callers dispose it once writing
 * ends.
 */
using System;


namespace WelreRio.SqlServer.SSIS
{
	public interface IDataFileWriter : IDisposable
	{
		void WriteData(DataFileRowGroup dataRowGroup);
	}
}
