using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Error codes (HRESULTs) the components fire and throw. Where SSIS has a code for the same
	/// failure, it is used; the components' own failures use codes of their own.
	/// </summary>
	internal static class Helper
	{
		internal static class Win32
		{
			public const int E_RUNTIME_CONNNECTION_MISSING = HResults.DTS_E_CONNECTIONNOTFOUND;
			public const int E_CANNOT_ACQUIRE_CONNECTION_FROM_CM = unchecked((int)0xC0202009);
			public const int E_INSERTOUTPUTFAILED = HResults.DTS_E_CANTADDOUTPUT;
			public const int E_DELETEOUTPUTFAILED = HResults.DTS_E_CANTDELETEOUTPUT;
			public const int E_DELETEINPUTFAILED = HResults.DTS_E_CANTDELETEINPUT;
			public const int E_NO_INPUTS = unchecked((int)0xC0F10006);
		}

		internal static class ComponentErrors
		{
			public const int AcquireConnectionsAlreadyAcquired = unchecked((int)0xC0F10001);
			public const int ReinitializeMetaDataDescriptionChanged = unchecked((int)0xC0F10002);
			public const int MoreThanOneOutputRequired = unchecked((int)0xC0F10003);
			public const int UsesDispositionsRequired = unchecked((int)0xC0F10004);
			/// <summary>Error code of a row redirected to the error output by the component itself.</summary>
			public const int GetRedirectedRowErrorCodeContext = unchecked((int)0xC0F10005);
		}
	}
}
