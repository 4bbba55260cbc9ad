/*
 * A property page for the destination component's editor that ties its controls to named custom
 * properties through the Get/SetProperty accessors below. LoadData fills the connection and entity
 * lists and copies the stored properties into the controls. Hiding the page, or the SavePageState
 * event, writes the controls back. The selection handlers store connection, action and entity as
 * soon as they change, then reload the entity list. Metadata is rebuilt only when the joined
 * connection, action and entity text differs from m_prevEntityMeta.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Collections;
	using System.ComponentModel;
	using System.Data.SqlClient;
	using Microsoft.SqlServer.Dts.Design;
	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.DataWarehouse.Controls;
	using Microsoft.DataTransformationServices.Controls;
	using Microsoft.DataTransformationServices.DataFlowUI;
	using WelreRio.Intuit;

	[HelpContextAttribute("http://help.example/ssis/dynamics-crm-destination")]
	internal class CrmDestinationGeneralPage : BaseDataFlowComponentPage
	{
		/// <summary>
		/// Set last in LoadData and cleared after a save, so hiding the page saves only after a
		/// load that succeeded, and only once per load.
		/// </summary>
		private bool m_pageLoaded = false;
		private System.Windows.Forms.NumericUpDown numBatchSize;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ComboBox comboConnection;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnNewConnection;
		private System.Windows.Forms.ComboBox comboEntity;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox comboAction;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox cbIgnoreMissingId;
		private System.Windows.Forms.CheckBox cbIgnoreUnchanged;
		private System.Windows.Forms.CheckBox cbIgnoreNull;
		private System.Windows.Forms.Panel panelOptions;
		private System.Windows.Forms.GroupBox groupMulti;
		private System.Windows.Forms.RadioButton rbMultiFirst;
		private System.Windows.Forms.GroupBox groupMatch;
		private System.Windows.Forms.RadioButton rbMatchDuplicate;
		private System.Windows.Forms.RadioButton rbMatchAlternate;
		private System.Windows.Forms.RadioButton rbMatchPrimary;
		private CheckedComboBox comboAlternateKeys;
		private System.Windows.Forms.RadioButton rbMultiFail;
		private System.Windows.Forms.RadioButton rbMultiAll;
		private System.Windows.Forms.RadioButton rbMultiNone;
		/// <summary>
		/// Connection, action name and entity joined at load or at the last metadata setup; the
		/// save handler compares against it to decide whether to call SetupMetadata.
		/// </summary>
		private string m_prevEntityMeta = string.Empty;

		public CrmDestinationGeneralPage()
		{
			InitializeComponent();
			SavePageState += new SavePageStateEventHandler(CrmDestinationGeneralPage_SavePageState);
			VisibleChanged += new EventHandler(CrmDestinationGeneralPage_VisibleChanged);
		}

		/// <summary>
		/// Defaults to 1 when unset, which is also the minimum of numBatchSize (its maximum is
		/// 10000).
		/// </summary>
		private int BatchSize
		{
			get { return GetPropertyAsInt("BatchSize", 1); }
			set { SetProperty("BatchSize", value); }
		}
		/// <summary>
		/// Load selects the combo item by enum name, while save and validation cast SelectedIndex
		/// to the enum. The item order Create, Update, Delete, Upsert must therefore match both the
		/// names and the values.
		/// </summary>
		private CrmDestination.ActionTypes Action
		{
			get { return (CrmDestination.ActionTypes)GetPropertyAsInt("Action", (int)CrmDestination.ActionTypes.Create); }
			set { SetProperty("Action", value); }
		}
		private string Entity
		{
			get { return GetPropertyAsString("DestinationEntity"); }
			set { SetProperty("DestinationEntity", value); }
		}
		private bool IgnoreMissingId
		{
			get { return GetPropertyAsBool("IgnoreMissingIdentifier", false); }
			set { SetProperty("IgnoreMissingIdentifier", value); }
		}
		private WelreRio.Dynamics.Crm.UpsertMulti MultiMatch
		{
			get { return (WelreRio.Dynamics.Crm.UpsertMulti)GetPropertyAsInt("MultipleMatch", (int)WelreRio.Dynamics.Crm.UpsertMulti.First); }
			set { SetProperty("MultipleMatch", value); }
		}

		private bool IgnoreUnchanged
		{
			get { return GetPropertyAsBool("IgnoreUnchanged", false); }
			set { SetProperty("IgnoreUnchanged", value); }
		}
		/// <summary>
		/// Defaults to Duplicate, the same choice rbMatchDuplicate has checked in
		/// InitializeComponent.
		/// </summary>
		private WelreRio.Dynamics.Crm.UpsertMatch UpsertMatch
		{
			get { return (WelreRio.Dynamics.Crm.UpsertMatch)GetPropertyAsInt("UpsertMatch", (int)WelreRio.Dynamics.Crm.UpsertMatch.Duplicate); }
			set { SetProperty("UpsertMatch", value); }
		}
		/// <summary>
		/// Holds comboAlternateKeys.Text as is, with the values joined by that control's ",\n"
		/// separator.
		/// </summary>
		private string UpsertKeys
		{
			get { return GetPropertyAsString("UpsertAlternateKeys"); }
			set { SetProperty("UpsertAlternateKeys", value); }
		}
		private bool IgnoreNullValue
		{
			get { return GetPropertyAsBool("IgnoreNullValue", false); }
			set { SetProperty("IgnoreNullValue", value); }
		}

		/// <summary>
		/// The match and multi-match groups start hidden, and the entity and alternate-key combos
		/// start disabled; the action, entity and match handlers show or enable them.
		/// </summary>
		private void InitializeComponent()
		{
			this.numBatchSize = new System.Windows.Forms.NumericUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.comboConnection = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnNewConnection = new System.Windows.Forms.Button();
			this.comboEntity = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.comboAction = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.cbIgnoreMissingId = new System.Windows.Forms.CheckBox();
			this.cbIgnoreUnchanged = new System.Windows.Forms.CheckBox();
			this.cbIgnoreNull = new System.Windows.Forms.CheckBox();
			this.panelOptions = new System.Windows.Forms.Panel();
			this.groupMulti = new System.Windows.Forms.GroupBox();
			this.rbMultiFail = new System.Windows.Forms.RadioButton();
			this.rbMultiAll = new System.Windows.Forms.RadioButton();
			this.rbMultiNone = new System.Windows.Forms.RadioButton();
			this.rbMultiFirst = new System.Windows.Forms.RadioButton();
			this.groupMatch = new System.Windows.Forms.GroupBox();
			this.comboAlternateKeys = new CheckedComboBox();
			this.rbMatchAlternate = new System.Windows.Forms.RadioButton();
			this.rbMatchPrimary = new System.Windows.Forms.RadioButton();
			this.rbMatchDuplicate = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.numBatchSize)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.panelOptions.SuspendLayout();
			this.groupMulti.SuspendLayout();
			this.groupMatch.SuspendLayout();
			this.SuspendLayout();
			// 
			// numBatchSize
			// 
			this.numBatchSize.Location = new System.Drawing.Point(55, 93);
			this.numBatchSize.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
			this.numBatchSize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numBatchSize.Name = "numBatchSize";
			this.numBatchSize.Size = new System.Drawing.Size(55, 21);
			this.numBatchSize.TabIndex = 16;
			this.numBatchSize.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(0, 95);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(59, 13);
			this.label5.TabIndex = 15;
			this.label5.Text = "Batch size:";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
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
			this.comboConnection.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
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
			this.btnNewConnection.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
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
			// comboEntity
			// 
			this.comboEntity.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.comboEntity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboEntity.Enabled = false;
			this.comboEntity.FormattingEnabled = true;
			this.comboEntity.Location = new System.Drawing.Point(195, 51);
			this.comboEntity.Name = "comboEntity";
			this.comboEntity.Size = new System.Drawing.Size(175, 21);
			this.comboEntity.TabIndex = 11;
			this.comboEntity.SelectedIndexChanged += new System.EventHandler(this.comboEntity_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(160, 54);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(39, 13);
			this.label2.TabIndex = 10;
			this.label2.Text = "Entity:";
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
			// label4
			// 
			this.label4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label4.Location = new System.Drawing.Point(0, 85);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(370, 2);
			this.label4.TabIndex = 12;
			// 
			// cbIgnoreMissingId
			// 
			this.cbIgnoreMissingId.AutoSize = true;
			this.cbIgnoreMissingId.Location = new System.Drawing.Point(0, 0);
			this.cbIgnoreMissingId.Name = "cbIgnoreMissingId";
			this.cbIgnoreMissingId.Size = new System.Drawing.Size(147, 17);
			this.cbIgnoreMissingId.TabIndex = 18;
			this.cbIgnoreMissingId.Text = "Ignore Missing Identifiers";
			this.cbIgnoreMissingId.UseVisualStyleBackColor = true;
			// 
			// cbIgnoreUnchanged
			// 
			this.cbIgnoreUnchanged.AutoSize = true;
			this.cbIgnoreUnchanged.Location = new System.Drawing.Point(0, 36);
			this.cbIgnoreUnchanged.Name = "cbIgnoreUnchanged";
			this.cbIgnoreUnchanged.Size = new System.Drawing.Size(115, 17);
			this.cbIgnoreUnchanged.TabIndex = 20;
			this.cbIgnoreUnchanged.Text = "Ignore Unchanged";
			this.cbIgnoreUnchanged.UseVisualStyleBackColor = true;
			// 
			// cbIgnoreNull
			// 
			this.cbIgnoreNull.AutoSize = true;
			this.cbIgnoreNull.Location = new System.Drawing.Point(0, 18);
			this.cbIgnoreNull.Name = "cbIgnoreNull";
			this.cbIgnoreNull.Size = new System.Drawing.Size(114, 17);
			this.cbIgnoreNull.TabIndex = 19;
			this.cbIgnoreNull.Text = "Ignore NULL value";
			this.cbIgnoreNull.UseVisualStyleBackColor = true;
			// 
			// panelOptions
			// 
			this.panelOptions.Controls.Add(this.cbIgnoreMissingId);
			this.panelOptions.Controls.Add(this.cbIgnoreNull);
			this.panelOptions.Controls.Add(this.cbIgnoreUnchanged);
			this.panelOptions.Location = new System.Drawing.Point(0, 118);
			this.panelOptions.Name = "panelOptions";
			this.panelOptions.Size = new System.Drawing.Size(370, 51);
			this.panelOptions.TabIndex = 17;
			// 
			// groupMulti
			// 
			this.groupMulti.Controls.Add(this.rbMultiFail);
			this.groupMulti.Controls.Add(this.rbMultiAll);
			this.groupMulti.Controls.Add(this.rbMultiNone);
			this.groupMulti.Controls.Add(this.rbMultiFirst);
			this.groupMulti.Location = new System.Drawing.Point(0, 232);
			this.groupMulti.Name = "groupMulti";
			this.groupMulti.Size = new System.Drawing.Size(220, 45);
			this.groupMulti.TabIndex = 30;
			this.groupMulti.TabStop = false;
			this.groupMulti.Text = " Upsert Multiple Match Update ";
			this.groupMulti.Visible = false;
			// 
			// rbMultiFail
			// 
			this.rbMultiFail.AutoSize = true;
			this.rbMultiFail.Location = new System.Drawing.Point(175, 18);
			this.rbMultiFail.Name = "rbMultiFail";
			this.rbMultiFail.Size = new System.Drawing.Size(41, 17);
			this.rbMultiFail.TabIndex = 34;
			this.rbMultiFail.Text = "Fail";
			this.rbMultiFail.UseVisualStyleBackColor = true;
			// 
			// rbMultiAll
			// 
			this.rbMultiAll.AutoSize = true;
			this.rbMultiAll.Location = new System.Drawing.Point(130, 18);
			this.rbMultiAll.Name = "rbMultiAll";
			this.rbMultiAll.Size = new System.Drawing.Size(36, 17);
			this.rbMultiAll.TabIndex = 33;
			this.rbMultiAll.Text = "All";
			this.rbMultiAll.UseVisualStyleBackColor = true;
			// 
			// rbMultiNone
			// 
			this.rbMultiNone.AutoSize = true;
			this.rbMultiNone.Location = new System.Drawing.Point(70, 18);
			this.rbMultiNone.Name = "rbMultiNone";
			this.rbMultiNone.Size = new System.Drawing.Size(50, 17);
			this.rbMultiNone.TabIndex = 32;
			this.rbMultiNone.Text = "None";
			this.rbMultiNone.UseVisualStyleBackColor = true;
			// 
			// rbMultiFirst
			// 
			this.rbMultiFirst.AutoSize = true;
			this.rbMultiFirst.Checked = true;
			this.rbMultiFirst.Location = new System.Drawing.Point(10, 18);
			this.rbMultiFirst.Name = "rbMultiFirst";
			this.rbMultiFirst.Size = new System.Drawing.Size(46, 17);
			this.rbMultiFirst.TabIndex = 31;
			this.rbMultiFirst.TabStop = true;
			this.rbMultiFirst.Text = "First";
			this.rbMultiFirst.UseVisualStyleBackColor = true;
			// 
			// groupMatch
			// 
			this.groupMatch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.groupMatch.Controls.Add(this.comboAlternateKeys);
			this.groupMatch.Controls.Add(this.rbMatchAlternate);
			this.groupMatch.Controls.Add(this.rbMatchPrimary);
			this.groupMatch.Controls.Add(this.rbMatchDuplicate);
			this.groupMatch.Location = new System.Drawing.Point(0, 179);
			this.groupMatch.Name = "groupMatch";
			this.groupMatch.Size = new System.Drawing.Size(370, 45);
			this.groupMatch.TabIndex = 18;
			this.groupMatch.TabStop = false;
			this.groupMatch.Text = "Upsert Match Criteria";
			this.groupMatch.Visible = false;
			// 
			// comboAlternateKeys
			// 
			this.comboAlternateKeys.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.comboAlternateKeys.CheckOnClick = true;
			this.comboAlternateKeys.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.comboAlternateKeys.DropDownHeight = 1;
			this.comboAlternateKeys.Enabled = false;
			this.comboAlternateKeys.FormattingEnabled = true;
			this.comboAlternateKeys.IntegralHeight = false;
			this.comboAlternateKeys.Location = new System.Drawing.Point(265, 16);
			this.comboAlternateKeys.Name = "comboAlternateKeys";
			this.comboAlternateKeys.Size = new System.Drawing.Size(96, 22);
			this.comboAlternateKeys.TabIndex = 22;
			this.comboAlternateKeys.ValueSeparator = ",\n";
			this.comboAlternateKeys.DropDownClosed += new System.EventHandler(this.comboAlternateKeys_DropDownClosed);
			// 
			// rbMatchAlternate
			// 
			this.rbMatchAlternate.AutoSize = true;
			this.rbMatchAlternate.Location = new System.Drawing.Point(175, 18);
			this.rbMatchAlternate.Name = "rbMatchAlternate";
			this.rbMatchAlternate.Size = new System.Drawing.Size(100, 17);
			this.rbMatchAlternate.TabIndex = 21;
			this.rbMatchAlternate.Text = "Alternate Keys:";
			this.rbMatchAlternate.UseVisualStyleBackColor = true;
			this.rbMatchAlternate.CheckedChanged += new System.EventHandler(this.rbMatch_CheckedChanged);
			// 
			// rbMatchPrimary
			// 
			this.rbMatchPrimary.AutoSize = true;
			this.rbMatchPrimary.Location = new System.Drawing.Point(100, 18);
			this.rbMatchPrimary.Name = "rbMatchPrimary";
			this.rbMatchPrimary.Size = new System.Drawing.Size(82, 17);
			this.rbMatchPrimary.TabIndex = 20;
			this.rbMatchPrimary.Text = "Primary Key";
			this.rbMatchPrimary.UseVisualStyleBackColor = true;
			this.rbMatchPrimary.CheckedChanged += new System.EventHandler(this.rbMatch_CheckedChanged);
			// 
			// rbMatchDuplicate
			// 
			this.rbMatchDuplicate.AutoSize = true;
			this.rbMatchDuplicate.Checked = true;
			this.rbMatchDuplicate.Location = new System.Drawing.Point(10, 18);
			this.rbMatchDuplicate.Name = "rbMatchDuplicate";
			this.rbMatchDuplicate.Size = new System.Drawing.Size(98, 17);
			this.rbMatchDuplicate.TabIndex = 19;
			this.rbMatchDuplicate.TabStop = true;
			this.rbMatchDuplicate.Text = "Duplicate Rules";
			this.rbMatchDuplicate.UseVisualStyleBackColor = true;
			this.rbMatchDuplicate.CheckedChanged += new System.EventHandler(this.rbMatch_CheckedChanged);
			// 
			// CrmDestinationGeneralPage
			// 
			this.Controls.Add(this.groupMatch);
			this.Controls.Add(this.groupMulti);
			this.Controls.Add(this.panelOptions);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.comboEntity);
			this.Controls.Add(this.comboAction);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.numBatchSize);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.label2);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "CrmDestinationGeneralPage";
			this.Size = new System.Drawing.Size(370, 278);
			((System.ComponentModel.ISupportInitialize)(this.numBatchSize)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.panelOptions.ResumeLayout(false);
			this.panelOptions.PerformLayout();
			this.groupMulti.ResumeLayout(false);
			this.groupMulti.PerformLayout();
			this.groupMatch.ResumeLayout(false);
			this.groupMatch.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Reports only the first problem found. An empty connection or entity is an error, but
		/// Upsert by alternate keys with none chosen is just a warning.
		/// </summary>
		protected override PageValidationStatus ValidatePageInternal(out string msg)
		{
			PageValidationStatus status = PageValidationStatus.NoStatus;
			// No status
			msg = string.Empty;

			if (string.IsNullOrEmpty(comboConnection.Text))
			{
				msg = Res.Common.InvalidConnection;
				status = PageValidationStatus.Error;
			}
			else if (string.IsNullOrEmpty(comboEntity.Text))
			{
				msg = Res.CrmDestination.EntityNotSpecified;
				status = PageValidationStatus.Error;
			}
			else if (comboAction.SelectedIndex == (int)CrmDestination.ActionTypes.Upsert && rbMatchAlternate.Checked && string.IsNullOrEmpty(comboAlternateKeys.Text))
			{
				msg = Res.CrmDestination.NoAlternateKeys;
				status = PageValidationStatus.Warning;
			}

			return status;
		}

		protected override void LoadData()
		{
			try
			{
				_LoadConnections();

				// Fires comboConnection_SelectedIndexChanged, which returns at once because the
				// text equals the stored Connection.
				comboConnection.SelectedItem = Connection;
				// The handler this fires sets group visibility for the stored action, then returns
				// before reloading entities since the action is unchanged.
				comboAction.SelectedItem = Action.ToString();

				_LoadEntities();

				// Must follow _LoadEntities, which clears the list and text. The handler this
				// fires keeps the alternate keys because the text equals Entity.
				comboEntity.SelectedItem = Entity;
				numBatchSize.Value = BatchSize;
				cbIgnoreMissingId.Checked = IgnoreMissingId;
				cbIgnoreNull.Checked = IgnoreNullValue;
				cbIgnoreUnchanged.Checked = IgnoreUnchanged;
				// Upsert settings are read only for a stored Upsert action; otherwise the radio
				// buttons keep their designer defaults.
				if (Action == CrmDestination.ActionTypes.Upsert)
				{
					switch (UpsertMatch)
					{
						case WelreRio.Dynamics.Crm.UpsertMatch.Duplicate: rbMatchDuplicate.Checked = true; break;
						case WelreRio.Dynamics.Crm.UpsertMatch.Primary: rbMatchPrimary.Checked = true; break;
						case WelreRio.Dynamics.Crm.UpsertMatch.Alternate:
							// Checking this fires rbMatch_CheckedChanged, which loads the key list
							// for the entity selected above before the saved text is applied.
							rbMatchAlternate.Checked = true;
							comboAlternateKeys.Text = UpsertKeys;
							break;
					}
					switch (MultiMatch)
					{
						case WelreRio.Dynamics.Crm.UpsertMulti.First: rbMultiFirst.Checked = true; break;
						case WelreRio.Dynamics.Crm.UpsertMulti.None: rbMultiNone.Checked = true; break;
						case WelreRio.Dynamics.Crm.UpsertMulti.All: rbMultiAll.Checked = true; break;
						case WelreRio.Dynamics.Crm.UpsertMulti.Fail: rbMultiFail.Checked = true; break;
					}
				}

				// Baseline for the save handler, so saving without changes does not rebuild
				// metadata.
				m_prevEntityMeta = Connection + Action.ToString() + Entity;

				FireValidationChangedEvent();

				// Set it as last
				m_pageLoaded = true;
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		private void CrmDestinationGeneralPage_VisibleChanged(object sender, EventArgs e)
		{
			if (!Visible && m_pageLoaded)
			{
				SavePage();

				m_pageLoaded = false;
			}
		}

		/// <summary>
		/// Copies every control into its property. On any exception it shows the message and
		/// returns false; the wait cursor is disposed in every case.
		/// </summary>
		private bool CrmDestinationGeneralPage_SavePageState(object sender, EventArgs args)
		{
			bool success = true;

			WaitCursor wc = new WaitCursor();
			try
			{
				Connection = comboConnection.Text;
				Action = (CrmDestination.ActionTypes)comboAction.SelectedIndex;
				Entity = comboEntity.Text;
				BatchSize = (int)numBatchSize.Value;
				IgnoreMissingId = cbIgnoreMissingId.Checked;
				IgnoreNullValue = cbIgnoreNull.Checked;
				IgnoreUnchanged = cbIgnoreUnchanged.Checked;
				// For other actions the stored upsert settings are left as they were, and
				// UpsertKeys is written only in alternate-key mode.
				if (Action == CrmDestination.ActionTypes.Upsert)
				{
					if (rbMatchDuplicate.Checked) UpsertMatch = WelreRio.Dynamics.Crm.UpsertMatch.Duplicate;
					else if (rbMatchPrimary.Checked) UpsertMatch = WelreRio.Dynamics.Crm.UpsertMatch.Primary;
					else if (rbMatchAlternate.Checked)
					{
						UpsertMatch = WelreRio.Dynamics.Crm.UpsertMatch.Alternate;
						UpsertKeys = comboAlternateKeys.Text;
					}
					if (rbMultiFirst.Checked) MultiMatch = WelreRio.Dynamics.Crm.UpsertMulti.First;
					else if (rbMultiNone.Checked) MultiMatch = WelreRio.Dynamics.Crm.UpsertMulti.None;
					else if (rbMultiAll.Checked) MultiMatch = WelreRio.Dynamics.Crm.UpsertMulti.All;
					else if (rbMultiFail.Checked) MultiMatch = WelreRio.Dynamics.Crm.UpsertMulti.Fail;
				}

				// For example, connection "Crm1", Upsert and entity "account" give
				// "Crm1Upsertaccount". A case-only change of that text, or an empty entity, skips
				// SetupMetadata.
				string newEntityMeta = Connection + Action.ToString() + Entity;
				if (!string.IsNullOrEmpty(Entity) && !newEntityMeta.Equals(m_prevEntityMeta, StringComparison.OrdinalIgnoreCase))
				{
					m_prevEntityMeta = newEntityMeta;

					// Create metadata for the new choice
					SetupMetadata();
				}
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
				success = false;
			}
			finally
			{
				wc.Dispose();
			}

			return success;
		}

		private void comboConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			string conn = comboConnection.Text;
			// Returning on no change keeps the entity list and selection intact, as during
			// LoadData.
			if (conn == Connection) return;

			// Stored before _LoadEntities so the entity list is requested after the new connection
			// is in place.
			Connection = conn;

			_LoadEntities();

			FireValidationChangedEvent();
		}

		private void comboAction_SelectedIndexChanged(object sender, EventArgs e)
		{
			CrmDestination.ActionTypes action = (CrmDestination.ActionTypes)comboAction.SelectedIndex;
			// The visibility rules run before the early return, so they also apply during
			// LoadData. Delete hides the options, Ignore Unchanged is shown for Update and Upsert
			// only, and both match groups appear for Upsert only.
			panelOptions.Visible = action != CrmDestination.ActionTypes.Delete;
			cbIgnoreUnchanged.Visible = action == CrmDestination.ActionTypes.Update || action == CrmDestination.ActionTypes.Upsert;
			groupMatch.Visible = groupMulti.Visible = (action == CrmDestination.ActionTypes.Upsert);
			if (action == Action) return;

			Action = action;

			_LoadEntities();

			FireValidationChangedEvent();
		}

		private void comboEntity_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A new entity clears the alternate keys so rbMatch_CheckedChanged fetches them again
			// for that entity.
			if (comboEntity.Text != Entity)
			{
				Entity = comboEntity.Text;
				comboAlternateKeys.Items.Clear();
				comboAlternateKeys.Text = string.Empty;
			}
			rbMatch_CheckedChanged(sender, e);
			
			FireValidationChangedEvent();
		}

		private void btnNewConnection_Click(object sender, EventArgs e)
		{
			// When a connection is returned, the list is reloaded and it is selected, which fires
			// the connection handler and reloads the entities.
			ConnectionManager cm = NewConnection("DYNAMICS-CRM");
			if (cm != null)
			{
				_LoadConnections();
				comboConnection.SelectedItem = cm.Name;
			}
		}

		private void _LoadConnections()
		{
			comboConnection.Items.Clear();
			comboConnection.Items.AddRange(GetConnections("DYNAMICS-CRM"));
		}

		/// <summary>
		/// Clearing drops the current entity, so callers reselect it afterwards. The combo stays
		/// disabled while GetTables returns nothing.
		/// </summary>
		private void _LoadEntities()
		{
			comboEntity.Items.Clear();
			comboEntity.Text = string.Empty;

			ArrayList list = GetTables();
			comboEntity.Items.AddRange((string[])list.ToArray(typeof(string)));

			comboEntity.Enabled = comboEntity.Items.Count > 0;
		}

		private void rbMatch_CheckedChanged(object sender, EventArgs e)
		{
			// The key combo is enabled only with an entity chosen and alternate-key matching on.
			// Keys are fetched from the component's GetKeys only while the list is empty. After a
			// failure the list stays empty, so the next call tries again.
			comboAlternateKeys.Enabled = (!string.IsNullOrEmpty(comboEntity.Text) && rbMatchAlternate.Checked);
			if (comboAlternateKeys.Enabled && comboAlternateKeys.Items.Count == 0)
			{
				WaitCursor wc = new WaitCursor();
				try
				{
					// Get the alternate keys of the selected entity from the component
					object[] keys = (object[])InvokeComponentMethod("GetKeys", new object[0]);
					comboAlternateKeys.Items.AddRange(keys);
				}
				catch (Exception ex)
				{
					DisplayErrorMessage(ex);
				}
				finally
				{
					wc.Dispose();
				}
			}

			FireValidationChangedEvent();
		}

		private void comboAlternateKeys_DropDownClosed(object sender, EventArgs e)
		{
			// Revalidates after keys are picked, so the missing-keys warning appears or clears.
			FireValidationChangedEvent();
		}

	}
}
