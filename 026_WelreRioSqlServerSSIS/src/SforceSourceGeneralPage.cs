/*
 * Holds the General page of the source component editor, which reads and writes the component's
 * custom properties (connection, mode, batch size, include-deleted, object or statement input).
 * LoadData fills the controls from those properties once. The SavePageState handler writes them
 * back and rebuilds output metadata when the input changes. The handler records that change in
 * m_reset, and LoadPreview, wired to the preview page, reads the flag to decide whether to discard
 * a grid it built earlier. The preview runs the component's own query statement against a live
 * connection and fills the grid from the returned records.
 */
using WelreRio.Sforce.Service;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://www.docs.example/ssis/salesforce-source")]
    internal class SforceSourceGeneralPage : BaseDataFlowComponentPage
    {
        private Label label1;
        private ComboBox comboConnection;
        private Button btnNewConnection;
        private ComboBox comboObject;
        private GroupBox groupBox2;
        private Label label3;
        private NumericUpDown numBatchSize;
        private GroupBox groupInput;
        private RadioButton rbStatement;
        private RadioButton rbObject;
        private EditBox textStatement;
        private TextBox textFilter;
        private Label label2;
        private RadioButton rbRegular;
        private RadioButton rbBulk;
        private GroupBox groupBox1;
        private CheckBox cbIncludeDeleted;

        /// <summary>
        /// Set by the save handler when the input type, object or statement changed, and cleared by
        /// LoadData. When it is true, LoadPreview throws away the rows and columns it built before.
        /// </summary>
        private bool m_reset;

        public SforceSourceGeneralPage() : base()
        {
            InitializeComponent();

            // Saving the page runs this handler, which copies control values into the component
            // properties.
            SavePageState += new SavePageStateEventHandler(SforceSourceGeneralPage_SavePageState);
        }

        public void LoadPreview(object sender, EventArgs e)
        {
            PreviewPage page = sender as PreviewPage;
            if (page == null)
                return;

            // A grid that already has columns is reused as it is, so the service is queried only
            // when the grid is empty or the input has changed.
            if (m_reset)
            {
                page.Grid.Rows.Clear();
                page.Grid.Columns.Clear();
            }

            if (page.Grid.Columns.Count > 0)
                return;

            using (WaitCursor wait = new WaitCursor())
            {
                try
                {
                    ISforceConnection sforceConnection = (ISforceConnection)GetConnection();
                    SforceService sforceService = (SforceService)sforceConnection.Connect();
                    // The preview asks for batches of 100 records, whatever the component's
                    // BatchSize property holds.
                    sforceService.QueryOptionsValue = new QueryOptions { batchSize = 100, batchSizeSpecified = true };

                    String queryStatement = (String)InvokeComponentMethod("GetQueryStatement");

                    // With IncludeDeleted set, queryAll is used instead of query.
                    QueryResult queryResult = IncludeDeleted ? sforceService.queryAll(queryStatement) : sforceService.query(queryStatement);

                    // When there are no records the grid keeps no columns, so the next preview
                    // queries the service again.
                    if (queryResult.records == null || queryResult.records.Length == 0) return;

                    // The returned list is flat and alternates a column path with its Field. For
                    // example, ["Name", f0, "Owner.Name", f1] is read as the pairs at i = 0 and i
                    // = 2.
                    ArrayList values = (ArrayList)InvokeComponentMethod("GetQueryResultFields", new object[] { queryResult });

                    ArrayList columns = new ArrayList();
                    Hashtable youmap = new Hashtable();

                    int columnsCount = values.Count;
                    for (int i = 0; i < columnsCount; i += 2)
                    {
                        string column = (string)values[i];
                        Field metadata = (Field)values[i + 1];
                        // Query the queryResult.records[0].Any to figure out whether a column is not returned - this is an optimization
                        string[] columnArr = column.Split('.');

                        // Columns whose soap type is location or address get no grid column and no
                        // mapping entry.
                        if (
                            metadata.soapType != soapType.tns___location &&
                            metadata.soapType != soapType.tns___address 
                            )
                        {
                            // The grid column is named after i, the index into the flat list, so
                            // its names run col0, col2, and so on.
                            page.Grid.Columns.Add(String.Format("col{0}", i), column);
                            columns.Add(column);
                            // Maps the grid column's position to the index of the element in the
                            // first record's Any whose local name matches the first path segment,
                            // ignoring case, or to -1 when there is none. For "Owner.Name" with
                            // Any = [Id, Owner], the map gets 1. That position is then applied to
                            // every row.
                            youmap[columns.Count - 1] =
                                Array.FindIndex(queryResult.records[0].Any, (item) => columnArr[0].Equals(item.LocalName, StringComparison.OrdinalIgnoreCase));
                        }
                    }

                    columnsCount = columns.Count;

                    int rowsCount = queryResult.records.Length;

                    for (int i = 0; i < rowsCount; ++i)
                    {
                        // Rows.Add returns the new row's index, and the header shows it 1-based.
                        DataGridViewRow row = page.Grid.Rows[page.Grid.Rows.Add()];
                        row.HeaderCell.Value = String.Format("{0}", row.Index + 1);

                        sObject rec = queryResult.records[i];

                        for (int j = 0; j < columnsCount; ++j)
                        {
                            string column = (string)columns[j];
                            int youIndex = (int)youmap[j];

                            // A column with no matching element keeps an empty cell.
                            if (youIndex != -1)
                            {

                                string v = SforceSource.GetFieldValue(rec.Any[youIndex], column.Split('.'));

                                row.Cells[j].Value = v;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    DisplayErrorMessage(ex);
                }
            }
        }

        /// <summary>
        /// Each property below reads or writes a named custom property of the component. InputType
        /// defaults to Object when unset.
        /// </summary>
        SforceSource.InputTypes InputType
        {
            get { return (SforceSource.InputTypes)GetPropertyAsInt("InputType", (int)SforceSource.InputTypes.Object); }
            set { SetProperty("InputType", value); }
        }

        String Object
        {
            get { return GetPropertyAsString("Object"); }
            set { SetProperty("Object", value); }
        }

        String Statement
        {
            get { return GetPropertyAsString("Statement"); }
            set { SetProperty("Statement", value); }
        }

        int BatchSize
        {
            // Defaults to 200 when the property is unset.
            get { return GetPropertyAsInt("BatchSize", 200); }
            set { SetProperty("BatchSize", value); }
        }

        bool IncludeDeleted
        {
            get { return GetPropertyAsBool("IncludeDeleted", false); }
            set { SetProperty("IncludeDeleted", value); }
        }

        /// <summary>
        /// Stored under the property name "ObjectFilter".
        /// </summary>
        String Filter
        {
            get { return GetPropertyAsString("ObjectFilter"); }
            set { SetProperty("ObjectFilter", value); }
        }

        SforceSource.ModeTypes Mode
        {
            // Defaults to Query when the property is unset.
            get { return (SforceSource.ModeTypes)GetPropertyAsInt("Mode", (int)SforceSource.ModeTypes.Query); }
            set { SetProperty("Mode", value); }
        }

        /// <summary>
        /// Lays out the controls. The input group, object list, filter and statement box all start
        /// disabled, and the batch size is limited to 1 through 10000.
        /// </summary>
        void InitializeComponent()
        {
            label1 = new Label();
            comboConnection = new ComboBox();
            btnNewConnection = new Button();
            comboObject = new ComboBox();
            groupBox2 = new GroupBox();
            label3 = new Label();
            numBatchSize = new NumericUpDown();
            groupInput = new GroupBox();
            textFilter = new TextBox();
            rbStatement = new RadioButton();
            textStatement = new EditBox();
            rbObject = new RadioButton();
            label2 = new Label();
            rbRegular = new RadioButton();
            rbBulk = new RadioButton();
            groupBox1 = new GroupBox();
            cbIncludeDeleted = new CheckBox();

            groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numBatchSize)).BeginInit();
            groupInput.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(6, 20);
            label1.Name = "label1";
            label1.Size = new Size(65, 13);
            label1.TabIndex = 1;
            label1.Text = "Connection:";
            // 
            // comboConnection
            // 
            comboConnection.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            comboConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            comboConnection.FormattingEnabled = true;
            comboConnection.Location = new Point(70, 17);
            comboConnection.Name = "comboConnection";
            comboConnection.Size = new Size(225, 21);
            comboConnection.TabIndex = 2;
            comboConnection.SelectedIndexChanged += new EventHandler(comboConnection_SelectedIndexChanged);
            // 
            // btnNewConnection
            // 
            btnNewConnection.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            btnNewConnection.AutoSize = true;
            btnNewConnection.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnNewConnection.Location = new Point(300, 15);
            btnNewConnection.Name = "btnNewConnection";
            btnNewConnection.Size = new Size(60, 23);
            btnNewConnection.TabIndex = 3;
            btnNewConnection.Text = "New...";
            btnNewConnection.UseVisualStyleBackColor = true;
            btnNewConnection.Click += new EventHandler(btnNewConnection_Click);
            // 
            // comboObject
            // 
            comboObject.DropDownStyle = ComboBoxStyle.DropDownList;
            comboObject.Enabled = false;
            comboObject.FormattingEnabled = true;
            comboObject.Location = new Point(62, 19);
            comboObject.Name = "comboObject";
            comboObject.Size = new Size(145, 21);
            comboObject.TabIndex = 13;
            comboObject.SelectedIndexChanged += new EventHandler(comboObject_SelectedIndexChanged);
            // 
            // groupBox2
            // 
            groupBox2.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            groupBox2.Controls.Add(comboConnection);
            groupBox2.Controls.Add(label1);
            groupBox2.Controls.Add(btnNewConnection);
            groupBox2.Location = new Point(0, 0);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(370, 45);
            groupBox2.TabIndex = 0;
            groupBox2.TabStop = false;
            groupBox2.Text = " Source ";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(177, 59);
            label3.Name = "label3";
            label3.Size = new Size(59, 13);
            label3.TabIndex = 7;
            label3.Text = "Batch size:";
            // 
            // numBatchSize
            // 
            numBatchSize.Location = new Point(225, 57);
            numBatchSize.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            numBatchSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            numBatchSize.Name = "numBatchSize";
            numBatchSize.Size = new Size(55, 21);
            numBatchSize.TabIndex = 8;
            numBatchSize.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // groupInput
            // 
            groupInput.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            groupInput.Controls.Add(textFilter);
            groupInput.Controls.Add(rbStatement);
            groupInput.Controls.Add(textStatement);
            groupInput.Controls.Add(comboObject);
            groupInput.Controls.Add(rbObject);
            groupInput.Controls.Add(label2);
            groupInput.Enabled = false;
            groupInput.Location = new Point(0, 106);
            groupInput.Name = "groupInput";
            groupInput.Size = new Size(370, 297);
            groupInput.TabIndex = 10;
            groupInput.TabStop = false;
            groupInput.Text = " Input ";
            // 
            // textFilter
            // 
            textFilter.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            textFilter.Enabled = false;
            textFilter.Location = new Point(235, 20);
            textFilter.Name = "textFilter";
            textFilter.Size = new Size(125, 21);
            textFilter.TabIndex = 15;
            // 
            // rbStatement
            // 
            rbStatement.AutoSize = true;
            rbStatement.Location = new Point(10, 45);
            rbStatement.Name = "rbStatement";
            rbStatement.Size = new Size(79, 17);
            rbStatement.TabIndex = 16;
            rbStatement.TabStop = true;
            rbStatement.Text = "Statement:";
            rbStatement.UseVisualStyleBackColor = true;
            rbStatement.CheckedChanged += new EventHandler(InputType_CheckedChanged);
            // 
            // textStatement
            // 
            textStatement.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            textStatement.Enabled = false;
            textStatement.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            textStatement.Format = "plain";
            textStatement.Location = new Point(9, 51);
            textStatement.MinimumSize = new Size(300, 150);
            textStatement.Name = "textStatement";
            textStatement.ShowFormat = false;
            textStatement.Size = new Size(351, 233);
            textStatement.TabIndex = 17;
            // 
            // rbObject
            // 
            rbObject.AutoSize = true;
            rbObject.Location = new Point(10, 20);
            rbObject.Name = "rbObject";
            rbObject.Size = new Size(61, 17);
            rbObject.TabIndex = 11;
            rbObject.TabStop = true;
            rbObject.Text = "Object:";
            rbObject.UseVisualStyleBackColor = true;
            rbObject.CheckedChanged += new EventHandler(InputType_CheckedChanged);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(210, 22);
            label2.Name = "label2";
            label2.Size = new Size(35, 13);
            label2.TabIndex = 14;
            label2.Text = "Filter:";
            // 
            // rbRegular
            // 
            rbRegular.AutoSize = true;
            rbRegular.Location = new Point(24, 18);
            rbRegular.Name = "rbRegular";
            rbRegular.Size = new Size(62, 17);
            rbRegular.TabIndex = 5;
            rbRegular.TabStop = true;
            rbRegular.Text = "Regular";
            rbRegular.UseVisualStyleBackColor = true;
            rbRegular.CheckedChanged += new EventHandler(rbMode_CheckedChanged);
            // 
            // rbBulk
            // 
            rbBulk.AutoSize = true;
            rbBulk.Location = new Point(100, 18);
            rbBulk.Name = "rbBulk";
            rbBulk.Size = new Size(44, 17);
            rbBulk.TabIndex = 6;
            rbBulk.TabStop = true;
            rbBulk.Text = "Bulk";
            rbBulk.UseVisualStyleBackColor = true;
            rbBulk.CheckedChanged += new EventHandler(rbMode_CheckedChanged);
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(rbRegular);
            groupBox1.Controls.Add(rbBulk);
            groupBox1.Location = new Point(0, 51);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(165, 45);
            groupBox1.TabIndex = 4;
            groupBox1.TabStop = false;
            groupBox1.Text = " Mode ";
            // 
            // cbIncludeDeleted
            // 
            cbIncludeDeleted.AutoSize = true;
            cbIncludeDeleted.Location = new Point(180, 83);
            cbIncludeDeleted.Name = "cbIncludeDeleted";
            cbIncludeDeleted.Size = new Size(101, 17);
            cbIncludeDeleted.TabIndex = 9;
            cbIncludeDeleted.Text = "Include Deleted";
            cbIncludeDeleted.UseVisualStyleBackColor = true;
            // 
            // SforceSourceGeneralPage
            // 
            Controls.Add(cbIncludeDeleted);
            Controls.Add(groupBox1);
            Controls.Add(groupInput);
            Controls.Add(numBatchSize);
            Controls.Add(label3);
            Controls.Add(groupBox2);
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            MinimumSize = new Size(370, 400);
            Name = "SforceSourceGeneralPage";
            Size = new Size(370, 405);
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(numBatchSize)).EndInit();
            groupInput.ResumeLayout(false);
            groupInput.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        /// <summary>
        /// Checks run in order and only the first failure is reported: first a missing connection,
        /// then a missing object in object mode, then an empty statement in statement mode.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out String msg)
        {
            PageValidationStatus status = PageValidationStatus.ValidationSuccessful;
            msg = String.Empty;

            if (String.IsNullOrEmpty(comboConnection.Text))
            {
                msg = Res.Common.InvalidConnection;
                status = PageValidationStatus.ValidationFailed;
            }
            else if (rbObject.Checked && String.IsNullOrEmpty(comboObject.Text))
            {
                msg = Res.SforceSource.ObjectNotSpecified;
                status = PageValidationStatus.ValidationFailed;
            }
            else if (rbStatement.Checked && String.IsNullOrEmpty(textStatement.Text))
            {
                msg = Res.SforceSource.StatementNotSpecified;
                status = PageValidationStatus.ValidationFailed;
            }

            return status;
        }

        protected override void LoadData()
        {
            try
            {
                // The controls are filled only while the connection list is empty, that is on the
                // first load. Later loads only clear m_reset and revalidate.
                if (comboConnection.Items.Count == 0)
                {
                    _LoadConnections();
                    // Selecting the stored connection raises SelectedIndexChanged, but that
                    // handler returns early because the text already equals Connection.
                    comboConnection.SelectedItem = Connection;

                    groupInput.Enabled = !String.IsNullOrEmpty(comboConnection.Text);

                    switch (Mode)
                    {
                        case SforceSource.ModeTypes.Query: rbRegular.Checked = true; break;
                        case SforceSource.ModeTypes.Bulk: rbBulk.Checked = true; break;
                    }

                    numBatchSize.Value = BatchSize;
                    cbIncludeDeleted.Checked = IncludeDeleted;

                    // The objects must be listed before the stored Object can be selected in the
                    // combo.
                    _LoadObjects();

                    switch (InputType)
                    {
                        case SforceSource.InputTypes.Object:
                            rbObject.Checked = true;
                            comboObject.SelectedItem = Object;
                            textFilter.Text = Filter;
                            break;
                        case SforceSource.InputTypes.Statement:
                            rbStatement.Checked = true;
                            textStatement.Text = Statement;
                            break;
                    }
                }

                m_reset = false;

                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        protected override bool DoHidePage()
        {
            // The page is hidden first, and SavePage's result is returned.
            Visible = false;

            return SavePage();
        }

        private bool SforceSourceGeneralPage_SavePageState(Object sender, EventArgs args)
        {
            bool status = true;

            using (WaitCursor wait = new WaitCursor())
            {
                try
                {
                    Connection = comboConnection.Text;

                    if (rbRegular.Checked)
                        Mode = SforceSource.ModeTypes.Query;
                    else if (rbBulk.Checked)
                        Mode = SforceSource.ModeTypes.Bulk;

                    BatchSize = (int)numBatchSize.Value;
                    IncludeDeleted = cbIncludeDeleted.Checked;

                    // Joins the input type, object and statement into one key, for example
                    // "Object_Account_". Switching to a statement gives a different key such as
                    // "Statement_Account_SELECT Id FROM Lead", which sets m_reset. The filter is
                    // not part of the key, so changing only the filter does not set m_reset.
                    string oldInput = string.Join("_", InputType.ToString(), Object, Statement);
                    if (rbObject.Checked)
                    {
                        InputType = SforceSource.InputTypes.Object;
                        Object = comboObject.Text;
                        Filter = textFilter.Text;
                    }
                    else if (rbStatement.Checked)
                    {
                        InputType = SforceSource.InputTypes.Statement;
                        Statement = textStatement.Text;
                    }
                    string newInput = string.Join("_", InputType.ToString(), Object, Statement);

                    m_reset = newInput != oldInput;

                    // Metadata is rebuilt when the output has no columns yet or when the input
                    // changed.
                    if (GetOutput().OutputColumnCollection.Count == 0 || m_reset)
                        SetupMetadata();
                }
                catch (Exception ex)
                {
                    // On failure the error is shown and false is returned, which SavePage
                    // receives.
                    DisplayErrorMessage(ex);
                    status = false;
                }
            }

            return status;
        }

        private void comboConnection_SelectedIndexChanged(Object sender, EventArgs e)
        {
            string newConnection = comboConnection.Text;

            // Reselecting the current connection does nothing, so the object list and the user's
            // choice are left alone.
            if (newConnection == Connection)
                return;

            Connection = newConnection;

            groupInput.Enabled = true;

            // Reloading the objects for the new connection clears the object selection.
            _LoadObjects();

            FireValidationChangedEvent();
        }

        private void btnNewConnection_Click(object sender, EventArgs e)
        {
            ConnectionManager cm = NewConnection("SFORCE");

            // When a manager is returned, the connection list is rebuilt and the new manager is
            // selected by name, which runs the SelectedIndexChanged handler.
            if (cm != null)
            {
                _LoadConnections();
                comboConnection.SelectedItem = cm.Name;
            }
        }

        private void _LoadConnections()
        {
            comboConnection.Items.Clear();
            comboConnection.Items.AddRange(GetConnections("SFORCE"));
        }

        private void _LoadObjects()
        {
            comboObject.Items.Clear();
            comboObject.Text = String.Empty;

            ArrayList tables = GetTables();

            comboObject.Items.AddRange((string[])tables.ToArray(typeof(String)));
            // The object combo is enabled only when at least one object was returned. This
            // overrides the state set by InputType_CheckedChanged until the radio buttons change
            // again.
            comboObject.Enabled = comboObject.Items.Count > 0;
        }

        private void comboObject_SelectedIndexChanged(object sender, EventArgs e)
        {
            FireValidationChangedEvent();
        }

        private void InputType_CheckedChanged(object sender, EventArgs e)
        {
            // The object combo and filter are editable only for object input, and the statement
            // box only for statement input.
            comboObject.Enabled = textFilter.Enabled = rbObject.Checked;
            textStatement.Enabled = rbStatement.Checked;

            FireValidationChangedEvent();
        }

        private void rbMode_CheckedChanged(object sender, EventArgs e)
        {
            var isRegular = rbRegular.Checked;

            // Bulk mode forces object input and disables the batch size.
            if (!isRegular)
                rbObject.Checked = true;

            numBatchSize.Enabled = isRegular;
        }
    }
}
