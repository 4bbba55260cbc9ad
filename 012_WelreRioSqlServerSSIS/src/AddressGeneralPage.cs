/*
 * Provides a designer page for an address-parsing data flow component, mapping four component
 * settings onto two radio buttons, two check boxes and a combo box. LoadData copies the stored
 * properties into the controls and marks the page as loaded. When the loaded page is hidden, or
 * when SavePageState fires, the control values are written back through the property wrappers. The
 * no-parse choice is split between a component property and the first output's error row
 * disposition, so both must be read and written together.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://docs.vendor.example/ssis/address-parse")]
	internal class AddressGeneralPage : BaseDataFlowComponentPage
	{
		private bool							m_pageLoaded;
		private Label label1;
		private GroupBox groupBox1;
		private CheckBox cbCheckReferenceDB;
		private RadioButton rbHighQuality;
		private RadioButton rbLowQuality;
		private ComboBox comboNoParse;
		/// <summary>
		/// Item order must match NoParseBehaviorEnum values, because the combo's selected index is
		/// cast to and from that enum.
		/// </summary>
		private string[]						NoParseItems			= new string[] {Res.Address.ComboNoParse1,Res.Address.ComboNoParse2,Res.Address.ComboNoParse3,Res.Address.ComboNoParse4};
		private CheckBox cbNewlineSeparate;

		public AddressGeneralPage()
		{
			InitializeComponent();
			
			comboNoParse.Items.AddRange(NoParseItems);
			cbCheckReferenceDB.Enabled = AddressParse.IsReferenceDatabaseInstalled();

			SavePageState += new SavePageStateEventHandler(AddressGeneralPage_SavePageState);
			VisibleChanged += new EventHandler(AddressGeneralPage_VisibleChanged);
		}

		/// <summary>
		/// Each value is the combo index of its item.
		/// </summary>
		private enum NoParseBehaviorEnum
		{
			Ignore			= 0,
			Redirect		= 1,
			Fail			= 2,
			ToNoParse		= 3
		}

		private AddressParse.AddressQuality AddressQuality
		{
			get
			{
				return (AddressParse.AddressQuality)GetPropertyAsInt("AddressQuality",(int)AddressParse.AddressQuality.High);
			}
			set
			{
				SetProperty("AddressQuality",value);
			}
		}
		private bool CheckReferenceDatabase
		{
			get
			{
				return GetPropertyAsBool("CheckReferenceDatabase",false);
			}
			set
			{
				SetProperty("CheckReferenceDatabase",value);
			}
		}

		/// <summary>
		/// A stored ToNoParse wins; otherwise the output's error disposition decides. For example,
		/// a stored Faulted with RD_RedirectRow gives Redirect, index 1. RD_NotUsed, a missing
		/// output or any unlisted disposition falls back to Fail.
		/// </summary>
		private NoParseBehaviorEnum NoParseBehavior
		{
			get
			{
				NoParseBehaviorEnum rets = NoParseBehaviorEnum.Fail;
				AddressParse.NoParseBehavior v = (AddressParse.NoParseBehavior)GetPropertyAsInt("NoParseBehavior",0);
				if(v == AddressParse.NoParseBehavior.ToNoParse)
				{
					return NoParseBehaviorEnum.ToNoParse;
				}

				IDTSOutput90 output = GetOutputByIndex(0);
				if(output != null)
				{
					switch(output.ErrorRowDisposition)
					{
						case DTSRowDisposition.RD_NotUsed:
							return rets;
						case DTSRowDisposition.RD_IgnoreFailure:
							return NoParseBehaviorEnum.Ignore;
						case DTSRowDisposition.RD_RedirectRow:
							return NoParseBehaviorEnum.Redirect;
						case DTSRowDisposition.RD_FailComponent:
							return NoParseBehaviorEnum.Fail;
					}
				}
				return rets;
			}
			set
			{
				// ToNoParse leaves the output's error disposition as it was; every other choice
				// stores Faulted and then sets the disposition.
				if(value == NoParseBehaviorEnum.ToNoParse)
				{
					SetProperty("NoParseBehavior",AddressParse.NoParseBehavior.ToNoParse);
					return;
				}
				SetProperty("NoParseBehavior",AddressParse.NoParseBehavior.Faulted);

				IDTSOutput90 output = GetOutputByIndex(0);
				switch(value)
				{
					case NoParseBehaviorEnum.Ignore:
						output.ErrorRowDisposition = DTSRowDisposition.RD_IgnoreFailure;
						break;
					case NoParseBehaviorEnum.Redirect:
						output.ErrorRowDisposition = DTSRowDisposition.RD_RedirectRow;
						break;
					case NoParseBehaviorEnum.Fail:
						output.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
						break;
				}
			}
		}
		private bool NewlineSeparate
		{
			get
			{
				return GetPropertyAsBool("NewlineSeparate",false);
			}
			set
			{
				SetProperty("NewlineSeparate",value);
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
            this.cbNewlineSeparate = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 164);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(241, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Specify how to handle non-parseable addresses:";
            // 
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
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbHighQuality);
            this.groupBox1.Controls.Add(this.rbLowQuality);
            this.groupBox1.Location = new System.Drawing.Point(6, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(339, 93);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Parsed Address ";
            // 
            // rbHighQuality
            // 
            this.rbHighQuality.AutoSize = true;
            this.rbHighQuality.Location = new System.Drawing.Point(23, 58);
            this.rbHighQuality.Name = "rbHighQuality";
            this.rbHighQuality.Size = new System.Drawing.Size(83, 17);
            this.rbHighQuality.TabIndex = 2;
            this.rbHighQuality.TabStop = true;
            this.rbHighQuality.Text = "High Quality";
            this.rbHighQuality.UseVisualStyleBackColor = true;
            // 
            // rbLowQuality
            // 
            this.rbLowQuality.AutoSize = true;
            this.rbLowQuality.Location = new System.Drawing.Point(23, 29);
            this.rbLowQuality.Name = "rbLowQuality";
            this.rbLowQuality.Size = new System.Drawing.Size(119, 17);
            this.rbLowQuality.TabIndex = 1;
            this.rbLowQuality.TabStop = true;
            this.rbLowQuality.Text = "Include Low Quality";
            this.rbLowQuality.UseVisualStyleBackColor = true;
            // 
            // cbCheckReferenceDB
            // 
            this.cbCheckReferenceDB.AutoSize = true;
            this.cbCheckReferenceDB.Enabled = false;
            this.cbCheckReferenceDB.Location = new System.Drawing.Point(6, 108);
            this.cbCheckReferenceDB.Name = "cbCheckReferenceDB";
            this.cbCheckReferenceDB.Size = new System.Drawing.Size(205, 17);
            this.cbCheckReferenceDB.TabIndex = 3;
            this.cbCheckReferenceDB.Text = "Check address in reference database";
            this.cbCheckReferenceDB.UseVisualStyleBackColor = true;
            // 
            // cbNewlineSeparate
            // 
            this.cbNewlineSeparate.AutoSize = true;
            this.cbNewlineSeparate.Location = new System.Drawing.Point(6, 131);
            this.cbNewlineSeparate.Name = "cbNewlineSeparate";
            this.cbNewlineSeparate.Size = new System.Drawing.Size(212, 17);
            this.cbNewlineSeparate.TabIndex = 6;
            this.cbNewlineSeparate.Text = "Address and city separated by newline";
            this.cbNewlineSeparate.UseVisualStyleBackColor = true;
            // 
            // AddressGeneralPage
            // 
            this.Controls.Add(this.cbNewlineSeparate);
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

		#region Overriden methods
		protected override void LoadData()
		{
			try
			{
				switch(AddressQuality)
				{
					case AddressParse.AddressQuality.Low:
						rbLowQuality.Checked = true;
						break;
					case AddressParse.AddressQuality.High:
						rbHighQuality.Checked = true;
						break;
				}
				// A stored true with a disabled box loads as unchecked, so the next save writes
				// false.
				cbCheckReferenceDB.Checked = CheckReferenceDatabase && cbCheckReferenceDB.Enabled;
				// Relies on the combo items being added in enum order.
				comboNoParse.SelectedIndex = (int)NoParseBehavior;
				cbNewlineSeparate.Checked = NewlineSeparate;

				FireValidationChangedEvent();
				m_pageLoaded = true;

			}
			catch(Exception e)
			{
				DisplayErrorMessage(e);
			}
		}
		#endregion

		#region Event handlers
		private void AddressGeneralPage_VisibleChanged(object sender,EventArgs e)
		{
			// Saves only after a successful load; clearing the flag stops a second save until
			// LoadData runs again.
			if(!Visible && m_pageLoaded)
			{
				SavePage();
				m_pageLoaded = false;
			}
		}

		private bool AddressGeneralPage_SavePageState(object sender,EventArgs args)
		{
			bool ret = true;
			try
			{
				AddressParse.AddressQuality quality = AddressParse.AddressQuality.High;
				// Any state other than the low-quality button being checked saves High, including
				// neither button checked.
				if(rbLowQuality.Checked)
				{
					quality = AddressParse.AddressQuality.Low;
				}
				AddressQuality = quality;
				CheckReferenceDatabase = cbCheckReferenceDB.Checked;
				NoParseBehavior = (NoParseBehaviorEnum)comboNoParse.SelectedIndex;
				NewlineSeparate = cbNewlineSeparate.Checked;
			}
			catch(Exception ex)
			{
				DisplayErrorMessage(ex);
				// Returning false reports the failed save after the error has been shown.
				ret = false;
			}
			return ret;
		}
		#endregion
	}
}
