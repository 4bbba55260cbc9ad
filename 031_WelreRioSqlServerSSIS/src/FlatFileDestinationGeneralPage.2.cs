/*
 * Provides the general page of the flat file destination editor. On it the user picks a flat file
 * connection manager and can tick a box to choose a variable as an extra connection. LoadData
 * fills both combo boxes and restores the stored values. The combo and checkbox handlers write
 * choices back and raise validation changes, and ValidatePageInternal checks them. The
 * SavePageState handler, reached through DoHidePage, stores the checkbox and variable and rebuilds
 * metadata.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreRio.SqlServer.SSIS.Helpers;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using PageValidationStatus = Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class FlatFileDestinationGeneralPage : BaseDataFlowComponentPage
	{
		private Panel panel1;
		private Label label1;
		private ComboBox cbConnection;
		private CheckBox chkExtraConnection;
		private Label label2;
		private ComboBox cbConnectionSource;
		private Button btnNewConnection;
		private Panel panel2;
		private Panel panel3;
		private TableLayoutPanel tableLayoutPanel;

		public FlatFileDestinationGeneralPage()
		{
			InitializeComponent();
			SavePageState += FlatFileDestinationGeneralPage_SavePageState;
		}

		private void InitializeComponent()
		{
			this.tableLayoutPanel = new TableLayoutPanel();
			this.label1 = new Label();
			this.cbConnection = new ComboBox();
			this.btnNewConnection = new Button();
			this.chkExtraConnection = new CheckBox();
			this.label2 = new Label();
			this.cbConnectionSource = new ComboBox();
			this.panel1 = new Panel();
			this.panel3 = new Panel();
			this.panel2 = new Panel();
			this.tableLayoutPanel.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(3, 9);
			this.label1.Name = "label1";
			this.label1.Size = new Size(49, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "&Connection";
			// 
			// cbConnection
			// 
			this.cbConnection.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.cbConnection.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbConnection.FormattingEnabled = true;
			this.cbConnection.Location = new Point(95, 7);
			this.cbConnection.Name = "cbConnection";
			this.cbConnection.Size = new Size(232, 25);
			this.cbConnection.TabIndex = 2;
			this.cbConnection.SelectedIndexChanged += new EventHandler(cbConnection_SelectedIndexChanged);
			// 
			// btnNewConnection
			// 
			this.btnNewConnection.Anchor = AnchorStyles.Right;
			this.btnNewConnection.Location = new Point(334, 6);
			this.btnNewConnection.Name = "btnNewConnection";
			this.btnNewConnection.Size = new Size(60, 17);
			this.btnNewConnection.TabIndex = 3;
			this.btnNewConnection.Text = ". . .";
			this.btnNewConnection.UseVisualStyleBackColor = true;
			this.btnNewConnection.Click += new EventHandler(btnNewConnection_Click);
			// 
			// chkExtraConnection
			// 
			this.chkExtraConnection.Location = new Point(3, 5);
			this.chkExtraConnection.AutoSize = true;
			this.chkExtraConnection.Name = "chkExtraConnection";
			this.chkExtraConnection.TabIndex = 7;
			this.chkExtraConnection.Text = "Use extra connection to";
			this.chkExtraConnection.UseVisualStyleBackColor = true;
			this.chkExtraConnection.CheckedChanged += (s, e) =>
			{
				SetExtraConnection(chkExtraConnection.Checked ? FlatFileDestination.ExtraConnectionTypes.Connection : FlatFileDestination.ExtraConnectionTypes.None);
				ActivateExtraConnection();
				FireValidationChangedEvent();
			};
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(150, 5);
			this.label2.Name = "label2";
			this.label2.Size = new Size(49, 13);
			this.label2.TabIndex = 8;
			this.label2.Text = "&Connection";
			// 
			// cbConnectionSource
			// 
			this.cbConnectionSource.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.cbConnectionSource.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbConnectionSource.FormattingEnabled = true;
			this.cbConnectionSource.Location = new Point(194, 3);
			this.cbConnectionSource.Name = "cbConnectionSource";
			this.cbConnectionSource.Size = new Size(200, 25);
			this.cbConnectionSource.TabIndex = 9;
			this.cbConnectionSource.SelectedIndexChanged += new EventHandler(cbConnectionSource_SelectedIndexChanged);
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel.Controls.Add(this.panel1, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.panel3, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.panel2, 0, 2);
			this.tableLayoutPanel.Dock = DockStyle.Fill;
			this.tableLayoutPanel.Location = new Point(0, 0);
			this.tableLayoutPanel.Margin = new Padding(0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 3;
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.Size = new Size(430, 277);
			this.tableLayoutPanel.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.cbConnection);
			this.panel1.Controls.Add(this.btnNewConnection);
			this.panel1.Location = new Point(0, 0);
			this.panel1.Margin = new Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(430, 30);
			this.panel1.TabIndex = 2;
			// 
			// panel3
			// 
			this.panel3.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.panel3.Controls.Add(this.chkExtraConnection);
			this.panel3.Controls.Add(this.label2);
			this.panel3.Controls.Add(this.cbConnectionSource);
			this.panel3.Location = new Point(0, 30);
			this.panel3.Margin = new Padding(0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new Size(430, 30);
			this.panel3.TabIndex = 3;
			// 
			// panel2
			// 
			this.tableLayoutPanel.Controls.Add(this.panel2, 0, 2);
			this.panel2.Dock = DockStyle.Fill;
			this.panel2.Location = new Point(0, 0);
			this.panel2.Margin = new Padding(0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(430, 60);
			this.panel2.TabIndex = 4;
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
			// 
			// FlatFileDestinationGeneralPage
			// 
			this.Controls.Add(this.tableLayoutPanel);
			this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Name = "FlatFileDestinationGeneralPage";
			this.Size = new Size(430, 277);
			this.tableLayoutPanel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panel2.ResumeLayout(false);
			ResumeLayout(false);
		}

		protected override PageValidationStatus ValidatePageInternal(out string message)
		{
			message = string.Empty;

			if (string.IsNullOrEmpty(cbConnection.Text))
			{
				message = Res.Common.ConnectionNotSpecified;
				return PageValidationStatus.Error;
			}

			var extraConnection = GetExtraConnection();

			// The variable is required only while the stored extra connection type is Connection,
			// which the checkbox handler stores as soon as the box is toggled.
			if (extraConnection == FlatFileDestination.ExtraConnectionTypes.Connection && string.IsNullOrEmpty(cbConnectionSource.Text))
			{
				message = Res.FlatFileDestination.ConnectionNotSelected;
				return PageValidationStatus.Error;
			}

			return PageValidationStatus.Success;
		}

		protected override void LoadData()
		{
			try
			{
				// Both lists are filled before selecting, since a DropDownList combo cannot select
				// a value that is not among its Items.
				InitializeConnectionsList();
				InitializeConnectionSourceList();

				cbConnection.SelectedItem = Connection;
				cbConnectionSource.SelectedItem = GetExtraConnectionID();

				// Setting Checked raises CheckedChanged only when the value changes, so
				// ActivateExtraConnection is called explicitly below to enable or clear the
				// variable combo even when the box stays unticked.
				chkExtraConnection.Checked = GetExtraConnection() == FlatFileDestination.ExtraConnectionTypes.Connection;

				ActivateExtraConnection();

				FireValidationChangedEvent();
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		protected override bool DoHidePage(out string message)
		{
			message = string.Empty;
			Visible = false;
			return SavePage();
		}

		private bool FlatFileDestinationGeneralPage_SavePageState(object sender, EventArgs e)
		{
			var result = true;
			using (var waitCursor = new WaitCursor())
			{
				try
				{
					SetExtraConnection(chkExtraConnection.Checked ? FlatFileDestination.ExtraConnectionTypes.Connection : FlatFileDestination.ExtraConnectionTypes.None);
					// SelectedItem is null when nothing is chosen, so null is stored; metadata is
					// then rebuilt on every save, unlike the source page, which rebuilds only when
					// the connection changes.
					SetExtraConnectionID(cbConnectionSource.SelectedItem?.ToString());

					SetupMetadata(true);
				}
				catch (Exception ex)
				{
					result = false;
					DisplayErrorMessage(ex);
				}
			}
			return result;
		}

		private void cbConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			var c = cbConnection.Text;

			// An unchanged name is ignored, so LoadData's own selection of the stored connection
			// writes nothing back and fires no validation event.
			if (c == Connection)
				return;

			Connection = c;

			FireValidationChangedEvent();
		}

		private void btnNewConnection_Click(object sender, EventArgs e)
		{
			var connection = NewConnection(FlatFileConnectionManagerUtils.SsisFlatFileAdoNetConnectionManager);

			if (connection != null)
			{
				InitializeConnectionsList();

				// The list is reloaded first so the new name is present; selecting it fires
				// cbConnection_SelectedIndexChanged, which stores it as Connection.
				cbConnection.SelectedItem = connection.Name;
			}
		}

		public delegate void GenerateFFDestinationConnectionEventHandler(object sender, GenerateFFDestinationConnectionEventArgs e);
		public delegate void RemoveExtraConnectionEventHandler(object sender, RemoveExtraConnectionEventArgs e);

		public event GenerateFFDestinationConnectionEventHandler GenerateFFDestination;
		public event RemoveExtraConnectionEventHandler RemoveExtraConnection;

		private void cbConnectionSource_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Clearing the selection further down re-enters this handler with index -1, which
			// returns here.
			if (((ComboBox)sender).SelectedIndex == -1)
				return;

			var value = ((ComboBox)sender).SelectedItem.ToString();

			// NEW_VARIABLE prompts for a new variable and selects its qualified name, or clears
			// the selection if the prompt returns null; EmptyVariable just clears the selection.
			if (value == Res.Common.NEW_VARIABLE)
			{
				// Create new variable
				var variable = (ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService).PromptAndCreateVariable(this, null, FlatFileConnectionManagerUtils.SsisFlatFileAdoNetConnectionManager, "User", typeof(object));
				if (variable != null)
				{
					InitializeConnectionSourceList();

					cbConnectionSource.SelectedItem = variable.QualifiedName;
				}
				else
				{
					cbConnectionSource.SelectedIndex = -1;
				}
			}
			else if (value == Res.Common.EmptyVariable)
			{
				// Empty
				cbConnectionSource.SelectedIndex = -1;
			}

			FireValidationChangedEvent();
		}

		private void InitializeConnectionsList()
		{
			cbConnection.Items.Clear();
			cbConnection.Items.AddRange(GetConnections(FlatFileConnectionManagerUtils.SsisFlatFileAdoNetConnectionManager));
		}

		public void ActivateExtraConnection()
		{
			var activate = chkExtraConnection.Checked;

			label2.Enabled = activate;
			cbConnectionSource.Enabled = activate;

			// Unticking also drops the chosen variable, so a later save stores null for it.
			if (!activate)
			{
				cbConnectionSource.SelectedIndex = -1;
			}
		}

		private void InitializeConnectionSourceList()
		{
			var connections = GetVariables(false, new List<TypeCode> { TypeCode.Object, TypeCode.String });

			cbConnectionSource.Items.Clear();
			// The two marker entries sit at indexes 0 and 1, ahead of the Object and String
			// variables.
			cbConnectionSource.Items.Add(Res.Common.EmptyVariable);
			cbConnectionSource.Items.Add(Res.Common.NEW_VARIABLE);
			cbConnectionSource.Items.AddRange(connections);
		}
	}
}
