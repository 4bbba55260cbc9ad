/*
 * Value type carrying a schema string and an errors string, both null by default.
 */
namespace WelreRio.SqlServer.SSIS
{
	struct ParquetSchemaAndErrors
	{
		public string Schema;
		public string Errors;
	}
}
