/*
 * Renders a plain-text description of a data flow component's metadata. GenerateReport writes the
 * component's name, disposition use and locale. It then writes each input with its dispositions
 * and columns, and each output with its error, synchronous-input and exclusion-group settings and
 * its columns. For inputs it also matches input columns to external metadata columns and lists the
 * external columns that no input column refers to. The private helpers turn flags and dispositions
 * into fixed words and format one external column.
 */
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public class MetadataReport
    {
        /// <summary>
        /// The component whose metadata is read on each call to GenerateReport; it is set once in
        /// the constructor.
        /// </summary>
        IDTSComponentMetaData100 mdata;

        public MetadataReport(IDTSComponentMetaData100 componentMetaData)
        {
            mdata = componentMetaData;
        }

        public string GenerateReport()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("\r\n");

            sb.AppendFormat("Component [{0}] Meta Data Report\r\n", mdata.Name);
            sb.AppendFormat("UsesDispositions: {0}\r\n", ConvertToString(mdata.UsesDispositions));
            // LocaleID is passed to CultureInfo as a culture identifier, and both the display name
            // and the raw number are printed; a number the runtime has no culture for makes this
            // constructor throw, which ends the whole report.
            CultureInfo ci = new CultureInfo(mdata.LocaleID);
            sb.AppendFormat("Change Detection Locale: {0} ({1})\r\n", ci.DisplayName, mdata.LocaleID);
            sb.Append("\r\n");

            if (mdata.InputCollection.Count == 0)
            {
                sb.Append("No Inputs\r\n");
            }
            else
            {
                sb.Append("Inputs:\r\n");
                for (int si = 0; si < mdata.InputCollection.Count; si++)
                {
                    sb.Append("\r\n");
                    IDTSInput100 input = mdata.InputCollection[si];
                    sb.AppendFormat("INPUT: {0}\r\n", input.Name);
                    // Tells whether the input keeps an external metadata cache; it decides below
                    // whether unused external columns are listed.
                    bool bUseExtCache = input.ExternalMetadataColumnCollection.IsUsed;
                    sb.AppendFormat("External Cache (IsUsed) : {0}\r\n", ConvertUsageToString(bUseExtCache));
                    sb.AppendFormat("HasSideEffects: {0}\r\n", ConvertToString(input.HasSideEffects));
                    sb.AppendFormat("ErrorRowDisposition ({0})\r\n", ConvertToString(input.ErrorRowDisposition));
                    sb.AppendFormat("TruncationRowDisposition ({0})\r\n", ConvertToString(input.TruncationRowDisposition));

                    if (input.InputColumnCollection.Count == 0)
                    {
                        sb.Append("Input Columns: None\r\n");
                    }
                    else
                    {
                        // Collects the external column IDs that this input's columns refer to, so
                        // the later pass can tell which external columns are unreferenced.
                        List<int> usedExtIds = new List<int>();
                        sb.Append("Input Columns:\r\n");
                        for (int ci2 = 0; ci2 < input.InputColumnCollection.Count; ci2++)
                        {
                            IDTSInputColumn100 col = input.InputColumnCollection[ci2];
                            sb.AppendFormat("[{0}] ", col.Name);
                            sb.Append(col.DataType.ToString());
                            // Length, precision and scale are shown only when positive, and the
                            // opening parenthesis comes with the length; a DT_WSTR column of
                            // length 50 prints as [Name] DT_WSTR (50).
                            if (col.Length > 0)
                                sb.AppendFormat(" ({0}", col.Length);
                            if (col.Precision > 0)
                                sb.AppendFormat(", {0}", col.Precision);
                            if (col.Scale > 0)
                                sb.AppendFormat(", {0}", col.Scale);
                            // Code page zero is skipped; any other value is resolved through
                            // Encoding.GetEncoding, which throws for a code page the runtime does
                            // not know.
                            if (col.CodePage != 0)
                            {
                                Encoding enc = Encoding.GetEncoding(col.CodePage);
                                sb.AppendFormat(" enc: {0} ({1})", enc.EncodingName, col.CodePage);
                            }
                            sb.Append(")");
                            
                            // An ID of 0 marks a column with no mapped external column; otherwise
                            // the mapped external column is looked up by ID and printed on the
                            // same line.
                            if (col.ExternalMetadataColumnID != 0)
                            {
                                usedExtIds.Add(col.ExternalMetadataColumnID);
                                
                                sb.Append(" EXTERNAL COLUMN: ");
                                WriteExternalColumn(sb,
                                input.ExternalMetadataColumnCollection.GetObjectByID(col.ExternalMetadataColumnID));
                            }
                            
                            sb.Append("\r\n");
                        }

                        // This check sits inside the branch for inputs that have columns, so an
                        // input without columns never gets the unused-column list.
                        if (bUseExtCache)
                        {
                            bool bHaveUnusedExternal = false;
                            sb.Append("Unused External Columns:\r\n");
                            for (int ci2 = 0; ci2 < input.ExternalMetadataColumnCollection.Count; ci2++)
                            {
                                IDTSExternalMetadataColumn100 extCol = input.ExternalMetadataColumnCollection[ci2];
                                if (!usedExtIds.Contains(extCol.ID))
                                {
                                    // The blank line is written once, before the first unused
                                    // column; if none is found, None is written after the header
                                    // instead.
                                    if (!bHaveUnusedExternal)
                                    {
                                        bHaveUnusedExternal = true;
                                        sb.Append("\r\n");
                                    }

                                    sb.Append("UNUSED EXTERNAL COLUMN: ");
                                    WriteExternalColumn(sb, extCol);
                                    sb.Append("\r\n");
                                }
                            }
                            if (!bHaveUnusedExternal)
                            {
                                sb.Append("None\r\n");
                            }
                        }
                    }
                }
            }

            sb.Append("\r\n");
            if (mdata.OutputCollection.Count == 0)
            {
                sb.Append("No Outputs\r\n");
            }
            else
            {
                sb.Append("Outputs:\r\n");
                for (int so = 0; so < mdata.OutputCollection.Count; so++)
                {
                    sb.Append("\r\n");
                    IDTSOutput100 output = mdata.OutputCollection[so];
                    sb.AppendFormat("OUTPUT: {0}\r\n", output.Name);
                    sb.AppendFormat("Error Output: {0}\r\n", ConvertToString(output.IsErrorOut));
                    sb.AppendFormat("HasSideEffects: {0}\r\n", ConvertToString(output.HasSideEffects));
                    // An ID of 0 marks an asynchronous output and prints NONE; otherwise the input
                    // is looked up by ID among this component's inputs and its name is printed.
                    sb.AppendFormat("Synchronous Input: {0}\r\n", output.SynchronousInputID == 0
                        ? "NONE" : mdata.InputCollection.GetObjectByID(output.SynchronousInputID).Name);
                    sb.AppendFormat("Exclusion Group: {0}\r\n", output.ExclusionGroup);

                    if (output.OutputColumnCollection.Count == 0)
                    {
                        sb.Append("Output Columns: None\r\n");
                    }
                    else
                    {
                        sb.Append("Output Columns:\r\n");
                        for (int so2 = 0; so2 < output.OutputColumnCollection.Count; so2++)
                        {
                            IDTSOutputColumn100 col = output.OutputColumnCollection[so2];
                            sb.AppendFormat("[{0}] ", col.Name);
                            sb.Append(col.DataType.ToString());
                            if (col.Length > 0)
                                sb.AppendFormat(" ({0}", col.Length);
                            if (col.Precision > 0)
                                sb.AppendFormat(", {0}", col.Precision);
                            if (col.Scale > 0)
                                sb.AppendFormat(", {0}", col.Scale);
                            if (col.CodePage != 0)
                            {
                                Encoding enc = Encoding.GetEncoding(col.CodePage);
                                sb.AppendFormat(" enc: {0} ({1})", enc.EncodingName, col.CodePage);
                            }
                            // Output columns end their line here, and no external metadata is
                            // written for them.
                            sb.Append(")\r\n");
                        }
                    }
                }
            }

            sb.Append("\r\n");
            return sb.ToString();
        }

        private string ConvertToString(bool b)
        {
            return b ? "True" : "False";
        }

        private string ConvertUsageToString(bool b)
        {
            return b ? "Used" : "NotUsed";
        }

        private string ConvertToString(DTSRowDisposition d)
        {
            switch (d)
            {
                case DTSRowDisposition.RD_FailComponent: return "FailComponent";
                case DTSRowDisposition.RD_NotUsed: return "NotUsed";
                case DTSRowDisposition.RD_RedirectRow: return "RedirectRow";
                case DTSRowDisposition.RD_IgnoreFailure: return "IgnoreFailure";
                // Any value other than these four yields null, which AppendFormat prints as an
                // empty string.
                default: return null;
            }
        }

        /// <summary>
        /// Writes one external column in the same layout as the input and output columns, without a
        /// line break; the callers add that.
        /// </summary>
        private void WriteExternalColumn(StringBuilder sb, IDTSExternalMetadataColumn100 col)
        {
            sb.AppendFormat("[{0}] ", col.Name);
            sb.Append(col.DataType.ToString());
            if (col.Length > 0)
                sb.AppendFormat(" ({0}", col.Length);
            if (col.Precision > 0)
                sb.AppendFormat(", {0}", col.Precision);
            if (col.Scale > 0)
                sb.AppendFormat(", {0}", col.Scale);
            if (col.CodePage != 0)
            {
                Encoding enc = Encoding.GetEncoding(col.CodePage);
                sb.AppendFormat(" enc: {0} ({1})", enc.EncodingName, col.CodePage);
            }
            sb.Append(")");
        }
    }
}
