/*
 * This is the General page of the database source editor, where a connection manager and then a
 * table/view or a SQL statement are chosen. LoadData fills the controls from the component
 * properties once, on the first visible load. User edits write Connection and Table to the
 * component immediately. The SavePageState handler writes all values back and reruns metadata
 * setup when the connection and table/statement change. That handler also rebuilds l_Determine
 * from a freshly opened connection. LoadPreview uses the same Connect helper and the same
 * properties to read sample rows into a PreviewPage. The component properties are read and written
 * through the InputType, Table and Statement wrappers at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using WelreRio.SqlServer.SSIS;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.Design;
using Microsoft.DataWarehouse.Interfaces;
using Microsoft.DataWarehouse.VsIntegration.Shell.Project;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.NetEnterpriseServers;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using WelreRio.PostgreSQL;
namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// This is the "General" page of the dialog
    /// </summary>
    [HelpContext("http://www.ssis-components.example/ssis/database-source")]
    internal sealed class DatabaseSourceGeneralPage : BaseDataFlowComponentPage
    {
        /// <summary>
        /// Lists the connection managers collected by PopulateConnections. Its Text is the selected
        /// manager's name and is stored as the Connection property.
        /// </summary>
        private ConnectionSelector cmbConnections;

        #region Definitions

        // UI

        private Label lblConnection;
        private ComboBox cmbTable;
        private MenuButton mbtnAdd;
        private ContextMenuStrip contextMenuStrip;
        private GroupBox inputTypeGroupBox;
        private RadioButton statementRadioButton;
        private RadioButton tableRadioButton;
        private EditBox queryRichTextBox;
        private System.ComponentModel.IContainer components;
        #endregion

        /// <summary>
        /// Built from an open connection on each successful load or save, and set to null when no
        /// connection could be opened.
        /// </summary>
        private DatabaseDetermine l_Determine;

        /// <summary>
        /// Set when a save finds that the connection or source text has changed. LoadPreview then
        /// resets the preview page before it loads the preview again.
        /// </summary>
        private bool l_ConnectionChanged;

        /// <summary>
        /// Connection name followed by the table name or the statement. Saves compare against it to
        /// decide whether metadata must be set up again.
        /// </summary>
        private string l_ValidationStamp = string.Empty;

        /// <summary>
        /// Set only at the end of a successful LoadData. An exception leaves it false, so the next
        /// LoadData tries again.
        /// </summary>
        private bool l_IsPageLoaded = false;
        #region Constructor
        public DatabaseSourceGeneralPage()
        {
            InitializeComponent();

            // The order of these menu items must match typesArr in Menu_ItemClicked, because the
            // clicked item's index is used to pick the connection type.
            contextMenuStrip.Items.Add("OLE DB");
            contextMenuStrip.Items.Add("ODBC");
            contextMenuStrip.Items.Add("ADO.NET");
            contextMenuStrip.Items.Add("PGCONNECTION");

            contextMenuStrip.ItemClicked += Menu_ItemClicked;

            this.SavePageState += DatabaseSourceGeneralPage_SavePageState;
        }
        /// <summary>
        /// Opens a connection for the selected Connection. PostgresConnectionManager instances go
        /// through AcquireConnection and Connect(false); other managers go through
        /// GetConnectionForSchema. The result is null when no manager is found or when any step
        /// throws, in which case the error is shown. Callers own the returned connection and must
        /// dispose it.
        /// </summary>
        private DbConnection Connect()
        {
            WaitCursor wc = new WaitCursor();
            DbConnection con = null;

            try
            {
                Microsoft.SqlServer.Dts.Runtime.ConnectionManager m = GetConnectionManager(Connection);

                if (m != null)
                {
                    if (m.InnerObject.GetType() == typeof(PostgresConnectionManager))
                        con = ((WelreRio.PostgreSQL.Connection)m.AcquireConnection(null)).Connect(false) as DbConnection;
                    else
                        con = (m.InnerObject as IDTSConnectionManagerDatabaseParameters100).GetConnectionForSchema() as DbConnection;
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(Res.Common.ConnectionFailed, ex);
            }
            finally
            {
                wc.Dispose();
            }

            return con;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmbConnections = new ConnectionSelector();
            this.lblConnection = new System.Windows.Forms.Label();
            this.mbtnAdd = new WelreRio.SqlServer.SSIS.MenuButton();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.inputTypeGroupBox = new System.Windows.Forms.GroupBox();
            this.statementRadioButton = new System.Windows.Forms.RadioButton();
            this.queryRichTextBox = new WelreRio.SqlServer.SSIS.EditBox();
            this.tableRadioButton = new System.Windows.Forms.RadioButton();
            this.cmbTable = new System.Windows.Forms.ComboBox();
            this.inputTypeGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbConnections
            // 
            this.cmbConnections.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbConnections.FormattingEnabled = true;
            this.cmbConnections.Location = new System.Drawing.Point(85, 1);
            this.cmbConnections.Name = "cmbConnections";
            this.cmbConnections.Size = new System.Drawing.Size(234, 21);
            this.cmbConnections.TabIndex = 2;
            this.cmbConnections.SelectedIndexChanged += new System.EventHandler(this.cmbConnections_SelectedIndexChanged);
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
            // mbtnAdd
            // 
            this.mbtnAdd.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mbtnAdd.Location = new System.Drawing.Point(325, 0);
            this.mbtnAdd.Menu = this.contextMenuStrip;
            this.mbtnAdd.Name = "mbtnAdd";
            this.mbtnAdd.ShowMenuUnderCursor = false;
            this.mbtnAdd.Size = new System.Drawing.Size(55, 18);
            this.mbtnAdd.TabIndex = 3;
            this.mbtnAdd.Text = "New";
            this.mbtnAdd.UseVisualStyleBackColor = true;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(61, 4);
            // 
            // inputTypeGroupBox
            // 
            this.inputTypeGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.inputTypeGroupBox.Controls.Add(this.statementRadioButton);
            this.inputTypeGroupBox.Controls.Add(this.queryRichTextBox);
            this.inputTypeGroupBox.Controls.Add(this.cmbTable);
            this.inputTypeGroupBox.Controls.Add(this.tableRadioButton);
            this.inputTypeGroupBox.Enabled = false;
            this.inputTypeGroupBox.Location = new System.Drawing.Point(0, 21);
            this.inputTypeGroupBox.Name = "inputTypeGroupBox";
            this.inputTypeGroupBox.Size = new System.Drawing.Size(369, 255);
            this.inputTypeGroupBox.TabIndex = 10;
            this.inputTypeGroupBox.TabStop = false;
            // 
            // statementRadioButton
            // 
            this.statementRadioButton.AutoSize = true;
            this.statementRadioButton.Location = new System.Drawing.Point(10, 40);
            this.statementRadioButton.Name = "statementRadioButton";
            this.statementRadioButton.Size = new System.Drawing.Size(79, 17);
            this.statementRadioButton.TabIndex = 12;
            this.statementRadioButton.TabStop = true;
            this.statementRadioButton.Text = "SQL Query";
            this.statementRadioButton.UseVisualStyleBackColor = true;
            this.statementRadioButton.CheckedChanged += new System.EventHandler(this.InputTypeCheckedChanged);
            // 
            // queryRichTextBox
            // 
            this.queryRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.queryRichTextBox.Enabled = false;
            this.queryRichTextBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.queryRichTextBox.Format = "sql";
            this.queryRichTextBox.Location = new System.Drawing.Point(10, 60);
            this.queryRichTextBox.Name = "queryRichTextBox";
            this.queryRichTextBox.ShowFormat = false;
            this.queryRichTextBox.Size = new System.Drawing.Size(356, 186);
            this.queryRichTextBox.TabIndex = 17;
            // 
            // tableRadioButton
            // 
            this.tableRadioButton.AutoSize = true;
            this.tableRadioButton.Location = new System.Drawing.Point(10, 15);
            this.tableRadioButton.Name = "tableRadioButton";
            this.tableRadioButton.Size = new System.Drawing.Size(79, 17);
            this.tableRadioButton.TabIndex = 11;
            this.tableRadioButton.TabStop = true;
            this.tableRadioButton.Text = "Table/View";
            this.tableRadioButton.UseVisualStyleBackColor = true;
            this.tableRadioButton.CheckedChanged += new System.EventHandler(this.InputTypeCheckedChanged);
            // 
            // cmbTable
            // 
            this.cmbTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTable.Enabled = false;
            this.cmbTable.FormattingEnabled = true;
            this.cmbTable.Location = new System.Drawing.Point(85, 15);
            this.cmbTable.Name = "cmbTable";
            this.cmbTable.Size = new System.Drawing.Size(234, 21);
            this.cmbTable.TabIndex = 9;
            this.cmbTable.SelectedIndexChanged += new System.EventHandler(this.cmbTable_SelectedIndexChanged);
            // 
            // DatabaseSourceGeneralPage
            // 
            this.Controls.Add(this.cmbConnections);
            this.Controls.Add(this.lblConnection);
            this.Controls.Add(this.mbtnAdd);
            this.Controls.Add(this.inputTypeGroupBox);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DatabaseSourceGeneralPage";
            this.Size = new System.Drawing.Size(370, 278);
            this.inputTypeGroupBox.ResumeLayout(false);
            this.inputTypeGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #region Cross thread methods

        /// <summary>
        /// Returns Valid while the page is hidden or the connection is offline, so that save and
        /// preview are still possible. Otherwise the first failing check wins, in this order: no
        /// connection, then Table mode with no table, then Statement mode with empty text. When
        /// neither radio button is checked, only the connection is checked.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string msg)
        {
            PageValidationStatus status = PageValidationStatus.Valid;

            msg = string.Empty;

            // offline connection mode / no validation to allow save / preview
            if (!base.Visible || cmbConnections.IsSelectedConnectionOffline())
            {
                msg = string.Empty;

                return PageValidationStatus.Valid;
            }

            if (string.IsNullOrEmpty(cmbConnections.Text))
            {
                msg = Res.Common.InvalidConnection;
                status = PageValidationStatus.Error;
            }
            else if (tableRadioButton.Checked && string.IsNullOrEmpty(cmbTable.Text))
            {
                msg = Res.DatabaseSource.TableOrViewNotSpecified;
                status = PageValidationStatus.Error;
            }
            else if (statementRadioButton.Checked && string.IsNullOrEmpty(queryRichTextBox.Text))
            {
                msg = Res.DatabaseSource.StatementNotSpecified;
                status = PageValidationStatus.Error;
            }

            return status;
        }

        protected override void LoadData()
        {
            // if not visible - hidden in Advanced Editor

            if (!ParentForm.Visible)
                return;

            // is initialized - implies, page is loaded before
            if (l_IsPageLoaded) return;
            // this gets set once, upon first load

            try
            {
                // pass #1
                // populate connection label

                PopulateConnections();

                cmbConnections.SelectByName(Connection);

                inputTypeGroupBox.Enabled = !string.IsNullOrEmpty(cmbConnections.Text);

                // pass #2
                // populate tables & select table

                PopulateTables();

                // Checking a radio button raises InputTypeCheckedChanged, which enables the
                // matching editor.
                switch (InputType)
                {
                    case DatabaseSource.InputTypes.Table:
                        cmbTable.SelectedItem = Table;

                        tableRadioButton.Checked = true;
                        break;
                    case DatabaseSource.InputTypes.Statement:
                        queryRichTextBox.Text = Statement;

                        statementRadioButton.Checked = true;
                        break;
                }

                // The connection is used only to build l_Determine and is disposed right after.
                DbConnection conn = Connect();

                if (conn != null)
                {
                    l_Determine = new DatabaseDetermine(conn);
                    conn.Dispose();
                }
                else
                    l_Determine = null;

                l_ConnectionChanged = false;

                queryRichTextBox.Variables = GetVariables(true, null);

                // For example, connection "Conn1" with table "dbo.Orders" gives the stamp
                // "Conn1dbo.Orders".
                l_ValidationStamp = Connection + (tableRadioButton.Checked ? Table : Statement);

                l_IsPageLoaded = true;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Collects the managers of the four supported types. The order here differs from the New
        /// menu, which does not matter because the selection is made by name.
        /// </summary>
        private void PopulateConnections()
        {
            List<ConnectionItem> lst = new List<ConnectionItem>();

            lst.AddRange(GetConnectionsWithStatus("OLE DB"));
            lst.AddRange(GetConnectionsWithStatus("ADO.NET"));
            lst.AddRange(GetConnectionsWithStatus("ODBC"));
            lst.AddRange(GetConnectionsWithStatus("PGCONNECTION"));

            cmbConnections.SetConnections(lst.ToArray());
        }

        private void PopulateTables()
        {
            // The list is cleared first, so switching connections does not leave tables from the
            // previous connection.
            cmbTable.Items.Clear();

            cmbTable.Items.AddRange(GetTables(Table));
        }

        protected override bool DoHidePage(out string msg)
        {
            msg = string.Empty;

            base.Visible = false;

            // no need to check IsPageLoaded here, because in case of some
            // cmbTable is selected and cmbConnection not, any way Reset
            // will not be called, because LoadData will not be executed because
            // cmbConnection.Text is empty string (FireReset happens upon index
            // change too)
            return base.SavePage();  // fires SaveState event too
        }

        #endregion

        /// <summary>
        /// Writes the page state into the component. When neither radio button is checked, only
        /// Connection is written. Metadata is set up again only when the stamp differs from the
        /// stored one. After that the stamp is updated and l_Determine is rebuilt. Nothing beyond
        /// Connection is done when the connection name is empty.
        /// </summary>
        private bool DatabaseSourceGeneralPage_SavePageState(object sender, EventArgs e)
        {
            bool result = true;

            WaitCursor wc = new WaitCursor();

            try
            {
                Connection = cmbConnections.Text;

                if (tableRadioButton.Checked)
                {
                    InputType = DatabaseSource.InputTypes.Table;
                    Table = cmbTable.Text;
                }
                else if (statementRadioButton.Checked)
                {
                    InputType = DatabaseSource.InputTypes.Statement;
                    Statement = queryRichTextBox.Text;
                }

                string currentStamp = Connection + (tableRadioButton.Checked ? Table : Statement);

                if (!string.IsNullOrEmpty(Connection))
                {
                    if (currentStamp != l_ValidationStamp)
                    {
                        SetupMetadata(true);
                        l_ConnectionChanged = true;
                    }

                    l_ValidationStamp = currentStamp;

                    DbConnection conn = Connect();

                    if (conn != null)
                    {
                        l_Determine = new DatabaseDetermine(conn);
                        conn.Dispose();
                    }
                    else
                        l_Determine = null;

                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);

                result = false;

                // Restores the stamp and l_Determine after base.ShowPage re-displays the page, so
                // the failed save leaves them as they were before the call.
                string prevStamp = l_ValidationStamp;
                DatabaseDetermine prevDeterm = l_Determine;

                base.ShowPage();

                l_ValidationStamp = prevStamp;
                l_Determine = prevDeterm;
            }
            finally
            {
                wc.Dispose();
            }

            return result;
        }

        #region UI events

        /// <summary>
        /// Writes the new connection to the component right away and clears Table, because a table
        /// from the previous connection does not apply to the new one. The table list is then
        /// reloaded. Selecting the connection that is already stored does nothing.
        /// </summary>
        private void cmbConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            string newConnection = cmbConnections.Text;

            if (newConnection == Connection)
                return;

            Connection = newConnection;

            inputTypeGroupBox.Enabled = true;

            Table = string.Empty;

            PopulateTables();

            base.FireValidationChangedEvent();
        }

        /// <summary>
        /// Writes the chosen table to the component at once. Selecting the stored table again does
        /// nothing.
        /// </summary>
        private void cmbTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            string newTable = cmbTable.Text;

            if (newTable == Table)
                return;

            Table = newTable;

            base.FireValidationChangedEvent();
        }

        /// <summary>
        /// Both radio buttons share this handler, so one switch between Table and Statement runs it
        /// twice: once for the button that is unchecked and once for the button that is checked.
        /// </summary>
        private void InputTypeCheckedChanged(object sender, EventArgs eventArgs)
        {
            cmbTable.Enabled = tableRadioButton.Checked;
            queryRichTextBox.Enabled = statementRadioButton.Checked;

            base.FireValidationChangedEvent();
        }

        private void Menu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The index of the clicked item maps into typesArr. For example, the fourth item
            // (index 3) creates a "PGCONNECTION" manager.
            int selectedTypeIndex = e.ClickedItem.Owner.Items.IndexOf(e.ClickedItem);

            string[] typesArr = new string[]{"OLE DB"
                , "ODBC"
                , "ADO.NET"
                , "PGCONNECTION"};

            Microsoft.SqlServer.Dts.Runtime.ConnectionManager cmgr = base.NewConnection(typesArr[selectedTypeIndex]);

            // set the newly created connection in the selector
            if (cmgr != null)
            {
                PopulateConnections();

                cmbConnections.SelectByName(cmgr.Name);
            }
        }

        /// <summary>
        /// Handles the PreviewPage's LoadPreview event. It returns early when the sender is not a
        /// PreviewPage, when the connection is offline, or when the preview is already initialized
        /// and no connection change was saved.
        /// </summary>
        public void LoadPreview(object sender, EventArgs e)
        {
            PreviewPage pp = sender as PreviewPage;
            if (pp == null)
                return;

            if (cmbConnections.IsSelectedConnectionOffline())
                return;

            if (l_ConnectionChanged)
                pp.Reset();

            if (pp.IsInitialized)
                return;

            WaitCursor wc = new WaitCursor();
            DbCommand cmd = null;
            DbConnection conn = null;

            try
            {
                conn = Connect();

                if (conn == null)
                    return;

                // In Table mode the query is "SELECT * FROM " followed by the table name, for
                // example "SELECT * FROM dbo.Orders". In Statement mode the variable placeholders
                // in the statement are replaced with their values, with dates formatted as
                // zero-offset UTC and numbers in invariant format.
                string qry = InputType == DatabaseSource.InputTypes.Table
                    ? "SELECT * FROM " + Table
                    : VariablesPlaceholdersHelper.ReplaceValues(Statement
                        , Component
                        , VariableValueFormatter.ToZeroOffsetUtc
                        , VariableValueFormatter.ToInvariantNumber
                        , null);

                cmd = conn.CreateCommand();
                cmd.CommandText = qry;

                using (DbDataReader r = cmd.ExecuteReader())
                {
                    for (int i = 0; i < r.FieldCount; i++)
                        pp.AddColumn(r.GetName(i), r.GetName(i));

                    int j;
                    // Adds at most 1000 rows to the preview.
                    for (j = 0; r.Read() && j < 1000; j++)
                    {
                        System.Windows.Forms.DataGridViewRow row = pp.AddRow();

                        for (int i = 0; i < r.FieldCount; i++)
                        {
                            // DBNull values are displayed as the text "<null>".
                            if (r.GetValue(i).GetType().IsInstanceOfType(DBNull.Value))
                                row.Cells[i].Value = "<null>";
                            else
                                row.Cells[i].Value = r.GetValue(i);
                        }
                    }
                }
            }
            catch (Exception x)
            {
                DisplayErrorMessage(x);
            }
            finally
            {
                // Runs even when the query fails or when no connection could be opened, so the
                // preview page always finishes its load.
                pp.ProcessLoadedData(true);

                wc.Dispose();

                if (cmd != null)
                    cmd.Dispose();

                if (conn != null)
                    conn.Dispose();
            }
        }
        #endregion
        #region Component Properties

        private DatabaseSource.InputTypes InputType
        {
            get
            {
                // Defaults to 0 when the property has no value.
                return (DatabaseSource.InputTypes)GetPropertyAsInt("InputType", 0);
            }
            set
            {
                SetProperty("InputType", value);
            }
        }

        private string Table
        {
            get
            {
                return GetPropertyAsString("Table");
            }
            set
            {
                SetProperty("Table", value);
            }
        }

        private string Statement
        {
            get
            {
                return GetPropertyAsString("Statement");
            }
            set
            {
                SetProperty("Statement", value);
            }
        }
        #endregion

    }
}
