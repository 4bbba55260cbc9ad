// Stand-in for the SSIS designer: the advanced editor's generic pages, the component properties page (the component's
// custom properties in a grid, with the script editor's Edit Script button) and the input and output properties page
// (a tree of the component's inputs, outputs and columns beside a grid of the selected one).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace Microsoft.DataTransformationServices.DataFlowUI
{
    public delegate void DesignScriptEventHandler(object sender, EventArgs e);
    public delegate bool CloseScriptEventHandler(object sender, EventArgs e);

    /// <summary>
    /// The component properties page: the component's name, description and custom properties in a grid (a value set
    /// there goes to the component through its design-time interface); with a DesignScript handler, an Edit Script
    /// button. Once the script was opened, OK saves it (SaveScript) and closes it (CloseScript).
    /// </summary>
    public class DataFlowComponentPropertiesPage : DataFlowComponentPage
    {
        readonly PropertyGrid grid = new PropertyGrid { Name = "propertyGrid", Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = true };
        readonly Button designScript = new Button { Name = "buttonDesignScript", Text = "Edit Script...", Dock = DockStyle.Bottom, Visible = false };
        object selectedObject;
        bool scriptOpened;

        public event DesignScriptEventHandler DesignScript;
        public event CloseScriptEventHandler CloseScript;
        public event EventHandler SaveScript;

        public DataFlowComponentPropertiesPage()
        {
            designScript.Click += (s, e) =>
            {
                scriptOpened = true;
                DesignScript?.Invoke(this, EventArgs.Empty);
            };
            Controls.Add(grid);
            Controls.Add(designScript);
        }

        /// <summary>What the page shows: the component's design-time object (its custom properties) or any other object as is.</summary>
        public object SelectedObject
        {
            get => selectedObject;
            set
            {
                selectedObject = value;
                IDTSComponentMetaData100 component = (value as PipelineDesignTimeObject)?.Component;
                grid.SelectedObject = component != null ? new ComponentProperties(component) : value;
            }
        }

        protected override void LoadData()
        {
            designScript.Visible = DesignScript != null;
        }

        protected override bool SavePageInternal()
        {
            grid.Refresh();
            if (scriptOpened)
            {
                SaveScript?.Invoke(this, EventArgs.Empty);
                if (CloseScript != null && !CloseScript(this, EventArgs.Empty))
                    return false;
                scriptOpened = false;
            }
            return base.SavePageInternal();
        }

        /// <summary>The component as the grid shows it: Name, Description and one entry per custom property with a single value.</summary>
        sealed class ComponentProperties : CustomTypeDescriptor
        {
            readonly IDTSComponentMetaData100 component;

            public ComponentProperties(IDTSComponentMetaData100 component) { this.component = component; }

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes) => GetProperties();

            public override PropertyDescriptorCollection GetProperties()
            {
                var list = new List<PropertyDescriptor> { new Entry(component, null, "Name"), new Entry(component, null, "Description") };
                foreach (IDTSCustomProperty100 p in component.CustomPropertyCollection)
                    if (!(p.Value is Array))
                        list.Add(new Entry(component, p, p.Name));
                return new PropertyDescriptorCollection(list.ToArray());
            }

            public override object GetPropertyOwner(PropertyDescriptor pd) => this;

            sealed class Entry : PropertyDescriptor
            {
                readonly IDTSComponentMetaData100 component;
                readonly IDTSCustomProperty100 property;

                public Entry(IDTSComponentMetaData100 component, IDTSCustomProperty100 property, string name)
                    : base(name, new Attribute[] { new CategoryAttribute(property == null ? "Common Properties" : "Custom Properties"), new DescriptionAttribute(property?.Description ?? string.Empty) })
                {
                    this.component = component;
                    this.property = property;
                }

                public override Type ComponentType => typeof(ComponentProperties);
                public override bool IsReadOnly => false;
                public override Type PropertyType => property?.Value?.GetType() ?? typeof(string);
                public override bool CanResetValue(object c) => false;
                public override void ResetValue(object c) { }
                public override bool ShouldSerializeValue(object c) => false;

                public override object GetValue(object c)
                {
                    if (property != null)
                        return property.Value;
                    return Name == "Name" ? component.Name : component.Description;
                }

                /// <summary>A custom property is set through the component, which may refuse it; Name and Description on the metadata.</summary>
                public override void SetValue(object c, object value)
                {
                    if (property != null)
                        component.Instantiate().SetComponentProperty(property.Name, value);
                    else if (Name == "Name")
                        component.Name = (string)value;
                    else
                        component.Description = (string)value;
                }
            }
        }
    }

    /// <summary>
    /// The input and output properties page: the tree of the component's inputs, outputs and columns, a grid of the
    /// selected one, and buttons that add an output or a column and remove the selected one through the component.
    /// The stock controls sit in one panel: m_columnsTreeView (the selection line under the tree), the
    /// m_columnsPageOKButton (Add Output), m_columnsPageNewButton (Add Column) and m_columnsPageCancelButton (Remove)
    /// buttons, and m_columnsPageErrorOutputOptions (the selected column's error and truncation rows).
    /// </summary>
    public class DataFlowColumnPropertiesPage : DataFlowComponentPage
    {
        readonly ComponentTreeView tree = new ComponentTreeView { Name = "m_inputOutputTreeView", Location = new Point(0, 0), Size = new Size(220, 300), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left, HideSelection = false };
        readonly PropertyGrid grid = new PropertyGrid { Name = "m_columnsPropertyGrid", Location = new Point(228, 0), Size = new Size(250, 360), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, ToolbarVisible = false };
        readonly Label selection = new Label { Name = "m_columnsTreeView", Location = new Point(0, 304), Size = new Size(220, 20), Anchor = AnchorStyles.Bottom | AnchorStyles.Left, AutoEllipsis = true };
        readonly Label errorOptions = new Label { Name = "m_columnsPageErrorOutputOptions", Location = new Point(228, 368), Size = new Size(250, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };

        public DataFlowColumnPropertiesPage()
        {
            Panel panel = new Panel { Name = "m_columnsPagePanel", Dock = DockStyle.Fill };
            Button addOutput = new Button { Name = "m_columnsPageOKButton", Text = "Add Output", Location = new Point(0, 330), Size = new Size(70, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Left, TabIndex = 1 };
            Button addColumn = new Button { Name = "m_columnsPageNewButton", Text = "Add Column", Location = new Point(74, 330), Size = new Size(70, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Left, TabIndex = 2 };
            Button remove = new Button { Name = "m_columnsPageCancelButton", Text = "Remove", Location = new Point(148, 330), Size = new Size(70, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Left, TabIndex = 3 };
            addOutput.Click += (s, e) => tree.AddOutput();
            addColumn.Click += (s, e) => { if (tree.CanAddColumn()) tree.AddColumn(); };
            remove.Click += (s, e) =>
            {
                if (tree.CanDeleteColumn()) tree.DeleteSelectedColumn();
                else if (tree.CanDeleteOutput()) tree.DeleteSelectedOutput();
            };
            tree.AfterSelect += (s, e) =>
            {
                grid.SelectedObject = e.Node?.Tag;
                selection.Text = e.Node?.FullPath;
                errorOptions.Text = e.Node?.Tag is IDTSInputColumn100 i ? "Error: " + i.ErrorRowDisposition + ", truncation: " + i.TruncationRowDisposition
                    : e.Node?.Tag is IDTSOutputColumn100 o ? "Error: " + o.ErrorRowDisposition + ", truncation: " + o.TruncationRowDisposition : string.Empty;
            };
            panel.Controls.AddRange(new Control[] { tree, grid, selection, addOutput, addColumn, remove, errorOptions });
            Controls.Add(panel);
        }

        /// <summary>The tree of inputs, outputs and columns.</summary>
        public ComponentTreeView TreeView => tree;

        public string Description { get; set; }
        public bool DtsDesignMode { get; set; }
        public IServiceProvider ServiceProvider { get; set; }

        public void Init(IDTSComponentMetaData100 metaData, IDTSDesigntimeComponent100 designTimeComponent, IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
            tree.Init(metaData, designTimeComponent, serviceProvider);
        }

        protected override bool SavePageInternal()
        {
            grid.Refresh();
            return base.SavePageInternal();
        }
    }

    /// <summary>Inputs (with their input columns) and outputs (with their output columns); each node's Tag is its object, a folder's is null.</summary>
    public class ComponentTreeView : TreeView
    {
        IDTSComponentMetaData100 metaData;
        IDTSDesigntimeComponent100 component;

        /// <summary>Whether an output's SynchronousInputID may be set on this page (the component has an input an output can be synchronous to).</summary>
        public bool EnableSynchronousInputID { get; set; }

        public void Init(IDTSComponentMetaData100 metaData, IDTSDesigntimeComponent100 designTimeComponent, IServiceProvider serviceProvider)
        {
            this.metaData = metaData;
            component = designTimeComponent;
            Nodes.Clear();
            foreach (IDTSInput100 input in metaData.InputCollection)
                Nodes.Add(NewNode(input.Name, input, "Input Columns", input.InputColumnCollection));
            foreach (IDTSOutput100 output in metaData.OutputCollection)
                Nodes.Add(NewNode(output.Name, output, "Output Columns", output.OutputColumnCollection));
            if (Nodes.Count > 0)
                SelectedNode = Nodes[0];
        }

        static TreeNode NewNode(string text, object tag, string folder, System.Collections.IEnumerable columns)
        {
            TreeNode node = new TreeNode(text) { Tag = tag };
            TreeNode folderNode = node.Nodes.Add(folder);
            foreach (IDTSObject100 column in columns)
                folderNode.Nodes.Add(new TreeNode(column.Name) { Tag = column });
            return node;
        }

        /// <summary>The output of the selected node (the output, its folder or one of its columns), or null.</summary>
        IDTSOutput100 SelectedOutput(out TreeNode outputNode)
        {
            for (outputNode = SelectedNode; outputNode != null; outputNode = outputNode.Parent)
                if (outputNode.Tag is IDTSOutput100 output)
                    return output;
            return null;
        }

        public bool CanDeleteOutput() => SelectedNode?.Tag is IDTSOutput100;
        public bool CanAddColumn() => SelectedOutput(out _) != null;
        public bool CanDeleteColumn() => SelectedNode?.Tag is IDTSOutputColumn100;

        public void AddOutput()
        {
            IDTSOutput100 after = SelectedOutput(out _);
            int count = metaData.OutputCollection.Count;
            IDTSOutput100 output = component.InsertOutput(DTSInsertPlacement.IP_AFTER, after?.ID ?? (count > 0 ? metaData.OutputCollection[count - 1].ID : 0));
            TreeNode node = NewNode(output.Name, output, "Output Columns", output.OutputColumnCollection);
            Nodes.Add(node);
            SelectedNode = node;
        }

        public void DeleteSelectedOutput()
        {
            TreeNode node = SelectedNode;
            component.DeleteOutput(((IDTSOutput100)node.Tag).ID);
            node.Remove();
        }

        public void AddColumn()
        {
            IDTSOutput100 output = SelectedOutput(out TreeNode outputNode);
            IDTSOutputColumn100 column = component.InsertOutputColumnAt(output.ID, output.OutputColumnCollection.Count, "Column", string.Empty);
            TreeNode columnNode = outputNode.Nodes[0].Nodes.Add(column.Name);
            columnNode.Tag = column;
            SelectedNode = columnNode;
        }

        /// <summary>Deletes the selected column; the next column (or else the folder) is selected.</summary>
        public void DeleteSelectedColumn()
        {
            TreeNode node = SelectedNode;
            IDTSOutput100 output = SelectedOutput(out _);
            component.DeleteOutputColumn(output.ID, ((IDTSOutputColumn100)node.Tag).ID);
            TreeNode next = node.NextNode ?? node.Parent;
            node.Remove();
            SelectedNode = next;
        }
    }
}

namespace Microsoft.DataTransformationServices.DataFlowUI
{
    /// <summary>
    /// The input columns page: the columns the chosen input can use (dataFlowGridView1), each used or not, with its
    /// alias and usage type; the usage type of the current row is set in the grid's comboEditor. Saving uses,
    /// ignores and renames the columns through the editor's events.
    /// </summary>
    public partial class DataFlowUsageTypePage
    {
        readonly DataGridView usageGrid = new DataGridView { Name = "dataFlowGridView1", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
        readonly ComboBox comboEditor = new ComboBox { Name = "comboEditor", DropDownStyle = ComboBoxStyle.DropDownList, Visible = false };
        DataFlowObject[] usable = new DataFlowObject[0];
        DataFlowObject[] used = new DataFlowObject[0];
        UsageTypeEnum[] usage = new UsageTypeEnum[0];
        int shownInput = -1;

        public event GetColumnsEventHandler GetAvailableInputColumns;
        public event GetColumnsEventHandler GetOutputColumns;
        public event ChangeOutputColumnNameEventHandler ChangeOutputColumnName;
        public event UseInputColumnEventHandler UseInputColumn;
        public event UseInputColumnEventHandler GetUsageType;
        public event CreateAndMapOutputColumnEventHandler CreateAndMapOutputColumn;

        /// <summary>Builds the grid of columns and its usage-type editor (the page's constructor calls it).</summary>
        void InitializeUsageGrid()
        {
            usageGrid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Use", HeaderText = "", Width = 30 });
            usageGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Name", HeaderText = "Input Column", ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            usageGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Alias", HeaderText = "Output Alias", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            usageGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Usage", HeaderText = "Usage Type", ReadOnly = true, Width = 90 });
            comboEditor.Items.AddRange(new object[] { UsageTypeEnum.ReadOnly, UsageTypeEnum.ReadWrite });
            usageGrid.Controls.Add(comboEditor);
            usageGrid.CurrentCellChanged += (s, e) => PlaceComboEditor();
            usageGrid.CellValueChanged += (s, e) => { if (e.ColumnIndex == 0) PlaceComboEditor(); };
            usageGrid.CurrentCellDirtyStateChanged += (s, e) => usageGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            comboEditor.SelectionChangeCommitted += (s, e) => { if (usageGrid.CurrentRow != null) usageGrid.CurrentRow.Cells[3].Value = comboEditor.SelectedItem; };
            inputColumnCombo.SelectedIndexChanged += (s, e) => { if (shownInput >= 0 && inputColumnCombo.SelectedIndex != shownInput && SaveRows()) LoadData(); };
            Controls.Add(usageGrid);
            usageGrid.BringToFront();
        }

        /// <summary>Shows the usage editor over the current row's usage cell when the row's column is used.</summary>
        void PlaceComboEditor()
        {
            DataGridViewRow row = usageGrid.CurrentRow;
            comboEditor.Visible = row != null && row.Cells[0].Value is bool b && b;
            if (!comboEditor.Visible)
                return;
            if (row.Cells[3].Value == null || Equals(row.Cells[3].Value, UsageTypeEnum.Ignore))
                row.Cells[3].Value = UsageTypeEnum.ReadOnly;
            Rectangle cell = usageGrid.GetCellDisplayRectangle(3, row.Index, false);
            comboEditor.Bounds = new Rectangle(cell.X, cell.Y, cell.Width, cell.Height);
            comboEditor.SelectedItem = row.Cells[3].Value;
        }

        protected override void LoadData()
        {
            if (inputColumnCombo.SelectedIndex < 0 && inputColumnCombo.Items.Count > 0)
                inputColumnCombo.SelectedIndex = 0;
            shownInput = Math.Max(inputColumnCombo.SelectedIndex, 0);
            var available = new GetColumnsEventArgs { Index = shownInput };
            GetAvailableInputColumns?.Invoke(this, available);
            usable = available.Columns ?? new DataFlowObject[0];
            var own = new GetColumnsEventArgs { Index = shownInput };
            GetOutputColumns?.Invoke(this, own);
            used = new DataFlowObject[usable.Length];
            usage = new UsageTypeEnum[usable.Length];
            usageGrid.Rows.Clear();
            for (int i = 0; i < usable.Length; i++)
            {
                int lineage = (usable[i].Tag as IDTSVirtualInputColumn100)?.LineageID ?? 0;
                foreach (DataFlowObject c in own.Columns ?? new DataFlowObject[0])
                    if ((c.Tag as IDTSInputColumn100)?.LineageID == lineage)
                        used[i] = c;
                var args = new UseInputColumnEventArgs { InputIndex = shownInput, DataFlowColumn = usable[i], UsageType = UsageTypeEnum.Ignore };
                GetUsageType?.Invoke(this, args);
                usage[i] = args.UsageType;
                usageGrid.Rows.Add(used[i] != null, usable[i].Name, used[i]?.Name ?? usable[i].Name, usage[i]);
            }
        }

        protected override bool SavePageInternal() => SaveRows() && base.SavePageInternal();

        /// <summary>Writes the shown input's rows: a changed use or usage type, then a changed alias.</summary>
        bool SaveRows()
        {
            usageGrid.EndEdit();
            for (int i = 0; i < usable.Length && i < usageGrid.Rows.Count; i++)
            {
                DataGridViewCells cells = new DataGridViewCells(usageGrid.Rows[i]);
                UsageTypeEnum wanted = cells.Use ? (cells.Usage == UsageTypeEnum.ReadWrite ? UsageTypeEnum.ReadWrite : UsageTypeEnum.ReadOnly) : UsageTypeEnum.Ignore;
                if (wanted != usage[i])
                    UseInputColumn?.Invoke(this, new UseInputColumnEventArgs { InputIndex = shownInput, DataFlowColumn = usable[i], UsageType = wanted });
                if (!cells.Use || string.IsNullOrEmpty(cells.Alias))
                    continue;
                if (used[i] != null && cells.Alias != used[i].Name)
                    ChangeOutputColumnName?.Invoke(this, new ChangeOutputColumnNameEventArgs { OutputIndex = shownInput, DataFlowColumn = used[i], NewName = cells.Alias });
                else if (used[i] == null)
                    CreateAndMapOutputColumn?.Invoke(this, new CreateAndMapOutputColumnEventArgs { OutputIndex = shownInput, DataFlowColumn = usable[i], NewName = cells.Alias });
            }
            return true;
        }

        struct DataGridViewCells
        {
            public DataGridViewCells(DataGridViewRow row)
            {
                Use = row.Cells[0].Value is bool b && b;
                Alias = Convert.ToString(row.Cells[2].Value);
                Usage = row.Cells[3].Value is UsageTypeEnum u ? u : UsageTypeEnum.Ignore;
            }

            public bool Use;
            public string Alias;
            public UsageTypeEnum Usage;
        }
    }

    /// <summary>The connection managers page: each runtime connection of the component with the package connection it uses.</summary>
    public class DataFlowComponentConnectionsPage : DataFlowComponentPage
    {
        readonly DataGridView grid = new DataGridView { Name = "connectionsGrid", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
        readonly DataGridViewComboBoxColumn managers = new DataGridViewComboBoxColumn { Name = "ConnectionManager", HeaderText = "Connection Manager", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
        Microsoft.SqlServer.Dts.Runtime.Connections connections;
        IDTSComponentMetaData100 component;

        public DataFlowComponentConnectionsPage()
        {
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Name", HeaderText = "Name", ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            grid.Columns.Add(managers);
            Controls.Add(grid);
        }

        public void Initialize(IServiceProvider serviceProvider, Microsoft.SqlServer.Dts.Runtime.Connections connections, IDTSComponentMetaData100 component)
        {
            this.connections = connections;
            this.component = component;
        }

        protected override void LoadData() => ReloadConnections();

        /// <summary>Lists the component's runtime connections again (the script editor calls it after the component changed).</summary>
        void ReloadConnections()
        {
            managers.Items.Clear();
            managers.Items.Add(string.Empty);
            if (connections != null)
                foreach (Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm in connections)
                    managers.Items.Add(cm.Name);
            grid.Rows.Clear();
            foreach (IDTSRuntimeConnection100 rc in component.RuntimeConnectionCollection)
            {
                string name = string.Empty;
                if (connections != null && !string.IsNullOrEmpty(rc.ConnectionManagerID) && connections.Contains(rc.ConnectionManagerID))
                    name = connections[rc.ConnectionManagerID].Name;
                grid.Rows.Add(rc.Name, name);
            }
        }

        protected override bool SavePageInternal()
        {
            grid.EndEdit();
            int i = 0;
            foreach (IDTSRuntimeConnection100 rc in component.RuntimeConnectionCollection)
            {
                if (i >= grid.Rows.Count)
                    break;
                string name = Convert.ToString(grid.Rows[i++].Cells[1].Value);
                rc.ConnectionManagerID = string.IsNullOrEmpty(name) ? string.Empty : connections[name].ID;
            }
            return base.SavePageInternal();
        }
    }

    public static class DataFlowComponentFormPages
    {
        /// <summary>Ties a help keyword to a page given as IDataFlowComponentPage (each page is a control).</summary>
        public static void AssociateF1Keyword(this DataFlowComponentForm form, IDataFlowComponentPage page, string keyword) => form.AssociateF1Keyword((Control)page, keyword);
    }
}
