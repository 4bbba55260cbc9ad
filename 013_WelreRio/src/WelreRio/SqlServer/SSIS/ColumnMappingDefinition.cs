/*
 * Immutable pair naming an external metadata column and the input column mapped to it; the
 * constructor stores both names unchecked, and nothing changes them afterwards.
 */
namespace WelreRio.SqlServer.SSIS
{
	internal sealed class ColumnMappingDefinition
	{
		readonly private string _externalColumnName;
		readonly private string _inputColumnName;
		
		public ColumnMappingDefinition(string externalMetadataColumnName, string inputColumnName)
		{
			_externalColumnName = externalMetadataColumnName;
			_inputColumnName = inputColumnName;
		}

		public string ExternalMetadataColumnName
		{
			get
			{
				return _externalColumnName;
			}
		}

		public string InputColumnName
		{
			get
			{
				return _inputColumnName;
			}
		}
	}
}
