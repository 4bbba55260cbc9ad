namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Values of a resource's action attributes (CanRead, CanCreate, ...); the connection reads them
	/// with Convert.ToBoolean.
	/// </summary>
	internal static class ActionAttribute
	{
		public const string Scripted_NotAllowed = "false";
	}
}
