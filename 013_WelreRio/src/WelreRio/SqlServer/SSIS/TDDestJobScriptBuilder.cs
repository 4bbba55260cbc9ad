/*
 * Pairs destination property names with their defaults: each key in the names class has a matching
 * constant with a Value suffix in the defaults class. The defaults are ErrorLimit 0, sessions 1 to
 * 4, TenacityHours 4 and TenacitySleep 6, with DataEncryption and AppendErrorTable false.
 */
namespace WelreRio.SqlServer.SSIS
{
	static class TDDestPropertiesNames
	{
		public const string ErrorLimit = "ErrorLimit";
		public const string DataEncryption = "DataEncryption";
		public const string ErrorTable = "ErrorTable";

		public const string MinSessions = "MinSessions";
		public const string MaxSessions = "MaxSessions";
		public const string TraceFile = "TraceFile";

		public const string TenacityHours = "TenacityHours";
		public const string TenacitySleep = "TenacitySleep";

		public const string AppendErrorTable = "AppendErrorTable";
	}

	static class TDDestDefaultValues
	{
		public const int ErrorLimitValue = 0;
		public const bool DataEncryptionValue = false;
		public const string ErrorTableValue = "";

		public const int MinSessionsValue = 1;
		public const int MaxSessionsValue = 4;
		public const string TraceFileValue = "";

		public const int TenacityHoursValue = 4;
		public const int TenacitySleepValue = 6;

		public const bool AppendErrorTableValue = false;
	}
}
