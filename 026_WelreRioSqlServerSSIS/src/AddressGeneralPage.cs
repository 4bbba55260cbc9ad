/*
 * Edits an address-parsing data flow component's settings on one designer page. LoadData reads the
 * component's custom properties and the first output's error row disposition into the radio
 * buttons, checkbox and combo, and the SavePageState handler writes the controls back through the
 * design-time component. Initialize must run before either, since both read m_componentMetadata
 * and write through m_designtimeComponent. The combo's selected index doubles as a
 * NoParseBehaviorEnum value, so item order and enum numbering are tied together. Errors in loading
 * or saving go to the designer's error reporting service and are not rethrown.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Microsoft.SqlServer.Dts.Design;
    using Microsoft.SqlServer.Dts.Runtime.Design;
    using Microsoft.DataWarehouse.Design;
    using Microsoft.DataTransformationServices.Design;
    using Microsoft.DataTransformationServices.DataFlowUI;    
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

    [HelpContext("http://www.vendor.example/ssis/address-parse")]	
	internal class AddressGeneralPage : DataFlowComponentPage
	{
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox cbCheckReferenceDB;
        private System.Windows.Forms.RadioButton rbHighQuality;
        private System.Windows.Forms.RadioButton rbLowQuality;
        private System.Windows.Forms.ComboBox comboNoParse;

        /// <summary>
        /// These three services are filled together by the ServiceProvider setter; a set that
        /// returns normally leaves all three non-null.
        /// </summary>
        private IDtsConnectionService m_connectionService	    = null;
        private IErrorReportingService m_errorReportingService	= null;
        private IServiceProvider m_serviceProvider              = null;
        private IUserPromptService m_userPromptService          = null;        
        private IDTSComponentMetaData100 m_componentMetadata;
        private IDTSDesigntimeComponent100 m_designtimeComponent;

        /// <summary>
        /// Item order must match the NoParseBehaviorEnum numbering (Ignore 0, Redirect 1, Fail 2,
        /// ToNoParse 3), because the combo's index is cast straight to and from that enum.
        /// </summary>
        private string[] NoParseItems = new string[] { 
            Res.Address.ComboNoParse1, 
            Res.Address.ComboNoParse2, 
            Res.Address.ComboNoParse3, 
            Res.Address.ComboNoParse4 
        };

		public AddressGeneralPage()
		{
            InitializeComponent();

            // Items are added here so the combo already holds four entries when LoadData sets
            // SelectedIndex.
            comboNoParse.Items.AddRange(NoParseItems);

            // Checked once, when the page is built; while the box is disabled the user cannot tick
            // it, and LoadData never checks it.
            cbCheckReferenceDB.Enabled = AddressParse.IsReferenceDatabaseInstalled();

            SavePageState += new SavePageStateEventHandler(AddressGeneralPage_SavePageState);
		}

        /// <summary>
        /// Must be called before LoadData or a save; the ServiceProvider assignment throws if any
        /// of the three services is unavailable.
        /// </summary>
        public void Initialize(
            IDTSComponentMetaData100 componentMetadata,
            IDTSDesigntimeComponent100 designtimeComponent,
            IServiceProvider serviceProvider)
        {
            m_componentMetadata = componentMetadata;
            m_designtimeComponent = designtimeComponent;
            ServiceProvider = serviceProvider;
        }

        public IServiceProvider ServiceProvider
        {
            get 
            { 
                return m_serviceProvider; 
            } 
            
            set 
            {
                // A null provider, or one lacking the error reporting, user prompt or connection
                // service, ends at the throw below; services found before the missing one stay
                // assigned.
                if (value != null)
                {
                    m_serviceProvider = value;
                    m_errorReportingService = m_serviceProvider.GetService(typeof(IErrorReportingService)) as IErrorReportingService;
                    m_userPromptService = m_serviceProvider.GetService(typeof(IUserPromptService)) as IUserPromptService;
                    m_connectionService = m_serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;

                    if ((m_errorReportingService != null) && (m_userPromptService != null) &&  (m_connectionService!= null))
                    {
                        return;
                    }
                }   
                throw new ApplicationException(Res.Address.ErrorEditingServices);
            }             
        }   

        AddressParse.AddressQuality AddressQuality
        {
            get
            {
                // When the custom property is absent the page treats quality as High, the same
                // default the save handler uses.
                AddressParse.AddressQuality val = AddressParse.AddressQuality.High;
                object addressQualityValue = PipelineUtils.GetComponentPropertyValue(m_componentMetadata, "AddressQuality");
                if (addressQualityValue != null)
                {
                    val = (AddressParse.AddressQuality) addressQualityValue;
                }
                return val;
            }
            set
            {
                m_designtimeComponent.SetComponentProperty("AddressQuality", value);
            }
        }

        Boolean CheckReferenceDatabase
        {
            get
            {
                Boolean val = false;
                object checkReferenceDatabaseValue = PipelineUtils.GetComponentPropertyValue(m_componentMetadata, "CheckReferenceDatabase");
                if (checkReferenceDatabaseValue != null)
                {
                    val = (Boolean)checkReferenceDatabaseValue;
                }
                return val;
            }
            set
            {
                m_designtimeComponent.SetComponentProperty("CheckReferenceDatabase", value);
            }
        }

        /// <summary>
        /// Numbering mirrors the combo's item positions; ToNoParse is stored in a custom property,
        /// the other three in output 0's error row disposition.
        /// </summary>
        private enum NoParseBehaviorEnum
        {
            Ignore          = 0,
            Redirect        = 1,
            Fail            = 2,
            ToNoParse       = 3
        }

        NoParseBehaviorEnum NoParseBehavior
        {
            get
            {
                // Fail is the fallback when the property isn't WriteToNoParse and no usable
                // disposition is found: output 0 is missing, or its disposition is RD_NotUsed or
                // RD_NotSet.
                NoParseBehaviorEnum val = NoParseBehaviorEnum.Fail;
                AddressParse.NoParseBehavior noParseBehavior = AddressParse.NoParseBehavior.Discard;

                object noParseBehaviorValue = PipelineUtils.GetComponentPropertyValue(m_componentMetadata, "NoParseBehavior");
                if (noParseBehaviorValue != null)
                {
                    noParseBehavior = (AddressParse.NoParseBehavior)noParseBehaviorValue;
                }

                // WriteToNoParse takes priority, so output 0's disposition is not consulted in
                // this case.
                if (noParseBehavior == AddressParse.NoParseBehavior.WriteToNoParse)
                    return NoParseBehaviorEnum.ToNoParse;

                // Query the default output
                IDTSOutput100 output = _GetOutputByIndex(0);
                if (output != null)
                {
                    switch (output.ErrorRowDisposition)
                    {
                        case DTSRowDisposition.RD_IgnoreFailure:
                            return NoParseBehaviorEnum.Ignore;

                        case DTSRowDisposition.RD_RedirectRow:
                            return NoParseBehaviorEnum.Redirect;

                        case DTSRowDisposition.RD_FailComponent:
                            return NoParseBehaviorEnum.Fail;

                        case DTSRowDisposition.RD_NotUsed:
                        case DTSRowDisposition.RD_NotSet:   
                            break;
                    }                            
                }                            
                return val;
            }
            set
            {
                // Set the output error row disposition for no parsed data (through
                // the custom property)
                if (value == NoParseBehaviorEnum.ToNoParse)
                {
                    // Only the custom property changes here; output 0's disposition keeps its
                    // previous value.
                    m_designtimeComponent.SetComponentProperty(
                        "NoParseBehavior", 
                        AddressParse.NoParseBehavior.WriteToNoParse);
                }
                else
                {
                    // Any choice other than ToNoParse resets the custom property to Discard before
                    // the disposition is set; e.g. combo index 1 stores Discard and RD_RedirectRow
                    // on output 0.
                    m_designtimeComponent.SetComponentProperty(
                        "NoParseBehavior", 
                        AddressParse.NoParseBehavior.Discard);

                    IDTSOutput100 output = _GetOutputByIndex(0);

                    switch (value)
                    {
                        case NoParseBehaviorEnum.Ignore:   
                            output.ErrorRowDisposition  = DTSRowDisposition.RD_IgnoreFailure;
                            break;

                        case NoParseBehaviorEnum.Redirect: 
                            output.ErrorRowDisposition  = DTSRowDisposition.RD_RedirectRow;
                            break;

                        case NoParseBehaviorEnum.Fail:     
                            output.ErrorRowDisposition  = DTSRowDisposition.RD_FailComponent;
                            break;
                    }
                }
            }
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.comboNoParse = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbHighQuality = new System.Windows.Forms.RadioButton();
            this.rbLowQuality = new System.Windows.Forms.RadioButton();
            this.cbCheckReferenceDB = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();

            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 164);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(241, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Specify how to handle non-parseable addresses:";

            // comboNoParse
            this.comboNoParse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.comboNoParse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboNoParse.FormattingEnabled = true;
            this.comboNoParse.Location = new System.Drawing.Point(6, 180);
            this.comboNoParse.Name = "comboNoParse";
            this.comboNoParse.Size = new System.Drawing.Size(339, 21);
            this.comboNoParse.TabIndex = 5;

            // groupBox1
            this.groupBox1.Controls.Add(this.rbHighQuality);
            this.groupBox1.Controls.Add(this.rbLowQuality);
            this.groupBox1.Location = new System.Drawing.Point(6, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(339, 93);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Parsed Address ";

            // rbHighQuality
            this.rbHighQuality.AutoSize = true;
            this.rbHighQuality.Location = new System.Drawing.Point(23, 58);
            this.rbHighQuality.Name = "rbHighQuality";
            this.rbHighQuality.Size = new System.Drawing.Size(83, 17);
            this.rbHighQuality.TabIndex = 2;
            this.rbHighQuality.TabStop = true;
            this.rbHighQuality.Text = "High Quality";
            this.rbHighQuality.UseVisualStyleBackColor = true;

            // rbLowQuality
            this.rbLowQuality.AutoSize = true;
            this.rbLowQuality.Location = new System.Drawing.Point(23, 29);
            this.rbLowQuality.Name = "rbLowQuality";
            this.rbLowQuality.Size = new System.Drawing.Size(119, 17);
            this.rbLowQuality.TabIndex = 1;
            this.rbLowQuality.TabStop = true;
            this.rbLowQuality.Text = "Include Low Quality";
            this.rbLowQuality.UseVisualStyleBackColor = true;

            // cbCheckReferenceDB
            this.cbCheckReferenceDB.AutoSize = true;
            this.cbCheckReferenceDB.Enabled = false;
            this.cbCheckReferenceDB.Location = new System.Drawing.Point(6, 108);
            this.cbCheckReferenceDB.Name = "cbCheckReferenceDB";
            this.cbCheckReferenceDB.Size = new System.Drawing.Size(164, 17);
            this.cbCheckReferenceDB.TabIndex = 3;
            this.cbCheckReferenceDB.Text = "Check address in reference database";
            this.cbCheckReferenceDB.UseVisualStyleBackColor = true;

            // AddressGeneralPage
            this.Controls.Add(this.cbCheckReferenceDB);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.comboNoParse);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "AddressGeneralPage";
            this.Size = new System.Drawing.Size(348, 278);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Page overrides
        
        protected override void LoadData()
        {
            try
            {
                AddressParse.AddressQuality quality = this.AddressQuality;
                // A stored quality other than Low or High leaves both radio buttons unchecked.
                switch (quality)
                {
                    case AddressParse.AddressQuality.Low:
                        rbLowQuality.Checked = true;
                        break;

                    case AddressParse.AddressQuality.High:
                        rbHighQuality.Checked = true;
                        break;
                } 

                // Requires both the stored flag and an installed reference database; a stored true
                // on a machine without one shows unchecked, and a later save writes false.
                cbCheckReferenceDB.Checked  = (this.CheckReferenceDatabase && cbCheckReferenceDB.Enabled);

                // The cast works because enum values 0 to 3 equal the combo positions; e.g. a
                // stored WriteToNoParse selects index 3.
                comboNoParse.SelectedIndex = (int) this.NoParseBehavior;

                FireValidationChangedEvent();
            }
            catch (Exception exc)
            {
                DisplayErrorMessage(exc.ToString());
            }
        }

        /// <summary>
        /// Hiding the page saves it, and the save result is returned to the base class.
        /// </summary>
        protected override bool DoHidePage()
        {
            Visible = false;
            return this.SavePage();
        }
        
        #endregion

        #region Event handlers

        /// <summary>
        /// Writes quality, reference check and no-parse behavior in that order; if a later step
        /// throws, the earlier ones are already applied, the error is reported and false is
        /// returned.
        /// </summary>
        private bool AddressGeneralPage_SavePageState(object sender, EventArgs args)
        {
            bool success = true;

            try 
            {            
                AddressParse.AddressQuality quality = AddressParse.AddressQuality.High;

                // Low is stored only when its button is checked; otherwise High is stored,
                // including when neither button is checked.
                if (rbLowQuality.Checked)
                {
                    quality = AddressParse.AddressQuality.Low;
                }

                this.AddressQuality = quality;

                this.CheckReferenceDatabase = cbCheckReferenceDB.Checked;

                this.NoParseBehavior = (NoParseBehaviorEnum) comboNoParse.SelectedIndex;
            }
            catch (Exception exc)
            {
                DisplayErrorMessage(exc.ToString());
                success = false;
            }

            return success;
        }

        #endregion

        #region Implementation helpers

        // display an error message
        protected void DisplayErrorMessage(string sErrorMessage)
        {
            // Before a service provider has been set, the message is dropped without notice.
            if (m_errorReportingService != null)
            {
                m_errorReportingService.ReportError(sErrorMessage, null);
            }
        }

        /// <summary>
        /// Gets the metadata object for the specified output.
        /// </summary>
        /// <param name="outputIndex"></param>
        /// <returns></returns>
        private IDTSOutput100 _GetOutputByIndex(int outputIndex)
        {
            IDTSOutput100 output = null;
            // An index past the end, or any other exception from the collection lookup, yields
            // null instead of an error.
            try
            {
                output = m_componentMetadata.OutputCollection[outputIndex];
            }
            catch { }
            return output;
        }
        #endregion
    }
}
