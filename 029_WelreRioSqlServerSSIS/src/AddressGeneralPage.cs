/*
 * Hosts the general settings page of the address component's editor. It maps component properties
 * and output 0's error row disposition onto four controls: a pair of quality radio buttons, a
 * reference-database check box, a parse-error combo box and a secondary-unit check box. LoadData
 * fills these controls from the component. The SavePageState handler hooked up in the constructor
 * writes them back, as does DoHidePage through SavePage. The combo box index and
 * NoParseBehaviorEnum are cast to each other directly, so the item list and the enum must stay in
 * the same order.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.ssis-components.example/ssis/address-parse")]
    internal sealed class AddressGeneralPage : BaseDataFlowComponentPage
    {
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBoxQuality;
        private System.Windows.Forms.CheckBox checkBoxUseRefDB;
        private System.Windows.Forms.RadioButton radioButtonAcademic;
        private System.Windows.Forms.RadioButton radioButtonStandard;
        private System.Windows.Forms.ComboBox comboNoParse;
        private System.Windows.Forms.CheckBox checkBoxIgnoreSecondary;

        /// <summary>
        /// Order must match NoParseBehaviorEnum: index 0 is Ignore, 1 Redirect, 2 Fail and 3
        /// ToNoParse, because LoadData and OnSavePageState cast between SelectedIndex and the enum
        /// with no lookup.
        /// </summary>
        private string[] noParseItems = new string[]
        {
            Res.Address.ComboNoParse1,
            Res.Address.ComboNoParse2,
            Res.Address.ComboNoParse3,
            Res.Address.ComboNoParse4,
        };

        /// <summary>
        /// Folds two stored settings into one combo selection: ToNoParse comes from a component
        /// property, the other three from output 0's error row disposition.
        /// </summary>
        private enum NoParseBehaviorEnum
        {
            Ignore = 0,
            Redirect,
            Fail,
            ToNoParse
        }

        public AddressGeneralPage()
        {
            InitializeComponent();

            comboNoParse.Items.AddRange(noParseItems);

            // Stays disabled when the reference database is not installed, and LoadData then shows
            // it unchecked even if the stored property is true.
            checkBoxUseRefDB.Enabled = AddressParse.IsReferenceDatabaseInstalled();

            // Hook up to traping page save events.
            SavePageState += new SavePageStateEventHandler(OnSavePageState);
        }

        private AddressParse.AddressQuality GetAddressQuality()
        {
            // Falls back to Enhanced when the property is absent, which LoadData shows as the
            // Academic radio button.
            return (AddressParse.AddressQuality)GetPropertyAsInt(i.S.A.ha(1031300535), (int)AddressParse.AddressQuality.Enhanced);
        }

        private void SetAddressQuality(AddressParse.AddressQuality a)
        {
            SetProperty(i.S.A.ha(1031300535), (object)a);
        }

        private bool GetUseReferenceDatabase()
        {
            return GetPropertyAsBool(i.S.A.ha(1031300508), false);
        }

        private void SetUseReferenceDatabase(bool a)
        {
            SetProperty(i.S.A.ha(1031300508), (object)a);
        }

        private NoParseBehaviorEnum GetNoParseBehavior()
        {
            NoParseBehaviorEnum a = NoParseBehaviorEnum.Fail;

            // A stored NoParse value wins outright, and the output's disposition is not consulted
            // in that case.
            if (GetPropertyAsInt(i.S.A.ha(1031300481), (int)AddressParse.NoParseBehavior.Fail) == (int)AddressParse.NoParseBehavior.NoParse)
                return NoParseBehaviorEnum.ToNoParse;

            Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 output = GetOutputByIndex(0);
            if (output != null)
            {
                // RD_NotUsed and RD_FailComponent both read as Fail; a missing output or any other
                // disposition also keeps the Fail default set above.
                switch (output.ErrorRowDisposition)
                {
                    case Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition.RD_NotUsed:
                    case Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition.RD_FailComponent:
                        a = NoParseBehaviorEnum.Fail;
                        break;

                    case Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition.RD_IgnoreFailure:
                        a = NoParseBehaviorEnum.Ignore;
                        break;

                    case Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition.RD_RedirectRow:
                        a = NoParseBehaviorEnum.Redirect;
                        break;
                }
            }

            return a;
        }

        private void SetNoParseBehavior(NoParseBehaviorEnum a)
        {
            // ToNoParse writes only the property and leaves the output's disposition as it was;
            // the other three choices reset the property to Fail and express the choice through
            // output 0's disposition instead.
            if (a == NoParseBehaviorEnum.ToNoParse)
            {
                SetProperty(i.S.A.ha(1031300481), AddressParse.NoParseBehavior.NoParse);
            }
            else
            {
                SetProperty(i.S.A.ha(1031300481), AddressParse.NoParseBehavior.Fail);

                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 output = GetOutputByIndex(0);
                // A SelectedIndex of -1 casts to a value outside the enum and falls to default, so
                // only the property is written.
                switch (a)
                {
                    case NoParseBehaviorEnum.Ignore:
                        output.ErrorRowDisposition = Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition.RD_IgnoreFailure;
                        break;
                    case NoParseBehaviorEnum.Redirect:
                        output.ErrorRowDisposition = Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition.RD_RedirectRow;
                        break;
                    case NoParseBehaviorEnum.Fail:
                        output.ErrorRowDisposition = Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition.RD_FailComponent;
                        break;
                    default:
                        break;
                }
            }
        }

        private bool GetIgnoreSecondary()
        {
            return GetPropertyAsBool(i.S.A.ha(1031300591), false);
        }

        private void SetIgnoreSecondary(bool a)
        {
            SetProperty(i.S.A.ha(1031300591), a);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.comboNoParse = new System.Windows.Forms.ComboBox();
            this.groupBoxQuality = new System.Windows.Forms.GroupBox();
            this.radioButtonAcademic = new System.Windows.Forms.RadioButton();
            this.radioButtonStandard = new System.Windows.Forms.RadioButton();
            this.checkBoxUseRefDB = new System.Windows.Forms.CheckBox();
            this.checkBoxIgnoreSecondary = new System.Windows.Forms.CheckBox();
            this.groupBoxQuality.SuspendLayout();
            this.SuspendLayout();
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 164);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(241, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "When an address parsing error occurs:";
            // comboNoParse
            //
            this.comboNoParse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboNoParse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboNoParse.FormattingEnabled = true;
            this.comboNoParse.Location = new System.Drawing.Point(6, 180);
            this.comboNoParse.Name = "comboNoParse";
            this.comboNoParse.Size = new System.Drawing.Size(339, 21);
            this.comboNoParse.TabIndex = 5;
            // groupBoxQuality
            //
            this.groupBoxQuality.Controls.Add(this.radioButtonAcademic);
            this.groupBoxQuality.Controls.Add(this.radioButtonStandard);
            this.groupBoxQuality.Location = new System.Drawing.Point(6, 0);
            this.groupBoxQuality.Name = "groupBoxQuality";
            this.groupBoxQuality.Size = new System.Drawing.Size(339, 93);
            this.groupBoxQuality.TabIndex = 0;
            this.groupBoxQuality.TabStop = false;
            this.groupBoxQuality.Text = "Data quality:";
            // radioButtonAcademic
            //
            this.radioButtonAcademic.AutoSize = true;
            this.radioButtonAcademic.Location = new System.Drawing.Point(23, 58);
            this.radioButtonAcademic.Name = "radioButtonAcademic";
            this.radioButtonAcademic.Size = new System.Drawing.Size(83, 17);
            this.radioButtonAcademic.TabIndex = 2;
            this.radioButtonAcademic.TabStop = true;
            this.radioButtonAcademic.Text = "Academic";
            this.radioButtonAcademic.UseVisualStyleBackColor = true;
            // radioButtonStandard
            //
            this.radioButtonStandard.AutoSize = true;
            this.radioButtonStandard.Location = new System.Drawing.Point(23, 29);
            this.radioButtonStandard.Name = "radioButtonStandard";
            this.radioButtonStandard.Size = new System.Drawing.Size(119, 17);
            this.radioButtonStandard.TabIndex = 1;
            this.radioButtonStandard.TabStop = true;
            this.radioButtonStandard.Text = "US Address Quality";
            this.radioButtonStandard.UseVisualStyleBackColor = true;
            // checkBoxUseRefDB
            //
            this.checkBoxUseRefDB.AutoSize = true;
            this.checkBoxUseRefDB.Enabled = false;
            this.checkBoxUseRefDB.Location = new System.Drawing.Point(6, 108);
            this.checkBoxUseRefDB.Name = "checkBoxUseRefDB";
            this.checkBoxUseRefDB.Size = new System.Drawing.Size(205, 17);
            this.checkBoxUseRefDB.TabIndex = 3;
            this.checkBoxUseRefDB.Text = "Use enhanced reference  database";
            this.checkBoxUseRefDB.UseVisualStyleBackColor = true;

            //
            // checkBoxIgnoreSecondary
            //
            this.checkBoxIgnoreSecondary.AutoSize = true;
            this.checkBoxIgnoreSecondary.Location = new System.Drawing.Point(6, 131);
            this.checkBoxIgnoreSecondary.Name = "checkBoxIgnoreSecondary";
            this.checkBoxIgnoreSecondary.Size = new System.Drawing.Size(212, 17);
            this.checkBoxIgnoreSecondary.TabIndex = 6;
            this.checkBoxIgnoreSecondary.Text = "Ignore Apt, Floor, Suite, Etc. on Error";
            this.checkBoxIgnoreSecondary.UseVisualStyleBackColor = true;

            // ucAddressGeneralPage
            //
            this.Controls.Add(this.checkBoxIgnoreSecondary);
            this.Controls.Add(this.checkBoxUseRefDB);
            this.Controls.Add(this.groupBoxQuality);
            this.Controls.Add(this.comboNoParse);
            this.Controls.Add(this.label2);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ucAddressGeneralPage";
            this.Size = new System.Drawing.Size(348, 278);
            this.groupBoxQuality.ResumeLayout(false);
            this.groupBoxQuality.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Overrides
        protected override void LoadData()
        {
            // Loading is skipped while the host form is hidden.
            if (!ParentForm.Visible)
                return;

            try
            {
                // Only Standard and Enhanced select a radio button; any other stored value leaves
                // both unchecked, and a later save then writes Enhanced.
                switch (GetAddressQuality())
                {
                    case AddressParse.AddressQuality.Standard:
                        radioButtonStandard.Checked = true;
                        break;

                    case AddressParse.AddressQuality.Enhanced:
                        radioButtonAcademic.Checked = true;
                        break;
                }

                checkBoxUseRefDB.Checked = GetUseReferenceDatabase() && checkBoxUseRefDB.Enabled;
                // The cast relies on noParseItems following the enum order; for example, an
                // RD_RedirectRow disposition gives Redirect, which selects index 1.
                comboNoParse.SelectedIndex = (int)GetNoParseBehavior();

                checkBoxIgnoreSecondary.Checked = GetIgnoreSecondary();

                FireValidationChangedEvent();
            }
            catch (System.Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        protected override bool DoHidePage(out string message)
        {
            message = string.Empty;
            // The page is hidden before saving, and the result of SavePage is returned as is; the
            // message stays empty.
            Visible = false;
            return SavePage();
        }
        #endregion

        #region Page Events
        private bool OnSavePageState(object sender, EventArgs e)
        {
            bool result = true;

            try
            {
                // Save quality
                AddressParse.AddressQuality v = AddressParse.AddressQuality.Enhanced;
                // Enhanced unless Standard is checked, so a page with neither button checked saves
                // Enhanced.
                if (radioButtonStandard.Checked)
                    v = AddressParse.AddressQuality.Standard;
                SetAddressQuality(v);

                SetUseReferenceDatabase(checkBoxUseRefDB.Checked);
                SetNoParseBehavior((NoParseBehaviorEnum)comboNoParse.SelectedIndex);

                SetIgnoreSecondary(checkBoxIgnoreSecondary.Checked);
            }
            catch (System.Exception ex)
            {
                // On failure, settings already written above stay written; the page is shown
                // again, the error is displayed and false is returned.
                ShowPage();
                DisplayErrorMessage(ex);
                result = false;
            }

            return result;
        }
        #endregion
    }
}
