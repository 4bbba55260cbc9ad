/*
 * Names a data file format, checks a schema string and splits it into SchemaNode items.
 */
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS;

internal interface IDataFileHelper
{
	string GetFormatName();

	bool IsSchemaValid(string schemaString, out string message);

	List<SchemaNode> ExtractSchemaNodes(string schemaString);
}
