using System.Drawing;
using System.Windows.Forms;
using WelreRio.Sas.Excel.Properties;

namespace WelreRio.Sas.Excel.Screens
{
    /// <summary>
    /// A dialog of settings: OK stores what it shows.
    /// </summary>
    abstract class OptionsForm : Form
    {
        private int top = 12;

        protected OptionsForm(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(380, 40);
        }

        protected CheckBox AddCheckBox(string name, string text, bool value)
        {
            CheckBox box = new CheckBox { Name = name, Text = text, Checked = value, Location = new Point(12, top), AutoSize = true };
            Controls.Add(box);
            top += 30;
            return box;
        }

        protected TextBox AddTextBox(string name, string label, string value)
        {
            Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), AutoSize = true });
            TextBox box = new TextBox { Name = name, Text = value, Location = new Point(150, top), Width = 218 };
            Controls.Add(box);
            top += 30;
            return box;
        }

        protected NumericUpDown AddNumber(string name, string label, int value)
        {
            Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), AutoSize = true });
            NumericUpDown box = new NumericUpDown { Name = name, Minimum = 1, Maximum = 1048576, Value = value, Location = new Point(150, top), Width = 100 };
            Controls.Add(box);
            top += 30;
            return box;
        }

        /// <summary>
        /// Adds the OK and Cancel buttons below the fields.
        /// </summary>
        protected void AddButtons()
        {
            Button ok = new Button { Name = "ok", Text = "OK", Location = new Point(212, top + 6) };
            Button cancel = new Button { Name = "cancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(293, top + 6) };
            ok.Click += (sender, e) =>
            {
                Store();
                Settings.Default.Save();
                DialogResult = DialogResult.OK;
            };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(380, top + 40);
        }

        /// <summary>
        /// Puts the fields' values into the settings.
        /// </summary>
        protected abstract void Store();
    }

    /// <summary>
    /// How the active sheet is saved as a dataset.
    /// </summary>
    class SaveOptions : OptionsForm
    {
        private readonly CheckBox headers;
        private readonly NumericUpDown rowsToScan;

        public SaveOptions() : base("Save Options")
        {
            headers = AddCheckBox("headers", "The first row holds the variable names", Settings.Default.HeadersInFirstRow);
            rowsToScan = AddNumber("rowsToScan", "Rows scanned for types", Settings.Default.NumberOfRowsToScan);
            AddButtons();
        }

        protected override void Store()
        {
            Settings.Default.HeadersInFirstRow = headers.Checked;
            Settings.Default.NumberOfRowsToScan = (int)rowsToScan.Value;
        }
    }

    /// <summary>
    /// The add-in's options for loading and saving.
    /// </summary>
    class Options : OptionsForm
    {
        private readonly CheckBox atCursor;
        private readonly CheckBox headers;
        private readonly NumericUpDown rowsToScan;

        public Options() : base("Options")
        {
            atCursor = AddCheckBox("atCursor", "Insert data at the selected cell", Settings.Default.InsertDataAtCursorLocation);
            headers = AddCheckBox("headers", "The first row holds the variable names", Settings.Default.HeadersInFirstRow);
            rowsToScan = AddNumber("rowsToScan", "Rows scanned for types", Settings.Default.NumberOfRowsToScan);
            AddButtons();
        }

        protected override void Store()
        {
            Settings.Default.InsertDataAtCursorLocation = atCursor.Checked;
            Settings.Default.HeadersInFirstRow = headers.Checked;
            Settings.Default.NumberOfRowsToScan = (int)rowsToScan.Value;
        }
    }

    /// <summary>
    /// A select statement on a data library (the folder of the datasets), e.g.
    /// "select * from people where age &gt; 30".
    /// </summary>
    class Query : OptionsForm
    {
        private readonly TextBox library;
        private readonly TextBox query;

        public Query() : base("Query")
        {
            library = AddTextBox("library", "Data library (folder)", Settings.Default.LastQueryDataLibrary);
            query = AddTextBox("query", "Query", Settings.Default.LastQuery);
            AddButtons();
        }

        protected override void Store()
        {
            Settings.Default.LastQueryDataLibrary = library.Text;
            Settings.Default.LastQuery = query.Text;
        }
    }
}
