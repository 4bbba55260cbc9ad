/*
 * Source contract that adds a per-file reader factory and an output processor to IDataFileHelper.
 */
namespace WelreRio.SqlServer.SSIS
{
	internal interface IDataFileSource : IDataFileHelper
	{
		IDataFileReader GetDataFileReaderInstance(string fileName);
		IDataFileOutputProcessor GetOutputProcessor();
	}
}
