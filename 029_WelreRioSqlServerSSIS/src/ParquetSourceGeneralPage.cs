/*
 * Design-time general page for a Parquet source. The user picks whether the file comes from a
 * connection manager or a package variable, and edits a schema text. The page stores these choices
 * in the component's custom properties through the FileSourceName, FileSourceType and
 * FileSourceVariable properties. The constructor builds the controls, fills the new-connection
 * menu and the source-type list, and hooks saving. LoadData restores state once the parent form is
 * visible. The selection handlers rewrite properties and fetch a schema asynchronously from the
 * first file of the chosen connection. ValidatePageInternal checks the variable choice, fetch
 * errors and schema validity, and the save handler refreshes metadata only when the combined
 * connection and schema key has changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Dts = Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.docs.example/ssis/parquet-source")]
    internal sealed class ParquetSourceGeneralPage : BaseDataFlowComponentPage
    {
        private Label lblFilename;
        private EditBox editBoxSchema;
        private TableLayoutPanel tableLayoutPanel;
        private Panel panel1;
        private ComboBox cbConnection;
        private Label lblConnection;
        private MenuButton menuButtonNew;
        private ContextMenuStrip contextMenuStrip;
        private IContainer components;
        private ComboBox cbFileSource;
        private Label lblSource;
        private Label lblVariable;
        private ComboBox cbVariable;
        private Label lblVariableName;
        private Button btnResolveAPI;
        private Button btnSchemaHelp;
        private Panel panel2;

        /// <summary>
        /// Schema most recently extracted from the connection's file. On save it is compared with
        /// the editor text, so an unchanged extracted schema is stored as empty.
        /// </summary>
        private string oldSchema;
        /// <summary>
        /// Names of FILE connection managers. Membership in this array is how a selected connection
        /// is recognised as single-file rather than multi-file.
        /// </summary>
        private string[] connections;
        /// <summary>
        /// Errors from the last schema extraction. ValidatePageInternal fails the page while this
        /// is non-blank.
        /// </summary>
        private string schemaErrors = string.Empty;
        /// <summary>
        /// Used here only for IsSchemaValid during validation.
        /// </summary>
        private ParquetFileHelper fileHelper = new ParquetFileHelper(null);
        /// <summary>
        /// Snapshot of GetAllConnectionStrings taken at load and after each metadata refresh. The
        /// save handler calls SetupMetadata only when the current value differs.
        /// </summary>
        private string allConnections = string.Empty;

        public ParquetSourceGeneralPage()
        {
            // Must run first, because contextMenuStrip and cbFileSource are created inside
            // Initialize.
            Initialize();

            // Order matters: ContextMenuStrip_ItemClicked treats the item at index 0 as
            // single-file and any other as multi-file.
            contextMenuStrip.Items.Add(Res.Connections.SingleFile);
            contextMenuStrip.Items.Add(Res.Connections.MultipleFiles);
            contextMenuStrip.ItemClicked += ContextMenuStrip_ItemClicked;

            LoadFileSources();

            // Saving is driven by this event and by DoHidePage, which calls SavePage.
            SavePageState += ParquetSourceGeneralPage_SavePageState;
        }

        /// <summary>
        /// Creates and positions all controls and wires their events. Layout is suspended on the
        /// containers until everything is added.
        /// </summary>
        private void Initialize()
        {
            this.components = new System.ComponentModel.Container();
            this.cbFileSource = new System.Windows.Forms.ComboBox();
            this.lblSource = new System.Windows.Forms.Label();
            this.lblFilename = new System.Windows.Forms.Label();
            this.editBoxSchema = new WelreRio.SqlServer.SSIS.EditBox();
            this.btnSchemaHelp = new System.Windows.Forms.Button();
            this.cbConnection = new System.Windows.Forms.ComboBox();
            this.lblConnection = new System.Windows.Forms.Label();
            this.menuButtonNew = new WelreRio.SqlServer.SSIS.MenuButton();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.lblVariable = new System.Windows.Forms.Label();
            this.cbVariable = new System.Windows.Forms.ComboBox();
            this.lblVariableName = new System.Windows.Forms.Label();
            this.btnResolveAPI = new System.Windows.Forms.Button();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblFilename
            // 
            this.lblFilename.Location = new System.Drawing.Point(3, 2);
            this.lblFilename.Name = "lblFilename";
            this.lblFilename.AutoSize = true;
            this.lblFilename.Size = new System.Drawing.Size(49, 26);
            this.lblFilename.TabIndex = 13;
            this.lblFilename.Text = Res.ParquetSource.SchemaLabel;
            // 
            // btnSchemaHelp
            // 
            this.btnSchemaHelp.FlatAppearance.BorderSize = 0;
            this.btnSchemaHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSchemaHelp.BackgroundImage = global::WelreRio.SqlServer.SSIS.Properties.Resources.help;
            this.btnSchemaHelp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnSchemaHelp.Location = new System.Drawing.Point(47, 2);
            this.btnSchemaHelp.Name = "btnSchemaHelp";
            this.btnSchemaHelp.Size = new System.Drawing.Size(13, 13);
            this.btnSchemaHelp.TabIndex = 14;
            this.btnSchemaHelp.UseVisualStyleBackColor = true;
            // Opens the schema section of the Parquet source documentation.
            this.btnSchemaHelp.Click += (o, e) =>
            {
                DocUtils.DisplayDocumentation("parquet-source#schema");
            };
            var tt = new ToolTip();
            tt.SetToolTip(this.btnSchemaHelp, "Documentation");
            // 
            // editBoxSchema
            // 
            this.editBoxSchema.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.editBoxSchema.Font = new Font("Consolas", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.editBoxSchema.Format = "SQL";
            this.editBoxSchema.ImeMode = ImeMode.NoControl;
            this.editBoxSchema.Location = new Point(80, 0);
            this.editBoxSchema.Margin = new Padding(0);
            this.editBoxSchema.MinimumSize = new Size(200, 100);
            this.editBoxSchema.Name = "editBoxSchema";
            this.editBoxSchema.ShowFormat = false;
            this.editBoxSchema.ShowToolbar = false;
            this.editBoxSchema.ShowLineNumbers = false;
            this.editBoxSchema.Size = new Size(360, 255);
            this.editBoxSchema.TabIndex = 15;
            // 
            // cbConnection
            // 
            this.cbConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbConnection.FormattingEnabled = true;
            this.cbConnection.Location = new Point(80, 27);
            this.cbConnection.Name = "cbConnection";
            this.cbConnection.Size = new Size(210, 21);
            this.cbConnection.TabIndex = 6;
            this.cbConnection.SelectedIndexChanged += new EventHandler(ConnectionManagerCB_SelectedIndexChanged);
            // 
            // lblConnection
            // 
            this.lblConnection.AutoSize = true;
            this.lblConnection.Location = new Point(3, 30);
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Size = new Size(70, 13);
            this.lblConnection.TabIndex = 5;
            this.lblConnection.Text = Res.Connections.Label;
            // 
            // cbFileSource
            // 
            this.cbFileSource.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFileSource.FormattingEnabled = true;
            this.cbFileSource.Location = new Point(80, 5);
            this.cbFileSource.Name = "cbFileSource";
            this.cbFileSource.Size = new Size(80, 21);
            this.cbFileSource.TabIndex = 4;
            this.cbFileSource.SelectedIndexChanged += new EventHandler(CbFileSource_SelectedIndexChanged);
            // 
            // lblSource
            // 
            this.lblSource.AutoSize = true;
            this.lblSource.Location = new Point(3, 9);
            this.lblSource.Name = "lblSource";
            this.lblSource.Size = new Size(65, 13);
            this.lblSource.TabIndex = 3;
            this.lblSource.Text = Res.Common.Source + ":";
            // 
            // menuButtonNew
            // 
            this.menuButtonNew.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.menuButtonNew.Location = new Point(300, 26);
            this.menuButtonNew.Menu = this.contextMenuStrip;
            this.menuButtonNew.Name = "menuButtonNew";
            this.menuButtonNew.ShowMenuUnderCursor = false;
            this.menuButtonNew.Size = new Size(70, 19);
            this.menuButtonNew.TabIndex = 7;
            this.menuButtonNew.Text = Res.Common.New;
            this.menuButtonNew.UseVisualStyleBackColor = true;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new Size(61, 4);
            // 
            // lblVariable
            // 
            this.lblVariable.AutoSize = true;
            // The variable label and combo share the connection controls' positions.
            // LoadSourceSelection shows only one set at a time.
            this.lblVariable.Location = new Point(3, 30);
            this.lblVariable.Name = "lblVariable";
            this.lblVariable.Size = new Size(49, 13);
            this.lblVariable.TabIndex = 8;
            this.lblVariable.Text = Res.Common.Variable + ":";
            this.lblVariable.Visible = false;
            // 
            // cbVariable
            // 
            this.cbVariable.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbVariable.FormattingEnabled = true;
            this.cbVariable.Location = new Point(80, 27);
            this.cbVariable.Name = "cbVariable";
            this.cbVariable.Size = new Size(210, 21);
            this.cbVariable.TabIndex = 9;
            this.cbVariable.SelectedIndexChanged += (object o, EventArgs e) =>
            {
                // Index -1 is ignored. This also makes the resets to -1 below re-enter the handler
                // harmlessly.
                if (cbVariable.SelectedIndex != -1)
                {
                    var variable = cbVariable.Text;
                    // The NEW_VARIABLE entry opens the variable-creation dialog from
                    // IDtsVariableService with type object rather than selecting a variable.
                    if (variable == Res.Common.NEW_VARIABLE)
                    {
                        // launch variable creation dialog
                        var createdVariable =
                            (ServiceProvider.GetService(
                                typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService)) as
                                 Microsoft.SqlServer.Dts.Runtime.Design.IDtsVariableService)
                            .PromptAndCreateVariable(this, null,
                                    Res.ParquetSource.DisplayName,
                                    Res.Common.SelectFileNameFromVariable,
                                    typeof(object));

                        if (createdVariable != null)
                        {
                            // After the list is reloaded, the new variable is selected by
                            // qualified name. This re-fires the handler, which stores it through
                            // the last branch.
                            LoadVariables();
                            cbVariable.SelectedItem = createdVariable.QualifiedName;
                        }
                        else
                        {
                            // The dialog was cancelled, so the selection and stored variable are
                            // cleared and validation is re-run. In variable mode validation then
                            // fails.
                            cbVariable.SelectedIndex = -1;
                            FileSourceVariable = string.Empty;
                            FireValidationChangedEvent();
                        }
                    }
                    else if (variable == Res.Common.EmptyVariable)
                    {
                        // The EmptyVariable entry means no variable: the selection and stored
                        // property are cleared.
                        cbVariable.SelectedIndex = -1;
                        FileSourceVariable = string.Empty;
                        FireValidationChangedEvent();
                    }
                    else if (FileSourceVariable != variable)
                    {
                        // Writes only on a real change, avoiding a redundant property write and
                        // validation event.
                        FileSourceVariable = variable;
                        FireValidationChangedEvent();
                    }
                }
            };
            // 
            // lblVariableName
            // 
            this.lblVariableName.AutoSize = true;
            this.lblVariableName.Location = new Point(3, 51);
            this.lblVariableName.Name = "lblVariableName";
            this.lblVariableName.Size = new Size(70, 13);
            this.lblVariableName.TabIndex = 10;
            this.lblVariableName.Text = Res.ParquetSource.DisplayName + ":";
            this.lblVariableName.Visible = false;
            // 
            // btnResolveAPI
            // 
            this.btnResolveAPI.Location = new Point(79, 47);
            this.btnResolveAPI.Name = "btnResolveAPI";
            this.btnResolveAPI.Size = new Size(82, 19);
            this.btnResolveAPI.TabIndex = 11;
            this.btnResolveAPI.Text = Res.JSONSource.ResolveFileList;
            this.btnResolveAPI.UseVisualStyleBackColor = true;
            // Shown only in variable mode. The user picks a local Parquet file, whose schema fills
            // the editor. This is an async void lambda, so exceptions are caught here.
            this.btnResolveAPI.Click += async (o, e) =>
            {
                try
                {
                    var ofd = new OpenFileDialog()
                    {
                        Filter = Res.ParquetSource.FileExtensions
                    };
                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        var schemaAndErrors = await ParquetFileHelper.ExtractSchemaFromFile(ofd.FileName);

                        // The editor is replaced only on a clean extraction. With errors it is
                        // left untouched and the errors are shown in a message box.
                        if (string.IsNullOrEmpty(schemaAndErrors.Errors))
                            this.editBoxSchema.Text = schemaAndErrors.Schema;
                        else
                            MessageBox.Show(schemaAndErrors.Errors,
                                Res.ParquetSource.DisplayName,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                    }

                    // Fires even when the dialog was cancelled, so the page status is refreshed
                    // either way.
                    FireValidationChangedEvent();
                }

                catch (Exception ex)
                {
                   DisplayErrorMessage(ex);
                }

            };
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            // Row 0 holds panel2 with the source selectors and uses a default RowStyle. Row 1
            // holds panel1 with the schema editor and is given an absolute 20-pixel style.
            this.tableLayoutPanel.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new Point(0, 0);
            this.tableLayoutPanel.Margin = new Padding(0);
            this.tableLayoutPanel.MinimumSize = new Size(300, 340);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new Size(440, 340);
            this.tableLayoutPanel.TabIndex = 1;
            // 
            // panel1 
            // 
            this.panel1.Controls.Add(this.editBoxSchema);
            this.panel1.Controls.Add(this.lblFilename);
            this.panel1.Controls.Add(this.btnSchemaHelp);
            this.panel1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.panel1.Location = new Point(0, 0);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(440, 257);
            this.panel1.TabIndex = 12;
            //
            // panel2
            //
            this.panel2.Controls.Add(this.cbFileSource);
            this.panel2.Controls.Add(this.lblSource);
            this.panel2.Controls.Add(this.cbConnection);
            this.panel2.Controls.Add(this.lblConnection);
            this.panel2.Controls.Add(this.menuButtonNew);
            this.panel2.Controls.Add(this.lblVariable);
            this.panel2.Controls.Add(this.cbVariable);
            this.panel2.Controls.Add(this.lblVariableName);
            this.panel2.Controls.Add(this.btnResolveAPI);
            this.panel2.Location = new Point(0, 0);
            this.panel2.Margin = new Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(440, 70);
            this.panel2.TabIndex = 2;
            // 
            // ParquetSourceGeneralPage
            // 
            this.Controls.Add(this.tableLayoutPanel);
            this.MinimumSize = new Size(440, 340);
            this.Name = "ParquetSourceGeneralPage";
            this.Size = new Size(440, 340);
            this.tableLayoutPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Checks run in order and the first failure returns FailOnTab. First, variable mode with
        /// no variable selected. Next, errors from the last extraction. Last, the helper's schema
        /// check, which fills errors through its out parameter.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string errors)
        {
            errors = string.Empty;

            // SelectedItem is an enum value because cbFileSource is bound to the enum's values.
            if ((DataFileSource.DataFileSourceType)cbFileSource.SelectedItem ==
                DataFileSource.DataFileSourceType.Variable &&
                cbVariable.SelectedIndex == -1)
            {
                errors = Res.ParquetSource.SourceVariableNotSelected;
                return PageValidationStatus.FailOnTab;
            }

            if (!string.IsNullOrWhiteSpace(schemaErrors))
            {
                errors = schemaErrors;
                return PageValidationStatus.FailOnTab;
            }

            if (!fileHelper.IsSchemaValid(editBoxSchema.Text, out errors))
                return PageValidationStatus.FailOnTab;

            return PageValidationStatus.OK;
        }

        protected override void LoadData()
        {
            // for some weird reason, the ComponentMetadata
            // is still null when the UI opens.
            // so delay it until later time
            if (!ParentForm.Visible)
                return;

            try
            {
                // Restores in this order: source type, then matching controls and lists, then
                // schema, then the chosen item, because SelectedItem needs the items to exist.
                // Setting the type re-fires CbFileSource_SelectedIndexChanged, which returns
                // because the type is unchanged, so nothing is cleared.
                cbFileSource.SelectedItem = FileSourceType;
                LoadSourceSelection(FileSourceType);
                // Converts the stored FileContent[Connection] property into editor text.
                editBoxSchema.Text = ParquetFileHelper.GetSchema(FileSourceName);

                if (FileSourceType == DataFileSource.DataFileSourceType.Connection)
                {
                    // Fires ConnectionManagerCB_SelectedIndexChanged, which returns early because
                    // Connection already equals the text.
                    cbConnection.SelectedItem = Connection;
                    // Passing true re-extracts errors and oldSchema from the file, but keeps a
                    // restored schema unless the editor is blank.
                    if (!string.IsNullOrWhiteSpace(Connection))
                        InitialSchemaFetch(true);
                }
                else
                {
                    cbVariable.SelectedItem = FileSourceVariable;
                    FireValidationChangedEvent();
                }

                // Baseline for the save handler's change check.
                allConnections = GetAllConnectionStrings();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Change-detection key. In variable mode it is just the stored schema. In connection mode
        /// it is the connection name followed by the schema, e.g. "Conn1" plus an empty schema
        /// gives "Conn1", so changing either part changes the key.
        /// </summary>
        private string GetAllConnectionStrings()
        {
            if (FileSourceType == DataFileSource.DataFileSourceType.Variable)
                return FileSourceName;

            return Connection + FileSourceName;
        }

        private void LoadFileSources()
        {
            cbFileSource.Items.Clear();

            var values = Enum.GetValues(typeof(DataFileSource.DataFileSourceType));

            // Binding the enum array makes SelectedItem return the enum value cast elsewhere.
            cbFileSource.DataSource = values;
        }

        /// <summary>
        /// Single-file managers come first and are cached in connections, with multi-file managers
        /// appended after them.
        /// </summary>
        private void LoadConnections()
        {
            cbConnection.Items.Clear();

            this.connections = GetConnections("FILE");
            cbConnection.Items.AddRange(this.connections);
            cbConnection.Items.AddRange(GetConnections("MULTIFILE"));
        }

        /// <summary>
        /// Only Object- or String-typed variables are offered. The EmptyVariable and NEW_VARIABLE
        /// entries always sit at indexes 0 and 1.
        /// </summary>
        private void LoadVariables()
        {
            var variables = GetVariables(false, new List<System.TypeCode>
                { System.TypeCode.Object, System.TypeCode.String });

            cbVariable.Items.Clear();
            cbVariable.Items.Add(Res.Common.EmptyVariable);
            cbVariable.Items.Add(Res.Common.NEW_VARIABLE);
            cbVariable.Items.AddRange(variables);
        }

        private void LoadSourceSelection(DataFileSource.DataFileSourceType sourceType)
        {
            // The connection and variable control sets occupy the same positions, so exactly one
            // set is made visible.
            bool connection = sourceType == DataFileSource.DataFileSourceType.Connection;
            lblConnection.Visible = connection;
            cbConnection.Visible = connection;
            menuButtonNew.Visible = connection;

            lblVariable.Visible = !connection;
            cbVariable.Visible = !connection;
            lblVariableName.Visible = !connection;
            btnResolveAPI.Visible = !connection;

            // The list to refill is chosen from the stored FileSourceType, not the parameter, so
            // callers set the property first, as both callers do.
            if (FileSourceType == DataFileSource.DataFileSourceType.Connection)
                LoadConnections();
            else
                LoadVariables();
        }

        /// <summary>
        /// Hides the page and saves. errors is always empty, and the result is whatever SavePage
        /// returns.
        /// </summary>
        protected override bool DoHidePage(out string errors)
        {
            errors = string.Empty;
            Visible = false;
            return SavePage();
        }

        private bool ParquetSourceGeneralPage_SavePageState(object sender, EventArgs e)
        {
            bool valid = true;

            // Disposed in finally, so the wait cursor is cleared even when saving throws.
            var wc = new WaitCursor();

            try
            {
                FileSourceType = (DataFileSource.DataFileSourceType)this.cbFileSource.SelectedItem;
                if (FileSourceType == DataFileSource.DataFileSourceType.Connection)
                {
                    // using the connection manager approach
                    Connection = cbConnection.Text;
                    FileSourceVariable = string.Empty;

                    // In connection mode, a schema still equal to the one extracted from the file
                    // is stored as empty. Only a schema the user changed is persisted.
                    if (oldSchema == editBoxSchema.Text)
                        FileSourceName = string.Empty;
                    else
                        FileSourceName = editBoxSchema.Text.Replace("\"", "'");
                }
                else
                {
                    // using variable approach
                    FileSourceName = editBoxSchema.Text.Replace("\"", "'");
                    FileSourceVariable = cbVariable.Text;
                }

                // Metadata is rebuilt only when the connection or schema key changed. The argument
                // tells SetupMetadata whether a connection name is selected.
                string tempAllConnections = GetAllConnectionStrings();
                if (tempAllConnections != allConnections)
                {
                    SetupMetadata(!string.IsNullOrWhiteSpace(cbConnection.Text));
                    allConnections = tempAllConnections;
                }
            }
            catch (Exception ex)
            {
                // On failure the page is shown again with the error, and false is returned.
                valid = false;
                ShowPage();
                DisplayErrorMessage(ex);
            }
            finally
            {
                wc.Dispose();
            }

            return valid;
        }

        /// <summary>
        /// Handles the New menu. It renames the runtime connection to FILE or MULTIFILE to match
        /// the chosen kind, then creates a connection manager of that type. If one was created, the
        /// list is reloaded and the new manager is selected, which triggers the connection handler
        /// to store it and fetch its schema.
        /// </summary>
        private void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // adjust the runtime connection based on the action selected from the menu
            var singleFileConnection = e.ClickedItem.Owner.Items.IndexOf(e.ClickedItem) == 0;
            MenuClicked(singleFileConnection);

            // adjust connection manager choices
            var cm = NewConnection(singleFileConnection ? "FILE" : "MULTIFILE");
            if (cm != null)
            {
                // reload the new conection
                LoadConnections();
                cbConnection.SelectedItem = cm.Name;
            }
        }

        /// <summary>
        /// Returns early when metadata is not yet available, or when the type did not change, as
        /// happens when LoadData restores the selection.
        /// </summary>
        private void CbFileSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            var newType = (DataFileSource.DataFileSourceType)cbFileSource.SelectedItem;

            if (ComponentMetadata == null || newType == FileSourceType)
                return;

            // Clears the other mode's selection so its stale choice is not saved.
            if (newType == DataFileSource.DataFileSourceType.Connection)
                cbVariable.SelectedItem = null;
            else
                cbConnection.SelectedItem = null;

            FileSourceType = newType;
            LoadSourceSelection(newType);

            // Editor text, stored schema, baseline and fetch errors are all reset, so no schema
            // carries over between modes.
            editBoxSchema.Text = string.Empty;
            FileSourceName = string.Empty;
            oldSchema = null;
            schemaErrors = string.Empty;

            FireValidationChangedEvent();
        }

        /// <summary>
        /// Sets runtime connection 0 to FILE or MULTIFILE with the matching description. It returns
        /// true only when the name actually changed.
        /// </summary>
        private bool MenuClicked(bool singleFileConnection)
        {
            // Requires the component to have at least one runtime connection.
            var connection = ComponentMetadata.RuntimeConnectionCollection[0];

            if (singleFileConnection)
            {
                if (connection.Name != "FILE")
                {
                    connection.Name = "FILE";
                    connection.Description = Res.Connections.FileConnectionDescription;
                    return true;
                }
            }
            else
            {
                if (connection.Name != "MULTIFILE")
                {
                    connection.Name = "MULTIFILE";
                    connection.Description = Res.Connections.MultiFileConnectionDescription;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Async void event handler: exceptions must be caught here to reach DisplayErrorMessage.
        /// </summary>
        private async void ConnectionManagerCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var cm = cbConnection.Text;
                // No work when the selection already matches the stored connection, as when
                // LoadData restores it.
                if (Connection == cm)
                    return;

                // A name found among the FILE managers means single-file; anything else is treated
                // as multi-file.
                MenuClicked(Array.IndexOf(connections, cm) >= 0 ? true : false);

                Connection = cm;

                // The schema is fetched only when the first file exists on disk. Otherwise the
                // editor and oldSchema keep their values.
                if (File.Exists(GetFirstFile(cm)))
                    await InitialSchemaFetch();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Finds the manager by name. A FILE manager's connection string is the file path itself,
        /// while other managers are resolved through BaseFileHelper.GetFirstFile. Returns an empty
        /// string when no manager matches.
        /// </summary>
        private string GetFirstFile(string connection)
        {
            foreach (Dts.ConnectionManager cm in GetConnections())
            {
                if (cm.Name == connection)
                {
                    if (cm.CreationName == "FILE")
                        return cm.ConnectionString;
                    else
                        return BaseFileHelper.GetFirstFile(cm.ConnectionString);
                }
            }

            return string.Empty;
        }

        private async Task InitialSchemaFetch(bool initialLoad = false)
        {
            try
            {
                // Reads the first file of the currently selected connection, not a parameter.
                var schemaAndErrors = await ParquetFileHelper.ExtractSchemaFromFile(GetFirstFile(cbConnection.Text));
                schemaErrors = schemaAndErrors.Errors;
                // On initial load a non-blank restored schema is kept. Otherwise the extracted
                // schema replaces the editor text.
                if (!initialLoad || string.IsNullOrWhiteSpace(editBoxSchema.Text))
                    editBoxSchema.Text = schemaAndErrors.Schema;

                // Always updated, so the save handler can tell whether the user edited the
                // extracted schema.
                oldSchema = schemaAndErrors.Schema;
                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// The schema text is stored in the FileContent[Connection] custom property.
        /// </summary>
        private string FileSourceName
        {
            get { return GetPropertyAsString("FileContent[Connection]"); }
            set { SetProperty("FileContent[Connection]", value); }
        }

        private DataFileSource.DataFileSourceType FileSourceType
        {
            // Stored as an int, and read with a default of 0 when the property is absent.
            get { return (DataFileSource.DataFileSourceType)GetPropertyAsInt("FileSourceType", 0); }
            set { SetProperty("FileSourceType", (int)value); }
        }

        private string FileSourceVariable
        {
            get { return GetPropertyAsString("FileSourceVariable"); }
            set { SetProperty("FileSourceVariable", value); }
        }
    }
}
