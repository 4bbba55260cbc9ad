/*
 * Provides the General tab of the QuickBooks destination editor, where the user picks a
 * connection, an action, a target object and a staging batch size. The typed properties read and
 * write these settings as custom properties of the component. LoadData fills the controls from
 * them, and the change handlers push edits back and reload the object list. On save, SavePageState
 * writes every control back. It rebuilds the component metadata only when the connection, action
 * or object combination differs from the one recorded at load.
 */
using System;
using System.Drawing;
using System.Security.AccessControl;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.vendor.example/ssis/quickbooks-destination")]
    sealed internal class QbDestinationGeneralPage : BaseDataFlowComponentPage
    {
        private Label label1;
        private ComboBox connections;
        private Label label2;
        private Button btnNewConnection;
        private ComboBox actionType;
        private ComboBox objectName;
        private Label label3;
        private Label label4;
        private TextBox batchSize;

        /// <summary>
        /// Snapshot of connection + action + object name, taken at load and after each metadata
        /// rebuild; an unchanged value lets a save skip SetupMetadata.
        /// </summary>
        string currentSetup = string.Empty;

        /// <summary>
        /// Stored as an int with default 0; the actionType items must follow the enum's names
        /// (LoadData selects by ToString) and its order (handlers cast SelectedIndex).
        /// </summary>
        QbDestination.ActionTypes ActionType
        {
            get
            {
                return (QbDestination.ActionTypes)GetPropertyAsInt(Shared.Constants.Set_Custom.ActionType, 0);
            }
            set
            {
                SetProperty(Shared.Constants.Set_Custom.ActionType, (int)value);
            }
        }

        string SelectedObjectName
        {
            get
            {
                return GetPropertyAsString(Shared.Constants.Set_Custom.ObjectName);
            }
            set
            {
                SetProperty(Shared.Constants.Set_Custom.ObjectName, value);
            }
        }

        /// <summary>
        /// Falls back to 200 when the property yields no value, so a new component shows 200 in the
        /// box.
        /// </summary>
        int StageBatchSize
        {
            get
            {
                return GetPropertyAsInt(Shared.Constants.Set_Custom.StageBatchSize, 200);
            }
            set
            {
                SetProperty(Shared.Constants.Set_Custom.StageBatchSize, value);
            }
        }

        public QbDestinationGeneralPage() : base()
        {
            InitializeComponent();
            // Hooks saving so that leaving or confirming the editor runs SavePageState.
            base.SavePageState += new SavePageStateEventHandler(SavePageState);
        }

        void InitializeComponent()
        {
            label1 = new Label();
            objectName = new ComboBox();
            label3 = new Label();
            connections = new ComboBox();
            label2 = new Label();
            btnNewConnection = new Button();
            actionType = new ComboBox();
            label4 = new Label();
            batchSize = new TextBox();
            base.SuspendLayout();
            label1.AutoSize = true;
            label1.Location = new Point(24, 30);
            label1.Name = Shared.Constants.Comp_Ctrl.BatchSize;
            label1.Size = new Size(41, 13);
            label1.TabIndex = 4;
            label1.Text = "Action";
            objectName.DropDownStyle = ComboBoxStyle.DropDownList;
            objectName.Enabled = false;
            objectName.FormattingEnabled = true;
            objectName.Location = new Point(60, 55);
            objectName.Name = Shared.Constants.Comp_Ctrl.QbObject;
            objectName.Size = new Size(160, 21);
            objectName.TabIndex = 7;
            objectName.SelectedIndexChanged += new EventHandler(objectName_SelectedIndexChanged);
            label3.AutoSize = true;
            label3.Location = new Point(22, 58);
            label3.Name = Shared.Constants.Ui_Lbl.QbObject;
            label3.Size = new Size(43, 13);
            label3.TabIndex = 6;
            label3.Text = "Ob&ject";
            connections.DropDownStyle = ComboBoxStyle.DropDownList;
            connections.FormattingEnabled = true;
            connections.Location = new Point(60, 0);
            connections.Name = Shared.Constants.Comp_Ctrl.Connection;
            connections.Size = new Size(203, 21);
            connections.TabIndex = 2;
            connections.SelectedIndexChanged += new EventHandler(connectionManagers_SelectedIndexChanged);
            label2.AutoSize = true;
            label2.Location = new Point(0, 3);
            label2.Name = Shared.Constants.Comp_Ctrl.ConnLabel;
            label2.Size = new Size(65, 13);
            label2.TabIndex = 1;
            label2.Text = "Connection";
            btnNewConnection.Location = new Point(269, 0);
            btnNewConnection.Name = Shared.Constants.Comp_Ctrl.NewConn;
            btnNewConnection.Size = new Size(60, 16);
            btnNewConnection.TabIndex = 3;
            btnNewConnection.Text = "New...";
            btnNewConnection.UseVisualStyleBackColor = true;
            btnNewConnection.Click += new EventHandler(btnNewConnection_Click);
            this.actionType.Items.AddRange(new object[] { "Write", "Delete", "Export", "Query" });
            actionType.DropDownStyle = ComboBoxStyle.DropDownList;
            actionType.FormattingEnabled = true;
            actionType.Location = new Point(60, 27);
            actionType.Name = Shared.Constants.Comp_Ctrl.QbTableMode;
            actionType.Size = new Size(100, 21);
            actionType.TabIndex = 5;
            actionType.SelectedIndexChanged += delegate (object s, EventArgs e)
            {
                var v = (QbDestination.ActionTypes)actionType.SelectedIndex;
                if (v != ActionType)
                {
                    ActionType = v;
                    SetTables();
                }
            };
            label4.AutoSize = true;
            label4.Location = new Point(6, 85);
            label4.Name = "label4";
            label4.Size = new Size(59, 13);
            label4.TabIndex = 8;
            label4.Text = "Batch size";
            batchSize.Location = new Point(60, 82);
            batchSize.Name = "batchSize";
            batchSize.Size = new Size(90, 21);
            batchSize.TabIndex = 9;
            base.Controls.Add(batchSize);
            base.Controls.Add(label4);
            base.Controls.Add(objectName);
            base.Controls.Add(actionType);
            base.Controls.Add(label3);
            base.Controls.Add(label1);
            base.Controls.Add(connections);
            base.Controls.Add(label2);
            base.Controls.Add(btnNewConnection);
            this.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.Name = "DefaultGeneralPage";
            base.Size = new Size(348, 278);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Only the first problem is reported, because the connection check comes before the object
        /// check.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string errorMessage)
        {
            PageValidationStatus status = PageValidationStatus.Valid;
            errorMessage = string.Empty;

            if (string.IsNullOrEmpty(connections.Text))
            {
                errorMessage = Res.Common.InvalidConnection;
                status = PageValidationStatus.Error;
            }
            else if (string.IsNullOrEmpty(objectName.Text))
            {
                errorMessage = Res.QbDestination.ObjectNotSpecified;
                status = PageValidationStatus.Error;
            }

            return status;
        }

        protected override void LoadData()
        {
            // Skips loading while the hosting form is hidden.
            if (!base.ParentForm.Visible) return;

            try
            {
                RefreshConnections();
                connections.SelectedItem = Connection;
                actionType.SelectedItem = ActionType.ToString();
                // SetTables clears the selection, so the saved object name is reselected only
                // after the list is rebuilt.
                SetTables();
                objectName.SelectedItem = SelectedObjectName;
                batchSize.Text = StageBatchSize.ToString();
                currentSetup = this.Connection + this.ActionType.ToString() + this.SelectedObjectName;
                base.FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                base.DisplayErrorMessage(ex);
            }
        }

        protected override bool DoHidePage(out string errorMessage)
        {
            errorMessage = string.Empty;
            // The page is hidden before saving; SavePageState calls ShowPage on failure to bring
            // it back.
            this.Visible = false;

            return base.SavePage();
        }

        private bool SavePageState(object sender, EventArgs e)
        {
            bool success = true;

            WaitCursor wait = new WaitCursor();
            try
            {
                this.Connection = connections.Text;
                this.ActionType = (QbDestination.ActionTypes)actionType.SelectedIndex;
                this.SelectedObjectName = objectName.Text;
                // Non-numeric text throws here, so the catch shows the page again, displays the
                // error and the save returns false.
                this.StageBatchSize = Convert.ToInt32(batchSize.Text);
                string newSetup = this.Connection + ActionType + SelectedObjectName;

                if (!string.IsNullOrEmpty(this.Connection))
                {
                    // For example, changing only the batch size leaves newSetup equal to
                    // currentSetup, so metadata is not rebuilt.
                    if (newSetup != currentSetup)
                    {
                        currentSetup = newSetup;
                        SetupMetadata(true);
                    }
                }
            }
            catch (Exception ex)
            {
                success = false;
                ShowPage();
                DisplayErrorMessage(ex);
            }
            finally
            {
                wait.Dispose();
            }

            return success;
        }

        void connectionManagers_SelectedIndexChanged(object sender, EventArgs e)
        {
            string connName = connections.Text;

            // Acts only on a real change, so reselecting the same connection does not reload
            // objects or revalidate.
            if (connName != Connection)
            {
                Connection = connName;
                SetTables();
                base.FireValidationChangedEvent();
            }
        }

        void btnNewConnection_Click(object sender, EventArgs e)
        {
            Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm = NewConnection(Shared.Constants.Connection.WelreRioQuickBooksWithPrivateKey);
            // When no connection manager comes back, the list and selection stay as they were.
            if (cm != null)
            {
                RefreshConnections();
                connections.SelectedItem = cm.Name;
            }
        }

        private void RefreshConnections()
        {
            connections.Items.Clear();
            connections.Items.AddRange(GetConnections(Shared.Constants.Connection.WelreRioQuickBooksWithPrivateKey));
        }

        private void SetTables()
        {
            objectName.Items.Clear();
            objectName.Text = string.Empty;
            objectName.Items.AddRange(GetTables(null));
            // An empty list disables the box, and validation then reports the object as missing.
            objectName.Enabled = objectName.Items.Count > 0;
        }

        private void objectName_SelectedIndexChanged(object sender, EventArgs e)
        {
            FireValidationChangedEvent();
        }
    }
}
