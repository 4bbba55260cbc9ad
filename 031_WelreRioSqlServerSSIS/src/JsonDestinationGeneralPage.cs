/*
 * Edits a JSON destination component's settings: whether output goes to a file connection or to a
 * package variable, the output format, and a schema text. LoadData copies the stored component
 * properties into the controls. Changes to the connection, destination type and variable are
 * written back at once and raise a validation-changed event. The SavePageState handler writes
 * every field back on save. It calls SetupMetadata only when the stored schema differs from the
 * _schemaValue snapshot taken at load or at the last metadata rebuild.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline;
using WelreRio.SqlServer.SSIS.Properties;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://docs.vendor.example/ssis/json-destination")]
    public partial class JsonDestinationGeneralPage : BaseDataFlowComponentPage
    {
        /// <summary>
        /// Only used to check the schema text in ValidatePageInternal; it is built with a null
        /// argument.
        /// </summary>
        readonly JsonFileHelper _jsonFileHelper;
        /// <summary>
        /// Holds the Schema property as last loaded or as last used to rebuild metadata, so saving
        /// without a schema change skips SetupMetadata.
        /// </summary>
        string _schemaValue = string.Empty;

        public JsonDestinationGeneralPage()
        {
            InitializeComponent();
            // Both combos are filled here, before LoadData sets SelectedItem and SelectedIndex on
            // them, so the enum casts on their values find items to read.
            InitDestinationType();
            InitOutputFormat();
            // Returns false when any write fails, after bringing the page back and showing the
            // error, so the save is reported as unsuccessful.
            SavePageState += (a, b) =>
            {
                var result = true;
                using (var cursor = new WaitCursor())
                {
                    try
                    {
                        // Checks the stored type, which the destination-type handler has already
                        // updated, so a connection name is stored only while the destination is
                        // File.
                        if (DestinationType == JsonDestination.JsonDestinationType.File)
                            Connection = _comboBoxCM.Text;
                        DestinationType = (JsonDestination.JsonDestinationType)_comboBoxDestinationType.SelectedItem;
                        DestinationVariable = _comboBoxVariable.Text;
                        // Uses the item position as the enum value, the reverse of what LoadData
                        // does with (int)OutputFormat.
                        OutputFormat = (JsonDestination.JsonOutputFormat)_comboBoxFormat.SelectedIndex;
                        // Turns "&amp;" entities back into "&" before the schema text is stored.
                        Schema = _textBoxSchema.Text.Replace("&amp;", "&");
                        // Reads back the value just stored; for example, editing one field name
                        // makes it differ from _schemaValue, so metadata is rebuilt and the
                        // snapshot advances.
                        var _newSchema = GetSchemaValue();
                        if (_newSchema != _schemaValue)
                        {
                            SetupMetadata(!string.IsNullOrWhiteSpace(_comboBoxCM.Text));
                            _schemaValue = _newSchema;
                        }
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        ShowPage();
                        DisplayErrorMessage(ex);
                    }
                }
                return result;
            };

            _jsonFileHelper = new JsonFileHelper(null);
        }

        #region Property wrappers

        JsonDestination.JsonDestinationType DestinationType
        {
            get { return (JsonDestination.JsonDestinationType)GetPropertyAsInt(JsonDestination.Consts.JsonDestinationTypeProperty, 0); }
            set { SetProperty(JsonDestination.Consts.JsonDestinationTypeProperty, (int)value); }
        }

        string DestinationVariable
        {
            get { return GetPropertyAsString(JsonDestination.Consts.DestinationVariableProperty); }
            set { SetProperty(JsonDestination.Consts.DestinationVariableProperty, value); }
        }

        JsonDestination.JsonOutputFormat OutputFormat
        {
            get { return (JsonDestination.JsonOutputFormat)GetPropertyAsInt(JsonDestination.Consts.JsonOutputFormat, 0); }
            set { SetProperty(JsonDestination.Consts.JsonOutputFormat, (int)value); }
        }

        string Schema
        {
            get { return GetPropertyAsString(JsonDestination.Consts.JsonSampleProperty); }
            set { SetProperty(JsonDestination.Consts.JsonSampleProperty, value); }
        }

        #endregion

        void _comboBoxCM_SelectedIndexChanged(object sender, EventArgs e)
        {
            var newConnection = _comboBoxCM.Text;
            // Reselecting the same connection stores nothing and raises no validation event.
            if (newConnection == Connection)
                return; // nothing changed
            Connection = newConnection;
            FireValidationChangedEvent();
        }

        void _comboBoxDestinationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var _selectedDestinationType = (JsonDestination.JsonDestinationType)_comboBoxDestinationType.SelectedItem;
            // Returns while ComponentMetadata is null, for instance when binding DataSource in the
            // constructor raises this event before Initialize, and when the type is unchanged.
            if (ComponentMetadata == null || _selectedDestinationType == DestinationType)
                return;

            // Clears the selection in the combo of the mode being left, so only one target stays
            // selected.
            if (_selectedDestinationType == JsonDestination.JsonDestinationType.File)
                _comboBoxVariable.SelectedItem = null;
            else _comboBoxCM.SelectedItem = null;

            DestinationType = _selectedDestinationType;
            DestinationTypeChanged(_selectedDestinationType);
            FireValidationChangedEvent();
        }

        void _comboBoxVariable_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index -1 comes from the code below clearing the combo, which raises this event
            // again; returning here stops that re-entry.
            if (_comboBoxVariable.SelectedIndex == -1)
                return;

            var _selectedVariable = _comboBoxVariable.Text;
            // The NEW_VARIABLE entry prompts for a new String variable. On success the list is
            // reloaded and the new name is selected, which re-enters this handler and stores it.
            // On cancel the selection and stored variable are cleared.
            if (_selectedVariable == Res.Common.NEW_VARIABLE)
            {
                var variableService = ServiceProvider.GetService(typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService)) as Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService;
                var v = variableService.PromptAndCreateVariable(this, null, "strString", "System.String", typeof(string));
                if (v != null)
                {
                    LoadVariables();
                    _comboBoxVariable.SelectedItem = v.QualifiedName;
                }
                else
                {
                    _comboBoxVariable.SelectedIndex = -1;
                    DestinationVariable = string.Empty;
                    FireValidationChangedEvent();
                }
            }
            else if (_selectedVariable == Res.Common.EmptyVariable)
            {
                _comboBoxVariable.SelectedIndex = -1;
                DestinationVariable = string.Empty;
                FireValidationChangedEvent();
            }
            else if (DestinationVariable == _selectedVariable)
                return;
            else
            {
                DestinationVariable = _selectedVariable;
                FireValidationChangedEvent();
            }
        }

        void _buttonCreateCM_Click(object sender, EventArgs e)
        {
            // Uses the same "ADO.NET" type that LoadConnections lists, so the new manager appears
            // after reloading. Selecting it raises _comboBoxCM_SelectedIndexChanged, which stores
            // it.
            var cm = NewConnection("ADO.NET");
            if (cm != null)
            {
                LoadConnections();
                _comboBoxCM.SelectedItem = cm.Name;
            }
        }

        void _buttonPaste_Click(object sender, EventArgs e)
        {
            using (var textDlg = new TextDlg())
            {
                textDlg.Format = "JSON";
                textDlg.Text = _toolTip.GetToolTip(_buttonPaste);
                if (textDlg.ShowDialog() == DialogResult.OK)
                {
                    // Infers schema nodes from the pasted sample and shows them as schema JSON.
                    // Nothing is stored until the page is saved.
                    var schemaNodes = JsonFileHelper.InferSchemaFromJsonSample(textDlg.TextResult);
                    _textBoxSchema.Text = BaseFileHelper.GetSchemaJsonFromNodes(schemaNodes);
                }
            }
        }

        void _labelHelp_Click(object sender, EventArgs e)
        {
            DocUtils.DisplayDocumentation("JSON-Destination#Data-Schema");
        }

        /// <summary>
        /// Checks the controls rather than the stored properties: first the connection or variable
        /// needed by the selected type, then the schema text, whose check also overwrites msg.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string msg)
        {
            msg = string.Empty;

            switch ((JsonDestination.JsonDestinationType)_comboBoxDestinationType.SelectedItem)
            {
                case JsonDestination.JsonDestinationType.File:
                    if (string.IsNullOrWhiteSpace(_comboBoxCM.Text))
                    {
                        msg = Res.Common.ConnectionNotSpecified;
                        return PageValidationStatus.Failed;
                    }
                    break;
                case JsonDestination.JsonDestinationType.Variable:
                    if (_comboBoxVariable.SelectedIndex == -1)
                    {
                        msg = Res.JsonDestination.DestinationVariableNotSelected;
                        return PageValidationStatus.Failed;
                    }
                    break;
            }

            return _jsonFileHelper.IsSchemaValid(_textBoxSchema.Text, out msg) ? PageValidationStatus.Success : PageValidationStatus.Failed;
        }

        protected override void LoadData()
        {
            // Does nothing while the parent form is hidden.
            if (!ParentForm.Visible)
                return;

            try
            {
                // Swaps the visible controls and fills the connection or variable list first, so
                // the selections below can match items.
                DestinationTypeChanged(DestinationType);
                if (DestinationType == JsonDestination.JsonDestinationType.File)
                    _comboBoxCM.SelectedItem = Connection;
                else
                {
                    _comboBoxDestinationType.SelectedItem = DestinationType;
                    _comboBoxVariable.SelectedItem = DestinationVariable;
                }

                _comboBoxFormat.SelectedIndex = (int)OutputFormat;
                // Converts the stored schema into the text shown in the editor.
                _textBoxSchema.Text = JsonFileHelper.GetSchema(Schema);
                // Takes the snapshot that the save handler compares against.
                _schemaValue = GetSchemaValue();

                base.LoadData();

                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Reads the stored Schema property, not the editor text.
        /// </summary>
        string GetSchemaValue()
        {
            return Schema;
        }

        void InitDestinationType()
        {
            _comboBoxDestinationType.Items.Clear();
            // Clears any earlier binding before binding the enum values.
            _comboBoxDestinationType.DataSource = null;
            _comboBoxDestinationType.DataSource = Enum.GetValues(typeof(JsonDestination.JsonDestinationType));
        }

        void InitOutputFormat()
        {
            _comboBoxFormat.Items.Clear();
            _comboBoxFormat.DataSource = null;
            _comboBoxFormat.BindEnumToCombobox<JsonDestination.JsonOutputFormat>();
        }

        private void LoadConnections()
        {
            _comboBoxCM.Items.Clear();
            _comboBoxCM.Items.AddRange(GetConnections("ADO.NET"));
        }

        void LoadVariables()
        {
            // Offers only Object or String variables, after the two entries EmptyVariable and
            // NEW_VARIABLE at indices 0 and 1.
            var v = GetVariables(false, new List<TypeCode> { TypeCode.Object, TypeCode.String });
            _comboBoxVariable.Items.Clear();
            _comboBoxVariable.Items.Add(Res.Common.EmptyVariable);
            _comboBoxVariable.Items.Add(Res.Common.NEW_VARIABLE);
            _comboBoxVariable.Items.AddRange(v);
        }

        void DestinationTypeChanged(JsonDestination.JsonDestinationType value)
        {
            // File shows the connection controls and loads connections; any other type shows the
            // variable controls and loads variables.
            var isCMSelected = value == JsonDestination.JsonDestinationType.File;
            _labelCM.Visible = isCMSelected;
            _comboBoxCM.Visible = isCMSelected;
            _buttonCreateCM.Visible = isCMSelected;
            _labelVariable.Visible = !isCMSelected;
            _comboBoxVariable.Visible = !isCMSelected;
            if (isCMSelected)
                LoadConnections();
            else LoadVariables();
        }

        protected override bool DoHidePage(out string msg)
        {
            msg = string.Empty;
            // Hides the page before saving. If the save fails, the save handler's ShowPage call
            // brings it back.
            Visible = false;
            return SavePage();
        }
    }
}
