using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Dialog for editing a regular expression: the pattern is tried on a sample text as it is
    /// typed, and OK is refused while the pattern does not parse.
    /// </summary>
    internal sealed class RegularExpressionDlg : Form
    {
        private readonly TextBox textBoxPattern;
        private readonly TextBox textBoxSample;
        private readonly Label labelResult;
        private readonly Button okButton;
        private readonly Button cancelButton;

        public RegularExpressionDlg()
        {
            Text = "Regular Expression";
            ClientSize = new Size(480, 300);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            var labelPattern = new Label { Text = "Expression:", Location = new Point(12, 12), AutoSize = true };
            textBoxPattern = new TextBox { Name = "textBoxPattern", Location = new Point(12, 30), Size = new Size(456, 20), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            var labelSample = new Label { Text = "Sample text:", Location = new Point(12, 60), AutoSize = true };
            textBoxSample = new TextBox { Name = "textBoxSample", Location = new Point(12, 78), Size = new Size(456, 120), Multiline = true, ScrollBars = ScrollBars.Vertical, Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            labelResult = new Label { Name = "labelResult", Location = new Point(12, 206), Size = new Size(456, 48), Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            okButton = new Button { Name = "okButton", Text = "OK", Location = new Point(312, 264), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            cancelButton = new Button { Name = "cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(393, 264), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };

            textBoxPattern.TextChanged += delegate { ShowMatches(); };
            textBoxSample.TextChanged += delegate { ShowMatches(); };
            okButton.Click += OnOK;

            Controls.AddRange(new Control[] { labelPattern, textBoxPattern, labelSample, textBoxSample, labelResult, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// The expression edited; null is shown as an empty pattern.
        /// </summary>
        public string TextResult
        {
            get { return textBoxPattern.Text; }
            set { textBoxPattern.Text = value ?? string.Empty; }
        }

        private void ShowMatches()
        {
            string error;
            Regex regex = TryParse(out error);
            if (regex == null)
            {
                labelResult.ForeColor = Color.DarkRed;
                labelResult.Text = error;
                return;
            }

            labelResult.ForeColor = SystemColors.ControlText;
            MatchCollection matches = regex.Matches(textBoxSample.Text);
            labelResult.Text = matches.Count == 0
                ? "No match."
                : matches.Count + " match(es); first: \"" + matches[0].Value + "\"";
        }

        private Regex TryParse(out string error)
        {
            error = null;
            try
            {
                return new Regex(textBoxPattern.Text);
            }
            catch (ArgumentException ex)
            {
                error = ex.Message;
                return null;
            }
        }

        private void OnOK(object sender, EventArgs e)
        {
            string error;
            if (TryParse(out error) == null)
            {
                MessageBox.Show(this, error, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textBoxPattern.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
