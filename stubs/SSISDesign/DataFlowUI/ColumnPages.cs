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
    /// Mappings page: a grid of the internal columns (inputs of a destination, outputs of a source), each with the
    /// external column it maps to, chosen from a list. Saving maps and unmaps through the editor's events.
    /// </summary>
    public class DataFlowMappingPageBase : DataFlowComponentPage
    {
        readonly DataGridView grid;
        readonly DataGridViewComboBoxColumn externalColumn;
        DataFlowObject[] internals = new DataFlowObject[0];
        DataFlowObject[] externals = new DataFlowObject[0];
        DataFlowObject[] mapped = new DataFlowObject[0];

        public DataFlowMappingPageBase()
        {
            grid = new DataGridView { Name = "mappingsGrid", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Internal", HeaderText = "Column", ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            externalColumn = new DataGridViewComboBoxColumn { Name = "External", HeaderText = "Mapped to", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
            grid.Columns.Add(externalColumn);
            Controls.Add(grid);
        }

        public int InputIndex { get; set; }

        protected override void LoadData()
        {
            internals = LoadInternalColumns(InputIndex);
            externals = LoadExternalColumns(InputIndex);
            mapped = LoadMappedColumns(InputIndex, internals);
            externalColumn.Items.Clear();
            externalColumn.Items.Add(string.Empty);
            foreach (var x in externals)
                externalColumn.Items.Add(x.Name);
            grid.Rows.Clear();
            for (int n = 0; n < internals.Length; n++)
                grid.Rows.Add(internals[n].Name, n < mapped.Length && mapped[n]?.Tag != null ? mapped[n].Name : string.Empty);
        }

        protected override bool SavePageInternal()
        {
            for (int n = 0; n < internals.Length && n < grid.Rows.Count; n++)
            {
                string target = Convert.ToString(grid.Rows[n].Cells[1].Value);
                DataFlowObject current = n < mapped.Length ? mapped[n] : null;
                string currentName = current?.Tag != null ? current.Name : string.Empty;
                if (target == currentName)
                    continue;
                if (current?.Tag != null)
                    DoUnmapColumns(InputIndex, internals[n], InputIndex, current);
                DataFlowObject external = externals.FirstOrDefault(x => x.Name == target);
                if (external == null)
                    continue;
                if (AskCanMapColumns(InputIndex, internals[n], InputIndex, external))
                    DoMapColumns(InputIndex, internals[n], InputIndex, external);
            }
            return base.SavePageInternal();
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
