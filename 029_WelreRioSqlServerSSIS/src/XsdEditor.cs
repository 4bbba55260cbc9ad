/*
 * A WinForms control that shows an XML schema as a tree and lets the user bind each element or
 * attribute either to a pipeline column or to a fixed value or variable. Schemas arrive from an
 * XSD file, an XML sample whose schema is inferred, a saved model file, or a component metadata
 * schema on the clipboard. All of these go through one XsdSchemaImporter, which holds the mode,
 * the model text, the inputs and the value bindings. Each tree node's Tag carries an
 * ElementWrapper that points into that shared state. Selecting a node fills the editor panels
 * while a silence flag stops the change handlers from writing back, and user edits then update the
 * wrapper's column or binding and raise TriggerValidation.
 */
namespace WelreRio.SqlServer.SSIS {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Schema;
    using Microsoft.SqlServer.Dts.Runtime;
    using Microsoft.VisualBasic;
    using InfoBox;

    /// <summary>
    /// The tree and the importer must be changed together: node Tags hold ElementWrapper objects
    /// whose Input, Column and ValueBinding are the same objects listed in the importer's Inputs
    /// and ValueBindings, so the handlers below edit both sides.
    /// </summary>
    public class XsdEditor : UserControl {
        /// <summary>
        /// Backing field for TriggerValidation. It is raised after file and clipboard loads,
        /// source-type changes and variable choices, always through a null-conditional call, so
        /// nothing happens when there are no subscribers.
        /// </summary>
        private event EventHandler triggerValidation;

        /// <summary>
        /// Xdm stands for any saved model file: M_btnLoadModel_Click picks the XSM or XDM filter by
        /// Mode, but both are read as model text through the Model setter.
        /// </summary>
        internal enum SchemaFileType { Xml, Xsd, Xdm }

        // Summary:
        //      Defines constants used within the XsdEditor class.
        private sealed class Consts {
            public const string LoadFromXsdTooltip = "Load from XSD Schema";
            public const string LoadFromXmlTooltip = "Load from XML sample";
            public const string LoadFromModelTooltipDest = "Load from XDM (XML Destination Model)";
            public const string LoadFromModelTooltipSource = "Load from XSM (XML Source Model)";
            public const string LoadFromClipboardTooltip = "Load from components metadata schema in the clipboard";
            public const string SaveModelTooltipDest = "Save XDM (XML Destination Model) to file";
            public const string SaveModelTooltipSource = "Save XSM (XML Source Model) to file";
            /// <summary>
            /// Each filter is a description|pattern pair followed by an "All files" pair, in the
            /// format OpenFileDialog.Filter and SaveFileDialog.Filter expect.
            /// </summary>
            public const string XmlFileFilter = "XML files|*.xml|All files|*.*";
            public const string XsdFileFilter = "XSD files|*.xsd|All files|*.*";
            public const string XdmFileFilter = "XDM files|*.xdm|All files|*.*";
            public const string XsmFileFilter = "XSM files|*.xsm|All files|*.*";
        }
        
        /// <summary>
        /// GlobalElementType
        /// </summary>
        private sealed class GlobalElementType {
            private readonly string m_name;
            private readonly XmlSchemaObject m_type;

            public GlobalElementType(string name, XmlSchemaObject type) {
                m_name = name;
                m_type = type;
            }

            public override string ToString() {
                return Name;
            }

            public string Name {
                get { return m_name; }
            }

            public XmlSchemaObject Type {
                get { return m_type; }
            }
        }

        #region Fields
        private IContainer components;
        private TreeView m_treeView;
        public ImageList imageList;
        private GroupBox m_panelToolTip;
        private ComboBox m_cmbNodeType;
        private Label m_lblNodeType;
        private Label m_lblElementName;
        private TextBox m_txtElementName;
        private ComboBox m_cmbElementType;
        private Label m_lblElementType;
        private GroupBox m_elementsPanel;
        private ComboBox m_cmbSourceType;
        private Label m_lblSourceType;
        private Panel m_destinationControlsPanel;
        private Label m_lblScale;
        private TextBox m_txtScale;
        private Label m_lblPrecision;
        private TextBox m_txtCodePage;
        private Label m_lblLength;
        private TextBox m_txtOutputAlias;
        private TextBox m_txtPrecision;
        private Label m_lblOutputAlias;
        private Label m_lblDataType;
        private TextBox m_txtLength;
        private ComboBox m_cmbDataType;
        private Label m_lblCodePage;
        private Panel m_sourceControlsPanel;
        private Label m_lblVariable;
        private ComboBox m_cmbValueVariables;
        private Panel m_sourceValueControlsPanel;
        private TextBox m_txtValue;
        private Label m_lblValue;
        private GroupBox m_panelElementToolTip;
        private TextBox m_elementToolTip;
        private SplitContainer m_splitContainer;
        private Button m_btnSaveXDM;
        private Button m_btnLoadFromModelFile;
        private Button m_btnLoadFromXmlFile;
        private Button m_btnLoadFromSchemaFile;
        private Button m_btnImportFromClipboard;
        private ToolTip m_toolTip;

        /// <summary>
        /// Host-supplied provider of variable names. InitializeVariablesCombo calls it directly, so
        /// it must be assigned before that method runs.
        /// </summary>
        private Func<string[]> m_getVariablesFunc;
        /// <summary>
        /// Host-supplied factory called with a suggested name when the user picks the new-variable
        /// entry; a null result means no variable was made, and the binding is then cleared.
        /// </summary>
        private Func<string, Variable> m_createNewVariableFunc;
        /// <summary>
        /// Created once in the constructor and never replaced; Mode, Model, LocaleId, Inputs,
        /// ValueBindings, Schema and RootNode all live here rather than in the control.
        /// </summary>
        private readonly XsdSchemaImporter m_schemaImporter;
        /// <summary>
        /// True while UpdateElementEditor pushes a node's values into the controls. Every change
        /// handler that writes back checks it first, so assigning Text or SelectedItem
        /// programmatically does not overwrite the column or binding being shown.
        /// </summary>
        private bool m_formSilenceMode;
        #endregion

        #region Construction
        /// <summary>
        /// Order matters: InitializeComponent creates the controls that every later step touches,
        /// and the importer must exist before InitComponentMode and InitCommonDataTypesCombo, which
        /// read Mode and LocaleId from it.
        /// </summary>
        public XsdEditor() {
            InitializeComponent();

            m_schemaImporter = new XsdSchemaImporter(true);
            // The importer raises SelectElement when it needs the user to choose one element name.
            // If the chooser is cancelled, SelectedElementName is left as the importer set it.
            m_schemaImporter.SelectElement += (sender, e) => {
                using (var chooserForm = new ElementChooserForm(e.ElementNames)) {
                    if (chooserForm.ShowDialog() == DialogResult.OK) {
                        e.SelectedElementName = chooserForm.ElementName;
                    }
                }
            };

            InitComponentMode();
            InitCommonDataTypesCombo();
            InitNodeTypeCombo();
            InitSourceTypeCombo();

            // Attached last, after all combos have their data sources, so each selection can set
            // combo items in UpdateElementEditor.
            m_treeView.AfterSelect += (sender, e) => { UpdateElementEditor(e.Node); };
        }

        /// <summary>
        /// The components container owns the image list and the tooltip created with it, so
        /// disposing it releases both before the base control disposes its child controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout in code. The destination column panel, the variable panel and the
        /// fixed-value panel all sit at the same spot inside the Value group, and EnableUIControls
        /// shows only one of them. The Element details group overlaps the two editing groups and
        /// stays hidden until SetReadOnlyMode.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            var resources = new ComponentResourceManager(typeof (XsdEditor));
            var regularFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            var boldFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);

            m_treeView = new TreeView();
            imageList = new ImageList(components);
            m_panelToolTip = new GroupBox();
            m_cmbNodeType = new ComboBox();
            m_lblNodeType = new Label();
            m_lblElementName = new Label();
            m_txtElementName = new TextBox();
            m_cmbElementType = new ComboBox();
            m_lblElementType = new Label();
            m_cmbDataType = new ComboBox();
            m_lblCodePage = new Label();
            m_lblDataType = new Label();
            m_elementsPanel = new GroupBox();
            m_cmbSourceType = new ComboBox();
            m_lblSourceType = new Label();
            m_destinationControlsPanel = new Panel();
            m_lblScale = new Label();
            m_txtScale = new TextBox();
            m_lblPrecision = new Label();
            m_txtCodePage = new TextBox();
            m_lblLength = new Label();
            m_txtOutputAlias = new TextBox();
            m_txtPrecision = new TextBox();
            m_lblOutputAlias = new Label();
            m_txtLength = new TextBox();
            m_sourceControlsPanel = new Panel();
            m_lblVariable = new Label();
            m_cmbValueVariables = new ComboBox();
            m_sourceValueControlsPanel = new Panel();
            m_txtValue = new TextBox();
            m_lblValue = new Label();
            m_splitContainer = new SplitContainer();
            m_btnSaveXDM = new Button();
            m_btnLoadFromModelFile = new Button();
            m_btnLoadFromXmlFile = new Button();
            m_btnLoadFromSchemaFile = new Button();
            m_btnImportFromClipboard = new Button();
            m_elementToolTip = new TextBox();
            m_panelElementToolTip = new GroupBox();
            m_toolTip = new ToolTip(components);
            m_panelToolTip.SuspendLayout();
            m_elementsPanel.SuspendLayout();
            m_panelElementToolTip.SuspendLayout();
            m_destinationControlsPanel.SuspendLayout();
            m_sourceControlsPanel.SuspendLayout();
            m_sourceValueControlsPanel.SuspendLayout();
            ((ISupportInitialize) m_splitContainer).BeginInit();
            m_splitContainer.Panel1.SuspendLayout();
            m_splitContainer.Panel2.SuspendLayout();
            m_splitContainer.SuspendLayout();
            SuspendLayout();

            // tree view
            m_treeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_treeView.FullRowSelect = true;
            m_treeView.HideSelection = false;
            m_treeView.ImageKey = "folder";
            m_treeView.ImageList = imageList;
            m_treeView.Location = new Point(0, 0);
            m_treeView.Name = "m_treeView";
            m_treeView.SelectedImageKey = "folder";
            m_treeView.Size = new Size(176, 272);
            m_treeView.TabIndex = 10;

            // image list
            imageList.ImageStream = (ImageListStreamer) resources.GetObject("imageList.ImageStream");
            imageList.TransparentColor = Color.Transparent;
            imageList.Images.SetKeyName(0, "folder");
            imageList.Images.SetKeyName(1, "structure");
            imageList.Images.SetKeyName(2, "column");
            imageList.Images.SetKeyName(3, "attribute");
            imageList.Images.SetKeyName(4, "loadModel");
            imageList.Images.SetKeyName(5, "loadXml");
            imageList.Images.SetKeyName(6, "loadXsd");
            imageList.Images.SetKeyName(7, "saveModel");
            imageList.Images.SetKeyName(8, "clipboard");

            // element group
            m_panelToolTip.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_panelToolTip.Controls.Add(m_cmbNodeType);
            m_panelToolTip.Controls.Add(m_lblNodeType);
            m_panelToolTip.Controls.Add(m_lblElementName);
            m_panelToolTip.Controls.Add(m_txtElementName);
            m_panelToolTip.Controls.Add(m_cmbElementType);
            m_panelToolTip.Controls.Add(m_lblElementType);
            m_panelToolTip.Font = boldFont;
            m_panelToolTip.Location = new Point(5, 0);
            m_panelToolTip.Name = "m_panelToolTip";
            m_panelToolTip.Size = new Size(189, 88);
            m_panelToolTip.TabIndex = 30;
            m_panelToolTip.TabStop = false;
            m_panelToolTip.Text = "Element";

            m_cmbNodeType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_cmbNodeType.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbNodeType.Enabled = false;
            m_cmbNodeType.Font = regularFont;
            m_cmbNodeType.Location = new Point(97, 38);
            m_cmbNodeType.Name = "m_cmbNodeType";
            m_cmbNodeType.Size = new Size(86, 21);
            m_cmbNodeType.Sorted = true;
            m_cmbNodeType.TabIndex = 32;

            m_lblNodeType.AutoSize = true;
            m_lblNodeType.Font = regularFont;
            m_lblNodeType.Location = new Point(6, 41);
            m_lblNodeType.Name = "m_lblNodeType";
            m_lblNodeType.Size = new Size(63, 13);
            m_lblNodeType.TabIndex = 34;
            m_lblNodeType.Text = "Node type:";

            m_lblElementName.AutoSize = true;
            m_lblElementName.Font = regularFont;
            m_lblElementName.Location = new Point(6, 18);
            m_lblElementName.Name = "m_lblElementName";
            m_lblElementName.Size = new Size(38, 13);
            m_lblElementName.TabIndex = 30;
            m_lblElementName.Text = "Name:";

            m_txtElementName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtElementName.Enabled = false;
            m_txtElementName.Font = regularFont;
            m_txtElementName.Location = new Point(97, 15);
            m_txtElementName.Name = "m_txtElementName";
            m_txtElementName.Size = new Size(86, 20);
            m_txtElementName.TabIndex = 31;

            m_cmbElementType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_cmbElementType.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbElementType.Enabled = false;
            m_cmbElementType.Font = regularFont;
            m_cmbElementType.Items.AddRange(new object[] {
                "anyURI", "base64Binary", "boolean", "byte", "date", "dateTime", "decimal", "double",
                "duration", "ENTITY", "float", "gDay", "gMonth", "gMonthDay", "gYear", "gYearMonth",
                "hexBinary", "ID", "IDREF", "int", "integer", "language", "long", "Name", "NCName",
                "negativeInteger", "NMTOKEN", "nonNegativeInteger", "nonPositiveInteger", "normalizedString",
                "NOTATION", "positiveInteger", "QName", "short", "string", "time", "token", "unsignedByte",
                "unsignedInt", "unsignedLong", "unsignedShort"
            });
            m_cmbElementType.Location = new Point(97, 61);
            m_cmbElementType.Name = "m_cmbElementType";
            m_cmbElementType.Size = new Size(86, 21);
            m_cmbElementType.Sorted = true;
            m_cmbElementType.TabIndex = 33;

            m_lblElementType.AutoSize = true;
            m_lblElementType.Font = regularFont;
            m_lblElementType.Location = new Point(6, 64);
            m_lblElementType.Name = "m_lblElementType";
            m_lblElementType.Size = new Size(68, 13);
            m_lblElementType.TabIndex = 0;
            m_lblElementType.Text = "XML type:";

            // data type
            m_cmbDataType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_cmbDataType.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbDataType.Font = regularFont;
            m_cmbDataType.Location = new Point(90, 25);
            m_cmbDataType.Name = "m_cmbDataType";
            m_cmbDataType.Size = new Size(86, 21);
            m_cmbDataType.Sorted = true;
            m_cmbDataType.TabIndex = 42;
            m_cmbDataType.SelectedIndexChanged += M_cmbDataType_SelectedIndexChanged;

            m_lblCodePage.AutoSize = true;
            m_lblCodePage.Font = regularFont;
            m_lblCodePage.Location = new Point(1, 51);
            m_lblCodePage.Name = "m_lblCodePage";
            m_lblCodePage.Size = new Size(62, 13);
            m_lblCodePage.TabIndex = 9;
            m_lblCodePage.Text = "Code page:";
            m_lblCodePage.TextAlign = ContentAlignment.MiddleLeft;

            m_lblDataType.AutoSize = true;
            m_lblDataType.Font = regularFont;
            m_lblDataType.Location = new Point(1, 28);
            m_lblDataType.Name = "m_lblDataType";
            m_lblDataType.Size = new Size(60, 13);
            m_lblDataType.TabIndex = 8;
            m_lblDataType.Text = "Data type:";
            m_lblDataType.TextAlign = ContentAlignment.MiddleLeft;

            // value group
            m_elementsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_elementsPanel.Controls.Add(m_cmbSourceType);
            m_elementsPanel.Controls.Add(m_lblSourceType);
            m_elementsPanel.Controls.Add(m_destinationControlsPanel);
            m_elementsPanel.Controls.Add(m_sourceControlsPanel);
            m_elementsPanel.Controls.Add(m_sourceValueControlsPanel);
            m_elementsPanel.Font = boldFont;
            m_elementsPanel.Location = new Point(5, 93);
            m_elementsPanel.Margin = new Padding(0);
            m_elementsPanel.Name = "m_elementsPanel";
            m_elementsPanel.Padding = new Padding(0);
            m_elementsPanel.Size = new Size(189, 172);
            m_elementsPanel.TabIndex = 40;
            m_elementsPanel.TabStop = false;
            m_elementsPanel.Text = "Value";

            m_cmbSourceType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_cmbSourceType.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbSourceType.Font = regularFont;
            m_cmbSourceType.Location = new Point(97, 13);
            m_cmbSourceType.Name = "m_cmbSourceType";
            m_cmbSourceType.Size = new Size(86, 21);
            m_cmbSourceType.Sorted = true;
            m_cmbSourceType.TabIndex = 47;
            m_cmbSourceType.SelectedIndexChanged += M_cboSourceTypeSelectedIndexChanged;

            m_lblSourceType.AutoSize = true;
            m_lblSourceType.Font = regularFont;
            m_lblSourceType.Location = new Point(6, 16);
            m_lblSourceType.Name = "m_lblSourceType";
            m_lblSourceType.Size = new Size(71, 13);
            m_lblSourceType.TabIndex = 47;
            m_lblSourceType.Text = "Source type:";
            m_lblSourceType.TextAlign = ContentAlignment.MiddleLeft;

            // column panel
            m_destinationControlsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_destinationControlsPanel.Controls.Add(m_lblScale);
            m_destinationControlsPanel.Controls.Add(m_txtScale);
            m_destinationControlsPanel.Controls.Add(m_lblPrecision);
            m_destinationControlsPanel.Controls.Add(m_txtCodePage);
            m_destinationControlsPanel.Controls.Add(m_lblLength);
            m_destinationControlsPanel.Controls.Add(m_txtOutputAlias);
            m_destinationControlsPanel.Controls.Add(m_txtPrecision);
            m_destinationControlsPanel.Controls.Add(m_lblOutputAlias);
            m_destinationControlsPanel.Controls.Add(m_lblDataType);
            m_destinationControlsPanel.Controls.Add(m_txtLength);
            m_destinationControlsPanel.Controls.Add(m_cmbDataType);
            m_destinationControlsPanel.Controls.Add(m_lblCodePage);
            m_destinationControlsPanel.Location = new Point(7, 37);
            m_destinationControlsPanel.Margin = new Padding(0);
            m_destinationControlsPanel.Name = "m_destinationControlsPanel";
            m_destinationControlsPanel.Size = new Size(179, 133);
            m_destinationControlsPanel.TabIndex = 47;

            m_lblScale.AutoSize = true;
            m_lblScale.Font = regularFont;
            m_lblScale.Location = new Point(1, 114);
            m_lblScale.Name = "m_lblScale";
            m_lblScale.Size = new Size(37, 13);
            m_lblScale.TabIndex = 16;
            m_lblScale.Text = "Scale:";
            m_lblScale.TextAlign = ContentAlignment.MiddleLeft;

            m_txtScale.AccessibleName = "Scale";
            m_txtScale.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtScale.Font = regularFont;
            m_txtScale.Location = new Point(90, 111);
            m_txtScale.Name = "m_txtScale";
            m_txtScale.Size = new Size(86, 20);
            m_txtScale.TabIndex = 46;
            m_txtScale.TextChanged += M_txtScale_TextChanged;
            m_txtScale.Validating += M_txtScaleValidating;

            m_lblPrecision.AutoSize = true;
            m_lblPrecision.Font = regularFont;
            m_lblPrecision.Location = new Point(1, 93);
            m_lblPrecision.Name = "m_lblPrecision";
            m_lblPrecision.Size = new Size(53, 13);
            m_lblPrecision.TabIndex = 14;
            m_lblPrecision.Text = "Precision:";
            m_lblPrecision.TextAlign = ContentAlignment.MiddleLeft;

            m_txtCodePage.AccessibleName = "Code page";
            m_txtCodePage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtCodePage.Font = regularFont;
            m_txtCodePage.Location = new Point(90, 48);
            m_txtCodePage.Name = "m_txtCodePage";
            m_txtCodePage.Size = new Size(86, 20);
            m_txtCodePage.TabIndex = 43;
            m_txtCodePage.TextChanged += M_txtCodePage_TextChanged;
            m_txtCodePage.Validating += M_txtCodePageValidating;

            // details text
            m_elementToolTip.Name = "m_elementToolTip";
            m_elementToolTip.Dock = DockStyle.Fill;
            m_elementToolTip.Font = regularFont;
            m_elementToolTip.ReadOnly = true;
            m_elementToolTip.BorderStyle = BorderStyle.None;
            m_elementToolTip.Multiline = true;
            m_elementToolTip.WordWrap = false;

            m_panelElementToolTip.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_panelElementToolTip.Controls.Add(m_elementToolTip);
            m_panelElementToolTip.Location = new Point(5, 0);
            m_panelElementToolTip.Font = boldFont;
            m_panelElementToolTip.Name = "m_panelElementToolTip";
            m_panelElementToolTip.Size = new Size(189, 273);
            m_panelElementToolTip.TabIndex = 40;
            m_panelElementToolTip.TabStop = false;
            m_panelElementToolTip.Text = "Element details";
            m_panelElementToolTip.Visible = false;

            m_lblLength.AutoSize = true;
            m_lblLength.Font = regularFont;
            m_lblLength.Location = new Point(1, 72);
            m_lblLength.Name = "m_lblLength";
            m_lblLength.Size = new Size(43, 13);
            m_lblLength.TabIndex = 12;
            m_lblLength.Text = "Length:";
            m_lblLength.TextAlign = ContentAlignment.MiddleLeft;

            m_txtOutputAlias.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtOutputAlias.Enabled = false;
            m_txtOutputAlias.Font = regularFont;
            m_txtOutputAlias.Location = new Point(90, 2);
            m_txtOutputAlias.Name = "m_txtOutputAlias";
            m_txtOutputAlias.Size = new Size(86, 20);
            m_txtOutputAlias.TabIndex = 31;

            m_txtPrecision.AccessibleName = "Precision";
            m_txtPrecision.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtPrecision.Font = regularFont;
            m_txtPrecision.Location = new Point(90, 90);
            m_txtPrecision.Name = "m_txtPrecision";
            m_txtPrecision.Size = new Size(86, 20);
            m_txtPrecision.TabIndex = 45;
            m_txtPrecision.TextChanged += M_txt_PrecisionTextChanged;
            m_txtPrecision.Validating += M_txtPrecisionValidating;

            m_lblOutputAlias.AutoSize = true;
            m_lblOutputAlias.Font = regularFont;
            m_lblOutputAlias.Location = new Point(1, 5);
            m_lblOutputAlias.Name = "m_lblOutputAlias";
            m_lblOutputAlias.Size = new Size(38, 13);
            m_lblOutputAlias.TabIndex = 46;
            m_lblOutputAlias.Text = "Name:";
            m_lblOutputAlias.TextAlign = ContentAlignment.MiddleLeft;

            m_txtLength.AccessibleName = "Length";
            m_txtLength.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtLength.Font = regularFont;
            m_txtLength.Location = new Point(90, 69);
            m_txtLength.Name = "m_txtLength";
            m_txtLength.Size = new Size(86, 20);
            m_txtLength.TabIndex = 44;
            m_txtLength.TextChanged += M_txtLength_TextChanged;
            m_txtLength.Validating += M_txtLengthValidating;

            // variable panel
            m_sourceControlsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_sourceControlsPanel.Controls.Add(m_lblVariable);
            m_sourceControlsPanel.Controls.Add(m_cmbValueVariables);
            m_sourceControlsPanel.Location = new Point(7, 37);
            m_sourceControlsPanel.Margin = new Padding(0);
            m_sourceControlsPanel.Name = "m_sourceControlsPanel";
            m_sourceControlsPanel.Size = new Size(179, 29);
            m_sourceControlsPanel.TabIndex = 10;

            m_lblVariable.AutoSize = true;
            m_lblVariable.Font = regularFont;
            m_lblVariable.Location = new Point(1, 5);
            m_lblVariable.Name = "m_lblVariable";
            m_lblVariable.Size = new Size(48, 13);
            m_lblVariable.TabIndex = 8;
            m_lblVariable.Text = "Variable:";

            m_cmbValueVariables.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_cmbValueVariables.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cmbValueVariables.Font = regularFont;
            m_cmbValueVariables.FormattingEnabled = true;
            m_cmbValueVariables.Location = new Point(90, 2);
            m_cmbValueVariables.Name = "m_cmbValueVariables";
            m_cmbValueVariables.Size = new Size(86, 21);
            m_cmbValueVariables.TabIndex = 9;
            m_cmbValueVariables.SelectedIndexChanged += M_cmbValueVariablesSelectedIndexChanged;

            // value panel
            m_sourceValueControlsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_sourceValueControlsPanel.Controls.Add(m_txtValue);
            m_sourceValueControlsPanel.Controls.Add(m_lblValue);
            m_sourceValueControlsPanel.Location = new Point(7, 37);
            m_sourceValueControlsPanel.Margin = new Padding(0);
            m_sourceValueControlsPanel.Name = "m_sourceValueControlsPanel";
            m_sourceValueControlsPanel.Size = new Size(179, 29);
            m_sourceValueControlsPanel.TabIndex = 11;

            m_txtValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_txtValue.Font = regularFont;
            m_txtValue.Location = new Point(90, 2);
            m_txtValue.Name = "m_txtValue";
            m_txtValue.Size = new Size(86, 20);
            m_txtValue.TabIndex = 32;
            m_txtValue.TextChanged += M_txtValueTextChanged;

            m_lblValue.AutoSize = true;
            m_lblValue.Font = regularFont;
            m_lblValue.Location = new Point(1, 5);
            m_lblValue.Name = "m_lblValue";
            m_lblValue.Size = new Size(37, 13);
            m_lblValue.TabIndex = 6;
            m_lblValue.Text = "Value:";
            m_lblValue.TextAlign = ContentAlignment.MiddleLeft;

            // split container
            m_splitContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_splitContainer.BackColor = SystemColors.ControlDark;
            m_splitContainer.Location = new Point(0, 0);
            m_splitContainer.MinimumSize = new Size(374, 260);
            m_splitContainer.Name = "m_splitContainer";
            m_splitContainer.Panel1.BackColor = SystemColors.Control;
            m_splitContainer.Panel1.Controls.Add(m_btnSaveXDM);
            m_splitContainer.Panel1.Controls.Add(m_btnLoadFromModelFile);
            m_splitContainer.Panel1.Controls.Add(m_btnLoadFromXmlFile);
            m_splitContainer.Panel1.Controls.Add(m_btnLoadFromSchemaFile);
            m_splitContainer.Panel1.Controls.Add(m_btnImportFromClipboard);
            m_splitContainer.Panel1.Controls.Add(m_treeView);
            m_splitContainer.Panel1MinSize = 160;
            m_splitContainer.Panel2.BackColor = SystemColors.Control;
            m_splitContainer.Panel2.Controls.Add(m_panelToolTip);
            m_splitContainer.Panel2.Controls.Add(m_elementsPanel);
            m_splitContainer.Panel2.Controls.Add(m_panelElementToolTip);
            m_splitContainer.Panel2MinSize = 190;
            m_splitContainer.Size = new Size(380, 300);
            m_splitContainer.SplitterDistance = 181;
            m_splitContainer.SplitterWidth = 3;
            m_splitContainer.TabIndex = 21;

            // buttons
            m_btnSaveXDM.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_btnSaveXDM.ImageKey = "saveModel";
            m_btnSaveXDM.ImageList = imageList;
            m_btnSaveXDM.Location = new Point(154, 278);
            m_btnSaveXDM.Name = "m_btnSaveXDM";
            m_btnSaveXDM.Size = new Size(22, 22);
            m_btnSaveXDM.TabIndex = 15;
            m_btnSaveXDM.UseVisualStyleBackColor = true;
            m_btnSaveXDM.Click += M_btnSaveModelClick;

            m_btnLoadFromModelFile.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_btnLoadFromModelFile.ImageKey = "loadModel";
            m_btnLoadFromModelFile.ImageList = imageList;
            m_btnLoadFromModelFile.Location = new Point(48, 278);
            m_btnLoadFromModelFile.Name = "m_btnLoadFromModelFile";
            m_btnLoadFromModelFile.Size = new Size(22, 22);
            m_btnLoadFromModelFile.TabIndex = 13;
            m_btnLoadFromModelFile.UseVisualStyleBackColor = true;
            m_btnLoadFromModelFile.Click += M_btnLoadModel_Click;

            m_btnLoadFromXmlFile.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_btnLoadFromXmlFile.ImageKey = "loadXml";
            m_btnLoadFromXmlFile.ImageList = imageList;
            m_btnLoadFromXmlFile.Location = new Point(24, 278);
            m_btnLoadFromXmlFile.Name = "m_btnLoadFromXmlFile";
            m_btnLoadFromXmlFile.Size = new Size(22, 22);
            m_btnLoadFromXmlFile.TabIndex = 12;
            m_btnLoadFromXmlFile.UseVisualStyleBackColor = true;
            m_btnLoadFromXmlFile.Click += M_btnLoadFromXmlFile_Click;

            m_btnLoadFromSchemaFile.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_btnLoadFromSchemaFile.ImageKey = "loadXsd";
            m_btnLoadFromSchemaFile.ImageList = imageList;
            m_btnLoadFromSchemaFile.Location = new Point(0, 278);
            m_btnLoadFromSchemaFile.Name = "m_btnLoadFromSchemaFile";
            m_btnLoadFromSchemaFile.Size = new Size(22, 22);
            m_btnLoadFromSchemaFile.TabIndex = 11;
            m_btnLoadFromSchemaFile.UseVisualStyleBackColor = true;
            m_btnLoadFromSchemaFile.Click += M_btnLoadFromSchemaFile_Click;

            m_btnImportFromClipboard.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_btnImportFromClipboard.ImageKey = "clipboard";
            m_btnImportFromClipboard.ImageList = imageList;
            m_btnImportFromClipboard.Location = new Point(72, 278);
            m_btnImportFromClipboard.Name = "m_btnImportFromClipboard";
            m_btnImportFromClipboard.Size = new Size(22, 22);
            m_btnImportFromClipboard.TabIndex = 14;
            m_btnImportFromClipboard.UseVisualStyleBackColor = true;
            m_btnImportFromClipboard.Click += M_btnFromClpBoardClick;

            // editor
            Controls.Add(m_splitContainer);
            Margin = new Padding(0);
            Name = "XsdEditor";
            Size = new Size(380, 300);
            m_panelToolTip.ResumeLayout(false);
            m_panelToolTip.PerformLayout();
            m_elementsPanel.ResumeLayout(false);
            m_elementsPanel.PerformLayout();
            m_panelElementToolTip.ResumeLayout(false);
            m_panelElementToolTip.PerformLayout();
            m_destinationControlsPanel.ResumeLayout(false);
            m_destinationControlsPanel.PerformLayout();
            m_sourceControlsPanel.ResumeLayout(false);
            m_sourceControlsPanel.PerformLayout();
            m_sourceValueControlsPanel.ResumeLayout(false);
            m_sourceValueControlsPanel.PerformLayout();
            m_splitContainer.Panel1.ResumeLayout(false);
            m_splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize) m_splitContainer).EndInit();
            m_splitContainer.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        #region Public interface
        /// <summary>
        /// Explicit add and remove accessors forward subscriptions to the private field that the
        /// handlers invoke.
        /// </summary>
        public event EventHandler TriggerValidation {
            add { triggerValidation += value; }
            remove { triggerValidation -= value; }
        }

        /// <summary>
        /// The setter stores the mode in the importer and reapplies tooltips and clipboard-button
        /// visibility. It does not rebuild the tree or refresh the editor panels.
        /// </summary>
        internal ComponentMode Mode {
            get { return m_schemaImporter.Mode; }
            set {
                m_schemaImporter.Mode = value;
                InitComponentMode();
            }
        }

        /// <summary>
        /// The setter hands the serialized model to the importer and then rebuilds the tree from
        /// the importer's schema. The getter returns the importer's model text, which OnModelSave
        /// writes to disk unchanged.
        /// </summary>
        internal string Model {
            get { return m_schemaImporter.Model; }
            set {
                m_schemaImporter.Model = value;
                RefreshSchema();
            }
        }

        /// <summary>
        /// Passes straight through to the importer. The data type combo was filled with the locale
        /// current at construction, while EnableUIControls reads this value again for each data
        /// type lookup.
        /// </summary>
        internal int LocaleId {
            get { return m_schemaImporter.LocaleId; }
            set { m_schemaImporter.LocaleId = value; }
        }

        /// <summary>
        /// Hides both editing groups and shows the details text box instead; EnableUIControls fills
        /// that box only in Source mode. Horizontal scrolling is enabled because word wrap is off.
        /// </summary>
        internal void SetReadOnlyMode() {
            m_elementsPanel.Visible = false;
            m_panelToolTip.Visible = false;
            m_panelElementToolTip.Visible = true;
            m_elementToolTip.ScrollBars = ScrollBars.Horizontal;
        }

        /// <summary>
        /// Counts nodes at every depth, so it is true only when the tree has a root plus at least
        /// one more node; an empty tree or a lone root gives false.
        /// </summary>
        internal bool HasSchema {
            get { return m_treeView.GetNodeCount(true) > 1; }
        }

        internal Func<string[]> GetVariablesFunc {
            get { return m_getVariablesFunc; }
            set { m_getVariablesFunc = value; }
        }

        internal Func<string, Variable> CreateNewVariableFunc {
            get { return m_createNewVariableFunc; }
            set { m_createNewVariableFunc = value; }
        }

        /// <summary>
        /// Splits the path on '/' and walks down one tree level per step, matching node Text
        /// exactly. A step with no match is skipped and the search stays at the same level. For
        /// example, "a/b" selects top-level a and then its child b, while a leading slash gives an
        /// empty first step that matches nothing. The tree must hold at least one node, since the
        /// root is selected first.
        /// </summary>
        internal void SelectNode(string xpath) {
            string[] steps = xpath.Split(new[] { '/' });
            m_treeView.SelectedNode = m_treeView.Nodes[0];
            m_treeView.ExpandAll();

            TreeNodeCollection nodes = m_treeView.Nodes;

            foreach (string step in steps) {
                foreach (TreeNode node in nodes) {
                    if (node.Text == step) {
                        m_treeView.SelectedNode = node;
                        nodes = node.Nodes;
                        break;
                    }
                }
            }
            m_treeView.Focus();
        }

        /// <summary>
        /// XPaths of bindings marked as variables whose value is null or empty, meaning no variable
        /// is chosen yet. A new list is built on each read.
        /// </summary>
        internal List<string> NotSelectedVarsPaths {
            get {
                return m_schemaImporter.ValueBindings
                    .Where(binding => binding.IsVariable && string.IsNullOrEmpty(binding.Value))
                    .Select(binding => binding.XPath)
                    .ToList();
            }
        }

        /// <summary>
        /// Items are ordered as the empty entry, the new-variable entry, then the host's variables.
        /// M_cmbValueVariablesSelectedIndexChanged recognises the first two by comparing the
        /// selected text with the same resource strings.
        /// </summary>
        internal void InitializeVariablesCombo() {
            var vars = m_getVariablesFunc();
            m_cmbValueVariables.Items.Clear();
            m_cmbValueVariables.Items.Add(Res.Common.EmptyVariable);
            m_cmbValueVariables.Items.Add(Res.Common.NEW_VARIABLE);
            m_cmbValueVariables.Items.AddRange(vars);
        }

        /// <summary>
        /// For Xml, a non-empty sample string takes precedence over the file name (see
        /// CreateXmlReader). Xsd ignores both arguments and opens a file dialog. Any other type
        /// does nothing. Only the Xsd path raises TriggerValidation, through LoadFromSchemaFile.
        /// </summary>
        internal void LoadSchema(SchemaFileType schemaType, string xmlSampleFilename = "", string xmlSample = "") {
            switch (schemaType) {
                case SchemaFileType.Xml:
                    LoadFromXml(xmlSampleFilename, xmlSample);
                    break;
                case SchemaFileType.Xsd:
                    LoadFromSchemaFile(SchemaFileType.Xsd, Consts.XsdFileFilter);
                    break;
            }
        }

        #endregion

        #region Private interface
        /// <summary>
        /// Init component mode
        /// </summary>
        private void InitComponentMode() {
            // These three tooltips are the same in every mode and are set again on each call, so
            // calling this after a mode change leaves all five buttons consistent.
            m_toolTip.SetToolTip(m_btnLoadFromSchemaFile, Consts.LoadFromXsdTooltip);
            m_toolTip.SetToolTip(m_btnLoadFromXmlFile, Consts.LoadFromXmlTooltip);
            m_toolTip.SetToolTip(m_btnImportFromClipboard, Consts.LoadFromClipboardTooltip);

            // Source mode gets the source-model tooltips and hides clipboard import. Every other
            // mode gets the destination tooltips and shows the clipboard button.
            if (Mode == ComponentMode.Source) {
                m_toolTip.SetToolTip(m_btnLoadFromModelFile, Consts.LoadFromModelTooltipSource);
                m_toolTip.SetToolTip(m_btnSaveXDM, Consts.SaveModelTooltipSource);
                m_btnImportFromClipboard.Visible = false;
            } else {
                m_toolTip.SetToolTip(m_btnLoadFromModelFile, Consts.LoadFromModelTooltipDest);
                m_toolTip.SetToolTip(m_btnSaveXDM, Consts.SaveModelTooltipDest);
                m_btnImportFromClipboard.Visible = true;
            }
        }

        /// <summary>
        /// Init common data types combo
        /// </summary>
        private void InitCommonDataTypesCombo() {
            // Both ValueMember and DisplayMember are the DataType property, so items show and
            // compare by data type. EnableUIControls later assigns SelectedItem an object returned
            // by GetByDataType, which must match an item in this list.
            m_cmbDataType.DataSource = CommonDataTypesProvider.GetDistinctByDataType(LocaleId);
            m_cmbDataType.ValueMember = "DataType";
            m_cmbDataType.DisplayMember = "DataType";
        }

        /// <summary>
        /// Init node type combo
        /// </summary>
        private void InitNodeTypeCombo() {
            // The combo lists every NodeType value. UpdateElementEditor selects one by assigning
            // the enum value; the combo itself stays disabled.
            m_cmbNodeType.DataSource = Enum.GetValues(typeof (ElementWrapper.NodeType));
        }

        /// <summary>
        /// Init source type combos
        /// </summary>
        private void InitSourceTypeCombo() {
            // Lists every ModelSourceType value. The selection is read back as that enum type in
            // M_cboSourceTypeSelectedIndexChanged.
            m_cmbSourceType.DataSource = Enum.GetValues(typeof (ElementWrapper.ModelSourceType));
        }

        /// <summary>
        /// Refresh schema source by XSD text
        /// </summary>
        private void RefreshSchema() {
            // Rebuilds the whole tree from the importer's current schema, reattaching each node to
            // existing inputs, columns or value bindings by XPath. Selecting Nodes[0] requires the
            // schema to produce at least one node; the selection raises AfterSelect, which fills
            // the editor.
            m_treeView.Nodes.Clear();

            CreateFlatTree(m_treeView.Nodes, m_schemaImporter.Schema.Items);

            m_treeView.SelectedNode = m_treeView.Nodes[0];
            m_treeView.ExpandAll();
            m_treeView.TopNode = m_treeView.Nodes[0];
        }

        /// <summary>
        /// Walks schema objects recursively and adds one tree level per nesting element. Elements
        /// whose complex type has a sequence, all or choice become folder or structure nodes, with
        /// attributes first and then child elements. Simple content with an extension becomes a
        /// value node with attribute children. A complex type with only attributes becomes a
        /// structure node. Simple or untyped elements become value nodes. Array elements get an
        /// extra folder node above their value node. Anything not handled below adds no node.
        /// </summary>
        private void CreateFlatTree(TreeNodeCollection tnc, XmlSchemaObjectCollection schemaObjectCollection) {
            foreach (XmlSchemaObject xmlSchemaObject in schemaObjectCollection) {
                if (xmlSchemaObject is XmlSchemaElement) {
                    var xmlElement = (XmlSchemaElement)xmlSchemaObject;

                    // Check if there are attributes derived from the element's type
                    if (xmlElement.SchemaType is XmlSchemaComplexType) {
                        var complexType = (XmlSchemaComplexType)xmlElement.SchemaType;
                        // Particle holds a single object, so at most one of these three casts
                        // succeeds, and at most one of the recursive calls below runs.
                        var sequence = complexType.Particle as XmlSchemaSequence;
                        var all = complexType.Particle as XmlSchemaAll;
                        var choice = complexType.Particle as XmlSchemaChoice;

                        // Complex type with elements/attributes
                        if (sequence != null || all != null || choice != null) {
                            // The placeholder is replaced in every branch. A root element, whose
                            // parent is the schema itself, looks up its input under an empty
                            // XPath; an array element looks up its own XPath; any other element
                            // becomes a structure node. CreateFolderNode also falls back to a
                            // structure node when no input matches.
                            var elementTreeNode = new TreeNode();
                            // Root element
                            if (xmlElement.Parent is XmlSchema)
                                elementTreeNode = CreateFolderNode(tnc, xmlElement, string.Empty);
                            else if (xmlElement.IsArray())
                                elementTreeNode = CreateFolderNode(tnc, xmlElement, null);
                            else
                                elementTreeNode = CreateSimpleNode(tnc, xmlElement);

                            // Attributes are added before child elements, so they appear first
                            // under the node.
                            CreateNodeAttributes(elementTreeNode.Nodes, complexType.Attributes);

                            if (sequence != null)
                                CreateFlatTree(elementTreeNode.Nodes, sequence.Items);
                            if (all != null)
                                CreateFlatTree(elementTreeNode.Nodes, all.Items);
                            if (choice != null)
                                CreateFlatTree(elementTreeNode.Nodes, choice.Items);

                            // Skips the simple-content and attribute-only checks below, which
                            // apply only to complex types without a particle.
                            continue;
                        }
                        
                        // Simple type with attributes
                        var simpleContent = complexType.ContentModel as XmlSchemaSimpleContent;
                        // Simple content means the element has a text value plus attributes. Only
                        // an extension is handled here; a restriction falls through to the
                        // attribute-only check.
                        if (simpleContent != null) {
                            var simpleContentExtension = simpleContent.Content as XmlSchemaSimpleContentExtension;
                            if (simpleContentExtension != null) {
                                // Array case: a folder keyed by the element's own XPath holds the
                                // value node, and the attributes hang under that value node.
                                if (xmlElement.IsArray()) {
                                    TreeNode arrayNode = CreateFolderNode(tnc, xmlElement, null);
                                    TreeNode valueNode = CreateValueNode(arrayNode.Nodes, xmlElement);
                                    CreateNodeAttributes(valueNode.Nodes, simpleContentExtension.Attributes);
                                } else {
                                    TreeNode valueNode = CreateValueNode(tnc, xmlElement);
                                    CreateNodeAttributes(valueNode.Nodes, simpleContentExtension.Attributes);
                                }
                                continue;
                            }
                        }
                        
                        // Attributes on complex type (with no element)
                        if (complexType.Attributes.Count > 0) {
                            // Reached for a complex type with no particle and no simple-content
                            // extension. Its attributes become columns under a structure node, and
                            // a complex type with no attributes adds no node at all.
                            var elementNode = CreateSimpleNode(tnc, xmlElement);
                            CreateNodeAttributes(elementNode.Nodes, complexType.Attributes);
                        }
                    // Simple tipe without attributes
                    // Will be empty if simple type derive from other simple type (extend)
                    } else if (xmlElement.SchemaType == null || ((XmlSchemaSimpleType) xmlElement.SchemaType).Content is XmlSchemaSimpleTypeRestriction) {
                        // Reached when the element has no inline type or an inline simple type
                        // built by restriction; list and union content add no node. The cast
                        // assumes any non-complex SchemaType is an XmlSchemaSimpleType, the only
                        // other XmlSchemaType subclass.
                        if (xmlElement.IsArray()) {
                            TreeNode arrayNode = CreateFolderNode(tnc, xmlElement, null);
                            CreateValueNode(arrayNode.Nodes, xmlElement);
                        } else {
                            CreateValueNode(tnc, xmlElement);
                        }
                    }
                } else {
                    // Sequence nested in a sequence
                    var xmlSchemaSequence = xmlSchemaObject as XmlSchemaSequence;
                    // A sequence directly inside a sequence adds no node: its items are placed in
                    // the same collection as its siblings.
                    if (xmlSchemaSequence != null && xmlSchemaObject.Parent is XmlSchemaSequence) {
                        CreateFlatTree(tnc, xmlSchemaSequence.Items);
                    } else {
                        // Choice nested in a sequence
                        var xmlSchemaChoice = xmlSchemaObject as XmlSchemaChoice;
                        // A choice nested in a sequence is flattened into the current level in the
                        // same way.
                        if (xmlSchemaChoice != null && xmlSchemaObject.Parent is XmlSchemaSequence) {
                            CreateFlatTree(tnc, xmlSchemaChoice.Items);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create attributes nodes
        /// </summary>
        /// <param name="tnc">Parent tree node collection</param>
        /// <param name="attributes">Attributes</param>
        private void CreateNodeAttributes(TreeNodeCollection tnc, XmlSchemaObjectCollection attributes) {
            // Expects every item in the collection to be an XmlSchemaAttribute; each becomes a
            // column-attribute value node.
            foreach (XmlSchemaObject attribute in attributes) {
                var attr = (XmlSchemaAttribute) attribute;
                CreateValueNode(tnc, attr);
            }
        }

        /// <summary>
        /// Create folder tree node
        /// </summary>
        /// <param name="tnc">Parent tree node collection</param>
        /// <param name="xmlElement">Schema element</param>
        /// <param name="overrideXpath">If not null will be assigned to ElementWrapper.XPath</param>
        /// <returns>TreeNode</returns>
        private TreeNode CreateFolderNode(TreeNodeCollection tnc, XmlSchemaElement xmlElement, string overrideXpath) {
            // The ?? operator replaces only null, so the empty string passed for the root is kept
            // and becomes the lookup key.
            string xpath = overrideXpath ?? xmlElement.GetXPath();

            // With no input registered at this XPath, a structure node is created instead. As a
            // result, every folder node built here carries a non-null Input.
            XmlInputOutput input = FindInput(xpath);
            if (input == null) {
                return CreateSimpleNode(tnc, xmlElement);
            }

            var tn = new TreeNode();
            // The input goes into the wrapper so that later code, after GetFolderTreeNode, can
            // reach Input.Columns.
            tn.Tag = new ElementWrapper(xmlElement, input, ElementWrapper.NodeType.Folder);
            tn.Text = xmlElement.Name;
            tn.ImageKey = XsdSchemaImporter.GetImageKey(ElementWrapper.NodeType.Folder);
            tn.SelectedImageKey = tn.ImageKey;
            tnc.Add(tn);

            return tn;
        }

        /// <summary>
        /// Create kind of structure node
        /// </summary>
        /// <param name="tnc">Parent tree node collection</param>
        /// <param name="xmlElement">Schema element</param>
        /// <returns>TreeNode</returns>
        private static TreeNode CreateSimpleNode(TreeNodeCollection tnc, XmlSchemaElement xmlElement) {
            // Structure nodes carry no binding object. Their text comes from GetName, while folder
            // and element value nodes use Name.
            var tn = new TreeNode();
            tn.Tag = new ElementWrapper(xmlElement, null, ElementWrapper.NodeType.StructureNoInput);
            tn.Text = xmlElement.GetName();
            tn.ImageKey = XsdSchemaImporter.GetImageKey(ElementWrapper.NodeType.StructureNoInput);
            tn.SelectedImageKey = tn.ImageKey;
            tnc.Add(tn);

            return tn;
        }

        /// <summary>
        /// Create value (column) node
        /// </summary>
        /// <param name="tnc">Parent tree node collection</param>
        /// <param name="xmlSchemaObject">Schema element or attribute</param>
        /// <returns>TreeNode</returns>
        private TreeNode CreateValueNode(TreeNodeCollection tnc, XmlSchemaObject xmlSchemaObject) {
            // Looks first for an input column with this object's XPath. Otherwise there must be
            // exactly one value binding with that XPath, because Single throws when there is none
            // or more than one.
            object valueBinding = FindColumn(xmlSchemaObject);
            if (valueBinding == null) {
                var binding = FindValueBindingInUnexpectedOutput(xmlSchemaObject);

                // A variable binding whose value is not an exact entry in the variables combo is
                // cleared, so it then shows up in NotSelectedVarsPaths. This means the combo must
                // already be filled when the tree is built.
                valueBinding = binding;
                // in case unexpected output, clear variable if not present in variable's combo:
                if (binding.IsVariable && m_cmbValueVariables.FindStringExact(binding.Value) < 0)
                    binding.Value = null;
            }

            var tn = new TreeNode();
            var element = xmlSchemaObject as XmlSchemaElement;
            // Defaults to Column. Attributes become ColumnAttribute, and an object that is neither
            // an element nor an attribute keeps Column with empty text.
            var nodeType = ElementWrapper.NodeType.Column;

            if (element != null) {
                tn.Text = element.Name;
                nodeType = ElementWrapper.NodeType.Column;
            } else {
                var attribute = xmlSchemaObject as XmlSchemaAttribute;
                if (attribute != null) {
                    tn.Text = attribute.GetName();
                    nodeType = ElementWrapper.NodeType.ColumnAttribute;
                }
            }

            // valueBinding is either the RefreshColumn found above or the ValueBinding from the
            // fallback, passed as object to the same wrapper constructor.
            tn.Tag = new ElementWrapper(xmlSchemaObject, valueBinding, nodeType);
            tn.ImageKey = XsdSchemaImporter.GetImageKey(nodeType);
            tn.SelectedImageKey = tn.ImageKey;
            tnc.Add(tn);

            return tn;
        }

        /// <summary>
        /// Returns the single input that has an XPathInput property equal to the given path, or
        /// null when none does. SingleOrDefault throws if two inputs match, or if one input has two
        /// matching properties.
        /// </summary>
        private XmlInputOutput FindInput(string xpath) {
            string searchXpath = xpath;
            return m_schemaImporter.Inputs.SingleOrDefault(input => {
                return (
                       input.Properties
                       .SingleOrDefault(property => property.Name == UsedProps.XPathInput && (string) property.Value == searchXpath)
                   ) != null;
            });
        }

        /// <summary>
        /// For each input, picks the single column whose XPathColumn property equals the object's
        /// XPath, then keeps the one input that produced a match. The result is null when no input
        /// has such a column, and SingleOrDefault throws when two inputs both do.
        /// </summary>
        private RefreshColumn FindColumn(XmlSchemaObject xmlSchemaObject) {
            string searchXpath = xmlSchemaObject.GetXPath();
            return m_schemaImporter.Inputs
                .Select(input => input.Columns
                    .SingleOrDefault(column => column.Properties
                        .Any(property => property.Name == UsedProps.XPathColumn && (string) property.Value == searchXpath)
                    )
                )
                .SingleOrDefault(column => column != null);
        }

        /// <summary>
        /// Precondition: exactly one binding with this XPath, which Single enforces by throwing
        /// otherwise.
        /// </summary>
        private XmlDestination.ValueBinding FindValueBindingInUnexpectedOutput(XmlSchemaObject xmlSchemaObject) {
            string searchXpath = xmlSchemaObject.GetXPath();
            XmlDestination.ValueBinding valueBinding = m_schemaImporter.ValueBindings
                .Single(binding => binding.XPath == searchXpath);
            return valueBinding;
        }

        /// <summary>
        /// The importer converts the schema and builds RootNode; the path argument is the loaded
        /// file's directory, or empty for samples and the clipboard. Only on success is the tree
        /// replaced, with BeginUpdate and EndUpdate preventing repaints in between. On failure the
        /// existing tree is left as it was.
        /// </summary>
        private bool ImportXsdSchema(XmlSchema schema, string currenPath) {
            if (m_schemaImporter.ImportXsdSchema(schema, currenPath)) {
                m_treeView.BeginUpdate();
                m_treeView.Nodes.Clear();
                m_treeView.Nodes.Add(m_schemaImporter.RootNode);

                m_treeView.SelectedNode = m_treeView.Nodes[0];
                m_treeView.ExpandAll();
                m_treeView.TopNode = m_treeView.Nodes[0];
                m_treeView.EndUpdate();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get Refresh column/s based on tree node
        /// </summary>
        /// <param name="tn">Tree node</param>
        /// <returns>List of columns</returns>
        private static List<RefreshColumn> GetRefreshColumns(TreeNode tn) {
            // Gathers the columns of value nodes whose nearest folder ancestor is tn itself, so
            // columns under nested folders, which have their own inputs, are left out. For
            // example, root folder R with value a and array folder F holding value b: the call for
            // R returns only a.
            var columns = new List<RefreshColumn>();
            TreeNode folderTreeNode = tn;

            foreach (TreeNode node in folderTreeNode.GetAllNodes(ElementWrapper.ModelElementType.Value)) {
                if (GetFolderTreeNode(node) == folderTreeNode) {
                    var ew = TreeViewExtensions.GetElementWrapper(node);
                    columns.Add(ew.Column);
                } 
            }

            return columns;
        }

        /// <summary>
        /// Starts at tn itself, so a folder node returns itself. Nodes whose Tag is not an
        /// ElementWrapper are passed over, and the result is null when no folder lies on the path
        /// to the root.
        /// </summary>
        private static TreeNode GetFolderTreeNode(TreeNode tn) {
            for (TreeNode tempTn = tn; tempTn != null; tempTn = tempTn.Parent) {
                if (tempTn.Tag is ElementWrapper && ((ElementWrapper) tempTn.Tag).ModelType == ElementWrapper.ModelElementType.Folder)
                    return tempTn;
            }
            return null;
        }

        /// <summary>
        /// Returns the topmost ancestor, or tn when it has no parent. Null is returned only for a
        /// null argument.
        /// </summary>
        private static TreeNode GetRootTreeNode(TreeNode tn) {
            for (TreeNode tempTn = tn; tempTn != null; tempTn = tempTn.Parent) {
                if (tempTn.Parent == null)
                    return tempTn;
            }
            return null;
        }

        /// <summary>
        /// Nodes without a wrapper leave the controls as they are. The silence flag spans every
        /// assignment below, because each one raises change events whose handlers would otherwise
        /// rewrite the column or binding.
        /// </summary>
        private void UpdateElementEditor(TreeNode tn) {
            var ew = TreeViewExtensions.GetElementWrapper(tn);
            if (ew == null)
                return;

            m_formSilenceMode = true;

            m_txtElementName.Text = tn.Text;

            if (ew.Type == ElementWrapper.NodeType.Column || ew.Type == ElementWrapper.NodeType.ColumnAttribute) {
                // Looks up the type's local name among the fixed XSD built-in names in the combo.
                // A name not in that list gives -1, which clears the selection.
                XmlQualifiedName qualifiedType = m_schemaImporter.GetXmlTypeName(ew.XmlSchemaObject);
                var type = m_cmbElementType.FindStringExact(qualifiedType.Name);
                m_cmbElementType.SelectedIndex = type;
            } else {
                m_cmbElementType.SelectedIndex = -1;
            }

            // The combo is bound to NodeType values, so the boxed enum value selects the matching
            // item.
            m_cmbNodeType.SelectedItem = ew.Type;

            EnableUIControls(ew);

            m_formSilenceMode = false;
        }

        /// <summary>
        /// Enable UI controls
        /// </summary>
        private void EnableUIControls(ElementWrapper ew) {
            // In Source mode only the details text is refreshed, and the editing panels are left
            // untouched.
            if (Mode == ComponentMode.Source) {
                m_elementToolTip.Text = FillElementDetailsToolTip(ew);
                return;
            }

            // Value nodes edit pipeline column metadata, ValueContent nodes edit a fixed value or
            // a variable, and any other node hides the Value group.
            switch (ew.ModelType) {
                case ElementWrapper.ModelElementType.Value:
                    m_elementsPanel.Visible = true;
                    m_destinationControlsPanel.Visible = true;
                    m_sourceControlsPanel.Visible = false;
                    m_sourceValueControlsPanel.Visible = false;

                    // Runs under the silence flag, so M_cboSourceTypeSelectedIndexChanged returns
                    // at once instead of rebuilding bindings.
                    m_cmbSourceType.SelectedItem = ew.SourceType;

                    var column = ew.Column;
                    // The data type's flags decide which of code page, length, precision and scale
                    // are enabled. A disabled field is shown empty rather than with its stored
                    // number. For example, for a type with a length but no precision, Length shows
                    // column.Length and Precision is blank and disabled.
                    var dataType = CommonDataTypesProvider.GetByDataType(ew.Column.DataType, LocaleId);

                    m_cmbDataType.SelectedItem = dataType;
                    m_txtOutputAlias.Text = ew.Column.Name;
                    m_txtCodePage.Enabled = dataType.HasCodePage;
                    m_txtCodePage.Text = dataType.HasCodePage ? column.CodePage.ToString() : string.Empty;
                    m_txtLength.Enabled = dataType.HasLength;
                    m_txtLength.Text = dataType.HasLength ? column.Length.ToString() : string.Empty;
                    m_txtPrecision.Enabled = dataType.HasPrecision;
                    m_txtPrecision.Text = dataType.HasPrecision ? column.Precision.ToString() : string.Empty;
                    m_txtScale.Enabled = dataType.HasScale;
                    m_txtScale.Text = dataType.HasScale ? column.Scale.ToString() : string.Empty;

                    break;
                case ElementWrapper.ModelElementType.ValueContent:
                    m_elementsPanel.Visible = true;
                    m_destinationControlsPanel.Visible = false;

                    m_cmbSourceType.SelectedItem = ew.SourceType;

                    string v = ew.ValueBinding.Value;

                    // For a variable binding, the combo selects the exact matching name, or
                    // nothing (index -1) when the name is absent. Otherwise the fixed-value box
                    // shows the stored text.
                    if (ew.SourceType == ElementWrapper.ModelSourceType.Variable) {
                        m_sourceControlsPanel.Visible = true;
                        m_sourceValueControlsPanel.Visible = false;
                        m_cmbValueVariables.SelectedIndex = m_cmbValueVariables.FindStringExact(v);
                    } else {
                        m_sourceControlsPanel.Visible = false;
                        m_sourceValueControlsPanel.Visible = true;
                        m_txtValue.Text = v;
                    }
                    break;
                default:
                    m_elementsPanel.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Fill element details tool tip
        /// </summary>
        private string FillElementDetailsToolTip(ElementWrapper ew) {
            // Starts with a blank line, then writes each line indented by two spaces as label,
            // space, value and CRLF. The name comes from the selected tree node, not from ew.
            // Column numbers are listed only when greater than zero, so a column with Length 50
            // and Precision 0 shows a Length line and no Precision line. The Scale line has no
            // trailing newline.
            var toolTip = new StringBuilder();
            string indent = new string(' ', 2);
            toolTip.Append(Environment.NewLine);
            toolTip.Append(indent + Res.XmlDestination.ElementPropertyName + '\x20' + m_treeView.SelectedNode.Text + "\r\n");
            toolTip.Append(indent + Res.XmlDestination.ElementPropertyType + '\x20' + GetNodeKind(ew) + "\r\n");
            if (ew.ModelType == ElementWrapper.ModelElementType.Value) {
                toolTip.Append(indent + Res.XmlDestination.ElementPropertyDataType + '\x20' + ew.Column.DataType + "\r\n");
                if (ew.Column.CodePage > 0)
                    toolTip.Append(indent + Res.XmlDestination.ElementPropertyCodePage + '\x20' + ew.Column.CodePage + "\r\n");
                if (ew.Column.Length > 0)
                    toolTip.Append(indent + Res.XmlDestination.ElementPropertyLength + '\x20' + ew.Column.Length + "\r\n");
                if (ew.Column.Precision > 0)
                    toolTip.Append(indent + Res.XmlDestination.ElementPropertyPrecision + '\x20' + ew.Column.Precision + "\r\n");
                if (ew.Column.Scale > 0)
                    toolTip.Append(indent + Res.XmlDestination.ElementPropertyScale + '\x20' + ew.Column.Scale);
            }
            return toolTip.ToString();
        }

        /// <summary>
        /// Get node kind
        /// </summary>
        /// <param name="ew">ElementWrapper</param>
        /// <returns>Node kind</returns>
        private string GetNodeKind(ElementWrapper ew) {
            // Uses the NodeType name and appends the mixed-content marker when the element's
            // inline complex type allows mixed text.
            string nodeKind = ew.Type.ToString();

            var element = ew.XmlSchemaObject as XmlSchemaElement;
            if (element != null) {
                var complexType = element.SchemaType as XmlSchemaComplexType;
                if (complexType != null && complexType.IsMixed)
                    nodeKind += Res.XmlDestination.NodeMixed;
            }

            return nodeKind;
        }

        /// <summary>
        /// M_CMB Data type SelectedIndexChanged
        /// </summary>
        private void M_cmbDataType_SelectedIndexChanged(object sender, EventArgs e) {
            // A user change of data type enables the boxes the type uses and resets all four to
            // the type's default text. Each Text assignment fires its TextChanged handler, which
            // already calls UpdateColumn; the final call writes the column even when no text
            // actually changed.
            if (m_formSilenceMode)
                return;

            if (m_treeView.SelectedNode == null)
                return;

            var dataType = m_cmbDataType.SelectedItem as CommonDataType;
            // ReSharper disable once PossibleNullReferenceException
            m_txtCodePage.Enabled = dataType.HasCodePage;
            m_txtLength.Enabled = dataType.HasLength;
            m_txtPrecision.Enabled = dataType.HasPrecision;
            m_txtScale.Enabled = dataType.HasScale;
            m_txtCodePage.Text = dataType.DefCodePageTxt;
            m_txtLength.Text = dataType.DefLengthTxt;
            m_txtPrecision.Text = dataType.DefPrecisionTxt;
            m_txtScale.Text = dataType.DefScaleTxt;

            UpdateColumn();
        }

        /// <summary>
        /// M_txt Code page TextChanged
        /// </summary>
        private void M_txtCodePage_TextChanged(object sender, EventArgs e) {
            // Every keystroke rewrites the whole column. Text that does not parse is stored as 0
            // through GetIntValue until the Validating handler rejects it when focus leaves.
            if (m_formSilenceMode)
                return;

            UpdateColumn();
        }

        /// <summary>
        /// M_txtLength TextChanged
        /// </summary>
        private void M_txtLength_TextChanged(object sender, EventArgs e) {
            if (m_formSilenceMode)
                return;

            UpdateColumn();
        }

        /// <summary>
        /// M_txt Precision TextChanged
        /// </summary>
        private void M_txt_PrecisionTextChanged(object sender, EventArgs e) {
            if (m_formSilenceMode)
                return;

            UpdateColumn();
        }

        /// <summary>
        /// M_txt Scale TextChanged
        /// </summary>
        private void M_txtScale_TextChanged(object sender, EventArgs e) {
            if (m_formSilenceMode)
                return;

            UpdateColumn();
        }

        /// <summary>
        /// Update column
        /// </summary>
        private void UpdateColumn() {
            // Always writes into the column of the currently selected node.
            var ew = TreeViewExtensions.GetElementWrapper(m_treeView.SelectedNode);
            UpdateColumn(ew);
        }

        /// <summary>
        /// Update column
        /// </summary>
        private void UpdateColumn(ElementWrapper ew) {
            // Copies the name, the data type and all four numbers, setting a number to 0 when the
            // selected type does not use it. For example, a type without scale stores Scale 0 even
            // if the box reads "3".
            var column = ew.Column;
            var selectedDataType = m_cmbDataType.SelectedItem as CommonDataType;

            column.Name = m_txtOutputAlias.Text;
            // ReSharper disable once PossibleNullReferenceException
            column.DataType = selectedDataType.DataType;
            column.CodePage = selectedDataType.HasCodePage ? GetIntValue(m_txtCodePage) : 0;
            column.Length = selectedDataType.HasLength ? GetIntValue(m_txtLength) : 0;
            column.Precision = selectedDataType.HasPrecision ? GetIntValue(m_txtPrecision) : 0;
            column.Scale = selectedDataType.HasScale ? GetIntValue(m_txtScale) : 0;
        }

        /// <summary>
        /// Get integer value of the text box, zero if not numeric
        /// </summary>
        internal static int GetIntValue(TextBox textBox) {
            // int.TryParse uses the current culture. Empty text, "abc" or a value beyond Int32
            // range all yield 0.
            int value;
            if (int.TryParse(textBox.Text, out value))
                return value;

            return 0;
        }

        /// <summary>
        /// Txt code page validating
        /// </summary>
        private void M_txtCodePageValidating(object sender, CancelEventArgs e) {
            // Setting Cancel keeps focus in the box until the text is fixed. The text must parse
            // as an integer, and CodePagesDictionary must return a non-blank name for that code
            // page.
            int codePage;
            if (!int.TryParse(((TextBox) sender).Text, out codePage)) {
                e.Cancel = true;
                MessageBox.Show(Res.XmlDestination.NumericRequired, Res.XmlDestination.DisplayName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            } else {
                var name = new CodePagesDictionary().GetNameByCodePage(codePage);
                if (string.IsNullOrWhiteSpace(name)) {
                    e.Cancel = true;
                    MessageBox.Show(Res.XmlDestination.InvalidCodePage, Res.XmlDestination.DisplayName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Txt length validating
        /// </summary>
        private void M_txtLengthValidating(object sender, CancelEventArgs e) {
            int length;
            if (!int.TryParse(((TextBox) sender).Text, out length)) {
                e.Cancel = true;
                MessageBox.Show(Res.XmlDestination.NumericRequired, Res.XmlDestination.DisplayName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            } else {
                // The bounds come from the selected data type and are inclusive. With bounds of 1
                // and 10, the values 0 and 11 are rejected while 1 and 10 pass; the message shows
                // both bounds.
                var dataType = m_cmbDataType.SelectedItem as CommonDataType;
                int min = ControlUtils.GetMinimalLength(dataType.DataType);
                int max = ControlUtils.GetMaximalLength(dataType.DataType);
                if (length < min || length > max) {
                    e.Cancel = true;
                    MessageBox.Show(string.Format(Res.XmlDestination.InvalidLength_2P, min, max),
                        Res.XmlDestination.DisplayName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Txt precision validating
        /// </summary>
        private void M_txtPrecisionValidating(object sender, CancelEventArgs e) {
            // Same pattern as length: the value must parse and lie within the inclusive precision
            // bounds for the selected data type.
            int precision;
            if (!int.TryParse(((TextBox) sender).Text, out precision)) {
                e.Cancel = true;
                MessageBox.Show(Res.XmlDestination.NumericRequired, Res.XmlDestination.DisplayName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            } else {
                var dataType = m_cmbDataType.SelectedItem as CommonDataType;
                int min = ControlUtils.GetMinimalPrecision(dataType.DataType);
                int max = ControlUtils.GetMaximalPrecision(dataType.DataType);
                if (precision < min || precision > max) {
                    e.Cancel = true;
                    MessageBox.Show(string.Format(Res.XmlDestination.InvalidPrecision_2P, min, max),
                        Res.XmlDestination.DisplayName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Txt scale validating
        /// </summary>
        private void M_txtScaleValidating(object sender, CancelEventArgs e) {
            // Same pattern again, using the inclusive scale bounds for the selected data type.
            int scale;
            if (!int.TryParse(((TextBox) sender).Text, out scale)) {
                e.Cancel = true;
                MessageBox.Show(Res.XmlDestination.NumericRequired, Res.XmlDestination.DisplayName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            } else {
                var dataType = m_cmbDataType.SelectedItem as CommonDataType;
                int min = ControlUtils.GetMinimalScale(dataType.DataType);
                int max = ControlUtils.GetMaximalScale(dataType.DataType);
                if (scale < min || scale > max) {
                    e.Cancel = true;
                    MessageBox.Show(string.Format(Res.XmlDestination.InvalidScale_2P, min, max),
                        Res.XmlDestination.DisplayName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Btn load from XSD file click
        /// </summary>
        private void M_btnLoadFromSchemaFile_Click(object sender, EventArgs e) {
            // The XSD and XML buttons differ only in the file type and filter they pass to the
            // shared loader.
            LoadFromSchemaFile(SchemaFileType.Xsd, Consts.XsdFileFilter);
        }

        /// <summary>
        /// Btn load from XML file click
        /// </summary>
        private void M_btnLoadFromXmlFile_Click(object sender, EventArgs e) {
            LoadFromSchemaFile(SchemaFileType.Xml, Consts.XmlFileFilter);
        }

        /// <summary>
        /// Btn load model
        /// </summary>
        private void M_btnLoadModel_Click(object sender, EventArgs e) {
            // The model button reads the file as model text in both modes; only the offered
            // extension changes with Mode.
            string filter = Mode == ComponentMode.Source ? Consts.XsmFileFilter : Consts.XdmFileFilter;
            LoadFromSchemaFile(SchemaFileType.Xdm, filter);
        }

        /// <summary>
        /// Btn load from clipboard click
        /// </summary>
        private void M_btnFromClpBoardClick(object sender, EventArgs e) {
            // TriggerValidation is raised only when the import succeeds. Any exception during
            // parsing or import is shown to the user instead of propagating.
            try {
                if (LoadFromMetadataSchemaInClipboard(Clipboard.GetText()))
                    triggerValidation?.Invoke(this, EventArgs.Empty);
            } catch (Exception ex) {
                UtilsUI.ShowException(ex);
            }
        }

        /// <summary>
        /// Btn save model click
        /// </summary>
        private void M_btnSaveModelClick(object sender, EventArgs e) {
            OnModelSave();
        }

        /// <summary>
        /// Load from schema
        /// </summary>
        /// <param name="fileType">Load type: XML, XSD, XSM, XDM</param>
        /// <param name="filter">Open file dialog filter</param>
        private void LoadFromSchemaFile(SchemaFileType fileType, string filter) {
            // On OK, dispatches by file type; a model file goes through the Model setter, which
            // rebuilds the tree. TriggerValidation is raised whether or not a file was chosen.
            var openFileDialog = new OpenFileDialog { Filter = filter };

            // Open schema file name
            if (openFileDialog.ShowDialog() == DialogResult.OK) {
                switch (fileType) {
                    case SchemaFileType.Xml:
                        LoadFromXml(openFileDialog.FileName, string.Empty);
                        break;
                    case SchemaFileType.Xsd:
                        LoadFromXsd(openFileDialog.FileName);
                        break;
                    case SchemaFileType.Xdm:
                        Model = File.ReadAllText(openFileDialog.FileName);
                        break;
                }
            }
            triggerValidation?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Load from XML file
        /// </summary>
        /// <param name="fileName">File path</param>
        /// <param name="xmlSample">XmlSample</param>
        private void LoadFromXml(string fileName, string xmlSample) {
            // Infers a schema from the sample string or the file. An inference error is shown and
            // the load stops. Inference yields more than one schema (for example, one per target
            // namespace), and that case is reported as an error instead of being imported.
            XmlSchemaSet schemaSet;

            using (XmlReader xmlReader = CreateXmlReader(fileName, xmlSample)) {
                var schemaInference = new XmlSchemaInference();
                try {
                    schemaSet = schemaInference.InferSchema(xmlReader);
                } catch (Exception ex) {
                    UtilsUI.ShowException(ex);
                    return;
                }
            }

            var schemaList = schemaSet.Schemas();
            if (schemaList.Count > 1) {
                MessageBox.Show(Res.XmlDestination.XMLMoreThanOneSchema, Res.XmlDestination.DisplayName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            } else {
                // Schemas() returns a non-generic collection, so its single schema is read through
                // an enumerator.
                System.Collections.IEnumerator enumerator = schemaList.GetEnumerator();
                enumerator.MoveNext();
                var schema = enumerator.Current as XmlSchema;

                // Files pass their directory to the importer and samples pass an empty path. If
                // the import fails, a warning shows the inferred schema text with its line breaks
                // replaced by spaces.
                if (!ImportXsdSchema(schema, fileName != string.Empty ? Path.GetDirectoryName(fileName) : string.Empty)) {

                    InformationBox.Show(string.Format(Res.XmlDestination.XMLResultingWrongXSD_1P, XsdSchemaImporter.ConvertSchemaToString(schema))
                                            .Replace(Environment.NewLine, " "),
                                        new object[] { Res.XmlDestination.DisplayName, InformationBoxIcon.Warning });
                }
            }
        }

        /// <summary>
        /// Creat XML reader by xml file or xml string
        /// </summary>
        private XmlReader CreateXmlReader(string path, string xmlSample) {
            XmlReader xmlReader;
            // A non-empty sample wins. CloseInput makes disposing the reader also close the
            // StringReader; otherwise the reader opens the path directly.
            if (xmlSample != string.Empty) {
                xmlReader = XmlReader.Create(new StringReader(xmlSample), new XmlReaderSettings { CloseInput = true });
            } else {
                xmlReader = XmlReader.Create(path);
            }

            return xmlReader;
        }

        /// <summary>
        /// Load from XSD file
        /// </summary>
        /// <param name="fileName">File path</param>
        private void LoadFromXsd(string fileName) {
            // A null schema means _ReadSchema has already shown the error, so nothing more is
            // done.
            XmlSchema schema = _ReadSchema(fileName);
            if (schema != null)
                ImportXsdSchema(schema, Path.GetDirectoryName(fileName));
        }

        /// <summary>
        /// Reads a schema through the importer. Any exception is shown to the user and turned into
        /// a null result.
        /// </summary>
        public XmlSchema _ReadSchema(string fullFileName) {
            XmlSchema schema;
            // load and read schema
            try {
                schema = m_schemaImporter.ReadSchema(fullFileName);
            } catch (Exception ex) {
                UtilsUI.ShowException(ex);
                return null;
            }
            return schema;
        }

        /// <summary>
        /// Checks the clipboard text with XmlFileHelper, builds a root SchemaNode, converts it to
        /// XSD and imports it. Column metadata from the converter is then copied into the inputs.
        /// The editor is refreshed afterwards because the selection made during import displayed
        /// the metadata from before that update.
        /// </summary>
        private bool LoadFromMetadataSchemaInClipboard(string schemaStringText) {
            var fileHelper = new XmlFileHelper(null);

            string message;
            if (!fileHelper.IsSchemaValid(schemaStringText, out message)) {
                InformationBox.Show(message.Replace(Environment.NewLine, " "),
                                    new object[] { Res.XmlDestination.ImportGenericSchemaTitle, InformationBoxIcon.Warning });
                return false;
            }

            SchemaNode schemaRootNode = CreateSchemaNode(fileHelper.ExtractSchemaNodes(schemaStringText));
            if (schemaRootNode == null)
                return false;

            var schemaConverter = new ComponentSchemaToXsd();
            if (!ImportXsdSchema(schemaConverter.Convert(schemaRootNode), string.Empty))
                return false;

            UpdateInputMetadata(schemaConverter.MetadataByXPath);

            if (m_treeView.SelectedNode != null)
                UpdateElementEditor(m_treeView.SelectedNode);

            return true;
        }

        /// <summary>
        /// A single node that has fields becomes the root as it is. Otherwise the user is asked for
        /// a root name (default "root") and all nodes become its fields. A blank answer, which is
        /// also what InputBox returns on cancel, is rejected, and the name must pass
        /// XmlConvert.VerifyName, so "1root" or "my root" are refused.
        /// </summary>
        private SchemaNode CreateSchemaNode(List<SchemaNode> fileHelperSchemaNodes) {
            // create SchemaNode from node name and node fields

            SchemaNode schemaRootNode = null;
            if (fileHelperSchemaNodes.Count == 1 && fileHelperSchemaNodes [0].fields != null)
                schemaRootNode = fileHelperSchemaNodes [0];
            else {
                schemaRootNode = new SchemaNode {
                    name = Interaction.InputBox(Res.XmlDestination.ImportGenericSchemaRootPrompt,
                        Res.XmlDestination.ImportGenericSchemaTitle, "root", -1, -1),
                    fields = fileHelperSchemaNodes
                };
            }

            if (string.IsNullOrWhiteSpace(schemaRootNode.name)) {
                MessageBox.Show(Res.XmlDestination.RootElementEmptyName, Res.XmlDestination.ImportGenericSchemaTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            try {
                XmlConvert.VerifyName(schemaRootNode.name);
            } catch (Exception ex) {
                MessageBox.Show(string.Format(Res.XmlDestination.ImportGenericSchemaInvalidRootName_2P, schemaRootNode.name, ex.Message), Res.XmlDestination.ImportGenericSchemaTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            return schemaRootNode;
        }

        /// <summary>
        /// For each input column whose XPath is a key in the converter's map, copies the data type,
        /// length, precision, scale and code page; the column name is left unchanged. Each column
        /// must carry exactly one XPathColumn property, as Single requires. Columns with a blank
        /// XPath or no match are not changed.
        /// </summary>
        private void UpdateInputMetadata(Dictionary<string, RefreshColumn> schemaMetaData) {
            foreach (XmlInputOutput input in m_schemaImporter.Inputs) {
                foreach (RefreshColumn column in input.Columns) {
                    // get column XPath
                    var xPath = column.Properties.Single(property => property.Name == UsedProps.XPathColumn).Value as string;
                    RefreshColumn matchedColumn;
                    if (!string.IsNullOrWhiteSpace(xPath) && schemaMetaData.TryGetValue(xPath, out matchedColumn)) {
                        // update pipeline metadata using settings from converted XSD metadata
                        column.DataType = matchedColumn.DataType;
                        column.Length = matchedColumn.Length;
                        column.Precision = matchedColumn.Precision;
                        column.Scale = matchedColumn.Scale;
                        column.CodePage = matchedColumn.CodePage;
                    }
                }
            }
        }

        /// <summary>
        /// Save Xml object model to XML file.
        /// </summary>
        private void OnModelSave() {
            // The filter follows Mode, and the dialog is disposed by the using block. Cancelling
            // writes nothing; OK writes the importer's current model text to the chosen file.
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = Mode == ComponentMode.Source ? Consts.XsmFileFilter : Consts.XdmFileFilter;
            using (saveFileDialog) {
                if (saveFileDialog.ShowDialog() == DialogResult.OK) 
                    File.WriteAllText(saveFileDialog.FileName, Model);
            }
        }

        /// <summary>
        /// Cbo source type SelectedIndexChanged
        /// </summary>
        private void M_cboSourceTypeSelectedIndexChanged(object sender, EventArgs e) {
            // Changes how the selected value node is fed. Choosing Empty turns it into a column of
            // a folder's input, while Source or Variable turns it into a value binding. Any
            // columns or bindings left over from the previous choice are removed first. Afterwards
            // the editor is redrawn and validation is raised.
            if (m_formSilenceMode)
                return;

            if (m_treeView.SelectedNode == null)
                return;
            
            TreeNode node = m_treeView.SelectedNode;
            var ew = TreeViewExtensions.GetElementWrapper(node);
            var cbo = (ComboBox) sender;

            if (cbo.SelectedItem != null) {
                switch ((ElementWrapper.ModelSourceType) cbo.SelectedItem) {
                    case ElementWrapper.ModelSourceType.Empty:
                        // The old binding is dropped and a column is created for the same schema
                        // object, with a new wrapper replacing the node's Tag.
                        m_schemaImporter.ValueBindings.Remove(ew.ValueBinding);
                        RefreshColumn column = m_schemaImporter.CreateColumn(ew.XmlSchemaObject);
                        node.Tag = new ElementWrapper(ew.XmlSchemaObject, column, ElementWrapper.NodeType.Column);

                        TreeNode rootTn = GetFolderTreeNode(node);
                        
                        if (rootTn == null) {
                            // With no folder ancestor, the root node is made a folder: an input is
                            // created for the root element, inserted at index 0, and set up on the
                            // root node.
                            rootTn = GetRootTreeNode(node);
                            var xmlElement = TreeViewExtensions.GetElementWrapper(rootTn).XmlSchemaObject as XmlSchemaElement;
                            XmlInputOutput xmlInput = m_schemaImporter.CreateInput(xmlElement, true);

                            m_schemaImporter.Inputs.Insert(0, xmlInput);
                            m_schemaImporter.SetupInputNode(xmlElement, xmlInput, rootTn);
                        } 
                            
                        // The folder's column list is rebuilt from the tree, so the new column
                        // appears in tree order alongside its siblings.
                        TreeViewExtensions.GetElementWrapper(rootTn).Input.Columns = GetRefreshColumns(rootTn);
                        break;
                    case ElementWrapper.ModelSourceType.Source:
                    case ElementWrapper.ModelSourceType.Variable:
                        // Leaving Empty removes the node's column from its folder's input. If that
                        // folder is the root, other inputs exist and no columns remain, the input
                        // at index 0 is removed and the root goes back to a plain complex node,
                        // reversing the Empty case above.
                        if (ew.SourceType == ElementWrapper.ModelSourceType.Empty) {
                            TreeNode folderNode = GetFolderTreeNode(node);
                            ElementWrapper folderEW = TreeViewExtensions.GetElementWrapper(folderNode);
                            XmlInputOutput xmlInput = folderEW.Input;
                            xmlInput.Columns.Remove(ew.Column);

                            if (folderNode.Parent == null && m_schemaImporter.Inputs.Count > 1 && xmlInput.Columns.Count == 0) {
                                m_schemaImporter.Inputs.RemoveAt(0);
                                XsdSchemaImporter.SetupComplexNode(folderEW.XmlSchemaObject as XmlSchemaElement, folderNode);
                            }
                        } else {
                            m_schemaImporter.ValueBindings.Remove(ew.ValueBinding);
                        }
                        
                        // The new binding takes the node's XPath, and IsVariable is true only when
                        // Variable is the selected source type.
                        var valueBinding = new XmlDestination.ValueBinding();
                        valueBinding.XPath = ew.XmlSchemaObject.GetXPath();
                        valueBinding.IsVariable = ((ElementWrapper.ModelSourceType) m_cmbSourceType.SelectedItem == ElementWrapper.ModelSourceType.Variable);
                        node.Tag = new ElementWrapper(ew.XmlSchemaObject, valueBinding, ElementWrapper.NodeType.Column);
                        m_schemaImporter.ValueBindings.Add(valueBinding);
                        break;
                }
            }

            // Redraws the panels for the new wrapper under the silence flag, which also selects
            // the matching variable or value control.
            UpdateElementEditor(node);
            
            triggerValidation?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Cbo value variables SelectedIndexChanged
        /// </summary>
        private void M_cmbValueVariablesSelectedIndexChanged(object sender, EventArgs e) {
            // Stores the chosen variable in the selected node's binding; index -1 clears it.
            // Picking the new-variable entry suggests the element or attribute name (default
            // "Variable") to the host factory.
            if (m_formSilenceMode)
                return;

            if (m_treeView.SelectedNode == null)
                return;

            XmlDestination.ValueBinding valueBinding = TreeViewExtensions.GetElementWrapper(m_treeView.SelectedNode).ValueBinding;
            if (m_cmbValueVariables.SelectedIndex == -1) {
                valueBinding.Value = null;
            } else {
                string selectedVariable = m_cmbValueVariables.SelectedItem.ToString();
                if (selectedVariable == Res.Common.NEW_VARIABLE) {
                    // suggest the element or attribute name as variable name
                    string variableName = "Variable";
                    XmlSchemaObject xmlSchemaObject = TreeViewExtensions.GetElementWrapper(m_treeView.SelectedNode).XmlSchemaObject;
                    var element = xmlSchemaObject as XmlSchemaElement;
                    if (element != null)
                        variableName = element.Name;
                    var attribute = xmlSchemaObject as XmlSchemaAttribute;
                    if (attribute != null)
                        variableName = attribute.Name;

                    // On success the combo is refilled and the new qualified name is selected.
                    // Those changes can run this handler again while the silence flag is off, but
                    // the assignment that follows stores the qualified name in any case. A null
                    // result clears both the selection and the binding.
                    Variable variable = CreateNewVariableFunc(variableName);
                    if (variable != null) {
                        InitializeVariablesCombo();
                        m_cmbValueVariables.SelectedItem = variable.QualifiedName;
                        valueBinding.Value = variable.QualifiedName;
                    } else {
                        m_cmbValueVariables.SelectedIndex = -1;
                        valueBinding.Value = null;
                    }
                } else if (selectedVariable == Res.Common.EmptyVariable) {
                    // Picking the empty entry deselects the combo and clears the binding, matching
                    // the result of index -1.
                    m_cmbValueVariables.SelectedIndex = -1;
                    valueBinding.Value = null;
                } else {
                    valueBinding.Value = selectedVariable;
                }
            }

            triggerValidation?.Invoke(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// Txt value TextChanged
        /// </summary>
        private void M_txtValueTextChanged(object sender, EventArgs e) {
            // Each keystroke stores the text straight into the binding; this handler raises no
            // validation.
            if (m_formSilenceMode)
                return;

            if (m_treeView.SelectedNode == null)
                return;
            UpdateValueSource(m_treeView.SelectedNode);
        }

        /// <summary>
        /// Update value source
        /// </summary>
        private void UpdateValueSource(TreeNode tn) {
            // Expects the node to carry a wrapper with a ValueBinding, as ValueContent nodes do
            // when the fixed-value box is visible.
            var ew = TreeViewExtensions.GetElementWrapper(tn);
            ew.ValueBinding.Value = m_txtValue.Text;
        }

        #endregion
    }
}
