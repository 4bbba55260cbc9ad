/*
 * Five application types, numbered 0 to 4, hidden from editor completion lists.
 */
namespace WelreRio.SqlServer.SSIS
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public enum QbApplicationTypes
	{
		Online,
		US,
		CA,
		UK,
		AU
	}
}
