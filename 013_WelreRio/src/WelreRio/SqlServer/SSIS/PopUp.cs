/*
 * Two delegates take the same arguments; the question handler returns a bool answer and the error
 * handler returns nothing.
 */
namespace WelreRio.SqlServer.SSIS
{
	public delegate void PostErrorMessageEventHandler(
	 object sender, PostErrorMessageEventArgs args);

	public delegate bool PopUpQuestionEventHandler(
	 object sender, PostErrorMessageEventArgs args);
}
