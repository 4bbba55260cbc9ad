/*
 * Checks SAS metadata and values before they are used: format and informat names, variable
 * lengths, dataset and variable names, numeric values, and how many values an observation
 * supplies. The constructor loads lowercased, trimmed format and informat names from
 * Utilities.Formats once. The format and informat checks then normalize their input and
 * prefix-match it against those lists. Most checks log an ERROR message and return false on
 * failure, but too many observation values throws instead. Parent must be assigned before
 * ValidateVariablesMatchObservation is called, since that method reads Parent.Variables.
 */
namespace WelreRio.Sas
{
    using System;
    using System.Collections.Generic;

    internal class Validator
    {
        #region Fields
        /// <summary>
        /// Lowercased, trimmed names of entries whose FormatType is Format; filled by Initialize
        /// and searched by ValidateFormat.
        /// </summary>
        private List<string> _validFormats;

        private List<string> _validInformats;

        /// <summary>
        /// Dataset whose variable count is compared with incoming observation values; it stays null
        /// until a caller sets Parent.
        /// </summary>
        private SasDataSet _parent;
        #endregion Fields

        #region Internal Properties
        internal List<string> ValidFormats
        {
            get { return _validFormats; }
            set { _validFormats = value; }
        }

        internal List<string> ValidInformats
        {
            get { return _validInformats; }
            set { _validInformats = value; }
        }

        internal SasDataSet Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
        #endregion Internal Properties

        #region Constructor
        internal Validator()
        {
            Initialize();
        }
        #endregion Constructor

        #region Private Methods
        /// <summary>
        /// Splits Utilities.Formats into two lists by FormatType, normalizing each name with
        /// ToLower and Trim so the lookups can compare against normalized input.
        /// </summary>
        private void Initialize()
        {
            Logging.WriteLogMessage("Creating format/informat lookups from Parms resource...");

            _validFormats = new List<string>();
            _validInformats = new List<string>();

            List<Format> sfs = Utilities.Formats.FindAll(
                delegate(Format f)
                {
                    return f.FormatType == FormatType.Format;
                }
                );

            foreach (Format f in sfs)
            {
                _validFormats.Add(f.Name.ToLower().Trim());
            }

            List<Format> sis = Utilities.Formats.FindAll(
            delegate(Format f)
            {
                return f.FormatType == FormatType.Informat;
            }
            );

            foreach (Format f in sis)
            {
                _validInformats.Add(f.Name.ToLower().Trim());
            }
        }
        #endregion Private Methods

        #region Internal Methods
        internal bool ValidateFormat(string p)
        {
            // A null format counts as valid, so callers can pass an unset format without a
            // failure.
            if (p == null)
            {
                return true;
            }

            //replace leading digits with a "w" to validate the name
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"(\d+)\.");
            System.Text.RegularExpressions.Regex dx = new System.Text.RegularExpressions.Regex(@"\.(\d+)");

            // Width and decimal digits become placeholders: "8.2" turns into "w.2" here and "w.d"
            // on the next line, while "date9." becomes "datew.".
            p = rx.Replace(p, "w.");
            p = dx.Replace(p, ".d");

            //check for valid SAS format
            bool valid = GetValidFormat(p.ToLower().Trim(), _validFormats);

            if (valid)
            {
                return true;
            }

            Logging.WriteLogMessage("ERROR: Invalid format: " + p);
            return false;

        }

        /// <summary>
        /// Prefix match, not equality: input "date" passes when a stored name such as "datew."
        /// begins with it. Returns on the first hit, and an empty list gives false.
        /// </summary>
        private bool GetValidFormat(string p, List<string> formats)
        {
            foreach (string v in formats)
            {
                if (v.StartsWith(p))
                {
                    return true;
                }
            }

            return false;
        }

        internal bool ValidateInformat(string p)
        {
            if (p == null)
            {
                return true;
            }

            //replace leading digits with a "w" to validate the name
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"(\d+)\.");
            System.Text.RegularExpressions.Regex dx = new System.Text.RegularExpressions.Regex(@"\.(\d+)");

            // Unlike ValidateFormat, these replacements keep no dot: "comma10.2" becomes "commaw2"
            // before the lookup against the informat list.
            p = rx.Replace(p, "w");
            p = dx.Replace(p, "d");

            //check for valid SAS format
            bool valid = GetValidFormat(p.ToLower().Trim(), _validInformats);

            if (valid)
            {
                return true;
            }

            // The logged text is the rewritten name, not the caller's original string.
            Logging.WriteLogMessage("ERROR: Invalid informat: " + p);
            return false;
        }

        internal bool ValidateLength(int length, SasVariableType vtype)
        {
            switch (vtype)
            {
                case SasVariableType.Numeric:
                    // Numeric lengths are accepted from 2 through 8, so 1 or 9 fails.
                    if (length < 2 || length > 8)
                    {
                        Logging.WriteLogMessage("ERROR: Invalid length for a numeric variable: " + length);
                        return false;
                    }
                    break;

                case SasVariableType.Character:
                    // Character lengths are accepted from 1 through 32767.
                    if (length < 1 || length > 32767)
                    {
                        Logging.WriteLogMessage("ERROR: Invalid length for a character variable: " + length);
                        return false;
                    }
                    break;

                default:
                    // Any other variable type fails without a log message.
                    return false;
            }

            return true;
        }


        internal bool ValidateDataSetName(string p)
        {
            if (p == null)
            {
                return false;
            }
            
            //check for valid SAS DataSet name
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"^[a-zA-Z_][a-zA-Z0-9_]{0,31}$");

            // The pattern needs a letter or underscore first, then up to 31 letters, digits or
            // underscores, so names run 1 to 32 characters; "1abc" and a 33-character name fail.
            if (rx.IsMatch(p))
            {
                return true;
            }

            Logging.WriteLogMessage("ERROR: Invalid dataset name: " + p);
            return false;
        }

        internal bool ValidateNumeric(object p)
        {
            if (p == null)
            {
                return false;
            }

            //check to see if the value passed is alphanumeric            
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"[\D]+");
            
            // The pattern finds any non-digit character in the value's text, so only plain digit
            // strings pass: 42 passes, while -5, 1.5 and "1e3" fail.
            if (rx.IsMatch(p.ToString()))
            {
                Logging.WriteLogMessage("ERROR: Invalid numeric value: " + p);
                return false;
            }

            return true;
        }

        internal bool ValidateVariableName(string p)
        {
            if (p == null)
            {
                return false;
            }

            //check for valid SAS Variable name
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"^[a-zA-Z_][a-zA-Z0-9_]{0,31}$");

            // Uses the same rule as dataset names: a leading letter or underscore and at most 32
            // characters in total.
            if (rx.IsMatch(p))
            {
                return true;
            }

            Logging.WriteLogMessage("ERROR: Invalid variable name: " + p);
            return false;


        }

        /// <summary>
        /// Reads Parent.Variables.Count, so a null Parent throws. Fewer values than variables calls
        /// AssignMissingValues and returns true, and an equal count returns true.
        /// </summary>
        internal bool ValidateVariablesMatchObservation(object[] values)
        { 

            //check incoming versus outgoing set lengths
            if (values.Length > this.Parent.Variables.Count)
            {
                Logging.WriteLogMessage("ERROR: The number of values passed in does not match the number of variables on dataset.");
                Logging.WriteLogMessage("       SaviDataSet is dropping all extraneous values.");
                // Throws instead of returning false, so a caller that wants to continue has to
                // catch this.
                throw new Exception("The number of values passed in is more than the number of variables defined in the dataset.");

            }
            else if (values.Length < this.Parent.Variables.Count)
            {
                AssignMissingValues(values);
                return true;
            }

            return true;
        }

        private void AssignMissingValues(object[] values)
        {
            
        }
        #endregion Internal Methods
    }
}
