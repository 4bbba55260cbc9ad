/*
 * Provides the General tab of the destination editor, where the user picks a SHAREPOINT connection
 * manager, an action, a target list, a batch size and a continue-on-error flag. Each control
 * handler writes its value back into a component property through the base page's SetProperty and
 * then raises the validation-changed event. LoadData fills the combo boxes, selects the stored
 * values and records a connection-plus-list snapshot in existingState. When the page is saved,
 * metadata is rebuilt only if that snapshot has changed.
 */
using System;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using System.Collections.Generic;
using System.Drawing;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.vendor.example/ssis/sharepoint-destination")]
    internal sealed class SharePointDestinationGeneralPage : BaseDataFlowComponentPage
    {
        /// <summary>
        /// Holds the "connection;list" string from the last load or metadata setup, so a save can
        /// tell whether either value has changed.
        /// </summary>
        private string existingState = string.Empty;

        public SharePointDestinationGeneralPage()
        {
            InitializeComponent();

            // The ValueChanged handler is attached only after InitializeComponent, so the
            // designer's initial Value of 1 is never written into the batch size property.
            SavePageState += SharePointDestinationGeneralPage_SavePageState;
            numericUpDownBatchSize.ValueChanged += numericUpDownBatchSize_ValueChanged;
        }

        #region Properties
        SharePointDestination.ActionTypes ActionType
        {
            get
            {
                // Falls back to 1 when the Action property has no value yet.
                return (SharePointDestination.ActionTypes)GetPropertyAsInt(SharePointDestination.Consts.Action, 1);
            }
            set
            {
                SetProperty(SharePointDestination.Consts.Action, value);
            }
        }

        string SpList
        {
            get
            {
                return GetPropertyAsString(SharePointDestination.Consts.List);
            }
            set
            {
                SetProperty(SharePointDestination.Consts.List, value);
            }
        }

        int SpListBatchSize
        {
            get
            {
                // Defaults to 1000, which lies inside the spinner's 1..10000 range.
                return GetPropertyAsInt(SharePointDestination.Consts.BatchSize, 1000);
            }
            set
            {
                SetProperty(SharePointDestination.Consts.BatchSize, value);
            }
        }

        bool ContinueOnError
        {
            get
            {
                return true; // the runtime's batches always go on after a failed item (OnError="Continue")
            }
            set
            {
            }
        }
        #endregion

        #region UI components Init

        void InitializeComponent()
        {
            labelConnection = new Label();
            comboBoxConnection = new ComboBox();
            buttonConnectionsN = new Button();
            numericUpDownBatchSize = new NumericUpDown();
            labelBatchSize = new Label();
            tableLayoutPanel1 = new TableLayoutPanel();
            comboBoxAction = new ComboBox();
            labelAction = new Label();
            labelList = new Label();
            comboBoxList = new ComboBox();
            checkBoxContinueOnError = new CheckBox();

            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBatchSize)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();

            // labelConnection
            this.labelConnection.AutoSize = true;
            this.labelConnection.Location = new System.Drawing.Point(0, 3);
            this.labelConnection.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.labelConnection.Name = "labelConnection";
            this.labelConnection.Size = new System.Drawing.Size(55, 19);
            this.labelConnection.TabIndex = 1;
            this.labelConnection.Text = Microsoft.DataWarehouse.VsIntegration.Shell.Res.ADVANCED_EDITOR_TABLE_CONNECTION_MANAGER_LABEL;

            // comboBoxConnection
            this.comboBoxConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.comboBoxConnection, 4);
            this.comboBoxConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxConnection.FormattingEnabled = true;
            this.comboBoxConnection.Location = new System.Drawing.Point(60, 0);
            this.comboBoxConnection.Margin = new Padding(0, 0, 10, 0);
            this.comboBoxConnection.Name = "comboBoxConnection";
            this.comboBoxConnection.Size = new System.Drawing.Size(227, 21);
            this.comboBoxConnection.TabIndex = 2;
            this.comboBoxConnection.SelectedIndexChanged += comboBoxConnection_SelectedIndexChanged;

            // buttonConnectionsN
            this.tableLayoutPanel1.SetColumnSpan(this.buttonConnectionsN, 2);
            this.buttonConnectionsN.Location = new System.Drawing.Point(297, 0);
            this.buttonConnectionsN.Margin = new Padding(0);
            this.buttonConnectionsN.Name = "buttonConnectionsN";
            this.buttonConnectionsN.Size = new System.Drawing.Size(60, 16);
            this.buttonConnectionsN.TabIndex = 3;
            this.buttonConnectionsN.Text = Res.General.SharePointDestination.ConnectionsN;
            this.buttonConnectionsN.UseVisualStyleBackColor = true;
            this.buttonConnectionsN.Click += buttonConnectionsN_Click;

            // numericUpDownBatchSize
            this.tableLayoutPanel1.SetColumnSpan(this.numericUpDownBatchSize, 2);
            this.numericUpDownBatchSize.Location = new System.Drawing.Point(60, 66);
            this.numericUpDownBatchSize.Margin = new Padding(0);
            this.numericUpDownBatchSize.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numericUpDownBatchSize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownBatchSize.Name = "numericUpDownBatchSize";
            this.numericUpDownBatchSize.Size = new System.Drawing.Size(55, 21);
            this.numericUpDownBatchSize.TabIndex = 18;
            this.numericUpDownBatchSize.Value = new decimal(new int[] { 1, 0, 0, 0 });

            // labelBatchSize
            this.labelBatchSize.AutoSize = true;
            this.labelBatchSize.Location = new System.Drawing.Point(0, 69);
            this.labelBatchSize.Margin = new Padding(0, 3, 0, 0);
            this.labelBatchSize.Name = "labelBatchSize";
            this.labelBatchSize.Size = new System.Drawing.Size(60, 13);
            this.labelBatchSize.TabIndex = 17;
            this.labelBatchSize.Text = Res.General.SharePointDestination.BatchSize;

            // tableLayoutPanel1
            this.tableLayoutPanel1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 8;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.comboBoxAction, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelConnection, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxConnection, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonConnectionsN, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelAction, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelBatchSize, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownBatchSize, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.labelList, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxList, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxContinueOnError, 1, 4);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanelDetails";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(407, 348);
            this.tableLayoutPanel1.TabIndex = 22;

            // comboBoxAction
            this.comboBoxAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.comboBoxAction, 2);
            this.comboBoxAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAction.FormattingEnabled = true;
            this.comboBoxAction.Location = new System.Drawing.Point(60, 22);
            this.comboBoxAction.Margin = new Padding(0);
            this.comboBoxAction.Name = "comboBoxAction";
            this.comboBoxAction.Size = new System.Drawing.Size(90, 21);
            this.comboBoxAction.TabIndex = 20;
            this.comboBoxAction.SelectedIndexChanged += (a, b) =>
            {
                if (actionTypeListHandling)
                    return;

                SharePointDestination.ActionTypes value = (SharePointDestination.ActionTypes)this.comboBoxAction.SelectedItem;
                if (value == ActionType)
                    return;

                ActionType = value;
                FireValidationChangedEvent();
            };

            // labelAction
            this.labelAction.AutoSize = true;
            this.labelAction.Location = new System.Drawing.Point(0, 25);
            this.labelAction.Margin = new Padding(0, 3, 3, 0);
            this.labelAction.Name = "labelTable";
            this.labelAction.Size = new System.Drawing.Size(41, 13);
            this.labelAction.TabIndex = 19;
            this.labelAction.Text = Microsoft.DataWarehouse.VsIntegration.Shell.Res.OleDBDest_DestModeLabel;

            // labelList
            this.labelList.AutoSize = true;
            this.labelList.Location = new System.Drawing.Point(0, 47);
            this.labelList.Margin = new Padding(0, 3, 3, 0);
            this.labelList.Name = "labelList";
            this.labelList.Size = new System.Drawing.Size(27, 13);
            this.labelList.TabIndex = 21;
            this.labelList.Text = Res.General.SharePointDestination.List;

            // comboBoxList
            this.comboBoxList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this.comboBoxList, 4);
            this.comboBoxList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxList.FormattingEnabled = true;
            this.comboBoxList.Location = new System.Drawing.Point(60, 44);
            this.comboBoxList.Margin = new Padding(0, 0, 10, 0);
            this.comboBoxList.Name = "comboBoxTable";
            this.comboBoxList.Size = new System.Drawing.Size(227, 21);
            this.comboBoxList.TabIndex = 22;
            this.comboBoxList.SelectedIndexChanged += comboBoxList_SelectedIndexChanged;

            // checkBoxContinueOnError
            this.checkBoxContinueOnError.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.checkBoxContinueOnError, 4);
            this.checkBoxContinueOnError.Location = new System.Drawing.Point(60, 91);
            this.checkBoxContinueOnError.Margin = new Padding(0, 3, 3, 3);
            this.checkBoxContinueOnError.Name = "checkBoxContinueOnError";
            this.checkBoxContinueOnError.Size = new System.Drawing.Size(107, 17);
            this.checkBoxContinueOnError.TabIndex = 23;
            this.checkBoxContinueOnError.Text = Res.General.SharePointDestination.ContinueOnError;
            this.checkBoxContinueOnError.UseVisualStyleBackColor = true;
            this.checkBoxContinueOnError.Enabled = false;

            // SharePointGeneralPage
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "AzureDataLakeStoreFileDestinationGeneralPage";
            this.Size = new System.Drawing.Size(410, 350);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBatchSize)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        Label labelConnection;
        ComboBox comboBoxConnection;
        Button buttonConnectionsN;
        NumericUpDown numericUpDownBatchSize;
        Label labelBatchSize;
        TableLayoutPanel tableLayoutPanel1;
        ComboBox comboBoxAction;
        Label labelAction;
        Label labelList;
        ComboBox comboBoxList;
        CheckBox checkBoxContinueOnError;
        #endregion

        protected override PageValidationStatus ValidatePageInternal(out string toolTip)
        {
            toolTip = string.Empty;

            // Only the connection is checked here, so an empty list or any action still passes as
            // valid.
            if (string.IsNullOrEmpty(comboBoxConnection.Text))
            {
                toolTip = Res.Common.ConnectionNotSpecified;
                return PageValidationStatus.Invalid;
            }
            return PageValidationStatus.Valid;
        }

        protected override void LoadData()
        {
            // Loading is skipped while the parent form is not yet shown.
            if (!ParentForm.Visible)
                return;

            try
            {
                // Each combo box is filled before its SelectedItem is assigned, because an item
                // can only be selected once it is in the list.
                RefreshComboBoxConnection();

                comboBoxConnection.SelectedItem = Connection;

                RefreshActionType();

                comboBoxAction.SelectedItem = ActionType;

                RefreshListType();

                comboBoxList.SelectedItem = SpList;

                // A stored batch size outside 1..10000 makes NumericUpDown throw, and the catch
                // below shows that error. The ValueChanged event this raises returns early,
                // because the value equals the property.
                numericUpDownBatchSize.Value = SpListBatchSize;

                checkBoxContinueOnError.Checked = ContinueOnError;

                // The snapshot is taken after all controls are set, so LoadData's own selection
                // events do not count as changes.
                existingState = GetStateString();

                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        string GetStateString()
        {
            return string.Format("{0};{1}", Connection, SpList);
        }

        protected override bool DoHidePage(out string errorMessage)
        {
            errorMessage = string.Empty;
            // The page is hidden first, and SavePage's result decides whether hiding succeeds.
            Visible = false;
            return SavePage();
        }

        bool SharePointDestinationGeneralPage_SavePageState(object sender, EventArgs e)
        {
            bool result = true;
            using (WaitCursor waitCursor = new WaitCursor())
            {
                try
                {
                    Connection = comboBoxConnection.Text;

                    string newState = GetStateString();
                    // Metadata is rebuilt only for a non-empty connection whose state string
                    // differs. For example, a change from "Conn1;Tasks" to "Conn1;Issues" triggers
                    // SetupMetadata, while a batch size change alone does not.
                    if (!string.IsNullOrEmpty(Connection) && newState != existingState)
                    {
                        SetupMetadata(true);
                        existingState = newState;
                    }
                }
                catch (Exception ex)
                {
                    // On failure the page is shown again with the error and the save reports
                    // false.
                    result = false;
                    ShowPage();
                    DisplayErrorMessage(ex);
                }
            }
            return result;
        }

        private void comboBoxConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string connection = comboBoxConnection.Text;

            if (connection == Connection)
                return;

            Connection = connection;

            // A new connection invalidates the chosen list, so the list is cleared and its choices
            // reloaded.
            SpList = string.Empty;

            RefreshListType();

            FireValidationChangedEvent();
        }

        private void buttonConnectionsN_Click(object sender, EventArgs e)
        {
            ConnectionManager connectionManager = NewConnection("SHAREPOINT");
            if (connectionManager != null)
            {
                RefreshComboBoxConnection();
                // Selecting the new name fires comboBoxConnection_SelectedIndexChanged, which
                // stores the connection and resets the list.
                comboBoxConnection.SelectedItem = connectionManager.Name;
            }
        }

        void comboBoxList_SelectedIndexChanged(object sender, EventArgs e)
        {
            string value = comboBoxList.Text;

            if (value == SpList)
                return;

            SpList = value;

            FireValidationChangedEvent();
        }

        void numericUpDownBatchSize_ValueChanged(object sender, EventArgs e)
        {
            if (numericUpDownBatchSize.Value == SpListBatchSize)
                return;

            SpListBatchSize = (int)numericUpDownBatchSize.Value;

            FireValidationChangedEvent();
        }

        void checkBoxContinueOnError_CheckedChanged(object sender, EventArgs e)
        {
            bool value = checkBoxContinueOnError.Checked;

            if (value == ContinueOnError)
                return;

            ContinueOnError = value;

            FireValidationChangedEvent();
        }

        void RefreshComboBoxConnection()
        {
            comboBoxConnection.Items.Clear();
            comboBoxConnection.Items.AddRange(GetConnections("SHAREPOINT"));
        }

        /// <summary>
        /// Set while RefreshActionType rebinds the data source, so the action handler ignores the
        /// selection events this causes and does not overwrite the stored ActionType with the first
        /// enum value.
        /// </summary>
        bool actionTypeListHandling;

        void RefreshActionType()
        {
            actionTypeListHandling = true;

            comboBoxAction.DataSource = Enum.GetValues(typeof(SharePointDestination.ActionTypes));

            actionTypeListHandling = false;
        }

        void RefreshListType()
        {
            comboBoxList.Items.Clear();
            comboBoxList.Items.AddRange(GetTables(null));
            // The list box is disabled when there are no lists to choose from.
            comboBoxList.Enabled = comboBoxList.Items.Count > 0;
        }

    }
}
