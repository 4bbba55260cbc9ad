/*
 * Wraps a native address-checking library behind an instance class that owns one native instance
 * handle. The handle is created lazily by Initialize, which nearly every public method calls
 * first, and is released by Terminate or, failing that, by the finalizer. Check methods hand input
 * lines to the native instance. Get methods take only the handle and a buffer, so what they return
 * comes from state the native instance holds, such as the result of an earlier check. Four
 * reusable StringBuilder buffers carry text both ways, and a plain StandardizedAddress class holds
 * parsed parts.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace WelreRio.AddressDB
{
	/// <summary>
	/// One instance holds at most one native handle at a time, plus four output buffers that
	/// several methods overwrite in turn. Two calls on the same instance running at once would
	/// therefore write into the same buffers.
	/// </summary>
	public class AddressDB
	{
		#region Error Codes

		/// <summary>
		/// Return codes grouped by kind. Values repeat across groups: EC00, ECFATA, XC_GOODADDR and
		/// XC_GOODZIP are all 0, and EC01 and XC_ZIP are both 1. The meaning of a returned number
		/// therefore depends on which call returned it.
		/// </summary>
		public class ErrorCodes
		{
			/// <summary>
			/// Has the same value, 0, as EC00 on the next lines, so comparing a result to either
			/// constant gives the same answer.
			/// </summary>
			public const int ECFATA = 0;  // a fatal error has occurred

			// C/S errors
			public const int	EC00	=	0;		// No error
			public const int	EC01	=	1;		// Address not provided
			public const int	EC02	=	2;		// City or State not provided
			public const int	EC03	=	3;		// Zip Code not provided
			public const int	EC04	=	4;		// City unknown
			public const int	EC05	=	5;		// State Unknown
			public const int	EC06	=	6;		// Street not provided
			public const int	EC07	=	7;		// Street not found
			public const int	EC08	=	8;		// Secondary required
			public const int	EC09	=	9;		// City Ambiguous
			public const int	EC10	=	10;		// Street Ambiguous
			public const int	EC15	=	15;		// Corrupted ZipCode file
			public const int	EC16	=	16;		// Corrupted StreetRange file
			public const int	EC17	=	17;		// Corrupted StreetName file
			public const int	EC20	=	20;		// Government building
			public const int	EC21	=	21;		// ZIP Code university business
			public const int	EC22	=	22;		// Post office box only ZIP Code
			public const int	EC23	=	23;		// General Delivery
			public const int	EC24	=	24;		// Non-deliverable
			public const int	EC30	=	30;		// Missing primary range, found base ZIP Code
			public const int	EC31	=	31;		// A bad box number for a PO box ZIP Code
			public const int	EC32	=	32;		// Bad rural route box number
			public const int	EC33	=	33;		// Bad highway route box number
			public const int	EC98	=	98;		// Corrupted Acs file
			public const int	EC99	=	99;		// Unfrequented ZIP

			/// <summary>
			/// These XC_ codes use the same small numbers as the EC codes above, from 0 up through
			/// 10, so they cannot be told apart by value alone.
			/// </summary>
			public const int	XC_GOODADDR		=	0;		// Good address
			public const int	XC_ZIP			=	1;
			public const int	XC_STATE		=	2;
			public const int	XC_CITY			=	3;		// Bad zip/state/city requested
			public const int	XC_ADDR			=	4;
			public const int	XC_STREET		=	5;
			public const int	XC_POB			=	6;
			public const int	XC_UNIT			=	7;
			public const int	XC_FIRM			=	8;
			public const int	XC_URB			=	9;
			public const int	XC_CS			=	10;	// Bad C/S found in detail file

			public const int	XC_NONDEL		=	20;		// non-deliverable found in the primary/addt data
			public const int	XC_EXTRA		=	21;
			public const int	XC_GENDEL		=	22;

			public const int	XC_5DIG			=	30;		// 5-digit ZIP, no plus 4

			/// <summary>
			/// XC_BADADDR and XC_BADCSZ are both 50, so a switch can have only one case for them
			/// and any test against one also matches the other.
			/// </summary>
			public const int	XC_BADADDR		=	50;		// Bad address
			public const int	XC_BADCSZ		=	50;		// Bad city/state/ZIP combination
			public const int	XC_NODATA		=	51;		// No more data
			public const int	XC_BADSTR		=	52;		// Bad street
			public const int	XC_BADNBR		=	53;		// Bad number
			public const int	XC_NOSTR		=	54;		// No such street
			public const int	XC_MULT			=	55;		// Multiple match
			public const int	XC_BADURB		=	56;		// bad urbanization
			public const int	XC_FHERR		=	57;		// bad file access

			/// <summary>
			/// Eight consecutive codes from 80 to 87, one per RTE level. Each is the level number
			/// plus 80, for example RTE05 is 85.
			/// </summary>
			public const int    RTE00			=	80;		// Markable by DPS and eligible for lowest automation rate
			public const int    RTE01			=	81;		// Markable by DPS and eligible for lower automation rate
			public const int    RTE02			=	82;		// Markable by DPS and eligible for enhanced automation rate
			public const int    RTE03			=	83;		// Markable by DPS but ineligible for an automation discount
			public const int    RTE04			=	84;		// Input address failed: Markable at nondiscounted individual manual rate
			public const int    RTE05			=	85;		// Input address failed: Eligible for individual additional manual rate discounts
			public const int    RTE06			=	86;		// Input address failed: Eligible for highest discount on individual manual rate
			public const int    RTE07			=	87;		// Input address failed: Ineligible for presort rates

			// C/Z errors

			public const int	XC_GOODZIP		=	0;		// Good ZIP code
			public const int	XC_ARNG			=	40;
			public const int	XC_URNG			=	41;
			public const int	XC_BADZIP		=	60;		// Bad ZIP code
			public const int	XC_ZNF			=	61;		// ZIP Code not found in database

			// Error codes for the unzusps3.dll flags file functions
			public const int	FE00			=	100;	// flg file [ cannot access * ]
			public const int	FE01			=	101;	// flg file [ bad ZIP4 flag record lengths ]
			public const int	FE02			=	102;	// flg file [ bad delivery point barcode record length ]
			public const int	FE03			=	103;	// flg file [ bad residential flag record lengths ]
			public const int	FE04			=	104;	// flg file [ bad business flag record lengths ]
			public const int	FE05			=	105;	// flg file [ bad carrier route flag record lengths ]
			public const int	FE06			=	106;	// flg file [ bad congressional district record lengths ]
			public const int	FE07			=	107;	// flg file [ bad CMRA flag record lengths ]
			public const int	FE08			=	108;	// flg file [ bad elot file ]
			public const int	FE09			=	109;	// flg file [ bad zipmove file ]
			public const int	FE10			=	110;	// flg file [ time out ]
			public const int	FE11			=	111;	// flg file [ bad ZIP Code Type file ]
			public const int	FE12			=	112;	// flg file [ bad Carrier Address file ]
			public const int	FE13			=	113;	// flg file [ bad cache file records ]
			public const int	FE14			=	114;	// flg file [ bad CRIS file ]
			public const int	FE15			=	115;	// flg file [ bad PMB file ]
			public const int	FE16			=	116;	// flg file [ bad FIPS file ]
			public const int	FE17			=	117;	// flg file [ records overlap ]

		}

		#endregion Error Codes

		#region String Lengths

		/// <summary>
		/// Field widths in characters, as compile-time constants. ERRTXTLE (80) is the figure the
		/// BUFF_SIZE comment below builds the shared buffer size from.
		/// </summary>
		public class StringLengths
		{
			public const int ADDRLEN	= 50;
			public const int NBRLEN		= 24;
			public const int STRLEN		= 34;
			public const int UNITLEN	= 24;
			public const int RNGLEN		= 50;
			public const int CITYLEN	= 28;
			public const int STATELEN	=  2;
			public const int ZIPLEN		= 10;
			public const int ZIP4LEN	=  4;
			public const int URBLEN		= 28;
			public const int FIRMLEN	= 50;
			public const int DPBCLEN	=  3;
			public const int CRISLEN	=  4;
			public const int CDISTLEN	=  4;
			public const int CNAMLEN	= 40;
			public const int CADDRLEN	= 40;
			public const int FNAMLEN	= 30;
			public const int CNTYLEN	= 25;
			public const int FIPSLEN	=  3;
			public const int ACLEN		=  3;
			public const int TZLEN		=  6;
			public const int ERRTXTLE	= 80;
			public const int ADDRFLAGS	= 30;
			public const int RNAMLE		= 255;
			public const int DIRLEN		=  4;
			public const int SUFFIXLEN	= 6;
			public const int RRNBRLEN	= 6;
			public const int POBNBRLE	= 10;
			public const int SECYTYPEL	= 6;
			public const int SECYNBRL	= 10;

			public const int MATCHMAX	= 400;
		}

		#endregion

		#region StandardizedAddress

		/// <summary>
		/// Plain container whose fields all start as the empty string. The setters accept anything,
		/// including null. However, Address calls Trim on five of the fields, so setting any of
		/// those to null makes that getter throw a NullReferenceException.
		/// </summary>
		public class StandardizedAddress
		{
			#region Member Variables

			private string m_strStreetNumber = "";
			private string m_strStreetPreDirection = "";
			private string m_strStreetName = "";
			private string m_strStreetSuffix = "";
			private string m_strStreetPostDirection = "";
			private string m_strSecondaryAddressType = "";
			private string m_strSecondaryAddressNumber = "";
			private string m_strPOBox = "";
			private string m_strRuralRouteNumber = "";
			private string m_strHighwayContractorNumber = "";
			private string m_strCity = "";
			private string m_strState = "";
			private string m_strZip5 = "";
			private string m_strZip4 = "";
			private string m_strCounty = "";
			private string m_strCountry = "";
			private string m_strAreaCode = "";
			private string m_strTimeZone = "";
			private string m_strDeliveryPointBarCode = "";
			private string m_strCongressionalDistrict = "";
			private string m_strFIPS = "";

			/// <summary>
			/// Builds one line from number, pre-direction, name, suffix and post-direction, in that
			/// order. Each part is trimmed, blank parts are skipped, and single spaces separate the
			/// rest. For example, " 12 ", "", "Main", "St", "" gives "12 Main St".
			/// </summary>
			public string Address
			{
				get
				{
					string strAddress = "";
					if ("" != m_strStreetNumber.Trim())
						strAddress += m_strStreetNumber.Trim();
					if ("" != m_strStreetPreDirection.Trim())
					{
						// A space is added only when something is already in the result, so a
						// missing street number doesn't leave a leading space. For example, "",
						// "N", "Elm" gives "N Elm".
						if ("" != strAddress)
							strAddress += " ";
						strAddress += m_strStreetPreDirection.Trim();
					}
					if ("" != m_strStreetName.Trim())
					{
						if ("" != strAddress)
							strAddress += " ";
						strAddress += m_strStreetName.Trim();
					}
					if ("" != m_strStreetSuffix.Trim())
					{
						if ("" != strAddress)
							strAddress += " ";
						strAddress += m_strStreetSuffix.Trim();
					}
					if ("" != m_strStreetPostDirection.Trim())
					{
						if ("" != strAddress)
							strAddress += " ";
						strAddress += m_strStreetPostDirection.Trim();
					}
					return strAddress.Trim();
				}
			}

			public string StreetNumber
			{
				get { return m_strStreetNumber; }
				set { m_strStreetNumber = value; }
			}
			public string StreetPreDirection
			{
				get { return m_strStreetPreDirection; }
				set { m_strStreetPreDirection = value; }
			}
			public string StreetName
			{
				get { return m_strStreetName; }
				set { m_strStreetName = value; }
			}
			public string StreetSuffix
			{
				get { return m_strStreetSuffix; }
				set { m_strStreetSuffix = value; }
			}
			public string StreetPostDirection
			{
				get { return m_strStreetPostDirection; }
				set { m_strStreetPostDirection = value; }
			}
			public string SecondaryAddressType
			{
				get { return m_strSecondaryAddressType; }
				set { m_strSecondaryAddressType = value; }
			}
			public string SecondaryAddressNumber
			{
				get { return m_strSecondaryAddressNumber; }
				set { m_strSecondaryAddressNumber = value; }
			}
			/// <summary>
			/// Unlike Address, this joins the two raw fields without trimming or skipping blanks.
			/// "APT" and "4" give "APT 4", and two empty fields give a single space " ".
			/// </summary>
			public string SecondaryAddress
			{
				get
				{
					return m_strSecondaryAddressType + " " + m_strSecondaryAddressNumber;
				}
			}
			public string POBox
			{
				get { return m_strPOBox; }
				set { m_strPOBox = value; }
			}
			public string RuralRouteNumber
			{
				get { return m_strRuralRouteNumber; }
				set { m_strRuralRouteNumber = value; }
			}
			public string HighwayContractorNumber
			{
				get { return m_strHighwayContractorNumber; }
				set { m_strHighwayContractorNumber = value; }
			}
			public string City
			{
				get { return m_strCity; }
				set { m_strCity = value; }
			}
			public string State
			{
				get { return m_strState; }
				set { m_strState = value; }
			}
			/// <summary>
			/// Reads and writes m_strZip5 only. Zip4 is a separate field, and no property here
			/// joins the two.
			/// </summary>
			public string ZipCode
			{
				get { return m_strZip5; }
				set { m_strZip5 = value; }
			}
			public string Zip4
			{
				get { return m_strZip4; }
				set { m_strZip4 = value; }
			}
			public string County
			{
				get { return m_strCounty; }
				set { m_strCounty = value; }
			}
			public string Country
			{
				get { return m_strCountry; }
				set { m_strCountry = value; }
			}
			public string AreaCode
			{
				get { return m_strAreaCode; }
				set { m_strAreaCode = value; }
			}
			public string TimeZone
			{
				get { return m_strTimeZone; }
				set { m_strTimeZone = value; }
			}
			public string DeliveryPointBarCode
			{
				get { return m_strDeliveryPointBarCode; }
				set { m_strDeliveryPointBarCode = value; }
			}
			public string CongressionalDistrict
			{
				get { return m_strCongressionalDistrict; }
				set { m_strCongressionalDistrict = value; }
			}
			public string FIPS
			{
				get { return m_strFIPS; }
				set { m_strFIPS = value; }
			}

			#endregion
		}

		#endregion // StandardizedAddress

		#region Member Variables

		// name of DLL
		private const string UNZDLL = "unzdll64.dll";

		// handle for our DLL
		private IntPtr m_InstanceHandle = IntPtr.Zero;

		// define string builder size for return strings: the longest, the error text (ERRTXTLE), and its terminator

		private const int BUFF_SIZE = 81;

		// string builders
		private StringBuilder m_sbBuff1;
		/// <summary>
		/// The three buffers after m_sbBuff1 are used only by methods with two or more outputs. The
		/// single-output methods all go through m_sbBuff1, so each call replaces whatever an
		/// earlier call left there.
		/// </summary>
		private StringBuilder m_sbBuff2;
		private StringBuilder m_sbBuff3;
		private StringBuilder m_sbBuff4;
		#endregion

		#region DLL Imports
#pragma warning disable SYSLIB1054
		#region UNZDLL

		/// <summary>
		/// All imports use ExactSpelling, so the runtime looks up exactly the named entry point
		/// with no A or W suffix. They also use CharSet.Ansi, so strings cross as single-byte text.
		/// This function and DaysToExpire take no instance handle and are public, so callers use
		/// them directly rather than through a wrapper.
		/// </summary>
		[DllImport(UNZDLL, EntryPoint="UNZ_ERROR", ExactSpelling=true, CharSet=CharSet.Ansi)]
		public static extern int Error();

		[DllImport(UNZDLL, EntryPoint="UNZ_DAYSTOEXPIRE", ExactSpelling=true, CharSet=CharSet.Ansi)]
		public static extern int DaysToExpire();

		// This should was the InitInter function, should be quite compatible with other programming languages that can acces
		// the API but will not lend it self to releasing of the memory upon closing.
		[DllImport(UNZDLL, EntryPoint="UNZ_INIT", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern IntPtr Init();

		// This should was the InitInter_Ex function. It will allow
		// easy releasing of memory upon closing.
		[DllImport(UNZDLL, EntryPoint="UNZ_INIT_EX", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern IntPtr Init_Ex();

		/// <summary>
		/// Its bool result is what Terminate returns to the caller.
		/// </summary>
		[DllImport(UNZDLL, EntryPoint="UNZ_TERM", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern bool Term(IntPtr instanceHandle);

		// Check a standard address. All strings are the standard address format.
		[DllImport(UNZDLL, EntryPoint="UNZ_CHECKADDRESS", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern int CheckAddress (IntPtr instanceHandle, string strL1, string strL2, string strL3, string strL4);

		// Check a last line item, all strings are concatinated including last line keywords
		[DllImport(UNZDLL, EntryPoint="UNZ_CHECKLASTLINE", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern int CheckLastLine(IntPtr instanceHandle, string strL1);

		// will do basic verification on a ZIP and City/state entry
		[DllImport(UNZDLL, EntryPoint="UNZ_CHECKZIP", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern int CheckZip(IntPtr instanceHandle, string strL1, string strL2);

		/// <summary>
		/// Each StringBuilder goes across as a writable character buffer of its current capacity.
		/// After the call, the text the native side wrote there is copied back into the builder.
		/// This is why the wrappers read the builders only after the call returns.
		/// </summary>
		[DllImport(UNZDLL, EntryPoint="UNZ_GETSTDADDRESS", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetStdAddress (IntPtr instanceHandle, StringBuilder strAddr1, StringBuilder strAddr2, StringBuilder strAddr3, StringBuilder strAddr4);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETERRORTEXT", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetErrorText (IntPtr instanceHandle, StringBuilder strErrTxt);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETADDRESSFLAGS", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetAddressFlags (IntPtr instanceHandle, StringBuilder strErrTxt);

		// get functions
		[DllImport(UNZDLL, EntryPoint="UNZ_GETADDRESSTYPE", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetAddressType(IntPtr instanceHandle, StringBuilder strErrTxt);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETZIPTYPE", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetZipType(IntPtr instanceHandle, StringBuilder strErrTxt);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETCITYSTZIP", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetCityStZip (IntPtr instanceHandle, StringBuilder strCity, StringBuilder strState, StringBuilder strZIP);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETCITY", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetCity(IntPtr instanceHandle, StringBuilder strCity);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETSTATE", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetState(IntPtr instanceHandle, StringBuilder strState);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETZIP", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetZip(IntPtr instanceHandle, StringBuilder strZIP);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETSTREETPARTS", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetStreetParts(IntPtr instanceHandle, StringBuilder strNumber, StringBuilder strStreet, StringBuilder strUnit);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETSTREETNUMBER", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetStreetNumber(IntPtr instanceHandle, StringBuilder strNumber);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETSTREETNAME", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetStreetName(IntPtr instanceHandle, StringBuilder strStreet);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETSECONDARY", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetSecondary(IntPtr instanceHandle, StringBuilder strUnit);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETDPBC", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetDPBC(IntPtr instanceHandle, StringBuilder strDPBC);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETCOUNTY", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetCounty(IntPtr instanceHandle, StringBuilder strCounty);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETCNTYFIPS", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetCntyFIPS(IntPtr instanceHandle, StringBuilder strCntyFIPS);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETAREACODE", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetAreaCode(IntPtr instanceHandle, StringBuilder strAreacode);

		/// <summary>
		/// The one single-buffer getter that also returns an int. GetTimezone below passes that
		/// value through.
		/// </summary>
		[DllImport(UNZDLL, EntryPoint="UNZ_GETTIMEZONE", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern int GetTimezone(IntPtr instanceHandle, StringBuilder strTimezone);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETADDRRANGE", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetAddrRange(IntPtr instanceHandle, StringBuilder strRange);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETCONGDIST", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetCongDist(IntPtr instanceHandle, StringBuilder strCongDist);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETSTATS", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetStats(IntPtr instanceHandle, StringBuilder strTotal, StringBuilder strZIP4, StringBuilder str5Digit, StringBuilder strCRRT);

		/// <summary>
		/// Protected, with no public wrapper in this class, so only a derived class can call it.
		/// The same holds for Init.
		/// </summary>
		[DllImport(UNZDLL, EntryPoint="UNZ_BUILD3553", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern bool Build3553(IntPtr instanceHandle, StringBuilder strRFname);

		/// <summary>
		/// The public GetMatchCount wrapper passes this count through; GetMatchAddr takes an item
		/// number as its index argument.
		/// </summary>
		[DllImport(UNZDLL, EntryPoint="UNZ_GETMATCHCOUNT", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern int GetMatchCount(IntPtr instanceHandle);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETSTREETCOUNT", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern int GetStreetCount(IntPtr instanceHandle, StringBuilder strCityST);

		/// <summary>
		/// Returns a bool for whether the native side reported an item for the given stnbr.
		/// </summary>
		[DllImport(UNZDLL, EntryPoint="UNZ_GETSTREETITEM", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern bool GetStreetItem(IntPtr instanceHandle, int stnbr, StringBuilder strStreet);

		[DllImport(UNZDLL, EntryPoint="UNZ_GETMATCHADDR", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern bool GetMatchAddr(IntPtr instanceHandle, int item, StringBuilder strL1, StringBuilder strL2, StringBuilder strL3, StringBuilder strL4);

		/// <summary>
		/// Fourteen output buffers in a fixed order. The GetAddrComp wrapper must pass its builders
		/// in exactly this order, because the arguments are matched by position.
		/// </summary>
		[DllImport(UNZDLL, EntryPoint="UNZ_GETADDRCOMP", ExactSpelling=true, CharSet=CharSet.Ansi)]
		protected static extern void GetAddrComp(IntPtr instanceHandle, StringBuilder strL1, StringBuilder strL2, StringBuilder strL3, StringBuilder strL4, StringBuilder strL5, StringBuilder strL6, StringBuilder strL7, StringBuilder strL8, StringBuilder strL9, StringBuilder strL10, StringBuilder strL11, StringBuilder strL12, StringBuilder strL13, StringBuilder strL14);

#pragma warning restore SYSLIB1054
		#endregion

		#endregion

		#region Constructor

		/// <summary>
		/// Only creates the four buffers, each with room for BUFF_SIZE characters. No native
		/// instance exists until Initialize runs, whether called directly or by the first wrapper
		/// call.
		/// </summary>
		public AddressDB()
		{
			// initialize our string builder instances
			m_sbBuff1 = new StringBuilder(BUFF_SIZE);
			m_sbBuff2 = new StringBuilder(BUFF_SIZE);
			m_sbBuff3 = new StringBuilder(BUFF_SIZE);
			m_sbBuff4 = new StringBuilder(BUFF_SIZE);
		}

		#endregion

		#region Destructors

		/// <summary>
		/// Runs on the finalizer thread when the object is collected, and releases a handle the
		/// caller never terminated. If Terminate was already called, the handle is zero and this
		/// call does nothing.
		/// </summary>
		~AddressDB()
		{
			// call the terminate function to cleanup any active instance handles
			// upon closing, this is important if we are leverging th unzdll64.dll
			Terminate();
		}

		#endregion

		#region Exposed Methods

		/// <summary>
		/// Calls Init_Ex only while the handle is zero, so repeated calls are cheap and never
		/// create a second instance. If Init_Ex returns zero, the method returns false, and the
		/// next call tries again.
		/// </summary>
		public bool Initialize()
		{
			// if we do not have an instance handle go ahead and initizlie
			if (m_InstanceHandle == IntPtr.Zero)
				m_InstanceHandle = Init_Ex();

			// return the intialized state
			return this.Initialized;
		}

		/// <summary>
		/// Returns true when there is nothing to release. Otherwise it returns whatever Term
		/// reports.
		/// </summary>
		public bool Terminate()
		{
			bool blnRet = true;

			// if the instance handle is valid, call the terminate function
			if (this.Initialized)
			{
				blnRet = Term(m_InstanceHandle);
				// The handle is cleared whatever Term returned. A later wrapper call therefore
				// creates a fresh instance instead of reusing the old handle.
				m_InstanceHandle = IntPtr.Zero;
			}

			return blnRet;
		}

		/// <summary>
		/// Returns -1 when no native instance could be created; -1 is not among the ErrorCodes
		/// values. The inner call goes to the static extern because of its extra IntPtr argument,
		/// not back into this method.
		/// </summary>
		public int CheckAddress (string strL1, string strL2, string strL3, string strL4)
		{
			int intError = -1;

			if (this.Initialize())
				intError = CheckAddress (m_InstanceHandle, strL1, strL2, strL3, strL4);

			return intError;
		}

		/// <summary>
		/// Same pattern as CheckAddress: -1 when initialization fails, otherwise the native return
		/// value unchanged.
		/// </summary>
		public int CheckLastLine (string strL1)
		{
			int intError = -1;

			if (this.Initialize())
				intError = CheckLastLine(m_InstanceHandle, strL1);

			return intError;
		}

		/// <summary>
		/// Both strings are only read. Neither ref argument is assigned here, so the caller's
		/// variables come back unchanged.
		/// </summary>
		public int CheckZip (ref string strL1, ref string strL2)
		{
			int intError = -1;

			if (this.Initialize())
				intError = CheckZip(m_InstanceHandle, strL1, strL2);

			return intError;
		}

		/// <summary>
		/// Each buffer is first loaded with the caller's string, then filled by the native call,
		/// then copied back into the same ref argument. If initialization fails, all four strings
		/// are left exactly as they were passed in.
		/// </summary>
		public void GetStdAddress (ref string strFirmHigh, ref string strPRUrb, ref string strDelLine, ref string strLastLine)
		{
			if (this.Initialize())
			{
				// Loading each buffer first clears text left over from any earlier call on this
				// instance. Without this, a shorter result could be read together with stale
				// characters.
				setStringBuilder(ref m_sbBuff1, strFirmHigh);
				setStringBuilder(ref m_sbBuff2, strPRUrb);
				setStringBuilder(ref m_sbBuff3, strDelLine);
				setStringBuilder(ref m_sbBuff4, strLastLine);

				GetStdAddress (m_InstanceHandle, m_sbBuff1, m_sbBuff2, m_sbBuff3, m_sbBuff4);

				strFirmHigh = m_sbBuff1.ToString();
				strPRUrb = m_sbBuff2.ToString();
				strDelLine = m_sbBuff3.ToString();
				strLastLine = m_sbBuff4.ToString();
			}
		}

		/// <summary>
		/// Uses the 81-character shared buffer, which the BUFF_SIZE comment sizes for the
		/// 80-character error text plus its terminator.
		/// </summary>
		public void GetErrorText (ref string strErrTxt)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strErrTxt);

				GetErrorText (m_InstanceHandle, m_sbBuff1);

				strErrTxt = m_sbBuff1.ToString();
			}
		}

		/// <summary>
		/// Same single-buffer pattern: m_sbBuff1 is reset to the passed string, filled natively,
		/// and its text assigned back to the ref argument.
		/// </summary>
		public void GetAddressFlags (ref string strErrTxt)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strErrTxt);

				GetAddressFlags(m_InstanceHandle, m_sbBuff1);

				strErrTxt = m_sbBuff1.ToString();
			}
		}

		public void GetAddressType (ref string strAddrType)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strAddrType);

				GetAddressType(m_InstanceHandle, m_sbBuff1);

				strAddrType = m_sbBuff1.ToString();
			}
		}

		public void GetZipType (ref string strErrTxt)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strErrTxt);

				GetZipType(m_InstanceHandle, m_sbBuff1);

				strErrTxt = m_sbBuff1.ToString();
			}
		}

		/// <summary>
		/// Three outputs use the first three shared buffers. m_sbBuff4 keeps whatever it last held,
		/// because it is not passed here.
		/// </summary>
		public void GetCityStZip (ref string strCity, ref string strState, ref string strZIP)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strCity);
				setStringBuilder(ref m_sbBuff2, strState);
				setStringBuilder(ref m_sbBuff3, strZIP);

				GetCityStZip(m_InstanceHandle, m_sbBuff1, m_sbBuff2, m_sbBuff3);

				strCity = m_sbBuff1.ToString();
				strState = m_sbBuff2.ToString();
				strZIP = m_sbBuff3.ToString();
			}
		}

		/// <summary>
		/// Like the other single-value getters, it changes strCity only after a successful
		/// Initialize. On failure, the caller's value stays as it was.
		/// </summary>
		public void GetCity (ref string strCity)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strCity);

				GetCity(m_InstanceHandle, m_sbBuff1);

				strCity = m_sbBuff1.ToString();
			}
		}

		public void GetState (ref string strState)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strState);

				GetState(m_InstanceHandle, m_sbBuff1);

				strState = m_sbBuff1.ToString();
			}
		}

		public void GetZip (ref string strZIP)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strZIP);

				GetZip(m_InstanceHandle, m_sbBuff1);

				strZIP = m_sbBuff1.ToString();
			}
		}

		/// <summary>
		/// The number, street and unit come back in the first three buffers, in the same order as
		/// the arguments.
		/// </summary>
		public void GetStreetParts (ref string strNumber, ref string strStreet, ref string strUnit)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strNumber);
				setStringBuilder(ref m_sbBuff2, strStreet);
				setStringBuilder(ref m_sbBuff3, strUnit);

				GetStreetParts(m_InstanceHandle, m_sbBuff1, m_sbBuff2, m_sbBuff3);

				strNumber = m_sbBuff1.ToString();
				strStreet = m_sbBuff2.ToString();
				strUnit = m_sbBuff3.ToString();
			}
		}

		public void GetStreetNumber (ref string strNumber)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strNumber);

				GetStreetNumber(m_InstanceHandle, m_sbBuff1);

				strNumber = m_sbBuff1.ToString();
			}
		}

		public void GetStreetName (ref string strStreet)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strStreet);

				GetStreetName(m_InstanceHandle, m_sbBuff1);

				strStreet = m_sbBuff1.ToString();
			}
		}

		public void GetSecondary (ref string strUnit)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strUnit);

				GetSecondary(m_InstanceHandle, m_sbBuff1);

				strUnit = m_sbBuff1.ToString();
			}
		}

		public void GetDPBC (ref string strDPBC)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strDPBC);

				GetDPBC(m_InstanceHandle, m_sbBuff1);

				strDPBC = m_sbBuff1.ToString();
			}
		}

		public void GetCounty (ref string strCounty)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strCounty);

				GetCounty(m_InstanceHandle, m_sbBuff1);

				strCounty = m_sbBuff1.ToString();
			}
		}

		public void GetCntyFIPS (ref string strCntyFIPS)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strCntyFIPS);

				GetCntyFIPS(m_InstanceHandle, m_sbBuff1);

				strCntyFIPS = m_sbBuff1.ToString();
			}
		}

		public void GetAreaCode (ref string strAreacode)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strAreacode);

				GetAreaCode(m_InstanceHandle, m_sbBuff1);

				strAreacode = m_sbBuff1.ToString();
			}
		}

		/// <summary>
		/// Returns -1 without touching strTimezone if no native instance exists. Otherwise it
		/// returns the native int and replaces strTimezone with the buffer text.
		/// </summary>
		public int GetTimezone(ref string strTimezone)
		{
			int intError = -1;

			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strTimezone);

				intError = GetTimezone(m_InstanceHandle, m_sbBuff1);

				strTimezone = m_sbBuff1.ToString();
			}

			return intError;
		}

		public void GetAddrRange (ref string strRange)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strRange);

				GetAddrRange(m_InstanceHandle, m_sbBuff1);

				strRange = m_sbBuff1.ToString();
			}
		}

		public void GetCongDist (ref string strCongDist)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strCongDist);

				GetCongDist(m_InstanceHandle, m_sbBuff1);

				strCongDist = m_sbBuff1.ToString();
			}
		}

		/// <summary>
		/// The four statistics come back as text, not numbers. Callers must parse them themselves.
		/// </summary>
		public void GetStats (ref string strTotal, ref string strZIP4, ref string str5Digit, ref string strCRRT)
		{
			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strTotal);
				setStringBuilder(ref m_sbBuff2, strZIP4);
				setStringBuilder(ref m_sbBuff3, str5Digit);
				setStringBuilder(ref m_sbBuff4, strCRRT);

				GetStats(m_InstanceHandle, m_sbBuff1, m_sbBuff2, m_sbBuff3, m_sbBuff4);

				strTotal = m_sbBuff1.ToString();
				strZIP4 = m_sbBuff2.ToString();
				str5Digit = m_sbBuff3.ToString();
				strCRRT = m_sbBuff4.ToString();
			}
		}

		/// <summary>
		/// -1 signals that initialization failed. Any other value is the native count, passed
		/// through unchanged.
		/// </summary>
		public int GetMatchCount()
		{
			int intError = -1;

			if (this.Initialize())
				intError = GetMatchCount(m_InstanceHandle);

			return intError;
		}

		/// <summary>
		/// The city/state text goes in through m_sbBuff1, and whatever the native call leaves in
		/// that buffer is copied back into strCitySt. The int result is the native return value, or
		/// -1 if no instance could be created.
		/// </summary>
		public int GetStreetCount (ref string strCitySt)
		{
			int intError = -1;

			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strCitySt);

				intError = GetStreetCount(m_InstanceHandle, m_sbBuff1);

				strCitySt = m_sbBuff1.ToString();
			}

			return intError;
		}

		/// <summary>
		/// strStreet is replaced with the buffer contents whenever initialization succeeds, even
		/// when the native call returns false. It is left untouched only when initialization fails.
		/// </summary>
		public bool GetStreetItem (int stnbr, ref string strStreet)
		{
			bool blnHit = false;

			if (this.Initialize())
			{
				setStringBuilder(ref m_sbBuff1, strStreet);

				blnHit = GetStreetItem(m_InstanceHandle, stnbr, m_sbBuff1);

				strStreet = m_sbBuff1.ToString();
			}

			return blnHit;
		}

		/// <summary>
		/// Checks Initialized rather than calling Initialize, so this method never creates a native
		/// instance. Unless an earlier call has already set up the handle, it returns false and
		/// leaves all four strings as passed.
		/// </summary>
		public bool GetMatchAddr(int item, ref string strFirmHigh, ref string strPRUrb, ref string strDelLine, ref string strLastLine)
		{
			bool blnHit = false;

			if (this.Initialized)
			{
				setStringBuilder(ref m_sbBuff1, strFirmHigh);
				setStringBuilder(ref m_sbBuff2, strPRUrb);
				setStringBuilder(ref m_sbBuff3, strDelLine);
				setStringBuilder(ref m_sbBuff4, strLastLine);

				blnHit = GetMatchAddr(m_InstanceHandle, item, m_sbBuff1, m_sbBuff2, m_sbBuff3, m_sbBuff4);

				strFirmHigh = m_sbBuff1.ToString();
				strPRUrb = m_sbBuff2.ToString();
				strDelLine = m_sbBuff3.ToString();
				strLastLine = m_sbBuff4.ToString();
			}

			return blnHit;
		}

		/// <summary>
		/// Uses fourteen new builders rather than the four shared ones, because it needs more
		/// outputs than there are shared buffers. Each builder starts with the caller's string as
		/// its contents, with room for BUFF_SIZE characters of output.
		/// </summary>
		public void GetAddrComp(ref string strNumber, ref string strPredir, ref string strStreet, ref string strSuffix,
			ref string strPostdir, ref string strSecyType, ref string strSecyNbr, ref string strPOB, ref string strRR,
			ref string strHC, ref string strCity, ref string strState, ref string strZIP5, ref string strZIP4)
		{
			// Fourteen local builders are created on each call, so this method doesn't touch the
			// shared buffers. A null input string simply starts its builder empty.
			if (this.Initialize())
			{
				StringBuilder sbNumber = new StringBuilder(strNumber, BUFF_SIZE);
				StringBuilder sbPredir = new StringBuilder(strPredir, BUFF_SIZE);
				StringBuilder sbStreet = new StringBuilder(strStreet, BUFF_SIZE);
				StringBuilder sbSuffix = new StringBuilder(strSuffix, BUFF_SIZE);
				StringBuilder sbPostdir = new StringBuilder(strPostdir, BUFF_SIZE);
				StringBuilder sbSecyType = new StringBuilder(strSecyType, BUFF_SIZE);
				StringBuilder sbSecyNbr = new StringBuilder(strSecyNbr, BUFF_SIZE);
				StringBuilder sbPOB = new StringBuilder(strPOB, BUFF_SIZE);
				StringBuilder sbRR = new StringBuilder(strRR, BUFF_SIZE);
				StringBuilder sbHC = new StringBuilder(strHC, BUFF_SIZE);
				StringBuilder sbCity = new StringBuilder(strCity, BUFF_SIZE);
				StringBuilder sbState = new StringBuilder(strState, BUFF_SIZE);
				StringBuilder sbZIP5 = new StringBuilder(strZIP5, BUFF_SIZE);
				StringBuilder sbZIP4 = new StringBuilder(strZIP4, BUFF_SIZE);

				// The builders are passed in the order the import declares. The native side fills
				// them all before any is read back.
				GetAddrComp(m_InstanceHandle, sbNumber, sbPredir, sbStreet, sbSuffix, sbPostdir, sbSecyType, sbSecyNbr,
					sbPOB, sbRR, sbHC, sbCity, sbState, sbZIP5, sbZIP4);

				strNumber = sbNumber.ToString();
				strPredir = sbPredir.ToString();
				strStreet = sbStreet.ToString();
				strSuffix = sbSuffix.ToString();
				strPostdir = sbPostdir.ToString();
				strSecyType = sbSecyType.ToString();
				strSecyNbr = sbSecyNbr.ToString();
				strPOB = sbPOB.ToString();
				strRR = sbRR.ToString();
				strHC = sbHC.ToString();
				strCity = sbCity.ToString();
				strState = sbState.ToString();
				strZIP5 = sbZIP5.ToString();
				strZIP4 = sbZIP4.ToString();
			}
		}

		#endregion

		#region Helper Methods / Functions

		/// <summary>
		/// Empties the builder, then appends the new value if it isn't null. For example, a buffer
		/// left holding "MAIN ST" and a value of "12" ends as "12", and a null value leaves it
		/// empty. The builder's capacity is kept, so the buffer size passed to native code stays at
		/// least BUFF_SIZE.
		/// </summary>
		private void setStringBuilder(ref StringBuilder sbReset, string strValue)
		{
			sbReset.Remove(0, sbReset.Length);
			if (null != strValue)
				sbReset.Append (strValue);
		}

		#endregion

		#region Properties

		// is our class instance initialized?
		public bool Initialized
		{
			// True exactly when a native handle is held. Initialize sets it, Terminate clears it,
			// and GetMatchAddr checks it without creating a handle.
			get { return m_InstanceHandle != IntPtr.Zero; }
		}

		#endregion
	}
}
