/*
 * Per-format schema support: a format name, schema validation reporting an error string, and
 * extraction into SchemaNode lists.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System.Collections.Generic;

    interface IDataFileHelper
    {
        string GetFormatName();

        bool IsSchemaValid(string schema, out string error);

        List<SchemaNode> ExtractSchemaNodes(string schema);
    }
}
