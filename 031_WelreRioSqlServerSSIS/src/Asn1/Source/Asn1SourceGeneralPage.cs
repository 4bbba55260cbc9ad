/*
 * Editor page for choosing a file connection and an encoding, and for showing a read-only schema
 * read from that file. LoadData fills the connection list and the schema, then stores the chosen
 * connection name as savedState. Picking another connection loads the schema of the new file.
 * Saving copies the combo box text into Connection and calls SetupMetadata only when that name
 * differs from savedState. The page is valid only when the schema text passes the JSON syntax
 * check.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WelreRio.MongoDb;
using WelreRio.SqlServer.SSIS;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Runtime;

namespace Asn1.Source
{
	internal sealed class Asn1SourceGeneralPage : WelreRio.SqlServer.SSIS.BaseDataFlowComponentPage
	{
		/// <summary>
		/// The page reports 0 when it is valid and 3 when the schema text fails the check in
		/// ValidatePageInternal.
		/// </summary>
		private const PageValidationStatus ValidStatus = 0;

		private const PageValidationStatus InvalidStatus = (PageValidationStatus)3;

		private IContainer components;

		private EditBox txtSchema;

		private Label lblSchema;

		private ComboBox cmbConnection;

		private Label lblConnection;

		private Button btnNewConnection;

		private TableLayoutPanel tableLayout;

		private Panel pnlSchema;

		private Panel pnlSettings;

		private ComboBox cmbEncoding;

		private Label lblEncoding;

		private Asn1FileHelper fileHelper = new Asn1FileHelper();

		/// <summary>
		/// Connection name as of the last load or successful save; OnSavePageState compares against
		/// it so SetupMetadata runs only when the name changed.
		/// </summary>
		private string savedState = string.Empty;

		public Asn1SourceGeneralPage()
		{
			InitializeComponent();
			base.SavePageState += new SavePageStateEventHandler(OnSavePageState);
		}

		protected override PageValidationStatus ValidatePageInternal(out string message)
		{
			message = string.Empty;
			if (!BsonHelper.IsValidJsonSyntax(txtSchema.Text, true, out message))
			{
				return InvalidStatus;
			}
			return ValidStatus;
		}

		protected override void LoadData()
		{
			// While the parent form is hidden nothing is loaded and savedState keeps its earlier
			// value.
			if (!base.ParentForm.Visible)
			{
				return;
			}
			try
			{
				LoadConnections();
				// Setting the selection raises SelectedIndexChanged, which returns early because
				// Connection already matches, so the schema has to be loaded explicitly below.
				cmbConnection.SelectedItem = Connection;
				if (!string.IsNullOrWhiteSpace(Connection))
				{
					LoadSchema();
				}
				savedState = GetState();
				base.FireValidationChangedEvent();
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		private void LoadEncodings()
		{
			cmbEncoding.DataSource = Enum.GetValues(typeof(Asn1EncodingType));
		}

		protected override bool DoHidePage(out string message)
		{
			message = string.Empty;
			base.Visible = false;
			return base.SavePage();
		}

		private string GetState()
		{
			return Connection;
		}

		/// <summary>
		/// On an exception it returns false, shows the page again and then the error. savedState
		/// stays unchanged, so the next save tries SetupMetadata again.
		/// </summary>
		private bool OnSavePageState(object sender, EventArgs e)
		{
			bool success = true;
			using (new Microsoft.DataWarehouse.Controls.WaitCursor())
			{
				try
				{
					Connection = cmbConnection.Text;
					string state = GetState();
					if (state != savedState)
					{
						SetupMetadata(true);
						savedState = state;
					}
				}
				catch (Exception ex)
				{
					success = false;
					base.ShowPage();
					DisplayErrorMessage(ex);
				}
			}
			return success;
		}

		private void OnPageLoad(object sender, EventArgs e)
		{
			LoadEncodings();
		}

		private void btnNewConnection_Click(object sender, EventArgs e)
		{
			ConnectionManager connection = NewConnection(i.S.A.ha(-1439904092));
			if (connection != null)
			{
				LoadConnections();
				// Selecting the new name raises SelectedIndexChanged, which loads the schema of
				// the new file.
				cmbConnection.SelectedItem = connection.Name;
			}
		}

		private void cmbConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			string connectionName = cmbConnection.Text;
			if (Connection == connectionName)
			{
				return;
			}
			Connection = connectionName;
			// The connection string is used as a file path. An unknown name yields an empty
			// string, for which File.Exists is false, so the schema is cleared and no validation
			// event is raised.
			if (!File.Exists(GetConnectionString(connectionName)))
			{
				txtSchema.Text = string.Empty;
				return;
			}
			LoadSchema();
			base.FireValidationChangedEvent();
		}

		private void LoadConnections()
		{
			cmbConnection.Items.Clear();
			ComboBox.ObjectCollection items = cmbConnection.Items;
			object[] connections = GetConnections(i.S.A.ha(-1439904092));
			items.AddRange(connections);
		}

		/// <summary>
		/// Returns the connection string of the first connection whose name matches exactly, or an
		/// empty string when none does.
		/// </summary>
		private string GetConnectionString(string connectionName)
		{
			foreach (ConnectionManager connection in GetConnections())
			{
				if (connection.Name == connectionName)
				{
					return connection.ConnectionString;
				}
			}
			return string.Empty;
		}

		private void LoadSchema()
		{
			try
			{
				// cmbEncoding has no change handler, so its text is read only here. Errors are
				// shown and swallowed, leaving the previous schema text in place.
				txtSchema.Text = GetReader().ExtractLegacySchemaFromFile(new SchemaExtractOptions
				{
					Options = cmbEncoding.Text,
					IsForVisualPurposes = true
				});
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		private Asn1FileReader GetReader()
		{
			// Finds the file by the combo box text, not by Connection.
			return (Asn1FileReader)fileHelper.GetDataFileReaderInstance(GetConnectionString(cmbConnection.Text));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Row 0 of the table holds the settings panel with connection, new-connection button and
		/// encoding; row 1 holds the read-only schema editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtSchema = new WelreRio.SqlServer.SSIS.EditBox();
			this.lblSchema = new System.Windows.Forms.Label();
			this.cmbConnection = new System.Windows.Forms.ComboBox();
			this.lblConnection = new System.Windows.Forms.Label();
			this.btnNewConnection = new System.Windows.Forms.Button();
			this.tableLayout = new System.Windows.Forms.TableLayoutPanel();
			this.pnlSchema = new System.Windows.Forms.Panel();
			this.cmbEncoding = new System.Windows.Forms.ComboBox();
			this.lblEncoding = new System.Windows.Forms.Label();
			this.pnlSettings = new System.Windows.Forms.Panel();
			this.tableLayout.SuspendLayout();
			this.pnlSchema.SuspendLayout();
			this.pnlSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtSchema
			// 
			this.txtSchema.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtSchema.Font = new System.Drawing.Font(i.S.A.ha(-1439904081), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtSchema.Format = i.S.A.ha(-1439904068);
			this.txtSchema.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.txtSchema.Location = new System.Drawing.Point(60, 0);
			this.txtSchema.Margin = new System.Windows.Forms.Padding(0);
			this.txtSchema.MinimumSize = new System.Drawing.Size(200, 100);
			this.txtSchema.Name = i.S.A.ha(-1439904121);
			this.txtSchema.ReadOnly = true;
			this.txtSchema.ShowFormat = false;
			this.txtSchema.Size = new System.Drawing.Size(354, 245);
			this.txtSchema.TabIndex = 40;
			// 
			// lblSchema
			// 
			this.lblSchema.Location = new System.Drawing.Point(3, 0);
			this.lblSchema.Name = i.S.A.ha(-1439904102);
			this.lblSchema.Size = new System.Drawing.Size(49, 26);
			this.lblSchema.TabIndex = 15;
			this.lblSchema.Text = i.S.A.ha(-1439904016);
			// 
			// cmbConnection
			// 
			this.cmbConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cmbConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbConnection.FormattingEnabled = true;
			this.cmbConnection.Location = new System.Drawing.Point(97, 5);
			this.cmbConnection.Name = i.S.A.ha(-1439904002);
			this.cmbConnection.Size = new System.Drawing.Size(220, 25);
			this.cmbConnection.TabIndex = 10;
			this.cmbConnection.SelectedIndexChanged += new System.EventHandler(this.cmbConnection_SelectedIndexChanged);
			// 
			// lblConnection
			// 
			this.lblConnection.AutoSize = true;
			this.lblConnection.Location = new System.Drawing.Point(3, 8);
			this.lblConnection.Name = i.S.A.ha(-1439904044);
			this.lblConnection.Size = new System.Drawing.Size(105, 17);
			this.lblConnection.TabIndex = 4;
			this.lblConnection.Text = i.S.A.ha(-1439904214);
			// 
			// btnNewConnection
			// 
			this.btnNewConnection.Location = new System.Drawing.Point(323, 5);
			this.btnNewConnection.Name = i.S.A.ha(-1439904255);
			this.btnNewConnection.Size = new System.Drawing.Size(50, 16);
			this.btnNewConnection.TabIndex = 20;
			this.btnNewConnection.Text = i.S.A.ha(-1439904232);
			this.btnNewConnection.UseVisualStyleBackColor = true;
			this.btnNewConnection.Click += new System.EventHandler(this.btnNewConnection_Click);
			// 
			// tableLayout
			// 
			this.tableLayout.ColumnCount = 1;
			this.tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayout.Controls.Add(this.pnlSettings, 0, 0);
			this.tableLayout.Controls.Add(this.pnlSchema, 0, 1);
			this.tableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayout.Location = new System.Drawing.Point(0, 0);
			this.tableLayout.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayout.Name = i.S.A.ha(-1439904155);
			this.tableLayout.RowCount = 2;
			this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayout.Size = new System.Drawing.Size(414, 277);
			this.tableLayout.TabIndex = 2;
			// 
			// pnlSchema
			// 
			this.pnlSchema.Controls.Add(this.txtSchema);
			this.pnlSchema.Controls.Add(this.lblSchema);
			this.pnlSchema.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlSchema.Location = new System.Drawing.Point(0, 68);
			this.pnlSchema.Margin = new System.Windows.Forms.Padding(0);
			this.pnlSchema.Name = i.S.A.ha(-1439904131);
			this.pnlSchema.Size = new System.Drawing.Size(414, 256);
			this.pnlSchema.TabIndex = 5;
			// 
			// cmbEncoding
			// 
			this.cmbEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbEncoding.FormattingEnabled = true;
			this.cmbEncoding.Location = new System.Drawing.Point(97, 36);
			this.cmbEncoding.Name = i.S.A.ha(-1439904165);
			this.cmbEncoding.Size = new System.Drawing.Size(220, 25);
			this.cmbEncoding.TabIndex = 42;
			// 
			// lblEncoding
			// 
			this.lblEncoding.AutoSize = true;
			this.lblEncoding.Location = new System.Drawing.Point(3, 39);
			this.lblEncoding.Name = i.S.A.ha(-1439903824);
			this.lblEncoding.Size = new System.Drawing.Size(70, 17);
			this.lblEncoding.TabIndex = 41;
			this.lblEncoding.Text = i.S.A.ha(-1439903866);
			// 
			// pnlSettings
			// 
			this.pnlSettings.Controls.Add(this.cmbEncoding);
			this.pnlSettings.Controls.Add(this.cmbConnection);
			this.pnlSettings.Controls.Add(this.lblEncoding);
			this.pnlSettings.Controls.Add(this.lblConnection);
			this.pnlSettings.Controls.Add(this.btnNewConnection);
			this.pnlSettings.Location = new System.Drawing.Point(0, 0);
			this.pnlSettings.Margin = new System.Windows.Forms.Padding(0);
			this.pnlSettings.Name = i.S.A.ha(-1439903850);
			this.pnlSettings.Size = new System.Drawing.Size(414, 68);
			this.pnlSettings.TabIndex = 1;
			// 
			// Asn1SourceGeneralPage
			// 
			this.Controls.Add(this.tableLayout);
			this.Font = new System.Drawing.Font(i.S.A.ha(-1439904081), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = i.S.A.ha(-1439903760);
			this.Size = new System.Drawing.Size(414, 277);
			this.Load += new System.EventHandler(this.OnPageLoad);
			this.tableLayout.ResumeLayout(false);
			this.pnlSchema.ResumeLayout(false);
			this.pnlSettings.ResumeLayout(false);
			this.pnlSettings.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
