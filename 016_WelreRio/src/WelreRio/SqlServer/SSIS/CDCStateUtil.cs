/*
 * Reads, checks and builds CDC state strings, which are a stage keyword followed by
 * slash-separated 20-character LSN fields and a ",CLTU" date-time suffix. Regex helpers pull the
 * current start, current end and initial-range LSNs out of a state. The public getters then return
 * them as uppercase hex with a lowercase 0x prefix. LSN byte arrays convert to this text and back
 * through a 10-byte form. Because LSNs share this fixed-width uppercase form, ordinal string
 * comparison orders them like the numbers they hold.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace WelreRio.SqlServer.SSIS
{
    internal static class CDCStateUtil
    {
        public const string IlStart = "ILSTART";
        public const string IlUpdate = "ILUPDATE";
        public const string IlEnd = "ILEND";
        public const string TfEnd = "TFEND";
        public const string TfStart = "TFSTART";
        public const string TfRedo = "TFREDO";

        public static bool IsEmptyStartPoint(string csLsn)
        {
            // Besides null or empty, the all-zero LSN text also counts as having no start point.
            return string.IsNullOrEmpty(csLsn) || csLsn == "0x00000000000000000000";
        }

        public static bool IsZeroLsn(string lsn)
        {
            // The pattern finds the first run of 20 hex digits anywhere, so "0x" followed by
            // twenty zeros matches the digits after the prefix.
            var currentLsn = GetRegexMatch(lsn, @"[A-Fa-f0-9]{20}");
            return !string.IsNullOrEmpty(currentLsn) && currentLsn == "00000000000000000000";
        }

        public static string GetByteArrayAsString(byte[] lsn)
        {
            if (lsn == null || lsn.Length == 0)
            {
                return string.Empty;
            }

            var data = new List<byte>(lsn);
            // Arrays shorter than 10 bytes are padded with trailing zero bytes, and longer ones
            // are kept whole. For example, {0x01, 0x02} becomes "0x0102" followed by sixteen
            // zeros.
            for (int i = data.Count; i < 10; i++)
            {
                data.Add(0x0);
            }

            // BitConverter yields "01-02-…", so the dashes are removed before the prefix is added.
            var result = "0x" + ConvertHexValueToUpperCase(BitConverter.ToString(data.ToArray()).Replace("-", string.Empty));
            
            return result;
        }

        public static bool ValidateCdcStateStructure(string cdcState)
        {
            var parts = cdcState.Split('/');

            if (parts.Length == 0)
            {
                return false;
            }

            // The text before the first slash picks which pattern set applies, and any other
            // leading text fails.
            switch (parts[0])
            {
                case IlStart:
                    // Regex.Match can return just a substring, so comparing the match with the
                    // whole input makes each pattern act as if anchored. \w{20} accepts any word
                    // characters, not only hex.
                    return
                        GetRegexMatch(cdcState, @"ILSTART/(\w{20})?/(\w{20})?\,CLTU(\d{4}\-\d{2}\-\d{2})(\w|\.|\:|\-|\/|\,)+") ==
                        cdcState;
                case IlEnd:
                    return (GetRegexMatch(cdcState, @"ILEND/(\w{20})?/(\w{20})?\,CLTU(\d{4}\-\d{2}\-\d{2})(\w|\.|\:|\-|\/|\,)+") ==
                            cdcState) ||
                           (GetRegexMatch(cdcState, @"ILEND/CLTU(\d{4}\-\d{2}\-\d{2})(\w|\.|\:|\-|\/|\,)+") ==
                            cdcState);
                case IlUpdate:
                    // Four ILUPDATE shapes are accepted: with an empty or filled second field
                    // after a comma, with both LSN fields, with one LSN only, or with no LSNs.
                    return (GetRegexMatch(cdcState, @"ILUPDATE/\w{20}/\,(\w{20})?\,CLTU(\d{4}\-\d{2}\-\d{2})(\w|\.|\:|\-|\/|\,)+") ==
                            cdcState) ||
                           (GetRegexMatch(cdcState, @"ILUPDATE/\w{20}/\w{20}\,CLTU(\d{4}\-\d{2}\-\d{2})(\w|\.|\:|\-|\/|\,)+") ==
                            cdcState) ||
                           (GetRegexMatch(cdcState, @"ILUPDATE/\w{20}/\,CLTU(\d{4}\-\d{2}\-\d{2})(\w|\.|\:|\-|\/|\,)+") ==
                            cdcState) ||
                           (GetRegexMatch(cdcState, @"ILUPDATE\,CLTU(\d{4}\-\d{2}\-\d{2})(\w|\.|\:|\-|\/|\,)+") ==
                            cdcState);
                case TfEnd:
                    return
                        GetRegexMatch(cdcState, @"TFEND/\w{20}/(\w{20})?\,CLTU(\d{4}\-\d{2}\-\d{2})(\w|\.|\:|\-|\/|\,)+") ==
                        cdcState;
                case TfStart:
                    return
                        GetRegexMatch(cdcState, @"TFSTART/\w{20}/\w{20}\,CLTU(\d{4}\-\d{2}\-\d{2})(\w|\.|\:|\-|\/|\,)+") ==
                        cdcState;
                case TfRedo:
                    return
                        GetRegexMatch(cdcState, @"TFREDO/\w{20}/\w{20}\,CLTU(\d{4}\-\d{2}\-\d{2})(\w|\.|\:|\-|\/|\,)+") ==
                        cdcState;
            }

            return false;
        }

        public static bool ValidateStateVariableLsnsForCdc(string state)
        {
            var csLsn = GetCsLsn(state);
            // The start must not sort after the end. If the state has no end LSN, the empty end
            // makes this false unless the start is empty too.
            return IsEmptyStartPoint(csLsn) || string.CompareOrdinal(csLsn, GetCeLsn(state)) <= 0;
        }

        public static byte[] GetLsnBytes(string lsn)
        {
            // Exactly 20 hex digits after the prefix are read as 10 bytes. Extra digits are
            // ignored, and fewer make Substring throw.
            lsn = lsn.Replace("0x", string.Empty);

            var sqlLsn = new List<byte>(10);

            for (int i = 0; i < 20; i = i + 2)
            {
                var bvalue = Convert.ToByte(lsn.Substring(i, 2), 16);
                sqlLsn.Add(bvalue);
            }

            return sqlLsn.ToArray();
        }

        #region Helpers

        private static string GetRegexMatch(string str, string pattern)
        {
            // A new Regex is built on every call, and a failed match returns an empty string.
            return new Regex(pattern).Match(str).Value;
        }

        private static string GetCsLsnLsnFromState(string state)
        {
            // A zero LSN anywhere in the state takes priority over the stage-prefixed field.
            string value = GetRegexMatch(state, "0x00000000000000000000");

            // ILEND and ILSTART are not in this list, so only an all-zero LSN gives those states a
            // current start.
            return (!string.IsNullOrEmpty(value)) ? value : GetRegexMatch(state, @"(ILSTART|TFSTART|ILUPDATE|TFEND|TFREDO)/\w{20}");
        }

        private static string GetCeLsnLsnFromState(string state)
        {
            // Only ILUPDATE states have a current end. It is the second slash field, ending at the
            // comma.
            return GetRegexMatch(state, @"(ILUPDATE/(\w{20})?/\w{20}\,)");
        }

        private static string GetIrFromState(string state)
        {
            // Only an ILSTART prefix is matched, so other stages give no initial range.
            return GetRegexMatch(state, @"ILSTART\/(\w{20})?\/(\w{20})?\,");
        }

        public static string GetCsLsn(string state)
        {
            var value = GetCsLsnLsnFromState(state);

            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            // A zero start is kept as it is, while any other value keeps only the 20-hex-digit run
            // taken from the stage-prefixed match.
            return (IsEmptyStartPoint(value))
                ? ConvertHexValueToUpperCase(value)
                : ConvertHexValueToUpperCase(GetRegexMatch(value, @"[A-Fa-f0-9]{20}"));
        }

        public static string GetCeLsn(string state)
        {
            string value = GetCeLsnLsnFromState(state);

            return !string.IsNullOrEmpty(value) ? ConvertHexValueToUpperCase(GetRegexMatch(value, @"[A-Fa-f0-9]{20}")) : string.Empty;
        }

        public static string GetIrStart(string state)
        {
            if (string.IsNullOrEmpty(state))
            {
                return string.Empty;
            }

            // "ILSTART/a/b," splits into ["ILSTART", "a", "b,"]. A failed match splits into [""],
            // whose length of 1 yields an empty result.
            var values = GetIrFromState(state).Split('/');

            if (values.Length > 2)
            {
                return ConvertHexValueToUpperCase(values[1]);
            }

            return string.Empty;
        }

        public static string GetIrEnd(string state)
        {
            if (string.IsNullOrEmpty(state))
            {
                return string.Empty;
            }

            string[] values = GetIrFromState(state).Split('/');

            if (values.Length > 2)
            {
                // The trailing comma captured by the pattern is removed here.
                return ConvertHexValueToUpperCase(values[2].TrimEnd(','));
            }

            return string.Empty;
        }

        public static string ConvertHexValueToUpperCase(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            input = input.ToUpperInvariant();
            // Uppercasing turns the prefix into "0X", so it is put back: "0xab12" becomes
            // "0xAB12".
            input = input.Replace("0X", "0x");
            return input;
        }

        public static string GetMinOfLsns(string a, string b)
        {
            // The comparison ignores case. Ties return a, and an empty argument sorts first, so it
            // is the one returned.
            return (string.Compare(a, b, true, CultureInfo.InvariantCulture) > 0) ? b : a;
        }

        #endregion
    }
}
