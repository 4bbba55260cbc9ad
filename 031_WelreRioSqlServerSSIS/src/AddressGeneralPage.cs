/*
 * Shows and edits the address parsing settings of a data flow component on one designer page,
 * storing them in the component's custom properties and in its first output's error row
 * disposition. LoadData copies the stored values into the controls. OnSavePage writes them back
 * and runs on the SavePageState event or when DoHidePage hides the page. The combo box index and
 * NoParseBehaviorEnum are cast to each other in both directions, so the combo items must stay in
 * the same order as the enum members.
 */
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.vendor.example/ssis/address-parse")]
    internal sealed class AddressGeneralPage : BaseDataFlowComponentPage
    {
        Label labelNoParsed;
        GroupBox groupQuality;
        CheckBox checkRefDatabase;
        RadioButton optionHighQuality;
        RadioButton optionLowQuality;
        ComboBox comboNoParsedBehavior;
        CheckBox checkUseUsPs;

        /// <summary>
        /// The index of each entry here is the NoParseBehaviorEnum value it stands for (0 Ignore, 1
        /// Redirect, 2 Fail, 3 ToNoParse), so adding or reordering entries changes what gets saved.
        /// </summary>
        string[] noParseValues = new string[] { Res.Address.ComboNoParse1, Res.Address.ComboNoParse2, Res.Address.ComboNoParse3, Res.Address.ComboNoParse4 };

        public AddressGeneralPage()
        {
            InitializeComponent();

            comboNoParsedBehavior.Items.AddRange(noParseValues);

            // The checkbox starts disabled, and LoadData checks it only while it is enabled, so a
            // stored true is hidden when no reference database is installed.
            checkRefDatabase.Enabled = AddressParse.IsReferenceDatabaseInstalled();

            // Hooks OnSavePage so the host can ask this page to persist its controls.
            this.SavePageState += new SavePageStateEventHandler(OnSavePage);
        }

        #region Custom Properties Access

        AddressParse.AddressQuality PropertyAddressQuality
        {
            // HighQuality is passed as the fallback value, and the stored integer is cast straight
            // to the enum without a range check.
            get => (AddressParse.AddressQuality)GetPropertyAsInt("AddressQuality", (int)AddressParse.AddressQuality.HighQuality);
            set => SetProperty("AddressQuality", value);
        }

        bool PropertyUseReferenceTable
        {
            get => GetPropertyAsBool("CheckReferenceDatabase", false);
            set => SetProperty("CheckReferenceDatabase", value);
        }

        /// <summary>
        /// Member order is significant: the values 0 to 3 are used as combo box indexes.
        /// </summary>
        enum NoParseBehaviorEnum
        {
            Ignore,
            Redirect,
            Fail,
            ToNoParse
        }

        NoParseBehaviorEnum PropertyHandleNoParse
        {
            get
            {
                NoParseBehaviorEnum behaviorDefault = NoParseBehaviorEnum.Fail;

                // A stored DirectToNoParseOutput wins over whatever the output's error disposition
                // says.
                if (GetPropertyAsInt("NoParseBehavior", 0) == (int)AddressParse.NoParseBehavior.DirectToNoParseOutput)
                    return NoParseBehaviorEnum.ToNoParse;

                // Otherwise the choice comes from the first output, for example RD_RedirectRow
                // reads as Redirect, while RD_NotificationOnly, RD_FailComponent, RD_NotUsed,
                // unknown values or a missing output all read as Fail.
                IDTSOutput100 output = GetOutputByIndex(0);

                if (output != null)
                {
                    switch (output.ErrorRowDisposition)
                    {
                        // 0. RD_NotUsed
                        case DTSRowDisposition.RD_NotUsed: // The component does not support error outputs. Such components have only one output. 
                        // 3. RD_FailComponent
                        case DTSRowDisposition.RD_FailComponent: // This disposition is the behavior of the component when it does not support error outputs. This setting forces the component to fail when an error occurs.
                            return behaviorDefault;
                        // 1. RD_IgnoreFailure
                        case DTSRowDisposition.RD_IgnoreFailure: // Error rows are sent down the standard output, without the error column information.
                            return NoParseBehaviorEnum.Ignore;
                        // 2. RD_RedirectRow
                        case DTSRowDisposition.RD_RedirectRow: // Error rows are sent to the error output where additional column information is included.
                            return NoParseBehaviorEnum.Redirect;
                        // 4. RD_NotificationOnly
                        case DTSRowDisposition.RD_NotificationOnly:
                            return NoParseBehaviorEnum.Fail;
                        default:
                            return behaviorDefault;
                    }
                }

                return behaviorDefault;
            }
            set
            {
                // ToNoParse changes only the custom property and leaves the output's current
                // ErrorRowDisposition untouched.
                if (value == NoParseBehaviorEnum.ToNoParse)
                {
                    SetProperty("NoParseBehavior", AddressParse.NoParseBehavior.DirectToNoParseOutput);
                    return;
                }

                // Every other choice first resets the property to DirectToErrorOutput so the
                // getter falls through to the output disposition.
                SetProperty("NoParseBehavior", AddressParse.NoParseBehavior.DirectToErrorOutput);

                IDTSOutput100 output = GetOutputByIndex(0);

                switch (value)
                {
                    // 1. RD_IgnoreFailure
                    case NoParseBehaviorEnum.Ignore: // Error rows are sent down the standard output, without the error column information.
                        output.ErrorRowDisposition = DTSRowDisposition.RD_IgnoreFailure;
                        break;
                    // 2. RD_RedirectRow
                    case NoParseBehaviorEnum.Redirect: // Error rows are sent to the error output where additional column information is included.
                        output.ErrorRowDisposition = DTSRowDisposition.RD_RedirectRow;
                        break;
                    // 4. RD_NotificationOnly
                    case NoParseBehaviorEnum.Fail:
                        // Fail is written as RD_NotificationOnly, which the getter reads back as
                        // Fail, so the value survives a save and reload.
                        output.ErrorRowDisposition = DTSRowDisposition.RD_NotificationOnly;
                        break;
                    default:
                        break;
                }
            }
        }

        bool PropertyUseUsStandard
        {
            get => GetPropertyAsBool("NewlineSeparate", false);
            set => SetProperty("NewlineSeparate", value);
        }

        #endregion

        #region Component UI

        private void InitializeComponent()
        {
            this.labelNoParsed = new System.Windows.Forms.Label();
            this.comboNoParsedBehavior = new System.Windows.Forms.ComboBox();
            this.groupQuality = new System.Windows.Forms.GroupBox();
            this.optionHighQuality = new System.Windows.Forms.RadioButton();
            this.optionLowQuality = new System.Windows.Forms.RadioButton();
            this.checkRefDatabase = new System.Windows.Forms.CheckBox();
            this.checkUseUsPs = new System.Windows.Forms.CheckBox();
            this.groupQuality.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelNoParsedBehaviour
            // 
            this.labelNoParsed.AutoSize = true;
            this.labelNoParsed.Location = new System.Drawing.Point(3, 164);
            this.labelNoParsed.Name = "labelNoParsedBehaviour";
            this.labelNoParsed.Size = new System.Drawing.Size(241, 13);
            this.labelNoParsed.TabIndex = 4;
            this.labelNoParsed.Text = Res.Address.LabelNoParsed;
            // 
            // comboNoParsedBehavior
            // 
            this.comboNoParsedBehavior.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.comboNoParsedBehavior.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboNoParsedBehavior.FormattingEnabled = true;
            this.comboNoParsedBehavior.Location = new System.Drawing.Point(6, 180);
            this.comboNoParsedBehavior.Name = "comboNoParsedBehaviour";
            this.comboNoParsedBehavior.Size = new System.Drawing.Size(339, 21);
            this.comboNoParsedBehavior.TabIndex = 5;
            // 
            // groupQuality
            // 
            this.groupQuality.Controls.Add(this.optionHighQuality);
            this.groupQuality.Controls.Add(this.optionLowQuality);
            this.groupQuality.Location = new System.Drawing.Point(6, 0);
            this.groupQuality.Name = "groupQuality";
            this.groupQuality.Size = new System.Drawing.Size(339, 93);
            this.groupQuality.TabIndex = 0;
            this.groupQuality.TabStop = false;
            this.groupQuality.Text = Res.Address.GroupQuality;
            // 
            // optionHighQuality
            // 
            this.optionHighQuality.AutoSize = true;
            this.optionHighQuality.Location = new System.Drawing.Point(23, 58);
            this.optionHighQuality.Name = "optionHighQuality";
            this.optionHighQuality.Size = new System.Drawing.Size(83, 17);
            this.optionHighQuality.TabIndex = 2;
            this.optionHighQuality.TabStop = true;
            this.optionHighQuality.Text = Res.Address.OptionHighQuality;
            this.optionHighQuality.UseVisualStyleBackColor = true;
            // 
            // optionLowQuality
            // 
            this.optionLowQuality.AutoSize = true;
            this.optionLowQuality.Location = new System.Drawing.Point(23, 29);
            this.optionLowQuality.Name = "optionLowQuality";
            this.optionLowQuality.Size = new System.Drawing.Size(119, 17);
            this.optionLowQuality.TabIndex = 1;
            this.optionLowQuality.TabStop = true;
            this.optionLowQuality.Text = Res.Address.OptionLowQuality;
            this.optionLowQuality.UseVisualStyleBackColor = true;
            // 
            // checkRefDatabase
            // 
            this.checkRefDatabase.AutoSize = true;
            this.checkRefDatabase.Enabled = false;
            this.checkRefDatabase.Location = new System.Drawing.Point(6, 108);
            this.checkRefDatabase.Name = "checkRefDatabase";
            this.checkRefDatabase.Size = new System.Drawing.Size(205, 17);
            this.checkRefDatabase.TabIndex = 3;
            this.checkRefDatabase.Text = Res.Address.CheckReferenceDB;
            this.checkRefDatabase.UseVisualStyleBackColor = true;
            // 
            // checkUseUsPs
            // 
            this.checkUseUsPs.AutoSize = true;
            this.checkUseUsPs.Location = new System.Drawing.Point(6, 131);
            this.checkUseUsPs.Name = "checkUseUsPs";
            this.checkUseUsPs.Size = new System.Drawing.Size(212, 17);
            this.checkUseUsPs.TabIndex = 6;
            this.checkUseUsPs.Text = Res.Address.CheckUSPS;
            this.checkUseUsPs.UseVisualStyleBackColor = true;
            // 
            // AddressGeneralPage
            // 
            this.Controls.Add(this.checkUseUsPs);
            this.Controls.Add(this.checkRefDatabase);
            this.Controls.Add(this.groupQuality);
            this.Controls.Add(this.comboNoParsedBehavior);
            this.Controls.Add(this.labelNoParsed);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "AddressGeneralPage";
            this.Size = new System.Drawing.Size(348, 278);
            this.groupQuality.ResumeLayout(false);
            this.groupQuality.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Component Actions

        protected override void LoadData()
        {
            // Loading is skipped while the parent form is not visible, leaving the controls at
            // their designer defaults.
            if (!(this.ParentForm.Visible))
                return;

            try
            {
                // A stored quality that matches neither case leaves both radio buttons as they
                // are.
                switch (PropertyAddressQuality)
                {
                    case AddressParse.AddressQuality.HighQuality:
                        optionHighQuality.Checked = true;
                        break;
                    case AddressParse.AddressQuality.IncludeLowQuality:
                        optionLowQuality.Checked = true;
                        break;
                    default:
                        break;
                }
                checkRefDatabase.Checked = PropertyUseReferenceTable && checkRefDatabase.Enabled == true;

                // Selects the combo entry whose index equals the enum value, for example Redirect
                // selects entry 1.
                comboNoParsedBehavior.SelectedIndex = (int)PropertyHandleNoParse;

                checkUseUsPs.Checked = PropertyUseUsStandard;

                // Lets the hosting form re-check the page once the controls hold the stored
                // values.
                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        protected override bool DoHidePage(out string message)
        {
            message = string.Empty;
            // The page is hidden before saving, and its result becomes the hide result, so a
            // failed save reports false with an empty message.
            this.Visible = false;
            return SavePage();
        }

        bool OnSavePage(object sender, EventArgs e)
        {
            bool ret = true;

            try
            {
                // Any state other than the low quality option being checked saves HighQuality,
                // including when neither radio button is checked.
                AddressParse.AddressQuality addressQuality = AddressParse.AddressQuality.HighQuality;
                if (optionLowQuality.Checked)
                {
                    addressQuality = AddressParse.AddressQuality.IncludeLowQuality;
                }
                PropertyAddressQuality = addressQuality;

                PropertyUseReferenceTable = checkRefDatabase.Checked;

                // Casts the selected index back to the enum; the setter then updates both the
                // custom property and the output.
                PropertyHandleNoParse = (NoParseBehaviorEnum)comboNoParsedBehavior.SelectedIndex;

                PropertyUseUsStandard = checkUseUsPs.Checked;
            }
            catch (Exception ex)
            {
                // On failure the page is shown again before the error appears, and false tells the
                // caller the state was not saved.
                ShowPage();
                DisplayErrorMessage(ex);
                ret = false;
            }

            return ret;
        }
        #endregion
    }
}
