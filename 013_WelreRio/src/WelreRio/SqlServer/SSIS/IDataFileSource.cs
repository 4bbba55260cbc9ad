/*
 * Adds to IDataFileHelper a reader factory keyed by file name and an output processor getter.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	internal interface IDataFileSource : IDataFileHelper
	{
		IDataFileReader GetDataFileReaderInstance(string fileName);
		IDataFileOutputProcessor GetOutputProcessor();
	}
}
