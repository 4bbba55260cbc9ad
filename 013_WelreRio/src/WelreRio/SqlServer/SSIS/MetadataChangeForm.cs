/*
 * Shows a modal dialog that summarises how the column metadata of data flow components changed,
 * from a list of ColumnsContainerDifference objects. Show builds the form on the owner's UI
 * thread. It writes a coloured summary of every changed component into the upper rich text box and
 * fills the combo box with the component names in alphabetical order. Selecting a name runs
 * ComponentList_SelectedIndexChanged, which rewrites the lower box with that component's modified,
 * added and removed columns. The private print helpers set the selection font and colour before
 * each append, so only the new text takes that format.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    using Res = global::Res.Dialogs;

    public class MetadataChangeForm : Form
    {
        /// <summary>
        /// The list passed to the constructor; the combo box handler looks up the selected
        /// component here by name.
        /// </summary>
        private List<ColumnsContainerDifference> _differences;

        private IContainer components;
        private Button okButton;
        private TableLayoutPanel layoutPanel;
        private RichTextBox descriptionBox;
        private ComboBox componentList;
        private RichTextBox resultBox;
        private Label componentLabel;
        private Label separatorLabel;

        internal MetadataChangeForm(List<ColumnsContainerDifference> differences)
        {
            _differences = differences;

            InitializeComponent();

            // Resizes the borderless description box to fit its text plus 5 pixels, so the
            // separator and combo box sit directly under the summary instead of below a fixed
            // 209-pixel box.
            descriptionBox.ContentsResized += (sender, e) => ((RichTextBox)sender).Height = e.NewRectangle.Height + 5;

            // Subscribed after InitializeComponent, so the handler is in place before Show sets
            // the first selection.
            componentList.SelectedIndexChanged += ComponentList_SelectedIndexChanged;
        }

        /// <summary>
        /// Shows the dialog over owner and restores owner's OK result afterwards. Setting
        /// DialogResult on a modally shown form closes it, so an OK already set is cleared to None
        /// first and the owner stays open while this dialog is up. Once the dialog closes, OK is
        /// set again, so the owner finishes closing with the result it had.
        /// </summary>
        internal static void Show(List<ColumnsContainerDifference> diffs, Form owner)
        {
            var res = owner.DialogResult;

            if (res == DialogResult.OK)
                owner.DialogResult = DialogResult.None;

            // The dialog is built and shown inside a delegate queued to the owner's thread, so its
            // controls are created on the thread that owns the owner window.
            var asyncResult = owner.BeginInvoke(new MethodInvoker(() =>
                                                {
                                                    var form = new MetadataChangeForm(diffs);

                                                    form._printModifiedDescription(diffs);

                                                    // Names are added in sorted order, so index 0 below
                                                    // is the alphabetically first component.
                                                    foreach (var comp in diffs.OrderBy(d => d.Name))
                                                        form.componentList.Items.Add(comp.Name);
                                                    // Setting the index raises SelectedIndexChanged,
                                                    // which fills the result box for that first
                                                    // component. With an empty list this line throws, so
                                                    // at least one difference is required.
                                                    form.componentList.SelectedIndex = 0;

                                                    // With a single component there is nothing to
                                                    // choose, so the list is shown but disabled.
                                                    if (diffs.Count == 1)
                                                            form.componentList.Enabled = false;

                                                    // With fewer than five components the summary is
                                                    // short, so the form's total height is set to 400
                                                    // pixels instead of its designed 551-pixel client
                                                    // height.
                                                    if (diffs.Count < 5)
                                                        form.Height = 400;

                                                    form.CenterToParent();

                                                    form.ShowDialog(owner);

                                                    if (res == DialogResult.OK)
                                                        owner.DialogResult = DialogResult.OK;
                                                }));
            ((ManualResetEvent)asyncResult.AsyncWaitHandle).Set();
            owner.EndInvoke(asyncResult);
        }

        /// <summary>
        /// Writes the summary: a larger blue heading, a blank line, then one bullet line per
        /// component. Components are grouped Modified, then Added, then Removed, and sorted by name
        /// within each group. For example, A (Added), B (Modified) and C (Modified) print in the
        /// order B, C, A.
        /// </summary>
        private void _printModifiedDescription(List<ColumnsContainerDifference> diffs)
        {
            var defaultFont = descriptionBox.SelectionFont;

            // Both fonts derive from the box's current selection font, and the heading font is 2
            // points larger.
            using (var regularFont = new Font(defaultFont, defaultFont.Style))
            using (var headerFont = new Font(defaultFont.FontFamily, defaultFont.Size + 2, defaultFont.Style))
            {
                descriptionBox.SelectionFont = headerFont;
                _print(Res.MetadataChangeFormInfoPre, descriptionBox, Color.DodgerBlue);
                descriptionBox.SelectionFont = regularFont;
                _printNewLine(descriptionBox);
                _printNewLine(descriptionBox);

                var changes = new[]
                              {
                                  ColumnsContainerDifference.ChangeType.Modified,
                                  ColumnsContainerDifference.ChangeType.Added,
                                  ColumnsContainerDifference.ChangeType.Removed
                              };

                foreach (var change in changes)
                    foreach (var comp in diffs.Where(d => d.Change == change).OrderBy(d => d.Name))
                    {
                        _printComponentDiffDescriptionLine(comp);
                        _printNewLine(descriptionBox);
                    }
            }
        }

        /// <summary>
        /// Builds one bullet line: a verb for the component's change, its name in medium blue, then
        /// a count for each non-empty kind of column change.
        /// </summary>
        private void _printComponentDiffDescriptionLine(ColumnsContainerDifference diff)
        {
            descriptionBox.AppendText(Res.GeneralBullet);

            switch (diff.Change)
            {
                case ColumnsContainerDifference.ChangeType.Added:
                    descriptionBox.AppendText(Res.MetadataChangeFormComponentAdd);
                    break;
                case ColumnsContainerDifference.ChangeType.Removed:
                    descriptionBox.AppendText(Res.MetadataChangeFormComponentRemove);
                    break;
                case ColumnsContainerDifference.ChangeType.Modified:
                    descriptionBox.AppendText(Res.MetadataChangeFormComponentModify);
                    break;
            }

            _print(diff.Name, descriptionBox, Color.MediumBlue);
            descriptionBox.AppendText(Res.MetadataChangeFormComponentDiffColumns);

            _printComponentDiffColumnsCountInDescr(diff.ModifiedColumns.Count, Res.MetadataChangeFormComponentDiffColumnsModified);
            _printComponentDiffColumnsCountInDescr(diff.AddedColumns.Count, Res.MetadataChangeFormComponentDiffColumnsAdded);
            _printComponentDiffColumnsCountInDescr(diff.RemovedColumns.Count, Res.MetadataChangeFormComponentDiffColumnsRemoved);
        }

        /// <summary>
        /// Zero counts are skipped. A component with 2 modified, 0 added and 1 removed column gets
        /// two count fragments and no "added" one.
        /// </summary>
        private void _printComponentDiffColumnsCountInDescr(int count, string label)
        {
            if (count > 0)
                descriptionBox.AppendText(string.Format(Res.MetadataChangeFormComponentDiffColumn, label, count));
        }

        /// <summary>
        /// Lists added or removed columns: the name in bold, then the data type and only the
        /// attributes that are set. Length, precision and scale appear only when positive, and the
        /// encoding only when the code page is non-zero. A column with length 50, precision 0,
        /// scale 0 and code page 1252 shows its type, the length and the 1252 encoding name, then
        /// the closing parenthesis. GetEncoding throws for a code page the runtime does not
        /// support.
        /// </summary>
        private void _printColumnMetadataDiff(List<RefreshColumn> columns, Font regularFont, Font boldFont)
        {
            foreach (var column in columns)
            {
                resultBox.SelectionFont = boldFont;
                resultBox.AppendText(Res.GeneralBullet);
                resultBox.AppendText(column.Name);

                resultBox.SelectionFont = regularFont;
                resultBox.AppendText(Res.MetadataChangeFormColumnPrefix);
                resultBox.AppendText(column.DataType.ToString());
                if (column.Length > 0)
                    resultBox.AppendText(string.Format(Res.MetadataChangeFormColumnLength, column.Length));
                if (column.Precision > 0)
                    resultBox.AppendText(string.Format(Res.MetadataChangeFormColumnPercision, column.Precision));
                if (column.Scale > 0)
                    resultBox.AppendText(string.Format(Res.MetadataChangeFormColumnScale, column.Scale));
                if (column.CodePage != 0)
                {
                    var encoding = Encoding.GetEncoding(column.CodePage);
                    resultBox.AppendText(string.Format(Res.MetadataChangeFormColumnEncoding, encoding.EncodingName, column.CodePage));
                }

                resultBox.AppendText(Res.GeneralParenRight);
                _printNewLine(resultBox);
            }
        }

        /// <summary>
        /// Lists modified columns: the name in bold, then each changed property on its own line,
        /// indented ten spaces. Each line shows the difference type in blue, the old value in dark
        /// red, an arrow and the new value in dark green.
        /// </summary>
        private void _printColumnMetadataDiff(ColumnsContainerDifference diff, Font regularFont, Font boldFont)
        {
            foreach (var modifiedColumn in diff.ModifiedColumns)
            {
                resultBox.SelectionFont = boldFont;
                resultBox.AppendText(Res.GeneralBullet);
                resultBox.AppendText(modifiedColumn.ColumnName);

                resultBox.SelectionFont = regularFont;
                resultBox.AppendText(Res.MetadataChangeFormColumnDiffHeader);

                foreach (var columnDiff in modifiedColumn.Differences)
                {
                    _printNewLine(resultBox);
                    resultBox.AppendText(new string(' ', 10));

                    resultBox.SelectionFont = regularFont;
                    _print($"{columnDiff.DifferenceType}:", resultBox, Color.Blue);

                    resultBox.AppendText(Res.GeneralSpace);
                    _print(_stringOrNull(columnDiff.ExistingValue), resultBox, Color.DarkRed);
                    resultBox.AppendText(Res.MetadataChangeFormColumnDiffArrow);
                    _print(_stringOrNull(columnDiff.NewValue), resultBox, Color.DarkGreen);
                }
                // Ends the last difference line so the next column starts on a new line.
                _printNewLine(resultBox);
            }
        }

        private void _printNewLine(RichTextBox textBox)
        {
            textBox.AppendText(Environment.NewLine);
        }

        /// <summary>
        /// Applies the colour only to the appended text and then restores the previous colour, so
        /// later plain AppendText calls keep the box's normal colour.
        /// </summary>
        private void _print(string text, RichTextBox textBox, Color color)
        {
            var originalColor = textBox.SelectionColor;

            textBox.SelectionColor = color;
            textBox.AppendText(text);
            textBox.SelectionColor = originalColor;
        }

        /// <summary>
        /// Null and whitespace-only strings print as the shared empty-value text; every other value
        /// prints through ToString, so the integer 0 prints as 0.
        /// </summary>
        private static string _stringOrNull(object val)
        {
            if (val == null || val is string && string.IsNullOrWhiteSpace((string)val))
                return Res.GeneralEmpty;

            return val.ToString();
        }

        /// <summary>
        /// Redraws the lower box for the chosen component. It clears the box, then writes a heading
        /// and entries only for each non-empty kind of change, in the order modified, added,
        /// removed.
        /// </summary>
        private void ComponentList_SelectedIndexChanged(object sender, EventArgs e)
        {
            resultBox.Clear();
            var defaultFont = resultBox.SelectionFont;

            using (var regularFont = new Font(defaultFont, defaultFont.Style))
            using (var boldFont = new Font(defaultFont, FontStyle.Bold | defaultFont.Style))
            using (var headerFont = new Font(defaultFont.FontFamily, defaultFont.Size + 1, defaultFont.Style))
            {
                // Single requires exactly one difference with the selected name, so duplicate
                // component names among the differences would throw here.
                var choice = _differences.Single(d => d.Name == (string)componentList.SelectedItem);

                if (choice.ModifiedColumns.Count > 0)
                {
                    resultBox.SelectionFont = headerFont;
                    resultBox.AppendText(Res.MetadataChangeFormModColumnsHeader);
                    _printColumnMetadataDiff(choice, regularFont, boldFont);
                }

                if (choice.AddedColumns.Count > 0)
                {
                    resultBox.SelectionFont = headerFont;
                    resultBox.AppendText(Res.MetadataChangeFormAddedColumnsHeader);
                    _printColumnMetadataDiff(choice.AddedColumns, regularFont, boldFont);
                }

                if (choice.RemovedColumns.Count > 0)
                {
                    resultBox.SelectionFont = headerFont;
                    resultBox.AppendText(Res.MetadataChangeFormRemovedColumnsHeader);
                    _printColumnMetadataDiff(choice.RemovedColumns, regularFont, boldFont);
                }
            }
        }

        /// <summary>
        /// Releases anything registered in components; the base class disposes the child controls
        /// through the form's Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays the controls out in a table. The summary box spans both columns of row 0, a 2-pixel
        /// sunken label forms a separator in row 1, the label and combo box share row 2, and the
        /// result box spans row 3. The OK button is both the accept and the cancel button, so Enter
        /// and Escape both close the dialog with OK.
        /// </summary>
        private void InitializeComponent()
        {
            okButton = new Button();
            layoutPanel = new TableLayoutPanel();
            separatorLabel = new Label();
            descriptionBox = new RichTextBox();
            componentList = new ComboBox();
            resultBox = new RichTextBox();
            componentLabel = new Label();
            layoutPanel.SuspendLayout();
            SuspendLayout();

            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(559, 516);
            okButton.Name = nameof(okButton);
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 3;
            okButton.Text = "";
            okButton.UseVisualStyleBackColor = true;

            layoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            layoutPanel.ColumnCount = 2;
            layoutPanel.ColumnStyles.Add(new ColumnStyle());
            layoutPanel.ColumnStyles.Add(new ColumnStyle());
            layoutPanel.Controls.Add(separatorLabel, 0, 1);
            layoutPanel.Controls.Add(descriptionBox, 0, 0);
            layoutPanel.Controls.Add(componentList, 1, 2);
            layoutPanel.Controls.Add(resultBox, 0, 3);
            layoutPanel.Controls.Add(componentLabel, 0, 2);
            layoutPanel.Location = new Point(13, 13);
            layoutPanel.Name = nameof(layoutPanel);
            layoutPanel.RowCount = 3;
            layoutPanel.RowStyles.Add(new RowStyle());
            layoutPanel.RowStyles.Add(new RowStyle());
            layoutPanel.RowStyles.Add(new RowStyle());
            layoutPanel.RowStyles.Add(new RowStyle());
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            layoutPanel.Size = new Size(621, 495);
            layoutPanel.TabIndex = 4;

            separatorLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            separatorLabel.BorderStyle = BorderStyle.Fixed3D;
            layoutPanel.SetColumnSpan(separatorLabel, 2);
            separatorLabel.Location = new Point(0, 215);
            separatorLabel.Margin = new Padding(0);
            separatorLabel.Name = nameof(separatorLabel);
            separatorLabel.Size = new Size(621, 2);
            separatorLabel.TabIndex = 4;

            descriptionBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            descriptionBox.BackColor = SystemColors.Control;
            descriptionBox.BorderStyle = BorderStyle.None;
            layoutPanel.SetColumnSpan(descriptionBox, 2);
            descriptionBox.Location = new Point(3, 3);
            descriptionBox.Name = nameof(descriptionBox);
            descriptionBox.Size = new Size(615, 209);
            descriptionBox.TabIndex = 0;
            descriptionBox.Text = string.Empty;

            componentList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            componentList.DropDownStyle = ComboBoxStyle.DropDownList;
            componentList.FormattingEnabled = true;
            componentList.Location = new Point(109, 227);
            componentList.Margin = new Padding(3, 10, 3, 10);
            componentList.Name = nameof(componentList);
            componentList.Size = new Size(509, 21);
            componentList.TabIndex = 1;

            resultBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            resultBox.BorderStyle = BorderStyle.None;
            layoutPanel.SetColumnSpan(resultBox, 2);
            resultBox.Location = new Point(3, 261);
            resultBox.Name = nameof(resultBox);
            resultBox.Size = new Size(615, 231);
            resultBox.TabIndex = 2;
            resultBox.Text = string.Empty;

            componentLabel.AutoSize = true;
            componentLabel.Location = new Point(3, 231);
            componentLabel.Margin = new Padding(3, 14, 0, 0);
            componentLabel.Name = nameof(componentLabel);
            componentLabel.Size = new Size(103, 13);
            componentLabel.TabIndex = 3;
            componentLabel.Text = "";

            AcceptButton = okButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = okButton;
            ClientSize = new Size(646, 551);
            Controls.Add(layoutPanel);
            Controls.Add(okButton);
            MinimumSize = new Size(400, 300);
            Name = nameof(MetadataChangeForm);
            ShowIcon = false;
            Text = "";
            layoutPanel.ResumeLayout(false);
            layoutPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
