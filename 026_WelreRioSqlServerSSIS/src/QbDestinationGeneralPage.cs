/*
 * Provides the designer page where the destination's connection, action, object and batch size are
 * chosen. LoadData fills the controls from the stored component properties. Changing the
 * connection or action combo writes that property at once and reloads the object list. Hiding the
 * page saves all four values, and metadata is rebuilt only when the connection, action and object
 * differ from the last remembered combination.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContextAttribute("http://www.vendor.example/ssis/quickbooks-destination")]
	class QbDestinationGeneralPage : BaseDataFlowComponentPage
	{
		private Label label5;
		private ComboBox comboConnection;
		private Label label1;
		private Button btnNewConnection;
		private ComboBox comboAction;
		private ComboBox comboObject;
		private Label label2;
		private Label label3;
		private TextBox textBatchSize;
		/// <summary>
		/// Holds the connection, action and object last loaded or saved, joined into one string, so
		/// a save can tell whether any of them changed.
		/// </summary>
		string m_prevObjectMeta = string.Empty;

		public QbDestinationGeneralPage()
		{
			InitializeComponent();

			base.SavePageState += new SavePageStateEventHandler(QbDestinationGeneralPage_SavePageState);
		}

		QbDestination.ActionTypes Action
		{
			get { return (QbDestination.ActionTypes)this.GetPropertyAsInt("Action", 0); }
			set { this.SetProperty("Action", (int)value); }
		}

		string Object
		{
			get { return this.GetPropertyAsString("DestinationObject"); }
			set { this.SetProperty("DestinationObject", value); }
		}

		int BatchSize
		{
			get { return this.GetPropertyAsInt("BatchSize", 200); }
			set { this.SetProperty("BatchSize", value); }
		}

		void InitializeComponent()
		{
			this.label5 = new System.Windows.Forms.Label();
			this.comboObject = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.comboConnection = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnNewConnection = new System.Windows.Forms.Button();
			this.comboAction = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBatchSize = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(24, 30);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(41, 13);
			this.label5.TabIndex = 4;
			this.label5.Text = "Action:";
			// 
			// comboObject
			// 
			this.comboObject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboObject.Enabled = false;
			this.comboObject.FormattingEnabled = true;
			this.comboObject.Location = new System.Drawing.Point(60, 55);
			this.comboObject.Name = "comboObject";
			this.comboObject.Size = new System.Drawing.Size(160, 21);
			this.comboObject.TabIndex = 7;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(22, 58);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(43, 13);
			this.label2.TabIndex = 6;
			this.label2.Text = "Object:";
			// 
			// comboConnection
			// 
			this.comboConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboConnection.FormattingEnabled = true;
			this.comboConnection.Location = new System.Drawing.Point(60, 0);
			this.comboConnection.Name = "comboConnection";
			this.comboConnection.Size = new System.Drawing.Size(203, 21);
			this.comboConnection.TabIndex = 2;
			this.comboConnection.SelectedIndexChanged += new System.EventHandler(this.comboConnection_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(0, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(65, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Connection:";
			// 
			// btnNewConnection
			// 
			this.btnNewConnection.Location = new System.Drawing.Point(269, 0);
			this.btnNewConnection.Name = "btnNewConnection";
			this.btnNewConnection.Size = new System.Drawing.Size(60, 16);
			this.btnNewConnection.TabIndex = 3;
			this.btnNewConnection.Text = "New...";
			this.btnNewConnection.UseVisualStyleBackColor = true;
			this.btnNewConnection.Click += new System.EventHandler(this.btnNewConnection_Click);
			// 
			// comboAction
			// 
			this.comboAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboAction.FormattingEnabled = true;
			this.comboAction.Items.AddRange(new object[] {
            "Create",
            "Update",
            "Delete",
            "Void"});
			this.comboAction.Location = new System.Drawing.Point(60, 27);
			this.comboAction.Name = "comboAction";
			this.comboAction.Size = new System.Drawing.Size(100, 21);
			this.comboAction.TabIndex = 5;
			this.comboAction.SelectedIndexChanged += new System.EventHandler(this.comboAction_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 85);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(59, 13);
			this.label3.TabIndex = 8;
			this.label3.Text = "Batch size:";
			// 
			// textBatchSize
			// 
			this.textBatchSize.Location = new System.Drawing.Point(60, 82);
			this.textBatchSize.Name = "textBatchSize";
			this.textBatchSize.Size = new System.Drawing.Size(90, 21);
			this.textBatchSize.TabIndex = 9;
			// 
			// QbDestinationGeneralPage
			// 
			this.Controls.Add(this.textBatchSize);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.comboObject);
			this.Controls.Add(this.comboAction);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.comboConnection);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnNewConnection);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "QbDestinationGeneralPage";
			this.Size = new System.Drawing.Size(348, 278);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		protected override void LoadData()
		{
			try
			{
				this._LoadConnections();
				// Setting the selection fires comboConnection_SelectedIndexChanged, which returns
				// early because the text already equals the stored Connection.
				this.comboConnection.SelectedItem = Connection;
				// The action is selected by name here, but saving reads it by index, so the enum
				// names and their order must both match the combo items.
				this.comboAction.SelectedItem = Action.ToString();
				this._LoadObjects();
				this.comboObject.SelectedItem = Object;
				this.textBatchSize.Text = BatchSize.ToString();

				m_prevObjectMeta = Connection + Action.ToString() + Object;

				FireValidationChangedEvent();
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		protected override bool DoHidePage()
		{
			this.Visible = false;
			return SavePage();
		}

		bool QbDestinationGeneralPage_SavePageState(object sender, EventArgs args)
		{
			bool success = true;

			using (WaitCursor wait = new WaitCursor())
			{
				try
				{
					Connection = this.comboConnection.Text;
					Action = (QbDestination.ActionTypes)this.comboAction.SelectedIndex;
					Object = this.comboObject.Text;
					// Convert.ToInt32 throws on non-numeric text; the catch reports it and returns
					// false, with the earlier properties already written.
					BatchSize = Convert.ToInt32(this.textBatchSize.Text);

					string objectMeta = Connection + Action.ToString() + Object;

					// For example, switching the action from Create to Update turns "c1CreateX"
					// into "c1UpdateX", so SetupMetadata runs.
					if (!string.IsNullOrEmpty(Connection) && objectMeta != m_prevObjectMeta)
					{
						// This is updated before SetupMetadata, so if the rebuild throws, the next
						// save with unchanged values does not retry it.
						m_prevObjectMeta = objectMeta;
						this.SetupMetadata();
					}
				}
				catch (Exception ex)
				{
					success = false;
					DisplayErrorMessage(ex);
				}
			}

			return success;
		}

		void comboConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			string newConnection = comboConnection.Text;
			if (newConnection == Connection)
				return;

			// The property is written before any save, and the reload clears the chosen object.
			Connection = newConnection;

			this._LoadObjects();
		}

		void btnNewConnection_Click(object sender, EventArgs e)
		{
			ConnectionManager cm = NewConnection("QUICKBOOKS");
			// A null result means no connection was created; otherwise the list is refilled and
			// the new one selected, which fires the connection change handler.
			if (cm != null)
			{
				this._LoadConnections();
				this.comboConnection.SelectedItem = cm.Name;
			}
		}

		void comboAction_SelectedIndexChanged(object sender, EventArgs e)
		{
			QbDestination.ActionTypes actionType = (QbDestination.ActionTypes)comboAction.SelectedIndex;

			if (actionType == Action)
				return;

			Action = actionType;

			this._LoadObjects();
		}

		void _LoadConnections()
		{
			this.comboConnection.Items.Clear();
			this.comboConnection.Items.AddRange(GetConnections("QUICKBOOKS"));
		}

		void _LoadObjects()
		{
			this.comboObject.Items.Clear();
			this.comboObject.Text = string.Empty;

			System.Collections.ArrayList tables = GetTables();

			this.comboObject.Items.AddRange((string[])tables.ToArray(typeof(string)));

			// The combo is disabled when the list is empty, so no object can be picked.
			comboObject.Enabled = comboObject.Items.Count > 0;
		}
	}
}
