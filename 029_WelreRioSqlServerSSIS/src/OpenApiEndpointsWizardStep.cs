/*
 * Lets the user choose which OpenAPI endpoints to import by moving them between an available grid
 * and a selected grid, and gives each selected endpoint an action type. LoadStep fills
 * originalEndpoints from the adapter's content-type-filtered endpoints, sorted by path and then
 * method, and starts additionalEndpoints empty. The buttons and double-clicks move entities
 * between the two BindingLists, and the name filter then rebuilds the available grid's view.
 * Validate needs at least one selected endpoint and none marked Execute, and DoWork writes the
 * selection to State.Adapter.Endpoints. The actions list is set only in InitStep and is read
 * whenever the selected grid binds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WelreRio.Rest.Importer;
using WelreRio.Rest.Importer.Base;
using WelreRio.Rest.Importer.Base.Adapter;

using WelreRio.Rest.Importer.OpenApi;
using WelreRio.Rest.Importer.OpenApi.Entity;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class OpenApiEndpointsWizardStep : OpenApiWizardStepWrapper
    {
        #region Constructors

        public OpenApiEndpointsWizardStep()
        {
            InitializeComponent();
        }

        #endregion

        #region Overrides

        public override void InitStep()
        {
            StepTitle = LocalizationMsg.OPENAPI_ENDPOINTS_WIZARDSTEP_TITLE;
            NextStep = new OpenApiTypeMapWizardStep();
            // These three are the only action types offered in a row's combo box; any endpoint
            // already holding another type is shown locked to it.
            actions =
                new List<ActionType>
                    {
                        ActionType.Select,
                        ActionType.Insert,
                        ActionType.Delete
                    };
        }

        public override void LoadStep()
        {
            filterTextBox.Text = string.Empty;
            // The filter is cleared first so the available grid starts unfiltered;
            // LoadAvailableEndpoints also sorts the adapter's list in place.
            LoadAvailableEndpoints(State.Adapter.GetFilteredEndpointsByContentType());
            // The selected list is recreated empty, so any earlier selection is dropped each time
            // the step loads.
            LoadWizardStepData();
        }

        public override bool Validate(out string errorMessageTitle, out string errorMessageText)
        {
            errorMessageText = string.Empty;
            errorMessageTitle = string.Empty;

            // Only the title is set on failure; the message text always stays empty.
            if (!additionalEndpoints.Any())
            {
                errorMessageTitle = Constants.WIZARDSTEP_VALIDATE_ERROR__NO_ENDPPOINT_SELECT;
            }
            else if (additionalEndpoints.Count(c=>c.ActionType==ActionType.Execute)>0)
            {
                errorMessageTitle = Constants.WIZARDSTEP_VALIDATE_ERROR__ENDPOINT_CANNOT_BE_MARKED_WITH_EXECUTE;
            }

            // True exactly when neither check above set a title.
            return errorMessageTitle == string.Empty;
        }

        public override bool DoWork()
        {
            // The adapter gets a new list, but it holds the same entity objects as the grid.
            State.Adapter.Endpoints = new List<EndpointEntity>(additionalEndpoints.ToList());
            return true;
        }

        private void ButtonGroup_Click(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            if (btn != null)
            {
                var btnName = btn.Name;
                // Buttons are told apart by their Name, and each one picks a source grid and list,
                // a target list, and whether to take every row.
                if (btnName == addSingleButton.Name)
                {
                    MoveSelectedEndpoints(availableEndpointsDataGridView, originalEndpoints, additionalEndpoints, false);
                }
                else if (btnName == addAllButton.Name)
                {
                    MoveSelectedEndpoints(availableEndpointsDataGridView, originalEndpoints, additionalEndpoints, true);
                }
                else if (btnName == removeSingleButton.Name)
                {
                    MoveSelectedEndpoints(selectedEndpointsDataGridView, additionalEndpoints, originalEndpoints, false);
                }
                else if (btnName == removeAllButton.Name)
                {
                    MoveSelectedEndpoints(selectedEndpointsDataGridView, additionalEndpoints, originalEndpoints, true);
                }
            }
        }

        private void DataGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            MoveSelectedEndpoints(availableEndpointsDataGridView, originalEndpoints, additionalEndpoints, false);
        }

        private void SelectedGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            MoveSelectedEndpoints(selectedEndpointsDataGridView, additionalEndpoints, originalEndpoints, false);
        }

        private void SelectedGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Column 1 is ActionTypeColumn, the second column added to this grid; row -1 is the
            // header.
            if (e.RowIndex != -1 && e.ColumnIndex == 1)
            {
                StepDataChanged();
            }
        }

        private void GridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Example: a selected endpoint whose ActionType is Execute is not in actions, so its
            // cell becomes read-only showing Execute, and Validate keeps failing until that row is
            // moved back.
            for (var rowIndex = 0; rowIndex <= selectedEndpointsDataGridView.Rows.Count - 1; rowIndex++)
            {
                var cbc = (DataGridViewComboBoxCell)selectedEndpointsDataGridView.Rows[rowIndex].Cells[1];
                var endpoint = (EndpointEntity)selectedEndpointsDataGridView.Rows[rowIndex].DataBoundItem;
                if (!actions.Contains(endpoint.ActionType))
                {
                    cbc.ReadOnly = true;
                    cbc.Value = endpoint.ActionType;
                }
                else
                {
                    cbc.DataSource = actions;
                }
            }
        }

        private void FilterTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            SearchEndpoint();
        }

        #endregion

        #region Service functions

        private void SearchEndpoint()
        {
            // IndexOf with an empty string returns 0, so an empty or blank filter keeps every
            // endpoint. The grid is bound to this new copy, not to originalEndpoints.
            var filteredEndpoints = new BindingList<EndpointEntity>(originalEndpoints.Where(FilterFunc).ToList());
            availableEndpointsDataGridView.DataSource = filteredEndpoints;
        }

        private void MoveSelectedEndpoints(DataGridView fromGrid,
                                           BindingList<EndpointEntity> fromCollection,
                                           BindingList<EndpointEntity> toCollection,
                                           bool allItems)
        {
            if (allItems)
            {
                // SelectAll reaches only the rows the grid shows, so "add all" under a filter
                // moves just the matching endpoints.
                fromGrid.SelectAll();
            }

            if (fromGrid.SelectedRows.Count > 0)
            {
                var items = fromGrid.SelectedRows.Cast<DataGridViewRow>().Select(e => (EndpointEntity)e.DataBoundItem).ToList();
                // Items are added to the target before being removed from the source.
                items.ForEach(toCollection.Add);
                items.ForEach(item =>
                {
                    var itemInList = item;
                    // Removal matches by Name and takes the first hit; First throws if no entity
                    // has that name.
                    fromCollection.Remove(
                        fromCollection.First(
                            i =>
                            i.Name == itemInList.Name
                        )
                    );
                });
                // The available grid shows a filtered copy, so it is rebuilt from
                // originalEndpoints after every move, in either direction.
                SearchEndpoint();
                fromGrid.ClearSelection();
                // Tells the wizard the step's data changed after each move.
                StepDataChanged();
            }
        }

        private void LoadAvailableEndpoints(List<EndpointEntity> endpoints)
        {
            endpoints.Sort(SortEndpointListFunc);
            originalEndpoints = new BindingList<EndpointEntity>(endpoints);
            availableEndpointsDataGridView.AutoGenerateColumns = false;
            // Setting the source to null first forces a full rebind even if the same list were
            // assigned again.
            availableEndpointsDataGridView.DataSource = null;
            availableEndpointsDataGridView.DataSource = originalEndpoints;
            availableEndpointsDataGridView.Columns[NameColumn.Name].DataPropertyName = Constants.PROPERTY__NAME;
        }

        private void LoadWizardStepData()
        {
            additionalEndpoints = new BindingList<EndpointEntity>();
            selectedEndpointsDataGridView.AutoGenerateColumns = false;
            selectedEndpointsDataGridView.DataSource = null;
            selectedEndpointsDataGridView.DataSource = additionalEndpoints;
            selectedEndpointsDataGridView.Columns[nameAdditionalColumn.Name].DataPropertyName = Constants.PROPERTY__NAME;

            // Column lookups use each field's own Name, so they stay valid whatever string the
            // designer assigned.
            var actionTypeColumn = (DataGridViewComboBoxColumn)selectedEndpointsDataGridView.Columns[ActionTypeColumn.Name];
            // The column lists every ActionType so any stored value can be shown;
            // GridView_DataBindingComplete narrows each row's cell to actions afterwards.
            actionTypeColumn.DataSource = Enum.GetValues(typeof(ActionType));
            actionTypeColumn.ValueType = typeof(ActionType);
            actionTypeColumn.DataPropertyName = Constants.PROPERTY__ACTION_TYPE;
        }

        private static int SortEndpointListFunc(EndpointEntity x, EndpointEntity y)
        {
            // Example: "/pets" and "/Pets" compare equal ignoring case, so Method decides their
            // order.
            var pathCompareResult = string.Compare(x.Path, y.Path, StringComparison.InvariantCultureIgnoreCase);
            return pathCompareResult == 0 ? x.Method.CompareTo(y.Method) : pathCompareResult;
        }

        private static string GetEndpointTooltipText(EndpointEntity endpoint)
        {
            var sb = new StringBuilder();
            sb.AppendLine(endpoint.Name);
            if (endpoint.Tags.Count > 0)
            {
                sb.Append("TAG");
                // One tag gives "TAG: a"; two give "TAGS: a, b".
                sb.Append(endpoint.Tags.Count > 1 ? "S" : string.Empty);
                sb.AppendLine(": " + string.Join(", ", endpoint.Tags));
            }

            // Each property name is listed once even if it appears in both responses and request
            // bodies.
            var connectionNames = endpoint.Responses.Concat(endpoint.RequestBodies)
                                    .Select(d => d.Property.Name)
                                    .Distinct()
                                    .ToList();
            if (connectionNames.Any())
            {
                sb.Append("CONNECTION");
                sb.Append(connectionNames.Count() > 1 ? "S" : string.Empty);
                sb.AppendLine(": " + string.Join(", ", connectionNames));
            }

            // Blank or whitespace-only summaries and descriptions are left out.
            if (!string.IsNullOrWhiteSpace(endpoint.Summary))
            {
                sb.AppendLine("SUMMARY: " + endpoint.Summary);
            }

            if (!string.IsNullOrWhiteSpace(endpoint.Description))
            {
                sb.AppendLine("DESCRIPTION: " + endpoint.Description);
            }

            return sb.ToString();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Every endpoint not yet selected; the available grid shows a filtered view of it.
        /// </summary>
        private BindingList<EndpointEntity> originalEndpoints;

        /// <summary>
        /// Endpoints the user has picked, bound directly to the selected grid.
        /// </summary>
        private BindingList<EndpointEntity> additionalEndpoints;

        /// <summary>
        /// Action types the user may pick in a row's combo box.
        /// </summary>
        private List<ActionType> actions;

        #endregion

        #region IDisposable Pattern Implementation

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Designer Generated Code

        private System.ComponentModel.IContainer components;

        private Button addSingleButton;
        private Button removeSingleButton;
        private Button addAllButton;
        private Button removeAllButton;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel buttonsFlowLayoutPanel;
        private DataGridView selectedEndpointsDataGridView;
        private DataGridViewTextBoxColumn nameAdditionalColumn;
        private DataGridView availableEndpointsDataGridView;
        private DataGridViewTextBoxColumn NameColumn;
        private DataGridViewTextBoxColumn TagColumn;
        private DataGridViewTextBoxColumn PathColumn;
        private Label label1;
        private TextBox filterTextBox;
        private DataGridViewComboBoxColumn ActionTypeColumn;

        private bool FilterFunc(EndpointEntity endpointEntity)
        {
            // Case-insensitive substring match on the trimmed filter text.
            return endpointEntity.Name.IndexOf(filterTextBox.Text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Builds the three-column layout with the available grid, the move buttons and the
        /// selected grid; the available grid's CellFormatting handler sets each cell's tooltip from
        /// GetEndpointTooltipText for its row's endpoint.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            this.addSingleButton = new System.Windows.Forms.Button();
            this.removeAllButton = new System.Windows.Forms.Button();
            this.addAllButton = new System.Windows.Forms.Button();
            this.removeSingleButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.selectedEndpointsDataGridView = new System.Windows.Forms.DataGridView();
            this.nameAdditionalColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ActionTypeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.availableEndpointsDataGridView = new System.Windows.Forms.DataGridView();
            this.TagColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.filterTextBox = new System.Windows.Forms.TextBox();
            this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PathColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tableLayoutPanel1.SuspendLayout();
            this.buttonsFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.selectedEndpointsDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.availableEndpointsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // addSingleButton
            // 
            this.addSingleButton.Location = new System.Drawing.Point(3, 3);
            this.addSingleButton.Name = "addSingleButton";
            this.addSingleButton.Size = new System.Drawing.Size(34, 23);
            this.addSingleButton.TabIndex = 2;
            this.addSingleButton.Text = ">";
            this.addSingleButton.UseVisualStyleBackColor = true;
            this.addSingleButton.Click += new System.EventHandler(this.ButtonGroup_Click);
            // 
            // removeAllButton
            // 
            this.removeAllButton.Location = new System.Drawing.Point(3, 78);
            this.removeAllButton.Name = "removeAllButton";
            this.removeAllButton.Size = new System.Drawing.Size(34, 23);
            this.removeAllButton.TabIndex = 5;
            this.removeAllButton.Text = "<<";
            this.removeAllButton.UseVisualStyleBackColor = true;
            this.removeAllButton.Click += new System.EventHandler(this.ButtonGroup_Click);
            // 
            // addAllButton
            // 
            this.addAllButton.Location = new System.Drawing.Point(3, 32);
            this.addAllButton.Margin = new System.Windows.Forms.Padding(3, 3, 3, 20);
            this.addAllButton.Name = "addAllButton";
            this.addAllButton.Size = new System.Drawing.Size(34, 23);
            this.addAllButton.TabIndex = 4;
            this.addAllButton.Text = ">>";
            this.addAllButton.UseVisualStyleBackColor = true;
            this.addAllButton.Click += new System.EventHandler(this.ButtonGroup_Click);
            // 
            // removeSingleButton
            // 
            this.removeSingleButton.Location = new System.Drawing.Point(3, 107);
            this.removeSingleButton.Name = "removeSingleButton";
            this.removeSingleButton.Size = new System.Drawing.Size(34, 23);
            this.removeSingleButton.TabIndex = 3;
            this.removeSingleButton.Text = "<";
            this.removeSingleButton.UseVisualStyleBackColor = true;
            this.removeSingleButton.Click += new System.EventHandler(this.ButtonGroup_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(11, 4);
            this.label1.Name = "label1";
            this.label1.Text = "Filter by endpoint name:";
            this.label1.AutoSize = true;
            this.label1.TabIndex = 12;
            // 
            // filterTextBox
            // 
            this.filterTextBox.Location = new System.Drawing.Point(78, 3);
            this.filterTextBox.Name = "endpointFilterNameBox";
            this.filterTextBox.Size = new System.Drawing.Size(292, 23);
            this.filterTextBox.TabIndex = 13;
            this.filterTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FilterTextBox_KeyUp);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.buttonsFlowLayoutPanel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.selectedEndpointsDataGridView, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.availableEndpointsDataGridView, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 20);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(780, 570);
            this.tableLayoutPanel1.TabIndex = 8;
            // 
            // buttonsFlowLayoutPanel
            // 
            this.buttonsFlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonsFlowLayoutPanel.Controls.Add(this.addSingleButton);
            this.buttonsFlowLayoutPanel.Controls.Add(this.addAllButton);
            this.buttonsFlowLayoutPanel.Controls.Add(this.removeAllButton);
            this.buttonsFlowLayoutPanel.Controls.Add(this.removeSingleButton);
            this.buttonsFlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.buttonsFlowLayoutPanel.Location = new System.Drawing.Point(370, 3);
            this.buttonsFlowLayoutPanel.Name = "buttonsFlowLayoutPanel";
            this.buttonsFlowLayoutPanel.Size = new System.Drawing.Size(39, 564);
            this.buttonsFlowLayoutPanel.TabIndex = 9;
            // 
            // selectedEndpointsDataGridView
            // 
            this.selectedEndpointsDataGridView.AllowUserToAddRows = false;
            this.selectedEndpointsDataGridView.AllowUserToDeleteRows = false;
            this.selectedEndpointsDataGridView.AllowUserToResizeColumns = false;
            this.selectedEndpointsDataGridView.AllowUserToResizeRows = false;
            this.selectedEndpointsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.selectedEndpointsDataGridView.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.selectedEndpointsDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.selectedEndpointsDataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.selectedEndpointsDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.selectedEndpointsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.selectedEndpointsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameAdditionalColumn,
            this.ActionTypeColumn});
            this.selectedEndpointsDataGridView.GridColor = System.Drawing.SystemColors.ControlLightLight;
            this.selectedEndpointsDataGridView.Location = new System.Drawing.Point(415, 3);
            this.selectedEndpointsDataGridView.Name = "selectedEndpointsDataGridView";
            this.selectedEndpointsDataGridView.RowHeadersVisible = false;
            this.selectedEndpointsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.selectedEndpointsDataGridView.Size = new System.Drawing.Size(362, 564);
            this.selectedEndpointsDataGridView.TabIndex = 10;
            this.selectedEndpointsDataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.SelectedGridView_CellDoubleClick);
            this.selectedEndpointsDataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.SelectedGridView_CellValueChanged);
            this.selectedEndpointsDataGridView.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.GridView_DataBindingComplete);
            // 
            // nameAdditionalColumn
            // 
            this.nameAdditionalColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.nameAdditionalColumn.HeaderText = "Name";
            this.nameAdditionalColumn.Name = "nameAdditionalColumn";
            this.nameAdditionalColumn.ReadOnly = true;
            this.nameAdditionalColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.nameAdditionalColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ActionTypeColumn
            // 
            this.ActionTypeColumn.HeaderText = "Action Type";
            this.ActionTypeColumn.Name = "TagColumn";
            this.ActionTypeColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ActionTypeColumn.Width = 80;
            // 
            // availableEndpointsDataGridView
            // 
            this.availableEndpointsDataGridView.AllowUserToAddRows = false;
            this.availableEndpointsDataGridView.AllowUserToDeleteRows = false;
            this.availableEndpointsDataGridView.AllowUserToResizeColumns = false;
            this.availableEndpointsDataGridView.AllowUserToResizeRows = false;
            this.availableEndpointsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.availableEndpointsDataGridView.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.availableEndpointsDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.availableEndpointsDataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.availableEndpointsDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.availableEndpointsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.availableEndpointsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.NameColumn});
            this.availableEndpointsDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.availableEndpointsDataGridView.GridColor = System.Drawing.SystemColors.ControlLightLight;
            this.availableEndpointsDataGridView.Location = new System.Drawing.Point(3, 3);
            this.availableEndpointsDataGridView.Name = "availableEndpointsDataGridView";
            this.availableEndpointsDataGridView.ReadOnly = true;
            this.availableEndpointsDataGridView.RowHeadersVisible = false;
            this.availableEndpointsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.availableEndpointsDataGridView.Size = new System.Drawing.Size(361, 564);
            this.availableEndpointsDataGridView.TabIndex = 11;
            this.availableEndpointsDataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGrid_CellDoubleClick);
            this.availableEndpointsDataGridView.CellFormatting += (sender, args) =>
                                                                  {
                                                                      if (args.RowIndex != -1)
                                                                      {
                                                                          var endpoint =
                                                                              (EndpointEntity)availableEndpointsDataGridView.Rows[args.RowIndex].DataBoundItem;
                                                                          availableEndpointsDataGridView.Rows[args.RowIndex].Cells
                                                                              [args.ColumnIndex]
                                                                              .ToolTipText =
                                                                              GetEndpointTooltipText(endpoint);
                                                                      }
                                                                  };
            // 
            // NameColumn
            // 
            this.NameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.NameColumn.HeaderText = "Name";
            this.NameColumn.Name = "NameColumn";
            this.NameColumn.ReadOnly = true;
            this.NameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.NameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // TagColumn
            // 
            this.TagColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.TagColumn.HeaderText = "Tag";
            this.TagColumn.Name = "TagColumn";
            this.TagColumn.ReadOnly = true;
            this.TagColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.TagColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // PathColumn
            // 
            this.PathColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.PathColumn.HeaderText = "Path";
            this.PathColumn.Name = "PathColumn";
            this.PathColumn.ReadOnly = true;
            this.PathColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.PathColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Endpoints1WizardStep
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.filterTextBox);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "Endpoints1WizardStep";
            this.Size = new System.Drawing.Size(800, 600);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.buttonsFlowLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.selectedEndpointsDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.availableEndpointsDataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
