using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

#pragma warning disable CS8625, CS1591

namespace WelreRio.SqlServer.SSIS
{
    internal static partial class CDCStateUtil
    {
        public const string IlStart = "ILSTART";
        public const string IlUpdate = "ILUPDATE";
        public const string IlEnd = "ILEND";
        public const string TfEnd = "TFEND";
        public const string TfStart = "TFSTART";
        public const string TfRedo = "TFREDO";

        static public bool IsEmptyStartPoint(string lsn)
        {
            // An absent state, an empty string or the all-zero LSN all count as having no
            // start point yet, so initial-load logic treats them alike.
            return string.IsNullOrEmpty(lsn) || lsn == ZeroLsn;
        }

        static public bool IsZeroLsn(string lsn)
        {
            // Takes the first LSN in the text, so in a state like
            // "TFEND/CS/0x00000000000000000000/..." only that LSN is compared.
            string startOfLsnRange = GetLsn(lsn, LsnPattern);
            return !string.IsNullOrEmpty(startOfLsnRange) && startOfLsnRange == ZeroLsn;
        }

        /// <summary>
        /// Renders LSN bytes as "0x" plus upper-case hex, right-padded with zero bytes to 10 bytes;
        /// for example {0x00, 0x2A} becomes "0x002A0000000000000000".
        /// </summary>
        static public string GetByteArrayAsString(byte[] valueToConvert)
        {
            // Null or empty input yields an empty string, which callers read as "no LSN
            // available".
            if (valueToConvert == null || valueToConvert.Length == 0)
                return string.Empty;

            List<byte> lsnBytes = new List<byte>(valueToConvert);
            for (int i = lsnBytes.Count; i < 10; i++)
                lsnBytes.Add(0);

            string lsnString = "0x" +
                ConvertHexValueToUpperCase(
                BitConverter.ToString(lsnBytes.ToArray()).Replace("-", string.Empty));

            return lsnString;
        }

        /// <summary>
        /// A state is valid only when one of its regexes matches the whole string; a match on just
        /// a prefix or an inner part fails the equality test.
        /// </summary>
        static public bool ValidateCdcStateStructure(string cdcState)
        {
            // Split always returns at least one element, so temp[0] holds the text before the
            // first '/', or the whole string when there is none.
            string[] temp = cdcState.Split('/');
            if (temp.Length == 0)
                return false;

            // The leading token must be one of the six state names above; any other prefix returns
            // false.
            switch (temp[0])
            {
                case IlStart:
                    return GetLsn(cdcState, IlStartStateRegex) == cdcState;

                case IlUpdate:
                    return GetLsn(cdcState, IlUpdateStateRegex1) == cdcState ||
                        GetLsn(cdcState, IlUpdateStateRegex2) == cdcState ||
                        GetLsn(cdcState, IlUpdateStateRegex3) == cdcState ||
                        GetLsn(cdcState, IlUpdateStateRegex4) == cdcState;

                case IlEnd:
                    return GetLsn(cdcState, IlEndStateRegex1) == cdcState || GetLsn(cdcState, IlEndStateRegex2) == cdcState;

                case TfEnd:
                    return GetLsn(cdcState, TfEndStateRegex) == cdcState;

                case TfStart:
                    return GetLsn(cdcState, TfStartStateRegex) == cdcState;

                case TfRedo:
                    return GetLsn(cdcState, TfRedoStateRegex) == cdcState;
            }

            return false;
        }

        static public bool ValidateStateVariableLsnsForCdc(string cdcState)
        {
            string csLsn = GetCsLsn(cdcState);
            string ceLsn = GetCeLsn(cdcState);
            // Ordinal comparison is only correct while both LSNs have the same length and the same
            // letter case, which GetCsLsn and GetCeLsn keep by upper-casing.
            return string.CompareOrdinal(csLsn, ceLsn) <= 0;
        }

        /// <summary>
        /// The input must hold at least 20 hex digits once "0x" is removed; only the first 10 bytes
        /// are read, and shorter input makes Substring throw.
        /// </summary>
        static public byte[] GetLsnBytes(string lsnString)
        {
            // Every "0x" is removed, not only a leading one.
            lsnString = lsnString.Replace("0x", string.Empty);
            var lsnBytes = new List<byte>(10);
            for (int i = 0; i < 20; i = i + 2)
            {
                byte lsnByte = Convert.ToByte(lsnString.Substring(i, 2), 16);
                lsnBytes.Add(lsnByte);
            }

            return lsnBytes.ToArray();
        }

        static string GetLsn(string cdcState, string pattern)
        {
            return new Regex(pattern).Match(cdcState).Value;
        }

        // gets LSN for steady state
        static string GetLsn(string cdcState)
        {
            // The all-zero LSN is looked for first because an empty initial-load state
            // carries it in place of a real CS LSN.
            string value = new Regex(ZeroLsn).Match(cdcState).Value;
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }

            return new Regex(CsLsnRegex).Match(cdcState).Value;
        }

        static string GetEndLsn(string cdcState)
        {
            return new Regex(CeLsnRegex).Match(cdcState).Value;
        }

        static public string GetCsLsn(string cdcState)
        {
            // With no CS LSN and no zero marker there is nothing to compare, so an empty string
            // comes back.
            string oldState = GetLsn(cdcState);
            if (string.IsNullOrEmpty(oldState))
            {
                return string.Empty;
            }

            if (!IsEmptyStartPoint(oldState))
            {
                // Keeps only the LSN after "CS/", so CS and CE compare on the same shape.
                return ConvertHexValueToUpperCase(GetLsn(oldState, LsnPattern));
            }

            // This is the case when CDC State is empty and it is initial load.
            return ConvertHexValueToUpperCase(oldState);
        }
        static public string GetCeLsn(string cdcState)
        {
            string oldState = GetEndLsn(cdcState);
            if (!string.IsNullOrEmpty(oldState))
            {
                // Trimmed to the same LSN shape as GetCsLsn so the two can be compared
                // ordinally.
                return ConvertHexValueToUpperCase(GetLsn(oldState, LsnPattern));
            }

            return string.Empty;
        }

        static string GetOperationAndLsn(string cdcState)
        {
            return new Lazy<Regex>(() => new Regex(StateValue))
                .Value.Match(cdcState).Value;
        }

        static public string GetIrStart(string cdcState)
        {
            if (String.IsNullOrEmpty(cdcState))
                return String.Empty;

            // The segments are split as IR / IR start / IR end / ...; more than two parts
            // are needed before index 1 is read.
            string[] operationLsnSplit = GetOperationAndLsn(cdcState).Split('/');
            if (operationLsnSplit.Length > 2)
                return ConvertHexValueToUpperCase(operationLsnSplit[1]);

            return String.Empty;
        }

        static public string GetIrEnd(string cdcState)
        {
            if (String.IsNullOrEmpty(cdcState))
                return String.Empty;
            string[] operationLsnSplit = GetOperationAndLsn(cdcState).Split('/');
            // More than three parts are needed so that the IR end segment exists and is followed
            // by at least one more.
            if (operationLsnSplit.Length > 3)
                return ConvertHexValueToUpperCase(operationLsnSplit[2]);

            return String.Empty;
        }

        static public string ConvertHexValueToUpperCase(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            value = value.ToUpperInvariant();
            // Upper-casing also turns the "0x" prefix into "0X", so it is put back to lower case
            // so that prefix checks and comparisons with other LSNs still match.
            value = value.Replace("0X", "0x");
            return value;
        }

        static public string GetMinOfLsns(string lsn1, string lsn2)
        {
            // A case-insensitive string comparison stands in for a numeric one, which is only
            // valid while both LSNs have the same format and width; on a tie lsn1 is returned.
            return string.Compare(lsn1, lsn2, true, System.Globalization.CultureInfo.InvariantCulture) > 0 ? lsn2 : lsn1;
        }
    }
}
