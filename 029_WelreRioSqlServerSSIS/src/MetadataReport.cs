/*
 * Builds a plain-text report of an SSIS pipeline component's metadata: its name, disposition use
 * and locale, then each input and each output with their columns. For inputs, it also lists the
 * external metadata columns each input column maps to, followed by the external columns no input
 * column maps to. The constructor only stores the metadata reference. Each GenerateReport call
 * reads it afresh and uses the private helpers to turn booleans, dispositions and external columns
 * into text. Every line starts with "\r\n" instead of ending with it, and sections are separated
 * by blank lines.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public class MetadataReport
    {
        /// <summary>
        /// Only read, never changed, so each report reflects the metadata's state at the time
        /// GenerateReport runs.
        /// </summary>
        private IDTSComponentMetaData100 metadata;

        public MetadataReport(IDTSComponentMetaData100 componentMetaData)
        {
            this.metadata = componentMetaData;
        }

        /// <summary>
        /// Writes everything in one pass into a single StringBuilder: a header, all inputs, then
        /// all outputs. The result begins and ends with a line break, so it can be concatenated
        /// after other output without running lines together.
        /// </summary>
        public string GenerateReport()
        {
            StringBuilder sb = new StringBuilder();

            // Append blank line for output concatenation.
            sb.Append("\r\n");

            // Component Name
            sb.AppendFormat("\r\nComponent is named: {0}", metadata.Name);

            // Uses Dispositions
            sb.AppendFormat("\r\nUses Dispositions: {0}", GetYesNo(metadata.UsesDispositions));

            // Locale
            CultureInfo culture = new CultureInfo(metadata.LocaleID);
            // LocaleID is treated as a Windows locale identifier and shown with the culture's
            // display name; for example, 1033 prints as the English (United States) name followed
            // by "(1033)".
            sb.AppendFormat("\r\nLocale is: {0} ({1})", culture.DisplayName, metadata.LocaleID);

            // Append blank line for output concatenation.
            sb.Append("\r\n");

            // Scan over all inputs.
            if (metadata.InputCollection.Count == 0)
            {
                // An empty input collection produces this single line, and the per-input loop is
                // skipped.
                sb.Append("\r\nComponent has no inputs.");
            }
            else
            {
                sb.Append("\r\nInput Collection:");
                // For each input, the report gives its name, external metadata use, side effects
                // and two default dispositions, then its columns.
                for (int i = 0; i < metadata.InputCollection.Count; i++)
                {
                    // Append blank line for output concatenation.
                    sb.Append("\r\n");

                    // Obtain the current input.
                    IDTSInput100 input = metadata.InputCollection[i];

                    sb.AppendFormat("\r\nInput \"{0}\"", input.Name);

                    // External Metadata
                    bool usesExternalMetadata = input.ExternalMetadataColumnCollection.IsUsed;
                    // IsUsed decides both this line and, further down, whether the remaining
                    // external metadata section is written for this input.
                    sb.AppendFormat("\r\nInput uses the external metadata ({0}).", GetYesNoUsedNot(usesExternalMetadata));

                    // Has Side Effects
                    sb.AppendFormat("\r\nHas side effects: {0}", GetYesNo(input.HasSideEffects));

                    // ErrorRowDisposition
                    sb.AppendFormat("\r\nInput's default error row disposition is {0}.", GetDispositionAsString(input.ErrorRowDisposition));

                    // TruncationRowDisposition
                    sb.AppendFormat("\r\nInput's default truncation row disposition is {0}.", GetDispositionAsString(input.TruncationRowDisposition));

                    // List Columns
                    if (input.InputColumnCollection.Count == 0)
                    {
                        // With no input columns, the remaining external metadata section below is
                        // not written either, because it sits inside the branch that lists
                        // columns.
                        sb.Append("\r\nInput has no columns in its InputColumnCollection.");
                    }
                    else
                    {
                        // Define a list to hold IDs from all columns.
                        List<Int32> columnIDs = new List<Int32>();

                        // columnIDs gathers the external column IDs that input columns map to, so
                        // the later pass can tell mapped from unmapped external columns.
                        sb.Append("\r\nInput's Column Collection:");
                        // Each column prints its name and data type, then optional size details,
                        // then its mapped external column if it has one.
                        for (int j = 0; j < input.InputColumnCollection.Count; j++)
                        {
                            // Obtain the current column.
                            IDTSInputColumn100 inputColumn = input.InputColumnCollection[j];

                            // Append column name.
                            sb.AppendFormat("\r\n\r\nColumn: {0} ", inputColumn.Name);

                            // Append data type
                            sb.Append(inputColumn.DataType.ToString());

                            // Only append the length, precision, scale, or codepage if greater than 
                            // 0.
                            if (inputColumn.Length > 0)
                            {
                                // Length, precision and scale are printed only when positive, so a
                                // fixed-size numeric column may show none of them.
                                sb.AppendFormat("\r\nLength is: {0}", inputColumn.Length);
                            }

                            if (inputColumn.Precision > 0)
                            {
                                sb.AppendFormat("\r\nPrecision is: {0}", inputColumn.Precision);
                            }

                            if (inputColumn.Scale > 0)
                            {
                                sb.AppendFormat("\r\nScale is: {0}", inputColumn.Scale);
                            }

                            // A code page of 0 is skipped. Any other value is resolved through
                            // Encoding.GetEncoding so the encoding's name appears beside the
                            // number.
                            if (inputColumn.CodePage != 0)
                            {
                                Encoding encoding = Encoding.GetEncoding(inputColumn.CodePage);
                                sb.AppendFormat("\r\nCode page is: {0} ({1})", encoding.EncodingName, inputColumn.CodePage);
                            }

                            // Empty string to end the list of columns 
                            sb.Append("\r\n");

                            // The column may have association with the external metadata.
                            if (inputColumn.ExternalMetadataColumnID != 0)
                            {
                                // Add the ID to the collection.
                                columnIDs.Add(inputColumn.ExternalMetadataColumnID);

                                // Append header for the external metadata.
                                sb.Append("\r\n[-- External Metadata --]");

                                // Append the external column.
                                AppendExternalMetadataColumn(sb, input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID));
                            }

                            // A blank line separates one column's block from the next.
                            sb.Append("\r\n");
                        }

                        // Lets list out the rest of the external metadata.
                        if (usesExternalMetadata)
                        {
                            // Becomes true when the first unmapped external column is printed.
                            // Example: external IDs 5, 6 and 7 with input columns mapped to 5 and
                            // 7 list only column 6; if all three are mapped, "None." is written
                            // instead.
                            Boolean shown = false;

                            // Append a header row.
                            sb.Append("\r\n---------***- Remaining external metadata -***---------");

                            // Scan over the external metadata.
                            for (int k = 0; k < input.ExternalMetadataColumnCollection.Count; k++)
                            {
                                // The loop walks every external column, including those already
                                // printed under their mapped input columns, and filters them
                                // below.
                                IDTSExternalMetadataColumn100 extCol = input.ExternalMetadataColumnCollection[k];

                                // find a external metadata column that isn't mapped.
                                if (!columnIDs.Contains(extCol.ID))
                                {
                                    // Adds a single blank line before the first unmapped column
                                    // only, not before each one.
                                    if (!shown)
                                    {
                                        shown = true;
                                        sb.Append("\r\n");
                                    }

                                    sb.Append("\r\nExternalColumn");
                                    AppendExternalMetadataColumn(sb, extCol);
                                    sb.Append("\r\n");
                                }
                            }

                            if (!shown)
                            {
                                sb.Append("\r\nNone.");
                            }
                        }
                    }
                }
            }

            // Append blank line for output concatenation.
            sb.Append("\r\n");

            // Scan over all outputs.
            if (metadata.OutputCollection.Count == 0)
            {
                // An empty output collection produces this single line, and the per-output loop is
                // skipped.
                sb.Append("\r\nComponent has no outputs.");
            }
            else
            {
                sb.Append("\r\nOutput Collection:");
                // For each output, the report gives the error-output flag, side effects,
                // synchronous input and exclusion group, then its columns. A SynchronousInputID of
                // 0 prints "None"; otherwise the input with that ID is looked up in
                // InputCollection and its name is printed.
                for (int i = 0; i < metadata.OutputCollection.Count; i++)
                {
                    // Append blank line for output concatenation.
                    sb.Append("\r\n");

                    // Get output
                    IDTSOutput100 output = metadata.OutputCollection[i];

                    sb.AppendFormat("\r\nInput \"{0}\"", output.Name);

                    // Append if the output is an error output.
                    sb.AppendFormat("\r\nIs an error output: {0}", GetYesNo(output.IsErrorOut));

                    // Append if the output has side effects.
                    sb.AppendFormat("\r\nHas side effects: {0}", GetYesNo(output.HasSideEffects));

                    // Lineage
                    sb.AppendFormat("\r\nSynchronous input: {0}", output.SynchronousInputID == 0 ? "None" : metadata.InputCollection.GetObjectByID(output.SynchronousInputID).Name);

                    // Exclusion group.
                    sb.AppendFormat("\r\nExclusion group: {0}", output.ExclusionGroup);

                    // List Columns
                    if (output.OutputColumnCollection.Count == 0)
                    {
                        sb.Append("\r\nOutput has no columns in its InputColumnCollection.");
                    }
                    else
                    {
                        sb.Append("\r\nOutput's Column Collection:");
                        // Output columns are formatted like input columns, with the same
                        // positive-only size rules and nonzero code page check, but without any
                        // external metadata part.
                        for (int j = 0; j < output.OutputColumnCollection.Count; j++)
                        {
                            // Obtain the current column.
                            IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[j];

                            // Append column name.
                            sb.AppendFormat("\r\n\r\nColumn: {0} ", outputColumn.Name);

                            // Append data type
                            sb.Append(outputColumn.DataType.ToString());

                            // Only append the length, precision, scale, or codepage if greater than 
                            // 0.
                            if (outputColumn.Length > 0)
                            {
                                sb.AppendFormat("\r\nLength is: {0}", outputColumn.Length);
                            }

                            if (outputColumn.Precision > 0)
                            {
                                sb.AppendFormat("\r\nPrecision is: {0}", outputColumn.Precision);
                            }

                            if (outputColumn.Scale > 0)
                            {
                                sb.AppendFormat("\r\nScale is: {0}", outputColumn.Scale);
                            }

                            if (outputColumn.CodePage != 0)
                            {
                                Encoding encoding = Encoding.GetEncoding(outputColumn.CodePage);
                                sb.AppendFormat("\r\nCode page is: {0} ({1})", encoding.EncodingName, outputColumn.CodePage);
                            }

                            // Empty string to end the list of columns.
                            sb.Append("\r\n");
                        }
                    }
                }
            }

            // Append blank line for output concatenation.
            sb.Append("\r\n");

            // The trailing line break added just above ends the report.
            return sb.ToString();
        }

        /// <summary>
        /// Maps a flag to "Yes" or "No" for the report's yes/no lines.
        /// </summary>
        private string GetYesNo(Boolean yes)
        {
            if (!yes)
            {
                return "No";
            }
            return "Yes";
        }

        /// <summary>
        /// Maps the external metadata flag to "Used" or "Not Used".
        /// </summary>
        private string GetYesNoUsedNot(Boolean yes)
        {
            if (!yes)
            {
                return "Not Used";
            }
            return "Used";
        }

        /// <summary>
        /// Turns a row disposition into a past-tense word for the report sentences. Any value not
        /// listed returns null, which AppendFormat writes as empty text.
        /// </summary>
        private string GetDispositionAsString(DTSRowDisposition disposition)
        {
            switch (disposition)
            {
                case DTSRowDisposition.RD_FailComponent:
                    return "Failed";
                case DTSRowDisposition.RD_IgnoreFailure:
                    return "Ignored";
                case DTSRowDisposition.RD_NotUsed:
                    return "Not Used";
                case DTSRowDisposition.RD_RedirectRow:
                    return "Redirected";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Writes ": " and the name, followed directly by the data type, then the same
        /// positive-only length, precision and scale and the nonzero code page as columns get, and
        /// finally a line break. Used both under the mapped-column header and after
        /// "ExternalColumn" for unmapped ones.
        /// </summary>
        private void AppendExternalMetadataColumn(StringBuilder sb, IDTSExternalMetadataColumn100 extCol)
        {
            sb.AppendFormat(": {0}", extCol.Name);

            // Append data type
            sb.Append(extCol.DataType.ToString());

            if (extCol.Length > 0)
            {
                sb.AppendFormat("\r\nLength is: {0}", extCol.Length);
            }

            if (extCol.Precision > 0)
            {
                sb.AppendFormat("\r\nPrecision is: {0}", extCol.Precision);
            }

            if (extCol.Scale > 0)
            {
                sb.AppendFormat("\r\nScale is: {0}", extCol.Scale);
            }

            if (extCol.CodePage != 0)
            {
                Encoding encoding = Encoding.GetEncoding(extCol.CodePage);
                sb.AppendFormat("\r\nCode page is: {0} ({1})", encoding.EncodingName, extCol.CodePage);
            }

            sb.Append("\r\n");
        }
    }
}
