/*
 * Provides the General page of a flat file destination component's editor, where the user picks a
 * flat file connection, can name a variable as the destination, chooses a write mode and sets up
 * output file splitting. LoadData fills the drop-downs and copies the component's stored
 * properties into the controls. Control event handlers keep the enabling and visibility of
 * dependent controls in step and raise validation, which ValidatePageInternal answers. When the
 * page is saved, the SavePageState handler writes the control values back to component properties.
 * It re-runs metadata setup only if the connection differs from the one remembered in
 * m_advancedState.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// User control for Flat File Destintion General Page
    /// </summary>
    [HelpContext("http://help.example/ssis/flat-file-destination")]
    internal sealed class FlatFileDestinationGeneralPage : BaseDataFlowComponentPage
    {
        /// <summary>
        /// Set by the host; GenerateFlatFileConnection raises it and reads the new connection
        /// manager back from the event args, getting null when no handler is set.
        /// </summary>
        public delegate void GenerateFFDestinationConnectionEventHandler(object sender, GenerateFFDestinationConnectionEventArgs e);
        public GenerateFFDestinationConnectionEventHandler GenerateFFDestination;

        /// <summary>
        /// Set by the host; raised with the ID of a connection manager that the user cancelled
        /// while editing a new connection.
        /// </summary>
        public delegate void RemoveExtraConnectionEventHandler(object sender, RemoveExtraConnectionEventArgs e);
        public RemoveExtraConnectionEventHandler RemoveExtraConnection;

        /// <summary>
        /// Qualified names of String-typed variables only, refreshed by
        /// FillDestinationVariableDropdown; before that it is empty, so every lookup in it fails
        /// and splitting stays disabled in variable mode.
        /// </summary>
        private string[] m_varsString = new string[0];
        
        /// <summary>
        /// Constructor
        /// </summary>
        public FlatFileDestinationGeneralPage()
        {
            // The controls must exist before the write mode and split trigger lists can be filled.
            InitializeComponent();

            InitWriteModeDropdown();
            InitOutputSplitDropdown();

            // Runs on save; any exception is shown to the user and turns the result to false
            // instead of escaping.
            SavePageState += delegate
            {
                bool result = true;
                using (WaitCursor waitCursor = new WaitCursor())
                {
                    try
                    {
                        // The variable is kept only in variable (Filename) mode and cleared
                        // otherwise; with no selection, ?. stores null.
                        DestinationVariable = ((DestinationType == FlatFileDestination.DestinationTypes.Filename) ? cbDestinationVariable.SelectedItem?.ToString() : string.Empty);
                        // The list items are enum names added by InitWriteModeDropdown, so
                        // Enum.Parse maps them back; with no item selected the ToString call
                        // throws and the catch reports it.
                        WriteMode = (FlatFileDestination.WriteModes)Enum.Parse(typeof(FlatFileDestination.WriteModes), cbWriteMode.SelectedItem.ToString());
                        OutputSplitTrigger = GetOutputSplitTriggerMode();
                        // The stored value depends on the mode: empty when splitting is off, the
                        // column name for ByColumn, otherwise the numeric box as an
                        // invariant-culture integer, e.g. 5000 becomes "5000".
                        OutputSplitTriggerValue = (OutputSplitTrigger == FlatFileDestination.OutputSplitTriggerMode.IgnoreOutputSplitting ? string.Empty : OutputSplitTrigger == FlatFileDestination.OutputSplitTriggerMode.ByColumn ? cbOutputSplitColumn.Text : ((int)nudOutputSplitTriggerValue.Value).ToString(CultureInfo.InvariantCulture));
                        // The state string holds only the connection, so SetupMetadata(true) runs
                        // just when the connection changed since load or the last save.
                        string state = GetCurrentState();
                        if (state != m_advancedState)
                        {
                            SetupMetadata(true);
                            m_advancedState = state;
                        }
                    }
                    catch (Exception exception)
                    {
                        result = false;
                        DisplayErrorMessage(exception);
                    }
                }
                return result;
            };
        }

        #region == Properties ==
        
        /// <summary>
        /// These properties are stored on the component as integers or strings; when missing, the
        /// getters fall back to ConnectionManager, Create and IgnoreOutputSplitting.
        /// </summary>
        private FlatFileDestination.DestinationTypes DestinationType
        {
            get { return (FlatFileDestination.DestinationTypes)GetPropertyAsInt("DestinationType", (int)FlatFileDestination.DestinationTypes.ConnectionManager); }
            set { SetProperty("DestinationType", (int)value); }
        }

        private string DestinationVariable
        {
            get { return GetPropertyAsString("DestinationVariable"); }
            set { SetProperty("DestinationVariable", value); }
        }

        private FlatFileDestination.WriteModes WriteMode
        {
            get { return (FlatFileDestination.WriteModes)GetPropertyAsInt("WriteMode", (int)FlatFileDestination.WriteModes.Create); }
            set { SetProperty("WriteMode", (int)value); }
        }

        private FlatFileDestination.OutputSplitTriggerMode OutputSplitTrigger
        {
            get { return (FlatFileDestination.OutputSplitTriggerMode)GetPropertyAsInt("OutputSplitTrigger", (int)FlatFileDestination.OutputSplitTriggerMode.IgnoreOutputSplitting); }
            set { SetProperty("OutputSplitTrigger", (int)value); }
        }

        private string OutputSplitTriggerValue
        {
            get { return GetPropertyAsString("OutputSplitTriggerValue"); }
            set { SetProperty("OutputSplitTriggerValue", value); }
        }

        #endregion

        #region == Controls ==

        private void InitializeComponent()
        {
            tlpMain = new TableLayoutPanel();
            panelConnection = new Panel();
            lblConnection = new Label();
            cbConnection = new ComboBox();
            btnConnectionNew = new Button();
            panelDestinationVariable = new Panel();
            chkDestinationVariable = new CheckBox();
            lblDestinationVariable = new Label();
            cbDestinationVariable = new ComboBox();
            panelWriteMode = new Panel();
            lblWriteMode   = new Label();
            cbWriteMode = new ComboBox();
            panelOutputSplitTrigger = new Panel();
            chkSplitting = new CheckBox();
            cbOutputSplitTrigger = new ComboBox();
            nudOutputSplitTriggerValue = new NumericUpDown();
            cbOutputSplitColumn = new ComboBox();
            lblSplittingRows = new Label();
            tlpMain.SuspendLayout();
            panelConnection.SuspendLayout();
            panelDestinationVariable.SuspendLayout();
            panelWriteMode.SuspendLayout();
            panelOutputSplitTrigger.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(nudOutputSplitTriggerValue)).BeginInit();
            SuspendLayout();
            // 
            // tlpMain
            // 
            tlpMain.ColumnCount = 1;
            tlpMain.ColumnStyles.Add(new ColumnStyle());
            tlpMain.Controls.Add(panelConnection, 0, 0);
            tlpMain.Controls.Add(panelDestinationVariable , 0, 1);
            tlpMain.Controls.Add(panelWriteMode, 0, 2);
            tlpMain.Controls.Add(panelOutputSplitTrigger, 0, 3);
            tlpMain.Dock = DockStyle.Fill;
            tlpMain.Location = new Point(0, 0);
            tlpMain.Margin = new Padding(0);
            tlpMain.Name = "tlpMain";
            tlpMain.RowCount = 4;
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.RowStyles.Add(new RowStyle());
            tlpMain.Size = new Size(430, 230);
            tlpMain.TabIndex = 0;
            // 
            // panelConnection
            // 
            panelConnection.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            panelConnection.Controls.Add(lblConnection);
            panelConnection.Controls.Add(cbConnection);
            panelConnection.Controls.Add(btnConnectionNew);
            panelConnection.Location = new Point(0, 0);
            panelConnection.Margin = new Padding(0);
            panelConnection.Name = "panelConnection";
            panelConnection.Size = new Size(430, 30);
            panelConnection.TabIndex = 0;
            // 
            // lblConnection
            // 
            lblConnection.AutoSize = true;
            lblConnection.Location = new Point(0, 8);
            lblConnection.Name = "lblConnection";
            lblConnection.Size = new Size(83, 13);
            lblConnection.TabIndex = 0;
            lblConnection.Text = Res.FlatFileDestination.Destination;
            // 
            // cbConnection
            // 
            cbConnection.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            cbConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            cbConnection.FormattingEnabled = true;
            cbConnection.Location = new Point(88, 6);
            cbConnection.Name = "cbConnection";
            cbConnection.Size = new Size(265, 21);
            cbConnection.TabIndex = 1;
            cbConnection.SelectedIndexChanged += new EventHandler(cbConnection_SelectedIndexChanged);
            // 
            // btnConnectionNew
            // 
            btnConnectionNew.Anchor = ((AnchorStyles)((AnchorStyles.Right)));
            btnConnectionNew.Location = new Point(356, 5);
            btnConnectionNew.Name = "btnConnectionNew";
            btnConnectionNew.Size = new Size(60, 17);
            btnConnectionNew.TabIndex = 2;
            btnConnectionNew.Text = Res.Common.New;
            btnConnectionNew.UseVisualStyleBackColor = true;
            btnConnectionNew.Click += new EventHandler(btnConnectionNew_Click);
            // 
            // panelDestinationVariable
            // 
            panelDestinationVariable.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            panelDestinationVariable.Controls.Add(chkDestinationVariable);
            panelDestinationVariable.Controls.Add(lblDestinationVariable);
            panelDestinationVariable.Controls.Add(cbDestinationVariable);
            panelDestinationVariable.Location = new Point(0, 30);
            panelDestinationVariable.Margin = new Padding(0);
            panelDestinationVariable.Name = "panelDestinationVariable";
            panelDestinationVariable.Size = new Size(430, 30);
            panelDestinationVariable.TabIndex = 1;
            // 
            // chkDestinationVariable
            // 
            chkDestinationVariable.Location = new Point(3, 5);
            chkDestinationVariable.AutoSize = true;
            chkDestinationVariable.Name = "chkDestinationVariable";
            chkDestinationVariable.TabIndex = 1;
            chkDestinationVariable.Text = Res.FlatFileDestination.DestinationIsVariable;
            chkDestinationVariable.UseVisualStyleBackColor = true;
            chkDestinationVariable.CheckedChanged += new EventHandler(chkDestinationVariable_CheckedChanged);
            // 
            // lblDestinationVariable
            // 
            lblDestinationVariable.AutoSize = true;
            lblDestinationVariable.Location = new Point(190, 6);
            lblDestinationVariable.Name = "lblDestinationVariable";
            lblDestinationVariable.Size = new Size(48, 13);
            lblDestinationVariable.TabIndex = 2;
            lblDestinationVariable.Text = Res.FlatFileDestination.DestinationVariable;
            // 
            // cbDestinationVariable
            // 
            cbDestinationVariable.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            cbDestinationVariable.DropDownStyle = ComboBoxStyle.DropDownList;
            cbDestinationVariable.FormattingEnabled = true;
            cbDestinationVariable.Location = new Point(236, 4);
            cbDestinationVariable.Name = "cbDestinationVariable";
            cbDestinationVariable.Size = new Size(180, 21);
            cbDestinationVariable.TabIndex = 3;
            cbDestinationVariable.SelectedIndexChanged += new EventHandler(delegate(object sender, EventArgs e)
            {
                if (((ComboBox)sender).SelectedIndex == -1)
                {
                    return;
                }
                string src = ((ComboBox)sender).SelectedItem.ToString();
                if (src == Res.Common.NEW_VARIABLE)
                {
                    Variable variable = (ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService).PromptAndCreateVariable(this, null, "TestVariable", "ShowTestVar", typeof(object));
                    if (variable != null)
                    {
                        FillDestinationVariableDropdown();
                        cbDestinationVariable.SelectedItem = (object)variable.QualifiedName;
                    }
                    else
                    {
                        cbDestinationVariable.SelectedIndex = -1;
                    }
                }
                else if (src == Res.Common.EmptyVariable)
                {
                    cbDestinationVariable.SelectedIndex = -1;
                }

                DestinationVariable = cbDestinationVariable.SelectedItem?.ToString();

                if (DestinationType == FlatFileDestination.DestinationTypes.Filename)
                {
                    if (Array.IndexOf(m_varsString, cbDestinationVariable.Text) < 0)
                    {
                        chkSplitting.Checked = false;
                    }
                }

                SetWriteModeDependentDropdowns();
                FireValidationChangedEvent();
            });
            // 
            // panelWriteMode
            // 
            panelWriteMode.Controls.Add(lblWriteMode);
            panelWriteMode.Controls.Add(cbWriteMode);
            panelWriteMode.Location = new Point(0, 60);
            panelWriteMode.Margin = new Padding(0);
            panelWriteMode.Name = "panelWriteMode";
            panelWriteMode.Size = new Size(430, 30);
            panelWriteMode.TabIndex = 2;
            // 
            // lblWriteMode
            // 
            lblWriteMode.AutoSize = true;
            lblWriteMode.Location = new Point(0, 8);
            lblWriteMode.Name = "lblWriteMode";
            lblWriteMode.Size = new Size(65, 13);
            lblWriteMode.TabIndex = 0;
            lblWriteMode.Text = Res.FlatFileDestination.WriteMode;
            // 
            // cbWriteMode
            // 
            cbWriteMode.DropDownStyle = ComboBoxStyle.DropDownList;
            cbWriteMode.FormattingEnabled = true;
            cbWriteMode.Location = new Point(88, 6);
            cbWriteMode.Name = "cbWriteMode";
            cbWriteMode.Size = new Size(90, 21);
            cbWriteMode.TabIndex = 1;
            cbWriteMode.SelectedIndexChanged += new EventHandler(delegate(object sender, EventArgs e)
            {
                if (cbWriteMode.SelectedIndex < 0)
                {
                    return;
                }
                SetWriteModeDependentDropdowns();
                FireValidationChangedEvent();
            });
            // 
            // panelOutputSplitTrigger
            // 
            panelOutputSplitTrigger.Controls.Add(chkSplitting);
            panelOutputSplitTrigger.Controls.Add(cbOutputSplitTrigger);
            panelOutputSplitTrigger.Controls.Add(nudOutputSplitTriggerValue);
            panelOutputSplitTrigger.Controls.Add(cbOutputSplitColumn);
            panelOutputSplitTrigger.Controls.Add(lblSplittingRows);
            panelOutputSplitTrigger.Location = new Point(0, 90);
            panelOutputSplitTrigger.Margin = new Padding(0);
            panelOutputSplitTrigger.Name = "panelOutputSplitTrigger";
            panelOutputSplitTrigger.Size = new Size(430, 30);
            panelOutputSplitTrigger.TabIndex = 3;
            // 
            // chkSplitting
            // 
            chkSplitting.AutoSize = true;
            chkSplitting.Location = new Point(0, 7);
            chkSplitting.Name = "chkSplitting";
            chkSplitting.Size = new Size(98, 17);
            chkSplitting.TabIndex = 0;
            chkSplitting.Text = Res.FlatFileDestination.EnableFileSplitting;
            chkSplitting.UseVisualStyleBackColor = true;
            chkSplitting.CheckedChanged += new EventHandler(delegate(object sender, EventArgs e)
            {
                SetWriteModeDependentDropdowns();
                FireValidationChangedEvent();
            });
            // 
            // cbOutputSplitTrigger
            // 
            cbOutputSplitTrigger.DropDownStyle = ComboBoxStyle.DropDownList;
            cbOutputSplitTrigger.FormattingEnabled = true;
            cbOutputSplitTrigger.Location = new Point(88, 5);
            cbOutputSplitTrigger.Name = "cbOutputSplitTrigger";
            cbOutputSplitTrigger.Size = new Size(160, 21);
            cbOutputSplitTrigger.TabIndex = 1;
            cbOutputSplitTrigger.SelectedIndexChanged += new EventHandler(cbOutputSplitTrigger_SelectedIndexChanged);
            // 
            // nudOutputSplitTriggerValue
            // 
            nudOutputSplitTriggerValue.Location = new Point(276, 5);
            nudOutputSplitTriggerValue.Maximum = new decimal(new int[] { int.MaxValue, 0, 0, 0 });
            nudOutputSplitTriggerValue.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudOutputSplitTriggerValue.Name = "nudOutputSplitTriggerValue";
            nudOutputSplitTriggerValue.Size = new Size(69, 19);
            nudOutputSplitTriggerValue.TabIndex = 2;
            nudOutputSplitTriggerValue.TextAlign = HorizontalAlignment.Right;
            // 
            // cbOutputSplitColumn
            // 
            cbOutputSplitColumn.DropDownStyle = ComboBoxStyle.DropDownList;
            cbOutputSplitColumn.FormattingEnabled = true;
            cbOutputSplitColumn.Location = new Point(276, 5);
            cbOutputSplitColumn.Name = "cbOutputSplitColumn";
            cbOutputSplitColumn.Size = new Size(140, 21);
            cbOutputSplitColumn.TabIndex = 3;
            // 
            // lblSplittingRows
            // 
            lblSplittingRows.Location = new Point(345, 8);
            lblSplittingRows.Name = "lblSplittingRows";
            lblSplittingRows.Size = new Size(25, 19);
            lblSplittingRows.TabIndex = 5;
            lblSplittingRows.Text = Res.FlatFileDestination.SplittingTriggerSuffixRows;
            // 
            // FlatFileDestinationGeneralPage
            // 
            Controls.Add(tlpMain);
            Font = new Font("Microsoft Sans Serif", 8.25F);
            Name = "FlatFileDestinationGeneralPage";
            Size = new Size(430, 230);
            tlpMain.ResumeLayout(false);
            panelConnection.ResumeLayout(false);
            panelConnection.PerformLayout();
            panelDestinationVariable.ResumeLayout(false);
            panelDestinationVariable.PerformLayout();
            panelWriteMode.ResumeLayout(false);
            panelWriteMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(nudOutputSplitTriggerValue)).EndInit();
            panelOutputSplitTrigger.ResumeLayout(false);
            panelOutputSplitTrigger.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Validate dialog values
        /// </summary>
        /// <param name="message"></param>
        protected override PageValidationStatus ValidatePageInternal(out string message)
        {
            message = string.Empty;

            // The checks run in order and the first failing rule sets the message.
            if (string.IsNullOrEmpty(cbConnection.Text))
            {
                message = Res.Common.ConnectionNotSpecified;
                return PageValidationStatus.Error;
            }

            // DestinationVariable is written by the variable drop-down handler on every change, so
            // it reflects the current selection.
            if ((DestinationType == FlatFileDestination.DestinationTypes.Filename) && string.IsNullOrEmpty(DestinationVariable))
            {
                message = Res.FlatFileDestination.DestinationVariableNotSelected;
                return PageValidationStatus.Error;
            }

            if (chkSplitting.Checked)
            {
                // Splitting is rejected with Append, matching SetWriteModeDependentDropdowns,
                // which disables splitting in that mode.
                if ((FlatFileDestination.WriteModes)Enum.Parse(typeof(FlatFileDestination.WriteModes), cbWriteMode.SelectedItem.ToString()) == FlatFileDestination.WriteModes.Append)
                {
                    message = Res.FlatFileDestination.FileSplittingNotSupportedWithAppend;
                    return PageValidationStatus.Error;
                }

                // The variable list also offers Object variables, but splitting accepts only
                // String ones, checked against m_varsString.
                if (DestinationType == FlatFileDestination.DestinationTypes.Filename
                    && Array.IndexOf(m_varsString, cbDestinationVariable.Text) < 0)
                {
                    message = Res.FlatFileDestination.FileSplittingSupportedWithStringVariableOnly;
                    return PageValidationStatus.Error;
                }

                if (GetOutputSplitTriggerMode() ==  FlatFileDestination.OutputSplitTriggerMode.ByColumn)
                {
                    if (cbOutputSplitColumn.SelectedIndex < 0)
                    {
                        message = Res.FlatFileDestination.OutputSplitColumnNotSelected;
                        return PageValidationStatus.Error;
                    }
                }
            }

            return PageValidationStatus.Success;
        }

        /// <summary>
        /// Method called to load the dialog with data in the component
        /// </summary>
        protected override void LoadData()
        {
            try
            {
                FillConnectionsDropdown();
                FillDestinationVariableDropdown();

                cbConnection.SelectedItem = Connection;

                // Changing Checked raises chkDestinationVariable_CheckedChanged, which may force
                // Create; the stored write mode is applied after this, so it wins.
                chkDestinationVariable.Checked = (DestinationType == FlatFileDestination.DestinationTypes.Filename);
                cbDestinationVariable.SelectedItem = DestinationVariable;

                cbWriteMode.SelectedItem = WriteMode.ToString();

                FlatFileDestination.OutputSplitTriggerMode outputSplitTrigger = OutputSplitTrigger;

                // The trigger list omits the enum's first member, so mode value n is shown at
                // index n - 1; with splitting off, index 0 is only a placeholder.
                chkSplitting.Checked = (outputSplitTrigger != FlatFileDestination.OutputSplitTriggerMode.IgnoreOutputSplitting);
                // Setting the index raises cbOutputSplitTrigger_SelectedIndexChanged, which loads
                // a default of 5000 or 128 into the numeric box; the stored value below overwrites
                // it.
                cbOutputSplitTrigger.SelectedIndex = (outputSplitTrigger == FlatFileDestination.OutputSplitTriggerMode.IgnoreOutputSplitting) ? 0 : (int)(outputSplitTrigger - 1);
                // ByColumn needs the column list filled before the stored column name can be
                // selected.
                FillOutputSplitColumnDropdown();
                if (outputSplitTrigger == FlatFileDestination.OutputSplitTriggerMode.ByColumn)
                {
                    cbOutputSplitColumn.SelectedItem = OutputSplitTriggerValue;
                }
                else
                    if (int.TryParse(OutputSplitTriggerValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out int intValue))
                    {
                        // The stored number is clamped to the control's range of 1 to
                        // int.MaxValue, e.g. "0" loads as 1.
                        nudOutputSplitTriggerValue.Value = Math.Max(nudOutputSplitTriggerValue.Minimum, Math.Min(nudOutputSplitTriggerValue.Maximum, intValue));
                    }

                // The destination type is applied first, because the write mode check below reads
                // the variable selection that it may clear.
                SetDestinationTypeDependedDropdowns();
                SetWriteModeDependentDropdowns();

                // Remember current state
                m_advancedState = GetCurrentState();

                // Fire validation
                FireValidationChangedEvent();
            }
            catch (Exception exception)
            {
                DisplayErrorMessage(exception);
            }

        }

        /// <summary>
        /// Called when the page is hidden.  Allow the page to modify the state of the datafolow task when being hidden.
        /// </summary>
        protected override bool DoHidePage(out string warningMessage)
        {
            // Hiding the page saves it, and the save result decides the return value.
            warningMessage = string.Empty;
            Visible = false;
            return SavePage();
        }

        private string GetCurrentState()
        {
            return string.Format("Connection={0}", Connection);
        }

        private void cbConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The connection property changes as soon as the selection does, not only on save.
            string newConnection = cbConnection.Text;
            if (newConnection != Connection)
            {
                Connection = newConnection;
                FireValidationChangedEvent();
            }
        }

        private void btnConnectionNew_Click(object sender, EventArgs e)
        {
            // Without the connection service no connection can be created or edited.
            if (m_connectionService == null)
                return;

            ConnectionManager cm = GenerateFlatFileConnection();
            // If the user accepts the edit, the list is refreshed and the new connection selected;
            // if not, the host is asked to remove the manager it just created.
            if (((IDtsConnectionService)m_connectionService).EditConnection(cm))
            {
                FillConnectionsDropdown();
                cbConnection.SelectedItem = cm.Name;
            }
            else
            {
                RemoveExtraFlatFileConnection(cm.ID);
            }
        }

        private ConnectionManager GenerateFlatFileConnection()
        {
            if (GenerateFFDestination == null)
                return null;

            GenerateFFDestinationConnectionEventArgs args = new GenerateFFDestinationConnectionEventArgs();
            GenerateFFDestination(this, args);

            return args.ConnectionManager;
        }

        private void RemoveExtraFlatFileConnection(string id)
        {
            if (RemoveExtraConnection == null)
                return;

            RemoveExtraConnectionEventArgs args = new RemoveExtraConnectionEventArgs();
            args.ConnectionManagerID = id;
            RemoveExtraConnection(this, args);
        }

        private void chkDestinationVariable_CheckedChanged(object sender, EventArgs e)
        {
            // Variable mode hides the write mode panel, so the write mode is reset to Create,
            // which the user could no longer change.
            DestinationType = chkDestinationVariable.Checked ? FlatFileDestination.DestinationTypes.Filename : FlatFileDestination.DestinationTypes.ConnectionManager;
            if (chkDestinationVariable.Checked)
            {
                cbWriteMode.SelectedItem = FlatFileDestination.WriteModes.Create.ToString();
            }
            SetDestinationTypeDependedDropdowns();
            SetWriteModeDependentDropdowns();
            FireValidationChangedEvent();
        }

        private void SetDestinationTypeDependedDropdowns()
        {
            // Switching back to connection mode clears the variable selection; the variable
            // handler returns early for index -1.
            bool show = DestinationType == FlatFileDestination.DestinationTypes.Filename;
            lblDestinationVariable.Enabled = show;
            cbDestinationVariable.Enabled = show;
            panelWriteMode.Visible = !show;
            if (!show)
            {
                cbDestinationVariable.SelectedIndex = -1;
            }
        }
        
        private void FillConnectionsDropdown()
        {
            cbConnection.Items.Clear();
            cbConnection.Items.AddRange(GetConnections("FLATFILE"));
        }

        private void FillDestinationVariableDropdown()
        {
            // The drop-down lists Object and String variables after two fixed entries, one for no
            // variable and one for creating a new variable.
            string[] variablesAll = GetVariables(false, new List<TypeCode>{ TypeCode.Object, TypeCode.String });
            m_varsString = GetVariables(false, new List<TypeCode>{ TypeCode.String });

            cbDestinationVariable.Items.Clear();
            cbDestinationVariable.Items.Add(Res.Common.EmptyVariable);
            cbDestinationVariable.Items.Add(Res.Common.NEW_VARIABLE);
            cbDestinationVariable.Items.AddRange(variablesAll);
        }

        private void InitWriteModeDropdown()
        {
            cbWriteMode.Items.Clear();
            cbWriteMode.Items.Add(FlatFileDestination.WriteModes.Create.ToString());
            cbWriteMode.Items.Add(FlatFileDestination.WriteModes.Append.ToString());
        }

        private void InitOutputSplitDropdown()
        {
            cbOutputSplitTrigger.DisplayMember = "Name";
            cbOutputSplitTrigger.ValueMember = "Value";
            // Skip(1) drops the enum's first member, so list index i stands for enum value i + 1,
            // which GetOutputSplitTriggerMode and LoadData rely on.
            cbOutputSplitTrigger.DataSource = Utils.GetEnumsWithDescriptionNames(typeof(FlatFileDestination.OutputSplitTriggerMode)).Cast<object>().Skip(1).ToList();
        }

        private void FillOutputSplitColumnDropdown()
        {
            cbOutputSplitColumn.Items.Clear();
            // Only the first input is used; if it is missing or not attached, the column list
            // stays empty and ByColumn cannot pass validation.
            IDTSInput100 input = GetInputByIndex(0);
            if ((input != null) && input.IsAttached)
                foreach (IDTSVirtualInputColumn100 column in input.GetVirtualInput().VirtualInputColumnCollection)
                    cbOutputSplitColumn.Items.Add(column.Name);
        }
        
        private FlatFileDestination.OutputSplitTriggerMode GetOutputSplitTriggerMode()
        {
            // Reverses the index mapping, e.g. index 1 gives mode value 2; without splitting or a
            // selection it returns IgnoreOutputSplitting.
            if (chkSplitting.Checked && (cbOutputSplitTrigger.SelectedIndex >= 0))
                return (FlatFileDestination.OutputSplitTriggerMode)(cbOutputSplitTrigger.SelectedIndex + 1);

            return FlatFileDestination.OutputSplitTriggerMode.IgnoreOutputSplitting;
        }

        private void SetWriteModeDependentDropdowns()
        {
            // Splitting is allowed only with Create, taken from the drop-down or from the stored
            // property when nothing is selected, and either connection mode or a String variable
            // selected.
            bool enable =
                ((cbWriteMode.SelectedIndex < 0) ? WriteMode : (FlatFileDestination.WriteModes)Enum.Parse(typeof(FlatFileDestination.WriteModes), cbWriteMode.SelectedItem.ToString())) == FlatFileDestination.WriteModes.Create
                && ((DestinationType == FlatFileDestination.DestinationTypes.ConnectionManager) || (Array.IndexOf(m_varsString, cbDestinationVariable.Text) >= 0));

            if (!enable)
            {
                // Unchecking raises chkSplitting's handler, which calls this method once more;
                // that second pass finds the box unchecked, so it stops there.
                chkSplitting.Checked = false;
            }
            chkSplitting.Enabled = enable;

            // The trigger controls are enabled only while splitting is both allowed and checked.
            bool anable_param = enable && chkSplitting.Checked;
            cbOutputSplitTrigger.Enabled = anable_param;
            nudOutputSplitTriggerValue.Enabled = anable_param;
            cbOutputSplitColumn.Enabled = anable_param;
            lblSplittingRows.Enabled = anable_param;

            SetSplittingTriggerModeDependentDropdowns();
        }

        private void SetSplittingTriggerModeDependentDropdowns()
        {
            FlatFileDestination.OutputSplitTriggerMode mode = GetOutputSplitTriggerMode();
            // The suffix label appears only for MBytes; Rows shows the numeric box alone, and
            // ByColumn shows the column list instead.
            lblSplittingRows.Visible = (mode == FlatFileDestination.OutputSplitTriggerMode.MBytes);
            nudOutputSplitTriggerValue.Visible = (mode == FlatFileDestination.OutputSplitTriggerMode.Rows)
                || (mode == FlatFileDestination.OutputSplitTriggerMode.MBytes);
            cbOutputSplitColumn.Visible = (mode == FlatFileDestination.OutputSplitTriggerMode.ByColumn);
        }

        private void cbOutputSplitTrigger_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbOutputSplitTrigger.SelectedIndex < 0)
            {
                return;
            }

            FlatFileDestination.OutputSplitTriggerMode mode = GetOutputSplitTriggerMode();
            if (mode == FlatFileDestination.OutputSplitTriggerMode.Rows)
            {
                // Each numeric mode gets a default on selection: 5000 for Rows and 128 for MBytes.
                nudOutputSplitTriggerValue.Value = 5000;
            }
            else
                if (mode == FlatFileDestination.OutputSplitTriggerMode.MBytes)
                {
                    nudOutputSplitTriggerValue.Value = 128;
                }
                else
                    if (mode == FlatFileDestination.OutputSplitTriggerMode.ByColumn)
                    {
                        FillOutputSplitColumnDropdown();
                        // For ByColumn the selection is cleared, so validation fails until a
                        // column is chosen.
                        cbOutputSplitColumn.SelectedIndex = -1;
                    }

            SetSplittingTriggerModeDependentDropdowns();

            FireValidationChangedEvent();
        }

        /// <summary>
        /// The connection state recorded at load and after each save that re-ran metadata setup.
        /// </summary>
        private string m_advancedState;

        #region UI fields

        /// <summary>
        /// It consists all of controls on page.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tlpMain;

        /// <summary>
        /// It contains the connection selection.
        /// </summary>
        private System.Windows.Forms.Panel panelConnection;

        private System.Windows.Forms.Label lblConnection;

        /// <summary>
        /// The apropriate drop-down list.
        /// </summary>
        private System.Windows.Forms.ComboBox cbConnection;

        /// <summary>
        /// When it is pressed it creates a new flat file connection.
        /// </summary>
        private System.Windows.Forms.Button btnConnectionNew;

        /// <summary>
        /// It contains the destination variable selection.
        /// </summary>
        private System.Windows.Forms.Panel panelDestinationVariable;

        /// <summary>
        /// Checked means the destination type is Filename and the variable drop-down is enabled.
        /// </summary>
        private System.Windows.Forms.CheckBox chkDestinationVariable;

        private System.Windows.Forms.Label lblDestinationVariable;

        private System.Windows.Forms.ComboBox cbDestinationVariable;

        /// <summary>
        /// It contains write mode dropdown.
        /// </summary>
        private System.Windows.Forms.Panel panelWriteMode;
        
        private System.Windows.Forms.Label lblWriteMode;

        private System.Windows.Forms.ComboBox cbWriteMode;

        private System.Windows.Forms.Panel panelOutputSplitTrigger;

        private System.Windows.Forms.CheckBox chkSplitting;

        private System.Windows.Forms.ComboBox cbOutputSplitTrigger;

        /// <summary>
        /// Holds the row count or size value for the Rows and MBytes modes, bounded to 1 through
        /// int.MaxValue.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudOutputSplitTriggerValue;

        private System.Windows.Forms.ComboBox cbOutputSplitColumn;

        private System.Windows.Forms.Label lblSplittingRows;

        #endregion
    }
}
