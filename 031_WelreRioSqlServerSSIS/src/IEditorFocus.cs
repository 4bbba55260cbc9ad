/*
 * Single read-only flag that reports whether an editor currently holds focus.
 */
namespace WelreRio.SqlServer.SSIS
{
	public interface IEditorFocus
	{
		bool EditorFocused { get; }
	}
}
