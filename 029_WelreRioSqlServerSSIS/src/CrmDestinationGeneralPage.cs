/*
 * Settings page for a data-flow destination component. LoadData copies the component's stored
 * properties into the WinForms controls, and SavePageStateHandler, which the constructor
 * subscribes to SavePageState, writes them back. Each typed property below only wraps the base
 * page's GetProperty/SetProperty calls. Apart from the controls, prevConnection is the only state
 * the page keeps. Changing the connection or action rebuilds the entity list. Changing the entity
 * empties the alternate-key list, so Entity_OptionsChanged fetches the keys again through
 * InvokeComponentMethod. Most handlers end with FireValidationChangedEvent, so
 * ValidatePageInternal re-checks the current control text.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Windows.Forms;
    using Microsoft.DataTransformationServices.DataFlowUI;
    using Microsoft.DataWarehouse.Controls;
    using Microsoft.SqlServer.Dts.Design;
    using Microsoft.SqlServer.Dts.Runtime;

    [HelpContext("http://www.vendor.example/ssis/dynamics-crm-destination")]
    internal sealed class CrmDestinationGeneralPage : BaseDataFlowComponentPage
    {
        private NumericUpDown numericUpDownTimeout;

        private Label labelTimeout;

        private GroupBox groupBoxConnection;
        private ComboBox comboBoxConnection;
        private Label labelConnectionName;
        private Button buttonNewConnection;

        private ComboBox comboBoxEntity;

        private Label labelEntity;

        private Label labelAction;

        private ComboBox comboBoxAction;

        private Label labelAlternateKey;

        private CheckBox checkBoxIgnoreNull;

        private CheckBox checkBoxIgnoreErrors;

        private CheckBox checkBoxBypassCustomPluginExecution;

        private Panel panelBuiltInFeatures;


        private GroupBox groupBoxMultiple;

        private RadioButton radioButtonMultipleError;

        /// <summary>
        /// Key made by joining the connection text, the action name and the entity, for example
        /// "ConnA" + "Update" + "account". LoadData sets it, and SavePageStateHandler compares
        /// against it so that SetupMetadata runs only when one of the three has changed.
        /// </summary>
        private string prevConnection = string.Empty;
        private GroupBox groupBoxUpsertMatch;
        private RadioButton radioButtonMatchUI;
        private RadioButton radioButtonMatchServer;
        private RadioButton radioButtonMatchMulti;
        private CheckedComboBox checkedComboBoxAlternateKeys;
        private RadioButton radioButtonMultipleSilent;
        private RadioButton radioButtonMultipleLog;
        private RadioButton radioButtonMultipleFail;

        /// <summary>
        /// Stored as an int, with 0 when the property is absent. Both the save handler and
        /// Action_SelectedIndexChanged cast comboBoxAction.SelectedIndex straight to this enum. The
        /// items Create, Update, Delete, Upsert must therefore stay in the enum's numeric order.
        /// </summary>
        private CrmDestination.ActionTypes ActionType
        {
            get => (CrmDestination.ActionTypes)GetPropertyAsInt(PropertyNameAction, 0);
            set => SetProperty(PropertyNameAction, (int)value);
        }

        private string Entity
        {
            get => GetPropertyAsString(PropertyNameEntity);
            set => SetProperty(PropertyNameEntity, value);
        }


        private WelreRio.Dynamics.Crm.UpsertMulti MultipleMatches
        {
            get => (WelreRio.Dynamics.Crm.UpsertMulti)GetPropertyAsInt(PropertyNameMultipleMatches, 0);
            set => SetProperty(PropertyNameMultipleMatches, (int)value);
        }

        private bool BypassCustomPluginExecution
        {
            get => GetPropertyAsBool(PropertyNameBypassCustomPluginExecution, false);
            set => SetProperty(PropertyNameBypassCustomPluginExecution, value);
        }

        private WelreRio.Dynamics.Crm.UpsertMatch AlternateKeyMatchType
        {
            // Falls back to Server when the property is absent, which matches the radio button
            // checked by default in InitializeComponent.
            get => (WelreRio.Dynamics.Crm.UpsertMatch)GetPropertyAsInt(PropertyNameAlternateKeyMatchType, (int)WelreRio.Dynamics.Crm.UpsertMatch.Server);
            set => SetProperty(PropertyNameAlternateKeyMatchType, (int)value);
        }

        private int Timeout
        {
            // The default of 1 equals numericUpDownTimeout.Minimum. A stored value outside 1 to
            // 10000 makes LoadData's assignment to Value throw, and LoadData's catch reports that
            // error.
            get => GetPropertyAsInt(PropertyNameCommandTimeout, 1);
            set => SetProperty(PropertyNameCommandTimeout, (int)value);
        }

        private bool IgnoreNull
        {
            get => GetPropertyAsBool(PropertyNameIgnoreNull, false);
            set => SetProperty(PropertyNameIgnoreNull, value);
        }

        private string AlternateKey
        {
            get => GetPropertyAsString(PropertyNameAlternateKey);
            set => SetProperty(PropertyNameAlternateKey, value);
        }

        private bool IgnoreErrors
        {
            get => GetPropertyAsBool(PropertyNameIgnoreErrors, false);
            set => SetProperty(PropertyNameIgnoreErrors, value);
        }

        public CrmDestinationGeneralPage()
        {
            InitializeComponent();

            // The handler's bool result reports whether every control value was written back
            // without an exception.
            SavePageState += SavePageStateHandler;
        }

        /// <summary>
        /// Creates and places the controls and wires the only event links from user input to the
        /// properties. In the initial state the entity combo is disabled until entities load, and
        /// both upsert group boxes are hidden until Upsert is selected. Server matching and Error
        /// for multiple matches start checked.
        /// </summary>
        private void InitializeComponent()
        {
            numericUpDownTimeout = new NumericUpDown();
            labelTimeout = new Label();
            groupBoxConnection = new GroupBox();
            comboBoxConnection = new ComboBox();
            labelConnectionName = new Label();
            buttonNewConnection = new Button();
            comboBoxEntity = new ComboBox();
            labelEntity = new Label();
            labelAction = new Label();
            comboBoxAction = new ComboBox();
            labelAlternateKey = new Label();
            checkBoxBypassCustomPluginExecution = new CheckBox();
            checkBoxIgnoreNull = new CheckBox();
            checkBoxIgnoreErrors = new CheckBox();
            panelBuiltInFeatures = new Panel();
            groupBoxMultiple = new GroupBox();
            radioButtonMultipleFail = new RadioButton();
            radioButtonMultipleLog = new RadioButton();
            radioButtonMultipleSilent = new RadioButton();
            radioButtonMultipleError = new RadioButton();
            groupBoxUpsertMatch = new GroupBox();
            checkedComboBoxAlternateKeys = new CheckedComboBox();
            radioButtonMatchMulti = new RadioButton();
            radioButtonMatchUI = new RadioButton();
            radioButtonMatchServer = new RadioButton();
            ((System.ComponentModel.ISupportInitialize)numericUpDownTimeout).BeginInit();
            groupBoxConnection.SuspendLayout();
            panelBuiltInFeatures.SuspendLayout();
            groupBoxMultiple.SuspendLayout();
            groupBoxUpsertMatch.SuspendLayout();
            SuspendLayout();
            // 
            // numericUpDownTimeout
            // 
            numericUpDownTimeout.Location = new System.Drawing.Point(55, 93);
            numericUpDownTimeout.Maximum = 10000;
            numericUpDownTimeout.Minimum = 1;
            numericUpDownTimeout.Size = new System.Drawing.Size(55, 21);
            numericUpDownTimeout.TabIndex = 16;
            numericUpDownTimeout.Value = 1;
            // 
            // labelTimeout
            // 
            labelTimeout.AutoSize = true;
            labelTimeout.Location = new System.Drawing.Point(0, 95);
            labelTimeout.Size = new System.Drawing.Size(59, 13);
            labelTimeout.TabIndex = 15;
            // 
            // groupBoxConnection
            // 
            groupBoxConnection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxConnection.Controls.Add(comboBoxConnection);
            groupBoxConnection.Controls.Add(labelConnectionName);
            groupBoxConnection.Controls.Add(buttonNewConnection);
            groupBoxConnection.Location = new System.Drawing.Point(0, 0);
            groupBoxConnection.Size = new System.Drawing.Size(370, 45);
            groupBoxConnection.TabIndex = 0;
            groupBoxConnection.TabStop = false;
            // 
            // comboBoxConnection
            // 
            comboBoxConnection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            comboBoxConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxConnection.FormattingEnabled = true;
            comboBoxConnection.Location = new System.Drawing.Point(70, 17);
            comboBoxConnection.Size = new System.Drawing.Size(225, 21);
            comboBoxConnection.TabIndex = 2;
            comboBoxConnection.SelectedIndexChanged += Connection_SelectedIndexChanged;
            // 
            // labelConnectionName
            // 
            labelConnectionName.AutoSize = true;
            labelConnectionName.Location = new System.Drawing.Point(10, 20);
            labelConnectionName.Size = new System.Drawing.Size(65, 13);
            labelConnectionName.TabIndex = 1;
            // 
            // buttonNewConnection
            // 
            buttonNewConnection.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonNewConnection.AutoSize = true;
            buttonNewConnection.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttonNewConnection.Location = new System.Drawing.Point(300, 15);
            buttonNewConnection.Size = new System.Drawing.Size(60, 23);
            buttonNewConnection.TabIndex = 3;
            buttonNewConnection.UseVisualStyleBackColor = true;
            buttonNewConnection.Click += NewConnection_Click;
            // 
            // comboBoxEntity
            // 
            comboBoxEntity.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            comboBoxEntity.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxEntity.Enabled = false;
            comboBoxEntity.FormattingEnabled = true;
            comboBoxEntity.Location = new System.Drawing.Point(195, 51);
            comboBoxEntity.Size = new System.Drawing.Size(175, 21);
            comboBoxEntity.TabIndex = 11;
            comboBoxEntity.SelectedIndexChanged += Entity_SelectedIndexChanged;
            // 
            // labelEntity
            // 
            labelEntity.AutoSize = true;
            labelEntity.Location = new System.Drawing.Point(160, 54);
            labelEntity.Size = new System.Drawing.Size(39, 13);
            labelEntity.TabIndex = 10;
            // 
            // labelAction
            // 
            labelAction.AutoSize = true;
            labelAction.Location = new System.Drawing.Point(0, 54);
            labelAction.Size = new System.Drawing.Size(41, 13);
            labelAction.TabIndex = 4;
            // 
            // comboBoxAction
            // 
            comboBoxAction.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxAction.FormattingEnabled = true;
            comboBoxAction.Items.AddRange(new object[] { "Create", "Update", "Delete", "Upsert" });
            comboBoxAction.Location = new System.Drawing.Point(37, 51);
            comboBoxAction.Size = new System.Drawing.Size(121, 21);
            comboBoxAction.TabIndex = 5;
            comboBoxAction.SelectedIndexChanged += Action_SelectedIndexChanged;
            // 
            // labelAlternateKey
            // 
            labelAlternateKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelAlternateKey.BorderStyle = BorderStyle.Fixed3D;
            labelAlternateKey.Location = new System.Drawing.Point(0, 85);
            labelAlternateKey.Size = new System.Drawing.Size(370, 2);
            labelAlternateKey.TabIndex = 12;
            // 
            // checkBoxBypassCustomPluginExecution
            // 
            checkBoxBypassCustomPluginExecution.AutoSize = true;
            checkBoxBypassCustomPluginExecution.Location = new System.Drawing.Point(0, 0);
            checkBoxBypassCustomPluginExecution.Size = new System.Drawing.Size(147, 17);
            checkBoxBypassCustomPluginExecution.TabIndex = 18;
            checkBoxBypassCustomPluginExecution.UseVisualStyleBackColor = true;
            // 
            // checkBoxIgnoreNull
            // 
            checkBoxIgnoreNull.AutoSize = true;
            checkBoxIgnoreNull.Location = new System.Drawing.Point(0, 36);
            checkBoxIgnoreNull.Size = new System.Drawing.Size(115, 17);
            checkBoxIgnoreNull.TabIndex = 20;
            checkBoxIgnoreNull.UseVisualStyleBackColor = true;
            // 
            // checkBoxIgnoreErrors
            // 
            checkBoxIgnoreErrors.AutoSize = true;
            checkBoxIgnoreErrors.Location = new System.Drawing.Point(0, 18);
            checkBoxIgnoreErrors.Size = new System.Drawing.Size(114, 17);
            checkBoxIgnoreErrors.TabIndex = 19;
            checkBoxIgnoreErrors.UseVisualStyleBackColor = true;
            // 
            // panelBuiltInFeatures
            // 
            panelBuiltInFeatures.Controls.Add(checkBoxBypassCustomPluginExecution);
            panelBuiltInFeatures.Controls.Add(checkBoxIgnoreErrors);
            panelBuiltInFeatures.Controls.Add(checkBoxIgnoreNull);
            panelBuiltInFeatures.Location = new System.Drawing.Point(0, 118);
            panelBuiltInFeatures.Size = new System.Drawing.Size(370, 51);
            panelBuiltInFeatures.TabIndex = 17;
            // 
            // groupBoxMultiple
            // 
            groupBoxMultiple.Controls.Add(radioButtonMultipleFail);
            groupBoxMultiple.Controls.Add(radioButtonMultipleLog);
            groupBoxMultiple.Controls.Add(radioButtonMultipleSilent);
            groupBoxMultiple.Controls.Add(radioButtonMultipleError);
            groupBoxMultiple.Location = new System.Drawing.Point(0, 232);
            groupBoxMultiple.Size = new System.Drawing.Size(220, 45);
            groupBoxMultiple.TabIndex = 30;
            groupBoxMultiple.TabStop = false;
            groupBoxMultiple.Visible = false;
            // 
            // radioButtonMultipleFail
            // 
            radioButtonMultipleFail.AutoSize = true;
            radioButtonMultipleFail.Location = new System.Drawing.Point(175, 18);
            radioButtonMultipleFail.Size = new System.Drawing.Size(41, 17);
            radioButtonMultipleFail.TabIndex = 34;
            radioButtonMultipleFail.UseVisualStyleBackColor = true;
            // 
            // radioButtonMultipleLog
            // 
            radioButtonMultipleLog.AutoSize = true;
            radioButtonMultipleLog.Location = new System.Drawing.Point(130, 18);
            radioButtonMultipleLog.Size = new System.Drawing.Size(36, 17);
            radioButtonMultipleLog.TabIndex = 33;
            radioButtonMultipleLog.UseVisualStyleBackColor = true;
            // 
            // radioButtonMultipleSilent
            // 
            radioButtonMultipleSilent.AutoSize = true;
            radioButtonMultipleSilent.Location = new System.Drawing.Point(70, 18);
            radioButtonMultipleSilent.Size = new System.Drawing.Size(50, 17);
            radioButtonMultipleSilent.TabIndex = 32;
            radioButtonMultipleSilent.UseVisualStyleBackColor = true;
            // 
            // radioButtonMultipleError
            // 
            radioButtonMultipleError.AutoSize = true;
            radioButtonMultipleError.Checked = true;
            radioButtonMultipleError.Location = new System.Drawing.Point(10, 18);
            radioButtonMultipleError.Size = new System.Drawing.Size(46, 17);
            radioButtonMultipleError.TabIndex = 31;
            radioButtonMultipleError.TabStop = true;
            radioButtonMultipleError.UseVisualStyleBackColor = true;
            // 
            // groupBoxUpsertMatch
            // 
            groupBoxUpsertMatch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxUpsertMatch.Controls.Add(checkedComboBoxAlternateKeys);
            groupBoxUpsertMatch.Controls.Add(radioButtonMatchMulti);
            groupBoxUpsertMatch.Controls.Add(radioButtonMatchUI);
            groupBoxUpsertMatch.Controls.Add(radioButtonMatchServer);
            groupBoxUpsertMatch.Location = new System.Drawing.Point(0, 179);
            groupBoxUpsertMatch.Size = new System.Drawing.Size(370, 45);
            groupBoxUpsertMatch.TabIndex = 18;
            groupBoxUpsertMatch.TabStop = false;
            groupBoxUpsertMatch.Visible = false;
            // 
            // checkedComboBoxAlternateKeys
            // 
            checkedComboBoxAlternateKeys.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            checkedComboBoxAlternateKeys.CheckOnClick = true;
            checkedComboBoxAlternateKeys.DrawMode = DrawMode.OwnerDrawVariable;
            checkedComboBoxAlternateKeys.DropDownHeight = 1;
            checkedComboBoxAlternateKeys.Enabled = false;
            checkedComboBoxAlternateKeys.FormattingEnabled = true;
            checkedComboBoxAlternateKeys.IntegralHeight = false;
            checkedComboBoxAlternateKeys.Location = new System.Drawing.Point(265, 16);
            checkedComboBoxAlternateKeys.Size = new System.Drawing.Size(96, 22);
            checkedComboBoxAlternateKeys.TabIndex = 22;
            checkedComboBoxAlternateKeys.DropDownClosed += AlternateKeys_DropDownClosed;
            // 
            // radioButtonMatchMulti
            // 
            radioButtonMatchMulti.AutoSize = true;
            radioButtonMatchMulti.Location = new System.Drawing.Point(175, 18);
            radioButtonMatchMulti.Size = new System.Drawing.Size(100, 17);
            radioButtonMatchMulti.TabIndex = 21;
            radioButtonMatchMulti.UseVisualStyleBackColor = true;
            radioButtonMatchMulti.CheckedChanged += Entity_OptionsChanged;
            // 
            // radioButtonMatchUI
            // 
            radioButtonMatchUI.AutoSize = true;
            radioButtonMatchUI.Location = new System.Drawing.Point(100, 18);
            radioButtonMatchUI.Size = new System.Drawing.Size(82, 17);
            radioButtonMatchUI.TabIndex = 20;
            radioButtonMatchUI.UseVisualStyleBackColor = true;
            radioButtonMatchUI.CheckedChanged += Entity_OptionsChanged;
            // 
            // radioButtonMatchServer
            // 
            radioButtonMatchServer.AutoSize = true;
            radioButtonMatchServer.Checked = true;
            radioButtonMatchServer.Location = new System.Drawing.Point(10, 18);
            radioButtonMatchServer.Size = new System.Drawing.Size(98, 17);
            radioButtonMatchServer.TabIndex = 19;
            radioButtonMatchServer.TabStop = true;
            radioButtonMatchServer.UseVisualStyleBackColor = true;
            radioButtonMatchServer.CheckedChanged += Entity_OptionsChanged;
            // 
            // CrmDestinationGeneralPage
            // 
            Controls.Add(groupBoxUpsertMatch);
            Controls.Add(groupBoxMultiple);
            Controls.Add(panelBuiltInFeatures);
            Controls.Add(labelAlternateKey);
            Controls.Add(comboBoxEntity);
            Controls.Add(comboBoxAction);
            Controls.Add(labelAction);
            Controls.Add(numericUpDownTimeout);
            Controls.Add(labelTimeout);
            Controls.Add(groupBoxConnection);
            Controls.Add(labelEntity);
            Size = new System.Drawing.Size(375, 278);
            ((System.ComponentModel.ISupportInitialize)numericUpDownTimeout).EndInit();
            groupBoxConnection.ResumeLayout(false);
            groupBoxConnection.PerformLayout();
            panelBuiltInFeatures.ResumeLayout(false);
            panelBuiltInFeatures.PerformLayout();
            groupBoxMultiple.ResumeLayout(false);
            groupBoxMultiple.PerformLayout();
            groupBoxUpsertMatch.ResumeLayout(false);
            groupBoxUpsertMatch.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #region GUI events

        private void Connection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string connection = comboBoxConnection.Text;
            // LoadData sets SelectedItem to the stored Connection, which raises this event with
            // identical text. The early return stops the entity list from being rebuilt a second
            // time.
            if (connection == Connection)
            {
                return;
            }

            // The property is updated before LoadEntities, which clears the entity text and
            // repopulates the list.
            Connection = connection;

            LoadEntities();

            FireValidationChangedEvent();
        }

      

        /// <summary>
        /// Copies every control into its property. Upsert match and multiple-match options are
        /// written only for Upsert, and AlternateKey only under Multi matching. In every other case
        /// the earlier stored values stay as they are. Any exception re-shows the page, reports the
        /// error and returns false.
        /// </summary>
        private bool SavePageStateHandler(object sender, EventArgs e)
        {
            bool success = true;

            WaitCursor wait = new Microsoft.DataWarehouse.Controls.WaitCursor();
            try
            {
                Connection = comboBoxConnection.Text;

                ActionType = (CrmDestination.ActionTypes)comboBoxAction.SelectedIndex;

                Entity = comboBoxEntity.Text;

                Timeout = (int)numericUpDownTimeout.Value;

                BypassCustomPluginExecution = checkBoxBypassCustomPluginExecution.Checked;

                IgnoreErrors = checkBoxIgnoreErrors.Checked;

                IgnoreNull = checkBoxIgnoreNull.Checked;

                if (ActionType == CrmDestination.ActionTypes.Upsert)
                {
                    if (radioButtonMatchServer.Checked)
                    {
                        AlternateKeyMatchType = WelreRio.Dynamics.Crm.UpsertMatch.Server;
                    }
                    else if (radioButtonMatchUI.Checked)
                    {
                        AlternateKeyMatchType = WelreRio.Dynamics.Crm.UpsertMatch.UI;
                    }
                    else if (radioButtonMatchMulti.Checked)
                    {
                        AlternateKeyMatchType = WelreRio.Dynamics.Crm.UpsertMatch.Multi;
                        AlternateKey = checkedComboBoxAlternateKeys.Text;
                    }

                    if (radioButtonMultipleError.Checked)
                    {
                        MultipleMatches = WelreRio.Dynamics.Crm.UpsertMulti.Error;
                    }
                    else if (radioButtonMultipleSilent.Checked)
                    {
                        MultipleMatches = WelreRio.Dynamics.Crm.UpsertMulti.Ignore;
                    }
                    else if (radioButtonMultipleLog.Checked)
                    {
                        MultipleMatches = WelreRio.Dynamics.Crm.UpsertMulti.Log;
                    }
                    else if (radioButtonMultipleFail.Checked)
                    {
                        MultipleMatches = WelreRio.Dynamics.Crm.UpsertMulti.Fail;
                    }
                }

                string currentConnection = Connection + ActionType.ToString() + Entity;

                // Example: on the same connection and entity, switching Create to Update changes
                // the key and rebuilds the metadata. Changing only letter case does not, because
                // the comparison ignores case. With no entity, the metadata is never set up.
                if (!string.IsNullOrEmpty(Entity) && !currentConnection.Equals(prevConnection, StringComparison.OrdinalIgnoreCase))
                {
                    prevConnection = currentConnection;

                    SetupMetadata(true);
                }
            }
            catch (Exception exception)
            {
                // Saving can run while the page is hidden, because DoHidePage sets Visible to
                // false first. The page is shown again before the error is reported.
                ShowPage();

                DisplayErrorMessage(exception);

                success = false;
            }
            finally
            {
                wait.Dispose();
            }

            return success;
        }
        #endregion

        #region Base interface methods

        /// <summary>
        /// Reads the controls rather than the properties, so it judges unsaved edits. A missing
        /// connection or entity blocks proceeding. Upsert (index 3) with Multi matching and no
        /// alternate-key text only raises a warning, FailButProceed.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string errorMessage)
        {
            PageValidationStatus status = PageValidationStatus.Passed;
            errorMessage = string.Empty;

            if (string.IsNullOrEmpty(comboBoxConnection.Text))
            {
                errorMessage = Res.Common.InvalidConnection;
                status = PageValidationStatus.FailNoProceed;
            }
            else if (string.IsNullOrEmpty(comboBoxEntity.Text))
            {
                errorMessage = Res.CrmDestination.EntityNotSpecified;
                status = PageValidationStatus.FailNoProceed;
            }
            else if (comboBoxAction.SelectedIndex == 3 && radioButtonMatchMulti.Checked && string.IsNullOrEmpty(checkedComboBoxAlternateKeys.Text))
            {
                errorMessage = Res.CrmDestination.NoAlternateKeys;
                status = PageValidationStatus.FailButProceed;
            }

            return status;
        }

        protected override void LoadData()
        {
            if (!ParentForm.Visible)
            {
                return;
            }

            try
            {
                LoadConnections();

                // This raises Connection_SelectedIndexChanged, which returns early because the
                // text already equals Connection.
                comboBoxConnection.SelectedItem = Connection;

                // This raises Action_SelectedIndexChanged, which sets the panel visibility for the
                // stored action and then returns before reloading entities.
                comboBoxAction.SelectedItem = ActionType.ToString();

                LoadEntities();

                // The entity text now equals Entity, so the alternate keys are not cleared.
                // Entity_OptionsChanged still runs.
                comboBoxEntity.SelectedItem = Entity;

                numericUpDownTimeout.Value = (decimal)Timeout;

                checkBoxBypassCustomPluginExecution.Checked = BypassCustomPluginExecution;

                checkBoxIgnoreErrors.Checked = IgnoreErrors;

                checkBoxIgnoreNull.Checked = IgnoreNull;

                if (ActionType == CrmDestination.ActionTypes.Upsert)
                {
                    switch (AlternateKeyMatchType)
                    {
                        case Dynamics.Crm.UpsertMatch.Server:
                            radioButtonMatchServer.Checked = true;
                            break;
                        case Dynamics.Crm.UpsertMatch.UI:
                            radioButtonMatchUI.Checked = true;
                            break;
                        case Dynamics.Crm.UpsertMatch.Multi:
                            // Checking Multi raises Entity_OptionsChanged, which fetches the
                            // alternate keys if an entity is selected. The stored key text is then
                            // applied on top.
                            radioButtonMatchMulti.Checked = true;
                            checkedComboBoxAlternateKeys.Text = AlternateKey;
                            break;
                    }

                    switch (MultipleMatches)
                    {
                        case Dynamics.Crm.UpsertMulti.Error:
                            radioButtonMultipleError.Checked = true;
                            break;
                        case Dynamics.Crm.UpsertMulti.Ignore:
                            radioButtonMultipleSilent.Checked = true;
                            break;
                        case Dynamics.Crm.UpsertMulti.Log:
                            radioButtonMultipleLog.Checked = true;
                            break;
                        case Dynamics.Crm.UpsertMulti.Fail:
                            radioButtonMultipleFail.Checked = true;
                            break;
                    }
                }


                // Sets the baseline so that saving without changes skips SetupMetadata.
                prevConnection = Connection + ActionType.ToString() + Entity;

                FireValidationChangedEvent();
            }
            catch (Exception exception)
            {
                DisplayErrorMessage(exception);
            }
        }

        /// <summary>
        /// Hides the page first and then saves. The result is SavePage's, and errorMessage is
        /// always empty.
        /// </summary>
        protected override bool DoHidePage(out string errorMessage)
        {
            errorMessage = string.Empty;

            Visible = false;

            return SavePage();
        }

        #endregion

        private void NewConnection_Click(object sender, EventArgs e)
        {
            ConnectionManager connection = NewConnection(ConnectionType);
            if (connection != null)
            {
                LoadConnections();

                // Selecting the new name raises Connection_SelectedIndexChanged, which stores it
                // and loads its entities.
                comboBoxConnection.SelectedItem = connection.Name;
            }
        }

        #region Helper Methods        

        private void LoadConnections()
        {
            comboBoxConnection.Items.Clear();
            comboBoxConnection.Items.AddRange(GetConnections(ConnectionType));
        }

        /// <summary>
        /// Clearing the text keeps an earlier entity from surviving a new connection or action. The
        /// combo is enabled only when at least one table comes back.
        /// </summary>
        private void LoadEntities()
        {
            comboBoxEntity.Items.Clear();
            comboBoxEntity.Text = string.Empty;
            comboBoxEntity.Items.AddRange(GetTables(null));
            comboBoxEntity.Enabled = comboBoxEntity.Items.Count > 0;
        }



        #endregion
        /// <summary>
        /// Visibility is updated before the equality check, so the programmatic selection in
        /// LoadData still lays out the page. Delete hides the built-in options. Ignore Null shows
        /// only for Update and Upsert, and both upsert groups show only for Upsert. A real change
        /// rebuilds the entity list, which clears the chosen entity.
        /// </summary>
        private void Action_SelectedIndexChanged(object sender, EventArgs e)
        {
            CrmDestination.ActionTypes action = (CrmDestination.ActionTypes)comboBoxAction.SelectedIndex;

            panelBuiltInFeatures.Visible = action != CrmDestination.ActionTypes.Delete;

            checkBoxIgnoreNull.Visible = action == CrmDestination.ActionTypes.Update || action == CrmDestination.ActionTypes.Upsert;

            groupBoxUpsertMatch.Visible = groupBoxMultiple.Visible = (action == CrmDestination.ActionTypes.Upsert);

            if (action == ActionType)
            {
                return;
            }

            ActionType = action;

            LoadEntities();

            FireValidationChangedEvent();
        }

        private void Entity_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Alternate keys belong to one entity, so the cached items are dropped only when the
            // entity actually changes.
            if (comboBoxEntity.Text != Entity)
            {
                Entity = comboBoxEntity.Text;

                checkedComboBoxAlternateKeys.Items.Clear();
                checkedComboBoxAlternateKeys.Text = string.Empty;
            }

            Entity_OptionsChanged(sender, e);

            FireValidationChangedEvent();
        }

        /// <summary>
        /// Switching between radio buttons raises CheckedChanged on both of them, so this method
        /// can run twice. The Items.Count check limits the fetch to once per entity. A fetch
        /// failure is displayed, and the list is left empty.
        /// </summary>
        private void Entity_OptionsChanged(object sender, EventArgs e)
        {
            // Enabled only when an entity is chosen and Multi matching is checked.
            checkedComboBoxAlternateKeys.Enabled = !string.IsNullOrEmpty(comboBoxEntity.Text) && radioButtonMatchMulti.Checked;

            if (checkedComboBoxAlternateKeys.Enabled && checkedComboBoxAlternateKeys.Items.Count == 0)
            {
                WaitCursor wait = new WaitCursor();
                try
                {
                    object[] columns = (object[])InvokeComponentMethod(MethodNameGetAlternateKeys);

                    checkedComboBoxAlternateKeys.Items.AddRange(columns);
                }
                catch (Exception exception)
                {
                    DisplayErrorMessage(exception);
                }
                finally
                {
                    wait.Dispose();
                }
            }

            FireValidationChangedEvent();
        }

        /// <summary>
        /// Checking items changes the combo text that ValidatePageInternal tests, so validation
        /// re-runs when the list closes.
        /// </summary>
        private void AlternateKeys_DropDownClosed(object sender, EventArgs e)
        {
            FireValidationChangedEvent();
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Relies on the parent form being a BaseComponentForm so that its PrevWinHandle can be
            // passed to the alternate-key combo.
            checkedComboBoxAlternateKeys.PrevWinHandle = (ParentForm as BaseComponentForm).PrevWinHandle;
        }
    }
}
