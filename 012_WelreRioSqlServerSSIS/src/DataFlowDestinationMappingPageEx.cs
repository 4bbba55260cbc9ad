/*
 * Extends the destination mapping page in two ways. It adds an input selector above the mapper.
 * When the base page exposes a grid placeholder panel, it also adds a strip below the grid with
 * Map All, Clear All, Refresh and a highlight box. Loading data first fills the input list, and
 * choosing an input reloads the base page's mapper and grid. Refresh leaves rebuilding metadata to
 * whoever subscribes to ReinitializeMetadata, then reloads. Highlighting repaints matching cells
 * in both the mapper tables and the main grid.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.SqlServer.Management.UI.Grid;
using Microsoft.DataTransformationServices.DataFlowUI;
using System.Text.RegularExpressions;

namespace WelreRio.SqlServer.SSIS
{
    internal class DataFlowDestinationMappingPageEx : DataFlowDestinationMappingPage
    {
        /// <summary>
        /// Raised by Refresh with null event arguments. If nothing subscribes, Refresh does nothing
        /// at all, not even a reload.
        /// </summary>
        public event EventHandler ReinitializeMetadata;

        private Panel m_inputPanel;
        private ComboBox m_comboInput;

        /// <summary>
        /// One brush is shared by every highlighted cell. Cells that don't match get a null brush
        /// instead.
        /// </summary>
        private SolidBrush m_hiBrush;

        public DataFlowDestinationMappingPageEx()
        {
            m_hiBrush = new SolidBrush(Color.DodgerBlue);

            m_inputPanel = new Panel();
            m_inputPanel.Name = "inputPanel";
            m_inputPanel.Location = new Point(0, 0);
            m_inputPanel.Size = new Size(400, 21);
            m_inputPanel.Dock = DockStyle.Top;
            // Starts disabled. LoadData enables it only when there is more than one input to
            // choose from.
            m_inputPanel.Enabled = false;

            Label label = new Label();
            label.Name = "inputLabel";
            label.Text = "Input:";
            label.Location = new Point(0, 3);
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Left | AnchorStyles.Top;

            m_inputPanel.Controls.Add(label);

            m_comboInput = new ComboBox();
            m_comboInput.Name = "comboInput";
            m_comboInput.DropDownStyle = ComboBoxStyle.DropDownList;
            m_comboInput.Location = new Point(100, 0);
            m_comboInput.Size = new Size(Size.Width - 100, 21);
            m_comboInput.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            m_comboInput.SelectedIndexChanged += comboInput_SelectedIndexChanged;

            m_inputPanel.Controls.Add(m_comboInput);

            Controls.Add(m_inputPanel);

            // The strip is attached to a base-page control looked up by name. If that control
            // isn't found, the constructor stops here and the page has no buttons or highlight
            // box.
            Control pnlGrid = Controls["panelGridPlaceholder"];
            if (pnlGrid == null)
                return;

            Panel panel = new Panel();
            panel.Name = "panelAccel";
            panel.Size = new Size(pnlGrid.Width, 25);
            panel.Dock = DockStyle.Bottom;
            pnlGrid.Controls.Add(panel);

            Button btnMapAll = new Button();
            btnMapAll.Name = "btnMapAll";
            btnMapAll.Location = new Point(0, 5);
            btnMapAll.Size = new Size(60, 20);
            btnMapAll.Text = "Map All";
            btnMapAll.Click += btnMapAll_Click;
            panel.Controls.Add(btnMapAll);

            Button btnClearAll = new Button();
            btnClearAll.Name = "btnClearAll";
            btnClearAll.Location = new Point(btnMapAll.Location.X + btnMapAll.Width + 5, 5);
            btnClearAll.Size = new Size(60, 20);
            btnClearAll.Text = "Clear All";
            btnClearAll.Click += btnClearAll_Click;
            panel.Controls.Add(btnClearAll);

            Button btnRefresh = new Button();
            btnRefresh.Name = "btnRefresh";
            btnRefresh.Location = new Point(btnClearAll.Location.X + btnClearAll.Width + 5, 5);
            btnRefresh.Size = new Size(60, 20);
            btnRefresh.Text = "Refresh";
            btnRefresh.Click += btnRefresh_Click;
            panel.Controls.Add(btnRefresh);

            TextBox textFind = new TextBox();
            textFind.Name = "textFindColumn";
            textFind.Location = new Point(panel.Width - textFind.Width, 5);
            textFind.Size = new Size(100, 21);
            textFind.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            textFind.TextChanged += textFindColumn_TextChanged;
            panel.Controls.Add(textFind);

            Label labelFind = new Label();
            labelFind.Name = "labelFindColumn";
            labelFind.Text = "Highlight:";
            labelFind.Location = new Point(textFind.Location.X - labelFind.Width, 7);
            labelFind.Size = new Size(50, 20);
            labelFind.AutoSize = true;
            labelFind.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            panel.Controls.Add(labelFind);
        }

        /// <summary>
        /// Index of the chosen input. It is -1 while nothing is selected, for example when
        /// LoadInputs returned no inputs.
        /// </summary>
        public int InputIndex
        {
            get { return m_comboInput.SelectedIndex; }
        }

        /// <summary>
        /// Fills the selector but leaves loading the mapper to the selection change. Setting index
        /// 0 raises SelectedIndexChanged, which calls base.LoadData. With zero inputs nothing is
        /// selected, so the base load is not reached from here.
        /// </summary>
        protected override void LoadData()
        {
            m_comboInput.Items.Clear();
            m_comboInput.Text = string.Empty;

            DataFlowObject[] inputs = LoadInputs();
            foreach (DataFlowObject input in inputs)
            {
                m_comboInput.Items.Add(input.Name);
            }

            m_inputPanel.Enabled = inputs.Length > 1;

            if (inputs.Length > 0)
                m_comboInput.SelectedIndex = 0;
        }

        /// <summary>
        /// Calls the base load rather than this override, so the input list itself is not rebuilt
        /// on every selection.
        /// </summary>
        private void comboInput_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.LoadData();
        }

        private void btnMapAll_Click(object sender, EventArgs e)
        {
            GenereateMappings(true);
        }

        private void btnClearAll_Click(object sender, EventArgs e)
        {
            // Removing every connection from the mapping surface unmaps all columns shown. If the
            // surface isn't found by name, nothing happens.
            DataFlowMappingSurface surface = Controls["dataFlowMappingSurface"] as DataFlowMappingSurface;

            if (surface == null)
                return;

            surface.Connections.Clear();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            if (this.ReinitializeMetadata != null)
            {
                // The subscriber rebuilds metadata first, so the base load that follows shows the
                // refreshed columns.
                ReinitializeMetadata(this, null);
                base.LoadData();
            }
        }

        private void textFindColumn_TextChanged(object sender, EventArgs e)
        {
            // The text is used as a case-insensitive regular expression, so "id" highlights both
            // "CustomerID" and "Id".
            string search = ((TextBox)sender).Text;

            DataFlowMappingSurface surface = Controls["dataFlowMappingSurface"] as DataFlowMappingSurface;

            if (surface != null)
            {
                // Highlight grid elements in mapper.
                foreach (Control control in surface.Controls)
                {
                    // Only the metadata tables on the surface are scanned, and in each one only
                    // column 0 of every row is tested.
                    DataFlowComponentMetadataTable win = control as DataFlowComponentMetadataTable;
                    if (win != null)
                    {
                        int rowsNumber = win.GridControl.RowsNumber;
                        for (int rowIndex = 0; rowIndex < rowsNumber; rowIndex++)
                        {
                            GridCell gridCell = win.GridControl.GetCellInfo(rowIndex, 0);
                            _SetCellBrush(gridCell, search);
                        }

                        win.GridControl.Refresh();
                    }
                }
            }

            // Highlight grid elements in grid.
            Control panel = Controls["panelGridPlaceholder"];
            if (panel != null)
            {
                DataFlowComponentGrid grid = panel.Controls["mainGrid"] as DataFlowComponentGrid;
                if (grid != null)
                {
                    int rowsNumber = grid.RowsNumber;
                    for (int rowIndex = 0; rowIndex < rowsNumber; rowIndex++)
                    {
                        // The main grid tests its first two columns on each row.
                        GridCell gridCell = grid.GetCellInfo(rowIndex, 0);
                        _SetCellBrush(gridCell, search);
                        gridCell = grid.GetCellInfo(rowIndex, 1);
                        _SetCellBrush(gridCell, search);
                    }

                    grid.Refresh();
                }
            }
        }

        private void _SetCellBrush(GridCell cell, string search)
        {
            try
            {
                // Empty text clears all highlights. An unfinished pattern such as "[a" makes Regex
                // throw ArgumentException, which is handled below by clearing the cell's brush
                // instead of failing while the user types.
                cell.TextBrush = !string.IsNullOrEmpty(search) && Regex.IsMatch(Convert.ToString(cell.CellData), search, RegexOptions.IgnoreCase) ? m_hiBrush : null;
            }
            catch (ArgumentException)
            {
                cell.TextBrush = null;
            }
        }
    }
}
