/*
 * Lets the user review column mappings for each input before refreshing a destination. Assigning
 * Mappings fills the list view with one item per input and selects the first one. Each selection
 * change binds that input's mappings to a grid with two columns, InputColumn and
 * ExternalMetadataColumn, matched by property name. activeMappings records which input is bound,
 * so reselecting the same one does not rebuild the grid. SmartRefresh reads the radio button
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ListView = System.Windows.Forms.ListView;
using View = System.Windows.Forms.View;

namespace WelreRio.SqlServer.SSIS
{
    using Res = global::Res.Dialogs;

    internal sealed partial class RefreshDestinationDlg : Form
    {
        /// <summary>
        /// The InputMappings currently bound to the grid, or null; matched by Name, not by
        /// reference.
        /// </summary>
        private InputMappings activeMappings;
        private List<InputMappings> mappings;

        public RefreshDestinationDlg()
        {
            InitializeComponent();
            SetupMappingDataGrid();
            flexListView.Padding = new Padding(4);
        }

        public List<InputMappings> Mappings
        {
            get { return mappings; }
            set
            {
                // Reference comparison: assigning the same list again does nothing. A different
                // list has its items added after any existing list entries, because SetupMappings
                // never clears them, and the list must not be null because it is enumerated.
                if (value != mappings)
                {
                    mappings = value;
                    SetupMappings();
                }
            }
        }

        /// <summary>
        /// Reads the radio button live, so it gives a value after OK or Cancel; smart is checked by
        /// default.
        /// </summary>
        public bool SmartRefresh
        {
            get { return rbSmart.Checked; }
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void SetupMappings()
        {
            // The Tag stores the InputMappings so RefreshMappingGrid can get it back from the
            // selected item.
            foreach (InputMappings m in mappings)
                flexListView.Items.Add(m.Name).Tag = m;

            if (flexListView.Items.Count > 0)
            {
                flexListView.Items[0].Focused = true;
                // Selecting an item can raise SelectedIndexChanged and bind the grid. The explicit
                // call below binds it even if no event fired; if the grid is already bound, the
                // Name check makes that call do nothing.
                flexListView.Items[0].Selected = true;
            }

            RefreshMappingGrid();
            flexListView.Select();
        }

        private void flexListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshMappingGrid();
        }

        private void RefreshMappingGrid()
        {
            // Uses the first selected item's Tag; im is null when nothing is selected.
            InputMappings im = flexListView.SelectedItems.OfType<ListViewItem>().FirstOrDefault()?.Tag as InputMappings;

            // Skips rebinding when the names match. Both null (nothing selected and nothing bound)
            // counts as a match, and two inputs with the same Name are treated as the same.
            if (activeMappings?.Name == im?.Name)
                return;

            // Columns are rebuilt before DataSource is assigned so the grid shows only the two
            // bound columns; a null source leaves the grid empty.
            SetupMappingColumns();
            dataGridViewMappings.DataSource = im?.Mappings;
            activeMappings = im;
        }

        private void SetupMappingDataGrid()
        {
            // Rows cannot be added, deleted or resized; columns can be reordered, they fill the
            // width, and only one row can be selected at a time.
            dataGridViewMappings.AllowUserToAddRows = false;
            dataGridViewMappings.AllowUserToDeleteRows = false;
            dataGridViewMappings.AllowUserToResizeRows = false;
            dataGridViewMappings.AllowUserToOrderColumns = true;
            dataGridViewMappings.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewMappings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dataGridViewMappings.BorderStyle = BorderStyle.Fixed3D;
            dataGridViewMappings.RowTemplate.DefaultCellStyle.SelectionBackColor = SystemColors.GradientActiveCaption;
            dataGridViewMappings.BackgroundColor = SystemColors.Window;
            dataGridViewMappings.GridColor = SystemColors.Control;
            dataGridViewMappings.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewMappings.MultiSelect = false;
            dataGridViewMappings.RowHeadersVisible = false;
            dataGridViewMappings.TabIndex = 0;
        }

        private void SetupMappingColumns()
        {
            dataGridViewMappings.Columns.Clear();

            // Both columns get the same name from the resources and differ only in header text;
            // DataPropertyName must match the property names on the mapping items.
            int column = dataGridViewMappings.Columns.Add(Res.RefreshDestinationDlg_, Res.RefreshDestinationDlg_InputColumn1);
            dataGridViewMappings.Columns[column].DataPropertyName = @"InputColumn";

            column = dataGridViewMappings.Columns.Add(Res.RefreshDestinationDlg_, Res.RefreshDestinationDlg_ExternalMetadataColumn1);
            dataGridViewMappings.Columns[column].DataPropertyName = @"ExternalMetadataColumn";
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
