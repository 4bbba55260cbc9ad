/*
 * Shares one lazily created WelreRio.AddressDB.AddressDB instance across callers as a static
 * facade. Initialize builds and initializes it once under a dedicated lock, then the other
 * instance calls lock on the instance itself and forward their arguments and ref results to it, so
 * Initialize must run first.
 */
using System;
using WelreRio.AddressDB;

namespace WelreRio.SqlServer.SSIS
{
	internal static class AddressDB
	{
		static WelreRio.AddressDB.AddressDB g_addressDB = null;
		static object g_syncRoot = new object();

		/// <summary>
		/// Only the first call constructs and initializes the instance; later calls return its
		/// Initialized flag without retrying.
		/// </summary>
		public static bool Initialize()
		{
			lock (g_syncRoot)
			{
				if (g_addressDB == null)
				{
					g_addressDB = new WelreRio.AddressDB.AddressDB();
					g_addressDB.Initialize();
				}
			}

			return g_addressDB.Initialized;
		}

		public static int Error()
		{
			// Static call on the wrapped type, so it needs no lock and works before Initialize.
			return WelreRio.AddressDB.AddressDB.Error();
		}

		public static int CheckAddress(string strL1, string strL2, string strL3, string strL4)
		{
			int rc;

			// Locking on a null instance throws ArgumentNullException, so this needs a prior
			// Initialize, and each line must be non-null for Trim.
			lock (g_addressDB)
			{
				rc = g_addressDB.CheckAddress(strL1.Trim(), strL2.Trim(), strL3.Trim(), strL4.Trim());
			}

			return rc;
		}

		public static string GetDPBC()
		{
			string strDPBC;

			lock (g_addressDB)
			{
				strDPBC = string.Empty;
				g_addressDB.GetDPBC(ref strDPBC);
			}

			return strDPBC;
		}

		public static void GetAddrComp(ref string strNumber, ref string strPredir, ref string strStreet, ref string strSuffix,
										 ref string strPostdir, ref string strSecyType, ref string strSecyNbr, ref string strPOB,
										 ref string strRR, ref string strHC, ref string strCity, ref string strState,
										 ref string strZIP5, ref string strZIP4)
		{
			lock (g_addressDB)
			{
				g_addressDB.GetAddrComp(ref strNumber, ref strPredir, ref strStreet, ref strSuffix, ref strPostdir,
										 ref strSecyType, ref strSecyNbr, ref strPOB, ref strRR, ref strHC, ref strCity,
										 ref strState, ref strZIP5, ref strZIP4);
			}
		}

		public static string GetAddressType()
		{
			string strType;

			lock (g_addressDB)
			{
				strType = string.Empty;
				g_addressDB.GetAddressType(ref strType);
			}

			return strType;
		}

		public class ErrorCodes
		{
			public const int XC_GOODADDR = 0;
			public const int XC_BADADDR = 50;
			public const int XC_NODATA = 51;
			public const int XC_BADSTR = 52;
			public const int XC_BADNBR = 53;
			public const int XC_NOSTR = 54;
			public const int XC_MULT = 55;
		}
	}
}
