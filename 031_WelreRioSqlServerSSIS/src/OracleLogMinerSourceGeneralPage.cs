/*
 * Edits the general settings of a data flow source component: which connection manager to read
 * from, which table, and which String variable receives the SCN. Each combo box change is written
 * straight into a component custom property. Each handler first compares against the stored value,
 * so re-selecting during loading changes nothing. LoadData fills the lists once per page instance,
 * in the order connections, selection, tables, variables, stored values. On save, the
 * connection-and-table key in metaId decides whether output metadata is rebuilt, so it is rebuilt
 * only when one of the two changes.
 */
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.DataFlowUtility;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;
using IDTSConnectionManagerDatabaseParameters100 = Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerDatabaseParameters100;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://www.vendor.example/ssis/oracle-logminer-source")]
    internal sealed class OracleLogMinerSourceGeneralPage : BaseDataFlowComponentPage
    {
        private ConnectionSelector cmbConnection;
        private Label lblConnection;
        private MenuButton btnManage;
        private Label lblTable;
        private ComboBox cmbTable;
        private Label lblSCNVariable;
        private ComboBox cmbSCNVariable;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Set only after LoadData finishes without an exception, so a failed load is retried on
        /// the next call.
        /// </summary>
        private bool bLoaded = false;
        /// <summary>
        /// Connection name joined to table name as they stood when output metadata was last set up;
        /// for connection Ora and table EMP it holds OraEMP.
        /// </summary>
        String metaId = String.Empty;

        public OracleLogMinerSourceGeneralPage()
        {
            InitializeComponent();

            SavePageState += new SavePageStateEventHandler(page_SavePageState);
        }


        /// <summary>
        /// Opens a schema connection through the stored connection manager. Any exception is shown
        /// to the user and null is returned instead of throwing, as it is when no manager is found.
        /// The caller disposes the result.
        /// </summary>
        private DbConnection GetConnection()
        {
            DbConnection conn = null;

            WaitCursor csr = new WaitCursor();
            try
            {
                ConnectionManager cm = GetConnectionManager(Connection);
                if (cm != null)
                {
                    conn = (cm.InnerObject as IDTSConnectionManagerDatabaseParameters100).GetConnectionForSchema() as DbConnection;
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                csr.Dispose();
            }

            return conn;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmbConnection = new WelreRio.SqlServer.SSIS.ConnectionSelector();
            this.lblConnection = new System.Windows.Forms.Label();
            this.btnManage = new WelreRio.SqlServer.SSIS.MenuButton();
            this.lblTable = new System.Windows.Forms.Label();
            this.cmbSCNVariable = new System.Windows.Forms.ComboBox();
            this.lblSCNVariable = new System.Windows.Forms.Label();
            this.cmbTable = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cmbConnection
            // 
            this.cmbConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbConnection.FormattingEnabled = true;
            this.cmbConnection.Location = new System.Drawing.Point(85, 1);
            this.cmbConnection.Name = "cmbConnection";
            this.cmbConnection.Size = new System.Drawing.Size(234, 21);
            this.cmbConnection.TabIndex = 2;
            this.cmbConnection.SelectedIndexChanged += new System.EventHandler(this.cmbConnection_SelectedIndexChanged);
            // 
            // lblConnection
            // 
            this.lblConnection.AutoSize = true;
            this.lblConnection.Location = new System.Drawing.Point(0, 4);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Size = new System.Drawing.Size(65, 13);
            this.lblConnection.TabIndex = 1;
            this.lblConnection.Text = "Connection:";
            // 
            // btnManage
            // 
            this.btnManage.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnManage.Location = new System.Drawing.Point(325, 0);
            this.btnManage.Name = "btnManage";
            this.btnManage.ShowMenuUnderCursor = false;
            this.btnManage.Size = new System.Drawing.Size(55, 18);
            this.btnManage.TabIndex = 3;
            this.btnManage.Text = "Manage";
            this.btnManage.UseVisualStyleBackColor = true;
            this.btnManage.Click += new System.EventHandler(this.btnManage_Click);
            // 
            // lblSCNVariable
            // 
            this.lblSCNVariable.AutoSize = true;
            this.lblSCNVariable.Location = new System.Drawing.Point(0, 54);
            this.lblSCNVariable.Name = "lblTable";
            this.lblSCNVariable.Size = new System.Drawing.Size(65, 13);
            this.lblSCNVariable.TabIndex = 1;
            this.lblSCNVariable.Text = "Variable:";
            // 
            // cmbSCNVariable
            // 
            this.cmbSCNVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSCNVariable.FormattingEnabled = true;
            this.cmbSCNVariable.Location = new System.Drawing.Point(85, 51);
            this.cmbSCNVariable.Name = "ID_cmbScnVariable";
            this.cmbSCNVariable.Size = new System.Drawing.Size(234, 21);
            this.cmbSCNVariable.TabIndex = 5;
            this.cmbSCNVariable.SelectedIndexChanged += new System.EventHandler(this.cmbSCNVariable_SelectedIndexChanged);
            // 
            // lblTable
            // 
            this.lblTable.AutoSize = true;
            this.lblTable.Location = new System.Drawing.Point(0, 29);
            this.lblTable.Name = "lblSCNVariable";
            this.lblTable.Size = new System.Drawing.Size(65, 13);
            this.lblTable.TabIndex = 1;
            this.lblTable.Text = "SCN Variable";
            // 
            // cmbTable
            // 
            this.cmbTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTable.Enabled = false;
            this.cmbTable.FormattingEnabled = true;
            this.cmbTable.Location = new System.Drawing.Point(85, 26);
            this.cmbTable.Name = "cmbTable";
            this.cmbTable.Size = new System.Drawing.Size(234, 21);
            this.cmbTable.TabIndex = 4;
            this.cmbTable.SelectedIndexChanged += new System.EventHandler(this.cmbTable_SelectedIndexChanged);
            // 
            // OracleLogMinerSourceGeneralPage
            // 
            this.Controls.Add(this.cmbConnection);
            this.Controls.Add(this.lblConnection);
            this.Controls.Add(this.btnManage);
            this.Controls.Add(this.lblTable);
            this.Controls.Add(this.cmbTable);
            this.Controls.Add(this.lblSCNVariable);
            this.Controls.Add(this.cmbSCNVariable);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "OracleLogMinerSourceGeneralPage";
            this.Size = new System.Drawing.Size(370, 278);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// A hidden page or a connection marked offline is reported valid without checks. Otherwise
        /// the checks run in the order connection name, database kind, table, variable, and the
        /// first failure supplies the message.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string message)
        {
            PageValidationStatus status = PageValidationStatus.Valid;
            message = String.Empty;

            if(!Visible || cmbConnection.IsSelectedConnectionOffline())
            {
                message = String.Empty;
                return PageValidationStatus.Valid;
            }

            if (String.IsNullOrEmpty(cmbConnection.Text))
            {
                message = Res.Common.InvalidConnection;
                return PageValidationStatus.Invalid;
            }

            // Opens a schema connection only to learn the database kind; only ADO.NET Oracle
            // connections pass.
            DatabaseDetermine dd = new DatabaseDetermine(GetDbConnection());

            if (!dd.IsAdoNet || !dd.AdoNet.IsOracle)
            {
                message = Res.OracleLogMinerSource.UnsupportedDatabase;
                status = PageValidationStatus.Invalid;
            }
            else if (String.IsNullOrEmpty(cmbTable.Text))
            {
                message = Res.OracleLogMinerSource.TableNotSpecified;
                status = PageValidationStatus.Invalid;
            }
            else if (String.IsNullOrEmpty(cmbSCNVariable.Text))
            { 
                message = Res.OracleLogMinerSource.SCNVariableNotSpecified;
                status = PageValidationStatus.Invalid;
            }            
            return status;
        }

        /// <summary>
        /// Does nothing while the parent form is not shown or after a successful load; errors are
        /// displayed rather than thrown and leave bLoaded false.
        /// </summary>
        protected override void LoadData()
        {
            if (!ParentForm.Visible)
                return;

            if (bLoaded)
                return;

            try
            {
                // Connections must be listed before SelectByName can find the stored one. The
                // change handler it fires returns at once because the name equals the stored
                // Connection, so the stored table is not cleared.
                this.PopulateConnections();

                this.cmbConnection.SelectByName(Connection);

                this.PopulateTables();
                this.PopulateVariables();

                // The table list is usable only when a connection is selected. The stored values
                // are assigned after both lists are filled, so they can match an item.
                this.cmbTable.Enabled = this.cmbConnection.SelectedIndex >= 0;
                this.cmbTable.SelectedItem = this.SourceTable;
                this.cmbSCNVariable.SelectedItem = this.SourceSCNVariable;

                // Opening and disposing a connection here makes a failing connection manager show
                // its error while the page loads.
                DbConnection conn = GetConnection();
                if (conn != null)
                {
                    conn.Dispose();
                }

                // The key page_SavePageState compares against to decide whether metadata must be
                // rebuilt.
                metaId = Connection + SourceTable;
                bLoaded = true;
            }
            catch (Exception ex)
            {
                this.DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Same lookup as GetConnection but public; used for the Oracle check, and returns null
        /// when no manager is found or opening fails.
        /// </summary>
        public DbConnection GetDbConnection()
        {
            WaitCursor csr = new WaitCursor();
            DbConnection conn = null;

            try
            {
                ConnectionManager cm = GetConnectionManager(Connection);
                if (cm != null)
                {
                    conn = (cm.InnerObject as IDTSConnectionManagerDatabaseParameters100).GetConnectionForSchema() as DbConnection;
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                csr.Dispose();
            }

            return conn;
        }

        private void PopulateConnections()
        {
            List<ConnectionItem> connections = new List<ConnectionItem>();
            // Only connection managers of the kinds given by UtilsUI.CM_OLEDB_ADONET are offered,
            // each with its status.
            connections.AddRange(this.GetConnectionsWithStatus(UtilsUI.CM_OLEDB_ADONET));

            this.cmbConnection.SetConnections(connections.ToArray());
        }

        private void PopulateTables()
        {
            this.cmbTable.Items.Clear();

            // Passes the stored table, which is empty right after a connection change.
            this.cmbTable.Items.AddRange(this.GetTables(SourceTable));
        }

        private void PopulateVariables()
        {
            // Only String variables are listed, after two sentinel entries at indices 0 and 1 that
            // the variable change handler treats as clear and create-new commands.
            string[] vars = GetVariables(false, new List<System.TypeCode>() { TypeCode.String });
            this.cmbSCNVariable.Items.Clear();

            this.cmbSCNVariable.Items.Add(Res.Common.EmptyVariable);
            this.cmbSCNVariable.Items.Add(Res.Common.NEW_VARIABLE);
            this.cmbSCNVariable.Items.AddRange(vars);
        }

        /// <summary>
        /// Hiding the page first means any ValidatePageInternal call made during the save returns
        /// Valid.
        /// </summary>
        protected override bool DoHidePage(out string message)
        {
            message = string.Empty;

            Visible = false;

            // save it now
            return SavePage();
        }

        /// <summary>
        /// Copies the three combo texts into the custom properties and rebuilds output metadata
        /// only when the key differs from metaId. If anything throws, it shows the error and
        /// returns false.
        /// </summary>
        private bool page_SavePageState(object sender, EventArgs e)
        {
            bool result = true;

            WaitCursor csr = new WaitCursor();
            try
            {
                Connection = this.cmbConnection.Text;
                SourceTable = this.cmbTable.Text;
                SourceSCNVariable = this.cmbSCNVariable.Text;
        
                //--> refresh metadata if table was changed
                String new_id = Connection + SourceTable;
                // With no connection nothing is rebuilt and metaId keeps its old value. Changing
                // table EMP to DEPT on connection Ora turns OraEMP into OraDEPT, so SetupMetadata
                // runs; saving again unchanged skips it.
                if (!String.IsNullOrEmpty(Connection))
                {
                    if (new_id != metaId) SetupMetadata(true);
                    // Updated only after SetupMetadata returns, so a failed rebuild keeps the old
                    // key and the next save tries again.
                    metaId = new_id;

                    DbConnection conn = GetConnection();
                    if (conn != null)
                    {
                        conn.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                this.DisplayErrorMessage(ex);
                result = false;

                // metaId is kept across ShowPage so that, whatever showing the page again does, it
                // still names the last metadata actually set up.
                String lastMetaId = metaId;

                this.ShowPage();

                metaId = lastMetaId;
            }
            finally
            {
                csr.Dispose();
            }
            return result;
        }

        /// <summary>
        /// A new manager's name is selected after refilling the list, which fires the connection
        /// change handler to store it and reload tables; a cancelled dialog returns null and
        /// changes nothing.
        /// </summary>
        private void btnManage_Click(object sender, EventArgs e)
        {
            ConnectionManager connection = this.NewConnection(UtilsUI.CM_OLEDB_ADONET);

            if (connection != null)
            {
                PopulateConnections();
                this.cmbConnection.SelectedItem = connection.Name;
            }
        }

        /// <summary>
        /// Returning early for the stored name keeps the stored table when the selection is set in
        /// code.
        /// </summary>
        private void cmbConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = this.cmbConnection.Text;

            if (name == Connection) return;

            // Stored before the database check, so an unsupported connection is still saved, with
            // the table list cleared, an error shown and no validation event raised.
            Connection = name;

            DatabaseDetermine dd = new DatabaseDetermine(GetDbConnection());

            if (!dd.IsAdoNet || !dd.AdoNet.IsOracle)
            {
                this.cmbTable.Items.Clear();
                this.DisplayErrorMessage(new Exception(Res.OracleLogMinerSource.UnsupportedDatabase));
                return;
            }
            this.cmbTable.Enabled = true;

            // A new connection makes the old table choice meaningless, so it is cleared before the
            // list is reloaded.
            this.SourceTable = String.Empty;

            this.PopulateTables();

            this.FireValidationChangedEvent();
        }

        private void cmbTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            string table = this.cmbTable.Text;

            if (table == SourceTable) return;

            SourceTable = table;

            this.FireValidationChangedEvent();
        }

        private void cmbSCNVariable_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Setting SelectedIndex to -1 below raises this event again; this return ends that
            // second call.
            if (this.cmbSCNVariable.SelectedIndex == -1) return;
            string value = this.cmbSCNVariable.Text;

            if (value == Res.Common.NEW_VARIABLE)
            {
                // Prompts for a new String variable. Selecting its qualified name after refilling
                // the list re-enters this handler through the last branch, which stores it.
                Variable variable = (this.ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService).PromptAndCreateVariable(this, null, UtilsUI.OUTPUT_CHANGE_SCN_VARIABLE_NAME, "SCN variable", typeof(System.String));
                if (variable != null)
                {
                    this.PopulateVariables();
                    this.cmbSCNVariable.SelectedItem = variable.QualifiedName;
                }
                else
                {
                    // A cancelled prompt clears both the selection and the stored variable instead
                    // of leaving the sentinel selected.
                    this.cmbSCNVariable.SelectedIndex = -1;
                    SourceSCNVariable = String.Empty;
                    this.FireValidationChangedEvent();
                }
            }
            else if (value == Res.Common.EmptyVariable)
            {
                this.cmbSCNVariable.SelectedIndex = -1;
                SourceSCNVariable = String.Empty;
                this.FireValidationChangedEvent();
            }
            else
            {
                if (SourceSCNVariable == value) return; // no change

                SourceSCNVariable = value;

                this.FireValidationChangedEvent();
            }
        }

        /// <summary>
        /// Backed by a component custom property rather than a field, so the handlers, LoadData and
        /// the save all read and write the same value.
        /// </summary>
        private string SourceTable
        {
            get { return GetPropertyAsString(UtilsUI.CustomPropLogMinerSourceTable); }
            set { SetProperty(UtilsUI.CustomPropLogMinerSourceTable, value); }
        }
        private string SourceSCNVariable
        {
            get { return GetPropertyAsString(UtilsUI.CustomPropLogMinerSourceSCNVariable); }
            set { SetProperty(UtilsUI.CustomPropLogMinerSourceSCNVariable, value); }
        }
    }
}
