using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using App.Formats;
namespace WelreRio.Sas
{
    /// <summary>
    /// Utility methods and code patterns for use by clients of WelreRio.SAS. Chief among these is the <see cref="GenerateSasCode"/> to create the code needed to load a <see cref="SasDataSet"/> file (with associated variable level information), and <see cref="GenerateContents"/> to generate a human readable summary of a <see cref="SasDataSet"/> file, useful for documenting data sets.
    /// </summary>
    public static class Utilities
    {
        internal static List<FormatDefinition> Formats { get; set; }

        internal static void InitializeFormats()
        {
            Formats = new List<FormatDefinition>();
            FormatDefinition.InitializeFormats();
        }

        /// <summary>
        /// Generate SAS code sufficient to recreate the <see cref="SasDataSet"/>, suitable for dropping into a flat file and running as a SAS program.
        /// </summary>
        /// <param name="dataSet">Data set that is the target to generate the script for.</param>
        /// <returns>SAS code sufficient to regenerate the data set.</returns>
        public static string GenerateSasCode(SasDataSet dataSet)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(("//TODO: set the incoming filename"));
            sb.AppendLine(("/*filename result \"&infilename\";*/"));
            foreach (SasVariable sasVariable in dataSet.Variables)
            {
                sb.Append("    ").AppendLine(sasVariable.Name);
                sb.Append("    ").Append(sasVariable.Label).AppendLine(";");

                StringBuilder stringBuilder = sb.Append("    ");
                string typeMark = sasVariable.VariableType == SasVariableType.Character ? "$" : string.Empty;
                stringBuilder.Append(typeMark).AppendLine(sasVariable.Length.ToString());

                string format = CreateSasFormatName(sasVariable.FormatName, sasVariable.FormatLengthInteger, sasVariable.FormatLengthDecimal, sasVariable.VariableType);
                if (!string.IsNullOrEmpty(format))
                    sb.Append("    ").AppendLine(format);

                string informat = CreateSasFormatName(sasVariable.InformatName, sasVariable.InformatLengthInteger, sasVariable.InformatLengthDecimal);
                if (!string.IsNullOrEmpty(informat))
                    sb.Append("    ").AppendLine(informat);
            }
            sb.AppendLine("    ;");
            sb.AppendLine("    //apply formats" );
            foreach (SasVariable sasVariable in dataSet.Variables)
            {
                sb.Append("    ").AppendLine(sasVariable.Name);
            }
            sb.AppendLine("    ;");
           
            sb.AppendLine();
            sb.AppendLine("run;");
            sb.AppendLine();
            sb.AppendLine();
            
            return sb.ToString();
        }

        /// <summary>
        /// Generate a formatted SAS format name, with length and precision, given the values in thos arguments for a character or timedate format.
        /// </summary>
        /// <param name="formatName">SAS format name w/o length or pecision (ex: $CHAR).</param>
        /// <param name="length">Length of this name's format to display (ex: 4).</param>
        /// <param name="decimals">If greater than zero, the number of decimal places to display.</param>
        /// <param name="sasVariableType">The type of variable, which will drive number formatting.</param>
        /// <returns>The combined format text (ex: $CHAR4.).</returns>
        public static string CreateSasFormatName(string formatName, int length, int decimals, SasVariableType sasVariableType)
        {
            if (string.IsNullOrEmpty(formatName))
                return string.Empty;
            StringBuilder sasFormatName = new StringBuilder(formatName.Trim().TrimStart('$'));
            if (sasVariableType == SasVariableType.Character)
                sasFormatName.Insert(0, '$');
            if (length > 0)
                sasFormatName.Append(length).Append('.');
            if (decimals > 0)
                sasFormatName.Append(decimals);
            return sasFormatName.ToString();
        }

        /// <summary>
        /// Generate a formatted SAS format name, with length and precision, given the values in thos arguments for a numeric format.
        /// </summary>
        /// <param name="formatName">SAS format name w/o length or pecision (ex: $CHAR).</param>
        /// <param name="length">Length of this name's format to display (ex: 4).</param>
        /// <param name="decimals">If greater than zero, the number of decimal places to display.</param>
        /// <returns>The combined format text (ex: CHAR4.).</returns>
        public static string CreateSasFormatName(string formatName, int length, int decimals)
        {
            return CreateSasFormatName(formatName, length, decimals, SasVariableType.Numeric);
        }

        /// <summary>
        /// Public method to convert SAS dates and seconds to .NET DateTime for convenient manipulations and formatting.
        /// </summary>
        /// <param name="sasDouble">SAS date count (days or seconds).</param>
        /// <param name="isDateOnly">Use day count from SAS epoch?</param>
        public static DateTime ConvertSasToNetDateTime(double sasDouble, bool isDateOnly)
        {
            DateTime netDateTime = new DateTime(1960, 1, 1);

            try
            {
                if (isDateOnly)
                {
                    netDateTime = netDateTime.AddDays(sasDouble);
                }
                else
                {
                    netDateTime = netDateTime.AddSeconds(sasDouble);
                }
            }
            catch (Exception ex)
            {
                Logging.WriteLog("Problem converting SAS 'according to Hoyle' date to .NET");
                Logging.WriteLog("If converting a SAS date+time that has a time component, try using ConvertSasToNetDateTime. " + ex.ToString());
            }

            return netDateTime;
        }

        /// <summary>
        /// Public method to convert .NET DateTime to SAS dates and seconds.
        /// </summary>
        /// <param name="netDateTime">.NET DateTime value to apply time span against.</param>
        /// <param name="isDateOnly">Use day count epoch?</param>
        public static double ConvertNetToSasDateTime(DateTime netDateTime, bool isDateOnly)
        {
            TimeSpan timeSpan = netDateTime - new DateTime(1960, 1, 1);
            if (isDateOnly)
            {
                return timeSpan.Days;
            }
            else
            {
                return timeSpan.TotalSeconds;
            }
        }


        /// <summary>
        /// If the format has been set, output date time parts for formatted date strings.
        /// </summary>
        internal static object FormatValue(object variableValue, SasVariable variable)
        {
            SasFormatType formatType = DetermineSasFormatType(variable.FormatName);
            switch (formatType)
            {
                case SasFormatType.Date:
                    DateTime? date = new DateTime?(ConvertSasToNetDateTime((double)variableValue, true));
                    if (date.HasValue)
                    {
                        DateTime dateTime = date.Value;
                        variableValue = dateTime.ToString("yyyy-MM-dd");
                        break;
                    }
                    break;
                case SasFormatType.Time:
                    DateTime? time = new DateTime?(ConvertSasToNetDateTime((double)variableValue, false));
                    if (time.HasValue)
                    {
                        DateTime dateTime = time.Value;
                        variableValue = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
                        break;
                    }
                    break;
            }
            return variableValue;
        }

        /// <summary>
        /// Generate a string of text to mimic what PROC CONTENTS for a given data set might look like.
        /// </summary>
        /// <param name="dataSet">Data set to generate the 'pseudo-contents' for.</param>
        /// <returns>Human-readable data set information in PROC CONTENTS style.</returns>
        public static string GenerateContents(SasDataSet dataSet)
        {
            StringBuilder stringBuilder = new StringBuilder("Dataset                     ").AppendLine();
            stringBuilder.AppendLine(DateTime.Now.ToString("dd-MMM, yyyy HH:mm:ss (ddd)")).AppendLine();
            stringBuilder.AppendLine().AppendLine(new string('=', 100));
            stringBuilder.Append(string.Format("{0,-8}", "Name")).AppendLine(string.Format(": {0}", dataSet.DataSetName));
            stringBuilder.Append(string.Format("{0,-16}", "Member Type")).AppendLine(string.Format(": {0}", dataSet.SasHeader.MemberType));
            stringBuilder.Append(string.Format("{0,-10}", "Engine")).AppendLine(string.Format(": {0}", "V9"));
            stringBuilder.Append(string.Format("{0,-15}", "Created")).AppendLine(string.Format(": {0}", dataSet.SasHeader.CreationDateTime.ToString("d-MMM-yyyy HH:mm:ss (ddd)")));
            stringBuilder.Append(string.Format("{0,-15}", "Last Modified")).AppendLine(string.Format(": {0}", dataSet.SasHeader.ModificationDateTime.ToString("d-MMM-yyyy HH:mm:ss (ddd)")));
            stringBuilder.Append(string.Format("{0,-15}", "Read Protected")).AppendLine(string.Format(": {0}", dataSet.SasHeader.ReadProtected));
            stringBuilder.Append(string.Format("{0,-15}", "Write Protected")).AppendLine(string.Format(": {0}", dataSet.SasHeader.WriteProtected));
            stringBuilder.Append(string.Format("{0,-15}", "Modify Protected")).AppendLine(string.Format(": {0}", dataSet.SasHeader.ModifyProtected));
            stringBuilder.Append(string.Format("{0,-13}", "Data Label")).AppendLine(string.Format(": {0}", dataSet.Label));
            stringBuilder.Append(string.Format("{0,-19}", "Encoding")).AppendLine(string.Format(": {0}", dataSet.SasHeader.Encoding));
            stringBuilder.Append(string.Format("{0,-14}", "Observations")).AppendLine(string.Format(": {0:#,##0}", dataSet.Observations.Count));
            stringBuilder.Append(string.Format("{0,-10}", "Variables")).AppendLine(string.Format(": {0}", dataSet.Variables.Count));
            stringBuilder.Append(string.Format("{0,-8}", "Label")).AppendLine(string.Format(": {0}", dataSet.ObservationLength));
            stringBuilder.AppendLine().AppendLine(new string('=', 100));
            stringBuilder.AppendLine();

            stringBuilder.Append(string.Format("{0,-17}", "Data File Size")).AppendLine(string.Format(": {0} bytes", dataSet.PageSize));
            stringBuilder.Append(string.Format("{0,-17}", "Number of Pages")).AppendLine(string.Format(": {0} bytes", dataSet.NumberOfPages));
            stringBuilder.Append(string.Format("{0,-17}", "First Data Page")).AppendLine(string.Format(": {0} bytes", dataSet.NumberOfObservationsInDataPage));
            stringBuilder.Append(string.Format("{0,-17}", "Obs in First Data Page")).AppendLine(string.Format(": {0}", dataSet.NumberOfObservationsInFirstDataPage));
            stringBuilder.Append(string.Format("{0,-17}", "File Path")).AppendLine(string.Format(": {0}", dataSet.RawFile));
            stringBuilder.Append(string.Format("{0,-17}", "Release Created")).AppendLine(string.Format(": {0}", dataSet.ReleaseCreated));
            stringBuilder.Append(string.Format("{0,-17}", "Host Created")).AppendLine(string.Format(": {0}", dataSet.HostCreated));
            stringBuilder.AppendLine().AppendLine(new string('=', 100));
            stringBuilder.AppendLine();

            int max = 0;
            foreach (SasVariable sasVariable in dataSet.Variables)
                max = Math.Max(sasVariable.Name.Length, max);
            int maximumLength = max + 3;
            stringBuilder.Append(string.Format("{0,-6}", "#"))
                         .Append(string.Format("{0,-" + maximumLength + "}", "Variable"))
                         .Append(string.Format("{0,-9}", "Type"))
                         .Append(string.Format("{0,-6}", "Len"))
                         .Append(string.Format("{0,-15}", "Format"))
                         .Append(string.Format("{0,-30}", "Label"));
            stringBuilder.AppendLine().AppendLine();
            foreach (SasVariable sasVariable in dataSet.Variables)
            {
                string format = CreateSasFormatName(sasVariable.FormatName, sasVariable.FormatLengthInteger, sasVariable.FormatLengthDecimal);
                stringBuilder.Append(string.Format("{0,-6}", sasVariable.Id + 1))
                             .Append(string.Format("{0,-" + maximumLength + "}", sasVariable.Name))
                             .Append(string.Format("{0,-9}", Enum.GetName(typeof(SasVariableType), sasVariable.VariableType).Substring(0, 4).TrimEnd('e')))
                             .Append(string.Format("{0,-6}", sasVariable.Length))
                             .Append(string.Format("{0,-15}", format))
                             .Append(string.Format("{0,-30}", sasVariable.Label));
                stringBuilder.AppendLine();
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Convert the given <see cref="DataTable"/> to a <see cref="SasDataSet"/>. Essentially the inverse of <see cref="Extensions.ConvertToDataTable(SasDataSet)"/>. Lengths that are not defined on a column are calculated from the first row with data.
        /// </summary>
        /// <param name="dataTable">Data table to convert.</param>
        /// <param name="dataSetName">Name of the data set in the return value.</param>
        /// <param name="label">Label for the data set in the return value.</param>
        /// <returns>Corresponding <see cref="SasDataSet"/> for the given <see cref="DataTable"/>.</returns>
        public static SasDataSet ConvertNetDataTableToSas(DataTable dataTable, string dataSetName, string label)
        {
            SasDataSet sasDataSet = new SasDataSet();
            sasDataSet.DataSetName = dataSetName;
            sasDataSet.Label = label;
            SasVariableType sasVarType;
            foreach (DataColumn dataColumn in dataTable.Columns)
            {
                bool parsed = ValueConverter.TryParse<SasVariableType>(ValueConverter.GetStringValue(dataColumn.ExtendedProperties["sasVarType"]), out sasVarType);
                if (!parsed)
                    sasVarType = SasVariableType.Character;
                string formatName = Utilities.CreateSasFormatName(ValueConverter.GetStringValue(dataColumn.ExtendedProperties["format"]), ValueConverter.GetIntValue(dataColumn.ExtendedProperties["formatLength"]), ValueConverter.GetIntValue(dataColumn.ExtendedProperties["formatDecimals"]), sasVarType);
                string informatName = Utilities.CreateSasFormatName(ValueConverter.GetStringValue(dataColumn.ExtendedProperties["informat"]), ValueConverter.GetIntValue(dataColumn.ExtendedProperties["informatLength"]), ValueConverter.GetIntValue(dataColumn.ExtendedProperties["informatDecimals"]), sasVarType);
                string sasVariable = ValueConverter.GetStringValue(dataColumn.ColumnName, "Ch");
                sasDataSet.AddVariable(sasVariable, ValueConverter.GetStringValue(dataColumn.ExtendedProperties["lable"]), ValueConverter.GetIntValue(dataColumn.ExtendedProperties["length"]), sasVarType, formatName, informatName);
            }
            if (sasDataSet.Variables.Count < 1)
                return sasDataSet;
            int startIndex;
            for (startIndex = 0; startIndex < dataTable.Rows.Count; ++startIndex)
            {
                object[] values = new object[dataTable.Columns.Count];
                for (int index = 0; index < dataTable.Columns.Count; ++index)
                {
                    int length = sasDataSet.Variables[index].Length;
                    if (length <= 0)
                    {
                        if (startIndex == 0)
                            sasDataSet.Variables[index].Length = dataTable.Rows[0][index].ToString().TrimEnd(new char[0]).Length;
                        sasDataSet.Variables[index].Length = Math.Max(sasDataSet.Variables[index].Length, dataTable.Rows[startIndex][index].ToString().Length);
                    }
                    values[index] = dataTable.Rows[startIndex][index];
                }
                sasDataSet.AddObservation(values);
            }
            return sasDataSet;
        }

        /// <summary>
        /// Given the SAS format string input, match it up to a known <see cref="SasFormatType"/>.
        /// </summary>
        /// <param name="dataSetFormatStatement">SAS format string to match to a known <see cref="SasFormatType"/>.</param>
        /// <returns>The <see cref="SasFormatType"/> given the input format string.</returns>
        public static SasFormatType DetermineSasFormatType(string dataSetFormatStatement)
        {
            SasFormatType dataFormatType = SasFormatType.Character;
            dataSetFormatStatement = ValueConverter.CleanEndOfFormat(dataSetFormatStatement).ToUpper();
            FormatDefinition format = Utilities.Formats.Find(fmt => fmt.Name.StartsWith(dataSetFormatStatement));
            if (format != null)
            {
                switch (format.ContentType)
                {
                    case ColumnDataType.Date:
                        dataFormatType = SasFormatType.Date;
                        break;
                    case ColumnDataType.DateTime:
                        dataFormatType = SasFormatType.Time;
                        break;
                }
            }
            return dataFormatType;
        }

        /// <summary>
        /// Given a format string, determine the non-length pieces of the statement (ex: F8. -> f).
        /// </summary>
        /// <param name="sasStatement">SAS format string to match pieces for.</param>
        /// <returns>Pieces of the SAS format string.</returns>
        public static FormatParts DetermineFormatMakeup(string sasStatement)
        {
            Regex lengthRegex = new Regex("(\\d+)");
            Regex decimalsRegex = new Regex("\\.(\\d+)");
            Regex digitsAndDotRegex = new Regex("\\d+|\\.");
            FormatParts formatParts = new FormatParts();
            if (!string.IsNullOrEmpty(sasStatement))
            {
                Match match = lengthRegex.Match(sasStatement);
                if (match.Success)
                    formatParts.FormatLengthInteger = ValueConverter.GetIntValue(match.Groups[1].Value);
                match = decimalsRegex.Match(sasStatement);
                if (match.Success)
                    formatParts.FormatLengthDecimal = ValueConverter.GetIntValue(match.Groups[1].Value);
                formatParts.FormatName = digitsAndDotRegex.Replace(sasStatement, string.Empty).Trim();
            }
            return formatParts;
        }

        /// <summary>
        /// Public method to provide .NET DateTime equivalent of SAS date (count of seconds since Jan 1 1960).
        /// </summary>
        /// <param name="rawSasDateValue">SAS date in bytes to be interpreted as .NET DateTime.</param>
        public static DateTime GetSasDateTimeValue(byte[] rawSasDateValue)
        {
            //get a double-precision number from a 8 byte sequence
            double numericSasDate = BitConverter.ToDouble(rawSasDateValue, 0);

            //convert the raw double to SAS DateTime equivalent
            return ConvertSasToNetDateTime(numericSasDate, false);
        }

        /// <summary>
        /// Returns a List of SasVariables from the specified SAS query.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="sasQuery">The SAS query.</param>
        /// <returns></returns>
        public static List<SasVariable> GetSasVariables(string connectionString, string sasQuery)
        {
            List<SasVariable> sasVars = new List<SasVariable>();

            using (SasConnection sasConnection = new SasConnection(connectionString))
            {
                sasConnection.Open();
                SasCommand sasCommand = sasConnection.CreateCommand();
                sasCommand.CommandText = "select * from " + sasQuery;
                sasCommand.CommandType = CommandType.Text;
                using (SasDataReader sasDataReader = sasCommand.ExecuteReader(CommandBehavior.Default))
                {
                    sasDataReader.Read();
                    sasVars = sasDataReader.SasDataSet.Variables;
                    sasDataReader.Close();
                }
                sasConnection.Close();
            }
            return sasVars;
        }
    }
}
