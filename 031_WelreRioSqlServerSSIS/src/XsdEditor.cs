/*
 * A WinForms user control that shows an XML schema as a tree and lets the user bind each leaf
 * element or attribute to an SSIS column, a variable or a constant value. A schema can come from
 * an XSD file, be inferred from a sample XML file or XML text, be read back from a saved model
 * file, or be built from component metadata text on the clipboard. Each route hands its result to
 * the shared XsdSchemaImporter, which owns the inputs, columns and value bindings. Selecting a
 * tree node fills the right-hand panels from that node's ElementWrapper tag while the initializing
 * flag mutes change handlers. Later edits in the panels are written back into the wrapper's column
 * or binding, and most changes end by raising TriggerValidation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

using Microsoft.VisualBasic;
using InfoBox;

using SsisConsts = WelreRio.SqlServer.SSIS.Consts;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The left panel holds the tree and the load/save buttons. The right panel holds the element
    /// details and value groups. The three value panels sit at the same spot, and
    /// DisplayCurrentType makes at most one of them visible. The read-only group covers both
    /// editable groups and is only shown after SetReadOnlyMode.
    /// </summary>
    public class XsdEditor : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.GroupBox groupBoxElementDetails;
        private System.Windows.Forms.Label lbXmlType;
        private System.Windows.Forms.MenuItem menuItem9;
        private System.Windows.Forms.MenuItem menuItem11;
        private System.Windows.Forms.ComboBox cbXmlType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxElementName;
        private System.Windows.Forms.MenuItem menuItem12;
        private System.Windows.Forms.ComboBox cbDataType;
        private System.Windows.Forms.Label lbCodePage;
        private System.Windows.Forms.Label lbDataType;
        private System.Windows.Forms.GroupBox grpElementValue;
        private System.Windows.Forms.Label lbScale;
        private System.Windows.Forms.Label lbPrecision;
        private System.Windows.Forms.Label lbLength;
        private System.Windows.Forms.TextBox tbCodePage;
        private System.Windows.Forms.TextBox tbScale;
        private System.Windows.Forms.TextBox tbPrecision;
        private System.Windows.Forms.TextBox tbLength;
        private System.Windows.Forms.ComboBox comboBoxNodeType;
        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.Label lbColumnName;
        private System.Windows.Forms.TextBox textBoxColumnName;
        public System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Panel panelDataType;
        private System.Windows.Forms.TextBox textBoxValue;
        private System.Windows.Forms.Label labelValue;
        private System.Windows.Forms.Panel panelVariable;
        private System.Windows.Forms.Label lbVariables;
        private System.Windows.Forms.ComboBox cbVariables;
        private System.Windows.Forms.Button btnSaveModel;
        private System.Windows.Forms.Button btnLoadModel;
        private System.Windows.Forms.Button btnLoadXml;
        private System.Windows.Forms.Button btnLoadXsd;
        private System.Windows.Forms.Button btnLoadFromClipboard;
        private System.Windows.Forms.ToolTip toolTipButtons;
        private System.Windows.Forms.Panel panelDataSource;
        private System.Windows.Forms.ComboBox cbSourceType;
        private System.Windows.Forms.Label lbSource;
        private System.Windows.Forms.TextBox tbColumnName;
        private System.Windows.Forms.GroupBox grpReadOnlyItems;
        private SplitContainer splitContainer1;
        /// <summary>
        /// Supplied by the host. InitializeVariablesCombo calls it without a null check, so it must
        /// be set before that method runs.
        /// </summary>
        private Func<string[]> getVariablesFunc;
        /// <summary>
        /// Supplied by the host and called with a suggested name when the user picks the
        /// new-variable entry. A null result is treated as a cancelled creation.
        /// </summary>
        private Func<string, Microsoft.SqlServer.Dts.Runtime.Variable> createNewVariableFunc;
        /// <summary>
        /// Holds all model state: schema, inputs with their columns, value bindings, mode, locale
        /// and the serialized model text.
        /// </summary>
        private readonly XsdSchemaImporter xsdSchemaImporter;
        /// <summary>
        /// True while LoadNode pushes a node's values into the controls. Every change handler
        /// returns early while it is set, so these programmatic updates are not written back into
        /// the model as user edits.
        /// </summary>
        private bool initializing;

        /// <summary>
        /// The order matters: the controls must exist before anything touches them, and the
        /// importer must exist before SetupToolTips and SetupDataTypes run, because both read Mode
        /// or LocaleId through it.
        /// </summary>
        public XsdEditor()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Created before any Setup call, since those calls read the Mode and LocaleId
            // properties, which go straight to this instance.
            xsdSchemaImporter = new XsdSchemaImporter(true);
            // The importer raises this when it needs the user to choose one element among several
            // candidates.
            xsdSchemaImporter.SelectElement += xsi_SelectElement;

            SetupToolTips();
            SetupDataTypes();
            SetupNodeTypes();
            SetupSourceTypes();

            // From here on, every selection change in the tree reloads the detail panels for the
            // new node.
            treeView1.AfterSelect += treeView1_AfterSelect;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XsdEditor));
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.groupBoxElementDetails = new System.Windows.Forms.GroupBox();
            this.comboBoxNodeType = new System.Windows.Forms.ComboBox();
            this.labelType = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxElementName = new System.Windows.Forms.TextBox();
            this.cbXmlType = new System.Windows.Forms.ComboBox();
            this.lbXmlType = new System.Windows.Forms.Label();
            this.cbDataType = new System.Windows.Forms.ComboBox();
            this.lbCodePage = new System.Windows.Forms.Label();
            this.lbDataType = new System.Windows.Forms.Label();
            this.grpElementValue = new System.Windows.Forms.GroupBox();
            this.cbSourceType = new System.Windows.Forms.ComboBox();
            this.lbSource = new System.Windows.Forms.Label();
            this.panelDataSource = new System.Windows.Forms.Panel();
            this.lbScale = new System.Windows.Forms.Label();
            this.tbScale = new System.Windows.Forms.TextBox();
            this.lbPrecision = new System.Windows.Forms.Label();
            this.tbCodePage = new System.Windows.Forms.TextBox();
            this.lbLength = new System.Windows.Forms.Label();
            this.textBoxColumnName = new System.Windows.Forms.TextBox();
            this.tbPrecision = new System.Windows.Forms.TextBox();
            this.lbColumnName = new System.Windows.Forms.Label();
            this.tbLength = new System.Windows.Forms.TextBox();
            this.panelVariable = new System.Windows.Forms.Panel();
            this.lbVariables = new System.Windows.Forms.Label();
            this.cbVariables = new System.Windows.Forms.ComboBox();
            this.panelDataType = new System.Windows.Forms.Panel();
            this.textBoxValue = new System.Windows.Forms.TextBox();
            this.labelValue = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.btnSaveModel = new System.Windows.Forms.Button();
            this.btnLoadModel = new System.Windows.Forms.Button();
            this.btnLoadXml = new System.Windows.Forms.Button();
            this.btnLoadXsd = new System.Windows.Forms.Button();
            this.btnLoadFromClipboard = new System.Windows.Forms.Button();
            this.tbColumnName = new System.Windows.Forms.TextBox();
            this.grpReadOnlyItems = new System.Windows.Forms.GroupBox();
            this.toolTipButtons = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxElementDetails.SuspendLayout();
            this.grpElementValue.SuspendLayout();
            this.grpReadOnlyItems.SuspendLayout();
            this.panelDataSource.SuspendLayout();
            this.panelVariable.SuspendLayout();
            this.panelDataType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView1.FullRowSelect = true;
            this.treeView1.HideSelection = false;
            this.treeView1.ImageKey = "node_element";
            this.treeView1.ImageList = this.imageList;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageKey = "node_element";
            this.treeView1.Size = new System.Drawing.Size(176, 272);
            this.treeView1.TabIndex = 10;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "node_element");
            this.imageList.Images.SetKeyName(1, "node_simpletype");
            this.imageList.Images.SetKeyName(2, "node_complextype");
            this.imageList.Images.SetKeyName(3, "node_attr");
            this.imageList.Images.SetKeyName(4, "down");
            this.imageList.Images.SetKeyName(5, "up");
            this.imageList.Images.SetKeyName(6, "delete");
            this.imageList.Images.SetKeyName(7, "add");
            this.imageList.Images.SetKeyName(8, "clipboard");
            // 
            // groupBoxElementDetails
            // 
            this.groupBoxElementDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxElementDetails.Controls.Add(this.comboBoxNodeType);
            this.groupBoxElementDetails.Controls.Add(this.labelType);
            this.groupBoxElementDetails.Controls.Add(this.label1);
            this.groupBoxElementDetails.Controls.Add(this.textBoxElementName);
            this.groupBoxElementDetails.Controls.Add(this.cbXmlType);
            this.groupBoxElementDetails.Controls.Add(this.lbXmlType);
            this.groupBoxElementDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxElementDetails.Location = new System.Drawing.Point(5, 0);
            this.groupBoxElementDetails.Name = "groupBoxElementDetails";
            this.groupBoxElementDetails.Size = new System.Drawing.Size(189, 88);
            this.groupBoxElementDetails.TabIndex = 30;
            this.groupBoxElementDetails.TabStop = false;
            this.groupBoxElementDetails.Text = "Element Properties";
            // 
            // comboBoxNodeType
            // 
            this.comboBoxNodeType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxNodeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxNodeType.Enabled = false;
            this.comboBoxNodeType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxNodeType.Location = new System.Drawing.Point(97, 38);
            this.comboBoxNodeType.Name = "comboBoxNodeType";
            this.comboBoxNodeType.Size = new System.Drawing.Size(86, 21);
            this.comboBoxNodeType.Sorted = true;
            this.comboBoxNodeType.TabIndex = 32;
            // 
            // labelType
            // 
            this.labelType.AutoSize = true;
            this.labelType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelType.Location = new System.Drawing.Point(6, 41);
            this.labelType.Name = "labelType";
            this.labelType.Size = new System.Drawing.Size(63, 13);
            this.labelType.TabIndex = 34;
            this.labelType.Text = "Node Type:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(6, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 30;
            this.label1.Text = "Name:";
            // 
            // textBoxElementName
            // 
            this.textBoxElementName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxElementName.Enabled = false;
            this.textBoxElementName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxElementName.Location = new System.Drawing.Point(97, 15);
            this.textBoxElementName.Name = "textBoxElementName";
            this.textBoxElementName.Size = new System.Drawing.Size(86, 20);
            this.textBoxElementName.TabIndex = 31;
            // 
            // cbXmlType
            // 
            this.cbXmlType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbXmlType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbXmlType.Enabled = false;
            this.cbXmlType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbXmlType.Items.AddRange(new object[] {
            "ANSIString",
            "ANSIStringDT4",
            "Boolean",
            "BooleanDT4",
            "Byte",
            "ByteDT4",
            "Char",
            "CharDT4",
            "Currency",
            "CurrencyDT4",
            "Date",
            "DateDT4",
            "DBDate",
            "DBDateDT4",
            "DBTime",
            "DBTimeDT4",
            "DBTime2",
            "DBTime2DT4",
            "DBTimeStamp",
            "DBTimeStampDT4",
            "DBTimeStampOffset",
            "DBTimeStampOffsetDT4",
            "Decimal",
            "DecimalDT4",
            "Double",
            "DoubleDT4",
            "Guid",
            "GuidDT4",
            "Int32",
            "Int32DT4",
            "Image",
            "ImageDT4",
            "Int16",
            "Int16DT4",
            "Int64",
            "Int64DT4",
            "Numeric",
            "NumericDT4",
            "Single",
            "SingleDT4",
            "String"});
            this.cbXmlType.Location = new System.Drawing.Point(97, 61);
            this.cbXmlType.Name = "cbXmlType";
            this.cbXmlType.Size = new System.Drawing.Size(86, 21);
            this.cbXmlType.Sorted = true;
            this.cbXmlType.TabIndex = 33;
            // 
            // lbXmlType
            // 
            this.lbXmlType.AutoSize = true;
            this.lbXmlType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbXmlType.Location = new System.Drawing.Point(6, 64);
            this.lbXmlType.Name = "lbXmlType";
            this.lbXmlType.Size = new System.Drawing.Size(68, 13);
            this.lbXmlType.TabIndex = 0;
            this.lbXmlType.Text = "Data Type***:";
            // 
            // cbDataType
            // 
            this.cbDataType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDataType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbDataType.Location = new System.Drawing.Point(90, 25);
            this.cbDataType.Name = "cbDataType";
            this.cbDataType.Size = new System.Drawing.Size(86, 21);
            this.cbDataType.Sorted = true;
            this.cbDataType.TabIndex = 42;
            this.cbDataType.SelectedIndexChanged += new System.EventHandler( (object sender, EventArgs e) =>
            {
                if (initializing)
                    return;

                if (treeView1.SelectedNode == null)
                    return;

                var cmbCurrentDataType = cbDataType.SelectedItem as CommonDataType;
                tbCodePage.Enabled = cmbCurrentDataType.HasCodePage;
                tbLength.Enabled = cmbCurrentDataType.HasLength;
                tbPrecision.Enabled = cmbCurrentDataType.HasPrecision;
                tbScale.Enabled = cmbCurrentDataType.HasScale;

                tbCodePage.Text = cmbCurrentDataType.DefCodePageTxt;
                tbLength.Text = cmbCurrentDataType.DefLengthTxt;
                tbPrecision.Text = cmbCurrentDataType.DefPrecisionTxt;
                tbScale.Text = cmbCurrentDataType.DefScaleTxt;

                CalcErrorDescription();
            });
            // 
            // lbCodePage
            // 
            this.lbCodePage.AutoSize = true;
            this.lbCodePage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCodePage.Location = new System.Drawing.Point(1, 51);
            this.lbCodePage.Name = "lbCodePage";
            this.lbCodePage.Size = new System.Drawing.Size(62, 13);
            this.lbCodePage.TabIndex = 9;
            this.lbCodePage.Text = "Code:";
            this.lbCodePage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbDataType
            // 
            this.lbDataType.AutoSize = true;
            this.lbDataType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDataType.Location = new System.Drawing.Point(1, 28);
            this.lbDataType.Name = "lbDataType";
            this.lbDataType.Size = new System.Drawing.Size(60, 13);
            this.lbDataType.TabIndex = 8;
            this.lbDataType.Text = "Data Type***:";
            this.lbDataType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grpElementValue
            // 
            this.grpElementValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpElementValue.Controls.Add(this.cbSourceType);
            this.grpElementValue.Controls.Add(this.lbSource);
            this.grpElementValue.Controls.Add(this.panelDataSource);
            this.grpElementValue.Controls.Add(this.panelVariable);
            this.grpElementValue.Controls.Add(this.panelDataType);
            this.grpElementValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpElementValue.Location = new System.Drawing.Point(5, 93);
            this.grpElementValue.Margin = new System.Windows.Forms.Padding(0);
            this.grpElementValue.Name = "grpElementValue";
            this.grpElementValue.Padding = new System.Windows.Forms.Padding(0);
            this.grpElementValue.Size = new System.Drawing.Size(189, 172);
            this.grpElementValue.TabIndex = 40;
            this.grpElementValue.TabStop = false;
            this.grpElementValue.Text = "Element Value";
            // 
            // cbSourceType
            // 
            this.cbSourceType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSourceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSourceType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbSourceType.Location = new System.Drawing.Point(97, 13);
            this.cbSourceType.Name = "cbSourceType";
            this.cbSourceType.Size = new System.Drawing.Size(86, 21);
            this.cbSourceType.Sorted = true;
            this.cbSourceType.TabIndex = 47;
            this.cbSourceType.SelectedIndexChanged += new System.EventHandler(cbSourceType_SelectedIndexChanged);
            // 
            // lbSource
            // 
            this.lbSource.AutoSize = true;
            this.lbSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbSource.Location = new System.Drawing.Point(6, 16);
            this.lbSource.Name = "lbSource";
            this.lbSource.Size = new System.Drawing.Size(71, 13);
            this.lbSource.TabIndex = 47;
            this.lbSource.Text = "Source*";
            this.lbSource.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelDataSource
            // 
            this.panelDataSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelDataSource.Controls.Add(this.lbScale);
            this.panelDataSource.Controls.Add(this.tbScale);
            this.panelDataSource.Controls.Add(this.lbPrecision);
            this.panelDataSource.Controls.Add(this.tbCodePage);
            this.panelDataSource.Controls.Add(this.lbLength);
            this.panelDataSource.Controls.Add(this.textBoxColumnName);
            this.panelDataSource.Controls.Add(this.tbPrecision);
            this.panelDataSource.Controls.Add(this.lbColumnName);
            this.panelDataSource.Controls.Add(this.lbDataType);
            this.panelDataSource.Controls.Add(this.tbLength);
            this.panelDataSource.Controls.Add(this.cbDataType);
            this.panelDataSource.Controls.Add(this.lbCodePage);
            this.panelDataSource.Location = new System.Drawing.Point(7, 37);
            this.panelDataSource.Margin = new System.Windows.Forms.Padding(0);
            this.panelDataSource.Name = "panelDataSource";
            this.panelDataSource.Size = new System.Drawing.Size(179, 133);
            this.panelDataSource.TabIndex = 47;
            // 
            // lbScale
            // 
            this.lbScale.AutoSize = true;
            this.lbScale.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbScale.Location = new System.Drawing.Point(1, 114);
            this.lbScale.Name = "lbScale";
            this.lbScale.Size = new System.Drawing.Size(37, 13);
            this.lbScale.TabIndex = 16;
            this.lbScale.Text = "Scale:";
            this.lbScale.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbScale
            // 
            this.tbScale.AccessibleName = "tbScale";
            this.tbScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbScale.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbScale.Location = new System.Drawing.Point(90, 111);
            this.tbScale.Name = "tbScale";
            this.tbScale.Size = new System.Drawing.Size(86, 20);
            this.tbScale.TabIndex = 46;
            this.tbScale.TextChanged += new System.EventHandler(tbScale_TextChanged);
            this.tbScale.Validating += new System.ComponentModel.CancelEventHandler(tbScale_Validating);
            // 
            // lbPrecision
            // 
            this.lbPrecision.AutoSize = true;
            this.lbPrecision.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbPrecision.Location = new System.Drawing.Point(1, 93);
            this.lbPrecision.Name = "lbPrecision";
            this.lbPrecision.Size = new System.Drawing.Size(53, 13);
            this.lbPrecision.TabIndex = 14;
            this.lbPrecision.Text = "Precision:";
            this.lbPrecision.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbCodePage
            // 
            this.tbCodePage.AccessibleName = "tbCodePage";
            this.tbCodePage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCodePage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbCodePage.Location = new System.Drawing.Point(90, 48);
            this.tbCodePage.Name = "tbCodePage";
            this.tbCodePage.Size = new System.Drawing.Size(86, 20);
            this.tbCodePage.TabIndex = 43;
            this.tbCodePage.TextChanged += new System.EventHandler((object sender, EventArgs e) =>
            {
                if (initializing)
                    return;

                CalcErrorDescription();
            });
            this.tbCodePage.Validating += new System.ComponentModel.CancelEventHandler(tbCodePage_Validating);
            // 
            // tbColumnName
            // 
            this.tbColumnName.Name = "tbColumnName";
            this.tbColumnName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbColumnName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbColumnName.ReadOnly = true;
            this.tbColumnName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbColumnName.Multiline = true;
            this.tbColumnName.WordWrap = false;
            // 
            // grpReadOnlyItems
            // 
            this.grpReadOnlyItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpReadOnlyItems.Controls.Add(this.tbColumnName);
            this.grpReadOnlyItems.Location = new System.Drawing.Point(5, 0);
            this.grpReadOnlyItems.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpReadOnlyItems.Name = "grpReadOnlyItems";
            this.grpReadOnlyItems.Size = new System.Drawing.Size(189, 273);
            this.grpReadOnlyItems.TabIndex = 40;
            this.grpReadOnlyItems.TabStop = false;
            this.grpReadOnlyItems.Text = "Element Value";
            this.grpReadOnlyItems.Visible = false;
            // 
            // lbLength
            // 
            this.lbLength.AutoSize = true;
            this.lbLength.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbLength.Location = new System.Drawing.Point(1, 72);
            this.lbLength.Name = "lbLength";
            this.lbLength.Size = new System.Drawing.Size(43, 13);
            this.lbLength.TabIndex = 12;
            this.lbLength.Text = "Length**:";
            this.lbLength.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxColumnName
            // 
            this.textBoxColumnName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxColumnName.Enabled = false;
            this.textBoxColumnName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxColumnName.Location = new System.Drawing.Point(90, 2);
            this.textBoxColumnName.Name = "textBoxColumnName";
            this.textBoxColumnName.Size = new System.Drawing.Size(86, 20);
            this.textBoxColumnName.TabIndex = 31;
            // 
            // tbPrecision
            // 
            this.tbPrecision.AccessibleName = "tbPrecision";
            this.tbPrecision.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPrecision.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbPrecision.Location = new System.Drawing.Point(90, 90);
            this.tbPrecision.Name = "tbPrecision";
            this.tbPrecision.Size = new System.Drawing.Size(86, 20);
            this.tbPrecision.TabIndex = 45;
            this.tbPrecision.TextChanged += new System.EventHandler((object sender, EventArgs e) =>
            {
                if (initializing)
                    return;

                CalcErrorDescription();
            });
            this.tbPrecision.Validating += new System.ComponentModel.CancelEventHandler(tbPrecision_Validating);
            // 
            // lbColumnName
            // 
            this.lbColumnName.AutoSize = true;
            this.lbColumnName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbColumnName.Location = new System.Drawing.Point(1, 5);
            this.lbColumnName.Name = "lbColumnName";
            this.lbColumnName.Size = new System.Drawing.Size(38, 13);
            this.lbColumnName.TabIndex = 46;
            this.lbColumnName.Text = "Name:";
            this.lbColumnName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbLength
            // 
            this.tbLength.AccessibleName = "tbLength";
            this.tbLength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbLength.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbLength.Location = new System.Drawing.Point(90, 69);
            this.tbLength.Name = "tbLength";
            this.tbLength.Size = new System.Drawing.Size(86, 20);
            this.tbLength.TabIndex = 44;
            this.tbLength.TextChanged += new System.EventHandler(tbLength_TextChanged);
            this.tbLength.Validating += new System.ComponentModel.CancelEventHandler(tbLength_Validating);
            // 
            // panelVariable
            // 
            this.panelVariable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelVariable.Controls.Add(this.lbVariables);
            this.panelVariable.Controls.Add(this.cbVariables);
            this.panelVariable.Location = new System.Drawing.Point(7, 37);
            this.panelVariable.Margin = new System.Windows.Forms.Padding(0);
            this.panelVariable.Name = "panelVariable";
            this.panelVariable.Size = new System.Drawing.Size(179, 29);
            this.panelVariable.TabIndex = 10;
            // 
            // lbVariables
            // 
            this.lbVariables.AutoSize = true;
            this.lbVariables.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbVariables.Location = new System.Drawing.Point(1, 5);
            this.lbVariables.Name = "lbVariables";
            this.lbVariables.Size = new System.Drawing.Size(48, 13);
            this.lbVariables.TabIndex = 8;
            this.lbVariables.Text = "Variable*:";
            // 
            // cbVariables
            // 
            this.cbVariables.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbVariables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbVariables.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbVariables.FormattingEnabled = true;
            this.cbVariables.Location = new System.Drawing.Point(90, 2);
            this.cbVariables.Name = "cbVariables";
            this.cbVariables.Size = new System.Drawing.Size(86, 21);
            this.cbVariables.TabIndex = 9;
            this.cbVariables.SelectedIndexChanged += new System.EventHandler(cbVariables_SelectedIndexChanged);
            // 
            // panelDataType
            // 
            this.panelDataType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelDataType.Controls.Add(this.textBoxValue);
            this.panelDataType.Controls.Add(this.labelValue);
            this.panelDataType.Location = new System.Drawing.Point(7, 37);
            this.panelDataType.Margin = new System.Windows.Forms.Padding(0);
            this.panelDataType.Name = "panelDataType";
            this.panelDataType.Size = new System.Drawing.Size(179, 29);
            this.panelDataType.TabIndex = 11;
            // 
            // textBoxValue
            // 
            this.textBoxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxValue.Location = new System.Drawing.Point(90, 2);
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new System.Drawing.Size(86, 20);
            this.textBoxValue.TabIndex = 32;
            this.textBoxValue.TextChanged += new System.EventHandler( (object sender, EventArgs e) =>
            {
                if (initializing)
                    return;

                if (treeView1.SelectedNode == null)
                    return;

                var current = treeView1.SelectedNode.GetElementWrapper();
                current.ValueBinding.Value = textBoxValue.Text;
            });
            // 
            // labelValue
            // 
            this.labelValue.AutoSize = true;
            this.labelValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelValue.Location = new System.Drawing.Point(1, 5);
            this.labelValue.Name = "labelValue";
            this.labelValue.Size = new System.Drawing.Size(37, 13);
            this.labelValue.TabIndex = 6;
            this.labelValue.Text = "Variable*:";
            this.labelValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.MinimumSize = new System.Drawing.Size(374, 260);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.Panel1.Controls.Add(this.btnSaveModel);
            this.splitContainer1.Panel1.Controls.Add(this.btnLoadModel);
            this.splitContainer1.Panel1.Controls.Add(this.btnLoadXml);
            this.splitContainer1.Panel1.Controls.Add(this.btnLoadXsd);
            this.splitContainer1.Panel1.Controls.Add(this.btnLoadFromClipboard);
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            this.splitContainer1.Panel1MinSize = 160;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.Panel2.Controls.Add(this.groupBoxElementDetails);
            this.splitContainer1.Panel2.Controls.Add(this.grpElementValue);
            this.splitContainer1.Panel2.Controls.Add(this.grpReadOnlyItems);
            this.splitContainer1.Panel2MinSize = 190;
            this.splitContainer1.Size = new System.Drawing.Size(380, 300);
            this.splitContainer1.SplitterDistance = 181;
            this.splitContainer1.SplitterWidth = 3;
            this.splitContainer1.TabIndex = 21;
            // 
            // btnSaveModel
            // 
            this.btnSaveModel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveModel.ImageKey = "add";
            this.btnSaveModel.ImageList = this.imageList;
            this.btnSaveModel.Location = new System.Drawing.Point(154, 278);
            this.btnSaveModel.Name = "button9";
            this.btnSaveModel.Size = new System.Drawing.Size(22, 22);
            this.btnSaveModel.TabIndex = 15;
            this.btnSaveModel.UseVisualStyleBackColor = true;
            this.btnSaveModel.Click += new System.EventHandler(btnSaveModel_Click);
            // 
            // btnLoadModel
            // 
            this.btnLoadModel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnLoadModel.ImageKey = "down";
            this.btnLoadModel.ImageList = this.imageList;
            this.btnLoadModel.Location = new System.Drawing.Point(48, 278);
            this.btnLoadModel.Name = "button8";
            this.btnLoadModel.Size = new System.Drawing.Size(22, 22);
            this.btnLoadModel.TabIndex = 13;
            this.btnLoadModel.UseVisualStyleBackColor = true;
            this.btnLoadModel.Click += new System.EventHandler(btnLoadModel_Click);
            // 
            // btnLoadXml
            // 
            this.btnLoadXml.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnLoadXml.ImageKey = "up";
            this.btnLoadXml.ImageList = this.imageList;
            this.btnLoadXml.Location = new System.Drawing.Point(24, 278);
            this.btnLoadXml.Name = "button7";
            this.btnLoadXml.Size = new System.Drawing.Size(22, 22);
            this.btnLoadXml.TabIndex = 12;
            this.btnLoadXml.UseVisualStyleBackColor = true;
            this.btnLoadXml.Click += new System.EventHandler(btnLoadXml_Click);
            // 
            // btnLoadXsd
            // 
            this.btnLoadXsd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnLoadXsd.ImageKey = "delete";
            this.btnLoadXsd.ImageList = this.imageList;
            this.btnLoadXsd.Location = new System.Drawing.Point(0, 278);
            this.btnLoadXsd.Name = "button6";
            this.btnLoadXsd.Size = new System.Drawing.Size(22, 22);
            this.btnLoadXsd.TabIndex = 11;
            this.btnLoadXsd.UseVisualStyleBackColor = true;
            this.btnLoadXsd.Click += new System.EventHandler(btnLoadXsd_Click);
            // 
            // btnLoadFromClipboard
            // 
            this.btnLoadFromClipboard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnLoadFromClipboard.ImageKey = "clipboard";
            this.btnLoadFromClipboard.ImageList = this.imageList;
            this.btnLoadFromClipboard.Location = new System.Drawing.Point(72, 278);
            this.btnLoadFromClipboard.Name = "button10";
            this.btnLoadFromClipboard.Size = new System.Drawing.Size(22, 22);
            this.btnLoadFromClipboard.TabIndex = 14;
            this.btnLoadFromClipboard.UseVisualStyleBackColor = true;
            this.btnLoadFromClipboard.Click += new System.EventHandler((object sender, EventArgs e) =>
            {
                try
                {
                    if (LoadMetadataFromComponentSchema(Clipboard.GetText()))
                        TriggerValidation?.Invoke(this, EventArgs.Empty);
                }
                catch (Exception exc)
                {
                    UtilsUI.ShowException(exc);
                }
            });
            // 
            // XsdEditor
            // 
            this.Controls.Add(this.splitContainer1);
            this.Margin = new Padding(0);
            this.Name = "XsdEditor";
            this.Size = new System.Drawing.Size(380, 300);
            this.groupBoxElementDetails.ResumeLayout(false);
            this.groupBoxElementDetails.PerformLayout();
            this.grpElementValue.ResumeLayout(false);
            this.grpElementValue.PerformLayout();
            this.grpReadOnlyItems.ResumeLayout(false);
            this.grpReadOnlyItems.PerformLayout();
            this.panelDataSource.ResumeLayout(false);
            this.panelDataSource.PerformLayout();
            this.panelVariable.ResumeLayout(false);
            this.panelVariable.PerformLayout();
            this.panelDataType.ResumeLayout(false);
            this.panelDataType.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Raised after a file or model load attempt, a successful clipboard import, a change of
        /// source type and a change of chosen variable, so the host can recheck the model.
        /// </summary>
        public event EventHandler TriggerValidation;

        /// <summary>
        /// The setter also refreshes the tooltips and the clipboard button's visibility, since both
        /// depend on source versus destination mode.
        /// </summary>
        internal ComponentMode Mode
        {
            get
            {
                return xsdSchemaImporter.Mode;
            }
            set
            {
                xsdSchemaImporter.Mode = value;
                SetupToolTips();
            }
        }

        /// <summary>
        /// The serialized model text kept by the importer. Setting it rebuilds the whole tree
        /// through ShowSchema. SaveModel writes the getter's result, and the model-file load path
        /// assigns to the setter.
        /// </summary>
        internal string Model
        {
            get
            {
                return xsdSchemaImporter.Model;
            }
            set
            {
                xsdSchemaImporter.Model = value;
                ShowSchema();
            }
        }

        /// <summary>
        /// Setting it does not re-run SetupDataTypes, so the data type list keeps the locale the
        /// importer had at construction. DisplayCurrentType reads it again each time a column node
        /// is shown.
        /// </summary>
        internal int LocaleId
        {
            get
            {
                return xsdSchemaImporter.LocaleId;
            }
            set
            {
                xsdSchemaImporter.LocaleId = value;
            }
        }

        /// <summary>
        /// Swaps the editable groups for a single read-only text box. In Source mode,
        /// DisplayCurrentType fills that box with the text summary built by PrintXml.
        /// </summary>
        internal void SetReadOnlyMode()
        {
            grpElementValue.Visible = false;
            groupBoxElementDetails.Visible = false;

            grpReadOnlyItems.Visible = true;
            tbColumnName.ScrollBars = ScrollBars.Horizontal;
        }

        internal bool HasSchema
        {
            get
            {
                // Counts nodes at every depth. A lone root node gives 1 and counts as no schema; a
                // root with two attribute children gives 3 and returns true.
                return treeView1.GetNodeCount(true) > 1;
            }
        }

        internal Func<string[]> GetVariablesFunc
        {
            get { return getVariablesFunc; }
            set { getVariablesFunc = value; }
        }

        internal Func<string, Microsoft.SqlServer.Dts.Runtime.Variable> CreateNewVariableFunc
        {
            get { return createNewVariableFunc; }
            set { createNewVariableFunc = value; }
        }

        /// <summary>
        /// Takes a path such as "root/order/id". Each segment is matched by node text among the
        /// children of the last match, and the walk descends on each hit. A segment with no match
        /// leaves the selection where it was, and the next segment is searched at the same level.
        /// The tree must already have a root node.
        /// </summary>
        internal void SelectNode(string nodePath)
        {
            var items = nodePath.Split(new char[] { '/' });

            treeView1.SelectedNode = treeView1.Nodes[0];
            // Expanding everything first keeps the node finally selected visible.
            treeView1.ExpandAll();
            TreeNodeCollection coll  = treeView1.Nodes;
            foreach (string item in items)
            {
                foreach (TreeNode node in coll)
                {
                    if (node.Text == item)
                    {
                        treeView1.SelectedNode = node;
                        coll = node.Nodes;
                        break;
                    }
                }
            }
            treeView1.Focus();
        }

        internal List<string> NotSelectedVarsPaths
        {
            get
            {
                // XPaths of all bindings flagged as variables whose Value is null or empty, i.e.
                // variable bindings that still have no variable chosen.
                return xsdSchemaImporter.ValueBindings.Where(a => a.IsVariable && string.IsNullOrEmpty(a.Value)).Select(a => a.XPath).ToList();
            }
        }

        /// <summary>
        /// The two fixed entries come first, then the host's variables.
        /// cbVariables_SelectedIndexChanged compares the selected text against the fixed entries.
        /// BuildValueNode clears any variable name it cannot find in this list, so the list should
        /// be filled before a schema is shown.
        /// </summary>
        internal void InitializeVariablesCombo()
        {
            var vars = GetVariablesFunc();

            cbVariables.Items.Clear();
            cbVariables.Items.Add(Res.Common.EmptyVariable);
            cbVariables.Items.Add(Res.Common.NEW_VARIABLE);
            cbVariables.Items.AddRange(vars);
        }

        internal void LoadSchema(SchemaFileType fileType, string fileName = "", string schemaInfo = "")
        {
            // Xml uses the given path or text without a dialog. Xsd always opens a file dialog and
            // ignores fileName. Xdm matches no case here, so it does nothing.
            switch (fileType)
            {
                case SchemaFileType.Xml:
                    LoadSchemaFromXMLSourceFileName(fileName, schemaInfo);
                    break;
                case SchemaFileType.Xsd:
                    LoadSchemaFromXSD(SchemaFileType.Xsd, Consts.XsdFileFilter);
                    break;
            }
        }

        /// <summary>
        /// Always called after Mode changes. Only the model-file tooltips and the clipboard button
        /// differ between source and destination mode.
        /// </summary>
        private void SetupToolTips()
        {
            toolTipButtons.SetToolTip(btnLoadXsd, Consts.LoadFromXsdTooltip);
            toolTipButtons.SetToolTip(btnLoadXml, Consts.LoadFromXmlTooltip);
            toolTipButtons.SetToolTip(btnLoadFromClipboard, Consts.LoadFromClipboardTooltip);

            // In source mode the clipboard import is hidden, because it is only offered for the
            // destination model.
            if (Mode == ComponentMode.Source)
            {
                toolTipButtons.SetToolTip(btnLoadModel, Consts.LoadFromModelTooltipSource);
                toolTipButtons.SetToolTip(btnSaveModel, Consts.SaveModelTooltipSource);
                btnLoadFromClipboard.Visible = false;
            }
            else
            {
                toolTipButtons.SetToolTip(btnLoadModel, Consts.LoadFromModelTooltipDest);
                toolTipButtons.SetToolTip(btnSaveModel, Consts.SaveModelTooltipDest);
                btnLoadFromClipboard.Visible = true;
            }
        }

        private void SetupDataTypes()
        {
            // Each item is a CommonDataType. The cbDataType handler and the Validating handlers
            // cast SelectedItem back to that type to read its flags and its DataType.
            cbDataType.DataSource = CommonDataTypesProvider.GetDistinctByDataType(LocaleId);
            cbDataType.ValueMember = "DataType";
            cbDataType.DisplayMember = "DataType";
        }

        private void SetupNodeTypes()
        {
            // Binding the enum values makes SelectedItem a boxed enum value, which LoadNode
            // assigns directly from the wrapper.
            comboBoxNodeType.DataSource = Enum.GetValues(typeof(ElementWrapper.NodeType));
        }

        private void SetupSourceTypes()
        {
            // cbSourceType_SelectedIndexChanged switches on the boxed enum value that this binding
            // yields.
            cbSourceType.DataSource = Enum.GetValues(typeof(ElementWrapper.ModelSourceType));
        }

        /// <summary>
        /// Used for a model loaded through the Model setter. It walks the importer's Schema.Items.
        /// Schema loads go through LoadSchema(XmlSchema) instead, which takes a ready-made
        /// RootNode. The schema must produce at least one node, because Nodes[0] is read right
        /// away.
        /// </summary>
        private void ShowSchema()
        {
            treeView1.Nodes.Clear();
            ShowSchemaNodes(treeView1.Nodes, xsdSchemaImporter.Schema.Items);
            treeView1.SelectedNode = treeView1.Nodes[0];
            treeView1.ExpandAll();
            treeView1.TopNode = treeView1.Nodes[0];
        }

        /// <summary>
        /// Recursively maps schema objects to tree nodes. Complex elements with a compositor become
        /// container nodes: their attributes are added first, then their children. Simple-content
        /// elements become value nodes with attribute children. Complex types that have only
        /// attributes become containers of attribute nodes. Plain elements become value nodes.
        /// Array elements get an extra container node above their value node. Nested sequences and
        /// choices inside a sequence are flattened into the current level.
        /// </summary>
        private void ShowSchemaNodes(TreeNodeCollection treeNodes, XmlSchemaObjectCollection schemaObjects)
        {
            foreach (XmlSchemaObject schemaObject in schemaObjects)
            {
                var el = schemaObject as XmlSchemaElement;
                if (el != null)
                {
                    // Each of the three casts yields null unless the particle is of that
                    // compositor type. A type with no particle falls through to the simple-content
                    // and attribute-only branches.
                    if (el.SchemaType is XmlSchemaComplexType type)
                    {
                        var seq = type.Particle as XmlSchemaSequence;
                        var all = type.Particle as XmlSchemaAll;
                        var ch = type.Particle as XmlSchemaChoice;
                        if (seq != null || all != null || ch != null)
                        {
                            TreeNode complexNode;
                            // A top-level element passes an empty XPath, so it is matched to the
                            // input whose XPath property is the empty string. Array elements use
                            // their own XPath, and other elements never get an input.
                            if (el.Parent is XmlSchema)
                                complexNode = BuildRootTreeNode(treeNodes, el, string.Empty);
                            else if (el.IsArray())
                                complexNode = BuildRootTreeNode(treeNodes, el);
                            else
                                complexNode = BuildTreeNode(treeNodes, el);
                            // Attributes are added before child elements, so they appear first
                            // under the container.
                            ShowAttributeNodes(complexNode.Nodes, type.Attributes);
                            if (seq != null)
                                ShowSchemaNodes(complexNode.Nodes, seq.Items);
                            if (all != null)
                                ShowSchemaNodes(complexNode.Nodes, all.Items);
                            if (ch != null)
                                ShowSchemaNodes(complexNode.Nodes, ch.Items);
                        }
                        else if (type.ContentModel is XmlSchemaSimpleContent content && content.Content is XmlSchemaSimpleContentExtension extension)
                        {
                            // An array of simple-content elements gets a container node (with an
                            // input, if one matches), and the value node goes beneath it.
                            if (el.IsArray())
                            {
                                var paretn = BuildRootTreeNode(treeNodes, el);
                                var simpleNode = BuildValueNode(paretn.Nodes, el);
                                ShowAttributeNodes(simpleNode.Nodes, extension.Attributes);
                            }
                            else
                            {
                                var simpleNode = BuildValueNode(treeNodes, el);
                                ShowAttributeNodes(simpleNode.Nodes, extension.Attributes);
                            }
                        }
                        else if (type.Attributes.Count > 0)
                        {
                            // A complex type with neither a compositor nor simple content still
                            // shows up if it carries attributes.
                            var node = BuildTreeNode(treeNodes, el);
                            ShowAttributeNodes(node.Nodes, type.Attributes);
                        }
                    }
                    else
                    {
                        // Elements that only reference a type have no inline SchemaType and pass
                        // straight through. An inline simple type is kept only when it is a
                        // restriction, and the `continue` skips other inline simple types.
                        if (el.SchemaType != null)
                        {
                            if (!(el.SchemaType is XmlSchemaSimpleType st && st.Content is XmlSchemaSimpleTypeRestriction))
                                continue;
                        }
                        if (el.IsArray())
                        {
                            var parent = BuildRootTreeNode(treeNodes, el);
                            BuildValueNode(parent.Nodes, el);
                        }
                        else
                            BuildValueNode(treeNodes, el);
                    }
                }
                else
                {
                    // Only sequences and choices whose parent is a sequence are flattened. Any
                    // other non-element object at this level adds nothing.
                    if (schemaObject is XmlSchemaSequence seq && schemaObject.Parent is XmlSchemaSequence)
                        ShowSchemaNodes(treeNodes, seq.Items);
                    else if (schemaObject is XmlSchemaChoice ch && schemaObject.Parent is XmlSchemaSequence)
                        ShowSchemaNodes(treeNodes, ch.Items);
                }
            }
        }

        /// <summary>
        /// Expects every item to be an XmlSchemaAttribute; the direct cast throws
        /// InvalidCastException for anything else.
        /// </summary>
        private void ShowAttributeNodes(TreeNodeCollection treeNodes, XmlSchemaObjectCollection schemaObjects)
        {
            foreach (XmlSchemaObject schemaObject in schemaObjects)
            {
                var a = (XmlSchemaAttribute)schemaObject;
                BuildValueNode(treeNodes, a);
            }
        }

        /// <summary>
        /// Creates tree nodes corresponding XmlSchemaElements and handles their values
        /// </summary>
        /// <param name="treeNodes"></param>
        /// <param name="element"></param>
        private TreeNode BuildRootTreeNode (TreeNodeCollection treeNodes, XmlSchemaElement element, string xPath = null)
        {
            // Null means "derive the XPath from the element". An empty string is a real value that
            // selects the root input.
            string currentXPath = xPath == null ? element.GetXPath() : xPath;

            // look for current xPath in List<XmlInputOutput>
            var loadedInput = FindInputString(currentXPath);
            // With no matching input, the node is built the same way as any other complex element,
            // with no model behind it.
            if (loadedInput == null)
            {
                // treat that element as complex type, new situation
                return BuildTreeNode(treeNodes, element);
            }
            else
            {
                // The wrapper carries the found input, so later lookups such as GetComplexNode
                // recognise this node as owning columns.
                TreeNode node = new TreeNode
                {
                    Tag = new ElementWrapper (element, loadedInput, ElementWrapper.NodeType.InputElement),
                    Text = element.Name,
                    ImageKey = XsdSchemaImporter.GetImageKey(ElementWrapper.NodeType.InputElement)
                };

                // Giving the selected image the same key keeps the node's icon when it is
                // selected, instead of the tree's default selected icon.
                node.SelectedImageKey = node.ImageKey;
                treeNodes.Add(node);
                return node;
            }
        }

        /// <summary>
        /// Creates node corresponding XmlSchemaElement complexType
        /// </summary>
        /// <param name="treeNodes"></param>
        /// <param name="element"></param>
        private static TreeNode BuildTreeNode(TreeNodeCollection treeNodes, XmlSchemaElement element)
        {
            // The wrapper gets no model object, so DisplayCurrentType hides the value group for
            // this node.
            TreeNode complexNode = new TreeNode
            {
                Tag = new ElementWrapper(element, null, ElementWrapper.NodeType.ComplexElement),
                Text = XmlExtensions.GetName(element),
                ImageKey = XsdSchemaImporter.GetImageKey(ElementWrapper.NodeType.ComplexElement)
            };

            complexNode.SelectedImageKey = complexNode.ImageKey;
            treeNodes.Add(complexNode);

            return complexNode;
        }

        /// <summary>
        /// Creates node corresponding XmlSchemaAttribute or XmlSchemaElement and handles their values
        /// </summary>
        /// <param name="treeNodes"></param>
        /// <param name="element"></param>
        private TreeNode BuildValueNode(TreeNodeCollection treeNodes, XmlSchemaObject element)
        {
            // A column bound to this XPath takes priority. Only when no column exists must a value
            // binding exist. FindVariable uses Single, so a missing binding, or more than one,
            // throws.
            object value = FindColumnString(element);
            if (value == null)
            {
                var variable = FindVariable(element);
                value = variable;

                // FindStringExact returns -1 for a name not in the combo, so a variable name not
                // among the host's variables is cleared. If the combo was never filled, every
                // variable name is cleared.
                if (variable.IsVariable && cbVariables.FindStringExact(variable.Value) < 0)
                    variable.Value = null;
            }

            TreeNode elementNode = new TreeNode();
            // The default only matters if the object is neither an element nor an attribute.
            ElementWrapper.NodeType type = ElementWrapper.NodeType.SimpleElement;
            if (element is XmlSchemaElement el)
            {
                elementNode.Text = el.Name;
                type = ElementWrapper.NodeType.SimpleElement;
            }
            else if (element is XmlSchemaAttribute a)
            {
                elementNode.Text = XmlExtensions.GetName(a);
                type = ElementWrapper.NodeType.Attribute;
            }

            elementNode.Tag = new ElementWrapper (element, value, type);
            elementNode.ImageKey = XsdSchemaImporter.GetImageKey (type);
            elementNode.SelectedImageKey = elementNode.ImageKey;
            treeNodes.Add(elementNode);

            return elementNode;
        }

        /// <summary>
        /// Gets list loaded values
        /// </summary>
        /// <param name="xPath"></param>
        private XmlInputOutput FindInputString(string xPath)
        {
            // Matches the input whose XPath property equals the given path. SingleOrDefault throws
            // if two inputs match, or if one input has two matching XPath properties.
            return xsdSchemaImporter.Inputs.SingleOrDefault(i => i.Properties.SingleOrDefault(p => p.Name == SsisConsts.ProprtyXpath && (string)p.Value == xPath) != null);
        }

        /// <summary>
        /// Gets list loaded values
        /// </summary>
        /// <param name="schemaObject"></param>
        private RefreshColumn FindColumnString(XmlSchemaObject schemaObject)
        {
            // Searches the columns of every input for one whose OutputPathName property equals
            // this object's XPath. The result is null when none matches, and the call throws when
            // more than one column matches, whether in one input or across inputs.
            string xPath = schemaObject.GetXPath();

            return xsdSchemaImporter.Inputs.Select(i =>
                i.Columns.SingleOrDefault(c => c.Properties.Any(p => p.Name == SsisConsts.OutputPathName && (string)p.Value == xPath)))
                .Where(e => e != null).SingleOrDefault();
        }

        /// <summary>
        /// Gets selected XSD node value binding
        /// </summary>
        /// <param name="schemaObject"></param>
        private XmlDestination.ValueBinding FindVariable(XmlSchemaObject schemaObject)
        {
            // Single requires exactly one binding per XPath; zero or several throw
            // InvalidOperationException.
            string xPath = schemaObject.GetXPath();

            return xsdSchemaImporter.ValueBindings.Single(b => b.XPath == xPath);
        }

        /// <summary>
        /// Loads XML Schema file
        /// </summary>
        /// <param name="xsdSchemaFile">XSD file</param>
        /// <param name="filePath">File path</param>
        private bool LoadSchema(XmlSchema xsdSchemaFile, string filePath = "")
        {
            // On failure the existing tree is left as it was. On success the importer has built
            // RootNode, and BeginUpdate/EndUpdate batch the redraw while it replaces the tree.
            // Selecting the root fires AfterSelect, which loads its panel.
            if (xsdSchemaImporter.ImportXsdSchema(xsdSchemaFile, filePath))
            {
                treeView1.BeginUpdate();

                treeView1.Nodes.Clear();
                treeView1.Nodes.Add(xsdSchemaImporter.RootNode);
                treeView1.SelectedNode = treeView1.Nodes[0];
                treeView1.ExpandAll();
                treeView1.TopNode = treeView1.Nodes[0];

                treeView1.EndUpdate();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds complex type element
        /// </summary>
        /// <param name="treeNode"></param>
        /// <returns></returns>
        private static TreeNode GetComplexNode(TreeNode treeNode)
        {
            // Starts at the node itself, so an input node returns itself. Otherwise the walk
            // climbs until it finds a wrapper modelling an input. For example, an attribute under
            // an element under an input root returns the root. It returns null when no ancestor
            // owns an input.
            for (var node = treeNode; node != null; node = node.Parent)
            {
                if (node.GetElementWrapper()?.ModelType == ElementWrapper.ModelElementType.Input)
                    return node;
            }

            return null;
        }

        /// <summary>
        /// Finds root node
        /// </summary>
        /// <param name="treeNode"></param>
        /// <returns></returns>
        private static TreeNode GetRootNode(TreeNode treeNode)
        {
            // Returns the topmost ancestor, or the node itself when it has no parent.
            for (var node = treeNode; node != null; node = node.Parent)
            {
                if (node.Parent == null)
                    return node;
            }

            return null;
        }

        /// <summary>
        /// Gets all attributes under complex node
        /// </summary>
        /// <param name="complexNode"></param>
        /// <returns></returns>
        private static List<RefreshColumn> GetAttributeColumns(TreeNode complexNode)
        {
            var el = complexNode;
            // Keeps only the column nodes whose nearest input ancestor is this node. Columns that
            // belong to a nested input further down are left out. The result follows tree order.
            return complexNode.GetAllNodes(ElementWrapper.ModelElementType.Column).Where(n => GetComplexNode(n) == el)
                .Select(n => n.GetElementWrapper().Column).ToList();
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            LoadNode(e.Node);
        }

        /// <summary>
        /// Nodes without an ElementWrapper tag are ignored. The initializing flag brackets all
        /// control updates, so the combo and text box handlers fired by these assignments do not
        /// write back into the model.
        /// </summary>
        private void LoadNode(TreeNode node)
        {
            var wrapper = node.GetElementWrapper();
            if (wrapper == null)
                return;

            initializing = true;

            textBoxElementName.Text = node.Text;
            if (wrapper.Type == ElementWrapper.NodeType.SimpleElement || wrapper.Type == ElementWrapper.NodeType.Attribute)
            {
                // The XML type name is looked up in the fixed type list. A name not in that list
                // gives -1, which clears the selection.
                System.Xml.XmlQualifiedName name = xsdSchemaImporter.GetXmlTypeName(wrapper.XmlSchemaObject);
                int id = cbXmlType.FindStringExact(name.Name);
                cbXmlType.SelectedIndex = id;
            }
            else
            {
                cbXmlType.SelectedIndex = -1;
            }

            comboBoxNodeType.SelectedItem = wrapper.Type;

            DisplayCurrentType(wrapper);

            initializing = false;
        }

        private void DisplayCurrentType(ElementWrapper wrapper)
        {
            // Source mode shows only the text summary; the editable panels are not touched.
            if (Mode == ComponentMode.Source)
            {
                tbColumnName.Text = PrintXml(wrapper);
                return;
            }

            var modelType = wrapper.ModelType;
            switch (modelType)
            {
                // Column-bound node: shows the name, data type and the four size fields. Each
                // field is enabled only when the data type uses it.
                case ElementWrapper.ModelElementType.Column:
                    grpElementValue.Visible = true;

                    panelDataSource.Visible = true;
                    panelVariable.Visible = false;
                    panelDataType.Visible = false;

                    cbSourceType.SelectedItem = wrapper.SourceType;

                    var column = wrapper.Column;
                    var dataType = CommonDataTypesProvider.GetByDataType(wrapper.Column.DataType, LocaleId);
                    cbDataType.SelectedItem = dataType;
                    textBoxColumnName.Text = wrapper.Column.Name;
                    tbCodePage.Enabled = dataType.HasCodePage;
                    // Fields the data type does not use are shown empty rather than as the
                    // column's stored value.
                    tbCodePage.Text = dataType.HasCodePage ? column.CodePage.ToString() : string.Empty;
                    tbLength.Enabled = dataType.HasLength;
                    tbLength.Text = dataType.HasLength ? column.Length.ToString() : string.Empty;
                    tbPrecision.Enabled = dataType.HasPrecision;
                    tbPrecision.Text = dataType.HasPrecision ? column.Precision.ToString() : string.Empty;
                    tbScale.Enabled = dataType.HasScale;
                    tbScale.Text = dataType.HasScale ? column.Scale.ToString() : string.Empty;
                    break;
                // Bound to a value: a variable shows the variable combo, and a constant shows the
                // free-text box.
                case ElementWrapper.ModelElementType.ValueBinding:
                    grpElementValue.Visible = true;

                    panelDataSource.Visible = false;

                    cbSourceType.SelectedItem = wrapper.SourceType;

                    string val = wrapper.ValueBinding.Value;

                    if (wrapper.SourceType == ElementWrapper.ModelSourceType.Variable)
                    {
                        panelVariable.Visible = true;
                        panelDataType.Visible = false;
                        // A null or unknown name gives -1, so no variable is shown as selected.
                        cbVariables.SelectedIndex = cbVariables.FindStringExact(val);
                    }
                    else
                    {
                        panelVariable.Visible = false;
                        panelDataType.Visible = true;
                        textBoxValue.Text = val;
                    }
                    break;
                // Complex and input nodes carry no value, so the whole value group is hidden.
                default:
                    grpElementValue.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Builds one indented key="value" line per property. Column sizes that are zero or less
        /// are left out. For example, CodePage 0 with Length 50 prints only the Length line among
        /// the size fields. The name comes from the selected tree node, so it assumes the wrapper
        /// belongs to that node.
        /// </summary>
        private string PrintXml(ElementWrapper wrapper)
        {
            StringBuilder xmlStr = new StringBuilder();
            String spaces = new string(' ', 2);

            xmlStr.Append(Environment.NewLine);
            xmlStr.Append(spaces + "Name=\"" + treeView1.SelectedNode.Text + "\"" + Environment.NewLine);
            xmlStr.Append(spaces + "NodeType=\"" + GetNodeType(wrapper) + "\"" + Environment.NewLine);

            if (wrapper.ModelType == ElementWrapper.ModelElementType.Column)
            {
                xmlStr.Append(spaces + "DataType=\"" + wrapper.Column.DataType + "\"" + Environment.NewLine);

                if (wrapper.Column.CodePage > 0)
                    xmlStr.Append(spaces + "CodePage=\"" + wrapper.Column.CodePage + "\"" + Environment.NewLine);

                if (wrapper.Column.Length > 0)
                    xmlStr.Append(spaces + "Length=\"" + wrapper.Column.Length + "\"" + Environment.NewLine);

                if (wrapper.Column.Precision > 0)
                    xmlStr.Append(spaces + "Precision=\"" + wrapper.Column.Precision + "\"" + Environment.NewLine);

                // Scale is the last possible line and gets no trailing newline.
                if (wrapper.Column.Scale > 0)
                    xmlStr.Append(spaces + "Scale=\"" + wrapper.Column.Scale + "\"");
            }

            return xmlStr.ToString();
        }

        /// <summary>
        /// Appends ":Mixed" for elements whose inline complex type allows mixed content, e.g.
        /// "ComplexElement:Mixed".
        /// </summary>
        private string GetNodeType(ElementWrapper wrapper)
        {
            string type = wrapper.Type.ToString();
            if (wrapper.XmlSchemaObject is XmlSchemaElement el)
                if (el.SchemaType is XmlSchemaComplexType cmpl && cmpl.IsMixed)
                    type += ":Mixed";
            return type;
        }

        /// <summary>
        /// Every text change re-syncs the selected column from the panel, except during LoadNode.
        /// </summary>
        private void tbLength_TextChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;

            CalcErrorDescription();
        }

        /// <summary>
        /// Same re-sync as the length box.
        /// </summary>
        private void tbScale_TextChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;

            CalcErrorDescription();
        }

        /// <summary>
        /// Copies the current panel values into the column of the selected node. It assumes a node
        /// is selected and that its wrapper carries a column, which holds while the column panel is
        /// the one shown.
        /// </summary>
        private void CalcErrorDescription()
        {
            this.FillErrDesc(treeView1.SelectedNode.GetElementWrapper());
        }

        /// <summary>
        /// Overwrites the column's name, type and sizes from the controls. Sizes the chosen type
        /// does not use are set to 0, and text that does not parse also becomes 0 through ToInt;
        /// for example, Length "abc" is stored as 0.
        /// </summary>
        private void FillErrDesc(ElementWrapper wrapper)
        {
            var column = wrapper.Column;

            var cmbCurrentDataType = cbDataType.SelectedItem as CommonDataType;
            column.Name = textBoxColumnName.Text;
            column.DataType = cmbCurrentDataType.DataType;
            column.CodePage = cmbCurrentDataType.HasCodePage ? ToInt(tbCodePage) : 0;
            column.Length = cmbCurrentDataType.HasLength ? ToInt(tbLength) : 0;
            column.Precision = cmbCurrentDataType.HasPrecision ? ToInt(tbPrecision) : 0;
            column.Scale = cmbCurrentDataType.HasScale ? ToInt(tbScale) : 0;
        }
        
        /// <summary>
        /// Setting Cancel keeps focus in the box until its text is valid. The value must parse as
        /// an integer and be a code page that CodePagesDictionary can name.
        /// </summary>
        private void tbCodePage_Validating(object sender, CancelEventArgs e)
        {
            int intVal;
            if (!int.TryParse((sender as TextBox).Text, out intVal))
            {
                e.Cancel = true;
                MessageBox.Show(Res.XmlDestination.NumericRequired, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // An empty or whitespace name from the dictionary is taken to mean the number is
                // not a known code page.
                var codepage = new CodePagesDictionary();
                if (string.IsNullOrWhiteSpace(codepage.GetNameByCodePage(intVal)))
                {
                    e.Cancel = true;
                    MessageBox.Show(Res.XmlDestination.InvalidCodePage, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Bounds come from ControlUtils for the selected data type and are inclusive, so a value
        /// equal to either bound passes.
        /// </summary>
        private void tbLength_Validating(object sender, CancelEventArgs e)
        {
            int intVal;
            if (!int.TryParse((sender as TextBox).Text, out intVal))
            {
                e.Cancel = true;
                MessageBox.Show(Res.XmlDestination.NumericRequired, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                var item = cbDataType.SelectedItem as CommonDataType;

                int minLength = ControlUtils.GetMinimalLength(item.DataType);
                int maxLength = ControlUtils.GetMaximalLength(item.DataType);

                if (intVal < minLength || intVal > maxLength)
                {
                    e.Cancel = true;
                    MessageBox.Show(string.Format(Res.XmlDestination.InvalidLength_2P, minLength, maxLength),
                    Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Same pattern as the length check, using the precision bounds for the selected data type.
        /// </summary>
        private void tbPrecision_Validating(object sender, CancelEventArgs e)
        {
            int intVal;
            if (!int.TryParse((sender as TextBox).Text, out intVal))
            {
                e.Cancel = true;
                MessageBox.Show(Res.XmlDestination.NumericRequired, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                var item = cbDataType.SelectedItem as CommonDataType;

                int minPrecision = ControlUtils.GetMinimalPrecision(item.DataType);
                int maxPrecision = ControlUtils.GetMaximalPrecision(item.DataType);

                if (intVal < minPrecision || intVal > maxPrecision)
                {
                    e.Cancel = true;
                    MessageBox.Show(string.Format(Res.XmlDestination.InvalidPrecision_2P, minPrecision, maxPrecision),
                    Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

        }

        /// <summary>
        /// Same pattern again, using the scale bounds for the selected data type.
        /// </summary>
        private void tbScale_Validating(object sender, CancelEventArgs e)
        {
            int intVal;
            if (!int.TryParse((sender as TextBox).Text, out intVal))
            {
                e.Cancel = true;
                MessageBox.Show(Res.XmlDestination.NumericRequired, Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                var item = cbDataType.SelectedItem as CommonDataType;

                int minScale = ControlUtils.GetMinimalScale(item.DataType);
                int maxScale = ControlUtils.GetMaximalScale(item.DataType);
                if (intVal < minScale || intVal > maxScale)
                {
                    e.Cancel = true;
                    MessageBox.Show(string.Format(Res.XmlDestination.InvalidScale_2P, minScale, maxScale),
                    Res.XmlDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

        }

        /// <summary>
        /// Opens an XSD file through the file dialog and imports it.
        /// </summary>
        private void btnLoadXsd_Click(object sender, EventArgs e)
        {
            LoadSchemaFromXSD(SchemaFileType.Xsd, Consts.XsdFileFilter);
        }

        /// <summary>
        /// The XML file is not used directly; a schema is inferred from it.
        /// </summary>
        private void btnLoadXml_Click(object sender, EventArgs e)
        {
            LoadSchemaFromXSD(SchemaFileType.Xml, Consts.XmlFileFilter);
        }

        /// <summary>
        /// Both model kinds go through the Xdm case, which loads the file text into Model; only the
        /// file filter differs by mode.
        /// </summary>
        private void btnLoadModel_Click(object sender, EventArgs e)
        {
            string filter = Mode == ComponentMode.Source ? Consts.XsmFileFilter : Consts.XdmFileFilter;
            LoadSchemaFromXSD(SchemaFileType.Xdm, filter);
        }

        /// <summary>
        /// Saves the current Model text to a file the user picks.
        /// </summary>
        private void btnSaveModel_Click(object sender, EventArgs e)
        {
            SaveModel();
        }

        /// <summary>
        /// Handles all three file kinds despite its name. TriggerValidation is raised even when the
        /// dialog is cancelled or the load fails.
        /// </summary>
        private void LoadSchemaFromXSD(SchemaFileType fileType, string filter)
        {
            var openFileDialog = new OpenFileDialog { Filter = filter };

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                switch (fileType)
                {
                    case SchemaFileType.Xml:
                        LoadSchemaFromXMLSourceFileName(openFileDialog.FileName, string.Empty);
                        break;
                    case SchemaFileType.Xsd:
                        ReadAndLoadSchema(openFileDialog.FileName);
                        break;
                    case SchemaFileType.Xdm:
                        // Assigning Model rebuilds the tree through ShowSchema.
                        Model = File.ReadAllText(openFileDialog.FileName);
                        break;
                }
            }

            TriggerValidation?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Infers an XSD from XML with XmlSchemaInference. Reading or inference errors are shown,
        /// and the method stops without touching the tree. Inference that yields more than one
        /// schema is rejected, which XmlSchemaInference does when the XML uses several namespaces.
        /// </summary>
        private void LoadSchemaFromXMLSourceFileName(string schemaSourceFilePath, string schemaText)
        {
            XmlSchemaSet xsdSchemaSet;
            using (var xmlReader = GetXmlReader(schemaSourceFilePath, schemaText))
            {
                var xsdSchema = new XmlSchemaInference();
                try
                {
                    xsdSchemaSet = xsdSchema.InferSchema(xmlReader);
                }
                catch (Exception exc)
                {
                    UtilsUI.ShowException(exc);
                    return;
                }
            }

            var schemas = xsdSchemaSet.Schemas();
            if (schemas.Count > 1)
            {
                MessageBox.Show(Res.XmlDestination.XMLMoreThanOneSchema, Res.XmlDestination.DisplayName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }

            // Schemas() returns an ICollection with no indexer, so the single schema is taken
            // through its enumerator.
            var sequenceEnumerator = schemas.GetEnumerator();
            sequenceEnumerator.MoveNext();

            // load schema
            XmlSchema xsdSchemaFile = sequenceEnumerator.Current as XmlSchema;

            // The source file's directory is passed as a base path for the import. XML given as
            // text has no directory, so an empty string is passed.
            if (!LoadSchema(xsdSchemaFile, schemaSourceFilePath != string.Empty ? Path.GetDirectoryName(schemaSourceFilePath) : string.Empty))
            {
                // On import failure the inferred schema text is shown, so the user can see what
                // was produced. Backslashes are replaced with forward slashes.
                InformationBox.Show(String.Format(Res.XmlDestination.XMLResultingWrongXSD_1P, XsdSchemaImporter.ConvertSchemaToString(xsdSchemaFile)).Replace(@"\", @"/"),
                        Res.XmlDestination.DisplayName,
                        InformationBoxIcon.Error);
            }
        }
        
        /// <summary>
        /// Non-empty text takes priority over the path. CloseInput makes disposing the reader also
        /// dispose the StringReader.
        /// </summary>
        private XmlReader GetXmlReader(string schemaSourceFilePath, string xmlText)
        {
            if (xmlText != string.Empty)
            {
                return XmlReader.Create(new StringReader(xmlText), new XmlReaderSettings { CloseInput = true });
            }
            return XmlReader.Create(schemaSourceFilePath);            
        }

        /// <summary>
        /// A null schema means the read failed and the error has already been shown.
        /// </summary>
        private void ReadAndLoadSchema(string schemaSourceFilePath)
        {
            var xsdSchemaFile = _ReadSchema(schemaSourceFilePath);
            if (xsdSchemaFile != null)
                LoadSchema(xsdSchemaFile, Path.GetDirectoryName(schemaSourceFilePath));
        }

        /// <summary>
        /// Wraps the importer's read so any exception is shown to the user and turned into a null
        /// result.
        /// </summary>
        public XmlSchema _ReadSchema(string fullFileName)
        {
            XmlSchema xsd;
            try
            {
                xsd = xsdSchemaImporter.ReadSchema(fullFileName);
            }
            catch (Exception exc)
            {
                UtilsUI.ShowException(exc);
                return null;
            }

            return xsd;
        }

        /// <summary>
        /// If the user cancels the chooser, SelectedElementName keeps whatever value it had.
        /// </summary>
        private void xsi_SelectElement(object sender, SelectElementEventArgs e)
        {
            using (var elementChooserForm = new ElementChooserForm(e.ElementNames))
            {
                // show the own top level child selection dialog
                if (elementChooserForm.ShowDialog() == DialogResult.OK)
                {
                    e.SelectedElementName = elementChooserForm.ElementName;
                }
            }
        }
        
        /// <summary>
        /// Checks that the text is valid, extracts its nodes, picks or builds a root node, converts
        /// it to XSD and loads it. It then copies the converted column metadata into the matching
        /// columns. It returns true only when every step succeeds; the clipboard handler raises
        /// TriggerValidation only on true.
        /// </summary>
        private bool LoadMetadataFromComponentSchema(string sXMLSchemaSrc)
        {
            XmlFileHelper m_helper = new XmlFileHelper(null);
            string msg;
            if (!m_helper.IsSchemaValid(sXMLSchemaSrc, out msg))
            {
                // Backslashes in the message are shown as forward slashes.
                InformationBox.Show(msg.Replace(@"\", @"/"), Res.XmlDestination.ImportGenericSchemaTitle, InformationBoxIcon.Error);
                return false;
            }
    
            var nodes = m_helper.ExtractSchemaNodes(sXMLSchemaSrc);
            SchemaNode schemaXML = GetSchemaNode(nodes);
            if (schemaXML == null)
                return false;

            ComponentSchemaToXsd componentToXsd = new ComponentSchemaToXsd();
            if (!LoadSchema(componentToXsd.Convert(schemaXML), string.Empty))
                return false;
            
            // Loading fills the columns with the types the importer chose. This step overwrites
            // them with the types carried by the component metadata.
            UpdateMetadataFromComponentSchema(componentToXsd.MetadataByXPath);

            // LoadSchema already selected and loaded the root before the metadata update, so the
            // selected node is reloaded to show the updated types.
            if (treeView1.SelectedNode != null)
                LoadNode(treeView1.SelectedNode);

            return true;
        }

        /// <summary>
        /// A single node that has fields is used as the root as-is. Otherwise the user is asked for
        /// a root name, with "root" as the default, and all nodes become its fields. InputBox
        /// returns an empty string on Cancel, which ends in the empty-name message and a null
        /// result.
        /// </summary>
        private SchemaNode GetSchemaNode(List<SchemaNode> schemaNodes)
        {
            SchemaNode schemaNode = null;

            if (schemaNodes.Count == 1 && schemaNodes[0].fields != null)
            {
                schemaNode = schemaNodes[0];
            }
            else
            {
                schemaNode = new SchemaNode();

                schemaNode.name = Interaction.InputBox(Res.XmlDestination.ImportGenericSchemaRootPrompt, Res.XmlDestination.ImportGenericSchemaTitle, "root", -1, -1);

                schemaNode.fields = schemaNodes;
            }

            try
            {
                // A null or whitespace name, including a cancelled prompt, is rejected before the
                // XML name check.
                if (string.IsNullOrWhiteSpace(schemaNode.name))
                {
                    MessageBox.Show(Res.XmlDestination.RootElementEmptyName, Res.XmlDestination.ImportGenericSchemaTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }

                // validate name
                XmlConvert.VerifyName(schemaNode.name);
            }
            catch (Exception exc)
            {
                // XmlConvert.VerifyName throws for names that are not valid XML names, such as
                // "1abc" or "a b", and that message is shown here.
                MessageBox.Show(string.Format(Res.XmlDestination.ImportGenericSchemaInvalidRootName_2P, schemaNode.name, exc.Message), 
                    Res.XmlDestination.ImportGenericSchemaTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                
                return null;
            }

            return schemaNode;
        }

        /// <summary>
        /// Each column must have exactly one OutputPathName property, because Single throws
        /// otherwise. Columns whose path has an entry in the dictionary get their data type and
        /// sizes overwritten; their names are left as they are.
        /// </summary>
        private void UpdateMetadataFromComponentSchema(Dictionary<string, RefreshColumn> metadataByInputPath)
        {
            foreach (var input in xsdSchemaImporter.Inputs)
            {
                foreach (var column in input.Columns)
                {
                    string xpath = column.Properties.Single(p => p.Name == SsisConsts.OutputPathName).Value as string;

                    RefreshColumn refreshColumn;
                    if (!string.IsNullOrWhiteSpace(xpath) && metadataByInputPath.TryGetValue(xpath, out refreshColumn))
                    {
                        column.DataType = refreshColumn.DataType;
                        column.Length = refreshColumn.Length;
                        column.Precision = refreshColumn.Precision;
                        column.Scale = refreshColumn.Scale;
                        column.CodePage = refreshColumn.CodePage;
                    }
                }
            }
        }

        /// <summary>
        /// The filter follows the mode. A cancelled dialog writes nothing.
        /// </summary>
        private void SaveModel()
        {
            using (var saveFileDialog = new SaveFileDialog
            {
                Filter = Mode == ComponentMode.Source ? Consts.XsmFileFilter : Consts.XdmFileFilter
            })
            {

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    File.WriteAllText(saveFileDialog.FileName, Model);
                }
            }
        }

        /// <summary>
        /// Switches the selected node between column, variable and constant binding. Each switch
        /// replaces the node's tag with a new wrapper and updates the importer's lists. The node is
        /// then reloaded, and validation is requested.
        /// </summary>
        private void cbSourceType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;

            if (treeView1.SelectedNode == null)
                return;

            var node = treeView1.SelectedNode;
            var wrapper = node.GetElementWrapper ();
            switch (cbSourceType.SelectedItem)
            {
                // The node's binding is removed and a column is created. If no ancestor owns an
                // input, an input is created for the root element, inserted at index 0, and the
                // root node is turned into an input node.
                case ElementWrapper.ModelSourceType.Column:
                    xsdSchemaImporter.ValueBindings.Remove(wrapper.ValueBinding);

                    var column = xsdSchemaImporter.CreateColumn(wrapper.XmlSchemaObject);

                    node.Tag = new ElementWrapper(wrapper.XmlSchemaObject, column, ElementWrapper.NodeType.SimpleElement); 

                    var parent = GetComplexNode(node);
                    if (parent == null)
                    {
                        parent = GetRootNode(node);

                        XmlSchemaElement parentElement = (parent.Tag as ElementWrapper).XmlSchemaObject as XmlSchemaElement;
                        XmlInputOutput input = xsdSchemaImporter.CreateInput(parentElement, true);
                        xsdSchemaImporter.Inputs.Insert(0, input);
                        xsdSchemaImporter.SetupInputNode(parentElement, input, parent);
                    }
                    
                    // The input's column list is rebuilt from the tree instead of appended to.
                    // This keeps the columns in tree order and picks up the new column, because
                    // the node's tag was replaced above.
                    parent.GetElementWrapper().Input.Columns = GetAttributeColumns(parent);
                    break;
                case ElementWrapper.ModelSourceType.Variable:
                case ElementWrapper.ModelSourceType.Constant:
                    // When leaving column binding, the column is removed from its owning input. If
                    // that input belongs to the root, is now empty, and other inputs remain, it is
                    // dropped from index 0, where the Column case inserts it, and the root becomes
                    // a plain complex node again.
                    if (wrapper.SourceType == ElementWrapper.ModelSourceType.Column)
                    {
                        var tplParent = GetComplexNode(node);
                        ElementWrapper parentWrapper = (tplParent.Tag as ElementWrapper);
                        XmlInputOutput input = parentWrapper.Input;
                        input.Columns.Remove(wrapper.Column);

                        // remove empty input
                        if (tplParent.Parent == null && xsdSchemaImporter.Inputs.Count > 1 && input.Columns.Count == 0)
                        {
                            xsdSchemaImporter.Inputs.RemoveAt(0);
                            XsdSchemaImporter.SetupComplexNode((parentWrapper.XmlSchemaObject as XmlSchemaElement), tplParent);
                        }
                    }
                    else
                    {
                        xsdSchemaImporter.ValueBindings.Remove(wrapper.ValueBinding);
                    }

                    // IsVariable is true only for Variable. Value is left unset, so a new variable
                    // binding shows up in NotSelectedVarsPaths until a variable is chosen.
                    var valueBinding = new XmlDestination.ValueBinding { XPath = wrapper.XmlSchemaObject.GetXPath(), IsVariable = (ElementWrapper.ModelSourceType)cbSourceType.SelectedItem == ElementWrapper.ModelSourceType.Variable };

                    node.Tag = new ElementWrapper (wrapper.XmlSchemaObject, valueBinding, ElementWrapper.NodeType.SimpleElement);
                    
                    xsdSchemaImporter.ValueBindings.Add(valueBinding);
                    break;
            }

            // Reloading shows the panel that matches the new source type. LoadNode sets
            // cbSourceType again, but the initializing flag stops that from re-entering this
            // handler.
            LoadNode(node);

            TriggerValidation?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Writes the chosen variable name into the selected node's value binding. The two fixed
        /// entries mean "create a new variable" and "no variable"; both are turned into a real name
        /// or into no selection.
        /// </summary>
        private void cbVariables_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;

            if (treeView1.SelectedNode == null)
                return;

            XmlDestination.ValueBinding value = treeView1.SelectedNode.GetElementWrapper().ValueBinding;
            if (cbVariables.SelectedIndex == -1)
            {
                value.Value = null;
            }
            else
            {
                string selected = cbVariables.SelectedItem.ToString();
                // The suggested name is the element or attribute name, with "variable" as the
                // fallback. After the host creates the variable, the combo is refilled so the new
                // qualified name can be selected.
                if (selected == Res.Common.NEW_VARIABLE)
                {
                    var name = "variable";
                    XmlSchemaObject schemaObject = treeView1.SelectedNode.GetElementWrapper().XmlSchemaObject;
                    if (schemaObject is XmlSchemaElement el)
                        name = el.Name;
                    if (schemaObject is XmlSchemaAttribute a)
                        name = a.Name;

                    var newVariable = CreateNewVariableFunc(name);
                    if (newVariable != null)
                    {
                        InitializeVariablesCombo();

                        cbVariables.SelectedItem = newVariable.QualifiedName;
                        value.Value = newVariable.QualifiedName;
                    }
                    else
                    {
                        // A null result from the host is treated as cancelled: the selection and
                        // the binding are both cleared.
                        cbVariables.SelectedIndex = -1;
                        value.Value = null;
                    }
                }
                else if (selected == Res.Common.EmptyVariable)
                {
                    // The empty entry stands for no variable, so it is shown as no selection and
                    // stored as null.
                    cbVariables.SelectedIndex = -1;
                    value.Value = null;
                }
                else
                {
                    value.Value = selected;
                }
            }

            TriggerValidation?.Invoke(this, EventArgs.Empty);
        }

        #region IDisposable methods

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // The container holds the image list and tooltip created in InitializeComponent.
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        /// <summary>
        /// Returns 0 for any text that is not an integer, e.g. "12" gives 12, while "" and "1.5"
        /// give 0.
        /// </summary>
        internal static int ToInt(TextBox tb)
        {
            int nVal;

            if (int.TryParse(tb.Text, out nVal))
                return nVal;

            return 0;
        }

        /// <summary>
        /// Xdm stands for both model file kinds: btnLoadModel passes it with either the XDM or the
        /// XSM filter.
        /// </summary>
        internal enum SchemaFileType
        {
            Xml,
            Xsd,
            Xdm,
        }

        /// <summary>
        /// An immutable pair of a name and a schema object. ToString returns the name, so list
        /// controls display items by name.
        /// </summary>
        private sealed class GlobalElementType
        {
            public GlobalElementType(string name, XmlSchemaObject type)
            {
                this.name = name;
                this.type = type;
            }

            public override string ToString()
            {
                return Name;
            }

            private readonly string name;

            public string Name
            {
                get { return name; }
            }

            private readonly XmlSchemaObject type;

            public XmlSchemaObject Type
            {
                get { return type; }
            }
        }

        /// <summary>
        /// Inside this class, the name Consts resolves to this nested class, so the namespace-level
        /// Consts is reached through the SsisConsts alias.
        /// </summary>
        private sealed class Consts 
        {
            public const string LoadFromXsdTooltip = "Load from XSD Schema";
            public const string LoadFromXmlTooltip = "Load from XML sample";
            public const string LoadFromModelTooltipDest = "Load from XDM (XML Destination Model)";
            public const string LoadFromModelTooltipSource = "Load from XSM (XML Source Model)";
            public const string LoadFromClipboardTooltip = "Load from components metadata schema in the clipboard";

            public const string SaveModelTooltipDest = "Save XDM (XML Destination Model) to file";
            public const string SaveModelTooltipSource = "Save XSM (XML Source Model) to file";

            /// <summary>
            /// Filter strings are description|pattern pairs joined by '|', with an all-files
            /// fallback as the second pair.
            /// </summary>
            public const string XmlFileFilter = "XML files|*.xml|All files|*.*";
            public const string XsdFileFilter = "XSD files|*.xsd|All files|*.*";
            public const string XdmFileFilter = "XDM files|*.xdm|All files|*.*";
            public const string XsmFileFilter = "XSM files|*.xsm|All files|*.*";
        }
    }
}
