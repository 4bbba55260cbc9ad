/*
 * Edits the CDC source component's settings: connection, source table, capture instance or logical
 * publication, processing mode or replication slot, and state variable. LoadData fills the
 * controls once, and only after the host form is visible. The selection handlers classify the
 * chosen connection as SQL Server or PostgreSQL and check that it is enabled for change capture
 * before they list tables and look up the capture instance. Saving writes the control values back
 * into component properties. It rebuilds output metadata only when the connection, table and mode
 * key differs from the one in actCS.
 */
using WelreRio.PostgreSQL;
using WelreRio.SqlServer.SSIS;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.welrerio.com/ssis/cdc-source")]
    internal sealed class CDCSourcePlusGeneralPage : BaseDataFlowComponentPage
    {
        /// <summary>
        /// One entry in the table list. ToString returns Name, so the combo shows the table name
        /// and its Text is that name. ObjID is kept for the SQL Server capture instance lookup.
        /// </summary>
        private sealed class ComboItem
        {
            public string ObjID { get; set; }

            public string Name { get; set; }

            public override string ToString()
            {
                return Name;
            }
        }

        private ComboBox cmbConnection;
        private Label lblConnection;
        private MenuButton btnAddConnection;
        private ComboBox cmbTables;
        private Label lblTables;
        private TextBox txtCaptureInstance;
        private Label lblCaptureInstance;
        private ComboBox cmbProcessingMode;
        private Label lblProcessingMode;
        private ComboBox cmbReplicationSlot;
        private Label lblReplicationSlot;
        private ComboBox cmbStateVariable;
        private Label lblStateVariable;
        private ContextMenuStrip menuAddConnection;
        private System.ComponentModel.IContainer components;

        // Track state for lazy metadata refresh
        string actCS = string.Empty;
        /// <summary>
        /// Cached database classification for the current connection. LoadData and a successful
        /// save rebuild it, and a failed save restores it after ShowPage.
        /// </summary>
        DatabaseDetermine database;

        /// <summary>
        /// Set only when LoadData finishes without an exception. Later LoadData calls then return
        /// at once, so the controls are not refilled over the user's edits.
        /// </summary>
        bool _Initialized;

        public CDCSourcePlusGeneralPage()
        {
            InitializeComponent();

            // AddConnection_ItemClicked maps the clicked item's index to these two provider
            // strings in this same order. Adding or reordering items here must be matched there.
            menuAddConnection.Items.Add(UtilsUI.OLEDBConnString);
            menuAddConnection.Items.Add(UtilsUI.OLEDBConnStringPostgres);
            menuAddConnection.ItemClicked += AddConnection_ItemClicked;
            // The list is bound to the enum values, so the save handler can cast SelectedValue
            // straight back to the mode. LoadData selects by casting the mode to an index, which
            // matches the list position only while the enum values run 0, 1, 2 and so on.
            LoadProcessingModes();

            // Save handler. Its result becomes SavePage's result, which DoHidePage returns, so
            // false keeps the failed state visible to the host.
            SavePageState += delegate (object o, EventArgs e)
            {
                bool valid = true;
                using (new WaitCursor())
                {
                    try
                    {
                        Connection = cmbConnection.Text;
                        Table = cmbTables.Text;
                        CaptureInstance = txtCaptureInstance.Text;
                        ProcessingMode = (CDCSourcePlus.CDCProcessingMode)cmbProcessingMode.SelectedValue;
                        StateVariable = cmbStateVariable.Text;
                        ReplicationSlot = cmbReplicationSlot.Text;

                        // Change key, e.g. connection "Src", table "dbo.Orders" and a mode named
                        // Net give "Srcdbo.OrdersNet". Only a changed key triggers
                        // SetupMetadata(true). With an empty connection, both the metadata refresh
                        // and the key update are skipped.
                        string ncs = Connection + Table + ProcessingMode;
                        if (!string.IsNullOrEmpty(Connection))
                        {
                            if (ncs != actCS)
                            {
                                SetupMetadata(true);
                            }
                            actCS = ncs;

                            // GetDbConnection returns null when no manager is found or opening
                            // fails. In that case DatabaseDetermine is built from null and nothing
                            // is disposed.
                            DbConnection connect = GetDbConnection();
                            database = new DatabaseDetermine(connect);
                            if (connect != null)
                            {
                                connect.Dispose();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DisplayErrorMessage(ex);
                        valid = false;
                        // The key and cached database are saved before ShowPage and put back
                        // afterwards. Whatever ShowPage does to them, the next save then compares
                        // against the pre-failure key.
                        string autCS = actCS;
                        DatabaseDetermine db = database;
                        ShowPage();
                        actCS = autCS;
                        database = db;
                    }
                }
                return valid;
            };
        }

        /// <summary>
        /// Opens a connection for the stored Connection name. A PostgreSQL manager's acquired
        /// object is asked to connect, and any other manager must expose the database-parameters
        /// interface so its schema connection can be used. Exceptions are shown to the user and
        /// yield null. The caller owns the returned connection and disposes it.
        /// </summary>
        public DbConnection GetDbConnection()
        {
            DbConnection oledbConnection = null;

            using (new WaitCursor())
            {
                try
                {
                    ConnectionManager connMgr = GetConnectionManager(Connection);
                    if (connMgr != null)
                    {
                        if (connMgr.InnerObject.GetType() == typeof(PostgresConnectionManager))
                        {
                            oledbConnection = (DbConnection)((WelreRio.PostgreSQL.Connection)connMgr.AcquireConnection(null)).Connect(false);
                        }
                        else
                        {
                            var xConnection = connMgr.InnerObject as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerDatabaseParameters100;
                            oledbConnection = xConnection.GetConnectionForSchema() as DbConnection;
                        }
                    }
                }
                catch (Exception ex)
                {
                    UtilsUI.ShowException(ex);
                }
            }

            return oledbConnection;
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmbConnection = new System.Windows.Forms.ComboBox();
            this.lblConnection = new System.Windows.Forms.Label();
            this.btnAddConnection = new MenuButton();
            this.menuAddConnection = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.lblTables = new System.Windows.Forms.Label();
            this.cmbTables = new System.Windows.Forms.ComboBox();
            this.lblCaptureInstance = new System.Windows.Forms.Label();
            this.txtCaptureInstance = new System.Windows.Forms.TextBox();
            this.lblProcessingMode = new System.Windows.Forms.Label();
            this.cmbProcessingMode = new System.Windows.Forms.ComboBox();
            this.lblReplicationSlot = new System.Windows.Forms.Label();
            this.cmbReplicationSlot = new System.Windows.Forms.ComboBox();
            this.lblStateVariable = new System.Windows.Forms.Label();
            this.cmbStateVariable = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cmbConnection
            // 
            this.cmbConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbConnection.FormattingEnabled = true;
            this.cmbConnection.Location = new System.Drawing.Point(85, 1);
            this.cmbConnection.Name = "cmbConnection";
            this.cmbConnection.Size = new System.Drawing.Size(195, 21);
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
            this.lblConnection.Text = "Connection";
            // 
            // btnAddConnection
            // 
            this.btnAddConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddConnection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnAddConnection.Location = new System.Drawing.Point(288, 0);
            this.btnAddConnection.Menu = this.menuAddConnection;
            this.btnAddConnection.Name = "btnAddConnection";
            this.btnAddConnection.Size = new System.Drawing.Size(60, 18);
            this.btnAddConnection.TabIndex = 3;
            this.btnAddConnection.Text = "New...";
            this.btnAddConnection.UseVisualStyleBackColor = true;
            // 
            // menuAddConnection
            // 
            this.menuAddConnection.Name = "menuAddConnection";
            this.menuAddConnection.Size = new System.Drawing.Size(61, 4);
            // 
            // lblTables
            // 
            this.lblTables.AutoSize = true;
            this.lblTables.Location = new System.Drawing.Point(0, 34);
            this.lblTables.Name = "lblConnection";
            this.lblTables.Size = new System.Drawing.Size(65, 13);
            this.lblTables.TabIndex = 4;
            this.lblTables.Text = "Source table";
            // 
            // cmbTables
            // 
            this.cmbTables.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTables.Enabled = false;
            this.cmbTables.FormattingEnabled = true;
            this.cmbTables.Location = new System.Drawing.Point(85, 31);
            this.cmbTables.Name = "cmbTables";
            this.cmbTables.Size = new System.Drawing.Size(195, 21);
            this.cmbTables.TabIndex = 5;
            this.cmbTables.SelectedIndexChanged += new System.EventHandler(this.cmbTables_SelectedIndexChanged);
            // 
            // lblCaptureInstance
            // 
            this.lblCaptureInstance.AutoSize = true;
            this.lblCaptureInstance.Location = new System.Drawing.Point(0, 64);
            this.lblCaptureInstance.Name = "lblCaptureInstance";
            this.lblCaptureInstance.Size = new System.Drawing.Size(65, 13);
            this.lblCaptureInstance.TabIndex = 6;
            this.lblCaptureInstance.Text = "Schema";
            // 
            // txtCaptureInstance
            // 
            this.txtCaptureInstance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCaptureInstance.Location = new System.Drawing.Point(85, 61);
            this.txtCaptureInstance.Name = "txtCaptureInstance";
            this.txtCaptureInstance.Size = new System.Drawing.Size(195, 27);
            this.txtCaptureInstance.TabIndex = 7;
            this.txtCaptureInstance.ReadOnly = true;
            // 
            // lblProcessingMode
            // 
            this.lblProcessingMode.AutoSize = true;
            this.lblProcessingMode.Location = new System.Drawing.Point(0, 94);
            this.lblProcessingMode.Name = "lblProcessingMode";
            this.lblProcessingMode.Size = new System.Drawing.Size(65, 13);
            this.lblProcessingMode.TabIndex = 8;
            this.lblProcessingMode.Text = "Process";
            // 
            // cmbProcessingMode
            // 
            this.cmbProcessingMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbProcessingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProcessingMode.FormattingEnabled = true;
            this.cmbProcessingMode.Location = new System.Drawing.Point(85, 91);
            this.cmbProcessingMode.Name = "cmbProcessingMode";
            this.cmbProcessingMode.Size = new System.Drawing.Size(195, 21);
            this.cmbProcessingMode.TabIndex = 9;
            // 
            // lblReplicationSlot
            // 
            this.lblReplicationSlot.AutoSize = true;
            this.lblReplicationSlot.Location = new System.Drawing.Point(0, 94);
            this.lblReplicationSlot.Name = "lblReplicationSlot";
            this.lblReplicationSlot.Size = new System.Drawing.Size(65, 13);
            this.lblReplicationSlot.TabIndex = 8;
            this.lblReplicationSlot.Text = "Amount";
            // 
            // cmbReplicationSlot
            // 
            this.cmbReplicationSlot.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbReplicationSlot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbReplicationSlot.FormattingEnabled = true;
            this.cmbReplicationSlot.Location = new System.Drawing.Point(85, 91);
            this.cmbReplicationSlot.Name = "cmbReplicationSlot";
            this.cmbReplicationSlot.Size = new System.Drawing.Size(195, 21);
            this.cmbReplicationSlot.TabIndex = 9;
            // 
            // lblStateVariable
            // 
            this.lblStateVariable.AutoSize = true;
            this.lblStateVariable.Location = new System.Drawing.Point(0, 124);
            this.lblStateVariable.Name = "lblProcessingMode";
            this.lblStateVariable.Size = new System.Drawing.Size(65, 13);
            this.lblStateVariable.TabIndex = 10;
            this.lblStateVariable.Text = "State variable";
            // 
            // cmbStateVariable
            // 
            this.cmbStateVariable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbStateVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStateVariable.FormattingEnabled = true;
            this.cmbStateVariable.Location = new System.Drawing.Point(85, 121);
            this.cmbStateVariable.Name = "cmbStateVariable";
            this.cmbStateVariable.Size = new System.Drawing.Size(195, 21);
            this.cmbStateVariable.TabIndex = 11;
            this.cmbStateVariable.SelectedIndexChanged += new System.EventHandler(this.cmbStateVariables_SelectedIndexChanged);
            // 
            // CDCSourcePlusGeneralPage
            // 
            this.Controls.Add(this.cmbConnection);
            this.Controls.Add(this.lblConnection);
            this.Controls.Add(this.btnAddConnection);
            this.Controls.Add(this.cmbTables);
            this.Controls.Add(this.lblTables);
            this.Controls.Add(this.lblCaptureInstance);
            this.Controls.Add(this.txtCaptureInstance);
            this.Controls.Add(this.lblProcessingMode);
            this.Controls.Add(this.cmbProcessingMode);
            this.Controls.Add(this.lblReplicationSlot);
            this.Controls.Add(this.cmbReplicationSlot);
            this.Controls.Add(this.lblStateVariable);
            this.Controls.Add(this.cmbStateVariable);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CDCSourcePlusGeneralPage";
            this.Size = new System.Drawing.Size(370, 278);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure wins: connection, table, capture
        /// instance or publication, slot (PostgreSQL only), then state variable. A connection is
        /// opened here only to pick the database-specific message and to decide whether the slot is
        /// required.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string errormsg)
        {
            PageValidationStatus validationStatus = PageValidationStatus.Valid;
            errormsg = string.Empty;

            if (string.IsNullOrEmpty(cmbConnection.Text))
            {
                errormsg = Res.Common.InvalidConnection;
                return PageValidationStatus.Error;
            }

            DbConnection connect = GetDbConnection();
            var db = new DatabaseDetermine(connect);
            if (connect != null)
            {
                connect.Dispose();
            }
            if (string.IsNullOrEmpty(cmbTables.Text))
            {
                errormsg = Res.CDCSourcePlus.CDCTableNotSpecified;
                validationStatus = PageValidationStatus.Error;
            }
            else if (string.IsNullOrEmpty(txtCaptureInstance.Text))
            {
                if (db.AdoNet.IsPostgre)
                {
                    errormsg = Res.CDCSourcePlus.LogicalPublicationNotSpecified;
                }
                else
                {
                    errormsg = Res.CDCSourcePlus.CaptureInstanceNotSpecified;
                }
                validationStatus = PageValidationStatus.Error;
            }
            else if (db.AdoNet.IsPostgre && string.IsNullOrEmpty(cmbReplicationSlot.Text))
            {
                errormsg = Res.CDCSourcePlus.ReplicationSlotNotSpecified;
                validationStatus = PageValidationStatus.Error;
            }
            else if (string.IsNullOrEmpty(cmbStateVariable.Text))
            {
                errormsg = Res.CDCSourcePlus.StateVariableNotSpecified;
                validationStatus = PageValidationStatus.Error;
            }
            return validationStatus;
        }

        protected override void LoadData()
        {
            // Together with _Initialized, this makes loading happen exactly once: on the first
            // call made while the parent form is visible.
            if (!ParentForm.Visible)
            {
                return;
            }

            if (_Initialized)
            {
                return;
            }

            try
            {
                LoadVariables();

                LoadConnections();
                // This fires cmbConnection_SelectedIndexChanged, which returns at once because the
                // text equals the stored Connection. That is why the stored capture instance is
                // not cleared here.
                cmbConnection.SelectedItem = Connection;
                cmbTables.Enabled = !string.IsNullOrEmpty(cmbConnection.Text);
                RefreshTables();
                SelectTable(Table);

                DbConnection connect = GetDbConnection();
                database = new DatabaseDetermine(connect);

                txtCaptureInstance.Text = CaptureInstance;
                // The same text box holds a SQL Server capture instance or a PostgreSQL logical
                // publication, so only its label changes.
                lblCaptureInstance.Text = database.AdoNet.IsPostgre ? Res.CDCSourcePlus.LogicalPublication : Res.CDCSourcePlus.CaptureInstance;

                if (database.AdoNet.IsPostgre)
                {
                    LoadReplicationSlots();
                }

                cmbReplicationSlot.SelectedItem = ReplicationSlot;
                cmbProcessingMode.SelectedIndex = (int)ProcessingMode;
                cmbStateVariable.SelectedItem = StateVariable;
                ShowHideComboControlItems(database.AdoNet.IsPostgre);
                if (connect != null)
                {
                    connect.Dispose();
                }

                // Baseline key, so a first save without changes does not rebuild metadata.
                actCS = Connection + Table + ProcessingMode;
                _Initialized = true;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        private void LoadConnections()
        {
            cmbConnection.Items.Clear();
            // Connections of both provider kinds share one list, and the database kind is worked
            // out later from the opened connection.
            cmbConnection.Items.AddRange(GetConnections(UtilsUI.OLEDBConnString));
            cmbConnection.Items.AddRange(GetConnections(UtilsUI.OLEDBConnStringPostgres));
        }

        /// <summary>
        /// The slot controls occupy the same position as the processing mode controls, so exactly
        /// one pair is shown.
        /// </summary>
        private void ShowHideComboControlItems(bool isPostgres)
        {
            lblProcessingMode.Visible = !isPostgres;
            cmbProcessingMode.Visible = !isPostgres;
            lblReplicationSlot.Visible = isPostgres;
            cmbReplicationSlot.Visible = isPostgres;
        }

        /// <summary>
        /// Each entry from GetTables is split on '|'. For example, "17|dbo.Orders" gives ObjID "17"
        /// and Name "dbo.Orders". An entry without '|' becomes the Name with an empty ObjID.
        /// </summary>
        private void RefreshTables()
        {
            cmbTables.Items.Clear();

            foreach (string s in GetTables(null))
            {
                string[] p = s.Split('|');
                cmbTables.Items.Add(new ComboItem() { ObjID = (p.Length > 1 ? p[0] : string.Empty), Name = (p.Length > 1 ? p[1] : p[0]) });
            }
        }

        private void LoadReplicationSlots()
        {
            // Cleared first so that switching between connections does not pile up slot names.
            cmbReplicationSlot.Items.Clear();
            DbConnection connect = GetDbConnection();
            cmbReplicationSlot.Items.AddRange(CDCSourcePlus.GetLogicalReplicationSlots(connect));
        }

        /// <summary>
        /// Selects the first entry whose name matches, ignoring case. With no match, the current
        /// selection stays.
        /// </summary>
        private void SelectTable(string t)
        {
            foreach (ComboItem i in cmbTables.Items)
            {
                if (string.Equals(i.Name, t, StringComparison.OrdinalIgnoreCase))
                {
                    cmbTables.SelectedItem = i;
                    break;
                }
            }
        }

        private void LoadProcessingModes()
        {
            cmbProcessingMode.Items.Clear();
            // The DataSource is reset to null before rebinding, so the enum array replaces any
            // earlier binding.
            cmbProcessingMode.DataSource = null;
            cmbProcessingMode.DataSource = Enum.GetValues(typeof(CDCSourcePlus.CDCProcessingMode));
        }

        private void LoadVariables()
        {
            // Only String-typed variables are offered. The fixed "empty" and "new variable"
            // entries come first, and the change handler recognises them by text.
            string[] variables = GetVariables(false, new List<TypeCode>(new TypeCode[] { TypeCode.String }));
            cmbStateVariable.Items.Clear();
            cmbStateVariable.Items.Add(Res.Common.EmptyVariable);
            cmbStateVariable.Items.Add(Res.Common.NEW_VARIABLE);
            cmbStateVariable.Items.AddRange(variables);
        }

        /// <summary>
        /// Hides the page, then saves it. The save handler's result decides whether hiding
        /// succeeds, and the message is always left empty.
        /// </summary>
        protected override bool DoHidePage(out string message)
        {
            message = string.Empty;
            Visible = false;
            return SavePage();
        }

        private void cmbConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string c = cmbConnection.Text;
            // Guards against programmatic selections of the already stored connection, such as in
            // LoadData. Without it, they would clear the capture instance and re-query the
            // database.
            if (c == Connection)
            {
                return;
            }
            txtCaptureInstance.Text = string.Empty;
            // The new name is stored before the checks below. A connection rejected as unsupported
            // or not enabled stays stored, and its table list is left empty.
            Connection = c;

            DbConnection connect = GetDbConnection();
            DatabaseDetermine db = new DatabaseDetermine(connect);
            // Only SQL Server and PostgreSQL through ADO.NET are accepted. SQL Server must be
            // CDC-enabled and PostgreSQL must have logical decoding on, and each failure shows its
            // own message.
            if (!db.IsAdoNet || (!db.AdoNet.IsSqlServer && !db.AdoNet.IsPostgre))
            {
                cmbTables.Items.Clear();
                DisplayErrorMessage(new Exception(Res.CDCSourcePlus.UnsupportedDatabase));
                return;
            }
            if (db.AdoNet.IsSqlServer && !CDCSourcePlus.CheckIfDatabaseIsCdcEnabled(connect))
            {
                cmbTables.Items.Clear();
                DisplayErrorMessage(new Exception(Res.CDCSourcePlus.DatabaseIsNotCDCEnabled));
                return;
            }
            if (db.AdoNet.IsPostgre && !CDCSourcePlus.IsLogicalDecodingEnabled(connect))
            {
                cmbTables.Items.Clear();
                DisplayErrorMessage(new Exception(Res.CDCSourcePlus.LogicalDecodingDisabled));
                return;
            }

            lblCaptureInstance.Text = db.AdoNet.IsPostgre ? Res.CDCSourcePlus.LogicalPublication : Res.CDCSourcePlus.CaptureInstance;

            RefreshTables();
            ShowHideComboControlItems(db.AdoNet.IsPostgre);
            if (db.AdoNet.IsPostgre)
            {
                LoadReplicationSlots();
            }

            // Enable tables combobox
            cmbTables.Enabled = !string.IsNullOrEmpty(cmbConnection.Text);

            if (connect != null)
            {
                connect.Dispose();
            }
            FireValidationChangedEvent();
        }

        /// <summary>
        /// The capture instance is derived from the selected table. For PostgreSQL, the displayed
        /// name is split on '.' and quotes are trimmed, e.g. "public"."orders" gives schema public
        /// and table orders. An empty publication result means the table is not published, and an
        /// error is shown. SQL Server looks up by the item's ObjID.
        /// </summary>
        private void cmbTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboItem t = (ComboItem)cmbTables.SelectedItem;

            DbConnection connect = GetDbConnection();
            if (new DatabaseDetermine(connect).AdoNet.IsPostgre)
            {
                string[] qualifiedTableName = cmbTables.Text.Split('.');
                string schemaName = qualifiedTableName[0].Trim('"');
                string tableName = qualifiedTableName[1].Trim('"');
                txtCaptureInstance.Text = CDCSourcePlus.GetLogicalPublication(connect, schemaName, tableName);
                if (string.IsNullOrEmpty(txtCaptureInstance.Text))
                {
                    DisplayErrorMessage(new Exception(Res.CDCSourcePlus.TableNotConfForReplication));
                }
            }
            else
            {
                txtCaptureInstance.Text = CDCSourcePlus.GetCaptureInstance(connect, t.ObjID);
            }
        }

        private void AddConnection_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The menu position picks the provider. Items were added in the constructor in the
            // same order as this array.
            int i = e.ClickedItem.Owner.Items.IndexOf(e.ClickedItem);
            string provider = new string[]{UtilsUI.OLEDBConnString, UtilsUI.OLEDBConnStringPostgres}[i];

            ConnectionManager newConnection = NewConnection(provider);
            if (newConnection != null)
            {
                LoadConnections();
                // Selecting the new connection by name runs cmbConnection_SelectedIndexChanged,
                // which validates it and loads its tables.
                cmbConnection.SelectedItem = newConnection.Name;
            }
        }

        /// <summary>
        /// Setting SelectedIndex to -1 re-enters this handler and is ignored by the first check.
        /// After a variable is created, selecting its qualified name re-enters too and stores it
        /// through the last branch. Cancelling the prompt or choosing the empty entry clears the
        /// stored variable.
        /// </summary>
        private void cmbStateVariables_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbStateVariable.SelectedIndex != -1)
            {
                string str = cmbStateVariable.Text;
                if (str == Res.Common.NEW_VARIABLE)
                {
                    Variable v = (ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService).PromptAndCreateVariable(
                        this, null, Res.CDCSourcePlus.StateVariable, string.Empty, typeof(string));

                    if (v != null)
                    {
                        LoadVariables();
                        cmbStateVariable.SelectedItem = v.QualifiedName;
                    }
                    else
                    {
                        cmbStateVariable.SelectedIndex = -1;
                        StateVariable = string.Empty;
                        FireValidationChangedEvent();
                    }
                }
                else if (str == Res.Common.EmptyVariable)
                {
                    cmbStateVariable.SelectedIndex = -1;
                    StateVariable = string.Empty;
                    FireValidationChangedEvent();
                }
                else if (StateVariable != str)
                {
                    StateVariable = str;
                    FireValidationChangedEvent();
                }
            }
        }

        /// <summary>
        /// These properties read and write the component's custom properties by their keys. Every
        /// change made through the page goes straight into the component metadata.
        /// </summary>
        private string Table
        {
            get { return GetPropertyAsString(CDCSourcePlus.Consts.CDCTable); }
            set { SetProperty(CDCSourcePlus.Consts.CDCTable, value); }
        }

        private CDCSourcePlus.CDCProcessingMode ProcessingMode
        {
            // When the property is not set, the mode defaults to 0.
            get { return (CDCSourcePlus.CDCProcessingMode)GetPropertyAsInt(CDCSourcePlus.Consts.ProcessingMode, 0); }
            set { SetProperty(CDCSourcePlus.Consts.ProcessingMode, value); }
        }

        private string StateVariable
        {
            get { return GetPropertyAsString(CDCSourcePlus.Consts.CDCStateVariable); }
            set { SetProperty(CDCSourcePlus.Consts.CDCStateVariable, value); }
        }

        private string ReplicationSlot
        {
            get { return GetPropertyAsString(CDCSourcePlus.Consts.ReplicationSlot); }
            set { SetProperty(CDCSourcePlus.Consts.ReplicationSlot, value); }
        }

        private string CaptureInstance
        {
            get { return GetPropertyAsString(CDCSourcePlus.Consts.CaptureInstance); }
            set { SetProperty(CDCSourcePlus.Consts.CaptureInstance, value); }
        }
    }
}
