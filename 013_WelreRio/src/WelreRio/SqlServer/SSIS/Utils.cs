/*
 * Static helpers shared by the SSIS custom components: registry settings, reflection access,
 * wildcard and path handling, XML and JSON text, SSIS type, variable and connection plumbing, web
 * calls, temp files and stream handling. The static constructor sets the registry base path before
 * any member runs. A few caches are filled on first use and then kept for the AppDomain: the
 * media-type map, the component class-id template and the invalid-XML regex. Several helpers build
 * on each other: GetLocalFile escapes names and passes every path through CombineWithinFolder,
 * DeserializeObject reads what SerializeObject writes, and LoadSimpleKeyValueList reverses
 * SaveSimpleKeyValueList. GetStreamContexts runs EnumerateStreams and then GetSeekableStream,
 * which can close the original stream. Nested types add constants, a connection-string helper, an
 * attribute helper and a hash-code builder.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Xml;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Data;
using System.Data.Odbc;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.Win32;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.Sockets;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Caching.BackingStoreImplementations;
using Microsoft.Practices.EnterpriseLibrary.Caching.Configuration;
using System.Xml.Xsl;
using System.Web;
using System.Data.SqlTypes;
using System.Data.Common;
using System.Linq;
using System.Net.NetworkInformation;
using System.Globalization;
using Flee.PublicTypes;
using ExpressionContext = Flee.PublicTypes.ExpressionContext;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.Net.Security;
using Microsoft.SqlServer.Dts.ManagedMsg;
using GemBox.Pdf;
using WelreRio.MessageQueue;
using LitJson;
using GemBox.Document;

namespace WelreRio.SqlServer.SSIS
{
    public static partial class Utils
    {
        /// <summary>HRESULTs the custom components fire and throw for their own failures.</summary>
        internal static class HresultCustomComponent
        {
            public const int AddAtThisLocationNotSupported = unchecked((int)0xC0F20001);
            public const int DeleteAtThisLocationNotSupported = unchecked((int)0xC0F20002);
            public const int ConnectionNotReleased = unchecked((int)0xC0F20003);
            public const int ConnectionNotFoundByName = unchecked((int)0xC0F20004);
            public const int ConnectionCannotBeConverted = unchecked((int)0xC0F20005);
            public const int GetComponentMetadataFailed = unchecked((int)0xC0F20006);
            public const int NumberOfOutputsIsNot = unchecked((int)0xC0F20007);
            public const int PipelineComponentValidateFailed = unchecked((int)0xC0F20008);
        }

        /// <summary>The column of a scalar array item's one-field child row: the name its schema node has (AvroFileHelper).</summary>
        internal static string DUMMY_COLUMN_NAME => Res.AvroSink.ArrayFieldName;

        /// <summary>
        /// Full registry key path, hive included, that GetRegistryValue reads when no key name is
        /// given; set by the static constructor and through RegistryBasePath.
        /// </summary>
        private static string registryBasePath;
        /// <summary>
        /// Extension-to-media-type map, null until GetMediaTypes first builds it from the
        /// MediaTypes resource, then reused by every later call.
        /// </summary>
        private static Hashtable mediaTypes = null;
        /// <summary>
        /// Matches Unicode nonspacing marks (category Mn), the accents that stand as separate
        /// characters after FormD decomposition in RemoveDiacritics.
        /// </summary>
        private static Regex nonSpacingMarks = new Regex(@"\p{Mn}", RegexOptions.Compiled);
        /// <summary>
        /// Stays empty until GetComponentClsid first builds it from the managed wrapper's GUID; the
        /// empty value is what marks it as not built yet.
        /// </summary>
        private static string componentClsidTemplate = string.Empty;
        /// <summary>
        /// Characters HasForbiddenWindowsPathChars looks for and EscapeForbiddenWindowsPathChars
        /// turns into '_'; ':' is among them, so these helpers fit relative names rather than paths
        /// with a drive letter.
        /// </summary>
        private static char[] forbiddenWindowsPathChars = new char[]
        {
            ':',
            '*',
            '?',
            '\"',
            '<',
            '>',
            '|'
        };
        /// <summary>
        /// The same characters GetObjectName blanks out or removes from input and output names.
        /// </summary>
        public static readonly char[] ForbiddenCharsOutputInputName = new char[] { '.', '[', ']', '/', '\\', ':', '=' };

        /// <summary>
        /// Fetches the calling thread's pending COM error object; GetCOMExceptionMessage falls back
        /// to it when no formatted message is found for an error code.
        /// </summary>
        [DllImport("oleaut32.dll", EntryPoint = "GetErrorInfo", CharSet = CharSet.Unicode)]
        public static extern int GetErrorInfo([In] int dwReserved, [MarshalAs(UnmanagedType.Interface)] out IErrorInfo ppIErrorInfo);

        /// <summary>
        /// Runs before the first use of any Utils member, so RegistryBasePath is already set when
        /// GetRegistryValue is first called without a key name.
        /// </summary>
        static Utils()
        {
            License.RegistryKeyId = DigitalProductId.Key.SQL2014;
            // The base path is looked up by the key id chosen on the line above, so these two
            // assignments must keep this order.
            RegistryBasePath = License.AllRegistryBasePaths[License.RegistryKeyId];
        }

        /// <summary>
        /// Changing this redirects every later default registry read and every SetRegistryValue
        /// write for the whole AppDomain.
        /// </summary>
        public static string RegistryBasePath
        {
            get { return registryBasePath; }
            set { registryBasePath = value; }
        }

        /// <summary>
        /// Inserts Wow6432Node ahead of the product key, giving the path of the 32-bit registry
        /// view on 64-bit Windows; a key that doesn't contain that exact text comes back unchanged.
        /// </summary>
        private static string TransformRegistryKey(string registryKey)
        {
            return registryKey.Replace(@"WelreRio\SQL Server 2012 Integration Services+", @"Wow6432Node\WelreRio\SQL Server 2012 Integration Services+");
        }

        public static string GetInstallFolder()
        {
            return (string)GetRegistryValue("InstallFolder");
        }

        /// <summary>
        /// keyName must be a full path starting with a hive name, as Registry.GetValue requires;
        /// null falls back to RegistryBasePath.
        /// </summary>
        public static object GetRegistryValue(string setting, string keyName = null)
        {
            if (keyName == null)
                keyName = RegistryBasePath;

            // Passing null as the default makes a missing key and a missing value look the same:
            // both give null.
            object result = Registry.GetValue(keyName, setting, null);
            // Second attempt in the 32-bit view, for settings that exist only under Wow6432Node.
            if (result == null)
                result = Registry.GetValue(TransformRegistryKey(keyName), setting, null);

            // Reached only when neither view has the value; the message names the key and the
            // setting joined by a backslash.
            if (result == null)
                throw new Exception(string.Format(Consts.RegistryValue_1P, string.Format(@"{0}\{1}", keyName, setting)));

            return result;
        }

        /// <summary>
        /// The setting is read first, so one that exists in neither view can't be created here:
        /// GetRegistryValue throws before anything is written.
        /// </summary>
        public static void SetRegistryValue(string setting, object value)
        {
            object result = GetRegistryValue(setting, null);
            // A 32-bit process (IntPtr.Size 4) writes to the base path as given, while a 64-bit
            // process writes the Wow6432Node form, so both land in the 32-bit view that the
            // fallback read looks at.
            if (value != result)
                Registry.SetValue(IntPtr.Size == 4 ? registryBasePath : TransformRegistryKey(registryBasePath), setting, value);
        }

        // checks if expression matches target (and evaluates * ? wildcards)
        // eg: Band600C-600A-*-WW-*-Super-??.exe
        public static bool IsWildcardMatch(string expression, int expressionStart, string target, int targetStart)
        {
            // i counts characters consumed from both strings in step; expressionStart and
            // targetStart let the '*' case recurse on suffixes without copying strings.
            int i = 0;
            for (; i + expressionStart < expression.Length && i + targetStart < target.Length; ++i)
            {
                char e = expression[i + expressionStart];
                switch (e)
                {
                    case '*':
                        // '*' tries every split: ranger is how many target characters it swallows,
                        // from none up to all that remain, and the rest of the expression is
                        // matched recursively from there. For "a*c" against "abbc", swallowing 0
                        // and 1 characters fails and swallowing 2 succeeds.
                        for (int ranger = 0; ranger + i + targetStart <= target.Length; ++ranger)
                            if (IsWildcardMatch(expression, i + expressionStart + 1, target, i + targetStart + ranger))
                                return true;
                        // Every split failed, so the result is settled and the outer loop must not
                        // go on.
                        return false;
                    case '?':
                        // '?' stands for exactly one character but never a dot, so "file.??"
                        // matches "file.tx" while "a?b" doesn't match "a.b".
                        if (target[i + targetStart] == '.')
                            return false;
                        break;
                    default:
                        // Any other character must be equal, compared case-sensitively.
                        if (expression[i + expressionStart] != target[i + targetStart])
                            return false;
                        break;
                }
            }
            // A match needs both strings fully consumed, except that '*'s left at the end of the
            // expression match the empty rest of the target. For example, "ab" against "abc" fails
            // because one target character is left over, while "ab**" matches "ab".
            int rest = i + expressionStart;
            while (i + targetStart == target.Length && rest < expression.Length && expression[rest] == '*')
                ++rest;
            return rest == expression.Length && i + targetStart == target.Length;
        }

        /// <summary>
        /// Reads an instance field, public or not, by name on the runtime type of o; InvokeMember
        /// throws when there is no such field, and static fields aren't reached since only Instance
        /// is in the flags.
        /// </summary>
        public static object GetField(object o, string field)
        {
            return o.GetType().InvokeMember(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetField, null, o, null);
        }

        /// <summary>
        /// Writes an instance field by name with the same binding flags as GetField; value must be
        /// assignable to the field's type.
        /// </summary>
        public static void SetField(object o, string field, object value)
        {
            o.GetType().InvokeMember(field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetField,
                null, o, new object[] { value });
        }

        /// <summary>
        /// Calls the getter of an instance property, public or not, looked up on the runtime type
        /// of o.
        /// </summary>
        public static object GetProperty(object o, string property)
        {
            return o.GetType().InvokeMember(property, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty,
               null, o, null);
        }

        /// <summary>
        /// Static counterpart of GetProperty: the target is null and the property is looked up on
        /// the given type.
        /// </summary>
        public static object GetStaticProperty(Type type, string property)
        {
            return type.InvokeMember(property, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetProperty,
               null, null, null);
        }

        /// <summary>
        /// Calls the setter of an instance property, public or not; a property without a setter
        /// makes InvokeMember throw.
        /// </summary>
        public static void SetProperty(object o, string property, object value)
        {
            o.GetType().InvokeMember(property, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty,
                null, o, new object[] { value });
        }

        /// <summary>
        /// The text becomes the exception's Message, not its ParamName, because the one-argument
        /// ArgumentException constructor is used.
        /// </summary>
        public static void Requires(bool condition, string parameter)
        {
            if (!condition)
                throw new ArgumentException(parameter);
        }

        /// <summary>
        /// Returns the text between "parameter=" and the next ';' or the end, e.g.
        /// GetParameter("Server=s1;Database=d1", "database", null) gives "d1". A key with an empty
        /// value gives "", defaultValue is used only when the key is absent, and a null default
        /// then means "".
        /// </summary>
        public static string GetParameter(string connectionString, string parameter, object defaultValue)
        {
            string result = string.Empty;
            parameter += "=";
            // A plain case-insensitive substring search for the key followed by '=', so the first
            // such text anywhere in the string is taken.
            int i = connectionString.IndexOf(parameter, StringComparison.OrdinalIgnoreCase);
            if (i != -1)
            {
                i += parameter.Length;
                // The last pair needs no trailing ';': j falls back to the end of the string.
                int j = connectionString.IndexOf(";", i);
                if (j == -1)
                    j = connectionString.Length;
                result = connectionString.Substring(i, j - i);
            }
            else if (defaultValue != null)
            {
                result = defaultValue.ToString();
            }
            return result;
        }

        public static bool CheckEmail(string email)
        {
            string pattern = @"^\s*[a-zA-Z0-9][a-zA-Z0-9+&._-]*@[a-zA-Z0-9]+(-+[a-zA-Z0-9]+)*(\.([a-zA-Z0-9]+))*\s*$";
            return Regex.IsMatch(email.Trim(), pattern);
        }

        /// <summary>
        /// Reads text written by SaveSimpleKeyValueList into a Hashtable with case-insensitive
        /// keys, a later duplicate key overwriting an earlier one.
        /// </summary>
        public static Hashtable LoadSimpleKeyValueList(string listStr)
        {
            Hashtable result = new Hashtable(StringComparer.OrdinalIgnoreCase);
            try
            {
                // Undoes the Regex.Escape of the save side; text that isn't valid escaped input
                // makes Unescape throw and is then parsed as it stands.
                listStr = Regex.Unescape(listStr);
            }
            catch
            {
                // Ignore
            }

            // Both CRLF and LF line ends are accepted, and blank lines are dropped.
            string[] items = listStr.Replace("\r\n", "\n").Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0, count = items.Length; i < count; i++)
            {
                // Splits at the first '=' only, so "a=b=c" gives key "a" and value "b=c"; a line
                // with no '=' is skipped, and key and value are both trimmed.
                string[] tokens = items[i].Split(new char[] { '=' }, 2);
                if (tokens.Length >= 2)
                    result[tokens[0].Trim()] = tokens[1].Trim();
            }

            return result;
        }

        /// <summary>
        /// Writes one "key=value" per CRLF-separated line in the Hashtable's own enumeration order,
        /// then Regex-escapes the whole text, which turns the line breaks into escape sequences and
        /// yields one line; LoadSimpleKeyValueList reverses both steps.
        /// </summary>
        public static string SaveSimpleKeyValueList(Hashtable list)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DictionaryEntry de in list)
            {
                if (sb.Length > 0)
                    sb.Append("\r\n");
                sb.AppendFormat("{0}={1}", de.Key, de.Value);
            }
            return Regex.Escape(sb.ToString());
        }

        public static string GetProductMajorMinorVersion()
        {
            System.Diagnostics.FileVersionInfo fv = GetProductFileVersionInfo();
            return string.Format("{0}.{1}", fv.FileMajorPart, fv.FileMinorPart);
        }

        public static FileVersionInfo GetProductFileVersionInfo()
        {
            // Reads the version resource of the file of whichever assembly called this method.
            return System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetCallingAssembly().Location);
        }

        public static string GetSqlVersion()
        {
            // The digits after the last dot of this assembly's simple name, e.g. a name ending in
            // ".2014" gives "2014"; "?" when that last part isn't an integer.
            string[] assemblyNameParts = typeof(Utils).Assembly.GetName().Name.Split(new string[] { "." }, StringSplitOptions.None);
            int sqlVersion;
            if (!int.TryParse(assemblyNameParts[assemblyNameParts.Length - 1], out sqlVersion))
                return "?";
            return sqlVersion.ToString();
        }

        /// <summary>
        /// Tries the socket route first and scans network interfaces only when it returns null.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            // First try the standard route using UDP connect
            string sIpAddress = GetLocalIPAddress_SocketConnect();
            if (sIpAddress == null)
            {
                // No luck - we will have to try to resolve a valid IP address the complicated way
                // see http://stackoverflow.com/questions/6803073/get-local-ip-address/24814027#24814027
                sIpAddress = GetLocalIPAddress_NetworkInterface();
            }

            return sIpAddress;
        }

        private static string GetLocalIPAddress_SocketConnect()
        {
            string ipAddress = null;

            try
            {
                // Connecting a UDP socket sends nothing; it only makes the OS choose the local
                // address it would route from, which LocalEndPoint then reports.
                using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP))
                {
                    socket.Connect("10.0.1.20", 65530);
                    ipAddress = (socket.LocalEndPoint as IPEndPoint).Address.ToString();
                }
            }
            catch // network not available?
            {
            }

            return ipAddress;
        }

        /// <summary>
        /// Takes the first interface whose status is Up and the first IPv4 unicast address on it;
        /// with no interface up the result is "" rather than null.
        /// </summary>
        private static string GetLocalIPAddress_NetworkInterface()
        {
            string localIP = string.Empty;

            NetworkInterface nic = Array.Find(NetworkInterface.GetAllNetworkInterfaces(), a => a.OperationalStatus == OperationalStatus.Up);
            if (nic != null)
            {
                List<UnicastIPAddressInformation> l = new List<UnicastIPAddressInformation>(nic.GetIPProperties().UnicastAddresses);
                localIP = l.Find(a => a.Address.AddressFamily == AddressFamily.InterNetwork).Address.ToString();
            }

            return localIP;
        }

        /// <summary>
        /// Extension method that behaves like Assembly.GetTypes, except that when some types fail
        /// to load it writes each loader exception to the console and returns only the types that
        /// did load.
        /// </summary>
        public static Type[] GetLoadedTypes(this Assembly assembly)
        {
            try
            {
                AssemblyResolver.InitLoadingFromInstallFolder();
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                Array.ForEach(e.LoaderExceptions, a => Console.WriteLine(a));
                // ReflectionTypeLoadException.Types holds null in place of each type that failed,
                // so dropping nulls leaves the loadable ones.
                return e.Types.Where(a => a != null).ToArray();
            }
        }

        /// <summary>
        /// Maps a TDS column type byte to the .NET TypeCode given in the switch; several bytes
        /// share one TypeCode, and any byte not listed throws rather than returning Empty.
        /// </summary>
        public static System.TypeCode GetTypeCode(byte tdsType)
        {
            System.TypeCode result = System.TypeCode.Empty;
            // http://msdn2.microsoft.com/en-us/library/aa337050.aspx

            switch (tdsType)
            {
                case 127:
                    result = System.TypeCode.Int64;
                    break;
                case 40:
                case 42:
                case 58:
                case 61:
                    result = System.TypeCode.DateTime;
                    break;
                case 60:
                case 106:
                case 108:
                case 122:
                    result = System.TypeCode.Decimal;
                    break;
                case 62:
                    result = System.TypeCode.Double;
                    break;
                case 56:
                    result = System.TypeCode.Int32;
                    break;
                case 59:
                    result = System.TypeCode.Single;
                    break;
                case 52:
                    result = System.TypeCode.Int16;
                    break;
                case 48:
                    result = System.TypeCode.Byte;
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, tdsType));
            }

            return result;
        }

        /// <summary>
        /// Same as the three-argument overload with no filter.
        /// </summary>
        public static string[] GetFilesForSpec(string specInput, bool recursive)
        {
            return GetFilesForSpec(specInput, recursive, string.Empty);
        }

        /// <summary>
        /// specInput holds one or more file specs separated by ';'; each names a file, a folder
        /// (all files in it) or a folder plus a wildcard pattern. Results are collected in spec
        /// order, and a file found by two specs is listed twice.
        /// </summary>
        public static string[] GetFilesForSpec(string specInput, bool recursive, string filter)
        {
            ArrayList files = new ArrayList();
            IGenericExpression<bool> filterEx = null;
            if (!string.IsNullOrEmpty(filter))
                filterEx = GetFLEEContext(new FileInfo("dummy.txt")).CompileGeneric<bool>(filter);

            string[] fileSpecs = specInput.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string fileSpec in fileSpecs)
            {
                // The folder is everything up to and including the last ':', '/' or '\', made
                // absolute; e.g. "C:\in\*.csv" gives folder "C:\in\" and pattern "*.csv".
                string path = Path.GetFullPath(fileSpec.Substring(0, 1 + fileSpec.LastIndexOfAny(@":/\".ToCharArray())));
                string spec = Path.GetFileName(fileSpec);
                SearchOption so = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

                string[] resultFiles = null;
                string exactFilePath = Path.Combine(path, spec);

                // An exact file wins over a folder and a folder over a pattern, so "C:\in" lists
                // every file in C:\in rather than searching C:\ for entries named "in".
                if (File.Exists(exactFilePath))
                    resultFiles = new[] { exactFilePath };
                else
                    if (Directory.Exists(exactFilePath))
                        resultFiles = Directory.GetFiles(exactFilePath, "*.*", so);
                    else
                        resultFiles = Directory.GetFiles(path, spec, so);

                foreach (string resultFile in resultFiles)
                {
                    if (filterEx != null)
                    {
                        // The filter is evaluated against the file just found; false drops it.
                        filterEx.Owner = new FileInfo(resultFile);
                        if (!filterEx.Evaluate())
                            continue;
                    }

                    files.Add(resultFile);
                }
            }

            return (string[])files.ToArray(typeof(string));
        }

        /// <summary>
        /// Returns the text of the password element, namespaced or plain, or "" when neither
        /// exists.
        /// </summary>
        public static string LoadPassword(XmlElement parent, string element)
        {
            string password = string.Empty;
            XmlElement de = GetEncryptedElement(parent, element);
            if (de != null)
                password = de.InnerText;
            return password;
        }

        /// <summary>
        /// Looks for the element in the "urn:sqlcrypt" namespace first and then for an unqualified
        /// element of the same name, so both layouts load; the cast throws if the node found isn't
        /// an element.
        /// </summary>
        public static XmlElement GetEncryptedElement(XmlNode parent, string name)
        {
            // encrypted/plain text password fallback
            XmlNode xn = null;
            // The "sec" prefix is bound only for this XPath query, so what counts is the namespace
            // URI, not the prefix the document uses.
            XmlNamespaceManager xnm = new XmlNamespaceManager(parent.OwnerDocument.NameTable);
            xnm.AddNamespace("sec", "urn:sqlcrypt");
            xn = parent.SelectSingleNode("sec:" + name, xnm);
            if (xn == null)
                xn = parent.SelectSingleNode(name);
            return (XmlElement)xn;
        }

        /// <summary>
        /// Writes nothing for a null or empty password, so a later LoadPassword finds no element
        /// and returns "".
        /// </summary>
        public static void SavePassword(XmlElement parent, string element, string password)
        {
            if (string.IsNullOrEmpty(password))
                return;
            AppendEncryptedElement(parent, element).InnerText = password;
        }

        /// <summary>
        /// Creates the child in the "urn:sqlcrypt" namespace without a prefix, also declares "sec"
        /// for that namespace on it, and appends it as parent's last child.
        /// </summary>
        public static XmlElement AppendEncryptedElement(XmlNode parent, string name)
        {
            XmlDocument xd = parent.OwnerDocument;
            XmlElement xe = xd.CreateElement(null, name, "urn:sqlcrypt");
            XmlAttribute xa = xd.CreateAttribute("xmlns:sec");
            xa.Value = "urn:sqlcrypt";
            xe.Attributes.Append(xa);
            parent.AppendChild(xe);
            return xe;
        }

        /// <summary>
        /// Turns a host object into a managed Package by calling Activate on a helper: first the
        /// designer helper class, then the COM class registered under a ProgID for the scripting
        /// host. Throws when neither gives a package.
        /// </summary>
        public static Microsoft.SqlServer.Dts.Runtime.Package GetPackage(object element)
        {
            Microsoft.SqlServer.Dts.Runtime.Package result = null;
            Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSPackage100 WrappedObject = null;

            // this could be a scripting host or the designer
            try
            {
                WrappedObject = ActivatePackage(typeof(CZSSISPlus.Utils100Class), element); // designer

                // The scripting-host route is tried only when the designer helper returned no
                // package.
                if (WrappedObject == null)
                    WrappedObject = ActivatePackage(Type.GetTypeFromProgID("NonStop.Utils"), element); // scripting host

                result = DtsConvert.GetWrapper(WrappedObject);
            }
            catch (Exception)
            {
                // On failure the native package reference is released before the exception is
                // rethrown.
                if (WrappedObject != null)
                    Marshal.ReleaseComObject(WrappedObject);
                throw;
            }

            // A null wrapper means neither route produced a package.
            if (result == (Microsoft.SqlServer.Dts.Runtime.DtsObject)null)
                throw new Exception(Res.Common.ActivePackageFailed);

            return result;
        }

        /// <summary>
        /// Each of these getters returns the assembly-qualified name of a type in the UI assembly;
        /// name, version, culture and key token must match that assembly exactly or the type won't
        /// resolve.
        /// </summary>
        public static string GetVariableEditor()
        {
            return "WelreRio.SqlServer.SSIS.Editors.VariableSelector, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea, processorArchitecture=MSIL";
        }

        public static string GetTableEditor()
        {
            return "WelreRio.SqlServer.SSIS.Editors.TableSelector, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea, processorArchitecture=MSIL";
        }

        public static string GetTextEditor()
        {
            return "WelreRio.SqlServer.SSIS.Editors.TextBrowser, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea, processorArchitecture=MSIL";
        }

        public static string GetFileEditor()
        {
            return "WelreRio.SqlServer.SSIS.Editors.FileBrowser, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea, processorArchitecture=MSIL";
        }

        public static string GetFolderEditor()
        {
            return "WelreRio.SqlServer.SSIS.Editors.FolderBrowser, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea, processorArchitecture=MSIL";
        }

        public static string GetEncodingEditor()
        {
            return "WelreRio.SqlServer.SSIS.Editors.EncodingEditor, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea, processorArchitecture=MSIL";
        }

        /// <summary>
        /// A type converter in the same UI assembly, unlike the editors above.
        /// </summary>
        public static string GetEncodingConverter()
        {
            return "WelreRio.SqlServer.SSIS.Design.EncodingConverter, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea, processorArchitecture=MSIL";
        }

        /// <summary>
        /// Same as the full overload with a 60-second expiration poll, scavenging once more than
        /// 1000 items are held, and 300 items removed per scavenge.
        /// </summary>
        public static CacheManager GetCacheManager(string cacheName)
        {
            return GetCacheManager(cacheName, 60, 1000, 300);
        }

        /// <summary>
        /// Builds an Enterprise Library cache manager entirely from code: a configuration source
        /// holding one cache manager, made the default and backed by NullBackingStore, so items
        /// live only in memory. Each call creates a new, separate cache even for a name used
        /// before.
        /// </summary>
        public static CacheManager GetCacheManager(string cacheName, int expirationPollFrequencyInSeconds, int maximumElementsInCacheBeforeScavenging, int numberToRemoveWhenScavenging)
        {
            DictionaryConfigurationSource configSource = new DictionaryConfigurationSource();
            // "Files" is just the name the cache manager entry refers to below; NullBackingStore
            // keeps nothing.
            CacheStorageData nullBackingStorage = new CacheStorageData("Files", typeof(NullBackingStore));
            CacheManagerData connectionsCacheData = new CacheManagerData(cacheName, expirationPollFrequencyInSeconds, maximumElementsInCacheBeforeScavenging, numberToRemoveWhenScavenging, nullBackingStorage.Name);
            CacheManagerSettings cacheSettings = new CacheManagerSettings();
            cacheSettings.BackingStores.Add(nullBackingStorage);
            cacheSettings.CacheManagers.Add(connectionsCacheData);
            cacheSettings.DefaultCacheManager = connectionsCacheData.Name;
            // "cachingConfiguration" is the section name the caching factory reads its settings
            // from.
            configSource.Add("cachingConfiguration", cacheSettings);
            return (new CacheManagerFactory(configSource)).CreateDefault();
        }

        /// <summary>
        /// Calls a public method named get_ItemByID on the collection through reflection; any
        /// failure, including a missing method or an unknown ID, gives null.
        /// </summary>
        public static object GetObjectByID(IEnumerable coll, int ID)
        {
            object result = null;
            try
            {
                result = coll.GetType().InvokeMember("get_ItemByID", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public, null, coll, new object[] { ID });
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Converts a raw value to the property's type: enums by Enum.Parse on the value's text,
        /// Guids from their text form, anything else through Convert.ChangeType. null stays null,
        /// and a failed conversion also gives null, so the two can't be told apart.
        /// </summary>
        public static object GetTypedPropertyValue(PropertyDescriptor prop, object value)
        {
            object result = value;
            if (result != null)
            {
                try
                {
                    // Enum.Parse takes member names and numbers alike, so both "Red" and "2" work
                    // for an enum property with a Red member.
                    if (prop.PropertyType.UnderlyingSystemType.BaseType == typeof(Enum))
                        result = Enum.Parse(prop.PropertyType, result.ToString());
                    else
                        if (prop.PropertyType.UnderlyingSystemType == typeof(Guid))
                            result = new Guid(result.ToString());
                        else
                            result = Convert.ChangeType(result, prop.PropertyType.UnderlyingSystemType);
                }
                catch (Exception)
                {
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// True only when the host process is named devenv, compared in upper case.
        /// </summary>
        public static bool IsRunningInDesignMode()
        {
            return Process.GetCurrentProcess().ProcessName.ToUpper() == "DEVENV";
        }

        /// <summary>
        /// Flee context whose expressions see the owner's members directly, plus a CurrentDateTime
        /// variable and the Regex, DateTime and CultureInfo types under those names.
        /// </summary>
        public static ExpressionContext GetFLEEContext(object owner)
        {
            ExpressionContext result = new ExpressionContext(owner);
            // Number literals in expressions parse with the invariant culture, so "1.5" means one
            // and a half whatever the machine's locale.
            result.Options.ParseCulture = CultureInfo.InvariantCulture;
            // Captured once when the context is built, so it stays fixed for every evaluation of
            // expressions compiled from it, e.g. across all files in one GetFilesForSpec call.
            result.Variables.Add("CurrentDateTime", DateTime.Now);
            result.Imports.AddType(typeof(System.Text.RegularExpressions.Regex), "Regex");
            result.Imports.AddType(typeof(DateTime), "DateTime");
            result.Imports.AddType(typeof(CultureInfo), "CultureInfo");
            return result;
        }

        /// <summary>
        /// Compiles filter as a boolean Flee expression; syntax errors surface here as exceptions
        /// from CompileGeneric, not at evaluation.
        /// </summary>
        public static IGenericExpression<bool> GetFLEE(object owner, string filter)
        {
            return GetFLEEContext(owner).CompileGeneric<bool>(filter);
        }

        /// <summary>
        /// XmlSerializer output as text, without XML declaration, indented and without character
        /// checking. With defaultNamespace, the serializer writes it as the default xmlns, and that
        /// declaration is then cut out of the text.
        /// </summary>
        public static string SerializeObject(object toSerialize, string defaultNamespace = null)
        {
            using (StringWriter textWriter = new StringWriter(CultureInfo.InvariantCulture))
            {
                using (XmlWriter bw = XmlWriter.Create(textWriter, GetDefaultXmlWriterSettings()))
                {
                    XmlSerializer xs = new XmlSerializer(toSerialize.GetType());
                    if (defaultNamespace != null)
                    {
                        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                        ns.Add(string.Empty, defaultNamespace);
                        xs.Serialize(bw, toSerialize, ns);
                    }
                    else
                        xs.Serialize(bw, toSerialize);
                }
                string xml = textWriter.ToString();
                if (defaultNamespace != null)
                    xml = xml.Replace(" xmlns=\"" + defaultNamespace + "\"", string.Empty);
                return xml;
            }
        }

        /// <summary>
        /// The object as XML text, written through the given encoding. Generic so that a null second argument still
        /// means the default namespace of the overload above.
        /// </summary>
        public static string SerializeObject<TEncoding>(object toSerialize, TEncoding encoding) where TEncoding : Encoding
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlWriterSettings settings = GetDefaultXmlWriterSettings();
                settings.Encoding = encoding;
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                    new XmlSerializer(toSerialize.GetType()).Serialize(writer, toSerialize);
                // The writer was disposed at the end of its using, which flushes it; only then is
                // the stream rewound and decoded with the same encoding.
                stream.Position = 0;
                using (StreamReader reader = new StreamReader(stream, encoding))
                    return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Returns null for a null or empty node. When the first child is a text node, the inner
        /// text is taken as Base64 of UTF-8 XML; otherwise the child markup itself is the XML.
        /// Either form is read with the default reader settings.
        /// </summary>
        public static object DeserializeObject(XmlNode element, Type type)
        {
            object result = null;
            if (element != null && !string.IsNullOrEmpty(element.InnerXml))
            {
                XmlSerializer xs = new XmlSerializer(type);
                StringReader tr = null;

                // A Base64 payload is a single text node, while serialized XML starts with an
                // element, so the first child tells the two apart.
                if (element.ChildNodes[0].NodeType == XmlNodeType.Text)
                {
                    byte[] encodeBytes = Convert.FromBase64String(element.InnerXml);
                    tr = new StringReader(Encoding.UTF8.GetString(encodeBytes));
                }
                else
                    tr = new StringReader(element.InnerXml);

                using (XmlReader br = XmlReader.Create(tr, GetDefaultXmlReaderSettings()))
                {
                    result = xs.Deserialize(br);
                }
            }
            return result;
        }

        /// <summary>
        /// Deserializes T with defaultNamespace as the serializer's default namespace; characters
        /// XML forbids in text are turned into spaces first, and the text is read through
        /// XmlNamespaceUpgradeReader, given the empty namespace and defaultNamespace.
        /// </summary>
        public static T DeserializeObject<T>(string xml, string defaultNamespace)
        {
            XmlSerializer xs = new XmlSerializer(typeof(T), defaultNamespace);
            using (StringReader sr = new StringReader(ReplaceInvalidXmlCharsWithSpace(xml)))
            {
                return (T)xs.Deserialize(new XmlNamespaceUpgradeReader(sr, string.Empty, defaultNamespace));
            }
        }

        /// <summary>XML text read back as the bytes of the given encoding.</summary>
        public static T DeserializeObject<T>(string xml, Encoding encoding)
        {
            // The text is encoded into bytes of the given encoding and parsed from those bytes
            // with the default reader settings, after characters XML forbids in text are replaced
            // by spaces.
            using (MemoryStream stream = new MemoryStream(encoding.GetBytes(ReplaceInvalidXmlCharsWithSpace(xml))))
            using (XmlReader reader = XmlReader.Create(stream, GetDefaultXmlReaderSettings()))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        /// <summary>
        /// Deep-copies through XML: the serialized text becomes the temporary element's children,
        /// so DeserializeObject takes its markup path. Only what XmlSerializer writes is copied.
        /// </summary>
        public static object CloneObject(object obj)
        {
            XmlElement element = new XmlDocument().CreateElement(null, "element", null);
            element.InnerXml = SerializeObject(obj);
            return DeserializeObject(element, obj.GetType());
        }

        public static string GetDomainFromUser(ref string user)
        {
            string domain = string.Empty;
            int dp = user.LastIndexOf(@"\");
            if (dp != -1)
            {
                domain = user.Substring(0, dp);
                user = user.Substring(dp + 1);
            }
            return domain;
        }

        /// <summary>
        /// No declaration, indentation on, and no check for characters XML forbids, so writing such
        /// text doesn't throw.
        /// </summary>
        public static XmlWriterSettings GetDefaultXmlWriterSettings()
        {
            return new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true, CheckCharacters = false };
        }

        /// <summary>
        /// DTDs are refused and no resolver is used; character checking is off so text written with
        /// the writer settings above reads back.
        /// </summary>
        public static XmlReaderSettings GetDefaultXmlReaderSettings()
        {
            return new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, CheckCharacters = false };
        }

        /// <summary>
        /// Maps XML schema type names to SSIS data types; the match is case-sensitive, and any
        /// other name, "string" included, gives DT_WSTR. "byte" maps to the signed DT_I1 and
        /// "unsignedByte" to DT_UI1.
        /// </summary>
        public static DataType GetDataTypeFromXmlType(string type)
        {
            DataType result = DataType.DT_WSTR;
            switch (type)
            {
                case "DateTime":
                    result = DataType.DT_DBTIMESTAMP;
                    break;
                case "decimal":
                    result = DataType.DT_NUMERIC;
                    break;
                case "double":
                    result = DataType.DT_R8;
                    break;
                case "int":
                    result = DataType.DT_I4;
                    break;
                case "float":
                    result = DataType.DT_R4;
                    break;
                case "short":
                    result = DataType.DT_I2;
                    break;
                case "unsignedShort":
                    result = DataType.DT_UI2;
                    break;
                case "unsignedInt":
                    result = DataType.DT_UI4;
                    break;
                case "byte":
                    result = DataType.DT_I1;
                    break;
                case "unsignedByte":
                    result = DataType.DT_UI1;
                    break;
                case "long":
                    result = DataType.DT_I8;
                    break;
                case "unsignedLong":
                    result = DataType.DT_UI8;
                    break;
                case "boolean":
                    result = DataType.DT_BOOL;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Translates SSIS comparison flag bits into CompareOptions: the two arrays pair up by
        /// index, and each DTS bit present adds its partner. E.g. 1 | 4 = 5 gives IgnoreCase |
        /// IgnoreSymbols; other bits are ignored and 0 gives None.
        /// </summary>
        public static System.Globalization.CompareOptions ConvertComparisonFlags(int dtsComparisonFlags)
        {
            int[] dtsFlags = { 1, 0x10000, 2, 0x20000, 4, 0x1000 };
            System.Globalization.CompareOptions[] windowsFlags =
                { System.Globalization.CompareOptions.IgnoreCase,
                  System.Globalization.CompareOptions.IgnoreKanaType,
                  System.Globalization.CompareOptions.IgnoreNonSpace,
                  System.Globalization.CompareOptions.IgnoreWidth,
                  System.Globalization.CompareOptions.IgnoreSymbols,
                  System.Globalization.CompareOptions.StringSort };

            System.Globalization.CompareOptions result = System.Globalization.CompareOptions.None;
            for (int i = 0; i < dtsFlags.Length; i++)
            {
                int dtsFlag = dtsFlags[i];
                if ((dtsComparisonFlags & dtsFlag) == dtsFlag)
                    result |= windowsFlags[i];
            }
            return result;
        }

        /// <summary>
        /// Acquires a connection from the manager. When it is the native ODBC handle object, a
        /// managed OdbcConnection is built from the manager's connection string plus the driver
        /// named in the handles' own string, the handles go back to the manager, and the new
        /// connection is returned. Any OdbcConnection returned is open; one built here isn't
        /// tracked by the manager, so closing it falls to the caller.
        /// </summary>
        public static object GetConnection(ConnectionManager manager, object transaction)
		{
			object result = manager.AcquireConnection(transaction);
			
			OdbcConnection odbcConn = result as OdbcConnection;
			IDTSODBCHandles100 odbcHandles = result as IDTSODBCHandles100;

			if (odbcHandles != null)
			{
				odbcConn = new OdbcConnection();
				odbcConn.ConnectionString = manager.ConnectionString;
				// The driver is added only when the handles' connection string names one.
				string driver = GetParameter(odbcHandles.cstr, "Driver", string.Empty);
				if (!string.IsNullOrEmpty(driver))
					odbcConn.ConnectionString += ";Driver=" + driver;
				// Handles go back to the manager and their COM reference is released once the
				// managed string is built; nothing below uses them.
				manager.ReleaseConnection(odbcHandles);
				Marshal.ReleaseComObject(odbcHandles);
				result = odbcConn;
			}

			// Covers both an OdbcConnection built above and one the manager returned directly;
			// other connection types are returned as acquired.
			if (odbcConn != null && odbcConn.State == ConnectionState.Closed)
				odbcConn.Open();

            return result;
        }

        public static object GetConnection(ConnectionManager manager)
        {
            return Utils.GetConnection(manager, null);
        }

        /// <summary>
        /// Accepts the extension with or without a leading dot, so ".pdf" and "pdf" both work; the
        /// lookup is case-sensitive, and unknown or empty extensions give
        /// "application/octet-stream".
        /// </summary>
        public static string GetMediaType(string ext)
        {
            string mediaType = "application/octet-stream";

            if (!string.IsNullOrEmpty(ext) && ext[0] == '.')
                ext = ext.Substring(1);

            Hashtable mmap = GetMediaTypes();
            if (mmap.Contains(ext))
                mediaType = (string)mmap[ext];

            return mediaType;
        }

        /// <summary>
        /// Loaded once from the MediaTypes resource, one "ext=type" per line, and cached in
        /// mediaTypes for every later call.
        /// </summary>
        public static Hashtable GetMediaTypes()
        {
            if (mediaTypes != null)
                return mediaTypes;

            mediaTypes = new Hashtable();

            using (StringReader sr = new StringReader(Res.Common.MediaTypes))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    int eq = line.IndexOf("=");
                    // Each line is split at its first '=', so a media type containing '='
                    // survives; a later line for the same extension overwrites an earlier one.
                    mediaTypes[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            }

            return mediaTypes;
        }

        /// <summary>
        /// Same as the full overload without extra headers.
        /// </summary>
        public static XmlDocument CallWebService(string url, IWebProxy proxy, string soapMessage)
        {
            return Utils.CallWebService(url, proxy, null, soapMessage);
        }

        /// <summary>
        /// Sends a GET, or a POST of soapMessage as UTF-8 text/xml when one is given, and parses
        /// the response as XML with whitespace kept; the request times out after 180000 ms, three
        /// minutes.
        /// </summary>
        public static XmlDocument CallWebService(string url, IWebProxy proxy, WebHeaderCollection headers, string soapMessage)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.PreserveWhitespace = true;

            // create web request
            WebRequest webReq = WebRequest.Create(url);
            webReq.Method = WebRequestMethods.Http.Get;
            webReq.Timeout = 180000;

            if (proxy != null)
                webReq.Proxy = proxy;

            // Extra headers are merged into the request's own header collection.
            if (headers != null)
                webReq.Headers.Add(headers);

            // set request options
            if (!string.IsNullOrEmpty(soapMessage))
            {
                // The method becomes POST only here, so a null or empty message means a GET with
                // no body.
                webReq.Method = WebRequestMethods.Http.Post;
                webReq.ContentType = "text/xml";

                // write soap message to request stream
                using (Stream stream = webReq.GetRequestStream())
                {
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(soapMessage);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }

            // get response
            using (WebResponse webRes = webReq.GetResponse())
            {
                // The whole response body is parsed; a body that isn't XML makes Load throw.
                xDoc.Load(webRes.GetResponseStream());
            }
            return xDoc;
        }

        /// <summary>
        /// Parses XML text with the default reader settings: DTDs refused, no resolver, no
        /// character checking.
        /// </summary>
        public static XmlDocument LoadXmlDocSafe(string xml)
        {
            using (StringReader sr = new StringReader(xml))
            {
                using (XmlReader xr = XmlReader.Create(sr, GetDefaultXmlReaderSettings()))
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.Load(xr);
                    return xDoc;
                }
            }
        }

        /// <summary>
        /// Writes the document back out indented and without an XML declaration.
        /// </summary>
        public static string FormatXml(XmlDocument doc)
        {
            using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
            {
                using (XmlWriter tw = XmlWriter.Create(sw, Utils.GetDefaultXmlWriterSettings()))
                {
                    doc.Save(tw);
                }
                return sw.ToString();
            }
        }

        /// <summary>
        /// Pretty-prints JSON by parsing it with LitJson and writing it again with PrettyPrint on;
        /// invalid JSON throws from the parse.
        /// </summary>
        public static string FormatJsonPretty(string json)
        {
            JsonData data;
            data = LitJson.JsonMapper.ToObject(json);

            StringWriter stringWriter = new StringWriter();
            JsonWriter jsonWriter = new JsonWriter(stringWriter);
            jsonWriter.PrettyPrint = true;

            LitJson.JsonMapper.ToJson(data, jsonWriter);

            // TrimStart with an empty character array removes leading whitespace.
            var resultString = stringWriter.ToString().TrimStart(new char[] { });

            return resultString;

        }

        /// <summary>
        /// Wraps the native connection manager interface in the managed ConnectionManager type.
        /// </summary>
        public static ConnectionManager GetConnectionManager(IDTSConnectionManager100 manager)
        {
            return DtsConvert.GetWrapper(manager);
        }

        /// <summary>
        /// Like GetResponse, but an error that came with a response is rethrown as an Exception
        /// whose message is the response body, with the WebException as inner exception; errors
        /// without a response, such as timeouts, are rethrown unchanged.
        /// </summary>
        public static WebResponse GetWebResponse(WebRequest req)
        {
            WebResponse resp = null;
            try
            {
                resp = req.GetResponse();
            }
            catch (WebException websx)
            {
                if (websx.Response == null)
                    throw;

                using (Stream s = websx.Response.GetResponseStream())
                {
                    throw new Exception(new StreamReader(s).ReadToEnd(), websx);
                }
            }
            return resp;
        }

        /// <summary>
        /// Extension on a URL string: downloads the body as text, letting the StreamReader detect
        /// the encoding from a byte order mark; null when the response has no stream.
        /// </summary>
        public static string ReadTextFromWeb(this string uriString)
        {
            //request a web page
            using (WebResponse webResp = GetWebResponse(WebRequest.Create(uriString)))
            {
                Stream theStream = webResp.GetResponseStream();
                if (theStream != null)
                {
                    using (StreamReader reader = new StreamReader(theStream, true))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Decomposes accented letters into base letter plus combining marks and deletes the marks,
        /// e.g. "café" becomes "cafe"; the result stays in decomposed form.
        /// </summary>
        public static string RemoveDiacritics(string text)
        {
            return nonSpacingMarks.Replace(text.Normalize(NormalizationForm.FormD), string.Empty);
        }

        /// <summary>
        /// True when the text holds '*' or '?' anywhere.
        /// </summary>
        public static bool IsWildcard(string input)
        {
            return input.Contains("*") || input.Contains("?");
        }

        /// <summary>
        /// True only for text that holds '*' or '?' and also looks like a path: drive-rooted, UNC,
        /// rooted at a separator, a relative path with separators, or a name starting with a
        /// wildcard. E.g. "C:\in\*.csv" and "*.txt" qualify, "a?b" doesn't.
        /// </summary>
        public static bool IsWildcardFilePath(string input)
        {
            // Indicates whether an input character is a directory separator or not.
            bool IsDirectorySeparator(char c) => c == Path.DirectorySeparatorChar || c == Path.AltDirectorySeparatorChar;

            if (string.IsNullOrWhiteSpace(input))
            {
                return false;
            }

            if (!IsWildcard(input))
            {
                return false;
            }

            string filePath = input.Trim();
            if (filePath.Length == 0)
            {
                return false;
            }

            // The cases below are tested on the trimmed text; SubPath rejects text with any ':' or
            // starting with '{', '[', '<' or '"', so "[a/b*]" isn't a path while "a/b*" is.
            bool inputHasSeparators = filePath.IndexOfAny(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }) >= 0;

            // C:\my_folder\*
            bool VolumeCase = filePath.Length >= 3 && char.IsLetter(filePath[0]) && filePath[1] == Path.VolumeSeparatorChar && IsDirectorySeparator(filePath[2]);

            // \\folder\file
            bool UncCase = filePath.Length >= 2 && IsDirectorySeparator(filePath[0]) && IsDirectorySeparator(filePath[1]);

            // \my_folder\file
            bool RelativeToVolume = IsDirectorySeparator(filePath[0]);

            // my\test_folder*
            bool SubPath =
                inputHasSeparators &&
                filePath.IndexOf(Path.VolumeSeparatorChar) < 0
                // Check for control chars { [ <" at the beginning.
                && filePath[0] != '{'
                && filePath[0] != '['
                && filePath[0] != '<'
                && filePath[0] != '\"';

            // *your_file*
            bool WildcardFileName = filePath[0] == '*' || filePath[0] == '?';

            // Any single case is enough.
            return VolumeCase || UncCase || RelativeToVolume || SubPath || WildcardFileName;

        }

        /// <summary>
        /// Text after the last '/' or '\', without the character checks Path.GetFileName makes;
        /// "a/b\c.txt" gives "c.txt", a path ending in a separator gives "", and null or "" come
        /// back as given.
        /// </summary>
        public static string GetFileName(string path)
        {
            string fileName = path;
            if (!string.IsNullOrEmpty(fileName))
            {
                int i = fileName.LastIndexOfAny(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
                fileName = fileName.Substring(i + 1);
            }

            return fileName;
        }

        /// <summary>
        /// Text before the last '/' or '\', separator excluded; with no separator, or only one at
        /// the start, the result is "", e.g. "a/b/c.txt" gives "a/b" and "/c.txt" gives "".
        /// </summary>
        public static string GetDirectoryName(string path)
        {
            string directoryName = path;
            if (!string.IsNullOrEmpty(directoryName))
            {
                int i = directoryName.LastIndexOfAny(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
                directoryName = directoryName.Substring(0, Math.Max(i, 0));
            }

            return directoryName;
        }

        /// <summary>
        /// Lazily expands a path with wildcards in any folder segment and in the file name: the
        /// root is kept, each middle segment turns the current folders into the next ones, and the
        /// last segment is the file pattern searched in each folder reached. E.g.
        /// "C:\logs\*\app*.txt" lists the app*.txt files in every direct subfolder of C:\logs.
        /// </summary>
        public static IEnumerable<string> GetFilesWildcard(string path)
        {
            string volumePart = Path.GetPathRoot(path);
            string pathPart = path.Substring(volumePart.Length);

            IEnumerable<string> paths = new[] { volumePart };
            // Every segment but the last is a folder step; the path is split a second time only to
            // count the segments for Take.
            foreach (string folder in pathPart.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).Take(pathPart.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).Length - 1))
            {
                List<string> result = new List<string>();
                foreach (string path2 in paths)
                {
                    // A wildcard segment replaces each current folder with its matching
                    // subfolders; a literal one keeps the combined path only if it exists, so a
                    // missing folder silently drops that branch.
                    if (IsWildcard(folder))
                    {
                        if (Directory.Exists(path2))
                        {
                            result.AddRange(Directory.EnumerateDirectories(path2, folder));
                        }
                    }
                    else
                    {
                        string combined = Path.Combine(path2, folder);
                        if (Directory.Exists(combined))
                        {
                            result.Add(combined);
                        }
                    }
                }
                // The next segment starts from the folders found for this one.
                paths = result;
            }

            // The last segment is the file pattern, matched only in the folders reached; no folder
            // is searched recursively.
            string fileExpression = pathPart.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).Last();
            foreach (string path2 in paths)
            {
                foreach (var file in Directory.EnumerateFiles(path2, fileExpression))
                {
                    yield return file;
                }
            }
        }

        public static string GetPosixFileName(string path)
        {
            // Nothing to do when empty
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            // Normalize Windows directory separators
            path = Utils.GetAltDirectoryPath(path);

            // Find the last occurrence of '/'
            int fileNameStart = path.LastIndexOf(Path.AltDirectorySeparatorChar);

            // +1 to skip past the separator character itself
            return path.Substring(fileNameStart + 1);
        }

        /// <summary>
        /// Checks only the characters and that an extension is present, not that the file exists;
        /// "file." fails since a trailing dot is no extension.
        /// </summary>
        public static bool IsValidFilePathWithExtension(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            // No invalid path characters must be present.
            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }

            // Patterns such as "data.tar" should succeed in addition to "data.tar.gz" in order to be automatically detected.
            // This rule applies to both Windows and Unix file paths.
            if (!Path.HasExtension(path))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Derives the SSIS type and its length, precision, scale and code page from a schema-table
        /// row with DataType, ColumnSize and numeric columns. The base type comes from
        /// PipelineComponent's non-public static BestMatchingType, called through reflection, and
        /// GetDtsTypeAttributesFromDataRow then adjusts it.
        /// </summary>
        public static void GetDtsTypeFromDataRow(DataRow columnRow,
            out DataType DtsType, out int Length, out int Precision,
            out int Scale, out int CodePage)
        {
            // Get the data type from the datarow
            Type colType = (Type)columnRow["DataType"];
            // ColumnSize must be present and an int; the cast throws otherwise, DBNull included.
            int optColumnLength = (int)columnRow["ColumnSize"];

            // Some OLEDB Providers return incorrect data type for small integer
            // some return (eInt64, 4)
            if (colType == typeof(System.Int64) && optColumnLength == 4)
                colType = typeof(System.Int32);

            // Determine the concept type
            DtsType = DataType.DT_EMPTY;

            // Reflection reaches a non-public member of the SSIS pipeline assembly, so this call
            // depends on that member keeping its name and signature.
            DtsType = (DataType)typeof(Microsoft.SqlServer.Dts.Pipeline.PipelineComponent).InvokeMember(
                    "BestMatchingType",
                    BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.InvokeMethod,
                    null, null, new object[] { colType });

            // Analyze all the other attributes
            DtsType = GetDtsTypeAttributesFromDataRow(columnRow,
                DtsType, out Length, out Precision, out Scale, out CodePage);
        }

        /// <summary>
        /// Fills length, precision, scale and code page for the given SSIS type, turning an
        /// oversized string or byte type into its long form. E.g. DT_WSTR with ColumnSize 5000
        /// becomes DT_NTEXT with length 0, while DT_STR with 5000 keeps length 5000.
        /// </summary>
        public static DataType GetDtsTypeAttributesFromDataRow(DataRow columnRow,
            DataType DtsType, out int Length, out int Precision,
            out int Scale, out int CodePage)
        {
            int optColumnLength = (int)columnRow["ColumnSize"];

            // these types could have been overriden, so don't not reset
            // Length unless...?????? let someone else decide
            Length = 0;
            // Length comes from ColumnSize only for the three variable-length types; every other
            // type reports 0.
            if (DtsType == DataType.DT_WSTR ||
                DtsType == DataType.DT_STR ||
                DtsType == DataType.DT_BYTES)
                Length = optColumnLength;

            // see if this should be a long column
            switch (DtsType)
            {
                case DataType.DT_WSTR:
                    // if the length is larger than DT_WSTR can support,
                    // turn this into DT_NTEXT code page will get set below
                    if (Length > 4000)
                    {
                        DtsType = DataType.DT_NTEXT;
                        Length = 0;
                    }
                    break;

                case DataType.DT_STR:
                    // if the length is larger than DT_STR can support,
                    // turn this into DT_TEXT code page will get set below
                    if (Length > 8000)
                    {
                        DtsType = DataType.DT_TEXT;
                        Length = 0;
                    }
                    break;

                case DataType.DT_BYTES:
                    // if the length is larger than DT_BYTES can support,
                    // turn this into DT_IMAGE code page will get set below
                    if (Length > 8000)
                    {
                        DtsType = DataType.DT_IMAGE;
                        Length = 0;
                    }
                    break;
            }

            // now the precision, scale, code page
            Precision = 0;
            // Precision is set only for DT_NUMERIC: a missing value becomes 29, and anything
            // outside 1 to 38 becomes 18, e.g. 0 or 50 both give 18.
            if (DtsType == DataType.DT_NUMERIC)
            {
                // Some OLEDB Providers return a NULL PRECISION value
                if (columnRow.IsNull("NumericPrecision"))
                {
                    Precision = 29;
                }
                else
                {
                    Precision = System.Convert.ToInt16(columnRow["NumericPrecision"]);
                }
                // bp# 454465 -- adjust totally bogus precisions to
                // be reasonable flat file source allows the customer
                // to pick a datatype and then modify the precision so
                // we can get these bogus values!
                if (Precision <= 0 || Precision > 38)
                    Precision = 18;
            }

            Scale = 0;
            // Scale: DBNull and 255 become 0, negatives become 0, DT_DECIMAL is capped at 28, and
            // a DT_NUMERIC scale above the precision is cut to it, e.g. precision 10 with scale 12
            // gives scale 10.
            if (DtsType == DataType.DT_NUMERIC || DtsType == DataType.DT_DECIMAL)
            {
                // Some OLEDB Providers return a NULL SCALE value
                if (columnRow.IsNull("NumericScale"))
                {
                    Scale = 0;
                }
                else
                {
                    Scale = System.Convert.ToInt16(columnRow["NumericScale"]);
                }
                if (Scale == 0xff)
                    Scale = 0;
                if (Scale < 0)
                    Scale = 0;
                if (DtsType == DataType.DT_DECIMAL && Scale > 28)
                    Scale = 28;
                // bp# 454464 -- flat file source allows the customer
                // to pick a datatype and then modify the precision so
                // we can get these bogus values! make sure that
                // scale<=prec
                if (DtsType == DataType.DT_NUMERIC)
                {
                    // Precision is already within 1 to 38 here, so the cap leaves it as it is.
                    int cappedPrecision = Math.Min(Precision, 38);
                    if (Scale > cappedPrecision)
                        Scale = Precision;
                }
            }

            // Every type other than DT_STR keeps code page 0.
            CodePage = 0;
            if (DtsType == DataType.DT_STR)
            {
                // We do not know what the actual data is and cannot deduce it.
                // So, set the datatype to be the same as the locale id.
                CodePage = -1;
            }

            return DtsType;
        }

        /// <summary>
        /// Sets the process-wide ServicePointManager.SecurityProtocol, replacing any earlier value,
        /// so it affects every later WebRequest in the AppDomain.
        /// </summary>
        public static void EnableStrongTls()
        {
            // force .NET to use strong TLS 1.3 protocol
            // .NET 4.0 does not define TLS 1.2
            // try/catch pattern guard against "compiled" portions of .NET 4.5 being 
            //  future versions with TLS 1.2
            try
            {
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0x3000 // TLS 1.3
                                                                               | 0x0C00 // TLS 1.2
                                                                               | 0x300 // TLS 1.1
                                                                               | 0xC0); // TLS 1.0
            }
            catch
            {
                try
                {
                    // Reached when the runtime rejects the first value; it then enables TLS 1.0 to
                    // 1.2 only, and if this fails too the setting stays as it was.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                }
                catch { }
            }
        }


        /// <summary>
        /// Matches the RemoteCertificateValidationCallback signature. A certificate with no policy
        /// errors passes, and any error reported without the chain-error flag is rejected.
        /// </summary>
        public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None) return true;

            // With chain errors flagged, the certificate is rejected as soon as a chain status
            // entry reports anything but NoError, a self-signed one with an untrusted root
            // included, and accepted when the statuses are missing or all NoError.
            if ((sslPolicyErrors & SslPolicyErrors.RemoteCertificateChainErrors) != 0)
            {
                if (chain != null && chain.ChainStatus != null)
                {
                    foreach (var status in chain.ChainStatus)
                    {
                        if ((certificate.Subject == certificate.Issuer) &&
                           (status.Status == X509ChainStatusFlags.UntrustedRoot))
                        {
                            return false;
                        }
                        if (status.Status != X509ChainStatusFlags.NoError)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as passing false: a plain Hashtable with case-insensitive keys.
        /// </summary>
        public static Hashtable CreateCaseInsensitiveHashtable()
        {
            return Utils.CreateCaseInsensitiveHashtable(false);
        }

        /// <summary>
        /// Keys compare with InvariantCultureIgnoreCase, so "Name" and "NAME" are one entry; with
        /// the flag set a KeyNotFoundExceptionHashtable with the same comparer is returned.
        /// </summary>
        public static Hashtable CreateCaseInsensitiveHashtable(bool throwExceptionIfKeyNotFound)
        {
            if (!throwExceptionIfKeyNotFound)
            {
                return new Hashtable(0, StringComparer.InvariantCultureIgnoreCase);
            }
            return new KeyNotFoundExceptionHashtable(0, StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns the component's class id, except when that id equals the template built from the
        /// managed wrapper class's GUID; the id is then read from a custom property instead. Any
        /// failure keeps what was read so far, possibly "".
        /// </summary>
        public static string GetComponentClsid(IDTSComponentMetaData100 component)
        {
            string result = string.Empty;
            if (string.IsNullOrEmpty(componentClsidTemplate))
            {
                // Built once and cached: the wrapper's GuidAttribute value placed after a fixed
                // prefix, in the form the comparison with ComponentClassID expects.
                GuidAttribute guidAttr = (GuidAttribute)typeof(CManagedComponentWrapperClass).GetCustomAttributes(typeof(GuidAttribute), true)[0];
                componentClsidTemplate = string.Format("{{PA94C6967-53DE-4CA1-8}}:{{{0}}}", guidAttr.Value);
            }
            try
            {
                result = component.ComponentClassID;
                if (result == componentClsidTemplate)
                    result = component.CustomPropertyCollection[CZConstMgd.Key_AppSCombClsID].Value.ToString();
            }
            catch
            {
                // Ignore
            }
            return result;
        }

        /// <summary>
        /// Maps a remote '/'-separated file path to a path under localDir, keeping the part after a
        /// matching remote base and creating the local subfolders it needs. E.g. base "/data/",
        /// file "/data/x/a.csv" and localDir "C:\out" create C:\out\x and return "C:\out\x/a.csv".
        /// With no usable base only the file name is kept, and entries of remoteBase may be
        /// shortened in place, which the caller sees.
        /// </summary>
        public static string GetLocalFile(string[] remoteBase, string remoteFile, string localDir)
        {
            int i = 0;
            // Stops at the first base the file starts with, compared without case; for each base
            // passed over, the body may still choose a shortened form of it and break.
            for (; i < remoteBase.Length && !remoteFile.StartsWith(remoteBase[i], StringComparison.OrdinalIgnoreCase); ++i)
            {
                string bs = remoteBase[i];
                if (Utils.IsWildcard(bs))
                {
                    int s = bs.LastIndexOf('/');
                    bs = bs.Substring(0, Math.Max(s, 0));
                }
                int pslen = bs.Length;
                // Then shortened one character at a time until it occurs somewhere in the file
                // path, e.g. "/data/old" against "/data/new/a.csv" ends as "/data/".
                for (; pslen > 0 && remoteFile.IndexOf(bs.Substring(0, pslen), StringComparison.OrdinalIgnoreCase) == -1; --pslen) { }
                bs = bs.Substring(0, pslen);
                // A shared prefix of a single character, such as a lone '/', isn't accepted, so
                // the loop moves on to the next base.
                if (pslen > 1)
                {
                    remoteBase[i] = bs;
                    break;
                }
            }
            // No base matched: only the file name is kept and no subfolders are created.
            if (i == remoteBase.Length)
            {
                remoteFile = Path.GetFileName(remoteFile);
            }
            else
            {
                string rbse = remoteBase[i];
                // When the file path equals the base, its last segment is kept as the name.
                if (remoteFile.Equals(rbse, StringComparison.OrdinalIgnoreCase))
                    remoteFile = remoteFile.Substring(remoteFile.LastIndexOf('/') + 1);
                else
                    remoteFile = remoteFile.Substring(rbse.Length);
                int s = 0;
                int p = 0;
                string curDir = localDir;
                // Each '/'-separated folder left in the relative path becomes a local folder,
                // created if missing; CombineWithinFolder throws when a segment such as ".." leads
                // outside localDir.
                while ((p = remoteFile.IndexOf('/', s)) != -1)
                {
                    curDir = CombineWithinFolder(localDir, Path.Combine(curDir, remoteFile.Substring(s, p - s)));
                    if (!Directory.Exists(curDir))
                        Directory.CreateDirectory(curDir);
                    s = p + 1;
                }
            }
            // A rooted remainder is made relative, because Path.Combine would otherwise drop
            // localDir.
            if (Path.IsPathRooted(remoteFile))
                remoteFile = remoteFile.TrimStart(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
            // Forbidden characters in the relative part become '_', and the final path must still
            // lie under localDir.
            return CombineWithinFolder(localDir, Path.Combine(localDir, Utils.EscapeForbiddenWindowsPathChars(remoteFile)));
        }

        /// <summary>
        /// Returns combined unchanged when its full path is baseDir itself or lies inside it, and
        /// throws ArgumentException otherwise; empty inputs count as the current folder. The
        /// trailing separator on the prefix keeps "C:\out2" from passing as inside "C:\out".
        /// </summary>
        private static string CombineWithinFolder(string baseDir, string combined)
        {
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            string fullPath = Path.GetFullPath(string.IsNullOrEmpty(combined) ? "." : combined);
            string prefix = fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()) ? fullBase : fullBase + Path.DirectorySeparatorChar;
            if (!string.Equals(fullPath, fullBase, StringComparison.OrdinalIgnoreCase) && !fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException(string.Format("Invalid file path: {0}", combined));
            return combined;
        }

        /// <summary>
        /// True when any character of forbiddenWindowsPathChars occurs in path.
        /// </summary>
        public static bool HasForbiddenWindowsPathChars(string path)
        {
            foreach (char c in Utils.forbiddenWindowsPathChars)
                if (path.IndexOf(c) >= 0)
                    return true;
            return false;
        }

        /// <summary>
        /// Replaces each of those characters with '_', e.g. "a:b?.txt" becomes "a_b_.txt".
        /// </summary>
        public static string EscapeForbiddenWindowsPathChars(string path)
        {
            foreach (char c in Utils.forbiddenWindowsPathChars)
                path = path.Replace(c.ToString(), "_");
            return path;
        }

        /// <summary>
        /// Convert decimal to string with default invariant format {point, no thousands group, 28 decimal digits}
        /// </summary>
        public static string ToStringInvariant(decimal value)
        {
            // Up to 28 fractional digits with trailing zeros dropped and no group separators, e.g.
            // 1234.50m gives "1234.5" and 10m gives "10".
            return value.ToString("0.############################", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// '.', '[' and ']' become spaces and '/', '\', ':' and '=' are removed, the same set as
        /// ForbiddenCharsOutputInputName; e.g. "a.b[1]" becomes "a b 1 ".
        /// </summary>
        public static string GetObjectName(string name)
        {
            return name
                .Replace(".", " ")
                .Replace("[", " ")
                .Replace("]", " ")
                .Replace("/", string.Empty)
                .Replace(@"\", string.Empty)
                .Replace(":", string.Empty)
                .Replace("=", string.Empty);
        }

        /// <summary>
        /// Returns the path to basePath as seen from the folder absolutePath, splitting both on '\'
        /// and comparing segments case-sensitively. E.g. absolutePath "C:\a\b" and basePath
        /// "C:\a\c\f.txt" share "C:" and "a", giving "..\c\f.txt"; paths whose first segments
        /// differ throw.
        /// </summary>
        public static string MakeRelativePath(string absolutePath, string basePath)
        {
            string[] absoluteDirectories = absolutePath.Split('\\');
            string[] relativeDirectories = basePath.Split('\\');

            //Get the shortest of the two paths
            int length = absoluteDirectories.Length < relativeDirectories.Length ? absoluteDirectories.Length : relativeDirectories.Length;

            //Use to determine where in the loop we exited
            int lastCommonRoot = -1;

            //Find common root
            for (int index = 0; index < length; index++)
            {
                if (absoluteDirectories[index] == relativeDirectories[index])
                {
                    lastCommonRoot = index;
                }
                else
                {
                    break;
                }
            }

            //If we didn't find a common prefix then throw
            if (lastCommonRoot == -1)
            {
                throw new ArgumentException("Invalid file ref!");
            }

            //Build up the relative path
            StringBuilder relativePath = new StringBuilder();

            //Add on the ..
            for (int index = (lastCommonRoot + 1); index < absoluteDirectories.Length; index++)
            {
                // One ".." per remaining segment of absolutePath; empty segments, as after a
                // trailing '\', add none.
                if (absoluteDirectories[index].Length > 0)
                {
                    relativePath.Append(@"..\");
                }
            }

            //Add on the folders
            for (int index = (lastCommonRoot + 1); index < relativeDirectories.Length - 1; index++)
            {
                relativePath.Append(relativeDirectories[index] + "\\");
            }
            // The last segment of basePath is appended without a trailing separator.
            relativePath.Append(relativeDirectories[relativeDirectories.Length - 1]);

            return relativePath.ToString();
        }

        /// <summary>
        /// Resolves relativePath against basePath, itself made absolute first or the current folder
        /// when null, and normalizes the result; null gives null. E.g. with base "D:\w", "a\..\b"
        /// gives "D:\w\b", "\x" gives "D:\x" and "C:\y" stays as it is.
        /// </summary>
        public static string MakeAbsolutePath(string relativePath, string basePath)
        {
            if (relativePath == null)
                return null;
            if (basePath == null)
                basePath = Path.GetFullPath("."); // quick way of getting current working directory
            else
                basePath = MakeAbsolutePath(basePath, null); // resolve any relative paths
            string resultPath;
            // A path rooted only at a separator, like "\x", has no drive, so it is treated as
            // relative and gets the drive of basePath.
            if (!Path.IsPathRooted(relativePath) || Path.GetPathRoot(relativePath) == Path.DirectorySeparatorChar.ToString())
            {
                if (relativePath.StartsWith(Path.DirectorySeparatorChar.ToString()))
                    resultPath = Path.Combine(Path.GetPathRoot(basePath), relativePath.TrimStart(new char[] { Path.DirectorySeparatorChar }));
                else
                    resultPath = Path.Combine(basePath, relativePath);
            }
            else
                resultPath = relativePath;
            return Path.GetFullPath(resultPath);
        }

        /// <summary>
        /// Gets an bool value indicating whether the specified relative or absolute file path is an absolute file path
        /// </summary>
        public static bool IsPathAbsolute(string path) => Path.IsPathRooted(path) && Path.GetPathRoot(path) != Path.DirectorySeparatorChar.ToString();

        /// <summary>
        /// The roaming application-data folder plus a fixed subfolder; the folder isn't created
        /// here.
        /// </summary>
        public static string AppSettingsFolder
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Welrerio"; }
        }

        /// <summary>
        /// Reads one SSIS variable through the managed dispenser and casts it to T; any failure,
        /// such as an unknown name, a failed lock or a value of another type, gives valueOnError.
        /// The read lock is released in finally whenever the variables were obtained.
        /// </summary>
        public static T GetSsisVariableValue<T>(VariableDispenser variableDispenser, string variableName, T valueOnError)
        {
            Variables variables = null;
            try
            {
                variableDispenser.LockForRead(variableName);
                variableDispenser.GetVariables(ref variables);
                // An unboxing cast, so an Int32 variable read as long fails and gives
                // valueOnError.
                return (T)variables[variableName].Value;
            }
            catch (Exception)
            {
                // Ignore
            }
            finally
            {
                try
                {
                    // Runs after the value has been read for the return above, so the returned
                    // value is unaffected; errors while unlocking are ignored.
                    variables?.Unlock();
                }
                catch
                {
                    // Ignore
                }
            }

            return valueOnError;
        }


        /// <summary>
        /// Same reader for the native dispenser: a null dispenser, no variable, a null value or a
        /// failed cast all give valueOnError, and the lock is released in finally.
        /// </summary>
        public static T GetSsisVariableValue<T>(IDTSVariableDispenser100 variableDispenser, string variableName, T valueOnError)
        {
            if (variableDispenser == null)
            {
                return valueOnError;
            }

            IDTSVariables100 variables = null;
            try
            {
                variableDispenser.LockOneForRead(variableName, ref variables);
                if (variables == null || variables.Count == 0 || variables[0].Value == null)
                {
                    return valueOnError;
                }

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
                    variables?.Unlock();
                }
                catch
                {
                    // Ignore
                }
            }
        }

        /// <summary>
        /// These three read system variables through the reader above, defaulting to false, "" and
        /// 0 when a variable can't be read.
        /// </summary>
        public static bool IsInteractiveMode(VariableDispenser variableDispenser)
        {
            return GetSsisVariableValue(variableDispenser, "System::InteractiveMode", false);
        }

        public static string GetTaskName(VariableDispenser variableDispenser)
        {
            return GetSsisVariableValue(variableDispenser, "System::TaskName", string.Empty);
        }

        public static int GetTaskLocaleID(VariableDispenser variableDispenser)
        {
            return GetSsisVariableValue(variableDispenser, "System::LocaleID", 0);
        }

        /// <summary>
        /// Returns false for a null dispenser and for any failure while locking, reading or casting
        /// the InteractiveMode variable.
        /// </summary>
        public static bool IsInteractiveMode(IDTSVariableDispenser100 variableDispenser)
        {
            if (variableDispenser == null)
            {
                return false;
            }

            try
            {
                IDTSVariables100 v = null;
                variableDispenser.LockOneForRead("System::InteractiveMode", ref v);
                object result = v[0].Value;
                v.Unlock();
                return (bool)result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True for null and for DBNull.Value.
        /// </summary>
        public static bool IsDbNull(object value)
        {
            return value == null || value.Equals(DBNull.Value);
        }

        /// <summary>
        /// Wraps the text in a CDATA section written as an XML fragment, with line breaks written
        /// as CRLF.
        /// </summary>
        public static string ConvertStringToCDATAwCRLF(string toConvert)
        {
            StringBuilder strBuild = new StringBuilder();
            XmlWriterSettings writerSetting = new XmlWriterSettings();
            writerSetting.ConformanceLevel = ConformanceLevel.Fragment;
            writerSetting.NewLineHandling = NewLineHandling.Replace;
            writerSetting.NewLineChars = "\r\n";
            using (XmlWriter xmlWriter = XmlWriter.Create(strBuild, writerSetting))
            {
                xmlWriter.WriteCData(toConvert);
            }
            return strBuild.ToString();
        }

        /// <summary>
        /// Reads a fragment and joins the value of every node, so several CDATA, text or whitespace
        /// nodes become one string.
        /// </summary>
        public static string ConvertCDATAToStringwCRLF(string cData)
        {
            string strValue = string.Empty;
            using (StringReader strReader = new StringReader(cData))
            {
                XmlReaderSettings readerSetting = GetDefaultXmlReaderSettings();
                readerSetting.ConformanceLevel = ConformanceLevel.Fragment;
                using (XmlReader xmlReader = XmlReader.Create(strReader, readerSetting))
                {
                    //This loop will handle multi-Text and Whitespace Nodes
                    while (xmlReader.Read())
                    {
                    strValue += xmlReader.Value;
                    }
                }
            }
            // Applied to the joined text, so every LF, from any node, becomes CRLF.
            strValue = strValue.Replace("\n", "\r\n");
            return strValue;
        }

        /// <summary>
        /// Builds the managed VariableDispenser around a native one through its non-public
        /// (IDTSVariableDispenser100, int) constructor, passing 0 for the int; this depends on that
        /// constructor existing in the loaded runtime.
        /// </summary>
        public static VariableDispenser CreateVariableDispenser(IDTSVariableDispenser100 dtsVariableDispenser)
        {
            return (VariableDispenser)typeof(VariableDispenser).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(IDTSVariableDispenser100), typeof(int) }, null).Invoke(
                new object[] { dtsVariableDispenser, 0 });
        }

        /// <summary>
        /// Each element must be a non-null ICloneable; the copy holds whatever each element's Clone
        /// returns, so how deep it goes depends on each type.
        /// </summary>
        public static T[] CloneArray<T>(T[] array)
        {
            ArrayList r = new ArrayList();
            foreach (T item in array)
            {
                ICloneable c = (ICloneable)item;
                r.Add(c.Clone());
            }
            return (T[])r.ToArray(typeof(T));
        }

        /// <summary>
        /// Calls the factory once per slot, so a factory that creates new objects gives every slot
        /// its own instance.
        /// </summary>
        public static void Fill<T>(T[] array, Func<T> with)
        {
            for (int i = array.Length, index = 0; index < i; ++index)
                array[index] = with();
        }

        /// <summary>
        /// Equal lengths and pairwise equality under the default comparer; a null array throws.
        /// </summary>
        public static bool ArrayEquals<T>(T[] a, T[] b) where T : IEquatable<T>
        {
            if (a.Length != b.Length)
                return false;
            EqualityComparer<T> c = EqualityComparer<T>.Default;
            for (int i = 0; i < a.Length; ++i)
                if (!c.Equals(a[i], b[i]))
                    return false;
            return true;
        }

        /// <summary>
        /// Collects the type of that full name from every assembly loaded in the AppDomain, so the
        /// list can hold several copies from different assemblies.
        /// </summary>
        public static List<Type> GetTypes(string typeName)
        {
            new AssemblyName(typeName);
            List<Type> result = new List<Type>();
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = asm.GetType(typeName);
                if (type != null)
                    result.Add(type);
            }
            // Sorting is extremely important in order to pick the most specific type implementation
            result.Sort((a, b) => b.AssemblyQualifiedName.CompareTo(a.AssemblyQualifiedName));
            return result;
        }

        /// <summary>
        /// Builds the fullest message for a COM error: the formatted message for its code when
        /// ErrorSupport finds one, otherwise the source and description from the thread's COM error
        /// info. That text is put before the exception's own message unless the latter already
        /// contains it.
        /// </summary>
        public static string GetCOMExceptionMessage(COMException comException)
		{
            string message;
            // A non-zero return counts as failure to format the code, and only then is
            // GetErrorInfo consulted.
            if (ErrorSupport.GetFormattedMessageEx(comException.ErrorCode, out message) != 0)
            {
                Utils.GetErrorInfo(0, out var ierrorInfo);
                if (ierrorInfo == null)
                    message = null;
                else {
                    ierrorInfo.GetSource(out var source);
                    ierrorInfo.GetDescription(out var description);
                    message = string.Format(Res.Common.ErrorInfoSourceDescription_2P, source, description);
                    // The error info object is released as soon as it has been read.
                    Marshal.ReleaseComObject(ierrorInfo);
                }
            }

            if (message != null && !comException.Message.Contains(message))
                return message + "\r\n" + comException.Message;
            return comException.Message;
        }

        /// <summary>The exception's message followed by those of its inner exceptions, one a line.</summary>
        public static string DetailedErrorMessage(Exception ex)
        {
            // Messages are joined with CRLF from the outermost to the innermost exception, e.g.
            // "Load failed\r\nAccess denied".
            string message = ex.Message;
            for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
                message += "\r\n" + inner.Message;
            return message;
        }

        /// <summary>The text a failed test connection shows: the exception's message and its inner ones', one a line.</summary>
        public static string FormatTestConnectionException(Exception ex)
        {
            // The same text DetailedErrorMessage gives.
            return DetailedErrorMessage(ex);
        }

        /// <summary>
        /// Without a COM exception the result is the optional prefix and ex.ToString(); for a COM
        /// exception it's the prefix, the COM message and the stack trace joined by spaces, with
        /// missing parts left out.
        /// </summary>
        public static string GetExceptionMessage(Exception ex, string message = null)
        {
            string msg = message == null ? ex.ToString() : string.Format("{0} {1}", message, ex);

            COMException comEx = ex as COMException;
            if (comEx != null)
            {
                string comMsg = GetCOMExceptionMessage(comEx);
                if (message != null && comMsg != null)
                    msg = message + " " + comMsg + " " + ex.StackTrace;
                else if (message != null)
                    msg = message + " " + ex.StackTrace;
                else if (comMsg != null)
                    msg = comMsg + " " + ex.StackTrace;
            }

            return msg;
        }

        /// <summary>
        /// Resolves a type name in the ManagedDTS assembly, naming the version of the one already
        /// loaded so that same runtime version is bound, e.g.
        /// "Microsoft.SqlServer.Dts.Runtime.Package" plus that assembly name; throws when the type
        /// isn't found.
        /// </summary>
        public static Type GetSsisType(string type)
        {
            type += ", Microsoft.SqlServer.ManagedDTS, Version=" + typeof(DtsObject).Assembly.GetName().Version.ToString();
            Type result = Type.GetType(type);
            if (result == null)
                throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, type));
            return result;
        }

        /// <summary>
        /// True as soon as one custom property has expression type CPET_NOTIFY.
        /// </summary>
        public static bool HasCPET(IDTSComponentMetaData100 component)
        {
            foreach (IDTSCustomProperty100 prop in component.CustomPropertyCollection)
            {
                if (prop.ExpressionType == DTSCustomPropertyExpressionType.CPET_NOTIFY)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Writes text into a new file of that name inside a fresh temp folder and returns its full
        /// path.
        /// </summary>
        public static string ProvideTempFile(string name, string text)
        {
            string tempFileName = GenerateTempFileName(name);
            CreateFile(tempFileName, text);
            return tempFileName;
        }

        /// <summary>
        /// Every call gets its own folder, the temp path then a fixed prefix then a 32-hex-digit
        /// GUID, so the same name never collides; the prefix here is the same text as
        /// Consts.TempFolderPrefix.
        /// </summary>
        public static string GenerateTempFileName(string name)
        {
            return Path.Combine(Path.GetTempPath(), string.Format("{0}\\{1}", "WELRERIO", Guid.NewGuid().ToString("N"))) + Path.DirectorySeparatorChar + name;
        }

        /// <summary>
        /// Creates missing folders first, then creates or overwrites the file.
        /// </summary>
        public static void CreateFile(string fullName, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fullName));
            File.WriteAllText(fullName, text);
        }

        /// <summary>
        /// Deletes the folder tree, retrying on failure: with the defaults up to three attempts
        /// with 500 ms pauses, the last failure rethrown. A missing folder is a no-op, and retries
        /// of 0 or less do nothing.
        /// </summary>
        public static void DeleteFolderWithRetry(string folderName, int retries = 3, int milliSecondsSleep = 500)
        {
            if (!Directory.Exists(folderName))
            {
                return;
            }

            for (int i = 0; i < retries; i++)
            {
                try
                {
                    Directory.Delete(folderName, true);
                    break;
                }
                catch (Exception)
                {
                    if (i == retries - 1)
                    {
                        throw;
                    }
                }

                // Reached only after a failed attempt, since success leaves the loop first.
                Thread.Sleep(milliSecondsSleep);
            }
        }

        /// <summary>
        /// Compiled on first use by ReplaceInvalidXmlCharsWithSpace and reused afterwards.
        /// </summary>
        private static Regex invalidXmlChars;
        public static string ReplaceInvalidXmlCharsWithSpace(string xml)
        {
            if (invalidXmlChars == null)
            {
                RegexOptions options = RegexOptions.IgnoreCase
                                   | RegexOptions.Compiled
                                   | RegexOptions.Singleline
                                   | RegexOptions.CultureInvariant;
                invalidXmlChars = new Regex("(?<=>)([^<>]*?)([" +
              "\x0000-\x0008\x000b\x000c\x000e-\x001f" +
              "\ud800-\udfff" +
              "\ufffe\uffff])" +
            "([^<>]*?)(?=<)", options);
            }
            return invalidXmlChars.Replace(xml, " ");
        }

        /// <summary>
        /// Returns an array of anonymous objects holding name, the member's Description, and value,
        /// sorted by value; every member must carry a DescriptionAttribute, or reading Description
        /// fails on null.
        /// </summary>
        public static Array GetEnumsWithDescriptionNames(Type enumType)
        {
            var f1 = Enum.GetValues(enumType).Cast<Enum>();
            var f2 = f1.Select(a => new { name = (Attribute.GetCustomAttribute(a.GetType().GetField(a.ToString()), typeof(DescriptionAttribute)) as DescriptionAttribute).Description, value = a });
            var f3 = f2.OrderBy(a => a.value);
            return f3.ToArray();
        }

        /// <summary>
        /// Prefixes a token id with the server from the connection string, Host first and Server
        /// when Host is missing or blank; e.g. "Host=db1;Port=5432" and "t1" give "//db1/t1".
        /// </summary>
        public static string AppendServerHost(string tokenId, string connectionString)
        {
            string host = GetParameter(connectionString, "Host", string.Empty);
            if (string.IsNullOrWhiteSpace(host))
                host = GetParameter(connectionString, "Server", string.Empty);
            return string.Format("//{0}/{1}", host, tokenId);
        }

        /// <summary>
        /// Text after the first '/', or the whole string when there is none; "db1/t1" gives "t1",
        /// while "//db1/t1" gives "/db1/t1".
        /// </summary>
        public static string ExtractTokenId(string tokenId)
        {
            return tokenId.Substring(tokenId.IndexOf("/") + 1);
        }

        /// <summary>
        /// Substitutes all Windows path separators with "/" in a file path
        /// </summary>
        public static string GetAltDirectoryPath(string path)
        {
            return path?.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// Reads the email claim from the payload of a three-part JWT, decoding only the middle
        /// segment; null or empty tokens and tokens without exactly three parts give null.
        /// </summary>
        public static string GetEmailFromAzureJWT(string token)
        {
            var parts = token?.Split('.');
            if (string.IsNullOrEmpty(token) || parts.Length != 3)
                return null;
            // Base64url to Base64: '-' and '_' become '+' and '/', then '=' pads the length to a
            // multiple of 4, e.g. a 22-character payload gets 2.
            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            var padding = (4 - (payload.Length % 4)) % 4;
            var paddedPayload = payload + new string('=', padding);
            var jsonString = Encoding.UTF8.GetString(Convert.FromBase64String(paddedPayload));
            // The claim's value is turned into a string through Convert.ToString.
            return Convert.ToString(JsonMapper.ToObject(jsonString)["email"]);
        }

        /// <summary>
        /// Registers a license key with both the PDF and the document library in one call.
        /// </summary>
        public static void LicenseGemBox()
        {
            GemBox.Pdf.ComponentInfo.SetLicense(@"FREE-LIMITED-KEY");
            GemBox.Document.ComponentInfo.SetLicense(@"FREE-LIMITED-KEY");
        }

        /// <summary>
        /// Turns on CanFlush for PipeStreamEx and FileInfoStream before calling Flush, so their
        /// Flush runs with that flag set; null is ignored.
        /// </summary>
        public static void FlushStream(Stream stream)
        {
            if (stream != null)
            {
                PipeStreamEx pipeStream;

                if ((pipeStream = stream as PipeStreamEx) != null)
                    pipeStream.CanFlush = true;
                else
                {
                    FileInfoStream fileInfoStream;
                    if ((fileInfoStream = stream as FileInfoStream) != null)
                        fileInfoStream.CanFlush = true;
                }

                stream.Flush();
            }
        }

        /// <summary>
        /// Copies in 4096-byte chunks from the source's current position to its end, then flushes
        /// dest through FlushStream and returns the byte count; neither stream is rewound or
        /// closed.
        /// </summary>
        public static long CopyStream(Stream source, Stream dest)
        {
            long bytes = 0;
            byte[] buffer = new byte[4096];
            int nread = 0;
            while ((nread = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                dest.Write(buffer, 0, nread);
                bytes += nread;
            }

			FlushStream(dest);

            return bytes;
        }

        /// <summary>
        /// Copies the rest of the stream into memory, closes the source and returns the copy
        /// rewound to position 0.
        /// </summary>
        public static MemoryStream LoadStreamInMemory(Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            CopyStream(stream, ms);
            stream.Close();
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        /// <summary>
        /// A non-seekable stream is replaced by an in-memory copy and closed, so the caller must
        /// use the returned stream from then on; a seekable one comes back as the same instance.
        /// </summary>
        public static Stream GetSeekableStream(Stream stream)
        {
            if (!stream.CanSeek)
                return LoadStreamInMemory(stream);
            return stream;
        }

        /// <summary>
        /// Supported stream types: <see cref="Stream"/>, <see cref="string"/> (file path), <see cref="IMessage"/>
        /// </summary>
        public static IEnumerable<Stream> EnumerateStreams(
            IEnumerable enumerable, Encoding encoding = null)
        {
            // Lazy: each item is opened only when the caller moves on, and the caller owns and
            // disposes every stream yielded. Paths are opened read-only, byte-array message bodies
            // are wrapped in memory, and other bodies are cast to string and encoded, which needs
            // an encoding.
            foreach (object message in enumerable)
            {
                switch (message)
                {
                    case Stream stream:
                        yield return stream;
                        break;
                    case string path:
                        yield return File.OpenRead(path);
                        break;
                    case IMessage messageBody:
                        switch (messageBody.Value)
                        {
                            case byte[] bytes:
                                yield return new MemoryStream(bytes);
                                break;
                            default:
                                if (encoding == null)
                                    throw new Exception(Res.MessageQueue.NotBytesMessage);
                                yield return new MemoryStream(encoding.GetBytes((string)messageBody.Value));
                                break;
                        }

                        break;
                    default:
                        // An unsupported item throws at that point, after the streams before it
                        // were already handed out.
                        throw new ArgumentException(string.Format("Unsupported input type: {0}", message.GetType()));
                }
            }
        }

        /// <summary>
        /// Builds every context at once, so all inputs are opened before any is read; when an input
        /// wasn't seekable, Stream holds an in-memory copy and OriginalStream the closed original.
        /// </summary>
        public static List<StreamContext> GetStreamContexts(IEnumerable enumerableStreams, Encoding encoding = null)
        {
            IEnumerable<Stream> inputFiles = EnumerateStreams(enumerableStreams, encoding);

            List<StreamContext> inputContexts = new List<StreamContext>();
            
            foreach (Stream inputStream in inputFiles)
            {
                var inputContext = new StreamContext()
                {
                    OriginalStream = inputStream,
                    Stream = Utils.GetSeekableStream(inputStream),
                    FileName = ComponentHelper.GetStreamFileName(inputStream)
                };

                inputContexts.Add(inputContext);
            }

            return inputContexts;
        }

        /// <summary>
        /// Creates the helper object, calls its public Activate(parent) by reflection and releases
        /// the helper in finally, leaving the returned package reference to the caller; the type
        /// must be a COM class, since ReleaseComObject rejects other objects.
        /// </summary>
        private static IDTSPackage100 ActivatePackage(Type type, object parent)
		{
            IDTSPackage100 result = null;
            object o = Activator.CreateInstance(type);
            try
            {
                result = (IDTSPackage100)type.InvokeMember("Activate", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, o, new object[] { parent });
            }
            finally
            {
                Marshal.ReleaseComObject(o);
            }
            return result;
        }

        public static class AttributesHelper
        {
            /// <summary>
            /// Lists each public property of ObjectType that carries exactly one AttributeType
            /// attribute, inherited ones included, paired with that attribute; properties with none
            /// or several are left out.
            /// </summary>
            public static IEnumerable<PropertyAttributePair<AttributeType>> GetPropertyAttributePairs<ObjectType, AttributeType>() where AttributeType : class
            {
                return typeof(ObjectType).GetProperties().Select(p => new { p, attr = p.GetCustomAttributes(typeof(AttributeType), true) }).Where(p => p.attr.Length == 1).Select(p => new PropertyAttributePair<AttributeType>(p.p, p.attr.First() as AttributeType));
            }

            /// <summary>
            /// First attribute on the descriptor that is a T or derives from it, or null.
            /// </summary>
            public static T GetAttribute<T>(PropertyDescriptor prop) where T : Attribute
            {
                foreach (Attribute attr in prop.Attributes)
                {
                    T a = attr as T;
                    if (a != null)
                        return a;
                }
                return null;
            }

            /// <summary>
            /// Read-only pairing of a property with one attribute found on it.
            /// </summary>
            public class PropertyAttributePair<AttributeType>
            {
                private readonly PropertyInfo propertyInfo;
                private readonly AttributeType attribute;

                public PropertyAttributePair(PropertyInfo propertyInfo, AttributeType attribute)
                {
                    this.propertyInfo = propertyInfo;
                    this.attribute = attribute;
                }

                public PropertyInfo Property
                {
                    get { return propertyInfo; }
                }

                public AttributeType Attribute
                {
                    get { return attribute; }
                }
            }
        }

        // Literal texts the parsers compare with.
        internal static class Literals
        {
            public const string SinglelQuote = "'";
        }

        /// <summary>
        /// Connection type names; "ADO.NET:OLEDB" and "ADO.NET:SQL" add a provider after a colon to
        /// the ADO.NET name.
        /// </summary>
        internal sealed class ConnTypeStrings
		{
            public const string Oledb = "OLEDB";
            public const string Odbc = "ODBC";
            public const string Ado = "ADO";
            public const string AdoDotNet = "ADO.NET";
            public const string AdoDotNetOledb = "ADO.NET:OLEDB";
            public const string AdoDotNetSql = "ADO.NET:SQL";
            public const string PostgreSQL = "POSTGRESQL";
        }

        public static class ConnectionStringHelper
        {
            public const char KeyValueDelimiter = '=';
            public const string DefaultKeyValuePairsDelimiter = ";";
            /// <summary>
            /// A writable static field, so changing it alters every string this helper builds
            /// afterwards.
            /// </summary>
            public static string DefaultKeyValuePairFormat = "{0}={1}{2}";

            /// <summary>
            /// Joins "key=value" pairs with the separator and no trailing one, e.g. {a:1, b:2}
            /// gives "a=1;b=2"; null or empty gives "".
            /// </summary>
            public static string BuildFromDictionary(IDictionary<string, string> dictionary, string parameterSeparator = DefaultKeyValuePairsDelimiter)
            {
                if (dictionary == null || dictionary.Count <= 0)
                    return string.Empty;
                return string.Join(parameterSeparator, dictionary.Select(a => string.Format(DefaultKeyValuePairFormat, a.Key, a.Value, string.Empty)).ToArray());
            }

            /// <summary>
            /// Splits on the separator, skipping empty parts, and parses each pair; null or blank
            /// input gives null, not an empty dictionary. A repeated key makes ToDictionary throw,
            /// and a value containing the separator is split apart.
            /// </summary>
            public static Dictionary<string, string> ParseToDictionary(string connectionString, string parameterSeparator = DefaultKeyValuePairsDelimiter)
            {
                if(string.IsNullOrWhiteSpace(connectionString))
                    return null;
                return connectionString.Split(new [] { parameterSeparator }, StringSplitOptions.RemoveEmptyEntries).Select(a=> ParseKeyValuePair(a)).ToDictionary(a => a.Key, a => a.Value);
                
            }

            /// <summary>
            /// Replaces every occurrence of each key's text, in values as well as names, in the
            /// dictionary's order, each replacement working on the result of the previous one.
            /// </summary>
            public static string ReplaceKeys(Dictionary<string, string> displayNamePropertyName, string connectionString)
            {
                return displayNamePropertyName.Aggregate(connectionString, (a, b) => a.Replace(b.Key, b.Value));
            }

            /// <summary>
            /// Splits at the first '=' only and trims the key but not the value, e.g. "k = a=b"
            /// gives key "k" and value " a=b"; a part with no '=' is rethrown as the formatted
            /// error.
            /// </summary>
            public static KeyValuePair<string, string> ParseKeyValuePair(string keyValuePair)
            {
                var normalized = keyValuePair.Trim();
                try
                {
                    var split = normalized.Split(new char[] { KeyValueDelimiter }, 2).ToArray();
                    return new KeyValuePair<string, string>(split[0].Trim(), split[1]);
                }
                catch
                {
                    throw new Exception(string.Format(Res.Common.KeyValueParameterIsIncorrect, keyValuePair));
                }
            }
            /// <summary>
            /// E.g. ("a", "1") gives "a=1;", and "a=1" when addParamSeparator is false.
            /// </summary>
            public static string BuildKeyValuePair(string key, string value, bool addParamSeparator = true, string parameterSeparator = DefaultKeyValuePairsDelimiter)
            {
                return string.Format(DefaultKeyValuePairFormat, key, value, addParamSeparator ? parameterSeparator : string.Empty);
            }
        }

        /// <summary>
        /// Immutable hash-code builder: Of starts from one item, And and AndEach fold in more, and
        /// the implicit int conversion reads the result, as in HashCode.Of(x).And(y).
        /// </summary>
        public struct HashCode: IEquatable<HashCode>
	{
		private readonly int hashCode;

        private HashCode(int hashCode)
        {
            this.hashCode = hashCode;
        }

        public static implicit operator int(HashCode hashCode)
        {
            return hashCode.hashCode;
        }

        public static bool operator ==(HashCode left, HashCode right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(HashCode left, HashCode right)
        {
            return !(left == right);
        }

        public static HashCode Of<T>(T item)
        {
            // null items hash to 0.
            return new HashCode(GetHashCode(item));
        }

        public static HashCode OfEach<T>(IEnumerable<T> items)
        {
            // A null sequence gives 0, while an empty one gives 19, since 19 is mixed into 0.
            return items == null ? new HashCode(0) : new HashCode(GetHashCode(items, 0));
        }

        public HashCode And<T>(T item)
        {
            return new HashCode(CombineHashCodes(this.hashCode, GetHashCode(item)));
        }

        public HashCode AndEach<T>(IEnumerable<T> items)
        {
            // A null sequence leaves the hash unchanged, while an empty one still mixes in 19.
            return items == null ? new HashCode(hashCode) : new HashCode(GetHashCode(items, hashCode));
        }

        public bool Equals(HashCode other)
        {
            return hashCode.Equals(other.hashCode);
        }

        public override bool Equals(object obj)
        {
            return obj is HashCode && Equals((HashCode)obj);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int GetHashCode()
        {
            // Always throws, so a HashCode can't serve as a key in hashed collections; convert it
            // to int first.
            throw new NotSupportedException("Do not call GetHashCode()");
        }

        /// <summary>
        /// h1 * 33 XOR h2, wrapping on overflow; e.g. (1, 2) gives 33 ^ 2 = 35.
        /// </summary>
        public static int CombineHashCodes(int h1, int h2)
        {
            unchecked //overflow is fine, just wrap
            {
                return ((h1 << 5) + h1) ^ h2;
            }
        }

        private static int GetHashCode<T>(T item)
        {
            return item == null ? 0 : item.GetHashCode();
        }

        /// <summary>
        /// Folds each item's hash in order, so the same items in another order usually hash
        /// differently.
        /// </summary>
        private static int GetHashCode<T>(IEnumerable<T> items, int startHashCode)
        {
            int hashCode = startHashCode;
            var e = items.GetEnumerator();
            if (e.MoveNext())
            {
                hashCode = CombineHashCodes(hashCode, GetHashCode(e.Current));
                while (e.MoveNext())
                {
                    hashCode = CombineHashCodes(hashCode, GetHashCode(e.Current));
                }
            }
            else
            {
                hashCode = CombineHashCodes(hashCode, 19); // empty list has hash code of 19
            }
            return hashCode;
        }
    }

        internal static class Consts
    {
        /// <summary>
        /// One placeholder, filled by GetRegistryValue with the key path and setting.
        /// </summary>
        public const string RegistryValue_1P = "Unable to retrieve registry value {0}";
        public const string ContactInfo = "; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;";
        public const string LibraryTitle = "WELRERIO SSIS+";
        public const string NameSeparator = "_";
        public const string CompositeIOIndicator = "{}";
        /// <summary>
        /// Same text as the literal folder prefix GenerateTempFileName uses.
        /// </summary>
        public const string TempFolderPrefix = "WELRERIO";
        public const string Lib = "WelreRio.SSISPlus.2014, Version=1.0.0.0, Culture=neutral, PublicKeyToken=16cf490bb80c34ea";
        public const string UILib = "WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";
        public const string TaskType = "DTS100"; // worth guarding so that there is no collision with a standard SSIS tasktype
    }

        /// <summary>
        /// Result of GetStreamContexts: Stream is the one to read, OriginalStream the stream
        /// enumerated, the same object when it was already seekable.
        /// </summary>
        public struct StreamContext
        {
            public Stream OriginalStream;
            public Stream Stream;
            public string FileName;
        }
    }
}
