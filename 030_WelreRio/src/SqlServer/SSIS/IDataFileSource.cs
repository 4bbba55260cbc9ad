/*
 * Extends the format helper with factories for a reader bound to a file name and for an output
 * processor.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS;

internal interface IDataFileSource : IDataFileHelper
{
	IDataFileReader GetDataFileReaderInstance(string fileName);

	IDataFileOutputProcessor GetOutputProcessor();
}
