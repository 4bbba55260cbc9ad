/*
 * Designer page where the user picks a NetSuite connection, an action, a destination record and a
 * batch size, all kept as component properties. LoadData fills the controls from the stored values
 * and takes a snapshot of connection, action and record. Changing the connection or action writes
 * that property at once and reloads the record list. When the page is hidden after a successful
 * load, SavePage is called; the SavePageState handler writes every field back and calls
 * SetupMetadata only when the connection-action-record combination differs from the snapshot.
 */
#region Namespaces

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;

#endregion

namespace WelreRio.SqlServer.SSIS
{
    [HelpContextAttribute("http://help.example/ssis/netsuite-destination")]
    internal class NetSuiteDestinationGeneralPage : BaseDataFlowComponentPage
    {
        /// <summary>
        /// Set only after LoadData succeeds and cleared after the save triggered by hiding, so a
        /// page that failed to load or was already saved is not saved again on hide.
        /// </summary>
        bool m_pageLoaded = false;
        /// <summary>
        /// Connection, action name and record joined into one string, taken at load time or at the
        /// last metadata rebuild; save compares against it to decide whether to rebuild.
        /// </summary>
        string m_prevObjectMeta = string.Empty;
        #region Windows Form Designer generated code
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox comboConnection;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnNewConnection;
        private System.Windows.Forms.ComboBox comboAction;
        private System.Windows.Forms.ComboBox comboRecord;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBatchSize;
        #endregion
        public NetSuiteDestinationGeneralPage()
        {
            InitializeComponent();

            this.SavePageState += new SavePageStateEventHandler(NetSuiteDestinationGeneralPage_SavePageState);
            this.VisibleChanged += new EventHandler(NetSuiteDestinationGeneralPage_VisibleChanged);
        }

        #region Properties

        private NetSuiteDestination.ActionTypes Action
        {
            // Stored as the enum's integer value, with Create passed as the default.
            get { return (NetSuiteDestination.ActionTypes)GetPropertyAsInt("Action", (int)NetSuiteDestination.ActionTypes.Create); }
            set { SetProperty("Action", (int)value); }
        }

        private string Record
        {
            get { return GetPropertyAsString("DestinationRecord"); }
            set { SetProperty("DestinationRecord", value); }
        }

        private int BatchSize
        {
            // 200 is passed as the default batch size.
            get { return GetPropertyAsInt("BatchSize", 200); }
            set { SetProperty("BatchSize", value); }
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label5 = new System.Windows.Forms.Label();
            this.comboRecord = new System.Windows.Forms.ComboBox();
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
            // comboRecord
            // 
            this.comboRecord.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboRecord.Enabled = false;
            this.comboRecord.FormattingEnabled = true;
            this.comboRecord.Location = new System.Drawing.Point(60, 55);
            this.comboRecord.Name = "comboRecord";
            this.comboRecord.Size = new System.Drawing.Size(160, 21);
            this.comboRecord.TabIndex = 7;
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
            "Upsert"});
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
            // NetSuiteDestinationGeneralPage
            // 
            this.Controls.Add(this.textBatchSize);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboRecord);
            this.Controls.Add(this.comboAction);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboConnection);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnNewConnection);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "NetSuiteDestinationGeneralPage";
            this.Size = new System.Drawing.Size(348, 278);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Overrides

        protected override void LoadData()
        {
            try
            {
                _LoadConnections();
                // Setting the selection raises SelectedIndexChanged, but the handler sees the
                // value already equal to Connection and returns, so records are loaded only once,
                // below.
                comboConnection.SelectedItem = Connection;

                // Selected here by enum name, while saving and the change handler cast the list
                // position, so the item order must follow the enum's numbering.
                comboAction.SelectedItem = Action.ToString();

                _LoadRecords();
                comboRecord.SelectedItem = Record;

                textBatchSize.Text = BatchSize.ToString();

                // Baseline: a later save that leaves connection, action and record unchanged skips
                // SetupMetadata.
                m_prevObjectMeta = Connection + Action.ToString() + Record;

                FireValidationChangedEvent();

                m_pageLoaded = true;
            }
            catch (Exception e)
            {
                // On failure m_pageLoaded stays false, so hiding the page does not save
                // half-loaded values.
                DisplayErrorMessage(e);
            }
        }

        private void NetSuiteDestinationGeneralPage_VisibleChanged(object sender, EventArgs e)
        {
            // Saves only on hiding, and only once per load, because the flag is cleared straight
            // after.
            if (!Visible && m_pageLoaded)
            {
                SavePage();

                m_pageLoaded = false;
            }
        }

        bool NetSuiteDestinationGeneralPage_SavePageState(object sender, EventArgs args)
        {
            bool savedOK = true;
            WaitCursor cursor = new WaitCursor();
            try
            {
                Connection    = comboConnection.Text;
                Action        = (NetSuiteDestination.ActionTypes)comboAction.SelectedIndex;
                Record        = comboRecord.Text;
                // Empty or non-numeric text makes Convert.ToInt32 throw FormatException; the catch
                // reports it and returns false, while properties assigned above keep their new
                // values.
                BatchSize     = Convert.ToInt32(textBatchSize.Text);

                string objectMeta = Connection + Action.ToString() + Record;

                // Example: Conn1, Create and customer give Conn1Createcustomer; switching to
                // Update changes the string and triggers a rebuild, while an empty connection
                // never does.
                if (!string.IsNullOrEmpty(Connection) && objectMeta != m_prevObjectMeta)
                {
                    m_prevObjectMeta = objectMeta;
                    SetupMetadata();
                }
            }
            catch (Exception e)
            {
                savedOK = false;
                DisplayErrorMessage(e);
            }
            finally
            {
                cursor.Dispose();
            }

            return savedOK;
        }

        #region

        private void comboConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string connection = comboConnection.Text;

            // Returns early when the value is unchanged, such as when LoadData sets the selection,
            // so the record list and its selection are not reset.
            if (connection == Connection)
                return;

            Connection = connection;

            // The record list depends on the connection, so it is rebuilt and any chosen record is
            // cleared.
            _LoadRecords();
        }

        private void btnNewConnection_Click(object sender, EventArgs e)
        {
            ConnectionManager connMngr = NewConnection("NETSUITE");
            if (connMngr != null)
            {
                _LoadConnections();
                // Selecting the new manager raises the change handler, which stores it as
                // Connection and reloads records.
                comboConnection.SelectedItem = connMngr.Name;
            }
        }

        private void comboAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            NetSuiteDestination.ActionTypes action = (NetSuiteDestination.ActionTypes)comboAction.SelectedIndex;

            if (action == Action)
                return;

            Action = action;

            _LoadRecords();

        }

        #endregion

        #region Private

        private void _LoadConnections()
        {
            comboConnection.Items.Clear();
            comboConnection.Items.AddRange(GetConnections("NETSUITE"));
        }

        private void _LoadRecords()
        {
            // Reset records.
            comboRecord.Items.Clear();
            // Clearing the text drops the previous record choice, so after a connection or action
            // change the user must pick again.
            comboRecord.Text = string.Empty;

            // Get/fill records.
            ArrayList records = new ArrayList(GetTables());
            comboRecord.Items.AddRange(records.ToArray(typeof(string)) as string[]);
            // Disabled when no records come back, so nothing can be chosen from an empty list.
            comboRecord.Enabled = comboRecord.Items.Count > 0;
        }

        #endregion

        #endregion
    }
}
