/*
 * Edits a JSON destination component's settings: whether output goes to a flat-file connection or
 * a variable, which connection or variable, the output format and the schema text. LoadData copies
 * the stored component properties into the controls, and the SavePageState handler registered in
 * the constructor writes them back, rebuilding metadata only when the schema text has changed. The
 * combo handlers write the connection, variable and output type straight away and raise validation
 * events, while ValidatePageInternal checks the control values. _lastSchemaHash is shared by
 * LoadData and the save handler, and SwitchOutputType decides which controls are visible and which
 * list is refilled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;
using Welrerio.CRMControls;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.welrerio.com/ssis/json-destination")]
    public partial class JsonDestinationGeneralPage : BaseDataFlowComponentPage
    {
        /// <summary>
        /// Used only by ValidatePageInternal to check the schema text in the editor.
        /// </summary>
        private readonly JsonFileHelper _jsonFileHelper;
        /// <summary>
        /// Stored schema text as of the last load or metadata rebuild; the save handler compares
        /// against it so SetupMetadata is skipped when the schema is unchanged.
        /// </summary>
        private string _lastSchemaHash = string.Empty;

        public JsonDestinationGeneralPage()
        {
            // Must come first because the combo fills below use the controls it creates.
            InitializeComponent();

            FillComboOutputType();
            FillComboOutputMode();

            // Returning false reports the save as failed; on an exception the page is brought back
            // with ShowPage before the error is shown.
            base.SavePageState += delegate
            {
                // set this variable to false if the save operation fails
                bool returnValue = true;

                using (WaitCursor waitCursor = new WaitCursor())
                {
                    try
                    {
                        // OutputType is still the stored value here because it is updated on the
                        // next line; the output type combo handler normally keeps it in step with
                        // the combo already.
                        if (OutputType == JsonDestination.JsonDestinationType.Filename)
                            Connection = cbxConnections.Text;

                        OutputType = (JsonDestination.JsonDestinationType)cbxOutputType.SelectedItem;
                        OutputVariable = cbxVariables.Text;
                        // Casting the selected index assumes the format items are listed in enum
                        // value order, index 0 being the enum value 0.
                        JsonOutputFormat = (JsonDestination.JsonOutputFormat)cbxOutputFormat.SelectedIndex;
                        // Carriage returns become line feeds before the schema is stored.
                        Schema = txtSchema.Text.Replace("\r", "\n");

                        var newHash = SchemaHash;

                        // SetupMetadata receives true only when the connection combo holds
                        // non-blank text.
                        if (newHash != _lastSchemaHash)
                        {
                            SetupMetadata(!string.IsNullOrWhiteSpace(cbxConnections.Text));
                            _lastSchemaHash = newHash;
                        }
                    }
                    catch (Exception ex)
                    {
                        returnValue = false;

                        ShowPage();

                        DisplayErrorMessage(ex);
                    }
                }

                return returnValue;
            };

            // Created with null and used only for schema validation.
            _jsonFileHelper = new JsonFileHelper(null);
        }
        private JsonDestination.JsonDestinationType OutputType
        {
            // Reads the stored integer property and falls back to 0 when it is not set.
            get => (JsonDestination.JsonDestinationType)GetPropertyAsInt(JsonDestination.PropertyStrings.OutputType, 0);
            set => SetProperty(JsonDestination.PropertyStrings.OutputType, (int)value);
        }

        private string OutputVariable
        {
            get => GetPropertyAsString(JsonDestination.PropertyStrings.OutputVariable);
            set => SetProperty(JsonDestination.PropertyStrings.OutputVariable, value);
        }

        private JsonDestination.JsonOutputFormat JsonOutputFormat
        {
            get => (JsonDestination.JsonOutputFormat)GetPropertyAsInt(JsonDestination.PropertyStrings.OutputFormat, 0);
            set => SetProperty(JsonDestination.PropertyStrings.OutputFormat, (int)value);
        }

        private string Schema
        {
            get => GetPropertyAsString(JsonDestination.PropertyStrings.SchemaJson);
            set => SetProperty(JsonDestination.PropertyStrings.SchemaJson, value);
        }

        /// <summary>
        /// Index -1 is ignored, which also stops re-entry when this handler resets the selection
        /// itself; the two sentinel items added by FillVariables are handled first, and an
        /// unchanged name returns without a validation event.
        /// </summary>
        private void cbxVariables_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbxVariables.SelectedIndex == -1)
                return;

            var variableName = cbxVariables.Text;

            if (variableName == Res.Common.NEW_VARIABLE)
            {
                var variableService = ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                // Prompts for a new User-namespace string variable with the suggested name
                // "JsonOutput"; null means no variable was created.
                var variable = variableService.PromptAndCreateVariable(this, null, "JsonOutput", "User", typeof(string));

                if (variable != null)
                {
                    FillVariables();

                    // Selecting the new name re-raises this handler, and that pass stores it as
                    // OutputVariable.
                    cbxVariables.SelectedItem = variable.QualifiedName;
                    return;
                }

                cbxVariables.SelectedIndex = -1;
                OutputVariable = string.Empty;

                FireValidationChangedEvent();
                return;
            }

            if (variableName == Res.Common.EmptyVariable)
            {
                cbxVariables.SelectedIndex = -1;
                OutputVariable = string.Empty;

                FireValidationChangedEvent();
                return;
            }

            if (OutputVariable == variableName)
                return;

            OutputVariable = variableName;

            FireValidationChangedEvent();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            DocUtils.DisplayDocumentation("json-destination-schema");
        }

        /// <summary>
        /// Stores the connection at once; the equality check avoids a redundant validation event
        /// when LoadData selects the stored connection.
        /// </summary>
        private void cbxConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            var newConnection = cbxConnections.Text;

            if (newConnection == Connection)
                return;

            Connection = newConnection;

            FireValidationChangedEvent();
        }

        private void cbxOutputType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var newOutputType = (JsonDestination.JsonDestinationType)cbxOutputType.SelectedItem;

            // Returns early while no metadata is attached or when the selection matches the stored
            // type, as happens when LoadData sets the combo.
            if (ComponentMetadata == null || newOutputType == OutputType)
                return;

            // Clearing the other mode's selection keeps only one target chosen.
            if (newOutputType == JsonDestination.JsonDestinationType.Filename)
                cbxVariables.SelectedItem = null;
            else
                cbxConnections.SelectedItem = null;

            OutputType = newOutputType;

            SwitchOutputType(newOutputType);

            FireValidationChangedEvent();
        }

        private void bNewConnection_Click(object sender, EventArgs e)
        {
            // On success the list is refilled and the new connection selected by name, which runs
            // cbxConnections_SelectedIndexChanged to store it.
            var dts = NewConnection("FLATFILE");

            if (dts != null)
            {
                FillConnections();

                cbxConnections.SelectedItem = dts.Name;
            }
        }

        /// <summary>
        /// The pasted JSON sample only fills the editor; nothing is stored until the page is saved,
        /// when the save handler compares the schema text.
        /// </summary>
        private void btnExampleLoad_Click(object sender, EventArgs e)
        {
            using (var dlg = new TextDlg())
            {
                dlg.Format = "HTML";
                dlg.Text = toolTip.GetToolTip(btnExampleLoad);

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    var schemaNodes = JsonFileHelper.InferSchemaFromJsonSample(dlg.TextResult);

                    txtSchema.Text = BaseFileHelper.GetSchemaJsonFromNodes(schemaNodes);
                }
            }
        }

        /// <summary>
        /// Checks the control values rather than the stored properties: first the target for the
        /// chosen type, then the schema text, whose check also sets msg.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string msg)
        {
            msg = string.Empty;

            switch ((JsonDestination.JsonDestinationType)cbxOutputType.SelectedItem)
            {
                case JsonDestination.JsonDestinationType.Filename:
                    if (string.IsNullOrWhiteSpace(cbxConnections.Text))
                    {
                        msg = Res.Common.ConnectionNotSpecified;

                        return PageValidationStatus.Error;
                    }
                    break;
                case JsonDestination.JsonDestinationType.Variable:
                    if (cbxVariables.SelectedIndex == -1)
                    {
                        msg = Res.JsonDestination.DestinationVariableNotSelected;

                        return PageValidationStatus.Error;
                    }
                    break;
            }

            if (!_jsonFileHelper.IsSchemaValid(txtSchema.Text, out msg))
            {
                return PageValidationStatus.Error;
            }

            return PageValidationStatus.Valid;
        }

        /// <summary>
        /// Skipped while the parent form is hidden; otherwise SwitchOutputType runs first so the
        /// lists hold items before the stored selections are applied.
        /// </summary>
        protected override void LoadData()
        {
            // ignore UI load if page is NOT visible
            if (!ParentForm.Visible)
                return;

            try
            {
                SwitchOutputType(OutputType);

                if (OutputType == JsonDestination.JsonDestinationType.Filename)
                    cbxConnections.SelectedItem = Connection;
                else
                {
                    cbxOutputType.SelectedItem = OutputType;
                    cbxVariables.SelectedItem = OutputVariable;
                }

                cbxOutputFormat.SelectedIndex = (int)JsonOutputFormat;
                txtSchema.Text = JsonFileHelper.GetSchema(Schema);
                // Recorded after loading so that a save without schema edits does not rebuild
                // metadata.
                _lastSchemaHash = SchemaHash;

                // Validation is raised only after every control has been filled.
                base.LoadData();

                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        private string SchemaHash
        {
            get => Schema;
        }

        /// <summary>
        /// Binding to the enum values makes SelectedItem an enum value, which the handlers cast
        /// directly.
        /// </summary>
        private void FillComboOutputType()
        {
            cbxOutputType.Items.Clear();
            cbxOutputType.DataSource = null;
            cbxOutputType.DataSource = Enum.GetValues(typeof(JsonDestination.JsonDestinationType));
        }
        
        private void FillComboOutputMode()
        {
            cbxOutputFormat.Items.Clear();
            cbxOutputFormat.DataSource = null;

            cbxOutputFormat.BindEnumToCombobox<JsonDestination.JsonOutputFormat>();
        }

        private void FillConnections()
        {
            cbxConnections.Items.Clear();
            cbxConnections.Items.AddRange(GetConnections("FLATFILE"));
        }

        /// <summary>
        /// Only Object and String variables are listed, after the EmptyVariable and NEW_VARIABLE
        /// entries that cbxVariables_SelectedIndexChanged treats specially.
        /// </summary>
        private void FillVariables()
        {
            var variables = GetVariables(false, new List<TypeCode> { TypeCode.Object, TypeCode.String });

            cbxVariables.Items.Clear();

            cbxVariables.Items.Add(Res.Common.EmptyVariable);
            cbxVariables.Items.Add(Res.Common.NEW_VARIABLE);

            cbxVariables.Items.AddRange(variables);
        }

        /// <summary>
        /// Filename shows the connection controls and refills connections; any other type shows the
        /// variable controls and refills variables, so the previous selection must be set again by
        /// the caller.
        /// </summary>
        private void SwitchOutputType(JsonDestination.JsonDestinationType outputType)
        {
            var visible = outputType == JsonDestination.JsonDestinationType.Filename;

            lblConnection.Visible = visible;
            cbxConnections.Visible = visible;
            btnNewConnection.Visible = visible;

            lblOutputVariable.Visible = !visible;
            cbxVariables.Visible = !visible;

            if (visible)
                FillConnections();
            else
                FillVariables();
        }

        /// <summary>
        /// Hides the page and then returns the result of SavePage; msg is always empty.
        /// </summary>
        protected override bool DoHidePage(out string msg)
        {
            msg = string.Empty;

            this.Visible = false;

            return SavePage();
        }
    }
}
