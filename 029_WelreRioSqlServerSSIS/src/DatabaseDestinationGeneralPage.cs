/*
 * Drives the general settings page of a database destination component: connection, action, target
 * table, rows per batch, identity handling and Teradata options. Each control handler writes its
 * value straight into a component property, then opens a short-lived DbConnection and uses
 * DatabaseDetermine to recompute what depends on the database type. LoadData fills the controls
 * and records a baseline (connection plus table, and action). The SavePageState handler compares
 * against that baseline to decide whether metadata must be rebuilt. The fields oldConnection,
 * oldBatchConnection, oldAction and dbDetermine carry state between these calls, so LoadData must
 * run before a save.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://www.vendor.example/ssis/database-destination")]
    internal sealed partial class DatabaseDestinationGeneralPage : BaseDataFlowComponentPage
    {
        /// <summary>
        /// Raised in cbAction_SelectedIndexChanged before the Action property is written, so
        /// subscribers still read the previous action.
        /// </summary>
        public event EventHandler BeforeActionChanged;

        /// <summary>
        /// Raised at the start of the save, before any control value is copied into the component
        /// properties.
        /// </summary>
        public event EventHandler BeforeSave;

        static class Consts
        {
            /// <summary>
            /// Four entries, matching the four items the designer puts into cbAction.
            /// </summary>
            public static readonly string[] Actions = new string[] { 
                LKS.lk.sed.cer.L.tj(-1031334811),
                LKS.lk.sed.cer.L.tj(-1031278420),
                LKS.lk.sed.cer.L.tj(-1031278409),
                LKS.lk.sed.cer.L.tj(-1031278526)};

            /// <summary>
            /// Appended as a fifth action item only for SQL Server connections; see
            /// AddRemoveMergeAction.
            /// </summary>
            public const string MergeAction = "Merge";
        }

        public DatabaseDestinationGeneralPage()
        {
            // The context menu items are added after InitializeComponent because cmsNewConnection
            // only exists once it has run.
            InitializeComponent();

            cmsNewConnection.Items.Add(LKS.lk.sed.cer.L.tj(-1031296898));
            cmsNewConnection.Items.Add(LKS.lk.sed.cer.L.tj(-1031334792));
            cmsNewConnection.Items.Add(LKS.lk.sed.cer.L.tj(-1031334909));
            cmsNewConnection.Items.Add(LKS.lk.sed.cer.L.tj(-1031297008));
            // The clicked item's position in this menu selects the connection type in
            // CmsNewConnection_ItemClicked, so the item order here matters.
            cmsNewConnection.ItemClicked += CmsNewConnection_ItemClicked;

            // The save logic runs through SavePageState, which is raised by the base page's save
            // (for example from DoHidePage).
            SavePageState += DatabaseDestinationGeneralPage_SavePageState;
        }

        /// <summary>
        /// Returns an open connection for the selected connection manager, or null when there is no
        /// manager, it is offline, or opening fails (the error is shown first). Every caller
        /// disposes the returned connection.
        /// </summary>
        public DbConnection GetDbConnection()
        {
            WaitCursor wc = new WaitCursor();

            DbConnection conn = null;
            try
            {
                ConnectionManager cm = GetConnectionManager(Connection);

                if (cm != null && !cm.OfflineMode)
                {
                    // Postgres managers hand out their own connection object, which is opened with
                    // Connect(false); other managers return a schema connection through the
                    // database parameters interface.
                    if (cm.InnerObject.GetType() == typeof(PostgresConnectionManager))
                        conn = (DbConnection)((PostgreSQL.Connection)cm.AcquireConnection(null)).Connect(false);
                    else
                        conn = (cm.InnerObject as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerDatabaseParameters100).GetConnectionForSchema() as DbConnection;
                }
            }
            catch (Exception exc)
            {
                UtilsUI.ShowException(Res.Common.ConnectionFailed, exc);
            }
            finally
            {
                // The wait cursor is released in finally so it is restored even when connecting
                // throws.
                wc.Dispose();
            }
            return conn;
        }

        /// <summary>
        /// Stored as an int property, with 1 as the fallback value passed to the reader; the setter
        /// is private so only this page changes it through the action list.
        /// </summary>
        internal DatabaseDestination.ActionTypes Action
        {
            get { return (DatabaseDestination.ActionTypes)GetPropertyAsInt(LKS.lk.sed.cer.L.tj(-1031303057), 1); }
            private set { SetProperty(LKS.lk.sed.cer.L.tj(-1031303057), value); }
        }

        string StagingTable
        {
            get { return GetPropertyAsString(LKS.lk.sed.cer.L.tj(-1031334896)); }
            set { SetProperty(LKS.lk.sed.cer.L.tj(-1031334896), value); }
        }

        int RowsPerBatch
        {
            get { return GetPropertyAsInt(LKS.lk.sed.cer.L.tj(-1031278244), 1); }
            set { SetProperty(LKS.lk.sed.cer.L.tj(-1031278244), value); }
        }

        private bool DisableIdentity
        {
            get { return GetPropertyAsBool(LKS.lk.sed.cer.L.tj(-1031334879), false); }
            set { SetProperty(LKS.lk.sed.cer.L.tj(-1031334879), value); }
        }

        string TeradataSettings
        {
            get { return GetPropertyAsString(LKS.lk.sed.cer.L.tj(-1031334852)); }
            set { SetProperty(LKS.lk.sed.cer.L.tj(-1031334852), value); }
        }

        internal string IdentityColumn { get { return identityColumn; } }

        /// <summary>
        /// Hidden pages and offline connections always pass, so validation never blocks on a
        /// database that cannot be reached; otherwise only an empty connection name is reported, as
        /// Incomplete.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string message)
        {
            PageValidationStatus status = PageValidationStatus.NoError;
            message = string.Empty;

            if (!Visible || cbConnection.IsSelectedConnectionOffline())
            {
                message = string.Empty;
                return PageValidationStatus.NoError;
            }

            if (string.IsNullOrEmpty(cbConnection.Text))
            {
                message = Res.Common.InvalidConnection;
                status = PageValidationStatus.Incomplete;
            }

            return status;
        }

        protected override void LoadData()
        {
            // Loading needs live connections and message boxes, so it is skipped until the owning
            // form is shown.
            if (!ParentForm.Visible)
            {
                return;
            }

            try
            {
                RefreshConnections();

                // Selecting the stored name fires cbConnection_SelectedIndexChanged, which returns
                // early because the text equals Connection, so StagingTable is not cleared here.
                cbConnection.SelectByName(Connection);

                // Must run before the table is selected, since the table list is built from
                // GetTables and cbTables is disabled when empty.
                RefreshTables();

                cbTables.SelectedItem = StagingTable;

                DbConnection conn = GetDbConnection();
                dbDetermine = conn != null ? new DatabaseDetermine(conn) : null;

                AddRemoveMergeAction(dbDetermine);

                // The enum name is matched against the item text; if the stored action is not
                // offered (for example Merge on a non-SQL Server database), the first action is
                // selected, which through the change handler writes index 0 into Action.
                string action = Action.ToString();

                if (cbAction.Items.Contains(action))
                    cbAction.SelectedItem = action;
                else
                    cbAction.SelectedIndex = 0;

                // Order matters: the connection must still be open for the batch, Teradata and
                // identity checks, and it is disposed only afterwards.
                SetupRowsPerBatch(conn, dbDetermine);

                cloneTeradataSettings(dbDetermine);

                SetupIdentityColumn(conn, dbDetermine);

                if (conn != null)
                    conn.Dispose();

                cbDisableIdentity.Checked = DisableIdentity;
                // Baseline for the save: the connection name and table joined without separator,
                // e.g. "Conn1" and "dbo.T" give "Conn1dbo.T".
                oldConnection = Connection + StagingTable;
                oldAction = Action;
            }
            catch (Exception exc)
            {
                DisplayErrorMessage(exc);
            }
        }

        protected override bool DoHidePage(out string message)
        {
            message = string.Empty;
            // The page is hidden before saving, so ValidatePageInternal treats it as valid during
            // the save.
            Visible = false;
            return this.SavePage();
        }

        /// <summary>
        /// Returns false when any step throws; the error is shown and the page is redisplayed.
        /// </summary>
        bool DatabaseDestinationGeneralPage_SavePageState(object sender, EventArgs e)
        {
            bool success = true;

            WaitCursor wc = new WaitCursor();
            try
            {
                if (BeforeSave != null)
                    BeforeSave(this, EventArgs.Empty);

                Connection = cbConnection.Text;
                RowsPerBatch = (int)nudRowsPerBatch.Value;
                // The Teradata options are kept as the string form of the grid's object, or an
                // empty string when the grid holds none.
                TeradataSettings = (pgGeneral.SelectedObject is TeradataDestinationSettings) ? ((TeradataDestinationSettings)pgGeneral.SelectedObject).ToString() : string.Empty;

                string con = Connection + StagingTable;

                if (!string.IsNullOrEmpty(Connection))
                {
                    bool resynch = false;

                    // Metadata is rebuilt when the connection or table differs from the baseline,
                    // or, for a result component, when the action changed.
                    if (oldConnection != con)
                        resynch = true;
                    else if (dbDetermine != null && dbDetermine.IsResultComponent && oldAction != Action)
                        resynch = true;

                    if (resynch)
                        SetupMetadata(true);

                    // The baseline is updated only after the metadata step so a failure inside
                    // SetupMetadata leaves the old value for the next attempt.
                    oldConnection = con;

                    DbConnection conn = GetDbConnection();
                    if (conn != null)
                    {
                        dbDetermine = new DatabaseDetermine(conn);
                        conn.Dispose();
                    }
                    else
                        dbDetermine = null;

                    oldAction = Action;
                }
            }
            catch (Exception exc)
            {
                DisplayErrorMessage(exc);
                success = false;
                // The three tracking fields are captured before ShowPage and restored after it, so
                // whatever the redisplay does to them, the values from before the failed save
                // remain.
                string oc = oldConnection;
                DatabaseDetermine od = dbDetermine;
                var oa = oldAction;

                ShowPage();

                oldConnection = oc;
                dbDetermine = od;
                oldAction = oa;
            }
            finally
            {
                wc.Dispose();
            }

            return success;
        }

        void cbConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string con = cbConnection.Text;

            // Guards against programmatic selection (as in LoadData) that would otherwise clear
            // the stored table.
            if (con == Connection)
                return;

            Connection = con;

            // Forces SetupRowsPerBatch to re-check bulk-load support for the new connection.
            oldBatchConnection = null;

            // A table name from the previous connection is not kept; RefreshTables then lists
            // tables for the new one.
            StagingTable = string.Empty;

            RefreshTables();

            DbConnection conn = GetDbConnection();
            dbDetermine = conn != null ? new DatabaseDetermine(conn) : null;

            AddRemoveMergeAction(dbDetermine);
            SetupRowsPerBatch(conn, dbDetermine);
            cloneTeradataSettings(dbDetermine);
            SetupIdentityColumn(conn, dbDetermine);

            if (conn != null)
                conn.Dispose();

            // The identity option belongs to a specific table, so it is reset whenever the
            // connection changes.
            DisableIdentity = false;

            cbDisableIdentity.Checked = false;

            this.FireValidationChangedEvent();
        }

        void cbAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list position is used directly as the enum value, so the items must stay in the
            // enum's order with Merge last at index 4.
            DatabaseDestination.ActionTypes a = (DatabaseDestination.ActionTypes)cbAction.SelectedIndex;

            if (a == Action)
                return;

            if (BeforeActionChanged != null)
                BeforeActionChanged(this, EventArgs.Empty);

            Action = a;

            DbConnection conn = GetDbConnection();
            DatabaseDetermine db = conn != null ? new DatabaseDetermine(conn) : null;
            // Re-evaluated because for SQL Server the identity checkbox is shown only for Insert,
            // InsertUpdate and Merge.
            SetupIdentityColumn(conn, db);
            if (conn != null)
                conn.Dispose();

            this.FireValidationChangedEvent();
        }

        void cbCatalog_SelectedIndexChanged(object sender, EventArgs e)
        {
            string tn = cbTables.Text;

            if (tn == StagingTable)
                return;

            // Batch support is checked here only when there was no table before, because for OLE
            // DB SetupRowsPerBatch needs a table and leaves oldBatchConnection null without one.
            bool wasEmpty = string.IsNullOrEmpty(StagingTable);
            StagingTable = tn;

            DbConnection conn = GetDbConnection();
            DatabaseDetermine db = conn != null ? new DatabaseDetermine(conn) : null;
            if (wasEmpty)
                SetupRowsPerBatch(conn, db);
            SetupIdentityColumn(conn, db);
            if (conn != null)
                conn.Dispose();

            // A new table may have a different identity column, so the option is cleared.
            DisableIdentity = false;
            cbDisableIdentity.Checked = false;

            this.FireValidationChangedEvent();
        }

        void nudRowsPerBatch_ValueChanged(object sender, EventArgs e)
        {
            // Also returns when the value was set to match the property, e.g. by SetupRowsPerBatch
            // restoring the stored value.
            if (nudRowsPerBatch.Value == RowsPerBatch)
                return;

            RowsPerBatch = (int)nudRowsPerBatch.Value;

            DbConnection conn = GetDbConnection();
            DatabaseDetermine db = conn != null ? new DatabaseDetermine(conn) : null;
            // The Teradata grid depends on RowsPerBatch being above 1, so it is rebuilt after
            // every change.
            cloneTeradataSettings(db);
            if (conn != null)
                conn.Dispose();

            this.FireValidationChangedEvent();
        }

        void CmsNewConnection_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            string[] connTypes = { LKS.lk.sed.cer.L.tj(-1031296898), LKS.lk.sed.cer.L.tj(-1031334135), LKS.lk.sed.cer.L.tj(-1031334909), LKS.lk.sed.cer.L.tj(-1031297008) };
            // The clicked item's index picks the entry at the same position in connTypes.
            int i = e.ClickedItem.Owner.Items.IndexOf(e.ClickedItem);

            ConnectionManager cm = NewConnection(connTypes[i]);
            // A null manager (nothing created) leaves the list and selection untouched.
            if (cm != null)
            {
                RefreshConnections();
                cbConnection.SelectByName(cm.Name);
            }
        }

        void cbDisableIdentity_CheckedChanged(object sender, EventArgs e)
        {
            // Prevents writing the property again when LoadData or a handler set the checkbox to
            // the stored value.
            if (DisableIdentity == cbDisableIdentity.Checked)
                return;

            DisableIdentity = cbDisableIdentity.Checked;
        }

        void RefreshConnections()
        {
            List<ConnectionItem> list = new List<ConnectionItem>();
            // Connections of four types are gathered into one list, in this order, for the
            // selector.
            list.AddRange(GetConnectionsWithStatus(LKS.lk.sed.cer.L.tj(-1031296898)));
            list.AddRange(GetConnectionsWithStatus(LKS.lk.sed.cer.L.tj(-1031334909)));
            list.AddRange(GetConnectionsWithStatus(LKS.lk.sed.cer.L.tj(-1031334135)));
            list.AddRange(GetConnectionsWithStatus(LKS.lk.sed.cer.L.tj(-1031297008)));
            cbConnection.SetConnections(list.ToArray());
        }

        /// <summary>
        /// Offers Merge only when the connection is SQL Server through OLE DB, ODBC or ADO.NET;
        /// with no connection info it is removed.
        /// </summary>
        void AddRemoveMergeAction(DatabaseDetermine dbDetermine)
        {
            if (dbDetermine == null)
            {
                cbAction.Items.Remove(Consts.MergeAction);
                return;
            }

            bool sqlserver = dbDetermine.OleDb.IsSqlServer || dbDetermine.Odbc.IsSqlServer || dbDetermine.AdoNet.IsSqlServer;

            if (sqlserver)
            {
                // Checked first so repeated calls never add a second Merge item.
                if (!cbAction.Items.Contains(Consts.MergeAction))
                    cbAction.Items.Add(Consts.MergeAction);
            }
            else
            {
                // Index 4 is Merge; selection moves to the first action before the item is
                // removed, which also updates Action through the change handler.
                if (cbAction.SelectedIndex == 4)
                    cbAction.SelectedIndex = 0;

                cbAction.Items.Remove(Consts.MergeAction);
            }
        }

        void RefreshTables()
        {
            // The list is rebuilt from scratch; the selected table is set by the callers after
            // this.
            cbTables.Items.Clear();

            cbTables.Items.AddRange(GetTables(StagingTable));

            // An empty list leaves the table box disabled.
            cbTables.Enabled = cbTables.Items.Count > 0;
        }

        /// <summary>
        /// Connection plus table at the last load or successful save; compared in the save to
        /// decide on a metadata rebuild.
        /// </summary>
        string oldConnection = string.Empty;
        /// <summary>
        /// Connection name for which batch support was last checked; null forces a new check.
        /// </summary>
        string oldBatchConnection;
        DatabaseDestination.ActionTypes oldAction;
        /// <summary>
        /// Database type info for the current connection, or null when none could be opened.
        /// </summary>
        DatabaseDetermine dbDetermine;
        string identityColumn;
        /// <summary>
        /// Decides whether cbDisableIdentity is visible after SetupIdentityColumn.
        /// </summary>
        bool showCheckIdentity = false;

        void SetupIdentityColumn(DbConnection conn, DatabaseDetermine db)
        {
            try
            {
                // Reset first so that no table, no connection, an unmatched provider or an
                // exception leaves no identity column and a hidden checkbox.
                identityColumn = null;
                showCheckIdentity = false;

                if (conn != null && db != null && !string.IsNullOrWhiteSpace(StagingTable))
                {
                    // Providers are tested OLE DB first, then ODBC, then ADO.NET, and the first
                    // match wins.
                    if (db.OleDb.IsSqlServer)
                    {
                        identityColumn = SqlServerCommands.GetIdentityColumn(conn, StagingTable);
                        // For SQL Server the checkbox appears only with an identity column and an
                        // Insert, InsertUpdate or Merge action; Oracle, DB2, MySQL, Teradata and
                        // IBM i only record the column.
                        showCheckIdentity = (Action == DatabaseDestination.ActionTypes.Insert || Action == DatabaseDestination.ActionTypes.InsertUpdate || Action == DatabaseDestination.ActionTypes.Merge) && !string.IsNullOrWhiteSpace(identityColumn);
                    }
                    else if (db.OleDb.IsOracle)
                        identityColumn = OracleCommands.GetIdentityColumn(conn, StagingTable);
                    else if (db.OleDb.IsSybase)
                    {
                        identityColumn = AseCommands.GetIdentityColumn(conn, StagingTable);
                        // For Sybase the checkbox appears whenever an identity column exists,
                        // regardless of action.
                        showCheckIdentity = !string.IsNullOrWhiteSpace(identityColumn);
                    }
                    else if (db.OleDb.IsDB2)
                        identityColumn = DB2DatabaseCommands.GetIdentityColumn(conn, StagingTable);
                    else if (db.OleDb.IsIBMiDB2)
                        identityColumn = DB2DatabaseCommands.GetIBMiIdentityColumn(conn, StagingTable);
                    else if (db.Odbc.IsSqlServer)
                    {
                        identityColumn = SqlServerCommands.GetIdentityColumn(conn, StagingTable);
                        showCheckIdentity = (Action == DatabaseDestination.ActionTypes.Insert || Action == DatabaseDestination.ActionTypes.InsertUpdate || Action == DatabaseDestination.ActionTypes.Merge) && !string.IsNullOrWhiteSpace(identityColumn);
                    }
                    else if (db.Odbc.IsOracle)
                        identityColumn = OracleCommands.GetIdentityColumn(conn, StagingTable);
                    else if (db.Odbc.IsMySql)
                        identityColumn = MySqlCommands.GetIdentityColumn(conn, StagingTable);
                    else if (db.Odbc.IsDB2)
                        identityColumn = DB2DatabaseCommands.GetIdentityColumn(conn, StagingTable);
                    else if (db.Odbc.IsSybase)
                    {
                        identityColumn = AseCommands.GetIdentityColumn(conn, StagingTable);
                        showCheckIdentity = !string.IsNullOrWhiteSpace(identityColumn);
                    }
                    else if (db.Odbc.IsTeradata)
                        identityColumn = TeradataCommands.GetIdentityColumn(conn, StagingTable);
                    else if (db.Odbc.IsIBMiDB2)
                        identityColumn = DB2DatabaseCommands.GetIBMiIdentityColumn(conn, StagingTable);
                    else if (db.AdoNet.IsSqlServer)
                    {
                        identityColumn = SqlServerCommands.GetIdentityColumn(conn, StagingTable);
                        showCheckIdentity = (Action == DatabaseDestination.ActionTypes.Insert || Action == DatabaseDestination.ActionTypes.InsertUpdate || Action == DatabaseDestination.ActionTypes.Merge) && !string.IsNullOrWhiteSpace(identityColumn);
                    }
                    else if (db.AdoNet.IsOracle)
                        identityColumn = OracleCommands.GetIdentityColumn(conn, StagingTable);
                    else if (db.AdoNet.IsMySql)
                        identityColumn = MySqlCommands.GetIdentityColumn(conn, StagingTable);
                    else if (db.AdoNet.IsDB2)
                        identityColumn = DB2DatabaseCommands.GetIdentityColumn(conn, StagingTable);
                    else if (db.AdoNet.IsSybase)
                    {
                        identityColumn = AseCommands.GetIdentityColumn(conn, StagingTable);
                        showCheckIdentity = !string.IsNullOrWhiteSpace(identityColumn);
                    }
                    else if (db.AdoNet.IsTeradata)
                        identityColumn = TeradataCommands.GetIdentityColumn(conn, StagingTable);
                }
            }
            catch (Exception exc)
            {
                UtilsUI.ShowException(exc);
            }

            // Applied outside the try so visibility is updated even after an error.
            cbDisableIdentity.Visible = showCheckIdentity;
        }

        /// <summary>
        /// Decides whether batching above one row is possible for the current connection and sets
        /// the spin box value and enabled state.
        /// </summary>
        void SetupRowsPerBatch(DbConnection conn, DatabaseDetermine db)
        {
            // Runs once per connection; callers reset oldBatchConnection to force a new check.
            if (oldBatchConnection == Connection)
                return;

            // Without a connection the stored value is shown and the box stays enabled. The value
            // must lie in 1 to 100000, the range set in the designer, or the assignment throws.
            int i = RowsPerBatch;
            bool en = true;
            if (conn != null && db != null)
            {
                WaitCursor wc = new WaitCursor();
                try
                {
                    // Recorded before probing so a failed probe is not repeated for the same
                    // connection.
                    oldBatchConnection = Connection;

                    if (db.AdoNet.IsOracle)
                    {
                        // For ADO.NET Oracle, DB2 and Informix, batching needs a particular type
                        // in the provider's own assembly; if it cannot be found, batching is fixed
                        // at 1 row and the box is disabled.
                        if (Type.GetType(LKS.lk.sed.cer.L.tj(-1031334111) + conn.GetType().Assembly.FullName) == null)
                        {
                            i = 1;
                            en = false;
                        }
                    }
                    else if (db.AdoNet.IsDB2)
                    {
                        if (Type.GetType(LKS.lk.sed.cer.L.tj(-1031334191) + conn.GetType().Assembly.FullName) == null)
                        {
                            i = 1;
                            en = false;
                        }
                    }
                    else if (db.AdoNet.IsInformix)
                    {
                        if (Type.GetType(LKS.lk.sed.cer.L.tj(-1031334152) + conn.GetType().Assembly.FullName) == null)
                        {
                            i = 1;
                            en = false;
                        }
                    }
                    else if (db.IsOleDb)
                    {
                        // Bulk-load support can only be tested against a table, so with no table
                        // the check is postponed by clearing oldBatchConnection.
                        if (string.IsNullOrEmpty(StagingTable))
                            oldBatchConnection = null;
                        else
                        {
                            using (OleDbBulkCopy bc = new OleDbBulkCopy(conn, StagingTable))
                            {
                                if (!bc.IsBulkLoadSupported())
                                {
                                    i = 1;
                                    en = false;
                                }
                            }
                        }
                    }
                    else if (!(db.IsOdbc || db.AdoNet.IsSqlServer || db.AdoNet.IsSybase || db.AdoNet.IsPostgre))
                    {
                        i = 1;
                        en = false;
                    }
                }
                catch (Exception exc)
                {
                    UtilsUI.ShowException(exc);
                }
                finally
                {
                    wc.Dispose();
                }
            }

            // A changed value fires nudRowsPerBatch_ValueChanged, which writes it into
            // RowsPerBatch and rebuilds the Teradata grid.
            nudRowsPerBatch.Value = i;
            nudRowsPerBatch.Enabled = en;
        }

        void cloneTeradataSettings(DatabaseDetermine db)
        {
            if (db == null)
            {
                pgGeneral.SelectedObject = null;
                pgGeneral.Visible = false;
                return;
            }

            // The grid is shown only for ODBC Teradata with batches above one row, built from the
            // stored settings string; e.g. RowsPerBatch 1 hides it.
            if (db.Odbc.IsTeradata && RowsPerBatch > 1)
            {
                pgGeneral.SelectedObject = new TeradataDestinationEditorSettings(TeradataSettings);
                pgGeneral.Visible = true;
            }
            else
            {
                pgGeneral.SelectedObject = null;
                pgGeneral.Visible = false;
            }
        }
    }
}
