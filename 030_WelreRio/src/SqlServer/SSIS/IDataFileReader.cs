/*
 * Reads a data file: checks its format, derives its schema nodes and streams its rows.
 */
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS;

internal interface IDataFileReader
{
	bool IsFileInCorrectFormat();

	List<SchemaNode> ExtractSchemaNodes();

	IEnumerable<DataFileRow> ReadData();
}
