/*
 * Text-match modes for searching mappings: contains, starts with or ends with.
 */
namespace WelreRio.SqlServer.SSIS
{
	public enum MappingsSearchMethod
	{
        Contains,
		StartsWith,
		EndsWith
	}
}
