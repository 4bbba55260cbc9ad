/*
 * A Windows Forms dialog for choosing a lookup's reference dataset: a connection, a source (a
 * table or view, an SQL expression, or a variable), and a key and a value column. On load, the
 * dialog copies the `Lookup` definition into the controls. Changing the connection type,
 * connection or source type clears the dependent controls below it. `cbConnection_Populate` then
 * reads the source's columns into the shared `columns` cache, which is set to null whenever the
 * source changes. On OK, `Validate` runs first and `SaveLookup` writes the choices back into
 * `Lookup`. `SaveLookup` also binds a runtime connection on the component and copies the value
 * column's type into the lookup result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.DataWarehouse.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.Controls;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Reference (Join) editor dialog.
    /// </summary>
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute("https://help.example/ssis/lookup#reference")]
    internal sealed partial class ReferenceDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// The definition being edited. The caller must set it before the form loads, because
        /// `OnLoad` reads it through `InitLookup`, and `SaveLookup` writes back into the same
        /// object.
        /// </summary>
        public LookupPlus.LookupDef Lookup;
        private DtsComponentUI ui;
        private IDtsConnectionService cs;
        /// <summary>
        /// Cache of the current source's columns, keyed by column name. Null means the columns must
        /// be read again, and every change of connection, table, SQL text or source type resets it.
        /// </summary>
        private SortedList columns = null;

        private static partial class Consts
        {
            /// <summary>
            /// Compared with `cbConnectionType.Text`. ADO.NET connection managers are matched by
            /// prefix, not exactly, in `cbConnectionType_RemoveAll`.
            /// </summary>
            public const string AdoDotNet = "ADO.NET";
        }

        /// <summary>
        /// Task host of the component, used only for its `VariableDispenser` by the expression
        /// evaluator and the expression builder.
        /// </summary>
        private TaskHost src;
        /// <summary>
        /// Evaluates the SQL box as an expression, so the text can be built from variables before
        /// it is used as a source.
        /// </summary>
        private ExpressionEvaluator eval;
        
        private System.Windows.Forms.ToolTip toolTip;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Label lblConnectionType;
        private System.Windows.Forms.ComboBox cbConnectionType;
        private System.Windows.Forms.Label lblEmpty;
        private System.Windows.Forms.Label lblInput;
        private System.Windows.Forms.ComboBox cbKeyColumn;
        private System.Windows.Forms.ComboBox cbValueColumn;
        private System.Windows.Forms.Label lblOutput;
        private Microsoft.DataTransformationServices.Design.ComboBoxWithTables cbTable;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.ImageList imageList;
        private Microsoft.DataWarehouse.Controls.ComboBoxWithImages cbConnection;
        private System.Windows.Forms.RadioButton rbTable;
        private System.Windows.Forms.RadioButton rbSql;
        private EditBox tbNoOutputColumnsSql;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton rbVariable;
        private System.Windows.Forms.ComboBox cbVariable;
        private System.Windows.Forms.Label groupboxDB2;
        private System.Windows.Forms.Button btnExpressionBuilder;
        private System.Windows.Forms.Button btnValid;
        private System.Windows.Forms.Panel pnlOuter;

        public ReferenceDlg(DtsComponentUI ui)
        {
            this.ui = ui;
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            btnExpressionBuilder.Image = Properties.Resources.Editor.ToBitmap();
            btnValid.Image = Properties.Resources.Check.ToBitmap();

            PipelineUtils.LoadConnectionIconsToImageList(imageList);

            cbTable.WithNamedQueries = false;
            cbTable.WithSynonyms = false;
            cbTable.ServiceProvider = this.ui.ServiceProvider;

            // Connection service used to list connection managers, create new ones and look up the
            // selected one by name.
            cs = this.ui.ServiceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;


            toolTip = new ToolTip();
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 1000;
            toolTip.ReshowDelay = 500;
            toolTip.ShowAlways = true;

            toolTip.SetToolTip(this.btnExpressionBuilder, Res.LookupPlus.BuilderTT);
            toolTip.SetToolTip(this.btnValid, Res.LookupPlus.ValidateTT);

            // Reflection reads a non-public instance field, declared on the UI object's base type,
            // to reach the component's delegate. Its properties object is then cast to the
            // `TaskHost` that owns the variables.
            object delegateComp = this.ui.GetType().BaseType.InvokeMember(Consts.DelegateComponentProperty, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, this.ui, new object[0]);
            this.src = (TaskHost)UtilsUI.GetProperty(delegateComp, Consts.PropertiesProperty);

            // The evaluator uses the component's locale and the host's variable dispenser, so
            // expressions resolve against the package's variables.
            this.eval = new ExpressionEvaluator(this.ui.ComponentObject.LocaleID, DtsConvert.GetExtendedInterface(this.src.VariableDispenser));

            VariableEnumerator varsEnum = this.ui.Variables.GetEnumerator();
            while (varsEnum.MoveNext())
            {
                Variable var = varsEnum.Current;

                // Only user variables are offered as a variable source.
                if (!var.SystemVariable)
                    cbVariable.Items.Add(var.Name);
            }
        }

        /// <summary>
        /// The order matters. `DoRadioChecked` first sets the enabled state for the default table
        /// source. `InitLookup` then loads the saved definition, and `UpdateUI` runs last so the
        /// source panel reflects whether a connection ended up selected.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            HighDpiHelper.ScaleByDpi(this);
            HighDpiHelper.AdjustButtonImageDpiScale(btnExpressionBuilder);
            HighDpiHelper.AdjustButtonImageDpiScale(this.btnValid);
            DoRadioChecked();
            InitLookup();
            UpdateUI();
        }

        /// <summary>
        /// The OK button's `DialogResult` is OK, so setting `None` on a failed validation keeps the
        /// dialog open for the user to correct the input.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            if (!Validate())
            {
                DialogResult = DialogResult.None;
                return;
            }

            SaveLookup();
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            UtilsUI.ShowHelp(this, UtilsUI.ShowException);
        }

        /// <summary>
        /// Hides `Form.Validate`. It reports the first problem found, with later checks overwriting
        /// earlier ones, and shows a single message. For example, a table source with no key column
        /// yields `ErrSpecifyKeyColumn`. With a variable source, `source` stays empty, so the key
        /// and value checks are not applied.
        /// </summary>
        new private bool Validate()
        {
            bool success = true;

            string error = string.Empty;
            string source = string.Empty;

            if (rbTable.Checked)
            {
                source = cbTable.Text;
                if (string.IsNullOrEmpty(source))
                    error = Res.LookupPlus.ErrSpecifyTable;
            }
            else if (rbSql.Checked)
            {
                if (string.IsNullOrEmpty(tbNoOutputColumnsSql.Text))
                    error = Res.LookupPlus.ErrSpecifySql;
                else
                {
                    // An evaluation error is reported as the validation message.
                    try { source = eval.Evaluate(tbNoOutputColumnsSql.Text); }
                    catch (Exception ex) { error = ex.Message; }
                }
            }
            else if (rbVariable.Checked)
            {
                if (string.IsNullOrEmpty(cbVariable.Text))
                    error = Res.LookupPlus.ErrSpecifyVariable;
            }

            // Key and value columns are required only once a source is known. An empty SQL text or
            // table name has already produced its own error above.
            if (!string.IsNullOrEmpty(source))
            {
                if (string.IsNullOrEmpty(cbKeyColumn.Text))
                    error = Res.LookupPlus.ErrSpecifyKeyColumn;
                else if (string.IsNullOrEmpty(cbValueColumn.Text))
                    error = Res.LookupPlus.ErrSpecifyValueColumn;
            }

            if (!string.IsNullOrEmpty(error))
            {
                success = false;
                UtilsUI.ShowException(String.Concat(error));
            }

            return success;
        }


        /// <summary>
        /// The sequence is deliberate. Setting the connection type fires its `SelectedIndexChanged`
        /// handler, which fills the connection list, so the saved connection name can be selected
        /// next. Checking a radio button that was not already checked fires `DoRadioChecked`, which
        /// reloads the columns; that happens before the key and value columns are selected from
        /// those lists.
        /// </summary>
        void InitLookup()
        {
            cbConnectionType.SelectedItem = Lookup.Reference.ConnectionType;

            if (!string.IsNullOrEmpty(Lookup.Reference.RuntimeConnectionName))
            {
                // The saved name refers to a runtime connection on the component; the connection
                // manager bound to it supplies the display name.
                IDTSRuntimeConnection100 connection = ui.ComponentObject.RuntimeConnectionCollection[Lookup.Reference.RuntimeConnectionName];
                if (connection.ConnectionManager != null)
                    cbConnection.SelectedItem = connection.ConnectionManager.Name;
            }

            switch (Lookup.Reference.SourceType)
            {
                case LookupPlus.ReferenceDef.SourceTypes.Table:
                    if (!string.IsNullOrEmpty(Lookup.Reference.Source))
                    {
                        // The table list is filled first so that the combo holds entries when the
                        // saved table is selected.
                        FillTables();
                        TableInfo table = new TableInfo();
                        table.objectType = TableInfoObjectType.Table;
                        table.name = Lookup.Reference.Source;
                        cbTable.SelectedItem = table;
                    }
                    rbTable.Checked = true;
                    break;

                case LookupPlus.ReferenceDef.SourceTypes.SQL:
                    tbNoOutputColumnsSql.Text = Lookup.Reference.Source;
                    rbSql.Checked = true;
                    break;

                case LookupPlus.ReferenceDef.SourceTypes.Variable:
                    cbVariable.Text = Lookup.Reference.Source;
                    rbVariable.Checked = true;
                    break;
            }

            cbKeyColumn.SelectedItem = Lookup.Reference.KeyColumn;
            cbValueColumn.SelectedItem = Lookup.Reference.ValueColumn;
        }

        /// <summary>
        /// The source text is stored as typed. For SQL, that is the unevaluated expression; it is
        /// evaluated only when columns are read or validated.
        /// </summary>
        void SaveLookup()
        {
            Lookup.Reference.ConnectionType = cbConnectionType.Text;
            // Binds (or creates) a runtime connection on the component for the selected manager
            // and stores its name. An empty string is stored when no connection is selected.
            Lookup.Reference.RuntimeConnectionName = EnsureSourceRuntimeConnection();

            if (rbTable.Checked)
            {
                Lookup.Reference.SourceType = LookupPlus.ReferenceDef.SourceTypes.Table;
                Lookup.Reference.Source = cbTable.Text;
            }
            else if (rbSql.Checked)
            {
                Lookup.Reference.SourceType = LookupPlus.ReferenceDef.SourceTypes.SQL;
                Lookup.Reference.Source = tbNoOutputColumnsSql.Text;
            }
            else if (rbVariable.Checked)
            {
                Lookup.Reference.SourceType = LookupPlus.ReferenceDef.SourceTypes.Variable;
                Lookup.Reference.Source = cbVariable.Text;
            }

            Lookup.Reference.KeyColumn = cbKeyColumn.Text;
            Lookup.Reference.ValueColumn = cbValueColumn.Text;
            if (!string.IsNullOrEmpty(Lookup.Reference.ValueColumn))
            {
                // Relies on `columns` still holding the entry loaded by `cbConnection_Populate`
                // for the chosen value column. Its data type, length, precision, scale and code
                // page become the lookup result's type.
                SsisConnection.Column column = (SsisConnection.Column)columns[Lookup.Reference.ValueColumn];

                LookupPlus.ResultDef r = Lookup.Result;

                r.DataType = column.DataType;
                r.Length = column.Length;
                r.Precision = column.Precision;
                r.Scale = column.Scale;
                r.CodePage = column.CodePage;
            }
        }

        private void UpdateUI()
        {
            // The whole source area stays disabled until a connection is chosen, since tables and
            // columns cannot be read without one.
            pnlOuter.Enabled = (cbConnection.SelectedIndex == -1) ? false : true;
        }


        private void cbConnection_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateUI();
            // A different connection invalidates the table list and cached columns.
            cbTable_RemoveAll();
        }

        /// <summary>
        /// Based on the connection type populates the connection list
        /// with the appropriate connections.
        /// </summary>
        void cbConnectionType_RemoveAll()
        {
            // The list is rebuilt from scratch on every type change. The previous selection and
            // cached columns are dropped because they belonged to the old type.
            cbConnection.RemoveAll();
            cbConnection.SelectedIndex = -1;
            cbConnection.Text = string.Empty;
            columns = null;

            string connectionType = cbConnectionType.Text;

            // populate the list of connections with only the specific connections
            ConnectionEnumerator connEnum = cs.GetConnections().GetEnumerator();
            while (connEnum.MoveNext())
            {
                ConnectionManager cm = connEnum.Current;

                // ADO.NET managers match when their creation name equals "ADO.NET" or begins with
                // it. Every other type needs an exact creation-name match, for example "OLEDB".
                if (connectionType == Consts.AdoDotNet)
                {
                    if (cm.CreationName.CompareTo(connectionType) == 0 || cm.CreationName.StartsWith(connectionType))
                        cbConnection.Add(cm.Name);
                }
                else if (cm.CreationName == connectionType)
                {
                    cbConnection.Add(cm.Name);
                }
            }
            cbTable_RemoveAll();
        }

        /// <summary>
        /// clears the selected table and the key and value columns
        /// </summary>
        private void cbTable_RemoveAll()
        {
            // Only the table source depends on the table list. SQL and variable sources only drop
            // the key and value columns read from the old connection.
            if (!rbTable.Checked)
            {
                this.columns = null;
                cbKeyValueColumns_RemoveAll();
                return;
            }

            this.cbTable.RemoveAll();
            this.cbTable.SelectedIndex = -1;
            this.cbTable.Text = string.Empty;
            // Setting this flag makes the next drop-down of the table combo refill the list
            // through `cbTable_PopulateTablesAndViews`.
            this.cbTable.UpdateTableOrViewCombo = true;
            this.columns = null;
            cbKeyValueColumns_RemoveAll();
        }

        private void btnConnect_Click(object sender, System.EventArgs e)
        {
            using (WaitCursor wait = new WaitCursor())
            {
                try
                {

                    // Asks the connection service to create a manager of the selected type. The
                    // returned list is empty or null when nothing was created, and then nothing
                    // changes.
                    ArrayList arr = cs.CreateConnection(cbConnectionType.Text);
                    // Restores the normal cursor before the rest of the handler runs.
                    wait.Dispose();

                    if (arr != null && arr.Count > 0)
                    {
                        ConnectionManager cm = (ConnectionManager)arr[0];
                        // The connection list is rebuilt so the new manager appears in it.
                        // Selecting it then fires `cbConnection_SelectedIndexChanged`.
                        cbConnectionType_RemoveAll();
                        
                        cbConnection.SelectedItem = cm.Name;
                    }
                }
                catch (System.Exception ex)
                {
                    UtilsUI.ShowException(ex);
                }
            }
        }

        /// <summary>
        /// remove all items from the KeyColumn and ValueColumn comboboxes
        /// </summary>
        void cbKeyValueColumns_RemoveAll()
        {
            cbColumns_RemoveAll(cbKeyColumn);
            cbColumns_RemoveAll(cbValueColumn);
        }

        /// <summary>
        /// removes all items and clears selection for given combobox 
        /// </summary>
        /// <param name="cb">combobox to be cleared</param>
        void cbColumns_RemoveAll(ComboBox cb)
        {
            // The combo is also disabled; `cbConnection_Populate` re-enables it only after columns
            // are loaded.
            cb.Items.Clear();
            cb.SelectedIndex = -1;
            cb.Text = string.Empty;
            cb.Enabled = false;
        }

        /// <summary>
        /// returns the selected connection manager or null
        /// </summary>
        ConnectionManager DSCC_SelectedConnection()
        {
            ConnectionManager cm = null;
            if (cbConnection.SelectedIndex != -1)
                cm = cs.GetConnections()[cbConnection.Text];
            return cm;
        }

        /// <summary>
        /// finds or creates the runtime connection for the selected connection manager
        /// </summary>
        /// <returns>runtime connection name</returns>
        string EnsureSourceRuntimeConnection()
        {
            IDTSRuntimeConnection100 connection = null;
            ConnectionManager cm = DSCC_SelectedConnection();
            if (cm == null)
                return string.Empty;

            IDTSRuntimeConnectionCollection100 connections = ui.ComponentObject.RuntimeConnectionCollection;
            // Reuses the first runtime connection that either has no manager bound or is already
            // bound to this manager's ID. A fresh one is added only when neither exists, so
            // repeated saves do not pile up connections.
            foreach (IDTSRuntimeConnection100 rc in connections)
            {
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100 name = (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)rc.ConnectionManager;
                if (name == null || name.ID == cm.ID)
                {
                    connection = rc;
                    break;
                }
            }

            if (connection == null)
            {
                connection = connections.New();
                connection.Name = GetNewRuntimeConnectionName(connections);
                connection.Description = cm.Name;
            }

            // The binding is (re)applied even to a reused connection, so a previously unbound slot
            // becomes tied to the selected manager.
            connection.ConnectionManagerID = cm.ID;
            connection.ConnectionManager = DtsConvert.GetExtendedInterface(cm);
            return connection.Name;
        }

        /// <summary>
        /// returns the first runtime connection name not yet in the collection
        /// </summary>
        string GetNewRuntimeConnectionName(IDTSRuntimeConnectionCollection100 connections)
        {
            string name = string.Empty;
            int index = 1;
            // Probes names built from index 1 upward. The collection's indexer throws for a
            // missing name, and that exception marks the name as free. For example, if the names
            // for 1 and 2 exist, the loop returns the name for 3.
            while (true)
            {
                name = string.Format(Consts.RuntimeConnectionNameFormat, index);
                try
                {
                    object existing = connections[name];
                }
                catch (System.Exception)
                {
                    break;
                }
                index++;
            }
            return name;
        }


        /// <summary>
        /// Rebuilds the key and value lists for the current source. The combos are cleared first,
        /// so an early return leaves them empty and disabled. A variable source never sets
        /// `source`, so no columns are offered for it. Errors, including expression evaluation
        /// failures, are shown in a message rather than thrown.
        /// </summary>
        void cbConnection_Populate()
        {
            using (new WaitCursor())
            {
                try
                {
                    cbKeyValueColumns_RemoveAll();

                    string source = string.Empty;
                    if (rbTable.Checked)
                        source = cbTable.Text;
                    else if (rbSql.Checked)
                        source = eval.Evaluate(tbNoOutputColumnsSql.Text);

                    //quit if there is no source
                    if (string.IsNullOrEmpty(source))
                        return;

                    // Columns are read from the database only when the cache is empty. Otherwise
                    // the cached list is reused.
                    if (columns == null)
                    {
                        using (SsisConnection sc = new SsisConnection())
                        {
                            sc.ConnectionManager = DSCC_SelectedConnection();
                            // Column reading happens only if the connection initialises; otherwise
                            // `columns` stays null and the method returns below.
                            if (sc.Init(false))
                            {
                                columns = new SortedList();
                                // The flag tells the reader whether `source` is a table name or a
                                // query.
                                columns = sc.GetSortedColumns(rbTable.Checked, source);
                            }
                        }
                    }

                    if (this.columns == null)
                        return;

                    //repopulate the combos with the columns
                    foreach (string columnName in columns.Keys)
                    {
                        cbKeyColumn.Items.Add(columnName);
                        cbValueColumn.Items.Add(columnName);
                    }
                    cbKeyColumn.Enabled = true;
                    cbValueColumn.Enabled = true;
                    return;
                }
                catch (System.Exception ex)
                {
                    UtilsUI.ShowException(ex);
                }
            }
        }


        /// <summary>
        /// Wired to the table combo's `DropDown` event. The list is fetched only when the flag
        /// shows that it is out of date.
        /// </summary>
        private void cbTable_PopulateTablesAndViews(object sender, System.EventArgs e)
        {
            //Is called when SelectedTable is clicked
            if (cbTable.UpdateTableOrViewCombo)
            {
                FillTables();
            }
        }

        void FillTables()
        {
            using (new WaitCursor())
            {
                try
                {
                    // Reads the tables of the selected connection through the design-time service
                    // provider.
                    ArrayList refTables = UtilsUI.GetTables(DSCC_SelectedConnection(), ui.ServiceProvider);

                    // Reflection calls the combo's non-public `FillTables` with the fetched list,
                    // then sets its non-public `m_prevSelectedIndex` field to an empty string.
                    cbTable.GetType().InvokeMember("FillTables", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, cbTable, new object[] { refTables });
                    cbTable.GetType().InvokeMember("m_prevSelectedIndex", BindingFlags.SetField | BindingFlags.Instance | BindingFlags.NonPublic, null, cbTable, new object[] { string.Empty });
                    return;
                }
                catch (System.Exception ex)
                {
                    UtilsUI.ShowException(ex);
                }
            }
        }

        /// <summary>
        /// Enables only the controls of the checked source type. The expression and validate
        /// buttons follow the SQL box. It then drops the cached columns and reloads them for the
        /// newly chosen source. Each of the three radio handlers routes here.
        /// </summary>
        private void DoRadioChecked()
        {
            cbTable.Enabled = rbTable.Checked;

            this.tbNoOutputColumnsSql.Enabled = this.btnValid.Enabled = this.btnExpressionBuilder.Enabled = rbSql.Checked;

            cbVariable.Enabled = rbVariable.Checked;

            columns = null;

            cbConnection_Populate();
        }

        private void rbTable_CheckedChanged(object sender, EventArgs e)
        {
            DoRadioChecked();
        }

        private void rbSql_CheckedChanged(object sender, EventArgs e)
        {
            DoRadioChecked();
        }

        private void rbVariable_CheckedChanged(object sender, EventArgs e)
        {
            DoRadioChecked();
        }

        private void btnExpressionBuilder_Click(object sender, EventArgs e)
        {
            using (ExpressionBuilder eb = ExpressionBuilder.Instantiate(ui.Variables, this.src.VariableDispenser, typeof(string), tbNoOutputColumnsSql.Text))
            {
                if (eb.ShowDialog(this) == DialogResult.OK)
                {
                    tbNoOutputColumnsSql.Text = eb.Expression;
                    // The columns are reloaded for the new query text. If the cache still holds
                    // columns, those are shown instead.
                    cbConnection_Populate();
                }
            }
        }

        private void tbNoOutputColumnsSql_Leave(object sender, EventArgs e)
        {
            // Compared with the text seen at the last leave, so tabbing through an unchanged query
            // does not hit the database again.
            if (tbNoOutputColumnsSql.Text != lastSql)
            {
                lastSql = tbNoOutputColumnsSql.Text;
                columns = null;
                cbConnection_Populate();
            }
        }

        private void btnValid_Click(object sender, EventArgs e)
        {
            // Re-reads the columns for the current source and reports any error. If the cache is
            // already filled, the cached columns are redisplayed.
            cbConnection_Populate();
        }

        /// <summary>
        /// Also attached to the key column combo. When the chosen key equals the value column, the
        /// value selection is cleared; the value combo's own handler clears the key in the opposite
        /// case, so the two columns never stay equal.
        /// </summary>
        private void cbValueColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            // reset value column if key column is the same
            if (cbValueColumn.Text.Equals(cbKeyColumn.Text))
            {
                cbValueColumn.SelectedIndex = -1;
                cbValueColumn.Text = string.Empty;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // `components` owns the image list created by the designer code.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnHelp = new Button();
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.lblConnectionType = new Label();
            this.cbConnectionType = new ComboBox();
            this.lblEmpty = new Label();
            this.lblInput = new Label();
            this.cbKeyColumn = new ComboBox();
            this.cbValueColumn = new ComboBox();
            this.lblOutput = new Label();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.cbTable = new Microsoft.DataTransformationServices.Design.ComboBoxWithTables();
            this.btnConnect = new System.Windows.Forms.Button();
            this.cbConnection = new Microsoft.DataWarehouse.Controls.ComboBoxWithImages();
            this.rbTable = new System.Windows.Forms.RadioButton();
            this.rbSql = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.groupboxDB2 = new System.Windows.Forms.Label();
            this.rbVariable = new System.Windows.Forms.RadioButton();
            this.cbVariable = new System.Windows.Forms.ComboBox();
            this.btnExpressionBuilder = new System.Windows.Forms.Button();
            this.btnValid = new System.Windows.Forms.Button();
            this.pnlOuter = new System.Windows.Forms.Panel();
            this.tbNoOutputColumnsSql = new EditBox();
            this.pnlOuter.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnHelp.Location = new System.Drawing.Point(12, 433);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 20);
            this.btnHelp.TabIndex = 16;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(357, 433);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 20);
            this.btnCancel.TabIndex = 18;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(276, 433);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 20);
            this.btnOk.TabIndex = 17;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lblConnectionType
            // 
            this.lblConnectionType.AutoSize = true;
            this.lblConnectionType.Location = new System.Drawing.Point(9, 9);
            this.lblConnectionType.Name = "lblConnectionType";
            this.lblConnectionType.Size = new System.Drawing.Size(35, 13);
            this.lblConnectionType.TabIndex = 0;
            this.lblConnectionType.Text = "Type:";
            // 
            // cbConnectionType
            // 
            this.cbConnectionType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbConnectionType.FormattingEnabled = true;
            this.cbConnectionType.Items.AddRange(new object[] {
            "ADO.NET",
            "EXCEL",
            "OLEDB",
            "FILE"});
            this.cbConnectionType.Location = new System.Drawing.Point(12, 30);
            this.cbConnectionType.Name = "cbConnectionType";
            this.cbConnectionType.Size = new System.Drawing.Size(90, 21);
            this.cbConnectionType.TabIndex = 1;
            this.cbConnectionType.SelectedIndexChanged += (sender, args) => { cbConnectionType_RemoveAll(); UpdateUI(); };
            // 
            // lblEmpty
            // 
            this.lblEmpty.AutoSize = true;
            this.lblEmpty.Location = new System.Drawing.Point(92, 9);
            this.lblEmpty.Name = "lblEmpty";
            this.lblEmpty.Size = new System.Drawing.Size(65, 13);
            this.lblEmpty.TabIndex = 2;
            this.lblEmpty.Text = "Connection:";
            // 
            // lblInput
            // 
            this.lblInput.Anchor = ((AnchorStyles.Left | AnchorStyles.Bottom));
            this.lblInput.AutoSize = true;
            this.lblInput.Location = new System.Drawing.Point(9, 371);
            this.lblInput.Name = "lblInput";
            this.lblInput.Size = new System.Drawing.Size(67, 13);
            this.lblInput.TabIndex = 12;
            this.lblInput.Text = "Key Column:";
            // 
            // cbKeyColumn
            // 
            this.cbKeyColumn.Anchor = ((AnchorStyles.Left | AnchorStyles.Bottom));
            this.cbKeyColumn.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbKeyColumn.Enabled = false;
            this.cbKeyColumn.FormattingEnabled = true;
            this.cbKeyColumn.Location = new System.Drawing.Point(12, 393);
            this.cbKeyColumn.Name = "cbKeyColumn";
            this.cbKeyColumn.Size = new System.Drawing.Size(200, 21);
            this.cbKeyColumn.TabIndex = 13;
            this.cbKeyColumn.SelectedIndexChanged += new EventHandler(cbValueColumn_SelectedIndexChanged);
            // 
            // cbValueColumn
            // 
            this.cbValueColumn.Anchor = ((AnchorStyles.Left | AnchorStyles.Bottom));
            this.cbValueColumn.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbValueColumn.Enabled = false;
            this.cbValueColumn.FormattingEnabled = true;
            this.cbValueColumn.Location = new System.Drawing.Point(232, 393);
            this.cbValueColumn.Name = "cbValueColumn";
            this.cbValueColumn.Size = new System.Drawing.Size(200, 21);
            this.cbValueColumn.TabIndex = 15;
            this.cbValueColumn.SelectedIndexChanged += (sender, args) => {
                // reset key column if value column is the same
                if (cbValueColumn.Text.Equals(cbKeyColumn.Text))
                {
                    cbKeyColumn.SelectedIndex = -1;
                    cbKeyColumn.Text = string.Empty;
                }
            };
            // 
            // lblOutput
            // 
            this.lblOutput.Anchor = ((AnchorStyles.Left | AnchorStyles.Bottom));
            this.lblOutput.AutoSize = true;
            this.lblOutput.Location = new System.Drawing.Point(229, 371);
            this.lblOutput.Name = "lblOutput";
            this.lblOutput.Size = new System.Drawing.Size(75, 13);
            this.lblOutput.TabIndex = 14;
            this.lblOutput.Text = "Value Column:";
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // cbTable
            // 
            this.cbTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTable.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTable.Enabled = false;
            this.cbTable.FormattingEnabled = true;
            this.cbTable.ImageList = this.imageList;
            this.cbTable.Location = new System.Drawing.Point(3, 30);
            this.cbTable.Name = "cbTable";
            this.cbTable.Size = new System.Drawing.Size(420, 22);
            this.cbTable.TabIndex = 6;
            this.cbTable.UpdateTableOrViewCombo = true;
            this.cbTable.DropDown += new System.EventHandler(this.cbTable_PopulateTablesAndViews);
            this.cbTable.SelectedIndexChanged += new System.EventHandler(this.cbTable_MustUpdateCombo);
            // 
            // btnConnect
            // 
            this.btnConnect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConnect.Location = new System.Drawing.Point(362, 29);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(70, 20);
            this.btnConnect.TabIndex = 4;
            this.btnConnect.Text = "New...";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // cbConnection
            // 
            this.cbConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cbConnection.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbConnection.FormattingEnabled = true;
            this.cbConnection.ImageList = this.imageList;
            this.cbConnection.Location = new System.Drawing.Point(105, 30);
            this.cbConnection.Name = "cbConnection";
            this.cbConnection.Size = new System.Drawing.Size(255, 22);
            this.cbConnection.TabIndex = 3;
            this.cbConnection.SelectedIndexChanged += new System.EventHandler(this.cbConnection_SelectedIndexChanged);
            // 
            // rbTable
            // 
            this.rbTable.AutoSize = true;
            this.rbTable.Checked = true;
            this.rbTable.Location = new System.Drawing.Point(3, 5);
            this.rbTable.Name = "rbTable";
            this.rbTable.Size = new System.Drawing.Size(83, 17);
            this.rbTable.TabIndex = 5;
            this.rbTable.TabStop = true;
            this.rbTable.Text = "Table or View";
            this.rbTable.UseVisualStyleBackColor = true;
            this.rbTable.CheckedChanged += new System.EventHandler(this.rbTable_CheckedChanged);
            // 
            // rbSql
            // 
            this.rbSql.AutoSize = true;
            this.rbSql.Location = new System.Drawing.Point(3, 60);
            this.rbSql.Name = "rbSql";
            this.rbSql.Size = new System.Drawing.Size(77, 17);
            this.rbSql.TabIndex = 7;
            this.rbSql.Text = "SQL query";
            this.rbSql.UseVisualStyleBackColor = true;
            this.rbSql.CheckedChanged += new System.EventHandler(this.rbSql_CheckedChanged);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(12, 366);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(420, 2);
            this.label2.TabIndex = 11;
            // 
            // rbVariable
            // 
            this.rbVariable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rbVariable.AutoSize = true;
            this.rbVariable.Location = new System.Drawing.Point(3, 235);
            this.rbVariable.Name = "rbVariable";
            this.rbVariable.Size = new System.Drawing.Size(90, 17);
            this.rbVariable.TabIndex = 9;
            this.rbVariable.TabStop = true;
            this.rbVariable.Text = "Variable Name";
            this.rbVariable.UseVisualStyleBackColor = true;
            this.rbVariable.CheckedChanged += new System.EventHandler(this.rbVariable_CheckedChanged);
            // 
            // cbVariable
            // 
            this.cbVariable.Anchor = ((AnchorStyles.Left | AnchorStyles.Bottom));
            this.cbVariable.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbVariable.FormattingEnabled = true;
            this.cbVariable.Location = new System.Drawing.Point(3, 258);
            this.cbVariable.Name = "cbVariable";
            this.cbVariable.Size = new System.Drawing.Size(200, 21);
            this.cbVariable.TabIndex = 10;
            // 
            // groupboxDB2
            // 
            this.groupboxDB2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupboxDB2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.groupboxDB2.Location = new System.Drawing.Point(12, 63);
            this.groupboxDB2.Name = "groupboxDB2";
            this.groupboxDB2.Size = new System.Drawing.Size(420, 2);
            this.groupboxDB2.TabIndex = 19;
            // 
            // btnExpressionBuilder
            // 
            this.btnExpressionBuilder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExpressionBuilder.FlatAppearance.BorderSize = 0;
            this.btnExpressionBuilder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExpressionBuilder.Location = new System.Drawing.Point(390, 186);
            this.btnExpressionBuilder.Name = "btnExpressionBuilder";
            this.btnExpressionBuilder.Size = new System.Drawing.Size(27, 27);
            this.btnExpressionBuilder.TabIndex = 20;
            this.btnExpressionBuilder.UseVisualStyleBackColor = true;
            this.btnExpressionBuilder.Click += new System.EventHandler(this.btnExpressionBuilder_Click);
            // 
            // btnValid
            // 
            this.btnValid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnValid.FlatAppearance.BorderSize = 0;
            this.btnValid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnValid.Location = new System.Drawing.Point(390, 215);
            this.btnValid.Name = "btnValid";
            this.btnValid.Size = new System.Drawing.Size(27, 27);
            this.btnValid.TabIndex = 21;
            this.btnValid.UseVisualStyleBackColor = true;
            this.btnValid.Click += new System.EventHandler(this.btnValid_Click);
            // 
            // pnlOuter
            // 
            this.pnlOuter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlOuter.Controls.Add(this.rbTable);
            this.pnlOuter.Controls.Add(this.btnExpressionBuilder);
            this.pnlOuter.Controls.Add(this.btnValid);
            this.pnlOuter.Controls.Add(this.cbTable);
            this.pnlOuter.Controls.Add(this.rbSql);
            this.pnlOuter.Controls.Add(this.tbNoOutputColumnsSql);
            this.pnlOuter.Controls.Add(this.cbVariable);
            this.pnlOuter.Controls.Add(this.rbVariable);
            this.pnlOuter.Location = new System.Drawing.Point(12, 68);
            this.pnlOuter.Name = "pnlOuter";
            this.pnlOuter.Size = new System.Drawing.Size(431, 295);
            this.pnlOuter.TabIndex = 22;
            // 
            // tbNoOutputColumnsSql
            // 
            this.tbNoOutputColumnsSql.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tbNoOutputColumnsSql.Enabled = false;
            this.tbNoOutputColumnsSql.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbNoOutputColumnsSql.Format = "";
            this.tbNoOutputColumnsSql.Location = new System.Drawing.Point(3, 82);
            this.tbNoOutputColumnsSql.MinimumSize = new System.Drawing.Size(300, 80);
            this.tbNoOutputColumnsSql.Name = "tbNoOutputColumnsSql";
            this.tbNoOutputColumnsSql.ShowFormat = false;
            this.tbNoOutputColumnsSql.Size = new System.Drawing.Size(420, 147);
            this.tbNoOutputColumnsSql.TabIndex = 8;
            this.tbNoOutputColumnsSql.Leave += new EventHandler(tbNoOutputColumnsSql_Leave);
            // 
            // ReferenceDlg
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(444, 462);
            this.Controls.Add(this.pnlOuter);
            this.Controls.Add(this.groupboxDB2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbConnection);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.lblOutput);
            this.Controls.Add(this.cbValueColumn);
            this.Controls.Add(this.cbKeyColumn);
            this.Controls.Add(this.lblInput);
            this.Controls.Add(this.lblEmpty);
            this.Controls.Add(this.cbConnectionType);
            this.Controls.Add(this.lblConnectionType);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(460, 501);
            this.Name = "ReferenceDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Reference Dataset";
            this.pnlOuter.ResumeLayout(false);
            this.pnlOuter.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private string lastTable = string.Empty;
        /// <summary>
        /// Query text at the last time the SQL box lost focus; it starts empty.
        /// </summary>
        private string lastSql = string.Empty;
    }
}
