using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Error codes (HRESULTs) the JSON and NetSuite destinations fire: the SSIS codes where SSIS has one, its own
	/// otherwise.
	/// </summary>
	internal static class ErrorCodes
	{
		public const int DTS_E_CANTADDINPUT = HResults.DTS_E_CANTADDINPUT;
		public const int DTS_E_CANTADDOUTPUT = HResults.DTS_E_CANTADDOUTPUT;
		public const int DTS_E_CANTDELETEINPUT = HResults.DTS_E_CANTDELETEINPUT;
		public const int DTS_E_CANTDELETEOUTPUT = HResults.DTS_E_CANTDELETEOUTPUT;
		public const int DTS_E_PROPERTYERROR = HResults.DTS_E_PROPERTYERROR;
		public const int DTS_E_ERROROCCURREDWITHFOLLOWINGMESSAGE = HResults.DTS_E_ERROROCCURREDWITHFOLLOWINGMESSAGE;
		public const int DTS_E_INITIALIZEFAILED = HResults.DTS_E_INITIALIZEFAILED;
		public const int DTS_E_INVALIDNUMOUTPUTS = HResults.DTS_E_INVALIDNUMOUTPUTS;
		public const int DTS_E_PROCESSINPUTFAILED = HResults.DTS_E_PROCESSINPUTFAILED;
		public const int DTS_E_CANTINSERTINPUT = HResults.DTS_E_CANTINSERTINPUT;
		public const int DTS_E_CANTINSERTOUTPUT = HResults.DTS_E_CANTINSERTOUTPUT;
		public const int DTS_E_CANTINSERTOUTPUTCOLUMN = HResults.DTS_E_CANTINSERTOUTPUTCOLUMN;
		public const int DTS_E_CANTDELETEOUTPUTCOLUMN = HResults.DTS_E_CANTDELETEOUTPUTCOLUMN;
		public const int DTS_W_FAILEDTOGETERRORINFO = HResults.DTS_W_FAILEDTOGETERRORINFO;
		public const int DTS_E_PROPERTYVALIDATIONFAILED = unchecked((int)0xC0F30001);
		public const int DTS_E_CANTACQUIRECONNECTIONFROM = Helper.Win32.E_CANNOT_ACQUIRE_CONNECTION_FROM_CM;
		public const int DTS_E_RUNTIMECONNECTIONREFERENCEDNOTFOUND = HResults.DTS_E_CONNECTIONNOTFOUND;
		/// <summary>Validation result: no input carries data to write.</summary>
		public const int VR_NO_VALID_DATA_FOR_INPUT = unchecked((int)0xC0F30002);
	}
}
