/*
 * Three choices for pagination settings: do nothing, add REST parameters, or add resource
 * properties.
 */
namespace WelreRio.SqlServer.SSIS
{
	public enum PaginationUsage
	{
		DoNothing,
		AddRestParams,
		AddResourceProps
	}
}
