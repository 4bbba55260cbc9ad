/*
 * A property page for a data flow component that lets the user pick a connection type and
 * connection, then either a table (stored as a SELECT * FROM statement) or a free-text SQL query,
 * plus a design-time validation flag. LoadData reads the stored SqlCommand, Connection and
 * ValidateExternalMetadata properties into the controls, and the SavePageState handler writes them
 * back. Event handlers keep control enabling in step with the selected connection and mode. Tables
 * are loaded lazily when the table list drops down. lastUsedConnection records the connection plus
 * SQL last loaded or saved, so metadata is rebuilt only when that pair changes.
 */
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataWarehouse.Controls;
using System.Drawing;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Design;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.vendor.example/ssis/query")]
    sealed class QueryGeneralPage : BaseDataFlowComponentPage
    {
        private IContainer components = null;
        private System.Windows.Forms.Label label4;
        private EditBox codeEditBox;
        private System.Windows.Forms.RadioButton modeQueryRadioButton;
        private System.Windows.Forms.RadioButton sqlRadioButton;
        private Microsoft.DataWarehouse.Controls.ComboBoxWithImages connectionComboBox;
        private System.Windows.Forms.Button newConnectionButton;
        private Microsoft.DataTransformationServices.Design.ComboBoxWithTables sqlComboBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox connectionTypeComboBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox validateCheckBox;
        private System.Windows.Forms.Button validateButton;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolTip toolTip1;

        /// <summary>
        /// The table prefix must stay identical to the one the save handler writes, since
        /// GetSqlCommandTable uses it to tell table-mode SQL from a free query.
        /// </summary>
        static class Consts
        {
            public const string AdoDotNet = "ADO.NET";
            public const string TableSelectStart = "SELECT * FROM ";
        }

        /// <summary>
        /// Concatenation of Connection and SqlCommand as last loaded or saved; compared on save to
        /// decide whether SetupMetadata must run.
        /// </summary>
        string lastUsedConnection = string.Empty;

        /// <summary>
        /// The save handler is attached before the connection icons and tooltip are set up; it only
        /// runs later, when the page is saved.
        /// </summary>
        public QueryGeneralPage()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();

            // On SavePage store your relevant data to Component Properties
            SavePageState += delegate(object sender, EventArgs e)
            {
                // The handler's boolean result reports success; any exception turns into false
                // after the page is shown again and the error displayed.
                bool ret = true;
                try
                {
                    Connection = connectionComboBox.Text;

                    // Table mode stores the chosen table as a full statement, e.g. table
                    // dbo.Orders becomes "SELECT * FROM dbo.Orders"; query mode stores the editor
                    // text verbatim.
                    if (sqlRadioButton.Checked)
                        SetSqlCommand("SELECT * FROM " + sqlComboBox.Text);
                    else if (modeQueryRadioButton.Checked)
                        SetSqlCommand(codeEditBox.Text);
                    else
                        throw new Exception(Res.Query.ErrSpecifyMode);

                    SetValidateExternalMetadata(validateCheckBox.Checked);

                    // check if metadata changed
                    string lastUsedSql = Connection + GetSqlCommand();
                    // Metadata is rebuilt only for a non-empty connection whose
                    // connection-plus-SQL differs from the last recorded value, so saving
                    // unchanged settings does not reset columns.
                    if (!string.IsNullOrEmpty(Connection) && lastUsedSql != lastUsedConnection)
                    {
                        this.lastUsedConnection = lastUsedSql;
                        SetupMetadata(true);
                    }

                }
                catch (Exception ex)
                {
                    base.ShowPage();
                    this.DisplayErrorMessage(ex);
                    ret = false;
                }
                return ret;
            };

            Microsoft.DataTransformationServices.Design.PipelineUtils.LoadConnectionIconsToImageList(this.imageList);

            // Excludes named queries and synonyms from the table list, leaving tables and views.
            this.sqlComboBox.WithNamedQueries = false;
            this.sqlComboBox.WithSynonyms = false;

            // Delays are in milliseconds; the tooltip explains the validate button next to the
            // editor.
            toolTip1 = new ToolTip();
            toolTip1.AutoPopDelay = 5000;
            toolTip1.InitialDelay = 1000;
            toolTip1.ReshowDelay = 500;
            toolTip1.ShowAlways = true;
            toolTip1.SetToolTip(this.validateButton, Res.Query.ValidateTT);
        }

        string GetSqlCommand()
        {
            return this.GetPropertyAsString("SqlCommand");
        }

        void SetSqlCommand(string sql)
        {
            this.SetProperty("SqlCommand", sql);
        }

        bool GetDesignQuery()
        {
            return this.GetPropertyAsBool("ValidateExternalMetadata", true);
        }

        void SetValidateExternalMetadata(bool validate)
        {
            this.SetProperty("ValidateExternalMetadata", validate);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label4 = new System.Windows.Forms.Label();
            this.modeQueryRadioButton = new System.Windows.Forms.RadioButton();
            this.sqlRadioButton = new System.Windows.Forms.RadioButton();
            this.connectionComboBox = new Microsoft.DataWarehouse.Controls.ComboBoxWithImages();
            this.newConnectionButton = new System.Windows.Forms.Button();
            this.sqlComboBox = new Microsoft.DataTransformationServices.Design.ComboBoxWithTables();
            this.label2 = new System.Windows.Forms.Label();
            this.connectionTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.validateCheckBox = new System.Windows.Forms.CheckBox();
            this.validateButton = new System.Windows.Forms.Button();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.codeEditBox = new WelreRio.SqlServer.SSIS.EditBox();
            this.SuspendLayout();
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label4.Location = new System.Drawing.Point(0, 44);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(349, 2);
            this.label4.TabIndex = 29;
            // 
            // modeQueryRadioButton
            // 
            this.modeQueryRadioButton.AutoSize = true;
            this.modeQueryRadioButton.Location = new System.Drawing.Point(0, 107);
            this.modeQueryRadioButton.Name = "validateExternalRadioButton";
            this.modeQueryRadioButton.Size = new System.Drawing.Size(77, 17);
            this.modeQueryRadioButton.TabIndex = 27;
            this.modeQueryRadioButton.Text = "Query mode";
            this.modeQueryRadioButton.UseVisualStyleBackColor = true;
            this.modeQueryRadioButton.CheckedChanged += new System.EventHandler(this.connectionRadioButton_CheckedChanged);
            // 
            // sqlRadioButton
            // 
            this.sqlRadioButton.AutoSize = true;
            this.sqlRadioButton.Checked = true;
            this.sqlRadioButton.Location = new System.Drawing.Point(0, 56);
            this.sqlRadioButton.Name = "sqlRadioButton";
            this.sqlRadioButton.Size = new System.Drawing.Size(83, 17);
            this.sqlRadioButton.TabIndex = 25;
            this.sqlRadioButton.TabStop = true;
            this.sqlRadioButton.Text = "Table mode";
            this.sqlRadioButton.UseVisualStyleBackColor = true;
            this.sqlRadioButton.CheckedChanged += new System.EventHandler(this.connectionRadioButton_CheckedChanged);
            // 
            // connectionComboBox
            // 
            this.connectionComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.connectionComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.connectionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.connectionComboBox.FormattingEnabled = true;
            this.connectionComboBox.ImageList = this.imageList;
            this.connectionComboBox.Location = new System.Drawing.Point(86, 16);
            this.connectionComboBox.Name = "connectionComboBox";
            this.connectionComboBox.Size = new System.Drawing.Size(206, 21);
            this.connectionComboBox.TabIndex = 23;
            this.connectionComboBox.SelectedIndexChanged += new System.EventHandler(this.connectionComboBox_SelectedIndexChanged);
            // 
            // newConnectionButton
            // 
            this.newConnectionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.newConnectionButton.Location = new System.Drawing.Point(295, 16);
            this.newConnectionButton.Name = "newConnectionButton";
            this.newConnectionButton.Size = new System.Drawing.Size(53, 18);
            this.newConnectionButton.TabIndex = 24;
            this.newConnectionButton.Text = "&New...";
            this.newConnectionButton.UseVisualStyleBackColor = true;
            this.newConnectionButton.Click += new System.EventHandler(this.newConnectionButton_Click);
            // 
            // sqlComboBox
            // 
            this.sqlComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sqlComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.sqlComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sqlComboBox.Enabled = false;
            this.sqlComboBox.FormattingEnabled = true;
            this.sqlComboBox.ImageList = this.imageList;
            this.sqlComboBox.Location = new System.Drawing.Point(0, 79);
            this.sqlComboBox.Name = "sqlComboBox";
            this.sqlComboBox.Size = new System.Drawing.Size(348, 21);
            this.sqlComboBox.TabIndex = 26;
            this.sqlComboBox.UpdateTableOrViewCombo = true;
            this.sqlComboBox.DropDown += new System.EventHandler(this.sqlComboBox_DropDown);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(58, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 13);
            this.label2.TabIndex = 22;
            this.label2.Text = "Connection";
            // 
            // connectionTypeComboBox
            // 
            this.connectionTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.connectionTypeComboBox.FormattingEnabled = true;
            this.connectionTypeComboBox.Items.AddRange(new object[] {
            "OLE DB",
            "ODBC",
            "ADO.NET",
            "Excel"});
            this.connectionTypeComboBox.Location = new System.Drawing.Point(0, 16);
            this.connectionTypeComboBox.Name = "connectionTypeComboBox";
            this.connectionTypeComboBox.SelectedIndex = 0;
            this.connectionTypeComboBox.Size = new System.Drawing.Size(82, 21);
            this.connectionTypeComboBox.TabIndex = 21;
            this.connectionTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.connectionTypeComboBox_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(0, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(35, 13);
            this.label5.TabIndex = 20;
            this.label5.Text = "Type";
            // 
            // validateCheckBox
            // 
            this.validateCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.validateCheckBox.AutoSize = true;
            this.validateCheckBox.Location = new System.Drawing.Point(0, 261);
            this.validateCheckBox.Name = "validateCheckBox";
            this.validateCheckBox.Size = new System.Drawing.Size(157, 17);
            this.validateCheckBox.TabIndex = 31;
            this.validateCheckBox.Text = "Validate at Design Time";
            this.validateCheckBox.UseVisualStyleBackColor = true;
            // 
            // validateButton
            // 
            this.validateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.validateButton.Enabled = false;
            this.validateButton.FlatAppearance.BorderSize = 0;
            this.validateButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.validateButton.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.Check.ToBitmap();
            this.validateButton.Location = new System.Drawing.Point(0, 235);
            this.validateButton.Name = "validateButton";
            this.validateButton.Size = new System.Drawing.Size(22, 22);
            this.validateButton.TabIndex = 30;
            this.validateButton.UseVisualStyleBackColor = true;
            this.validateButton.Click += new System.EventHandler(this.validateButton_Click);
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // codeEditBox
            // 
            this.codeEditBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.codeEditBox.Enabled = false;
            this.codeEditBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.codeEditBox.Format = "Active";
            this.codeEditBox.Location = new System.Drawing.Point(0, 133);
            this.codeEditBox.MinimumSize = new System.Drawing.Size(300, 100);
            this.codeEditBox.Name = "codeEditBox";
            this.codeEditBox.ShowFormat = false;
            this.codeEditBox.Size = new System.Drawing.Size(348, 122);
            this.codeEditBox.TabIndex = 28;
            // 
            // QueryGeneralPage
            // 
            this.Controls.Add(this.validateButton);
            this.Controls.Add(this.validateCheckBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.codeEditBox);
            this.Controls.Add(this.modeQueryRadioButton);
            this.Controls.Add(this.sqlRadioButton);
            this.Controls.Add(this.connectionComboBox);
            this.Controls.Add(this.newConnectionButton);
            this.Controls.Add(this.sqlComboBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.connectionTypeComboBox);
            this.Controls.Add(this.label5);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "QueryGeneralPage";
            this.Size = new System.Drawing.Size(348, 278);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Does nothing while the parent form is hidden, so the controls are filled only when the
        /// page can be seen.
        /// </summary>
        protected override void LoadData()
        {
            if (!ParentForm.Visible)
                return;

            try
            {
                // The connection type is chosen first because FillConnections lists only managers
                // of the selected type; only then can the stored connection name be selected.
                var cm = GetConnectionManager(Connection);
                if (cm != null)
                    connectionTypeComboBox.SelectedItem = cm.CreationName.StartsWith(Consts.AdoDotNet) ? Consts.AdoDotNet : FindConnectionType(cm.CreationName);

                FillConnections();

                if (cm != null)
                    connectionComboBox.SelectedItem = cm.Name;

                // Both radio buttons are cleared so that exactly one is set below, based on the
                // stored SQL.
                sqlRadioButton.Checked = modeQueryRadioButton.Checked = false;
                string sqlCommand = GetSqlCommandTable();
                if (!string.IsNullOrEmpty(sqlCommand))
                {
                    GetTables();
                    sqlComboBox.Text = sqlCommand;
                }

                // Table mode is used when no SQL is stored, or when the SQL parsed as a table and
                // the table combo box shows that name after loading; any other SQL opens in query
                // mode with the editor holding it.
                if (string.IsNullOrEmpty(GetSqlCommand()) || !string.IsNullOrEmpty(sqlCommand) && sqlComboBox.Text == sqlCommand)
                {
                    sqlRadioButton.Checked = true;
                }
                else
                {
                    modeQueryRadioButton.Checked = true;
                    codeEditBox.Text = GetSqlCommand();
                }
                validateCheckBox.Checked = GetDesignQuery();

                // Sets the baseline for the change check in the save handler, so an untouched page
                // does not trigger SetupMetadata.
                lastUsedConnection = Connection + GetSqlCommand();

                codeEditBox.Variables = GetVariables(true);
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// The page is hidden before saving; the result of SavePage becomes the result of the hide.
        /// </summary>
        protected override bool DoHidePage(out string errorText)
        {
            errorText = string.Empty;
            this.Visible = false;
            return SavePage();
        }

        /// <summary>
        /// Checks run in order: a missing connection fails first, then an empty table in table
        /// mode, then in query mode the SQL is tried against the connection and any exception
        /// message becomes the error text.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string errorText)
        {
            PageValidationStatus ret = PageValidationStatus.ValidationSuccess;
            errorText = string.Empty;
            if (string.IsNullOrEmpty(Connection))
            {
                errorText = Res.Common.InvalidConnection;
                ret = PageValidationStatus.Failed;
            }
            else if (sqlRadioButton.Checked && string.IsNullOrEmpty(sqlComboBox.Text))
            {
                errorText = Res.Query.ErrSpecifyTable;
                ret = PageValidationStatus.Failed;
            }
            else if (modeQueryRadioButton.Checked)
            {
                try
                {
                    TestSqlCommand();
                }
                catch (Exception ex)
                {
                    errorText = ex.Message;
                    ret = PageValidationStatus.Failed;
                }
            }
            return ret;
        }

        /// <summary>
        /// Empties the connection list and selection, repopulates it from all connection managers
        /// matching the chosen type, and finally resets the table list, because tables belong to
        /// the old connection.
        /// </summary>
        private void FillConnections()
        {
            connectionComboBox.RemoveAll();
            connectionComboBox.SelectedIndex = -1;
            connectionComboBox.Text = string.Empty;

            string connectionType = connectionTypeComboBox.Text;
            foreach (ConnectionManager cm in GetConnections())
            {
                // Match on CreationName ignoring spaces and case, except for ADO.NET, where any
                // manager whose CreationName starts with that type name is accepted.
                if (IsConnectionType(cm.CreationName, connectionType) || connectionType == Consts.AdoDotNet && cm.CreationName.StartsWith(connectionType))
                {
                    connectionComboBox.Add(cm.Name);
                }
            }

            ClearTables();
        }

        /// <summary>
        /// Compares ignoring spaces and case, so a creation name "OLEDB" matches the item "OLE DB".
        /// </summary>
        private static bool IsConnectionType(string creationName, string connectionType)
        {
            return string.Equals(creationName.Replace(" ", string.Empty), connectionType.Replace(" ", string.Empty), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the combo box item matching the creation name, or the creation name itself when
        /// none of the items match.
        /// </summary>
        private string FindConnectionType(string creationName)
        {
            foreach (object item in connectionTypeComboBox.Items)
            {
                if (IsConnectionType(creationName, item.ToString()))
                    return item.ToString();
            }
            return creationName;
        }

        /// <summary>
        /// Setting UpdateTableOrViewCombo makes the next drop-down reload tables; the list stays
        /// disabled unless a connection is selected and table mode is on.
        /// </summary>
        private void ClearTables()
        {
            sqlComboBox.RemoveAll();
            sqlComboBox.SelectedIndex = -1;
            sqlComboBox.Text = string.Empty;
            sqlComboBox.UpdateTableOrViewCombo = true;
            sqlComboBox.Enabled = connectionComboBox.SelectedIndex != -1 && sqlRadioButton.Checked;
        }

        /// <summary>
        /// Fetches tables for the current connection and pushes them into the combo box through its
        /// non-public Refresh method, then clears its non-public lastConnectionString field. Errors
        /// are shown to the user rather than rethrown, and the wait cursor is disposed in every
        /// case.
        /// </summary>
        private void GetTables()
        {
            WaitCursor wc = new WaitCursor();
            try
            {

                var tables = UtilsUI.GetTables(GetConnectionManager(Connection), ServiceProvider);

                sqlComboBox.GetType().InvokeMember("Refresh",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.NonPublic, null,
                    sqlComboBox, new object[] { tables });

                sqlComboBox.GetType().InvokeMember("lastConnectionString",
                    System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null,
                    sqlComboBox, new object[] { string.Empty });

                return;
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                wc.Dispose();
            }
        }

        /// <summary>
        /// Throws when the editor is empty. If the connection initialises, variable placeholders in
        /// the SQL are replaced with their values, dates and numbers formatted by the given
        /// formatters, and the column query is run; any failure surfaces as an exception to the
        /// caller. When Init returns false nothing is tested and no error is raised.
        /// </summary>
        private void TestSqlCommand()
        {
            if (string.IsNullOrEmpty(codeEditBox.Text))
                throw new Exception(Res.Query.ErrSpecifySql);

            using (SsisConnection ssisConnection = new SsisConnection())
            {
                ssisConnection.ConnectionManager = GetConnectionManager(Connection);
                if (ssisConnection.Init(false))
                {
                    string sqlCommand = VariablesPlaceholdersHelper.ReplaceValues(codeEditBox.Text, Component, VariableValueFormatter.ToInternationalDate, VariableValueFormatter.ToInvariantNumber);
                    ssisConnection.GetSortedColumns(false, sqlCommand);
                }
            }
        }

        private void connectionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns early when the selection matches the stored connection, which avoids
            // clearing the tables on a redundant change.
            string newConnectionSelected = connectionComboBox.Text;
            if (newConnectionSelected == this.Connection)
                return;

            Connection = newConnectionSelected;
            ClearTables();
            // Reuses the radio-button handler to re-enable the mode controls for the newly
            // selected connection.
            connectionRadioButton_CheckedChanged(this, null);
        }

        private void newConnectionButton_Click(object sender, EventArgs e)
        {
            try
            {
                // A null result creates nothing; otherwise the list is rebuilt so the new manager
                // appears, and selecting it goes through the usual selection change.
                ConnectionManager cm = NewConnection(connectionTypeComboBox.Text);
                if (cm != null)
                {
                    FillConnections();
                    connectionComboBox.SelectedItem = cm.Name;
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

        /// <summary>
        /// All mode controls depend on a selected connection; the table list follows table mode,
        /// while the editor and validate button follow query mode.
        /// </summary>
        private void connectionRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            var visible = connectionComboBox.SelectedIndex != -1;

            sqlRadioButton.Enabled = modeQueryRadioButton.Enabled = visible;
            sqlComboBox.Enabled = visible && sqlRadioButton.Checked;
            codeEditBox.Enabled = validateButton.Enabled = visible && modeQueryRadioButton.Checked;
        }

        private void validateButton_Click(object sender, EventArgs e)
        {
            try
            {
                TestSqlCommand();
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

        /// <summary>
        /// Tables load only on the first drop-down after ClearTables, not every time the list
        /// opens.
        /// </summary>
        private void sqlComboBox_DropDown(object sender, EventArgs e)
        {
            if (sqlComboBox.UpdateTableOrViewCombo)
            {
                GetTables();
            }
        }

        /// <summary>
        /// Returns the table name only when both SQL and connection are set and the SQL starts with
        /// the table prefix; otherwise returns an empty string. Example: "SELECT * FROM dbo.Orders"
        /// takes the substring from index 13, " dbo.Orders", and Trim gives "dbo.Orders".
        /// </summary>
        private string GetSqlCommandTable()
        {
            string table = string.Empty;
            string sqlCommand = GetSqlCommand();
            if (string.IsNullOrEmpty(sqlCommand) || string.IsNullOrEmpty(Connection))
                return table;

            if (sqlCommand.StartsWith(Consts.TableSelectStart))
            {
                return sqlCommand.Substring(Consts.TableSelectStart.Length - 1).Trim();
            }

            return table;
        }

        /// <summary>
        /// A new type invalidates the chosen connection, so the connection is cleared and every
        /// mode control is disabled until a connection of the new type is picked.
        /// </summary>
        private void connectionTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillConnections();
            Connection = string.Empty;
            sqlRadioButton.Enabled = sqlComboBox.Enabled = modeQueryRadioButton.Enabled = codeEditBox.Enabled = false;
        }
    }
}
