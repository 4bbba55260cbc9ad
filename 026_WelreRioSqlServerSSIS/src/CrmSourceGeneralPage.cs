/*
 * Implements the General page of the CRM source editor and supplies the data for its Preview page.
 * On first display LoadData fills the connection and entity lists and restores the saved input
 * mode, entity, FetchXML and batch size. UI handlers keep the enabled controls and the validation
 * state in step. SavePageState writes the values back as component properties and regenerates
 * output metadata when the query changed. That save sets m_reset, which LoadPreview reads to drop
 * its cached grid and fetch rows again through the component's query statement and the CRM
 * connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataWarehouse.Controls;
using WelreRio.Dynamics.Crm;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://www.vendor-site.example/ssis/dynamics-crm-source")]
    internal class CrmSourceGeneralPage : BaseDataFlowComponentPage
    {
		public CrmSourceGeneralPage()
        {
			InitializeComponent();

			SavePageState += new SavePageStateEventHandler(CrmSourceGeneralPage_SavePageState);

			btnBuilder.Image = Res.CrmSource.FindIcon.ToBitmap();

			// Display tooltip for the image button.
			m_tooltip = new ToolTip();
			m_tooltip.AutoPopDelay = 5000; // 5 seconds
			m_tooltip.InitialDelay = 1000; // 1 second
			m_tooltip.ReshowDelay = 500; // .5 second
			m_tooltip.ShowAlways = true;
			m_tooltip.SetToolTip(btnBuilder, Res.CrmSource.BuilderTT);
		}

        // Load preview data.
        public void LoadPreview(object sender, EventArgs e)
        {
            var lPage = sender as PreviewPage;
            if (lPage == null) return;

			// m_reset is set by SavePageState when the input type, entity or statement changed, so
			// the old columns no longer match the query.
			if (m_reset)
			{
				lPage.Grid.Rows.Clear();
				lPage.Grid.Columns.Clear();
			}

            // Existing columns mean the grid still holds a preview, so it is not fetched again.
            if (lPage.Grid.Columns.Count > 0) return;

            using (new WaitCursor())
            {
                try
                {
                    string statement = (string)InvokeComponentMethod("GetQueryStatement");

                    // Placeholders {0} and {1} in the component's statement are filled with 1 and
                    // an empty string.
                    var sql = string.Format(statement, 1, string.Empty);

                    var connection = (IConnection)GetConnection();
                    var attrs = connection.GetAttributes(sql);

					// Columns are ordered by FetchName, and columnIndex maps each FetchName to its
					// grid column so XML elements can be placed by name whatever their order in
					// the result.
					Array.Sort<IAttribute>(attrs, delegate(IAttribute a1, IAttribute a2) { return a1.FetchName.CompareTo(a2.FetchName); });

                    int count = attrs.Length;
                    var columnIndex = new Hashtable();
                    for (int i = 0; i < count; i++)
                    {
                        var a = attrs[i];
                        lPage.Grid.Columns.Add(string.Format("col{0}", i), a.FetchName);
                        columnIndex[a.FetchName] = i;
                    }

                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(connection.Fetch(sql));
                    
                    // Each child of the result's root element becomes one grid row, numbered from
                    // 1 in its header cell; elements with no matching column are skipped because a
                    // Hashtable returns null for a missing key.
                    XmlNodeList rowNodesList = doc.DocumentElement.ChildNodes;
                    int rowCount = rowNodesList.Count;
                    for (int r = 0; r < rowCount; r++)
                    {
                        var row = lPage.Grid.Rows[lPage.Grid.Rows.Add()];
                        row.HeaderCell.Value = string.Format("{0}", row.Index + 1);
                        foreach (XmlElement a in rowNodesList[r].ChildNodes)
                        {
                            var index = columnIndex[a.Name];

                            if (index != null)
                            {

                                row.Cells[(int)index].Value = a.InnerText;

                                foreach (XmlAttribute ai in a.Attributes)
                                {
                                    // An XML attribute fills its own column, found by passing the
                                    // element name plus the attribute name through
                                    // GetCorrectAttributeName; e.g. element ownerid with attribute
                                    // name passes owneridname, and the cell is set only if the
                                    // returned name is a column.
                                    var aName = WelreRio.Dynamics.Crm.Connection.GetCorrectAttributeName(a.Name + ai.Name);

                                    index = columnIndex[aName];
                                    if (index != null)
                                    {
                                        row.Cells[(int)index].Value = ai.Value;
                                    }
                                }

                            }

                        }
                    }

                }
                catch (Exception exc)
                {
                    // Any failure while building the query, fetching or parsing is shown to the
                    // user; rows added before the error stay in the grid.
                    DisplayErrorMessage(exc);
                }
            }
        }

        private CrmSource.InputTypes InputType
        {
            get { return (CrmSource.InputTypes)GetPropertyAsInt("InputType", (int)CrmSource.InputTypes.Entity); }
            set { SetProperty("InputType", value); }
        }

        private string Entity
        {
            get { return GetPropertyAsString("Entity"); }
            set { SetProperty("Entity", value); }
        }

        /// <summary>
        /// Statement is stored in the component property named FetchXML, the same one the designer
        /// shows or hides.
        /// </summary>
        private string Statement
        {
            get { return GetPropertyAsString("FetchXML"); }
            set { SetProperty("FetchXML", value); }
        }

        private int BatchSize
        {
            get { return GetPropertyAsInt("BatchSize", 200); }
            set { SetProperty("BatchSize", value); }
        }

        #region UI code

        /// <summary>
        /// The entity combo, the statement editor and the whole Input group start disabled and are
        /// enabled by LoadData and the connection and radio-button handlers; batch size is limited
        /// to 1 through 10000.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.comboConnection = new System.Windows.Forms.ComboBox();
            this.btnNewConnection = new System.Windows.Forms.Button();
            this.comboEntity = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.numBatchSize = new System.Windows.Forms.NumericUpDown();
            this.groupInput = new System.Windows.Forms.GroupBox();
            this.rbStatement = new System.Windows.Forms.RadioButton();
            this.textStatement = new WelreRio.SqlServer.SSIS.EditBox();
            this.rbEntity = new System.Windows.Forms.RadioButton();
            this.btnBuilder = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numBatchSize)).BeginInit();
            this.groupInput.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Connection:";
            // 
            // comboConnection
            // 
            this.comboConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboConnection.FormattingEnabled = true;
            this.comboConnection.Location = new System.Drawing.Point(70, 17);
            this.comboConnection.Name = "comboConnection";
            this.comboConnection.Size = new System.Drawing.Size(225, 21);
            this.comboConnection.TabIndex = 2;
            this.comboConnection.SelectedIndexChanged += new System.EventHandler(this.comboConnection_SelectedIndexChanged);
            // 
            // btnNewConnection
            // 
            this.btnNewConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNewConnection.AutoSize = true;
            this.btnNewConnection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnNewConnection.Location = new System.Drawing.Point(300, 15);
            this.btnNewConnection.Name = "btnNewConnection";
            this.btnNewConnection.Size = new System.Drawing.Size(60, 23);
            this.btnNewConnection.TabIndex = 3;
            this.btnNewConnection.Text = "New...";
            this.btnNewConnection.UseVisualStyleBackColor = true;
            this.btnNewConnection.Click += new System.EventHandler(this.btnNewConnection_Click);
            // 
            // comboEntity
            // 
            this.comboEntity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.comboEntity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboEntity.Enabled = false;
            this.comboEntity.FormattingEnabled = true;
            this.comboEntity.Location = new System.Drawing.Point(62, 19);
            this.comboEntity.Name = "comboEntity";
            this.comboEntity.Size = new System.Drawing.Size(298, 21);
            this.comboEntity.TabIndex = 13;
            this.comboEntity.SelectedIndexChanged += new System.EventHandler(this.comboEntity_SelectedIndexChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.comboConnection);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.btnNewConnection);
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(370, 45);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = " Source ";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(0, 54);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Batch size:";
            // 
            // numBatchSize
            // 
            this.numBatchSize.Location = new System.Drawing.Point(55, 52);
            this.numBatchSize.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numBatchSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numBatchSize.Name = "numBatchSize";
            this.numBatchSize.Size = new System.Drawing.Size(55, 21);
            this.numBatchSize.TabIndex = 5;
            this.numBatchSize.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // groupInput
            // 
            this.groupInput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupInput.Controls.Add(this.rbStatement);
            this.groupInput.Controls.Add(this.textStatement);
            this.groupInput.Controls.Add(this.comboEntity);
            this.groupInput.Controls.Add(this.rbEntity);
            this.groupInput.Enabled = false;
            this.groupInput.Location = new System.Drawing.Point(0, 77);
            this.groupInput.Name = "groupInput";
            this.groupInput.Size = new System.Drawing.Size(370, 326);
            this.groupInput.TabIndex = 10;
            this.groupInput.TabStop = false;
            this.groupInput.Text = " Input ";
            // 
            // rbStatement
            // 
            this.rbStatement.AutoSize = true;
            this.rbStatement.Location = new System.Drawing.Point(10, 45);
            this.rbStatement.Name = "rbStatement";
            this.rbStatement.Size = new System.Drawing.Size(79, 17);
            this.rbStatement.TabIndex = 12;
            this.rbStatement.TabStop = true;
            this.rbStatement.Text = "Statement:";
            this.rbStatement.UseVisualStyleBackColor = true;
            this.rbStatement.CheckedChanged += new System.EventHandler(this.InputType_CheckedChanged);
            // 
            // textStatement
            // 
            this.textStatement.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textStatement.Enabled = false;
            this.textStatement.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textStatement.Format = "xml";
            this.textStatement.Location = new System.Drawing.Point(9, 51);
            this.textStatement.MinimumSize = new System.Drawing.Size(300, 150);
            this.textStatement.Name = "textStatement";
            this.textStatement.ShowFormat = false;
            this.textStatement.Size = new System.Drawing.Size(351, 262);
            this.textStatement.TabIndex = 14;
            // 
            // rbEntity
            // 
            this.rbEntity.AutoSize = true;
            this.rbEntity.Location = new System.Drawing.Point(10, 20);
            this.rbEntity.Name = "rbEntity";
            this.rbEntity.Size = new System.Drawing.Size(57, 17);
            this.rbEntity.TabIndex = 11;
            this.rbEntity.TabStop = true;
            this.rbEntity.Text = "Entity:";
            this.rbEntity.UseVisualStyleBackColor = true;
            this.rbEntity.CheckedChanged += new System.EventHandler(this.InputType_CheckedChanged);
            // 
            // btnBuilder
            // 
            this.btnBuilder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBuilder.FlatAppearance.BorderSize = 0;
            this.btnBuilder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBuilder.Location = new System.Drawing.Point(3, 371);
            this.btnBuilder.Name = "btnBuilder";
            this.btnBuilder.Size = new System.Drawing.Size(26, 23);
            this.btnBuilder.TabIndex = 15;
            this.btnBuilder.UseVisualStyleBackColor = true;
            this.btnBuilder.Click += new System.EventHandler(this.btnBuilder_Click);
            // 
            // CrmSourceGeneralPage
            // 
            this.Controls.Add(this.btnBuilder);
            this.Controls.Add(this.groupInput);
            this.Controls.Add(this.numBatchSize);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.groupBox2);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(370, 400);
            this.Name = "CrmSourceGeneralPage";
            this.Size = new System.Drawing.Size(370, 405);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numBatchSize)).EndInit();
            this.groupInput.ResumeLayout(false);
            this.groupInput.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboConnection;
		private System.Windows.Forms.Button btnNewConnection;
		private System.Windows.Forms.ComboBox comboEntity;
		private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown numBatchSize;
		private System.Windows.Forms.GroupBox groupInput;
		private System.Windows.Forms.RadioButton rbStatement;
		private System.Windows.Forms.RadioButton rbEntity;
        private WelreRio.SqlServer.SSIS.EditBox textStatement;
		private System.Windows.Forms.Button btnBuilder;
        /// <summary>
        /// True after a save that changed the query, until LoadData runs again; tells LoadPreview
        /// to discard its grid.
        /// </summary>
        private bool m_reset;
        /// <summary>
        /// Created on the first builder click, reused afterwards and disposed in Dispose.
        /// </summary>
        private FetchBuildDlg m_buildDlg;
		private ToolTip m_tooltip;

        #endregion

        #region ComponentPage implementation

        protected override PageValidationStatus ValidatePageInternal(out string msg)
        {
			PageValidationStatus retStatus = PageValidationStatus.NoError;

			msg = string.Empty;
            // Checks run in order and only the first failure is reported; the entity and statement
            // checks apply only to the selected input mode.
            if (string.IsNullOrEmpty(comboConnection.Text))
            {
				msg = Res.Common.InvalidConnection;
				retStatus = PageValidationStatus.Failed;
			}
			else if (rbEntity.Checked && string.IsNullOrEmpty(comboEntity.Text))
			{
				msg = Res.CrmSource.EntityNotSpecified;
				retStatus = PageValidationStatus.Failed;
			}
			else if (rbStatement.Checked && string.IsNullOrEmpty(textStatement.Text))
			{
				msg = Res.CrmSource.FetchXmlNotSpecified;
				retStatus = PageValidationStatus.Failed;
			}
				
			return retStatus;
		}

        protected override void LoadData()
        {
			try
			{
				// Controls are filled only on the first load, detected by an empty connection
				// list; later loads keep the user's unsaved edits.
				if (comboConnection.Items.Count == 0)
				{
					_LoadConnections();
					// Selecting the saved connection raises SelectedIndexChanged, which returns at
					// once because the text equals Connection, so entities are loaded explicitly
					// below.
					comboConnection.SelectedItem = Connection;
					groupInput.Enabled = !string.IsNullOrEmpty(comboConnection.Text);
					_LoadEntities();
					// Checking a radio button fires InputType_CheckedChanged, which enables the
					// matching entity or statement control.
					switch (InputType)
					{
						case CrmSource.InputTypes.Entity:
							rbEntity.Checked = true;
							comboEntity.SelectedItem = Entity;
							break;
						case CrmSource.InputTypes.FetchXML:
							rbStatement.Checked = true;
							textStatement.Text = Statement;
							break;
					}
					// The control accepts only 1 to 10000, so a stored batch size outside that
					// range throws and lands in the catch below.
					numBatchSize.Value = BatchSize;
				}

				m_reset = false;
				FireValidationChangedEvent();
			}
			catch (Exception exc)
			{
				DisplayErrorMessage(exc);
			}
		}

        protected override bool DoHidePage()
        {
            Visible = false;
            return SavePage();
        }

        #endregion

		private bool CrmSourceGeneralPage_SavePageState(object sender, EventArgs args)
		{
			bool retVal = true;

			using (new WaitCursor())
			{
				try
				{
					Connection = comboConnection.Text;
					BatchSize = (int)numBatchSize.Value;

                    // Snapshot of the query identity before writing, e.g. Entity_account_ when
                    // Entity mode selects account and Statement is null, since string.Join writes
                    // null as empty.
                    var prevUniqueQuery = string.Join("_", new string[] { InputType.ToString(), Entity, Statement });

                    // Only the property of the selected mode is written; the other keeps its
                    // previous value and stays part of the comparison key.
                    if (rbEntity.Checked)
                    {
                        InputType = CrmSource.InputTypes.Entity;
                        Entity = comboEntity.Text;
                    }
                    else if (rbStatement.Checked)
                    {
                        InputType = CrmSource.InputTypes.FetchXML;
                        Statement = textStatement.Text;
                    }

                    var currentUniqueQuery = string.Join("_", new string[] { InputType.ToString(), Entity, Statement });
                    
					// A different key, e.g. Entity_contact_ after switching from account, sets
					// m_reset so both the preview and the output metadata are rebuilt.
					m_reset = (currentUniqueQuery != prevUniqueQuery);

					if (!string.IsNullOrEmpty(Connection))
					{
						// Metadata is regenerated only when a connection is set and either no
						// output columns exist yet or the query changed.
						if (GetOutput().OutputColumnCollection.Count == 0 || m_reset)
							SetupMetadata();
					}
				}
				catch (Exception exc)
				{
					DisplayErrorMessage(exc);
					retVal = false;
				}
			}

			return retVal;
		}

#region UI event handlers

		private void comboConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			string conn = comboConnection.Text;
			// Unchanged selections, including the one LoadData makes in code, do not reload
			// entities.
			if (conn == Connection) return;

			Connection = conn;
			groupInput.Enabled = true;
			_LoadEntities();
			FireValidationChangedEvent();
		}

		private void btnNewConnection_Click(object sender, EventArgs e)
		{
			ConnectionManager connManager = NewConnection("DYNAMICS-CRM");
			// A null result leaves the lists as they are; otherwise selecting the new connection
			// runs comboConnection_SelectedIndexChanged, which stores it and loads its entities.
			if (connManager != null)
			{
				_LoadConnections();
                comboConnection.SelectedItem = connManager.Name;
            }
		}

		private void _LoadConnections()
		{
			comboConnection.Items.Clear();
            comboConnection.Items.AddRange(GetConnections("DYNAMICS-CRM"));
		}

		private void _LoadEntities()
		{
			comboEntity.Items.Clear();
			// Text is cleared so a previously chosen entity does not survive a connection change;
			// the combo stays disabled when no entities come back.
			comboEntity.Text = string.Empty;
			ArrayList tables = GetTables();
			comboEntity.Items.AddRange((string[])tables.ToArray(typeof(string)));
			comboEntity.Enabled = comboEntity.Items.Count > 0;
		}

		private void comboEntity_SelectedIndexChanged(object sender, EventArgs e)
		{
            FireValidationChangedEvent();
        }

		private void btnBuilder_Click(object sender, EventArgs e)
		{
			try
			{
				var wc = new WaitCursor();

				// The dialog is bound to the connection current at its first opening and navigated
				// once; later clicks reuse it.
				if (m_buildDlg == null)
				{
					m_buildDlg = new FetchBuildDlg();
					m_buildDlg.Connection = (Connection)GetConnection();
					m_buildDlg.Navigate();
				}

				// The dialog is seeded from the saved FetchXML property, not the text box, and its
				// result goes only into the text box until the page is saved.
				m_buildDlg.Statement = Statement;
				if (m_buildDlg.ShowDialog(this) == DialogResult.OK)
				{
					textStatement.Text = m_buildDlg.Statement;
				}
				FireValidationChangedEvent();
			}
			catch (Exception exc)
			{
				UtilsUI.ShowException(exc);
			}
		}

		private void InputType_CheckedChanged(object sender, EventArgs e)
		{
			comboEntity.Enabled = rbEntity.Checked;
			// Both radio buttons share this handler, and the builder button follows the statement
			// mode.
			textStatement.Enabled = btnBuilder.Enabled = rbStatement.Checked;
			FireValidationChangedEvent();
		}

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (m_buildDlg != null)
            {
                m_buildDlg.Dispose();
                m_buildDlg = null;
            }
        }
#endregion
    }
}
