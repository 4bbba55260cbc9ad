/*
 * Designer page for a CRM source component. It lets the user pick a connection manager, a page
 * size, and either an entity or a FetchXML statement, and it stores these choices in component
 * properties. LoadData fills the controls from those properties the first time the page is shown.
 * OnSavePage, attached to SavePageState, writes them back and rebuilds the output metadata when a
 * connection is set and either the source changed or there are no output columns yet. The dirty
 * flag set while saving is read later by LoadPreview, which the preview tab calls to fill its grid
 * with fetched rows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;

using System.Xml;
using WelreRio.Dynamics.Crm;

namespace WelreRio.SqlServer.SSIS
{
	[Microsoft.SqlServer.Dts.Design.HelpContext("http://www.vendor.example/ssis/dynamics-crm-source")]
	sealed class CrmSourceGeneralPage : BaseDataFlowComponentPage
	{
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox connectionCB;
		private System.Windows.Forms.Button refreshConnectionBtn;
		private System.Windows.Forms.ComboBox entityCB;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown pgsizeNum;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton fetchRB;
		private System.Windows.Forms.RadioButton entityRB;
		private EditBox fetchTB;
		private System.Windows.Forms.Button findFetchBtn;

		/// <summary>
		/// OnSavePage sets this when the input type, entity or statement changed, and LoadData
		/// clears it. While it is true, LoadPreview resets the preview grid before loading.
		/// </summary>
		private bool dirty = false;
		/// <summary>
		/// findFetchBtn_Click builds this the first time it is needed and reuses it on later
		/// clicks. A connection change disposes it, and so does Dispose.
		/// </summary>
		private FetchBuildDlg fetchDlg;
		private ToolTip toolTip1;
		
		#region [Construction & Destruction]

		public CrmSourceGeneralPage() :  base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Add a handler to the SavePageState event.
			// It's called to save changes made by the user to the 
			// form page before the designer is shut down.
			this.SavePageState += new SavePageStateEventHandler(this.OnSavePage);

			findFetchBtn.Image = Res.CrmSource.FindIcon.ToBitmap();
			// 
			// toolTip1
			// 
			this.toolTip1 = new System.Windows.Forms.ToolTip();
			this.toolTip1.AutoPopDelay = 5000;
			this.toolTip1.InitialDelay = 1000;
			this.toolTip1.ReshowDelay = 500;
			this.toolTip1.ShowAlways = true;
			this.toolTip1.SetToolTip(findFetchBtn, Res.CrmSource.BuilderTT);
		}		

		#endregion

		/// <summary>
		/// The preview page calls this to load sample data. The columns come from the attributes
		/// the connection reports for a statement obtained from the component, sorted by FetchName,
		/// so column i is the i-th attribute in that order.
		/// </summary>
		public void LoadPreview(object sender, EventArgs e)
		{
			PreviewPage previewPage = sender as PreviewPage;
			if (previewPage == null) return;

			// A saved change makes the old preview stale, so it is cleared before the initialized
			// check below.
			if (dirty) previewPage.Reset();

			if (previewPage.IsInitialized) return;

			using (WaitCursor cursor = new WaitCursor())
			{
				try
				{
					string fetchXml = string.Format((string)InvokeComponentMethod(IM.S.A.a<I>("65692391476772810602513144832950830355962410161367910634309391"), null), 1, string.Empty);

					IConnection crmConnection = (IConnection)GetConnection();

					IAttribute[] attributes = crmConnection.GetAttributes(fetchXml);

					Array.Sort(attributes, delegate(IAttribute left, IAttribute right) { return left.FetchName.CompareTo(right.FetchName); });

					int attributesCount = attributes.Length;

					// Maps each attribute's FetchName to its grid column index. Looking up an
					// unknown name yields null, and the loops below skip it. If two attributes
					// share a name, the later index wins.
					Hashtable attributeIndexer = new Hashtable();

					for (int i = 0; i < attributesCount; i++)
					{
						IAttribute attribute = attributes[i];
						previewPage.AddColumn(string.Format(IM.S.A.a<I>("65692391476772810602513144832950840461527699358922140475747411"), i), attribute.FetchName);
						attributeIndexer[attribute.FetchName] = i;
					}

					XmlDocument doc = Utils.LoadXmlDocSafe(crmConnection.Fetch(fetchXml));

					XmlNodeList nodes = doc.DocumentElement.ChildNodes;
					int nodesCount = nodes.Count;

					// Each child of the result's root element becomes one grid row. Within that
					// row, each element whose name matches a column puts its text into that cell.
					for (int j = 0; j < nodesCount; j++)
					{
						DataGridViewRow row = previewPage.AddRow();

						XmlNodeList child = nodes[j].ChildNodes;
						foreach (XmlElement node in child)
						{
							object columnIndex = attributeIndexer[node.Name];
							if (columnIndex == null) continue;

							row.Cells[(int)columnIndex].Value = node.InnerText;

							IEnumerator enumerator = node.Attributes.GetEnumerator();
							while (enumerator.MoveNext())
							{
								XmlAttribute arrt = (XmlAttribute)enumerator.Current;

								// Each XML attribute on the element can fill another column, whose
								// name is derived from the element name joined with the attribute
								// name. Attributes with no matching column are skipped.
								string columnName = WelreRio.Dynamics.Crm.Connection.GetCorrectAttributeName(node.Name + arrt.Name);

								columnIndex = attributeIndexer[columnName];
								if (columnIndex == null) continue;

								row.Cells[(int)columnIndex].Value = arrt.Value;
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
					// This runs on both success and failure, so the preview page leaves its
					// loading state even when fetching threw.
					previewPage.ProcessLoadedData(true);
				}
			}
		}
		
		
		CrmSource.InputTypes InputType
		{
			// Stored as an int property. A missing value reads as 0, which is then cast to the
			// input type enum.
			get { return (CrmSource.InputTypes)GetPropertyAsInt(IM.S.A.a<I>("65692391476772810602513144832950461751526919190919179151759665"), 0); }
			set { SetProperty(IM.S.A.a<I>("65692391476772810602513144832950461751526919190919179151759665"), value); }
		}
		string EntityName
		{
			get { return GetPropertyAsString(IM.S.A.a<I>("65692391476772810602513144832950217619420630030302546841742310")); }
			set { SetProperty(IM.S.A.a<I>("65692391476772810602513144832950217619420630030302546841742310"), value); }
		}
		string Fetch
		{
			get { return GetPropertyAsString(IM.S.A.a<I>("656923914767728106025131448329509899030131480039147925110000152")); }
			set { SetProperty(IM.S.A.a<I>("656923914767728106025131448329509899030131480039147925110000152"), value); }
		}
		int FetchPageSize
		{
			// Reads as 200 when the property is unset.
			get { return GetPropertyAsInt(IM.S.A.a<I>("omgTU4QgnHWbxzWcWniyWlEsARi1DX2g4yxIoq"), 200); }
			set { SetProperty(IM.S.A.a<I>("omgTU4QgnHWbxzWcWniyWlEsARi1DX2g4yxIoq"), value); }
		}

		//#################################################################
		//#################################################################
		//#################################################################

		#region [Component Designer generated code]
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label3 = new System.Windows.Forms.Label();
			this.connectionCB = new System.Windows.Forms.ComboBox();
			this.refreshConnectionBtn = new System.Windows.Forms.Button();
			this.entityCB = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.pgsizeNum = new System.Windows.Forms.NumericUpDown();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.fetchRB = new System.Windows.Forms.RadioButton();
			this.fetchTB = new WelreRio.SqlServer.SSIS.EditBox();
			this.entityRB = new System.Windows.Forms.RadioButton();
			this.findFetchBtn = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pgsizeNum)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 20);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(65, 13);
			this.label3.TabIndex = 1;
			this.label3.Text = "Connection:";
			// 
			// connectionCB
			// 
			this.connectionCB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.connectionCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.connectionCB.FormattingEnabled = true;
			this.connectionCB.Location = new System.Drawing.Point(70, 17);
			this.connectionCB.Name = "connectionCB";
			this.connectionCB.Size = new System.Drawing.Size(225, 21);
			this.connectionCB.TabIndex = 2;
			this.connectionCB.SelectedIndexChanged += new System.EventHandler(this.connectionCB_SelectedIndexChanged);
			// 
			// refreshConnectionBtn
			// 
			this.refreshConnectionBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.refreshConnectionBtn.AutoSize = true;
			this.refreshConnectionBtn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.refreshConnectionBtn.Location = new System.Drawing.Point(300, 15);
			this.refreshConnectionBtn.Name = "refreshConnectionBtn";
			this.refreshConnectionBtn.Size = new System.Drawing.Size(60, 23);
			this.refreshConnectionBtn.TabIndex = 3;
			this.refreshConnectionBtn.Text = "...";
			this.refreshConnectionBtn.UseVisualStyleBackColor = true;
			this.refreshConnectionBtn.Click += new System.EventHandler(this.refreshConnectionBtn_Click);
			// 
			// entityCB
			// 
			this.entityCB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.entityCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.entityCB.Enabled = false;
			this.entityCB.FormattingEnabled = true;
			this.entityCB.Location = new System.Drawing.Point(62, 19);
			this.entityCB.Name = "entityCB";
			this.entityCB.Size = new System.Drawing.Size(298, 21);
			this.entityCB.TabIndex = 13;
			this.entityCB.SelectedIndexChanged += new System.EventHandler(this.entityCB_SelectedIndexChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.connectionCB);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.refreshConnectionBtn);
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(370, 45);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Connection Manager";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(0, 54);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(59, 13);
			this.label4.TabIndex = 4;
			this.label4.Text = "Page size:";
			// 
			// pgsizeNum
			// 
			this.pgsizeNum.Location = new System.Drawing.Point(55, 52);
			this.pgsizeNum.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.pgsizeNum.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.pgsizeNum.Name = "pgsizeNum";
			this.pgsizeNum.Size = new System.Drawing.Size(55, 21);
			this.pgsizeNum.TabIndex = 5;
			this.pgsizeNum.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.fetchRB);
			this.groupBox2.Controls.Add(this.fetchTB);
			this.groupBox2.Controls.Add(this.entityCB);
			this.groupBox2.Controls.Add(this.entityRB);
			this.groupBox2.Enabled = false;
			this.groupBox2.Location = new System.Drawing.Point(0, 77);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(370, 326);
			this.groupBox2.TabIndex = 10;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Data";
			// 
			// fetchRB
			// 
			this.fetchRB.AutoSize = true;
			this.fetchRB.Location = new System.Drawing.Point(10, 45);
			this.fetchRB.Name = "fetchRB";
			this.fetchRB.Size = new System.Drawing.Size(79, 17);
			this.fetchRB.TabIndex = 12;
			this.fetchRB.TabStop = true;
			this.fetchRB.Text = "FetchXML:";
			this.fetchRB.UseVisualStyleBackColor = true;
			this.fetchRB.CheckedChanged += new System.EventHandler(this.fetch_CheckedChanged);
			// 
			// fetchTB
			// 
			this.fetchTB.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.fetchTB.Enabled = false;
			this.fetchTB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.fetchTB.Format = "XML";
			this.fetchTB.Location = new System.Drawing.Point(9, 62);
			this.fetchTB.MinimumSize = new System.Drawing.Size(300, 150);
			this.fetchTB.Name = "fetchTB";
			this.fetchTB.ShowFormat = false;
			this.fetchTB.Size = new System.Drawing.Size(351, 251);
			this.fetchTB.TabIndex = 14;
			// 
			// entityRB
			// 
			this.entityRB.AutoSize = true;
			this.entityRB.Location = new System.Drawing.Point(10, 20);
			this.entityRB.Name = "entityRB";
			this.entityRB.Size = new System.Drawing.Size(57, 17);
			this.entityRB.TabIndex = 11;
			this.entityRB.TabStop = true;
			this.entityRB.Text = "Entity:";
			this.entityRB.UseVisualStyleBackColor = true;
			this.entityRB.CheckedChanged += new System.EventHandler(this.fetch_CheckedChanged);
			// 
			// findFetchBtn
			// 
			this.findFetchBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.findFetchBtn.FlatAppearance.BorderSize = 0;
			this.findFetchBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.findFetchBtn.Location = new System.Drawing.Point(3, 371);
			this.findFetchBtn.Name = "findFetchBtn";
			this.findFetchBtn.Size = new System.Drawing.Size(26, 23);
			this.findFetchBtn.TabIndex = 15;
			this.findFetchBtn.UseVisualStyleBackColor = true;
			this.findFetchBtn.Click += new System.EventHandler(this.findFetchBtn_Click);
			// 
			// CrmSourceGeneralPage
			// 
			this.Controls.Add(this.findFetchBtn);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.pgsizeNum);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.groupBox1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "CrmSourceGeneralPage";
			this.Size = new System.Drawing.Size(375, 405);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pgsizeNum)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			// The cached builder dialog belongs to this page, so it is released here along with
			// the page.
			if (fetchDlg != null)
			{
				fetchDlg.Dispose();
				fetchDlg = null;
			}
    }

		/// <summary>
		/// The checks run in order and the first failure wins: the connection first, then the
		/// entity if the entity option is chosen, then the statement if the FetchXML option is
		/// chosen. If neither option is checked, only the connection is required.
		/// </summary>
		protected override PageValidationStatus ValidatePageInternal(out string errorMessage)
		{
			PageValidationStatus pageValidationStatus = PageValidationStatus.OK;
			errorMessage = string.Empty;

			if (string.IsNullOrEmpty(connectionCB.Text))
			{
				errorMessage = WelreRio.SqlServer.SSIS.Res.Common.InvalidConnection;
				pageValidationStatus = PageValidationStatus.Error;
			}
			else if (entityRB.Checked && string.IsNullOrEmpty(entityCB.Text))
			{
				errorMessage = WelreRio.SqlServer.SSIS.Res.CrmSource.EntityNotSpecified;
				pageValidationStatus = PageValidationStatus.Error;
			}
			else if (fetchRB.Checked && string.IsNullOrEmpty(fetchTB.Text))
			{
				errorMessage = WelreRio.SqlServer.SSIS.Res.CrmSource.FetchXmlNotSpecified;
				pageValidationStatus = PageValidationStatus.Error;
			}

			return pageValidationStatus;
		}

		//overrides
		protected override void LoadData()
		{
			// The controls are filled only while the editor form is visible.
			if (!ParentForm.Visible)
				return;

			try
			{
				// An empty connection list marks the first load. Later loads skip this block so
				// they don't overwrite the user's edits.
				if (connectionCB.Items.Count == 0)
				{
					RefreshConnections();

					// Setting SelectedItem raises connectionCB_SelectedIndexChanged. That handler
					// returns early because the text equals the stored Connection, so the entity
					// list is filled by the call below instead.
					connectionCB.SelectedItem = Connection;
					groupBox2.Enabled = !string.IsNullOrEmpty(connectionCB.Text);
					refreshEntities();

					switch (InputType)
					{
						case CrmSource.InputTypes.Entity:
							entityRB.Checked = true;
							entityCB.SelectedItem = EntityName;
							break;
						case CrmSource.InputTypes.FetchXML:
							fetchRB.Checked = true;
							fetchTB.Text = Fetch;
							break;
					}

					// If the stored page size is outside the spinner's range of 1 to 10000, the
					// NumericUpDown setter throws, and the catch below displays the error.
					pgsizeNum.Value = FetchPageSize;
				}

				dirty = false;

				// The variables are refreshed on every load, not only the first one.
				fetchTB.Variables = GetVariables(true);

				FireValidationChangedEvent();
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		protected override bool DoHidePage(out string errorMessage)
		{
			errorMessage = string.Empty;

			Visible = false;

			return SavePage();
		}

		//
		// event handlers
		//
		bool OnSavePage(object sender, EventArgs e)
		{
			bool ok = true;

			using (WaitCursor cursor = new WaitCursor())
			{
				try
				{
					Connection = connectionCB.Text;
					FetchPageSize = (int)pgsizeNum.Value;

					// Captures the input type, entity and statement as newline-joined text, so a
					// single string comparison detects any change. For example, switching from
					// Entity to FetchXML changes the first line and sets dirty.
					string oldState = string.Join(Environment.NewLine, new string[] { InputType.ToString(), EntityName, Fetch });

					// If neither option is checked, the stored input type and source stay as they
					// were.
					if (entityRB.Checked)
					{
						InputType = CrmSource.InputTypes.Entity;
						EntityName = entityCB.Text;
					}
					else if (fetchRB.Checked)
					{
						InputType = CrmSource.InputTypes.FetchXML;
						Fetch = fetchTB.Text;
					}

					string newState = string.Join(Environment.NewLine, new string[] { InputType.ToString(), EntityName, Fetch });

					dirty = (newState != oldState);

					// Metadata is rebuilt only when a connection is set and there are either no
					// output columns yet or a changed source. Saving an unchanged page therefore
					// keeps the existing columns.
					if (!string.IsNullOrEmpty(Connection) && (GetOutput().OutputColumnCollection.Count == 0 || dirty)) SetupMetadata(true);
				}
				catch (Exception ex)
				{
					// On failure the page is shown again with the error, and false is returned.
					ShowPage();
					DisplayErrorMessage(ex);
					ok = false;
				}
			}

			return ok;
		}

		void connectionCB_SelectedIndexChanged(object sender, EventArgs e)
		{
			string newConnection = connectionCB.Text;
			// Ignores a selection that equals the stored connection, as happens when LoadData
			// restores it.
			if (newConnection == Connection) return;

			Connection = newConnection;

			if (fetchDlg != null)
			{
				fetchDlg.Dispose();
				fetchDlg = null;
			}

			// A chosen connection enables the data group and reloads its entity list, which clears
			// the previous entity.
			groupBox2.Enabled = true;

			refreshEntities();

			FireValidationChangedEvent();
		}

		void refreshConnectionBtn_Click(object sender, EventArgs e)
		{
			// Creates a new connection manager of the CRM type. If the result is null nothing
			// changes. Otherwise the list is reloaded, and selecting the new name triggers
			// connectionCB_SelectedIndexChanged.
			Microsoft.SqlServer.Dts.Runtime.ConnectionManager connection = NewConnection(WelreRio.Dynamics.Crm.Connection.ConnectionManagerType);

			if (connection != null)
			{
				RefreshConnections();
				connectionCB.SelectedItem = connection.Name;
			}
		}

		void RefreshConnections()
		{
			connectionCB.Items.Clear();
			connectionCB.Items.AddRange(GetConnections(WelreRio.Dynamics.Crm.Connection.ConnectionManagerType));
		}

		void refreshEntities()
		{
			entityCB.Items.Clear();
			entityCB.Text = string.Empty;
			entityCB.Items.AddRange(GetTables());
			// If the entity list is empty, the combo stays disabled.
			entityCB.Enabled = entityCB.Items.Count > 0;
		}

		void entityCB_SelectedIndexChanged(object sender, EventArgs e)
		{
			FireValidationChangedEvent();
		}
		#region Handlers of fetch events		
		//###########################################################
		//
		// handlers of fetch editor
		//
		//###########################################################
		private void findFetchBtn_Click(object sender, System.EventArgs e)
		{
			using (WaitCursor cursor = new WaitCursor())
			{
				try
				{
					// The dialog keeps the connection it was first given; a change of
					// connection on this page discards it so it is built again.
					if (fetchDlg == null)
					{
						fetchDlg = new FetchBuildDlg();
						fetchDlg.Connection = (WelreRio.Dynamics.Crm.Connection)GetConnection();
						fetchDlg.Navigate();
					}
					// The dialog opens on the saved Fetch property, not the unsaved text box
					// contents. Only an OK result copies its statement into the text box.
					fetchDlg.Statement = Fetch;

					if (DialogResult.OK == fetchDlg.ShowDialog(this))
						fetchTB.Text = fetchDlg.Statement;

					FireValidationChangedEvent();
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(ex);
				}
			}
		}		

		/// <summary>
		/// Both radio buttons share this handler. The entity combo follows the entity option, and
		/// the text box and builder button follow the FetchXML option.
		/// </summary>
		private void fetch_CheckedChanged(object sender, System.EventArgs e)
		{
			entityCB.Enabled = entityRB.Checked;
			fetchTB.Enabled = findFetchBtn.Enabled = fetchRB.Checked;
			FireValidationChangedEvent();
		}
		#endregion
	}
}
