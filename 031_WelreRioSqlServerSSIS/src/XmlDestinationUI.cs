/*
 * Builds the two property pages and the editor shell for an SSIS data flow component that writes
 * XML, either to a file connection or to a package variable. XmlDestinationUI creates a general
 * page, the destination mappings page and an advanced page, and wires a double click on an
 * external column to jump back to the general page and select that column's XML path in the XSD
 * editor. Each page reads its values from component custom properties in LoadData and writes them
 * back in a SavePageState handler that returns false and re-shows the page when an exception
 * occurs. The general page rebuilds metadata on save only when the stored model string has changed
 * since load.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.VsIntegration;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using TreeView = System.Windows.Forms.TreeView;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.vendor.example/ssis/xml-destination")]
    sealed class XmlDestinationFileOptionsPage : BaseDataFlowComponentPage
    {
        Label lblEncoding;
        Label lblFileName;
        TextBox edFileName;
        CheckBox cbOverwriteDestination;
        CheckBox cbSplit;
        CheckBox cbSuppressTablesResult;
        /// <summary>
        /// Drop-down list of encodings; its entries are bound by BindEncodingCodePages, and the
        /// save handler reads the selected item as a KeyValuePair whose Key is the code page.
        /// </summary>
        ComboBox cbEncoding;

        public XmlDestinationFileOptionsPage()
        {
            InitializeComponent();
            InitializeControls();

            // Runs when the form saves this page; returning false keeps the dialog from accepting,
            // and the page is shown again so the error appears next to its controls.
            SavePageState += delegate
            {
                bool val = true;
                using (WaitCursor waitCursor = new WaitCursor())
                {
                    try
                    {
                        // The cast requires a selected item; with nothing selected it throws, and
                        // the catch below turns that into a failed save.
                        Encoding = ((KeyValuePair<int, string>)cbEncoding.SelectedItem).Key;
                    }
                    catch (Exception ex)
                    {
                        val = false;
                        ShowPage();
                        DisplayErrorMessage(ex);
                    }
                }

                return val;
            };
        }

        string GetDateFormat(string v)
        {
            if (!string.IsNullOrWhiteSpace(v))
                return v;

            CultureInfo ci = CultureInfo.GetCultureInfo(ComponentMetadata.LocaleID);
            return ci.DateTimeFormat.ShortDatePattern;
        }

        /// <summary>
        /// Code page number stored in the component's Encoding property.
        /// </summary>
        int Encoding
        {
            get
            {
                // An absent property falls back to Encoding.Default.CodePage, the system's default
                // code page, so a new component shows a sensible selection.
                var v = GetProperty(PropertyNames.Encoding);
                if (v == null)
                    return System.Text.Encoding.Default.CodePage;

                // Convert.ToInt32 accepts whatever numeric or string form the property value was
                // stored in.
                return Convert.ToInt32(v);
            }
            set
            {
                SetProperty(PropertyNames.Encoding, value);
            }
        }
        void InitializeComponent()
        {
            this.lblEncoding = new System.Windows.Forms.Label();
            this.lblFileName = new System.Windows.Forms.Label();
            this.edFileName = new System.Windows.Forms.TextBox();
            this.cbOverwriteDestination = new System.Windows.Forms.CheckBox();
            this.cbSplit = new System.Windows.Forms.CheckBox();
            this.cbSuppressTablesResult = new System.Windows.Forms.CheckBox();
            this.cbEncoding = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // lblEncoding
            // 
            this.lblEncoding.AutoSize = true;
            this.lblEncoding.Location = new System.Drawing.Point(8, 13);
            this.lblEncoding.Name = "lblEncoding";
            this.lblEncoding.Size = new System.Drawing.Size(69, 13);
            this.lblEncoding.TabIndex = 1;
            this.lblEncoding.Text = "Data Encoding:";
            // 
            // lblFileName
            // 
            this.lblFileName.AutoSize = true;
            this.lblFileName.Location = new System.Drawing.Point(8, 41);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(126, 13);
            this.lblFileName.TabIndex = 3;
            this.lblFileName.Text = "Suffix File Name As:";
            // 
            // edFileName
            // 
            this.edFileName.Location = new System.Drawing.Point(140, 38);
            this.edFileName.Name = "edFileName";
            this.edFileName.Size = new System.Drawing.Size(205, 21);
            this.edFileName.TabIndex = 20;
            // 
            // cbOverwriteDestination
            // 
            this.cbOverwriteDestination.AutoSize = true;
            this.cbOverwriteDestination.Checked = true;
            this.cbOverwriteDestination.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOverwriteDestination.Location = new System.Drawing.Point(11, 70);
            this.cbOverwriteDestination.Name = "cbOverwriteDestination";
            this.cbOverwriteDestination.Size = new System.Drawing.Size(93, 17);
            this.cbOverwriteDestination.TabIndex = 40;
            this.cbOverwriteDestination.Text = "Overwrite Existing";
            this.cbOverwriteDestination.UseVisualStyleBackColor = true;
            // 
            // cbSplit
            // 
            this.cbSplit.AutoSize = true;
            this.cbSplit.Checked = true;
            this.cbSplit.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSplit.Location = new System.Drawing.Point(11, 93);
            this.cbSplit.Name = "cbSplit";
            this.cbSplit.Size = new System.Drawing.Size(168, 17);
            this.cbSplit.TabIndex = 50;
            this.cbSplit.Text = "Create files for each result";
            this.cbSplit.UseVisualStyleBackColor = true;
            // 
            // cbSuppressTablesResult
            // 
            this.cbSuppressTablesResult.AutoSize = true;
            this.cbSuppressTablesResult.Location = new System.Drawing.Point(11, 116);
            this.cbSuppressTablesResult.Name = "cbSuppressTablesResult";
            this.cbSuppressTablesResult.Size = new System.Drawing.Size(316, 17);
            this.cbSuppressTablesResult.TabIndex = 60;
            this.cbSuppressTablesResult.Text = "Suppress TablesResult element in destination XML document";
            this.cbSuppressTablesResult.UseVisualStyleBackColor = true;
            // 
            // cbEncoding
            // 
            this.cbEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbEncoding.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cbEncoding.FormattingEnabled = true;
            this.cbEncoding.Location = new System.Drawing.Point(140, 8);
            this.cbEncoding.Name = "cbEncoding";
            this.cbEncoding.Size = new System.Drawing.Size(205, 21);
            this.cbEncoding.TabIndex = 62;
            // 
            // XmlDestinationFileOptionsPage
            // 
            this.Controls.Add(this.cbEncoding);
            this.Controls.Add(this.lblEncoding);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(401, 419);
            this.Name = "XmlDestinationFileOptionsPage";
            this.Size = new System.Drawing.Size(401, 419);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected override void LoadData()
        {
            try
            {
                // Selects the combo entry whose value equals the stored code page, then
                // revalidates the page.
                cbEncoding.SelectedValue = Encoding;
                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        void InitializeControls()
        {
            cbEncoding.BindEncodingCodePages();
        }

        /// <summary>
        /// Hides the page and reports success without saving anything at this point.
        /// </summary>
        protected override bool DoHidePage(out string error)
        {
            error = string.Empty;
            Visible = false;
            return true;
        }
    }

    [HelpContext("http://www.vendor.example/ssis/xml-destination")]
    sealed class XmlDestinationGeneralPage : BaseDataFlowComponentPage
    {
        ComboBox cbCurrentType;
        Label lblCurrentType;
        ComboBox cbFileConnection;
        Label lblFileConnection;
        Button btnNewConnection;
        Label lblFileVariable;
        ComboBox cbFileVariable;
        /// <summary>
        /// Tree editor for the XSD model; it owns the model string and the per-node variable
        /// bindings that validation checks.
        /// </summary>
        XsdEditor xsdEditor;
        Panel pnlTop;

        public void SelectNode(string path)
        {
            xsdEditor.SelectNode(path);
        }

        /// <summary>
        /// Destination kind kept as an int custom property; a component without the property reads
        /// as File.
        /// </summary>
        XmlDestination.XmlDestinationType CurrentType
        {
            get { return (XmlDestination.XmlDestinationType)GetPropertyAsInt(PropertyNames.Type, (int)XmlDestination.XmlDestinationType.File); }
            set { SetProperty(PropertyNames.Type, (int)value); }
        }

        string XmlDestinationVariable
        {
            get { return GetPropertyAsString(PropertyNames.XmlDestinationVariable); }
            set { SetProperty(PropertyNames.XmlDestinationVariable, value); }
        }

        string Model
        {
            get { return GetPropertyAsString(PropertyNames.Model); }
            set { SetProperty(PropertyNames.Model, value); }
        }

        /// <summary>
        /// Model string captured at load; on save it is compared with the current model so
        /// SetupMetadata runs only when the structure really changed.
        /// </summary>
        string m_StructureCheckSum = string.Empty;

        public XmlDestinationGeneralPage()
        {
            InitializeComponent();
            InitializeControls();

            // Edits inside the XSD editor ask the page to revalidate so the form's error state
            // stays current.
            xsdEditor.TriggerValidation += (sender, e) => FireValidationChangedEvent();

            SavePageState += delegate
            {
                bool val = true;
                using (WaitCursor waitCursor = new WaitCursor())
                {
                    try
                    {
                        // The type is written first because the File check right below reads the
                        // stored value back through the property.
                        CurrentType = (XmlDestination.XmlDestinationType)cbCurrentType.SelectedItem;

                        if (CurrentType == XmlDestination.XmlDestinationType.File)
                        {
                            // The connection name is written only in File mode; in Variable mode
                            // the stored connection is left as it is.
                            Connection = cbFileConnection.Text;
                        }

                        XmlDestinationVariable = cbFileVariable.Text;

                        Model = xsdEditor.Model;

                        // The checksum is the model text itself, so any change to the model, even
                        // whitespace, counts as a structural change.
                        string csm = CalcStructureCheckSum();
                        if(csm != m_StructureCheckSum)
                        {
                            // Rebuilds column metadata, passing whether a connection name is
                            // currently entered; the checksum is updated only after that call
                            // succeeds, so a failure repeats the rebuild on the next save.
                            SetupMetadata(!string.IsNullOrWhiteSpace(cbFileConnection.Text));
                            m_StructureCheckSum = csm;
                        }
                    }
                    catch (Exception ex)
                    {
                        val = false;
                        ShowPage();
                        DisplayErrorMessage(ex);
                    }
                }

                return val;
            };
        }

        void InitializeComponent()
        {
            this.cbCurrentType = new System.Windows.Forms.ComboBox();
            this.lblCurrentType = new System.Windows.Forms.Label();
            this.cbFileConnection = new System.Windows.Forms.ComboBox();
            this.lblFileConnection = new System.Windows.Forms.Label();
            this.btnNewConnection = new System.Windows.Forms.Button();
            this.lblFileVariable = new System.Windows.Forms.Label();
            this.cbFileVariable = new System.Windows.Forms.ComboBox();
            this.xsdEditor = new XsdEditor();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbCurrentType
            // 
            this.cbCurrentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCurrentType.FormattingEnabled = true;
            this.cbCurrentType.Location = new System.Drawing.Point(74, 6);
            this.cbCurrentType.Name = "cbCurrentType";
            this.cbCurrentType.Size = new System.Drawing.Size(80, 21);
            this.cbCurrentType.TabIndex = 7;
            this.cbCurrentType.SelectedIndexChanged += new System.EventHandler(this.cbFile_SelectedValueChanged);
            // 
            // lblCurrentType
            // 
            this.lblCurrentType.AutoSize = true;
            this.lblCurrentType.Location = new System.Drawing.Point(3, 9);
            this.lblCurrentType.Name = "lblCurrentType";
            this.lblCurrentType.Size = new System.Drawing.Size(65, 13);
            this.lblCurrentType.TabIndex = 6;
            this.lblCurrentType.Text = "Destination:";
            // 
            // cbFileConnection
            // 
            this.cbFileConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFileConnection.FormattingEnabled = true;
            this.cbFileConnection.Location = new System.Drawing.Point(74, 30);
            this.cbFileConnection.Name = "cbFileConnection";
            this.cbFileConnection.Size = new System.Drawing.Size(149, 21);
            this.cbFileConnection.TabIndex = 10;
            this.cbFileConnection.SelectedIndexChanged += new System.EventHandler(this.cbFileConnection_SelectedIndexChanged);
            // 
            // lblFileConnection
            // 
            this.lblFileConnection.AutoSize = true;
            this.lblFileConnection.Location = new System.Drawing.Point(3, 33);
            this.lblFileConnection.Name = "lblFileConnection";
            this.lblFileConnection.Size = new System.Drawing.Size(65, 13);
            this.lblFileConnection.TabIndex = 1;
            this.lblFileConnection.Text = "Connection:";
            // 
            // btnNewConnection
            // 
            this.btnNewConnection.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.btnNewConnection.Location = new System.Drawing.Point(229, 29);
            this.btnNewConnection.Name = "btnNewConnection";
            this.btnNewConnection.Size = new System.Drawing.Size(60, 18);
            this.btnNewConnection.TabIndex = 3;
            this.btnNewConnection.TabStop = false;
            this.btnNewConnection.Text = "New...";
            this.btnNewConnection.UseVisualStyleBackColor = true;
            this.btnNewConnection.Click += new System.EventHandler(this.New_FileConnection);
            // 
            // lblFileVariable
            // 
            this.lblFileVariable.AutoSize = true;
            this.lblFileVariable.Location = new System.Drawing.Point(3, 33);
            this.lblFileVariable.Name = "lblFileVariable";
            this.lblFileVariable.Size = new System.Drawing.Size(49, 13);
            this.lblFileVariable.TabIndex = 8;
            this.lblFileVariable.Text = "Variable:";
            this.lblFileVariable.Visible = false;
            // 
            // cbFileVariable
            // 
            this.cbFileVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFileVariable.FormattingEnabled = true;
            this.cbFileVariable.Location = new System.Drawing.Point(74, 30);
            this.cbFileVariable.Name = "cbFileVariable";
            this.cbFileVariable.Size = new System.Drawing.Size(214, 21);
            this.cbFileVariable.TabIndex = 9;
            this.cbFileVariable.Visible = false;
            this.cbFileVariable.SelectedIndexChanged += new System.EventHandler(this.cbFileVariable_SelectedIndexChanged);
            // 
            // xsdEditor
            // 
            this.xsdEditor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.xsdEditor.Location = new System.Drawing.Point(0, 48);
            this.xsdEditor.Margin = new System.Windows.Forms.Padding(0);
            this.xsdEditor.Name = "xsdEditor";
            this.xsdEditor.Size = new System.Drawing.Size(398, 298);
            this.xsdEditor.TabIndex = 30;
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.cbCurrentType);
            this.pnlTop.Controls.Add(this.lblCurrentType);
            this.pnlTop.Controls.Add(this.cbFileConnection);
            this.pnlTop.Controls.Add(this.btnNewConnection);
            this.pnlTop.Controls.Add(this.lblFileConnection);
            this.pnlTop.Controls.Add(this.lblFileVariable);
            this.pnlTop.Controls.Add(this.cbFileVariable);
            this.pnlTop.Location = new System.Drawing.Point(0, -6);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(398, 51);
            this.pnlTop.TabIndex = 31;
            // 
            // XmlDestinationGeneralPage
            // 
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.xsdEditor);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(401, 346);
            this.Name = "XmlDestinationGeneralPage";
            this.Size = new System.Drawing.Size(401, 346);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Checks run in order and the first failure wins: File mode needs a non-blank connection,
        /// Variable mode needs a selected variable, and then every XSD node path reported as
        /// lacking a variable blocks the page.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string error)
        {
            error = string.Empty;

            // if this is a file connection and no connection has been specified, return an error
            var type = (XmlDestination.XmlDestinationType)cbCurrentType.SelectedItem;
            if(type == XmlDestination.XmlDestinationType.File)
            {
                if (String.IsNullOrWhiteSpace(cbFileConnection.Text))
                {
                    error = Res.Common.ConnectionNotSpecified;
                    return PageValidationStatus.Error;
                }
            }
            else if(type == XmlDestination.XmlDestinationType.Variable)
            {
                if (cbFileVariable.SelectedIndex == -1)
                {
                    error = Res.XmlDestination.DestinationVariableNotSelected;
                    return PageValidationStatus.Error;
                }
            }

            List<string> notSelectedVariablePaths = xsdEditor.NotSelectedVarsPaths;
            if (notSelectedVariablePaths.Count > 0)
            {
                // Lists each unbound path on its own line inside the localized message.
                error = string.Format(
                    Res.XmlDestination.NoVariablesSelected_1P,
                    string.Join("\n", notSelectedVariablePaths));
                return PageValidationStatus.Error;
            }

            return PageValidationStatus.Success;
        }


        protected override void LoadData()
        {
            // Skips loading while the form is not yet visible; the page loads its data once it is
            // displayed.
            if (!ParentForm.Visible)
                return;

            try
            {
                // The editor's delegates are assigned before InitializeVariablesCombo is called;
                // new variables created from the editor are string-typed and use the given caption
                // as the prompt.
                xsdEditor.GetVariablesFunc = () => GetVariables(false, null);
                xsdEditor.CreateNewVariableFunc = (resCaption) =>
                {
                    IDtsVariableService varService = ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                    return varService.PromptAndCreateVariable(this, null, resCaption, Res.XmlDestination.NewVariableDefaultCaption, typeof(string));
                };
                xsdEditor.InitializeVariablesCombo();

                xsdEditor.LocaleId = ComponentMetadata.LocaleID;
                xsdEditor.Mode = ComponentMode.Destination;
                xsdEditor.Model = Model;

                // Setting the combo to the stored type triggers cbFile_SelectedValueChanged, which
                // returns at once because the value equals CurrentType, so OnTypeChanged is called
                // explicitly here to set visibility and fill the matching list.
                cbCurrentType.SelectedItem = CurrentType;
                OnTypeChanged(CurrentType);

                if (CurrentType == XmlDestination.XmlDestinationType.File)
                    cbFileConnection.SelectedItem = Connection;
                else
                    cbFileVariable.SelectedItem = XmlDestinationVariable;

                // Baseline for the save-time comparison; taken after the model was pushed into the
                // editor.
                m_StructureCheckSum = CalcStructureCheckSum();
                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Unlike the advanced page, hiding this page saves it, so leaving the tab commits type,
        /// connection, variable and model.
        /// </summary>
        protected override bool DoHidePage(out string error)
        {
            error = string.Empty;
            Visible = false;
            return SavePage();
        }

        /// <summary>
        /// Creates a file connection manager through the designer; when one is returned, the list
        /// is reloaded so the new name exists before it is selected.
        /// </summary>
        void New_FileConnection(object sender, EventArgs e)
        {
            ConnectionManager conn = NewConnection(DtsConvert.GetExtendedInsertionString(ConnectionManagerCategories.File));
            if (conn != null)
            {
                LoadConnections();
                cbFileConnection.SelectedItem = conn.Name;
            }
        }

        void cbFile_SelectedValueChanged(object sender, EventArgs e)
        {
            var type = (XmlDestination.XmlDestinationType)cbCurrentType.SelectedItem;
            // Also fires while InitializeControls binds the enum values, before metadata exists,
            // and when LoadData restores the stored type; both cases return here.
            if (ComponentMetadata == null || type == CurrentType)
                return;

            if (type == XmlDestination.XmlDestinationType.File)
            {
                // Clears the selection in the list that is about to be hidden, which can fire that
                // list's own change handler.
                cbFileVariable.SelectedItem = null;
            }
            else
            {
                cbFileConnection.SelectedItem = null;
            }

            CurrentType = type;
            OnTypeChanged(type);

            FireValidationChangedEvent();
        }

        void cbFileConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string connectionName = cbFileConnection.Text;
            // Skips the write and revalidation when the text already matches the stored
            // connection, for example while the list is being reloaded.
            if (connectionName == Connection)
                return;

            Connection = connectionName;
            FireValidationChangedEvent();
        }

        void cbFileVariable_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A SelectedIndex of -1, including the resets done below, re-enters this handler and
            // is ignored here.
            if(cbFileVariable.SelectedIndex != -1)
            {
                string var = cbFileVariable.Text;
                // The new-variable sentinel: on success the list is reloaded and the new
                // variable's qualified name selected, which re-enters this handler and stores it;
                // on cancel the selection and stored variable are cleared.
                if (var == Res.Common.NEW_VARIABLE)
                {
                    IDtsVariableService varService = ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                    Variable newVar = varService.PromptAndCreateVariable(this, null, Res.XmlDestination.NewVariableDefaultCaption, Res.XmlDestination.NewVariableDefaultCaption, typeof(string));
                    if (newVar != null)
                    {
                        LoadVariables();
                        cbFileVariable.SelectedItem = newVar.QualifiedName;
                    }
                    else
                    {
                        cbFileVariable.SelectedIndex = -1;
                        XmlDestinationVariable = string.Empty;
                        FireValidationChangedEvent();
                    }
                        
                    return;
                }
                else if(var == Res.Common.EmptyVariable)
                {
                    cbFileVariable.SelectedIndex = -1;
                    XmlDestinationVariable = string.Empty;
                    FireValidationChangedEvent();
                    return;
                }

                if (XmlDestinationVariable == var)
                    return;

                XmlDestinationVariable = var;
                FireValidationChangedEvent();
            }
        }

        /// <summary>
        /// Returns the model text unchanged; a real hash is not needed because only equality is
        /// compared.
        /// </summary>
        string CalcStructureCheckSum()
        {
            return Model;
        }

        void InitializeControls()
        {
            cbCurrentType.Items.Clear();
            // Binding the enum values fills the combo with every XmlDestinationType value in
            // declaration order.
            cbCurrentType.DataSource = Enum.GetValues(typeof(XmlDestination.XmlDestinationType));
        }

        void LoadConnections()
        {
            cbFileConnection.Items.Clear();
            cbFileConnection.Items.AddRange(GetConnections(DtsConvert.GetExtendedInsertionString(ConnectionManagerCategories.File)));
        }

        /// <summary>
        /// Only Object and String variables are offered; the two sentinel entries always sit at the
        /// top, empty first, then new.
        /// </summary>
        void LoadVariables()
        {
            string[] vars = GetVariables(false, new List<TypeCode>() {TypeCode.Object, TypeCode.String});
            cbFileVariable.Items.Clear();
            cbFileVariable.Items.Add(Res.Common.EmptyVariable);
            cbFileVariable.Items.Add(Res.Common.NEW_VARIABLE);
            cbFileVariable.Items.AddRange(vars);
        }

        /// <summary>
        /// The connection and variable controls share one row, so exactly one set is made visible
        /// and its list is reloaded from the package; any type other than File or Variable leaves
        /// visibility untouched.
        /// </summary>
        void OnTypeChanged(XmlDestination.XmlDestinationType type)
        {
            if(type == XmlDestination.XmlDestinationType.File)
            {
                lblFileConnection.Visible = true;
                cbFileConnection.Visible = true;
                btnNewConnection.Visible = true;

                lblFileVariable.Visible = false;
                cbFileVariable.Visible = false;
                LoadConnections();
            }
            else if(type == XmlDestination.XmlDestinationType.Variable)
            {
                lblFileConnection.Visible = false;
                cbFileConnection.Visible = false;
                btnNewConnection.Visible = false;

                lblFileVariable.Visible = true;
                cbFileVariable.Visible = true;
                LoadVariables();
            }
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class XmlDestinationUI : BaseDestinationComponentUI
    {
        /// <summary>
        /// Kept so the double-click handler can reach the form's page tree after AddPagesToForm
        /// returns.
        /// </summary>
        DataFlowComponentForm m_Form = null;
        XmlDestinationGeneralPage m_GeneralPage;

        public XmlDestinationUI()
        {
        }

        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            ClearError();

            m_Form = form;

            try
            {
                form.SinglePage = false;
                form.Text = Res.XmlDestination.Title;
                form.Description = Res.XmlDestination.DescriptionUI;

                // The general page is kept in a field so the double-click handler can call
                // SelectNode on it.
                m_GeneralPage = new XmlDestinationGeneralPage();
                m_GeneralPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);

                var fileOptionsPage = new XmlDestinationFileOptionsPage();
                fileOptionsPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);

                // Tab order is General, then mappings over the ExternalColumns, then Advanced; the
                // double-click handler relies on General being the first tree node.
                form.AddPage(Res.XmlDestination.GeneralTab, m_GeneralPage);
                DataFlowMappingControl mappingsPage = AddDestinationMappingsPageToForm(form, "ExternalColumns");

                form.AddPage(Res.XmlDestination.AdvancedTab, fileOptionsPage);

                mappingsPage.ExtColumnDoubleClickEvent += (a, b) =>
                {
                    // Looks up the form's page tree by control name and selects its first node,
                    // which switches the dialog to the General tab.
                    var treeView =
                        m_Form.Controls["padScrollablePanel"].Controls["tvWindow"] as TreeView;
                    treeView.SelectedNode = treeView.Nodes[0];

                    // Reads the XmlPath custom property of the double-clicked external column and
                    // selects that node in the XSD editor.
                    string xmlPath = (b.DataFlowObject.Tag as IDTSExternalMetadataColumn100).
                        CustomPropertyCollection.FindByName(PropertyNames.XmlPath).Value as string;

                    m_GeneralPage.SelectNode(xmlPath);
                };

                // The base class adds its own pages after these three; any exception during setup
                // is reported through ReportError instead of escaping to the designer.
                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }
    }
}
