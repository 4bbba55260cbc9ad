namespace WelreRio.SqlServer.SSIS
{
	/// <summary>The Query component's custom property names its editor sets (as the runtime's Query names them).</summary>
	internal static class QueryProperties
	{
		// the input column whose text is the command to run (Query.Consts.SqlCommandColumn)
		public const string SqlCommandInput = "SqlCommandColumn";
	}
}
