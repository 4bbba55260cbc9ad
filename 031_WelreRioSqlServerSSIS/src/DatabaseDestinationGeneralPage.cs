/*
 * Provides the General page of the database destination's editor, where the user picks a
 * connection, target table, action, batch size and, for some engines, identity insert and extra
 * settings. Each control's change handler writes the chosen value into a component property. It
 * then opens a short-lived DbConnection through GetDbConnection and wraps it in a
 * DatabaseDetermine to learn the engine. The page uses that engine to rebuild the dependent
 * controls: the action list, the batch-size limits, the identity-insert checkbox and the property
 * grid. On save, the page pushes the control values back into the properties and calls
 * SetupMetadata again when the connection, the table or, for result components, the action has
 * changed since the last load or save.
 */
using WelreRio.PostgreSQL;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.vendor.example/ssis/database-destination")]
    internal sealed class DatabaseDestinationGeneralPage : BaseDataFlowComponentPage
    {
        private ConnectionSelector _connection;
        private Label _connectionLabel;
        private ComboBox _table;
        private ComboBox _action;
        private Label _actionLabel;
        private Label _tableLabel;
        private MenuButton _connect;
        private NumericUpDown _batchSize;
        private Label _batchSizeLabel;
        private ContextMenuStrip _contextMenu;
        private System.ComponentModel.IContainer components;
        private PropertyGrid _propertyGrid;
        private CheckBox _identityInsert;

        /// <summary>
        /// Engine detector kept from the last load or successful save; the save handler reads its
        /// IsResultComponent flag to decide whether an action change alone needs new metadata.
        /// </summary>
        private DatabaseDetermine dest;
        /// <summary>
        /// Action as of the last load or save, compared on the next save to detect an action
        /// change.
        /// </summary>
        private DatabaseDestination.ActionTypes prevAction;
        /// <summary>
        /// Name of the connection the batch-size control was last set up for; SetupBatchSize skips
        /// its work while this equals Connection, and setting it to null forces a rerun.
        /// </summary>
        private string batchSizeConnection;
        /// <summary>
        /// Identity column found by the last SetIdentityColumn call, or null when there was no
        /// connection, engine or table, or the lookup failed.
        /// </summary>
        private string identityColumn;
        /// <summary>
        /// Whether SetIdentityColumn decided the identity-insert checkbox should be shown.
        /// </summary>
        private bool identityInsertVisibile;
        /// <summary>
        /// Connection name followed by table name as of the last load or save; for example,
        /// connection "Src" and table "Orders" give "SrcOrders". A different value on save means
        /// metadata must be rebuilt.
        /// </summary>
        private string currentParams = string.Empty;

        /// <summary>
        /// It'll be raised just before the Action is changed.
        /// </summary>
        public event EventHandler BeforeActionChanged;

        /// <summary>
        /// It'll be raised just before
        /// the DestinationEditor Props are Saved.
        /// </summary>
        public event EventHandler BeforeSave;

        // Ctor
        public DatabaseDestinationGeneralPage()
        {
            InitializeComponent();
            // The order of these four items must match the array in the click handler below,
            // because the handler maps a clicked item to its connection type by position.
            _contextMenu.Items.Add(Res.DatabaseDestination.GeneralPage_ContextMenu_AdoNetConnection);
            _contextMenu.Items.Add(Res.DatabaseDestination.GeneralPage_ContextMenu_OleDbConnection);
            _contextMenu.Items.Add(Res.DatabaseDestination.GeneralPage_ContextMenu_OdbcConnection);
            _contextMenu.Items.Add(Res.DatabaseDestination.GeneralPage_ContextMenu_UserConnection);
            _contextMenu.ItemClicked += (sender, e) =>
            {
                // Position of the clicked item in the menu, from 0 to 3, used to index the
                // matching resource string.
                var item = e.ClickedItem.Owner.Items.IndexOf(e.ClickedItem);
                var connectionType = new[] {
                        Res.DatabaseDestination.GeneralPage_ContextMenu_AdoNetConnection,
                        Res.DatabaseDestination.GeneralPage_ContextMenu_OleDbConnection,
                        Res.DatabaseDestination.GeneralPage_ContextMenu_OdbcConnection,
                        Res.DatabaseDestination.GeneralPage_ContextMenu_UserConnection
            }[item];
                // A null result leaves the list and selection untouched; otherwise the list is
                // reloaded so the new manager appears, and then it is selected by name.
                var cm = NewConnection(connectionType);
                if (cm != null)
                {
                    PopulateConnections();
                    _connection.SelectByName(cm.Name);
                }
            };
            // Save handler: returns false to report a failed save, after the error has been shown.
            SavePageState += (sender, e) =>
            {
                var result = true;
                using (new WaitCursor())
                {
                    try
                    {
                        if (BeforeSave != null)
                        {
                            // Subscribers run before any property is written, so they still see
                            // the values from before the save.
                            BeforeSave(this, EventArgs.Empty);
                        }
                        Connection = _connection.Text;
                        // The NumericUpDown limits keep this between 1 and 100000, so the cast to
                        // int cannot overflow.
                        RowsPerBatch = (int)_batchSize.Value;
                        // Anything other than a TeradataDestinationSettings object in the grid,
                        // including null, clears the stored settings string.
                        DestinationSettingsProperty = _propertyGrid.SelectedObject is TeradataDestinationSettings ?
                            (_propertyGrid.SelectedObject as TeradataDestinationSettings).ToString() : string.Empty;

                        var currentParamsLocal = Connection + Table;
                        // With no connection chosen, metadata, currentParams, dest and prevAction
                        // are all left unchanged.
                        if (!string.IsNullOrEmpty(Connection))
                        {
                            if (currentParamsLocal != currentParams)
                            {
                                // Metadata is rebuilt when the connection or table differs from
                                // the last load or save.
                                SetupMetadata(true);
                            }
                            else if (dest != null && dest.IsResultComponent && prevAction != ActionType)
                            {
                                // For a result component, the action alone changes the metadata,
                                // so the metadata is rebuilt even when the connection and table
                                // are unchanged.
                                SetupMetadata(true);
                            }
                            currentParams = currentParamsLocal;
                            using (var connection = GetDbConnection())
                            {
                                // A fresh connection is opened only to rebuild the engine
                                // detector, and the using block disposes it right away; a null
                                // connection leaves dest null.
                                dest = connection == null ? null : new DatabaseDetermine(connection);
                            }
                            prevAction = ActionType;
                        }
                    }
                    catch (Exception exc)
                    {
                        DisplayErrorMessage(exc);
                        result = false;

                        // These three fields are copied before ShowPage so that, whatever ShowPage
                        // does to them, the values from before the failed save are put back
                        // afterwards.
                        var tParams = currentParams;
                        var tDest = dest;
                        var tAction = prevAction;
        
                        ShowPage();
                        
                        currentParams = tParams;
                        dest = tDest;
                        prevAction = tAction;
                    }
                }
                return result;
            };
        }

        // PRIVATE CLASSES ///////////////////////////////////////////////////
        private static class Consts
        {
            /// <summary>
            /// Text of the Merge action.
            /// </summary>
            public const string MergeAction = "Merge";

            /// <summary>
            /// Resource names of four actions, in the order Insert, Update, Upsert, incremental
            /// update.
            /// </summary>
            public static readonly string[] Actions = new[] { 
                Res.DatabaseDestination.GeneralPage_ActionType_Insert, 
                Res.DatabaseDestination.GeneralPage_ActionType_Update, 
                Res.DatabaseDestination.GeneralPage_ActionType_Upsert, 
                Res.DatabaseDestination.GeneralPage_ActionType_Increment_Update
            };
        }

        // PUBLIC METHODS ////////////////////////////////////////////////////
        /// <summary>
        /// It attempts to create
        /// a DbConnection Class out of the
        /// unerlying <see cref="Connection"/>.
        /// </summary>
        public DbConnection GetDbConnection()
        {
            // Stays null when there is no connection manager, when it is offline, or when
            // acquiring a connection throws; the error is shown to the user instead of being
            // rethrown. Callers own the returned connection and dispose it.
            DbConnection conn = null;
            using (new WaitCursor())
            {
                try
                {
                    var cm = GetConnectionManager(Connection);
                    if (cm != null && !cm.OfflineMode)
                    {
                        // The PostgreSQL manager is matched by exact runtime type, not by
                        // interface, and it hands out its own connection object, which is
                        // connected and then cast to DbConnection.
                        if (cm.InnerObject.GetType() == typeof(PostgresConnectionManager))
                        {
                            conn = (DbConnection)((WelreRio.PostgreSQL.Connection)cm.AcquireConnection(null)).Connect(false);
                        }
                        else
                        {
                            // Every other manager is asked for a schema connection through the
                            // SSIS database-parameters interface.
                            IDTSConnectionManagerDatabaseParameters100 cmp =
                                cm.InnerObject as IDTSConnectionManagerDatabaseParameters100;
                            conn = cmp.GetConnectionForSchema() as DbConnection;
                        }
                    }
                }
                catch (Exception exc)
                {
                    UtilsUI.ShowException(Res.Common.ConnectionFailed, exc);
                }
            }

            return conn;
        }

        /// <summary>
        /// What the UI mappings are kept for (written from the editor's callers, which hand it to the
        /// mappings' action parameter): the action picked on this page.
        /// </summary>
        internal DatabaseDestination.ActionTypes GetDbConnectionString()
        {
            // Returns the same stored value as the ActionType property.
            return ActionType;
        }

        #region IProperties Implementation

        internal DatabaseDestination.ActionTypes ActionType
        {
            // Reads the stored action as an int, passing 1 as the fallback argument, and casts it
            // to the action enum.
            get { return (DatabaseDestination.ActionTypes)GetPropertyAsInt(DatabaseDestination.Consts.Action, 1); }
            private set { SetProperty(DatabaseDestination.Consts.Action, value); }
        }
        private string Table
        {
            get { return (GetPropertyAsString(DatabaseDestination.Consts.Table)); }
            set { SetProperty(DatabaseDestination.Consts.Table, value); }
        }
        private int RowsPerBatch
        {
            // Reads the stored batch size, passing 1 as the fallback argument.
            get { return (GetPropertyAsInt(DatabaseDestination.Consts.BatchSize, 1)); }
            set { SetProperty(DatabaseDestination.Consts.BatchSize, value); }
        }
        private bool EnableIdentityInsert
        {
            get { return (GetPropertyAsBool(DatabaseDestination.Consts.IdentityInsert, false)); }
            set { SetProperty(DatabaseDestination.Consts.IdentityInsert, value); }
        }
        private string DestinationSettingsProperty
        {
            get { return (GetPropertyAsString(DatabaseDestination.Consts.CustomSettings)); }
            set { SetProperty(DatabaseDestination.Consts.CustomSettings, value); }
        }
        /// <summary>
        /// Read-only view of the identity column found by SetIdentityColumn.
        /// </summary>
        internal string IdentityColumn => identityColumn;

        #endregion

        #region InitializeComponent Members

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer
        /// might not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._connection = new WelreRio.SqlServer.SSIS.ConnectionSelector();
            this._connectionLabel = new System.Windows.Forms.Label();
            this._connect = new WelreRio.SqlServer.SSIS.MenuButton();
            this._contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._table = new System.Windows.Forms.ComboBox();
            this._action = new System.Windows.Forms.ComboBox();
            this._actionLabel = new System.Windows.Forms.Label();
            this._tableLabel = new System.Windows.Forms.Label();
            this._batchSize = new System.Windows.Forms.NumericUpDown();
            this._batchSizeLabel = new System.Windows.Forms.Label();
            this._propertyGrid = new System.Windows.Forms.PropertyGrid();
            this._identityInsert = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this._batchSize)).BeginInit();
            this.SuspendLayout();
            // 
            // _connection
            // 
            this._connection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._connection.FormattingEnabled = true;
            this._connection.Location = new System.Drawing.Point(85, 1);
            this._connection.Name = "_connection";
            this._connection.Size = new System.Drawing.Size(234, 21);
            this._connection.TabIndex = 2;
            this._connection.SelectedIndexChanged += new System.EventHandler(this.OnConnectionSelectedIndexChanged);
            // 
            // _connectionLabel
            // 
            this._connectionLabel.AutoSize = true;
            this._connectionLabel.Location = new System.Drawing.Point(0, 4);
            this._connectionLabel.Name = "_connectionLabel";
            this._connectionLabel.Size = new System.Drawing.Size(65, 13);
            this._connectionLabel.TabIndex = 1;
            this._connectionLabel.Text = "Connection:";
            // 
            // _connect
            // 
            this._connect.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._connect.Location = new System.Drawing.Point(325, 0);
            this._connect.Menu = this._contextMenu;
            this._connect.Name = "_connect";
            this._connect.ShowMenuUnderCursor = false;
            this._connect.Size = new System.Drawing.Size(55, 18);
            this._connect.TabIndex = 3;
            this._connect.Text = "Add...";
            this._connect.UseVisualStyleBackColor = true;
            // 
            // _contextMenu
            // 
            this._contextMenu.Name = "_contextMenu";
            this._contextMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // _table
            // 
            this._table.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._table.Enabled = false;
            this._table.FormattingEnabled = true;
            this._table.Location = new System.Drawing.Point(85, 45);
            this._table.Name = "_table";
            this._table.Size = new System.Drawing.Size(234, 21);
            this._table.TabIndex = 9;
            this._table.SelectedIndexChanged += new System.EventHandler(this.OnTableSelectedIndexChanged);
            // 
            // _action
            // 
            this._action.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._action.FormattingEnabled = true;
            this._action.Items.AddRange(new object[] {
            "Insert",
            "Update",
            "Delete",
            "Upsert"});
            this._action.Location = new System.Drawing.Point(85, 23);
            this._action.Name = "_action";
            this._action.Size = new System.Drawing.Size(55, 21);
            this._action.TabIndex = 5;
            this._action.SelectedIndexChanged += (sender, e) =>
            {
                var newActionType = (DatabaseDestination.ActionTypes)_action.SelectedIndex;
                if (newActionType == ActionType)
                    return;

                if (BeforeActionChanged != null)
                    BeforeActionChanged(this, EventArgs.Empty);

                ActionType = newActionType;

                var conn = GetDbConnection();
                var dest = conn == null ? null : new DatabaseDetermine(conn);

                SetIdentityColumn(conn, dest);
                if (conn != null)
                    conn.Dispose();
                FireValidationChangedEvent();
            };
            // 
            // _actionLabel
            // 
            this._actionLabel.AutoSize = true;
            this._actionLabel.Location = new System.Drawing.Point(0, 26);
            this._actionLabel.Name = "_actionLabel";
            this._actionLabel.Size = new System.Drawing.Size(41, 13);
            this._actionLabel.TabIndex = 4;
            this._actionLabel.Text = "Action";
            // 
            // _tableLabel
            // 
            this._tableLabel.AutoSize = true;
            this._tableLabel.Location = new System.Drawing.Point(0, 48);
            this._tableLabel.Name = "_tableLabel";
            this._tableLabel.Size = new System.Drawing.Size(94, 13);
            this._tableLabel.TabIndex = 8;
            this._tableLabel.Text = "Table:";
            // 
            // _batchSize
            // 
            this._batchSize.Location = new System.Drawing.Point(85, 67);
            this._batchSize.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this._batchSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._batchSize.Name = "_batchSize";
            this._batchSize.Size = new System.Drawing.Size(55, 21);
            this._batchSize.TabIndex = 16;
            this._batchSize.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._batchSize.ValueChanged += new System.EventHandler(this.OnBatchSizeValueChanged);
            // 
            // _batchSizeLabel
            // 
            this._batchSizeLabel.AutoSize = true;
            this._batchSizeLabel.Location = new System.Drawing.Point(0, 70);
            this._batchSizeLabel.Name = "_batchSizeLabel";
            this._batchSizeLabel.Size = new System.Drawing.Size(59, 13);
            this._batchSizeLabel.TabIndex = 15;
            this._batchSizeLabel.Text = "Batch Size:";
            // 
            // _propertyGrid
            // 
            this._propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._propertyGrid.Location = new System.Drawing.Point(0, 97);
            this._propertyGrid.Name = "_propertyGrid";
            this._propertyGrid.Size = new System.Drawing.Size(370, 180);
            this._propertyGrid.TabIndex = 19;
            this._propertyGrid.ToolbarVisible = false;
            // 
            // _identityInsert
            // 
            this._identityInsert.AutoSize = true;
            this._identityInsert.Location = new System.Drawing.Point(162, 26);
            this._identityInsert.Name = "_identityInsert";
            this._identityInsert.Size = new System.Drawing.Size(96, 17);
            this._identityInsert.TabIndex = 6;
            this._identityInsert.Text = "Identity Insert";
            this._identityInsert.UseVisualStyleBackColor = true;
            this._identityInsert.CheckedChanged += (sender, e) =>
            {
                if (EnableIdentityInsert == _identityInsert.Checked)
                    return;
                EnableIdentityInsert = _identityInsert.Checked;
            };
            // 
            // DatabaseDestinationGeneralPage
            // 
            this.Controls.Add(this._identityInsert);
            this.Controls.Add(this._propertyGrid);
            this.Controls.Add(this._connection);
            this.Controls.Add(this._connectionLabel);
            this.Controls.Add(this._connect);
            this.Controls.Add(this._table);
            this.Controls.Add(this._action);
            this.Controls.Add(this._actionLabel);
            this.Controls.Add(this._tableLabel);
            this.Controls.Add(this._batchSize);
            this.Controls.Add(this._batchSizeLabel);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DatabaseDestinationGeneralPage";
            this.Size = new System.Drawing.Size(370, 278);
            ((System.ComponentModel.ISupportInitialize)(this._batchSize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        #region Overriden Methods
        /// <summary>
        /// Reports Ok whenever the page is hidden or the selected connection is offline, so checks
        /// that need a live connection never run in those states.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string error)
        {
            var status = PageValidationStatus.Ok;
            error = string.Empty;
            if (!Visible || _connection.IsSelectedConnectionOffline())
            {
                error = string.Empty;
                return PageValidationStatus.Ok;
            }

            // This MUST BE at VERY first place
            // to validate.
            if (string.IsNullOrEmpty(_connection.Text))
            {
                // An empty connection name is the only condition this page reports as an error.
                error = Res.Common.InvalidConnection;
                status = PageValidationStatus.Error;
            }

            return status;
        }

        protected override void LoadData()
        {
            // Loading is skipped until the editor form is shown, because the steps below open
            // connections and show message boxes.
            if (!ParentForm.Visible)
            {
                return;
            }
            try
            {
                // The order matters: connections must be listed before one is selected, the table
                // list depends on Connection, and SetupActions must add or remove Merge before the
                // stored action index is applied.
                PopulateConnections();
                _connection.SelectByName(Connection);
                PopulateTables();
                _table.SelectedItem = Table;

                var conn = GetDbConnection();

                dest = conn == null ? null : new DatabaseDetermine(conn);

                SetupActions(dest);
                var actionType = (int)ActionType;
                // Stored actions are matched by their position in the list. An action not offered by
                // this engine, such as Merge on a non-SQL Server database, falls back to the first
                // entry.
                if (actionType >= 0 && actionType < _action.Items.Count)
                {
                    // Applying the index also raises the action combo's change handler, which
                    // returns at once because the index equals the stored ActionType.
                    _action.SelectedIndex = actionType;
                }
                else
                {
                    _action.SelectedIndex = 0;
                }

                // Each setup step reuses the same connection, which is disposed only after all of
                // them finish.
                SetupBatchSize(conn, dest);
                SetupPropertyGrid(dest);
                SetIdentityColumn(conn, dest);

                if (conn != null)
                    conn.Dispose();

                _identityInsert.Checked = EnableIdentityInsert;
                // currentParams and prevAction are recorded last, so the next save compares
                // against what was just loaded.
                currentParams = Connection + Table;

                prevAction = ActionType;
            }
            catch (Exception exc)
            {
                // Any failure during loading is shown to the user and leaves the page partly
                // filled.
                DisplayErrorMessage(exc);
            }
        }

        protected override bool DoHidePage(out string error)
        {
            error = string.Empty;
            // Hiding the page first makes ValidatePageInternal report Ok, so saving a page that is
            // being hidden is not blocked by its own checks.
            Visible = false;
            return base.SavePage();
        }
        #endregion

        #region Events
        /// <summary>
        /// Runs whenever the connection combo changes, including when code selects an item; the
        /// equality check stops a rerun when the name is already stored.
        /// </summary>
        private void OnConnectionSelectedIndexChanged(object sender, EventArgs e)
        {
            var connection = _connection.Text;
            if (connection == Connection)
                return;

            Connection = connection;
            // Clearing these two values makes SetupBatchSize run again for the new connection, and
            // makes PopulateTables pass an empty table name to GetTables.
            batchSizeConnection = null;
            Table = string.Empty;

            PopulateTables();
            var conn = GetDbConnection();
            var dest = conn == null ? null : new DatabaseDetermine(conn);

            SetupActions(dest);
            SetupBatchSize(conn, dest);
            SetupPropertyGrid(dest);
            SetIdentityColumn(conn, dest);
            // Identity insert is turned off because the identity column from the old connection no
            // longer applies.
            EnableIdentityInsert = false;
            _identityInsert.Checked = false;
            if (conn != null)
                conn.Dispose();

            // All dependent controls are rebuilt before listeners are told that validation may
            // have changed.
            FireValidationChangedEvent();
        }

        private void OnTableSelectedIndexChanged(object sender, EventArgs e)
        {
            var table = _table.Text;
            if (table == Table)
                return;

            // Remembers whether no table was set before this change, because SetupBatchSize leaves
            // the cache empty when it meets an OLE DB connection without a table.
            bool prevNA = string.IsNullOrEmpty(Table);
            Table = table;

            var conn = GetDbConnection();
            var dest = conn == null ? null : new DatabaseDetermine(conn);

            // Batch size is rechecked only when going from no table to a table; for example, an
            // OLE DB connection first set up with an empty table has batchSizeConnection null, so
            // this call now probes bulk-load support for the chosen table.
            if (prevNA)
                SetupBatchSize(conn, dest);
            SetIdentityColumn(conn, dest);
            EnableIdentityInsert = false;
            _identityInsert.Checked = false;
            if (conn != null)
                conn.Dispose();

            FireValidationChangedEvent();
        }

        private void OnBatchSizeValueChanged(object sender, EventArgs e)
        {
            // SetupBatchSize writes to this control, and when it writes the stored value again
            // this check makes the handler return without reopening a connection.
            if (_batchSize.Value == RowsPerBatch)
                return;

            RowsPerBatch = (int)_batchSize.Value;
            var conn = GetDbConnection();
            var dest = conn == null ? null : new DatabaseDetermine(conn);

            // The property grid depends on the batch size, since the extra settings are shown only
            // when more than one row goes per batch.
            SetupPropertyGrid(dest);
            if (conn != null)
                conn.Dispose();

            FireValidationChangedEvent();
        }
        #endregion

        private void PopulateConnections()
        {
            // Connections from all four kinds of manager are merged into one list in this order:
            // ADO.NET, ODBC, OLE DB, user-defined.
            var connTypes = new List<ConnectionItem>();
            connTypes.AddRange(GetConnectionsWithStatus(Res.DatabaseDestination.GeneralPage_ContextMenu_AdoNetConnection));
            connTypes.AddRange(GetConnectionsWithStatus(Res.DatabaseDestination.GeneralPage_ContextMenu_OdbcConnection));
            connTypes.AddRange(GetConnectionsWithStatus(Res.DatabaseDestination.GeneralPage_ContextMenu_OleDbConnection));
            connTypes.AddRange(GetConnectionsWithStatus(Res.DatabaseDestination.GeneralPage_ContextMenu_UserConnection));
            _connection.SetConnections(connTypes.ToArray());
        }

        /// <summary>
        /// Keeps Merge in the action list only when one of the engine flags reports SQL Server,
        /// adding it at most once.
        /// </summary>
        private void SetupActions(DatabaseDetermine dest)
        {
            // There could be no selection if
            // no Connection is available for
            // the destination
            if (dest == null)
            {
                // Without a connection there is no engine to check, so Merge is removed.
                _action.Items.Remove(Res.DatabaseDestination.GeneralPage_ActionType_Merge);
                return;
            }

            // "Only SqlServer supports MERGE action."
            if (dest.OleDb.IsSqlServer
                || dest.Odbc.IsSqlServer
                || dest.AdoNet.IsSqlServer)
            {
                if (!_action.Items.Contains(Res.DatabaseDestination.GeneralPage_ActionType_Merge))
                {
                    _action.Items.Add(Res.DatabaseDestination.GeneralPage_ActionType_Merge);
                }
            }
            else
            {
                // If Merge is the current selection, the selection moves to the first action
                // before Merge is removed, so it is not left on an entry that is no longer in the
                // list.
                if (_action.SelectedIndex == (int)DatabaseDestination.ActionTypes.Merge)
                    _action.SelectedIndex = 0;
                _action.Items.Remove(Res.DatabaseDestination.GeneralPage_ActionType_Merge);
            }
        }
        private void PopulateTables()
        {
            // The table list is rebuilt from scratch and stays disabled when GetTables returns no
            // names.
            _table.Items.Clear();
            _table.Items.AddRange(
                GetTables(Table));
            _table.Enabled = _table.Items.Count > 0;
        }

        /// <summary>
        /// Looks up the identity column of Table and decides whether the identity-insert checkbox
        /// is shown.
        /// </summary>
        private void SetIdentityColumn(DbConnection conn, DatabaseDetermine dest)
        {
            try
            {
                // Both values are reset first, so a missing connection, a blank table or a failed
                // lookup leaves the checkbox hidden.
                identityColumn = null;
                identityInsertVisibile = false;

                // The first engine flag that matches wins, checked in the order OLE DB, then ODBC,
                // then ADO.NET.
                if (conn != null && dest != null && !string.IsNullOrWhiteSpace(Table))
                {
                    if (dest.OleDb.IsSqlServer)
                    {
                        identityColumn = SqlServerCommands.GetIdentityColumn(conn, Table);
                        // For SQL Server, the checkbox is shown only for the Insert, Upsert and
                        // Merge actions, and only when the table has an identity column.
                        identityInsertVisibile =
                            (ActionType == DatabaseDestination.ActionTypes.Insert || ActionType == DatabaseDestination.ActionTypes.Upsert || ActionType == DatabaseDestination.ActionTypes.Merge) &&
                            !string.IsNullOrWhiteSpace(identityColumn);
                    }
                    else if (dest.OleDb.IsOracle)
                    {
                        // For this engine the column is recorded but the checkbox stays hidden.
                        identityColumn = OracleCommands.GetIdentityColumn(conn, Table);
                    }
                    else if (dest.OleDb.IsSybase)
                    {
                        identityColumn = AseCommands.GetIdentityColumn(conn, Table);
                        // For this engine the checkbox is shown for any action whenever the table
                        // has an identity column.
                        identityInsertVisibile = !string.IsNullOrWhiteSpace(identityColumn);
                    }
                    else if (dest.OleDb.IsDB2)
                    {
                        identityColumn = DB2DatabaseCommands.GetIdentityColumn(conn, Table);
                    }
                    else if (dest.OleDb.IsIBMiDB2)
                    {
                        identityColumn = DB2DatabaseCommands.GetIBMiIdentityColumn(conn, Table);
                    }
                    else if (dest.Odbc.IsSqlServer)
                    {
                        identityColumn = SqlServerCommands.GetIdentityColumn(conn, Table);
                        identityInsertVisibile =
                            (ActionType == DatabaseDestination.ActionTypes.Insert || ActionType == DatabaseDestination.ActionTypes.Upsert || ActionType == DatabaseDestination.ActionTypes.Merge) &&
                            !string.IsNullOrWhiteSpace(identityColumn);
                    }
                    else if (dest.Odbc.IsOracle)
                    {
                        identityColumn = OracleCommands.GetIdentityColumn(conn, Table);
                    }
                    else if (dest.Odbc.IsMySql)
                    {
                        identityColumn = MySqlCommands.GetIdentityColumn(conn, Table);
                    }
                    else if (dest.Odbc.IsDB2)
                    {
                        identityColumn = DB2DatabaseCommands.GetIdentityColumn(conn, Table);
                    }
                    else if (dest.Odbc.IsSybase)
                    {
                        identityColumn = AseCommands.GetIdentityColumn(conn, Table);
                        identityInsertVisibile = !string.IsNullOrWhiteSpace(identityColumn);
                    }
                    else if (dest.Odbc.IsTeradata)
                    {
                        identityColumn = TeradataCommands.GetIdentityColumn(conn, Table);
                    }
                    else if (dest.Odbc.IsIBMiDB2)
                    {
                        identityColumn = DB2DatabaseCommands.GetIBMiIdentityColumn(conn, Table);
                    }
                    else if (dest.AdoNet.IsSqlServer)
                    {
                        identityColumn = SqlServerCommands.GetIdentityColumn(conn, Table);
                        identityInsertVisibile =
                            (ActionType == DatabaseDestination.ActionTypes.Insert || ActionType == DatabaseDestination.ActionTypes.Upsert || ActionType == DatabaseDestination.ActionTypes.Merge) &&
                            !string.IsNullOrWhiteSpace(identityColumn);
                    }
                    else if (dest.AdoNet.IsOracle)
                    {
                        identityColumn = OracleCommands.GetIdentityColumn(conn, Table);
                    }
                    else if (dest.AdoNet.IsMySql)
                    {
                        identityColumn = MySqlCommands.GetIdentityColumn(conn, Table);
                    }
                    else if (dest.AdoNet.IsDB2)
                    {
                        identityColumn = DB2DatabaseCommands.GetIdentityColumn(conn, Table);
                    }
                    else if (dest.AdoNet.IsSybase)
                    {
                        identityColumn = AseCommands.GetIdentityColumn(conn, Table);
                        identityInsertVisibile = !string.IsNullOrWhiteSpace(identityColumn);
                    }
                    else if (dest.AdoNet.IsTeradata)
                    {
                        identityColumn = TeradataCommands.GetIdentityColumn(conn, Table);
                    }
                }
            }
            catch (Exception exc)
            {
                // A lookup error is shown without being rethrown; the checkbox visibility below is
                // still applied.
                UtilsUI.ShowException(exc);
            }

            // Visibility is applied outside the try, so it always reflects the values reached,
            // even after an exception.
            _identityInsert.Visible = identityInsertVisibile;
        }

        /// <summary>
        /// Sets the value and the enabled state of the batch-size control for the current
        /// connection, and caches the result per connection name.
        /// </summary>
        private void SetupBatchSize(DbConnection conn, DatabaseDetermine dest)
        {
            if (batchSizeConnection == Connection)
                return;

            // Starts from the stored batch size and enabled state. They are changed only when the
            // engine cannot bulk-load, which forces 1 and disables the control.
            var defaultBatchSize = RowsPerBatch;
            var enabled = true;
            if (conn != null && dest != null)
            {
                using (new WaitCursor())
                {
                    try
                    {
                        // The cache is marked before probing, so a probe that throws is not
                        // repeated for the same connection.
                        batchSizeConnection = Connection;
                        if (dest.AdoNet.IsOracle)
                        {
                            // Looks for the bulk-copy class inside the assembly of the provider's
                            // connection type; a null result means that provider build cannot
                            // bulk-copy.
                            if (System.Type.GetType("Oracle.DataAccess.Client.OracleBulkCopy, " + conn.GetType().Assembly.FullName) == null)
                            {
                                defaultBatchSize = 1;
                                enabled = false;
                            }
                        }
                        else if (dest.AdoNet.IsDB2)
                        {
                            if (System.Type.GetType("IBM.Data.DB2.DB2BulkCopy, " + conn.GetType().Assembly.FullName) == null)
                            {
                                defaultBatchSize = 1;
                                enabled = false;
                            }
                        }
                        else if (dest.AdoNet.IsInformix)
                        {
                            if (System.Type.GetType("IBM.Data.Informix.IfxBulkCopy, " + conn.GetType().Assembly.FullName) == null)
                            {
                                defaultBatchSize = 1;
                                enabled = false;
                            }
                        }
                        else if (dest.IsOleDb)
                        {
                            if (string.IsNullOrEmpty(Table))
                            {
                                // The OLE DB probe needs a table, so with no table the cache is
                                // cleared and the check runs again once a table is chosen.
                                batchSizeConnection = null;
                            }
                            else
                            {
                                using (var bulk = new OleDbBulkCopy(conn, Table))
                                {
                                    // Asks the OLE DB bulk-copy helper whether this table can be
                                    // loaded in bulk.
                                    if (!bulk.IsBulkLoadSupported())
                                    {
                                        defaultBatchSize = 1;
                                        enabled = false;
                                    }
                                }
                            }
                        }
                        else if (!(dest.IsOdbc || dest.AdoNet.IsSqlServer || dest.AdoNet.IsSybase || dest.AdoNet.IsPostgre))
                        {
                            defaultBatchSize = 1;
                            enabled = false;
                        }
                    }
                    catch (Exception exc)
                    {
                        UtilsUI.ShowException(exc);
                    }
                }
            }

            // When the value changes, this raises OnBatchSizeValueChanged, which stores it; for
            // example, a stored 500 forced down to 1 becomes RowsPerBatch 1.
            _batchSize.Value = defaultBatchSize;
            _batchSize.Enabled = enabled;
        }

        /// <summary>
        /// Shows the extra settings grid only for the engine flagged by dest.Odbc.IsTeradata with
        /// more than one row per batch, and hides and empties it in every other case.
        /// </summary>
        private void SetupPropertyGrid(DatabaseDetermine dest)
        {
            if (dest == null)
            {
                _propertyGrid.SelectedObject = null;
                _propertyGrid.Visible = false;
                return;
            }
            if (dest.Odbc.IsTeradata &&
                RowsPerBatch > 1)
            {
                // The grid object is built from the stored settings string, and the save handler
                // writes its ToString text back into that property.
                _propertyGrid.SelectedObject = new TeradataDestinationEditorSettings(this.DestinationSettingsProperty);
                _propertyGrid.Visible = true;
                return;
            }

            _propertyGrid.SelectedObject = null;
            _propertyGrid.Visible = false;

        }

    }
}
