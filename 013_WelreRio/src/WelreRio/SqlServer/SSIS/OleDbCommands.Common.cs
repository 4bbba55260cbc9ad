// The connection-kind test of OleDbCommands, moved unchanged out of OleDbCommands.cs (which needs DatabaseDestination) so DatabaseDetermine can use it.
namespace WelreRio.SqlServer.SSIS
{
	static partial class OleDbCommands
	{
		#region Common

		/// <summary>
		/// Compares by prefix on the upper-cased name, so version suffixes on the provider string
		/// still match; a null provider throws.
		/// </summary>
		public static bool IsSQLServerOleDbProvider(string provider)
		{
			string _provider = provider.ToUpper();
			return _provider.StartsWith(ProviderNames.SQLServerNativeClient10) ||
				_provider.StartsWith(ProviderNames.SQLServer2005Native) ||
				_provider.StartsWith(ProviderNames.SQLServerDotNet);
		}
		#endregion
	}
}
