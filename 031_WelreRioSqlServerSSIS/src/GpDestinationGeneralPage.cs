using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// General page of the Dynamics GP destination: its GP connection, action and destination object.
    /// </summary>
    sealed class GpDestinationGeneralPage : BaseDataFlowComponentPage
    {
        private Label lblConnection;
        private ComboBox cbConnection;
        private Button btnNew;
        private Label lblAction;
        private ComboBox cbAction;
        private Label lblObject;
        private ComboBox cbObject;
        private string oldResetHashCode = string.Empty;

        private GpDestination.ActionTypes DestinationAction
        {
            get { return (GpDestination.ActionTypes)GetPropertyAsInt(GpDestination.Consts.Action, 0); }
            set { SetProperty(GpDestination.Consts.Action, (int)value); }
        }

        private string ObjectName
        {
            get { return GetPropertyAsString(GpDestination.Consts.Object); }
            set { SetProperty(GpDestination.Consts.Object, value); }
        }

        public GpDestinationGeneralPage()
        {
            InitializeComponent();

            this.SavePageState += new SavePageStateEventHandler(GpDestination_SavePageState);
        }

        private void InitializeComponent()
        {
            this.lblConnection = new Label();
            this.cbConnection = new ComboBox();
            this.btnNew = new Button();
            this.lblAction = new Label();
            this.cbAction = new ComboBox();
            this.lblObject = new Label();
            this.cbObject = new ComboBox();
            this.SuspendLayout();
            this.lblConnection.AutoSize = true;
            this.lblConnection.Location = new Point(0, 3);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.TabIndex = 1;
            this.lblConnection.Text = "Connection:";
            this.cbConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbConnection.Location = new Point(60, 0);
            this.cbConnection.Name = "cbConnection";
            this.cbConnection.Size = new Size(203, 21);
            this.cbConnection.TabIndex = 2;
            this.cbConnection.SelectedIndexChanged += new EventHandler(this.cbConnection_SelectedIndexChanged);
            this.btnNew.Location = new Point(269, 0);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new Size(60, 16);
            this.btnNew.TabIndex = 3;
            this.btnNew.Text = "New...";
            this.btnNew.Click += new EventHandler(this.btnNew_Click);
            this.lblAction.AutoSize = true;
            this.lblAction.Location = new Point(24, 30);
            this.lblAction.Name = "lblAction";
            this.lblAction.TabIndex = 4;
            this.lblAction.Text = "Action:";
            this.cbAction.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbAction.Items.AddRange(Enum.GetNames(typeof(GpDestination.ActionTypes)));
            this.cbAction.Location = new Point(60, 27);
            this.cbAction.Name = "cbAction";
            this.cbAction.Size = new Size(100, 21);
            this.cbAction.TabIndex = 5;
            this.cbAction.SelectedIndexChanged += new EventHandler(this.cbAction_SelectedIndexChanged);
            this.lblObject.AutoSize = true;
            this.lblObject.Location = new Point(22, 58);
            this.lblObject.Name = "lblObject";
            this.lblObject.TabIndex = 6;
            this.lblObject.Text = "Object:";
            this.cbObject.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbObject.Enabled = false;
            this.cbObject.Location = new Point(60, 55);
            this.cbObject.Name = "cbObject";
            this.cbObject.Size = new Size(160, 21);
            this.cbObject.TabIndex = 7;
            this.cbObject.SelectedIndexChanged += delegate { FireValidationChangedEvent(); };
            this.Controls.Add(this.cbObject);
            this.Controls.Add(this.lblObject);
            this.Controls.Add(this.cbAction);
            this.Controls.Add(this.lblAction);
            this.Controls.Add(this.btnNew);
            this.Controls.Add(this.cbConnection);
            this.Controls.Add(this.lblConnection);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "GpDestinationGeneralPage";
            this.Size = new Size(348, 278);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override PageValidationStatus ValidatePageInternal(out string errors)
        {
            errors = String.Empty;
            if (String.IsNullOrEmpty(cbConnection.Text))
                errors = Res.Common.InvalidConnection;
            else if (String.IsNullOrEmpty(cbObject.Text))
                errors = Res.GpDestination.ObjectNotSpecified;
            return errors.Length == 0 ? PageValidationStatus.Success : PageValidationStatus.Failed;
        }

        protected override void LoadData()
        {
            if (!ParentForm.Visible) return;

            try
            {
                RefreshConnections();
                cbConnection.SelectedItem = Connection;
                cbAction.SelectedItem = DestinationAction.ToString();
                RefreshObjects();
                cbObject.SelectedItem = ObjectName;
                oldResetHashCode = Connection + DestinationAction.ToString() + ObjectName;
                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        protected override bool DoHidePage(out string errors)
        {
            errors = String.Empty;
            Visible = false;
            return SavePage();
        }

        /// <summary>
        /// Writes the settings into the component; its inputs are rebuilt only when the connection, action or object changed.
        /// </summary>
        private bool GpDestination_SavePageState(object sender, EventArgs e)
        {
            using (WaitCursor wait = new WaitCursor())
            {
                try
                {
                    Connection = cbConnection.Text;
                    DestinationAction = (GpDestination.ActionTypes)cbAction.SelectedIndex;
                    ObjectName = cbObject.Text;
                    string newResetHashCode = Connection + DestinationAction.ToString() + ObjectName;
                    if (!String.IsNullOrEmpty(Connection) && newResetHashCode != oldResetHashCode)
                    {
                        oldResetHashCode = newResetHashCode;
                        SetupMetadata(true);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    ShowPage();
                    DisplayErrorMessage(ex);
                    return false;
                }
            }
        }

        private void cbConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbConnection.Text == Connection)
                return;
            Connection = cbConnection.Text;
            RefreshObjects();
            FireValidationChangedEvent();
        }

        private void cbAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            GpDestination.ActionTypes newAction = (GpDestination.ActionTypes)cbAction.SelectedIndex;
            if (newAction == DestinationAction)
                return;
            // The object list depends on the action (the runtime's GetTables keys it by connection and action).
            DestinationAction = newAction;
            RefreshObjects();
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            ConnectionManager connection = NewConnection(GpDestination.Consts.GpConnection);
            if (connection != null)
            {
                RefreshConnections();
                cbConnection.SelectedItem = connection.Name;
            }
        }

        private void RefreshConnections()
        {
            cbConnection.Items.Clear();
            cbConnection.Items.AddRange(GetConnections(GpDestination.Consts.GpConnection));
        }

        private void RefreshObjects()
        {
            cbObject.Items.Clear();
            cbObject.Text = String.Empty;
            cbObject.Items.AddRange(GetTables(null));
            cbObject.Enabled = cbObject.Items.Count > 0;
        }
    }
}
