/*
 * Holds the destination's bulk-load settings as typed properties and converts them to and from a
 * string of key=value pairs separated by semicolons. The constructor splits the string, collects
 * trimmed pairs in a Hashtable, and sets each property from its key or from a default matching
 * TeradataDestination's property defaults. ToString writes the same nine keys back in a fixed
 * order, so its output can be parsed again. Keys are the TeradataDestination.Consts names, and
 * because Hashtable uses its default comparer they must match in case.
 */
using System;
using System.Collections;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
    public class TeradataDestinationSettings
    {
        /// <summary>
        /// Entries without '=' or with a blank key are ignored, and a later duplicate key
        /// overwrites an earlier one. In "a=b=c" only "b" is kept as the value of "a". Unknown keys
        /// are stored but never read.
        /// </summary>
        public TeradataDestinationSettings(string settingsSerialized)
        {
            string[] settings = settingsSerialized.Split(Consts.PropertySeparator);
            Hashtable props = new Hashtable();
            foreach (string setting in settings)
            {
                string[] tokens = setting.Split(Consts.ValueSeparator);
                if (tokens.Length > 1 && !string.IsNullOrWhiteSpace(tokens[0]))
                {
                    props[tokens[0].Trim()] = tokens[1].Trim();
                }
            }

            // Values go through Convert, so a non-numeric int or a text other than True or False
            // for a flag throws FormatException. For example, "MinSessions=2" sets MinSessions to
            // 2, while an absent key leaves it at 1.
            ErrorLimit = props.Contains(TeradataDestination.Consts.ErrorLimit) ? Convert.ToInt32(props[TeradataDestination.Consts.ErrorLimit]) : 0;
            DataEncryption = props.Contains(TeradataDestination.Consts.DataEncryption) ? Convert.ToBoolean(props[TeradataDestination.Consts.DataEncryption]) : false;
            ErrorTable = props.Contains(TeradataDestination.Consts.ErrorTable) ? Convert.ToString(props[TeradataDestination.Consts.ErrorTable]) : string.Empty;
            MinSessions = props.Contains(TeradataDestination.Consts.MinSessions) ? Convert.ToInt32(props[TeradataDestination.Consts.MinSessions]) : 1;
            MaxSessions = props.Contains(TeradataDestination.Consts.MaxSessions) ? Convert.ToInt32(props[TeradataDestination.Consts.MaxSessions]) : 4;
            TraceFile = props.Contains(TeradataDestination.Consts.TraceFile) ? Convert.ToString(props[TeradataDestination.Consts.TraceFile]) : string.Empty;
            TenacityHours = props.Contains(TeradataDestination.Consts.TenacityHours) ? Convert.ToInt32(props[TeradataDestination.Consts.TenacityHours]) : 4;
            TenacitySleep = props.Contains(TeradataDestination.Consts.TenacitySleep) ? Convert.ToInt32(props[TeradataDestination.Consts.TenacitySleep]) : 6;
            AppendErrorTable = props.Contains(TeradataDestination.Consts.AppendErrorTable) ? Convert.ToBoolean(props[TeradataDestination.Consts.AppendErrorTable]) : false;
        }

        /// <summary>
        /// Writes one key=value; entry per setting, including a trailing separator that the
        /// constructor skips. With defaults it gives
        /// "ErrorLimit=0;DataEncryption=False;ErrorTable=;MinSessions=1;MaxSessions=4;TraceFile=;TenacityHours=4;TenacitySleep=6;AppendErrorTable=False;".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            string[] keys = new string[] {
                TeradataDestination.Consts.ErrorLimit,
                TeradataDestination.Consts.DataEncryption,
                TeradataDestination.Consts.ErrorTable,
                TeradataDestination.Consts.MinSessions,
                TeradataDestination.Consts.MaxSessions,
                TeradataDestination.Consts.TraceFile,
                TeradataDestination.Consts.TenacityHours,
                TeradataDestination.Consts.TenacitySleep,
                TeradataDestination.Consts.AppendErrorTable
            };

            // Must stay index-aligned with keys. ErrorTable and TraceFile are written as they are,
            // so they must not contain ';' or '=' and must not rely on leading or trailing spaces
            // if the string is to parse back to the same values.
            string[] vals = new string[] {
                Convert.ToString(ErrorLimit),
                Convert.ToString(DataEncryption),
                ErrorTable,
                Convert.ToString(MinSessions),
                Convert.ToString(MaxSessions),
                TraceFile,
                Convert.ToString(TenacityHours),
                Convert.ToString(TenacitySleep),
                Convert.ToString(AppendErrorTable)
            };

            for (int i = 0; i < keys.Length; i++)
            {
                sb.Append(keys[i]);
                sb.Append(Consts.ValueSeparator);
                sb.Append(vals[i]);
                sb.Append(Consts.PropertySeparator);

            }
            return sb.ToString();
        }

        /// <summary>
        /// Separators shared by the parser and ToString.
        /// </summary>
        internal static class Consts
        {
            public const char PropertySeparator = ';';
            public const char ValueSeparator = '=';
        }

        /// <summary>
        /// Backing fields with plain accessors. The Localizable attributes attach a category and a
        /// description key from Res.DatabaseDestination to each property.
        /// </summary>
        int errorLimit;
        [LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
        [LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "ErrorLimitDescription")]
        public int ErrorLimit
        {
            get { return errorLimit; }
            set { errorLimit = value; }
        }

        bool dataEncryption;
        [LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
        [LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "DataEncryptionDescription")]
        public bool DataEncryption
        {
            get { return dataEncryption; }
            set { dataEncryption = value; }
        }

        string errorTable;
        [LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
        [LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "ErrorTableDescription")]
        public string ErrorTable
        {
            get { return errorTable; }
            set { errorTable = value; }
        }

        int minSessions;
        [LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
        [LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "MinSessionsDescription")]
        public int MinSessions
        {
            get { return minSessions; }
            set { minSessions = value; }
        }

        int maxSessions;
        [LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
        [LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "MaxSessionsDescription")]
        public int MaxSessions
        {
            get { return maxSessions; }
            set { maxSessions = value; }
        }

        string traceFile;
        /// <summary>
        /// The only setting without category or description attributes, and the only virtual one.
        /// </summary>
        public virtual string TraceFile
        {
            get { return traceFile; }
            set { traceFile = value; }
        }

        int tenacityHours;
        [LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
        [LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "TenacityHoursDescription")]
        public int TenacityHours
        {
            get { return tenacityHours; }
            set { tenacityHours = value; }
        }

        int tenacitySleep;
        [LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
        [LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "TenacitySleepDescription")]
        public int TenacitySleep
        {
            get { return tenacitySleep; }
            set { tenacitySleep = value; }
        }

        bool appendErrorTable;
        [LocalizablePropertyCategory(typeof(Res.DatabaseDestination), "TeradataSettings")]
        [LocalizablePropertyDescription(typeof(Res.DatabaseDestination), "AppendErrorTableDescription")]
        public bool AppendErrorTable
        {
            get { return appendErrorTable; }
            set { appendErrorTable = value; }
        }
    }
}
