/*
 * Picks which column a mapping filter matches against: any column, the input column or the
 * destination column.
 */
namespace WelreRio.SqlServer.SSIS
{
	public enum FilterMappings
	{
		AnyColumn,
		InputColumn,
		DestinationColumn
	}
}
