/*
 * Provides the General page of the destination's editor, tying its controls to the component's
 * custom properties through the Prop accessors. LoadData copies the stored values into the
 * controls. SaveData, run on SavePageState, writes them back and calls SetupMetadata(true) when
 * the connection, action and object combination differs from the one in m_sourceKey. The
 * connection, action and object handlers write their property at once, refill the lists that
 * depend on it and raise a validation change so ValidatePageInternal re-checks the page. Back
 * office maps to Regular mode, while User defined maps to BulkBinary or BulkData by the Job based
 * box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataWarehouse.Design;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.GridControl;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.DataFlowUI;


namespace WelreRio.SqlServer.SSIS
{
    [HelpContextAttribute("http://www.vendor.example/ssis/salesforce-destination")]
    internal sealed class SforceDestinationGeneralPage : BaseDataFlowComponentPage
    {
        private NumericUpDown numBatchSize;
        private Label lblBatchSize;
        private GroupBox grpConnection;
        private ConnectionSelector conConnection;
        private Label lblConnection;
        private Button btnNewConnection;
        private ComboBox cmbModuleName;
        private Label lblModuleName;
        private Label lblAction;
        private ComboBox cmbAction;
        private GroupBox pnlJobModeOptions;
        private RadioButton rbBackOffice;
        private RadioButton rbUserDefined;
        private CheckBox chkFireAndForget;
        private GroupBox grpConcurrency;
        private RadioButton rbSerial;
        private RadioButton rbParallel;
        private ComboBox cmbSessionHeader;
        private Label lblSessionHeader;
        private Label lblExternalId;
        private ComboBox cmbExternalId;
        private Label lblSeparator;
        private Label lblMode;
        private CheckBox chkJobBased;

        public SforceDestinationGeneralPage()
        {
            InitializeComponent();

            // SaveData runs whenever the base page raises SavePageState.
            SavePageState += SaveData;
        }

        private SforceDestination.ActionTypes PropAction
        {
            get
            {
                // An unset Action reads as Create, which LoadData then selects in cmbAction by
                // name.
                return (SforceDestination.ActionTypes)GetPropertyAsInt(SforceDestination.Consts.Action, (int)SforceDestination.ActionTypes.Create);
            }
            set
            {
                SetProperty(SforceDestination.Consts.Action, value);
            }
        }

        private string PropModuleName
        {
            get
            {
                return GetPropertyAsString(SforceDestination.Consts.Object);
            }
            set
            {
                SetProperty(SforceDestination.Consts.Object, value);
            }
        }

        private int PropBatchSize
        {
            get
            {
                // BatchSize defaults to 1, the control's minimum. numBatchSize accepts only 1 to
                // 10000, so a stored value outside that range makes the assignment in LoadData
                // throw, and its catch shows the error.
                return GetPropertyAsInt("BatchSize", 1);
            }
            set
            {
                SetProperty("BatchSize", value);
            }
        }

        private string PropExternalIdFieldName
        {
            get
            {
                return GetPropertyAsString(SforceDestination.Consts.ExternalId);
            }
            set
            {
                SetProperty(SforceDestination.Consts.ExternalId, value);
            }
        }

        private SforceDestination.ModeTypes PropMode
        {
            get
            {
                // If Mode is unset, it reads as Regular, the same as the designer's default.
                return (SforceDestination.ModeTypes)GetPropertyAsInt("Mode", (int)SforceDestination.ModeTypes.Regular);
            }
            set
            {
                SetProperty("Mode", value);
            }
        }

        private string PropSessionHeader
        {
            get
            {
                return GetPropertyAsString(SforceDestination.Consts.JobIdVariable);
            }
            set
            {
                SetProperty(SforceDestination.Consts.JobIdVariable, value);
            }
        }

        private SforceDestination.ConcurrencyTypes PropConcurrencyMode
        {
            get
            {
                // An unset Concurrency reads as Parallel, matching rbParallel being checked by
                // default.
                return (SforceDestination.ConcurrencyTypes)GetPropertyAsInt(SforceDestination.Consts.Concurrency, (int)SforceDestination.ConcurrencyTypes.Parallel);
            }
            set
            {
                SetProperty(SforceDestination.Consts.Concurrency, value);
            }
        }

        private bool PropFireAndForget
        {
            get
            {
                return false; // the runtime's destination has no fire-and-forget option
            }
            set
            {
            }
        }

        /// <summary>
        /// Connection name, action name and object name joined with no separator; for example, SF1
        /// plus Upsert plus Account gives SF1UpsertAccount. SaveData compares its new key against
        /// this one to decide whether metadata must be rebuilt.
        /// </summary>
        string m_sourceKey = string.Empty;

        /// <summary>
        /// The job options group and the External Id pair start hidden, and cmbModuleName stays
        /// disabled until FillModuleNames finds objects. cmbAction lists the ActionTypes names in
        /// value order, which the SelectedIndex casts elsewhere rely on.
        /// </summary>
        private void InitializeComponent()
        {
            numBatchSize = new NumericUpDown();
            lblBatchSize = new Label();
            grpConnection = new GroupBox();
            conConnection = new ConnectionSelector();
            lblConnection = new Label();
            btnNewConnection = new Button();
            cmbModuleName = new ComboBox();
            lblModuleName = new Label();
            lblAction = new Label();
            cmbAction = new ComboBox();
            pnlJobModeOptions = new GroupBox();
            chkJobBased = new CheckBox();
            cmbSessionHeader = new ComboBox();
            lblSessionHeader = new Label();
            grpConcurrency = new GroupBox();
            rbSerial = new RadioButton();
            rbParallel = new RadioButton();
            rbBackOffice = new RadioButton();
            rbUserDefined = new RadioButton();
            chkFireAndForget = new CheckBox();
            lblExternalId = new Label();
            cmbExternalId = new ComboBox();
            lblSeparator = new Label();
            lblMode = new Label();
            ((System.ComponentModel.ISupportInitialize)numBatchSize).BeginInit();
            grpConnection.SuspendLayout();
            pnlJobModeOptions.SuspendLayout();
            grpConcurrency.SuspendLayout();
            SuspendLayout();
            // 
            // numBatchSize
            // 
            numBatchSize.Location = new Point(55, 93);
            numBatchSize.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numBatchSize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numBatchSize.Name = "numBatchSize";
            numBatchSize.Size = new Size(55, 21);
            numBatchSize.TabIndex = 16;
            numBatchSize.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblBatchSize
            // 
            lblBatchSize.AutoSize = true;
            lblBatchSize.Location = new Point(2, 95);
            lblBatchSize.Name = "lblBatchSize";
            lblBatchSize.Size = new Size(59, 13);
            lblBatchSize.TabIndex = 15;
            lblBatchSize.Text = "Batch size:";
            // 
            // grpConnection
            // 
            grpConnection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            grpConnection.Controls.Add(conConnection);
            grpConnection.Controls.Add(lblConnection);
            grpConnection.Controls.Add(btnNewConnection);
            grpConnection.Location = new Point(0, 0);
            grpConnection.Name = "grpConnection";
            grpConnection.Size = new Size(370, 45);
            grpConnection.TabIndex = 0;
            grpConnection.TabStop = false;
            grpConnection.Text = "Connection";
            // 
            // conConnection
            // 
            conConnection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            conConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            conConnection.FormattingEnabled = true;
            conConnection.Location = new Point(70, 17);
            conConnection.Name = "conConnection";
            conConnection.Size = new Size(225, 21);
            conConnection.TabIndex = 2;
            conConnection.SelectedIndexChanged += conConnection_SelectedIndexChanged;
            // 
            // lblConnection
            // 
            lblConnection.AutoSize = true;
            lblConnection.Location = new Point(10, 20);
            lblConnection.Name = "lblConnection";
            lblConnection.Size = new Size(65, 13);
            lblConnection.TabIndex = 1;
            lblConnection.Text = "Connection:";
            // 
            // btnNewConnection
            // 
            btnNewConnection.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnNewConnection.AutoSize = true;
            btnNewConnection.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnNewConnection.Location = new Point(300, 15);
            btnNewConnection.Name = "btnNewConnection";
            btnNewConnection.Size = new Size(60, 23);
            btnNewConnection.TabIndex = 3;
            btnNewConnection.Text = "New...";
            btnNewConnection.UseVisualStyleBackColor = true;
            btnNewConnection.Click += conConnection_NewButtonClick;
            // 
            // cmbModuleName
            // 
            cmbModuleName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cmbModuleName.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbModuleName.Enabled = false;
            cmbModuleName.FormattingEnabled = true;
            cmbModuleName.Location = new Point(195, 51);
            cmbModuleName.Name = "cmbModuleName";
            cmbModuleName.Size = new Size(175, 21);
            cmbModuleName.TabIndex = 7;
            cmbModuleName.SelectedIndexChanged += cmbModuleName_SelectedIndexChanged;
            // 
            // lblModuleName
            // 
            lblModuleName.AutoSize = true;
            lblModuleName.Location = new Point(160, 54);
            lblModuleName.Name = "lblModuleName";
            lblModuleName.Size = new Size(43, 13);
            lblModuleName.TabIndex = 6;
            lblModuleName.Text = "Object:";
            // 
            // lblAction
            // 
            lblAction.AutoSize = true;
            lblAction.Location = new Point(0, 54);
            lblAction.Name = "lblAction";
            lblAction.Size = new Size(41, 13);
            lblAction.TabIndex = 4;
            lblAction.Text = "Action:";
            // 
            // cmbAction
            // 
            cmbAction.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbAction.FormattingEnabled = true;
            cmbAction.Items.AddRange(Enum.GetNames(typeof(SforceDestination.ActionTypes)));
            cmbAction.Location = new Point(37, 51);
            cmbAction.Name = "cmbAction";
            cmbAction.Size = new Size(121, 21);
            cmbAction.TabIndex = 5;
            cmbAction.SelectedIndexChanged += cmbAction_SelectedIndexChanged;
            // 
            // pnlJobModeOptions
            // 
            pnlJobModeOptions.Controls.Add(chkJobBased);
            pnlJobModeOptions.Controls.Add(cmbSessionHeader);
            pnlJobModeOptions.Controls.Add(lblSessionHeader);
            pnlJobModeOptions.Controls.Add(grpConcurrency);
            pnlJobModeOptions.Location = new Point(0, 135);
            pnlJobModeOptions.Name = "pnlJobModeOptions";
            pnlJobModeOptions.Size = new Size(230, 124);
            pnlJobModeOptions.TabIndex = 30;
            pnlJobModeOptions.TabStop = false;
            pnlJobModeOptions.Visible = false;
            // 
            // chkJobBased
            // 
            chkJobBased.AutoSize = true;
            chkJobBased.Location = new Point(13, 23);
            chkJobBased.Name = "chkJobBased";
            chkJobBased.Size = new Size(56, 17);
            chkJobBased.TabIndex = 31;
            chkJobBased.Text = "Job based";
            chkJobBased.UseVisualStyleBackColor = true;
            // 
            // cmbSessionHeader
            // 
            cmbSessionHeader.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSessionHeader.FormattingEnabled = true;
            cmbSessionHeader.Location = new Point(80, 95);
            cmbSessionHeader.Name = "cmbSessionHeader";
            cmbSessionHeader.Size = new Size(140, 21);
            cmbSessionHeader.TabIndex = 36;
            // 
            // lblSessionHeader
            // 
            lblSessionHeader.AutoSize = true;
            lblSessionHeader.Location = new Point(10, 98);
            lblSessionHeader.Name = "lblSessionHeader";
            lblSessionHeader.Size = new Size(79, 13);
            lblSessionHeader.TabIndex = 35;
            lblSessionHeader.Text = "Session header:";
            // 
            // grpConcurrency
            // 
            grpConcurrency.Controls.Add(rbSerial);
            grpConcurrency.Controls.Add(rbParallel);
            grpConcurrency.Location = new Point(13, 43);
            grpConcurrency.Name = "grpConcurrency";
            grpConcurrency.Size = new Size(165, 41);
            grpConcurrency.TabIndex = 32;
            grpConcurrency.TabStop = false;
            grpConcurrency.Text = "Concurrency";
            // 
            // rbSerial
            // 
            rbSerial.AutoSize = true;
            rbSerial.Location = new Point(100, 16);
            rbSerial.Name = "rbSerial";
            rbSerial.Size = new Size(51, 17);
            rbSerial.TabIndex = 34;
            rbSerial.Text = "Serial";
            rbSerial.UseVisualStyleBackColor = true;
            // 
            // rbParallel
            // 
            rbParallel.AutoSize = true;
            rbParallel.Checked = true;
            rbParallel.Location = new Point(24, 16);
            rbParallel.Name = "rbParallel";
            rbParallel.Size = new Size(59, 17);
            rbParallel.TabIndex = 33;
            rbParallel.TabStop = true;
            rbParallel.Text = "Parallel";
            rbParallel.UseVisualStyleBackColor = true;
            // 
            // rbBackOffice
            // 
            rbBackOffice.AutoSize = true;
            rbBackOffice.Location = new Point(55, 134);
            rbBackOffice.Name = "rbBackOffice";
            rbBackOffice.Size = new Size(62, 17);
            rbBackOffice.TabIndex = 21;
            rbBackOffice.TabStop = true;
            rbBackOffice.Text = "Back office";
            rbBackOffice.UseVisualStyleBackColor = true;
            rbBackOffice.CheckedChanged += OnModeChanged;
            // 
            // rbUserDefined
            // 
            rbUserDefined.AutoSize = true;
            rbUserDefined.Location = new Point(115, 134);
            rbUserDefined.Name = "rbUserDefined";
            rbUserDefined.Size = new Size(44, 17);
            rbUserDefined.TabIndex = 22;
            rbUserDefined.TabStop = true;
            rbUserDefined.Text = "User defined";
            rbUserDefined.UseVisualStyleBackColor = true;
            rbUserDefined.CheckedChanged += OnModeChanged;
            // 
            // chkFireAndForget
            // 
            chkFireAndForget.AutoSize = true;
            chkFireAndForget.Location = new Point(123, 94);
            chkFireAndForget.Name = "chkFireAndForget";
            chkFireAndForget.Size = new Size(114, 17);
            chkFireAndForget.TabIndex = 17;
            chkFireAndForget.Text = "Fire and forget";
            chkFireAndForget.Enabled = false;
            chkFireAndForget.UseVisualStyleBackColor = true;
            // 
            // lblExternalId
            // 
            lblExternalId.AutoSize = true;
            lblExternalId.Location = new Point(0, 117);
            lblExternalId.Name = "lblExternalId";
            lblExternalId.Size = new Size(61, 13);
            lblExternalId.TabIndex = 18;
            lblExternalId.Text = "External Id:";
            lblExternalId.Visible = false;
            // 
            // cmbExternalId
            // 
            cmbExternalId.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbExternalId.FormattingEnabled = true;
            cmbExternalId.Location = new Point(55, 114);
            cmbExternalId.Name = "cmbExternalId";
            cmbExternalId.Size = new Size(103, 21);
            cmbExternalId.TabIndex = 19;
            cmbExternalId.Visible = false;
            cmbExternalId.SelectedIndexChanged += cmbExternalId_SelectedIndexChanged;
            // 
            // lblSeparator
            // 
            lblSeparator.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblSeparator.BorderStyle = BorderStyle.Fixed3D;
            lblSeparator.Location = new Point(0, 85);
            lblSeparator.Name = "lblSeparator";
            lblSeparator.Size = new Size(370, 2);
            lblSeparator.TabIndex = 8;
            // 
            // lblMode
            // 
            lblMode.AutoSize = true;
            lblMode.Location = new Point(18, 135);
            lblMode.Name = "lblMode";
            lblMode.Size = new Size(43, 13);
            lblMode.TabIndex = 20;
            lblMode.Text = "Mode:";
            // 
            // SforceDestinationGeneralPage
            // 
            Controls.Add(rbUserDefined);
            Controls.Add(rbBackOffice);
            Controls.Add(lblMode);
            Controls.Add(lblSeparator);
            Controls.Add(cmbExternalId);
            Controls.Add(lblExternalId);
            Controls.Add(chkFireAndForget);
            Controls.Add(pnlJobModeOptions);
            Controls.Add(cmbModuleName);
            Controls.Add(cmbAction);
            Controls.Add(lblAction);
            Controls.Add(numBatchSize);
            Controls.Add(lblBatchSize);
            Controls.Add(grpConnection);
            Controls.Add(lblModuleName);
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            Name = "SforceDestinationGeneralPage";
            Size = new Size(375, 278);
            ((System.ComponentModel.ISupportInitialize)numBatchSize).EndInit();
            grpConnection.ResumeLayout(false);
            grpConnection.PerformLayout();
            pnlJobModeOptions.ResumeLayout(false);
            pnlJobModeOptions.PerformLayout();
            grpConcurrency.ResumeLayout(false);
            grpConcurrency.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Validates the supplied data.
        /// </summary>
        /// <returns>true if the data is valid, else false.</returns>    
        protected override PageValidationStatus ValidatePageInternal(out string errorMessage)
        {
            PageValidationStatus result = PageValidationStatus.NotValidated;
            errorMessage = string.Empty;

            // A hidden page or an offline connection is not checked, and no message is returned.
            if (!Visible || conConnection.IsSelectedConnectionOffline())
            {
                errorMessage = string.Empty;
                return PageValidationStatus.NotValidated;
            }

            // Checks run in order and the first one that matches decides the result. A missing
            // connection, then a missing object, each fail the page, while a missing External Id
            // for the chosen action only warns.
            if (String.IsNullOrEmpty(conConnection.Text))
            {
                errorMessage = Res.Common.InvalidConnection;
                result = PageValidationStatus.Failed;
            }
            else if (String.IsNullOrEmpty(cmbModuleName.Text))
            {
                errorMessage = Res.SforceDestination.ObjectNotSpecified;
                result = PageValidationStatus.Failed;
            }
            else if (cmbAction.SelectedIndex == 3 && string.IsNullOrEmpty(cmbExternalId.Text))
            {
                errorMessage = Res.SforceDestination.ExternalIdNotSpecified;
                result = PageValidationStatus.Warning;
            }

            return result;
        }

        /// <summary>
        /// Loads the data from the component meta data object to the UI elements.
        /// </summary>
        protected override void LoadData()
        {
            // While the editor form is hidden nothing is loaded, and m_sourceKey keeps its earlier
            // value.
            if (!ParentForm.Visible)
                return; // Another tab selected

            try
            {
                // Populate connections here - It will show only runtime connections (at design time we save only Name)
                FillConnections();

                // Order matters here. Selecting the stored connection and action can reach their
                // handlers, which return early because the values match the stored ones; the
                // action handler still sets External Id visibility first. FillModuleNames must run
                // before the object can be selected from its list.
                conConnection.SelectByName(Connection);
                cmbAction.SelectedItem = PropAction.ToString();
                FillModuleNames();
                // Selecting the stored object reaches cmbModuleName_SelectedIndexChanged, which
                // fetches the field names when External Id is visible and its list is empty.
                cmbModuleName.SelectedItem = PropModuleName;
                numBatchSize.Value = PropBatchSize;
                chkFireAndForget.Checked = PropFireAndForget;
                cmbExternalId.SelectedItem = PropExternalIdFieldName;

                // Dirty fix
                if (cmbSessionHeader.Items.Count == 0)
                    cmbSessionHeader.Items.AddRange(GetVariables(false, null));

                // Regular selects Back office, and both bulk modes select User defined, whose
                // CheckedChanged shows the job options. Any other value leaves the radio buttons
                // as they are.
                switch (PropMode)
                {
                    case SforceDestination.ModeTypes.Regular: rbBackOffice.Checked = true; break;
                    case SforceDestination.ModeTypes.BulkData:
                    case SforceDestination.ModeTypes.BulkBinary:
                        rbUserDefined.Checked = true;

                        // BulkData and BulkBinary share the same radio button. The checkbox tells
                        // them apart.
                        chkJobBased.Checked = PropMode == SforceDestination.ModeTypes.BulkBinary;

                        // A value other than Parallel or Serial leaves the concurrency radio
                        // buttons unchanged.
                        switch (PropConcurrencyMode)
                        {
                            case SforceDestination.ConcurrencyTypes.Parallel:
                                rbParallel.Checked = true;
                                break;
                            case SforceDestination.ConcurrencyTypes.Serial:
                                rbSerial.Checked = true;
                                break;

                        }

                        cmbSessionHeader.SelectedItem = PropSessionHeader;
                        break;
                }

                // The key is recorded after a load, so a later save that keeps the same
                // connection, action and object does not rebuild metadata.
                m_sourceKey = Connection + PropAction.ToString() + PropModuleName;

                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        protected override bool DoHidePage(out string errorText)
        {
            // errorText is always empty here, and a failed save shows only in the returned value.
            errorText = string.Empty;

            // Set visibility before saving the data, because Property Grid Designer changes will be propagated over Visible property
            this.Visible = false;

            return base.SavePage();
        }

        /// <summary>
        /// Saves the UI elements' data to the component meta data.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private bool SaveData(object sender, EventArgs args)
        {
            bool result = true;

            using (WaitCursor cc = new WaitCursor())
            {
                try
                {
                    Connection = conConnection.Text;
                    // This cast relies on cmbAction's item indexes matching the ActionTypes
                    // values.
                    PropAction = (SforceDestination.ActionTypes)cmbAction.SelectedIndex;

                    PropModuleName = cmbModuleName.Text;
                    PropBatchSize = (int)numBatchSize.Value;
                    PropFireAndForget = chkFireAndForget.Checked;
                    PropExternalIdFieldName = cmbExternalId.Text;

                    // In Regular mode, Concurrency and JobIdVariable are not written, and
                    // they keep their previous stored values.
                    if (rbBackOffice.Checked)
                        PropMode = SforceDestination.ModeTypes.Regular;
                    else
                    {
                        // Mirrors LoadData: a checked Job based box gives BulkBinary, otherwise
                        // BulkData.
                        PropMode = chkJobBased.Checked ? SforceDestination.ModeTypes.BulkBinary : SforceDestination.ModeTypes.BulkData;

                        // With neither radio checked, Concurrency keeps its stored value.
                        if (rbParallel.Checked)
                            PropConcurrencyMode = SforceDestination.ConcurrencyTypes.Parallel;
                        else if (rbSerial.Checked)
                            PropConcurrencyMode = SforceDestination.ConcurrencyTypes.Serial;

                        PropSessionHeader = cmbSessionHeader.Text;
                    }

                    string destinationKey = Connection + PropAction.ToString() + PropModuleName;

                    // Metadata is rebuilt only when an object is set and the key differs, ignoring
                    // case. For example, SF1CreateAccount followed by SF1UpsertAccount runs
                    // SetupMetadata(true), but sf1createaccount against SF1CreateAccount does not.
                    if (!String.IsNullOrEmpty(PropModuleName) && !destinationKey.Equals(m_sourceKey, StringComparison.OrdinalIgnoreCase))
                    {
                        // The key is updated before SetupMetadata, so if that call throws, the
                        // same combination is not retried on the next save.
                        m_sourceKey = destinationKey;

                        // Get source metadata
                        SetupMetadata(true);
                    }
                }
                catch (Exception ex)
                {
                    // On failure the page is brought back into view before the error is shown, and
                    // false tells the caller the save did not succeed.
                    ShowPage();
                    DisplayErrorMessage(ex);

                    result = false;
                }
            }

            return result;
        }

        private void conConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string conName = conConnection.Text;

            // Returns early when the selection already matches Connection, as it does when
            // LoadData selects the stored connection, so the object list is not rebuilt.
            if (conName == Connection)
                return;

            Connection = conName;

            // The object list is refilled for the new connection, which also clears the current
            // object text.
            FillModuleNames();

            FireValidationChangedEvent();
        }

        private void cmbAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            var action = (SforceDestination.ActionTypes)cmbAction.SelectedIndex;

            // Visibility is set before the equality guard, so it is right even when LoadData
            // selects the stored action. External Id shows only for Upsert.
            chkFireAndForget.Visible = action != SforceDestination.ActionTypes.Delete;

            lblExternalId.Visible = cmbExternalId.Visible = action == SforceDestination.ActionTypes.Upsert;

            if (action == PropAction)
                return;

            // The action is written at once, then FillModuleNames reruns and clears the object
            // text.
            PropAction = action;

            FillModuleNames();

            FireValidationChangedEvent();
        }

        private void cmbModuleName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A different object clears the External Id list, so its fields are fetched again for
            // the new object.
            if (cmbModuleName.Text != PropModuleName)
            {
                PropModuleName = cmbModuleName.Text;

                cmbExternalId.Items.Clear();
                cmbExternalId.Text = string.Empty;
            }

            // External Id can be used only once an object is chosen. Its list is fetched only when
            // it is visible, enabled and empty, through the component's GetModuleFields. A failure
            // is shown and leaves the list empty, so the next selection tries again.
            cmbExternalId.Enabled = !string.IsNullOrEmpty(cmbModuleName.Text);

            // Populate Extended Property Defaults
            if (cmbExternalId.Visible && cmbExternalId.Enabled && cmbExternalId.Items.Count == 0)
            {
                using (WaitCursor cc = new WaitCursor())
                {
                    try
                    {
                        // Get custom properties
                        var customPropertyNames = (object[])InvokeComponentMethod("GetModuleFields", new object[0]);

                        cmbExternalId.Items.AddRange(customPropertyNames);
                    }
                    catch (Exception ex)
                    {
                        DisplayErrorMessage(ex);
                    }
                }
            }

            FireValidationChangedEvent();
        }

        private void conConnection_NewButtonClick(object sender, EventArgs e)
        {
            // A null result leaves the connection list as it is. Otherwise the list is reloaded so
            // the new connection can be selected by name, which runs
            // conConnection_SelectedIndexChanged.
            ConnectionManager connection = NewConnection("SFORCE");

            if (connection != null)
            {
                FillConnections();
                conConnection.SelectByName(connection.Name);
            }
        }

        private void FillConnections()
        {
            // Get source connections
            conConnection.SetConnections(GetConnectionsWithStatus("SFORCE"));
        }

        private void FillModuleNames()
        {
            // Clears the object text and disables External Id before reloading, so no object from
            // the previous connection or action stays selected. The box is enabled only if
            // GetTables returns items.
            cmbModuleName.Items.Clear();
            cmbModuleName.Text = string.Empty;
            cmbExternalId.Enabled = false;

            // Populate table list and initialize custom query text
            cmbModuleName.Items.AddRange(GetTables(PropModuleName));

            cmbModuleName.Enabled = cmbModuleName.Items.Count > 0;
        }

        private void OnModeChanged(object sender, EventArgs e)
        {
            // Both radio buttons share this handler, so it runs twice per switch. Reading
            // rbUserDefined each time makes both calls give the same result.
            pnlJobModeOptions.Visible = rbUserDefined.Checked;
        }

        private void cmbExternalId_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking an External Id can clear the Warning from ValidatePageInternal.
            FireValidationChangedEvent();
        }
    }
}
