/*
 * Provides the settings page of an SSIS data flow component's editor, where the user picks a
 * connection type, a connection manager, and either a table/view or a free SQL query. LoadData
 * copies the stored Connection, SqlCommand and SequenceTerm properties into the controls. The
 * SavePageState handler writes them back, turning a table choice into a SELECT * FROM statement.
 * It calls SetupMetadata only when the connection or the command has changed. Choosing a type
 * reloads the connection list, and choosing a connection clears the table list. Tables are then
 * fetched only when the table drop-down opens.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using ConnectionManager=Microsoft.SqlServer.Dts.Runtime.ConnectionManager;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://www.vendor.example/ssis/query")]
	internal class QueryGeneralPage : BaseDataFlowComponentPage
	{
        /// <summary>
        /// Set by LoadData once loading succeeds and cleared after the save that runs when the page
        /// is hidden, so each load is followed by at most one such save.
        /// </summary>
        private bool m_pageLoaded;
        private IContainer components;
        private Label label6;
        private EditBox editSql;
        private RadioButton rbSql;
        private RadioButton rbTable;
        private ComboBoxWithImages comboConnection;
        private Button btnNewConn;
        private ComboBoxWithTables comboTable;
        private Label label2;
        private ComboBox comboConnectionType;
        private Label label1;
        private CheckBox cbSequenceTerm;
        private Button btnValidate;
        private ImageList imageList;
        private ToolTip m_tooltip;
        /// <summary>
        /// Connection and SqlCommand joined together as of the last load or metadata refresh;
        /// saving compares against it to decide whether SetupMetadata must run.
        /// </summary>
        private string m_prevObjectMeta = string.Empty;

        private class Consts
        {
            /// <summary>
            /// ADO.NET connection managers are matched by prefix rather than by equality, both when
            /// filtering connections and when choosing the type for a stored connection.
            /// </summary>
            public const string AdoDotNet = "ADO.NET";
            /// <summary>
            /// Used both to build a command from a table and to recognise a stored command as a
            /// table, so the two directions must keep the same format; e.g. table [dbo].[Orders]
            /// becomes "SELECT * FROM [dbo].[Orders]".
            /// </summary>
            public const string TableSelect_1P = "SELECT * FROM {0}";
        }

		public QueryGeneralPage ()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			InitializeComponent();
            SavePageState += new Microsoft.DataTransformationServices.DataFlowUI.SavePageStateEventHandler(QueryGeneralPage_SavePageState);
            VisibleChanged += new EventHandler(QueryGeneralPage_VisibleChanged);
            PipelineUtils.LoadConnectionIconsToImageList(imageList);

            comboTable.WithNamedQueries = false;
            comboTable.WithSynonyms = false;

            // Initialize tooltips.
            m_tooltip = new ToolTip();
            m_tooltip.AutoPopDelay = 5000;
            m_tooltip.InitialDelay = 1000;
            m_tooltip.ReshowDelay = 500;
            m_tooltip.ShowAlways = true;
            m_tooltip.SetToolTip(btnValidate, Res.Query.ValidateTT);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.label6 = new Label();
            this.rbSql = new RadioButton();
            this.rbTable = new RadioButton();
            this.comboConnection = new ComboBoxWithImages();
            this.btnNewConn = new Button();
            this.comboTable = new ComboBoxWithTables();
            this.label2 = new Label();
            this.comboConnectionType = new ComboBox();
            this.label1 = new Label();
            this.cbSequenceTerm = new CheckBox();
            this.btnValidate = new Button();
            this.imageList = new ImageList(this.components);
            this.editSql = new EditBox();
            this.SuspendLayout();
            // 
            // label6
            // 
            this.label6.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.label6.BorderStyle = BorderStyle.Fixed3D;
            this.label6.Location = new Point(0, 44);
            this.label6.Name = "label6";
            this.label6.Size = new Size(349, 2);
            this.label6.TabIndex = 29;
            // 
            // rbSql
            // 
            this.rbSql.AutoSize = true;
            this.rbSql.Location = new Point(0, 107);
            this.rbSql.Name = "rbSql";
            this.rbSql.Size = new Size(77, 17);
            this.rbSql.TabIndex = 27;
            this.rbSql.Text = "SQL Query";
            this.rbSql.UseVisualStyleBackColor = true;
            this.rbSql.CheckedChanged += new EventHandler(this.rb_CheckedChanged);
            // 
            // rbTable
            // 
            this.rbTable.AutoSize = true;
            this.rbTable.Checked = true;
            this.rbTable.Location = new Point(0, 56);
            this.rbTable.Name = "rbTable";
            this.rbTable.Size = new Size(83, 17);
            this.rbTable.TabIndex = 25;
            this.rbTable.TabStop = true;
            this.rbTable.Text = "Table / View";
            this.rbTable.UseVisualStyleBackColor = true;
            this.rbTable.CheckedChanged += new EventHandler(this.rb_CheckedChanged);
            // 
            // comboConnection
            // 
            this.comboConnection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboConnection.DrawMode = DrawMode.OwnerDrawFixed;
            this.comboConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboConnection.FormattingEnabled = true;
            this.comboConnection.ImageList = this.imageList;
            this.comboConnection.Location = new Point(61, 16);
            this.comboConnection.Name = "comboConnection";
            this.comboConnection.Size = new Size(206, 21);
            this.comboConnection.TabIndex = 23;
            this.comboConnection.SelectedIndexChanged += new EventHandler(this.comboConnection_SelectedIndexChanged);
            // 
            // btnNewConn
            // 
            this.btnNewConn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnNewConn.Location = new Point(273, 16);
            this.btnNewConn.Name = "btnNewConn";
            this.btnNewConn.Size = new Size(75, 18);
            this.btnNewConn.TabIndex = 24;
            this.btnNewConn.Text = "&New...";
            this.btnNewConn.UseVisualStyleBackColor = true;
            this.btnNewConn.Click += new EventHandler(this.btnNewConn_Click);
            // 
            // comboTable
            // 
            this.comboTable.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboTable.DrawMode = DrawMode.OwnerDrawFixed;
            this.comboTable.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboTable.Enabled = false;
            this.comboTable.FormattingEnabled = true;
            this.comboTable.ImageList = this.imageList;
            this.comboTable.Location = new Point(0, 79);
            this.comboTable.Name = "comboTable";
            this.comboTable.Size = new Size(348, 21);
            this.comboTable.TabIndex = 26;
            this.comboTable.UpdateTableOrViewCombo = true;
            this.comboTable.DropDown += new EventHandler(this.comboTables_DropDown);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(58, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(65, 13);
            this.label2.TabIndex = 22;
            this.label2.Text = "Connection:";
            // 
            // comboConnectionType
            // 
            this.comboConnectionType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboConnectionType.FormattingEnabled = true;
            this.comboConnectionType.Items.AddRange(new object[] {
            "OLEDB",
            "ADO",
            "ADO.NET"});
            this.comboConnectionType.Location = new Point(0, 16);
            this.comboConnectionType.Name = "comboConnectionType";
            this.comboConnectionType.Size = new Size(55, 21);
            this.comboConnectionType.TabIndex = 21;
            this.comboConnectionType.SelectedIndexChanged += new EventHandler(this.comboConnectionType_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(35, 13);
            this.label1.TabIndex = 20;
            this.label1.Text = "Type:";
            // 
            // cbSequenceTerm
            // 
            this.cbSequenceTerm.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cbSequenceTerm.AutoSize = true;
            this.cbSequenceTerm.Location = new Point(0, 261);
            this.cbSequenceTerm.Name = "cbSequenceTerm";
            this.cbSequenceTerm.Size = new Size(157, 17);
            this.cbSequenceTerm.TabIndex = 31;
            this.cbSequenceTerm.Text = "Insert sequence terminator";
            this.cbSequenceTerm.UseVisualStyleBackColor = true;
            // 
            // btnValidate
            // 
            this.btnValidate.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnValidate.Enabled = false;
            this.btnValidate.FlatAppearance.BorderSize = 0;
            this.btnValidate.FlatStyle = FlatStyle.Flat;
            this.btnValidate.Image = Res.Common.CheckIcon.ToBitmap();
            this.btnValidate.Location = new Point(0, 235);
            this.btnValidate.Name = "btnValidate";
            this.btnValidate.Size = new Size(22, 22);
            this.btnValidate.TabIndex = 30;
            this.btnValidate.UseVisualStyleBackColor = true;
            this.btnValidate.Click += new EventHandler(this.btnValidate_Click);
            // 
            // imageList
            // 
            this.imageList.ColorDepth = ColorDepth.Depth8Bit;
            this.imageList.ImageSize = new Size(16, 16);
            this.imageList.TransparentColor = Color.Transparent;
            // 
            // editSql
            // 
            this.editSql.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.editSql.Enabled = false;
            this.editSql.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.editSql.Format = "sql";
            this.editSql.Location = new Point(0, 122);
            this.editSql.MinimumSize = new Size(300, 100);
            this.editSql.Name = "editSql";
            this.editSql.ShowFormat = false;
            this.editSql.Size = new Size(348, 133);
            this.editSql.TabIndex = 28;
            // 
            // QueryGeneralPage
            // 
            this.Controls.Add(this.btnValidate);
            this.Controls.Add(this.cbSequenceTerm);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.editSql);
            this.Controls.Add(this.rbSql);
            this.Controls.Add(this.rbTable);
            this.Controls.Add(this.comboConnection);
            this.Controls.Add(this.btnNewConn);
            this.Controls.Add(this.comboTable);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboConnectionType);
            this.Controls.Add(this.label1);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "QueryGeneralPage";
            this.Size = new Size(348, 278);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region UI Events

        private void comboConnectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            _LoadConnections();
            // A type change leaves no connection selected, so every source control is disabled
            // until a connection is picked.
            rbTable.Enabled = comboTable.Enabled = rbSql.Enabled = editSql.Enabled = false;
        }

        private void comboConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string conn = comboConnection.Text;
            // Skips the reset when the selection names the connection already stored, so the table
            // list and enable state are kept.
            if (conn == Connection)
                return;

            Connection = conn;
            _ResetTablesList();
            // Reuses the radio handler with null arguments just to recompute which controls are
            // enabled for the new selection.
            rb_CheckedChanged(this, null);
        }

        private void btnNewConn_Click(object sender, EventArgs e)
        {
            try
            {
                ConnectionManager cm = NewConnection(comboConnectionType.Text);
                if (cm != null)
                {
                    _LoadConnections();
                    // Selecting by name works only after the list has been reloaded, since the new
                    // manager is not in the old list.
                    comboConnection.SelectedItem = cm.Name;
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

        private void rb_CheckedChanged(object sender, EventArgs e)
        {
            // Table/SQL choice is possible only with a connection selected; then the table combo
            // follows rbTable and the SQL editor and validate button follow rbSql.
            bool enabled = comboConnection.SelectedIndex != -1;
            rbTable.Enabled = rbSql.Enabled = enabled;
            comboTable.Enabled = enabled && rbTable.Checked;
            editSql.Enabled = btnValidate.Enabled = enabled && rbSql.Checked;
        }

        private void btnValidate_Click(object sender, EventArgs e)
        {
            try
            {
                // Validate SQL.
                _ValidateSql();
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

        private void comboTables_DropDown(object sender, EventArgs e)
        {
            // _ResetTablesList raises this flag, so tables are fetched from the server only on the
            // first drop-down after the connection changes.
            if (comboTable.UpdateTableOrViewCombo)
                _LoadTables();
        }

        private void QueryGeneralPage_VisibleChanged(object sender, EventArgs e)
        {
            // Saves when the page is hidden, but only if a load completed since the last such
            // save.
            if (!Visible && m_pageLoaded)
            {
                SavePage();
                m_pageLoaded = false;
            }
        }
        #endregion

        private string SqlCommand
        {
            get { return GetPropertyAsString("SqlCommand"); }
            set { SetProperty("SqlCommand", value); }
        }

        private bool SequenceTerm
        {
            get { return GetPropertyAsBool("SequenceTerm", true); }
            set { SetProperty("SequenceTerm", value); }
        }

        protected override void LoadData()
		{
			try
			{
				// Select provider.
				ConnectionManager cm = GetConnectionManager(Connection);
				if (cm != null)
				{
					// Setting the type fires its change handler, which reloads connections; the
					// explicit reload below covers the case where the type was already selected
					// and no event fires.
					comboConnectionType.SelectedItem = cm.CreationName.StartsWith(Consts.AdoDotNet) ? Consts.AdoDotNet : cm.CreationName;
				}

				_LoadConnections();

				// Select connection.
				if (cm != null)
				{
					comboConnection.SelectedItem = cm.Name;
				}

                // Tables must be loaded before _GetSelectedTable, which searches comboTable.Items
                // for a matching table.
                _LoadTables();

                // Determine if it is a table or SQL command.
                rbTable.Checked = rbSql.Checked = false;
                // An empty result, including when no command is stored, puts the page in SQL mode
                // with the stored text.
                string tbl = _GetSelectedTable();
                if (!string.IsNullOrEmpty(tbl))
                {
                    // It is a table.
                    rbTable.Checked = true;
                    comboTable.Text = tbl;
                }
                else
                {
                    // It is SQL.
                    rbSql.Checked = true;
                    editSql.Text = SqlCommand;
                }

                cbSequenceTerm.Checked = SequenceTerm;
                // Baseline for the change check made when the page is saved.
                m_prevObjectMeta = Connection + SqlCommand;
				m_pageLoaded = true;
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		bool QueryGeneralPage_SavePageState (object sender, EventArgs args)
		{
			bool ret = true;
			try
			{
				Connection = comboConnection.Text;

                // Resolve SqlCommand.
                if (rbTable.Checked)
                {
                    // Save as "SELECT * FROM".
                    SqlCommand = string.Format(Consts.TableSelect_1P, comboTable.Text);
                }
                else if (rbSql.Checked)
                    SqlCommand = editSql.Text;
                else
                    throw new Exception("Unhandled query source.");

                SequenceTerm = cbSequenceTerm.Checked;

                // Refresh stored metadata.
                string newObjectMeta = Connection + SqlCommand;
                // Metadata is rebuilt only when a connection is set and the connection or command
                // text differs from the baseline, e.g. switching tables changes the command and
                // triggers it.
                if (!string.IsNullOrEmpty(Connection) && newObjectMeta != m_prevObjectMeta)
                {
                    m_prevObjectMeta = newObjectMeta;
                    SetupMetadata();
                }
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
				// A false return tells the caller the page state was not saved.
				ret = false;
			}
			return ret;
		}

        protected override Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus ValidatePageInternal(out string msg)
        {
            Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus valid = Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus.NotValidated;
            msg = string.Empty;

            // Checks run in order and stop at the first failure; only the SQL branch contacts the
            // database.
            if (string.IsNullOrEmpty(Connection))
            {
                msg = Res.Common.InvalidConnection;
                valid = Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus.Fail;
            }
            else if (rbTable.Checked && string.IsNullOrEmpty(comboTable.Text))
            {
                // Validate table.
                msg = Res.Query.ErrSpecifyTable;
                valid = Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus.Fail;
            }
            else if (rbSql.Checked)
            {
                // Validate SQL.
                try
                {
                    _ValidateSql();
                }
                catch (Exception e)
                {
                    msg = e.Message;
                    valid = Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus.Fail;
                }
            }

            // When no check fails the status stays NotValidated rather than a success value.
            return valid;
        }

        private void _LoadConnections()
        {
            comboConnection.RemoveAll();
            // Clearing index and text ensures no stale connection name stays visible after the
            // items are removed.
            comboConnection.SelectedIndex = -1;
            comboConnection.Text = string.Empty;

            // Populate connections of provider type.
            string connType = comboConnectionType.Text;
            Connections conns = GetConnections();
            // A manager is listed when its creation name equals the chosen type, or, for ADO.NET
            // only, when it begins with "ADO.NET".
            foreach (ConnectionManager cm in conns)
                if (cm.CreationName == connType || connType == Consts.AdoDotNet && cm.CreationName.StartsWith(connType))
                    comboConnection.Add(cm.Name);

            // Reset tables list.
            _ResetTablesList();
        }

        private void _ResetTablesList()
        {
            comboTable.RemoveAll();
            comboTable.SelectedIndex = -1;
            comboTable.Text = string.Empty;
            comboTable.UpdateTableOrViewCombo = true;
            // The table combo stays disabled unless a connection is selected and table mode is on.
            comboTable.Enabled = comboConnection.SelectedIndex != -1 && rbTable.Checked;
        }

        private void _LoadTables()
        {
            WaitCursor wc = new WaitCursor();

            try
            {
                // Tables come from the currently stored connection, not from the combo text, so
                // Connection must be set before this call.
                ArrayList tables = UtilsUI.GetTables(GetConnectionManager(Connection), ServiceProvider);

                // In order to avoid double call, invoke the method directly and clear the selection value.
                comboTable.GetType().InvokeMember("UpdateTableOrView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Instance, null, comboTable, new object[] { tables });
                // Both members are reached by name through reflection on non-public members of the
                // control; if either is missing, InvokeMember throws and the catch below shows the
                // error.
                comboTable.GetType().InvokeMember("dropDownSelectionValue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.Instance, null, comboTable, new object[] { string.Empty });
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

        private void _ValidateSql()
        {
            // The exception message becomes the validation message in ValidatePageInternal.
            if (string.IsNullOrEmpty(editSql.Text))
                throw new Exception(Res.Query.ErrSpecifySql);

            using (SsisConnection ssisConn = new SsisConnection())
            {
                ssisConn.ConnectionManager = GetConnectionManager(Connection);
                // If Init returns false no check runs and no exception is thrown, so the SQL
                // counts as valid.
                if (ssisConn.Init(false))
                {
                    // Just wrap it - in case of error an exception will be thrown.
                    ssisConn.GetSortedColumns(false, editSql.Text);
                }
            }
        }

        private string _GetSelectedTable()
        {
            string ret = string.Empty;

            // Check if current query source is actually a table or view.
            string sqlCmd = SqlCommand;
            // Without a stored command or connection there is nothing to match, so SQL mode is
            // chosen.
            if (string.IsNullOrEmpty(sqlCmd) || string.IsNullOrEmpty(Connection))
                return ret;

            // We know this is a "SELECT * FROM" - so just compare with TableInfo.name.
            foreach (TableInfo ti in comboTable.Items)
            {
                string tiSql = string.Format(Consts.TableSelect_1P, ti.name);
                // Comparison ignores case but not spacing, e.g. "select * from [dbo].[Orders]"
                // matches [dbo].[Orders], while an extra space after FROM does not.
                if (tiSql.Equals(sqlCmd, StringComparison.OrdinalIgnoreCase))
                {
                    ret = ti.name;
                    break;
                }
            }

            return ret;
        }
    }
}
