/*
 * Provides the general settings page of the flat file source editor. On it the user picks or
 * creates a flat file connection, can choose to read from a package variable, and sets a write
 * option. Choices are stored as component properties through the SourceType, FlatFileVariable and
 * WriteOption accessors, written when a control changes or when the page is saved. LoadData fills
 * the controls and records the current connection as a baseline. On save, ValidatePage refreshes
 * metadata only when that baseline changed and sets reset. LoadPreview reads reset to clear the
 * preview page before filling it from the connection's file.
 */
using System;
using System.Collections.Generic;
using System.IO;

#region Designer Access Requirement Assemblies
using WelreRio.SqlServer.SSIS;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using System.Drawing;
#endregion

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Needs Initialize from the owning UI to supply metadata and services before use;
    /// FlatFileSourceUI attaches LoadPreview to its preview page.
    /// </summary>
    [HelpContext("http://www.welrerio.com/ssis/flat-file-source")]
    internal sealed class FlatFileSourceGeneralPage : BaseDataFlowComponentPage
    {
        #region Private members

        #region Controls

        /// <summary>
        /// Second layout row, holding the variable checkbox, its label and the variable combo.
        /// </summary>
        Panel embeddedContentPanel;

        ComboBox connectionsCombo;
        Label connectionLabel;
        Button newButton;

        /// <summary>
        /// When checked, the source reads from a variable; its state drives SourceType and enables
        /// the variable combo.
        /// </summary>
        CheckBox typeCheck;
        Label typeLabel;
        ComboBox typeCombo;

        TableLayoutPanel table;

        /// <summary>
        /// Bound to the write option property, read at load and written back only on save, since it
        /// has no change handler.
        /// </summary>
        CheckBox writeOptionCheck;

        Panel connectionPanel;
        #endregion

        /// <summary>
        /// Set when a save refreshed metadata so LoadPreview clears rows loaded earlier; cleared
        /// again by LoadData.
        /// </summary>
        bool reset = false;
        /// <summary>
        /// Connection key at the last load or metadata refresh, compared in ValidatePage so
        /// metadata is refreshed only on an actual change.
        /// </summary>
        string _previousConnString = string.Empty;

        #endregion

        #region Public methods

        /// <summary>
        /// Save events run ValidatePage, which writes the control values back to component
        /// properties.
        /// </summary>
        public FlatFileSourceGeneralPage()
        {
            InitializeComponent();

            // The event handlers to perform page validation on form hide or save events
            SavePageState += ValidatePage;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Lays out a one-column, three-row table: the connection row, the variable row, then the
        /// write option checkbox. Layout is suspended while controls are configured and resumed
        /// once all are added.
        /// </summary>
        void InitializeComponent()
        {
            table = new TableLayoutPanel();
            connectionLabel = new Label();
            connectionsCombo = new ComboBox();
            newButton = new Button();
            typeCheck = new CheckBox();
            typeLabel = new Label();
            typeCombo = new ComboBox();
            connectionPanel = new Panel();
            embeddedContentPanel = new Panel();
            writeOptionCheck = new CheckBox();
            table.SuspendLayout();
            connectionPanel.SuspendLayout();
            embeddedContentPanel.SuspendLayout();
            SuspendLayout();

            connectionLabel.AutoSize = true;
            connectionLabel.Location = new Point(3, 9);
            connectionLabel.Name = "";
            connectionLabel.Size = new Size(49, 13);
            connectionLabel.TabIndex = 1;
            connectionLabel.Text = "";

            connectionsCombo.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            connectionsCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            connectionsCombo.FormattingEnabled = true;
            connectionsCombo.Location = new Point(95, 7);
            connectionsCombo.Name = "";
            connectionsCombo.Size = new Size(232, 25);
            connectionsCombo.TabIndex = 2;
            connectionsCombo.SelectedIndexChanged += Connections_SelectedIndexChanged;

            newButton.Anchor = AnchorStyles.Right;
            newButton.Location = new Point(334, 6);
            newButton.Name = "";
            newButton.Size = new Size(60, 17);
            newButton.TabIndex = 3;
            newButton.Text = "";
            newButton.UseVisualStyleBackColor = true;
            newButton.Click += NewButton_Click;

            typeCheck.Location = new Point(3, 5);
            typeCheck.AutoSize = true;
            typeCheck.Name = "";
            typeCheck.TabIndex = 7;
            typeCheck.Text = "";
            typeCheck.UseVisualStyleBackColor = true;
            typeCheck.CheckedChanged += TypeCheck_CheckedChanged;

            typeLabel.AutoSize = true;
            typeLabel.Location = new Point(150, 5);
            typeLabel.Name = "";
            typeLabel.Size = new Size(49, 13);
            typeLabel.TabIndex = 8;
            typeLabel.Text = "";

            typeCombo.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            typeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            typeCombo.FormattingEnabled = true;
            typeCombo.Location = new Point(194, 3);
            typeCombo.Name = "";
            typeCombo.Size = new Size(200, 25);
            typeCombo.TabIndex = 9;
            typeCombo.SelectedIndexChanged += TypeCombo_SelectedIndexChanged;

            writeOptionCheck.Location = new Point(21, 180);
            writeOptionCheck.AutoSize = false;
            writeOptionCheck.Name = "";
            writeOptionCheck.Size = new Size(424, 30);
            writeOptionCheck.TabIndex = 40;
            writeOptionCheck.Text = "";
            writeOptionCheck.UseVisualStyleBackColor = true;

            connectionPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            connectionPanel.Controls.Add(connectionLabel);
            connectionPanel.Controls.Add(connectionsCombo);
            connectionPanel.Controls.Add(newButton);
            connectionPanel.Location = new Point(0, 0);
            connectionPanel.Margin = new Padding(0);
            connectionPanel.Name = "";
            connectionPanel.Size = new Size(430, 30);
            connectionPanel.TabIndex = 2;

            embeddedContentPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            embeddedContentPanel.Controls.Add(typeCheck);
            embeddedContentPanel.Controls.Add(typeLabel);
            embeddedContentPanel.Controls.Add(typeCombo);
            embeddedContentPanel.Location = new Point(0, 30);
            embeddedContentPanel.Margin = new Padding(0);
            embeddedContentPanel.Name = "";
            embeddedContentPanel.Size = new Size(430, 30);
            embeddedContentPanel.TabIndex = 3;

            table.ColumnCount = 1;
            table.ColumnStyles.Add(new ColumnStyle());
            table.Controls.Add(connectionPanel, 0, 0);
            table.Controls.Add(embeddedContentPanel, 0, 1);
            table.Controls.Add(writeOptionCheck, 0, 2);
            table.Dock = DockStyle.Fill;
            table.Location = new Point(0, 0);
            table.Margin = new Padding(0);
            table.Name = "";
            table.RowCount = 3;
            table.RowStyles.Add(new RowStyle());
            table.RowStyles.Add(new RowStyle());
            table.RowStyles.Add(new RowStyle());
            table.Size = new Size(430, 277);
            table.TabIndex = 1;

            Controls.Add(table);
            Font = new Font("", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Name = "";
            Size = new Size(430, 277);
            table.ResumeLayout(false);
            connectionPanel.ResumeLayout(false);
            connectionPanel.PerformLayout();
            embeddedContentPanel.ResumeLayout(false);
            embeddedContentPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Fails when no connection is chosen, or when the variable source is set but no variable
        /// is stored. The second check reads the stored FlatFileVariable property, not the combo.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string error)
        {
            error = string.Empty;
            if (string.IsNullOrEmpty(connectionsCombo.Text))
            {
                error = Res.Common.ConnectionNotSpecified;
                return PageValidationStatus.Failed;
            }

            if (SourceType == FlatFileSource.SourceTypes.Variable && string.IsNullOrEmpty(FlatFileVariable))
            {
                error = Res.FlatFileSource.FlatFileVariableNotSelected;
                return PageValidationStatus.Failed;
            }

            return PageValidationStatus.Success;
        }

        /// <summary>
        /// The combos are filled before their selections are set so the stored values can be found
        /// in the lists. Setting the connection selection raises Connections_SelectedIndexChanged,
        /// which returns early because the name matches. ToggleSourceTypeControls then clears the
        /// variable combo when the variable source is off.
        /// </summary>
        protected override void LoadData()
        {
            try
            {
                FillConnectionsCombo();
                FillVariablesCombo();

                connectionsCombo.SelectedItem = Connection;

                typeCombo.SelectedItem = FlatFileVariable;

                typeCheck.Checked = SourceType == FlatFileSource.SourceTypes.Variable;

                writeOptionCheck.Checked = WriteOption;

                ToggleSourceTypeControls();

                // A fresh load starts with no pending preview reset and takes the current
                // connection as the baseline key.
                reset = false;
                _previousConnString = BuildConnectionString(Connection ?? string.Empty);

                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Derives the comparison key from the connection id; a null id gives empty text.
        /// </summary>
        string BuildConnectionString(string connectionId)
        {
            return string.Format(connectionId ?? string.Empty);
        }

        /// <summary>
        /// Hiding the page saves it, and hiding succeeds according to what SavePage returns.
        /// </summary>
        protected override bool DoHidePage(out string error)
        {
            error = string.Empty;
            Visible = false; // hide the controls

            return SavePage();
        }

        /// <summary>
        /// Runs on save: copies the checkbox and combos into properties, then refreshes metadata
        /// once per connection change. Example: opened on connection A, switched to B and saved,
        /// the keys differ, so SetupMetadata(true) runs, reset is set and B becomes the baseline.
        /// Saving again with B refreshes nothing. Any exception is shown and makes the result
        /// false.
        /// </summary>
        bool ValidatePage(object sender, EventArgs e)
        {
            bool result = true;
            using (WaitCursor wait = new WaitCursor())
            {
                try
                {
                    SourceType = typeCheck.Checked ? FlatFileSource.SourceTypes.Variable : FlatFileSource.SourceTypes.Connection;
                    // No selection stores a null variable.
                    FlatFileVariable = typeCombo.SelectedItem?.ToString();
                    WriteOption = writeOptionCheck.Checked;

                    string connString = BuildConnectionString(Connection);
                    if (connString != _previousConnString)
                    {
                        // Only refresh metadata if the connection string changed, to avoid
                        // the performance hit of a metadata refresh for every validation event.
                        SetupMetadata(true);
                        reset = true;
                        _previousConnString = connString;
                    }
                }
                catch (Exception ex)
                {
                    result = false;

                    DisplayErrorMessage(ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Writes the chosen connection name straight to the component; an unchanged name, as with
        /// the selection made in LoadData, returns without firing validation.
        /// </summary>
        void Connections_SelectedIndexChanged(object sender, EventArgs e)
        {
            string newItem = connectionsCombo.Text;
            if (newItem == Connection)
            {
                return;
            }

            Connection = newItem;
            FireValidationChangedEvent();
        }

        void TypeCheck_CheckedChanged(object sender, EventArgs e)
        {
            SourceType = typeCheck.Checked ? FlatFileSource.SourceTypes.Variable : FlatFileSource.SourceTypes.Connection;
            ToggleSourceTypeControls();
            FireValidationChangedEvent();
        }

        /// <summary>
        /// Handles the two special entries at the top of the list. The new-variable entry prompts
        /// for an object-typed variable: on success the list is refilled and the new qualified name
        /// selected, otherwise the selection is cleared. The empty entry clears the selection.
        /// Clearing re-enters this handler, which returns at the first check.
        /// </summary>
        void TypeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            var combo = (ComboBox)sender;
            if (combo.SelectedIndex == -1)
            {
                return;
            }

            string selected = combo.SelectedItem.ToString();
            if (selected == Res.Common.NEW_VARIABLE)
            {
                var variableService = ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                var variable = variableService.PromptAndCreateVariable(this, null, "", "", typeof(object));
                if (variable != null)
                {
                    FillVariablesCombo();
                    typeCombo.SelectedItem = variable.QualifiedName;
                }
                else
                {
                    typeCombo.SelectedIndex = -1;
                }
            }
            else if (selected == Res.Common.EmptyVariable)
            {
                typeCombo.SelectedIndex = -1;
            }

            FireValidationChangedEvent();
        }

        /// <summary>
        /// Nothing changes when no manager is returned. Otherwise the list is rebuilt so the new
        /// name can be selected, which raises Connections_SelectedIndexChanged and stores it.
        /// </summary>
        void NewButton_Click(object sender, EventArgs e)
        {
            // Create new connection
            ConnectionManager connectionManager = NewConnection(Res.Common.FlatFile);
            if (connectionManager != null)
            {
                // Get the latest connections
                FillConnectionsCombo();
                connectionsCombo.SelectedItem = connectionManager.Name;
            }
        }

        void FillConnectionsCombo()
        {
            connectionsCombo.Items.Clear();
            connectionsCombo.Items.AddRange(GetConnections(Res.Common.FlatFile));
        }

        /// <summary>
        /// Variable controls are enabled only while the variable source is checked. Turning it off
        /// clears the combo, but the stored variable keeps its value until the next save.
        /// </summary>
        void ToggleSourceTypeControls()
        {
            bool source = typeCheck.Checked;

            typeLabel.Enabled = source;
            typeCombo.Enabled = source;
            if (!source)
            {
                typeCombo.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Rebuilt on each call: the empty entry first, the new-variable entry second, then the
        /// Object or String variables returned by GetVariables.
        /// </summary>
        void FillVariablesCombo()
        {
            string[] vars = GetVariables(false, new List<TypeCode> { TypeCode.Object, TypeCode.String });
            typeCombo.Items.Clear();
            typeCombo.Items.AddRange(new object[]
            {
                Res.Common.EmptyVariable, // Empty variable
                Res.Common.NEW_VARIABLE
            });
            typeCombo.Items.AddRange(vars);
        }

        /// <summary>
        /// Fills the preview page on demand. After a metadata-refreshing save, reset clears earlier
        /// content first; an already initialized page is otherwise left alone. Column headers come
        /// from the connection manager's column names, and rows come from FlatFileFastReader over
        /// the file. ProcessLoadedData runs in finally so the page completes even when reading
        /// fails.
        /// </summary>
        public void LoadPreview(object sender, EventArgs e)
        {
            PreviewPage page = sender as PreviewPage;
            if (page == null)
            {
                return;
            }

            if (reset)
            {
                page.Reset();
            }

            if (page.IsInitialized)
            {
                return;
            }

            using (WaitCursor wait = new WaitCursor())
            {
                try
                {
                    var cm = GetConnectionManager(Connection);

                    // Populate columns
                    var columnNames = FlatFileSource.GetColumns(cm);
                    foreach (string columnName in columnNames)
                    {
                        page.AddColumn(columnName, columnName);
                    }

                    // Populate data rows
                    using (Stream stream = File.OpenRead(cm.ConnectionString))
                    {
                        foreach (string[] values in FlatFileFastReader.ReadPreviewRows(cm, stream, 1000, null))
                        {
                            DataGridViewRow row = page.AddRow();
                            for (int i = 0; i < values.Length; i++)
                            {
                                var val = values[i];
                                // Cells are filled by position against the columns added above,
                                // and null values show as the text NULL.
                                row.Cells[i].Value = val == null ? "NULL" : val;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DisplayErrorMessage(ex);
                }
                finally
                {
                    page.ProcessLoadedData(true);
                }
            }
        }

        #endregion

        #region PropertyManager methods

        /// <summary>
        /// Stored as an int property; a missing value reads as 0 and is cast to the enum.
        /// </summary>
        FlatFileSource.SourceTypes SourceType
        {
            get => (FlatFileSource.SourceTypes)GetPropertyAsInt(FlatFileSource.PropertyNames.FFSourceType, 0);
            set => SetProperty(FlatFileSource.PropertyNames.FFSourceType, (int)value);
        }

        string FlatFileVariable
        {
            get => GetPropertyAsString(FlatFileSource.PropertyNames.FFVariable);
            set => SetProperty(FlatFileSource.PropertyNames.FFVariable, value);
        }

        /// <summary>
        /// A missing write option property reads as false.
        /// </summary>
        bool WriteOption
        {
            get => GetPropertyAsBool(FlatFileSource.PropertyNames.FFWriteOption, false);
            set => SetProperty(FlatFileSource.PropertyNames.FFWriteOption, value);
        }

        #endregion
    }
}
