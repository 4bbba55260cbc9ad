/*
 * Public enum of three browse modes with implicit values 0, 1 and 2.
 */
namespace WelreRio.SqlServer.SSIS.Attributes
{
	public enum FtpBrowseMode
	{
		Files,
		Folders,
		Mixed,
	}
}
