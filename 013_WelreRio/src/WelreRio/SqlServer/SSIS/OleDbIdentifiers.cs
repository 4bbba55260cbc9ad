using System;

namespace WelreRio.SqlServer.SSIS
{
	#region OLEDB provider identifiers

	/// <summary>
	/// OLE DB DBTYPE codes, SQL Server property set identifiers and property ids used with the
	/// provider.
	/// </summary>
	public static class OleDbIdentifiers
	{
		#region DBTYPE Enums

		public const Int16 DBTYPE_EMPTY = 0;
		public const Int16 DBTYPE_NULL = 1;
		public const Int16 DBTYPE_I2 = 2;
		public const Int16 DBTYPE_I4 = 3;
		public const Int16 DBTYPE_R4 = 4;
		public const Int16 DBTYPE_R8 = 5;
		public const Int16 DBTYPE_CY = 6;
		public const Int16 DBTYPE_DATE = 7;
		public const Int16 DBTYPE_BSTR = 8;
		public const Int16 DBTYPE_IDISPATCH = 9;
		public const Int16 DBTYPE_ERROR = 10;
		public const Int16 DBTYPE_BOOL = 11;
		public const Int16 DBTYPE_VARIANT = 12;
		public const Int16 DBTYPE_IUNKNOWN = 13;
		public const Int16 DBTYPE_DECIMAL = 14;
		public const Int16 DBTYPE_UI1 = 17;
		/// <summary>
		/// Modifier flags combined by bitwise OR with a base type, as the BYREF constants below do.
		/// </summary>
		public const Int16 DBTYPE_ARRAY = 0x2000;
		public const Int16 DBTYPE_BYREF = 0x4000;
		public const Int16 DBTYPE_I1 = 16;
		public const Int16 DBTYPE_UI2 = 18;
		public const Int16 DBTYPE_UI4 = 19;
		public const Int16 DBTYPE_I8 = 20;
		public const Int16 DBTYPE_UI8 = 21;
		public const Int16 DBTYPE_FILETIME = 64;
		public const Int16 DBTYPE_GUID = 72;
		public const Int16 DBTYPE_VECTOR = 0x1000;
		public const Int16 DBTYPE_BYTES = 128;
		public const Int16 DBTYPE_STR = 129;
		public const Int16 DBTYPE_WSTR = 130;
		public const Int16 DBTYPE_NUMERIC = 131;
		public const Int16 DBTYPE_UDT = 132;
		public const Int16 DBTYPE_DBDATE = 133;
		public const Int16 DBTYPE_DBTIME = 134;
		public const Int16 DBTYPE_DBTIMESTAMP = 135;
		public const Int16 DBTYPE_XML = 141;
		public const Int16 DBTYPE_DBTIME2 = 145;
		public const Int16 DBTYPE_DBTIMESTAMPOFFSET = 146;
		/// <summary>
		/// BYREF (0x4000) ORed with STR (129) gives 0x4081; the cast keeps the result an Int16.
		/// </summary>
		public const Int16 DBTYPE_BYREF_STR = (Int16)(DBTYPE_BYREF | DBTYPE_STR);
		public const Int16 DBTYPE_BYREF_WSTR = (Int16)(DBTYPE_BYREF | DBTYPE_WSTR);
		public const Int16 DBTYPE_BYREF_BYTES = (Int16)(DBTYPE_BYREF | DBTYPE_BYTES);
		public const Int32 DBCONVERTFLAGS_COLUMN = 0;
		#endregion

		#region SQL Server specific DBPROPSET

		/// <summary>
		/// Static fields, not constants, since Guid values cannot be const; they are also
		/// assignable at run time.
		/// </summary>
		public static Guid DBPROPSET_SQLSERVERDATASOURCE = new Guid("{28efaee4-2d2c-11d1-9bf9-00c04f68a106}");
		public static Guid DBPROPSET_SQLSERVERROWSET = new Guid("{28efaee6-2d2c-11d1-9bf9-00c04f68a106}");

		public static Int32 SSPROP_ENABLEFASTLOAD = 2; // Enable the Fast Load option of the Bulk Copy APIs
		public static Int32 SSPROP_FASTLOADOPTIONS = 9; // Specify options to use for Bulk Copy via an OLE DB Rowset
		public static Int32 SSPROP_FASTLOADKEEPNULLS = 10; // Specify NULLs in Bulk Copy are inserted as NULLs and override default values specified for target columns
		public static Int32 SSPROP_FASTLOADKEEPIDENTITY = 11; // Specify the values of identity columns in source data in Bulk Copy are inserted into target the table
		public static Int32 SSPROP_IRowsetFastLoad = 14;
		#endregion

		#region Interface identifiers

		public static Guid IID_IRowsetFastLoad = new Guid("{00000000-0000-0000-0000-000000000000}");
		public static Guid IID_IRowset = new Guid("{00000000-0000-0000-0000-000000000000}");
		public static Guid ID_ISQLErrorInfo = new Guid("{00000000-0000-0000-0000-000000000000}");
		#endregion
	}

	#endregion
}
