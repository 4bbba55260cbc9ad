/*
 * Gives a file format's name, checks a file's schema and extracts its schema nodes.
 */
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
	interface IDataFileHelper
	{
		string GetFormatName();

		bool IsSchemaValid(string path, out string errorMessage);

		List<SchemaNode> ExtractSchemaNodes(string path);
	}
}
