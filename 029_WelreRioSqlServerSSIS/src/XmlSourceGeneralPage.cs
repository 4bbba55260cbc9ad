/*
 * Provides the general settings page of an XML data flow source editor. The user picks whether
 * data comes from a file connection or from a package variable, picks that connection or variable,
 * and edits the XML model in the embedded schema editor. LoadData copies the stored DataSource,
 * Connection, Variable and Model properties into the controls. The selection handlers write each
 * change back to the component properties at once, and can offer to seed the model from an XSD or
 * from sample XML. On save, metadata is rebuilt only when the model differs from the one recorded
 * at load or at the last rebuild.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.vendor.example/ssis/xml-source")]
    internal sealed partial class XmlSourceGeneralPage : BaseDataFlowComponentPage
    {
        /// <summary>
        /// Holds the Model property value as of load or the last successful SetupMetadata, so a
        /// save without model edits skips rebuilding metadata.
        /// </summary>
        private string defaultVariable = string.Empty;
        /// <summary>
        /// Names of single-file ("FILE") connections from the last RefreshConnectionsCombo. A
        /// chosen name found here counts as single-file, and any other name counts as multiple
        /// files.
        /// </summary>
        private string[] connections;

        public XmlSourceGeneralPage()
        {
            // Must run first, because the lines below use ctmNew, xsd and cmbDataSource, which it
            // creates.
            InitializeComponent();

            // Item order matters: ctmNew_ItemClicked treats index 0 as single file and any other
            // index as multiple files.
            this.ctmNew.Items.Add(Res.Connections.SingleFile);
            this.ctmNew.Items.Add(Res.Connections.MultipleFiles);
            this.ctmNew.ItemClicked += new ToolStripItemClickedEventHandler(ctmNew_ItemClicked);
            InitializeDataSourceCombo();
            this.xsd.TriggerValidation += new EventHandler(xsd_TriggerValidation);

            this.SavePageState += new SavePageStateEventHandler(XmlSourceGeneralPage_SavePageState);
        }

        private DataFileSource.DataFileSourceType DataSourceProperty
        {
            get { return (DataFileSource.DataFileSourceType)GetPropertyAsInt("DataSource", 0); }
            set { SetProperty("DataSource", (int)value); }
        }

        private string VariableProperty
        {
            get { return GetPropertyAsString("Variable"); }
            set { SetProperty("Variable", value); }
        }

        private string ModelProperty
        {
            get { return GetPropertyAsString("Model"); }
            set { SetProperty("Model", value); }
        }

        protected override PageValidationStatus ValidatePageInternal(out string message)
        {
            message = string.Empty;

            // Reads the controls rather than the stored properties, so unsaved selections are
            // validated; enum values not listed here pass as valid.
            switch ((DataFileSource.DataFileSourceType)cmbDataSource.SelectedItem)
            {
                case DataFileSource.DataFileSourceType.SingleFile:
                    // Only blank text fails here; whether the named connection still exists is not
                    // checked.
                    if (string.IsNullOrWhiteSpace(cmbConnection.Text))
                    {
                        message = Res.Common.ConnectionNotSpecified;
                        return PageValidationStatus.Error;
                    }
                    break;
                case DataFileSource.DataFileSourceType.Variable:
                    // The EmptyVariable placeholder counts as no selection, the same as index -1.
                    if (cmbVariable.SelectedIndex == -1 || Res.Common.EmptyVariable.Equals(cmbVariable.SelectedItem))
                    {
                        message = Res.XmlSource.SourceVariableNotSelected;
                        return PageValidationStatus.Error;
                    }
                    break;
            }

            return PageValidationStatus.Valid;
        }

        protected override void LoadData()
        {
            // Nothing is loaded while the host form is hidden.
            if (ParentForm.Visible == false)
                return;

            try
            {
                // Unlike RefreshVariablesCombo, this passes null instead of a type list; new model
                // variables are created as strings through the variable service.
                xsd.GetVariablesFunc = () => GetVariables(false, null);
                xsd.CreateNewVariableFunc = (name) =>
                    (ServiceProvider.GetService(typeof(IDtsVariableService))
                     as IDtsVariableService).PromptAndCreateVariable(this, null, name, Res.Common.Model, typeof(string));
                xsd.InitializeVariablesCombo();

                xsd.LocaleId = ComponentMetadata.LocaleID;
                xsd.Mode = ComponentMode.None;
                xsd.Model = ModelProperty;
                xsd.SetReadOnlyMode();

                // The SelectedIndexChanged handler returns early because the selection equals
                // DataSourceProperty. SetDataSource is therefore called directly, which shows the
                // right controls and fills the matching combo before its item is selected below.
                cmbDataSource.SelectedItem = DataSourceProperty;
                SetDataSource(DataSourceProperty);

                if (DataSourceProperty == DataFileSource.DataFileSourceType.SingleFile)
                {
                    // The connection handler returns at once, because the name equals Connection,
                    // so no model prompt appears on load.
                    cmbConnection.SelectedItem = Connection;
                }
                else
                {
                    // The variable handler likewise returns when the name equals VariableProperty.
                    cmbVariable.SelectedItem = VariableProperty;
                }

                defaultVariable = ModelProperty;

                FireValidationChangedEvent();
            }
catch (Exception ex)
{
    // Failures during load are shown to the user instead of propagating.
    DisplayErrorMessage(ex);
}
        }

        protected override bool DoHidePage(out string message)
        {
            message = string.Empty;
            Visible = false;
            // The result reports whether the save succeeded.
            return SavePage();
        }

        private bool XmlSourceGeneralPage_SavePageState(object sender, EventArgs e)
        {
            var ret = true;
            // The using block restores the cursor even when saving throws.
            using (WaitCursor wrk = new WaitCursor())
            {
            try {
                DataSourceProperty = (DataFileSource.DataFileSourceType)cmbDataSource.SelectedItem;
                if (DataSourceProperty == DataFileSource.DataFileSourceType.SingleFile)
                {
                    Connection = cmbConnection.Text;
                }
                // Stored in both modes; switching to SingleFile clears cmbVariable's selection
                // first.
                VariableProperty = cmbVariable.Text;
                ModelProperty = xsd.Model;
                string model = ModelProperty;
                if (model != defaultVariable)
                    {
                    // The argument tells SetupMetadata whether a connection name is present.
                    SetupMetadata(!string.IsNullOrWhiteSpace(cmbConnection.Text));
                    // The baseline moves only after SetupMetadata returns, so a failed rebuild is
                    // retried on the next save.
                    defaultVariable = model;
                }
}
catch (Exception ex)
{
    // On failure the page is shown again with the error, and false is returned.
    ret = false;
    ShowPage();
    DisplayErrorMessage(ex);
}
}
            return ret;
        }

        private void cmbDataSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataFileSource.DataFileSourceType dataSource = (DataFileSource.DataFileSourceType)cmbDataSource.SelectedItem;

            // Skips work before metadata exists and when the value is unchanged, which covers the
            // programmatic selection in LoadData.
            if (ComponentMetadata == null || dataSource == DataSourceProperty)
                return;

            // Clears the other mode's selection so a stale connection or variable is not saved or
            // validated.
            if (dataSource == DataFileSource.DataFileSourceType.SingleFile)
            {
                cmbVariable.SelectedItem = null;
            }
            else
            {
                cmbConnection.SelectedItem = null;
            }

            DataSourceProperty = dataSource;
            SetDataSource(dataSource);

            FireValidationChangedEvent();
        }

        private void cmbConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbConnection.SelectedIndex == -1)
                return;

            string connection = cmbConnection.Text;
            if (connection == Connection)
                return;

            // For example, picking a "Multiple Flat File" connection, absent from connections,
            // renames runtime connection 0 to "Multiple Flat File".
            SetSingleFileConnection(Array.IndexOf(connections, connection) >= 0);

            Connection = connection;

            // Only offered while the editor has no schema. Yes loads an XSD. No infers the model
            // from the connection's XML, using the first file of a multi-file connection. Cancel
            // leaves the model unset.
            if (!xsd.HasSchema)
            {
                DialogResult buttonPressed = MessageBox.Show(Res.XmlSource.InitializeXmlModelFromXsd + Environment.NewLine + Res.XmlSource.InitializeXmlModelOptions,
                             Res.XmlSource.DisplayName, MessageBoxButtons.YesNoCancel);
                if (buttonPressed == DialogResult.Yes)
                {
                    xsd.LoadSchema(XsdEditor.SchemaFileType.Xsd, string.Empty, string.Empty);
                }
                else if (buttonPressed == DialogResult.No)
                {
                    ConnectionManager cm = GetConnectionManager(Connection);
                    xsd.LoadSchema(XsdEditor.SchemaFileType.Xml, cm.CreationName == "FILE" ? cm.ConnectionString : BaseFileHelper.GetFirstFile(cm.ConnectionString), string.Empty);
                }
            }

            FireValidationChangedEvent();
        }

        private void ctmNew_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            int index = e.ClickedItem.Owner.Items.IndexOf(e.ClickedItem);
            bool fileSource = index == 0;

            ConnectionManager cm = NewConnection(fileSource ? "FILE" : "Multiple Flat File");
            // When no connection comes back, the combo and runtime connection stay as they were.
            if (cm != null)
            {
                SetSingleFileConnection(fileSource);
                // Refreshing before selecting puts the new name in the list. Selecting it then
                // runs cmbConnection_SelectedIndexChanged, which stores it and may prompt for the
                // model.
                RefreshConnectionsCombo();
                cmbConnection.SelectedItem = cm.Name;
            }
        }

        private void InitializeDataSourceCombo()
        {
            cmbDataSource.Items.Clear();
            // Binding the enum values makes SelectedItem an enum value, which the casts in the
            // handlers and in validation rely on.
            cmbDataSource.DataSource = Enum.GetValues(typeof(DataFileSource.DataFileSourceType));
        }

        private void RefreshConnectionsCombo()
        {
            cmbConnection.Items.Clear();
            // FILE names are kept in connections for the single-file check; multi-file names
            // follow them in the list.
            connections = GetConnections("FILE");
            cmbConnection.Items.AddRange(connections);
            cmbConnection.Items.AddRange(GetConnections("Multiple Flat File"));
        }

        private void RefreshVariablesCombo()
        {
            // Only Object and String variables are listed, the two types the variable handler
            // reads. The two placeholders come first, and the handler treats them specially.
            string[] vars = GetVariables(false, new List<TypeCode>() { TypeCode.Object, TypeCode.String });

            cmbVariable.Items.Clear();
            cmbVariable.Items.Add(Res.Common.EmptyVariable);
            cmbVariable.Items.Add(Res.Common.NEW_VARIABLE);
            cmbVariable.Items.AddRange(vars);
        }


        private void SetSingleFileConnection(bool single)
        {
            // Uses runtime connection 0 and renames it only when its name differs from the
            // requested type.
            IDTSRuntimeConnection100 rc = ComponentMetadata.RuntimeConnectionCollection[0];

            if (single)
            {
                if (rc.Name != "FILE")
                {
                    rc.Name = "FILE";
                    rc.Description = Res.Connections.FileConnectionDescription;
                }
            }
            else
            {
                if (rc.Name != "Multiple Flat File")
                {
                    rc.Name = "Multiple Flat File";
                    rc.Description = Res.Connections.MultiFileConnectionDescription;
                }
            }
        }

        private void SetDataSource(DataFileSource.DataFileSourceType dataSource)
        {
            // Any other enum value leaves visibility and lists unchanged.
            switch (dataSource)
            {
                case DataFileSource.DataFileSourceType.SingleFile:
                    lblConnection.Visible = true;
                    cmbConnection.Visible = true;
                    btnNew.Visible = true;

                    lblVariable.Visible = false;
                    cmbVariable.Visible = false;

                    RefreshConnectionsCombo();
                    break;

                case DataFileSource.DataFileSourceType.Variable:
                    lblConnection.Visible = false;
                    cmbConnection.Visible = false;
                    btnNew.Visible = false;

                    lblVariable.Visible = true;
                    cmbVariable.Visible = true;

                    RefreshVariablesCombo();
                    break;
            }
        }

        /// <summary>
        /// Forwards the schema editor's request so page validity is rechecked after model edits.
        /// </summary>
        private void xsd_TriggerValidation(object sender, EventArgs e)
        {
            FireValidationChangedEvent();
        }
    }
}
