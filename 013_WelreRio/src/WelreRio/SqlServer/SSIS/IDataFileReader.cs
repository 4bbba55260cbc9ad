/*
 * Checks a data file's format, extracts its schema nodes and enumerates its rows.
 */
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
	internal interface IDataFileReader
	{
		bool IsFileInCorrectFormat();
		List<SchemaNode> ExtractSchemaNodes();
		IEnumerable<DataFileRow> ReadData();
	}
}
