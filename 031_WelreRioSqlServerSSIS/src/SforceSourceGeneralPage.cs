/*
 * Builds the General tab of the source's editor form and moves values between its controls and the
 * component's custom properties. LoadData fills the controls once from the stored mode, batch
 * size, archived flag, input type, object, filter and statement. The SavePageState handler writes
 * those values back and calls SetupMetadata when the output has no columns or the input key
 * changed. ValidatePageInternal checks the controls in a fixed order. LoadPreview, hooked to the
 * preview tab's event, runs a query of at most 200 records and fills the grid; the
 * setupMetadataCalled flag tells it to reset after a save changed the metadata.
 */
using System;
using System.Data;
using System.Xml;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContext("https://help.product.example/ssis/salesforce-source")]
	internal sealed class SforceSourceGeneralPage : BaseDataFlowComponentPage
    {
        // controls
        private System.Windows.Forms.Label lConnection;
        private ConnectionSelector connectionSelector;
        private System.Windows.Forms.Button btnNewConnection;
        private System.Windows.Forms.ComboBox cbObjects;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// Despite its name, this label reads "Batch size:" and sits beside numPollingInterval,
        /// which holds the BatchSize property (1 to 10000).
        /// </summary>
        private System.Windows.Forms.Label lPollingInterval;
        private System.Windows.Forms.NumericUpDown numPollingInterval;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rbStatement;
        private System.Windows.Forms.RadioButton rbObject;
        private EditBox edObject;
        private System.Windows.Forms.TextBox edObjectQuery;
        private System.Windows.Forms.Label lObject;
        /// <summary>
        /// rbNotifyMode stands for ModeTypes.Regular and rbPollingMode for ModeTypes.Bulk, both
        /// when loading and when saving.
        /// </summary>
        private System.Windows.Forms.RadioButton rbNotifyMode;
        private System.Windows.Forms.RadioButton rbPollingMode;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox cbIsArchived;

        // UI events
        private bool setupMetadataCalled;

        public SforceSourceGeneralPage()
        {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // page level events
			this.SavePageState += new SavePageStateEventHandler(Pagelevel_SavePageState);
            // The combo box holds its items only after FillTables, so the width is fitted again
            // each time the page becomes visible.
            this.VisibleChanged += (a, b) =>
            {
                if (Visible)
                {
                    UpdateChildWidth();
                }
            };
        }

        /// <summary>
        /// Widens the object combo to fit its longest item and shifts the "Scope:" label and filter
        /// box right by the same amount; the difference may be negative, which shrinks them
        /// instead. Example: items needing 200 px with a 145 px combo give width 55, so the combo
        /// becomes 200 px, the label moves from 210 to 265, and the filter box moves from 245 to
        /// 300 and gets 370 - 300 - 10 = 60 px.
        /// </summary>
        private void UpdateChildWidth()
        {
            if (cbObjects.Items.Count > 0)
            {
                int width;
                using (System.Drawing.Graphics g = this.CreateGraphics())
                {
                    width = cbObjects.WidthToFitAllItems(g) - cbObjects.Width;
                }
                cbObjects.Width += width;
                lObject.Left += width;
                edObjectQuery.Left += width;
                edObjectQuery.Width = edObjectQuery.Parent.Width - edObjectQuery.Left - rbObject.Left;
            }
        }

        public void LoadPreview(object sender, EventArgs e)
		{
            PreviewPage previewPage = sender as PreviewPage;
			// These early returns sit outside the try, so ProcessLoadedData is not called for
			// them.
			if(previewPage == null)
				return;
			
			// skip if connection is offline
			if (connectionSelector.IsSelectedConnectionOffline())
				return;

            // reset if needed
            if (setupMetadataCalled)
                previewPage.Reset();

			// After a reset IsInitialized is false again, so a preview reloads only when nothing
			// is cached or the last save changed the metadata.
			if(previewPage.IsInitialized)
				return;

			Microsoft.DataWarehouse.Controls.WaitCursor cur = new Microsoft.DataWarehouse.Controls.WaitCursor();
			try
			{
                // establish connection
				WelreRio.Sforce.Service.SforceService service = (WelreRio.Sforce.Service.SforceService)((ISforceConnection)GetConnection()).Connect();

                // set batch size
                service.QueryOptionsValue = new WelreRio.Sforce.Service.QueryOptions();
                // The preview is capped at 200 records twice: the service batch size, and a limit
                // appended to the statement the component builds.
                service.QueryOptionsValue.batchSize = 200;
                service.QueryOptionsValue.batchSizeSpecified = true;

                // construct statement
                string statement = (string)InvokeComponentMethod(nameof(SforceSource.GetQueryStatement), null);
                statement = SforceSource.AddStatementLimit(statement, 200);

                // run query
                WelreRio.Sforce.Service.QueryResult result = isArchived() ? service.queryAll(statement) : service.query(statement);
                // Returning here still runs the finally block, so an empty result is reported to
                // the preview page as loaded data with no rows.
                if (result.records == null || result.records.Length == 0)
                    return;

                // enum columns
                List<Tuple<string, WelreRio.Sforce.Service.Field>> columnList = (List<Tuple<string, WelreRio.Sforce.Service.Field>>)InvokeComponentMethod(nameof(SforceSource.GetQueryResultFields), new object[] { result });

                // filter columns and compute indexer
                List<string> columns = new List<string>();
                Hashtable colIndexer = new Hashtable();
                for (int i = 0; i < columnList.Count; i++)
                {
                    string column = columnList[i].Item1;
                    WelreRio.Sforce.Service.Field field = columnList[i].Item2;
                    // Fields of soapType.Item are skipped, but headers keep the original index i,
                    // so "Column" numbers can have gaps.
                    if (field.soapType == WelreRio.Sforce.Service.soapType.Item)
                        continue;
                    
                    previewPage.AddColumn(string.Format("Column {0}", i), column);
                    columns.Add(column);
                    
                    // compute index
                    string[] pathArr = column.Split('.');
                    // Maps the position in the filtered columns to the index of the first record's
                    // element whose local name matches the first path segment, ignoring case;
                    // "Owner.Name" is found under "Owner". Missing names give -1, and those cells
                    // stay empty.
                    colIndexer[columns.Count - 1] = Array.FindIndex(result.records[0].Any, (element) => pathArr[0].Equals(element.LocalName, StringComparison.OrdinalIgnoreCase));
                }

                // enum records
                for (int j = 0; j < result.records.Length; j++)
				{
					DataGridViewRow row = previewPage.AddRow();
					WelreRio.Sforce.Service.sObject record = result.records[j];
                    for (int i = 0; i < columns.Count; i++)
					{
                        string column = columns[i];
                        int index = (int)colIndexer[i];
                        if(index == -1)
                            continue;
                            
                        System.Xml.XmlElement any = record.Any[index];

                        string value;
                        // An element marked xsi:nil="true" shows as "<NULL>"; otherwise the value
                        // is read along the dotted path.
                        if (any.Attributes["xsi:nil"]?.Value == "true")
                            value = "<NULL>";
                        else
							value = SforceSource.GetFieldValue(any, column.Split('.'));
						row.Cells[i].Value = value;
                    }
                }
            }
            catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
			finally
			{
                // Runs on success, empty results and errors alike, and also disposes the wait
                // cursor.
                previewPage.ProcessLoadedData(true);
                cur.Dispose();
			}
		}
        
		/// <summary>
		/// Each pair of same-named methods reads and writes one custom property; the reader's
		/// second argument is the default used when the property has no value (Object input, batch
		/// size 200, archived off, Regular mode).
		/// </summary>
		private SforceSource.InputTypes inputType()
        {
            return (SforceSource.InputTypes)GetPropertyAsInt(SforceSource.Consts.InputType, (int)SforceSource.InputTypes.Object);
        }

        private void inputType(SforceSource.InputTypes value)
        {
            SetProperty(SforceSource.Consts.InputType, value);
        }

        private string selectedObject()
        {
            return GetPropertyAsString(SforceSource.Consts.Object);
        }

        private void selectedObject(string value)
        {
			SetProperty(SforceSource.Consts.Object, value);
        }

        private string statement()
        {
            return GetPropertyAsString(SforceSource.Consts.Statement);
        }

        private void statement(string value)
        {
			SetProperty(SforceSource.Consts.Statement, value);
        }

        private int recordLimit()
        {
            return GetPropertyAsInt(SforceSource.Consts.BatchSize, 200);
        }

        private void recordLimit(int value)
        {
            SetProperty(SforceSource.Consts.BatchSize, value);
        }
        
        private bool isArchived()
        {
            return GetPropertyAsBool(SforceSource.Consts.IncludeDeleted, false);
        }

        private void isArchived(bool value)
        {
            SetProperty(SforceSource.Consts.IncludeDeleted, value);
        }

        private string updateScope()
        {
            return GetPropertyAsString(SforceSource.Consts.Filter);
        }

        private void updateScope(string value)
        {
            SetProperty(SforceSource.Consts.Filter, value);
        }

        private SforceSource.ModeTypes modeType()
        {
            return (SforceSource.ModeTypes)GetPropertyAsInt(SforceSource.Consts.Mode, (int)SforceSource.ModeTypes.Regular);
        }

        private void modeType(SforceSource.ModeTypes value)
        {
            SetProperty(SforceSource.Consts.Mode, value);
        }

        private void InitializeComponent()
        {
            this.lConnection = new System.Windows.Forms.Label();
            this.connectionSelector = new ConnectionSelector();
            this.btnNewConnection = new System.Windows.Forms.Button();
            this.cbObjects = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lPollingInterval = new System.Windows.Forms.Label();
            this.numPollingInterval = new System.Windows.Forms.NumericUpDown();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.edObjectQuery = new System.Windows.Forms.TextBox();
            this.rbStatement = new System.Windows.Forms.RadioButton();
            this.edObject = new EditBox();
            this.rbObject = new System.Windows.Forms.RadioButton();
            this.lObject = new System.Windows.Forms.Label();
            this.rbNotifyMode = new System.Windows.Forms.RadioButton();
            this.rbPollingMode = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.cbIsArchived = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPollingInterval)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // lConnection
            // 
            this.lConnection.AutoSize = true;
            this.lConnection.Location = new System.Drawing.Point(6, 20);
            this.lConnection.Name = "lConnection";
            this.lConnection.Size = new System.Drawing.Size(65, 13);
            this.lConnection.TabIndex = 1;
            this.lConnection.Text = "Connection:";
            // 
            // connectionSelector
            // 
            this.connectionSelector.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.connectionSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.connectionSelector.FormattingEnabled = true;
            this.connectionSelector.Location = new System.Drawing.Point(70, 17);
            this.connectionSelector.Name = "connectionSelector";
            this.connectionSelector.Size = new System.Drawing.Size(225, 21);
            this.connectionSelector.TabIndex = 2;
            this.connectionSelector.SelectedIndexChanged += new System.EventHandler(this.connectionSelector_SelectedIndexChanged);
            // 
            // btnNewConnection
            // 
            this.btnNewConnection.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnNewConnection.AutoSize = true;
            this.btnNewConnection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnNewConnection.Location = new System.Drawing.Point(300, 15);
            this.btnNewConnection.Name = "btnNewConnection";
            this.btnNewConnection.Size = new System.Drawing.Size(60, 23);
            this.btnNewConnection.TabIndex = 3;
            this.btnNewConnection.Text = "New...";
            this.btnNewConnection.UseVisualStyleBackColor = true;
            this.btnNewConnection.Click += new System.EventHandler(this.NewConnection_Click);
            // 
            // cbObjects
            // 
            this.cbObjects.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbObjects.Enabled = false;
            this.cbObjects.FormattingEnabled = true;
            this.cbObjects.Location = new System.Drawing.Point(62, 19);
            this.cbObjects.Name = "cbObjects";
            this.cbObjects.Size = new System.Drawing.Size(145, 21);
            this.cbObjects.TabIndex = 13;
            this.cbObjects.SelectedIndexChanged += new System.EventHandler(this.cbObjects_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.connectionSelector);
            this.groupBox1.Controls.Add(this.lConnection);
            this.groupBox1.Controls.Add(this.btnNewConnection);
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(370, 45);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Connection";
            // 
            // lPollingInterval
            // 
            this.lPollingInterval.AutoSize = true;
            this.lPollingInterval.Location = new System.Drawing.Point(177, 59);
            this.lPollingInterval.Name = "lPollingInterval";
            this.lPollingInterval.Size = new System.Drawing.Size(59, 13);
            this.lPollingInterval.TabIndex = 7;
            this.lPollingInterval.Text = "Batch size:";
            // 
            // numPollingInterval
            // 
            this.numPollingInterval.Location = new System.Drawing.Point(235, 57);
            this.numPollingInterval.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numPollingInterval.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numPollingInterval.Name = "numPollingInterval";
            this.numPollingInterval.Size = new System.Drawing.Size(55, 21);
            this.numPollingInterval.TabIndex = 8;
            this.numPollingInterval.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.edObjectQuery);
            this.groupBox2.Controls.Add(this.rbStatement);
            this.groupBox2.Controls.Add(this.edObject);
            this.groupBox2.Controls.Add(this.cbObjects);
            this.groupBox2.Controls.Add(this.rbObject);
            this.groupBox2.Controls.Add(this.lObject);
            this.groupBox2.Enabled = false;
            this.groupBox2.Location = new System.Drawing.Point(0, 106);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(370, 297);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Input";
            // 
            // edObjectQuery
            // 
            this.edObjectQuery.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.edObjectQuery.Enabled = false;
            this.edObjectQuery.Location = new System.Drawing.Point(245, 20);
            this.edObjectQuery.Name = "edObjectQuery";
            this.edObjectQuery.Size = new System.Drawing.Size(115, 21);
            this.edObjectQuery.TabIndex = 15;
            // 
            // rbStatement
            // 
            this.rbStatement.AutoSize = true;
            this.rbStatement.Location = new System.Drawing.Point(10, 45);
            this.rbStatement.Name = "rbStatement";
            this.rbStatement.Size = new System.Drawing.Size(79, 17);
            this.rbStatement.TabIndex = 16;
            this.rbStatement.TabStop = true;
            this.rbStatement.Text = "Statement";
            this.rbStatement.UseVisualStyleBackColor = true;
            this.rbStatement.CheckedChanged += new System.EventHandler(this.ObjectOrStatementRadiosChanged);
            // 
            // edObject
            // 
            this.edObject.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.edObject.Enabled = false;
            this.edObject.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.edObject.Format = "SOQL";
            this.edObject.Location = new System.Drawing.Point(9, 62);
            this.edObject.MinimumSize = new System.Drawing.Size(300, 150);
            this.edObject.Name = "edObject";
            this.edObject.ShowFormat = false;
            this.edObject.Size = new System.Drawing.Size(351, 222);
            this.edObject.TabIndex = 17;
            // 
            // rbObject
            // 
            this.rbObject.AutoSize = true;
            this.rbObject.Location = new System.Drawing.Point(10, 20);
            this.rbObject.Name = "rbObject";
            this.rbObject.Size = new System.Drawing.Size(61, 17);
            this.rbObject.TabIndex = 11;
            this.rbObject.TabStop = true;
            this.rbObject.Text = "Object";
            this.rbObject.UseVisualStyleBackColor = true;
            this.rbObject.CheckedChanged += new System.EventHandler(this.ObjectOrStatementRadiosChanged);
            // 
            // lObject
            // 
            this.lObject.AutoSize = true;
            this.lObject.Location = new System.Drawing.Point(210, 22);
            this.lObject.Name = "lObject";
            this.lObject.Size = new System.Drawing.Size(35, 13);
            this.lObject.TabIndex = 14;
            this.lObject.Text = "Scope:";
            // 
            // rbNotifyMode
            // 
            this.rbNotifyMode.AutoSize = true;
            this.rbNotifyMode.Location = new System.Drawing.Point(24, 18);
            this.rbNotifyMode.Name = "rbNotifyMode";
            this.rbNotifyMode.Size = new System.Drawing.Size(62, 17);
            this.rbNotifyMode.TabIndex = 5;
            this.rbNotifyMode.TabStop = true;
            this.rbNotifyMode.Text = "Notify";
            this.rbNotifyMode.UseVisualStyleBackColor = true;
            this.rbNotifyMode.CheckedChanged += new System.EventHandler(this.ModeRadiosChanged);
            // 
            // rbPollingMode
            // 
            this.rbPollingMode.AutoSize = true;
            this.rbPollingMode.Location = new System.Drawing.Point(100, 18);
            this.rbPollingMode.Name = "rbPollingMode";
            this.rbPollingMode.Size = new System.Drawing.Size(44, 17);
            this.rbPollingMode.TabIndex = 6;
            this.rbPollingMode.TabStop = true;
            this.rbPollingMode.Text = "Polling";
            this.rbPollingMode.UseVisualStyleBackColor = true;
            this.rbPollingMode.CheckedChanged += new System.EventHandler(this.ModeRadiosChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rbNotifyMode);
            this.groupBox3.Controls.Add(this.rbPollingMode);
            this.groupBox3.Location = new System.Drawing.Point(0, 51);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(165, 45);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Mode";
            // 
            // cbIsArchived
            // 
            this.cbIsArchived.AutoSize = true;
            this.cbIsArchived.Location = new System.Drawing.Point(180, 83);
            this.cbIsArchived.Name = "cbIsArchived";
            this.cbIsArchived.Size = new System.Drawing.Size(101, 17);
            this.cbIsArchived.TabIndex = 9;
            this.cbIsArchived.Text = "Include archived";
            this.cbIsArchived.UseVisualStyleBackColor = true;
            // 
            // SforceSourceGeneralPage
            // 
            this.Controls.Add(this.cbIsArchived);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.numPollingInterval);
            this.Controls.Add(this.lPollingInterval);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "SforceSourceGeneralPage";
            this.Size = new System.Drawing.Size(375, 405);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPollingInterval)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		/// <summary>
		/// Checks run in order and the first failure wins: connection, then object, then statement,
		/// then Bulk support of the statement.
		/// </summary>
		protected override PageValidationStatus ValidatePageInternal(out string error)
        {
            PageValidationStatus status = PageValidationStatus.Success;
			error = string.Empty;

            // exit if connection changed
            if (!Visible || connectionSelector.IsSelectedConnectionOffline())
            {
				error = string.Empty;
                // A hidden page or an offline connection counts as valid, so those states never
                // block closing the form.
                return status;
            }

            if (string.IsNullOrEmpty(connectionSelector.Text))
            {
				error = Res.Common.InvalidConnection;
                status = PageValidationStatus.Fail;
            }
            else if(rbObject.Checked && string.IsNullOrEmpty(cbObjects.Text))
            {
				error = Res.SforceSource.ObjectNotSpecified;
                status = PageValidationStatus.Fail;
            }
            else if (rbStatement.Checked && string.IsNullOrEmpty(edObject.Text))
            {
                error = Res.SforceSource.StatementNotSpecified;
                status = PageValidationStatus.Fail;
            }
            else if (rbStatement.Checked && rbPollingMode.Checked)
            {
                string invalidValue;
                // Only a statement in Polling (Bulk) mode is checked; invalidValue names the part
                // that Bulk cannot run and is put into the message.
                if (!SforceSource.IsSoqlSupportedInBulk(edObject.Text, out invalidValue))
                {
                    error = string.Format(Res.SforceSource.BulkStatementNotSupported_1P, invalidValue);
                    status = PageValidationStatus.Fail;
                }
            }

			return status;
        }

        protected override void LoadData()
        {
            // do nothing if preview opened
            if (!ParentForm.Visible)
                return;

            try
            {
                // Controls are filled from the properties only the first time, while the
                // connection list is still empty; later calls only refresh the variables and
                // validation.
                if (connectionSelector.Items.Count == 0)
                {
                    // show connections
                    FillConnections();

                    connectionSelector.SelectByName(Connection);

                    groupBox2.Enabled = !string.IsNullOrEmpty(connectionSelector.Text);

                    // A mode other than Regular or Bulk leaves both mode radios unchecked.
                    switch (modeType())
                    {
                        case SforceSource.ModeTypes.Regular:
                            rbNotifyMode.Checked = true;
                            break;
                        case SforceSource.ModeTypes.Bulk:
                            rbPollingMode.Checked = true;
                            break;
                    }
                    numPollingInterval.Value = recordLimit();
                    cbIsArchived.Checked = isArchived();

                    // show tables
                    FillTables();

                    switch (inputType())
                    {
                        case SforceSource.InputTypes.Object:
                            rbObject.Checked = true;
                            cbObjects.SelectedItem = selectedObject();
                            edObjectQuery.Text = updateScope();
                            break;

                        case SforceSource.InputTypes.Statement:
                            rbStatement.Checked = true;
                            edObject.Text = statement();
                            break;
                    }
                }

                setupMetadataCalled = false;

                // setup variables
                edObject.Variables = GetVariables(true, null);

				FireValidationChangedEvent();
			}
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

		protected override bool DoHidePage(out string error)
        {
			error = string.Empty;

            Visible = false;
            // The page is hidden before saving, so validation during the save returns Success at
            // once.
            return base.SavePage();
        }

        private bool Pagelevel_SavePageState(object sender, EventArgs e)
        {
			bool saved = true;

            Microsoft.DataWarehouse.Controls.WaitCursor cur = new Microsoft.DataWarehouse.Controls.WaitCursor();
            try
            {
                // validated connection already
                Connection = connectionSelector.Text;

                // set mode
                if (rbNotifyMode.Checked)
                    modeType(SforceSource.ModeTypes.Regular);
                else if (rbPollingMode.Checked)
                    modeType(SforceSource.ModeTypes.Bulk);

                // polling interval
                recordLimit((int)numPollingInterval.Value);
                                
                isArchived(cbIsArchived.Checked);

                // Key of input type, object and statement, taken before and after writing, to tell
                // whether the output metadata must be rebuilt; e.g. "Object|Account|" changing to
                // "Statement|Account|SELECT Id FROM Account". The filter text is not part of it.
                string metaProps = string.Join("|", new string[] {
                    inputType().ToString(),
                    selectedObject(),
                    statement()
                });

                // save main object
                if (rbObject.Checked)
                {
                    inputType(SforceSource.InputTypes.Object);
                    selectedObject(cbObjects.Text);
                    updateScope(edObjectQuery.Text);
                }
                else if (rbStatement.Checked)
                {
                    inputType(SforceSource.InputTypes.Statement);
                    statement(edObject.Text);
                }

                // check if metadata changed
                string metaProps2 = string.Join("|", new string[] {
                    inputType().ToString(),
                    selectedObject(),
                    statement()
                });

                // signal for refresh
                setupMetadataCalled = metaProps2 != metaProps;
                // Metadata is also built when the output still has no columns, even if the key is
                // unchanged.
                if(GetOutput().OutputColumnCollection.Count == 0 || setupMetadataCalled)
                    SetupMetadata(true);
            }
            catch(Exception ex)
            {
				// rollback
                ShowPage();

                // propagate exception
                DisplayErrorMessage(ex);

				// On failure the page is shown again and the save is reported as not done.
				saved = false;
            }
            finally
            {
                cur.Dispose();
            }

			return saved;
        }

        private void connectionSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
			string newValue = connectionSelector.Text;
			// Picking the connection that is already stored does nothing, so the object list and
			// its selection are not reset.
			if (newValue == Connection)
				return;

			Connection = newValue;
			groupBox2.Enabled = true;

            // show tables
            FillTables();

			FireValidationChangedEvent();
        }

		private void NewConnection_Click(object sender, EventArgs e)
		{
			ConnectionManager cm = NewConnection(SforceSource.Consts.SforceConnection);
			// A null result means no connection was created, and the list is left as it was.
			if(cm != null)
			{
				FillConnections();
				connectionSelector.SelectByName(cm.Name);
			}
		}

		private void FillConnections()
		{
            connectionSelector.SetConnections(GetConnectionsWithStatus(SforceSource.Consts.SforceConnection));
        }

        private void FillTables()
        {
            cbObjects.Items.Clear();
            cbObjects.Text = string.Empty;
            cbObjects.Items.AddRange(GetTables(selectedObject()));
            // The object list is enabled only when it has items.
            cbObjects.Enabled = cbObjects.Items.Count > 0;

            UpdateChildWidth();
        }
        
        private void cbObjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            FireValidationChangedEvent();
        }

        private void ObjectOrStatementRadiosChanged(object sender, EventArgs e)
		{
            // Object mode enables the object list and filter box, Statement mode the statement
            // editor, and validation runs again.
            cbObjects.Enabled = edObjectQuery.Enabled = rbObject.Checked;
            edObject.Enabled = rbStatement.Checked;
            FireValidationChangedEvent();
        }

        private void ModeRadiosChanged(object sender, EventArgs e)
        {
            // The batch size box is editable only in Regular mode, which matches the designer
            // showing the batch size property only then.
            numPollingInterval.Enabled = rbNotifyMode.Checked;
        }
    }
}
