/*
 * Shows the differences between the external metadata columns and the source columns as indented,
 * colored text and asks whether to do a smart or a full refresh. The caller assigns Differences,
 * shows the form modally, and reads SmartRefresh once the dialog returns OK. Assigning Differences
 * writes straight into the read-only rich text box: output names, then column names, then one line
 * per changed property.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    using Res = global::Res.Dialogs;

    internal sealed partial class RefreshColsDlg : Form
    {
        public RefreshColsDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigned only in the OK handler, so after Cancel it keeps its default of false; check
        /// DialogResult before reading it.
        /// </summary>
        public bool SmartRefresh;

        private void button_Refresh_Click(object sender, EventArgs e)
        {
            SmartRefresh = radioButton_Smart.Checked;
            // Setting DialogResult on a modal form closes it and makes ShowDialog return OK.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Write-only, and each assignment appends to the text already in the box because
        /// SetDifferences never clears it.
        /// </summary>
        public DiscardableMetadataDiff Differences
        {
            set { SetDifferences(value); }
        }

        private void SetDifferences(DiscardableMetadataDiff metadataDifferences)
        {
            // Both fonts copy the family and size of the current selection font; the bold one adds
            // Bold to whatever style is already set.
            Font fontRegular = new Font(richTextBoxChanges.SelectionFont, richTextBoxChanges.SelectionFont.Style);
            Font fontBold = new Font(richTextBoxChanges.SelectionFont, FontStyle.Bold | richTextBoxChanges.SelectionFont.Style);

            // Any exception thrown while rendering is appended as red text, so whatever was
            // written before the failure stays visible.
            try
            {
                foreach (DiscardableOutputDiff outputDifferences in metadataDifferences.ColumnsCollectionsDifferences)
                {
                    // SelectionFont set at the end of the text applies to text appended after it;
                    // a null output name is written as an empty string.
                    richTextBoxChanges.SelectionFont = fontBold;
                    AppendText(outputDifferences.Name ?? string.Empty, Color.SlateGray);
                    richTextBoxChanges.AppendText(Environment.NewLine);

                    foreach (ColumnMetadataDifference columnDifference in outputDifferences.ColumnsDifferences)
                    {
                        richTextBoxChanges.SelectionFont = fontBold;
                        richTextBoxChanges.AppendText(new string(' ', 5));
                        AppendText(columnDifference.ColumnName, Color.DarkSlateGray);
                        richTextBoxChanges.SelectionFont = fontRegular;
                        richTextBoxChanges.AppendText(Res.ColumnChanges);

                        foreach (var diff in columnDifference.Differences)
                        {
                            AppendLine();

                            richTextBoxChanges.AppendText(new string(' ', 10));
                            richTextBoxChanges.SelectionFont = fontRegular;
                            // Each change reads: PropertyChange plus the difference type in blue,
                            // then From, the old value in dark red, To, and the new value in dark
                            // green.
                            AppendText(Res.PropertyChange + diff.DifferenceType, Color.Blue);
                            richTextBoxChanges.AppendText(Res.From);
                            AppendText(FormatJsonResult(diff.ExistingValue), Color.DarkRed);
                            richTextBoxChanges.AppendText(Res.To);
                            AppendText(FormatJsonResult(diff.NewValue), Color.DarkGreen);
                        }

                        AppendLine();
                    }

                    AppendLine();
                }
            }
            catch (Exception e)
            {
                AppendText(Res.ErrorWhileBuildingTheTree + e.Message, Color.Red);
            }
            finally
            {
                // The fonts are disposed in finally, so this also happens when rendering fails.
                fontRegular.Dispose();
                fontBold.Dispose();
            }
        }

        private void AppendLine()
        {
            richTextBoxChanges.AppendText(Environment.NewLine);
        }

        private void AppendText(string text, Color color)
        {
            // The previous SelectionColor is restored so that only this text is colored and later
            // plain AppendText calls keep the earlier color.
            Color saveColor = richTextBoxChanges.SelectionColor;
            richTextBoxChanges.SelectionColor = color;
            richTextBoxChanges.AppendText(text);
            richTextBoxChanges.SelectionColor = saveColor;
        }

        /// <summary>
        /// Null, or a string that is empty or whitespace, is shown as ValueRemoved; anything else
        /// uses ToString, so 42 becomes "42" and "  " becomes ValueRemoved.
        /// </summary>
        private static string FormatJsonResult(object result)
        {
            if (result == null || result is string && string.IsNullOrWhiteSpace((string)result))
                return Res.ValueRemoved;

            return result.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
