using Microsoft.VisualStudio;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Shell commands the embedded script editor never lets Visual Studio translate from a key
	/// while the editor dialog has focus (they act on the shell's windows, documents and debugger,
	/// not on the script text), so the key goes on to the dialog as a plain key.
	/// </summary>
	public enum VSStd97CmdID_forbidden
	{
		SaveProjectItem = VSConstants.VSStd97CmdID.SaveProjectItem,
		SaveProjectItemAs = VSConstants.VSStd97CmdID.SaveProjectItemAs,
		SaveSolution = VSConstants.VSStd97CmdID.SaveSolution,
		CloseDocument = VSConstants.VSStd97CmdID.CloseDocument,
		NextDocument = VSConstants.VSStd97CmdID.NextDocument,
		PrevDocument = VSConstants.VSStd97CmdID.PrevDocument,
		Print = VSConstants.VSStd97CmdID.Print,
		Start = VSConstants.VSStd97CmdID.Start,
		StartNoDebug = VSConstants.VSStd97CmdID.StartNoDebug,
	}
}
