/*
 * Provides the General page of the CRM destination editor, where the user picks a connection, an
 * action, a target entity, a paging size, write options and, for upserts, how rows are matched and
 * how multiple matches are handled. LoadData copies the stored component properties into the
 * controls, and the control event handlers keep the stored Connection, ActionType and Entity in
 * step as the user changes them. Save copies every control value back to the component through
 * SavePageState. Column metadata is rebuilt only when the connection, action or entity differ from
 * the values last loaded or saved. The alternate-key list is filled lazily from the component the
 * first time it becomes usable for the current entity.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.Win32;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.vendor.example/ssis/dynamics-crm-destination")]
    internal sealed class CrmDestinationGeneralPage : BaseDataFlowComponentPage
    {
        private NumericUpDown numPagingSize;
        private Label labelPagingSize;
        private GroupBox groupBoxConnection;
        private ComboBox comboBoxConnection;
        private Label labelConnection;
        private Button buttonNewConnection;
        private ComboBox comboBoxEntity;
        private Label labelEntity;
        private Label labelAction;
        private ComboBox comboBoxAction;
        private Label label1;
        private CheckBox checkBoxReadAfterWrite;
        private CheckBox checkBoxSuppressDuplicates;
        private CheckBox checkBoxBypassCustomPluginExecution;
        private Panel panelOptions;
        private GroupBox groupBoxUpsertMulti;
        private RadioButton radioButtonMultiError;
        private GroupBox groupBoxUpsertMatch;
        private RadioButton radioButtonMatchFields;
        private RadioButton radioButtonAlternateKeys;
        private RadioButton radioButtonPrimaryKeyField;
        private CheckedComboBox comboBoxAlternateKeys;
        private RadioButton radioButtonMultiUpdate;
        private RadioButton radioButtonMultiInsert;
        private RadioButton radioButtonMultiAny;

        /// <summary>
        /// Holds Connection + action name + Entity as they were last loaded or saved; comparing
        /// against it decides whether metadata must be rebuilt.
        /// </summary>
        string lastEntityValue = string.Empty;

        public CrmDestinationGeneralPage()
        {
            this.InitializeComponent();

            // Saving is driven by this event handler rather than by an override, so every control
            // value is written only when the base page raises SavePageState.
            SavePageState += new SavePageStateEventHandler(CrmDestinationGeneralPage_SavePageState);
        }

        /// <summary>
        /// Batch size stored on the component; the default of 1 matches the minimum of
        /// numPagingSize, whose allowed range is 1 to 10000.
        /// </summary>
        int PagingSize
        {
            get => GetPropertyAsInt(i.S.A.ha(-1439915464), 1);
            set => SetProperty(i.S.A.ha(-1439915464), value);
        }

        /// <summary>
        /// Stored as an int and cast to the enum; the action combo's SelectedIndex is cast the same
        /// way, so item order in the combo must follow the enum's values.
        /// </summary>
        CrmDestination.ActionTypes ActionType
        {
            get => (CrmDestination.ActionTypes)GetPropertyAsInt(i.S.A.ha(-1439907059), 0);
            set => SetProperty(i.S.A.ha(-1439907059), value);
        }

        string Entity
        {
            get => GetPropertyAsString(i.S.A.ha(-1439915512));
            set => SetProperty(i.S.A.ha(-1439915512), value);
        }

        bool ReadAfterWrite
        {
            get => GetPropertyAsBool(i.S.A.ha(-1439915424), false);
            set => SetProperty(i.S.A.ha(-1439915424), value);
        }

        WelreRio.Dynamics.Crm.UpsertMulti UpsertMulti
        {
            get => (WelreRio.Dynamics.Crm.UpsertMulti)GetPropertyAsInt(i.S.A.ha(-1439915314), 0);
            set => SetProperty(i.S.A.ha(-1439915314), value);
        }

        bool SuppressDuplicates
        {
            get => GetPropertyAsBool(i.S.A.ha(-1439915486), false);
            set => SetProperty(i.S.A.ha(-1439915486), value);
        }

        WelreRio.Dynamics.Crm.UpsertMatch UpsertMatch
        {
            // When nothing is stored, the value 2 is cast to UpsertMatch and used as the default.
            get => (WelreRio.Dynamics.Crm.UpsertMatch)GetPropertyAsInt(i.S.A.ha(-1439915330), 2);
            set => SetProperty(i.S.A.ha(-1439915330), value);
        }

        string AlternatekKeys
        {
            get => GetPropertyAsString(i.S.A.ha(-1439915362));
            set => SetProperty(i.S.A.ha(-1439915362), value);
        }

        bool BypassCustomPluginExecution
        {
            get => GetPropertyAsBool(i.S.A.ha(-1439915394), false);
            set => SetProperty(i.S.A.ha(-1439915394), value);
        }

        private void InitializeComponent()
        {
            numPagingSize = new NumericUpDown();
            labelPagingSize = new Label();
            groupBoxConnection = new GroupBox();
            comboBoxConnection = new ComboBox();
            labelConnection = new Label();
            buttonNewConnection = new Button();
            comboBoxEntity = new ComboBox();
            labelEntity = new Label();
            labelAction = new Label();
            comboBoxAction = new ComboBox();
            label1 = new Label();
            checkBoxReadAfterWrite = new CheckBox();
            checkBoxSuppressDuplicates = new CheckBox();
            checkBoxBypassCustomPluginExecution = new CheckBox();
            panelOptions = new Panel();
            groupBoxUpsertMulti = new GroupBox();
            radioButtonMultiUpdate = new RadioButton();
            radioButtonMultiInsert = new RadioButton();
            radioButtonMultiAny = new RadioButton();
            radioButtonMultiError = new RadioButton();
            groupBoxUpsertMatch = new GroupBox();
            comboBoxAlternateKeys = new CheckedComboBox();
            radioButtonAlternateKeys = new RadioButton();
            radioButtonPrimaryKeyField = new RadioButton();
            radioButtonMatchFields = new RadioButton();
            ((System.ComponentModel.ISupportInitialize)(numPagingSize)).BeginInit();
            groupBoxConnection.SuspendLayout();
            panelOptions.SuspendLayout();
            groupBoxUpsertMulti.SuspendLayout();
            groupBoxUpsertMatch.SuspendLayout();
            SuspendLayout();
            // 
            // numPagingSize
            // 
            numPagingSize.Location = new System.Drawing.Point(55, 93);
            numPagingSize.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numPagingSize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numPagingSize.Name = i.S.A.ha(-1439915436);
            numPagingSize.Size = new System.Drawing.Size(55, 21);
            numPagingSize.TabIndex = 16;
            numPagingSize.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // labelPagingSize
            // 
            labelPagingSize.AutoSize = true;
            labelPagingSize.Location = new System.Drawing.Point(0, 95);
            labelPagingSize.Name = i.S.A.ha(-1439906527);
            labelPagingSize.Size = new System.Drawing.Size(59, 13);
            labelPagingSize.TabIndex = 15;
            labelPagingSize.Text = i.S.A.ha(-1439915097);
            // 
            // groupBoxConnection
            // 
            groupBoxConnection.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupBoxConnection.Controls.Add(comboBoxConnection);
            groupBoxConnection.Controls.Add(labelConnection);
            groupBoxConnection.Controls.Add(buttonNewConnection);
            groupBoxConnection.Location = new System.Drawing.Point(0, 0);
            groupBoxConnection.Name = i.S.A.ha(-1439906802);
            groupBoxConnection.Size = new System.Drawing.Size(370, 45);
            groupBoxConnection.TabIndex = 0;
            groupBoxConnection.TabStop = false;
            groupBoxConnection.Text = i.S.A.ha(-1439915079);
            // 
            // comboBoxConnection
            // 
            comboBoxConnection.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            comboBoxConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxConnection.FormattingEnabled = true;
            comboBoxConnection.Location = new System.Drawing.Point(70, 17);
            comboBoxConnection.Name = i.S.A.ha(-1439904002);
            comboBoxConnection.Size = new System.Drawing.Size(225, 21);
            comboBoxConnection.TabIndex = 2;
            comboBoxConnection.SelectedIndexChanged += new System.EventHandler(comboBoxConnections_SelectedIndexChanged);
            // 
            // labelConnection
            // 
            labelConnection.AutoSize = true;
            labelConnection.Location = new System.Drawing.Point(10, 20);
            labelConnection.Name = i.S.A.ha(-1439905463);
            labelConnection.Size = new System.Drawing.Size(65, 13);
            labelConnection.TabIndex = 1;
            labelConnection.Text = i.S.A.ha(-1439897701);
            // 
            // buttonNewConnection
            // 
            buttonNewConnection.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            buttonNewConnection.AutoSize = true;
            buttonNewConnection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            buttonNewConnection.Location = new System.Drawing.Point(300, 15);
            buttonNewConnection.Name = i.S.A.ha(-1439904255);
            buttonNewConnection.Size = new System.Drawing.Size(60, 23);
            buttonNewConnection.TabIndex = 3;
            buttonNewConnection.Text = i.S.A.ha(-1439904232);
            buttonNewConnection.UseVisualStyleBackColor = true;
            buttonNewConnection.Click += new System.EventHandler(buttonNewConnection_Click);
            // 
            // comboBoxEntity
            // 
            comboBoxEntity.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            comboBoxEntity.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxEntity.Enabled = false;
            comboBoxEntity.FormattingEnabled = true;
            comboBoxEntity.Location = new System.Drawing.Point(195, 51);
            comboBoxEntity.Name = i.S.A.ha(-1439915123);
            comboBoxEntity.Size = new System.Drawing.Size(175, 21);
            comboBoxEntity.TabIndex = 11;
            comboBoxEntity.SelectedIndexChanged += new System.EventHandler(comboBoxEntity_SelectedIndexChanged);
            // 
            // labelEntity
            // 
            labelEntity.AutoSize = true;
            labelEntity.Location = new System.Drawing.Point(160, 54);
            labelEntity.Name = i.S.A.ha(-1439896909);
            labelEntity.Size = new System.Drawing.Size(39, 13);
            labelEntity.TabIndex = 10;
            labelEntity.Text = i.S.A.ha(-1439915105);
            // 
            // labelAction
            // 
            labelAction.AutoSize = true;
            labelAction.Location = new System.Drawing.Point(0, 54);
            labelAction.Name = i.S.A.ha(-1439906373);
            labelAction.Size = new System.Drawing.Size(41, 13);
            labelAction.TabIndex = 4;
            labelAction.Text = i.S.A.ha(-1439915027);
            // 
            // comboBoxAction
            // 
            comboBoxAction.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxAction.FormattingEnabled = true;
            comboBoxAction.Items.AddRange(new object[] {
            i.S.A.ha(-1439915013),
            i.S.A.ha(-1439915064),
            i.S.A.ha(-1439915051),
            i.S.A.ha(-1439915230)});
            comboBoxAction.Location = new System.Drawing.Point(37, 51);
            comboBoxAction.Name = i.S.A.ha(-1439915217);
            comboBoxAction.Size = new System.Drawing.Size(121, 21);
            comboBoxAction.TabIndex = 5;
            comboBoxAction.SelectedIndexChanged += new System.EventHandler(comboBoxAction_SelectedIndexChanged);
            // 
            // label1
            // 
            label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label1.BorderStyle = BorderStyle.Fixed3D;
            label1.Location = new System.Drawing.Point(0, 85);
            label1.Name = i.S.A.ha(-1439896289);
            label1.Size = new System.Drawing.Size(370, 2);
            label1.TabIndex = 12;
            // 
            // checkBoxReadAfterWrite
            // 
            checkBoxReadAfterWrite.AutoSize = true;
            checkBoxReadAfterWrite.Location = new System.Drawing.Point(0, 0);
            checkBoxReadAfterWrite.Name = i.S.A.ha(-1439915263);
            checkBoxReadAfterWrite.Size = new System.Drawing.Size(147, 17);
            checkBoxReadAfterWrite.TabIndex = 18;
            checkBoxReadAfterWrite.Text = i.S.A.ha(-1439915239);
            checkBoxReadAfterWrite.UseVisualStyleBackColor = true;
            // 
            // checkBoxSuppressDuplicates
            // 
            checkBoxSuppressDuplicates.AutoSize = true;
            checkBoxSuppressDuplicates.Location = new System.Drawing.Point(0, 36);
            checkBoxSuppressDuplicates.Name = i.S.A.ha(-1439915142);
            checkBoxSuppressDuplicates.Size = new System.Drawing.Size(115, 17);
            checkBoxSuppressDuplicates.TabIndex = 20;
            checkBoxSuppressDuplicates.Text = i.S.A.ha(-1439915182);
            checkBoxSuppressDuplicates.UseVisualStyleBackColor = true;
            // 
            // checkBoxBypassCustomPluginExecution
            // 
            checkBoxBypassCustomPluginExecution.AutoSize = true;
            checkBoxBypassCustomPluginExecution.Location = new System.Drawing.Point(0, 18);
            checkBoxBypassCustomPluginExecution.Name = i.S.A.ha(-1439915863);
            checkBoxBypassCustomPluginExecution.Size = new System.Drawing.Size(114, 17);
            checkBoxBypassCustomPluginExecution.TabIndex = 19;
            checkBoxBypassCustomPluginExecution.Text = i.S.A.ha(-1439915844);
            checkBoxBypassCustomPluginExecution.UseVisualStyleBackColor = true;
            // 
            // panelOptions
            // 
            panelOptions.Controls.Add(checkBoxReadAfterWrite);
            panelOptions.Controls.Add(checkBoxBypassCustomPluginExecution);
            panelOptions.Controls.Add(checkBoxSuppressDuplicates);
            panelOptions.Location = new System.Drawing.Point(0, 118);
            panelOptions.Name = i.S.A.ha(-1439915884);
            panelOptions.Size = new System.Drawing.Size(370, 51);
            panelOptions.TabIndex = 17;
            // 
            // groupBoxUpsertMulti
            // 
            groupBoxUpsertMulti.Controls.Add(radioButtonMultiUpdate);
            groupBoxUpsertMulti.Controls.Add(radioButtonMultiInsert);
            groupBoxUpsertMulti.Controls.Add(radioButtonMultiAny);
            groupBoxUpsertMulti.Controls.Add(radioButtonMultiError);
            groupBoxUpsertMulti.Location = new System.Drawing.Point(0, 232);
            groupBoxUpsertMulti.Name = i.S.A.ha(-1439915801);
            groupBoxUpsertMulti.Size = new System.Drawing.Size(220, 45);
            groupBoxUpsertMulti.TabIndex = 30;
            groupBoxUpsertMulti.TabStop = false;
            groupBoxUpsertMulti.Text = i.S.A.ha(-1439915784);
            groupBoxUpsertMulti.Visible = false;
            // 
            // radioButtonMultiUpdate
            // 
            radioButtonMultiUpdate.AutoSize = true;
            radioButtonMultiUpdate.Location = new System.Drawing.Point(175, 18);
            radioButtonMultiUpdate.Name = i.S.A.ha(-1439915811);
            radioButtonMultiUpdate.Size = new System.Drawing.Size(41, 17);
            radioButtonMultiUpdate.TabIndex = 34;
            radioButtonMultiUpdate.Text = i.S.A.ha(-1439915985);
            radioButtonMultiUpdate.UseVisualStyleBackColor = true;
            // 
            // radioButtonMultiInsert
            // 
            radioButtonMultiInsert.AutoSize = true;
            radioButtonMultiInsert.Location = new System.Drawing.Point(130, 18);
            radioButtonMultiInsert.Name = i.S.A.ha(-1439915974);
            radioButtonMultiInsert.Size = new System.Drawing.Size(36, 17);
            radioButtonMultiInsert.TabIndex = 33;
            radioButtonMultiInsert.Text = i.S.A.ha(-1439916021);
            radioButtonMultiInsert.UseVisualStyleBackColor = true;
            // 
            // radioButtonMultiAny
            // 
            radioButtonMultiAny.AutoSize = true;
            radioButtonMultiAny.Location = new System.Drawing.Point(70, 18);
            radioButtonMultiAny.Name = i.S.A.ha(-1439916011);
            radioButtonMultiAny.Size = new System.Drawing.Size(50, 17);
            radioButtonMultiAny.TabIndex = 32;
            radioButtonMultiAny.Text = i.S.A.ha(-1439915929);
            radioButtonMultiAny.UseVisualStyleBackColor = true;
            // 
            // radioButtonMultiError
            // 
            radioButtonMultiError.AutoSize = true;
            radioButtonMultiError.Checked = true;
            radioButtonMultiError.Location = new System.Drawing.Point(10, 18);
            radioButtonMultiError.Name = i.S.A.ha(-1439915918);
            radioButtonMultiError.Size = new System.Drawing.Size(46, 17);
            radioButtonMultiError.TabIndex = 31;
            radioButtonMultiError.TabStop = true;
            radioButtonMultiError.Text = i.S.A.ha(-1439915963);
            radioButtonMultiError.UseVisualStyleBackColor = true;
            // 
            // groupBoxUpsertMatch
            // 
            groupBoxUpsertMatch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxUpsertMatch.Controls.Add(comboBoxAlternateKeys);
            groupBoxUpsertMatch.Controls.Add(radioButtonAlternateKeys);
            groupBoxUpsertMatch.Controls.Add(radioButtonPrimaryKeyField);
            groupBoxUpsertMatch.Controls.Add(radioButtonMatchFields);
            groupBoxUpsertMatch.Location = new System.Drawing.Point(0, 179);
            groupBoxUpsertMatch.Name = i.S.A.ha(-1439915951);
            groupBoxUpsertMatch.Size = new System.Drawing.Size(370, 45);
            groupBoxUpsertMatch.TabIndex = 18;
            groupBoxUpsertMatch.TabStop = false;
            groupBoxUpsertMatch.Text = i.S.A.ha(-1439915614);
            groupBoxUpsertMatch.Visible = false;
            // 
            // comboBoxAlternateKeys
            // 
            comboBoxAlternateKeys.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            comboBoxAlternateKeys.CheckOnClick = true;
            comboBoxAlternateKeys.DrawMode = DrawMode.OwnerDrawVariable;
            comboBoxAlternateKeys.DropDownHeight = 1;
            comboBoxAlternateKeys.Enabled = false;
            comboBoxAlternateKeys.FormattingEnabled = true;
            comboBoxAlternateKeys.IntegralHeight = false;
            comboBoxAlternateKeys.Location = new System.Drawing.Point(265, 16);
            comboBoxAlternateKeys.Name = i.S.A.ha(-1439915586);
            comboBoxAlternateKeys.Size = new System.Drawing.Size(96, 22);
            comboBoxAlternateKeys.TabIndex = 22;
            comboBoxAlternateKeys.ValueSeparator = i.S.A.ha(-1439915625);
            comboBoxAlternateKeys.DropDownClosed += new System.EventHandler(comboBoxAlternateKeys_DropDownClosed);
            // 
            // radioButtonAlternateKeys
            // 
            radioButtonAlternateKeys.AutoSize = true;
            radioButtonAlternateKeys.Location = new System.Drawing.Point(175, 18);
            radioButtonAlternateKeys.Name = i.S.A.ha(-1439915552);
            radioButtonAlternateKeys.Size = new System.Drawing.Size(100, 17);
            radioButtonAlternateKeys.TabIndex = 21;
            radioButtonAlternateKeys.Text = i.S.A.ha(-1439915529);
            radioButtonAlternateKeys.UseVisualStyleBackColor = true;
            radioButtonAlternateKeys.CheckedChanged += new System.EventHandler(UpdateValidation);
            // 
            // radioButtonPrimaryKeyField
            // 
            radioButtonPrimaryKeyField.AutoSize = true;
            radioButtonPrimaryKeyField.Location = new System.Drawing.Point(100, 18);
            radioButtonPrimaryKeyField.Name = i.S.A.ha(-1439915571);
            radioButtonPrimaryKeyField.Size = new System.Drawing.Size(82, 17);
            radioButtonPrimaryKeyField.TabIndex = 20;
            radioButtonPrimaryKeyField.Text = i.S.A.ha(-1439915742);
            radioButtonPrimaryKeyField.UseVisualStyleBackColor = true;
            radioButtonPrimaryKeyField.CheckedChanged += new System.EventHandler(UpdateValidation);
            // 
            // radioButtonMatchFields
            // 
            radioButtonMatchFields.AutoSize = true;
            radioButtonMatchFields.Checked = true;
            radioButtonMatchFields.Location = new System.Drawing.Point(10, 18);
            radioButtonMatchFields.Name = i.S.A.ha(-1439915724);
            radioButtonMatchFields.Size = new System.Drawing.Size(98, 17);
            radioButtonMatchFields.TabIndex = 19;
            radioButtonMatchFields.TabStop = true;
            radioButtonMatchFields.Text = i.S.A.ha(-1439915765);
            radioButtonMatchFields.UseVisualStyleBackColor = true;
            radioButtonMatchFields.CheckedChanged += new System.EventHandler(UpdateValidation);
            // 
            // CrmDestinationGeneralPage
            // 
            Controls.Add(groupBoxUpsertMatch);
            Controls.Add(groupBoxUpsertMulti);
            Controls.Add(panelOptions);
            Controls.Add(label1);
            Controls.Add(comboBoxEntity);
            Controls.Add(comboBoxAction);
            Controls.Add(labelAction);
            Controls.Add(numPagingSize);
            Controls.Add(labelPagingSize);
            Controls.Add(groupBoxConnection);
            Controls.Add(labelEntity);
            this.Font = new System.Drawing.Font(i.S.A.ha(-1439904081), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Name = i.S.A.ha(-1439915679);
            Size = new System.Drawing.Size(375, 278);
            ((System.ComponentModel.ISupportInitialize)(numPagingSize)).EndInit();
            groupBoxConnection.ResumeLayout(false);
            groupBoxConnection.PerformLayout();
            panelOptions.ResumeLayout(false);
            panelOptions.PerformLayout();
            groupBoxUpsertMulti.ResumeLayout(false);
            groupBoxUpsertMulti.PerformLayout();
            groupBoxUpsertMatch.ResumeLayout(false);
            groupBoxUpsertMatch.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. An empty connection or entity is an
        /// Error, while missing alternate keys only gives a Warning, so the user can still
        /// continue.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string msg)
        {
            PageValidationStatus status = PageValidationStatus.Success;
            msg = string.Empty;

            if (string.IsNullOrEmpty(comboBoxConnection.Text))
            {
                msg = Res.Common.InvalidConnection;
                status = PageValidationStatus.Error;
                return status;
            }

            if (string.IsNullOrEmpty(comboBoxEntity.Text))
            {
                msg = Res.CrmDestination.EntityNotSpecified;
                status = PageValidationStatus.Error;
                return status;
            }

            // Index 3 is the fourth action entry, and only for that entry is an alternate-key
            // choice checked.
            if (comboBoxAction.SelectedIndex == 3)
            {
                if (radioButtonAlternateKeys.Checked && string.IsNullOrEmpty(comboBoxAlternateKeys.Text))
                {
                    msg = Res.CrmDestination.NoAlternateKeys; 
                    status = PageValidationStatus.Warning;
                    return status;
                }
            }

            return status;
        }

        protected override void LoadData()
        {
            // Loading is skipped while the parent form is hidden, so the controls keep their
            // designer defaults until the form is shown.
            if (!ParentForm.Visible)
                return;

            try
            {
                // The connection list must be filled before selecting the stored name. Selecting
                // it raises comboBoxConnections_SelectedIndexChanged, which returns at once
                // because the text already equals Connection.
                RefreshConnections();

                comboBoxConnection.SelectedItem = Connection;
                // The item is chosen by the enum's name, so this selects something only when an
                // item's text equals ActionType.ToString(). The handler that fires still updates
                // panel visibility even when the action has not changed.
                comboBoxAction.SelectedItem = ActionType.ToString();
                // Entities are reloaded after the action is set and before the stored Entity is
                // selected, because RefreshEntities clears the list and its text.
                RefreshEntities();
                comboBoxEntity.SelectedItem = Entity;
                numPagingSize.Value = PagingSize;
                checkBoxReadAfterWrite.Checked = ReadAfterWrite;
                checkBoxBypassCustomPluginExecution.Checked = BypassCustomPluginExecution;
                checkBoxSuppressDuplicates.Checked = SuppressDuplicates;

                if (ActionType == CrmDestination.ActionTypes.Upsert)
                {
                    switch (UpsertMatch)
                    {
                        case WelreRio.Dynamics.Crm.UpsertMatch.AlternateKeys:
                            // Checking this radio raises UpdateValidation, which enables the key
                            // combo and loads its items when an entity is selected; the stored key
                            // text is applied after that.
                            radioButtonAlternateKeys.Checked = true;
                            comboBoxAlternateKeys.Text = AlternatekKeys;
                            break;
                        case WelreRio.Dynamics.Crm.UpsertMatch.PrimaryKey:
                            radioButtonPrimaryKeyField.Checked = true;
                            break;
                        case WelreRio.Dynamics.Crm.UpsertMatch.DuplicateDetectionRules:
                            radioButtonMatchFields.Checked = true;
                            break;
                    }

                    switch (UpsertMulti)
                    {
                        case WelreRio.Dynamics.Crm.UpsertMulti.UpdateNone:
                            radioButtonMultiInsert.Checked = true;
                            break;
                        case WelreRio.Dynamics.Crm.UpsertMulti.UpdateAll:
                            radioButtonMultiUpdate.Checked = true;
                            break;
                        case WelreRio.Dynamics.Crm.UpsertMulti.UpdateFirst:
                            radioButtonMultiAny.Checked = true;
                            break;
                        case WelreRio.Dynamics.Crm.UpsertMulti.Fail:
                            radioButtonMultiError.Checked = true;
                            break;
                    }
                }

                // Example: connection "C1", action Update and entity "account" give the snapshot
                // "C1Updateaccount".
                lastEntityValue = Connection + ActionType.ToString() + Entity;

                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        protected override bool DoHidePage(out string errors)
        {
            errors = string.Empty;
            // The page is hidden first, and SavePage's result tells the form whether leaving the
            // page succeeded.
            Visible = false;

            return SavePage();
        }

        bool CrmDestinationGeneralPage_SavePageState(object sender, EventArgs e)
        {
            bool retVal = true;
            // The wait cursor is released in the finally block, so it is restored on success and
            // on failure.
            WaitCursor waiter = new WaitCursor();
            try
            {
                Connection = comboBoxConnection.Text;
                // Saves the combo index cast to the enum; this relies on the combo items being in
                // enum order.
                ActionType = (CrmDestination.ActionTypes)comboBoxAction.SelectedIndex;
                Entity = comboBoxEntity.Text;
                PagingSize = (int)numPagingSize.Value;
                ReadAfterWrite = checkBoxReadAfterWrite.Checked;
                BypassCustomPluginExecution = checkBoxBypassCustomPluginExecution.Checked;
                SuppressDuplicates = checkBoxSuppressDuplicates.Checked;

                // Match and multi-match choices are written only for upserts; for the other
                // actions the values already stored stay unchanged.
                if (ActionType == CrmDestination.ActionTypes.Upsert)
                {
                    if (radioButtonAlternateKeys.Checked)
                    {
                        UpsertMatch = WelreRio.Dynamics.Crm.UpsertMatch.AlternateKeys;
                        AlternatekKeys = comboBoxAlternateKeys.Text;
                    }
                    else if (radioButtonPrimaryKeyField.Checked)
                        UpsertMatch = WelreRio.Dynamics.Crm.UpsertMatch.PrimaryKey;
                    else if (radioButtonMatchFields.Checked)
                        UpsertMatch = WelreRio.Dynamics.Crm.UpsertMatch.DuplicateDetectionRules;

                    if (radioButtonMultiInsert.Checked)
                        UpsertMulti = WelreRio.Dynamics.Crm.UpsertMulti.UpdateNone;
                    else if (radioButtonMultiUpdate.Checked)
                        UpsertMulti = WelreRio.Dynamics.Crm.UpsertMulti.UpdateAll;
                    else if (radioButtonMultiError.Checked)
                        UpsertMulti = WelreRio.Dynamics.Crm.UpsertMulti.Fail;
                    else if (radioButtonMultiAny.Checked)
                        UpsertMulti = WelreRio.Dynamics.Crm.UpsertMulti.UpdateFirst;
                }

                string newValue = Connection + ActionType.ToString() + Entity;
                // Metadata is rebuilt only when an entity is set and the combined key differs
                // case-insensitively from the snapshot. For example, "C1Updateaccount" against
                // "c1updateACCOUNT" is treated as unchanged.
                if (!string.IsNullOrEmpty(Entity) && !newValue.Equals(lastEntityValue, StringComparison.OrdinalIgnoreCase))
                {
                    lastEntityValue = newValue;
                    SetupMetadata(true);
                }
            }
            catch (Exception ex)
            {
                // On any failure the page is shown again with the error, and false is returned so
                // the save is treated as unsuccessful.
                ShowPage();
                DisplayErrorMessage(ex);
                retVal = false;
            }
            finally
            {
                waiter.Dispose();
            }

            return retVal;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The checked combo receives the window handle of the parent form, so this page
            // expects to be hosted in a BaseComponentForm.
            comboBoxAlternateKeys.PrevWinHandle = (ParentForm as BaseComponentForm).PrevWinHandle;
        }

        void comboBoxConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The early return stops a programmatic selection of the stored connection, as in
            // LoadData, from clearing the entity list.
            if (comboBoxConnection.Text == Connection)
                return;
            Connection = comboBoxConnection.Text;
            RefreshEntities();
            FireValidationChangedEvent();
        }

        void comboBoxAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            CrmDestination.ActionTypes actionType = (CrmDestination.ActionTypes)comboBoxAction.SelectedIndex;
            // Visibility is updated before the unchanged-action check, so loading a stored action
            // still shows the right options. Delete hides every option, duplicate suppression is
            // shown only for Update and Upsert, and both upsert group boxes are shown only for
            // Upsert.
            panelOptions.Visible = actionType != CrmDestination.ActionTypes.Delete;
            checkBoxSuppressDuplicates.Visible = actionType == CrmDestination.ActionTypes.Update || actionType == CrmDestination.ActionTypes.Upsert;
            groupBoxUpsertMatch.Visible = groupBoxUpsertMulti.Visible = actionType == CrmDestination.ActionTypes.Upsert;

            if (actionType == ActionType)
                return;
            ActionType = actionType;
            RefreshEntities();
            FireValidationChangedEvent();
        }

        void comboBoxAlternateKeys_DropDownClosed(object sender, EventArgs e)
        {
            FireValidationChangedEvent();
        }

        void comboBoxEntity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxEntity.Text != Entity)
            {
                Entity = comboBoxEntity.Text;

                // A new entity has different keys, so the key list is emptied here and
                // UpdateValidation then reloads it on demand.
                comboBoxAlternateKeys.Items.Clear();
                comboBoxAlternateKeys.Text = string.Empty;
            }

            UpdateValidation(sender, e);

            FireValidationChangedEvent();
        }

        void buttonNewConnection_Click(object sender, EventArgs e)
        {
            // Uses the same connection type argument as RefreshConnections. Selecting the new name
            // raises the connection handler, which stores the name and reloads entities.
            ConnectionManager conn = NewConnection(i.S.A.ha(-1439915711));
            if (conn != null)
            {
                RefreshConnections();
                comboBoxConnection.SelectedItem = conn.Name;
            }
        }

        void RefreshConnections()
        {
            comboBoxConnection.Items.Clear();
            comboBoxConnection.Items.AddRange(GetConnections(i.S.A.ha(-1439915711)));
        }

        void RefreshEntities()
        {
            comboBoxEntity.Items.Clear();
            comboBoxEntity.Text = string.Empty;
            // The entity combo stays disabled when the current connection and action yield no
            // tables.
            comboBoxEntity.Items.AddRange(GetTables(null));
            comboBoxEntity.Enabled = comboBoxEntity.Items.Count > 0;
        }

        void UpdateValidation(object sender, EventArgs e)
        {
            // The key combo is usable only when an entity is chosen and alternate-key matching is
            // selected. Its items are fetched from the component only while the list is empty, so
            // each entity is queried once.
            comboBoxAlternateKeys.Enabled = !string.IsNullOrEmpty(comboBoxEntity.Text) && radioButtonAlternateKeys.Checked;
            if (comboBoxAlternateKeys.Enabled && comboBoxAlternateKeys.Items.Count == 0)
            {
                WaitCursor waiter = new WaitCursor();
                try
                {
                    object[] items = (object[])InvokeComponentMethod(i.S.A.ha(-1439915376), new object[0]);
                    comboBoxAlternateKeys.Items.AddRange(items);
                }
                catch (Exception ex)
                {
                    DisplayErrorMessage(ex);
                }
                finally
                {
                    waiter.Dispose();
                }
            }

            FireValidationChangedEvent();
        }
    }
}
