/*
 * Three options for merging configuration items: add new ones while skipping existing ones, add
 * new ones while replacing existing ones, or do nothing.
 */
namespace WelreRio.SqlServer.SSIS
{
	public enum ConfigMergeAction
	{
		AddNewSkipExisting,
		AddNewReplaceExisting,
		None
	}

}
