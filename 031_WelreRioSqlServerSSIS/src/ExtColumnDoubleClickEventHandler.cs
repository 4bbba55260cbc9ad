/*
 * Handler signature for a double-click event that carries ExternalColumnEventArgs.
 */
namespace WelreRio.SqlServer.SSIS
{
	public delegate void ExtColumnDoubleClickEventHandler(object sender, ExternalColumnEventArgs args);
}
