/*
 * Filter for showing all mappings, only mapped items, or only unmapped items.
 */
namespace WelreRio.SqlServer.SSIS
{
	public enum DisplayMappings
	{
		All,
		Mapped,
		NotMapped
	}
}
