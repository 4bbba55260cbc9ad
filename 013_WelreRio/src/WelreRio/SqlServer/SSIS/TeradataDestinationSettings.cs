/*
 * Holds the Teradata load options as a plain object and converts them to and from a
 * semicolon-separated key=value string. The constructor parses that string into private fields and
 * gives each missing key a default, while ToString writes all nine keys back in a fixed order, so
 * parsing its output restores the same values. The defaults match the ones the destination
 * component gives its custom properties.
 */
using System;
using System.Collections;
using System.Data.Common;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
	public class TeradataDestinationSettings
	{
		/// <summary>
		/// These are the separators of the serialized form; the constructor and ToString use the
		/// same characters as literals.
		/// </summary>
		internal static class Consts
		{
			public const char PropertySeparator = ';';

			public const char ValueSeparator = '=';
		}

		private int errorLimit;

		private bool dataEncryption;

		private string errorTable;

		private int minSessions;

		private int maxSessions;

		private string traceFile;

		private int tenacityHours;

		private int tenacitySleep;

		private bool appendErrorTable;

		[LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
		[LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "AppendErrorTableDescription")]
		public bool AppendErrorTable
		{
			get
			{
				return this.appendErrorTable;
			}
			set
			{
				this.appendErrorTable = value;
			}
		}

		[LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
		[LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "DataEncryptionDescription")]
		public bool DataEncryption
		{
			get
			{
				return this.dataEncryption;
			}
			set
			{
				this.dataEncryption = value;
			}
		}

		[LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
		[LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "ErrorLimitDescription")]
		public int ErrorLimit
		{
			get
			{
				return this.errorLimit;
			}
			set
			{
				this.errorLimit = value;
			}
		}

		[LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
		[LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "ErrorTableDescription")]
		public string ErrorTable
		{
			get
			{
				return this.errorTable;
			}
			set
			{
				this.errorTable = value;
			}
		}

		[LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
		[LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "MaxSessionsDescription")]
		public int MaxSessions
		{
			get
			{
				return this.maxSessions;
			}
			set
			{
				this.maxSessions = value;
			}
		}

		[LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
		[LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "MinSessionsDescription")]
		public int MinSessions
		{
			get
			{
				return this.minSessions;
			}
			set
			{
				this.minSessions = value;
			}
		}

		public virtual string TraceFile
		{
			get
			{
				return this.traceFile;
			}
			set
			{
				this.traceFile = value;
			}
		}

		[LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
		[LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "TenacityHoursDescription")]
		public int TenacityHours
		{
			get
			{
				return this.tenacityHours;
			}
			set
			{
				this.tenacityHours = value;
			}
		}

		[LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
		[LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "TenacitySleepDescription")]
		public int TenacitySleep
		{
			get
			{
				return this.tenacitySleep;
			}
			set
			{
				this.tenacitySleep = value;
			}
		}

		public TeradataDestinationSettings(string settingsSerialized)
		{
			Hashtable hashtables = new Hashtable();
			// A null input throws at Split; entries without '=' or with a blank key are skipped,
			// and keys are case-sensitive, so "errorlimit" does not match ErrorLimit.
			string[] strArrays = settingsSerialized.Split(new char[] { ';' });
			for (int i = 0; i < strArrays.Length; i++)
			{
				string[] strArrays1 = strArrays[i].Split(new char[] { '=' });
				if (strArrays1.Length > 1 && !string.IsNullOrWhiteSpace(strArrays1[0]))
				{
					// Keys and values are trimmed, so " MaxSessions = 8 " stores "8" under
					// MaxSessions; a key that appears twice keeps its last value.
					hashtables[strArrays1[0].Trim()] = strArrays1[1].Trim();
				}
			}
			// Each absent key falls back to its default (0, false, empty, 1, 4, empty, 4, 6,
			// false), and a value that is present but does not parse as an int or bool makes
			// Convert throw. For example, "ErrorLimit=5;MaxSessions=8" gives errorLimit 5,
			// maxSessions 8 and the defaults elsewhere.
			this.errorLimit = (!hashtables.Contains("ErrorLimit") ? 0 : Convert.ToInt32(hashtables["ErrorLimit"]));
			this.dataEncryption = (!hashtables.Contains("DataEncryption") ? false : Convert.ToBoolean(hashtables["DataEncryption"]));
			this.errorTable = (!hashtables.Contains("ErrorTable") ? string.Empty : Convert.ToString(hashtables["ErrorTable"]));
			this.minSessions = (!hashtables.Contains("MinSessions") ? 1 : Convert.ToInt32(hashtables["MinSessions"]));
			this.maxSessions = (!hashtables.Contains("MaxSessions") ? 4 : Convert.ToInt32(hashtables["MaxSessions"]));
			this.traceFile = (!hashtables.Contains("TraceFile") ? string.Empty : Convert.ToString(hashtables["TraceFile"]));
			this.tenacityHours = (!hashtables.Contains("TenacityHours") ? 4 : Convert.ToInt32(hashtables["TenacityHours"]));
			this.tenacitySleep = (!hashtables.Contains("TenacitySleep") ? 6 : Convert.ToInt32(hashtables["TenacitySleep"]));
			this.appendErrorTable = (!hashtables.Contains("AppendErrorTable") ? false : Convert.ToBoolean(hashtables["AppendErrorTable"]));
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Names and values are paired by index, so the two arrays must stay in the same order.
			// Every entry ends with ';', as in "ErrorLimit=0;DataEncryption=False;ErrorTable=;…";
			// booleans are written as True or False, which Convert.ToBoolean reads back.
			string[] strArrays = new string[] { "ErrorLimit", "DataEncryption", "ErrorTable", "MinSessions", "MaxSessions", "TraceFile", "TenacityHours", "TenacitySleep", "AppendErrorTable" };
			string[] str = new string[] { Convert.ToString(this.errorLimit), Convert.ToString(this.dataEncryption), this.errorTable, Convert.ToString(this.minSessions), Convert.ToString(this.maxSessions), this.traceFile, Convert.ToString(this.tenacityHours), Convert.ToString(this.tenacitySleep), Convert.ToString(this.appendErrorTable) };
			for (int i = 0; i < strArrays.Length; i++)
			{
				stringBuilder.Append(strArrays[i]);
				stringBuilder.Append('=');
				stringBuilder.Append(str[i]);
				stringBuilder.Append(';');
			}
			return stringBuilder.ToString();
		}
	}
}
