/*
 * Provides the General page of the destination component's editor, where the user picks a
 * connection, an action, an entity and a batch size. LoadData fills the combo boxes from the
 * stored component properties. The connection and action change handlers write their value back at
 * once and reload the entity list. SageSource_SavePageState writes all four values when the page
 * state is saved. A key built from connection, action and entity is taken at load and at each
 * save, and it decides whether SetupMetadata(true) runs. SageDestinationUI builds the editor form
 * from this page followed by the mappings and error-disposition pages.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Codeless UI for destination.
	/// </summary>
	[HelpContext("http://www.welrerio.com/ssis/sage-destination")]
    sealed class SageDestinationGeneralPage : BaseDataFlowComponentPage
	{
        private Label lblBatchSize;
        /// <summary>
        /// A free text box whose text is parsed with Convert.ToInt32 on save, so a non-numeric
        /// value raises an exception that the save handler catches and reports.
        /// </summary>
        private TextBox nBatchSize;
        private Label lblAction;
        private ComboBox cbConnection;
        private Label lblConnection;
        private Button btnNew;
        private ComboBox cbAction;
        private ComboBox cbEntity;
        private Label lblEntity;
        /// <summary>
        /// Holds connection + action name + entity name. A save that produces a different key, with
        /// a non-empty connection, runs SetupMetadata(true) and replaces this value.
        /// </summary>
        private string oldResetHashCode = string.Empty;

        #region Properties
        /// <summary>
        /// Get or set the action
        /// </summary>
        private SageDestination.ActionTypes DestinationAction
        {
            // Stored as an int, with 0 used when the property has no value. The UI maps it to and
            // from cbAction's selected index.
            get { return (SageDestination.ActionTypes)GetPropertyAsInt(SageDestination.Consts.Action, 0); }
            set { SetProperty(SageDestination.Consts.Action, (int)value); }
        }

        /// <summary>
        /// Get or set the entity name
        /// </summary>
        private string EntityName
        {
            get { return GetPropertyAsString(SageDestination.Consts.Entity); }
            set { SetProperty(SageDestination.Consts.Entity, value); }
        }

        /// <summary>
        /// Get or set the batch size
        /// </summary>
        private int BatchSize
        {
            // Falls back to 200 when no batch size is stored yet.
            get { return GetPropertyAsInt(SageDestination.Consts.BatchSize, 200); }
            set { SetProperty(SageDestination.Consts.BatchSize, value); }
        }
        #endregion

        public SageDestinationGeneralPage()
        {
            InitializeComponent();

            // Saving the page runs SageSource_SavePageState, which pushes the control values into
            // the component properties.
            this.SavePageState += new SavePageStateEventHandler(SageSource_SavePageState);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.lblAction = new Label();
            this.cbEntity = new ComboBox();
            this.lblEntity = new Label();
            this.cbConnection = new ComboBox();
            this.lblConnection = new Label();
            this.btnNew = new Button();
            this.cbAction = new ComboBox();
            this.lblBatchSize = new Label();
            this.nBatchSize = new TextBox();
            this.SuspendLayout();
            // 
            // lblAction
            // 
            this.lblAction.AutoSize = true;
            this.lblAction.Location = new Point(24, 30);
            this.lblAction.Name = "lblAction";
            this.lblAction.Size = new Size(41, 13);
            this.lblAction.TabIndex = 4;
            this.lblAction.Text = "Action:";
            // 
            // cbEntity
            // 
            this.cbEntity.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbEntity.Enabled = false;
            this.cbEntity.FormattingEnabled = true;
            this.cbEntity.Location = new Point(60, 55);
            this.cbEntity.Name = "cbEntity";
            this.cbEntity.Size = new Size(160, 21);
            this.cbEntity.TabIndex = 7;
            this.cbEntity.SelectedIndexChanged += new EventHandler(this.cbEntity_SelectedIndexChanged);
            // 
            // lblEntity
            // 
            this.lblEntity.AutoSize = true;
            this.lblEntity.Location = new Point(22, 58);
            this.lblEntity.Name = "lblEntity";
            this.lblEntity.Size = new Size(43, 13);
            this.lblEntity.TabIndex = 6;
            this.lblEntity.Text = "Entity:";
            // 
            // cbConnection
            // 
            this.cbConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbConnection.FormattingEnabled = true;
            this.cbConnection.Location = new Point(60, 0);
            this.cbConnection.Name = "cbConnection";
            this.cbConnection.Size = new Size(203, 21);
            this.cbConnection.TabIndex = 2;
            this.cbConnection.SelectedIndexChanged += new EventHandler(this.cbConnection_SelectedIndexChanged);
            // 
            // lblConnection
            // 
            this.lblConnection.AutoSize = true;
            this.lblConnection.Location = new Point(0, 3);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Size = new Size(65, 13);
            this.lblConnection.TabIndex = 1;
            this.lblConnection.Text = "Connection:";
            // 
            // btnNew
            // 
            this.btnNew.Location = new Point(269, 0);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new Size(60, 16);
            this.btnNew.TabIndex = 3;
            this.btnNew.Text = "New...";
            this.btnNew.UseVisualStyleBackColor = true;
            this.btnNew.Click += new EventHandler(this.btnNew_Click);
            // 
            // cbAction
            // 
            this.cbAction.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbAction.FormattingEnabled = true;
            this.cbAction.Items.AddRange(Enum.GetNames(typeof(SageDestination.ActionTypes)));
            this.cbAction.Location = new Point(60, 27);
            this.cbAction.Name = "cbAction";
            this.cbAction.Size = new Size(100, 21);
            this.cbAction.TabIndex = 5;
            this.cbAction.SelectedIndexChanged += new EventHandler(this.cbAction_SelectedIndexChanged);
            // 
            // lblBatchSize
            // 
            this.lblBatchSize.AutoSize = true;
            this.lblBatchSize.Location = new Point(6, 85);
            this.lblBatchSize.Name = "lblBatchSize";
            this.lblBatchSize.Size = new Size(59, 13);
            this.lblBatchSize.TabIndex = 8;
            this.lblBatchSize.Text = "Batch Size:";
            // 
            // nBatchSize
            // 
            this.nBatchSize.Location = new Point(60, 82);
            this.nBatchSize.Name = "nBatchSize";
            this.nBatchSize.Size = new Size(90, 21);
            this.nBatchSize.TabIndex = 9;
            // 
            // SageDestinationGeneralPage
            // 
            this.Controls.Add(this.nBatchSize);
            this.Controls.Add(this.lblBatchSize);
            this.Controls.Add(this.cbEntity);
            this.Controls.Add(this.cbAction);
            this.Controls.Add(this.lblEntity);
            this.Controls.Add(this.lblAction);
            this.Controls.Add(this.cbConnection);
            this.Controls.Add(this.lblConnection);
            this.Controls.Add(this.btnNew);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "SageDestinationGeneralPage";
            this.Size = new Size(348, 278);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Overridden methods
        /// <summary>
        /// Silently validate the page.
        /// </summary>
        /// <returns>True if page is valid, false otherwise</returns>
        protected override PageValidationStatus ValidatePageInternal(out string errors)
        {
            PageValidationStatus status = PageValidationStatus.Success;

            errors = String.Empty;

            // Only the first problem is reported, because the entity is checked only once a
            // connection name is present.
            if (String.IsNullOrEmpty(cbConnection.Text))
            {
                errors = Res.Common.InvalidConnection;
                status = PageValidationStatus.Failed;
            }
            else
            {
                if (String.IsNullOrEmpty(cbEntity.Text))
                {
                    errors = Res.SageDestination.EntityNotSpecified;
                    status = PageValidationStatus.Failed;
                }
            }

            return status;
        }

        /// <summary>
        /// Set up the UI using metadata.
        /// </summary>
        protected override void LoadData()
        {
            // Nothing is loaded while the hosting form is not shown.
            if (!ParentForm.Visible) return;

            try
            {
                RefreshConnections();

                // Setting the selection fires cbConnection_SelectedIndexChanged. That handler
                // returns early because the text already equals Connection, so entities are
                // refreshed explicitly below.
                cbConnection.SelectedItem = Connection;
                cbAction.SelectedItem = DestinationAction.ToString();
                // Entities must be reloaded before EntityName is selected, because RefreshEntities
                // clears both the list and the text. Selecting first would lose the stored entity.
                RefreshEntities();
                cbEntity.SelectedItem = EntityName;

                nBatchSize.Text = BatchSize.ToString();

                // Sets the baseline for the change test in SageSource_SavePageState. For example,
                // connection "A", an action named X and entity "B" give "AXB".
                oldResetHashCode = Connection + DestinationAction.ToString() + EntityName;

                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                // Any failure while loading is shown to the user rather than passed on to the
                // designer.
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Do when hide the page.
        /// </summary>
        /// <param name="errors">Any errors that may have occured.</param>
        /// <returns>true if page is hide, false otherwise</returns>
        protected override bool DoHidePage(out string errors)
        {
            errors = String.Empty;
            // Hides the page first, then returns whatever SavePage reports.
            Visible = false;
            return SavePage();
        }
        #endregion
		
        private bool SageSource_SavePageState(object sender, EventArgs e)
        {
            bool success = true;
            using (WaitCursor wait = new WaitCursor())
            {
                try
                {
                    Connection = cbConnection.Text;
                    // The combo index is cast straight to ActionTypes, so the item order in
                    // cbAction, filled from Enum.GetNames, is what ties an index to a value.
                    DestinationAction = (SageDestination.ActionTypes)cbAction.SelectedIndex;
                    EntityName = cbEntity.Text;
                    BatchSize = Convert.ToInt32(nBatchSize.Text);
                    string newResetHashCode = Connection + DestinationAction.ToString() + EntityName;
                    // Metadata is rebuilt only when a connection is set and the key differs from
                    // the last one. Changing only the batch size never rebuilds it.
                    if (!String.IsNullOrEmpty(Connection) && (newResetHashCode != oldResetHashCode))
                    {
                        oldResetHashCode = newResetHashCode;
                        SetupMetadata(true);
                    }
                }
                catch (Exception ex)
                {
                    success = false;
                    // On any failure, including an unparsable batch size, the page is shown again
                    // with the error and false is returned.
                    ShowPage();
                    DisplayErrorMessage(ex);
                }
            }
            return success;
        }

        #region Events
        private void cbConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string newConnection = cbConnection.Text;

            // This guard also absorbs the event raised when LoadData or btnNew_Click selects the
            // connection that is already stored.
            if (newConnection == Connection)
            {
                //Nothing changed, no need to refresh and raise event
                return;
            }

            // The connection is written to the component immediately, not only on save, and the
            // entity list is rebuilt for it.
            Connection = newConnection;

            RefreshEntities();
            FireValidationChangedEvent();
        }

        private void cbAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            SageDestination.ActionTypes newAction = (SageDestination.ActionTypes)cbAction.SelectedIndex;

            // Same guard as for the connection. A real change stores the action and reloads the
            // entities, which clears the current entity choice.
            if (newAction == DestinationAction)
            {
                return;
            }

            DestinationAction = newAction;

            RefreshEntities();
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            ConnectionManager connection = NewConnection(SageDestination.Consts.SageConnection);
            // When a connection manager comes back, the list is rebuilt so its name exists before
            // it is selected. The selection then fires cbConnection_SelectedIndexChanged.
            if (connection != null)
            {
                RefreshConnections();
                cbConnection.SelectedItem = connection.Name;
            }
        }

        /// <summary>
        /// Populate the Connection combo box.
        /// </summary>
        private void RefreshConnections()
        {
            cbConnection.Items.Clear();
            cbConnection.Items.AddRange(GetConnections(SageDestination.Consts.SageConnection));
        }

        /// <summary>
        /// Populate the Destination combo box.
        /// </summary>
        private void RefreshEntities()
        {
            cbEntity.Items.Clear();
            // Clearing the text drops any previous entity, so validation fails until an entity is
            // chosen again.
            cbEntity.Text = String.Empty;
            cbEntity.Items.AddRange(GetTables(null));
            // The entity box stays disabled when no tables are returned.
            cbEntity.Enabled = cbEntity.Items.Count > 0;
        }

        private void cbEntity_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Re-runs validation so the page state follows the entity choice.
            FireValidationChangedEvent();
        }
        #endregion
    }

	/// <summary>
	/// UI class for Direct UI.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SageDestinationUI : BaseDestinationComponentUI
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public SageDestinationUI()
		{
		}

		#region Overridden methods
		/// <summary>
		/// Add custom pages to task UI.
		/// </summary>
		/// <param name="form">Reference to task UI.</param>
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();

			try
			{
				// Builds a multi-page form: General, then mappings, then error disposition, then
				// any pages the base class adds, in that order.
				form.SinglePage = false;

				// General.
				form.Text = Res.SageDestination.Title;
				form.Description = Res.SageDestination.DescriptionUI;
				SageDestinationGeneralPage general = new SageDestinationGeneralPage();
				general.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				form.AddPage(Res.SageDestination.GeneralTab, general);

				// Mappings.
				AddDestinationMappingsPageToForm(form, SageDestination.PageMappings);

				// Error disposition.
				AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

				// Custom pages.
				base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				// Any exception while building the pages goes to ReportError instead of escaping
				// to the designer.
				ReportError(ex);
			}
		}
		#endregion

	}
}
