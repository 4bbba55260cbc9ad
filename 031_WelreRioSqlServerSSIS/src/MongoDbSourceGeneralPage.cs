/*
 * Edits the general settings of a MongoDB source in an SSIS data flow editor: connection,
 * collection, a filter or an aggregation pipeline typed into one JSON editor, cursor batch size
 * and timezone mode. LoadData copies the stored component properties into the controls. The
 * SavePageState handler copies them back, storing the editor text as either the filter or the
 * pipeline and blanking the other. A key built from the saved settings is remembered after each
 * load or rebuild, and metadata is rebuilt only when that key changes. Toggling the pipeline radio
 * button rewrites the editor text between a bare filter and a one-stage $match pipeline.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContextAttribute("http://www.help.example/ssis/mongodb-source")]
    internal sealed class MongoDbSourceGeneralPage : BaseDataFlowComponentPage
	{
        //==========================================================================
        private System.Windows.Forms.Label uiConnLabel;
        private ConnectionSelector uiConnManager;
        private System.Windows.Forms.Button uiNewConn;
        private System.Windows.Forms.Label uiTableLabel;
        private System.Windows.Forms.ComboBox uiTable;
        private System.Windows.Forms.Label uiEditBoxLabel;
        private EditBox uiEditBox;
        private System.Windows.Forms.Label uiLogLevelLabel;
        private System.Windows.Forms.NumericUpDown uiLogLevel;
        private System.Windows.Forms.Label uiBatchSizeLabel;
        private System.Windows.Forms.NumericUpDown uiBatchSize;
        private System.Windows.Forms.Label uiTimezoneLabel;
        private System.Windows.Forms.ComboBox uiTimezoneProcessingMode;
        private System.Windows.Forms.RadioButton uiFilter;
        private System.Windows.Forms.RadioButton uiPipeline;

        /// <summary>
        /// Settings key from GetUIPrivateKey as of the last load or metadata rebuild; a save
        /// compares against it to decide whether SetupMetadata must run.
        /// </summary>
        private string _privateKey = String.Empty;

        #region Private methods: UI Properties Get/Set
        private string UITableName { get { return GetPropertyAsString(MongoDbSourcePropertyNames.TableName); } set { SetProperty(MongoDbSourcePropertyNames.TableName, value); } }
        private string UIFilter { get { return GetPropertyAsString(MongoDbSourcePropertyNames.Filter); } set { SetProperty(MongoDbSourcePropertyNames.Filter, value); } }
        private string UIPipelineContent { get { return GetPropertyAsString(MongoDbSourcePropertyNames.PipelineTemplatePath); } set { SetProperty(MongoDbSourcePropertyNames.PipelineTemplatePath, value); } }
        private string UIPipelinePath { get { return GetPropertyAsString(MongoDbSourcePropertyNames.PipelineTemplatePath); } set { SetProperty(MongoDbSourcePropertyNames.PipelineTemplatePath, value); } }
        /// <summary>
        /// 500 is the default passed when reading; LoadData puts this into a control limited to
        /// 1–5000, so a stored value outside that range throws there and is reported by LoadData's
        /// catch.
        /// </summary>
        private int UIBatchSize { get { return GetPropertyAsInt(MongoDbSourcePropertyNames.CursorBatchSize, 500); } set { SetProperty(MongoDbSourcePropertyNames.CursorBatchSize, value); } }
        /// <summary>
        /// Stored as an int and cast straight to the enum, and the combo box index is used as that
        /// same int, so the two line up only while the enum values run 0, 1, 2… in the order
        /// Enum.GetValues lists them.
        /// </summary>
        private MongoDbSource.TimezoneProcessingMode UITimezoneProcessingMode { get { return (MongoDbSource.TimezoneProcessingMode)GetPropertyAsInt(MongoDbSourcePropertyNames.TimezoneProcessingMode, 0); } set { SetProperty(MongoDbSourcePropertyNames.TimezoneProcessingMode, (int)value); } }
        #endregion


        public MongoDbSourceGeneralPage()
        {
            InitializeComponent();

            // Ranges are set before LoadData assigns values, because NumericUpDown throws when
            // Value falls outside Minimum..Maximum.
            uiLogLevel.Minimum = 0;
            uiLogLevel.Maximum = Int32.MaxValue;
            uiBatchSize.Minimum = 1;
            uiBatchSize.Maximum = 5000;

            InitTimezoneProcessingMode();

            // The handler's return value reports whether the save succeeded.
            base.SavePageState += delegate(object sender, EventArgs e)
            {
                bool success = true;
                using (new WaitCursor())
                {
                    try
                    {
                        Connection = uiConnManager.Text;
                        UITableName = uiTable.Text;

                        // Only one of the two properties is left non-empty; LoadData relies on
                        // this, taking a non-empty pipeline to mean pipeline mode.
                        if (uiPipeline.Checked)
                        {
                            UIFilter = String.Empty;
                            UIPipelinePath = uiEditBox.Text;
                        }
                        else
                        {
                            UIFilter = uiEditBox.Text;
                            UIPipelinePath = String.Empty;
                        }

                        UIBatchSize = (int)uiBatchSize.Value;
                        UITimezoneProcessingMode = (MongoDbSource.TimezoneProcessingMode)uiTimezoneProcessingMode.SelectedIndex;

                        // Metadata is rebuilt only when a connection is set and the connection,
                        // collection, filter, pipeline or batch size changed; timezone mode is not
                        // in the key, so changing only that skips the rebuild.
                        string currentKey = GetUIPrivateKey();
                        if (!String.IsNullOrEmpty(Connection) && (currentKey != _privateKey))
                        {
                            SetupMetadata(true);
                            _privateKey = currentKey;
                        }
                    }
                    catch (Exception ex)
                    {
                        success = false;
                        ShowPage();
                        DisplayErrorMessage(ex);
                    }
                }
                return success;
            };
        }

		#region Private UI methods
        private void InitializeComponent()
        {
            this.uiConnLabel = new System.Windows.Forms.Label();
            this.uiConnManager = new ConnectionSelector();
            this.uiNewConn = new System.Windows.Forms.Button();
            this.uiTableLabel = new System.Windows.Forms.Label();
            this.uiTable = new System.Windows.Forms.ComboBox();
            this.uiEditBoxLabel = new System.Windows.Forms.Label();
            this.uiEditBox = new EditBox();
            this.uiLogLevelLabel = new System.Windows.Forms.Label();
            this.uiLogLevel = new System.Windows.Forms.NumericUpDown();
            this.uiBatchSize = new System.Windows.Forms.NumericUpDown();
            this.uiBatchSizeLabel = new System.Windows.Forms.Label();
            this.uiTimezoneProcessingMode = new System.Windows.Forms.ComboBox();
            this.uiTimezoneLabel = new System.Windows.Forms.Label();
            this.uiFilter = new System.Windows.Forms.RadioButton();
            this.uiPipeline = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.uiLogLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uiBatchSize)).BeginInit();
            this.SuspendLayout();
            // 
            // uiConnLabel
            // 
            this.uiConnLabel.AutoSize = true;
            this.uiConnLabel.Location = new System.Drawing.Point(0, 3);
            this.uiConnLabel.Name = "uiConnLabel";
            this.uiConnLabel.Size = new System.Drawing.Size(65, 13);
            this.uiConnLabel.TabIndex = 1;
            this.uiConnLabel.Text = "Connection:";
            // 
            // uiConnManager
            // 
            this.uiConnManager.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uiConnManager.FormattingEnabled = true;
            this.uiConnManager.Location = new System.Drawing.Point(60, 0);
            this.uiConnManager.Name = "uiConnManager";
            this.uiConnManager.Size = new System.Drawing.Size(203, 21);
            this.uiConnManager.TabIndex = 2;
            this.uiConnManager.SelectedIndexChanged += new System.EventHandler(this.uiConnManager_SelectedIndexChanged);
            // 
            // uiNewConn
            // 
            this.uiNewConn.Location = new System.Drawing.Point(269, 0);
            this.uiNewConn.Name = "uiNewConn";
            this.uiNewConn.Size = new System.Drawing.Size(60, 16);
            this.uiNewConn.TabIndex = 3;
            this.uiNewConn.Text = "New...";
            this.uiNewConn.UseVisualStyleBackColor = true;
            this.uiNewConn.Click += new System.EventHandler(this.uiNewConn_Click);
            // 
            // uiTableLabel
            // 
            this.uiTableLabel.AutoSize = true;
            this.uiTableLabel.Location = new System.Drawing.Point(0, 26);
            this.uiTableLabel.Name = "uiTableLabel";
            this.uiTableLabel.Size = new System.Drawing.Size(57, 13);
            this.uiTableLabel.TabIndex = 4;
            this.uiTableLabel.Text = "Collection:";
            // 
            // uiTable
            // 
            this.uiTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uiTable.Enabled = false;
            this.uiTable.FormattingEnabled = true;
            this.uiTable.Location = new System.Drawing.Point(60, 23);
            this.uiTable.Name = "uiTable";
            this.uiTable.Size = new System.Drawing.Size(160, 21);
            this.uiTable.TabIndex = 5;
            this.uiTable.SelectedIndexChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // uiEditBoxLabel
            // 
            this.uiEditBoxLabel.AutoSize = true;
            this.uiEditBoxLabel.Location = new System.Drawing.Point(0, 46);
            this.uiEditBoxLabel.Name = "uiEditBoxLabel";
            this.uiEditBoxLabel.Size = new System.Drawing.Size(41, 13);
            this.uiEditBoxLabel.TabIndex = 6;
            this.uiEditBoxLabel.Text = "Query:";
            // 
            // uiEditBox
            // 
            this.uiEditBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.uiEditBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uiEditBox.Format = "JSON";
            this.uiEditBox.Location = new System.Drawing.Point(60, 60);
            this.uiEditBox.MinimumSize = new System.Drawing.Size(300, 130);
            this.uiEditBox.Name = "uiEditBox";
            this.uiEditBox.ShowFormat = false;
            this.uiEditBox.Size = new System.Drawing.Size(347, 139);
            this.uiEditBox.TabIndex = 8;
            // 
            // uiLogLevelLabel
            // 
            this.uiLogLevelLabel.AutoSize = true;
            this.uiLogLevelLabel.Location = new System.Drawing.Point(0, 211);
            this.uiLogLevelLabel.Name = "uiLogLevelLabel";
            this.uiLogLevelLabel.Size = new System.Drawing.Size(59, 13);
            this.uiLogLevelLabel.TabIndex = 8;
            this.uiLogLevelLabel.Text = "Log level:";
            // 
            // uiLogLevel
            // 
            this.uiLogLevel.Location = new System.Drawing.Point(61, 207);
            this.uiLogLevel.Name = "uiLogLevel";
            this.uiLogLevel.Size = new System.Drawing.Size(60, 21);
            this.uiLogLevel.TabIndex = 9;
            // 
            // uiBatchSize
            // 
            this.uiBatchSize.Location = new System.Drawing.Point(61, 233);
            this.uiBatchSize.Name = "uiBatchSize";
            this.uiBatchSize.Size = new System.Drawing.Size(60, 21);
            this.uiBatchSize.TabIndex = 11;
            // 
            // uiBatchSizeLabel
            // 
            this.uiBatchSizeLabel.AutoSize = true;
            this.uiBatchSizeLabel.Location = new System.Drawing.Point(0, 236);
            this.uiBatchSizeLabel.Name = "uiBatchSizeLabel";
            this.uiBatchSizeLabel.Size = new System.Drawing.Size(66, 13);
            this.uiBatchSizeLabel.TabIndex = 10;
            this.uiBatchSizeLabel.Text = "Batch size:";
            // 
            // uiTimezoneProcessingMode
            // 
            this.uiTimezoneProcessingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uiTimezoneProcessingMode.FormattingEnabled = true;
            this.uiTimezoneProcessingMode.Location = new System.Drawing.Point(61, 260);
            this.uiTimezoneProcessingMode.Name = "uiTimezoneProcessingMode";
            this.uiTimezoneProcessingMode.Size = new System.Drawing.Size(83, 21);
            this.uiTimezoneProcessingMode.TabIndex = 13;
            // 
            // uiTimezoneLabel
            // 
            this.uiTimezoneLabel.AutoSize = true;
            this.uiTimezoneLabel.Location = new System.Drawing.Point(0, 263);
            this.uiTimezoneLabel.Name = "uiTimezoneLabel";
            this.uiTimezoneLabel.Size = new System.Drawing.Size(56, 13);
            this.uiTimezoneLabel.TabIndex = 12;
            this.uiTimezoneLabel.Text = "Timezone:";
            // 
            // uiFilter
            // 
            this.uiFilter.AutoSize = true;
            this.uiFilter.Checked = true;
            this.uiFilter.Location = new System.Drawing.Point(60, 44);
            this.uiFilter.Name = "uiFilter";
            this.uiFilter.Size = new System.Drawing.Size(49, 17);
            this.uiFilter.TabIndex = 6;
            this.uiFilter.TabStop = true;
            this.uiFilter.Text = MongoDbSourcePropertyNames.Filter;
            this.uiFilter.UseVisualStyleBackColor = true;
            // 
            // uiPipeline
            // 
            this.uiPipeline.AutoSize = true;
            this.uiPipeline.Location = new System.Drawing.Point(105, 44);
            this.uiPipeline.Name = "uiPipeline";
            this.uiPipeline.Size = new System.Drawing.Size(123, 17);
            this.uiPipeline.TabIndex = 7;
            this.uiPipeline.Text = "Aggregation pipeline";
            this.uiPipeline.UseVisualStyleBackColor = true;
            this.uiPipeline.CheckedChanged += new System.EventHandler(this.uiPipeline_CheckedChanged);
            // 
            // MongoDbSourceGeneralPage
            // 
            this.Controls.Add(this.uiPipeline);
            this.Controls.Add(this.uiFilter);
            this.Controls.Add(this.uiTimezoneProcessingMode);
            this.Controls.Add(this.uiTimezoneLabel);
            this.Controls.Add(this.uiBatchSize);
            this.Controls.Add(this.uiBatchSizeLabel);
            this.Controls.Add(this.uiEditBox);
            this.Controls.Add(this.uiEditBoxLabel);
            this.Controls.Add(this.uiTable);
            this.Controls.Add(this.uiTableLabel);
            this.Controls.Add(this.uiConnManager);
            this.Controls.Add(this.uiConnLabel);
            this.Controls.Add(this.uiNewConn);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "MongoDbSourceGeneralPage";
            this.Size = new System.Drawing.Size(410, 289);
            ((System.ComponentModel.ISupportInitialize)(this.uiLogLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uiBatchSize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void InitConnections()
        {
            uiConnManager.SetConnections(GetConnectionsWithStatus("MONGODB"));
        }

        private void InitTimezoneProcessingMode()
        {
            uiTimezoneProcessingMode.Items.Clear();
            foreach (object value in Enum.GetValues(typeof(MongoDbSource.TimezoneProcessingMode)))
                uiTimezoneProcessingMode.Items.Add(value);
        }

        /// <summary>
        /// Clears the items and the current text, then loads the collections from GetTables,
        /// passing the stored name; the box stays disabled when none come back.
        /// </summary>
        private void InitTables()
        {
            uiTable.Items.Clear();
            uiTable.Text = String.Empty;
            uiTable.Items.AddRange(GetTables(UITableName));
            uiTable.Enabled = uiTable.Items.Count > 0;
        }
		#endregion

		#region Protected overriden methods
        /// <summary>
        /// Checks run in this order: connection, collection, then JSON syntax of the editor text
        /// for the selected mode; the first failure returns Warning with its message.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string message)
        {
            message = String.Empty;

            if (String.IsNullOrEmpty(uiConnManager.Text))
            {
                message = Res.Common.ConnectionNotSpecified;
                return PageValidationStatus.Warning;
            }

            if (String.IsNullOrEmpty(uiTable.Text))
            {
                message = Res.MongoDbSource.CollectionNotSpecified;
                return PageValidationStatus.Warning;
            }

            try
            {
                if (uiPipeline.Checked)
                    MongoDbSource.ValidatePipelineJsonSyntax(uiEditBox.Text);
                else
                    MongoDbSource.ValidateFilterSyntax(uiEditBox.Text);
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return PageValidationStatus.Warning;
            }

			return PageValidationStatus.Valid;
		}

		protected override void LoadData()
		{
			try{
                if (!ParentForm.Visible)
                {
                    return;
                }

				InitConnections();
				uiConnManager.SelectByName(Connection);
				
				InitTables();
                // When no collections come back but a name is stored, that name is added as the
                // only item so the saved choice still shows.
                if (uiTable.Items.Count > 0)
                    uiTable.SelectedItem = UITableName;
                else if (!String.IsNullOrEmpty(UITableName))
                {
                    uiTable.Items.Add(UITableName);
                    uiTable.SelectedItem = UITableName;
                }

                if( UIPipelineContent.Length > 0 )
                {
                    uiEditBox.Text = UIPipelineContent;
                    // Checking an unchecked radio button raises CheckedChanged, which would wrap
                    // the loaded pipeline in another $match stage; the flag makes the handler skip
                    // that one event. If the button is already checked, no event fires, so the
                    // flag stays false.
                    _postponePipelineCheck = !uiPipeline.Checked;
                    uiPipeline.Checked = true;
                } 
                else
                    uiEditBox.Text = UIFilter;
                
                uiBatchSize.Value = UIBatchSize;

                uiTimezoneProcessingMode.SelectedIndex = (int)UITimezoneProcessingMode;

                // Setup variable completors
                uiEditBox.Variables = GetVariables(true, null);

                _privateKey = GetUIPrivateKey();
                if (!String.IsNullOrEmpty(UIPipelineContent))
                    uiPipeline.Checked = true;

                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }            
		}
        #endregion


        #region Private Methods: Misc
        /// <summary>
        /// For example, "conn1:orders:{}::500" for connection conn1, collection orders, filter {},
        /// no pipeline and batch size 500.
        /// </summary>
        private String GetUIPrivateKey()
        {
            return String.Format("{0}:{1}:{2}:{3}:{4}", Connection, UITableName, UIFilter, UIPipelineContent, UIBatchSize);
        }
        #endregion


        #region Protected overriden methods
        /// <summary>
        /// Saves right away when the page is hidden, so its edits are kept; a failed save returns
        /// false.
        /// </summary>
        protected override bool DoHidePage(out string errorMsg)
        {
            errorMsg = string.Empty;
            Visible = false;
            return SavePage(); // The save is manually called to preserved state
        }
        #endregion


        #region Private Event Handlers
        /// <summary>
        /// Reselecting the current connection is ignored so the collection list is not reset;
        /// otherwise the stored connection changes at once, before any save, and the collections
        /// are reloaded.
        /// </summary>
        private void uiConnManager_SelectedIndexChanged(object sender, EventArgs e)
        {
            string connection = uiConnManager.Text;
            if (connection == Connection)
                return;

            Connection = connection;
            InitTables();
            FireValidationChangedEvent();
        }

        private void uiNewConn_Click(object sender, EventArgs e)
        {
            var conn = NewConnection("MONGODB");
            if (conn != null)
            {
                InitConnections();
                uiConnManager.SelectByName(conn.Name);
            }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            FireValidationChangedEvent();
        }

        private bool _postponePipelineCheck = false;
        private void uiPipeline_CheckedChanged(object sender, EventArgs e)
        {
            if (_postponePipelineCheck)
            {
                _postponePipelineCheck = false;
                return;
            }

            string text = uiEditBox.Text.Trim();

            // Filter to pipeline: {"a":1} becomes [{"$match":{"a":1}}]; empty text is left as it
            // is.
            if (uiPipeline.Checked && text.Length > 0)
            {
                uiEditBox.Text = String.Format("[{{\"$match\":{0}}}]", text);
                return;
            }

            if (uiFilter.Checked && text.Length > 0)
            {
                int errorCode;
                // Pipeline to filter: an errorCode of 1 with a non-empty filter replaces the text
                // silently; any other result asks the user first.
                string filter = MongoDbSource.ExtractFilterFromPipeline(text, out errorCode);
                if (errorCode == 1 && filter.Length > 0)
                {
                    uiEditBox.Text = filter;
                    return;
                }

                DialogResult dr = MessageBox.Show("Updating filter statement in the editor will result in permanent changes upon confirmation. Do you want to proceed?", "MongoDB Source", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr == DialogResult.Yes)
                {
                    uiEditBox.Text = filter;
                    return;
                }

                // On No, the pipeline button is checked again; the flag makes the resulting
                // CheckedChanged return at once instead of wrapping the text again.
                _postponePipelineCheck = true;
                uiPipeline.Checked = !uiPipeline.Checked;
            }
        }
        #endregion
    }
}
