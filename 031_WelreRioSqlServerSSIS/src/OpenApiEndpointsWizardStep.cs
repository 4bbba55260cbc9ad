/*
 * Runs a wizard step where the user moves OpenAPI endpoints between an available grid and a
 * selected grid and picks an action for each selected one. InitStep fixes the title, the next step
 * and the allowed actions. LoadStep then clears the search and rebinds both grids, so it needs
 * InitStep to have run first: the selected grid's DataBindingComplete handler reads
 * allowedEndpointActions. Buttons, double-clicks and the search box all go through MoveEndpoint or
 * FilterBySearchText, which change the two shared BindingLists. Validate checks the selection, and
 * DoWork copies it into State.Adapter.Endpoints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class OpenApiEndpointsWizardStep : OpenApiWizardStepWrapper
    {
        /// <summary>
        /// Master list of endpoints not yet selected; after a search or a move, the left grid shows
        /// a filtered copy of it rather than this list.
        /// </summary>
        private BindingList<WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity> endpointsBinding;
    
        /// <summary>
        /// Endpoints chosen by the user, bound to the right grid; its ActionType values are edited
        /// through the Op combo column.
        /// </summary>
        private BindingList<WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity> selectedEndpoints;
    
        /// <summary>
        /// Actions a user may pick for a selected endpoint; an endpoint with any other ActionType
        /// gets a read-only combo cell.
        /// </summary>
        private List<WelreRio.Rest.Importer.Base.ActionType> allowedEndpointActions;
    
        private System.ComponentModel.IContainer components;
    
        private System.Windows.Forms.Button buttonAddEndpoint;
    
        private System.Windows.Forms.Button buttonRemoveEndpoint;
    
        private System.Windows.Forms.Button buttonAddAllEndpoints;
    
        private System.Windows.Forms.Button buttonRemoveAllEndpoints;
    
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    
        private System.Windows.Forms.DataGridView dataGridViewEndpointsSelected;
    
        private System.Windows.Forms.DataGridViewTextBoxColumn endpointPath;
    
        private System.Windows.Forms.DataGridView dataGridViewEndpoints;
    
        private System.Windows.Forms.DataGridViewTextBoxColumn endpointPathAvailable;
    
        private System.Windows.Forms.DataGridViewTextBoxColumn endpointMethodAvailable;
    
        private System.Windows.Forms.DataGridViewComboBoxColumn endpointMethodSelected;
    
        private System.Windows.Forms.DataGridViewTextBoxColumn endpointName;
    
        private System.Windows.Forms.Label searchLabel;
    
        private System.Windows.Forms.TextBox textBoxSearch;
    
        public OpenApiEndpointsWizardStep()
        {
            InitializeComponent();
        }
    
        public override void InitStep()
        {
            StepTitle = "Available Endpoints";
    
            NextStep = new OpenApiTypeMapWizardStep();
    
            // Only these three values are offered in the per-row combo; any other value is shown
            // but cannot be changed.
            allowedEndpointActions = new List<WelreRio.Rest.Importer.Base.ActionType>
            {
                WelreRio.Rest.Importer.Base.ActionType.Upsert,
                WelreRio.Rest.Importer.Base.ActionType.Read,
                WelreRio.Rest.Importer.Base.ActionType.Delete
            };
        }
    
        public override void LoadStep()
        {
            textBoxSearch.Text = string.Empty;
    
            ShowAvailableEndpoints(State.Adapter.GetFilteredEndpointsByContentType());
    
            // Starts a new empty selection on every load, so endpoints chosen on an earlier visit
            // to this step are dropped.
            ShowSelectedEndpoints();
        }
    
        public override bool Validate(out string message, out string caption)
        {
            caption = string.Empty;
            message = string.Empty;
    
            // Checks run in order, so an empty selection reports only the first message.
            if (!selectedEndpoints.Any())
                message = "Please select at least one endpoint.";
            
            else if (selectedEndpoints.Count(c => c.ActionType == WelreRio.Rest.Importer.Base.ActionType.None) > 0)
                message = "Please resolve InProgress state for all endpoint actions.";
    
            // Valid only when neither check set a message; caption is always empty.
            return message == string.Empty;
        }
    
        public override bool DoWork()
        {
            // Copies into a new list, so later moves in this step do not change the adapter's
            // list, though the entity objects are shared.
            State.Adapter.Endpoints = new List<WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity>(selectedEndpoints.ToList());
    
            return true;
        }
    
        private void OnButtonClick(object sender, System.EventArgs e)
        {
            if (sender != null)
            {
                // Dispatches on the control's Name, which InitializeComponent sets to a different
                // string for each of the four buttons.
                string key = ((System.Windows.Forms.Button)sender).Name;
                if (key == buttonAddEndpoint.Name)
                {
                    MoveEndpoint(dataGridViewEndpoints, endpointsBinding, selectedEndpoints, moveAll: false);
                }
                else if (key == buttonAddAllEndpoints.Name)
                {
                    MoveEndpoint(dataGridViewEndpoints, endpointsBinding, selectedEndpoints, moveAll: true);
                }
                else if (key == buttonRemoveEndpoint.Name)
                {
                    MoveEndpoint(dataGridViewEndpointsSelected, selectedEndpoints, endpointsBinding, moveAll: false);
                }
                else if (key == buttonRemoveAllEndpoints.Name)
                {
                    MoveEndpoint(dataGridViewEndpointsSelected, selectedEndpoints, endpointsBinding, moveAll: true);
                }
            }
        }
    
        private void dataGridViewEndpointsSelected_CellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
        {
            // Row index -1 is the column header, which has no bound endpoint.
            if (e.RowIndex != -1)
            {
                // Although the name says Selected, InitializeComponent wires this handler to the
                // available grid, and it reads that grid's rows.
                WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity endpoint = (WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity)dataGridViewEndpoints.Rows[e.RowIndex].DataBoundItem;
                dataGridViewEndpoints.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = BuildEndpointTooltip(endpoint);
            }
        }
    
        private void dataGridViewEndpoints_CellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            MoveEndpoint(dataGridViewEndpoints, endpointsBinding, selectedEndpoints, moveAll: false);
        }
    
        private void dataGridViewEndpointsSelected_CellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            MoveEndpoint(dataGridViewEndpointsSelected, selectedEndpoints, endpointsBinding, moveAll: false);
        }
    
        private void dataGridViewEndpointsSelected_CellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // Column 1 is the Op combo (endpointMethodSelected), so only action changes are
            // reported, not edits to the read-only Name column.
            if (e.RowIndex != -1 && e.ColumnIndex == 1)
                StepDataChanged();
        }
    
        private void dataGridViewEndpointsSelected_DataBindingComplete(object sender, System.Windows.Forms.DataGridViewBindingCompleteEventArgs e)
        {
            // Runs after each rebind of the selected grid, because a new binding replaces the
            // per-cell combo settings.
            for (int i = 0; i <= dataGridViewEndpointsSelected.Rows.Count - 1; i++)
            {
                System.Windows.Forms.DataGridViewComboBoxCell row = (System.Windows.Forms.DataGridViewComboBoxCell)dataGridViewEndpointsSelected.Rows[i].Cells[1];
    
                WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity endpoint = (WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity)dataGridViewEndpointsSelected.Rows[i].DataBoundItem;
    
                // The column lists every enum value, so a value outside the allowed list still
                // displays; such a cell is locked to it. An allowed value instead gets a combo
                // narrowed to Upsert, Read and Delete.
                if (!allowedEndpointActions.Contains(endpoint.ActionType))
                {
                    row.ReadOnly = true;
                    row.Value = endpoint.ActionType;
                }
                else
                    row.DataSource = allowedEndpointActions;
            }
        }
    
        private void textBoxSearch_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            FilterBySearchText();
        }
        
        private void FilterBySearchText()
        {
            // Case-insensitive substring match on Name after trimming; empty text matches every
            // endpoint because IndexOf of an empty string returns 0. Example: "user" keeps
            // "GetUsers".
            BindingList<WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity> until = new BindingList<WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity>(endpointsBinding.Where(n => n.Name.IndexOf(textBoxSearch.Text.Trim(), System.StringComparison.OrdinalIgnoreCase) >= 0).ToList());
            dataGridViewEndpoints.DataSource = until;
        }
    
        private void MoveEndpoint(System.Windows.Forms.DataGridView grid, BindingList<WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity> fromCollection, BindingList<WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity> toCollection, bool moveAll)
        {
            // SelectAll covers only rows currently shown, so with a search active "move all" moves
            // just the matches.
            if (moveAll)
                grid.SelectAll();
    
            if (grid.SelectedRows.Count > 0)
            {
                List<WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity> rangeEndpoints = grid.SelectedRows.Cast<System.Windows.Forms.DataGridViewRow>().Select(e => (WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity)e.DataBoundItem).ToList();
                // Adds first, then removes, working from the captured list rather than the grid's
                // live selection.
                rangeEndpoints.ForEach(toCollection.Add);
                rangeEndpoints.ForEach(f =>
                {
                    var ep = f;
                    // Removal matches by Name, so if two entities share a Name the first one in
                    // the list is removed.
                    fromCollection.Remove(fromCollection.First(g => g.Name == ep.Name));
                });
                // Rebuilds the left grid from endpointsBinding so it shows the move while keeping
                // the current search.
                FilterBySearchText();
                grid.ClearSelection();
                StepDataChanged();
            }
        }
        private void ShowAvailableEndpoints(List<WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity> endpoints)
        {
            // Sorts the caller's list in place; the BindingList wraps that same list instead of
            // copying it.
            endpoints.Sort(SortEndpoints);
            endpointsBinding = new BindingList<WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity>(endpoints);
            dataGridViewEndpoints.AutoGenerateColumns = false;
            // Setting DataSource to null first makes the grid rebind even if the new source looks
            // the same.
            dataGridViewEndpoints.DataSource = null;
            dataGridViewEndpoints.DataSource = endpointsBinding;
            // With AutoGenerateColumns off, only the designer column shows, bound here to Name.
            dataGridViewEndpoints.Columns["endpointPath"].DataPropertyName = "Name";
        }
    
        private static int SortEndpoints(WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity x, WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity y)
        {
            // Orders by Path ignoring case, then by Method; for example "/pets" GET and "/Pets"
            // POST tie on path and are ordered by Method.
            int compare = string.Compare(x.Path, y.Path, StringComparison.InvariantCultureIgnoreCase);
    
            return compare == 0 ? x.Method.CompareTo(y.Method) : compare;
        }
    
        private void ShowSelectedEndpoints()
        {
            selectedEndpoints = new BindingList<WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity>();
            dataGridViewEndpointsSelected.AutoGenerateColumns = false;
            dataGridViewEndpointsSelected.DataSource = null;
            dataGridViewEndpointsSelected.DataSource = selectedEndpoints;
            dataGridViewEndpointsSelected.Columns["endpointName"].DataPropertyName = "Name";
            System.Windows.Forms.DataGridViewComboBoxColumn endpointMethodSelectedComboBoxColumn = (System.Windows.Forms.DataGridViewComboBoxColumn)dataGridViewEndpointsSelected.Columns["endpointMethodSelected"];
            // The column-level source holds every ActionType value so any bound value can display;
            // DataBindingComplete narrows it per cell.
            endpointMethodSelectedComboBoxColumn.DataSource = Enum.GetValues(typeof(WelreRio.Rest.Importer.Base.ActionType));
            endpointMethodSelectedComboBoxColumn.ValueType = typeof(WelreRio.Rest.Importer.Base.ActionType);
            endpointMethodSelectedComboBoxColumn.DataPropertyName = "ActionType";
        }
    
        private static string BuildEndpointTooltip(WelreRio.Rest.Importer.OpenApi.Entity.EndpointEntity endpoint)
        {
            System.Text.StringBuilder tipBuilder = new System.Text.StringBuilder();
            tipBuilder.AppendLine(endpoint.Name);
    
            if (endpoint.Tags.Count > 0)
            {
                tipBuilder.Append("Tag");
                // Gives "Tag: a" for one tag and "Tags: a, b" for more than one.
                tipBuilder.Append(endpoint.Tags.Count > 1 ? "s:" : ":");
                tipBuilder.AppendLine(" " + string.Join(", ", endpoint.Tags));
            }
    
            // Collects the property names from responses and request bodies together, with
            // duplicates removed, so a type used in both appears once.
            List<string> properties = ((IEnumerable<WelreRio.Rest.Importer.OpenApi.Entity.BaseMessageExchangeEntity>)endpoint.Responses)
                .Concat(endpoint.RequestBodies)
                .Select(d => d.Property.Name)
                .Distinct()
                .ToList();
    
            if (properties.Any())
            {
                tipBuilder.Append("Data type");
                tipBuilder.Append(properties.Count() > 1 ? "s:" : ":");
                tipBuilder.AppendLine(" " + string.Join(", ", properties));
            }
    
            if (!string.IsNullOrWhiteSpace(endpoint.Summary))
                tipBuilder.AppendLine("Summary: " + endpoint.Summary);
    
            if (!string.IsNullOrWhiteSpace(endpoint.Description))
                tipBuilder.AppendLine("Description: " + endpoint.Description);
    
            return tipBuilder.ToString();
        }
    
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    
        /// <summary>
        /// Lays out a three-column table: the available grid in a 50% column, a 45-pixel button
        /// strip, and the selected grid in a 50% column, with the search box above. It also sets
        /// the button Names that OnButtonClick compares against and wires every grid and text box
        /// event handler used above.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            buttonAddEndpoint = new System.Windows.Forms.Button();
            buttonRemoveEndpoint = new System.Windows.Forms.Button();
            buttonAddAllEndpoints = new System.Windows.Forms.Button();
            buttonRemoveAllEndpoints = new System.Windows.Forms.Button();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            dataGridViewEndpointsSelected = new System.Windows.Forms.DataGridView();
            endpointName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            endpointMethodSelected = new System.Windows.Forms.DataGridViewComboBoxColumn();
            dataGridViewEndpoints = new System.Windows.Forms.DataGridView();
            endpointPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            searchLabel = new System.Windows.Forms.Label();
            textBoxSearch = new System.Windows.Forms.TextBox();
            endpointMethodAvailable = new System.Windows.Forms.DataGridViewTextBoxColumn();
            endpointPathAvailable = new System.Windows.Forms.DataGridViewTextBoxColumn();
            tableLayoutPanel2.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewEndpointsSelected).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dataGridViewEndpoints).BeginInit();
            SuspendLayout();
            // 
            // endpointsAddButton
            // 
            buttonAddEndpoint.Location = new System.Drawing.Point(3, 3);
            buttonAddEndpoint.Name = "endpointsAddButton";
            buttonAddEndpoint.Size = new System.Drawing.Size(34, 23);
            buttonAddEndpoint.TabIndex = 2;
            buttonAddEndpoint.Text = ">";
            buttonAddEndpoint.UseVisualStyleBackColor = true;
            buttonAddEndpoint.Click += new System.EventHandler(OnButtonClick);
            // 
            // endpointsRemoveButton
            // 
            buttonRemoveEndpoint.Location = new System.Drawing.Point(3, 107);
            buttonRemoveEndpoint.Name = "endpointsRemoveButton";
            buttonRemoveEndpoint.Size = new System.Drawing.Size(34, 23);
            buttonRemoveEndpoint.TabIndex = 3;
            buttonRemoveEndpoint.Text = "<";
            buttonRemoveEndpoint.UseVisualStyleBackColor = true;
            buttonRemoveEndpoint.Click += new System.EventHandler(OnButtonClick);
            // 
            // endpointAddAllButton
            // 
            buttonAddAllEndpoints.Location = new System.Drawing.Point(3, 32);
            buttonAddAllEndpoints.Margin = new System.Windows.Forms.Padding(3, 3, 3, 20);
            buttonAddAllEndpoints.Name = "endpointAddAllButton";
            buttonAddAllEndpoints.Size = new System.Drawing.Size(34, 23);
            buttonAddAllEndpoints.TabIndex = 4;
            buttonAddAllEndpoints.Text = ">>";
            buttonAddAllEndpoints.UseVisualStyleBackColor = true;
            buttonAddAllEndpoints.Click += new System.EventHandler(OnButtonClick);
            // 
            // endpointRemoveAllButton
            // 
            buttonRemoveAllEndpoints.Location = new System.Drawing.Point(3, 78);
            buttonRemoveAllEndpoints.Name = "endpointRemoveAllButton";
            buttonRemoveAllEndpoints.Size = new System.Drawing.Size(34, 23);
            buttonRemoveAllEndpoints.TabIndex = 5;
            buttonRemoveAllEndpoints.Text = "<<";
            buttonRemoveAllEndpoints.UseVisualStyleBackColor = true;
            buttonRemoveAllEndpoints.Click += new System.EventHandler(OnButtonClick);
            // 
            // label1
            // 
            searchLabel.Location = new System.Drawing.Point(11, 4);
            searchLabel.Name = "label1";
            searchLabel.Text = "Search:";
            searchLabel.AutoSize = true;
            searchLabel.TabIndex = 12;
            // 
            // textBoxSearch
            // 
            textBoxSearch.Location = new System.Drawing.Point(78, 3);
            textBoxSearch.Name = "textBoxSearch";
            textBoxSearch.Size = new System.Drawing.Size(292, 23);
            textBoxSearch.TabIndex = 13;
            textBoxSearch.KeyUp += new System.Windows.Forms.KeyEventHandler(textBoxSearch_KeyUp);
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel2.ColumnCount = 3;
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel2.Controls.Add(flowLayoutPanel1, 1, 0);
            tableLayoutPanel2.Controls.Add(dataGridViewEndpointsSelected, 2, 0);
            tableLayoutPanel2.Controls.Add(dataGridViewEndpoints, 0, 0);
            tableLayoutPanel2.Location = new System.Drawing.Point(10, 20);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.Size = new System.Drawing.Size(780, 570);
            tableLayoutPanel2.TabIndex = 8;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            flowLayoutPanel1.Controls.Add(buttonAddEndpoint);
            flowLayoutPanel1.Controls.Add(buttonAddAllEndpoints);
            flowLayoutPanel1.Controls.Add(buttonRemoveAllEndpoints);
            flowLayoutPanel1.Controls.Add(buttonRemoveEndpoint);
            flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            flowLayoutPanel1.Location = new System.Drawing.Point(370, 3);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(39, 564);
            flowLayoutPanel1.TabIndex = 9;
            // 
            // endpointsSelGrid
            // 
            dataGridViewEndpointsSelected.AllowUserToAddRows = false;
            dataGridViewEndpointsSelected.AllowUserToDeleteRows = false;
            dataGridViewEndpointsSelected.AllowUserToResizeColumns = false;
            dataGridViewEndpointsSelected.AllowUserToResizeRows = false;
            dataGridViewEndpointsSelected.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            dataGridViewEndpointsSelected.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            dataGridViewEndpointsSelected.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewEndpointsSelected.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dataGridViewEndpointsSelected.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dataGridViewEndpointsSelected.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewEndpointsSelected.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { endpointName, endpointMethodSelected });
            dataGridViewEndpointsSelected.GridColor = System.Drawing.SystemColors.ControlLightLight;
            dataGridViewEndpointsSelected.Location = new System.Drawing.Point(415, 3);
            dataGridViewEndpointsSelected.Name = "endpointsSelGrid";
            dataGridViewEndpointsSelected.RowHeadersVisible = false;
            dataGridViewEndpointsSelected.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridViewEndpointsSelected.Size = new System.Drawing.Size(362, 564);
            dataGridViewEndpointsSelected.TabIndex = 10;
            dataGridViewEndpointsSelected.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridViewEndpointsSelected_CellDoubleClick);
            dataGridViewEndpointsSelected.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridViewEndpointsSelected_CellValueChanged);
            dataGridViewEndpointsSelected.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(dataGridViewEndpointsSelected_DataBindingComplete);
            // 
            // endpointName
            // 
            endpointName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            endpointName.HeaderText = "Name";
            endpointName.Name = "endpointName";
            endpointName.ReadOnly = true;
            endpointName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            endpointName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // endpointMethodSelected
            // 
            endpointMethodSelected.HeaderText = "Op";
            endpointMethodSelected.Name = "endpointMethodSelected";
            endpointMethodSelected.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            endpointMethodSelected.Width = 80;
            // 
            // endpointsGrid
            // 
            dataGridViewEndpoints.AllowUserToAddRows = false;
            dataGridViewEndpoints.AllowUserToDeleteRows = false;
            dataGridViewEndpoints.AllowUserToResizeColumns = false;
            dataGridViewEndpoints.AllowUserToResizeRows = false;
            dataGridViewEndpoints.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            dataGridViewEndpoints.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            dataGridViewEndpoints.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewEndpoints.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dataGridViewEndpoints.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dataGridViewEndpoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewEndpoints.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { endpointPath });
            dataGridViewEndpoints.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            dataGridViewEndpoints.GridColor = System.Drawing.SystemColors.ControlLightLight;
            dataGridViewEndpoints.Location = new System.Drawing.Point(3, 3);
            dataGridViewEndpoints.Name = "endpointsGrid";
            dataGridViewEndpoints.ReadOnly = true;
            dataGridViewEndpoints.RowHeadersVisible = false;
            dataGridViewEndpoints.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridViewEndpoints.Size = new System.Drawing.Size(361, 564);
            dataGridViewEndpoints.TabIndex = 11;
            dataGridViewEndpoints.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridViewEndpoints_CellDoubleClick);
            dataGridViewEndpoints.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(dataGridViewEndpointsSelected_CellFormatting);
            // 
            // endpointPath
            // 
            endpointPath.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            endpointPath.HeaderText = "Name";
            endpointPath.Name = "endpointPath";
            endpointPath.ReadOnly = true;
            endpointPath.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            endpointPath.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // endpointMethodAvailable
            // 
            endpointMethodAvailable.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            endpointMethodAvailable.HeaderText = "Op";
            endpointMethodAvailable.Name = "endpointMethodAvailable";
            endpointMethodAvailable.ReadOnly = true;
            endpointMethodAvailable.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            endpointMethodAvailable.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // endpointTags
            // 
            endpointPathAvailable.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            endpointPathAvailable.HeaderText = "Tags";
            endpointPathAvailable.Name = "endpointTags";
            endpointPathAvailable.ReadOnly = true;
            endpointPathAvailable.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            endpointPathAvailable.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // SelectEndpointsUserControl
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            BackColor = System.Drawing.SystemColors.ControlLightLight;
            Controls.Add(searchLabel);
            Controls.Add(textBoxSearch);
            Controls.Add(tableLayoutPanel2);
            Name = "SelectEndpointsUserControl";
            Size = new System.Drawing.Size(800, 600);
            tableLayoutPanel2.ResumeLayout(false);
            flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridViewEndpointsSelected).EndInit();
            ((System.ComponentModel.ISupportInitialize)dataGridViewEndpoints).EndInit();
            ResumeLayout(false);
        }
    }
}
