namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// The script module a configuration made by an import starts with; it defines nothing, the
	/// user adds the functions the configuration's expressions call.
	/// </summary>
	internal static class ConfigurationScriptHelper
	{
		public const string DefaultScriptBody = "";
	}
}
