/*
 * Implements the General tab of the EDI destination editor, where the user picks a flat-file
 * connection manager and a variable that supplies the ID field name. LoadData refills both combo
 * boxes and selects the stored values. Selection handlers write component properties as the user
 * changes them. PageSaving runs on SavePageState and also through DoHidePage's SavePage call. It
 * stores the ID name and reinitializes metadata only when the connection differs from
 * lastConnection. Validation requires only a connection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Customization;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.Design;
using Microsoft.DataWarehouse.VsIntegration.Shell.ProjectSystem;
using System.Drawing;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContextAttribute("http://www.vendor.example/ssis/edi-destination")]
	internal sealed class EDIDestinationGeneralPage : BaseDataFlowComponentPage
	{
		private System.Windows.Forms.ComboBox comboBoxConnection;
		private Label labelFileLocationType;
		private Button buttonNewConnection;
		private TableLayoutPanel tableLayoutPanel;
		private Label label1;
		/// <summary>
		/// Items are ordered as the empty-variable entry, then the new-variable entry, then Object-
		/// or String-typed variable names; OnSelectedCmpIDChanged recognises the first two by text.
		/// </summary>
		private ComboBox comboBoxCompoundID;
		private OpenFileDialog openFileDialog;

		/// <summary>
		/// Connection name as of the last load or metadata refresh, so that SetupMetadata(true)
		/// runs only after a real change.
		/// </summary>
		private string lastConnection = string.Empty;

		public EDIDestinationGeneralPage()
		{
			InitializeComponent();

			SavePageState += new SavePageStateEventHandler(PageSaving);
		}

		private void InitializeComponent()
		{
			this.comboBoxConnection = new System.Windows.Forms.ComboBox();
			this.labelFileLocationType = new System.Windows.Forms.Label();
			this.buttonNewConnection = new System.Windows.Forms.Button();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxCompoundID = new System.Windows.Forms.ComboBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboBoxConnection
			// 
			this.comboBoxConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxConnection.FormattingEnabled = true;
			this.comboBoxConnection.Location = new System.Drawing.Point(95, 3);
			this.comboBoxConnection.Name = "comboBoxConnection";
			this.comboBoxConnection.Size = new System.Drawing.Size(184, 25);
			this.comboBoxConnection.TabIndex = 2;
			this.comboBoxConnection.SelectedIndexChanged += new System.EventHandler(this.OnSelectedConnectionChanged);
			// 
			// comboBoxCompoundID
			// 
			this.comboBoxCompoundID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxCompoundID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCompoundID.FormattingEnabled = true;
			this.comboBoxCompoundID.Location = new System.Drawing.Point(95, 3);
			this.comboBoxCompoundID.Name = "comboBoxCompoundID";
			this.comboBoxCompoundID.Size = new System.Drawing.Size(233, 25);
			this.comboBoxCompoundID.TabIndex = 2;
			this.comboBoxCompoundID.SelectedIndexChanged += new System.EventHandler(this.OnSelectedCmpIDChanged);
			// 
			// labelFileLocationType
			// 
			this.labelFileLocationType.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.labelFileLocationType.AutoSize = true;
			this.labelFileLocationType.Location = new System.Drawing.Point(3, 7);
			this.labelFileLocationType.Margin = new System.Windows.Forms.Padding(3, 0, 6, 0);
			this.labelFileLocationType.Name = "labelFileLocationType";
			this.labelFileLocationType.Size = new System.Drawing.Size(83, 17);
			this.labelFileLocationType.TabIndex = 1;
			this.labelFileLocationType.Text = "Connection:";
			// 
			// label1
			// 
			this.label1.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 7);
			this.label1.Margin = new System.Windows.Forms.Padding(3, 0, 6, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(83, 17);
			this.label1.TabIndex = 1;
			this.label1.Text = "Control Record:";
			// 
			// buttonNewConnection
			// 
			this.buttonNewConnection.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.buttonNewConnection.Location = new System.Drawing.Point(285, 7);
			this.buttonNewConnection.Name = "buttonNewConnection";
			this.buttonNewConnection.Size = new System.Drawing.Size(60, 16);
			this.buttonNewConnection.TabIndex = 3;
			this.buttonNewConnection.Text = "New...";
			this.buttonNewConnection.UseVisualStyleBackColor = true;
			this.buttonNewConnection.Click += new System.EventHandler(this.OnNewConnection_Click);
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 3;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.Controls.Add(this.labelFileLocationType, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.buttonNewConnection, 2, 0);
			this.tableLayoutPanel.Controls.Add(this.comboBoxConnection, 1, 0);
			this.tableLayoutPanel.Controls.Add(this.label1, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.comboBoxCompoundID, 1, 1);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 3;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(348, 278);
			this.tableLayoutPanel.TabIndex = 4;
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "All files (*.*)|*.*";
			// 
			// EDIDestinationGeneralPage
			// 
			this.Controls.Add(this.tableLayoutPanel);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "EDIDestinationGeneralPage";
            this.Size = new System.Drawing.Size(348, 278);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#region Validation
		protected override PageValidationStatus ValidatePageInternal(out string message)
		{
			message = string.Empty;

			// Checks the combo text rather than the stored property; an empty ID field name still
			// passes.
			if (string.IsNullOrEmpty(comboBoxConnection.Text))
			{
				message = Res.Common.ConnectionNotSpecified;
				return PageValidationStatus.Error;
			}

			return PageValidationStatus.Success;
		}
		#endregion

		protected override void LoadData()
		{
			// Nothing is loaded while the hosting form is hidden.
			if (!ParentForm.Visible)
				return;

			try
			{
                // Both lists are refilled before SelectedItem is set. Those assignments fire the
                // change handlers, which find the stored values unchanged and return early.
                LoadCmpIDCombo();
				LoadConnectionCombo();

				comboBoxConnection.SelectedItem = Connection;
                comboBoxCompoundID.SelectedItem = GetIDFieldName();

                lastConnection = GetConnection();

				FireValidationChangedEvent();
			}
			catch (Exception e)
			{
				DisplayErrorMessage(e);
			}
		}

		#region Get Property Values
		private string GetConnection()
		{
			// Maps a null Connection to empty so comparisons with lastConnection stay
			// string-to-string.
			return Connection ?? string.Empty;
		}
		#endregion

		#region Events_Handling
		protected override bool DoHidePage(out string message)
		{
			message = string.Empty;
			this.Visible = false;

			return SavePage();
		}

		private bool PageSaving(object sender, EventArgs e)
		{
			bool result = true;
			WaitCursor wait = new WaitCursor();
			try
			{
                // Stores the combo text even when nothing is selected, so a cleared selection
                // saves an empty name.
                SetIDFieldName(comboBoxCompoundID.Text);

				//	refresh metadata
				string connection = GetConnection();
				// Example: lastConnection is "A" and the user picks "B", so metadata is rebuilt
				// and lastConnection becomes "B"; saving again with "B" skips the rebuild.
				if (!string.IsNullOrEmpty(Connection) && (connection != lastConnection))
				{
					SetupMetadata(/*reinitialize =*/true);
					lastConnection = connection;
				}
			}
			catch (Exception ex)
			{
				result = false;
				// On failure the page is shown again with the error and false is returned, so the
				// save is reported as failed.
				ShowPage();
				DisplayErrorMessage(ex);
			}
			finally
			{
				wait.Dispose();
			}

			return result;
		}

		private void OnSelectedConnectionChanged(object sender, EventArgs e)
		{
			string text = comboBoxConnection.Text;
			// Skips programmatic reselection of the current value, such as the one in LoadData.
			if (text == Connection)
				return;

			Connection = text;
			FireValidationChangedEvent();
		}

		private void OnNewConnection_Click(object sender, EventArgs e)
		{
			// A non-null manager is added to the refreshed list and selected, which fires
			// OnSelectedConnectionChanged and stores its name.
			ConnectionManager cm = NewConnection(LNames.FLAT_FILE_CONNECTION_MANAGER);
			if (cm != null)
			{
				LoadConnectionCombo();
				comboBoxConnection.SelectedItem = cm.Name;
			}
		}

		void OnSelectedCmpIDChanged(object sender, EventArgs e)
		{
			// Resetting SelectedIndex to -1 below re-enters this handler; this check ends that
			// re-entry.
			if (comboBoxCompoundID.SelectedIndex == -1)
				return;


            string newID = comboBoxCompoundID.Text;

			if (newID == Res.Common.NEW_VARIABLE)
			{
				IDtsVariableService service = (ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService);
				// On success, reloading and selecting the variable's qualified name re-enters this
				// handler, which stores the name. On a null result, the selection and the stored
				// name are both cleared.
				Variable variable = service.PromptAndCreateVariable(this, null, LNames.SOURCE_TABLE, string.Empty, typeof(object));
				if (variable != null)
				{
					LoadCmpIDCombo();
					comboBoxCompoundID.SelectedItem = variable.QualifiedName;
				}
				else
				{
					comboBoxCompoundID.SelectedIndex = -1;

					SetIDFieldName(string.Empty);

					FireValidationChangedEvent();
				}
				return;
			}

			if (newID == Res.Common.EmptyVariable)
			{
				comboBoxCompoundID.SelectedIndex = -1;

				SetIDFieldName(string.Empty);

				FireValidationChangedEvent();
				return;
			}

            // Unchanged choice: no write and no validation event.
            if (newID == GetIDFieldName())
				return;

            SetIDFieldName(newID);
 
			FireValidationChangedEvent();
		}
		#endregion

		#region Load Data
		private void LoadConnectionCombo()
		{
			//	load connections of appropriate types
			comboBoxConnection.Items.Clear();
			comboBoxConnection.Items.AddRange(GetConnections(LNames.FLAT_FILE_CONNECTION_MANAGER));
		}

		private void LoadCmpIDCombo()
		{
            // load variable names

            string[] variables = GetVariables(false, new List<TypeCode>() { TypeCode.Object, TypeCode.String });

            this.comboBoxCompoundID.Items.Clear();
			this.comboBoxCompoundID.Items.Add(Res.Common.EmptyVariable);
			this.comboBoxCompoundID.Items.Add(Res.Common.NEW_VARIABLE);
            this.comboBoxCompoundID.Items.AddRange(variables);
        }
        private string GetIDFieldName()
		{
			return GetPropertyAsString(CustomPropertyNames.IDFieldName);
		}

		private void SetIDFieldName(string value)
		{
			SetProperty(CustomPropertyNames.IDFieldName, value);
		}
		#endregion
	}
}
