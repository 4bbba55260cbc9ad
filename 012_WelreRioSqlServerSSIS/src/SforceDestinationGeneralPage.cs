/*
 * Property page of the destination editor that binds its controls to the component's custom
 * properties through the wrapper properties below. LoadData fills the connection, action and
 * object lists and selects the stored values. The page is saved when it becomes hidden or when
 * SavePageState is raised. Changing the connection or action writes that property at once and
 * reloads the object list. Choosing an object loads the external-id fields when Upsert is active.
 * Saving rebuilds metadata only when the connection, action and object combination differs from
 * the one recorded at load or at the last rebuild.
 */
using System;
using System.Data.OleDb;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataWarehouse.Dts.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.Design;


namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// General page of the destination editor.
	/// </summary>
	[HelpContextAttribute("http://www.vendor.example/ssis/salesforce-destination")]
	class SforceDestinationGeneralPage : BaseDataFlowComponentPage
	{
		/// <summary>
		/// Set only at the end of a successful LoadData and cleared after the save on hide, so the
		/// page saves once per load and never saves after a failed load.
		/// </summary>
		private bool m_pageLoaded;
		private NumericUpDown numBatchSize;
		private Label label5;
		private GroupBox groupBox2;
		private ComboBox comboConnection;
		private Label label1;
		private Button btnNewConnection;
		private ComboBox comboObject;
		private Label label2;
		private Label label3;
		private ComboBox comboAction;
		private GroupBox groupBulk;
		private RadioButton rbRegular;
		private RadioButton rbBulk;
		private CheckBox cbIgnoreNull;
		private GroupBox groupConcurency;
		private RadioButton rbSerial;
		private RadioButton rbParallel;
		private ComboBox comboJobIdVariable;
		private Label label4;
		private Label labelExternalId;
		private ComboBox comboExternalId;
		private Label label7;
		private Label label8;
		private CheckBox cbBinary;
		/// <summary>
		/// Key built by concatenating connection, action and object. It is compared on save to
		/// decide whether SetupMetadata must run.
		/// </summary>
		private string m_prevObjectMeta = string.Empty;

		public SforceDestinationGeneralPage()
		{
			InitializeComponent();

			// Save path used when the editor commits the page.
			base.SavePageState += new SavePageStateEventHandler(SforceDestinationGeneralPage_SavePageState);

			// Hiding the page, for example by switching tabs, also saves it.
			this.VisibleChanged += new EventHandler(SforceDestinationGeneralPage_VisibleChanged);
		}

		SforceDestination.ActionTypes Action
		{
			// Falls back to 1 when the property is unset.
			get{ return (SforceDestination.ActionTypes)GetPropertyAsInt("Action", 1);}
			set{ SetProperty("Action", value); }
		}
		private string Object
		{
			get{ return GetPropertyAsString("DestinationObject");}
			set{ SetProperty("DestinationObject", value); }
		}
		private int BatchSize
		{
			// The fallback of 1 matches the minimum of the batch size control.
			get{ return GetPropertyAsInt("BatchSize", 1);}
			set{ SetProperty("BatchSize", value); }
		}
		private string ExternalId
		{
			get{ return GetPropertyAsString("ExternalId");}
			set{ SetProperty("ExternalId", value); }
		}
		private SforceDestination.ModeTypes Mode
		{
			get{ return (SforceDestination.ModeTypes)GetPropertyAsInt("Mode", 0);}
			set{ SetProperty("Mode", value); }
		}
		private string JobIdVariable
		{
			get{ return GetPropertyAsString("JobIdVariable");}
			set{ SetProperty("JobIdVariable", value); }
		}
		private SforceDestination.ConcurrencyTypes Concurrency
		{
			get{ return (SforceDestination.ConcurrencyTypes)GetPropertyAsInt("Concurrency", 0);}
			set{ SetProperty("Concurrency", value); }
		}
		private bool IgnoreNullValue
		{
			get{ return GetPropertyAsBool("IgnoreNullValue", false);}
			set{ SetProperty("IgnoreNullValue", value); }
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.numBatchSize = new System.Windows.Forms.NumericUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.comboConnection = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnNewConnection = new System.Windows.Forms.Button();
			this.comboObject = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.comboAction = new System.Windows.Forms.ComboBox();
			this.groupBulk = new System.Windows.Forms.GroupBox();
			this.cbBinary = new System.Windows.Forms.CheckBox();
			this.comboJobIdVariable = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.groupConcurency = new System.Windows.Forms.GroupBox();
			this.rbSerial = new System.Windows.Forms.RadioButton();
			this.rbParallel = new System.Windows.Forms.RadioButton();
			this.rbRegular = new System.Windows.Forms.RadioButton();
			this.rbBulk = new System.Windows.Forms.RadioButton();
			this.cbIgnoreNull = new System.Windows.Forms.CheckBox();
			this.labelExternalId = new System.Windows.Forms.Label();
			this.comboExternalId = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.numBatchSize)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.groupBulk.SuspendLayout();
			this.groupConcurency.SuspendLayout();
			this.SuspendLayout();
			// 
			// numBatchSize
			// 
			this.numBatchSize.Location = new System.Drawing.Point(55, 93);
			this.numBatchSize.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.numBatchSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numBatchSize.Name = "numBatchSize";
			this.numBatchSize.Size = new System.Drawing.Size(55, 21);
			this.numBatchSize.TabIndex = 16;
			this.numBatchSize.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(2, 95);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(59, 13);
			this.label5.TabIndex = 15;
			this.label5.Text = "Batch size:";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.comboConnection);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Controls.Add(this.btnNewConnection);
			this.groupBox2.Location = new System.Drawing.Point(0, 0);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(370, 45);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = " Destination ";
			// 
			// comboConnection
			// 
			this.comboConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboConnection.FormattingEnabled = true;
			this.comboConnection.Location = new System.Drawing.Point(70, 17);
			this.comboConnection.Name = "comboConnection";
			this.comboConnection.Size = new System.Drawing.Size(225, 21);
			this.comboConnection.TabIndex = 2;
			this.comboConnection.SelectedIndexChanged += new System.EventHandler(this.comboConnection_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(10, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(65, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Connection:";
			// 
			// btnNewConnection
			// 
			this.btnNewConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNewConnection.AutoSize = true;
			this.btnNewConnection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnNewConnection.Location = new System.Drawing.Point(300, 15);
			this.btnNewConnection.Name = "btnNewConnection";
			this.btnNewConnection.Size = new System.Drawing.Size(60, 23);
			this.btnNewConnection.TabIndex = 3;
			this.btnNewConnection.Text = "New...";
			this.btnNewConnection.UseVisualStyleBackColor = true;
			this.btnNewConnection.Click += new System.EventHandler(this.btnNewConnection_Click);
			// 
			// comboObject
			// 
			this.comboObject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboObject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboObject.Enabled = false;
			this.comboObject.FormattingEnabled = true;
			this.comboObject.Location = new System.Drawing.Point(195, 51);
			this.comboObject.Name = "comboObject";
			this.comboObject.Size = new System.Drawing.Size(175, 21);
			this.comboObject.TabIndex = 7;
			this.comboObject.SelectedIndexChanged += new System.EventHandler(this.comboObject_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(160, 54);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(43, 13);
			this.label2.TabIndex = 6;
			this.label2.Text = "Object:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(0, 54);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(41, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "Action:";
			// 
			// comboAction
			// 
			this.comboAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboAction.FormattingEnabled = true;
			this.comboAction.Items.AddRange(new object[] {
            "Create",
            "Update",
            "Delete",
            "Upsert"});
			this.comboAction.Location = new System.Drawing.Point(37, 51);
			this.comboAction.Name = "comboAction";
			this.comboAction.Size = new System.Drawing.Size(121, 21);
			this.comboAction.TabIndex = 5;
			this.comboAction.SelectedIndexChanged += new System.EventHandler(this.comboAction_SelectedIndexChanged);
			// 
			// groupBulk
			// 
			this.groupBulk.Controls.Add(this.cbBinary);
			this.groupBulk.Controls.Add(this.comboJobIdVariable);
			this.groupBulk.Controls.Add(this.label4);
			this.groupBulk.Controls.Add(this.groupConcurency);
			this.groupBulk.Location = new System.Drawing.Point(0, 135);
			this.groupBulk.Name = "groupBulk";
			this.groupBulk.Size = new System.Drawing.Size(230, 124);
			this.groupBulk.TabIndex = 30;
			this.groupBulk.TabStop = false;
			this.groupBulk.Visible = false;
			// 
			// cbBinary
			// 
			this.cbBinary.AutoSize = true;
			this.cbBinary.Location = new System.Drawing.Point(13, 23);
			this.cbBinary.Name = "cbBinary";
			this.cbBinary.Size = new System.Drawing.Size(56, 17);
			this.cbBinary.TabIndex = 31;
			this.cbBinary.Text = "Binary";
			this.cbBinary.UseVisualStyleBackColor = true;
			// 
			// comboJobIdVariable
			// 
			this.comboJobIdVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboJobIdVariable.FormattingEnabled = true;
			this.comboJobIdVariable.Location = new System.Drawing.Point(80, 95);
			this.comboJobIdVariable.Name = "comboJobIdVariable";
			this.comboJobIdVariable.Size = new System.Drawing.Size(140, 21);
			this.comboJobIdVariable.TabIndex = 36;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(10, 98);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(79, 13);
			this.label4.TabIndex = 35;
			this.label4.Text = "JobId Variable:";
			// 
			// groupConcurency
			// 
			this.groupConcurency.Controls.Add(this.rbSerial);
			this.groupConcurency.Controls.Add(this.rbParallel);
			this.groupConcurency.Location = new System.Drawing.Point(13, 43);
			this.groupConcurency.Name = "groupConcurency";
			this.groupConcurency.Size = new System.Drawing.Size(165, 41);
			this.groupConcurency.TabIndex = 32;
			this.groupConcurency.TabStop = false;
			this.groupConcurency.Text = " Concurrency ";
			// 
			// rbSerial
			// 
			this.rbSerial.AutoSize = true;
			this.rbSerial.Location = new System.Drawing.Point(100, 16);
			this.rbSerial.Name = "rbSerial";
			this.rbSerial.Size = new System.Drawing.Size(51, 17);
			this.rbSerial.TabIndex = 34;
			this.rbSerial.Text = "Serial";
			this.rbSerial.UseVisualStyleBackColor = true;
			// 
			// rbParallel
			// 
			this.rbParallel.AutoSize = true;
			this.rbParallel.Checked = true;
			this.rbParallel.Location = new System.Drawing.Point(24, 16);
			this.rbParallel.Name = "rbParallel";
			this.rbParallel.Size = new System.Drawing.Size(59, 17);
			this.rbParallel.TabIndex = 33;
			this.rbParallel.TabStop = true;
			this.rbParallel.Text = "Parallel";
			this.rbParallel.UseVisualStyleBackColor = true;
			// 
			// rbRegular
			// 
			this.rbRegular.AutoSize = true;
			this.rbRegular.Location = new System.Drawing.Point(55, 134);
			this.rbRegular.Name = "rbRegular";
			this.rbRegular.Size = new System.Drawing.Size(62, 17);
			this.rbRegular.TabIndex = 21;
			this.rbRegular.TabStop = true;
			this.rbRegular.Text = "Regular";
			this.rbRegular.UseVisualStyleBackColor = true;
			this.rbRegular.CheckedChanged += new System.EventHandler(this.rbMode_CheckedChanged);
			// 
			// rbBulk
			// 
			this.rbBulk.AutoSize = true;
			this.rbBulk.Location = new System.Drawing.Point(115, 134);
			this.rbBulk.Name = "rbBulk";
			this.rbBulk.Size = new System.Drawing.Size(44, 17);
			this.rbBulk.TabIndex = 22;
			this.rbBulk.TabStop = true;
			this.rbBulk.Text = "Bulk";
			this.rbBulk.UseVisualStyleBackColor = true;
			this.rbBulk.CheckedChanged += new System.EventHandler(this.rbMode_CheckedChanged);
			// 
			// cbIgnoreNull
			// 
			this.cbIgnoreNull.AutoSize = true;
			this.cbIgnoreNull.Location = new System.Drawing.Point(123, 94);
			this.cbIgnoreNull.Name = "cbIgnoreNull";
			this.cbIgnoreNull.Size = new System.Drawing.Size(114, 17);
			this.cbIgnoreNull.TabIndex = 17;
			this.cbIgnoreNull.Text = "Ignore NULL value";
			this.cbIgnoreNull.UseVisualStyleBackColor = true;
			// 
			// labelExternalId
			// 
			this.labelExternalId.AutoSize = true;
			this.labelExternalId.Location = new System.Drawing.Point(0, 117);
			this.labelExternalId.Name = "labelExternalId";
			this.labelExternalId.Size = new System.Drawing.Size(61, 13);
			this.labelExternalId.TabIndex = 18;
			this.labelExternalId.Text = "ExternalId:";
			this.labelExternalId.Visible = false;
			// 
			// comboExternalId
			// 
			this.comboExternalId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboExternalId.FormattingEnabled = true;
			this.comboExternalId.Location = new System.Drawing.Point(55, 114);
			this.comboExternalId.Name = "comboExternalId";
			this.comboExternalId.Size = new System.Drawing.Size(103, 21);
			this.comboExternalId.TabIndex = 19;
			this.comboExternalId.Visible = false;
			this.comboExternalId.SelectedIndexChanged += new System.EventHandler(this.comboExternalId_SelectedIndexChanged);
			// 
			// label7
			// 
			this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label7.Location = new System.Drawing.Point(0, 85);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(370, 2);
			this.label7.TabIndex = 8;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(18, 135);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(43, 13);
			this.label8.TabIndex = 20;
			this.label8.Text = " Mode: ";
			// 
			// SforceDestinationGeneralPage
			// 
			this.Controls.Add(this.rbBulk);
			this.Controls.Add(this.rbRegular);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.comboExternalId);
			this.Controls.Add(this.labelExternalId);
			this.Controls.Add(this.cbIgnoreNull);
			this.Controls.Add(this.groupBulk);
			this.Controls.Add(this.comboObject);
			this.Controls.Add(this.comboAction);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.numBatchSize);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.label2);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "SforceDestinationGeneralPage";
			this.Size = new System.Drawing.Size(370, 278);
			((System.ComponentModel.ISupportInitialize)(this.numBatchSize)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBulk.ResumeLayout(false);
			this.groupBulk.PerformLayout();
			this.groupConcurency.ResumeLayout(false);
			this.groupConcurency.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Checks run in order and report only the first failure. A missing connection or object is
		/// an error, while Upsert without an external id is only a warning.
		/// </summary>
		protected override PageValidationStatus ValidatePageInternal(out string msg)
		{
			PageValidationStatus pvs = PageValidationStatus.Ok;
			msg = string.Empty;

			if(string.IsNullOrEmpty(comboConnection.Text)){
				msg = Res.Common.InvalidConnection;
				pvs = PageValidationStatus.Error;
			}
			else if(string.IsNullOrEmpty(comboObject.Text)){
				msg = Res.SforceDestination.ObjectNotSpecified;
				pvs = PageValidationStatus.Error;
			}
			else if(comboAction.SelectedIndex == 3 && string.IsNullOrEmpty(comboExternalId.Text)){
				msg = Res.SforceDestination.ExternalIdNotSpecified;
				pvs = PageValidationStatus.Warning;
			}

			return pvs;
		}

		protected override void LoadData()
		{
			try{
				_LoadConnections();
				// The stored connection equals the selection, so its change handler returns early
				// and does not reload objects.
				comboConnection.SelectedItem = Connection;

				// Selection is by text, so each action enum name must match an item ("Create",
				// "Update", "Delete", "Upsert"). The change handler sets the Ignore NULL and
				// ExternalId visibility.
				comboAction.SelectedItem = Action.ToString();

				_LoadObjects();
				// The object handler sees an unchanged Object, keeps the external-id list, and
				// fetches the fields for Upsert before the stored ExternalId is selected below.
				comboObject.SelectedItem = Object;

				numBatchSize.Value = BatchSize;

				cbIgnoreNull.Checked = IgnoreNullValue;

				comboExternalId.SelectedItem = ExternalId;

				// Variables are added only once, so reloading the page does not duplicate them. They
				// are added before the stored job id variable is selected among them.
				if(comboJobIdVariable.Items.Count == 0)
					comboJobIdVariable.Items.AddRange(GetVariables(false));

				// Binary and Csv are both bulk modes, told apart by the Binary check box. Checking
				// a mode radio button also shows or hides the bulk group.
				switch(Mode){
					case SforceDestination.ModeTypes.Regular:
						rbRegular.Checked = true;
						break;
					case SforceDestination.ModeTypes.Binary:
					case SforceDestination.ModeTypes.Csv:
						rbBulk.Checked = true;
						cbBinary.Checked = Mode == SforceDestination.ModeTypes.Binary;
						switch(Concurrency){
							case SforceDestination.ConcurrencyTypes.Parallel:
								rbParallel.Checked = true;
								break;
							case SforceDestination.ConcurrencyTypes.Serial:
								rbSerial.Checked = true;
								break;
						}

						comboJobIdVariable.SelectedItem = JobIdVariable;
						break;
				}

				// For example, connection "SF1", action Upsert and object "Account" give
				// "SF1UpsertAccount".
				m_prevObjectMeta = Connection + Action.ToString() + Object;

				FireValidationChangedEvent();
				m_pageLoaded = true;
			}
			catch(Exception e){
				DisplayErrorMessage(e);
			}
		}

		private void SforceDestinationGeneralPage_VisibleChanged(object sender, EventArgs e)
		{
			// Saves only a page that finished loading, and then clears the flag so later hides do
			// not save again until the page is reloaded.
			if(!Visible && m_pageLoaded){
				SavePage();
				m_pageLoaded = false;
			}
		}

		private bool SforceDestinationGeneralPage_SavePageState(object sender, EventArgs args)
		{
			bool saved = true;
			using(WaitCursor wait = new WaitCursor()){
				try{
					Connection = comboConnection.Text;
					// The cast relies on the item order matching the enum values.
					Action = (SforceDestination.ActionTypes)comboAction.SelectedIndex;
					Object = comboObject.Text;
					BatchSize = (int)numBatchSize.Value;
					IgnoreNullValue = cbIgnoreNull.Checked;
					ExternalId = comboExternalId.Text;
					// In Regular mode, Concurrency and JobIdVariable keep their previous stored
					// values.
					if(rbRegular.Checked)
						Mode = SforceDestination.ModeTypes.Regular;
					else{
						Mode = cbBinary.Checked ? SforceDestination.ModeTypes.Binary : SforceDestination.ModeTypes.Csv;
						if(rbParallel.Checked)
							Concurrency = SforceDestination.ConcurrencyTypes.Parallel;
						else if(rbSerial.Checked)
							Concurrency = SforceDestination.ConcurrencyTypes.Serial;

						JobIdVariable = comboJobIdVariable.Text;
					}

					string curObjectMeta = Connection + Action.ToString() + Object;
					// Comparison ignores case, so "sf1UpsertAccount" against "SF1UpsertAccount"
					// does not rebuild. An empty object never triggers SetupMetadata.
					if(!string.IsNullOrEmpty(Object) && 
						!curObjectMeta.Equals(m_prevObjectMeta, StringComparison.OrdinalIgnoreCase)
					){
						m_prevObjectMeta = curObjectMeta;
						SetupMetadata();
					}
				}
				catch(Exception e){
					DisplayErrorMessage(e);
					// Reports failure to the caller of SavePageState.
					saved = false;
				}
			}
			return saved;
		}

		private void comboConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			string str = comboConnection.Text;
			// Skips the reload when the selection already matches the stored connection, as during
			// LoadData.
			if(str==Connection)
				return;

			// Stored before the object list is reloaded for the new connection.
			Connection = str;
			_LoadObjects();

			FireValidationChangedEvent();
		}

		private void comboAction_SelectedIndexChanged(object sender, EventArgs e)
		{
			SforceDestination.ActionTypes act = (SforceDestination.ActionTypes)comboAction.SelectedIndex;

			// Visibility is updated before the early return below, so it also applies when
			// LoadData selects the stored action.
			cbIgnoreNull.Visible = act != SforceDestination.ActionTypes.Delete;

			labelExternalId.Visible = comboExternalId.Visible = act == SforceDestination.ActionTypes.Upsert;

			if(act == Action)
				return;

			Action = act;
			_LoadObjects();

			FireValidationChangedEvent();
		}

		private void comboObject_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The external-id list belongs to the previous object, so it is emptied when the
			// object changes.
			if(comboObject.Text != Object){
				Object = comboObject.Text;

				comboExternalId.Items.Clear();
				comboExternalId.Text = string.Empty;
			}

			comboExternalId.Enabled = !string.IsNullOrEmpty(comboObject.Text);
			// Fields are fetched only for Upsert, with an object chosen, and when the list is
			// empty, so each object is queried once.
			if(comboExternalId.Visible && comboExternalId.Enabled && comboExternalId.Items.Count == 0){
				using(WaitCursor wait = new WaitCursor()){
					try{
						// Asks the component itself for its external fields, with no arguments.
						object[] externalIdsArray = (object[])InvokeComponentMethod("GetExternalFields", new object[0]);
						comboExternalId.Items.AddRange(externalIdsArray);
					}
					catch(Exception ex){
						DisplayErrorMessage(ex);
					}
				}	// WaitCursor
			}

			FireValidationChangedEvent();
		}

		private void btnNewConnection_Click(object sender, EventArgs e)
		{
			ConnectionManager cm = NewConnection("SFORCE");
			if(cm != null){
				_LoadConnections();
				// Selecting the new connection runs its change handler, which stores it and
				// reloads the objects.
				comboConnection.SelectedItem = cm.Name;
			}
		}

		private void _LoadConnections()
		{
			comboConnection.Items.Clear();
			comboConnection.Items.AddRange(GetConnections("SFORCE"));
		}

		private void _LoadObjects()
		{
			comboObject.Items.Clear();
			comboObject.Text = string.Empty;

			// No object is selected after the reload, so external-id selection stays off until one
			// is picked.
			comboExternalId.Enabled = false;

			ArrayList list = GetTables();
			// The ToArray(typeof(string)) call throws if any returned entry is not a string.
			comboObject.Items.AddRange((string[])list.ToArray(typeof (string)));

			// The object list stays disabled when the connection offers no objects.
			comboObject.Enabled = comboObject.Items.Count > 0;
		}

		private void rbMode_CheckedChanged(object sender, EventArgs e)
		{
			// Both mode radio buttons share this handler. The bulk options are shown only in bulk
			// mode.
			groupBulk.Visible = rbBulk.Checked;
		}

		private void comboExternalId_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Re-validates so the Upsert warning clears once an external id is chosen.
			FireValidationChangedEvent();
		}
	}
}
