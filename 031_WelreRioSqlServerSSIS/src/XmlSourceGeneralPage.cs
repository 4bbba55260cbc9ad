/*
 * Lets the user choose where the XML source reads from, either a file connection (single or
 * multiple file) or a package variable, and edits the XML model in an embedded schema editor,
 * storing each choice as a component property. LoadData copies the stored properties into the
 * controls. The combo handlers write changes back as they happen and, while the editor has no
 * schema, offer to seed it from an XSD or from the chosen file's or variable's XML. The
 * SavePageState handler writes the final values and rebuilds metadata only when the model text
 * differs from lastSchemaData, which LoadData sets as the baseline. The fileConnections list,
 * refilled by AddConnections, decides whether a chosen connection counts as single-file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.Drawing;

namespace WelreRio.SqlServer.SSIS
{
	[Microsoft.SqlServer.Dts.Design.HelpContext("http://docs.example/ssis/xml-source")]
	sealed internal class XmlSourceGeneralPage : BaseDataFlowComponentPage
	{
		#region Constructor
		public XmlSourceGeneralPage()
		{
			InitializeComponent();

            // The order of these two items matters, because cmsCreateNewItemClicked reads the
            // clicked index: index 0 creates a FILE connection and any other index creates a
            // MULTIFILE one.
            contextMenu.Items.Add(Res.Connections.SingleFile);
            contextMenu.Items.Add(Res.Connections.MultipleFiles);

            contextMenu.ItemClicked += cmsCreateNewItemClicked;

            FillDataSources();

            // Any change in the schema editor re-runs page validation so the dialog's completeness
            // state stays current.
            schemaEditor.TriggerValidation += delegate(object sender, EventArgs e)
            {
                FireValidationChangedEvent();
            };

            // Returns false when any step throws, after bringing this page forward and showing the
            // error.
            SavePageState += delegate(object sender, EventArgs e)
            {
                bool r = true;

                using (WaitCursor cursor = new WaitCursor())
                {
                    try
                    {
                        PropertyDataSourceType = (DataFileSource.DataFileSourceType)cboDataSource.SelectedItem;
                        if (PropertyDataSourceType == DataFileSource.DataFileSourceType.File)
                        {
                            // The connection is written only in File mode, so switching to
                            // Variable leaves the stored connection as it was.
                            Connection = cboConnection.Text;
                        }

                        PropertyDataVariable = cboVariable.Text;
                        PropertyDataModel = schemaEditor.Model;

                        string data = PropertyDataModel;

                        // Metadata is rebuilt only when the model text changed since load or the
                        // last successful save; saving an untouched model skips SetupMetadata. The
                        // argument is true only when the connection combo has non-blank text.
                        if (data != lastSchemaData)
                        {
                            SetupMetadata(!string.IsNullOrWhiteSpace(cboConnection.Text));
                            // The baseline moves only after SetupMetadata returns; if it throws,
                            // the next save compares against the old text and tries again.
                            lastSchemaData = data;
                        }
                    }
                    catch (Exception exc)
                    {
                        r = false;
                        ShowPage();
                        DisplayErrorMessage(exc);
                    }
                }

                return r;
            };
        }
        #endregion

        #region Properties

        /// <summary>
        /// Stored as an int; falls back to File when the property has no value.
        /// </summary>
        DataFileSource.DataFileSourceType PropertyDataSourceType
        {
            get
            {
                return (DataFileSource.DataFileSourceType)GetPropertyAsInt(Prop.DataSourceType,
                    (int)DataFileSource.DataFileSourceType.File);
            }
            set
            {
                SetProperty(Prop.DataSourceType, (int)value);
            }
        }

        string PropertyDataVariable
        {
            get
            {
                return GetPropertyAsString(Prop.DataVariable);
            }
            set
            {
                SetProperty(Prop.DataVariable, value);
            }
        }

        string PropertyDataModel
        {
            get
            {
                return GetPropertyAsString(Prop.DataModel);
            }
            set
            {
                SetProperty(Prop.DataModel, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the combo, not the stored property. File mode needs a non-blank connection and
        /// Variable mode needs a selected entry; any other enum value counts as complete. Choosing
        /// the empty-variable entry resets the index to -1, so it reports Incomplete.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string message)
        {
            message = string.Empty;

            switch ((DataFileSource.DataFileSourceType)cboDataSource.SelectedItem)
            {
                case DataFileSource.DataFileSourceType.File:
                    if (string.IsNullOrWhiteSpace(cboConnection.Text))
                    {
                        message = Res.Common.ConnectionNotSpecified;
                        return PageValidationStatus.Incomplete;
                    }
                    break;

                case DataFileSource.DataFileSourceType.Variable:
                    if (cboVariable.SelectedIndex == -1)
                    {
                        message = Res.XmlSource.SourceVariableNotSelected;
                        return PageValidationStatus.Incomplete;
                    }
                    break;
            }

            return PageValidationStatus.Complete;
        }

        protected override void LoadData()
        {
            // Nothing is loaded while the parent form is hidden.
            if (!ParentForm.Visible) return;

            try
            {
                // The editor builds its own variable list and creates variables through these
                // callbacks into this page.
                schemaEditor.GetVariablesFunc = () => GetVariables(false, null);
                schemaEditor.CreateNewVariableFunc = vn => CreateNewVariable(vn);

                schemaEditor.InitializeVariablesCombo();

                schemaEditor.LocaleId = ComponentMetadata.LocaleID;
                schemaEditor.Mode = ComponentMode.Source;
                schemaEditor.Model = PropertyDataModel;
                schemaEditor.SetReadOnlyMode();

                // Assigning SelectedItem raises cboDataSource_SelectedIndexChanged, which returns
                // at once because the value equals the stored property.
                cboDataSource.SelectedItem = PropertyDataSourceType;
                // Fills the connection or variable list first, so the SelectedItem assignments
                // below can find a matching entry.
                MakeUIModification(PropertyDataSourceType);

                if (PropertyDataSourceType == DataFileSource.DataFileSourceType.File)
                {
                    // The connection and variable handlers both return early when the text equals
                    // the stored value, so loading never shows the schema prompts.
                    cboConnection.SelectedItem = Connection;
                }
                else
                {
                    cboVariable.SelectedItem = PropertyDataVariable;
                }

                // Sets the baseline that the SavePageState handler compares against.
                lastSchemaData = PropertyDataModel;

                FireValidationChangedEvent();
            }
            catch (Exception exc)
            {
                DisplayErrorMessage(exc);
            }

        }

        /// <summary>
        /// Passed to the schema editor as CreateNewVariableFunc; opens the variable service's
        /// prompt with the given name, the default namespace and a string type.
        /// </summary>
        Variable CreateNewVariable(string variablename)
        {
            IDtsVariableService vs = ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
            return vs.PromptAndCreateVariable(this , null, variablename, 
                Res.Common.DefaultPackageNamespace, typeof(string));
        }

        /// <summary>
        /// Hides the page, then reports success exactly as SavePage returns it; the message is
        /// always empty.
        /// </summary>
        protected override bool DoHidePage(out string message)
        {
            message = string.Empty;

            Visible = false;

            return SavePage();
        }
        #region Event handling

        void cboDataSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataFileSource.DataFileSourceType current = (DataFileSource.DataFileSourceType)cboDataSource.SelectedItem;

            // Returns when metadata is not yet available or the type did not change, which covers
            // the assignment made in LoadData.
            if (ComponentMetadata == null || current == PropertyDataSourceType) return;

            // Clears the selection of the mode being left, so a stale connection or variable stays
            // unselected in the hidden combo.
            if (current == DataFileSource.DataFileSourceType.File)
            {
                cboVariable.SelectedItem = null;
            }
            else
            {
                cboConnection.SelectedItem = null;
            }

            // The property is written at once, not deferred to save, so validation and later
            // handlers see the new mode.
            PropertyDataSourceType = current;

            MakeUIModification(current);

            FireValidationChangedEvent();
        }

        /// <summary>
        /// Stores the chosen connection and sets the runtime connection's kind from it. When the
        /// editor has no schema, it asks how to seed one: Yes loads from an XSD, No reads the
        /// connection's XML file, and Cancel leaves the editor empty.
        /// </summary>
        private void cboConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboConnection.SelectedIndex == -1) return;

            string c = cboConnection.Text;
            if (c == Connection) return;

            // Any name not found in the FILE list is treated as multiple-file. The check relies on
            // AddConnections having filled fileConnections.
            bool single = Array.IndexOf(fileConnections, c) >= 0;

            ToggleConnection(single);
            Connection = c;

            if (!schemaEditor.HasSchema)
            {
                DialogResult result = MessageBox.Show(Res.XmlSource.InitializeXmlModelFromXsd + Environment.NewLine + Res.XmlSource.InitializeXmlModelOptions, Res.XmlSource.DisplayName, MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Yes)
                {
                    schemaEditor.LoadSchema(XsdEditor.SchemaFileType.Xsd, string.Empty, string.Empty);
                }
                else if (result == DialogResult.No)
                {
                    ConnectionManager cm = GetConnectionManager(Connection);
                    // For a FILE connection manager the connection string is used as the file
                    // path; for any other kind, BaseFileHelper picks the first file from it.
                    schemaEditor.LoadSchema(XsdEditor.SchemaFileType.Xml, (cm.CreationName == "FILE" ? cm.ConnectionString : BaseFileHelper.GetFirstFile(cm.ConnectionString)), string.Empty);
                }
            }


            FireValidationChangedEvent();
        }

        #region ContextMenu Handling

        void cmsCreateNewItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            int selectedIndex = e.ClickedItem.Owner.Items.IndexOf(e.ClickedItem);

            // A null result leaves the combo and the runtime connection untouched.
            ConnectionManager connection = NewConnection(selectedIndex == 0 ? "FILE" : "MULTIFILE");
            if (connection != null)
            {
                ToggleConnection(selectedIndex == 0);

                // Refreshes the list so the new name can be selected. Selecting it raises
                // cboConnection_SelectedIndexChanged, which stores it and may offer to seed the
                // schema.
                AddConnections();
                cboConnection.SelectedItem = connection.Name;
            }
        }

        #endregion

        #endregion

        #region Form stuff

        void FillDataSources()
        {
            cboDataSource.Items.Clear();

            // Binds every enum value, so SelectedItem holds the enum itself and the handlers can
            // cast it directly.
            cboDataSource.DataSource = Enum.GetValues(typeof(DataFileSource.DataFileSourceType));
        }

        /// <summary>
        /// FILE connections come first, then MULTIFILE ones. The FILE names are kept in
        /// fileConnections for the single-file check.
        /// </summary>
        void AddConnections()
        {
            cboConnection.Items.Clear();

            fileConnections = GetConnections("FILE");

            cboConnection.Items.AddRange(fileConnections);

            cboConnection.Items.AddRange(GetConnections("MULTIFILE"));
        }

        /// <summary>
        /// Index 0 is the empty entry and index 1 the new-variable entry, followed by Object and
        /// String variables only; cboVariable_SelectedIndexChanged recognises both fixed entries by
        /// their text.
        /// </summary>
        void AddVariables()
        {
            string[] variables = GetVariables(false, new List<System.TypeCode> { System.TypeCode.Object, System.TypeCode.String });

            cboVariable.Items.Clear();

            cboVariable.Items.Add(Res.Common.EmptyVariable);
            cboVariable.Items.Add(Res.Common.NEW_VARIABLE);
            cboVariable.Items.AddRange(variables);
        }

        /// <summary>
        /// Renames the component's first runtime connection to FILE or MULTIFILE and sets the
        /// matching description, writing only when the name differs.
        /// </summary>
        void ToggleConnection(bool single)
        {
            IDTSRuntimeConnection100 runtimeConnection = ComponentMetadata.RuntimeConnectionCollection[0];

            if (single)
            {
                if (runtimeConnection.Name != "FILE")
                {
                    runtimeConnection.Name = "FILE";
                    runtimeConnection.Description = Res.Connections.FileConnectionDescription;
                }
            }
            else            
            {
                if (runtimeConnection.Name != "MULTIFILE")
                {
                    runtimeConnection.Name = "MULTIFILE";
                    runtimeConnection.Description = Res.Connections.MultiFileConnectionDescription;
                }
            }
        }

        /// <summary>
        /// Shows the controls for the chosen mode and reloads that mode's list; any other enum
        /// value leaves the controls unchanged.
        /// </summary>
        void MakeUIModification(DataFileSource.DataFileSourceType current)
        {
            if (current == DataFileSource.DataFileSourceType.File)
            {
                lblConnection.Visible = true;
                cboConnection.Visible = true;
                btnNewConn.Visible = true;

                lblVariable.Visible = false;
                cboVariable.Visible = false;

                AddConnections();
            }
            else if (current == DataFileSource.DataFileSourceType.Variable)
            {
                lblConnection.Visible = false;
                cboConnection.Visible = false;
                btnNewConn.Visible = false;

                lblVariable.Visible = true;
                cboVariable.Visible = true;

                AddVariables();
            }
        }
        #endregion
        #endregion

        #region Windows Form Designer generated code
        private System.Windows.Forms.ComboBox cboDataSource;
        private System.Windows.Forms.Label lblDataSource;
        private System.Windows.Forms.ComboBox cboConnection;
        private System.Windows.Forms.Label lblConnection;
        private MenuButton btnNewConn;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblVariable;
        private System.Windows.Forms.ComboBox cboVariable;
        private WelreRio.SqlServer.SSIS.XsdEditor schemaEditor;
        private System.Windows.Forms.Panel panelUpper;
        /// <summary>
        /// FILE connection names from the last AddConnections call, used only to classify a
        /// selected connection.
        /// </summary>
        string[] fileConnections;
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cboDataSource = new ComboBox();
            this.lblDataSource = new Label();
            this.cboConnection = new ComboBox();
            this.lblConnection = new Label();
            this.btnNewConn = new MenuButton();
            this.contextMenu = new ContextMenuStrip(this.components);
            this.lblVariable = new Label();
            this.cboVariable = new ComboBox();
            this.schemaEditor = new XsdEditor();
            this.panelUpper = new Panel();
            this.panelUpper.SuspendLayout();
            this.SuspendLayout();

            // 
            // cboDataSource
            // 
            this.cboDataSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDataSource.FormattingEnabled = true;
            this.cboDataSource.Location = new System.Drawing.Point(85, 6);
            this.cboDataSource.Name = "cboDataSource";
            this.cboDataSource.Size = new System.Drawing.Size(80, 21);
            this.cboDataSource.TabIndex = 4;
            this.cboDataSource.SelectedIndexChanged += new EventHandler(cboDataSource_SelectedIndexChanged);
            // 
            // lblDataSource
            // 
            this.lblDataSource.AutoSize = true;
            this.lblDataSource.Location = new System.Drawing.Point(3, 9);
            this.lblDataSource.Name = "lblDataSource";
            this.lblDataSource.Size = new System.Drawing.Size(65, 13);
            this.lblDataSource.TabIndex = 3;
            this.lblDataSource.Text = "Data source:";
            // 
            // cboConnection
            // 
            this.cboConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboConnection.FormattingEnabled = true;
            this.cboConnection.Location = new System.Drawing.Point(85, 26);
            this.cboConnection.Name = "cboConnection";
            this.cboConnection.Size = new System.Drawing.Size(208, 21);
            this.cboConnection.TabIndex = 6;
            this.cboConnection.SelectedIndexChanged += new EventHandler(cboConnection_SelectedIndexChanged);
            // 
            // lblConnection
            // 
            this.lblConnection.AutoSize = true;
            this.lblConnection.Location = new System.Drawing.Point(3, 29);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Size = new System.Drawing.Size(65, 13);
            this.lblConnection.TabIndex = 5;
            this.lblConnection.Text = "Connection:";
            // 
            // btnNewConn
            // 
            this.btnNewConn.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.btnNewConn.Location = new System.Drawing.Point(299, 25);
			this.btnNewConn.Menu = this.contextMenu;
			this.btnNewConn.Name = "btnNewConn";
			this.btnNewConn.ShowMenuUnderCursor = false;
			this.btnNewConn.Size = new System.Drawing.Size(55, 18);
			this.btnNewConn.TabIndex = 7;
			this.btnNewConn.Text = "New";
			this.btnNewConn.UseVisualStyleBackColor = true;
			// 
			// contextMenu
			// 
			this.contextMenu.Name = "contextMenu";
			this.contextMenu.Size = new System.Drawing.Size(61, 4);
			// 
			// lblVariable
			// 
			this.lblVariable.AutoSize = true;
			this.lblVariable.Location = new System.Drawing.Point(3, 29);
			this.lblVariable.Name = "lblVariable";
			this.lblVariable.Size = new System.Drawing.Size(49, 13);
			this.lblVariable.TabIndex = 8;
			this.lblVariable.Text = "Variable:";
			this.lblVariable.Visible = false;
			// 
			// cboVariable
			// 
            this.cboVariable.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cboVariable.FormattingEnabled = true;
			this.cboVariable.Location = new System.Drawing.Point(85, 26);
			this.cboVariable.Name = "cboVariable";
			this.cboVariable.Size = new System.Drawing.Size(208, 21);
			this.cboVariable.TabIndex = 9;
			this.cboVariable.Visible = false;
            this.cboVariable.SelectedIndexChanged += new EventHandler(cboVariable_SelectedIndexChanged);

			// 
			// schemaEditor
			// 
			this.schemaEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.schemaEditor.Location = new System.Drawing.Point(0, 55);
			this.schemaEditor.Margin = new System.Windows.Forms.Padding(0);
			this.schemaEditor.Name = "schemaEditor";
			this.schemaEditor.Size = new System.Drawing.Size(398, 290);
			this.schemaEditor.TabIndex = 2;
		    // 
		    // panelUpper
		    // 
		    this.panelUpper.Controls.Add(this.cboDataSource);
		    this.panelUpper.Controls.Add(this.lblDataSource);
		    this.panelUpper.Controls.Add(this.cboConnection);
		    this.panelUpper.Controls.Add(this.btnNewConn);
		    this.panelUpper.Controls.Add(this.lblConnection);
		    this.panelUpper.Controls.Add(this.lblVariable);
		    this.panelUpper.Controls.Add(this.cboVariable);
		    this.panelUpper.Location = new System.Drawing.Point(0, -6);
		    this.panelUpper.Name = "panelUpper";
		    this.panelUpper.Size = new System.Drawing.Size(398, 55);
		    this.panelUpper.TabIndex = 1;
		    // 
		    // XmlSourceGeneralPage
		    // 
			this.Controls.Add(this.panelUpper);
			this.Controls.Add(this.schemaEditor);
		    this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        	this.MinimumSize = new System.Drawing.Size(401, 346);
		    this.Name = "XmlSourceGeneralPage";
			this.Size = new System.Drawing.Size(401, 346);
		    this.panelUpper.ResumeLayout(false);
		    this.panelUpper.PerformLayout();
		    this.ResumeLayout(false);

        }

    #endregion
        #region Fields
        /// <summary>
        /// Model text at the last load or successful save; it is the SavePageState handler's change
        /// test.
        /// </summary>
        string lastSchemaData = string.Empty;
	    #endregion

        /// <summary>
        /// Handles the two fixed entries first, then stores a real variable name. While the editor
        /// has no schema, it reads the variable's value and type to offer schema seeding.
        /// </summary>
        private void cboVariable_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboVariable.SelectedIndex == -1) return;

            string current = cboVariable.Text;

            if (current == Res.Common.NEW_VARIABLE)
            {
                IDtsVariableService vs = ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                Variable newvars = vs.PromptAndCreateVariable(this, null, "User",
                    Res.Common.DefaultPackageNamespace, typeof(object));
                // On success the list is rebuilt and the new qualified name selected, which
                // re-enters this handler as an ordinary variable name.
                if (newvars != null)
                {
                    AddVariables();
                    cboVariable.SelectedItem = newvars.QualifiedName;
                }
                else
                {
                    cboVariable.SelectedIndex = -1;
                    PropertyDataVariable = String.Empty;
                    FireValidationChangedEvent();
                }

                return;
            }
            else if (current == Res.Common.EmptyVariable)
            {
                // Resetting the index re-enters this handler, which returns at the first check;
                // the empty property then makes validation report Incomplete.
                cboVariable.SelectedIndex = -1;
                PropertyDataVariable = String.Empty;
                FireValidationChangedEvent();

                return;
            }
            else if (current == PropertyDataVariable)
            {
                return;
            }

            PropertyDataVariable = current;

            if (!schemaEditor.HasSchema)
            {
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariables100 svars = null;
                // The variable stays locked only while its value and type are read; the finally
                // block releases it even if a read throws.
                Component.VariableDispenser.LockOneForRead(current, ref svars);

                object variableValue;
                TypeCode code;

                try
                {
                    variableValue = svars[current].Value;
                    code = DtsConvert.TypeCodeFromVarType((ushort)svars[current].DataType);
                }
                finally
                {
                    svars.Unlock();
                }

                // An Object variable only offers an XSD. A String variable may also seed the model
                // from its own XML text, but only when the text is non-empty.
                if (code == System.TypeCode.Object)
                {
                    if (MessageBox.Show(Res.XmlSource.InitializeXmlModelFromXsd, Res.XmlSource.DisplayName, MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        schemaEditor.LoadSchema(XsdEditor.SchemaFileType.Xsd, string.Empty, string.Empty);
                    }
                }
                else if (code == System.TypeCode.String)
                {
                    DialogResult result = MessageBox.Show(Res.XmlSource.InitializeXmlModelFromXsd + Environment.NewLine + Res.XmlSource.InitializeXmlModelOptions, Res.XmlSource.DisplayName, MessageBoxButtons.YesNoCancel);

                    if (result == DialogResult.Yes)
                    {
                        schemaEditor.LoadSchema(XsdEditor.SchemaFileType.Xsd, string.Empty, string.Empty);
                    }
                    else if (result == DialogResult.No)
                    {
                        if ((string)variableValue != string.Empty)
                        {
                            schemaEditor.LoadSchema(XsdEditor.SchemaFileType.Xml, string.Empty, (string)variableValue);
                        }
                    }
                }
            }

            FireValidationChangedEvent();
        }
    }
}
