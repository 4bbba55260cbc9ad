/*
 * Provides the General tab of the destination component's editor. On it the user picks a "SAGE"
 * connection, an action, a target object and a batch size, and each is kept as a component
 * property. LoadData fills the controls from those properties and only then marks the page as
 * loaded. When a loaded page is hidden, SavePage is called. The SavePageState handler writes the
 * controls back and reruns SetupMetadata only when the connection, action and object together have
 * changed. Changing the connection or the action reloads the object list from GetTables.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://help.vendor.example/ssis/sage-destination")]
    internal class SageDestinationGeneralPage : BaseDataFlowComponentPage
    {
        private Label label3;
        private TextBox textBatchSize;
        private Label label5;
        private ComboBox comboConnection;
        private Label label1;
        private Button btnNewConnection;
        private ComboBox comboAction;
        private ComboBox comboEntity;
        private Label label2;

        /// <summary>
        /// Set only after LoadData succeeds and cleared after a save, so hiding the page saves it
        /// at most once per load.
        /// </summary>
        bool m_pageLoaded;
        /// <summary>
        /// Connection, action name and entity joined into one string, for example "S1" + Create +
        /// "Item" gives "S1CreateItem"; it is the value that SetupMetadata last ran for.
        /// </summary>
        string m_prevObjectMeta = string.Empty;

        public SageDestinationGeneralPage()
        {
            InitializeComponent();

            SavePageState        += new SavePageStateEventHandler(SageDestinationGeneralPage_SavePageState);
            VisibleChanged       += new EventHandler(SageDestinationGeneralPage_VisibleChanged);
        }

        /// <summary>
        /// The value is kept as an int and defaults to Create. The combo index is cast to this
        /// enum, and Action.ToString() selects the combo item, so the item order and text must
        /// match the enum.
        /// </summary>
        SageDestination.ActionTypes Action
        {
            get
            {
                return (SageDestination.ActionTypes)GetPropertyAsInt("Action", (int)SageDestination.ActionTypes.Create);
            }
            set
            {
                SetProperty("Action", (int)value);
            }
        }

        string Entity
        {
            get
            {
                return GetPropertyAsString("DestinationEntity");
            }
            set
            {
                SetProperty("DestinationEntity", value);
            }
        }

        int BatchSize
        {
            get
            {
                // A missing property reads as 200.
                return GetPropertyAsInt("BatchSize", 200);
            }
            set
            {
                SetProperty("BatchSize", value);
            }
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.label5 = new Label();
            this.comboEntity = new ComboBox();
            this.label2 = new Label();
            this.comboConnection = new ComboBox();
            this.label1 = new Label();
            this.btnNewConnection = new Button();
            this.comboAction = new ComboBox();
            this.label3 = new Label();
            this.textBatchSize = new TextBox();
            this.SuspendLayout();
            //
            // label5
            //
            this.label5.AutoSize = true;
            this.label5.Location = new Point(24, 30);
            this.label5.Name = "label5";
            this.label5.Size = new Size(41, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Action:";
            //
            // comboEntity
            //
            this.comboEntity.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboEntity.Enabled = false;
            this.comboEntity.FormattingEnabled = true;
            this.comboEntity.Location = new Point(60, 55);
            this.comboEntity.Name = "comboEntity";
            this.comboEntity.Size = new Size(160, 21);
            this.comboEntity.TabIndex = 7;
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new Point(22, 58);
            this.label2.Name = "label2";
            this.label2.Size = new Size(43, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Object:";
            //
            // comboConnection
            //
            this.comboConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboConnection.FormattingEnabled = true;
            this.comboConnection.Location = new Point(60, 0);
            this.comboConnection.Name = "comboConnection";
            this.comboConnection.Size = new Size(203, 21);
            this.comboConnection.TabIndex = 2;
            this.comboConnection.SelectedIndexChanged += new EventHandler(this.comboConnection_SelectedIndexChanged);
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new Point(0, 3);
            this.label1.Name = "label1";
            this.label1.Size = new Size(65, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Connection:";
            //
            // btnNewConnection
            //
            this.btnNewConnection.Location = new Point(269, 0);
            this.btnNewConnection.Name = "btnNewConnection";
            this.btnNewConnection.Size = new Size(60, 16);
            this.btnNewConnection.TabIndex = 3;
            this.btnNewConnection.Text = "New...";
            this.btnNewConnection.UseVisualStyleBackColor = true;
            this.btnNewConnection.Click += new EventHandler(this.btnNewConnection_Click);
            //
            // comboAction
            //
            this.comboAction.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboAction.FormattingEnabled = true;
            this.comboAction.Items.AddRange(new object[] {
                "Create",
                "Update",
                "Delete",
                "Void"});
            this.comboAction.Location = new Point(60, 27);
            this.comboAction.Name = "comboAction";
            this.comboAction.Size = new Size(100, 21);
            this.comboAction.TabIndex = 5;
            this.comboAction.SelectedIndexChanged += new EventHandler(this.comboAction_SelectedIndexChanged);
            //
            // label3
            //
            this.label3.AutoSize = true;
            this.label3.Location = new Point(6, 85);
            this.label3.Name = "label3";
            this.label3.Size = new Size(59, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Batch size:";
            //
            // textBatchSize
            //
            this.textBatchSize.Location = new Point(60, 82);
            this.textBatchSize.Name = "textBatchSize";
            this.textBatchSize.Size = new Size(90, 21);
            this.textBatchSize.TabIndex = 9;
            //
            // SageDestinationGeneralPage
            //
            this.Controls.Add(this.textBatchSize);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboEntity);
            this.Controls.Add(this.comboAction);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboConnection);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnNewConnection);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "SageDestinationGeneralPage";
            this.Size = new Size(348, 278);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        protected override void LoadData()
        {
            try
            {
                _LoadConnections();
                // If the stored name isn't in the list, the combo is left with no selection.
                comboConnection.SelectedItem = Connection;

                comboAction.SelectedItem = Action.ToString();

                // Entities are loaded here directly because the selection handler returns early
                // when the connection is unchanged.
                _LoadEntities();
                comboEntity.SelectedItem = Entity;

                textBatchSize.Text = BatchSize.ToString();

                // Sets the baseline so that saving unchanged settings does not rebuild metadata.
                m_prevObjectMeta = Connection + Action + Entity;

                FireValidationChangedEvent();

                m_pageLoaded = true;
            }
            catch(Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        private void SageDestinationGeneralPage_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible && m_pageLoaded)
            {
                SavePage();
                m_pageLoaded = false;
            }
        }

        bool SageDestinationGeneralPage_SavePageState(object sender, EventArgs args)
        {
            bool savePage = true;

            using (new WaitCursor())
            {
                try
                {
                    Connection   = comboConnection.Text;
                    Action       = (SageDestination.ActionTypes)comboAction.SelectedIndex;
                    Entity       = comboEntity.Text;
                    // A non-numeric batch size throws here and the page is not saved, but
                    // Connection, Action and Entity have already been written.
                    BatchSize    = Convert.ToInt32(textBatchSize.Text);

                    string objectMeta = Connection + Action + Entity;
                    // An empty connection skips setup and leaves the baseline as it was, so setup
                    // runs once a connection is chosen.
                    if (!string.IsNullOrEmpty(Connection) && objectMeta != m_prevObjectMeta)
                    {
                        m_prevObjectMeta = objectMeta;
                        SetupMetadata();
                    }
                }
                catch(Exception ex)
                {
                    savePage = false;
                    DisplayErrorMessage(ex);
                }
            }

            return savePage;
        }

        #region Values

        private void comboConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string connection = comboConnection.Text;
            // Returns early when the same name is re-selected, for example during LoadData, which
            // keeps the entity list from being cleared.
            if (connection == Connection)
                return;

            Connection = connection;

            _LoadEntities();
        }

        private void btnNewConnection_Click(object sender, EventArgs e)
        {
            Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm = NewConnection("SAGE");
            // A null result leaves the list and the selection unchanged.
            if (cm != null)
            {
                _LoadConnections();
                comboConnection.SelectedItem = cm.Name;
            }
        }

        private void comboAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            SageDestination.ActionTypes action = (SageDestination.ActionTypes)comboAction.SelectedIndex;
            if (action == Action)
                return;

            Action = action;

            _LoadEntities();
        }

        private void _LoadConnections()
        {
            comboConnection.Items.Clear();
            comboConnection.Items.AddRange(GetConnections("SAGE"));
        }

        private void _LoadEntities()
        {
            comboEntity.Items.Clear();
            // Clears the old object choice, since it may not exist for the new connection or
            // action.
            comboEntity.Text = string.Empty;

            ArrayList tb = GetTables();
            comboEntity.Items.AddRange((string[])tb.ToArray(typeof(string)));

            // With no tables the combo stays disabled, and the saved Entity becomes empty.
            comboEntity.Enabled = comboEntity.Items.Count > 0;
        }

        #endregion
    }
}
