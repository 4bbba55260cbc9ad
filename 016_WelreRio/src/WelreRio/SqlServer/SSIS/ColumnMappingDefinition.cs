/*
 * Immutable pair naming an external metadata column and the input column mapped to it; both names
 * are stored as given, null included, and read back through getters.
 */
namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ColumnMappingDefinition
    {
        readonly string externalMetadataColumnName;
        readonly string inputColumnName;

        public ColumnMappingDefinition(string externalMetadataColumnName, string inputColumnName)
        {
            this.externalMetadataColumnName = externalMetadataColumnName;
            this.inputColumnName = inputColumnName;
        }

        public string ExternalMetadataColumnName
        {
            get { return externalMetadataColumnName; }
        }

        public string InputColumnName
        {
            get { return inputColumnName; }
        }
    }
}
