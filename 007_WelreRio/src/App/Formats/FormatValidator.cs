/*
 * Checks a SAS data set's variable attributes against loaded format and informat name lists,
 * length limits and regular-expression patterns, and logs each rejected value. The constructor
 * fills lowercase, trimmed name lists from Utilities.Formats, split by FormatDirection. The format
 * and informat checks then rewrite the input with two regex replacements, lowercase and trim it,
 * and accept it when any listed name starts with the result. ValidateVariableValues reads
 * Parent.Variables.Count, so Parent must be assigned before that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using WelreRio.Sas;

namespace App.Formats
{
    internal class FormatValidator
    {
        /// <summary>
        /// Names of entries whose FormatType is Format, lowercased and trimmed; filled once by the
        /// constructor and replaceable through ValidFormats.
        /// </summary>
        private List<string> validFormats;
        private List<string> validInformats;
        /// <summary>
        /// Data set whose variable count ValidateVariableValues compares against; the constructor
        /// leaves it null.
        /// </summary>
        private SasDataSet parent;
        internal List<string> ValidFormats
        {
            get
            {
                return this.validFormats;
            }
            set
            {
                this.validFormats = value;
            }
        }

        internal List<string> ValidInformats
        {
            get
            {
                return this.validInformats;
            }
            set
            {
                this.validInformats = value;
            }
        }

        internal SasDataSet Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                this.parent = value;
            }
        }

        /// <summary>
        /// LoadFormats runs here, so both name lists are populated before any check can run.
        /// </summary>
        internal FormatValidator()
        {
            this.LoadFormats();
        }

        private void LoadFormats()
        {
            Logging.WriteLog(StringLookup.ww(""));
            this.ValidFormats = new List<string>();
            this.ValidInformats = new List<string>();
            // Utilities.Formats is scanned twice, once per direction; an entry with any other
            // direction lands in neither list. Names are lowercased and trimmed because inputs are
            // normalized the same way before FormatExists compares them.
            foreach (FormatDefinition format in
                from m in Utilities.Formats
                where m.FormatType == FormatDirection.Format
                select m)
            {
                this.ValidFormats.Add(format.Name.ToLower().Trim());
            }
            foreach (FormatDefinition informat in
                from m in Utilities.Formats
                where m.FormatType == FormatDirection.Informat
                select m)
            {
                this.ValidInformats.Add(informat.Name.ToLower().Trim());
            }
        }

        /// <summary>
        /// A null attribute counts as valid and returns true without logging. Otherwise the second
        /// replacement runs on the output of the first, so their order matters.
        /// </summary>
        internal bool IsValidFormat(string Attribute)
        {
            if (Attribute != null)
            {
                Regex regex = new Regex(StringLookup.ww(""));
                Regex regex2 = new Regex(StringLookup.ww(""));
                Attribute = regex.Replace(Attribute, StringLookup.ww("uį"));
                Attribute = regex2.Replace(Attribute, StringLookup.ww(",ť"));
                if (!this.FormatExists(Attribute.ToLower().Trim(), this.ValidFormats))
                {
                    string arg = "";
                    Logging.WriteLog(StringLookup.ww(arg) + Attribute);
                    return false;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Prefix match, not equality: a search value of "date" matches a listed "date9", and an
        /// empty search value matches the first entry of any non-empty list. An empty list always
        /// returns false.
        /// </summary>
        private bool FormatExists(string SearchVal, List<string> Formats)
        {
            foreach (string text in Formats)
            {
                if (text.StartsWith(SearchVal))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same steps as IsValidFormat, but with its own replacement strings and checked against
        /// ValidInformats.
        /// </summary>
        internal bool IsValidInformat(string Attribute)
        {
            if (Attribute != null)
            {
                Regex regex = new Regex(StringLookup.ww(""));
                Regex regex2 = new Regex(StringLookup.ww(""));
                Attribute = regex.Replace(Attribute, StringLookup.ww("v"));
                Attribute = regex2.Replace(Attribute, StringLookup.ww("e"));
                if (!this.FormatExists(Attribute.ToLower().Trim(), this.ValidInformats))
                {
                    string arg = "";
                    Logging.WriteLog(StringLookup.ww(arg) + Attribute);
                    return false;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Numeric lengths 2 through 8 and character lengths 1 through 32767 pass, with inclusive
        /// bounds; for example, numeric 1 or character 0 is logged and rejected. Any other variable
        /// type returns false without logging.
        /// </summary>
        internal bool IsValidVariableLength(int Attribute, SasVariableType VType)
        {
            switch (VType)
            {
                case SasVariableType.Numeric:
                    if (Attribute >= 2 && Attribute <= 8)
                    {
                        return true;
                    }
                    Logging.WriteLog(StringLookup.ww("") + Attribute);
                    return false;
                case SasVariableType.Character:
                    if (Attribute >= 1 && Attribute <= 32767)
                    {
                        return true;
                    }
                    Logging.WriteLog(StringLookup.ww("") + Attribute);
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Unlike the format checks, null returns false here. Regex.IsMatch finds a match anywhere
        /// in the string unless the pattern itself anchors it.
        /// </summary>
        internal bool MatchesNamePattern(string Attribute)
        {
            if (Attribute != null)
            {
                Regex regex = new Regex(StringLookup.ww(""));
                if (!regex.IsMatch(Attribute))
                {
                    string arg = "";
                    Logging.WriteLog(StringLookup.ww(arg) + Attribute);
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The sense is inverted: the value is rejected when its ToString form matches the pattern
        /// and accepted otherwise. Null returns false.
        /// </summary>
        internal bool IsValidValue(object Attribute)
        {
            if (Attribute != null)
            {
                Regex regex = new Regex(StringLookup.ww("^Řɇ͟Ъ"));
                if (regex.IsMatch(Attribute.ToString()))
                {
                    string arg = StringLookup.ww("") + Attribute;
                    Logging.WriteLog(arg);
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same shape as MatchesNamePattern: null fails, and input that does not match is logged
        /// and fails.
        /// </summary>
        internal bool MatchesValuePattern(string Attribute)
        {
            if (Attribute != null)
            {
                Regex regex = new Regex(StringLookup.ww(""));
                if (!regex.IsMatch(Attribute))
                {
                    string arg = "";
                    Logging.WriteLog(StringLookup.ww(arg) + Attribute);
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Having more entries than Parent has variables logs twice and throws, so this method
        /// never returns false. Fewer entries go to PadEntries first, and every length up to the
        /// variable count returns true.
        /// </summary>
        internal bool ValidateVariableValues(object[] Attribute)
        {
            if (Attribute.Length > this.Parent.Variables.Count)
            {
                Logging.WriteLog(StringLookup.ww(""));
                Logging.WriteLog(StringLookup.ww(""));
                throw new Exception(StringLookup.ww(""));
            }
            if (Attribute.Length < this.Parent.Variables.Count)
            {
                this.PadEntries(Attribute);
            }
            return true;
        }

        private void PadEntries(object[] OBSEntries)
        {
        }
    }
}
