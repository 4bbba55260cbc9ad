/*
 * Implements the General tab of the EDI source editor. It picks a flat-file connection, a variable
 * naming the control record ID field, and a compound-ID checkbox. Three component properties are
 * kept: the checkbox state, a flag that is true when a real variable is chosen, and the variable
 * name in IDFieldName. LoadData fills the variable list before restoring the checkbox and
 * selection, because the selection must match existing items. PageSaving, also reached through
 * DoHidePage, writes the flag and name and rebuilds metadata only when the connection changed
 * since lastConnection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Design;
using Microsoft.DataWarehouse.Customization;
using Microsoft.DataWarehouse.VsIntegration.Shell.ProjectSystem;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContextAttribute("http://www.vendor.example/ssis/edi-source")]
	internal sealed class EDISourceGeneralPage : BaseDataFlowComponentPage
	{
		private System.Windows.Forms.ComboBox comboBoxConnection;
		private Label labelFileLocationType;
		private Button buttonNewConnection;
		private TableLayoutPanel tableLayoutPanel;
		private OpenFileDialog openFileDialog;
		/// <summary>
		/// Mirrors CompoundIDCheckProperty; it is written on each toggle, not in PageSaving.
		/// </summary>
		private CheckBox checkBoxCompoundID;
		private Label label1;
		private ComboBox comboBoxCompoundID;

		/// <summary>
		/// Connection name as of the last load or metadata refresh; compared in PageSaving.
		/// </summary>
		private string lastConnection = string.Empty;

		public EDISourceGeneralPage()
		{
			InitializeComponent();

			SavePageState +=new SavePageStateEventHandler(PageSaving);
		}

		private void InitializeComponent()
		{
			this.comboBoxConnection = new System.Windows.Forms.ComboBox();
			this.labelFileLocationType = new System.Windows.Forms.Label();
			this.buttonNewConnection = new System.Windows.Forms.Button();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.checkBoxCompoundID = new System.Windows.Forms.CheckBox();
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
			this.comboBoxConnection.Size = new System.Drawing.Size(233, 25);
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
			this.label1.Text = "ControlRecordID:";
			// 
			// buttonNewConnection
			// 
			this.buttonNewConnection.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.buttonNewConnection.Location = new System.Drawing.Point(334, 7);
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
			this.tableLayoutPanel.Controls.Add(this.checkBoxCompoundID, 1, 2);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 4;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(397, 266);
			this.tableLayoutPanel.TabIndex = 4;
			// 
			// checkBoxCompoundID
			// 
			this.checkBoxCompoundID.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.checkBoxCompoundID.AutoSize = true;
			this.checkBoxCompoundID.Location = new System.Drawing.Point(95, 36);
			this.checkBoxCompoundID.Margin = new System.Windows.Forms.Padding(3, 5, 3, 10);
			this.checkBoxCompoundID.Name = "checkBoxCompoundID";
			this.checkBoxCompoundID.Size = new System.Drawing.Size(206, 21);
			this.checkBoxCompoundID.TabIndex = 5;
			this.checkBoxCompoundID.Text = "Header record has Compound ID";
			this.checkBoxCompoundID.UseVisualStyleBackColor = true;
			this.checkBoxCompoundID.CheckedChanged += new System.EventHandler(this.OnCompoundIDCheckedChanged);
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "All files (*.*)|*.*";
			// 
			// EDISourceGeneralPage
			// 
			this.Controls.Add(this.tableLayoutPanel);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MinimumSize = new System.Drawing.Size(397, 266);
            this.Name = "EDISourceGeneralPage";
            this.Size = new System.Drawing.Size(397, 266);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#region Validation
		protected override PageValidationStatus ValidatePageInternal(out string message)
		{
			message = string.Empty;

			// Only the connection text is required; the checkbox and variable are optional.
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
				// LoadCompoundIDCheck selects from the variable list, so the list must be filled
				// first.
				LoadCmpIDCombo();
				LoadCompoundIDCheck();
				LoadConnectionCombo();

				comboBoxConnection.SelectedItem = Connection;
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
			// Maps a null Connection to empty for comparison with lastConnection.
			return string.Format(Connection ?? string.Empty);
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
				// The flag follows whether any item is selected. The reset branches leave the
				// index at -1, so they save false with an empty name, while a chosen variable
				// saves true with its name.
				SetCompoundIDBool(comboBoxCompoundID.SelectedItem != null);
				SetCmpIDSelection(comboBoxCompoundID.Text);

				//	refresh metadata
				string connection = GetConnection();
				// Example: switching from "A" to "B" rebuilds metadata and sets lastConnection to
				// "B"; an unchanged connection skips the rebuild.
				if (!string.IsNullOrEmpty(Connection) && (connection != lastConnection))
				{
					SetupMetadata(/*reinitialize =*/true);
					lastConnection = connection;
				}
			}
			catch (Exception ex)
			{
				result = false;
				// On failure the page is reshown with the error and false is returned.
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
			if (text == Connection)
				return;

			Connection = text;
			FireValidationChangedEvent();
		}

		private void OnNewConnection_Click(object sender, EventArgs e)
		{
			ConnectionManager cm = NewConnection(LNames.FLAT_FILE_CONNECTION_MANAGER);
			if (cm != null)
			{
				LoadConnectionCombo();
				comboBoxConnection.SelectedItem = cm.Name;
			}
		}

		void OnCompoundIDCheckedChanged(object sender, EventArgs e)
		{
			// Avoids rewriting the property when the checkbox is set to its stored value.
			if (checkBoxCompoundID.Checked == GetCompoundIDCheck())
				return;

			SetCompoundIDCheck(checkBoxCompoundID.Checked);
		}

		void OnSelectedCmpIDChanged(object sender, EventArgs e)
		{
			// The reset branches set the index to -1, which re-enters this handler; this check
			// stops that.
			if (comboBoxCompoundID.SelectedIndex == -1)
				return;


			string newID = comboBoxCompoundID.Text;

			if (newID == Res.Common.NEW_VARIABLE)
			{
				IDtsVariableService service = (ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService);
				// On success, the list is reloaded and the new qualified name selected,
				// re-entering this handler to store it with the flag true. On a null result, the
				// handler clears both.
				Variable variable = service.PromptAndCreateVariable(this, null, LNames.SOURCE_TABLE, string.Empty, typeof(object));
				if (variable != null)
				{
					LoadCmpIDCombo();
					comboBoxCompoundID.SelectedItem = variable.QualifiedName;
				}
				else
				{
					comboBoxCompoundID.SelectedIndex = -1;

					SetCompoundIDBool(false);
					SetCmpIDSelection(string.Empty);

					FireValidationChangedEvent();
				}
			}
			else if (newID == Res.Common.EmptyVariable)
			{
				comboBoxCompoundID.SelectedIndex = -1;

				SetCompoundIDBool(false);
				SetCmpIDSelection(string.Empty);

				FireValidationChangedEvent();
			}
			else
			{
				// Hit when LoadCompoundIDCheck restores the stored name, so loading writes
				// nothing.
				if (GetCmpIDSelection() == newID)
					return;

				SetCompoundIDBool(true);
				SetCmpIDSelection(newID);

				FireValidationChangedEvent();
			}
		}
		#endregion

		#region Load Data
		private void LoadConnectionCombo()
		{
			//	load connections of appropriate types
			comboBoxConnection.Items.Clear();
			comboBoxConnection.Items.AddRange(GetConnections(LNames.FLAT_FILE_CONNECTION_MANAGER));
		}

		private void LoadCompoundIDCheck()
		{
			checkBoxCompoundID.Checked = GetCompoundIDCheck();
			// The stored name is restored only when the flag property is true, so a false flag
			// leaves the combo unselected.
			if (GetCompoundIDBool())
			{
				try
				{
					// Any exception from the selection is swallowed so that LoadData continues to
					// the connection list.
					this.comboBoxCompoundID.SelectedItem = GetCmpIDSelection();
				}
				catch
				{
				}
			}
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

		private bool GetCompoundIDCheck()
		{
			return GetPropertyAsBool(CustomPropertyNames.CompoundIDCheckProperty, false);
		}

		private void SetCompoundIDCheck(bool value)
		{
			SetProperty(CustomPropertyNames.CompoundIDCheckProperty, value);
		}

		private bool GetCompoundIDBool()
		{
			return GetPropertyAsBool(CustomPropertyNames.CmpIDProperty, false);
		}

		private void SetCompoundIDBool(bool value)
		{
			SetProperty(CustomPropertyNames.CmpIDProperty, value);
		}

		private string GetCmpIDSelection()
		{
			return GetPropertyAsString(CustomPropertyNames.IDFieldName);
		}

		private void SetCmpIDSelection(string value)
		{
			SetProperty(CustomPropertyNames.IDFieldName, value);
		}
		#endregion
	}
}
