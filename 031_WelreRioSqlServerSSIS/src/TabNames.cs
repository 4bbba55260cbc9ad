namespace WelreRio.SqlServer.SSIS
{
	/// <summary>Tab titles the component editors pass to the form (the sources' columns page).</summary>
	internal static class TabNames
	{
		public const string Columns = "Columns";
	}
}
