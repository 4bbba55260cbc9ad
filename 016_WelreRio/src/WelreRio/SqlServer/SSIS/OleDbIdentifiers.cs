/*
 * Holds numeric OLE DB type indicators, a conversion flag, SQL Server provider property-set GUIDs,
 * fast-load property IDs and interface IDs as named values for code that talks to OLE DB directly.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;

	public static class OleDbIdentifiers
	{
		/// <summary>
		/// Base type codes are not contiguous (14 jumps to 16, then 17, then 64 and up), so they
		/// cannot be checked as a single range.
		/// </summary>
		public const short DBTYPE_EMPTY = 0;
		public const short DBTYPE_NULL = 1;
		public const short DBTYPE_I2 = 2;
		public const short DBTYPE_I4 = 3;
		public const short DBTYPE_R4 = 4;
		public const short DBTYPE_R8 = 5;
		public const short DBTYPE_CY = 6;
		public const short DBTYPE_DATE = 7;
		public const short DBTYPE_BSTR = 8;
		public const short DBTYPE_IDISPATCH = 9;
		public const short DBTYPE_ERROR = 10;
		public const short DBTYPE_BOOL = 11;
		public const short DBTYPE_VARIANT = 12;
		public const short DBTYPE_IUNKNOWN = 13;
		public const short DBTYPE_DECIMAL = 14;
		public const short DBTYPE_UI1 = 17;
		/// <summary>
		/// ARRAY, BYREF and VECTOR are modifier bits combined with a base code by OR: BYREF 16384
		/// with STR 129 gives 16513. BYREF is the highest single bit that still fits in a short.
		/// </summary>
		public const short DBTYPE_ARRAY = 8192;
		public const short DBTYPE_BYREF = 16384;
		public const short DBTYPE_I1 = 16;
		public const short DBTYPE_UI2 = 18;
		public const short DBTYPE_UI4 = 19;
		public const short DBTYPE_I8 = 20;
		public const short DBTYPE_UI8 = 21;
		public const short DBTYPE_FILETIME = 64;
		public const short DBTYPE_GUID = 72;
		public const short DBTYPE_VECTOR = 4096;
		public const short DBTYPE_BYTES = 128;
		public const short DBTYPE_STR = 129;
		public const short DBTYPE_WSTR = 130;
		public const short DBTYPE_NUMERIC = 131;
		public const short DBTYPE_UDT = 132;
		public const short DBTYPE_DBDATE = 133;
		public const short DBTYPE_DBTIME = 134;
		public const short DBTYPE_DBTIMESTAMP = 135;
		public const short DBTYPE_XML = 141;
		public const short DBTYPE_DBTIME2 = 145;
		public const short DBTYPE_DBTIMESTAMPOFFSET = 146;
		public const short DBTYPE_BYREF_STR = 16513; // DBTYPE_BYREF|DBTYPE_STR
		public const short DBTYPE_BYREF_WSTR = 16514; // DBTYPE_BYREF|DBTYPE_WSTR
		public const short DBTYPE_BYREF_BYTES = 16512; // DBTYPE_BYREF|DBTYPE_BYTES

		//[enum]DBCONVERTFLAGS
		public const int DBCONVERTFLAGS_COLUMN = 0x00000000;

		/// <summary>
		/// Property-set identifiers for SQL Server provider properties. The SSPROP numbers that
		/// follow identify properties within such sets, and the IID values identify COM interfaces.
		/// </summary>
		public static Guid DBPROPSET_SQLSERVERDATASOURCE = new Guid("{75A1210E-4209-11D2-AEFB-00A0C9AFE0B1}");
		public static Guid DBPROPSET_SQLSERVERROWSET = new Guid("{3ADDD191-42F6-11D2-AEFB-00A0C9AFE0B1}");
		public static int SSPROP_ENABLEFASTLOAD = 0x2;

		public static int SSPROP_FASTLOADOPTIONS = 0x9;
		public static int SSPROP_FASTLOADKEEPNULLS = 0xa;
		public static int SSPROP_FASTLOADKEEPIDENTITY = 0xb;

		public static int SSPROP_IRowsetFastLoad = 14;
		public static Guid IID_IRowsetFastLoad = new Guid("88d96ac2-5050-11d2-91a1-00c04f8f9144");
		public static System.Guid IID_IRowset = new Guid("0c733a7c-2a1c-11ce-ade5-00aa0044773d");
		public static System.Guid ID_ISQLErrorInfo = new Guid("3A60BDC0-421A-11d2-AEFB-00A0C9AFE0B1");
	}
}
