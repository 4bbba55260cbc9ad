/*
 * Builds the General tab of the MongoDB destination editor. It shows the component's stored
 * settings in controls and writes them back when the page is saved. Each setting is read and
 * written through a typed property over the component's custom properties, and unset properties
 * fall back to defaults. Picking a connection reloads the collection list. On save, metadata setup
 * runs again only when the connection, action type, collection or concurrency differ from the
 * values last loaded or saved.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://docs.vendor.example/ssis/mongodb-destination")]
    internal sealed class MongoDbDestinationGeneralPage : BaseDataFlowComponentPage
    {
        /// <summary>The connection type of the MongoDB connection manager, which the page lists and creates.</summary>
        private const string WelreRio_SSIS_MongoDbConnectionManager = MongoDbConnectionManager.ConnectionTypeName;

        private System.Windows.Forms.Label lblConnection;
        private ConnectionSelector cmbConnection;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnNewConnection;
        private System.Windows.Forms.ComboBox cmbActionType;
        private System.Windows.Forms.ComboBox cmbCollection;
        private System.Windows.Forms.Label lblCollection;
        private System.Windows.Forms.Label lblActionBulkCommitSize;
        private System.Windows.Forms.NumericUpDown numBatchSize;
        private System.Windows.Forms.NumericUpDown numBatchParallelism;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbTSModes;
        private System.Windows.Forms.Label lblTS;
        private System.Windows.Forms.CheckBox checkBoxMakeFieldNamesBsonCompliant;
        private string oldSettings = string.Empty;

        public MongoDbDestinationGeneralPage()
        {
            InitializeComponent();
            // InitializeControls fills the combo boxes, so it must run after InitializeComponent
            // has created them.
            InitializeControls();

            // Any non-negative int fits the batch size, so the stored value loads and the (int)
            // cast on save cannot overflow.
            numBatchSize.Minimum = 0;
            numBatchSize.Maximum = int.MaxValue;

            // Concurrency is limited to 1 through 5000. Loading a stored value outside this range
            // throws, and LoadData catches the exception and shows it.
            numBatchParallelism.Minimum = 1;
            numBatchParallelism.Maximum = 5000;

            SavePageState += OnSavePageState;
        }

        private MongoDbDestination.ActionTypes ActionType
        {
            // When the property is unset, the action type defaults to Create, the batch size and
            // concurrency to 500, the timezone mode to 0 and the BSON checkbox to false.
            get { return (MongoDbDestination.ActionTypes)GetPropertyAsInt("ActionType", (int)MongoDbDestination.ActionTypes.Create); }
            set { SetProperty("ActionType", (int)value); }
        }
        
        private string Collection
        {
            get { return GetPropertyAsString("Collection"); }
            set { SetProperty("Collection", value); }
        }

        private int ActionBulkCommitSize
        {
            get { return GetPropertyAsInt("ActionBulkCommitSize", 500); }
            set { SetProperty("ActionBulkCommitSize", value); }
        }

        private int BatchParallelism
        {
            get { return GetPropertyAsInt("BatchParallelism", 500); }
            set { SetProperty("BatchParallelism", value); }
        }

        private MongoDbDestination.TimezoneProcessingMode TimezoneProcessing
        {
            get { return (MongoDbDestination.TimezoneProcessingMode)GetPropertyAsInt("TimezoneProcessing", 0); }
            set { SetProperty("TimezoneProcessing", (int)value); }
        }

        private bool MakeFieldNamesBsonCompliant
        {
            get { return GetPropertyAsBool("MakeFieldNamesBsonCompliant", false); }
            set { SetProperty("MakeFieldNamesBsonCompliant", value); }
        }

        /// <summary>
        /// Creates and places the controls and wires their events. The two numeric boxes are kept
        /// in BeginInit/EndInit and layout is suspended until every control has been added.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblConnection = new System.Windows.Forms.Label();
            cmbCollection = new System.Windows.Forms.ComboBox();
            lblCollection = new System.Windows.Forms.Label();
            cmbConnection = new ConnectionSelector();
            label1 = new System.Windows.Forms.Label();
            btnNewConnection = new System.Windows.Forms.Button();
            cmbActionType = new System.Windows.Forms.ComboBox();
            lblActionBulkCommitSize = new System.Windows.Forms.Label();
            numBatchSize = new System.Windows.Forms.NumericUpDown();
            numBatchParallelism = new System.Windows.Forms.NumericUpDown();
            label4 = new System.Windows.Forms.Label();
            cmbTSModes = new System.Windows.Forms.ComboBox();
            lblTS = new System.Windows.Forms.Label();
            checkBoxMakeFieldNamesBsonCompliant = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)numBatchSize).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numBatchParallelism).BeginInit();
            this.SuspendLayout();
            
            this.lblConnection.AutoSize = true;
            this.lblConnection.Location = new System.Drawing.Point(0, 30);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Size = new System.Drawing.Size(41, 13);
            this.lblConnection.TabIndex = 4;
            this.lblConnection.Text = "Action";
            
            cmbCollection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbCollection.Enabled = false;
            cmbCollection.FormattingEnabled = true;
            cmbCollection.Location = new System.Drawing.Point(60, 55);
            cmbCollection.Name = "cmbCollection";
            cmbCollection.Size = new System.Drawing.Size(160, 21);
            cmbCollection.TabIndex = 7;
            cmbCollection.SelectedIndexChanged += new System.EventHandler(ConnectionTableSelectedIndexChanged);
            
            lblCollection.AutoSize = true;
            lblCollection.Location = new System.Drawing.Point(0, 58);
            lblCollection.Name = "lblCollection";
            lblCollection.Size = new System.Drawing.Size(57, 13);
            lblCollection.TabIndex = 6;
            lblCollection.Text = "Collection";
            // cmbConnection
            cmbConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbConnection.FormattingEnabled = true;
            cmbConnection.Location = new System.Drawing.Point(60, 0);
            cmbConnection.Name = "cmbConnection";
            cmbConnection.Size = new System.Drawing.Size(203, 21);
            cmbConnection.TabIndex = 2;
            cmbConnection.SelectedIndexChanged += new System.EventHandler(ConnectionSelectedIndexChanged);
            // label1
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(0, 3);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(65, 13);
            label1.TabIndex = 1;
            label1.Text = "Connection:";
            // btnNewConnection
            btnNewConnection.Location = new System.Drawing.Point(269, 0);
            btnNewConnection.Name = "btnNewConnection";
            btnNewConnection.Size = new System.Drawing.Size(60, 16);
            btnNewConnection.TabIndex = 3;
            btnNewConnection.Text = "New...";
            btnNewConnection.UseVisualStyleBackColor = true;
            btnNewConnection.Click += new System.EventHandler(NewConnectionClick);
            // cmbActionType
            cmbActionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbActionType.FormattingEnabled = true;
            cmbActionType.Location = new System.Drawing.Point(60, 27);
            cmbActionType.Name = "cmbActionType";
            cmbActionType.Size = new System.Drawing.Size(83, 21);
            cmbActionType.TabIndex = 5;
            cmbActionType.SelectedIndexChanged += new System.EventHandler(cmbActionType_SelectedIndexChanged);
            // lblActionBulkCommitSize
            lblActionBulkCommitSize.AutoSize = true;
            lblActionBulkCommitSize.Location = new System.Drawing.Point(152, 30);
            lblActionBulkCommitSize.Name = "lblActionBulkCommitSize";
            lblActionBulkCommitSize.Size = new System.Drawing.Size(59, 13);
            lblActionBulkCommitSize.TabIndex = 8;
            lblActionBulkCommitSize.Text = "Batch size";
            numBatchSize.Location = new System.Drawing.Point(212, 27);
            numBatchSize.Name = "numBatchSize";
            numBatchSize.Size = new System.Drawing.Size(51, 21);
            numBatchSize.TabIndex = 9;
            // numBatchParallelism
            numBatchParallelism.Location = new System.Drawing.Point(60, 84);
            numBatchParallelism.Name = "numBatchParallelism";
            numBatchParallelism.Size = new System.Drawing.Size(60, 21);
            numBatchParallelism.TabIndex = 11;
            // label4
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(0, 87);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(66, 13);
            label4.TabIndex = 10;
            label4.Text = "Concurrency";
            // cmbTSModes
            cmbTSModes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cmbTSModes.FormattingEnabled = true;
            cmbTSModes.Location = new System.Drawing.Point(60, 111);
            cmbTSModes.Name = "cmbTSModes";
            cmbTSModes.Size = new System.Drawing.Size(83, 21);
            cmbTSModes.TabIndex = 13;
            // lblTS
            lblTS.AutoSize = true;
            lblTS.Location = new System.Drawing.Point(0, 114);
            lblTS.Name = "lblTS";
            lblTS.Size = new System.Drawing.Size(56, 13);
            lblTS.TabIndex = 12;
            lblTS.Text = "Timezone";
            // checkboxMakeFieldNamesBsonCompliant
            checkBoxMakeFieldNamesBsonCompliant.AutoSize = true;
            checkBoxMakeFieldNamesBsonCompliant.Location = new System.Drawing.Point(2, 138);
            checkBoxMakeFieldNamesBsonCompliant.Name = "checkBoxMakeFieldNamesBsonCompliant";
            checkBoxMakeFieldNamesBsonCompliant.Size = new System.Drawing.Size(103, 17);
            checkBoxMakeFieldNamesBsonCompliant.TabIndex = 14;
            checkBoxMakeFieldNamesBsonCompliant.Text = "Make field names BSON compliant";
            checkBoxMakeFieldNamesBsonCompliant.UseVisualStyleBackColor = true;

            this.Controls.Add(checkBoxMakeFieldNamesBsonCompliant);
            this.Controls.Add(cmbTSModes);
            this.Controls.Add(lblTS);
            this.Controls.Add(numBatchParallelism);
            this.Controls.Add(label4);
            this.Controls.Add(numBatchSize);
            this.Controls.Add(lblActionBulkCommitSize);
            this.Controls.Add(cmbCollection);
            this.Controls.Add(cmbActionType);
            this.Controls.Add(lblCollection);
            this.Controls.Add(this.lblConnection);
            this.Controls.Add(cmbConnection);
            this.Controls.Add(label1);
            this.Controls.Add(btnNewConnection);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "Destination Gen Page";
            this.Size = new System.Drawing.Size(348, 278);
            ((System.ComponentModel.ISupportInitialize)numBatchSize).EndInit();
            ((System.ComponentModel.ISupportInitialize)numBatchParallelism).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        
        protected override PageValidationStatus ValidatePageInternal(out string errorMessage)
        {
            errorMessage = string.Empty;

            // The connection is checked before the collection, so only the first missing value is
            // reported.
            if (string.IsNullOrEmpty(cmbConnection.Text))
            {
                errorMessage = Res.Common.ConnectionNotSpecified;
                return PageValidationStatus.Error;
            }

            if (string.IsNullOrEmpty(cmbCollection.Text))
            {
                errorMessage = Res.MongoDbDestination.CollectionNotSpecified;
                return PageValidationStatus.Error;
            }

            return PageValidationStatus.Valid;
        }

        protected override void LoadData()
        {
            // Nothing is loaded while the parent form is hidden.
            if (!ParentForm.Visible)
            {
                return;
            }

            try
            {
                // The connection list must be filled before SelectByName can find the stored name.
                UpdateConnections();

                cmbConnection.SelectByName(Connection);

                // The index is the enum value itself, so this depends on the items being added in
                // Enum.GetValues order with values 0, 1, 2 and so on. Setting the index also
                // raises cmbActionType_SelectedIndexChanged, which updates control visibility.
                cmbActionType.SelectedIndex = (int)ActionType;

                // UpdateCollections clears the combo box, so the stored collection is selected
                // only after the list is rebuilt. If that name is not in the list, nothing is
                // selected and validation then reports the collection as missing.
                UpdateCollections();

                cmbCollection.SelectedItem = Collection;

                numBatchSize.Value = ActionBulkCommitSize;
                numBatchParallelism.Value = BatchParallelism;
                cmbTSModes.SelectedIndex = (int)TimezoneProcessing;

                checkBoxMakeFieldNamesBsonCompliant.Checked = MakeFieldNamesBsonCompliant;

                // This snapshot is the baseline that OnSavePageState compares against.
                oldSettings = GetSettings();

                FireValidationChangedEvent();
            }
            catch (Exception e)
            {
                DisplayErrorMessage(e);
            }
        }

        private string GetSettings()
        {
            // Only four values form the snapshot. Changing just the batch size, the timezone mode
            // or the BSON checkbox saves those properties but does not run metadata setup again.
            return $"{Connection}{ActionType}{Collection}{BatchParallelism}";
        }

        protected override bool DoHidePage(out string errorMessage)
        {
            errorMessage = string.Empty;

            // The page is hidden before saving. If saving throws, OnSavePageState calls ShowPage
            // again.
            Visible = false;

            return SavePage();
        }

        private bool OnSavePageState(object sender, EventArgs e)
        {
            bool isOk = true;
            using (WaitCursor _ = new WaitCursor())
            {
                try
                {
                    // save state
                    Connection = cmbConnection.Text;
                    ActionType = (MongoDbDestination.ActionTypes)cmbActionType.SelectedIndex;
                    Collection = cmbCollection.Text;
                    ActionBulkCommitSize = (int)numBatchSize.Value;
                    BatchParallelism = (int)numBatchParallelism.Value;
                    TimezoneProcessing = (MongoDbDestination.TimezoneProcessingMode)cmbTSModes.SelectedIndex;

                    MakeFieldNamesBsonCompliant = checkBoxMakeFieldNamesBsonCompliant.Checked;

                    string newSettings = GetSettings();
                    // For example, changing the collection from "a" to "b" changes the snapshot
                    // string, so SetupMetadata(true) runs and the new string becomes the baseline.
                    // No setup runs while no connection is chosen.
                    if (!string.IsNullOrEmpty(Connection) &&
                        newSettings != oldSettings)
                    {
                        // setup metadata
                        SetupMetadata(true);
                        oldSettings = newSettings;
                    }
                }
                catch (Exception ex)
                {
                    // On failure the page is shown again with the error and false is returned.
                    isOk = false;
                    ShowPage();
                    DisplayErrorMessage(ex);
                }
            }

            return isOk;
        }

        private void cmbActionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            MongoDbDestination.ActionTypes actionType = (MongoDbDestination.ActionTypes)cmbActionType.SelectedIndex;
            // The batch size controls appear only for Create. The BSON checkbox is hidden only for
            // Delete.
            bool isBulkInsert = actionType == MongoDbDestination.ActionTypes.Create;
            lblActionBulkCommitSize.Visible = isBulkInsert;
            numBatchSize.Visible = isBulkInsert;
            checkBoxMakeFieldNamesBsonCompliant.Visible = actionType != MongoDbDestination.ActionTypes.Delete;
        }

        private void ConnectionSelectedIndexChanged(object sender, EventArgs e)
        {
            string connection = cmbConnection.Text;
            // Re-selecting the connection already stored returns early, so the collection list is
            // not reloaded and the current choice is not cleared.
            if (connection == Connection)
            {
                return;
            }

            Connection = connection;

            UpdateCollections();

            FireValidationChangedEvent();
        }
        
        private void NewConnectionClick(object sender, EventArgs e)
        {
            // The list is refreshed only when NewConnection returns something. The combo box is
            // then set to the name held in Connection.
            if (NewConnection(WelreRio_SSIS_MongoDbConnectionManager.ToString()) != null)
            {
                UpdateConnections();

                cmbConnection.SelectByName(Connection);
            }
        }

        private void ConnectionTableSelectedIndexChanged(object sender, EventArgs e)
        {
            FireValidationChangedEvent();
        }

        private void UpdateConnections()
        {
            cmbConnection.SetConnections(GetConnectionsWithStatus(WelreRio_SSIS_MongoDbConnectionManager.ToString()));
        }

        private void InitializeControls()
        {
            cmbActionType.Items.Clear();
            foreach (object type in Enum.GetValues(typeof(MongoDbDestination.ActionTypes)))
            {
                cmbActionType.Items.Add(type);
            }

            cmbTSModes.Items.Clear();
            foreach (object type in Enum.GetValues(typeof(MongoDbDestination.TimezoneProcessingMode)))
            {
                cmbTSModes.Items.Add(type);
            }
        }

        private void UpdateCollections()
        {
            cmbCollection.Items.Clear();
            cmbCollection.Text = string.Empty;
            cmbCollection.Items.AddRange(GetTables(Collection));
            // An empty list leaves the combo box disabled and blank, so the page cannot pass
            // validation until a connection yields collections.
            cmbCollection.Enabled = cmbCollection.Items.Count > 0;
        }
    }
}
