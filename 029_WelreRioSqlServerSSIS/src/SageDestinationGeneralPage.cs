/*
 * Provides the General settings page of the Sage destination editor, where the user picks a
 * connection, an action, a table and a batch size. LoadData fills the controls from the
 * component's stored properties. The selection handlers write the connection and action back
 * immediately and refill the table list. The SavePageState handler registered in the constructor
 * copies every control into the properties. The metadataVersion field is shared by loading and
 * saving, so SetupMetadata(true) runs only when the connection, action or table actually changed.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreRio.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Controls;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The page reads and writes component properties through the base page's GetProperty and
    /// SetProperty helpers rather than keeping its own copies.
    /// </summary>
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://www.welrerio.example/ssis/sage-destination")]
    internal sealed class SageDestinationGeneralPage : BaseDataFlowComponentPage
    {
        // ui
        private Label label2;
        private ComboBox comboBoxConnection;
        private Label label3;
        private Button buttonNewConnection;
        private ComboBox comboBoxAction;
        private ComboBox comboBoxEntity;
        private Label label5;
        private Label label4;
        private TextBox textBoxBatchSize;

        /// <summary>
        /// Holds the connection, action name and table joined into one string, taken from the last
        /// load or metadata setup. For example connection "A", an action named "B" and table "C"
        /// give "ABC". Saving with the same three values skips the metadata refresh.
        /// </summary>
        private string metadataVersion = string.Empty;

        public SageDestinationGeneralPage()
        {
            InitializeComponent();

            // register event handlers
            this.SavePageState += delegate (object sender, EventArgs e)
            {
                // Stays true unless a step below throws, and the returned value tells the host
                // whether the save succeeded.
                bool pageSaved = true;

                using (new WaitCursor()) //To show Wait Cursor to avoid screen Blink.
                {
                    try
                    {
                        //Set the values which consistes of Configuration 

                        Connection = comboBoxConnection.Text;
                        // SelectedIndex is -1 when nothing is selected, and the cast then stores
                        // -1 rather than one of the listed actions.
                        Action = (SageDestination.ActionTypes)comboBoxAction.SelectedIndex;
                        Entity = comboBoxEntity.Text;
                        // Convert.ToInt32 throws on empty or non-numeric text, which goes to the
                        // catch below and fails the save.
                        BatchSize = Convert.ToInt32(textBoxBatchSize.Text);

                        var newMetadataVersion = Connection + Action.ToString() + Entity;
                        // Metadata is rebuilt only when a connection is chosen and the combined
                        // key differs from the last one, so an unchanged save does no refresh.
                        if (!string.IsNullOrEmpty(Connection)
                            && newMetadataVersion != metadataVersion)
                        {
                            metadataVersion = newMetadataVersion;

                            SetupMetadata(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Returning false marks the save as failed, and the page is shown again so
                        // the error refers to fields the user can see.
                        pageSaved = false;
                        ShowPage();
                        DisplayErrorMessage(ex);

                    }
                }

                return pageSaved;

            };
        }
        private SageDestination.ActionTypes Action
        {
            get { return (SageDestination.ActionTypes)GetPropertyAsInt(CompMeta.Props.Action, 0); }
            set { SetProperty(CompMeta.Props.Action, (int)value); }
        }

        private string Entity
        {
            get { return GetPropertyAsString(CompMeta.Props.Entity); }
            set { SetProperty(CompMeta.Props.Entity, value); }
        }

        private int BatchSize
        {
            get { return GetPropertyAsInt(CompMeta.Props.BatchSize, 200); }
            set { SetProperty(CompMeta.Props.BatchSize, value); }


        }

        private void InitializeComponent()
        {
            this.label4 = new System.Windows.Forms.Label();
            this.comboBoxEntity = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBoxConnection = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonNewConnection = new System.Windows.Forms.Button();
            this.comboBoxAction = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxBatchSize = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(24, 30);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(41, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Action";
            // 
            // comboBoxEntity
            // 
            this.comboBoxEntity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEntity.Enabled = false;
            this.comboBoxEntity.FormattingEnabled = true;
            this.comboBoxEntity.Location = new System.Drawing.Point(60, 55);
            this.comboBoxEntity.Name = "comboBoxEntity";
            this.comboBoxEntity.Size = new System.Drawing.Size(160, 21);
            this.comboBoxEntity.TabIndex = 7;
            this.comboBoxEntity.SelectedIndexChanged += new System.EventHandler(this.OnEntitySelectionChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(22, 58);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(43, 13);
            this.label5.TabIndex = 6;
            this.label5.Text = "Table";
            // 
            // comboBoxConnection
            // 
            this.comboBoxConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxConnection.FormattingEnabled = true;
            this.comboBoxConnection.Location = new System.Drawing.Point(60, 0);
            this.comboBoxConnection.Name = "comboBoxConnection";
            this.comboBoxConnection.Size = new System.Drawing.Size(203, 21);
            this.comboBoxConnection.TabIndex = 2;
            this.comboBoxConnection.SelectedIndexChanged += new System.EventHandler(this.OnConnectionSelectionChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(0, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Connection";
            // 
            // buttonNewConnection
            // 
            this.buttonNewConnection.Location = new System.Drawing.Point(269, 0);
            this.buttonNewConnection.Name = "buttonNewConnection";
            this.buttonNewConnection.Size = new System.Drawing.Size(60, 16);
            this.buttonNewConnection.TabIndex = 3;
            this.buttonNewConnection.Text = "&New...";
            this.buttonNewConnection.UseVisualStyleBackColor = true;
            this.buttonNewConnection.Click += new System.EventHandler(this.OnNewConnectionButtonClick);
            // 
            // comboBoxAction
            // 
            this.comboBoxAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAction.FormattingEnabled = true;
            this.comboBoxAction.Items.AddRange(new object[] {
            "Update",
            "Insert",
            "Insert/Update",
            "Advanced External Processor Task"});
            this.comboBoxAction.Location = new System.Drawing.Point(60, 27);
            this.comboBoxAction.Name = "comboBoxAction";
            this.comboBoxAction.Size = new System.Drawing.Size(100, 21);
            this.comboBoxAction.TabIndex = 5;
            this.comboBoxAction.SelectedIndexChanged += new System.EventHandler(this.OnActionSelectionChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 85);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Batch Size";
            // 
            // textBoxBatchSize
            // 
            this.textBoxBatchSize.Location = new System.Drawing.Point(60, 82);
            this.textBoxBatchSize.Name = "textBoxBatchSize";
            this.textBoxBatchSize.Size = new System.Drawing.Size(90, 21);
            this.textBoxBatchSize.TabIndex = 9;
            // 
            // SageDestinationGeneralPage
            // 
            this.Controls.Add(this.textBoxBatchSize);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboBoxEntity);
            this.Controls.Add(this.comboBoxAction);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.comboBoxConnection);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonNewConnection);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "SageDestinationGeneralPage";
            this.Size = new System.Drawing.Size(348, 278);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Checks the connection before the table and stops at the first empty one, so only one
        /// message is reported. Both checks read the combo box text, not the stored properties.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string validationError)
        {
            PageValidationStatus status = PageValidationStatus.Pass;
            validationError = string.Empty;

            // check main fields
            if (string.IsNullOrEmpty(comboBoxConnection.Text))
            {
                validationError = Res.Common.InvalidConnection;
                status = PageValidationStatus.Fail;
            }
            else
            if (string.IsNullOrEmpty(comboBoxEntity.Text))
            {
                validationError = Res.SageDestination.EntityNotSpecified;
                status = PageValidationStatus.Fail;
            }
            return status;
        }

        protected override void LoadData()
        {
            if (!ParentForm.Visible) // Saving this form without displaying it will cause the IncomingMetadata to be loaded.
                return;

            try
            {
                // fill data
                UpdateConnectionList();
                // Setting SelectedItem raises OnConnectionSelectionChanged. When the stored name
                // is in the list, that handler returns early because the text already equals
                // Connection, so loading does not refill the tables a second time.
                comboBoxConnection.SelectedItem = Connection;

                // Selection is by the enum's position, so the item order has to match
                // SageDestination.ActionTypes.
                comboBoxAction.SelectedIndex = (int)Action;

                // Tables are filled only after the action is restored. The stored table is
                // selected afterwards because FillEntities clears any selection.
                FillEntities();
                comboBoxEntity.SelectedItem = GetPropertyAsString(CompMeta.Props.Entity);


                textBoxBatchSize.Text = BatchSize.ToString();


                // Records the loaded values so that saving an unchanged page does not call
                // SetupMetadata.
                metadataVersion = Connection + Action.ToString() + Entity;
                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Saves through the base page when the page is hidden. validationError is always empty
        /// here, so the result of SavePage is the only signal.
        /// </summary>
        protected override bool DoHidePage(out string validationError)
        {
            validationError = string.Empty;

            this.Visible = false;

            return base.SavePage();
        }

        /// <summary>
        /// Writes the connection to the component immediately rather than at save time. It then
        /// refills the table list, which clears any chosen table, so validation is raised again and
        /// fails until a table is picked.
        /// </summary>
        private void OnConnectionSelectionChanged(object sender, EventArgs e)
        {
            var newConnection = comboBoxConnection.Text;
            if (newConnection == Connection)
                return;

            Connection = newConnection;

            FillEntities();

            FireValidationChangedEvent();
        }


        private void OnEntitySelectionChanged(object sender, EventArgs e)
        {
            FireValidationChangedEvent();
        }

        /// <summary>
        /// When NewConnection returns a manager, the list is reloaded and the new name selected.
        /// This raises OnConnectionSelectionChanged and refills the tables. When it returns null
        /// nothing changes.
        /// </summary>
        private void OnNewConnectionButtonClick(object sender, EventArgs e)
        {
            ConnectionManager connectionManager = NewConnection(CompMeta.Connection.Name);
            if (connectionManager != null)
            {
                UpdateConnectionList();
                comboBoxConnection.SelectedItem = connectionManager.Name;
            }
        }
        /// <summary>
        /// Like the connection handler, stores the action at once and refills the tables, which
        /// clears the chosen table.
        /// </summary>
        private void OnActionSelectionChanged(object sender, EventArgs e)
        {
            var newAction = (SageDestination.ActionTypes)comboBoxAction.SelectedIndex;
            if (newAction == Action)
                return;

            Action = newAction;

            FillEntities();
        }

        private void UpdateConnectionList()
        {
            comboBoxConnection.Items.Clear();

            comboBoxConnection.Items.AddRange(GetConnections(CompMeta.Connection.Name));
        }
        /*
         * 
         * 
         * Fill associated dropdown with values like Customer or Supplier etc to store data in chosen entity
         * 
         */
        private void FillEntities()
        {
            // Clearing both the items and the text drops the previous table, so a stale name
            // cannot survive a connection or action change.
            comboBoxEntity.Items.Clear();
            comboBoxEntity.Text = string.Empty;

            comboBoxEntity.Items.AddRange(GetTables(null));

            // The table list is disabled when GetTables returns nothing, which leaves validation
            // failing until a table exists.
            comboBoxEntity.Enabled = comboBoxEntity.Items.Count > 0;
        }
    }
}
