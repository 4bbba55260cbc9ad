namespace WelreRio.SqlServer.SSIS
{
	internal static partial class Constants
	{
		/// <summary>The script component's ScriptLanguage values (VSTA's internal language names).</summary>
		public const string VB_NET = "VisualBasic";
		public const string C_SHARP = "CSharp";
	}
}
