/*
 * Builds the design-time editor for a data flow destination component, with a "General" page and a
 * host UI class that assembles the editor form. The page reads the connection, action, object and
 * batch size from the component's custom properties into its controls in LoadData. Control events
 * write changes straight back to those properties. The SavePageState handler writes all four again
 * when the page is saved. Metadata is rebuilt only when the combined connection, action and object
 * text differs from the last loaded or saved value. QbDestinationUI adds this page, a column
 * mapping page and an error disposition page to the form, followed by the base pages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using System.Drawing.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using WelreRio.SqlServer.SSIS.Properties;

namespace WelreRio.SqlServer.SSIS
{
	#region Nested type: QbDestinationGeneralPage

	/// <summary>
	/// Represents the "General" QbDestination Component Editor page of the "QbDestination" component.
	/// </summary>
	[HelpContext("http://help.example/ssis/quickbooks-destination")]
	internal sealed class QbDestinationGeneralPage : BaseDataFlowComponentPage
	{
		#region Data

		private Label labelConnection;
        private ComboBox comboBoxConnection;
        private Label labelAction;
        private Button buttonAdd;
        private ComboBox comboBoxAction;
        private ComboBox comboBoxQbObject;
        private Label labelQbObject;
        private Label lbQbBatchSize;
        private TextBox tbQbBatchSize;

        /// <summary>
        /// Holds the connection, action name and object joined together as last loaded or saved.
        /// For example, "Conn1" + "X" + "Obj" gives "Conn1XObj". A save that produces the same
        /// string skips SetupMetadata.
        /// </summary>
        private string _previousConnectionText = string.Empty;

        #endregion

		#region Constructor

		public QbDestinationGeneralPage()
		{
			InitializeComponent();

            // Any exception here makes the save return false, shows this page and displays the
            // error, so the save is reported as failed.
            SavePageState += delegate {
                bool result = true;

                using (WaitCursor cursor = new WaitCursor())
                {
                    try
                    {
                        this.Connection = comboBoxConnection.Text;
                        // The combo index is cast directly to the enum, so the item order must
                        // match the enum values. With no selection the index is -1.
                        this.Action = (QbDestination.ActionTypes)comboBoxAction.SelectedIndex;
                        this.QbObject = comboBoxQbObject.Text;
                        // Text such as "abc" or an empty box makes Convert.ToInt32 throw, which
                        // the catch below turns into a failed save.
                        this.QbBatchSize = Convert.ToInt32(tbQbBatchSize.Text);


                        string currentConnectionText = this.Connection + this.Action.ToString() + this.QbObject;

                        // With an empty connection the metadata is left untouched, even if the
                        // action or object changed.
                        if (!string.IsNullOrEmpty(this.Connection) && currentConnectionText != _previousConnectionText)
                        {
                            _previousConnectionText = currentConnectionText;
                            SetupMetadata(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        ShowPage();
                        DisplayErrorMessage(ex);
                    }
                }

                return result;
            };
		}

		#endregion

		#region Helper methods

        private QbDestination.ActionTypes Action
        {
            // GetPropertyAsInt falls back to 0 here.
            get { return (QbDestination.ActionTypes)GetPropertyAsInt(QbDestination.CustomPropertyNames.ACTION_TYPE, 0); }
            set { SetProperty(QbDestination.CustomPropertyNames.ACTION_TYPE, (int)value); }
        }

        private string QbObject
        {
            get { return this.GetPropertyAsString(QbDestination.CustomPropertyNames.QB_OBJECT); }
            set { SetProperty(QbDestination.CustomPropertyNames.QB_OBJECT, value); }
        }

        private int QbBatchSize
        {
            // GetPropertyAsInt falls back to 200 here.
            get { return GetPropertyAsInt(QbDestination.CustomPropertyNames.QB_BATCH_SIZE, 200); }
            set { SetProperty(QbDestination.CustomPropertyNames.QB_BATCH_SIZE, value); }
        }

		#endregion

		#region Component Editor methods

		/// <summary>
		/// This method is called when this dialog is created.
		/// Typically, any construction for the dialog is done in this method.
		/// </summary>
        private void InitializeComponent()
		{
            this.labelConnection = new System.Windows.Forms.Label();
            this.comboBoxQbObject = new System.Windows.Forms.ComboBox();
            this.labelQbObject = new System.Windows.Forms.Label();
            this.comboBoxConnection = new System.Windows.Forms.ComboBox();
            this.labelAction = new System.Windows.Forms.Label();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.comboBoxAction = new System.Windows.Forms.ComboBox();
            this.lbQbBatchSize = new System.Windows.Forms.Label();
            this.tbQbBatchSize = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelConnection
            // 
            this.labelConnection.AutoSize = true;
            this.labelConnection.Location = new System.Drawing.Point(24, 30);
            this.labelConnection.Name = "labelConnection";
            this.labelConnection.Size = new System.Drawing.Size(41, 13);
            this.labelConnection.TabIndex = 4;
            this.labelConnection.Text = "Action:";
            // 
            // comboBoxQbObject
            // 
            this.comboBoxQbObject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxQbObject.Enabled = false;
            this.comboBoxQbObject.FormattingEnabled = true;
            this.comboBoxQbObject.Location = new System.Drawing.Point(60, 55);
            this.comboBoxQbObject.Name = "comboBoxQbObject";
            this.comboBoxQbObject.Size = new System.Drawing.Size(160, 21);
            this.comboBoxQbObject.TabIndex = 7;
            this.comboBoxQbObject.SelectedIndexChanged += new System.EventHandler(this.comboBoxQbObject_SelectedIndexChanged);
            // 
            // labelQbObject
            // 
            this.labelQbObject.AutoSize = true;
            this.labelQbObject.Location = new System.Drawing.Point(22, 58);
            this.labelQbObject.Name = "labelQbObject";
            this.labelQbObject.Size = new System.Drawing.Size(43, 13);
            this.labelQbObject.TabIndex = 6;
            this.labelQbObject.Text = "Object:";
            // 
            // comboBoxConnection
            // 
            this.comboBoxConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxConnection.FormattingEnabled = true;
            this.comboBoxConnection.Location = new System.Drawing.Point(60, 0);
            this.comboBoxConnection.Name = "comboBoxConnection";
            this.comboBoxConnection.Size = new System.Drawing.Size(203, 21);
            this.comboBoxConnection.TabIndex = 2;
            this.comboBoxConnection.SelectedIndexChanged += new System.EventHandler(this.comboBoxConnection_SelectedIndexChanged);
            // 
            // labelAction
            // 
            this.labelAction.AutoSize = true;
            this.labelAction.Location = new System.Drawing.Point(0, 3);
            this.labelAction.Name = "labelAction";
            this.labelAction.Size = new System.Drawing.Size(65, 13);
            this.labelAction.TabIndex = 1;
            this.labelAction.Text = "Connection:";
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(269, 0);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(60, 16);
            this.buttonAdd.TabIndex = 3;
            this.buttonAdd.Text = "New...";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // comboBoxAction
            // 
            this.comboBoxAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAction.FormattingEnabled = true;
            this.comboBoxAction.Items.AddRange(new object[] {
            "",
            "",
            "",
            ""
            });
            this.comboBoxAction.Location = new System.Drawing.Point(60, 27);
            this.comboBoxAction.Name = "comboBoxAction";
            this.comboBoxAction.Size = new System.Drawing.Size(100, 21);
            this.comboBoxAction.TabIndex = 5;
            this.comboBoxAction.SelectedIndexChanged += new System.EventHandler(this.comboBoxAction_SelectedIndexChanged);
            // 
            // lbQbBatchSize
            // 
            this.lbQbBatchSize.AutoSize = true;
            this.lbQbBatchSize.Location = new System.Drawing.Point(6, 85);
            this.lbQbBatchSize.Name = "lbQbBatchSize";
            this.lbQbBatchSize.Size = new System.Drawing.Size(59, 13);
            this.lbQbBatchSize.TabIndex = 8;
            this.lbQbBatchSize.Text = "BatchSize:";
            // 
            // tbQbBatchSize
            // 
            this.tbQbBatchSize.Location = new System.Drawing.Point(60, 82);
            this.tbQbBatchSize.Name = "tbQbBatchSize";
            this.tbQbBatchSize.Size = new System.Drawing.Size(90, 21);
            this.tbQbBatchSize.TabIndex = 9;
            // 
            // QbDestinationGeneralPage
            // 
            this.Controls.Add(this.tbQbBatchSize);
            this.Controls.Add(this.lbQbBatchSize);
            this.Controls.Add(this.comboBoxQbObject);
            this.Controls.Add(this.comboBoxAction);
            this.Controls.Add(this.labelQbObject);
            this.Controls.Add(this.labelConnection);
            this.Controls.Add(this.comboBoxConnection);
            this.Controls.Add(this.labelAction);
            this.Controls.Add(this.buttonAdd);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "QbDestinationGeneralPage";
            this.Size = new System.Drawing.Size(348, 278);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		/// <summary>
		/// The connection is checked first, so when both fields are empty only the connection
		/// message is returned.
		/// </summary>
		protected override PageValidationStatus ValidatePageInternal(out string errorMessage)
		{
            PageValidationStatus validationStatus = PageValidationStatus.Success;
            errorMessage = string.Empty;

            if (string.IsNullOrEmpty(comboBoxConnection.Text))
            {
                errorMessage = Res.Common.InvalidConnection;
                validationStatus = PageValidationStatus.Failure;
            }
            else if (string.IsNullOrEmpty(comboBoxQbObject.Text))
            {
                errorMessage = Res.QbDestination.ObjectNotSpecified;
                validationStatus = PageValidationStatus.Failure;
            }

            return validationStatus;
		}

		/// <summary>
		/// This method is called when the grid needs to be populated
		/// with the exisiting component properties or when user clicked "Reload" button.
		/// </summary>
		protected override void LoadData()
		{
            // While the parent form is hidden the controls are left unfilled.
            if (!ParentForm.Visible)
            {
                return;
            }
            try
            {
                FillConnectionsCombo();

                // Connections must be listed before one can be selected.
                comboBoxConnection.SelectedItem = this.Connection;

                comboBoxAction.SelectedItem = this.Action.ToString();

                // FillTablesCombo clears the object list, so the stored object is selected only
                // after the list is refilled.
                FillTablesCombo();
                comboBoxQbObject.SelectedItem = this.QbObject;
                tbQbBatchSize.Text = this.QbBatchSize.ToString();

                // Sets the baseline, so saving without edits does not rebuild the metadata.
                _previousConnectionText = this.Connection + this.Action.ToString() + this.QbObject;

                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
		}

        protected override bool DoHidePage(out string errorMessage)
        {
            errorMessage = string.Empty;
            // The page is hidden before saving. The save result becomes the return value.
            Visible = false;

            return SavePage();
        }

		#endregion

		#region Control Event Handlers

        void comboBoxConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string newConnection = comboBoxConnection.Text;

            // Stops repeated selections of the same connection, such as those LoadData makes, from
            // refilling the object list.
            if (newConnection == Connection)
                return;

            this.Connection = newConnection;

            FillTablesCombo();
            FireValidationChangedEvent();
        }

        void buttonAdd_Click(object sender, EventArgs e)
        {
            // When this returns null the combo stays as it is.
            ConnectionManager connection = NewConnection(QbConnection.CreationName);

            if (connection != null)
            {
                FillConnectionsCombo();
                // Selecting the new name raises comboBoxConnection_SelectedIndexChanged if the
                // index changes, which stores the connection and refills the objects.
                comboBoxConnection.SelectedItem = connection.Name;
            }
        }
        void comboBoxAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            QbDestination.ActionTypes newAction = (QbDestination.ActionTypes)comboBoxAction.SelectedIndex;

            // An unchanged action leaves the object list and its selection alone.
            if (newAction == this.Action)
                return;

            this.Action = newAction;

            FillTablesCombo();
        }

        private void FillConnectionsCombo()
        {
            comboBoxConnection.Items.Clear();
            comboBoxConnection.Items.AddRange(GetConnections(QbConnection.CreationName));
        }

        private void FillTablesCombo()
        {
            comboBoxQbObject.Items.Clear();
            // Clearing the text means an object chosen for an earlier connection or action cannot
            // pass ValidatePageInternal.
            comboBoxQbObject.Text = string.Empty;
            comboBoxQbObject.Items.AddRange(GetTables(null));
            // An empty list disables the combo, so validation then fails with ObjectNotSpecified.
            comboBoxQbObject.Enabled = comboBoxQbObject.Items.Count > 0;
        }

        /// <summary>
        /// Re-running validation on each object change lets the editor update its state as soon as
        /// an object is chosen.
        /// </summary>
        private void comboBoxQbObject_SelectedIndexChanged(object sender, EventArgs e)
        {
            FireValidationChangedEvent();
        }

		#endregion
	}
	#endregion

	/// <summary>
	/// Implements the QuickBook Destination UI.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class QbDestinationUI : BaseDestinationComponentUI
	{
        public QbDestinationUI() { }

		/// <summary>
		/// Allows the developer to create custom pages in the dialog.
		/// </summary>
		/// <param name="form"></param>
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			// Errors raised while building the pages go to ReportError instead of propagating out
			// of the designer.
			ClearError();
			try
			{
				// set general properties
				form.SinglePage = false;
                form.Text = Res.QbDestination.Title;
                form.Description = Res.QbDestination.DescriptionUI;

				// setup the General page
				var generalPage = new QbDestinationGeneralPage();
				// The page receives the task host, metadata, design-time component and service
				// provider before it is added. Its property reads and writes depend on these.
				generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                form.AddPage(Res.QbDestination.GeneralTab, generalPage);


				// general columns mapping tab
                this.AddDestinationMappingsPageToForm(form, WelreRio.SqlServer.SSIS.Properties.Res.QbDestination.MappingTab);

				// error outputs
				AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());


				// component model specific pages
				base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}
	}
}
