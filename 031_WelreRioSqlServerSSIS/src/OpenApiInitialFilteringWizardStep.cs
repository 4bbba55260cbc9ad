/*
 * Shows one row per content type from State.Adapter.ContentTypes, each with a label and a toggle
 * switch whose on position excludes that type, and writes the choices back in DoWork. LoadStep
 * rebuilds the table from the shared dictionary, DoWork finds each key through the label's Tag,
 * and any toggle change calls StepDataChanged.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    sealed partial class OpenApiInitialFilteringWizardStep : OpenApiWizardStepWrapper
    {
        public OpenApiInitialFilteringWizardStep()
        {
            InitializeComponent();
        }

        public override void InitStep()
        {
            StepTitle = TrackingEvent.ChooseImportFilters;
            NextStep = new OpenApiEndpointsWizardStep();
        }

        public override void LoadStep()
        {
            CreateTableRows(State.Adapter.ContentTypes);
        }

        public override bool DoWork()
        {
            // Only the item rows are read. CreateTableRows leaves RowCount one above the number of
            // content types, so the last index is skipped.
            for (int i = 0; i < tlpMain.RowCount - 1; i++)
            {
                Control valueControl = tlpMain.GetControlFromPosition(1, i);
                string filterName = (string)tlpMain.GetControlFromPosition(0, i).Tag;
                // The switch shows exclusion, so the stored value is its inverse: a switch that is
                // on writes false for its key.
                if (valueControl is ToggleSwitch toggleSwitch && !string.IsNullOrEmpty(filterName))
                {
                    State.Adapter.ContentTypes[filterName] = !toggleSwitch.Checked;
                }
            }
            return true;
        }

        void CreateTableRows(Dictionary<string, bool> configurationHeaders)
        {
            tlpMain.SuspendLayout();
            // Clearing controls and styles first stops repeated loads from stacking duplicate
            // rows.
            tlpMain.Controls.Clear();
            tlpMain.RowStyles.Clear();
            tlpMain.RowCount = 1;
            foreach (var item in configurationHeaders)
            {
                string label = $"Exclude {item.Key} endpoints";
                int rowStyle = CreateTableRow();
                tlpMain.Controls.Add(CreateLabel(label, item.Key, ContentAlignment.MiddleLeft), 0, rowStyle);
                // A type mapped to false starts with its switch on.
                tlpMain.Controls.Add(CreateSwitch(!item.Value, ControlEventFilters), 1, rowStyle);
            }
            // Trace for two types: rows 0 and 1 are filled and RowCount reaches 3. This call makes
            // it 4, and the decrement leaves 3, with one empty trailing row.
            CreateTableRow();
            tlpMain.RowCount--;

            tlpMain.ResumeLayout(true);
        }

        int CreateTableRow()
        {
            // Returns the index before the increment: with RowCount at 1, the first call returns 0
            // and leaves RowCount at 2.
            int row = tlpMain.RowCount++ - 1;
            tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            return row;
        }

        Label CreateLabel(string textValue, string tagValue, ContentAlignment alignment)
        {
            return new Label()
            {
                Text = textValue,
                Tag = tagValue,
                Dock = DockStyle.Fill,
                TextAlign = alignment,
                AutoSize = true
            };
        }
        TextBox CreateTextBox(string textValue)
        {
            TextBox textBox = new TextBox()
            {
                Text = textValue,
                Dock = DockStyle.Fill
            };
            textBox.TextChanged += ControlEventFilters;

            return textBox;
        }
        ComboBox CreateComboBox(IEnumerable<string> dataSource)
        {
            ComboBox comboBox = new ComboBox()
            {
                Dock = DockStyle.Fill,
                DropDownStyle = ComboBoxStyle.DropDownList,
                DataSource = dataSource
            };
            comboBox.SelectedIndexChanged += ControlEventFilters;

            return comboBox;
        }
        ToggleSwitch CreateSwitch(bool checkedValue, EventHandler handler)
        {
            ToggleSwitch toggleSwitch = new ToggleSwitch
            {
                Width = 50,
                Checked = checkedValue
            };
            toggleSwitch.CheckedChanged += handler;

            return toggleSwitch;
        }
        /// <summary>
        /// Shared by every switch, so flipping any of them marks the step's data as changed.
        /// </summary>
        void ControlEventFilters(object sender, EventArgs e)
        {
            StepDataChanged();
        }
    }
}
