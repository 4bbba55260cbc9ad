namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Variables a REST configuration's expressions may use besides the user's own; the token page
	/// offers them in its expression boxes.
	/// </summary>
	internal static class ReservedVariableNames
	{
		public const string RestToken = "Token:";
		public const string RestTokenName = "TokenName:";
	}
}
