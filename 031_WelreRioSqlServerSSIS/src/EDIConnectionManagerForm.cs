/*
 * A dialog for editing an EDI connection: a source file path, a code page, a column length and an
 * XML EDI configuration that is also shown as a tree of segments, fields, components and
 * subcomponents. The Load event runs Initialize, which copies the values from Connection into the
 * controls. Control change handlers write each edit straight back to Connection. Connection must
 * therefore be assigned between construction and showing the form, and OK or Cancel only set the
 * DialogResult. The configuration is edited in a text dialog that checks the text by parsing it
 * into a scratch connection before accepting it.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Sealed dialog form built on BaseForm; the Connection it edits is the single object shared by
	/// all handlers.
	/// </summary>
	[Microsoft.SqlServer.Dts.Design.HelpContext("http://help.vendor.example/ssis/edi-connection")]
	internal sealed class EDIConnectionManagerForm : BaseForm
	{
		/// <summary>
		/// Backing field for Connection; it is edited in place rather than copied, so Cancel does
		/// not undo changes already written by the handlers.
		/// </summary>
		private WelreRio.EDI.Connection connection;
		private TableLayoutPanel tableLayoutPanel;
		private TreeView treeView;
		private ToolTip toolTip;
		private TableLayoutPanel tableLayoutPanel1;
		private Button btnEDIMap;
		private TextBox textBox_FilePath;
		private Button btnFilePathSwitch;
		private Button btnOK;
		private Button btnCancel;
		private Button btnHelp;
		private Label lblDocumentType;
		private Label lblPath;
		private TextBox textBox_EDIMap;
		private Label label1;
		private Label label2;
		private NumericUpDown numericUpDown_ColumnLength;
		/// <summary>
		/// Used by the "&gt;&gt;" button to pick the data file; existence checks are off, so a path
		/// that does not yet exist can be chosen.
		/// </summary>
		private OpenFileDialog openFileDialog;
		/// <summary>
		/// Used only by the "load from file" button added to the configuration text dialog,
		/// filtered to .xml files.
		/// </summary>
		private OpenFileDialog openFileDialog1;
		private ComboBox comboBox_CodePage;
		private Label lblCodePage;
		private TableLayoutPanel tableLayoutPanelX12;

		public EDIConnectionManagerForm(IServiceProvider serviceProvider) 
            : base(Res.Connections.EDI, Res.Connections.EDIBanner, OnLoadHandling.AutoScale)
		{
			InitializeComponent();

            btnEDIMap.Image = Res.DataFlowMappingControlResources.Edit;

            // The tooltip is created outside InitializeComponent, so Dispose releases it
            // explicitly.
            toolTip = new ToolTip();
            toolTip.SetToolTip(btnEDIMap, "EDI Configuration");

            // The handler is attached only after the list is bound, because Connection is still
            // null here and the handler dereferences it.
            ComboBoxExtensions.BindEncodingCodePages(comboBox_CodePage);
            comboBox_CodePage.SelectedIndexChanged += OnComboBox_CodePageSelectedIndexChanged;
        }

        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				toolTip?.Dispose();
			}
			base.Dispose(disposing);
		}

		public WelreRio.EDI.Connection Connection
		{
			get { return connection; }
			set { connection = value; }
		}

		private void InitializeComponent()
		{
            tableLayoutPanel = new TableLayoutPanel();
            treeView = new TreeView();
            tableLayoutPanel1 = new TableLayoutPanel();
            btnCancel = new Button();
            btnOK = new Button();
            btnHelp = new Button();
            tableLayoutPanelX12 = new TableLayoutPanel();
            btnFilePathSwitch = new Button();
            lblPath = new Label();
            textBox_FilePath = new TextBox();
            btnEDIMap = new Button();
            lblDocumentType = new Label();
            numericUpDown_ColumnLength = new NumericUpDown();
            label1 = new Label();
            textBox_EDIMap = new TextBox();
            label2 = new Label();
            openFileDialog = new OpenFileDialog();
            openFileDialog1 = new OpenFileDialog();
            comboBox_CodePage = new ComboBox();
            lblCodePage = new Label();
            tableLayoutPanel.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanelX12.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDown_ColumnLength).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            tableLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel.ColumnCount = 1;
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel.Controls.Add(treeView, 0, 1);
            tableLayoutPanel.Controls.Add(tableLayoutPanel1, 0, 2);
            tableLayoutPanel.Controls.Add(tableLayoutPanelX12, 0, 0);
            tableLayoutPanel.Location = new Point(0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.Padding = new Padding(5);
            tableLayoutPanel.RowCount = 3;
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel.Size = new Size(373, 311);
            tableLayoutPanel.TabIndex = 0;
            // 
            // treeView
            // 
            treeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            treeView.Location = new Point(8, 136);
            treeView.Margin = new Padding(3, 3, 3, 10);
            treeView.Name = "treeView";
            treeView.Size = new Size(357, 128);
            treeView.TabIndex = 10;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 4;
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Controls.Add(btnCancel, 3, 0);
            tableLayoutPanel1.Controls.Add(btnOK, 2, 0);
            tableLayoutPanel1.Controls.Add(btnHelp, 0, 0);
            tableLayoutPanel1.Location = new Point(5, 274);
            tableLayoutPanel1.Margin = new Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(363, 32);
            tableLayoutPanel1.TabIndex = 12;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(285, 6);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(204, 6);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 2;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnHelp.Location = new Point(3, 6);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new Size(75, 23);
            btnHelp.TabIndex = 1;
            btnHelp.Text = "Help";
            btnHelp.Click += OnHelpClick;
            // 
            // tableLayoutPanelX12
            // 
            tableLayoutPanelX12.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanelX12.ColumnCount = 3;
            tableLayoutPanelX12.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            tableLayoutPanelX12.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanelX12.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 38F));
            tableLayoutPanelX12.Controls.Add(btnFilePathSwitch, 2, 0);
            tableLayoutPanelX12.Controls.Add(lblPath, 0, 0);
            tableLayoutPanelX12.Controls.Add(textBox_FilePath, 1, 0);
            tableLayoutPanelX12.Controls.Add(numericUpDown_ColumnLength, 1, 4);
            tableLayoutPanelX12.Controls.Add(label1, 0, 2);
            tableLayoutPanelX12.Controls.Add(textBox_EDIMap, 1, 3);
            tableLayoutPanelX12.Controls.Add(btnEDIMap, 2, 3);
            tableLayoutPanelX12.Controls.Add(lblDocumentType, 0, 4);
            tableLayoutPanelX12.Controls.Add(label2, 0, 3);
            tableLayoutPanelX12.Controls.Add(comboBox_CodePage, 1, 1);
            tableLayoutPanelX12.Controls.Add(lblCodePage, 0, 1);
            tableLayoutPanelX12.Location = new Point(5, 5);
            tableLayoutPanelX12.Margin = new Padding(0);
            tableLayoutPanelX12.Name = "tableLayoutPanelX12";
            tableLayoutPanelX12.RowCount = 5;
            tableLayoutPanelX12.RowStyles.Add(new RowStyle(SizeType.Absolute, 33F));
            tableLayoutPanelX12.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            tableLayoutPanelX12.RowStyles.Add(new RowStyle(SizeType.Absolute, 5F));
            tableLayoutPanelX12.RowStyles.Add(new RowStyle(SizeType.Absolute, 34F));
            tableLayoutPanelX12.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanelX12.Size = new Size(363, 128);
            tableLayoutPanelX12.TabIndex = 1;
            // 
            // btnFilePathSwitch
            // 
            btnFilePathSwitch.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            btnFilePathSwitch.Location = new Point(339, 6);
            btnFilePathSwitch.Name = "btnFilePathSwitch";
            btnFilePathSwitch.Size = new Size(21, 20);
            btnFilePathSwitch.TabIndex = 3;
            btnFilePathSwitch.Text = ">>";
            btnFilePathSwitch.UseVisualStyleBackColor = true;
            btnFilePathSwitch.Click += OnFilePathSwitchClick;
            // 
            // lblPath
            // 
            lblPath.Anchor = AnchorStyles.Left;
            lblPath.AutoSize = true;
            lblPath.Location = new Point(3, 10);
            lblPath.Name = "lblPath";
            lblPath.Size = new Size(47, 13);
            lblPath.TabIndex = 1;
            lblPath.Text = "File Path";
            lblPath.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // textBox_FilePath
            // 
            textBox_FilePath.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            textBox_FilePath.Location = new Point(123, 6);
            textBox_FilePath.Name = "textBox_FilePath";
            textBox_FilePath.Size = new Size(210, 20);
            textBox_FilePath.TabIndex = 2;
            textBox_FilePath.TextChanged += OnFilePathTextChanged;
            // 
            // numericUpDown_ColumnLength
            // 
            numericUpDown_ColumnLength.Anchor = AnchorStyles.Left;
            numericUpDown_ColumnLength.Location = new Point(123, 96);
            numericUpDown_ColumnLength.Maximum = new decimal(new int[] { int.MaxValue, 0, 0, 0 });
            numericUpDown_ColumnLength.Minimum = new decimal(new int[] { 11, 0, 0, 65536 });
            numericUpDown_ColumnLength.Name = "numericUpDown_ColumnLength";
            numericUpDown_ColumnLength.Size = new Size(86, 20);
            numericUpDown_ColumnLength.TabIndex = 6;
            numericUpDown_ColumnLength.Value = new decimal(new int[] { 11, 0, 0, 65536 });
            numericUpDown_ColumnLength.ValueChanged += OnNumericUpDownColumnLengthValueChanged;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            label1.BorderStyle = BorderStyle.Fixed3D;
            tableLayoutPanelX12.SetColumnSpan(label1, 3);
            label1.Location = new Point(3, 60);
            label1.Name = "label1";
            label1.Size = new Size(357, 2);
            label1.TabIndex = 4;
            // 
            // textBox_EDIMap
            // 
            textBox_EDIMap.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            textBox_EDIMap.Location = new Point(123, 67);
            textBox_EDIMap.Name = "textBox_EDIMap";
            textBox_EDIMap.ReadOnly = true;
            textBox_EDIMap.Size = new Size(210, 20);
            textBox_EDIMap.TabIndex = 8;
            // 
            // btnEDIMap
            // 
            btnEDIMap.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            btnEDIMap.Location = new Point(339, 67);
            btnEDIMap.Name = "btnEDIMap";
            btnEDIMap.Size = new Size(32, 28);
            btnEDIMap.TabIndex = 9;
            btnEDIMap.AccessibleName = "EDI Configuration";
            btnEDIMap.UseVisualStyleBackColor = true;
            btnEDIMap.Click += OnBtnGoToEDIMap;
            // 
            // lblDocumentType
            // 
            lblDocumentType.Anchor = AnchorStyles.Left;
            lblDocumentType.AutoSize = true;
            lblDocumentType.Location = new Point(3, 99);
            lblDocumentType.Name = "lblDocumentType";
            lblDocumentType.Size = new Size(81, 13);
            lblDocumentType.TabIndex = 5;
            lblDocumentType.Text = "Column Length";
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Left;
            label2.AutoSize = true;
            label2.Location = new Point(3, 71);
            label2.Name = "label2";
            label2.Size = new Size(72, 13);
            label2.TabIndex = 7;
            label2.Text = "EDI Configuration";
            label2.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // openFileDialog
            // 
            openFileDialog.CheckFileExists = false;
            openFileDialog.CheckPathExists = false;
            openFileDialog.Filter = "All files (*.*)|*.*";
            openFileDialog.Title = "Select file to read";
            // 
            // openFileDialog1
            // 
            openFileDialog1.Filter = "EDI Configuiration Files (*.xml)|*.xml";
            openFileDialog1.Title = "Open EDI Configuration File";
            // 
            // comboBox_CodePage
            // 
            comboBox_CodePage.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox_CodePage.DropDownWidth = 230;
            comboBox_CodePage.FormattingEnabled = true;
            comboBox_CodePage.Location = new Point(123, 36);
            comboBox_CodePage.Name = "comboBox_CodePage";
            comboBox_CodePage.Size = new Size(130, 21);
            comboBox_CodePage.TabIndex = 17;
            // 
            // lblCodePage
            // 
            lblCodePage.Anchor = AnchorStyles.Left;
            lblCodePage.AutoSize = true;
            lblCodePage.Location = new Point(3, 39);
            lblCodePage.Name = "lblCodePage";
            lblCodePage.Size = new Size(55, 13);
            lblCodePage.TabIndex = 18;
            lblCodePage.Text = "Code Page";
            lblCodePage.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // EDIConnectionManagerForm
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(374, 311);
            Controls.Add(tableLayoutPanel);
            MinimizeBox = false;
            MinimumSize = new Size(390, 350);
            Name = "EDIConnectionManagerForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "X12 Connection Manager";
            Load += OnEDIConnectionManagerFormLoad;
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanelX12.ResumeLayout(false);
            tableLayoutPanelX12.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDown_ColumnLength).EndInit();
            ResumeLayout(false);
        }

  

        /// <summary>
        /// Runs on Load, so Connection must be set before the form is shown. Setting the text box
        /// and combo box here can raise their change handlers, which write the same values back to
        /// Connection.
        /// </summary>
        private void Initialize()
        {
            ConnectionLoad();
            FilePathUpdate();
            CodePageUpdate();
            ColumnLengthUpdate();
        }

        private void ColumnLengthUpdate()
        {
            // The spin box minimum is 1.1 (decimal scale 1 in the designer), so a ColumnLength
            // below it, such as 0 from a null Connection, is shown as that minimum rather than
            // making the Value setter throw ArgumentOutOfRangeException.
            numericUpDown_ColumnLength.Value = Math.Max(numericUpDown_ColumnLength.Minimum, Connection?.ColumnLength ?? 0);
        }

        private void CodePageUpdate()
        {
            // With no connection, 28591 is selected as the default key.
            comboBox_CodePage.SelectedValue = Connection?.CodePage ?? 28591;
        }

        private void ConnectionLoad()
        {
            var edimap = Connection?.Configuration;
            // The box shows "name version" from the configuration description, or stays empty when
            // there is no configuration or description.
            textBox_EDIMap.Text = edimap?.Let(i => i.description?.Let(ii => $"{ii.name} {ii.version}"));
            LoadEDIMap();
        }

        private void LoadEDIMap()
        {
            // The tree is cleared first so that reloading after an edit does not duplicate nodes.
            treeView.Nodes.Clear();
            var edimap = Connection?.Configuration;
            if (edimap == null)
                return;

            // When the chain yields nothing, node is null: nothing is expanded and the tree's
            // selection is cleared.
            var node = edimap?.segments?.segment
                ?.ValueIf(a => a.Length > 0)
                ?.Let(AddSegmentsNode);
            node?.Expand();
            treeView.SelectedNode = node;
        }

        /// <summary>
        /// Adds one node per segment, then optional group nodes beneath it: one for nested segments
        /// (recursing back into this method) and one for fields. The result is segment &gt; group
        /// &gt; child at every level.
        /// </summary>
        private void LoadEDISegment(WelreRio.EDI.segment segment, TreeNode parent)
        {
            var subNode = parent.Nodes.Add(CreateSegmentText(segment));
            segment.segment1
                ?.ValueIf(a => a.Length > 0)
                ?.Apply(
                    a =>
                    {
                        var node = subNode.Nodes.Add(Res.Connections.EDISegmentsNode);
                        foreach (var subSegment in a)                        
                            LoadEDISegment(subSegment, node);                        
                    }
                );
            segment.field
                ?.ValueIf(a => a.Length > 0)
                ?.Apply(
                    a =>
                    {
                        var node = subNode.Nodes.Add(Res.Connections.EDIFieldsNode);
                        foreach (var subField in a.AsEnumerable())
                            LoadEDIField(subField, node);
                    }
               );
        }

        /// <summary>
        /// Same pattern one level down: a field node, then a components group if the field has any.
        /// </summary>
        private void LoadEDIField(WelreRio.EDI.field field, TreeNode parent)
        {
            
            var subNode = parent.Nodes.Add(CreateFieldText(field));
            field.component?
            .ValueIf(a => a.Length > 0)?
            .Apply(
                a =>
                {
                    var node = subNode.Nodes.Add(Res.Connections.EDIComponentsNode);
                    foreach (var component in a.AsEnumerable())
                        LoadEDIComponent(component, node);
                }
            );
        }

        private void LoadEDIComponent(WelreRio.EDI.component field, TreeNode parent)
        {
            var subNode = parent.Nodes.Add(CreateComponentText(field));
            field.subcomponent?
            .ValueIf(a => a.Length > 0)?
            .Apply(
                a =>
                {
                    var node = subNode.Nodes.Add(Res.Connections.EDISubComponentsNode);
                    foreach (var subComponent in a.AsEnumerable())
                        LoadEDISubComponent(subComponent, node);
                }
            );
        }

        /// <summary>
        /// Subcomponents are leaves, so no group node follows.
        /// </summary>
        private void LoadEDISubComponent(WelreRio.EDI.subcomponent field, TreeNode parent)
        {
            parent.Nodes.Add(CreateSubComponentText(field));           
        }

        private void FilePathUpdate()
        {
            textBox_FilePath.Text = Connection?.FilePath;
        }

        private void OnFilePathSwitchClick(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            // The text box is refreshed afterwards; its TextChanged handler then stores the same
            // path into Connection again.
            Connection.FilePath = openFileDialog.FileName;
            FilePathUpdate();
        }

        private void OnBtnGoToEDIMap(object sender, EventArgs e)
        {
            try
            {
                // The configuration is parsed only after the dialog returns OK. The hash is
                // updated from the same text, and the text box and tree are then rebuilt. Any
                // parse failure is shown to the user and leaves the view unreloaded.
                using (var dlg = CreateEDIMapEditDlg())
                {
					if (dlg.ShowDialog(this) != DialogResult.OK)
						return;
					Connection.ParseConfiguration(new StringReader(dlg.TextResult));
					Connection.UpdateEDIMapConfigurationHash(dlg.TextResult);

					ConnectionLoad();
				}
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

		private TextDlg CreateEDIMapEditDlg()
		{
			// The text box starts empty when there is no configuration; otherwise it holds the
			// current configuration serialized to text.
			var dlg = new TextDlg
			{
				Text = "EDI Configuration",
				Width = 800,
				Height = 600,
				Format = Res.EDI.XMLToEDIConvert_EDIConfigurationMapFormat,
				TextResult = Connection?.Configuration == null ? string.Empty : Connection.ConfigurationAsString()
			};
			dlg.OnTextValidate += ValidateEDIMapText;

			// The accept button is relabelled. An extra load-from-file button is placed at the
			// left edge, level with it and the same size.
			var acceptButton = (Button)dlg.AcceptButton;
			acceptButton.Text = Res.EDI.EDIConnectionManager_EDIConfigurationLoad;
			var buttonLoadFile = new Button
			{
				Text = Res.EDI.EDIConnectionManager_EDIConfigurationLoadFromFile,
				AccessibleName = "Load EDI Configuration from disk",
				Anchor = AnchorStyles.Left | AnchorStyles.Bottom,
				Location = new Point(12, acceptButton.Top),
				Size = acceptButton.Size,
				TabIndex = 3,
			};
			buttonLoadFile.Click += (sender, args) =>
			{
				if (openFileDialog1.ShowDialog(dlg) != DialogResult.OK)
					return;
				try
				{
					// A file read failure is reported and leaves the existing text unchanged.
					dlg.TextResult = File.ReadAllText(openFileDialog1.FileName);
				}
				catch (Exception e)
				{
					UtilsUI.ShowException(e);
				}
			};
			dlg.Controls.Add(buttonLoadFile);
			return dlg;
		}

        /// <summary>
        /// Parses into a new Connection so that invalid text never reaches the edited connection.
        /// On failure, the innermost exception's message is returned as the error.
        /// </summary>
        private static bool ValidateEDIMapText(string text, ref string error)
        {
            try
            {
                var conn = new WelreRio.EDI.Connection();
                conn.ParseConfiguration(new StringReader(text));
                return true;
            }
            catch (Exception ex)
            {
                error = ex.GetBaseException().Message;
                return false;
            }
        }

        private void OnHelpClick(object sender, EventArgs e)
        {
            UtilsUI.ShowHelp(this, UtilsUI.ShowException);
        }

        private void OnEDIConnectionManagerFormLoad(object sender, EventArgs e)
        {
            Initialize();
        }

        private void OnNumericUpDownColumnLengthValueChanged(object sender, EventArgs e)
        {
            // The cast truncates the decimal, so the minimum 1.1 is stored as 1. The maximum is
            // int.MaxValue, so the cast cannot overflow.
            Connection.ColumnLength = (int)numericUpDown_ColumnLength.Value;
        }

        private void OnFilePathTextChanged(object sender, EventArgs e)
        {
            Connection.FilePath = textBox_FilePath.Text;
        }

        private void OnComboBox_CodePageSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedItem is expected to be a KeyValuePair<int,string>; the key is stored as
                // the code page, and any cast failure is shown rather than thrown.
                Connection.CodePage = ((KeyValuePair<int,string>)comboBox_CodePage.SelectedItem).Key;
            }
            catch(Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }


        /// <summary>
        /// Creates the top-level segments node and fills it recursively; the node is returned so
        /// that LoadEDIMap can expand and select it.
        /// </summary>
        private TreeNode AddSegmentsNode(WelreRio.EDI.segment[] segments)
        {
            var node = treeView.Nodes.Add(Res.Connections.EDISegmentsNode);
            foreach (var segment in segments)
                LoadEDISegment(segment, node);            
            return node;
        }

        internal static string CreateSegmentText(WelreRio.EDI.segment segment)
        {
            // Joins the segment code and XML tag, so segcode "N1" with xmltag "Name" gives "N1 |
            // Name".
            return segment.segcode + " | " + ((WelreRio.EDI.mappingnode)segment).xmltag;
        }

        internal static string CreateFieldText(WelreRio.EDI.field field)
        {
            // Fields, components and subcomponents are labelled by their XML tag alone.
            return ((WelreRio.EDI.mappingnode)field).xmltag;
        }

        internal static string CreateComponentText(WelreRio.EDI.component field)
        {
            return ((WelreRio.EDI.mappingnode)field).xmltag;
        }

        internal static string CreateSubComponentText(WelreRio.EDI.subcomponent field)
        {
            return ((WelreRio.EDI.mappingnode)field).xmltag;
        }
    }
}
