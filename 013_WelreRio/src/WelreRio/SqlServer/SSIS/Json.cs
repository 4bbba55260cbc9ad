namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Element and attribute names with which the Kafka and LDAP connection managers save their
	/// settings in the package XML.
	/// </summary>
	internal static class Json
	{
		public const string ConnectionString = "ConnectionString";
		public const string Password = "Password";
		public const string ServerPassword = "ServerPassword";
		public const string SslKeyPassword = "SslKeyPassword";
		public const string SslKeyStorePassword = "SslKeyStorePassword";

		internal static class Connections
		{
			/// <summary>Root element of the saved connection manager.</summary>
			public const string _ = "Connection";
		}
	}
}
