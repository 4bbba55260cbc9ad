using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Error codes (HRESULTs) the QlikView source fires: the SSIS codes where SSIS has one, its own otherwise.
	/// </summary>
	internal static class ErrorCode
	{
		public const int ComplexMsg = ErrorCodes.DTS_E_ERROROCCURREDWITHFOLLOWINGMESSAGE;
		public const int ReInitializeMetadataFail = ErrorCodes.DTS_E_INITIALIZEFAILED;
		public const int ErrorInPrimeOutput = HResults.DTS_E_PRIMEOUTPUTFAILED;
		public const int ConnectionNotFound = HResults.DTS_E_CONNECTIONNOTFOUND;
		public const int EmptyConnection = unchecked((int)0xC0F30020);
		public const int InvalidNumberOfOutputs = ErrorCodes.DTS_E_INVALIDNUMOUTPUTS;
	}
}
