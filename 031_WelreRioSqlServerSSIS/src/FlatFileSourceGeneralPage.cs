/*
 * Provides the general page of the flat file source editor and feeds its preview tab. The user
 * picks a flat file connection manager and can tick a box to read the file name from a variable;
 * both choices are stored as component properties. On save the page writes them but rebuilds
 * metadata only when the connection name differs from the one recorded at load. In that case it
 * also sets a flag, so the next LoadPreview call resets the preview and rereads up to 1000 rows
 * from the file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using PageValidationStatus = Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.helpdocs.example/ssis/flat-file-source")]
	internal sealed class FlatFileSourceGeneralPage : BaseDataFlowComponentPage
	{
		private Panel panelData;
		private ComboBox cbConnection;
		private Label label1;
		private Button btnNewConnection;
		private CheckBox chkUseFileName;
		private Label label2;
		private ComboBox cbVariable;
		private CheckBox chkUniqueFile;
		private Panel panel1;
		private TableLayoutPanel tableLayoutPanel;
		/// <summary>
		/// Set when a save rebuilt metadata; makes LoadPreview reset the preview page before its
		/// initialized check.
		/// </summary>
		private bool resetPreview = false;
		/// <summary>
		/// Connection name recorded at load or at the last metadata rebuild, compared on save to
		/// decide whether metadata must be rebuilt.
		/// </summary>
		private string previewKey = string.Empty;

		public FlatFileSourceGeneralPage()
		{
			InitializeComponent();
			SavePageState += FlatFileSourceGeneralPage_SavePageState;
		}

		private void InitializeComponent()
		{
			this.tableLayoutPanel = new TableLayoutPanel();
			this.label1 = new Label();
			this.cbConnection = new ComboBox();
			this.btnNewConnection = new Button();
			this.chkUseFileName = new CheckBox();
			this.label2 = new Label();
			this.cbVariable = new ComboBox();
			this.panel1 = new Panel();
			this.panelData = new Panel();
			this.chkUniqueFile = new CheckBox();
			this.tableLayoutPanel.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panelData.SuspendLayout();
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
			this.cbConnection.SelectedIndexChanged += new EventHandler(CbConnection_SelectedIndexChanged);
			// 
			// btnNewConnection
			// 
			this.btnNewConnection.Anchor = AnchorStyles.Right;
			this.btnNewConnection.Location = new Point(334, 6);
			this.btnNewConnection.Name = "btnNewConnection";
			this.btnNewConnection.Size = new Size(60, 17);
			this.btnNewConnection.TabIndex = 3;
			this.btnNewConnection.Text = "...";
			this.btnNewConnection.UseVisualStyleBackColor = true;
			this.btnNewConnection.Click += new EventHandler(BtnNewConnection_Click);
			// 
			// chkUseFileName
			// 
			this.chkUseFileName.Location = new Point(3, 5);
			this.chkUseFileName.AutoSize = true;
			this.chkUseFileName.Name = "chkUseFileName";
			this.chkUseFileName.TabIndex = 7;
			this.chkUseFileName.Text = "Use file name in variable";
			this.chkUseFileName.UseVisualStyleBackColor = true;
			this.chkUseFileName.CheckedChanged += (s, e) =>
			{
				SetPropertySourceType(chkUseFileName.Checked ? FlatFileSource.SourceTypes.Variable : FlatFileSource.SourceTypes.File);
				ActivateVariableName();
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
			this.label2.Text = "&Variable";
			// 
			// cbVariable
			// 
			this.cbVariable.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.cbVariable.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbVariable.FormattingEnabled = true;
			this.cbVariable.Location = new Point(194, 3);
			this.cbVariable.Name = "cbVariable";
			this.cbVariable.Size = new Size(200, 25);
			this.cbVariable.TabIndex = 9;
			this.cbVariable.SelectedIndexChanged += new EventHandler(CbVariable_SelectedIndexChanged);
			// 
			// chkUniqueFile
			// 
			this.chkUniqueFile.Location = new Point(21, 180);
			this.chkUniqueFile.AutoSize = false;
			this.chkUniqueFile.Name = "chkUniqueFile";
			this.chkUniqueFile.Size = new Size(424, 30);
			this.chkUniqueFile.TabIndex = 40;
			this.chkUniqueFile.Text = "Cache the CSV file! This greatly speeds up the design time when working with CSV files containing large number of columns. Unselect the option to get up to date sample of the CSV values.";
			this.chkUniqueFile.UseVisualStyleBackColor = true;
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
			// panelData
			// 
			this.panelData.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.panelData.Controls.Add(this.chkUseFileName);
			this.panelData.Controls.Add(this.label2);
			this.panelData.Controls.Add(this.cbVariable);
			this.panelData.Location = new Point(0, 30);
			this.panelData.Margin = new Padding(0);
			this.panelData.Name = "panelData";
			this.panelData.Size = new Size(430, 30);
			this.panelData.TabIndex = 3;
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel.Controls.Add(this.panel1, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.panelData, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.chkUniqueFile, 0, 2);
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
			// FlatFileSourceGeneralPage
			// 
			this.Controls.Add(this.tableLayoutPanel);
			this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Name = "FlatFileSourceGeneralPage";
			this.Size = new Size(430, 277);
			this.tableLayoutPanel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panelData.ResumeLayout(false);
			this.panelData.PerformLayout();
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

			// A variable is required only when the stored source type is Variable, which the
			// checkbox handler stores as soon as it is toggled.
			if (GetPropertySourceType() == FlatFileSource.SourceTypes.Variable && string.IsNullOrEmpty(cbVariable.SelectedItem?.ToString()))
			{
				message = Res.FlatFileSource.FlatFileVariableNotSelected;
				return PageValidationStatus.Error;
			}

			return PageValidationStatus.Success;
		}

		protected override void LoadData()
		{
			try
			{
				InitializeConnectionsList();
				InitializeVariableList();

				cbConnection.SelectedItem = Connection;
				cbVariable.SelectedItem = GetPropertyVariable();

				// Setting Checked raises CheckedChanged only on a change, so ActivateVariableName
				// is still called below.
				chkUseFileName.Checked = GetPropertySourceType() == FlatFileSource.SourceTypes.Variable;
				chkUniqueFile.Checked = GetUniqueFile();

				ActivateVariableName();

				// Loading starts with no pending preview reset and records the current connection
				// as the baseline for the save comparison.
				resetPreview = false;
				previewKey = GetPreviewKey();
				FireValidationChangedEvent();
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		private string GetPreviewKey()
		{
			return string.Format(Connection ?? string.Empty);
		}

		protected override bool DoHidePage(out string message)
		{
			message = string.Empty;
			Visible = false;
			return SavePage();
		}

		private bool FlatFileSourceGeneralPage_SavePageState(object sender, EventArgs e)
		{
			var result = true;
			var waitCursor = new WaitCursor();
			try
			{
				SetPropertySourceType(chkUseFileName.Checked ? FlatFileSource.SourceTypes.Variable : FlatFileSource.SourceTypes.File);
				SetPropertyVariable(cbVariable.SelectedItem?.ToString());
				SetUniqueFile(chkUniqueFile.Checked);

				var newPreviewKey = GetPreviewKey();
				// The property writes above happen on every save, but metadata is rebuilt only on
				// a connection change. For example, switching from connection A to B rebuilds once
				// and makes B the new baseline.
				if (newPreviewKey != previewKey)
				{
					SetupMetadata(true);
					resetPreview = true;
					previewKey = newPreviewKey;
				}
			}
			catch (Exception ex)
			{
				result = false;
				DisplayErrorMessage(ex);
			}
			finally
			{
				waitCursor.Dispose();
			}
			return result;
		}

		private void CbConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			var c = cbConnection.Text;

			// An unchanged name is ignored, so LoadData's own selection writes nothing back and
			// fires no validation event.
			if (c == Connection)
				return;

			Connection = c;

			FireValidationChangedEvent();
		}

		private void BtnNewConnection_Click(object sender, EventArgs e)
		{
			var connection = NewConnection(FlatFileSource.Consts.FileConnection);

			if (connection != null)
			{
				InitializeConnectionsList();

				cbConnection.SelectedItem = connection.Name;
			}
		}

		private void CbVariable_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (((ComboBox)sender).SelectedIndex == -1)
				return;

			var value = ((ComboBox)sender).SelectedItem.ToString();

			// NEW_VARIABLE prompts for a new variable and selects its qualified name, or clears
			// the selection if the prompt returns null. EmptyVariable clears the selection, which
			// re-enters this handler at index -1 and returns early.
			if (value == Res.Common.NEW_VARIABLE)
			{
				// Create new variable
				var variable = (ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService).PromptAndCreateVariable(this, null, FlatFileSource.SsisFlatFileSource, "ssisFF_File", typeof(object));
				if (variable != null)
				{
					InitializeVariableList();
					cbVariable.SelectedItem = variable.QualifiedName;
				}
				else
				{
					cbVariable.SelectedIndex = -1;
				}
			}
			else if (value == Res.Common.EmptyVariable)
			{
				// Empty
				cbVariable.SelectedIndex = -1;
			}

			FireValidationChangedEvent();
		}

		private void InitializeConnectionsList()
		{
			cbConnection.Items.Clear();
			cbConnection.Items.AddRange(GetConnections(FlatFileSource.Consts.FileConnection));
		}

		public void ActivateVariableName()
		{
			var activate = chkUseFileName.Checked;

			label2.Enabled = activate;
			cbVariable.Enabled = activate;

			if (!activate)
			{
				// Unticking drops the chosen variable, so a later save stores null for it.
				cbVariable.SelectedIndex = -1;
			}
		}

		private void InitializeVariableList()
		{
			var connections = GetVariables(false, new List<TypeCode> { TypeCode.Object, TypeCode.String });

			cbVariable.Items.Clear();
			// The marker entries sit at indexes 0 and 1, before the Object and String variables.
			cbVariable.Items.Add(Res.Common.EmptyVariable);
			cbVariable.Items.Add(Res.Common.NEW_VARIABLE);
			cbVariable.Items.AddRange(connections);
		}

		public void LoadPreview(object sender, EventArgs e)
		{
			if (!(sender is PreviewPage page))
				return;

			// A reset requested by a save runs before the initialized check, so the page reloads
			// after a connection change and otherwise keeps its rows.
			if (resetPreview)
				page.Reset();

			if (page.IsInitialized)
				return;

			using (new WaitCursor())
			{
				try
				{
					var connection = GetConnectionManager(Connection);

					// Prepare columns
					var providerColumns = FlatFileSource.GetColumns(connection);

					foreach (var name in providerColumns)
						page.AddColumn(name, name);

					// The connection string is opened as a file path; the column headers come from
					// the connection's own column list.
					using (var stream = File.OpenRead(connection.ConnectionString))
					{
						// At most 1000 rows are read; each row's fields fill cells by position,
						// and null fields are shown as DBNull.
						var rows = FlatFileFastReader.ReadPreviewRows(connection, stream, 1000, null);

						foreach (var fields in rows)
						{
							var r = page.AddRow();

							for (var i = 0; i < fields.Length; i++)
							{
								object field = fields[i];
								r.Cells[i].Value = field ?? DBNull.Value;
							}
						}
					}
				}
				catch (Exception ex)
				{
					DisplayErrorMessage(ex);
				}
				finally
				{
					// Runs even when reading failed, so the page finishes loading with whatever
					// rows were added.
					page.ProcessLoadedData(true);
				}
			}
		}

		private FlatFileSource.SourceTypes GetPropertySourceType()
		{
			// The source type is stored as an int property and cast back to the enum.
			return (FlatFileSource.SourceTypes)GetPropertyAsInt(ControlsSR.SourceTypeProperty, 0);
		}
		private void SetPropertySourceType(FlatFileSource.SourceTypes value)
		{
			SetProperty(ControlsSR.SourceTypeProperty, (int)value);
		}

		private string GetPropertyVariable()
		{
			return GetPropertyAsString(ControlsSR.SourceVariableProperty);
		}
		private void SetPropertyVariable(string value)
		{
			SetProperty(ControlsSR.SourceVariableProperty, value);
		}

		private bool GetUniqueFile()
		{
			// the runtime's flat file source keeps no design-time cache option: the box stays clear
			return false;
		}
		private void SetUniqueFile(bool value)
		{
		}
	}
}
