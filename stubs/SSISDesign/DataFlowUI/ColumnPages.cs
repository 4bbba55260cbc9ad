// Stand-in for the SSIS designer: the columns page of sources and the mappings page of destinations, with their events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace Microsoft.DataTransformationServices.DataFlowUI
{
    public class GetColumnsEventArgs : EventArgs
    {
        public int Index { get; set; }
        public DataFlowObject[] Columns { get; set; }
    }

    public class GetInputsOutputsEventArgs : EventArgs
    {
        public DataFlowObject[] Items { get; set; }
    }

    public class GetMappedColumnsEventArgs : EventArgs
    {
        public int InputIndex { get; set; }
        public int OutputIndex { get; set; }
        public DataFlowObject[] SourceColumns { get; set; }
        public DataFlowObject[] MappedColumns { get; set; }
    }

    public class MapColumnsEventArgs : EventArgs
    {
        public int SourceIndex { get; set; }
        public int DestinationIndex { get; set; }
        public DataFlowObject SourceColumn { get; set; }
        public DataFlowObject DestinationColumn { get; set; }
    }

    public class DeleteOutputColumnEventArgs : EventArgs
    {
        public int OutputIndex { get; set; }
        public DataFlowObject DataFlowColumn { get; set; }
    }

    public class CreateAndMapOutputColumnEventArgs : EventArgs
    {
        public int OutputIndex { get; set; }
        public DataFlowObject DataFlowColumn { get; set; }
        public string NewName { get; set; }
        public DataFlowObject OutputColumn { get; set; }
    }

    public class ChangeOutputColumnNameEventArgs : EventArgs
    {
        public int OutputIndex { get; set; }
        public DataFlowObject DataFlowColumn { get; set; }
        public string NewName { get; set; }
    }

    public class UseInputColumnEventArgs : EventArgs
    {
        public int InputIndex { get; set; }
        public DataFlowObject DataFlowColumn { get; set; }
        public UsageTypeEnum UsageType { get; set; }
    }

    public delegate void GetColumnsEventHandler(object sender, GetColumnsEventArgs args);
    public delegate void GetInputsOutputsEventHandler(object sender, GetInputsOutputsEventArgs args);
    public delegate void GetMappedColumnsEventHandler(object sender, GetMappedColumnsEventArgs args);
    public delegate bool MapColumnsEventHandler(object sender, MapColumnsEventArgs args);
    public delegate void UnmapColumnsEventHandler(object sender, MapColumnsEventArgs args);
    public delegate bool CanMapColumnsEventHandler(object sender, MapColumnsEventArgs args);
    public delegate void DeleteOutputColumnEventHandler(object sender, DeleteOutputColumnEventArgs args);
    public delegate void CreateAndMapOutputColumnEventHandler(object sender, CreateAndMapOutputColumnEventArgs args);
    public delegate void ChangeOutputColumnNameEventHandler(object sender, ChangeOutputColumnNameEventArgs args);
    public delegate void UseInputColumnEventHandler(object sender, UseInputColumnEventArgs args);

    /// <summary>How a page uses an input column.</summary>
    public enum UsageTypeEnum { Ignore, ReadOnly, ReadWrite }

    /// <summary>
    /// Columns page of a source: a grid of the available (external) columns, each ticked when an output column
    /// is mapped to it, with the output column's name. Saving creates, renames and deletes output columns.
    /// </summary>
    public class DataFlowSourceColumnsPage : DataFlowComponentPage
    {
        readonly DataGridView grid;
        DataFlowObject[] available = new DataFlowObject[0];
        DataFlowObject[] mapped = new DataFlowObject[0];

        public event GetInputsOutputsEventHandler GetOutputs;
        public event GetColumnsEventHandler GetAvailableInputColumns;
        public event GetColumnsEventHandler GetOutputColumns;
        public event DeleteOutputColumnEventHandler DeleteOutputColumn;
        public event CreateAndMapOutputColumnEventHandler CreateAndMapOutputColumn;
        public event ChangeOutputColumnNameEventHandler ChangeOutputColumnName;

        public DataFlowSourceColumnsPage()
        {
            grid = new DataGridView { Name = "columnsGrid", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
            grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Use", HeaderText = "", Width = 30 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "External", HeaderText = "External Column", ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Output", HeaderText = "Output Column", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            TableLayoutPanel bottom = new TableLayoutPanel { Name = "tableLayoutPanel2", Dock = DockStyle.Bottom, Height = 30 };
            Button refresh = new Button { Name = "btnRefresh", Text = "Refresh", Dock = DockStyle.Right };
            refresh.Click += (s, e) => LoadData();
            Controls.Add(grid);
            Controls.Add(bottom);
            Controls.Add(refresh);
        }

        /// <summary>The output the page shows.</summary>
        public int InputIndex { get; set; }

        /// <summary>The component's outputs, as the component's editor lists them.</summary>
        protected DataFlowObject[] LoadOutputs()
        {
            var args = new GetInputsOutputsEventArgs();
            GetOutputs?.Invoke(this, args);
            return args.Items ?? new DataFlowObject[0];
        }

        protected override void LoadData()
        {
            var columns = new GetColumnsEventArgs { Index = InputIndex };
            GetAvailableInputColumns?.Invoke(this, columns);
            available = columns.Columns ?? new DataFlowObject[0];
            mapped = LoadMappedColumns(InputIndex, available);
            grid.Rows.Clear();
            for (int i = 0; i < available.Length; i++)
            {
                bool used = i < mapped.Length && mapped[i]?.Tag != null;
                grid.Rows.Add(used, available[i].Name, used ? mapped[i].Name : available[i].Name);
            }
        }

        protected override bool SavePageInternal()
        {
            for (int i = 0; i < available.Length && i < grid.Rows.Count; i++)
            {
                bool use = grid.Rows[i].Cells[0].Value is bool b && b;
                string name = Convert.ToString(grid.Rows[i].Cells[2].Value);
                DataFlowObject current = i < mapped.Length ? mapped[i] : null;
                bool used = current?.Tag != null;
                if (use && !used)
                {
                    var args = new CreateAndMapOutputColumnEventArgs { OutputIndex = InputIndex, DataFlowColumn = available[i], NewName = name };
                    CreateAndMapOutputColumn?.Invoke(this, args);
                }
                else if (!use && used)
                    DeleteOutputColumn?.Invoke(this, new DeleteOutputColumnEventArgs { OutputIndex = InputIndex, DataFlowColumn = current });
                else if (use && used && name != current.Name)
                    ChangeOutputColumnName?.Invoke(this, new ChangeOutputColumnNameEventArgs { OutputIndex = InputIndex, DataFlowColumn = current, NewName = name });
            }
            return base.SavePageInternal();
        }
    }

    /// <summary>
    /// Mappings page: the external columns and the internal columns (inputs of a destination, outputs of a source) as two
    /// tables on a mapping surface, a line from each external column to the internal column it maps to, and below them
    /// a grid of columns and the names they get (for the pages that fill it). The user draws a line by dragging a row onto
    /// a row of the other table; each line drawn or removed maps or unmaps at once through the editor's events.
    /// </summary>
    public class DataFlowMappingPageBase : DataFlowComponentPage
    {
        // The tables' and the grid's columns, under the names the editors' pages reach them by (QueryColumnsPage reads
        // and swaps them by name): the internal table's name column, the external table's name column, and the grid's
        // chosen column and its new name.
        DataFlowColumnNameGridColumn colExternalColumnName = new DataFlowColumnNameGridColumn("Input Column", 100);
        DataFlowColumnNameGridColumn colInternalColumnName = new DataFlowColumnNameGridColumn("Column", 100);
        DataFlowInputColumnGridColumn colInternalColumnInputColumn = new DataFlowInputColumnGridColumn("Column", 50);
        DataFlowColumnNameGridColumn colDestinationColumnName = new DataFlowColumnNameGridColumn("Output Alias", 50);
        // set while the page itself draws the lines of the mappings it loaded: those map nothing
        bool bInternalLoad;

        public DataFlowMappingPageBase()
        {
            MainGrid = new DataFlowComponentGrid { Name = "mainGrid", Dock = DockStyle.Bottom, Height = 130 };
            MappingSurface = new DataFlowMappingSurface { Name = "mappingSurface", Dock = DockStyle.Fill };
            Controls.Add(MappingSurface);
            Controls.Add(new Splitter { Dock = DockStyle.Bottom });
            Controls.Add(MainGrid);
            MappingSurface.SurfaceConnectionAdded += (s, e) => OnConnectionDrawn(e.Connection);
            MappingSurface.SurfaceConnectionRemoved += (s, e) =>
            {
                if (!bInternalLoad)
                    DoUnmapColumns(InputIndex, (DataFlowObject)e.Connection.SourceConnectorObject, InputIndex, (DataFlowObject)e.Connection.DestinationConnectorObject);
            };
            MappingSurface.GenerateMappings += (s, e) => GenereateMappings(true);
        }

        public int InputIndex { get; set; }

        public string ExternalTableTitle { get; set; } = "Available External Columns";
        public string InternalTableTitle { get; set; } = "Available Input Columns";
        public string ExternalColumnTitle { get; set; } = "Output Alias";
        public string InternalColumnTitle { get; set; } = "Column";

        protected DataFlowMappingSurface MappingSurface { get; }
        protected DataFlowComponentGrid MainGrid { get; }
        protected DataFlowComponentMetadataTable ExternalTable { get; private set; }
        protected DataFlowComponentMetadataTable InternalTable { get; private set; }

        public event GetColumnsEventHandler GetOutputColumns;
        public event CreateAndMapOutputColumnEventHandler CreateAndMapOutputColumn;
        public event ChangeOutputColumnNameEventHandler ChangeOutputColumnName;
        public event DeleteOutputColumnEventHandler DeleteOutputColumn;

        /// <summary>Makes the two tables (internal on the left) and the grid's columns, with the titles the page set.</summary>
        protected override void DoInitializePage()
        {
            base.DoInitializePage();
            colExternalColumnName.ColumnTitle = InternalTableTitle;
            colInternalColumnName.ColumnTitle = ExternalTableTitle;
            colInternalColumnInputColumn.ColumnTitle = InternalColumnTitle;
            InternalTable = NewTable(InternalTableTitle, colExternalColumnName);
            ExternalTable = NewTable(ExternalTableTitle, colInternalColumnName);
            MainGrid.AddDataFlowGridColumn(colInternalColumnInputColumn);
            MainGrid.AddDataFlowGridColumn(colDestinationColumnName);
            MainGrid.InitializeColumns();
        }

        DataFlowComponentMetadataTable NewTable(string title, DataFlowGridColumn nameColumn)
        {
            var table = new DataFlowComponentMetadataTable(title) { IndexingColumn = nameColumn };
            table.GridControl.AddDataFlowGridColumn(nameColumn);
            table.GridControl.InitializeColumns();
            MappingSurface.AddTable(table);
            return table;
        }

        protected override void LoadData()
        {
            Fill(InternalTable, colExternalColumnName, LoadInternalColumns(InputIndex));
            DataFlowObject[] externals = LoadExternalColumns(InputIndex);
            Fill(ExternalTable, colInternalColumnName, externals);
            DataFlowObject[] mapped = LoadMappedColumns(InputIndex, externals);
            bInternalLoad = true;
            try
            {
                MappingSurface.Connections.Clear();
                for (int i = 0; i < externals.Length && i < mapped.Length; i++)
                    if (mapped[i] != null && !string.IsNullOrEmpty(mapped[i].Name))
                        MappingSurface.AddConnectorLine(externals[i], ExternalTable, mapped[i], InternalTable);
            }
            finally
            {
                bInternalLoad = false;
            }
        }

        static void Fill(DataFlowComponentMetadataTable table, DataFlowGridColumn column, DataFlowObject[] rows)
        {
            table.GridControl.BeginInit();
            try
            {
                table.GridControl.DeleteAllRows();
                for (int i = 0; i < rows.Length; i++)
                {
                    table.GridControl.AddDefaultRow();
                    column.FillCellData(i, rows[i]);
                }
            }
            finally
            {
                table.GridControl.EndInit();
            }
        }

        /// <summary>A line the user drew maps its two columns when the editor allows it (an external column keeps one line);
        /// otherwise it goes again.</summary>
        void OnConnectionDrawn(SurfaceConnection connection)
        {
            if (bInternalLoad)
                return;
            var external = (DataFlowObject)connection.SourceConnectorObject;
            var internalColumn = (DataFlowObject)connection.DestinationConnectorObject;
            if (connection.SourceTable != ExternalTable)
            {
                // drawn from the internal table: the same line the other way round
                bInternalLoad = true;
                try { MappingSurface.Connections.Remove(connection); }
                finally { bInternalLoad = false; }
                MappingSurface.AddConnectorLine(internalColumn, ExternalTable, external, InternalTable);
                return;
            }
            foreach (SurfaceConnection old in MappingSurface.Connections.Where(c => c != connection && c.SourceConnectorObject == external).ToList())
                MappingSurface.Connections.Remove(old);
            if (!AskCanMapColumns(InputIndex, external, InputIndex, internalColumn) || !DoMapColumns(InputIndex, external, InputIndex, internalColumn))
            {
                bInternalLoad = true;
                try { MappingSurface.Connections.Remove(connection); }
                finally { bInternalLoad = false; }
            }
            FireValidationChangedEvent();
        }

        /// <summary>Draws a line from each unmapped external column to the internal column of the same name (case aside) that the
        /// editor lets it map to; with replace, the old lines go first.</summary>
        protected void GenereateMappings(bool replace)
        {
            if (replace)
                MappingSurface.Connections.Clear();
            for (int i = 0; i < ExternalTable.GridControl.RowsNumber; i++)
            {
                DataFlowObject external = ExternalTable.IndexingColumn.GetCellData(i);
                if (external.Tag == null || MappingSurface.Connections.Any(c => c.SourceConnectorObject == external))
                    continue;
                for (int j = 0; j < InternalTable.GridControl.RowsNumber; j++)
                {
                    DataFlowObject internalColumn = InternalTable.IndexingColumn.GetCellData(j);
                    if (string.Equals(internalColumn.Name, external.Name, StringComparison.OrdinalIgnoreCase) && AskCanMapColumns(InputIndex, external, InputIndex, internalColumn))
                    {
                        MappingSurface.AddConnectorLine(external, ExternalTable, internalColumn, InternalTable);
                        break;
                    }
                }
            }
        }

        protected DataFlowObject[] LoadOutputColumns(int index)
        {
            var args = new GetColumnsEventArgs { Index = index };
            GetOutputColumns?.Invoke(this, args);
            return args.Columns ?? new DataFlowObject[0];
        }

        /// <summary>Asks the editor for an output column named newName that takes the given column; null when it made none.</summary>
        protected DataFlowObject DoCreateAndMapOutputColumn(int outputIndex, string newName, DataFlowObject column)
        {
            var args = new CreateAndMapOutputColumnEventArgs { OutputIndex = outputIndex, NewName = newName, DataFlowColumn = column };
            CreateAndMapOutputColumn?.Invoke(this, args);
            return args.OutputColumn;
        }

        /// <summary>Renames an output column through the editor; the object shows the new name.</summary>
        protected void DoChangeOutputColumnName(string newName, DataFlowObject column)
        {
            if (column?.Tag == null)
                return;
            ChangeOutputColumnName?.Invoke(this, new ChangeOutputColumnNameEventArgs { OutputIndex = InputIndex, DataFlowColumn = column, NewName = newName });
            column.Name = newName;
        }

        protected void DoDeleteOutputColumn(int outputIndex, DataFlowObject column)
        {
            if (column?.Tag != null)
                DeleteOutputColumn?.Invoke(this, new DeleteOutputColumnEventArgs { OutputIndex = outputIndex, DataFlowColumn = column });
        }
    }

    public class DataFlowDestinationMappingPage : DataFlowMappingPageBase
    {
    }

    public class DataFlowSourceMappingPage : DataFlowMappingPageBase
    {
    }
}

namespace Microsoft.DataTransformationServices.DataFlowUI
{
    /// <summary>Columns page of a destination: the available input columns, each used or not, with the output column.</summary>
    public class CopyMapMainPage : DataFlowSourceColumnsPage
    {
        public event UseInputColumnEventHandler UseInputColumn;

        protected void OnUseInputColumn(UseInputColumnEventArgs args) => UseInputColumn?.Invoke(this, args);
    }
}

namespace Microsoft.DataTransformationServices.DataFlowUI
{
    /// <summary>The advanced page that sets how each input column is used: an input list and the columns of the chosen input.</summary>
    public partial class DataFlowUsageTypePage : DataFlowComponentPage
    {
        readonly ComboBox inputColumnCombo = new ComboBox { Name = "inputColumnCombo", Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };

        public DataFlowUsageTypePage()
        {
            Controls.Add(inputColumnCombo);
            InitializeUsageGrid();
        }

        /// <summary>The names of the component's inputs, listed in the input combo.</summary>
        public string[] InputNames
        {
            get { return inputColumnCombo.Items.Cast<object>().Select(Convert.ToString).ToArray(); }
            set
            {
                inputColumnCombo.Items.Clear();
                if (value != null)
                    inputColumnCombo.Items.AddRange(value);
            }
        }
    }
}
