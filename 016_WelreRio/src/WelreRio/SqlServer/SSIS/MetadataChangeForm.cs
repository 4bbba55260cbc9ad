/*
 * Shows a modal dialog that reports column metadata differences between external metadata and the
 * columns the component already holds. Show queues a delegate on the owner's thread that builds
 * the form, writes a colored summary of every difference into the upper rich text box and fills
 * the combo box with difference names sorted by name. Setting the first selection fires the
 * selection handler, which looks the chosen difference up in m_diffs and rebuilds the lower text
 * box with per-column details. The Append helpers write into whichever rich text box is given,
 * changing selection font or color only for the text they add.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Read-only dialog whose only input is the list of differences passed to Show; it makes no
    /// change to the differences it shows.
    /// </summary>
    public class MetadataChangeForm : Form
    {
        /// <summary>
        /// Shows form with info about what has changed in connection manager metadata.
        /// </summary>
        /// <param name="diffs">Mismatched column collections</param>
        /// <param name="owner">Form owner</param>
        internal static void Show(System.Collections.Generic.List<ColumnsContainerDifference> diffs, Form owner)
        {
            // A modal form whose DialogResult is set to anything other than None closes, so an OK
            // result is cleared while the child dialog is shown and put back afterwards.
            var lastResult = owner.DialogResult;

            if (lastResult == DialogResult.OK)
                owner.DialogResult = DialogResult.None;

            var asyncResult = owner.BeginInvoke((MethodInvoker)delegate
            {
                var form = new MetadataChangeForm(diffs);

                form.KickStart(diffs);

                foreach (var diff in diffs.OrderBy(d => d.Name))
                    form.metadataListBox.Items.Add(diff.Name);

                // Setting the index raises SelectedIndexChanged, which fills the details box, so
                // diffs must hold at least one entry or this line throws.
                form.metadataListBox.SelectedIndex = 0;

                // With a single difference there is nothing to choose, so the combo box is
                // disabled.
                if (diffs.Count == 1)
                    form.metadataListBox.Enabled = false;

                // Fewer than five differences need less summary space; for example, two
                // differences make the dialog 400 pixels tall.
                if (diffs.Count < 5)
                    form.Height = 400;

                form.CenterToParent();
                form.ShowDialog(owner);

                // Restores the owner's OK result that was cleared above, so the owner can close
                // with OK as it was about to.
                if (lastResult == DialogResult.OK)
                    owner.DialogResult = DialogResult.OK;
            });

            ((System.Threading.ManualResetEvent)asyncResult.AsyncWaitHandle).Set();
            owner.EndInvoke(asyncResult);
        }

        /// <summary>
        /// Kept so the selection handler can find the difference that matches the selected name.
        /// </summary>
        private List<ColumnsContainerDifference> m_diffs;
        private System.ComponentModel.IContainer components;

        internal MetadataChangeForm(List<ColumnsContainerDifference> diffs)
        {
            m_diffs = diffs;
            this.InitializeComponent();

            // Grows or shrinks the borderless summary box to fit its text, plus 5 pixels, as text
            // is appended.
            descTextBox.ContentsResized += (o, a) =>
            {
                ((RichTextBox)o).Height = a.NewRectangle.Height + 5;
            };

            // Subscribed after InitializeComponent so the handler runs only once the controls
            // exist and the list is being filled by Show.
            this.metadataListBox.SelectedIndexChanged += OnMetadataListSelectedIndexChanged;
        }

        /// <summary>
        /// Writes the summary: a heading two points larger in blue, a blank line, then one line per
        /// difference, grouped as Modified, Added, Removed and sorted by name within each group.
        /// </summary>
        private void KickStart(List<ColumnsContainerDifference> diffs)
        {
            var f1 = this.descTextBox.SelectionFont;

            using (var f2 = new Font(f1, f1.Style))
            using (var f3 = new Font(f1.FontFamily, f1.Size + 2, f1.Style))
            {
                this.descTextBox.SelectionFont = f3;
                this.AppendText(Res.Messages.MetadataChangeFormExternalMetadataInfoDetected, this.descTextBox, Color.DodgerBlue);

                this.descTextBox.SelectionFont = f2;

                this.AppendText(this.descTextBox);
                this.AppendText(this.descTextBox);

                // This array fixes the group order in the summary; a change type missing from it
                // would not be listed.
                var changeTypes = new ColumnsContainerDifference.ChangeType[] { ColumnsContainerDifference.ChangeType.Modified, ColumnsContainerDifference.ChangeType.Added, ColumnsContainerDifference.ChangeType.Removed };
                for (int p = 0; p < changeTypes.Length; p++)
                {
                    var type = changeTypes[p];

                    foreach (var diff in diffs.Where(d => d.Change == type).OrderBy(d => d.Name))
                    {
                        this.AppendMetadata(diff);
                        this.AppendText(this.descTextBox);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one summary line: a quote, the change word for the container, its name in medium
        /// blue, then a count phrase for each non-empty column list.
        /// </summary>
        private void AppendMetadata(ColumnsContainerDifference diff)
        {
            this.descTextBox.AppendText("\"");

            switch (diff.Change)
            {
                case ColumnsContainerDifference.ChangeType.Added:
                    this.descTextBox.AppendText(Res.Messages.MetadataChangeFormAdded);
                    break;
                case ColumnsContainerDifference.ChangeType.Removed:
                    this.descTextBox.AppendText(Res.Messages.MetadataChangeFormRemoved);
                    break;
                case ColumnsContainerDifference.ChangeType.Modified:
                    this.descTextBox.AppendText(Res.Messages.MetadataChangeFormModified);
                    break;
            }

            AppendText(diff.Name, this.descTextBox, Color.MediumBlue);

            this.descTextBox.AppendText(Res.Messages.MetadataChangeFormColumnsMetadataHas);
            this.AppendCountText(diff.ModifiedColumns.Count, Res.Messages.MetadataChangeFormChanged);
            this.AppendCountText(diff.AddedColumns.Count, Res.Messages.MetadataChangeFormAddedCaps);
            this.AppendCountText(diff.RemovedColumns.Count, Res.Messages.MetadataChangeFormRemovedCaps);
        }

        /// <summary>
        /// Writes one detail line per added or removed column: bold quoted name, then its data
        /// type, with length, precision and scale only when above zero and encoding only when the
        /// code page is not zero.
        /// </summary>
        private void AppendColums(List<RefreshColumn> columns, Font regularFont, Font boldFont)
        {
            foreach (var column in columns)
            {
                this.detailsTextBox.SelectionFont = boldFont;
                this.detailsTextBox.AppendText("\"");
                this.detailsTextBox.AppendText(column.Name);
                this.detailsTextBox.SelectionFont = regularFont;
                this.detailsTextBox.AppendText(Res.Messages.MetadataChangeFormDataType);
                this.detailsTextBox.AppendText(column.DataType.ToString());

                if (column.Length > 0)
                    this.detailsTextBox.AppendText(string.Format(Res.Messages.MetadataChangeFormLength, column.Length));

                if (column.Precision > 0)
                    this.detailsTextBox.AppendText(string.Format(Res.Messages.MetadataChangeFormPrecision, column.Precision));

                if (column.Scale > 0)
                    this.detailsTextBox.AppendText(string.Format(Res.Messages.MetadataChangeFormScale, column.Scale));

                if (column.CodePage != 0)
                {
                    // Encoding.GetEncoding throws for a code page the runtime does not know, which
                    // would stop the details from being written.
                    var encoding = Encoding.GetEncoding(column.CodePage);
                    this.detailsTextBox.AppendText(string.Format(Res.Messages.MetadataChangeFormEncoding, encoding.EncodingName, column.CodePage));
                }

                this.detailsTextBox.AppendText(Res.Messages.MetadataChangeGeneralDifferenceCloseBracket);
                this.AppendText(this.detailsTextBox);
            }
        }

        /// <summary>
        /// Writes each modified column in bold followed by one indented line per changed property:
        /// property name in blue, old value in dark red, new value in dark green.
        /// </summary>
        private void AppendColumns(ColumnsContainerDifference diff, Font regularFont, Font boldFont)
        {
            foreach (var col in diff.ModifiedColumns)
            {
                this.detailsTextBox.SelectionFont = boldFont;
                this.detailsTextBox.AppendText("\"");
                this.detailsTextBox.AppendText(col.ColumnName);
                this.detailsTextBox.SelectionFont = regularFont;
                this.detailsTextBox.AppendText(Res.Messages.MetdataChangeHasBeenChanged);

                foreach (var change in col.Differences)
                {
                    this.AppendText(this.detailsTextBox);
                    // Ten spaces indent each property change under its column name.
                    this.detailsTextBox.AppendText(new string(' ', 10));
                    this.detailsTextBox.SelectionFont = regularFont;
                    this.AppendText(Res.Messages.MetadataDifferenceColumnProperty + change.DifferenceType, this.detailsTextBox, Color.Blue);

                    this.detailsTextBox.AppendText(Res.Messages.MetadataDifferenceColumnOldValuePart);
                    this.AppendText(ValueText(change.ExistingValue), this.detailsTextBox, Color.DarkRed);

                    this.detailsTextBox.AppendText(Res.Messages.MetadataDifferenceColumnNewValuePart);
                    this.AppendText(ValueText(change.NewValue), this.detailsTextBox, Color.DarkGreen);
                }

                this.AppendText(this.detailsTextBox);
            }
        }

        /// <summary>
        /// Appends a line break; used as a separator between entries in both text boxes.
        /// </summary>
        private void AppendText(RichTextBox textBox)
        {
            textBox.AppendText(Environment.NewLine);
        }

        /// <summary>
        /// Saves and restores the selection color so only this text is colored and later plain
        /// appends keep the earlier color.
        /// </summary>
        private void AppendText(string text, RichTextBox textBox, Color color)
        {
            var lastColor = textBox.SelectionColor;
            textBox.SelectionColor = color;
            textBox.AppendText(text);
            textBox.SelectionColor = lastColor;
        }

        /// <summary>
        /// Null, empty or whitespace-only strings all show the same placeholder text; for example,
        /// "  " shows the placeholder while the number 0 shows "0".
        /// </summary>
        private static string ValueText(object value)
        {
            if (value == null || value is string && string.IsNullOrWhiteSpace((string)value))
                return Res.Messages.MetadataChangeGeneralDifferenceValueNull;
            return value.ToString();
        }

        /// <summary>
        /// Rebuilds the details box from scratch for the selected difference, writing a heading one
        /// point larger before each non-empty section: modified, added, then removed columns.
        /// </summary>
        private void OnMetadataListSelectedIndexChanged(object sender, EventArgs e)
        {
            this.detailsTextBox.Clear();
            var f1 = this.detailsTextBox.SelectionFont;

            using (var f2 = new Font(f1, f1.Style))
            using (var f3 = new Font(f1, FontStyle.Bold | f1.Style))
            using (var f4 = new Font(f1.FontFamily, f1.Size + 1, f1.Style))
            {
                // Single requires names in m_diffs to be unique; a duplicate or missing name
                // throws here.
                var diff = m_diffs.Single(d => d.Name == (string)this.metadataListBox.SelectedItem);

                if (diff.ModifiedColumns.Count > 0)
                {
                    this.detailsTextBox.SelectionFont = f4;
                    this.detailsTextBox.AppendText(Res.Messages.MetadataChangeGeneralDifferenceModifiedColumns);
                    this.AppendColumns(diff, f2, f3);
                }

                if (diff.AddedColumns.Count > 0)
                {
                    this.detailsTextBox.SelectionFont = f4;
                    this.detailsTextBox.AppendText(Res.Messages.MetadataChangeGeneralDifferenceAddedColumns);
                    this.AppendColums(diff.AddedColumns, f2, f3);
                }

                if (diff.RemovedColumns.Count > 0)
                {
                    this.detailsTextBox.SelectionFont = f4;
                    this.detailsTextBox.AppendText(Res.Messages.MetadataChangeGeneralDifferenceRemovedColumns);
                    this.AppendColums(diff.RemovedColumns, f2, f3);
                }
            }
        }

        /// <summary>
        /// Disposes designer-created components together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the summary box, a separator line, the label with the combo box, and the
        /// details box in a table panel; the OK button is both accept and cancel button, so Enter
        /// and Escape both close with OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.okButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.line = new System.Windows.Forms.Label();
            this.descTextBox = new System.Windows.Forms.RichTextBox();
            this.metadataListBox = new System.Windows.Forms.ComboBox();
            this.detailsTextBox = new System.Windows.Forms.RichTextBox();
            this.metadataLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(559, 516);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = global::WelreRio.SqlServer.SSIS.Res.Messages.GeneralControlsOk;
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.line, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.descTextBox, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.metadataListBox, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.detailsTextBox, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.metadataLabel, 0, 2);
            this.tableLayoutPanel.Location = new System.Drawing.Point(13, 13);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(621, 495);
            this.tableLayoutPanel.TabIndex = 4;
            // 
            // line
            // 
            this.line.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.line.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tableLayoutPanel.SetColumnSpan(this.line, 2);
            this.line.Location = new System.Drawing.Point(0, 215);
            this.line.Margin = new System.Windows.Forms.Padding(0);
            this.line.Name = "line";
            this.line.Size = new System.Drawing.Size(621, 2);
            this.line.TabIndex = 4;
            // 
            // descTextBox
            // 
            this.descTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.descTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.descTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tableLayoutPanel.SetColumnSpan(this.descTextBox, 2);
            this.descTextBox.Location = new System.Drawing.Point(3, 3);
            this.descTextBox.Name = "descTextBox";
            this.descTextBox.Size = new System.Drawing.Size(615, 209);
            this.descTextBox.TabIndex = 0;
            this.descTextBox.Text = "";
            // 
            // metadataListBox
            // 
            this.metadataListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.metadataListBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.metadataListBox.FormattingEnabled = true;
            this.metadataListBox.Location = new System.Drawing.Point(109, 227);
            this.metadataListBox.Margin = new System.Windows.Forms.Padding(3, 10, 3, 10);
            this.metadataListBox.Name = "metadataListBox";
            this.metadataListBox.Size = new System.Drawing.Size(509, 21);
            this.metadataListBox.TabIndex = 1;
            // 
            // detailsTextBox
            // 
            this.detailsTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.detailsTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tableLayoutPanel.SetColumnSpan(this.detailsTextBox, 2);
            this.detailsTextBox.Location = new System.Drawing.Point(3, 261);
            this.detailsTextBox.Name = "detailsTextBox";
            this.detailsTextBox.Size = new System.Drawing.Size(615, 231);
            this.detailsTextBox.TabIndex = 2;
            this.detailsTextBox.Text = "";
            // 
            // metadataLabel
            // 
            this.metadataLabel.AutoSize = true;
            this.metadataLabel.Location = new System.Drawing.Point(3, 231);
            this.metadataLabel.Margin = new System.Windows.Forms.Padding(3, 14, 0, 0);
            this.metadataLabel.Name = "metadataLabel";
            this.metadataLabel.Size = new System.Drawing.Size(103, 13);
            this.metadataLabel.TabIndex = 3;
            this.metadataLabel.Text = global::WelreRio.SqlServer.SSIS.Res.Messages.MetadataChangeFormMetadataIs;
            // 
            // MetadataChangeForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.okButton;
            this.ClientSize = new System.Drawing.Size(646, 551);
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.okButton);
            this.MinimumSize = new System.Drawing.Size(400, 300);
            this.Name = "MetadataChangeForm";
            this.ShowIcon = false;
            this.Text = global::WelreRio.SqlServer.SSIS.Res.Messages.MetadataChangeFormConnectionManagerMetadataHasChanged;
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Adds a count phrase only for a positive count; for example, a count of 3 formats the
        /// countText and 3 into the message, while 0 adds nothing.
        /// </summary>
        private void AppendCountText(int count, string countText)
        {
            if (count > 0)
                this.descTextBox.AppendText(string.Format(Res.Messages.MetadataChangeFormColumnsHaveHaveBeen, countText, count));
        }

        /// <summary>
        /// True when the difference's name equals the text of the selected combo box item, the same
        /// test used in the selection handler.
        /// </summary>
        private bool IsSelected(ColumnsContainerDifference d)
        {
            return d.Name == (string)this.metadataListBox.SelectedItem;
        }

        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.RichTextBox descTextBox;
        private System.Windows.Forms.ComboBox metadataListBox;
        private System.Windows.Forms.RichTextBox detailsTextBox;
        private System.Windows.Forms.Label metadataLabel;
        private System.Windows.Forms.Label line;
    }
}
