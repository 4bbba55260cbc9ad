namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Persisted node and attribute names of the OpenAir connection manager.
	/// </summary>
	internal static class OpenAirPropertyNames
	{
		public const string NodeName = "OpenAir";
		public const string ConnectionString = "ConnectionString";
		public const string ServerPassword = "ServerPassword";
		public const string APIKey = "APIKey";
		public const string ProxyPassword = "ProxyPassword";
	}
}
