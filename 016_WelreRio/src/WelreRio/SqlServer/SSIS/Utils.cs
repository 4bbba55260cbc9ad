/*
 * Static helpers shared by the SSIS components: registry settings, wildcard matching and file
 * lookup, reflection accessors, XML and JSON serialization, connection handling, DTS type mapping,
 * web calls and stream buffering. Most methods stand alone and take everything they need as
 * arguments. The state they do share is the registry base path set by the static constructor, the
 * media-type table and character-reference regex built on first use, and the cached wrapper CLSID.
 * GetInstallFolder and SetRegistryValue both go through GetRegistryValue, which falls back to
 * RegistryBasePath. The XML helpers share one set of writer and reader settings, so their output
 * and parsing rules stay consistent.
 */
using System;
using System.Collections;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Reflection;
using System.IO;
using Microsoft.Win32;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Caching.BackingStoreImplementations;
using Microsoft.Practices.EnterpriseLibrary.Caching.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using GemBox.Document;
using GemBox.Pdf;
using LitJson;
using WelreRio.MessageQueue;
using System.Text;
using System.Linq;
using System.Threading;
using Ciloci.Flee;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Data;
using System.Data.Common;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.ManagedMsg;
using System.Data.Odbc;
using System.Net;
using System.Diagnostics;
using System.ComponentModel.Design;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using LicenseManager = System.ComponentModel.LicenseManager;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Utility class
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// SSIS+ Consts
        /// </summary>
        internal static class Consts
        {
            /// <summary>
            /// Composite format with a single {0} slot for the description of the missing value.
            /// </summary>
            public const string RegistryValue_1P = "Unable to retrieve registry value {0}";

            public const string ContactInfo = "; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;";

            public const string LibraryTitle = "WELRERIO SSIS+";

            public const string NameSeparator = "_";

            /// <summary>
            /// Marker text kept with the other product constants; nothing in this class reads it.
            /// </summary>
            public const string CompositeIOIndicator = "{}";

            /// <summary>
            /// Prefix that GenerateTempFileName puts before "_TPC_" and a fresh GUID when it names
            /// a temporary folder.
            /// </summary>
            public const string TempFolderPrefix = "WELRERIO";

            /// <summary>
            /// Full assembly display name with culture and public key token, so a lookup by this
            /// string binds to one specific strong-named assembly rather than any assembly with the
            /// same simple name.
            /// </summary>
            public const string Lib = "WelreRio.SSISPlus.2016, Version=1.0.0.0, Culture=neutral, PublicKeyToken=16cf490bb80c34ea";

            public const string UILib = "WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";

            public const string TaskType = "DTS100";
        }

        /// <summary>
        /// Runs once before any static member of Utils is first used. It picks the registry key id,
        /// then reads that id's entry from License.AllRegistryBasePaths, so RegistryBasePath is
        /// already set when any registry helper runs.
        /// </summary>
        static Utils()
        {
            License.RegistryKeyId = DigitalProductId.Key.SQL2016;
            RegistryBasePath = License.AllRegistryBasePaths[License.RegistryKeyId];
        }

        /// <summary>
        /// Registry base key path. Default is HKEY_LOCAL_MACHINE\SOFTWARE\WelreRio\SSIS+ for 64bit OS and HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\WelreRio\SSIS+ for 32 bit.
        /// </summary>
        private static string regBase;
		/// <summary>
		/// Settable, so callers can point every registry lookup that passes no explicit key
		/// somewhere else. GetRegistryValue and SetRegistryValue read it again on each call.
		/// </summary>
		public static string RegistryBasePath
		{
			get { return regBase; }
            set { regBase = value; }
		}

		/// <summary>
		/// Helper function, converts 64 bit registry keys to 32 bit.
		/// </summary>
		/// <param name="keyName">Key Name</param>
		/// <returns>Converted key name</returns>
		private static string GetRegistryKeyName(string keyName)
		{
            // Only keys under HKLM\SOFTWARE\WelreRio are rewritten. Any other key name comes back
            // unchanged, so the fallback lookup reads the same key twice.
            return keyName.Replace("HKEY_LOCAL_MACHINE\\SOFTWARE\\WelreRio\\", "HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\WelreRio\\");
		}

		/// <summary>
		/// Gets the Component's installation folder from Registry
		/// </summary>
		/// <returns>Installation folder</returns>
		public static string GetInstallFolder()
		{
			// The cast expects a string value. A value of another registry kind throws
			// InvalidCastException, and a missing value has already thrown inside
			// GetRegistryValue.
			return (string) GetRegistryValue("InstallFolder");
		}

		/// <summary>
		/// Reades Registry settings
		/// </summary>
		/// <param name="setting">Setting</param>
		/// <param name="keyName">Registry Key</param>
		/// <returns>Setting's value</returns>
		public static object GetRegistryValue(string setting, string keyName = null)
		{
			// A null key name means the shared base path; any other key is used exactly as given.
			if (keyName == null)
				keyName = Utils.RegistryBasePath;
			// Passing null as the default makes a missing value and a missing key look the same:
			// both come back as null.
			object val = Registry.GetValue(keyName, setting, null);
			// Second try on the Wow6432Node form of the key, for settings that were registered
			// under the 32-bit view.
			if (val == null)
				val = Registry.GetValue(GetRegistryKeyName(keyName), setting, null);
            // Neither view had the value, so the lookup fails with a message that names both the
            // key and the setting.
            if (val == null)
                throw new Exception(string.Format(Res.Common.RegistryValue_1P, string.Format(Res.Common.SettingAndPath_2P, keyName, setting)));
			return val;
		}

		/// <summary>
		/// Saves registry setting
		/// </summary>
		/// <param name="setting">Setting</param>
		/// <param name="value">Value</param>
		public static void SetRegistryValue(string setting, object value)
		{
			// Reads the current value first, and that read throws when the setting does not exist.
			// This method can therefore only change settings that are already present.
			object curval = GetRegistryValue(setting);
			// A 32-bit process (IntPtr.Size == 4) writes to the plain base path, which the OS
			// redirects to Wow6432Node for 32-bit processes. A 64-bit process names the
			// Wow6432Node path itself, so both kinds of process write the same location.
			if (value != curval)
				Registry.SetValue(IntPtr.Size == 4 ? RegistryBasePath : GetRegistryKeyName(RegistryBasePath), setting, value);
		}

		/// <summary>
		/// Returns true if two strings are equal and 
		/// excludes the wild card character "?" and "*".
		/// </summary>
		/// <param name="expression"> The wildcard expression to compare.</param>
		/// <param name="target"> The target string to compare.</param>
		/// <returns> The status of the equalness of expression and target.</returns>
		public static bool IsWildcardMatch(string expression, int expressionStart, string target, int targetStart)
		{
			// Declared outside the loop because, once the loop ends, it tells how many characters
			// of both strings were consumed in step.
			int currentChar;
			// Walks expression and target together from their start offsets and stops as soon as
			// either one runs out.
			for (currentChar = 0; currentChar + expressionStart < expression.Length && (currentChar + targetStart) < target.Length; currentChar++)
			{
				switch (expression[currentChar + expressionStart])
				{
					// A star tries every amount of the remaining target it could swallow, from
					// none to all of it, and recurses on the rest of the expression. Example "a*c"
					// against "abc": at the star, i=0 compares "c" with "bc" and fails; i=1
					// compares "c" with "c" and succeeds.
					case '*':
						// The bound uses <= so that the star may also consume the whole rest of
						// the target, which leaves an empty target for the recursive call.
						for (int i = 0; i+ currentChar + targetStart <= target.Length; i++)
						{
							if (IsWildcardMatch(expression, currentChar + expressionStart + 1, target, currentChar + targetStart + i))
								return true;
						}
						// No split worked. The recursive calls have already judged the remainder,
						// so the outer loop never continues past a star.
						return false;
					case '?':
						// bugfix 2822: note that we must not replace . with ? during search 
						//   and then Monitor. should find Monitor.Class1 while Monitor? should not
						if (target[currentChar + targetStart] == '.')
							return false;
						break;
					default:
						// Literal characters are compared by exact char value, so matching is
						// case-sensitive.
						if (expression[currentChar + expressionStart] != target[currentChar + targetStart])
							return false;
						break;
				}
			}
			// rest is the first expression character that the loop did not consume.
			int rest = currentChar + expressionStart;
			// Trailing stars are skipped only when the target is fully consumed, because at that
			// point they can only match the empty string. Example "abc*" against "abc": the loop
			// stops at 3, the star is skipped and rest reaches the expression length.
			while (currentChar + targetStart == target.Length && rest < expression.Length && expression[rest] == '*')
				++rest;
			// Both strings must be used up. "ab" against "abc" fails here because one target
			// character is left over.
			return rest == expression.Length && currentChar + targetStart == target.Length;
		}

		/// <summary>
		/// Reflection methods - GetField
		/// </summary>
		/// <param name="o">Object.</param>
		/// <param name="field">Field property.</param>
		/// <returns>Object result if any.</returns>
		public static Object GetField(Object o, string field)
		{
            // Public and non-public instance fields of the object's runtime type are found, but
            // static fields are not. A name that resolves to nothing makes InvokeMember throw.
            return o.GetType().InvokeMember(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField, null, o, new Object[] { });
		}

		/// <summary>
		/// Reflection methods - SetField
		/// </summary>
		/// <param name="o">Object.</param>
		/// <param name="field">Field property.</param>
		/// <param name="value">Value to be set.</param>
		public static void SetField(Object o, string field, Object value)
		{
			// Same lookup rules as GetField; the new value is passed as the only argument.
			o.GetType().InvokeMember(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetField, null, o, new Object[] { value });
		}

		/// <summary>
		/// Reflection methods - GetProperty
		/// </summary>
		/// <param name="o">Object.</param>
		/// <param name="property">Field property.</param>
		/// <returns>Object result if any.</returns>
		public static Object GetProperty(Object o, string property)
		{
			// Reads an instance property by name, whether public or non-public; a property that
			// needs index arguments cannot be read this way.
			return o.GetType().InvokeMember(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty, null, o, new Object[] { });
		}

		/// <summary>
		/// Reflection methods - GetProperty
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="property">Field property.</param>
		/// <returns>Object result if any.</returns>
		public static Object GetStaticProperty(Type type, string property)
		{
			// Static lookup: the target is null and the Static flag replaces the Instance flag.
			return type.InvokeMember(property, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty, null, null, new Object[] { });
		}

		/// <summary>
		/// Reflection methods - SetProperty
		/// </summary>
		/// <param name="o">Object.</param>
		/// <param name="property">Field property.</param>
		/// <param name="value">Value to be set.</param>
		public static void SetProperty(Object o, string property, Object value)
		{
			// Sets an instance property by name; the value must be assignable to the property's
			// type, or InvokeMember throws.
			o.GetType().InvokeMember(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty, null, o, new Object[] { value });
		}

		/// <summary>
		/// Requires function.
		/// </summary>
		/// <param name="condition">true/false value to test against.</param>
		/// <param name="parameter">parameter name.</param>
		public static void Requires(bool condition, string parameter)
		{
			// The parameter text becomes the exception's message, not its ParamName.
			if (!condition)
				throw new System.ArgumentException(parameter);
		}


		/// <summary>
		/// GetParameter parses connection string to retrieve parameter value.
		/// </summary>
		/// <param name="connectionString">Connection.</param>
		/// <param name="parameter">Parameter.</param>
		/// <returns>Parameter value.</returns>
		public static string GetParameter(string connectionString, string parameter, object defaultValue)
		{
			// Returns an empty string when the key is absent and no default is given.
			string value = string.Empty;
			// Appending '=' means "Server" only matches where it is directly followed by an equals
			// sign. The search is still a case-insensitive substring search that takes the first
			// occurrence.
			parameter += "=";
			int start = connectionString.IndexOf(parameter, StringComparison.OrdinalIgnoreCase);
			if (start != -1)
			{
				start += parameter.Length;
				// The value runs up to the next ';' or to the end of the string. With
				// "Server=db1;Port=5" and parameter "server" the result is "db1". A ';' inside a
				// quoted value still ends it.
				int end = connectionString.IndexOf(";", start);
				if (end == -1)
					end = connectionString.Length;
				value = connectionString.Substring(start, end - start);
			}
			else if (defaultValue != null)
				value = defaultValue.ToString();
			return value;
		}

		/// <summary>
		/// Check if its a valid email address.
		/// </summary>
		/// <param name="email">Email address.</param>
		/// <returns>true/false.</returns>
		public static bool CheckEmail(string email)
		{
			string pattern = @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$";
            // trim the email so we don't autofail if the email has leading or trailing spaces
			return Regex.IsMatch(email.Trim(), pattern);
		}

		/// <summary>
		/// The characters that HasForbiddenWindowsPathChars looks for and
		/// EscapeForbiddenWindowsPathChars replaces. Both slash characters are left out, so
		/// directory separators survive escaping.
		/// </summary>
		private static char[] invalidChars = {':', '*', '?', '"', '<', '>', '|' };

        public static readonly char[] ForbiddenCharsOutputInputName = { '.', '[', ']', '/', '\\', ':', '=' };

		/// <summary>
		/// LoadList - parses a key-value string (parm1=value1;parm2=value2).
		/// </summary>
		/// <param name="listStr">Key-value string.</param>
		/// <returns>Hashtable.</returns>
		public static Hashtable LoadSimpleKeyValueList(string listStr)
		{
			// create hashtable
			Hashtable list = new Hashtable(StringComparer.OrdinalIgnoreCase);

            // unescape escaped chars
            try
            {
                // Reverses the Regex.Escape done by SaveSimpleKeyValueList. Text holding an escape
                // sequence Unescape does not accept throws, and is then parsed exactly as given.
                listStr = Regex.Unescape(listStr);
            }
            catch
            {
            }

			// parse string
			string delim = ";";
			// Line breaks count as ';', so "a=1;b=2" and the newline-separated form written by
			// SaveSimpleKeyValueList parse the same way. Empty entries are dropped.
			string[] pairs = listStr.Replace(Environment.NewLine, delim).Split(new[] { delim }, StringSplitOptions.RemoveEmptyEntries);
			int n = pairs.Length;
			for (int i = 0; i < n; i++)
			{
				// Splits at the first '=' only, so values may contain '='. "Filter=a=b" gives key
				// "Filter" and value "a=b". Entries without '=' are ignored, and a repeated key,
				// compared without regard to case, keeps its last value.
				string[] pair = pairs[i].Split(new[] { '=' }, 2);
				if (pair.Length >= 2)
					list[pair[0].Trim()] = pair[1].Trim();
			}

			return list;
		}

		/// <summary>
		/// SaveList serializes KeyValue pair hashtable prepated for value list.
		/// </summary>
		/// <param name="list">Hash table with key-values</param>
		/// <returns>The value list for query</returns>
		public static string SaveSimpleKeyValueList(Hashtable list)
		{
			StringBuilder sb = new StringBuilder();
			// fill sb with values
			foreach (DictionaryEntry dictionaryEntry in list)
			{
				if (sb.Length > 0)
					sb.Append(Environment.NewLine);
                // Every entry is formatted with the Res.Common.TwoStringFormat resource and
                // entries are separated by line breaks. The order follows hashtable enumeration,
                // not insertion.
                sb.AppendFormat(Res.Common.TwoStringFormat, dictionaryEntry.Key, dictionaryEntry.Value);
			}
			// Regex.Escape also escapes whitespace, line breaks included, so the list comes out as
			// a single line; LoadSimpleKeyValueList undoes this with Regex.Unescape.
			return Regex.Escape(sb.ToString());
		}

		/// <summary>
		/// Gets the Product's major/minor version from Executing Assembly
		/// </summary>
		/// <returns>Product version in the form 1.0</returns>
		public static string GetProductMajorMinorVersion()
		{
            // Because this method is the direct caller, GetProductFileVersionInfo reports the
            // assembly that contains Utils.
            FileVersionInfo fi = GetProductFileVersionInfo();
            return string.Format("{0}.{1}", fi.FileMajorPart, fi.FileMinorPart);
		}

		public static FileVersionInfo GetProductFileVersionInfo()
		{
            // Reads the file version resource of the assembly that called this method, so a direct
            // caller from another assembly gets its own version back.
            return FileVersionInfo.GetVersionInfo(Assembly.GetCallingAssembly().Location);
		}

        /// <summary>
        /// Returns SQL Server version.
        /// </summary>
        public static string GetSqlVersion()
        {
            // The major version is taken from the last dot-separated part of this assembly's name.
            // For "WelreRio.SSISPlus.2016" this gives "2016".
            string[] versionItems = typeof(Utils).Assembly.GetName().Name.Split(new[] { "." }, StringSplitOptions.None);
            int majorVersion;
            // If the last part of the name is not a number, the result is the localized Unknown
            // text.
            if (!int.TryParse(versionItems[versionItems.Length - 1], out majorVersion))
                return Res.Common.Unknown;
            return majorVersion.ToString();
        }

        /// <summary>
        /// Get local ip address - fix for azure
        /// </summary>
        public static string GetLocalIPAddress()
        {
            // The socket-based lookup is tried first; when it fails and returns null, the
            // interface enumeration is used instead.
            return GetLocalIPAddressEx() ?? GetLocalIPAddressOld();
        }

        private static string GetLocalIPAddressEx()
        {
            try
            {
                // Connecting a UDP socket sends no packets. It only makes the OS pick a route, and
                // LocalEndPoint then holds the address of the interface that outbound traffic
                // would use.
                using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, 0))
                {
                    // The host name comes from resources and must resolve. Any failure, such as no
                    // DNS or no network, lands in the catch below.
                    socket.Connect(Res.Common.WelreRioCom, 65530);
                    IPEndPoint endPoint = socket.LocalEndPoint as IPEndPoint;
                    return endPoint.Address.ToString();
                }
            }
            catch
            {
                return null;
            }
        }

        private static string GetLocalIPAddressOld()
        {
            string localIP = string.Empty;
            // The fallback takes the first interface reported as Up, in the order the OS lists
            // them, then the first IPv4 unicast address on it. With no such interface or address
            // the result is an empty string.
            NetworkInterface networkInterface = Array.Find(NetworkInterface.GetAllNetworkInterfaces(), (n) => n.OperationalStatus == OperationalStatus.Up);
            if (networkInterface != null)
                localIP = new List<UnicastIPAddressInformation>(networkInterface.GetIPProperties().UnicastAddresses)
                    .Find(u => u.Address.AddressFamily == AddressFamily.InterNetwork)?.Address.ToString() ?? string.Empty;
            return localIP;
        }

        /// <summary>
        /// Gets loaded types safely.
        /// </summary>
        public static Type[] GetLoadedTypes(this System.Reflection.Assembly assembly)
        {
            try
            {
                AssemblyResolver.InitLoadingFromInstallFolder();
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // When some types fail to load, each loader error is written to the console
                // instead of being thrown.
                Array.ForEach(e.LoaderExceptions, a => Console.WriteLine(a));
                // ReflectionTypeLoadException.Types holds null for every type that failed to load,
                // so only the loaded types are returned.
                return e.Types.Where(a => a != null).ToArray();
            }
        }

        /// <summary>
        /// Gets TypeCode base on TDSTYPE.
        /// </summary>
        /// <param name="tdsType">TDS data type.</param>
        /// <returns>TypeCode</returns>
        public static TypeCode GetTypeCode(byte tdsType)
        {
            // Maps a fixed set of one-byte type codes to TypeCode, with several codes sharing one
            // TypeCode. Any other code throws with the code in the message, so the TypeCode.Empty
            // start value is never returned.
            TypeCode typeCode = TypeCode.Empty;
            switch (tdsType)
            {
                case 0x7F:
                    typeCode = TypeCode.Int64;
                    break;
                case 0x28:
                case 0x2a:
                case 0x3a:
                case 0x3d:
                    typeCode = TypeCode.DateTime;
                    break;
                case 0x3c:
                case 0x6a:
                case 0x6c:
                case 0x7a:
                    typeCode = TypeCode.Decimal;
                    break;
                case 0x3e:
                    typeCode = TypeCode.Double;
                    break;
                case 0x38:
                    typeCode = TypeCode.Int32;
                    break;
                case 0x3b:
                    typeCode = TypeCode.Single;
                    break;
                case 0x34:
                    typeCode = TypeCode.Int16;
                    break;
                case 0x30:
                    typeCode = TypeCode.Byte;
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, tdsType));
            }
            return typeCode;
        }

		/// <summary>
		/// Convert file specification to file list.
		/// The input is the OS "Drag and Drop" string list
		/// </summary>
		/// <param name="specInput">The "drag and drop" input file specification</param>
		/// <returns>Array with file names</returns>
		public static string[] GetFilesForSpec(string specInput, bool recursive)
		{
            // An empty filter turns filtering off.
            return GetFilesForSpec(specInput, recursive, string.Empty);
        }

        /// <summary>
        /// Convert file specification to file list.
        /// The input is the OS "Drag and Drop" string list
        /// </summary>
        /// <param name="specInput">The "drag and drop" input file specification</param>
        /// <returns>Array with file names</returns>
        public static string[] GetFilesForSpec(string specInput, bool recursive, string filter)
		{
			ArrayList files = new ArrayList();

            IGenericExpression<bool> filterExpression = null;
            // The filter is compiled once, as a FLEE boolean expression whose owner is a FileInfo.
            // The owner is swapped for each file below, so a filter such as "Length > 1000" keeps
            // only files larger than 1000 bytes.
            if (!string.IsNullOrEmpty(filter))
                filterExpression = GetFLEEContext(new FileInfo(".")).CompileGeneric<bool>(filter);

            // the specInput has usually one or more paths delimited with ';'
            string[] paths = specInput.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string path in paths)
            {
                // The directory is everything up to and including the last character listed in
                // Res.Common.BackSlashSlash. An entry without any such character leaves an empty
                // string, and Path.GetFullPath rejects that.
                string dir = Path.GetFullPath(path.Substring(0, 1 + path.LastIndexOfAny(Res.Common.BackSlashSlash.ToCharArray())));
				string filename = Path.GetFileName(path);
                SearchOption searchOption = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                string[] filePaths = null;
                string fullFilePath = Path.Combine(dir, filename);
                // Three cases, in order: an existing file is taken as is; an existing directory
                // yields all of its files; anything else is a search pattern inside dir.
                // "C:\in\*.csv" becomes dir "C:\in\" with pattern "*.csv".
                if (File.Exists(fullFilePath))
                    filePaths = new string[] { fullFilePath };
                else if (Directory.Exists(fullFilePath))
                    filePaths = Directory.GetFiles(fullFilePath, Res.Common.Asterisk, searchOption);
                else
                    filePaths = Directory.GetFiles(dir, filename, searchOption);
                foreach (string filePath in filePaths)
                {
                    if (filterExpression != null)
                    {
                        // The same compiled expression is reused; it is evaluated against each
                        // file by replacing its owner.
                        filterExpression.Owner = new FileInfo(filePath);
                        if (!filterExpression.Evaluate()) 
                            continue;
                    }

                    files.Add(filePath);
                }
            }
            // Files appear in spec order, then in the order the file system enumerated them.
            // Overlapping specs can list the same file more than once.
            return (string[]) files.ToArray(typeof(string));
        }

		/// <summary>
		/// Load encrypted element
		/// </summary>
		/// <param name="parent">Parent node</param>
		/// <param name="element">Element name</param>
		/// <returns>Encrypted value</returns>
		public static string LoadPassword(XmlElement parent, string element)
		{
			string password = string.Empty;
			// If the element is not found, an empty string is returned rather than null.
			XmlElement elem = GetEncryptedElement(parent, element);
			if (elem != null)
				password = elem.InnerText;
			return password;
		}

		/// <summary>
		/// Get encrypted element
		/// </summary>
		/// <param name="parent">Parent element</param>
		/// <param name="name">Element name</param>
		/// <returns>Encrypted element</returns>
		public static XmlElement GetEncryptedElement(XmlNode parent, string name)
		{
			XmlNode n = null;
            // The "te" prefix is bound to Res.Common.NamespaceUri, the namespace
            // AppendEncryptedElement gives its elements.
            XmlNamespaceManager ns = new XmlNamespaceManager(parent.OwnerDocument.NameTable);
            ns.AddNamespace("te", Res.Common.NamespaceUri);
            // Because the XPath starts with "//", the search covers the whole owner document, not
            // just the descendants of parent. The first match anywhere wins.
            n = parent.SelectSingleNode("//te:" + name, ns);
            // Fallback for elements written without the namespace: a direct child with that plain
            // name.
            if (n == null)
                n = parent.SelectSingleNode(name);
			return (XmlElement) n;
		}

		/// <summary>
		/// Save encrypted element
		/// </summary>
		/// <param name="parent">Parent element</param>
		/// <param name="element">Element name</param>
		/// <param name="password">Element value to be encrypted</param>
		public static void SavePassword(XmlElement parent, string element, string password)
		{
			// Null or empty passwords are not written at all, and LoadPassword later returns an
			// empty string for them.
			if (string.IsNullOrEmpty(password))
				return;
			// A new element is appended on every call. Saving the same name twice leaves two
			// elements, and GetEncryptedElement returns the first one it finds.
			XmlElement elem = AppendEncryptedElement(parent, element);
			elem.InnerText = password;
		}

		/// <summary>
		/// Append encrypted element
		/// </summary>
		/// <param name="parent">Parent element</param>
		/// <param name="name">Element name</param>
		/// <returns>Encrypted element</returns>
		public static XmlElement AppendEncryptedElement(XmlNode parent, string name)
		{
			XmlDocument doc = parent.OwnerDocument;
			XmlElement elem = doc.CreateElement(null, name, Res.Common.NamespaceUri);
            // The element carries an attribute whose name and value both come from resources.
            XmlAttribute attr = doc.CreateAttribute(Res.Common.ProtectedData);
            attr.Value = Res.Common.True;
			elem.Attributes.Append(attr);
			parent.AppendChild(elem);
			return elem;
		}

		/// <summary>
		/// Gets the package from the task that is being edited.
		/// </summary>
		/// <param name="element">CP_OBJECTNODE.</param>
		/// <returns>Package.</returns>
		public static Package GetPackage(object element)
		{
			Package p = null;
			IDTSPackage100 pkgWrapper = null;
			try
			{
                // Tries the designer's utility class first. If that yields no package, it tries
                // the COM class registered under the ProgID "DTS.Utils.100".
                pkgWrapper = GetPackage(typeof(CZSSISPlus.Utils100Class), element);
                if (pkgWrapper == null)
                    pkgWrapper = GetPackage(Type.GetTypeFromProgID("DTS.Utils.100"), element);

				// Wraps the COM package interface in the managed Package type.
				p = DtsConvert.GetWrapper(pkgWrapper);
			}
			catch (Exception)
			{
				// On failure the COM reference is released before rethrowing; "throw;" keeps the
				// original stack trace.
				if (pkgWrapper != null)
					Marshal.ReleaseComObject(pkgWrapper);
				throw;
			}
			// A null wrapper result becomes an exception, so callers never receive a null Package.
			if (p == null)
				throw new Exception(Res.Common.ActivePackageFailed);
			return p;
		}

		/// <summary>
		/// This getter and the six below return editor or converter names stored in resources,
		/// without any further processing.
		/// </summary>
		public static string GetVariableEditor()
		{
            return Res.Common.VariableEditor;
		}

		public static string GetTableEditor()
		{
			return Res.Common.TableEditor;
		}

		public static string GetTextEditor()
		{
			return Res.Common.TextEditor;
		}

		public static string GetFileEditor()
		{
			return Res.Common.FileEditor;
		}

		public static string GetFolderEditor()
		{
			return Res.Common.FolderEditor;
		}

		public static string GetEncodingEditor()
		{
			return Res.Common.EncodingEditor;
		}

		public static string GetEncodingConverter()
		{
			return Res.Common.EncodingConverter;
		}

		/// <summary>
		/// Gets cache manager
		/// </summary>
		/// <param name="cacheName">Cache name</param>
		/// <returns>Cache manager.</returns>
		public static CacheManager GetCacheManager(string cacheName)
		{
			// Defaults: expired items are polled every 60 seconds, and once more than 1000 items
			// are held, 300 are removed in one scavenging pass.
			return GetCacheManager(cacheName,
				/*expirationPollFrequencyInSeconds*/60,
				/*maximumElementsInCacheBeforeScavenging*/1000,
				/*numberToRemoveWhenScavenging*/300);
		}

		public static CacheManager GetCacheManager(string cacheName,
			int expirationPollFrequencyInSeconds,
			int maximumElementsInCacheBeforeScavenging,
			int numberToRemoveWhenScavenging)
		{
			// Create a CacheManager using a code created configuration source. The CacheManager is
			// set up to be an in-memory cache with a null backing store.
			DictionaryConfigurationSource configurationSource = new DictionaryConfigurationSource();

			// configure the cache and storage
            CacheStorageData nullStore = new CacheStorageData(Res.Common.BackingStore, typeof(NullBackingStore));
            // The cache manager names its backing store by name, so nullStore must be registered
            // in the same settings under that name. The null store persists nothing, which leaves
            // items held only in memory.
            CacheManagerData cacheConfiguration = new CacheManagerData(cacheName, expirationPollFrequencyInSeconds, maximumElementsInCacheBeforeScavenging, numberToRemoveWhenScavenging, nullStore.Name);
            CacheManagerSettings cacheSettings = new CacheManagerSettings();
            cacheSettings.BackingStores.Add(nullStore);
            cacheSettings.CacheManagers.Add(cacheConfiguration);
            // Making this manager the default is what lets CreateDefault return it. Each call
            // builds a new, independent cache, even when the cache name repeats.
            cacheSettings.DefaultCacheManager = cacheConfiguration.Name;

			// add config to config source
            configurationSource.Add(Res.Common.CachingConstants, cacheSettings);

			// Use CacheFactory to get a cache manager.
			return new CacheManagerFactory(configurationSource).CreateDefault();
		}

		public static object GetObjectByID(IEnumerable coll, int ID)
		{
			object res = null;
			try
			{
				// Late-bound call to the collection method named by Res.Common.ItemByID. Any
				// failure, such as a missing method or an unknown ID, is swallowed and null is
				// returned.
				res = coll.GetType().InvokeMember(Res.Common.ItemByID, BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, coll, new object[]{ID});
			}
			catch (Exception)
			{
			}
			return res;
		}

		public static object GetTypedPropertyValue(PropertyDescriptor prop, object value)
		{
			object val = value;
			if (val != null)
			{
				try
				{
					// Enum types are detected through their base type. Enum.Parse accepts a member
					// name or a numeric string, and names are matched with case.
					if (prop.PropertyType.UnderlyingSystemType.BaseType == typeof(Enum))
						val = Enum.Parse(prop.PropertyType, val.ToString());
					else if (prop.PropertyType.UnderlyingSystemType == typeof(Guid))
						val = new Guid(val.ToString());
					else
						val = Convert.ChangeType(val, prop.PropertyType.UnderlyingSystemType);
				}
				catch (Exception)
				{
					// Any conversion failure gives null instead of an exception; a null input also
					// gives null.
					val = null;
				}
			}
			return val;
		}

		public static bool IsRunningInDesignMode()
		{
			// True only when the upper-cased name of the current process equals the
			// Res.Common.DTEXECUTE resource text. ToUpper uses the current culture.
			return Process.GetCurrentProcess().ProcessName.ToUpper() == Res.Common.DTEXECUTE;
		}

        /// <summary>
        /// Gets FLEE context
        /// </summary>
        public static ExpressionContext GetFLEEContext(object owner)
        {
            // The invariant parse culture makes numbers such as "1.5" in expressions parse the
            // same way on every machine.
            var context = new ExpressionContext(owner)
            {
                Options =
                {
                    ParseCulture = CultureInfo.InvariantCulture
                }
            };
            // Now is captured once, when the context is created. An expression compiled once and
            // reused, as in GetFilesForSpec, compares every item against the same instant.
            context.Variables.Add(Res.Common.Now, DateTime.Now);
            // Regex, DateTime and CultureInfo are imported under resource names, so expressions
            // can reach their static members.
            context.Imports.AddType(typeof(Regex), Res.Common.Regex);
            context.Imports.AddType(typeof(DateTime), Res.Common.DateTime);
            context.Imports.AddType(typeof(CultureInfo), Res.Common.CultureInfo);
            return context;            
        }

        public static IGenericExpression<bool> GetFLEE(object owner, string filter)
        {
            // Compiles the filter against the owner's members and returns it, ready for Evaluate.
            return GetFLEEContext(owner).CompileGeneric<bool>(filter);
        }

        /// <summary>
        /// Serialize .NET object to XML string.
        /// </summary>
        /// <param name="toSerialize">Object to be serialized.</param>
        /// <returns>XML string.</returns>
        public static string SerializeObject(object toSerialize, string defaultNamespace = null)
        {
            // Invariant culture keeps formatted values independent of the machine culture.
            using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, GetDefaultXmlWriterSettings()))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(toSerialize.GetType());
                    // With a default namespace, the empty prefix is mapped to it, so it is written
                    // as a plain xmlns attribute rather than under a generated prefix.
                    if (defaultNamespace != null)
                    {
                        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                        ns.Add(string.Empty, defaultNamespace);
                        xmlSerializer.Serialize(xmlWriter, toSerialize, ns);
                    }
                    else
                        xmlSerializer.Serialize(xmlWriter, toSerialize);
                }

                string result = stringWriter.ToString();
                if (defaultNamespace != null)
                    result = result.Replace(" xmlns=\"" + defaultNamespace + "\"", string.Empty);
                return result;
            }
        }

        /// <summary>
        /// Deserialize object from XML element.
        /// </summary>
        /// <param name="element">XML element.</param>
        /// <param name="type">Object type.</param>
        /// <returns>Deserialized object.</returns>
        public static object DeserializeObject(XmlNode element, Type type)
        {
            object obj = null;

            // A null element or one with empty inner XML gives null.
            if (element != null && !string.IsNullOrEmpty(element.InnerXml))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(type);
                StringReader stringReader = null;
                // When the first child is text, the content is taken as Base64-encoded UTF-8 XML.
                // Otherwise the inner XML is the serialized object itself, so both stored forms
                // load.
                if (element.ChildNodes[0].NodeType == XmlNodeType.Text)
                {
                    byte[] baseString = Convert.FromBase64String(element.InnerXml);
                    stringReader = new StringReader(Encoding.UTF8.GetString(baseString)); // encoding bug fix
                }
                else
                    stringReader = new StringReader(element.InnerXml);

                // The shared reader settings reject DTDs and resolve no external resources.
                using (XmlReader xmlReader = XmlReader.Create(stringReader, GetDefaultXmlReaderSettings()))
                {
                    obj = xmlSerializer.Deserialize(xmlReader);
                }
            }
            return obj;
        }

        public static T DeserializeObject<T>(string xml, string defaultNamespace)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T), defaultNamespace);
            // Character references for control codes are replaced with spaces before parsing,
            // using ReplaceInvalidXmlCharsWithSpace.
            using (StringReader reader = new StringReader(ReplaceInvalidXmlCharsWithSpace(xml)))
                return (T)serializer.Deserialize(new XmlNamespaceUpgradeReader(reader, string.Empty, defaultNamespace)); 
        }

        /// <summary>
        /// Clone object using serialization/deserialization technique.
        /// </summary>
        /// <param name="obj">Object to be cloned.</param>
        /// <returns>Cloned object.</returns>
        public static object CloneObject(object obj)
        {
            // Clones by a round trip through XML. The serialized text becomes the inner XML of a
            // detached element, whose first child is then an element, so DeserializeObject takes
            // the plain-XML branch.
            XmlElement element = new XmlDocument().CreateElement(null, "CloneElement", null);
            element.InnerXml = SerializeObject(obj);
            // Only what XmlSerializer writes survives, which means public read/write members;
            // shared references and cycles are not kept.
            return DeserializeObject(element, obj.GetType());
        }

        /// <summary>
        /// Splits user to domain user parts.
        /// </summary>
        /// <param name="user">User reference.</param>
        /// <returns>Domain.</returns>
        public static string GetDomainFromUser(ref string user)
        {
            string domain = string.Empty; // default domain is blank/no domain
            int lastSlash = user.LastIndexOf('\\');
            if (lastSlash != -1)
            {
                domain = user.Substring(0, lastSlash);
                user = user.Substring(lastSlash + 1);
            }
            return domain;
        }

        /// <summary>
        /// Gets the default XML writer settings.
        /// </summary>
        /// <returns>Default XML writer settings.</returns>
        public static XmlWriterSettings GetDefaultXmlWriterSettings()
        {
            // CheckCharacters = false lets characters that are invalid in XML be written without
            // an exception.
            return new XmlWriterSettings
            {
                OmitXmlDeclaration = true,
                Indent = true,
                CheckCharacters = false
            };
        }

        /// <summary>
        /// Gets the default XML reader settings.
        /// </summary>
        /// <returns>Default XML reader settings.</returns>
        public static XmlReaderSettings GetDefaultXmlReaderSettings()
        {
            // Prohibit makes any DTD throw, and the null resolver stops external resources from
            // being fetched.
            return new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit, 
                XmlResolver = null,
                CheckCharacters = false
            };
        }

        /// <summary>
        /// Gets equivalent DataType from XML type string.
        /// </summary>
        /// <param name="type">XML type.</param>
        /// <returns>Data type.</returns>
        public static DataType GetDataTypeFromXmlType(string type)
        {
            // Any type not matched below, including null, stays DT_WSTR.
            DataType dataType = DataType.DT_WSTR;

            switch (type)
            {
                case Res.Common.XsBase64Binary:
                    dataType = DataType.DT_IMAGE;
                    break;

                case Res.Common.XsBoolean:
                    dataType = DataType.DT_BOOL;
                    break;

                case Res.Common.XsByte:
                    dataType = DataType.DT_I1;
                    break;

                case Res.Common.XsDate:
                    dataType = DataType.DT_DBDATE;
                    break;

                case Res.Common.XsDateTime:
                    dataType = DataType.DT_DBTIMESTAMP;
                    break;

                case Res.Common.XsDecimal:
                    dataType = DataType.DT_NUMERIC;
                    break;

                case Res.Common.XsDouble:
                    dataType = DataType.DT_R8;
                    break;

                case Res.Common.XsFloat:
                    dataType = DataType.DT_R4;
                    break;

                // All five partial-date kinds (gDay, gMonth, gMonthDay, gYear, gYearMonth) map to
                // the full timestamp type.
                case Res.Common.XsGDay:
                    dataType = DataType.DT_DBTIMESTAMP;
                    break;

                case Res.Common.XsGMonth:
                    dataType = DataType.DT_DBTIMESTAMP;
                    break;

                case Res.Common.XsGMonthDay:
                    dataType = DataType.DT_DBTIMESTAMP;
                    break;

                case Res.Common.XsGYear:
                    dataType = DataType.DT_DBTIMESTAMP;
                    break;

                case Res.Common.XsGYearMonth:
                    dataType = DataType.DT_DBTIMESTAMP;
                    break;

                case Res.Common.XsHexBinary:
                    dataType = DataType.DT_IMAGE;
                    break;

                case Res.Common.XsInt:
                    dataType = DataType.DT_I4;
                    break;

                // Integer kinds without a fixed size map to 8-byte types: signed kinds to DT_I8,
                // the non-negative and positive kinds to DT_UI8.
                case Res.Common.XsInteger:
                    dataType = DataType.DT_I8;
                    break;

                case Res.Common.XsLong:
                    dataType = DataType.DT_I8;
                    break;

                case Res.Common.XsNegativeInteger:
                    dataType = DataType.DT_I8;
                    break;

                case Res.Common.XsNonNegativeInteger:
                    dataType = DataType.DT_UI8;
                    break;

                case Res.Common.XsNonPositiveInteger:
                    dataType = DataType.DT_I8;
                    break;

                case Res.Common.XsPositiveInteger:
                    dataType = DataType.DT_UI8;
                    break;

                case Res.Common.XsShort:
                    dataType = DataType.DT_I2;
                    break;

                case Res.Common.XsTime:
                    dataType = DataType.DT_DBTIME;
                    break;

                case Res.Common.XsUnsignedByte:
                    dataType = DataType.DT_UI1;
                    break;

                case Res.Common.XsUnsignedInt:
                    dataType = DataType.DT_UI4;
                    break;

                case Res.Common.XsUnsignedLong:
                    dataType = DataType.DT_UI8;
                    break;

                case Res.Common.XsUnsignedShort:
                    dataType = DataType.DT_UI2;
                    break;
            }

            return dataType;
        }

        public static System.Globalization.CompareOptions ConvertComparisonFlags( int dtsComparisonFlags )
        {
            // Each entry is paired by position with the CompareOptions entry at the same index in
            // CompTypes.
            int[] DtsCompTypes = new int[]
            {
                0x00001, // ignore case
                0x10000, // ignore kana type
                0x00002, // ignore non-space
                0x20000, // ignore width
                0x00004, // ignore symbols
                0x01000  // string sort
            };

            CompareOptions[] CompTypes = new CompareOptions[]
            {
                CompareOptions.IgnoreCase, 
                CompareOptions.IgnoreKanaType,
                CompareOptions.IgnoreNonSpace,
                CompareOptions.IgnoreWidth,
                CompareOptions.IgnoreSymbols,
                CompareOptions.StringSort
            };

            CompareOptions ret = CompareOptions.None;

            // Every set DTS bit turns on its CompareOptions counterpart, and bits not in the table
            // are ignored. Flags 0x20001 give IgnoreCase | IgnoreWidth.
            for (int i = 0; i < DtsCompTypes.Length; i++)
            {
                int dc = DtsCompTypes[i];
                if ((dtsComparisonFlags & dc) == dc)
                    ret |= CompTypes[i];
            }

            return ret;
        }

        public static object GetConnection(ConnectionManager manager, object transaction)
        {
            object connection = manager.AcquireConnection(transaction);

            // fix for System.InvalidCastException: Data source name not found and no default driver specified
            OdbcConnection odbcConnection = connection as OdbcConnection;
            // When the manager hands back an ODBC handles COM object instead of a managed
            // connection, a new OdbcConnection is built from the manager's connection string.
            IDTSODBCHandles100 handles = connection as IDTSODBCHandles100;
            if (handles != null)
            {
                odbcConnection = new OdbcConnection();
                odbcConnection.ConnectionString = manager.ConnectionString;
                // Extra connection text is read from the handle's own connection string, under the
                // key named by Res.Common.xconstr.
                string xconstr = Utils.GetParameter(handles.cstr, Res.Common.xconstr, string.Empty);
                if (!string.IsNullOrEmpty(xconstr))
                    odbcConnection.ConnectionString = odbcConnection.ConnectionString + ";" + xconstr;
                // The handles are returned to the manager and the COM reference is released. From
                // then on the caller owns only the new managed connection.
                manager.ReleaseConnection(handles);
                Marshal.ReleaseComObject(handles);
                connection = odbcConnection;
            }

            // open connection
            if (odbcConnection != null && odbcConnection.State == System.Data.ConnectionState.Closed)
                odbcConnection.Open();

            // A connection that is not ODBC is returned exactly as the manager supplied it.
            return connection;
        }

        public static object GetConnection(ConnectionManager manager)
        {
			// Acquires the connection without a transaction.
			return GetConnection(manager, null);
        }

        /// <summary>
        /// Method to query file media type.
        /// </summary>
        /// <param name="ext">File extension.</param>
        /// <returns>Media type.</returns>
        public static string GetMediaType(string ext)
        {
            string mediaType = Res.Common.ApplicationOctetStream; // default media type

            // The leading dot is stripped, so ".pdf" and "pdf" look up the same key. The lookup
            // itself is case-sensitive.
            if (!string.IsNullOrEmpty(ext) && ext[0] == '.')
                ext = ext.Substring(1); // skip dot

            Hashtable types = GetMediaTypes();
            if (types.Contains(ext))
                mediaType = (string)types[ext];

            return mediaType;
        }

        /// <summary>
        /// Media types
        /// </summary>
        private static Hashtable mt = null;

        /// <summary>
        /// Method to return true Media types.
        /// </summary>
        /// <returns>Hashtable with Media types.</returns>
        public static Hashtable GetMediaTypes()
        {
            // The table is built on the first call and kept for the life of the process. Every
            // caller gets the same Hashtable instance.
            if (mt != null)
                return mt;

            // load media type once
            mt = new Hashtable();
            using (StringReader r = new StringReader(Res.Common.MediaTypes))
            {
                string line;
                while ((line = r.ReadLine()) != null)
                {
                    // Each resource line has the form "ext=type" and is split at its first '='.
                    // Every line must contain '='; a later line with the same extension overwrites
                    // an earlier one.
                    int index = line.IndexOf('=');
                    mt[line.Substring(0, index)] = line.Substring(index + 1);
                }
            }

            return mt;
        }

        public static XmlDocument CallWebService(string url, IWebProxy proxy, string soapMessage)
        {
            return CallWebService(url, proxy, null, soapMessage);
        }

        public static XmlDocument CallWebService(string url, IWebProxy proxy, WebHeaderCollection headers, string soapMessage)
        {
            XmlDocument input = new XmlDocument();
            input.PreserveWhitespace = true;
            WebRequest webRequest = WebRequest.Create(url);
            // GET is the default; the request becomes a POST only when there is a message to send.
            webRequest.Method = "GET";
            webRequest.Timeout = 180000; // three minutes

            if (proxy != null)
                webRequest.Proxy = proxy;

            // Caller headers are added before the body is written.
            if (headers != null)
                webRequest.Headers.Add(headers);

            if (!string.IsNullOrEmpty(soapMessage))
            {
                webRequest.Method = "POST";
                // The body is sent as UTF-8 XML; any other header the service needs must come
                // through headers.
                webRequest.ContentType = "text/xml; charset=UTF-8";

                using (Stream req = webRequest.GetRequestStream())
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(soapMessage);
                    req.Write(bytes, 0, bytes.Length);
                }
            }

            // A non-success HTTP status makes GetResponse throw a WebException here;
            // GetWebResponse is not used.
            using (WebResponse response = webRequest.GetResponse())
            {
                // The response must be XML. Whitespace is kept because PreserveWhitespace was set
                // above.
                input.Load(response.GetResponseStream());
            }

            return input;
        }

        public static XmlDocument LoadXmlDocSafe(string xml)
        {
            using (StringReader stringReader = new StringReader(xml))
            {
                using (XmlReader xmlReader = XmlReader.Create(stringReader, GetDefaultXmlReaderSettings()))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // Uses the shared reader settings, so a DTD in the input throws. The text must
                    // also have a root element.
                    xmlDoc.Load(xmlReader);
                    return xmlDoc;
                }
            }
        }

        public static string FormatXml(XmlDocument doc)
        {
            using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, GetDefaultXmlWriterSettings()))
                {
                    // Written without an XML declaration and indented, using the shared writer
                    // settings.
                    doc.Save(xmlWriter);
                }

                return stringWriter.ToString();
            }
        }

        public static string FormatJsonPretty(string json)
        {
            // Invalid JSON throws here.
            JsonData d = LitJson.JsonMapper.ToObject(json);
            StringWriter writer = new StringWriter();
            JsonWriter w = new JsonWriter(writer);
            w.PrettyPrint = true;
            JsonMapper.ToJson(d, w);
            // The JSON is rewritten with PrettyPrint; any leading whitespace the writer emits is
            // trimmed off.
            return writer.ToString().TrimStart();
        }

        public static ConnectionManager GetConnectionManager(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 manager)
        {
            return DtsConvert.GetWrapper(manager);
        }

        public static WebResponse GetWebResponse(WebRequest req)
        {
            WebResponse res = null;
            try
            {
                res = req.GetResponse();
            }
            catch (WebException ex)
            {
                // With no response at all, as after a timeout or a name resolution failure, the
                // original exception is rethrown.
                if (ex.Response == null)
                    throw;
                using (Stream stream = ex.Response.GetResponseStream())
                    throw new Exception(new StreamReader(stream).ReadToEnd(), ex);
            }

            return res;
        }

        public static string ReadTextFromWeb(string uriString)
        {
            WebRequest req = WebRequest.Create(uriString);
            using (WebResponse s = GetWebResponse(req))
            {
                Stream stream = s.GetResponseStream();
                if (stream != null)
                {
                    // A byte order mark, when present, chooses the encoding; otherwise
                    // StreamReader's default UTF-8 is used.
                    using (StreamReader tr = new StreamReader(stream, true))
                        return tr.ReadToEnd();
                }
            }
            // Reached only when the response has no stream.
            return null;
        }

        public static string RemoveDiacritics(string text)
        {
            // FormD splits accented letters into a base letter plus combining marks, and the regex
            // removes the nonspacing marks, so "é" becomes "e". Letters with no decomposition,
            // such as "ø", stay as they are.
            return regex.Replace(text.Normalize(NormalizationForm.FormD), string.Empty);
        }

        private static Regex regex = new Regex(@"\p{Mn}", RegexOptions.Compiled);

        public static bool IsWildcard(string input)
        {
            // True when '*' or '?' appears anywhere in the text.
            return input.Contains("*") || input.Contains("?");
        }

        public static bool IsWildcardFilePath(string input)
        {
            bool IsDirectorySeparator(char h) 
            { 
                return h == Path.DirectorySeparatorChar || h == Path.AltDirectorySeparatorChar; 
            }

            // Input without a wildcard never counts as a wildcard file path.
            if (string.IsNullOrWhiteSpace(input) || !IsWildcard(input))
                return false;

            var s = input.Trim();
            if (s.Length == 0)
            {
                return false;
            }
            var containsSep = s.IndexOfAny(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }) >= 0;
            var hasDrive = s.Length >= 3 && char.IsLetter(s[0]) && s[1] == Path.VolumeSeparatorChar && IsDirectorySeparator(s[2]);
            var isUnc = s.Length >= 2 && IsDirectorySeparator(s[0]) && IsDirectorySeparator(s[1]);
            var isRootedWin = IsDirectorySeparator(s[0]); // \path
            var isRelWin = containsSep && s.IndexOf(Path.VolumeSeparatorChar) < 0 && s[0] != '{' && s[0] != '[' && s[0] != '<' && s[0] != '"';
            var hasGlobChars = (s[0] == '*' || s[0] == '?');
            // "*.txt" is accepted only through the leading glob character, since it has no
            // separator.
            return hasDrive || isUnc || isRootedWin || isRelWin || hasGlobChars;
        }

        /// <summary>
        /// Extracts file name part from full path.
        /// Works for also invalid file paths that won't pass Path.GetFilename function.
        /// </summary>
        /// <param name="path">Filr path.</param>
        public static string GetFileName(string path)
        {
            var result = path;
            if (!string.IsNullOrEmpty(result))
            {
                // LastIndexOfAny returns -1 when there is no separator, so Substring(0) gives back
                // the whole string. "a/b\c.txt" gives "c.txt".
                var i = result.LastIndexOfAny(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
                result = result.Substring(i + 1);
            }
            return result;
        }

        /// <summary>
        /// Extracts directory name part from full path.
        /// Works for also invalid file paths that won't pass Path.GetFilename function.
        /// </summary>
        /// <param name="path">Filr path.</param>
        public static string GetDirectoryName(string path)
        {
            var result = path;
            if (!string.IsNullOrEmpty(result))
            {
                var i = result.LastIndexOfAny(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
                // Math.Max turns -1 into 0, so a name without a separator gives "". A leading
                // separator, as in "\f", also gives "". "C:\dir\f.txt" gives "C:\dir".
                result = result.Substring(0, Math.Max(i, 0));
            }
            return result;
        }

        /// <summary>
        /// Gets all files that match the wildcard path.
        /// </summary>
        /// <param name="path">Wildcard path.</param>
        /// <returns>Enumerable collection of full file paths.</returns>
        public static IEnumerable<string> GetFilesWildcard(string path)
        {
            // The method is an iterator, so nothing runs and no exception appears until the caller
            // starts enumerating.
            string lastDirectoryName = null;

            // Example: "C:\data\*\in\*.csv" gives root "C:\" and rest "data\*\in\*.csv", which
            // splits into data, *, in and *.csv. A relative path has an empty root, so it resolves
            // against the current directory.
            string pathRoot = Path.GetPathRoot(path); // for example on windows drive c: is a path root
            string restPath = path.Substring(pathRoot.Length);

            IEnumerable<string> directories = new string[] { pathRoot };
            string[] subPaths = restPath.Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

            // Every segment except the last narrows the set of directories; the last segment is
            // kept as the file pattern.
            for (int i = 0; i < subPaths.Length - 1; i++)
            {
                var subPath = subPaths[i];
                List<string> newDirectories = new List<string>();

                foreach (var directory in directories)
                {
                    if (IsWildcard(subPath))
                    {
                        // Wildcard segments expand to every matching subdirectory of each current
                        // directory. In the example above this turns "C:\data" into each of its
                        // subdirectories.
                        if (Directory.Exists(directory))
                        {
                            newDirectories.AddRange(Directory.EnumerateDirectories(directory, subPath));
                        }
                    }
                    else
                    {
                        var newPath = Path.Combine(directory, subPath);
                        // Literal segments keep a directory only when the combined path exists, so
                        // dead branches drop out quietly.
                        if (Directory.Exists(newPath))
                        {
                            newDirectories.Add(newPath);
                        }
                    }
                }
                directories = newDirectories;
            }

            // last sub-path
            {
                // The path needs at least one segment after the root; otherwise this index is -1
                // and throws.
                lastDirectoryName = subPaths[subPaths.Length - 1];
            }

            // enumerate files now

            foreach (var directory in directories)
            {
                foreach (var file in Directory.EnumerateFiles(directory, lastDirectoryName))
                {
                    yield return file;
                }
            }

        }

        public static string GetPosixFileName(string path)
        {
            if (string.IsNullOrEmpty(path)) return path; // For null or empty strings return them as they are
            // Backslashes become forward slashes, so "C:\a\b.txt" and "C:/a/b.txt" both give
            // "b.txt".
            path = GetAltDirectoryPath(path);
            var i = path.LastIndexOf(Path.AltDirectorySeparatorChar);
            return path.Substring(i + 1);
        }

        public static bool IsValidFilePathWithExtension(string path)
        {
            if (string.IsNullOrEmpty(path)) return false; //  for null or empty
            // Checks only the text of the path; the file is not required to exist.
            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0) return false; // if contains invalid characters
            // "a.txt" passes, while "a" and "a." fail because their extension is empty.
            if (!Path.HasExtension(path)) return false; // if does not contain extension 
            return true; // path seems valid
        }

        /// <summary>
        /// Gets dts type with length, precision and scale all calculated from data row.
        /// </summary>
        /// <param name="columnRow">Data row.</param>
        /// <param name="DtsType">Dts data type.</param>
        /// <param name="Length">Length.</param>
        /// <param name="Precision">Precision.</param>
        /// <param name="Scale">Scale.</param>
        /// <param name="CodePage">Code page.</param>
        public static void GetDtsTypeFromDataRow(DataRow columnRow, out DataType DtsType, out int Length, out int Precision, out int Scale, out int CodePage)
        {
            // Expects a schema-table row. ColumnSize must hold a non-null Int32, or the cast
            // throws.
            Type t = (Type)columnRow[SchemaTableColumn.DataType];
            int size = (int)columnRow[SchemaTableColumn.ColumnSize];
            // Int64 reported with a size of 4 is treated as Int32.
            if (t == typeof(Int64) && (size == 4))
                t = typeof(Int32);

            // Calls PipelineComponent's non-public static _GetDataTypeFromClrType, which must
            // exist in the loaded pipeline assembly.
            DtsType = (DataType)typeof(PipelineComponent).InvokeMember("_GetDataTypeFromClrType", BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.Static, null, null, new object[] { t });

            DtsType = GetDtsTypeAttributesFromDataRow(columnRow, DtsType, out Length, out Precision, out Scale, out CodePage);
        }


        /// <summary>
        /// Gets dts type with length, precision and scale all calculated from data row.
        /// </summary>
        /// <param name="columnRow">Data row.</param>
        /// <param name="DtsType">Dts data type.</param>
        /// <param name="Length">Length.</param>
        /// <param name="Precision">Precision.</param>
        /// <param name="Scale">Scale.</param>
        /// <param name="CodePage">Code page.</param>
        public static DataType GetDtsTypeAttributesFromDataRow(DataRow columnRow, DataType DtsType, out int Length, out int Precision, out int Scale, out int CodePage)
        {
            int size = (int)columnRow[SchemaTableColumn.ColumnSize];

            Length = 0;
            // Length is meaningful only for the string and byte types; all others get 0.
            if (DtsType == DataType.DT_STR || DtsType == DataType.DT_BYTES || DtsType == DataType.DT_WSTR)
                Length = size;

            // the maximum text size 4000 the clippped text size is 8000
            switch (DtsType)
            {
                case DataType.DT_STR:
                    if (Length > 8000)
                    {
                        DtsType = DataType.DT_TEXT;
                        Length = 0;
                    }
                    break;
                // Example: a size of 2147483647 becomes DT_NTEXT with length 0, while 4000 stays
                // DT_WSTR with length 4000.
                case DataType.DT_WSTR:
                    if (Length > 4000)
                    {
                        DtsType = DataType.DT_NTEXT;
                        Length = 0;
                    }
                    break;
                case DataType.DT_BYTES:
                    if (Length > 8000)
                    {
                        DtsType = DataType.DT_IMAGE;
                        Length = 0;
                    }
                    break;
            }

            Precision = 0;
            if (DtsType == DataType.DT_NUMERIC)
            {
                if (columnRow.IsNull(SchemaTableColumn.NumericPrecision))
                {
                    // SQLODBC provider bug fix
                    Precision = 29;
                }
                else
                {
                    Precision = Convert.ToInt16(
                        columnRow[SchemaTableColumn.NumericPrecision]);
                }
                // A precision outside 1 to 38 becomes 18. The value 29 from the missing-precision
                // case lies inside that range and is kept.
                if (Precision <= 0 || Precision > 38)
                    Precision = 18;
            }
            Scale = 0;
            if (DtsType == DataType.DT_NUMERIC || DtsType == DataType.DT_DECIMAL)
            {
                if (columnRow.IsNull(SchemaTableColumn.NumericScale))
                {
                    Scale = 0;
                }
                else
                {
                    Scale = Convert.ToInt16(
                        columnRow[SchemaTableColumn.NumericScale]);
                }
                // 255 and negative scales both become 0.
                if (Scale == 255)
                    Scale = 0;
                if (Scale < 0)
                    Scale = 0;

                // SQL2000 decimal
                if (DtsType == DataType.DT_DECIMAL && Scale > 28)
                    Scale = 28;

                // SQL2005 numeric
                if (DtsType == DataType.DT_NUMERIC)
                {
                    int prec = Math.Min(Precision, 38);
                    // Example: precision 10 with scale 12 leaves scale 10.
                    if (Scale > prec)
                        Scale = Precision; // set an invalid value from ADO.NET schema just to pass the client validation
                }
            }
            // DT_STR gets a code page of -1; every other type gets 0.
            CodePage = 0;
            if (DtsType == DataType.DT_STR)
                CodePage = -1;

            return DtsType;
        }

        /// <summary>
        /// Enable strong TLS.
        /// </summary>
        public static void EnableStrongTls()
        {
            try
            {
                // Setting a protocol value the runtime does not know throws, and the catch then
                // retries without it.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | (SecurityProtocolType)12288; // 12288 is TLS 1.3
            }
            catch
            {
                try
                {
                    // If this also fails, the existing setting stays. ServicePointManager is
                    // process-wide, so any setting made here applies to every later connection.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12; // for Hubspot
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Certificate validation callback for custom logic.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="certificate">Certificate.</param>
        /// <param name="chain">Chain.</param>
        /// <param name="sslPolicyErrors">Ssl policy errors.</param>
        /// <returns>True if validation successful.</returns>
        public static bool ValidateServerCertificate(
        object sender,
        X509Certificate certificate,
        X509Chain chain,
        SslPolicyErrors sslPolicyErrors)
        {
            // Return true if there are no SSL policy errors
            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;

            // If there are chain errors, inspect the chain status
            if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateChainErrors) != 0)
            {
                if (chain != null && chain.ChainStatus != null)
                {
                    // Any status other than NoError rejects the certificate, including an
                    // untrusted self-signed root.
                    foreach (X509ChainStatus status in chain.ChainStatus)
                    {
                        // Reject self-signed certificates with an untrusted root
                        if ((status.Status == X509ChainStatusFlags.UntrustedRoot) && (certificate.Subject == certificate.Issuer))
                        {
                            return false;
                        }
                        
                        // If any other error status is found, return false
                        if (status.Status != X509ChainStatusFlags.NoError)
                        {
                            return false;
                        }
                    }
                }

                // No failing chain status was found
                return true;
            }

            // In case of other types of SSL errors (e.g., hostname mismatch), return false
            return false;
        }

        /// <summary>
        /// Should work exactly the same way that default inbound http header collection works.
        /// </summary>
        /// <returns>Case insensitive hash-table. </returns>
        public static Hashtable CreateCaseInsensitiveHashtable()
        {
            return CreateCaseInsensitiveHashtable(false);
        }

        public static Hashtable CreateCaseInsensitiveHashtable(bool throwExceptionIfKeyNotFound)
        {
            // Keys are compared without case using the invariant culture. The throwing variant is
            // the KeyNotFoundExceptionHashtable type.
            return !throwExceptionIfKeyNotFound
                ? new Hashtable(0, StringComparer.InvariantCultureIgnoreCase)
                : new KeyNotFoundExceptionHashtable(0, StringComparer.InvariantCultureIgnoreCase);
        }

        private static string portableComClsid = string.Empty;

        /// <summary>
        /// Gets the component clsid from component.
        /// </summary>
        /// <param name="component">Component.</param>
        /// <returns>Clsid.</returns>
        public static string GetComponentClsid(IDTSComponentMetaData100 component)
        {
            string id = string.Empty;

            // The wrapper's CLSID is computed once and cached; it is wrapped in braces to match
            // the form ComponentClassID uses.
            if (string.IsNullOrEmpty(portableComClsid))
            {
                GuidAttribute att = (GuidAttribute)(typeof(CManagedComponentWrapperClass)).GetCustomAttributes(typeof(GuidAttribute), true)[0];
                portableComClsid = string.Format("{{{0}}}", att.Value);
            }


            // get component clsid
            try
            {
                id = component.ComponentClassID;

                // if class is not the right one use class from custom property
                if (id == portableComClsid)
                    id = component.CustomPropertyCollection["ComponentClsid"].Value.ToString();
            }
            catch
            {
            }

            // If reading the custom property fails, id still holds the wrapper CLSID; if
            // ComponentClassID itself fails, it stays empty.
            return id;
        }

		public static string GetLocalFile(string[] remoteBase, string remoteFile, string localDir)
		{
			int i = 0;
            // Finds the first base that remoteFile starts with, ignoring case. Note that the
            // remoteBase array passed in can be changed below.
            for (; i < remoteBase.Length; i++)
            {
                if (remoteFile.StartsWith(remoteBase[i], StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
                else
                { 
                    //remote path can contain wildcards
                    string basePath = remoteBase[i];
                    if (Utils.IsWildcard(basePath))
                    {
                        // For a wildcard base, only the part before its last '/' is used.
                        var iLastAlt = basePath.LastIndexOf(Path.AltDirectorySeparatorChar);
                        basePath = basePath.Substring(0, Math.Max(iLastAlt, 0));
                    }

                    // shrink common part of the base path and the file
                    int k = basePath.Length;
                    // Shortens the base one character at a time until some prefix of it occurs
                    // anywhere in remoteFile.
                    for (; k > 0 && remoteFile.IndexOf(basePath.Substring(0, k), StringComparison.OrdinalIgnoreCase) == -1; k--)
                    { }
                    basePath = basePath.Substring(0, k);
                    if (k > 1) //found some common part in both paths, otherwise search for the next input base dir
                    {
                        // A common part longer than one character replaces the caller's base entry
                        // and is used from here on.
                        remoteBase[i] = basePath;
                        break;
                    }
                }
            }
			// there is no common path
	        if (i == remoteBase.Length)
			{
				// No usable base was found, so only the file name is kept and the file lands
				// directly in localDir.
				remoteFile = Path.GetFileName(remoteFile);
			}
	        else
	        {
		        string basePath = remoteBase[i];
		        // the remoteBase and remoteFile are in different structure so remove the whole remoteBase 
		        if (remoteFile.Equals(basePath, StringComparison.OrdinalIgnoreCase))
			        remoteFile = remoteFile.Substring(remoteFile.LastIndexOf(Path.AltDirectorySeparatorChar) + 1);
				// the remoteBase is common prefix of remoteFile so we can remove the remoteBase
				else 
					remoteFile = remoteFile.Substring(basePath.Length);
		        // Every '/'-ended segment left in remoteFile becomes a local subfolder, created if
		        // needed and checked to stay inside localDir. Example: base "/data/in/" and file
		        // "/data/in/sub/a.csv" leave "sub/a.csv", which creates localDir\sub.
		        int folderStart = 0, subFolderEnd = 0;
		        string localFile = localDir;
		        while ((subFolderEnd = remoteFile.IndexOf(Path.AltDirectorySeparatorChar, folderStart)) != -1)
		        {
			        localFile = Path.Combine(localFile, remoteFile.Substring(folderStart, subFolderEnd - folderStart));
			        EnsurePathInsideFolder(localDir, localFile);
			        if (!Directory.Exists(localFile))
				        Directory.CreateDirectory(localFile); // create local directory if needed
			        folderStart = subFolderEnd + 1;
		        }
	        }
			// A leading separator is stripped so Path.Combine does not treat the rest as rooted.
			// With base "/data" and file "/data/x.csv", "/x.csv" becomes "x.csv".
			if (Path.IsPathRooted(remoteFile))
				remoteFile = remoteFile.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			// combine and return the file path
	        string localPath = Path.Combine(localDir, EscapeForbiddenWindowsPathChars(remoteFile));
	        // The final path is checked too, after forbidden characters were replaced with '_'.
	        EnsurePathInsideFolder(localDir, localPath);
	        return localPath;
		}

	    private static void EnsurePathInsideFolder(string baseDir, string path)
	    {
		    // Both paths are normalized with GetFullPath, which resolves "..", and trailing
		    // separators are trimmed. An empty argument stands for the current directory.
		    string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir)
			    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		    string fullPath = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path)
			    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		    // Accepted when the path equals the base or starts with the base plus a separator.
		    // With base "C:\out", "C:\out\..\x" resolves to "C:\x" and throws, and "C:\output\f"
		    // throws because the separator is required.
		    if (!fullPath.Equals(fullBase, StringComparison.OrdinalIgnoreCase)
			    && !fullPath.StartsWith(fullBase + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
			    throw new IOException("Path is outside of the local folder: " + path);
	    }

	    public static bool HasForbiddenWindowsPathChars(string path)
	    {
		    foreach (var ch in invalidChars)
		    {
			    if (path.IndexOf(ch) >= 0)
				    return true;
		    }
		    return false;
	    }

	    public static string EscapeForbiddenWindowsPathChars(string path)
	    {
		    foreach (var ch in invalidChars)
		    {
				// Each of the seven characters becomes '_': "a:b?.txt" gives "a_b_.txt".
				path = path.Replace(ch.ToString(), "_");
		    }
		    return path;
	    }

        /// <summary>
        /// Converts a value to string using invariant culture.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>String value.</returns>
        public static string ToStringInvariant(decimal value)
        {
            // Always shows at least one decimal digit and drops trailing zeros: 5m gives "5.0" and
            // 1.2500m gives "1.25".
            return value.ToString("0.0############################", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the library object name removing useless parts.
        /// </summary>
        /// <param name="name">The name value.</param>
        /// <returns>Object name.</returns>
        public static string GetObjectName(string name)
        {
            // The replacements run in this order. "a.b[c]" gives "a_b__c_x005d_", and quotes,
            // backslashes, colons and equals signs are removed.
            return name.Replace(".", "_")
                       .Replace("[", "__")
                       .Replace("]", "_x005d_")
                       .Replace("\"", string.Empty)
                       .Replace("\\", string.Empty)
                       .Replace(":", string.Empty)
                       .Replace("=", string.Empty);
        }

        /// <summary>
        /// Make relative path from absolute_path and base_dir.
        /// http://stackoverflow.com/questions/2972748/how-to-compose-a-relative-path-from-two-absolute-paths-in-c-sharp.
        /// </summary>
        /// <param name="absolutePath">Absolute path.</param>
        /// <param name="basePath">Base dir.</param>
        /// <returns>Relative path.</returns>
        public static string MakeRelativePath(string absolutePath, string basePath)
        {
            // Both paths are split on '\' only, and segments are compared with exact case.
            string[] absoluteDirectories = absolutePath.Split('\\');
            string[] relativeDirectories = basePath.Split('\\');

            // Get the shortest of the two paths
            int pathLength = absoluteDirectories.Length < relativeDirectories.Length ? absoluteDirectories.Length : relativeDirectories.Length;

            // Example: "C:\a\b" and "C:\a\c\d.txt" share segments up to index 1, so the result is
            // "..\c\d.txt".
            int commonAncestorDir = -1;
            // Use to determine where the two paths diverge
            for (int i = 0; i < pathLength; i++)
            {
                if (absoluteDirectories[i] == relativeDirectories[i])
                {
                    commonAncestorDir = i;
                }
                else
                {
                    break;
                }
            }

            // No common ancestor?  No relative path!
            if (commonAncestorDir == -1)
            {
                // Paths with different first segments, such as different drives or "C:" against
                // "c:", have no common ancestor and throw.
                throw new ArgumentException(Res.Common.NoCommonAncestorValidateProperties);
            }
            
            // Need a string builder for speed
            StringBuilder relativePath = new StringBuilder();

            // For each remaining level in the path, add a '..'
            for (int i = commonAncestorDir + 1; i < absoluteDirectories.Length; i++)
            {
                // Skips the empty last segment left by a trailing backslash, so "C:\a\b\" adds
                // only one "..\".
                if (absoluteDirectories[i].Length > 0)
                {
                    relativePath.Append(".." + '\\');
                }
            }

            // For each level in the base path, add a '\' and the path level
            for (int i = commonAncestorDir + 1; i < relativeDirectories.Length - 1; i++)
            {
                relativePath.Append(relativeDirectories[i] + '\\');
            }
            relativePath.Append(relativeDirectories[relativeDirectories.Length - 1]);

            return relativePath.ToString();
        }

        /// <summary>
        /// Helper function
        /// </summary>
        public static string MakeAbsolutePath(string relativePath, string basePath)
        {
            if (relativePath == null)
                return null; // fix crash
            if (basePath == null)
            {
                // A null base means the current directory; any other base is first made absolute
                // by the same method.
                basePath = Path.GetFullPath(".");
            }
            else
            {
                basePath = MakeAbsolutePath(basePath, null);
            }
            string absolutePath;
            // Relative paths and root-relative ones such as "\tmp\f" are joined to the base; paths
            // with a drive or UNC root are used as given.
            if (!Path.IsPathRooted(relativePath) || "\\".Equals(Path.GetPathRoot(relativePath)))
            {
                if (relativePath.StartsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    // A root-relative path takes the base's root: base "D:\work" with "\tmp\f"
                    // gives "D:\tmp\f".
                    absolutePath = Path.Combine(Path.GetPathRoot(basePath), relativePath.TrimStart(Path.DirectorySeparatorChar));
                }
                else
                {
                    absolutePath = Path.Combine(basePath, relativePath);
                }
            }
            else
            {
                absolutePath = relativePath;
            }
            // GetFullPath collapses ".." segments: "..\f" against "D:\work" gives "D:\f".
            return Path.GetFullPath(absolutePath); // one more security step
        }

        /// <summary>
        /// Check whether the path is absolute.
        /// </summary>
        public static bool IsPathAbsolute(string path)
        {
            // "C:\x" counts as absolute; "\x" and "x" do not.
            return Path.IsPathRooted(path)
                && !Path.GetPathRoot(path).Equals(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal);
        }

        /// <summary>
        /// Application settings folder.
        /// </summary>
        public static string AppSettingsFolder
        {
            // The resource text is joined by plain string concatenation, not Path.Combine.
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Res.Common.AppSettingsSubfolder; }
        }

        /// <summary>
        /// Gets SSIS variable value or the fallback value on error.
        /// </summary>
        public static T GetSsisVariableValue<T>(VariableDispenser variableDispenser, string variableName, T valueOnError)
        {
            Microsoft.SqlServer.Dts.Runtime.Variables variables = null;
            try
            {
                // LockForRead only records the request; GetVariables takes the lock and fills the
                // collection.
                variableDispenser.LockForRead(variableName);
                variableDispenser.GetVariables(ref variables);
                // This is an unboxing cast, so the requested T must match the stored type exactly.
                // An Int32 variable read as long falls back to valueOnError, as do a missing
                // variable and a failed lock.
                return (T)variables[variableName].Value;
            }
            catch (Exception)
            {
                return valueOnError;
            }
            finally
            {
                try
                {
                    // The lock is released even after a failure, and errors during release are
                    // ignored. variables stays null when GetVariables never ran.
                    variables?.Unlock();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Gets SSIS variable value or the fallback value on error.
        /// </summary>
        public static T GetSsisVariableValue<T>(IDTSVariableDispenser100 variableDispenser, string variableName, T valueOnError)
        {
            if (variableDispenser == null)
                return valueOnError;

            IDTSVariables100 variables = null;
            try
            {
                variableDispenser.LockOneForRead(variableName, ref variables);
                // An empty collection or a null value gives the fallback; a null value would fail
                // when unboxed to a value type.
                if (variables == null || variables.Count == 0 || variables[0].Value == null)
                    return valueOnError;
                return (T)variables[0].Value;
            }
            catch (Exception)
            {
                return valueOnError;
            }
            finally
            {
                try
                {
                    if (variables != null)
                        variables.Unlock();
                }
                catch
                {
                }
            }
        }

        public static bool IsInteractiveMode(VariableDispenser variableDispenser)
        {
            // These wrappers read variables named in resources, with fallbacks of false, an empty
            // string and 0.
            return GetSsisVariableValue<bool>(variableDispenser, Res.Common.InteractiveModeVariable, false);
        }

        public static string GetTaskName(VariableDispenser variableDispenser)
        {
            return GetSsisVariableValue<string>(variableDispenser, Res.Common.TaskNameVariable, string.Empty);
        }

        public static int GetTaskLocaleID(VariableDispenser variableDispenser)
        {
            return GetSsisVariableValue<int>(variableDispenser, Res.Common.LocaleIDVariable, 0);
        }

        public static bool IsInteractiveMode(IDTSVariableDispenser100 variableDispenser)
        {
            if (variableDispenser == null)
                return false;

            // Any failure, including a value that is not a bool, gives false.
            try
            {
                IDTSVariables100 variables = null;
                variableDispenser.LockOneForRead(Res.Common.InteractiveModeVariable, ref variables);
                object value = variables[0].Value;
                variables.Unlock();
                return (bool)value;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsDbNull(object value)
        {
            // Treats both null and DBNull.Value as missing.
            return value == null || value.Equals(DBNull.Value);
        }

        /// <summary>
        /// Gets CDATA string.
        /// </summary>
        public static string ConvertStringToCDATAwCRLF(string toConvert)
        {
            StringBuilder builder = new StringBuilder();
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            // Fragment conformance allows a lone CDATA section without a root element, and line
            // breaks are written as Environment.NewLine.
            xmlWriterSettings.ConformanceLevel = ConformanceLevel.Fragment;
            xmlWriterSettings.NewLineHandling = NewLineHandling.Replace;
            xmlWriterSettings.NewLineChars = Environment.NewLine;
            using (XmlWriter xmlWriter = XmlWriter.Create(builder, xmlWriterSettings))
            {
                xmlWriter.WriteCData(toConvert);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Converts CDATA to strings.
        /// </summary>
        public static string ConvertCDATAToStringwCRLF(string cData)
        {
            string resultString = string.Empty;
            using (StringReader stringReader = new StringReader(cData))
            {
                XmlReaderSettings xmlReaderSettings = GetDefaultXmlReaderSettings();
                xmlReaderSettings.ConformanceLevel = ConformanceLevel.Fragment;
                using (XmlReader xmlReader = XmlReader.Create(stringReader, xmlReaderSettings))
                {
                    // Concatenates the Value of every node read, CDATA and text alike. XML readers
                    // normalize line breaks to "\n", so "a\r\nb" comes back as "a\nb" before the
                    // replacement below.
                    while (xmlReader.Read())
                    {
                        resultString += xmlReader.Value;
                    }
                }
            }

            resultString = resultString.Replace("\n", Environment.NewLine); // return the correct line breaks similar to the SSIS Expression evaluator
            return resultString;
        }

        public static VariableDispenser CreateVariableDispenser(IDTSVariableDispenser100 dtsVariableDispenser)
        {
            // Invokes VariableDispenser's non-public constructor taking an
            // IDTSVariableDispenser100 and an int, with 0 as the int. That exact signature must
            // exist in the loaded runtime assembly.
            return (VariableDispenser)typeof(VariableDispenser).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance,
                null,
                new Type[] { typeof(IDTSVariableDispenser100), typeof(int) },
                null).Invoke(new object[] { dtsVariableDispenser, 0 });
        }

        /// <summary>
        /// Clones array.
        /// </summary>
        public static T[] CloneArray<T>(T[] array)
        {
            ArrayList resultList = new ArrayList();
            foreach (T element in array)
            {
                // Every element must implement ICloneable; how deep the copy goes depends on each
                // element's Clone.
                ICloneable cloneable = (ICloneable)element;
                resultList.Add(cloneable.Clone());
            }

            return resultList.ToArray(typeof(T)) as T[];
        }

        public static void Fill<T>(T[] array, Func<T> with)
        {
            int n = array.Length;
            // The factory runs once per slot, so Fill(arr, () => new List<int>()) gives every slot
            // its own list.
            for (int i = 0; i < n; i++)
                array[i] = with();
        }

        public static bool ArrayEquals<T>(T[] a, T[] b) where T: IEquatable<T>
        {
            // Arrays of different length differ. Equal-length arrays are compared position by
            // position with the default comparer.
            if (a.Length != b.Length)
                return false;

            EqualityComparer<T> c = EqualityComparer<T>.Default;
            for (int i = 0; i < a.Length; i++)
                if (!c.Equals(a[i], b[i]))
                    return false;

            return true;
        }

        public static List<Type> GetTypes(string typeName)
        {
            AssemblyName assemblyName = new AssemblyName(typeName);

            List<Type> types = new List<Type>();

            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Only assemblies already loaded into the current AppDomain are searched. The same
                // full name found in several assemblies yields several types.
                System.Type t = a.GetType(typeName);
                if (t != null)
                    types.Add(t);
            }

            // Sorted by assembly-qualified name, in descending string order.
            types.Sort((a,b) => b.AssemblyQualifiedName.CompareTo(a.AssemblyQualifiedName));
            return types;
        }

        public static string GetCOMExceptionMessage(COMException comException)
        {
            String errorMessage;
            // First tries to format the message for the error code; the thread's COM error object
            // is read only when that does not return S_OK.
            if (ErrorSupport.GetFormattedMessageEx(comException.ErrorCode, out errorMessage) != S_OK)
            {
                IErrorInfo errorInfo;
                Utils.GetErrorInfo(0, out errorInfo);
                // GetErrorInfo gives null when no error object is set, and reading it clears the
                // thread's error object.
                if (errorInfo != null)
                {
                    string errorSource, errorDescription;
                    errorInfo.GetSource(out errorSource);
                    errorInfo.GetDescription(out errorDescription);
                    errorMessage = string.Format(Res.Common.ErrorInfoSourceDescription_2P, errorSource, errorDescription);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(errorInfo);
                }
                else
                {
                    errorMessage = null;
                }
            }

            // The extra text is prepended only when Message does not already contain it, so
            // nothing is repeated.
            if (errorMessage != null && !comException.Message.Contains(errorMessage))
                return errorMessage + Environment.NewLine + comException.Message;
            else
                return comException.Message;
        }

        private const int S_OK = 0;

        [DllImport("oleaut32.dll",
            EntryPoint = "GetErrorInfo", CharSet = CharSet.Unicode)]
        public static extern int GetErrorInfo(
            [In] int dwReserved,
            [Out, MarshalAs(UnmanagedType.Interface)] out IErrorInfo ppIErrorInfo);

        /// <summary>
        /// Helper function for getting exception message.
        /// </summary>
        public static string GetExceptionMessage(System.Exception ex, string message = null)
        {
            // By default the result is ex.ToString(), or the caller's message joined to it through
            // the Res.Common.StringNewlineString format.
            string fullMessage = message == null ? ex.ToString() : string.Format(Res.Common.StringNewlineString, message, ex);
            if (ex is System.Runtime.InteropServices.COMException)
            {
                string comExceptionMessage = GetCOMExceptionMessage((System.Runtime.InteropServices.COMException)ex);
                // For COM exceptions the text is rebuilt from the caller's message, the COM error
                // text and the stack trace.
                if (message != null && comExceptionMessage != null)
                    fullMessage = message + Environment.NewLine + comExceptionMessage + Environment.NewLine + ex.StackTrace;
                else if (message != null)
                    fullMessage = message + Environment.NewLine + ex.StackTrace;
                else if (comExceptionMessage != null)
                    fullMessage = comExceptionMessage + Environment.NewLine + ex.StackTrace;
            }
            return fullMessage;
        }

        public static Type GetSsisType(string type)
        {
            // The text of Res.Common.Comma and the version of the assembly holding DtsObject are
            // added to the name, which then loads the type at that version.
            type = type + Res.Common.Comma + typeof(DtsObject).Assembly.GetName().Version.ToString();
            Type t = Type.GetType(type);
            if (t == null)
                throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, type));
            return t;
        }

        /// <summary>
        /// Gets has CPET check.
        /// </summary>
        /// <param name="component">Package component.</param>
        /// <returns>True if has at least one CPET set.</returns>
        public static bool HasCPET(IDTSComponentMetaData100 component)
        {
            // Returns at the first custom property whose expression type is CPET_EXPRESSION.
            foreach (object prop in component.CustomPropertyCollection)
                if ((prop as IDTSCustomProperty100).ExpressionType == DTSCustomPropertyExpressionType.CPET_EXPRESSION)
                    return true;

            return false;
        }

        /// <summary>
        /// Utility method to provide single temp file for TPC designer.
        /// </summary>
        /// <param name="name">File name.</param>
        /// <param name="text">File text.</param>
        /// <returns>Full path.</returns>
        public static string ProvideTempFile(string name, string text)
        {
            string fullName = GenerateTempFileName(name);
            CreateFile(fullName, text);
            return fullName;
        }

        /// <summary>
        /// Utility method to generate temp file name.
        /// </summary>
        /// <param name="name">File name.</param>
        /// <returns>Full path.</returns>
        public static string GenerateTempFileName(string name)
        {
            // Each call names a new folder in the temp path: the prefix, "_TPC_" and a GUID in "n"
            // format (32 hex digits, no hyphens), then the file name. The folder is not created
            // here.
            return Path.Combine(
                Path.GetTempPath(), 
                string.Format("{0}_TPC_{1}", Consts.TempFolderPrefix, Guid.NewGuid().ToString("n"))) 
                    + "\\" + name;
        }

        /// <summary>
        /// Creates file.
        /// </summary>
        /// <param name="fullName">File path.</param>
        /// <param name="text">File text content.</param>
        public static void CreateFile(string fullName, string text)
        {
            // Missing folders are created first. WriteAllText then replaces any existing file and
            // writes UTF-8 without a byte order mark.
            Directory.CreateDirectory(Path.GetDirectoryName(fullName));
            File.WriteAllText(fullName, text);
        }

        /// <summary>
        /// Deletes top-level directory with retries and sleeps in-between.
        /// </summary>
        /// <param name="folderName">Folder name.</param>
        /// <param name="retries">Number of retries.</param>
        /// <param name="milliSecondsSleep">Sleeps in between.</param>
        public static void DeleteFolderWithRetry(string folderName, int retries = 3, int milliSecondsSleep = 500)
        {
            // A folder that does not exist counts as already deleted.
            if (!Directory.Exists(folderName))
                return;

            // Up to retries attempts, with a pause after each failure except the last, which
            // rethrows. The defaults give 3 attempts and at most 1000 ms of sleeping; retries of 0
            // makes no attempt at all.
            for (int i = 0; i < retries; i++)
            {
                try
                {
                    Directory.Delete(folderName, true);
                    break; // done if no exceptions
                }
                catch (Exception)
                {
                    if (i == (retries - 1))
                        throw;
                }

                Thread.Sleep(milliSecondsSleep);
            }
        }

        /// <summary>
        /// Replaces forbidden characters.
        /// </summary>
        /// <param name="xml">Xml source.</param>
        /// <returns>Replaced string.</returns>
        public static string ReplaceInvalidXmlCharsWithSpace(string xml)
        {
            if (rx == null)
            {
                RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant;
                // Matches numeric character references for code points 0 to 31, in hex or decimal,
                // with or without the closing ';'. "&#x0B;" and "&#10;" are replaced, but "&#32;"
                // is not. Tab, line feed and carriage return references are replaced as well.
                rx = new Regex(@"&#(x0*1?[0-9A-F](?![0-9A-F])|0*(3[01]|[12]?\d)(?!\d));?", options);
            }

            return rx.Replace(xml, " "); // instead of simple remove the chart we want to make it pretty-print anyway like built-in xml http file manager
        }

        /// <summary>
        /// Regex for replacing forbidden characters.
        /// </summary>
        private static Regex rx = null;

        /// <summary>
        /// Gets enums with their <see cref="System.ComponentModel.DescriptionAttribute"/> as name.
        /// </summary>
        /// <param name="enumType">Enum type.</param>
        /// <returns>Array of enums with description as name.</returns>
        public static Array GetEnumsWithDescriptionNames(Type enumType)
        {
            // Every enum member must carry a DescriptionAttribute, or reading Description throws.
            // The result is an array of anonymous objects with name and value, ordered by value.
            return Enum.GetValues(enumType)
                        .Cast<Enum>()
                        .Select(x => new
                        {
                            name = ((DescriptionAttribute)
                                    Attribute.GetCustomAttribute(
                                        x.GetType().GetField(x.ToString()),
                                        typeof(DescriptionAttribute))).Description,
                            value = x
                        })
                        .OrderBy(x => x.value)
                        .ToArray();
        }

        public static string AppendServerHost(string tokenId, string connectionString)
        {
            // "Server" is tried first and "Data Source" second; a missing host leaves the text
            // empty.
            string host = GetParameter(connectionString, "Server", string.Empty);
            if (string.IsNullOrWhiteSpace(host))
                host = GetParameter(connectionString, "Data Source", string.Empty);

            // Produces "host:tokenId": "db1" with token "abc" gives "db1:abc".
            return string.Format("{0}:{1}", host, tokenId);
        }

        public static string ExtractTokenId(string tokenId)
        {
            // Splits at the first ':', which reverses AppendServerHost when the host has no colon.
            // A string without a colon is returned whole.
            return tokenId.Substring(tokenId.IndexOf(':') + 1);
        }

        public static string GetAltDirectoryPath(string path)
        {
            return path?.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        public static string GetEmailFromAzureJWT(string token)
        {
            var items = token?.Split('.');
            // A JWT has three dot-separated parts; anything else gives null.
            if (string.IsNullOrEmpty(token) || items.Length != 3)
                return null;

            // The payload is base64url: '-' and '_' become '+' and '/', and padding is added. A
            // 22-character payload has a remainder of 2 and gets "==".
            var value = items[1].Replace('-', '+').Replace('_', '/');
            int mod4 = value.Length % 4;
            if (mod4 > 0)
            {
                value += new string('=', 4 - mod4);
            }
            var bytes = Convert.FromBase64String(value);
            var jsonString = Encoding.UTF8.GetString(bytes);
            var jsonData = JsonMapper.ToObject(jsonString);
            // Reads the "email" claim of the decoded JSON payload; no signature is checked here.
            return Convert.ToString(jsonData["email"]);
        }

        /// <summary>
        /// Registers GemBox.Pdf and GemBox.Document licenses.
        /// </summary>
        public static void LicenseGemBox()
        {
            GemBox.Pdf.ComponentInfo.SetLicense("YOUR-GEMBOX-PDF-LICENSE-KEY");
            GemBox.Document.ComponentInfo.SetLicense("YOUR-GEMBOX-DOCUMENT-LICENSE-KEY");
        }

        public static void FlushStream(Stream stream)
        {
            if (stream != null)
            {
                // For the two custom stream types, CanFlush is switched on before Flush is called.
                if (stream is PipeStreamEx p)
                    p.CanFlush = true; // we can write to this stream
                else if (stream is FileInfoStream f)
                    f.CanFlush = true; // we can write to this stream
                stream.Flush();
            }
        }

        public static long CopyStream(Stream source, Stream dest)
        {
            long i = 0;
            byte[] buffer = new byte[4096];
            int read = 0;
            // Copies in 4096-byte chunks and returns the total: 10000 bytes are read as 4096, 4096
            // and 1808. Neither stream is closed, and the source is not rewound.
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                dest.Write(buffer, 0, read);
                i += read;
            }
            Utils.FlushStream(dest);
            return i;
        }

        /// <summary>
        /// Load stream in memory to allow seek.
        /// </summary>
        public static MemoryStream LoadStreamInMemory(System.IO.Stream stream)
        {
            MemoryStream memoryStream = new MemoryStream();
            // Copies whatever remains from the current position, closes the source, and rewinds
            // the copy so it reads from the start. The caller owns the returned stream.
            CopyStream(stream, memoryStream);
            stream.Close();
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }

        public static System.IO.Stream GetSeekableStream(System.IO.Stream stream)
        {
            // When a copy is made, the original has already been closed by LoadStreamInMemory.
            return stream.CanSeek ? stream : LoadStreamInMemory(stream); // buffer the whole file in memory in case it's a stream with non seeking capability
        }

        public struct StreamContext
        {
            /// <summary>
            /// The stream as it was enumerated; Stream below is either this same object or an
            /// in-memory copy of it.
            /// </summary>
            public Stream OriginalStream;
            public Stream Stream;
            public string FileName;
        }

        /// <summary>
        /// Enumerates stream from an enumerable collection of streams, uris and messages.
        /// </summary>
        public static IEnumerable<Stream> EnumerateStreams(IEnumerable enumerable, Encoding encoding = null)
        {
            // Lazy: files are opened one at a time as the caller advances, and every returned
            // stream must be disposed by the caller.
            foreach (var o in enumerable)
            {
                if (o is System.IO.Stream s)
                    yield return s;
                else if (o is string uri)
                    yield return System.IO.File.OpenRead(uri);
                else if (o is IMessage message)
                {
                    // Byte-array message values are wrapped directly in a MemoryStream. String
                    // values need an encoding, and any other value type fails at the string cast.
                    if (message.Value is byte[] b)
                        yield return new MemoryStream(b);
                    else
                    {
                        if (encoding == null)
                            throw new Exception(Res.MessageQueue.NotBytesMessage);
                        yield return new MemoryStream(encoding.GetBytes((string) message.Value));
                    }
                }
                else
                    throw new ArgumentException(string.Format(Res.Common.CollectionContainsInvalidInstanceValue, o.GetType()));
            }
        }

        public static List<StreamContext> GetStreamContexts(IEnumerable enumerableStreams, Encoding encoding = null)
        {
            // Builds the full list at once, so every source is open together and non-seekable ones
            // are held in memory.
            var streams = EnumerateStreams(enumerableStreams, encoding);

            List<StreamContext> contexts = new List<StreamContext>();
            foreach (var stream in streams)
            {
                StreamContext context = new StreamContext
                {
                    OriginalStream = stream,
                    Stream = GetSeekableStream(stream),
                    FileName = stream.GetStreamFileName()
                };
                contexts.Add(context);
            }

            return contexts;
        }

        private static IDTSPackage100 GetPackage(Type t, object element)
        {
            IDTSPackage100 pkgWrapper = null;
            // Creates the helper COM object from the given type and calls GetWrapperPackage on it
            // late-bound.
            object toGetPkgWith = Activator.CreateInstance(t);
            try
            {
                pkgWrapper = (IDTSPackage100)t.InvokeMember(
                    "GetWrapperPackage",
                    BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public,
                    null,
                    toGetPkgWith,
                    new[] { element });
            }
            finally
            {
                // The helper is released even when the call fails; the returned package wrapper is
                // owned by the caller.
                Marshal.ReleaseComObject(toGetPkgWith);
            }
            return pkgWrapper;
        }

        /// <summary>
        /// Helper class that helps find a property that has an attribute
        /// </summary>
        public static class AttributesHelper
        {
            /// <summary>
            /// Gets perferred property element attribute pairs
            /// </summary>
            public static IEnumerable<PropertyAttributePair<AttributeType>> GetPropertyAttributePairs<ObjectType, AttributeType>() where AttributeType : class
            {
                // Keeps public properties that carry exactly one attribute of the type, inherited
                // ones included. A property with two or more is skipped. The query is lazy and
                // reflects again on each enumeration.
                return typeof(ObjectType).GetProperties()
                                         .Select(p => new { p, attr = p.GetCustomAttributes(typeof(AttributeType), true) })
                                         .Where(p => p.attr.Length == 1)
                                         .Select(p => new PropertyAttributePair<AttributeType>(p.p, p.attr.First() as AttributeType));
            }

            /// <summary>
            /// Gets the attribute of the type on the property
            /// </summary>
            /// <typeparam name="T">Type of attribute</typeparam>
            /// <param name="prop">The property descriptor to get it from</param>
            /// <returns>The attribute of the type</returns>
            public static T GetAttribute<T>(PropertyDescriptor prop) where T : Attribute
            {
                // Returns the first attribute of type T in the descriptor's collection, or null.
                foreach (Attribute attribute in prop.Attributes)
                    if (attribute is T cast)
                        return cast;

                return null;
            }

            /// <summary>
            /// Helper object for type and attribute pairs
            /// </summary>
            /// <typeparam name="AttributeType">Type of attribute element</typeparam>
            public class PropertyAttributePair<AttributeType>
            {
                private readonly PropertyInfo property;
                private readonly AttributeType attribute;
                public PropertyAttributePair(PropertyInfo propertyInfo, AttributeType attribute)
                {
                    this.property = propertyInfo;
                    this.attribute = attribute;
                }

                /// <summary>
                /// Property
                /// </summary>
                public PropertyInfo Property { get { return property; } }
                /// <summary>
                /// Attribute
                /// </summary>
                public AttributeType Attribute { get { return attribute; } }
            }
        }

        /// <summary>
        /// Connection type names.
        /// </summary>
        internal sealed class ConnTypeStrings
        {
            /// <summary>
            /// Provider-specific names join the family and provider with a colon, as in
            /// "ADO.NET:SQL".
            /// </summary>
            public const string Oledb = "OLEDB";
            public const string Odbc = "ODBC";
            public const string Ado = "ADO";
            public const string AdoDotNet = "ADO.NET";
            public const string AdoDotNetOledb = "ADO.NET:OLEDB";
            public const string AdoDotNetSql = "ADO.NET:SQL";
            public const string PostgreSQL = "POSTGRESQL";
        }

        /// <summary>
        /// ConnectionStringHelper. Provides methods to simplify connection string manipulation.
        /// </summary>
        public static class ConnectionStringHelper
        {
            public const char KeyValueDelimiter = '=';
            public const string DefaultKeyValuePairsDelimiter = ";";
            /// <summary>
            /// A static field, not a constant. The format gets three arguments: key, value and
            /// trailing separator text.
            /// </summary>
            public static string DefaultKeyValuePairFormat = Res.Common.TwoStringValueFormat;

            /// <summary>
            /// Build connection string from a dictionary which holds key-value pairs of connection string parameters.
            /// </summary>
            public static string BuildFromDictionary(IDictionary<string, string> dictionary, string parameterSeparator = DefaultKeyValuePairsDelimiter)
            {
                // A null or empty dictionary gives an empty string, and no separator is added
                // after the last pair.
                if (dictionary == null || dictionary.Count <= 0)
                    return string.Empty;

                return string.Join(parameterSeparator, dictionary
                    .Select(a => string.Format(DefaultKeyValuePairFormat, a.Key, a.Value, string.Empty))
                    .ToArray());
            }

            /// <summary>
            /// Parse connection string and return generic dictionary object with key-value pairs.
            /// </summary>
            public static Dictionary<string, string> ParseToDictionary(string connectionString, string parameterSeparator = DefaultKeyValuePairsDelimiter)
            {
                // Blank input gives null, not an empty dictionary.
                if (string.IsNullOrWhiteSpace(connectionString))
                    return null;

                // Empty entries are dropped. A key that appears twice makes ToDictionary throw,
                // and keys are compared with case.
                return connectionString.Split(new[] { parameterSeparator }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(a => ParseKeyValuePair(a))
                    .ToDictionary(a => a.Key, a => a.Value);
            }

            /// <summary>
            /// Replaces keys in connection string.
            /// </summary>
            public static string ReplaceKeys(Dictionary<string, string> displayNamePropertyName, string connectionString)
            {
                // Plain substring replacement in dictionary order, applied anywhere in the string.
                // {"User":"UID"} turns "User=x" into "UID=x", but also changes matching text
                // inside values.
                return displayNamePropertyName.Aggregate(connectionString, (a, b) => a.Replace(b.Key, b.Value));
            }

            /// <summary>
            /// Parse key-value pair and return parsed result as KeyValuePair.
            /// </summary>
            /// <param name="keyValuePair">Key-value pair in form 'param=value'.</param>
            /// <exception cref="ArgumentException">Throws exception in case of nulls or parsing error.</exception>
            /// <returns>Returns nicely parsed key-value pair.</returns>
            public static KeyValuePair<string, string> ParseKeyValuePair(string keyValuePair)
            {
                // A null argument fails here at Trim, before the try below.
                string kvp = keyValuePair.Trim();

                try
                {
                    // Splits at the first '=', so values may contain '='. The key is trimmed but
                    // the value is not.
                    string[] pair = kvp.Split(new[] { KeyValueDelimiter }, 2).ToArray();
                    return new KeyValuePair<string, string>(pair[0].Trim(), pair[1]);
                }
                catch
                {
                    // An entry without '=' lands here. The new exception names the entry but does
                    // not attach the original error.
                    throw new Exception(string.Format(Res.Common.KeyValueParameterIsIncorrect, keyValuePair));
                }
            }

            /// <summary>
            /// Build key-value pair string for connection string.
            /// </summary>
            /// <param name="key">Key.</param>
            /// <param name="value">Value.</param>
            /// <param name="addParamSeparator">True to append parameter separator.</param>
            /// <param name="parameterSeparator">Parameter separator.</param>
            /// <returns>Built key-value pair.</returns>
            public static string BuildKeyValuePair(string key, string value, bool addParamSeparator = true, string parameterSeparator = DefaultKeyValuePairsDelimiter)
            {
                return string.Format(DefaultKeyValuePairFormat, key, value, addParamSeparator ? parameterSeparator : string.Empty);
            }
        }

        /// <summary>
        /// <para>Default implementation of generating a hash code from a collection of values.</para>
        /// </summary>
        public struct HashCode : IEquatable<HashCode>
        {
            private readonly int _value;

            private HashCode(int value)
            {
                _value = value;
            }

            /// <summary>
            /// The combined value is used through this implicit int conversion.
            /// </summary>
            public static implicit operator int(HashCode hashCode)
            {
                return hashCode._value;
            }

            public static bool operator ==(HashCode left, HashCode right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(HashCode left, HashCode right)
            {
                return !(left == right);
            }

            /// <summary>
            /// Starts a chain: HashCode.Of(a).And(b) gives CombineHashCodes(hash of a, hash of b).
            /// </summary>
            public static HashCode Of<T>(T item)
            {
                return new HashCode(GetHashCode(item));
            }

            public static HashCode OfEach<T>(IEnumerable<T> items)
            {
                // A null sequence counts as 0.
                return new HashCode(items == null ? 0 : GetHashCode(items, 0));
            }

            public HashCode And<T>(T item)
            {
                return new HashCode(CombineHashCodes(_value, GetHashCode(item)));
            }

            public HashCode AndEach<T>(IEnumerable<T> items)
            {
                // A null sequence leaves the running value unchanged.
                if (items == null) return new HashCode(_value);

                return new HashCode(GetHashCode(items, _value));
            }

            public bool Equals(HashCode other)
            {
                return _value.Equals(other._value);
            }
            
            public override bool Equals(object obj)
            {
                return obj is HashCode && Equals((HashCode) obj);
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public override int GetHashCode()
            {
                // Throwing keeps a HashCode from being used as a hashed key itself; only its int
                // value is meant to be used.
                throw new NotSupportedException("GetHashCode is not supported because hash-codes are order dependent. Use HashCode as int instead.");
            }

            /// <summary>
            /// Combine two hash codes into a single hash code
            /// </summary> 
            public static int CombineHashCodes(int h1, int h2)
            {
                // ((h1 << 5) + h1) is h1 * 33, and that is XORed with h2, wrapping on overflow.
                // For h1=1 and h2=2 the result is 33 ^ 2 = 35.
                return (((h1 << 5) + h1) ^ h2);
            }

            private static int GetHashCode<T>(T item)
            {
                // Null items count as 0.
                return item == null ? 0 : item.GetHashCode();
            }

            private static int GetHashCode<T>(IEnumerable<T> items, int startValue)
            {
                int hash = startValue;
                IEnumerator<T> enumerator = items.GetEnumerator();
                // The first MoveNext tells an empty sequence from one holding items.
                if (enumerator.MoveNext())
                {
                    hash = CombineHashCodes(hash, GetHashCode(enumerator.Current));
                    while (enumerator.MoveNext())
                    {
                        hash = CombineHashCodes(hash, GetHashCode(enumerator.Current));
                    }
                }
                else
                {
                    // An empty sequence mixes in 19, so OfEach of an empty list gives 19 while
                    // OfEach(null) gives 0.
                    hash = CombineHashCodes(hash, 19);
                }
                return hash;
            }
        }
    }
}
