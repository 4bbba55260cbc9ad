/*
 * Provides the General page of a JSON source component's editor, where the user chooses where JSON
 * content comes from (a file connection, a string variable or inline code), its encoding and file
 * format, and the schema. LoadData reads the component's custom properties into the controls, the
 * control event handlers write choices back at once, and the SavePageState handler writes the rest
 * when the page is saved. The isLegacyFile flag marks components that still carry the old
 * file-path property, and it changes how the source combo is filled, validated and saved. The
 * contentSourceComboUpdating flag stops the source combo's change handler from running while the
 * combo's items are being rebuilt.
 */
namespace WelreRio.SqlServer.SSIS
{
	using Microsoft.DataTransformationServices.DataFlowUI;
	using Microsoft.SqlServer.Dts.Design;
	using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.SqlServer.Dts.Runtime.Design;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Windows.Forms;
	using SsisConsts = WelreRio.SqlServer.SSIS.Consts;

	[HelpContext("https://www.vendor-docs.example/ssis/json-source")]
	internal sealed class JsonSourceGeneralPage : BaseDataFlowComponentPage
	{
		#region Fields
		private JsonFileHelper fileHelper;
		/// <summary>
		/// Snapshot of the schema property taken at load and after each save, so metadata is
		/// rebuilt only when the schema text has changed.
		/// </summary>
		private string lastMetadata = string.Empty;
		private bool isLegacyFile = false;
		private bool contentSourceComboUpdating = false;
		/// <summary>
		/// Names of single-file connections only, filled by SetupConnections; a selected name found
		/// here means a single-file connection, any other name a multi-file one.
		/// </summary>
		private string[] connections;

		private System.Windows.Forms.Label sourceLabel;
		private System.Windows.Forms.ComboBox cb_content_source;
		private System.Windows.Forms.Label fileLabel;
		private System.Windows.Forms.Label schemaLabel;
		private EditBox cb_schema;
		private System.Windows.Forms.TextBox tb_file;
		private System.Windows.Forms.Button btnOpen;
		private System.Windows.Forms.Panel panel_file;
		private System.Windows.Forms.ComboBox cbEncoding;
		private System.Windows.Forms.Label encodingLabel;
		private System.Windows.Forms.Panel panelArrayRootFromFile;
		private System.Windows.Forms.Panel panelLocalConnection;
		private System.Windows.Forms.Panel panelContent;
		private System.Windows.Forms.Label variableLabel;
		private System.Windows.Forms.ComboBox cb_variable;
		private System.Windows.Forms.Panel panelSource;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Panel panelSchema;
		private System.Windows.Forms.ComboBox JsonFileFormatComboBox;
		private System.Windows.Forms.Label fileFormatLabel;
		private System.Windows.Forms.Button btn_Code;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button helpButton;
		private System.Windows.Forms.Panel panel_connection;
		private System.Windows.Forms.ComboBox cb_file_connection;
		private System.Windows.Forms.Label connectionLabel;
		private MenuButton newConnectionButton;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.ComponentModel.IContainer components;
		#endregion
		public JsonSourceGeneralPage()
		{
			InitializeComponent();
			// Item order matters: the click handler treats index 0 as the single-file type and any
			// other index as multi-file.
			contextMenuStrip1.Items.Add(Res.Connections.SingleFile);
			contextMenuStrip1.Items.Add(Res.Connections.MultipleFiles);
			contextMenuStrip1.ItemClicked += delegate (object sender, ToolStripItemClickedEventArgs e)
			{
				int index = e.ClickedItem.Owner.Items.IndexOf(e.ClickedItem);
				// The runtime connection is renamed to the chosen type before the new connection
				// is created, so both agree.
				HandleConnectionType(index == 0);
				var c = NewConnection(index == 0 ? PipelineConstants.AcceptedConnection.FlatFile : PipelineConstants.AcceptedConnection.MultiFlatFile);
				if (c != null)
				{
					SetupConnections();
					cb_file_connection.SelectedItem = c.Name;
				}
			};
			BindJsonFileFormat();
			BindEncodings();

			// Returns false when any step throws, after bringing the page back into view and
			// showing the error.
			SavePageState += delegate
			{
				bool success = true;

				using (var wc = new Microsoft.DataWarehouse.Controls.WaitCursor())
				{
					try
					{
						// In legacy mode the combo holds strings, not enum values, so the path in
						// the text box is saved in place of the content source.
						if (isLegacyFile)
						{
							ContentText = tb_file.Text;
						}
						else
						{
							ContentSource = (JsonSource.JsonContentSource)cb_content_source.SelectedItem;
						}
						// The cast needs every encoding item to be a KeyValuePair of code page and
						// display name.
						Codepage = ((KeyValuePair<int, string>)cbEncoding.SelectedItem).Key;
						// The selected index is stored as the enum value, so the combo's item
						// order has to match the enum's order.
						FileFormat = (JsonSource.JsonFileFormat)JsonFileFormatComboBox.SelectedIndex;
						ContentStringVariable = cb_variable.Text;
						ContentSchema = cb_schema.Text.Replace(Environment.NewLine, Environment.NewLine);
						// Output metadata is rebuilt only when the schema differs from the
						// snapshot taken at load or at the last save.
						var contentMetadata = GetContenMetadata();
						if (contentMetadata != lastMetadata)
						{
							SetupMetadata(true);
							lastMetadata = contentMetadata;
						}
					}
					catch (Exception ex)
					{
						success = false;
						ShowPage();
						DisplayErrorMessage(ex);
					}
				}

				return success;
			};
		}

		#region Properties
		private JsonSource.JsonContentSource ContentSource
		{
			get
			{
				return (JsonSource.JsonContentSource)GetPropertyAsInt(SsisConsts.TEMPLATE_PROP);
			}
			set
			{
				SetProperty(SsisConsts.TEMPLATE_PROP, (int)value);
			}
		}

		private string ContentText
		{
			get
			{
				return GetPropertyAsString(SsisConsts.TEMPLATE_TEXT_PROP);
			}
			set
			{
				SetProperty(SsisConsts.TEMPLATE_TEXT_PROP, value);
			}
		}

		private int Codepage
		{
			get
			{
				// Falls back to 65001, the UTF-8 code page, when the property has no value.
				return GetPropertyAsInt(SsisConsts.CODEPAGE_PROP, 65001);
			}
			set
			{
				SetProperty(SsisConsts.CODEPAGE_PROP, value);
			}
		}

		private JsonSource.JsonFileFormat FileFormat
		{
			get
			{
				return (JsonSource.JsonFileFormat)GetPropertyAsInt(SsisConsts.FILE_FORMAT_PROP);
			}
			set
			{
				SetProperty(SsisConsts.FILE_FORMAT_PROP, (int)value);
			}
		}

		private string ContentStringVariable
		{
			get
			{
				return GetPropertyAsString(SsisConsts.CONTENT_STRING_VARIABLE_PROP);
			}
			set
			{
				SetProperty(SsisConsts.CONTENT_STRING_VARIABLE_PROP, value);
			}
		}

		/// <summary>
		/// The schema is kept in the property named by TEMPLATE_PROP_OLD.
		/// </summary>
		private string ContentSchema
		{
			get
			{
				return GetPropertyAsString(SsisConsts.TEMPLATE_PROP_OLD);
			}
			set
			{
				SetProperty(SsisConsts.TEMPLATE_PROP_OLD, value);
			}
		}
		#endregion

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.sourceLabel = new System.Windows.Forms.Label();
			this.cb_content_source = new System.Windows.Forms.ComboBox();
			this.fileLabel = new System.Windows.Forms.Label();
			this.schemaLabel = new System.Windows.Forms.Label();
			this.helpButton = new System.Windows.Forms.Button();
			this.btn_Code = new System.Windows.Forms.Button();
			this.cb_schema = new EditBox();
			this.tb_file = new System.Windows.Forms.TextBox();
			this.btnOpen = new System.Windows.Forms.Button();
			this.panel_file = new System.Windows.Forms.Panel();
			this.cb_file_connection = new System.Windows.Forms.ComboBox();
			this.connectionLabel = new System.Windows.Forms.Label();
			this.newConnectionButton = new MenuButton();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.panelContent = new System.Windows.Forms.Panel();
			this.JsonFileFormatComboBox = new System.Windows.Forms.ComboBox();
			this.fileFormatLabel = new System.Windows.Forms.Label();
			this.cbEncoding = new System.Windows.Forms.ComboBox();
			this.encodingLabel = new System.Windows.Forms.Label();
			this.panelLocalConnection = new System.Windows.Forms.Panel();
			this.variableLabel = new System.Windows.Forms.Label();
			this.cb_variable = new System.Windows.Forms.ComboBox();
			this.panelSource = new System.Windows.Forms.Panel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panelSchema = new System.Windows.Forms.Panel();
			this.panel_connection = new System.Windows.Forms.Panel();
			this.panelArrayRootFromFile = new System.Windows.Forms.Panel();
			this.panel_file.SuspendLayout();
			this.panelLocalConnection.SuspendLayout();
			this.panelSource.SuspendLayout();
			this.panelContent.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.panelSchema.SuspendLayout();
			this.panel_connection.SuspendLayout();
			this.panelArrayRootFromFile.SuspendLayout();
			this.SuspendLayout();
			// 
			// sourceLabel
			// 
			this.sourceLabel.AutoSize = true;
			this.sourceLabel.Location = new System.Drawing.Point(3, 8);
			this.sourceLabel.Name = "sourceLabel";
			this.sourceLabel.Size = new System.Drawing.Size(44, 13);
			this.sourceLabel.TabIndex = 3;
			this.sourceLabel.Text = "Source:";
			// 
			// cb_content_source
			// 
			this.cb_content_source.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_content_source.FormattingEnabled = true;
			this.cb_content_source.Location = new System.Drawing.Point(70, 5);
			this.cb_content_source.Name = "cb_content_source";
			this.cb_content_source.Size = new System.Drawing.Size(70, 21);
			this.cb_content_source.TabIndex = 4;
			this.cb_content_source.SelectedIndexChanged += new System.EventHandler(this.cbContentSource_SelectedIndexChanged);
			this.cb_content_source.DropDown += new System.EventHandler(this.cbContentSource_DropDown);
			// 
			// fileLabel
			// 
			this.fileLabel.AutoSize = true;
			this.fileLabel.Location = new System.Drawing.Point(3, 3);
			this.fileLabel.Name = "fileLabel";
			this.fileLabel.Size = new System.Drawing.Size(52, 13);
			this.fileLabel.TabIndex = 9;
			this.fileLabel.Text = "File:";
			// 
			// schemaLabel
			// 
			this.schemaLabel.Location = new System.Drawing.Point(3, 4);
			this.schemaLabel.Name = "schemaLabel";
			this.schemaLabel.AutoSize = true;
			this.schemaLabel.Size = new System.Drawing.Size(49, 26);
			this.schemaLabel.TabIndex = 18;
			this.schemaLabel.Text = Res.Common.CONTENT_EXPRESSION;
			// 
			// helpButton
			// 
			this.helpButton.FlatAppearance.BorderSize = 0;
			this.helpButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.helpButton.BackgroundImage = Properties.Resources.help;
			this.helpButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.helpButton.Location = new System.Drawing.Point(47, 4);
			this.helpButton.Name = "helpButton";
			this.helpButton.Size = new System.Drawing.Size(13, 13);
			this.helpButton.TabIndex = 19;
			this.helpButton.UseVisualStyleBackColor = true;
			this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
			var helpToolTip = new System.Windows.Forms.ToolTip();
			helpToolTip.SetToolTip(this.helpButton, "Help");
			// 
			// btn_Code
			// 
			this.btn_Code.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btn_Code.Image = Properties.Resources.from_template_16x16;
			this.btn_Code.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btn_Code.Location = new System.Drawing.Point(420, 1);
			this.btn_Code.Size = new System.Drawing.Size(18, 19);
			this.btn_Code.TabIndex = 21;
			this.btn_Code.Name = "btn_Code";
			this.btn_Code.Click += new System.EventHandler(this.btn_Code_Click);
			this.toolTip1 = new System.Windows.Forms.ToolTip();
			this.toolTip1.SetToolTip(this.btn_Code, "Generate schema from sample");
			// 
			// cb_schema
			// 
			this.cb_schema.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cb_schema.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cb_schema.Format = ".json,.txt";
			this.cb_schema.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cb_schema.Location = new System.Drawing.Point(70, 0);
			this.cb_schema.Margin = new System.Windows.Forms.Padding(0);
			this.cb_schema.MinimumSize = new System.Drawing.Size(200, 100);
			this.cb_schema.Name = "cb_schema";
			this.cb_schema.ShowFormat = false;
			this.cb_schema.Size = new System.Drawing.Size(370, 255);
			this.cb_schema.TabIndex = 20;
			// 
			// tb_file
			// 
			this.tb_file.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tb_file.Location = new System.Drawing.Point(70, 0);
			this.tb_file.Name = "tb_file";
			this.tb_file.Size = new System.Drawing.Size(241, 21);
			this.tb_file.TabIndex = 10;
			// 
			// btnOpen
			// 
			this.btnOpen.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnOpen.Location = new System.Drawing.Point(321, -1);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(82, 19);
			this.btnOpen.TabIndex = 11;
			this.btnOpen.Text = "Browse...";
			this.btnOpen.UseVisualStyleBackColor = true;
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// panel_file
			// 
			this.panel_file.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel_file.Controls.Add(this.fileLabel);
			this.panel_file.Controls.Add(this.btnOpen);
			this.panel_file.Controls.Add(this.tb_file);
			this.panel_file.Location = new System.Drawing.Point(0, 0);
			this.panel_file.Margin = new System.Windows.Forms.Padding(0);
			this.panel_file.Name = "panel_file";
			this.panel_file.Size = new System.Drawing.Size(405, 21);
			this.panel_file.TabIndex = 8;
			this.panel_file.Visible = false;
			// 
			// cb_file_connection
			// 
			this.cb_file_connection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_file_connection.FormattingEnabled = true;
			this.cb_file_connection.Location = new System.Drawing.Point(70, 0);
			this.cb_file_connection.Name = "cb_file_connection";
			this.cb_file_connection.Size = new System.Drawing.Size(210, 21);
			this.cb_file_connection.TabIndex = 10;
			this.cb_file_connection.SelectedIndexChanged += new System.EventHandler(this.cbFileConnection_SelectedIndexChanged);
			// 
			// connectionLabel
			// 
			this.connectionLabel.AutoSize = true;
			this.connectionLabel.Location = new System.Drawing.Point(3, 3);
			this.connectionLabel.Name = "connectionLabel";
			this.connectionLabel.Size = new System.Drawing.Size(70, 13);
			this.connectionLabel.TabIndex = 9;
			this.connectionLabel.Text = "Connection:";
			// 
			// newConnectionButton
			// 
			this.newConnectionButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.newConnectionButton.Location = new System.Drawing.Point(300, -1);
			this.newConnectionButton.Menu = this.contextMenuStrip1;
			this.newConnectionButton.Name = "newConnectionButton";
			this.newConnectionButton.ShowMenuUnderCursor = false;
			this.newConnectionButton.Size = new System.Drawing.Size(70, 19);
			this.newConnectionButton.TabIndex = 11;
			this.newConnectionButton.Text = "New";
			this.newConnectionButton.UseVisualStyleBackColor = true;
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
			// 
			// panel_connection
			// 
			this.panel_connection.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel_connection.Controls.Add(this.cb_file_connection);
			this.panel_connection.Controls.Add(this.connectionLabel);
			this.panel_connection.Controls.Add(this.newConnectionButton);
			this.panel_connection.Location = new System.Drawing.Point(0, 0);
			this.panel_connection.Margin = new System.Windows.Forms.Padding(0);
			this.panel_connection.Name = "panel_connection";
			this.panel_connection.Size = new System.Drawing.Size(405, 21);
			this.panel_connection.TabIndex = 8;
			this.panel_connection.Visible = false;
			// 
			// JsonFileFormatComboBox
			// 
			this.JsonFileFormatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.JsonFileFormatComboBox.FormattingEnabled = true;
			this.JsonFileFormatComboBox.Location = new System.Drawing.Point(70, 0);
			this.JsonFileFormatComboBox.Name = "JsonFileFormatComboBox";
			this.JsonFileFormatComboBox.Size = new System.Drawing.Size(70, 21);
			this.JsonFileFormatComboBox.TabIndex = 16;
			// 
			// fileFormatLabel
			// 
			this.fileFormatLabel.AutoSize = true;
			this.fileFormatLabel.Location = new System.Drawing.Point(3, 3);
			this.fileFormatLabel.Name = "fileFormatLabel";
			this.fileFormatLabel.Size = new System.Drawing.Size(45, 13);
			this.fileFormatLabel.TabIndex = 15;
			this.fileFormatLabel.Text = "Format:";
			// 
			// cbEncoding
			// 
			this.cbEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbEncoding.DropDownWidth = 190;
			this.cbEncoding.FormattingEnabled = true;
			this.cbEncoding.Location = new System.Drawing.Point(70, 0);
			this.cbEncoding.Name = "cbEncoding";
			this.cbEncoding.Size = new System.Drawing.Size(210, 21);
			this.cbEncoding.TabIndex = 13;
			// 
			// encodingLabel
			// 
			this.encodingLabel.AutoSize = true;
			this.encodingLabel.Location = new System.Drawing.Point(3, 3);
			this.encodingLabel.Name = "encodingLabel";
			this.encodingLabel.Size = new System.Drawing.Size(54, 13);
			this.encodingLabel.TabIndex = 12;
			this.encodingLabel.Text = "Encoding:";
			// 
			// panelArrayRootFromFile
			// 
			this.panelArrayRootFromFile.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelArrayRootFromFile.Controls.Add(this.cbEncoding);
			this.panelArrayRootFromFile.Controls.Add(this.encodingLabel);
			this.panelArrayRootFromFile.Location = new System.Drawing.Point(0, 0);
			this.panelArrayRootFromFile.Margin = new System.Windows.Forms.Padding(0);
			this.panelArrayRootFromFile.Name = "panelArrayRootFromFile";
			this.panelArrayRootFromFile.Size = new System.Drawing.Size(405, 21);
			this.panelArrayRootFromFile.TabIndex = 12;
			this.panelArrayRootFromFile.Visible = false;
			// 
			// panelLocalConnection
			// 
			this.panelLocalConnection.Controls.Add(this.variableLabel);
			this.panelLocalConnection.Controls.Add(this.cb_variable);
			this.panelLocalConnection.Location = new System.Drawing.Point(0, 0);
			this.panelLocalConnection.Margin = new System.Windows.Forms.Padding(0);
			this.panelLocalConnection.Name = "panelLocalConnection";
			this.panelLocalConnection.Size = new System.Drawing.Size(405, 21);
			this.panelLocalConnection.TabIndex = 5;
			this.panelLocalConnection.Visible = false;
			// 
			// variableLabel
			// 
			this.variableLabel.AutoSize = true;
			this.variableLabel.Location = new System.Drawing.Point(3, 3);
			this.variableLabel.Name = "variableLabel";
			this.variableLabel.Size = new System.Drawing.Size(49, 13);
			this.variableLabel.TabIndex = 6;
			this.variableLabel.Text = "Variable:";
			// 
			// cb_variable
			// 
			this.cb_variable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_variable.FormattingEnabled = true;
			this.cb_variable.Location = new System.Drawing.Point(70, 0);
			this.cb_variable.Name = "cb_variable";
			this.cb_variable.Size = new System.Drawing.Size(210, 21);
			this.cb_variable.TabIndex = 7;
			this.cb_variable.SelectedIndexChanged += new System.EventHandler(this.cbVariable_SelectedIndexChanged);
			// 
			// panelSource
			// 
			this.panelSource.Controls.Add(this.cb_content_source);
			this.panelSource.Controls.Add(this.sourceLabel);
			this.panelSource.Location = new System.Drawing.Point(0, 0);
			this.panelSource.Margin = new System.Windows.Forms.Padding(0);
			this.panelSource.Name = "panelSource";
			this.panelSource.Size = new System.Drawing.Size(405, 27);
			this.panelSource.TabIndex = 2;
			// 
			// panelContent
			// 
			this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelContent.Controls.Add(this.fileFormatLabel);
			this.panelContent.Controls.Add(this.JsonFileFormatComboBox);
			this.panelContent.Location = new System.Drawing.Point(0, 0);
			this.panelContent.Margin = new System.Windows.Forms.Padding(0);
			this.panelContent.Name = "panelContent";
			this.panelContent.Size = new System.Drawing.Size(405, 21);
			this.panelContent.TabIndex = 14;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.panelSource, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.panelLocalConnection, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.panel_file, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.panel_connection, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.panelArrayRootFromFile, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.panelContent, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.panelSchema, 0, 5);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(300, 340);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 5;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(440, 340);
			this.tableLayoutPanel1.TabIndex = 1;
			// 
			// panelSchema
			// 
			this.panelSchema.Controls.Add(this.cb_schema);
			this.panelSchema.Controls.Add(this.schemaLabel);
			this.panelSchema.Controls.Add(this.helpButton);
			this.panelSchema.Controls.Add(this.btn_Code);
			this.panelSchema.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panelSchema.Location = new System.Drawing.Point(0, 0);
			this.panelSchema.Margin = new System.Windows.Forms.Padding(0);
			this.panelSchema.Name = "panelSchema";
			this.panelSchema.Size = new System.Drawing.Size(440, 257);
			this.panelSchema.TabIndex = 17;
			this.btn_Code.BringToFront();
			// 
			// JsonSourceGeneralPage
			// 
			this.Controls.Add(this.tableLayoutPanel1);
			this.MinimumSize = new System.Drawing.Size(440, 340);
			this.Name = "JsonSourceGeneralPage";
			this.Size = new System.Drawing.Size(440, 340);
			this.panel_file.ResumeLayout(false);
			this.panelLocalConnection.ResumeLayout(false);
			this.panelSource.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.panelSchema.ResumeLayout(false);
			this.panel_connection.ResumeLayout(false);
			this.panelArrayRootFromFile.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Legacy mode always fails. Code mode needs non-blank editor text, and Variable mode needs
		/// a selected variable. File mode adds no check here. For every mode that gets this far,
		/// the schema text is then checked by the file helper, whose message is returned.
		/// </summary>
		protected override PageValidationStatus ValidatePageInternal(out string messages)
		{
			messages = string.Empty;
			if (isLegacyFile)
			{
				messages = Res.JsonSource.LegacyFileDeprecated;
				return PageValidationStatus.Error;
			}

			switch ((JsonSource.JsonContentSource)cb_content_source.SelectedItem)
			{
				case JsonSource.JsonContentSource.Code:
					if (string.IsNullOrWhiteSpace(cb_schema.Text))
					{
						messages = Res.JsonSource.JsonStringNotSpecified;
						return PageValidationStatus.Error;
					}
					break;
				case JsonSource.JsonContentSource.Variable:
					if (cb_variable.SelectedIndex == -1)
					{
						messages = Res.JsonSource.JsonStringVariableNotSelected;
						return PageValidationStatus.Error;
					}
					break;
			}

			var isSchemavalid = fileHelper.IsSchemaValid(cb_schema.Text, out messages);

			if (!isSchemavalid)
			{
				return PageValidationStatus.Error;
			}

			return PageValidationStatus.Success;
		}

		protected override void LoadData()
		{
			// Skips loading while the editor's form is hidden.
			if (!ParentForm.Visible)
			{
				return;
			}

			try
			{
				fileHelper = new JsonFileHelper(Component);
				// Connection and variable lists are filled before SetupMetadata and the variable
				// selection below, because those steps select items that have to exist already.
				SetupConnections();
				SetupVariables();
				SetupMetadata();
				cbEncoding.SelectedValue = Codepage;
				JsonFileFormatComboBox.SelectedIndex = (int)FileFormat;
				cb_variable.SelectedItem = ContentStringVariable;

				if (ContentSource == JsonSource.JsonContentSource.Code)
				{
					// Code mode shows the stored text as it is; the other modes pass it through
					// JsonFileHelper.GetSchema first.
					cb_schema.Text = ContentSchema;
				}
				else
				{
					cb_schema.Text = JsonFileHelper.GetSchema(ContentSchema);
				}

				SetUIBasedOnMode(ContentSource);

				cb_schema.Variables = GetVariables(true);

				// Baseline for the change check in the save handler.
				lastMetadata = GetContenMetadata();

				base.LoadData();

				FireValidationChangedEvent();
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		private string GetContenMetadata()
		{
			return ContentSchema;
		}
		protected override Boolean DoHidePage(out String messages)
		{
			messages = String.Empty;
			// Hides the page first, then reports whether saving succeeded.
			this.Visible = false;
			return SavePage();
		}

		#region Event Handlers
		private void cbFileConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			string selectedConnection = cb_file_connection.Text;
			// Reselecting the current connection does nothing.
			if (Connection == selectedConnection)
			{
				return;
			}

			HandleConnectionType(Array.IndexOf(connections, selectedConnection) >= 0);
			Connection = selectedConnection;
			FireValidationChangedEvent();
		}

		private void cbContentSource_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (contentSourceComboUpdating)
			{
				return;
			}

			// In legacy mode the selected item is a string, so the value is taken as File without
			// casting.
			JsonSource.JsonContentSource value = isLegacyFile ? JsonSource.JsonContentSource.File : (JsonSource.JsonContentSource)cb_content_source.SelectedItem;
			// Does nothing when the component has no metadata or the source has not changed.
			if (ComponentMetadata == null || value == ContentSource)
			{
				return;
			}

			SetMode(value);
		}

		private void cbContentSource_DropDown(object sender, EventArgs e)
		{
			// Opening the drop-down leaves legacy mode: the combo is refilled with enum values and
			// switched to File. From then on, saving stores a content source in place of the file
			// path.
			if (isLegacyFile)
			{
				isLegacyFile = false;
				FillTemplateCombo();
				cb_content_source.SelectedItem = JsonSource.JsonContentSource.File;
				SetMode(JsonSource.JsonContentSource.File);
			}
		}

		private void cbVariable_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index 0 is the empty entry and index 1 the new-variable entry, both added in
			// SetupVariables; any higher index is a real variable.
			if (cb_variable.SelectedIndex != -1)
			{
				string selectedText = cb_variable.Text;
				if (selectedText == Res.Common.NEW_VARIABLE)
				{
					var variableService = ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
					// Prompts the user to create a string variable in the User namespace. If that
					// is cancelled, the selection and the stored variable are cleared.
					var v = variableService.PromptAndCreateVariable(this, null, SsisConsts.TEMPLATE_PROP_OLD, "User", typeof(string));
					if (v != null)
					{
						SetupVariables();
						cb_variable.SelectedItem = v.QualifiedName;
					}
					else
					{
						cb_variable.SelectedIndex = -1;
						ContentStringVariable = string.Empty;
						FireValidationChangedEvent();
					}
				}
				else if (selectedText == Res.Common.EmptyVariable)
				{
					cb_variable.SelectedIndex = -1;
					ContentStringVariable = string.Empty;
					FireValidationChangedEvent();
				}
				else if (ContentStringVariable == selectedText)
				{
					// Reselecting the stored variable does nothing.
					return;
				}
				else
				{
					ContentStringVariable = selectedText;
					FireValidationChangedEvent();
				}
			}
		}

		private void btnOpen_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog ofd = new OpenFileDialog { Filter = SsisConsts.JSON_FILTER })
			{
				if (ofd.ShowDialog() == DialogResult.OK)
				{
					tb_file.Text = ofd.FileName;
					// A .txt file switches the format to Arrays; other extensions leave the format
					// unchanged.
					if (Path.GetExtension(ofd.FileName).ToLower() == ".txt")
					{
						JsonFileFormatComboBox.SelectedValue = JsonSource.JsonFileFormat.Arrays;
					}
				}
				// Validation is refreshed even when the dialog is cancelled.
				FireValidationChangedEvent();
			}
		}

		private void helpButton_Click(object sender, EventArgs e)
		{
			DocUtils.DisplayDocumentation(SsisConsts.SCHEMA_HELP_URL);
		}

		private void btn_Code_Click(object sender, EventArgs e)
		{
			using (var frm = new TextDlg())
			{
				frm.Format = ".json,.txt";
				frm.Text = toolTip1.GetToolTip(btn_Code);
				if (frm.ShowDialog() == DialogResult.OK)
				{
					// A pasted JSON sample is turned into schema nodes, and their JSON form
					// replaces whatever is in the schema editor.
					var schemaNodes = JsonFileHelper.InferSchemaFromJsonSample(frm.TextResult);
					cb_schema.Text = BaseFileHelper.GetSchemaJsonFromNodes(schemaNodes);
				}
			}
		}
		#endregion
		private void FillTemplateCombo()
		{
			// Suppresses the change handler while the combo is rebound. Without this, clearing and
			// rebinding would call SetMode.
			contentSourceComboUpdating = true;
			// The data source is cleared before the items, because WinForms does not allow Items
			// to be changed while DataSource is set.
			cb_content_source.DataSource = null;
			cb_content_source.Items.Clear();
			cb_content_source.DataSource = Enum.GetValues(typeof(JsonSource.JsonContentSource));
			contentSourceComboUpdating = false;
		}

		private void SetupConnections()
		{
			cb_file_connection.Items.Clear();
			connections = GetConnections(PipelineConstants.AcceptedConnection.FlatFile);
			// Single-file connections are listed first and kept in the connections field;
			// multi-file ones are added after them.
			cb_file_connection.Items.AddRange(connections);
			cb_file_connection.Items.AddRange(GetConnections(PipelineConstants.AcceptedConnection.MultiFlatFile));
		}

		private void BindEncodings()
		{
			cbEncoding.BindEncodingCodePages();
		}

		private void BindJsonFileFormat()
		{
			JsonFileFormatComboBox.Items.Clear();
			JsonFileFormatComboBox.DataSource = null;

			JsonFileFormatComboBox.BindEnumToCombobox<JsonSource.JsonFileFormat>();
		}

		private void SetupVariables()
		{
			// Only variables of type Object or String are offered.
			string[] variables = GetVariables(false,
				new List<System.TypeCode> { TypeCode.Object, TypeCode.String });
			cb_variable.Items.Clear();
			cb_variable.Items.Add(Res.Common.EmptyVariable);
			cb_variable.Items.Add(Res.Common.NEW_VARIABLE);
			cb_variable.Items.AddRange(variables);
		}

		private void SetupMetadata()
		{
			// In File mode, the old file-path property's presence marks the component as legacy.
			var legacyTemplateProperty = ComponentMetadata.CustomPropertyCollection.FindByName(SsisConsts.TEMPLATE_TEXT_PROP);
			if (ContentSource == JsonSource.JsonContentSource.File)
			{
				if (null == legacyTemplateProperty)
				{
					FillTemplateCombo();
					cb_content_source.SelectedItem = ContentSource;
					cb_file_connection.SelectedItem = Connection;
				}
				else
				{
					isLegacyFile = true;
					contentSourceComboUpdating = true;
					// Legacy mode fills the combo with enum names as strings plus an extra entry,
					// and selects that entry by its text, so no enum value is selected.
					cb_content_source.Items.Clear();

					foreach (JsonSource.JsonContentSource item in Enum.GetValues(typeof(JsonSource.JsonContentSource)))
					{
						cb_content_source.Items.Add(item.ToString());
					}
					cb_content_source.Items.Add(Consts.LegacyFile);
					contentSourceComboUpdating = false;

					cb_content_source.Text = Consts.LegacyFile;
					tb_file.Text = ContentText;
				}
				return;
			}

			FillTemplateCombo();
			cb_content_source.SelectedItem = ContentSource;
		}

		private void SetMode(JsonSource.JsonContentSource value)
		{
			// Clears the input of the mode being left: the variable when switching to File, and
			// the file path otherwise.
			if (value == JsonSource.JsonContentSource.File)
			{
				cb_variable.SelectedItem = null;
			}
			else
			{
				tb_file.Text = string.Empty;
			}
			ContentSource = value;
			SetUIBasedOnMode(value);
			FireValidationChangedEvent();
		}

		private void HandleConnectionType(bool isSingleFileConnection)
		{
			// Assumes the component has at least one runtime connection; only the first one is
			// renamed.
			var connection = ComponentMetadata.RuntimeConnectionCollection[0];
			if (isSingleFileConnection)
			{
				// The name and description are set only when the type changes, so choosing the
				// same type again leaves them untouched.
				if (connection.Name != PipelineConstants.AcceptedConnection.FlatFile)
				{
					connection.Name = PipelineConstants.AcceptedConnection.FlatFile;
					connection.Description = Res.Connections.FileConnectionDescription;
				}
				return;
			}

			if (connection.Name != PipelineConstants.AcceptedConnection.MultiFlatFile)
			{
				connection.Name = PipelineConstants.AcceptedConnection.MultiFlatFile;
				connection.Description = Res.Connections.MultiFileConnectionDescription;
			}
		}

		/// <summary>
		/// Shows the controls for the chosen mode and hides the rest. Legacy mode shows the file
		/// path box, File shows the connection picker, and Variable shows the variable picker. Code
		/// hides everything except the schema editor, which then also gets its toolbar and line
		/// numbers.
		/// </summary>
		private void SetUIBasedOnMode(JsonSource.JsonContentSource value)
		{
			if (isLegacyFile)
			{
				panel_file.Visible = true;
				panel_connection.Visible = false;
				panelArrayRootFromFile.Visible = true;
				panelLocalConnection.Visible = false;
				panelContent.Visible = true;
				schemaLabel.Text = Res.JsonSource.EnterSchema;
				btn_Code.Visible = true;
				// Leaves a gap before the sample button; with the designer values 420 - ceil(18 /
				// 7.0) - 70 = 420 - 3 - 70 = 347.
				cb_schema.Width = btn_Code.Left - (int)Math.Ceiling(btn_Code.Width / 7.0) - cb_schema.Location.X;
				cb_schema.ShowToolbar = false;
				cb_schema.ShowLineNumbers = false;
				cb_schema.CollapseVariables();
				helpButton.Visible = true;  // Show help button for this mode.
				return;
			}

			switch (value)
			{
				case JsonSource.JsonContentSource.Code:
					panel_file.Visible = false;
					panel_connection.Visible = false;
					panelArrayRootFromFile.Visible = false;
					panelLocalConnection.Visible = false;
					panelContent.Visible = false;
					schemaLabel.Text = Res.Common.CONTENT_EXPRESSION;
					btn_Code.Visible = false;
					// The sample button is hidden here, so the editor extends to its right edge:
					// 438 - 70 = 368 with the designer values.
					cb_schema.Width = btn_Code.Right - cb_schema.Location.X;
					cb_schema.ShowToolbar = true;
					cb_schema.ShowLineNumbers = true;
					helpButton.Visible = false;  // Hide help button for this mode.
					break;
				case JsonSource.JsonContentSource.Variable:
					panel_file.Visible = false;
					panel_connection.Visible = false;
					panelArrayRootFromFile.Visible = true;
					panelLocalConnection.Visible = true;
					panelContent.Visible = true;
					schemaLabel.Text = Res.JsonSource.EnterSchema;
					btn_Code.Visible = true;
					cb_schema.Width = btn_Code.Left - (int)Math.Ceiling(btn_Code.Width / 7.0) - cb_schema.Location.X;
					cb_schema.ShowToolbar = false;
					cb_schema.ShowLineNumbers = false;
					cb_schema.CollapseVariables();
					helpButton.Visible = true;  // Show help button for this mode.
					break;
				case JsonSource.JsonContentSource.File:
					panel_file.Visible = false;
					panel_connection.Visible = true;
					panelArrayRootFromFile.Visible = true;
					panelLocalConnection.Visible = false;
					panelContent.Visible = true;
					schemaLabel.Text = Res.JsonSource.EnterSchema;
					btn_Code.Visible = true;
					cb_schema.Width = btn_Code.Left - (int)Math.Ceiling(btn_Code.Width / 7.0) - cb_schema.Location.X;
					cb_schema.ShowToolbar = false;
					cb_schema.ShowLineNumbers = false;
					cb_schema.CollapseVariables();
					helpButton.Visible = true;  // Show help button for this mode.
					break;
			}
		}
		/// <summary>
		/// Holds the text of the extra source-combo entry used only in legacy mode.
		/// </summary>
		internal static class Consts
		{
			public const string LegacyFile = "Legacy File";
		}
	}
}
