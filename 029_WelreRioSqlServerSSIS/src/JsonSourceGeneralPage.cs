/*
 * A designer page for an SSIS data-flow JSON source lets the user choose where JSON comes from
 * (typed directly, a package variable, or flat-file connections) and set the layout, codepage and
 * schema text. LoadData copies the component's custom properties into the controls, SetSourceType
 * shows only the panels that fit the chosen source, and the SavePageState handler writes the
 * controls back. _state keeps the JSON string from the last load or metadata update, so
 * SetupMetadata runs only when that text changes. Components that still hold the old file-path
 * property are marked _legacy and fail validation until the user opens the source dropdown, which
 * moves them to the file-connection source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://help.example/ssis/json-source")]
    internal sealed class JsonSourceGeneralPage : BaseDataFlowComponentPage
    {
        /// <summary>
        /// LegacyFile is the extra string item shown in the source combo for components still using
        /// the old file-path property.
        /// </summary>
        internal static class Consts
        {
            public const string LegacyFile = "Legacy File";
        }

        private Label lblRowType;
        private ComboBox _cboContentSource;
        private Label lblFileLocation;
        private Label _lblContent;
        private EditBox _txtContent;
        private TextBox _txtFileLocation;
        private Button _btnBrowse;
        private Panel _cbcFileProps;
        private ComboBox _cboFileCodepage;
        private Label _lblFileCodepage;
        private Panel _cbcFileCodepage;
        private Panel _cbcVariable;
        private Panel _cbcFileFormat;
        private Label _lblVariable;
        private ComboBox _cboVariable;
        private Panel _pnlContentSource;
        private TableLayoutPanel _tblLayout;
        private Panel _pnlContent;
        private ComboBox _cboFileFormat;
        private Label _lblFileFormat;
        private Button _btnGenerateFromSample;
        private ToolTip _toolTip;
        private Button _btnHelp;
        private Panel _cbcMultiFileProps;
        private ComboBox _cboConnection;
        private Label _lblFileCodePage;
        private MenuButton _ddmContentSource;
        private ContextMenuStrip _ccm;
        private System.ComponentModel.IContainer _components;

        /// <summary>
        /// Baseline JSON string from SaveState, taken at load and after each metadata update; the
        /// save handler compares against it.
        /// </summary>
        private string _state = string.Empty;
        private JsonFileHelper _jsonFileHelper;
        /// <summary>
        /// True only when the source is File and the component still has the JsonFileProperty
        /// custom property; cleared in cboContentSource_DropDown.
        /// </summary>
        private bool _legacy;
        /// <summary>
        /// Holds FLATFILE connection names only, so cboConnection_SelectedIndexChanged can tell
        /// single-file choices from multi-file ones.
        /// </summary>
        private string[] _connections;
        /// <summary>
        /// Set while the source combo is refilled, so cboContentSource_SelectedIndexChanged ignores
        /// the selections made in between.
        /// </summary>
        private bool _changingSelection;

        public JsonSourceGeneralPage()
        {
            InitializeComponent();

            // Menu order matters: ccm_ItemClicked treats index 0 as single file and any other
            // index as multiple files.
            _ccm.Items.Add(Res.Connections.SingleFile);
            _ccm.Items.Add(Res.Connections.MultipleFiles);
            _ccm.ItemClicked += ccm_ItemClicked;

            InitializeFileFormatCombo();
            InitializeFileCodepageCombo();

            SavePageState += JsonSourceGeneralPage_SavePageState;
        }

        /// <summary>
        /// Stored as an int custom property, with Direct passed as the fallback value.
        /// </summary>
        private JsonSource.JsonContentSource JsonContentSource
        {
            get => (JsonSource.JsonContentSource)GetPropertyAsInt(JsonSource.Consts.JsonSourceProperty, (int)JsonSource.JsonContentSource.Direct);

            set => SetProperty(JsonSource.Consts.JsonSourceProperty, (int)value);
        }

        private string JsonFileLocation
        {
            get => GetPropertyAsString(JsonSource.Consts.JsonFileProperty);

            set => SetProperty(JsonSource.Consts.JsonFileProperty, value);
        }

        private int FileCodepage
        {
            // 65001 is the Windows code page number for UTF-8, passed as the fallback value.
            get => GetPropertyAsInt(JsonSource.Consts.JsonEncodingCodePageProperty, 65001);

            set => SetProperty(JsonSource.Consts.JsonEncodingCodePageProperty, value);
        }

        private JsonSource.JsonFileFormat FileFormat
        {
            // LoadData and the save handler use the combo's SelectedIndex as this enum value, so
            // the combo order must match the enum order.
            get => (JsonSource.JsonFileFormat)GetPropertyAsInt(JsonSource.Consts.JsonFileFormat,
                (int)JsonSource.JsonFileFormat.LineDelimitedJson);

            set => SetProperty(JsonSource.Consts.JsonFileFormat, (int)value);
        }

        private string JsonStringVariable
        {
            get => GetPropertyAsString(JsonSource.Consts.JsonStringVariableProperty);

            set => SetProperty(JsonSource.Consts.JsonStringVariableProperty, value);
        }

        private string JsonString
        {
            get => GetPropertyAsString(JsonSource.Consts.JsonStringProperty);

            set => SetProperty(JsonSource.Consts.JsonStringProperty, value);
        }

        /// <summary>
        /// Builds the controls and wires their handlers. The single-file path panel and the
        /// multi-file connection panel share table row 2, and SetSourceType keeps only one visible.
        /// Browse stores the chosen path and switches the layout to Json for a .json extension. In
        /// the variable combo, the new-variable entry prompts for a string variable, reloads the
        /// list and selects it. Cancelling that prompt, or picking the empty entry, clears both the
        /// selection and the stored variable name. Any other pick is stored only when it differs
        /// from the current value.
        /// </summary>
        private void InitializeComponent()
        {
            _components = new System.ComponentModel.Container();
            lblRowType = new Label();
            _cboContentSource = new ComboBox();
            lblFileLocation = new Label();
            _lblContent = new Label();
            _btnHelp = new Button();
            _btnGenerateFromSample = new Button();
            _txtContent = new EditBox();
            _txtFileLocation = new TextBox();
            _btnBrowse = new Button();
            _cbcFileProps = new Panel();
            _cboConnection = new ComboBox();
            _lblFileCodePage = new Label();
            _ddmContentSource = new MenuButton();
            _ccm = new ContextMenuStrip(_components);
            _cbcFileFormat = new Panel();
            _cboFileFormat = new ComboBox();
            _lblFileFormat = new Label();
            _cboFileCodepage = new ComboBox();
            _lblFileCodepage = new Label();
            _cbcVariable = new Panel();
            _lblVariable = new Label();
            _cboVariable = new ComboBox();
            _pnlContentSource = new Panel();
            _tblLayout = new TableLayoutPanel();
            _pnlContent = new Panel();
            _cbcMultiFileProps = new Panel();
            _cbcFileCodepage = new Panel();
            _cbcFileProps.SuspendLayout();
            _cbcVariable.SuspendLayout();
            _pnlContentSource.SuspendLayout();
            _cbcFileFormat.SuspendLayout();
            _tblLayout.SuspendLayout();
            _pnlContent.SuspendLayout();
            _cbcMultiFileProps.SuspendLayout();
            _cbcFileCodepage.SuspendLayout();
            SuspendLayout();
            // 
            // lblRowType
            // 
            lblRowType.AutoSize = true;
            lblRowType.Location = new System.Drawing.Point(3, 8);
            lblRowType.Name = "lblRowType";
            lblRowType.Size = new System.Drawing.Size(44, 13);
            lblRowType.TabIndex = 3;
            lblRowType.Text = "Format:";
            // 
            // cboContentSource
            // 
            _cboContentSource.DropDownStyle = ComboBoxStyle.DropDownList;
            _cboContentSource.FormattingEnabled = true;
            _cboContentSource.Location = new System.Drawing.Point(70, 5);
            _cboContentSource.Name = "cboContentSource";
            _cboContentSource.Size = new System.Drawing.Size(70, 21);
            _cboContentSource.TabIndex = 4;
            _cboContentSource.SelectedIndexChanged += cboContentSource_SelectedIndexChanged;
            _cboContentSource.DropDown += cboContentSource_DropDown;
            // 
            // lblFileLocation
            // 
            lblFileLocation.AutoSize = true;
            lblFileLocation.Location = new System.Drawing.Point(3, 3);
            lblFileLocation.Name = "lblFileLocation";
            lblFileLocation.Size = new System.Drawing.Size(52, 13);
            lblFileLocation.TabIndex = 9;
            lblFileLocation.Text = "Location:";
            // 
            // _lblContent
            // 
            _lblContent.Location = new System.Drawing.Point(3, 4);
            _lblContent.Name = "_lblContent";
            _lblContent.AutoSize = true;
            _lblContent.Size = new System.Drawing.Size(49, 26);
            _lblContent.TabIndex = 18;
            _lblContent.Text = "Schema:";
            //
            // _btnHelp
            //
            _btnHelp.FlatAppearance.BorderSize = 0;
            _btnHelp.FlatStyle = FlatStyle.Flat;
            _btnHelp.BackgroundImage = Properties.Resources.help;
            _btnHelp.BackgroundImageLayout = ImageLayout.Zoom;
            _btnHelp.Location = new System.Drawing.Point(47, 4);
            _btnHelp.Name = "_btnHelp";
            _btnHelp.Size = new System.Drawing.Size(13, 13);
            _btnHelp.TabIndex = 19;
            _btnHelp.UseVisualStyleBackColor = true;
            _btnHelp.Click += (a, b) => DocUtils.DisplayDocumentation(DocUtils.OnlineDoc.JSON_SOURCE_EDITOR);

            var toolTip = new ToolTip();
            toolTip.SetToolTip(_btnHelp, Res.Common.HelpToolTip);

            // _btnGenerateFromSample
            _btnGenerateFromSample.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            _btnGenerateFromSample.Image = Properties.Resources.from_template_16x16;
            _btnGenerateFromSample.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            _btnGenerateFromSample.Location = new System.Drawing.Point(420, 1);
            _btnGenerateFromSample.Size = new System.Drawing.Size(18, 19);
            _btnGenerateFromSample.TabIndex = 21;
            _btnGenerateFromSample.Name = "";
            _btnGenerateFromSample.Click += _btnGenerateFromSample_Click;

            _toolTip = new ToolTip();
            _toolTip.SetToolTip(_btnGenerateFromSample, Res.JsonSource.GenerateJsonSchemaFromSample);

            _txtContent.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                                   | AnchorStyles.Left)
                                                  | AnchorStyles.Right)));
            _txtContent.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _txtContent.Format = ".json";
            _txtContent.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            _txtContent.Location = new System.Drawing.Point(70, 0);
            _txtContent.Margin = new System.Windows.Forms.Padding(0);
            _txtContent.MinimumSize = new System.Drawing.Size(200, 100);
            _txtContent.Name = "_txtContent";
            _txtContent.ShowFormat = false;
            _txtContent.Size = new System.Drawing.Size(370, 255);
            _txtContent.TabIndex = 20;
            // 
            // txtFileLocation
            // 
            _txtFileLocation.Anchor =
                ((AnchorStyles)
                    ((AnchorStyles.Top | AnchorStyles.Left)
                     | AnchorStyles.Right));
            _txtFileLocation.Location = new System.Drawing.Point(70, 0);
            _txtFileLocation.Name = "txtFileLocation";
            _txtFileLocation.Size = new System.Drawing.Size(241, 21);
            _txtFileLocation.TabIndex = 10;
            // 
            // BrowseButton
            // 
            _btnBrowse.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            _btnBrowse.Location = new System.Drawing.Point(321, -1);
            _btnBrowse.Name = "BrowseButton";
            _btnBrowse.Size = new System.Drawing.Size(82, 19);
            _btnBrowse.TabIndex = 11;
            _btnBrowse.Text = "Browse...";
            _btnBrowse.UseVisualStyleBackColor = true;
            _btnBrowse.Click += (a, b) =>
            {
                var dlg = new OpenFileDialog {Filter = Res.Common.JsonFileFilter};
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    _txtFileLocation.Text = dlg.FileName;

                    if (Path.GetExtension(dlg.FileName).ToLower() == ".json")
                        _cboFileFormat.SelectedValue = JsonSource.JsonFileFormat.Json;
                }

                FireValidationChangedEvent();
            };
            // 
            // contentSourceFile
            // 
            _cbcFileProps.Dock = DockStyle.Fill;
            _cbcFileProps.Controls.Add(lblFileLocation);
            _cbcFileProps.Controls.Add(_btnBrowse);
            _cbcFileProps.Controls.Add(_txtFileLocation);
            _cbcFileProps.Location = new System.Drawing.Point(0, 0);
            _cbcFileProps.Margin = new Padding(0);
            _cbcFileProps.Name = "contentSourceFile";
            _cbcFileProps.Size = new System.Drawing.Size(405, 21);
            _cbcFileProps.TabIndex = 8;
            _cbcFileProps.Visible = false;
            // 
            // cboSingleCodepage
            // 
            _cboConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            _cboConnection.FormattingEnabled = true;
            _cboConnection.Location = new System.Drawing.Point(70, 0);
            _cboConnection.Name = "cboSingleCodepage";
            _cboConnection.Size = new System.Drawing.Size(210, 21);
            _cboConnection.TabIndex = 10;
            _cboConnection.SelectedIndexChanged += cboConnection_SelectedIndexChanged;
            // 
            // lblFileCodepage
            // 
            _lblFileCodePage.AutoSize = true;
            _lblFileCodePage.Location = new System.Drawing.Point(3, 3);
            _lblFileCodePage.Name = "lblFileCodepage";
            _lblFileCodePage.Size = new System.Drawing.Size(70, 13);
            _lblFileCodePage.TabIndex = 9;
            _lblFileCodePage.Text = "File Codepage:";
            // 
            // ddmContentSource
            // 
            _ddmContentSource.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _ddmContentSource.Location = new System.Drawing.Point(300, -1);
            _ddmContentSource.Menu = _ccm;
            _ddmContentSource.Name = "ddmContentSource";
            _ddmContentSource.ShowMenuUnderCursor = false;
            _ddmContentSource.Size = new System.Drawing.Size(70, 19);
            _ddmContentSource.TabIndex = 11;
            _ddmContentSource.Text = "Single file";
            _ddmContentSource.UseVisualStyleBackColor = true;
            // 
            // ccm
            // 
            _ccm.Name = "ccm";
            _ccm.Size = new System.Drawing.Size(61, 4);
            //
            // contentSourceMultiFiles
            //
            _cbcMultiFileProps.Dock = DockStyle.Fill;
            _cbcMultiFileProps.Controls.Add(_cboConnection);
            _cbcMultiFileProps.Controls.Add(_lblFileCodePage);
            _cbcMultiFileProps.Controls.Add(_ddmContentSource);
            _cbcMultiFileProps.Location = new System.Drawing.Point(0, 0);
            _cbcMultiFileProps.Margin = new Padding(0);
            _cbcMultiFileProps.Name = "contentSourceMultiFiles";
            _cbcMultiFileProps.Size = new System.Drawing.Size(405, 21);
            _cbcMultiFileProps.TabIndex = 8;
            _cbcMultiFileProps.Visible = false;
            // 
            // cboFileFormat
            // 
            _cboFileFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            _cboFileFormat.FormattingEnabled = true;
            _cboFileFormat.Location = new System.Drawing.Point(70, 0);
            _cboFileFormat.Name = "cboFileFormat";
            _cboFileFormat.Size = new System.Drawing.Size(70, 21);
            _cboFileFormat.TabIndex = 16;
            // 
            // label7
            // 
            _lblFileFormat.AutoSize = true;
            _lblFileFormat.Location = new System.Drawing.Point(3, 3);
            _lblFileFormat.Name = "label7";
            _lblFileFormat.Size = new System.Drawing.Size(45, 13);
            _lblFileFormat.TabIndex = 15;
            _lblFileFormat.Text = "Layout:";
            // 
            // cboFileCodepage
            // 
            _cboFileCodepage.DropDownStyle = ComboBoxStyle.DropDownList;
            _cboFileCodepage.DropDownWidth = 190;
            _cboFileCodepage.FormattingEnabled = true;
            _cboFileCodepage.Location = new System.Drawing.Point(70, 0);
            _cboFileCodepage.Name = "cboFileCodepage";
            _cboFileCodepage.Size = new System.Drawing.Size(210, 21);
            _cboFileCodepage.TabIndex = 13;
            // 
            // label6
            // 
            _lblFileCodepage.AutoSize = true;
            _lblFileCodepage.Location = new System.Drawing.Point(3, 3);
            _lblFileCodepage.Name = "label6";
            _lblFileCodepage.Size = new System.Drawing.Size(54, 13);
            _lblFileCodepage.TabIndex = 12;
            _lblFileCodepage.Text = "Codepage:";
            // 
            // cbcFileCodepage
            // 
            _cbcFileCodepage.Dock = DockStyle.Fill;
            _cbcFileCodepage.Controls.Add(_cboFileCodepage);
            _cbcFileCodepage.Controls.Add(_lblFileCodepage);
            _cbcFileCodepage.Location = new System.Drawing.Point(0, 0);
            _cbcFileCodepage.Margin = new Padding(0);
            _cbcFileCodepage.Name = "cbcFileCodepage";
            _cbcFileCodepage.Size = new System.Drawing.Size(405, 21);
            _cbcFileCodepage.TabIndex = 12;
            _cbcFileCodepage.Visible = false;
            // 
            // cbcVariable
            // 
            _cbcVariable.Controls.Add(_lblVariable);
            _cbcVariable.Controls.Add(_cboVariable);
            _cbcVariable.Location = new System.Drawing.Point(0, 0);
            _cbcVariable.Margin = new Padding(0);
            _cbcVariable.Name = "cbcVariable";
            _cbcVariable.Size = new System.Drawing.Size(405, 21);
            _cbcVariable.TabIndex = 5;
            _cbcVariable.Visible = false;
            // 
            // lblVariable
            // 
            _lblVariable.AutoSize = true;
            _lblVariable.Location = new System.Drawing.Point(3, 3);
            _lblVariable.Name = "lblVariable";
            _lblVariable.Size = new System.Drawing.Size(49, 13);
            _lblVariable.TabIndex = 6;
            _lblVariable.Text = "Variable:";
            // 
            // cboVariable
            // 
            _cboVariable.DropDownStyle = ComboBoxStyle.DropDownList;
            _cboVariable.FormattingEnabled = true;
            _cboVariable.Location = new System.Drawing.Point(70, 0);
            _cboVariable.Name = "cboVariable";
            _cboVariable.Size = new System.Drawing.Size(210, 21);
            _cboVariable.TabIndex = 7;
            _cboVariable.SelectedIndexChanged += (a, b) =>
            {
                if (_cboVariable.SelectedIndex == -1)
                    return;

                var selectedValue = _cboVariable.Text;
                if (selectedValue == Res.Common.NEW_VARIABLE)
                {
                    var vs = ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                    var newVar = vs.PromptAndCreateVariable(this, null, JsonSource.Consts.JsonStringProperty, "NewVariable",
                        typeof(string));
                    if (newVar != null)
                    {
                        InitializeVariables();
                        _cboVariable.SelectedItem = newVar.QualifiedName;
                        return;
                    }

                    _cboVariable.SelectedIndex = -1;
                    JsonStringVariable = string.Empty;
                    FireValidationChangedEvent();
                    return;
                }

                if (selectedValue == Res.Common.EmptyVariable)
                {
                    _cboVariable.SelectedIndex = -1;
                    JsonStringVariable = string.Empty;
                    FireValidationChangedEvent();
                    return;
                }

                if (JsonStringVariable == selectedValue)
                    return;

                JsonStringVariable = selectedValue;
                FireValidationChangedEvent();
            };
            // 
            // _pnlContentSource
            // 
            _pnlContentSource.Controls.Add(_cboContentSource);
            _pnlContentSource.Controls.Add(lblRowType);
            _pnlContentSource.Location = new System.Drawing.Point(0, 0);
            _pnlContentSource.Margin = new Padding(0);
            _pnlContentSource.Name = "_pnlContentSource";
            _pnlContentSource.Size = new System.Drawing.Size(405, 27);
            _pnlContentSource.TabIndex = 2;
            // 
            // cbcFileFormat
            // 
            _cbcFileFormat.Dock = DockStyle.Fill;
            _cbcFileFormat.Controls.Add(_lblFileFormat);
            _cbcFileFormat.Controls.Add(_cboFileFormat);
            _cbcFileFormat.Location = new System.Drawing.Point(0, 0);
            _cbcFileFormat.Margin = new Padding(0);
            _cbcFileFormat.Name = "cbcFileFormat";
            _cbcFileFormat.Size = new System.Drawing.Size(405, 21);
            _cbcFileFormat.TabIndex = 14;
            // 
            // _tblLayout
            // 
            _tblLayout.ColumnCount = 1;
            _tblLayout.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _tblLayout.Controls.Add(_pnlContentSource, 0, 0);
            _tblLayout.Controls.Add(_cbcVariable, 0, 1);
            _tblLayout.Controls.Add(_cbcFileProps, 0, 2);
            _tblLayout.Controls.Add(_cbcMultiFileProps, 0, 2);
            _tblLayout.Controls.Add(_cbcFileCodepage, 0, 3);
            _tblLayout.Controls.Add(_cbcFileFormat, 0, 4);
            _tblLayout.Controls.Add(_pnlContent, 0, 5);
            _tblLayout.Dock = DockStyle.Fill;
            _tblLayout.Location = new System.Drawing.Point(0, 0);
            _tblLayout.Margin = new Padding(0);
            _tblLayout.MinimumSize = new System.Drawing.Size(300, 340);
            _tblLayout.Name = "_tblLayout";
            _tblLayout.RowCount = 5;
            _tblLayout.RowStyles.Add(new RowStyle());
            _tblLayout.RowStyles.Add(new RowStyle());
            _tblLayout.RowStyles.Add(new RowStyle());
            _tblLayout.RowStyles.Add(new RowStyle());
            _tblLayout.RowStyles.Add(new RowStyle());
            _tblLayout.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            _tblLayout.Size = new System.Drawing.Size(440, 340);
            _tblLayout.TabIndex = 1;
            // 
            // _pnlContent
            //
            _pnlContent.Controls.Add(_txtContent);
            _pnlContent.Controls.Add(_lblContent);
            _pnlContent.Controls.Add(_btnHelp);
            _pnlContent.Controls.Add(_btnGenerateFromSample);
            _pnlContent.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                                   | AnchorStyles.Left)
                                                  | AnchorStyles.Right)));
            _pnlContent.Location = new System.Drawing.Point(0, 0);
            _pnlContent.Margin = new Padding(0);
            _pnlContent.Name = "_pnlContent";
            _pnlContent.Size = new System.Drawing.Size(440, 257);
            _pnlContent.TabIndex = 17;
            //
            // BringToFront
            //
            _btnGenerateFromSample.BringToFront();
            // 
            // JsonSourceGeneralPage
            // 
            Controls.Add(_tblLayout);
            MinimumSize = new System.Drawing.Size(440, 340);
            Name = "FlatFileSourceGeneralPage";
            Size = new System.Drawing.Size(440, 340);
            _cbcFileProps.ResumeLayout(false);
            _cbcVariable.ResumeLayout(false);
            _pnlContentSource.ResumeLayout(false);
            _tblLayout.ResumeLayout(false);
            _pnlContent.ResumeLayout(false);
            _cbcMultiFileProps.ResumeLayout(false);
            _cbcFileCodepage.ResumeLayout(false);
            ResumeLayout(false);
        }

        protected override PageValidationStatus ValidatePageInternal(out string reason)
        {
            reason = string.Empty;

            // A legacy component is always an error here, whatever else is filled in.
            if (_legacy)
            {
                reason = Res.JsonSource.LegacyFileDeprecated;
                return PageValidationStatus.Error;
            }

            // Direct needs non-blank text and Variable needs a selected variable. File has no
            // check at this point.
            switch ((JsonSource.JsonContentSource) _cboContentSource.SelectedItem)
            {
                case JsonSource.JsonContentSource.Direct:
                {
                    if (string.IsNullOrWhiteSpace(_txtContent.Text))
                    {
                        reason = Res.JsonSource.JsonStringNotSpecified;
                        return PageValidationStatus.Error;
                    }

                    break;
                }

                case JsonSource.JsonContentSource.Variable:
                {
                    if (_cboVariable.SelectedIndex == -1)
                    {
                        reason = Res.JsonSource.JsonStringVariableNotSelected;
                        return PageValidationStatus.Error;
                    }

                    break;
                }
            }

            // Each non-legacy source then runs the schema check on the editor text, which may set
            // reason.
            if (!_jsonFileHelper.IsSchemaValid(_txtContent.Text, out reason))
                return PageValidationStatus.Error;

            return PageValidationStatus.Success;
        }

        protected override void LoadData()
        {
            // Nothing loads while the parent form is hidden.
            if (!ParentForm.Visible)
                return;

            try
            {
                _jsonFileHelper = new JsonFileHelper(Component);

                // Connections load before InitializeContentSource selects the stored connection,
                // and variables load before the stored variable name is selected.
                InitializeConnectionCombo();
                InitializeVariables();
                InitializeContentSource();

                _cboFileCodepage.SelectedValue = FileCodepage;
                _cboFileFormat.SelectedIndex = (int) FileFormat;
                _cboVariable.SelectedItem = JsonStringVariable;

                // Direct shows the stored string as is. Other sources show it after passing it
                // through JsonFileHelper.GetSchema.
                if (JsonContentSource == JsonSource.JsonContentSource.Direct)
                    _txtContent.Text = JsonString;
                else
                    _txtContent.Text = JsonFileHelper.GetSchema(JsonString);

                SetSourceType(JsonContentSource);

                _txtContent.Variables = GetVariables(true, null);

                // Takes the baseline only after every control holds the loaded values.
                _state = SaveState();

                base.LoadData();

                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                // Load errors are shown to the user and not rethrown.
                DisplayErrorMessage(ex);
            }
        }

        private string SaveState()
        {
            // Only the JSON string counts as state, so changing the codepage, layout or variable
            // alone does not trigger SetupMetadata.
            return JsonString;
        }

        protected override bool DoHidePage(out string error)
        {
            error = string.Empty;

            // The page is hidden first, and the result is whatever SavePage returns.
            Visible = false;

            return SavePage();
        }

        private bool JsonSourceGeneralPage_SavePageState(object sender, EventArgs e)
        {
            var success = true;
            var wc = new Microsoft.DataWarehouse.Controls.WaitCursor();
            try
            {
                // In legacy mode the file path is kept and the content source property is left
                // unchanged. The combo then holds strings that cannot be cast to the enum.
                if (_legacy)
                {
                    JsonFileLocation = _txtFileLocation.Text;
                }
                else
                {
                    JsonContentSource = (JsonSource.JsonContentSource) _cboContentSource.SelectedItem;
                }

                // Codepage combo items are KeyValuePair<int, string> entries with the code page
                // number as the key.
                FileCodepage = ((KeyValuePair<int, string>) _cboFileCodepage.SelectedItem).Key;
                FileFormat = (JsonSource.JsonFileFormat) _cboFileFormat.SelectedIndex;
                JsonStringVariable = _cboVariable.Text;
                // Carriage returns are removed, so CRLF text is stored with LF only and compares
                // the same way against _state.
                JsonString = _txtContent.Text.Replace("\r", "");

                var state = SaveState();
                if (state != _state)
                {
                    // Content has changed, update metadata
                    SetupMetadata(true);
                    _state = state;
                }
            }
            catch (Exception ex)
            {
                // User will have a chance to review the
                // problem in the control panel.
                success = false;
                // On failure the page is shown again so the user can see the problem next to the
                // error message.
                ShowPage();
                DisplayErrorMessage(ex);
            }
            finally
            {
                wc.Dispose();
            }

            return success;
        }

        private void ccm_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Index 0 (single file) maps to FLATFILE. Any other item maps to MULTIFLATFILE.
            var fileSource = e.ClickedItem.Owner.Items.IndexOf(e.ClickedItem) == 0;

            // The runtime connection type is set before NewConnection creates a connection of the
            // matching kind.
            SetConnectionType(fileSource);

            var cm = NewConnection(fileSource ? "FLATFILE" : "MULTIFLATFILE");

            if (cm != null)
            {
                // The list is reloaded so the new name is present. Selecting it runs
                // cboConnection_SelectedIndexChanged, which stores it.
                InitializeConnectionCombo();
                _cboConnection.SelectedItem = cm.Name;
            }
        }

        private void cboConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            var connection = _cboConnection.Text;

            // Reselecting the current connection changes nothing and raises no validation event.
            if (Connection == connection)
                return;

            // Example: a MULTIFLATFILE name is not in _connections, so IndexOf gives -1. That
            // passes false, and the runtime connection becomes MULTIFLATFILE.
            SetConnectionType(Array.IndexOf(_connections, connection) >= 0);

            Connection = connection;

            FireValidationChangedEvent();
        }

        private void cboContentSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_changingSelection)
                return;

            // Legacy items are strings, so legacy mode reads the source as File instead of
            // casting.
            var jsonContentSource = _legacy ? JsonSource.JsonContentSource.File : (JsonSource.JsonContentSource) _cboContentSource.SelectedItem;

            // Nothing changes when metadata is not there yet or the source is unchanged.
            if (ComponentMetadata == null || jsonContentSource == JsonContentSource)
                return;

            ChangeJsonContentSource(jsonContentSource);
        }

        private void cboContentSource_DropDown(object sender, EventArgs e)
        {
            // Opening the dropdown is what converts a legacy component. The combo is refilled
            // without the Legacy File item and File is selected.
            if (_legacy)
            {
                _legacy = false;
                FillContentCombo();

                _cboContentSource.SelectedItem = JsonSource.JsonContentSource.File;

                // The selection above runs the change handler, but that handler returns because
                // the stored source is already File. This explicit call is therefore what updates
                // the layout and validation.
                ChangeJsonContentSource(JsonSource.JsonContentSource.File);
            }
        }

        private void _btnGenerateFromSample_Click(object sender, EventArgs e)
        {
            using (var dlg = new TextDlg())
            {
                dlg.Format  = ".json";
                // The dialog title reuses the button's tooltip text.
                dlg.Text    = _toolTip.GetToolTip(_btnGenerateFromSample);

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The sample's inferred nodes are turned into schema JSON, which replaces the
                    // editor text.
                    var nodes = JsonFileHelper.InferSchemaFromJsonSample(dlg.TextResult);
                    _txtContent.Text = BaseFileHelper.GetSchemaJsonFromNodes(nodes);
                }
            }
        }

        private void FillContentCombo()
        {
            _changingSelection = true;

            // DataSource must be cleared first, because WinForms does not allow Items to be
            // changed while a combo is data-bound.
            _cboContentSource.DataSource = null;
            _cboContentSource.Items.Clear();
            _cboContentSource.DataSource = Enum.GetValues(typeof(JsonSource.JsonContentSource));

            _changingSelection = false;
        }

        private void InitializeConnectionCombo()
        {
            _cboConnection.Items.Clear();
            
            // Only FLATFILE names go into _connections. MULTIFLATFILE names are appended after
            // them in the combo.
            _connections = GetConnections("FLATFILE");
            _cboConnection.Items.AddRange(_connections);
            _cboConnection.Items.AddRange(GetConnections("MULTIFLATFILE"));
        }

        private void InitializeFileFormatCombo()
        {
            _cboFileFormat.Items.Clear();
            _cboFileFormat.DataSource = null;
            _cboFileFormat.BindEnumToCombobox<JsonSource.JsonFileFormat>();
        }

        private void InitializeFileCodepageCombo()
        {
            _cboFileCodepage.BindEncodingCodePages();
        }

        private void InitializeVariables()
        {
            // This needs to be refreshed to catch new variables as they 
            // are created.
            var vars = GetVariables(false, new List<TypeCode> {TypeCode.Object, TypeCode.String});
            // The list order is: the empty entry, the new-variable entry, then the Object and
            // String variables.
            _cboVariable.Items.Clear();
            _cboVariable.Items.Add(Res.Common.EmptyVariable);
            _cboVariable.Items.Add(Res.Common.NEW_VARIABLE);
            _cboVariable.Items.AddRange(vars);
        }

        private void InitializeContentSource()
        {
            // A File source with this old property still present marks the component as legacy.
            var cp = ComponentMetadata.CustomPropertyCollection.FindByName(JsonSource.Consts.JsonFileProperty);

            if (JsonContentSource == JsonSource.JsonContentSource.File)
            {
                if (cp == null)
                {
                    FillContentCombo();
                    _cboContentSource.SelectedItem = JsonContentSource;
                    _cboConnection.SelectedItem = Connection;
                    return;
                }

                _legacy = true;

                _changingSelection = true;

                // These items are strings, not enum values. Every reader of SelectedItem checks
                // _legacy before casting it to the enum.
                _cboContentSource.Items.Clear();
                foreach (JsonSource.JsonContentSource csp in Enum.GetValues(typeof(JsonSource.JsonContentSource)))
                    _cboContentSource.Items.Add(csp.ToString());

                _cboContentSource.Items.Add(Consts.LegacyFile);

                _changingSelection = false;

                // Set after the guard is cleared. The change handler then sees File equal to the
                // stored source and returns.
                _cboContentSource.Text = Consts.LegacyFile;
                _txtFileLocation.Text = JsonFileLocation;
            }
            else
            {
                FillContentCombo();
                _cboContentSource.SelectedItem = JsonContentSource;
            }
        }

        private void ChangeJsonContentSource(JsonSource.JsonContentSource csp)
        {
            // Switching to File clears the variable selection, and any other source clears the
            // single-file path.
            if (csp == JsonSource.JsonContentSource.File)
                _cboVariable.SelectedItem = null;
            else
                _txtFileLocation.Text = string.Empty;

            JsonContentSource = csp;

            SetSourceType(csp);
            FireValidationChangedEvent();
        }

        private void SetConnectionType(bool file)
        {
            // Only the first runtime connection is renamed, so the component must have at least
            // one.
            var cm = ComponentMetadata.RuntimeConnectionCollection[0];

            if (file)
            {
                if (cm.Name != "FLATFILE")
                {
                    cm.Name = "FLATFILE";
                    cm.Description = Res.Connections.FileConnectionDescription;
                }
            }
            else
            {
                if (cm.Name != "MULTIFLATFILE")
                {
                    cm.Name = "MULTIFLATFILE";
                    cm.Description = Res.Connections.MultiFileConnectionDescription;
                }
            }
        }

        private void SetSourceType(JsonSource.JsonContentSource csp)
        {
            // Legacy layout matches File except that it shows the single-file path row instead of
            // the connection row.
            if (_legacy)
            {
                _cbcFileProps.Visible = true;
                _cbcMultiFileProps.Visible = false;
                _cbcFileCodepage.Visible = true;
                _cbcVariable.Visible = false;
                _cbcFileFormat.Visible = true;
                _lblContent.Text = Res.JsonSource.JsonString;
                _btnGenerateFromSample.Visible = true;
                // Leaves a gap before the sample button. Example: Width 18 gives ceil(2.57) = 3.
                // With Left 420 and X 70, the width is 420 - 3 - 70 = 347.
                _txtContent.Width = _btnGenerateFromSample.Left - (int) Math.Ceiling(_btnGenerateFromSample.Width / 7.0) - _txtContent.Location.X;
                _txtContent.ShowToolbar = false;
                _txtContent.ShowLineNumbers = false;
                _txtContent.CollapseVariables();
                _btnHelp.Visible = true;
            }
            else
            {
                switch (csp)
                {
                    case JsonSource.JsonContentSource.Direct:
                        _cbcFileProps.Visible = false;
                        _cbcMultiFileProps.Visible = false;
                        _cbcFileCodepage.Visible = false;
                        _cbcVariable.Visible = false;
                        _cbcFileFormat.Visible = false;
                        _lblContent.Text = "Schema:";
                        _btnGenerateFromSample.Visible = false;
                        // With the sample button hidden, the editor stretches to its right edge.
                        // Example: Right 438 minus X 70 gives 368.
                        _txtContent.Width = _btnGenerateFromSample.Right - _txtContent.Location.X;
                        _txtContent.ShowToolbar = true;
                        _txtContent.ShowLineNumbers = true;
                        _btnHelp.Visible = false;
                        break;
                    case JsonSource.JsonContentSource.Variable:
                        _cbcFileProps.Visible = false;
                        _cbcMultiFileProps.Visible = false;
                        _cbcFileCodepage.Visible = true;
                        _cbcVariable.Visible = true;
                        _cbcFileFormat.Visible = true;
                        _lblContent.Text = Res.JsonSource.JsonString;
                        _btnGenerateFromSample.Visible = true;
                        _txtContent.Width = _btnGenerateFromSample.Left - (int) Math.Ceiling(_btnGenerateFromSample.Width / 7.0) - _txtContent.Location.X;
                        _txtContent.ShowToolbar = false;
                        _txtContent.ShowLineNumbers = false;
                        _txtContent.CollapseVariables();
                        _btnHelp.Visible = true;
                        break;
                    case JsonSource.JsonContentSource.File:
                        _cbcFileProps.Visible = false;
                        _cbcMultiFileProps.Visible = true;
                        _cbcFileCodepage.Visible = true;
                        _cbcVariable.Visible = false;
                        _cbcFileFormat.Visible = true;
                        _lblContent.Text = Res.JsonSource.JsonString;
                        _btnGenerateFromSample.Visible = true;
                        _txtContent.Width = _btnGenerateFromSample.Left - (int) Math.Ceiling(_btnGenerateFromSample.Width / 7.0) - _txtContent.Location.X;
                        _txtContent.ShowToolbar = false;
                        _txtContent.ShowLineNumbers = false;
                        _txtContent.CollapseVariables();
                        _btnHelp.Visible = true;
                        break;
                }
            }
        }
    }
}
