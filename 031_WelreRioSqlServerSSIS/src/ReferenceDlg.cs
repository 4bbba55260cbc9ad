/*
 * Implements a Windows Forms dialog that edits the reference side of a lookup definition: a
 * connection, a source that is a table, an SQL expression or a variable, and a key and value
 * column chosen from that source's columns. The caller fills the public Lookup before the dialog
 * loads. RefreshUI copies Lookup into the controls, and ConfigToDef writes them back when OK
 * passes validation. Column names are read through an SsisConnection and cached in nvCache, which
 * is set to null whenever the connection, source type or source changes. On OK, a runtime
 * connection on the component is found or created for the chosen connection manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataWarehouse.Controls;
using System.Collections;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using HelpContextAttribute = Microsoft.SqlServer.Dts.Design.HelpContextAttribute;
using ExpressionBuilder = Microsoft.DataTransformationServices.Controls.ExpressionBuilder;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContextAttribute("http://www.help.example/ssis/lookup#reference")]
    internal sealed partial class ReferenceDlg : Form
    {
        private static class Consts
        {
            public const string AdoDotNet = "ADO.NET";
        }

        #region Members

        /// <summary>
        /// Lookup is read by RefreshUI during load and written by ConfigToDef on OK. It must be
        /// assigned before the form is shown, because RefreshUI dereferences Lookup.Reference
        /// without a null check.
        /// </summary>
        public LookupPlus.LookupDef Lookup;

        private string refPreviousTable = string.Empty;
        /// <summary>
        /// Holds the SQL text as of the last time the editor lost focus with changed text, so
        /// leaving the editor without edits does not query the columns again.
        /// </summary>
        private string refPreviousSql = string.Empty;
        private DtsComponentUI componentUI;
        private readonly IDtsConnectionService connService;

        /// <summary>
        /// Maps column names to SsisConnection.Column metadata for the current source. Null means
        /// the columns must be read again on the next OnRefreshMetadata call.
        /// </summary>
        private SortedList nvCache = null;
        private TaskHost taskHost;
        /// <summary>
        /// Evaluates the SQL editor's text as an expression against the package variables, so a
        /// query built from variables is resolved before its columns are read.
        /// </summary>
        private ExpressionEvaluator expressionEvaluator;
        private ToolTip tlpTip;

        private IContainer components;
        private Button btnOK;
        private Button btnCancel;
        private Button btnHelp;
        private Label lblConnType;
        private ComboBox cmbConnType;
        private Label lblConnName;
        private Label lblKeyColumn;
        private ComboBox cmbKeyColumn;
        private ComboBox cmbValueColumn;
        private Label lblValueColumn;
        private ComboBoxWithTables twConnTable;
        private Button btnNewConnection;
        private ImageList ilImages;
        private ComboBoxWithImages cmbConnName;
        private RadioButton rbTable;
        private RadioButton rbSql;
        private EditBox edSql;
        private Label lblBottomLine;
        private RadioButton rbVariable;
        private ComboBox cmbVariable;
        private Label lblTopLine;
        private Button btnBuild;
        private Button btnValidate;
        private Panel pnlReference;


        #endregion


        #region Constructor/Desctructor

        /// <summary>
        /// Reads the non-public designTimeObject field from the base type of componentUI by
        /// reflection to reach the TaskHost. Its variable dispenser and the component's locale
        /// build the expression evaluator. Non-system variables are listed as possible variable
        /// sources.
        /// </summary>
        public ReferenceDlg(DtsComponentUI componentUI)
        {
            //
            // Required for Windows Form Designer support
            //
            this.componentUI = componentUI;
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();
            btnBuild.Image = Properties.Resources.Editor.ToBitmap();
            btnValidate.Image = Properties.Resources.Check.ToBitmap();
            PipelineUtils.LoadConnectionIconsToImageList(this.ilImages);
            twConnTable.WithNamedQueries = false;
            twConnTable.WithSynonyms = false;
            twConnTable.ServiceProvider = componentUI.ServiceProvider;

            this.connService = componentUI.ServiceProvider.GetService(
                typeof(IDtsConnectionService)) as IDtsConnectionService;

            // Create tool tip
            tlpTip = new ToolTip();
            tlpTip.AutoPopDelay = 5000;
            tlpTip.InitialDelay = 1000;
            tlpTip.ReshowDelay = 500;
            tlpTip.ShowAlways = true;

            tlpTip.SetToolTip(btnBuild, Res.LookupPlus.BuilderTT);
            tlpTip.SetToolTip(btnValidate, Res.LookupPlus.ValidateTT);


            // Create expression evaluator
            {
                object designTimeObject = componentUI.GetType().BaseType.InvokeMember(
                    "designTimeObject", BindingFlags.NonPublic |
                    BindingFlags.Instance | BindingFlags.GetField, null, componentUI, new object[0]);

                this.taskHost = (TaskHost)UtilsUI.GetProperty(designTimeObject, "TaskHost");
                this.expressionEvaluator = new ExpressionEvaluator(
                    this.componentUI.ComponentObject.LocaleID, DtsConvert.GetExtendedInterface(this.taskHost.VariableDispenser));
            }

            //Populate Variable Combo
            foreach (Variable variable in componentUI.Variables)
            {
                if (!variable.SystemVariable)
                    cmbVariable.Items.Add(variable.Name);
            }
        }

        #endregion


        #region Control Events

        /// <summary>
        /// The order matters. RadioChanged first enables the controls for the default source type
        /// and clears the cache. RefreshUI then loads Lookup into the controls. RefreshControls
        /// last enables the reference panel only if a connection ended up selected.
        /// </summary>
        protected override void
        OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            HighDpiHelper.ScaleByDpi(this);

            HighDpiHelper.AdjustButtonImageDpiScale(btnBuild);
            HighDpiHelper.AdjustButtonImageDpiScale(btnValidate);

            RadioChanged();
            RefreshUI();
            RefreshControls();
        }

        /// <summary>
        /// btnOK carries DialogResult.OK, so the form would close on its own. Setting None when
        /// validation fails keeps the dialog open and leaves Lookup unchanged.
        /// </summary>
        private void
        OnOK(object sender, System.EventArgs e)
        {
            if (ValidateUI())
            {
                ConfigToDef();
                DialogResult = DialogResult.OK;
            }
            else
                DialogResult = DialogResult.None;
        }

        private void
        OnCancel(object sender, EventArgs e)
        {
            Close();
        }

        private void
        OnHelp(object sender, EventArgs e)
        {
            UtilsUI.ShowHelp(this, new UtilsUI.ShowF1HelpErrorHandler(UtilsUI.ShowException));
        }

        /// <summary>
        /// Keeps the key and value columns distinct. For example, picking Id as the key while Id is
        /// the value clears the value selection.
        /// </summary>
        private void
        OnKeyColumnChanged(object sender, EventArgs e)
        {
            if (cmbKeyColumn.Text.Equals(cmbValueColumn.Text))
            {
                cmbValueColumn.SelectedIndex = -1;
                cmbValueColumn.Text = string.Empty;
            }
        }

        private void
        OnValueColumnChanged(object sender, EventArgs e)
        {
            if (cmbValueColumn.Text.Equals(cmbKeyColumn.Text))
            {
                cmbKeyColumn.SelectedIndex = -1;
                cmbKeyColumn.Text = string.Empty;
            }
        }

        #endregion


        #region Validation

        /// <summary>
        /// Only one message is shown, at most. Key and value columns are checked only when a source
        /// string was found. A variable source never sets source, so for it the column selections
        /// are not required.
        /// </summary>
        private bool
        ValidateUI()
        {
            bool result = true;
            string message = string.Empty;

            string source = string.Empty;

            // Check the reference container first.
            if (rbTable.Checked)
            {
                source = twConnTable.Text;
                if (string.IsNullOrEmpty(source))
                {
                    message = Res.LookupPlus.ErrSpecifyTable;
                }
            }
            else if (rbSql.Checked)
            {
                if (string.IsNullOrEmpty(edSql.Text))
                {
                    message = Res.LookupPlus.ErrSpecifySql;
                }
                else
                {
                    // For an SQL source, the evaluated expression rather than the raw text decides
                    // whether a source exists. An evaluation error is reported as the message.
                    try { source = this.expressionEvaluator.Evaluate(edSql.Text); }
                    catch (Exception ex) { message = ex.Message; }
                }
            }
            else if (rbVariable.Checked)
            {
                if (string.IsNullOrEmpty(cmbVariable.Text))
                {
                    message = Res.LookupPlus.ErrSpecifyVariable;
                }
            }

            // For the table and SQL cases, a non-empty source means no earlier message was set, so
            // a column message here never overwrites another error.
            if (!string.IsNullOrEmpty(source))
            {
                // Check the rest of the values.
                if (string.IsNullOrEmpty(cmbKeyColumn.Text))
                {
                    message = Res.LookupPlus.ErrSpecifyKeyColumn;
                }
                else if (string.IsNullOrEmpty(cmbValueColumn.Text))
                {
                    message = Res.LookupPlus.ErrSpecifyValueColumn;
                }
            }

            if (!string.IsNullOrEmpty(message))
            {
                result = false;

                // Display error.
                UtilsUI.ShowException(message);
            }

            return result;
        }

        #endregion


        #region UI Members

        /// <summary>
        /// Setting controls programmatically raises their change events. Selecting the connection
        /// type runs OnConnChanged, which fills the connection list before a name is selected from
        /// it. Selecting a table runs OnTableSelectedIndexChanged, which loads the columns that the
        /// key and value selections at the end depend on.
        /// </summary>
        private void
        RefreshUI()
        {
            // Handle connection type.
            cmbConnType.SelectedItem = Lookup.Reference.ConnectionType;

            // Handle connection name.
            if (!string.IsNullOrEmpty(Lookup.Reference.RuntimeConnectionName))
            {
                // The runtime connection stored in the definition leads back to its connection
                // manager, whose name is what the connection combo lists.
                IDTSRuntimeConnection100 rr =
                    this.componentUI.ComponentObject.RuntimeConnectionCollection[
                    Lookup.Reference.RuntimeConnectionName];
                if (rr.ConnectionManager != null)
                    cmbConnName.SelectedItem = ((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)rr.ConnectionManager).Name;
            }

            // Reference...
            switch (Lookup.Reference.SourceType)
            {
                case LookupPlus.ReferenceDef.SourceTypes.Table:
                    if (!string.IsNullOrEmpty(Lookup.Reference.Source))
                    {
                        RefreshTables(); // make sure the table list is populated before setting the table name.
                        TableInfo ti = new TableInfo();
                        ti.objectType = TableInfoObjectType.Table;
                        ti.name = Lookup.Reference.Source;
                        twConnTable.SelectedItem = ti;
                    }
                    rbTable.Checked = true; // needs to be set at the end to enable the control
                    break;
                case LookupPlus.ReferenceDef.SourceTypes.Query:
                    edSql.Text = Lookup.Reference.Source;
                    rbSql.Checked = true; // needs to be set at the end to enable the control
                    break;
                case LookupPlus.ReferenceDef.SourceTypes.FromVariable:
                    cmbVariable.Text = Lookup.Reference.Source;
                    rbVariable.Checked = true; // needs to be set at the end to enable the control
                    break;
            }

            // Key and Value.
            cmbKeyColumn.SelectedItem = Lookup.Reference.KeyColumn;
            cmbValueColumn.SelectedItem = Lookup.Reference.ValueColumn;

        }


        private void OnConnChanged(object sender, EventArgs e)
        {
            OnChangeConnection();
            RefreshControls();
        }

        /// <summary>
        /// Rebuilds the connection list for the chosen type and drops any selection and cached
        /// columns. For ADO.NET, every creation name that begins with ADO.NET matches. Other types,
        /// such as OLEDB, need an exact match of the creation name.
        /// </summary>
        private void
        OnChangeConnection()
        {
            cmbConnName.RemoveAll();
            cmbConnName.SelectedIndex = -1;
            cmbConnName.Text = string.Empty;
            nvCache = null;

            string creationName = cmbConnType.Text;

            foreach (ConnectionManager cm in connService.GetConnections())
            {
                if (creationName == "ADO.NET")
                {
                    if (cm.CreationName.CompareTo(creationName) == 0 || cm.CreationName.StartsWith(creationName))
                    {
                        cmbConnName.Add(cm.Name);
                    }
                }
                else if (cm.CreationName == creationName)
                {
                    cmbConnName.Add(cm.Name);
                }
            }
            ClearRefColumns();
        }

        #endregion


        #region Get UI Data

        /// <summary>
        /// Clears both column combos, then refills them from the cache. The cache is filled from
        /// the selected connection only when nvCache is null. The source is the table name or the
        /// evaluated SQL. A variable source leaves it empty and returns with the combos disabled.
        /// If the connection fails to initialise, nvCache stays null and the combos stay disabled.
        /// Any exception, including a failed expression evaluation, is shown to the user rather
        /// than thrown.
        /// </summary>
        private void
        OnRefreshMetadata()
        {
            WaitCursor wait = new WaitCursor();
            try
            {
                // Clear combos.
                ClearColumns();

                // Get the source object.
                string source = string.Empty;
                if (rbTable.Checked)
                {
                    source = twConnTable.Text;
                }
                else if (rbSql.Checked)
                {
                    source = this.expressionEvaluator.Evaluate(edSql.Text);
                }

                if (string.IsNullOrEmpty(source))
                    return;

                if (nvCache == null)
                {
                    using (SsisConnection connection = new SsisConnection())
                    {
                        connection.ConnectionManager = GetConnectionManager();

                        if (connection.Init(false))
                        {
                            nvCache = new SortedList();
                            nvCache = connection.GetSortedColumns(rbTable.Checked, source);
                        }
                    }
                }


                // Fill combos.
                if (nvCache == null)
                    return;

                // SortedList enumerates its keys in sorted order, so both combos list the column
                // names alphabetically.
                foreach (string key in nvCache.Keys)
                {
                    cmbKeyColumn.Items.Add(key);
                    cmbValueColumn.Items.Add(key);
                }

                cmbKeyColumn.Enabled = true;
                cmbValueColumn.Enabled = true;
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                // Disposing the wait cursor in finally restores the cursor on the early returns
                // and on errors.
                wait.Dispose();
            }
        }

        private void OnConnectionNameChanged(object sender, EventArgs e)
        {
            RefreshControls();
            ClearRefColumns();
        }

        /// <summary>
        /// Setting UpdateTableOrViewCombo makes the next drop-down of the table combo reload the
        /// table list for the new connection.
        /// </summary>
        private void ClearRefColumns()
        {
            // Only the table source depends on the connection's table list; the other source
            // types only drop the columns read from the old connection.
            if (rbTable.Checked)
            {
                this.twConnTable.RemoveAll();
                this.twConnTable.SelectedIndex = -1;
                this.twConnTable.Text = string.Empty;
                this.twConnTable.UpdateTableOrViewCombo = true;
            }
            nvCache = null;
            ClearColumns();
        }

        /// <summary>
        /// Lets the connection service create a connection of the selected type. When one is
        /// created, the list is rebuilt, which now includes it, and the first new connection is
        /// selected. That selection runs OnConnectionNameChanged.
        /// </summary>
        private void OnNewConnection(object sender, EventArgs e)
        {
            WaitCursor wait = new WaitCursor();
            try
            {
                ArrayList connections = connService.CreateConnection(cmbConnType.Text);
                wait.Dispose();

                if (connections != null && connections.Count > 0)
                {
                    ConnectionManager cm = (ConnectionManager)connections[0];

                    OnChangeConnection();
                    cmbConnName.SelectedItem = cm.Name;
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                wait.Dispose();
            }
        }


        private void OnTableSelectedIndexChanged(object sender, EventArgs e)
        {
            // another table: its columns are read again
            nvCache = null;
            OnRefreshMetadata();
        }

        /// <summary>
        /// Wired to the table combo's DropDown event, so the table list is loaded when the user
        /// opens the list, and only after a connection change has set the flag.
        /// </summary>
        private void OnTableTextChanged(object sender, EventArgs e)
        {
            if (this.twConnTable.UpdateTableOrViewCombo)
                RefreshTables();
        }

        /// <summary>
        /// The whole reference area, including the source choices and the SQL editor, is usable
        /// only once a connection is selected.
        /// </summary>
        private void
        RefreshControls()
        {
            pnlReference.Enabled = cmbConnName.SelectedIndex != -1;
        }

        private void
        ClearColumns()
        {
            ClearCombo(cmbKeyColumn);
            ClearCombo(cmbValueColumn);
        }

        private void
        ClearCombo(ComboBox combo)
        {
            combo.Items.Clear();
            combo.SelectedIndex = -1;
            combo.Text = string.Empty;
            combo.Enabled = false;
        }

        /// <summary>
        /// Returns null when no connection is selected. Otherwise it looks the connection up by the
        /// text shown in the combo.
        /// </summary>
        private ConnectionManager
        GetConnectionManager()
        {
            ConnectionManager conn = null;

            if (cmbConnName.SelectedIndex != -1)
            {
                conn = connService.GetConnections()[cmbConnName.Text];
            }
            return conn;
        }

        /// <summary>
        /// Returns an empty string when no connection is selected. Otherwise it reuses the runtime
        /// connection already bound to this manager's ID, or the first one with no manager at all.
        /// Failing both, it adds a new runtime connection with a free name. In every non-empty case
        /// the runtime connection is rebound to the chosen manager, and its name is what the
        /// definition stores.
        /// </summary>
        private string
        GetRuntimeConnection()
        {
            IDTSRuntimeConnection100 runtimeConn = null;
            ConnectionManager conn = GetConnectionManager();

            if (conn == null)
            {
                return string.Empty;
            }

            IDTSRuntimeConnectionCollection100 runtimeConnections = componentUI.ComponentObject.RuntimeConnectionCollection;
            foreach (IDTSRuntimeConnection100 runtimeConnTemp in runtimeConnections)
            {
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100 connName =
                    (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)runtimeConnTemp.ConnectionManager;

                // A runtime connection with no manager is not skipped, so it is taken as a free
                // slot and reused.
                if (connName != null)
                    if (connName.ID != conn.ID)
                        continue;

                runtimeConn = runtimeConnTemp;
                break;
            }

            if (runtimeConn == null)
            {
                runtimeConn = runtimeConnections.New();
                runtimeConn.Name = GetRuntimeConnnectionName(runtimeConnections);
                runtimeConn.Description = conn.Name;
            }

            runtimeConn.ConnectionManagerID = conn.ID;
            runtimeConn.ConnectionManager = DtsConvert.GetExtendedInterface(conn);

            return runtimeConn.Name;
        }

        /// <summary>
        /// Probes SSISConnection1, SSISConnection2 and so on until the collection's indexer throws
        /// for a name. That first missing name is returned. For example, with SSISConnection1 and
        /// SSISConnection2 present, the result is SSISConnection3.
        /// </summary>
        private string
        GetRuntimeConnnectionName(IDTSRuntimeConnectionCollection100 connections)
        {
            string name = string.Empty;
            int index = 1;

            // Get a new connection name.
            while (true)
            {
                name = string.Format("SSISConnection{0}", index);
                try
                {
                    IDTSRuntimeConnection100 testName = connections[name];
                }
                catch (Exception)
                {
                    break;
                }
                index++;
            }

            return name;
        }

        /// <summary>
        /// Fills the table combo through its non-public PopulateCombo method, then resets its
        /// non-public lastFullyQualifiedName field to empty, both by reflection. Failures are shown
        /// to the user, not thrown.
        /// </summary>
        private void
        RefreshTables()
        {
            WaitCursor wait = new WaitCursor();
            try
            {
                ArrayList arrayTable = UtilsUI.GetTables(GetConnectionManager(), componentUI.ServiceProvider);
                twConnTable.GetType().InvokeMember("PopulateCombo",
                    BindingFlags.Instance | BindingFlags.NonPublic |
                    BindingFlags.InvokeMethod, null, this.twConnTable,
                    new object[] { arrayTable });

                twConnTable.GetType().InvokeMember("lastFullyQualifiedName",
                    BindingFlags.Instance | BindingFlags.NonPublic |
                    BindingFlags.SetField, null, this.twConnTable,
                    new object[] { string.Empty });
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                wait.Dispose();
            }
        }


        #endregion


        #region Config

        // Config to/from def.

        private void
        ConfigToDef()
        {
            Lookup.Reference.ConnectionType = cmbConnType.Text;
            Lookup.Reference.RuntimeConnectionName = GetRuntimeConnection();
            if (rbTable.Checked)
            {
                Lookup.Reference.SourceType = LookupPlus.ReferenceDef.SourceTypes.Table;
                Lookup.Reference.Source = twConnTable.Text;
            }
            else if (rbSql.Checked)
            {
                Lookup.Reference.SourceType = LookupPlus.ReferenceDef.SourceTypes.Query;
                Lookup.Reference.Source = edSql.Text;
            }
            else if (rbVariable.Checked)
            {
                Lookup.Reference.SourceType = LookupPlus.ReferenceDef.SourceTypes.FromVariable;
                Lookup.Reference.Source = cmbVariable.Text;
            }

            Lookup.Reference.KeyColumn = cmbKeyColumn.Text;
            Lookup.Reference.ValueColumn = cmbValueColumn.Text;

            // The result's type, length, precision, scale and code page are copied from the cached
            // metadata of the value column. The value combo is filled only from nvCache keys, so a
            // selected value column is expected to be present in the cache.
            if (!string.IsNullOrEmpty(Lookup.Reference.ValueColumn))
            {
                SsisConnection.Column col = (SsisConnection.Column)nvCache[Lookup.Reference.ValueColumn];
                Lookup.Result.DataType = col.DataType;
                Lookup.Result.Length = col.Length;
                Lookup.Result.Precision = col.Precision;
                Lookup.Result.Scale = col.Scale;
                Lookup.Result.CodePage = col.CodePage;
            }
        }

        #endregion

        #region SQL editor
        private void OnRadioChanged(object sender, EventArgs e)
        {
            RadioChanged();
        }

        /// <summary>
        /// Runs when the SQL editor loses focus. It clears the cache and reads the columns again
        /// only if the text differs from the last text seen here.
        /// </summary>
        private void OnValidateSQL(object sender, EventArgs e)
        {
            if (edSql.Text != refPreviousSql)
            {
                refPreviousSql = this.edSql.Text;

                // Refresh again because the table may be different.
                nvCache = null;

                OnRefreshMetadata();
            }
        }

        /// <summary>
        /// Opens the expression builder for a string expression seeded with the current SQL text.
        /// Cancelling leaves the editor unchanged.
        /// </summary>
        private void OnBuildSql(object sender, EventArgs e)
        {
            using (ExpressionBuilder eb = ExpressionBuilder.Instantiate(componentUI.Variables,
                this.taskHost.VariableDispenser, typeof(string), edSql.Text))
            {
                if (eb.ShowDialog(this) == DialogResult.OK)
                {
                    edSql.Text = eb.Expression;
                    // Refresh again because the table may be different.
                    OnRefreshMetadata();
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs on the validate button and reads the columns for the current source through
        /// OnRefreshMetadata, reusing nvCache if it is already filled.
        /// </summary>
        private void OnValidate(object sender, EventArgs e)
        {
            OnRefreshMetadata();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Radio button handling

        /// <summary>
        /// Enables only the input that belongs to the checked source type. The SQL editor and its
        /// build and validate buttons share one state. The cache is dropped because a different
        /// source type has different columns, and the combos are then reloaded.
        /// </summary>
        private void RadioChanged()
        {
            twConnTable.Enabled = rbTable.Checked;
            bool edSql_btnSqlDesign_Enabled = (edSql.Enabled = btnBuild.Enabled = btnValidate.Enabled = this.rbSql.Checked);

            cmbVariable.Enabled = rbVariable.Checked;

            nvCache = null;

            OnRefreshMetadata();
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates and lays out the controls and wires their events. The connection type and
        /// connection name drive the reference panel. The table combo's DropDown and
        /// SelectedIndexChanged load tables and columns. Leaving the SQL editor revalidates it. The
        /// radio buttons switch the source type. The table source starts checked, and the column
        /// combos and SQL editor start disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.btnHelp = new Button();
            this.lblConnType = new Label();
            this.cmbConnType = new ComboBox();
            this.lblConnName = new Label();
            this.lblKeyColumn = new Label();
            this.cmbKeyColumn = new ComboBox();
            this.cmbValueColumn = new ComboBox();
            this.lblValueColumn = new Label();
            this.ilImages = new ImageList(this.components);
            this.twConnTable = new ComboBoxWithTables();
            this.btnNewConnection = new Button();
            this.cmbConnName = new ComboBoxWithImages();
            this.rbTable = new RadioButton();
            this.rbSql = new RadioButton();
            this.lblBottomLine = new Label();
            this.rbVariable = new RadioButton();
            this.cmbVariable = new ComboBox();
            this.lblTopLine = new Label();
            this.btnBuild = new Button();
            this.btnValidate = new Button();
            this.pnlReference = new Panel();
            this.edSql = new EditBox();
            this.pnlReference.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(276, 433);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 20);
            this.btnOK.TabIndex = 17;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.OnOK);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(357, 433);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 20);
            this.btnCancel.TabIndex = 18;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.OnCancel);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnHelp.Location = new Point(12, 433);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(75, 20);
            this.btnHelp.TabIndex = 16;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.OnHelp);
            // 
            // lblConnType
            // 
            this.lblConnType.AutoSize = true;
            this.lblConnType.Location = new Point(9, 9);
            this.lblConnType.Name = "lblConnType";
            this.lblConnType.Size = new Size(35, 13);
            this.lblConnType.TabIndex = 0;
            this.lblConnType.Text = "Type:";
            // 
            // cmbConnType
            // 
            this.cmbConnType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbConnType.FormattingEnabled = true;
            this.cmbConnType.Items.AddRange(new object[] {
                "OLEDB",
                "ODBC",
                "ADO.NET",
                "EXCEL"});
            this.cmbConnType.Location = new Point(12, 30);
            this.cmbConnType.Name = "cmbConnType";
            this.cmbConnType.Size = new Size(90, 21);
            this.cmbConnType.TabIndex = 1;
            this.cmbConnType.SelectedIndexChanged += new EventHandler(this.OnConnChanged);
            // 
            // lblConnName
            // 
            this.lblConnName.AutoSize = true;
            this.lblConnName.Location = new Point(92, 9);
            this.lblConnName.Name = "lblConnName";
            this.lblConnName.Size = new Size(65, 13);
            this.lblConnName.TabIndex = 2;
            this.lblConnName.Text = "Connection:";
            // 
            // lblKeyColumn
            // 
            this.lblKeyColumn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblKeyColumn.AutoSize = true;
            this.lblKeyColumn.Location = new Point(9, 371);
            this.lblKeyColumn.Name = "lblKeyColumn";
            this.lblKeyColumn.Size = new Size(67, 13);
            this.lblKeyColumn.TabIndex = 12;
            this.lblKeyColumn.Text = "Key column:";
            // 
            // cmbKeyColumn
            // 
            this.cmbKeyColumn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cmbKeyColumn.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbKeyColumn.Enabled = false;
            this.cmbKeyColumn.FormattingEnabled = true;
            this.cmbKeyColumn.Location = new Point(12, 393);
            this.cmbKeyColumn.Name = "cmbKeyColumn";
            this.cmbKeyColumn.Size = new Size(200, 21);
            this.cmbKeyColumn.TabIndex = 13;
            this.cmbKeyColumn.SelectedIndexChanged += new EventHandler(this.OnKeyColumnChanged);
            // 
            // cmbValueColumn
            // 
            this.cmbValueColumn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cmbValueColumn.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbValueColumn.Enabled = false;
            this.cmbValueColumn.FormattingEnabled = true;
            this.cmbValueColumn.Location = new Point(232, 393);
            this.cmbValueColumn.Name = "cmbValueColumn";
            this.cmbValueColumn.Size = new Size(200, 21);
            this.cmbValueColumn.TabIndex = 15;
            this.cmbValueColumn.SelectedIndexChanged += new EventHandler(this.OnValueColumnChanged);
            // 
            // lblValueColumn
            // 
            this.lblValueColumn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblValueColumn.AutoSize = true;
            this.lblValueColumn.Location = new Point(229, 371);
            this.lblValueColumn.Name = "lblValueColumn";
            this.lblValueColumn.Size = new Size(75, 13);
            this.lblValueColumn.TabIndex = 14;
            this.lblValueColumn.Text = "Value column:";
            // 
            // ilImages
            // 
            this.ilImages.ColorDepth = ColorDepth.Depth8Bit;
            this.ilImages.ImageSize = new Size(16, 16);
            this.ilImages.TransparentColor = Color.Transparent;
            // 
            // twConnTable
            // 
            this.twConnTable.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.twConnTable.DrawMode = DrawMode.OwnerDrawFixed;
            this.twConnTable.DropDownStyle = ComboBoxStyle.DropDownList;
            this.twConnTable.Enabled = false;
            this.twConnTable.FormattingEnabled = true;
            this.twConnTable.ImageList = this.ilImages;
            this.twConnTable.Location = new Point(3, 30);
            this.twConnTable.Name = "twConnTable";
            this.twConnTable.Size = new Size(420, 22);
            this.twConnTable.TabIndex = 6;
            this.twConnTable.UpdateTableOrViewCombo = true;
            this.twConnTable.DropDown += new EventHandler(this.OnTableTextChanged);
            this.twConnTable.SelectedIndexChanged += new EventHandler(this.OnTableSelectedIndexChanged);
            // 
            // btnNewConnection
            // 
            this.btnNewConnection.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnNewConnection.Location = new Point(362, 29);
            this.btnNewConnection.Name = "btnNewConnection";
            this.btnNewConnection.Size = new Size(70, 20);
            this.btnNewConnection.TabIndex = 4;
            this.btnNewConnection.Text = "New...";
            this.btnNewConnection.UseVisualStyleBackColor = true;
            this.btnNewConnection.Click += new EventHandler(this.OnNewConnection);
            // 
            // cmbConnName
            // 
            this.cmbConnName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbConnName.DrawMode = DrawMode.OwnerDrawFixed;
            this.cmbConnName.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbConnName.FormattingEnabled = true;
            this.cmbConnName.ImageList = this.ilImages;
            this.cmbConnName.Location = new Point(105, 30);
            this.cmbConnName.Name = "cmbConnName";
            this.cmbConnName.Size = new Size(255, 22);
            this.cmbConnName.TabIndex = 3;
            this.cmbConnName.SelectedIndexChanged += new EventHandler(this.OnConnectionNameChanged);
            // 
            // rbTable
            // 
            this.rbTable.AutoSize = true;
            this.rbTable.Checked = true;
            this.rbTable.Location = new Point(3, 5);
            this.rbTable.Name = "rbTable";
            this.rbTable.Size = new Size(83, 17);
            this.rbTable.TabIndex = 5;
            this.rbTable.TabStop = true;
            this.rbTable.Text = "Table/View";
            this.rbTable.UseVisualStyleBackColor = true;
            this.rbTable.CheckedChanged += new EventHandler(this.OnRadioChanged);
            // 
            // rbSql
            // 
            this.rbSql.AutoSize = true;
            this.rbSql.Location = new Point(3, 60);
            this.rbSql.Name = "rbSql";
            this.rbSql.Size = new Size(77, 17);
            this.rbSql.TabIndex = 7;
            this.rbSql.Text = "SQL query";
            this.rbSql.UseVisualStyleBackColor = true;
            this.rbSql.CheckedChanged += new EventHandler(this.OnRadioChanged);
            // 
            // lblBottomLine
            // 
            this.lblBottomLine.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblBottomLine.BorderStyle = BorderStyle.Fixed3D;
            this.lblBottomLine.Location = new Point(12, 366);
            this.lblBottomLine.Name = "lblBottomLine";
            this.lblBottomLine.Size = new Size(420, 2);
            this.lblBottomLine.TabIndex = 11;
            // 
            // rbVariable
            // 
            this.rbVariable.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.rbVariable.AutoSize = true;
            this.rbVariable.Location = new Point(3, 235);
            this.rbVariable.Name = "rbVariable";
            this.rbVariable.Size = new Size(90, 17);
            this.rbVariable.TabIndex = 9;
            this.rbVariable.TabStop = true;
            this.rbVariable.Text = "Variable";
            this.rbVariable.UseVisualStyleBackColor = true;
            this.rbVariable.CheckedChanged += new EventHandler(this.OnRadioChanged);
            // 
            // cmbVariable
            // 
            this.cmbVariable.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cmbVariable.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbVariable.FormattingEnabled = true;
            this.cmbVariable.Location = new Point(3, 258);
            this.cmbVariable.Name = "cmbVariable";
            this.cmbVariable.Size = new Size(200, 21);
            this.cmbVariable.TabIndex = 10;
            // 
            // lblTopLine
            // 
            this.lblTopLine.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblTopLine.BorderStyle = BorderStyle.Fixed3D;
            this.lblTopLine.Location = new Point(12, 63);
            this.lblTopLine.Name = "lblTopLine";
            this.lblTopLine.Size = new Size(420, 2);
            this.lblTopLine.TabIndex = 19;
            // 
            // btnBuild
            // 
            this.btnBuild.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnBuild.FlatAppearance.BorderSize = 0;
            this.btnBuild.FlatStyle = FlatStyle.Flat;
            this.btnBuild.Location = new Point(390, 186);
            this.btnBuild.Name = "btnBuild";
            this.btnBuild.Size = new Size(27, 27);
            this.btnBuild.TabIndex = 20;
            this.btnBuild.UseVisualStyleBackColor = true;
            this.btnBuild.Click += new EventHandler(this.OnBuildSql);
            // 
            // btnValidate
            // 
            this.btnValidate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnValidate.FlatAppearance.BorderSize = 0;
            this.btnValidate.FlatStyle = FlatStyle.Flat;
            this.btnValidate.Location = new Point(390, 215);
            this.btnValidate.Name = "btnValidate";
            this.btnValidate.Size = new Size(27, 27);
            this.btnValidate.TabIndex = 21;
            this.btnValidate.UseVisualStyleBackColor = true;
            this.btnValidate.Click += new EventHandler(this.OnValidate);
            // 
            // pnlReference
            // 
            this.pnlReference.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlReference.Controls.Add(this.rbTable);
            this.pnlReference.Controls.Add(this.btnBuild);
            this.pnlReference.Controls.Add(this.btnValidate);
            this.pnlReference.Controls.Add(this.twConnTable);
            this.pnlReference.Controls.Add(this.rbSql);
            this.pnlReference.Controls.Add(this.edSql);
            this.pnlReference.Controls.Add(this.cmbVariable);
            this.pnlReference.Controls.Add(this.rbVariable);
            this.pnlReference.Location = new Point(12, 68);
            this.pnlReference.Name = "pnlReference";
            this.pnlReference.Size = new Size(431, 295);
            this.pnlReference.TabIndex = 22;
            // 
            // edSql
            // 
            this.edSql.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.edSql.Enabled = false;
            this.edSql.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.edSql.Format = "SQL";
            this.edSql.Location = new Point(3, 82);
            this.edSql.MinimumSize = new Size(300, 80);
            this.edSql.Name = "edSql";
            this.edSql.ShowFormat = false;
            this.edSql.Size = new Size(420, 147);
            this.edSql.TabIndex = 8;
            this.edSql.Leave += new EventHandler(this.OnValidateSQL);
            // 
            // ReferenceDlg
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(444, 462);
            this.Controls.Add(this.pnlReference);
            this.Controls.Add(this.lblTopLine);
            this.Controls.Add(this.lblBottomLine);
            this.Controls.Add(this.cmbConnName);
            this.Controls.Add(this.btnNewConnection);
            this.Controls.Add(this.lblValueColumn);
            this.Controls.Add(this.cmbValueColumn);
            this.Controls.Add(this.cmbKeyColumn);
            this.Controls.Add(this.lblKeyColumn);
            this.Controls.Add(this.lblConnName);
            this.Controls.Add(this.cmbConnType);
            this.Controls.Add(this.lblConnType);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new Size(460, 501);
            this.Name = "ReferenceDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Reference";
            this.pnlReference.ResumeLayout(false);
            this.pnlReference.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
