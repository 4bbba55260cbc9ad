namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// OLE DB provider names of SQL Server, upper-cased: OleDbCommands.IsSQLServerOleDbProvider matches
	/// them as prefixes of the upper-cased provider, so any version suffix (".1", "11") still matches.
	/// </summary>
	internal static class ProviderNames
	{
		public const string SQLServerNativeClient10 = "SQLNCLI10";
		public const string SQLServer2005Native = "SQLNCLI";
		public const string SQLServerDotNet = "SQLOLEDB";
	}
}
